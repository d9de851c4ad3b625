/*
 * PlannerTeamTraining ties a PlannerTraining to a team on an optional date, with start and end
 * times kept as strings.
 */
using System;
using TalreLio.DAL.SQLite;
using TalreLio.DAL.SQLite.Entity;
using Newtonsoft.Json;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    public class PlannerTeamTraining
    {
        public string Id { get; set; }
        public string TeamId { get; set; }
        public DateTime? Date { get; set; }

        public String FromTime { get; set; }
        public String ToTime { get; set; }

        public PlannerTraining Training { get; set; }
    }

}
