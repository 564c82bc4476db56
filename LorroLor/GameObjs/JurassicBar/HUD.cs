/*
 * Draws the heads-up display for up to four players, plus a centered game timer read from the
 * level. Each slot shows a frame, a portrait, a score and a color-tinted health bar. The
 * constructor fixes each slot's portrait position and ConfigurePlayer fills a slot. LoadContent
 * loads textures and derives the remaining positions, Update eases bar widths and refreshes the
 * timer text, and Draw renders everything. Slots left without a player are skipped by Update and
 * Draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using LorroLor.GameObjs.JurassicBar;

namespace LorroLor.GameObjs.JurassicBar
{
    public class HUD
    {
        /// <summary>
        /// Per-slot layout and assets. portraitLocation is set in the constructor, and every other
        /// rectangle or position is derived from it in LoadContent.
        /// </summary>
        private struct PlayerInfo
        {
            public Texture2D frameTexture;
            public Texture2D healthBarTexture;
            public Rectangle portraitLocation;
            public Rectangle frameLocation;
            public Rectangle healthBarDestination;
            public Vector2 scoreLocation;
            public Player player;
        }

        //A const to store the key dimensions of the ui in.
        private const int dimensions = 64;

        /// <summary>
        /// Fixed four slots, indexed by the player's Index; an empty slot has a null player.
        /// </summary>
        private PlayerInfo[] players;
        private SpriteFont scoreFont;
        /// <summary>
        /// Full health bar width in pixels. The starting 100 is replaced in LoadContent by twice
        /// the health bar texture width.
        /// </summary>
        private int healthBarLength = 100;
        private Vector2 timerPosition;
        private string timeString;
        private Level level;

        public HUD(Level level)
        {
            players = new PlayerInfo[4];
            for (int index = 0; index < players.Length; index++)
            {
                players[index] = new PlayerInfo();
                players[index].player = null;
            }


            this.level = level;

            //Layout the sections of the display.
            players[0].portraitLocation = new Rectangle(40, 
                Globals.SCREEN_HEIGHT - dimensions - 32, 
                dimensions, dimensions);
            players[1].portraitLocation = new Rectangle(347, 
                Globals.SCREEN_HEIGHT - dimensions - 32, 
                dimensions, dimensions);
            // The right-hand slots are measured from the screen's right edge. Slot 3 starts 319 px
            // in, and slot 2 starts a further 307 px left, at SCREEN_WIDTH - 626. All four slots
            // share y = SCREEN_HEIGHT - 96.
            players[2].portraitLocation = new Rectangle(Globals.SCREEN_WIDTH - 295 - 12 - 295 - 24, 
                Globals.SCREEN_HEIGHT - dimensions - 32, 
                dimensions, dimensions);
            players[3].portraitLocation = new Rectangle(Globals.SCREEN_WIDTH - 295 - 24, 
                Globals.SCREEN_HEIGHT - dimensions - 32, 
                dimensions, dimensions);
        }

        /// <summary>
        /// Configures the player information to be displayed.
        /// </summary>
        public void ConfigurePlayer(Player p)
        {
            // Index is used as the array slot, so it must be 0 to 3. A later player with the same
            // Index replaces the earlier one.
            players[(int)p.Index].player = p;
        }


        /// <summary>
        /// Loads the necessary content.
        /// </summary>
        public void LoadContent()
        {
            // Must run after the constructor, since positions derive from portraitLocation, and
            // before Draw, which uses the textures loaded here.
            for (int index = 0; index < players.Length; index++)
            {
                players[index].frameTexture = Globals.content.Load<Texture2D>("Images/PortraitFrame");
                // The frame sits 31 px left of and 23 px above the portrait and takes the
                // texture's own size.
                players[index].frameLocation = new Rectangle(players[index].portraitLocation.X - 31, players[index].portraitLocation.Y - 23,
                    players[index].frameTexture.Width, players[index].frameTexture.Height);

                players[index].scoreLocation = new Vector2(players[index].portraitLocation.Right + 12, players[index].portraitLocation.Y + 35);

                players[index].healthBarTexture = Globals.content.Load<Texture2D>("Images/HealthBar");
                // The bar starts full, at twice the texture width, beside the portrait and level
                // with its top edge.
                players[index].healthBarDestination = new Rectangle(players[index].portraitLocation.Right + 12, players[index].portraitLocation.Y, (int)(players[index].healthBarTexture.Width * 2.0), players[index].healthBarTexture.Height);
                healthBarLength = players[index].healthBarDestination.Width;
            }

            timeString = "Time: " + FormatTime(level.GameTime);
            // Centers the timer horizontally at y = 30 by measuring the string in dinoFont.
            timerPosition = new Vector2((Globals.SCREEN_WIDTH - Globals.dinoFont.MeasureString(timeString).X) / 2.0f,
                30.0f);

            scoreFont = Globals.content.Load<SpriteFont>("Fonts/Dino2");

        }


        /// <summary>
        /// Allows the HUD to be updated.
        /// </summary>
        public void Update()
        {
            for (int index = 0; index < players.Length; index++)
            {
                if (players[index].player != null)
                {
                    // Eases each bar toward healthBarLength × Health by closing a tenth of the gap
                    // per call. For example, a target of 100 from width 200 gives (100 + 1800) /
                    // 10 = 190. The int cast truncates, so the width stops changing once a step is
                    // under a pixel. Writing through players[index] changes the array element in
                    // place.
                    players[index].healthBarDestination.Width = (int)((healthBarLength * players[index].player.Health + players[index].healthBarDestination.Width * 9) / 10.0f);
                }
            }
            timeString = "Time: " + FormatTime(level.GameTime);
            // Recentered every update because the string's width changes as the time grows.
            timerPosition = new Vector2((Globals.SCREEN_WIDTH - Globals.dinoFont.MeasureString(timeString).X) / 2.0f,
                30.0f);
        }

        /// <summary>
        /// Formats the time for display.
        /// </summary>
        private string FormatTime(float time)
        {
            // Drops the fraction and formats minutes:seconds, padding seconds to two digits. For
            // example, 125.7 gives 2:05 and 600 gives 10:00.
            int intTime = (int)time;
            int seconds = intTime % 60;

            String formattedTime = (intTime / 60).ToString() + ":";

            if (seconds < 10)
            {
                formattedTime += "0";
            }

            formattedTime += seconds;

            return formattedTime;
        }

        /// <summary>
        /// Allows the HUD to be drawn.
        /// </summary>
        public void Draw()
        {
            // Opens and closes its own sprite batch, so it must not be called between another
            // Begin and End.
            Globals.spriteBatch.Begin();

            for (int index = 0; index < players.Length; index++)
            {
                if (players[index].player != null)
                {
                    // Slot 0 keeps red, and slots 1 to 3 get blue, dark green and yellow.
                    Color col = Color.Red;

                    switch (index)
                    {
                        case 1:
                            col = Color.Blue;
                            break;
                        case 2:
                            col = Color.DarkGreen;
                            break;
                        case 3:
                            col = Color.Yellow;
                            break;
                    }

                    // The frame is drawn first so the portrait lies on top of it.
                    Globals.spriteBatch.Draw(players[index].frameTexture, players[index].frameLocation,
                    Color.White);

                    Globals.spriteBatch.Draw(players[index].player.Portrait, players[index].portraitLocation,
                               players[index].player.PortraitSource, Color.White);

                    Globals.spriteBatch.DrawString(scoreFont, "Score: " + players[index].player.Score.ToString(),
                        players[index].scoreLocation, Color.White);

                    // The source width is half the destination width, so the cropped texture is
                    // stretched twofold. At width 150, the first 75 texture columns fill the bar;
                    // at full length, the whole texture is shown.
                    Globals.spriteBatch.Draw(players[index].healthBarTexture, players[index].healthBarDestination,
                        new Rectangle(0, 0, players[index].healthBarDestination.Width / 2,
                            players[index].healthBarDestination.Height), col);
                }
            }

            // The timer is drawn even when no slot has a player.
            Globals.spriteBatch.DrawString(Globals.dinoFont, timeString, timerPosition,
                Color.White);

            Globals.spriteBatch.End();
        }
    }
}
