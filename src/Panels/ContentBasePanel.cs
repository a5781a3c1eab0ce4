/*
 * A base for content panels that restyles the inherited heading and adds two helpers that edit the
 * wizard's navigation state. That state lives in the Main form's _panels list and
 * _activePanelIndex, and in the Global.DialogList and Global.HiddenDialogList dictionaries.
 * HidePanel takes the current panel out of Main's list, moves its entry from DialogList to
 * HiddenDialogList, and then runs the Next handler. UnhidePanel puts a hidden entry back into
 * DialogList directly after a given panel's entry. Both helpers do nothing when the parent form is
 * not a Main.
 */
namespace SourceCode.SetupManager.Panels
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using SourceCode.Install.Common.Classes;
    using System.Collections.Generic;
    using System.Linq;

    public class ContentBasePanel : BasePanel
    {
        /// <summary>
        /// The base constructor has already created the labels by the time this runs, so this
        /// InitializeComponent can restyle lblHeading.
        /// </summary>
        public ContentBasePanel()
        {
            this.InitializeComponent();
            this.MaximumSize = new Size(551, 370);
            this.MinimumSize = new Size(551, 370);
            this.Size = new Size(551, 370);
        }

        protected void HidePanel(string name, int panelIndex = -1)
        {
            Main main = this.ParentForm as Main;
            if (main != null)
            {
                // The index is lowered before this panel leaves main._panels and before Next is
                // triggered. It never goes below 0.
                if (main._activePanelIndex > 0)
                {
                    main._activePanelIndex--;
                }
                this.Visible = false;
                this.SendToBack();
                main._panels.Remove(this);
                Global.SkipFlag = true;
                DialogShown = true;

                // Removing a stale entry first stops Dictionary.Add from throwing when the same
                // panel is hidden a second time.
                if (Global.HiddenDialogList.ContainsKey(name))
                {
                    Global.HiddenDialogList.Remove(name);
                    SC_Trace.Write("Removed old instance of {0} from hidden dialog list", name);
                }


                // The name must be a key of Global.DialogList, or this lookup throws.
                Global.HiddenDialogList.Add(name, Global.DialogList[name]);
                SC_Trace.Write("Added instance of {0} to hidden dialog list", name);

                Global.DialogList.Remove(name);
                // Calls the Next handler directly, with this panel as the sender.
                main.btnNext_Click_1(this, new EventArgs());

                SC_Trace.Write("Panel skipped: {0}", name);
            }

        }

        /// <summary>
        /// unhidePanelName is compared with control Name values in main._panels. currentPanelId and
        /// unhidePanelId are keys of the dialog dictionaries.
        /// </summary>
        protected void UnhidePanel(string unhidePanelName, string currentPanelId, string unhidePanelId)
        {
            Main main = this.ParentForm as Main;
            String thisObjectName = this.GetType().Name;
            if (main != null)
            {
                int tmpPanelIndex = -1;
                int tmpUnhiddenPanelIndex = -1;
                int i = 0;
                // Finds this panel by matching its class name against each control's Name, and
                // also finds the panel to unhide. If that panel is found, it is already in the
                // list and is not inserted again.
                foreach (Object p in main._panels)
                {
                    BasePanel panelObject = (BasePanel)p;
                    if (panelObject.Name == thisObjectName)
                    {
                        tmpPanelIndex = i;
                    }
                    else if (panelObject.Name == unhidePanelName)
                    {
                        tmpUnhiddenPanelIndex = i;
                    }
                    i++;
                }

                BasePanel dialog;

                // A new dictionary is built because the one being enumerated cannot be changed
                // inside the foreach. For example, keys A, B, C with currentPanelId B and
                // unhidePanelId X come out as A, B, X, C.
                Dictionary<string, BasePanel> tmpDialogList = new Dictionary<string, BasePanel>();
                bool foundCurPanel = false;
                foreach (KeyValuePair<string, BasePanel> pair in Global.DialogList)
                {
                    tmpDialogList.Add(pair.Key, pair.Value);
                    if (pair.Key == currentPanelId)
                    {
                        foundCurPanel = true;
                    }
                    if (foundCurPanel)
                    {
                        // If the key is already present, nothing is added, which avoids a
                        // duplicate key. Otherwise unhidePanelId must be a key of
                        // HiddenDialogList. The entry is not removed from HiddenDialogList.
                        if (!Global.DialogList.ContainsKey(unhidePanelId))
                        {
                            dialog = Global.HiddenDialogList[unhidePanelId];
                            dialog.Parent = this.Parent;
                            tmpDialogList.Add(unhidePanelId, dialog);

                            if (tmpUnhiddenPanelIndex == -1)
                            {
                                // If this panel was not found, tmpPanelIndex is -1 and the hidden
                                // panel is inserted at index 0.
                                main._panels.Insert(tmpPanelIndex + 1, dialog);
                            }
                        }
                        // Resetting the flag means the entry is added only once, immediately after
                        // currentPanelId.
                        foundCurPanel = false;
                    }
                }
                Global.DialogList = tmpDialogList;

            }
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHeading.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(106)))), ((int)(((byte)(113)))));
            this.lblHeading.Location = new System.Drawing.Point(14, 14);
            this.lblHeading.Size = new System.Drawing.Size(164, 25);
            this.lblHeading.Text = "Panel Heading";
            // 
            // ContentBasePanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.Name = "ContentBasePanel";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
