/*
 * PlayerState is a bit-flag set whose members are distinct powers of two, so states such as moving
 * and attackA can combine. It has no zero member. Also defines facing and collision shapes.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using LorroLor.GameObjs.Bop;

namespace LorroLor.GameObjs.JurassicBar
{
    #region Enums

    [Flags]
    public enum PlayerState
    {
        moving = 0x01,
        attackA = 0x02,
        attackB = 0x04,
        dead = 0x08,
        hurt = 0x10,
        idle = 0x20
    }
    public enum FacingDirection
    {
        None = 0, Left, Right
    }
    public enum CollisionType
    {
        BoundingBox, SeventyPercentBox, BoundingCircle, InscribedCircle, Circle
    }

    #endregion

}
