/*
 * Hosts a four-tab team card screen (player search, own team card, opponent team card, officials),
 * with each tab showing an activity launched by intent. A fresh OnCreate loads the team card view
 * model from Global, then builds the tabs, the context menu button and the badges, and offers to
 * copy the previous team card. An instance restored from saved state skips that setup and finishes
 * itself in OnResume. Messenger hub subscriptions live from OnResume to OnPause: they refresh
 * badges when the player list changes and swap the title-bar text button for officials edit and
 * view. ReactiveUI bus subscriptions live until OnDestroy and close the screen when the app comes
 * back from the background.
 */
using Android.App;
using Android.Content.PM;
using Android.Widget;
using System;
using System.Collections.Generic;
using TalreLio;
using static TalreLio.Extensions;
using TalreLio.Messaging.Messages;
using TalreLio.ViewModel;
using SyteRo.Factories;
using TalreLio.Messaging.TinyMessenger;
using SyteRo.Activities.Menu;
using SyteRo.Helper;
using TalreLio.DAL.WebService.AppService.DTO;
using System.Reactive.Linq;
using ReactiveUI;
using SyteRo.Activities.TeamCard.TeamCardTabBarSubViews;
using Android.Content;
using Android.OS;
using Android.Views;

namespace SyteRo.Activities.TeamCard
{
    [Activity(Label = "TeamCardActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class TeamCardActivity : BaseTabActivity
    {
        /// <summary>
        /// Fetched from Global in OnCreate; its player lists feed the badges and the shirt number
        /// check, and its Match picks the context menu's view context.
        /// </summary>
        private TeamCardViewModel viewModel;
        /// <summary>
        /// Rebuilt on every OnResume and set back to null in OnPause, so it is null while the
        /// activity is not in front.
        /// </summary>
        private List<TinyMessageSubscriptionToken> messageTokens;
        /// <summary>
        /// Invisible 50x50 view in the title bar, created once and reused as the context menu's
        /// anchor.
        /// </summary>
        private RelativeLayout contextMenuAnchor;
        /// <summary>
        /// Set by the background event and consumed by the foreground event, which finishes the
        /// activity.
        /// </summary>
        private bool didEnterBackGround = false;
        private List<IDisposable> busSubscriptions = new List<IDisposable>();

        protected override void OnCreate(Bundle bundle)
        {
            // Set before base.OnCreate runs, so the base class sees it during its own creation;
            // fromSavedInstanceState is read after that call.
            recoverFromSavedInstanceState = true;
            base.OnCreate(bundle);

            viewModel = Global.GetTeamCardViewModel(false);
            SetContentView(Resource.Layout.View_TeamCard);
            contentLayout = FindViewById<RelativeLayout>(Resource.Id.content_frame);

            FindViewById<ImageView>(Resource.Id.team_card_coin_image).LoadImageResource(this, Resource.Drawable.teamcard_coin);
            SetTitle(TXT.Get("teamcard"));
            SetupNavigationBar(true, false, false);

            // A restored instance builds no tabs or subscriptions here; OnResume finishes it
            // instead.
            if (!fromSavedInstanceState)
            {
                this.SetupTabBar();
                this.ShowContextMenuButton();
                this.UpdateTabBarBadges();
                // Async void: it returns at its first await, so OnCreate does not wait for the
                // copy check or its dialogs.
                this.CheckPreviousTeamCard();

                // Only the flag is set here; the finish happens on the next foreground event, so
                // any return from the background closes this screen.
                busSubscriptions.Add(MessageBus.Current.Listen<bool>("AppMovedToBackground").Subscribe(aBool => { didEnterBackGround = true; }));
                busSubscriptions.Add(MessageBus.Current.Listen<bool>("AppMovedToForeground").Subscribe(aBool => {
                    if (didEnterBackGround)
                    {
                        Finish();
                        didEnterBackGround = false;
                    }
                }));
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Paired with UnsubscribeMessaging in OnPause, so hub handlers run only while this
            // activity is in front.
            this.SubscribeMessaging();

            if (fromSavedInstanceState)
            {
                this.Finish();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();

            this.UnsubscribeMessaging();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            UnsubscribeValueObservables();

            // Disposing stops the bus handlers, whose foreground handler would otherwise call
            // Finish on an already destroyed activity.
            foreach (var subscription in busSubscriptions)
                subscription.Dispose();
            busSubscriptions.Clear();
        }

        /// <summary>
        /// Adds the anchor to the title bar on the first call only, then sets the right nav button
        /// to open a ContextMenu at that anchor. The context is Do when the match has an illegal
        /// team on the card, otherwise View.
        /// </summary>
        private void ShowContextMenuButton()
        {
            if (contextMenuAnchor == null)
            {
                contextMenuAnchor = new RelativeLayout(this);
                contextMenuAnchor.LayoutParameters = new RelativeLayout.LayoutParams(50.Pixels(), 50.Pixels());
                var param = contextMenuAnchor.LayoutParameters as RelativeLayout.LayoutParams;
                param.AddRule(LayoutRules.AlignParentRight);
                FindViewById<RelativeLayout>(Resource.Id.titlebar).AddView(contextMenuAnchor);
            }
            base.SetNavigationBarRightButton(Global.NavBarButton.ContextMenu, delegate {
                var menu = new ContextMenu(this, (viewModel.Match.HasIllegalTeamOnTeamCard) ? Global.ViewContext.Do : Global.ViewContext.View, contextMenuAnchor);
                menu.ItemSelected += delegate (object sender, ContextMenuItemSelectedEventArgs e) {
                    // Items are matched by index: 0 prints, 1 confirms legal or illegal team, and
                    // any other index does nothing.
                    switch (e.Item.Index) {
                        #region Print
                        case 0:
                            {
                                Global.Instance.MessengerHub.Publish(new ActionMessage(this, (ActionMessage.ActionEvent)Global.ActionEvent.PrintTeamCard));
                                break;
                            }
                        #endregion
                        #region Confirm Legal/Illegal
                        case 1:
                            {
                                viewModel.ConfirmLegelIlleaglTeam();
                                break;
                            }
                        #endregion
                    }
                };
                menu.Dismissed += delegate (object sender, ContextMenuDismissedEventArgs e) {
                    // A delayed dismissal, or one that supplied its own dismiss action, leaves the
                    // close button in place.
                    if (!e.Delayed && !e.DismissActionSupplied) {
                        this.ShowContextMenuButton();
                    }
                };
                menu.Show();
                // While the menu is open the right button becomes a close button, whose tap
                // restores the menu button.
                this.ShowCloseContextMenuButton();
            });
        }
        
        private void ShowCloseContextMenuButton()
        {
            base.SetNavigationBarRightButton(Global.NavBarButton.CloseContextMenu, delegate {
                this.ShowContextMenuButton();
            });
        }

        private void ShowFinishEditButton()
        {
            // Tapping Save only restores the context menu button.
            base.SetNavigationBarRightButton(Global.NavBarButton.Save, delegate {
                this.ShowContextMenuButton();
            });
        }

        #region Messaging
        private void SubscribeMessaging()
        {
            messageTokens = new List<TinyMessageSubscriptionToken>();
            // Handles only TeamCardPlayerListUpdated. The handler touches views, so it runs
            // through RunOnUiThread, refreshes the badges and then asks for a warnings check.
            messageTokens.Add(Global.Instance.MessengerHub.Subscribe<ActionMessage>(delegate (ActionMessage m) {
                RunOnUiThread(delegate {
                    this.UpdateTabBarBadges();
                    Global.Instance.MessengerHub.Publish(new ActionMessage(this, (ActionMessage.ActionEvent)Global.ActionEvent.CheckWarningsExist));
                });
            }, (ActionMessage m) => m.Event == ActionMessage.ActionEvent.TeamCardPlayerListUpdated));
            // Officials edit mode shows the right text button (labelled for tab 3 by
            // ShowSearchButton), and view mode removes it.
            messageTokens.Add(Global.Instance.MessengerHub.Subscribe<ActionMessage>(delegate (ActionMessage m) {
                ShowSearchButton();
            }, (ActionMessage m) => m.Event == ActionMessage.ActionEvent.TeamCardEditOfficials));
            
            messageTokens.Add(Global.Instance.MessengerHub.Subscribe<ActionMessage>(delegate (ActionMessage m) {
                RemoveTitleBarRightTextButton();
            }, (ActionMessage m) => m.Event == ActionMessage.ActionEvent.TeamCardViewOfficials));
        }

        private void UnsubscribeMessaging()
        {
            // Makes a second call, or a call with no prior subscribe, a no-op.
            if (messageTokens == null)
                return;
            foreach (TinyMessageSubscriptionToken token in messageTokens)
                TalreLio.Global.Instance.MessengerHub.Unsubscribe<ActionMessage>(token);
            messageTokens.Clear();
            messageTokens = null;
        }
        #endregion

        private async void CheckResponsibility(int delayMS = 1000) {
            // The result is discarded; the default 1000 ms delay goes to the view model, and
            // callers pass 0 for an immediate check.
            var _ = await this.viewModel.CheckTeamCardResponsibility(delayMS);
        }

        /// <summary>
        /// Shirt numbers are checked only after a successful copy that returned a message, or when
        /// no copy is offered. If the user confirms, a successful copy (Item1 true) with a message
        /// shows it and calls HandlePreviousTeamCardCopied on OK; success with no visible text
        /// calls it at once. A failed copy shows Item2 as an error, then checks responsibility.
        /// Cancel checks responsibility after 1000 ms, and when no copy is possible the check runs
        /// with delay 0.
        /// </summary>
        private async void CheckPreviousTeamCard() {
            var canCopy = await this.viewModel.CanCopyPreviousTeamCard(1000);

            if (canCopy) {
                this.ShowConfirmation(TXT.Get("copy"), TXT.Get("teamcard_set_from_previous_confirm"), TXT.Get("copy"), TXT.Get("cancel"), async delegate (AlertDialog dialog) {
                    ShowProgress(true);

                    var setResult = await this.viewModel.SetTeamCardFromPreviousAsync(this.viewModel.PreviousTeamCardID);
                    if (setResult.Item1) {
                        HideProgress();

                        if (setResult.Item2.HasVisibleCharacters()) {
                            this.ShowConfirmation(TXT.Get("info"), setResult.Item2, TXT.Get("ok"), "", delegate (AlertDialog dialog2) {
                                HandlePreviousTeamCardCopied();
                            });

                            this.CheckShirtNumbers(this.viewModel.TeamCardPlayers);
                        } else {
                            HandlePreviousTeamCardCopied();
                        }
                    } else {
                        HideProgress();

                        this.ShowConfirmation(TXT.Get("error"), setResult.Item2, TXT.Get("ok"), "", async delegate (AlertDialog dialog2) {
                            this.CheckResponsibility();
                        });
                    }
                }, delegate (AlertDialog dialog) {
                    this.CheckResponsibility();
                });
            }
            else{
                this.CheckResponsibility(0);
                this.CheckShirtNumbers(this.viewModel.TeamCardPlayers);
            }
        }

        public void CheckShirtNumbers(List<TeamCardPlayerDTO> Players)
        {
            // A null or empty list returns without any dialog.
            if (!Players.NotNullAndAny())
                return;
            bool hasEmptyHsirtNumber = false;

            Players.ForEach(c =>
            {
                // Null and zero both count as missing. For numbers 7, null and 0 a single alert is
                // shown, however many players lack a number.
                if (c.Number == null || c.Number == 0)
                    hasEmptyHsirtNumber = true;
            });
            if (hasEmptyHsirtNumber)
            {
                DialogHelper.ShowAlertDialog(this, "En eller flere spillere på dette holdkort mangler at blive nummereret", "Nummering");
            }


        }

        private void HandlePreviousTeamCardCopied() {
            // While resumed, this activity's own subscription catches this message, refreshes the
            // badges and publishes CheckWarningsExist.
            Global.Instance.MessengerHub.Publish(new ActionMessage(this, (ActionMessage.ActionEvent)Global.ActionEvent.TeamCardPlayerListUpdated));

            this.CheckResponsibility();
        }

        /// <summary>
        /// Adds the tabs in a fixed order: search 0, teamcard 1, opponent 2, officials 3.
        /// ShowSearchButton and the click handler rely on these indexes. The teamcard and opponent
        /// tabs use the same activity and differ only in the opponent extra.
        /// </summary>
        private void SetupTabBar() {
            try {
                var tabView = UIHelper.TabBarFactory.CreateTab(TabHost.Context, TXT.Get("search"), Resource.Drawable.tab_search_button);
                tabViews["search"] = tabView;

                var viewSpec = TabHost.NewTabSpec("search");
                viewSpec.SetIndicator(tabView);
                var playerSearchIntent = new Intent(this, typeof(PlayerSearchActivity));
                viewSpec.SetContent(playerSearchIntent);
                TabHost.AddTab(viewSpec);
                tabView = UIHelper.TabBarFactory.CreateTab(TabHost.Context, TXT.Get("teamcard"), Resource.Drawable.tab_teamcard_button);
                tabViews["teamcard"] = tabView;

                viewSpec = TabHost.NewTabSpec("teamcard");
                viewSpec.SetIndicator(tabView);
                var teamCardIntent = new Intent(this, typeof(TeamCardPlayersActivity));
                teamCardIntent.PutExtra("opponent", false);
                viewSpec.SetContent(teamCardIntent);
                TabHost.AddTab(viewSpec);
                tabView = UIHelper.TabBarFactory.CreateTab(TabHost.Context, TXT.Get("opponent"), Resource.Drawable.tab_teamcard_button);
                tabViews["opponent"] = tabView;

                viewSpec = TabHost.NewTabSpec("opponent");
                viewSpec.SetIndicator(tabView);
                var opponentTeamCardIntent = new Intent(this, typeof(TeamCardPlayersActivity));
                opponentTeamCardIntent.PutExtra("opponent", true);
                viewSpec.SetContent(opponentTeamCardIntent);
                TabHost.AddTab(viewSpec);
                tabView = UIHelper.TabBarFactory.CreateTab(TabHost.Context, TXT.Get("officials"), Resource.Drawable.tab_officials_button);
                tabViews["officials"] = tabView;

                viewSpec = TabHost.NewTabSpec("officials");
                viewSpec.SetIndicator(tabView);
                var officialsIntent = new Intent(this, typeof(OfficialsActivity));
                viewSpec.SetContent(officialsIntent);
                TabHost.AddTab(viewSpec);

                // The handler is attached before CurrentTab is set, so the switch to tab 1 goes
                // through TabHost_TabChanged and sets the title and buttons for the team card tab.
                TabHost.TabChanged += new EventHandler<TabHost.TabChangeEventArgs>(TabHost_TabChanged);

                TabHost.CurrentTab = 1;
            }
            catch (Exception e) {
                // Any failure is only logged, and the tabs added before it stay.
                System.Console.WriteLine(e.Message);
            }
        }

        private void TabHost_TabChanged(object sender, TabHost.TabChangeEventArgs e) {
            // Every tab takes its title from TXT keyed by its tab id and drops the right text
            // button. Only teamcard keeps the context menu button; the others clear the right nav
            // buttons, and search then adds its text button.
            switch (e.TabId) {
                case "search":
                    this.SetTitle(TXT.Get(e.TabId));
                    this.RemoveTitleBarRightTextButton();
                    this.ClearNavBarRightButtons();
                    this.ShowSearchButton();
                    break;
                case "teamcard":
                    this.SetTitle(TXT.Get(e.TabId));
                    this.RemoveTitleBarRightTextButton();
                    this.ShowContextMenuButton();
                    break;
                case "opponent":
                    this.SetTitle(TXT.Get(e.TabId));
                    this.RemoveTitleBarRightTextButton();
                    this.ClearNavBarRightButtons();
                    break;
                case "officials":
                    this.SetTitle(TXT.Get(e.TabId));
                    this.RemoveTitleBarRightTextButton();
                    this.ClearNavBarRightButtons();
                    break;
            }
        }

        private void UpdateTabBarBadges() {
            try {
                // i counts tabViews entries, which were inserted in tab order, and is used as the
                // tab widget child index; teamcard is at 1 and opponent at 2.
                var i = 0;
                foreach (var tab in this.tabViews) {
                    if (tab.Key == "teamcard") {
                        ((View)TabHost.TabWidget.GetChildAt(i).FindViewById<RelativeLayout>(Resource.Id.badge_layout)).Visibility = ViewStates.Visible;
                        TabHost.TabWidget.GetChildAt(i).With(delegate (View v) {
                            v.FindViewById<RelativeLayout>(Resource.Id.badge_layout).Visibility = ViewStates.Visible;
                            // The badge shows the player count, or 0 when the list is null.
                            v.FindViewById<TextView>(Resource.Id.badge_text_view).Text = ((this.viewModel.TeamCardPlayers != null) ? this.viewModel.TeamCardPlayers.Count.ToString() : "0");
                        });
                    }
                    else if (tab.Key == "opponent") {
                        ((View)TabHost.TabWidget.GetChildAt(i).FindViewById<RelativeLayout>(Resource.Id.badge_layout)).Visibility = ViewStates.Visible;
                        TabHost.TabWidget.GetChildAt(i).With(delegate (View v) {
                            v.FindViewById<RelativeLayout>(Resource.Id.badge_layout).Visibility = ViewStates.Visible;
                            v.FindViewById<TextView>(Resource.Id.badge_text_view).Text = ((this.viewModel.OpponentTeamCardPlayers != null) ? this.viewModel.OpponentTeamCardPlayers.Count.ToString() : "0");
                        });
                    }
                    i++;
                }
            }
            catch (Exception e) {
                Console.WriteLine("Badge exception > {0}", e.Message);
            }
        }

        private void ShowSearchButton() {
            // The search and fictitious buttons share view id 50009, so at most one exists. Repeat
            // calls do nothing, and RemoveTitleBarRightTextButton finds either one by that id.
            var button = FindViewById<View>(50009);
            if (button == null) {
                // The label depends on the tab: search on tab 0, apply3 on tab 3. Both get the
                // search tag, and the click handler tells them apart by tab.
                if (TabHost.CurrentTab == 0)
                    button = new ButtonFactory<RelativeLayout.LayoutParams>().CreateTitleBarRightTextButton(this, TXT.Get("search"));
                else if (TabHost.CurrentTab == 3)
                    button = new ButtonFactory<RelativeLayout.LayoutParams>().CreateTitleBarRightTextButton(this, TXT.Get("apply3"));
                button.Id = 50009;
                button.Tag = "search";
                button.Click += TitleBarRightTextButton_Click;
                var titleBar = FindViewById<RelativeLayout>(Resource.Id.titlebar);
                titleBar.AddView(button);
            }
        }
        
        private void ShowAddFictitiousButton() {
            var button = FindViewById<View>(50009);
            if (button == null) {
                button = new ButtonFactory<RelativeLayout.LayoutParams>().CreateTitleBarRightTextButton(this, TXT.Get("add", "fictitious"));
                button.Id = 50009;
                button.Tag = "fictitious";
                button.Click += TitleBarRightTextButton_Click;
                var titleBar = FindViewById<RelativeLayout>(Resource.Id.titlebar);
                titleBar.AddView(button);
            }
        }

        private void RemoveTitleBarRightTextButton() {
            var button = FindViewById<View>(50009);
            if (button != null) {
                // The click handler is detached before the view leaves the title bar, so a later
                // button with this id gets exactly one handler.
                button.Click -= TitleBarRightTextButton_Click;
                var titleBar = FindViewById<RelativeLayout>(Resource.Id.titlebar);
                titleBar.RemoveView(button);
            }
        }

        private void TitleBarRightTextButton_Click(object sender, EventArgs e) {
            // Routes by the tag set when the button was created; under search, the current tab
            // decides which message is published.
            switch ((sender as View).Tag.ToString()) {
                case "search":
                    if (this.TabHost.CurrentTab == 0) {
                        Global.Instance.MessengerHub.Publish(new ActionMessage(this, ActionMessage.ActionEvent.ShowPlayerSearch));
                    }
                    if (TabHost.CurrentTab == 3) {
                        Global.Instance.MessengerHub.Publish(new ActionMessage(this, ActionMessage.ActionEvent.TeamCardAddOfficialInitiated));
                    }
                    break;
                case "fictitious":
                    Global.Instance.MessengerHub.Publish(new ActionMessage(this, ActionMessage.ActionEvent.TeamCardAddFictitiousPlayer));
                    break;
            }
        }

        Dictionary<string, View> tabViews = new Dictionary<string, View>();
    }
}
