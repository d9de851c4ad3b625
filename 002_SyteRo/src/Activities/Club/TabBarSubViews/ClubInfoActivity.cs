/*
 * Shows a club's details in three tabs picked with a segmented control: general info, venues and
 * contacts. Each tab's data is loaded on demand from a ClubInfoViewModel built from the club id in
 * the intent extras. Selecting a tab, or resuming, calls the matching Show method. That method
 * hides the other two panels and, while the model's output for its tab is still null, shows
 * progress and asks the model to load it. The model's data-ready or failure event then comes back
 * through handlers that either re-run the Show method on the UI thread or show a no-result
 * message. Each panel is built once and afterwards only toggled between visible and gone, and the
 * contact rows' phone buttons call back into HandlePhoneButtonClick by row position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SyteRo.CustomUIControl;
using SyteRo.Helper;
using TalreLio;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;

namespace SyteRo.Activities.Club.TabBarSubViews
{
    /// <summary>
    /// Activity whose rows are built in code inside contentRelativeLayout; it uses BaseActivity's
    /// contentLayout, sub header, progress and no-result message helpers.
    /// </summary>
    [Activity(Label = "ClubInfoActivity")]
    public class ClubInfoActivity : BaseActivity
    {
        /// <summary>
        /// Read from the "club_id" extra and passed to the view model constructor; CreateModel must
        /// run after it is set.
        /// </summary>
        string clubId;
        /// <summary>
        /// Read from the "club_name" extra and shown centered in the sub header.
        /// </summary>
        string clubName;
        /// <summary>
        /// True between OnResume and OnPause; both model handlers return early while it is false,
        /// so model results that arrive in the background touch no views.
        /// </summary>
        bool active;

        /// <summary>
        /// Replaced only through CreateModel, which unhooks the handlers from any previous instance
        /// first.
        /// </summary>
        ClubInfoViewModel model;

        /// <summary>
        /// Given id 50001 in SetupSegmentedControl; all three panels anchor below that id.
        /// </summary>
        SegmentedControl segmentedControl;
        /// <summary>
        /// Null until the general tab is first shown with loaded data; after that it is kept and
        /// only its visibility changes.
        /// </summary>
        RelativeLayout generalView;
        RelativeLayout venuesView;
        RelativeLayout contactsView;

        /// <summary>
        /// The order matters: contentLayout must be found before SetupSegmentedControl adds to it,
        /// and the model must exist before any Show method or segment handler dereferences it.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.ActivityDetailsSimple);

            contentLayout = FindViewById<RelativeLayout>(Resource.Id.contentRelativeLayout);

            // A missing key gives null here; Intent.Extras itself must not be null or this line
            // throws.
            clubId = Intent.Extras.GetString("club_id");
            clubName = Intent.Extras.GetString("club_name");

            CreateModel();

            SetupSubHeader(clubName, Android.Views.GravityFlags.Center);

            SetupSegmentedControl();
        }

        /// <summary>
        /// Hiding progress here keeps a spinner from a pending load from staying up, and clearing
        /// active makes later model events a no-op.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();

            HideProgress();

            active = false;
        }

        /// <summary>
        /// active is set before the Show call so that a load started here is answered by the
        /// handlers.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            active = true;

            // Re-running the selected tab's Show method either reveals the built panel or requests
            // the data again, which covers results that were ignored while paused. A tag that
            // matches no case does nothing.
            switch (segmentedControl.SelectedSegment.Tag.ToString())
            {
                case "general":
                    ShowGeneral();
                    break;

                case "venues":
                    ShowVenues();
                    break;

                case "contacts":
                    ShowContacts();
                    break;
            }
        }
        
        //generel
        private void CreateModel()
        {
            // Unhooking first stops events from a replaced model from still reaching this
            // activity's handlers.
            if (model != null)
            {
                UnwireModel();
            }

            model = new ClubInfoViewModel(clubId);

            WireModel();
        }

        /// <summary>
        /// Both failure events go to the same handler, so a general failure and a service load
        /// failure look the same on screen.
        /// </summary>
        private void WireModel()
        {
            model.OnDataReady += HandleModelOnDataReady;
            model.OnFailure += HandleModelOnFailure;
            model.OnServiceDataLoadFailure += HandleModelOnFailure;
        }

        private void UnwireModel()
        {
            model.OnDataReady -= HandleModelOnDataReady;
            model.OnFailure -= HandleModelOnFailure;
            model.OnServiceDataLoadFailure -= HandleModelOnFailure;
        }
        
        /// <summary>
        /// Reacts to a finished load for whichever data type the model reports in LoadedDataType,
        /// touching views only on the UI thread.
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
                
                // If the user switched tabs while loading, the result for the other tab is thrown
                // away by nulling its output, so the next visit to that tab loads it again.
                // Example: tap venues, then contacts before the stadiums arrive; the Stadiums
                // result finds the tag "contacts", sets StadiumsOutput to null, and ShowVenues
                // later starts a new load.
                switch (model.LoadedDataType)
                {
                    case ClubInfoViewModel.DataType.ClubInfo:
                        if (segmentedControl.SelectedSegment.Tag.ToString() == "general")
                        {
                            ShowGeneral();
                        }
                        else
                        {
                            model.ClubInfoOutput = null;
                        }
                        break;

                    case ClubInfoViewModel.DataType.Stadiums:
                        if (segmentedControl.SelectedSegment.Tag.ToString() == "venues")
                        {
                            ShowVenues();
                        }
                        else
                        {
                            model.StadiumsOutput = null;
                        }
                        break;

                    case ClubInfoViewModel.DataType.Contacts:
                        if (segmentedControl.SelectedSegment.Tag.ToString() == "contacts")
                        {
                            ShowContacts();
                        }
                        else
                        {
                            model.ContactsOutput = null;
                        }
                        break;
                }
            });
        }

        /// <summary>
        /// Shows the no-result message for the data type that failed, with no check of which tab is
        /// currently selected.
        /// </summary>
        private void HandleModelOnFailure(object sender, ViewModelEventArgs e)
        {
            if (!active)
            {
                return;
            }

            RunOnUiThread(() =>
            {
                HideProgress();

                switch (model.LoadedDataType)
                {
                    case ClubInfoViewModel.DataType.ClubInfo:
                        ShowNoGeneral();
                        break;

                    case ClubInfoViewModel.DataType.Stadiums:
                        ShowNoVenues();
                        break;

                    case ClubInfoViewModel.DataType.Contacts:
                        ShowNoContacts();
                        break;
                }
            });
        }

        //segmented
        private void SetupSegmentedControl()
        {
            // The id 50001 is what each panel's LayoutRules.Below refers to; the control itself
            // sits below the view with id 50000. The cast on the next lines requires the control's
            // layout parameters to be RelativeLayout.LayoutParams.
            segmentedControl = new SegmentedControl(this, false);
            segmentedControl.Id = 50001;
            segmentedControl.AddSegment("Generelt", "general");
            segmentedControl.AddSegment("Spillesteder", "venues");
            segmentedControl.AddSegment("Kontakter", "contacts");
            ((RelativeLayout.LayoutParams)segmentedControl.LayoutParameters).AddRule(LayoutRules.Below, 50000);
            // The handler is attached before Init so that the control's setup and all later
            // selections go through segmentedControl_OnSegmentSelected.
            segmentedControl.OnSegmentSelected += segmentedControl_OnSegmentSelected;
            contentLayout.AddView(segmentedControl);

            segmentedControl.Init();
        }

        /// <summary>
        /// Hides any progress left by a load from the previous tab before switching. The sender is
        /// cast back to SegmentedControl to read the chosen tag.
        /// </summary>
        void segmentedControl_OnSegmentSelected(object sender, EventArgs e)
        {
            HideProgress();

            switch ((sender as SegmentedControl).SelectedSegment.Tag.ToString())
            {
                case "general":
                    ShowGeneral();
                    break;

                case "venues":
                    ShowVenues();
                    break;

                case "contacts":
                    ShowContacts();
                    break;
            }
        }

        //view
        private void ShowGeneral()
        {
            // Clears a failure message left by any tab before deciding what to show.
            RemoveNoResultMessage();

            HideVenues();
            HideContacts();
            
            // With no data yet, this only starts the load and returns; HandleModelOnDataReady
            // calls ShowGeneral again once ClubInfoOutput is set.
            if (model.ClubInfoOutput == null)
            {
                ShowProgress(false);

                model.LoadClubInfo();

                return;
            }

            // The panel is built only once; later calls just make it visible again, so its lines
            // are not rebuilt from newer model data.
            if (generalView == null)
            {
                int baseSideMargin = GlobalUI.Instance.BaseSideMargin;

                generalView = UIHelper.InfoBoxFactory.Create(this, 10, "Info");
                // Full width with wrap-content height, margins on all sides, and placed below the
                // segmented control (id 50001).
                generalView.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                ((RelativeLayout.LayoutParams)generalView.LayoutParameters).SetMargins(baseSideMargin, baseSideMargin, baseSideMargin, baseSideMargin);
                ((RelativeLayout.LayoutParams)generalView.LayoutParameters).AddRule(LayoutRules.Below, 50001);
                contentLayout.AddView(generalView);
                
                // Nesting is panel, then scroll view, then a vertical LinearLayout that receives
                // one info line per field.
                var scrollView = GetScrollView();
                generalView.AddView(scrollView);

                var scrollContentLinearView = GetScrollContentLinearView();
                scrollView.AddView(scrollContentLinearView);

                // Receives each added line so its icon button, which always has id 200, can be
                // found inside that line; searching the line rather than the whole activity picks
                // the right button when several lines have one.
                RelativeLayout infoLine;

                //klub navn
                if (model.ClubInfoOutput.Name.HasVisibleCharacters())
                {
                    // Every field below is added only when it has visible characters, so blank
                    // fields produce no line and the remaining lines close up.
                    AddInfoLine("Foreningsnavn", model.ClubInfoOutput.Name.Trim(), scrollContentLinearView, out infoLine);
                }

                //district
                if (model.ClubInfoOutput.DistrictName.HasVisibleCharacters())
                {
                    AddInfoLine("Forbund/region/kreds", model.ClubInfoOutput.DistrictName.Trim(), scrollContentLinearView, out infoLine);
                }

                //mail
                RelativeLayout smallContactAndLinkIconButton;
                // The postal text comes from the model; it gets a phone icon only when the model
                // also reports phone numbers.
                var mail = model.GetMailText();
                if (mail.HasVisibleCharacters())
                {
                    var phoneNumbers = model.GetPhoneNumbers();

                    if (phoneNumbers.Any())
                    {
                        AddInfoLine("Postadresse", mail, scrollContentLinearView, out infoLine, UIHelper.ButtonFactory.ContactAndLinkIcon.Phone);

                        smallContactAndLinkIconButton = infoLine.FindViewById<RelativeLayout>(200);
                        smallContactAndLinkIconButton.Click += (sender, e) =>
                        {
                            // One number dials directly; two or more open a picker. The
                            // phoneNumbers list is captured when the panel is built.
                            if (phoneNumbers.Count == 1)
                            {
                                IntentHelper.StartPhoneDialer(this, phoneNumbers[0]);
                            }
                            else
                            {
                                DialogHelper.ShowPhoneNumberSelectDialog(this, phoneNumbers);
                            }
                        };
                    }
                    else
                    {
                        AddInfoLine("Postadresse", mail, scrollContentLinearView, out infoLine);
                    }
                }

                //email
                if (model.ClubInfoOutput.Email.HasVisibleCharacters())
                {
                    // The icon on the e-mail line opens an e-mail chooser for the club's address,
                    // with the last two arguments empty.
                    AddInfoLine("E-mail", model.ClubInfoOutput.Email.Trim(), scrollContentLinearView, out infoLine, UIHelper.ButtonFactory.ContactAndLinkIcon.Email);

                    smallContactAndLinkIconButton = infoLine.FindViewById<RelativeLayout>(200);
                    smallContactAndLinkIconButton.Click += (sender, e) =>
                    {
                        IntentHelper.StartEmailChooser(this, model.ClubInfoOutput.Email, "", "");
                    };
                }

                //homepage
                if (model.ClubInfoOutput.Homepage.HasVisibleCharacters())
                {
                    AddInfoLine("Hjemmeside", model.ClubInfoOutput.Homepage.Trim(), scrollContentLinearView, out infoLine, UIHelper.ButtonFactory.ContactAndLinkIcon.Globe);

                    smallContactAndLinkIconButton = infoLine.FindViewById<RelativeLayout>(200);
                    smallContactAndLinkIconButton.Click += (sender, e) =>
                    {
                        IntentHelper.StartBrowser(this, model.ClubInfoOutput.Homepage.EnsurePrefix("http://"));
                    };
                }

                //uniform1
                var uniform1 = model.GetUniform1Text();
                // Both uniform texts are composed by the model and shown without icons.
                if (uniform1.HasVisibleCharacters())
                {
                    AddInfoLine("Spilletøj 1", uniform1, scrollContentLinearView, out infoLine);
                }

                //uniform2
                var uniform2 = model.GetUniform2Text();
                if (uniform2.HasVisibleCharacters())
                {
                    AddInfoLine("Spilletøj 2", uniform2, scrollContentLinearView, out infoLine);
                }
            }
            else
            {
                generalView.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// The null check is needed because the panel does not exist until the tab has been shown
        /// with data.
        /// </summary>
        private void HideGeneral()
        {
            if (generalView != null)
            {
                generalView.Visibility = ViewStates.Gone;
            }
        }

        private void ShowNoGeneral()
        {
            ShowNoResultMessage("Ingen info tilgængelig");
        }

        /// <summary>
        /// Same flow as ShowGeneral: clear the message, hide the other panels, load if
        /// StadiumsOutput is null, otherwise build the panel once or reveal it.
        /// </summary>
        private void ShowVenues()
        {
            RemoveNoResultMessage();

            HideGeneral();
            HideContacts();

            if (model.StadiumsOutput == null)
            {
                ShowProgress(false);

                model.LoadStadiums();

                return;
            }

            if (venuesView == null)
            {
                int baseSideMargin = GlobalUI.Instance.BaseSideMargin;

                venuesView = UIHelper.InfoBoxFactory.Create(this, 10, "Spillesteder");
                venuesView.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                ((RelativeLayout.LayoutParams)venuesView.LayoutParameters).SetMargins(baseSideMargin, baseSideMargin, baseSideMargin, baseSideMargin);
                ((RelativeLayout.LayoutParams)venuesView.LayoutParameters).AddRule(LayoutRules.Below, 50001);
                contentLayout.AddView(venuesView);
                
                var listView = GetListView();
                venuesView.AddView(listView);

                // The adapter and the click handler both read model.StadiumsOutput, so e.Position
                // indexes the same stadium the row shows.
                listView.Adapter = new StadiumsListAdapter(this, model.StadiumsOutput);
                listView.ItemClick += (sender, e) =>
                {
                    var stadium = model.StadiumsOutput[e.Position];
                    IntentHelper.StartVenueInfoActivity(this, stadium);
                };
            }
            else
            {
                venuesView.Visibility = ViewStates.Visible;
            }
        }

        private void HideVenues()
        {
            if (venuesView != null)
            {
                venuesView.Visibility = ViewStates.Gone;
            }
        }

        private void ShowNoVenues()
        {
            ShowNoResultMessage("Ingen spillesteder tilgængelige");
        }

        /// <summary>
        /// Same flow as ShowGeneral, keyed on ContactsOutput.
        /// </summary>
        private void ShowContacts()
        {
            RemoveNoResultMessage();

            HideGeneral();
            HideVenues();
            
            if (model.ContactsOutput == null)
            {
                ShowProgress(false); 

                model.LoadContacts();

                return;
            }

            if (contactsView == null)
            {
                int baseSideMargin = GlobalUI.Instance.BaseSideMargin;

                contactsView = UIHelper.InfoBoxFactory.Create(this, 10, "Kontakter");
                contactsView.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                ((RelativeLayout.LayoutParams)contactsView.LayoutParameters).SetMargins(baseSideMargin, baseSideMargin, baseSideMargin, baseSideMargin);
                ((RelativeLayout.LayoutParams)contactsView.LayoutParameters).AddRule(LayoutRules.Below, 50001);
                contentLayout.AddView(contactsView);
                
                var listView = GetListView();
                contactsView.AddView(listView);

                // The list has no item click; actions come from the e-mail and phone buttons
                // inside each row.
                listView.Adapter = new ContactListAdapter(this, model.ContactsOutput);
            }
            else
            {
                contactsView.Visibility = ViewStates.Visible;
            }
        }

        private void HideContacts()
        {
            if (contactsView != null)
            {
                contactsView.Visibility = ViewStates.Gone;
            }
        }

        private void ShowNoContacts()
        {
            ShowNoResultMessage("Ingen kontakter tilgængelige");
        }
        

         //ui helper
        private ScrollView GetScrollView()
        {
            // Fills its parent and is placed below the view with id 50003 and above the one with
            // id 50004.
            var scrollView = new ScrollView(this);
            scrollView.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            scrollView.VerticalFadingEdgeEnabled = false;
            ((RelativeLayout.LayoutParams)scrollView.LayoutParameters).AddRule(LayoutRules.Below, 50003);
            ((RelativeLayout.LayoutParams)scrollView.LayoutParameters).AddRule(LayoutRules.Above, 50004);

            return scrollView;
        }

        private ListView GetListView()
        {
            // Uses the same size and anchor rules as GetScrollView, so lists and scrolled content
            // fill the same area of a panel.
            var listView = UIHelper.ListViewFactory.Create(this);
            listView.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            listView.VerticalFadingEdgeEnabled = false;
            ((RelativeLayout.LayoutParams)listView.LayoutParameters).AddRule(LayoutRules.Below, 50003);
            ((RelativeLayout.LayoutParams)listView.LayoutParameters).AddRule(LayoutRules.Above, 50004);

            return listView;
        }

        private LinearLayout GetScrollContentLinearView()
        {
            // Vertical with wrap-content height, so it grows with each added line and the
            // ScrollView scrolls once it is taller than the panel.
            var scrollContentLinearView = new LinearLayout(this);
            scrollContentLinearView.Orientation = Android.Widget.Orientation.Vertical;
            scrollContentLinearView.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

            return scrollContentLinearView;
        }

        /// <summary>
        /// Builds a two-row line: the title and the value both fill the line's RelativeLayout, and
        /// the value is pushed down 15dp so it sits under the title. With 10dp margins on the
        /// sides, 5dp on top and 10dp (5dp twice) below, lines are spaced apart. The line is
        /// returned through lineView as well as added to parentView.
        /// </summary>
        private void AddInfoLine(string name, string value, LinearLayout parentView, out RelativeLayout lineView)
        {
            var marginPixels = DisplayHelper.GetPixelsFromDips(10);
            var tinyMarginPixels = DisplayHelper.GetPixelsFromDips(5);
            var gravityFlags = Android.Views.GravityFlags.CenterVertical | Android.Views.GravityFlags.Left;
            
            lineView = new RelativeLayout(this);
            lineView.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            ((LinearLayout.LayoutParams)lineView.LayoutParameters).SetMargins(marginPixels, tinyMarginPixels, marginPixels, tinyMarginPixels * 2);

            var title = UIHelper.TextViewFactory.Create(this, name, 0, 0, -2, Android.Graphics.Color.Black, 11, false, gravityFlags);
            title.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            lineView.AddView(title);
            
            var valueView = UIHelper.TextViewFactory.Create(this, value, 0, 0, -2, Android.Graphics.Color.Black, 12, true, gravityFlags);
            valueView.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            ((RelativeLayout.LayoutParams)valueView.LayoutParameters).TopMargin = DisplayHelper.GetPixelsFromDips(15);
            lineView.AddView(valueView);

            parentView.AddView(lineView);
        }

        /// <summary>
        /// Like the plain overload, but adds a 40dp square icon button aligned right and centered
        /// vertically. The title keeps a 40dp and the value a 50dp right margin so the text does
        /// not run under the button; for example, the value stops 50dp from the edge, 10dp clear of
        /// the 40dp button.
        /// </summary>
        private void AddInfoLine(string name, string value, LinearLayout parentView, out RelativeLayout lineView, UIHelper.ButtonFactory.ContactAndLinkIcon buttonType)
        {
            var marginPixels = DisplayHelper.GetPixelsFromDips(10);
            var tinyMarginPixels = DisplayHelper.GetPixelsFromDips(5);
            var gravityFlags = Android.Views.GravityFlags.CenterVertical | Android.Views.GravityFlags.Left;

            lineView = new RelativeLayout(this);
            lineView.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            ((LinearLayout.LayoutParams)lineView.LayoutParameters).SetMargins(marginPixels, tinyMarginPixels, marginPixels, tinyMarginPixels * 2);

            var title = UIHelper.TextViewFactory.Create(this, name, 0, 0, -2, Android.Graphics.Color.Black, 11, false, gravityFlags);
            title.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            ((RelativeLayout.LayoutParams)title.LayoutParameters).RightMargin = DisplayHelper.GetPixelsFromDips(40);
            lineView.AddView(title);
            
            var valueView = UIHelper.TextViewFactory.Create(this, value, 0, 0, -2, Android.Graphics.Color.Black, 12, true, gravityFlags);
            valueView.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            ((RelativeLayout.LayoutParams)valueView.LayoutParameters).TopMargin = DisplayHelper.GetPixelsFromDips(15);
            ((RelativeLayout.LayoutParams)valueView.LayoutParameters).RightMargin = DisplayHelper.GetPixelsFromDips(50);
            lineView.AddView(valueView);

            //add button
            var buttonDimsDips = 40;
            var buttonDimsPixels = DisplayHelper.GetPixelsFromDips(buttonDimsDips);
            var smallContactAndLinkIconButton = UIHelper.ButtonFactory.CreateSmallContactAndLinkIconButton(this, buttonType, buttonDimsPixels, buttonDimsPixels);
            smallContactAndLinkIconButton.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            ((RelativeLayout.LayoutParams)smallContactAndLinkIconButton.LayoutParameters).AddRule(LayoutRules.AlignParentRight);
            ((RelativeLayout.LayoutParams)smallContactAndLinkIconButton.LayoutParameters).AddRule(LayoutRules.CenterVertical);
            // Callers find the button with FindViewById(200) on the returned line to attach its
            // click action; the id is unique only within one line.
            smallContactAndLinkIconButton.Id = 200;

            lineView.AddView(smallContactAndLinkIconButton);

            parentView.AddView(lineView);
        }

        /// <summary>
        /// Renders stadiums in the list; Items refers to the same list handed to the base
        /// ArrayAdapter, so the count and positions match.
        /// </summary>
        public class StadiumsListAdapter : ArrayAdapter<Stadium>
        {
            Context context;

            public List<Stadium> Items { get; set; }

            public StadiumsListAdapter(Context context, List<Stadium> items) : base(context, Resource.Layout.Listview_item_info_and_name, items)
            {
                this.context = context;
                Items = items;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                // A new row is inflated from Listview_item_info_and_name on every call.
                var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                var row = inflater.Inflate(Resource.Layout.Listview_item_info_and_name, parent, false);
                
                var stadium = Items[position];

                row.FindViewById<TextView>(Resource.Id.infoText).Text = stadium.Name;
                // The second text joins the address parts; for example, Address "A", Zip "B", City
                // "C" give "A, B C".
                row.FindViewById<TextView>(Resource.Id.nameText).Text = string.Format("{0}, {1} {2}", stadium.Address, stadium.Zip, stadium.City);
                
                return row;
            }
        }

        /// <summary>
        /// Renders contacts with e-mail and phone buttons; rows are inflated from
        /// Listview_item_contact.
        /// </summary>
        public class ContactListAdapter : ArrayAdapter<ClubContact>
        {
            Context context;

            public List<ClubContact> Items { get; set; }

            public ContactListAdapter(Context context, List<ClubContact> items) : base(context, Resource.Layout.Listview_item_info_and_name, items)
            {
                this.context = context;
                Items = items;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                var row = inflater.Inflate(Resource.Layout.Listview_item_contact, parent, false);
                
                var contact = Items[position];

                // The division is appended only when DivisionId is above zero; for example,
                // "Coach" with DivisionId 3 and Division "U12" gives "Coach - U12", while
                // DivisionId 0 gives just "Coach".
                row.FindViewById<TextView>(Resource.Id.infoText).Text = contact.AssignmentName + (contact.DivisionId > 0 ? " - " + contact.Division : "");
                row.FindViewById<TextView>(Resource.Id.nameText).Text = string.Format("{0} {1}", contact.PersonName, contact.PersonLastname);
                
                var emailBtn = row.FindViewById<RelativeLayout>(Resource.Id.emailIconContainer);
                // With an address, the button is fully opaque and opens an e-mail chooser; any
                // exception from starting it is swallowed. Without one, it is drawn at 0.35 alpha
                // and gets no click handler.
                if (contact.PersonEmail.HasVisibleCharacters())
                {
                    emailBtn.Enabled = true;
                    emailBtn.SetAlpha(1.00f);
                    emailBtn.Click += (sender, e) => 
                    {
                        try
                        {
                            IntentHelper.StartEmailChooser(context, contact.PersonEmail, "", "");
                        }
                        catch (Exception)
                        {
                        }
                    };
                }
                else
                {
                    emailBtn.Enabled = true;
                    emailBtn.SetAlpha(0.35f);
                }
                
                // The phone button counts as available if any of the four phone fields has visible
                // characters.
                bool contactAvailable = false;
                if (contact.PersonPhone.HasVisibleCharacters()) contactAvailable = true;
                if (contact.PersonMobile.HasVisibleCharacters()) contactAvailable = true;
                if (contact.PersonWorkPhone.HasVisibleCharacters()) contactAvailable = true;
                if (contact.PersonWorkMobile.HasVisibleCharacters()) contactAvailable = true;

                var phoneBtn = row.FindViewById<RelativeLayout>(Resource.Id.phoneIconContainer);
                phoneBtn.SetAlpha((contactAvailable) ? 1.00f : 0.35f);
                phoneBtn.Enabled = contactAvailable;
                // The click passes the row position to the activity. The cast needs the adapter to
                // have been created with a ClubInfoActivity, as ShowContacts does, and exceptions
                // are swallowed.
                phoneBtn.Click += (sender, e) =>
                {
                    try
                    {
                        (context as ClubInfoActivity).HandlePhoneButtonClick(position);
                    }
                    catch (Exception)
                    {
                    }
                };
                
                return row;
            }
        }

        /// <summary>
        /// rowIndex indexes model.ContactsOutput, the same list the ContactListAdapter was given.
        /// Each non-blank field is converted with ToPhoneNumber, then the results are added in the
        /// order phone, mobile, work phone, work mobile, skipping any value already in the list.
        /// Example: PersonPhone and PersonMobile that convert to the same string leave one entry,
        /// so the dialer starts directly.
        /// </summary>
        public void HandlePhoneButtonClick(int rowIndex)
        {
            var contact = model.ContactsOutput[rowIndex];

            var allPhoneNumbers = new List<string>();
            string phonePhoneNumber = null;
            string mobilePhoneNumber = null;
            string workPhoneNumber = null;
            string workMobilePhoneNumber = null;

            if (contact.PersonPhone.HasVisibleCharacters())
            {
                phonePhoneNumber = contact.PersonPhone.ToPhoneNumber();
            }
            if (contact.PersonMobile.HasVisibleCharacters() && !allPhoneNumbers.Contains(contact.PersonMobile))
            {
                mobilePhoneNumber = contact.PersonMobile.ToPhoneNumber();
            }
            if (contact.PersonWorkPhone.HasVisibleCharacters() && !allPhoneNumbers.Contains(contact.PersonWorkPhone))
            {
                workPhoneNumber = contact.PersonWorkPhone.ToPhoneNumber();
            }
            if (contact.PersonWorkMobile.HasVisibleCharacters() && !allPhoneNumbers.Contains(contact.PersonWorkMobile))
            {
                workMobilePhoneNumber = contact.PersonWorkMobile.ToPhoneNumber();
            }

            if (phonePhoneNumber != null && !allPhoneNumbers.Contains(phonePhoneNumber))
            {
                allPhoneNumbers.Add(phonePhoneNumber);
            }
            if (mobilePhoneNumber != null && !allPhoneNumbers.Contains(mobilePhoneNumber))
            {
                allPhoneNumbers.Add(mobilePhoneNumber);
            }
            if (workPhoneNumber != null && !allPhoneNumbers.Contains(workPhoneNumber))
            {
                allPhoneNumbers.Add(workPhoneNumber);
            }
            if (workMobilePhoneNumber != null && !allPhoneNumbers.Contains(workMobilePhoneNumber))
            {
                allPhoneNumbers.Add(workMobilePhoneNumber);
            }

            // No usable number means the click does nothing, which matches the button being
            // disabled for such contacts.
            if (allPhoneNumbers.Count == 0)
            {
                return;
            }

            // One number dials directly; several open the same picker used for the club's own
            // numbers.
            if (allPhoneNumbers.Count == 1)
            {
                IntentHelper.StartPhoneDialer(this, allPhoneNumbers[0]);
            }
            else
            {
                DialogHelper.ShowPhoneNumberSelectDialog(this, allPhoneNumbers);
            }
        }

    }
}
