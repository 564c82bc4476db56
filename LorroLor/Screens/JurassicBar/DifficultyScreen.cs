/*
 * Shows a difficulty menu of four levels plus Back. Up and down move a cursor that wraps around, A
 * acts on the item under the cursor, and B crossfades back to the select screen. The chosen level
 * lives in a static field that other code reads through Difficulty. Draw highlights and pictures
 * the chosen level, not the item under the cursor.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LorroLor.Screens.JurassicBar
{
    class DifficultyScreen : Screen
    {
        List<MenuItem> menuItems = new List<MenuItem>();

        Texture2D background;

        Vector2 location;

        Vector2 selectionLocation;
        Texture2D selectionImage;

        float timer = 0.2f;

        Rectangle diffultyLocation;
        Texture2D easyDifficulty;
        Texture2D mediumDifficulty;
        Texture2D hardDifficulty;
        Texture2D godDifficulty;

        /// <summary>
        /// The field is static, so the value is shared by every instance. The constructor resets it
        /// to 1, the Normal level.
        /// </summary>
        static int difficulty;

        int index = 0;
        public static int Difficulty
        {
            get
            {
                return difficulty;
            }
        }

        public DifficultyScreen()
        {
            difficulty = 1;
        }

        /// <summary>
        /// Each entry resets the cursor to the first item and places its icon level with it. The
        /// chosen difficulty is kept.
        /// </summary>
        public override void OnSwitchIn()
        {
            selectionLocation = new Vector2(356, 100);
            index = 0;
            base.OnSwitchIn();
        }

        public override void LoadContent()
        {
            // Random.Next excludes its upper bound, so one of the icons numbered 1 to 4 is chosen
            // each time content loads.
            selectionImage = Globals.content.Load<Texture2D>("Images/SelectScreen/p" + Globals.random.Next(1, 5) + "icon");

            Texture2D buttonBackground = Globals.content.Load<Texture2D>("Images/SelectScreen/buttonBackground");

            Texture2D buttonBackgroundFocus = Globals.content.Load<Texture2D>("Images/SelectScreen/buttonBackgroundOver");

            SpriteFont buttonFont = Globals.content.Load<SpriteFont>("Fonts/Dino");

            background = Globals.content.Load<Texture2D>("Images/Story");
            // The background is shifted two screen widths left, so that with a width of 1280 it is
            // drawn at x = -2560.
            location = new Vector2(Globals.SCREEN_WIDTH * -2, 0);

            // The list order matches the difficulty values 0 to 3, which is what lets Draw
            // highlight item i when difficulty == i. Back, at index 4, is never highlighted. The Y
            // positions match the cursor switch in Update.
            menuItems.Add(new MenuItem(buttonBackground, buttonBackgroundFocus, "Easy", buttonFont, new Rectangle(100, 100, 256, 64), new MenuItemSelected(Easy)));
            menuItems.Add(new MenuItem(buttonBackground, buttonBackgroundFocus, "Normal", buttonFont, new Rectangle(100, 200, 256, 64), new MenuItemSelected(Medium)));
            menuItems.Add(new MenuItem(buttonBackground, buttonBackgroundFocus, "Hard", buttonFont, new Rectangle(100, 300, 256, 64), new MenuItemSelected(Hard)));
            menuItems.Add(new MenuItem(buttonBackground, buttonBackgroundFocus, "God Mode", buttonFont, new Rectangle(100, 400, 256, 64), new MenuItemSelected(GodMode)));
            menuItems.Add(new MenuItem(buttonBackground, buttonBackgroundFocus, "Back", buttonFont, new Rectangle(100, 550, 256, 64), new MenuItemSelected(Back)));

            easyDifficulty = Globals.content.Load<Texture2D>("Images/EasyDifficulty");
            mediumDifficulty = Globals.content.Load<Texture2D>("Images/MediumDifficulty");
            hardDifficulty = Globals.content.Load<Texture2D>("Images/HardDifficulty");
            godDifficulty = Globals.content.Load<Texture2D>("Images/GodDifficulty");

            // The 512-pixel picture is centred vertically, so a height of 720 gives y = 104.
            diffultyLocation = new Rectangle(580, (Globals.SCREEN_HEIGHT - 512) / 2, 512, 512);

            base.LoadContent();
        }

        void Easy()
        {
            difficulty = 0;
        }

        void Medium()
        {
            difficulty = 1;
        }

        void Hard()
        {
            difficulty = 2;
        }

        void GodMode()
        {
            difficulty = 3;
        }

        void Back()
        {
            Globals.screens.TransitionScreen(ScreenType.JURASSIC_BAR_Select, TransitionType.Crossfade, Color.White);
        }

        public override void Update()
        {
            // Moving down past Back wraps to Easy. Moving up from Easy wraps to Back.
            if (Globals.controls.IsButtonJustPressed(Buttons.DPadDown) || Globals.controls.IsButtonJustPressed(Buttons.LeftThumbstickDown))
            {
                
                    if (index < menuItems.Count - 1)
                    {
                        index++;
                    }
                    else
                    {
                        index = 0;
                    }
                    timer = 0.2f;
               
            }
            else if (Globals.controls.IsButtonJustPressed(Buttons.DPadUp) || Globals.controls.IsButtonJustPressed(Buttons.LeftThumbstickUp))
            {
                
                    if (index > 0)
                    {
                        index--;
                    }
                    else
                    {
                        index = menuItems.Count - 1;
                    }
                    timer = 0.2f;
                
            }

            // A acts on the item under the cursor. B leaves the screen whichever item is selected.
            if (Globals.controls.IsButtonJustPressed(Buttons.A))
            {
                menuItems[index].Select();
            }
            else if (Globals.controls.IsButtonJustPressed(Buttons.B))
            {
                Globals.screens.TransitionScreen(ScreenType.JURASSIC_BAR_Select, TransitionType.Crossfade, Color.White);
            }

            //Alt select
            switch (index)
            {
                // The cursor's Y matches each button's top edge. Its X of 356 is set in
                // OnSwitchIn, at the right edge of the 256-wide buttons that start at x = 100.
                case 0:
                    selectionLocation.Y = 100;
                    break;
                case 1:
                    selectionLocation.Y = 200;
                    break;
                case 2:
                    selectionLocation.Y = 300;
                    break;
                case 3:
                    selectionLocation.Y = 400;
                    break;
                case 4:
                    selectionLocation.Y = 550;
                    break;
            }
        }

        public override void Draw()
        {
            Globals.graphics.GraphicsDevice.Clear(Color.DarkBlue);

            Globals.spriteBatch.Begin();

            Globals.spriteBatch.Draw(background, location, Color.White);

            // A black rectangle at alpha 235 of 255 dims the background heavily.
            Globals.spriteBatch.Draw(Globals.content.Load<Texture2D>(@"Images\Faders\Pixel"), new Rectangle(0, 0, Globals.SCREEN_WIDTH, Globals.SCREEN_HEIGHT), new Color(0, 0, 0, 235));


            //Draw menu items and highlight the current difficulty
            for (int i = 0; i < menuItems.Count; i++)
            {
                // The highlight follows the chosen difficulty, not the cursor index.
                if (difficulty == i)
                {
                    menuItems[i].Draw(Globals.spriteBatch, true);
                }
                else
                {
                    menuItems[i].Draw(Globals.spriteBatch, false);
                }
            }

            switch (difficulty)
            {
                case 0:
                    Globals.spriteBatch.Draw(easyDifficulty, diffultyLocation, Color.White);
                    break;
                case 1:
                // A value outside 0 to 3 falls through to the Normal image.
                default:
                    Globals.spriteBatch.Draw(mediumDifficulty, diffultyLocation, Color.White);
                    break;
                case 2:
                    Globals.spriteBatch.Draw(hardDifficulty, diffultyLocation, Color.White);
                    break;
                case 3:
                    Globals.spriteBatch.Draw(godDifficulty, diffultyLocation, Color.White);
                    break;
            }

            Globals.spriteBatch.Draw(selectionImage, selectionLocation, Color.White);

            Globals.spriteBatch.End();
        }

    }
}
