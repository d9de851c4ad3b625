/*
 * Android screen that creates a new account or edits the logged-in user's profile, then saves it
 * through the shared LoginViewModel. OnCreate picks a layout, then either loads the stored user
 * with LoginViewModel.GetUser and renders the form once the profile arrives, or renders an empty
 * form at once. In both cases the country, region and municipal lists are fetched after Render, so
 * their results can fill the combos. country, region and municipal hold server Ids until their
 * lists arrive and list indexes afterwards, and SaveUser maps them back to Ids. Save and logout
 * disable their button and show progress, then restore it in callbacks that switch to the UI
 * thread.
 */
namespace SyteRo.Activities.UserAccount.CreateUserAccount
{
	using UserAccount = TalreLio.DAL.SQLite.Entity.UserAccount;
	using Club = TalreLio.DAL.WebService.AppService.DTO.Club;
	using System;
	using System.Collections.Generic;
	using System.Reactive.Linq;
	using System.Threading;
	using System.Threading.Tasks;
	using Android.App;
	using Android.Content;
	using Android.Content.PM;
	using Android.Graphics;
	using Android.OS;
	using Android.Provider;
	using Android.Runtime;
	using Android.Views;
	using Android.Widget;
	using ReactiveUI;
	using SyteRo.Activities.Base;
	using SyteRo.Classes;
	using SyteRo.CustomUIControl;
	using SyteRo.Factories;
	using SyteRo.Helper;
	using static SyteRo.Helper.UIHelper;
	using SyteRo.Utilities;
	using TalreLio;
	using TalreLio.DAL.SQLite.Entity;
	using TalreLio.DAL.WebService;
	using TalreLio.DAL.WebService.AppService.DTO;
	using TalreLio.ViewModel;
	using Environment = System.Environment;
	using Region = TalreLio.DAL.WebService.AppService.DTO.Region;

	[Activity (Label = "CreateUserAccountActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	public partial class CreateUserAccountActivity : BaseAppCompatActivity
	{
		/// <summary>
		/// Outer horizontal margin for the section boxes and buttons. marginSmall is the vertical
		/// gap between them. Both are converted from dips once, when the activity is constructed.
		/// </summary>
		readonly int margin = DisplayHelper.GetPixelsFromDips(30);
		readonly int marginSmall = DisplayHelper.GetPixelsFromDips(10);
		Color fontColor = Color.Black;

		#region Variables

		LinearLayout scrollViewContent;

		/// <summary>
		/// Selection fields use -1 for "nothing chosen", and Validate and SaveUser test against -1.
		/// club and bordingSchool are filled only from the loaded profile.
		/// </summary>
		int club = -1;
		int bordingSchool = -1;
        int bordingSchoolPeriod = -1;
		/// <summary>
		/// region and municipal start as -1. LoadUser sets them to the profile's server Ids, and
		/// they become list indexes when the matching list arrives in SetupRXValueObservables.
		/// Example: RegionId 12 found at regions[3] makes region 3, and SaveUser then sends
		/// regions[3].Id, which is 12 again.
		/// </summary>
		int region = -1;
		int municipal = -1;
		int gender = -1;

		/// <summary>
		/// Combo height in dips. Through Pixels() it is also the right margin of the save and
		/// logout progress wheels.
		/// </summary>
		const int elementHeight = 30;
		/// <summary>
		/// GetDatePicker sets this to DateTime.Now, and Validate treats a date equal to today as
		/// "no birthday chosen". It stays that sentinel until the user picks a date or ShowUserData
		/// copies the profile's birthday.
		/// </summary>
		DateTime datePickerDate;

		/// <summary>
		/// Rebuilt each time the profile-image menu opens. The selected position indexes this list
		/// to find the action Id.
		/// </summary>
		List<ComboButtonFactory.SpinnerItemData> profileSpinnerItems;
		DatePickerDialog dateDialog;
		IDictionary<string, View> tabViews = new Dictionary<string, View>();

		/// <summary>
		/// The profile loaded by LoadUser. It is null while a new account is being created, and
		/// SaveUser then sends 0 for every existing-record Id.
		/// </summary>
		JALLALIXUser user;
		List<Club> clubs;
		List<Region> regions;
		List<Municipal> municipals;
		List<Country> countries;

		/// <summary>
		/// Has the same dual meaning as region: a server country Id until FetchCountries maps it to
		/// an index into countries. It stays 0 for a new account until a country is chosen.
		/// </summary>
		int country = 0;


		#region New profile image stuff
		/// <summary>
		/// Bitmap from the camera or the gallery. SaveUser encodes it for upload unless the profile
		/// image was marked deleted.
		/// </summary>
		Bitmap ImageData;
		TextView birthDatePicker;
		ProfileImageView<LinearLayout.LayoutParams> profileImage;
		ComboButtonWhite genderCombo;
		ComboButtonWhite countryCombo;
		ComboButtonWhite munipalCombo;
		ComboButtonWhite regionCombo;

		EditText txtFirstName;
		EditText txtLastName;
		EditText txtStreet;
		EditText txtZip;
		EditText txtHouseNumber;
		EditText txtHouseLetter;
		EditText txtFloor;
		EditText txtSide;
		EditText txtCity;

		EditText txtPassword;
		EditText txtUserName;

		EditText txtEmail;


		ShinyButton btnSave;
		SyteRo.CustomUIControl.CheckBox<RelativeLayout.LayoutParams> allowContactFromFederation;
		SyteRo.CustomUIControl.CheckBox<RelativeLayout.LayoutParams> allowContactFromJALLALIXPartners;
		SyteRo.CustomUIControl.CheckBox<RelativeLayout.LayoutParams> communicationDecided;

		/// <summary>
		/// The order must match the arrayIndex passed to GetCheckBoxView (0, 1, 2), because the row
		/// click handler toggles contactCheckBoxes[Tag].
		/// </summary>
		SyteRo.CustomUIControl.CheckBox<RelativeLayout.LayoutParams>[] contactCheckBoxes;
		ShinyButton logOutButton;
		/// <summary>
		/// Shared by every combo. ShowSpinner stores the data set in Tag so that one selection
		/// handler can tell the combos apart. extSpinner plays the same part for the profile-image
		/// menu.
		/// </summary>
		ExtendedSpinner spinner;
		ExtendedSpinner extSpinner;

		/// <summary>
		/// Source of the region and municipal lists. Its RegionList and MunicipalList properties
		/// are observed in SetupRXValueObservables, and OnCreate subscribes before it executes the
		/// fetch commands.
		/// </summary>
		ZipInfoViewModel zipInfoViewModel;
		#endregion

		#endregion

		#region View handling

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			// Created before SetupRXValueObservables, whose WhenAnyValue expressions read through
			// this field.
			zipInfoViewModel = new ZipInfoViewModel ();

			// The "fromTab" extra chooses the layout. A value of 0 gives the plain layout and
			// hides the bottom bar; any other value gives the layout with a header. Both branches
			// set ContentLayout, which Render fills.
			if(this.Intent.HasExtra ("fromTab"))
			{
				if(this.Intent.GetIntExtra ("fromTab", 0) == 0)
				{
					SetContentView (Resource.Layout.FragmentCreateUserAccount);
					base.FindViewById<ImageView> (Resource.Id.fragment_header_img).LoadImageResource (this, Resource.Drawable.icon_profile);
					ContentLayout = base.FindViewById<RelativeLayout> (Resource.Id.fragment_create_useraccount_scrollview_content);
					HideBottomBar ();
				}
				else
				{
					SetContentView (Resource.Layout.FragmentCreateUserAccountWithHeader);
					base.FindViewById<ImageView> (Resource.Id.fragment_header_img).LoadImageResource (this, Resource.Drawable.icon_profile);
					ContentLayout = base.FindViewById<RelativeLayout> (Resource.Id.fragment_create_useraccount_scrollview_content);
				}
			}

			clubs = new List<Club> ();
			// Reports the edit page view for a logged-in user and the create page view otherwise.
			GATrack (UserAccount.IsLoggedIn ());

			SetupRXValueObservables ();

			// For a logged-in user the form is not built yet: LoadUser keeps the progress shown
			// until the profile arrives, then renders and fills the form. Otherwise the empty form
			// is rendered at once. In both paths Render runs before the country, region and
			// municipal fetches, so their results find the combos already created.
			if (UserAccount.IsLoggedIn ())
			{
                ShowProgress (true);
                LoadUser ();
			}
			else
			{
				Render ();
				FetchCountries();
                zipInfoViewModel.GetRegions.Execute().Subscribe();
                zipInfoViewModel.GetMunicipals.Execute().Subscribe();
			}
		}

		protected override void OnActivityResult (int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			base.OnActivityResult (requestCode, resultCode, data);

			// These request codes match the ones passed to StartActivityForResult: 3 from the
			// camera menu item and 4 from PickGalleryImage.
			switch(requestCode)
			{
				case 3: // camera
					if(resultCode == Result.Ok && GlobalUI.Instance.CameraImage != null)
					{
						// The camera activity hands its bitmap back through
						// GlobalUI.Instance.CameraImage. The shared reference is cleared after use
						// so a later result cannot reload the same image.
						ImageData = GlobalUI.Instance.CameraImage;
						profileImage.LoadBitmap (ImageData);
						GlobalUI.Instance.CameraImage = null;
					}
					break;
				case 4: // gallery picker
					if(data != null && data.Data != null)
					{
						ProcessPickedImage (data.Data);
					}
					break;
			}
		}

		protected override Dialog OnCreateDialog (int id)
		{
			// Id 0 is the birthday picker requested by ShowDialog(0) in GetDatePicker.
			// DatePickerDialog months are zero-based while DateTime months run from 1 to 12, hence
			// Month - 1: a date in March (3) opens the dialog on month 2.
			if(id == 0)
			{
				dateDialog = new DatePickerDialog (this, HandleDateSet, datePickerDate.Year, datePickerDate.Month - 1, datePickerDate.Day);
				dateDialog.SetTitle ("Vælg dato");
				return dateDialog;
			}
			return null;
		}

		protected override void OnPause ()
		{
			base.OnPause ();
			// Removes the progress indicator started in OnCreate if the screen is left while the
			// profile is still loading.
			HideProgress ();
		}

		protected override void SetupRXValueObservables ()
		{
			// SkipWhile drops the initial null emitted before the list is fetched. ObserveOn,
			// using the context captured here in OnCreate, runs the handler on the UI thread so
			// regionCombo can be updated. Any exception ends that handler silently.
			valueObservables.Add (this
				.WhenAnyValue (x => x.zipInfoViewModel.RegionList)
				.SkipWhile (x => x == null)
				.ObserveOn (SynchronizationContext.Current)
				.Subscribe (x =>
                {
                    try
                    {
                        regions = x;

				// Finds the entry whose Id equals the stored server Id, shows its name, and
				// replaces region with the list index, which is the form ShowSpinner and SaveUser
				// expect. If region is -1, nothing matches and it stays -1.
				for (int i = 0; i < regions.Count; i++)
					{
						if (regions [i].Id == region)
						{
							regionCombo.SetText (regions [i].Name);
							region = i;
							break;
						}
					}
				}
				catch { return; }
			}));

			valueObservables.Add (this
				.WhenAnyValue (x => x.zipInfoViewModel.MunicipalList)
				.SkipWhile (x => x == null)
				.ObserveOn (SynchronizationContext.Current)
				.Subscribe (x =>
				{
                    try
                    {
                        municipals = x;

				// Applies the same Id-to-index conversion as for regions to municipal and the
				// municipal combo.
				for (int i = 0; i < municipals.Count; i++)
					{
						if (municipals [i].Id == municipal)
						{
							munipalCombo.SetText (municipals [i].Name);
							municipal = i;
							break;
						}
					}
				}
				catch { return; }
			}));
		}

		#endregion

		#region Logic

		void LoadUser()
		{
			// LoginViewModel is shared through Global and created on first use, here, in SaveUser
			// and in the logout handler.
			if(Global.Instance.LoginViewModel == null)
			{
				Global.Instance.LoginViewModel = new LoginViewModel ();
			}
			// The credentials come from the first stored UserAccount row. Both callbacks go
			// through RunOnUiThread before touching views.
			Global.Instance.LoginViewModel.GetUser (UserAccount.GetFirst ().Username, UserAccount.GetFirst ().Password, 0, completeArgs =>
				{
					RunOnUiThread(() => {
						HideProgress ();
						user = Global.Instance.LoginViewModel.User;
						country = user.CountryId;
						// The server stores gender as a numeric string one higher than this field:
						// "1" gives 0 (male) and "2" gives 1 (female), and SaveUser adds the one
						// back. An empty value keeps -1.
						if (!TalreLio.Extensions.IsNullEmptyOrWhiteSpace (user.Gender))
							gender = TalreLio.Extensions.ToInt (user.Gender) - 1;

						// Only positive Ids are copied, so a 0 from the server keeps the -1 "not
						// chosen" value.
						if (user.Club > 0)
							club = user.Club;
						if (user.MunicipalId > 0)
							municipal = user.MunicipalId;
						if (user.RegionId > 0)
							region = user.RegionId;
						if (user.BordingSchool > 0)
							bordingSchool = user.BordingSchool;

						// Render runs here, after the Id fields are set, so the later list results
						// can map those Ids to indexes and the logout button already exists.
						Render ();
						FetchCountries();
                        zipInfoViewModel.GetRegions.Execute().Subscribe();
                        zipInfoViewModel.GetMunicipals.Execute().Subscribe();
						// Render creates the logout button hidden for a logged-in user; it becomes
						// visible only once the profile has loaded.
						if (logOutButton != null)
						{
							if (UserAccount.IsLoggedIn())
								logOutButton.Visibility = Android.Views.ViewStates.Visible;
						}

						// FillPersonView sets the name fields and ShowUserData sets the rest. Both
						// need the controls Render has just created.
						FillPersonView(user);
						ShowUserData();
					});
				}, 
				failureArgs => 
				{
					RunOnUiThread(() => {
						HideProgress ();
						DialogHelper.ShowAlertDialog(this, "Profilen kunne ikke hentes. Prøv igen!", "");
					});
				});
		}

		void ShowUserData()
		{
			if(user != null)
			{
				txtStreet.Text = user.Street;
				txtZip.Text = user.Zip;
				txtHouseNumber.Text = user.HouseNumber;
				txtHouseLetter.Text = user.HouseLetter;
				txtFloor.Text = user.Floor;
				txtSide.Text = user.Side;
				txtCity.Text = user.City;
				txtUserName.Text = user.Username;
				txtPassword.Text = user.Password;
				txtEmail.Text = user.Email;

				// A ProfileImageId of 0 means there is no stored image, so the default profile
				// image stays.
				if(user.ProfileImageId > 0)
				{
					profileImage.LoadJallalixImage (user.ProfileImageUrl);
				}

				// DateTime.MinValue marks a missing birthday. Otherwise datePickerDate takes the
				// birthday, so Validate no longer sees the today sentinel and the dialog opens on
				// that date.
				if(user.Birthday != DateTime.MinValue)
				{
					birthDatePicker.Text = user.Birthday.ToShortDateString ();
					datePickerDate = user.Birthday;
				}

				genderCombo.SetText (GetGenderText ());
			}
		}

		/// <summary>
		/// Analytics errors are swallowed so that tracking cannot stop the screen from opening.
		/// </summary>
		static void GATrack(bool isLoggedIn)
		{
			try
			{
				if (isLoggedIn)
				{
					AppAnalyticsTracker.TrackPageView ("UserAccount/EditUserAccount");
				}
				else
				{
					AppAnalyticsTracker.TrackPageView ("UserAccount/CreateUserAccount");
				}
			}
			catch (System.Exception)
			{
			}
		}

		void HandleSaveButtonClick(object sender, EventArgs e)
		{
			SaveUser ();
		}

		void SaveUser ()
		{
			// Disabling the button and showing progress blocks double submits. SubmitComplete,
			// SubmitFailure or a failed Validate re-enable it.
			btnSave.IsEnabled = false;

			btnSave.StartProgress (ProgressView.WheelColor.White).With (p => {
				(p.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
				(p.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
				(p.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = elementHeight.Pixels();
			});

            // Close all input screens
            CloseInputs();


            // Validate shows its own alert for the first failing field, so on failure only the
            // button state is restored here.
            if (Validate ())
			{
				if (Global.Instance.LoginViewModel == null)
					Global.Instance.LoginViewModel = new LoginViewModel ();
				if (Global.Instance.LoginViewModel.User == null)
					Global.Instance.LoginViewModel.User = new TalreLio.DAL.WebService.AppService.DTO.JALLALIXUser ();

                // "-1" is sent when the profile image was reset through the "remove" menu item;
                // otherwise the current bitmap is encoded for upload.
                string base64ImageString = profileImage.IsDeleted ? "-1" : ImageData.ToImageDataForUpload();
				// From this screen, club membership and the boarding school period are always sent
				// as fixed empty values (0 and DateTime.MinValue).
				DateTime bordingSchoolPeriodStart = DateTime.MinValue;
				DateTime bordingSchoolPeriodEnd = DateTime.MinValue;
				int clubId = 0;
				int clubMemberType = 0;
				int currentRegionId;
				int currentMunicipalId;
				int usercountry;
				int currentRegion = region;
				int currentMunicipal = municipal;
				bool allowContactFromFederationValue = false;
				bool allowContactFromJALLALIXPartnersValue = false;
				bool communicationDecidedValue = false;

				// A value of -1 becomes 0 for the server. Otherwise region is a list index once
				// regions has arrived; while regions is still null it holds the server Id and is
				// sent as it is.
				if (currentRegion > -1)
				{
					currentRegionId = regions != null ? regions[currentRegion].Id : currentRegion;
				}
				else
				{
					currentRegionId = 0;
				}

				if (currentMunicipal > -1)
				{
					currentMunicipalId = municipals != null ? municipals[currentMunicipal].Id : currentMunicipal;
				}
				else
				{
					currentMunicipalId = 0;
				}
				// Before FetchCountries has finished, countries is null and country still holds the
				// server Id.
				usercountry = countries != null ? countries[country].ID : country;

				// Fallback to loaded state if no communicationsettings is available (if the checkboxes are not yet loaded )
				if (user != null)
				{
					allowContactFromFederationValue = user.AllowContactFromFederation;
					allowContactFromJALLALIXPartnersValue = user.AllowContactFromJALLALIXPartners;
				}

				// Null-conditional: with no stored account the comparison is null == 1, which is
				// false.
				communicationDecidedValue = UserAccount.GetFirst()?.CommunicationDecided == 1;

                // Converts the zero-based gender back to the server value: 0 sends 1 and 1 sends
                // 2.
                var userGender = gender + 1;
                // The email is sent with spaces removed, the same form Validate checked. The
                // completion and failure callbacks may arrive off the UI thread, and both handlers
                // switch back with RunOnUiThread.
                Global.Instance.LoginViewModel.SaveUser (user != null ? user.UserId : 0,
					user != null ? user.PersonId : 0,
                    txtFirstName.Text, 
                    string.Empty,
                    txtLastName.Text,
                    userGender,
					datePickerDate,
					usercountry,
                    txtStreet.Text,
                    txtHouseNumber.Text,
                    txtHouseLetter.Text,
                    txtFloor.Text,
                    txtSide.Text,
                    txtZip.Text,
                    txtCity.Text,
                    currentMunicipalId,
					currentRegionId,
					txtEmail.Text.RemoveSpacesAndTrim(),
					user != null ? user.EmailId : 0,
					txtUserName.Text,
                    txtPassword.Text,
					base64ImageString,
					user != null ? user.ProfileImageId : 0,
					clubMemberType,
					user != null ? user.ClubMemberId : 0,
					clubId,
					user != null ? user.UserStudentId : 0,
					bordingSchoolPeriodStart,
					bordingSchoolPeriodEnd,
					allowContactFromFederationValue,
					allowContactFromJALLALIXPartnersValue,
					communicationDecidedValue,
					completeArgs => {
						SubmitComplete(completeArgs);
					},
					failureArgs => {
						SubmitFailure(failureArgs);
					});
			}
			else
			{
				btnSave.IsEnabled = true;
				btnSave.StopProgress ();
			}
		}

		void SubmitComplete(DtoEventArgs e)
		{
			RunOnUiThread (() => {
				btnSave.StopProgress ();
				btnSave.IsEnabled = true;

				// A DBReturn value of -100 ends here silently, after the button is restored, with
				// no dialog.
				if (e.DBReturn?.Value == -100)
				{
					return;
				}

				// Developer builds append the attempt count when there were retries: RetryAttempt
				// 2 shows "Antal forsøg: 3".
				var message = e.RetryAttempt > 0 && Global.Instance.AppVersion.IsDeveloper
					? $"{e.DBReturn.Message}{Environment.NewLine}{Environment.NewLine}Antal forsøg: {e.RetryAttempt + 1}"
					: e.DBReturn.Message;

				// The dialog shows the server message whatever the result. When it is confirmed,
				// only a successful result restarts the main activity.
				this.ShowConfirmation ("", message, "OK", null, dialog => {
					if (e.DBReturn.IsSuccess)
					{
						IntentHelper.StartMainActivity (this, true, true);
					}
			}, dialog => { });
			});
		}

		void SubmitFailure(DtoEventArgs e)
		{
			RunOnUiThread (() => {
				// While WillRetry is set, another attempt follows, so the button stays disabled
				// and the progress keeps running.
				if(e.WillRetry)
				{
					return;
				}
				else
				{
					btnSave.StopProgress ();
					btnSave.IsEnabled = true;

					string message = "Profilen kunne ikke oprettes";
					// Only a DBReturn value of -2 replaces the generic message with the server's
					// text.
					if(e.DBReturn != null && e.DBReturn.Value == -2)
					{
						message = e.DBReturn.Message;
					}

					// After retries the dialog offers "Forsøg igen", whose handler calls SaveUser
					// again. On a first failure only a plain alert is shown.
					if(e.RetryAttempt > 0)
					{
						this.ShowConfirmation ("Fejl", message, "OK", "Forsøg igen", dialog => {
					}, dialog => { this.SaveUser (); });
					}
					else
					{
						this.ShowAlertDialog (message, "Fejl");
					}
				}
			});
		}

		/// <summary>
		/// The checks run in a fixed order and stop at the first failing field, so the user sees
		/// one message at a time.
		/// </summary>
		bool Validate()
		{
			if(!txtFirstName.Text.HasVisibleCharacters())
			{
				DialogHelper.ShowAlertDialog(this, "Du skal angive et fornavn", "");
				return false;
			}
			if(!txtLastName.Text.HasVisibleCharacters())
			{
				DialogHelper.ShowAlertDialog(this, "Du skal angive et efternavn", "");
				return false;
			}
			if(!txtStreet.Text.HasVisibleCharacters())
			{
				DialogHelper.ShowAlertDialog(this, "Du skal angive en vej", "");
				return false;
			}
			if(gender == -1)
			{
				DialogHelper.ShowAlertDialog(this, "Du skal angive et køn", "");
				return false;
			}
			// datePickerDate starts as today in GetDatePicker, so a date equal to today means none
			// was picked. This comparison also rejects a chosen birthday that falls on today's
			// date.
			if(datePickerDate.Date == DateTime.Now.Date)
			{
				DialogHelper.ShowAlertDialog(this, "Du skal angive en fødselsdato", "");
				return false;
			}
			if(!txtZip.Text.HasVisibleCharacters())
			{
				DialogHelper.ShowAlertDialog(this, "Du skal angive et postnummer", "");
				return false;
			}
			if(!txtCity.Text.HasVisibleCharacters())
			{
				DialogHelper.ShowAlertDialog(this, "Du skal angive en by", "");
				return false;
			}
			// A boarding school and its period must be given together or not at all.
			if(bordingSchool > -1 && bordingSchoolPeriod == -1)
			{
				DialogHelper.ShowAlertDialog(this, "Du skal angive en periode", "");
				return false;
			}
			if(bordingSchoolPeriod > -1 && bordingSchool == -1)
			{
				DialogHelper.ShowAlertDialog(this, "Du skal angive en efterskole", "");
				return false;
			}
			if(!txtUserName.Text.HasVisibleCharacters())
			{
				DialogHelper.ShowAlertDialog(this, "Du skal angive et brugernavn", "");
				return false;
			}
			if (!txtPassword.Text.HasVisibleCharacters())
			{
				DialogHelper.ShowAlertDialog(this, "Du skal angive en adgangskode", "");
				return false;
			}
			// Length counts the raw text, spaces included: "ab  " has four characters and passes.
			// The earlier check already requires at least one visible character.
			if(txtUserName.Text.Length < 4)
			{
				DialogHelper.ShowAlertDialog(this, "Brugernavnet skal indeholde mindst 4 karakterer", "");
				return false;
			}
			if(txtPassword.Text.Length < 4)
			{
				DialogHelper.ShowAlertDialog(this, "Adgangskoden skal indeholde mindst 4 karakterer", "");
				return false;
			}
			if(!txtEmail.Text.HasVisibleCharacters())
			{
				DialogHelper.ShowAlertDialog(this, "Du skal angive en e-mail", "");
				return false;
			}
			// Spaces are removed before the format check, which matches what SaveUser sends.
			if(!txtEmail.Text.RemoveSpacesAndTrim().IsEmail())
			{
				DialogHelper.ShowAlertDialog(this, "Du skal angive en e-mail", "");
				return false;
			}

			return true;
		}


		/// <summary>
		/// Builds the whole form inside ContentLayout: a ScrollView wrapping one vertical
		/// LinearLayout (scrollViewContent) that holds, in order, the profile image, the sections
		/// and the buttons.
		/// </summary>
		void Render()
		{
			var scrollView = new ScrollView (this);
			scrollView.LayoutParameters = new RelativeLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			scrollView.VerticalFadingEdgeEnabled = false;
			ContentLayout.AddView (scrollView);

			scrollViewContent = new LinearLayout (this);
			scrollViewContent.LayoutParameters = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			scrollViewContent.Orientation = Orientation.Vertical;
			scrollView.AddView (scrollViewContent);

			int margins = DisplayHelper.GetPixelsFromDips (20);
			var size = 125.Pixels ();
			// Clicking the image opens the remove/gallery/cancel menu built in
			// ShowProfileImageSpinner.
			profileImage = new ProfileImageView<LinearLayout.LayoutParams>(this, 0, 0, size, size);
			profileImage.Id = NextControlId ();
			(profileImage.LayoutParameters as LinearLayout.LayoutParams).With (lp => {
				lp.TopMargin = margins;
				lp.BottomMargin = marginSmall;
				lp.Gravity = GravityFlags.Center;
			});
			ComboButtonFactory.Configure (this, profileImage, SpinnerMode.Dialog);
			profileImage.Click += (sender, e) => {
				ShowProfileImageSpinner();
			};

			scrollViewContent.AddView (profileImage);

			// Each section is built in its own try block, so an exception in one is logged and the
			// remaining sections and buttons are still added.
			try
			{
				scrollViewContent.AddView (GetPersonView (user));
			} catch(Exception ex)
			{
				System.Console.WriteLine ("Exception while creating person view -> {0}", ex.Message);
			}

			try
			{
				scrollViewContent.AddView (GetAddressView ());
			} catch(Exception ex)
			{
				System.Console.WriteLine ("Exception while creating address view -> {0}", ex.Message);
			}

			try
			{
				scrollViewContent.AddView (GetUserView ());
			} catch(Exception ex)
			{
				System.Console.WriteLine ("Exception while creating user view -> {0}", ex.Message);
			}

			// "Opret" creates a new account; "Gem" saves an existing one.
			var buttonText = "Opret";
			if (UserAccount.IsLoggedIn())
				buttonText = "Gem";

			btnSave = new ShinyButton (this, buttonText, 24f) { LayoutParameters = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, DisplayHelper.GetPixelsFromDips(60)) };
			(btnSave.LayoutParameters as LinearLayout.LayoutParams).With(lp => {
				lp.SetMargins(margin, marginSmall, margin, marginSmall);
			});
			scrollViewContent.AddView (btnSave);
			btnSave.Click += HandleSaveButtonClick;

			// The same field holds either the logout button, hidden until LoadUser shows it, or,
			// for a new account, a cancel button that returns to MainActivity.
			if (UserAccount.IsLoggedIn())
			{
				logOutButton = new ShinyButton (this, "Log ud", 24f) { LayoutParameters = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, DisplayHelper.GetPixelsFromDips(60)) };
				(logOutButton.LayoutParameters as LinearLayout.LayoutParams).With(lp => {
					lp.SetMargins(margin, marginSmall, margin, marginSmall * 2);
				});
				scrollViewContent.AddView (logOutButton);
				logOutButton.Click += Handle_LogoutButton_ButtonClicked;
				logOutButton.Visibility = Android.Views.ViewStates.Gone;
			}
			else
			{
				logOutButton = new ShinyButton(this, "Annuler", 24f) { LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, DisplayHelper.GetPixelsFromDips(60)) };
				(logOutButton.LayoutParameters as LinearLayout.LayoutParams).With(lp => {
					lp.SetMargins(margin, marginSmall, margin, marginSmall * 2);
				});
				scrollViewContent.AddView(logOutButton);

				logOutButton.Click += (sender, e) =>
				{
				this.StartActivity (new Intent (this, typeof(SyteRo.Activities.Main.MainActivity)));
				};
			}
		}

		void Handle_LogoutButton_ButtonClicked (object sender, EventArgs e)
		{
			// The button stays disabled, with progress shown, until LogoutComplete or
			// LogouttFailure restores it.
			logOutButton.IsEnabled = false;

			logOutButton.StartProgress (ProgressView.WheelColor.White).With (p => {
				(p.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
				(p.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
				(p.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = elementHeight.Pixels();
			});

			var userAccount = UserAccount.GetFirst ();
			int notificationProviderId = 0;
			// Reads CoreSettings row 1. A missing row or a non-positive provider Id sends 0.
			var coreSettings = CoreSettings.GetSingle(1);
			if (coreSettings != null && coreSettings.NotificationProviderId > 0)
			{
				notificationProviderId = coreSettings.NotificationProviderId;
			}

			if (Global.Instance.LoginViewModel == null)
				Global.Instance.LoginViewModel = new LoginViewModel ();
			// Logs out the stored account's UserId on the server. Both callbacks switch to the UI
			// thread themselves.
			Global.Instance.LoginViewModel.Logout (notificationProviderId, userAccount.UserId, completeArgs => {
				LogoutComplete(completeArgs);
			}, failureArgs => {
				LogouttFailure(failureArgs);
			});
		}

		void LogoutComplete(DtoEventArgs e)
		{
			RunOnUiThread (() => {
				logOutButton.StopProgress ();
				logOutButton.Enabled = true;
				// Only an explicit success changes local state; a null DBReturn counts as failure.
				if (e.DBReturn != null && e.DBReturn.IsSuccess)
				{
					var userAccount = UserAccount.GetFirst ();

					// With Remember set to 1, the row is kept and only marked as logged out, so
					// the stored credentials remain; otherwise the table is cleared. MainActivity
					// is started in both cases.
					if (userAccount.Remember == 1)
					{
						userAccount.LoggedIn = 0;
						userAccount.LoginType = 0;
						userAccount.Save();
					}
					else
						userAccount.ClearTable ();
					IntentHelper.StartMainActivity(this, true, true);
				}
				else
				{
					DialogHelper.ShowAlertDialog(this, "Det skete en fejl under log ud. Prøv igen!", "");
				}
			});
		}

		void LogouttFailure(DtoEventArgs e)
		{
			RunOnUiThread (() => {
				logOutButton.StopProgress ();
				logOutButton.Enabled = true;
				DialogHelper.ShowAlertDialog(this, "Det skete en fejl under log ud. Prøv igen!", "");
			});
		}

		#region Adding the fields with stuff in them under the headers
		RelativeLayout GetCommunicationView()
		{
			// Uses the single-column info box, so the three rows stack vertically under the header
			// label.
			var personView = GetInfoBox ("Kommunikation");

			var contentView = new LinearLayout (this);
			contentView.LayoutParameters = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			contentView.SetPadding(GlobalUI.GetInstance().BaseSideMargin, DisplayHelper.GetPixelsFromDips(42), GlobalUI.GetInstance().BaseSideMargin, DisplayHelper.GetPixelsFromDips(20));
			contentView.Orientation = Orientation.Vertical;
			personView.AddView (contentView);

			var locationTitle = GetLabel ("Jeg vil gerne modtage nyheder og tilbud fra:");
			contentView.AddView (locationTitle);
			// The last argument is the row's index into contactCheckBoxes, and it is stored in the
			// row's Tag.
			contentView.AddView(GetCheckBoxView("JALLALIX og distriktsforbund/region", out allowContactFromFederation, 0));
			allowContactFromFederation.Checked = false;

			contentView.AddView(GetCheckBoxView("JALLALIX’s partnere", out allowContactFromJALLALIXPartners, 1));
			allowContactFromJALLALIXPartners.Checked = false;
			contentView.AddView(GetCheckBoxView("Jeg har taget stilling til nyhedsbreve", out communicationDecided, 2));
			allowContactFromJALLALIXPartners.Checked = false;

			contactCheckBoxes = new SyteRo.CustomUIControl.CheckBox<RelativeLayout.LayoutParams>[]
			{
				allowContactFromFederation,
				allowContactFromJALLALIXPartners,
				communicationDecided
			};
			return personView;
		}

		RelativeLayout GetUserView()
		{
			// The left column holds the labels and the right column the inputs. Each label must be
			// added in the same order as its input so that the rows line up.
			RelativeLayout personView = GetInfoBox ("Brugreinfo", out LinearLayout leftView, out LinearLayout rightView);

			var lblUser = GetLabel ("Brugernavn");
			leftView.AddView (lblUser);
			txtUserName = GetTextBox ();
			rightView.AddView (txtUserName);

			var lblPassword = GetLabel ("Adgangskode");
			leftView.AddView (lblPassword);
			txtPassword = GetTextBox ();
			// Text input with the password variation, so the characters are masked.
			txtPassword.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword;
			rightView.AddView (txtPassword);

			return personView;
		}

		RelativeLayout GetAddressView()
		{
			RelativeLayout personView = GetInfoBox ("Kontaktdata", out LinearLayout leftView, out LinearLayout rightView);

			var lblCountry = GetLabel ("Land");
			leftView.AddView (lblCountry);
			// Tag 2 is the country list. Clicking the combo opens the spinner only when more than
			// one country is known.
			countryCombo = GetCombo(2, "Vælg Land", false, "Danmark");
			rightView.AddView(countryCombo);

			var locationTitle = GetLabel ("Vej");
			leftView.AddView (locationTitle);
			txtStreet = GetTextBox ();
			rightView.AddView (txtStreet);

			var lblHouseNumber = GetLabel ("Nr");
			leftView.AddView (lblHouseNumber);
			txtHouseNumber = GetTextBox ();
			rightView.AddView (txtHouseNumber);

			var lblHouseLetter = GetLabel ("Bogstav");
			leftView.AddView (lblHouseLetter);
			txtHouseLetter = GetTextBox ();
			rightView.AddView (txtHouseLetter);

			var lblFloor = GetLabel ("Etage");
			leftView.AddView (lblFloor);
			txtFloor = GetTextBox ();
			rightView.AddView (txtFloor);

			var lblSide = GetLabel ("Placering");
			leftView.AddView (lblSide);
			txtSide = GetTextBox ();
			rightView.AddView (txtSide);

			var lblZip = GetLabel ("Postnr");
			leftView.AddView (lblZip);
			txtZip = GetTextBox ();
			rightView.AddView (txtZip);

			var lblCity = GetLabel ("By");
			leftView.AddView (lblCity);
			txtCity = GetTextBox ();
			rightView.AddView (txtCity);

			var lblMunicipal = GetLabel ("Kommune");
			leftView.AddView (lblMunicipal);
			// Tags 6 and 7 select the municipal and region lists in ShowSpinner and
			// HandleOnSpinnerItemSelected.
			munipalCombo = GetCombo(6, "Vælg kommune", false, "Ikke valgt");
			rightView.AddView(munipalCombo);

			var lblRegion = GetLabel ("Region");
			leftView.AddView(lblRegion);
			regionCombo = GetCombo(7, "Vælg region", false, "Ikke valgt");
			rightView.AddView(regionCombo);

			var lblEmail = GetLabel ("E-mail");
			leftView.AddView (lblEmail);
			txtEmail = GetTextBox ();
			rightView.AddView (txtEmail);

			return personView;
		}

		void LookupZip()
		{
			// Setting SearchString hands the typed zip code to ZipInfoViewModel.
			zipInfoViewModel.SearchString = txtZip.Text;
		}

		RelativeLayout GetPersonView(JALLALIXUser u)
		{
			RelativeLayout personView = GetInfoBox ("Stamdata", out LinearLayout leftView, out LinearLayout rightView);

			var lblFirstName = GetLabel ("Fornavn");
			leftView.AddView (lblFirstName);
			txtFirstName = GetTextBox();
			if (TalreLio.Extensions.IsNotNull (u) && TalreLio.Extensions.IsNullEmptyOrWhiteSpace (u.FirstName))
				txtFirstName.Text = u.FirstName;
			rightView.AddView (txtFirstName);

			var lblLastName = GetLabel ("Efternavn");
			leftView.AddView (lblLastName);
			txtLastName = GetTextBox();
			if (TalreLio.Extensions.IsNotNull (u) && TalreLio.Extensions.IsNullEmptyOrWhiteSpace (u.LastName))
				txtLastName.Text = u.LastName;
			rightView.AddView (txtLastName);

			var lblGender = GetLabel ("Køn");
			leftView.AddView (lblGender);
			genderCombo = GetCombo(1, "Vælg køn", true);
			rightView.AddView (genderCombo);

			// Height 34 matches the 34-dip date picker in the right column, so the row stays
			// aligned.
			var lblBirthday = GetLabel ("Fødselsdato", 34);
			leftView.AddView (lblBirthday);
			rightView.AddView (GetDatePicker ());

			return personView;
		}

		/// <summary>
		/// Overwrites the name fields after Render; usr must not be null.
		/// </summary>
		void FillPersonView(JALLALIXUser usr)
		{
			txtFirstName.Text = usr.FirstName;
			txtLastName.Text = usr.LastName;
		}

		RelativeLayout GetInfoBox(string header)
		{
			// Every section gets the same margins and a fresh control Id from NextControlId.
			var layout = SyteRo.Helper.UIHelper.InfoBoxFactory.Create (this, DisplayHelper.GetPixelsFromDips (7), header);
			layout.LayoutParameters = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			(layout.LayoutParameters as LinearLayout.LayoutParams).With (lp => {
				lp.SetMargins (margin, marginSmall, margin, marginSmall);
			});
			layout.Id = NextControlId ();

			return layout;
		}

		RelativeLayout GetInfoBox(string header, out LinearLayout leftView, out LinearLayout rightView)
		{
			var layout = GetInfoBox(header);
			var contentView = new LinearLayout (this) { LayoutParameters = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) };
			contentView.SetPadding(GlobalUI.GetInstance().BaseSideMargin, DisplayHelper.GetPixelsFromDips(42), GlobalUI.GetInstance().BaseSideMargin, DisplayHelper.GetPixelsFromDips(20));
			contentView.Orientation = Orientation.Horizontal;
			layout.AddView (contentView);

			leftView = new LinearLayout(this);
			rightView = new LinearLayout(this);
			leftView.Id = NextControlId ();
			rightView.Id = NextControlId ();
			// Both columns get width 0 with weights 2 and 3, so the labels take two fifths of the
			// row and the inputs three fifths.
			leftView.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 2f);
			rightView.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 3f);
			leftView.Orientation = Orientation.Vertical;
			rightView.Orientation = Orientation.Vertical;

			contentView.AddView (leftView);
			contentView.AddView (rightView);

			return layout;
		}

		RelativeLayout GetCheckBoxView(string text, out SyteRo.CustomUIControl.CheckBox<RelativeLayout.LayoutParams> checkBox, int arrayIndex)
		{
			// The whole row is clickable. Its Tag carries the index used to toggle the matching
			// checkbox, so tapping the text toggles the box too.
			RelativeLayout checkBoxView = new RelativeLayout (this);
			checkBoxView.LayoutParameters = new LinearLayout.LayoutParams (LP.MatchParent, LP.WrapContent);
			var contentView = checkBoxView;

			var cbSquare = 20.Pixels();
			checkBox = new SyteRo.CustomUIControl.CheckBox<RelativeLayout.LayoutParams>(this, cbSquare, new Color(230, 230, 230));
			(checkBox.LayoutParameters as RelativeLayout.LayoutParams).With(x => {
				x.LeftMargin = 10.Pixels();
				x.TopMargin = 10.Pixels();
				x.BottomMargin = 10.Pixels();
			});
			contentView.AddView(checkBox);

			TextView lblText = new TextViewFactory<RelativeLayout.LayoutParams>().Create(this, text, 0, 0, LP.MatchParent, Color.Black, 12, false, GravityFlags.Left);
			(lblText.LayoutParameters as RelativeLayout.LayoutParams).With(x => {
				// The text starts past the checkbox square and a further 20-pixel gap, so it never
				// overlaps the box.
				x.LeftMargin = cbSquare + 20.Pixels();
				x.RightMargin = 10.Pixels();
				x.AddRule(LayoutRules.CenterVertical);
			});
			lblText.SetSingleLine(false);
			checkBoxView.Tag = arrayIndex;
			checkBoxView.Click += HandleContactCheckBoxLabelClick;
			contentView.AddView(lblText);

			return contentView;
		}

		/// <summary>
		/// A plain Android CheckBox, checked by default, with 14 sp black text.
		/// </summary>
		CheckBox GetCheckBox(string text)
		{
			var cb = new CheckBox (this);
			cb.Text = text;
			cb.SetTextColor (Color.Black);
			cb.SetTextSize (Android.Util.ComplexUnitType.Sp, 14);
			cb.Checked = true;
			return cb;
		}

		void HandleContactCheckBoxLabelClick(object sender, EventArgs e)
		{
			try
			{
				(sender as RelativeLayout).With (x => {
					// Tag is the arrayIndex given in GetCheckBoxView. Exceptions are logged and
					// the click is ignored.
					contactCheckBoxes[(int)x.Tag].Toggle ();
				});
			}
			catch (Exception ex)
			{
				System.Console.WriteLine (ex.Message);
			}
		}

		RelativeLayout GetDatePicker()
		{
			// Resets the sentinel that Validate compares with today's date.
			datePickerDate = DateTime.Now;

			var datePicker = new SyteRo.CustomUIControl.DatePicker (this, "", -1, DisplayHelper.GetPixelsFromDips (34), out birthDatePicker);
			datePicker.Id = NextControlId ();
			// Opens dialog 0, which OnCreateDialog builds.
			datePicker.Click += (sender, e) => ShowDialog (0);

			return datePicker;
		}

		void HandleDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
		{
			// The field is left untouched when the same day is chosen again. "d" is the culture's
			// short date pattern, the same form ShowUserData writes.
			if(datePickerDate.Date != e.Date.Date)
			{
				datePickerDate = e.Date;
				birthDatePicker.Text = datePickerDate.ToString("d");
			}
		}

		TextView GetLabel(string text)
		{
			// The default label height is 35 dips, used for most rows.
			return GetLabel (text, 35);
		}

		TextView GetLabel(string text, int height)
		{
			var lblCaption = SyteRo.Helper.UIHelper.TextViewFactory.Create (this, text, 0, 0, LP.MatchParent, fontColor, 14, false, GravityFlags.Left);
			(lblCaption.LayoutParameters as RelativeLayout.LayoutParams).With(lp => {
				lp.Height = DisplayHelper.GetPixelsFromDips(height);
			});
			lblCaption.Gravity = GravityFlags.CenterVertical;
			lblCaption.Id = NextControlId ();
			return lblCaption;
		}

		EditText GetTextBox()
		{
			// A single-line box with black text. The background is tinted black with SrcIn so that
			// its drawable matches the labels.
			var elem = SyteRo.Helper.UIHelper.EditTextFactory.Create (this, "", "", LP.MatchParent, 35.Pixels(), fontColor, TalreLio.Global.Instance.OSVersion.Major < 5, 12, false, GravityFlags.Left);

			elem.SetPadding(DisplayHelper.GetPixelsFromDips(7), DisplayHelper.GetPixelsFromDips(0), DisplayHelper.GetPixelsFromDips(7), DisplayHelper.GetPixelsFromDips(0));
			elem.SetSingleLine (true);
			elem.Gravity = GravityFlags.CenterVertical;
			elem.Id = NextControlId ();
			elem.Background.SetColorFilter(Color.Black, PorterDuff.Mode.SrcIn);
			return elem;
		}

		ComboButtonWhite GetCombo(int tag, string text, bool addNotSelected)
		{
			return GetCombo (tag, text, addNotSelected, "Ikke valgt");
		}

		ComboButtonWhite GetCombo(int tag, string text, bool addNotSelected, string title)
		{
			// Tag selects the data set in ShowSpinner: 1 gender, 2 country, 3 club, 6 municipal
			// and 7 region. The click lambda captures the tag and this combo.
			var spinner = new ComboButtonWhite (this, title, 14f) { LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, DisplayHelper.GetPixelsFromDips(elementHeight)) };
			(spinner.LayoutParameters as RelativeLayout.LayoutParams).SetMargins (2, 5.Pixels (), 2, 2);
			spinner.Click += (sender, e) => {
				if(tag == 2)
				{
					if(countries != null && countries.Count > 1)
					{ 
					ShowSpinner(tag, text, spinner);
					}
					else
					{
						DialogHelper.ShowAlertDialog(this, "Der kan ikke ændres land", "");
					}
				}
				else
				{
					ShowSpinner (tag, text, spinner);
				}
			};
			// addNotSelected only sets the initial text to "Ikke valgt"; the entry itself is added
			// to the lists in ShowSpinner.
			if (addNotSelected)
			{
				var notSelected = new SyteRo.Helper.UIHelper.ComboButtonFactory.SpinnerItemData ("0", "Ikke valgt", "", 0);
				spinner.SetText (notSelected.DisplayText);
			}
			return spinner;
		}

		void ShowSpinner(int type, string title, ComboButtonWhite combo)
		{
			// On OS major version 4 and up, the combo's own inner spinner is used. Below that, one
			// hidden ExtendedSpinner is created on first use, kept in the shared field and reused
			// for every combo.
			if (TalreLio.Global.Instance.OSVersion.Major >= 4)
			{
				spinner = combo.InnerSpinner;
				if (spinner != null)
				{
					spinner.Visible ();
					spinner.ItemSelectedAction = selectedIndex => {
						HandleOnSpinnerItemSelected (spinner, selectedIndex);
					};
				}
			} else if (spinner == null)
			{
				spinner = new ExtendedSpinner (this);
				spinner.Visibility = ViewStates.Invisible;
				scrollViewContent.AddView (spinner);
				spinner.ItemSelectedAction = selectedIndex => {
					HandleOnSpinnerItemSelected (spinner, selectedIndex);
				};
			}



			// Position 0 is "Ikke valgt" in every list except countries, so the stored indexes are
			// shifted by one: region 3 selects position 4. Country uses its index directly.
			var index = 0;

			var adapter = SyteRo.Helper.UIHelper.ComboButtonFactory.CreateAdapter (this);
			switch(type)
			{
				case 1:
                    adapter.Add(new Java.Lang.String("Ikke valgt"));
					adapter.Add(new Java.Lang.String("Mand"));
					adapter.Add(new Java.Lang.String("Kvinde"));
					index = gender + 1;
					break;
				case 2:
					index = country;
					if(countries != null)
					{
						foreach(Country elem in countries)
						{
							adapter.Add (new Java.Lang.String(elem.Name));
						}
					}
					break;
				case 3:
					adapter.Add(new Java.Lang.String("Ikke valgt"));
					index = club + 1;
					if(clubs != null)
					{
						foreach(Club elem in clubs)
						{
							adapter.Add (new Java.Lang.String(elem.Name));
						}
					}
					break;
				case 6:
					index = municipal + 1;
					adapter.Add(new Java.Lang.String("Ikke valgt"));
					if(municipals != null)
					{
						foreach(Municipal elem in municipals)
						{
							adapter.Add (new Java.Lang.String(elem.Name));
						}
					}
					break;
				case 7:
					index = region + 1;
					adapter.Add(new Java.Lang.String("Ikke valgt"));
					if (regions != null)
					{
						foreach (Region elem in regions)
						{
							adapter.Add (new Java.Lang.String(elem.Name));
						}
					}
					break;
			}

			// Tag records the data set for HandleOnSpinnerItemSelected. The selection is set
			// before PerformClick so that the list opens on the current value.
			spinner.Prompt = title;
			spinner.Tag = type;
			spinner.Adapter = adapter;
			spinner.SetSelection (index);

			spinner.PerformClick ();
		}

		void HandleOnSpinnerItemSelected(ExtendedSpinner spinner, int selectedIndex)
		{
			try
			{
				// Reads SelectedItemPosition rather than selectedIndex and subtracts one for the
				// "Ikke valgt" entry: position 0 gives -1, and the combo shows "Ikke valgt".
				// Country has no such entry, so its position is already the index.
				switch ((int)spinner.Tag)
				{
					case 1:	// Gender
						gender = spinner.SelectedItemPosition - 1;
						genderCombo.SetText (GetGenderText());
						break;
					case 2:
						country = spinner.SelectedItemPosition;
						countryCombo.SetText (countries[country].Name);
						break;
					case 3:	// Clubs
						club = (spinner.SelectedItemPosition - 1);
						break;
					case 6:	// Municipal
						municipal = (spinner.SelectedItemPosition - 1);
						if (municipal >= 0)
							munipalCombo.SetText (municipals [municipal].Name);
						else
							munipalCombo.SetText ("Ikke valgt");
						break;
					case 7:
						region = (spinner.SelectedItemPosition - 1);
						if (region >= 0)
							regionCombo.SetText (regions [region].Name);
						else
							regionCombo.SetText ("Ikke valgt");
						break;
				}
			} catch(Exception ex)
			{
				System.Console.WriteLine ("spinner_ItemSelected -> {0}", ex.Message);
			}
		}

		/// <summary>
		/// -1 shows "Ikke valgt", and 0 and 1 show the translated male and female texts. Any other
		/// value gives an empty string.
		/// </summary>
		string GetGenderText()
		{
			var value = "";
			if(gender == -1)
			{
				value = "Ikke valgt";
			}
			if(gender == 0)
			{
				value = TalreLio.Localization.TranslationManager.GetString("user_gender_male");
			}
			if(gender == 1)
			{
				value = TalreLio.Localization.TranslationManager.GetString("user_gender_female");
			}
			return value;
		}

		/// <summary>
		/// Hides the soft keyboard for whichever text field has focus, so it does not cover the
		/// progress and the result dialogs.
		/// </summary>
		void CloseInputs()
		{
			// Close all input screens
			if (this.txtFirstName.IsFocused)
				OnScreenKeyboard.Hide(this, this.txtFirstName);
			if (this.txtLastName.IsFocused)
				OnScreenKeyboard.Hide(this, this.txtLastName);
			if (this.txtStreet.IsFocused)
				OnScreenKeyboard.Hide(this, this.txtStreet);
			if (this.txtHouseNumber.IsFocused)
				OnScreenKeyboard.Hide(this, this.txtHouseNumber);
			if (this.txtHouseLetter.IsFocused)
				OnScreenKeyboard.Hide(this, this.txtHouseLetter);
			if (this.txtFloor.IsFocused)
				OnScreenKeyboard.Hide(this, this.txtFloor);
			if (this.txtSide.IsFocused)
				OnScreenKeyboard.Hide(this, this.txtSide);
			if (this.txtZip.IsFocused)
				OnScreenKeyboard.Hide(this, this.txtZip);
			if (this.txtCity.IsFocused)
				OnScreenKeyboard.Hide(this, this.txtCity);
			if (this.txtEmail.IsFocused)
				OnScreenKeyboard.Hide(this, this.txtEmail);
			if (this.txtUserName.IsFocused)
				OnScreenKeyboard.Hide(this, this.txtUserName);
			if (this.txtPassword.IsFocused)
				OnScreenKeyboard.Hide(this, this.txtPassword);
		}

		void FetchCountries()
		{
			// The local variable shadows the field; inside the handlers, this.country refers to
			// the field.
			var country = new Country ();
			country.OnComplete += (sender, e) => {
				var list = (sender as Country).ListOutput;
				RunOnUiThread (() => {
					countries = list;
					// Maps the stored country Id to its list index and shows the country's name.
					// With no match, the field keeps the Id.
					for (int i = 0; i < countries.Count; i++)
					{
						if (countries[i].ID == this.country) {
							countryCombo.SetText (countries [i].Name);
							this.country = i;
							break;
						}
					}
				});
			};
			// If the fetch fails, a single-entry list keeps SaveUser's countries[country] lookup
			// working. That entry keeps the loaded country's Id, and the index is set to it.
			country.OnFailure += (a, b) => {
				RunOnUiThread (() => {
					countries = new List<Country> ();
					countries.Add (new Country (this.country, "Danmark", "DK"));
					this.country = 0;
					countryCombo.SetText (countries [0].Name);
				});
			};
			// FetchAll reports through OnComplete or OnFailure, and both handlers switch to the UI
			// thread.
			country.FetchAll ();
		}
		#endregion
		#region Profile image stuff
		void ShowProfileImageSpinner()
		{
			// On OS major version 4 and up, the spinner with Id 50010 is looked up inside the
			// profile image view. Below that, a hidden spinner is created once and afterwards only
			// Reset.
			if (TalreLio.Global.Instance.OSVersion.Major >= 4)
			{
				extSpinner = profileImage.FindViewById<ExtendedSpinner>(50010);
				if (extSpinner != null)
				{
					extSpinner.Visible ();
					extSpinner.ItemSelectedAction = selectedIndex => {
						HandleOnProfileImageSpinnerItemSelected(selectedIndex);
					};
				}
			} else if (extSpinner == null)
			{
				extSpinner = new ExtendedSpinner (this);
				extSpinner.Visibility = ViewStates.Invisible;
				ContentLayout.AddView (extSpinner);
				extSpinner.ItemSelectedAction = selectedIndex => {
					HandleOnProfileImageSpinnerItemSelected(selectedIndex);
				};
			}
			else
			{
				extSpinner.Reset ();
			}



			var adapter = ComboButtonFactory.CreateAdapter (this);
			// The selection starts on the last entry, "Annuller", so opening the menu does not
			// preselect an action.
			profileSpinnerItems = new List<ComboButtonFactory.SpinnerItemData> () {
				new ComboButtonFactory.SpinnerItemData ("remove", "Fjern billede", String.Empty, 1),
				new ComboButtonFactory.SpinnerItemData ("gallery", "Vælg i bibliotek", String.Empty, 2),
				new ComboButtonFactory.SpinnerItemData ("cancel", "Annuller", String.Empty, 4)
			};
			foreach (ComboButtonFactory.SpinnerItemData item in profileSpinnerItems)
			{
				adapter.Add (new Java.Lang.String(item.DisplayText));
			}

			extSpinner.Prompt = "";
			extSpinner.Adapter = adapter;
			extSpinner.SetSelection (profileSpinnerItems.Count - 1);

			extSpinner.PerformClick ();
		}

		void HandleOnProfileImageSpinnerItemSelected(int selectedIndex)
		{
			try
			{
				// Acts on the item's Id, so "cancel" matches no case and does nothing. The
				// camera's request code 3 matches OnActivityResult.
				switch (profileSpinnerItems[selectedIndex].Id)
				{
					case "camera":
						this.StartActivityForResult (new Intent (this, typeof(SyteRo.Activities.Camera.CameraActivity)), 3);
						break;
					case "gallery":
						PickGalleryImage ();
						break;
					case "remove":
						profileImage.Reset ();
						break;
				}
			} catch(Exception ex)
			{
				System.Console.WriteLine (ex.Message);
			}
		}

		void PickGalleryImage ()
		{
			Intent galleryIntent = new Intent();
			galleryIntent.SetType("image/*");
			galleryIntent.SetAction(Intent.ActionGetContent);

			StartActivityForResult(Intent.CreateChooser(galleryIntent, "Vælg billede"), 4);
		}

		void ProcessPickedImage(Android.Net.Uri uri)
		{
			// Decoding and orientation correction run on a background task, and the progress HUD
			// and the image view are touched only through RunOnUiThread. ImageData is replaced
			// only when both steps succeed.
			Task.Run(async () =>
			{
				RunOnUiThread (() => {
					DialogHelper.Hud.ShowSpinner (this, "Behandler billedet...");
				});

				try
				{
					Bitmap image = MediaStore.Images.Media.GetBitmap (ContentResolver, uri);

					var image1 = await BitmapUtils.FixOrientation(this, image, uri, false);
					ImageData = image1;

					RunOnUiThread(() => {
						DialogHelper.Hud.Dismiss (this);
						profileImage.LoadBitmap (ImageData);
					});
				}
				catch(Exception e)
				{
					System.Console.WriteLine (e.Message);
					RunOnUiThread(() => {
						DialogHelper.Hud.Dismiss (this);
						SyteRo.Helper.DialogHelper.ShowAlertDialog (this, "Der opstod en fejl under behandling af billedet. Prøv venligst igen.", "Fejl");
					});
				}
			});
		}
		#endregion
		#endregion
	}
}
