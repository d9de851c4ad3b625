/*
 * DivisionDTO is a BaseDTO holding a division's id, kept as a string, and its name.
 */
using TalreLio.DAL.SQLite;
using TalreLio.DAL.SQLite.Entity;
using Newtonsoft.Json;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    public class DivisionDTO : BaseDTO
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
