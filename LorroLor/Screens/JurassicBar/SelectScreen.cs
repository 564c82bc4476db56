/*
 * A three-item menu for the JurassicBar mode: New Game, Difficulty and Exit, each tied to a method
 * that changes screen. LoadContent must run before Update or Draw, since it builds the items.
 * Update reads up, down and A from each of the four controllers and moves buttonIndex, skipping
 * Difficulty in trial mode. Draw highlights the item at buttonIndex and adds a trial notice when
 * trial mode is on.
 */
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LorroLor.Screens.JurassicBar
{
    class SelectScreen : Screen
    {
        #region Vars
        private List<MenuItem> menuItems;
        SpriteFont spriteFont = null;

        int buttonIndex = 0;
        float timer = 0.0f;

        private Texture2D background = null;
        private Texture2D trial = null;
        Vector2 location;

        #endregion

        public SelectScreen()
            : base()
        {
            menuItems = new List<MenuItem>();

        }

        #region Content
        /// <summary>
        /// Load the main menu content
        /// </summary>
        public override void LoadContent()
        {

            background = Globals.content.Load<Texture2D>("Images/Story");
            trial = Globals.content.Load<Texture2D>("Images/TrialMode");

            location = new Vector2(Globals.SCREEN_WIDTH * -2, 0);

            spriteFont = Globals.content.Load<SpriteFont>("Fonts/Dino");

            Texture2D plainTexture = Globals.content.Load<Texture2D>("Images/SelectScreen/buttonBackground");
            Texture2D overTexture = Globals.content.Load<Texture2D>("Images/SelectScreen/buttonBackgroundOver");

            // Item order sets the buttonIndex values: 0 New Game, 1 Difficulty, 2 Exit. Update's
            // trial skip and upward wrap rely on these positions.
            menuItems.Add(new MenuItem(plainTexture, overTexture, "New Game", spriteFont, new Rectangle(200, 180, 310, 90), new MenuItemSelected(NewGame)));
            menuItems.Add(new MenuItem(plainTexture, overTexture, "Difficulty", spriteFont, new Rectangle(200, 300, 310, 90), new MenuItemSelected(Difficulty)));
            menuItems.Add(new MenuItem(plainTexture, overTexture, "Exit", spriteFont, new Rectangle(200, 460, 310, 90), new MenuItemSelected(Exit)));

            base.LoadContent();
        }
        #endregion


        public void NewGame()
        {
            Globals.screens.TransitionScreen(ScreenType.JURASSIC_BAR_Menu, TransitionType.Crossfade, Color.White);
        }

        public override void OnSwitchIn()
        {
            // Each entry to this screen starts on New Game.
            buttonIndex = 0;

            // Restarts music only when another track is playing, so a Battle track that is already
            // running carries on.
            if (Globals.audio.GetCurrentMusic().Name != "Battle")
            {
                Globals.audio.PlayMusic("Battle");
            }

            base.OnSwitchIn();
        }


        public void Difficulty()
        {
            Globals.screens.TransitionScreen(ScreenType.JURASSIC_BAR_Difficulty, TransitionType.Crossfade, Color.White);
        }



        public void HighScores()
        {
            Globals.screens.TransitionScreen(ScreenType.JURASSIC_BAR_HighScore, TransitionType.Crossfade, Color.White);
        }


        public void Exit()
        {
            Globals.audio.StopMusic();
            // Stops the current track and reloads audio from the named engine and banks before
            // fading to the main menu.
            Globals.audio.InitializeAudio("Sound", "Wave Bank", "Sound Bank");
            Globals.screens.TransitionScreen(ScreenType.Menu, TransitionType.Fade, Color.Black);


        }


        #region Update and Draw

        /// <summary>
        /// Update variables in option menu
        /// </summary>
        public override void Update()
        {
            Globals.controls.SwitchGlobalMenuHook = false;
            timer -= Globals.time.elapsed;

            // Polls the four controller indexes in turn, so presses from two pads in the same
            // frame both move the selection.
            for (int i = 0; i < 4; i++)
            {           
                if (Globals.controls.IsButtonJustPressed((PlayerIndex)i, Buttons.LeftThumbstickDown) || Globals.controls.IsButtonJustPressed((PlayerIndex)i, Buttons.DPadDown))
                {
                    buttonIndex++;

                    // In trial mode Difficulty is stepped over: down from 0 goes to 2, and up from
                    // 2 goes to 0.
                    if (Globals.TrialMode && buttonIndex == 1)
                    {
                        buttonIndex++;
                    }

                    // Moving down past the last item wraps to New Game.
                    if (buttonIndex > menuItems.Count - 1)
                        buttonIndex = 0;

                    timer = 0.2f;
                }
                else if (Globals.controls.IsButtonJustPressed((PlayerIndex)i, Buttons.LeftThumbstickUp) || Globals.controls.IsButtonJustPressed((PlayerIndex)i, Buttons.DPadUp))
                {
                    buttonIndex--;
                    if (Globals.TrialMode && buttonIndex == 1)
                    {
                        buttonIndex--;
                    }
                    // Wraps to the fixed index 2, Exit, rather than to the last item in the list.
                    if (buttonIndex < 0)
                        buttonIndex = 2;

                    timer = 0.2f;
                }

                if (Globals.controls.IsButtonJustPressed((PlayerIndex)i, Buttons.A))
                {
                    // Runs the delegate given to the item at buttonIndex, for example Exit at
                    // index 2.
                    menuItems[buttonIndex].Select();
                    timer = 0.2f;
                }
            }
        }

        /// <summary>
        /// Draw main menu
        /// </summary>
        public override void Draw()
        {
            Globals.graphics.GraphicsDevice.Clear(Color.DarkBlue);
            Globals.spriteBatch.Begin();

            Globals.spriteBatch.Draw(background, location, Color.White);
            for (int i = 0; i < menuItems.Count; i++)
            {
                // Only the item at buttonIndex is drawn highlighted.
                if (buttonIndex == i)
                    menuItems[i].Draw(Globals.spriteBatch, true);
                else
                    menuItems[i].Draw(Globals.spriteBatch, false);
            }

            if (Globals.TrialMode)
            {
                // The trial notice is drawn after the menu items, so it appears over them.
                Globals.spriteBatch.Draw(trial, new Vector2(150, 250), Color.White);
            }

            Globals.spriteBatch.End();
        }

        #endregion
    }
}
