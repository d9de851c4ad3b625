// Stands in for the Android API (Android.Media): reads the orientation tag from a JPEG's Exif block.
using System.IO;

namespace Android.Media
{
    public enum Orientation
    {
        Normal = 1,
        FlipHorizontal = 2,
        Rotate180 = 3,
        FlipVertical = 4,
        Rotate90 = 6,
        Rotate270 = 8,
    }

    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";

        readonly int? orientation;

        public ExifInterface(string filename)
        {
            byte[] b = File.ReadAllBytes(filename);
            for (int i = 2; i + 4 < b.Length && b[0] == 0xFF && b[1] == 0xD8 && b[i] == 0xFF; i += 2 + (b[i + 2] << 8 | b[i + 3]))
            {
                if (b[i + 1] != 0xE1 || i + 18 > b.Length || b[i + 4] != 'E' || b[i + 5] != 'x')
                    continue;
                int tiff = i + 10;
                bool le = b[tiff] == 'I';
                int U16(int p) => le ? b[p] | b[p + 1] << 8 : b[p] << 8 | b[p + 1];
                int U32(int p) => le ? U16(p) | U16(p + 2) << 16 : U16(p) << 16 | U16(p + 2);
                int ifd = tiff + U32(tiff + 4);
                for (int n = 0, count = U16(ifd); n < count && ifd + 14 + n * 12 <= b.Length; n++)
                    if (U16(ifd + 2 + n * 12) == 0x0112)
                        orientation = U16(ifd + 2 + n * 12 + 8);
                break;
            }
        }

        public int GetAttributeInt(string tag, int defaultValue) => tag == TagOrientation && orientation.HasValue ? orientation.Value : defaultValue;
    }
}
