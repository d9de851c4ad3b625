/*
 * Sends a match score to the app service in one of two ways and exposes the service's integer
 * reply as Output. Send issues a Request under serviceMethod, which the constructor sets from the
 * type name, and parses the reply's root text as an int. UpdateMatchBeachResult posts an XML
 * payload of half-time, second-half and shoot-out scores plus device and phone data to
 * UpdateMatchSubResult, and reads the int from a Value child instead. Both paths raise completion
 * after Output is set, and report parse errors and request failures as failures.
 */
using System;
using System.Xml;
using System.Xml.Linq;

using TalreLio.DAL.SQLite.Entity;
using TalreLio.Utils;

namespace TalreLio.DAL.WebService.AppService.DTO {
    public class UpdateMatchResult : BaseDTO {

        public int Output { get; private set; }

        public int FirstHalfHomeScore { get; set; }
        public int FirstHalfAwayScore { get; set; }

        public int SecondHomeScore { get; set; }
        public int SecondAwayScore { get; set; }

        public int ShootOutHomeScore { get; set; }
        public int ShootOutAwayScore { get; set; }

        public string MatchId { get; set; }

        public string DeviceId { get; set; }
        public int DeviceId2 { get; set; }
        public string PhoneNumber { get; set; }

        public int UserId { get; set; }


        public UpdateMatchResult() {
            serviceMethod = this.GetType().Name;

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




        public void UpdateMatchBeachResult(bool reportByNumber) {
            // These assignments stay on the instance, so a later Send on the same object also
            // calls UpdateMatchSubResult.
            this.serviceMethod = "UpdateMatchSubResult";
            this.outputType = Request.RequestOutputType.Int;


            // The FirstHalf properties fill the HalfTime keys, and the Second properties fill the
            // SecondHalf keys.
            PostPayload payload = new PostPayload();
            payload.AddItem("Match", this.MatchId);
            payload.AddItem("HalfTimeHomeTeamScore", this.FirstHalfHomeScore.ToString());
            payload.AddItem("HalfTimeAwayTeamScore", this.FirstHalfAwayScore.ToString());
            payload.AddItem("SecondHalfHomeTeamScore", this.SecondHomeScore.ToString());
            payload.AddItem("SecondHalfAwayTeamScore", this.SecondAwayScore.ToString());
            payload.AddItem("ShootOutHomeTeamScore", this.ShootOutHomeScore.ToString());
            payload.AddItem("ShootOutAwyTeamScore", this.ShootOutAwayScore.ToString());

            // Colons in DeviceId become hyphens, so "AA:BB" is sent as "AA-BB". A null DeviceId
            // throws here, before any request is made and outside any catch.
            payload.AddItem("Imei", this.DeviceId.Replace(":", "-"));
            payload.AddItem("Phone", this.PhoneNumber);
            payload.AddItem("Device", this.DeviceId2.ToString());

            // The User item is sent only when not reporting by number and the stored user id is
            // positive; otherwise the service gets no user field.
            if( !reportByNumber && UserAccount.GetUserId() > 0 ) {
                payload.AddItem("User", UserAccount.GetUserId());
            }

            string xml = payload.ToXml(PostPayload.XmlEncoding.UTF_8);
            System.Console.WriteLine("POST PAYLOAD: {0}{1}", Environment.NewLine, xml);
            // The callbacks route success to ParseIntResultResponse and route failure straight to
            // RaiseOnFailure with the request's own description.
            this.RunPostRequest(
                xml,
                serviceResponse => {
                    ParseIntResultResponse(serviceResponse);
                },
                (ex, description) => {
                    this.RaiseOnFailure(ex, description);
                });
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



        /// <summary>
        /// Unlike ParseXml, this reads the int from a child element named Value rather than from
        /// the root's whole text, and it leaves RawResponse unchanged.
        /// </summary>
        private void ParseIntResultResponse(string serviceResponse) {
            try {
                base.ParseXml(serviceResponse);

                xdoc = XDocument.Parse(serviceResponse);

                XElement response = xdoc.Root.StripNameSpaces();
                this.Output = response.Element("Value").GetInt(0);

                RaiseOnComplete();
            }
            catch( Exception hex ) {
                RaiseOnFailure(hex, "Parsing error");
            }
        }

    }
}
