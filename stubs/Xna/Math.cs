// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework): the value types the game uses.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Holds the value types with just the members the game calls. Vector2 has only addition and
    /// equality, far fewer operators than XNA's. Color clamps each channel to 0..255, and its alpha
    /// constructor scales a 0..1 float to a byte.
    /// </summary>
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }

    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2 Zero
        {
            get { return new Vector2(0, 0); }
        }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.X + b.X, a.Y + b.Y);
        }

        public static bool operator ==(Vector2 a, Vector2 b)
        {
            return a.X == b.X && a.Y == b.Y;
        }

        public static bool operator !=(Vector2 a, Vector2 b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Vector2 && this == (Vector2)obj;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ (Y.GetHashCode() * 31);
        }
    }

    public struct Point
    {
        public int X;
        public int Y;

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }
    }

    public struct Rectangle
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public Rectangle(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public int Left { get { return X; } }
        public int Right { get { return X + Width; } }
        public int Top { get { return Y; } }
        public int Bottom { get { return Y + Height; } }
        public Point Center { get { return new Point(X + Width / 2, Y + Height / 2); } }
    }

    public struct Color
    {
        public byte R;
        public byte G;
        public byte B;
        public byte A;

        public Color(int r, int g, int b) : this(r, g, b, 255)
        {
        }

        public Color(int r, int g, int b, int a)
        {
            R = ToByte(r);
            G = ToByte(g);
            B = ToByte(b);
            A = ToByte(a);
        }

        public Color(Color rgb, float alpha) : this(rgb.R, rgb.G, rgb.B, (int)Math.Round(MathHelper.Clamp(alpha, 0, 1) * 255))
        {
        }

        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color Snow { get { return new Color(255, 250, 250); } }
        public static Color WhiteSmoke { get { return new Color(245, 245, 245); } }
        public static Color SteelBlue { get { return new Color(70, 130, 180); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color Yellow { get { return new Color(255, 255, 0); } }

        internal System.Drawing.Color ToGdi()
        {
            return System.Drawing.Color.FromArgb(A, R, G, B);
        }

        private static byte ToByte(int value)
        {
            return (byte)Math.Max(0, Math.Min(255, value));
        }
    }

    public static class MathHelper
    {
        public static float Clamp(float value, float min, float max)
        {
            return Math.Max(min, Math.Min(max, value));
        }
    }
}
