/*
 * ActivityFile holds one file entry of an activity and builds lists of them from XML. GetList
 * walks every ActivityFile descendant and keeps only those that ParseXElement reads without an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Linq;
using System.Data;
using TalreLio.DAL.SQLite;
using TalreLio.DAL.SQLite.Entity;
using Newtonsoft.Json;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    public class ActivityFile
    {
        public int ActvityID { get; set; }
        public int ID { get; set; }
        public string Name { get; set; }
        public string DownloadUrl { get; set; }

        public static List<ActivityFile> GetList(XElement xe)
        {
            try
            {
                List<ActivityFile> l = new List<ActivityFile>();

                // XElement.Value joins all descendant text, so an element with no text yields an
                // empty list without scanning.
                if(string.IsNullOrEmpty(xe.Value))
                {
                    return l;
                }

                foreach (XElement x in xe.Descendants("ActivityFile"))
                {
                    ActivityFile dto = new ActivityFile();
                    if (dto.ParseXElement(x))
                        l.Add(dto);
                }

                return l;
            }
            catch (Exception)
            {
                // Any exception, for example a null xe, makes the result null, which is different
                // from the empty list above.
                return null;
            }
        }

        public bool ParseXElement(XElement xe)
        {
            try
            {
                // Element returns null for a missing child, and that null is passed to GetInt or
                // GetString together with the fallback. If any step throws, false is returned and
                // the fields read so far are kept.
                ID = xe.Element("ID").GetInt(0);
                ActvityID = xe.Element("ActvityID").GetInt(0);
                Name = xe.Element("Name").GetString("");
                DownloadUrl = xe.Element("DownloadUrl").GetString("");

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
