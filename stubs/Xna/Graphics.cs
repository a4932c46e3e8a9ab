// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Graphics): a plain renderer that draws
// sprites and text with System.Drawing onto a back buffer or a render target, in call order.
// Effects do no pixel work.
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using D = System.Drawing;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SpriteBlendMode
    {
        None,
        AlphaBlend
    }

    public enum SpriteSortMode
    {
        Deferred,
        Immediate
    }

    public enum SaveStateMode
    {
        None
    }

    public enum SpriteEffects
    {
        None
    }

    public enum TextureAddressMode
    {
        Wrap,
        Mirror,
        Clamp
    }

    public enum SurfaceFormat
    {
        Color
    }

    public class SamplerState
    {
        public TextureAddressMode AddressU { get; set; }
        public TextureAddressMode AddressV { get; set; }
    }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; internal set; }
        public int BackBufferHeight { get; internal set; }
        public SurfaceFormat BackBufferFormat { get; internal set; }
    }

    public struct Viewport
    {
        private readonly Rectangle bounds;

        internal Viewport(Rectangle bounds)
        {
            this.bounds = bounds;
        }

        /// <summary>
        /// The whole back buffer, as on Windows.
        /// </summary>
        public Rectangle TitleSafeArea { get { return bounds; } }
    }

    public class GraphicsDevice : IDisposable
    {
        internal readonly D.Bitmap backBuffer;
        private RenderTarget2D target;

        internal GraphicsDevice(int width, int height)
        {
            backBuffer = new D.Bitmap(width, height, PixelFormat.Format32bppArgb);
            PresentationParameters = new PresentationParameters { BackBufferWidth = width, BackBufferHeight = height };
            Viewport = new Viewport(new Rectangle(0, 0, width, height));
            // Holds a single sampler whose address modes are stored but never read: Prepare always
            // tiles, where XNA honours Clamp and Mirror.
            SamplerStates = new SamplerState[] { new SamplerState() };
        }

        public PresentationParameters PresentationParameters { get; private set; }
        public Viewport Viewport { get; private set; }
        public SamplerState[] SamplerStates { get; private set; }

        internal D.Bitmap CurrentSurface
        {
            get { return target != null ? target.surface : backBuffer; }
        }

        public void Clear(Color color)
        {
            using (D.Graphics g = D.Graphics.FromImage(CurrentSurface))
            {
                g.CompositingMode = CompositingMode.SourceCopy;
                g.Clear(color.ToGdi());
            }
        }

        /// <summary>
        /// Leaving a render target resolves its texture.
        /// </summary>
        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget)
        {
            if (target != null && target != renderTarget)
            {
                target.Resolve();
            }
            target = renderTarget;
        }

        public void Dispose()
        {
            backBuffer.Dispose();
        }
    }

    public class Texture2D
    {
        internal readonly D.Bitmap bitmap;
        private D.Bitmap prepared;
        private Rectangle preparedSource;
        private Color preparedTint;

        internal Texture2D(D.Bitmap bitmap)
        {
            this.bitmap = bitmap;
        }

        public int Width { get { return bitmap.Width; } }
        public int Height { get { return bitmap.Height; } }

        /// <summary>
        /// The source area (tiled where it is larger than the texture, as the Wrap sampler does),
        /// tinted by the colour; the last one is kept for the next frame.
        /// </summary>
        internal D.Bitmap Prepare(Rectangle? source, Color tint)
        {
            Rectangle area = source ?? new Rectangle(0, 0, Width, Height);
            bool white = tint.R == 255 && tint.G == 255 && tint.B == 255 && tint.A == 255;
            if (white && area.X == 0 && area.Y == 0 && area.Width == Width && area.Height == Height)
            {
                return bitmap;
            }
            if (prepared != null && preparedSource.Equals(area) && preparedTint.Equals(tint))
            {
                return prepared;
            }
            if (prepared != null)
            {
                prepared.Dispose();
            }
            prepared = new D.Bitmap(area.Width, area.Height, PixelFormat.Format32bppArgb);
            using (D.Graphics g = D.Graphics.FromImage(prepared))
            using (D.TextureBrush brush = new D.TextureBrush(bitmap, WrapMode.Tile))
            {
                brush.TranslateTransform(-area.X, -area.Y);
                g.CompositingMode = CompositingMode.SourceCopy;
                g.FillRectangle(brush, 0, 0, area.Width, area.Height);
            }
            if (!white)
            {
                Tint(prepared, tint);
            }
            preparedSource = area;
            preparedTint = tint;
            return prepared;
        }

        internal void Forget()
        {
            preparedSource = new Rectangle(-1, -1, -1, -1);
        }

        private static void Tint(D.Bitmap image, Color tint)
        {
            D.Rectangle all = new D.Rectangle(0, 0, image.Width, image.Height);
            BitmapData data = image.LockBits(all, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            int[] pixels = new int[image.Width * image.Height];
            Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
            for (int i = 0; i < pixels.Length; i++)
            {
                uint p = (uint)pixels[i];
                uint a = (p >> 24) * tint.A / 255;
                uint r = ((p >> 16) & 255) * tint.R / 255;
                uint g = ((p >> 8) & 255) * tint.G / 255;
                uint b = (p & 255) * tint.B / 255;
                pixels[i] = (int)((a << 24) | (r << 16) | (g << 8) | b);
            }
            Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
            image.UnlockBits(data);
        }
    }

    public class RenderTarget2D
    {
        internal readonly D.Bitmap surface;
        private readonly Texture2D[] resolved = new Texture2D[2];
        private Texture2D last;
        private int next;

        /// <summary>
        /// The device, level count and format are ignored; every target is a 32-bit ARGB bitmap.
        /// </summary>
        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
        {
            surface = new D.Bitmap(width, height, PixelFormat.Format32bppArgb);
        }

        /// <summary>
        /// The copy made when the target was last left; two copies take turns, so a texture taken
        /// out can be drawn back onto the same target.
        /// </summary>
        public Texture2D GetTexture()
        {
            if (last == null)
            {
                Resolve();
            }
            return last;
        }

        internal void Resolve()
        {
            if (resolved[next] == null)
            {
                resolved[next] = new Texture2D(new D.Bitmap(surface.Width, surface.Height, PixelFormat.Format32bppArgb));
            }
            last = resolved[next];
            next = 1 - next;
            last.Forget();
            using (D.Graphics g = D.Graphics.FromImage(last.bitmap))
            {
                g.CompositingMode = CompositingMode.SourceCopy;
                g.DrawImage(surface, 0, 0, surface.Width, surface.Height);
            }
        }
    }

    public class SpriteFont
    {
        internal static readonly D.StringFormat Format = MakeFormat();
        private static readonly D.Graphics Measurer = D.Graphics.FromImage(new D.Bitmap(1, 1));
        internal readonly D.Font font;

        internal SpriteFont(D.Font font)
        {
            this.font = font;
        }

        /// <summary>
        /// Sizes come from the GDI font rather than from glyphs built by the content pipeline, so
        /// they can differ from XNA's by a few pixels.
        /// </summary>
        public Vector2 MeasureString(string text)
        {
            string[] lines = text.Split('\n');
            float width = 0;
            foreach (string line in lines)
            {
                if (line.Length > 0)
                {
                    width = Math.Max(width, Measurer.MeasureString(line, font, D.PointF.Empty, Format).Width);
                }
            }
            return new Vector2(width, lines.Length * font.Height);
        }

        private static D.StringFormat MakeFormat()
        {
            D.StringFormat format = (D.StringFormat)D.StringFormat.GenericTypographic.Clone();
            format.FormatFlags |= D.StringFormatFlags.MeasureTrailingSpaces | D.StringFormatFlags.NoWrap;
            return format;
        }
    }

    public class SpriteBatch
    {
        private readonly GraphicsDevice device;
        private D.Graphics g;

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            device = graphicsDevice;
        }

        public void Begin()
        {
            Begin(SpriteBlendMode.AlphaBlend);
        }

        public void Begin(SpriteBlendMode blendMode)
        {
            Begin(blendMode, SpriteSortMode.Deferred, SaveStateMode.None);
        }

        /// <summary>
        /// SpriteBlendMode.None copies, alpha included, instead of blending.
        /// </summary>
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
            g = D.Graphics.FromImage(device.CurrentSurface);
            g.CompositingMode = blendMode == SpriteBlendMode.None ? CompositingMode.SourceCopy : CompositingMode.SourceOver;
            g.InterpolationMode = InterpolationMode.NearestNeighbor;
            g.TextRenderingHint = TextRenderingHint.AntiAlias;
        }

        public void End()
        {
            g.Dispose();
            g = null;
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            Draw(texture, position, null, color);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color)
        {
            Draw(texture, position, sourceRectangle, color, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
        }

        /// <summary>
        /// The effects and layerDepth arguments are never used.
        /// </summary>
        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            D.Bitmap image = texture.Prepare(sourceRectangle, color);
            GraphicsState state = g.Save();
            g.TranslateTransform(position.X, position.Y);
            g.RotateTransform((float)(rotation * 180 / Math.PI));
            g.ScaleTransform(scale, scale);
            g.DrawImage(image, -origin.X, -origin.Y, image.Width, image.Height);
            g.Restore(state);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            using (D.SolidBrush brush = new D.SolidBrush(color.ToGdi()))
            {
                g.DrawString(text, spriteFont.font, brush, position.X, position.Y, SpriteFont.Format);
            }
        }
    }

    public class Effect
    {
        internal Effect()
        {
            CurrentTechnique = new EffectTechnique();
        }

        public EffectTechnique CurrentTechnique { get; private set; }

        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    public class EffectTechnique
    {
        internal EffectTechnique()
        {
            Passes = new EffectPass[] { new EffectPass() };
        }

        public EffectPass[] Passes { get; private set; }
    }

    public class EffectPass
    {
        public void Begin()
        {
        }

        public void End()
        {
        }
    }
}
