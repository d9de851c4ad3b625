using System;
using System.Xml.Linq;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    /// <summary>
    /// Details of one club, fetched by GetClubInfo with the ClubId parameter; the fields are read
    /// directly under the reply's root.
    /// </summary>
    public class ClubInfo : BaseDTO
    {
        public string Name { get; set; }
        public string Attention { get; set; }
        public string MailName { get; set; }
        public string MailAddress { get; set; }
        public string MailZip { get; set; }
        public string MailCity { get; set; }
        public string Phone { get; set; }
        public string Mobile { get; set; }
        public string Email { get; set; }
        public string Homepage { get; set; }
        public string DistrictName { get; set; }
        public string Shirt1 { get; set; }
        public string Shorts1 { get; set; }
        public string Shirt2 { get; set; }
        public string Shorts2 { get; set; }

        public ClubInfo Output { get; private set; }

        public ClubInfo()
        {
            IsTest = Global.Instance.AppVersion.IsDeveloper;
        }

        protected override void ParseXml(string serviceResponse)
        {
            try
            {
                base.ParseXml(serviceResponse);
                xdoc = XDocument.Parse(serviceResponse);
                XElement response = xdoc.Root.StripNamespaces();

                this.Output = new ClubInfo
                {
                    Name = response.Element("Name").Value,
                    Attention = response.Element("Attention").Value,
                    MailName = response.Element("MailName").Value,
                    MailAddress = response.Element("MailAddress").Value,
                    MailZip = response.Element("MailZip").Value,
                    MailCity = response.Element("MailCity").Value,
                    Phone = response.Element("Phone").Value,
                    Mobile = response.Element("Mobile").Value,
                    Email = response.Element("Email").Value,
                    Homepage = response.Element("Homepage").Value,
                    DistrictName = response.Element("DistrictName").Value,
                    Shirt1 = response.Element("Shirt1").Value,
                    Shorts1 = response.Element("Shorts1").Value,
                    Shirt2 = response.Element("Shirt2").Value,
                    Shorts2 = response.Element("Shorts2").Value
                };

                RaiseOnComplete();
            }
            catch (Exception ex)
            {
                RaiseOnFailure(ex, "Parsing error");
            }
        }
    }
}
