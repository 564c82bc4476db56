/*
 * The TriangleMan title screen. Switching in sets a 320x176 pixel display and starts the music.
 * Update handles three inputs: Back fades to the main menu, Start begins the game at the chosen
 * level, and left or right changes that level. When the screen disappears after Back, it restores
 * 1280x720, reloads audio and rebuilds the render buffers. Draw fades the menu in over the
 * background and centres the level number.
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

namespace LorroLor.Screens.TriangleMan
{
    class PressStartScreen : Screen
    {
        Texture2D background, trial, menu;
        public bool exiting;
        /// <summary>
        /// Keeps the fade request to one, since exiting stays true over several frames until
        /// OnDisappear resets both flags.
        /// </summary>
        bool transitionedOut;
        int startLevel = 1;

        public PressStartScreen()
        {
        }

        public override void LoadContent()
        {
            background = Globals.content.Load<Texture2D>("Images/Background1");
            trial = Globals.content.Load<Texture2D>("Images/TrialMode");
            menu = Globals.content.Load<Texture2D>("Images/Menu");
            base.LoadContent();
        }

        public override void OnSwitchIn()
        {
            Globals.screens.MakePixelArtDisplay(320, 176);
            Globals.audio.PlayMusic("Music");
            base.OnSwitchIn();
        }

        public override void OnDisappear()
        {
            // Setup is restored only when leaving through Back; leaving through Start keeps the
            // pixel display and music.
            if (exiting)
            {
                Globals.SCREEN_WIDTH = 1280;
                Globals.SCREEN_HEIGHT = 720;
                Globals.audio.StopMusic();
                Globals.audio.InitializeAudio("Sound", "Wave Bank", "Sound Bank");
                Globals.screens.ReInitRenderBuffers();
                exiting = false;
                transitionedOut = false;
            }
            base.OnDisappear();
        }

        public override void Update()
        {
            Globals.controls.SwitchGlobalMenuHook = false;

            if (Globals.controls.IsButtonJustPressed(Buttons.Back))
            {
                exiting = true;
            }

            if (exiting && !transitionedOut)
            {
                Globals.screens.TransitionScreen(ScreenType.Menu, TransitionType.Fade, Color.Black);
                transitionedOut = true;
            }

            PlayerIndex? start = Globals.controls.GetWhoJustPressed(Buttons.Start);

            if (start.HasValue)
            {
                // The player who pressed Start becomes active slot 0. The game screen gets its
                // level before the screen change.
                Globals.controls.SetActivePlayer(0, start, true);
                (Globals.screens.GetScreen(ScreenType.TRIANGLE_MAN_Game) as GameScreen).SetLevel(startLevel);
                Globals.screens.ChangeScreen(ScreenType.TRIANGLE_MAN_Game);
            }

            if (!Globals.TrialMode)
            {
                // Only player one can pick the level, and only outside trial mode, in steps of 5
                // from 1 (1, 6 … 36).
                if (Globals.controls.IsButtonJustPressed(PlayerIndex.One, Buttons.LeftThumbstickRight) || Globals.controls.IsButtonJustPressed(PlayerIndex.One, Buttons.DPadRight))
                    startLevel += 5;
                if (Globals.controls.IsButtonJustPressed(PlayerIndex.One, Buttons.LeftThumbstickLeft) || Globals.controls.IsButtonJustPressed(PlayerIndex.One, Buttons.DPadLeft))
                    startLevel -= 5;
            }

            // From 36, moving right gives 41, which clamps to 40. From 40, moving left gives 35,
            // which becomes 36, so 35 is never shown.
            startLevel = (int)MathHelper.Clamp(startLevel, 1, 40);

            if (startLevel == 35)
                startLevel = 36;
        }

        public override void Draw()
        {
            Globals.spriteBatch.Begin();
            Globals.spriteBatch.Draw(background, Vector2.Zero, Color.White);
            // Alpha is activeTimeSinceSwitch capped at 1, so the menu fades in as that value goes
            // from 0 to 1.
            Globals.spriteBatch.Draw(menu, Vector2.Zero, new Color(1f, 1f, 1f, (float)Math.Min(activeTimeSinceSwitch, 1.0)));
            // The level number is centred on x 273 by subtracting half its measured width.
            Globals.spriteBatch.DrawString(Globals.pixelFont, startLevel.ToString(), new Vector2(273 - (int)(Globals.pixelFont.MeasureString(startLevel.ToString()).X / 2), 100), Color.White);
            if (Globals.TrialMode)
                Globals.spriteBatch.Draw(trial, new Vector2(235, 75), Color.White);
            Globals.spriteBatch.End();
        }
    }
}
