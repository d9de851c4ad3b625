/*
 * Turns an XML reply of Row elements into Row objects, each holding division, gender, id, name,
 * number and match-length text. The constructor sets the service method name and the test flag.
 * ParseXml overrides the inherited parse hook: it fills Output and reports through OnComplete or
 * OnFailure. ParseList parses the same way but returns the list directly and never raises
 * OnComplete. Both strip namespaces from the root and collect every descendant named after the
 * runtime type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TalreLio.Utils;


namespace TalreLio.DAL.WebService.AppService.DTO
{
    public class Row : BaseDTO
    {
        #region Element classes
        
		/// <summary>
        /// Element DivisionId in XSD (string)
        /// </summary>
        public string DivisionId
        {
            get;
            set;
        }

        /// <summary>
        /// Element GenderId in XSD (string)
        /// </summary>
        public string GenderId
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
        /// Filled from the reply's MatchLength element, not from an element spelled like this
        /// property.
        /// </summary>
        public string MatchLenght
        {
            get;
            set;
        }
        #endregion
                    
        /// <summary>
        /// Replaced by a new list on every parse, so a reference kept from an earlier parse still
        /// holds the old rows.
        /// </summary>
        public List<Row> Output { get; private set; }
         
		/// <summary>
		/// Runs both for the object that makes the request and for every item built during parsing.
		/// </summary>
		public Row()
		{
			serviceMethod = "GetRows";
            IsTest = Global.Instance.AppVersion.IsDeveloper;
		}
		
		/// <summary>
		/// Returns the parsed rows, or null after raising OnFailure. A reply with no Row elements
		/// gives an empty list, not null. Output is assigned before the loop, so a failure part-way
		/// leaves it holding the rows read so far.
		/// </summary>
		public List<Row> ParseList(string serviceResponse)
        {
            try
            {
                base.ParseXml(serviceResponse);
                RawResponse = serviceResponse;
                xdoc = XDocument.Parse(serviceResponse);
                // GetType().Name is "Row" here, so a subclass would search for its own type name
                // instead.
                var response = LinqHelper.StripNamespaces(xdoc.Root).Descendants(GetType().Name).Select(o => o);
                Output = new List<Row>();
                if (response == null)
                {
                    RaiseOnFailure("Parsing error");
                    return null;
                }
                foreach (var item in response)
                {
					// Element(...) returns null for an absent child, so a Row missing any of these
					// six elements throws NullReferenceException, which the catch turns into
					// OnFailure and a null result.
					var listObject = new Row
                    {
                        #region Element aplication
                        DivisionId = item.Element("DivisionId").Value,                        GenderId = item.Element("GenderId").Value,                        ID = item.Element("ID").Value,                        Name = item.Element("Name").Value,                        Number = item.Element("Number").Value,                        MatchLenght = item.Element("MatchLength").Value,                        
						#endregion
                    };
                    Output.Add(listObject);
                }
                return Output;
            }
            catch (Exception ex)
            {
                RaiseOnFailure(ex, "Parsing error");
                return null;
            }
        }

        /// <summary>
        /// Parses the same way as ParseList but reports through events. OnComplete fires after all
        /// rows are added; on any error OnFailure fires instead and OnComplete does not.
        /// </summary>
        protected override void ParseXml(string serviceResponse)
        {
            try
            {
                base.ParseXml(serviceResponse);
                RawResponse = serviceResponse;
                xdoc = XDocument.Parse(serviceResponse);
                var response = LinqHelper.StripNamespaces(xdoc.Root).Descendants(GetType().Name).Select(o => o);
                Output = new List<Row>();
                if (response == null)
                {
                    RaiseOnFailure("Parsing error");
                    return;
                }
                foreach (var item in response)
                {
					var listObject = new Row
                    {
                        #region Element aplication
                        DivisionId = item.Element("DivisionId").Value,                        GenderId = item.Element("GenderId").Value,                        ID = item.Element("ID").Value,                        Name = item.Element("Name").Value,                        Number = item.Element("Number").Value,                        MatchLenght = item.Element("MatchLength").Value,                        
						#endregion
                    };
                    Output.Add(listObject);
                }
                RaiseOnComplete();
            }
            catch (Exception ex)
            {
                RaiseOnFailure(ex, "Parsing error");
            }
        }
    }
}
