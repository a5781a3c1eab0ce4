using System;
using System.Diagnostics;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>The performance counter categories the server registers.</summary>
    public static class K2PerformanceCounters
    {
        // The server registers its categories under names beginning with this (as the uninstall
        // message calls them, "the K2 Server performance counters").
        private const string CategoryPrefix = "K2 Server";

        /// <summary>
        /// Unregisters every counter category of the server. Throws when the counter registry can't
        /// be read or a category can't be deleted; the uninstall catches and warns.
        /// </summary>
        public static void RemoveCounters()
        {
            foreach (PerformanceCounterCategory category in PerformanceCounterCategory.GetCategories())
            {
                if (category.CategoryName.StartsWith(CategoryPrefix, StringComparison.OrdinalIgnoreCase))
                {
                    SC_Trace.Write("Removing performance counter category {0}", category.CategoryName);
                    PerformanceCounterCategory.Delete(category.CategoryName);
                }
            }
        }
    }
}
