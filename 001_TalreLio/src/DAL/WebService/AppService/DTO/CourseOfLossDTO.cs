/*
 * CourseOfLossDTO is a BaseDTO carrying an id, a name and a home-team loss flag.
 */
using TalreLio.DAL.SQLite;
using TalreLio.DAL.SQLite.Entity;
using Newtonsoft.Json;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    public class CourseOfLossDTO : BaseDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool HomeTeamLoss { get; set; }
    }
}
