/*
 * Maps rows of the FavoriteVenue SQLite table onto objects of this class through the base Table,
 * whose Fill copies each result column into the public field with the same exact name. GetSingle
 * loads one venue by Id and GetAll reads every row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;

namespace TalreLio.DAL.SQLite.Entity
{
    public class FavoriteVenue : Table
    {
        public string Address;
        public string AlternativeName;
        public string City;
        public string DistrictID;
        public string DistrictName;
        public string Email;
        public string VenueID;
        /// <summary>
        /// IsPrimary is an integer column read with GetInt32, while Latitude and Longitude are held
        /// as strings, just as Fill reads them with GetString.
        /// </summary>
        public int IsPrimary;
        public string LocalCity;
        public string Name;
        public string Number;
        public string Phone;
        public string ShortName;
        public string WebPage;
        public string Zip;
        public string Latitude;
        public string Longitude;

        public FavoriteVenue() { }
        public FavoriteVenue(int id) : base(id) { }

        /// <summary>
        /// When no row matches, or id is 0 or less, the returned venue has only Id set.
        /// </summary>
        public static FavoriteVenue GetSingle(int id)
        {
            var venue = new FavoriteVenue(id);
            venue.Load();
            return venue;
        }

        /// <summary>
        /// An empty table gives an empty list, and any exception while querying gives null instead
        /// of a list.
        /// </summary>
        public static List<FavoriteVenue> GetAll()
        {
            try
            {
                string cmd = "SELECT * FROM FavoriteVenue";
                List<FavoriteVenue> venues = new List<FavoriteVenue>();

                var con = DbFactory.Instance.GetConnection();
                using (SqliteCommand c = con.CreateCommand())
                {
                    con.Open();

                    c.CommandText = cmd;
                    using (SqliteDataReader reader = c.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            FavoriteVenue venue = new FavoriteVenue();

                            Table.Fill(reader, venue);

                            venues.Add(venue);
                        }
                        reader.Close();
                    }
                    c.Dispose();            // IDbCommand inherits from IDisposable - required to release sqlite3_stmt handle to avoid SQLITE_BUSY
                    con.Close();
                }
                con.Dispose();
                con = null;			// make sure that IDisposable has freed database resource

                return venues;
            }
            catch (System.Exception)
            {
                return null;
            }
        }
    }
}
