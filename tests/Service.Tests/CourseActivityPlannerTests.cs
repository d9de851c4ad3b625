using System.Reactive.Linq;
using ReactiveUI;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;
using Xunit;

namespace Service.Tests
{
    /// <summary>
    /// Courses, the activities calendar, club tasks and the training planner through the first commit's view models
    /// against stubs/AppService, signed in as the coach Peter Lauridsen (user 9002, person 731, Østerbro HK).
    /// </summary>
    [Collection("Server")]
    public class CourseActivityPlannerTests
    {
        const int User = 9002, Person = 731;

        public CourseActivityPlannerTests() => LocalAccount.SignIn(User, Person);

        [Fact]
        public async Task Courses_SearchByDistanceNumberAndDates_BookModules_ShowInMyCourses()
        {
            var vm = new CourseViewModel { userId = User, lat = 55.68, lon = 12.57, distance = 10 };
            await vm.GetCourseSearch.Execute(Tuple.Create("", (int?)null));
            Assert.Equal(new[] { 1001, 1004, 1005 }, vm.CourseList.Select(c => c.CourseId));
            var byNumber = new CourseViewModel();
            await byNumber.GetCourseSearch.Execute(Tuple.Create("", (int?)2702));
            Assert.Equal("Dommer – grundkursus", Assert.Single(byNumber.CourseList).CourseName);
            var byDate = new CourseViewModel { dateFrom = new DateTime(2027, 3, 1), dateTo = new DateTime(2027, 3, 31) };
            await byDate.GetCourseSearch.Execute(Tuple.Create("", (int?)null));
            Assert.Equal(1003, Assert.Single(byDate.CourseList).CourseId);

            vm.selectedCourse = vm.CourseList[0];
            await vm.GetModulesByCourse.Execute(1001);
            Assert.Equal(new[] { true, true, false }, vm.ModuleList.Select(m => m.IsSignedOpen));
            Assert.Contains(vm.selectedCourse.Instructors, i => i.Name == "Torben Ravn" && i.ModuleName == "Modul 2: Spil og leg");

            await vm.GetClubsByUser.Execute();
            vm.SelectedPayerUnion = 1;
            await vm.SaveUserCoursePaymentRequest.Execute(vm.ModuleList.Take(2).ToList());
            Assert.True(vm.PaymentRequestReturn.IsSuccess, vm.PaymentRequestReturn.Message);
            await vm.SaveUserCoursePaymentRequest.Execute(vm.ModuleList.Take(1).ToList());
            Assert.False(vm.PaymentRequestReturn.IsSuccess);

            await vm.GetMyCourses.Execute();
            var mine = Assert.Single(vm.CourseList);
            Assert.Equal((1001, 2, "Afventer betaling fra Østerbro Håndboldklub"), (mine.CourseId, mine.Modules.Count, mine.SignupStatus));
            Assert.All(mine.Modules, m => Assert.True(m.IsUserSignedUp));
        }

        [Fact]
        public async Task CourseSettings_SavedComeBack_DeletedEntryGoes()
        {
            var vm = new CourseViewModel();
            await vm.GetCourseUserSetting.Execute();
            Assert.Equal(3, vm.CategoryList.Count);
            vm.UserSetting.User = User;
            vm.UserSetting.ShowCoachCourse = true;
            vm.UserSetting.CourseUserDistricts.Add(new CourseUserDistrictsDTO { DistrictId = 2 });
            vm.UserSetting.CourseUserCategoryTypes.Add(new CourseUserCategoryTypeDTO { CategoryTypeId = 1 });
            await vm.SaveCourseUserSetting.Execute();
            Assert.True(vm.UserSettingsUpdated.IsSuccess);

            var back = new CourseViewModel();
            await back.GetCourseUserSetting.Execute();
            Assert.True(back.UserSetting.ShowCoachCourse);
            Assert.Equal("Region Jylland", Assert.Single(back.UserSetting.CourseUserDistricts).DistrictName);
            Assert.Equal("Trænerkursus", Assert.Single(back.UserSetting.CourseUserCategoryTypes).CategoryTypeName);

            back.UserSetting.CourseUserDistricts[0].IsDeleted = true;
            await back.SaveCourseUserSetting.Execute();
            Assert.Empty(back.UserSetting.CourseUserDistricts);
            Assert.Single(back.UserSetting.CourseUserCategoryTypes);
        }

        [Fact]
        public async Task Activities_ByPeriod_SignUpTakeTaskWithdraw_FullOneRefuses()
        {
            var vm = new JALLALIXActivityViewModel();
            Assert.Equal(3, await vm.GetActivities.Execute(false));
            Assert.Equal(new[] { 3002, 3003, 3004 }, vm.Activities.SelectMany(m => m).Select(a => a.Id));
            await vm.GetActivityTasksByPeriod.Execute(Tuple.Create(new DateTime(2027, 2, 1).Ticks.ToString(), new DateTime(2027, 3, 31).Ticks.ToString(), false));
            Assert.Equal(new[] { 3003, 3004 }, vm.Activities.SelectMany(m => m).Where(a => !a.IsReloadItem).Select(a => a.Id));

            await vm.UpdateActivityStatus.Execute(Tuple.Create(3002, 1, Person, User, (int?)null));
            var staevne = vm.Activities[0][0];
            Assert.Equal((true, 2), (staevne.PersonIsSignedup, staevne.SignupCount));
            await vm.UpdateActivityStatus.Execute(Tuple.Create(3004, 1, Person, User, (int?)null));
            Assert.False(vm.Activities[2][0].PersonIsSignedup);

            await vm.GetActivityTasks.Execute(Tuple.Create(3002, false));
            Assert.True(vm.ActivityTaskSections.Single(t => t.Name == "Sekretariat").ShowSignupInHeader);
            await vm.UpdateActivityTaskStatus.Execute(new Tuple<int, int, int, int, int, string, int?>(3102, 3002, 1, Person, User, "Tager eftermiddagen", null));
            var row = vm.ActivityTasks[1].Single();
            Assert.Equal(((int?)Person, (int?)1, "Tager eftermiddagen", true), (row.PersonId, row.StatusId, row.Comment, row.PersonCanChangeStatus));

            await vm.UpdateActivityStatus.Execute(Tuple.Create(3002, 2, Person, User, staevne.ActivityPersonId));
            Assert.True(vm.Activities[0][0].PersonIsUnRegistered);
        }

        [Fact]
        public async Task ClubTasks_GroupedByCategory_SignUp_FullTaskRefuses()
        {
            var vm = new JALLALIXActivityViewModel();
            Assert.Equal(2, await vm.GetClubTasks.Execute(false));
            Assert.Equal(new[] { "Hjemmekampe", "Klubhuset" }, vm.CategorySections);
            await vm.UpdateClubTasks.Execute(Tuple.Create(4001, 1, 0, Person, User));
            var task = vm.ClubTasksActivities[0].Single(t => t.Id == 4001);
            Assert.Equal((true, 2), (task.PersonIsSignedUp, task.SignUpCount));
            Assert.Contains(task.Persons, p => p.FullName == "Peter Lauridsen");
            await vm.UpdateClubTasks.Execute(Tuple.Create(4002, 1, 0, Person, User));
            Assert.False(vm.ClubTasksActivities[0].Single(t => t.Id == 4002).PersonIsSignedUp);
        }

        [Fact]
        public async Task Videos_ByCategoryThemeAndFavourite()
        {
            var planner = new PlannerViewModel("", "2");
            planner.LoadServiceData(true);
            await planner.WhenAnyValue(x => x.Categories).Where(c => c != null).FirstAsync().Timeout(TimeSpan.FromSeconds(15));
            Assert.Equal(new[] { "Finter en mod en", "Kontra i tre bølger" }, planner.Videos.Select(v => v.Name));

            var vm = new TrainingViewModel { personId = Person, userId = User.ToString() };
            Assert.True(await vm.GetCategoriesAndThemes.Execute());
            vm.SelectedTheme = vm.VideoThemes.Single(t => t.Name == "Reaktion");
            await vm.VideoSearch.Execute("");
            Assert.Equal(new[] { "5005", "5006" }, vm.Videos.Select(v => v.Id));

            Assert.True(await vm.AddVideoPerson.Execute("5006"));
            vm.SelectedTheme = null;
            vm.ShowFavorite = true;
            await vm.VideoSearch.Execute("");
            Assert.Equal("5006", Assert.Single(vm.Videos).Id);
        }

        [Fact]
        public async Task Trainings_CreateEditShareDelete()
        {
            var mine = new MyTrainingViewModel { UserId = User.ToString() };
            Assert.True(await mine.CreateTrainingByUserId.Execute(Tuple.Create("Min kontratræning", "Hurtige omstillinger",
                new List<Video> { new Video { Id = "5002" }, new Video { Id = "5003" } })));
            string id = mine.UpdateSharingResult.Value.ToString();
            Assert.True(await mine.UpdateTrainingByUserId.Execute(Tuple.Create("Min kontratræning", "Kun finter", id,
                new List<Video> { new Video { Id = "5003" } }, new List<Video> { new Video { Id = "5002" }, new Video { Id = "5003" } })));

            var vm = new TrainingViewModel { personId = Person, userId = User.ToString(), ShowPrivate = true };
            await vm.TrainingSearch.Execute("");
            var training = Assert.Single(vm.TrainingList);
            Assert.Equal((id, true, "5003", "Angreb"), (training.Id, training.IsMine, Assert.Single(training.Videos).Id, Assert.Single(training.Categories).Name));

            await vm.GetPersonsForShare.Execute(Tuple.Create("101", "poulsen", "0"));
            Assert.True(await vm.AddTrainingShare.Execute(Tuple.Create(int.Parse(id), vm.PersonsForShare)));
            await vm.GetTrainingShares.Execute(int.Parse(id));
            Assert.Equal("Mads Poulsen", Assert.Single(vm.TrainingShares).FullName);
            var mads = new TrainingViewModel { personId = 721 };
            await mads.TrainingSearch.Execute("kontra");
            Assert.Contains(mads.TrainingList, t => t.Id == id && !t.IsMine);

            Assert.True(await vm.DeleteTrainingPerson.Execute(training));
            Assert.False(await mads.GetTraningById.Execute(int.Parse(id)));
        }

        [Fact]
        public async Task PlannerTeams_CreateEditAndPutATrainingOnIt()
        {
            var vm = new PlannerTeamViewModel();
            Assert.True(await vm.SaveTeam.Execute(new PlannerTeam { Name = "Herre U19 hold 2", DivisionId = 2, SquadId = 2 }));
            Assert.False(await vm.SaveTeam.Execute(new PlannerTeam { Name = " " }));
            await vm.GetTeamsByUser.Execute(User);
            var team = Assert.Single(vm.MyTeams);
            Assert.Equal(("Ungdom", "Herre U19"), (team.DivisionName, team.SquadName));
            team.Name = "Herre U19 B";
            Assert.True(await vm.SaveTeam.Execute(team));

            var training = new TrainingViewModel { userId = User.ToString() };
            Assert.True(await training.AddTeamTraining.Execute(new PlannerTeamTraining
            {
                TeamId = team.Id.ToString(), Training = new PlannerTraining { Id = "6001" }, Date = new DateTime(2027, 1, 12), FromTime = "17:00", ToTime = "18:30"
            }));
            // Another user's team takes no training.
            Assert.False(await training.AddTeamTraining.Execute(new PlannerTeamTraining { TeamId = "7001", Training = new PlannerTraining { Id = "6001" } }));
        }
    }
}
