/*
 * Fragment base class whose HideBottomBar sets the tn_bar RelativeLayout in the fragment's View to
 * Gone, and does nothing when the fragment has no View.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using TalreLio;
using ReactiveUI;

namespace SyteRo.Activities.Base
{
    public class BaseFragment : ReactiveFragment
    {
        protected void HideBottomBar()
        {
            if (View == null) return;
            if (View.FindViewById<RelativeLayout>(Resource.Id.tn_bar).IsNotNull())
            {
                View.FindViewById<RelativeLayout>(Resource.Id.tn_bar).Visibility = ViewStates.Gone;
            }
        }
    }
}
