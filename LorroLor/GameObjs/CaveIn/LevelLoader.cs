/*
 * Generates the scrolling cave in 384-unit segments, each with three floor pillars and two ceiling
 * pieces, added to the caller's object list. Floor heights follow a random walk: each new pillar
 * takes the mean of the last three heights plus noise, and lastHeight carries that history between
 * calls. Hazard odds divide fixed ranges by Globals.CaveInDanger, so a higher danger makes holes,
 * fangs, spikes and traps more frequent. SpawnStart lays a flat opening, SpawnNewObjects extends
 * to the right, and SpawnEnding lays a flat closing stretch with the idol.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using LorroLor.GameObjs.CaveIn.GameObjects;

namespace LorroLor.GameObjs.CaveIn
{
    public class LevelLoader
    {
        /// <summary>
        /// Heights of the three most recent pillars, oldest first.
        /// </summary>
        int[] lastHeight;

        public LevelLoader()
        {
            lastHeight = new int[3];
            //Set lastheight to the bottom value of the screen
            lastHeight[0] = lastHeight[1] = lastHeight[2] = Globals.SCREEN_HEIGHT - 100;
        }

        public void SpawnStart(List<GameObject> objs)
        {
            // Two passes lay flat pillars at 128-unit steps from 0 to 640 at Y 500; the roof at j
            // * 384 is added only in the first pass, so roofs sit at 0, 192 and 576.
            for (int j = 0; j < 2; j++)
            {
                if (j == 0)
                    objs.Add(new Roof(new Vector2(j * 384, -250), false, false, objs));

                objs.Add(new Roof(new Vector2(192 + (j * 384), -250), false, false, objs));

                objs.Add(new Pillar(new Vector2(j * 384, 500), false, false));
                objs.Add(new Pillar(new Vector2(128 + (j * 384), 500), false, false));
                objs.Add(new Pillar(new Vector2((256) + (j * 384), 500), false, false));
            }

            // Each call adds 1152, so these fill 768 to 1151 and 1152 to 1535, right after the
            // flat start.
            SpawnNewObjects(-384, objs);
            SpawnNewObjects(0, objs);
        }

        public void SpawnNewObjects(int posX, List<GameObject> objs)
        {
            posX += 1152;

            //Was there a hole generated last cycle?
            bool hole = false;

            //Was there a fangs generated last cycle?
            bool fangs = false;

            for (int i = 0; i < 3; i++)
            {
                // A pillar is skipped only when the newest height is at or past the screen height
                // and a 1 in 10 roll hits; a skipped slot leaves the history unchanged.
                if (lastHeight[2] < Globals.SCREEN_HEIGHT || Globals.random.Next(10) != 0)
                {
                    //Hole chance
                    if (Globals.random.Next(40 / Globals.CaveInDanger) == 0)
                    {
                        // The range is 40 / CaveInDanger with integer division: danger 4 gives 1
                        // in 10, and danger above 40 gives a range of 0, where Random.Next returns
                        // 0 and every roll hits.
                        hole = true;
                    }
                    else
                    {
                        // Fangs are rolled only when no hole is, so after a hole the fangs flag
                        // keeps its value from the previous pillar in this call.
                        hole = false;

                        //Fangs chance
                        if (Globals.random.Next(40 / Globals.CaveInDanger) == 0)
                        {
                            fangs = true;
                        }
                        else
                        {
                            fangs = false;
                        }
                    }

                    int randOffset = Globals.random.Next(-50, 50);
                    // Example: history 500, 520, 540 with offset 30 gives 550; Next excludes its
                    // upper bound, so offsets run from -50 to 49.
                    int heightValue = (lastHeight[0] + lastHeight[1] + lastHeight[2]) / 3 + randOffset;

                    // Clamping keeps floors between 260 and 620 however far the walk drifts.
                    heightValue = (int) MathHelper.Clamp(heightValue, 260, 620);

                    objs.Add(new Pillar(new Vector2(posX + i * 128, heightValue), hole, fangs));

                    ShiftLastHeight(heightValue);

                    // Spikes go only on plain pillars, at 1 in 60 / CaveInDanger.
                    if (!hole && !fangs)
                    {
                        if (Globals.random.Next(60 / Globals.CaveInDanger) == 0)
                        {
                            objs.Add(new Spikes(new Vector2(posX + i * 128, heightValue)));
                        }
                    }
                }
            }

            // Two ceiling pieces 192 apart; a 1 in 60 / CaveInDanger roll sets the Roof's first
            // flag, and otherwise a spear trap may be added at the same spot.
            for (int j = 0; j < 2; j++)
            {
                if (Globals.random.Next(60 / Globals.CaveInDanger) == 0)
                {
                    objs.Add(new Roof(new Vector2(posX + 192 * j, -400), true, true, objs));
                }
                else
                {
                    objs.Add(new Roof(new Vector2(posX + 192 * j, -400), false, true, objs));
                    if (Globals.random.Next(60 / Globals.CaveInDanger) == 0)
                    {
                        objs.Add(new SpearTrap(new Vector2(posX + 192 * j, -400)));
                    }
                }
            }
        }

        void ShiftLastHeight(int val)
        {
            lastHeight[0] = lastHeight[1];
            lastHeight[1] = lastHeight[2];
            lastHeight[2] = val;
        }

        internal void SpawnEnding(int pos, List<GameObject> objs)
        {
            // Four flat passes cover 1536 units from pos, with pillars at Y 700 and the second
            // roof of the last pass lowered to Y 210.
            for (int j = 0; j < 4; j++)
            {
                if (j == 0)
                    objs.Add(new Roof(new Vector2(j * 384 + pos, -250), false, true, objs));
                else
                    objs.Add(new Roof(new Vector2(j * 384 + pos, -250), false, false, objs));

                objs.Add(new Roof(new Vector2(192 + j * 384 + pos, (j == 3) ? 210 : -250), false, false, objs));

                objs.Add(new Pillar(new Vector2(j * 384 + pos, 700), false, false));
                objs.Add(new Pillar(new Vector2(128 + (j * 384) + pos, 700), false, false));
                objs.Add(new Pillar(new Vector2((256) + (j * 384) + pos, 700), false, false));
            }

            // The idol sits 1000 units into the closing stretch.
            objs.Add(new Idol(new Vector2(pos + 1000, 450)));
        }
    }
}
