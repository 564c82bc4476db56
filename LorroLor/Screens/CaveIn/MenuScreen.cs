/*
 * Runs the CaveIn title screen: a four-entry menu, a four-page sliding help view, and a difficulty
 * view where three numeric settings in Globals are adjusted with left and right. The tutorial and
 * options fields pick the mode. While tutorial is set, Update bypasses the menu and reads paging
 * input instead. Options relabels the menu entries and adds value editing on top of normal menu
 * handling. Draw renders the same state, and ResetScreen, called on switch-in and after starting a
 * game, returns selection and scroll to the first entry and page.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using LorroLor.GameObjs;
using LorroLor.GameObjs.CaveIn;

namespace LorroLor.Screens.CaveIn
{
    class MenuScreen : Screen
    {
        Texture2D background, trial;
        Texture2D[] tutorialTex;
        Texture2D arrow;

        MenuDisplay menuDisplay;

        /// <summary>
        /// menuSelection is compared with 1 to 4 in the order the entries are listed;
        /// tutorialSelection is the help page index, kept within 0 to 3.
        /// </summary>
        short menuSelection, tutorialSelection;

        /// <summary>
        /// tutorialPos is the horizontal scroll of the help pages in pixels.
        /// </summary>
        float tutorialPos;
        bool tutorial, options;

        public MenuScreen()
        {
            // The same four slots are relabelled for the options view and back again when it
            // closes.
            menuDisplay = new MenuDisplay("Play", "Help", "Difficulty", "Quit");

            background = Globals.content.Load<Texture2D>("gfx/background");
            trial = Globals.content.Load<Texture2D>("gfx/TrialMode");
            tutorialTex = new Texture2D[4];
            tutorialTex[0] = Globals.content.Load<Texture2D>("gfx/Menu/controls");
            tutorialTex[1] = Globals.content.Load<Texture2D>("gfx/Menu/tutorial1");
            tutorialTex[2] = Globals.content.Load<Texture2D>("gfx/Menu/tutorial2");
            tutorialTex[3] = Globals.content.Load<Texture2D>("gfx/Menu/tutorial3");
            arrow = Globals.content.Load<Texture2D>("gfx/Menu/arrow");
        }

        public override void Update()
        {
            #region Menu
            // Cleared every frame as well as in OnSwitchIn; only OnSwitchOut sets it back.
            Globals.controls.SwitchGlobalMenuHook = false;
            
            if (!tutorial)
            {
                menuSelection = menuDisplay.UpdateMenu();

                // In options mode slots 1 and 3 are ignored, and slot 4 acts as Return instead of
                // Quit.
                if (menuSelection == 1)//START
                {
                    if (!options)
                    {
                        Globals.audio.PlaySound("menu2");
                        Globals.screens.TransitionScreen(ScreenType.CAVE_IN_Game, TransitionType.Fade, Color.Black);
                        // Reset so that returning to this screen starts at the first entry and
                        // page.
                        ResetScreen();
                    }
                }
                else if (menuSelection == 2)//HELP
                {
                    Globals.audio.PlaySound("menu2");
                    // The sound plays even in options mode, where Help does not open the tutorial.
                    if (!options)
                    {
                        tutorial = true;
                    }
                }
                else if (menuSelection == 3)//OPTIONS
                {
                    if (!options)
                    {
                        Globals.audio.PlaySound("menu2");
                        options = true;
                        menuDisplay.ChangeOptions("Danger", "Speed", "Distance", "Return");
                    }
                }
                else if (menuSelection == 4)
                {
                    if (options)
                    {
                        Globals.audio.PlaySound("menu2");
                        options = false;//BACK
                        menuDisplay.ChangeOptions("Play", "Help", "Difficulty", "Quit");
                    }
                    else
                    {
                        // Leaves for the main Menu screen, stops this screen's music and reloads
                        // audio from the named wave and sound banks.
                        Globals.screens.TransitionScreen(ScreenType.Menu, TransitionType.Fade, Color.Black);
                        Globals.audio.StopMusic();
                        Globals.audio.InitializeAudio("Sound", "Wave Bank", "Sound Bank");
                    }
                }
            }
            else
            {
                // Paging input: left goes back a page, and right or A goes forward.
                if (Globals.controls.IsButtonJustPressed(Buttons.LeftThumbstickLeft) || Globals.controls.IsButtonJustPressed(Buttons.DPadLeft))
                {
                    tutorialSelection--;
                    Globals.audio.PlaySound("menu1");
                }
                else if (Globals.controls.IsButtonJustPressed(Buttons.LeftThumbstickRight) || Globals.controls.IsButtonJustPressed(Buttons.DPadRight) ||
                    Globals.controls.IsButtonJustPressed(Buttons.A))
                {
                    tutorialSelection++;
                    Globals.audio.PlaySound("menu1");
                }

                // Clamping after the step keeps the page within 0 to 3, so pressing past either
                // end just replays the sound.
                tutorialSelection = (Int16)(MathHelper.Clamp((Single)tutorialSelection, 0f, 3f));

                if (Globals.controls.IsButtonJustPressed(Buttons.B) || Globals.controls.IsButtonJustPressed(Buttons.Start))
                {
                    // Leaving the help view rewinds to the first page at once instead of scrolling
                    // back.
                    tutorialSelection = 0;
                    tutorialPos = 0f;
                    Globals.audio.PlaySound("menu2");
                    tutorial = false;
                }

                // Scrolls 50 pixels a frame towards selection * 1280 and stops within 20 of it;
                // for example, heading to page 1 from 0 the position steps from 1250 to 1300 and
                // stops there, since 1300 is not over 1300.
                if (tutorialPos < tutorialSelection * 1280 - 20) //1280 = SCREEN_WIDTH
                {
                    tutorialPos += 50;
                }
                else if (tutorialPos > tutorialSelection * 1280 + 20)
                {
                    tutorialPos -= 50;
                }
            }

            // Also runs in the same frame that the Difficulty slot switched options on, after the
            // menu has been updated.
            if (options)
            {
                if (Globals.controls.IsButtonJustPressed(Buttons.LeftThumbstickLeft) || Globals.controls.IsButtonJustPressed(Buttons.DPadLeft))
                {
                    Globals.audio.PlaySound("menu1");
                    // Selection is 0-based here: 0 is Danger, 1 Speed, 2 Distance, and slot 3
                    // (Return) ignores left and right.
                    if (menuDisplay.Selection == 0)
                    {
                        Globals.CaveInDanger--;
                    }
                    else if (menuDisplay.Selection == 1)
                    {
                        Globals.CaveInSpeed--;
                    }
                    else if (menuDisplay.Selection == 2)
                    {
                        Globals.CaveInDistance--;
                    }
                }
                else if (Globals.controls.IsButtonJustPressed(Buttons.LeftThumbstickRight) || Globals.controls.IsButtonJustPressed(Buttons.DPadRight))
                {
                    Globals.audio.PlaySound("menu1");
                    if (menuDisplay.Selection == 0)
                    {
                        Globals.CaveInDanger++;
                    }
                    else if (menuDisplay.Selection == 1)
                    {
                        Globals.CaveInSpeed++;
                    }
                    else if (menuDisplay.Selection == 2)
                    {
                        Globals.CaveInDistance++;
                    }
                }
                else if (Globals.controls.IsButtonJustPressed(Buttons.B) || Globals.controls.IsButtonJustPressed(Buttons.Start))
                {
                    Globals.audio.PlaySound("menu2");
                    options = false;
                    menuDisplay.ChangeOptions("Play", "Help", "Difficulty", "Quit");
                }

                // Clamping runs every frame in options mode, so values are pulled into 1-4 in
                // trial mode or 1-9 otherwise, even if they were set out of range elsewhere; for
                // example, a Speed of 7 becomes 4 on the first frame options is open in trial
                // mode.
                if (Globals.TrialMode == true)
                {
                    Globals.CaveInDanger = (Int16)MathHelper.Clamp((float)Globals.CaveInDanger, 1f, 4f);
                    Globals.CaveInSpeed = (Int16)MathHelper.Clamp((float)Globals.CaveInSpeed, 1f, 4f);
                    Globals.CaveInDistance = (Int16)MathHelper.Clamp((float)Globals.CaveInDistance, 1f, 4f);
                }
                else
                {
                    Globals.CaveInDanger = (Int16)MathHelper.Clamp((float)Globals.CaveInDanger, 1f, 9f);
                    Globals.CaveInSpeed = (Int16)MathHelper.Clamp((float)Globals.CaveInSpeed, 1f, 9f);
                    Globals.CaveInDistance = (Int16)MathHelper.Clamp((float)Globals.CaveInDistance, 1f, 9f);
                }
            }
            
            #endregion
        }

        public override void Draw()
        {
            Globals.spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);

            // The background is 100 pixels wider and taller than the screen and starts 50 pixels
            // up and left, shifted by Earthquake.quake, so offsets of up to 50 in any direction
            // still cover the screen.
            Globals.spriteBatch.Draw(background, new Rectangle((Int16)Earthquake.quake.X-50, (Int16)Earthquake.quake.Y-50, Globals.SCREEN_WIDTH + 100, Globals.SCREEN_HEIGHT + 100), Color.White);

            // Tutorial pages and option values are drawn after the menu so they appear over it.
            menuDisplay.DrawMenu();

            #region TutorialScreen
            if (tutorial)
            {                
                // Page k sits k screen widths to the right, centred in its screen; subtracting
                // tutorialPos scrolls the row so the selected page comes to the middle.
                Globals.spriteBatch.Draw(tutorialTex[0], new Vector2(Globals.SCREEN_WIDTH / 2 - tutorialTex[0].Width / 2 - tutorialPos,
                    Globals.SCREEN_HEIGHT / 2 - tutorialTex[0].Height / 2), Color.White);
                Globals.spriteBatch.Draw(tutorialTex[1], new Vector2(Globals.SCREEN_WIDTH + Globals.SCREEN_WIDTH / 2 - tutorialTex[1].Width / 2 - tutorialPos,
                   Globals.SCREEN_HEIGHT / 2 - tutorialTex[1].Height / 2), Color.White);
                Globals.spriteBatch.Draw(tutorialTex[2], new Vector2(Globals.SCREEN_WIDTH * 2 + Globals.SCREEN_WIDTH / 2 - tutorialTex[2].Width / 2 - tutorialPos,
                    Globals.SCREEN_HEIGHT / 2 - tutorialTex[2].Height / 2), Color.White);
                Globals.spriteBatch.Draw(tutorialTex[3], new Vector2(Globals.SCREEN_WIDTH * 3 + Globals.SCREEN_WIDTH / 2 - tutorialTex[3].Width / 2 - tutorialPos,
                    Globals.SCREEN_HEIGHT / 2 - tutorialTex[3].Height / 2), Color.White);

                // The flipped arrow on the left is hidden on the first page and the right arrow on
                // the last, so each shows only where paging that way has an effect.
                if (tutorialSelection != 0)
                {
                    Globals.spriteBatch.Draw(arrow, new Rectangle(50, Globals.SCREEN_HEIGHT / 2 - 50,
                        arrow.Width, arrow.Height), arrow.Bounds, Color.White, 0f, Vector2.Zero, SpriteEffects.FlipHorizontally, 0f);
                }
                if (tutorialSelection != 3)
                {
                    Globals.spriteBatch.Draw(arrow, new Vector2(Globals.SCREEN_WIDTH - 250, Globals.SCREEN_HEIGHT / 2 - 50), Color.White);
                }
            }
            #endregion
            #region OptionsPositions
            if (options)//Options
            {                
                // Values line up with the option rows and are shown in gold for the row whose
                // index matches Selection.
                Globals.spriteBatch.DrawString(Globals.aztecFont, Globals.CaveInDanger.ToString(), new Vector2(Globals.SCREEN_WIDTH / 2 + 200, 160), menuDisplay.Selection == 0 ? Color.Gold : Color.White);
                Globals.spriteBatch.DrawString(Globals.aztecFont, Globals.CaveInSpeed.ToString(), new Vector2(Globals.SCREEN_WIDTH / 2 + 200, 230), menuDisplay.Selection == 1 ? Color.Gold : Color.White);
                Globals.spriteBatch.DrawString(Globals.aztecFont, Globals.CaveInDistance.ToString(), new Vector2(Globals.SCREEN_WIDTH / 2 + 200, 300), menuDisplay.Selection == 2 ? Color.Gold : Color.White);
                if (Globals.TrialMode)
                {
                    // Shown only in trial mode, where the values are capped at 4.
                    Globals.spriteBatch.Draw(trial, new Vector2(800, 170), Color.White);
                }
            }
            #endregion

            Globals.spriteBatch.End();
        }

        public override void OnSwitchIn()
        {
            Globals.controls.SwitchGlobalMenuHook = false;

            // Plays this screen's music and clears leftover paging and selection state on entry.
            Globals.audio.PlayMusic("music");
            ResetScreen();
            base.OnSwitchIn();
        }

        public override void OnSwitchOut()
        {
            // Restores the hook cleared while this screen is active and resets the menu for next
            // time.
            Globals.controls.SwitchGlobalMenuHook = true;
            menuDisplay.ResetMenu();

            base.OnSwitchOut();
        }

        private void ResetScreen()
        {
            // Leaves the tutorial and options flags untouched.
            menuSelection = 0;
            tutorialSelection = 0;
            tutorialPos = 0f;
            menuDisplay.ResetMenu();
        }
    }
}
