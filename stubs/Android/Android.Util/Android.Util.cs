// Stands in for the Android API (Android.Util).
using System;
using System.Text;

namespace Android.Util
{
    public interface IAttributeSet
    {
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
    }

    public enum DisplayMetricsDensity
    {
        Default = 160,
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; }
        public DisplayMetricsDensity DensityDpi { get; set; }
        public int HeightPixels { get; set; }
        public float ScaledDensity { get; set; }
        public int WidthPixels { get; set; }
    }

    public class TypedValue : Java.Lang.Object
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            switch (unit)
            {
                case ComplexUnitType.Dip: return value * metrics.Density;
                case ComplexUnitType.Sp: return value * metrics.ScaledDensity;
                default: return value;
            }
        }
    }

    public sealed class Log : Java.Lang.Object
    {
        public static int Verbose(string tag, string msg)
        {
            var line = "V/" + tag + ": " + msg;
            Console.Error.WriteLine(line);
            return line.Length;
        }
    }

    [Flags]
    public enum Base64Flags
    {
        Default = 0,
    }

    public class Base64 : Java.Lang.Object
    {
        // Default wraps lines at 76 characters and ends with a newline, as Android does.
        public static string EncodeToString(byte[] input, Base64Flags flags)
        {
            var s = Convert.ToBase64String(input);
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i += 76)
                sb.Append(s, i, Math.Min(76, s.Length - i)).Append('\n');
            return sb.ToString();
        }
    }

    public sealed class Size : Java.Lang.Object
    {
    }
}
