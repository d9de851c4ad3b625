using System.Collections.Generic;

namespace TalreLio.DAL.WebService
{
    /// <summary>
    /// Result of the static ParseList of the activity and club-task DTOs. Parsed is false when the
    /// reply is missing or not readable; List is then empty.
    /// </summary>
    public class ParsedList<T>
    {
        public bool Parsed { get; set; }
        public List<T> List { get; set; } = new List<T>();
    }
}
