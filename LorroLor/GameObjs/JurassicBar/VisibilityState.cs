/*
 * Three ways an object is shown: visible, hidden or blinking. Visible is the zero default.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace LorroLor.GameObjs.JurassicBar
{
    public enum VisibilityState
    {
        Visible,
        Invisible,
        Blinking
    }
}
