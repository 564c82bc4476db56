/*
 * Draws a tile level by mapping each character of its first 11 text rows to a 16-pixel cell of the
 * Images/Tiles sheet. DrawLevel walks the rows and asks GetTileMapping for each cell.
 * GetTileMapping chooses the cell from the character and the tile set number, and for earth in set
 * 2 also from the tile above. Globals.spriteBatch must already have been begun by the caller.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using TriangleManLevelLib;

namespace LorroLor.GameObjs.TriangleMan
{
    public static class LevelRenderer
    {
        public static void DrawLevel(Level level, int set)
        {
            int x = 0;
            for (int y = 0; y < 11; ++y)
            {
                // x is a pixel column, so x / 16 below recovers the tile column handed to
                // GetTileMapping.
                x = 0;
                
                String row = level.tiles[y];
                for (int i = 0; i < row.Length; ++i)
                {
                    char tile = row[i];

                    Vector2 region = GetTileMapping(tile, set, level, x / 16, y);
                    // Mappings are in cells; scaling by 16 turns (7,3), for example, into a source
                    // rectangle at pixel (112,48).
                    region.X *= 16;
                    region.Y *= 16;

                    Globals.spriteBatch.Draw(Globals.content.Load<Texture2D>("Images/Tiles"), new Vector2(x, y * 16), new Rectangle((int)region.X, (int)region.Y, 16, 16), Color.White);

                    x += 16;
                }
            }
        }

        public static Vector2 GetTileMapping(char tile, int set, Level level, int x, int y)
        {
            switch (tile)
            {
                //Blank
                case ' ':
                    // Breaks to the final return, so blanks, like unknown characters, draw cell
                    // (0,0).
                    break;

                //Earth
                case '#':
                    // Earth is the only tile whose cell depends on the set; sets other than 0, 1
                    // and 2 fall back to cell (5,1).
                    if (set == 0)
                        return new Vector2(1, 0);
                    else if (set == 1)
                        return new Vector2(7, 3);
                    else if (set == 2)
                    {
                        // In set 2, earth with earth above, or on the top row, uses a different
                        // tile from exposed earth; a row above too short to reach this column has
                        // no earth there.
                        if (y == 0 || (x < level.tiles[y - 1].Length && level.tiles[y - 1][x] == '#'))
                            return new Vector2(8, 3);
                        return new Vector2(9, 3);
                    }
                    else
                        return new Vector2(5, 1);

                //Boundary

                case '|':
                    return new Vector2(2, 0);

                //Spikes

                case '1':
                    // Characters 1 to 6 map to fixed spike cells whatever the set.
                    return new Vector2(0, 3);
                case '2':
                    return new Vector2(1, 3);
                case '3':
                    return new Vector2(2, 3);
                case '4':
                    return new Vector2(3, 3);
                case '5':
                    return new Vector2(0, 6);
                case '6':
                    return new Vector2(1, 6);

                default:
                    return Vector2.Zero;
            }

            return Vector2.Zero;
        }
    }
}
