/*
 * Holds one image placement for SpriteFactory to draw: which loaded standard texture to use, its
 * top-left position, an optional source rectangle and a tint color, all as public fields.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace Hexement
{
    public class ImageSprite
    {
        public SpriteFactory.StandardImage Image;
        public int x, y;
        public Rectangle? SourceRect;
        public Color ImageColor;

        /// <summary>
        /// The shorter constructors default the tint to white, which leaves the texture's colors
        /// unchanged, and the source rectangle to null, which draws the whole texture.
        /// </summary>
        public ImageSprite(SpriteFactory.StandardImage image, int X, int Y) : this(image, X, Y, Color.White, null) {}
        public ImageSprite(SpriteFactory.StandardImage image, int X, int Y, Color imageColor) : this(image, X, Y, imageColor, null) {}
        public ImageSprite(SpriteFactory.StandardImage image, int X, int Y, Color imageColor, Rectangle? sourceRect)
        {
            Image = image;
            x = X;
            y = Y;
            SourceRect = sourceRect;
            ImageColor = imageColor;
        }
    }
}
