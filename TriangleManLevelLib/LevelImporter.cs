/*
 * Reads a .txt file's whole text and wraps it in a LevelSource, which the pipeline hands to
 * LevelProcessor by default.
 */
using System.IO;

using Microsoft.Xna.Framework.Content.Pipeline;

namespace TriangleManLevelLib
{
    [ContentImporter(".txt", DisplayName = "Triangle Man Level Importer", DefaultProcessor = "LevelProcessor")]
    public class LevelImporter : ContentImporter<LevelSource>
    {
        public override LevelSource Import(string filename, ContentImporterContext context)
        {
            return new LevelSource(File.ReadAllText(filename));
        }
    }
}
