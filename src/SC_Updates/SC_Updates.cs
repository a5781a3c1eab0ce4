using System;

namespace SC_Updates
{
    /// <summary>
    /// An information row of the Actions panel (a database update to run, a SharePoint site that
    /// is affected). It is the row ProcessRow.ProcessRow lays out, as its own type so the Actions
    /// panel never takes it for a process to end.
    /// </summary>
    public class SC_Updates : ProcessRow.ProcessRow
    {
        public SC_Updates()
        {
        }

        /// <summary>
        /// sTitle must not be null (as for ProcessRow). sValue is the item the row stands for (the
        /// update's state, the site address), kept in ProcessName.
        /// </summary>
        public SC_Updates(string sTitle, string sDisplay, string sValue)
            : base(sTitle, sDisplay, sValue)
        {
        }
    }
}
