// The replacement of the app's web service: courses (paying clubs, search, modules, instructors, payment requests, my courses, saved search settings), from courses.json.
using System.Globalization;
using System.Text.Json;
using System.Xml.Linq;

namespace AppService
{
    public class CourseData
    {
        public List<CategoryType> CategoryTypes = new();
        public List<Course> Courses = new();
        public List<PaymentRequest> PaymentRequests = new();
        public List<CourseSetting> Settings = new();
    }

    public class CategoryType { public string Id, Name; }
    public class CourseModule { public int Id; public string Name, TimeFrom, TimeTo; public DateTime? DateFrom, DateTo; public bool SignupOpen = true; public List<int> Instructors = new(); }

    public class Course
    {
        public int Id, CategoryTypeId, DistrictId, ClubId, VenueId;
        public string Number, Name, NoSignUpText = "", Comment = "";
        public DateTime? RegistrationDeadline;
        public bool HasSignUp, SignUpAll;
        public List<CourseModule> Modules = new();
        public DateTime? DateFrom => Modules.Min(m => m.DateFrom);
        public DateTime? DateTo => Modules.Max(m => m.DateTo ?? m.DateFrom);
        public bool SignUpOpen => HasSignUp && (RegistrationDeadline == null || RegistrationDeadline.Value.Date >= DateTime.Today);
    }

    public class PaymentRequest { public int Id, User, Person, Club; public List<int> ModuleIds = new(); public DateTime Created; }
    public class SettingItem { public int Id, ItemId; }
    public class CourseSetting { public int Id, User; public bool ShowRefereeCourses, ShowCoachCourse; public List<SettingItem> Divisions = new(), CategoryTypes = new(), Districts = new(); }

    public static class CourseHandlers
    {
        static CourseData C;

        public static void Register(Service s)
        {
            C = LoadJson<CourseData>("courses.json");
            // The clubs that may pay for the user: the user's own club and the clubs the user's person is a member of.
            s.Add("GetClubsByUser", c =>
            {
                var u = AccountHandlers.UserById(c.IntArg(0));
                return c.Data.Clubs.Where(x => u != null && (x.Id == u.ClubId || ActivityHandlers.IsMember(c.Data, x.Id, u.PersonId)))
                    .OrderBy(x => x.Name).Select(x => new { ID = x.Id.ToString(), x.Name }).ToList();
            });
            s.Add("GetCategoryTypes", c => C.CategoryTypes.Select(t => new { t.Id, t.Name }));
            s.Add("GetCourseSearch", Search);
            s.Add("GetModulesByCourse", c => C.Courses.Where(x => x.Id == c.IntArg(0)).SelectMany(x => x.Modules.Select(m => ModuleDto(x, m, c.IntArg(1)))).ToList());
            s.Add("GetInstructorsByCourse", c => C.Courses.Where(x => x.Id == c.IntArg(0)).Select(x => Instructors(c.Data, x)).FirstOrDefault() ?? new());
            s.Add("SaveUserCoursePaymentRequest", SavePaymentRequest);
            s.Add("GetMyCourses", c => C.Courses.Where(x => x.Modules.Any(m => Booked(c.IntArg(0), m.Id)))
                .OrderBy(x => x.DateFrom).Select(x => CourseDto(c.Data, x, c.IntArg(0), true)).ToList());
            s.Add("GetCourseUserSetting", c =>
            {
                var st = C.Settings.FirstOrDefault(x => x.User == c.IntArg(0) && x.User > 0);
                if (st == null) return "";
                return new
                {
                    st.Id, st.User, st.ShowRefereeCourses, st.ShowCoachCourse,
                    CourseUserDivisions = st.Divisions.Select(x => new { x.Id, DivisionId = x.ItemId, IsDeleted = false, DivisionName = c.Data.Divisions.FirstOrDefault(d => d.Id == x.ItemId.ToString())?.Name }).ToList(),
                    CourseUserCategoryTypes = st.CategoryTypes.Select(x => new { x.Id, CategoryTypeId = x.ItemId, IsDeleted = false, CategoryTypeName = C.CategoryTypes.FirstOrDefault(t => t.Id == x.ItemId.ToString())?.Name }).ToList(),
                    CourseUserDistricts = st.Districts.Select(x => new { x.Id, DistrictId = x.ItemId, IsDeleted = false, DistrictName = c.Data.District(x.ItemId).Name }).ToList()
                };
            });
            s.Add("SaveCourseUserSetting", SaveSetting);
        }

        internal static T LoadJson<T>(string file) => JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, file)),
            new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });

        /// <summary>The JSON DBReturn envelope.</summary>
        internal static object Dbr(int value, bool ok, string message) => new { Message = message, Value = value, IsSuccess = ok, Data = (string)null };

        internal static int Int(string s) => int.TryParse(s, out var v) ? v : 0;

        /// <summary>Numbers the app writes in the device culture ("55,6" in da-DK).</summary>
        internal static double Num(string s) => double.TryParse((s ?? "").Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : 0;

        static bool Booked(int user, int moduleId) => user > 0 && C.PaymentRequests.Any(r => r.User == user && r.ModuleIds.Contains(moduleId));

        /// <summary>Great-circle distance in km.</summary>
        internal static double Km(double lat1, double lon1, double lat2, double lon2)
        {
            double r(double d) => d * Math.PI / 180;
            double a = Math.Pow(Math.Sin(r(lat2 - lat1) / 2), 2) + Math.Cos(r(lat1)) * Math.Cos(r(lat2)) * Math.Pow(Math.Sin(r(lon2 - lon1) / 2), 2);
            return 6371 * 2 * Math.Asin(Math.Sqrt(a));
        }

        /// <summary>Courses by name (course or module), number, a period the course overlaps, a distance from a point, and the user's saved categories and
        /// districts (none saved: all); nearest first when a point is given.</summary>
        static object Search(Call c)
        {
            string name = c.Field("Name").Trim(), number = c.Field("Number").Trim();
            DateTime? from = Service.ParseDate(c.Field("DateFrom")), to = Service.ParseDate(c.Field("DateTo"));
            double lat = Num(c.Field("Latitude")), lon = Num(c.Field("Longitude")), km = Num(c.Field("Distance"));
            var st = C.Settings.FirstOrDefault(x => x.User == Int(c.Field("User")) && x.User > 0) ?? new CourseSetting();
            var hits = C.Courses.Where(x =>
                (name == "" || ClubHandlers.Has(x.Name, name) || x.Modules.Any(m => ClubHandlers.Has(m.Name, name)))
                && (number == "" || x.Number == number)
                && (from == null || (x.DateTo ?? x.DateFrom) >= from.Value.Date)
                && (to == null || x.DateFrom <= to.Value)
                && (st.CategoryTypes.Count == 0 || st.CategoryTypes.Any(t => t.ItemId == x.CategoryTypeId))
                && (st.Districts.Count == 0 || st.Districts.Any(t => t.ItemId == x.DistrictId))
                && (km <= 0 || lat <= 0 || lon <= 0 || Distance(c.Data, x, lat, lon) <= km));
            hits = lat > 0 && lon > 0 ? hits.OrderBy(x => Distance(c.Data, x, lat, lon)) : hits.OrderBy(x => x.DateFrom);
            return hits.Select(x => CourseDto(c.Data, x, Int(c.Field("User")), false)).ToList();
        }

        static double Distance(DataSet d, Course x, double lat, double lon) { var v = d.Venue(x.VenueId); return Km(lat, lon, v.Latitude, v.Longitude); }

        static object ModuleDto(Course x, CourseModule m, int user) => new
        {
            m.Id, m.Name, m.DateFrom, m.DateTo, m.TimeFrom, m.TimeTo,
            IsSignedOpen = x.SignUpOpen && m.SignupOpen && !Booked(user, m.Id), IsUserSignedUp = Booked(user, m.Id)
        };

        /// <summary>A course row; in "my courses" only the booked modules are listed, with the state of the request.</summary>
        static object CourseDto(DataSet d, Course x, int user, bool mine)
        {
            var v = d.Venue(x.VenueId);
            var modules = x.Modules.Where(m => !mine || Booked(user, m.Id)).ToList();
            var request = C.PaymentRequests.LastOrDefault(r => r.User == user && user > 0 && r.ModuleIds.Intersect(x.Modules.Select(m => m.Id)).Any());
            return new
            {
                ModuleId = modules.FirstOrDefault()?.Id ?? 0, CourseId = x.Id, ModuleName = modules.FirstOrDefault()?.Name,
                Category = C.CategoryTypes.FirstOrDefault(t => t.Id == x.CategoryTypeId.ToString())?.Name, CourseNumber = x.Number, CourseName = x.Name,
                District = d.District(x.DistrictId).Name, Club = d.Club(x.ClubId)?.Name, x.DateFrom, x.DateTo, Stadium = v.Name, v.Address, v.LocalCity, v.Zip, v.City,
                Latitude = (double?)v.Latitude, Longitude = (double?)v.Longitude, x.RegistrationDeadline, IsSignedUp = request != null, x.SignUpAll,
                HasSignUp = x.SignUpOpen, NoSignUpText = x.SignUpOpen ? "" : x.NoSignUpText != "" ? x.NoSignUpText : "Tilmeldingsfristen er overskredet", x.Comment,
                SignupStatus = request == null ? "" : "Afventer betaling fra " + d.Club(request.Club)?.Name,
                Modules = modules.Select(m => ModuleDto(x, m, user)).ToList(), Instructors = Instructors(d, x)
            };
        }

        static List<object> Instructors(DataSet d, Course x) =>
            x.Modules.SelectMany(m => m.Instructors.Select(p => (object)new { ModuleName = m.Name, Name = d.Person(p).FullName })).ToList();

        /// <summary>Books the modules of one course for the user, paid by a club.</summary>
        static object SavePaymentRequest(Call c)
        {
            int user = Int(c.Field("User"));
            var ids = c.Body?.Element("Modules")?.Descendants("Id").Select(e => Int(e.Value)).ToList() ?? new();
            var club = c.Data.Club(Int(c.Field("Club")));
            var course = C.Courses.FirstOrDefault(x => ids.Count > 0 && ids.All(id => x.Modules.Any(m => m.Id == id)));
            if (user <= 0) return Dbr(0, false, "Du skal være logget ind");
            if (club == null) return Dbr(0, false, "Foreningen findes ikke");
            if (course == null) return Dbr(0, false, "Vælg et eller flere moduler fra samme kursus");
            if (!course.SignUpOpen) return Dbr(0, false, course.NoSignUpText != "" ? course.NoSignUpText : "Tilmeldingsfristen er overskredet");
            if (course.SignUpAll && course.Modules.Any(m => !ids.Contains(m.Id))) return Dbr(0, false, "Kurset skal tages med alle moduler");
            var taken = course.Modules.FirstOrDefault(m => ids.Contains(m.Id) && (Booked(user, m.Id) || !m.SignupOpen));
            if (taken != null) return Dbr(0, false, (Booked(user, taken.Id) ? "Du er allerede tilmeldt " : "Der er lukket for tilmelding til ") + taken.Name);
            var r = new PaymentRequest { Id = C.PaymentRequests.Select(x => x.Id).DefaultIfEmpty(8000).Max() + 1, User = user, Person = Int(c.Field("Person")), Club = club.Id, ModuleIds = ids.Distinct().ToList(), Created = DateTime.Now };
            C.PaymentRequests.Add(r);
            return Dbr(r.Id, true, $"Anmodningen om betaling er sendt til {club.Name}");
        }

        static object SaveSetting(Call c)
        {
            int id = Int(c.Field("Id")), user = Int(c.Field("User"));
            if (user <= 0) return Dbr(0, false, "Du skal være logget ind");
            var st = C.Settings.FirstOrDefault(x => id > 0 ? x.Id == id : x.User == user);
            if (st == null) C.Settings.Add(st = new CourseSetting { Id = C.Settings.Select(x => x.Id).DefaultIfEmpty(0).Max() + 1, User = user });
            st.ShowRefereeCourses = c.Field("ShowRefereeCourses") == "True";
            st.ShowCoachCourse = c.Field("ShowCoachCourse") == "True";
            Merge(st.Divisions, c.Body.Element("CourseUserDivisions"), "DivisionId");
            Merge(st.CategoryTypes, c.Body.Element("CourseUserCategoryTypes"), "CategoryTypeId");
            Merge(st.Districts, c.Body.Element("CourseUserDistricts"), "DistrictId");
            return Dbr(st.Id, true, "Dine indstillinger er gemt");
        }

        /// <summary>Entries flagged Deleted are removed; others are added once per item id.</summary>
        static void Merge(List<SettingItem> list, XElement sent, string idName)
        {
            foreach (var e in sent?.Elements() ?? Enumerable.Empty<XElement>())
            {
                int id = Int(e.Element("Id")?.Value), item = Int(e.Element(idName)?.Value);
                if (e.Element("Deleted")?.Value == "True") list.RemoveAll(x => id > 0 ? x.Id == id : x.ItemId == item);
                else if (!list.Any(x => x.ItemId == item))
                    list.Add(new SettingItem { Id = C.Settings.SelectMany(s => s.Divisions.Concat(s.CategoryTypes).Concat(s.Districts)).Select(x => x.Id).DefaultIfEmpty(0).Max() + 1, ItemId = item });
            }
        }
    }
}
