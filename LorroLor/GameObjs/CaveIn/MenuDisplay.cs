/*
 * Animates a title screen in which six letter blocks and a menu panel drop from above and land
 * with sounds and a screen shake, after which the player picks from up to four options. UpdateMenu
 * runs once per frame. It steps both falls with velocities that grow each frame and calls
 * Earthquake.Quake. Once the panel has landed, it reads the pad and returns the option confirmed,
 * or -1. DrawMenu renders the panel, the options and the letters, all offset by Earthquake.quake.
 * ResetMenu sets the staggered starting heights for a fresh fall, and ChangeOptions swaps the
 * option texts and resets the highlight.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace LorroLor.GameObjs.CaveIn
{
    public class MenuDisplay
    {
        //Position of the rumble & menu display
        public float menuPos = -400.0f;
        /// <summary>
        /// Set once the panel reaches its resting height; until then input is ignored and the
        /// options are not drawn.
        /// </summary>
        bool menuFallen = false;
        float menuVel;
        Texture2D menuBack;

        // The boxes displaying the title
        Texture2D[] letterTex;
        float[] letterPos;
        /// <summary>
        /// One velocity shared by all six letters rather than one per letter.
        /// </summary>
        float letterVel;

        string[] options;
        /// <summary>
        /// How many of the four option slots are live; selection wraps within 0 to numOfOptions -
        /// 1.
        /// </summary>
        int numOfOptions;
        int selection = 0;

        public int Selection
        {
            get { return selection; }
        }

        public MenuDisplay(string option1, string option2, string option3, string option4)
        {
            ChangeOptions(option1, option2, option3, option4);

            letterTex = new Texture2D[6];
            letterTex[0] = Globals.content.Load<Texture2D>("gfx/Menu/Letters/C");
            letterTex[1] = Globals.content.Load<Texture2D>("gfx/Menu/Letters/A");
            letterTex[2] = Globals.content.Load<Texture2D>("gfx/Menu/Letters/V");
            letterTex[3] = Globals.content.Load<Texture2D>("gfx/Menu/Letters/E");
            letterTex[4] = Globals.content.Load<Texture2D>("gfx/Menu/Letters/I");
            letterTex[5] = Globals.content.Load<Texture2D>("gfx/Menu/Letters/N");

            // Starts at all zeros; ResetMenu gives the staggered starting heights.
            letterPos = new float[6];

            menuBack = Globals.content.Load<Texture2D>("gfx/Menu/menu");
        }

        /// <summary>
        /// Returns 1 to 4 for the option confirmed with A this frame, otherwise -1, including every
        /// frame before the panel has landed.
        /// </summary>
        public short UpdateMenu()
        {
            //Checks the Letters'
            if (letterPos[0] < 450.0f)
            {
                // Each still-falling letter adds 0.1 to the shared velocity before moving. With
                // six letters falling, the speed climbs by 0.6 per frame, and letters later in the
                // loop move slightly farther each frame.
                for (int i = 0; i < 6; i++)
                {
                    if (letterPos[i] >= 450.0f)
                    {
                        //makes sure noise isn't looped for cropping
                        if (letterPos[i] != 451.0f)
                            Globals.audio.PlaySound("crack");

                        // Letters rest at 451 rather than 450, so the != 451 test above tells a
                        // first arrival from a letter already resting, and the crack plays once
                        // per letter.
                        letterPos[i] = 451.0f;
                    }
                    else
                    {
                        letterVel += 0.1f;
                        letterPos[i] += letterVel;
                    }
                }
            }
            else
            {
                // After ResetMenu, letter 0 starts highest and gets the smallest step each frame,
                // so by the time it arrives the other five are already parked at 451, and only it
                // needs handling here.
                letterVel = 0.0f;
                //makes sure noise isn't looped for cracking
                if (letterPos[0] != 451.0f)
                    Globals.audio.PlaySound("crack");

                letterPos[0] = 451.0f;
            }

            // Makes the screen shake.
            Earthquake.Quake();

            //Checks the Menu Displays Position
            if (!menuFallen)
            {
                // The panel accelerates by 0.5 per frame from -400. It passes 140 after 46 frames
                // (-400 + 0.25 * 46 * 47 = 140.5) and is snapped back to 140 on the next call.
                menuVel += 0.5f;
                if (menuPos >= 140.0f)
                {
                    menuPos = 140.0f;
                    menuVel = 0.0f;
                    // The strong shake and crash sound happen once, since menuFallen stops this
                    // branch afterwards.
                    Earthquake.quakeLevel = 10.0f;

                    Globals.audio.PlaySound("crash");

                    menuFallen = true;
                }

                menuPos += menuVel;
            }
            else
                if (menuFallen)
                {
                    //Checks for Directional Input from the pad.
                    if (Globals.controls.IsButtonJustPressed(Microsoft.Xna.Framework.Input.Buttons.DPadDown) || Globals.controls.IsButtonJustPressed(Microsoft.Xna.Framework.Input.Buttons.LeftThumbstickDown))
                    {
                        // Down moves the highlight to the next option, wrapping from the last live
                        // option back to the first.
                        selection++;
                        Globals.audio.PlaySound("menu1");
                        if (selection == numOfOptions)
                            selection = 0;
                    }
                    if (Globals.controls.IsButtonJustPressed(Microsoft.Xna.Framework.Input.Buttons.DPadUp) || Globals.controls.IsButtonJustPressed(Microsoft.Xna.Framework.Input.Buttons.LeftThumbstickUp))
                    {
                        selection--;
                        Globals.audio.PlaySound("menu1");
                        // Up wraps from the first option to the last live one; for example, with
                        // three options 0 goes to 2.
                        if (selection == -1)
                            selection = numOfOptions - 1;
                    }
                    if (Globals.controls.IsButtonJustPressed(Microsoft.Xna.Framework.Input.Buttons.A))
                    {
                        // Maps the zero-based selection to a 1-based result.
                        if (selection == 0)
                            return 1;
                        else
                            if (selection == 1)
                                return 2;
                            else
                                if (selection == 2)
                                    return 3;
                                else
                                    if (selection == 3)
                                        return 4;
                    }
                }
            return -1;
        }

        public void DrawMenu()
        {
            // Draws the parts of the menu.
            Globals.spriteBatch.Draw(menuBack, new Vector2(Globals.SCREEN_WIDTH / 2.0f - 170.0f, menuPos) + Earthquake.quake, Color.White);

            // Options appear only after landing. Rows start at SCREEN_HEIGHT/2 - (200 -
            // numOfOptions) and are spaced by the integer 280 / numOfOptions. Four options sit 70
            // apart starting at SCREEN_HEIGHT/2 - 196, and three sit 93 apart. The highlighted one
            // is gold.
            if (menuFallen)
                for (int i = 0; i < numOfOptions; i++)
                    Globals.spriteBatch.DrawString(Globals.aztecFont, options[i], new Vector2(Globals.SCREEN_WIDTH / 2 - 140, Globals.SCREEN_HEIGHT / 2 - (200 - numOfOptions) + i * (280 / numOfOptions)) + Earthquake.quake, (selection == i ? Color.Gold : Color.White));

            // Letters sit in columns 200 apart starting at x 50, each at its own falling height.
            for (int i = 0; i < 6; i++)
                Globals.spriteBatch.Draw(letterTex[i], new Vector2(50 + 200 * i, letterPos[i]) + Earthquake.quake, Color.White);
        }

        public void ResetMenu()
        {
            // Resets the menu.
            selection = 0;
            menuPos = -400.0f;
            menuFallen = false;

            if (letterPos != null)
            {
                // Start heights are staggered so the letters land one after another: E first from
                // -1000, then A, V, I, N, and C last from -3375.
                letterPos[0] = -3375.0f;
                letterPos[1] = -1475.0f;
                letterPos[2] = -1950.0f;
                letterPos[3] = -1000.0f;
                letterPos[4] = -2425.0f;
                letterPos[5] = -2900.0f;
            }
            letterVel = 0.0f;
        }

        public void ChangeOptions(string option1, string option2, string option3, string option4)
        {
            // Changes the options.
            options = new string[4];
            options[0] = option1;
            options[1] = option2;
            options[2] = option3;
            options[3] = option4;

            // Count takes the last non-empty option from the second on, or 1 when only the first
            // is given.
            numOfOptions = 1;
            if (option2 != "")
                numOfOptions = 2;
            if (option3 != "")
                numOfOptions = 3;
            if (option4 != "")
                numOfOptions = 4;


            // A new option set always starts with the first entry highlighted.
            selection = 0;
        }
    }
}
