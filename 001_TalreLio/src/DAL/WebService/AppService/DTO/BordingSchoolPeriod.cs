/*
 * Loads BordingSchoolPeriod entries from the AppService and asks whether a period may be chosen;
 * the class is also the item type it returns. FetchAll names the service method and hands off to
 * the inherited Fetch. The ParseXml override turns a reply into ListOutput and raises completion
 * or failure, and ParseList does the same conversion but returns the list.
 * GetCanChooseBordingSchoolPeriod runs its own Request, and ParseBooleanResultResponse stores the
 * reply in CanChooseBordingSchoolPeriod. Calls share the inherited serviceMethod and xdoc fields,
 * so each call overwrites what the previous one set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TalreLio.Utils;

namespace TalreLio.DAL.WebService.AppService.DTO
{
	/// <summary>
	/// Class for handling WebService calls to GetBordingSchoolPeriods (AppService.svc)
	/// Bording school period is same as package.
	/// </summary>
	public class BordingSchoolPeriod : BaseDTO
	{

		#region Properties
		public int Id { get; set; }
		public DateTime StartDate { get; set; }
		public DateTime EndDate { get; set; }
		public string Text { get; set; }

        /// <summary>
        /// Set only by a successful ParseBooleanResultResponse; a failed parse keeps the previous
        /// value, which is false on a new instance.
        /// </summary>
        public bool CanChooseBordingSchoolPeriod { get; private set; }
		
		/// <summary>
		/// A new list is created on each parse, so a list kept from an earlier reply is not changed
		/// by a later one.
		/// </summary>
		public List<BordingSchoolPeriod> ListOutput { get; private set;}

		#endregion

		#region Constructor(s)

		/// <summary>
		/// Default (parameterless) constructor.
		/// Notice: If you want to run this single you must call the FetchAll method,
		/// otherwise just use this class as Transfer Object.
		/// </summary>
		public BordingSchoolPeriod ()
		{
			IsTest = Global.Instance.AppVersion.IsDeveloper;
		}

		public BordingSchoolPeriod(int id, string text)
		{
			Id = id;
			Text = text;
			StartDate = DateTime.MinValue;
			EndDate = DateTime.MinValue;

			IsTest = Global.Instance.AppVersion.IsDeveloper;
		}
		#endregion

		#region Web Service Method(s)

		/// <summary>
		/// Run async request for fetching all bording school periods
		/// </summary>
		public void FetchAll ()
		{
			// GetCanChooseBordingSchoolPeriod overwrites serviceMethod, so this assignment has to
			// run before every Fetch, not just once.
			serviceMethod = "GetBordingSchoolPeriods";
			Fetch();
		}

        public void GetCanChooseBordingSchoolPeriod()
        {
            serviceMethod = "CanChooseBordingSchoolPeriod";

            // Sends the instance's current parameters, headers and outputType, so anything set on
            // the instance beforehand goes with this call.
            Request r = new Request(this.AppServiceUrl,
                this.serviceMethod,
                Request.ServiceOutputFormat.Xml,
                this.outputType, this.parameters, this.httpHeaders);

            r.UriStyle = this.UriStyle;

            r.OnComplete += delegate(object rc_sender, RequestEventArgs rc_e) 
            {
                ParseBooleanResultResponse(rc_e.Result.ToString());
            };
			r.OnFailure += delegate(object rf_sender, RequestEventArgs rf_e)
			{
				RaiseOnFailure(rf_e.Exception, rf_e.ErrorDescription);
			};
            r.Run();
		}
        public void ParseBooleanResultResponse(string serviceResponse)
        {
            try
            {
                base.ParseXml(serviceResponse);

                xdoc = System.Xml.Linq.XDocument.Parse(serviceResponse);

                var result = xdoc.Root
                    .StripNameSpaces();
                // bool.Parse accepts only true or false, ignoring case and outer whitespace. A
                // root whose text is True gives true, while 1 or empty text throws and is reported
                // as a parsing error.
                CanChooseBordingSchoolPeriod = bool.Parse(result.Value);

                RaiseOnComplete();
            }
            catch (Exception ex)
            {
                RaiseOnFailure(ex, "Parsing error");
            }
        }
        /// <summary>
        /// Parses the same way but does not store the value or raise OnComplete; on failure it
        /// raises OnFailure and returns false.
        /// </summary>
        public bool ParseBooleanResultResponseReturn(string serviceResponse)
        {
            try
            {
                base.ParseXml(serviceResponse);

                xdoc = System.Xml.Linq.XDocument.Parse(serviceResponse);

                var result = xdoc.Root
                    .StripNameSpaces();
                 return bool.Parse(result.Value);
            }
            catch (Exception ex)
            {
                RaiseOnFailure(ex, "Parsing error");
                return false; 
            }
        }
        /// <summary>
        /// Unlike ParseXml, this raises no completion event and has no try block, so a malformed
        /// reply throws to the caller.
        /// </summary>
        public List<BordingSchoolPeriod> ParseList(string serviceResponse)
        {
            base.ParseXml(serviceResponse);

            xdoc = System.Xml.Linq.XDocument.Parse(serviceResponse);

            var posts = xdoc.Root.StripNameSpaces().Descendants("Period")
                .Select(o => o);

            ListOutput = new List<BordingSchoolPeriod>();

            if (posts == null)
            {
                RaiseOnFailure("Parsing error");
                return null;
            }

            foreach (var element in posts)
            {
                // Unreadable periods come back null and are skipped, so ListOutput can hold fewer
                // items than there are Period elements.
                BordingSchoolPeriod item = ParseItemElement(element);
                if (item != null)
                    ListOutput.Add(item);
            }

            return ListOutput;
        }

		/// <summary>
		/// This is an abstract method from BaseDTO class. Implemented by each DTO class.
		/// </summary>
		/// <param name="serviceResponse"></param>
		protected override void ParseXml (string serviceResponse)
		{
			try
			{
				base.ParseXml(serviceResponse);

				xdoc = System.Xml.Linq.XDocument.Parse(serviceResponse);

				var items = xdoc.Root.StripNameSpaces().Descendants("Period")
			        .Select(o => o);

				ListOutput = new List<BordingSchoolPeriod>();

				if (items == null)
				{
					RaiseOnFailure("Parsing error");
					return;
				}

				foreach (var element in items)
				{
					BordingSchoolPeriod item = ParseItemElement(element);
					if (item != null)
						ListOutput.Add (item);
				}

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
		/// Parse a Period XElement into a filled BordingSchoolPeriod
		/// </summary>
		/// <param name="xe">Xelement object that contains a serialized Period object</param>
		/// <returns>BordingSchoolPeriod object that contains whats in the XElement or NULL</returns>
		private BordingSchoolPeriod ParseItemElement(XElement xe)
		{
			// Any missing child or bad value throws here. For example, a Period without a Text
			// element fails on .Value, and the whole period becomes null.
			try
			{
				var temp = new BordingSchoolPeriod
				{
					Id = xe.Element("Id").GetInt(),
					StartDate = xe.Element("StartDate").GetDateTime(),
					EndDate = xe.Element("EndDate").GetDateTime(),
					Text = xe.Element("Text").Value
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
