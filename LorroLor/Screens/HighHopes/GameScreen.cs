/*
 * Runs the two-player climbing game: LoadContent loads textures once, and OnSwitchIn resets state
 * through InitGame and CreatePlayers and starts a rain cue before Update and Draw run every frame.
 * Update plays a timed intro keyed on activeTimeSinceSwitch, then eases scrollAmt toward a growing
 * target so the view climbs the level, while it updates players, slaps, thrown shoes, items the
 * ogre throws, hearts, rain and thunder. DrawGiantLand writes ogrePos and ogreFacing, and Update
 * reads them on the next frame to spawn thrown items. When scrollAmt passes 0.9, or both players
 * run out of lives, endGameTime starts; after 3 seconds, A or Back leaves the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using LorroLor.GameObjs.HighHopes;

namespace LorroLor
{
    namespace Screens.HighHopes
    {
        class GameScreen : Screen
        {
            Texture2D background, trial, groundstalk, foregrass, giantlandbg, lightning, rainTex, altimeter, altimeterArrow, heart, heartParticle, separator, pixel, spitroast, boy, gameOver, danger;
            /// <summary>
            /// Each array is indexed by a state value: boybasket by boyState (0 to 2), speech by
            /// speechState, ogre by ogreState, highheel and wins by player index, and throwables by
            /// ThrownItem.type, so array sizes must match those ranges.
            /// </summary>
            Texture2D[] boybasket, speech, ogre, highheel, wins, throwables;
            Texture2D aButton, startButton;
            /// <summary>
            /// Exactly two players, at index 0 and 1; Update's loop and opponent arithmetic depend
            /// on that count.
            /// </summary>
            Player[] players;
            /// <summary>
            /// Rain layers scrolled down the screen each frame and wrapped back to the top when
            /// they pass it.
            /// </summary>
            RainObject[] rainObjects;
            /// <summary>
            /// Update sets this cue's volume every frame, and it is stopped before every screen
            /// transition.
            /// </summary>
            Cue rain;
            /// <summary>
            /// Set once both players are out of lives; it shows the game-over image and stops
            /// DrawGiantLand from drawing the win sequence.
            /// </summary>
            bool lose;

            /// <summary>
            /// Camera offset in pixels, from 0 at scrollAmt 0 to 8448 at scrollAmt 1; adding it to
            /// a screen-space Y makes scenery slide down as the view climbs.
            /// </summary>
            int scrollValue
            {
                get { return (int)(scrollAmt * 8448); }
            }

            /// <summary>
            /// Level Y at the top of the view; subtracting it from a level Y gives a screen Y. At
            /// scrollAmt 0 it is 8448, so a player at level Y 9116 is drawn at 668.
            /// </summary>
            int scrollValueInv
            {
                get { return (int)((1 - scrollAmt) * 8448); }
            }

            /// <summary>
            /// Level Y of the ground. Platforms and players are placed above it, at smaller Y
            /// values.
            /// </summary>
            float levelBottom
            {
                get { return 9216; }
            }

            /// <summary>
            /// Level Y of the bottom edge of the view: 9216 at the start and 768 at full scroll
            /// (9216 - 8448).
            /// </summary>
            float screenBottom
            {
                get { return levelBottom - scrollValue; }
            }

            /// <summary>
            /// Countdown to the next heart particle. InitGame does not reset it, so its value
            /// carries over from the last game.
            /// </summary>
            float timeTillHeartParticle;
            /// <summary>
            /// Seconds until the next thunder: 2 to 7 for the first one, then 5 to 35.
            /// </summary>
            float timeTillThunder;
            /// <summary>
            /// Equals 0.25 + scrollAmt, clamped to 1; it scales both the rain cue volume and the
            /// rain alpha.
            /// </summary>
            float rainHeaviness;
            /// <summary>
            /// Counts Update calls since the last thunder. It starts at 999 so no flash shows
            /// before the first thunder, and Draw flashes while it is below 20.
            /// </summary>
            int lightningFrame = 999;
            /// <summary>
            /// Seconds until the ogre's next throw; InitGame does not reset it.
            /// </summary>
            float timeTillThrow;

            /// <summary>
            /// scrollAmt is the climb fraction from 0 to 1, eased toward scrollAmtTarget.
            /// endGameTime counts seconds of the end sequence and stays 0 while play is running.
            /// </summary>
            float scrollAmt, endGameTime;
            float scrollAmtTarget;
            /// <summary>
            /// X of the ogre in the top band; DrawGiantLand writes it and Update uses it as the
            /// throw origin.
            /// </summary>
            int ogrePos;
            SpriteEffects ogreFacing;
            /// <summary>
            /// One-shot flag: Update sets it on thunder, and Draw draws a single bolt and then
            /// clears it.
            /// </summary>
            bool drawLightning;
            /// <summary>
            /// Height in pixels of the top band: 144 during play, growing to 768 in the end
            /// sequence.
            /// </summary>
            int giantLandSize;
            /// <summary>
            /// speechState also indexes speechPosition, and a value of 4 or more means the intro
            /// dialog is over.
            /// </summary>
            int boyState, speechState, ogreState;

            int rumbleAmt;

            /// <summary>
            /// The intro ogre on the ground, in screen space; Draw adds scrollValue so it moves
            /// with the scenery. ogreSrcRect.X selects one of four 512-wide frames.
            /// </summary>
            Vector2 ogrePosition;
            Rectangle ogreSrcRect;
            bool ogreFlipped;

            List<Vector2> speechPosition;

            /// <summary>
            /// Kept sorted by descending Y, so index 0 is the lowest platform; the respawn search
            /// in Update depends on this order.
            /// </summary>
            List<Platform> platforms;
            List<Shoe> shoes;
            List<ThrownItem> thrownItems;
            List<HeartParticle> heartParticles; 

            /// <summary>
            /// Index of the higher player, meaning the one with the smaller Y; ties go to player 0.
            /// It stops changing once endGameTime is nonzero.
            /// </summary>
            int winningPlayer;

            public GameScreen()
            {
            }

            /// <summary>
            /// Resets the per-game state and builds the platform list. OnSwitchIn calls it before
            /// CreatePlayers.
            /// </summary>
            private void InitGame()
            {
                lose = false;
                boyState = 0;
                speechState = 0;
                ogreState = 0;
                giantLandSize = 144;
                scrollAmt = 0;
                endGameTime = 0;
                scrollAmtTarget = 0;
                timeTillThunder = (float)Globals.random.NextDouble() * 5 + 2;
                rumbleAmt = 0;
                winningPlayer = 0;
                ogreFlipped = false;
                shoes = new List<Shoe>();
                thrownItems = new List<ThrownItem>();
                heartParticles = new List<HeartParticle>();
                
                // Four positions, one per speech texture; speechState indexes both lists.
                speechPosition = new List<Vector2>();
                speechPosition.Add(new Vector2(250, 450));
                speechPosition.Add(new Vector2(150, 530 + 50));
                speechPosition.Add(new Vector2(245, 450));
                speechPosition.Add(new Vector2(245, 450));

                // Arguments are (pos, offset, speed, alpha). Each layer starts at or above the top
                // edge, with its own horizontal offset, speed and opacity.
                rainObjects = new RainObject[5];
                rainObjects[0] = new RainObject(0, 0, 2832, .5f);
                rainObjects[1] = new RainObject(-300, -8, 4152, .6f);
                rainObjects[2] = new RainObject(-400, 20, 3912, .2f);
                rainObjects[3] = new RainObject(-550, 5, 2918, .35f);
                rainObjects[4] = new RainObject(-600, -14, 5172, .7f);

                // Starts at the first 512x512 frame, positioned at x 1024 so the ogre begins off
                // the right edge.
                ogreSrcRect = new Rectangle(0, 0, 512, 512);
                ogrePosition = new Vector2(1024, 200);

                CreatePlatforms();
            }

            /// <summary>
            /// Places ten fixed platforms from 380 to 1600 above the ground, then fills the rest of
            /// the level with two random cloud columns, and finally sorts the list.
            /// </summary>
            private void CreatePlatforms()
            {
                platforms = new List<Platform>();
                platforms.Add(new Platform(PlatformType.Leaf, FacingDirection.Right, new Vector2(600, levelBottom - 380)));
                platforms.Add(new Platform(PlatformType.Leaf, FacingDirection.Left, new Vector2(340, levelBottom - 450)));
                platforms.Add(new Platform(PlatformType.Cloud, FacingDirection.Left, new Vector2(680, levelBottom - 570)));
                platforms.Add(new Platform(PlatformType.Leaf, FacingDirection.Left, new Vector2(440, levelBottom - 700)));
                platforms.Add(new Platform(PlatformType.Leaf, FacingDirection.Right, new Vector2(660, levelBottom - 860)));
                platforms.Add(new Platform(PlatformType.Leaf, FacingDirection.Left, new Vector2(360, levelBottom - 1000)));
                platforms.Add(new Platform(PlatformType.Leaf, FacingDirection.Left, new Vector2(390, levelBottom - 1180)));
                platforms.Add(new Platform(PlatformType.Cloud, FacingDirection.Right, new Vector2(630, levelBottom - 1250)));
                platforms.Add(new Platform(PlatformType.Leaf, FacingDirection.Right, new Vector2(650, levelBottom - 1450)));
                platforms.Add(new Platform(PlatformType.Leaf, FacingDirection.Left, new Vector2(370, levelBottom - 1600)));

                // The two passes differ only in step size: 1.2 gives vertical gaps of 150 to 270,
                // and 3.8 gives gaps of 475 to 855.
                GenerateRandomClouds(1.2f);
                GenerateRandomClouds(3.8f);

                // Sorting puts the lowest platform at index 0; Update's respawn scan walks upward
                // from there.
                platforms = platforms.OrderByDescending(a => a.Position.Y).ToList();
            }

            /// <summary>
            /// Walks ypos, the height above the ground, from 1750 until it reaches 9216. At each
            /// step it adds a landable cloud and may add a zap cloud and a faint cloud inside a
            /// window around it, then steps up and sideways.
            /// </summary>
            private void GenerateRandomClouds(float stepMul)
            {
                int ypos = 1750;
                // The starting x is somewhere in 170 to 570.
                int xpos = 370 + (int)(Globals.random.NextDouble() * 400 - 200);

                while (ypos < levelBottom)
                {
                    // Generate platform
                    platforms.Add(new Platform(PlatformType.Cloud, FacingDirection.Left,
                        new Vector2(xpos, levelBottom - ypos)));

                    // Generate zap clouds
                    float o = (float)Math.Sin(ypos*0.1f) * 150f;
                    // The horizontal window spans 400 px each side of the current cloud, shifted
                    // by up to 150 px by a sine of the height, and is clamped to 180..850.
                    // Example: xpos 370 with o 0 gives a window of 180..770.
                    float lboundX = Math.Max(180, xpos - 400 + o);
                    float rboundX = Math.Min(850, xpos + 400 + o);

                    // About a 45% chance per step. The zap cloud lands inside the window, 100 to
                    // 300 px above the current cloud.
                    if (Globals.random.NextDouble() > 0.55f)
                    {
                        int xp = (int)(Globals.random.NextDouble() * (rboundX - lboundX) + lboundX);
                        platforms.Add(new Platform(PlatformType.ZapCloud, FacingDirection.Left,
                            new Vector2(xp, levelBottom - ypos + (int)(Globals.random.NextDouble() * 200) - 300)));
                    }

                    // Generate faint clouds
                    if (Globals.random.NextDouble() > 0.4f)
                    {
                        // About a 60% chance per step, placed the same way as the zap cloud.
                        int xp = (int)(Globals.random.NextDouble() * (rboundX - lboundX) + lboundX);
                        platforms.Add(new Platform(PlatformType.FaintCloud, FacingDirection.Left,
                            new Vector2(xp, levelBottom - ypos + (int)(Globals.random.NextDouble() * 200 - 300))));
                    }

                    // Step forward
                    xpos = (int)(Globals.random.NextDouble() * (rboundX - lboundX) + lboundX);
                    // Each step climbs (125..225) times stepMul. The next cloud's x is picked from
                    // the window computed for the previous cloud, so the column drifts sideways.
                    ypos += (int)((Globals.random.NextDouble() * 100 + 125) * stepMul);
                }
            }

            /// <summary>
            /// Order matters here: InitGame has to build the platforms before the players are
            /// created. The rain cue is taken out of automatic control so that Update can set its
            /// volume every frame.
            /// </summary>
            public override void OnSwitchIn()
            {
                Globals.controls.SwitchGlobalMenuHook = true;
                InitGame();
                CreatePlayers();

                rain = Globals.audio.PlaySound("rain");
                Globals.audio.DisableAutoControl(rain);

                base.OnSwitchIn();
            }

            /// <summary>
            /// Both exits stop the rain, directly or through ReturnToCrayonMenu. Any other item is
            /// only passed to the base class.
            /// </summary>
            public override void HandlePauseMenuItem(string item)
            {
                if (item == "Return to Main Menu")
                {
                    Globals.audio.StopSound(rain);
                    Globals.screens.TransitionScreen(ScreenType.HIGH_HOPES_Menu, TransitionType.Fade, Color.Black);
                }
                else if (item == "Exit Game")
                {
                    ReturnToCrayonMenu();
                }

                base.HandlePauseMenuItem(item);
            }

            /// <summary>
            /// Both players start 100 px above the ground, at x 250 and 400. The third argument
            /// comes from Globals.HH_playerIsPlaying for that slot.
            /// </summary>
            private void CreatePlayers() 
            {
                players = new Player[2];
                players[0] = new Player(1, new Vector2(250, levelBottom - 100), Globals.HH_playerIsPlaying[0]);
                players[1] = new Player(2, new Vector2(400, levelBottom - 100), Globals.HH_playerIsPlaying[1]);
            }

            /// <summary>
            /// Loads every texture this screen uses. The array sizes set the valid ranges for
            /// boyState (3), speechState (4) and the random throwable type (5).
            /// </summary>
            public override void LoadContent()
            {
                background = Globals.content.Load<Texture2D>("Images/background");
                trial = Globals.content.Load<Texture2D>("Images/TrialMode");
                groundstalk = Globals.content.Load<Texture2D>("Images/groundstalk");
                foregrass = Globals.content.Load<Texture2D>("Images/foregrass");
                altimeter = Globals.content.Load<Texture2D>("Images/altimeter");
                altimeterArrow = Globals.content.Load<Texture2D>("Images/altimeterarrow");
                heart = Globals.content.Load<Texture2D>("Images/bigheart");
                heartParticle = Globals.content.Load<Texture2D>("Images/Effects/heart");

                boybasket = new Texture2D[3];
                boybasket[0] = Globals.content.Load<Texture2D>("Images/boybasket1");
                boybasket[1] = Globals.content.Load<Texture2D>("Images/boybasket2");
                boybasket[2] = Globals.content.Load<Texture2D>("Images/boybasket3");

                boy = Globals.content.Load<Texture2D>("Images/boy");

                speech = new Texture2D[4];
                speech[0] = Globals.content.Load<Texture2D>("Images/speech1");
                speech[1] = Globals.content.Load<Texture2D>("Images/speech2");
                speech[2] = Globals.content.Load<Texture2D>("Images/speech3");
                speech[3] = Globals.content.Load<Texture2D>("Images/speech4");
                
                ogre = new Texture2D[2];
                ogre[0] = Globals.content.Load<Texture2D>("Images/ogre");
                ogre[1] = Globals.content.Load<Texture2D>("Images/ogrewithboy");

                aButton = Globals.content.Load<Texture2D>("Images/a");
                startButton = Globals.content.Load<Texture2D>("Images/start");
                
                separator = Globals.content.Load<Texture2D>("Images/separator");
                pixel = Globals.content.Load<Texture2D>("Images/pixel");

                giantlandbg = Globals.content.Load<Texture2D>("Images/topbackground");
                spitroast = Globals.content.Load<Texture2D>("Images/spitroast");

                highheel = new Texture2D[2];
                highheel[0] = Globals.content.Load<Texture2D>("Images/highheel1");
                highheel[1] = Globals.content.Load<Texture2D>("Images/highheel2");

                wins = new Texture2D[2];
                wins[0] = Globals.content.Load<Texture2D>("Images/Screens/player1wins");
                wins[1] = Globals.content.Load<Texture2D>("Images/Screens/player2wins");

                throwables = new Texture2D[5];
                throwables[0] = Globals.content.Load<Texture2D>("Images/Thrown/Bones");
                throwables[1] = Globals.content.Load<Texture2D>("Images/Thrown/Carrot");
                throwables[2] = Globals.content.Load<Texture2D>("Images/Thrown/Knife");
                throwables[3] = Globals.content.Load<Texture2D>("Images/Thrown/PepperShaker");
                throwables[4] = Globals.content.Load<Texture2D>("Images/Thrown/TinCan");

                lightning = Globals.content.Load<Texture2D>("Images/bglightning");
                rainTex = Globals.content.Load<Texture2D>("Images/rain");

                gameOver = Globals.content.Load<Texture2D>("Images/Screens/gameover");
                danger = Globals.content.Load<Texture2D>("Images/danger");

                base.LoadContent();
            }

            public override void Update()
            {
                scrollAmt = MathHelper.Clamp(scrollAmt, 0, 1);
                // Rain gets heavier with the climb: 0.25 on the ground, reaching full strength at
                // scrollAmt 0.75.
                rainHeaviness = MathHelper.Clamp(.25f + scrollAmt, 0, 1);
                rain.SetVariable("Volume", rainHeaviness);

                timeTillThunder -= Globals.time.elapsed;

                // RainObject is a struct, so each layer is copied, changed and written back to the
                // array.
                for (int i = 0; i < rainObjects.Count(); i++)
                {
                    RainObject ro = rainObjects[i];

                    ro.pos += ro.speed * Globals.time.elapsed;
                    // Once a layer passes the bottom edge at 768, it jumps back by 1382.4; for
                    // example, pos 770 becomes -612.4. Draw draws a second copy 768 lower to keep
                    // the screen covered.
                    if (ro.pos > 768)
                    {
                        ro.pos -= 1382.4f;
                    }

                    rainObjects[i] = ro;
                }

                // Counts up every frame. The reset to 0 on thunder makes Draw's flash run for
                // frames 0 to 19.
                lightningFrame++;
                if (timeTillThunder <= 0)
                {
                    Globals.audio.PlaySound("thunder");
                    // The next thunder comes in 5 to 35 seconds.
                    timeTillThunder = (float)Globals.random.NextDouble() * 30 + 5;
                    drawLightning = true;
                    lightningFrame = 0;
                }

                // Each bubble lasts 4 seconds, so with four bubbles speechState reaches 4 at 16
                // seconds.
                speechState = (int)(activeTimeSinceSwitch / 4);

                // Intro script up to 16 seconds. The highest threshold is tested first, so only
                // one stage applies per frame: scared from 7 s, boy carried off from 10 s, angry
                // from 11.2 s, stopped from 12 s.
                if (activeTimeSinceSwitch <= (4 * speech.Count()))
                {
                    if (activeTimeSinceSwitch > 12)
                    {
                        players[1].direction = FacingDirection.Left;
                        players[0].SetState(PlayerState.Stopped);
                        players[1].SetState(PlayerState.Stopped);
                    }
                    else if (activeTimeSinceSwitch > 11.2f)
                    {
                        players[0].SetState(PlayerState.Angry);
                        players[1].SetState(PlayerState.Angry);
                    }
                    else if (activeTimeSinceSwitch > 10)
                    {
                        rumbleAmt = 0;
                        boyState = 2;
                    }
                    else if (activeTimeSinceSwitch > 7)
                    {
                        players[1].direction = FacingDirection.Right;
                        players[0].SetState(PlayerState.Scared);
                        players[1].SetState(PlayerState.Scared);
                        boyState = 1;
                    }
                }

                // Ground ogre timeline: from 4.5 s it walks left from x 1000 at 160 px/s; from 10
                // s it stands at 120 holding the boy; from 11 s it walks right, flipped; after
                // 12.5 s it swings sideways and bounces while rising off the top at 300 px/s.
                if (activeTimeSinceSwitch > 12.5f)
                {
                    rumbleAmt = 0;
                    ogreFlipped = false;
                    ogrePosition.X = 360;
                    ogrePosition.X -= (float)Math.Sin((activeTimeSinceSwitch - 12.5f) * .4f) * 200;
                    ogrePosition.Y = 200 - (float)Math.Abs(Math.Sin((activeTimeSinceSwitch - 12.5f) * 3)*100) - (activeTimeSinceSwitch-12.5f) * 300;
                    // Cycles the four animation frames at 2.2 frames per second.
                    ogreSrcRect.X = ((int)(activeTimeSinceSwitch * 2.2f) % 4) * 512;
                }
                else if (activeTimeSinceSwitch > 11.0f)
                {
                    rumbleAmt = 25;
                    ogreFlipped = true;
                    ogrePosition.X = 120 + (activeTimeSinceSwitch - 11.0f) * 160;
                    ogreSrcRect.X = ((int)(activeTimeSinceSwitch * 2.6f) % 4) * 512;
                }
                else if (activeTimeSinceSwitch > 10.0f)
                {
                    rumbleAmt = 0;
                    ogrePosition.X = 120;
                    ogreState = 1;
                }
                else if (activeTimeSinceSwitch > 4.5f)
                {
                    rumbleAmt = 25;
                    ogrePosition.X = 1000 - (activeTimeSinceSwitch - 4.5f) * 160;
                    ogreSrcRect.X = ((int)(activeTimeSinceSwitch * 2.6f) % 4) * 512;
                }

                // Players take control at 16 seconds, when the dialog ends.
                if (speechState >= 4)
                {
                    players[0].active = true;
                    players[1].active = true;
                }
                
                // For skipping dialog
                if (!Guide.IsVisible)
                    Globals.time.timeScale = 1;

                // After the intro, the target is t*(0.007 + 0.00025t), where t is seconds since 16
                // s. For example, t = 40 gives 0.68, and the target reaches the cap of 1 at about
                // t = 50.8. It stops growing once both players are out of lives.
                if (activeTimeSinceSwitch > 4 * speech.Count())
                {
                    if (players[0].Lives > 0 || players[1].Lives > 0)
                    {
                        scrollAmtTarget = ((activeTimeSinceSwitch - 4 * speech.Count())) * (.007f + .00025f * (activeTimeSinceSwitch - 4 * speech.Count()));
                        scrollAmtTarget = Math.Min(scrollAmtTarget, 1);
                    }
                }
                else
                {
                    // During the intro, holding A on pad 0 fast-forwards at timeScale 15. The
                    // reset above puts it back to 1 each frame unless the Guide is visible, and
                    // Draw skips lightning at 15.
                    if(Globals.controls.IsButtonDown(0, Buttons.A))
                        Globals.time.timeScale = 15;
                }

                // Each frame closes 1/9 of the gap to the target and adds a shake of up to
                // rumbleAmt/9216 divided by 9. For example, going from 0 toward 0.5 gives about
                // 0.056 after one frame.
                scrollAmt = (scrollAmt * 8 + scrollAmtTarget + (float)Math.Sin(Globals.random.NextDouble() * Math.PI * 2) * (rumbleAmt/levelBottom)) / 9;

                for (int i = 0; i < platforms.Count; i++)
                {
                    platforms[i].Update();
                }

                if (endGameTime == 0)
                {
                    winningPlayer = (players[0].Position.Y <= players[1].Position.Y ? 0 : 1);
                }

                if (endGameTime <= 0)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        // opponent is the other player's index: 0 gives 1 and 1 gives 0.
                        int opponent = (i + 1) % 2;

                        // An inactive default stands in when a list is empty, so Player.Update
                        // always receives a value.
                        ThrownItem lastThrownItem = thrownItems.Count == 0 ? (new ThrownItem { active = false }) : thrownItems.Last();
                        Shoe lastShoe = shoes.Count == 0 ? (new Shoe { active = false }) : shoes.Last();

                        players[i].Update(platforms, players[opponent], screenBottom, activeTimeSinceSwitch, lastThrownItem, lastShoe);

                        // A player who falls 150 px below the view respawns. The scan goes upward
                        // from the lowest platform and picks the first landable one more than 300
                        // px above the screen bottom, then places the player 50 px above it, with
                        // x offset randomly by up to 100. If no platform qualifies, the highest
                        // platform is used.
                        if (players[i].Position.Y > screenBottom + 150)
                        {
                            Vector2 lastCp = Vector2.Zero;
                            for (int j = 0; j < platforms.Count; j++)
                            {
                                lastCp = platforms[j].Position - Vector2.UnitY * 50;
                                if (lastCp.Y < screenBottom - 300 && platforms[j].CanLandOn)
                                    break;
                            }

                            players[i].Die(lastCp + Vector2.UnitX * (float)(Globals.random.NextDouble() * 200 - 100));
                        }

                        // The slapping flag lasts one frame and is consumed here. A hit needs both
                        // axes within 64 px and the slapper facing the opponent; an opponent at
                        // exactly the same X counts only when the slapper faces left.
                        if (players[i].slapping)
                        {
                            players[i].slapping = false;
                            if (Math.Abs(players[i].Position.X - players[opponent].Position.X) < 64 && Math.Abs(players[i].Position.Y - players[opponent].Position.Y) < 64)
                            {
                                if ((players[opponent].Position.X > players[i].Position.X && players[i].direction == FacingDirection.Right) ||
                                    (players[opponent].Position.X <= players[i].Position.X && players[i].direction == FacingDirection.Left))
                                {
                                    players[opponent].GetSlapped(players[i].Position);
                                    Globals.audio.PlaySound("faceSlap");
                                }
                            }
                        }

                        // The throwingShoe flag is consumed here. The shoe starts 40 px above the
                        // thrower and is aimed at the opponent's current position. Normalize is
                        // skipped when the players overlap exactly, since a zero vector has no
                        // direction.
                        if (players[i].throwingShoe)
                        {
                            Shoe s;
                            s.sourcePlayerIndex = i;
                            s.position = players[i].Position + new Vector2(0, -40);
                            s.direction = players[opponent].Position - players[i].Position;
                            s.active = true;
                            if (s.direction.Length() > 0)
                                s.direction.Normalize();

                            shoes.Add(s);

                            players[i].throwingShoe = false;
                        }

                        // A shoe hits when it is within 35 px of the point 40 px above this player
                        // and was not thrown by them. It is deactivated when it leaves x 0..1024
                        // or y 0..levelBottom, and the struct is written back.
                        for (int j = 0; j < shoes.Count; j++)
                        {
                            Shoe s = shoes[j];

                            if (s.active)
                            {
                                if (Vector2.Distance(s.position, players[i].Position + new Vector2(0, -40)) < 35 && s.sourcePlayerIndex != i)
                                {
                                    players[i].Stun(2.5f);
                                    s.active = false;
                                    Globals.audio.PlaySound("thump");
                                }
                                if (s.position.X < 0 || s.position.X > 1024 || s.position.Y > levelBottom || s.position.Y < 0)
                                {
                                    s.active = false;
                                }
                                shoes[j] = s;
                            }
                        }
                        // This filter runs inside the player loop, so player 1's pass sees the
                        // list after player 0's removals.
                        shoes = shoes.Where(shoe => shoe.active).ToList();

                        for (int j = 0; j < thrownItems.Count; j++)
                        {
                            ThrownItem ti = thrownItems[j];

                            if (ti.active)
                            {
                                if (Vector2.Distance(ti.position, players[i].Position + new Vector2(0, -40)) < 50 && ti.collidable)
                                {
                                    players[i].Stun(2.5f);
                                    Globals.audio.PlaySound("thump");
                                    ti.collidable = false;
                                    ti.inertia.Y = -700;
                                    ti.inertia.X = (float)Globals.random.NextDouble() * 500 - 250;
                                }
                                if (ti.position.X < -35 || ti.position.X > 1059 || ti.position.Y > levelBottom)
                                {
                                    ti.active = false;
                                }
                                thrownItems[j] = ti;
                            }
                        }
                    }
                }

                // Spawns a heart every 0.025 to 0.225 seconds, 64 px above one of the players. The
                // player is chosen by the parity of time*123.
                if (timeTillHeartParticle <= 0)
                {
                    timeTillHeartParticle = (float)(.025 + Globals.random.NextDouble() * .2);
                    HeartParticle hp;
                    hp.alpha = 1;
                    hp.inertia = new Vector2((float)Globals.random.NextDouble() * 280 - 140, (float)Globals.random.NextDouble() * 140 - 50);
                    hp.phase = (float)Globals.random.NextDouble() * (float)(Math.PI * 2);
                    hp.size = (float)Globals.random.NextDouble() * .5f + 1;
                    if (((int)(Globals.time.time * 123)) % 2 == 0)
                        hp.position = players[0].Position - Vector2.UnitY * 64;
                    else
                        hp.position = players[1].Position - Vector2.UnitY * 64;

                    heartParticles.Add(hp);
                }
                timeTillHeartParticle -= Globals.time.elapsed;

                // Alpha drops by 1 per second, so a heart lives at most one second. Inertia is
                // damped by 3% per frame and its Y falls by 5 per frame, so hearts drift upward.
                for (int i = 0; i < heartParticles.Count; i++)
                {
                    HeartParticle hp = heartParticles[i];
                    hp.alpha -= Globals.time.elapsed;
                    hp.phase += Globals.time.elapsed;
                    hp.position += hp.inertia * Globals.time.elapsed;
                    hp.inertia *= .97f;
                    hp.inertia.Y -= 5;
                    heartParticles[i] = hp;
                }
                heartParticles = heartParticles.Where(hp => hp.alpha >= 0).ToList();

                // Shoes fly at 1000 px/s along their unit direction. They move after the hit
                // checks, so a new shoe is first tested at its starting point.
                for (int i = 0; i < shoes.Count; i++)
                {
                    Shoe s = shoes[i];
                    s.position += s.direction * 1000f * Globals.time.elapsed;
                    shoes[i] = s;
                }

                // ogreFacing is set in DrawGiantLand. The ogre throws only while facing right, and only
                // after the intro. The first throw is immediate, because timeTillThrow starts at
                // 0.
                if (ogreFacing == SpriteEffects.FlipHorizontally && activeTimeSinceSwitch > 4 * speech.Count())
                {
                    if (timeTillThrow <= 0)
                    {
                        // The next throw comes in 1 to 5 seconds.
                        timeTillThrow = (float)Globals.random.NextDouble() * 4 + 1;

                        // Spawns in the band's screen space, at 410 px right of the ogre, launched
                        // up and left at (-400, -1100). The type is chosen uniformly from the five
                        // textures.
                        ThrownItem ti = new ThrownItem();
                        ti.age = 0;            
                        ti.inGiantLand = true;
                        ti.type = (int)(Globals.random.NextDouble() * throwables.Count());
                        ti.position = new Vector2(ogrePos + 410, 100);
                        ti.inertia = new Vector2(-400, -1100);
                        ti.active = true;
                        ti.collidable = true;
                        thrownItems.Add(ti);
                    }
                    timeTillThrow -= Globals.time.elapsed;
                }

                // Items move in two phases. In the band they fall at 3000 px/s² until Y passes
                // 500. They are then moved into level space 1100 px above the current leader, with
                // x offset randomly by up to 50 px, and fall again with fall speed capped at 1000
                // before each increment.
                for (int i = 0; i < thrownItems.Count; i++)
                {
                    ThrownItem ti = thrownItems[i];
                    ti.position += ti.inertia * Globals.time.elapsed;
                    if (ti.inGiantLand)
                    {
                        ti.inertia.Y += 3000 * Globals.time.elapsed;
                        if (ti.position.Y > 500)
                        {
                            ti.inGiantLand = false;
                            ti.inertia = Vector2.Zero;
                            ti.position = players[winningPlayer].Position - Vector2.UnitY * 1100;
                            ti.position.X += ((float)Globals.random.NextDouble() * 100 - 50);
                        }
                    }
                    else
                    {
                        ti.inertia.Y = Math.Min(ti.inertia.Y, 1000);
                        ti.inertia.Y += 3000 * Globals.time.elapsed;
                    }
                    ti.age += Globals.time.elapsed;

                    thrownItems[i] = ti;
                }
                thrownItems = thrownItems.Where(item => item.active).ToList();

                // Debug: for skipping scenes
                if (Globals.controls.IsKeyDown(Keys.Tab))
                    Globals.time.timeScale = 20;

                // End sequence. Items are cleared and the band grows at 2000 px/s up to 768,
                // taking about 0.31 s from 144. The winner loses control and is placed at x 300,
                // sinking from y 1200 at 300 px/s to 640 in about 1.87 s. DrawGiantLand draws the
                // winner with no scroll, so these are screen coordinates.
                if(scrollAmt > 0.9f)
                {
                    thrownItems.Clear();
                    giantLandSize += (int)(2000 * Globals.time.elapsed);
                    giantLandSize = (int)MathHelper.Clamp(giantLandSize, 0, 768);

                    endGameTime += Globals.time.elapsed;
                    players[winningPlayer].active = false;
                    players[winningPlayer].direction = FacingDirection.Right;
                    players[winningPlayer].SetState(PlayerState.Stopped);
                    players[winningPlayer].Position = new Vector2(300, Math.Max(1200 - endGameTime * 300, 640));
                    Globals.controls.Rumble(0, 0, 0);
                    Globals.controls.Rumble(1, 0, 0);
                }

                // When both players are out of lives, endGameTime goes past 3 at once, so the exit
                // prompts appear straight away.
                if (players[0].Lives <= 0 && players[1].Lives <= 0)
                {
                    lose = true;
                    endGameTime = 3;
                    endGameTime += Globals.time.elapsed; 
                }

                // After 3 seconds of the end sequence, A on either pad goes to the register screen
                // and Back on either pad returns to the main menu.
                if (endGameTime > 3)
                {
                    if (Globals.controls.IsButtonJustPressed(0, Buttons.A) || Globals.controls.IsButtonJustPressed(1, Buttons.A))
                    {
                        Globals.audio.StopSound(rain);
                        Globals.screens.TransitionScreen(ScreenType.HIGH_HOPES_Register, TransitionType.Fade, Color.Black);
                    }
                    if (Globals.controls.IsButtonJustPressed(0, Buttons.Back) || Globals.controls.IsButtonJustPressed(1, Buttons.Back))
                    {
                        ReturnToCrayonMenu();
                    }

                }
                
            }

            /// <summary>
            /// Restores a 1280x720 back buffer (Draw lays out a 1024x768 frame) and rebuilds the
            /// render buffers before ApplyChanges. It then reloads the default audio banks and
            /// fades to the main menu. The rain is stopped before the cues are cleared.
            /// </summary>
            private void ReturnToCrayonMenu()
            {
                Globals.audio.StopSound(rain);
                Globals.SCREEN_WIDTH = 1280;
                Globals.SCREEN_HEIGHT = 720;
                Globals.graphics.PreferredBackBufferWidth = 1280;
                Globals.graphics.PreferredBackBufferHeight = 720;
                Globals.screens.ReInitRenderBuffers();
                Globals.graphics.ApplyChanges();
                Globals.audio.StopMusic();
                Globals.audio.clearAllCues();
                Globals.audio.InitializeAudio("Sound", "Wave Bank", "Sound Bank");
                

                Globals.screens.TransitionScreen(ScreenType.Menu, TransitionType.Fade, Color.Black);
            }

            /// <summary>
            /// Draws from back to front: parallax background, lightning, stalk, platforms, basket,
            /// players, hearts, items, shoes, ogre, grass, rain, speech, flash, then the top band
            /// and its items, overlays and HUD.
            /// </summary>
            public override void Draw()
            {
                Globals.graphics.GraphicsDevice.Clear(Color.Black);

                Globals.spriteBatch.Begin();

                // The background moves at one third of the scroll speed and bobs by 10 px. It sits
                // at y -2304 at the start and y 512 at full scroll.
                Globals.spriteBatch.Draw(background, new Vector2(0, -2304 + scrollValue / 3 + (float)Math.Sin(Globals.time.time * 1.25f) * 10), Color.White);

                if (Globals.time.timeScale != 15)
                {
                    if (drawLightning)
                    {
                        // The bolt is centred on its 256 px origin somewhere inside the frame, and
                        // is drawn only once per thunder because the flag is then cleared.
                        Vector2 lightPos = new Vector2(100 + (float)Globals.random.NextDouble() * 824, 100 + (float)Globals.random.NextDouble() * 568);
                        Globals.spriteBatch.Draw(lightning, lightPos, null, Color.White, 0, new Vector2(256, 256), 1, SpriteEffects.None, 0);
                        drawLightning = false;
                    }

                    // Flashes on every third frame of the first 20, with alpha 255 - 13*frame: 255
                    // on frame 0, 21 on frame 18.
                    if (lightningFrame < 20 && lightningFrame % 3 == 0)
                    {
                        byte alpha = (byte)(MathHelper.Clamp(255 - lightningFrame * 13, 0, 255));
                        Globals.spriteBatch.Draw(pixel, new Rectangle(0, 0, 1024, 768), new Color(255, 255, 255, (int)alpha));
                    }
                }

                // Ground scenery adds scrollValue, while platforms and players subtract
                // scrollValueInv from level coordinates; both move the same way.
                Globals.spriteBatch.Draw(groundstalk, new Vector2(0, -1125 + scrollValue), Color.White);

                for (int i = 0; i < platforms.Count; i++)
                {
                    platforms[i].Draw(scrollValueInv);
                }

                Globals.spriteBatch.Draw(boybasket[boyState], new Vector2(240, 520 + scrollValue), Color.White);

                players[0].Draw(scrollValueInv);
                players[1].Draw(scrollValueInv);

                foreach (HeartParticle h in heartParticles)
                {
                    Globals.spriteBatch.Draw(heartParticle, h.position - scrollValueInv * Vector2.UnitY, null, Color.White * h.alpha, (float)Math.Cos(h.phase) * .3f, new Vector2(8, 8), h.size, SpriteEffects.None, 0);
                }

                foreach (ThrownItem ti in thrownItems)
                {
                    // The warning's alpha is 0 when an item is more than 1000 px above the screen
                    // top and ramps to 1 over the next 100 px; for example, screenPos -950 gives
                    // 0.5. The local shadows the danger texture field, which is why this.danger is
                    // used below.
                    float danger = 1;
                    float screenPos = ti.position.Y - scrollValueInv;
                    if (screenPos < -1000)
                        danger = 0;
                    else
                        danger = MathHelper.Clamp((screenPos + 1000) / 100, 0, 1);

                    if (screenPos < 150)
                    {
                        Globals.spriteBatch.Draw(this.danger, new Vector2(ti.position.X - 64, 150), Color.White * danger);
                    }

                    // Items still in the band are skipped here and drawn after DrawGiantLand, in
                    // screen space.
                    if (!ti.inGiantLand)
                    {
                        // Spins at 14 radians per second of age, about the (35, 78) origin.
                        Globals.spriteBatch.Draw(throwables[ti.type], ti.position - Vector2.UnitY * scrollValueInv, null, Color.White, ti.age * 14f, new Vector2(35, 78), 1f, SpriteEffects.None, 0);
                    }
                }

                foreach (Shoe s in shoes)
                {
                    // The texture is chosen by thrower index, and the shoe spins at 12 radians per
                    // second of game time.
                    Globals.spriteBatch.Draw(highheel[s.sourcePlayerIndex], s.position - Vector2.UnitY * scrollValueInv, null, Color.White, Globals.time.time * 12, new Vector2(16, 16), 1, SpriteEffects.None, 0);
                }
                
                Globals.spriteBatch.Draw(ogre[ogreState], ogrePosition + Vector2.UnitY * scrollValue, ogreSrcRect, Color.White, 0, Vector2.Zero, 1, ogreFlipped ? SpriteEffects.FlipHorizontally : SpriteEffects.None, 0);

                Globals.spriteBatch.Draw(foregrass, new Vector2(0, 545 + scrollValue), Color.White);

                foreach (RainObject ro in rainObjects)
                {                    
                    // Each layer is drawn twice, 768 apart, so the screen stays covered while pos
                    // wraps. Opacity is the layer alpha scaled by rainHeaviness.
                    Globals.spriteBatch.Draw(rainTex, new Vector2(ro.offset, ro.pos), Color.White * (ro.alpha * rainHeaviness));
                    Globals.spriteBatch.Draw(rainTex, new Vector2(ro.offset, ro.pos + 768), Color.White * (ro.alpha * rainHeaviness));
                }

                if (speechState < 4)
                {
                    // The bubble bobs by 2.5 px, and scrollValue keeps it attached to the scenery.
                    Globals.spriteBatch.Draw(speech[speechState], speechPosition[speechState] + (float)Math.Sin(Globals.time.time * 4) * 2.5f * Vector2.UnitY + scrollValue * Vector2.UnitY, Color.White);
                }

                if (lightningFrame < 20 && Globals.time.timeScale != 15)
                {
                    int alpha = (int)(MathHelper.Clamp(255 - lightningFrame * 13, 0, 255));
                    // A second full-screen flash on every one of the first 20 frames. Dividing by
                    // 512 caps it at about half opacity.
                    Globals.spriteBatch.Draw(pixel, new Rectangle(0, 0, 1024, 768), Color.White * (alpha / 512.0f));
                }

                DrawGiantLand();

                foreach (ThrownItem ti in thrownItems)
                {
                    if (ti.inGiantLand)
                    {
                        // Trims the source height so the part of the item below the band's bottom
                        // edge is not drawn; 78 is the origin Y. Example: band 144 with item Y 100
                        // gives 122 rows.
                        Rectangle inGiantLand = new Rectangle(0, 0, 70, 136);
                        inGiantLand.Height = (int)Math.Min(136, giantLandSize - (ti.position.Y - 78));
                        Globals.spriteBatch.Draw(throwables[ti.type], ti.position, inGiantLand, Color.White, ti.age * 14f, new Vector2(35, 78), 1f, SpriteEffects.None, 0);
                    }
                }

                // White cover over the band: fully opaque until 16 seconds, then fading out over
                // one second (0.5 at 16.5 s).
                Globals.spriteBatch.Draw(pixel, new Rectangle(0, 0, 1024, giantLandSize), Color.White * MathHelper.Clamp(1 - (activeTimeSinceSwitch - 16), 0, 1));
                // Sits 64 px above the band's bottom edge, so it follows the band as it grows.
                Globals.spriteBatch.Draw(separator, new Vector2(0, giantLandSize - 64), Color.White);

                if (lose)
                    Globals.spriteBatch.Draw(gameOver, Vector2.Zero, Color.White);

                if (endGameTime > 3)
                {
                    Globals.spriteBatch.Draw(aButton, new Vector2(400, 740), null, Color.White, 0, new Vector2(256, 256), .25f, SpriteEffects.None, 0);
                    Globals.spriteBatch.DrawString(Globals.debugFont, "Restart", new Vector2(390, 690), Color.White);

                    Globals.spriteBatch.Draw(startButton, new Vector2(610, 740), null, Color.White, 0, new Vector2(256, 256), .25f, SpriteEffects.FlipHorizontally, 0);
                    Globals.spriteBatch.DrawString(Globals.debugFont, "Menu", new Vector2(620, 690), Color.White);
                }

                // The HUD shows only during play. The altimeter arrow rises from y 640 on the
                // ground to y 70 at full scroll. Hearts and shoes are spaced 40 px apart from x
                // 130 for player 1 and x 830 for player 2.
                if (endGameTime == 0)
                {
                    Globals.spriteBatch.Draw(altimeter, new Vector2(0), Color.White);
                    Globals.spriteBatch.Draw(altimeterArrow, new Vector2(0, 640 - scrollAmt * 570f), Color.White);

                    for (int i = 0; i < players[0].Lives; i++)
                    {
                        Globals.spriteBatch.Draw(heart, new Rectangle(130 + i * 40, 660, 32, 32), Color.White);
                    }

                    for (int i = 0; i < players[1].Lives; i++)
                    {
                        Globals.spriteBatch.Draw(heart, new Rectangle(830 + i * 40, 660, 32, 32), Color.White);
                    }

                    for (int i = 0; i < players[0].Shoes; i++)
                    {
                        Globals.spriteBatch.Draw(highheel[0], new Rectangle(130 + 14 + i * 40, 690, 32, 32), Color.White);
                    }

                    if (Globals.TrialMode)
                    {
                        Globals.spriteBatch.Draw(trial, new Rectangle(170 - 100, 660, 200, 100), Color.White);
                    }

                    for (int i = 0; i < players[1].Shoes; i++)
                    {
                        Globals.spriteBatch.Draw(highheel[1], new Rectangle(830 + 24 + i * 40, 690, 32, 32), Color.White);
                    }
                }

                // The skip prompt shows only during the 16-second intro, when A triggers
                // fast-forward.
                if (activeTimeSinceSwitch < (4 * speech.Count()))
                {
                    Globals.spriteBatch.Draw(aButton, new Vector2(500, 740), null, Color.White, 0, new Vector2(256, 256), .25f, SpriteEffects.None, 0);
                    Globals.spriteBatch.DrawString(Globals.debugFont, "Skip", new Vector2(490, 690), Color.White);
                }

                Globals.spriteBatch.End();
            }

            /// <summary>
            /// Draws the top band: its background, the spit roast or win scene, and the swaying
            /// ogre. It also writes ogrePos and ogreFacing, which Update reads to spawn throws.
            /// </summary>
            private void DrawGiantLand()
            {
                // The source starts at 320*(1 - size/768), so the band shows more of the upper
                // texture as it grows: source y 260 at 144 and 0 at 768.
                Globals.spriteBatch.Draw(giantlandbg, new Rectangle(0, 0, 1024, giantLandSize), new Rectangle(0, (int)(320 - 320 * ((Math.Min(giantLandSize, 768)) / 768.0f)), 1024, giantLandSize), Color.White);

                // Picks one of four 222-wide spit-roast frames at 1.6 frames per second; the roast
                // is drawn at half scale only while endGameTime is 0.
                int spitRoastAmt = (int)(Globals.time.time * 1.6f) % 4;

                // Draw the boy and the win screen if applicable
                if (endGameTime > 0)
                {
                    // On a win, the boy sinks as the band grows, from y 70 at size 144 to y 486 at
                    // 768. The winner appears after 1 second, and the win image fades in between
                    // seconds 2 and 3.
                    if (!lose)
                    {
                        Globals.spriteBatch.Draw(boy, new Vector2(300, 70 + (giantLandSize - 144) / 1.5f), null, Color.White, 0, Vector2.Zero, 1f, SpriteEffects.None, 0);
                        
                        if (endGameTime > 1)
                        { 
                            players[winningPlayer].Draw(0);
                        }

                        if (endGameTime > 2)
                        {
                            Globals.spriteBatch.Draw(wins[winningPlayer], new Rectangle(0, 0, 1024, 768), Color.White * MathHelper.Clamp((endGameTime - 2) * 1, 0, 1));
                        }
                    }
                }
                else
                {
                    Globals.spriteBatch.Draw(spitroast, new Vector2(300, 70 + (giantLandSize - 144) / 1.5f), new Rectangle(spitRoastAmt * 222, 0, 222, giantLandSize), Color.White, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
                }

                int monsterAmt = (int)(Globals.time.time * 2) % 4;
                // The ogre sways 150 px around x 500 and slides right at 300 px/s during the end
                // sequence. It is drawn flipped while cos is non-negative, which is when the sway
                // moves it right.
                this.ogrePos = 500 + (int)(Math.Sin(Globals.time.time * 1.4f) * 150 + 300 * endGameTime);
                this.ogreFacing = SpriteEffects.FlipHorizontally;
                if (Math.Cos(Globals.time.time * 1.4f) < 0)
                    this.ogreFacing = SpriteEffects.None;

                // ogreSourceTop trims the ogre's source top from 170 to 0 as giantLandSize grows
                // from 144 to 768, revealing more of the sprite.
                int ogreSourceTop = (int)(170 - 170 * ((float)(giantLandSize - 144) / (768 - 144)));

                // Destination and source heights both equal giantLandSize, with the source
                // starting at ogreSourceTop, so a taller band shows more of the ogre without
                // stretching it.
                Globals.spriteBatch.Draw(ogre[0], new Rectangle(this.ogrePos, 0, 512, giantLandSize), new Rectangle(monsterAmt * 512, ogreSourceTop, 512, giantLandSize), Color.White, 0, Vector2.Zero, ogreFacing, 0);
            }

            /// <summary>
            /// A rain layer: vertical position, horizontal offset, speed in px/s and opacity. As a
            /// struct, it must be written back after each change.
            /// </summary>
            struct RainObject
            {
                public float pos, offset, speed, alpha;

                public RainObject(float p, float o, float s, float a)
                {
                    pos = p;
                    offset = o;
                    speed = s;
                    alpha = a;
                }
            }

            /// <summary>
            /// A mutable struct, copied out, changed and written back each frame. Its phase drives
            /// a rotation of cos(phase)*0.3 radians.
            /// </summary>
            public struct HeartParticle
            {
                public Vector2 position;
                public float alpha, phase;
                public Vector2 inertia;
                public float size;
            }

            /// <summary>
            /// direction is a unit vector, or zero if the players overlapped at the throw.
            /// sourcePlayerIndex selects the texture and stops the thrower from being hit by their
            /// own shoe.
            /// </summary>
            public struct Shoe
            {
                public Vector2 position;
                public Vector2 direction;
                public int sourcePlayerIndex;
                public bool active;
            }

            /// <summary>
            /// inGiantLand selects the coordinate space: band screen space first, then level space
            /// after the drop. collidable is cleared after one hit so the item stuns only once, and
            /// type indexes throwables.
            /// </summary>
            public struct ThrownItem
            {
                public bool inGiantLand;
                public float age;
                public Vector2 position;
                public Vector2 inertia;
                public bool active;
                public bool collidable;
                public int type;
            }
        }
    }
}
