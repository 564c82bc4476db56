/*
 * Describes one menu button: a normal and a highlighted texture, a text label centred on them, and
 * a Select event that the owning menu raises.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LorroLor.Screens
{
    public class MenuItem
    {
        private Texture2D normal;
        private Texture2D over;
        private string text;
        private SpriteFont font;
        private Rectangle textureDestination;
        private Vector2 textDestination;

        public MenuItemSelected Select;

        public MenuItem(Texture2D _normal, Texture2D _over, string _text, SpriteFont _font, Rectangle location, MenuItemSelected _select)
        {
            Configure(_normal, _over, _text, _font, location, _select);
        }

        public void Configure(Texture2D _normal, Texture2D _over, string _text, SpriteFont _font, Rectangle location, MenuItemSelected _select)
        {
            normal = _normal;
            // A missing hover texture falls back to the normal one.
            over = _over != null ? _over : _normal;
            text = _text;
            font = _font;

            textureDestination = location;
            // Centres the text in the rectangle, then moves it 12 units down: a 300 by 60 box at
            // (100, 200) with 120 by 20 text puts it at (190, 232).
            textDestination = new Vector2((textureDestination.Width - font.MeasureString(text).X) / 2 + textureDestination.X, (textureDestination.Height - font.MeasureString(text).Y) / 2 + textureDestination.Y + 12);
            // The handler is added rather than assigned, so each Configure call subscribes one
            // more handler.
            Select += _select;
        }

        public void Draw(SpriteBatch spritebatch, bool isOver)
        {
            // Without a normal texture only the label is drawn.
            if (normal != null)
            {
                if (isOver)
                {
                    spritebatch.Draw(over, textureDestination, Color.White);
                }
                else
                {
                    spritebatch.Draw(normal, textureDestination, Color.White);
                }
            }

            spritebatch.DrawString(font, text, textDestination, Color.White);
        }
    }
}
