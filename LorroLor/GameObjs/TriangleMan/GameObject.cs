/*
 * Base class for Triangle Man objects drawn from a 16-pixel tile sheet. A subclass supplies its
 * sprite's tile coordinates and may override size, rotation and the empty Update, Activate,
 * parameter and reset hooks. Draw renders the sprite at the object's position. flipped, alpha and
 * offset let subclasses mirror, fade or shift the sprite without changing position.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TriangleManLevelLib;

namespace LorroLor.GameObjs.TriangleMan
{
    public abstract class GameObject
    {
        protected Vector2 position;
        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }
        public GameObject(Vector2 pos)
        {
            this.position = pos;
            flipped = false;
            alpha = 1;
            zPosition = 0;
        }

        public abstract Vector2 GetTile();
        public virtual Vector2 GetSize()
        {
            return new Vector2(16, 16);
        }

        public virtual void Update(Level level, List<GameObject> objects)
        {
        }

        public virtual void Activate(object param)
        {
        }

        public virtual void SetParam(string param, object value)
        {
        }

        public virtual object GetParam(string param)
        {
            return null;
        }

        public virtual void ResetState()
        {
        }

        protected bool flipped;
        protected float alpha;

        public virtual float GetRotation()
        {
            return 0;
        }

        protected Vector2 offset;

        public int zPosition;

        public void Draw()
        {
            Vector2 tile = GetTile();
            Vector2 realPos = position + offset;
            // The position is truncated to whole pixels, then moved by 8 because the origin is the
            // sprite's centre (8,8); e.g. (32.7,16.2) draws centred at (40,24), covering 32..48 by
            // 16..32.
            realPos.X = (int)realPos.X + 8;
            realPos.Y = (int)realPos.Y + 8;
            Vector2 size = GetSize();

            // The source rectangle starts at tile × 16, e.g. tile (1,5) reads from (16,80) at the
            // size GetSize returns. The sheet is requested from the content manager on every draw.
            Globals.spriteBatch.Draw(Globals.content.Load<Texture2D>("Images/Tiles"), realPos,
                new Rectangle((int)tile.X * 16, (int)tile.Y * 16, (int)size.X, (int)size.Y), Color.White * alpha, this.GetRotation(), new Vector2(16, 16) / 2, 1f,
                flipped ? SpriteEffects.FlipHorizontally : 0, 0);
        }
    }
}
