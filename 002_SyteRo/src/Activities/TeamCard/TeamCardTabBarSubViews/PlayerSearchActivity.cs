/*
 * An Android activity for searching players and adding them to or removing them from a team card
 * held by the shared team card view model. OnResume subscribes to messenger hub ActionMessage
 * events, opens the search form after a short delay, and shows either a hint or the refreshed
 * results; OnPause removes the subscriptions again. When a search finishes, UpdateView builds the
 * result list once and later only swaps its adapter. Tapping a row or its checkbox looks up the
 * player by the Id stored in the checkbox Tag. ChangePlayerStatus then inserts or removes that
 * player through the view model, with the checkbox disabled behind a spinner until the callback
 * returns, and publishes TeamCardPlayerListUpdated on success.
 */
using SyteRo.CustomUIControl;
using SyteRo.Helper;
using TalreLio;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.Messaging.TinyMessenger;
using System;
using System.Collections.Generic;
using System.Linq;
using Android;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using SyteRo.Activities.TeamCard.PresentableViews;
using SyteRo.Classes;
using AlreTor.Analytics.Core;
using Android.Widget;
using TalreLio.Messaging.Messages;

namespace SyteRo.Activities.TeamCard.TeamCardTabBarSubViews
{
    [Activity(Label = "PlayerSearchActivity")]
    public class PlayerSearchActivity : BaseActivity
    {
        TalreLio.ViewModel.TeamCardViewModel viewModel;

        List<TinyMessageSubscriptionToken> messageTokens;

        RelativeLayout listViewContainer;
        ExtendedListView listView;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            viewModel = Global.GetTeamCardViewModel(false);

            SetContentView(Resource.Layout.teamcard_playersearch_view);

            contentLayout = FindViewById<RelativeLayout>(Resource.Id.relativeLayout_Content);
        }

        protected override void OnResume()
        {
            base.OnResume();
            SubscribeMessaging();

            // The Handler is built on the current thread's looper, so the search form opens 150 ms
            // later, after OnResume has returned.
            new Handler().PostDelayed(() =>
            {
                OpenSearchPlayerView();
            }, 150);

            // With no results and no list yet, the hint passed is hasSearched false
            // ("search_from_topnav"), 750 ms later. With results and a visible list, the list is
            // refreshed instead. Any other case changes nothing.
            if (viewModel.SearchResult.NullOrEmpty() && listView == null)
            {
                new Handler().PostDelayed(() =>
                {
                    ShowNoResultMessage(false);
                }, 750);
            }
            else if (viewModel.SearchResult.NotNullAndAny() && listView != null && listViewContainer.Visibility == ViewStates.Visible)
            {
                UpdateView();
            }

            GATrack();
        }

        protected override void OnPause()
        {
            base.OnPause();
            UnsubscribeMessaging();
        }

        void SubscribeMessaging()
        {
            // A fresh token list is made on every subscribe. OnPause hands it back through
            // UnsubscribeMessaging, so these handlers only run while the activity is resumed.
            messageTokens = new List<TinyMessageSubscriptionToken>();
            messageTokens.Add(Global.Instance.MessengerHub.Subscribe<ActionMessage>((m) =>
            {
                // Item1 of the returned tuple chooses the dialog title ("info" on true, "error" on
                // false). Item2 is shown as the message either way.
                DialogHelper.ShowConfirmation(this, TXT.Get("teamcard_responsible"), TXT.Get("teamcard_apply_responsibility_confirmation_message"), TXT.Get("apply3", "me"), TXT.Get("cancel"), async dialog =>
                {
                    var resp = await viewModel.ApplyTeamCardResponsible();

                    if (resp.Item1)
                    {
                        DialogHelper.ShowAlertDialog(this, resp.Item2, TXT.Get("info"));
                    }
                    else
                    {
                        DialogHelper.ShowAlertDialog(this, resp.Item2, TXT.Get("error"));
                    }
                });
            }, (m) => m.Event == ActionMessage.ActionEvent.TeamCardResponsibilityConfirm));

            // Copy team card from previous
            messageTokens.Add(Global.Instance.MessengerHub.Subscribe<ActionMessage>((m) =>
            {
                this.ShowConfirmation(TXT.Get("copy"), TXT.Get("teamcard_set_from_previous_confirm"), TXT.Get("copy"), TXT.Get("cancel"), async dialog =>
                {
                    // On success the user must acknowledge the result message before
                    // CheckResponsibility runs, with its default 500 ms delay.
                    var resp = await viewModel.SetTeamCardFromPreviousAsync(viewModel.PreviousTeamCardID);

                    if (resp.Item1)
                    {
                        this.ShowConfirmation(TXT.Get("info"), resp.Item2, TXT.Get("ok"), string.Empty, dialog2 =>
                        {
                            CheckResponsibility();
                        });
                    }
                    else
                    {
                        this.ShowAlertDialog(resp.Item2, TXT.Get("error"));
                    }
                });
            }, (m) => m.Event == ActionMessage.ActionEvent.TeamCardSetFromPreviousConfirm));

            // Lets other screens reopen the search form while this activity is resumed.
            messageTokens.Add(Global.Instance.MessengerHub.Subscribe<ActionMessage>((m) =>
            {
                OpenSearchPlayerView();
            }, (m) => m.Event == ActionMessage.ActionEvent.ShowPlayerSearch));
        }

        void UnsubscribeMessaging()
        {
            // The list is set to null at the end, so calling this twice, or before any subscribe,
            // does nothing.
            if (messageTokens == null) return;

            var msgHub = Global.Instance.MessengerHub;
            foreach (var t in messageTokens)
            {
                msgHub.Unsubscribe<ActionMessage>(t);
            }
            messageTokens.Clear();
            messageTokens = null;
        }

        #region UI methods

        /// <summary>
        /// hasSearched only picks the empty-state text. It is true when called from the search form
        /// callback and false by default, as in OnResume.
        /// </summary>
        void UpdateView(bool hasSearched = false)
        {
            if (viewModel.SearchResult.NullOrEmpty())
            {
                ShowNoResultMessage(hasSearched);

                return;
            }

            RemoveNoResultMessage();

            // The first non-empty result creates the list and its click handler. Later results
            // only replace the adapter, so ItemClick is attached once.
            if (listView == null)
            {
                InitListView(viewModel.SearchResult);
            }
            else
            {
                FillListView(viewModel.SearchResult);
            }
        }

        void InitListView(List<TalreLio.DAL.WebService.AppService.DTO.PlayerDTO> data)
        {
            // Three columns (number, name, year) with weights 10, 50 and 20 and a padding of 10 px
            // each. listView is assigned through the out parameter here.
            listViewContainer = UIHelper.ListViewFactory.CreateRoundedExtended(this, GlobalUI.Instance.BaseSideMargin, new string[] { TXT.Get("number_short"), TXT.Get("playername"), TXT.Get("year2") }
                , new GravityFlags[] { GravityFlags.Left | GravityFlags.CenterVertical, GravityFlags.Left | GravityFlags.CenterVertical, GravityFlags.Center }
                , new int[] { 10.Pixels(), 10.Pixels(), 10.Pixels() }
                , new float[] { 10f, 50f, 20f }, 100, out listView, 11f);
            listView.ScrollingCacheEnabled = false;
            contentLayout.AddView(listViewContainer);

            listView.ItemClick += (object sender, AdapterView.ItemClickEventArgs e) =>
            {
                HandleListRowSelected(e.Position, e.View);
            };
            FillListView(data);
        }

        void FillListView(List<TalreLio.DAL.WebService.AppService.DTO.PlayerDTO> data)
        {
            // A new adapter is built over the list passed in, which is viewModel.SearchResult in
            // both callers.
            listView.Adapter = new ListAdapter(this, data);
        }

        void HandleListRowSelected(int rowIndex, View rowView)
        {
            PlayerDTO player = null;
            // The checkbox has Id 100, set in ListAdapter.GetView. A disabled checkbox means an
            // insert or remove is still running, so the row tap is ignored.
            var cb = rowView.FindViewById<CheckBox<RelativeLayout.LayoutParams>>(100);
            if (!cb.IsEnabled) return;
            // Players are matched on the Id stored in the checkbox Tag. With duplicates the first
            // match is used; with no match nothing happens.
            var sr = viewModel.SearchResult.Where(p => p.Id == (int)cb.Tag);
            if (sr.NotNullAndAny())
            {
                player = sr.First();
            }
            if (player != null)
            {
                ChangePlayerStatus(player, cb);
            }
        }

        /// <summary>
        /// Attached to every checkbox's Clicked event in ListAdapter.GetView. It takes the same
        /// lookup path as a row tap.
        /// </summary>
        void HandleListCheckBoxClicked(object sender, EventArgs e)
        {
            PlayerDTO player = null;
            var cb = (CheckBox<RelativeLayout.LayoutParams>)sender;
            var sr = viewModel.SearchResult.Where(p => p.Id == (int)cb.Tag);
            if (sr.NotNullAndAny())
            {
                player = sr.First();
            }
            if (player != null)
            {
                ChangePlayerStatus(player, cb);
            }
        }

        /// <summary>
        /// A playerNumberToInsert of -1 means the shirt number is not yet decided. That pass picks
        /// a number and calls this method again with it. Example: Number 7 with used numbers {7,
        /// 10} asks the user, and confirming recurses with 0. Number 7 with used numbers {10}
        /// recurses with 7. Number 0 recurses with 0.
        /// </summary>
        void ChangePlayerStatus(PlayerDTO player, CheckBox<RelativeLayout.LayoutParams> checkBox, int playerNumberToInsert = -1)
        {
            // The checkbox is cleared up front and set back to checked only when an insert
            // succeeds. After a remove or any failure it stays unchecked.
            checkBox.Checked = false;

            StartCheckBoxProgress(checkBox);

            if (!player.IsOnTeamCard)
            {
                // Insert player

                if (playerNumberToInsert == -1) // first initiation
                {
                    if (player.Number > 0)
                    {
                        var usedShirtNumbers = viewModel.GetUsedPlayerNumbers();
                        if (usedShirtNumbers.Contains(player.Number))
                        {
                            // The spinner is stopped before the dialog, so cancelling leaves an
                            // enabled, unchecked checkbox. Confirming re-enters this method, which
                            // starts the spinner again.
                            StopCheckBoxProgress(checkBox);

                            // Hold op!
                            this.ShowConfirmation(string.Format(TXT.Get("teamcard_shirt_number_not_available_message"), player.Number), string.Format(TXT.Get("teamcard_shirt_number_not_available_option"), player.FullName)
                                , TXT.Get("insert", "without"), TXT.Get("cancel"), dialog =>
                                {
                                    ChangePlayerStatus(player, checkBox, 0);
                                });                            
                        }
                        else
                        {
                            ChangePlayerStatus(player, checkBox, player.Number);
                        }
                    }
                    else
                    {
                        ChangePlayerStatus(player, checkBox, player.Number);
                    }
                }
                else
                {
                    // Both callbacks wrap their work in RunOnUiThread because they change the
                    // checkbox and show dialogs.
                    viewModel.InsertTeamCardPlayer(viewModel.TeamID, player.Id, playerNumberToInsert, false, (dbReturn) =>
                        {
                            RunOnUiThread(() =>
                            {
                                StopCheckBoxProgress(checkBox);

                                // A negative Value with a non-blank Message is a rejection: the
                                // message is shown as info and nothing is published. A null
                                // dbReturn counts as success.
                                if (dbReturn != null && dbReturn.Value < 0 && !dbReturn.Message.IsNullEmptyOrWhiteSpace())
                                {
                                    this.ShowAlertDialog(dbReturn.Message, TXT.Get("info"));
                                    return;
                                }

                                checkBox.Checked = true;
                                // The team card listens for TeamCardPlayerListUpdated to refresh its badges. It
                                // is published only on success.
                                Global.Instance.MessengerHub.Publish(new ActionMessage(this, ActionMessage.ActionEvent.TeamCardPlayerListUpdated));
                            });
                        }, (ex, err) =>
                        {
                            RunOnUiThread(() =>
                            {
                                // If both an error text and an exception message are present, two
                                // dialogs are shown.
                                if (!string.IsNullOrEmpty(err)) { this.ShowAlertDialog(err, TXT.Get("error")); }
                                if (ex != null && !string.IsNullOrEmpty(ex.Message)) { this.ShowAlertDialog(ex.Message, TXT.Get("error")); }

                                StopCheckBoxProgress(checkBox);
                            });
                        });
                }
            }
            else // Remove player
            {
                // Removal is keyed by TeamCardPlayerID, not by the player Id used for insertion.
                viewModel.RemoveTeamCardPlayer(player.TeamCardPlayerID, (dbReturn) => 
                {
                    RunOnUiThread(() => 
                    {
                        StopCheckBoxProgress(checkBox);

                        if(dbReturn != null && dbReturn.Value < 0 && !dbReturn.Message.IsNullEmptyOrWhiteSpace()) 
                        {
                            this.ShowAlertDialog(dbReturn.Message, TXT.Get("info"));
                            return;
                        }

                        // On success only the local TeamCardPlayerID is reset; no other DTO field
                        // is changed here.
                        player.TeamCardPlayerID = 0;
                        checkBox.Checked = false;
                        Global.Instance.MessengerHub.Publish(new ActionMessage(this, ActionMessage.ActionEvent.TeamCardPlayerListUpdated));
                    });
                }, (ex, err) => 
                {
                    RunOnUiThread(() => 
                    {
                        if(!string.IsNullOrEmpty(err)) { this.ShowAlertDialog(err, TXT.Get("error"));}
                        if(ex != null && !string.IsNullOrEmpty(ex.Message)) { this.ShowAlertDialog(ex.Message, TXT.Get("error"));}

                        StopCheckBoxProgress(checkBox);
                    });
                });
            }
        }

        void StartCheckBoxProgress(CheckBox<RelativeLayout.LayoutParams> cb)
        {
            // Disabling the checkbox is what makes HandleListRowSelected ignore row taps while the
            // request runs. The spinner is centred over the checkbox.
            cb.IsEnabled = false;
            cb.StartProgress(ProgressView.WheelColor.Black).With(p =>
            {
                (p.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterInParent);
            });
        }

        void StopCheckBoxProgress(CheckBox<RelativeLayout.LayoutParams> cb)
        {
            cb.StopProgress();
            cb.IsEnabled = true;
        }

        /// <summary>
        /// Each call creates and shows a new form on contentLayout. Its completion callback
        /// refreshes the list on the UI thread, with hasSearched true.
        /// </summary>
        void OpenSearchPlayerView()
        {
            var searchPlayer = new PlayerSearchFormView(this, () => 
            {
                RunOnUiThread(() => 
                {
                    UpdateView(true); 
                });
            });
            searchPlayer.HostView = contentLayout;
            searchPlayer.Show();
        }

        void ShowNoResultMessage(bool hasSearched)
        {
            // true (a search ran and found nothing) gives "searchresult_empty"; false gives
            // "search_from_topnav".
            ShowNoResultMessage(hasSearched ? TXT.Get("searchresult_empty") : TXT.Get("search_from_topnav"));
        }

        #endregion

        #region Utility

        void GATrack()
        {
            try
            {
                // Exceptions are caught and dropped, so page tracking cannot interrupt OnResume.
                AppAnalyticsTracker.TrackPageView("TeamCard/Search", new AnalyticsTrackingParameter("TeamCardId", viewModel.TeamCardID));
            }
            catch (Exception) { }
        }

        /// <summary>
        /// async void: the caller does not wait, and the delay is passed straight to the view
        /// model.
        /// </summary>
        async void CheckResponsibility(int delayMS = 500)
        {
            await viewModel.CheckTeamCardResponsibility(delayMS);
        }

        #endregion

        #region List adapter class

        /// <summary>
        /// Binds each PlayerDTO to a cell_checkbox row. It adds one checkbox per new row view, and
        /// the checkbox Tag carries the player Id.
        /// </summary>
        public class ListAdapter : ArrayAdapter<TalreLio.DAL.WebService.AppService.DTO.PlayerDTO>
        {
            Context context;

            public List<PlayerDTO> Items { get; set; }

            public ListAdapter(Context context, List<PlayerDTO> items)
                : base(context, Resource.Layout.list_rounded_extended, items)
            {
                this.context = context;
                this.Items = items;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View row = null;
                // The checkbox and its Clicked handler are added only when a row is first
                // inflated. Recycled rows keep theirs, so the handler is not attached twice. The
                // cast needs the context to be a PlayerSearchActivity.
                if (convertView == null)
                {
                    LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                    row = inflater.Inflate(Resource.Layout.cell_checkbox, parent, false);

                    var cb = new CheckBox<RelativeLayout.LayoutParams>(context, 30.Pixels(), new Color(230, 230, 230));
                    (cb.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
                    {
                        lp.AddRule(LayoutRules.AlignParentRight);
                        lp.AddRule(LayoutRules.CenterVertical);
                        lp.RightMargin = 5.Pixels();
                    });
                    // The fixed Id 100 is how the activity's row and click handlers find this
                    // checkbox.
                    cb.Id = 100;

                    row.FindViewById<RelativeLayout>(Resource.Id.relativeLayout_List_Row_Content).AddView(cb);
                    cb.Clicked += ((context as PlayerSearchActivity).HandleListCheckBoxClicked);
                }
                else
                {
                    row = convertView;
                }

                // Every field is rebound on every call, new or recycled row, so a reused row never
                // shows the previous player's data.
                PlayerDTO item = Items[position];

                // A number of 0 or less is shown as "-". The birth date shows as two-digit month
                // and four-digit year.
                row.FindViewById<TextView>(Resource.Id.list_rounded_row_key_textView).Text = (item.Number > 0 ? item.Number.ToString() : "-");
                row.FindViewById<TextView>(Resource.Id.list_rounded_row_value_textView).Text = item.FullName;
                row.FindViewById<TextView>(Resource.Id.list_rounded_row_extra_textView).Text = item.BirthDate.ToString("MM-yyyy");
                row.FindViewById<TextView>(Resource.Id.list_rounded_row_detail_textView).Text = item.PersonId.ToString();
                row.FindViewById<TextView>(Resource.Id.list_rounded_row_detail_textView).SetTextColor(Color.ParseColor(item.PassportActivatedColor));

                row.FindViewById<CheckBox<RelativeLayout.LayoutParams>>(100).With(cb =>
                {
                    cb.Checked = item.IsOnTeamCard;
                    // The activity's handlers read this Tag back with (int)cb.Tag to find the
                    // player in SearchResult.
                    cb.Tag = item.Id;                    
                });
                row.Tag = item.Id;

                return row;
            }
        }
        #endregion
    }
}
