/*
 * Fetches a user's three calendar URLs from the GetUserContent web service method and reports the
 * outcome through the base DTO's completion and failure events.
 */
using System;
using TalreLio.DAL.WebService;
using System.Xml.Linq;

namespace TalreLio.ViewModel.Base
{
	public class UserContentDTO : BaseDTO
	{
		public string RefereeCalendarURL { get; set; }
		public string MyTeamCalendarURL { get; set; }
		public string MyActivitiesCalendarURL { get; set; }

		public UserContentDTO() : base()
		{
			IsTest = true;
		}


		public void Fetch(int userId)
		{
			serviceMethod = "GetUserContent";
			AddRequestParameter(userId);
			// The success callback parses the response; a failed request raises OnFailure with the
			// service's exception and description.
			RunGetRequest((string serviceResponse) => {
				ParseXml(serviceResponse);
			}, (exception, description) => {
				RaiseOnFailure(exception, description);
			});
		}


		protected override void ParseXml(string serviceResponse)
		{
			try
			{
				base.ParseXml(serviceResponse);
				xdoc = XDocument.Parse(serviceResponse);
				// OnComplete fires only when all three URL elements were read; a false result or
				// any thrown exception raises OnFailure with "Parsing error".
				if (ParseXElement(xdoc.Root.StripNameSpaces()))
				{
					RaiseOnComplete();
				}
				else {
					RaiseOnFailure("Parsing error");
				}

			}
			catch (Exception ex)
			{
				RaiseOnFailure(ex, "Parsing error");
			}
		}


		public bool ParseXElement(XElement xe)
		{
			try
			{
				RefereeCalendarURL = xe.Element("RefereeCalendarURL").GetString("");
				MyTeamCalendarURL = xe.Element("MyTeamCalendarURL").GetString("");
				MyActivitiesCalendarURL = xe.Element("MyActivitiesCalendarURL").GetString("");
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

	}
}
