using System;
using System.Collections.Generic;
using System.Linq;
using TalreLio.Utils;


namespace TalreLio.DAL.WebService.AppService.DTO
{
    /// <summary>
    /// Class for handling WebService calls to GetCountries (AppService.svc)
    /// </summary>
    public class Country : BaseDTO
    {
        #region Properties

        /// <summary>
        /// Identifier read from the Id element with a default of 0.
        /// </summary>
        public int ID { get; set; }
        public string Name { get; set; }
        public string Shorten { get; set; }

        public List<Country> ListOutput { get; private set; }

        #endregion


        #region Constructor(s)

        /// <summary>
        /// Default (parameterless) constructor.
        /// Notice: If you want to run this single you must call the FetchAll method,
        /// otherwise just use this class as Transfer Object.
        /// </summary>
        public Country()
        {
            // IsTest follows the developer build flag. Parsed items are also built through this
            // constructor, so every Country instance carries the flag.
            IsTest = Global.Instance.AppVersion.IsDeveloper;
        }

        /// <summary>
        /// Constructor for creating an instance with the specified values
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="shorten"></param>
        public Country(int id, string name, string shorten)
        {
            ID = id;
            Name = name;
            Shorten = shorten;

            // The value constructor sets IsTest as well, so the flag does not depend on which
            // constructor was used.
            IsTest = Global.Instance.AppVersion.IsDeveloper;
        }

        #endregion


        #region Web Service Method(s)

        /// <summary>
        /// Run async request for fetching all countries
        /// </summary>
        public void FetchAll()
        {
            // serviceMethod must be set before Fetch, so the request goes to GetCountries and not
            // to a method set earlier on this instance.
            serviceMethod = "GetCountries";
            Fetch();
        }

        /// <summary>
        /// Parse a service response into a list of Country objects.
        /// </summary>
        /// <param name="serviceResponse"></param>
        /// <returns></returns>
        public List<Country> ParseSingle(string serviceResponse)
        {
            // ParseXml reports failure through events, not exceptions. After a failed parse,
            // ListOutput may still be null or hold an earlier list, so check the failure event
            // rather than the return value.
            ParseXml(serviceResponse);
            return ListOutput;
        }

        /// <summary>
        /// This is an abstract method from BaseDTO class. Implemented by each DTO class.
        /// </summary>
        /// <param name="serviceResponse"></param>
        protected override void ParseXml(string serviceResponse)
        {
            try
            {
                base.ParseXml(serviceResponse);

                xdoc = System.Xml.Linq.XDocument.Parse(serviceResponse);

                // Namespaces are stripped first so the plain name "Country" matches. Matching
                // elements are taken from any depth under the root.
                var posts = xdoc.Root.StripNameSpaces().Descendants("Country")
                    .Select(o => o);

                ListOutput = new List<Country>();

                if (posts == null)
                {
                    RaiseOnFailure("Parsing error");
                    return;
                }

                // An element that fails to parse comes back as null and is skipped. One bad
                // element drops only itself, and completion is still raised.
                foreach (var element in posts)
                {
                    Country item = ParseItemElement(element);
                    if (item != null)
                        ListOutput.Add(item);
                }

                // Completion is raised only after every element has been processed, so handlers
                // see the full list.
                RaiseOnComplete();
            }
            catch (Exception ex)
            {
                RaiseOnFailure(ex, "Parsing error");
            }
        }
        #endregion


        #region Private Methods
        /* ======================================= 
         * UTILITY METHODS
         * ======================================= */
        /// <summary>
        /// Parse a Country XElement into a filled Country
        /// </summary>
        /// <param name="xe">Xelement object that contains a serialized Country object</param>
        /// <returns>Country object that contains whats in the XElement or NULL</returns>
        private Country ParseItemElement(System.Xml.Linq.XElement xe)
        {
            try
            {
                // A missing Name or ShortName element throws on .Value, and the whole item is then
                // discarded. Id falls back to 0.
                var temp = new Country
                {
                    ID = xe.Element("Id").GetInt(0),
                    Name = xe.Element("Name").Value,
                    Shorten = xe.Element("ShortName").Value
                };

                return temp;
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
    }
}
