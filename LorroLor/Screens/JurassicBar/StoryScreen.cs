/*
 * Intro cutscene for Jurassic Bar. A caveman sprite walks left across a wide background while
 * captions play, and in two timed windows the background, hand, rug and caveman pan left together.
 * Update advances the time-driven state that Draw reads (shift, screenPos, animation frame and
 * caption), and OnSwitchIn resets it so each visit replays from the start. After 20 seconds of the
 * visit, or when any pad presses Start, the screen crossfades to the select screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LorroLor.GameObjs.JurassicBar;

namespace LorroLor.Screens.JurassicBar
{
    class StoryScreen : Screen
    {
        Texture2D backgroundTexture;
        Texture2D start;
        Texture2D shiftingHand;
        float shift = 0;
        bool changescreen = false;
        double radians = 0;

        private AnimationManager animations;
        private Vector2 screenPos;
        private Texture2D animationTexture;
        bool reverseAnimation;

        private Texture2D dinoRug;
        private Vector2 dinoRugLocation;

        private string currentDisplay;

        public StoryScreen()
        {
            backgroundTexture = Globals.content.Load<Texture2D>("Images/Story");
            shiftingHand = Globals.content.Load<Texture2D>("Images/Story 2");
            start = Globals.content.Load<Texture2D> ("Images/ControllerButtons/Start");
            dinoRug = Globals.content.Load<Texture2D>("Images/Dino Rug");
            dinoRugLocation = new Vector2(400, 360);
            animations = new AnimationManager();
            animationTexture = Globals.content.Load<Texture2D>("Images/Cavemen/Caveman3");
            // The sheet is 5 by 5 frames, with a frame count set per row below. Only row 1, with 4
            // frames, is drawn.
            animations.AddSpriteSheet("Caveman3", animationTexture, 5, 5);
            animations.SetRowLimit(0, 3);
            animations.SetRowLimit(1, 4);
            animations.SetRowLimit(2, 5);
            animations.SetRowLimit(3, 1);
            animations.SetRowLimit(4, 1);
            animations.row = 1;
            animations.frame = 0;
            reverseAnimation = false;
        }

        public override void OnSwitchIn()
        {
            Globals.controls.curMenuItemSet = "Jurassic Bar";
            Globals.audio.PlayMusic("Intro");
            screenPos = new Vector2(1280, 300);
            shift = 0;
            currentDisplay = storyText1;
            radians = 0;
            changescreen = false;
            base.OnSwitchIn();
        }

        public override void OnSwitchOut()
        {
            Globals.controls.SwitchGlobalMenuHook = true;
            base.OnSwitchOut();
        }

        public override void LoadContent()
        {
            base.LoadContent();
        }

        bool stringVisible = true;

        private string storyText1 = "Caveman eat our eggs and rumps";
        private string storyText2 = "Caveman poke us with big sticks";
        private string storyText3 = "Now we go show them who's boss...";

        public override void Update()
        {
            // This is set every frame so the global menu hook stays off during the cutscene.
            // OnSwitchOut turns it back on.
            Globals.controls.SwitchGlobalMenuHook = false;

            // The caveman walks left about 3 px per frame regardless of frame rate, plus the small
            // elapsed term.
            screenPos.X -= 3 + Globals.time.elapsed;
            stringVisible = true;

            if (screenPos.Y < 220)
            {
                screenPos.Y += 0.5f;
            }

            //DINO

            if (!reverseAnimation)
            {
                // Ping-pong animation: frames advance at 8 per second until the manager reports a
                // wrap. The frame then restarts at 2.99 (drawn as frame 2) and runs backward until
                // the next wrap sets it to 1.
                animations.frame += Globals.time.elapsed * 8;

                if (animations.wrapped)
                {
                    reverseAnimation = true;
                    animations.frame = 2.99f;
                }
            }

            else
            {
                animations.frame -= Globals.time.elapsed * 8;

                if (animations.wrapped)
                {
                    animations.frame = 1;
                    reverseAnimation = false;
                }
            }

            //CAVEMEN
            if (activeTimeSinceSwitch > 5 && activeTimeSinceSwitch < 8.4)
            {
                // Pan speed grows through the window, from 200 px/s at 5 s to 608 px/s at 8.4 s.
                // The caveman moves by the same amount as shift, so he keeps his place on the
                // background. The caption is hidden during the pan and switched to the next line
                // for afterwards.
                float panSpeed = 200 + 120 * (activeTimeSinceSwitch - 5);
                shift += Globals.time.elapsed * panSpeed;
                screenPos.X -= Globals.time.elapsed * panSpeed;
                currentDisplay = storyText2;
                stringVisible = false;
            }

            else if (activeTimeSinceSwitch > 13.0f && activeTimeSinceSwitch < 15.0f)
            {
                // This pan uses (time - 10), so it starts faster: 560 px/s at 13 s, rising to 800
                // px/s at 15 s.
                float panSpeed = 200 + 120 * (activeTimeSinceSwitch - 10);
                shift += Globals.time.elapsed * panSpeed;
                screenPos.X -= Globals.time.elapsed * panSpeed;
                currentDisplay = storyText3;
                stringVisible = false;
            }

            // Phase for the hand's sine wobble in Draw, which moves it up to 5 px either side.
            radians += 0.3;

            // shift is the source X into the background texture and the offset for the hand and
            // rug. Clamping keeps it within 0..2 × SCREEN_WIDTH.
            shift = MathHelper.Clamp(shift, 0, Globals.SCREEN_WIDTH * 2);
            dinoRugLocation.X = 400 - shift;

            // changescreen stops the automatic change from firing again each frame after 20
            // seconds of this visit.
            if (activeTimeSinceSwitch > 20 && !changescreen)
            {
                Change();
            }

            // Start skips the cutscene from any pad. That pad's index is passed as an int to
            // MenuScreen.SetInitialID before the transition.
            PlayerIndex? skipPressedBy = Globals.controls.GetWhoJustPressed(Buttons.Start);
            if (skipPressedBy != null)
            {
                MenuScreen.SetInitialID((int)skipPressedBy.Value);
                Change();
            }
        }

        private void Change()
        {
            Globals.screens.TransitionScreen(ScreenType.JURASSIC_BAR_Select, TransitionType.Crossfade, Color.White);
            changescreen = true;
            
        }

        public override void Draw()
        {
            Globals.graphics.GraphicsDevice.Clear(Color.DarkBlue);
            Globals.spriteBatch.Begin();
            Globals.spriteBatch.Draw(backgroundTexture, Vector2.Zero, new Rectangle((int)shift, 0, Globals.SCREEN_WIDTH, Globals.SCREEN_HEIGHT), Color.White);
            Globals.spriteBatch.Draw(shiftingHand, new Vector2(315 - shift + (float)Math.Sin(radians) * 5, 127), Color.White);
            Globals.spriteBatch.DrawString(Globals.dinoFont, "Skip", new Vector2(1100, 590), Color.White);
            Globals.spriteBatch.Draw(start, new Vector2(1110, 510), Color.White);
            Globals.spriteBatch.Draw(dinoRug, dinoRugLocation, Color.White);

            Rectangle sourceRect = new Rectangle();
            // frame is a float and is truncated to pick the column, while row picks the sheet
            // line. For example, frame 2.99 on row 1 reads cell (2, 1).
            sourceRect.X = (int)animations.frame * (int)animations.frameSize.X;
            sourceRect.Y = (int)animations.row * (int)animations.frameSize.Y;
            sourceRect.Width = (int)animations.frameSize.X;
            sourceRect.Height = (int)animations.frameSize.Y;
            SpriteEffects flip = SpriteEffects.None;

            Globals.spriteBatch.Draw(animationTexture, screenPos, sourceRect, Color.White, 0f, Vector2.Zero, 1, flip, 1);
            
            if(stringVisible)
            {
                // The caption is drawn only outside the pan windows, because Update clears
                // stringVisible there.
                Globals.spriteBatch.DrawString(Globals.dinoFont, currentDisplay, new Vector2(130, 550), Color.DarkRed);
            }
            Globals.spriteBatch.End();
        }
    }
}
