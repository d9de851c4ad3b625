using System.Reactive.Linq;
using TalreLio.DAL.SQLite;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;
using Xunit;

namespace Service.Tests
{
    /// <summary>
    /// Login, user accounts, posts, surveys, identity cards and contact persons through the first commit's view models
    /// against stubs/AppService; the signed-in account is kept in SQLite as in the app.
    /// </summary>
    [Collection("Server")]
    public class AccountTests
    {
        static DtoEventArgs Login(LoginViewModel vm, string username, string password) =>
            Wait.For<DtoEventArgs>(done => vm.GetUser(username, password, 0, done, done));

        static DBReturnDTO Save(LoginViewModel vm, int userId, int personId, string lastName, string username)
        {
            Wait.For<DtoEventArgs>(done => vm.SaveUser(userId, personId, "Kasper", "", lastName, 1, new DateTime(1990, 2, 3), 45, "Strandvejen", "10", "", "", "",
                "2900", "Hellerup", 157, 1084, "kasper@mail.example", 0, username, "Sommer2027", "0", 0, 0, 0, 0, 0, DateTime.MinValue, DateTime.MinValue,
                true, false, true, done, done));
            return vm.User.DBReturn;
        }

        [Fact]
        public void Login_GivesTheStoredAccount_AWrongPasswordIsRefused()
        {
            LocalAccount.SignIn(0, 0);
            var vm = new LoginViewModel();
            Login(vm, "annemarie", "Håndbold2026!");
            Assert.True(vm.User.DBReturn.IsSuccess);
            Assert.Equal(("Anne", "Holm", 9001, 711, "Idrætsvej 4, 2. tv", "Danmark"),
                (vm.User.FirstName, vm.User.LastName, vm.User.UserId, vm.User.PersonId, vm.User.Address, vm.User.CountryName));
            Assert.Equal(new[] { "Medlem", "Klubadministrator" }, vm.User.UserTypes.Select(t => t.Name));
            Assert.True(vm.FinalizeLogin(1, true));
            Assert.Equal((9001, 711), (UserAccount.GetUserId(), UserAccount.GetPersonId()));

            var wrong = new LoginViewModel();
            Login(wrong, "annemarie", "håndbold2026!");
            Assert.False(wrong.User.DBReturn.IsSuccess);
            Assert.Equal("Forkert brugernavn eller adgangskode", wrong.User.DBReturn.Message);
        }

        [Fact]
        public void CreateUser_StoresIt_SavingChangesIt_ATakenUsernameIsRefused()
        {
            LocalAccount.SignIn(0, 0);
            var vm = new LoginViewModel { User = new JALLALIXUser() };
            var created = Save(vm, 0, 0, "Holm", "kasperh");
            Assert.True(created.IsSuccess);
            Assert.Equal(created.Value, UserAccount.GetUserId());

            var login = new LoginViewModel();
            Login(login, "kasperh", "Sommer2027");
            Assert.Equal((created.Value, "Kasper", "Holm", "Strandvejen 10"), (login.User.UserId, login.User.FirstName, login.User.LastName, login.User.Address));

            Assert.True(Save(login, login.User.UserId, login.User.PersonId, "Holm-Jensen", "kasperh").IsSuccess);
            Login(login, "kasperh", "Sommer2027");
            Assert.Equal("Holm-Jensen", login.User.LastName);

            var taken = Save(new LoginViewModel { User = new JALLALIXUser() }, 0, 0, "Holm", "annemarie");
            Assert.Equal((-2, "Brugernavnet er allerede i brug"), (taken.Value, taken.Message));
        }

        [Fact]
        public void Posts_ArePerPerson_MarkingOneReadChangesTheNextFetch()
        {
            var vm = new PostViewModel("9002");
            Assert.Null(Reply.Of(vm, vm.LoadServiceData));
            Assert.Equal(new[] { ("3002", "1"), ("3001", "1") }, vm.Posts.Select(p => (p.ID, p.PostStatusId)));
            Assert.Equal(("4001", "4102"), (vm.Posts[0].Survey, vm.Posts[0].SurveyInvitation));

            Assert.True(MarkRead(vm, "3001", "9002"));
            Assert.False(MarkRead(vm, "3003", "9002"));
            Assert.Null(Reply.Of(vm, vm.LoadServiceData));
            Assert.Equal(new[] { "1", "2" }, vm.Posts.Select(p => p.PostStatusId));
        }

        static bool MarkRead(PostViewModel vm, string post, string user) => Wait.For<bool>(done =>
        {
            EventHandler<EventArgs> ok = null, failed = null;
            ok = (s, e) => { vm.OnMarkPostAsReadSucces -= ok; vm.OnMarkPostAsReadFailure -= failed; done(true); };
            failed = (s, e) => { vm.OnMarkPostAsReadSucces -= ok; vm.OnMarkPostAsReadFailure -= failed; done(false); };
            vm.OnMarkPostAsReadSucces += ok;
            vm.OnMarkPostAsReadFailure += failed;
            vm.MarkPostAsRead(post, user);
        });

        [Fact]
        public void Survey_AnswersAreStored_ThenItCountsAsAnswered()
        {
            var vm = new SurveyViewModel("4001");
            Assert.Null(Reply.Of(vm, vm.LoadServiceData));
            Assert.Equal(new[] { 1, 2 }, vm.Survey.Questions.Select(q => q.QuestionType));
            Assert.Equal("Onsdag", vm.Survey.Questions[0].Answers[1].Text);
            Assert.False(Answered(vm));

            bool stored = Wait.For<bool>(done =>
            {
                vm.OnInsertSurveyAnswerSuccess += (s, e) => done(true);
                vm.OnInsertSurveyAnswerFailure += (s, e) => done(false);
                vm.InsertSurveyAnswer(new List<SurveyAnswer>
                {
                    new SurveyAnswer { AnswerId = vm.Survey.Questions[0].Answers[1].ID, PersonId = "731", QuestionId = "0" },
                    new SurveyAnswer { TextAnswer = "Gerne tidligt", PersonId = "731", QuestionId = "1" }
                }, "4102");
            });
            Assert.True(stored);
            Assert.True(Answered(vm));

            var unknown = new SurveyViewModel("4999");
            Assert.NotNull(Reply.Of(unknown, unknown.LoadServiceData));
        }

        static bool Answered(SurveyViewModel vm)
        {
            Wait.For<bool>(done =>
            {
                vm.OnGetSurveyAnsweredSucces += (s, e) => done(true);
                vm.OnGetSurveyAnsweredFailure += (s, e) => done(false);
                vm.GetSurveyAnswered("731", "4001", "4102");
            });
            return vm.SurveyAnswered;
        }

        [Fact]
        public async Task IdentityCards_OfTheSignedInUser_AndTheHaandboldPas()
        {
            LocalAccount.SignIn(9001, 711);
            var cards = new IdentityCardViewModel();
            await cards.GetCardList.Execute(Tuple.Create(2, "android_id"));
            Assert.Equal(new[] { "Lederkort 2026/27", "VIP-kort landskampe" }, cards.IdentityCardDTOs.Select(c => c.Name));
            Assert.Equal(("Anne Marie Holm", "ØST", 1187d, "True"), (cards.IdentityCardDTOs[0].PersonName, cards.IdentityCardDTOs[0].DistrictShortName,
                cards.IdentityCardDTOs[0].Number.Value, cards.IdentityCardDTOs[1].IsVip));

            var pas = new HaandboldPasViewModel();
            Assert.True(await pas.GetPassportUrl.Execute(711));
            Assert.EndsWith("/haandboldpas/HP7K2M711", pas.PassportUrl);
        }

        [Fact]
        public void ContactPersons_AreListed_AndOneIsDeleted()
        {
            var vm = new PersonMergeViewModel();
            Assert.Equal(new[] { "Ida", "Oscar" }, Contacts(vm, n => n == 2).Select(p => p.FirstName));
            vm.DeleteContactPerson("7102", "9003");
            Assert.Equal("742", Assert.Single(Contacts(vm, n => n == 1)).PersonId);
        }

        /// <summary>Fetches the contact persons until their number is as expected (the delete sends no reply to wait for).</summary>
        static List<ContactPerson> Contacts(PersonMergeViewModel vm, Func<int, bool> expected)
        {
            var until = DateTime.Now.AddSeconds(15);
            do
            {
                vm.PersonList = null;
                vm.GetContactPerson("741", false);
                while (vm.PersonList == null && DateTime.Now < until) Thread.Sleep(20);
            } while (!(vm.PersonList != null && expected(vm.PersonList.Count)) && DateTime.Now < until);
            return vm.PersonList;
        }
    }

    /// <summary>Waits for a callback-style call: start gets the action to call with the outcome.</summary>
    public static class Wait
    {
        public static T For<T>(Action<Action<T>> start)
        {
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            start(v => done.TrySetResult(v));
            Assert.True(done.Task.Wait(15000), "no reply");
            return done.Task.Result;
        }
    }

    /// <summary>The app's local database, in a temp folder, holding the signed-in account the view models read.</summary>
    public static class LocalAccount
    {
        static readonly Lazy<bool> db = new(() => DbFactory.Instance.Initialize(Directory.CreateTempSubdirectory().FullName, new[] { typeof(UserAccount), typeof(UserType) }));

        public static void SignIn(int userId, int personId)
        {
            _ = db.Value;
            new UserAccount().ClearTable();
            if (userId > 0) new UserAccount { UserId = userId, PersonId = personId, Password = "", LoggedIn = 1 }.Save();
        }
    }
}
