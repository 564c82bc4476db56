/*
 * Runs level text through the TriangleMan content importer and processor outside a content build,
 * then checks the Level they produce. Build writes the text to a temporary file and imports it. It
 * then creates the processor class that the importer's ContentImporter attribute names in the same
 * assembly, processes the source, and deletes the file even if a step throws. The tests check the
 * name line, tile rows, object markers with their positions, and tile effects, including cells
 * outside the grid.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using TriangleManLevelLib;
using Xunit;

namespace LorroLor.Tests
{
    public class LevelPipelineTests
    {
        static Level Build(string text)
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, text);
            try
            {
                // The import context is passed as null.
                LevelSource source = new LevelImporter().Import(file, null);
                // The processor is the one the importer names, as in the content build.
                string name = typeof(LevelImporter).GetCustomAttribute<ContentImporterAttribute>().DefaultProcessor;
                // The cast requires the named processor to turn a LevelSource into a Level.
                var processor = (ContentProcessor<LevelSource, Level>)Activator.CreateInstance(typeof(LevelImporter).Assembly.GetType("TriangleManLevelLib." + name));
                return processor.Process(source, null);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void TextBecomesLevelThroughImporterAndProcessor()
        {
            // The first line is the level name, and each later line is one tile row. So tiles[4]
            // is the fifth grid row, and 'o' at column 9 of grid row 2 gives (9, 2).
            string text = "First Steps\r\n" +
                "####################\r\n" +
                "#                  #\r\n" +
                "#        o         #\r\n" +
                "#      ##|##       #\r\n" +
                "#        |         #\r\n" +
                "#        |         #\r\n" +
                "#  o     |      F  #\r\n" +
                "# S      |   ^     #\r\n" +
                "####################\r\n" +
                "####################\r\n" +
                "####################\r\n";
            Level level = Build(text);

            Assert.Equal("First Steps", level.name);
            Assert.Equal("#        |         #", level.tiles[4]);
            // Objects are listed row by row and, within a row, left to right.
            Assert.Equal(new[] { 'o', 'o', 'F', 'S', '^' }, level.objects.ConvertAll(o => o.tile));
            Assert.Equal(new Vector2(9, 2), level.objects[0].pos);
            Assert.Equal(new Vector2(2, 7), level.objects[3].pos);

            Assert.Equal(TileEffect.Solid, level.GetTileEffect(0, 0));
            Assert.Equal(TileEffect.None, level.GetTileEffect(1, 1));
            // (9, 3) is the '|' under the 'o'. The 'o' cell itself at (9, 2) reads as None, so a
            // marker cell is not a tile.
            Assert.Equal(TileEffect.Climbable, level.GetTileEffect(9, 3));
            Assert.Equal(TileEffect.None, level.GetTileEffect(9, 2));
        }

        [Fact]
        public void OutsideTheGridIsSolid()
        {
            // This is a name line followed by 11 blank rows of 20 cells, so (19, 10) is the last
            // cell inside. One step past any edge is Solid.
            Level level = Build("Open\n" + string.Concat(System.Linq.Enumerable.Repeat(new string(' ', 20) + "\n", 11)));

            Assert.Equal(TileEffect.None, level.GetTileEffect(19, 10));
            Assert.Equal(TileEffect.Solid, level.GetTileEffect(-1, 5));
            Assert.Equal(TileEffect.Solid, level.GetTileEffect(20, 5));
            Assert.Equal(TileEffect.Solid, level.GetTileEffect(5, -1));
            Assert.Equal(TileEffect.Solid, level.GetTileEffect(5, 11));
        }
    }
}
