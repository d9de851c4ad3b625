/*
 * PlannerTrainingCategory groups PlannerTraining entries under a named category with a
 * description, teaser and image URL.
 */
using System.Collections.Generic;
using TalreLio.DAL.SQLite;
using TalreLio.DAL.SQLite.Entity;
using Newtonsoft.Json;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    public class PlannerTrainingCategory
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        public string PieUrl { get; set; }
        public string Teaser { get; set; }

        /// <summary>
        /// Json.NET reads and writes this list under the key "Trainings", not under the property
        /// name.
        /// </summary>
        [JsonProperty("Trainings")]
        public List<PlannerTraining> TrainingSegments { get; set; }
    }
}
