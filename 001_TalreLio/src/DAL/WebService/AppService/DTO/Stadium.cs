/*
 * Fetches stadiums from the app service and parses the XML reply into Stadium objects collected in
 * Output. Each of the three fetch methods names a service method, sends a Request built from the
 * inherited URL, parameters and headers, and routes the reply to ParseXml or ParseJson. ParseXml
 * accepts either a list of Stadium elements or a lone venue at the root. Both of its paths, and
 * ParseSingleVenueById, attach the club links and headline found under StadiumInfo through
 * ParseStadiumInfo. Results are reported through the inherited OnComplete and OnFailure events,
 * and GetAddressText formats one parsed venue as display lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TalreLio.Utils;
using System.Globalization;
using TalreLio.DAL.WebService;
	
namespace TalreLio.DAL.WebService.AppService.DTO
{
    public class Stadium : BaseDTO
    {
        #region Element classes        
        

	
	        /// <summary>
	        /// Element Address in XSD (string)
	        /// </summary>
	        public string Address
        {
            get;
            set;
        }
        

	
	        /// <summary>
	        /// Element AlternativeName in XSD (string)
	        /// </summary>
	        public string AlternativeName
        {
            get;
            set;
        }
        

	
	        /// <summary>
	        /// Element City in XSD (string)
	        /// </summary>
	        public string City
        {
            get;
            set;
        }
        

	
	        /// <summary>
	        /// Element DistrictID in XSD (string)
	        /// </summary>
	        public string DistrictID
        {
            get;
            set;
        }
        

	
	        /// <summary>
	        /// Element DistrictName in XSD (string)
	        /// </summary>
	        public string DistrictName
        {
            get;
            set;
        }
        

	
	        /// <summary>
	        /// Element Email in XSD (string)
	        /// </summary>
	        public string Email
        {
            get;
            set;
        }
        

	
	        /// <summary>
	        /// Element ID in XSD (string)
	        /// </summary>
	        public string ID
        {
            get;
            set;
        }
        

	
	        /// <summary>
	        /// Element IsPrimary in XSD (string)
	        /// </summary>
	        public bool IsPrimary
        {
            // Parsed as true only when the element text is "true" in any letter case; "1" or "yes"
            // give false.
            get;
            set;
        }
        

	
	        /// <summary>
	        /// Element LocalCity in XSD (string)
	        /// </summary>
	        public string LocalCity
        {
            get;
            set;
        }
        

	
	        /// <summary>
	        /// Element Name in XSD (string)
	        /// </summary>
	        public string Name
        {
            get;
            set;
        }
        

	
	        /// <summary>
	        /// Element Number in XSD (string)
	        /// </summary>
	        public string Number
        {
            get;
            set;
        }
        

	
	        /// <summary>
	        /// Element Phone in XSD (string)
	        /// </summary>
	        public string Phone
        {
            get;
            set;
        }
        

	
	        /// <summary>
	        /// Element ShortName in XSD (string)
	        /// </summary>
	        public string ShortName
        {
            get;
            set;
        }
        

	
	        /// <summary>
	        /// Element WebPage in XSD (string)
	        /// </summary>
	        public string WebPage
        {
            get;
            set;
        }
        

	
	        /// <summary>
	        /// Element Zip in XSD (string)
	        /// </summary>
	        public string Zip
        {
            get;
            set;
        }

        /// <summary>
        /// Element Latitude in XSD (string)
        /// </summary>
        public double Latitude
        {
            get;
            set;
        }
        
        /// <summary>
        /// Element Longitude in XSD (string)
        /// </summary>
        public double Longitude
        {
            get;
            set;
        }
        #endregion
                    
        #region Complex element classes        
            
		
		
        /// <summary>
        /// Each ParseXml or ParseSingleVenueById call starts a new list here, so results from two
        /// replies are not mixed.
        /// </summary>
        public List<Stadium> Output { get; private set; }

        /// <summary>
        /// Taken from the Headline under the first StadiumInfo element. ParseSingleVenueById first
        /// sets it from a root-level Headline, and a StadiumInfo headline then replaces that value.
        /// </summary>
        public string StadiumInfoHeader
        {
            get;
            set;
        }

        /// <summary>
        /// ParseStadiumInfo assigns a new instance on each venue it parses.
        /// </summary>
        public StadiumInfo StadiumInfoList
        {
            get;
            set;
        }
        #endregion
                
         
		
		/// <summary>
		/// serviceMethod is not set here; each Fetch method assigns it just before sending.
		/// </summary>
		public Stadium()
		{
			IsTest = Global.Instance.AppVersion.IsDeveloper;
		}
		
		
		
		/// <summary>
		/// Handles two reply shapes: a list of Stadium elements, or a single venue whose fields sit
		/// directly under the root (the GetStadium reply). When no Stadium descendant exists, the
		/// root itself is read as one venue if it has an ID element; otherwise Output stays empty.
		/// </summary>
		protected override void ParseXml (string serviceResponse) 
		{
			
			// The outer catch covers a reply that fails to load as XML. The inner catch covers
			// missing or malformed venue fields. Both raise OnFailure with the same message.
			try
			{
 				base.ParseXml(serviceResponse);
				RawResponse = serviceResponse;
				xdoc = XDocument.Parse(serviceResponse);
				// Matches Stadium elements at any depth, so a list wrapped in container elements
				// is still found.
				var response = LinqHelper.StripNamespaces(xdoc.Root).Descendants(GetType().Name).Select(o => o);
				Output = new List<Stadium>();
				
                try
                {
                    // Zero matches with no root ID is an empty search reply and completes with
                    // an empty list. Otherwise zero matches means the single-venue shape; if the
                    // root lacks any of the other fields, the parse throws and OnFailure is raised.
                    if (response.Count() < 1 && xdoc.Root.Element("ID") == null)
                    {
                        // Output is already an empty list here, so listeners see zero results
                        // rather than null.
                        RaiseOnComplete();
                    }
                    else if (response.Count() < 1)
                    {
                        // The root is read as one venue. An absent element makes Element(...)
                        // return null and .Value throw. double.Parse with the invariant culture
                        // reads "59.5" as 59.5 whatever the device culture, and throws
                        // FormatException on empty or comma-decimal text.
                        var listObject = new Stadium
                        {
                            #region Element aplication
                            
                                Address = xdoc.Root.Element("Address").Value,                            AlternativeName = xdoc.Root.Element("AlternativeName").Value,                            City = xdoc.Root.Element("City").Value,                            DistrictID = xdoc.Root.Element("DistrictID").Value,                            DistrictName = xdoc.Root.Element("DistrictName").Value,                            Email = xdoc.Root.Element("Email").Value,                            ID = xdoc.Root.Element("ID").Value,                            IsPrimary = xdoc.Root.Element("IsPrimary").Value.ToLower() == "true",                            LocalCity = xdoc.Root.Element("LocalCity").Value,                            Name = xdoc.Root.Element("Name").Value,                            Number = xdoc.Root.Element("Number").Value,                            Phone = xdoc.Root.Element("Phone").Value,                            ShortName = xdoc.Root.Element("ShortName").Value,                            WebPage = xdoc.Root.Element("WebPage").Value,                            Zip = xdoc.Root.Element("Zip").Value,                            Latitude = double.Parse(xdoc.Root.Element("Latitude").Value, CultureInfo.InvariantCulture),                            Longitude = double.Parse(xdoc.Root.Element("Longitude").Value, CultureInfo.InvariantCulture),
                            #endregion
                            
                        };
                        // Runs before the venue is added and completion is raised, so listeners
                        // already see its club links and headline.
                        ParseStadiumInfo(xdoc.Root, listObject);
                        Output.Add(listObject);
                        RaiseOnComplete();
                    }
                    else
                    {
                        if (response == null)
                        {
                            RaiseOnFailure("Parsing error");
                            return;
                        }
                        // Each Stadium element is read in turn. One bad element ends the loop:
                        // Output keeps the venues before it, and OnFailure is raised instead of
                        // OnComplete.
                        foreach (var item in response)
                        {
                            var listObject = new Stadium
                            {
                                #region Element aplication
                                
                                        Address = item.Element("Address").Value,                            AlternativeName = item.Element("AlternativeName").Value,                            City = item.Element("City").Value,                            DistrictID = item.Element("DistrictID").Value,                            DistrictName = item.Element("DistrictName").Value,                            Email = item.Element("Email").Value,                            ID = item.Element("ID").Value,                            IsPrimary = item.Element("IsPrimary").Value.ToLower() == "true",                            LocalCity = item.Element("LocalCity").Value,                            Name = item.Element("Name").Value,                            Number = item.Element("Number").Value,                            Phone = item.Element("Phone").Value,                            ShortName = item.Element("ShortName").Value,                            WebPage = item.Element("WebPage").Value,                            Zip = item.Element("Zip").Value,                            Latitude = double.Parse(item.Element("Latitude").Value, CultureInfo.InvariantCulture),                            Longitude = double.Parse(item.Element("Longitude").Value, CultureInfo.InvariantCulture),
                                #endregion
                                
                            };
                            // Passes the Stadium element itself, so club links are searched only
                            // beneath this venue, not across the whole reply.
                            ParseStadiumInfo(item ,listObject);
                            Output.Add(listObject);
                        }
                        // Raised once, after every Stadium element has been added.
                        RaiseOnComplete();
                    }
                }
                catch (Exception ex) 
                {
                    RaiseOnFailure(ex, "Parsing error");
                }
			}
			catch (Exception ex)
			{
				RaiseOnFailure(ex, "Parsing error");
			}
		}

        /// <summary>
        /// Reads the root as the venue without looking for Stadium elements or stripping
        /// namespaces, and also requires a root-level Headline element. Any absent field fails the
        /// whole parse. An empty search reply therefore raises OnFailure here, while ParseXml
        /// completes it with an empty list.
        /// </summary>
        public void ParseSingleVenueById(string serviceResponse)
        {

            try
            {
                base.ParseXml(serviceResponse);
                RawResponse = serviceResponse;
                xdoc = XDocument.Parse(serviceResponse);
                Output = new List<Stadium>();
                var listObject = new Stadium
                {
                    Address = xdoc.Root.Element("Address").Value,
                    AlternativeName = xdoc.Root.Element("AlternativeName").Value,
                    City = xdoc.Root.Element("City").Value,
                    DistrictID = xdoc.Root.Element("DistrictID").Value,
                    DistrictName = xdoc.Root.Element("DistrictName").Value,
                    Email = xdoc.Root.Element("Email").Value,
                    ID = xdoc.Root.Element("ID").Value,
                    IsPrimary = xdoc.Root.Element("IsPrimary").Value.ToLower() == "true",
                    LocalCity = xdoc.Root.Element("LocalCity").Value,
                    Name = xdoc.Root.Element("Name").Value,
                    Number = xdoc.Root.Element("Number").Value,
                    Phone = xdoc.Root.Element("Phone").Value,
                    ShortName = xdoc.Root.Element("ShortName").Value,
                    WebPage = xdoc.Root.Element("WebPage").Value,
                    StadiumInfoHeader = xdoc.Root.Element("Headline").Value,
                    Zip = xdoc.Root.Element("Zip").Value,
                    Latitude = double.Parse(xdoc.Root.Element("Latitude").Value, CultureInfo.InvariantCulture),
                    Longitude = double.Parse(xdoc.Root.Element("Longitude").Value, CultureInfo.InvariantCulture),
                };
                // Runs after StadiumInfoHeader was set from the root Headline. If a StadiumInfo
                // element exists, its Headline replaces that value. If not, First() throws inside
                // ParseStadiumInfo, the exception is swallowed, and the root headline stays.
                ParseStadiumInfo(xdoc.Root, listObject);
                Output.Add(listObject);
                RaiseOnComplete();
            }
            catch (Exception ex)
            {
                RaiseOnFailure(ex, "Parsing error");
            }
        }

        /// <summary>
        /// Adds one ClubStadium per ClubStadium element found under StadiumInfo/ClubStadiums
        /// beneath the given element, then sets the header. The parameter named xdoc is the element
        /// passed in and hides the inherited document field. The catch swallows every exception, so
        /// failures here never reach OnFailure.
        /// </summary>
        private void ParseStadiumInfo(XElement xdoc ,Stadium item)
        {
            try
            {
                var response = xdoc.Descendants("StadiumInfo").Descendants("ClubStadiums").Descendants("ClubStadium").Select(o => o);
                // Replaced before reading, so a venue with no club links gets an empty list rather
                // than null.
                item.StadiumInfoList = new StadiumInfo();
                item.StadiumInfoList.ClubStadiums = new List<ClubStadium>();
                // A ClubStadium lacking Club or Url throws here. Links added before it remain, and
                // the rest of the links and the header are skipped.
                response.ForEach(x =>
                {
                    item.StadiumInfoList.ClubStadiums.Add(new ClubStadium
                        {
                            Club = x.Element("Club").Value,
                            Url = x.Element("Url").Value
                        });
                });
                // First() throws when no StadiumInfo exists, which leaves StadiumInfoHeader
                // unchanged. Only the first StadiumInfo's Headline is used.
                item.StadiumInfoHeader = xdoc.Descendants("StadiumInfo").First().Element("Headline").Value;
				
            }
            catch (Exception)
            {

            }
        }
		
		/// <summary>
		/// Requests GetStadiumsByClub using the parameters, headers and UriStyle the instance holds
		/// at call time. Results arrive later through events, not as a return value.
		/// </summary>
		public void FetchByClub()
		{
			serviceMethod = "GetStadiumsByClub";
			// Xml is passed as the format, but the reply is dispatched on the outputFormat field.
			// If that field is neither Xml nor Json, no parse runs and neither OnComplete nor
			// OnFailure is raised.
			Request rWebService = new Request(AppServiceUrl, serviceMethod, Request.ServiceOutputFormat.Xml, outputType, parameters, httpHeaders);
            rWebService.UriStyle = UriStyle;
            // Each call makes a new Request with its own handlers, so repeated calls do not stack
            // handlers. Every finished request still parses into this same Output.
            rWebService.OnComplete += (rc_sender, rc_e) => 
            {
                switch (outputFormat)
                {
                    case Request.ServiceOutputFormat.Xml:
                        ParseXml(rc_e.Result.ToString());
                        break;

                    case Request.ServiceOutputFormat.Json:
                        ParseJson(rc_e.Result.ToString());
                        break;
                }
            };
            // Transport failures are passed on with the request's exception and description, apart
            // from the parse failures raised in ParseXml.
            rWebService.OnFailure += (rf_sender, rf_e) => { RaiseOnFailure(rf_e.Exception, rf_e.ErrorDescription); };
            rWebService.Run();
		}
		
		
		
		
		
		/// <summary>
		/// Uses GetStadium, whose reply carries the venue fields at the root. ParseXml takes its
		/// single-venue branch, so Output holds one Stadium.
		/// </summary>
		public void FetchVenueById()
		{
			serviceMethod = "GetStadium";
			Request rWebService = new Request(AppServiceUrl, serviceMethod, Request.ServiceOutputFormat.Xml, outputType, parameters, httpHeaders);
            rWebService.UriStyle = UriStyle;
            rWebService.OnComplete += (rc_sender, rc_e) => 
            {
                switch (outputFormat)
                {
                    case Request.ServiceOutputFormat.Xml:
                        ParseXml(rc_e.Result.ToString());
                        break;

                    case Request.ServiceOutputFormat.Json:
                        ParseJson(rc_e.Result.ToString());
                        break;
                }
            };
            rWebService.OnFailure += (rf_sender, rf_e) => { RaiseOnFailure(rf_e.Exception, rf_e.ErrorDescription); };
            rWebService.Run();
		}
		
		
		
		
		
		
		
		
		
		
		
		
		/// <summary>
		/// Uses GetStadiums. A reply with no Stadium elements and no root ID completes with an
		/// empty Output.
		/// </summary>
		public void FetchBySearch()
		{
			serviceMethod = "GetStadiums";
			Request rWebService = new Request(AppServiceUrl, serviceMethod, Request.ServiceOutputFormat.Xml, outputType, parameters, httpHeaders);
            rWebService.UriStyle = UriStyle;
            rWebService.OnComplete += (rc_sender, rc_e) => 
            {
                switch (outputFormat)
                {
                    case Request.ServiceOutputFormat.Xml:
                        ParseXml(rc_e.Result.ToString());
                        break;

                    case Request.ServiceOutputFormat.Json:
                        ParseJson(rc_e.Result.ToString());
                        break;
                }
            };
            rWebService.OnFailure += (rf_sender, rf_e) => { RaiseOnFailure(rf_e.Exception, rf_e.ErrorDescription); };
            rWebService.Run();
		}
		
			
		
		/// <summary>
		/// Joins the non-blank fields as trimmed lines: name, address, "zip, city", and "Tlf: "
		/// followed by the phone. Zip and city appear only together, so a venue with a zip but no
		/// city shows no postal line. The final Trim drops the trailing newline, and a venue with
		/// none of these fields returns an empty string.
		/// </summary>
		public string GetAddressText()
        {
            string text = "";
            if (Name.HasVisibleCharacters())
            {
                text += Name.Trim() + Environment.NewLine;
            }
            if (Address.HasVisibleCharacters())
            {
                text += Address.Trim() + Environment.NewLine;
            }
            if (Zip.HasVisibleCharacters() && City.HasVisibleCharacters())
            {
                text += String.Format("{0}, {1}{2}", Zip.Trim(), City.Trim(), Environment.NewLine);
            }
            if (Phone.HasVisibleCharacters())
            {
                text += "Tlf: " + Phone.Trim() + Environment.NewLine;
            }
            return text.Trim();
        }
	}
}
