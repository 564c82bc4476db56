/*
 * Holds the program's shared static state: references to the game, graphics and managers, fonts,
 * screen size, fullscreen and trial flags, and per-game settings. Asset loading goes through the
 * content property, which picks one ContentManager per game according to contentMode. As a result,
 * loads go to the manager of whichever game mode was set last. Setting fullscreen needs graphics
 * and screens assigned first, because its setter uses both.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using LorroLor.Managers;

namespace LorroLor
{
    public static class Globals
    {
        public const String GAME_NAME = "LorroLor";

        //Important References
        public static Game1 game;
        public static GraphicsDeviceManager graphics;
        public static SpriteBatch spriteBatch;


        /// <summary>
        /// Selects which ContentManager the content property reads and writes; any unlisted string
        /// falls back to the BASE manager.
        /// </summary>
        public static string contentMode = "BASE";
        /// <summary>
        /// Both getter and setter switch on the current contentMode, so contentMode must be set
        /// before a manager is assigned. With contentMode "BOP", content = m stores m in BOPcontent
        /// and leaves the other seven as they are.
        /// </summary>
        public static ContentManager content
        {
            get
            {
                switch (contentMode)
                {
                    case "BASE": return BASEcontent;
                    case "BOP": return BOPcontent;
                    case "CAVE_IN": return CAVE_INcontent;
                    case "HIGH_HOPES": return HIGH_HOPEScontent;
                    case "JURASSIC_BAR": return JURASSIC_BARcontent;
                    case "SOLAR_FLARE": return SOLAR_FLAREcontent;
                    case "TRIANGLE_MAN": return TRIANGLE_MANcontent;
                    case "CHEMIA_AUTOMATA": return CHEMIA_AUTOMATAcontent;
                    default: return BASEcontent;
                }
            }
            set
            {
                switch (contentMode)
                {
                    case "BASE": BASEcontent = value; break;
                    case "BOP": BOPcontent = value; break;
                    case "CAVE_IN": CAVE_INcontent = value; break;
                    case "HIGH_HOPES": HIGH_HOPEScontent = value; break;
                    case "JURASSIC_BAR": JURASSIC_BARcontent = value; break;
                    case "SOLAR_FLARE": SOLAR_FLAREcontent = value; break;
                    case "TRIANGLE_MAN": TRIANGLE_MANcontent = value; break;
                    case "CHEMIA_AUTOMATA": CHEMIA_AUTOMATAcontent = value; break;
                    default: BASEcontent = value; break;
                }
            }
        }//(Different ContentManager for each game in the collection)

        //Resources
        public static ScreenManager screens;
        public static ControlsManager controls;
        public static AudioManager audio;
        public static TimeManager time;
        public static Random random;

        #region ContentManagers
        /// <summary>
        /// Backing slots for the content property, one per contentMode value handled by its switch.
        /// </summary>
        static ContentManager BASEcontent;
        static ContentManager BOPcontent;
        static ContentManager CAVE_INcontent;
        static ContentManager HIGH_HOPEScontent;
        static ContentManager JURASSIC_BARcontent;
        static ContentManager SOLAR_FLAREcontent;
        static ContentManager TRIANGLE_MANcontent;
        static ContentManager CHEMIA_AUTOMATAcontent;
        #endregion

        //Globals
        public static SpriteFont debugFont;
        public static SpriteFont pixelFont;
        public static SpriteFont aztecFont;
        public static SpriteFont crayonFont;
        public static SpriteFont dinoFont;
        

	    public static int SCREEN_WIDTH = 1280;
	    public static int SCREEN_HEIGHT = 720;
	
        static bool _fullscreen = false;
        //When true, fullscreen; else, window
        public static bool fullscreen { get { return _fullscreen; } set { _fullscreen = value; if (value != graphics.IsFullScreen) { graphics.ToggleFullScreen(); screens.ReInitRenderBuffers(); } } }

        static bool TRIAL_MODE;
        /// <summary>
        /// Read by the menu and High Hopes screens to show the trial banner, offer purchase, and
        /// restrict High Hopes to one player.
        /// </summary>
        public static bool TrialMode { get { return TRIAL_MODE; } set { TRIAL_MODE = value; } }

        #region Variables specific to games

        /// <summary>
        /// One flag per High Hopes player slot, 0 and 1, set as players join on the register screen
        /// and read by its Draw and Start check.
        /// </summary>
        public static bool[] HH_playerIsPlaying = new bool[2];
        public static bool JBendGame = false;
        public static int CaveInDanger = 3;
        public static int CaveInSpeed = 3;
        public static int CaveInDistance = 4;
        public static bool safeMode = false;

        public static bool pauseMenuActive = false;
        #endregion

    }
}
