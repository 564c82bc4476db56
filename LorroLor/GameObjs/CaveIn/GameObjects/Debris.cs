/*
 * Spawns a short-lived piece of falling debris. The constructor gives it a random burst of speed,
 * draw order and spin direction, then loads its texture and fixes it on one random frame. Each
 * Update applies gravity, moves it, spins it, and destroys it once it drops below Y = 2000.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using LorroLor;

namespace LorroLor.GameObjs.CaveIn.GameObjects
{
    public class Debris : GameObject
    {
        private Texture2D debrisTex;
        private bool spinLeft = true;
        public Debris(Vector2 pos, float yVel)
        {
            type = ObjectType.None;
            origin = new Vector2(16,16);
            position = pos;
            // Next(8) yields 0..7, so X speed is -4..3 and Y speed is -8..-1, which means every
            // piece starts moving upward.
            velocity.X = Globals.random.Next(8) - 4;
            velocity.Y = Globals.random.Next(8) - 8;
            drawOrder = Globals.random.Next(300);
            if (Globals.random.Next(2) == 0)
                spinLeft = false;
            LoadContent();
        }

        public override void LoadContent()
        {
            debrisTex = Globals.content.Load<Texture2D>("gfx/Objects/Debris");
            Initialize();
        }

        private void Initialize()
        {
            animations.LoadNewSpriteSheet(debrisTex, 1, 3);
            // The same random frame is used as both draw bounds, so the piece shows one still
            // image rather than animating.
            int rndFrame = Globals.random.Next(3);
            animations.SetDrawFrames(rndFrame, rndFrame);
        }

        public override void Update(Vector2 camera, float speed, List<GameObject> objectList)
        {
            velocity.Y += 0.5f * Globals.time.elapsed * 60; // Gravity
            position += velocity * Globals.time.elapsed * 60; // Part of the procsess of moving the debris
            if (position.Y > 2000)
                Destroy();
            // Spin follows vertical speed, so it stops at the top of the arc and reverses as the
            // piece starts falling.
            rotation += spinLeft ? velocity.Y / 8: -(velocity.Y/8);

            base.Update(camera, speed, objectList);
        }
    }
}
