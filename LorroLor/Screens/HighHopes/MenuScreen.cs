/*
 * Shows the High Hopes title screen at 1024 by 768, starts its music and waits for a player. A
 * from any pad makes that pad the active first player and moves on to the controls screen. Back,
 * or the pause menu's Exit Game, restores the 1280 by 720 display and the main audio banks before
 * returning to the main menu.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LorroLor.Screens.HighHopes
{
    class MenuScreen : Screen
    {
        Texture2D background;
        Texture2D pressA;

        public MenuScreen()
            : base()
        {

        }

        public override void LoadContent()
        {
            background = Globals.content.Load<Texture2D>("Images/Screens/splash");
            pressA = Globals.content.Load<Texture2D>("Images/startA");
            base.LoadContent();
        }

        public override void OnSwitchIn()
        {
            // Selects this game's set of pause menu entries.
            Globals.controls.curMenuItemSet = "High Hopes";
            Globals.controls.SwitchGlobalMenuHook = true;
            Globals.screens.ResetRenderSize(1024, 768);
            //Start music
            Globals.audio.PlayMusic("music");
            base.OnSwitchIn();
        }

        public override void HandlePauseMenuItem(string item)
        {
            if (item == "Exit Game")
            {
                ExitGame();
            }
            base.HandlePauseMenuItem(item);
        }

        public override void Update()
        {
            if (Globals.controls.IsButtonJustPressed(Buttons.A))
            {
                Globals.controls.UnsetAllActivePlayers();
                // Only the pad that pressed A stays active, as player slot 0.
                Globals.controls.SetActivePlayer(0, Globals.controls.GetWhoJustPressed(Buttons.A), true);
                Globals.screens.TransitionScreen(ScreenType.HIGH_HOPES_Controls, TransitionType.Fade, Color.Black);
            }
            else if (Globals.controls.IsButtonJustPressed(Buttons.Back))
            {
                ExitGame();
            }
        }

        public override void Draw()
        {
            Globals.graphics.GraphicsDevice.Clear(Color.Black);
            Globals.spriteBatch.Begin();

            Globals.spriteBatch.Draw(background, Vector2.Zero, Color.White);

            // The prompt is centred on x 512, half the 1024 width, and is visible on even whole
            // seconds and hidden on odd ones, one second on and one off.
            Globals.spriteBatch.Draw(pressA, new Vector2(512, 550), null, ((int)Globals.time.time % 2 == 0) ? Color.White : Color.Transparent, 0, new Vector2(pressA.Width, pressA.Height) / 2, 1, SpriteEffects.None, 0);

            Globals.spriteBatch.End();
        }

        void ExitGame()
        {
            // The size globals and the back buffer are both reset before the render buffers are
            // rebuilt and the changes applied.
            Globals.SCREEN_WIDTH = 1280;
            Globals.SCREEN_HEIGHT = 720;
            Globals.graphics.PreferredBackBufferWidth = 1280;
            Globals.graphics.PreferredBackBufferHeight = 720;
            Globals.screens.ReInitRenderBuffers();
            Globals.graphics.ApplyChanges();

            Globals.audio.StopMusic();
            // The main game's audio banks are reloaded after this game's music stops.
            Globals.audio.InitializeAudio("Sound", "Wave Bank", "Sound Bank");

            Globals.screens.TransitionScreen(ScreenType.Menu, TransitionType.Fade, Color.Black);
        }
    }
}
