/*
 * Runs a two-character Bop match. SetChars picks a background, builds both fighters and starts the
 * match music. Update then advances each fighter against the other until one runs out of bops, at
 * which point the win banner is shown. From the banner, Start returns to the Bop menu and Back
 * leaves for the main menu; the pause menu offers the same choices. OnDisappear either restores
 * the collection's base screen size, audio and render buffers, or switches back to menu music.
 * SetChars must run before the first Update or Draw, since both index chars.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

using LorroLor.Managers;
using LorroLor.GameObjs.Bop;

namespace LorroLor.Screens.Bop
{
    public class GameScreen : Screen
    {
        /// <summary>
        /// Holds two entries and is filled only by SetChars; index 0 is the first player.
        /// </summary>
        Character[] chars;
        Texture2D background;
        Texture2D winMessage;
        Texture2D winner1;
        Texture2D winner2;

        /// <summary>
        /// Set by the "Exit Game" pause item or by Back on the win banner. Update reads it to start
        /// the transition, and OnDisappear reads it to choose the teardown.
        /// </summary>
        public bool exiting;
        /// <summary>
        /// Stops the transition to the main menu from being requested again on later frames while
        /// exiting stays true.
        /// </summary>
        bool transitioned;

        bool gameWinner;
        /// <summary>
        /// Holds the index of the character whose bops ran out, negated if that character is AI.
        /// For example, index 1 as AI gives -1, while index 0 stays 0 either way.
        /// </summary>
        int winner;
        bool playedWinSound;

        public override void LoadContent()
        {
            LoadBackground();

            winMessage = Globals.content.Load<Texture2D>("Images/WinPlayer");
            winner1 = Globals.content.Load<Texture2D>("Images/Win1");
            winner2 = Globals.content.Load<Texture2D>("Images/Win2");

            base.LoadContent();
        }

        private void LoadBackground()
        {
            // Trial mode always uses the jellyfish background; otherwise Next(3) yields 0 to 2,
            // one value per case.
            if (Globals.TrialMode)
            {
                background = Globals.content.Load<Texture2D>("Images/JellyfishBackground");
            }
            else
            {
                switch (Globals.random.Next(3))
                {
                    case 0:
                        background = Globals.content.Load<Texture2D>("Images/JellyfishBackground");
                        break;
                    case 1:
                        background = Globals.content.Load<Texture2D>("Images/FabricaBackground");
                        break;
                    case 2:
                        background = Globals.content.Load<Texture2D>("Images/MaskBackground");
                        break;
                }
            }
        }

        public void SetChars(int one, bool alt1, int two, bool alt2, int pi2)
        {
            gameWinner = false;
            playedWinSound = false;
            winner = 0;
            LoadBackground();
            // When both sides pick the same character, the second is forced to the opposite
            // variant; for example, both 1 with alt1 false gives alt2 true.
            if (one == two)
            {
                alt2 = !alt1;
            }
            chars = new Character[2];
            chars[0] = GetCharacterFromIndex(one, alt1, 0);
            // The first character always gets player index 0; the second uses pi2.
            chars[1] = GetCharacterFromIndex(two, alt2, pi2);

            Globals.audio.StopMusic();
            Globals.audio.PlayMusic("bopmusic2");
        }

        public override void HandlePauseMenuItem(string item)
        {
            if (item == "Return to Main Menu")
            {
                Globals.screens.TransitionScreen(ScreenType.BOP_Menu, TransitionType.Fade, Color.Black);
            }
            else if (item == "Exit Game")
            {
                exiting = true;
            }
            base.HandlePauseMenuItem(item);
        }

        private Character GetCharacterFromIndex(int i, bool alt, int pi)
        {
            switch (i)
            {
                case 0: return new Jellyfish(pi, alt);
                case 1: return new Mask(pi, alt);
                // Any unknown index falls back to Jellyfish.
                case 2: return new Fabrica(pi, alt);
                default: return new Jellyfish(pi, alt);
            }
        }

        public override void OnSwitchIn()
        {
            Globals.controls.SwitchGlobalMenuHook = true;
            base.OnSwitchIn();
        }

        public override void Draw()
        {
            Globals.graphics.GraphicsDevice.Clear(Color.Bisque);
            // The background is drawn 16 pixels left of the origin.
            int BG_OFF = 16;
            Globals.spriteBatch.Begin();

            Globals.spriteBatch.Draw(background, new Vector2(- BG_OFF, 0), Color.White);

            chars[0].Draw();
            chars[1].Draw();

            if (gameWinner)
            {
                Globals.spriteBatch.Draw(winMessage, Vector2.Zero, Color.White);
                // winner 0 means the first character ran out, so Win2 is shown; 1 and -1 both show
                // Win1.
                if (winner == 0)
                {
                    Globals.spriteBatch.Draw(winner2, new Vector2(120, 30), Color.White);
                }
                else
                {
                    Globals.spriteBatch.Draw(winner1, new Vector2(120, 30), Color.White);
                }
            }
            Globals.spriteBatch.End();
        }

        public override void Update()
        {
            if (gameWinner)
            {
                if (Globals.controls.IsButtonJustPressed(Buttons.Start))
                {
                    Globals.screens.TransitionScreen(ScreenType.BOP_Menu, TransitionType.Fade, Color.Black);
                }
                if (Globals.controls.IsButtonJustPressed(Buttons.Back))
                {
                    exiting = true;
                }
            }
            else
            {
                for (int i = 0; i < 2; i++)
                {
                    // Once gameWinner is set on i == 0, the !gameWinner check stops i == 1 from
                    // overwriting winner. A second character with bops left is still updated that
                    // frame.
                    if (chars[i].bops <= 0)
                    {
                        if (!gameWinner)
                        {
                            winner = i;
                            if (chars[i].isAI)
                            {
                                winner *= -1;
                            }
                            gameWinner = true;
                            // playedWinSound, which SetChars clears, limits the win sound to one
                            // play per match.
                            if (!playedWinSound)
                            {
                                Globals.audio.StopMusic();
                                playedWinSound = true;
                                Globals.audio.PlaySound("win");
                            }
                        }
                    }
                    else
                    {
                        // (i + 1) % 2 passes the other character as the opponent.
                        chars[i].Update(chars[(i + 1) % 2]);
                    }
                }
            }

            if (exiting && !transitioned)
            {
                transitioned = true;
                Globals.screens.TransitionScreen(ScreenType.Menu, TransitionType.Fade, Color.Black);
            }
        }

        public override void OnDisappear()
        {
            if (exiting)
            {
                // Leaving the whole game resets the shared screen size to 1280x720, reloads the
                // base audio Game1 loads at start and rebuilds the render buffers. Both flags are
                // then cleared so a later match starts clean.
                Globals.SCREEN_WIDTH = 1280;
                Globals.SCREEN_HEIGHT = 720;
                Globals.audio.StopMusic();

                Globals.audio.InitializeAudio("Sound", "Wave Bank", "Sound Bank");
                Globals.screens.ReInitRenderBuffers();
                
                exiting = false;
                transitioned = false;
            }
            else
            {
                // Returning within Bop replaces the match music with the "music" track.
                Globals.audio.StopMusic();
                Globals.audio.PlayMusic("music");
            }
            base.OnDisappear();
        }

    }
}
