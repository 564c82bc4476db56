/*
 * A scrolling credits screen: a logo, a list of names and a closing line move up at
 * speedMultiplier pixels per second, and the shoulder buttons change that speed. A full-screen
 * image rises from Y 2500 until it stops at the top. Once it rests at 0, timers fade in a "Coming
 * Soon..." line after one second and exit the game after five; pressing A exits at once.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace LorroLor.Screens.JurassicBar
{
    class CreditsScreen: Screen
    {
        /// <summary>
        /// Details is a struct held in an array and a field, so assignments such as
        /// creators[i].Position.Y -= change the stored value in place; through a List indexer they
        /// would not compile.
        /// </summary>
        struct Details
        {
            public String Name;
            public Vector2 Position;
        }
        Details[] creators;
        Details thanks;

        float speedMultiplier;

        Texture2D galbeRixLogo;
        Vector2 galbeRixPosition;
        Texture2D convictLogo;
        Rectangle convictDestination;

        SpriteFont font;

        bool timerAdded;

        bool fadeIn;
        Color comingColor;
        Vector2 comingLocation;

        public CreditsScreen()
        {
            speedMultiplier = 80;
            creators = new Details[7];
            creators[0] = new Details();
            creators[0].Name = "Casey Holt";
            creators[1] = new Details();
            creators[1].Name = "Morgan Reed";
            creators[2] = new Details();
            creators[2].Name = "Dana Quill";
            creators[3] = new Details();
            creators[3].Name = "Robin Vance";
            creators[4] = new Details();
            creators[4].Name = "Jamie Ortiz";
            creators[5] = new Details();
            creators[5].Name = "Alex Kerr";
            creators[6] = new Details();
            creators[6].Name = "Wolfie the Mascot";

            thanks = new Details();
            thanks.Name = "Thanks for Playing!";

            comingColor = Color.White;
            comingColor.A = 0;
            timerAdded = false;
            fadeIn = false;
        }

        public override void LoadContent()
        {            
            font = Globals.content.Load<SpriteFont>("Fonts/Dino");
            galbeRixLogo = Globals.content.Load<Texture2D>("Images/Logo");
            galbeRixPosition = new Vector2((Globals.SCREEN_WIDTH - galbeRixLogo.Width) / 2f, 740);

            convictLogo = Globals.content.Load<Texture2D>("Images/convict_logo");
            // The full-screen rectangle starts 2500 pixels down, below the closing line at 2100.
            convictDestination = new Rectangle(0, 2500, 1280, 720);

            comingLocation = new Vector2((Globals.SCREEN_WIDTH - font.MeasureString("Coming Soon...").X) / 2, 650);

            float lineSpacing = 60;
            for (int i = 0; i < creators.Length; i++)
            {
                // The logo starts at Y 740 and the names at 780 + logo height + 60 per row, so the
                // first name sits 40 pixels below the logo's bottom.
                creators[i].Position = new Vector2((Globals.SCREEN_WIDTH - font.MeasureString(creators[i].Name).X) / 2, 780 + galbeRixLogo.Height + i * lineSpacing);
            }

            thanks.Position = new Vector2((Globals.SCREEN_WIDTH - font.MeasureString(thanks.Name).X) / 2, 2100);
            base.LoadContent();
        }

        public void End(System.Object arg)
        {
            Globals.game.Exit();
        }

        public void StartFade(System.Object arg)
        {
            fadeIn = true;
        }

        public override void Update()
        {
            galbeRixPosition.Y -= Globals.time.elapsed * speedMultiplier;

            for (int i = 0; i < creators.Length; i++)
            {
                creators[i].Position.Y -= Globals.time.elapsed * speedMultiplier;
            }

            thanks.Position.Y -= Globals.time.elapsed * speedMultiplier;

            // The right shoulder raises the speed to 300, the left shoulder scrolls the text back
            // down at -50, and otherwise the speed is 80. The text has already moved this tick, so
            // a new speed takes effect on the next one.
            if (Helpers.IsDown(Buttons.RightShoulder))
            {
                speedMultiplier = 300;
            }
            else if (Helpers.IsDown(Buttons.LeftShoulder))
            {
                speedMultiplier = -50;
            }
            else
            {
                speedMultiplier = 80;
            }

            // The image moves in whole pixels with truncation. At 60 fps and speed 80 each step is
            // 1.33, truncated to 1, so it climbs about 60 pixels per second while the text moves
            // 80. At -50 the -0.83 step truncates to 0 and the image does not move back.
            convictDestination.Y -= (int)(Globals.time.elapsed * speedMultiplier);
            if (convictDestination.Y < 0)
            {
                convictDestination.Y = 0;
            }

            if (fadeIn)
            {
                if (convictDestination.Y == 0 && comingColor.A != 255)
                {
                    comingColor.A += 4;
                    // Alpha is a byte and climbs 0, 4, ... 252; then 252 > 250 snaps it to 255,
                    // where the != 255 check stops. Without the snap, 252 + 4 would wrap to 0.
                    if (comingColor.A > 250) comingColor.A = 255;
                }
            }
            if (Helpers.IsDown(Buttons.A))
            {
                Globals.game.Exit();
            }

            // timerAdded keeps the two timers from being registered again on every later frame at
            // 0.
            if (convictDestination.Y == 0 && !timerAdded)
            {
                Globals.time.SetTimer(5.0f, new TimedEventHandler(End), null);
                Globals.time.SetTimer(1.0f, new TimedEventHandler(StartFade), null);
                timerAdded = true;
            }
        }

        public override void Draw()
        {
            Globals.graphics.GraphicsDevice.Clear(Color.Black);
            Globals.spriteBatch.Begin();
            Globals.spriteBatch.Draw(galbeRixLogo, galbeRixPosition, Color.White);

            for (int i = 0; i < creators.Length; i++)
            {
                Globals.spriteBatch.DrawString(font, creators[i].Name, creators[i].Position, Color.White);
            }

            Globals.spriteBatch.DrawString(font, thanks.Name, thanks.Position, Color.White);

            Globals.spriteBatch.Draw(convictLogo, convictDestination, Color.White);
            // The line is drawn only once the image rests at 0, and its alpha starts at 0, so it
            // stays invisible until the fade begins.
            if (convictDestination.Y == 0)
            {
                Globals.spriteBatch.DrawString(Globals.dinoFont, "Coming Soon...", comingLocation, comingColor);
            }
            Globals.spriteBatch.End();
        }
    }
}
