using Android.App;
using Android.OS;
using Android.Views;

namespace SyteRo.Activities.JALLALIXActivity.DialogContent
{
	/// <summary>
	/// Titled dialog that shows a content view, such as a TaskStatusDialog. The content is set when
	/// the dialog is first shown.
	/// </summary>
	public class JALLALIXActivityDialog<TContent> : Dialog where TContent : View
	{
		readonly string title;
		readonly TContent content;

		public JALLALIXActivityDialog(Activity activity, string title, TContent content) : base(activity, 0)
		{
			this.title = title;
			this.content = content;
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetTitle(title);
			SetContentView(content);
		}
	}
}
