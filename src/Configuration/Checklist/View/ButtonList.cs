/*
 * Keeps a map from text to each button it lays out, so a button that Add creates and wires to its
 * action can later be found by that same text in Enable.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using SourceCode.Configuration.Checklist.Presentation;

namespace SourceCode.Configuration.Checklist.View
{
    /// <summary>
    /// Buttons a task's view offers, each running its action when clicked. Enable finds a button
    /// by its text.
    /// </summary>
    public class ButtonList : FlowLayoutPanel, IButtonList
    {
        private readonly Dictionary<string, Button> _buttons = new Dictionary<string, Button>();

        public ButtonList()
        {
            AutoSize = true;
        }

        public void Add(string text, SourceCode.Configuration.Checklist.Action click)
        {
            var button = new Button();
            button.Text = text;
            button.AutoSize = true;
            button.Click += delegate { click(); };
            // A second Add with the same text replaces the map entry, so Enable reaches only the
            // newest button while the earlier one stays shown.
            _buttons[text] = button;
            Controls.Add(button);
        }

        public void Enable(string text, bool enabled)
        {
            Button button;
            // Text never added is ignored without error.
            if (_buttons.TryGetValue(text, out button))
            {
                button.Enabled = enabled;
            }
        }
    }
}
