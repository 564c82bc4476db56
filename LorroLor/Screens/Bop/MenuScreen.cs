/*
 * Title menu for Bop with two options, start (0) and exit (1). A picks the highlighted option, and
 * the D-pad or left stick moves the highlight up or down, wrapping at both ends. Start makes the
 * pad that pressed A the only active player 0 and fades to character select. Exit fades to the
 * main menu, and OnDisappear then puts back the 1280 by 720 size, audio banks and render buffers
 * in place of those set up in OnSwitchIn.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LorroLor.Screens.Bop
{
    class MenuScreen : Screen
    {
        public bool exiting = false;

        bool transitioned = false;

        Texture2D bg;
        Texture2D selector;

        int option = 0;

        public override void LoadContent()
        {
            bg = Globals.content.Load<Texture2D>("Images/Title");
            selector = Globals.content.Load<Texture2D>("Images/1p");
            base.LoadContent();
        }

        public override void Draw()
        {
            Globals.graphics.GraphicsDevice.Clear(Color.HotPink);

            Globals.spriteBatch.Begin();

            Globals.spriteBatch.Draw(bg, Vector2.Zero, Color.White);
            // The selector sits 20 px lower per option: y 135 for start and 155 for exit.
            Globals.spriteBatch.Draw(selector, new Vector2(115, 135 + 20 * option), Color.White);

            Globals.spriteBatch.End();
        }

        public override void Update()
        {
            if (Globals.controls.IsButtonJustPressed(Buttons.A))
            {
                if (option == 0)
                {
                    Globals.audio.PlaySound("start");
                    // Every active player is cleared first, so only the pad that pressed A is
                    // registered, as player 0.
                    Globals.controls.UnsetAllActivePlayers();
                    Globals.controls.SetActivePlayer(0, Globals.controls.GetWhoJustPressed(Buttons.A), true);
                    Globals.screens.TransitionScreen(ScreenType.BOP_CharacterSelect, TransitionType.Fade, Color.Black);
                }
                else if (option == 1)
                {
                    Globals.audio.PlaySound("start");
                    exiting = true;
                }
                
            }

            // transitioned stops the fade from being requested again on later frames while exiting
            // stays true. Both flags are cleared in OnDisappear.
            if (exiting && !transitioned)
            {
                transitioned = true;
                Globals.screens.TransitionScreen(ScreenType.Menu, TransitionType.Fade, Color.Black);
            }

            if (Globals.controls.IsButtonJustPressed(Buttons.DPadDown) || Globals.controls.IsButtonJustPressed(Buttons.LeftThumbstickDown))
            {
                option++;
                // Keeps option within 0..1. From 1, pressing down gives 2 % 2 = 0.
                option %= 2;

                Globals.audio.PlaySound("select");
            }

            if (Globals.controls.IsButtonJustPressed(Buttons.DPadUp) || Globals.controls.IsButtonJustPressed(Buttons.LeftThumbstickUp))
            {
                option--;
                
                if (option < 0)
                    option = 1;

                Globals.audio.PlaySound("select");
            }
        }

        public override void OnSwitchIn()
        {
            Globals.controls.curMenuItemSet = "Bop!";
            Globals.controls.SwitchGlobalMenuHook = false;
            option = 0;

            Globals.screens.MakePixelArtDisplay(320, 180);
            Globals.audio.StopMusic();
            Globals.audio.PlayMusic("music");

            base.OnSwitchIn();
        }

        public override void OnDisappear()
        {
            if (exiting)
            {
                // This runs only on the exit path, so moving on to character select keeps the
                // settings made in OnSwitchIn.
                Globals.SCREEN_WIDTH = 1280;
                Globals.SCREEN_HEIGHT = 720;
                Globals.audio.StopMusic();
                Globals.audio.InitializeAudio("Sound", "Wave Bank", "Sound Bank");
                Globals.screens.ReInitRenderBuffers();
                exiting = false;
                transitioned = false;
            }

            base.OnDisappear();
        }
    }
}
