using Android.App;
using Android.Views;
using Android.Widget;
using SyteRo.Activities.Main;
using SyteRo.Activities.UserAccount.CreateUserAccount;
using SyteRo.Activities.UserAccount.Login;
using SyteRo.Activities.UserAccount.Post;
using SyteRo.CustomUIControl;
using TalreLio.DAL.SQLite.Entity;
using Xunit;

namespace App.Tests
{
    /// <summary>The account jobs: logging in (by the form and by an e-mail link), the profile tabs, creating an account, messages.</summary>
    [Collection("Server")]
    public class AccountJobTests
    {
        [Fact]
        public void LinkFromAMail_StoresTheAccountOfItsTokenAndOpensTheProfile()
        {
            Phone.Start();
            Device.Open("http://link.sportsapp.example/login?token=Xr3Tb8Nw2Qe5Kd1");
            Phone.Current<UserAccoutTabBar>();
            Phone.WaitFor("traener@oesterbrohk.example");
            Assert.Equal((9002, 731, "peterl", 1), (UserAccount.GetUserId(), UserAccount.GetPersonId(), UserAccount.GetFirst().Username, UserAccount.GetFirst().LoggedIn));
        }

        [Fact]
        public void ARefusedToken_LogsTheStoredUserOut_AndSaysTheTokenHasRunOut()
        {
            Phone.Start();
            Phone.SignIn(9001, 711, "annemarie", "Håndbold2026!");
            Device.Open("http://linktest.sportsapp.example/login?token=udloebet");
            Phone.WaitFor("Din token er udløbet eller der er sket en fejl");
            Assert.IsType<MainActivity>(Device.CurrentActivity);
            Assert.False(UserAccount.IsLoggedIn());
        }

        [Fact]
        public void LogInFromMyProfile_StoresTheAccountAndOpensTheProfile()
        {
            Phone.Start();
            LogIn("annemarie", "Håndbold2026!");
            Phone.Current<UserAccoutTabBar>();
            Phone.WaitFor("Idrætsvej");
            NoDialog();
            Assert.Equal((9001, 711), (UserAccount.GetUserId(), UserAccount.GetPersonId()));
        }

        [Fact]
        public void AWrongPassword_IsRefusedAndTheFormStays()
        {
            Phone.Start();
            LogIn("annemarie", "håndbold2026!");
            Phone.WaitFor("Login mislykkedes");
            Device.Back();
            Assert.IsType<LoginDialog>(Device.CurrentDialog);
            Assert.Null(UserAccount.GetFirst());
        }

        [Fact]
        public void MyProfile_AnEditedAddressIsSavedOnTheServer()
        {
            Phone.Start();
            Phone.SignIn(9003, 741, "louiseb", "Ida&Oscar");
            Device.Tap("Min profil");
            Phone.WaitFor("Skovbrynet");
            NoDialog();
            Device.Type("Skovbrynet", "Skovvejen");
            Device.Tap("Gem");
            Phone.WaitFor("Dine oplysninger er gemt");
            Device.Tap("OK");
            Phone.Current<MainActivity>();
            Device.Tap("Min profil");
            Phone.WaitFor("Skovvejen");
        }

        [Fact]
        public void HandballPassTab_ShowsThePassPageOfTheUser()
        {
            Phone.Start();
            Phone.SignIn(9001, 711, "annemarie", "Håndbold2026!");
            Device.Tap("Min profil");
            Phone.WaitFor("Idrætsvej");
            NoDialog();
            Device.Tap("Håndboldpas");
            Phone.WaitFor("/haandboldpas/HP7K2M711");
        }

        [Fact]
        public void ContactPersonsTab_ListsTheChildren_AnAddedOneToo_TickingOneActsForThemInTheCalendar()
        {
            Phone.Start();
            Phone.SignIn(9003, 741, "louiseb", "Ida&Oscar");
            Device.Tap("Min profil");
            Phone.WaitFor("Louise");
            NoDialog();
            Device.Tap("Kontaktpersoner");
            Phone.WaitFor("Oscar");
            Phone.Shown("Klik på +");
            Device.Back();
            Device.Tap("@contact_person_add");
            Device.Type("Brugernavn", "larsn");
            Device.Type("Password", "Fløjte4711");
            Device.Tap("Tilføj");
            Phone.WaitFor("Du er nu kontaktperson for Lars Mikkel Nørgaard");
            Device.Tap("Ok");
            Phone.Current<UserAccoutTabBar>();
            Phone.Shown("Lars Mikkel Nørgaard");
            // The tick a touch on the row's box gives.
            Phone.Descendants((View)Phone.Shown("Ida").Parent).OfType<CheckBox<RelativeLayout.LayoutParams>>().Single().Toggle();
            Phone.WaitFor("Nu administrerer du for Ida");
            try
            {
                Assert.Equal((742, "Ida Bak"), (TalreLio.Global.Instance.contaktPersonId, TalreLio.Global.Instance.contactPersonName));
                Device.Tap("Gå til kalender");
                Phone.Current<SyteRo.Activities.JALLALIXActivity.JALLALIXActivityListActivity>();
                // The bar that tells whom the user acts for, over the activities of Ida's club.
                Assert.Contains("'Ida Bak'", Phone.WaitFor("'Forældremøde U15'"));
            }
            finally
            {
                TalreLio.Global.Instance.contaktPersonId = 0;
            }
        }

        [Fact]
        public void CreateAnAccountFromTheLoginForm_StoresItAndSignsIn()
        {
            CreateAccount("kasperh");
            Phone.WaitFor("Dine oplysninger er gemt");
            Device.Tap("OK");
            Phone.Current<MainActivity>();
            Assert.Equal(("kasperh", "Holm", 1), (UserAccount.GetFirst().Username, UserAccount.GetFirst().LastName, UserAccount.GetFirst().LoggedIn));
            Assert.True(UserAccount.GetUserId() > 9004);
        }

        [Fact]
        public void ATakenUsername_IsRefusedAndNothingIsStored()
        {
            CreateAccount("peterl");
            Phone.WaitFor("Brugernavnet er allerede i brug");
            Device.Tap("OK");
            Phone.Current<CreateUserAccountActivity>();
            Assert.Null(UserAccount.GetFirst());
        }

        [Fact]
        public void Messages_AReadPostIsMarkedRead_ItsSurveyIsAnswered()
        {
            Phone.Start();
            Phone.SignIn(9002, 731, "peterl", "Træner7");
            Device.Tap("Beskeder");
            Phone.WaitFor("Spørgeskema om træningstider");
            Device.Tap("Spørgeskema om træningstider");
            Phone.WaitFor("Besvar spørgeskemaet her");
            Device.Tap("Besvar spørgeskemaet her");
            Phone.WaitFor("Hvilken dag passer dig bedst");
            Device.Tap("Onsdag");
            Phone.WaitFor("Har du andre kommentarer?");
            Phone.Descendants((View)Device.Find("Har du andre kommentarer?").Parent.Parent).OfType<EditText>().Single().Text = "Gerne sent";
            Device.Tap("Næste");
            Phone.WaitFor("Tak for din besvarelse");
            Device.Back();
            Device.Back();
            Phone.Current<PostListActivity>();
            NoDialog();
            Device.Back();
            Phone.Current<MainActivity>();
            // Of the user's two unread messages one is left.
            View messages = Device.Find("Beskeder");
            while (!(messages is RoundButton)) messages = (View)messages.Parent;
            for (var until = DateTime.Now.AddSeconds(10); !Texts(messages).Contains("1"); Device.Wait(100))
                Assert.True(DateTime.Now < until, "unread: " + string.Join(",", Texts(messages)));
        }

        static void LogIn(string username, string password)
        {
            Device.Tap("Min profil");
            Phone.WaitFor("Brugernavn");
            Device.Type("Indtast brugernavn eller håndbold-ID", username);
            Device.Type("Indtast password", password);
            // The form's title reads as its button.
            Phone.Descendants(((LoginDialog)Device.CurrentDialog).LoginView).OfType<ShinyButton>().First(b => Texts(b).Contains("Login")).PerformClick();
        }

        /// <summary>Fills the create-account form, opened from the login form, and sends it.</summary>
        static void CreateAccount(string username)
        {
            Phone.Start();
            Device.Tap("Min profil");
            Phone.WaitFor("Opret bruger");
            Device.Tap("Opret bruger");
            Phone.Current<CreateUserAccountActivity>();
            NoDialog();
            foreach (var (label, text) in new[] { ("Fornavn", "Kasper"), ("Efternavn", "Holm"), ("Vej", "Strandvejen"), ("Postnr", "2900"),
                ("By", "Hellerup"), ("E-mail", "kasper@mail.example"), ("Brugernavn", username), ("Adgangskode", "Sommer2027") })
                ((EditText)Field(label)).Text = text;
            Device.Tap("Ikke valgt");
            Device.Tap("Mand");
            Field("Fødselsdato").PerformClick();
            Device.RunPending();
            Device.Type(DateTime.Now.ToString("yyyy-MM-dd"), "1990-02-03");
            Device.Tap("OK");
            Device.Tap("Opret");
        }

        /// <summary>The input on the row of a form's label (labels and inputs stand in two columns).</summary>
        static View Field(string label)
        {
            var l = Device.Find(label);
            var labels = (ViewGroup)l.Parent;
            return ((ViewGroup)((ViewGroup)labels.Parent).GetChildAt(1)).GetChildAt(Phone.Kids(labels).ToList().IndexOf(l));
        }

        /// <summary>Waits until no dialog (a progress dialog, a login form) is over the screen.</summary>
        static void NoDialog()
        {
            for (var until = DateTime.Now.AddSeconds(10); Device.CurrentDialog != null; Device.Wait(100))
                Assert.True(DateTime.Now < until, "still a dialog:\n" + Device.Dump());
        }

        static IEnumerable<string> Texts(View v) => v is TextView t ? new[] { t.Text } : Phone.Kids(v).SelectMany(Texts);
    }
}
