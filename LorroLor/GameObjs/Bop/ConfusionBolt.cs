/*
 * A projectile that charges beside a character and then flies straight, confusing the character it
 * touches. While velocity is zero, each Update re-anchors it beside the pos passed in and grows
 * its scale. Once startVelocity is called, it moves 3 px and spins on every update. It only raises
 * destroy when it leaves the -50..350 band or hits, leaving removal to whoever holds it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LorroLor.GameObjs.Bop
{
    class ConfusionBolt
    {
        Texture2D spritesheet;
        int boltWidth = 32;
        float frame;
        Vector2 position;
        float velocity;

        float boltSize;
        float rotation;
        Vector2 origin = new Vector2(16);
        public bool destroy;

        public ConfusionBolt()
        {
            spritesheet = Globals.content.Load<Texture2D>("Images/ConfusionBolt");
        }

        public void startVelocity(bool facingRight)
        {
            if (facingRight)
            {
                // facingRight sends it toward smaller X, matching Character.Move, which sets
                // facingRight on leftward input.
                velocity = -3;
            }
            else
            {
                velocity = 3;
            }
        }

        public void Update(GameObjs.Bop.Character other, Vector2 pos, bool facingRight)
        {
            // Advances the animation at 5 frames per second and wraps back to column 0 once it
            // reaches 3.
            if (frame >= 3)
            {
                frame = 0;
            }
            else
            {
                frame += (Globals.time.elapsed * 5);
            }

            // Zero velocity means not yet launched. Neither the 0.02 growth per update nor the 3
            // px step is scaled by elapsed time.
            if (velocity == 0)
            {
                position.X = pos.X;
                position.Y = pos.Y - 16;
                if (!facingRight)
                {
                    position.X += 48;
                }
                else
                {
                    position.X += 16;
                }
                boltSize += .02f;
            }
            else
            {
                rotation += 0.05f;
                if (rotation > 3)
                {
                    rotation = 0;
                }

                position.X += velocity;
            }
            if (position.X < -50 || position.X > 350)
            {
                destroy = true;
            }
            // The hit box is the other's drawn rectangle: x from Position.X to Position.X +
            // charWidth, and y from Position.Y - charHeight down to its feet.
            if (position.X > other.Position.X && position.X < other.Position.X + other.charWidth && position.Y > other.Position.Y - other.charHeight &&
                position.Y < other.Position.Y)
            {
                // Humans stay confused for 2 s and AI characters for 3 s, counted down in
                // Character.Update.
                other.confused = true;
                if (!other.isAI)
                    other.confusionTimer = 2;
                else
                    other.confusionTimer = 3;
                destroy = true;
            }
        }

        public void Draw()
        {
            Vector2 drawPosition = position - new Vector2(boltWidth / 2);
            Rectangle src = new Rectangle(32 * (int)frame, 0, 32, 32);
            // The 16 px origin makes rotation and scaling pivot on the centre of the 32 px cell.
            Globals.spriteBatch.Draw(spritesheet, drawPosition, src, Color.White,
                rotation, origin, boltSize, SpriteEffects.None, 0);
        }
    }
}
