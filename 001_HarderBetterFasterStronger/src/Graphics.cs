using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Harder__Better__Faster__Stronger_
{
    static class Graphics
    {
        /// <summary>
        /// Display is index 0, the first font loaded.
        /// </summary>
        public const int GUI_FONT = (int)Fonts.Display;

        public static GraphicsDeviceManager graphics;
        public static SpriteBatch spriteBatch;
        public static RenderTarget2D OffScreen;

        public static Texture2D ColorBars;

        public static Texture2D bg;
        public static Texture2D workerGfx;
        public static Texture2D boxGfx;
        public static Texture2D[] tiles;
        public static Texture2D[] TitleText;
        public static Texture2D controlGfx;

        public static SpriteFont[] fonts;

        public static Effect Inverse;
        public static Effect Blur;

        public static void LoadContent(ContentManager Content)
        {
            spriteBatch = new SpriteBatch(graphics.GraphicsDevice);
            workerGfx = Content.Load<Texture2D>("workerGfx");
            boxGfx = Content.Load<Texture2D>("box");
            bg = Content.Load<Texture2D>("thexture");
            ColorBars = Content.Load<Texture2D>("ebs");
            LoadTiles(Content);
            LoadFonts(Content);
            LoadTitleText(Content);
            Inverse = Content.Load<Effect>("inverse");
            Blur = Content.Load<Effect>("blur");
            controlGfx = Content.Load<Texture2D>("controls");

            // Sized and formatted to match the back buffer, for full-screen passes such as the
            // Inverse and Blur effects.
            OffScreen = new RenderTarget2D(graphics.GraphicsDevice,
                graphics.GraphicsDevice.PresentationParameters.BackBufferWidth,
                graphics.GraphicsDevice.PresentationParameters.BackBufferHeight,
                0, graphics.GraphicsDevice.PresentationParameters.BackBufferFormat);
        }

        private static void LoadFonts(ContentManager Content)
        {
            // The order must match the Fonts enum: index 0 is Display and 1 to 4 are H1 to H4.
            string[] names = new string[] { "display", "hallucinations", "hall2", "hall3", "hall4" };
            fonts = names.Select(name =>
                Content.Load<SpriteFont>(name)).ToArray();
        }

        private static void LoadTiles(ContentManager Content)
        {
            // The order must match the Tiles enum, which is used to index this array.
            string[] names = new string[] { "floor", "wall", "standalonewall", "bottomleft", "topleft", "bottomright", "topright", "final" };
            tiles = names.Select(name => Content.Load<Texture2D>(name)).ToArray();
        }

        private static void LoadTitleText(ContentManager Content)
        {
            string[] names = new string[] { "harder", "better", "faster", "stronger" };
            TitleText = names.Select(name => Content.Load<Texture2D>(name)).ToArray();
        }

        /// <summary>
        /// Wrap addressing together with a 1280x720 source rectangle tiles the texture across the
        /// whole screen; the color tints it and carries the fade alpha.
        /// </summary>
        public static void DrawBG(Texture2D img, Color bg)
        {
            SpriteBatch sp = spriteBatch;
            // Immediate applies the batch's own states at Begin, so the wrap sampler states set
            // below hold when the sprite is drawn. SaveStateMode.None means they are not restored
            // afterwards.
            sp.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None);
            Rectangle area = new Rectangle(0, 0, 1280, 720);
            graphics.GraphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
            graphics.GraphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;
            sp.Draw(img, Vector2.Zero, area, bg);
            sp.End();
        }

        public enum Fonts
        {
            Display, // Font for anything that's activity-based (like time limit)
            H1, // Hallucination fonts, from small to large
            H2,
            H3,
            H4,
            /// <summary>
            /// These are aliases, so GUI, Menu and the title fonts reuse the hallucination fonts.
            /// </summary>
            GUI = H2, // Small font for text on menu screens
            Menu = H3, // Font for menu
            Bigggg = H4, // Used for the game title
            TITLE = H4 // Used for screen headings
        }

        public enum Tiles
        {
            Floor, // Just floor tile
            Wall,  // Horizontal wall
            WallSolo, // Wall used in outer corners, doesn't join up
            WallBL, // Wall segments that join
            WallTL,
            WallBR,
            WallTR,
            Final // Last wall tile in the corner
        }
    }
}
