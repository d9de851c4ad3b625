// The replacement of the app's web service: team cards (holdkort) with their players and officials, and match result
// reporting (match check, result, sub result, failure), answered from teamcards.json and the matches of data.json.
using System.Globalization;
using System.Xml.Linq;

namespace AppService
{
    public class TeamCardData
    {
        public List<Person> Persons = new();
        public List<CardAdmin> Admins = new();
        public List<Squad> Squads = new();
        public List<ClubMember> Members = new();
        public List<TeamCard> TeamCards = new();
    }

    public class CardAdmin { public int UserId, ClubId; }
    public class Squad { public int Id, ClubId; public string Name; }
    public class ClubMember { public int PersonId, ClubId, Gender; public List<int> SquadIds = new(); public bool PassportActivated, IsECertificate, IsOfficial; }
    public class CardOfficial { public int Number, PersonId; }

    public class CardPlayer
    {
        public int Id, PersonId, Number;
        public bool IsUPlayer, HasDispensation, IsFictitious;
        public string FirstName, MiddleName, LastName;
        public DateTime BirthDate;
    }

    public class TeamCard
    {
        public int Id, MatchId, TeamId, ResponsiblePersonId;
        public bool HasIllegalTeam;
        public List<CardOfficial> Officials = new();
        public List<CardPlayer> Players = new();
    }

    public static class TeamCardHandlers
    {
        internal static TeamCardData T;
        const int MaxPlayers = 16;
        const string ActivatedColor = "#2E7D32";
        const string NotActivatedColor = "#C62828";

        public static void Register(Service s)
        {
            T = CourseHandlers.LoadJson<TeamCardData>("teamcards.json");
            s.Data.Persons.AddRange(T.Persons);

            s.Add("GetOpenTeamCard", c =>
            {
                var teams = Teams(c.Data, c.IntArg(0), c.Arg(1).Equals("True", StringComparison.OrdinalIgnoreCase));
                return X.List("Match", c.Data.Matches.Where(m => IsOpen(m) && (teams.Contains(m.HomeTeamId) || teams.Contains(m.AwayTeamId)))
                    .OrderBy(m => m.Date).Select(m => MatchEl(c.Data, m, teams)));
            });
            s.Add("GetSquads", c => X.List("Squad", T.Squads.Where(q => T.Admins.Any(a => a.UserId == c.IntArg(0) && a.ClubId == q.ClubId))
                .Select(q => X.El("Squad", ("Id", q.Id), ("Name", q.Name)))));
            s.Add("GetTeamCardPlayers", c => X.List("TeamCardPlayer", (T.TeamCards.FirstOrDefault(k => k.Id == c.IntArg(0))?.Players ?? new()).Select(p => PlayerEl(c.Data, p))));
            s.Add("SearchPlayer", SearchPlayer);
            s.Add("InsertTeamCardPlayer", c => c.Field("Id") is var id && id != "" && id != "0" ? UpdatePlayer(c) : InsertPlayer(c));
            s.Add("InsertFictitiousPlayer", c =>
            {
                var (card, refusal) = Card(c);
                if (refusal != null) return Players(0, refusal);
                if (c.Field("FirstName").Trim() == "" || c.Field("LastName").Trim() == "") return Players(0, "Fornavn og efternavn skal udfyldes");
                if (card.Players.Count >= MaxPlayers) return Players(0, $"Der kan højst være {MaxPlayers} spillere på holdkortet");
                var p = new CardPlayer { Id = NextPlayerId(), IsFictitious = true, FirstName = c.Field("FirstName").Trim(), MiddleName = c.Field("MiddleName").Trim(),
                    LastName = c.Field("LastName").Trim(), BirthDate = Service.ParseDate(c.Field("BirthDate")) ?? DateTime.MinValue };
                card.Players.Add(p);
                return Players(card.Id, "", card.Id, p.Id);
            });
            s.Add("DeleteTeamCardPlayer", c =>
            {
                var card = T.TeamCards.FirstOrDefault(k => k.Players.Any(p => p.Id == c.IntArg(0)));
                string refusal = card == null ? "Spilleren findes ikke på holdkortet" : Refusal(c.Data, c.IntArg(1), card.MatchId, card.TeamId);
                if (refusal != null) return Players(0, refusal);
                card.Players.RemoveAll(p => p.Id == c.IntArg(0));
                return Players(card.Id, "", card.Id, c.IntArg(0));
            });
            s.Add("SetTeamCardFromPrevious", c =>
            {
                var previous = T.TeamCards.FirstOrDefault(k => k.Id.ToString() == c.Field("PreviousTeamCard"));
                if (previous == null || previous.TeamId.ToString() != c.Field("Team")) return AccountHandlers.DBReturn(0, false, "Det forrige holdkort findes ikke");
                var (card, refusal) = Card(c);
                if (refusal != null) return AccountHandlers.DBReturn(0, false, refusal);
                int copied = 0;
                foreach (var p in previous.Players.Where(p => card.Players.Count < MaxPlayers && !card.Players.Any(q => SamePlayer(p, q))))
                {
                    card.Players.Add(new CardPlayer { Id = NextPlayerId(), PersonId = p.PersonId, Number = card.Players.Any(q => q.Number == p.Number) ? 0 : p.Number,
                        IsUPlayer = p.IsUPlayer, HasDispensation = p.HasDispensation, IsFictitious = p.IsFictitious, FirstName = p.FirstName,
                        MiddleName = p.MiddleName, LastName = p.LastName, BirthDate = p.BirthDate });
                    copied++;
                }
                foreach (var o in previous.Officials.Where(o => !card.Officials.Any(x => x.Number == o.Number)))
                    card.Officials.Add(new CardOfficial { Number = o.Number, PersonId = o.PersonId });
                if (card.ResponsiblePersonId == 0) card.ResponsiblePersonId = previous.ResponsiblePersonId;
                return AccountHandlers.DBReturn(card.Id, true, $"{copied} spillere er kopieret fra det forrige holdkort");
            });
            s.Add("InsertTeamCardIllegalTeam", c =>
            {
                var (card, refusal) = Card(c);
                if (refusal == null && c.Data.Match(card.MatchId).Date <= DateTime.Now) refusal = "Tidsfristen for at sætte \"Anmeldt ulovligt hold\" er overskredet";
                if (refusal != null) return AccountHandlers.DBReturn(0, false, refusal);
                card.HasIllegalTeam = c.Field("HasIllegalTeam") == "True";
                return AccountHandlers.DBReturn(card.Id, true, card.HasIllegalTeam ? "Markeringen \"Anmeldt ulovligt hold\" er sat" : "Markeringen \"Anmeldt ulovligt hold\" er fjernet");
            });
            s.Add("UpdateTeamCardResponsible", c =>
            {
                var (card, refusal) = Card(c);
                if (refusal != null) return AccountHandlers.DBReturn(0, false, refusal);
                card.ResponsiblePersonId = int.TryParse(c.Field("Responsible"), out var p) ? p : 0;
                return AccountHandlers.DBReturn(card.Id, true, "Du er nu holdkortansvarlig");
            });
            s.Add("GetTeamCardResponsible", c =>
            {
                var card = T.TeamCards.FirstOrDefault(k => k.Id == c.IntArg(0) && c.IntArg(0) > 0) ?? T.TeamCards.FirstOrDefault(k => k.MatchId == c.IntArg(1) && k.TeamId == c.IntArg(2));
                var parts = new List<object> { ("Id", card?.Id ?? 0), ("MatchId", c.IntArg(1)), ("TeamId", c.IntArg(2)), ("TeamName", c.Data.Team(c.IntArg(2)).Name), ("ShowResponsible", true) };
                foreach (var (name, number) in new[] { ("TeamcardResponsible", 4), ("Official1", 1), ("Official2", 2), ("Official3", 3) })
                {
                    int person = card == null ? 0 : number == 4 ? card.ResponsiblePersonId : card.Officials.FirstOrDefault(o => o.Number == number)?.PersonId ?? 0;
                    var member = Member(person);
                    parts.AddRange(new object[] { (name, person > 0 ? c.Data.Person(person).FullName : ""), (name + "Id", person),
                        (name + "IsPassportActivated", member?.PassportActivated ?? false), (name + "PassportActivatedColor", Color(member)) });
                }
                return X.El("TeamCardResponsible", parts.ToArray());
            });
            s.Add("SearchResponsible", SearchResponsible);
            s.Add("InsertOfficial", c =>
            {
                var (card, refusal) = Card(c);
                int.TryParse(c.Field("Person"), out int person);
                int.TryParse(c.Field("Number"), out int number);
                if (refusal == null && (number < 1 || number > 4 || person == 0)) refusal = "Vælg en person og en plads som leder";
                if (refusal != null) return AccountHandlers.DBReturn(0, false, refusal);
                if (number == 4) card.ResponsiblePersonId = person;
                else
                {
                    card.Officials.RemoveAll(o => o.Number == number);
                    card.Officials.Add(new CardOfficial { Number = number, PersonId = person });
                }
                return AccountHandlers.DBReturn(card.Id, true, $"{c.Data.Person(person).FullName} er tilføjet holdkortet");
            });
            s.Add("DeleteOfficial", c =>
            {
                var card = T.TeamCards.FirstOrDefault(k => k.Id == c.IntArg(0));
                string refusal = card == null ? "Holdkortet findes ikke" : Refusal(c.Data, c.IntArg(2), card.MatchId, card.TeamId);
                if (refusal != null) return AccountHandlers.DBReturn(0, false, refusal);
                if (c.IntArg(1) == 4) card.ResponsiblePersonId = 0;
                int removed = c.IntArg(1) == 4 ? 1 : card.Officials.RemoveAll(o => o.Number == c.IntArg(1));
                return AccountHandlers.DBReturn(card.Id, removed > 0, removed > 0 ? "Lederen er fjernet fra holdkortet" : "Der er ingen leder på pladsen");
            });

            // Result reporting, by match number: -1 no rights (a result is in), 0 not open (or not played yet), 1 open; a report answers 1 when stored.
            s.Add("GetMatchCheck", c => new XElement("int", Reportable(c.Data.Matches.FirstOrDefault(x => x.Number == c.Arg(0).Trim()))));
            s.Add("GetMatchByNumber", c => c.Data.Matches.FirstOrDefault(x => x.Number == c.Arg(0).Trim()) is Match m ? MatchHandlers.MatchEl(c.Data, m) : new XElement("Match"));
            s.Add("UpdateMatchResult", c =>
            {
                var m = c.Data.Match(c.IntArg(0));
                int result = Reportable(m);
                if (result == 1 && int.TryParse(c.Arg(1), out int home) && int.TryParse(c.Arg(2), out int away) && home is >= 0 and < 100 && away is >= 0 and < 100)
                    (m.HomeScore, m.AwayScore) = (home, away);
                else if (result == 1) result = 0;
                return new XElement("int", result);
            });
            s.Add("UpdateMatchSubResult", c =>
            {
                // Beach handball: each half is a set, a shoot-out decides 1-1; the result is the sets won.
                var m = c.Data.Match(int.TryParse(c.Field("Match"), out var id) ? id : 0);
                int result = m != null && c.Data.Row(c.Data.Pool(m.PoolId)?.RowId ?? 0).IsBeach ? Reportable(m) : 0;
                int F(string name) => int.TryParse(c.Field(name), out var v) ? v : 0;
                int[] home = { F("HalfTimeHomeTeamScore"), F("SecondHalfHomeTeamScore"), F("ShootOutHomeTeamScore") };
                int[] away = { F("HalfTimeAwayTeamScore"), F("SecondHalfAwayTeamScore"), F("ShootOutAwyTeamScore") };
                int homeSets = Enumerable.Range(0, 3).Count(i => home[i] > away[i]), awaySets = Enumerable.Range(0, 3).Count(i => away[i] > home[i]);
                if (result == 1 && homeSets != awaySets && Math.Max(homeSets, awaySets) == 2)
                    (m.HomeScore, m.AwayScore, m.HalfTimeHomeScore, m.HalfTimeAwayScore) = (homeSets, awaySets, home[0], away[0]);
                else if (result == 1) result = 0;
                return AccountHandlers.DBReturn(result, result == 1, result == 1 ? "Resultatet er indberettet" : "Resultatet kunne ikke indberettes");
            });
            s.Add("UpdateMatchFailure", c =>
            {
                // Codes from the report screen: 3 to 6 a team stayed away, 7 a reported illegal team.
                var m = c.Data.Match(c.IntArg(0));
                int result = c.IntArg(1) is >= 3 and <= 7 ? Reportable(m) : 0;
                if (result == 1) (m.State, m.StateShort) = c.IntArg(1) == 7 ? ("Anmeldt ulovligt hold", "ULH") : ("Udeblevet", "UDB");
                return new XElement("int", result);
            });
        }

        static bool IsOpen(Match m) => m != null && !m.HasResult && m.State == "";
        internal static bool HasIllegalTeam(int matchId, int teamId) => T.TeamCards.Any(k => k.MatchId == matchId && k.TeamId == teamId && k.HasIllegalTeam);
        static int Reportable(Match m) => m == null || m.State != "" || m.Date > DateTime.Now ? 0 : m.HasResult ? -1 : 1;
        static ClubMember Member(int personId) => T.Members.FirstOrDefault(x => x.PersonId == personId && personId > 0);
        static string Color(ClubMember m) => m != null && m.PassportActivated ? ActivatedColor : NotActivatedColor;
        static int NextPlayerId() => T.TeamCards.SelectMany(k => k.Players).Select(p => p.Id).DefaultIfEmpty(8200).Max() + 1;
        static bool SamePlayer(CardPlayer a, CardPlayer b) => a.IsFictitious ? b.IsFictitious && a.FirstName == b.FirstName && a.LastName == b.LastName : a.PersonId == b.PersonId;
        static int Age(DateTime born) => DateTime.Today.Year - born.Year - (DateTime.Today.DayOfYear < born.DayOfYear ? 1 : 0);

        /// <summary>The teams whose cards the user fills in: all teams of the clubs they administer, or only those they train or lead.</summary>
        static HashSet<int> Teams(DataSet d, int userId, bool onlyMine)
        {
            int person = AccountHandlers.UserById(userId)?.PersonId ?? 0;
            return d.Teams.Where(t => T.Admins.Any(a => a.UserId == userId && a.ClubId == t.ClubId))
                .Where(t => !onlyMine || t.Officials.Any(o => o.PersonId == person) || t.Contacts.Any(k => k.PersonId == person)).Select(t => t.Id).ToHashSet();
        }

        /// <summary>Why the user may not change the team's card for the match, or null.</summary>
        static string Refusal(DataSet d, int userId, int matchId, int teamId)
        {
            var m = d.Match(matchId);
            if (m == null || (m.HomeTeamId != teamId && m.AwayTeamId != teamId)) return "Kampen eller holdet findes ikke";
            if (!IsOpen(m)) return "Holdkortet er lukket";
            return Teams(d, userId, false).Contains(teamId) ? null : "Du har ikke adgang til holdets holdkort";
        }

        /// <summary>The card a POST names (TeamCard, or Match and Team), made when the user may fill it in.</summary>
        static (TeamCard, string) Card(Call c)
        {
            int I(string name) => int.TryParse(c.Field(name), out var v) ? v : 0;
            var card = T.TeamCards.FirstOrDefault(k => k.Id == I("TeamCard") && I("TeamCard") > 0)
                ?? T.TeamCards.FirstOrDefault(k => k.MatchId == I("Match") && k.TeamId == I("Team"));
            string refusal = Refusal(c.Data, I("User"), card?.MatchId ?? I("Match"), card?.TeamId ?? I("Team"));
            if (refusal != null || card != null) return (card, refusal);
            T.TeamCards.Add(card = new TeamCard { Id = T.TeamCards.Select(k => k.Id).DefaultIfEmpty(8100).Max() + 1, MatchId = I("Match"), TeamId = I("Team") });
            return (card, null);
        }

        /// <summary>A DBReturn whose Data lists ints (the card id, then the team card player id).</summary>
        static XElement Players(int value, string message, params int[] data) =>
            AccountHandlers.DBReturn(value, value > 0, message, new XElement("Data", data.Select(i => new XElement("int", i))));

        static string NumberTaken(TeamCard card, CardPlayer self, int number) =>
            number > 0 && card.Players.Any(p => p != self && p.Number == number) ? $"Nummer {number} er allerede brugt på holdkortet" : null;

        static XElement InsertPlayer(Call c)
        {
            var (card, refusal) = Card(c);
            int.TryParse(c.Field("Player"), out int person);
            int.TryParse(c.Field("Number"), out int number);
            var member = Member(person);
            if (refusal == null && (member == null || member.ClubId != c.Data.Team(card.TeamId).ClubId)) refusal = "Spilleren er ikke medlem af klubben";
            if (refusal == null && card.Players.Any(p => !p.IsFictitious && p.PersonId == person)) refusal = "Spilleren er allerede på holdkortet";
            if (refusal == null && card.Players.Count >= MaxPlayers) refusal = $"Der kan højst være {MaxPlayers} spillere på holdkortet";
            refusal ??= NumberTaken(card, null, number);
            if (refusal != null) return Players(0, refusal);
            var p = new CardPlayer { Id = NextPlayerId(), PersonId = person, Number = number, HasDispensation = c.Field("HasDispensation") == "True" };
            card.Players.Add(p);
            return Players(card.Id, "", card.Id, p.Id);
        }

        static XElement UpdatePlayer(Call c)
        {
            int.TryParse(c.Field("Id"), out int id);
            int.TryParse(c.Field("Number"), out int number);
            var card = T.TeamCards.FirstOrDefault(k => k.Players.Any(p => p.Id == id));
            var p = card?.Players.First(x => x.Id == id);
            string refusal = card == null ? "Spilleren findes ikke på holdkortet" : Refusal(c.Data, int.TryParse(c.Field("User"), out var u) ? u : 0, card.MatchId, card.TeamId);
            refusal ??= NumberTaken(card, p, number);
            if (refusal != null) return Players(0, refusal);
            (p.Number, p.IsUPlayer, p.HasDispensation) = (number, c.Field("IsUPlayer") == "True", c.Field("HasDispensation") == "True");
            return Players(card.Id, "", card.Id, p.Id);
        }

        static XElement PlayerEl(DataSet d, CardPlayer p)
        {
            var person = p.IsFictitious ? new Person { FirstName = p.FirstName, MiddleName = p.MiddleName, LastName = p.LastName, BirthDate = p.BirthDate } : d.Person(p.PersonId);
            var member = p.IsFictitious ? null : Member(p.PersonId);
            return X.El("TeamCardPlayer", ("Id", p.Id), ("PersonId", p.PersonId), ("FirstName", person.FirstName), ("MiddleName", person.MiddleName),
                ("LastName", person.LastName), ("BirthDate", person.BirthDate), ("Number", p.Number), ("HasDispensation", p.HasDispensation),
                ("IsFictitiousPlayer", p.IsFictitious), ("IsUPlayer", p.IsUPlayer), ("IsECertificate", member?.IsECertificate ?? false),
                ("IsPassportActivated", member?.PassportActivated ?? false), ("PassportActivatedColor", Color(member)));
        }

        /// <summary>SearchPlayer /club/name or 0/gender/squad/teamCard/team/division/person or 0/passportActivated; 0 or less means any.</summary>
        static XElement SearchPlayer(Call c)
        {
            var card = T.TeamCards.FirstOrDefault(k => k.Id == c.IntArg(4) && c.IntArg(4) > 0);
            string name = c.Arg(1).Trim();
            var hits = T.Members.Where(m => m.ClubId == c.IntArg(0) && !m.IsOfficial && (c.IntArg(2) <= 0 || m.Gender == c.IntArg(2))
                    && (c.IntArg(3) <= 0 || m.SquadIds.Contains(c.IntArg(3))) && (c.IntArg(7) <= 0 || m.PersonId == c.IntArg(7)) && (c.IntArg(8) <= 0 || m.PassportActivated))
                .Select(m => (M: m, P: c.Data.Person(m.PersonId))).Where(x => name == "" || name == "0" || ClubHandlers.Has(x.P.FullName, name))
                .OrderBy(x => x.P.FirstName).ThenBy(x => x.P.LastName);
            return X.List("Player", hits.Select(x =>
            {
                var onCard = card?.Players.FirstOrDefault(p => !p.IsFictitious && p.PersonId == x.P.Id);
                return X.El("Player", ("Id", x.P.Id), ("PersonId", x.P.Id), ("FirstName", x.P.FirstName), ("MiddleName", x.P.MiddleName), ("LastName", x.P.LastName),
                    ("BirthDate", x.P.BirthDate), ("TeamCardPlayerID", onCard?.Id ?? 0), ("Number", onCard?.Number ?? 0),
                    ("IsPassportActivated", x.M.PassportActivated), ("PassportActivatedColor", Color(x.M)));
            }));
        }

        /// <summary>SearchResponsible /club/name or 0/gender/address or 0/team/person or 0/passportActivated: adult members and the club's and its teams' leaders.</summary>
        static XElement SearchResponsible(Call c)
        {
            int club = c.IntArg(0);
            string name = c.Arg(1).Trim(), address = c.Arg(3).Trim();
            var leaders = (c.Data.Club(club)?.Contacts ?? new()).Select(k => k.PersonId)
                .Concat(c.Data.Teams.Where(t => t.ClubId == club && (c.IntArg(4) <= 0 || t.Id == c.IntArg(4))).SelectMany(t => t.Contacts.Select(k => k.PersonId).Concat(t.Officials.Select(o => o.PersonId))));
            var ids = T.Members.Where(m => m.ClubId == club && Age(c.Data.Person(m.PersonId).BirthDate) >= 18 && c.IntArg(4) <= 0).Select(m => m.PersonId).Concat(leaders).Distinct();
            var hits = ids.Select(id => (P: c.Data.Person(id), M: Member(id), U: AccountHandlers.UserOfPerson(id))).Where(x => x.P.Id > 0
                && (name == "" || name == "0" || ClubHandlers.Has(x.P.FullName, name)) && (c.IntArg(2) <= 0 || x.M?.Gender == c.IntArg(2))
                && (address == "" || address == "0" || ClubHandlers.Has($"{x.U?.Street} {x.U?.HouseNumber} {x.U?.Zip} {x.U?.City}", address))
                && (c.IntArg(5) <= 0 || x.P.Id == c.IntArg(5)) && (c.IntArg(6) <= 0 || x.M?.PassportActivated == true));
            return X.List("Person", hits.OrderBy(x => x.P.FirstName).ThenBy(x => x.P.LastName).Select(x => X.El("Person", ("Id", x.P.Id), ("FirstName", x.P.FirstName),
                ("MiddleName", x.P.MiddleName), ("LastName", x.P.LastName), ("UserId", x.U?.UserId ?? 0), ("IsUser", x.U != null),
                ("Address", x.U == null ? "" : $"{x.U.Street} {x.U.HouseNumber}{x.U.HouseLetter}".Trim()), ("Zip", x.U?.Zip), ("City", x.U?.City),
                ("BirthDate", x.P.BirthDate == default ? "" : x.P.BirthDate.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture)),
                ("IsPassportActivated", x.M?.PassportActivated ?? false), ("PassportActivatedColor", Color(x.M)))));
        }

        /// <summary>An open match with both teams' cards; the user fills in the cards of their own teams.</summary>
        static XElement MatchEl(DataSet d, Match m, HashSet<int> teams)
        {
            Team home = d.Team(m.HomeTeamId), away = d.Team(m.AwayTeamId);
            TeamCard homeCard = T.TeamCards.FirstOrDefault(k => k.MatchId == m.Id && k.TeamId == home.Id), awayCard = T.TeamCards.FirstOrDefault(k => k.MatchId == m.Id && k.TeamId == away.Id);
            int Previous(Team t) => T.TeamCards.Where(k => k.TeamId == t.Id && d.Match(k.MatchId)?.Date < m.Date).OrderByDescending(k => d.Match(k.MatchId).Date).FirstOrDefault()?.Id ?? 0;
            var parts = MatchHandlers.Fields(d, m, Previous);
            parts.AddRange(new object[] { ("HomeTeamCard", teams.Contains(home.Id)), ("AwayTeamCard", teams.Contains(away.Id)),
                X.El("HomeTeamPlayers", (homeCard?.Players ?? new()).Select(p => PlayerEl(d, p))), X.El("AwayTeamPlayers", (awayCard?.Players ?? new()).Select(p => PlayerEl(d, p))),
                ("HomeTeamCardId", homeCard?.Id ?? 0), ("AwayTeamCardId", awayCard?.Id ?? 0),
                ("HomeTeamcardResponsible", homeCard?.ResponsiblePersonId > 0), ("AwayTeamcardResponsible", awayCard?.ResponsiblePersonId > 0),
                ("HideIsUPlayer", d.Row(d.Pool(m.PoolId)?.RowId ?? 0).DivisionId == "2"), ("HasIllegalTeamOnTeamCard", m.Date > DateTime.Now),
                ("HomeHasIllegalTeam", homeCard?.HasIllegalTeam ?? false), ("AwayHasIllegalTeam", awayCard?.HasIllegalTeam ?? false), MatchHandlers.Referees(d, m) });
            return X.El("Match", parts.ToArray());
        }
    }
}
