using System;
using System.Windows.Forms;
using System.Drawing;

namespace SourceCode.TreeView
{
	public partial class InstallerTreeView
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.TreeView _treeView;
		private System.Windows.Forms.Timer _timer;
		private System.Windows.Forms.Timer _doubleClickHandler;
		public System.Windows.Forms.ImageList _images;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Designer generated code 

		// NOTE: The following procedure is required by the Component Designer
		// It can be modified using the Component Designer.  
		// Do not modify it using the code editor.
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InstallerTreeView));
			this._treeView = new System.Windows.Forms.TreeView();
			this._images = new System.Windows.Forms.ImageList(this.components);
			this._timer = new System.Windows.Forms.Timer(this.components);
			this._doubleClickHandler = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			//
			// _treeView
			//
			this._treeView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._treeView.Dock = DockStyle.Fill;
			this._treeView.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			this._treeView.ImageIndex = 0;
			this._treeView.ImageList = this._images;

			this._treeView.Location = new System.Drawing.Point(0, 0);
			this._treeView.Name = "_treeView";
			this._treeView.SelectedImageIndex = 0;
			this._treeView.ShowPlusMinus = false;
			this._treeView.Size = new System.Drawing.Size(649, 437);
			this._treeView.TabIndex = 0;
			
			this._treeView.BeforeCollapse += new TreeViewCancelEventHandler(_treeView_BeforeCollapse);
			this._treeView.AfterCollapse += new TreeViewEventHandler(_treeView_AfterCollapse);
			this._treeView.BeforeExpand += new TreeViewCancelEventHandler(_treeView_BeforeExpand);
			this._treeView.BeforeSelect += new TreeViewCancelEventHandler(_treeView_BeforeSelect);
			this._treeView.AfterSelect += new TreeViewEventHandler(_treeView_AfterSelect);
			this._treeView.MouseClick += new MouseEventHandler(_treeView_MouseClick);
			//
			// _images
			//
			this._images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_images.ImageStream")));
			this._images.TransparentColor = System.Drawing.Color.Transparent;
			this._images.Images.SetKeyName(0, "0_HNT.gif");
			this._images.Images.SetKeyName(1, "1_HTI.gif");
			this._images.Images.SetKeyName(2, "2_HT.gif");
			this._images.Images.SetKeyName(3, "3_Remove.gif");
			this._images.Images.SetKeyName(4, "4_InstalledIndeterminant.gif");
			this._images.Images.SetKeyName(5, "5_Installed.gif");
			this._images.Images.SetKeyName(6, "6_Install.gif");
			this._images.Images.SetKeyName(7, "7_Required.gif");
			this._images.Images.SetKeyName(8, "8_Not Installed.gif");
			this._images.Images.SetKeyName(9, "17_HTD.gif");
			this._images.Images.SetKeyName(10, "10_HNTD.gif");
			this._images.Images.SetKeyName(11, "11_Dependancies.gif");
			this._images.Images.SetKeyName(12, "12_InstallDisable.gif");
			this._images.Images.SetKeyName(13, "13_InstalledDisable.gif");
			this._images.Images.SetKeyName(14, "14_HNT.jpg");
			this._images.Images.SetKeyName(15, "15_Install - Copy.gif");
			this._images.Images.SetKeyName(16, "16_NotInstalledDisabled.gif");
			this._images.Images.SetKeyName(17, "9_HTID.gif");
			this._images.Images.SetKeyName(18, "18_RemoveDisabled.gif");
			this._images.Images.SetKeyName(19, "18_UpdateDisable.gif");
			//
			// _timer
			//
			this._timer.Interval = 500;
			this._timer.Tick += new EventHandler(_timer_Tick);
			//
			// _doubleClickHandler
			//
			this._doubleClickHandler.Interval = 250;
			this._doubleClickHandler.Tick += new EventHandler(_doubleClickHandler_Tick);
			//
			// InstallerTreeView
			//
			this.Controls.Add(this._treeView);
			this.LineColor = System.Drawing.Color.Black;
			this.Size = new System.Drawing.Size(653, 441);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
