/*
 * Searches a club's responsible persons through the app service and turns the reply into
 * ResponsibleDTO items with display helpers. Get sets serviceMethod, adds positional GET
 * parameters and runs the request. A blank reply is reported as EMPTY_RESPONSE; otherwise
 * ParseListXml builds ListOutput through GetList, which creates one item per Person element via
 * ParseXElement. FullName, AddressView and YearView format the parsed fields for display.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Linq;
using TalreLio.Localization;

namespace TalreLio.DAL.WebService.AppService.DTO {
	public class ResponsibleDTO : BaseDTO {
		#region "Properties"
		public int Id { get; set; }
		public string FirstName { get; set; }
		public string MiddleName { get; set; }
		public string LastName { get; set; }
		public int UserId { get; set; }
		public bool IsUser { get; set; }
		public string Address { get; set; }
		public string Zip { get; set; }
		public string City { get; set; }
		public DateTime BirthDate { get; set; }
		public bool IsPassportActivated { get; set; }
		public string PassportActivatedColor { get; set; }
		#endregion

		#region "Output Properties"
		/// <summary>
		/// Failure description that Get raises when the service returns nothing but whitespace; it
		/// is public and static, so handlers can compare a failure description against it.
		/// </summary>
		public static string EMPTY_RESPONSE = "empty_response";
		public List<ResponsibleDTO> ListOutput { get; private set; }
		public DBReturnDTO DBReturnOutput { get; private set; }
		/// <summary>
		/// A space is written only when something already precedes it: a blank first name with
		/// "Berg" gives "Berg", and "Eva", "Lind", "Berg" gives "Eva Lind Berg".
		/// </summary>
		public string FullName {
			get {
				StringBuilder stringBuilder = new StringBuilder();

				if (Extensions.HasVisibleCharacters(FirstName))
					stringBuilder.Append(FirstName);
				if (Extensions.HasVisibleCharacters(MiddleName)) {
					if (stringBuilder.Length == 0)
						stringBuilder.Append(MiddleName);
					else
						stringBuilder.AppendFormat(" {0}", MiddleName);
				}
				if (Extensions.HasVisibleCharacters(LastName)) {
					if (stringBuilder.Length == 0)
						stringBuilder.Append(LastName);
					else
						stringBuilder.AppendFormat(" {0}", LastName);
				}

				return stringBuilder.ToString();
			}
		}
		public string AddressView { 
			get {
				return $"{Zip} {City}";
			}
		}
		/// <summary>
		/// Shows the last two digits of a four-digit year after a translated label, so 1987 becomes
		/// '87; an undefined BirthDate gives an empty string.
		/// </summary>
		public string YearView {
			get {
				return BirthDate.IsUndefined() ? "" : $"{TranslationManager.Get("year2")} '{BirthDate.Year.ToString().Substring(2, 2)}";
			}
		}
		/// <summary>
		/// No parse method in this class sets this value; it keeps whatever a caller assigns.
		/// </summary>
		public Global.TeamCardOfficial OfficialTypeFlags { get; set; }
		#endregion

		#region "Constructors"
		public ResponsibleDTO() {
			IsTest = Global.Instance.AppVersion.IsDeveloper;
		}
		#endregion

		#region "Web Service Methods"
		public void Get(int clubId, string name, int gender, string address, string team, string person, int passportActivated) {
			serviceMethod = "SearchResponsible";

			AddRequestParameter(clubId);
			// Name, address and team go in unchanged, while person goes through ToZeroIfEmpty; the
			// order of these calls fixes each value's position.
			AddRequestParameter(name);
			AddRequestParameter(gender);
			AddRequestParameter(address);
			AddRequestParameter(team);
			AddRequestParameter(person.ToZeroIfEmpty());
			AddRequestParameter(passportActivated);

			RunGetRequest((string serviceResponse) => {
				// Blank replies are caught here, before any XML parsing, so they surface as
				// EMPTY_RESPONSE rather than as a parsing error.
				if (serviceResponse.IsNullEmptyOrWhiteSpace()) {
					RaiseOnFailure(EMPTY_RESPONSE);
					return;
				}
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
				Id = xe.Element("Id").GetInt();
				FirstName = xe.Element("FirstName").GetString("");
				MiddleName = xe.Element("MiddleName").GetString("");
				LastName = xe.Element("LastName").GetString("");
				UserId = xe.Element("UserId").GetInt();
				IsUser = xe.Element("IsUser").GetBoolean();
				Address = xe.Element("Address").GetString("");
				Zip = xe.Element("Zip").GetString("");
				City = xe.Element("City").GetString("");
				IsPassportActivated = xe.Element("IsPassportActivated").GetBoolean(false);
				PassportActivatedColor = xe.Element("PassportActivatedColor").GetString("");

				// BirthDate must be in day-month-year form such as "05-03-1987". Any other text
				// throws, which makes this method return false and GetList skip the person. A
				// missing or empty value leaves BirthDate unchanged.
				string dt = xe.Element("BirthDate").GetString("");
				if (!String.IsNullOrEmpty(dt))
					BirthDate = DateTime.ParseExact(dt, "dd-MM-yyyy", null);

				return true;
			} catch (Exception) {
				return false;
			}
		}

		public static List<ResponsibleDTO> GetList(XElement xe) {
			try {
				List<ResponsibleDTO> list = new List<ResponsibleDTO>();

				if (String.IsNullOrEmpty(xe.Value))
					return list;

				// Person elements are matched at any depth. An empty root returns an empty list,
				// and only an exception yields null.
				foreach (XElement xElement in xe.Descendants("Person")) {
					ResponsibleDTO item = new ResponsibleDTO();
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
