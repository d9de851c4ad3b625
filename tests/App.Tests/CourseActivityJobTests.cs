using Android.App;
using Android.Views;
using Android.Widget;
using SyteRo.Activities.clubTasks;
using SyteRo.Activities.Camera;
using SyteRo.Activities.IdentityCards;
using SyteRo.Activities.JALLALIXActivity;
using SyteRo.Activities.Planner.PlannerTrainingSubViews;
using SyteRo.Activities.ToolBox;
using Xunit;

namespace App.Tests
{
    [Collection("Server")]
    public class CourseActivityJobTests
    {
        static void ToolBox(int userId = 9001, int personId = 711)
        {
            Phone.Start();
            Phone.WaitFor("Sportstasken");
            Device.Wait(5500); // the home screen asks for the permissions (location among them) after 5 s
            Phone.SignIn(userId, personId, "annemarie", "Håndbold2026!");
            Device.Tap("Sportstasken");
            Phone.WaitFor("Foreningsopgaver");
        }

        // The first shown view of a kind that matches, beside the anchor view: the spinners, buttons and check boxes built in code have no id.
        static T Near<T>(string anchor, Func<T, bool> match) where T : View => Phone.Descendants((View)Device.Find(anchor).Parent, true).OfType<T>().FirstOrDefault(match);

        static void TapNear(string anchor, Func<View, bool> match)
        {
            for (View v = Near(anchor, match); v != null && !v.PerformClick(); v = (View)v.Parent) { }
            Device.RunPending();
        }

        // a course found within 40 km of the device, one module booked through the paying club, the booking under "Mine"; the search preferences are kept.
        [Fact]
        public void CourseNearbyIsBookedThroughAClub_ShowsUnderMine_SettingsAreKept()
        {
            ToolBox();
            OpenCourses(true);
            Device.Tap("Ikke valgt");
            Device.Tap("0-40 km");
            TapNear("Distance", v => (v as TextView)?.Text == "Søg");
            Device.SetLocation(55.70, 12.57);
            var found = Phone.WaitFor("Træner 1 – Børn og unge");
            Assert.DoesNotContain("Dommer – grundkursus", found); // in Aarhus

            Device.Tap("Træner 1 – Børn og unge");
            Phone.WaitFor("Medbring indendørssko");
            Device.Tap("Tilmeld");
            Phone.WaitFor("Videre");
            Near<CheckBox>("Modul 2: Spil og leg", c => c.Id == 1102).Checked = true;
            Device.Tap("Videre");
            Phone.WaitFor("Send anmodning");
            Device.Tap("Vælg forening");
            Device.Tap("Østerbro Håndboldklub");
            Device.Tap("Send anmodning");
            Phone.WaitFor("Anmodningen om betaling er sendt til Østerbro Håndboldklub");
            Device.Tap("Ok");
            var receipt = Phone.WaitFor("Afslut");
            Assert.Contains("Din bestilling er sendt til:\\nØsterbro Håndboldklub", receipt);
            Assert.Contains("'Modul 2: Spil og leg'", receipt);
            Assert.DoesNotContain("'Modul 1: Bevægelse og boldbehandling'", receipt);

            Device.Tap("Afslut");
            Phone.WaitFor("Ret indstillinger");
            Device.Tap("Mine");
            Phone.WaitFor("Afventer betaling fra Østerbro Håndboldklub");

            Device.Tap("Indstillinger");
            Phone.WaitFor("Dommerkursus");
            Near<CheckBox>("Dommerkursus", _ => true).Checked = true;
            Device.Tap("Opdater");
            Phone.WaitFor("Dine indstillinger er gemt");
            Device.Tap("OK");
            Device.Back();
            OpenCourses(false);
            Device.Tap("Indstillinger");
            Phone.WaitFor("Dommerkursus");
            Assert.True(Near<CheckBox>("Dommerkursus", _ => true).Checked);
            Assert.False(Near<CheckBox>("Lederkursus", _ => true).Checked);
        }

        // A course taken whole: going on to the paying club twice still sends every module.
        [Fact]
        public void CourseTakenWhole_VidereAgainAfterBack_KeepsEveryModule()
        {
            ToolBox();
            OpenCourses(true);
            TapNear("Distance", v => (v as TextView)?.Text == "Søg");
            Phone.WaitFor("Dommer – grundkursus");
            Device.Tap("Dommer – grundkursus");
            Phone.WaitFor("Praktisk dømning");
            Device.Tap("Tilmeld");
            Phone.WaitFor("Videre");
            Device.Tap("Videre");
            Phone.WaitFor("Send anmodning");
            Device.Back();
            Phone.WaitFor("Videre");
            Device.Tap("Videre");
            var payer = Phone.WaitFor("Send anmodning");
            Assert.Contains("'Regler og signaler'", payer);
            Assert.Contains("'Praktisk dømning'", payer);
        }

        static void OpenCourses(bool firstTime)
        {
            Phone.Current<ToolBoxActivity>();
            Device.Tap("Kursus");
            if (!firstTime) { Phone.WaitFor("Ret indstillinger"); return; }
            Phone.WaitFor("Forstået"); // the hint on the settings comes once
            Device.Tap("Forstået");
        }

        // signing up for a club task reloads the list with one more volunteer; the participants show the user; a row opens the task.
        [Fact]
        public void ClubTaskSignUpReloadsTheList_ParticipantsShowTheUser_RowOpensTheTask()
        {
            ToolBox();
            Device.Tap("Foreningsopgaver");
            Phone.WaitFor("Der mangler 6 af 6");
            TapNear("Forårsrengøring", v => v.Id == SyteRo.Resource.Id.register_button);
            Phone.WaitFor("Der mangler 5 af 6");

            TapNear("Forårsrengøring", v => v.Id == SyteRo.Resource.Id.position_button);
            Phone.Current<ClubTaskParticipantList>();
            Assert.Contains("#person 'Anne Marie Holm'\n", Phone.WaitFor("#status 'Tilmeldt'").Replace("\r", ""));
            Device.Back();
            Phone.WaitFor("Forårsrengøring");
            Device.Tap("Forårsrengøring");
            Phone.Current<ClubTasksActivity>();
            var task = Phone.WaitFor("#clubTask_title 'Forårsrengøring'");
            Assert.Contains("DU ER TILMELDT", task);
            Assert.Contains("'AFMELD'", task); // the withdraw button a signed-up user can press
        }

        // a task of an activity is taken, then given a comment; the period steps 7 days further; signing up shows the user among the participants.
        [Fact]
        public void ActivityTaskTakenThenCommented_PeriodStepsAWeek_SignUpShowsAmongParticipants()
        {
            ToolBox();
            Device.Tap("Kalender");
            Phone.WaitFor("Generalforsamling");
            TapNear("Juniorstævne i Østerbrohallen", v => v.Id == SyteRo.Resource.Id.listButton2);
            Phone.WaitFor("Sekretariat");
            Device.Tap("Tag opgave");
            Near<SyteRo.CustomUIControl.CheckBox<RelativeLayout.LayoutParams>>("Tilmeld", _ => true).Checked = true;
            Device.Tap("Svar");
            // Taken with no comment, the task shows the user; its last "Skift status" adds the comment.
            for (var until = DateTime.Now.AddSeconds(10); !Device.Dump().Split("'Sekretariat'").Last().Contains("Anne Marie Holm"); Device.Wait(100))
                Assert.True(DateTime.Now < until, Device.Dump());
            var change = Device.Dump(true).Split('\n').Last(l => l.Contains("'Skift status'")).Trim();
            Device.Tap("=" + change.Substring(1, change.IndexOf(']') - 1));
            Device.Type("Skriv evt. en kommentar...", "Tager hele dagen");
            Device.Tap("Svar");
            var tasks = Phone.WaitFor("Tager hele dagen");
            Assert.Contains("Anne Marie Holm", tasks.Substring(tasks.IndexOf("'Sekretariat'")));
            Device.Back();

            Phone.WaitFor("Generalforsamling");
            Device.Tap("Fra:");
            Device.Type(DateTime.Today.ToString("yyyy-MM-dd"), "2027-02-14"); // the picker opens on today
            Device.Tap("OK");
            Phone.WaitFor("Der blev ikke fundet nogle aktiviteter fra 14.02.2027 til 21.02.2027");
            Device.Tap("Søg 7 dage længere frem");
            var period = Phone.WaitFor("Søgt fra 14.02.2027 til 28.02.2027");
            Assert.Contains("'Generalforsamling'", period);
            Assert.DoesNotContain("Juniorstævne", period);
            Assert.Contains("'TILMELD'", period);

            TapNear("Generalforsamling", v => v.Id == SyteRo.Resource.Id.listButton4);
            Phone.WaitFor("Juniorstævne"); // the list reloads
            TapNear("Generalforsamling", v => v.Id == SyteRo.Resource.Id.listButton1);
            Phone.Current<ParticipantListActivity>();
            Phone.WaitFor("Anne Marie Holm");
        }

        // "Mine kort" lists the user's cards; the VIP card shows the holder, number and medal until closed.
        [Fact]
        public void MyCardsListTheUsersCards_VipCardShowsHolderNumberAndMedalUntilClosed()
        {
            ToolBox();
            Device.Tap("Mine kort");
            Phone.Current<IdentityCardListActivity>();
            Assert.DoesNotContain("Trænerkort", Phone.WaitFor("Lederkort 2026/27")); // another person's card
            Device.Tap("VIP-kort landskampe");
            var card = Phone.WaitFor("#header 'VIP-KORT LANDSKAMPE'");
            Assert.Contains("Anne Marie Holm\\n\\n42", card);
            Assert.Contains("@golden_medal\n", card.Replace("\r", ""));
            Device.Tap("Luk");
            Assert.DoesNotContain("VIP-KORT LANDSKAMPE", Device.Dump());
        }

        // a photo for a new team: the camera's picture comes back to the team screen in place of the placeholder.
        [Fact]
        public void PhotoTakenForANewTeamReplacesThePlaceholder()
        {
            ToolBox();
            Device.Tap("Aldersrelateret træning");
            Phone.WaitFor("Hold");
            Device.Tap("Hold");
            Phone.WaitFor("Østerbro U13 piger"); // the teams are loaded
            Device.Tap("Opret");
            Phone.Current<AddTeamActivity>();
            Device.Tap("@icon_add_image");
            Device.Tap("Tag billede");
            Phone.Current<CameraActivity>();
            for (int i = 0; i < 100 && !(Device.CurrentActivity is AddTeamActivity); i++) Device.Wait(100);
            Assert.Single(Device.ExternalIntents); // the camera app
            Assert.DoesNotContain("@icon_add_image", Phone.WaitFor("Hold navn"));
            Assert.Null(SyteRo.GlobalUI.Instance.CameraImage); // taken over by the team screen
        }
    }
}
