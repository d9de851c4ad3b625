/*
 * Shows a screen where the user types a match number, checks it through the shared MatchReport
 * model, and opens UpdateMatchActivity when the check succeeds. OnCreate builds the layout and
 * then puts a fresh report model into Global, flagged for reporting by number. Pressing Enter or
 * the search button runs CheckMatch, which disables the button, subscribes to the model's check
 * events and starts the check. If the match is open, the done handler subscribes to the match-info
 * events and requests the info. Every handler unsubscribes its own pair first and runs on the UI
 * thread; failures re-enable the button and show an alert.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using LayoutParams = Android.Views.ViewGroup.LayoutParams;
using Android.Widget;
using Android.Text;
using Android.Graphics;

using TalreLio;
using SyteRo.CustomUIControl;
using SyteRo.Helper;
using TalreLio.ViewModel;
using System.Net;

namespace SyteRo.Activities.UpdateMatch
{
	[Activity (Label = "Kamptjek", ScreenOrientation = ScreenOrientation.Portrait,WindowSoftInputMode=SoftInput.StateVisible)]			
	public class MatchCheckActivity : BaseActivity
	{
        /// <summary>
        /// Match number entry, limited to digits and at most 6 characters.
        /// </summary>
        private EditText txtMatch;
		/// <summary>
		/// Its Enabled flag also marks a check in progress: CheckMatch returns early while it is
		/// false, so repeated Enter presses or taps are ignored.
		/// </summary>
		private ShinyButton btnSearch;
      
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			SetContentView (Resource.Layout.MatchCheckActivity);
			FindViewById<ImageView> (Resource.Id.ivBackground).LoadImageResource (this, Resource.Mipmap.Background);

            contentLayout = FindViewById<RelativeLayout>(Resource.Id.clMain);
			SetTitle ("Indberet resultat");

			HideBottomBar ();
			SetupNavigationBar (true, true, false);
			Render ();
            // Replaces any earlier report in Global, so each creation of this screen starts from a
            // new model.
            CreateModal();
  
		}


        private static void CreateModal()
        {
            Global.GetInstance().MatchReport = new MatchReportModel();
            Global.Instance.MatchReport.DeviceId = Global.Instance.PreferredDeviceId;
            Global.GetInstance().MatchReport.reportByNUmber = true;
        }


		private void Render()
		{
            #region Label: kamp nr:

            var lableKampNr = new TextView(this);
            var paramsHif = new RelativeLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            paramsHif.AddRule(LayoutRules.CenterHorizontal);
            paramsHif.SetMargins(0, DisplayHelper.GetPixelsFromDips(20), 0, 0);
            lableKampNr.LayoutParameters = paramsHif;
            lableKampNr.SetTextColor(Color.White);
            lableKampNr.SetTextSize(Android.Util.ComplexUnitType.Sp, 12);
            lableKampNr.SetBackgroundColor(Android.Graphics.Color.Transparent);
            lableKampNr.Text = "Kamp nr:";
            contentLayout.AddView(lableKampNr);

            #endregion

            #region Textbox: KampNr

            txtMatch = new EditText(this);
            var paramsEdit = new RelativeLayout.LayoutParams(DisplayHelper.GetPixelsFromDips(200), LayoutParams.WrapContent);
            paramsEdit.AddRule(LayoutRules.CenterHorizontal);
            paramsEdit.SetMargins(0, DisplayHelper.GetPixelsFromDips(55), 0, 0);
            txtMatch.LayoutParameters = paramsEdit;
            txtMatch.Gravity = GravityFlags.Center;
            txtMatch.SetTextColor(Android.Graphics.Color.White);
            txtMatch.SetTextSize(Android.Util.ComplexUnitType.Sp, 20);
            txtMatch.SetSingleLine(true);
            txtMatch.InputType = Android.Text.InputTypes.ClassNumber;
            // The id lets the button's Below rule anchor to this text box; without it the rule
            // would have no target.
            txtMatch.Id = 201;
            txtMatch.SetFilters(new IInputFilter[] { new Android.Text.InputFilterLengthFilter(6) });

            //enter key
            txtMatch.KeyPress += (sender, e) =>
            {
                // Key events arrive for both down and up, so only Down triggers the check,
                // avoiding a double run per press. Other keys set Handled false so typing still
                // reaches the box.
                if (e.Event.Action == KeyEventActions.Down && e.KeyCode == Keycode.Enter)
                {
                    this.RunOnUiThread(() => 
                    {
                        CheckMatch();
                    });
                 
                    e.Handled = true;
                }
                else
                    e.Handled = false;
            };

            contentLayout.AddView(txtMatch);

            #endregion

            #region Button: Search

            btnSearch = new ShinyButton(this, "Søg", 20);
            // Button is 140x45 dp, 30 dp below the text box and centred.
            btnSearch.LayoutParameters = new RelativeLayout.LayoutParams(DisplayHelper.GetPixelsFromDips(140), DisplayHelper.GetPixelsFromDips(45));
            (btnSearch.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(0, DisplayHelper.GetPixelsFromDips(30), 0, 0);
            (btnSearch.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterHorizontal);
            (btnSearch.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, txtMatch.Id);
            contentLayout.AddView(btnSearch);
            btnSearch.Click += delegate
            {
                CheckMatch();
            };

            #endregion
		}


        protected override void OnResume()
        {
            base.OnResume();
            // Clears the number on every resume, including when returning from
            // UpdateMatchActivity.
            txtMatch.Text="";
        }

        protected override void OnDestroy()
        {
            // Removes both subscription pairs in case the screen closes while a request is
            // pending; removing a handler that is not attached does nothing.
            UnWireChechMatchEvets();
            UnwireGetMatchInfoEvents();
            base.OnDestroy();
        }

     

		private void CheckMatch()
		{
            this.RunOnUiThread(() =>
            {
                // Empty input or a check already running ends here without starting a request.
                if (txtMatch.Text.Length == 0 || !btnSearch.Enabled)
                    return;


                ShowProgress(true);

                btnSearch.Enabled = false;

                txtMatch.ClearFocus(); //otherwise keyboard keep showing

                // Handlers are attached before the model's check is started, so they are in place
                // when it reports.
                WireCheckMatchEvents();
                var model = Global.GetInstance().MatchReport;
                model.MatchId = txtMatch.Text;
                model.CheckMatch();
            });
		}
                         

		private void WireCheckMatchEvents()
		{
            Global.GetInstance().MatchReport.OnCheckMatchDone += HandleOnCheckMatchDone;
            Global.GetInstance().MatchReport.OnCheckMatchError += HandleOnCheckMatchError;
		}

		private void UnWireChechMatchEvets()
		{
            Global.GetInstance().MatchReport.OnCheckMatchDone -= HandleOnCheckMatchDone;
            Global.GetInstance().MatchReport.OnCheckMatchError -= HandleOnCheckMatchError;
		}


        private void HandleOnCheckMatchDone(object sender, MatchReportModelEventArgs e)
        {
            this.RunOnUiThread(() =>
            {
                // Unsubscribing here means the next CheckMatch can subscribe again without
                // handlers being attached twice.
                UnWireChechMatchEvets();
                var res = e.Result;

                switch (res)
                {
                    // Both results show the same alert and end the busy state.
                    case MatchReportModel.MatchCheckResult.No_Authorization:
                    case MatchReportModel.MatchCheckResult.NotOpen:
                        {
                            HideProgress();
                            DialogHelper.ShowAlertDialog(this, "Kampen er ikke åben", "");
                            btnSearch.Enabled=true;
                            break;
                        }
                    case MatchReportModel.MatchCheckResult.Open:
                        {
                            // Progress stays visible and the button stays disabled through this
                            // second request; the match-info handlers end both.
                            WireGetMatchInfoEvents();
                            Global.GetInstance().MatchReport.GetMatchInfoByNumber();
                            break;
                        }
                }
            });
        }

		private void HandleOnCheckMatchError(object sender, MatchReportModelEventArgs e)
		{
            this.RunOnUiThread(() =>
            {
                UnWireChechMatchEvets();
                HideProgress();
                btnSearch.Enabled=true;

                // The exact type is compared, so only a plain WebException shows its message; any
                // other exception, including a subclass, gets the general alert.
                if (e.Exception.GetType() == typeof(WebException))
                {
                    WebException w = (WebException)e.Exception;
                    DialogHelper.ShowAlertDialog(this, "WebException\n\n" + w.Message, "");
                    return;
                }

                DialogHelper.ShowAlertDialog(this, "Kampen kunne ikke tjekkes", "");
            });
		}

		private void WireGetMatchInfoEvents()
		{
            Global.GetInstance().MatchReport.OnMatchInfoReady += HandleOnMatchInfoReady;
            Global.GetInstance().MatchReport.OnMatchInfoUnvalible += HandleOnMatchInfoUnavaliable;
		}

		private void UnwireGetMatchInfoEvents()
		{
            Global.GetInstance().MatchReport.OnMatchInfoReady -= HandleOnMatchInfoReady;
            Global.GetInstance().MatchReport.OnMatchInfoUnvalible -= HandleOnMatchInfoUnavaliable;
		}

		private void HandleOnMatchInfoReady(object sender, EventArgs e)
		{
			this.RunOnUiThread (() => 
			{
				UnwireGetMatchInfoEvents ();
				HideProgress ();
                btnSearch.Enabled=true;
                // Sets the button visible before leaving, so it is shown when the user comes back.
                btnSearch.Visibility = ViewStates.Visible;

				// The intent carries no extras.
				StartActivity(new Intent(this, typeof(UpdateMatchActivity)));
			});
		}

        private void HandleOnMatchInfoUnavaliable(object sender, EventArgs e)
        {
			this.RunOnUiThread (() => 
			{
				UnwireGetMatchInfoEvents ();
				HideProgress ();
	
                btnSearch.Enabled=true;
                // The button is re-enabled so the user can retry with the same or another number.
                DialogHelper.ShowAlertDialog(this, "Kamp data kunne ikke hentes", "");
            });
        }
	}
}
