/*
 * Boots the minigame collection and starts it on the logo screen. It sets the window size,
 * publishes the game, content, graphics and manager objects through Globals, and registers menu
 * entries and every screen. Initialize builds each game's screens while Globals.content points at
 * a new ContentManager rooted at that game's content folder. It then adds the managers as
 * components so the base Game loop updates and draws them. LoadContent creates the shared
 * SpriteBatch and fonts, Update re-reads the trial-mode flag each frame, and Draw clears to black
 * before the components draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using LorroLor.Managers;
using LorroLor.Screens;
using LorroLor.Screens.Bop;
using LorroLor.Screens.HighHopes;
using LorroLor.Screens.JurassicBar;
using LorroLor.Screens.TriangleMan;
using LorroLor.Screens.CaveIn;

namespace LorroLor
{
    /// <summary>
    /// Its own state is only the graphics manager, the sprite batch and the gamer-services wrapper;
    /// everything else is reached through Globals.
    /// </summary>
    public class Game1 : Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        /// <summary>
        /// Created near the end of Initialize; constructing it also adds the GamerServicesComponent
        /// that Guide members rely on.
        /// </summary>
        internal PelleNex.Live.GamerManager gamerServices;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            // Back-buffer size and the fullscreen flag are read from Globals here, when the game
            // is constructed and before Initialize runs.
            graphics.PreferredBackBufferWidth = Globals.SCREEN_WIDTH;
            graphics.PreferredBackBufferHeight = Globals.SCREEN_HEIGHT;
            Window.Title = "LorroLor";
            graphics.IsFullScreen = Globals.fullscreen;
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // These Globals are assigned first so they are already set when the managers and
            // screens below are constructed.
            Globals.game = this;
            Globals.content = Content;
            Globals.graphics = graphics;
            Globals.screens = new Managers.ScreenManager(this);
            Globals.screens.SetFadeSpeed(6f);
            Globals.controls = new Managers.ControlsManager(this);
            Globals.audio = new Managers.AudioManager(this);
            Globals.time = new Managers.TimeManager(this);
            Globals.random = new Random();

            // Loads the shared audio from the "Sound", "Wave Bank" and "Sound Bank" assets; the
            // Bop game screen repeats this same call when it exits, to restore this audio.
            Globals.audio.InitializeAudio("Sound", "Wave Bank", "Sound Bank");

            Globals.controls.AddMenuItems("Bop!");
            Globals.controls.AddMenuItems("High Hopes");
            Globals.controls.AddMenuItems("Jurassic Bar");
            // Only the Triangle Man entry is given an extra GMItem, "Restart Level".
            Globals.controls.AddMenuItems("Triangle Man", new GMItem("Restart Level"));
            // The dashboard prompt's second item is bound to exitGame, so choosing "Return to
            // Dashboard" ends the game through Game.Exit.
            Globals.controls.SetCustomMenuItems("Return to dashboard?", new GMItem("Continue playing"), new GMItem("Return to Dashboard", exitGame));

            // These shared screens are added while Globals.content is still the root Content
            // manager.
            Globals.screens.AddScreen(ScreenType.Logo, new LogoScreen());
            Globals.screens.AddScreen(ScreenType.Menu, new Screens.MenuScreen());
            Globals.screens.AddScreen(ScreenType.Credits, new Screens.CreditsScreen());

            // Each game block below follows the same order: set contentMode, replace
            // Globals.content with a new ContentManager, set its RootDirectory to that game's
            // folder, then add its screens. Those screens are therefore constructed while
            // Globals.content is the per-game manager. Moving the assignment after the AddScreen
            // calls would construct them against the previous game's manager.
            Globals.contentMode = "BOP";
            // Sharing Content.ServiceProvider gives each per-game manager the same services as the
            // root manager, while each game still gets its own manager instance.
            Globals.content = new ContentManager(Content.ServiceProvider);
            Globals.content.RootDirectory = "Content\\BOP";

            Globals.screens.AddScreen(ScreenType.BOP_Menu, new Screens.Bop.MenuScreen());
            Globals.screens.AddScreen(ScreenType.BOP_CharacterSelect, new Screens.Bop.CharacterSelectScreen());
            Globals.screens.AddScreen(ScreenType.BOP_Game, new Screens.Bop.GameScreen());

            Globals.contentMode = "HIGH_HOPES";
            Globals.content = new ContentManager(Content.ServiceProvider);
            Globals.content.RootDirectory = "Content\\HIGH_HOPES";

            Globals.screens.AddScreen(ScreenType.HIGH_HOPES_Menu, new Screens.HighHopes.MenuScreen());
            Globals.screens.AddScreen(ScreenType.HIGH_HOPES_Register, new Screens.HighHopes.RegisterScreen());
            Globals.screens.AddScreen(ScreenType.HIGH_HOPES_Controls, new Screens.HighHopes.ControlsScreen());
            Globals.screens.AddScreen(ScreenType.HIGH_HOPES_Game, new Screens.HighHopes.GameScreen());

            Globals.contentMode = "JURASSIC_BAR";
            Globals.content = new ContentManager(Content.ServiceProvider);
            Globals.content.RootDirectory = "Content\\JURASSIC_BAR";

            Globals.screens.AddScreen(ScreenType.JURASSIC_BAR_Controls, new Screens.JurassicBar.ControlsScreen());
            Globals.screens.AddScreen(ScreenType.JURASSIC_BAR_Credits, new Screens.JurassicBar.CreditsScreen());
            Globals.screens.AddScreen(ScreenType.JURASSIC_BAR_Difficulty, new Screens.JurassicBar.DifficultyScreen());
            Globals.screens.AddScreen(ScreenType.JURASSIC_BAR_Game, new Screens.JurassicBar.GameScreen());
            Globals.screens.AddScreen(ScreenType.JURASSIC_BAR_Menu, new Screens.JurassicBar.MenuScreen());
            Globals.screens.AddScreen(ScreenType.JURASSIC_BAR_Select, new Screens.JurassicBar.SelectScreen());
            Globals.screens.AddScreen(ScreenType.JURASSIC_BAR_Story, new Screens.JurassicBar.StoryScreen());

            Globals.contentMode = "TRIANGLE_MAN";
            Globals.content = new ContentManager(Content.ServiceProvider);
            Globals.content.RootDirectory = "Content\\TRIANGLE_MAN";

            Globals.screens.AddScreen(ScreenType.TRIANGLE_MAN_PressStart, new Screens.TriangleMan.PressStartScreen());
            Globals.screens.AddScreen(ScreenType.TRIANGLE_MAN_Game, new Screens.TriangleMan.GameScreen());

            Globals.contentMode = "CAVE_IN";
            Globals.content = new ContentManager(Content.ServiceProvider);
            Globals.content.RootDirectory = "Content/CAVE_IN";

            Globals.screens.AddScreen(ScreenType.CAVE_IN_Menu, new Screens.CaveIn.MenuScreen());
            Globals.screens.AddScreen(ScreenType.CAVE_IN_Game, new Screens.CaveIn.GameScreen());

            // contentMode is set back to "BASE" once every game's screens exist.
            Globals.contentMode = "BASE";

            // The components are added before base.Initialize so that call initializes them; from
            // then on the Game loop updates and draws them.
            Components.Add(Globals.controls);
            Components.Add(Globals.screens);
            Components.Add(Globals.audio);
            Components.Add(Globals.time);

            // Input runs in single-player mode, with PlayerIndex.One set as active player 0.
            Globals.controls.gamepadEmulationMode = GamepadEmulationMode.Singleplayer;
            Globals.controls.SetActivePlayer(0, PlayerIndex.One, true);

            // Hides the TimeManager's frame-rate display.
            Globals.time.drawFPS = false;

            Globals.screens.ChangeScreen(ScreenType.Logo);

            // Created after the other components are added and before base.Initialize, so its
            // GamerServicesComponent is initialized along with them.
            gamerServices = new PelleNex.Live.GamerManager(this);

            // Guide.IsTrialMode is read only after the gamer-services component exists.
            Globals.TrialMode = Guide.IsTrialMode;

            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // Shared through Globals so screens draw with this one batch.
            Globals.spriteBatch = spriteBatch;
            // The fonts come from the root Content manager, not from a per-game one; the dinosaur
            // font is reached through the JURASSIC_BAR subfolder path relative to that root.
            Globals.debugFont = Content.Load<SpriteFont>("Fonts/Debug");
            Globals.pixelFont = Content.Load<SpriteFont>("Fonts/pixel");
            Globals.aztecFont = Content.Load<SpriteFont>("Fonts/aztec");
            Globals.crayonFont = Content.Load<SpriteFont>("Fonts/crayon");
            Globals.dinoFont = Content.Load<SpriteFont>("JURASSIC_BAR/Fonts/Dino");

            Globals.controls.LoadAudio();
        }

        /// <summary>
        /// UnloadContent will be called once per game.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Trial state is re-read every frame so a license change during play reaches screens
            // that check Globals.TrialMode, such as the Bop background choice.
            Globals.TrialMode = Guide.IsTrialMode;

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // Black is the backdrop; base.Draw then lets the components, including the screen
            // manager, draw over it.
            GraphicsDevice.Clear(Color.Black);
            
            base.Draw(gameTime);
        }

        /// <summary>
        /// Passed as the "Return to Dashboard" menu action in Initialize.
        /// </summary>
        protected void exitGame()
        {
            this.Exit();
        }
    }
}
