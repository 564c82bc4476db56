/*
 * A tile object whose only setting is an integer Type, read and written through GetParam and
 * SetParam under that name. GetTile returns column Type in row 1.
 */
using System;

using Microsoft.Xna.Framework;

namespace LorroLor.GameObjs.TriangleMan
{
    public class Spikes : GameObject
    {
        private int type;

        public Spikes(Vector2 position)
            : base(position)
        {

        }

        public override object GetParam(string param)
        {
            if (param == "Type")
            {
                return type;
            }

            return null;
        }

        public override void SetParam(String param, Object value)
        {
            if (param == "Type")
            {
                // Unboxes directly, so value must be a boxed int or the cast throws.
                type = (int)value;
            }

        }

        public override Vector2 GetTile()
        {
            return new Vector2(type, 1);
        }
    }
}
