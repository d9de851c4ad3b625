/*
 * RefereeQualification holds one qualification's text, id, name and value, which GetRefQuali reads
 * from a Qualification element.
 */
using System.Text;
using System.Xml.Linq;
using TalreLio.DAL.SQLite;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService.AppService;
using Newtonsoft.Json;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    public class RefereeQualification
    {
       public string text { get; set; }
       public string id { get; set; }
       public string name { get; set; }
       public string valueText { get; set; }

       /// <summary>
       /// Uses no state of this instance and returns a new object; the Value element goes into
       /// valueText. There is no try block, so an exception reaches the caller.
       /// </summary>
       public RefereeQualification GetRefQuali(XElement xe)
       {

           var t = new DAL.WebService.AppService.DTO.RefereeQualification();

           t.text = xe.Element("Text").GetString("");
           t.id = xe.Element("Id").GetString("");
           t.name = xe.Element("Name").GetString("");
           t.valueText = xe.Element("Value").GetString("");
         


           return t;

       }

    }
}
