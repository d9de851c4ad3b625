/*
 * Sends device and team pool row pairings to the app service, either creating them in one POST or
 * deleting through a request built from this object's current parameters. Both routes finish in
 * ParseDBReturnXml, which reads the service's IsSuccess, Message and Value into DBReturn and then
 * raises completion. DBReturn is therefore only filled once OnComplete has fired, and it stays as
 * it was when parsing fails.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    public class DeviceTeamNotification : BaseDTO
    {
        public int Device { get; set; }
        public int TeamPoolRow { get; set; }

        public DBReturnDTO DBReturn { get; private set; }

        public DeviceTeamNotification()
        {
            IsTest = Global.Instance.AppVersion.IsDeveloper;
        }

        public void Insert(List<DeviceTeamNotification> notifications)
        {
            serviceMethod = "CreateDeviceTeamNotification";

            // Insert asks for an Int result; Delete does not set outputType and uses whatever
            // value the object already holds.
            outputType = Request.RequestOutputType.Int;

            // Create the POST payload element.
            var root = new PostPayload();

            // Each list item becomes a DeviceTeamNotification child holding Device and
            // TeamPoolRow; an empty list gives a root with no children.
            foreach (var notification in notifications)
            {
                var node = new PostPayload();
                node.AddItem("Device", notification.Device.ToString());
                node.AddItem("TeamPoolRow", notification.TeamPoolRow.ToString());
                root.AddItem("DeviceTeamNotification", node.ToNestedXml(true));
            }

            // The payload is serialised as UTF-8 and echoed to the console before sending.
            var payload = root.ToXml(PostPayload.XmlEncoding.UTF_8);

            Console.WriteLine("POST PAYLOAD: {0}{1}", Environment.NewLine, payload);

            RunPostRequest(
                payload,
                new Action<string>(
                    serviceResponse =>
                    {
                        ParseDBReturnXml(serviceResponse);

                    }), 
                new Action<Exception, string>(
                    (ex, description) =>
                    {                        
                        RaiseOnFailure(ex, description);
                    })
            );            
        }

        public void Delete()
        {
            serviceMethod = "DeleteDeviceTeamNotification";

            // Delete wires a Request by hand instead of using the base run helpers and adds no
            // parameters, so it sends whatever parameters and headers the object holds at that
            // moment.
            Request sRequest = new Request(AppServiceUrl, serviceMethod,
                Request.ServiceOutputFormat.Xml, outputType, parameters, httpHeaders);
            // The request copies this object's UriStyle so the URL is built the same way as in the
            // base helpers.
            sRequest.UriStyle = this.UriStyle;
            sRequest.OnComplete += delegate(object rc_sender, RequestEventArgs rc_e)
            {
                ParseDBReturnXml(rc_e.Result.ToString());
            };
            sRequest.OnFailure += delegate(object rf_sender, RequestEventArgs rf_e)
            {
                RaiseOnFailure(rf_e.Exception, rf_e.ErrorDescription);
            };
            sRequest.Run();
        }

        void ParseDBReturnXml(string serviceResponse)
        {
            try
            {
                xdoc = XDocument.Parse(serviceResponse);

                Console.WriteLine(xdoc.ToString());

                XElement root = xdoc.Root.StripNameSpaces();

                // Values that can't be read take the defaults passed here: false, an empty string
                // and 0.
                DBReturn = new DBReturnDTO
                {
                    IsSuccess = root.Element("IsSuccess").GetBoolean(false),
                    Message = root.Element("Message").GetString(""),
                    Value = root.Element("Value").GetInt(0)
                };
                          
                RaiseOnComplete();
            }
            catch (Exception ex)
            {
                // An exception here leaves DBReturn unassigned for this call and raises failure
                // instead of completion.
                RaiseOnFailure(ex, "Parsing error");
            }
        }
    }
}
