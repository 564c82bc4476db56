/*
 * Moves a marble enemy back and forth along a row of 16 pixel tiles, turning at solid tiles and
 * stopping while a solid tile overlaps its sampled points.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

using TriangleManLevelLib;

namespace LorroLor.GameObjs.TriangleMan
{
    public sealed class MarbleBaddie : Enemy
    {
        bool frozen = false;
        bool right = true;

        public MarbleBaddie(Vector2 position) : base(position)
        {
        }

        public override void Update(Level level, List<GameObject> objects)
        {
            // The tile at position and the tile 12 pixels to its right are sampled; if either is
            // solid, the enemy freezes this tick.
            if (Player.SolidBlock(level, objects, (int)position.X / 16, (int)position.Y / 16))
            {
                frozen = true;
            }

            if (Player.SolidBlock(level, objects, ((int)position.X + 12) / 16, (int)position.Y / 16))
            {
                frozen = true;
            }

            // Unfreezing checks only the left point and uses up the tick. Movement therefore
            // resumes one tick after the tiles clear, and never while the right point stays solid.
            if (frozen)
            {                
                if (!Player.SolidBlock(level, objects, (int)position.X / 16, (int)position.Y / 16))
                {
                    frozen = false;
                }
            }
            else
            {
                if (right)
                {
                    position.X += 96 * Globals.time.elapsed;

                    if (Player.SolidBlock(level, objects, ((int)position.X + 15) / 16, (int)position.Y / 16))
                    {
                        // The probe is at X + 15, then X snaps left: at X 37.5 the probe hits tile
                        // 3, and X becomes 2 * 16 - 1 = 31.
                        position.X = (((int)position.X / 16) * 16) - 1;
                        right = false;
                    }
                }
                else
                {
                    position.X -= 96 * Globals.time.elapsed;

                    if (Player.SolidBlock(level, objects, (int)position.X / 16, (int)position.Y / 16))
                    {
                        position.X += 16;
                        // X snaps right past the solid tile: at X 47.2 inside solid tile 2, adding
                        // 16 gives 63.2, and X becomes 3 * 16 + 1 = 49.
                        position.X = (((int)position.X / 16) * 16) + 1;
                        right = true;
                    }
                }
            }

            flipped = !right;

            base.Update(level, objects);
        }

        public override Vector2 GetTile()
        {
            return new Vector2(0, 5);
        }
    }
}
