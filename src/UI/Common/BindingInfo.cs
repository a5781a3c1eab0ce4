/*
 * Represents web-site URL bindings as rows of a DataGridView and keeps a list of them consistent.
 * A BindingInfo is built either for a new site, with an open port picked for it, or from an
 * existing URL, with the port parsed from it. UpdateTable writes the binding into a grid row
 * tagged with the object, and UpdateInfo reads edits back and raises InfoChanged. BindingInfoList
 * subscribes to that event through its own Add. It then keeps one used binding per protocol and
 * clears the default flag on the others, can force a default, and raises ListUpdated.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using SourceCode.Install.Common.Classes;

namespace SourceCode.SetupManager.UI.Common
{
	public sealed class BindingInfo
	{
		public event EventHandler InfoChanged;
		/// <summary>
		/// Text for the grid's third column, already formatted with any SSL suffix; GetFieldName
		/// returns it trimmed.
		/// </summary>
		private readonly string _fieldTemplate = String.Empty;
		private readonly string _siteName;
		private int _port;
		public readonly bool Existing;
		public readonly bool SSL;

		public string Binding;
		public string FieldName;

		private string _action = String.Empty;
		private bool _use;
		/// <summary>
		/// Snapshot of Default taken by UpdateInfo and cleared on the first read of WasDefault.
		/// </summary>
		private bool _wasDefault;
		public readonly bool ProblemBinding;
		public bool DiscoveredValue;

		public BindingInfo(string siteName, string fieldTemplate, bool ssl, List<int> reservedPorts = null)
		{
			SC_Trace.Write("Create new binding for non existent site");

			_siteName = siteName;
			SSL = ssl;

			// Binding briefly holds a format pattern, filled with the machine name and the chosen
			// port before normalization.
			Binding = SSL ? @"https://{0}:{1}" : @"http://{0}:{1}";
			_port = IIS7WebFunctions.GetOpenPort(siteName, ssl, reservedPorts);
			Binding = String.Format(Binding, Environment.MachineName, Port);
			// The template's {0} receives " SSL" or nothing, so the field name says which protocol
			// it is.
			_fieldTemplate = String.Format(fieldTemplate, SSL ? " SSL" : String.Empty);

			Binding = IIS7WebFunctions.GetNormalizedUrl(Binding, _siteName);

			Existing = false;
		}

		public BindingInfo(string binding, string fieldTemplate, string siteName)
		{
			SC_Trace.Write("Create new binding for existing site");

			_siteName = siteName;
			Binding = binding;
			SSL = binding.StartsWith("https", StringComparison.OrdinalIgnoreCase);

			if (SSL)
			{
				// Insert 'SSL' just after the Port, ie {0} SSL or {0} SSL (Recommended)
				string[] words = fieldTemplate.Split(' ');
				string extraWord = String.Empty;
				// The first word starting with a digit is taken as the port, with trailing '{',
				// '0' and '}' characters trimmed off. E.g. "Port 443{0}" yields "443", and the
				// result becomes "Port 443 SSL".
				foreach (string word in words)
				{
					if (word.Length > 0 && Char.IsDigit(word[0]) )
					{
						// Extract the extra 2 chars after the port
						extraWord = word.TrimEnd('{', '0', '}');
						break;
					}
				}

				if (!String.IsNullOrEmpty(extraWord))
				{
					_fieldTemplate = String.Format(fieldTemplate, String.Empty).Replace(extraWord, string.Empty);
					_fieldTemplate = _fieldTemplate.Trim() + " " + extraWord + " SSL";
				}
				else
				{
					// With no digit-led word, " SSL" simply goes wherever {0} sits in the
					// template.
					_fieldTemplate = String.Format(fieldTemplate, " SSL");
				}
			}
			else
			{
				_fieldTemplate = String.Format(fieldTemplate, String.Empty);
			}
			// When the URL has no explicit port, Uri.Port returns the scheme default.
			_port = new Uri(Binding).Port;
			Binding = IIS7WebFunctions.GetNormalizedUrl(Binding, _siteName);
			ProblemBinding = IIS7WebFunctions.BindingHasSpecificCertWithNoHostheader(IIS7WebFunctions.GetBindngForSiteUrl(siteName, Binding));
			Existing = true;
		}

		public bool Default { get; set; }

		public int Port
		{
			get { return _port; }
			set
			{
				_port = value;
				// Binding must parse as a Uri, because it is rebuilt with the new port.
				Uri uri = new Uri(Binding);
				Binding = String.Format(CultureInfo.InvariantCulture, "{0}://{1}:{2}", uri.Scheme, uri.Host, _port);
			}
		}

		public bool Use
		{
			get { return _use; }
			set
			{
				SC_Trace.Write("Change Use from: {0} to {1} for {2}", _use, value, Binding);
				_use = value;
			}
		}

		public bool WasDefault
		{
			get
			{
				// Read-once: a second read returns false until UpdateInfo takes a new snapshot.
				bool result = _wasDefault;
				_wasDefault = false;
				return result;
			}
		}

		/// <summary>
		/// Cell layout: 0 use flag, 1 URL, 2 field name, 3 default flag (editable only while used),
		/// 4 action text. The grid needs at least five columns, and an unused binding is forced
		/// non-default.
		/// </summary>
		public void UpdateTable(DataGridView list)
		{
			var row = new DataGridViewRow();
			row.CreateCells(list);
			SC_Trace.Write("UpdateTable with binding: {0}", Binding);
			SC_Trace.Write("Use: {0}", Use);
			SC_Trace.Write("FieldName: {0}", FieldName);
			SC_Trace.Write("Default: {0}", Default);

			row.Cells[0].Value = Use;
			row.Cells[1].Value = Binding;

			if (Use)
			{
				FieldName = GetFieldName() ;
				_action = GetActions();
				row.Cells[3].ReadOnly = false;
			}
			else
			{
				Default = false;
				FieldName = String.Empty;
				_action = String.Empty;
				row.Cells[3].ReadOnly = true;
			}
			row.Cells[2].Value = FieldName;
			row.Cells[3].Value = Default;
			row.Cells[4].Value = _action;

			// The Tag links the row back to this object so grid handlers can call UpdateInfo on
			// it.
			row.Tag = this;

			TrimRows(list, row);

			list.Rows.Add(row);
		}

		internal void UpdateInfo(DataGridViewRow row)
		{
			// Cell 0 must hold a bool, while a null cell 3 counts as not default.
			Use = (bool)row.Cells[0].Value;
			// Snapshot taken before Default is overwritten, so the list can tell that a default
			// was given up.
			_wasDefault = Default;
			if (Use)
			{
				FieldName = GetFieldName();
				Default = row.Cells[3].Value != null && (bool)row.Cells[3].Value;
				_action = GetActions();
			}
			else
			{
				FieldName = String.Empty;
				Default = false;
				_action = String.Empty;
			}

			// A binding that stays default keeps the snapshot cleared, so the list does not hand
			// the default elsewhere.
			if (_wasDefault && Default)
			{
				_wasDefault = false;
			}

			OnInfoChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Each text cell is measured against column 1's width, whatever its own column. Two
		/// characters are cut per pass until the text fits, then the last three are replaced by
		/// "...". The tooltip keeps the full text. Cell values must be non-null.
		/// </summary>
		private static void TrimRows(DataGridView list, DataGridViewRow row)
		{
			System.Drawing.Graphics fontTester = list.CreateGraphics();

			for (int i = 0; i < list.Columns.Count; i++)
			{
				if (row.Cells[i].GetType() == typeof(DataGridViewTextBoxCell))
				{
					DataGridViewCell cell = row.Cells[i];
					bool trimmed = false;
					string fulltext = cell.Value.ToString();
					cell.ToolTipText = fulltext;
					int width = (int)fontTester.MeasureString(fulltext, list.Font).Width;

					while (width > list.Columns[1].Width)
					{
						fulltext = fulltext.Substring(0, fulltext.Length - 2);
						trimmed = true;
						width = (int)list.CreateGraphics().MeasureString(fulltext, list.Font).Width;
					}

					if (trimmed)
					{
						fulltext = fulltext.Substring(0, fulltext.Length - 3) + "...";
					}

					cell.Value = fulltext;
				}
			}
		}

		private string GetActions()
		{
			return "Configure binding";
		}

		private string GetFieldName()
		{
			return _fieldTemplate.Trim();
		}

		private void OnInfoChanged(EventArgs e)
		{
			EventHandler handler = InfoChanged;
			if (handler != null) handler(this, e);
		}
	}

	public sealed class BindingInfoList : List<BindingInfo>
	{
		public event EventHandler ListUpdated;

		public BindingInfoList(bool mustHaveDefault)
		{
			MustHaveDefault = mustHaveDefault;
		}

		public BindingInfo CurrentSelected
		{
			get
			{
				return this.FirstOrDefault(b => b.Use && !b.SSL);
			}
		}
		public BindingInfo CurrentSelectedSSL
		{
			get
			{
				return this.FirstOrDefault(b => b.Use && b.SSL);
			}
		}

		public BindingInfo Default
		{
			get
			{
				return this.FirstOrDefault(b => b.Default);
			}
		}

		public bool MustHaveDefault { get; set; }

		/// <summary>
		/// Hides List.Add, so only items added through a BindingInfoList reference get the
		/// InfoChanged subscription.
		/// </summary>
		public new void Add(BindingInfo item)
		{
			item.InfoChanged += UpdateListInfo;
			base.Add(item);
		}

		private void OnListUpdated( EventArgs e)
		{
			EventHandler handler = ListUpdated;
			if (handler != null) handler(this, e);
		}

		private void UpdateListInfo(object sender, EventArgs e)
		{
			var changedItem = (BindingInfo)sender;
			// If it was the default, we need to not select the new item as default as well.
			bool wasDefault = changedItem.WasDefault;

			// If this item was used, unset other items of the same protocol
			foreach (BindingInfo info in this.Where(b => b.SSL == changedItem.SSL).Where(info => info != changedItem))
			{
				// Ticking a binding unticks any other used binding of the same protocol, with the
				// handler detached meanwhile. The changed item takes over that binding's Default
				// flag.
				if (changedItem.Use && info.Use)
				{
					info.InfoChanged -= UpdateListInfo;
					info.Use = false;
					info.InfoChanged += UpdateListInfo;
					changedItem.Default = info.Default;
				}
			}

			// Unset the default flag on others and set new default if nesecery.
			foreach (BindingInfo info in this.Where(info => info != changedItem))
			{
				info.InfoChanged -= UpdateListInfo;

				// A changed item that is default clears the flag on every other binding.
				if (changedItem.Default && info.Default)
				{
					info.Default = false;
				}

				// When the changed item is unticked and had been default, each other used binding
				// is marked default.
				if( !changedItem.Use && info.Use )
				{
					if (wasDefault)
					{
						info.Default = true;
					}
				}

				info.InfoChanged += UpdateListInfo;
			}

			// Fallback order is the changed item if used, then the first used SSL binding, then
			// the first used non-SSL one. E.g. unticking the only HTTP binding while an HTTPS one
			// is used makes HTTPS the default.
			if (Default == null && MustHaveDefault)
			{
				if (changedItem.Use)
				{
					changedItem.Default = true;
				}
				else if (CurrentSelectedSSL != null)
				{
					CurrentSelectedSSL.Default = true;
				}
				else if (CurrentSelected != null)
				{
					CurrentSelected.Default = true;
				}
			}
			OnListUpdated(EventArgs.Empty);
		}

		/// <summary>
		/// True when either protocol's selected binding carries a discovered value.
		/// </summary>
		public bool DiscoveredValueSelected
		{
			get
			{
				if (CurrentSelected != null && CurrentSelected.DiscoveredValue)
				{
					return true;
				}
				if (CurrentSelectedSSL != null && CurrentSelectedSSL.DiscoveredValue)
				{
					return true;
				} return false;
			}
		}

		/// <summary>
		/// True when either protocol's selected binding was flagged by
		/// BindingHasSpecificCertWithNoHostheader at construction.
		/// </summary>
		public bool ProblemBindingSelected
		{
			get
			{
				if (CurrentSelected != null && CurrentSelected.ProblemBinding)
				{
					return true;
				}
				if (CurrentSelectedSSL != null && CurrentSelectedSSL.ProblemBinding)
				{
					return true;
				} return false;
			}
		}
	}
}
