/*
 * Stores the signed-in user's account in the local SQLite database and answers login questions
 * from it. Each static helper reads all rows through GetAll and works only on the first one, via
 * GetFirst, so the table is treated as holding one current user. Changes are written back with
 * Save. Errors are swallowed: lookups fall back to null, 0 or false, and setters do nothing.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace TalreLio.DAL.SQLite.Entity
{
    public class UserAccount : Table   
    {
        public string Email;
        public string Username;

        [Column(Secure = true, UTF8 = true)]
        public string Password;
        public long Birthday;
        public string Gender;
        public int Remember;
        public int LoggedIn;
        public int LoginType;
        public string City;

        public string FirstName;
        public string MiddleName;
        public string LastName;
        public string FacebookId;
        public int CountryId;
        public string CountryName;
        public int PersonId;
        public int UserId;
        public string Address;
        public string Zip;
        public int MunicipalId;
        public int RegionId;

        public string ProfileImageUrl;

        public int CommunicationDecided; // has been asked about communication (new person in the app)


        public UserAccount()
        {
        }

        public UserAccount(int id) : base(id)
        {
        }
        
        public string Street { get; set; }
        public string HouseNumber { get; set; }
        public string HouseLetter { get; set; }
        public string Floor { get; set; }
        public string Side { get; set; }
        
        /// <summary>
        /// The middle name is inserted with a leading space only when it has visible characters.
        /// "First", "", "Last" gives "First Last", while "First", "Middle", "Last" gives "First
        /// Middle Last".
        /// </summary>
        public string Name 
        { 
            get
            { 
                string middle = MiddleName.HasVisibleCharacters() == true ? " " + MiddleName : "";
                return string.Format("{0}{2} {1}", FirstName, LastName, middle);
            }
        }

        /// <summary>
        /// A stored Birthday of 0 gives "0001-01-01", not an empty string, so a zero value is not
        /// treated as missing.
        /// </summary>
        public string BirthdayString
        {
            get
            {
                try
                {
                    // The long value is read as ticks, and any exception the constructor throws
                    // is caught below.
                    DateTime date = new DateTime(Birthday);
                    return date.ToString("yyyy-MM-dd");
                }
                catch (Exception) 
                {
                    return string.Empty;
                }
            }
        }



        [Column(OmitFromDB = true)]
        public int NotDBColumn; // fake


    
        /// <summary>
        /// Returns null when there are no rows and when GetAll failed and returned null. In both
        /// cases indexing [0] throws and the catch handles it.
        /// </summary>
        public static UserAccount GetFirst()
        {
            try
            {
                return GetAll()[0];
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static UserAccount GetSingle(int id)
        {
            UserAccount item = new UserAccount(id);
            item.Load();
            return item;
        }

        /// <summary>
        /// Returns null, not an empty list, when any step throws. GetFirst turns that null into a
        /// null account for every helper below.
        /// </summary>
        public static List<UserAccount> GetAll()
        {
            try
            {
                string sql = "SELECT * FROM UserAccount";

                List<UserAccount> list = new List<UserAccount>();

                SqliteConnection conn = DbFactory.Instance.GetConnection();
                using (SqliteCommand cmd = conn.CreateCommand())
                {
                    conn.Open();
                    cmd.CommandText = sql;
                    using (SqliteDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            UserAccount item = new UserAccount();
                            Fill(dr, item);

                            list.Add(item);
                        }
                        dr.Close();
                    }
                    cmd.Dispose();
                    conn.Close();
                }
                conn.Dispose();
                conn = null;

                return list;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The user counts as logged in only when the first account has a username and a password
        /// with visible characters and LoggedIn equals 1. Any exception during the check gives
        /// false.
        /// </summary>
        public static bool IsLoggedIn()
        {
            try
            {
                UserAccount item = GetFirst();
                return 
                        item != null &&
                        item.Username.HasVisibleCharacters() == true &&
                        item.Password.HasVisibleCharacters() == true &&
                        item.LoggedIn == 1
                    ? true
                    : false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// remembered is set from Remember == 1 before the login checks, so it can be true even
        /// when the method returns false. When there is no account, reading Remember throws, and
        /// the catch returns false with remembered still false.
        /// </summary>
        public static bool IsLoggedIn(out bool remembered)
        {
            remembered = false;
            try
            {
                UserAccount item = GetFirst();
                remembered = item.Remember == 1 ? true : false;
                return
                        item != null &&
                        item.Username.HasVisibleCharacters() == true &&
                        item.Password.HasVisibleCharacters() == true &&
                        item.LoggedIn == 1
                    ? true
                    : false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Stores 1 or 0 in LoggedIn on the first row. When there is no account, using the null
        /// item throws and the call does nothing.
        /// </summary>
        public static void SetLoggedIn(bool loggedIn)
        {
            try
            {
                UserAccount item = GetFirst();
                item.LoggedIn = loggedIn == true ? 1 : 0;
                item.Save();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes the given value into LoginType of the first row without checking it. Nothing
        /// happens when there is no account or when Save throws.
        /// </summary>
        public static void SetLoginType(int type)
        {
            try
            {
                UserAccount item = GetFirst();
                item.LoginType = type;
                item.Save();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns 0 both when there is no account and on error, so a stored PersonId of 0 cannot
        /// be told apart from those cases.
        /// </summary>
        public static int GetPersonId()
        {
            try
            {
                UserAccount item = GetFirst();
                return item != null ? item.PersonId : 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public static int GetUserId()
        {
            try
            {
                UserAccount item = GetFirst();
                return item != null ? item.UserId : 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Both outputs start as defaultValue and keep it when there is no account. The result is
        /// still true in that case; false means an exception escaped the lookup.
        /// </summary>
        public static bool GetCredentials(out string un, out string pw, string defaultValue = null)
        {
            un = defaultValue;
            pw = defaultValue;

            try
            {
                UserAccount item = GetFirst();
                if (item != null)
                {
                    un = item.Username;
                    pw = item.Password;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


        #region parking stuff
        /// <summary>
        /// Represents the state of the logged in user.
        /// </summary>
        public class StateInfo
        {
            public bool IsLoggedIn { get; private set; }
            public bool IsRemembered { get; private set; }

            public bool IsFreebee { get; private set; }
            public string ExpirationInfo { get; private set; }
            public bool IsTrial { get; private set; }
            public bool TrialEnded { get; private set; }
            public bool SubscriptionEnded { get; private set; }
            public int FreeDaysLeft { get; private set; }
        }
        #endregion
    }
}
