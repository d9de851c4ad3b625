// The replacement of the app's web service: clubs, club search, club contacts and teams, venues and venue search.
using System.Xml.Linq;

namespace AppService
{
    public static class ClubHandlers
    {
        public static void Register(Service s)
        {
            s.Add("GetClub", c => ClubList(SearchClubs(c.Data, c.Arg(0))));
            s.Add("SearchClub", c => ClubList(SearchClubs(c.Data, AccountHandlers.FromBase64Url(c.Arg(0)))));
            s.Add("GetClubsAndBordingSchools", c => ClubList(c.Data.Clubs.OrderBy(x => x.Name)));
            s.Add("GetClubInfo", c => ClubInfo(c.Data, c.Data.Club(c.IntArg(0))));
            s.Add("GetClubContact", c => X.List("ClubContact", (c.Data.Club(c.IntArg(0))?.Contacts ?? new()).Select(k => ContactEl(c.Data, "ClubContact", k))));
            s.Add("GetClubTeam", c => X.List("ClubTeam", c.Data.Teams.Where(t => t.ClubId == c.IntArg(0)).Select(t => ClubTeam(c.Data, t))));
            s.Add("GetStadiumsByClub", c =>
            {
                var ids = c.Data.Club(c.IntArg(0))?.VenueIds ?? new();
                return X.List("Stadium", ids.Select((id, i) => Stadium(c.Data, c.Data.Venue(id), i == 0)));
            });
            s.Add("GetStadium", c => c.Data.Venues.Any(v => v.Id == c.IntArg(0)) ? Stadium(c.Data, c.Data.Venue(c.IntArg(0)), false) : new XElement("Stadium"));
            s.Add("GetStadiums", c =>
            {
                string q = c.Arg(0).Trim();
                var hits = q == "" ? new List<Venue>() : c.Data.Venues.Where(v => new[] { v.Name, v.ShortName, v.AlternativeName, v.Address, v.Zip, v.City, v.LocalCity }.Any(f => Has(f, q)));
                return X.List("Stadium", hits.OrderBy(v => v.Name).Select(v => Stadium(c.Data, v, false)));
            });
        }

        public static bool Has(string field, string text) => field != null && field.Contains(text, StringComparison.CurrentCultureIgnoreCase);

        /// <summary>Clubs whose name holds the text; empty text finds none.</summary>
        public static IEnumerable<Club> SearchClubs(DataSet data, string text) =>
            string.IsNullOrWhiteSpace(text) ? Enumerable.Empty<Club>() : data.Clubs.Where(x => Has(x.Name, text.Trim())).OrderBy(x => x.Name);

        static XElement ClubList(IEnumerable<Club> clubs) => X.List("Club", clubs.Select(x => X.El("Club", ("ID", x.Id), ("Name", x.Name))));

        static XElement ClubInfo(DataSet d, Club x)
        {
            if (x == null) return new XElement("ClubInfo");
            return X.El("ClubInfo", ("ID", x.Id), ("Name", x.Name), ("Attention", x.Attention), ("MailName", x.MailName), ("MailAddress", x.MailAddress),
                ("MailZip", x.MailZip), ("MailCity", x.MailCity), ("Phone", x.Phone), ("Mobile", x.Mobile), ("Email", x.Email), ("Homepage", x.Homepage),
                ("DistrictName", d.District(x.DistrictId).Name), ("Shirt1", x.Shirt1), ("Shorts1", x.Shorts1), ("Shirt2", x.Shirt2), ("Shorts2", x.Shorts2));
        }

        /// <summary>A club or team contact: the assignment and the person holding it.</summary>
        public static XElement ContactEl(DataSet d, string name, Contact k)
        {
            var p = d.Person(k.PersonId);
            return X.El(name, ("AssignmentId", k.AssignmentId), ("AssignmentName", k.AssignmentName), ("DivisionId", k.DivisionId),
                ("Division", d.Divisions.FirstOrDefault(v => v.Id == k.DivisionId)?.Name), ("PersonName", string.Join(" ", new[] { p.FirstName, p.MiddleName }.Where(n => n != ""))),
                ("PersonLastname", p.LastName), ("PersonEmail", p.Email), ("PersonPhone", p.Phone), ("PersonMobile", p.Mobile),
                ("PersonWorkEmail", p.WorkEmail), ("PersonWorkPhone", p.WorkPhone), ("PersonWorkMobile", p.WorkMobile));
        }

        static XElement ClubTeam(DataSet d, Team t)
        {
            var pool = d.Pool(t.PoolId) ?? new Pool();
            var row = d.Row(pool.RowId);
            var district = d.District(row.DistrictId);
            return X.El("ClubTeam", ("DistrictId", district.Id), ("DistrictName", district.Name), ("DistrictShortName", district.ShortName),
                ("DivisionId", row.DivisionId), ("DivisionName", d.Divisions.FirstOrDefault(v => v.Id == row.DivisionId)?.Name),
                ("GenderId", row.GenderId), ("GenderName", d.Genders.FirstOrDefault(g => g.Id == row.GenderId)?.Name), ("ID", t.Id), ("Name", t.Name),
                ("PoolId", pool.Id), ("PoolName", pool.Name), ("RowId", row.Id), ("RowName", row.Name), ("RowNumber", row.Number),
                ("RowPriority", row.Priority), ("TourYear", row.TourYear), ("GuidID", t.GuidID));
        }

        /// <summary>A venue with its fields, and under StadiumInfo the clubs that play there.</summary>
        public static XElement Stadium(DataSet d, Venue v, bool isPrimary)
        {
            var district = d.District(v.DistrictId);
            var clubs = d.Clubs.Where(x => x.VenueIds.Contains(v.Id)).Select(x => X.El("ClubStadium", ("Club", x.Name), ("Url", x.Homepage)));
            return X.El("Stadium", ("Address", v.Address), ("AlternativeName", v.AlternativeName), ("City", v.City), ("DistrictID", district.Id),
                ("DistrictName", district.Name), ("Email", v.Email), ("ID", v.Id), ("IsPrimary", isPrimary), ("LocalCity", v.LocalCity), ("Name", v.Name),
                ("Number", v.Number), ("Phone", v.Phone), ("ShortName", v.ShortName), ("WebPage", v.WebPage), ("Zip", v.Zip),
                ("Latitude", v.Latitude), ("Longitude", v.Longitude), X.El("StadiumInfo", ("Headline", v.Headline), X.El("ClubStadiums", clubs)));
        }
    }
}
