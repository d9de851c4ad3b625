/*
 * Fetches the squads for a user from the app service and parses them into SquadDTO items.
 * GetSquads sets serviceMethod, adds the user id and runs a GET request whose success callback
 * goes to ParseListXml. That method stores GetList's result in ListOutput and raises completion.
 * It raises failure when the list is null or the XML cannot be parsed.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace TalreLio.DAL.WebService.AppService.DTO {
	public class SquadDTO : BaseDTO {
		#region "Properties"
		public int Id { get; set; }
		public string Name { get; set; }
		#endregion

		#region "Output Properties"
		public List<SquadDTO> ListOutput { get; private set; }
		public DBReturnDTO DBReturnOutput { get; private set; }
		#endregion

		#region "Constructors"
		public SquadDTO() {
			IsTest = Global.Instance.AppVersion.IsDeveloper;
		}
		#endregion

		#region "Web Service Methods"
		public void GetSquads(int userId) {
			serviceMethod = "GetSquads";

			AddRequestParameter(userId);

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

		/// <summary>
		/// Only Id and Name are read; any exception marks the element as unparsed instead of
		/// propagating.
		/// </summary>
		public bool ParseXElement(XElement xe) {
			try {
				Id = xe.Element("Id").GetInt();
				Name = xe.Element("Name").GetString("");
				return true;
			} catch (Exception) {
				return false;
			}
		}

		public static List<SquadDTO> GetList(XElement xe) {
			try {
				List<SquadDTO> list = new List<SquadDTO>();

				// An empty root gives an empty list, and Squad elements that fail ParseXElement
				// are left out, so ListOutput can hold fewer items than the reply.
				if (String.IsNullOrEmpty(xe.Value))
					return list;

				foreach (XElement xElement in xe.Descendants("Squad")) {
					SquadDTO item = new SquadDTO();
					if (item.ParseXElement(xElement))
						list.Add(item);
				}

				return list;
			} catch (Exception) {
				return null;
			}
		}

		/// <summary>
		/// Builds DBReturnOutput from the whole root element and raises completion; a parse
		/// exception raises failure and leaves the previous value.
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
