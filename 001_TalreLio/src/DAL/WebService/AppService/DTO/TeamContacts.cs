using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TalreLio.Utils;


namespace TalreLio.DAL.WebService.AppService.DTO
{
    /// <summary>
    /// One contact person per team assignment; Output holds every record parsed from the latest
    /// reply.
    /// </summary>
    public class TeamContacts : BaseDTO
    {
        #region Element classes
        
		/// <summary>
        /// Element AssignmentId in XSD (string)
        /// </summary>
        public string AssignmentId
        {
            get;
            set;
        }

        /// <summary>
        /// Element AssignmentName in XSD (string)
        /// </summary>
        public string AssignmentName
        {
            get;
            set;
        }

        /// <summary>
        /// Element PersonEmail in XSD (string)
        /// </summary>
        public string PersonEmail
        {
            get;
            set;
        }

        /// <summary>
        /// Element PersonLastname in XSD (string)
        /// </summary>
        public string PersonLastname
        {
            get;
            set;
        }

        /// <summary>
        /// Element PersonMobile in XSD (string)
        /// </summary>
        public string PersonMobile
        {
            get;
            set;
        }

        /// <summary>
        /// Element PersonName in XSD (string)
        /// </summary>
        public string PersonName
        {
            get;
            set;
        }

        /// <summary>
        /// Element PersonPhone in XSD (string)
        /// </summary>
        public string PersonPhone
        {
            get;
            set;
        }

        /// <summary>
        /// Element PersonWorkEmail in XSD (string)
        /// </summary>
        public string PersonWorkEmail
        {
            get;
            set;
        }

        /// <summary>
        /// Element PersonWorkMobile in XSD (string)
        /// </summary>
        public string PersonWorkMobile
        {
            get;
            set;
        }

        /// <summary>
        /// Element PersonWorkPhone in XSD (string)
        /// </summary>
        public string PersonWorkPhone
        {
            get;
            set;
        }

        #endregion
                    
        public List<TeamContacts> Output { get; private set; }
         
		public TeamContacts()
		{
			IsTest = Global.Instance.AppVersion.IsDeveloper;
		}
		
		
		
		/// <summary>
		/// Reads every TeamContacts element, ignoring namespaces. All ten child elements must be
		/// present, or the whole reply fails with OnFailure.
		/// </summary>
		protected override void ParseXml (string serviceResponse) 
		{
			
			try
			{
 				base.ParseXml(serviceResponse);
				RawResponse = serviceResponse;
				xdoc = XDocument.Parse(serviceResponse);
				// Matched by class name, so renaming the class changes which XML elements are
				// found; an empty reply gives an empty Output and still raises OnComplete.
				var response = LinqHelper.StripNamespaces(xdoc.Root).Descendants(GetType().Name).Select(o => o);
				Output = new List<TeamContacts>();
				
				// Descendants never returns null, so this branch never fires.
				if (response == null)
				{
					RaiseOnFailure("Parsing error");
					return;
				}
				
				
				foreach (var item in response)
				{
					var listObject = new TeamContacts
					{
						#region Element aplication
                        AssignmentId = item.Element("AssignmentId").Value,                        AssignmentName = item.Element("AssignmentName").Value,                        PersonEmail = item.Element("PersonEmail").Value,                        PersonLastname = item.Element("PersonLastname").Value,                        PersonMobile = item.Element("PersonMobile").Value,                        PersonName = item.Element("PersonName").Value,                        PersonPhone = item.Element("PersonPhone").Value,                        PersonWorkEmail = item.Element("PersonWorkEmail").Value,                        PersonWorkMobile = item.Element("PersonWorkMobile").Value,                        PersonWorkPhone = item.Element("PersonWorkPhone").Value,                        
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
