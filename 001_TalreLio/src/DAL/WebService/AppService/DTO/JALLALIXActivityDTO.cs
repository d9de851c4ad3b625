using System;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;
using System.Collections.Generic;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    /// <summary>
    /// A club activity (GetActivities, GetActivitiesByPeriod), one Activity element each. The
    /// Section fields and IsReloadItem are set by the view model.
    /// </summary>
    public class JALLALIXActivityDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public int SignupCount { get; set; }
        public int TaskCount { get; set; }
        public int SignupType { get; set; }
        public int? MaxParticipants { get; set; }
        public int? ActivityPersonId { get; set; }
        public int StadiumId { get; set; }
        public string StadiumName { get; set; }
        public string StadiumAddress { get; set; }
        public string StadiumNumber { get; set; }
        public string StadiumZip { get; set; }
        public string StadiumCity { get; set; }
        public string StadiumLocalCity { get; set; }
        public double StadiumLatitude { get; set; }
        public double StadiumLongitude { get; set; }
        public string PersonSignedupText { get; set; }
        public string PersonUnRegisterText { get; set; }
        public bool IsChangeStatusOpen { get; set; }
        public bool PersonIsSignedup { get; set; }
        public bool PersonIsUnRegistered { get; set; }
        public List<ActivityFile> Files { get; set; }
        public List<JALLALIXActivityPersonDTO> Persons { get; set; }

        public int SectionIndex { get; set; }
        public bool IsFirstInSection { get; set; }
        public bool IsLastInSection { get; set; }
        public bool IsReloadItem { get; set; }

        /// <summary>
        /// The venue's street and "zip, city", as Stadium.GetAddressText writes them.
        /// </summary>
        public string GetAddressText()
        {
            return new Stadium { Address = StadiumAddress, Zip = StadiumZip, City = StadiumCity }.GetAddressText();
        }

        /// <summary>
        /// Parsed is false when the reply is null or not XML. An empty MaxParticipants or
        /// ActivityPersonId gives null; coordinates use the invariant culture.
        /// </summary>
        public static ParsedList<JALLALIXActivityDTO> ParseList(string xml)
        {
            var result = new ParsedList<JALLALIXActivityDTO>();
            try
            {
                var root = XDocument.Parse(xml).Root.StripNamespaces();
                result.List = root.Descendants("Activity").Select(x => new JALLALIXActivityDTO
                {
                    Id = x.Element("Id").GetInt(0),
                    Name = x.Element("Name").GetString(""),
                    StartTime = x.Element("StartTime").GetDateTime(),
                    EndTime = x.Element("EndTime").GetDateTime(),
                    SignupCount = x.Element("SignupCount").GetInt(0),
                    TaskCount = x.Element("TaskCount").GetInt(0),
                    SignupType = x.Element("SignupType").GetInt(0),
                    MaxParticipants = GetNullableInt(x.Element("MaxParticipants")),
                    ActivityPersonId = GetNullableInt(x.Element("ActivityPersonId")),
                    StadiumId = x.Element("StadiumId").GetInt(0),
                    StadiumName = x.Element("StadiumName").GetString(""),
                    StadiumAddress = x.Element("StadiumAddress").GetString(""),
                    StadiumNumber = x.Element("StadiumNumber").GetString(""),
                    StadiumZip = x.Element("StadiumZip").GetString(""),
                    StadiumCity = x.Element("StadiumCity").GetString(""),
                    StadiumLocalCity = x.Element("StadiumLocalCity").GetString(""),
                    StadiumLatitude = double.Parse(x.Element("StadiumLatitude").GetString("0"), CultureInfo.InvariantCulture),
                    StadiumLongitude = double.Parse(x.Element("StadiumLongitude").GetString("0"), CultureInfo.InvariantCulture),
                    PersonSignedupText = x.Element("PersonSignedupText").GetString(""),
                    PersonUnRegisterText = x.Element("PersonUnRegisterText").GetString(""),
                    IsChangeStatusOpen = x.Element("IsChangeStatusOpen").GetBoolean(false),
                    PersonIsSignedup = x.Element("PersonIsSignedup").GetBoolean(false),
                    PersonIsUnRegistered = x.Element("PersonIsUnRegistered").GetBoolean(false),
                    Files = ActivityFile.GetList(x.Element("Files")),
                    Persons = JALLALIXActivityPersonDTO.GetList(x.Element("Persons"))
                }).ToList();
                result.Parsed = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return result;
        }

        internal static int? GetNullableInt(XElement xe)
        {
            return xe == null || string.IsNullOrWhiteSpace(xe.Value) ? (int?)null : int.Parse(xe.Value);
        }
    }
}
