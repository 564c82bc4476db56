/*
 * A trap that hangs a fixed distance below the roof with the same X and fires one spear when its Y
 * drops below a threshold. The first Update sets that threshold from a nearby pillar. Each later
 * Update rebuilds the collision box, follows the roof and checks whether to fire.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LorroLor.GameObjs.CaveIn.GameObjects
{
    public class SpearTrap : GameObject
    {
        private Texture2D spearTrapTex;
        private bool fired = false;

        /// <summary>
        /// -1 marks the threshold as not yet computed.
        /// </summary>
        private float fireHeight = -1;

        public SpearTrap(Vector2 pos)
        {
            this.origin = new Vector2(32, 32);
            position = pos;
            drawOrder = 90;
            LoadContent();
        }

        public override void LoadContent()
        {
            spearTrapTex = Globals.content.Load<Texture2D>("gfx/Objects/SpearTrap");
            animations.LoadNewSpriteSheet(spearTrapTex, 1, 1);

            Initialize();
        }

        private void Initialize()
        {
        }

        public override void Update(Vector2 camera, float speed, List<GameObject> objectList)
        {
            // Only the first Update computes this. The last pillar within 50 px on X wins and
            // gives 0.65 of its Y, so a pillar at Y 400 gives 260. With no pillar in range the
            // threshold is 300.
            if (fireHeight == -1)
            {
                foreach (GameObject g in objectList)
                {
                    if (g.type == ObjectType.Pillar && g.Position.X > position.X - 50 && g.Position.X < position.X + 50)
                    {
                        fireHeight = g.Position.Y * 0.65f;
                    }
                }

                if (fireHeight == -1)
                    fireHeight = 300;
            }

            // The box is a fixed 128x64 whose corner is position minus origin; position (500,100)
            // gives a corner at (468,68).
            collisionBox = new Rectangle((int)(this.position.X - this.origin.X), (int)(this.position.Y - this.origin.Y), 128, 64);

            foreach (GameObject g in objectList)
            {
                if (g.type == ObjectType.Roof && position.X == g.Position.X)
                {
                    // Recomputed every frame, so the trap moves with a roof whose X matches
                    // exactly.
                    position.Y = g.Position.Y + 450;
                }
            }

            if (position.Y > fireHeight && fired == false)
            {
                // The fired flag limits each trap to one spear. That spear's speed is 20 plus the
                // current scroll speed.
                fired = true;
                Globals.audio.PlaySound("poot");
                objectList.Add(new Spear(position, 20 + speed));
            }
            base.Update(camera, speed, objectList);
        }
    }
}
