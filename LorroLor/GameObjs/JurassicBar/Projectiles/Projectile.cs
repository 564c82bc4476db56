/*
 * Models a thrown object that arcs toward a target and hurts players where it lands. Its ground
 * position moves at a constant horizontal speed while a separate height rises and falls under
 * gravity. A hit box is tested against the level's players only on landing, after which the
 * projectile destroys itself.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LorroLor.GameObjs.JurassicBar.Projectiles
{
    public class Projectile : GameObject
    {
        protected const float GRAVITY = 0.2f;

        #region Declarations

        protected Texture2D projectileSheet;

        protected float distance;

        /// <summary>
        /// X is horizontal units per update; Y is the change in height per update, negative while
        /// rising.
        /// </summary>
        protected Vector2 velocity;

        //for collision
        protected Level level;

        public Vector2 collisionDimensions;
        protected Rectangle collisionBox;
        public Rectangle CollisionBox
        {
            get { return collisionBox; }
        }

        #endregion Declarations

        #region Initialization

        public Projectile(FacingDirection facing, Vector2 thrower, Vector2 target, Level lvl)
        {
            position = thrower;
            height = 2;

            // The horizontal speed is distance / 100 per update, so the flight length scales with
            // the target distance.
            distance = Vector2.Distance(thrower, target);

            if (facing == FacingDirection.Right)
                velocity = new Vector2(-distance / 100, -10f);
            else
                velocity = new Vector2((distance / 100), -10f);

            //load collision
            level = lvl;
            // LoadContent runs here because the collision size and the origin both read the frame
            // size it sets up.
            LoadContent();
            collisionDimensions = new Vector2(animations.frameSize.X * 0.7f, 10f);

            //set origin
            origin = new Vector2(animations.frameSize.X / 2, animations.frameSize.Y / 2);
        }

        public override void LoadContent()
        {
            projectileSheet = Globals.content.Load<Texture2D>("Images\\Cavemen\\Projectiles\\Projectiles");
            animations.AddSpriteSheet("projectiles", projectileSheet, 1, 10);
            animations.activeSpriteSheet = "projectiles";
            animations.row = 0;

            // Picks one of ten frames at random for the thrown item's look.
            animations.frame = Globals.random.Next(10);
        }

        #endregion Initialization

        #region Update & Draw

        public override void Update()
        {

            //velocity calc
            position.X += velocity.X;
            // Height starts at 2 and gains 10 on the first update; after n updates it is 2 + 10n -
            // 0.1n(n - 1), which first drops below -10 at n = 103, so the projectile lands about
            // 1.03 times the target distance away.
            height -= velocity.Y;
            velocity.Y += GRAVITY;

            // Spin reuses the gravity constant as 0.2 radians per update.
            rotation += GRAVITY;

            // A 20 by 40 box around X, raised by the current height.
            collisionBox = new Rectangle((int)position.X - 10, (int)position.Y - (int)height + 40, 20, 40);

            #region Hurt
            // Each overlapping player takes 0.1 at landing, and the projectile is destroyed
            // whether it hit or not.
            if (height < -10)
            {
                foreach (Player p in level.players)
                {
                    if (collisionBox.Intersects(p.CollisionBox))
                    {
                        p.Hurt(0.1f);
                    }
                }

                Destroy();
            }
            #endregion Hurt

        }

        public override void Draw(Camera camera)
        {
            base.Draw(camera);
        }

        #endregion Update & Draw
    }
}
