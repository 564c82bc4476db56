/*
 * Runs the collection's main menu, where up and down move a selection over five games. Pressing A
 * on any controller binds that controller as active player 0, points Globals.contentMode at the
 * chosen game, and fades to that game's first screen. The same selection picks the info panel and
 * the cursor position, drawn over an animated background whose frame comes from a fixed sequence
 * stepped by global time. In trial mode, X opens the Marketplace for the presser when their
 * privileges allow purchases. Entering the screen restarts the menu music and clears the global
 * menu hook; leaving sets the hook again.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace LorroLor.Screens
{
    class MenuScreen : Screen
    {
        Texture2D background;
        Texture2D trial;
        Texture2D buy;
        Texture2D pixel;
        Texture2D[] frames;
        Texture2D[] gameInfos;
        Texture2D cursor;
        int[] frameSequence;

        /// <summary>
        /// Index of the highlighted game, kept in 0 to 4 by the wrap-around in Update; it indexes
        /// gameInfos and picks the switch case on A.
        /// </summary>
        int selectedGame;

        /// <summary>
        /// Screen position of the cursor for each game; any value outside 0 to 4 falls back to the
        /// first entry.
        /// </summary>
        Vector2 cursorPosition
        {
            get
            {
                switch (selectedGame)
                {
                    case 0: return new Vector2(850, 160);
                    case 1: return new Vector2(1020, 245);
                    case 2: return new Vector2(1070, 330);
                    case 3: return new Vector2(930, 413);
                    case 4: return new Vector2(1070, 496);
                }
                return new Vector2(850, 160);
            }
        }
        public MenuScreen()
        {
            // Ten entries, each a frame index 0 to 3, matching the four frame textures and the
            // cursor and buy-banner cells.
            frameSequence = new int[] { 0, 1, 2, 3, 2, 1, 0, 3, 1, 2 };
        }

        public override void LoadContent()
        {
            background = Globals.content.Load<Texture2D>("Images/Background");
            trial = Globals.content.Load<Texture2D>("Images/TrialMode");
            buy = Globals.content.Load<Texture2D>("Images/Buy");
            frames = new Texture2D[4];
            frames[0] = Globals.content.Load<Texture2D>("Images/Frame1");
            frames[1] = Globals.content.Load<Texture2D>("Images/Frame2");
            frames[2] = Globals.content.Load<Texture2D>("Images/Frame3");
            frames[3] = Globals.content.Load<Texture2D>("Images/Frame4");
            gameInfos = new Texture2D[5];
            gameInfos[0] = Globals.content.Load<Texture2D>("Images/GameInfo_Bop");
            gameInfos[1] = Globals.content.Load<Texture2D>("Images/GameInfo_HighHopes");
            gameInfos[2] = Globals.content.Load<Texture2D>("Images/GameInfo_JurassicBar");
            gameInfos[3] = Globals.content.Load<Texture2D>("Images/GameInfo_CaveIn");
            gameInfos[4] = Globals.content.Load<Texture2D>("Images/GameInfo_TriangleMan");
            pixel = Globals.content.Load<Texture2D>("Images/Faders/Pixel");
            cursor = Globals.content.Load<Texture2D>("Images/Cursor");
            base.LoadContent();
        }

        public override void OnSwitchIn()
        {
            // On each entry, sets the menu label, hides the border, disables the global menu hook,
            // and restarts the "music" track after stopping whatever was playing.
            Globals.controls.curMenuItemSet = "Return to dashboard?";
            Globals.screens.drawBorder = false;
            Globals.controls.SwitchGlobalMenuHook = false;
            Globals.audio.StopMusic();
            Globals.audio.PlayMusic("music");
            base.OnSwitchIn();
        }

        public override void Update()
        {
            // Resets timeScale to 1 on every update while this menu runs.
            Globals.time.timeScale = 1;
            if (Globals.controls.IsButtonJustPressed(Buttons.Y))
            {
                Globals.screens.TransitionScreen(ScreenType.Credits, TransitionType.Fade, Color.Black);
            }
            if (Globals.controls.IsButtonJustPressed(Buttons.DPadDown) ||
                Globals.controls.IsButtonJustPressed(Buttons.LeftThumbstickDown))
            {
                selectedGame++;
                // Down wraps past the last game: 4 + 1 = 5, and 5 % 5 = 0.
                selectedGame %= 5;
                Globals.audio.PlaySound("select");
            }

            if (Globals.controls.IsButtonJustPressed(Buttons.DPadUp) ||
                Globals.controls.IsButtonJustPressed(Buttons.LeftThumbstickUp))
            {
                selectedGame--;
                // Up wraps from the first game to the last.
                if (selectedGame == -1)
                    selectedGame = 4;
                Globals.audio.PlaySound("select");
            }
            // Back from any controller toggles the pause state.
            if (Globals.controls.IsButtonJustPressed(Buttons.Back))
                Globals.controls.TogglePause();
            if (Globals.TrialMode)
            {
                // The Marketplace opens only when the Guide is closed and the pressing
                // controller's gamer has purchase privileges; a missing index or null privileges
                // skips it.
                if (Globals.controls.IsButtonJustPressed(Buttons.X) && !Guide.IsVisible)
                {
                    //buy
                    #region Null checking because idk
                    PlayerIndex? index = Globals.controls.GetWhoJustPressed(Buttons.X);
                    if (index.HasValue)
                        if (Globals.game.gamerServices.GetGamerInformation(index.Value).Privileges != null)
                            if (Globals.game.gamerServices.GetGamerInformation(index.Value).Privileges.AllowPurchaseContent)
                            {
                                Guide.ShowMarketplace(index.Value);
                            }
                    #endregion
                }
            }
            {
                // The surrounding bare block gives this index its own scope. Without it, the
                // declaration would sit in method scope and clash with the index declared in the
                // trial-mode branch above.
                PlayerIndex? index = Globals.controls.GetWhoJustPressed(Buttons.A);
                if (index.HasValue)
                {
                    // Whichever controller pressed A becomes active player 0 for the chosen game.
                    Globals.controls.SetActivePlayer(0, index, true);
                    Globals.screens.drawBorder = true;
                    switch (selectedGame)
                    {
                        case 0:
                            {
                                // Each case sets contentMode before the transition, so later
                                // Globals.content loads go to that game's ContentManager.
                                Globals.contentMode = "BOP";
                                Globals.controls.curMenuItemSet = "";
                                Globals.audio.InitializeAudio("Bop", "Bop", "Bop");
                                Globals.audio.StopMusic();
                                Globals.screens.TransitionScreen(ScreenType.BOP_Menu, TransitionType.Fade, Color.Black);
                            } break;
                        case 1:
                            {
                                Globals.contentMode = "HIGH_HOPES";
                                Globals.controls.curMenuItemSet = "";
                                Globals.audio.StopMusic();
                                Globals.audio.InitializeAudio("HighHopes", "HighHopes", "HighHopes");
                                Globals.screens.TransitionScreen(ScreenType.HIGH_HOPES_Menu, TransitionType.Fade, Color.Black);
                            } break;
                        case 2:
                            {
                                Globals.contentMode = "JURASSIC_BAR";
                                Globals.controls.curMenuItemSet = "";
                                Globals.audio.StopMusic();
                                Globals.audio.InitializeAudio("JurassicBar", "JurassicBar", "JurassicBar");
                                // Jurassic Bar opens on its story screen rather than a menu.
                                Globals.screens.TransitionScreen(ScreenType.JURASSIC_BAR_Story, TransitionType.Fade, Color.Black);
                            } break;
                        case 3:
                            {
                                Globals.contentMode = "CAVE_IN";
                                Globals.controls.curMenuItemSet = "";
                                Globals.audio.StopMusic();
                                Globals.audio.InitializeAudio("CaveIn", "CaveIn", "CaveIn");
                                Globals.screens.TransitionScreen(ScreenType.CAVE_IN_Menu, TransitionType.Fade, Color.Black);
                            } break;
                        case 4:
                            {
                                Globals.contentMode = "TRIANGLE_MAN";
                                // Triangle Man is the only game that sets a menu item label here;
                                // the other cases clear it.
                                Globals.controls.curMenuItemSet = "Triangle Man";
                                Globals.audio.InitializeAudio("TriangleMan", "TriangleMan", "TriangleMan");
                                Globals.audio.StopMusic();
                                Globals.screens.TransitionScreen(ScreenType.TRIANGLE_MAN_PressStart, TransitionType.Fade, Color.Black);
                            } break;
                    }
                }
            }
        }

        public override void Draw()
        {
            Globals.graphics.GraphicsDevice.Clear(Color.Black);
            // time * 5 steps one sequence entry per 0.2 of Globals.time.time. For example, time
            // 1.3 gives (int)6.5 = 6, and entry 6 is frame 0.
            int frame = frameSequence[(int)(Globals.time.time * 5) % frameSequence.Length];
            Globals.spriteBatch.Begin();
            Globals.spriteBatch.Draw(background, Vector2.Zero, Color.White);
            Globals.spriteBatch.Draw(frames[frame], Vector2.Zero, Color.White);
            // The cursor sheet holds 150 by 96 cells side by side, and the frame picks the column.
            Globals.spriteBatch.Draw(cursor, cursorPosition, new Rectangle(frame * 150, 0, 150, 96), Color.White);
            Globals.spriteBatch.Draw(gameInfos[selectedGame], new Vector2(100, 50), Color.White);
            if (Globals.TrialMode)
            {
                Globals.spriteBatch.Draw(trial, new Vector2(685, 15), Color.White);
                // The buy banner uses 249 by 88 cells stacked vertically, stepped by the same
                // frame.
                Globals.spriteBatch.Draw(buy, new Vector2(280, 520), new Rectangle(0, frame * 88, 249, 88), Color.White);
            }
            Globals.spriteBatch.End();
        }

        public override void OnDisappear()
        {
            // Leaving the menu turns the global menu hook back on; OnSwitchIn turns it off again
            // on return.
            Globals.controls.SwitchGlobalMenuHook = true;
            base.OnDisappear();
        }
       
    }
}
