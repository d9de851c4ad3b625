using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    /// <summary>
    /// A club of the club search and the union lists. Fetch calls GetClub with the plain name,
    /// Search calls SearchClub (the caller sends the name Base64-URL encoded).
    /// </summary>
    public class Club : BaseDTO
    {
        public String ID { get; set; }

        public String Name { get; set; }

        public List<Club> Output { get; private set; }

        public Club()
        {
            IsTest = Global.Instance.AppVersion.IsDeveloper;
        }

        public void Search()
        {
            FetchByMethod("SearchClub");
        }

        /// <summary>
        /// Synchronous parse of a club list; raises failure and returns null on a parse error.
        /// </summary>
        public List<Club> ParseSingle(string serviceResponse)
        {
            try
            {
                return ParseClubs(serviceResponse);
            }
            catch (Exception ex)
            {
                RaiseOnFailure(ex, "Parsing error");
                return null;
            }
        }

        protected override void ParseXml(string serviceResponse)
        {
            try
            {
                Output = ParseClubs(serviceResponse);
                RaiseOnComplete();
            }
            catch (Exception ex)
            {
                RaiseOnFailure(ex, "Parsing error");
            }
        }

        List<Club> ParseClubs(string serviceResponse)
        {
            base.ParseXml(serviceResponse);
            xdoc = XDocument.Parse(serviceResponse);
            return (from o in xdoc.Root.StripNamespaces().Descendants(GetType().Name)
                    select new Club
                    {
                        ID = o.Element("ID").Value,
                        Name = o.Element("Name").Value
                    }).ToList();
        }
    }
}
