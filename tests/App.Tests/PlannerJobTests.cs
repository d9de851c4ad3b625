using Android.App;
using Android.Views;
using SyteRo.Activities.Planner;
using SyteRo.Activities.Planner.PlannerTrainingSubViews;
using SyteRo.Activities.WebPage;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;
using Xunit;

namespace App.Tests
{
    /// <summary>The training planner and the videos, as a signed-in user of accounts.json, against planner.json.</summary>
    [Collection("Server")]
    public class PlannerJobTests
    {
        // The account as the app keeps it after a login.
        static void Start(int userId, int personId, string password)
        {
            Phone.Start();
            Phone.WaitFor("Sportstasken");
            Phone.SignIn(userId, personId, "u", password);
            Tap("Sportstasken");
            Phone.WaitFor("Aldersrelateret");
        }

        static void OpenPlanner(int userId, int personId, string password, string tab)
        {
            Start(userId, personId, password);
            Tap("Aldersrelateret træning", "Godt i gang");
            Tap(tab);
        }

        // Waits until the view is shown (screens render when their data arrives), then taps it.
        static void Tap(string text)
        {
            Phone.Shown(text);
            Device.Tap(text);
        }

        static string Tap(string text, string then)
        {
            Tap(text);
            return Phone.WaitFor(then);
        }

        // The screen once a search has taken the text away (the list before the search had it).
        static string Without(string text)
        {
            var until = DateTime.Now.AddSeconds(10);
            string screen;
            while ((screen = Device.Dump()).Contains(text) && DateTime.Now < until) Device.Wait(100);
            Assert.DoesNotContain(text, screen);
            return screen;
        }

        // Taps the n-th picker of a type (the date and time pickers show only an icon and an empty text).
        static void TapPicker<T>(int n) where T : View
        {
            View root = Device.Find("Dato");
            while (root.Parent is View p) root = p;
            Phone.Descendants(root).OfType<T>().ElementAt(n).PerformClick();
            Device.RunPending();
        }

        [Fact]
        public void AgeGroupTraining_IsFavouritedAndPutOnOwnTeamWithDateAndTime()
        {
            OpenPlanner(9001, 711, "Håndbold2026!", "Godt i gang");
            Tap("U8", "Boldlege for U8");
            Device.Back();
            Tap("U7", "Opvarmning");
            Tap("Kontratræning for U15", "Kontra i tre bølger");
            Tap("@favorit", "Træningen er tilføjet dine favoritter");
            Tap("OK");

            Tap("Tilføj træning til hold", "Fra tid");
            Tap("Tilføj til hold", "Du skal vælge et hold");
            Tap("OK");
            Tap("Ikke valgt", "Østerbro U13 piger");
            Device.Pick("Østerbro U13 piger", 1);
            TapPicker<SyteRo.CustomUIControl.DatePicker>(0);
            Device.Type("20", "2027-03-04");
            Tap("OK", "04-03-2027");
            TapPicker<SyteRo.CustomUIControl.TimePicker>(0);
            Device.Type(":", "18:00");
            Tap("OK");
            TapPicker<SyteRo.CustomUIControl.TimePicker>(1);
            Device.Type(":", "19:30");
            Tap("OK", "19:30");
            Tap("Tilføj til hold", "Kontratræning for U15 er sat på Østerbro U13 piger");
            Tap("Ok");

            for (int i = 0; i < 3 && !(Device.CurrentActivity is PlannerTrainingTabViews); i++) Device.Back();
            Phone.Current<PlannerTrainingTabViews>();
            Tap("Træninger");
            Tap("Kun favoritter");
            Tap("Søg");
            Assert.Contains("Kontratræning for U15", Without("Forsvar og målmand"));

            Tap("Hold");
            Tap("Østerbro U13 piger", "Rediger hold");
            Phone.Current<TeamTrainingActivity>();
            var team = Phone.WaitFor("#teamTraining_name 'Kontratræning for U15'");
            Assert.Contains("#teamTraining_date '04.03.2027'", team);
            Assert.Contains("#teamTraining_time '18:00 - 19:30'", team);
            Assert.DoesNotContain("@default_picture", team);
        }

        [Fact]
        public void OwnTraining_WithAPickedVideo_IsSavedAndFoundUnderOwnTrainings()
        {
            OpenPlanner(9001, 711, "Håndbold2026!", "Træninger");
            Tap("Opret", "Beskrivelse *");
            Tap("Gem", "Træningen skal have et navn");
            Tap("OK");
            Phone.TypeAfter("Navn *", "Hurtige hænder");
            Device.Type("Beskrivelse", "Boldbehandling i høj fart.");
            Tap("Tilføj øvelser", "Vis kun favoritter");
            Phone.TypeAfter("Navn", "finte");
            Tap("Søg", "Finter en mod en");
            Tap("Finter en mod en");
            Tap("Tilføj");
            Phone.Current<AddTrainingActivity>();
            Tap("Gem", "Hurtige hænder er gemt");
            Tap("ok");

            Phone.Current<PlannerTrainingTabViews>();
            Tap("Mine træninger");
            Tap("Søg", "'Hurtige hænder'");
            Tap("Hurtige hænder", "Finter en mod en");
            Assert.Contains("Boldbehandling i høj fart.", Device.Dump());
        }

        [Fact]
        public void OwnTeam_IsSavedAndListed()
        {
            OpenPlanner(9002, 731, "Træner7", "Hold");
            Tap("Opret", "Hold navn *");
            Tap("Gem", "Du skal skal angive et navn");
            Tap("OK");
            Phone.TypeAfter("Hold navn *", "Lørdagsholdet");
            // The squad picker opens once the squads have loaded (its button shows progress until then).
            for (var until = DateTime.Now.AddSeconds(10); TalreLio.Global.GetTeamCardViewModel().Squads == null && DateTime.Now < until;) Device.Wait(100);
            Tap("Ikke valgt", "Herre U19");
            Device.Pick("Herre U19", 2);
            Tap("Ikke valgt", "Ungdom");
            Device.Pick("Ungdom", 2);
            Tap("Gem", "Lørdagsholdet er gemt");
            Tap("Ok");

            Phone.Current<PlannerTrainingTabViews>();
            var teams = Phone.WaitFor("#firstNameLabel 'Lørdagsholdet'");
            Assert.Contains("#teamOwnerLabel 'Ungdom'", teams);
            Assert.Contains("#squadNameLabel 'Herre U19'", teams);
        }

        [Fact]
        public void ExerciseVideo_IsCreatedAndFoundUnderOwnVideos()
        {
            OpenPlanner(9002, 731, "Træner7", "Øvelser");
            Tap("Opret", "Opret øvelse");
            Phone.TypeAfter("Navn *", "Stafet med bold");
            Phone.TypeAfter("YouTube link *", "https://www.youtube.com/watch?v=Ab3Cd4Ef5Gh");
            Phone.TypeAfter("Beskrivelse *", "To hold løber stafet og afleverer.");
            Tap("Tilføj tema", "Boldbehandling");
            Device.Pick("Boldbehandling", 1);
            Tap("Tilføj kategori", "Opvarmning");
            Device.Pick("Opvarmning", 1);
            Tap("Opret video", "Stafet med bold er gemt");
            Tap("Ok");

            Phone.Current<PlannerTrainingTabViews>();
            Tap("Mine");
            Tap("Søg");
            var own = Without("Kontra i tre bølger");
            Assert.Contains("#listNameText 'Stafet med bold'", own);
            Assert.Contains("#listThemeText 'Opvarmning'", own);
        }

        [Fact]
        public void OwnTraining_IsSharedWithAClubMember()
        {
            Start(9001, 711, "Håndbold2026!");
            var mine = new MyTrainingViewModel { UserId = "9001" };
            mine.CreateTrainingByUserId.Execute(Tuple.Create("Skud på mål", "Afslutninger fra 9 meter.", new List<Video>())).Subscribe();
            for (int i = 0; mine.UpdateSharingResult == null && i < 100; i++) Device.Wait(100);
            Tap("Aldersrelateret træning", "Godt i gang");
            Tap("Træninger", "Mine træninger");
            Tap("Mine træninger");
            Tap("Søg", "'Skud på mål'");
            Tap("Skud på mål", "Klik her for at se hvem");
            Tap("Klik her for at se hvem");
            Phone.Current<TraningSharedActivity>();
            Tap("Del", "Østerbro Håndboldklub");
            Tap("Søg", "Peter Lauridsen");
            Tap("Peter Lauridsen");
            Tap("Gem");

            Phone.Current<TraningSharedActivity>();
            Assert.Contains("#name 'Peter Lauridsen'", Phone.WaitFor("#name"));
            Tap("removeField");
            Without("Peter Lauridsen");
        }

        static void OpenVideo(string name)
        {
            Start(9001, 711, "Håndbold2026!");
            Tap("Videoer", "Søg videoer");
            Phone.TypeAfter("Navn", "kontra");
            var found = Tap("Søg", "#TextView01");
            Assert.DoesNotContain("Finter en mod en", found);
            Tap(name, "Video info");
        }

        [Fact]
        public void VideoSearch_OpensThePlayerPageAndYoutube()
        {
            OpenVideo("Kontra i tre bølger");
            Assert.Contains("'Angreb'", Device.Dump());
            Tap("@playCenter");
            Phone.Current<YoutubeViewActivity>();
            Assert.Contains("url=https://www.youtube.com/watch?v=Qm3Lk9Zp2Ws", Device.Dump());
        }

        [Fact]
        public void ExerciseFavourite_IsStoredForThePerson()
        {
            OpenPlanner(9001, 711, "Håndbold2026!", "Øvelser");
            Tap("Dynamisk opvarmning med bold", "Gem til favoritter");
            Tap("@rating_ic_off", "Videoen er tilføjet dine favoritter");
            Tap("OK");
            Assert.Contains("@rating_ic_on", Device.Dump());
            Device.Back();
            Phone.Current<PlannerTrainingTabViews>();
            Tap("Kun favoriter");
            Tap("Søg");
            var favourites = Without("Finter en mod en");
            Assert.Contains("Dynamisk opvarmning med bold", favourites);
            Assert.Contains("Kontra i tre bølger", favourites);
        }

        [Fact]
        public void WebPage_ShowsTheTrainingCardOfAVideo()
        {
            OpenVideo("Kontra i tre bølger");
            Tap("Vis træningskort");
            Phone.Current<WebPageActivity>();
            var page = Device.Dump();
            Assert.Contains("'Træningskort'", page);
            Assert.Matches(@"WebView url=https://docs\.google\.com/viewer\?url=http://127\.0\.0\.1:\d+/files/kontra\.pdf", page);
        }
    }
}
