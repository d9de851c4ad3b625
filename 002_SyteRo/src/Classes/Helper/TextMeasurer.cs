/*
 * Measures the pixel width of text for a given colour, size and typeface, using one anti-aliased
 * Android Paint that is held until Finish. Callers set the visuals first with one of the
 * SetVisuals overloads, then call MeasureWidth as often as needed.
 */
using Android.Content;
using Android.Graphics;

namespace SyteRo.Classes.Helper
{
    public class TextMeasurer
    {
        private Paint p = null;
        private Context context = null;

        public TextMeasurer(Context context)
        {
            this.context = context;
            p = new Paint();
            p.AntiAlias = true;
        }


        public void SetVisuals(Color color, float textSize)
        {
            p.Color = color;
            p.TextSize = textSize;
        }

        /// <summary>
        /// Passing false leaves whatever typeface an earlier call set; it does not reset to normal.
        /// </summary>
        public void SetVisuals(Color color, float textSize, bool bold)
        {
            p.Color = color;
            p.TextSize = textSize;
            if (bold == true)
            {
                p.SetTypeface(Typeface.DefaultBold);
            }
        }

        public void SetVisuals(Color color, float textSize, Typeface typeFace)
        {
            p.Color = color;
            p.TextSize = textSize;
            Typeface face = typeFace;
            p.SetTypeface(face);
        }

        /// <summary>
        /// The font is loaded from the app's assets through the stored context on every call.
        /// </summary>
        public void SetVisuals(Color color, float textSize, string fontFile)
        {
            p.Color = color;
            p.TextSize = textSize;
            Typeface face = Typeface.CreateFromAsset(context.Assets, fontFile);
            p.SetTypeface(face);
        }


        /// <summary>
        /// Any failure returns 0. After Finish the paint is null, so calls here also return 0
        /// through the catch.
        /// </summary>
        public float MeasureWidth(string str)
        {
            try
            {
                return p.MeasureText(str);
            }
            catch
            {
                return 0;
            }
        }

        public void Finish()
        {
            p.Dispose();
            p = null;
        }
    }
}
