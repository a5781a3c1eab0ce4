using System.Collections.Generic;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// The rows returned by DBQuery, in the order the server returned them.
    /// </summary>
    public class DBQueryResultList : List<DBQueryResultRow>
    {
        /// <summary>
        /// The first column of the first row, or null when the query returned no rows.
        /// </summary>
        public string FirstResult
        {
            get
            {
                if (Count == 0 || this[0].Count == 0)
                {
                    return null;
                }
                return this[0][0].Value;
            }
        }
    }
}
