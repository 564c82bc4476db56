/*
 * A collectible coin that bobs in place, switches itself off for good once a Player object comes
 * within 12 units, and until then picks its sprite-sheet cell from the shared game clock;
 * ResetState brings it back.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using TriangleManLevelLib;

namespace LorroLor.GameObjs.TriangleMan
{
    public class Coin : GameObject
    {
        bool active = true;

        public Coin(Vector2 position)
            : base(position)
        {
        }

        public override object GetParam(string param)
        {
            if (param == "Active")
                return active;
            else
                return null;
        }

        public override void ResetState()
        {
            active = true;
            base.ResetState();
        }

        public override void Update(Level level, List<GameObject> objects)
        {
            // Bob height swings between -1.5 and 1.5 at ten radians per second of game time.
            offset.Y = (float)Math.Sin(Globals.time.time * 10) * 1.5f;
            
            foreach (GameObject o in objects)
            {
                if (o != this && o.GetType() == typeof(Player) &&
                    Vector2.Distance(position, o.Position) < 12){
                        // The sound is gated on the old flag, so it plays only on the pickup frame
                        // and not on every frame the player stays in range.
                        if(active)
                        {
                            Globals.audio.PlaySound("coin");
                        }
                        active = false;
                    }
            }
        }

        public override Vector2 GetTile()
        {
            if (active)
            {
                int i = (int)(Globals.time.time * 10);
                // At ten frames a second the index cycles 0, 1, 2, 3, and 3 folds back to 1,
                // giving columns 4, 5, 6, 5 of row 3; inactive coins report cell (0,0).
                i %= 4;

                if (i > 2)
                    i = 4 - i;

                return new Vector2(4 + i, 3);
            }
            else
                return Vector2.Zero;
        }
    }
}
