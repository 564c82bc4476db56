/*
 * Holds raw level text, read-only after construction, between the importer and the processor.
 */
namespace TriangleManLevelLib
{
    public class LevelSource
    {
        private string source;

        public LevelSource(string source)
        {
            this.source = source;
        }

        public string Source
        {
            get { return source; }
        }
    }
}
