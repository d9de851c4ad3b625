/*
 * PlannerTraining describes a training in the planner with its categories and videos. It also
 * carries flags for ownership, whether it can be deleted and whether it can be added to a team. It
 * has no behaviour, and its lists stay null unless the creating code fills them.
 */
using System.Collections.Generic;
using TalreLio.DAL.SQLite;
using TalreLio.DAL.SQLite.Entity;
using Newtonsoft.Json;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    public class PlannerTraining
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        public bool CanBeDeleted { get; set; }

        public List<VideoCategory> Categories { get; set; }

        public bool IsJallalix { get; set; }
        public bool IsMine { get; set; }

        public string PieUrl { get; set; }

        public string Teaser { get; set; }

        public List<Video> Videos { get; set; }
        public bool CanBeAddedToTeam { get; set; }
    }
}
