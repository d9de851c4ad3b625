using System.Reactive.Threading.Tasks;
using Android.App;
using SyteRo.Activities.Planner.PlannerTrainingSubViews;
using SyteRo.Activities.UserAccount.CreateUserAccount;
using TalreLio.DAL.WebService.AppService.DTO;
using Xunit;

namespace App.Tests
{
    /// <summary>The screens the first commit starts but did not define, reached from the home screen.</summary>
    [Collection("Server")]
    public class MissingScreenTests
    {
        static void Open(string button, string shows)
        {
            Phone.WaitFor(button);
            Device.Tap(button);
            Phone.WaitFor(shows);
        }

        [Fact]
        public void AddPerson_AWrongPassword_IsRefusedAndTheFormStays()
        {
            Phone.Start();
            Phone.SignIn(9001, 711, "u9001", "p");
            Open("Min profil", "Log ud");
            Open("Kontaktpersoner", "Klik på +");
            Device.Wait(1000); // the contact list load shows a HUD over the info
            Device.Tap("OK");
            SyteRo.GlobalUI.GetInstance().navigationAdBtn.PerformClick();
            Phone.Current<AddPersonActivity>();

            Device.Type("addPerson_username", "idabak");
            Device.Type("addPerson_password", "forkert");
            Device.Tap("Tilføj");
            Phone.WaitFor("Forkert brugernavn eller adgangskode");
            Device.Tap("Ok");
            Phone.Current<AddPersonActivity>();
        }

        [Fact]
        public void TeamTraining_ShowsTheTappedTeamAndItsTrainings_ATapOpensTheTraining()
        {
            Phone.Start();
            Phone.SignIn(9001, 711, "u9001", "p");
            var training = new TalreLio.ViewModel.TrainingViewModel { userId = "9001" };
            var added = training.AddTeamTraining.Execute(new PlannerTeamTraining
            {
                TeamId = "7001", Training = new PlannerTraining { Id = "6002" }, FromTime = "17:00", ToTime = "18:30"
            }).ToTask();
            for (int i = 0; i < 100 && !added.IsCompleted; i++) Device.Wait(100); // the reply comes back on the device's looper
            Assert.True(added.Result);
            Open("Sportstasken", "Aldersrelateret træning");
            Open("Aldersrelateret træning", "Hold");
            Open("Hold", "Østerbro U13 piger");
            Device.Tap("Østerbro U13 piger");
            Phone.Current<TeamTrainingActivity>();
            Assert.Contains("TextView #lblTitle 'Østerbro U13 piger'", Phone.WaitFor("Rediger hold"));
            Assert.Contains("17:00 - 18:30", Phone.WaitFor("Forsvar og målmand"));

            Device.Tap("Forsvar og målmand");
            Phone.Current<TrainingActivity>();
            Phone.WaitFor("Forsvaret og målmanden træner sammen");
        }
    }
}
