/*
 * Serves as the base class for the SQLite entities, turning an object's public fields into SQL by
 * reflection. The runtime class name is used as the table name and each field name as a column
 * name. Load reads the row whose Id matches and passes the reader to Fill, which converts each
 * column to its field's type. Save inserts when Id is 0 and keeps the returned identity, and
 * otherwise updates the row by Id. DbFactory decides per field whether it is a column, whether its
 * value goes through ToSecure/FromSecure, and which DbType it uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mono.Data.Sqlite;
using System.Reflection;
using System.Data.Common;
using System.Data;

namespace TalreLio.DAL.SQLite
{
    public abstract class Table
    {
        /// <summary>
        /// Zero means the object is not stored yet, so Save inserts it; a positive value is the row
        /// key used by Load, Save and Delete.
        /// </summary>
        public int Id;
        /// <summary>
        /// Shared by every subclass and overwritten by each constructor, so it refers to whichever
        /// entity was built last; Fill falls back to it when no record is passed.
        /// </summary>
        static Table instance = null;

        protected DbFactory Factory { get { return DbFactory.Instance; } }

        /// <summary>
        /// Registers this object as the static instance and hands it to the factory's
        /// InitializeEntity, which runs before Id is assigned in either constructor.
        /// </summary>
        public Table() 
        { 
            instance = this; 

            Factory.InitializeEntity(this);
        }

        public Table(int id) 
        { 
            instance = this;

            Factory.InitializeEntity(this);

            Id = id; 
        }

        /// <summary>
        /// Acts only when Id is positive, running for example SELECT * FROM FavoriteVenue WHERE Id
        /// = 3. If no row matches, the fields keep their values. Any exception is printed to the
        /// console and swallowed, so callers cannot tell a failure from a missing row.
        /// </summary>
        public void Load()
        {
            try
            {
                if (Id > 0)
                {
                    string cmd = string.Format("SELECT * FROM {0} WHERE Id = {1}", GetType().Name, Id);
                    System.Console.WriteLine("{0}.Load -> {1}", GetType().FullName, cmd);

                    var con = DbFactory.Instance.GetConnection();
                    using (SqliteCommand c = con.CreateCommand())
                    {
                        con.Open();

                        c.CommandText = cmd;
                        using (SqliteDataReader reader = c.ExecuteReader())
                        {
                            if (reader.HasRows)
                            {
                                reader.Read();

                                Fill(reader, this);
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
            catch (System.Exception e) 
            {
                System.Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Id stays set to the argument even when no row is found.
        /// </summary>
        public void Load(int id)
        {
            Id = id;

            Load();
        }

        /// <summary>
        /// Same insert/update logic as Save, but every public field except Id is treated as a
        /// column without asking the factory, and nothing is logged.
        /// </summary>
        public void Save_()
        {
            FieldInfo[] fields = GetType().GetFields();
            string sqlCommand = "";

            if (Id == 0)
            {   // INSERT

                string columns = "";
                List<Tuple<string, object, DbType>> values = new List<Tuple<string, object, DbType>>();

                foreach (FieldInfo field in fields)
                {
                    if (field.Name.ToLower() != "id")
                    {
                        columns += string.Format("{0},", field.Name);
                        values.Add(GetSqlParameterInfo(field));
                    }
                }

                sqlCommand = string.Format("INSERT INTO {0} ({1}) VALUES(@params)", GetType().Name, columns.TrimEnd(','));
                Id = (int) Factory.ExecuteScalarReturnIdentity(sqlCommand, values);
            }
            else
            {   // UPDATE
                sqlCommand = string.Format("UPDATE {0} SET ", GetType().Name);
                List<SqliteParameter> parameters = new List<SqliteParameter>();

                foreach (FieldInfo field in fields)
                {
                    if (field.Name.ToLower() != "id")
                    {
                        sqlCommand += string.Format("{0} = @{0},", field.Name);
                        parameters.Add(GetSqlParameter(field));
                    }
                }
                sqlCommand = sqlCommand.TrimEnd(',');
                sqlCommand += string.Format(" WHERE Id = {0}", Id);

                ExecuteUpdate(sqlCommand, parameters);
            }
        }

        /// <summary>
        /// Fields come in the order reflection returns them. Those the factory does not count as
        /// columns are skipped, as is the Id field, matched case-insensitively. Database errors
        /// from either branch are not caught here.
        /// </summary>
        public void Save()
        {
            FieldInfo[] fields = GetType().GetFields();
            string sqlCommand = "";

            if (Id == 0)
            {   // INSERT

                string columns = "";
                List<Tuple<string, object, DbType>> values = new List<Tuple<string, object, DbType>>();

                foreach (FieldInfo field in fields)
                {
                    if (Factory.IsDBColumn(field) && field.Name.ToLower() != "id")
                    {
                        columns += string.Format("{0},", field.Name);
                        values.Add(GetSqlParameterInfo(field));
                    }
                }
                // The column list is the field names joined by commas, e.g. INSERT INTO
                // FavoriteTeam (TeamId,TeamName,...) VALUES(@params). The @params placeholder and
                // the matching name/value/DbType list go together to ExecuteScalarReturnIdentity.
                sqlCommand = string.Format("INSERT INTO {0} ({1}) VALUES(@params)", GetType().Name, columns.TrimEnd(','));
                // Storing the returned identity in Id makes the next Save on this object an UPDATE
                // rather than a second INSERT.
                this.Id = (int)Factory.ExecuteScalarReturnIdentity(sqlCommand, values);
            }
            else
            {   // UPDATE
                sqlCommand = string.Format("UPDATE {0} SET ", GetType().Name);
                List<SqliteParameter> parameters = new List<SqliteParameter>();

                foreach (FieldInfo field in fields)
                {
                    if (Factory.IsDBColumn(field) && field.Name.ToLower() != "id")
                    {
                        sqlCommand += string.Format("{0} = @{0},", field.Name);
                        parameters.Add(GetSqlParameter(field));
                    }
                }
                sqlCommand = sqlCommand.TrimEnd(',');
                // Each column gets a parameter named after its field, e.g. UPDATE FavoriteVenue
                // SET Address = @Address,...,Longitude = @Longitude WHERE Id = 4. The trailing
                // comma is trimmed before the WHERE clause is appended.
                sqlCommand += string.Format(" WHERE Id = {0}", Id);

                ExecuteUpdate(sqlCommand, parameters);
            }
            System.Console.WriteLine("TALTENEXFodbold_BLL.DAL.SQLite.Entities.Table.Save -> {0} (Identity: {1})", sqlCommand, Id.ToString());
        }

        /// <summary>
        /// Removes the row only when Id is positive; the object itself, Id included, is left as it
        /// was.
        /// </summary>
        public void Delete()
        {
            if (this.Id > 0)
            {
                Factory.ExecuteNonQuery(string.Format("DELETE FROM {0} WHERE Id = {1}", GetType().Name, this.Id));
            }
        }

        /// <summary>
        /// Deletes every row of the table named after this class, whatever this object's Id is.
        /// </summary>
        public void ClearTable()
        {
            Factory.ExecuteNonQuery(string.Format("DELETE FROM {0}", GetType().Name));
        }

        private SqliteParameter GetSqlParameter(FieldInfo field)
        {
            Tuple<string, object, DbType> info = GetSqlParameterInfo(field);
            if (info == null)
            {
                return new SqliteParameter("@" + field.Name) { Value = DBNull.Value };
            }
            return new SqliteParameter("@" + info.Item1, info.Item3) { Value = info.Item2 ?? DBNull.Value };
        }

        /// <summary>
        /// Each call takes a fresh connection from the factory. The finally block disposes it even
        /// when ExecuteNonQuery throws, and the exception then reaches Save's caller.
        /// </summary>
        private void ExecuteUpdate(string sqlCommand, List<SqliteParameter> parameters)
        {
            var con = Factory.GetConnection();
            try
            {
                using (SqliteCommand c = con.CreateCommand())
                {
                    con.Open();

                    c.CommandText = sqlCommand;
                    foreach (SqliteParameter p in parameters)
                    {
                        c.Parameters.Add(p);
                    }
                    c.ExecuteNonQuery();
                    con.Close();
                }
            }
            finally
            {
                con.Dispose();
            }
        }

        /// <summary>
        /// Returns the field name, its value and the factory's DbType; for secure columns the value
        /// first goes through ToSecure with the field's UTF-8 flag. Any exception, such as calling
        /// ToString on a null secure field, makes it return null.
        /// </summary>
        private Tuple<string, object, DbType> GetSqlParameterInfo(FieldInfo field)
        {
            try
            {
                object val;

                if (Factory.IsSecureColumn(field))
                {
                    val = field.GetValue(this).ToString().ToSecure(Factory.IsUTF8Column(field));
                }
                else
                {
                    val = field.GetValue(this);
                }
                Tuple<string, object, DbType> r = new Tuple<string, object, DbType> (field.Name, val, Factory.GetDbType(field));
                return r;
             
             }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Handles only Int32, Int64, String and DateTime fields, with no column, secure or NULL
        /// checks. A column whose read or conversion throws leaves its field unchanged.
        /// </summary>
        protected static void Fill_(SqliteDataReader reader, Table record = null)
        {
            if (record == null) record = instance;

            for (int i = 0; i < reader.FieldCount; i++)
            {
                FieldInfo field = record.GetType().GetField(reader.GetName(i));

                if (reader.GetValue(i) != null)
                {
                    try
                    {
                        switch (field.FieldType.UnderlyingSystemType.Name)
                        {
                            case "Int32":
                                field.SetValue(record, (int)reader.GetInt32(i));
                                break;
                            case "Int64":
                                field.SetValue(record, (Int64)reader.GetInt64(i));
                                break;
                            case "String":
                                field.SetValue(record, reader.GetString(i));
                                break;
                            case "DateTime":
                                field.SetValue(record, reader.GetDateTime(i));
                                break;
                            default:
                                break;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        /// <summary>
        /// Maps the reader's current row onto record, or onto the static instance when record is
        /// null, matching each column to the public field with the same case-sensitive name.
        /// Columns with no such field, or that the factory does not count as columns, end up
        /// skipped. Any exception while converting a value is swallowed and leaves that field as it
        /// was.
        /// </summary>
        protected static void Fill(SqliteDataReader reader, Table record = null)
        {
            if (record == null) record = instance;

            for (int i = 0; i < reader.FieldCount; i++)
            {
                FieldInfo field = record.GetType().GetField(reader.GetName(i));

                try
                {
                    if (!DbFactory.Instance.IsDBColumn(field))
                    {
                        continue;
                    }
                }
                catch (Exception)
                {
                }

                // Database NULL comes back as DBNull, not null, so this check does not skip it;
                // such a column resets the field to its default value.
                if (reader.GetValue(i) != null)
                {
                    try
                    {
                        // A NULL column resets the field to its type's default: 0 for numbers,
                        // DateTime.MinValue for dates, and null for strings.
                        if (reader.IsDBNull(i))
                        {
                            field.SetValue(record, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                            continue;
                        }

                        // Only Byte, Int16, Int32, Int64, String and DateTime fields are
                        // converted; a field of any other type falls to default and keeps its
                        // current value.
                        switch (field.FieldType.UnderlyingSystemType.Name)
                        {
                            case "Byte":
                                field.SetValue(record, (Byte)reader.GetByte(i));
                                break;
                            case "Int16":
                                field.SetValue(record, (Int16)reader.GetInt16(i));
                                break;
                            case "Int32":
                                field.SetValue(record, (Int32)reader.GetInt32(i));
                                break;
                            case "Int64":
                                field.SetValue(record, (Int64)reader.GetInt64(i));
                                break;
                            case "String":
                                // Secure columns are stored in ToSecure form and turned back with
                                // FromSecure, using the same UTF-8 flag that GetSqlParameterInfo
                                // used when saving.
                                if (DbFactory.Instance.IsSecureColumn(field))
                                {
                                    string protectedData = (string)reader.GetString(i);
                                    string val = protectedData.FromSecure(DbFactory.Instance.IsUTF8Column(field));
                                    field.SetValue(record, val);
                                }
                                else
                                {
                                    field.SetValue(record, reader.GetString(i));
                                }
                                break;
                            case "DateTime":
                                field.SetValue(record, reader.GetDateTime(i));
                                break;
                            default:
                                break;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
    }
}
