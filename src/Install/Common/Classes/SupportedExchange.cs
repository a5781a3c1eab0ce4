using System;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// An Exchange version the product can work with: ActualName is the version name stored in
    /// [ExchangeVersion] (the Exchange Web Services schema name), the display name is shown in the
    /// version list. Equals also takes the ActualName as a string, so the panel can select by it.
    /// </summary>
    public class SupportedExchange
    {
        public SupportedExchange(string actualName, string displayName)
        {
            ActualName = actualName;
            DisplayName = displayName;
        }

        public string ActualName { get; private set; }

        public string DisplayName { get; private set; }

        public override bool Equals(object obj)
        {
            var text = obj as string;
            if (text != null)
            {
                return String.Equals(ActualName, text, StringComparison.OrdinalIgnoreCase);
            }
            var other = obj as SupportedExchange;
            return other != null && String.Equals(ActualName, other.ActualName, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return (ActualName ?? String.Empty).ToUpperInvariant().GetHashCode();
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
