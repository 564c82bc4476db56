/*
 * Runs the bar stage. It draws a background, the shared Level and a group of game objects, and
 * each frame it updates the Level before the objects. Switching in rebuilds the object group and
 * starts spawning. The pause menu either returns to the stage select with the end-of-game flag
 * raised, or restores a 1280 by 720 display and menu audio before going to the main menu.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LorroLor.GameObjs.JurassicBar;
using LorroLor.GameObjs.JurassicBar.Projectiles;
using LorroLor.GameObjs.JurassicBar.Cavemen;

namespace LorroLor.Screens.JurassicBar
{
    public class GameScreen : Screen
    {
        GameObjectGroup objects;
        Camera camera;
        Texture2D bg;
        /// <summary>
        /// OnSwitchIn calls StartSpawning on this, so it has to be set before the screen switches
        /// in.
        /// </summary>
        public static Level level;
        /// <summary>
        /// Set by Exit Game so that OnDisappear drops the object group.
        /// </summary>
        bool exit;      
        public GameScreen() : base()
        {
            camera = new Camera();
        }

        public override void LoadContent()
        {
            bg = Globals.content.Load<Texture2D>("Images/Bar");
            
            base.LoadContent();
        }
        
        public override void OnSwitchIn()
        {
            // A new group on each switch-in, so objects from an earlier round are not carried
            // over.
            objects = new GameObjectGroup(this);
            level.StartSpawning();
            base.OnSwitchIn();
        }

        public override void HandlePauseMenuItem(string item)
        {
            if (item == "Return to Main Menu")
            {
                Globals.JBendGame = true;
                Globals.screens.TransitionScreen(ScreenType.JURASSIC_BAR_Select, TransitionType.Fade, (Color.Black));
            }
            else if (item == "Exit Game")
            {
                exit = true;
                Globals.audio.StopMusic();
                Globals.SCREEN_WIDTH = 1280;
                Globals.SCREEN_HEIGHT = 720;
                Globals.graphics.PreferredBackBufferWidth = 1280;
                Globals.graphics.PreferredBackBufferHeight = 720;

                //re-init render buffers
                Globals.screens.ReInitRenderBuffers();
                // Applied after the render buffers are rebuilt for the new size.
                Globals.graphics.ApplyChanges();
                Globals.audio.InitializeAudio("Sound", "Wave Bank", "Sound Bank");
                Globals.screens.TransitionScreen(ScreenType.Menu, TransitionType.Fade, (Color.Black));
            }

            base.HandlePauseMenuItem(item);
        }

        public override void OnDisappear()
        {
            if (exit)
            {
                objects = null;
            }
            // Timers are cleared on every disappearance, not only on exit.
            Globals.time.clearCurrentTimers();
            base.OnDisappear();
        }

        public override void Update()
        {
            level.Update();
            objects.UpdateObjects();
        }

        /// <summary>
        /// The background is drawn in its own sprite batch first, so the Level and objects are
        /// drawn over it.
        /// </summary>
        public override void Draw()
        {
            Globals.graphics.GraphicsDevice.Clear(Color.Black);
            Globals.spriteBatch.Begin();
            Globals.spriteBatch.Draw(bg,Vector2.Zero,Color.White);
            Globals.spriteBatch.End();
            level.Draw(camera);
            objects.DrawObjects(camera);
        }
    }
}
