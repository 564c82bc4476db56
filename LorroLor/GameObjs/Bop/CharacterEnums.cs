/*
 * Defines AI moods and a [Flags] player state holding one on-ground bit.
 */
using System;


namespace LorroLor.GameObjs.Bop
{
    public enum AIMood { Chase, Dodging, Jumpy, Random };
    [Flags]
    public enum PlayerState
    {
        None = 0x00,
        OnGround = 0x01
    };
}
