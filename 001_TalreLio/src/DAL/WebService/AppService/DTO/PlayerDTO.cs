/*
 * Searches a club's players through the app service and parses the reply into PlayerDTO items.
 * Search sets serviceMethod, adds positional GET parameters and runs the request, and its success
 * callback goes to ParseListXml. ParseListXml builds ListOutput through GetList, which creates one
 * PlayerDTO per Player element and fills it with ParseXElement. ParseXml instead fills this
 * instance from a single-record reply, and ParseDBReturnResponse maps a reply to DBReturnOutput.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace TalreLio.DAL.WebService.AppService.DTO {
	public class PlayerDTO : BaseDTO {
		#region "Properties"
		public int Id { get; set; }
		public int PersonId { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string MiddleName { get; set; }
		public DateTime BirthDate { get; set; }
		public int TeamCardPlayerID { get; set; }
		public int Number { get; set; }
		public bool IsPassportActivated { get; set; }
		public string PassportActivatedColor { get; set; }
		#endregion

		#region "Output Properties"
		public List<PlayerDTO> ListOutput { get; private set; }
		public DBReturnDTO DBReturnOutput { get; private set; }
		/// <summary>
		/// Parts with no visible characters are dropped: "Ana", a blank middle name and "Ruiz" give
		/// "Ana Ruiz", while a blank first name leaves a leading space.
		/// </summary>
		public string FullName {
			get {
				string name = "";

				if (Extensions.HasVisibleCharacters(FirstName))
					name += FirstName;
				if (Extensions.HasVisibleCharacters(MiddleName))
					name += " " + MiddleName;
				if (Extensions.HasVisibleCharacters(LastName))
					name += " " + LastName;

				return name;
			}
		}
		/// <summary>
		/// TeamCardPlayerID falls back to 0 when its element is missing, so such a player reads as
		/// not on the card.
		/// </summary>
		public bool IsOnTeamCard { get { return TeamCardPlayerID != 0; } }
		#endregion

		#region "Constructors"
		public PlayerDTO() {
			IsTest = Global.Instance.AppVersion.IsDeveloper;
		}
		#endregion

		#region "Web Service Methods"
		public void Search(int clubId, string playerName, int gender, int squad, int teamCard, int team, int division, string person, int passportActivated) {
			serviceMethod = "SearchPlayer";

			AddRequestParameter(clubId);
			// Only the two string filters go through ToZeroIfEmpty; numeric filters are added as
			// given, and the call order fixes each value's position.
			AddRequestParameter(playerName.ToZeroIfEmpty());
			AddRequestParameter(gender);
			AddRequestParameter(squad);
			AddRequestParameter(teamCard);
			AddRequestParameter(team);
			AddRequestParameter(division);
			AddRequestParameter(person.ToZeroIfEmpty());
			AddRequestParameter(passportActivated);

			RunGetRequest((string serviceResponse) => {
				ParseListXml(serviceResponse);
			}, (System.Exception ex, string description) => {
				RaiseOnFailure(ex, description);
			});
		}
		#endregion

		#region "Parse Methods"
		protected override void ParseXml(string serviceResponse) {
			try {
				base.ParseXml(serviceResponse);

				xdoc = XDocument.Parse(serviceResponse);

				if (ParseXElement(xdoc.Root.StripNameSpaces()))
					RaiseOnComplete();
				else
					RaiseOnFailure("Parsing error");
			} catch (Exception ex) {
				RaiseOnFailure(ex, "Parsing error");
			}
		}

		private bool ParseListXml(string xml) {
			base.ParseXml(xml);

			try {
				xdoc = XDocument.Parse(xml);

				// A null list means GetList hit an exception; an empty list still counts as
				// success and raises completion.
				ListOutput = GetList(xdoc.Root.StripNameSpaces());

				if (ListOutput != null)
					RaiseOnComplete();
				else
					RaiseOnFailure("Parsing error");

				return true;
			} catch (Exception ex) {
				RaiseOnFailure(ex, "Parsing error");
				return false;
			}
		}

		public bool ParseXElement(XElement xe) {
			try {
				// Id, PersonId and BirthDate are read without a fallback, while the remaining
				// fields fall back to 0, "" or false; any exception marks the record as unparsed.
				Id = xe.Element("Id").GetInt();
				PersonId = xe.Element("PersonId").GetInt();
				FirstName = xe.Element("FirstName").GetString("");
				MiddleName = xe.Element("MiddleName").GetString("");
				LastName = xe.Element("LastName").GetString("");
				BirthDate = xe.Element("BirthDate").GetDateTime();
				TeamCardPlayerID = xe.Element("TeamCardPlayerID").GetInt(0);
				Number = xe.Element("Number").GetInt(0);
				IsPassportActivated = xe.Element("IsPassportActivated").GetBoolean(false);
				PassportActivatedColor = xe.Element("PassportActivatedColor").GetString("");

				return true;
			} catch (Exception) {
				return false;
			}
		}

		public static List<PlayerDTO> GetList(XElement xe) {
			try {
				List<PlayerDTO> list = new List<PlayerDTO>();

				// A root with no text at all yields an empty list rather than null.
				if (String.IsNullOrEmpty(xe.Value))
					return list;

				// Descendants matches Player elements at any depth, and an element that fails
				// ParseXElement is dropped without affecting the rest.
				foreach (XElement xElement in xe.Descendants("Player")) {
					PlayerDTO item = new PlayerDTO();
					if (item.ParseXElement(xElement))
						list.Add(item);
				}

				return list;
			} catch (Exception) {
				return null;
			}
		}

		private void ParseDBReturnResponse(string serviceResponse) {
			try {
				base.ParseXml(serviceResponse);

				xdoc = XDocument.Parse(serviceResponse);
				XElement xe = xdoc.Root.StripNameSpaces();

				DBReturnOutput = new DBReturnDTO(xe);

				RaiseOnComplete();
			} catch (Exception ex) {
				RaiseOnFailure(ex, "Parsing error");
			}
		}
		#endregion
	}
}
