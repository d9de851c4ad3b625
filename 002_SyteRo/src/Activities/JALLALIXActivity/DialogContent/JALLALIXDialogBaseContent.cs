using Android.Content;
using Android.Widget;

namespace SyteRo.Activities.JALLALIXActivity.DialogContent
{
	/// <summary>
	/// Base of the views shown in a JALLALIXActivityDialog: a RelativeLayout that hands out ids for
	/// the controls it builds in code.
	/// </summary>
	public class JALLALIXDialogBaseContent : RelativeLayout
	{
		/// <summary>
		/// Ids handed out by NextControlId start at 201 and go up by one for each call.
		/// </summary>
		protected int controlId = 200;

		public JALLALIXDialogBaseContent(Context context) : base(context)
		{
		}

		protected int NextControlId()
		{
			controlId++;
			return controlId;
		}

		protected int Pixels(int dips)
		{
			return dips.Pixels();
		}
	}
}
