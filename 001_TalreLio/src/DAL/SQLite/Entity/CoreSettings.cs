using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace TalreLio.DAL.SQLite.Entity
{
    /// <summary>
    /// Settings for the app.
    /// - provider + token: unique token is provided for each device. This token is necessary in order to enable push notifications (match notifications etc)
    /// - counter: counting the number of times the app has been launched.
    /// </summary>
    public class CoreSettings : Table
    {
        public int NotificationProviderId;
        public long DeviceRegistered;
        public string NotificationToken;
        public int NotificationCounter;
        public int HasPostNotifications;
        public int HasFavoritesNotifications;
        public string DivisionList;
        public int hasSeenContactPage;
        /// <summary>
        /// Stored as an int like the other flags, with a similar name beside hasSeenContactPage.
        /// </summary>
        public int seenContactPage;
        public int hasSeenCouseSettings;

        public CoreSettings()
        {
        }

        public CoreSettings(int id) : base(id)
        {
        }

        /// <summary>
        /// Returns a loaded object for id 1 whether or not that row exists.
        /// </summary>
        public static CoreSettings GetDefault()
        {
            // Default settings are always in the first row.
            return GetSingle(1);
        }

        public static CoreSettings GetSingle(int id = 1)
        {
            CoreSettings item = new CoreSettings(id);
            item.Load();
            return item;
        }

        public static IList<CoreSettings> GetAll()
        {
            try
            {
                string sql = "SELECT * FROM CoreSettings";

                List<CoreSettings> list = new List<CoreSettings>();

                SqliteConnection conn = DbFactory.Instance.GetConnection();
                using (SqliteCommand cmd = conn.CreateCommand())
                {
                    conn.Open();
                    cmd.CommandText = sql;
                    using (SqliteDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            CoreSettings item = new CoreSettings();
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
        /// Null on failure and also when the list was never set.
        /// </summary>
        public static string GetDivisionList()
        {
            try
            {
                CoreSettings settings = GetDefault();
                return settings != null ? settings.DivisionList : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Defines the division list by saving a string of comma-separated integers.
        /// 
        /// This list reflects the users division preferences visible after a user has edited these preferences.
        /// 
        /// Specifically the string should have the following format: 1800,1801,1802
        /// 
        /// </summary>
        public static bool SetDivisionList(string list)
        {
            try
            {
                CoreSettings settings = GetDefault();
                if (settings != null)
                {
                    settings.DivisionList = list;
                    settings.Save();
                    return true;
                }
                // False only when GetDefault returns null; otherwise the list is saved.
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
