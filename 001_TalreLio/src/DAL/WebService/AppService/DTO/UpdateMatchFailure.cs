/*
 * Reports a match failure to the app service and reads back an integer reply. The constructor
 * names the service method after the runtime type, and Send runs the Request with the inherited
 * parameters and headers. The XML reply is parsed as one int into Output before completion is
 * raised.
 */
using System;
using System.Xml;
using System.Xml.Linq;

using TalreLio;
using TalreLio.Utils;

namespace TalreLio.DAL.WebService.AppService.DTO {
    public class UpdateMatchFailure : BaseDTO {

        public int Output { get; private set; }

        public UpdateMatchFailure() {
            // GetType gives the runtime type, so this is UpdateMatchFailure here, but a derived
            // class would use its own name.
            serviceMethod = this.GetType().Name;

            IsTest = Global.Instance.AppVersion.IsDeveloper;
        }


        protected override void ParseXml(string serviceResponse) {
            try {
                base.ParseXml(serviceResponse);

                RawResponse = serviceResponse;

                xdoc = XDocument.Parse(serviceResponse);

                // Output takes the root's entire text, so a reply such as <int>1</int> yields 1.
                // Non-numeric or empty text throws and is raised as a parsing failure.
                XElement response = xdoc.Root.StripNamespaces(); //xml extension

                //set values in out property
                this.Output = int.Parse(response.Value);

                RaiseOnComplete();

            } catch( Exception hex ) {
                RaiseOnFailure(hex, "Parsing error");
            }
        }


        public void Send() {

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
