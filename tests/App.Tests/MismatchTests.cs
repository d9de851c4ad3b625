using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using AlreTor.BLL.RxUI;
using SyteRo.Activities.Course;
using SyteRo.Activities.Course.CourseSubViews;
using SyteRo.Activities.TeamCard;
using SyteRo.Activities.UserAccount.CreateUserAccount;
using SyteRo.Activities.VenueInfo;
using SyteRo.CustomUIControl;
using TalreLio;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.ViewModel;
using Xunit;

namespace App.Tests
{
    /// <summary>Values one part of the app sends under a name and another reads: both sides meet on one name.</summary>
    [Collection("Server")]
    public class MismatchTests
    {
        /// <summary>Clicks the first shown view of type T that shows the text (buttons built in code have no id).</summary>
        static void Click<T>(string text) where T : View
        {
            View root = Device.Find(text);
            while (root.Parent is View p) root = p;
            Phone.Descendants(root, true).OfType<T>().First(v => Phone.Descendants(v).Any(d => (d as TextView)?.Text == text)).PerformClick();
            Device.RunPending();
        }

        static void TitleButton()
        {
            Device.CurrentActivity.FindViewById(50009).PerformClick();
            Device.Wait(300);
        }

        [Fact]
        public void TeamCard_ResponsibilityAndTitleButtonMessagesReachTheTabs()
        {
            Phone.Start();
            Phone.SignIn(9001, 711, "annemarie", "p");
            var vm = Global.GetTeamCardViewModel();
            var loaded = new ManualResetEventSlim();
            vm.GetMatches(false, loaded.Set, (e, s) => loaded.Set());
            Assert.True(loaded.Wait(10000));
            vm.Match = vm.ClubOpenTeamCardMatches.Single(m => m.Number == "260105");
            vm.SelectedSide = TeamCardViewModel.TeamSide.HomeTeam;
            vm.UpdateTeamCardSettings();
            Device.CurrentActivity.StartActivity(new Intent(Device.CurrentActivity, typeof(TeamCardActivity)));

            Phone.WaitFor("Vil du kopiere holdkortet");
            Device.Tap("Annuller");
            Phone.WaitFor("Ønsker du at påsætte dig selv?"); // the core asks, the own team's tab confirms
            Device.Tap("Annuller");

            Device.Tap("Søg");
            Phone.WaitFor("SØG"); // the search tab opens its form on every resume
            Device.Tap("Luk");
            Device.Wait(300);
            Assert.Null(Device.CurrentDialog);
            TitleButton();
            Assert.Equal("PlayerSearchFormView", Device.CurrentDialog?.GetType().Name);
            Device.Tap("Luk");

            Device.Tap("Officials");
            Phone.WaitFor("Påsæt"); // editing the own officials shows the add button
            TitleButton();
            Assert.Equal("OfficialSearchFormView", Device.CurrentDialog?.GetType().Name);
        }

        static void OpenCourseInfo()
        {
            Phone.Start();
            Phone.SignIn(9001, 711, "annemarie", "p");
            Device.Tap("Sportstasken");
            Device.Tap("Kursus");
            Phone.WaitFor("Forstået");
            Device.Tap("Forstået");
            Click<ComboButtonWhite>("Søg");
            Phone.WaitFor("Træner 1 – Børn og unge");
            Device.Tap("Træner 1 – Børn og unge");
            Phone.WaitFor("Medbring indendørssko");
        }

        [Fact]
        public void CourseBooking_SwitchesOnlyTheCourseInfoTabs()
        {
            OpenCourseInfo();
            var courses = Device.Activities.OfType<CourseTabActivity>().Single();
            Click<ComboButtonWhite>("Tilmeld");
            Assert.Equal(1, Phone.Current<CourseInfoTabActivity>().TabHost.CurrentTab);
            Assert.Equal(0, courses.TabHost.CurrentTab);
        }

        [Fact]
        public void CourseMap_GetsTheCoordinatesAsDoubles()
        {
            OpenCourseInfo();
            var venue = Device.Find("Idrætsvej 4");
            var row = (ViewGroup)venue.Parent;
            row.GetChildAt(Enumerable.Range(0, row.ChildCount).First(i => row.GetChildAt(i) == venue) + 1).PerformClick();
            var map = Phone.Current<StadiumActivity>();
            Assert.Equal((55.7021, 12.5721), (map.Intent.Extras.GetDouble("Latitude"), map.Intent.Extras.GetDouble("Longitude")));
        }

        [Fact]
        public void ViewModelAlertsAndConfirmations_AreShown()
        {
            Phone.Start();
            Phone.WaitFor("Beskeder");
            var answer = Task.Run(() => RxInteraction.Command.AwaitConfirmationDialog("Fortsæt?", RxInteraction.Command.YesOption(), RxInteraction.Command.NoOption()));
            Phone.WaitFor("Fortsæt?");
            Device.Tap("Nej");
            Assert.True(answer.Wait(5000));
            Assert.Equal(RxInteraction.Command.RecoveryOption.No, answer.Result);

            Device.Tap("Søg"); // a tab host
            Phone.WaitFor("Forening");
            RxInteraction.Command.ShowAlertDialog("Der skete en fejl");
            Phone.WaitFor("Der skete en fejl");
        }

        [Fact]
        public void Start_RegistersThePushToken_FavoritesOfferNotifications()
        {
            Phone.Start();
            for (int i = 0; i < 100 && CoreSettings.GetSingle(1).NotificationProviderId == 0; i++) Device.Wait(100);
            Assert.True(CoreSettings.GetSingle(1).NotificationProviderId > 0);
            Device.Tap("Favoritter");
            Phone.WaitFor("Notifikation til");
        }

        [Fact]
        public void CreateAccountFromSportsBagLogin_ShowsTheForm()
        {
            Phone.Start();
            Device.Tap("Sportstasken");
            Device.Tap("Holdkort");
            Phone.WaitFor("Opret bruger");
            Device.Tap("Opret bruger");
            var form = Phone.Current<CreateUserAccountActivity>();
            Assert.NotNull(form.FindViewById(SyteRo.Resource.Id.fragment_create_useraccount_scrollview_content));
        }
    }
}
