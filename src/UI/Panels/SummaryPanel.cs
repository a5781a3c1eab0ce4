/*
 * Builds a read-only, two-column summary of what setup is about to do and the settings the user
 * chose, shown just before the user commits. Each time the panel loads or activates, the grid is
 * cleared and PopulateListView refills it. It first walks the product components, then the
 * Global.aSummary entries, adding every row through AddLine, which also overlays Label controls
 * and logs the pair. When the user continues, FinishPanel either writes the silent configuration
 * file and exits, or flags changed variables, writes the database connection string and optionally
 * saves the silent file. Print and copy read the grid's labels and clipboard content. Most state
 * is shared through Global and Config, and populating the list also changes component selection
 * and licence variables there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.IO;

using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;
using SourceCode.SetupManager.Files;
using SourceCode.SetupManager.Panels;



namespace SourceCode.SetupManager.UI.Panels
{
	/// <summary>
	/// Summary panel with detail of installation
	/// </summary>
    public class SummaryPanel : SourceCode.SetupManager.Panels.ContentBasePanel
	{
        /// <summary>
        /// Bold 9-point font for section heading rows; it is created in LocalizePanel, so it has no
        /// value before that runs.
        /// </summary>
        private Font fnt;
        /// <summary>
        /// Regular 8.25-point font used for the indented item rows under each heading.
        /// </summary>
        private Font itemfnt;
        /// <summary>
        /// Bold item font, used only for the database-name rows of the SQL server section.
        /// </summary>
        private Font itemfntbld;
        /// <summary>
        /// Guards the SQL server section in PopulateListView: while it is false, the heading and
        /// database rows are added; when it is true they are skipped.
        /// </summary>
        private bool bdbsShown = false;
        /// <summary>
        /// Designer component container; Dispose releases it only when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Grid holding the summary rows. Each row stores its name and value as cell values and
        /// also carries embedded Label controls that show the same text.
        /// </summary>
        public DetailList lstInfo;
        /// <summary>
        /// Dark backing panel, one pixel larger than the grid on every side (25,58 at 498x242
        /// against 26,59 at 496x240), so it shows as a border around the grid.
        /// </summary>
        private Panel panel1;

        /// <summary>
        /// True when the component with id WEB_SF is selected or already installed; the
        /// demo-licence section combines it with RuntimeSelected to choose which licence variables
        /// to show.
        /// </summary>
        bool DesignerSelected
        {
            get
            {
                return Global.ProductConfig.GetComponent("WEB_SF").ComponentSelected || Global.ProductConfig.GetComponent("WEB_SF").ComponentInstalled;
            }
        }

        /// <summary>
        /// True when the component with id RUNTIME_SF is selected or already installed; paired with
        /// DesignerSelected in the demo-licence section.
        /// </summary>
        bool RuntimeSelected
        {
            get
            {
                return Global.ProductConfig.GetComponent("RUNTIME_SF").ComponentSelected || Global.ProductConfig.GetComponent("RUNTIME_SF").ComponentInstalled;
            }
        }

        /// <summary>
        /// Creates the designer controls, then adds the two grid columns once. No rows exist until
        /// the Load handler or ActivatePanel fills the grid.
        /// </summary>
        public SummaryPanel()
		{
			InitializeComponent();
            PrepareListView();
		}

        /// <summary>
        /// Thin wrapper used by the Load handler. PopulateListView only appends, so the caller
        /// clears the rows first.
        /// </summary>
        private void BuildListView()
        {
            PopulateListView();
        }

        /// <summary>
        /// Adds a 250-wide name column and a 250-wide last value column. Columns.AddRange appends,
        /// so this must run only once, which is why it is called from the constructor.
        /// </summary>
        private void PrepareListView()
        {
            lstInfo.Font = fnt;
            DataGridViewColumn col0 = DetailList.CreateColumn(Global.GetString("INFO_NAME"), DetailList.DataGridViewColumnTypes.Text, 250, false, false, false);
            DataGridViewColumn col1 = DetailList.CreateLastColumn(Global.GetString("INFO_VALUE"), DetailList.DataGridViewColumnTypes.Text, 250);
            lstInfo.Columns.AddRange(new DataGridViewColumn[] { col0, col1 });
        }

        /// <summary>
        /// Appends summary rows and never clears the grid. The first phase lists components and
        /// runs only for Install and PatchInstaller UI types. The second phase walks
        /// Global.aSummary and writes one section per matching heading. It has side effects: it
        /// sets ComponentSelected on components and, for demo licences, blanks licence variables in
        /// Config.
        /// </summary>
        private void PopulateListView()
        {
            // Reference number passed to AddLine as iRef for the name column. It stays 0 through
            // the component section and is incremented before each aSummary entry, so the first
            // entry uses 1, the second 2, and so on.
            int iLine = 0;

            //At this point, the R1 product is selected based on the selections.  Need to include
            //applicable updates in the summary, even though they weren't user selected.
            foreach (SC_Component scComp in Global.ProductConfig.Components)
            {
                // Only components that are neither installed nor selected are examined. Those
                // whose SetupType includes WEB (per UIDecisionMaker.AinB) are marked selected in
                // the shared product config. The selection persists after this panel, and repeated
                // calls change nothing further because already-selected components are skipped.
                if (!scComp.ComponentInstalled && !scComp.ComponentSelected)
                {
                    if (UIDecisionMaker.AinB(SetupTypes.WEB, scComp.SetupType))
                    {
                        scComp.ComponentSelected = true;
                    }
                }
            }

            // The component section with its heading appears only for Install and PatchInstaller
            // UI types; any other UI type shows only the aSummary sections below.
            if (Global.ProductConfig.UItype == UITYPE.Install || Global.ProductConfig.UItype == UITYPE.PatchInstaller)
            {
                // Heading rows start with one space and item rows with four, which gives the
                // visual nesting in the grid.
                AddLine(" " + Global.GetString("CONFIG_SUMMARY_HEADING"), string.Empty, iLine, fnt);

                // For each obsolete product still installed (looked up by GUID), a remove row is
                // added and the components listed in ReplacedBy are selected. This must run before
                // the component loop below, because only then do those replacement components
                // qualify to be listed.
                foreach (ProductConfig.ObsoleteComponent oComp in Global.ProductConfig.ObsoleteComponents)
                {
                    if (InstallChecker.IsProductInstalledByGUID(oComp.Guid))
                    {
                        string sFeatureName = InstallChecker.GetNamefromGUID(oComp.Guid);
                        // The obsolete product's display name comes from the installer lookup by
                        // GUID, and the row uses reference 0 instead of iLine.
                        AddLine("    " + sFeatureName, Global.GetString("CONFIG_REMOVE"), 0, itemfnt);

                        //Add in Supported features automatically here.
                        foreach (string sCompid in oComp.ReplacedBy)
                        {
                            SC_Component newFeature = Global.ProductConfig.GetComponent(sCompid);
                            newFeature.ComponentSelected = true;
                        }
                    }
                }

                foreach (SC_Component component in Global.ProductConfig.Components)
                {
                    // In silent-install generate-XML mode, only selected components are listed,
                    // each with the generate-XML label, and none of the status logic below runs.
                    if (Global.bSilentInstall && Global.ScenarioHandler.AppArgs.Command == CommandSwitch.GenerateSilentXML)     // generatexml add components
                    {
                        if (component.ComponentSelected)
                        {
                            AddLine("    " + component.Name, Global.GetString("CONFIG_GENERATEXML"), iLine, itemfnt);
                        }
                    }
                    else
                    {
                        // for install add the components
                        string sInfo = string.Empty;

                        // If they chose Modify and then chose to Repair/Change components, then we must automatically select all the CORE components!
                        if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Modify && component.ComponentType.Equals("CORE"))
                        {
                            // In Modify installs, every CORE component is forced selected so it
                            // passes the listing check below. Its label starts as the repair text,
                            // but later assignments in this block can replace it.
                            component.ComponentSelected = true;
                            sInfo = Global.GetString("CONFIG_REPAIR");
                        }

                        //Always add selected items and installed components
                        if (component.ComponentSelected || (!component.ComponentSelected && component.ComponentInstalled && Global.bPatchInstaller))
                        {

                            // Installed components under the patch installer UI are labelled as
                            // configure unless a later rule overrides the label.
                            if (component.ComponentInstalled && Global.ProductConfig.UItype == UITYPE.PatchInstaller)
                            {
                                sInfo = Global.GetString("CONFIG_CONFIGURE");
                            }

                            // Because && binds tighter than ||, this reads as (installed AND
                            // Install UI AND ReinstallRemove) OR (WEB in SetupType AND at least
                            // one update). Either way the label is update when CanInstall is true
                            // and remove otherwise. For example, a WEB component with two updates
                            // and CanInstall false gets the remove label.
                            if (component.ComponentInstalled && Global.ProductConfig.UItype == UITYPE.Install && Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.ReinstallRemove ||
                                (UIDecisionMaker.AinB(SetupTypes.WEB, component.SetupType) && component.Updates.Count > 0))
                            {
                                sInfo = Global.GetString(component.CanInstall ? "COMPONENTS_UPDATE" : "CONFIG_REMOVE");
                            }
                            else if (component.ComponentInstalled && Global.ProductConfig.UItype == UITYPE.Install &&
                                      Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.Repair &&
                                      Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.ReinstallRemove &&
                                      Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.Upgrade)
                            {
                                // This branch covers installed components in the Install UI whose
                                // install type is not Repair, ReinstallRemove or Upgrade. With the
                                // patch installer and CanInstall the label is update; otherwise a
                                // non-CORE component gets remove, and a CORE component keeps
                                // whatever label it already had, such as repair from Modify.
                                if (Global.bPatchInstaller && component.CanInstall)
                                {
                                    sInfo = Global.GetString("COMPONENTS_UPDATE");
                                }
                                else if (!component.ComponentType.Equals("CORE"))
                                {
                                    sInfo = Global.GetString("CONFIG_REMOVE");
                                }
                            }

                            // Later assignments win. An installed component in an Install-UI
                            // Upgrade gets the upgrade label even if an earlier rule set another
                            // one.
                            if (component.ComponentInstalled && Global.ProductConfig.UItype == UITYPE.Install && Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Upgrade)
                            {
                                sInfo = Global.GetString("CONFIG_UPGRADE");
                            }

                            // Repair overrides everything above it for installed components. It
                            // applies both when the install type is Repair and when
                            // Global_Setup.bRepair is set.
                            if (component.ComponentInstalled && Global.ProductConfig.UItype == UITYPE.Install && (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Repair || Global_Setup.bRepair))
                            {
                                sInfo = Global.GetString("CONFIG_REPAIR");
                            }

                            // This rule applies only to components that are not installed, so it
                            // never competes with the upgrade and repair rules. It can, however,
                            // replace an update or remove label set by the WEB-with-updates case
                            // above.
                            if (!component.ComponentInstalled && Global.ProductConfig.UItype == UITYPE.Install)
                            {
                                sInfo = Global.GetString("CONFIG_INSTALL");
                                // A component whose name contains this fixed text is labelled
                                // remove instead of install when SC_Product.studioRegistry12
                                // returns false.
                                if (component.Name.Contains("CALRELIO for Visual Studio 2012") && !SC_Product.studioRegistry12())
                                {
                                    sInfo = Global.GetString("CONFIG_REMOVE");
                                }
                            }

                            //If update
                            if ((Global.ProductConfig.UItype == UITYPE.Install && component.ComponentSelected) ||
                                (Global.ProductConfig.UItype == UITYPE.PatchInstaller && component.Assemblies.Count > 0 && component.ComponentSelected) ||
                                (Global.ProductConfig.UItype == UITYPE.Install && !component.ComponentSelected && !component.CanInstall))
                            {
                                // The outer test lets a row through when the component is selected
                                // in the Install UI, when it is selected and has assemblies under
                                // the patch installer UI, or when it is unselected and cannot
                                // install in the Install UI. Even then, a row labelled install is
                                // added only if the component's Msi file exists, so new components
                                // without an installer file are left out. Labels are compared as
                                // localized text.
                                if (sInfo != Global.GetString("CONFIG_INSTALL") || (File.Exists(component.Msi) && sInfo == Global.GetString("CONFIG_INSTALL")))
                                {
                                    // The component name goes in the name column and the computed
                                    // label in the value column; the label can be empty when no
                                    // rule matched.
                                    AddLine("    " + component.Name, sInfo, iLine, itemfnt);
                                }
                            }
                        }
                    }
                }
            }

            //add items
            for (int ctr = 0; ctr < Global.aSummary.Count; ctr++)
            {
                // Incremented before the entry is read, so section rows of entry n carry reference
                // n+1.
                iLine += 1;
                // Each aSummary entry is an ArrayList. Index 0 is the panel key passed to
                // Global.GetPanel, index 1 is converted to a boolean that decides whether the
                // entry is shown, and index 2 is the heading text matched against localized
                // headings below.
                ArrayList zz = (ArrayList)Global.aSummary[ctr];
                // Entries whose flag is false add no rows. The heading checks below are
                // independent ifs, so an entry produces a section wherever its heading text equals
                // a localized heading.
                if (Convert.ToBoolean(zz[1]))
                {
                    // The report site section is not gated on the licence-update flag; it shows
                    // the full report site URL variable.
                    if (Global.GetString("REPORTSITE_HEADING") == zz[2].ToString())
                    {
                        AddLine(" " + zz[2], string.Empty, iLine, fnt);
                        AddLine("    " + Global.GetString("REPORTSITE_INFOHEADING"),
                            Config.GetVariable("[FULLREPORTSITEURL]"), iLine, itemfnt);
                    }

                    // The farm section appears only outside licence updates and only when [ISNLB]
                    // is "true" (case-insensitive). The host server section below requires
                    // "false", so any other value shows neither section.
                    if (!Global.bLicenseUpdate && Global.GetString("FARM_HEADING") == zz[2].ToString() &&
                        Config.GetVariable("[ISNLB]").Equals("true", StringComparison.OrdinalIgnoreCase))
                    {
                        AddLine(" " + zz[2], string.Empty, iLine, fnt);
                        AddLine("    " + Global.GetString("FARM_LBL"), Config.GetVariable("[LBHOSTSERVERNAME]"), iLine, itemfnt);
                        AddLine("    " + Global.GetString("HOSTSERVER_HSP"), Config.GetVariable("[HOSTSERVERPORT]"), iLine, itemfnt);
                        AddLine("    " + Global.GetString("HOSTSERVER_WSP"), Config.GetVariable("[WORKFLOWSERVERPORT]"), iLine, itemfnt);
                        AddLine("    " + Global.GetString("HOSTSERVER_DSP"), Config.GetVariable("[LBDISCOVERYPORT]"), iLine, itemfnt);
                    }

                    // The CRM heading and rows are skipped entirely when [CRMURL] is empty, as
                    // well as during licence updates.
                    if (!Global.bLicenseUpdate &&
                        Global.GetString("CRM_TITLE") == zz[2].ToString() &&
                        !string.IsNullOrEmpty(Config.GetVariable("[CRMURL]")))
                    {
                        AddLine(" " + zz[2], string.Empty, iLine, fnt);
                        AddLine("    " + Global.GetString("CRM_SERVER"), Config.GetVariable("[CRMURL]"), iLine, itemfnt);
                        AddLine("    " + Global.GetString("CRM_GROUP"), Config.GetVariable("[CRMORGANIZATION]"), iLine, itemfnt);
                    }

                    // The heading is always added. An item row follows only for the two listed
                    // [PTA_OPTION] values, and its text is the localized label cut at its first
                    // colon, so the localized string must contain a colon; for example, "Label:
                    // detail" becomes "Label".
                    if (!Global.bLicenseUpdate && Global.GetString("PTA_HEADING") == zz[2].ToString())
                    {
                        AddLine(" " + zz[2], string.Empty, iLine, fnt);
                        switch (Config.GetVariable("[PTA_OPTION]"))
                        {
                            case "ClientKerberos":
                                AddLine("    " + Global.GetString("PTA_KER").Substring(0, Global.GetString("PTA_KER").IndexOf(':')), string.Empty, iLine, itemfnt);
                                break;
                            case "ClientWindows":
                                AddLine("    " + Global.GetString("PTA_WIN").Substring(0, Global.GetString("PTA_WIN").IndexOf(':')), string.Empty, iLine, itemfnt);
                                break;
                        }
                    }

                    // Non-load-balanced host server details. The discovery port shown comes from
                    // the [LBDISCOVERYPORT] variable, the same one the farm section uses, and the
                    // SMTP server is listed here as well.
                    if (Global.GetString("HOSTSERVER_HEADING") == zz[2].ToString() &&
                        Config.GetVariable("[ISNLB]").Equals("false", StringComparison.OrdinalIgnoreCase))
                    {
                        AddLine(" " + zz[2], string.Empty, iLine, fnt);
                        AddLine("    " + Global.GetString("HOSTSERVER_LBL"), Config.GetVariable("[HOSTSERVERNAME]"), iLine, itemfnt);
                        AddLine("    " + Global.GetString("HOSTSERVER_HSP"), Config.GetVariable("[HOSTSERVERPORT]"), iLine, itemfnt);
                        AddLine("    " + Global.GetString("HOSTSERVER_WSP"), Config.GetVariable("[WORKFLOWSERVERPORT]"), iLine, itemfnt);
                        AddLine("    " + Global.GetString("HOSTSERVER_DSP"), Config.GetVariable("[LBDISCOVERYPORT]"), iLine, itemfnt);
                        AddLine("    " + Global.GetString("SMTPSERVER_LBL"),
                        Config.GetVariable("[SMTP]"), iLine, itemfnt);
                    }

                    // Shows the host server database name under the configuration database
                    // heading.
                    if (Global.GetString("CDB_HEADING") == zz[2].ToString())
                    {
                        AddLine(" " + zz[2], string.Empty, iLine, fnt);
                        AddLine("    " + Global.GetString("CDB_DBNAME"), Config.GetVariable("[HOSTSERVERDBNAME]"), iLine, itemfnt);
                    }

                    // Licence section. For demo licences it blanks four licence text/data
                    // variables in Config each time the list is populated, then shows key, type
                    // and either expiry or capacity values, chosen by component selection. Any
                    // other licence type shows the generic licence variables.
                    if (Global.GetString("LIC_HEADING") == zz[2].ToString())
                    {
                        AddLine(" " + zz[2], string.Empty, iLine, fnt);

                        // This is an exact, case-sensitive string comparison of the product's
                        // licence type with the string value of LicenseType.Demo.
                        if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.Demo)))
                        {
                            Config.SetVariable("[RUNTIME_LICENSETEXT]", string.Empty);
                            Config.SetVariable("[RUNTIME_LICENSEDATA]", string.Empty);
                            Config.SetVariable("[FORMS_LICENSETEXT]", string.Empty);
                            Config.SetVariable("[FORMS_LICENSEDATA]", string.Empty);

                            // Runtime only: shows the runtime-prefixed licence variables.
                            if (RuntimeSelected && !DesignerSelected)
                            {
                                AddLine("    " + Global.GetString("LIC_LICKEY"), Config.GetVariable("[RUNTIME_LICENSEKEY]"), iLine, itemfnt);
                                AddLine("    " + Global.GetString("LIC_TYPE"), Config.GetVariable("[RUNTIME_LICENSETYPE]"), iLine, itemfnt);
                                // When the expiry flag is "true", the flag and expiry date are
                                // shown; otherwise processor and user counts are shown instead.
                                if (Config.GetVariable("[RUNTIME_EXPIRES]").Equals("true", StringComparison.OrdinalIgnoreCase))
                                {
                                    AddLine("    " + Global.GetString("LIC_EXPIRES"), Config.GetVariable("[RUNTIME_EXPIRES]"), iLine, itemfnt);
                                    AddLine("    " + Global.GetString("LIC_EXPIREDATE"), Config.GetVariable("[RUNTIME_EXPIREDATE]"), iLine, itemfnt);
                                }
                                else
                                {
                                    AddLine("    " + Global.GetString("LIC_PROCESSORS"), Config.GetVariable("[RUNTIME_PROCESSORS]"), iLine, itemfnt);
                                    AddLine("    " + Global.GetString("LIC_USERS"), Config.GetVariable("[RUNTIME_USERS]"), iLine, itemfnt);
                                }
                            }

                            // Designer only: shows the forms-prefixed licence variables.
                            if (DesignerSelected && !RuntimeSelected)
                            {
                                AddLine("    " + Global.GetString("LIC_LICKEY"), Config.GetVariable("[FORMS_LICENSEKEY]"), iLine, itemfnt);
                                AddLine("    " + Global.GetString("LIC_TYPE"), Config.GetVariable("[FORMS_LICENSETYPE]"), iLine, itemfnt);
                                if (Config.GetVariable("[FORMS_EXPIRES]").Equals("true", StringComparison.OrdinalIgnoreCase))
                                {
                                    AddLine("    " + Global.GetString("LIC_EXPIRES"), Config.GetVariable("[FORMS_EXPIRES]"), iLine, itemfnt);
                                    AddLine("    " + Global.GetString("LIC_EXPIREDATE"), Config.GetVariable("[FORMS_EXPIREDATE]"), iLine, itemfnt);
                                }
                                else
                                {
                                    AddLine("    " + Global.GetString("LIC_PROCESSORS"), Config.GetVariable("[FORMS_PROCESSORS]"), iLine, itemfnt);
                                    AddLine("    " + Global.GetString("LIC_USERS"), Config.GetVariable("[FORMS_USERS]"), iLine, itemfnt);
                                }
                            }

                            // With both components present, the forms-prefixed variables are
                            // shown, exactly as in the designer-only case. With neither present,
                            // only the heading appears.
                            if (DesignerSelected && RuntimeSelected)
                            {
                                AddLine("    " + Global.GetString("LIC_LICKEY"), Config.GetVariable("[FORMS_LICENSEKEY]"), iLine, itemfnt);
                                AddLine("    " + Global.GetString("LIC_TYPE"), Config.GetVariable("[FORMS_LICENSETYPE]"), iLine, itemfnt);
                                if (Config.GetVariable("[FORMS_EXPIRES]").Equals("true", StringComparison.OrdinalIgnoreCase))
                                {
                                    AddLine("    " + Global.GetString("LIC_EXPIRES"), Config.GetVariable("[FORMS_EXPIRES]"), iLine, itemfnt);
                                    AddLine("    " + Global.GetString("LIC_EXPIREDATE"), Config.GetVariable("[FORMS_EXPIREDATE]"), iLine, itemfnt);
                                }
                                else
                                {
                                    AddLine("    " + Global.GetString("LIC_PROCESSORS"), Config.GetVariable("[FORMS_PROCESSORS]"), iLine, itemfnt);
                                    AddLine("    " + Global.GetString("LIC_USERS"), Config.GetVariable("[FORMS_USERS]"), iLine, itemfnt);
                                }
                            }
                        }
                        else
                        {
                            // Non-demo licences use the unprefixed licence key, type, expiry and
                            // capacity variables, with the same expiry-or-capacity choice.
                            AddLine("    " + Global.GetString("LIC_LICKEY"), Config.GetVariable("[LICENSEKEY]"), iLine, itemfnt);
                            AddLine("    " + Global.GetString("LIC_TYPE"), Config.GetVariable("[LICENSETYPE]"), iLine, itemfnt);
                            if (Config.GetVariable("[EXPIRES]").Equals("true", StringComparison.OrdinalIgnoreCase))
                            {
                                AddLine("    " + Global.GetString("LIC_EXPIRES"), Config.GetVariable("[EXPIRES]"), iLine, itemfnt);
                                AddLine("    " + Global.GetString("LIC_EXPIREDATE"), Config.GetVariable("[EXPIREDATE]"), iLine, itemfnt);
                            }
                            else
                            {
                                AddLine("    " + Global.GetString("LIC_PROCESSORS"), Config.GetVariable("[PROCESSORS]"), iLine, itemfnt);
                                AddLine("    " + Global.GetString("LIC_USERS"), Config.GetVariable("[USERS]"), iLine, itemfnt);
                            }
                        }
                    }

                    // Either the basic or the advanced SQL heading triggers the same section,
                    // which lists every database in the data structure that DataStructureType
                    // selects.
                    if (Global.GetString("SQLSERVER_HEADING") == zz[2].ToString() || Global.GetString("ADVSQLSERVER_HEADING") == zz[2].ToString())
                    {
                        if (!bdbsShown)
                        {
                            AddLine(" " + zz[2], string.Empty, iLine, fnt);
                            // Spacer row six pixels high with empty texts and reference 0,
                            // separating the heading from the database rows.
                            AddLine(string.Empty, string.Empty, 0, itemfnt, 6);

                            // The database list comes from the data model's structure keyed by the
                            // current DataStructureType; each database contributes a bold name row
                            // and a server row, each 16 pixels high.
                            ProductConfig.CfgDataStructure upgradeStructure = Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType];
                            foreach (ProductConfig.CfgDatabaseInfo db in upgradeStructure.Databases)
                            {
                                AddLine("    " + Global.GetString("ADVSQLSERVER_DBNAME"), db.MainConnection.RuntimeDbInfo.DatabaseName, iLine, itemfntbld, 16);
                                AddLine("    " +
                                    Global.GetString("ADVSQLSERVER_SQLNAME"), db.MainConnection.RuntimeDbInfo.Server, iLine, itemfnt, 16);
                            }
                        }
                    }

                    // The mail server section shows only the SMTP server variable.
                    if (Global.GetString("MAILSERVER_HEADING") == zz[2].ToString())
                    {
                        AddLine(" " + zz[2], string.Empty, iLine, fnt);
                        AddLine("    " + Global.GetString("SMTPSERVER_LBL"),
                            Config.GetVariable("[SMTP]"), iLine, itemfnt);
                    }

                    // Smartactions
                    if (!Global.bLicenseUpdate && Global.GetString("SMARTACT_TITLE_NO_OPTIONAL") == zz[2].ToString())
                    {
                        // When the feature is enabled, the SMTP user (if set) and the notification
                        // address are shown. Otherwise the incoming mail server, port and TLS
                        // settings are shown. The "True"/"False" values are literal text, not
                        // localized strings.
                        AddLine(" " + zz[2], string.Empty, iLine, fnt);
                        if (Config.GetVariable("[SMARTACTIONSENABLED]").Equals("true", StringComparison.OrdinalIgnoreCase))
                        {
                            AddLine("    " + Global.GetString("SMARTACT_CHECKBOX_ENABLE"), "True", iLine, itemfnt);
                            if (!string.IsNullOrEmpty(Config.GetVariable("[SMTPUSER]")))
                            {
                                AddLine("    " + Global.GetString("SMARTACT_USER"), Config.GetVariable("[SMTPUSER]"), iLine, itemfnt);
                            }
                            AddLine("    " + Global.GetString("SMTPSERVER_FROM_EMAIL"), Config.GetVariable("[NOTIFYEMAIL]"), iLine, itemfnt);
                        }
                        else
                        {
                            AddLine("    " + Global.GetString("SMARTACT_CHECKBOX_ENABLE"), "False", iLine, itemfnt);
                            AddLine("    " + Global.GetString("SMARTACT_EXCHANGE"), Config.GetVariable("[INCOMING_EXCH_SVR]"), iLine, itemfnt);
                            AddLine("    " + Global.GetString("SMARTACT_SMTPPORT"), Config.GetVariable("[INCOMING_EXCH_PORT]"), iLine, itemfnt);
                            AddLine("    " + Global.GetString("SMARTACT_SMTPTLS"), Config.GetVariable("[INCOMING_EXCH_TLS]"), iLine, itemfnt);
                        }
                    }

                    // OOB - Exchange
                    SC_Trace.Write("Exchange info");
                    // The whole section is skipped when the default server variable is empty. The
                    // standard and admin user rows appear only when Config.VariableEmpty reports
                    // those variables as set.
                    if (!Global.bLicenseUpdate &&
                        Global.GetString("EXCHANGE_TITLE") == zz[2].ToString() &&
                        !string.IsNullOrEmpty(Config.GetVariable("[EXCHANGEDEFAULTSERVER]")))
                    {
                        AddLine(" " + zz[2], string.Empty, iLine, fnt);
                        AddLine("    " + Global.GetString("EXCHANGE_SERVER"), Config.GetVariable("[EXCHANGEDEFAULTSERVER]"), iLine, itemfnt);
                        AddLine("    " + Global.GetString("EXCHANGE_WSURL"), Config.GetVariable("[EWSURL]"), iLine, itemfnt);
                        if (!Config.VariableEmpty("[EXCHANGESTANDARDUSER]"))
                        {
                            AddLine("    " + Global.GetString("EXCHANGE_STANDARDUSER"), Config.GetVariable("[EXCHANGESTANDARDUSER]"), iLine, itemfnt);
                        }
                        if (!Config.VariableEmpty("[EXCHANGEADMINUSER]"))
                        {
                            AddLine("    " + Global.GetString("EXCHANGE_ADMINUSER"), Config.GetVariable("[EXCHANGEADMINUSER]"), iLine, itemfnt);
                        }
                    }

                    //Users
                    SC_Trace.Write("User info");
                    // The directory users section shows the admin user and the service user name
                    // variables.
                    if (Global.GetString("ADIR_HEADING") == zz[2].ToString())
                    {
                        AddLine(" " + zz[2], string.Empty, iLine, fnt);
                        AddLine("    " + Global.GetString("ADIR_INFO_ADMINHEADING"),
                            Config.GetVariable("[ADMINUSER]"), iLine, itemfnt);
                        AddLine("    " + Global.GetString("ADIR_INFO_SERVHEADING"),
                            Config.GetVariable("[USERSNAME]"), iLine, itemfnt);
                    }

                    // Created once per summary entry; it is used only when a website section has
                    // to resolve a URL from a site ID.
                    WebFunctions wf = new WebFunctions();

                    // DialogShown is read on whatever Global.GetPanel returns; if that throws (for
                    // example on a null result), the catch logs a trace and the loop continues.
                    // Any rows already added for this section stay in the grid.
                    try
                    {
                        SC_Trace.Write("Website info");
                        // The runtime website section appears only when its heading matches and
                        // the panel for key zz[0] was actually shown.
                        if (Global.GetString("RUNTIME_WEBSITE_HEADING") == zz[2].ToString() && Global.GetPanel(zz[0].ToString()).DialogShown)
                        {
                            // sDesignerUrl is filled from [PRIMARY_RUNTIME]. When that is empty
                            // but a runtime site ID is stored, the URL is looked up from the ID
                            // through wf.
                            string sDesignerUrl = Config.GetVariable("[PRIMARY_RUNTIME]");

                            if (string.IsNullOrEmpty(sDesignerUrl) && !Config.VariableEmpty("[K2RUNTIMESITEID]"))
                            {
                                sDesignerUrl = wf.GetSiteURLfromID(Config.GetVariable("[K2RUNTIMESITEID]"));
                            }
                            AddLine(" " + zz[2], string.Empty, iLine, fnt);

                            AddLine("    " + Global.GetString("RUNTIME_WEBSITE_NAME"),
                                Config.GetVariable("[K2RUNTIMESITENAME]"),
                                iLine, itemfnt);

                            // The URL row is omitted when no URL could be found.
                            if (!string.IsNullOrEmpty(sDesignerUrl))
                            {
                                AddLine("    " + Global.GetString("RUNTIME_WEBSITE_URL"),
                                    sDesignerUrl, iLine, itemfnt);
                            }

                            AddLine("    " +
                                Global.GetString("RUNTIME_WEBSITE_SUBHEADING2"),
                                Config.GetVariable("[RUNTIMEUSER]"), iLine, itemfnt);

                            AddLine("    " +
                               Global.GetString("RUNTIME_APPPOOL_HEADING"),
                               Config.GetVariable("[K2RUNTIMEAPPPOOL]"),
                               iLine, itemfnt);

                            // The "Certificate: " label is fixed text. The value is the runtime
                            // thumbprint unless that is empty or equals the literal text
                            // "[SP_CERT_THUMBPRINT_DE]", in which case a fixed message about
                            // creating a self-signed certificate is shown.
                            AddLine("    Certificate: ",
                                   !Config.VariableEmpty("[SP_CERT_THUMBPRINT_RT]") && Config.GetVariable("[SP_CERT_THUMBPRINT_RT]") != "[SP_CERT_THUMBPRINT_DE]" ? Config.GetVariable("[SP_CERT_THUMBPRINT_RT]") : "Create CALRELIO Self-Signed Certificate",
                                   iLine, itemfnt);
                        }
                    }
                    catch (Exception)
                    {
                        // Reached when the panel lookup or a row addition throws inside the
                        // runtime website section.
                        SC_Trace.Write("No app pool panel shown");
                    }

                    SC_Trace.Write("Appool info");
                    try
                    {
                        // Mirrors the runtime section for the app-pool heading. sRuntime is filled
                        // from [PRIMARY_DESIGNER], with the same lookup by site ID when it is
                        // empty.
                        if (Global.GetString("SF_APPPOOL_HEADING") == zz[2].ToString() && Global.GetPanel(zz[0].ToString()).DialogShown)
                        {
                            string sRuntime = Config.GetVariable("[PRIMARY_DESIGNER]");

                            if (string.IsNullOrEmpty(sRuntime) && !Config.VariableEmpty("[K2SFSITEID]"))
                            {
                                sRuntime = wf.GetSiteURLfromID(Config.GetVariable("[K2SFSITEID]"));
                            }
                            AddLine(" " + zz[2], string.Empty, iLine, fnt);

                            AddLine("    " + Global.GetString("SF_WEBSITE_NAME"),
                                Config.GetVariable("[K2SFSITENAME]"),
                                iLine, itemfnt);

                            if (!string.IsNullOrEmpty(sRuntime))
                            {
                                AddLine("    " + Global.GetString("SF_WEBSITE_URL"),
                                    sRuntime, iLine, itemfnt);
                            }

                            AddLine("    " +
                                Global.GetString("SF_WEBSITE_SUBHEADING2"),
                                Config.GetVariable("[SFUSER]"), iLine, itemfnt);

                            AddLine("    " +
                               Global.GetString("SF_APPPOOL_HEADING"),
                               Config.GetVariable("[K2SFAPPPOOL]"),
                               iLine, itemfnt);

                            // Shows the thumbprint from [SP_CERT_THUMBPRINT_DE] when set,
                            // otherwise the fixed self-signed certificate message.
                            AddLine("    Certificate: ",
                                   !Config.VariableEmpty("[SP_CERT_THUMBPRINT_DE]") ? Config.GetVariable("[SP_CERT_THUMBPRINT_DE]") : "Create CALRELIO Self-Signed Certificate",
                                   iLine, itemfnt);
                        }
                    }
                    catch (Exception)
                    {
                        // Reached when the panel lookup or a row addition throws inside the
                        // app-pool section.
                        SC_Trace.Write("No app pool panel shown");
                    }

                    SC_Trace.Write("SF info");
                    // Unlike the two sections above, this one checks the panel for null before
                    // reading DialogShown, so it needs no try/catch.
                    if (Global.GetString("WEBSITE_HEADING") == zz[2].ToString() && Global.GetPanel(zz[0].ToString()) != null &&
                        Global.GetPanel(zz[0].ToString()).DialogShown)
                    {
                        
                        SC_Trace.Write("Create website summary");
                        AddLine(" " + zz[2], string.Empty, iLine, fnt);

                        // When a site name is set, its name and the primary workspace URL (if any)
                        // are shown; otherwise only a URL row built from [LBSITENAME] is shown.
                        if (!string.IsNullOrEmpty(Config.GetVariable("[K2SITENAME]")))
                        {
                            AddLine("    " + Global.GetString("WEBSITE_NAME"),
                                Config.GetVariable("[K2SITENAME]"),
                                iLine, itemfnt);

                            if (!string.IsNullOrEmpty(Config.GetVariable("[PRIMARY_WORKSPACE]")))
                            {
                                AddLine("    " + Global.GetString("WEBSITE_URL"),
                                    Config.GetVariable("[PRIMARY_WORKSPACE]"), iLine, itemfnt);
                            }
                        }
                        else
                        {
                            AddLine("    " + Global.GetString("WEBSITE_URL"),
                                Config.GetVariable("[LBSITENAME]"), iLine, itemfnt);
                        }

                        // The user row's label depends on the install type: Install uses the
                        // directory user label, and every other type uses the website subheading.
                        // When the user is empty, a row with an empty value is still added, but
                        // only if the panel is at full dialog level.
                        if (!string.IsNullOrEmpty(Config.GetVariable("[WORKSUSER]")))
                        {
                            if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Install)
                            {
                                AddLine("    " + Global.GetString("ADIR_USERLABEL"),
                                    Config.GetVariable("[WORKSUSER]"), iLine, itemfnt);
                            }
                            else
                            {
                                 AddLine("    " + Global.GetString("WEBSITE_SUBHEADING2"),
                                    Config.GetVariable("[WORKSUSER]"), iLine, itemfnt);
                            }

                        }
                        else if (Global.GetPanel(zz[0].ToString()).DialogLevel == UILEVEL.Full &&
                            Global.GetPanel(zz[0].ToString()).DialogShown)
                        {
                            AddLine("    " + Global.GetString("ADIR_USERLABEL"),
                                Config.GetVariable("[WORKSUSER]"), iLine, itemfnt);
                        }


                        // The app pool row is added only when the site's app pool variable is
                        // non-empty.
                        if (!string.IsNullOrEmpty(Config.GetVariable("[K2APPPOOL]")))
                        {
                            AddLine("    " +
                                Global.GetString("APPPOOL_HEADING"),
                                Config.GetVariable("[K2APPPOOL]"), iLine, itemfnt);
                        }

                        // The workspace certificate row uses the same fallback text as the runtime
                        // and designer sites.
                        AddLine("    Certificate: ",
                               !Config.VariableEmpty("[SP_CERT_THUMBPRINT_WS]") ? Config.GetVariable("[SP_CERT_THUMBPRINT_WS]") : "Create CALRELIO Self-Signed Certificate",
                               iLine, itemfnt);
                    }

                    // These rows list the configured URL and portal name, plus the two
                    // feature-activation booleans printed through bool.ToString as "True"/"False".
                    if (Global.GetString("SHAREPOINT_HEADING") == zz[2].ToString() && Global.GetPanel(zz[0].ToString()).DialogShown)
                    {
                        AddLine(" " + zz[2], string.Empty, iLine, fnt);

                        AddLine("    " +
                            Global.GetString("SHAREPOINT_LISTHEADING"),
                            Config.GetVariable("[XML_SHAREPOINTURL]"), iLine, itemfnt);

                        AddLine("    " + Global.GetString("PROCESSPORTAL_SUBHEADING"),
                            Config.GetVariable("[XML_PORTALNAME]"), iLine, itemfnt);

                        AddLine("    " + Global.GetString("SHAREPOINT_ACTIVATE"), Global.bActivateFeatures.ToString(), iLine, itemfnt);

                        AddLine("    " + Global.GetString("PROCESSPORTAL_SUBSITES"), Global.bActivateFeaturesOnSubSites.ToString(), iLine, itemfnt);
                    }

                    // Pool rows appear under the portal heading, or, in CreatePortal and Install
                    // types, directly under the SHAREPOINT_HEADING section added above. For
                    // example, during Install that entry gets its URL rows followed by the pool
                    // rows, with no second heading.
                    if ((Global.GetString("PORTAL_HEADING") == zz[2].ToString() && Global.GetPanel(zz[0].ToString()).DialogShown) ||
                        ((Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.CreatePortal ||
                        Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Install) &&
                        (Global.GetString("SHAREPOINT_HEADING") == zz[2].ToString() && Global.GetPanel(zz[0].ToString()).DialogShown)))
                    {
                        // A heading is added only for the portal entry itself, because the other
                        // case continues a section whose heading already exists.
                        if (Global.GetString("PORTAL_HEADING") == zz[2].ToString() && Global.GetPanel(zz[0].ToString()).DialogShown)
                        {
                            AddLine(" " + zz[2], string.Empty, iLine, fnt);
                        }

                        // The pool name and pool user rows are added only when a pool is
                        // configured.
                        if (!string.IsNullOrEmpty(Config.GetVariable("[XML_SHAREPOOL]")))
                        {
                            AddLine("    " +
                                Global.GetString("SHAREPOINT_SUBHEADING"),
                                Config.GetVariable("[XML_SHAREPOOL]"), iLine, itemfnt);

                            AddLine("    " +
                                Global.GetString("XML_SHAREPOOL_USER"),
                                Config.GetVariable("[XML_SHAREUSER]"), iLine, itemfnt);
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Rebuilds the three grid fonts each time it runs and switches the label fonts to the
		/// localized font family while keeping their size and style. ParentForm must be a Main,
		/// since its Next button is read here.
		/// </summary>
		protected override void LocalizePanel()
		{
            fnt = new Font("Verdana", 9.0f, FontStyle.Bold);
            itemfnt = new Font("Verdana", 8.25f);
            itemfntbld = new Font("Verdana", 8.25f, FontStyle.Bold); 

            string sFontType = Global.GetString("FONTTYPE");
            lblInfo.Font = new Font(sFontType, lblInfo.Font.Size, lblInfo.Font.Style);
            lblHeading.Font = new Font(sFontType, lblHeading.Font.Size, lblHeading.Font.Style);

            lblHeading.Text = Global.GetString("INFO_HEADING");
            // In generate-XML mode the Next button becomes Finish before the info text is
            // formatted, so that text names the right button.
            if (Global.ScenarioHandler.AppArgs != null && Global.ScenarioHandler.AppArgs.Command.Equals(CommandSwitch.GenerateSilentXML))
            {
                (this.ParentForm as Main).btnNext.Text = Global.GetString("BTN_FINISH");
            }
            // The {0} in the localized info text receives the Next button caption with mnemonic
            // ampersands removed; for example, "&Install" becomes "Install".
            lblInfo.Text = string.Format(Global.GetString("INFO_INFO"), (this.ParentForm as Main).btnNext.Text.Replace("&", string.Empty));
			// Help index and topic come from localized strings and are stored in the base panel
			// fields.
			this._helpIndex = Global.GetString("INFO_INDEX");
            this._helpTopic = Global.GetString("INFO_HELP");
		}

        /// <summary>
        /// The order matters: LocalizePanel creates the fonts that AddLine uses, and the rows are
        /// cleared because BuildListView only appends.
        /// </summary>
        private void SummaryPanelLoad(object sender, EventArgs e)
        {
            LocalizePanel();
            lstInfo.Rows.Clear();
            BuildListView();
        }

        /// <summary>
        /// The default row height of 20 matches the grid's RowTemplate height.
        /// </summary>
        private void AddLine(string sName, string sValue, int iRef, Font fFont)
        {
            AddLine(sName, sValue, iRef, fFont, 20);
        }

        /// <summary>
        /// Each row is stored twice. The cell values feed clipboard copy and LogSettings, while the
        /// embedded Labels carry the font and feed printing. The name label gets iRef and the value
        /// label gets 0.
        /// </summary>
        private void AddLine(string sName, string sValue, int iRef, Font fFont, int height)
        {
            DataGridViewRow dgvrItem = new DataGridViewRow();
            dgvrItem.Height = height;
            dgvrItem.CreateCells(lstInfo, new Object[] { sName, sValue });
            lstInfo.Rows.Add(dgvrItem);

            //Set the column label
            Label nameLabel = new Label();
            Label valueLabel = new Label();
            nameLabel.Font = fFont;
            valueLabel.Font = fFont;
            nameLabel.Text = sName;
            valueLabel.Text = sValue;

            // Re-applied on every call with the same value, so it has no cumulative effect.
            lstInfo.Padding = new Padding(2, 0, 0, 0);
            // Rows.Count - 1 is the index of the row just added, so labels must be embedded
            // immediately after Rows.Add.
            lstInfo.AddEmbeddedControl(nameLabel, 0, lstInfo.Rows.Count - 1, iRef, nameLabel, null, null, null, false);
            lstInfo.AddEmbeddedControl(valueLabel, 1, lstInfo.Rows.Count - 1, 0, valueLabel, null, null, null, false);

            // Every summary row is also written to the setup log as name, tab, value.
            SourceCodeLog.LogMsg(this.ToString(), nameLabel.Text + "\t" + valueLabel.Text, SourceCodeLog.MSG_ID.LVL2);
        }

        /// <summary>
        /// Check to see if the component selected was running
        /// </summary>
        /// <returns></returns>
        private bool bReportServicesRunning()
        {
            // Enumerates all running processes on each call and returns true at the first process
            // name containing the fixed text; if none matches, it returns false.
            foreach (Process db in Process.GetProcesses())
            {
                string sProcessName = db.ProcessName;
                if (sProcessName.Contains("SQL Server Reporting Services (MSSQLSERVER)"))
                {
                    return true;
                }
            }
            return false;
        }

		/// <summary>
		/// Method to clean up the passed configuration file and save it in the current Setup folder
		/// </summary>
		/// <returns></returns>
        public override bool FinishPanel()
        {
            // In generate-XML mode, machine-specific variables are removed, the silent
            // configuration file is saved, the trace log is copied to a Log folder under the setup
            // directory, and Application.Exit is called.
            if (Global.ScenarioHandler.AppArgs != null && Global.ScenarioHandler.AppArgs.Command.Equals(CommandSwitch.GenerateSilentXML))
            {
                Config.removeMachineSpecificVariablesForSilentConfig();
                SaveSilentConfigFile();
                SC_Trace.CopyLog(Path.Combine(Global.ProductConfig.SetupDir, "Log"));
                Application.Exit();
            }

            // When that named component is selected and no matching process is found, a message is
            // shown and false is returned, so none of the configuration steps below run.
            if (Global.IsSelectedComponent("Dataprovider for SQL Reporting services") && !bReportServicesRunning())
            {
                Global.MsgBox(this.ParentForm, Global.GetString("REPORTSITE_NOTRUNNING"));
                return false;
            }

			// Copy the LoadBalance host server name into the private variable used by configuration
			// The LB host server name entry is hidden if configuring a HOST Server as there is no
			// place to change it.  Only specify it if a client is being configured.
            if (Global.bClientConfigure)
            {
                // Copies the host server name into the load-balancer host name variable only when
                // a client is being configured.
                Config.SetVariable("[LBHOSTSERVERNAME]", Config.GetVariable("[HOSTSERVERNAME]"));
            }
            
            // Change flags must be set before the configuration steps that follow rely on them.
            SetCOnfiguredItems();

            // Writes Global.sDbConnectionString into the value attribute of the connectionString
            // entry under configurationdatabase in Configuration.config in the setup directory.
            ConfigFunctions cfgFuncs = new ConfigFunctions(new Dictionary<string, string>());
            cfgFuncs.UpdateConfig(Path.Combine(Global.ProductConfig.SetupDir, "Configuration.config"),
                "configurationdatabase\\add[@key=\'connectionString\']", "value", Global.sDbConnectionString,
                string.Empty, string.Empty, new string[] { "512" }, true);

            // The silent file is written here only when SilentConfigFileCreate is set;
            // generate-XML mode already wrote it above.
            if (Global.ProductConfig.SilentConfigFileCreate)
            {
                SaveSilentConfigFile();
            }

            // Logs the final grid contents once the configuration steps have finished.
            LogSettings();

            return true;
        }

        /// <summary>
        /// Walks the grid rows and logs each row's two cell values joined with "-"; it reads cell
        /// values, not the embedded labels.
        /// </summary>
        private void LogSettings()
        {
            DataGridViewCellCollection cells;
            foreach (DataGridViewRow dgQuestion in lstInfo.Rows)
            {
                cells = dgQuestion.Cells;
                // Cell values come from CreateCells in AddLine, so they match the label texts.
                SourceCodeLog.LogMsg(this.ToString(), cells[0].Value + "-" + cells[1].Value, SourceCodeLog.MSG_ID.LVL2);
            }
        }

        /// <summary>
        /// When old values were captured, only keys whose current value differs from the old one,
        /// ignoring case, raise a change flag; for example, old "Mail1" against new "mail1" raises
        /// nothing, while "mail2" sets the SMTP flag. Without captured values, every key in
        /// Global.ConfigVariables is treated as changed. Both paths set the two run flags to true.
        /// </summary>
        private void SetCOnfiguredItems()
        {
            if (Global.aOldConfigVariables.Count > 0)
            {
                // Detect the changes
                foreach (KeyValuePair<string, string> aKVP in Global.aOldConfigVariables)
                {
                    // Each key is handled in its own try so a failing lookup or comparison is
                    // logged and the remaining keys are still checked.
                    try
                    {
                        // Only add the item if they changed it!  This ensures that they are not
                        // incorrectly all re-applied and only the changed works are fiddled with
                        if (Config.GetVariable(aKVP.Key).ToLower() != aKVP.Value.ToLower())
                        {
                            //Now set the flag that values have been changed
                            setChangedValueFlags(aKVP.Key);
                        }
                    }
                    catch
                    {
                        // A key that could not be compared is logged and no flag is set for it.
                        SourceCodeLog.LogMsg(this.ToString(), "Unable to set configured item " + aKVP.Key, SourceCodeLog.MSG_ID.LVL2);
                    }
                }

                // This will be set to False if nothing has been changed in UpdateConfigPanel
                Global.bRunConfigFileUpdates = true;
                // Set unconditionally on this path, even when no key differed.
                Global.bRunDBscripts = true;
            }
            else
            {
                // Detect the changes
                foreach (string sKey in Global.ConfigVariables.Keys)
                {
                    // Each key is handled in its own try so one failure does not stop the loop.
                    try
                    {
                        //Now set the flag that values have been changed
                        setChangedValueFlags(sKey);
                    }
                    catch
                    {
                        // A key that could not be processed is logged and the loop continues.
                        SourceCodeLog.LogMsg(this.ToString(), "Unable to set configured item " + sKey, SourceCodeLog.MSG_ID.LVL2);
                    }
                }

                // This will be set to False if nothing has been changed in UpdateConfigPanel
                Global.bRunConfigFileUpdates = true;
                // Set unconditionally, as in the branch above.
                Global.bRunDBscripts = true;
            }
        }

        /// <summary>
        /// Maps a variable key to its change flag and ignores unknown keys. It only ever sets flags
        /// to true, except the recreate-SSO-key flag, which can be set false. Several keys can map
        /// to one flag.
        /// </summary>
        private void setChangedValueFlags(string key)
        {
            try
            {
                switch (key)
                {
                    case "[ADMINUSER]":
                        Global.bAdminUserChanged = true;
                        break;
                    case "[USERSNAME]":
                        Global.bServiceUserChanged = true;
                        // Off a domain during an Add install, a changed service user does not
                        // trigger SSO key recreation; in every other case it does, and that
                        // decision is logged.
                        if (!UserAccounts.IsOnDomain() && Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Add)
                        {
                            SC_Trace.Write("Non-AD and Add to Farm options detected, recreate SCSSO key will be set to false");
                            Global.bRecreateSSOKey = false;
                        }
                        else
                        {
                            Global.bRecreateSSOKey = true;
                            SourceCodeLog.LogMsg("setChangedValueFlags", "RecreateSSOKey = true", SourceCodeLog.MSG_ID.LVL2);
                        }
                        break;
                    // Any database-name or SQL-server key raises the single database-info flag.
                    case "[HOSTSERVERDBNAME]":
                    case "[WORKSPACEDBNAME]":
                    case "[CATEGORIESDBNAME]":
                    case "[DEPENDANCIESDBNAME]":
                    case "[ENVIRONMENTLIBRARYDBNAME]":
                    case "[EVENTBUSDBNAME]":
                    case "[EVENTBUSSCHEDULERDBNAME]":
                    case "[K2DBNAME]":
                    case "[K2LOGDBNAME]":
                    case "[K2SQLUMDBNAME]":
                    case "[SMARTBOXDBNAME]":
                    case "[SMARTBROKERDBNAME]":
                    case "[SMARTFUNCTIONSDBNAME]":
                    case "[WEBWORKFLOWDBNAME]":
                    case "[SIGNUPDBNAME]":
                    case "[HOSTSERVERDBSQLSERVER]":
                    case "[WORKSPACEDBSQLSERVER]":
                    case "[CATEGORIESDBSQLSERVER]":
                    case "[DEPENDANCIESDBSQLSERVER]":
                    case "[ENVIRONMENTLIBRARYDBSQLSERVER]":
                    case "[EVENTBUSDBSQLSERVER]":
                    case "[EVENTBUSSCHEDULERDBSQLSERVER]":
                    case "[K2DBSQLSERVER]":
                    case "[K2LOGDBSQLSERVER]":
                    case "[K2SQLUMDBSQLSERVER]":
                    case "[SMARTBOXDBSQLSERVER]":
                    case "[SMARTBROKERDBSQLSERVER]":
                    case "[SMARTFUNCTIONSDBSQLSERVER]":
                    case "[WEBWORKFLOWDBSQLSERVER]":
                    case "[SIGNUPDBSQLSERVER]":
                        Global.bDBInfoChanged = true;
                        break;
                    case "[HOSTSERVERPORT]":
                        Global.bHostServerPortChanged = true;
                        break;
                    case "[WORKFLOWSERVERPORT]":
                        Global.bWorkFlowServerPortChanged = true;
                        break;
                    case "[LBDISCOVERYPORT]":
                        Global.bDiscoveryServicePortChanged = true;
                        break;
                    case "[HOSTSERVERNAME]":
                        Global.bHostServerNameChanged = true;
                        break;
                    case "[LICENSEKEY]":
                        Global.bLicenseKeyChanged = true;
                        break;
                    // Both report site keys raise the same flag.
                    case "[REPORTPORTSITE]":
                    case "[REPORTPORTSITEURL]":
                        Global.bReportSiteURLChanged = true;
                        break;
                    case "[SMTP]":
                        Global.bSMTPServerChanged = true;
                        break;
                    case "[K2SITEURL]":
                        Global.bWorkspaceSiteChanged = true;
                        break;
                    case "[XML_SHAREUSER]":
                        Global.bSharepointUserChanged = true;
                        break;
                    case "[LBHOSTSERVERNAME]":
                        Global.bLBHostServerNameChanged = true;
                        break;
                }
            }
            catch
            {
            }
        }

		/// <summary>
		/// Activate the panel
		/// </summary>
		public override void ActivatePanel()
        {
            (this.ParentForm as Main).btnPrint.Visible = true;
            (this.ParentForm as Main).btnCopy.Visible = true;
            //Check the value of the InstallType and show modify, repair, etc as needed
            if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Repair)
            {
                (this.ParentForm as Main).btnNext.Text = Global.GetString("BTN_REPAIR");
            }
            else if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Modify)
            {
                (this.ParentForm as Main).btnNext.Text = Global.GetString("BTN_MODIFY");
            }
            else if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Configure)
            {
                (this.ParentForm as Main).btnNext.Text = Global.GetString("BTN_CONFIGURE");
            }
            else if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Remove)
            {
                (this.ParentForm as Main).btnNext.Text = Global.GetString("BTN_REMOVE");
            }
            else
            {
                // Reached only when the install type is none of Repair, Modify, Configure or
                // Remove; the Next caption then follows the scenario's execution path. Any path
                // not listed leaves the caption unchanged. Afterwards ActivatePanel shows the
                // print and copy buttons, clears the rows and repopulates them, so repeated
                // activation does not duplicate rows.
                switch (Global.ScenarioHandler.ExecutionPath)
                {
                    case ExecutionPaths.Install:
                    case ExecutionPaths.Upgrade:
                    case ExecutionPaths.Patch:
                        (this.ParentForm as Main).btnNext.Text = Global.GetString("BTN_INSTALL");
                        break;
                    case ExecutionPaths.Remove:
                        (this.ParentForm as Main).btnNext.Text = Global.GetString("BTN_REMOVE");
                        break;
                    case ExecutionPaths.Modify:
                        (this.ParentForm as Main).btnNext.Text = Global.GetString("BTN_MODIFY");
                        break;
                    case ExecutionPaths.Repair:
                        (this.ParentForm as Main).btnNext.Text = Global.GetString("BTN_REPAIR");
                        break;
                    case ExecutionPaths.Configure:
                        (this.ParentForm as Main).btnNext.Text = Global.GetString("BTN_CONFIGURE");
                        break;
                }
            }

            //Clear the rows....
            lstInfo.Rows.Clear();

            // The grid is refilled before base.ActivatePanel runs, so the summary reflects the
            // current selections each time the panel is shown.
            PopulateListView();
            base.ActivatePanel();
        }

		/// <summary>
		/// Deactivate the panel
		/// </summary>
		public override void PanelDeActivate()
		{
            (this.ParentForm as Main).btnPrint.Visible = false;
            (this.ParentForm as Main).btnCopy.Visible = false;
            (this.ParentForm as Main).btnNext.Text = Global.GetString("BTN_NEXT");
            // Print and copy are hidden and the Next caption is reset to the default before the
            // base deactivation runs.
            base.PanelDeActivate();
		}

        /// <summary>
        /// Opens a print dialog for a new document and prints only when the user confirms with OK;
        /// the page is drawn by InvenReport.
        /// </summary>
        public override void PanelContentPrint()
        {
            PrintDocument pd = new PrintDocument();
            PrintDialog setup = new PrintDialog();

            // The extended dialog style is used only when the 64-bit flag is set.
            if(Global.bK264bit )
            {
                setup.UseEXDialog = true;
            }

            setup.Document = pd;
            // The handler is attached before the dialog opens, and Print raises PrintPage through
            // it.
            pd.PrintPage += new PrintPageEventHandler(InvenReport);
            if (setup.ShowDialog() == DialogResult.OK)
            {
                pd.Print();
            }
        }

        /// <summary>
        /// Draws a single page: the main form's title in 10-point text at (10,10), then one "name -
        /// value" line per grid row in 8-point text, starting at y = 30 and spaced 13 units apart;
        /// for example, row 5 is drawn at y = 95.
        /// </summary>
        private void InvenReport(object sender, PrintPageEventArgs e)
        {
            Graphics gfx = e.Graphics;

            Font fnt = new Font(Global.GetString("FONTTYPE"), 10);

            string str = (this.ParentForm as Main).lblTitle.Text;
            gfx.DrawString(str, fnt, Brushes.Black, 10, 10);

            fnt = new Font(Global.GetString("FONTTYPE"), 8);

            try
            {
                for (int i = 0; i < lstInfo.Rows.Count; i++)
                {
                    // Text is read from the embedded Labels, so every row must have labels in both
                    // columns or the cast fails.
                    Label l1 = (Label)lstInfo.GetEmbeddedControl(0, i);
                    Label l2 = (Label)lstInfo.GetEmbeddedControl(1, i);
                    str = l1.Text + " - " + l2.Text;
                    // print everything as one string
                    gfx.DrawString(str, fnt, Brushes.Black, 10, 30 + (13 * i));
                }
                // Only the 8-point font is disposed, and only when drawing succeeds.
                fnt.Dispose();
            }
            catch (Exception ex)
            {
                // Any drawing error is shown to the user, and the page ends with whatever was
                // already drawn.
                Global.MsgBox(this.ParentForm, ex.Message);
            }
        }


        /// <summary>
        /// Sync all the variables in the GlobalVariable table
        /// </summary>
        private void SyncConfigVarsToSilentVars()
        {
            // Copies current values only into keys that already exist in the silent variables, so
            // configuration keys absent there are not added. Afterwards the two SPN flags are
            // added or updated as "True"/"False" text.
            foreach (KeyValuePair<string, string> kvp in Global.ConfigVariables)
            {
                string key = kvp.Key;
                string value = kvp.Value;

                if (Global.aSilentVariables.ContainsKey(key))
                {
                    Global.aSilentVariables[key] = value;
                }
            }

            // Now deal with the properties of the global variable.  This ulimatly should get populated
            // in AddVariable and SetVariable.  However, I don't have time to learn all the impacts of
            // these functions for that kind of change.
            if (Global.aSilentVariables.ContainsKey("[SETSPN]"))
            {
                Global.aSilentVariables["[SETSPN]"] = Global.bSetSPN.ToString();
            }
            else
            {
                Global.aSilentVariables.Add("[SETSPN]", Global.bSetSPN.ToString());
            }

            if (Global.aSilentVariables.ContainsKey("[SETSITESPN]"))
            {
                Global.aSilentVariables["[SETSITESPN]"] = Global.bSetSiteSPN.ToString();
            }
            else
            {
                Global.aSilentVariables.Add("[SETSITESPN]", Global.bSetSiteSPN.ToString());
            }
        }

        /// <summary>
        /// Temporarily switches to row-header selection, selects everything and places the grid's
        /// clipboard content on the clipboard, with header text included because ClipboardCopyMode
        /// is set that way. The copy argument keeps the data on the clipboard after the program
        /// exits. Rows are then deselected, and any failure is logged rather than shown.
        /// </summary>
        public void CopyList()
        {
            try
            {
                lstInfo.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
                lstInfo.SelectAll();

                DataObject dob = lstInfo.GetClipboardContent();

                Clipboard.SetDataObject(dob, true);

                // Deselect all items
                for (int i = 0; i < lstInfo.Rows.Count; i++)
                {
                    lstInfo.Rows[i].Selected = false;
                }

                SourceCodeLog.LogMsg(this.ToString(), "Summary copied to clipboard", SourceCodeLog.MSG_ID.LVL2);
            }
            catch (Exception ex)
            {
                SourceCodeLog.LogMsg(this.ToString(), "Copy to clipboard failed: " + ex.Message, SourceCodeLog.MSG_ID.LVL2);
            }
        }

        /// <summary>
        /// This will save the silent config file after a manual setup.
        /// </summary>
        private void SaveSilentConfigFile()
        {
            // Syncs variables first so the file reflects current values. It deletes any existing
            // file, writes the generated XML through a StreamWriter, then reloads and resaves it
            // with XmlDocument so the saved output comes from XmlDocument. Errors in that reload
            // are ignored, leaving the file as first written; errors while writing are not caught.
            string sSilentConfigFile = Global.ProductConfig.SilentConfigFilePath; 

             SyncConfigVarsToSilentVars();

            // Remove the file that exists!
            if (File.Exists(sSilentConfigFile))
            {
                File.Delete(sSilentConfigFile);
            }

            // Create the stream file
            StreamWriter SW = new StreamWriter(sSilentConfigFile);
            // write the XML to the file
            SW.WriteLine(Config.CreateConfigurationVariableXML());
            // flush and close
            SW.Close();

            //There is some funky stuff in writing out the file that causes the whole thing to be funky. 
            //This code quesses the encoding, etc.
            try
            {
                // Resets the file attributes to Normal before the XmlDocument reload and save.
                System.IO.File.SetAttributes(sSilentConfigFile, FileAttributes.Normal);
                XmlDocument xmlDoc = new XmlDocument();
                // A null resolver keeps the load from resolving external resources referenced by
                // the file.
                xmlDoc.XmlResolver = null;

                xmlDoc.Load(sSilentConfigFile);
                xmlDoc.Save(sSilentConfigFile);
            }
            catch
            {}
        }

        /// <summary>
        /// Disposes the designer container when it exists, then lets the base panel dispose its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout for the grid and its backing panel. The SetChildIndex calls each move a
        /// control to the front in turn, so the grid, moved last, ends up in front of the border
        /// panel. The Load handler hooked here drives the first population of the summary.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle alternatingRowStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle columnHeaderStyle = new DataGridViewCellStyle();
            this.lstInfo = new DetailList();
            this.panel1 = new Panel();
            ((System.ComponentModel.ISupportInitialize)(this.lstInfo)).BeginInit();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Font = new Font("Verdana", 12F);
            this.lblHeading.Location = new Point(21, 23);
            // 
            // lblInfo
            // 
            this.lblInfo.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblInfo.ForeColor = Color.FromArgb(51, 63, 76);
            this.lblInfo.Location = new Point(22, 318);
            this.lblInfo.MaximumSize = new Size(500, 51);
            this.lblInfo.MinimumSize = new Size(500, 51);
            this.lblInfo.Size = new Size(500, 51);
            // 
            // lstInfo
            // 
            this.lstInfo.AllowUserToAddRows = false;
            this.lstInfo.AllowUserToDeleteRows = false;
            this.lstInfo.AllowUserToResizeRows = false;
            alternatingRowStyle.Alignment = DataGridViewContentAlignment.TopCenter;
            alternatingRowStyle.ForeColor = Color.FromArgb(51, 63, 76);
            this.lstInfo.AlternatingRowsDefaultCellStyle = alternatingRowStyle;
            this.lstInfo.BackgroundColor = Color.White;
            this.lstInfo.BorderStyle = BorderStyle.None;
            this.lstInfo.CellBorderStyle = DataGridViewCellBorderStyle.None;
            this.lstInfo.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
            this.lstInfo.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            columnHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            columnHeaderStyle.BackColor = SystemColors.Control;
            columnHeaderStyle.Font = new Font("Verdana", 8.25F);
            columnHeaderStyle.ForeColor = Color.FromArgb(51, 63, 76);
            columnHeaderStyle.SelectionBackColor = SystemColors.Highlight;
            columnHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
            columnHeaderStyle.WrapMode = DataGridViewTriState.True;
            this.lstInfo.ColumnHeadersDefaultCellStyle = columnHeaderStyle;
            this.lstInfo.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.lstInfo.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.lstInfo.Location = new Point(26, 59);
            this.lstInfo.Name = "lstInfo";
            this.lstInfo.ReadOnly = true;
            this.lstInfo.RowHeadersVisible = false;
            this.lstInfo.RowTemplate.Height = 20;
            this.lstInfo.Size = new Size(496, 240);
            this.lstInfo.StandardTab = true;
            this.lstInfo.TabIndex = 12;
            this.lstInfo.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.FromArgb(51, 63, 76);
            this.panel1.Location = new Point(25, 58);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(498, 242);
            this.panel1.TabIndex = 13;
            // 
            // SummaryPanel
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.FromArgb(249, 250, 248);
            this.Controls.Add(this.lstInfo);
            this.Controls.Add(this.panel1);
            this.Name = "SummaryPanel";
            this.Load += new EventHandler(this.SummaryPanelLoad);
            this.Controls.SetChildIndex(this.lblHeading, 0);
            this.Controls.SetChildIndex(this.lblInfo, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.lstInfo, 0);
            ((System.ComponentModel.ISupportInitialize)(this.lstInfo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
	}
}
