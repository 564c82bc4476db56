/*
 * Runs the Cave In minigame as a state machine over GameState. PlayerSelect gathers players
 * through RegisterPlayers, PreGame plays a shaking intro until a player falls past Y 450, InGame
 * scrolls screenPos right while updating, culling, sorting and spawning objects from LevelLoader,
 * and PostGame plays the win sequence. Replay and the pause menu sit on top of these states
 * through the paused flag. Update chooses and advances the state, and Draw renders the background,
 * objects, coin particles, minimap and menu from the same fields. Reset rebuilds the level, object
 * list, particle list and death marks, so it must run before the first Update or Draw, as the
 * constructor does after LoadContent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using LorroLor.GameObjs.CaveIn;
using LorroLor.GameObjs.CaveIn.GameObjects;

using GO = LorroLor.GameObjs.CaveIn.GameObjects.GameObject;

namespace LorroLor.Screens.CaveIn
{
    /// <summary>
    /// This is the main screen for the Cave In minigame, and will be where all the most
    /// of the gameplay actually takes place. he screen will handle starting the game and
    /// all associated behaviors. It will also handle screen switching.
    /// </summary>
    public class GameScreen : Screen
    {
        /// <summary>
        /// Reset rebuilds this with four pause options, and the all-dead path swaps in three Replay
        /// options, so the numbers returned by UpdateMenu mean different things in the two menus.
        /// </summary>
        private MenuDisplay menuDisplay;
        private RegisterPlayers registerPlayers;
        private GameState gameState;
        /// <summary>
        /// Reset sets this to zero and nothing else in this class changes it. It is still added to
        /// screenPos wherever objects are updated or drawn.
        /// </summary>
        private Vector2 camera;
        /// <summary>
        /// Only X changes here: it is the world X at the left of the view.
        /// </summary>
        private Vector2 screenPos;
        /// <summary>
        /// Top-left of the minimap. Markers travel 1100 units along it, and the idol sits at +1150.
        /// </summary>
        private readonly Vector2 minimapStartPos = new Vector2(30, 660);
        /// <summary>
        /// World X the screen must pass before the next chunk spawns. It advances 384 per chunk.
        /// </summary>
        private float nextSPawnPos;
        private float finishPos;
        private float winTimer;
        /// <summary>
        /// Grace period of 1.1 s after the last player dies before the Replay menu opens. The
        /// minimap head is drawn only while this is at least 1.
        /// </summary>
        private float allDeadTimer;

        /// <summary>
        /// Largest distance any player is ahead of screenPos. It is recomputed every non-select
        /// frame and can exceed zero only when a player is ahead.
        /// </summary>
        private float lengthFromEdge;

        /// <summary>
        /// Scroll step per frame, not scaled by elapsed time. For example, CaveInSpeed 2 gives 5
        /// units per frame before the multiplier.
        /// </summary>
        private float gameSpeed;
        /// <summary>
        /// Computed as 1 + lengthFromEdge / 2000. For example, a player 600 ahead gives 1.3, so
        /// running ahead speeds the scroll.
        /// </summary>
        private float gameSpeedMultiplyer;

        private bool paused;

        private LevelLoader levelLoader;
        private List<GO> objectList;

        private Texture2D background;
        private bool charactersSelected;
        /// <summary>
        /// Player code from RegisterPlayers, where 0 means nobody has registered yet. It is kept so
        /// Retry can recreate the same players.
        /// </summary>
        private int lastCharacterSelection;

        /// <summary>
        /// Reset clears this. While it is true, the Replay menu cannot open.
        /// </summary>
        private bool screenSwitching;

        /// <summary>
        /// Create a new GameScreen, loading its content and resetting the game.
        /// </summary>
        public GameScreen()
            : base()
        {
            // Created before Reset, because PreGameUpdate resets registration when no characters
            // are chosen.
            registerPlayers = new RegisterPlayers();
            LoadContent();
            Reset(false);
        }

        public override void OnSwitchIn()
        {
            // Passing false forces player selection again each time the screen is entered.
            Reset(false);
            base.OnSwitchIn();
        }

        /// <summary>
        /// Loads the gameplay content for this screen.
        /// </summary>
        public override void LoadContent()
        {
            // Load the background.
            background = Globals.content.Load<Texture2D>("gfx/gameBackground");

            // These textures are used only by Draw for the coin particles and the minimap.
            coinParticle = Globals.content.Load<Texture2D>("gfx/coin");
            miniHead = Globals.content.Load<Texture2D>("gfx/PlayerHead");
            miniIdol = Globals.content.Load<Texture2D>("gfx/IdolSmall");
            deathMark = Globals.content.Load<Texture2D>("gfx/X");
            darkener = Globals.content.Load<Texture2D>("pixel");

            base.LoadContent();
        }

        /// <summary>
        /// Resets most of the in-game stuff so we can do it all again.
        /// </summary>
        public void Reset(bool charsSelected)
        {
            gameState = GameState.PreGame;

            menuDisplay = new MenuDisplay("Resume", "Retry", "Main Menu", "Quit");

            camera = Vector2.Zero;
            screenPos = Vector2.Zero;
            gameSpeed = Globals.CaveInSpeed * 2.5f;
            
            nextSPawnPos = 0;
            // Finish line in world X. For example, CaveInSpeed 2 and CaveInDistance 5 give
            // 2*5*1152 = 11520. InGame ends when the screen passes finishPos + 1500 or a player
            // reaches finishPos + 2000.
            finishPos = (Globals.CaveInSpeed * Globals.CaveInDistance) * 1152;
            paused = false;
            allDeadTimer = 1.1f;

            levelLoader = new LevelLoader();
            objectList = new List<GO>();
            coinParticles = new List<CoinParticle>();

            // Spawn in the starting platforms.
            levelLoader.SpawnStart(objectList);

            screenSwitching = false;
            if (activeTimeSinceSwitch > 0)
            {
                Globals.audio.StopMusic();
                Globals.audio.PlayMusic("music");
            }

            // True for Retry, which respawns the last selected players so PreGame starts at once.
            // False leaves no players, which makes PreGameUpdate switch to PlayerSelect.
            if (charsSelected)
            {
                charactersSelected = true;
                CreatePlayers(lastCharacterSelection);
            }
            else
            {
                charactersSelected = false;
            }
            // One slot per PlayerIndex. -1 means no mark; otherwise the value is the fraction of
            // the track where that player died.
            deathMarks = new float[4] { -1, -1, -1, -1 };
        }

        /// <summary>
        /// Allows the screen to run logic, such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        public override void Update()
        {
            // Start opens Cave In's own menu here, so the global menu hook (turned back on by the
            // Cave In menu's OnSwitchOut) is kept off every frame.
            Globals.controls.SwitchGlobalMenuHook = false;

            if (gameState == GameState.PlayerSelect)
            {
                // A non-zero result ends selection.
                lastCharacterSelection = registerPlayers.Update();
                if (lastCharacterSelection != 0)
                {
                    CreatePlayers(lastCharacterSelection);
                    charactersSelected = true;
                    gameState = GameState.PreGame;
                }
            }
            // Handle the non-standard play states.
            else 
            {
                // Check if all players are dead.
                short aliveCount = 0;
                // The alive scan runs in every state except PlayerSelect, even while paused.
                lengthFromEdge = 0;
                foreach (var item in objectList)
                {
                    if (item.type == ObjectType.Player)
                    {
                        float positionDelta = item.Position.X - screenPos.X;
                        if (positionDelta > lengthFromEdge)
                        {
                            lengthFromEdge = positionDelta;
                        }
                        // Zero living players means every player is Dead or Crushed.
                        if ((item as Player).GetState != PlayerState.Dead &&
                            (item as Player).GetState != PlayerState.Crushed)
                        {
                            aliveCount++;
                        }
                        else
                        {
                            // Uses the same scale as miniHeadPos. For example, X 5000 with
                            // finishPos 8500 gives 0.5, which is drawn 550 units along the
                            // minimap.
                            deathMarks[(int)(item as Player).Index] = item.Position.X / (finishPos +1500);
                        }
                    }
                }

                // The countdown runs only while nobody is alive. The menu needs characters chosen,
                // so the empty intro before selection cannot open it.
                if (aliveCount == 0)
                {
                    if (allDeadTimer > 0f)
                    {
                        allDeadTimer -= Globals.time.elapsed;
                    }
                    else if (gameState != GameState.Replay && !screenSwitching && charactersSelected)
                    {
                        menuDisplay.ResetMenu();
                        menuDisplay.ChangeOptions("Retry", "Main Menu", "Quit", "");
                        gameState = GameState.Replay;
                        paused = true;
                    }
                }
                
                // If the game isn't paused...
                if (!paused)
                {
                    // While PreGame or PostGame runs, InGame movement and spawning are skipped.
                    if (gameState == GameState.PreGame)
                    {
                        PreGameUpdate();
                    }
                    else if (gameState == GameState.PostGame)
                    {
                        PostGameUpdate();
                    }
                    else
                    {
                        // Update the quake.
                        Earthquake.Quake();

                        gameSpeedMultiplyer = 1 + lengthFromEdge / 2000;

                        // Move the screen along.
                        screenPos.X +=  1 * gameSpeed * gameSpeedMultiplyer;
                        
                        // Store the number of gameobjects for easy reference from now.
                        int n = objectList.Count;

                        // n is taken before the loop, so objects appended to objectList during
                        // updates are first visited next frame.
                        for (int i = 0; i < n; i++)
                        {
                            // Update the object. The screen position is also added to the camera,
                            // in case the camera moves at some point in the future.
                            if (objectList[i].type == ObjectType.Player)
                            {
                                // Players receive the unmultiplied gameSpeed, while spears receive
                                // the multiplied one.
                                objectList[i].Update((screenPos + camera), gameSpeed, objectList);
                                // A player reaching finishPos + 2000 ends play early, with a 0.5 s
                                // delay before coins start. Every roof that can fall starts
                                // falling.
                                if (objectList[i].Position.X >= finishPos + 2000f)
                                {
                                    gameState = GameState.PostGame;
                                    Globals.audio.StopMusic();
                                    timeTillNextCoinParticle = 0.5f;
                                    Globals.audio.PlaySound("victory");
                                    Globals.audio.PlaySound("aura");
                                    
                                    // Kill everything in sight
                                    int s = objectList.Count;
                                    for (int j = 0; j < s; j++)
                                    {
                                        if (objectList[j] != null && objectList[j].type == ObjectType.Roof)
                                        {
                                            if ((objectList[j] as Roof).canFall)
                                            {
                                                (objectList[j] as Roof).falling = true;
                                            }
                                        }
                                    }
                                }
                            }
                            else if ((objectList[i].Position.X - screenPos.X) < -500)
                            {
                                objectList[i].Destroy();
                            }
                            else if (objectList[i].type == ObjectType.Spear)
                            {
                                objectList[i].Update((screenPos + camera), (gameSpeed * gameSpeedMultiplyer), objectList);
                            }
                            else
                            {
                                objectList[i].Update((screenPos + camera), gameSpeed, objectList);
                            }
                        }

                        // I'm pretty sure this is really bad for performance.
                        objectList = (
                            from obj in objectList
                            where obj.Destroyed != true
                            select obj
                            ).ToList<GO>();

                        // Sort the objects by their drawing order.
                        objectList.Sort(GO.CoompareByDrawOrder);

                        // Check if more level objects need to be spawned.
                        if (screenPos.X > nextSPawnPos)
                        {
                            // The ending spawns only when nextSPawnPos lands exactly on finishPos,
                            // which needs finishPos to be a whole multiple of 384 (1152 is 3 ×
                            // 384). After that the jump of 10000 stops further spawns before the
                            // screen reaches it. Otherwise 384-wide chunks keep spawning.
                            if (nextSPawnPos == finishPos)
                            {
                                nextSPawnPos += 10000;
                                levelLoader.SpawnEnding((int)finishPos + (768 * 2), objectList);
                            }
                            else
                            {
                                nextSPawnPos += 384;
                                levelLoader.SpawnNewObjects((int)nextSPawnPos, objectList);
                            }
                        }

                        // Check if the level has ended.
                        if (screenPos.X > finishPos +1500)
                        {
                            gameState = GameState.PostGame;
                            Globals.audio.StopMusic();
                            timeTillNextCoinParticle = 2f;
                            Globals.audio.PlaySound("victory");
                            Globals.audio.PlaySound("aura");
                        }
                    }
                    // Fraction of the track for the minimap head. It is updated in every unpaused
                    // state.
                    miniHeadPos = screenPos.X / (finishPos+1500);
                }
                // The game is paused...
                else
                {
                    // Replay menu choices: 1 is Retry, 2 is Main Menu, 3 is Quit.
                    if (gameState == GameState.Replay)
                    {
                        short output = menuDisplay.UpdateMenu();
                        switch (output)
                        {
                            // Retry
                            case 1:
                                Globals.audio.PlaySound("menu2");
                                menuDisplay.ResetMenu();
                                Globals.audio.StopMusic();
                                Globals.audio.PlayMusic("music");
                                // Reusing charactersSelected keeps the same players and skips
                                // selection.
                                Reset(charactersSelected);
                                paused = false;
                                break;
                            // Main menu
                            case 2:
                                Globals.audio.PlaySound("menu2");
                                menuDisplay.ResetMenu();
                                Globals.screens.TransitionScreen(ScreenType.CAVE_IN_Menu, TransitionType.Fade, Color.Black);
                                break;
                            // Quit
                            case 3:
                                Globals.audio.StopMusic();
                                // The general sound banks are restored before returning to the
                                // main menu.
                                Globals.audio.InitializeAudio("Sound", "Wave Bank", "Sound Bank");
                                Globals.screens.TransitionScreen(ScreenType.Menu, TransitionType.Fade, Color.Black);
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // Pause menu choices: 1 is Resume, 2 is Retry, 3 is Main Menu, 4 is Quit.
                        short output = menuDisplay.UpdateMenu();

                        switch (output)
                        {
                            // Resume
                            case 1:
                                Globals.audio.PlaySound("menu2");
                                menuDisplay.ResetMenu();
                                paused = false;
                                break;
                            // Retry
                            case 2:
                                Globals.audio.PlaySound("menu2");
                                menuDisplay.ResetMenu();
                                Reset(charactersSelected);
                                paused = false;
                                break;
                            // Main menu
                            case 3:
                                Globals.audio.PlaySound("menu2");
                                menuDisplay.ResetMenu();
                                Globals.screens.TransitionScreen(ScreenType.CAVE_IN_Menu, TransitionType.Fade, Color.Black);
                                break;
                            // Quit
                            case 4:
                                Globals.audio.StopMusic();
                                Globals.audio.InitializeAudio("Sound", "Wave Bank", "Sound Bank");
                                Globals.screens.TransitionScreen(ScreenType.Menu, TransitionType.Fade, Color.Black);
                                break;
                            default:
                                break;
                        }
                    }
                }
                // Lets players pause the game, if applicable.
                if (Globals.controls.IsButtonJustPressed(Buttons.Start))
                {
                    if (paused && gameState != GameState.Replay)
                    {
                        Globals.audio.PlaySound("menu2");
                        paused = false;
                    }
                    else
                    {
                        Globals.audio.PlaySound("menu2");
                        menuDisplay.ResetMenu();
                        paused = true;
                    }
                }
            }
        }
        private void PreGameUpdate()
        {
            // The intro shakes at level 10 every frame until play starts.
            Earthquake.quakeLevel = 10; // Because this is the starting animation.
            Earthquake.Quake();
            foreach (var item in objectList)
            {
                // Players spawn above the screen at negative Y, so play starts once any of them
                // has fallen below Y 450.
                if (item.type == ObjectType.Player && item.Position.Y > 450)
                {
                    gameState = GameState.InGame;
                }
                item.Update((screenPos + camera), (gameSpeed * gameSpeedMultiplyer), objectList);
            }
            // With no players chosen, the intro hands over to selection. Reset(false) always leads
            // here.
            if (!charactersSelected)
            {
                registerPlayers.ResetRegister();
                gameState = GameState.PlayerSelect;
            }
        }

        private List<CoinParticle> coinParticles;
        private Texture2D coinParticle;
        private float timeTillNextCoinParticle;
        private float miniHeadPos;
        /// <summary>
        /// Indexed by PlayerIndex, so four slots cover every player.
        /// </summary>
        private float[] deathMarks;
        private Texture2D miniHead;
        private Texture2D miniIdol;
        private Texture2D deathMark;
        /// <summary>
        /// A single texture stretched into the minimap bar.
        /// </summary>
        private Texture2D darkener;
        private void PostGameUpdate()
        {
            Earthquake.Quake();
            
            // Destroyed objects are dropped here too, because the InGame cleanup no longer runs.
            objectList = (
                            from obj in objectList
                            where obj.Destroyed != true
                            select obj
                            ).ToList<GO>();
            
            timeTillNextCoinParticle -= Globals.time.elapsed;
            // The first coin waits for the delay set when play ended; later ones follow the fixed
            // interval below.
            if (timeTillNextCoinParticle <= 0)
            {
                timeTillNextCoinParticle = (float)(0.025f + Globals.random.NextDouble() * 0.2f);
                CoinParticle cp = new CoinParticle();
                cp.alpha = 1f;
                // Each coin gets a random sideways speed in [-200, 80) and an upward speed of 150
                // to 199.
                cp.inertia = new Vector2(Globals.random.Next(-200, 80), -Globals.random.Next(150, 200));
                // Random sway phase in 0..2π. Draw uses it as rotation cos(phase) × 0.3.
                cp.phase = (float)Globals.random.NextDouble() * 6.28318548f;
                cp.size = (float)Globals.random.NextDouble() * 0.5f + 1f;
                cp.position = new Vector2(finishPos + 2600, 500);
                coinParticles.Add(cp);
                // This fixed 0.05 s replaces the random interval set above, so coins spawn every
                // 0.05 s after the first.
                timeTillNextCoinParticle = 0.05f;
            }

            for (int i = 0; i < coinParticles.Count; i++)
            {
                CoinParticle value = coinParticles[i];
                value.phase += Globals.time.elapsed;
                value.position += value.inertia * Globals.time.elapsed;
                // Gravity of 180 units/s² pulls the coin down. The changed copy is written back to
                // the list.
                value.inertia.Y += 180 * Globals.time.elapsed;
                coinParticles[i] = value;
            }
            // Only coins that rise above Y 0 are removed; falling ones stay in the list.
            coinParticles = (from hp in coinParticles
                        where hp.position.Y >= 0
                         select hp).ToList<CoinParticle>();
            // Store the number of gameobjects for easy reference from now.
            int n = objectList.Count;
            for (int i = 0; i < n; i++)
            {
                if (objectList[i] != null)
                {
                    if (objectList[i].type == ObjectType.Player)
                    {
                        // During the win sequence, players get a fixed speed of 3 instead of the
                        // scroll speed.
                        objectList[i].Update((screenPos + camera), 3, objectList);
                    }
                    else
                    {
                        // Let the remaining objects continue to live.
                        // Update the object. The screen position is also added to the camera,
                        // in case the camera moves at some point in the future.
                        objectList[i].Update((screenPos + camera), (gameSpeed * gameSpeedMultiplyer), objectList);
                    }
                }
            }

            // The screen keeps scrolling 2 × CaveInSpeed per frame until finishPos + 1700, and
            // winTimer stays at 0 until then.
            if (screenPos.X < finishPos + 1700)
            {
                screenPos.X += 2 * Globals.CaveInSpeed;
                this.winTimer = 0;
            }
            else
            {
                this.winTimer += Globals.time.elapsed;
                // After 22 s every player is moved to (0, 0), each frame.
                if (this.winTimer > 22)
                {
                    foreach (var item in objectList)
                    {
                        if (item.type == ObjectType.Player)
                        {
                            item.Position = new Vector2(0, 0);
                        }
                    }
                }
                else if (this.winTimer > 5 && this.winTimer < 10)
                {
                    // The first frame past 5 s jumps the timer to 20, so this collapse runs once;
                    // about 2 s later the branch above takes over.
                    winTimer = 20;
                    Globals.audio.PlaySound("crack");
                    Globals.audio.PlaySound("sand");
                    Globals.audio.PlaySound("sand");
                    int q = objectList.Count;
                    Earthquake.quakeLevel = 6;

                    
                    for (int i = 0; i < q; i++)
                    {
                        // Only roofs past finishPos + 1700 fall, and they fall silently.
                        if (objectList[i] != null && objectList[i].type == ObjectType.Roof
                            && objectList[i].Position.X > finishPos + 1700)
                        {
                            (objectList[i] as Roof).falling = true;
                            (objectList[i] as Roof).silent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws all of the gameobjects to the screen for viewer enjoyment.
        /// </summary>
        public override void Draw()
        {
            // One Begin/End pair covers the whole frame, so draw order alone decides what overlaps
            // what.
            Globals.spriteBatch.Begin();

            // The background is 100 units larger than the screen and shifted back by 50, so quake
            // offsets up to 50 do not expose its edges.
            Globals.spriteBatch.Draw(background,
                    new Rectangle(
                        (int)Earthquake.quake.X - 50,
                        (int)Earthquake.quake.Y - 50,
                        Globals.SCREEN_WIDTH + 100,
                        Globals.SCREEN_HEIGHT + 100),
                    Color.White);
            
            if (gameState == GameState.PostGame)
            {
                foreach (var p in coinParticles)
                {
                    // Coins live in world space: X subtracts the scroll, camera and quake, and Y
                    // subtracts only the quake.
                    Globals.spriteBatch.Draw(coinParticle,
                    new Vector2(p.position.X - (screenPos.X + camera.X + Earthquake.quake.X), p.position.Y - Earthquake.quake.Y),
                    null, Color.White * p.alpha, (float)Math.Cos(p.phase) * 0.3f, new Vector2(8,8), p.size, SpriteEffects.None, 0);
                }
            }

            // Store the number of gameobjects for easy reference from now.
            int n = objectList.Count;
            for (int i = 0; i < n; i++)
            {
                // Objects are drawn in list order, which the InGame sort arranges by draw order.
                objectList[i].Draw(screenPos + camera + Earthquake.quake);
            }
            if (gameState == GameState.PlayerSelect)
            {
                registerPlayers.Draw();
            }

            if (gameState != GameState.PlayerSelect)
            {
                Globals.spriteBatch.Draw(darkener,
                    new Rectangle((int)minimapStartPos.X, (int)minimapStartPos.Y + 20, 1190, 10),
                    Color.Black * 0.5f);

                for (int i = 0; i < 4; i++)
                {
                    // A death mark sits at 1100 × the death fraction along the minimap.
                    if (deathMarks[i] != -1)
                        Globals.spriteBatch.Draw(deathMark, new Vector2(minimapStartPos.X + (1100 * deathMarks[i]), minimapStartPos.Y), Color.White);
                }
                Globals.spriteBatch.Draw(miniIdol, new Vector2(minimapStartPos.X + 1150, minimapStartPos.Y - 20), Color.White);

                // The head disappears once the all-dead countdown drops below 1 s.
                if (allDeadTimer >= 1f)
                    Globals.spriteBatch.Draw(miniHead, new Vector2(minimapStartPos.X + (1100*miniHeadPos), minimapStartPos.Y), Color.White);
            }

            if (paused)
            {
                // The menu is drawn last so it sits over everything else.
                menuDisplay.DrawMenu();
            }

            Globals.spriteBatch.End();
        }

        /// <summary>
        /// The player code stores one decimal digit per player: thousands for Four, hundreds for
        /// Three, tens for Two and units for One. For example, 1011 spawns Four, Two and One. Each
        /// player starts at its own point above the screen.
        /// </summary>
        private void CreatePlayers(int player)
        {
            if (player >= 1000)
            {
                objectList.Add(new Player(new Vector2(340, -140), PlayerIndex.Four));
                player -= 1000;
            }

            if (player >= 100)
            {
                objectList.Add(new Player(new Vector2(370, -130), PlayerIndex.Three));
                player -= 100;
            }

            if (player >= 10)
            {
                objectList.Add(new Player(new Vector2(400, -110), PlayerIndex.Two));
                player -= 10;
            }

            if (player >= 1)
            {
                objectList.Add(new Player(new Vector2(430, -100), PlayerIndex.One));
            }
        }
    }
}
