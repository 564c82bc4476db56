/*
 * Runs the character select step for one or two players and hands the result to the game screen.
 * OnSwitchIn allocates and resets the per-slot arrays (selection, chosen, altColor), so it must
 * run before Draw or Update index them. Update reads each slot's controller to move, recolour,
 * confirm or cancel, then lets a new controller join as player two. Draw reads the same state to
 * pick normal or alternate portraits and to blink the selectors of players who have not confirmed.
 * Once every active player confirms, Update passes both picks to the game screen through SetChars
 * and fades to it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LorroLor.Screens.Bop
{
    /// <summary>
    /// Slot 0 is the first active player and slot 1 the second. A selection is 0 for Jellyfish, 1
    /// for Mask, 2 for Fabrica, or -1 for none.
    /// </summary>
    class CharacterSelectScreen : Screen
    {
        /// <summary>
        /// Each character has a normal texture and a second variant, which is drawn when a player
        /// on it has altColor set.
        /// </summary>
        Texture2D bg, info, trial, syc, symbols, jellyfish, jellyfish2, mask, mask2, fabrica, fabrica2, selector1, selector2;
        int[] selection;
        bool secondPlayerActive;
        /// <summary>
        /// chosen locks a slot's selection once A is pressed, and altColor picks the variant
        /// texture for that slot.
        /// </summary>
        bool[] chosen, altColor;

        /// <summary>
        /// Loads any content right here
        /// </summary>
        public override void LoadContent()
        {
            bg = Globals.content.Load<Texture2D>("Images/CharacterSelect");
            info = Globals.content.Load<Texture2D>("Images/CharacterInfo");
            trial = Globals.content.Load<Texture2D>("Images/TrialMode");
            syc = Globals.content.Load<Texture2D>("Images/SYC");
            symbols = Globals.content.Load<Texture2D>("Images/Symbols");
            jellyfish = Globals.content.Load<Texture2D>("Images/Jellyfish");
            mask = Globals.content.Load<Texture2D>("Images/Mask");
            fabrica = Globals.content.Load<Texture2D>("Images/Fabrica");
            jellyfish2 = Globals.content.Load<Texture2D>("Images/Jellyfish2");
            mask2 = Globals.content.Load<Texture2D>("Images/Mask2");
            fabrica2 = Globals.content.Load<Texture2D>("Images/Fabrica2");
            selector1 = Globals.content.Load<Texture2D>("Images/1p");
            selector2 = Globals.content.Load<Texture2D>("Images/2p");
            base.LoadContent();
        }

        /// <summary>
        /// When this screen is first switched to
        /// </summary>
        public override void OnSwitchIn()
        {
            Globals.controls.SwitchGlobalMenuHook = false;

            secondPlayerActive = false;
            // The arrays are rebuilt on every switch-in, so nothing from the previous visit
            // carries over.
            selection = new int[2];
            chosen = new bool[2];
            altColor = new bool[2];
            chosen[0] = false; chosen[1] = false;
            altColor[0] = false; altColor[1] = false;

            // Player one starts on Jellyfish.
            selection[0] = 0;
            // secondPlayerActive was just cleared, so slot 1 always starts at -1 here.
            if (secondPlayerActive) { selection[1] = 2; }
            else { selection[1] = -1; }

            base.OnSwitchIn();
        }

        public override void Draw()
        {
            Globals.graphics.GraphicsDevice.Clear(Color.Salmon);

            Globals.spriteBatch.Begin();
            Globals.spriteBatch.Draw(bg, Vector2.Zero, Color.White);
            
            // Draw a cool logo thing
            if (((int)Globals.time.time / 3) % 2 == 0)
            {
                Globals.spriteBatch.Draw(syc, Vector2.Zero, Color.White);
            }
            else
            {
                Globals.spriteBatch.Draw(symbols, Vector2.Zero, Color.White);
            }

            // Draw the character selections
            // Jellyfish
            if ((selection[0] == 0 && altColor[0]) || (selection[1] == 0 && altColor[1] && selection[0] != 0))
            {
                Globals.spriteBatch.Draw(jellyfish2, new Vector2(52, 41), Color.White);
            }
            else
            {
                Globals.spriteBatch.Draw(jellyfish, new Vector2(52, 41), Color.White);
            }
            // Mask
            if ((selection[0] == 1 && altColor[0]) || (selection[1] == 1 && altColor[1] && selection[0] != 1))
            {
                Globals.spriteBatch.Draw(mask2, new Vector2(128, 41), Color.White);
            }
            else
            {
                Globals.spriteBatch.Draw(mask, new Vector2(128, 41), Color.White);
            }
            // Fabrica
            if ((selection[0] == 2 && altColor[0]) || (selection[1] == 2 && altColor[1] && selection[0] != 2))
            {
                Globals.spriteBatch.Draw(fabrica2, new Vector2(204, 41), Color.White);
            }
            else
            {
                Globals.spriteBatch.Draw(fabrica, new Vector2(204, 41), Color.White);
            }

            // Draw the character thing
            Globals.spriteBatch.Draw(info, Vector2.Zero, Color.White);

            // Draw the player selection boxes
            if (chosen[0] || !((int)(Globals.time.time * 15) % 3 == 0))
            {
                // An x of 52 plus 76 per index lines up with the portraits at 52, 128 and 204.
                Globals.spriteBatch.Draw(selector1, new Vector2(52 + (76 * selection[0]), 40), Color.White);
            }
            // The check keeps the second box hidden while selection[1] is -1, which would
            // otherwise put it at x 17.
            if (secondPlayerActive == true)
            {
                if (chosen[1] || !((int)(Globals.time.time * 15) % 3 == 0))
                {
                    // Selector two is offset 41 pixels right so that both boxes can share a
                    // character.
                    Globals.spriteBatch.Draw(selector2, new Vector2(93 + (76 * selection[1]), 40), Color.White);
                }
            }

            if (Globals.TrialMode)
            {
                Globals.spriteBatch.Draw(trial, Vector2.Zero, Color.White);
            }

            Globals.spriteBatch.End();
        }

        public override void Update()
        {
            for (int i = 0; i < 2; i++)
            {
                // Check movement
                if (!Globals.TrialMode)
                {
                    if (Globals.controls.IsButtonJustPressed(i, Buttons.LeftThumbstickLeft) || Globals.controls.IsButtonJustPressed(i, Buttons.DPadLeft))
                    {
                        if (!chosen[i])
                        {
                            // Moving left wraps, so from index 0 it goes to -1 and then to 2.
                            selection[i]--;
                            if (selection[i] < 0)
                            {
                                selection[i] = 2;
                            }
                            Globals.audio.PlaySound("select");
                            // Moving back to a character always shows its normal colour first.
                            altColor[i] = false;
                        }
                    }
                    if (Globals.controls.IsButtonJustPressed(i, Buttons.LeftThumbstickRight) || Globals.controls.IsButtonJustPressed(i, Buttons.DPadRight))
                    {
                        if (!chosen[i])
                        {
                            // Moving right wraps from 2 back to 0.
                            selection[i]++;
                            if (selection[i] > 2)
                            {
                                selection[i] = 0;
                            }
                            Globals.audio.PlaySound("select");
                            altColor[i] = false;
                        }
                    }
                    if (Globals.controls.IsButtonJustPressed(i, Buttons.X))
                    {
                        // X flips between the normal and alternate texture for the character this
                        // slot is on.
                        altColor[i] = !altColor[i];
                    }
                }

                // Check choosing
                if (Globals.controls.IsButtonJustPressed(i, Buttons.A))
                {
                    // A second press of A after confirming does nothing, so the sound and the
                    // transition fire only once per confirmation.
                    if (!chosen[i])
                    {
                        Globals.audio.PlaySound("start");
                        chosen[i] = true;

                        // With one player the game starts at once. With two, it starts when the
                        // second confirm makes both flags equal.
                        if (!secondPlayerActive || chosen[0] == chosen[1])
                        {
                            // SET THE DANG THING THEN GO
                            if (!secondPlayerActive)
                            {
                                // A single player gets a random opponent character from 0 to 2.
                                selection[1] = (int)(Globals.random.NextDouble() * 3);
                            }

                            (Globals.screens.GetScreen(ScreenType.BOP_Game) as GameScreen).SetChars(selection[0], altColor[0], selection[1], altColor[1], secondPlayerActive ? 1 : -1);
                            // The last argument to SetChars is 1 when a second player is active
                            // and -1 otherwise. The screen then fades to the game.
                            Globals.screens.TransitionScreen(ScreenType.BOP_Game, TransitionType.Fade, Color.Black);
                        }
                    }
                }

                // Check canceling
                if (Globals.controls.IsButtonJustPressed(i, Buttons.Back))
                {
                    if (secondPlayerActive)
                    {
                        // When player one backs out, player two's controller and choices move into
                        // slot 0 so that slot 0 is always occupied. The player moved into slot 0
                        // confirms again, and slot 1 is left unconfirmed for the next to join.
                        if (i == 0)
                        {
                            Globals.controls.SetActivePlayer(0, Globals.controls.GetPlayerIndexForActivePlayer(1), true);
                            selection[0] = selection[1];
                            altColor[0] = altColor[1];
                            altColor[1] = false;
                            chosen[0] = false;
                        }
                        // When player two backs out (i is 1), only slot 1 is cleared, and player
                        // one keeps their pick and any confirmation.
                        selection[1] = -1;
                        chosen[1] = false;
                        Globals.controls.UnsetActivePlayer(1);
                        secondPlayerActive = false;
                    }
                    else
                    {
                        // With only one player, Back leaves this screen for the menu.
                        Globals.screens.TransitionScreen(ScreenType.BOP_Menu, TransitionType.Fade, Color.Black);
                    }
                }
            }

            // Start
            if (Globals.controls.GetWhoJustPressed(Buttons.Start) != null && !secondPlayerActive && !Globals.TrialMode)
            {
                // Start from any controller other than player one's joins as player two on
                // Fabrica.
                if (Globals.controls.GetWhoJustPressed(Buttons.Start) != Globals.controls.GetPlayerIndexForActivePlayer(0))
                {
                    // A press from player one's own controller does not reach this point, so it
                    // cannot also take slot 1.
                    secondPlayerActive = true;
                    selection[1] = 2;
                    Globals.controls.SetActivePlayer(1, Globals.controls.GetWhoJustPressed(Buttons.Start), true);
                }
            }
        }
    }
}
