/*
 * Theme is a BaseDTO holding a numeric id and a name.
 */
using TalreLio.DAL.SQLite;
using TalreLio.DAL.SQLite.Entity;
using Newtonsoft.Json;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    public class Theme : BaseDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
