using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    /// <summary>
    /// A participant of an activity: the club-task helper's fields (ActivityPerson elements), with
    /// the comment read as well.
    /// </summary>
    public class JALLALIXActivityPersonDTO : ClubTaskPersonDTO
    {
        /// <summary>
        /// Empty list for an empty element, null on an unexpected error; entries that fail to parse
        /// are skipped.
        /// </summary>
        public static new List<JALLALIXActivityPersonDTO> GetList(XElement xe)
        {
            try
            {
                var l = new List<JALLALIXActivityPersonDTO>();
                foreach (XElement x in xe.Descendants("ActivityPerson"))
                {
                    var dto = new JALLALIXActivityPersonDTO();
                    if (dto.ParseXElement(x))
                    {
                        dto.Comment = x.Element("Comment").GetString("");
                        l.Add(dto);
                    }
                }
                return l;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
