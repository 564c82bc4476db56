/*
 * Models one platform as a leaf, a plain cloud, a fading cloud or an electric cloud, with the kind
 * chosen by PlatformType in the constructor. The constructor picks the texture, tint and starting
 * alpha. Update advances the fade and zap timers that PlayerLandedOn switches on. Draw places the
 * sprite at realPosition, which makes clouds bob and raises leaves, and shifts it up by the
 * caller's offset. The public Position does not move with the bobbing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace LorroLor.GameObjs.HighHopes
{
    class Platform
    {
        Texture2D platformTex;
        Color platformCol = Color.White;
        Texture2D lightning;
        Vector2 position;
        /// <summary>
        /// This is the sprite pivot. Leaves shift it by 110 together with the stored position, so
        /// the sway rotation in Draw turns about a point 110 px from the default one.
        /// </summary>
        Vector2 origin = new Vector2(128, 20);

        PlatformType type;
        FacingDirection direction;

        float rot = 0;
        /// <summary>
        /// The phase is random in [0, 2π), so platforms created together do not bob or sway in
        /// unison.
        /// </summary>
        float phaseOffset;

        float faintAlpha = 1;
        bool fainting = false;

        bool landable = true;

        bool electrifying = false;
        float electTimer = 0;

        /// <summary>
        /// For leaves this undoes the 110 px shift the constructor applied, which gives back the
        /// pos originally passed in.
        /// </summary>
        public Vector2 Position { 
            get {
                if (type == PlatformType.Leaf)
                {
                    if (direction == FacingDirection.Left)
                        return position - Vector2.UnitX * 110;

                    return position + Vector2.UnitX * 110;
                }
                return position;
            } 
        }
        public bool CanLandOn { get { return landable; } }

        private Vector2 realPosition
        {
            get
            {
                if (type == PlatformType.Leaf)
                {
                    return (position - Vector2.UnitY * 50);
                }

                // Clouds bob ±5 px vertically at 3 rad/s and ±8 px horizontally at 1.9 rad/s, and
                // sit 12 px above position.
                return position + Vector2.UnitY * (float)Math.Sin(Globals.time.time * 3 + phaseOffset) * 5 +
                    Vector2.UnitX * (float)Math.Cos(Globals.time.time * 1.9f + phaseOffset) * 8 - Vector2.UnitY * 12;
                
            }
        }

        public Platform(PlatformType ptype, FacingDirection dir, Vector2 pos) 
        {
            type = ptype;
            direction = dir;
            phaseOffset = (float)(Globals.random.NextDouble() * Math.PI * 2);

            if (type == PlatformType.Leaf)
            {
                platformTex = Globals.content.Load<Texture2D>("Images/leaf");
                if (dir == FacingDirection.Left)
                {
                    pos.X += 110;
                    origin.X += 110;
                }
                    
                else
                {
                    pos.X -= 110;
                    origin.X -= 110;
                }
                    
            }
            else
            {
                // NextDouble() * 3 + 1 lies in [1, 4), so the cast picks basic1, basic2 or basic3.
                string cloudstring = "Images/Clouds/basic" + ((int)(Globals.random.NextDouble() * 3 + 1));
                platformTex = Globals.content.Load<Texture2D>(cloudstring);

                if (type == PlatformType.FaintCloud)
                {
                    faintAlpha = 0.5f;
                }
                else if (type == PlatformType.ZapCloud)
                {
                    platformCol = Color.Yellow;
                }
            }

            position = pos;

            lightning = Globals.content.Load<Texture2D>("Images/Clouds/lightning");
        }

        public void Update()
        {
            // A fading cloud loses 1 alpha per second. From 0.5 it drops below 0.2 after about 0.3
            // s, and from then on CanLandOn stays false.
            if (fainting)
            {
                faintAlpha -= Globals.time.elapsed;
                faintAlpha = MathHelper.Clamp(faintAlpha, 0, 1);
                if (faintAlpha < 0.2f)
                {
                    landable = false;
                }
            }
            if (electrifying)
            {
                // A zap runs about 0.67 s, at 1.5 per second until the timer passes 1. The timer
                // then returns to 0 and the lightning stops drawing.
                electTimer += 1.5f*Globals.time.elapsed;
                if (electTimer > 1.0f)
                {
                    electTimer = 0;
                    electrifying = false;
                }
            }
        }

        public void Draw(int offset)
        {

            if (type == PlatformType.Leaf)
            {
                
                // Leaves sway by a sum of four waves. After halving, the angle never exceeds 0.017
                // rad.
                rot = (float)(Math.Sin(Globals.time.time * 6.1f + phaseOffset) * 0.01f + Math.Cos(Globals.time.time * 5.2f + phaseOffset) * 0.008f + 
                    Math.Sin(Globals.time.time + phaseOffset) * 0.009f + Math.Cos(Globals.time.time * 17.05f + phaseOffset) * 0.007f);
                rot *= 0.5f;
            }

            Globals.spriteBatch.Draw(platformTex, realPosition - Vector2.UnitY * offset, null, platformCol * faintAlpha, rot, origin, 1, 
                (direction == FacingDirection.Left ? SpriteEffects.FlipHorizontally : SpriteEffects.None), 0);

            if (electTimer > 0)
            {
                // The lightning sheet holds 512 px frames side by side, and electTimer * 3 steps
                // through frames 0, 1 and 2 during a zap.
                Globals.spriteBatch.Draw(lightning, realPosition - Vector2.UnitY * offset, new Rectangle((int)(electTimer*3)*512, 0, 512, 512), Color.White, 0, new Vector2(256, 256),
                1, 0, 0);
            }
        }

        public void PlayerLandedOn(Player player)
        {
            if (type == PlatformType.FaintCloud)
            {
                fainting = true;
            }
            else if (type == PlatformType.ZapCloud)
            {
                electrifying = true;
                // Landing starts a zap if none is running. It stuns only if the running zap's
                // timer is already above 0.66, about 0.44 s in, roughly when its third lightning
                // frame shows. A landing on an idle cloud therefore never stuns.
                if (electTimer > 0.66f)
                {
                    player.Stun(0.25f);
                }
            }
            
        }
    }
}
