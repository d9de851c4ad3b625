/*
 * Asks the app service for an integer match-check result. Check builds a Request from the
 * inherited URL, parameters and headers, runs it, and routes the reply to ParseXml or ParseJson
 * according to outputFormat. ParseXml stores the raw text, parses the root's text into Output and
 * then raises completion. Any parse error, or any exception from a completion handler, is raised
 * as a failure instead.
 */
using System;
using System.Xml.Linq;


using TalreLio.Utils;

namespace TalreLio.DAL.WebService.AppService.DTO {
    public class MatchCheck : BaseDTO {

        public int Output { get; private set; }

        public MatchCheck() {
            IsTest = Global.Instance.AppVersion.IsDeveloper;
        }

        protected override void ParseXml(string serviceResponse) {
            try {
                base.ParseXml(serviceResponse);

                RawResponse = serviceResponse;

                xdoc = XDocument.Parse(serviceResponse);

                XElement response = xdoc.Root.StripNamespaces(); //xml extension

                //set values in out property
                this.Output = int.Parse(response.Value);

                RaiseOnComplete();

            } catch( Exception hex ) {
                RaiseOnFailure(hex, "Parsing error");
            }
        }

        public void Check() {

            // Runs before the Request is built, because the Request takes serviceMethod as a
            // constructor argument.
            GenerateServiceMethodName();

            Request r = new Request(
                AppServiceUrl,
                serviceMethod,
                Request.ServiceOutputFormat.Xml,
                outputType,
                this.parameters,
                this.httpHeaders);

            r.UriStyle = this.UriStyle;

            r.OnComplete += (rc_sender, rc_e) => {
                switch( this.outputFormat ) {
                    case Request.ServiceOutputFormat.Xml:
                        ParseXml(rc_e.Result.ToString());
                        break;
                    case Request.ServiceOutputFormat.Json:
                        ParseJson(rc_e.Result.ToString());
                        break;
                }
            };

            r.OnFailure += (rf_sender, rf_e) => {
                this.RaiseOnFailure(rf_e.Exception, rf_e.ErrorDescription);
            };

            r.Run();

        }
    }
}
