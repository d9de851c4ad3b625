/*
 * Loads a club's details, stadiums and contacts from the app service, and turns the club details
 * into display text. Each loader builds a DTO keyed by the same club id, attaches completion and
 * failure handlers, then fetches. The handlers store the output in the matching property, record
 * in LoadedDataType which kind of data arrived, and raise the shared base-class ready or failure
 * notification. LoadServiceData starts only the club-info load, so stadiums and contacts load only
 * when their methods are called. The text helpers read ClubInfoOutput and so need a completed
 * club-info load first.
 */
using System;
using System.Collections.Generic;

using TalreLio.DAL.WebService.AppService.DTO;

namespace TalreLio.ViewModel
{
    public class ClubInfoViewModel : BaseViewModel
    {
        /// <summary>
        /// Tags which loader last finished, because all three report through the same ready and
        /// failure notifications; a new instance holds Undefined, the enum's first member, until
        /// any load finishes.
        /// </summary>
        public enum DataType
        {
            Undefined,
            ClubInfo,
            Stadiums,
            Contacts
        }
        
        /// <summary>
        /// Kept as a string because it is only ever sent as a request parameter; the int
        /// constructor converts to this form.
        /// </summary>
        private string clubId;
        
        public ClubInfo ClubInfoOutput { get; set; }
        public List<Stadium> StadiumsOutput { get; set; }
        public List<ClubContact> ContactsOutput { get; set; }
        /// <summary>
        /// Written only inside the handlers, just before each notification, so a subscriber reading
        /// it in its handler sees the kind of data that triggered the call.
        /// </summary>
        public DataType LoadedDataType { get; private set; }
        
        public ClubInfoViewModel(string clubId)
        {
            this.clubId = clubId;
        }
        
        /// <summary>
        /// Example: 42 is stored as "42", so both constructors send the same parameter value.
        /// </summary>
        public ClubInfoViewModel(int clubId)
        {
            this.clubId = clubId.ToString();
        }
        
        /// <summary>
        /// Runs the base load step first, then starts only the club-info request.
        /// </summary>
        public override void LoadServiceData()
        {
            base.LoadServiceData();
            LoadClubInfo();
        }
        
        /// <summary>
        /// Results come back through the handlers wired below, not as a return value; they are
        /// attached before Fetch so no outcome is missed.
        /// </summary>
        public void LoadClubInfo()
        {
            ClubInfo dto = new ClubInfo();
            dto.AddRequestParameter("ClubId", clubId);
            
            // Reads Output from the captured dto, then sets the type before raising, so
            // subscribers can tell this result from a stadium or contact result.
            dto.OnComplete += (sender, e) =>
            {
                ClubInfoOutput = dto.Output;
                LoadedDataType = DataType.ClubInfo;
                RaiseOnDataReady();
            };
            
            // Picks the most specific error: the exception if there is one, else the service's
            // error description wrapped in an Exception, else a generic "Unknown error". The type
            // is set first so subscribers know which load failed.
            dto.OnFailure += (sender, e) =>
            {
                LoadedDataType = DataType.ClubInfo;
                if (e.Exception != null)
                {
                    RaiseOnFailure(e.Exception);
                }
                else if (e.ErrorDescription.HasVisibleCharacters())
                {
                    RaiseOnFailure(new Exception(e.ErrorDescription));
                }
                else
                {
                    RaiseOnFailure(new Exception("Unknown error"));
                }
            };
            
            dto.Fetch();
        }
        
        public void LoadStadiums()
        {
            // Same pattern as LoadClubInfo, but the request goes through FetchByClub and the
            // result fills StadiumsOutput.
            Stadium dto = new Stadium();
            dto.AddRequestParameter("ClubId", clubId);

            dto.OnComplete += (sender, e) =>
            {
                // Prints the formatted raw response to the console before the result is stored.
                Console.WriteLine("OnComplete");
                Console.WriteLine(dto.RawResponsePretty);
                
                StadiumsOutput = dto.Output;
                LoadedDataType = DataType.Stadiums;
                RaiseOnDataReady();
            };
            
            dto.OnFailure += (sender, e) =>
            {
                LoadedDataType = DataType.Stadiums;
                if (e.Exception != null)
                {
                    RaiseOnFailure(e.Exception);
                }
                else if (e.ErrorDescription.HasVisibleCharacters())
                {
                    RaiseOnFailure(new Exception(e.ErrorDescription));
                }
                else
                {
                    RaiseOnFailure(new Exception("Unknown error"));
                }
            };

            dto.FetchByClub();
        }
        
        public void LoadContacts()
        {
            // Same pattern again, filling ContactsOutput through the plain Fetch.
            ClubContact dto = new ClubContact();
            dto.AddRequestParameter("ClubId", clubId);

            dto.OnComplete += (sender, e) =>
            {
                Console.WriteLine("OnComplete");
                Console.WriteLine(dto.RawResponsePretty);
                
                ContactsOutput = dto.Output;
                LoadedDataType = DataType.Contacts;
                RaiseOnDataReady();
            };
            
            dto.OnFailure += (sender, e) =>
            {
                LoadedDataType = DataType.Contacts;
                if (e.Exception != null)
                {
                    RaiseOnFailure(e.Exception);
                }
                else if (e.ErrorDescription.HasVisibleCharacters())
                {
                    RaiseOnFailure(new Exception(e.ErrorDescription));
                }
                else
                {
                    RaiseOnFailure(new Exception("Unknown error"));
                }
            };

            dto.Fetch();
        }
        
        /// <summary>
        /// Builds an address block line by line and skips blank fields. It needs a loaded
        /// ClubInfoOutput, because a null one throws NullReferenceException. Example: name "Club
        /// A", no attention, mail name "Office", zip "1234" and city "Town" give "Club A", "Att:
        /// Office" and "1234, Town" on separate lines.
        /// </summary>
        public string GetMailText()
        {
            string text = "";
            
            if (ClubInfoOutput.Name.HasVisibleCharacters())
            {
                text += ClubInfoOutput.Name.Trim() + Environment.NewLine;
            }
            
            // Attention takes priority, and MailName is used only when Attention has no visible
            // characters, so at most one Att line appears.
            if (ClubInfoOutput.Attention.HasVisibleCharacters())
            {
                text += "Att: " + ClubInfoOutput.Attention.Trim() + Environment.NewLine;
            }
            else if (ClubInfoOutput.MailName.HasVisibleCharacters())
            {
                text += "Att: " + ClubInfoOutput.MailName.Trim() + Environment.NewLine;
            }
            
            if (ClubInfoOutput.MailAddress.HasVisibleCharacters())
            {
                text += ClubInfoOutput.MailAddress.Trim() + Environment.NewLine;
            }
            
            // Zip and city share one line only when both are present; if either is blank, the
            // whole line is dropped.
            if (ClubInfoOutput.MailZip.HasVisibleCharacters() && ClubInfoOutput.MailCity.HasVisibleCharacters())
            {
                text += $"{ClubInfoOutput.MailZip.Trim()}, {ClubInfoOutput.MailCity.Trim()}{Environment.NewLine}";
            }
            
            if (ClubInfoOutput.Phone.HasVisibleCharacters())
            {
                text += "Tlf: " + ClubInfoOutput.Phone.Trim() + Environment.NewLine;
            }
            
            if (ClubInfoOutput.Mobile.HasVisibleCharacters())
            {
                text += "Mobil: " + ClubInfoOutput.Mobile.Trim() + Environment.NewLine;
            }
            
            // Trim removes the newline left after the last line; a record with every field blank
            // yields an empty string.
            return text.Trim();
        }
        
        /// <summary>
        /// Returns shirt/shorts: "Red" and "White" give "Red/White". Shorts alone give an empty
        /// string, because they are appended only after a shirt.
        /// </summary>
        public string GetUniform1Text()
        {
            string text = "";
            
            if (ClubInfoOutput.Shirt1.HasVisibleCharacters())
            {
                text += ClubInfoOutput.Shirt1.Trim();
                
                if (ClubInfoOutput.Shorts1.HasVisibleCharacters())
                {
                    text += "/" + ClubInfoOutput.Shorts1.Trim();
                }
            }
            
            return text;
        }
        
        /// <summary>
        /// Same rule as GetUniform1Text, applied to the second kit.
        /// </summary>
        public string GetUniform2Text()
        {
            string text = "";
            
            if (ClubInfoOutput.Shirt2.HasVisibleCharacters())
            {
                text += ClubInfoOutput.Shirt2.Trim();
                
                if (ClubInfoOutput.Shorts2.HasVisibleCharacters())
                {
                    text += "/" + ClubInfoOutput.Shorts2.Trim();
                }
            }
            
            return text;
        }
        
        /// <summary>
        /// Returns zero to two entries, landline before mobile, each passed through ToPhoneNumber;
        /// blank numbers are left out.
        /// </summary>
        public List<string> GetPhoneNumbers()
        {
            List<string> phoneNumbers = new List<string>();
            
            if (ClubInfoOutput.Phone.HasVisibleCharacters())
            {
                phoneNumbers.Add(ClubInfoOutput.Phone.ToPhoneNumber());
            }
            
            if (ClubInfoOutput.Mobile.HasVisibleCharacters())
            {
                phoneNumbers.Add(ClubInfoOutput.Mobile.ToPhoneNumber());
            }
            
            return phoneNumbers;
        }
    }
}
