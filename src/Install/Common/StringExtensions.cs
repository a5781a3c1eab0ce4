using System;

namespace SourceCode.Install.Common
{
    /// <summary>
    /// String comparisons the configuration code repeats for variable values.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Ordinal comparison that ignores letter case. Variable values may be null; two nulls are
        /// equal and a null never equals text.
        /// </summary>
        public static bool EqualsIgnoreCase(this string value, string other)
        {
            return string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
        }
    }
}
