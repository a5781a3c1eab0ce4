using System;
using System.Drawing;

namespace SourceCode.SetupManager
{
    /// <summary>
    /// The command-line help dialog: the error dialog with a heading and the help text, larger,
    /// and in a fixed-width font so that the columns of switches and their descriptions stay
    /// aligned.
    /// </summary>
    public class HelpMsgBox : Error
    {
        public HelpMsgBox(string sHeading, string sMessage)
            : base(sHeading, sMessage, null)
        {
            try
            {
                pbImage.Image = global::SourceCode.SetupManager.Properties.Resources.help48x48;
            }
            catch (Exception)
            {
                // The error dialog's picture stays when the program's resources can't be read.
            }
            Name = "HelpMsgBox";
            txtDetails.Font = new Font(FontFamily.GenericMonospace, 8.25F);
            ClientSize = new Size(ClientSize.Width + 100, ClientSize.Height + 180);
            txtDetails.Height += 180;
        }
    }
}
