using System;

namespace TalreLio.DAL.WebService
{
    /// <summary>
    /// An item that AdvancedBaseReactiveViewModel groups by month (GroupDateTime) or by a property.
    /// </summary>
    public class BaseGroupableDTO : BaseDTO
    {
        public DateTime? GroupDateTime { get; set; }
        public int GroupIndex { get; set; }
        public bool IsFirstInGroup { get; set; }
        public bool IsLastInGroup { get; set; }
    }
}
