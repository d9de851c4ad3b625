// The replacement of the app's web service: the training planner (videos, categories and themes, favourites, own videos and trainings,
// sharing, planner teams and their trainings), from planner.json.
using System.Xml.Linq;

namespace AppService
{
    public class PlannerData
    {
        public List<VideoCategoryItem> Categories = new();
        public List<ThemeItem> Themes = new();
        public List<VideoItem> Videos = new();
        public List<TrainingItem> Trainings = new();
        public List<Favourite> VideoFavourites = new(), TrainingFavourites = new();
        public List<ShareItem> Shares = new();
        public List<PlannerTeamItem> Teams = new();
        public List<TeamTrainingItem> TeamTrainings = new();
    }

    public class VideoCategoryItem { public string Id, Name, Description, PieUrl, Teaser; }
    public class ThemeItem { public int Id; public string Name; }
    public class VideoFileItem { public string Id, Name, Description, Url; }

    /// <summary>A federation video (OwnerPersonId 0) or a person's own.</summary>
    public class VideoItem
    {
        public string Id, Name, Description = "", LinkYoutube, ThumbnailUrl;
        public int OwnerPersonId;
        public List<string> CategoryIds = new();
        public List<int> ThemeIds = new();
        public List<VideoFileItem> Files = new();
    }

    /// <summary>A federation training (OwnerUserId 0) or a user's own; its categories are those of its videos.</summary>
    public class TrainingItem { public string Id, Name, Description = "", Teaser = "", PieUrl = ""; public int OwnerUserId, OwnerPersonId; public List<string> VideoIds = new(); }
    public class Favourite { public int PersonId; public string ItemId; }
    public class ShareItem { public int Id, PersonId; public string TrainingId; }
    public class PlannerTeamItem { public int Id, UserId, DivisionId, SquadId; public string Name, ImageData; }
    public class TeamTrainingItem { public int Id, TeamId; public string TrainingId, FromTime, ToTime; public DateTime? Date; }

    public static class PlannerHandlers
    {
        static PlannerData P;

        public static void Register(Service s)
        {
            P = CourseHandlers.LoadJson<PlannerData>("planner.json");
            s.Add("GetVideosCategories", c => X.List("Category", P.Categories.Select(x => X.El("Category", ("Id", x.Id), ("Name", x.Name)))));
            // The video search screen sends name "0" for no name and category "-1" for all categories.
            s.Add("GetVideos", c => X.List("Video", FindVideos(0, c.Arg(0) == "0" ? "" : c.Arg(0), c.Arg(1) == "-1" ? "" : c.Arg(1), 0, false, false).Select(v => VideoEl(c, v))));
            s.Add("GetVideosThemes", c => P.Themes.Select(t => new { t.Id, t.Name }).ToList());
            s.Add("SearchVideos", c => FindVideos(PersonField(c), c.Field("Name"), c.Field("Category"), CourseHandlers.Int(c.Field("Theme")),
                c.Field("ShowFavorite") == "True", c.Field("ShowPrivate") == "True").Select(v => VideoDto(c, v)).ToList());
            s.Add("GetVideosByPerson", c => P.Videos.Where(v => v.OwnerPersonId == c.IntArg(0) && c.IntArg(0) > 0).Select(v => VideoDto(c, v)).ToList());
            s.Add("GetIsVideoAddedPerson", c => P.VideoFavourites.Any(f => f.ItemId == c.Arg(0) && f.PersonId == c.IntArg(1)));
            s.Add("InsertVideoPerson", c => AddFavourite(P.VideoFavourites, Video(c.Field("Video"), PersonField(c)) != null, c.Field("Video"), PersonField(c), "Videoen"));
            s.Add("DeleteVideoPerson", DeleteVideo);
            s.Add("InsertVideo", SaveVideo);

            s.Add("GetTrainingCategory", c =>
            {
                var cat = P.Categories.FirstOrDefault(x => x.Id == c.Arg(0));
                if (cat == null) return null;
                return new
                {
                    cat.Id, cat.Name, cat.Description, PieUrl = ReferenceHandlers.Expand(c, cat.PieUrl), cat.Teaser,
                    Trainings = Visible(c.IntArg(1)).Where(t => Categories(t).Any(x => x.Id == cat.Id)).Select(t => TrainingDto(c, t, c.IntArg(1))).ToList()
                };
            });
            s.Add("GetTrainingById", c => Visible(c.IntArg(1)).Where(t => t.Id == c.Arg(0)).Select(t => TrainingDto(c, t, c.IntArg(1))).FirstOrDefault());
            s.Add("GetIsTrainingAddedPerson", c => P.TrainingFavourites.Any(f => f.ItemId == c.Arg(0) && f.PersonId == c.IntArg(1)));
            s.Add("SearchTrainings", c =>
            {
                int person = PersonField(c);
                string name = c.Field("Name").Trim(), cat = c.Field("Category");
                return Visible(person).Where(t => (name == "" || ClubHandlers.Has(t.Name, name) || ClubHandlers.Has(t.Description, name))
                    && (cat == "" || cat == "0" || Categories(t).Any(x => x.Id == cat))
                    && (c.Field("ShowFavorite") != "True" || P.TrainingFavourites.Any(f => f.ItemId == t.Id && f.PersonId == person))
                    && (c.Field("ShowPrivate") != "True" || t.OwnerPersonId == person)).OrderBy(t => t.Name).Select(t => TrainingDto(c, t, person)).ToList();
            });
            s.Add("InsertTrainingPerson", c => AddFavourite(P.TrainingFavourites, Visible(PersonField(c)).Any(t => t.Id == c.Field("Training")), c.Field("Training"), PersonField(c), "Træningen"));
            s.Add("DeleteTrainingPerson", DeleteTraining);
            s.Add("InsertTraining", c => SaveTraining(c, null));
            s.Add("UpdateTraining", c =>
            {
                var t = P.Trainings.FirstOrDefault(x => x.Id == c.Field("Id"));
                return t == null || t.OwnerUserId != UserField(c) ? CourseHandlers.Dbr(0, false, "Du kan kun rette dine egne træninger") : SaveTraining(c, t);
            });

            s.Add("GetPersonsForShare", PersonsForShare);
            s.Add("GetTrainingShares", c => P.Shares.Where(x => x.TrainingId == c.Arg(0)).Select(x =>
            {
                var p = c.Data.Person(x.PersonId);
                return new { Id = x.Id.ToString(), PersonId = x.PersonId.ToString(), p.FirstName, p.MiddleName, p.LastName };
            }).ToList());
            s.Add("InsertTrainingShares", ShareTraining);
            s.Add("DeleteTrainingShare", c =>
            {
                var share = P.Shares.FirstOrDefault(x => x.Id == CourseHandlers.Int(c.Field("Id")));
                if (share == null || P.Trainings.FirstOrDefault(t => t.Id == share.TrainingId)?.OwnerUserId != UserField(c))
                    return CourseHandlers.Dbr(0, false, "Delingen findes ikke");
                P.Shares.Remove(share);
                return CourseHandlers.Dbr(share.Id, true, "Træningen er ikke længere delt med " + c.Data.Person(share.PersonId).FullName);
            });

            s.Add("GetPlannerTeamsByUser", c => P.Teams.Where(t => t.UserId == c.IntArg(0) && t.UserId > 0).OrderBy(t => t.Name).Select(t => new
            {
                t.Id, t.Name, t.DivisionId, DivisionName = c.Data.Divisions.FirstOrDefault(d => d.Id == t.DivisionId.ToString())?.Name, t.SquadId,
                SquadName = TeamCardHandlers.T.Squads.FirstOrDefault(x => x.Id == t.SquadId)?.Name, ImageId = string.IsNullOrEmpty(t.ImageData) ? 0 : t.Id, t.ImageData,
                ImageUrl = Picture(t) == null ? "" : $"{c.BaseUrl}/files/team-{t.Id}"
            }).ToList());
            s.Add("InsertPlannerTeam", c => SaveTeam(c, null));
            s.Add("UpdatePlannerTeam", c =>
            {
                var t = P.Teams.FirstOrDefault(x => x.Id == CourseHandlers.Int(c.Field("Id")));
                return t == null || t.UserId != UserField(c) ? CourseHandlers.Dbr(0, false, "Holdet findes ikke") : SaveTeam(c, t);
            });
            s.Add("InsertTeamTraining", AddTeamTraining);
            s.Add("GetTeamTrainings", c =>
            {
                var team = P.Teams.FirstOrDefault(x => x.Id == c.IntArg(0));
                return (from tt in P.TeamTrainings where tt.TeamId == team?.Id join t in P.Trainings on tt.TrainingId equals t.Id
                        orderby tt.Date ?? DateTime.MaxValue, tt.FromTime
                        select new { Id = tt.Id.ToString(), TeamId = tt.TeamId.ToString(), tt.Date, tt.FromTime, tt.ToTime, Training = TrainingDto(c, t, PersonOf(team.UserId)) }).ToList();
            });
        }

        /// <summary>The picture saved for a planner team (/files/team-ID), as the app sent it (Base64), or null.</summary>
        public static byte[] TeamPicture(string file) => Picture(P.Teams.FirstOrDefault(t => file == $"team-{t.Id}"));

        static byte[] Picture(PlannerTeamItem t)
        {
            try { return string.IsNullOrEmpty(t?.ImageData) ? null : Convert.FromBase64String(t.ImageData); }
            catch (FormatException) { return null; }
        }

        static int PersonField(Call c) => CourseHandlers.Int(c.Field("Person"));
        static int UserField(Call c) => CourseHandlers.Int(c.Field("User"));

        /// <summary>The person of a user account and back (accounts.json).</summary>
        static int PersonOf(int user) => AccountHandlers.UserById(user)?.PersonId ?? 0;
        static int UserOf(int person) => person > 0 ? AccountHandlers.UserOfPerson(person)?.UserId ?? 0 : 0;

        static string NextId(IEnumerable<string> ids, int start) => (ids.Select(CourseHandlers.Int).DefaultIfEmpty(start).Max() + 1).ToString();
        static List<string> Ids(Call c, string list) => c.Body?.Element(list)?.Descendants("Id").Select(e => e.Value.Trim()).Where(v => v != "").Distinct().ToList() ?? new();

        static VideoItem Video(string id, int person) => P.Videos.FirstOrDefault(v => v.Id == id && (v.OwnerPersonId == 0 || v.OwnerPersonId == person));

        /// <summary>Federation videos and the person's own, by name or description, category and theme; only favourites or only own ones when asked.</summary>
        static IEnumerable<VideoItem> FindVideos(int person, string name, string category, int theme, bool favourites, bool own)
        {
            name = (name ?? "").Trim();
            return P.Videos.Where(v => (v.OwnerPersonId == 0 || v.OwnerPersonId == person)
                && (name == "" || ClubHandlers.Has(v.Name, name) || ClubHandlers.Has(v.Description, name))
                && (string.IsNullOrEmpty(category) || category == "0" || v.CategoryIds.Contains(category))
                && (theme == 0 || v.ThemeIds.Contains(theme))
                && (!favourites || P.VideoFavourites.Any(f => f.ItemId == v.Id && f.PersonId == person))
                && (!own || v.OwnerPersonId == person && person > 0)).OrderBy(v => v.Name).ToList();
        }

        /// <summary>The YouTube embed link of a video link (its id after "v=" or the last "/"), with more after it; "" without an id.</summary>
        static string Embedded(string link, string more = "")
        {
            link ??= "";
            int i = link.IndexOf("v=", StringComparison.Ordinal);
            string id = (i >= 0 ? link.Substring(i + 2) : link.Substring(link.LastIndexOf('/') + 1)).Split('&', '?')[0];
            return id == "" ? "" : "https://www.youtube.com/embed/" + id + more;
        }

        static List<VideoCategoryItem> CategoriesOf(VideoItem v) => P.Categories.Where(x => v.CategoryIds.Contains(x.Id)).ToList();

        static XElement VideoEl(Call c, VideoItem v) => X.El("Video", ("Id", v.Id), ("Name", v.Name), ("Description", v.Description), ("LinkYoutube", v.LinkYoutube),
            ("LinkJALLALIX", ""), ("EmbeddedLink", Embedded(v.LinkYoutube)), ("EmbeddedLinkSmall", Embedded(v.LinkYoutube, "?controls=0")), ("ThumbnailUrl", ReferenceHandlers.Expand(c, v.ThumbnailUrl)),
            ("ThumbnailUrlMedium", ReferenceHandlers.Expand(c, v.ThumbnailUrl)),
            X.El("Categories", CategoriesOf(v).Select(x => X.El("Category", ("Id", x.Id), ("Name", x.Name)))),
            X.El("Files", v.Files.Select(f => X.El("File", ("Id", f.Id), ("Name", f.Name), ("Description", f.Description), ("Url", ReferenceHandlers.Expand(c, f.Url))))));

        static object VideoDto(Call c, VideoItem v)
        {
            var themes = P.Themes.Where(t => v.ThemeIds.Contains(t.Id)).ToList();
            return new
            {
                v.Id, v.Name, v.Description, v.LinkYoutube, LinkJALLALIX = "",
                EmbeddedLink = Embedded(v.LinkYoutube), EmbeddedLinkSmall = Embedded(v.LinkYoutube, "?controls=0"),
                ThumbnailUrl = ReferenceHandlers.Expand(c, v.ThumbnailUrl), ThumbnailUrlMedium = ReferenceHandlers.Expand(c, v.ThumbnailUrl),
                IsJallalix = v.OwnerPersonId == 0, Theme = string.Join(", ", themes.Select(t => t.Name)),
                Themes = themes.Select(t => new { t.Id, t.Name }).ToList(), Categories = CategoriesOf(v).Select(x => new { ID = x.Id, x.Name }).ToList(),
                Files = v.Files.Select(f => new { ID = f.Id, f.Name, f.Description, Url = ReferenceHandlers.Expand(c, f.Url) }).ToList()
            };
        }

        static object AddFavourite(List<Favourite> list, bool exists, string id, int person, string what)
        {
            if (!exists || person <= 0) return CourseHandlers.Dbr(0, false, what + " findes ikke");
            if (!list.Any(f => f.ItemId == id && f.PersonId == person)) list.Add(new Favourite { ItemId = id, PersonId = person });
            return CourseHandlers.Dbr(CourseHandlers.Int(id), true, what + " er tilføjet dine favoritter");
        }

        /// <summary>The person's own video is deleted (and taken off trainings); any other is taken off the favourites.</summary>
        static object DeleteVideo(Call c)
        {
            int person = PersonField(c);
            string id = c.Field("Video");
            var own = P.Videos.FirstOrDefault(v => v.Id == id && v.OwnerPersonId == person && person > 0);
            if (own != null)
            {
                P.Videos.Remove(own);
                P.VideoFavourites.RemoveAll(f => f.ItemId == id);
                foreach (var t in P.Trainings) t.VideoIds.Remove(id);
                return CourseHandlers.Dbr(CourseHandlers.Int(id), true, own.Name + " er slettet");
            }
            return P.VideoFavourites.RemoveAll(f => f.ItemId == id && f.PersonId == person) > 0
                ? CourseHandlers.Dbr(CourseHandlers.Int(id), true, "Videoen er fjernet fra dine favoritter")
                : CourseHandlers.Dbr(0, false, "Videoen er ikke blandt dine favoritter");
        }

        /// <summary>Creates (Id 0) or edits the person's own YouTube video.</summary>
        static object SaveVideo(Call c)
        {
            int person = PersonField(c);
            string id = c.Field("Id"), name = c.Field("Name").Trim(), link = c.Field("LinkYoutube").Trim();
            if (person <= 0) return CourseHandlers.Dbr(0, false, "Du skal være logget ind");
            if (name == "" || Embedded(link) == "") return CourseHandlers.Dbr(0, false, "Videoen skal have et navn og et YouTube-link");
            var v = P.Videos.FirstOrDefault(x => x.Id == id && id != "0" && id != "");
            if (v != null && v.OwnerPersonId != person) return CourseHandlers.Dbr(0, false, "Du kan kun rette dine egne videoer");
            if (v == null) P.Videos.Add(v = new VideoItem { Id = NextId(P.Videos.Select(x => x.Id), 5000), OwnerPersonId = person });
            v.Name = name;
            v.Description = c.Field("Description");
            v.LinkYoutube = link;
            v.ThumbnailUrl = $"~/files/video-{v.Id}.jpg";
            v.CategoryIds = Ids(c, "Categories").Where(x => P.Categories.Any(k => k.Id == x)).ToList();
            v.ThemeIds = Ids(c, "Themes").Select(CourseHandlers.Int).Where(x => P.Themes.Any(t => t.Id == x)).ToList();
            return CourseHandlers.Dbr(CourseHandlers.Int(v.Id), true, v.Name + " er gemt");
        }

        /// <summary>Federation trainings, the person's own and those shared with them.</summary>
        static IEnumerable<TrainingItem> Visible(int person) =>
            P.Trainings.Where(t => t.OwnerUserId == 0 || person > 0 && (t.OwnerPersonId == person || P.Shares.Any(x => x.TrainingId == t.Id && x.PersonId == person)));

        static List<VideoCategoryItem> Categories(TrainingItem t) =>
            P.Categories.Where(k => t.VideoIds.Any(id => P.Videos.Any(v => v.Id == id && v.CategoryIds.Contains(k.Id)))).ToList();

        static object TrainingDto(Call c, TrainingItem t, int person)
        {
            int user = UserOf(person);
            return new
            {
                t.Id, t.Name, t.Description, CanBeDeleted = t.OwnerUserId != 0 && t.OwnerPersonId == person,
                Categories = Categories(t).Select(x => new { ID = x.Id, x.Name }).ToList(), IsJallalix = t.OwnerUserId == 0, IsMine = t.OwnerUserId != 0 && t.OwnerPersonId == person,
                PieUrl = ReferenceHandlers.Expand(c, t.PieUrl), t.Teaser,
                Videos = t.VideoIds.Select(id => P.Videos.FirstOrDefault(v => v.Id == id)).Where(v => v != null).Select(v => VideoDto(c, v)).ToList(),
                CanBeAddedToTeam = user > 0 && P.Teams.Any(x => x.UserId == user)
            };
        }

        /// <summary>The person's own training is deleted with its shares; a federation training is taken off the favourites.</summary>
        static object DeleteTraining(Call c)
        {
            int person = PersonField(c);
            string id = c.Field("Training");
            var own = P.Trainings.FirstOrDefault(t => t.Id == id && t.OwnerUserId != 0 && t.OwnerPersonId == person && person > 0);
            if (own != null)
            {
                P.Trainings.Remove(own);
                P.Shares.RemoveAll(x => x.TrainingId == id);
                P.TrainingFavourites.RemoveAll(f => f.ItemId == id);
                P.TeamTrainings.RemoveAll(x => x.TrainingId == id);
                return CourseHandlers.Dbr(CourseHandlers.Int(id), true, own.Name + " er slettet");
            }
            return P.TrainingFavourites.RemoveAll(f => f.ItemId == id && f.PersonId == person) > 0
                ? CourseHandlers.Dbr(CourseHandlers.Int(id), true, "Træningen er fjernet fra dine favoritter")
                : CourseHandlers.Dbr(0, false, "Træningen er ikke blandt dine favoritter");
        }

        /// <summary>Creates or edits the user's own training from the videos the user may see.</summary>
        static object SaveTraining(Call c, TrainingItem t)
        {
            int user = UserField(c), person = PersonOf(user);
            string name = c.Field("Name").Trim();
            if (person <= 0) return CourseHandlers.Dbr(0, false, "Du skal være logget ind");
            if (name == "") return CourseHandlers.Dbr(0, false, "Træningen skal have et navn");
            var removed = Ids(c, "RemovedVideos");
            var videos = (t?.VideoIds ?? new()).Concat(Ids(c, "Videos")).Distinct().Where(id => !removed.Contains(id)).ToList();
            var unknown = videos.FirstOrDefault(id => Video(id, person) == null);
            if (unknown != null) return CourseHandlers.Dbr(0, false, $"Videoen {unknown} findes ikke");
            if (t == null) P.Trainings.Add(t = new TrainingItem { Id = NextId(P.Trainings.Select(x => x.Id), 6000), OwnerUserId = user, OwnerPersonId = person });
            t.Name = name;
            t.Description = c.Field("Description");
            t.VideoIds = videos;
            return CourseHandlers.Dbr(CourseHandlers.Int(t.Id), true, t.Name + " er gemt");
        }

        /// <summary>Members of the club (and of the squad) by name, without the asking person.</summary>
        static object PersonsForShare(Call c)
        {
            int club = CourseHandlers.Int(c.Field("Club")), squad = CourseHandlers.Int(c.Field("Squad")), me = PersonField(c);
            string name = c.Field("Name").Trim();
            return c.Data.Persons.Where(p => p.Id != me && (club <= 0 || ActivityHandlers.IsMember(c.Data, club, p.Id))
                    && (squad <= 0 || TeamCardHandlers.T.Members.Any(m => m.PersonId == p.Id && m.SquadIds.Contains(squad)))
                    && (club > 0 || squad > 0 || name != "") && (name == "" || ClubHandlers.Has(p.FullName, name)))
                .OrderBy(p => p.FirstName).ThenBy(p => p.LastName).Select(p => new { p.Id, p.FirstName, p.MiddleName, p.LastName }).ToList();
        }

        static object ShareTraining(Call c)
        {
            var t = P.Trainings.FirstOrDefault(x => x.Id == c.Field("Training"));
            if (t == null || t.OwnerUserId == 0 || t.OwnerUserId != UserField(c)) return CourseHandlers.Dbr(0, false, "Du kan kun dele dine egne træninger");
            var persons = Ids(c, "Persons").Select(CourseHandlers.Int).Where(id => id != t.OwnerPersonId && c.Data.Persons.Any(p => p.Id == id)
                && !P.Shares.Any(x => x.TrainingId == t.Id && x.PersonId == id)).ToList();
            foreach (var id in persons) P.Shares.Add(new ShareItem { Id = P.Shares.Select(x => x.Id).DefaultIfEmpty(0).Max() + 1, TrainingId = t.Id, PersonId = id });
            return CourseHandlers.Dbr(persons.Count, persons.Count > 0, persons.Count > 0 ? $"{t.Name} er delt med {persons.Count} personer" : "Træningen er allerede delt med de valgte");
        }

        static object SaveTeam(Call c, PlannerTeamItem t)
        {
            int user = UserField(c);
            string name = c.Field("Name").Trim();
            if (user <= 0) return CourseHandlers.Dbr(0, false, "Du skal være logget ind");
            if (name == "") return CourseHandlers.Dbr(0, false, "Holdet skal have et navn");
            if (t == null) P.Teams.Add(t = new PlannerTeamItem { Id = P.Teams.Select(x => x.Id).DefaultIfEmpty(7000).Max() + 1, UserId = user });
            t.Name = name;
            t.DivisionId = CourseHandlers.Int(c.Field("Division"));
            t.SquadId = CourseHandlers.Int(c.Field("Squad"));
            if (c.Field("ImageData") is not ("" or "0")) t.ImageData = c.Field("ImageData");
            return CourseHandlers.Dbr(t.Id, true, t.Name + " er gemt");
        }

        /// <summary>Puts a training the user may see on one of the user's teams, on a date or undated.</summary>
        static object AddTeamTraining(Call c)
        {
            int user = UserField(c);
            var team = P.Teams.FirstOrDefault(x => x.Id == CourseHandlers.Int(c.Field("Team")) && x.UserId == user && user > 0);
            var training = Visible(PersonOf(user)).FirstOrDefault(x => x.Id == c.Field("Training"));
            if (team == null) return CourseHandlers.Dbr(0, false, "Holdet findes ikke");
            if (training == null) return CourseHandlers.Dbr(0, false, "Træningen findes ikke");
            var tt = new TeamTrainingItem
            {
                Id = P.TeamTrainings.Select(x => x.Id).DefaultIfEmpty(0).Max() + 1, TeamId = team.Id, TrainingId = training.Id,
                Date = Service.ParseDate(c.Field("Date")), FromTime = c.Field("FromTime"), ToTime = c.Field("ToTime")
            };
            P.TeamTrainings.Add(tt);
            return CourseHandlers.Dbr(tt.Id, true, $"{training.Name} er sat på {team.Name}");
        }
    }
}
