// The replacement of the app's web service: match programs (pool, team, venue, referee, favourite teams), match info and the referee card.
using System.Globalization;
using System.Xml.Linq;

namespace AppService
{
    public static class MatchHandlers
    {
        public static void Register(Service s)
        {
            s.Add("GetMatchProgram", c => Chosen(c, m => m.PoolId == c.IntArg(0)));
            s.Add("GetMatchProgramTeam", c => Chosen(c, m => m.HomeTeamId == c.IntArg(0) || m.AwayTeamId == c.IntArg(0)));
            s.Add("GetMatchProgramStadium", c => Chosen(c, m => m.VenueId == c.IntArg(0)));
            s.Add("GetMatchProgramReferee", c => Chosen(c, m => m.Referees.Any(r => r.PersonId == c.IntArg(0))));
            s.Add("GetFavoritsMatchProgram", c =>
            {
                var favs = c.Body?.Elements("FavoritTeam").Select(f => (Team: CourseHandlers.Int(f.Element("TeamId")?.Value), Pool: CourseHandlers.Int(f.Element("PoolId")?.Value))).ToList() ?? new();
                var date = c.Body?.Element("SearchDate");
                var range = Range(Service.ParseDate(date?.Element("StartDateTime")?.Value), Service.ParseDate(date?.Element("EndDateTime")?.Value));
                return List(c.Data, c.Data.Matches.Where(m => InRange(m, range) && favs.Any(f =>
                    f.Team > 0 ? m.HomeTeamId == f.Team || m.AwayTeamId == f.Team : f.Pool > 0 && m.PoolId == f.Pool)));
            });
            s.Add("GetMatch", c => c.Data.Match(c.IntArg(0)) is Match m ? MatchEl(c.Data, m, AccountHandlers.UserById(c.IntArg(1)) != null) : new XElement("Match"));
            s.Add("GetRefereeMatchInfo", c =>
            {
                var m = c.Data.Match(c.IntArg(0));
                var cp = c.Data.CarPoolings.FirstOrDefault(x => x.MatchId == c.IntArg(0) && x.PersonId == c.IntArg(1));
                return new
                {
                    CarPooling = cp == null ? null : new { cp.Id, cp.IsDiet, cp.IsCarPool, cp.Kilometer },
                    AllowDiet = m != null && m.Referees.Any(r => r.PersonId == c.IntArg(1)),
                    IsCarpoolingPossible = m != null && m.Referees.Count > 1 && m.Referees.Any(r => r.PersonId == c.IntArg(1))
                };
            });
            s.Add("UpdateCarPooling", c =>
            {
                int matchId = CourseHandlers.Int(c.Field("MatchId")), personId = CourseHandlers.Int(c.Field("PersonId"));
                var m = c.Data.Match(matchId);
                if (m == null || !m.Referees.Any(r => r.PersonId == personId))
                    return new { Message = "Du er ikke dommer på denne kamp", Value = 0, IsSuccess = false, Data = (string)null };
                var cp = c.Data.CarPoolings.FirstOrDefault(x => x.MatchId == matchId && x.PersonId == personId);
                if (cp == null) c.Data.CarPoolings.Add(cp = new CarPooling { Id = c.Data.CarPoolings.Select(x => x.Id).DefaultIfEmpty(9000).Max() + 1, MatchId = matchId, PersonId = personId });
                cp.IsCarPool = bool.TryParse(c.Field("IsCarPooling"), out var car) && car;
                cp.IsDiet = bool.TryParse(c.Field("IsDiet"), out var diet) && diet;
                cp.Kilometer = decimal.TryParse(c.Field("Km").Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out var km) ? km : 0;
                if (!cp.IsCarPool) c.Data.CarPoolings.Remove(cp);
                return new { Message = "Kørsel og diæt er gemt", Value = cp.Id, IsSuccess = true, Data = (string)null };
            });
            s.Add("GetRefereeCard", c =>
            {
                var r = c.Data.Referees.FirstOrDefault(x => x.PersonId == c.IntArg(0)) ?? new Referee();
                var p = c.Data.Person(r.PersonId);
                var dis = c.Data.District(r.DistrictId);
                return X.El("RefereeCard", ("RefereeId", r.Id), ("Number", r.Number), ("FirstName", p.FirstName), ("MiddleName", p.MiddleName),
                    ("LastName", p.LastName), ("ProfileImageId", r.ProfileImageUrl == null ? "" : r.Id.ToString()), ("ProfileImageUrl", ReferenceHandlers.Expand(c, r.ProfileImageUrl)),
                    ("DistrictName", dis.Name), ("DistrictShortName", dis.ShortName),
                    X.El("Qualifications", r.Qualifications.Select(q => X.El("Qualification", ("Text", q.Text), ("Id", q.Id), ("Name", q.Name), ("Value", q.Value)))));
            });
        }

        /// <summary>Start and end of the date range asked; an end without a time takes in its whole day.</summary>
        static (DateTime From, DateTime To) Range(DateTime? from, DateTime? to) =>
            (from ?? DateTime.MinValue, to == null ? DateTime.MaxValue : to.Value.TimeOfDay == TimeSpan.Zero ? to.Value.AddDays(1).AddTicks(-1) : to.Value);

        static bool InRange(Match m, (DateTime From, DateTime To) r) => m.Date >= r.From && m.Date <= r.To;

        /// <summary>The matches chosen, in the date range given by the path values after the id, if any.</summary>
        static XElement Chosen(Call c, Func<Match, bool> which)
        {
            var range = Range(c.DateArg(1), c.DateArg(2));
            return List(c.Data, c.Data.Matches.Where(m => which(m) && InRange(m, range)));
        }

        static XElement List(DataSet d, IEnumerable<Match> matches) => X.List("MatchProgram", matches.OrderBy(m => m.Date).ThenBy(m => m.Number).Select(m =>
        {
            var pool = d.Pool(m.PoolId) ?? new Pool();
            var row = d.Row(pool.RowId);
            var v = d.Venue(m.VenueId);
            var field = v.Fields.FirstOrDefault(f => f.Id == m.FieldId) ?? new Field();
            Team home = d.Team(m.HomeTeamId), away = d.Team(m.AwayTeamId);
            return X.El("MatchProgram", ("AwayScore", m.AwayScore), ("AwayTeamName", away.Name), ("AwayTeamShortName", away.ShortName), ("Date", m.Date),
                ("FieldName", field.Name), ("FieldNumber", field.Number), ("HomeScore", m.HomeScore), ("HomeTeamName", home.Name),
                ("HomeTeamShortName", home.ShortName), ("ID", m.Id), ("IsMatchResult", m.HasResult), ("IsBeach", row.IsBeach),
                ("MatchStateName", m.State), ("MatchStateShortName", m.StateShort), ("Number", m.Number), ("PoolID", pool.Id), ("Round", m.Round),
                ("StadiumName", v.Name), ("Time", m.Date.ToString("HH:mm", CultureInfo.InvariantCulture)), ("RowShortName", row.ShortName), ("MatchLength", row.MatchLength),
                ("ShowResult", pool.ShowScore));
        }));

        /// <summary>The fields of a match that GetMatch and the team cards' open matches share; previous (team cards) gives a side's previous card.</summary>
        internal static List<object> Fields(DataSet d, Match m, Func<Team, int> previous = null)
        {
            var pool = d.Pool(m.PoolId) ?? new Pool();
            var row = d.Row(pool.RowId);
            var dis = d.District(row.DistrictId);
            var v = d.Venue(m.VenueId);
            var field = v.Fields.FirstOrDefault(f => f.Id == m.FieldId) ?? new Field();
            Team home = d.Team(m.HomeTeamId), away = d.Team(m.AwayTeamId);
            object Previous(string name, Team t) => previous == null ? null : (name, previous(t));
            return new List<object> { ("AwayClubID", away.ClubId), Previous("AwayPreviousTeamCardId", away), ("AwayScore", m.AwayScore), ("AwayTeam", away.Name),
                ("AwayTeamId", away.Id), ("AwayTeamShort", away.ShortName), ("Date", m.Date), ("DistrictID", dis.Id), ("DistrictName", dis.Name),
                ("DistrictShortName", dis.ShortName), ("FieldID", field.Id), ("FieldName", field.Name), ("HomeClubID", home.ClubId),
                Previous("HomePreviousTeamCardId", home), ("HomeScore", m.HomeScore), ("HomeTeam", home.Name), ("HomeTeamId", home.Id),
                ("HomeTeamShort", home.ShortName), ("ID", m.Id), ("IsMatchResult", m.HasResult), ("MatchState", m.State), ("Number", m.Number),
                ("PoolId", pool.Id), ("PoolName", pool.Name), ("Round", m.Round), ("RowId", row.Id), ("RowName", row.Name), ("StadiumAddress", v.Address),
                ("StadiumCity", v.City), ("StadiumId", v.Id), ("StadiumLocalCity", v.LocalCity), ("StadiumName", v.Name), ("StadiumNumber", v.Number),
                ("StadiumZip", v.Zip), ("StadiumLatitude", v.Latitude), ("StadiumLongitude", v.Longitude), ("Time", m.Date.ToString("HH:mm", CultureInfo.InvariantCulture)) };
        }

        internal static XElement Referees(DataSet d, Match m) => X.El("Referees", m.Referees.Select(r => (P: d.Person(r.PersonId), R: r)).Select(x => X.El("Referee",
            ("ID", d.Referees.FirstOrDefault(f => f.PersonId == x.R.PersonId)?.Id ?? 0), ("PersonID", x.P.Id), ("FirstName", x.P.FirstName),
            ("MiddleName", x.P.MiddleName), ("LastName", x.P.LastName), ("RefereeType", x.R.Type))));

        /// <summary>One match with its teams, venue, referees and the teams' officials and players; a side without players gets a message, and so does
        /// each side of a row that needs login when no user is signed in (its players left out).</summary>
        internal static XElement MatchEl(DataSet d, Match m, bool signedIn = true)
        {
            var pool = d.Pool(m.PoolId) ?? new Pool();
            var row = d.Row(pool.RowId);
            var v = d.Venue(m.VenueId);
            Team home = d.Team(m.HomeTeamId), away = d.Team(m.AwayTeamId);
            XElement Officials(string name, Team t) => X.El(name, t.Officials.Select(o => (P: d.Person(o.PersonId), O: o)).Select(x =>
                X.El("TeamCardOfficial", ("FirstName", x.P.FirstName), ("MiddleName", x.P.MiddleName), ("LastName", x.P.LastName), ("Type", x.O.Type))));
            bool hidden = row.IsLoginRequired && !signedIn;
            string Message(Team t) => hidden ? "Log ind for at se holdkortet" : t.Players.Count == 0 ? "Holdkortet er ikke udfyldt" : "";
            XElement Players(string name, Team t) => X.El(name, t.Players.Where(_ => !hidden).Select(pl => (P: d.Person(pl.PersonId), Pl: pl)).Select(x =>
                X.El("TeamCardPlayer", ("Id", x.P.Id), ("FirstName", x.P.FirstName), ("MiddleName", x.P.MiddleName), ("LastName", x.P.LastName),
                    ("BirthDate", x.P.BirthDate), ("Number", x.Pl.Number), ("HasDispensation", x.Pl.HasDispensation), ("IsFictitiousPlayer", false),
                    ("IsUPlayer", x.Pl.IsUPlayer), ("IsECertificate", x.Pl.IsECertificate))));
            var parts = Fields(d, m);
            parts.AddRange(new object[] { ("HomeHasIllegalTeam", TeamCardHandlers.HasIllegalTeam(m.Id, home.Id)),
                ("AwayHasIllegalTeam", TeamCardHandlers.HasIllegalTeam(m.Id, away.Id)), ("IsBeach", row.IsBeach),
                ("HalfTimeHomeTeamScore", m.HalfTimeHomeScore), ("HalfTimeAwayTeamScore", m.HalfTimeAwayScore),
                ("SecondHalfHomeTeamScore", m.SecondHalfHomeScore), ("SecondHalfAwayTeamScore", m.SecondHalfAwayScore),
                ("ShootOutHomeTeamScore", m.ShootOutHomeScore), ("ShootOutAwyTeamScore", m.ShootOutAwayScore), ("IsLoginRequired", row.IsLoginRequired),
                ("HomeTeamcardMessage", Message(home)), ("AwayTeamcardMessage", Message(away)),
                ("HideGoalScore", !pool.ShowScore), ("ShowEditMatchResult", !m.HasResult && m.Date <= DateTime.Now), Referees(d, m),
                Officials("HomeTeamOfficials", home), Officials("AwayTeamOfficials", away), Players("HomeTeamPlayers", home), Players("AwayTeamPlayers", away),
                X.El("StadiumInfo", ("Headline", v.Headline), X.El("ClubStadiums", d.Clubs.Where(x => x.VenueIds.Contains(v.Id)).Select(x =>
                    X.El("ClubStadium", ("Club", x.Name), ("Url", x.Homepage))))) });
            return X.El("Match", parts.ToArray());
        }
    }
}
