/*
 * Reads stored Facebook profile rows from the local SQLite database as FacebookUser objects.
 * GetAll takes a connection from DbFactory, runs an unfiltered select and passes each row, with a
 * new instance, to Fill. Get returns the first instance from that list, and GetSingle creates an
 * instance with the given id and calls Load on it.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace TalreLio.DAL.SQLite.Entity
{
    public class FacebookUser : Table
    {
        public string SessionToken;
        public string FBID;
        public string Name;
        public string FirstName;
        public string MiddleName;
        public string LastName;
        public string Link;
        public string Username;
        public string Gender;
        public string Locale;
        public string AgeRange;
        public string Birthday;
        public string Email;

        public FacebookUser()
        {
        }

        public FacebookUser(int id) : base(id)
        {
        }

        /// <summary>
        /// Returns null in two cases, and both are caught. If the table is empty, indexing the
        /// empty list throws. If GetAll returned null, indexing it throws a NullReferenceException.
        /// </summary>
        public static FacebookUser Get()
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

        public static FacebookUser GetSingle(int id)
        {
            FacebookUser item = new FacebookUser(id);
            item.Load();
            return item;
        }

        /// <summary>
        /// Any exception from opening, querying or filling makes this return null, not an empty
        /// list. Callers must therefore tell a failure (null) apart from a table with no rows
        /// (empty list).
        /// </summary>
        public static List<FacebookUser> GetAll()
        {
            try
            {
                string sql = "SELECT * FROM FacebookUser";

                List<FacebookUser> list = new List<FacebookUser>();

                SqliteConnection conn = DbFactory.Instance.GetConnection();
                using (SqliteCommand cmd = conn.CreateCommand())
                {
                    conn.Open();
                    cmd.CommandText = sql;
                    using (SqliteDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            FacebookUser item = new FacebookUser();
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
    }
}
