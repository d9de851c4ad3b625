/*
 * Handles user sign-in, sign-out, Facebook lookup and profile saving against the web service, and
 * mirrors the results into local UserAccount and UserType storage. Each public operation creates
 * or reuses a JALLALIXUser DTO, stores the caller's complete and failure callbacks in a field for
 * that operation, subscribes private handlers and starts the request. Each handler detaches
 * itself, does any local work, then invokes and clears the stored callback. The User property is
 * shared state: GetUser and the Facebook lookup fill it, and FinalizeLogin and SaveUser read it,
 * so those two need a populated User.
 */
namespace TalreLio.ViewModel
{
    using DAL.WebService;
    using DAL.SQLite.Entity;
    using DAL.WebService.AppService.DTO;
    using System;
    using System.Linq;

    public class LoginViewModel : BaseViewModel
    {
        /// <summary>
        /// There is one slot per operation. Starting the same operation again before its reply
        /// arrives overwrites the stored callbacks, so the earlier caller's callbacks are never
        /// invoked.
        /// </summary>
        private Action<DtoEventArgs> getUser_completeAction;
        private Action<DtoEventArgs> getUser_failureAction;
        private Action<DtoEventArgs> logout_completeAction;
        private Action<DtoEventArgs> logout_failureAction;

        private Action<DtoEventArgs> getJALLALIXUserByFaceBookId_completeAction;
        private Action<DtoEventArgs> getJALLALIXUserByFaceBookId_failureAction;

        private Action<DtoEventArgs> saveUser_completeAction;
        private Action<DtoEventArgs> saveUser_failureAction;
        /// <summary>
        /// Maximum number of automatic resends of SaveUser after an exception. With 4, a save is
        /// attempted at most five times in total.
        /// </summary>
        private int retryMax = 4;
        /// <summary>
        /// Counts resends for the save in progress. It returns to 0 when a save completes or gives
        /// up.
        /// </summary>
        private int retryCount;

        public JALLALIXUser User { get; set; }
        public bool SkippedJALLALIXCredentials { get; set; }

        public LoginViewModel() { }

        public void GetUser(string username, string password, int deviceId, Action<DtoEventArgs> completeAction, Action<DtoEventArgs> failureAction)
        {
            JALLALIXUser dto = new JALLALIXUser();
            getUser_completeAction = completeAction;
            getUser_failureAction = failureAction;
            dto.OnComplete += GetUser_OnComplete;
            dto.OnFailure += GetUser_OnFailure;
            // The device id is sent as decimal text.
            dto.Login(username, password, deviceId.ToString());
        }

        private void GetUser_OnFailure(object sender, DtoEventArgs e)
        {
            (sender as JALLALIXUser).OnComplete -= this.GetUser_OnComplete;
            (sender as JALLALIXUser).OnFailure -= this.GetUser_OnFailure;
            // Runs only after both handlers are detached from the sender. The callback is then
            // cleared so the field no longer holds it.
            this.getUser_failureAction(e);
            this.getUser_failureAction = null;
        }

        private void GetUser_OnComplete(object sender, DtoEventArgs e)
        {
            (sender as JALLALIXUser).OnComplete -= this.GetUser_OnComplete;
            (sender as JALLALIXUser).OnFailure -= this.GetUser_OnFailure;
            // The responding DTO itself becomes User, so its returned fields are what
            // FinalizeLogin later copies into the local account.
            User = (sender as JALLALIXUser);
            this.getUser_completeAction(e);
            this.getUser_completeAction = null;
        }

        public void Logout(int deviceId, int userId)
        {
            // Convenience overload that ignores the outcome by passing callbacks that do nothing.
            Logout(deviceId, userId, e => { }, e => { });
        }

        public void Logout(int deviceId, int userId, Action<DtoEventArgs> completeAction, Action<DtoEventArgs> failureAction)
        {
            JALLALIXUser dto = new JALLALIXUser();
            logout_completeAction = completeAction;
            logout_failureAction = failureAction;
            dto.OnComplete += Logout_OnComplete;
            dto.OnFailure += Logout_OnFailure;
            dto.Logout(deviceId.ToString(), userId.ToString());
        }



        private void Logout_OnFailure(object sender, DtoEventArgs e)
        {
            (sender as JALLALIXUser).OnComplete -= this.Logout_OnComplete;
            (sender as JALLALIXUser).OnFailure -= this.Logout_OnFailure;
            this.logout_failureAction(e);
            this.logout_failureAction = null;
        }

        private void Logout_OnComplete(object sender, DtoEventArgs e)
        {
            (sender as JALLALIXUser).OnComplete -= this.Logout_OnComplete;
            (sender as JALLALIXUser).OnFailure -= this.Logout_OnFailure;
            // The server result is copied onto the event arguments, so the caller's callback can
            // inspect it without touching the DTO.
            e.DBReturn = (sender as JALLALIXUser).DBReturn;
            if (e.DBReturn.IsSuccess)
            {
                // Local user types are cleared only when the server reports success. A failed
                // logout leaves them in place.
                UserType.Clear();
            }
            this.logout_completeAction(e);
            this.logout_completeAction = null;
        }



        public void GetJALLALIXUserByFaceBookId(int deviceId, Action<DtoEventArgs> completeAction, Action<DtoEventArgs> failureAction)
        {
            try
            {
                // Needs a stored Facebook user. Any exception here or while starting the request
                // is only written to the console, and neither callback is invoked.
                var me = FacebookUser.Get();
                // A fresh User replaces the previous one before the request, so User holds the
                // lookup result by the time the completion handler runs.
                User = new JALLALIXUser();
                getJALLALIXUserByFaceBookId_completeAction = completeAction;
                getJALLALIXUserByFaceBookId_failureAction = failureAction;
                User.OnComplete += GetTaltenexUserByFaceBookId_OnComplete;
                User.OnFailure += GetTaltenexUserByFaceBookId_HandleOnFailure;
                User.GetByFaceBookId(me.FBID, deviceId, "0", "0");
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception in TALTENEXFodbold_BLL.ViewModel.LoginViewModel.GetJALLALIXUserByFaceBookId: {0}", e.Message);
            }
        }

        private void GetTaltenexUserByFaceBookId_HandleOnFailure(object sender, DtoEventArgs e)
        {
            // Detaching before the callback runs means a later reply on the same User does not
            // reach these handlers again.
            User.OnComplete -= GetTaltenexUserByFaceBookId_OnComplete;
            User.OnFailure -= GetTaltenexUserByFaceBookId_HandleOnFailure;
            getJALLALIXUserByFaceBookId_failureAction(e);
            getJALLALIXUserByFaceBookId_failureAction = null;
        }

        private void GetTaltenexUserByFaceBookId_OnComplete(object sender, DtoEventArgs e)
        {
            User.OnComplete -= GetTaltenexUserByFaceBookId_OnComplete;
            User.OnFailure -= GetTaltenexUserByFaceBookId_HandleOnFailure;
            getJALLALIXUserByFaceBookId_completeAction(e);
            getJALLALIXUserByFaceBookId_completeAction = null;
        }

        /// <summary>
        /// Copies the signed-in User into one local account row, reusing the first stored account
        /// or creating one, and also saves User.UserTypes. The type argument is stored as
        /// LoginType. It returns true whenever it reaches the end; an exception from storage
        /// propagates to the caller.
        /// </summary>
        public bool FinalizeLogin(int type, bool remember)
        {
            var account = UserAccount.GetAll();
            UserAccount account_0;
            if (account.NotNullAndAny())
                account_0 = account.First();
            else
                account_0 = new UserAccount();
            account_0.Username = User.Username;
            account_0.Password = User.Password;
            // Birthday is stored as ticks, so the exact DateTime value is kept in the local row.
            account_0.Birthday = User.Birthday.Ticks;
            account_0.Gender = User.Gender;
            // Overwritten further down by the remember argument, which is the value that actually
            // gets saved.
            account_0.Remember = User.Remember ? 1 : 0;
            // Marked as logged in unconditionally.
            account_0.LoggedIn = 1;
            account_0.LoginType = type;
            account_0.City = User.City;
            account_0.FirstName = User.FirstName;
            account_0.MiddleName = User.MiddleName;
            account_0.LastName = User.LastName;
            account_0.FacebookId = User.Facebook;
            account_0.CountryId = User.CountryId;
            account_0.CountryName = User.CountryName;
            account_0.PersonId = User.PersonId;
            account_0.UserId = User.UserId;
            account_0.Address = User.Address;
            account_0.Zip = User.Zip;
            account_0.ProfileImageUrl = User.ProfileImageUrl;
            account_0.Remember = remember ? 1 : 0;
            account_0.Save();
            UserType.Save(User.UserTypes);
            return true;
        }

        public void SaveUser(
            int userID,
            int personId,
            string firstName,
            string middleName,
            string lastName,
            int gender,
            DateTime birthDay,
            int countryId,
            string street,
            string houseNumber,
            string houseLetter,
            string floor,
            string side,
            string zip,
            string city,
            int municipalId,
            int regionId,
            string email,
            int emailId,
            string userName,
            string password,
            string profileImageData,
            int profileImageId,
            int clubId,
            int clubMemberId,
            int bordingSchoolId,
            int userStudentId,
            DateTime bordingSchoolStart,
            DateTime bordingSchoolEnd,
            bool allowContactFromFederation,
            bool allowContactFromJALLALIXPartners,
            bool communicationDecided,
            Action<DtoEventArgs> completeAction,
            Action<DtoEventArgs> failureAction)
        {
            // Writes every argument onto the existing User and sends it, so User must already be
            // set by a login or lookup. Fields not covered by the arguments, such as CountryName
            // and Facebook, keep their current values and are copied into the local account on
            // success.
            User.With(u =>
            {
                u.UserId = userID;
                u.PersonId = personId;
                u.FirstName = firstName;
                u.MiddleName = middleName;
                u.LastName = lastName;
                u.Gender = gender.ToString();
                u.Birthday = birthDay;
                u.CountryId = countryId;
                u.Street = street;
                u.HouseNumber = houseNumber;
                u.HouseLetter = houseLetter;
                u.Floor = floor;
                u.Side = side;
                u.Zip = zip;
                u.City = city;
                u.MunicipalId = municipalId;
                u.RegionId = regionId;
                u.Email = email;
                u.EmailId = emailId;
                u.Username = userName;
                u.Password = password;
                u.ProfileImageData = profileImageData;
                u.ProfileImageId = profileImageId;
                u.Club = clubId;
                u.ClubMemberId = clubMemberId;
                u.BordingSchool = bordingSchoolId;
                u.UserStudentId = userStudentId;
                u.BordingSchoolStart = bordingSchoolStart;
                u.BordingSchoolEnd = bordingSchoolEnd;
                u.AllowContactFromFederation = allowContactFromFederation;
                u.AllowContactFromJALLALIXPartners = allowContactFromJALLALIXPartners;
                u.CommunicationDecided = communicationDecided;

                // Stored before the request so the handlers can reach them. Retries reuse the same
                // callbacks.
                saveUser_completeAction = completeAction;
                saveUser_failureAction = failureAction;
                // The handlers stay attached across retries and are removed only when the save
                // completes or gives up.
                u.OnComplete += SaveUser_OnComplete; ;
                u.OnFailure += SaveUser_OnFailure; ;
                u.SaveUser();
            });
        }

        private void SaveUser_OnComplete(object sender, DtoEventArgs e)
        {
            User.OnComplete -= SaveUser_OnComplete;
            User.OnFailure -= SaveUser_OnFailure;
            // A result value of -100 on the reply's arguments is passed straight to the caller,
            // with no local update.
            if (e.DBReturn?.Value == -100)
            {
                this.saveUser_completeAction(e);
                this.saveUser_completeAction = null;
                this.saveUser_failureAction = null;
                return;
            }
            else if (User.DBReturn.Value > 0)
            {
                // This branch runs only for a positive User.DBReturn value. Zero or negative
                // values skip local storage but are still reported as completion below.
                var user = User;
                var account = UserAccount.GetFirst();

                if (account == null)
                    account = new UserAccount();

                account.FirstName = user.FirstName;
                if (!string.IsNullOrEmpty(user.MiddleName))
                    account.MiddleName = user.MiddleName;
                account.LastName = user.LastName;
                account.Gender = user.Gender;
                account.Birthday = user.Birthday.Ticks;
                account.CommunicationDecided = user.CommunicationDecided ? 1 : 0;
                account.CountryId = user.CountryId;
                account.CountryName = user.CountryName;
                account.Address = user.Address;
                account.Street = user.Street;
                account.HouseNumber = user.HouseNumber;
                account.HouseLetter = user.HouseLetter;
                account.Floor = user.Floor;
                account.Side = user.Side;
                account.Zip = user.Zip;
                account.City = user.City;
                account.RegionId = user.RegionId;
                account.MunicipalId = user.MunicipalId;
                account.Email = user.Email;
                // Always 1 here, since this branch requires a positive result.
                account.LoggedIn = user.DBReturn.Value > 0 ? 1 : 0;
                account.Username = user.Username;
                account.Password = user.Password;
                // A user without an id, UserId 0, takes the id returned by the server. For
                // example, UserId 0 with a result of 57 stores 57, while UserId 12 stays 12.
                account.UserId = user.UserId > 0 ? user.UserId : user.DBReturn.Value;
                // PersonId is taken from the reply's data text only when it contains something
                // besides whitespace; otherwise the stored PersonId is kept.
                if (!user.DBReturn.Data.IsNullEmptyOrWhiteSpace())
                    account.PersonId = user.DBReturn.Data.ToInt();
                account.FacebookId = user.Facebook;
                account.Save();
            }
            // The caller gets fresh arguments built from User.DBReturn, together with the number
            // of resends this save needed.
            this.saveUser_completeAction(new DtoEventArgs(User.DBReturn, false, retryCount));
            this.saveUser_completeAction = null;
            this.saveUser_failureAction = null;
            retryCount = 0;
        }

        private void SaveUser_OnFailure(object sender, DtoEventArgs e)
        {
            // Only failures that carry an exception are retried. Any other failure ends the save
            // at once.
            if (e.Exception.IsNotNull())
            {
                DtoEventArgs dtoEvent;
                // Example with retryMax 4: failures one to four raise retryCount to 1, 2, 3 and 4,
                // and each one resends. The fifth failure finds 4, which is not below 4, and ends
                // the save.
                if (retryCount < retryMax)
                {
                    retryCount++;
                    // Before each resend starts, the caller hears about the retry through the
                    // failure callback, flagged with willRetry.
                    dtoEvent = new DtoEventArgs(e.Exception, willRetry: true, retryAttempt: retryCount);
                    this.saveUser_failureAction(dtoEvent);
                    this.User.SaveUser();
                }
                else
                {
                    this.User.OnComplete -= SaveUser_OnComplete;
                    this.User.OnFailure -= SaveUser_OnFailure;
                    dtoEvent = new DtoEventArgs(e.Exception, willRetry: false, retryAttempt: retryCount);
                    this.saveUser_failureAction(dtoEvent);
                    this.saveUser_completeAction = null;
                    this.saveUser_failureAction = null;
                    retryCount = 0;
                }
            }
            else
            {
                User.OnComplete -= SaveUser_OnComplete;
                User.OnFailure -= SaveUser_OnFailure;
                // The caller receives empty arguments here, so the original error description is
                // not passed on.
                this.saveUser_failureAction(new DtoEventArgs());
                this.saveUser_completeAction = null;
                this.saveUser_failureAction = null;
                retryCount = 0;
            }
        }

        public void RecoverPassword(string data)
        {
            JALLALIXUser dto = new JALLALIXUser();
            // Replies go through the GetUser handlers. On completion User is replaced by this DTO,
            // and whichever GetUser callbacks are currently stored are invoked.
            dto.OnComplete += GetUser_OnComplete;
            dto.OnFailure += GetUser_OnFailure;
            dto.RecoverPassword(data);
        }

        public void GetExistsUser(string data)
        {
            JALLALIXUser dto = new JALLALIXUser();
            // Shares the GetUser handlers in the same way as RecoverPassword, including replacing
            // User on completion.
            dto.OnComplete += GetUser_OnComplete;
            dto.OnFailure += GetUser_OnFailure;
            dto.GetExistsUser(data);
        }
    }
}
