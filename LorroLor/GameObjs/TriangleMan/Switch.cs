/*
 * A toggle switch that flips every Barrier sharing its switch type and shows an on or off tile.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

using TriangleManLevelLib;

namespace LorroLor.GameObjs.TriangleMan
{
    public class Switch : GameObject
    {
        private bool state;
        private int sType;

        /// <summary>
        /// Only Update assigns this, so Activate needs at least one Update call first.
        /// </summary>
        private List<GameObject> objectsState;

        public Switch(Vector2 position) : base(position)
        {
        }

        public override void ResetState()
        {
            // An on switch is toggled back off with param true, which skips the sound but still
            // flips its barriers back.
            if (state)
            {
                Activate(true);
            }

            base.ResetState();
        }

        public override void SetParam(string param, object value)
        {
            // The parameter name is ignored; any value set becomes the switch type.
            sType = (int)value;
        }

        public override void Update(Level level, List<GameObject> objects)
        {
            objectsState = objects;
        }

        public override void Activate(object param)
        {
            if (param == null || (bool)param == false)
            {
                Globals.audio.PlaySound("switch");
            }

            state = !state;
            foreach (GameObject gameObject in objectsState)
            {
                // This is an exact type match, so subclasses of Barrier are not toggled.
                if (gameObject.GetType() == typeof(Barrier))
                {
                    if ((int)gameObject.GetParam("SwitchType") == sType)
                    {
                        gameObject.Activate(null);
                    }
                }
            }
        }

        public override Vector2 GetTile()
        {
            if (state)
            {
                // Each switch type owns two tile columns; type 1 uses column 4 when off and 5 when
                // on.
                return new Vector2(3 + sType * 2, 2);
            }
            else
            {
                return new Vector2(2 + sType * 2, 2);
            }
        }
    }
}
