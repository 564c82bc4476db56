/*
 * Shows the controls image over a wider background. For 1.5 seconds after each switch-in it shows
 * a spinning loading icon, then a loaded marker, after which Start fades to the Jurassic bar game.
 * The global menu hook is off while the screen is active and is turned back on when it disappears.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using TriangleManLevelLib;

namespace LorroLor.Screens.JurassicBar
{
    class ControlsScreen : Screen
    {
        #region Constructors

        public ControlsScreen()
        {
            position = Vector2.Zero;
            time = loadingTime;
        }

        #endregion

        #region Fields

        // Control Screen assets
        Texture2D background;
        Texture2D backbackground;

        Vector2 position;

        // Loading indicator assets
        const float loadingRotationInterval = (float)(Math.PI / 25);
        /// <summary>
        /// Seconds the spinner shows before Start is accepted.
        /// </summary>
        const float loadingTime = 1.5f;

        Texture2D loadingImage;
        Vector2 loadingPosition;
        float loadingRotation = 0.0f;
        Vector2 loadingOrigin;

        Texture2D loadedImage;
        Vector2 loadedPosition;

        float time;

        #endregion

        #region Methods

        public override void LoadContent()
        {
            background = Globals.content.Load<Texture2D>("Images/Controls");
            loadingImage = Globals.content.Load<Texture2D>("Images/LoadingImage");
            loadedImage = Globals.content.Load<Texture2D>("Images/LoadedImage");
            backbackground = Globals.content.Load<Texture2D>("Images/Story");

            loadingOrigin = new Vector2(loadingImage.Width / 2f, loadingImage.Height / 2f);
            // The spinner's centre sits one icon height plus 10 above the bottom. The loaded image
            // is centred horizontally, with its top level with the spinner's top edge.
            loadingPosition = new Vector2(Globals.SCREEN_WIDTH / 2f, Globals.SCREEN_HEIGHT - loadingImage.Height - 10);
            loadedPosition = new Vector2((Globals.SCREEN_WIDTH - loadedImage.Width) / 2f, loadingPosition.Y - loadingImage.Height / 2f);

            base.LoadContent();
        }

        public override void OnSwitchIn()
        {
            Globals.controls.SwitchGlobalMenuHook = false;
            // Restarts the loading delay each time the screen becomes active.
            time = loadingTime;
            base.OnSwitchIn();
        }

        public override void OnDisappear()
        {
            Globals.controls.SwitchGlobalMenuHook = true;
            base.OnDisappear();
        }

        public override void Update()
        {
            if(time > 0.0f)
            {
                // Rotation advances by π/25 per update, not per second, so one turn takes 50
                // updates.
                loadingRotation += loadingRotationInterval;
                if (loadingRotation > MathHelper.TwoPi)
                    loadingRotation -= MathHelper.TwoPi;

                time -= Globals.time.elapsed;
            }
            else if (Globals.controls.IsButtonJustPressed(Buttons.Start))
            {
                // Start is ignored until the delay has run out.
                Globals.screens.TransitionScreen(ScreenType.JURASSIC_BAR_Game,
                                                 TransitionType.Fade,
                                                 Color.White);
            }
        }

        public override void Draw()
        {
            Globals.graphics.GraphicsDevice.Clear(Color.DarkBlue);
            Globals.spriteBatch.Begin();
            Globals.spriteBatch.Draw(backbackground, new Vector2(-Globals.SCREEN_HEIGHT * 2, 0.0f), Color.White);
            Globals.spriteBatch.Draw(background, position, Color.White);

            // The spinner and the loaded marker are exclusive, switched by the same timer that
            // gates Start.
            if(time > 0.0f)
                Globals.spriteBatch.Draw(loadingImage, loadingPosition, null, Color.White, loadingRotation, loadingOrigin, 1.0f, SpriteEffects.None, 0);
            else
                Globals.spriteBatch.Draw(loadedImage, loadedPosition, Color.White);

            Globals.spriteBatch.End();
        }

        #endregion
    }
}
