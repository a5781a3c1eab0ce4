namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// One column value of a row returned by DBQuery. NULL is read as an empty string.
    /// </summary>
    public class DBQueryResult
    {
        public DBQueryResult(string name, string value)
        {
            Name = name ?? string.Empty;
            Value = value ?? string.Empty;
        }

        public string Name { get; private set; }

        public string Value { get; private set; }

        public override string ToString()
        {
            return Value;
        }
    }
}
