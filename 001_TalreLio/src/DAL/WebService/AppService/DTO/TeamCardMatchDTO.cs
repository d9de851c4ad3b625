/*
 * Holds one match and its two team cards as read from the app service, and sends the requests that
 * fetch open team cards or post a responsible id for a team card. Each request method sets
 * serviceMethod and adds GET parameters or a UTF-8 XML post payload, then hands BaseDTO's runner a
 * completion callback. List replies go through ParseListXml and GetList into ListOutput, and
 * update replies go through ParseDBReturnResponse into DBReturnOutput. Every path ends in
 * RaiseOnComplete or RaiseOnFailure. ParseXElement maps one Match element onto the properties, and
 * GetList reuses it to build one new instance per Match element. The remaining members work out
 * display names, a result string and the start moment from the parsed fields and the local clock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    /*
        This is an example of a DTO derived from BaseDTO
        There are two main roles of the DTO
        Firstly, it will prepare and store the data that the server has sent for this object to contain using std xml format.
        This means the service return data will be parsed and the details stored in a simpler class form
        The second role is a container to store the data from the client and use it when calling a service....
        ... most likely for a service that does an insert or update
    */

    public class TeamCardMatchDTO : BaseDTO

    {

        // PROPERTIES
        public string AwayClubID { get; set; }
        public int AwayPreviousTeamCardId { get; set; }
        public string AwayScore { get; set; }
        public string AwayTeam { get; set; }
        public string AwayTeamId { get; set; }
        public string AwayTeamShort { get; set; }
        /// <summary>
        /// Match day. IsBeforeMatchTime uses only its date part, while GetMatchDateTime keeps the
        /// day and replaces the time of day with Time when Time is readable.
        /// </summary>
        public DateTime Date { get; set; }
        public string DistrictID { get; set; }
        public string DistrictName { get; set; }
        public string DistrictShortName { get; set; }
        public string FieldID { get; set; }
        public string FieldName { get; set; }
        public string HomeClubID { get; set; }
        public int HomePreviousTeamCardId { get; set; }
        public string HomeScore { get; set; }
        public string HomeTeam { get; set; }
        public string HomeTeamId { get; set; }
        public string HomeTeamShort { get; set; }
        public int Id { get; set; }
        public bool IsMatchResult { get; set; }
        public string MatchState { get; set; }
        public string Number { get; set; }
        public string PoolId { get; set; }
        public string PoolName { get; set; }
        public string Round { get; set; }
        public string RowId { get; set; }
        public string RowName { get; set; }
        public string StadiumAddress { get; set; }
        public string StadiumCity { get; set; }
        public string StadiumId { get; set; }
        public string StadiumLocalCity { get; set; }
        public string StadiumName { get; set; }
        public string StadiumNumber { get; set; }
        public string StadiumZip { get; set; }
        public double StadiumLatitude { get; set; }
        public double StadiumLongitude { get; set; }
        /// <summary>
        /// Start time as text in hours:minutes form, such as "18:30". MatchTime and
        /// GetMatchDateTime parse it in different ways, so both must be checked when its format
        /// changes.
        /// </summary>
        public string Time { get; set; }
        /// <summary>
        /// Stays null until ParseXElement meets a first Referee element, so a match without
        /// referees has null here rather than an empty list.
        /// </summary>
        public List<Referee> Referees { get; set; }
        public bool HomeTeamCard { get; set; }
        public bool AwayTeamCard { get; set; }
        /// <summary>
        /// Comes from TeamCardPlayerDTO.GetList. It is null when the element is absent or could not
        /// be read, and an empty list when the element has no text.
        /// </summary>
        public List<TeamCardPlayerDTO> HomeTeamPlayers { get; set; }
        public List<TeamCardPlayerDTO> AwayTeamPlayers { get; set; }
        public int HomeTeamCardId { get; set; }
        public int AwayTeamCardId { get; set; }
        public bool HomeTeamcardResponsible { get; set; }
        public bool AwayTeamcardResponsible { get; set; }
        public bool HideIsUPlayer { get; set; }
        public bool HasIllegalTeamOnTeamCard { get; set; }
        public bool HomeHasIllegalTeam { get; set; }
        public bool AwayHasIllegalTeam { get; set; }
        public string DisplayText1 { get; set; }
        public string DisplayText2 { get; set; }
        public string DisplayScoreText { get; set; }

        // ACCESSORS
        public List<TeamCardMatchDTO> ListOutput { get; private set; } = null;
        /// <summary>
        /// Set only by ParseDBReturnResponse, after the reply to UpdateTeamCardResponsible arrives.
        /// </summary>
        public DBReturnDTO DBReturnOutput { get; private set; } = null;

        /// <summary>
        /// When Time cannot be parsed, TryParse leaves the out value at TimeSpan.Zero. So "18:30"
        /// gives 18:30:00, and "" or "abc" gives 00:00:00.
        /// </summary>
        private TimeSpan MatchTime
        {
            get
            {
                TimeSpan.TryParse(this.Time, out TimeSpan result);
                return result;
            }
        }

        /// <summary>
        /// True while the match is still ahead of the local clock. Any later day counts, an earlier
        /// day never does, and on the match day the parsed time must be later than now. Example:
        /// match today with Time "18:30" gives true at 14:00 and false at 19:00. An unreadable Time
        /// yields 00:00, so on the match day the result is false.
        /// </summary>
        public bool IsBeforeMatchTime
        {
            get
            {
                // Date = Date of match
                // Match Time = Time of match
                // Message user if this is true to check if user know that match has not started yet
                if (Date.Date < DateTime.Now.Date)
                {
                    return false;
                }
                else if (Date.Date == DateTime.Now.Date)
                {
                    if (this.MatchTime != TimeSpan.MinValue)
                        return this.MatchTime > DateTime.Now.TimeOfDay;
                    else
                        return false;
                }
                return true;
            }
        }

        // CONSTRUCTORS
        public TeamCardMatchDTO()
        {
            // GetList also uses this constructor for each parsed match, so list items get the same
            // IsTest value.
            this.IsTest = Global.Instance.AppVersion.IsDeveloper; // see BaseDTO for explanation
        }

        /// <summary>
        /// Presets serviceMethod, but each request method below writes its own name over it before
        /// sending.
        /// </summary>
        public TeamCardMatchDTO(string method)
        {

            this.serviceMethod = method;
            this.IsTest = Global.Instance.AppVersion.IsDeveloper; // see BaseDTO for explanation
        }

        // PUBLIC METHODS

        public void GetOpenTeamCard(int userId, bool showOnlyMine)
        {

            serviceMethod = "GetOpenTeamCard";

            // use this helper method to add a parameter to the request
            AddRequestParameter(userId);

            // use this helper method to add a parameter to the request
            AddRequestParameter(showOnlyMine.ToString());

            // The flag is added as bool.ToString text, "True" or "False". ParseListXml reads the
            // reply, fills ListOutput and raises completion or failure.
            RunGetRequest(
              serviceResponse => // onComplete action:
              ParseListXml(serviceResponse),
              (ex, description) => // onFailure action:
              RaiseOnFailure(ex, description)

              );

        } // end of GetOpenTeamCard

        public void UpdateTeamCardResponsible(int teamCardId, int responsibleId, int userId, int matchId, int teamId)
        {
            serviceMethod = "UpdateTeamCardResponsible";

            PostPayload pp = new PostPayload();
            pp.AddItem("TeamCard", teamCardId, true);
            pp.AddItem("Responsible", responsibleId, true);
            pp.AddItem("User", userId, true);
            pp.AddItem("Match", matchId, true);
            pp.AddItem("Team", teamId, true);

            // Serialised as UTF-8 XML and written to the console before posting, so the exact
            // request body shows up in the log.
            var postPayload = pp.ToXml(PostPayload.XmlEncoding.UTF_8);

            Console.WriteLine("POST PAYLOAD: {0}{1}", Environment.NewLine, postPayload);

            // The reply goes into DBReturnOutput through ParseDBReturnResponse and leaves the
            // match properties untouched.
            RunPostRequest(postPayload,
              serviceResponse => // onComplete action:
              ParseDBReturnResponse(serviceResponse),
              (ex, description) => // onFailure action:
              RaiseOnFailure(ex, description)
            ); // end of RunPostRequest
        } // end of UpdateTeamCardResponsible

        // PROTECTED METHODS
        protected override void ParseXml(string serviceResponse)
        {
            // Fills this instance from a single-match reply. base.ParseXml runs first, the root
            // passes through StripNameSpaces, and ParseXElement then looks up elements by plain
            // name. Any exception ends in RaiseOnFailure, with the exception passed on.
            try
            {
                base.ParseXml(serviceResponse);
                xdoc = XDocument.Parse(serviceResponse);

                if (this.ParseXElement(xdoc.Root.StripNameSpaces()))
                {
                    this.RaiseOnComplete();
                }
                else
                {
                    // ParseXElement returned false because one of its reads threw. No exception
                    // object is available here, only the message.
                    this.RaiseOnFailure("Parsing error");
                }
            }
            catch (Exception ex)
            {
                this.RaiseOnFailure(ex, "Parsing error");
            }
        } // end of ParseXml


        /// <summary>
        /// Always returns true once the document has parsed, even when GetList failed and the
        /// failure was raised. False means XDocument.Parse threw, and the failure is raised in that
        /// case.
        /// </summary>
        private bool ParseListXml(string xml)
        {
            // store a copy of the service response in base class
            base.ParseXml(xml);

            try
            {
                xdoc = XDocument.Parse(xml);

                // GetList returns null only when it threw. The null check below therefore
                // separates a failed read from an empty result, and an empty result still
                // completes.
                this.ListOutput = GetList(xdoc.Root.StripNameSpaces());

                if (this.ListOutput != null)
                {
                    this.RaiseOnComplete();
                }
                else
                {
                    this.RaiseOnFailure("Parsing error");
                }
                return true;
            }
            catch (Exception ex)
            {
                this.RaiseOnFailure(ex, "Parsing error");
                // The failure has already been raised on the line above. The false only tells the
                // caller that parsing stopped.
                return false;
            }
        } // ParseListXml

        /// <summary>
        /// Returns false if any step throws. Fields assigned before the throwing step keep their
        /// new values, so a false result can leave the instance partly updated.
        /// </summary>
        public bool ParseXElement(XElement xe)
        {
            // in case the xml is corrupt ...(or we are out of memory)... have this in place
            // or the application will bomb
            try
            {
                this.AwayClubID = xe.Element("AwayClubID").GetString("");
                this.AwayPreviousTeamCardId = xe.Element("AwayPreviousTeamCardId").GetInt(0);
                this.AwayScore = xe.Element("AwayScore").GetString("");
                this.AwayTeam = xe.Element("AwayTeam").GetString("");
                this.AwayTeamId = xe.Element("AwayTeamId").GetString("");
                this.AwayTeamShort = xe.Element("AwayTeamShort").GetString("");
                this.Date = xe.Element("Date").GetDateTime();
                this.DistrictID = xe.Element("DistrictID").GetString("");
                this.DistrictName = xe.Element("DistrictName").GetString("");
                this.DistrictShortName = xe.Element("DistrictShortName").GetString("");
                this.FieldID = xe.Element("FieldID").GetString("");
                this.FieldName = xe.Element("FieldName").GetString("");
                this.HomeClubID = xe.Element("HomeClubID").GetString("");
                this.HomePreviousTeamCardId = xe.Element("HomePreviousTeamCardId").GetInt(0);
                this.HomeScore = xe.Element("HomeScore").GetString("");
                this.HomeTeam = xe.Element("HomeTeam").GetString("");
                this.HomeTeamId = xe.Element("HomeTeamId").GetString("");
                this.HomeTeamShort = xe.Element("HomeTeamShort").GetString("");
                // Here the element is "ID" in capitals, while TeamCardPlayerDTO reads "Id".
                // Element names are case-sensitive in LINQ to XML.
                this.Id = xe.Element("ID").GetInt(0);
                this.IsMatchResult = xe.Element("IsMatchResult").GetBoolean(false);
                this.MatchState = xe.Element("MatchState").GetString("");
                this.Number = xe.Element("Number").GetString("");
                this.PoolId = xe.Element("PoolId").GetString("");
                this.PoolName = xe.Element("PoolName").GetString("");
                this.Round = xe.Element("Round").GetString("");
                this.RowId = xe.Element("RowId").GetString("");
                this.RowName = xe.Element("RowName").GetString("");
                this.StadiumAddress = xe.Element("StadiumAddress").GetString("");
                this.StadiumCity = xe.Element("StadiumCity").GetString("");
                this.StadiumId = xe.Element("StadiumId").GetString("");
                this.StadiumLocalCity = xe.Element("StadiumLocalCity").GetString("");
                this.StadiumName = xe.Element("StadiumName").GetString("");
                this.StadiumNumber = xe.Element("StadiumNumber").GetString("");
                this.StadiumZip = xe.Element("StadiumZip").GetString("");
                // Parsed with the invariant culture so the decimal point is read the same on every
                // device locale. A missing element or a value that is not a number gives 0.
                Double.TryParse(xe.Element("StadiumLatitude")?.Value, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out double stadiumLatitude);
                Double.TryParse(xe.Element("StadiumLongitude")?.Value, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out double stadiumLongitude);
                this.StadiumLatitude = stadiumLatitude;
                this.StadiumLongitude = stadiumLongitude;
                this.Time = xe.Element("Time").GetString("");
                this.HomeTeamCard = xe.Element("HomeTeamCard").GetBoolean(false);
                this.AwayTeamCard = xe.Element("AwayTeamCard").GetBoolean(false);
                // An absent HomeTeamPlayers or AwayTeamPlayers element makes GetList return null,
                // and that null is stored as is.
                this.HomeTeamPlayers = TeamCardPlayerDTO.GetList(xe.Element("HomeTeamPlayers"));
                this.AwayTeamPlayers = TeamCardPlayerDTO.GetList(xe.Element("AwayTeamPlayers"));
                this.HomeTeamCardId = xe.Element("HomeTeamCardId").GetInt(0);
                this.AwayTeamCardId = xe.Element("AwayTeamCardId").GetInt(0);
                this.HomeTeamcardResponsible = xe.Element("HomeTeamcardResponsible").GetBoolean(false);
                this.AwayTeamcardResponsible = xe.Element("AwayTeamcardResponsible").GetBoolean(false);
                this.HideIsUPlayer = xe.Element("HideIsUPlayer").GetBoolean(false);
                this.HasIllegalTeamOnTeamCard = xe.Element("HasIllegalTeamOnTeamCard").GetBoolean(false);
                this.HomeHasIllegalTeam = xe.Element("HomeHasIllegalTeam").GetBoolean(false);
                this.AwayHasIllegalTeam = xe.Element("AwayHasIllegalTeam").GetBoolean(false);
                var refereesElement = xe.Element("Referees");
                if (refereesElement != null)
                {
                    // För varje element i listan
                    var elements = refereesElement.Descendants("Referee").Select(o => o);
                    foreach (var element in elements)
                    {
                        // The list is created on the first referee and never cleared here. Calling
                        // ParseXElement again on the same instance therefore appends to the
                        // referees it already holds.
                        if (this.Referees == null)
                        {
                            this.Referees = new List<Referee>();
                        }

                        // All six child elements must exist, because .Value on an absent one
                        // throws NullReferenceException. The outer catch turns that into false for
                        // the whole match, and GetList then leaves the match out. The RefereeType
                        // element maps to Type.
                        var referee = new Referee
                        {
                            ID = element.Element("ID").Value,
                            PersonID = element.Element("PersonID").Value,
                            FirstName = element.Element("FirstName").Value,
                            MiddleName = element.Element("MiddleName").Value,
                            LastName = element.Element("LastName").Value,
                            Type = element.Element("RefereeType").Value,
                        };

                        this.Referees.Add(referee);
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        } // end of ParseXElement

        /// <summary>
        /// Builds a fresh instance for each Match element found at any depth under xe. An element
        /// with no text at all, such as an empty root, gives an empty list, and a match whose
        /// ParseXElement fails is skipped. A null xe or any other exception gives null, which
        /// ParseListXml reports as a failure.
        /// </summary>
        public static List<TeamCardMatchDTO> GetList(XElement xe)
        {
            try
            {
                List<TeamCardMatchDTO> retRes = new List<TeamCardMatchDTO>();

                if (String.IsNullOrEmpty(xe.Value))
                {
                    return retRes;
                }
                var elements = xe.Descendants("Match");
                foreach (var element in elements)
                {
                    TeamCardMatchDTO item = new TeamCardMatchDTO();
                    if (item.ParseXElement(element))
                    {
                        retRes.Add(item);
                    }
                }
                return retRes;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Wraps the stripped root in a DBReturnDTO and raises completion. If parsing or the
        /// DBReturnDTO constructor throws, failure is raised instead and DBReturnOutput keeps its
        /// previous value.
        /// </summary>
        private void ParseDBReturnResponse(string serviceResponse)
        {
            try
            {
                base.ParseXml(serviceResponse);
                xdoc = XDocument.Parse(serviceResponse);

                XElement xe = xdoc.Root.StripNameSpaces();
                this.DBReturnOutput = new DBReturnDTO(xe);

                this.RaiseOnComplete();
            }
            catch (Exception ex)
            {
                this.RaiseOnFailure(ex, "Parsing error");
            }
        }
        /// <summary>
        /// Uses HomeTeamShort only when the full name is longer than
        /// Global.Instance.MaxLongTeamNameLength and the short name has content. Example with a
        /// limit of 20: a 25-character name with short form "ABC" gives "ABC", and an 18-character
        /// name is returned whole. A null HomeTeam throws inside the try and gives "".
        /// </summary>
        public string SelectHomeTeamName()
        {
            try
            {
                if (this.HomeTeam.Length > Global.Instance.MaxLongTeamNameLength && !this.HomeTeamShort.IsNullEmptyOrWhiteSpace())
                {
                    return this.HomeTeamShort;
                }
                return this.HomeTeam;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Same rule as SelectHomeTeamName, applied to AwayTeam and AwayTeamShort.
        /// </summary>
        public string SelectAwayTeamName()
        {
            try
            {
                if (this.AwayTeam.Length > Global.Instance.MaxLongTeamNameLength && !this.AwayTeamShort.IsNullEmptyOrWhiteSpace())
                {
                    return this.AwayTeamShort;
                }
                return this.AwayTeam;
            }
            catch (Exception)
            {
                return "";
            }
        }
        /// <summary>
        /// A MatchState with visible characters wins and is returned trimmed. Otherwise, when
        /// IsMatchResult is set, the scores are joined, so HomeScore "2" and AwayScore "1" give "2
        /// - 1". Otherwise the result is empty.
        /// </summary>
        public string GetMatchResult()
        {
            try
            {
                if (this.MatchState.HasVisibleCharacters())
                {
                    return this.MatchState.Trim();
                }

                if (this.IsMatchResult)
                {
                    return string.Format("{0} - {1}", this.HomeScore, this.AwayScore);
                }

                return string.Empty;
            }
            catch (Exception)
            {
                return "";
            }
        }
        /// <summary>
        /// Combines Date's year, month and day with the hours and minutes in Time, with seconds
        /// always 0. Example: Time "18:30" gives Date's day at 18:30:00, and a third part as in
        /// "18:30:15" is ignored. A blank or colon-free Time returns Date unchanged. Values the
        /// DateTime constructor rejects, such as hour 25, throw and also fall back to Date.
        /// </summary>
        public DateTime GetMatchDateTime()
        {
            try
            {
                if (!this.Time.HasVisibleCharacters() || !this.Time.Contains(":"))
                {
                    return this.Date;
                }
                var t = this.Time.Split(':');
                int hours = t[0].ToInt();
                int minutes = t[1].ToInt();
                var dateTime = new DateTime(this.Date.Year, this.Date.Month, this.Date.Day, hours, minutes, 0);
                return dateTime;
            }
            catch (Exception)
            {
                return this.Date;
            }
        }

        /// <summary>
        /// Compares raw tick counts of the local clock and GetMatchDateTime, so it turns true as
        /// soon as the start time passes. Without a usable Time, Date itself is the boundary.
        /// </summary>
        public bool IsMatchPlayed()
        {
            try
            {
                var now = DateTime.Now.Ticks;
                var matchTime = this.GetMatchDateTime().Ticks;
                return now > matchTime;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

}
