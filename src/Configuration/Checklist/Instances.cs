using System.Collections.Generic;
using SourceCode.Install.Common;

namespace SourceCode.Configuration.Checklist
{
    /// <summary>
    /// What the checklist's tasks share: the product being checked, the configuration variables
    /// of this machine, the flags the window sets, and whether the window runs as a tool only.
    /// </summary>
    public static class Instances
    {
        private static readonly Dictionary<string, string> _configVariables = new Dictionary<string, string>();
        private static readonly Dictionary<string, bool> _flags = new Dictionary<string, bool>();

        /// <summary>
        /// Set by the task loader from the product it is given.
        /// </summary>
        public static SC_Product SC_Product { get; set; }

        public static Dictionary<string, string> ConfigVariables
        {
            get { return _configVariables; }
        }

        public static Dictionary<string, bool> Flags
        {
            get { return _flags; }
        }

        public static bool ToolOnly { get; set; }
    }
}
