/*
 * Builds a list of lines as labels stacked on a panel. Every public Add overload funnels into the
 * protected Add, which places the new label below the last one and grows the panel by that label's
 * height. The constructor's flag chooses numbered lines instead of bullets.
 */
using System.Drawing;
using System.Windows.Forms;
using SourceCode.Configuration.Checklist.Presentation;

namespace SourceCode.Configuration.Checklist.View
{
    /// <summary>
    /// A list of lines in a task's view, bulleted or numbered. Each line is a label stacked
    /// under the one before; the list grows to hold them.
    /// </summary>
    public class DataList : Panel, IList
    {
        private readonly bool _sequence;
        /// <summary>
        /// The number of lines added so far, used as the number of a numbered line.
        /// </summary>
        private int _count;

        public DataList(bool sequence)
        {
            _sequence = sequence;
            Height = 0;
        }

        public void Add(string text, object key)
        {
            Add(text, key, ForeColor, 0, false);
        }

        public void Add(string text, object key, bool bold)
        {
            Add(text, key, ForeColor, 0, bold);
        }

        public void Add(string text, object key, Color color)
        {
            Add(text, key, color, 0, false);
        }

        public void Add(string text, object key, int indent)
        {
            Add(text, key, ForeColor, indent, false);
        }

        public void Add(string text, object key, Color color, int indent)
        {
            Add(text, key, color, indent, false);
        }

        protected virtual void Add(string text, object key, Color color, int indent, bool bold)
        {
            _count++;
            var line = new Label();
            line.AutoSize = true;
            line.Tag = key;
            line.ForeColor = color;
            line.Font = new Font("Verdana", 8.25F, bold ? FontStyle.Bold : FontStyle.Regular);
            line.Text = _sequence ? _count + ". " + text : "\u2022 " + text;
            // Height is the bottom of the previous line; an indent of 2 puts the label at x = 10 +
            // 2 × 16 = 42.
            line.Location = new Point(10 + (indent * 16), Height);
            Controls.Add(line);
            // The extra 2 pixels space the lines apart; the next label starts at this new Height.
            Height += line.PreferredHeight + 2;
        }
    }
}
