/*
 * Exposes the Android layout size constants under shorter names for layout code.
 */
using Android.Views;

namespace SyteRo.Classes
{
	public class LP
	{
		public const int MatchParent = ViewGroup.LayoutParams.MatchParent;
		public const int WrapContent = ViewGroup.LayoutParams.WrapContent;

		public LP ()
		{
		}
	}
}
