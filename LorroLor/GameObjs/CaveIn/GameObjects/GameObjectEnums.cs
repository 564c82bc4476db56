/*
 * Enumerations for the cave game: collision sides, object kinds and player states. Each enum's
 * first member (None, None, Idle) is its zero default value.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace LorroLor.GameObjs.CaveIn.GameObjects
{
    public enum CollisionTypes
    {
        None,
        topCollision,
        bottomCollision,
        leftCollision,
        rightCollision
    }
    public enum ObjectType
    {
        None,
        Player,
        Pillar,
        Roof,
        Spear,
        Spikes,
        Rock,
        Idol
    }
    public enum PlayerState
    {
        Idle,
        Walking,
        Jumping,
        Falling,
        Crushed,
        Dead
    }
    
}
