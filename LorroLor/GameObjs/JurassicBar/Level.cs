/*
 * Runs one round of the JurassicBar mode: it owns the players, cavemen and projectiles, spawns
 * waves on timers, awards points over time and, once Globals.JBendGame is set, plays an end
 * sequence that slides in each player's score. StartSpawning must be called first; four seconds
 * later the first wave spawns and StartTimer sets started, which lets Update advance gameTime.
 * SpawnCaveman reschedules itself using spawnTimer, which Update shortens, while Update also
 * raises enemyCount at set times. Destroyed cavemen and projectiles are dropped at the end of each
 * Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using LorroLor.GameObjs.JurassicBar.Cavemen;
using LorroLor.GameObjs.JurassicBar.Projectiles;
using LorroLor.Screens.JurassicBar;


namespace LorroLor.GameObjs.JurassicBar
{
    /// <summary>
    /// One row of the end-of-round results. ToString joins the fields with colons, so name P1,
    /// score 120 and revenge 7 give "P1:120:7".
    /// </summary>
    public class Scores
    {
        public string Name;
        public int Score;
        public int Revenge;

        public Scores()
        {
            Name = "";
            Score = 0;
            Revenge = 0;
        }

        public Scores(string name, int score, int revenge)
        {
            Name = name;
            Score = score;
            Revenge = revenge;
        }

        public override string ToString()
        {
            return Name + ":" + Score.ToString() + ":" + Revenge.ToString();
        }
    }

    public class Level
    {
        public List<Caveman> cavemen = null;
        public List<Player> players = null;

        public List<Projectile> projectiles = null;
        public HUD HUD = null;
        /// <summary>
        /// Group total of revenge counts, summed by AddScore and drawn by DrawScores.
        /// </summary>
        private int killCount = 0;
        public int numDeadPlayers = 0;

        private float gameTime = 0.0f;
        public float GameTime {
            get { return gameTime; }
        }
        private float lastGameTime = 0.0f;
        
        private Random random = null;
        /// <summary>
        /// Cavemen per wave. AddPlayer adds one per player, and Update adds more at 120, 240 and
        /// 360 seconds.
        /// </summary>
        private int enemyCount = 0;
        /// <summary>
        /// Seconds between waves. Update lowers it in steps of 0.1 toward 1.
        /// </summary>
        private float spawnTimer = 3.0f;
        private int numberOfPlayers = 0;
        public bool FinishedEndSequence = false;

        /// <summary>
        /// Makes sure the game-over sound and the screen-change timer are set only once.
        /// </summary>
        private bool timerAdded = false;
        private bool started = false;

        private bool showGo = false;
        Vector2 goLocation;
        Texture2D goTexture;

        List<Scores> playerScores = new List<Scores>();
        List<Vector2> scoreNameLocation = new List<Vector2>();
        List<Vector2> scoreNumberLocation = new List<Vector2>();
        Vector2 groupScoreNameLocation;
        Vector2 groupScoreNumberLocation;

        public Level()
        {
            players = new List<Player>();
            cavemen = new List<Caveman>();
            projectiles = new List<Projectile>();
            this.HUD = new HUD(this);

            random = new Random();

            enemyCount = 0;
            spawnTimer = 3.0f;
            gameTime = 0.0f;
            numberOfPlayers = 0;
            showGo = false;

            // Start points for up to four score rows. Rows 0 and 2 start off the right edge and
            // rows 1 and 3 off the left, and Update slides them to x 400 for names and 800 for
            // numbers.
            scoreNumberLocation.Add(new Vector2(1800, 150));
            scoreNameLocation.Add(new Vector2(1400, 150));

            scoreNumberLocation.Add(new Vector2(-200, 210));
            scoreNameLocation.Add(new Vector2(-600, 210));

            scoreNumberLocation.Add(new Vector2(1800, 270));
            scoreNameLocation.Add(new Vector2(1400, 270));

            scoreNumberLocation.Add(new Vector2(-200, 330));
            scoreNameLocation.Add(new Vector2(-600, 330));

            groupScoreNameLocation = new Vector2(350, 730);
            groupScoreNumberLocation = new Vector2(850, 730);

            FinishedEndSequence = false;
            timerAdded = false;
        }

        public void StartSpawning()
        {
            goTexture = Globals.content.Load<Texture2D>("Images/Go");
            // Centres the Go image on screen using its own width and height.
            goLocation = new Vector2((Globals.SCREEN_WIDTH - goTexture.Width) / 2f, (Globals.SCREEN_HEIGHT - goTexture.Height) / 2f);

            // Both timers use the same 4-second delay, so the first wave and the start of scoring
            // come together.
            Globals.time.SetTimer(4f, SpawnCaveman, null);
            Globals.time.SetTimer(4f, StartTimer, null);
        }

        public void AddScore(Player player)
        {
            // Adds the player's revenge count to the group total and the player's row to the
            // scores shown at the end.
            killCount += player.RevengeCount;
            playerScores.Add(new Scores(Globals.game.gamerServices.GetGamerInformation(player.Index).GamerTag, player.Score, player.RevengeCount));
        }

        public void AddPlayer(Player player)
        {
            players.Add(player);
            this.HUD.ConfigurePlayer(player);
            // Each player adds one caveman to every wave.
            enemyCount++;
            numberOfPlayers = players.Count;
        }

        public Vector2 GetTargetPositionAfterCollision(Vector2 pos, Vector2 dim)
        {
            // Clamps a centre point so a box of size dim stays within the screen width. y is kept
            // between 365 and SCREEN_HEIGHT minus half the height minus 80. With dim (50, 100), x
            // stays between 25 and SCREEN_WIDTH minus 25.
            pos.X = MathHelper.Clamp(pos.X, dim.X / 2, Globals.SCREEN_WIDTH - dim.X / 2);
            pos.Y = MathHelper.Clamp(pos.Y, 365, Globals.SCREEN_HEIGHT - dim.Y / 2 - 80);

            return pos;
        }

        public void SpawnCaveman(Object arg)
        {
            // Returning here also skips the reschedule at the end, so the spawn cycle stops once
            // the game has ended.
            if (Globals.JBendGame)
                return;

            // y of the previous caveman in this wave. It is 0 before the first caveman, which any
            // y from 365 upward already clears.
            float prev = 0f;
            //Spawn the cavemen
            for (int i = 0; i < enemyCount; i++)
            {
                bool fromLeft = false;
                // Even odds of entering from either side.
                if (random.Next(100) < 50)
                    fromLeft = true;

                CavemanType cavemenType;
                // Next(99) yields 0 to 98, so melee takes 43 of 99 values, ranged 23 and spear 33.
                int randType = random.Next(99);
                if (randType < 43)
                {
                    cavemenType = CavemanType.melee;
                }
                else if (randType < 66)
                {
                    cavemenType = CavemanType.ranged;
                }
                else
                {
                    cavemenType = CavemanType.spear;
                }

                // Above 200 living cavemen, the rest of this wave is skipped, but the next wave is
                // still scheduled.
                if (cavemen.Count < 200)
                {
                    //The vertical location must differ from the previous spawn
                    //  by at least 30 pixels.
                    float yPos = 0;
                    float xPos = 0;
                    // Draws up to 100 candidate spots, stopping once y is at least 30 away from
                    // the previous caveman. A y of 0 means nothing has been drawn yet, since valid
                    // draws start at 365.
                    for (int j = 0; j < 100 && (yPos == 0 || Math.Abs(yPos - prev) < 30); j++)
                    {
                        // The upper bound is exclusive, so y runs from 365 to SCREEN_HEIGHT minus
                        // 96.
                        yPos = random.Next(365, Globals.SCREEN_HEIGHT - 25 - 70);
                        // Right-side entries start at x 1320 to 1419 and face left. Left-side
                        // entries start at x -40 to -139 and face right.
                        if (!fromLeft)
                        {
                            xPos = 1320 + random.Next(100);
                        }
                        else
                        {
                            xPos = -40 - random.Next(100);
                        }
                    }
                    //Failsafe in case no position was chosen
                    if (yPos == 0)
                        yPos = random.Next(365, Globals.SCREEN_HEIGHT - 25 - 70);
                    if (!fromLeft)
                    {
                        this.cavemen.Add(new Caveman(new Vector2(xPos, yPos), FacingDirection.Left, this, cavemenType));
                    }
                    else
                    {
                        this.cavemen.Add(new Caveman(new Vector2(xPos, yPos), FacingDirection.Right, this, cavemenType));
                    }
                    prev = yPos;
                }
            }

            // Uses the current spawnTimer, so any interval change made by Update takes effect from
            // the next wave.
            if (!Globals.JBendGame)
                Globals.time.SetTimer(spawnTimer, SpawnCaveman, null);
        }

        /// <summary>
        /// This returns a list of caveman in the collision box
        /// </summary>
        public List<Caveman> GetCavemenInBox(Rectangle collisionBox)
        {
            // Builds a new list on each call, so the result is not affected when Update later
            // replaces the cavemen list.
            List<Caveman> capturedCavemen = new List<Caveman>();

            foreach (Caveman caveman in this.cavemen)
            {
                if (collisionBox.Intersects(caveman.CollisionRectangle))
                {
                    capturedCavemen.Add(caveman);
                }
            }

            return capturedCavemen;
        }

        public void ActivateNextScreen(Object arg)
        {
            // Called by the 5-second timer set in Update when the game ends.
            FinishedEndSequence = true;

            Globals.screens.TransitionScreen(ScreenType.JURASSIC_BAR_Menu, TransitionType.Fade, Color.White);
        }

        private void StartTimer(Object arg)
        {
            // Enables game time and scoring in Update, and shows Go for 2 seconds.
            started = true;
            showGo = true;
            Globals.time.SetTimer(2f, RemoveGo, null);
        }

        private void RemoveGo(Object arg)
        {
            showGo = false;
        }

        /// <summary>
        /// Will update all elements in the level
        /// </summary>
        public void Update()
        {
            if (started)
            {
                // Only reached once started is set. timerAdded limits the sound and the 5-second
                // timer to a single time.
                if (Globals.JBendGame && !timerAdded)
                {
                    Globals.audio.PlaySound("GameOver");
                    Globals.time.SetTimer(5f, ActivateNextScreen, null);
                    timerAdded = true;
                }

                // gameTime stops once the game ends, so the point awards and wave growth below
                // stop advancing too.
                if (!Globals.JBendGame)
                    gameTime += Globals.time.elapsed;

                // The gap must exceed 1 second, and lastGameTime is then reset to gameTime. At
                // frames of 1/60 second, points come about every 61 frames.
                if (gameTime - lastGameTime > 1f)
                {
                    foreach (Player player in this.players)
                    {
                        if (player.State != PlayerState.dead)
                        {
                            // Points per tick by difficulty: 0 gives 1, 1 gives 2, 2 gives 3, and
                            // 3 or any other value gives 4. Dead players get none.
                            if (DifficultyScreen.Difficulty == 0)
                            {
                                player.Score += 1;
                            }
                            else if (DifficultyScreen.Difficulty == 1)
                            {
                                player.Score += 2;
                            }
                            else if (DifficultyScreen.Difficulty == 2)
                            {
                                player.Score += 3;
                            }
                            else if (DifficultyScreen.Difficulty == 3)
                            {
                                player.Score += 4;
                            }
                            else
                            {
                                player.Score += 4;
                            }
                        }
                    }

                    lastGameTime = gameTime;
                }

                // Fires on frames whose gameTime lands within 0.01 second past a multiple of 10.
                // Each firing cuts the interval by 0.1, and steps stop once it is no longer above
                // 1.0.
                if (gameTime % 10 < 0.01f)
                {
                    if (spawnTimer > 1.0f)
                        spawnTimer -= 0.1f;
                }

                // Each window is 0.02 second wide, and the count grows on every frame whose
                // gameTime falls inside it. It grows by one per player just before 120 and 240
                // seconds, and by two per player just before 360 seconds.
                if (gameTime > 119.98f && gameTime < 120f)
                {
                    this.enemyCount += players.Count;
                }
                if (gameTime > 239.98f && gameTime < 240f)
                {
                    this.enemyCount += players.Count;
                }
                if (gameTime > 359.98f && gameTime < 360f)
                {
                    this.enemyCount += 2 * players.Count;
                }
            }

            //Update the players
            foreach (Player player in this.players)
            {
                player.Update();
            }

            //Update the cavemen
            foreach (Caveman caveman in this.cavemen)
            {
                caveman.Update();

                // Cavemen well outside the play area are killed with maximum damage. These bounds
                // lie beyond the spawn x range of -139 to 1419.
                if (caveman.position.X > 1500 || caveman.position.X < -200 || caveman.position.Y > 900 || caveman.position.Y < -50)
                {
                    caveman.Hurt(float.MaxValue);
                }
            }

            //Update projectiles
            foreach (Projectile projectile in this.projectiles)
            {
                projectile.Update();
            }

            //Refresh the cavemen list to remove destroyed cavemen
            cavemen = cavemen.Where(obj => !obj.destroyed).ToList();

            // Refresh the list of projectiles to remove destroyed projectiles
            projectiles = projectiles.Where(obj => !obj.destroyed).ToList();

            //Update the HUD
            this.HUD.Update();


            //SCORES -----------
            if (!Globals.JBendGame)
                return;

            // Direction flips for each row, so even rows slide left and odd rows slide right,
            // matching the sides they start from.
            int movementDirection = -1;
            int speed = 20;
            
            for (int i = 0; i < playerScores.Count; i++)
            {
                scoreNameLocation[i] = new Vector2(scoreNameLocation[i].X + (movementDirection * speed), scoreNameLocation[i].Y);

                scoreNumberLocation[i] = new Vector2(scoreNumberLocation[i].X + (movementDirection * speed), scoreNumberLocation[i].Y);

                if (movementDirection == 1)
                {
                    // Names stop at x 400 and numbers at x 800. From the start points both take 50
                    // frames, for example 1400 minus 50 times 20 is 400.
                    if (scoreNameLocation[i].X > 400)
                    {
                        scoreNameLocation[i] = new Vector2(400, scoreNameLocation[i].Y);
                    }
                    if (scoreNumberLocation[i].X > 800)
                    {
                        scoreNumberLocation[i] = new Vector2(800, scoreNumberLocation[i].Y);
                    }
                }
                else
                {
                    if (scoreNameLocation[i].X < 400)
                    {
                        scoreNameLocation[i] = new Vector2(400, scoreNameLocation[i].Y);
                    }
                    if (scoreNumberLocation[i].X < 800)
                    {
                        scoreNumberLocation[i] = new Vector2(800, scoreNumberLocation[i].Y);
                    }
                }

                movementDirection *= -1;
            }

            // The group line rises 4 pixels a frame from y 730 and is held at 460, which it
            // reaches after 68 frames.
            groupScoreNumberLocation.Y -= 4;
            groupScoreNameLocation.Y -= 4;
            
            if (groupScoreNameLocation.Y < 460)
                groupScoreNameLocation.Y = 460;
            if (groupScoreNumberLocation.Y < 460)
                groupScoreNumberLocation.Y = 460;
        }

        public void DrawScores()
        {
            // Uses the same index into the location lists that Update slides.
            for (int i = 0; i < playerScores.Count; i++)
            {
                Globals.spriteBatch.DrawString(Globals.dinoFont, playerScores[i].Name, scoreNameLocation[i], Color.White);
                Globals.spriteBatch.DrawString(Globals.dinoFont, playerScores[i].Score.ToString(), scoreNumberLocation[i], Color.White);
            }

            Globals.spriteBatch.DrawString(Globals.dinoFont, "Group Revenge Count:", groupScoreNameLocation, Color.White);
            Globals.spriteBatch.DrawString(Globals.dinoFont, killCount.ToString(), groupScoreNumberLocation, Color.White);
        }

        /// <summary>
        /// Draw all items in the level
        /// </summary>
        public void Draw(Camera camera)
        {
            // Without a camera nothing is drawn, including the HUD and the Go image.
            if (null == camera)
            {
                return;
            }

            //Start the sprite batch
            Globals.spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);

            //Draw the players
            foreach (Player player in this.players)
            {
                // Everything here shares one BackToFront batch, so on-screen order follows layer
                // depth rather than loop order.
                player.Draw(camera);
            }

            foreach (Caveman caveman in this.cavemen)
            {

                // Eaten cavemen stay in the list but are not drawn.
                if (!caveman.eaten)
                {
                    caveman.Draw(camera);
                }
            }

            //Draw projectiles
            foreach (Projectile projectile in this.projectiles)
            {
                projectile.Draw(camera);
            }

            if (Globals.JBendGame)
            {
                // Drawn inside the same sorted batch, and only during the end sequence.
                DrawScores();
            }

            //End the sprite batch
            Globals.spriteBatch.End();

            //Draw the HUD
            this.HUD.Draw();

            // Go gets its own batch after the HUD, so it is drawn on top of everything else.
            if (showGo)
            {
                Globals.spriteBatch.Begin();
                Globals.spriteBatch.Draw(goTexture, goLocation, Color.White);
                Globals.spriteBatch.End();
            }
        }
    }
}
