/*
 * Builds a vertical page of checklist items for the setup manager, turning each IDataView factory
 * call into a WinForms control that is stacked below the ones before it. Most Create methods go
 * through AddControl, which docks, orders and repaints the new control and hands it back through
 * its interface. Help and download links keep their targets in instance fields, which the click
 * handlers read later.
 */
using SourceCode.Configuration.Checklist.Presentation;
using SourceCode.Configuration.Checklist.View;
using SourceCode.SetupManager.Properties;
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace SourceCode.SetupManager
{
    public partial class DataView : UserControl, IDataView
    {
            /// <summary>
            /// Help topic or web address opened by the help link; read by label_Click.
            /// </summary>
            private string _url;
            /// <summary>
            /// Either "web" or a help file path; it decides how label_Click treats _url.
            /// </summary>
            private string _helpFile;
            /// <summary>
            /// Address started by labelDownload_Click.
            /// </summary>
            private string _downloadLink;

            public DataView()
            {
                InitializeComponent();
            }

            public IHeader CreateHeader()
            {
                return CreateHeader(null);
            }

            public IHeader CreateHeader(string text)
            {
                return this.AddControl(new Header(text) {ForeColor = System.Drawing.Color.FromArgb(51, 63, 76)});
            }

            public IText CreateText()
            {
                return CreateText(null);
            }

            public IText CreateText(string text)
            {
                return this.AddControl(new Text(text) {ForeColor = System.Drawing.Color.FromArgb(51, 63, 76)});
            }

            public IHyperLink CreateLink(string url, string text)
            {
                return AddControl(new HyperLink(url, text));
            }

            /// <summary>
            /// Unlike the other factory methods, this one does not go through AddControl, so the
            /// list is neither docked nor added to this control here.
            /// </summary>
            public IButtonList CreateButtonList()
            {
                return new ButtonList();
            }

            /// <summary>
            /// Differs from CreateSequenceList only in the flag passed to DataList.
            /// </summary>
            public IList CreateDataList()
            {
                return this.AddControl(new DataList(false));
            }

            public IList CreateActionList()
            {
                return this.AddControl(new ActionList());
            }

            /// <summary>
            /// Adds a control as the next item on the page and returns it with its own type, so the
            /// factory methods can return it as the matching interface.
            /// </summary>
            private T AddControl<T>(T control) where T : Control
            {

                control.Dock = DockStyle.Top;
                Controls.Add(control);
                // Top-docked controls are laid out from the highest child index to the lowest, so
                // moving the new control to index 0 places it below every control already added.
                Controls.SetChildIndex(control, 0);
                // Repaints at once so the page shows each item as soon as it is added.
                Refresh();
                return control;
            }

            public IList CreateSequenceList()
            {
                return this.AddControl(new DataList(true));
            }


            /// <summary>
            /// Does nothing when url is empty. Because the target is kept in shared fields, a
            /// second call replaces _helpFile and _url, and any earlier help link then opens the
            /// new target.
            /// </summary>
            public void CreateHelpLink(string helpFile, string url, string urlTitle)
            {
                if (string.IsNullOrEmpty(url))
                    return;
                _helpFile = helpFile;
                _url = url;
                var help = new Link();
                if (!string.IsNullOrEmpty(urlTitle))
                {
                    help.Text = urlTitle;
                }
                else
                {
                    // With no title given, the label text depends only on whether the help is a
                    // web page or a help file.
                    switch (_helpFile)
                    {
                        case "web":
                            help.Text = Resources.HelpWeb;
                            break;
                        default:
                            help.Text = Resources.Help;
                            break;
                    }
                }
                help.Click += label_Click;
                this.AddControl(help);
            }

            public void CreateDownloadLink(string downloadLink, string downloadDescription)
            {
                if (string.IsNullOrEmpty(downloadLink))
                    return;
                _downloadLink = downloadLink;
                var download = new Link();
                if (string.IsNullOrEmpty(downloadDescription))
                {
                    download.Text = Resources.DownloadWeb;
                }
                else
                {
                    download.Text = downloadDescription;
                }
                download.Click += labelDownload_Click;
                this.AddControl(download);
            }

            void label_Click(object sender, EventArgs e)
            {
                try
                {
                    if (!string.IsNullOrEmpty(_url))
                    {
                        // "web" opens _url with the shell; any other value opens _helpFile through
                        // the HTML Help viewer, with _url used as the topic.
                        switch (_helpFile)
                        {
                            case "web":
                                Process.Start(_url);
                                break;
                            default:
                                Help.ShowHelp(Parent.Parent, _helpFile, _url);
                                break;
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure, such as a missing help file or a missing grandparent control,
                    // ends in a message box rather than an unhandled exception.
                    Global.MsgBox(ParentForm, Resources.HelpNotFound);
                }
            }

            void labelDownload_Click(object sender, EventArgs e)
            {
                if (!string.IsNullOrEmpty(_downloadLink))
                {
                    Process.Start(_downloadLink);
                }
            }

            public IText CreateTextEntry()
            {
                return this.AddControl(new TextEntry());
            }

            public IText CreatePasswordEntry()
            {
                var toReturn = new TextEntry();
                // Shows typed characters as the system password character.
                toReturn.UseSystemPasswordChar = true;
                return this.AddControl(toReturn);
            }
        }
}
