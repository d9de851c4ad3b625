/*
 * ClubTaskPersonDTO holds a person assigned to a club task and is filled from XML. GetList finds
 * every ClubTaskPerson descendant and ParseXElement reads each one, dropping entries that throw.
 * FullName joins the visible name parts for display. Parsing also reads UserAccount.GetFirst(); if
 * that call or its PersonId throws, the entry is dropped.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using TalreLio.DAL.SQLite;
using TalreLio.DAL.SQLite.Entity;
using Newtonsoft.Json;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    [JsonObject]
    public class ClubTaskPersonDTO
    {
        public int Id { get; set; }

        public int ClubId { get; set; }

        public string FirstName { get; set; }

        public string MiddleName { get; set; }

        public string LastName { get; set; }

        public string Comment { get; set; }

        public int Status { get; set; }

        public string StatusName { get; set; }


        public string FullName 
        { 
            get 
            {
                string name = "";
                
                // Each part is appended only if HasVisibleCharacters accepts it. Middle and last
                // parts get a leading space, so when the first name is skipped the result starts
                // with a space, as in " M L".
                if (FirstName.HasVisibleCharacters())
                {
                    name += FirstName;
                }

                if (MiddleName.HasVisibleCharacters())
                {
                    name = name + " " + MiddleName;
                }
                
                if (LastName.HasVisibleCharacters())
                {
                    name = name + " " + LastName;
                }
                
                return name;                    
            }
        }

        public static List<ClubTaskPersonDTO> GetList(XElement xe)
        {
            try
            {
                List<ClubTaskPersonDTO> l = new List<ClubTaskPersonDTO>();

                // Empty text content returns an empty list; an exception returns null instead.
                if(string.IsNullOrEmpty(xe.Value))
                {
                    return l;
                }

                foreach (XElement x in xe.Descendants("ClubTaskPerson"))
                {
                    ClubTaskPersonDTO dto = new ClubTaskPersonDTO();
                    if (dto.ParseXElement(x))
                        l.Add(dto);
                }

                return l;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public bool ParseXElement(XElement xe)
        {
            try
            {   
                // ClubId is read from the Id element. Id below comes from the stored user account,
                // not from the XML.
                ClubId = xe.Element("Id").GetInt(0);
                // Element returns null for a missing child, so reading Value then throws and the
                // entry is reported as not parsed.
                FirstName = xe.Element("FirstName").Value;
                MiddleName = xe.Element("MiddleName").Value;
                LastName = xe.Element("LastName").Value;
                Status = xe.Element("Status").GetInt(0);
                StatusName = xe.Element("StatusName").Value;
                Id = UserAccount.GetFirst().PersonId;

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
