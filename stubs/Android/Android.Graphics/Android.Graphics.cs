// Stands in for the Android API (Android.Graphics): values are kept, nothing is drawn.
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;

        public Color(int argb) { this.argb = argb; }
        public Color(int r, int g, int b) : this(r, g, b, 255) { }
        public Color(int r, int g, int b, int a) { argb = (a & 0xFF) << 24 | (r & 0xFF) << 16 | (g & 0xFF) << 8 | (b & 0xFF); }

        public byte A => (byte)(argb >> 24);
        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;

        public int ToArgb() => argb;

        public static Color Rgb(int red, int green, int blue) => new Color(red, green, blue);

        // "#rrggbb" or "#aarrggbb", as Android's Color.parseColor takes them.
        public static Color ParseColor(string colorString)
        {
            if (colorString != null && colorString.StartsWith("#")
                && (colorString.Length == 7 || colorString.Length == 9)
                && uint.TryParse(colorString.Substring(1), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out uint value))
                return new Color((int)(colorString.Length == 7 ? value | 0xFF000000 : value));
            throw new ArgumentException("Unknown color");
        }

        public static Color Black => new Color(unchecked((int)0xFF000000));
        public static Color Blue => new Color(unchecked((int)0xFF0000FF));
        public static Color DarkGray => new Color(unchecked((int)0xFFA9A9A9));
        public static Color DarkSlateGray => new Color(unchecked((int)0xFF2F4F4F));
        public static Color Gray => new Color(unchecked((int)0xFF808080));
        public static Color LightBlue => new Color(unchecked((int)0xFFADD8E6));
        public static Color LightGray => new Color(unchecked((int)0xFFD3D3D3));
        public static Color Red => new Color(unchecked((int)0xFFFF0000));
        public static Color Transparent => new Color(0x00FFFFFF);
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static Color WhiteSmoke => new Color(unchecked((int)0xFFF5F5F5));

        public static implicit operator int(Color color) => color.argb;
        public static bool operator ==(Color left, Color right) => left.argb == right.argb;
        public static bool operator !=(Color left, Color right) => left.argb != right.argb;
        public override bool Equals(object obj) => obj is Color c && c.argb == argb;
        public override int GetHashCode() => argb;
        public override string ToString() => "#" + ((uint)argb).ToString("X8");
    }

    public enum Format
    {
        Translucent = -3,
        Rgba8888 = 1,
    }

    [Flags]
    public enum PaintFlags
    {
        UnderlineText = 8,
    }

    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
    }

    // A blank bitmap: it has a size and no pixels.
    public sealed class Bitmap : Java.Lang.Object
    {
        internal Bitmap(int width, int height)
        {
            if (width <= 0 || height <= 0)
                throw new ArgumentException("width and height must be > 0");
            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }

        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height);

        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            if (x < 0 || y < 0 || x + width > source.Width || y + height > source.Height)
                throw new ArgumentException("x + width must be <= bitmap.width() and y + height must be <= bitmap.height()");
            if (m == null)
                return new Bitmap(width, height);
            // The new size is the bounding box of the transformed rectangle.
            double w = Math.Abs(m.A * width) + Math.Abs(m.B * height);
            double h = Math.Abs(m.C * width) + Math.Abs(m.D * height);
            return new Bitmap((int)Math.Round(w), (int)Math.Round(h));
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new Bitmap(dstWidth, dstHeight);

        // Writes the JPEG frame header (start, size, end) so that BitmapFactory reads the size back.
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            if (quality < 0 || quality > 100)
                throw new ArgumentException("quality must be 0..100");
            stream.Write(new byte[]
            {
                0xFF, 0xD8, 0xFF, 0xC0, 0, 17, 8,
                (byte)(Height >> 8), (byte)Height, (byte)(Width >> 8), (byte)Width,
                3, 1, 0x22, 0, 2, 0x11, 1, 3, 0x11, 1, 0xFF, 0xD9,
            });
            return true;
        }

        public sealed class CompressFormat : Java.Lang.Object
        {
            readonly string name;
            CompressFormat(string name) { this.name = name; }
            public static CompressFormat Jpeg { get; } = new CompressFormat("JPEG");
            public override string ToString() => name;
        }

        public sealed class Config : Java.Lang.Object
        {
            readonly string name;
            Config(string name) { this.name = name; }
            public static Config Argb8888 { get; } = new Config("ARGB_8888");
            public override string ToString() => name;
        }
    }

    public class BitmapFactory : Java.Lang.Object
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; }
            public int OutHeight { get; set; }
            public int OutWidth { get; set; }
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => Decode(new MemoryStream(data, offset, length), null);
        public static Bitmap DecodeFile(string pathName) => DecodeFile(pathName, null);
        public static Task<Bitmap> DecodeFileAsync(string pathName, Options opts) => Task.Run(() => DecodeFile(pathName, opts));
        public static Bitmap DecodeStream(Stream stream) => Decode(stream, null);

        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            try
            {
                using (var s = File.OpenRead(pathName))
                    return Decode(s, opts);
            }
            catch (IOException)
            {
                return null;
            }
        }

        // Reads only the image size from a PNG, GIF or JPEG header; anything else decodes to null.
        static Bitmap Decode(Stream stream, Options opts)
        {
            var ms = new MemoryStream();
            stream.CopyTo(ms);
            byte[] b = ms.ToArray();
            int w = 0, h = 0;
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                w = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
                h = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
            }
            else if (b.Length >= 10 && b[0] == 'G' && b[1] == 'I' && b[2] == 'F')
            {
                w = b[6] | b[7] << 8;
                h = b[8] | b[9] << 8;
            }
            else if (b.Length >= 4 && b[0] == 0xFF && b[1] == 0xD8)
            {
                int i = 2;
                while (i + 8 < b.Length && b[i] == 0xFF)
                {
                    int marker = b[i + 1];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = b[i + 5] << 8 | b[i + 6];
                        w = b[i + 7] << 8 | b[i + 8];
                        break;
                    }
                    i += 2 + (b[i + 2] << 8 | b[i + 3]);
                }
            }
            if (w <= 0 || h <= 0)
                return null;

            int sample = 1;
            while (opts != null && sample * 2 <= opts.InSampleSize)
                sample *= 2;
            w = (w + sample - 1) / sample;
            h = (h + sample - 1) / sample;
            if (opts != null)
            {
                opts.OutWidth = w;
                opts.OutHeight = h;
                if (opts.InJustDecodeBounds)
                    return null;
            }
            return new Bitmap(w, h);
        }
    }

    public class Canvas : Java.Lang.Object
    {
        public Canvas(Bitmap bitmap) { Bitmap = bitmap; }
        internal Bitmap Bitmap { get; }
    }

    // Keeps the linear part of the transform; enough to size a rotated or mirrored bitmap.
    public class Matrix : Java.Lang.Object
    {
        internal double A = 1, B, C, D = 1;

        public bool PostRotate(float degrees)
        {
            double r = degrees * Math.PI / 180, cos = Math.Cos(r), sin = Math.Sin(r);
            if (degrees % 90 == 0)
            {
                cos = Math.Round(cos);
                sin = Math.Round(sin);
            }
            (A, B, C, D) = (cos * A - sin * C, cos * B - sin * D, sin * A + cos * C, sin * B + cos * D);
            return true;
        }

        public bool PreScale(float sx, float sy)
        {
            (A, B, C, D) = (A * sx, B * sy, C * sx, D * sy);
            return true;
        }
    }

    // Text is measured with a plain model: each character is 0.55 of the text size wide.
    public class Paint : Java.Lang.Object
    {
        internal Typeface CurrentTypeface;
        internal Style PaintStyle;

        public bool AntiAlias { get; set; }
        public Color Color { get; set; } = Color.Black;
        public float StrokeWidth { get; set; }
        public float TextSize { get; set; } = 12;

        public float Ascent() => -0.928f * TextSize;
        public float MeasureText(string text) => text.Length * 0.55f * TextSize;
        public void SetStyle(Style style) { PaintStyle = style; }
        public Typeface SetTypeface(Typeface typeface) { CurrentTypeface = typeface; return typeface; }

        public void GetTextBounds(string text, int start, int end, Rect bounds)
        {
            bounds.Left = 0;
            bounds.Top = -(int)Math.Round(0.711f * TextSize);
            bounds.Right = (int)Math.Round(MeasureText(text.Substring(start, end - start)));
            bounds.Bottom = 0;
        }

        public class FontMetricsInt : Java.Lang.Object
        {
            public int Ascent;
            public int Bottom;
            public int Descent;
            public int Top;
        }

        public sealed class Style : Java.Lang.Object
        {
            readonly string name;
            Style(string name) { this.name = name; }
            public static Style Stroke { get; } = new Style("STROKE");
            public override string ToString() => name;
        }
    }

    public class PorterDuff : Java.Lang.Object
    {
        public sealed class Mode : Java.Lang.Object
        {
            readonly string name;
            Mode(string name) { this.name = name; }
            public static Mode Darken { get; } = new Mode("DARKEN");
            public static Mode SrcIn { get; } = new Mode("SRC_IN");
            public override string ToString() => name;
        }
    }

    public sealed class Rect : Java.Lang.Object
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public int Width() => Right - Left;
        public int Height() => Bottom - Top;
    }

    public class RectF : Java.Lang.Object
    {
        public float Left;
        public float Top;
        public float Right;
        public float Bottom;

        public RectF(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }

    public class Typeface : Java.Lang.Object
    {
        readonly string name;
        internal Typeface(string name, TypefaceStyle style) { this.name = name; Style = style; }
        internal TypefaceStyle Style { get; }

        public static Typeface Default { get; } = new Typeface("sans-serif", TypefaceStyle.Normal);
        public static Typeface DefaultBold { get; } = new Typeface("sans-serif", TypefaceStyle.Bold);
        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path) => new Typeface(path, TypefaceStyle.Normal);
        public override string ToString() => name;
    }
}
