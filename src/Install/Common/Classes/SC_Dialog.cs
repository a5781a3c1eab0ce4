using System;
using SourceCode.Install.Common;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// One wizard panel of a component as the product configuration defines it: the level it shows
    /// at for each install type (indexed by the install type's numeric value) and whether it is
    /// hidden altogether.
    /// </summary>
    public class SC_Dialog
    {
        private UILEVEL[] _dialogLevel;
        private UILEVEL[] _initDialogLevel;
        private bool _dontShow;

        public SC_Dialog(UILEVEL[] dialogLevel, bool dontShow)
        {
            _dialogLevel = dialogLevel ?? new UILEVEL[0];
            _initDialogLevel = (UILEVEL[])_dialogLevel.Clone();
            _dontShow = dontShow;
        }

        /// <summary>
        /// The levels in force. Building the dialog list may overwrite them (SC_Dialogs.setPanelInfo)
        /// so ResetDialogLevel brings back the levels read from the configuration.
        /// </summary>
        public UILEVEL[] DialogLevel
        {
            get { return _dialogLevel; }
            set { _dialogLevel = value ?? new UILEVEL[0]; }
        }

        public bool DontShow
        {
            get { return _dontShow; }
        }

        /// <summary>
        /// Replaces the levels the dialog goes back to on ResetDialogLevel. A copy is kept so a
        /// later change to the caller's array does not change them.
        /// </summary>
        public void SetInitDialogLevel(UILEVEL[] dialogLevel)
        {
            _initDialogLevel = dialogLevel == null ? new UILEVEL[0] : (UILEVEL[])dialogLevel.Clone();
        }

        public void ResetDialogLevel()
        {
            _dialogLevel = (UILEVEL[])_initDialogLevel.Clone();
        }
    }
}
