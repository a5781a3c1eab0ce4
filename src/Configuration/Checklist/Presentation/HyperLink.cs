using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace SourceCode.Configuration.Checklist.Presentation
{
    /// <summary>
    /// A link in a task's view: shows its text and opens its url when clicked.
    /// </summary>
    public class HyperLink : LinkLabel, IHyperLink
    {
        private readonly string _url;

        public HyperLink(string url, string text)
        {
            _url = url;
            Text = text;
            AutoSize = true;
        }

        public string Url
        {
            get { return _url; }
        }

        protected override void OnLinkClicked(LinkLabelLinkClickedEventArgs e)
        {
            base.OnLinkClicked(e);
            if (!string.IsNullOrEmpty(_url))
            {
                Process.Start(_url);
            }
        }
    }
}
