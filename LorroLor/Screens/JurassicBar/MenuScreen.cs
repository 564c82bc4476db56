/*
 * Runs the Jurassic Bar character select: up to four pads join with Start, move an arrow across
 * the portrait slots and press A to pick a dinosaur. All per-pad state lives in the players array;
 * Update changes it each frame and Draw reads it. Once every joined pad has a pick, Update runs a
 * countdown, then NewGame builds a fresh Level, adds one dinosaur per joined pad, stores it in the
 * static GameScreen.level and fades to the controls screen. LoadContent must run before Update or
 * Draw, since it sets the arrow base points and text positions. SetInitialID, if used, must come
 * before OnSwitchIn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

using LorroLor.GameObjs.JurassicBar;
using LorroLor.GameObjs.JurassicBar.Players;

namespace LorroLor.Screens.JurassicBar
{
    class MenuScreen : Screen
    {
        /// <summary>
        /// Per-pad state kept in a struct array, so the code always changes fields through
        /// players[i]; copying an element into a local and editing it would change only the copy.
        /// </summary>
        struct PlayerSettings
        {
            /// <summary>
            /// Set and cleared by Start in Update; only joined pads are drawn, counted and checked
            /// by NewGame.
            /// </summary>
            public bool InGame;
            /// <summary>
            /// Set to the arrow slot plus one when A is pressed, and cleared by B, by joining, and
            /// on every switch-in.
            /// </summary>
            public int SelectedDinosaur;
            public Texture2D SelectionIconTexture;
            public Rectangle SelectionIconPosition;
            public Texture2D SelectedIconTexture;
            public Rectangle SelectedIconPosition;
            /// <summary>
            /// Current arrow slot: 0 to 3 normally, 0 to 1 in trial mode. Update turns it into the
            /// arrow's X position.
            /// </summary>
            public int SelectionIconLocationMultiplier;
            /// <summary>
            /// Arrow position with no slot offset and no bob, captured in LoadContent from the
            /// arrow's first placement.
            /// </summary>
            public Point TopRowPoint;
            public Point BottomRowPoint;
            /// <summary>
            /// Grows by the frame time each Update and goes back to zero whenever this pad's input
            /// is handled.
            /// </summary>
            public float InputTimer;
            public PlayerIndex Index;
            public bool Flash;
            public Color Color;
            /// <summary>
            /// Seconds gathered toward the next toggle in FlashPlayer; NewGame zeroes it when a
            /// flash starts.
            /// </summary>
            public float FlashTime;
            public int FlashCount;
            /// <summary>
            /// Fixed per-pad tint (red, blue, green, yellow by pad index), used by Draw for the
            /// arrow and the picked icon.
            /// </summary>
            public Color PlayerColour;
        }

        Texture2D background, trial;
        Vector2 backgroundLocation;
        Texture2D portraits;
        /// <summary>
        /// Centred on screen in LoadContent. The arrows, the picked icons and the bar below are all
        /// placed from this rectangle.
        /// </summary>
        Rectangle portraitsLocation;
        Texture2D title;
        SpriteFont spriteFont;
        Texture2D barTexture;
        Rectangle barDestination;

        List<MenuItem> menuItems;

        /// <summary>
        /// Four entries, and entry i always belongs to PlayerIndex i, so an index from SetInitialID
        /// picks the pad directly.
        /// </summary>
        PlayerSettings[] players;

        /// <summary>
        /// Not read anywhere in this class.
        /// </summary>
        const float timerInterval = 0.28f;
        /// <summary>
        /// Seconds between colour toggles while a player flashes.
        /// </summary>
        const float threshold = 0.2f;

        /// <summary>
        /// Phase in radians for the arrows' up-and-down bob, advanced in Update.
        /// </summary>
        double shifter = 0.01;

        /// <summary>
        /// Recounted from zero every Update and read by Draw for the join prompt.
        /// </summary>
        int numberOfPlayers;

        Vector2 joinPosition;

        /// <summary>
        /// Static so SetInitialID can record a player before this screen is switched in; OnSwitchIn reads
        /// it once and clears initialIDSet.
        /// </summary>
        static int initialID;
        static bool initialIDSet;

        /// <summary>
        /// Seconds left before the game starts. It only counts down while drawGameStartsTimer is
        /// set.
        /// </summary>
        float gameStartsTimer;
        /// <summary>
        /// Just under 3 so the "(int)timer + 1" countdown starts at 3 rather than 4.
        /// </summary>
        const float gameStartsTimerInitial = 2.99f;

        /// <summary>
        /// Shows the countdown and lets Update run it. It is set only when a pick completes the set
        /// of joined players.
        /// </summary>
        bool drawGameStartsTimer;
        /// <summary>
        /// Set by NewGame once the level is built, and cleared on switch-in.
        /// </summary>
        bool gameHasStarted;
        Vector2 startPosition;

        /// <summary>
        /// Only the per-pad defaults and colours are set here; textures and positions wait for
        /// LoadContent.
        /// </summary>
        public MenuScreen()
        {
            menuItems = new List<MenuItem>();

            players = new PlayerSettings[4];
            for (int i = 0; i < 4; i++)
            {
                players[i] = new PlayerSettings();
                players[i].InGame = false;
                players[i].SelectedDinosaur = 0;
                players[i].SelectionIconLocationMultiplier = 0;
                players[i].Index = (PlayerIndex)i;
                players[i].Flash = false;
                players[i].Color = Color.White;
            }
            players[0].PlayerColour = Color.Red;
            players[1].PlayerColour = Color.Blue;
            players[2].PlayerColour = Color.Green;
            players[3].PlayerColour = Color.Yellow;
        }

        public override void LoadContent()
        {
            background = Globals.content.Load<Texture2D>("Images/Story");
            trial = Globals.content.Load<Texture2D>("Images/TrialMode");
            // The story image starts two screen widths to the left and is never moved here.
            backgroundLocation = new Vector2(-Globals.SCREEN_WIDTH * 2, 0);
            portraits = Globals.content.Load<Texture2D>("Images/Portraits");
            // Centred: for example a 1024-pixel-wide portrait strip on a 1280-pixel screen gets X
            // = (1280 - 1024) / 2 = 128.
            portraitsLocation = new Rectangle((Globals.SCREEN_WIDTH - portraits.Width) / 2,
                                              (Globals.SCREEN_HEIGHT - portraits.Height) / 2,
                                              portraits.Width,
                                              portraits.Height);
            title = Globals.content.Load<Texture2D>("Images/title");
            barTexture = Globals.content.Load<Texture2D>("Images/SelectScreen/Bar");
            // The bar sits under the portraits at the same width, 48 pixels taller than its
            // texture.
            barDestination = new Rectangle(portraitsLocation.X,
                                           portraitsLocation.Bottom,
                                           portraitsLocation.Width,
                                           barTexture.Height + 48);

            for (int i = 0; i < players.Length; i++)
            {
                players[i].SelectionIconTexture = Globals.content.Load<Texture2D>("Images/SelectScreen/Arrow");
                // Each pad's arrow starts one arrow width further right, so four arrows in the
                // same slot sit side by side, just above the portraits.
                players[i].SelectionIconPosition = new Rectangle(portraitsLocation.X + (i * players[i].SelectionIconTexture.Width),
                                                                portraitsLocation.Y - players[i].SelectionIconTexture.Height,
                                                                players[i].SelectionIconTexture.Width,
                                                                players[i].SelectionIconTexture.Height);
                players[i].TopRowPoint = new Point(players[i].SelectionIconPosition.X, players[i].SelectionIconPosition.Y);

                // Loads p1Icon to p4Icon, one per pad.
                players[i].SelectedIconTexture = Globals.content.Load<Texture2D>("Images/SelectScreen/p" + (i + 1).ToString() + "Icon");
                // Picked icons go 4 pixels under the portraits at a fixed 64x64 size; Update
                // copies their X from the arrow when A is pressed.
                players[i].SelectedIconPosition = new Rectangle(players[i].SelectionIconPosition.X,
                                                                portraitsLocation.Y + portraitsLocation.Height + 4,
                                                                64,
                                                                64);
                // Not read anywhere in this class.
                players[i].BottomRowPoint = new Point(80 + i * players[i].SelectionIconTexture.Width,
                                                             580 - players[i].SelectionIconTexture.Height);
            }

            spriteFont = Globals.content.Load<SpriteFont>("Fonts/Dino");

            Texture2D texture = Globals.content.Load<Texture2D>("Images/SelectScreen/buttonBackground");

            // Buttons get fixed 310x90 rectangles and their click handlers here.
            menuItems.Add(new MenuItem(texture, null, "New Game", spriteFont, new Rectangle(80, 580, 310, 90), NewGame));
            menuItems.Add(new MenuItem(texture, null, "Difficulty", spriteFont, new Rectangle(368, 580, 310, 90), Difficulty));
            menuItems.Add(new MenuItem(texture, null, "Exit", spriteFont, new Rectangle(944, 580, 310, 90), Exit));

            // Both strings are measured so they can be centred horizontally; the countdown is
            // measured with "3" and sits 80 pixels above the join prompt.
            Vector2 size = spriteFont.MeasureString("Press \"Start\" to Join! or \"B\" to go back.");
            joinPosition = new Vector2((Globals.SCREEN_WIDTH - size.X) / 2f, Globals.SCREEN_HEIGHT - 48);
            size = spriteFont.MeasureString("Game starts in: 3");
            startPosition = new Vector2((Globals.SCREEN_WIDTH - size.X) / 2f, Globals.SCREEN_HEIGHT - 128);

            base.LoadContent();
        }

        /// <summary>
        /// Turns the global menu hook back on, undoing OnSwitchIn, once this screen leaves.
        /// </summary>
        public override void OnDisappear()
        {
            Globals.controls.SwitchGlobalMenuHook = true;
            base.OnDisappear();
        }

        /// <summary>
        /// Clears the end-of-game flag and turns the global menu hook off while this screen is
        /// shown, then resets the countdown.
        /// </summary>
        public override void OnSwitchIn()
        {
            Globals.JBendGame = false;
            Globals.controls.SwitchGlobalMenuHook = false;

            drawGameStartsTimer = false;
            gameStartsTimer = gameStartsTimerInitial;
            gameHasStarted = false;

            // After SetInitialID only that player stays joined; otherwise who has joined carries over and only
            // dinosaur picks are reset.
            if (initialIDSet)
            {
                for (int i = 0; i < players.Length; i++)
                {
                    players[i].InGame = false;
                    players[i].SelectedDinosaur = 0;
                }
                // initialID is used as an array index, so SetInitialID must have been given 0 to
                // 3.
                players[initialID].InGame = true;
                initialIDSet = false;
            }
            else
            {
                for (int i = 0; i < players.Length; i++)
                {
                    players[i].SelectedDinosaur = 0;
                }
            }

            base.OnSwitchIn();
        }

        /// <summary>
        /// Toggles the colour every 0.2 s and stops after 10 toggles, about 2 s. Subtracting the threshold
        /// keeps leftover time so the rhythm holds when frames are slow.
        /// </summary>
        public void FlashPlayer(int index)
        {
            players[index].FlashTime += Globals.time.elapsed;
            if (players[index].FlashTime > threshold)
            {
                if (players[index].Color == Color.White)
                {
                    players[index].Color = Color.Gray;
                }
                else
                {
                    players[index].Color = Color.White;
                }
                players[index].FlashCount++;
                players[index].FlashTime -= threshold;
            }
            // Checked on every call, so as soon as the tenth toggle happens the colour goes back
            // to white and flashing stops.
            if (players[index].FlashCount >= 10)
            {
                players[index].Color = Color.White;
                players[index].Flash = false;
            }
        }

        /// <summary>
        /// Joined players without a dinosaur flash and the game does not start. With nobody joined the
        /// check passes and a level with no players is built.
        /// </summary>
        public void NewGame()
        {
            // The game starts only if no joined pad is found without a pick.
            bool allPlayersPicked = true;

            for (int i = 0; i < players.Length; i++)
            {
                if (players[i].InGame)
                {
                    if (players[i].SelectedDinosaur == 0)
                    {
                        players[i].Flash = true;
                        players[i].FlashCount = 0;
                        players[i].FlashTime = 0;
                        players[i].Color = Color.Gray;
                        allPlayersPicked = false;
                    }
                }
            }

            if (allPlayersPicked)
            {
                // A fresh Level is built for each start, so nothing from an earlier round stays
                // attached to GameScreen.level.
                GameScreen.level = new LorroLor.GameObjs.JurassicBar.Level();

                for (int i = 0; i < players.Length; i++)
                {
                    if (players[i].InGame)
                    {
                        // SelectedDinosaur 1 to 4 matches arrow slots 0 to 3 plus one; 0 means no pick.
                        switch (players[i].SelectedDinosaur)
                        {
                            case 1:
                                GameScreen.level.AddPlayer(new Trex(players[i].Index, GameScreen.level));
                                break;
                            case 2:
                                GameScreen.level.AddPlayer(new Ankylosaurus(players[i].Index, GameScreen.level));
                                break;
                            case 3:
                                GameScreen.level.AddPlayer(new Raptor(players[i].Index, GameScreen.level));
                                break;
                            case 4:
                                GameScreen.level.AddPlayer(new Brachio(players[i].Index, GameScreen.level));
                                break;
                        }
                    }
                }

                // The HUD is loaded only after all players are added.
                GameScreen.level.HUD.LoadContent();
                gameHasStarted = true;
                Globals.screens.TransitionScreen(ScreenType.JURASSIC_BAR_Controls, TransitionType.Fade, Color.White);
            }
        }

        /// <summary>
        /// Bound to the "Difficulty" button in LoadContent.
        /// </summary>
        public void Difficulty()
        {
            Globals.screens.TransitionScreen(ScreenType.JURASSIC_BAR_Difficulty, TransitionType.Crossfade, Color.White);
        }

        public void HighScores()
        {
            Globals.screens.TransitionScreen(ScreenType.JURASSIC_BAR_HighScore, TransitionType.Crossfade, Color.White);
        }

        /// <summary>
        /// Bound to the "Exit" button in LoadContent; returns to the game-select screen.
        /// </summary>
        public void Exit()
        {
            Globals.screens.TransitionScreen(ScreenType.JURASSIC_BAR_Select, TransitionType.Fade, Color.Black);
        }

        /// <summary>
        /// Lets another screen mark one pad as joined before this screen appears; OnSwitchIn reads
        /// and clears the mark.
        /// </summary>
        public static void SetInitialID(int index)
        {
            initialID = index;
            initialIDSet = true;
        }

        /// <summary>
        /// Each frame runs the countdown, advances the arrow bob, then handles every pad's input in
        /// pad order.
        /// </summary>
        public override void Update()
        {
            {
                if (drawGameStartsTimer)
                {
                    // gameHasStarted keeps NewGame from running again on the frames while the transition plays.
                    if (!gameHasStarted && gameStartsTimer <= 0)
                    {
                        NewGame();
                    }
                    else
                    {
                        // For example, at 60 frames a second the timer falls from 2.99 to 0 in
                        // about 180 frames, and NewGame runs on the first frame it is at or below
                        // zero.
                        gameStartsTimer -= Globals.time.elapsed;
                    }
                }

                numberOfPlayers = 0;

                // Phase for the arrows' bob, wrapped to stay within 0..2π; at 0.2 per frame the bob repeats about
                // every 31 frames.
                shifter += 0.2;
                if (shifter >= (2 * Math.PI))
                {
                    shifter -= 2 * Math.PI;
                }

                for (int i = 0; i < players.Length; i++)
                {
                    players[i].InputTimer += Globals.time.elapsed;
                    if (players[i].InGame)
                    {
                        numberOfPlayers++;
                        if (players[i].Flash)
                        {
                            FlashPlayer(i);
                        }
                        // Each slot is 256 px wide, added to the player's own top-row offset.
                        players[i].SelectionIconPosition.X = players[i].TopRowPoint.X + (256 * players[i].SelectionIconLocationMultiplier);
                        // Math.Sin(shifter) * 8 moves the arrow at most 8 pixels above or below
                        // its base row.
                        players[i].SelectionIconPosition.Y = players[i].TopRowPoint.Y - (int)(Math.Sin(shifter) * 8);

                        if (Globals.controls.IsButtonJustPressed(players[i].Index, Buttons.LeftThumbstickRight)
                        || Globals.controls.IsButtonJustPressed(players[i].Index, Buttons.DPadRight))
                        {
                            // In trial mode only slots 0 and 1 can be picked, and right from the last slot wraps to 0.
                            if (Globals.TrialMode && players[i].SelectionIconLocationMultiplier < 1)
                            {
                                players[i].SelectionIconLocationMultiplier++;
                            }
                            else if (!Globals.TrialMode && players[i].SelectionIconLocationMultiplier < 3)
                            {
                                players[i].SelectionIconLocationMultiplier++;
                            }
                            else
                            {
                                players[i].SelectionIconLocationMultiplier = 0;
                            }
                            players[i].InputTimer = 0;
                        }
                        else if (Globals.controls.IsButtonJustPressed(players[i].Index, Buttons.LeftThumbstickLeft)
                                || Globals.controls.IsButtonJustPressed(players[i].Index, Buttons.DPadLeft))
                        {
                            // Left from slot 0 wraps to the last allowed slot: 1 in trial mode, 3
                            // otherwise.
                            if (players[i].SelectionIconLocationMultiplier > 0)
                            {
                                players[i].SelectionIconLocationMultiplier--;
                            }
                            else
                            {
                                if (Globals.TrialMode)
                                {
                                    players[i].SelectionIconLocationMultiplier = 1;
                                }
                                else
                                {
                                    players[i].SelectionIconLocationMultiplier = 3;
                                }
                            }
                            players[i].InputTimer = 0;
                        }

                        if (Globals.controls.IsButtonJustPressed(players[i].Index, Buttons.A))
                        {
                            players[i].Flash = false;
                            players[i].Color = Color.White;
                            // For example, slot 2 gives SelectedDinosaur 3, which NewGame turns
                            // into a Raptor.
                            players[i].SelectedDinosaur = players[i].SelectionIconLocationMultiplier + 1;
                            // Only X is copied, so the picked icon lines up under the arrow and
                            // stays in its own row.
                            players[i].SelectedIconPosition.X = players[i].SelectionIconPosition.X;

                            bool InputReady = true;
                            // Any pick resets the countdown, so it restarts whenever someone changes their choice.
                            gameStartsTimer = gameStartsTimerInitial;
                            // Scans all pads, including the one that just picked, for a joined pad
                            // that still has no pick.
                            for (int p = 0; p < players.Length; p++)
                            {
                                if (players[p].InGame && players[p].SelectedDinosaur == 0)
                                {
                                    InputReady = false;
                                }
                            }
                            if (InputReady)
                            {
                                // The countdown is shown and run only when this pick leaves no
                                // joined pad without a dinosaur.
                                gameStartsTimer = gameStartsTimerInitial;
                                drawGameStartsTimer = true;

                            }
                            players[i].InputTimer = 0;
                        }
                        // Start toggles membership; leaving also stops the countdown so it cannot start without that
                        // player's pick.
                        if (Globals.controls.IsButtonJustPressed(players[i].Index, Buttons.Start))
                        {
                            players[i].InGame = false;
                            players[i].InputTimer = 0;
                            gameStartsTimer = gameStartsTimerInitial;
                            drawGameStartsTimer = false;
                        }
                    }
                    else
                    {
                        if (Globals.controls.IsButtonJustPressed(players[i].Index, Buttons.Start))
                        {
                            // A newly joined pad has no pick, so the countdown is stopped until it
                            // picks.
                            players[i].InGame = true;
                            players[i].InputTimer = 0;
                            gameStartsTimer = gameStartsTimerInitial;
                            drawGameStartsTimer = false;
                            players[i].SelectedDinosaur = 0;
                        }
                    }

                    // B first clears a pick, which also stops the countdown; a second B with no pick leaves the
                    // screen. Not joined players can leave too, since this check sits outside the InGame branch.
                    if (Globals.controls.IsButtonJustPressed(players[i].Index, Buttons.B))
                    {
                        if (players[i].SelectedDinosaur != 0)
                        {
                            players[i].SelectedDinosaur = 0;
                            gameStartsTimer = gameStartsTimerInitial;
                            drawGameStartsTimer = false;
                        }
                        else
                        {
                            // The arrow goes back to slot 0 before leaving, so it starts there
                            // next time.
                            players[i].SelectionIconLocationMultiplier = 0;
                            Globals.screens.TransitionScreen(ScreenType.JURASSIC_BAR_Select, TransitionType.Crossfade, Color.White);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws back to front: story image, portraits, title and bar, then each joined pad's arrow
        /// and pick, then the text and trial overlays.
        /// </summary>
        public override void Draw()
        {
            Globals.graphics.GraphicsDevice.Clear(Color.DarkBlue);

            Globals.spriteBatch.Begin();
            Globals.spriteBatch.Draw(background, backgroundLocation, Color.White);

            Globals.spriteBatch.Draw(portraits, portraitsLocation, Color.White);

            // The title is centred horizontally, 30 pixels from the top.
            Globals.spriteBatch.Draw(title, new Vector2(Globals.SCREEN_WIDTH / 2 - title.Width / 2, 30f), Color.White);

            Globals.spriteBatch.Draw(barTexture, barDestination, Color.White);

            for (int i = 0; i < players.Length; i++)
            {
                if (players[i].InGame)
                {
                    // Arrows are tinted with the pad's fixed colour.
                    Globals.spriteBatch.Draw(players[i].SelectionIconTexture, players[i].SelectionIconPosition, players[i].PlayerColour);
                    if (players[i].SelectedDinosaur != 0)
                    {
                        // The picked icon appears only while the pad has a dinosaur chosen.
                        Globals.spriteBatch.Draw(players[i].SelectedIconTexture, players[i].SelectedIconPosition, players[i].PlayerColour);
                    }
                }
            }

            if (drawGameStartsTimer)
            {
                // Shows 3, 2, 1 as the timer falls from 2.99 to 0.
                Globals.spriteBatch.DrawString(spriteFont, "Game starts in: " + ((int)gameStartsTimer + 1).ToString(), startPosition, Color.White);
            }

            // The join prompt disappears when all four pads have joined.
            if (numberOfPlayers < 4)
            {
                Globals.spriteBatch.DrawString(spriteFont, "Press \"Start\" to Join! or \"B\" to go back.", joinPosition, Color.White);
            }

            // In trial mode the trial image is drawn twice at fixed positions.
            if (Globals.TrialMode)
            {
                Globals.spriteBatch.Draw(trial, new Vector2(560, 270), Color.White);
                Globals.spriteBatch.Draw(trial, new Vector2(800, 240), Color.White);
            }

            Globals.spriteBatch.End();
        }
    }
}
