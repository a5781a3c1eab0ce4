using System;
using System.Windows.Forms;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;

namespace SourceCode.SetupManager.UI.Controls
{
    /// <summary>
    /// The "set the host server SPN" check box. Setting an SPN needs a domain account, so when the
    /// person running setup is signed in with a local account, ticking the box shows Msg over
    /// ParentForm and leaves it clear.
    /// </summary>
    public class SC_SPNcheckbox : CheckBox
    {
        private string _msg = string.Empty;

        /// <summary>
        /// Whether the option may be used at all (licence, SetSPN tool present). The designers
        /// create the box disabled; the panels switch it on through this.
        /// </summary>
        public bool enabled
        {
            get { return base.Enabled; }
            set { base.Enabled = value; }
        }

        /// <summary>The message shown when a local account ticks the box.</summary>
        public string Msg
        {
            get { return _msg; }
            set { _msg = value ?? string.Empty; }
        }

        /// <summary>The panel the message box is centred over.</summary>
        public Control ParentForm { get; set; }

        /// <summary>
        /// Only a click by the user is checked; the panels may still set Checked themselves from
        /// the saved choice.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            if (!this.Checked && !IsDomainAccount())
            {
                SC_Trace.Write("SPN option refused: {0} is not a domain account", Environment.UserDomainName + "\\" + Environment.UserName);
                MsgBox.Show(this.ParentForm ?? this, _msg, MsgBoxType.Warning);
                return;
            }
            base.OnClick(e);
        }

        /// <summary>
        /// A local account's domain is the machine itself.
        /// </summary>
        private static bool IsDomainAccount()
        {
            string domain = Environment.UserDomainName;
            return !string.IsNullOrEmpty(domain) && !domain.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase);
        }
    }
}
