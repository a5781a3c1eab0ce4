using System;
using System.Reflection;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// Small helpers shared by the panels and the configuration code.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// The string an enum value stands for: its StringValue attribute, or its name when it has
        /// none. Called both as Helper.GetStringValue(value) and as value.GetStringValue().
        /// </summary>
        public static string GetStringValue(this Enum value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            string name = value.ToString();
            FieldInfo field = value.GetType().GetField(name, BindingFlags.Public | BindingFlags.Static);
            if (field != null)
            {
                StringValueAttribute[] attributes = (StringValueAttribute[])field.GetCustomAttributes(typeof(StringValueAttribute), false);
                if (attributes.Length > 0)
                {
                    return attributes[0].Value;
                }
            }
            return name;
        }

        /// <summary>
        /// Keeps only scheme, host and port of a URL ("https://site:8443/Identity/sts" gives
        /// "https://site:8443"), so addresses of one site compare equal whatever path was typed.
        /// Text that is not an absolute URL is returned trimmed, as it is, for the caller's own
        /// validation to reject.
        /// </summary>
        public static string RemoveAbsolutePathFromUri(string uriString)
        {
            if (string.IsNullOrEmpty(uriString))
            {
                return string.Empty;
            }

            string trimmed = uriString.Trim();
            Uri uri;
            if (Uri.TryCreate(trimmed, UriKind.Absolute, out uri) && !string.IsNullOrEmpty(uri.Host))
            {
                return uri.GetLeftPart(UriPartial.Authority);
            }
            return trimmed;
        }
    }
}
