/*
 * Turns imported level text into a Level; the Level text constructor does all the parsing and
 * object scanning.
 */
using Microsoft.Xna.Framework.Content.Pipeline;

namespace TriangleManLevelLib
{
    [ContentProcessor(DisplayName = "TriangleManLevelProcessor")]
    public class LevelProcessor : ContentProcessor<LevelSource, Level>
    {
        public override Level Process(LevelSource input, ContentProcessorContext context)
        {
            return new Level(input.Source);
        }
    }
}
