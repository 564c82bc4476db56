using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LorroLor
{
    /// <summary>
    /// A delegate type of basic method call to be invoked by screens and passed into 
    /// ScreenManager for later use after the current method call has ended.
    /// </summary>
    public delegate void GMItemDelegate();

    /// <summary>
    /// Describes the current status of the gamepad emulation system.
    /// </summary>
    public enum GamepadEmulationMode
    {
        /// <summary> No emulation </summary>
        None,
        /// <summary> The gamepad mimics keyboard and mouse actions </summary>
        Singleplayer,
        /// <summary> The keyboard and mouse are mapped to separate gamepads </summary>
        Muliplayer
    }
}
