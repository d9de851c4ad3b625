/*
 * Posts team card changes to the app service. One method posts a card together with a previous
 * card id, and the other posts an illegal-team flag for a card. Both set serviceMethod, build a
 * PostPayload, serialize it to UTF-8 XML, log it to the console and post it. ParseDBReturnResponse
 * turns replies into DBReturnOutput, and transport and parse errors both end in RaiseOnFailure.
 */
using System;
using System.Xml.Linq;

namespace TalreLio.DAL.WebService.AppService.DTO {
	public class TeamCardDTO : BaseDTO {
		#region "Output Properties"
		public DBReturnDTO DBReturnOutput { get; private set; }
		#endregion

		#region "Constructors"
		public TeamCardDTO() {
			IsTest = Global.Instance.AppVersion.IsDeveloper;
		}
		#endregion

		#region "Web Service Methods"
		public void SetFromPrevious(int teamCardId, int previousTeamCardId, int userId, int matchId, int teamId) {
			serviceMethod = "SetTeamCardFromPrevious";

			PostPayload payload = new PostPayload();
			payload.AddItem("TeamCard", teamCardId, true);
			payload.AddItem("PreviousTeamCard", previousTeamCardId, true);
			payload.AddItem("User", userId, true);
			payload.AddItem("Match", matchId, true);
			payload.AddItem("Team", teamId, true);

			string xml = payload.ToXml(PostPayload.XmlEncoding.UTF_8);
			System.Console.WriteLine($"POST PAYLOAD: {Environment.NewLine}{xml}");
			RunPostRequest(xml, (string serviceResponse) => {
				ParseDBReturnResponse(serviceResponse);
			}, (System.Exception ex, string description) => {
				RaiseOnFailure(ex, description);
			});
		}

		public void SetLegalIllegal(int teamCardId, int matchId, int teamId, int userId, bool hasIllegalTeam) {
			serviceMethod = "InsertTeamCardIllegalTeam";

			PostPayload payload = new PostPayload();
			payload.AddItem("TeamCard", teamCardId, true);
			payload.AddItem("Match", matchId, true);
			payload.AddItem("Team", teamId, true);
			payload.AddItem("User", userId, true);
			// The boolean is added without the third argument that every id item above passes.
			payload.AddItem("HasIllegalTeam", hasIllegalTeam);

			string xml = payload.ToXml(PostPayload.XmlEncoding.UTF_8);
			System.Console.WriteLine($"POST PAYLOAD: {Environment.NewLine}{xml}");
			RunPostRequest(xml, (string serviceResponse) => {
				ParseDBReturnResponse(serviceResponse);
			}, (System.Exception ex, string description) => {
				RaiseOnFailure(ex, description);
			});
		}
		#endregion

		#region "Parse Methods"
		/// <summary>
		/// Once the reply parses, the root element becomes DBReturnOutput and completion is raised;
		/// otherwise failure is raised and DBReturnOutput keeps its last value.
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
