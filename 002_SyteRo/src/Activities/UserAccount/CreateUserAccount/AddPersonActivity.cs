using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Widget;
using SyteRo.Activities.Base;
using SyteRo.Classes;
using SyteRo.Helper;
using TalreLio;
using TalreLio.DAL.WebService.AppService.DTO;

namespace SyteRo.Activities.UserAccount.CreateUserAccount
{
    /// <summary>
    /// Makes the user contact person for another user, who is named by that user's username and
    /// password (ContactPerson.InsertContactPerson). Opened from MergePersonsActivity's add button.
    /// </summary>
    [Activity(Label = "AddPersonActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AddPersonActivity : BaseReactiveActivity
    {
        private EditText txtUserName, txtPassword;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.AddPersonLayout);

            HideBottomBar();
            SetupNavigationBar(true, false, false);
            SetTitle("Tilføj person");

            txtUserName = FindViewById<EditText>(Resource.Id.addPerson_username);
            txtPassword = FindViewById<EditText>(Resource.Id.addPerson_password);
            txtPassword.InputType = InputTypes.ClassText | InputTypes.TextVariationPassword;
            FindViewById<Button>(Resource.Id.addPerson_button).Click += (sender, e) => AddPerson();
        }

        protected override void OnResume()
        {
            base.OnResume();
            AppAnalyticsTracker.TrackPageView("UserAccount/AddPerson");
        }

        protected override void OnPause()
        {
            base.OnPause();
            this.DismissHud();
        }

        private void AddPerson()
        {
            this.ShowSpinnerHud();

            var dto = new ContactPerson();
            // A reply that cannot be parsed raises OnFailure and then OnComplete with no result.
            dto.OnComplete += (sender, e) => RunOnUiThread(() =>
            {
                this.DismissHud();
                if (dto.DBReturnOutput != null)
                    ShowResult(dto.DBReturnOutput);
            });
            dto.OnFailure += (sender, e) => RunOnUiThread(() =>
            {
                this.DismissHud();
                DialogHelper.ShowDataLoadingErrorMessage(this);
            });
            dto.InsertContactPerson(TalreLio.DAL.SQLite.Entity.UserAccount.GetUserId().ToString(), txtUserName.Text, txtPassword.Text);
        }

        private void ShowResult(DBReturnDTO result)
        {
            DialogHelper.ShowConfirmation(this, "", result.Message, "Ok", (dialog) =>
            {
                if (result.IsSuccess)
                    Finish();
            });
        }
    }
}
