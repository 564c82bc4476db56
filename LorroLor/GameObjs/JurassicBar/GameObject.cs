/*
 * Base class for the Jurassic bar game's objects. It holds position, rotation, height, scale,
 * tint, facing and an AnimationManager, and it derives a bounding box from the current frame size
 * and origin. UpdateBase runs PausedUpdate first, then calls the subclass's Update only when the
 * global clock is not paused. Draw skips invisible objects and draws blinking ones only on
 * alternate time slices. Objects sort by drawOrder through CompareTo, and IsCollidingWith offers
 * several collision tests that share a cheap distance rejection.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LorroLor.Screens.JurassicBar;

namespace LorroLor.GameObjs.JurassicBar
{
    public abstract class GameObject : IComparable<GameObject>
    {
        public Vector2 position;
        public float rotation;
        public float height;
        public Vector2 origin;
        public FacingDirection direction;
        public Texture2D shadow;
        public bool upsideDown;

        public float scale = 1f;

        /// <summary>
        /// Only Destroy sets this, and nothing in this class clears it again; outside code reads it
        /// through destroyed.
        /// </summary>
        private bool _destroyed;

        // Blinking related Stuff 
        protected VisibilityState visibility;
        /// <summary>
        /// Blinking switches every 1/blinkFrequency seconds: at 6, times 0 to about 0.166 s draw,
        /// times from 0.167 to 0.333 s hide, and the pattern repeats.
        /// </summary>
        protected float blinkFrequency = 6;

        // Game logic related stuff 
        
        public int drawOrder;
        protected AnimationManager animations;

        public GameScreen parent;

        public bool destroyed
        {
            get { return _destroyed; }
        }

        private float depth;

        public abstract void Update();

        public Color Tint
        {
            get { return tint; }
        }

        protected Color tint = Color.White;

        public Rectangle boundingBox
        {
            get
            {
                Vector2 size = animations.frameSize;
                // The top-left corner is position minus origin, and the size is the frame size
                // truncated to int; e.g. position (100,50), origin (16,32) and a 32x64 frame give
                // the rectangle (84,18,32,64).
                Rectangle result = new Rectangle((int)(position.X - origin.X), (int)(position.Y - origin.Y), (int)size.X, (int)size.Y);
                return result;
            }
        }

        public float Depth
        {
            get { return depth; }
            // Values outside 0..1 are clamped, so later nudges to Depth can never push it out of
            // that range.
            set { depth = MathHelper.Clamp(value, 0f, 1f); }
        }

        public GameObject()
        {
            animations = new AnimationManager();
            // Each new object loads the shadow texture through the shared content manager.
            shadow = Globals.content.Load<Texture2D>("Images/Shadow");
        }

        public virtual void LoadContent()
        {
        }

        public void UpdateBase()
        {
            // PausedUpdate runs every call, even while paused, and always before Update.
            PausedUpdate();
            if (!Globals.time.paused)
            {
                Update();
            }
        }

        public void Destroy()
        {
            _destroyed = true;
        }

        public virtual void Draw(Camera camera)
        {
            if (visibility == VisibilityState.Invisible)
                return;

            // Blinking uses the global time, so every blinking object shows and hides on the same
            // beat.
            if (visibility == VisibilityState.Visible || (visibility == VisibilityState.Blinking &&
                (int)(Globals.time.time * blinkFrequency) % 2 == 0))
            {
                animations.Draw(this, camera, height);
            }
        }

        public virtual void PausedUpdate()
        {
        }

        public int CompareTo(GameObject other)
        {
            return (this.drawOrder.CompareTo(other.drawOrder));
        }


        protected bool IsCollidingWith(CollisionType collisionType, GameObject otherObject)
        {
            Rectangle thisRectangle = this.boundingBox;
            // Inflate with a negative amount shrinks each side by 15% of the size, so a 100-wide
            // box becomes 70 wide; only SeventyPercentBox uses these shrunk boxes.
            thisRectangle.Inflate((int)(this.boundingBox.Width * -.15f), (int)(this.boundingBox.Height * -.15f));

            Rectangle otherRectangle = otherObject.boundingBox;
            otherRectangle.Inflate((int)(otherObject.boundingBox.Width * -.15f), (int)(otherObject.boundingBox.Height * -.15f));


            float distance = (this.position - otherObject.position).Length();
            float thisBig = (float)Math.Max(this.boundingBox.Width, this.boundingBox.Height);
            float thisSmall = (float)Math.Min(this.boundingBox.Width, this.boundingBox.Height);
            float otherBig = (float)Math.Max(otherObject.boundingBox.Width, otherObject.boundingBox.Height);
            float otherSmall = (float)Math.Min(otherObject.boundingBox.Width, otherObject.boundingBox.Height);

            // Early rejection: if the positions are farther apart than the two larger sides added
            // together, no collision type reports a hit.
            if (distance > thisBig + otherBig)
                return false;
            if (collisionType == CollisionType.BoundingCircle)
                return true;

            // Each object's radius is the mean of its two sides; e.g. 40x20 and 30x30 boxes
            // collide within 30 + 30 = 60 units.
            if (collisionType == CollisionType.Circle)
                return (distance <= (thisBig + thisSmall) / 2 + (otherBig + otherSmall) / 2);

            // If the rectangle's total size dont intersect, dont do anything.
            if (this.boundingBox.Intersects(otherObject.boundingBox) == false)
                return false;

            // BoundingBox succeeds as soon as the full, unshrunk boxes overlap.
            if (collisionType == CollisionType.BoundingBox)
                return true;

            // If the shrunk boxes miss, SeventyPercentBox does not return false here; it falls
            // through to the distance test below.
            if (thisRectangle.Intersects(otherRectangle) && collisionType == CollisionType.SeventyPercentBox)
                return true;

            // Any other type, or a SeventyPercentBox that missed above, counts as a hit when the
            // distance is within the sum of both smaller sides.
            if (distance <= (thisSmall + otherSmall))
                return true;

            return false;
        }
    }
}
