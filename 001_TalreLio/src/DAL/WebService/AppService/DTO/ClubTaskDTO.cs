using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    /// <summary>
    /// A volunteer task of a club (GetClubTasks), one ClubTask element each, with its helpers in
    /// Persons. The Section fields are set by the view model when it groups the list by Category.
    /// </summary>
    [JsonObject]
    public class ClubTaskDTO
    {
        public int Id { get; set; }
        public int ClubId { get; set; }
        public int ClubTaskPersonId { get; set; }
        public int SignUpCount { get; set; }
        public string Name { get; set; }
        public string ClubName { get; set; }
        public string Category { get; set; }
        public string HeaderColor { get; set; }
        public string HoursText { get; set; }
        public string ShortDescription { get; set; }
        public string PersonsWantedText { get; set; }
        public string PersonSignUpText { get; set; }
        public string PersonUnRegisterText { get; set; }
        public bool IsChangeStatusOpen { get; set; }
        public bool IsResponsible { get; set; }
        public bool PersonIsSignedUp { get; set; }
        public bool PersonIsUnRegistered { get; set; }
        public List<ClubTaskPersonDTO> Persons { get; set; }

        public int SectionIndex { get; set; }
        public bool IsFirstInSection { get; set; }
        public bool IsLastInSection { get; set; }

        /// <summary>
        /// Parsed is false when the reply is null or not XML.
        /// </summary>
        public static ParsedList<ClubTaskDTO> ParseList(string xml)
        {
            var result = new ParsedList<ClubTaskDTO>();
            try
            {
                var root = XDocument.Parse(xml).Root.StripNamespaces();
                result.List = root.Descendants("ClubTask").Select(x => new ClubTaskDTO
                {
                    Id = x.Element("Id").GetInt(0),
                    ClubId = x.Element("ClubId").GetInt(0),
                    ClubTaskPersonId = x.Element("ClubTaskPersonId").GetInt(0),
                    SignUpCount = x.Element("SignUpCount").GetInt(0),
                    Name = x.Element("Name").GetString(""),
                    ClubName = x.Element("ClubName").GetString(""),
                    Category = x.Element("Category").GetString(""),
                    HeaderColor = x.Element("HeaderColor").GetString(""),
                    HoursText = x.Element("HoursText").GetString(""),
                    ShortDescription = x.Element("ShortDescription").GetString(""),
                    PersonsWantedText = x.Element("PersonsWantedText").GetString(""),
                    PersonSignUpText = x.Element("PersonSignUpText").GetString(""),
                    PersonUnRegisterText = x.Element("PersonUnRegisterText").GetString(""),
                    IsChangeStatusOpen = x.Element("IsChangeStatusOpen").GetBoolean(false),
                    IsResponsible = x.Element("IsResponsible").GetBoolean(false),
                    PersonIsSignedUp = x.Element("PersonIsSignedUp").GetBoolean(false),
                    PersonIsUnRegistered = x.Element("PersonIsUnRegistered").GetBoolean(false),
                    Persons = ClubTaskPersonDTO.GetList(x.Element("Persons"))
                }).ToList();
                result.Parsed = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return result;
        }
    }
}
