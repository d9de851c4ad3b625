/*
 * Sends requests to the app service to add and remove officials and exposes the parsed result.
 * Each call first sets serviceMethod, then builds its input and runs the request: an XML POST
 * payload for the inserts, ordered GET parameters for the delete. The success callback hands the
 * reply to ParseDBReturnResponse, which fills DBReturnOutput and raises completion. Transport
 * errors and parse exceptions both end in RaiseOnFailure.
 */
using System;
using System.Xml.Linq;

namespace TalreLio.DAL.WebService.AppService.DTO {
	public class OfficialDTO : BaseDTO {
		#region "Properties"
		public string FirstName { get; set; }
		public string MiddleName { get; set; }
		public string LastName { get; set; }
		public string Type { get; set; }
		#endregion

		#region "Output Properties"
		public DBReturnDTO DBReturnOutput { get; private set; }
		#endregion

		#region "Constructors"
		public OfficialDTO() {
			IsTest = Global.Instance.AppVersion.IsDeveloper;
		}
		#endregion

		#region "Web Service Methods"
		/// <summary>
		/// Inserts an official keyed by an existing team card; the other overload keys it by match
		/// and team instead, and both use the same service method.
		/// </summary>
		public void Insert(int teamCardId, int targetPersonOrUserId, int adminUserId, int number) {
			serviceMethod = "InsertOfficial";

			PostPayload payload = new PostPayload();
			payload.AddItem("TeamCard", teamCardId, true);
			payload.AddItem("Person", targetPersonOrUserId, true);
			payload.AddItem("User", adminUserId, true);
			payload.AddItem("Number", number, true);

			// The payload is serialized to UTF-8 XML and echoed to the console before it is
			// posted.
			string xml = payload.ToXml(PostPayload.XmlEncoding.UTF_8);
			System.Console.WriteLine($"POST PAYLOAD: {Environment.NewLine}{xml}");
			RunPostRequest(xml, (string serviceResponse) => {
				ParseDBReturnResponse(serviceResponse);
			}, (System.Exception ex, string description) => {
				RaiseOnFailure(ex, description);
			});
		}

		public void Insert(int matchId, int teamId, int targetPersonOrUserId, int adminUserId, int number) {
			serviceMethod = "InsertOfficial";

			PostPayload payload = new PostPayload();
			payload.AddItem("Match", matchId, true);
			payload.AddItem("Team", teamId, true);
			payload.AddItem("Person", targetPersonOrUserId, true);
			payload.AddItem("User", adminUserId, true);
			payload.AddItem("Number", number, true);

			string xml = payload.ToXml(PostPayload.XmlEncoding.UTF_8);
			System.Console.WriteLine($"POST PAYLOAD: {Environment.NewLine}{xml}");
			RunPostRequest(xml, (string serviceResponse) => {
				ParseDBReturnResponse(serviceResponse);
			}, (System.Exception ex, string description) => {
				RaiseOnFailure(ex, description);
			});
		}

		public void Delete(int teamCardId, int number, int adminUserId) {
			serviceMethod = "DeleteOfficial";

			// These parameters carry no names, so the order of these calls is the only thing that
			// tells them apart.
			AddRequestParameter(teamCardId);
			AddRequestParameter(number);
			AddRequestParameter(adminUserId);

			RunGetRequest((string serviceResponse) => {
				ParseDBReturnResponse(serviceResponse);
			}, (System.Exception ex, string description) => {
				RaiseOnFailure(ex, description);
			});
		}
		#endregion

		#region "Parse Methods"
		/// <summary>
		/// DBReturnOutput is assigned only once the reply parses as XML; on any exception it keeps
		/// its earlier value and failure is raised instead.
		/// </summary>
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
