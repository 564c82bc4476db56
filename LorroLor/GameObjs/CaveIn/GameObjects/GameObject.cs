/*
 * The base class for cave objects. It holds position, rotation, scale, origin, collision box, flip
 * flags, tint, draw order and a destroyed flag. Update and Draw pass the object itself to its
 * AnimationManager, which renders the object from these fields. Subclasses override Update with
 * their own logic and then call the base version, as SpearTrap does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace LorroLor.GameObjs.CaveIn.GameObjects
{
    public class GameObject
    {
        protected AnimationManager animations;
        protected Vector2 position;
        protected float rotation;
        protected float scale;
        protected Vector2 origin;
        protected Rectangle collisionBox;
        protected bool horFlip;
        protected bool vertFlip;

        public Vector2 velocity = Vector2.Zero;

        protected Color tint = Color.White;

        internal Color objectColor = Color.White;

        protected int drawOrder;

        protected bool destroyed;

        public ObjectType type = ObjectType.None;

        public Vector2 Position
        {
            get { return position; }
            set { this.position = value; }
        }

        public float Rotation
        {
            get { return rotation; }
            // The setter takes degrees but stores radians, so the getter returns radians; setting
            // 180 reads back as about 3.14.
            set { this.rotation = MathHelper.ToRadians(value); }
        }

        public float Scale
        {
            get { return scale; }
            set { this.scale = value; }
        }

        public Vector2 Origin
        {
            get { return origin; }
            set { this.origin = value; }
        }

        public Rectangle CollisionBox
        {
            get { return collisionBox; }
            set { this.collisionBox = value; }
        }

        public bool HorFlip
        {
            get { return horFlip; }
            set { this.horFlip = value; }
        }

        public bool VertFlip
        {
            get { return vertFlip; }
            set { this.vertFlip = value; }
        }

        public Color Tint
        {
            get { return tint; }
            set { this.tint = value; }
        }

        public int DrawOrder
        {
            get { return drawOrder; }
            set { this.drawOrder = value; }
        }

        public bool Destroyed
        {
            get { return this.destroyed; }
        }

        protected GameObject()
        {
            // Built in the base constructor, which runs before a subclass constructor, so
            // SpearTrap can load its sprite sheet from its own constructor.
            animations = new AnimationManager();
        }

        public void Destroy()
        {
            // This only raises the flag; the method itself removes the object from no list.
            this.destroyed = true;
        }

        public virtual void LoadContent()
        {
        }

        public virtual void Update(Vector2 camera, float speed, List<GameObject> objectList)
        {
            animations.Update(this);
        }

        public virtual void Draw(Vector2 camera)
        {
            animations.Draw(this, camera);
        }

        /// <summary>
        /// This is a Comparison for sorting, and it orders by descending drawOrder; an object with
        /// 90 sorts ahead of one with 10, and equal values compare as 0.
        /// </summary>
        public static int CoompareByDrawOrder(GameObject obj1, GameObject obj2)
        {
            if (obj1.drawOrder == obj2.drawOrder)
                return 0;
            else if (obj1.drawOrder > obj2.drawOrder)
                return -1;
            else
                return 1;
        }
    }
}
