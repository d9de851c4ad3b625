/*
 * Shows a venue's details as tappable rows. The venue arrives either as JSON extras or as separate
 * string and number extras that are assembled into a Stadium. If the venue already has a name and
 * positive coordinates, ShowInfo builds the rows at once. Otherwise a view model fetches the venue
 * by ID, and the data-ready handler swaps in the result before building the rows. Event
 * subscriptions are dropped in OnPause and restored in OnResume. Each row button gets id 200, so
 * ShowInfo can find it inside its row and attach a handler that opens another activity, the
 * dialer, an email chooser or the browser.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using TalreLio;
using SyteRo.Activities.Base;
using SyteRo.Activities.MatchProgram;
using SyteRo.Classes;
using SyteRo.Helper;
using static SyteRo.Helper.UIHelper;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;
using Newtonsoft.Json;
using ScreenOrientation = Android.Content.PM.ScreenOrientation;

namespace SyteRo.Activities.VenueInfo
{
    /// <summary>
    /// Registers the screen as an Android activity fixed to portrait orientation.
    /// </summary>
    [Activity(Label = "Kort", ScreenOrientation = ScreenOrientation.Portrait)]
    public class VenueInfoActivity : BaseReactiveActivity
    {
        #region Properties
        /// <summary>
        /// These fields are filled only on the separate-extras path, one extra per field, and are
        /// then copied into venue.
        /// </summary>
        private string address;
        private string alternativeName;
        private string city;
        private string country;
        private string districtID;
        private string districtName;
        private string email;
        private string id;
        private bool isPrimary;
        private string localCity;
        private string name;
        private string number;
        private string phone;
        private string shortName;
        private string webPage;
        private string zip;
        /// <summary>
        /// Root container from the layout; ShowInfo adds the info and club boxes to it.
        /// </summary>
        private RelativeLayout MainRelativeLayout;
        private double latitude;
        private double longitude;

        /// <summary>
        /// The venue that ShowInfo renders. It is set in OnCreate and replaced by the first fetched
        /// venue when a lookup is needed.
        /// </summary>
        private Stadium venue;
        #endregion
        #region Models
        /// <summary>
        /// Created only on the fetch path and stays null otherwise. OnResume checks for null before
        /// rewiring events.
        /// </summary>
        private VenueInfoViewModel model;
        #endregion

        #region Lifecycle
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The layout must contain MainRelativeLayout and SubHeaderImageView, because both are
            // looked up by id right after it is set.
            SetContentView(Resource.Layout.FiltrationView);
            FindViewById<ImageView>(Resource.Id.SubHeaderImageView).LoadImageResource(this, Resource.Drawable.HeaderIconStadium);
            MainRelativeLayout = FindViewById<RelativeLayout>(Resource.Id.MainRelativeLayout);
            SetTitle("Spillested");

            if (Intent.HasExtra("venue"))
            {
                try
                {
                    // The venue and its club list travel as two separate JSON extras. The parsed
                    // list overwrites StadiumInfoList.ClubStadiums on the freshly parsed venue.
                    venue = JsonConvert.DeserializeObject<Stadium>(Intent.GetStringExtra("venue"));
                    venue.StadiumInfoList.ClubStadiums = JsonConvert.DeserializeObject<List<ClubStadium>>(Intent.GetStringExtra("stadiumList"));
                }
                catch (Exception)
                {

                }
            }
            else
            {
                // Each call reads the extra with the given key into the matching field. The keys
                // match those that ShowInfo writes when it opens MatchProgramActivity.
                TrySetFromIntent(Intent, "Address", ref address);
                TrySetFromIntent(Intent, "AlternativeName", ref alternativeName);
                TrySetFromIntent(Intent, "City", ref city);
                TrySetFromIntent(Intent, "Country", ref country);
                TrySetFromIntent(Intent, "DistrictID", ref districtID);
                TrySetFromIntent(Intent, "DistrictName", ref districtName);
                TrySetFromIntent(Intent, "Email", ref email);
                TrySetFromIntent(Intent, "Id", ref id);
                TrySetFromIntent(Intent, "Name", ref name);
                TrySetFromIntent(Intent, "IsPrimary", ref isPrimary);
                TrySetFromIntent(Intent, "LocalCity", ref localCity);
                TrySetFromIntent(Intent, "Name", ref name);
                TrySetFromIntent(Intent, "Number", ref number);
                TrySetFromIntent(Intent, "Phone", ref phone);
                TrySetFromIntent(Intent, "ShortName", ref shortName);
                TrySetFromIntent(Intent, "WebPage", ref webPage);
                TrySetFromIntent(Intent, "Zip", ref zip);
                TrySetFromIntent(Intent, "Latitude", ref latitude);
                TrySetFromIntent(Intent, "Longitude", ref longitude);

                // Builds the venue from the collected fields. Latitude and Longitude hold 0 unless
                // their extras supplied values, which sends the venue to the fetch branch below.
                venue = new Stadium
                {
                    Address = address,
                    AlternativeName = alternativeName,
                    City = city,
                    DistrictID = districtID,
                    DistrictName = districtName,
                    Email = email,
                    ID = id,
                    IsPrimary = isPrimary,
                    LocalCity = localCity,
                    Name = name,
                    Number = number,
                    Phone = phone,
                    ShortName = shortName,
                    WebPage = webPage,
                    Zip = zip,
                    Latitude = latitude,
                    Longitude = longitude
                };
            }
            HideBottomBar();

            // Render directly only when the name has visible characters and both coordinates are
            // above zero. For example, Latitude 55.6 with Longitude 0 fails the check and triggers
            // a lookup by venue.ID.
            if (venue.Name.HasVisibleCharacters() && venue.Latitude > 0 && venue.Longitude > 0)
            {
                SetupSubHeader(venue.Name, GravityFlags.Center | GravityFlags.Left);
                ShowInfo();
            }
            else
            {
                // The sub-header still shows whatever name is known while the full venue loads.
                SetupSubHeader(venue.Name, GravityFlags.Center | GravityFlags.Left);
                model = new VenueInfoViewModel();
                // Handlers are attached before GetVenueById is called, so a result raised during
                // or right after the request reaches HandleRowModelOnDataReady.
                WireRowModel();
                ShowProgress(true);
                model.GetVenueById(venue.ID);
            }
            SetupNavigationBar(true, true, false);
        }
        /// <summary>
        /// OnResume also runs right after OnCreate. Unwiring first keeps exactly one subscription
        /// per handler instead of adding a second one, which would run ShowInfo twice per result.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (model != null)
            {
                UnwireRowModel();
                WireRowModel();
            }
        }

        /// <summary>
        /// Detaches the handlers so results arriving while paused do not touch the views. On the
        /// direct path model is null, and UnwireRowModel's try/catch absorbs the exception from the
        /// unsubscribe.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();

            UnwireRowModel();
        }
        #endregion
        #region Model Event Handlers
        /// <summary>
        /// Subscribes the data-ready and failure handlers to the current model. It must be paired
        /// with UnwireRowModel to avoid double subscription.
        /// </summary>
        private void WireRowModel()
        {
            try
            {
                model.OnDataReady += HandleRowModelOnDataReady;
                model.OnFailure += HandleRowModelOnFailure;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Removing a handler that was never added has no effect on a C# event. A null model throws
        /// instead, and the catch writes that exception to the console.
        /// </summary>
        private void UnwireRowModel()
        {
            try
            {
                model.OnDataReady -= HandleRowModelOnDataReady;
                model.OnFailure -= HandleRowModelOnFailure;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Called when the lookup finishes. It takes the first entry of model.Venues as the venue
        /// and builds the rows.
        /// </summary>
        private void HandleRowModelOnDataReady(object sender, ViewModelEventArgs e)
        {
            try
            {
                // RunOnUiThread posts the view work to the UI thread, so ShowInfo runs there
                // whichever thread raises the event.
                RunOnUiThread(() =>
                {
                    HideProgress();
                    venue = model.Venues[0];
                    ShowInfo();
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// On failure the spinner is hidden and no rows are added, so only the sub-header remains.
        /// </summary>
        private void HandleRowModelOnFailure(object sender, ViewModelEventArgs e)
        {
            try
            {
                RunOnUiThread(() =>
                {
                    HideProgress();
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        #endregion

        #region Handlers
        /// <summary>
        /// Builds an info box of detail rows. When the venue has club stadiums, it also adds a
        /// second box of club links beneath it. Each row is added only if its source text has
        /// visible characters.
        /// </summary>
        private void ShowInfo()
        {
            var baseSideMargin = GlobalUI.Instance.BaseSideMargin;
            // Usable height is the screen height minus 160 units converted by Pixels(). It is
            // split two thirds for info and one third for clubs; for a usable height of 1500 that
            // gives 1000 and 500.
            var screenHeight = DisplayHelper.ScreenSize.Height - 160.Pixels();

            var infoHeight = screenHeight - screenHeight / 3;
            var locationHeight = screenHeight / 3;

            // ShowInfo reads venue.StadiumInfoList.ClubStadiums.Count, so the venue must carry a
            // non-null StadiumInfoList with a list before this runs.
            var infoBox = InfoBoxFactory.Create(this, 10, "Info");
            // Without club stadiums the info box fills the parent instead of taking two thirds.
            infoBox.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, venue.StadiumInfoList.ClubStadiums.Count > 0 ? infoHeight : LP.MatchParent);
            (infoBox.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(baseSideMargin, 0, baseSideMargin, baseSideMargin);
            (infoBox.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, 50000);
            // The id must be assigned before the club box's Below rule refers to infoBox.Id.
            infoBox.Id = NextControlId();
            MainRelativeLayout.AddView(infoBox);

            // The club box sits below the info box and scrolls its own content.
            if (venue.StadiumInfoList.ClubStadiums.Count > 0)
            {
                var locationBox = InfoBoxFactory.Create(this, 10, venue.StadiumInfoHeader);
                locationBox.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, locationHeight);
                (locationBox.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(baseSideMargin, 0, baseSideMargin, baseSideMargin);
                (locationBox.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, infoBox.Id);
                MainRelativeLayout.AddView(locationBox);

                var contentView = GetScrollView();
                locationBox.AddView(contentView);
                var coronaContentView = GetScrollContentLinearView();
                contentView.AddView(coronaContentView);
                // Adds one row per club, labelled with the club and a globe button. Tapping the
                // button opens that club's Url in the browser.
                venue.StadiumInfoList.ClubStadiums.ForEach(x =>
                {
                    //Add elements
                    AddInfoLine(x.Club, coronaContentView, out var row, ButtonFactory.ContactAndLinkIcon.Globe);
                    // The out value of this overload is the icon button, not the whole row, so
                    // only the button reacts to taps.
                    row.Click += (sender, e) =>
                    {
                        IntentHelper.StartBrowser(this, x.Url);
                    };
                });
            }

            // The main rows go into a scroll view inside the info box, so long content scrolls
            // within the fixed box height.
            var scrollView = GetScrollView();
            infoBox.AddView(scrollView);

            var coreContentView = GetScrollContentLinearView();
            scrollView.AddView(coreContentView);

            if (venue.Name.HasVisibleCharacters())
            {
                // The name row's button opens the match program for this venue. The lookup by id
                // 200 only searches inside this row, so the same id in other rows does not clash.
                AddInfoLine("Spillestedets navn", venue.Name.Trim(), coreContentView, out var row, ButtonFactory.ContactAndLinkIcon.Whistle);
                var btn = row.FindViewById<RelativeLayout>(200);
                btn.Click += (a, b) =>
                {
                    // Passes the same keys that OnCreate reads, plus Kind set to ByVenue. Latitude
                    // and Longitude are not passed.
                    var matchProgramIntent = new Intent(this, typeof(MatchProgramActivity));

                    matchProgramIntent.PutExtra("Address", venue.Address);
                    matchProgramIntent.PutExtra("AlternativeName", venue.AlternativeName);
                    matchProgramIntent.PutExtra("City", venue.City);
                    matchProgramIntent.PutExtra("DistrictID", venue.DistrictID);
                    matchProgramIntent.PutExtra("DistrictName", venue.DistrictName);
                    matchProgramIntent.PutExtra("Email", venue.Email);
                    matchProgramIntent.PutExtra("Id", venue.ID);
                    matchProgramIntent.PutExtra("IsPrimary", venue.IsPrimary);
                    matchProgramIntent.PutExtra("LocalCity", venue.LocalCity);
                    matchProgramIntent.PutExtra("Name", venue.Name);
                    matchProgramIntent.PutExtra("Number", venue.Number);
                    matchProgramIntent.PutExtra("Phone", venue.Phone);
                    matchProgramIntent.PutExtra("ShortName", venue.ShortName);
                    matchProgramIntent.PutExtra("WebPage", venue.WebPage);
                    matchProgramIntent.PutExtra("Zip", venue.Zip);
                    matchProgramIntent.PutExtra("Kind", @"ByVenue");

                    StartActivity(matchProgramIntent);
                }; 
            }

            // The district row has no button, so it uses the overload without an icon.
            if (venue.DistrictName.HasVisibleCharacters())
            {
                AddInfoLine("Forbund/region/kreds", venue.DistrictName.Trim(), coreContentView, out var row);
            }

            // GetAddressText builds the combined address string that decides whether the address
            // row appears.
            var address = venue.GetAddressText();
            if (address.HasVisibleCharacters())
            {
                AddInfoLine("Postadresse", address, coreContentView, out var row, ButtonFactory.ContactAndLinkIcon.Location);
                var btn = row.FindViewById<RelativeLayout>(200);
                btn.Click += (a, b) =>
                {
                    // Opens StadiumActivity with the address parts, the coordinates and ShowMap
                    // set to true.
                    var matchProgramActivity = new Intent(this, typeof(StadiumActivity));

                    matchProgramActivity.PutExtra("Address", venue.Address);
                    matchProgramActivity.PutExtra("City", venue.City);
                    matchProgramActivity.PutExtra("Id", venue.ID);
                    matchProgramActivity.PutExtra("LocalCity", venue.LocalCity);
                    matchProgramActivity.PutExtra("Name", venue.Name);
                    matchProgramActivity.PutExtra("Number", venue.Number);
                    matchProgramActivity.PutExtra("Zip", venue.Zip);
                    matchProgramActivity.PutExtra("Latitude", venue.Latitude);
                    matchProgramActivity.PutExtra("Longitude", venue.Longitude);
                    matchProgramActivity.PutExtra("ShowMap", true);

                    StartActivity(matchProgramActivity);
                };
            }

            

            if (venue.Phone.HasVisibleCharacters())
            {
                // The number is trimmed and formatted with ToPhoneNumber both for display and for
                // the dialer, so both show the same text.
                AddInfoLine("Telefon", venue.Phone.Trim().ToPhoneNumber(), coreContentView, out var row,ButtonFactory.ContactAndLinkIcon.Phone);
                var btn = row.FindViewById<RelativeLayout>(200);
                btn.Click += (a, b) =>
                {
                    IntentHelper.StartPhoneDialer(this, venue.Phone.Trim().ToPhoneNumber());
                };
            }

            if (venue.Email.HasVisibleCharacters())
            {
                AddInfoLine("E-mail", venue.Email.Trim(), coreContentView, out var row, ButtonFactory.ContactAndLinkIcon.Email);
                var btn = row.FindViewById<RelativeLayout>(200);
                btn.Click += (sender, e) =>
                {
                    // Subject and body are passed as empty strings, so only the recipient is
                    // filled in.
                    IntentHelper.StartEmailChooser(this, venue.Email, "", "");
                };
            }

            if (venue.WebPage.HasVisibleCharacters())
            {
                AddInfoLine("Hjemmeside", venue.WebPage.Trim(), coreContentView, out var row, ButtonFactory.ContactAndLinkIcon.Globe);
                var btn = row.FindViewById<RelativeLayout>(200);
                btn.Click += (sender, e) =>
                {
                    IntentHelper.StartBrowser(this, venue.WebPage.EnsurePrefix("http://"));
                };
            }
        }
        #endregion

        #region UI

        /// <summary>
        /// Creates a scroll view that fills its parent, without fading edges, and adds Below and
        /// Above rules that refer to siblings with ids 50003 and 50004.
        /// </summary>
        private ScrollView GetScrollView()
        {
            var scrollView = new ScrollView(this)
            {
                LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent),
                VerticalFadingEdgeEnabled = false
            };
            (scrollView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, 50003);
            (scrollView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Above, 50004);

            return scrollView;
        }

        /// <summary>
        /// Builds a borderless ListView with the same fill size and Below/Above rules as
        /// GetScrollView.
        /// </summary>
        private ListView GetListView()
        {
            var listView = ListViewFactory.Create(this, 0, 0, 0, 0);
            listView.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent);
            listView.VerticalFadingEdgeEnabled = false;
            (listView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, 50003);
            (listView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Above, 50004);
            return listView;
        }

        /// <summary>
        /// Vertical container for rows. It matches the parent's width and wraps its height, so the
        /// enclosing ScrollView can scroll it.
        /// </summary>
        private LinearLayout GetScrollContentLinearView()
        {
            var scrollContentView = new LinearLayout(this)
            {
                Orientation = Orientation.Vertical,
                LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.WrapContent)
            };

            return scrollContentView;
        }

        /// <summary>
        /// Label and value stacked in one RelativeLayout. Both fill the row, and the value is
        /// pushed 15dp down so it sits under the label.
        /// </summary>
        private void AddInfoLine(string name, string value, LinearLayout parentView, out RelativeLayout lineView)
        {
            var sideMargin = DisplayHelper.GetPixelsFromDips(10);
            var topMargin = DisplayHelper.GetPixelsFromDips(5);

            var gravity = GravityFlags.Left | GravityFlags.CenterVertical;

            lineView = new RelativeLayout(this)
            {
                LayoutParameters = new LinearLayout.LayoutParams(LP.MatchParent, LP.WrapContent)
            };
            (lineView.LayoutParameters as LinearLayout.LayoutParams).SetMargins(sideMargin, topMargin, sideMargin, topMargin * 2);

            var nameView = TextViewFactory.Create(this, name, 0, 0, 0, Android.Graphics.Color.Black, 11, bold: false,
                textAlignment: gravity);
            nameView.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent);
            lineView.AddView(nameView);

            var valueView = TextViewFactory.Create(this, value, 0, 0, 0, Android.Graphics.Color.Black, 12, bold: true, textAlignment: gravity);
            valueView.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent);
            (valueView.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = DisplayHelper.GetPixelsFromDips(15);
            lineView.AddView(valueView);


            parentView.AddView(lineView);
        }

        /// <summary>
        /// Same stacked label and value as the plain overload, plus a 40dp icon button on the
        /// right. Right margins of 40dp on the label and 50dp on the value keep the text clear of
        /// the button.
        /// </summary>
        private void AddInfoLine(string name, string value, LinearLayout parentView, out RelativeLayout lineView, ButtonFactory.ContactAndLinkIcon buttonType)
        {
            var sideMargin = DisplayHelper.GetPixelsFromDips(10);
            var topMargin = DisplayHelper.GetPixelsFromDips(5);

            var gravity = GravityFlags.Left | GravityFlags.CenterVertical;

            lineView = new RelativeLayout(this)
            {
                LayoutParameters = new LinearLayout.LayoutParams(LP.MatchParent, LP.WrapContent)
            };

            (lineView.LayoutParameters as LinearLayout.LayoutParams).SetMargins(sideMargin, topMargin, sideMargin, topMargin * 2);

            var nameView = TextViewFactory.Create(this, name, 0, 0, 0, Android.Graphics.Color.Black, 11, bold: false,
                textAlignment: gravity);
            nameView.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent);
            (nameView.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = DisplayHelper.GetPixelsFromDips(40);

            lineView.AddView(nameView);

            var valueView = TextViewFactory.Create(this, value, 0, 0, 0, Android.Graphics.Color.Black, 12, bold: true, textAlignment: gravity);
            valueView.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent);
            (valueView.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = DisplayHelper.GetPixelsFromDips(15);
            (valueView.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = DisplayHelper.GetPixelsFromDips(50);
            lineView.AddView(valueView);

            var iconHeight = DisplayHelper.GetPixelsFromDips(40);
            var btn = ButtonFactory.CreateSmallContactAndLinkIconButton(this, buttonType, iconHeight, iconHeight);

            btn.LayoutParameters = new RelativeLayout.LayoutParams(LP.WrapContent, LP.WrapContent);
            (btn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
            (btn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
            // Callers find the button through this fixed id on the returned row, so changing it
            // would break every click handler in ShowInfo.
            btn.Id = 200;
            lineView.AddView(btn);

            parentView.AddView(lineView);
        }

        /// <summary>
        /// Label-only row with an icon button. Unlike the other overloads, it returns the button
        /// itself through the out parameter rather than the row.
        /// </summary>
        private void AddInfoLine(string name, LinearLayout parentView, out RelativeLayout btn, ButtonFactory.ContactAndLinkIcon buttonType)
        {
            var sideMargin = DisplayHelper.GetPixelsFromDips(10);
            var topMargin = DisplayHelper.GetPixelsFromDips(5);

            var gravity = GravityFlags.Left | GravityFlags.CenterVertical;

            var lineView = new RelativeLayout(this)
            {
                LayoutParameters = new LinearLayout.LayoutParams(LP.MatchParent, LP.WrapContent)
            };

            (lineView.LayoutParameters as LinearLayout.LayoutParams).SetMargins(sideMargin, topMargin, sideMargin, topMargin * 2);

            var nameView = TextViewFactory.Create(this, name, 0, 0, 0, Android.Graphics.Color.Black, 11, bold: false,
                textAlignment: gravity);
            nameView.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent);
            (nameView.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = DisplayHelper.GetPixelsFromDips(40);
            (nameView.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = DisplayHelper.GetPixelsFromDips(10);
            lineView.AddView(nameView);

            var iconHeight = DisplayHelper.GetPixelsFromDips(40);
            btn = ButtonFactory.CreateSmallContactAndLinkIconButton(this, buttonType, iconHeight, iconHeight);

            btn.LayoutParameters = new RelativeLayout.LayoutParams(LP.WrapContent, LP.WrapContent);
            (btn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
            (btn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
            btn.Id = 200;
            lineView.AddView(btn);

            parentView.AddView(lineView);
        }
        #endregion
    }
}
