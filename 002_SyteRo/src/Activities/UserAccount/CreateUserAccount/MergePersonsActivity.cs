/*
 * Shows the people the signed-in user is contact person for, and lets the user pick one to
 * administer or remove one. OnCreate builds the views, wires observers on the view model and then
 * asks it to load the list. When the list arrives it gets a blank header item at index 0 and is
 * bound to a ListShootingAdapter. The adapter's checkbox and delete handlers change the
 * process-wide selection held in Global (contaktPersonId and contactPersonName), call the view
 * model and rebuild the table through the activity. The navigation add button, created by
 * UserAccoutTabBar, gets this activity's handler in OnResume and loses it in OnPause.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using SyteRo.Activities.UserAccount.CreateUserAccount;
using TalreLio;
using TalreLio.ViewModel;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading;
using System.Reactive.Threading.Tasks;
using Android.Icu.Text;
using TalreLio.DAL.WebService.AppService.DTO;
using static TalreLio.Extensions;
using static TalreLio.DAL.SQLite.Entity.CoreSettings;
using Android.Views;
using System.Runtime.InteropServices;
using CheckBox = SyteRo.CustomUIControl.CheckBox<Android.Widget.RelativeLayout.LayoutParams>;
using SyteRo.Activities.Base;
using static SyteRo.Helper.UIHelper;
using Android.Graphics;
using static SyteRo.Helper.DialogHelper;
using System.Reactive.Linq;
using TalreLio.DAL.WebService;
using AndroidX.Core.Content;
using SyteRo.CustomUIControl;
using Microsoft.AppCenter.Crashes;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.SQLite;

namespace SyteRo.Activities.UserAccount.CreateUserAccount
{
    /// <summary>
    /// Portrait only; UserAccoutTabBar starts it as the content of its contact-person tab.
    /// </summary>
    [Activity(Label = "MergePersonsActivity", ScreenOrientation = ScreenOrientation.Portrait)]

    public class MergePersonsActivity : BaseReactiveActivity, IViewFor<PersonMergeViewModel>
    {

        protected ViewGroup rootLayout;

        ExtendedListView el;
        RelativeLayout layout;
        /// <summary>
        /// layoutTable is the container built by ListViewFactory; resultTable is the list inside
        /// it, whose adapter is replaced on every data change.
        /// </summary>
        RelativeLayout layoutTable;
        ExtendedListView resultTable;

        public PersonMergeViewModel ViewModel { get; set; }

        /// <summary>
        /// Explicit IViewFor member so ReactiveUI can set the view model untyped; a value of
        /// another type makes the cast throw InvalidCastException.
        /// </summary>
        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (PersonMergeViewModel)value;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.MergePersonsLayout);
            tn = FindViewById<RelativeLayout>(Resource.Id.contentLayout);


            // Created before SetValueObservables subscribes to this instance; assigning another
            // ViewModel later would leave those observers on the old one.
            ViewModel = new PersonMergeViewModel();


            // Made visible here as well as by the tab bar's TabChanged handler, so the add button
            // shows once this tab's activity is created.
            GlobalUI.GetInstance().navigationAdBtn.Visibility = ViewStates.Visible;
            // The button is shared across activities, so OnResume subscribes to it and OnPause
            // lets it go; a click opens AddPersonActivity once.

            CoreSettings cs;
            // Settings row 1 holds seenContactPage. At 0 the intro dialog has not been shown;
            // after showing it the flag becomes 1 if the list had entries and 2 otherwise, and
            // either nonzero value stops the dialog from showing again.
            cs = CoreSettings.GetSingle(1);
            if (cs.seenContactPage == 0)
            {
                ShowAlertDialog(this, $"Klik på + for at tilføje den/de spillere (brugere) du ønsker at være kontaktperson for. Du skal kende brugernavn og password.", "Info");
                if (ViewModel.PersonList is object && ViewModel.PersonList.Count > 0)
                {
                    cs.seenContactPage = 1;
                }
                else
                {
                    cs.seenContactPage = 2;
                }

                // Saved at once, so the dialog does not reappear when the activity is created
                // again.
                cs.Save();
            }
            // Observables are wired before the load call, so the end of the busy state, which may
            // come on another thread, is not missed and the spinner never stays.
            SetValueObservables();
            // Henter den / de personer som denne bruger er kontaktperson for.
            ViewModel.GetContactPerson(TalreLio.DAL.SQLite.Entity.UserAccount.GetPersonId().ToString(), true);
            ShowView();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // A return to the loaded list reloads it quietly, so a person added by AddPersonActivity is listed.
            if (ViewModel.PersonList != null) ViewModel.GetContactPerson(TalreLio.DAL.SQLite.Entity.UserAccount.GetPersonId().ToString(), false);
            // Paired with the removal in OnPause, so this activity adds its handler to the shared
            // button only while it is in front.
            GlobalUI.GetInstance().navigationAdBtn.Click += HandleAdBtnClick;
        }

        /// <summary>
        /// A named method rather than a lambda, so OnPause can remove the same delegate it added.
        /// </summary>
        void HandleAdBtnClick(object sender, EventArgs e)
        {
            HandleClick();
        }

        void SetValueObservables()
        {
            // SynchronizationContext.Current is read once, here during OnCreate on the UI thread,
            // so the HUD calls and HandleDataChanged both run on that thread.
            ViewModel
                .WhenAnyValue(x => x.IsBusy)
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(busy =>
                {
                    if (busy)
                    {
                        PlatformExtensions.ShowSpinnerHud(this);
                    }
                    else
                    {
                        PlatformExtensions.DismissHud(this);
                    }

                });

            // Every non-null assignment of PersonList redraws the table; null values are filtered
            // out before HandleDataChanged.
            ViewModel
                  .WhenAnyValue(ViewModel => ViewModel.PersonList)
                  .Where(x => x != null)
                  .ObserveOn(SynchronizationContext.Current)
                  .Subscribe(_ =>
                  {
                      HandleDataChanged();
                  });


        }

        /// <summary>
        /// Index 0 is reserved for the header: a default ContactPerson is inserted into the view
        /// model's own list, and GetView renders it as the column labels. With two people the list
        /// becomes three items, with the header first. An empty list gets an adapter with no rows
        /// plus the no-result message.
        /// </summary>
        public void HandleDataChanged()
        {
            if (ViewModel.PersonList is object && ViewModel.PersonList.Count > 0)
            {
                TalreLio.DAL.WebService.AppService.DTO.ContactPerson tmpcp = new TalreLio.DAL.WebService.AppService.DTO.ContactPerson();
                ViewModel.PersonList.Insert(0, tmpcp);

                resultTable.Adapter = new ListShootingAdapter(this, ViewModel.PersonList, this);

            }
            else
            {
                resultTable.Adapter = new ListShootingAdapter(this, ViewModel.PersonList, this);

                ShowNoResultMessage("Du er endnu ikke kontaktperson for nogle personer");
            }
        }


        /// <summary>
        /// Builds the page in code: a vertical frame added to tn, an info box with 20 px margins on
        /// every side, and the special list placed inside that box. The values -1 and -2 are
        /// MatchParent and WrapContent.
        /// </summary>
        public void ShowView()
        {

            int margin = 20;
            int marginSmall = 20;

            LinearLayout layoutFrame = new LinearLayout(this);
            layoutFrame.LayoutParameters = new LinearLayout.LayoutParams(-1, -1);
            layoutFrame.Orientation = Orientation.Vertical;
            tn.AddView(layoutFrame);



            layout = new RelativeLayout(this);
            layout = Helper.UIHelper.InfoBoxFactory.Create(this, 15, "", GravityFlags.CenterVertical, 10, 14);

            layout.LayoutParameters = new LinearLayout.LayoutParams(-1, -2);

            (layout.LayoutParameters as LinearLayout.LayoutParams).With(lp => lp.SetMargins(margin, marginSmall, margin, marginSmall));
            layout.Id = 101;
            layoutFrame.AddView(layout);

            layoutTable = ListViewFactory.CreateSpecialList(this, null, null, null, null, 0f, out resultTable, 11f);
            (resultTable.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(0, 0.ToPixels(), 0, 100.ToPixels());
            resultTable.SetBackgroundColor(Android.Graphics.Color.Transparent);
            resultTable.Id = 106;
            resultTable.Divider = ContextCompat.GetDrawable(this, Resource.Drawable.Divider4);
            // DividerHeight is in raw pixels, unlike the margins above, which go through ToPixels.
            resultTable.DividerHeight = 10;

            layout.AddView(layoutTable);

        }

        /// <summary>
        /// NoHistory drops AddPersonActivity from the back stack once the user leaves it. When this
        /// activity comes back to the front, OnResume reloads the list.
        /// </summary>
        public void HandleClick()
        {
            Intent intent;
            intent = new Intent(this, typeof(AddPersonActivity));
            intent.AddFlags(ActivityFlags.NoHistory);
            StartActivity(intent);

        }

        /// <summary>
        /// A new adapter reruns GetView for every row, which is how checkbox states catch up after
        /// the global selection changes.
        /// </summary>
        public void ReloadTableData()
        {
            resultTable.Adapter = new ListShootingAdapter(this, ViewModel.PersonList, this);
        }



        /// <summary>
        /// Removing the handler keeps a hidden tab from reacting to the shared button, and
        /// dismissing the HUD keeps a spinner from outliving the page.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            GlobalUI.GetInstance().navigationAdBtn.Click -= HandleAdBtnClick;
            PlatformExtensions.DismissHud(this);
        }

        /// <summary>
        /// Binds the person list with row 0 as the header. It keeps the activity so its handlers
        /// can reach the view model, start activities and rebuild the table.
        /// </summary>
        public class ListShootingAdapter : ArrayAdapter<TalreLio.DAL.WebService.AppService.DTO.ContactPerson>
        {
            private readonly Context context;
            private MergePersonsActivity parent;
            /// <summary>
            /// The list object passed in, header included; handlers index into it when the user
            /// taps, not when the row is built.
            /// </summary>
            public List<TalreLio.DAL.WebService.AppService.DTO.ContactPerson> Items { get; set; }


            public ListShootingAdapter(Context context, List<TalreLio.DAL.WebService.AppService.DTO.ContactPerson> items, MergePersonsActivity parent)
                : base(context, Resource.Layout.ContactPersonItemLayout, items)
            {
                this.context = context;
                this.Items = items;
                this.parent = parent;
            }

            /// <summary>
            /// Row 0 is the header with column labels; other rows get a checkbox and a delete icon.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {

                View view = null;

                TalreLio.DAL.WebService.AppService.DTO.ContactPerson tmp = Items[position];
                // Every row is inflated anew: the header and the person rows differ, and a row
                // holds its person's name, checkbox and click handlers, which a recycled row
                // would keep for another person.
                var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                view = inflater.Inflate(Resource.Layout.ContactPersonItemLayout, parent, false);

                // Null name parts concatenate as empty strings, so the blank header item yields
                // only the two spaces.
                view.FindViewById<TextView>(Resource.Id.contactperson_text).Text = tmp.FirstName + " " + tmp.MiddleName + " " + tmp.LastName;
                var rl1 = view.FindViewById<RelativeLayout>(Resource.Id.RelativeLayout1);
                // The found layouts are given the ids 204 and 205, so later lookups in this row by
                // their layout resource ids would no longer find them.
                rl1.Id = 204;
                var rl2 = view.FindViewById<RelativeLayout>(Resource.Id.RelativeLayout2);
                rl2.Id = 205;

                if (position == 0)
                {
                    // The header row hides both action cells and shows the column labels
                    // "Administrer" and "Slet" instead.
                    rl1.Visibility = ViewStates.Gone;
                    rl2.Visibility = ViewStates.Gone;
                    view.FindViewById<TextView>(Resource.Id.agenda_text).Text = "Administrer";
                    view.FindViewById<TextView>(Resource.Id.delete_text).Text = "Slet";
                }
                else
                {
                    // Person rows hide the label texts, and the delete icon and checkbox are
                    // created in code for each row.
                    view.FindViewById<TextView>(Resource.Id.agenda_text).Visibility = ViewStates.Gone;
                    view.FindViewById<TextView>(Resource.Id.delete_text).Visibility = ViewStates.Gone;

                    ImageView deleteButton1 = new ImageView(context);
                    deleteButton1.Id = 103;
                    deleteButton1.SetImageResource(Resource.Drawable.icon_cross);

                    deleteButton1.LayoutParameters = new RelativeLayout.LayoutParams(30.ToPixels(), 30.ToPixels());
                    (deleteButton1.LayoutParameters as RelativeLayout.LayoutParams).With(lp1 =>
                    {
                        lp1.AddRule(LayoutRules.CenterHorizontal);

                    });

                    rl2.AddView(deleteButton1);




                    // position is captured by the lambda, and Items[position] is read at tap time,
                    // so the handler acts on whatever item sits at that index then.
                    deleteButton1.Click += (sender, e) =>
                    {

                        HandleUnsub(Items[position]);

                    };

                    CheckBox chk = new CheckBox(context, 30.Pixels(), new Android.Graphics.Color(230, 230, 230));

                    chk.Id = 100;

                    (chk.LayoutParameters as RelativeLayout.LayoutParams).With(lp1 =>
                    {
                        lp1.AddRule(LayoutRules.CenterVertical);

                    });

                    rl1.AddView(chk);
                    chk.Clicked += (sender, e) =>
                    {

                        HandleCheckBox(Items[position], chk);

                    };

                    try
                    {
                        // A row is shown checked only when its PersonId equals the global
                        // contaktPersonId. Any exception from this comparison is written to the
                        // console, and the checkbox keeps its constructor state.
                        if (Items[position].PersonId.ToInt() == Global.GetInstance().contaktPersonId)
                        {
                            chk.Checked = true;
                        }
                        else
                        {
                            chk.Checked = false;
                        }

                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                    }

                }

                return view;

            }

            /// <summary>
            /// If the removed person is the one being administered, the global selection is cleared
            /// first so no screen keeps acting for them. The delete passes cp.Id and the user id,
            /// not PersonId. The confirmation is posted to the main looper, and only its Ok reloads
            /// the list (with true, as OnCreate does), so until then the table still shows the
            /// removed person.
            /// </summary>
            public void HandleUnsub(ContactPerson cp)
            {

                if (Global.GetInstance().contaktPersonId == cp.PersonId.ToInt())
                {

                    Global.GetInstance().contaktPersonId = 0;
                    Global.GetInstance().contactPersonName = "";

                }

                parent.ViewModel.DeleteContactPerson(cp.Id, TalreLio.DAL.SQLite.Entity.UserAccount.GetUserId().ToString());

                new Handler(Looper.MainLooper).Post(() =>
                {

                    ShowConfirmation(context, "", $"Du administrere ikke længere {cp.FirstName + " " + cp.MiddleName + " " + cp.LastName}", "Ok", (dialog) =>
                    {

                        parent.ViewModel.GetContactPerson(TalreLio.DAL.SQLite.Entity.UserAccount.GetPersonId().ToString(), true);

                    });

                });
            }

            /// <summary>
            /// Unchecked means the row gives up the selection: the global id and name are cleared,
            /// a dialog offers the calendar list, and the table is rebuilt. Checked stores this
            /// person as the single global selection and rebuilds the table, so the row that was
            /// checked before loses its mark.
            /// </summary>
            public void HandleCheckBox(ContactPerson c, CheckBox chk)
            {

                if (!chk.Checked)
                {
                    Global.GetInstance().contaktPersonId = 0;
                    Global.GetInstance().contactPersonName = "";

                    new Handler(Looper.MainLooper).Post(() =>
                    {
                        ShowConfirmation(context, "", $"Du administrere ikke længere {c.FirstName + " " + c.MiddleName + " " + c.LastName}", "Ok", "Gå til kalender", (dialog) =>
                        {
                            // Do nothing on cancel
                        }, (dialog) =>
                        {
                            // The calendar button opens the activity list with NoHistory, then
                            // reloads the contact persons with false, as OnResume does.
                            Intent intent;
                            intent = new Intent(context, typeof(SyteRo.Activities.JALLALIXActivity.JALLALIXActivityListActivity));
                            intent.AddFlags(ActivityFlags.NoHistory);
                            parent.StartActivity(intent);

                            parent.ViewModel.GetContactPerson(TalreLio.DAL.SQLite.Entity.UserAccount.GetPersonId().ToString(), false);
                        });
                    });

                    // Rebuilt right away rather than after the dialog, so the rows reflect the
                    // cleared id; return skips the selection code below.
                    parent.ReloadTableData();
                    return;
                }

                // A blank middle name is left out, so first name "A" and last name "B" give "A B"
                // instead of "A  B".
                if (c.MiddleName.IsNullEmptyOrWhiteSpace())
                {
                    Global.GetInstance().contactPersonName = $"{c.FirstName} {c.LastName}";
                }
                else
                {
                    Global.GetInstance().contactPersonName = $"{c.FirstName} {c.MiddleName} {c.LastName}";
                }
                // ToInt turns PersonId into the int kept in Global, the same comparison GetView
                // uses to check a row.
                Global.GetInstance().contaktPersonId = c.PersonId.ToInt();


                new Handler(Looper.MainLooper).Post(() =>
                {

                    ShowConfirmation(context, "", $"Nu administrerer du for {c.FirstName + " " + c.MiddleName + " " + c.LastName}", "Ok", "Gå til kalender", (dialog) =>
                    {
                        // Do nothing on cancel
                    }, (dialog) =>
                    {
                        Intent intent;
                        intent = new Intent(context, typeof(SyteRo.Activities.JALLALIXActivity.JALLALIXActivityListActivity));
                        intent.AddFlags(ActivityFlags.NoHistory);
                        parent.StartActivity(intent);

                        parent.ViewModel.GetContactPerson(TalreLio.DAL.SQLite.Entity.UserAccount.GetPersonId().ToString(), false);
                    });

                });

                parent.ReloadTableData();
            }
        }

    }
}
