/*
 * Keeps the user types received at login in a local SQLite table. Save replaces the whole table:
 * it clears it, then inserts one new row per type. The DTO overload converts its list through
 * ToUserTypes first. HasTypeID checks whether a type is present by id, GetAll and GetSingle read
 * rows back, and errors in the readers become null or false.
 */
using System;
using System.Collections.Generic;
using TalreLio.DAL.WebService.AppService.DTO;
using Mono.Data.Sqlite;

namespace TalreLio.DAL.SQLite.Entity
{
    /// <summary>
    /// This represents the user type when a user logs in.
    /// </summary>
    public class UserType : Table
    {
        /// <summary>
        /// Each value is a separate bit, so the values can be combined; 1 | 2 = 3 means both types.
        /// </summary>
        [Flags]
        public enum TypeName
        {
            Match_MatchTeamCardApp = 1,
            Pers_IsReferee = 2
        };

        public int TypeID;
        public string Name;

        public UserType()
        {
        }

        public UserType(int id) : base(id)
        {
        }

        public static UserType GetSingle(int id)
        {
            UserType item = new UserType(id);
            item.Load();
            return item;
        }

        public static List<UserType> GetAll()
        {
            try
            {
                string sql = "SELECT * FROM UserType";

                List<UserType> list = new List<UserType>();

                SqliteConnection conn = DbFactory.Instance.GetConnection();
                using (SqliteCommand cmd = conn.CreateCommand())
                {
                    conn.Open();
                    cmd.CommandText = sql;
                    using (SqliteDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            UserType item = new UserType();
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
        /// Only whether any row matches counts: HasRows is checked and no rows are read. An error
        /// returns false, the same result as not found.
        /// </summary>
        public static bool HasTypeID(int typeId)
        {
            try
            {
                bool has = false;
                string sql = "SELECT * FROM UserType WHERE TypeID = " + typeId.ToString();

                SqliteConnection conn = DbFactory.Instance.GetConnection();
                using (SqliteCommand cmd = conn.CreateCommand())
                {
                    conn.Open();
                    cmd.CommandText = sql;
                    using (SqliteDataReader dr = cmd.ExecuteReader())
                    {
                        has = dr.HasRows;
                        dr.Close();
                    }
                    cmd.Dispose();
                    conn.Close();
                }
                conn.Dispose();
                conn = null;

                return has;
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// A null DTO list stays null, so the overload below only clears the table.
        /// </summary>
        public static void Save(List<UserTypeDTO> types)
        {
            Save(types == null ? null : types.ToUserTypes());
        }

        /// <summary>
        /// The table is cleared first. If an insert throws, only the types saved before it remain,
        /// and the error is swallowed. Each entry is copied into a new UserType with just TypeID
        /// and Name set before Save. Duplicate entries each get their own row.
        /// </summary>
        public static void Save(List<UserType> types)
        {
            try
            {
                UserType.Clear();
                if (types != null)
                {
                    foreach (UserType type in types)
                    {
                        UserType item = new UserType()
                        {
                            TypeID = type.TypeID,
                            Name = type.Name
                        };
                        item.Save();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// ClearTable is called on an instance, so a throwaway UserType is created to reach it.
        /// </summary>
        public static void Clear()
        {
            new UserType().ClearTable();
        }
    }
}
