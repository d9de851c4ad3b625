/*
 * Calls the app service to register a device's push token and to switch its post notifications on
 * or off, and reports each outcome through the base class's completion and failure events.
 * UpdateDevice sends token, platform and user as GET parameters, and ParseXml loads the reply into
 * ID, Inserted and HasPostNotifications before completion is raised. UpdateNotifications raises
 * completion as soon as the request succeeds and never reads the reply. Each call sets
 * serviceMethod and adds its parameters before running the request.
 */
using System;
using System.Xml.Linq;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    /// <summary>
    /// Registers a device with the app service and updates its notification settings.
    /// </summary>
    public class DeviceReturn : BaseDTO
    {
        public int ID { get; set; }
        public DateTime Inserted { get; set; }
        public bool HasPostNotifications { get; set; }

        public DeviceReturn()
        {
            // IsTest takes the app version's developer flag once, when the object is built.
            IsTest = Global.Instance.AppVersion.IsDeveloper;
        }

        /// <summary>
        /// For the user stored on the device (0 when none).
        /// </summary>
        public void UpdateDevice(string token, int platform)
        {
            UpdateDevice(token, platform, TalreLio.DAL.SQLite.Entity.UserAccount.GetUserId());
        }

        public void UpdateDevice(string token, int platform, int user)
        {
            // Parameters go out in this order: token, platform, then user, all as strings.
            serviceMethod = "UpdateDevice";
            AddRequestParameter(token);
            AddRequestParameter(platform.ToString());
            AddRequestParameter(user.ToString());

            RunGetRequest(new Action<string>(
                serviceResponse =>
                {
                    // Success is decided by ParseXml, which raises either OnComplete or OnFailure.
                    ParseXml(serviceResponse);
                }),
            new Action<Exception, string>(
                (ex, description) =>
                {
                    RaiseOnFailure(ex, description);
                }));
        }

        public void UpdateNotifications(int device, bool hasNotifications)
        {
            serviceMethod = "UpdateHasPostNotifications";
            AddRequestParameter(device.ToString());
            AddRequestParameter(hasNotifications.ToString());

            RunGetRequest(new Action<string>(
                serviceResponse =>
                {
                    // The response body is ignored, so any request that succeeds counts as
                    // completed.
                    RaiseOnComplete();
                }),
            new Action<Exception, string>(
                (ex, description) =>
                {
                    RaiseOnFailure(ex, description);
                }));
        }

        /// <summary>
        /// This override loads the returned device into this object's properties
        /// </summary>
        /// <param name="serviceResponse"></param>
        protected override void ParseXml(string serviceResponse)
        {
            try
            {
                base.ParseXml(serviceResponse);

                xdoc = XDocument.Parse(serviceResponse);

                // Namespaces are stripped so the unqualified names read in ParseXElement match.
                if (ParseXElement(xdoc.Root.StripNameSpaces()))
                {
                    RaiseOnComplete();
                }
                else
                {
                    RaiseOnFailure("Parsing error");
                }
            }
            catch (Exception ex)
            {
                RaiseOnFailure(ex, "Parsing error");
            }
        } //ParseXml

        public bool ParseXElement(XElement xe)
        {
            try
            {
                // If any read throws, fields already assigned keep their new values and false is
                // returned, which ParseXml reports as "Parsing error".
                ID = xe.Element("ID").GetInt(0);
                Inserted = xe.Element("Inserted").GetDateTime();
                HasPostNotifications = xe.Element("HasPostNotifications").GetBoolean(false);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
