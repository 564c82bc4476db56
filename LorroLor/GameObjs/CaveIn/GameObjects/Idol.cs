/*
 * Sprite object for the idol. It loads a three-frame sheet, and once its public falling flag is
 * set from outside the class, each Update adds gravity to its vertical velocity and moves it
 * before the base update runs.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LorroLor.GameObjs.CaveIn.GameObjects
{
    public class Idol : GameObject
    {
        private Texture2D idolTex;
        public bool falling;

        public Idol(Vector2 pos)
        {
            type = ObjectType.Idol;
            origin = Vector2.Zero;

            position = pos;
            animations.FrameRate = 10;
            drawOrder = 1000;
            LoadContent();
        }

        public override void LoadContent()
        {
            idolTex = Globals.content.Load<Texture2D>("gfx/Objects/Idol");
            Initialize();
        }

        private void Initialize()
        {
            animations.LoadNewSpriteSheet(idolTex, 1, 3);
            animations.SetDrawFrames(0, 2);
        }

        public override void Update(Vector2 camera, float speed, List<GameObject> objectList)
        {
            if (falling)
            {
                // Speeds are per 1/60 s frame, scaled by elapsed time. At 60 fps velocity grows by
                // 0.3 each frame, and position then moves by the new velocity.
                velocity.Y += 0.3f * Globals.time.elapsed * 60;
                position.Y += velocity.Y * Globals.time.elapsed * 60;
            }
            base.Update(camera, speed, objectList);
        }
    }
}
