// Stand-in for System.Management.Automation.PowerShell (Windows PowerShell's runtime,
// System.Management.Automation.dll), which is not served for net48 and needs Windows.
// Only what this program calls. No command can be found here, so Invoke fails as the real
// runtime does for a cmdlet that is not installed: it throws CommandNotFoundException.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace System.Management.Automation
{
    public sealed class PowerShell : IDisposable
    {
        private readonly List<string> _commands = new List<string>();
        private bool _hadErrors;

        private PowerShell()
        {
        }

        public static PowerShell Create()
        {
            return new PowerShell();
        }

        public PowerShell AddCommand(string cmdlet)
        {
            this._commands.Add(cmdlet);
            return this;
        }

        public bool HadErrors
        {
            get { return this._hadErrors; }
        }

        public Collection<PSObject> Invoke()
        {
            this._hadErrors = true;
            string name = this._commands.Count > 0 ? this._commands[0].Trim().Split(' ', ';')[0] : string.Empty;
            throw new CommandNotFoundException("The term '" + name + "' is not recognized as the name of a cmdlet, function, script file, or operable program.");
        }

        public void Dispose()
        {
        }
    }
}
