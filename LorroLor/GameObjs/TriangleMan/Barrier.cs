/*
 * Provides a switchable barrier tile for Triangle Man levels, configured through string-keyed
 * parameters. A normal barrier is toggled by Activate, while a guardian block stays up as long as
 * any active Coin remains. Update recomputes guardian state from the level's objects on each call.
 * GetTile turns the current state, switch type and orientation into a tile-sheet coordinate and
 * also sets the draw alpha.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using TriangleManLevelLib;

namespace LorroLor.GameObjs.TriangleMan
{
    public class Barrier : GameObject
    {
        /// <summary>
        /// true means the barrier is up; it starts true.
        /// </summary>
        bool state;
        int sType;
        int orientation;

        bool guardianBlock;
        List<GameObject> objectsState;

        public Barrier(Vector2 position)
            : base(position)
        {
            state = true;
        }

        public override object GetParam(string param)
        {
            // Unknown keys return null; "SwitchType" returns a boxed int and "State" a boxed bool.
            if (param == "SwitchType")
            {
                return sType;
            }
            if (param == "State")
            {
                return state;
            }
            return null;
        }

        /// <summary>
        /// Keys other than these four are ignored; value must already hold the matching type (int
        /// or bool) or the unboxing cast throws.
        /// </summary>
        public override void SetParam(string param, object value)
        {
            if (param == "SwitchType")
            {
                sType = (int)value;
            }
            if (param == "Orientation")
            {
                orientation = (int)value;
            }
            if (param == "State")
            {
                state = (bool)value;
            }
            if (param == "GuardianBlock")
            {
                guardianBlock = (bool)value;
            }
        }

        public override void Update(Level level, List<GameObject> objects)
        {
            objectsState = objects;
            // Guardian state is rebuilt from scratch: it is false unless at least one Coin reports
            // Active true, so collecting the last active coin opens the barrier on that Update.
            // Each Coin must return a bool for "Active".
            if (guardianBlock)
            {
                //Determine state.
                state = false;
                foreach (GameObject active in objects)
                {
                    if (active.GetType() == typeof(Coin))
                    {
                        if ((bool)active.GetParam("Active"))
                        {
                            state = true;
                        }
                    }
                }
            }
        }

        public override void Activate(object param)
        {
            // Guardian blocks ignore activation; their state comes only from Update.
            if (!guardianBlock)
            {
                state = !state;
            }
        }

        public override Vector2 GetTile()
        {
            if (guardianBlock)
            {
                if (state)
                {
                    return new Vector2(3, 5);
                }
                // An open guardian block returns Vector2.Zero.
                return Vector2.Zero;
            }
            else
            {
                if (!state)
                {
                    // While down, alpha pulses with sin(time*20): 0.2 plus up to ±0.1, so it stays
                    // between 0.1 and 0.3.
                    alpha = 0.2f + (float)System.Math.Sin(Globals.time.time * 20f) * 0.1f;
                }
                else
                {
                    alpha = 1;
                }
                // Switch types sit two columns apart: orientation 0 starts at column 3 and
                // orientation 1 at column 7. For example, sType 1 gives (5,0) or (9,0); any other
                // orientation falls through to Vector2.Zero.
                if (orientation == 0)
                {
                    return new Vector2(3 + sType * 2, 0);
                }
                else if (orientation == 1)
                {
                    return new Vector2(7 + sType * 2, 0);
                }
            }
            return Vector2.Zero;
        }

    }
}
