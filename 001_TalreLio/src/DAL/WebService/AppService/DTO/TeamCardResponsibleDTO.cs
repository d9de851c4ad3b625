/*
 * Loads the responsible person and three official slots for one team card and match from the app
 * service. Get sets serviceMethod, adds four positional GET parameters including isEdit, and runs
 * the request. The reply goes to ParseXml, which reads the root element as a single record through
 * ParseXElement and raises completion. It raises failure instead when parsing throws or
 * ParseXElement returns false.
 */
using System;
using System.Xml.Linq;

namespace TalreLio.DAL.WebService.AppService.DTO {
	public class TeamCardResponsibleDTO : BaseDTO {
		#region "Properties"
		public int Id { get; set; }
		public int TeamId { get; set; }
		public string TeamName { get; set; }
		public int MatchId { get; set; }
		/// <summary>
		/// The responsible person and each official slot share one shape: an id, a display string,
		/// a passport activated flag and a passport color.
		/// </summary>
		public int TeamcardResponsibleId { get; set; }
		public string TeamcardResponsible { get; set; }
		public bool TeamcardResponsibleIsPassportActivated { get; set; }
		public string TeamcardResponsiblePassportActivatedColor { get; set; }
		public int Official1Id { get; set; }
		public string Official1 { get; set; }
		public bool Official1IsPassportActivated { get; set; }
		public string Official1PassportActivatedColor { get; set; }
		public int Official2Id { get; set; }
		public string Official2 { get; set; }
		public bool Official2IsPassportActivated { get; set; }
		public string Official2PassportActivatedColor { get; set; }
		public int Official3Id { get; set; }
		public string Official3 { get; set; }
		public bool Official3IsPassportActivated { get; set; }
		public string Official3PassportActivatedColor { get; set; }

		public bool ShowResponsible { get; set; }
		#endregion

		#region "Constructors"
		public TeamCardResponsibleDTO() {
			IsTest = Global.Instance.AppVersion.IsDeveloper;
		}
		#endregion

		#region "Web Service Methods"
		public void Get(int teamCardId, int matchId, int teamId, bool isEdit) {
			serviceMethod = "GetTeamCardResponsible";

			AddRequestParameter(teamCardId);
			AddRequestParameter(matchId);
			AddRequestParameter(teamId);
			// None of these values is named, so the order of the calls sets each one's position,
			// with isEdit last.
			AddRequestParameter(isEdit);

			RunGetRequest((string serviceResponse) => {
				ParseXml(serviceResponse);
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

				// The reply's root element is the record itself rather than a list wrapper, so no
				// descendant search is done.
				if (ParseXElement(xdoc.Root.StripNameSpaces()))
					RaiseOnComplete();
				else
					RaiseOnFailure("Parsing error");
			} catch (Exception ex) {
				RaiseOnFailure(ex, "Parsing error");
			}
		}

		public bool ParseXElement(XElement xe) {
			try {
				// Integer ids are read with GetInt() and no fallback, while strings fall back to
				// "" and flags to false. An exception from any read returns false but leaves the
				// fields assigned before it in place.
				Id = xe.Element("Id").GetInt();
				MatchId = xe.Element("MatchId").GetInt();
				Official1 = xe.Element("Official1").GetString("");
				Official1Id = xe.Element("Official1Id").GetInt();
				Official1IsPassportActivated = xe.Element("Official1IsPassportActivated").GetBoolean(false);
				Official1PassportActivatedColor = xe.Element("Official1PassportActivatedColor").GetString("");
				Official2 = xe.Element("Official2").GetString("");
				Official2Id = xe.Element("Official2Id").GetInt();
				Official2IsPassportActivated = xe.Element("Official2IsPassportActivated").GetBoolean(false);
				Official2PassportActivatedColor = xe.Element("Official2PassportActivatedColor").GetString("");
				Official3 = xe.Element("Official3").GetString("");
				Official3Id = xe.Element("Official3Id").GetInt();
				Official3IsPassportActivated = xe.Element("Official3IsPassportActivated").GetBoolean(false);
				Official3PassportActivatedColor = xe.Element("Official3PassportActivatedColor").GetString("");
				ShowResponsible = xe.Element("ShowResponsible").GetBoolean(false);
				TeamId = xe.Element("TeamId").GetInt();
				TeamName = xe.Element("TeamName").GetString("");
				TeamcardResponsible = xe.Element("TeamcardResponsible").GetString("");
				TeamcardResponsibleId = xe.Element("TeamcardResponsibleId").GetInt();
				TeamcardResponsibleIsPassportActivated = xe.Element("TeamcardResponsibleIsPassportActivated").GetBoolean(false);
				TeamcardResponsiblePassportActivatedColor = xe.Element("TeamcardResponsiblePassportActivatedColor").GetString("");
				return true;
			} catch (Exception) {
				return false;
			}
		}
		#endregion
	}
}
