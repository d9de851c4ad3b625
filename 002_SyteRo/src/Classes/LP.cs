using Android.Views;

namespace SyteRo.Classes
{
	/// <summary>
	/// Short aliases for ViewGroup.LayoutParams.MatchParent and WrapContent, used in layouts built
	/// in code.
	/// </summary>
	public class LP
	{
		public static int MatchParent { get { return ViewGroup.LayoutParams.MatchParent; } }
		public static int WrapContent { get{ return ViewGroup.LayoutParams.WrapContent; } }

		public LP ()
		{
		}
	}
}
