/*
 * Fetches team, pool, field and stadium details from the app service and maps each XML record onto
 * a TeamInfo. FetchByPool sets the service method, runs the Request and sends XML replies to
 * ParseListXml, which fills ListOutput with one object per matching element. ParseXml instead maps
 * the root element's children into Output. Both parsers set RawResponse, raise completion only
 * after the whole result is built, and turn any exception into a parsing failure. The same class
 * serves as request object and as result record, so each parsed item is itself a TeamInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using TalreLio.Utils;

namespace TalreLio.DAL.WebService.AppService.DTO {
    public class TeamInfo : BaseDTO {

        public string Uniform1Text;
        public string Uniform2Text;

        public string FieldID { get; set; }

        public string FieldName { get; set; }

        public string Keeper1 { get; set; }
        public string Keeper2 { get; set; }

        public string Name { get; set; }
        public string PoolID { get; set; }
        public string PoolName { get; set; }
        public string RowName { get; set; }

        public string Shirt1 { get; set; }
        public string Shirt2 { get; set; }

        public string Shorts1 { get; set; }
        public string Shorts2 { get; set; }

        public string StadiumAddress { get; set; }
        public string StadiumCity { get; set; }
        public string StadiumID { get; set; }
        public string StadiumLocalCity { get; set; }
        public string StadiumName { get; set; }
        public string StadiumNumber { get; set; }
        public string StadiumPhone { get; set; }
        public string StadiumZip { get; set; }

        public string TeamCooperation { get; set; }

        public string TeamDispensation { get; set; }

        public string TeamHomepage { get; set; }
        public string TeamID { get; set; }
        public string TeamPromotionBan { get; set; }

        public string TeamPublicComment { get; set; }

        /// <summary>
        /// Set only by ParseXml; a separate instance, not this one, carries the parsed fields.
        /// </summary>
        public TeamInfo Output { get; private set; }

        /// <summary>
        /// Set only by ParseListXml, which replaces it with a new list on every call.
        /// </summary>
        public List<TeamInfo> ListOutput { get; private set; }

        public TeamInfo() {
            // Runs for every parsed item too, since the parsers construct each record through this
            // constructor.
            IsTest = Global.Instance.AppVersion.IsDeveloper;

        }

        public void FetchByPool() {
            // Overwrites any earlier serviceMethod; the Request reads it when it is constructed
            // below.
            this.serviceMethod = "GetPoolTeamInfo";


            Request r = new Request(
                AppServiceUrl,
                serviceMethod,
                Request.ServiceOutputFormat.Xml,
                outputType,
                this.parameters,
                this.httpHeaders);

            r.UriStyle = this.UriStyle;

            // Handlers are attached before Run so that a result arriving during Run is not missed.
            // XML goes to the list parser, not ParseXml. An outputFormat other than Xml or Json
            // drops the result, and neither event is raised.
            r.OnComplete += (rc_sender, rc_e) => {
                switch( this.outputFormat ) {
                    case Request.ServiceOutputFormat.Xml:
                        ParseListXml(rc_e.Result.ToString());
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


        protected override void ParseXml(string serviceResponse) {
            try {
                base.ParseXml(serviceResponse);

                RawResponse = serviceResponse;

                xdoc = XDocument.Parse(serviceResponse);

                // Element returns null for a missing child, and reading Value on null throws. So
                // the lack of any one listed element fails the whole parse and leaves no partial
                // Output. TeamPublicComment comes from the PublicComment element.
                XElement response = xdoc.Root.StripNamespaces(); //xml extension


                //set values in out property
                this.Output = new TeamInfo {
                    FieldID = response.Element("FieldID").Value,
                    FieldName = response.Element("FieldName").Value,
                    Keeper1 = response.Element("Keeper1").Value,
                    Keeper2 = response.Element("Keeper2").Value,
                    Name = response.Element("Name").Value,
                    PoolID = response.Element("PoolID").Value,
                    PoolName = response.Element("PoolName").Value,
                    RowName = response.Element("RowName").Value,
                    Shirt1 = response.Element("Shirt1").Value,
                    Shirt2 = response.Element("Shirt2").Value,
                    Shorts1 = response.Element("Shorts1").Value,
                    Shorts2 = response.Element("Shorts2").Value,
                    StadiumAddress = response.Element("StadiumAddress").Value,
                    StadiumCity = response.Element("StadiumCity").Value,
                    StadiumID = response.Element("StadiumID").Value,
                    StadiumLocalCity = response.Element("StadiumLocalCity").Value,
                    StadiumName = response.Element("StadiumName").Value,
                    StadiumNumber = response.Element("StadiumNumber").Value,
                    StadiumPhone = response.Element("StadiumPhone").Value,
                    StadiumZip = response.Element("StadiumZip").Value,
                    TeamCooperation = response.Element("TeamCooperation").Value,
                    TeamDispensation = response.Element("TeamDispensation").Value,
                    TeamHomepage = response.Element("TeamHomepage").Value,
                    TeamID = response.Element("TeamID").Value,
                    TeamPromotionBan = response.Element("TeamPromotionBan").Value,
                    TeamPublicComment = response.Element("PublicComment").Value
                };

                // Raised only after Output is assigned, so completion handlers can read it. An
                // exception from a handler is caught below and reported as a parsing failure.
                RaiseOnComplete();

            } catch( Exception hex ) {
                RaiseOnFailure(hex, "Parsing error");
            }
        }



        /// <summary>
        /// Shares ParseXml's base call and RawResponse handling, but it is private and reached only
        /// from FetchByPool.
        /// </summary>
        private void ParseListXml(string serviceResponse) {
            try {
                base.ParseXml(serviceResponse);

                RawResponse = serviceResponse;

                xdoc = XDocument.Parse(serviceResponse);

                // Descendants matches by the runtime type name, TeamInfo here, at any depth and in
                // document order. A subclass would look for its own name instead.
                var nodes = xdoc.Root.StripNamespaces() //xml extension
                    .Descendants(this.GetType().Name).Select(o => o);

                // The list is replaced before reading, so results from an earlier call are gone
                // even if this parse fails. A reply with no matching elements completes with an
                // empty list.
                ListOutput = new List<TeamInfo>();

                if( nodes == null ) {
                    RaiseOnFailure("Parsing error");
                    return;
                }


                foreach( var n in nodes ) {
                    // A missing child in any record throws. ListOutput then holds only the records
                    // added before it, and the failure is raised instead of completion.
                    TeamInfo toi = new TeamInfo {
                        FieldID = n.Element("FieldID").Value,
                        FieldName = n.Element("FieldName").Value,
                        Keeper1 = n.Element("Keeper1").Value,
                        Keeper2 = n.Element("Keeper2").Value,
                        Name = n.Element("Name").Value,
                        PoolID = n.Element("PoolID").Value,
                        PoolName = n.Element("PoolName").Value,
                        RowName = n.Element("RowName").Value,
                        Shirt1 = n.Element("Shirt1").Value,
                        Shirt2 = n.Element("Shirt2").Value,
                        Shorts1 = n.Element("Shorts1").Value,
                        Shorts2 = n.Element("Shorts2").Value,
                        StadiumAddress = n.Element("StadiumAddress").Value,
                        StadiumCity = n.Element("StadiumCity").Value,
                        StadiumID = n.Element("StadiumID").Value,
                        StadiumLocalCity = n.Element("StadiumLocalCity").Value,
                        StadiumName = n.Element("StadiumName").Value,
                        StadiumNumber = n.Element("StadiumNumber").Value,
                        StadiumPhone = n.Element("StadiumPhone").Value,
                        StadiumZip = n.Element("StadiumZip").Value,
                        TeamCooperation = n.Element("TeamCooperation").Value,
                        TeamDispensation = n.Element("TeamDispensation").Value,
                        TeamHomepage = n.Element("TeamHomepage").Value,
                        TeamID = n.Element("TeamID").Value,
                        TeamPromotionBan = n.Element("TeamPromotionBan").Value,
                        TeamPublicComment = n.Element("PublicComment").Value
                    };

                    this.ListOutput.Add(toi);
                }

                // Raised once, after all records are added.
                RaiseOnComplete();

            } catch( Exception hex ) {
                RaiseOnFailure(hex, "Parsing error");
            }
        }



    }
}
