using System.Collections.Generic;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// The panels of one component, by panel name (WELCOME, MAINTENANCE, ...) in the order the
    /// configuration lists them.
    /// </summary>
    public class SC_DialogList
    {
        private readonly Dictionary<string, SC_Dialog> _dialogList = new Dictionary<string, SC_Dialog>();

        public Dictionary<string, SC_Dialog> DialogList
        {
            get { return _dialogList; }
        }
    }
}
