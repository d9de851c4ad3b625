/*
 * RefereeCardDTO holds a referee's card data and builds itself from XML. ParseSingle parses a
 * whole document, strips namespaces and hands the root to GetSingle. GetSingle reads the card
 * fields and collects the qualifications through RefereeQualification.GetRefQuali. Both return
 * null on any exception, so one bad qualification discards the whole card. GetUnion reads only the
 * Name child of a separate element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using TalreLio.DAL.SQLite;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService.AppService;
using Newtonsoft.Json;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    
    public class RefereeCardDTO
    {
        public int Id { get; set; }
        public int Number { get; set; }
        public string ImageId { get; set; }
        public String ImageUrl { get; set; }

        /// <summary>
        /// Not filled by the parsers in this class.
        /// </summary>
        public Byte[] AcualImageBytes { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }

        public string FirstName { get; set; }
        public string DistrictShortName { get; set; }
        public string DistrictName { get; set; }
        /// <summary>
        /// First and last names are always used; the middle name adds a leading space only when it
        /// has visible characters. First "F", middle "M" and last "L" give "F M L"; with no middle
        /// name the result is "F L".
        /// </summary>
        public string Fullname 
        { 
            get
            {
                var middlename = MiddleName.HasVisibleCharacters() ? " " + MiddleName : "";
                return String.Format("{0}{1} {2}", FirstName, middlename, LastName);
            }
        
        }
        public List<RefereeQualification> RefQualiList;

        public static RefereeCardDTO ParseSingle(string xml)
        {
            try
            {
                XDocument xdoc = XDocument.Parse(xml);

                XElement xroot = xdoc.Root.StripNameSpaces();

                var xCard = GetSingle(xroot);
                

                return xCard;
            }
            catch (Exception exp)
            {
                return null;
            }
        }

        public static RefereeCardDTO GetSingle(XContainer xc) 
        {
            try
            {
                var t = new DAL.WebService.AppService.DTO.RefereeCardDTO();
                
                // The id comes from the RefereeId element and the image id from ProfileImageId. A
                // missing child is passed as null to GetInt or GetString together with the
                // fallback.
                t.Id = xc.Element("RefereeId").GetInt(0);
                t.Number = xc.Element("Number").GetInt(0);
                t.FirstName = xc.Element("FirstName").GetString("");
                t.MiddleName = xc.Element("MiddleName").GetString("");
                t.LastName = xc.Element("LastName").GetString("");
                t.ImageId = xc.Element("ProfileImageId").GetString("");
                t.ImageUrl = xc.Element("ProfileImageUrl").GetString("");
                t.DistrictName = xc.Element("DistrictName").GetString("");
                t.DistrictShortName = xc.Element("DistrictShortName").GetString("");

                
            // Every Qualification element under any Qualifications element is collected, at any
            // depth, in document order.
            var itemsQs = xc.Descendants("Qualifications");
            
            var qsItems = from o in itemsQs.Descendants("Qualification") select o;
            
            t.RefQualiList = new System.Collections.Generic.List<DAL.WebService.AppService.DTO.RefereeQualification>();

            // This instance only serves to call GetRefQuali, which builds a new object each time,
            // so the list holds distinct entries.
            var RefQuali = new DAL.WebService.AppService.DTO.RefereeQualification();

            foreach (var ch in qsItems)
            {

                t.RefQualiList.Add(RefQuali.GetRefQuali(ch));

            }


                return t;
            }
            catch(Exception exp) 
            {
                return null;
            }
        }

       
        /// <param name="xe">Union XElement</param>
        public static string GetUnion(XElement xe)
        {

            return ParseUnionXElement(xe);
        }

        /// <summary>
        /// Returns the Name child's text via GetString, or an empty string if reading throws, for
        /// example on a null element.
        /// </summary>
        public static string ParseUnionXElement(XElement xe)
        {
            try
            {
                var t_name = xe.Element("Name").GetString("");
                
                return t_name;
            }
            catch (Exception exp)
            {
                return "";
            }
        }

    }
}
