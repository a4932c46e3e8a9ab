/*
 * Holds the game's shared drawing resources in static fields and loads them once through
 * LoadContent. LoadContent must run after graphics has been assigned, because it reads its
 * GraphicsDevice for the sprite batch and the off-screen render target. Fonts, tiles and title
 * words are loaded from fixed name lists into arrays, so each array index is the position of its
 * name in that list. DrawBG opens and closes its own sprite batch to tile a texture over the
 * screen, so callers run it before their own Begin.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Harder__Better__Faster__Stronger_ {
    static class Graphics {
        /// <summary>
        /// Index into fonts of the first name in LoadFonts' list; Hallucination only picks fonts 1
        /// to 4.
        /// </summary>
        public const int GUI_FONT = 0;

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

        public static void LoadContent(ContentManager Content) {

            spriteBatch = new SpriteBatch(Graphics.graphics.GraphicsDevice);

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
            // Created once here, matching the back buffer's width, height and format as they are
            // at load time.
            OffScreen = new RenderTarget2D(Graphics.graphics.GraphicsDevice,
            Graphics.graphics.GraphicsDevice.PresentationParameters.BackBufferWidth,
            Graphics.graphics.GraphicsDevice.PresentationParameters.BackBufferHeight,
            0, Graphics.graphics.GraphicsDevice.PresentationParameters.BackBufferFormat);

        }

        static void LoadFonts(ContentManager Content) {
            // Order matters because screens index fonts by number, e.g. fonts[4] is the last name
            // here and fonts[2] the third.
            string[] names = {"display", "hallucinations", 
                        "hall2", "hall3", "hall4"};
            fonts = names.Select(name => Content.Load<SpriteFont>(name)).ToArray();
        }

        static void LoadTiles(ContentManager Content) {
            string[] names = {"floor", "wall", "standalonewall", "bottomleft",
                        "topleft", "bottomright", "topright", "final"};
            tiles = names.Select(name => Content.Load<Texture2D>(name)).ToArray();
        }

        static void LoadTitleText(ContentManager Content) {

            // TitleScreen shows these one after another in this order, one word per step.
            string[] names = { "bigger", "better", "harder", "longer" };

            TitleText = names.Select(name => Content.Load<Texture2D>(name)).ToArray();
        }

        public static void DrawBG(Texture2D img, Color bg) {
            SpriteBatch s = Graphics.spriteBatch;
            // Immediate sort mode lets the sampler changes made after Begin apply to this draw,
            // and SaveStateMode.None leaves wrap addressing set on sampler 0 after End.
            s.Begin(SpriteBlendMode.AlphaBlend,
                SpriteSortMode.Immediate, SaveStateMode.None);
            Rectangle screen = new Rectangle(0, 0, 1280, 720);

            graphics.GraphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
            graphics.GraphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;
            // When the texture is smaller than 1280x720, wrap addressing repeats it to fill the
            // source rectangle; the color tints it, and its alpha fades it.
            s.Draw(img, Vector2.Zero, screen, bg);
            s.End();
        }


    }
}
