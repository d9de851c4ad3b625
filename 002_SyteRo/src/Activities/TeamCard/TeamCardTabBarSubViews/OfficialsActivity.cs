/*
 * Shows a team card's four official slots in a list under a two-segment switch between the own and
 * the opponent team, and lets the user add or remove officials while the own segment is selected.
 * Each resume subscribes to hub messages, logs a page view and fetches the officials through the
 * shared team card view model. After a short delay it also announces edit mode if the own segment
 * is active, and each pause drops the subscriptions. A successful fetch builds the list view on
 * first use, then replaces its adapter with four fixed rows whose positions the remove handler
 * maps back to slot numbers. Removal asks for confirmation, deletes through the view model and
 * then reloads the list.
 */
namespace SyteRo.Activities.TeamCard.TeamCardTabBarSubViews
{
    using System;
    using System.Collections.Generic;
    using Android.App;
    using Android.Content;
    using Android.Graphics;
    using Android.OS;
    using Android.Runtime;
    using Android.Views;
    using Android.Widget;
    using SyteRo.Activities.TeamCard.PresentableViews;
    using SyteRo.CustomUIControl;
    using SyteRo.Helper;
    using TalreLio;
    using TalreLio.DAL.WebService.AppService.DTO;
    using TalreLio.Messaging.Messages;
    using TalreLio.Messaging.TinyMessenger;
    using TalreLio.ViewModel;

    [Activity(Label = "OfficialsActivity")]
    public class OfficialsActivity : BaseActivity
    {
        /// <summary>
        /// Team card view model fetched in OnCreate; it loads the officials and holds the
        /// Responsibles data that the rows and the delete prompts are built from.
        /// </summary>
        private TeamCardViewModel viewModel;
        SegmentedControl segmentedControl;
        RelativeLayout officialsView;
        ExtendedListView officialsListView;
        /// <summary>
        /// Subscription tokens held between OnResume and OnPause; null when nothing is subscribed.
        /// </summary>
        List<TinyMessageSubscriptionToken> messageTokens;

        /// <summary>
        /// True when the first segment, added as own, is selected. The adapter, the fetch and the
        /// click and remove handlers all read it, so it depends on SetupSegmentedControl having
        /// run.
        /// </summary>
        private bool IsEdit
        {
            get
            {
                return segmentedControl.SelectedIndex == 0;
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.SetContentView(Resource.Layout.OfficialsActivity);
            contentLayout = this.FindViewById<RelativeLayout>(Resource.Id.ContentLayout);

            viewModel = Global.GetTeamCardViewModel(false);

            // Must run after contentLayout is found, because the control is added to it and
            // InitOfficialsView later positions the list below the control's id.
            SetupSegmentedControl();
        }

        protected override void OnResume()
        {
            base.OnResume();

            SubscribeMessaging();
            GATrack();

            // Publishes TeamCardEditOfficials 250 ms after resume, and only when the own segment
            // is active; the opponent segment publishes nothing here.
            new Handler().PostDelayed(() =>
            {
                if (segmentedControl.SelectedIndex == 0)
                {
                    Global.Instance.MessengerHub.Publish(new ActionMessage(this, ActionMessage.ActionEvent.TeamCardEditOfficials));
                }
            }, 250);

            // Reloads the officials on every resume, so changes made elsewhere show up when
            // returning to this screen.
            GetOfficials();
        }

        protected override void OnPause()
        {
            base.OnPause();

            // With the subscriptions dropped here, an add-official request published while this
            // screen is not in front does not open the search form on it.
            UnsubscribeMessaging();
        }

        /// <summary>
        /// Adapter over rows of (title, official name, official id, colour string). The hosting
        /// context must be an OfficialsActivity, since GetView and the remove click cast it to
        /// reach IsEdit and the remove handler.
        /// </summary>
        public class ListAdapter : ArrayAdapter<Tuple<string, string, int, string>>
        {
            private Context context;

            public List<Tuple<string, string, int, string>> Items { get; set; }

            public ListAdapter(Context context, List<Tuple<string, string, int, string>> items) : base(context, Resource.Layout.Spinner_simple_item, items)
            {
                this.context = context;

                Items = items;
            }


            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View view = null;
                // The background and the remove-click handler are set only when a row view is
                // first inflated; recycled views keep both, so the handler is attached once per
                // view rather than once per bind.
                if (convertView == null)
                {
                    LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                    view = inflater.Inflate(Resource.Layout.OfficialsActivity_listitem, parent, false);

                    // Edit mode (own segment) gets the plain rounded background and view mode the
                    // blue one.
                    if ((context as OfficialsActivity).IsEdit)
                    {
                        view.FindViewById<RelativeLayout>(Resource.Id.officialListItemRowContainer).SetBackgroundDrawable(this.Context.Resources.GetDrawable(Resource.Drawable.list_rounded_top_bottom));
                    }
                    else
                    {
                        view.FindViewById<RelativeLayout>(Resource.Id.officialListItemRowContainer).SetBackgroundDrawable(this.Context.Resources.GetDrawable(Resource.Drawable.list_rounded_top_bottom_blue));
                    }

                    view.FindViewById<TextView>(Resource.Id.removeOfficialTextView).Click += HandleRemoveFieldClick;
                }
                else
                {
                    view = convertView;
                }

                var official = Items[position];

                view.FindViewById<TextView>(Resource.Id.officialListItemTitle).Text = official.Item1;
                view.FindViewById<TextView>(Resource.Id.officialListItemOfficialName).Text = official.Item2;

                // The id in brackets, coloured by the row's colour string, is shown only for a
                // filled slot in edit mode; e.g. id 1234 appears as " (1234)".
                if (official.Item3 != 0 && (context as OfficialsActivity).IsEdit)
                {
                    view.FindViewById<TextView>(Resource.Id.officialListItemOfficialIdTextView).Text = " (" + official.Item3.ToString() + ")";

                    view.FindViewById<TextView>(Resource.Id.officialListItemOfficialIdTextView).SetTextColor(Color.ParseColor(official.Item4));
                }

                // The tag carries the row index and official id back to
                // HandleListViewRowRemoveButtonClick; a JavaDictionary is used because View.Tag
                // takes a Java object.
                var jd = new JavaDictionary<string, int>();
                jd["index"] = position;
                jd["officialId"] = official.Item3;
                view.Tag = jd;

                // Remove is offered only for an assigned official (id above zero) while editing.
                if ((context as OfficialsActivity).IsEdit && official.Item3 > 0)
                {
                    view.FindViewById<TextView>(Resource.Id.removeOfficialTextView).Visibility = ViewStates.Visible;
                }
                else
                {
                    view.FindViewById<TextView>(Resource.Id.removeOfficialTextView).Visibility = ViewStates.Gone;
                }

                return view;
            }

            void HandleRemoveFieldClick(object sender, EventArgs e)
            {
                // The remove text view sits two layout levels under the row root, whose Tag holds
                // the index and id; a layout that changes this nesting would hand the wrong view
                // to the remove handler.
                var row = (sender as View).Parent.Parent;
                (this.context as OfficialsActivity).HandleListViewRowRemoveButtonClick((View)row);
            }
        }

        /// <summary>
        /// Recreates the token list on each resume; the single subscription opens the search form
        /// when an add-official action is published.
        /// </summary>
        private void SubscribeMessaging()
        {
            messageTokens = new List<TinyMessageSubscriptionToken>();
            messageTokens.Add(Global.Instance.MessengerHub.Subscribe<ActionMessage>(m =>
            {
                this.OpenSearchOfficialView();

            }, m => m.Event == ActionMessage.ActionEvent.TeamCardAddOfficialInitiated));
        }

        /// <summary>
        /// Returns early when no tokens are held, so a call without a prior subscribe does nothing.
        /// </summary>
        private void UnsubscribeMessaging()
        {
            if (null == messageTokens)
            {
                return;
            }

            var hub = Global.Instance.MessengerHub;
            foreach (var token in messageTokens)
            {
                hub.Unsubscribe<ActionMessage>(token);
            }
            messageTokens.Clear();
            messageTokens = null;
        }

        void SetupSegmentedControl()
        {
            segmentedControl = new SegmentedControl(this, false);
            // Fixed id that InitOfficialsView uses to place the list below this control; both
            // values must stay the same.
            segmentedControl.Id = 50001;
            segmentedControl.AddSegment(TXT.Get("own2"), "own");
            segmentedControl.AddSegment(TXT.Get("opponent"), "opponent");

            (segmentedControl.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 10.Pixels();
            segmentedControl.OnSegmentSelected += segmentedControl_OnSegmentSelected;
            contentLayout.AddView(segmentedControl);

            // Init is called only after the control is attached to the layout and its selection
            // handler is wired.
            segmentedControl.Init();
        }

        /// <summary>
        /// Switching segment publishes the matching edit or view event and then reloads, because
        /// the fetch passes IsEdit and the adapter styles rows by it.
        /// </summary>
        void segmentedControl_OnSegmentSelected(object sender, System.EventArgs e)
        {
            HideProgress();

            var tab = (sender as SyteRo.CustomUIControl.SegmentedControl).SelectedSegment.Tag.ToString();

            switch (tab)
            {
                case "own":
                    Global.Instance.MessengerHub.Publish(new ActionMessage(this, ActionMessage.ActionEvent.TeamCardEditOfficials));
                    GetOfficials();
                    break;

                case "opponent":
                    Global.Instance.MessengerHub.Publish(new ActionMessage(this, ActionMessage.ActionEvent.TeamCardViewOfficials));
                    GetOfficials();
                    break;
            }
        }

        /// <summary>
        /// Logs the page view with the team card id; any tracking exception is swallowed so
        /// analytics cannot break OnResume.
        /// </summary>
        private void GATrack()
        {
            try
            {
                Classes.AppAnalyticsTracker.TrackPageView("TeamCard/Officials",
                    new AlreTor.Analytics.Core.AnalyticsTrackingParameter("TeamCardId", this.viewModel.TeamCardID));
            }
            catch (Exception)
            {

            }
        }

        #region Officials

        /// <summary>
        /// Shows progress, then asks the view model for the officials in the current mode. Both
        /// callbacks switch to the UI thread before touching views. On success the list view is
        /// created on first use, shown and refilled; on failure it is hidden if it exists, and an
        /// error message is shown.
        /// </summary>
        private void GetOfficials()
        {
            ShowProgress(true);

            viewModel.GetTeamCardResponsible(IsEdit,
                () =>       // Success
                {
                    RunOnUiThread(() =>
                            {
                                HideProgress();
                                if (null == officialsView)
                                {
                                    InitOfficialsView();
                                }
                                officialsView.Visibility = ViewStates.Visible;
                                FillOfficialsView();
                            });
                },
                    () =>       // Wops error or fail
                    {
                        RunOnUiThread(() =>
                        {
                            HideProgress();
                            if (officialsView != null)
                            {
                                officialsView.Visibility = ViewStates.Gone;
                            }
                            ShowNoResultMessage(TXT.Get("woops_error_while_loading_", "officials"));
                        });
                    });
        }

        /// <summary>
        /// Two-step delete. The first, unconfirmed call only shows a confirmation that names the
        /// official and the title. Accepting calls back with confirmed set, where name and title
        /// are not read, so empty strings are passed. The confirmed call deletes the slot number
        /// through the view model, then reloads the list on success or shows an error alert on
        /// failure.
        /// </summary>
        private void DeleteOfficial(int number, string name, string officialTitle, bool confirmed = false, View rowView = null)
        {
            if (confirmed)
            {
                viewModel.DeleteOfficial(number,
                    (DBReturnDTO response) =>
                    {
                        RunOnUiThread(() =>
                        {
                            GetOfficials();
                        });
                    },
                    () =>
                    {
                        RunOnUiThread(() =>
                        {
                            this.ShowAlertDialog(TXT.Get("error_deleting"), TXT.Get("error"));
                        });
                    });
            }
            else
            {
                this.ShowConfirmation("Bekræft sletning", $"Vil du fjerne {name} som {officialTitle}?", TXT.Get("delete"), TXT.Get("cancel"), dialog =>
                {
                    this.DeleteOfficial(number, "", "", confirmed: true, rowView: rowView);
                });
            }
        }

        /// <summary>
        /// Creates the rounded list container once, places it under the segmented control through
        /// id 50001 and starts it with an empty adapter; FillOfficialsView later replaces the
        /// adapter with data.
        /// </summary>
        private void InitOfficialsView()
        {
            officialsView = UIHelper.ListViewFactory.CreateRoundedExtended(this, GlobalUI.Instance.BaseSideMargin, null, null, null, null, 0f, out officialsListView, 11f);
            officialsListView.ScrollingCacheEnabled = false;

            ((RelativeLayout.LayoutParams)officialsView.LayoutParameters).With(lp =>
            {
                lp.AddRule(LayoutRules.Below, 50001);
            });
            contentLayout.AddView(officialsView);

            // Tapping any row while editing opens the official search form; in view mode taps do
            // nothing.
            officialsListView.ItemClick += (sender, e) =>
            {
                if (!IsEdit)
                {
                    return;
                }
                this.OpenSearchOfficialView();
            };

            officialsListView.Adapter = new ListAdapter(this, new List<Tuple<string, string, int, string>> { });
        }

        /// <summary>
        /// Builds the four rows in fixed order: team responsible, then officials B, C and D. Empty
        /// names fall back to a localised placeholder. Each row's position is the index that
        /// HandleListViewRowRemoveButtonClick switches on.
        /// </summary>
        private void FillOfficialsView()
        {
            var data = new List<Tuple<string, string, int, string>>();
            viewModel.Responsibles.With(r =>
            {
                data.Add(new Tuple<string, string, int, string>("Holdansvarlig", r.TeamcardResponsible.DefaultIfNullEmptyOrWhiteSpace(TXT.Get("not_applied2")), r.TeamcardResponsibleId, r.TeamcardResponsiblePassportActivatedColor));
                data.Add(new Tuple<string, string, int, string>("Official B", r.Official1.DefaultIfNullEmptyOrWhiteSpace(TXT.Get("not_applied2")), r.Official1Id, r.Official1PassportActivatedColor));
                data.Add(new Tuple<string, string, int, string>("Official C", r.Official2.DefaultIfNullEmptyOrWhiteSpace(TXT.Get("not_applied2")), r.Official2Id, r.Official2PassportActivatedColor));
                data.Add(new Tuple<string, string, int, string>("Official D", r.Official3.DefaultIfNullEmptyOrWhiteSpace(TXT.Get("not_applied2")), r.Official3Id, r.Official3PassportActivatedColor));
            });

            officialsListView.Adapter = new ListAdapter(this, data);
        }

        /// <summary>
        /// Maps the row index from the tag to the slot number the view model deletes by: index 0,
        /// the team responsible, uses 4, and indexes 1 to 3 use 1 to 3. For example, a remove tap
        /// on the Official C row (index 2) prompts with Official2 and deletes slot 2. Taps in view
        /// mode and rows with id 0 are ignored, and any exception, e.g. from a missing tag, is
        /// swallowed.
        /// </summary>
        void HandleListViewRowRemoveButtonClick(View rowView)
        {
            try
            {
                if (!IsEdit)
                {
                    return;
                }

                var jd = (JavaDictionary<string, int>)rowView.Tag;

                if (jd["officialId"] == 0)
                {
                    return;
                }

                string name = "";
                string officialTitle = "";
                switch (jd["index"])
                {
                    case 0:
                        name = viewModel.Responsibles.TeamcardResponsible;
                        officialTitle = "Holdansvarlig";
                        this.DeleteOfficial(4, name, officialTitle, confirmed: false, rowView: rowView);
                        break;

                    case 1:
                        name = viewModel.Responsibles.Official1;
                        officialTitle = "Official B";
                        this.DeleteOfficial(1, name, officialTitle, confirmed: false, rowView: rowView);
                        break;

                    case 2:
                        name = viewModel.Responsibles.Official2;
                        officialTitle = "Official C";
                        this.DeleteOfficial(2, name, officialTitle, confirmed: false, rowView: rowView);
                        break;

                    case 3:
                        name = viewModel.Responsibles.Official3;
                        officialTitle = "Official D";
                        this.DeleteOfficial(3, name, officialTitle, confirmed: false, rowView: rowView);
                        break;
                }


            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Shows the search form over the content layout and reloads the officials once the form is
        /// dismissed.
        /// </summary>
        private void OpenSearchOfficialView()
        {
            var view = new OfficialSearchFormView(this);
            view.HostView = contentLayout;
            view.Show();
            view.Dismissed += (sender, e) =>
            {
                this.GetOfficials();
            };
        }
        #endregion
    }
}
