/*
 * Quake draws quake's X and Y uniformly from [-quakeLevel, quakeLevel] and then lowers the level.
 * Once the level is not positive, quake stays zero and the level is set back to 0.
 */
using Microsoft.Xna.Framework;

namespace LorroLor.GameObjs.CaveIn
{
    public static class Earthquake
    {
        public static float quakeLevel=0;
        public static Vector2 quake;

        public static void Quake()
        {
            quake=Vector2.Zero;
            if (quakeLevel > 0)
            {
                quake.X = (float)(Globals.random.NextDouble()) * (2f * quakeLevel) - quakeLevel;
                quake.Y = (float)(Globals.random.NextDouble()) * (2f * quakeLevel) - quakeLevel;
                // The level drops by 18 per second, so a level of 6 fades out in a third of a
                // second.
                quakeLevel -= 0.3f * Globals.time.elapsed * 60f;
            }
            else
                quakeLevel = 0;
        }
    }
}
