/*
 * Represents one player on a team card and sends the requests that list, add, update and delete
 * team card players, including players created from a name and birth date. Each request method
 * sets serviceMethod and adds GET parameters or a UTF-8 XML post payload, then passes a callback
 * to BaseDTO's runner. Player lists go through ParseListXml and GetList into ListOutput, and write
 * replies go through ParseDBReturnResponse into DBReturnOutput. ParseXElement fills one instance
 * from one element. TeamCardMatchDTO also calls GetList to build its home and away player lists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Linq;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    public class TeamCardPlayerDTO : BaseDTO
    {

        // PROPERTIES
        public int Id { get; set; }
        public int PersonId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MiddleName { get; set; }
        public DateTime BirthDate { get; set; }
        /// <summary>
        /// Declared nullable, but ParseXElement always assigns it an int, so a parsed player never
        /// carries null here.
        /// </summary>
        public int? Number { get; set; }
        public bool HasDispensation { get; set; }
        public bool IsFictitiousPlayer { get; set; }
        public bool IsUPlayer { get; set; }
        public bool IsECertificate { get; set; }
        public bool IsPassportActivated { get; set; }
        public string PassportActivatedColor { get; set; }
        public bool IsOfficial { get; set; }
        public string OfficialType { get; set; } 

        public List<TeamCardPlayerDTO> homeListOutput { get; private set; } = null;
        public List<TeamCardPlayerDTO> awayListOutput { get; private set; } = null;
        public List<TeamCardPlayerDTO> ListOutput { get; private set; } = null;

        /// <summary>
        /// Filled by ParseDBReturnResponse after Insert, UpdatePlayerAttributes, InsertFictitious
        /// or Delete returns.
        /// </summary>
        public DBReturnDTO<List<int>> DBReturnOutput { get; private set; } = null;
        public bool IsLocal { get; set; } = false;

        /// <summary>
        /// Joins the parts that have visible characters, putting a space before the middle and last
        /// names. Example: FirstName "X", blank MiddleName and LastName "Y" give "X Y". With a
        /// blank FirstName the result starts with a space, as in " Y".
        /// </summary>
        public string FullName
        {
            get
            {
                string ret = "";
                if (this.FirstName.HasVisibleCharacters())
                {
                    ret += this.FirstName;
                }
                if (this.MiddleName.HasVisibleCharacters())
                {
                    ret += " " + this.MiddleName;
                }
                if (this.LastName.HasVisibleCharacters())
                {
                    ret += " " + this.LastName;
                }
                return ret;
            }
        }

        // CONSTRUCTORS
        public TeamCardPlayerDTO()
        {
            // GetList also uses this constructor for every player element it reads.
            this.IsTest = Global.Instance.AppVersion.IsDeveloper; // see BaseDTO for explanation
        }

        // PUBLIC METHODS
        public void GetPlayers(int teamCardId)
        {

            serviceMethod = "GetTeamCardPlayers";

            // use this helper method to add a parameter to the request
            AddRequestParameter(teamCardId);

            // ParseListXml reads the reply, so ListOutput ends up holding every TeamCardPlayer
            // element found in it.
            RunGetRequest(
              serviceResponse => // onComplete action:
              ParseListXml(serviceResponse),
              (ex, description) => // onFailure action:
              RaiseOnFailure(ex, description)
            );
        } // end of GetPlayers

        public void GetHomeTeamPlayers(int id)
        {

            serviceMethod = "GetMatch";

            // use this helper method to add a parameter to the request
            AddRequestParameter(id);

            // Calls the GetMatch service but reads the reply as a player list. Only TeamCardPlayer
            // elements in it, at any depth, end up in ListOutput.
            RunGetRequest(
              serviceResponse => // onComplete action:
              ParseListXml(serviceResponse),
              (ex, description) => // onFailure action:
              RaiseOnFailure(ex, description)
            );
        } // end of GetHomeTeamPlayers

        public void Insert(int teamCardId,
            int matchId,
            int teamId,
            int playerId,
            int number,
            bool hasDispensation,
            int userId)
        {
            serviceMethod = "InsertTeamCardPlayer";

            PostPayload pp = new PostPayload();
            // Id is sent as "0" for a new row, while UpdatePlayerAttributes sends a real Id to the
            // same service method.
            pp.AddItem("Id", "0");
            pp.AddItem("TeamCard", teamCardId);
            pp.AddItem("Match", matchId);
            pp.AddItem("Team", teamId);
            pp.AddItem("Player", playerId);
            pp.AddItem("User", userId);
            pp.AddItem("Number", number);
            pp.AddItem("HasDispensation", hasDispensation);

            var postPayload = pp.ToXml(PostPayload.XmlEncoding.UTF_8);

            Console.WriteLine("POST PAYLOAD: {0}{1}", Environment.NewLine, postPayload);

            // The reply is read into DBReturnOutput, a DBReturnDTO carrying a list of ints.
            RunPostRequest(postPayload,
              serviceResponse => // onComplete action:
              ParseDBReturnResponse(serviceResponse),
              (ex, description) => // onFailure action:
              RaiseOnFailure(ex, description)
            ); // end of RunPostRequest
        } // end of Insert

        public void UpdatePlayerAttributes(int teamCardPlayerId, int number, bool isUPlayer, bool hasDispensation, int userId)
        {
            // Same service method as Insert. It sends the existing row's Id, "0" for the team
            // card, match, team and player fields, and IsUPlayer, which Insert does not send.
            serviceMethod = "InsertTeamCardPlayer";

            PostPayload pp = new PostPayload();
            pp.AddItem("Id", teamCardPlayerId);
            pp.AddItem("TeamCard", "0");
            pp.AddItem("Match", "0");
            pp.AddItem("Team", "0");
            pp.AddItem("Player", "0");
            pp.AddItem("User", userId);
            pp.AddItem("Number", number);
            pp.AddItem("IsUPlayer", isUPlayer);
            pp.AddItem("HasDispensation", hasDispensation);

            var postPayload = pp.ToXml(PostPayload.XmlEncoding.UTF_8);

            Console.WriteLine("POST PAYLOAD: {0}{1}", Environment.NewLine, postPayload);

            RunPostRequest(postPayload,
              serviceResponse => // onComplete action:
              ParseDBReturnResponse(serviceResponse),
              (ex, description) => // onFailure action:
              RaiseOnFailure(ex, description)
            ); // end of RunPostRequest
        }

        public void InsertFictitious(
            int teamCardId, 
            int matchId, 
            int teamId,
            string firstName,
            string lastName,
            DateTime birthDate,
            int userId,
            int clubId)
        {
            serviceMethod = "InsertFictitiousPlayer";

            PostPayload pp = new PostPayload();
            pp.AddItem("TeamCard", teamCardId);
            pp.AddItem("Match", matchId);
            pp.AddItem("Team", teamId);
            pp.AddItem("FirstName", firstName);
            // MiddleName is always sent empty, so a player created here has only a first and last
            // name.
            pp.AddItem("MiddleName", "");
            pp.AddItem("LastName", lastName);
            // BirthDate is sent as DateTime ticks, 100-nanosecond units counted from
            // DateTime.MinValue, not as a date string.
            pp.AddItem("BirthDate", birthDate.Ticks);
            pp.AddItem("User", userId);
            pp.AddItem("Club", clubId);

            var postPayload = pp.ToXml(PostPayload.XmlEncoding.UTF_8);

            Console.WriteLine("POST PAYLOAD: {0}{1}", Environment.NewLine, postPayload);

            RunPostRequest(postPayload,
              serviceResponse => // onComplete action:
              ParseDBReturnResponse(serviceResponse),
              (ex, description) => // onFailure action:
              RaiseOnFailure(ex, description)
            ); // end of RunPostRequest
        } // end of InsertFictitious

        public void Delete(int teamCardPlayerId, int userId)
        {
            serviceMethod = "DeleteTeamCardPlayer";

            // Both ids go as GET parameters, player row first. The reply is read into
            // DBReturnOutput like the POST calls.
            AddRequestParameter(teamCardPlayerId);
            AddRequestParameter(userId);

            RunGetRequest(
              serviceResponse => // onComplete action:
              ParseDBReturnResponse(serviceResponse),
              (ex, description) => // onFailure action:
              RaiseOnFailure(ex, description)
            );
        } // end of Delete

        // PROTECTED METHODS

        protected override void ParseXml(string serviceResponse)
        {
            // Single-player counterpart of the list parse, following the same order. The base copy
            // is stored, the text is parsed, namespaces are stripped, this instance is filled, and
            // completion or failure is raised.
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
                    this.RaiseOnFailure("Parsing error");
                }
            }
            catch (Exception ex)
            {
                this.RaiseOnFailure(ex, "Parsing error");
            }
        } // end of ParseXml

        /// <summary>
        /// Behaves like ParseListXml except when XDocument.Parse throws. In that case it returns
        /// false and raises nothing, so the caller has to report that failure itself.
        /// </summary>
        private bool ParsePlayerListXml(string xml)
        {
            // store a copy of the service response in base class
            base.ParseXml(xml);

            try
            {
                xdoc = XDocument.Parse(xml);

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
            catch (Exception)
            {
                return false;
            }
        } 
        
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

                // A null from GetList means it threw. An empty list is a valid reply and still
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
                return false;
            }
        } // ParseListXml

        /// <summary>
        /// Returns false if any read throws. Fields set before that point keep their new values.
        /// </summary>
        public bool ParseXElement(XElement xe)
        {
            // in case the xml is corrupt ...(or we are out of memory)... have this in place
            // or the application will bomb
            try
            {
                this.Id = xe.Element("Id").GetInt(0);
                this.PersonId = xe.Element("PersonId").GetInt(0);
                this.FirstName = xe.Element("FirstName").GetString("");
                this.MiddleName = xe.Element("MiddleName").GetString("");
                this.LastName = xe.Element("LastName").GetString("");
                this.BirthDate = xe.Element("BirthDate").GetDateTime();
                this.Number = xe.Element("Number").GetInt(0);
                this.HasDispensation = xe.Element("HasDispensation").GetBoolean(false);
                this.IsFictitiousPlayer = xe.Element("IsFictitiousPlayer").GetBoolean(false);
                this.IsUPlayer = xe.Element("IsUPlayer").GetBoolean(false);
                this.IsECertificate = xe.Element("IsECertificate").GetBoolean(false);
                this.IsPassportActivated = xe.Element("IsPassportActivated").GetBoolean(false);
                this.PassportActivatedColor = xe.Element("PassportActivatedColor").GetString("");

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        } // end of ParseXElement

        /// <summary>
        /// Builds one instance for each TeamCardPlayer element at any depth, and skips players
        /// whose ParseXElement fails. No text at all under xe gives an empty list. A null xe throws
        /// on xe.Value and yields null. TeamCardMatchDTO passes a null xe when its HomeTeamPlayers
        /// or AwayTeamPlayers element is absent.
        /// </summary>
        public static List<TeamCardPlayerDTO> GetList(XElement xe)
        {
            try
            {
                List<TeamCardPlayerDTO> retRes = new List<TeamCardPlayerDTO>();

                if (String.IsNullOrEmpty(xe.Value))
                {
                    return retRes;
                }
                var elements = xe.Descendants("TeamCardPlayer");
                foreach (var element in elements)
                {
                    TeamCardPlayerDTO item = new TeamCardPlayerDTO();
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

        private void ParseDBReturnResponse(string serviceResponse)
        {
            try
            {
                base.ParseXml(serviceResponse);
                xdoc = XDocument.Parse(serviceResponse);

                XElement xe = xdoc.Root.StripNameSpaces();
                // The generic form carries a List<int> payload, unlike the plain DBReturnDTO in
                // TeamCardMatchDTO. If its constructor throws, failure is raised and
                // DBReturnOutput keeps its previous value.
                this.DBReturnOutput = new DBReturnDTO<List<int>>(xe);

                this.RaiseOnComplete();
            }
            catch (Exception ex)
            {
                this.RaiseOnFailure(ex, "Parsing error");
            }
        }

    } 
}
