/*
 * ContactPerson is both one contact record and the service object that fetches and changes such
 * records through BaseDTO. ParseXml turns a response into the Output list of ContactPerson records
 * and raises completion or failure. InsertContactPerson posts a UTF-8 XML payload and, on success,
 * parses the reply into DBReturnOutput. DeleteContactPerson1 posts without handlers of its own.
 * Both set serviceMethod before posting and pass the same value to the post call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TalreLio.DAL.SQLite.Entity;
using System.Xml.Linq;
using Newtonsoft.Json;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    public class ContactPerson : BaseDTO
    {
        public string Id { get; set; }
        public string PersonId { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }

        public bool wasItSuccesfull { get; set; }

        public List<ContactPerson> Output { get; private set; }
        public TalreLio.DAL.WebService.AppService.DTO.DBReturnDTO DBReturnOutput { get; private set; }


        protected override void ParseXml(String serviceResponse)
        {
            try
            {
                // The base parse runs first. Then the raw text is kept and the document is stored
                // in the inherited xdoc field.
                base.ParseXml(serviceResponse);
                this.RawResponse = serviceResponse;

                xdoc = XDocument.Parse(serviceResponse);
                XElement emroot = xdoc.Root.StripNameSpaces();

                var contactElements = from o in emroot.Descendants("ContactPerson") select o;

                // Output is replaced on every call, so results from an earlier response are
                // dropped.
                Output = new List<ContactPerson>();

                if (contactElements == null)
                {
                    this.RaiseOnFailure("Parsing error");
                    return;
                }

                foreach (var xe in contactElements)
                {
                    ContactPerson p = new ContactPerson();


                    // Each element is read into a new ContactPerson, and only these five id and
                    // name fields are filled.
                    p.Id = xe.Element("Id").GetString("");
                    p.PersonId = xe.Element("PersonId").GetString("");
                    p.FirstName = xe.Element("FirstName").GetString("");
                    p.MiddleName = xe.Element("MiddleName").GetString("");
                    p.LastName = xe.Element("LastName").GetString("");
                    

                    

                    Output.Add(p);
                }

                // Completion is raised only after every element has been added. Any exception
                // while parsing raises failure instead.
                this.RaiseOnComplete();

            }
            catch (Exception exp)
            {
                this.RaiseOnFailure(exp, "Parsing error");
            }
        }

        public void InsertContactPerson(String user, String username, string pw)
        {
            serviceMethod = "InsertContactPerson";

            // The payload carries Username, Password and User as items, serialised to UTF-8 XML
            // below.
            PostPayload p = new PostPayload();
            p.AddItem("Username", username);
            p.AddItem("Password", pw);
            p.AddItem("User", user);
 

            String postData = p.ToXml(PostPayload.XmlEncoding.UTF_8);

            Console.WriteLine("POST: {0}", serviceMethod);

            // On success the reply is parsed into DBReturnOutput, and then RaiseOnComplete runs
            // whether or not that parse raised a failure. Request errors are forwarded unchanged.
            this.RunPostRequestTest(postData, serviceMethod,
                serviceResponse => 
                {
                    this.ParseDBReturnResponses(serviceResponse);
                    this.RaiseOnComplete();
                },
                (ex, description) =>
                {
                    this.RaiseOnFailure(ex, description);
                });

        }

        public void DeleteContactPerson1(String id, String user)
        {
            serviceMethod = "DeleteContactPerson";

            PostPayload p = new PostPayload();
            p.AddItem("contactPersonId", id);
            p.AddItem("User", user);

            String postData = p.ToXml(PostPayload.XmlEncoding.UTF_8);

            // No callbacks are passed, so completion and failure for this call depend on
            // PostToTest alone.
            this.PostToTest(postData, serviceMethod);
            

        }

        private void ParseDBReturnResponses(String serviceResponse)
        {
            try
            {
                // Unlike ParseXml, this neither stores RawResponse nor raises completion; the
                // success callback above raises it.
                base.ParseXml(serviceResponse);

                xdoc = XDocument.Parse(serviceResponse);

                XElement emroot = xdoc.Root.StripNameSpaces();

                this.DBReturnOutput = new DBReturnDTO(emroot);

            }
            catch (Exception exp)
            {
                this.RaiseOnFailure(exp, "Parsing error");
            }
        }

        
    }
}
