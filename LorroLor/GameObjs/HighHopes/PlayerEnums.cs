/*
 * Defines the player's mood and motion states, its vertical position band, and which way it faces.
 * Angry, Top and Left are the zero defaults.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using LorroLor.Screens;

namespace LorroLor.GameObjs.HighHopes
{
	public enum PlayerState
    {
        Angry,
        Scared,
        Dead,
        Stopped,
        Walking,
        Jumping
    }
    public enum PlayerPos
    {
        Top,
        Middle,
        Bottom
    }
    public enum FacingDirection
    {
        Left,
        Right
    }
}
