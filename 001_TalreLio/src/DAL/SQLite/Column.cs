/*
 * Column<T> pairs a typed value with the metadata of a SQLite table column: its name, DbType,
 * length, and primary-key and auto-increment flags. Implicit conversions let a plain T be assigned
 * to a Column<T> and read back. The public constructors fill only the metadata. TypeString builds
 * the column-type text from Type and Length, so those must be set before it is read.
 */
using System;
using System.Data;

namespace TalreLio.DAL.SQLite
{
    public sealed class Column<T>
    {
        /// <summary>
        /// Holds typeof(T). Each closed Column&lt;T&gt; type gets its own copy of this static.
        /// </summary>
        internal static readonly Type ColumnGenericType = typeof(T);

        private T value;
        private Type valueType;
        private bool unsigned;

        public String Name { get; set; }
        public DbType Type { get; set; }
        public uint Length { get; set; }
        public bool PrimaryKey { get; set; }
        public bool AutoIncrement { get; set; }

        /// <summary>
        /// A null reference gives an empty column whose Value is default(T). Any other value goes
        /// through the private constructor. For a non-nullable value type T the null test is always
        /// false.
        /// </summary>
        public static implicit operator Column<T>(T value)
        {
            if (value == null)
                return new Column<T>();
            return new Column<T>(value);
        }

        /// <summary>
        /// A null column reads as default(T), so it converts to 0, false or null instead of
        /// throwing.
        /// </summary>
        public static implicit operator T(Column<T> value)
        {
            if (value == null)
                return default(T);
            return value.Value;
        }

        private Column(T value)
        {
            this.value = value;
            this.Value = value;
            this.valueType = typeof(T);
        }

        public Column()
        {
        }

        /// <summary>
        /// The overloads set a growing prefix of the metadata. Anything not passed keeps its
        /// default, so Length 0 adds no size suffix and both flags stay false.
        /// </summary>
        public Column(String name, DbType type)
        {
            this.Name = name;
            this.Type = type;
        }

        public Column(String name, DbType type, uint length)
        {
            this.Name = name;
            this.Type = type;
            this.Length = length;
        }

        public Column(String name, DbType type, uint length, Boolean primaryKey)
        {
            this.Name = name;
            this.Type = type;
            this.Length = length;
            this.PrimaryKey = primaryKey;
        }

        public Column(String name, DbType type, uint length, Boolean primaryKey, Boolean autoIncrement)
        {
            this.Name = name;
            this.Type = type;
            this.Length = length;
            this.PrimaryKey = primaryKey;
            this.AutoIncrement = autoIncrement;
        }

        /// <summary>
        /// Maps Type to a SQL type name, then adds the length and unsigned suffixes. For example,
        /// String with Length 50 gives "varchar (50)", and UInt32 with Length 0 gives "integer
        /// unsigned". A DbType not in the switch leaves the name empty, so only the suffixes
        /// appear.
        /// </summary>
        public string TypeString
        {
            get
            {
                String type = "";
                switch (Type)
                {
                    case DbType.Byte:
                        type = "tinyint";
                        break;
                    case DbType.Date:
                        type = "date";
                        break;
                    case DbType.DateTime:
                        type = "datetime";
                        break;
                    case DbType.Int16:
                        type = "smallint";
                        break;
                    case DbType.Int32:
                        type = "integer";
                        break;
                    case DbType.Int64:
                        type = "bigint";
                        break;
                    case DbType.String:
                        type = "varchar";
                        break;
                    // The unsigned types reuse the signed names and set the unsigned field, which
                    // the suffix step below reads.
                    case DbType.UInt16:
                        type = "smallint";
                        unsigned = true;
                        break;
                    case DbType.UInt32:
                        type = "integer";
                        unsigned = true;
                        break;
                    case DbType.UInt64:
                        type = "bigint";
                        unsigned = true;
                        break;
                }
                if (Length > 0)
                    type += String.Format(" ({0})", Length);
                if (unsigned)
                    type += " unsigned";
                return type;
            }
        }

        public T Value { get; set; }
    }
}
