// The replacement of the app's web service: rows, pools, pool info, standings counted from the match results, and team info.
using System.Xml.Linq;

namespace AppService
{
    public static class PoolHandlers
    {
        public static void Register(Service s)
        {
            s.Add("GetRows", c => X.List("Row", c.Data.Rows
                .Where(r => Any(c.Arg(0), r.DistrictId.ToString()) && Any(c.Arg(1), r.DivisionId) && Any(c.Arg(2), r.GenderId.ToString()))
                .Where(r => c.Data.Pools.Any(p => p.RowId == r.Id && HasClub(c.Data, p, c.Arg(3))))
                .OrderBy(r => r.Priority)
                .Select(r => X.El("Row", ("DivisionId", r.DivisionId), ("GenderId", r.GenderId), ("ID", r.Id), ("Name", r.Name), ("Number", r.Number), ("MatchLength", r.MatchLength)))));
            s.Add("GetPools", c => X.List("Pool", c.Data.Pools
                .Where(p => p.RowId == c.IntArg(0) && HasClub(c.Data, p, c.Arg(1)))
                .Select(p => X.El("Pool", ("ID", p.Id), ("Name", p.Name), ("ShowScore", p.ShowScore)))));
            s.Add("GetPool", PoolInfo);
            s.Add("GetPoolInfo", PoolInfo);
            s.Add("GetPosition", Positions);
            s.Add("GetPoolTeamInfo", c => X.List("TeamInfo", c.Data.Teams.Where(t => t.PoolId == c.IntArg(0)).OrderBy(t => t.Name).Select(t => TeamInfo(c.Data, t))));
            s.Add("GetTeamInfo", c => c.Data.Teams.Any(t => t.Id == c.IntArg(0)) ? TeamInfo(c.Data, c.Data.Team(c.IntArg(0))) : new XElement("TeamInfo"));
            s.Add("GetTeamContacts", c => X.List("TeamContacts", c.Data.Team(c.IntArg(0)).Contacts.Select(k => ClubHandlers.ContactEl(c.Data, "TeamContacts", k))));
        }

        /// <summary>"0" or empty means any.</summary>
        static bool Any(string arg, string value) => arg == "" || arg == "0" || arg == value;

        /// <summary>Whether a team of the named club (or club id) plays in the pool; "0" or empty means any.</summary>
        static bool HasClub(DataSet d, Pool p, string club) =>
            Any(club, "") || d.Teams.Any(t => t.PoolId == p.Id && (t.ClubId.ToString() == club || ClubHandlers.Has(d.Club(t.ClubId)?.Name, club)));

        static XElement PoolInfo(Call c)
        {
            var p = c.Data.Pool(c.IntArg(0));
            if (p == null) return new XElement("PoolInfo");
            var row = c.Data.Row(p.RowId);
            var dis = c.Data.District(row.DistrictId);
            var bookings = c.Data.Bookings.Where(b => c.Data.Match(b.MatchId)?.PoolId == p.Id).OrderByDescending(b => b.PublicationDate).Select(b =>
                X.El("Booking", ("PlayerName", c.Data.Person(b.PersonId).FullName), ("BookingDays", b.Days), ("BookingStartDate", b.StartDate),
                    ("TeamName", c.Data.Team(b.TeamId).Name), ("BookingPublicationDate", b.PublicationDate), ("MatchNumber", c.Data.Match(b.MatchId).Number)));
            return X.El("PoolInfo", ("Comment", p.Comment), ("DistrictId", dis.Id), ("DistrictName", dis.Name), ("DistrictShortName", dis.ShortName),
                ("DistrictAdress", dis.Address), ("Districtzip", dis.Zip), ("DistrictCity", dis.City), ("DistrictPhone", dis.Phone), ("DistrictEmail", dis.Email),
                ("DistrictWebPage", dis.WebPage), ("Id", p.Id), ("Name", p.Name), ("RowName", row.Name), ("InfoLink", p.InfoLink),
                X.El("Bookings", bookings), X.El("InfoLinks", p.InfoLinks.Select(l => new XElement("string", l))));
        }

        /// <summary>The standings: two points a win, one a draw; ordered by points, goal difference, goals; dropped teams last.</summary>
        static XElement Positions(Call c)
        {
            var pool = c.Data.Pool(c.IntArg(0));
            if (pool == null) return X.List("Position", Array.Empty<XElement>());
            var played = c.Data.Matches.Where(m => m.PoolId == pool.Id && m.HasResult && m.State == "").ToList();
            var table = c.Data.Teams.Where(t => t.PoolId == pool.Id).Select(t =>
            {
                var own = played.Where(m => m.HomeTeamId == t.Id || m.AwayTeamId == t.Id)
                    .Select(m => m.HomeTeamId == t.Id ? (For: m.HomeScore.Value, Against: m.AwayScore.Value) : (For: m.AwayScore.Value, Against: m.HomeScore.Value)).ToList();
                int won = own.Count(g => g.For > g.Against), drawn = own.Count(g => g.For == g.Against);
                return new { Team = t, Won = won, Drawn = drawn, Lost = own.Count - won - drawn, Point = 2 * won + drawn,
                    Score = own.Sum(g => g.For), Against = own.Sum(g => g.Against),
                    Matches = c.Data.Matches.Count(m => m.PoolId == pool.Id && (m.HomeTeamId == t.Id || m.AwayTeamId == t.Id)),
                    Absent = c.Data.Matches.Count(m => m.PoolId == pool.Id && m.State == "Udeblevet" && (m.HomeTeamId == t.Id || m.AwayTeamId == t.Id)) };
            }).OrderBy(x => x.Team.Dropped).ThenByDescending(x => x.Point).ThenByDescending(x => x.Score - x.Against).ThenByDescending(x => x.Score).ThenBy(x => x.Team.Name).ToList();
            return X.List("Position", table.Select((x, i) => X.El("Position", ("LineAfter", pool.LineAfter.Contains(i + 1)), ("LineType", pool.LineType),
                ("MatchAbsent", x.Absent), ("MatchDrawn", x.Drawn), ("MatchLost", x.Lost), ("MatchNumber", x.Matches),
                ("MatchWon", x.Won), ("Point", x.Point), ("PoolID", pool.Id), ("Priority", i + 1), ("Score", x.Score), ("ScoreAgainst", x.Against),
                ("TeamAdditionalInfo", x.Team.AdditionalInfo), ("TeamCooperation", x.Team.Cooperation), ("TeamDispensation", x.Team.Dispensation),
                ("TeamDropped", x.Team.Dropped), ("TeamID", x.Team.Id), ("TeamName", x.Team.Name), ("TeamNameShort", x.Team.ShortName),
                ("TeamPromotionBan", x.Team.PromotionBan))));
        }

        /// <summary>A team with its pool, colours (the club's unless its own are given) and home venue.</summary>
        static XElement TeamInfo(DataSet d, Team t)
        {
            var pool = d.Pool(t.PoolId) ?? new Pool();
            var club = d.Club(t.ClubId) ?? new Club();
            var v = d.Venue(t.VenueId);
            return X.El("TeamInfo", ("FieldID", t.FieldId), ("FieldName", v.Fields.FirstOrDefault(f => f.Id == t.FieldId)?.Name), ("Keeper1", t.Keeper1),
                ("Keeper2", t.Keeper2), ("Name", t.Name), ("PoolID", pool.Id), ("PoolName", pool.Name), ("RowName", d.Row(pool.RowId).Name),
                ("Shirt1", t.Shirt1 ?? club.Shirt1), ("Shirt2", t.Shirt2 ?? club.Shirt2), ("Shorts1", t.Shorts1 ?? club.Shorts1), ("Shorts2", t.Shorts2 ?? club.Shorts2),
                ("StadiumAddress", v.Address), ("StadiumCity", v.City), ("StadiumID", v.Id), ("StadiumLocalCity", v.LocalCity), ("StadiumName", v.Name),
                ("StadiumNumber", v.Number), ("StadiumPhone", v.Phone), ("StadiumZip", v.Zip), ("TeamCooperation", t.Cooperation),
                ("TeamDispensation", t.Dispensation), ("TeamHomepage", t.Homepage ?? club.Homepage), ("TeamID", t.Id), ("TeamPromotionBan", t.PromotionBan),
                ("PublicComment", t.PublicComment));
        }
    }
}
