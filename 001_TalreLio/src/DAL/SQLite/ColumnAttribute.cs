using System;
using System.Linq;

namespace TalreLio.DAL.SQLite
{
    /// <summary>
    /// Denotes a column in a database. Depending on target type - either a table or a property - carries metadata about a corresponding database entity.
    /// </summary>
    public class ColumnAttribute : Attribute
    {
        /// <summary>
        /// Gets or sets maximum allowed length for a database entity.
        /// <para>
        /// Setting a value to zero means no limit.
        /// </para>
        /// </summary>
        public int ValueLength { get; set; }

        /// <summary>
        /// Gets or sets a string type for the corresponding column.
        /// For SQLite database this is almost freestyle.
        /// <para>
        /// In common cases this property holds the name of a database column type, which in turn is used when generating the actual database table.
        /// </para>
        /// </summary>
        public String DbStringType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating, whether the column is allowed to be <see langword="null"/>.
        /// </summary>
        public Boolean NotNull { get; set; }

        /// <summary>
        /// Gets or sets a value indicating, whether the column should be ommited from the database.
        /// </summary>
        public Boolean OmitFromDB { get; set; }

        /// <summary>
        /// Gets or sets a value indicating, whether the column should be cryptographically and ciphered before written to database.
        /// </summary>
        public Boolean Secure { get; set; }

        /// <summary>
        /// A flag for UTF-8 handling of this column; how it is used is decided by the code that
        /// reads the attribute.
        /// </summary>
        public Boolean UTF8 { get; set; }
    }
}
