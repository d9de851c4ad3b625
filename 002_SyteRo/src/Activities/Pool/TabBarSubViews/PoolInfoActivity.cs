/*
 * Shows the district contact details, comment and booking list for the current pool, building
 * every view in code. The data is either handed over ready-made through Global.Instance.PoolInfo,
 * or fetched by a PoolInfoViewModel whose events are wired only for that fetch path. OnDataReady
 * and failure events are passed to the UI thread, where Render either starts a load (no data yet)
 * or builds the whole screen in one pass. The active flag drops event results that arrive while
 * the activity is paused, and rendered makes OnResume retry Render until a full build has
 * happened. View IDs for RelativeLayout rules come from one increasing counter shared by
 * everything Render creates.
 */
using Android.App;
using Android.Content.PM;
using Android.Content;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using SyteRo.Classes;
using SyteRo.Helper;
using TalreLio;
using TalreLio.DAL.WebService.AppService;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.Helper;
using TalreLio.ViewModel;
using SyteRo.CustomUIControl;
using AlreTor.Analytics.Core;
using AlreTor.Analytics.Firebase.Droid;
using Android.Runtime;

namespace SyteRo.Activities.Pool.TabBarSubViews
{
    [Activity(Label = "PoolInfoActivity")]
    public class PoolInfoActivity : BaseActivity
    {
        /// <summary>
        /// Replaced whenever CreateModel runs; Render treats a null Data on it as the signal to
        /// start a service load.
        /// </summary>
        private PoolInfoViewModel model;
        /// <summary>
        /// Counter behind NextControlId; it is pre-incremented, so the first generated ID is 901,
        /// and it is never reset.
        /// </summary>
        private int controlId = 900;
        /// <summary>
        /// True from OnCreate/OnResume until OnPause; the model event handlers return early while
        /// it is false, so no UI work is queued for a paused screen.
        /// </summary>
        private bool active;
        /// <summary>
        /// Set only at the very end of a Render that found data, so OnResume keeps calling Render
        /// until the screen has actually been built once.
        /// </summary>
        private bool rendered;

        /// <summary>
        /// Looked up again by ID 50010 on every click of the info-link button that has more than
        /// one link; it is not created here.
        /// </summary>
        ExtendedSpinner extSpinner;

        /// <summary>
        /// With preloaded PoolInfo the screen is built immediately and rendered becomes true, so
        /// the following OnResume does nothing. Without it the model is only created and wired, and
        /// the first Render comes from OnResume, which then calls Load because Data is null.
        /// </summary>
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            // Set before any load starts so that an early event is not discarded.
            active = true;
            SetContentView(Resource.Layout.LayoutTournamentPoolInfo);
            // Assigns the inherited contentLayout field, which Render uses as the parent of the
            // info box.
            contentLayout = FindViewById<RelativeLayout>(Resource.Id.contentLayout);

            if (Global.Instance.PoolInfo != null)
            {
                CreateModel(Global.Instance.PoolInfo);
                Render();
                return;
            }
            CreateModel();
        }

        /// <summary>
        /// Clearing active here means a load that finishes while paused is ignored; rendered stays
        /// false, so OnResume calls Render again and reads model.Data afresh.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();

            HideProgress();
            active = false;
        }

        /// <summary>
        /// Runs after OnCreate as well as after each pause.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            active = true;

            // When the data is still missing, Render issues Load again, so a load that failed or
            // was dropped is retried on every resume.
            if (!rendered)
            {
                Render();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Clears the shared handover value so that a later instance of this screen does not
            // pick up this pool's data.
            Global.Instance.PoolInfo = null;
        }

        #region create/wire/unwire model

        /// <summary>
        /// Any earlier model is unwired first so its events can no longer reach this activity. With
        /// data given, it is assigned directly and no events are wired, because Render will not
        /// need to load. Global.Instance.Pool must be set, since its ID is read unconditionally.
        /// </summary>
        private void CreateModel(PoolInfo data = null)
        {
            if (model != null)
            {
                UnwireModel();
            }

            model = new PoolInfoViewModel(Global.Instance.Pool.ID);

            if(data == null)
            {
                WireModel();
                return;
            }
            model.Data = data;
        }

        /// <summary>
        /// Both the general failure and the service-load failure go to the same handler.
        /// </summary>
        private void WireModel()
        {
            model.OnDataReady += HandleModelOnDataReady;
            model.OnFailure += HandleModelOnFailure;
            model.OnServiceDataLoadFailure += HandleModelOnFailure;
        }

        /// <summary>
        /// Removes exactly the three subscriptions WireModel adds; keep the two methods in step
        /// when an event is added.
        /// </summary>
        private void UnwireModel()
        {
            model.OnDataReady -= HandleModelOnDataReady;
            model.OnFailure -= HandleModelOnFailure;
            model.OnServiceDataLoadFailure -= HandleModelOnFailure;
        }

        /// <summary>
        /// Ignored while paused. Otherwise progress is hidden and Render runs on the UI thread,
        /// since views may only be changed there; at that point Data is expected to be filled, and
        /// if it is still null Render starts another load instead.
        /// </summary>
        private void HandleModelOnDataReady(object sender, ViewModelEventArgs e)
        {
            if (!active)
            {
                return;
            }
            RunOnUiThread(() =>
            {
                HideProgress();
                Render();
            });
        }

        /// <summary>
        /// Shows a fixed message in dark gray instead of content; rendered stays false, so the next
        /// resume tries again.
        /// </summary>
        private void HandleModelOnFailure(object sender, ViewModelEventArgs e)
        {
            if (!active)
            {
                return;
            }
            RunOnUiThread(() =>
            {
                ShowNoResultMessage(Android.Graphics.Color.DarkGray, "Pulje info ikke tilgængelig");
            });
        }

        #endregion

        #region data lifecycle

        /// <summary>
        /// Shows the progress indicator and asks the model to fetch; the result comes back only
        /// through the handlers wired in WireModel.
        /// </summary>
        public void Load()
        {
            ShowProgress(false);
            model.LoadServiceData();
        }

        #endregion

        #region render

        /// <summary>
        /// Builds the whole screen into contentLayout in one pass. Views are only ever added, never
        /// removed, which is why the rendered flag must stop a second call after a successful
        /// build.
        /// </summary>
        private void Render()
        {
            RelativeLayout contentView;

            // Returns before any view is made; the data-ready handler calls Render again once the
            // load completes.
            if (model.Data == null)
            {
                Load();
                return;
            }


            // A single pooled row shows only the row name; otherwise the row name and the pool
            // name are both shown in the sub header.
            if (Global.Instance.SinglePooledRow)
                SetupSubHeader(Global.Instance.Row.Name, GravityFlags.Left | GravityFlags.CenterVertical);
            else
                SetupSubHeader(Global.Instance.Row.Name, Global.Instance.Pool.Name, GravityFlags.Left | GravityFlags.CenterVertical);

            // Used as the left, right and bottom margin of the info box.
            int marginSides = GlobalUI.Instance.BaseSideMargin;

            // The box is placed below the view with ID 50000 and hosts the scroll view that
            // carries all other content.
            var infoBox = SyteRo.Helper.UIHelper.InfoBoxFactory.Create(this, 10, "Forbund/region/kreds");
            infoBox.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            (infoBox.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(marginSides, 0, marginSides, marginSides);
            (infoBox.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, 50000);
            contentLayout.AddView(infoBox);

            // contentView, returned through the out parameter, is the RelativeLayout that every
            // later view is added to; only the scroll view itself is attached to the info box.
            var scrollView = GetScrollView(out contentView);
            infoBox.AddView(scrollView);

            // Left inset shared by the address texts, the comment block and several right margins.
            var marginLeft = DisplayHelper.GetPixelsFromDips(10);

            // District name
            var txtDistrictName = UIHelper.TextViewFactory.Create(this, model.Data.DistrictName, marginLeft, DisplayHelper.GetPixelsFromDips(10), ViewGroup.LayoutParams.MatchParent, Android.Graphics.Color.Black, 14, true, GravityFlags.Left, false);
            contentView.AddView(txtDistrictName);

            // The three address lines sit at fixed top offsets of 10, 25 and 40 dp inside
            // contentView rather than being chained with layout rules.
            var txtDistrictAddress = UIHelper.TextViewFactory.Create(this, model.Data.DistrictAddress, marginLeft, DisplayHelper.GetPixelsFromDips(25), ViewGroup.LayoutParams.MatchParent, Android.Graphics.Color.Black, 14, true, GravityFlags.Left, false);
            contentView.AddView(txtDistrictAddress);

            // Zip and city are joined with one space, e.g. "1234" and "Town" give "1234 Town";
            // null values format as empty text.
            var txtDistrictZipCity = UIHelper.TextViewFactory.Create(this, string.Format("{0} {1}", model.Data.DistrictZip, model.Data.DistrictCity), marginLeft, DisplayHelper.GetPixelsFromDips(40), ViewGroup.LayoutParams.MatchParent, Android.Graphics.Color.Black, 14, true, GravityFlags.Left, false);
            txtDistrictZipCity.Id = 10;
            contentView.AddView(txtDistrictZipCity);

            // Each contact button is a 50 dp square icon.
            var iconFillHeight = DisplayHelper.GetPixelsFromDips(50);

            var btnPhone = UIHelper.ButtonFactory.CreateLargeContactAndLinkIconButton(this, UIHelper.ButtonFactory.ContactAndLinkIcon.Phone, iconFillHeight, iconFillHeight);
            // A width of 0 with weight 1 lets the horizontal row share its width among the buttons
            // according to WeightSum.
            btnPhone.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1f);
            (btnPhone.LayoutParameters as LinearLayout.LayoutParams).BottomMargin = DisplayHelper.GetPixelsFromDips(30);
            // Without a phone number the button is disabled and dimmed to 35% opacity and gets no
            // click handler; the same pattern is used for email and homepage.
            if (model.Data.DistrictPhone.IsNullEmptyOrWhiteSpace())
            {
                btnPhone.Enabled = false;
                btnPhone.SetAlpha(0.35f);
            }
            else
            {
                btnPhone.Click += (a, b) =>
                {
                    try
                    {
                        // Any exception from starting the dialer is caught and discarded, so the
                        // tap simply does nothing.
                        IntentHelper.StartPhoneDialer(this, model.Data.DistrictPhone);
                    }
                    catch (Exception ex) { }
                };
            }

            var btnEmail = UIHelper.ButtonFactory.CreateLargeContactAndLinkIconButton(this, UIHelper.ButtonFactory.ContactAndLinkIcon.Email, iconFillHeight, iconFillHeight);
            btnEmail.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1f);
            (btnEmail.LayoutParameters as LinearLayout.LayoutParams).BottomMargin = DisplayHelper.GetPixelsFromDips(30);
            if (model.Data.DistrictEmail.IsNullEmptyOrWhiteSpace())
            {
                btnEmail.Enabled = false;
                btnEmail.SetAlpha(0.35f);
            }
            else
            {
                btnEmail.Click += (a, b) =>
                {
                    try
                    {
                        // Opens an email chooser to the district address with a fixed subject and
                        // an empty body; exceptions are discarded as for the phone button.
                        IntentHelper.StartEmailChooser(this, model.Data.DistrictEmail, $"Turneringsforespørgsel fra app", "");
                    }
                    catch (Exception ex) { }
                };
            }

            var btnGlobe = UIHelper.ButtonFactory.CreateLargeContactAndLinkIconButton(this, UIHelper.ButtonFactory.ContactAndLinkIcon.Globe, iconFillHeight, iconFillHeight);
            btnGlobe.Id = 8882;
            btnGlobe.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1f);
            (btnGlobe.LayoutParameters as LinearLayout.LayoutParams).BottomMargin = DisplayHelper.GetPixelsFromDips(30);

            if (model.Data.DistrictHomepage.IsNullEmptyOrWhiteSpace())
            {
                btnGlobe.Enabled = false;
                btnGlobe.SetAlpha(0.35f);
            }
            else
            {
                btnGlobe.Click += (a, b) =>
                {
                    try
                    {
                        IntentHelper.StartBrowser(this, model.Data.DistrictHomepage.EnsurePrefix("http://"));
                    }
                    catch (Exception ex) { }
                };
            }

            var linearLayButtons = new LinearLayout(this);
            linearLayButtons.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            // A generated ID is needed so the booking section can anchor below this row when there
            // is no comment.
            linearLayButtons.Id = NextControlId();
            linearLayButtons.Orientation = Orientation.Horizontal;
            // Every button has weight 1, so with a sum of 4 each of four buttons gets a quarter of
            // the width and with 3 each of three gets a third; the sum depends on whether InfoLink
            // has visible text.
            linearLayButtons.WeightSum = (model.Data.InfoLink.IsNullEmptyOrWhiteSpace() ? 3 : 4);
            (linearLayButtons.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = DisplayHelper.GetPixelsFromDips(85);

            contentView.AddView(linearLayButtons);

            linearLayButtons.AddView(btnPhone);
            linearLayButtons.AddView(btnEmail);
            linearLayButtons.AddView(btnGlobe);

            // The fourth, paragraph-icon button is added only when InfoLinks has at least one
            // entry.
            if (model.Data.InfoLinks != null && model.Data.InfoLinks.Count > 0)
            {
                var btnInfoLink = UIHelper.ButtonFactory.CreateLargeContactAndLinkIconButton(this, UIHelper.ButtonFactory.ContactAndLinkIcon.Paragraph, iconFillHeight, iconFillHeight);
                btnGlobe.Id = 8899;

                // Sets the button up as a combo button using a dialog-mode spinner.
                UIHelper.ComboButtonFactory.Configure(this, btnInfoLink, Android.Widget.SpinnerMode.Dialog);

                // With several links a chooser list is shown; with exactly one, that link is
                // opened straight away after RemoveSpacesAndTrim.
                btnInfoLink.Click += (a, b) =>
                {
                    if (model.Data.InfoLinks.Count > 1)
                    {
                        // The item-selected action is replaced on every click, so it always reads
                        // the current InfoLinks.
                        extSpinner = FindViewById<ExtendedSpinner>(50010);

                        if (extSpinner != null)
                        {
                            extSpinner.Visible();
                            // Index 0 is the cancel entry and is ignored; index n opens
                            // InfoLinks[n - 1]. With three links the items are 0 to 3, and
                            // choosing 2 opens InfoLinks[1].
                            extSpinner.ItemSelectedAction = (selectedIndex) =>
                            {
                                try
                                {
                                    if (selectedIndex > 0)
                                    {
                                        IntentHelper.StartBrowser(this, model.Data.InfoLinks[selectedIndex - 1]);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A browser launch failure shows an alert instead of being
                                    // discarded silently.
                                    DialogHelper.ShowAlertDialog(this, "Der skete en fejl ved åbning af web browser", "");
                                    return;
                                }
                            };
                        }

                        var adapter = UIHelper.ComboButtonFactory.CreateAdapter(this);

                        // Rebuilt on each click: the cancel entry first, then "Puljelink 1" to
                        // "Puljelink n", numbered by x starting at 1, so list positions match the
                        // index mapping above.
                        List<UIHelper.ComboButtonFactory.SpinnerItemData> profileSpinnerItems = new List<UIHelper.ComboButtonFactory.SpinnerItemData>();
                        profileSpinnerItems.Add(new UIHelper.ComboButtonFactory.SpinnerItemData("0", "Annuller", "", 0));

                        int x = 1;
                        model.Data.InfoLinks.ForEach(item =>
                        {
                            profileSpinnerItems.Add(new UIHelper.ComboButtonFactory.SpinnerItemData("2", $"Puljelink {x}", "", 0));
                            x++;
                        });

                        // Only the display text goes into the adapter; the other SpinnerItemData
                        // fields are not used here.
                        foreach (var item in profileSpinnerItems)
                        {
                            adapter.Add(item.DisplayText);
                        }

                        // The adapter is set and the selection cleared before PerformClick opens
                        // the chooser, so the list shows the items just built.
                        extSpinner.IgnoreItemSelectCount = true;
                        extSpinner.Prompt = "";
                        extSpinner.Adapter = adapter;
                        extSpinner.SetSelection(-1);
                        extSpinner.PerformClick();
                    }
                    else if (model.Data.InfoLinks.Count == 1)
                    {
                        try
                        {
                            IntentHelper.StartBrowser(this, model.Data.InfoLinks.First().RemoveSpacesAndTrim());
                        }
                        catch (Exception ex) { }
                    }
                };

                // Same equal-weight layout as the other three buttons.
                btnInfoLink.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1f);
                (btnInfoLink.LayoutParameters as LinearLayout.LayoutParams).BottomMargin = DisplayHelper.GetPixelsFromDips(30);
                linearLayButtons.AddView(btnInfoLink);
            }

            // Stays null when no comment is shown; the booking section uses this to choose what it
            // anchors below.
            TextView txtComment = null;

            // The comment block appears only when the comment has visible characters: a 1-pixel
            // separator at 160 dp, a heading at 180 dp and the text at 202 dp, all at fixed
            // offsets.
            if (model.Data.Comment.HasVisibleCharacters())
            {
                var topLine = UIHelper.LineFactory.Create(this, marginLeft, DisplayHelper.GetPixelsFromDips(160), ViewGroup.LayoutParams.MatchParent, 1, Android.Graphics.Color.DarkSlateGray);
                (topLine.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = marginLeft;

                contentView.AddView(topLine);

                contentView.AddView(UIHelper.TextViewFactory.Create(this, "Kommentarer", marginLeft, DisplayHelper.GetPixelsFromDips(180), ViewGroup.LayoutParams.MatchParent, Android.Graphics.Color.Black, 12, true, GravityFlags.Left, false));

                txtComment = UIHelper.TextViewFactory.Create(this, model.Data.Comment, marginLeft, DisplayHelper.GetPixelsFromDips(202), ViewGroup.LayoutParams.MatchParent, Android.Graphics.Color.Black, 12, false, GravityFlags.Left, false);

                (txtComment.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = marginLeft;

                // This fixed ID is what the booking separator refers to in its Below rule.
                txtComment.Id = 8883;

                contentView.AddView(txtComment);
            }

            // The booking section is built only when Bookings is non-null and has at least one
            // entry.
            if (model.Data.Bookings.NotNullAndAny())
            {
                // A 1-pixel-high dark slate gray bar used as a separator, anchored below the
                // comment if there is one, otherwise below the button row.
                var relContainer = new RelativeLayout(this);
                relContainer.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, 1);
                (relContainer.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, txtComment == null ? linearLayButtons.Id : txtComment.Id);
                (relContainer.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(10.Pixels(), 15.Pixels(), marginLeft, 0);
                relContainer.Id = NextControlId();

                relContainer.SetBackgroundColor(Android.Graphics.Color.DarkSlateGray);

                contentView.AddView(relContainer);

                // The section heading sits directly below the separator.
                var txtBookingHeader = new TextView(this);
                txtBookingHeader.SetTextSize(Android.Util.ComplexUnitType.Sp, 11);
                txtBookingHeader.SetTextColor(Android.Graphics.Color.Black);
                txtBookingHeader.SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);
                txtBookingHeader.Text = "Karantæner";
                txtBookingHeader.LayoutParameters = new RelativeLayout.LayoutParams(LP.WrapContent, LP.WrapContent);
                (txtBookingHeader.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, relContainer.Id);
                (txtBookingHeader.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(10.Pixels(), 10.Pixels(), marginLeft, 0);
                txtBookingHeader.Id = NextControlId();
                contentView.AddView(txtBookingHeader);

                // A 20-pixel-high light gray bar holds the two column titles: one at the left and
                // one aligned to the right edge.
                var relWrapBookingTitles = new RelativeLayout(this);
                relWrapBookingTitles.SetBackgroundColor(Android.Graphics.Color.LightGray);
                relWrapBookingTitles.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, 20.Pixels());
                (relWrapBookingTitles.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, txtBookingHeader.Id);
                (relWrapBookingTitles.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(0, 10.Pixels(), 0, 0);
                relWrapBookingTitles.Id = NextControlId();
                contentView.AddView(relWrapBookingTitles);

                var txtBookingType = new TextView(this);
                txtBookingType.SetTextSize(Android.Util.ComplexUnitType.Sp, 11);
                txtBookingType.SetTextColor(Android.Graphics.Color.Black);
                txtBookingType.SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);
                txtBookingType.Text = "Spiller/Hold/Kampnr";
                txtBookingType.LayoutParameters = new RelativeLayout.LayoutParams(LP.WrapContent, LP.WrapContent);
                (txtBookingType.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
                (txtBookingType.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(10.Pixels(), 0, 0, 0);
                txtBookingType.Id = NextControlId();
                relWrapBookingTitles.AddView(txtBookingType);

                var txtBookingDateTitles = new TextView(this);
                txtBookingDateTitles.SetTextSize(Android.Util.ComplexUnitType.Sp, 11);
                txtBookingDateTitles.SetTextColor(Android.Graphics.Color.Black);
                txtBookingDateTitles.SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);
                txtBookingDateTitles.Text = "Off.Dato/KDage/KDato";
                txtBookingDateTitles.LayoutParameters = new RelativeLayout.LayoutParams(LP.WrapContent, LP.WrapContent);
                (txtBookingDateTitles.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
                (txtBookingDateTitles.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
                (txtBookingDateTitles.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(0, 0, 10.Pixels(), 0);
                txtBookingDateTitles.Id = NextControlId();
                relWrapBookingTitles.AddView(txtBookingDateTitles);

                // Each booking row is anchored below lastItem, which starts as the title bar and
                // is moved to each new row. With rows R1 and R2, R1 sits below the titles and R2
                // below R1.
                var lastItem = relWrapBookingTitles;

                model.Data.Bookings.ForEach(item =>
                {
                    // Each booking gets its own RelativeLayout: name, club and match number are
                    // stacked on the left, and three date texts in an 80-pixel column are stacked
                    // on the right.
                    var relBookingData = new RelativeLayout(this);
                    relBookingData.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.WrapContent);
                    (relBookingData.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, lastItem.Id);
                    (relBookingData.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(0, 5.Pixels(), 0, 0);
                    relBookingData.Id = NextControlId();
                    contentView.AddView(relBookingData);

                    var txtBookingTypeVal = new TextView(this);
                    txtBookingTypeVal.SetTextSize(Android.Util.ComplexUnitType.Sp, 12);
                    txtBookingTypeVal.SetTextColor(Android.Graphics.Color.Black);
                    // Name, club and match number fall back to the "Ikke angivet" text when they
                    // have no visible characters.
                    txtBookingTypeVal.Text = item.Name.HasVisibleCharacters() ? item.Name : "Ikke angivet";
                    txtBookingTypeVal.LayoutParameters = new RelativeLayout.LayoutParams(LP.WrapContent, LP.WrapContent);
                    (txtBookingTypeVal.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(10.Pixels(), 0, 0, 0);
                    txtBookingTypeVal.Id = NextControlId();
                    relBookingData.AddView(txtBookingTypeVal);

                    var txtBookingClubVal = new TextView(this);
                    txtBookingClubVal.SetTextSize(Android.Util.ComplexUnitType.Sp, 12);
                    txtBookingClubVal.SetTextColor(Android.Graphics.Color.Black);
                    txtBookingClubVal.Text = item.Club.HasVisibleCharacters() ? item.Club : "Ikke angivet";
                    txtBookingClubVal.LayoutParameters = new RelativeLayout.LayoutParams(LP.WrapContent, LP.WrapContent);
                    (txtBookingClubVal.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(10.Pixels(), 0.Pixels(), 0, 0);
                    (txtBookingClubVal.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, txtBookingTypeVal.Id);
                    txtBookingClubVal.Id = NextControlId();
                    relBookingData.AddView(txtBookingClubVal);

                    var txtBookingMatchNumberVal = new TextView(this);
                    txtBookingMatchNumberVal.SetTextSize(Android.Util.ComplexUnitType.Sp, 12);
                    txtBookingMatchNumberVal.SetTextColor(Android.Graphics.Color.Black);
                    txtBookingMatchNumberVal.Text = item.MatchNumber.HasVisibleCharacters() ? item.MatchNumber : "Ikke angivet";
                    txtBookingMatchNumberVal.LayoutParameters = new RelativeLayout.LayoutParams(LP.WrapContent, LP.WrapContent);
                    (txtBookingMatchNumberVal.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(10.Pixels(), 0.Pixels(), 0, 0);
                    (txtBookingMatchNumberVal.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, txtBookingClubVal.Id);
                    txtBookingMatchNumberVal.Id = NextControlId();
                    relBookingData.AddView(txtBookingMatchNumberVal);

                    // Off
                    var txtBookingPublDateVal = new TextView(this);
                    txtBookingPublDateVal.SetTextSize(Android.Util.ComplexUnitType.Sp, 12);
                    txtBookingPublDateVal.SetTextColor(Android.Graphics.Color.Black);
                    txtBookingPublDateVal.TextAlignment = Android.Views.TextAlignment.TextStart;
                    // Shown as two-digit day, two-digit month and four-digit year, separated by
                    // slashes.
                    txtBookingPublDateVal.Text = item.BookingPublicationDate.ToString("dd/MM/yyyy");
                    txtBookingPublDateVal.LayoutParameters = new RelativeLayout.LayoutParams(80.Pixels(), LP.WrapContent);
                    (txtBookingPublDateVal.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
                    (txtBookingPublDateVal.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(0, 0, 10.Pixels(), 0);
                    txtBookingPublDateVal.Id = NextControlId();
                    relBookingData.AddView(txtBookingPublDateVal);

                    // Duration
                    var txtBookingDays = new TextView(this);
                    txtBookingDays.SetTextSize(Android.Util.ComplexUnitType.Sp, 12);
                    txtBookingDays.SetTextColor(Android.Graphics.Color.Black);
                    // Only values above 1 take the plural word: 1 gives "1 Dag", 2 gives "2 Dage",
                    // and 0 also gives "0 Dag".
                    txtBookingDays.Text = $"{item.BookingDays.ToString()} {(item.BookingDays > 1 ? "Dage" : "Dag")}";
                    txtBookingDays.TextAlignment = Android.Views.TextAlignment.TextStart;
                    txtBookingDays.LayoutParameters = new RelativeLayout.LayoutParams(80.Pixels(), LP.WrapContent);
                    (txtBookingDays.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
                    (txtBookingDays.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, txtBookingPublDateVal.Id);
                    (txtBookingDays.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(0, 0.Pixels(), 10.Pixels(), 0);
                    txtBookingDays.Id = NextControlId();
                    relBookingData.AddView(txtBookingDays);

                    // Booking date
                    var txtBookingDate = new TextView(this);
                    txtBookingDate.SetTextSize(Android.Util.ComplexUnitType.Sp, 12);
                    txtBookingDate.SetTextColor(Android.Graphics.Color.Black);
                    // A value with zero ticks, the type's default, shows the fallback text instead
                    // of a date.
                    txtBookingDate.Text = $"{(item.BookingDate.Ticks > 0 ? item.BookingDate.ToString("dd/MM/yyyy") : "Ikke angivet")}";
                    txtBookingDate.TextAlignment = Android.Views.TextAlignment.TextStart;
                    txtBookingDate.LayoutParameters = new RelativeLayout.LayoutParams(80.Pixels(), LP.WrapContent);
                    (txtBookingDate.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
                    (txtBookingDate.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, txtBookingDays.Id);
                    (txtBookingDate.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(0, 0.Pixels(), 10.Pixels(), 0);
                    txtBookingDate.Id = NextControlId();
                    relBookingData.AddView(txtBookingDate);

                    // Updating the captured variable is what chains the next iteration's Below
                    // rule to the row just added.
                    lastItem = relBookingData;
                });
            }

            // Reached only after every view has been added; OnResume relies on it to avoid
            // building the screen a second time.
            rendered = true;
        }

        /// <summary>
        /// Returns the counter after incrementing it. With a comment and one booking: the button
        /// row gets 901, the separator 902, the heading 903, the title bar 904, the two titles 905
        /// and 906, and the booking row and its six texts 907 to 913.
        /// </summary>
        private int NextControlId()
        {
            controlId++;
            return controlId;
        }

        /// <summary>
        /// The scroll view fills its parent between the views with IDs 50003 and 50004. The inner
        /// RelativeLayout uses wrap-content height, so it grows with its content and becomes
        /// scrollable. The caller must attach the returned scroll view itself.
        /// </summary>
        private ScrollView GetScrollView(out RelativeLayout contentView)
        {
            ScrollView scrollView = new ScrollView(this);
            scrollView.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            // Turns off the vertical fade that scroll views otherwise draw at their edges.
            scrollView.VerticalFadingEdgeEnabled = false;
            (scrollView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, 50003);
            (scrollView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Above, 50004);

            contentView = new RelativeLayout(this);
            contentView.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

            scrollView.AddView(contentView);

            return scrollView;
        }

        #endregion
    }
}
