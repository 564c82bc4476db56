/*
 * Defines a pause-menu entry that holds a name and, optionally, a callback, along with a container
 * that maps each gamepad button to an optional keyboard key.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

namespace LorroLor
{
    #region GMItem
    public struct GMItem
    {
        public string itemName;
        public GMItemDelegate callbackFunction;
        /// <summary>
        /// This is true only when the two-argument constructor supplied a callback. The name-only
        /// constructor leaves callbackFunction null.
        /// </summary>
        public bool useDelegate;

        public GMItem(string name)
        {
            itemName = name;
            callbackFunction = null;
            useDelegate = false;
        }

        public GMItem(string name, GMItemDelegate del)
        {
            itemName = name;
            callbackFunction = del;
            useDelegate = true;
        }
    }
    #endregion

    #region GamepadEmulationControlsDefinition

    public class GamepadEmulationControlsDefinition
    {
        /// <summary>
        /// A null value lets a button be listed without any key bound to it.
        /// </summary>
        public Dictionary<Buttons, Keys?> mapping;

        public GamepadEmulationControlsDefinition()
        {
            mapping = new Dictionary<Buttons, Keys?>();
        }
    }
    #endregion
}
