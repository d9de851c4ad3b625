/*
 * Parses an XML service response into one boolean result. It strips namespaces and collects every
 * DBReturn descendant. It reads each element's IsSuccess child as a boolean, defaulting to false,
 * and keeps the last one in Output.OutputBool. A finished pass ends with RaiseOnComplete, and any
 * exception is reported through RaiseOnFailure instead.
 */
using System;
using System.Xml.Linq;
using TalreLio.DAL.WebService;
using System.Linq;
using TalreLio.ViewModel.Base;
using static TalreLio.Extensions;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    public class DTOBoolResponse : BaseDTO
    {
        public DTOBoolResponse Output { get; set; }
		public bool OutputBool { get; set; }


		#region Overrides
		protected override void ParseXml(string serviceResponse)
        {
			try
			{
	            base.ParseXml(serviceResponse);
	            this.RawResponse = serviceResponse;
	            this.xdoc = XDocument.Parse(serviceResponse);
	            var resultData = from data in xdoc.Root.StripNameSpaces().Descendants("DBReturn")
	                select  data;

				// With no DBReturn elements, this fresh instance stays as Output and its
				// OutputBool is false.
				this.Output = new DTOBoolResponse();

				if(resultData == null)
				{
					RaiseOnFailure ("Parsing error");
					return;
				}

	            // Each node replaces Output, so with three DBReturn elements only the third one's
	            // value remains.
	            foreach(var node in resultData)
	            {
	                var op = new DTOBoolResponse()
	                {
						OutputBool = node.Element("IsSuccess").GetBoolean(false)
	                };               
	                this.Output = op;
	            }
				
				RaiseOnComplete();
			}
			catch(Exception ex)
			{
				RaiseOnFailure(ex, "Parsing error");
			}
        }

		#endregion
    }
}
