// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Content): loads PNG textures and XNA
// .spritefont descriptions from the content folder beside the program; effects are plain objects.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Graphics;
using D = System.Drawing;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        public string RootDirectory { get; set; }

        /// <summary>
        /// A new object is made on every call, unlike XNA, which caches each loaded asset and
        /// returns it again.
        /// </summary>
        public T Load<T>(string assetName)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, RootDirectory ?? "", assetName);
            if (typeof(T) == typeof(Effect))
            {
                // Unlike XNA, no effect file is read.
                return (T)(object)new Effect();
            }
            if (typeof(T) == typeof(SpriteFont))
            {
                return (T)(object)LoadFont(Find(path + ".spritefont", assetName));
            }
            if (typeof(T) == typeof(Texture2D))
            {
                using (D.Image image = D.Image.FromFile(Find(path + ".png", assetName)))
                {
                    return (T)(object)new Texture2D(new D.Bitmap(image));
                }
            }
            throw new NotSupportedException("Cannot load " + typeof(T).Name + " asset " + assetName);
        }

        private static string Find(string file, string assetName)
        {
            if (!File.Exists(file))
            {
                // XNA throws ContentLoadException for a missing asset, not FileNotFoundException.
                throw new FileNotFoundException("Content asset " + assetName + " was not found", file);
            }
            return file;
        }

        /// <summary>
        /// FontName, Size (pixels) and Style of XNA's font description; a family that is not
        /// installed falls back to the default sans.
        /// </summary>
        private static SpriteFont LoadFont(string file)
        {
            XDocument xml = XDocument.Load(file);
            Func<string, string> value = name => xml.Descendants(name).Select(e => e.Value.Trim()).FirstOrDefault();
            D.FontFamily family;
            try
            {
                family = new D.FontFamily(value("FontName"));
            }
            catch (ArgumentException)
            {
                family = D.FontFamily.GenericSansSerif;
            }
            D.FontStyle style = (D.FontStyle)Enum.Parse(typeof(D.FontStyle), value("Style") ?? "Regular");
            float size = float.Parse(value("Size"), System.Globalization.CultureInfo.InvariantCulture);
            return new SpriteFont(new D.Font(family, size, style, D.GraphicsUnit.Pixel));
        }
    }
}
