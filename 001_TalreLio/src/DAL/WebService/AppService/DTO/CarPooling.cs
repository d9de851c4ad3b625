using System;
using System.Linq;
using Newtonsoft.Json;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    /// <summary>
    /// DTO class repersants information abot paying expences for a mach from the referee committee.
    /// </summary>        
    public class CarPooling
    {
        /// <summary>
        /// Expense settings for one match: diet, car pool and distance in kilometres.
        /// </summary>
        public int Id { get; set; }
        public Boolean IsDiet { get; set; }
        public Boolean IsCarPool { get; set; }
        public decimal Kilometer { get; set; }
    }

    /// <summary>
    /// Expense settings for a match together with whether diet and car pooling may be claimed.
    /// </summary>
    public class RefereeMatchInfo
    {
        public CarPooling CarPooling { get; set; }
        public Boolean AllowDiet { get; set; }
        public Boolean IsCarpoolingPossible { get; set; }

    }

}
