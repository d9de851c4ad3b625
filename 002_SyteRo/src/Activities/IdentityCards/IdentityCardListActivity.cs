using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using ReactiveUI;
using SyteRo.Activities.Base;
using SyteRo.Classes;
using SyteRo.Helper;
using TalreLio;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;

namespace SyteRo.Activities.IdentityCards
{
    /// <summary>
    /// "Mine kort": the user's identity cards (IdentityCardViewModel.GetCardList); a tap shows the
    /// card in an IdentityFragment over the list, which removes itself when closed.
    /// </summary>
    [Activity(Label = "IdentityCardListActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class IdentityCardListActivity : BaseReactiveActivity, IViewFor<IdentityCardViewModel>
    {
        private ListView cardsListView;
        private RelativeLayout cardContainer;

        public IdentityCardViewModel ViewModel { get; set; }
        object IViewFor.ViewModel { get { return ViewModel; } set { ViewModel = (IdentityCardViewModel)value; } }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            ViewModel = new IdentityCardViewModel();
            tn = MainView;

            HideBottomBar();
            SetupNavigationBar();
            SetTitle("Mine kort");

            // The card fragment is added to this container, over the list.
            cardContainer = new RelativeLayout(this);
            cardContainer.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            cardContainer.Id = NextControlId();
            tn.AddView(cardContainer);
        }

        protected override void OnResume()
        {
            base.OnResume();

            SetupRXValueObservables();
            // Platform 2 and the device token are sent as IdentityFragment sends them with GetCard.
            ViewModel.GetCardList.Execute(new Tuple<int, string>(2, "android_id")).Subscribe();

            AppAnalyticsTracker.TrackPageView("IdentityCards/List");
        }

        protected override void OnPause()
        {
            base.OnPause();
            this.DismissHud();
            UnsubscribeValueObservables();
        }

        protected override void SetupRXValueObservables()
        {
            if (valueObservables.NotNullAndAny())
                return;

            valueObservables.Add(ViewModel
                           .WhenAnyValue(x => x.IsBusy)
                           .ObserveOn(SynchronizationContext.Current)
                           .Subscribe(busy => busy.ShowHUD(this)));

            valueObservables.Add(ViewModel
                           .WhenAnyValue(vm => vm.IdentityCardDTOs)
                           .SkipWhile(x => x == null)
                           .ObserveOn(SynchronizationContext.Current)
                           .Subscribe(x => HandleCardsChanged()));
        }

        private void HandleCardsChanged()
        {
            if (ViewModel.IdentityCardDTOs.NullOrEmpty())
            {
                cardsListView?.Gone();
                ShowNoResultMessage(Android.Graphics.Color.White, "Du har ingen kort");
                return;
            }

            RemoveNoResultMessage();

            if (cardsListView == null)
            {
                var dataList = UIHelper.ListViewFactory.CreateRounded(
                    this,
                    GlobalUI.Instance.BaseSideMargin,
                    new string[] { "Kort" },
                    new[] { GravityFlags.Left | GravityFlags.CenterVertical },
                    new int[] { DisplayHelper.GetPixelsFromDips(15) },
                    new float[] { 1 },
                    1,
                    out cardsListView,
                    11);
                tn.AddView(dataList);
                cardContainer.BringToFront();

                cardsListView.ItemClick += (sender, e) => ShowCard(((CardListAdapter)cardsListView.Adapter).Items[e.Position]);
            }

            cardsListView.Visible();
            cardsListView.Adapter = new CardListAdapter(this, ViewModel.IdentityCardDTOs);
        }

        private void ShowCard(IdentityCardDTO card)
        {
            var transaction = FragmentManager.BeginTransaction();
            transaction.Add(cardContainer.Id, new IdentityFragment(card));
            transaction.Commit();
        }

        public class CardListAdapter : ArrayAdapter<IdentityCardDTO>
        {
            private readonly Context context;

            public List<IdentityCardDTO> Items { get; set; }

            public CardListAdapter(Context context, List<IdentityCardDTO> items) : base(context, Resource.Layout.RoundedListItem, items)
            {
                this.context = context;
                Items = items;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View view = convertView;

                if (view == null)
                {
                    LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                    view = inflater.Inflate(Resource.Layout.RoundedListItem, parent, false);
                }

                view.FindViewById<TextView>(Resource.Id.rounded_list_item_text).Text = Items[position].Name;

                return view;
            }
        }
    }
}
