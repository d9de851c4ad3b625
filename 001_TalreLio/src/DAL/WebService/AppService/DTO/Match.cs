/*
 * Turns a match service's XML response into a Match object, and the same class also acts as the
 * request object. ParseXml (the override) and ParseSingle both parse the root into a fresh Match
 * stored in Output, then add referees, home and away officials and stadium links to it. ParseXml
 * reports through RaiseOnComplete or RaiseOnFailure, while ParseSingle also reads card messages,
 * HideGoalScore and both team cards, and returns the Match or null. GetTeamCardPlayers writes into
 * Output, so it must run only after Output has been set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using TalreLio.Utils;

namespace TalreLio.DAL.WebService.AppService.DTO
{
	/// <summary>
	/// A parsed Match lives in Output; the fields of the instance that made the request stay unset.
	/// </summary>
	public class Match : BaseDTO
	{
		public string AwayClubID { get; set;}
		public string AwayScore { get; set;}
		public string AwayTeam { get; set;}
		public string AwayTeamId { get; set;}
		public string AwayTeamShort { get; set;}
		/// <summary>
		/// Filled from the Date element by the ISO 8601 extension; a value it cannot parse makes
		/// the whole parse fail.
		/// </summary>
		public DateTime Date { get; set;}
		public string DistrictID { get; set;}
		public string DistrictName { get; set;}
		public string DistrictShortName { get; set;}
		public string FieldID { get; set;}
		public string FieldName { get; set;}
		public string HomeClubID { get; set;}
		public string HomeScore { get; set;}
		public string HomeTeam { get; set;}
		public string HomeTeamId { get; set;}
		public string HomeTeamShort { get; set;}
		public string ID { get; set;}
		/// <summary>
		/// True only when the element text lowercases to "true", so "True" gives true, while "1" or
		/// "yes" give false.
		/// </summary>
		public bool IsMatchResult { get; set;}
		public string MatchState { get; set;}
		public string Number { get; set;}
		public string PoolId { get; set;}
		public string PoolName { get; set;}
		public string Round { get; set;}
		public string RowId { get; set;}
		public string RowName { get; set;}
		public string StadiumAddress { get; set;}
		public string StadiumCity { get; set;}
		public string StadiumId { get; set;}
		public string StadiumLocalCity { get; set;}
		public string StadiumName { get; set;}
		public string StadiumNumber { get; set;}
		public string StadiumZip { get; set;}
		/// <summary>
		/// Parsed with the invariant culture, so "55.676" reads as 55.676 even on a device whose
		/// culture uses a comma as the decimal separator.
		/// </summary>
		public double StadiumLatitude { get; set; }
		public double StadiumLongitude { get; set; }
		public string Time { get; set;}
        public bool HomeHasIllegalTeam { get; set; }
        public bool AwayHasIllegalTeam { get; set; }
		/// <summary>
		/// Set by ParseSingle only; ParseXml leaves it false.
		/// </summary>
		public bool HideGoalScore;
		public bool ShowEditMatchResult;
		
		public bool isbeach;
		public string halfTimeHomeTeamScore;
		public string halfTimeAwayTeamScore;
		public string secondHalfHomeTeamScore;
		public string secondHalfAwayTeamScore;
		public string shootOutHomeTeaScore;
		public string shootOutAwayTeamScore;
		public string homeTeamCardMessage;
		public string awayTeamCardMessage;
		public bool isLoginRequired;
		/// <summary>
		/// Filled only by GetTeamCardPlayers, which ParseSingle calls and ParseXml does not.
		/// </summary>
		public List<TeamCardPlayerDTO> homeTeamCard;
		public List<TeamCardPlayerDTO> awayTeamCard;
		public List<OfficialDTO> homeTeamOfficials;
		public List<OfficialDTO> awayTeamOfficials;
		
		/// <summary>
		/// Stays null, not empty, when the response has no Referee elements, because the list is
		/// created on the first referee found.
		/// </summary>
		public List<Referee> Referees { get; set; }
		
		public List<Match> outputList;
		/// <summary>
		/// Each parse replaces this with a new Match; a failed ParseSingle may leave a half-filled
		/// object here while returning null.
		/// </summary>
		public Match Output { get; private set; }

		public string StadiumInfoHeader { get; set; }
		/// <summary>
		/// After ParseStadiumInfo runs this is never null, even when the stadium XML is missing or
		/// broken.
		/// </summary>
		public StadiumInfo StadiumInfoList { get; private set; }

		/// <summary>
		/// Any exception is swallowed here, so a bad or missing stadium section never fails the
		/// match parse.
		/// </summary>
		private void ParseStadiumInfo(XElement xdoc, Match item)
		{
			try
			{
				// Created before any lookup, so a failure below still leaves an empty StadiumInfo
				// rather than null.
				item.StadiumInfoList = new StadiumInfo ();
				item.StadiumInfoList.ClubStadiums = new List<ClubStadium> ();
				// Each ClubStadium needs both Club and Url children; a missing one throws, and
				// stadiums already added remain while the rest are skipped.
				xdoc.Descendants ("StadiumInfo").Descendants ("ClubStadiums").Descendants ("ClubStadium").Where (o => o != null).ForEach (x => {
					item.StadiumInfoList.ClubStadiums.Add (new ClubStadium
						                                      {  Club = x.Element ("Club").Value,
							                                      Url = x.Element ("Url").Value
						                                      });
				});
				// First() throws when no StadiumInfo element exists; the catch then leaves the
				// header null while the club list stays empty.
				item.StadiumInfoHeader = xdoc.Descendants ("StadiumInfo").First ().Element ("Headline").Value;
			}
			catch (Exception) 
			{
			}
		}

		/// <summary>
		/// Objects built by the parsers also come through here, so each of them reads the developer
		/// flag again.
		/// </summary>
		public Match ()
		{
			IsTest = Global.Instance.AppVersion.IsDeveloper;
		}

		/// <summary>
		/// The method name is stored for the base request code; the parsers do not read it.
		/// </summary>
		public Match (string method)
		{
			serviceMethod = method;
			IsTest = Global.Instance.AppVersion.IsDeveloper;
		}

		#region ServiceRequest info

		/// <summary>
		/// Used when the service call completes: success is signalled by RaiseOnComplete after
		/// every section is parsed, and any exception, including a missing element, goes to
		/// RaiseOnFailure instead.
		/// </summary>
		protected override void ParseXml (string serviceResponse)
		{
			try
			{               
				// The base class handles the response before this type-specific parse.
				base.ParseXml (serviceResponse);
				xdoc = XDocument.Parse(serviceResponse);
				// Every lookup below uses names with no namespace, so it runs on the element
				// StripNamespaces returns and not on xdoc.Root.
				var root = xdoc.Root.StripNamespaces();
				// Each required element read via .Value throws if absent, which aborts the whole
				// parse; card messages and HideGoalScore are not read on this path.
				Output = new Match
				{
					AwayClubID = root.Element("AwayClubID").Value,
					AwayScore = root.Element("AwayScore").Value,
					AwayTeam = root.Element("AwayTeam").Value,
					AwayTeamId = root.Element("AwayTeamId").Value,
					AwayTeamShort = root.Element("AwayTeamShort").Value,
					Date = root.Element("Date").Value.ToDateTimeFromISO8601ExtendedDateString(),
					DistrictID = root.Element("DistrictID").Value,
					DistrictName = root.Element("DistrictName").Value,
					DistrictShortName = root.Element("DistrictShortName").Value,
					FieldID = root.Element("FieldID").Value,
					FieldName = root.Element("FieldName").Value,
					HomeClubID = root.Element("HomeClubID").Value,
					HomeScore = root.Element("HomeScore").Value,
					HomeTeam = root.Element("HomeTeam").Value,
					HomeTeamId = root.Element("HomeTeamId").Value,
					HomeTeamShort = root.Element("HomeTeamShort").Value,
					ID = root.Element("ID").Value,
					IsMatchResult = root.Element("IsMatchResult").Value.ToLower() == "true" ? true : false,
					MatchState = root.Element("MatchState").Value,
					Number = root.Element("Number").Value,
					PoolId = root.Element("PoolId").Value,
					PoolName = root.Element("PoolName").Value,
					Round = root.Element("Round").Value,
					RowId = root.Element("RowId").Value,
					RowName = root.Element("RowName").Value,
					StadiumAddress = root.Element("StadiumAddress").Value,
					StadiumCity = root.Element("StadiumCity").Value,
					StadiumId = root.Element("StadiumId").Value,
					StadiumLocalCity = root.Element("StadiumLocalCity").Value,
					StadiumName = root.Element("StadiumName").Value,
					StadiumNumber = root.Element("StadiumNumber").Value,
					StadiumZip = root.Element("StadiumZip").Value,
					StadiumLatitude = double.Parse(root.Element("StadiumLatitude").Value, System.Globalization.CultureInfo.InvariantCulture),
					StadiumLongitude = double.Parse(root.Element("StadiumLongitude").Value, System.Globalization.CultureInfo.InvariantCulture),
					Time = root.Element("Time").Value,
                    HomeHasIllegalTeam = root.Element("HomeHasIllegalTeam").GetBoolean(),
                    AwayHasIllegalTeam = root.Element("AwayHasIllegalTeam").GetBoolean(),
					isbeach = root.Element("IsBeach").GetBoolean(),
					halfTimeHomeTeamScore = root.Element("HalfTimeHomeTeamScore").GetString(),
					halfTimeAwayTeamScore = root.Element("HalfTimeAwayTeamScore").GetString(),
					secondHalfHomeTeamScore = root.Element("SecondHalfHomeTeamScore").GetString(),
					secondHalfAwayTeamScore = root.Element("SecondHalfAwayTeamScore").GetString(),
					shootOutHomeTeaScore = root.Element("ShootOutHomeTeamScore").GetString(),
					shootOutAwayTeamScore = root.Element("ShootOutAwyTeamScore").GetString(),
					isLoginRequired = root.Element("IsLoginRequired").GetBoolean(),
					ShowEditMatchResult = root.Element("ShowEditMatchResult").GetBoolean()
				};

				// A missing Referees element throws here and fails the parse, while an empty one
				// just leaves Referees null.
				XElement xReferees = root.Element ("Referees");
				var referees = xReferees.Descendants ("Referee").Select (o => o);
				// Descendants finds Referee elements at any depth under Referees, not only direct
				// children.
				foreach (var item in referees) {
					if (Output.Referees == null)
						Output.Referees = new List<Referee> ();

					var reff = new Referee
					{
						ID = item.Element ("ID").Value,
						PersonID = item.Element ("PersonID").Value,
						FirstName = item.Element ("FirstName").Value,
						MiddleName = item.Element ("MiddleName").Value,
						LastName = item.Element ("LastName").Value,
						Type = item.Element ("RefereeType").Value
					};

					Output.Referees.Add(reff);
				}

				// Official lists follow the same lazy creation as referees, so a team with no
				// officials gets null.
				XElement xHomeTeamOfficials = root.Element ("HomeTeamOfficials");
				var homeTeamOfficials = xHomeTeamOfficials.Descendants ("TeamCardOfficial").Select (o => o);
				foreach (var item in homeTeamOfficials) {
					if (Output.homeTeamOfficials == null)
						Output.homeTeamOfficials = new List<OfficialDTO> ();

					var reff = new OfficialDTO
					{
						FirstName = item.Element ("FirstName").Value,
						MiddleName = item.Element ("MiddleName").Value,
						LastName = item.Element ("LastName").Value,
						Type = item.Element ("Type").Value
					};

					Output.homeTeamOfficials.Add (reff);
				}

				XElement xAwayTeamOfficials = root.Element ("AwayTeamOfficials");
				var awayTeamOfficials = xAwayTeamOfficials.Descendants ("TeamCardOfficial").Select (o => o);
				foreach (var item in awayTeamOfficials) {
					if (Output.awayTeamOfficials == null)
						Output.awayTeamOfficials = new List<OfficialDTO> ();

					var reff = new OfficialDTO
					{
						FirstName = item.Element ("FirstName").Value,
						MiddleName = item.Element ("MiddleName").Value,
						LastName = item.Element ("LastName").Value,
						Type = item.Element ("Type").Value
					};

					Output.awayTeamOfficials.Add (reff);
				}
				
				// Runs last, as its failures are swallowed and cannot undo the match data already
				// parsed.
				ParseStadiumInfo (root, Output);	

				// Reached only after all sections above have parsed without an exception.
				RaiseOnComplete();
			} catch(Exception ex) {
				RaiseOnFailure(ex, "Parsing error");
			}
		}
		
		/// <summary>
		/// Synchronous counterpart of ParseXml that also reads card messages, HideGoalScore and
		/// both team cards; it returns the Match, or null after RaiseOnFailure on any exception.
		/// </summary>
		public Match ParseSingle (string serviceResponse)
		{
			try {
				base.ParseXml (serviceResponse);
				xdoc = XDocument.Parse (serviceResponse);
				var root = xdoc.Root.StripNamespaces ();
				// Same field mapping as ParseXml plus HomeTeamcardMessage, AwayTeamcardMessage and
				// HideGoalScore, so each of those elements must be present here.
				Output = new Match
				{
					AwayClubID = root.Element ("AwayClubID").Value,
					AwayScore = root.Element ("AwayScore").Value,
					AwayTeam = root.Element ("AwayTeam").Value,
					AwayTeamId = root.Element ("AwayTeamId").Value,
					AwayTeamShort = root.Element ("AwayTeamShort").Value,
					Date = root.Element ("Date").Value.ToDateTimeFromISO8601ExtendedDateString (),
					DistrictID = root.Element ("DistrictID").Value,
					DistrictName = root.Element ("DistrictName").Value,
					DistrictShortName = root.Element ("DistrictShortName").Value,
					FieldID = root.Element ("FieldID").Value,
					FieldName = root.Element ("FieldName").Value,
					HomeClubID = root.Element ("HomeClubID").Value,
					HomeScore = root.Element ("HomeScore").Value,
					HomeTeam = root.Element ("HomeTeam").Value,
					HomeTeamId = root.Element ("HomeTeamId").Value,
					HomeTeamShort = root.Element ("HomeTeamShort").Value,
					ID = root.Element ("ID").Value,
					IsMatchResult = root.Element ("IsMatchResult").Value.ToLower () == "true" ? true : false,
					MatchState = root.Element ("MatchState").Value,
					Number = root.Element ("Number").Value,
					PoolId = root.Element ("PoolId").Value,
					PoolName = root.Element ("PoolName").Value,
					Round = root.Element ("Round").Value,
					RowId = root.Element ("RowId").Value,
					RowName = root.Element ("RowName").Value,
					StadiumAddress = root.Element ("StadiumAddress").Value,
					StadiumCity = root.Element ("StadiumCity").Value,
					StadiumId = root.Element ("StadiumId").Value,
					StadiumLocalCity = root.Element ("StadiumLocalCity").Value,
					StadiumName = root.Element ("StadiumName").Value,
					StadiumNumber = root.Element ("StadiumNumber").Value,
					StadiumZip = root.Element ("StadiumZip").Value,
					StadiumLatitude = double.Parse (root.Element ("StadiumLatitude").Value, System.Globalization.CultureInfo.InvariantCulture),
					StadiumLongitude = double.Parse (root.Element ("StadiumLongitude").Value, System.Globalization.CultureInfo.InvariantCulture),
					Time = root.Element ("Time").Value,
                    HomeHasIllegalTeam = root.Element("HomeHasIllegalTeam").GetBoolean(),
                    AwayHasIllegalTeam = root.Element("AwayHasIllegalTeam").GetBoolean(),
					isbeach = root.Element("IsBeach").GetBoolean(),
					halfTimeHomeTeamScore = root.Element("HalfTimeHomeTeamScore").GetString(),
					halfTimeAwayTeamScore = root.Element("HalfTimeAwayTeamScore").GetString(),
					secondHalfHomeTeamScore = root.Element("SecondHalfHomeTeamScore").GetString(),
					secondHalfAwayTeamScore = root.Element("SecondHalfAwayTeamScore").GetString(),
					shootOutHomeTeaScore = root.Element("ShootOutHomeTeamScore").GetString(),
					shootOutAwayTeamScore = root.Element("ShootOutAwyTeamScore").GetString(),
					homeTeamCardMessage = root.Element("HomeTeamcardMessage").GetString(),
					awayTeamCardMessage = root.Element("AwayTeamcardMessage").GetString(),
					isLoginRequired = root.Element("IsLoginRequired").GetBoolean(),
					HideGoalScore = root.Element("HideGoalScore").GetBoolean(),
					ShowEditMatchResult = root.Element("ShowEditMatchResult").GetBoolean()
				};

				XElement xReferees = root.Element ("Referees");
				var referees = xReferees.Descendants ("Referee").Select (o => o);
				foreach (var item in referees) {
					if (Output.Referees == null)
						Output.Referees = new List<Referee> ();

					var reff = new Referee
					{
						ID = item.Element ("ID").Value,
						PersonID = item.Element ("PersonID").Value,
						FirstName = item.Element ("FirstName").Value,
						MiddleName = item.Element ("MiddleName").Value,
						LastName = item.Element ("LastName").Value,
						Type = item.Element ("RefereeType").Value
					};

					Output.Referees.Add (reff);
				}

				XElement xHomeTeamOfficials = root.Element ("HomeTeamOfficials");
				var homeTeamOfficials = xHomeTeamOfficials.Descendants ("TeamCardOfficial").Select (o => o);
				foreach (var item in homeTeamOfficials) {
					if (Output.homeTeamOfficials == null)
						Output.homeTeamOfficials = new List<OfficialDTO> ();
					
					var reff = new OfficialDTO
					{
						FirstName = item.Element ("FirstName").Value,
						MiddleName = item.Element ("MiddleName").Value,
						LastName = item.Element ("LastName").Value,
						Type = item.Element ("Type").Value
					};

					Output.homeTeamOfficials.Add (reff);
				}

				XElement xAwayTeamOfficials = root.Element ("AwayTeamOfficials");
				var awayTeamOfficials = xAwayTeamOfficials.Descendants ("TeamCardOfficial").Select (o => o);
				foreach (var item in awayTeamOfficials) {
					if (Output.awayTeamOfficials == null)
						Output.awayTeamOfficials = new List<OfficialDTO> ();

					var reff = new OfficialDTO
					{
						FirstName = item.Element ("FirstName").Value,
						MiddleName = item.Element ("MiddleName").Value,
						LastName = item.Element ("LastName").Value,
						Type = item.Element ("Type").Value
					};

					Output.awayTeamOfficials.Add (reff);
				}

				// Must come after Output is assigned, since it writes the team cards into Output.
				GetTeamCardPlayers (root);
				// Its own catch means a stadium failure still lets this method return the Match.
				ParseStadiumInfo (root, Output);

				return Output;
			} catch (Exception ex) {
				RaiseOnFailure (ex, "Parsing error");
				// The caller gets null, but Output may still hold the partly filled Match.
				return null;
			}
		}

		/// <summary>
		/// Builds both team cards into Output, which must already be set; unlike the referee and
		/// official lists, each card is assigned even when it has no players.
		/// </summary>
		public void GetTeamCardPlayers(XElement root)
		{
			//Away team
			List<TeamCardPlayerDTO> awayTeam = new List<TeamCardPlayerDTO> ();
			// A missing AwayTeamPlayers element throws here; the caller's catch handles it.
			XElement awayPlayers = root.Element ("AwayTeamPlayers");
			var awayTeamPlayers = awayPlayers.Descendants ("TeamCardPlayer").Select (o => o);

			// Each player's Id, Number, BirthDate and flags go through the GetInt, GetDateTime and
			// GetBoolean extensions rather than .Value.
			foreach (var item in awayTeamPlayers) {
				TeamCardPlayerDTO tplayer = new TeamCardPlayerDTO
				{
					Id = item.Element ("Id").GetInt (),
					FirstName = item.Element ("FirstName").GetString (),
					MiddleName = item.Element ("MiddleName").GetString (),
					LastName = item.Element ("LastName").GetString (),
					BirthDate = item.Element ("BirthDate").GetDateTime (),
					Number = item.Element ("Number").GetInt (),
					HasDispensation = item.Element ("HasDispensation").GetBoolean (),
					IsFictitiousPlayer = item.Element ("IsFictitiousPlayer").GetBoolean (),
					IsUPlayer = item.Element ("IsUPlayer").GetBoolean (),
					IsECertificate = item.Element ("IsECertificate").GetBoolean ()
				};
				awayTeam.Add (tplayer);
			}
			// Assigned before the home team is read, so an exception there leaves the away card
			// set and the home card unset.
			Output.awayTeamCard = awayTeam;

			//Home team
			List<TeamCardPlayerDTO> homeTeam = new List<TeamCardPlayerDTO> ();
			// Same mapping as the away team, read from HomeTeamPlayers.
			XElement homePlayers = root.Element ("HomeTeamPlayers");
			var homeTeamPlayers = homePlayers.Descendants ("TeamCardPlayer").Select (o => o);

			foreach (var item in homeTeamPlayers) {
				TeamCardPlayerDTO tplayer = new TeamCardPlayerDTO
				{
					Id = item.Element ("Id").GetInt (),
					FirstName = item.Element ("FirstName").GetString (),
					MiddleName = item.Element ("MiddleName").GetString (),
					LastName = item.Element ("LastName").GetString (),
					BirthDate = item.Element ("BirthDate").GetDateTime (),
					Number = item.Element ("Number").GetInt (),
					HasDispensation = item.Element ("HasDispensation").GetBoolean (),
					IsFictitiousPlayer = item.Element ("IsFictitiousPlayer").GetBoolean (),
					IsUPlayer = item.Element ("IsUPlayer").GetBoolean (),
					IsECertificate = item.Element ("IsECertificate").GetBoolean ()
				};
				homeTeam.Add (tplayer);
			}
			// An empty list when there are no TeamCardPlayer elements, never null once this line
			// is reached.
			Output.homeTeamCard = homeTeam;
		}
		#endregion
	}
}
