using System;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// The text an enum value stands for where it is written or read as a string (product.config's
    /// licenseType, for one). Read back by Helper.GetStringValue.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class StringValueAttribute : Attribute
    {
        private readonly string _value;

        public StringValueAttribute(string value)
        {
            _value = value;
        }

        public string Value
        {
            get { return _value; }
        }
    }
}
