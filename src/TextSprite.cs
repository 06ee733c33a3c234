/*
 * Holds one queued string for SpriteFactory.Draw: its text, position, font and color, plus a
 * right-align flag that makes Draw treat x as the right edge rather than the left.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace Hexement
{
    public class TextSprite
    {
        public string Text;
        public int x, y;
        public bool RightAlign;
        public Color TextColor;
        public SpriteFont Font;

        public TextSprite(string text, int X, int Y, bool rightAlign, Color textColor, SpriteFont font)
        {
            Text = text;
            x = X;
            y = Y;
            RightAlign = rightAlign;
            TextColor = textColor;
            Font = font;
        }
    }
}
