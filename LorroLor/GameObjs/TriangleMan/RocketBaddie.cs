/*
 * Moves an enemy along the edges of solid tiles on a 16-unit grid, travelling right, up, left or
 * down at 96 units per second and turning when the tile ahead is solid. Each Update first decides
 * whether the enemy is frozen, then moves and steers, then calls Enemy.Update, and GetRotation
 * turns the current direction into a sprite angle.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using TriangleManLevelLib;

using LorroLor.GameObjs.TriangleMan;

namespace LorroLor.GameObjs.TriangleMan
{
    public sealed class RocketBaddie : Enemy
    {
        /// <summary>
        /// Travel direction: 0 right, 1 up, 2 left, 3 down. It starts at 0, and any other value
        /// moves nothing.
        /// </summary>
        private int direction;
        private bool frozen;

        public RocketBaddie(Vector2 position)
            : base(position) { }

        public override void Update(Level level, List<GameObject> objects)
        {
            // Together with the next check, this leaves frozen true exactly when the enemy's own
            // tile is solid this frame, so it stops while it overlaps a solid block.
            if (Player.SolidBlock(level, objects, (int)position.X / 16, (int)position.Y / 16))
            {
                frozen = true;
            }

            if (frozen && !Player.SolidBlock(level, objects, (int)position.X / 16, (int)position.Y / 16))
            {
                frozen = false;
            }

            if (!frozen)
            {
                if (direction == 0)
                {
                    position.X += 96 * Globals.time.elapsed;
                    // right
                    if (Player.SolidBlock(level, objects, ((int)position.X + 15) / 16, (int)(position.Y) / 16))
                    {
                        // A wall snaps X down to the tile edge. For example, X 47.3 tests tile
                        // (47+15)/16 = 3 and snaps to 2*16 = 32. A solid tile under the centre
                        // then sends it up, and open space sends it down.
                        position.X = ((int)position.X / 16) * 16;

                        if (Player.SolidBlock(level, objects, ((int)position.X + 8) / 16, ((int)position.Y + 16) / 16))
                        {
                            direction = 1;
                        }
                        else
                        {
                            direction = 3;
                        }
                    }
                }
                else if (direction == 2)
                {
                    position.X -= 96 * Globals.time.elapsed;

                    // left
                    if (Player.SolidBlock(level, objects, ((int)position.X) / 16, ((int)position.Y) / 16))
                    {
                        // The left test uses the left edge itself, so the enemy is pushed one tile
                        // right before snapping. For example, X 31.5 is in solid tile 1, becomes
                        // 47.5 and snaps to 32.
                        position.X += 16;
                        position.X = ((int)position.X / 16) * 16;
                        if (Player.SolidBlock(level, objects, ((int)position.X + 8) / 16, ((int)position.Y - 16) / 16))
                        {
                            direction = 3;
                        }
                        else
                        {
                            direction = 1;
                        }
                    }
                }
                else if (direction == 3)
                {
                    //down
                    position.Y += 96 * Globals.time.elapsed;

                    if (Player.SolidBlock(level, objects, (int)(position.X) / 16, ((int)position.Y + 15) / 16))
                    {
                        position.Y = ((int)position.Y / 16) * 16;
                        // At a floor it looks one tile left: solid there turns it right, otherwise
                        // left.
                        if (Player.SolidBlock(level, objects, ((int)position.X - 16) / 16, ((int)position.Y + 8) / 16))
                        {
                            direction = 0;
                        }
                        else
                        {
                            direction = 2;
                        }
                    }
                }
                else if (direction == 1)
                {
                    // up
                    position.Y -= 96 * Globals.time.elapsed;
                    if (Player.SolidBlock(level, objects, ((int)position.X) / 16, ((int)position.Y) / 16))
                    {
                        // This is the same push-back-then-snap as the left case, on Y. The tile to
                        // the right then picks left if solid, right otherwise.
                        position.Y += 16;
                        position.Y = ((int)position.Y / 16) * 16;
                        if (Player.SolidBlock(level, objects, ((int)position.X + 16) / 16, ((int)position.Y + 8) / 16))
                        {
                            direction = 2;
                        }
                        else
                        {
                            direction = 0;
                        }
                    }
                }
            }

            // Runs even while frozen.
            base.Update(level, objects);
        }

        public override Vector2 GetTile()
        {
            return new Vector2(2f, 5f);
        }
        public override float GetRotation()
        {
            // Each direction is a quarter turn, offset by a quarter: 0 gives π/2, 1 gives 0, 2
            // gives -π/2, 3 gives -π.
            return ((float)this.direction * -1.57079637f + 1.57079637f); 
        }
    }
}
