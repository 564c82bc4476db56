/*
 * Moves a thrown spear under light gravity until it hits a pillar or is stuck in a player. Each
 * Update rebuilds its collision box, halts it against any intersecting pillar, then moves it and
 * turns the sprite along its flight direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


using LorroLor.Screens.CaveIn;

namespace LorroLor.GameObjs.CaveIn.GameObjects
{
    public class Spear : GameObject
    {
        private Texture2D spearTex;
        public bool touchingPillar = false;
        public Vector2 stuckPos;
        public int stuckInPlayer = -1;
        public Spear(Vector2 pos, float vel)
        {
            this.type = ObjectType.Spear;
            origin = new Vector2(100, 25);
            position.X = pos.X + 100; // These values make the arrow go out from the cavemen
            position.Y = pos.Y;
            // Vertical speed starts at 0, so the spear leaves level and gravity bends it downward.
            velocity.X = vel;

            drawOrder = 300;
            
            LoadContent();
        }
        
        public override void LoadContent()
        {
            spearTex = Globals.content.Load<Texture2D>("gfx/Objects/Spear");

            animations.LoadNewSpriteSheet(spearTex, 1, 1);

            Initialize();
        }

        private void Initialize()
        {
        }
        
        public override void Update(Vector2 camera, float speed, List<GameObject> objectList)
        {
            // Cleared every update, so the flag reports only pillars touched during this update.
            touchingPillar = false;
            collisionBox = new Rectangle((int)position.X, (int)(position.Y - origin.Y), 28, 16);
            foreach (GameObject o in objectList)
            {
                if (o.type == ObjectType.Pillar)
                {
                    if (collisionBox.Intersects(o.CollisionBox))
                    {
                        touchingPillar = true;
                        velocity = Vector2.Zero;
                    }
                }
            }
            // -1 means not stuck in any player. A spear touching a pillar or stuck in a player
            // does not move.
            if (!touchingPillar && this.stuckInPlayer == -1)
            {
                velocity.Y += 0.2f * Globals.time.elapsed * 60; // Gravity
                position += velocity * Globals.time.elapsed * 60; // Part of the procsess of moving the arrow
            }
            // The test uses the sum of the components, not the speed. A stopped spear, or one with
            // velocity (4, -4), keeps its last angle.
            if (this.velocity.X + this.velocity.Y > 5f || this.velocity.X + this.velocity.Y < -5f)
                this.rotation = (float)Math.Atan2(this.velocity.Y, this.velocity.X);
            base.Update(camera, speed, objectList);
        }
    }
}
