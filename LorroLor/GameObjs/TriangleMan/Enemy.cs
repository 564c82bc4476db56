/*
 * Abstract base for Triangle Man enemies; they start with zPosition 50 instead of the base default
 * of 0.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TriangleManLevelLib;

namespace LorroLor.GameObjs.TriangleMan
{
    public abstract class Enemy : GameObject
    {
        public Enemy(Vector2 position) : base(position)
        {
            zPosition = 50;
        }
    }
}
