/*
 * Turns a level's text into a named grid of tile rows, lists where object characters sit in it,
 * and answers what a grid cell does to movement. The text constructor removes carriage returns and
 * splits the text into lines. The first line becomes the name and the rest become rows, which
 * AddObjectReferences then scans. GetTileEffect reads the same rows, treating the grid as 20
 * columns by 11 rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace TriangleManLevelLib
{
    /// <summary>
    /// One object marker character and the grid cell it was found in, with x as the column and y as
    /// the row.
    /// </summary>
    public struct ObjectInfo
    {
        public char tile;
        public Vector2 pos;
        public ObjectInfo(char tile, Vector2 pos)
        {
            this.tile = tile;
            this.pos = pos;
        }
    }

    public class Level
    {
        /// <summary>
        /// Grid rows below the name line, read as tiles[y][x].
        /// </summary>
        public List<string> tiles;
        public List<ObjectInfo> objects;
        public string name;

        /// <summary>
        /// Leaves name null and both lists empty, and no object scan runs.
        /// </summary>
        public Level()
        {
            tiles = new List<string>();
            objects = new List<ObjectInfo>();
        }

        public Level(string source)
        {
            tiles = new List<string>(11);
            objects = new List<ObjectInfo>();

            // Without this, CRLF text would leave a trailing '\r' on the name and on each row.
            source = source.Replace("\r", "");
            string[] lines = source.Split('\n');
            name = lines[0];
            // Every line after the name becomes a row, including an empty last one when the text
            // ends in a newline.
            tiles.AddRange(lines.Skip(1));
            
            AddObjectReferences();
        }

        /// <summary>
        /// Reads only rows 0 to 10, so fewer than 11 rows throws; a '$' at column 3 of row 2 adds
        /// ObjectInfo('$', (3, 2)).
        /// </summary>
        private void AddObjectReferences()
        {
            for (int y = 0; y < 11; ++y)
            {
                string line = tiles[y];
                for (int x = 0; x < line.Length; ++x)
                {
                    char tile = line[x];
                    
                    switch (tile)
                    {
                        case '$':
                        case '&':
                        case '(':
                        case ')':
                        case '*':
                        case '0':
                        case '7':
                        case '8':
                        case '9':
                        case '<':
                        case '>':
                        case 'F':
                        case 'S':
                        case '^':
                        case 'W':
                        case 'g':
                        case 'm':
                        case 'o':
                        case 'r':
                        case 'v':
                        case 'w':
                            objects.Add(new ObjectInfo(tile, new Vector2(x, y)));
                            break;
                    }
                }
            }
        }
        
        public TileEffect GetTileEffect(int x, int y)
        {
            // Cells outside the grid act as walls, so (-1, 5) or (20, 0) returns Solid; inside it,
            // the row must have at least x+1 characters.
            if (x < 0 || x > 19 || y < 0 || y > 10)
                return TileEffect.Solid;
            
            switch(tiles[y][x])
            {
                case ' ':
                    {
                        return TileEffect.None;
                    }
                case '#':
                    {
                        return TileEffect.Solid;
                    }
                case '|':
                    {
                        return TileEffect.Climbable;
                    }
            }

            // Any other character, object markers included, blocks nothing.
            return TileEffect.None;
        }
    }

    public enum TileEffect
    {
        None,
        Solid,
        Climbable
    }
}
