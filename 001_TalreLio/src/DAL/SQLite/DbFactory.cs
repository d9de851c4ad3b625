/*
 * Maps plain classes onto tables in one SQLite file by reflection, and runs SQL against that file.
 * Initialize must run first: it builds the file path and connection string that every later call
 * uses, and creates the file if it is missing. InitializeEntity then creates a table from a
 * class's public fields, or adds any columns the table lacks, and records the class name so later
 * calls for that class skip the database. Each query helper opens its own short-lived connection,
 * logs failures to the console and swallows them, so callers see empty, zero or null results
 * rather than exceptions.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using Mono.Data.Sqlite;
using System.Data;
using System.IO;

namespace TalreLio.DAL.SQLite
{
	public class DbFactory
	{
		public static string DB_FILENAME = "JALLALIX_Haandbold.sqlite";

		/// <summary>
		/// Created on the first read of Instance; the constructor is public, so other instances can
		/// also exist.
		/// </summary>
		private static DbFactory instance;

		/// <summary>
		/// Set only by Initialize; CreateDB and, through ConnectionString, every connection depend
		/// on it.
		/// </summary>
		private string dbFile;

		public DbFactory()
		{
		}

		/// <summary>
		/// Nested map from table name to column name to length; it stays null until the first
		/// SetColumnValueLength call.
		/// </summary>
		private Dictionary<string, Dictionary<string, int>> columnValueLengths;

		/// <summary>
		/// Class names already checked against the schema. Names are added only after a successful
		/// create or refresh, so a failed attempt is retried on the next call.
		/// </summary>
		private List<string> initializedEntities = new List<string>();

		public string ConnectionString { get; private set; }

		public static DbFactory Instance
		{
			get {
				if (instance == null)
					instance = new DbFactory();
				return instance;
			}
		}

		/// <summary>
		/// Returns whether the database file existed before this call. A new file returns false
		/// even though it has just been created, and an exception returns whatever the flag held
		/// when it was thrown.
		/// </summary>
		public bool Initialize(string storageLocation, Type[] tableTypes = null)
		{
            bool exists = false;

			try {
                // The path is used as is if it already ends with DB_FILENAME. Otherwise
                // "/data/app" becomes "/data/app/JALLALIX_Haandbold.sqlite" after
                // EnsurePostfix("/").
                this.dbFile = storageLocation.EndsWith(DbFactory.DB_FILENAME) ? storageLocation : storageLocation.EnsurePostfix("/") + DbFactory.DB_FILENAME;
                this.ConnectionString = "Data Source=" + this.dbFile;
				Console.WriteLine("Database: {0}", this.dbFile);

				//File exists?
				exists = File.Exists(this.dbFile);

				//If not, Create a new file
				if (!exists)
                    this.CreateDB();

				//Instantiate all tables.
		        if (tableTypes != null)
		        {
		            // Only each type's parameterless constructor runs here, and the created
		            // objects are discarded; any schema work depends on what those constructors
		            // do.
		            foreach (var tableType in tableTypes)
		            {
		                Activator.CreateInstance(tableType);
		            }
		        }

                Console.WriteLine("Database initialized");
			}
			catch (Exception e) {
				Console.WriteLine(string.Format("Exception in {0}.Initialize: {1}", this.GetType().FullName, e.Message));
			}
			return exists;
		}

		/// <summary>
		/// Creates an empty file only; tables come later, from CreateTable.
		/// </summary>
		private bool CreateDB()
		{
			try {
				Console.WriteLine("Creating new database");
				SqliteConnection.CreateFile(this.dbFile);
				return true;
			}
			catch (Exception e) {
				Console.WriteLine(string.Format("Exception while creating new database. Method: {0}.CreateDB. Exception message: {1}", this.GetType().FullName, e.Message));
				return false;
			}
		}

		/// <summary>
		/// Table names come from the runtime class name, so two classes with the same simple name
		/// in different namespaces share one table and one cache entry.
		/// </summary>
		public void InitializeEntity(Table entity)
		{
			var tableName = entity.GetType().Name;

			//Is table contained in "initialized entities"?
			if (initializedEntities.Contains(tableName))
				return;

			// If GetTableNames fails it returns null, and the Contains call below then throws; the
			// catch logs that, and the name is not cached.
			try {

				//Does table exists in DB?
				var tableNames = this.GetTableNames();

				//Create table if it doesn't exists
				if (!tableNames.Contains(tableName))
					this.CreateTable(entity);
				else //Ensure all columns are present
					this.RefreshTable(entity);

				//Add tablename to "initialized entities"
				initializedEntities.Add(tableName);
			}
			catch (Exception e) {
				Console.WriteLine(string.Format("Exception while initializing entity. {0}", e.Message));
			}

		}

		/// <summary>
		/// Builds one CREATE TABLE statement from every public field GetFields returns. For
		/// example, an int field Id and a string field Name with ValueLength 50 give "CREATE TABLE
		/// T (Id integer PRIMARY KEY AUTOINCREMENT,Name varchar(50))".
		/// </summary>
		private void CreateTable(Table entity)
		{
			var tableName = entity.GetType().Name;
			var fields = entity.GetType().GetFields();

			if (fields.Any()) {
				var sql = string.Format("CREATE TABLE {0} (", tableName);
				var counter = 0;
				foreach (var field in fields) {
					counter++;

					//Value length
					var valuelen = 0;
					// A field without ColumnAttribute yields an empty array, so attributes[0]
					// throws and valuelen stays 0, which leaves no length suffix.
					try {
						var attributes = field.GetCustomAttributes(typeof(ColumnAttribute), false);
						valuelen = (attributes[0] as ColumnAttribute).ValueLength;
					}
					catch (Exception) { }

					//Generate column definition
					bool nullable;
					sql += string.Format("{0} {1}{2}", field.Name, this.GetSqlDataTypeString(field, out nullable), (valuelen > 0 ? string.Format("({0})", valuelen) : ""));

					//Primary key?
					if (field.Name.ToUpper() == "ID")
						sql += " PRIMARY KEY AUTOINCREMENT";

					// The closing parenthesis goes after the last field, where counter equals the
					// field count; a class with no public fields issues no statement.
					if (nullable)
						sql += " NULL";

					//Commaize
					sql += (counter == fields.Count() ? ")" : ",");
				}
				this.ExecuteNonQuery(sql);
			}
		}

		private void RefreshTable(Table entity)
		{
			var tableName = entity.GetType().Name;

			//Find columns in DB
			var existingColumnNames = this.GetColumnNames(tableName);

			//Compare the DB columns with fields in entity
			var fields = entity.GetType().GetFields();
			if (fields.Any()) {
				foreach (var field in fields) {
					//Column not exists?
					if (!existingColumnNames.Contains(field.Name)) {

						//New value length
						var valuelen = 0;
						try {
							var attributes = field.GetCustomAttributes(typeof(ColumnAttribute), false);
							valuelen = (attributes[0] as ColumnAttribute).ValueLength;
						}
						catch (Exception) { }

						//Create column
						bool nullable;
						// SQLite's ADD COLUMN rejects PRIMARY KEY columns, so an Id field missing
						// from an existing table fails here; ExecuteNonQuery logs the failure.
						var sql = string.Format("ALTER TABLE {0} ADD COLUMN {1} {2}{3}", tableName, field.Name, this.GetSqlDataTypeString(field, out nullable), (valuelen > 0 ? string.Format("({0})", valuelen) : ""));

						//Primary key?
						if (field.Name.ToUpper() == "ID")
							sql += " PRIMARY KEY AUTOINCREMENT";

						if (nullable)
							sql += " NULL";

						this.ExecuteNonQuery(sql);
					}
				}
			}
		}

		private bool AddColumn(string tableName, string columnName, string dataType)
		{
			try {
				var sql = string.Format("ALTER TABLE {0} ADD COLUMN {1} {2}", tableName, columnName, dataType);
				if (sql.Length > 0)
					this.ExecuteNonQuery(sql);
				return true;
			}
			catch (Exception e) {
				Console.WriteLine(string.Format("Exception in {0}.AddColumn: {1}", this.GetType().FullName, e.Message));
				return false;
			}
		}

		/// <summary>
		/// Lists every table in sqlite_master, or returns null if the query fails.
		/// </summary>
		private List<string> GetTableNames()
		{
			try {
                var resultList = new List<string>();
				var connection = this.GetConnection();
                using (var cmd = connection.CreateCommand()) {
                    connection.Open();

                    cmd.CommandText = string.Format("SELECT name FROM sqlite_master WHERE type='table'");
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                            resultList.Add(reader.GetString(0));
                        reader.Close();
                    }
                    cmd.Dispose();

					connection.Close();
				}
				connection.Dispose();
				connection = null;
	
				return resultList;
			}
			catch (Exception e) {
				Console.WriteLine(string.Format("Exception in {0}.GetTableNames: {1}", this.GetType().FullName, e.Message));
				return null;
			}
		}

		private List<string> GetColumnNames(string tableName)
		{
			try {
				var resultList = new List<string>();

                var connection = this.GetConnection();
                using (var cmd = connection.CreateCommand())
                {
                    connection.Open();

                    cmd.CommandText = string.Format("PRAGMA table_info ('{0}')", tableName);
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                            resultList.Add(reader.GetString(1));
                        reader.Close();
                    }
                    cmd.Dispose();

					connection.Close();
				}
				connection.Dispose();
				connection = null;
	
				return resultList;
			}
			catch (Exception e) {
				Console.WriteLine(string.Format("Exception in {0}.GetColumnNames: {1}", this.GetType().FullName, e.Message));
				return null;
			}
		}

		public SqliteConnection GetConnection()
		{
            return new SqliteConnection(this.ConnectionString);
		}

		/// <summary>
		/// Errors are only written to the console, so callers cannot tell whether the statement
		/// ran.
		/// </summary>
		public void ExecuteNonQuery(string sql)
		{
            Console.WriteLine("{0}.ExecuteNonQuery -> {1}", this.GetType().FullName, sql);
			try {
				var connection = this.GetConnection();
                using (var cmd = connection.CreateCommand()) {
                    connection.Open();

                    cmd.CommandText = sql;
                    cmd.CommandType = CommandType.Text;
                    cmd.ExecuteNonQuery();
                    connection.Close();
				}
			}
			catch (Exception e) {
                Console.WriteLine("Exception in {0}.ExecuteNonQuery: {1}:", this.GetType().FullName, e.Message);
			}
		}

		/// <summary>
		/// last_insert_rowid() reports the most recent insert on the current connection. Because
		/// this method opens its own connection, the value reflects only inserts made in sqlBase.
		/// It returns 0 if anything throws.
		/// </summary>
		public int ExecuteScalarReturnIdentity(string sqlBase)
		{
			//Append "SELECT last_insert_rowid();" in order to get 
			string sql = sqlBase + ";SELECT last_insert_rowid();";

            Console.WriteLine("{0}.ExecuteScalarReturnIdentity -> {1}", this.GetType().FullName, sql);

			//Initiate return value
			var result = 0;

			try {
				var connection = this.GetConnection();

                using (var cmd = connection.CreateCommand())
                {
                    connection.Open();

                    cmd.CommandText = sql;
                    cmd.CommandType = CommandType.Text;
                    result = Convert.ToInt32(cmd.ExecuteScalar());
                    connection.Close();
				}
			}
			catch (Exception e) {
                Console.WriteLine("Exception in {0}.ExecuteScalarReturnIdentity: {1}:", this.GetType().FullName, e.Message);
			}

			return result;
		}

		public int ExecuteScalarReturnIdentity(string sqlBase, List<Tuple<string, object, DbType>> parameters)
		{
			//Append "SELECT last_insert_rowid();" in order to get 
			string sql = sqlBase + ";SELECT last_insert_rowid();";

			//Initiate return value
			var result = 0;

			try {
				var connection = (SqliteConnection)this.GetConnection();

                using (var command = (SqliteCommand)connection.CreateCommand())
                {
                    connection.Open();

                    var valueString = "";
                    parameters.ForEach(p =>
                        {
                            var dbParameter = command.CreateParameter();
                            dbParameter.ParameterName = p.Item1;
                            dbParameter.Value = p.Item2;
                            dbParameter.DbType = p.Item3;
                            // Parameter names are added as given, while the text uses
                            // EnsurePrefix("@"), so SQLite must resolve the two forms to the same
                            // parameter.
                            dbParameter.IsNullable = false;
                            command.Parameters.Add(dbParameter);

                            valueString += string.Format("{0},", p.Item1.EnsurePrefix("@"));
                        });

                    //Assign parameters to SQL
                    sql = sql.Replace("@params", valueString.TrimEnd(','));

                    command.CommandText = sql;
                    command.CommandType = CommandType.Text;

                    result = Convert.ToInt32(command.ExecuteScalar());
                    connection.Close();
				}
			}
			catch (Exception e) {
                Console.WriteLine("Exception in {0}.ExecuteScalarReturnIdentity: {0}:", e.Message);
			}

			return result;
		}

		/// <summary>
		/// Maps the field's CLR type name to a column type. Any name not listed passes through
		/// unchanged; for example, a bool field becomes a column of type "Boolean".
		/// </summary>
		private string GetSqlDataTypeString(FieldInfo field, out bool nullable)
		{
			string result = field.FieldType.UnderlyingSystemType.Name;
			nullable = false;

			switch (field.FieldType.UnderlyingSystemType.Name) {
				case "Int32":
					result = "integer";
					break;
				case "Int64":
					result = "bigint";
					break;
				case "String":
					result = "varchar";
					break;
				case "DataTime":
					result = "datetime";
					break;
			}
			return result;
		}

		/// <summary>
		/// Any CLR type not listed maps to DbType.String.
		/// </summary>
		public DbType GetDbType(FieldInfo field)
		{
			switch (field.FieldType.UnderlyingSystemType.Name) {
				case "Int32":
					return DbType.Int32;
				case "Int64":
					return DbType.Int64;
				case "String":
					return DbType.String;
				case "DateTime":
					return DbType.DateTime;
			}
			return DbType.String;
		}

		/// <summary>
		/// Creates the outer and inner maps on demand; a second call for the same table and column
		/// overwrites the earlier length.
		/// </summary>
		public void SetColumnValueLength(string table, string column, int value)
		{
			try {
				if (columnValueLengths == null)
					columnValueLengths = new Dictionary<string, Dictionary<string, int>>();

				if (!this.columnValueLengths.ContainsKey(table))
					columnValueLengths[table] = new Dictionary<string, int>();

				columnValueLengths[table][column] = value;

			}
			catch (Exception) { }
		}

		/// <summary>
		/// Returns 0 when nothing was ever set, or when the table or the column is unknown; the
		/// missing-key or null-map exception is caught.
		/// </summary>
		public int GetColumnValueLength(string table, string column)
		{
			try {
				return columnValueLengths[table][column];
			}
			catch (Exception) {
				return 0;
			}
		}

        /// <summary>
        /// Checks id the specified field should be persistet in the DB.
        /// </summary>
        /// <returns><c>true</c>If the specified field should be persisted; otherwise, if OmitFromDB is set in ColumnAttribute; <c>false</c>.</returns>
        /// <param name="field">Field.</param>
        public bool IsDBColumn(FieldInfo field)
        {
            // A field with no ColumnAttribute is persisted, because attributes[0] throws and
            // result stays true.
            var result = true;
            var attributes = field.GetCustomAttributes(typeof(ColumnAttribute), false);
            try {
                if ((attributes[0] as ColumnAttribute).OmitFromDB)
                    result = false;
            }
            catch (Exception) { }
            return result;
        }

		/// <summary>
		/// Determines whether the specified field should be encrypted when persisted.
		/// </summary>
		/// <returns><c>true</c> if is secure column the specified field; otherwise, if Secure is set in ColumnAttribute, <c>false</c>.</returns>
		/// <param name="field">Field.</param>
		public bool IsSecureColumn(FieldInfo field)
		{
			// Without a ColumnAttribute the field is treated as not secure.
			var result = false;
			var attributes = field.GetCustomAttributes(typeof(ColumnAttribute), false);
			try {
				result = (attributes[0] as ColumnAttribute).Secure;
			}
			catch (Exception) { }
			return result;
		}

		/// <summary>
		/// Determines whether the specified field should be (converted to) UTF8 when persisted.
		/// </summary>
		/// <returns><c>true</c> if is UTF8 column the specified field; otherwise, if UTF8 is set in ColumnAttribute, <c>false</c>.</returns>
		/// <param name="field">Field.</param>
		public bool IsUTF8Column(FieldInfo field)
		{
			// Without a ColumnAttribute the field is treated as not UTF8.
			var result = false;
			var attributes = field.GetCustomAttributes(typeof(ColumnAttribute), false);
			try {
				result = (attributes[0] as ColumnAttribute).UTF8;
			}
			catch (Exception) { }
			return result;
		}
	}
}
