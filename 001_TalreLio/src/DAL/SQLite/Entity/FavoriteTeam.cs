/*
 * Maps rows of the FavoriteTeam SQLite table onto objects of this class. It relies on the base
 * Table for Id-based loading and saving, and for the reflection-driven Fill that copies each
 * result column into the public field of the same name. GetSingle reads one row by Id and GetAll
 * reads every row. The two Load overloads find a row by its team, row and pool values instead of
 * by Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;

namespace TalreLio.DAL.SQLite.Entity
{
    public class FavoriteTeam : Table
    {
        /// <summary>
        /// Public field names double as column names. Fill looks each result column up by its exact
        /// name, and Save writes one column per field, so renaming a field changes the column it
        /// maps to.
        /// </summary>
        public string TeamId;
        public string TeamName;
        public string PoolId;
        public string PoolName;
        public string RowId;
        public string RowName;
        /// <summary>
        /// Read with GetInt32 in Fill, so the column must hold an integer; a NULL in it resets the
        /// field to 0.
        /// </summary>
        public int SinglePooledRow;
        public string TourYear;

        public FavoriteTeam() { }
        public FavoriteTeam(int id) : base(id) { }

        /// <summary>
        /// Returns a new object even when no row has that Id, or when the Id is 0 or less, which
        /// Load ignores; in that case only Id is set.
        /// </summary>
        public static FavoriteTeam GetSingle(int id)
        {
            var team = new FavoriteTeam(id);
            team.Load();
            return team;
        }

        /// <summary>
        /// Builds one object per row. An empty table yields an empty list, while any exception
        /// during the query yields null, so callers must handle both.
        /// </summary>
        public static List<FavoriteTeam> GetAll()
        {
            try
            {
                string cmd = "SELECT * FROM FavoriteTeam";
                List<FavoriteTeam> teams = new List<FavoriteTeam>();

                var con = DbFactory.Instance.GetConnection();
                using (SqliteCommand c = con.CreateCommand())
                {
                    con.Open();

                    c.CommandText = cmd;
                    using (SqliteDataReader reader = c.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            FavoriteTeam team = new FavoriteTeam();

                            Table.Fill(reader, team);

                            teams.Add(team);
                        }
                        reader.Close();
                    }
                    c.Dispose();            // IDbCommand inherits from IDisposable - required to release sqlite3_stmt handle to avoid SQLITE_BUSY
                    con.Close();
                }
                con.Dispose();
                con = null;			// make sure that IDisposable has freed database resource

                return teams;
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Finds the row whose six team, row and pool values all equal the arguments. A null
        /// argument is sent as an empty string, so it matches a stored empty string but never a
        /// stored NULL. Only the first matching row is copied into this object, and with no match
        /// every field keeps its current value. Unlike the base Load, database errors are not
        /// caught here and reach the caller.
        /// </summary>
        public void Load(string teamId, string teamName, string rowId, string rowName, string poolId, string poolName)
        {
            string cmd = "SELECT * FROM FavoriteTeam WHERE ";

            cmd += "TeamId = @teamId AND ";
            cmd += "TeamName = @teamName AND ";
            cmd += "RowId = @rowId AND ";
            cmd += "RowName = @rowName AND ";
            cmd += "PoolId = @poolId AND ";
            cmd += "PoolName = @poolName";

            System.Console.WriteLine("TALTENEXFodbold_BLL.DAL.SQLite.Entities.FavoriteTeam.Load -> {0}", cmd);

            var con = DbFactory.Instance.GetConnection();
            using (SqliteCommand c = con.CreateCommand())
            {
                con.Open();

                c.CommandText = cmd;
                c.Parameters.AddWithValue("@teamId", teamId ?? "");
                c.Parameters.AddWithValue("@teamName", teamName ?? "");
                c.Parameters.AddWithValue("@rowId", rowId ?? "");
                c.Parameters.AddWithValue("@rowName", rowName ?? "");
                c.Parameters.AddWithValue("@poolId", poolId ?? "");
                c.Parameters.AddWithValue("@poolName", poolName ?? "");
                using (SqliteDataReader reader = c.ExecuteReader())
                {
                    if (reader.HasRows)
                    {
                        reader.Read();

                        Table.Fill(reader, this);
                    }
                    reader.Close();
                }
                c.Dispose();            // IDbCommand inherits from IDisposable - required to release sqlite3_stmt handle to avoid SQLITE_BUSY
                con.Close();
            }
            con.Dispose();
            con = null;			// make sure that IDisposable has freed database resource
        }

        /// <summary>
        /// Same lookup by the three id columns alone, ignoring the names. For example, Load("5",
        /// null, "2") searches TeamId = '5' AND RowId = '' AND PoolId = '2'.
        /// </summary>
        public void Load(string teamId, string rowId, string poolId)
        {
            string cmd = "SELECT * FROM FavoriteTeam WHERE ";

            cmd += "TeamId = @teamId AND ";
            cmd += "RowId = @rowId AND ";
            cmd += "PoolId = @poolId";

            System.Console.WriteLine("TALTENEXFodbold_BLL.DAL.SQLite.Entities.FavoriteTeam.Load -> {0}", cmd);

            var con = DbFactory.Instance.GetConnection();
            using (SqliteCommand c = con.CreateCommand())
            {
                con.Open();

                c.CommandText = cmd;
                c.Parameters.AddWithValue("@teamId", teamId ?? "");
                c.Parameters.AddWithValue("@rowId", rowId ?? "");
                c.Parameters.AddWithValue("@poolId", poolId ?? "");
                using (SqliteDataReader reader = c.ExecuteReader())
                {
                    if (reader.HasRows)
                    {
                        reader.Read();

                        Table.Fill(reader, this);
                    }
                    reader.Close();
                }
                c.Dispose();            // IDbCommand inherits from IDisposable - required to release sqlite3_stmt handle to avoid SQLITE_BUSY
                con.Close();
            }
            con.Dispose();
            con = null;			// make sure that IDisposable has freed database resource
        }
    }
}
