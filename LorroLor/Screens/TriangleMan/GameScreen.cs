/*
 * Runs Triangle Man play. LoadLevel builds a list of game objects from a map's tile characters.
 * Update steps every object against the level, reloads the level after a death and moves on after
 * a win, and Draw renders the background, tiles, objects and overlay text. Deaths are counted both
 * overall and per level, and five deaths on one level add a skip option to the pause menu that
 * costs five lives. Level 42 serves as the finish screen, where the total decides the closing
 * message, and trial mode jumps over blocks of levels on the way there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using TriangleManLevelLib;
using Microsoft.Xna.Framework.Storage;
using LorroLor.GameObjs.TriangleMan;
using LorroLor;

namespace LorroLor.Screens.TriangleMan
{
    class GameScreen : Screen
    {
        Texture2D[] background;
        int levelNumber = 1;
        Level level;
        List<GameObject> objects;
        Player player;
        /// <summary>
        /// Seconds since the current level began. The level name is shown while this is under 2.
        /// </summary>
        float levelDisplay = 0.0f;
        uint deathCounter = 0;
        ushort levelDeaths = 0;
        /// <summary>
        /// Alpha for the DEATHS counter. It is set to 1 on a death, a skip, Start or a held Y, then
        /// fades to 0 over about 3 seconds.
        /// </summary>
        float deathCounterFade = 0.0f;
        /// <summary>
        /// canSkipFade ramps between -2 and 1 at one unit per second, with canSkipFading giving the
        /// direction. This pulses the "Can skip level" text.
        /// </summary>
        float canSkipFade = 0.0f;
        bool canSkipFading = false;
        bool menuChanged = false;
        /// <summary>
        /// True only when play began at level 1 through SetLevel and no level was skipped. Only
        /// then does the finish screen show the ranked messages.
        /// </summary>
        bool startedFromStart = false;

        public bool exiting = false;

        /// <summary>
        /// Sets the level read by the next LoadLevel call, for example in OnSwitchIn. Passing 1
        /// marks a run from the start; other values leave that flag as it is.
        /// </summary>
        public void SetLevel(int level)
        {
            if (level == 1)
            {
                startedFromStart = true;
            }
            levelNumber = level;
        }

        public override void HandlePauseMenuItem(string item)
        {
            if (item == "Restart Level")
            {
                player.Die(false);
            }

            if (item == "Skip Level (5 lives)")
            {
                // Skipping adds five deaths to the total, shows the counter and takes the run out
                // of the from-start messages.
                deathCounter += 5;
                startedFromStart = false;
                deathCounterFade = 1.0f;
                NextLevel(); 
            }

            if (item == "Return to Main Menu")
            {
                levelDisplay = 0.0f;
                Globals.screens.TransitionScreen(ScreenType.TRIANGLE_MAN_PressStart, TransitionType.Fade, Color.Black);
            }
            else if (item == "Exit Game")
            {
                Globals.audio.StopMusic();
                // Exit reloads the shared audio banks and sets exiting, so OnDisappear restores
                // the 1280 by 720 size.
                Globals.audio.InitializeAudio("Sound", "Wave Bank", "Sound Bank");
                Globals.screens.TransitionScreen(ScreenType.Menu, TransitionType.Fade, Color.Black);
                exiting = true;
            }

            base.HandlePauseMenuItem(item);
        }

        public override void LoadContent()
        {
            // Background1 to Background5 are stored at indexes 0..4, and Draw picks one per ten
            // levels.
            background = new Texture2D[5];

            for (int i = 0; i < 5; i++)
            {
                background[i] = Globals.content.Load<Texture2D>("Images/Background" + (i + 1));
            }

            base.LoadContent();
        }

        public void LoadLevel()
        {
            objects = new List<GameObject>();

            try
            {
                // The map asset name is the level number padded to three digits. For example,
                // level 7 loads Maps/map007.
                level = Globals.content.Load<Level>("Maps/map" + string.Format("{0:000}", levelNumber));
            }

            catch (Exception)
            {
                // If the map load throws, the title is shown and no objects are built.
                Globals.screens.ChangeScreen(ScreenType.TRIANGLE_MAN_PressStart);
                // On this path objects stays an empty list and level keeps the map loaded before.
                return;
            }

            foreach (ObjectInfo info in level.objects)
            {
                // Map positions are in 16 px tiles, so tile (3, 5) spawns at (48, 80).
                Vector2 spawn = (info.pos * 16);
                GameObject temp = null;

                switch (info.tile)
                {
                    case 'S': temp = new Player(spawn);
                        // player is reassigned only when the map has an 'S' tile. Update reads
                        // player.Won on every frame.
                        player = temp as Player;
                        break;

                    case 'F': temp = new Door(spawn);
                        break;
                    case 'o': temp = new Coin(spawn);
                        break;

                    // The four spike characters set Type 0 to 3: '^' is 0, 'v' is 1, '<' is 2 and
                    // '>' is 3.
                    case 'v': temp = new Spikes(spawn);
                        temp.SetParam("Type", 1);
                        break;
                    case '^': temp = new Spikes(spawn);
                        temp.SetParam("Type", 0);
                        break;

                    case '<': temp = new Spikes(spawn);
                        temp.SetParam("Type", 2);
                        break;

                    case '>': temp = new Spikes(spawn);
                        temp.SetParam("Type", 3);
                        break;

                    
                    case '$': temp = new Barrier(spawn); temp.SetParam("GuardianBlock", true);
                        break;

                    case 'm': temp = new MarbleBaddie(spawn);
                        break;

                    case 'g': temp = new GhostBaddie(spawn);
                        break;

                    case 'r': temp = new RocketBaddie(spawn);
                        break;

                    case 'w': temp = new Switch(spawn);
                        temp.SetParam("SwitchType", 0);
                        break;
                    case 'W': temp = new Switch(spawn);
                        temp.SetParam("SwitchType", 1);
                        break;

                    //Block switches -
                    //Horizontal blocks -
                    case '7':
                        temp = new Barrier(spawn);
                        temp.SetParam("SwitchType", 0);
                        break;
                    case '8':
                        temp = new Barrier(spawn);
                        temp.SetParam("SwitchType", 1);
                        break;

                    // The '&', '*', '(' and ')' variants also set State false on the barrier, and
                    // '9', '0', '(' and ')' set Orientation 1. SwitchType 0 or 1 uses the same
                    // values given to the 'w' and 'W' switches.
                    case '&':
                        temp = new Barrier(spawn);
                        temp.SetParam("SwitchType", 0);
                        temp.SetParam("State", false);
                        break;
                    case '*':
                        temp = new Barrier(spawn);
                        temp.SetParam("SwitchType", 1);
                        temp.SetParam("State", false);
                        break;

                    //Vertical blocks -
                    case '9':
                        temp = new Barrier(spawn);
                        temp.SetParam("SwitchType", 0);
                        temp.SetParam("Orientation", 1);
                        break;
                    case '0':
                        temp = new Barrier(spawn);
                        temp.SetParam("SwitchType", 1);
                        temp.SetParam("Orientation", 1);
                        break;

                    case '(':
                        temp = new Barrier(spawn);
                        temp.SetParam("SwitchType", 0);
                        temp.SetParam("State", false);
                        temp.SetParam("Orientation", 1);
                        break;
                    case ')':
                        temp = new Barrier(spawn);
                        temp.SetParam("SwitchType", 1);
                        temp.SetParam("State", false);
                        temp.SetParam("Orientation", 1);
                        break;
                }

                // Characters with no case leave temp null and are skipped.
                if (temp != null)
                {
                    objects.Add(temp);
                }
            }

            //Graphic layering
            objects.Sort(delegate(GameObject a, GameObject b) 
            {
                // Sorts by ascending zPosition, so Draw's in-order pass paints lower values first.
                // List.Sort is not stable, so objects with equal zPosition may change order.
                return a.zPosition.CompareTo(b.zPosition);
            });
        }

        public override void OnSwitchIn()
        {
            // Each visit reloads the current levelNumber, resets both death counts and re-adds the
            // Restart Level menu item.
            LoadLevel();
            deathCounter = 0;
            levelDeaths = 0;
            menuChanged = false;
            Globals.controls.AddMenuItems("Triangle Man", new GMItem[] { new GMItem("Restart Level") });
            base.OnSwitchIn();
        }

        public override void OnDisappear()
        {
            startedFromStart = false;
            if (exiting)
            {
                Globals.SCREEN_WIDTH = 1280;
                Globals.SCREEN_HEIGHT = 720;
                Globals.screens.ReInitRenderBuffers();
            }
            base.OnDisappear();
        }

        public override void Update()
        {
            Globals.controls.SwitchGlobalMenuHook = true;

            levelDisplay += Globals.time.elapsed;

            // Every object is stepped before the win and death checks, so those checks act on this
            // frame's results.
            objects.ForEach(o => o.Update(level, objects));

            if (player.Won)
            {
                NextLevel();
            }

            // LoadLevel assigns a new list to objects, so this loop keeps walking the old list
            // without modifying it.
            foreach (GameObject o in objects)
            {
                if (o is Player && (o as Player).deadAndBuried)
                {
                    deathCounter++;
                    levelDeaths++;
                    deathCounterFade = 1.0f;
                    LoadLevel();
                }
            }

            if (deathCounterFade > 0.0f)
            {
                // Dividing by 3 makes the alpha fall from 1 to 0 in three seconds.
                deathCounterFade -= Globals.time.elapsed / 3.0f;
            }

            if (Globals.controls.IsButtonJustPressed(Buttons.Start) || Globals.controls.IsButtonDown(Buttons.Y))
            {
                deathCounterFade = 1.0f;
            }

            // From five deaths on this level the prompt pulses. levelDeaths is reset in NextLevel
            // and OnSwitchIn, but not on a death reload.
            if (levelDeaths > 4)
            {
                if (canSkipFading)
                {
                    canSkipFade -= Globals.time.elapsed;

                    if (canSkipFade < -2)
                    {
                        canSkipFading = false;
                    }
                }

                else
                {
                    canSkipFade += Globals.time.elapsed;
                    
                    if (canSkipFade > 1)
                    {
                        canSkipFading = true;
                    }
                }
            }
        }

        private void NextLevel()
        {
            levelNumber++;

            // Trial mode plays two levels out of each ten. Reaching 3, 13 or 23 jumps 8 ahead to
            // 11, 21 or 31, and reaching 33 jumps to the finish level 42.
            if (Globals.TrialMode)
            {

                if ((levelNumber == 3) || (levelNumber == 13) || (levelNumber == 23))
                {
                    levelNumber = levelNumber + 8;

                }
                else if (levelNumber == 33)
                {
                    levelNumber = 42;
                }
            }
            LoadLevel();
            // Resets the per-level state. Setting menuChanged to false lets Draw add the skip item
            // again once five deaths are reached on the new level.
            levelDisplay = 0.0f;
            levelDeaths = 0;
            menuChanged = false;
            Globals.controls.AddMenuItems("Triangle Man", new GMItem[] { new GMItem("Restart Level") });
        }

        public override void Draw()
        {
            // Ten levels share each background: levels 1..10 use 0, 11..20 use 1, and level 42
            // uses 4.
            int bgNumber = (levelNumber - 1) / 10;

            Globals.spriteBatch.Begin();

            Globals.spriteBatch.Draw(background[bgNumber], Vector2.Zero, Color.White);
            LevelRenderer.DrawLevel(level, bgNumber);

            objects.ForEach(o => o.Draw());

            if (levelDisplay < 2)
            {
                // The name is centred on x = 160 and drawn eight times in black at one-pixel
                // offsets, then once in white on top, to give an outline. Its alpha factor, 2 -
                // levelDisplay, drops to 0 at two seconds.
                int x = (160 - (int)(Globals.pixelFont.MeasureString(level.name).X / 2));
                int y = 80;
                Globals.spriteBatch.DrawString(Globals.pixelFont, level.name, new Vector2(x, y - 1), Color.Black * (2 - levelDisplay));
                Globals.spriteBatch.DrawString(Globals.pixelFont, level.name, new Vector2(x, y + 1), Color.Black * (2 - levelDisplay));
                Globals.spriteBatch.DrawString(Globals.pixelFont, level.name, new Vector2(x - 1, y - 1), Color.Black * (2 - levelDisplay));
                Globals.spriteBatch.DrawString(Globals.pixelFont, level.name, new Vector2(x + 1, y + 1), Color.Black * (2 - levelDisplay));
                Globals.spriteBatch.DrawString(Globals.pixelFont, level.name, new Vector2(x - 1, y + 1), Color.Black * (2 - levelDisplay));
                Globals.spriteBatch.DrawString(Globals.pixelFont, level.name, new Vector2(x + 1, y - 1), Color.Black * (2 - levelDisplay));
                Globals.spriteBatch.DrawString(Globals.pixelFont, level.name, new Vector2(x - 1, y), Color.Black * (2 - levelDisplay));
                Globals.spriteBatch.DrawString(Globals.pixelFont, level.name, new Vector2(x + 1, y), Color.Black * (2 - levelDisplay));
                Globals.spriteBatch.DrawString(Globals.pixelFont, level.name, new Vector2(x, y), Color.White * (2 - levelDisplay));
            }

            // Guarded by menuChanged, the skip item is added here once per level.
            if (!menuChanged)
            {
                if (levelDeaths >= 5)
                {
                    Globals.controls.AddMenuItems("Triangle Man", new GMItem[] { new GMItem("Skip Level (5 lives)") });
                    menuChanged = true;
                }
            }

            if (deathCounterFade > 0.0f)
            {
                Globals.spriteBatch.DrawString(Globals.pixelFont, "DEATHS: " + deathCounter, new Vector2(0, 157), Color.Yellow * deathCounterFade);
            }

            if (levelDeaths >= 5)
            {
                // canSkipFade is used directly as the alpha factor for this text.
                Globals.spriteBatch.DrawString(Globals.pixelFont, "Can skip level", new Vector2(210, 157), Color.Yellow * canSkipFade);
            }

            //Post game info

            if (levelNumber == 42)
            {
                // Level 42 shows the total deaths. The message below depends on trial mode,
                // startedFromStart and the death total.
                Globals.spriteBatch.DrawString(Globals.pixelFont, "You have won in only " + deathCounter + " lives.", new Vector2(10, 50), Color.White);

                //Motivational messages
                if (Globals.TrialMode)
                {
                    Globals.spriteBatch.DrawString(Globals.pixelFont, "Purchase the full game for 40+ levels.", new Vector2(10, 70), Color.Yellow);
                }
                else if (startedFromStart)
                {
                    // The branches are checked in order, so each covers one band: 0, 1..9, 10..49,
                    // 50..99, 100..199, 200..8999, then 9000 and up.
                    if (deathCounter == 0)
                    {
                        Globals.spriteBatch.DrawString(Globals.pixelFont, "Bow before the Triangle Man god", new Vector2(10, 70), Color.Yellow);
                    }

                    else if (deathCounter < 10)
                    {
                        Globals.spriteBatch.DrawString(Globals.pixelFont, "You are worthy of being worshipped.", new Vector2(10, 70), Color.Yellow);
                    }

                    else if (deathCounter < 50)
                    {
                        Globals.spriteBatch.DrawString(Globals.pixelFont, "You are a Triangle Man pro", new Vector2(10, 70), Color.Yellow);
                    }

                    else if (deathCounter < 100)
                    {
                        Globals.spriteBatch.DrawString(Globals.pixelFont, "Only the best go this well.", new Vector2(10, 70), Color.Yellow);
                    }

                    else if (deathCounter < 200)
                    {
                        Globals.spriteBatch.DrawString(Globals.pixelFont, "Good score. Try to die less next time.", new Vector2(10, 70), Color.Yellow);
                    }

                    else if (deathCounter < 9000)
                    {
                        Globals.spriteBatch.DrawString(Globals.pixelFont, "Well done. Now try for a less deaths.", new Vector2(10, 70), Color.Yellow);
                    }

                    else
                    {
                        Globals.spriteBatch.DrawString(Globals.pixelFont, "What 9000? That can't be right.", new Vector2(10, 70), Color.Yellow);
                    }
                }

                else
                {
                    Globals.spriteBatch.DrawString(Globals.pixelFont, "Try to win from start to finish.", new Vector2(10, 70), Color.Yellow);
                }
            }

            Globals.spriteBatch.End();
        }
    }
}
