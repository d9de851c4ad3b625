/*
 * Inflates a new EditText from the MyTextFiel layout through the given context's inflater service.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using SyteRo.Classes.Helper;

namespace SyteRo.Classes.Helper
{
    public static class LayoutHelper
    {
        public static class Inflater
        {
            public static EditText GetTextInput(Context context)
            {
                LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);

                // No parent is passed, so the caller must attach the view; the cast throws unless
                // the layout's root is an EditText.
                var textInput = (EditText)inflater.Inflate(Resource.Layout.MyTextFiel, null);

                return textInput;
            }
        }
    } 
}
