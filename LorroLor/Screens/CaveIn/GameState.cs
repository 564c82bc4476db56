/*
 * Defines the cave game's phases, from player selection to replay. Also holds each coin particle's
 * data: position, alpha, phase, inertia and size.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LorroLor.Screens.CaveIn
{
    public enum GameState
    {
        PlayerSelect,
        PreGame,
        InGame,
        PostGame,
        Replay
    }
    struct CoinParticle
    {
        public Vector2 position;
        public float alpha;
        public float phase;
        public Vector2 inertia;
        public float size;
    }
}
