/*
 * Shows the maintenance choice screen of a setup wizard and turns the chosen option into shared
 * execution state. The options are modify, repair, remove, configure, upgrade and license update.
 * The constructor picks a starting execution path from whether any component MSI is on disk and
 * from the license type, then arranges and checks the radio buttons. LocalizePanel fills the texts
 * and hides options that don't apply. ActivatePanel runs when the panel is shown: it sets the
 * wizard buttons, may show a database backup warning and may close the wizard on a version
 * mismatch. Each CheckedChanged handler rewrites the shared path, flags and help topic.
 * FinishPanel commits the choice: it checks the installer mutex, marks the selected components,
 * loads the dialog list for the install type and rebuilds the panels that follow.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using SourceCode.SetupManager.Properties;
using SourceCode.Install.Common.Classes;
using static SourceCode.Install.Common.Classes.Network;
using System.Diagnostics;
using SourceCode.Install.Common;
using Helper = SourceCode.Install.Common.Classes.Helper;
using ProductConfig = SourceCode.Install.Common.Classes.ProductConfig;

namespace SourceCode.SetupManager.Panels
{
    /// <summary>
    /// Wizard panel whose radio buttons map one to one onto ExecutionPaths values kept in
    /// Global.ScenarioHandler, with the matching SC_Product.INSTALLTYPE kept in
    /// Global.ProductConfig.
    /// </summary>
    public class MaintenancePanel : ContentBasePanel
    {
        /// <summary>
        /// True when at least one component MSI exists on disk (isRunningFromMedia). It chooses
        /// Modify over Configure as the starting path and picks which Modify info text is shown.
        /// </summary>
        bool bIsModify = true;
        /// <summary>
        /// Lets the constructor replace an execution path that is already set, as long as that path
        /// is not Upgrade.
        /// </summary>
        bool bIsNewComponentModify = false;
        /// <summary>
        /// Set once the user answers Yes to the repair warning, so later Next clicks on this panel
        /// instance do not ask again.
        /// </summary>
        private bool _shownWarning;
          
        public MaintenancePanel()
        {
            BringToFront();
            Focus();
            // Runs before InitializeComponent because it reads only product configuration, not
            // controls.
            bIsNewComponentModify = isNewComponentModify();
            InitializeComponent();
            // Must follow InitializeComponent because it writes control texts. It reads
            // ExecutionPath before the path decision below, so it sees the path set before this
            // panel was built.
            LocalizePanel();

            // Without any MSI on disk this is local maintenance. For the License license type
            // Modify is hidden and each lower button takes the slot of the one above it. The order
            // of assignments matters: Update License takes Remove's old spot before Remove moves,
            // and Remove takes Repair's before Repair moves into Modify's.
            if (!isRunningFromMedia())
            {
                bIsModify = false;
                if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.License)))
                {
                    rbModify.Visible = false;
                    rbUpdateLic.Location = rbRemove.Location;
                    rbRemove.Location = rbRepair.Location;
                    rbRepair.Location = rbModify.Location;
                }
            }
            else
            {
                bIsModify = true;
            }

            // The path is chosen here only when it is still Unknown or a new-component modify
            // applies, and Upgrade is never overwritten. With MSIs present it becomes
            // Modify/MODIFY, otherwise Configure/RECONFIGURE.
            if (Global.ScenarioHandler.ExecutionPath == ExecutionPaths.Unknown || bIsNewComponentModify)
                if (Global.ScenarioHandler.ExecutionPath != ExecutionPaths.Upgrade)
                    if (bIsModify)
                    {
                        Global.ScenarioHandler.ExecutionPath = ExecutionPaths.Modify;
                        Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.MODIFY;
                    }
                    else
                    {
                        Global.ScenarioHandler.ExecutionPath = ExecutionPaths.Configure;
                        Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.RECONFIGURE;
                    }

            // Setting Checked raises the CheckedChanged handlers below, which compare against the
            // current ExecutionPath before writing shared state.
            switch (Global.ScenarioHandler.ExecutionPath)
            {
                case ExecutionPaths.Remove:
                    rbRemove.Checked = true;
                    break;
                case ExecutionPaths.Repair:
                    rbRepair.Checked = true;
                    // The pending-restart query and message run only when BlackpearlLicense is
                    // set; otherwise the skip is only traced.
                    if (Global.ProductConfig.BlackpearlLicense)
                    {
                        SystemConfiguration.QueryPendingRestarts();
                        Global.ShowRestartMessage();
                    }
                    else
                    {
                        SC_Trace.Write("Skip pending restart check. No blackpearl install.");
                    }
                    break;
                case ExecutionPaths.Configure:
                    rbConfigure.Checked = true;
                    break;
                // In an upgrade, Update takes Configure's slot, and Configure, Repair and Modify
                // are hidden. This leaves Update, Remove and, for some licenses, the quick-upgrade
                // checkbox.
                case ExecutionPaths.Upgrade:
                    {
                        Global.ProductConfig.ResetDialogLevels();
                        rbUpdate.Checked = true;
                        rbUpdate.Location = rbConfigure.Location; //since there is no modify
                        rbConfigure.Visible = false;
                        rbUpdate.Visible = true;
                        rbRepair.Visible = false;
                        rbModify.Visible = false;
                        rbUpdate.Checked = true;
                        
                        // The quick-upgrade checkbox is shown only for Enterprise or Runtime
                        // licenses. The fixed Point assignments below replace the Top/Left values
                        // set first, and Remove drops to y 98 to make room.
                        if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.Enterprise)) || Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.Runtime)))
                        {
                            cbHidePanels.Top = rbUpdate.Bottom + 2;
                            cbHidePanels.Left = 21;
                            cbHidePanels.Visible = true;
                            cbHidePanels.Text = Global.GetString("CDB_PANEL_HIDE");
                            //Update checkbox location
                            cbHidePanels.Location = new System.Drawing.Point(43, 77); 
                            rbRemove.Location = new System.Drawing.Point(25, 98);
                            
                            // For a Legacy data structure the consolidation warning is shown.
                            // pnlDbWarning is positioned twice, and the later (24, 60) is the one
                            // that stays.
                            if (Global.ProductConfig.DataStructureType == ProductConfig.StructureType.Legacy)    //Display database consolidation message/warning
                            {
                                panel1.Location = new System.Drawing.Point(0, 166);
                                pnlDbWarning.Location = new System.Drawing.Point(24, 51);
                                imgConsolidated.Visible = true;
                                imgConsolidated.Image = Resources.Warning16;
                                lblConsolidatedHeader.Visible = true;
                                lblConsolidatedHeader.Text = "Important";
                                lblConsolidatedBody.Text = "You have not consolidated your CALRELIO databases. In order to upgrade in the future, you must have a single, consolidated CALRELIO database. For more information about database consolidation, please see ";
                                lblConsolidatedBody.Visible = true;
                                lblConsolidatedLink.Visible = true;
                                pnlDbWarning.Location = new System.Drawing.Point(24, 60);
                                lblConsolidatedLink.Text = "KB001628.";
                            }
                        }
                        else
                        {
                            // Without the checkbox, Remove sits at y 76, right under Update at y
                            // 55.
                            rbRemove.Location = new System.Drawing.Point(25, 76);
                        }
                        lblInfo.Text = string.Format(Global.Language.GetVariable("MAINT_INFO_UPDATE"), Global.ProductConfig.CurrentInstalledProduct);
                        if (Global.ProductConfig.BlackpearlLicense)
                        {
                            SystemConfiguration.QueryPendingRestarts();
                            Global.ShowRestartMessage();
                        }
                        else
                        {
                            SC_Trace.Write("Skip pending restart check. No blackpearl install.");
                        }
                        break;
                    }
                // Setting bAlowModify here is what lets the installed-component list below be
                // built.
                case ExecutionPaths.Modify:
                    rbModify.Checked = true;
                    Global_Setup.bAlowModify = true;
                    if (Global.ProductConfig.BlackpearlLicense)
                    {
                        SystemConfiguration.QueryPendingRestarts();
                        Global.ShowRestartMessage();
                    }
                    else
                    {
                        SC_Trace.Write("Skip pending restart check. No blackpearl install.");
                    }

                    break;
            }

            // CRM and SharePoint licenses never offer Configure. A Configure starting path is
            // switched to Modify by checking that button, which runs its handler.
            if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.CRM)) || Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.SharePoint)))
            {
                rbConfigure.Visible = false;
                rbConfigure.Checked = false;
                if (Global.ScenarioHandler.ExecutionPath == ExecutionPaths.Configure)
                    rbModify.Checked = true;
            }

            // Adds the type name of each component that exists and reports ComponentInstalled. The
            // list is appended to, not cleared, here.
            if (Global_Setup.bAlowModify)
            {
                // create global installed/status list
                foreach (string str in Global.ProductConfig.ComponentTypes)
                {
                    if (Global.ProductConfig.GetComponent(str) != null && Global.ProductConfig.GetComponent(str).ComponentInstalled)
                    {
                        Global_Setup.InstalledComponents.Add(str);
                    }
                }
            }
            // Makes FinishPanel start logging and flush the cached log.
            Global_Setup.bLog = true;

            // Shows the validation-skipped warning in the label that ActivatePanel may later reuse
            // for the incompatible-version text.
            if (Global.SkipValidation)
            {
                lblValidationSkipped.Visible = true;
                lblValidationSkipped.Text = Global.GetString("WELCOME_NOVAL");
            }
        }

        // return true if there is a msi in the Install folder
        bool isRunningFromMedia()
        {
            // Returns at the first component whose Msi path exists. An empty component list gives
            // false.
            foreach (SC_Component c in Global.ProductConfig.Components)
            {
                if (File.Exists(c.Msi))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Starts true and turns false only at the first component that has its MSI on disk, is
        /// installed, has a version that CheckVersion reports as different from the product
        /// version, and has no Updates. Example: installed 1.0, product 1.1, no updates, MSI
        /// present → false. No components, or none meeting all four tests → true.
        /// </summary>
        bool isNewComponentModify()
        {
            bool bNewCompAdded = true;
            foreach (SC_Component c in Global.ProductConfig.Components)
            {
                if (File.Exists(c.Msi))
                {
                    if (c.ComponentInstalled)
                    {
                        //determine if component is out of date (need update)
                        if (Global.CheckVersion(c.CurrentInstalledVersion, Global.ProductConfig.Version) != 0
                            && c.Updates.Count == 0)
                        {
                            bNewCompAdded = false;
                            break;
                        }
                    }
                }
            }
            return bNewCompAdded;
        }
           
        /// <summary>
        /// Consolidation controls are hidden here and shown again by the constructor only for a
        /// Legacy upgrade.
        /// </summary>
        protected override void LocalizePanel()
        {
            rbModify.Text = Global.Language.GetVariable("MAINT_MODIFY");

            string prod = Global.ProductConfig.CurrentInstalledProduct;
            imgConsolidated.Visible = false;
            lblConsolidatedHeader.Visible = false;
            lblConsolidatedBody.Visible = false;
            lblConsolidatedLink.Visible = false;

            // The upgrade text formats the installed version and one of two product names, chosen
            // by whether UpgradeItems has any entries.
            if (Global.ScenarioHandler.ExecutionPath == ExecutionPaths.Upgrade)
            {
                rbRemove.Text = string.Format(Global.Language.GetVariable("MAINT_REMOVE"), Global.ProductConfig.InstalledVersion, Global.ProductConfig.UpgradeItems.Count > 0 ? "CALRELIO blackpoint" : "CALRELIO blackpearl");
            }
            else
            {
                rbRemove.Text = Global.Language.GetVariable("MAINT_REMOVE_CURRENT");
            }

            // Configure stays only if at least one of the five configuration components is
            // installed; otherwise it is hidden and Remove is checked. Any exception from these
            // lookups hides Configure without changing which button is checked.
            if (Global.ScenarioHandler.ExecutionPath != ExecutionPaths.Upgrade)
            {
                try
                {
                    if (!Global.ProductConfig.GetComponent("CONFIGURATION").ComponentInstalled && !Global.ProductConfig.GetComponent("CONFIGURATION_SF").ComponentInstalled && !Global.ProductConfig.GetComponent("CONFIGURATION_VS").ComponentInstalled && !Global.ProductConfig.GetComponent("SP15_SETUP").ComponentInstalled && !Global.ProductConfig.GetComponent("CP_SETUP").ComponentInstalled)
                    {
                        rbConfigure.Visible = false;
                        rbRemove.Checked = true;
                    }
                }
                catch
                {
                    rbConfigure.Visible = false;
                }
            }
            else
            {
                rbConfigure.Visible = false;
            }

            rbUpdateLic.Text = Global.GetString("UPDATE_LICENSE_TITLE");
            rbUpdate.Text = Global.Language.GetVariable("MAINT_UPDATE");
            rbRepair.Text = Global.Language.GetVariable("MAINT_REPAIR");
            rbConfigure.Text = Global.Language.GetVariable("MAINT_CONFIGURE");
            lblHeading.Text = Global.Language.GetVariable("MAINT_HEADING");

            // InstallOnly leaves Remove as the only preselected choice by hiding Configure and
            // Modify.
            if (Global.ProductConfig.InstallOnly) // is all services only - disable configure
            {
                rbConfigure.Visible = false;
                rbModify.Visible = false;
                rbRemove.Checked = true;
            }

            // The info text and help topic follow the first checked button in the order Modify,
            // Remove, Repair, Update, Configure. With none checked, the general help is used and
            // UItype is set to WinForm.
            if (rbModify.Checked)
            {
                _helpIndex = Global.Language.GetVariable("MAINT_MODIFY_INDEX");
                _helpTopic = Global.Language.GetVariable("MAINT_MODIFY_HELP");
                if (bIsModify)
                {
                    lblInfo.Text = Global.Language.GetVariable("MAINT_INFO_MODIFY");
                }
                else
                {
                    lblInfo.Text = Global.Language.GetVariable("MAINT_INFO_LOCALMODIFY");
                }
            }
            else if (rbRemove.Checked)
            {
                lblInfo.Text = string.Format(Global.Language.GetVariable("MAINT_INFO_REMOVE"), Global.ProductConfig.CurrentInstalledProduct);
                _helpIndex = Global.Language.GetVariable("MAINT_REMOVE_INDEX");
                _helpTopic = Global.Language.GetVariable("MAINT_REMOVE_HELP");
            }
            else if (rbRepair.Checked)
            {
                lblInfo.Text = Global.Language.GetVariable("MAINT_INFO_REPAIR");
                _helpIndex = Global.Language.GetVariable("MAINT_REPAIR_INDEX");
                _helpTopic = Global.Language.GetVariable("MAINT_REPAIR_HELP");
            }
            else if (rbUpdate.Checked)
            {
                lblInfo.Text = string.Format(Global.Language.GetVariable("MAINT_INFO_UPDATE"), Global.ProductConfig.CurrentInstalledProduct);
                _helpIndex = Global.Language.GetVariable("MAINT_UPDATE_INDEX");
                _helpTopic = Global.Language.GetVariable("MAINT_UPDATE_HELP");
            }
            else if (rbConfigure.Checked)
            {
                lblInfo.Text = Global.Language.GetVariable("MAINT_INFO_CONFIGURE");
                _helpIndex = Global.Language.GetVariable("MAINT_CONFIGURE_INDEX");
                _helpTopic = Global.Language.GetVariable("MAINT_CONFIGURE_HELP");
            }
            else
            {
                _helpIndex = Global.Language.GetVariable("MAINT_INDEX");
                _helpTopic = Global.Language.GetVariable("MAINT_HELP");
                Global.ProductConfig.UItype = UITYPE.WinForm;
            }
        }

        /// <summary>
        /// Back is shown but disabled here; FinishPanel enables it again after a successful commit.
        /// </summary>
        public override void ActivatePanel()
        {
            ((Main)ParentForm).btnBack.Visible = true;
            ((Main)ParentForm).btnBack.enabled = false;
            ((Main)ParentForm).btnNext.Enabled = true;
            ((Main)ParentForm).btnNext.ButtonBorderMask = Resources.left;
            ((Main)ParentForm).btnNext.Text = Global.Language.GetVariable("BTN_NEXT");

            lblAntiVirus.Text = Global.GetString("WELCOME_ANTIVIRUS");

            // Base activation runs after the wizard buttons and antivirus text are set.
            base.ActivatePanel();

            // The backup warning appears only for an UPGRADE install where a SERVER or SERVER_SF
            // component is present; otherwise the warning panel is hidden.
            if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.UPGRADE && Global.AnyComponentPresent(new[] { "SERVER", "SERVER_SF" }))
            {
                ShowBackupWarning();
            }
            else
            {
                pnlDbWarning.Visible = false;
            }

            // An incompatible version disables Configure, Modify and Repair and forces Remove. The
            // warning label is moved to y 286 and made 15 pixels taller to fit the longer text.
            if (!Global.IsVersionAllowed())
            {
                rbConfigure.Enabled = false;
                rbModify.Enabled = false;
                rbRepair.Enabled = false;
                rbRemove.Checked = true;
                lblValidationSkipped.Top = 286;
                lblValidationSkipped.Height += 15;
                lblValidationSkipped.Visible = true;
                lblValidationSkipped.Text = string.Format(Global.GetString("INCOMPATIBLE_VERSION"), Global.ProductConfig.Version);
            }
            // For License the flag mirrors Upgrade105bNode, and for Enterprise it mirrors
            // Upgrade467Node; other license types leave it true. On an UPGRADE with the flag
            // false, a wrong-version message is shown, a cancel is logged and the main form
            // closes.
            bool bInstalled = true;

            SourceCodeLog.LogMsg("Maintenance", "Continue GUID match", SourceCodeLog.MSG_ID.SC_INFO, true);
            if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.License)))
            {
                if (!Global.ProductConfig.Upgrade105bNode)
                {
                    bInstalled = false;
                    SourceCodeLog.LogMsg("Maintenance", "Installed: false",
                                         SourceCodeLog.MSG_ID.SC_INFO, true);
                }
                else
                {
                    bInstalled = true;
                    SourceCodeLog.LogMsg("Maintenance", "Installed: true",
                                         SourceCodeLog.MSG_ID.SC_INFO, true);
                }

                if ((Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.UPGRADE) && !bInstalled)
                {
                    Global.MsgBox(ParentForm, Global.GetString("WELCOME_TITLE"),
                                  Global.GetString("SF_WRONG_VERSION"),
                                  MessageBoxButtons.OK);
                    SourceCodeLog.LogMsg("Program.cs", "", SourceCodeLog.MSG_ID.SC_CANCEL, true);
                    ((Main)ParentForm).Close();
                }
            }
            else if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.Enterprise)))
            {
                if (!Global.ProductConfig.Upgrade467Node)
                {
                    bInstalled = false;
                    SourceCodeLog.LogMsg("Maintenance", "Installed: false",
                                         SourceCodeLog.MSG_ID.SC_INFO, true);
                }
                else
                {
                    bInstalled = true;
                    SourceCodeLog.LogMsg("Maintenance", "Installed: true",
                                         SourceCodeLog.MSG_ID.SC_INFO, true);
                }

                if ((Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.UPGRADE) && !bInstalled)
                {
                    Global.MsgBox(ParentForm, Global.GetString("WELCOME_TITLE"),
                                  Global.GetString("BP_WRONG_VERSION"),
                                  MessageBoxButtons.OK);
                    SourceCodeLog.LogMsg("Program.cs", "", SourceCodeLog.MSG_ID.SC_CANCEL, true);
                    ((Main)ParentForm).Close();
                }
            }
            // License update is offered only when WEB_SF or RUNTIME_SF is present and the path is
            // not Upgrade. It is then placed directly under Remove.
            if ((!Global.ProductConfig.GetComponent("WEB_SF").ComponentPresent && !Global.ProductConfig.GetComponent("RUNTIME_SF").ComponentPresent) || (Global.ScenarioHandler.ExecutionPath == ExecutionPaths.Upgrade))
            {
                rbUpdateLic.Visible = false;
            }
            else
            { 
                rbUpdateLic.Visible = true;
                rbUpdateLic.Top = rbRemove.Bottom;
            }
        }

        /// <summary>
        /// Reads the newest 100 backup records, by start date, from the msdb backup history for the
        /// database named in HOSTSERVERDBNAME, and reports the latest finish date. Single quotes in
        /// the name are doubled so it stays inside the SQL string literal, and a null name becomes
        /// an empty string.
        /// </summary>
        private void ShowBackupWarning()
        {
            SC_Trace.WriteIndent("Start ShowBackupWarning");

            try
            {
                var info = DBQuery.RunQuery($"SELECT TOP 100 s.database_name, s.backup_finish_date, CASE s.[type] WHEN 'D' THEN 'Full' WHEN 'I' THEN 'Differential' WHEN 'L' THEN 'Transaction Log' END AS BackupType FROM msdb.dbo.backupset s INNER JOIN msdb.dbo.backupmediafamily m ON s.media_set_id = m.media_set_id WHERE s.database_name = '{(Config.GetVariable("[HOSTSERVERDBNAME]") ?? string.Empty).Replace("'", "''")}' ORDER BY backup_start_date DESC, backup_finish_date",
                                    Config.GetVariable("[HOSTSERVERCONNECTIONSTRING]"), true);

                // DateTime(0) marks that no backup was found; any parsed row with a later finish
                // date replaces it.
                var newestBackup = new DateTime(0);

                foreach (var row in info)
                {
                    // DateTime.Parse uses the current culture. A value it cannot parse throws into
                    // the catch below, leaving the label text unchanged.
                    var finishDate = DateTime.Parse(row["backup_finish_date"]);
                    SC_Trace.Write("Finish date: {0}", finishDate);
                    if (finishDate > newestBackup)
                    {
                        newestBackup = finishDate;
                    }
                }

                SC_Trace.Write("Newest back found: {0}", newestBackup);

                if (newestBackup == new DateTime(0))
                {
                    lblBackupWarning1.Text = "CALRELIO recommends backing up the database before upgrading. This database has never been backed up.";
                }
                else
                {
                    // The "g" format gives the short date and short time in the current culture.
                    lblBackupWarning1.Text = string.Format("CALRELIO recommends backing up the database before upgrading. The last time any CALRELIO database was backed up was on {0}.", newestBackup.ToString("g"));
                }
            }
            catch (Exception ex)
            {
                // Any connection, query or parse failure is only traced. The warning panel stays
                // visible with whatever text it already had.
                SC_Trace.Write("Unable to determine last database backup: {0}", ex.ToString());
            }
            
            SC_Trace.WriteUnindent("End ShowBackupWarning");
        }

        private void rdModify_CheckedChanged(object sender, EventArgs e)
        {
            // The handler acts only when the path differs from Modify, so repeated events for the
            // same path change nothing. It sets bModify, clears bRemove and bRepair, and picks the
            // info text by bIsModify.
            if (Global.ScenarioHandler.ExecutionPath != ExecutionPaths.Modify)
            {
                Global_Setup.bModify = true;
                Global_Setup.bRemove = false;
                Global_Setup.bRepair = false;
                Global.ScenarioHandler.ExecutionPath = ExecutionPaths.Modify;
                Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.MODIFY;
                _helpIndex = Global.Language.GetVariable("MAINT_MODIFY_INDEX");
                _helpTopic = Global.Language.GetVariable("MAINT_MODIFY_HELP");
                if (bIsModify)
                {
                    lblInfo.Text = Global.Language.GetVariable("MAINT_INFO_MODIFY");
                }
                else
                {
                    lblInfo.Text = Global.Language.GetVariable("MAINT_INFO_LOCALMODIFY");
                }
            }
        }

        private void rdRemove_CheckedChanged(object sender, EventArgs e)
        {
            // Switches to Remove. The quick-upgrade checkbox, when shown, is disabled while Remove
            // is checked.
            if (Global.ScenarioHandler.ExecutionPath != ExecutionPaths.Remove)
            {
                Global_Setup.bRemove = true;
                Global_Setup.bRepair = false;
                Global_Setup.bModify = false;
                Global.ScenarioHandler.ExecutionPath = ExecutionPaths.Remove;
                Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.REMOVE;
                _helpIndex = Global.Language.GetVariable("MAINT_REMOVE_INDEX");
                _helpTopic = Global.Language.GetVariable("MAINT_REMOVE_HELP");
                lblInfo.Text = string.Format(Global.Language.GetVariable("MAINT_INFO_REMOVE"), Global.ProductConfig.CurrentInstalledProduct);
                if (cbHidePanels.Visible)
                {
                    cbHidePanels.Enabled = !rbRemove.Checked;
                }
            }
        }

        private void rbRepair_CheckedChanged(object sender, EventArgs e)
        {
            // Switches to Repair and clears the Remove and Modify flags.
            if (Global.ScenarioHandler.ExecutionPath != ExecutionPaths.Repair)
            {
                Global_Setup.bRepair = true;
                Global_Setup.bRemove = false;
                Global_Setup.bModify = false;
                Global.ScenarioHandler.ExecutionPath = ExecutionPaths.Repair;
                Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.REPAIR;
                _helpIndex = Global.Language.GetVariable("MAINT_REPAIR_INDEX");
                _helpTopic = Global.Language.GetVariable("MAINT_REPAIR_HELP");
                lblInfo.Text = Global.Language.GetVariable("MAINT_INFO_REPAIR");
            }           
        }

        private void rbConfigure_CheckedChanged(object sender, EventArgs e)
        {
            // Configure clears all three Global_Setup flags; FinishPanel sets the reconfigure
            // flags instead.
            if (Global.ScenarioHandler.ExecutionPath != ExecutionPaths.Configure)
            {
                Global_Setup.bRepair = false;
                Global_Setup.bRemove = false;
                Global_Setup.bModify = false;
                Global.ScenarioHandler.ExecutionPath = ExecutionPaths.Configure;
                Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.RECONFIGURE;
                _helpIndex = Global.Language.GetVariable("MAINT_CONFIGURE_INDEX");
                _helpTopic = Global.Language.GetVariable("MAINT_CONFIGURE_HELP");
                lblInfo.Text = Global.Language.GetVariable("MAINT_INFO_CONFIGURE");
            }
        }

        private void rbUpdate_CheckedChanged(object sender, EventArgs e)
        {
            // Switches to Upgrade and sets bAlowUpdate. The quick-upgrade checkbox, when shown, is
            // enabled only while Update is checked.
            if (Global.ScenarioHandler.ExecutionPath != ExecutionPaths.Upgrade)
            {
                Global_Setup.bAlowUpdate = true;
                Global_Setup.bRepair = false;
                Global_Setup.bRemove = false;
                Global_Setup.bModify = false;
                Global.ScenarioHandler.ExecutionPath = ExecutionPaths.Upgrade;
                Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.UPGRADE;
                _helpIndex = Global.Language.GetVariable("MAINT_UPDATE_INDEX");
                _helpTopic = Global.Language.GetVariable("MAINT_UPDATE_HELP");
                lblInfo.Text = string.Format(Global.Language.GetVariable("MAINT_INFO_UPDATE"), Global.ProductConfig.CurrentInstalledProduct);

                if (cbHidePanels.Visible)
                {
                    cbHidePanels.Enabled = rbUpdate.Checked;
                }
            }
        }

        /// <summary>
        /// Returning true lets the wizard move on; false keeps this panel. All flags are cleared
        /// first and then reset from the radio buttons, so no choice from an earlier visit carries
        /// over.
        /// </summary>
        public override bool FinishPanel()
        {
            Global.bConfigurationOnly = false;
            Global_Setup.bAlowModify = false;
            Global_Setup.bRepair = false;
            Global_Setup.bAlowUpdate = false;
            Global_Setup.bRemove = false;
            Global.bReconfigure = false;
            bool bMutexExists = false;

            Global_Setup.bRemove = rbRemove.Checked;
            Global_Setup.bModify = rbModify.Checked;
            Global_Setup.bRepair = rbRepair.Checked;
            bool bChange = true;
            
            // Answering No switches to Configure, which runs its handler, and stays on the panel.
            // Yes is remembered in _shownWarning.
            if (rbRepair.Checked && !_shownWarning)
            {
                if (Global.MsgBox(ParentForm, "Warning", "Running Repair resets CALRELIO to default settings. Any changes to these settings will be lost. Do you want to continue?", MessageBoxButtons.YesNo, MsgBoxType.Warning) == DialogResult.No)
                {
                    rbConfigure.Checked = true;
                    return false;
                }

                _shownWarning = true;
            }

            string productGuid;
            // The product name searched for depends on the license type. Its installed version is
            // stored as PREVIOUS_INSTALLED_VERSION, and a fixed fallback version replaces an empty
            // result.
            string productName = "CALRELIO blackpearl Setup Manager";

            if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.License)))
                productName = "CALRELIO smartforms Setup Manager";

            productGuid = InstallChecker.GetGUIDfromNamePart(new[] { productName }, false);

            string getvalue = SourceCode.Install.Common.Classes.InstallChecker.GetInstallVersionByGUID(productGuid);
            Config.SetVariable("[PREVIOUS_INSTALLED_VERSION]", getvalue);
            if (Config.VariableEmpty("[PREVIOUS_INSTALLED_VERSION]"))
            {
                Config.SetVariable("[PREVIOUS_INSTALLED_VERSION]", "99.0.0.0");
            }

            Config.SetVariable("[UPDATE_HISTORY]", Config.GetVariable("[UPDATE_HISTORY]") + System.Environment.MachineName + ">" + getvalue + "|");

            // Modify, Repair, Upgrade and Remove first wait up to 1000 ms on
            // IsInstallerMutexRunning. A false result shows the installer-running message, logs a
            // cancel and keeps the panel. Configure and UpdateLicense skip this check.
            switch (Global.ScenarioHandler.ExecutionPath)
            {
                case (ExecutionPaths.Modify):
                    if (Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.MODIFY)
                    {
                        Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.MODIFY;
                    }
                    bMutexExists = Program.IsInstallerMutexRunning(1000);
                    if (!bMutexExists)
                    {
                        Global.MsgBox(ParentForm, Global.GetString("WELCOME_INSTALLER_RUN_HEADING"),
                                      Global.GetString("WELCOME_INSTALLER_RUNNING_MSG"),
                                      MessageBoxButtons.OK);
                        SourceCodeLog.LogMsg("Program.cs", "Another installation process has been detected. Wait for the installation process to finish.",
                                             SourceCodeLog.MSG_ID.SC_CANCEL, true);
                        return false;
                    }
                    SourceCodeLog.LogMsg(ToString(), "Modify Selected", SourceCodeLog.MSG_ID.SC_INFO);
                    Global_Setup.bAlowModify = true;
                    // Passing false selects every component that is not installed, so Modify
                    // starts by offering additions.
                    setSelectedInstalledItems(false);      
                    bChange = true;
                    Global.ProductConfig.UItype = UITYPE.ExeWinForm;
                    break;
                case (ExecutionPaths.Repair):
                    bMutexExists = Program.IsInstallerMutexRunning(1000);
                    // Repair selects exactly the installed components and loads the REPAIR
                    // dialogs. Those dialogs are loaded again after the switch.
                    setSelectedInstalledItems(true);
                    if (!bMutexExists)
                    {
                        Global.MsgBox(ParentForm, Global.GetString("WELCOME_INSTALLER_RUN_HEADING"),
                                      Global.GetString("WELCOME_INSTALLER_RUNNING_MSG"),
                                      MessageBoxButtons.OK);
                        SourceCodeLog.LogMsg("Program.cs",
                                             "Another installation process has been detected. Wait for the installation process to finish.",
                                             SourceCodeLog.MSG_ID.SC_CANCEL, true);
                        return false;
                    }
                    SourceCodeLog.LogMsg(ToString(), "Repair Selected", SourceCodeLog.MSG_ID.SC_INFO);
                    Global_Setup.bRepair = true;
                    setSelectedInstalledItems(true);
                    Global.ProductConfig.UItype = UITYPE.ExeWinForm;
                    Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.REPAIR;
                    Config.GetDialogs((int)Global.ProductConfig.InstallType, Global.ProductConfig.UItype);
                    break;
                case ExecutionPaths.Upgrade:
                    bMutexExists = Program.IsInstallerMutexRunning(1000);
                    if (!bMutexExists)
                    {
                        Global.MsgBox(ParentForm, Global.GetString("WELCOME_INSTALLER_RUN_HEADING"),
                                      Global.GetString("WELCOME_INSTALLER_RUNNING_MSG"),
                                      MessageBoxButtons.OK);
                        SourceCodeLog.LogMsg("Program.cs",
                                             "Another installation process has been detected. Wait for the installation process to finish.",
                                             SourceCodeLog.MSG_ID.SC_CANCEL, true);
                        return false;
                    }
                    // The quick-upgrade value is copied to SkipPanels and config only while the
                    // checkbox is visible; otherwise SkipPanels keeps its earlier value.
                    if (cbHidePanels.Visible)
                    {
                        Global.SkipPanels = cbHidePanels.Checked;
                        Config.SetVariable("[SKIP_PANELS]", Global.SkipPanels);
                    }
                    SC_Trace.Write("Panel skip checked: {0}", Global.SkipPanels);

                    SourceCodeLog.LogMsg(ToString(), "Upgrade Selected", SourceCodeLog.MSG_ID.SC_INFO);
                    Global_Setup.bAlowUpdate = true;
                    setSelectedInstalledItems(true);
                    Global.ProductConfig.UItype = UITYPE.ExeWinForm;
                    Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.UPGRADE;

                    // Reset variables so that the amended config data is picked up correctly
                    Config.GetVarsFromDb();
                    break;
                case ExecutionPaths.Remove:
                    bMutexExists = Program.IsInstallerMutexRunning(1000);
                    if (!bMutexExists)
                    {
                        Global.MsgBox(ParentForm, Global.GetString("WELCOME_INSTALLER_RUN_HEADING"),
                                      Global.GetString("WELCOME_INSTALLER_RUNNING_MSG"),
                                      MessageBoxButtons.OK);
                        SourceCodeLog.LogMsg("Program.cs",
                                             "Another installation process has been detected. Wait for the installation process to finish.",
                                             SourceCodeLog.MSG_ID.SC_CANCEL, true);
                        return false;
                    }

                    // Remove selects the installed components and asks for confirmation. No
                    // restores the cursor and UItype and stays on the panel.
                    setSelectedInstalledItems(true);
                    if (DialogResult.No ==
                        Global_Setup.MsgBox(ParentForm, Global.Language.GetVariable("PROGRESS_REMOVE_WARN"),
                                            Global.Language.GetVariable("PROGRESS_REMOVE_WARN_TITLE"),
                                            MessageBoxButtons.YesNo))
                    {
                        Cursor = Cursors.Default;
                        Global.ProductConfig.UItype = UITYPE.ExeWinForm;
                        return false;
                    }

                    SourceCodeLog.LogMsg(ToString(), "Remove Selected", SourceCodeLog.MSG_ID.SC_INFO);
                    Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.REMOVE;
                    Global_Setup.bRemove = true;
                    break;
                case ExecutionPaths.Configure:
                    // Configure is the only path that sets bConfigurationOnly and bReconfigure,
                    // and it uses the WinForm UI type instead of ExeWinForm.
                    Global.bConfigurationOnly = true;
                    Global.bReconfigure = true;
                    SourceCodeLog.LogMsg(ToString(), "Reconfigure Selected", SourceCodeLog.MSG_ID.SC_INFO);
                    setSelectedInstalledItems(true);
                    Global.ProductConfig.UItype = UITYPE.WinForm;
                    Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.RECONFIGURE;
                    break;
                case ExecutionPaths.UpdateLicense:
                    Global.bLicenseUpdate = true;
                    Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.LICENSEUPDATE;
                    SourceCodeLog.LogMsg(ToString(), "Update license selected", SourceCodeLog.MSG_ID.SC_INFO);
                    // Each row holds the selection flag at index 0 and the component name at index
                    // 1. Only installed WEB_SF or RUNTIME_SF components stay selected, and any
                    // exception while looking up a row deselects that row.
                    for (int i = 0; i < Global.aSelectedItems.Count; i++)
                    {
                        ArrayList row = (ArrayList) Global.aSelectedItems[i];
                        // index for the component name starts at the second element, index 1
                        try
                        {
                            string name = row[1].ToString();

                            var component = Global.ProductConfig.GetComponentFromName(name);
                            if ((component.ComponentType.Equals("WEB_SF") || component.ComponentType.Equals("RUNTIME_SF")) && component.ComponentInstalled)
                            {
                                component.ComponentSelected = true;
                                row[0] = true;
                            }
                            else
                            {
                                component.ComponentSelected = false;
                                row[0] = false;
                            }
                        }
                        catch
                        {
                            row[0] = false;
                        }
                        Global.aSelectedItems[i] = row;
                    }
                    break;
            }
            
            // Loads the dialog list for the final install type into Global.aDialogs, then rebuilds
            // the wizard panels that follow this one from it.
            Config.GetDialogs((int) Global.ProductConfig.InstallType, Global.ProductConfig.UItype);
            ((Main) ParentForm).ResetNextPanels(this, Global.aDialogs);

            if (bChange)
            {
                ((Main) ParentForm).btnNext.ButtonBorderMask = Resources.middle;
                Cursor = Cursors.Default;
                // An empty USRMGRTYPE falls back to ActiveDirectory. A non-empty value that is not
                // a UserManagerType name makes Enum.Parse throw ArgumentException, which is not
                // caught here.
                string userManagerType = Config.GetVariable("[USRMGRTYPE]");
                if (!string.IsNullOrEmpty(userManagerType))
                {
                    Global.UType =
                        (UserManagerType)
                        Enum.Parse(typeof (UserManagerType), userManagerType);
                }
                else
                {
                    Global.UType = UserManagerType.ActiveDirectory;
                }

                if (Global_Setup.bLog)
                {
                    if (!SourceCodeLog.IsLoggingOn())
                    {
                        // Logs go to a Log folder under sPath/sConfigFolder when that folder
                        // exists, otherwise under SetupDir. The file is named after the product
                        // followed by " Install.Log", and cached messages are then written out.
                        if (Directory.Exists(Path.Combine(Global_Setup.sPath, Global_Setup.sConfigFolder)))
                        {
                            SourceCodeLog.StartLogging(
                                Path.Combine(Path.Combine(Global_Setup.sPath, Global_Setup.sConfigFolder), "Log"),
                                Global.ProductConfig.Name + " Install.Log");
                        }
                        else
                        {
                            SourceCodeLog.StartLogging(Path.Combine(Global.ProductConfig.SetupDir, "Log"),
                                                       Global.ProductConfig.Name + " Install.Log");
                        }
                    }
                    SourceCodeLog.GetLogFileName();
                    SourceCodeLog.DumpCachedLog();
                }
                Cursor = Cursors.Default;
                ((Main) ParentForm)._ignoreNext = false;
                ((Main) ParentForm).btnBack.enabled = true;
                return true;
            }
            return false;
        }   
        
        /// <summary>
        /// Does nothing when a Components switch was passed on the command line, so that list stays
        /// as given. With bSame, selected equals installed; otherwise it is inverted, e.g.
        /// installed A and missing B → only B selected.
        /// </summary>
        void setSelectedInstalledItems(bool bSame)
        {
            if (Global.ScenarioHandler.AppArgs != null && Global.ScenarioHandler.AppArgs.Switches.ContainsKey(AdditionalSwitch.Components)) return;

            foreach (SC_Component c in Global.ProductConfig.Components)
            {
                if (bSame)
                {
                    c.ComponentSelected = (c.ComponentInstalled);
                }
                else
                {
                    c.ComponentSelected = !(c.ComponentInstalled);
                }
            }
        }

        private void rbUpdateLic_CheckedChanged(object sender, EventArgs e)
        {
            // The path is set unconditionally. The LICENSEUPDATE install type and component
            // selection are applied later in FinishPanel.
            Global.ScenarioHandler.ExecutionPath = ExecutionPaths.UpdateLicense;
            lblInfo.Text = Global.GetString("UPDATE_LICENSE_INFO");
        }

        private void knowledgeCenterLink1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Both knowledge-center link labels use this handler to open a fixed help search
            // address with the system's default handler.
            var startInfo = new System.Diagnostics.ProcessStartInfo("http://help.vendor.example/search?q=backup%20database");
            System.Diagnostics.Process.Start(startInfo);
        }

        private void label1_Click(object sender, EventArgs e)
        {

        }

        private void panel1_Paint(object sender, PaintEventArgs e)
        {

        }

        private void lblConsolidatedLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the consolidation help article with the system's default handler.
            var startInfo = new System.Diagnostics.ProcessStartInfo("http://help.vendor.example/KB001628");
            System.Diagnostics.Process.Start(startInfo);
        }

        protected override void Dispose(bool disposing)
        {
            // components stays null unless something assigns it, so only the base disposal runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Creates and lays out the controls. Update and Configure share the same location and are
        /// never both visible after the constructor and LocalizePanel run, and Modify starts
        /// checked.
        /// </summary>
        private void InitializeComponent()
        {
            this.rbRepair = new System.Windows.Forms.RadioButton();
            this.rbRemove = new System.Windows.Forms.RadioButton();
            this.rbModify = new System.Windows.Forms.RadioButton();
            this.rbUpdate = new System.Windows.Forms.RadioButton();
            this.rbConfigure = new System.Windows.Forms.RadioButton();
            this.cbHidePanels = new System.Windows.Forms.CheckBox();
            this.rbUpdateLic = new System.Windows.Forms.RadioButton();
            this.lblValidationSkipped = new System.Windows.Forms.Label();
            this.lblAntiVirus = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pnlDbWarning = new System.Windows.Forms.Panel();
            this.lblBackupWarning2 = new System.Windows.Forms.Label();
            this.knowledgeCenterLink2 = new System.Windows.Forms.LinkLabel();
            this.knowledgeCenterLink1 = new System.Windows.Forms.LinkLabel();
            this.lblBackupWarning1 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblConsolidatedLink = new System.Windows.Forms.LinkLabel();
            this.lblConsolidatedBody = new System.Windows.Forms.Label();
            this.lblConsolidatedHeader = new System.Windows.Forms.Label();
            this.imgConsolidated = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.pnlDbWarning.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgConsolidated)).BeginInit();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Location = new System.Drawing.Point(20, 23);
            this.lblHeading.Size = new System.Drawing.Size(284, 25);
            this.lblHeading.Text = "CALRELIO blackpearl Maintenance";
            // 
            // rbRepair
            // 
            this.rbRepair.AutoSize = true;
            this.rbRepair.BackColor = System.Drawing.Color.Transparent;
            this.rbRepair.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbRepair.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbRepair.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.rbRepair.Location = new System.Drawing.Point(25, 97);
            this.rbRepair.Name = "rbRepair";
            this.rbRepair.Size = new System.Drawing.Size(74, 22);
            this.rbRepair.TabIndex = 5;
            this.rbRepair.Text = "Repair";
            this.rbRepair.UseVisualStyleBackColor = false;
            this.rbRepair.CheckedChanged += new System.EventHandler(this.rbRepair_CheckedChanged);
            // 
            // rbRemove
            // 
            this.rbRemove.AutoSize = true;
            this.rbRemove.BackColor = System.Drawing.Color.Transparent;
            this.rbRemove.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbRemove.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbRemove.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.rbRemove.Location = new System.Drawing.Point(25, 118);
            this.rbRemove.Name = "rbRemove";
            this.rbRemove.Size = new System.Drawing.Size(90, 22);
            this.rbRemove.TabIndex = 3;
            this.rbRemove.Text = "Remove";
            this.rbRemove.UseVisualStyleBackColor = false;
            this.rbRemove.CheckedChanged += new System.EventHandler(this.rdRemove_CheckedChanged);
            // 
            // rbModify
            // 
            this.rbModify.AutoSize = true;
            this.rbModify.BackColor = System.Drawing.Color.Transparent;
            this.rbModify.Checked = true;
            this.rbModify.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbModify.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbModify.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.rbModify.Location = new System.Drawing.Point(25, 76);
            this.rbModify.Name = "rbModify";
            this.rbModify.Size = new System.Drawing.Size(77, 22);
            this.rbModify.TabIndex = 4;
            this.rbModify.TabStop = true;
            this.rbModify.Text = "Modify";
            this.rbModify.UseVisualStyleBackColor = false;
            this.rbModify.CheckedChanged += new System.EventHandler(this.rdModify_CheckedChanged);
            // 
            // rbUpdate
            // 
            this.rbUpdate.AutoSize = true;
            this.rbUpdate.BackColor = System.Drawing.Color.Transparent;
            this.rbUpdate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbUpdate.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbUpdate.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.rbUpdate.Location = new System.Drawing.Point(25, 55);
            this.rbUpdate.Name = "rbUpdate";
            this.rbUpdate.Size = new System.Drawing.Size(81, 22);
            this.rbUpdate.TabIndex = 1;
            this.rbUpdate.Text = "Update";
            this.rbUpdate.UseVisualStyleBackColor = false;
            this.rbUpdate.Visible = false;
            this.rbUpdate.CheckedChanged += new System.EventHandler(this.rbUpdate_CheckedChanged);
            // 
            // rbConfigure
            // 
            this.rbConfigure.AutoSize = true;
            this.rbConfigure.BackColor = System.Drawing.Color.Transparent;
            this.rbConfigure.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbConfigure.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbConfigure.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.rbConfigure.Location = new System.Drawing.Point(25, 55);
            this.rbConfigure.Name = "rbConfigure";
            this.rbConfigure.Size = new System.Drawing.Size(99, 22);
            this.rbConfigure.TabIndex = 2;
            this.rbConfigure.Text = "Configure";
            this.rbConfigure.UseVisualStyleBackColor = false;
            this.rbConfigure.CheckedChanged += new System.EventHandler(this.rbConfigure_CheckedChanged);
            // 
            // cbHidePanels
            // 
            this.cbHidePanels.AutoSize = true;
            this.cbHidePanels.BackColor = System.Drawing.Color.Transparent;
            this.cbHidePanels.Checked = true;
            this.cbHidePanels.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbHidePanels.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbHidePanels.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbHidePanels.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.cbHidePanels.Location = new System.Drawing.Point(138, 60);
            this.cbHidePanels.Name = "cbHidePanels";
            this.cbHidePanels.Size = new System.Drawing.Size(134, 22);
            this.cbHidePanels.TabIndex = 91;
            this.cbHidePanels.Text = "Quick Upgrade";
            this.cbHidePanels.UseVisualStyleBackColor = false;
            this.cbHidePanels.Visible = false;
            // 
            // rbUpdateLic
            // 
            this.rbUpdateLic.AutoSize = true;
            this.rbUpdateLic.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbUpdateLic.Font = new System.Drawing.Font("Verdana", 9F);
            this.rbUpdateLic.Location = new System.Drawing.Point(25, 138);
            this.rbUpdateLic.Name = "rbUpdateLic";
            this.rbUpdateLic.Size = new System.Drawing.Size(140, 22);
            this.rbUpdateLic.TabIndex = 96;
            this.rbUpdateLic.TabStop = true;
            this.rbUpdateLic.Text = "Update License";
            this.rbUpdateLic.UseVisualStyleBackColor = true;
            this.rbUpdateLic.CheckedChanged += new System.EventHandler(this.rbUpdateLic_CheckedChanged);
            // 
            // lblValidationSkipped
            // 
            this.lblValidationSkipped.BackColor = System.Drawing.Color.Transparent;
            this.lblValidationSkipped.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblValidationSkipped.ForeColor = System.Drawing.Color.Red;
            this.lblValidationSkipped.Location = new System.Drawing.Point(23, 131);
            this.lblValidationSkipped.Name = "lblValidationSkipped";
            this.lblValidationSkipped.Size = new System.Drawing.Size(494, 20);
            this.lblValidationSkipped.TabIndex = 15;
            this.lblValidationSkipped.Text = "Warning";
            this.lblValidationSkipped.Visible = false;
            // 
            // lblAntiVirus
            // 
            this.lblAntiVirus.AutoSize = true;
            this.lblAntiVirus.BackColor = System.Drawing.Color.Transparent;
            this.lblAntiVirus.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lblAntiVirus.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.lblAntiVirus.Location = new System.Drawing.Point(49, 154);
            this.lblAntiVirus.MaximumSize = new System.Drawing.Size(450, 0);
            this.lblAntiVirus.MinimumSize = new System.Drawing.Size(450, 0);
            this.lblAntiVirus.Name = "lblAntiVirus";
            this.lblAntiVirus.Size = new System.Drawing.Size(450, 34);
            this.lblAntiVirus.TabIndex = 93;
            this.lblAntiVirus.Text = "It is strongly recommended to disable antivirus software during installation";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Resources.Info16;
            this.pictureBox1.Location = new System.Drawing.Point(27, 154);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 94;
            this.pictureBox1.TabStop = false;
            // 
            // pnlDbWarning
            // 
            this.pnlDbWarning.BackColor = System.Drawing.Color.Transparent;
            this.pnlDbWarning.Controls.Add(this.lblBackupWarning2);
            this.pnlDbWarning.Controls.Add(this.knowledgeCenterLink2);
            this.pnlDbWarning.Controls.Add(this.knowledgeCenterLink1);
            this.pnlDbWarning.Controls.Add(this.lblBackupWarning1);
            this.pnlDbWarning.Location = new System.Drawing.Point(25, 22);
            this.pnlDbWarning.Name = "pnlDbWarning";
            this.pnlDbWarning.Size = new System.Drawing.Size(512, 77);
            this.pnlDbWarning.TabIndex = 97;
            // 
            // lblBackupWarning2
            // 
            this.lblBackupWarning2.BackColor = System.Drawing.Color.Transparent;
            this.lblBackupWarning2.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblBackupWarning2.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.lblBackupWarning2.Location = new System.Drawing.Point(-1, 40);
            this.lblBackupWarning2.Name = "lblBackupWarning2";
            this.lblBackupWarning2.Size = new System.Drawing.Size(418, 14);
            this.lblBackupWarning2.TabIndex = 99;
            this.lblBackupWarning2.Text = "For more information about backing up your database search the";
            // 
            // knowledgeCenterLink2
            // 
            this.knowledgeCenterLink2.AutoSize = true;
            this.knowledgeCenterLink2.Font = new System.Drawing.Font("Verdana", 9F);
            this.knowledgeCenterLink2.LinkColor = System.Drawing.Color.FromArgb(5, 99, 193);
            this.knowledgeCenterLink2.Location = new System.Drawing.Point(-1, 54);
            this.knowledgeCenterLink2.Name = "knowledgeCenterLink2";
            this.knowledgeCenterLink2.Size = new System.Drawing.Size(61, 18);
            this.knowledgeCenterLink2.TabIndex = 97;
            this.knowledgeCenterLink2.TabStop = true;
            this.knowledgeCenterLink2.Text = "Center.";
            this.knowledgeCenterLink2.VisitedLinkColor = System.Drawing.Color.FromArgb(5, 99, 193);
            this.knowledgeCenterLink2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.knowledgeCenterLink1_LinkClicked);
            // 
            // knowledgeCenterLink1
            // 
            this.knowledgeCenterLink1.AutoSize = true;
            this.knowledgeCenterLink1.Font = new System.Drawing.Font("Verdana", 9F);
            this.knowledgeCenterLink1.LinkColor = System.Drawing.Color.FromArgb(5, 99, 193);
            this.knowledgeCenterLink1.Location = new System.Drawing.Point(414, 40);
            this.knowledgeCenterLink1.Name = "knowledgeCenterLink1";
            this.knowledgeCenterLink1.Size = new System.Drawing.Size(114, 18);
            this.knowledgeCenterLink1.TabIndex = 96;
            this.knowledgeCenterLink1.TabStop = true;
            this.knowledgeCenterLink1.Text = "CALRELIO Knowledge";
            this.knowledgeCenterLink1.VisitedLinkColor = System.Drawing.Color.FromArgb(5, 99, 193);
            this.knowledgeCenterLink1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.knowledgeCenterLink1_LinkClicked);
            // 
            // lblBackupWarning1
            // 
            this.lblBackupWarning1.BackColor = System.Drawing.Color.Transparent;
            this.lblBackupWarning1.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblBackupWarning1.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.lblBackupWarning1.Location = new System.Drawing.Point(-1, -2);
            this.lblBackupWarning1.Name = "lblBackupWarning1";
            this.lblBackupWarning1.Size = new System.Drawing.Size(510, 42);
            this.lblBackupWarning1.TabIndex = 95;
            this.lblBackupWarning1.Text = "CALRELIO recommends backing up the database before upgrading. The last time any CALRELIO database was backed up was on {DATE/TIME}";
            // 
            // panel1
            // 
            this.panel1.BackgroundImage = Resources.WelcomeScreenGraphic;
            this.panel1.Controls.Add(this.lblConsolidatedLink);
            this.panel1.Controls.Add(this.lblConsolidatedBody);
            this.panel1.Controls.Add(this.pnlDbWarning);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.lblAntiVirus);
            this.panel1.Controls.Add(this.lblValidationSkipped);
            this.panel1.Location = new System.Drawing.Point(0, 166);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(555, 205);
            this.panel1.TabIndex = 95;
            this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
            // 
            // lblConsolidatedLink
            // 
            this.lblConsolidatedLink.AutoSize = true;
            this.lblConsolidatedLink.Font = new System.Drawing.Font("Verdana", 9F);
            this.lblConsolidatedLink.LinkColor = System.Drawing.Color.FromArgb(5, 99, 193);
            this.lblConsolidatedLink.Location = new System.Drawing.Point(363, 29);
            this.lblConsolidatedLink.Name = "lblConsolidatedLink";
            this.lblConsolidatedLink.Size = new System.Drawing.Size(0, 18);
            this.lblConsolidatedLink.TabIndex = 100;
            this.lblConsolidatedLink.VisitedLinkColor = System.Drawing.Color.FromArgb(5, 99, 193);
            this.lblConsolidatedLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblConsolidatedLink_LinkClicked);
            // 
            // lblConsolidatedBody
            // 
            this.lblConsolidatedBody.AutoSize = true;
            this.lblConsolidatedBody.BackColor = System.Drawing.Color.Transparent;
            this.lblConsolidatedBody.Font = new System.Drawing.Font("Verdana", 9F);
            this.lblConsolidatedBody.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.lblConsolidatedBody.Location = new System.Drawing.Point(23, 1);
            this.lblConsolidatedBody.MaximumSize = new System.Drawing.Size(500, 0);
            this.lblConsolidatedBody.MinimumSize = new System.Drawing.Size(500, 0);
            this.lblConsolidatedBody.Name = "lblConsolidatedBody";
            this.lblConsolidatedBody.Size = new System.Drawing.Size(500, 18);
            this.lblConsolidatedBody.TabIndex = 99;
            this.lblConsolidatedBody.Click += new System.EventHandler(this.label1_Click);
            // 
            // lblConsolidatedHeader
            // 
            this.lblConsolidatedHeader.AutoSize = true;
            this.lblConsolidatedHeader.BackColor = System.Drawing.Color.Transparent;
            this.lblConsolidatedHeader.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold);
            this.lblConsolidatedHeader.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.lblConsolidatedHeader.Location = new System.Drawing.Point(44, 140);
            this.lblConsolidatedHeader.MaximumSize = new System.Drawing.Size(450, 0);
            this.lblConsolidatedHeader.MinimumSize = new System.Drawing.Size(450, 0);
            this.lblConsolidatedHeader.Name = "lblConsolidatedHeader";
            this.lblConsolidatedHeader.Size = new System.Drawing.Size(450, 18);
            this.lblConsolidatedHeader.TabIndex = 100;
            // 
            // imgConsolidated
            // 
            this.imgConsolidated.InitialImage = Resources.Warning16;
            this.imgConsolidated.Location = new System.Drawing.Point(26, 137);
            this.imgConsolidated.Name = "imgConsolidated";
            this.imgConsolidated.Size = new System.Drawing.Size(17, 23);
            this.imgConsolidated.TabIndex = 98;
            this.imgConsolidated.TabStop = false;
            // 
            // MaintenancePanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(249, 250, 248);
            this.Controls.Add(this.lblConsolidatedHeader);
            this.Controls.Add(this.rbUpdateLic);
            this.Controls.Add(this.cbHidePanels);
            this.Controls.Add(this.imgConsolidated);
            this.Controls.Add(this.rbRepair);
            this.Controls.Add(this.rbConfigure);
            this.Controls.Add(this.rbUpdate);
            this.Controls.Add(this.rbRemove);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.rbModify);
            this.MaximumSize = new System.Drawing.Size(554, 376);
            this.MinimumSize = new System.Drawing.Size(554, 376);
            this.Name = "MaintenancePanel";
            this.Size = new System.Drawing.Size(554, 376);
            this.Controls.SetChildIndex(this.lblInfo, 0);
            this.Controls.SetChildIndex(this.rbModify, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.rbRemove, 0);
            this.Controls.SetChildIndex(this.rbUpdate, 0);
            this.Controls.SetChildIndex(this.rbConfigure, 0);
            this.Controls.SetChildIndex(this.rbRepair, 0);
            this.Controls.SetChildIndex(this.imgConsolidated, 0);
            this.Controls.SetChildIndex(this.cbHidePanels, 0);
            this.Controls.SetChildIndex(this.rbUpdateLic, 0);
            this.Controls.SetChildIndex(this.lblConsolidatedHeader, 0);
            this.Controls.SetChildIndex(this.lblHeading, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.pnlDbWarning.ResumeLayout(false);
            this.pnlDbWarning.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgConsolidated)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Never assigned in this class; Dispose checks it for null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.RadioButton rbRepair;
        private System.Windows.Forms.RadioButton rbRemove;
        private System.Windows.Forms.RadioButton rbModify;
        private System.Windows.Forms.RadioButton rbUpdate;
        private System.Windows.Forms.RadioButton rbConfigure;
        /// <summary>
        /// Quick-upgrade checkbox. It starts checked and hidden, and its value becomes
        /// Global.SkipPanels only for an upgrade.
        /// </summary>
        private System.Windows.Forms.CheckBox cbHidePanels;
        private System.Windows.Forms.RadioButton rbUpdateLic;
        private System.Windows.Forms.Label lblValidationSkipped;
        public System.Windows.Forms.Label lblAntiVirus;
        private System.Windows.Forms.PictureBox pictureBox1;
        /// <summary>
        /// Holds the backup warning labels and knowledge-center links. It is hidden unless
        /// ActivatePanel calls ShowBackupWarning.
        /// </summary>
        private System.Windows.Forms.Panel pnlDbWarning;
        private System.Windows.Forms.Label lblBackupWarning2;
        private System.Windows.Forms.LinkLabel knowledgeCenterLink2;
        private System.Windows.Forms.LinkLabel knowledgeCenterLink1;
        private System.Windows.Forms.Label lblBackupWarning1;
        /// <summary>
        /// Background panel holding the warning, antivirus and validation messages. The constructor
        /// may move it for the Legacy consolidation notice.
        /// </summary>
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox imgConsolidated;
        public System.Windows.Forms.Label lblConsolidatedHeader;
        public System.Windows.Forms.Label lblConsolidatedBody;
        private System.Windows.Forms.LinkLabel lblConsolidatedLink;
    }
}
