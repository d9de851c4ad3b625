/*
 * ModuleDTO holds one course module's dates, times and sign-up flags. GetDate formats its date
 * span and writes a Danish placeholder for any missing end.
 */
using System;
using TalreLio.DAL.SQLite;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.Utils;
using Newtonsoft.Json;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    public class ModuleDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public string TimeFrom { get; set; }
        public string TimeTo { get; set; }
        public bool IsSignedOpen { get; set; }
        public bool IsUserSignedUp { get; set; }

        public bool reloadItem = false;

        /// <summary>
        /// With neither date it returns the placeholder alone; if one date is missing, the
        /// placeholder stands on that side. With both dates, equal values use the long format once,
        /// while different values use GetCourseModulesDateString on both ends.
        /// </summary>
        public string GetDate()
        {
            if (DateTo.IsNull() && DateFrom.IsNull())
            {
                return "Ikke angivet"; 
            }
            else if (DateTo.IsNull())
            {
                return DateHelper.GetLongDateString(DateFrom.Value) + " - ikke angivet";
            }
            else if (DateFrom.IsNull())
            {
                return "ikke angivet -" + DateHelper.GetLongDateString(DateTo.Value);
            }
            else
            {
                return DateFrom.Value != DateTo.Value ? DateHelper.GetCourseModulesDateString(DateFrom.Value) + " - " + DateHelper.GetCourseModulesDateString(DateTo.Value) : DateHelper.GetLongDateString(DateTo.Value);
            }
        }
    }
}
