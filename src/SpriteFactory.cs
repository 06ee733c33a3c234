/*
 * Collects image and text sprites in two lists and draws them all in one sprite batch pass.
 * Callers first call LoadStandard to fill the texture list, then queue sprites with Add, AddPiece
 * or DrawText, then call Draw. Queued sprites stay in their lists across Draw calls until
 * ClearImages or ClearText empties them. An ImageSprite names its texture by a StandardImage
 * value, which Draw uses as an index into the loaded textures.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace Hexement
{
    public class SpriteFactory
    {        
        List<ImageSprite> Images;
        List<TextSprite> Text;

        /// <summary>
        /// Each value's integer is also its index into StandardImages, so this order must match the
        /// order of asset names in LoadStandard.
        /// </summary>
        public enum StandardImage
        {
            WaterTile = 0,
            LandTile,
            FireTile,
            NextPieceFrame,
            Volcano_Icon,
            Ceiling_Icon,
            BracketUL,
            BracketUR,
            BracketLL,
            BracketLR,
            BonusDisplay,
            MB,
            MBRed,
            MBBlue,
            BuySmall,
            BuyMenu
            
        }
        
        SpriteBatch spriteBatch;
        private SpriteFont DefaultFont;

        List<Texture2D> StandardImages;

        public void LoadStandard(ContentManager content)
        {
            // These names follow the StandardImage order, sixteen of each, so changing one list
            // without the other makes Draw pick the wrong texture or index out of range.
            string[] images = new string[]
            {
                "WaterTile", "LandTile", "FireTile", "NextPieceFrame2",
                "Volcano_Icon", "Ceiling_Icon",
                "Bracket", "Bracket2", "Bracket3", "Bracket4",
                "BonusDisplay01",
                "MeterBarFrame", "MeterBarRed", "MeterBarBlue",

                "BuyItsmall", "BuyItMenu"
            };

            for (int count = 0; count < images.Length; count++)
                StandardImages.Add(content.Load<Texture2D>("Sprites\\" + images[count]));
        }

        public SpriteFactory(SpriteBatch spritebatch, SpriteFont defaultfont)
        {
            Images = new List<ImageSprite>();
            Text = new List<TextSprite>();
            StandardImages = new List<Texture2D>();
            spriteBatch = spritebatch;
            DefaultFont = defaultfont;  
        }

        /// <summary>
        /// Builds a piece preview from up to seven hex tiles: two on top, three in the middle and
        /// two at the bottom, with slot 3 the center. For example, a Line sets slots 0, 3 and 6,
        /// giving tiles at (x+10, y), (x+20, y+17) and (x+30, y+34), a diagonal.
        /// </summary>
        public void AddPiece(FallingComponent.ComponentShape Shape, TerrainHexagon.GamePieceType type, int x, int y)
        {
            bool[] pieces = new bool[7];

            // A shape without a case here leaves every slot false, and no tiles are added.
            switch (Shape)
            {
                case FallingComponent.ComponentShape.Single:
                    pieces[3] = true;
                    break;
                case FallingComponent.ComponentShape.Line:
                    pieces[0] = true;
                    pieces[3] = true;
                    pieces[6] = true; 
                    break;
                case FallingComponent.ComponentShape.Base:
                    pieces[0] = true;
                    pieces[3] = true;
                    pieces[4] = true;
                    pieces[5] = true;
                    break;
                case FallingComponent.ComponentShape.Cup:
                    pieces[0] = true;
                    pieces[1] = true;
                    pieces[2] = true;
                    pieces[4] = true;
                    pieces[5] = true;
                    break;
                case FallingComponent.ComponentShape.Ring:
                    pieces[0] = true;
                    pieces[1] = true;
                    pieces[2] = true;
                    pieces[4] = true;
                    pieces[5] = true;
                    pieces[6] = true;
                    break;
            }

            StandardImage image;

            // Any type other than Land, Water or Fire falls back to the land tile.
            switch (type)
            {
                case TerrainHexagon.GamePieceType.Land:
                    image = StandardImage.LandTile;
                    break;
                case TerrainHexagon.GamePieceType.Water:
                    image = StandardImage.WaterTile;
                    break;
                case TerrainHexagon.GamePieceType.Fire:
                    image = StandardImage.FireTile;
                    break;
                default:
                    image = StandardImage.LandTile;
                    break;
            }

            // Each test reads the next slot, so slot numbers follow the order of these lines. Rows
            // are 17 pixels apart, tiles within a row are 20 pixels apart, and the outer rows are
            // shifted 10 pixels right.
            int count = 0;
            if (pieces[count++])
                Add(new ImageSprite(image, x+10, y));
            if (pieces[count++])
                Add(new ImageSprite(image, x+30, y));
            if (pieces[count++])
                Add(new ImageSprite(image, x, y+17));
            if (pieces[count++])
                Add(new ImageSprite(image, x+20, y+17));
            if (pieces[count++])
                Add(new ImageSprite(image, x+40, y+17));
            if (pieces[count++])
                Add(new ImageSprite(image, x+10, y+34));
            if (pieces[count++])
                Add(new ImageSprite(image, x + 30, y + 34));

        }

        public void Add(TextSprite input)
        {
            Text.Add(input);
        }

        public void Add(ImageSprite input)
        {
            Images.Add(input);
        }

        public void ClearImages()
        { Images.Clear(); }

        public void ClearText()
        { Text.Clear(); }

        public void Draw()
        {
            // Deferred sorting draws sprites in the order they are submitted, so the images go
            // down first and the text lands on top of them.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            float LeftAlign = 0;

            foreach (ImageSprite draw in Images)
                spriteBatch.Draw(
                    StandardImages[(int)draw.Image],
                    new Vector2(draw.x, draw.y),
                    draw.SourceRect,
                    draw.ImageColor
                    );

            foreach (TextSprite draw in Text)
            {
                LeftAlign = 0;

                // Non-breaking spaces are removed before both measuring and drawing, so the width
                // matches the drawn text. Subtracting that width makes x the right edge. The
                // result is clamped at zero so the text never starts past the left edge of the
                // screen.
                if (draw.RightAlign)
                    LeftAlign = draw.Font.MeasureString(draw.Text.Replace("\u00A0", "")).X;

                draw.x -= (int)LeftAlign;

                if (draw.x < 0) draw.x = 0;

                Vector2 position = new Vector2(draw.x, draw.y);

                spriteBatch.DrawString(draw.Font, draw.Text.Replace("\u00A0", ""), position, draw.TextColor, 
                    0, new Vector2(0,0), 1, SpriteEffects.None, 0);
            }

            spriteBatch.End();
        }

        public void DrawText(string Text, int x, int y, bool RightAlign)
        {
            DrawText(Text,x,y,RightAlign,Color.White);
        }

        /// <summary>
        /// This only queues the text with the default font, and nothing appears until Draw runs.
        /// </summary>
        public void DrawText(string Text, int x, int y, bool RightAlign, Color TextColor)
        {
            this.Text.Add(new TextSprite(Text, x, y, RightAlign, TextColor, DefaultFont));
        }

    }
}
