using Android.App;
using Android.Views;
using Android.Widget;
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
        static void LogIn(string username, string password)
        {
            Phone.WaitFor("Brugernavn");
            Device.Type("Indtast brugernavn eller håndbold-ID", username);
            Device.Type("Indtast password", password);
            ButtonOf(((LoginDialog)Device.CurrentDialog).LoginView, "Login").PerformClick();
        }

        [Fact]
        public void J36_MyProfile_AnEditedAddressIsSavedOnTheServer()
        {
            Phone.Start();
            SignedIn(9003, 741, "louiseb", "Ida&Oscar");
            Device.Tap("Min profil");
            Phone.WaitFor("Skovbrynet");
            Device.Type("Skovbrynet", "Skovvejen");
            Device.Tap("Gem");
            Phone.WaitFor("Dine oplysninger er gemt");
            Device.Tap("OK");
            Phone.WaitFor("Beskeder");
            Device.Tap("Min profil");
            Phone.WaitFor("Skovvejen");
        }

        [Fact]
        public void J37_HandballPassTab_ShowsThePassPageOfTheUser()
        {
            Phone.Start();
            SignedIn(9001, 711);
            Device.Tap("Min profil");
            Phone.WaitFor("Idrætsvej");
            Device.Tap("Håndboldpas");
            Phone.WaitFor("url=http://127.0.0.1:");
            Phone.WaitFor("/haandboldpas/HP7K2M711");
        }

        [Fact]
        public void J38_ContactPersonsTab_ListsTheChildren_TickingOneActsForThem()
        {
            Phone.Start();
            SignedIn(9003, 741, "louiseb", "Ida&Oscar");
            Device.Tap("Min profil");
            Phone.WaitFor("Kontaktpersoner");
            Device.Tap("Kontaktpersoner");
            Console.WriteLine(Phone.WaitFor("Klik på +"));
            Device.Back();
            Console.WriteLine(Phone.WaitFor("Oscar"));
            var row = (ViewGroup)Device.Find("Ida").Parent;
            Descendants(row).OfType<SyteRo.CustomUIControl.CheckBox<RelativeLayout.LayoutParams>>().Single().Toggle();
            Console.WriteLine(Phone.WaitFor("Nu administrerer du for Ida"));
            Assert.Equal((742, "Ida Bak"), (TalreLio.Global.Instance.contaktPersonId, TalreLio.Global.Instance.contactPersonName));
        }

        [Fact]
        public void J39_CreateAnAccountFromTheLoginForm()
        {
            Phone.Start();
            Device.Tap("Min profil");
            Phone.WaitFor("Opret bruger");
            Device.Tap("Opret bruger");
            Phone.Current<CreateUserAccountActivity>();
            NoDialog();
            foreach (var (label, text) in new[] { ("Fornavn", "Kasper"), ("Efternavn", "Holm"), ("Vej", "Strandvejen"), ("Postnr", "2900"),
                ("By", "Hellerup"), ("E-mail", "kasper@mail.example"), ("Brugernavn", "kasperh"), ("Adgangskode", "Sommer2027") })
                ((EditText)Field(label)).Text = text;
            Device.Tap("Ikke valgt");
            Console.WriteLine(Device.Dump());
            Device.Tap("Mand");
            Field("Fødselsdato").PerformClick();
            Device.RunPending();
            Console.WriteLine(Device.Dump());
            Device.Type(DateTime.Now.ToString("yyyy-MM-dd"), "1990-02-03");
            Device.Tap("OK");
            Device.Tap("Opret");
            Console.WriteLine(Phone.WaitFor("Dine oplysninger er gemt"));
            Device.Tap("OK");
            Phone.WaitFor("Beskeder");
            Assert.Equal(("kasperh", 1), (UserAccount.GetFirst().Username, UserAccount.GetFirst().LoggedIn));
        }

        /// <summary>The input on the row of a form's label (labels and inputs stand in two columns).</summary>
        static View Field(string label)
        {
            var l = Device.Find(label);
            var labels = (ViewGroup)l.Parent;
            var inputs = (ViewGroup)((ViewGroup)labels.Parent).GetChildAt(1);
            return inputs.GetChildAt(Kids(labels).ToList().IndexOf(l));
        }

        [Fact]
        public void J40_Messages_AReadPostIsMarkedRead_ItsSurveyIsAnswered()
        {
            Phone.Start();
            SignedIn(9002, 731, "peterl", "Træner7");
            Device.Tap("Beskeder");
            Console.WriteLine(Phone.WaitFor("Spørgeskema om træningstider"));
            Device.Tap("Spørgeskema om træningstider");
            Console.WriteLine(Phone.WaitFor("Besvar spørgeskemaet her"));
            Device.Tap("Besvar spørgeskemaet her");
            Phone.WaitFor("Hvilken dag passer dig bedst");
            Device.Tap("Onsdag");
            Phone.WaitFor("Har du andre kommentarer?");
            Descendants((View)Device.Find("Har du andre kommentarer?").Parent.Parent).OfType<EditText>().Single().Text = "Gerne sent";
            Device.Tap("Næste");
            Phone.WaitFor("Tak for din besvarelse");
            Device.Back();
            Device.Back();
            Phone.Current<PostListActivity>();
            NoDialog();
            Device.Back();
            Phone.Current<SyteRo.Activities.Main.MainActivity>();
            View messages = Device.Find("Beskeder");
            while (!(messages is RoundButton)) messages = (View)messages.Parent;
            for (var until = DateTime.Now.AddSeconds(10); !Texts(messages).Contains("1"); Device.Wait(100))
                Assert.True(DateTime.Now < until, "unread: " + string.Join(",", Texts(messages)));
        }

        /// <summary>The account as the app stores it after a login.</summary>
        static void SignedIn(int userId, int personId, string username = "annemarie", string password = "Håndbold2026!") =>
            new UserAccount { UserId = userId, PersonId = personId, Username = username, Password = password, LoggedIn = 1 }.Save();

        /// <summary>Waits until no dialog (a progress dialog, a login form) is over the screen.</summary>
        static void NoDialog()
        {
            for (var until = DateTime.Now.AddSeconds(10); Device.CurrentDialog != null; Device.Wait(100))
                Assert.True(DateTime.Now < until, "still a dialog:\n" + Device.Dump());
        }

        /// <summary>The button (a view holding the text) on the form; the form's title reads the same as its login button.</summary>
        static View ButtonOf(View v, string text) => v is ShinyButton b && Texts(b).Contains(text) ? b
            : Kids(v).Select(c => ButtonOf(c, text)).FirstOrDefault(x => x != null);

        static IEnumerable<string> Texts(View v) => v is TextView t ? new[] { t.Text } : Kids(v).SelectMany(Texts);

        static IEnumerable<View> Descendants(View v) => new[] { v }.Concat(Kids(v).SelectMany(Descendants));

        static IEnumerable<View> Kids(View v) => v is ViewGroup g ? Enumerable.Range(0, g.ChildCount).Select(g.GetChildAt) : Enumerable.Empty<View>();

        [Fact]
        public void J2_LinkFromAMail_StoresTheAccountOfItsTokenAndOpensTheProfile()
        {
            Phone.Start();
            Device.Open("https://link.sportsapp.example/login?token=Xr3Tb8Nw2Qe5Kd1");
            Phone.Current<UserAccoutTabBar>();
            Phone.WaitFor("traener@oesterbrohk.example");
            Assert.Equal((9002, 731, "peterl", 1), (UserAccount.GetUserId(), UserAccount.GetPersonId(), UserAccount.GetFirst().Username, UserAccount.GetFirst().LoggedIn));
        }

        [Fact]
        public void J2_ARefusedToken_LogsTheStoredUserOut_TheProfileOpensToCreateOne()
        {
            Phone.Start();
            SignedIn(9001, 711);
            Device.Open("http://linktest.sportsapp.example/login?token=udloebet");
            Phone.Current<UserAccoutTabBar>();
            Phone.WaitFor("Opret bruger");
            Assert.False(UserAccount.IsLoggedIn());
        }

        [Fact]
        public void J3_LogInFromMyProfile_StoresTheAccountAndOpensTheProfile()
        {
            Phone.Start();
            Phone.WaitFor("Min profil");
            Device.Tap("Min profil");
            LogIn("annemarie", "Håndbold2026!");
            Phone.Current<UserAccoutTabBar>();
            Console.WriteLine(Phone.WaitFor("Idrætsvej"));
            Assert.Equal((9001, 711), (UserAccount.GetUserId(), UserAccount.GetPersonId()));
        }
    }
}
