using System;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using SourceCode.Install.Common.Classes;
using SourceCode.SetupManager;

namespace SourceCode.Install.Common
{
    /// <summary>
    /// The message box of the configuration analysis windows. It shows the setup manager's own
    /// MsgBox over the active window, with headings taken from the product's language resource
    /// (the base name the product configuration names).
    /// </summary>
    public class Message_Box
    {
        private readonly ResourceManager _resources;

        public Message_Box(string resourceName)
        {
            if (!string.IsNullOrEmpty(resourceName))
            {
                Assembly assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
                _resources = new ResourceManager(resourceName, assembly);
            }
        }

        public DialogResult Show(string message)
        {
            return Global.MsgBox(Form.ActiveForm, GetHeading(MsgBoxType.Failure), message, MessageBoxButtons.OK, MsgBoxType.Failure);
        }

        public DialogResult Show(string message, string title, MessageBoxButtons buttons)
        {
            MsgBoxType type = buttons == MessageBoxButtons.OK ? MsgBoxType.Warning : MsgBoxType.Question;
            if (string.IsNullOrEmpty(title) || title.Trim().Length == 0)
            {
                title = GetHeading(type);
            }
            return Global.MsgBox(Form.ActiveForm, title, message, buttons, type);
        }

        /// <summary>
        /// The heading for the type from the product resource; where the resource has none the
        /// setup manager's own language gives it.
        /// </summary>
        private string GetHeading(MsgBoxType type)
        {
            string key = "MSGBOX_" + type.ToString().ToUpperInvariant();
            if (_resources != null)
            {
                try
                {
                    string heading = _resources.GetString(key);
                    if (!string.IsNullOrEmpty(heading))
                    {
                        return heading;
                    }
                }
                catch (MissingManifestResourceException)
                {
                    // The product resource is not in this assembly: fall back below.
                }
            }
            return Global.GetHeading(string.Empty, type);
        }
    }
}
