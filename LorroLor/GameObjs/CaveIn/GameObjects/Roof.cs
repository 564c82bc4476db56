/*
 * Handles cave roof slabs that fall and the rocks they drop. A Roof starts falling once the camera
 * scrolls within a speed-scaled distance of it. It speeds up downward each frame, and when it
 * touches a Pillar it snaps onto it, shakes the screen and plays a crash. A broken Roof adds a
 * Rock to the shared object list at its own X. That Rock starts falling only when it finds a
 * falling Roof with exactly the same X. A Rock that hits a Pillar spawns five Debris pieces, plays
 * sounds and destroys itself.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using LorroLor;

namespace LorroLor.GameObjs.CaveIn.GameObjects
{
    public class Roof : GameObject
    {
        Texture2D roofTex;
        /// <summary>
        /// Set once by the constructor, this picks the texture, the collision box height, the
        /// origin and the offset at which the slab settles on a pillar.
        /// </summary>
        bool broken;
        /// <summary>
        /// Set on the first frame of pillar contact so the quake and crash fire once; any later
        /// fall step clears it again.
        /// </summary>
        public bool landed;
        public bool falling;
        /// <summary>
        /// The constructor's falls argument overwrites this; when it is false the camera trigger
        /// never starts a fall.
        /// </summary>
        public bool canFall = true;
        /// <summary>
        /// Suppresses only the landing crash sound; the screen shake still happens.
        /// </summary>
        public bool silent;

        /// <summary>
        /// Needs the live object list, because a broken roof adds its Rock to it during
        /// construction.
        /// </summary>
        public Roof(Vector2 pos, bool isBroken, bool falls, List<GameObject> objList)
        {
            type = ObjectType.Roof;
            position = pos;
            canFall = falls;
            broken = isBroken;
            drawOrder = 100;
            if (broken == true)
            {
                origin = new Vector2(96, 0);
                // With origin.Y at -65, the broken slab's collision box sits 65 pixels lower than
                // an intact roof's at the same position, since the box top is position.Y -
                // origin.Y.
                origin.Y -= 65;
                // The Rock takes this roof's exact X, which is how Rock.Update pairs itself with
                // this roof; Y -48 puts it above world Y 0.
                objList.Add(new Rock(new Vector2(position.X, -48)));
            }
            else
            {
                origin = new Vector2(96, 0);
            }
            Initialize(objList);
        }

        private void Initialize(List<GameObject> objList)
        {
            if (broken == true)
            {
                roofTex = Globals.content.Load<Texture2D>("gfx/Objects/BrokenRoof");
            }
            else
            {
                roofTex = Globals.content.Load<Texture2D>("gfx/Objects/Roof");
            }

            animations.LoadNewSpriteSheet(roofTex, 1, 1);
        }

        public override void Update(Vector2 camera, float speed, List<GameObject> objectList)
        {
            bool floored = false;
            if (broken == true)
            {
                // The box is rebuilt every frame from the current position so it follows the fall;
                // it is 352 pixels tall for a broken slab and 480 for an intact one.
                collisionBox = new Rectangle((int)(position.X - origin.X), (int)(position.Y - origin.Y), 192, 352);
            }
            else
            {
                collisionBox = new Rectangle((int)(position.X - origin.X), (int)(position.Y - origin.Y), 192, 480);
            }

            // (100 / 2) is integer math and gives 50 * speed. With speed 4 the fall starts once
            // the roof is less than 200 pixels right of the camera, and only after camera.X passes
            // 300. Nothing clears falling, so a started fall stays on.
            if (position.X - camera.X < (100 / 2) * speed && canFall == true && camera.X > 300)
            {
                falling = true;
            }

            foreach (GameObject obj in objectList)
            {
                if (obj.type == ObjectType.Pillar)
                {
                    if (obj.CollisionBox.Intersects(collisionBox))
                    {
                        // Landing effects run only while not yet landed, but floored is set on
                        // every overlapping frame so the fall step below stays off.
                        if (!landed)
                        {
                            Earthquake.quakeLevel = 4.0f;
                            if (!silent)
                            {
                                Globals.audio.PlaySound("crash");
                            }
                            if (broken == true)
                            {
                                // Snapping to a fixed height above the pillar removes any
                                // overshoot from the last fall step; the offset differs for broken
                                // and intact slabs.
                                position.Y = obj.Position.Y - 430;
                            }
                            else
                            {
                                position.Y = obj.Position.Y - 495;
                            }
                            landed = true;
                        }
                        floored = true;
                    }
                }
            }

            // Gravity is scaled by elapsed * 60, which is 1 at 60 fps, so velocity grows by 0.3
            // pixels per frame each frame. Y 2000 caps how far an unsupported roof drops.
            if (falling == true && position.Y < 2000 && !floored)
            {
                velocity.Y += 0.3f * Globals.time.elapsed * 60;
                landed = false;
                position.Y += velocity.Y * Globals.time.elapsed * 60;
            }

            base.Update(camera, speed, objectList);
        }
    }

    // A tiny little rock
    public class Rock : GameObject
    {
        Texture2D rockTex;
        public bool falling;
        private bool landed;

        public Rock(Vector2 pos)
        {
            type = ObjectType.Rock;
            origin = new Vector2(96, 0);
            position = pos;
            drawOrder = 50;
            LoadContent();
        }

        public override void LoadContent()
        {
            rockTex = Globals.content.Load<Texture2D>("gfx/Objects/rock");
            Initialize();
        }

        private void Initialize()
        {
            animations.LoadNewSpriteSheet(rockTex, 1, 1);
        }

        public override void Update(Vector2 camera, float speed, List<GameObject> objectList)
        {
            bool floored = false;
            // The box is 192 by 128 with the same 96 pixel X origin as Roof, so a rock spans the
            // same horizontal range as its roof.
            collisionBox = new Rectangle((int)(position.X - origin.X), (int)(position.Y - origin.Y), 192, 128);
            if (falling == false)
            {
                foreach (GameObject obj in objectList)
                {
                    // Pairing relies on exact float equality of X, which the Roof constructor
                    // provides by passing its own X. The type tag check makes the cast to Roof
                    // below valid.
                    if (obj.type == ObjectType.Roof && obj.Position.X == position.X)
                    {
                        if ((obj as Roof).falling)
                        {
                            // The crack sound plays only on the tick falling turns true; after
                            // that, the outer check skips this whole loop.
                            if (!falling)
                            {
                                Globals.audio.PlaySound("crack");
                            }
                            falling = true;
                        }
                    }
                }
            }

            foreach (GameObject obj in objectList)
            {
                if (obj.type == ObjectType.Pillar)
                {
                    if (obj.CollisionBox.Intersects(collisionBox))
                    {
                        if (!landed)
                        {
                            // The rock's shake is half the roof's landing shake.
                            Earthquake.quakeLevel = 2.0f;
                            landed = true;
                        }
                        floored = true;
                    }
                }
            }

            // Unlike Roof, this fall step does not check floored, but a floored rock is destroyed
            // later in the same tick.
            if (falling == true && position.Y < 2000)
            {
                velocity.Y += 0.4f * Globals.time.elapsed * 60;
                landed = false;
                position.Y += velocity.Y * Globals.time.elapsed * 60;
            }

            if (floored)
            {
                // Five debris pieces spread at -50, -25, 0, +25 and +50 pixels around the rock,
                // and each one inherits its downward speed.
                objectList.Add(new Debris(new Vector2(position.X - 50, position.Y), velocity.Y));
                objectList.Add(new Debris(new Vector2(position.X, position.Y), velocity.Y));
                objectList.Add(new Debris(new Vector2(position.X + 50, position.Y), velocity.Y));
                objectList.Add(new Debris(new Vector2(position.X - 25, position.Y), velocity.Y));
                objectList.Add(new Debris(new Vector2(position.X + 25, position.Y), velocity.Y));

                Globals.audio.PlaySound("crash");
                Globals.audio.PlaySound("sand");
                Destroy();
            }

            base.Update(camera, speed, objectList);
        }
    }
}
