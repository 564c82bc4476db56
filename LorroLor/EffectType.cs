/*
 * Enumerates an effect choice: None plus two basic shader effects.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LorroLor
{
    public enum EffectType
    {
        None,
        BasicShaders_Ripple,
        BasicShaders_Desaturate,
    }
}
