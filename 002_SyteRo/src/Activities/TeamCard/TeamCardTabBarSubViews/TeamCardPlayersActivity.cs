/*
 * Shows the player list of either the own or the opponent team card, chosen once by the opponent
 * intent extra, from data held in the shared team card view model. On each resume it subscribes to
 * hub messages, redraws and logs a page view; on pause the subscriptions are dropped. A redraw
 * picks one of three states: a message when there is no team card, a message when the card has no
 * players, or the list. The list view is built on first use and otherwise gets a new adapter. For
 * the own team, tapping a player or a published add-fictitious-player event opens a form, and
 * submitting either form redraws and publishes TeamCardPlayerListUpdated.
 */
namespace SyteRo.Activities.TeamCard.TeamCardTabBarSubViews
{
    using System;
    using System.Collections.Generic;
    using Android.App;
    using Android.Content;
    using Android.Graphics;
    using Android.OS;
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
    using Square.Picasso;

    [Activity(Label = "TeamCardPlayersActivity")]
    public class TeamCardPlayersActivity : BaseActivity
    {
        /// <summary>
        /// Shared view model fetched in OnCreate; Players and TeamCardID read from it.
        /// </summary>
        TeamCardViewModel viewModel;
        List<TinyMessageSubscriptionToken> messageTokens;

        /// <summary>
        /// Set from the opponent intent extra; false, the own team, when the extra is absent.
        /// </summary>
        bool opponent = false;

        RelativeLayout listViewContainer;
        ExtendedListView listView;

        /// <summary>
        /// Player list for the team this screen shows, switched by the opponent flag.
        /// </summary>
        List<TeamCardPlayerDTO> Players
        {
            get
            {
                if (!opponent)
                {
                    return this.viewModel.TeamCardPlayers;
                }
                return this.viewModel.OpponentTeamCardPlayers;
            }
        }

        /// <summary>
        /// Team card id for the team shown; UpdateView treats zero as no team card.
        /// </summary>
        int TeamCardID
        {
            get
            {
                if (!opponent)
                {
                    return this.viewModel.TeamCardID;
                }
                return this.viewModel.OpponentTeamCardID;
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            viewModel = Global.GetTeamCardViewModel(false);

            this.SetContentView(Resource.Layout.TeamCardPlayersActivity);
            contentLayout = this.FindViewById<RelativeLayout>(Resource.Id.ContentLayout);

            // Read in OnCreate, before any OnResume, so every redraw and subscription sees the
            // final value.
            opponent = this.Intent.GetBooleanExtra("opponent", false);
        }

        protected override void OnResume()
        {
            base.OnResume();

            SubscribeMessaging();
            // Redraws on every resume so the list reflects view model changes made while this
            // screen was in the background.
            UpdateView();
            GATrack();
        }

        protected override void OnPause()
        {
            base.OnPause();

            UnsubscribeMessaging();
        }

        /// <summary>
        /// Adapter over player DTOs; the opponent flag hides person ids for the opponent team.
        /// </summary>
        public class ListAdapter : ArrayAdapter<TeamCardPlayerDTO>
        {
            private Context context;
            bool opponent;

            public List<TeamCardPlayerDTO> Items { get; set; }

            public ListAdapter(Context context, List<TeamCardPlayerDTO> items, bool opponent) : base(context, Resource.Layout.Spinner_simple_item, items)
            {
                this.context = context;
                this.opponent = opponent;
                Items = items;
            }


            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View view;
                // Reuses convertView when one is given; otherwise inflates the row layout.
                if (convertView == null)
                {
                    LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                    view = inflater.Inflate(Resource.Layout.TeamCardPlayersActivity_listitem, parent, false);
                }
                else
                {
                    view = convertView;
                }

                TeamCardPlayerDTO player = Items[position];

                if (player.Number.HasValue)
                {
                    // Numbers of zero or below are shown as "-"; e.g. 7 shows "7" and 0 shows "-".
                    view.FindViewById<TextView>(Resource.Id.numberTextView).Text = player.Number.Value > 0 ? player.Number.Value.ToString() : "-";
                }
                if (null != player.FullName)
                {
                    view.FindViewById<TextView>(Resource.Id.nameTextView).Text = player.FullName;
                }
                if (null != player.BirthDate)
                {
                    // Month and two-digit year; e.g. a birth date in March 2010 shows "03/10".
                    view.FindViewById<TextView>(Resource.Id.birthDateTextView).Text = player.BirthDate.ToString("MM/yy");
                }
                // The person id, coloured by the passport colour string, appears only for own-team
                // players with an id above zero; otherwise its container is removed from the
                // layout.
                if (player.PersonId > 0 && !opponent)
                {
                    view.FindViewById<LinearLayout>(Resource.Id.idContainerLinearLayout).Visible();
                    view.FindViewById<TextView>(Resource.Id.idTextView).Text = player.PersonId.ToString();
                    view.FindViewById<TextView>(Resource.Id.idTextView).SetTextColor(Color.ParseColor(player.PassportActivatedColor));
                }
                else
                {
                    view.FindViewById<LinearLayout>(Resource.Id.idContainerLinearLayout).Gone();
                }

                // Each status icon is drawn fully opaque when its flag is true and nearly
                // transparent (alpha 0.075) otherwise; image views missing from the layout are
                // skipped.
                var eIdImageView = view.FindViewById<ImageView>(Resource.Id.eIdImageView);
                if (eIdImageView != null)
                {
                    eIdImageView.SetAlpha(player.IsECertificate ? 1 : 0.075f);
                }
                var uIdImageView = view.FindViewById<ImageView>(Resource.Id.uIdImageView);
                if (uIdImageView != null)
                {
                    uIdImageView.SetAlpha(player.IsUPlayer ? 1 : 0.075f);
                }
                var dispensationImageView = view.FindViewById<ImageView>(Resource.Id.dispensationImageView);
                if (dispensationImageView != null)
                {
                    dispensationImageView.SetAlpha(player.HasDispensation ? 1 : 0.075f);
                }
                var fictitiousPlayerImageView = view.FindViewById<ImageView>(Resource.Id.fictitiousPlayerImageView);
                if (fictitiousPlayerImageView != null)
                {
                    fictitiousPlayerImageView.SetAlpha(player.IsFictitiousPlayer ? 1 : 0.075f);
                }

                return view;
            }
        }

        /// <summary>
        /// Subscribes to the responsibility confirmation and data-changed events, plus the
        /// add-fictitious-player event for the own team only; the tokens are kept for
        /// UnsubscribeMessaging.
        /// </summary>
        private void SubscribeMessaging()
        {
            messageTokens = new List<TinyMessageSubscriptionToken>();
            messageTokens.Add(Global.Instance.MessengerHub.Subscribe<ActionMessage>(m =>
            {
                // Asks the user to confirm taking responsibility. On accept, the view model's
                // result tuple decides the alert title: Item1 true gives the info title and false
                // the error title, with Item2 as the message either way.
                DialogHelper.ShowConfirmation(this, TXT.Get("teamcard_responsible"), TXT.Get("teamcard_apply_responsibility_confirmation_message"), TXT.Get("apply3", "me"), TXT.Get("cancel"), async dialog =>
                {
                    var result = await viewModel.ApplyTeamCardResponsible();

                    if (result.Item1)
                    {
                        DialogHelper.ShowAlertDialog(this, result.Item2, TXT.Get("info"));
                    }
                    else
                    {
                        DialogHelper.ShowAlertDialog(this, result.Item2, TXT.Get("error"));
                    }
                });
            }, m => m.Event == ActionMessage.ActionEvent.TeamCardResponsibilityConfirm));
            messageTokens.Add(Global.Instance.MessengerHub.Subscribe<ActionMessage>(m =>
            {
                UpdateView();

            }, m => m.Event == ActionMessage.ActionEvent.TeamCardViewModelDataChanged));
            // The opponent screen does not subscribe, so only the own-team screen opens the add
            // form.
            if (!opponent)
            {
                messageTokens.Add(Global.Instance.MessengerHub.Subscribe<ActionMessage>(m =>
                {
                    OpenAddFictitiousPlayerView();

                }, m => m.Event == ActionMessage.ActionEvent.TeamCardAddFictitiousPlayer));
            }
        }


        /// <summary>
        /// Returns early when no tokens are held; otherwise unsubscribes each token and clears the
        /// list, so the next resume starts fresh.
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

        /// <summary>
        /// Chooses the state in order. Team card id 0 hides the list and shows the no-team-card
        /// message. A null or empty player list shows the no-players message. Otherwise the message
        /// is removed, and the list is built on the first call or shown and refilled on later
        /// calls.
        /// </summary>
        private void UpdateView()
        {
            if (this.TeamCardID == 0)
            {
                HideListView();
                ShowNoTeamCardMessage();
            }
            else if (Players.NullOrEmpty())
            {
                HideListView();
                ShowNoTeamCardPlayersMessage();
            }
            else
            {
                RemoveNoResultMessage();

                if (null == listView)
                {
                    InitListView(Players);
                }
                else
                {
                    ShowListView();
                    FillListView(Players);
                }
            }
        }

        /// <summary>
        /// Builds the rounded list with three column headers (number, name, born), adds it to the
        /// content layout, wires row taps and fills it.
        /// </summary>
        private void InitListView(List<TeamCardPlayerDTO> data)
        {
            var colWidth = new[] { 8f, 41f, 18f };   // eksklusive % pay for images
            listViewContainer = UIHelper.ListViewFactory.CreateRoundedExtended(this, GlobalUI.Instance.BaseSideMargin, new[] { TXT.Get("number_short"), TXT.Get("playername"), TXT.Get("born") },
                new[] { GravityFlags.CenterVertical, GravityFlags.CenterVertical, GravityFlags.CenterVertical },
                new[] { 10.Pixels(), 10.Pixels(), 10.Pixels() },
                colWidth,
                100f,
                out listView, 11f);
            listView.ScrollingCacheEnabled = false;

            contentLayout.AddView(listViewContainer);

            // Row taps act only for the own team.
            listView.ItemClick += (sender, e) =>
            {
                if (!opponent)
                {
                    this.HandleListRowSelected(e.Position);
                }
            };

            FillListView(data);
        }

        /// <summary>
        /// A new adapter is set on every fill, so the list always shows the list object passed in.
        /// </summary>
        private void FillListView(List<TeamCardPlayerDTO> data)
        {
            listView.Adapter = new ListAdapter(this, data, opponent);
        }

        private void ShowListView()
        {
            if (this.listViewContainer != null)
            {
                this.listViewContainer.Visibility = ViewStates.Visible;
            }
        }

        private void HideListView()
        {
            if (this.listViewContainer != null)
            {
                this.listViewContainer.Visibility = ViewStates.Gone;
            }
        }

        private void ShowNoTeamCardMessage()
        {
            ShowNoResultMessage(TXT.Get("teamcard_noteamcardplayers"));
        }

        private void ShowNoTeamCardPlayersMessage()
        {
            ShowNoResultMessage(TXT.Get("teamcard_noteamcardplayers"));
        }

        /// <summary>
        /// Guards against an empty list before indexing; rowIndex is the tapped position, which
        /// matches Players as long as the adapter was built from that same list.
        /// </summary>
        private void HandleListRowSelected(int rowIndex)
        {
            if (!opponent && Players.NotNullAndAny())
            {
                this.OpenPlayerAttributesView(Players[rowIndex]);
            }
        }

        private void OpenPlayerAttributesView(TeamCardPlayerDTO player)
        {
            // After a delete, the view refreshes and TeamCardPlayerListUpdated is published so that
            // the team card refreshes its badges.
            var view = new PlayerAttributesView(this, "---", player,
                onSubmit: () =>
                {
                    this.UpdateView();
                    Global.Instance.MessengerHub.Publish(new ActionMessage(this, ActionMessage.ActionEvent.TeamCardPlayerListUpdated));
                });
            view.HostView = contentLayout;
            view.Show();
        }

        /// <summary>
        /// Submitting the add form redraws this list and publishes TeamCardPlayerListUpdated, the
        /// same as the player attributes form.
        /// </summary>
        private void OpenAddFictitiousPlayerView()
        {
            var view = new AddFictitiousPlayerFormView(this, onSubmit:
                () =>
                {
                    this.UpdateView();
                    Global.Instance.MessengerHub.Publish(new ActionMessage(this, ActionMessage.ActionEvent.TeamCardPlayerListUpdated));
                });

            view.HostView = contentLayout;
            view.Show();
        }

        /// <summary>
        /// Logs the page view under an own- or opponent-specific path; exceptions are swallowed so
        /// tracking cannot break OnResume.
        /// </summary>
        private void GATrack()
        {
            try
            {
                var url = opponent ? "TeamCard/OpponentTeamCard" : "TeamCard/TeamCard";

                Classes.AppAnalyticsTracker.TrackPageView(url,
                    new AlreTor.Analytics.Core.AnalyticsTrackingParameter("TeamCardId", this.viewModel.TeamCardID));
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Declared async void, so callers cannot await it; it awaits the view model's
        /// responsibility check with the given delay, 500 by default.
        /// </summary>
        private async void CheckResponsibility(int delayMS = 500)
        {
            await viewModel.CheckTeamCardResponsibility(delayMS);
        }
    }
}
