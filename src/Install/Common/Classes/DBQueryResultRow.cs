using System;
using System.Collections.Generic;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// One row returned by DBQuery: its columns in select order, also reachable by column name.
    /// </summary>
    public class DBQueryResultRow : List<DBQueryResult>
    {
        /// <summary>
        /// The value of the named column (the name compared without case), or null when the row
        /// has no such column.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                DBQueryResult result = Find(r => r.Name.Equals(columnName, StringComparison.OrdinalIgnoreCase));
                return result == null ? null : result.Value;
            }
        }
    }
}
