/*
 * Holds the registered screens, updates and draws the current one, and runs timed transitions
 * between them. A transition starts in TransitionScreen, which sets the state to FadingOut. Update
 * raises fadeAmount from 0 to 1 and then swaps screens. The state becomes FadingIn, and a second 0
 * to 1 pass returns it to Static, which resumes input. Draw renders the current screen into the
 * unprocessedScene target, then scales that target into a bordered frame on the back buffer. While
 * the pause menu is active on a game screen, its overlay is drawn on top.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LorroLor.Screens;
using LorroLor.Screens.JurassicBar;
#endregion

namespace LorroLor.Managers
{
    /// <summary>
    /// For switching between screens
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        /// <summary>
        /// When true, the border is drawn and borderFade eases toward 0.1. When false, borderFade
        /// is held at 0.5, so re-enabling the border starts from mid-grey.
        /// </summary>
        public bool drawBorder = true;
        #region Private Fields

        //Renders
        Rectangle screenRect = new Rectangle(0, 0, Globals.SCREEN_WIDTH, Globals.SCREEN_HEIGHT);
        /// <summary>
        /// This target is sized to the viewport. During a crossfade the next screen is drawn into
        /// it and blended over the current one.
        /// </summary>
        RenderTarget2D buffer;
        /// <summary>
        /// Every screen draws into this target at the logical resolution. DrawSceneForEffects then
        /// scales it to fit the window.
        /// </summary>
        RenderTarget2D unprocessedScene;
        /// <summary>
        /// It has the same logical size as unprocessedScene and is recreated along with it.
        /// </summary>
        RenderTarget2D effectBuffer;

        /// <summary>
        /// AddScreen fills this dictionary, and it never stores ScreenType.None. Any lookup of a
        /// type that was never added throws KeyNotFoundException, except where a method checks the
        /// key first and throws ArgumentException.
        /// </summary>
        Dictionary<ScreenType, Screen> screens;
        /// <summary>
        /// Only the Fade entry is loaded. It serves both the fade overlay and the pause-menu
        /// darkening.
        /// </summary>
        Dictionary<TransitionType, Texture2D> fadeTexture;
        Texture2D border;
        /// <summary>
        /// While this is ScreenType.None, Update and Draw do nothing beyond calling the base class.
        /// </summary>
        ScreenType currentScreen;

        Dictionary<EffectType, Technique> effects;
        Stack<EffectType> effectStack;

        //Fade Functions
        TransitionType currentTransition;
        /// <summary>
        /// The state cycles Static, then FadingOut, then FadingIn, then back to Static. FadeIn
        /// skips directly to FadingIn.
        /// </summary>
        FadeState fadeState;

        /// <summary>
        /// This is the rate, in units per second, at which fadeAmount rises toward 1.
        /// </summary>
        float fadeSpeed = 1;
        /// <summary>
        /// It records progress through the current half of a transition, from 0 to 1, and is reset
        /// to 0 at each half.
        /// </summary>
        float fadeAmount;

        //Used in crossFade
        ScreenType nextScreen;
        /// <summary>
        /// This colour is scaled by the fade progress to tint the Fade overlay. The crossfade
        /// branch does not read it.
        /// </summary>
        Color fadeColour;

        /// <summary>
        /// When set, the scene is scaled up with point sampling so that low-resolution pixels stay
        /// sharp.
        /// </summary>
        bool pixelArtMode;
        /// <summary>
        /// This is the grey level, from 0 to 1, used to tint the border.
        /// </summary>
        float borderFade;
        #endregion

        #region Construct
        /// <summary>
        /// For creating new ScreenManager objects
        /// </summary>
        public ScreenManager(Game game)
            : base(game)
        {
            screens = new Dictionary<ScreenType, Screen>();
            fadeTexture = new Dictionary<TransitionType, Texture2D>();
            effects = new Dictionary<EffectType, Technique>();
            effectStack = new Stack<EffectType>();
        }
        #endregion
        #region Initialize
        public override void Initialize()
        {
            base.Initialize();
        }
        #endregion
        #region Load Content
        /// <summary>
        /// Load your graphics content.
        /// </summary>
        protected override void LoadContent()
        {
            //Load Textures
            border = Globals.content.Load<Texture2D>("Images/Border");
            fadeTexture.Add(TransitionType.Fade, Globals.content.Load<Texture2D>("Images/Faders/Pixel"));
            // The render targets need the graphics device, so they are created here rather than in
            // the constructor.
            ReInitRenderBuffers();
        
            base.LoadContent();
        }
        #endregion

        /// <summary>
        /// Only the scene target is replaced. DrawSceneForEffects and the fade overlays read its
        /// size, so a new width and height are fitted automatically, while buffer and effectBuffer
        /// keep their old sizes.
        /// </summary>
        public void ResetRenderSize(int width, int height)
        {
            unprocessedScene?.Dispose();
            unprocessedScene = new RenderTarget2D(GraphicsDevice, width, height);
        }

        public void ReInitRenderBuffers()
        {
            // buffer takes the window size, while the other two targets take the logical
            // SCREEN_WIDTH by SCREEN_HEIGHT.
            int width = Globals.graphics.GraphicsDevice.Viewport.Width;
            int height = Globals.graphics.GraphicsDevice.Viewport.Height;

            // The old targets are released before they are replaced.
            buffer?.Dispose();
            unprocessedScene?.Dispose();
            effectBuffer?.Dispose();
            buffer = new RenderTarget2D(GraphicsDevice, width, height);
            unprocessedScene = new RenderTarget2D(GraphicsDevice, Globals.SCREEN_WIDTH, Globals.SCREEN_HEIGHT);
            effectBuffer = new RenderTarget2D(GraphicsDevice, Globals.SCREEN_WIDTH, Globals.SCREEN_HEIGHT);
        }

        #region Update and Draw
        /// <summary>
        /// Allows the screen manager to be updated.
        /// </summary>
        public override void Update(GameTime gameTime)
        {

            // With no screen set, nothing is updated. An unregistered current screen is an error.
            if(currentScreen == ScreenType.None)
            {
                base.Update(gameTime);
                return;
            }
                //Ensure that the current Screen exists
            else if (!screens.Keys.Contains(currentScreen))
                throw new ArgumentException("The " + currentScreen + " screen has not been implemented");

            // The pause menu freezes the screen's own update, but the fade below keeps advancing.
            if (!Globals.pauseMenuActive)
                screens[currentScreen]._BaseUpdate();

            //If the screen is fading, update the fade status
            if (fadeState != FadeState.Static)
            {
                //If the crossfade, then once we start fading, switch in the new screen
                if (currentTransition == TransitionType.Crossfade && fadeState == FadeState.FadingOut && fadeAmount == 0)
                    screens[nextScreen].SwitchIn();

                // The fade takes about 1 / fadeSpeed seconds per half; at fadeSpeed 2 each half
                // takes 0.5 s. It runs on the game's own clock, since the pause menu stops
                // Globals.time.
                fadeAmount += fadeSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds;

                // Overshoot is discarded, so a value of 1.03 becomes 0 rather than 0.03.
                if (fadeAmount >= 1)
                {
                    fadeAmount = 0;
                    if (fadeState == FadeState.FadingOut)
                    {
                        // SwitchOut was already called in TransitionScreen. This step only hides
                        // the old screen and activates the new one.
                        screens[currentScreen].Disappear();
                        screens[nextScreen].SwitchIn();

                        currentScreen = nextScreen;
                        fadeState = FadeState.FadingIn;
                    }
                    else if (fadeState == FadeState.FadingIn)
                    {
                        // TransitionScreen ignored all input, and it is restored here once the
                        // fade-in ends. During a fade-in DrawScene replaces a None nextScreen with
                        // the current screen, so this check normally passes after any frame has
                        // been drawn.
                        if(nextScreen != ScreenType.None)
                            Globals.controls.ResumeAllInput();
                        fadeState = FadeState.Static;
                    }
                }
            }

            base.Update(gameTime);
        }
        #endregion
        #region Draw
        /// <summary>
        /// Draws the screen manager and the current screen
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // These are the same guards as in Update. Draw must not index a missing screen.
            if (currentScreen == ScreenType.None)
            {
                base.Draw(gameTime);
                return;
            }
            else if (!screens.Keys.Contains(currentScreen))
                throw new ArgumentException("The " + currentScreen + " screen has not been implemented");
            //Draw the game onto a render target
            GraphicsDevice.SetRenderTarget(unprocessedScene);
            DrawScene();
            DrawSceneForEffects();

            if (Globals.pauseMenuActive && IsGameScreen())
                DrawPauseMenu();

            base.Draw(gameTime);
        }

        

        /// <summary>
        /// Logo, Credits and None are excluded, so the pause menu is never drawn over them. Every
        /// other screen type counts as a game screen.
        /// </summary>
        public bool IsGameScreen()
        {
            switch (currentScreen)
            {
                case ScreenType.None:
                case ScreenType.Logo:
                case ScreenType.Credits:
                    return false;
                default:
                    return true;
            }
        }
        
        /// <summary>
        /// The pause menu darkens the whole viewport to 92.5% black, then centres a heading and the
        /// menu items on x = 640, 60 pixels apart, starting at y = 250.
        /// </summary>
        private void DrawPauseMenu()
        {
            Globals.spriteBatch.Begin();


            Globals.spriteBatch.Draw(fadeTexture[TransitionType.Fade],
                new Rectangle(0, 0, Globals.graphics.GraphicsDevice.Viewport.Width, Globals.graphics.GraphicsDevice.Viewport.Height),
                Color.Black * 0.925f);

            // The heading takes i = 0, so the first item lands at y = 310 and the second at y =
            // 370.
            int i = 0;
            Vector2 pos = new Vector2(640, 250 + (i * 60));
            // Half the measured text width is subtracted so the string is centred on x = 640.
            pos.X -= (int)(Globals.crayonFont.MeasureString(Globals.controls.curMenuItemSet).X / 2);
            Globals.spriteBatch.DrawString(Globals.crayonFont, Globals.controls.curMenuItemSet, pos, Color.White);
            i++;

            foreach (GMItem s in Globals.controls.GMItems)
            {
                pos = new Vector2(640, 250 + (i * 60));
                pos.X -= (int)(Globals.crayonFont.MeasureString(s.itemName).X / 2);
                // i was advanced past the heading, so i - 1 is the item's index. Only the item
                // equal to selectedPMItem is drawn white.
                Globals.spriteBatch.DrawString(Globals.crayonFont, s.itemName, pos, (i - 1 == Globals.controls.selectedPMItem) ? Color.White : Color.Gray);
                i++;
            }


            Globals.spriteBatch.End();
        }

        /// <summary>
        /// The global SCREEN_WIDTH and SCREEN_HEIGHT are overwritten, so every later reader sees
        /// the new logical size. The scene targets are then rebuilt at that size.
        /// </summary>
        public void MakePixelArtDisplay(int width, int height)
        {
            pixelArtMode = true;
            Globals.SCREEN_WIDTH = width;
            Globals.SCREEN_HEIGHT = height;

            ReInitRenderBuffers();
        }

        private void DrawSceneForEffects()
        {
            // Switching the target to null sends drawing to the back buffer. Opaque blending
            // ignores alpha in the border and the scene.
            GraphicsDevice.SetRenderTarget(null);
            if (pixelArtMode)
                Globals.spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque, SamplerState.PointClamp, null, null);
            else
                Globals.spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque);

            GraphicsDevice.Clear(Color.Black);

            Color c = new Color(borderFade, borderFade, borderFade, 1.0f);
            if (drawBorder)
            {
                Globals.spriteBatch.Draw(border,
                    new Rectangle(0, 0, Globals.graphics.GraphicsDevice.Viewport.Width, Globals.graphics.GraphicsDevice.Viewport.Height),
                    c);
                // Each drawn frame moves borderFade 1/51 of the way toward 0.1. For example, a
                // value of 0.5 becomes (25 + 0.1) / 51 ≈ 0.492.
                borderFade = (50 * borderFade + 0.1f) / 51;
            }
            else
            {
                borderFade = 0.5f;
            }

            // The scene is fitted into a 1180 by 620 box centred in a 1280 by 720 frame, which
            // leaves 50-pixel margins. Taking the smaller scale keeps the aspect ratio: a 320 by
            // 180 scene gives scaleX 3.6875 and scaleY ≈ 3.444, so it is drawn at about 1102 by
            // 620.
            Vector2 screenCenter = new Vector2(1280, 720) / 2;
            float scaleX = 1180 / ((float)unprocessedScene.Width);
            float scaleY = 620 / ((float)unprocessedScene.Height);
            float scale = Math.Min(scaleX, scaleY);

            Globals.spriteBatch.Draw(unprocessedScene, screenCenter, null, Color.White, 0, new Vector2(unprocessedScene.Width / 2, unprocessedScene.Height / 2), scale, SpriteEffects.None, 0);

            Globals.spriteBatch.End();
        }

        #endregion
        #region Effects

        /// <summary>
        /// Each overload looks up the technique by effect type, so a type that is not in effects
        /// throws KeyNotFoundException.
        /// </summary>
        public void SetEffectParameter(EffectType effect, string parameter, bool value)
        {
            effects[effect].effect.Parameters[parameter].SetValue(value);
        }

        public void SetEffectParameter(EffectType effect, string parameter, int value)
        {
            effects[effect].effect.Parameters[parameter].SetValue(value);
        }

        public void SetEffectParameter(EffectType effect, string parameter, int[] value)
        {
            effects[effect].effect.Parameters[parameter].SetValue(value);
        }

        public void SetEffectParameter(EffectType effect, string parameter, float value)
        {
            effects[effect].effect.Parameters[parameter].SetValue(value);
        }

        public void SetEffectParameter(EffectType effect, string parameter, float[] value)
        {
            effects[effect].effect.Parameters[parameter].SetValue(value);
        }

        public void SetEffectParameter(EffectType effect, string parameter, Matrix value)
        {
            effects[effect].effect.Parameters[parameter].SetValue(value);
        }

        public void SetEffectParameter(EffectType effect, string parameter, Matrix[] value)
        {
            effects[effect].effect.Parameters[parameter].SetValue(value);
        }

        public void SetEffectParameter(EffectType effect, string parameter, Vector2 value)
        {
            effects[effect].effect.Parameters[parameter].SetValue(value);
        }

        public void SetEffectParameter(EffectType effect, string parameter, Vector3 value)
        {
            effects[effect].effect.Parameters[parameter].SetValue(value);
        }

        public void SetEffectParameter(EffectType effect, string parameter, Texture value)
        {
            effects[effect].effect.Parameters[parameter].SetValue(value);
        }

        public void AddEffect(EffectType effect)
        {
            // None is never pushed, so the stack holds only real effect types.
            if (effect == EffectType.None)
                return;
            effectStack.Push(effect);
        }

        public void RemoveEffect()
        {
            // Removing from an empty stack does nothing instead of throwing.
            if (effectStack.Count == 0)
                return;
            effectStack.Pop();
        }

        public void RemoveAllEffects()
        {
            effectStack.Clear();
        }

        /// <summary>
        /// The scene is drawn into whatever target is currently set, which is unprocessedScene when
        /// called from Draw.
        /// </summary>
        private void DrawScene()
        {
            if (fadeState == FadeState.Static)
            {
                //If the game is not fading currently, simply draw the current screen
                screens[currentScreen].Draw();
            }

            if (fadeState == FadeState.FadingOut)
            {
                screens[currentScreen].Draw();

                // Multiplying scales the alpha as well as the RGB channels. With the default blend
                // state, the overlay therefore grows from invisible to solid as fadeAmount goes
                // from 0 to 1, reaching a quarter of the colour at 0.25.
                Color c = fadeColour;
                c *= fadeAmount;

                if (currentTransition == TransitionType.Fade)
                {
                    //Draw the fade texture
                    Globals.spriteBatch.Begin();
                    Globals.spriteBatch.Draw(fadeTexture[TransitionType.Fade],
                        new Rectangle(0, 0, unprocessedScene.Width, unprocessedScene.Height),
                        c);
                    Globals.spriteBatch.End();
                }
                else if (currentTransition == TransitionType.Crossfade)
                {
                    //Draw the next screen over the current one
                    GraphicsDevice.SetRenderTarget(buffer);
                    screens[nextScreen].Draw();
                    GraphicsDevice.SetRenderTarget(unprocessedScene);
                    screens[currentScreen].Draw();

                    Globals.spriteBatch.Begin();
                    // The next screen is stretched over screenRect at an opacity equal to
                    // fadeAmount, so it fully covers the old screen just as the swap happens.
                    Globals.spriteBatch.Draw(buffer, screenRect, Color.White * fadeAmount);
                    Globals.spriteBatch.End();
                }
                return;
            }
            if (fadeState == FadeState.FadingIn)
            {
                // FadeIn can be called without a transition, which leaves nextScreen as None; it
                // is then set to the current screen. The current screen is the one faded in
                // either way, since nextScreen may still name an earlier transition's target.
                if (nextScreen == ScreenType.None)
                    nextScreen = currentScreen;
                screens[currentScreen].Draw();

                Color c = fadeColour;
                // The inverse weight makes the overlay start solid and clear away, so at
                // fadeAmount 0.75 only a quarter of the colour remains. A crossfade's fade-in
                // draws only the current screen, with no overlay.
                c *= (1 - fadeAmount);

                if (currentTransition == TransitionType.Fade)
                {
                    Globals.spriteBatch.Begin();
                    Globals.spriteBatch.Draw(fadeTexture[TransitionType.Fade],
                        new Rectangle(0, 0, unprocessedScene.Width, unprocessedScene.Height),
                        c);
                    Globals.spriteBatch.End();
                }
            }

        }
        #endregion
        #region Screen Management

        /// <summary>
        /// Adds a screen to the ScreenManager
        /// </summary>
        public void AddScreen(ScreenType screenType, Screen screen)
        {
            // None is ignored. Adding a type twice makes Dictionary.Add throw before LoadContent
            // runs, and each screen loads its content once, at registration.
            if (screenType == ScreenType.None)
                return;
            //Add the screen
            screens.Add(screenType, screen);
            screens[screenType].LoadContent();
        }

        public Screen GetScreen(ScreenType screenType)
        {
            // An unregistered type throws KeyNotFoundException.
            return screens[screenType];
        }

        /// <summary>
        /// Changes the current screen to the screen of the given type.
        /// </summary>
        /// <param name="screenType">The screen to switch to</param>
        public void ChangeScreen(ScreenType screenType)
        {
            // The switch is immediate, with no fade. The old screen gets SwitchOut and then
            // Disappear, and the new screen gets SwitchIn. Asking for the current screen again
            // does nothing.
            if (!screens.Keys.Contains(screenType))
                throw new ArgumentException("The " + screenType + " screen has not been implemented.");
            if (screenType == currentScreen)
                return;

            if (currentScreen != ScreenType.None)
            {
                screens[currentScreen].SwitchOut();
                screens[currentScreen].Disappear();
            }
            screens[screenType].SwitchIn();
            currentScreen = screenType;

            Globals.controls.ResumeAllInput();
        }
        #endregion
        #region Fading and Transitions


        /// <summary>
        /// Adds a stylized screen transition to the ScreenManager
        /// </summary>
        /// <param name="newScreen">The screen to switch to</param>
        /// <param name="transition">The kind of transition</param>
        /// <param name="colour">The colour of the fade, if fading</param>
        public void TransitionScreen(ScreenType newScreen, TransitionType transition, Color colour)
        {
            // currentScreen must already be registered, because SwitchOut is called on it below. A
            // transition started while the current screen is None throws KeyNotFoundException.
            if (!screens.Keys.Contains(newScreen))
                throw new ArgumentException("The " + newScreen + " screen has not been implemented.");

            nextScreen = newScreen;
            currentTransition = transition;

            fadeColour = colour;

            fadeAmount = 0;
            fadeState = FadeState.FadingOut;
            screens[currentScreen].SwitchOut();

            // Input stays ignored until the FadingIn half completes in Update.
            Globals.controls.IgnoreAllInput();
        }

        /// <summary>
        /// Method that fades the current screen in with a colour for special effect
        /// </summary>
        /// <param name="colour">The color to fade through</param>
        public void FadeIn(Color colour)
        {
            // Only the fade-in half runs here. currentScreen is unchanged and no SwitchIn or
            // SwitchOut is called.
            fadeColour = colour;
            currentTransition = TransitionType.Fade;

            fadeState = FadeState.FadingIn;
            fadeAmount = 0;
        }
        /// <summary>
        /// Sets the speed at which fade occurs
        /// </summary>
        /// <param name="speed">Speed of Fade</param>
        public void SetFadeSpeed(float speed)
        {
            // A speed of zero freezes fadeAmount, so a fade in progress never finishes.
            fadeSpeed = speed;
        }

        internal void CallGMFunc(string itemName)
        {
            // The chosen pause-menu item's name is passed to the current screen to handle.
            screens[currentScreen].HandlePauseMenuItem(itemName);
        }
        #endregion
    }
}
