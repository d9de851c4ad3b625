// The replacement of the app's web service: the data set it answers from (data.json), as typed records.

namespace AppService
{
    /// <summary>Later areas add their own lists in another part of this class.</summary>
    public partial class DataSet
    {
        public List<District> Districts = new();
        public List<Division> Divisions = new();
        public List<Gender> Genders = new();
        public List<Region> Regions = new();
        public List<Municipal> Municipals = new();
        public List<ZipCode> ZipCodes = new();
        public List<Country> Countries = new();
        public List<Banner> Banners = new();
        public List<Person> Persons = new();
        public List<Club> Clubs = new();
        public List<Venue> Venues = new();
        public List<Row> Rows = new();
        public List<Pool> Pools = new();
        public List<Team> Teams = new();
        public List<Match> Matches = new();
        public List<Referee> Referees = new();
        public List<Booking> Bookings = new();
        public List<CarPooling> CarPoolings = new();

        public District District(int id) => Districts.FirstOrDefault(x => x.Id == id) ?? new District();
        public Person Person(int id) => Persons.FirstOrDefault(x => x.Id == id) ?? new Person();
        public Club Club(int id) => Clubs.FirstOrDefault(x => x.Id == id);
        public Venue Venue(int id) => Venues.FirstOrDefault(x => x.Id == id) ?? new Venue();
        public Row Row(int id) => Rows.FirstOrDefault(x => x.Id == id) ?? new Row();
        public Pool Pool(int id) => Pools.FirstOrDefault(x => x.Id == id);
        public Team Team(int id) => Teams.FirstOrDefault(x => x.Id == id) ?? new Team();
        public Match Match(int id) => Matches.FirstOrDefault(x => x.Id == id);
    }

    public class District { public int Id; public string Name, ShortName, Address, Zip, City, Phone, Email, WebPage; }
    public class Division { public string Id, Name; }
    public class Gender { public int Id; public string Name; }
    public class Region { public int Id; public string Name; }
    public class Municipal { public int Id, RegionId; public string Name; }
    public class ZipCode { public int Zip, RegionId; public string City; public List<int> MunicipalIds = new(); }
    public class Country { public int Id; public string Name, ShortName; }
    public class Banner { public int Type, Platform; public string FileUrl, Url; }

    public class Person
    {
        public int Id;
        public string FirstName = "", MiddleName = "", LastName = "", Email, Phone, Mobile, WorkEmail, WorkPhone, WorkMobile;
        public DateTime BirthDate;
        public string FullName => string.Join(" ", new[] { FirstName, MiddleName, LastName }.Where(s => !string.IsNullOrEmpty(s)));
    }

    public class Contact { public int AssignmentId, PersonId; public string AssignmentName, DivisionId; }

    public class Club
    {
        public int Id, DistrictId;
        public string Name, Attention, MailName, MailAddress, MailZip, MailCity, Phone, Mobile, Email, Homepage, Shirt1, Shorts1, Shirt2, Shorts2;
        public bool IsBordingSchool;
        public List<int> VenueIds = new();
        public List<Contact> Contacts = new();
    }

    public class Field { public int Id; public string Name, Number; }

    public class Venue
    {
        public int Id, DistrictId;
        public string Name, ShortName, AlternativeName, Number, Address, Zip, City, LocalCity, Phone, Email, WebPage, Headline;
        public double Latitude, Longitude;
        public bool GeocoderUnknown; // an address too new for the geocoder
        public List<Field> Fields = new();
    }

    public class Row
    {
        public int Id, DistrictId, GenderId, Priority;
        public string Name, ShortName, Number, DivisionId, MatchLength, TourYear;
        public bool IsBeach, IsLoginRequired;
    }

    public class Pool
    {
        public int Id, RowId, LineType;
        public string Name, Comment, InfoLink;
        public bool ShowScore;
        public List<string> InfoLinks = new();
        public List<int> LineAfter = new();
    }

    public class Player { public int PersonId, Number; public bool HasDispensation, IsUPlayer, IsECertificate; }
    public class Official { public int PersonId; public string Type; }

    public class Team
    {
        public int Id, ClubId, PoolId, VenueId, FieldId;
        public string Name, ShortName, GuidID, Keeper1, Keeper2, Shirt1, Shorts1, Shirt2, Shorts2, Homepage, AdditionalInfo, PublicComment;
        public bool Cooperation, Dispensation, PromotionBan, Dropped;
        public List<Contact> Contacts = new();
        public List<Player> Players = new();
        public List<Official> Officials = new();
    }

    public class MatchReferee { public int PersonId; public string Type; }

    public class Match
    {
        public int Id, PoolId, VenueId, FieldId, HomeTeamId, AwayTeamId;
        public string Number, Round, State = "", StateShort = "";
        public DateTime Date;
        public int? HomeScore, AwayScore, HalfTimeHomeScore, HalfTimeAwayScore, SecondHalfHomeScore, SecondHalfAwayScore, ShootOutHomeScore, ShootOutAwayScore;
        public List<MatchReferee> Referees = new();
        public bool HasResult => HomeScore.HasValue && AwayScore.HasValue;
    }

    public class Qualification { public string Id, Name, Text, Value; }

    public class Referee
    {
        public int Id, PersonId, Number, DistrictId;
        public string ProfileImageUrl;
        public List<Qualification> Qualifications = new();
    }

    public class Booking { public int PersonId, TeamId, MatchId, Days; public DateTime StartDate, PublicationDate; }
    public class CarPooling { public int Id, MatchId, PersonId; public bool IsCarPool, IsDiet; public decimal Kilometer; }
}
