/*
 * PlannerTeam is a plain data holder for a team in the planner. It links the team to a division
 * and a squad by id and name, and carries an image id, inline image data and an image URL.
 */
using TalreLio.DAL.SQLite;
using TalreLio.DAL.SQLite.Entity;
using Newtonsoft.Json;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    public class PlannerTeam
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int DivisionId { get; set; }
        public string DivisionName { get; set; }

        public int SquadId { get; set; }
        public string SquadName { get; set; }

       public int ImageId { get; set; }
       public string ImageData { get; set; }
       public string ImageUrl { get; set; }
    }
}
