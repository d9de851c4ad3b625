/*
 * Fetches the user types available to a given user and turns the XML reply into UserTypeDTO items
 * held in ListOutput. GetList(int) sets the service method and user id and calls Fetch. The
 * ParseXml override, given the reply, passes the stripped root to the static GetList(XElement),
 * which builds one item per UserType element through ParseXElement. Completion is raised for any
 * list, even an empty one; failure is raised only when parsing throws.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Text;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    /// <summary>
    /// Class to provide access to user type data.
    /// </summary>
    public class UserTypeDTO : BaseDTO
    {
        public int ID { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// After calling GetList(), this is the collection of user types found on the service.
        /// </summary>
        public List<UserTypeDTO> ListOutput { get; private set; }

        /// <summary>
        /// A default constructor.
        /// </summary>
        public UserTypeDTO()
        {
            IsTest = Global.Instance.AppVersion.IsDeveloper;
        }

        /// <summary>
        /// Fetch the current list of user types on the service database
        /// </summary>        
        public void GetList(int userId)
        {
            serviceMethod = "GetUserTypeList";
            AddRequestParameter(userId);

            Fetch();
        }

        protected override void ParseXml(string serviceResponse)
        {
            // Unlike the other parsing steps, the base call sits outside the try, so an exception
            // from it is not turned into a failure event.
            base.ParseXml(serviceResponse);

            try
            {
                xdoc = XDocument.Parse(serviceResponse);

                ListOutput = GetList(xdoc.Root.StripNameSpaces());

                // A null list only comes from GetList catching an exception; zero user types still
                // counts as success.
                if (ListOutput != null)
                {
                    RaiseOnComplete();
                }
                else
                {
                    RaiseOnFailure("Parsing error");
                }
            }
            catch (Exception)
            {
                RaiseOnFailure("Parsing error");
            }
        }

        public bool ParseXElement(XElement xe)
        {
            try
            {
                ID = xe.Element("ID").GetInt(0);
                Name = xe.Element("Name").GetString("");

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static List<UserTypeDTO> GetList(XElement xe)
        {
            try
            {
                var userTypes = new List<UserTypeDTO>();

                // Matches UserType elements at any depth; any that fail ParseXElement are skipped,
                // so three elements with one bad gives a list of two.
                foreach (XElement x in xe.Descendants("UserType"))
                {
                    var userType = new UserTypeDTO();
                    if (userType.ParseXElement(x))
                    {
                        userTypes.Add(userType);
                    }
                }

                return userTypes;
            }
            catch (Exception)
            {
                return null;
            }
        }
    } 
}
