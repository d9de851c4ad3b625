using System;
using System.Linq;
using System.Xml.Linq;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    /// <summary>
    /// One row per task of an activity and person signed up for it (GetActivityTasks), one
    /// ActivityTaskPerson element each. The task header part is NORRAVIAActivityTaskDTO's; a row
    /// without a person has an empty PersonId.
    /// </summary>
    public class JALLALIXActivityTaskPersonDTO : NORRAVIAActivityTaskDTO
    {
        public int ActivityTaskPersonId { get; set; }
        public int? PersonId { get; set; }
        public int? StatusId { get; set; }
        public string FullName { get; set; }
        public string Comment { get; set; }
        public DateTime? SignupTime { get; set; }
        public bool IsChangeStatusOpen { get; set; }
        public bool PersonCanChangeStatus { get; set; }
        public bool PersonIsSignedup { get; set; }
        public bool PersonIsUnRegistered { get; set; }

        public int SectionIndex { get; set; }
        public bool IsFirstInSection { get; set; }
        public bool IsLastInSection { get; set; }

        /// <summary>
        /// Parsed is false when the reply is null or not XML.
        /// </summary>
        public static ParsedList<JALLALIXActivityTaskPersonDTO> ParseList(string xml)
        {
            var result = new ParsedList<JALLALIXActivityTaskPersonDTO>();
            try
            {
                var root = XDocument.Parse(xml).Root.StripNamespaces();
                result.List = root.Descendants("ActivityTaskPerson").Select(x => new JALLALIXActivityTaskPersonDTO
                {
                    TaskId = x.Element("TaskId").GetInt(0),
                    ActivityTaskId = x.Element("ActivityTaskId").GetInt(0),
                    Name = x.Element("Name").GetString(""),
                    Description = x.Element("Description").GetString(""),
                    ActivityTaskPersonId = x.Element("ActivityTaskPersonId").GetInt(0),
                    PersonId = JALLALIXActivityDTO.GetNullableInt(x.Element("PersonId")),
                    StatusId = JALLALIXActivityDTO.GetNullableInt(x.Element("StatusId")),
                    FullName = x.Element("FullName").GetString(""),
                    Comment = x.Element("Comment").GetString(""),
                    SignupTime = x.Element("SignupTime").GetString("").HasVisibleCharacters() ? x.Element("SignupTime").GetDateTime() : (DateTime?)null,
                    IsChangeStatusOpen = x.Element("IsChangeStatusOpen").GetBoolean(false),
                    PersonCanChangeStatus = x.Element("PersonCanChangeStatus").GetBoolean(false),
                    PersonIsSignedup = x.Element("PersonIsSignedup").GetBoolean(false),
                    PersonIsUnRegistered = x.Element("PersonIsUnRegistered").GetBoolean(false)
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
