/*
 * Shows the installed version, this setup's version and the latest version from a web request,
 * then says whether a newer one exists. On first activation it disables Next, enables a one-second
 * timer and starts a worker thread that downloads the version text into _current. Each tick counts
 * down until _current is filled or the countdown ends. It then compares versions, shows a message
 * and maybe the link, stops the timer and re-enables Next. _current is the only state the worker
 * thread and the timer share.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Net;
using System.Text;
using System.Diagnostics;
using SourceCode.Install.Common.Classes;
namespace SourceCode.SetupManager.UI.Panels
{
	public class VersionPanel : SourceCode.SetupManager.Panels.ContentBasePanel
	{
		/// <summary>
		/// Guards the check so it starts only on the first activation, not every time the user
		/// returns to this panel.
		/// </summary>
		private bool _panelShown = false;
		private string _current = string.Empty;
		/// <summary>
		/// Countdown in ticks; starting at 10 with a 1000 ms interval, the tenth tick brings it to
		/// 0 and forces a result after about ten seconds.
		/// </summary>
		private int _currentTimer = 10;
		private System.ComponentModel.IContainer components = null;
		private Label lblCurrentLabel;
		private Label lblCurrentVersion;
		private Label lblLatestVersion;
		private Label lblLatestLabel;
		private Label lblMessage;
		private LinkLabel lnkURL;
		private Label lblThisVersion;
		private Label lblThisVersionLabel;
		private System.Windows.Forms.Timer VersionTimer;

		/// <summary>
		/// Constructor
		/// </summary>
		public VersionPanel() : base()
		{
			InitializeComponent();
			LocalizePanel();
			if (this.ParentForm is Main)
				((Main)this.ParentForm).Refresh();
		}

		/// <summary>
		/// Overriden method to inform the wizard that the panel is finished
		/// </summary>
		public override bool FinishPanel()
		{
			return true;
		}

		/// <summary>
		/// What gets run when the panel is loaded
		/// </summary>
		public override void ActivatePanel()
		{
			base.ActivatePanel();
			if (!_panelShown)
			{
				((Main)this.ParentForm).btnNext.Enabled = false;
				((Main)this.ParentForm).Refresh();
				this.Refresh();
				_panelShown = true;
				// The timer is enabled before the thread starts, so the countdown runs while the
				// download blocks.
				VersionTimer.Enabled = true;
				ThreadStart versionCheck = new ThreadStart(GetLatestVersion);
				Thread versionThread = new Thread(versionCheck);
				versionThread.Start();
			}
			((Main)this.ParentForm).btnBack.Enabled = true;
		}

		/// <summary>
		/// Sets up the language on the panel
		/// </summary>
		protected sealed override void LocalizePanel()
		{
			lblHeading.Text = Global.GetString("VERSION_HEADING");
			lblInfo.Text = Global.GetString("VERSION_INFO");
			lblCurrentLabel.Text = Global.GetString("VERSION_CURRENT_LABEL");
			lblThisVersionLabel.Text = Global.GetString("THIS_VERSION_LABEL");
			lblLatestLabel.Text = Global.GetString("VERSION_LATEST_LABEL");
			// The first countdown text uses the configured timeout; later ticks show _currentTimer
			// instead.
			lblLatestVersion.Text = string.Format(Global.GetString("VERSION_CHECKING"), Global.ProductConfig.VersionCheckTimeout);
			lblMessage.Text = string.Empty;
			lnkURL.Text = Global.GetString("VERSION_URL");
			// An empty or null installed version is shown as "None".
			lblCurrentVersion.Text = String.IsNullOrEmpty(Global.ProductConfig.InstalledVersion) ? "None" : Global.ProductConfig.InstalledVersion;
			lblThisVersion.Text = Global.GetString("FRIENDLY_VERSION");
			_helpIndex = Global.GetString("VERSION_INDEX");
			_helpTopic = Global.GetString("VERSION_HELP");
		}

		/// <summary>
		/// Runs on the worker thread and reads the whole response body as UTF-8 into _current. On
		/// any exception it only logs, leaving _current unchanged, so the timer shows the
		/// unknown-version message.
		/// </summary>
		private void GetLatestVersion()
		{
			try
			{
				HttpWebRequest myReq = (HttpWebRequest)WebRequest.Create(Global.GetString("WEBREQUEST"));
				IWebProxy myProxy = WebRequest.DefaultWebProxy;
				// The proxy authenticates with the current user's default network credentials.
				myProxy.Credentials = CredentialCache.DefaultNetworkCredentials;
				myReq.Proxy = myProxy;
				myReq.UserAgent = "K2CMS";
				WebResponse result = myReq.GetResponse();
				Stream receiveStream = result.GetResponseStream();
				Encoding encoding = Encoding.GetEncoding("utf-8");
				StreamReader reader = new StreamReader(receiveStream, encoding);
				_current = reader.ReadToEnd();
				reader.Close();
			}
			catch (System.Exception ex)
			{
				SC_Trace.Write("Could not get latest version, exception: {0}", new object[] { ex.ToString() });
			}
		}

		/// <summary>
		/// Returns the raw _current in sVersion, not the extracted part. Empty text or the fixed
		/// lookup-failure text counts as newer, so the download link still appears. For "Product
		/// (4.6.2)", splitting on '(' and trimming ')' gives "4.6.2". A positive CheckVersion
		/// result against this setup's version means newer. Any exception returns false.
		/// </summary>
		private bool IsNewerVersionAvailable(out string sVersion)
		{
			sVersion = _current;
			try
			{
				if (_current.Equals(string.Empty) || _current.Equals("Could not lookup current version"))
				{
					return true;
                }

                //handle the case where fields are seperated by ( and )
				string ver = _current;
				if (ver.Contains("("))
				{
					string[] parts = ver.Split('(');
					string part = parts[1].TrimEnd(')');
					ver = part.TrimStart('(');
				}
				int res = Global.CheckVersion(ver, Global.ProductConfig.Version);
				return (res > 0);
			}
			catch (Exception)
			{
				return false;
			}
		}


		private void LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Opens the link label's text as the argument to iexplore.exe.
			Process process = new Process();
			process.StartInfo.FileName = "iexplore.exe";
			process.StartInfo.Arguments = this.lnkURL.Text;
			process.Start();
		}

		private void VersionTick(object sender, System.EventArgs e)
		{
			_currentTimer--;
			// Keep waiting while nothing has arrived and ticks remain.
			if (string.IsNullOrEmpty(_current) && _currentTimer > 0)
			{
				lblLatestVersion.Text = string.Format(Global.GetString("VERSION_CHECKING"), _currentTimer);
				return;
			}
			if (IsNewerVersionAvailable(out _current))
			{
				if (string.IsNullOrEmpty(_current))
				{
					lblLatestVersion.Text = Global.GetString("VERSION_UNKNOWN");
					lblMessage.Text = Global.GetString("VERSION_MSG_UNKNOWN");
				}
				else
				{
					lblLatestVersion.Text = _current;
					lblMessage.Text = Global.GetString("VERSION_NEWER");
				}
				// lblMessage auto-sizes to wrapped text, so the link is moved just below its
				// current height.
				lnkURL.Top = lblMessage.Top + lblMessage.Height;
				lnkURL.Visible = true;
			}
			else
			{
				lblLatestVersion.Text = _current;
				lblMessage.Text = Global.GetString("VERSION_LATEST");
				lnkURL.Visible = false;
			}
			// Stopping here means the result is computed and shown once.
			VersionTimer.Stop();
			((Main)this.ParentForm).btnNext.Enabled = true;
		}

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lblCurrentLabel = new System.Windows.Forms.Label();
			this.lblCurrentVersion = new System.Windows.Forms.Label();
			this.lblLatestVersion = new System.Windows.Forms.Label();
			this.lblLatestLabel = new System.Windows.Forms.Label();
			this.lblMessage = new System.Windows.Forms.Label();
			this.lnkURL = new System.Windows.Forms.LinkLabel();
			this.lblThisVersion = new System.Windows.Forms.Label();
			this.lblThisVersionLabel = new System.Windows.Forms.Label();
			this.VersionTimer = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// lblHeading
			// 
			this.lblHeading.Font = new System.Drawing.Font("Verdana", 12F);
			this.lblHeading.Location = new System.Drawing.Point(21, 24);
			// 
			// lblInfo
			// 
			this.lblInfo.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.lblInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.lblInfo.Location = new System.Drawing.Point(22, 318);
			this.lblInfo.MaximumSize = new System.Drawing.Size(601, 46);
			this.lblInfo.MinimumSize = new System.Drawing.Size(498, 46);
			this.lblInfo.Size = new System.Drawing.Size(510, 46);
			// 
			// lblCurrentLabel
			// 
			this.lblCurrentLabel.AutoSize = true;
			this.lblCurrentLabel.BackColor = System.Drawing.Color.Transparent;
			this.lblCurrentLabel.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblCurrentLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.lblCurrentLabel.Location = new System.Drawing.Point(22, 61);
			this.lblCurrentLabel.Name = "lblCurrentLabel";
			this.lblCurrentLabel.Size = new System.Drawing.Size(169, 14);
			this.lblCurrentLabel.TabIndex = 12;
			this.lblCurrentLabel.Text = "Current Installed Version:";
			// 
			// lblCurrentVersion
			// 
			this.lblCurrentVersion.BackColor = System.Drawing.Color.Transparent;
			this.lblCurrentVersion.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblCurrentVersion.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.lblCurrentVersion.Location = new System.Drawing.Point(216, 61);
			this.lblCurrentVersion.Name = "lblCurrentVersion";
			this.lblCurrentVersion.Size = new System.Drawing.Size(298, 16);
			this.lblCurrentVersion.TabIndex = 13;
			this.lblCurrentVersion.Text = "lblCurrentVersion";
			// 
			// lblLatestVersion
			// 
			this.lblLatestVersion.BackColor = System.Drawing.Color.Transparent;
			this.lblLatestVersion.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblLatestVersion.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.lblLatestVersion.Location = new System.Drawing.Point(216, 125);
			this.lblLatestVersion.MaximumSize = new System.Drawing.Size(335, 36);
			this.lblLatestVersion.Name = "lblLatestVersion";
			this.lblLatestVersion.Size = new System.Drawing.Size(313, 16);
			this.lblLatestVersion.TabIndex = 15;
			this.lblLatestVersion.Text = "lblLatestVersion";
			// 
			// lblLatestLabel
			// 
			this.lblLatestLabel.AutoSize = true;
			this.lblLatestLabel.BackColor = System.Drawing.Color.Transparent;
			this.lblLatestLabel.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblLatestLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.lblLatestLabel.Location = new System.Drawing.Point(22, 125);
			this.lblLatestLabel.Name = "lblLatestLabel";
			this.lblLatestLabel.Size = new System.Drawing.Size(162, 14);
			this.lblLatestLabel.TabIndex = 14;
			this.lblLatestLabel.Text = "Latest Version Available:";
			// 
			// lblMessage
			// 
			this.lblMessage.AutoSize = true;
			this.lblMessage.BackColor = System.Drawing.Color.Transparent;
			this.lblMessage.Font = new System.Drawing.Font("Verdana", 9F);
			this.lblMessage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.lblMessage.Location = new System.Drawing.Point(22, 156);
			this.lblMessage.MaximumSize = new System.Drawing.Size(500, 0);
			this.lblMessage.MinimumSize = new System.Drawing.Size(500, 0);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(500, 42);
			this.lblMessage.TabIndex = 16;
			this.lblMessage.Text = "This may not be the latest version available. Please make sure you have downloade" +
				"d the latest version to ensure that you are up to date with the latest updates.";
			// 
			// lnkURL
			// 
			this.lnkURL.AutoSize = true;
			this.lnkURL.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
			this.lnkURL.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lnkURL.Location = new System.Drawing.Point(22, 210);
			this.lnkURL.Name = "lnkURL";
			this.lnkURL.Size = new System.Drawing.Size(49, 14);
			this.lnkURL.TabIndex = 17;
			this.lnkURL.TabStop = true;
			this.lnkURL.Text = "lnkURL";
			this.lnkURL.Visible = false;
			this.lnkURL.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkClicked);
			// 
			// lblThisVersion
			// 
			this.lblThisVersion.BackColor = System.Drawing.Color.Transparent;
			this.lblThisVersion.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblThisVersion.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.lblThisVersion.Location = new System.Drawing.Point(216, 92);
			this.lblThisVersion.Name = "lblThisVersion";
			this.lblThisVersion.Size = new System.Drawing.Size(298, 16);
			this.lblThisVersion.TabIndex = 19;
			this.lblThisVersion.Text = "lblThisVersion";
			// 
			// lblThisVersionLabel
			// 
			this.lblThisVersionLabel.AutoSize = true;
			this.lblThisVersionLabel.BackColor = System.Drawing.Color.Transparent;
			this.lblThisVersionLabel.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblThisVersionLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.lblThisVersionLabel.Location = new System.Drawing.Point(22, 92);
			this.lblThisVersionLabel.Name = "lblThisVersionLabel";
			this.lblThisVersionLabel.Size = new System.Drawing.Size(187, 14);
			this.lblThisVersionLabel.TabIndex = 18;
			this.lblThisVersionLabel.Text = "This Setup Manager Version:";
			// 
			// VersionTimer
			// 
			this.VersionTimer.Interval = 1000;
			this.VersionTimer.Tick += new System.EventHandler(this.VersionTick);
			// 
			// VersionPanel
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
			this.Controls.Add(this.lblThisVersion);
			this.Controls.Add(this.lblThisVersionLabel);
			this.Controls.Add(this.lnkURL);
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.lblLatestVersion);
			this.Controls.Add(this.lblLatestLabel);
			this.Controls.Add(this.lblCurrentVersion);
			this.Controls.Add(this.lblCurrentLabel);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "VersionPanel";
			this.Controls.SetChildIndex(this.lblCurrentLabel, 0);
			this.Controls.SetChildIndex(this.lblHeading, 0);
			this.Controls.SetChildIndex(this.lblInfo, 0);
			this.Controls.SetChildIndex(this.lblCurrentVersion, 0);
			this.Controls.SetChildIndex(this.lblLatestLabel, 0);
			this.Controls.SetChildIndex(this.lblLatestVersion, 0);
			this.Controls.SetChildIndex(this.lblMessage, 0);
			this.Controls.SetChildIndex(this.lnkURL, 0);
			this.Controls.SetChildIndex(this.lblThisVersionLabel, 0);
			this.Controls.SetChildIndex(this.lblThisVersion, 0);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
