/*
 * Enemy that moves up and down its column at 96 pixels per second. It reverses and snaps to the
 * tile edge when it meets a solid block, and it freezes while a solid block occupies its own tile.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TriangleManLevelLib;

namespace LorroLor.GameObjs.TriangleMan
{
    public sealed class GhostBaddie : Enemy
    {
        private bool frozen = false;
        public GhostBaddie(Vector2 position)
            : base(position)
        {
        }

        private bool down = true;

        public override void Update(Level level, List<GameObject> objects)
        {
            // It freezes if its own tile or the tile 12 pixels below is solid. While frozen, only
            // its own tile is checked, so it moves again once that tile clears.
            if (Player.SolidBlock(level, objects, (int)position.X / 16, (int)position.Y / 16))
                frozen = true;
            if (Player.SolidBlock(level, objects, (int)position.X / 16, ((int)position.Y + 12) / 16))
                frozen = true;

            if (frozen)
            {
                if (!Player.SolidBlock(level, objects, (int)position.X / 16, (int)position.Y / 16))
                    frozen = false;
            }
            else if (down)
            {
                position.Y += 96 * Globals.time.elapsed;
                if (Player.SolidBlock(level, objects, (int)position.X / 16, ((int)position.Y + 15) / 16))
                {
                    // Landing snaps it just above the block: at Y 50, the probe at 65 hits tile 4,
                    // and Y becomes 3*16-1 = 47.
                    position.Y = (int)position.Y / 16 * 16 - 1;
                    down = false;
                }
            }

            else
            {
                position.Y -= 96 * Globals.time.elapsed;
                if (Player.SolidBlock(level, objects, (int)position.X / 16, (int)position.Y / 16))
                {
                    // Hitting a block above pushes it one tile down, then snaps it: at Y 31.5,
                    // 47.5 becomes 2*16+1 = 33.
                    position.Y += 16;
                    position.Y = (int)position.Y / 16 * 16 + 1;
                    down = true;
                }
            }
            // The sprite is mirrored while the ghost moves upward.
            this.flipped = !down;

            base.Update(level, objects);
        }

        public override Vector2 GetTile()
        {
            return new Vector2(1, 5);
        }
    }
}
