/*
 * Keeps a local SQLite log of timestamped text entries. Insert stamps a new entry with the current
 * local time in ticks and saves it. The read methods build a select statement, take a connection
 * from DbFactory and hand each row, with a new SessionLog, to Fill. These readers have no
 * try/catch, so database errors reach the caller.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace TalreLio.DAL.SQLite.Entity
{
    public class SessionLog : Table
    {
        public long Ticks;
        public string Value;

        /// <summary>
        /// Each instance starts stamped with DateTime.Now in ticks, which are 100-nanosecond units
        /// counted from 0001-01-01 local time.
        /// </summary>
        public SessionLog()
        {
            Ticks = DateTime.Now.Ticks;
        }

        public SessionLog(int id) : base(id)
        {
            Ticks = DateTime.Now.Ticks;
        }

        public static void Insert(string text)
        {
            SessionLog item = new SessionLog()
            {
                Ticks = DateTime.Now.Ticks,
                Value = text
            };

            item.Save();
        }

        public static IList<SessionLog> GetAll()
        {
            string sql = "SELECT * FROM SessionLog";

            List<SessionLog> list = new List<SessionLog>();

            SqliteConnection conn = DbFactory.Instance.GetConnection();
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                conn.Open();
                cmd.CommandText = sql;
                using (SqliteDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        SessionLog item = new SessionLog();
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

        /// <summary>
        /// Returns at most rows entries, lowest Id first. For example, rows = 3 appends "LIMIT 3".
        /// In SQLite a negative LIMIT means no upper bound, so -1 returns every row.
        /// </summary>
        public static IList<SessionLog> GetTopByIdAsc(int rows)
        {
            string sql = "SELECT * FROM SessionLog ORDER BY Id ASC LIMIT " + rows.ToString();

            return Get(sql);
        }

        /// <summary>
        /// Same as GetTopByIdAsc but with the highest Id first. This gives the newest entries if
        /// Ids grow with each insert.
        /// </summary>
        public static IList<SessionLog> GetTopByIdDesc(int rows)
        {
            string sql = "SELECT * FROM SessionLog ORDER BY Id DESC LIMIT " + rows.ToString();

            return Get(sql);
        }

        /// <summary>
        /// Shared reader for the two LIMIT queries. It runs the SQL text exactly as given, with no
        /// parameters bound.
        /// </summary>
        private static IList<SessionLog> Get(string sql)
        {
            List<SessionLog> list = new List<SessionLog>();

            SqliteConnection conn = DbFactory.Instance.GetConnection();
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                conn.Open();
                cmd.CommandText = sql;
                using (SqliteDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        SessionLog item = new SessionLog();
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

        /// <summary>
        /// The value is bound as a parameter. A null argument is bound as an empty string, so it
        /// matches rows whose Value is empty, not rows where Value is NULL.
        /// </summary>
        public static IList<SessionLog> GetByValue(string value)
        {
            string sql = "SELECT * FROM SessionLog WHERE Value = @value";

            List<SessionLog> list = new List<SessionLog>();

            SqliteConnection conn = DbFactory.Instance.GetConnection();
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                conn.Open();
                cmd.CommandText = sql;
                cmd.Parameters.AddWithValue("@value", (object)value ?? string.Empty);
                using (SqliteDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        SessionLog item = new SessionLog();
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
    }
}
