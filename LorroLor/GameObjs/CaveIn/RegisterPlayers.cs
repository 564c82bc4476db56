/*
 * Runs the join screen for up to four controllers: each pad takes or leaves its own seat with A
 * and B, and Start hands the lineup to the caller. Update returns 0 while players are still
 * joining, or a number whose decimal digits mark the joined pads once Start is pressed with a seat
 * filled. The playing array is the seat state shared by Update, Draw and ResetRegister, and
 * atLeastOnePlayer summarises it, refreshed at the end of each Update that does not return a
 * lineup.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LorroLor.GameObjs.CaveIn
{
    class RegisterPlayers
    {
        Texture2D background;
        Texture2D trial;
        Texture2D[] player;
        Texture2D a;
        Texture2D b;
        Texture2D start;

        /// <summary>
        /// Joined flag per controller, indexed by PlayerIndex.
        /// </summary>
        bool[] playing;

        /// <summary>
        /// Recomputed only at the end of Update, so checks inside Update see the value from the
        /// previous call.
        /// </summary>
        bool atLeastOnePlayer = false;

        public RegisterPlayers()
        {
            playing = new bool[4];

            LoadContent();
        }

        public void LoadContent()
        {
            background = Globals.content.Load<Texture2D>("pixel");
            trial = Globals.content.Load<Texture2D>("gfx/TrialMode");
            player = new Texture2D[4];

            for (int i = 0; i < 4; ++i)
            {
                player[i] = Globals.content.Load<Texture2D>("gfx/Player" + (i + 1).ToString());
            }

            a = Globals.content.Load<Texture2D>("gfx/Register/a");
            b = Globals.content.Load<Texture2D>("gfx/Register/b");
            start = Globals.content.Load<Texture2D>("gfx/Register/start");
        }

        //Return value is used to correctly register the numbers
        public int Update()
        {
            for (int i = 0; i < 4; ++i)
            {
                if (Globals.controls.IsButtonJustPressed((PlayerIndex)i, Buttons.A))
                {
                    // In trial mode a pad can join only while no seat was taken as of the previous
                    // call.
                    if (!playing[i] && !(Globals.TrialMode && atLeastOnePlayer))
                    {
                        Globals.audio.PlaySound("sand");
                        playing[i] = true;
                    }
                }
                else if (Globals.controls.IsButtonJustPressed((PlayerIndex)i, Buttons.B))
                {
                    if (playing[i])
                    {
                        Globals.audio.PlaySound("poot");
                        playing[i] = false;
                    }
                    else if (!atLeastOnePlayer)
                    {
                        // B on an empty seat goes back to the menu only while nobody has joined.
                        Globals.screens.TransitionScreen(ScreenType.CAVE_IN_Menu, TransitionType.Fade, Color.Black);
                    }
                }
                else if (Globals.controls.IsButtonJustPressed((PlayerIndex)i, Buttons.Back))
                {
                    // Back from any pad leaves for the menu, whoever has joined.
                    Globals.screens.TransitionScreen(ScreenType.CAVE_IN_Menu, TransitionType.Fade, Color.Black);
                }
            }

            // Start counts from any controller, but only once a seat was filled as of the previous
            // call.
            if (Globals.controls.IsButtonJustPressed(Buttons.Start) && atLeastOnePlayer)
            {
                Globals.audio.PlaySound("fall");

                // Pad i adds 10 to the power i, so pads 0 and 2 give 101 and all four give 1111.
                int registrationNumber = 0;

                if (playing[0])
                {
                    registrationNumber += 1;
                }
                if (playing[1])
                {
                    registrationNumber += 10;
                }
                if (playing[2])
                {
                    registrationNumber += 100;
                }
                if (playing[3])
                {
                    registrationNumber += 1000;
                }

                return registrationNumber;
            }

            atLeastOnePlayer = false;
            for (int i = 0; i < 4; ++i)
            {
                if (playing[i])
                {
                    atLeastOnePlayer = true;
                }
            }
            return 0;

        }

        public void Draw()
        {
            // Dims whatever lies behind with black at alpha 200.
            Globals.spriteBatch.Draw(background, new Rectangle(0, 0, Globals.SCREEN_WIDTH, Globals.SCREEN_HEIGHT), new Color(0, 0, 0, 200));

            for (int i = 0; i < 4; ++i)
            {
                if (playing[i])
                {
                    // Joined seats show the sprite cell at row 64 in full colour with the B
                    // prompt; empty seats show row 0 darkened with the A prompt.
                    Globals.spriteBatch.Draw(player[i], new Vector2(250 + 200 * i, 350), new Rectangle(64, 64, 64, 64), Color.White);
                    Globals.spriteBatch.Draw(b, new Vector2(280 + 200 * i, 550), null, Color.White, 0, new Vector2(128, 128), 0.3f, SpriteEffects.None, 0);
                }
                else
                {
                    Globals.spriteBatch.Draw(player[i], new Vector2(250 + 200 * i, 350), new Rectangle(64, 0, 64, 64), new Color(20, 20, 20));
                    Globals.spriteBatch.Draw(a, new Vector2(280 + 200 * i, 550), null, Color.White, 0, new Vector2(128, 128), 0.3f, SpriteEffects.None, 0);
                    // In trial mode, once a seat is taken, the empty seats show the trial badge.
                    if (Globals.TrialMode && atLeastOnePlayer)
                    {
                        Globals.spriteBatch.Draw(trial, new Vector2(80 + 200 * i, 450), Color.White);
                    }
                }
            }
            if (atLeastOnePlayer)
            {
                // Alpha follows sin(time * 8) * 0.3 + 0.7, so the Start prompt pulses between 0.4
                // and 1.0.
                Globals.spriteBatch.Draw(start, new Vector2(Globals.SCREEN_WIDTH / 2, 650), null, new Color(1, 1, 1, ((float)Math.Sin(Globals.time.time * 8) * 0.3f + 0.7f)), 0, new Vector2(128, 128), 0.3f, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Clears the seats only; atLeastOnePlayer keeps its value until the next Update recomputes
        /// it.
        /// </summary>
        public void ResetRegister()
        {
            for (int i = 0; i < 4; ++i)
            {
                playing[i] = false;
            }
        }
    }
}
