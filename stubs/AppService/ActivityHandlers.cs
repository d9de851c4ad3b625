// The replacement of the app's web service: the clubs' activities calendar with its tasks, and club tasks, from activities.json.
using System.Xml.Linq;

namespace AppService
{
    public class ActivityData
    {
        public List<ClubActivity> Activities = new();
        public List<ClubTask> ClubTasks = new();
    }

    /// <summary>A person's entry on an activity, a task or a club task; Status 1 (or 3) is signed up, 2 withdrawn.</summary>
    public class Signup { public int Id, PersonId, Status; public string Comment = ""; public DateTime? SignupTime; public bool SignedUp => Status == 1 || Status == 3; }
    public class ActivityTask { public int Id, TaskId; public string Name, Description; public List<Signup> Persons = new(); }
    public class ActivityFileItem { public int Id; public string Name, Url; }

    /// <summary>What a club's members sign up for: an activity or a club task.</summary>
    public abstract class SignupItem
    {
        public int Id, ClubId;
        public string Name;
        public List<Signup> Persons = new();
        public abstract bool Open { get; }
    }

    public class ClubActivity : SignupItem
    {
        public int VenueId, SignupType;
        public int? MaxParticipants;
        public DateTime StartTime, EndTime;
        public DateTime? SignupDeadline;
        public List<ActivityFileItem> Files = new();
        public List<ActivityTask> Tasks = new();
        public override bool Open => DateTime.Now < (SignupDeadline ?? StartTime);
    }

    public class ClubTask : SignupItem
    {
        public int PersonsWanted, ResponsiblePersonId;
        public string Category, HeaderColor, HoursText, ShortDescription;
        public DateTime? Deadline;
        public override bool Open => Deadline == null || DateTime.Now < Deadline;
    }

    public static class ActivityHandlers
    {
        static ActivityData A;

        public static void Register(Service s)
        {
            A = CourseHandlers.LoadJson<ActivityData>("activities.json");
            s.Add("GetActivities", c => Activities(c, c.IntArg(0), a => a.EndTime >= DateTime.Now));
            s.Add("GetActivitiesByPeriod", c =>
            {
                DateTime from = c.DateArg(3) ?? DateTime.MinValue, to = c.DateArg(4) ?? DateTime.MaxValue;
                return Activities(c, c.IntArg(0), a => a.EndTime >= from && a.StartTime <= to);
            });
            s.Add("GetActivityTasks", c => X.List("ActivityTaskPerson", A.Activities.Where(a => a.Id == c.IntArg(0))
                .SelectMany(a => a.Tasks.SelectMany(t => TaskRows(c.Data, a, t, c.IntArg(1))))));
            // Status 1 (or 3 for SignupType 3) signs up, 2 withdraws.
            s.Add("InsertActivityStatus", c =>
            {
                var a = A.Activities.FirstOrDefault(x => x.Id == CourseHandlers.Int(c.Field("Activity")));
                return SetStatus(c, a, "aktivitet", n => n is 1 or 3, a?.Persons.Count(e => e.SignedUp) >= a?.MaxParticipants, a?.Name + " er fuldt booket");
            });
            s.Add("InsertActivityTaskStatus", InsertTaskStatus);
            s.Add("GetClubTasks", c =>
            {
                int person = c.IntArg(0);
                return X.List("ClubTask", A.ClubTasks.Where(t => IsMember(c.Data, t.ClubId, person)).OrderBy(t => t.Category).ThenBy(t => t.Name)
                    .Select(t => ClubTaskEl(c.Data, t, person)));
            });
            s.Add("InsertClubTaskStatus", c =>
            {
                var t = A.ClubTasks.FirstOrDefault(x => x.Id == CourseHandlers.Int(c.Field("ClubTask")));
                return SetStatus(c, t, "opgave", n => n == 1, t?.Persons.Count(e => e.SignedUp) >= t?.PersonsWanted, "Der er nok tilmeldt " + t?.Name);
            });
        }

        static int Next(IEnumerable<Signup> all) => all.Select(x => x.Id).DefaultIfEmpty(0).Max() + 1;
        static IEnumerable<Signup> AllSignups() => A.Activities.SelectMany(a => a.Persons.Concat(a.Tasks.SelectMany(t => t.Persons))).Concat(A.ClubTasks.SelectMany(t => t.Persons));
        static string StatusName(int status) => status == 2 ? "Afmeldt" : "Tilmeldt";

        /// <summary>A person belongs to a club as a member, its contact, or a contact, player or official of one of its teams.</summary>
        internal static bool IsMember(DataSet d, int clubId, int personId) =>
            personId > 0 && (TeamCardHandlers.T.Members.Any(m => m.PersonId == personId && m.ClubId == clubId) || d.Club(clubId)?.Contacts.Any(k => k.PersonId == personId) == true || d.Teams.Any(t => t.ClubId == clubId &&
                (t.Contacts.Any(k => k.PersonId == personId) || t.Players.Any(p => p.PersonId == personId) || t.Officials.Any(o => o.PersonId == personId))));

        /// <summary>The activities of the person's clubs, by start time (the app groups them by month).</summary>
        static XElement Activities(Call c, int person, Func<ClubActivity, bool> when) =>
            X.List("Activity", A.Activities.Where(a => IsMember(c.Data, a.ClubId, person) && when(a)).OrderBy(a => a.StartTime).Select(a => ActivityEl(c, a, person)));

        static XElement PersonEl(DataSet d, string name, Signup e)
        {
            var p = d.Person(e.PersonId);
            return X.El(name, ("Id", e.Id), ("FirstName", p.FirstName), ("MiddleName", p.MiddleName), ("LastName", p.LastName),
                ("Status", e.Status), ("StatusName", StatusName(e.Status)), ("Comment", e.Comment));
        }

        static XElement ActivityEl(Call c, ClubActivity a, int person)
        {
            var v = c.Data.Venue(a.VenueId);
            var mine = a.Persons.FirstOrDefault(e => e.PersonId == person);
            return X.El("Activity", ("Id", a.Id), ("Name", a.Name), ("StartTime", a.StartTime), ("EndTime", a.EndTime),
                ("SignupCount", a.Persons.Count(e => e.SignedUp)), ("TaskCount", a.Tasks.Count), ("SignupType", a.SignupType),
                ("MaxParticipants", a.MaxParticipants), ("ActivityPersonId", mine?.Id), ("StadiumId", v.Id), ("StadiumName", v.Name),
                ("StadiumAddress", v.Address), ("StadiumNumber", v.Number), ("StadiumZip", v.Zip), ("StadiumCity", v.City), ("StadiumLocalCity", v.LocalCity),
                ("StadiumLatitude", v.Latitude), ("StadiumLongitude", v.Longitude),
                ("PersonSignedupText", mine?.SignedUp == true ? $"Du er tilmeldt ({mine.SignupTime:dd-MM-yyyy})" : "Tilmeld"),
                ("PersonUnRegisterText", mine?.Status == 2 ? "Du har meldt afbud" : "Meld afbud"), ("IsChangeStatusOpen", a.Open),
                ("PersonIsSignedup", mine?.SignedUp == true), ("PersonIsUnRegistered", mine?.Status == 2),
                X.El("Files", a.Files.Select(f => X.El("ActivityFile", ("ID", f.Id), ("ActvityID", a.Id), ("Name", f.Name), ("DownloadUrl", ReferenceHandlers.Expand(c, f.Url))))),
                X.El("Persons", a.Persons.Where(e => e.SignedUp).Select(e => PersonEl(c.Data, "ActivityPerson", e))));
        }

        /// <summary>One row per person on the task; a task nobody has taken gets one row without a person.</summary>
        static IEnumerable<XElement> TaskRows(DataSet d, ClubActivity a, ActivityTask t, int person)
        {
            XElement Row(Signup e) => X.El("ActivityTaskPerson", ("TaskId", t.TaskId), ("ActivityTaskId", t.Id), ("Name", t.Name), ("Description", t.Description),
                ("ActivityTaskPersonId", e?.Id ?? 0), ("PersonId", e?.PersonId), ("StatusId", e?.Status), ("FullName", e == null ? "" : d.Person(e.PersonId).FullName),
                ("Comment", e?.Comment ?? ""), ("SignupTime", e?.SignupTime), ("IsChangeStatusOpen", a.Open), ("PersonCanChangeStatus", e != null && e.PersonId == person),
                ("PersonIsSignedup", e?.SignedUp == true), ("PersonIsUnRegistered", e?.Status == 2));
            return t.Persons.Count == 0 ? new[] { Row(null) } : t.Persons.Select(Row);
        }

        /// <summary>Signs a member of the club (or, sent by their contact person, the member they act for) up or withdraws them while it is open; signsUp tells the statuses that sign up, full that there is no room.</summary>
        static XElement SetStatus(Call c, SignupItem x, string what, Func<int, bool> signsUp, bool full, string fullText)
        {
            int person = CourseHandlers.Int(c.Field("Person")), status = CourseHandlers.Int(c.Field("Status")), id = CourseHandlers.Int(c.Field("Id"));
            if (x != null && !IsMember(c.Data, x.ClubId, person))
                person = AccountHandlers.A.ContactPersons.Where(k => k.ContactPersonId == person).Select(k => k.PersonId).FirstOrDefault(p => IsMember(c.Data, x.ClubId, p), person);
            if (x == null || !IsMember(c.Data, x.ClubId, person)) return AccountHandlers.DBReturn(0, false, "Du kan ikke tilmelde dig denne " + what);
            if (!x.Open) return AccountHandlers.DBReturn(0, false, "Der er lukket for tilmelding til " + x.Name);
            var e = x.Persons.FirstOrDefault(p => id > 0 ? p.Id == id : p.PersonId == person);
            if (e != null && e.PersonId != person) return AccountHandlers.DBReturn(0, false, "Tilmeldingen tilhører en anden person");
            if (signsUp(status) && e?.SignedUp != true && full) return AccountHandlers.DBReturn(0, false, fullText);
            if (e == null) x.Persons.Add(e = new Signup { Id = Next(AllSignups()), PersonId = person });
            e.Status = status;
            e.SignupTime = DateTime.Now;
            return AccountHandlers.DBReturn(e.Id, true, (signsUp(status) ? "Du er tilmeldt " : "Du er afmeldt ") + x.Name);
        }

        static XElement InsertTaskStatus(Call c)
        {
            int taskId = CourseHandlers.Int(c.Field("ActivityTaskId")), person = CourseHandlers.Int(c.Field("Person")), id = CourseHandlers.Int(c.Field("Id"));
            var a = A.Activities.FirstOrDefault(x => x.Tasks.Any(t => t.Id == taskId));
            if (a == null) return AccountHandlers.DBReturn(0, false, "Opgaven findes ikke");
            var t = a.Tasks.First(x => x.Id == taskId);
            if (!a.Open) return AccountHandlers.DBReturn(0, false, "Der er lukket for ændringer til " + a.Name);
            if (!a.Persons.Any(x => x.PersonId == person && x.SignedUp)) return AccountHandlers.DBReturn(0, false, "Du skal være tilmeldt " + a.Name + " for at tage en opgave");
            var e = t.Persons.FirstOrDefault(x => id > 0 ? x.Id == id : x.PersonId == person);
            if (e != null && e.PersonId != person) return AccountHandlers.DBReturn(0, false, "Opgaven tilhører en anden person");
            if (e == null) t.Persons.Add(e = new Signup { Id = Next(AllSignups()), PersonId = person, SignupTime = DateTime.Now });
            e.Status = CourseHandlers.Int(c.Field("Status"));
            e.Comment = c.Field("Comment");
            return AccountHandlers.DBReturn(e.Id, true, e.SignedUp ? "Du har taget opgaven " + t.Name : "Du er afmeldt opgaven " + t.Name);
        }

        static XElement ClubTaskEl(DataSet d, ClubTask t, int person)
        {
            var mine = t.Persons.FirstOrDefault(e => e.PersonId == person);
            int count = t.Persons.Count(e => e.SignedUp), missing = Math.Max(0, t.PersonsWanted - count);
            return X.El("ClubTask", ("Id", t.Id), ("ClubId", t.ClubId), ("ClubTaskPersonId", mine?.Id ?? 0), ("SignUpCount", count), ("Name", t.Name),
                ("ClubName", d.Club(t.ClubId)?.Name), ("Category", t.Category), ("HeaderColor", t.HeaderColor), ("HoursText", t.HoursText),
                ("ShortDescription", t.ShortDescription), ("PersonsWantedText", missing > 0 ? $"Der mangler {missing} af {t.PersonsWanted}" : "Der er nok tilmeldt"),
                ("PersonSignUpText", mine?.SignedUp == true ? "Du er tilmeldt" : "Tilmeld"), ("PersonUnRegisterText", mine?.Status == 2 ? "Du er afmeldt" : "Afmeld"),
                ("IsChangeStatusOpen", t.Open), ("IsResponsible", t.ResponsiblePersonId == person), ("PersonIsSignedUp", mine?.SignedUp == true),
                ("PersonIsUnRegistered", mine?.Status == 2), X.El("Persons", t.Persons.Select(e => PersonEl(d, "ClubTaskPerson", e))));
        }
    }
}
