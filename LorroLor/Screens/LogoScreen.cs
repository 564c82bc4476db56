/*
 * Shows the logo full-screen and fades to white into the main menu, either after a countdown or
 * when A, B or Start is held.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LorroLor.Screens
{
    public class LogoScreen : Screen
    {
        Texture2D logo;
        bool transitionStarted;
        /// <summary>
        /// Counts Update calls, not elapsed time: it goes negative on the 151st call.
        /// </summary>
        int timer = 150;
        public override void LoadContent()
        {
            logo = Globals.content.Load<Texture2D>("Images/Logo");
        }

        public override void Update()
        {
            timer -= 1;
            if (timer < 0 ||
                Globals.controls.IsButtonDown(Buttons.A) ||
                Globals.controls.IsButtonDown(Buttons.B) ||
                Globals.controls.IsButtonDown(Buttons.Start))
{
                // The flag makes the transition fire only once, even while a button stays held or
                // the timer stays negative.
                if (!transitionStarted)
                {
                    Globals.screens.TransitionScreen(ScreenType.Menu, TransitionType.Fade, Color.White);
                    transitionStarted = true;
                }
            }
        }

        public override void OnSwitchIn()
        {
            Globals.controls.SwitchGlobalMenuHook = false;
            base.OnSwitchIn();
        }

        public override void Draw()
        {
            Globals.spriteBatch.Begin();
            // Drawn at a fixed 1280 by 720 rather than Globals.SCREEN_WIDTH and SCREEN_HEIGHT.
            Globals.spriteBatch.Draw(logo, new Rectangle(0, 0, 1280, 720), Color.White);
            Globals.spriteBatch.End();
        }
    }
}
