using System;
using System.Collections.Generic;
using SourceCode.Install.Common.Classes;

namespace SourceCode.Install.Common
{
    public static class SC_Dialogs
    {
        /// <summary>
        /// Sets the levels of a panel already in the list from a level string, one digit per
        /// install type as Config.GetDialogs builds it (the levels {1,0,2} give "102"). A panel that
        /// is not in the list is left alone. The panel is one that several components list: it
        /// shows where any of them shows it, so each install type keeps the higher of the two levels.
        /// </summary>
        public static void setPanelInfo(SC_DialogList dialogList, string panel, string level)
        {
            SC_Dialog dialog;
            if (dialogList == null || string.IsNullOrEmpty(level) || !dialogList.DialogList.TryGetValue(panel, out dialog))
            {
                return;
            }

            List<UILEVEL> levels = new List<UILEVEL>();
            foreach (char c in level)
            {
                if (!char.IsDigit(c))
                {
                    // Not a level string: keep the levels the panel has rather than a partial set.
                    SC_Trace.WriteWarning("setPanelInfo: invalid level string '" + level + "' for " + panel);
                    return;
                }
                levels.Add((UILEVEL)(c - '0'));
            }
            for (int i = 0; i < dialog.DialogLevel.Length && i < levels.Count; i++)
            {
                if (dialog.DialogLevel[i] > levels[i])
                {
                    levels[i] = dialog.DialogLevel[i];
                }
            }
            dialog.DialogLevel = levels.ToArray();
        }
    }
}
