/*
 * Instructions screen for High Hopes. It shows a full-screen background with a half-scale prompt
 * near the bottom right, and it goes to the register screen when the first controller presses A.
 * Entering the screen turns on the global menu hook. Its pause menu can return to the High Hopes
 * menu, or exit by restoring a 1280x720 back buffer, rebuilding the render buffers, reloading the
 * main audio banks and fading to the main menu.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

namespace LorroLor.Screens.HighHopes
{
    class ControlsScreen : Screen
    {
        private Texture2D background, pressA;

        public ControlsScreen()
        {
            
        }

        public override void LoadContent()
        {
            pressA = Globals.content.Load<Texture2D>("Images/startA");
            background = Globals.content.Load<Texture2D>("Images/Screens/Instructions");

            base.LoadContent();
        }

        public override void Update()
        {
            // Only PlayerIndex.One (index 0) can advance from this screen.
            if (Globals.controls.IsButtonJustPressed(0, Buttons.A) == true)
                Globals.screens.TransitionScreen(ScreenType.HIGH_HOPES_Register, TransitionType.Fade, Color.Black);
        }

        public override void Draw()
        {
            Globals.graphics.GraphicsDevice.Clear(Color.Black);
            Globals.spriteBatch.Begin();

            Globals.spriteBatch.Draw(this.background, Vector2.Zero,
                Color.White);

            // The origin is the texture's bottom-right corner, so after half scaling that corner
            // lands at (920,690) and the prompt spreads up and left of it.
            Globals.spriteBatch.Draw(pressA, new Vector2(920, 690), null, Color.White,
                0, new Vector2(pressA.Width, pressA.Height), 0.5f,
                SpriteEffects.None, 0);

            Globals.spriteBatch.End();
        }

        public override void OnSwitchIn()
        {
            Globals.controls.SwitchGlobalMenuHook = true;
            base.OnSwitchIn();
        }

        public override void HandlePauseMenuItem(string item)
        {
            if (item == "Return to Main Menu")
            {
                Globals.screens.TransitionScreen(ScreenType.HIGH_HOPES_Menu, TransitionType.Fade, Color.Black);
            }
            else if (item == "Exit Game")
            {
                // The screen size globals and preferred back buffer are set before the render
                // buffers are rebuilt and the changes applied, so both use 1280x720.
                Globals.SCREEN_WIDTH = 1280;
                Globals.SCREEN_HEIGHT = 720;
                Globals.graphics.PreferredBackBufferWidth = 1280;
                Globals.graphics.PreferredBackBufferHeight = 720;
                Globals.screens.ReInitRenderBuffers();
                Globals.graphics.ApplyChanges();
                Globals.audio.StopMusic();

                Globals.audio.InitializeAudio("Sound", "Wave Bank", "Sound Bank");

                Globals.screens.TransitionScreen(ScreenType.Menu, TransitionType.Fade, Color.Black);
            }

            // The base handler runs after either branch, and also for any other item.
            base.HandlePauseMenuItem(item);
        }
    }
}
