/*
 * Static helpers that check a button on all four controller indices, and draw text with the debug
 * font in its own sprite batch pass.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using TriangleManLevelLib;

namespace LorroLor
{
    static class Helpers
    {
        public static bool IsDown(Buttons button)
        {
            // Returns true at the first of indices 0 to 3 that holds the button, so it cannot tell
            // which player pressed it.
            for (int i = 0; i < 4; i++)
            {
                if (Globals.controls.IsButtonDown((PlayerIndex)i, button))
                    return true;
            }
            return false;
        }

        public static void DrawText(string text, Vector2 position, Color colour)
        {
            // Begin and End wrap this single string, so DrawText must not be called while another
            // Begin is open on the shared SpriteBatch; SpriteBatch throws on a nested Begin.
            Globals.spriteBatch.Begin();
            Globals.spriteBatch.DrawString(Globals.debugFont, text, position, colour);
            Globals.spriteBatch.End();
        }

        public static bool IsJustPressed(Buttons button)
        {
            for (int i = 0; i < 4; i++)
            {
                if (Globals.controls.IsButtonJustPressed((PlayerIndex)i, button))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// These overloads only default the colour to white.
        /// </summary>
        public static void WriteText(string text, int x, int y)
        {
            DrawText(text, new Vector2(x, y), Color.White);
        }

        public static void WriteText(string text, Vector2 position)
        {
            DrawText(text, position, Color.White);
        }
    }
}
