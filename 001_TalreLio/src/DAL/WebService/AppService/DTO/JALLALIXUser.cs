/*
 * Models one app user and talks to the app service: it logs in, looks a user up by Facebook id,
 * checks whether a user exists, logs out, sends a lost-password mail and saves the user's data.
 * Requests travel in one of two ways. Some are awaited posts through ServiceProxy inside async
 * void methods. Others are Request objects built from the inherited serviceMethod, parameters and
 * httpHeaders, so each caller sets serviceMethod and refills parameters before running one.
 * Replies are parsed either into DBReturn, a status record, or into the user's own properties, and
 * the outcome reaches listeners through RaiseOnComplete, RaiseOnFailure or RaiseOnCancelled,
 * except in RecoverPassword, which shows a dialog instead.
 */
namespace TalreLio.DAL.WebService.AppService.DTO
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.Xml.Linq;
	using Newtonsoft.Json;

	using AlreTor.BLL;
	using AlreTor.BLL.RxUI;
	using static AlreTor.BLL.RxUI.RxInteraction;

	/// <summary>
	/// The same instance is both the record that SaveUser sends and the target that the parse
	/// methods fill from a service reply. Fields a reply doesn't carry keep their earlier values.
	/// </summary>
	public class JALLALIXUser : BaseDTO
	{
		public int UserId { get; set; }
		public int PersonId { get; set; }
		public string FirstName { get; set; }
		public string MiddleName { get; set; }
		public string LastName { get; set; }
		public string Gender { get; set; }
		public int AddressId { get; set; }
		public string Address { get; set; }
		public string Zip { get; set; }
		public string City { get; set; }
		public int CountryId { get; set; }
		public string CountryName { get; set; }
		public int MunicipalId { get; set; }
		public int RegionId { get; set; }
		public DateTime Birthday { get; set; }
		public string Facebook { get; set; }
		public string ProfileImageUrl { get; set; }
		public string ProfileImageData { get; set; }
		public int ProfileImageId { get; set; }
		public string Username { get; set; }
		public string Password { get; set; }
		/// <summary>
		/// Set only when a parsed reply has a UserTypes element; until then it stays null, since
		/// the constructor doesn't set it.
		/// </summary>
		public List<UserTypeDTO> UserTypes { get; private set; }
		public int Club { get; set; }
		public int ClubMemberId { get; set; }
		public int BordingSchool { get; set; }
		public int UserStudentId { get; set; }
		public DateTime BordingSchoolStart { get; set; }
		public DateTime BordingSchoolEnd { get; set; }
		public string Street { get; set; }
		public string HouseNumber { get; set; }
		public string HouseLetter { get; set; }
		public string Floor { get; set; }
		public string Side { get; set; }
		public int EmailId { get; set; }
		public string Email { get; set; }
		public bool AllowContactFromFederation { get; set; }
		public bool AllowContactFromJALLALIXPartners { get; set; }
		public bool CommunicationDecided { get; set; }
		public bool Remember { get; set; }

		/// <summary>
		/// Holds the status of the last call that produced one: RecoverPassword, SaveUser,
		/// ParseDBReturnXml, or a parsed user reply that carried a StatusCode.
		/// </summary>
		public DBReturnDTO DBReturn { get; private set; }

		/// <summary>
		/// True only when both ids are positive; a fresh instance fails because both default to 0.
		/// </summary>
		public bool Validate()
		{
			return UserId > 0 && PersonId > 0;
		}

		/// <summary>
		/// Marks the instance as a test one when the app's version reports a developer build;
		/// IsTest is inherited from BaseDTO.
		/// </summary>
		public JALLALIXUser()
		{
			IsTest = Global.Instance.AppVersion.IsDeveloper;
		}

		/// <summary>
		/// Posts data as JSON to SendLostPasswordMail, stores the reply in DBReturn and shows the
		/// server's message on success or a fixed Danish error text otherwise. Being async void, it
		/// can't be awaited, so the caller learns the result only through the dialog and DBReturn.
		/// </summary>
		public async void RecoverPassword(string data)
		{
			var proxy = new ServiceProxy<string>("SendLostPasswordMail") { Format = Global.DataFormat.Json };

			var payload = new PostPayload();
			payload.AddItem("Data", data);

			var json = await proxy.PostJson(payload);

			DBReturn = JsonConvert.DeserializeObject<DBReturnDTO>(json);

			if (DBReturn.IsSuccess)
			{
				Command.ShowAlertDialog(DBReturn.Message);
			}
			else
			{
				Command.ShowAlertDialog("Der skete en fejl");
			}
		}

		/// <summary>
		/// Sends userId as the only request parameter; clearing first keeps parameters from an
		/// earlier call on this instance out of the request. The reply is read as a status record
		/// into DBReturn.
		/// </summary>
		public void GetExistsUser(string userId)
		{
			serviceMethod = "GetExistsUser";

            ClearRequestParameters();
			AddRequestParameter(userId);
            RunSingleRequest();
        }

        /// <summary>
        /// Builds the same base64url-encoded credential payload as Login, but hands it as UTF-8 XML
        /// to PostToTest instead of a ServiceProxy, and parses no reply here.
        /// </summary>
        public void Post(string username, string password, string deviceId)
        {
			serviceMethod = "V2/GetUser";

			var payload = new PostPayload();
			payload.AddItem("username", username.ToBase64UrlEncoded());
			payload.AddItem("password", password.ToBase64UrlEncoded());
			payload.AddItem("deviceId", deviceId);

			PostToTest(payload.ToXml(PostPayload.XmlEncoding.UTF_8), "V2/GetUser");
        }

		/// <summary>
		/// The username and password are base64url-encoded while deviceId goes as given; the XML
		/// reply fills this instance through ParseSingleUserXml, which then raises OnComplete or
		/// OnFailure.
		/// </summary>
		public async void Login(string username, string password, string deviceId)
		{
			var proxy = new ServiceProxy<string>("V2/GetUser") { Format = Global.DataFormat.Xml };

			var payload = new PostPayload();
			payload.AddItem("username", username.ToBase64UrlEncoded());
			payload.AddItem("password", password.ToBase64UrlEncoded());
			payload.AddItem("deviceId", deviceId);

			var xml = await proxy.Post(payload);

			ParseSingleUserXml(xml);
		}

		public void Get(string username, string password, string deviceId)
		{
			// The credentials go in the body of a POST, as Login sends them, never in the URI.
			Login(username, password, deviceId);
        }

        /// <summary>
        /// Only fbId and deviceId become request parameters, in that order; the reply is read as a
        /// full user record by RunSingleUserRequest.
        /// </summary>
        public void GetByFaceBookId(string fbId, int deviceId, string email = "0", string firstName = "0")
        {
			serviceMethod = "GetUserByFaceBook";

			ClearRequestParameters();
			AddRequestParameter(fbId);
			AddRequestParameter(deviceId.ToString());
			RunSingleUserRequest();
		}

		/// <summary>
		/// The device id is added before the user id, and the reply is read as a status record into
		/// DBReturn.
		/// </summary>
		public void Logout(string deviceId, string userId)
		{
			serviceMethod = "UserLogout";

			ClearRequestParameters();
			AddRequestParameter(deviceId);
			AddRequestParameter(userId);
			RunSingleRequest();
		}

        /// <summary>
        /// Builds the Request from the current serviceMethod, parameters and httpHeaders, so these
        /// must be set before the call. On completion the inherited outputFormat selects the
        /// parser: only Xml is handled, through ParseXml into DBReturn, and for any other format
        /// the completion handler does nothing.
        /// </summary>
        private void RunSingleRequest()
        {
            var r = new Request(
            	AppServiceUrl,
                serviceMethod,
				Request.ServiceOutputFormat.Xml,
                Request.RequestOutputType.Int,
                parameters,
                httpHeaders
            );

			r.UriStyle = Request.UriParameterStyle.Rest;
            
            r.OnComplete +=  (rc_sender, rc_e) => {
            	switch (outputFormat) {
            		case Request.ServiceOutputFormat.Xml:
            		ParseXml (rc_e.Result.ToString());
            		break;
            	}
            };
            
            // Transport failures reach listeners with the request's own exception and description,
            // not "Parsing error".
            r.OnFailure += (rf_sender, rf_e) => {
                RaiseOnFailure(rf_e.Exception, rf_e.ErrorDescription);
            };

            r.Run();
        }
        
        /// <summary>
        /// Same request setup as RunSingleRequest, but an Xml reply is parsed as a full user record
        /// and a Json reply goes to ParseJson.
        /// </summary>
        private void RunSingleUserRequest()
        {
            var r = new Request(
            	AppServiceUrl,
                serviceMethod,
				Request.ServiceOutputFormat.Xml,
                Request.RequestOutputType.Int,
                parameters,
                httpHeaders
            );

			r.UriStyle = Request.UriParameterStyle.Rest;
            
            r.OnComplete +=  (rc_sender, rc_e) => {
            	switch (outputFormat) {
            		case Request.ServiceOutputFormat.Xml:
            		ParseSingleUserXml (rc_e.Result.ToString());
            		break;
            		
            		case Request.ServiceOutputFormat.Json:
            		ParseJson(rc_e.Result.ToString());
            		break;
            	}
			};

			r.OnFailure += (rf_sender, rf_e) => {
                RaiseOnFailure(rf_e.Exception, rf_e.ErrorDescription);
            };

			r.Run();
        }

		/// <summary>
		/// Posts the whole user to CreateUser after an optional size check on the profile image.
		/// Optional ids go only when positive, so a new user with UserId 0 sends no User item at
		/// all.
		/// </summary>
		public async void SaveUser()
		{
			serviceMethod = "CreateUser";

			var payload = new PostPayload();
			
			if (UserId > 0) payload.AddItem("User", UserId.ToString());
			if (PersonId > 0) payload.AddItem("Person", PersonId.ToString());
			
            payload.AddItem("FirstName", FirstName);
            payload.AddItem("MiddleName", MiddleName);
            payload.AddItem("LastName", LastName);
            payload.AddItem("Gender", Gender);
            // Dates travel as tick counts, so an unset Birthday, which is DateTime.MinValue, sends
            // "0".
            payload.AddItem("Birthday", Birthday.Ticks.ToString());
            payload.AddItem("Country", CountryId.ToString());
            
            if (AddressId > 0) payload.AddItem("AddressId", AddressId.ToString());
            
            payload.AddItem("Street", Street);
            payload.AddItem("HouseNumber", HouseNumber);
            payload.AddItem("HouseLetter", HouseLetter);
            payload.AddItem("Floor", Floor);
            payload.AddItem("Side", Side);
            payload.AddItem("Zip", Zip);
            payload.AddItem("City", City);
            payload.AddItem("Email", Email);
            // These ids are passed as int values, where the neighbouring items call ToString
            // first.
            if (RegionId > 0) payload.AddItem("RegionId", RegionId);
            if (MunicipalId > 0) payload.AddItem("KommuneId", MunicipalId);
            if (EmailId > 0) payload.AddItem("EmailId", EmailId);
            
            payload.AddItem("Username", Username);
            payload.AddItem("Password", Password);
            payload.AddItem("ProfileImageData", ProfileImageData);
            if (ProfileImageId > 0) payload.AddItem("ProfileImageId", ProfileImageId.ToString());
            
            if (Club > 0) payload.AddItem("ClubId", Club);
            if (ClubMemberId > 0) payload.AddItem("ClubMemberId", ClubMemberId.ToString());
            
            // Sent even when 0, unlike the other ids, which are left out when not positive.
            payload.AddItem("BordingSchoolId", BordingSchool.ToString());
            if (UserStudentId > 0) payload.AddItem("UserStudentId", UserStudentId.ToString());
            
            payload.AddItem("BordingSchoolStart", BordingSchoolStart.Ticks.ToString());
            payload.AddItem("BordingSchoolEnd", BordingSchoolEnd.Ticks.ToString());
						
			// bool.ToString gives "True" or "False".
			payload.AddItem("AllowContactFromFederation", AllowContactFromFederation.ToString());
			payload.AddItem("AllowContactFromJALLALIXPartners", AllowContactFromJALLALIXPartners.ToString());

			var xml = payload.ToXml(PostPayload.XmlEncoding.UTF_8);

			// This is the character count of the image string, not a byte count; a null string
			// counts as 0.
			long length = ProfileImageData != null ? ProfileImageData.Length : 0;
			string filesize = length.ToReadableFileSize();
			Console.WriteLine("Size of imagedata: {0} ({1})", length, filesize);
			
			bool proceed = false;
			// Only above 500000 characters does the user have to confirm. For example, 600000
			// shows the dialog, and choosing cancel leads to RaiseOnCancelled with nothing sent,
			// while exactly 500000 goes straight through.
			if (length > 500000L) {
				var choice = await Command.AwaitConfirmationDialog("Profilbilledet har en filstørrelse på " + filesize + ". Det kan derfor tage længere tid at opdatere dine brugerdata hvis internetforbindelsen er langsom.", TXT.Get("info"), Command.ContinueOption(), Command.CancelOption(TXT.Get("undo")));
				proceed = choice.IsPositive();
			}
			else {
				proceed = true;
			}
			
			if (proceed) {
				var proxy = new ServiceProxy<string> (serviceMethod);

				var dbReturnXml = await proxy.Post (payload, 60);
	
				// The reply is read into DBReturn by DBReturnDTO's own constructor, not by
				// ParseDBReturnXml, so no OnComplete is raised until the checks below.
				DBReturn = new DBReturnDTO (dbReturnXml);
	
				// Success needs both a parsed reply and IsSuccess. A Value of -2 passes the
				// DBReturn itself to RaiseOnFailure, so its message reaches the listener; every
				// other outcome is reported only as "Parsing error".
				if (DBReturn.Parsed && DBReturn.IsSuccess) {
					RaiseOnComplete ();
				} 
				else if (DBReturn.Value == -2) {
					RaiseOnFailure (DBReturn);
				} else {
					RaiseOnFailure ("Parsing error");
				}
			}
			else {
				RaiseOnCancelled();
			}
		}

		/// <summary>
		/// Any XML reply routed through this hook is read as a status record, never as user data.
		/// </summary>
		protected override void ParseXml(string serviceResponse)
		{
			ParseDBReturnXml (serviceResponse);
		}

		/// <summary>
		/// Reads IsSuccess, Message and Value from the root after stripping namespaces; a missing
		/// IsSuccess becomes false through GetBoolean(false). Any exception, malformed XML
		/// included, becomes RaiseOnFailure with "Parsing error", and OnComplete is then not
		/// raised.
		/// </summary>
		private void ParseDBReturnXml(string serviceResponse)
		{
			try {
				xdoc = XDocument.Parse(serviceResponse);
				XElement data = xdoc.Root.StripNameSpaces();

				DBReturn = new DBReturnDTO() {
					IsSuccess = data.Element("IsSuccess").GetBoolean(false),
					Message = data.Element("Message").GetString(),
					Value = data.Element("Value").GetInt()
				};

				RaiseOnComplete();
			}
			catch (Exception ex) {
				RaiseOnFailure(ex, "Parsing error");
			}
		}
		
		/// <summary>
		/// Parses user XML where the user data is wrapped in a Data element.
		/// </summary>
		/// <param name="s">Service response.</param>
		public void ParseFromAppLinking(string s)
		{
			// Uses the same field mapping as ParseSingleUserXml, but reads from the Data child of
			// the root. If the root has no Data element, the first access throws and the outer
			// catch reports "Parsing error".
			try {
				xdoc = XDocument.Parse(s);

				XElement data = xdoc.Root.StripNameSpaces().Element("Data");

				// With a non-empty StatusCode, DBReturn is replaced and IsSuccess is true only for
				// a code above 0, so 0 or -1 means failure. Without one, DBReturn keeps its
				// earlier value.
				if (data.Element("StatusCode").IsNotNull() && data.Element("StatusCode").Value != "") {
					string statusCodeMsg = string.Empty;
					if (data.Element("StatusCodeMessage").IsNotNull() && data.Element("StatusCodeMessage").Value != "") {
						statusCodeMsg = data.Element("StatusCodeMessage").Value;
					}
					DBReturn = new DBReturnDTO() {
						Value = data.Element("StatusCode").Value.ToInt(),
						Message = statusCodeMsg
					};
					
					DBReturn.IsSuccess = DBReturn.Value > 0;
				}

				if (data.Element("UserId").IsNotNull() && data.Element("UserId").Value != "") {
					UserId = data.Element("UserId").Value.ToInt();
				}

				if (data.Element("PersonId").IsNotNull() && data.Element("PersonId").Value != "") {
					PersonId = data.Element("PersonId").Value.ToInt();
				}

				// These elements are read without a null check, so a reply missing any of them
				// throws into the outer catch. Fields assigned above that point have already
				// changed by then.
				FirstName = data.Element("Fornavn").Value;
				MiddleName = data.Element("MellemNavn").Value;
				LastName = data.Element("Efternavn").Value;
				Username = data.Element("Username").Value;
				Password = data.Element("Password").Value;
				Gender = data.Element("Koen").Value;
				Facebook = data.Element("Facebook").Value;

				// Email is read only together with a non-empty EmailId.
				if (data.Element("EmailId").IsNotNull() && data.Element("EmailId").Value != "") {
					EmailId = data.Element("EmailId").Value.ToInt();
					Email = data.Element("Email").Value;
				}

				if (data.Element("AdresseId").IsNotNull() && data.Element("AdresseId").Value != "") {
					AddressId = data.Element("AdresseId").Value.ToInt();
				}

				// AddressId keeps any earlier value when the reply has no AdresseId, so the
				// address fields may be read on the strength of an older id.
				if (AddressId > 0) {
					Address = data.Element("Adresse").Value;
					Zip = data.Element("Postnr").Value;
					City = data.Element("By").Value;
					CountryName = data.Element("LandNavn").Value;
					CountryId = data.Element("LandId").Value.ToInt();
					Street = data.Element("Vej").Value;
					HouseNumber = data.Element("HusNummer").Value;
					HouseLetter = data.Element("HusBogstav").Value;
					Floor = data.Element("Etage").Value;
					Side = data.Element("Side").Value;
					if (data.Element("KommuneId").IsNotNull() && data.Element("KommuneId").Value != "") {
						MunicipalId = data.Element("KommuneId").Value.ToInt();
					}
					if (data.Element("RegionId").IsNotNull() && data.Element("RegionId").Value != "") {
						RegionId = data.Element("RegionId").Value.ToInt();
					}
				}

				if (data.Element("ProfileImageUrl").IsNotNull() && data.Element("ProfileImageUrl").Value != "") {
					ProfileImageUrl = data.Element("ProfileImageUrl").Value;
				}
				
				// Each optional section has its own try, so a bad or missing value skips only that
				// section and parsing still goes on to raise OnComplete.
				try {
					if (data.Element("ProfileImageId").IsNotNull() && data.Element("ProfileImageId").Value != "") {
						ProfileImageId = data.Element("ProfileImageId").Value.ToInt();
					}
				}
				catch (Exception ex) {}
				
				try {
					// ClubMemberId is assigned before ClubId is read, so a missing ClubId leaves
					// the new member id paired with the old Club.
					if (data.Element("ClubMemberId").IsNotNull() && data.Element("ClubMemberId").Value != "") {
						ClubMemberId = data.Element("ClubMemberId").Value.ToInt();
						Club = data.Element("ClubId").Value.ToInt();
					}
				}
				catch (Exception ex) {}

				try {
					if (data.Element("UserStudentId").IsNotNull() && data.Element("UserStudentId").Value != "") {
					UserStudentId = data.Element("UserStudentId").Value.ToInt();
					BordingSchool = data.Element("BordingSchoolId").Value.ToInt();
					}
				}
				catch (Exception ex) {}

				try {
					if (data.Element("PeriodStart").IsNotNull() && data.Element("PeriodStart").Value != "") {
						BordingSchoolStart = data.Element("PeriodStart").Value.ToDateTime();
					}
					if (data.Element("PeriodEnd").IsNotNull() && data.Element("PeriodEnd").Value != "") {
						BordingSchoolEnd = data.Element("PeriodEnd").Value.ToDateTime();
					}
				}
				catch (Exception ex) {}

				try {
					// A missing or unreadable Foedselsdag leaves Birthday unchanged.
					Birthday = data.Element("Foedselsdag").Value.ToDateTime();
					
				}
				catch (Exception ex) {}

				// PersonId is read a second time with no emptiness check; if the conversion
				// throws, the earlier value stays, and otherwise it is overwritten.
				try { PersonId = data.Element("PersonId").Value.ToInt (); }
				catch (Exception ex) {}
				
				try {
					if (data.Element("AllowContactFromFederation").IsNotNull() && data.Element("AllowContactFromFederation").Value != "") {
						AllowContactFromFederation = data.Element("AllowContactFromFederation").Value.ToBool();
					}
					if (data.Element("AllowContactFromJALLALIXPartners").IsNotNull() && data.Element("AllowContactFromJALLALIXPartners").Value != "") {
						AllowContactFromJALLALIXPartners = data.Element("AllowContactFromJALLALIXPartners").Value.ToBool();
					}
				}
				catch (Exception ex) {}

				try
				{
					if (data.Element ("UserTypes").IsNotNull ()) {
						this.UserTypes = UserTypeDTO.GetList (data.Element ("UserTypes"));
					}
				}
				catch (Exception ex) { }

				// Raised whenever the required fields were read, even when StatusCode set
				// DBReturn.IsSuccess to false, so a rejected reply still completes.
				RaiseOnComplete();
			} catch (Exception ex) {
				RaiseOnFailure(ex, "Parsing error");
			}
		}

		/// <summary>
		/// Used by Login and RunSingleUserRequest. It reads the user fields straight from the root
		/// element, with the same mapping and error handling as ParseFromAppLinking.
		/// </summary>
		private void ParseSingleUserXml(string serviceResponse)
		{
			try {
				xdoc = XDocument.Parse(serviceResponse);
				XElement data = xdoc.Root.StripNameSpaces();

				// IsSuccess is derived from the code's sign, e.g. StatusCode 5 gives success and
				// -2 gives failure.
				if (data.Element("StatusCode").IsNotNull() && data.Element("StatusCode").Value != "") {
					string statusCodeMsg = string.Empty;
					if (data.Element("StatusCodeMessage").IsNotNull() && data.Element("StatusCodeMessage").Value != "") {
						statusCodeMsg = data.Element("StatusCodeMessage").Value;
					}
					DBReturn = new DBReturnDTO() {
						Value = data.Element("StatusCode").Value.ToInt(),
						Message = statusCodeMsg
					};
					
					DBReturn.IsSuccess = DBReturn.Value > 0;
				}

				if (data.Element("UserId").IsNotNull() && data.Element("UserId").Value != "") {
					UserId = data.Element("UserId").Value.ToInt();
				}

				if (data.Element("PersonId").IsNotNull() && data.Element("PersonId").Value != "") {
					PersonId = data.Element("PersonId").Value.ToInt();
				}

				// A missing required element here throws into the outer catch, which reports
				// "Parsing error" instead of completing.
				FirstName = data.Element("Fornavn").Value;
				MiddleName = data.Element("MellemNavn").Value;
				LastName = data.Element("Efternavn").Value;
				Username = data.Element("Username").Value;
				Password = data.Element("Password").Value;
				Gender = data.Element("Koen").Value;
				Facebook = data.Element("Facebook").Value;

				if (data.Element("EmailId").IsNotNull() && data.Element("EmailId").Value != "") {
					EmailId = data.Element("EmailId").Value.ToInt();
					Email = data.Element("Email").Value;
				}

				if (data.Element("AdresseId").IsNotNull() && data.Element("AdresseId").Value != "") {
					AddressId = data.Element("AdresseId").Value.ToInt();
				}

				// Address fields, including CountryId, are read only for a positive AddressId;
				// otherwise they keep earlier values.
				if (AddressId > 0) {
					Address = data.Element("Adresse").Value;
					Zip = data.Element("Postnr").Value;
					City = data.Element("By").Value;
					CountryName = data.Element("LandNavn").Value;
					CountryId = data.Element("LandId").Value.ToInt();
					Street = data.Element("Vej").Value;
					HouseNumber = data.Element("HusNummer").Value;
					HouseLetter = data.Element("HusBogstav").Value;
					Floor = data.Element("Etage").Value;
					Side = data.Element("Side").Value;
					if (data.Element("KommuneId").IsNotNull() && data.Element("KommuneId").Value != "") {
						MunicipalId = data.Element("KommuneId").Value.ToInt();
					}
					if (data.Element("RegionId").IsNotNull() && data.Element("RegionId").Value != "") {
						RegionId = data.Element("RegionId").Value.ToInt();
					}
				}

				if (data.Element("ProfileImageUrl").IsNotNull() && data.Element("ProfileImageUrl").Value != "") {
					ProfileImageUrl = data.Element("ProfileImageUrl").Value;
				}
				
				try {
					if (data.Element("ProfileImageId").IsNotNull() && data.Element("ProfileImageId").Value != "") {
						ProfileImageId = data.Element("ProfileImageId").Value.ToInt();
					}
				}
				catch (Exception ex) {}
				
				try {
					// Club is set only together with a non-empty ClubMemberId.
					if (data.Element("ClubMemberId").IsNotNull() && data.Element("ClubMemberId").Value != "") {
						ClubMemberId = data.Element("ClubMemberId").Value.ToInt();
						Club = data.Element("ClubId").Value.ToInt();
					}
				}
				catch (Exception ex) {}

				try {
					// BordingSchool is set only together with a non-empty UserStudentId.
					if (data.Element("UserStudentId").IsNotNull() && data.Element("UserStudentId").Value != "") {
					UserStudentId = data.Element("UserStudentId").Value.ToInt();
					BordingSchool = data.Element("BordingSchoolId").Value.ToInt();
					}
				}
				catch (Exception ex) {}

				try {
					if (data.Element("PeriodStart").IsNotNull() && data.Element("PeriodStart").Value != "") {
						BordingSchoolStart = data.Element("PeriodStart").Value.ToDateTime();
					}
					if (data.Element("PeriodEnd").IsNotNull() && data.Element("PeriodEnd").Value != "") {
						BordingSchoolEnd = data.Element("PeriodEnd").Value.ToDateTime();
					}
				}
				catch (Exception ex) {}

				try {
					Birthday = data.Element("Foedselsdag").Value.ToDateTime();
				}
				catch (Exception ex) {}

				// A failed second read of PersonId keeps the value set above.
				try { PersonId = data.Element("PersonId").Value.ToInt (); }
				catch (Exception ex) {}
				
				try {
					if (data.Element("AllowContactFromFederation").IsNotNull() && data.Element("AllowContactFromFederation").Value != "") {
						AllowContactFromFederation = data.Element("AllowContactFromFederation").Value.ToBool();
					}
					if (data.Element("AllowContactFromJALLALIXPartners").IsNotNull() && data.Element("AllowContactFromJALLALIXPartners").Value != "") {
						AllowContactFromJALLALIXPartners = data.Element("AllowContactFromJALLALIXPartners").Value.ToBool();
					}
				}
				catch (Exception ex) {}

				try
				{
					if (data.Element ("UserTypes").IsNotNull ()) {
						this.UserTypes = UserTypeDTO.GetList (data.Element ("UserTypes"));
					}
				}
				catch (Exception ex) { }

				// Listeners must read DBReturn to tell an accepted reply from a rejected one,
				// since both arrive here.
				RaiseOnComplete();
			} catch (Exception ex) {
				RaiseOnFailure(ex, "Parsing error");
			}
		}
	}
}
