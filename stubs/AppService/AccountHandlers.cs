// The replacement of the app's web service: user accounts, login (also by Facebook and app link), devices, contact persons,
// identity cards, håndboldpas, posts and surveys, answered from accounts.json; changes live in memory for the run.
using System.Text;
using System.Text.Json;
using System.Xml.Linq;

namespace AppService
{
    public class AccountData
    {
        public List<Person> Persons = new();
        public List<UserType> UserTypes = new();
        public List<User> Users = new();
        public List<ContactLink> ContactPersons = new();
        public List<Survey> Surveys = new();
        public List<SurveyInvitation> SurveyInvitations = new();
        public List<SurveyReply> SurveyAnswers = new();
        public List<Post> Posts = new();
        public List<IdentityCard> IdentityCards = new();
        public List<Passport> Passports = new();
        public List<Period> BordingSchoolPeriods = new();
        public List<Device> Devices = new();
    }

    public class UserType { public int Id; public string Name; }

    public class User
    {
        public int UserId, PersonId, EmailId, AddressId, CountryId, MunicipalId, RegionId, ClubId, ClubMemberId, BordingSchoolId, UserStudentId, ProfileImageId;
        public string Username, Password, Gender = "", Email, Facebook = "", Street, HouseNumber, HouseLetter, Floor, Side, Zip, City, ProfileImageUrl, AppLinkToken;
        public DateTime Birthday;
        public DateTime? PeriodStart, PeriodEnd;
        public bool AllowContactFromFederation, AllowContactFromJALLALIXPartners;
        public List<int> UserTypeIds = new();
        public byte[] ProfileImage;
    }

    public class ContactLink { public int Id, ContactPersonId, PersonId; }
    public class Answer { public int Id; public string Text; }
    public class Question { public int Id, QuestionType; public string Text; public List<Answer> Answers = new(); }
    public class Survey { public int Id; public string Name; public List<Question> Questions = new(); }
    public class SurveyInvitation { public int Id, SurveyId, PersonId; }
    public class SurveyReply { public int SurveyId, InvitationId, PersonId, QuestionId, AnswerId; public string Text; }

    public class Post
    {
        public int Id, SurveyId;
        public List<int> PersonIds = new(), ReadBy = new();
        public string Subject, From, ToClub, PostType, Text, FormattedText;
        public DateTime CreationDate;
    }

    public class IdentityCard
    {
        public int Id, PersonId, DistrictId;
        public string Name, Description, Color, BackgroundImageUrl;
        public bool IsVip, CompanionAllowed;
        public double? Number;
    }

    public class Passport { public int PersonId; public string Code; }
    public class Period { public int Id; public DateTime StartDate, EndDate; public string Text; }
    public class Device { public int Id, Platform, UserId; public string Token; public DateTime Inserted; public bool HasPostNotifications = true; public List<int> TeamPoolRows = new(); }

    public static class AccountHandlers
    {
        internal static AccountData A;
        const string WrongLogin = "Forkert brugernavn eller adgangskode";

        public static void Register(Service s)
        {
            A = CourseHandlers.LoadJson<AccountData>("accounts.json");
            s.Data.Persons.AddRange(A.Persons);

            // Login and user account
            s.Add("V2/GetUser", c => Login(c, FromBase64Url(c.Field("username")), FromBase64Url(c.Field("password")), c.Field("deviceId")));
            s.Add("GetUserByFaceBook", c =>
            {
                var u = A.Users.FirstOrDefault(x => x.Facebook != "" && x.Facebook == c.Arg(0));
                if (u == null) return Refused(c, "User", "Der er ingen bruger knyttet til Facebook-kontoen");
                Attach(c.Arg(1), u.UserId);
                return UserEl(c, "User", u);
            });
            s.Add("GetUserEncoded", c =>
            {
                var u = A.Users.FirstOrDefault(x => !string.IsNullOrEmpty(x.AppLinkToken) && x.AppLinkToken == c.Field("EncodedText"));
                if (u == null) return DBReturn(-1, false, "Linket er ugyldigt eller udløbet", Refused(c, "Data", "Linket er ugyldigt eller udløbet"));
                Attach(c.Field("Device"), u.UserId);
                return DBReturn(u.UserId, true, "", UserEl(c, "Data", u));
            });
            s.Add("UserLogout", c =>
            {
                var u = UserById(c.IntArg(1));
                foreach (var d in A.Devices.Where(d => d.Id == c.IntArg(0) && d.UserId == c.IntArg(1))) d.UserId = 0;
                return u == null ? DBReturn(0, false, "Brugeren findes ikke") : DBReturn(u.UserId, true, "Du er logget ud");
            });
            s.Add("GetExistsUser", c =>
            {
                var u = UserById(c.IntArg(0));
                return c.Json ? new { Message = u == null ? "Brugeren findes ikke" : "", Value = u?.UserId ?? 0, IsSuccess = u != null }
                    : DBReturn(u?.UserId ?? 0, u != null, u == null ? "Brugeren findes ikke" : "");
            });
            s.Add("CreateUser", SaveUser);
            s.Add("SendLostPasswordMail", c =>
            {
                string key = c.Field("Data").Trim();
                var u = A.Users.FirstOrDefault(x => key != "" && (Same(x.Username, key) || Same(x.Email, key)));
                return u == null || string.IsNullOrEmpty(u.Email)
                    ? new { Message = "Der findes ingen bruger med det brugernavn eller den e-mail", Value = 0, IsSuccess = false }
                    : new { Message = "Der er sendt en e-mail med din adgangskode til " + u.Email, Value = u.UserId, IsSuccess = true };
            });
            s.Add("GetUserTypeList", c => X.List("UserType", UserTypes(UserById(c.IntArg(0)))));
            s.Add("GetUserContent", c =>
            {
                var u = UserById(c.IntArg(0));
                string Link(string kind) => u == null ? "" : $"{c.BaseUrl}/ical/{kind}/{u.UserId}.ics";
                bool referee = u != null && c.Data.Referees.Any(r => r.PersonId == u.PersonId);
                return X.El("UserContent", ("RefereeCalendarURL", referee ? Link("dommer") : ""), ("MyTeamCalendarURL", Link("hold")), ("MyActivitiesCalendarURL", Link("aktiviteter")));
            });
            s.Add("GetBordingSchoolPeriods", c => X.List("Period", A.BordingSchoolPeriods.OrderBy(p => p.StartDate).Select(p =>
                X.El("Period", ("Id", p.Id), ("StartDate", p.StartDate), ("EndDate", p.EndDate), ("Text", p.Text)))));
            s.Add("CanChooseBordingSchoolPeriod", c =>
            {
                // A boarding school (efterskole) takes pupils who are 14 to 18 years old when a period starts.
                var born = Service.ParseDate(c.Arg(0));
                return new XElement("boolean", X.Text(born != null && A.BordingSchoolPeriods.Any(p => Age(born.Value, p.StartDate) is >= 14 and <= 18)));
            });

            // Devices and team notifications
            s.Add("UpdateDevice", c =>
            {
                var d = A.Devices.FirstOrDefault(x => x.Token == c.Arg(0));
                if (d == null) A.Devices.Add(d = new Device { Id = A.Devices.Select(x => x.Id).DefaultIfEmpty(8800).Max() + 1, Token = c.Arg(0), Inserted = DateTime.Now });
                d.Platform = c.IntArg(1);
                d.UserId = c.IntArg(2);
                return X.El("DeviceReturn", ("ID", d.Id), ("Inserted", d.Inserted), ("HasPostNotifications", d.HasPostNotifications));
            });
            s.Add("UpdateHasPostNotifications", c =>
            {
                var d = A.Devices.FirstOrDefault(x => x.Id == c.IntArg(0));
                if (d != null) d.HasPostNotifications = bool.TryParse(c.Arg(1), out var b) && b;
                return DBReturn(d?.Id ?? 0, d != null, d == null ? "Enheden findes ikke" : "");
            });
            s.Add("CreateDeviceTeamNotification", c =>
            {
                int added = 0;
                foreach (var n in c.Body?.Elements("DeviceTeamNotification") ?? Enumerable.Empty<XElement>())
                {
                    var d = A.Devices.FirstOrDefault(x => x.Id.ToString() == n.Element("Device")?.Value);
                    if (d != null && int.TryParse(n.Element("TeamPoolRow")?.Value, out int team) && !d.TeamPoolRows.Contains(team)) { d.TeamPoolRows.Add(team); added++; }
                }
                return DBReturn(added, added > 0, added > 0 ? "" : "Ingen notifikationer oprettet");
            });
            s.Add("DeleteDeviceTeamNotification", c =>
            {
                var d = A.Devices.FirstOrDefault(x => x.Id == c.IntArg(0));
                int removed = d?.TeamPoolRows.Count ?? 0;
                d?.TeamPoolRows.Clear();
                return DBReturn(removed, d != null, d == null ? "Enheden findes ikke" : "");
            });

            // Contact persons: the persons (children) a user is contact person for
            s.Add("GetContactPerson", c => ContactList(c, c.IntArg(0)));
            s.Add("DeleteContactPerson", c =>
            {
                var u = UserById(int.TryParse(c.Field("User"), out var id) ? id : 0);
                if (u != null) A.ContactPersons.RemoveAll(k => k.Id.ToString() == c.Field("contactPersonId") && k.ContactPersonId == u.PersonId);
                return ContactList(c, u?.PersonId ?? 0);
            });
            s.Add("InsertContactPerson", c =>
            {
                var u = UserById(int.TryParse(c.Field("User"), out var id) ? id : 0);
                var child = A.Users.FirstOrDefault(x => Same(x.Username, c.Field("Username")) && x.Password == c.Field("Password"));
                if (u == null || child == null) return DBReturn(0, false, WrongLogin);
                if (child.PersonId == u.PersonId) return DBReturn(0, false, "Du kan ikke være kontaktperson for dig selv");
                var link = A.ContactPersons.FirstOrDefault(k => k.ContactPersonId == u.PersonId && k.PersonId == child.PersonId);
                if (link == null) A.ContactPersons.Add(link = new ContactLink { Id = A.ContactPersons.Select(k => k.Id).DefaultIfEmpty(7100).Max() + 1, ContactPersonId = u.PersonId, PersonId = child.PersonId });
                return DBReturn(link.Id, true, "Du er nu kontaktperson for " + c.Data.Person(child.PersonId).FullName);
            });

            // Identity cards and håndboldpas
            s.Add("GetIdentityCardList", c =>
            {
                var u = UserById(int.TryParse(c.Field("User"), out var id) ? id : 0);
                return A.IdentityCards.Where(k => u != null && k.PersonId == u.PersonId).Select(k => CardJson(c, k, u)).ToList();
            });
            s.Add("GetIdentityCard", c =>
            {
                var u = UserById(int.TryParse(c.Field("User"), out var id) ? id : 0);
                var card = A.IdentityCards.FirstOrDefault(k => u != null && k.Id.ToString() == c.Field("Id") && k.PersonId == u.PersonId);
                return card == null ? (object)"null" : CardJson(c, card, u);
            });
            s.Add("GetPassportUrl", c =>
            {
                var p = A.Passports.FirstOrDefault(x => x.PersonId == c.IntArg(0));
                return JsonSerializer.Serialize(p == null ? "" : $"{c.BaseUrl}/haandboldpas/{p.Code}");
            });

            // Posts and surveys
            s.Add("GetPosts", c =>
            {
                var u = UserById(c.IntArg(0));
                return X.List("Post", A.Posts.Where(p => u != null && p.PersonIds.Contains(u.PersonId)).OrderByDescending(p => p.CreationDate).Select(p =>
                {
                    bool read = p.ReadBy.Contains(u.PersonId);
                    var invitation = A.SurveyInvitations.FirstOrDefault(i => i.SurveyId == p.SurveyId && i.PersonId == u.PersonId);
                    return X.El("Post", ("Id", p.Id), ("Subject", p.Subject), ("From", p.From), ("CreationDate", p.CreationDate), ("Text", p.Text),
                        ("FormattedText", p.FormattedText ?? p.Text), ("Survey", p.SurveyId > 0 ? p.SurveyId.ToString() : ""), ("SurveyInvitation", invitation?.Id.ToString() ?? ""),
                        ("ToClub", p.ToClub), ("PostStatus", read ? "Læst" : "Ulæst"), ("PostStatusId", read ? 2 : 1), ("PostType", p.PostType));
                }));
            });
            s.Add("MarkPostAsRead", c =>
            {
                var u = UserById(c.IntArg(1));
                var post = A.Posts.FirstOrDefault(p => p.Id == c.IntArg(0) && u != null && p.PersonIds.Contains(u.PersonId));
                if (post != null && !post.ReadBy.Contains(u.PersonId)) post.ReadBy.Add(u.PersonId);
                return new XElement("int", post == null ? 0 : 1);
            });
            s.Add("GetSurvey", c =>
            {
                var sv = A.Surveys.FirstOrDefault(x => x.Id == c.IntArg(0));
                if (sv == null) return new XElement("Survey");
                return X.El("Survey", ("ID", sv.Id), ("Name", sv.Name), X.El("Questions", sv.Questions.Select(q => X.El("Question", ("ID", q.Id), ("Text", q.Text),
                    ("QuestionType", q.QuestionType), X.El("Answers", q.Answers.Select(a => X.El("Answer", ("Id", a.Id), ("Text", a.Text))))))));
            });
            s.Add("HasPersonAnsweredSurvey", c => new XElement("boolean", X.Text(A.SurveyAnswers.Any(a =>
                a.PersonId == c.IntArg(0) && a.SurveyId == c.IntArg(1) && (c.IntArg(2) == 0 || a.InvitationId == c.IntArg(2))))));
            s.Add("InsertSurveyAnswers", InsertSurveyAnswers);
        }

        internal static User UserById(int id) => A.Users.FirstOrDefault(u => u.UserId == id && id > 0);
        internal static User UserOfPerson(int personId) => A.Users.FirstOrDefault(u => u.PersonId == personId);
        static bool Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);
        static int Age(DateTime born, DateTime at) => at.Year - born.Year - (at.DayOfYear < born.DayOfYear ? 1 : 0);

        /// <summary>The app sends credentials and club names as Base64 of UTF8, URL-encoded (or URL-safe); text that doesn't decode is null and matches nothing.</summary>
        internal static string FromBase64Url(string s)
        {
            try
            {
                string b = Uri.UnescapeDataString(s).Replace('-', '+').Replace('_', '/');
                return Encoding.UTF8.GetString(Convert.FromBase64String(b.PadRight(b.Length + (4 - b.Length % 4) % 4, '=')));
            }
            catch (FormatException) { return null; }
        }

        public static XElement DBReturn(int value, bool ok, string message, params object[] more) =>
            X.El("DBReturn", new object[] { ("Value", value), ("IsSuccess", ok), ("Message", message) }.Concat(more).ToArray());

        static XElement Login(Call c, string username, string password, string deviceId)
        {
            var u = A.Users.FirstOrDefault(x => username != null && Same(x.Username, username));
            if (u == null || u.Password != password) return Refused(c, "User", WrongLogin);
            Attach(deviceId, u.UserId);
            return UserEl(c, "User", u);
        }

        /// <summary>The device the app registered (its id) now belongs to the user who logged in on it.</summary>
        static void Attach(string deviceId, int userId)
        {
            foreach (var d in A.Devices.Where(d => d.Id.ToString() == deviceId)) d.UserId = userId;
        }

        /// <summary>A refused login: a failing StatusCode with its message, and the required user elements left empty.</summary>
        static XElement Refused(Call c, string root, string message) => X.El(root, ("StatusCode", -1), ("StatusCodeMessage", message),
            ("Fornavn", ""), ("MellemNavn", ""), ("Efternavn", ""), ("Username", ""), ("Password", ""), ("Koen", ""), ("Facebook", ""));

        static IEnumerable<XElement> UserTypes(User u) => (u?.UserTypeIds ?? new()).Select(id => A.UserTypes.FirstOrDefault(t => t.Id == id))
            .Where(t => t != null).Select(t => X.El("UserType", ("ID", t.Id), ("Name", t.Name)));

        /// <summary>The user record as the app reads it (Danish element names), with the person's names and the address.</summary>
        static XElement UserEl(Call c, string root, User u)
        {
            var p = c.Data.Person(u.PersonId);
            var parts = new List<object> { ("StatusCode", 1), ("StatusCodeMessage", ""), ("UserId", u.UserId), ("PersonId", u.PersonId),
                ("Fornavn", p.FirstName), ("MellemNavn", p.MiddleName), ("Efternavn", p.LastName), ("Username", u.Username), ("Password", u.Password),
                ("Koen", u.Gender), ("Facebook", u.Facebook), ("Foedselsdag", u.Birthday),
                ("AllowContactFromFederation", u.AllowContactFromFederation), ("AllowContactFromJALLALIXPartners", u.AllowContactFromJALLALIXPartners),
                X.El("UserTypes", UserTypes(u)) };
            if (u.EmailId > 0) parts.AddRange(new object[] { ("EmailId", u.EmailId), ("Email", u.Email) });
            if (u.AddressId > 0)
            {
                string address = $"{u.Street} {u.HouseNumber}{u.HouseLetter}".Trim() + (string.IsNullOrEmpty(u.Floor) ? "" : $", {u.Floor}. {u.Side}".TrimEnd());
                parts.AddRange(new object[] { ("AdresseId", u.AddressId), ("Adresse", address), ("Postnr", u.Zip), ("By", u.City),
                    ("LandNavn", c.Data.Countries.FirstOrDefault(x => x.Id == u.CountryId)?.Name), ("LandId", u.CountryId), ("Vej", u.Street),
                    ("HusNummer", u.HouseNumber), ("HusBogstav", u.HouseLetter), ("Etage", u.Floor), ("Side", u.Side),
                    ("KommuneId", u.MunicipalId > 0 ? u.MunicipalId : (int?)null), ("RegionId", u.RegionId > 0 ? u.RegionId : (int?)null) });
            }
            if (!string.IsNullOrEmpty(u.ProfileImageUrl)) parts.AddRange(new object[] { ("ProfileImageUrl", ReferenceHandlers.Expand(c, u.ProfileImageUrl)), ("ProfileImageId", u.ProfileImageId) });
            if (u.ClubMemberId > 0) parts.AddRange(new object[] { ("ClubMemberId", u.ClubMemberId), ("ClubId", u.ClubId) });
            if (u.UserStudentId > 0) parts.AddRange(new object[] { ("UserStudentId", u.UserStudentId), ("BordingSchoolId", u.BordingSchoolId), ("PeriodStart", u.PeriodStart), ("PeriodEnd", u.PeriodEnd) });
            return X.El(root, parts.ToArray());
        }

        /// <summary>CreateUser creates a user (and its person) or, given User, saves it. Value is the user id and Data the person id; -2 carries a validation message. ClubId 0 (not given) keeps the stored club.</summary>
        static object SaveUser(Call c)
        {
            string F(string name) => c.Field(name).Trim();
            int I(string name) => int.TryParse(F(name), out var v) ? v : 0;
            DateTime? D(string name) => Service.ParseDate(F(name));
            var u = UserById(I("User"));
            if (I("User") > 0 && u == null) return DBReturn(-2, false, "Brugeren findes ikke");
            if (F("FirstName") == "" || F("LastName") == "") return DBReturn(-2, false, "Fornavn og efternavn skal udfyldes");
            if (F("Username") == "" || F("Password") == "") return DBReturn(-2, false, "Brugernavn og adgangskode skal udfyldes");
            if (A.Users.Any(x => x != u && Same(x.Username, F("Username")))) return DBReturn(-2, false, "Brugernavnet er allerede i brug");
            if (F("Email") != "" && !F("Email").Contains('@')) return DBReturn(-2, false, "E-mailadressen er ugyldig");

            if (u == null)
            {
                var person = c.Data.Persons.FirstOrDefault(x => x.Id == I("Person") && I("Person") > 0);
                if (person == null) c.Data.Persons.Add(person = new Person { Id = c.Data.Persons.Max(x => x.Id) + 1 });
                A.Users.Add(u = new User { UserId = A.Users.Max(x => x.UserId) + 1, PersonId = person.Id, UserTypeIds = { 1 } });
            }
            var p = c.Data.Person(u.PersonId);
            (p.FirstName, p.MiddleName, p.LastName, p.Email) = (F("FirstName"), F("MiddleName"), F("LastName"), F("Email"));
            p.BirthDate = u.Birthday = D("Birthday") ?? DateTime.MinValue;
            (u.Username, u.Password, u.Gender, u.Email) = (F("Username"), c.Field("Password"), F("Gender"), F("Email"));
            u.EmailId = u.Email == "" ? 0 : u.EmailId > 0 ? u.EmailId : A.Users.Max(x => x.EmailId) + 1;
            (u.Street, u.HouseNumber, u.HouseLetter, u.Floor, u.Side, u.Zip, u.City) = (F("Street"), F("HouseNumber"), F("HouseLetter"), F("Floor"), F("Side"), F("Zip"), F("City"));
            (u.CountryId, u.MunicipalId, u.RegionId) = (I("Country"), I("KommuneId"), I("RegionId"));
            u.AddressId = u.Street == "" && u.Zip == "" ? 0 : u.AddressId > 0 ? u.AddressId : A.Users.Max(x => x.AddressId) + 1;
            if (I("ClubId") > 0) u.ClubId = I("ClubId");
            u.ClubMemberId = u.ClubId == 0 ? 0 : u.ClubMemberId > 0 ? u.ClubMemberId : A.Users.Max(x => x.ClubMemberId) + 1;
            (u.BordingSchoolId, u.PeriodStart, u.PeriodEnd) = (I("BordingSchoolId"), D("BordingSchoolStart"), D("BordingSchoolEnd"));
            u.UserStudentId = u.BordingSchoolId == 0 ? 0 : u.UserStudentId > 0 ? u.UserStudentId : A.Users.Max(x => x.UserStudentId) + 1;
            var image = new byte[F("ProfileImageData").Length];
            if (F("ProfileImageData") == "-1") (u.ProfileImageUrl, u.ProfileImageId, u.ProfileImage) = (null, 0, null);
            else if (Convert.TryFromBase64String(F("ProfileImageData"), image, out int size) && size > 0) (u.ProfileImage, u.ProfileImageUrl, u.ProfileImageId) = (image[..size], $"~/files/user-{u.UserId}", u.UserId);
            u.AllowContactFromFederation = F("AllowContactFromFederation") == "True";
            u.AllowContactFromJALLALIXPartners = F("AllowContactFromJALLALIXPartners") == "True";
            return DBReturn(u.UserId, true, "Dine oplysninger er gemt", ("Data", u.PersonId));
        }

        static XElement ContactList(Call c, int contactPersonId) => X.List("ContactPerson", A.ContactPersons.Where(k => k.ContactPersonId == contactPersonId && contactPersonId > 0)
            .Select(k => (K: k, P: c.Data.Person(k.PersonId))).Select(x =>
                X.El("ContactPerson", ("Id", x.K.Id), ("PersonId", x.P.Id), ("FirstName", x.P.FirstName), ("MiddleName", x.P.MiddleName), ("LastName", x.P.LastName))));

        static object CardJson(Call c, IdentityCard k, User u) => new
        {
            k.Color, k.Description, Id = k.Id.ToString(), IsVip = k.IsVip.ToString(), k.CompanionAllowed, k.Name,
            PersonName = c.Data.Person(k.PersonId).FullName, ProfileImageUrl = ReferenceHandlers.Expand(c, u.ProfileImageUrl),
            DistrictShortName = c.Data.District(k.DistrictId).ShortName, BackgroundImageUrl = ReferenceHandlers.Expand(c, k.BackgroundImageUrl), k.Number
        };

        /// <summary>
        /// Stores a person's answers. The survey comes from the invitation, or else from the answers chosen; a choice names its
        /// question, a text answer gives the question's position. A new answer to a question replaces the person's earlier one.
        /// </summary>
        static XElement InsertSurveyAnswers(Call c)
        {
            var invitation = A.SurveyInvitations.FirstOrDefault(i => i.Id.ToString() == c.Field("SurveyInvitationId"));
            int stored = 0;
            foreach (var e in c.Body?.Elements("SurveyAnswer") ?? Enumerable.Empty<XElement>())
            {
                int.TryParse(e.Element("PersonId")?.Value, out int person);
                int.TryParse(e.Element("AnswerId")?.Value, out int answerId);
                int.TryParse(e.Element("QuestionId")?.Value, out int index);
                string text = e.Element("TextAnswer")?.Value;
                var survey = A.Surveys.FirstOrDefault(sv => invitation != null ? sv.Id == invitation.SurveyId : sv.Questions.Any(q => q.Answers.Any(a => a.Id == answerId)));
                var question = answerId > 0 ? survey?.Questions.FirstOrDefault(q => q.Answers.Any(a => a.Id == answerId))
                    : survey != null && index >= 0 && index < survey.Questions.Count ? survey.Questions[index] : null;
                if (person == 0 || question == null || (answerId == 0 && string.IsNullOrWhiteSpace(text)) || (invitation != null && invitation.PersonId != person)) continue;
                A.SurveyAnswers.RemoveAll(a => a.PersonId == person && a.QuestionId == question.Id);
                A.SurveyAnswers.Add(new SurveyReply { SurveyId = survey.Id, InvitationId = invitation?.Id ?? 0, PersonId = person, QuestionId = question.Id, AnswerId = answerId, Text = text });
                stored++;
            }
            return new XElement("int", stored);
        }
    }
}
