using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    /// <summary>
    /// A club contact: the team contact's assignment and person, plus the division it belongs to.
    /// Fetched by GetClubContact with the ClubId parameter.
    /// </summary>
    public class ClubContact : TeamContacts
    {
        public string Division { get; set; }

        public int DivisionId { get; set; }

        public new List<ClubContact> Output { get; private set; }

        protected override void ParseXml(string serviceResponse)
        {
            try
            {
                RawResponse = serviceResponse;
                xdoc = XDocument.Parse(serviceResponse);
                Output = new List<ClubContact>();

                foreach (var item in xdoc.Root.StripNamespaces().Descendants(GetType().Name))
                {
                    Output.Add(new ClubContact
                    {
                        AssignmentId = item.Element("AssignmentId").Value,
                        AssignmentName = item.Element("AssignmentName").Value,
                        PersonEmail = item.Element("PersonEmail").Value,
                        PersonLastname = item.Element("PersonLastname").Value,
                        PersonMobile = item.Element("PersonMobile").Value,
                        PersonName = item.Element("PersonName").Value,
                        PersonPhone = item.Element("PersonPhone").Value,
                        PersonWorkEmail = item.Element("PersonWorkEmail").Value,
                        PersonWorkMobile = item.Element("PersonWorkMobile").Value,
                        PersonWorkPhone = item.Element("PersonWorkPhone").Value,
                        Division = item.Element("Division").Value,
                        DivisionId = item.Element("DivisionId").GetInt(0)
                    });
                }
                RaiseOnComplete();
            }
            catch (Exception ex)
            {
                RaiseOnFailure(ex, "Parsing error");
            }
        }
    }
}
