/*
 * Runs the component-selection step of the setup wizard. On activation it turns
 * Global.ProductConfig's components into an XML string, loads that into tvComps, and enables Next
 * from flags set during the build. GenerateTreeViewXml and the string overload of
 * GetDependancyInfo share _dependantsNotMet and _checkFail, and both write ComponentSelected. On
 * leaving, FinishPanel reads the tree back into ComponentSelected, derives a new install type,
 * rebuilds the later dialogs and checks disk space. A dependency warning from the tree covers it
 * with a cached issues panel and swaps the wizard buttons until PanelOkAction or PanelDeActivate
 * restores them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;
using SourceCode.TreeView;
using System.Xml;
using SourceCode.SetupManager.Files;
using System.IO;
using System.Web.Services;
using System.Runtime.InteropServices;


namespace SourceCode.SetupManager.Panels
{
    public partial class ComponentsPanel : ContentBasePanel
    {
        #region Environment Check Validation
        /// <summary>
        /// Decides whether Next is shown again when PanelDeActivate closes an open issues panel. It
        /// starts false, so Next stays hidden in that case unless it is set to true.
        /// </summary>
        private bool _panelCanProceed = false;
        /// <summary>
        /// Set while the tree XML is built, when a shown component can neither install nor is
        /// installed. GenerateTreeViewXml clears it at the start of each build, and the string
        /// overload of GetDependancyInfo may roll it back.
        /// </summary>
        bool _dependantsNotMet = false;
        /// <summary>
        /// The issues panel last opened by tvComps_dependencyWarning. PanelContentPrint prints
        /// whatever this refers to.
        /// </summary>
        private BasePanel panel;
        /// <summary>
        /// True while an issues panel covers the tree. PanelDeActivate checks it to choose between
        /// closing the overlay and running the base deactivation.
        /// </summary>
        bool subPanelActive = false;
        /// <summary>
        /// Install type as it stood on the first LocalizePanel call. ActivatePanel restores it on
        /// every later activation when it was NEW or PATCHONLY, so a type set by FinishPanel on an
        /// earlier pass does not stick.
        /// </summary>
        SC_Product.INSTALLTYPE _initInstallType;

        #endregion

        /// <summary>
        /// Next-button state computed by PopulateTreeView. ActivatePanel reapplies it to Main
        /// before any rebuild of the tree.
        /// </summary>
        bool _nextBtnEnabled = true;
        /// <summary>
        /// Guards the one-time capture in LocalizePanel, and tells ActivatePanel that
        /// _initInstallType holds a captured value.
        /// </summary>
        bool bHasLoaded = false;

        /// <summary>
        /// Issues panels cached by tree node name. A repeated warning for the same node shows the
        /// same panel again instead of adding another control to panelIssues.
        /// </summary>
        Dictionary<string, BasePanel> _issuePanels = new Dictionary<string, BasePanel>();
        /// <summary>
        /// Key in _issuePanels of the panel now showing, or empty when none is. PanelOkAction and
        /// PanelDeActivate index the dictionary with it, so it must name a cached panel whenever an
        /// overlay is open.
        /// </summary>
        string _activePanelKey = string.Empty;
        /// <summary>
        /// Set during the XML build when a required component is unselected, not hidden and outside
        /// a modify, or when a component whose SetupType is exactly Required can install but is not
        /// installed under a modify. When set, PopulateTreeView disables Next.
        /// </summary>
        bool _checkFail = false;
        /// <summary>
        /// Font built in LocalizePanel from the language's FONTTYPE entry and assigned to the tree.
        /// </summary>
        Font fnt;

        #region Free space checking
        /// <summary>
        /// Win32 call that reports the free space of a volume in bytes. ValidDiskSpace reads only
        /// the total-free figure.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool GetDiskFreeSpaceEx(string lpDirectoryName,
            out ulong lpFreeBytesAvailable,
            out ulong lpTotalNumberOfBytes,
            out ulong lpTotalNumberOfFreeBytes);
        #endregion


        /// <summary>
        /// Install type the tree was last built for. ActivatePanel compares it with the current
        /// type to decide on a rebuild, and FinishPanel stores the type it chose here.
        /// </summary>
        SC_Product.INSTALLTYPE _installType = SC_Product.INSTALLTYPE.Unknown;
        public ComponentsPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Applies the language strings and font, and runs from Components_Load. On its first run
        /// it also records the starting install type and, for a PATCHONLY start, sets
        /// Global.bPatchInstaller. FinishPanel later reads that flag to fall back to PATCHONLY when
        /// nothing is chosen for install.
        /// </summary>
        protected override void LocalizePanel()
        {
            lblHeading.Text = Global.Language.GetVariable("CONFIG_HEADING");
            Global.Language.GetVariable("BTN_NEXT");
            // Replaces the designer's 8.25 point bold Verdana on the tree with a 9.75 point font
            // in the language's face.
            fnt = new Font(Global.Language.GetVariable("FONTTYPE"), 9.75F);
            tvComps.Font = fnt;

            // Help index and topic default to the configuration entries. In modify mode
            // setMaintenanceHelp replaces them.
            _helpIndex = Global.Language.GetVariable("CONFIG_INDEX");
            _helpTopic = Global.Language.GetVariable("CONFIG_HELP");

            if (Global_Setup.bRemove || Global_Setup.bRepair || Global_Setup.bModify)
            {
                // Repair and remove modes also reach setMaintenanceHelp, but only modify changes
                // the help keys.
                setMaintenanceHelp();
            }

            // Runs once per panel instance. Later calls keep the install type captured the first
            // time.
            if (!bHasLoaded)
            {
                _initInstallType = Global.ProductConfig.InstallType;
                if (Global.ProductConfig.InstallType.Equals(SourceCode.Install.Common.SC_Product.INSTALLTYPE.PATCHONLY))
                {
                    Global.bPatchInstaller = true;
                }
                bHasLoaded = true;
            }

            // Routes the tree's dependency warnings to tvComps_dependencyWarning, which opens the
            // issues overlay.
            tvComps.dependencyWarning += new SourceCode.TreeView.InstallerTreeViewEventHandler(tvComps_dependencyWarning);
        }

        private void setMaintenanceHelp()
        {
            if (Global_Setup.bModify)
            {
                _helpIndex = Global.Language.GetVariable("CONFIG_MODIFY_INDEX");
                _helpTopic = Global.Language.GetVariable("CONFIG_MODIFY_HELP");
            }
        }

        /// <summary>
        /// Shows the dependency issues for the node that raised the warning. The panel is created
        /// once per node name, added to panelIssues and reused after that. Back, Next and Cancel
        /// are hidden and Print and OK are shown. Main is told to wait for OK and to cancel back
        /// navigation, so the user can leave only through PanelOkAction or a deactivation.
        /// </summary>
        void tvComps_dependencyWarning(TreeNode tn)
        {
            if (_issuePanels.ContainsKey(tn.Name))
            {
                panel = _issuePanels[tn.Name];
            }
            else
            {
                panel = new DependencyIssuesPanel(tn.Name);
                _issuePanels.Add(tn.Name, panel);
                panelIssues.Controls.Add(panel);
            }

            _activePanelKey = tn.Name;

            Main main = this.ParentForm as Main;
            // Button visibility here is the reverse of what PanelOkAction and PanelDeActivate set,
            // and the three must stay in step.
            main.btnBack.Visible = false;
            main.btnNext.Visible = false;
            main.btnCancel.Visible = false;
            main.btnPrint.Visible = true;
            main.btnOk.Visible = true;
            panel.Visible = true;
            panelIssues.Visible = true;
            // The designer's SetChildIndex calls leave panelIssues behind tvComps and the labels.
            // BringToFront puts the docked overlay above them.
            panelIssues.BringToFront();
            subPanelActive = true;
            // These Main flags stay set until PanelOkAction or PanelDeActivate clears them.
            main.AwaitingPanelOK = true;
            main.CancelBackNavEvent = true;
        }

        /// <summary>
        /// Prints the issues panel last opened by a dependency warning.
        /// </summary>
        public override void PanelContentPrint()
        {
            (panel as DependencyIssuesPanel).PanelContentPrint();
        }

        /// <summary>
        /// Closes the issues overlay when OK is pressed. It clears Main's waiting and back-cancel
        /// flags, restores Back, Next and Cancel, hides Print and OK, and hides the active cached
        /// panel. The panel stays in _issuePanels for reuse.
        /// </summary>
        public override bool PanelOkAction()
        {
            Main main = this.ParentForm as Main;
            subPanelActive = false;
            main.AwaitingPanelOK = false;
            (this.ParentForm as Main).CancelBackNavEvent = false;
            main.btnBack.Visible = true;
            main.btnNext.Visible = true;
            main.btnOk.Visible = false;
            main.btnCancel.Visible = true;
            main.btnPrint.Visible = false;
            panelIssues.Visible = false;
            // _activePanelKey must still name the shown panel here. It is cleared only after that
            // panel is hidden.
            _issuePanels[_activePanelKey].Visible = false;
            _activePanelKey = string.Empty;
            return true;
        }



        /// <summary>
        /// Runs when the user moves on. The tree is first read into ComponentSelected; if nothing
        /// counts as a change, a message is shown and false is returned. Otherwise the install type
        /// is derived again, the following dialogs are rebuilt for it, and free space is checked,
        /// which returns false on a shortfall.
        /// </summary>
        public override bool FinishPanel()
        {
            #region settings
            if (!ValidateTreeView())
            {
                Global_Setup.MsgBox(this.ParentForm, Global.Language.GetVariable("CONFIG_COMPONENTS_ACTION"), Global.Language.GetVariable("CONFIG_MODIFY_HELP"), MessageBoxButtons.OK);
                return false;
            }

            #region  reset dialog on selection change
            // Clears dialog levels before Config.GetDialogs builds a new list for the chosen type.
            Global.ProductConfig.ResetDialogLevels();
            #endregion

            #region needs install and/or remove?

            // These three flags summarise the selection across all components. The chain after the
            // loop picks the install type from them.
            Boolean bInstall = false;
            Boolean bRemove = false;
            Boolean bUpdate = false;

            if (Global.bSilentInstall)
            {
                //Silent Installs overrule the installtype
                Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.NEW;
            }
            else
            {
                // Each component falls into one of three cases. Selected and not installed means
                // install. Selected, installed, not installable and without alternates means
                // remove. Installed but not selected means remove or update, depending on version.
                foreach (SC_Component comp in Global.ProductConfig.Components)
                {
                    if (comp.ComponentSelected)
                    {
                        // if its not installed and checked
                        if (!comp.ComponentInstalled)
                        {
                            // NewComponent is set to the negation of
                            // isAlternateComponentInstalled, which looks at the first component in
                            // the list that names any alternate.
                            if (isComponentAlternateForAnother(comp.ComponentType))
                            {
                                comp.NewComponent = !isAlternateComponentInstalled(comp.ComponentType);
                            }

                            bInstall = true;
                            SourceCodeLog.LogMsg(this.ToString(), comp.Name + " to install");
                        }

                        // if it is installed but not unchecked
                        else if (!comp.CanInstall && comp.AlternateComponents.Count == 0)
                        {
                            bRemove = true;
                            SourceCodeLog.LogMsg(this.ToString(), comp.Name + " to remove");
                        }
                    }
                    // if its installed but unchecked
                    else if (comp.ComponentInstalled)
                    {
                        // An installed, unselected component is weighed only when it cannot
                        // install, when CheckVersion of ProductVersion against its recorded
                        // version is at most zero, or when it has no updates. Otherwise none of
                        // the three flags changes for it.
                        if ((!comp.CanInstall || (Global.CheckVersion(this.ProductVersion, comp.CurrentInstalledVersion) <= 0)) || comp.Updates.Count <= 0)
                        {
                            // Compares ProductVersion with the version reported for the
                            // component's GUID. A result of zero, or a component that cannot
                            // install, means removal; any other result counts as an update.
                            int i = Global.CheckVersion(this.ProductVersion, InstallChecker.GetInstallVersionByGUID(comp.Guid));
                            if ((i == 0) || (!comp.CanInstall))
                            {
                                bRemove = true;
                                SourceCodeLog.LogMsg(this.ToString(), comp.Name + " to remove");
                            }
                            else
                            {
                                bUpdate = true;
                            }
                        }
                    }
                }

                // Example: one component selected and not installed, product installed, no update
                // and not PATCHONLY gives MODIFY. Only removals outside PATCHONLY give ALLREMOVE.
                // An install chosen under PATCHONLY turns the type into MODIFY and sets
                // bIsPatchChangedtoModify. With nothing to install on a patch installer the type
                // returns to PATCHONLY. If no branch matches, the type is left as it was.
                if (!bInstall && bRemove && Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.PATCHONLY)
                {
                    Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.ALLREMOVE;
                }
                else if (bInstall && Global.ProductConfig.ProductInstalled && !bUpdate && Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.PATCHONLY)
                {
                    Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.MODIFY;
                }
                else if (bInstall && Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.PATCHONLY)
                {
                    Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.MODIFY;
                    Global.bIsPatchChangedtoModify = true;
                }
                //DE69778
                else if (Global.bPatchInstaller && !bInstall)
                {
                    Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.PATCHONLY;
                }
            }

            #endregion

            // set new dialogs
            Config.GetDialogs((int)Global.ProductConfig.InstallType, Global.ProductConfig.UItype);
            (this.ParentForm as Main).ResetNextPanels(this, Global.aDialogs);
            // Recorded so that ActivatePanel can compare against it on return, and so that its
            // INVALIDSTATE/UNINSTALLONLY path can fall back to it.
            _installType = Global.ProductConfig.InstallType;

            // Disk space is checked after the install type and dialogs are set, so a false return
            // here leaves those changes in place.
            if (!ValidDiskSpace())
            {
                return false;
            }
            SourceCodeLog.LogMsg(this.ToString(), "There is enough disk space");

            #endregion

            return true;
        }

        /// <summary>
        /// Load handler wired in InitializeComponent. It turns off tree validation after
        /// localising.
        /// </summary>
        private void Components_Load(object sender, EventArgs e)
        {
            LocalizePanel();
            tvComps.Validating = false;
        }

        /// <summary>
        /// Builds the tree, may restore the starting install type, reapplies the Next state, and
        /// rebuilds the tree when the current type differs from the one last built for.
        /// INVALIDSTATE and UNINSTALLONLY are never kept: they are replaced by NEW on silent
        /// installs or by _installType, and the tree is rebuilt. ForceCancel is set on Main while
        /// the panel is active, and PanelDeActivate clears it.
        /// </summary>
        public override void ActivatePanel()
        {
            PopulateTreeView();

            // Example: start NEW, and FinishPanel switched to MODIFY and stored MODIFY in
            // _installType. On return the first build uses MODIFY, the type is restored to NEW,
            // NEW differs from MODIFY, so _installType becomes NEW and the tree is built again.
            if (bHasLoaded)
            {
                if (_initInstallType == SC_Product.INSTALLTYPE.NEW ||
                    _initInstallType == SC_Product.INSTALLTYPE.PATCHONLY)
                {
                    Global.ProductConfig.InstallType = _initInstallType;
                }
            }

            (this.ParentForm as Main).btnNext.enabled = _nextBtnEnabled;
            if (!Global.ProductConfig.InstallType.Equals(SC_Product.INSTALLTYPE.INVALIDSTATE) && !Global.ProductConfig.InstallType.Equals(SC_Product.INSTALLTYPE.UNINSTALLONLY))
            {
                if (_installType != Global.ProductConfig.InstallType)
                {
                    _installType = Global.ProductConfig.InstallType;
                    PopulateTreeView();
                }
            }
            else
            {
                if (Global.bSilentInstall)
                {
                    Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.NEW;
                }
                else
                {
                    Global.ProductConfig.InstallType = _installType;
                }
                PopulateTreeView();
            }


            (this.ParentForm as Main).ForceCancel = true;
            base.ActivatePanel();
        }

        /// <summary>
        /// Clears ForceCancel. If an issues panel is open, it closes it and restores the buttons as
        /// PanelOkAction does, except that Next follows _panelCanProceed. The base deactivation
        /// runs only when no overlay was open.
        /// </summary>
        public override void PanelDeActivate()
        {
            Main main = this.ParentForm as Main;
            main.ForceCancel = false;
            if (subPanelActive)
            {
                subPanelActive = false;
                main.AwaitingPanelOK = false;
                main.btnBack.Visible = true;
                main.btnNext.Visible = this._panelCanProceed;
                main.btnOk.Visible = false;
                main.btnCancel.Visible = true;
                main.btnPrint.Visible = false;
                panelIssues.Visible = false;
                _issuePanels[_activePanelKey].Visible = false;
                _activePanelKey = string.Empty;
            }
            else
            {
                base.PanelDeActivate();
            }
        }

        #region PopulateTreeView
        /// <summary>
        /// Rebuilds the tree from freshly generated XML. GenerateTreeViewXml must run first because
        /// it sets _checkFail, which decides the Next state and the info text: CONFIG_INFO3 for a
        /// failed PATCHONLY, CONFIG_INFO2 for other failures, and CONFIG_INFO otherwise.
        /// </summary>
        private void PopulateTreeView()
        {
            #region dynamic xml

            string xmlTreeView = GenerateTreeViewXml();
            #endregion

            if (_checkFail)
            {
                _nextBtnEnabled = false;

                if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.PATCHONLY)
                {
                    lblInfo.Text = Global.Language.GetVariable("CONFIG_INFO3");
                }
                else
                {
                    lblInfo.Text = Global.Language.GetVariable("CONFIG_INFO2");
                }
            }
            else
            {
                // Even without a failure, Next is disabled when the type is PatchInstall.
                _nextBtnEnabled = Global.ProductConfig.InstallType.Equals(SC_Product.INSTALLTYPE.PatchInstall) ? false : true;
                lblInfo.Text = Global.Language.GetVariable("CONFIG_INFO");
            }

            (this.ParentForm as Main).btnNext.enabled = _nextBtnEnabled;

            // The tree is cleared and reloaded from the XML on each call, and each entry of its
            // Nodes is then expanded.
            tvComps.Clear();
            tvComps.CheckBoxes = false;
            tvComps.Cursor = System.Windows.Forms.Cursors.Hand;

            var xml = new XmlDocument();
            xml.LoadXml(xmlTreeView);

            tvComps.Load(xml);
            foreach (TreeNode node in tvComps.Nodes)
            {
                node.Expand();
            }
        }

        /// <summary>
        /// Builds the tree XML. It has a Product root and one CAT element per category that shows
        /// at least one component. Under each CAT is one element per component, named by its
        /// ComponentType, with dependants nested inside by GetDependancyInfo. Both flags are
        /// cleared at the start and then set here and in the nested calls. It also writes
        /// ComponentSelected on components as a side effect.
        /// </summary>
        private string GenerateTreeViewXml()
        {
            _dependantsNotMet = false;
            _checkFail = false;

            string sXml = string.Empty;

            #region Native Xml

            // Product and CAT names get five trailing spaces. Their attributes follow the same set
            // used on component elements.
            sXml = "<Product name=\"" + Global.ProductConfig.Name + "     \" ico=\"14\" installed=\"false\" required=\"false\" selected=\"\" >";

            // Every component is visited once per category. Steps that do not test the category,
            // such as the ComponentSelected updates and the check near the end, therefore repeat
            // for each category.
            foreach (KeyValuePair<int, string> catPair in Global.ProductConfig.Categories)
            {
                int iComponentCount = 0;

                string sCat = "<CAT name=\"" + Global.ProductConfig.GetCategory(catPair.Key) + "     \" ico=\"1\" installed=\"false\" required=\"false\" selected=\"\" >";

                foreach (SC_Component component in Global.ProductConfig.Components)
                {
                    // A component counts as an alternate only if some component lists this type
                    // among its alternates, this type can install, and the listing component is
                    // installed.
                    bool bIsAlternate = isComponentAlternateForAnother(component.ComponentType);

                    // A component is considered when its MSI file exists, it lists no alternates
                    // and the type is not PATCHONLY. It is also considered when it is installed,
                    // or when it is an alternate whose MSI exists. All others are left out of the
                    // tree.
                    if (((File.Exists(component.Msi)) && (component.AlternateComponents.Count == 0) && (Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.PATCHONLY)) || (component.ComponentInstalled || (bIsAlternate && File.Exists(component.Msi))))
                    {
                        #region decider

                        string sAddStr = string.Empty;
                        string sCompName = component.Name;
                        bool bAction = false;

                        // Under a Patch licence, required starts from CanInstall; otherwise it
                        // starts false.
                        if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.Patch)))
                        {
                            bAction = component.CanInstall;
                        }

                        // Selects the full decision path. MODIFY and installed components always
                        // pass, and the last group is true for any PatchInstall, WebOnly or
                        // ServerOnly type. The else branch is therefore reached only for
                        // uninstalled, non-Required components under other types, such as NEW or
                        // PATCHONLY.
                        if (
                          (component.ComponentInstalled)
                          ||
                          (AinB(SetupTypes.Required, component.SetupType))
                          ||
                          (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.MODIFY)
                          ||
                          ((Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.NewInstall) && (AinB(SetupTypes.UIRequired, component.SetupType)))
                          ||
                          ((Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.PatchInstall) && (AinB(SetupTypes.UIRequired, component.SetupType)))
                          ||
                          ((Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.WebOnly) && (AinB(SetupTypes.Web, component.SetupType)))
                          ||
                          ((Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.ServerOnly) && (AinB(SetupTypes.Web, component.SetupType)))
                          ||
                          ((!component.ComponentInstalled) && (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.NewInstall))
                          ||
                          ((Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.PatchInstall) ||
                          (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.WebOnly) ||
                          (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.ServerOnly)))
                        {
                            //custom tree changes for required update product
                            if (component.DependantType.Equals(string.Empty))
                            {
                                // Only components with an empty DependantType are placed at this
                                // level; the others appear nested through GetDependancyInfo. This
                                // first case covers Required components, UIRequired+Mandatory ones
                                // under NewInstall, ServerInstall or PatchInstall, and
                                // Web+Mandatory ones under WebOnly or ServerOnly. By operator
                                // precedence, the trailing not-modify, not-installed and
                                // CanInstall tests bind only to the WebOnly/ServerOnly group.
                                if ((AinB(SetupTypes.Required, component.SetupType))
                                || (((Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.NewInstall) || (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.ServerInstall) || (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.PatchInstall)) && (AinB(SetupTypes.UIRequired, component.SetupType)) && (AinB(SetupTypes.Mandatory, component.SetupType)))
                                || ((Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.WebOnly) || (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.ServerOnly)) && (AinB(SetupTypes.Web, component.SetupType)) && (AinB(SetupTypes.Mandatory, component.SetupType)) &&
                                  (Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.MODIFY) && (!component.ComponentInstalled) && (component.CanInstall) && (component.DependantType.Equals(string.Empty)))
                                {

                                    #region Check if Dependants are met
                                    // A component that can neither install nor is installed gets
                                    // the check-dependencies suffix and sets _dependantsNotMet.
                                    // Installable or installed ones are preselected.
                                    if (!component.CanInstall && !component.ComponentInstalled)
                                    {
                                        sCompName = sCompName + " - " + Global.Language.GetVariable("CONFIG_CHECK_DEPENDANCIES");
                                        _dependantsNotMet = true;
                                    }

                                    if (component.CanInstall || component.ComponentInstalled)
                                    {
                                        component.ComponentSelected = true;
                                    }
                                    #endregion

                                    // Outside silent installs, this marks required and adds the
                                    // CONFIG_REQUIRED label for UIRequired+Mandatory components
                                    // under NewInstall or PatchInstall and Web+Mandatory ones
                                    // under WebOnly or ServerOnly. ServerInstall passes the outer
                                    // test but not this one.
                                    if ((((Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.NewInstall) || (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.PatchInstall)) && (AinB(SetupTypes.UIRequired, component.SetupType)) && (AinB(SetupTypes.Mandatory, component.SetupType)) ||
                                        ((Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.WebOnly) || (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.ServerOnly)) && (AinB(SetupTypes.Web, component.SetupType)) && (AinB(SetupTypes.Mandatory, component.SetupType)))
                                      && (!Global.bSilentInstall))
                                    {
                                        bAction = true;

                                        sCompName += " (" + Global.Language.GetVariable("CONFIG_REQUIRED") + ")";
                                    }
                                }
                                else if (AinB(SetupTypes.Required, component.SetupType) &&
                                   (component.ComponentInstalled))
                                {
                                    bAction = true;
                                }
                                else if (component.ComponentInstalled)
                                {
                                    // An installed component that can install is forced required
                                    // under PATCHONLY. Under PATCHONLY, an installed component
                                    // without alternates that cannot install is labelled unmet and
                                    // sets _dependantsNotMet.
                                    if ((Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.PATCHONLY) && component.CanInstall)
                                    {
                                        bAction = true;
                                    }
                                    else
                                    {
                                        if (component.AlternateComponents.Count > 0)
                                        {
                                            sAddStr = " (" + Global.Language.GetVariable("CONFIG_REMOVE") + ")";
                                        }
                                        else
                                        {
                                            if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.PATCHONLY)
                                            {
                                                sCompName = sCompName + " - " + Global.Language.GetVariable("CONFIG_CHECK_DEPENDANCIES");
                                                _dependantsNotMet = true;
                                            }
                                        }
                                    }
                                }
                                else if (component.CanInstall)
                                {
                                    sAddStr = " (" + Global.Language.GetVariable("CONFIG_INSTALL") + ")";
                                }
                                else if (!component.CanInstall && !component.ComponentInstalled)
                                {
                                    // A component that can neither install nor is installed is
                                    // deselected and labelled. If it is Mandatory outside a
                                    // modify, it is also forced required and sets
                                    // _dependantsNotMet, with the CONFIG_REQUIRED label under the
                                    // same type rules as above.
                                    sCompName = sCompName + " - " + Global.Language.GetVariable("CONFIG_CHECK_DEPENDANCIES");
                                    component.ComponentSelected = false;

                                    if (AinB(SetupTypes.Mandatory, component.SetupType) &&
                                        Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.MODIFY)
                                    {
                                        bAction = true;


                                        if (((Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.NewInstall) || (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.PatchInstall)) && (AinB(SetupTypes.UIRequired, component.SetupType)) && (AinB(SetupTypes.Mandatory, component.SetupType)) ||
                                            ((Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.WebOnly) || (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.ServerOnly)) && (AinB(SetupTypes.Web, component.SetupType)) && (AinB(SetupTypes.Mandatory, component.SetupType)))
                                        {
                                            sCompName += " (" + Global.Language.GetVariable("CONFIG_REQUIRED") + ")";
                                        }
                                        _dependantsNotMet = true;
                                    }
                                }

                                // Silent installs of installed components, and all Required
                                // components, end up required. If nothing above set required, the
                                // CONFIG_REQUIRED label is added here. The modify test reads
                                // _installType, the type the tree was last built for, not the
                                // current type. Example: a Required component that is not
                                // installed and cannot install stays unselected, so here it sets
                                // _checkFail unless it is Hidden.
                                if ((component.ComponentInstalled && Global.bSilentInstall) ||
                                UIDecisionMaker.AinB(SetupTypes.Required, component.SetupType))
                                {
                                    if (!bAction)
                                    {
                                        bAction = true;

                                        if (!component.ComponentSelected &&
                                              _installType != SC_Product.INSTALLTYPE.MODIFY &&
                                              !UIDecisionMaker.AinB(SetupTypes.Hidden, component.SetupType))
                                        {
                                            _checkFail = true;
                                        }
                                        sCompName += " (" + Global.Language.GetVariable("CONFIG_REQUIRED") + ")";
                                    }
                                }


                                #region Add the node
                                SC_Component comp = component;

                                // The node is emitted only for the category being built. Before
                                // that, a selected component that cannot install is deselected.
                                if (comp.ComponentCategory.Equals(catPair.Key))
                                {
                                    if (comp.ComponentSelected)
                                    {
                                        if (!(comp.CanInstall))
                                        {
                                            comp.ComponentSelected = false;
                                        }
                                    }

                                    // The update label goes on a required PATCHONLY component when
                                    // CheckVersion of its installed version against the product
                                    // version is negative. It also goes on an installed Required
                                    // component that has updates.
                                    if ((Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.PATCHONLY && bAction == true && (Global.CheckVersion(InstallChecker.GetInstallVersionByGUID(component.Guid), Global.ProductConfig.Version) < 0)) || ((UIDecisionMaker.AinB(SetupTypes.Required, component.SetupType) && component.Updates.Count > 0 && component.ComponentInstalled)))
                                    {
                                        sCompName = sCompName + " (" + Global.Language.GetVariable("COMPONENTS_UPDATE") + ")";
                                    }
                                    // Attributes carry the display name, an icon code from the
                                    // bool overload, and installed, required, selected and
                                    // oneChildRequired as bool text. The dependant elements from
                                    // GetDependancyInfo go inside the element.
                                    sCat += "<" + comp.ComponentType + " name=\"" + sCompName + "\" ico=\"" +
                                        GetDependancyInfo(comp.CanInstall, comp.ComponentInstalled, bAction, comp.Updates.Count > 0) + "\" installed=\"" + comp.ComponentInstalled + "\" required=\"" + bAction.ToString() + "\" selected=\"" + comp.ComponentSelected.ToString() + "\" oneChildRequired=\"" + comp.OneChildRequired.ToString() + "\" >" +
                                        GetDependancyInfo(comp.ComponentType) +
                                        "</" + comp.ComponentType + " >";
                                    iComponentCount++;
                                }

                                #endregion
                            }
                        }
                        else if (component.ComponentCategory.Equals(catPair.Key) && component.DependantType.Equals(string.Empty))
                        {
                            #region Check if Dependencies are met

                            // For the other top-level components in this category, only the name
                            // may change, getting the check-dependencies suffix when a component
                            // neither installs nor is installed. Required is whatever bAction
                            // holds here: CanInstall under a Patch licence, false otherwise.
                            if (!component.CanInstall && !component.ComponentInstalled)
                            {
                                sCompName = sCompName + " - " + Global.Language.GetVariable("CONFIG_CHECK_DEPENDANCIES");
                            }
                            else if (component.ComponentInstalled)
                            {
                                sAddStr = sAddStr + " (" + Global.Language.GetVariable("CONFIG_REMOVE") + ")";

                            }
                            else
                            {
                                // not installed but is met
                                sAddStr = sAddStr + " (" + Global.Language.GetVariable("CONFIG_INSTALL") + ")";
                            }


                            sCat += "<" + component.ComponentType + " name=\"" + sCompName + "\" ico=\"" +
                                    GetDependancyInfo(component.CanInstall, component.ComponentInstalled, bAction, component.Updates.Count > 0) + "\" installed=\"" + component.ComponentInstalled + "\" required=\"" + bAction.ToString() + "\" selected=\"" + component.ComponentSelected.ToString() + "\" oneChildRequired=\"" + component.OneChildRequired.ToString() + "\" >" +
                                    GetDependancyInfo(component.ComponentType) +
                                    "</" + component.ComponentType + " >";
                            iComponentCount++;
                            #endregion
                        }



                        // Outside the category test, so this runs on every category pass. The
                        // equality needs SetupType to be exactly Required with no other flags;
                        // such a component that can install but is not installed sets _checkFail
                        // when the tree was last built for MODIFY.
                        if ((component.SetupType == SetupTypes.Required)) //DE60024
                            if ((component.CanInstall && !component.ComponentInstalled && _installType == SC_Product.INSTALLTYPE.MODIFY))
                            {
                                _checkFail = true;
                            }
                        #endregion
                    }

                }

                #region Close off category block

                // The category element is closed, and it is kept only if at least one component
                // element was added to it. Empty categories do not appear in the tree.
                sCat = sCat + "</CAT>";

                if (iComponentCount > 0)
                {
                    sXml = sXml + sCat;
                }

                #endregion
            }

            sXml = sXml + "</Product>";
            #endregion


            return sXml;
        }

        /// <summary>
        /// Scans all components for one that lists sCompType among its alternates. It returns true
        /// at the first such listing where the component of type sCompType can install and the
        /// listing component is installed. GetComponent is called for both types.
        /// </summary>
        private static bool isComponentAlternateForAnother(string sCompType)
        {
            foreach (SC_Component comp in Global.ProductConfig.Components)
            {
                if (comp.AlternateComponents.Count > 0)
                {
                    foreach (string altComp in comp.AlternateComponents)
                    {
                        if ((altComp.Equals(sCompType))
                            && Global.ProductConfig.GetComponent(sCompType).CanInstall
                            && Global.ProductConfig.GetComponent(comp.ComponentType).ComponentInstalled)                            
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the installed state, via GetComponent on its type, of the first component in the
        /// list that has any alternates; sCompType is not compared. Returns false when no component
        /// has alternates.
        /// </summary>
        private static bool isAlternateComponentInstalled(string sCompType)
        {
            bool bInstalled;

            foreach (SC_Component comp in Global.ProductConfig.Components)
            {
                if (comp.AlternateComponents.Count > 0)
                {
                    foreach (string altComp in comp.AlternateComponents)
                    {
                        bInstalled = Global.ProductConfig.GetComponent(comp.ComponentType).ComponentInstalled;
                        return bInstalled;
                    }
                }
            }

            bInstalled = false;
            return bInstalled;
        }

        /// <summary>
        /// Builds the XML for components whose DependantType equals sType, to be nested inside that
        /// component's element. An empty sType yields empty text. Candidates pass the same
        /// file/installed filter as in GenerateTreeViewXml, but the alternate test uses sType, the
        /// parent, for every candidate. Each dependant is written as a self-closing element, so
        /// nesting is only one level deep.
        /// </summary>
        private string GetDependancyInfo(string sType)
        {
            if (sType.Equals(string.Empty)) return string.Empty;

            string sXml = string.Empty;
            bool bDependantVisable = false;
            bool bIsRequired = false;
            bool bPrevDependantsNotMet = _dependantsNotMet;
            bool bPrevCheckFail = _checkFail;
            bool bIsAlternate = isComponentAlternateForAnother(sType);

            foreach (SC_Component component in Global.ProductConfig.Components)
            {
                if (((File.Exists(component.Msi)) && (component.AlternateComponents.Count == 0) && (Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.PATCHONLY)) || (component.ComponentInstalled || (bIsAlternate && File.Exists(component.Msi))))
                {
                    if (component.DependantType.Equals(sType))
                    {
                        string sAddStr = string.Empty;
                        string sCompName = component.Name;
                        // Reset for each dependant. It is the value written to required and passed
                        // to the icon overload.
                        bIsRequired = false;

                        // Broader than the top-level test. It also admits PATCHONLY with an
                        // existing MSI, and any NEW, Repair or Reinstall type. Dependants that
                        // fail it are left out.
                        if (component.ComponentInstalled ||
                            AinB(SetupTypes.Required, component.SetupType) ||
                            Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.MODIFY ||
                            (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.PATCHONLY && File.Exists(component.Msi)) ||
                            (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.NewInstall && AinB(SetupTypes.UIRequired, component.SetupType)) ||
                            (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.PatchInstall && AinB(SetupTypes.UIRequired, component.SetupType)) ||
                            (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.WebOnly && AinB(SetupTypes.Web, component.SetupType)) ||
                            (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.ServerOnly && AinB(SetupTypes.Web, component.SetupType)) ||
                            (!component.ComponentInstalled && Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.NewInstall) ||
                            ((Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.NEW) ||
                            (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Repair) ||
                            (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Reinstall) ||
                            (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.PatchInstall) ||
                            (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.WebOnly) ||
                            (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.ServerOnly)))
                        {
                            // Same first-case rule as at the top level. Required;
                            // UIRequired+Mandatory under NewInstall or PatchInstall; or
                            // Web+Mandatory under WebOnly or ServerOnly when it can install, is
                            // not installed and the type is not a modify.
                            if (AinB(SetupTypes.Required, component.SetupType) ||
                              (((Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.NewInstall) || (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.PatchInstall)) && (AinB(SetupTypes.UIRequired, component.SetupType)) && (AinB(SetupTypes.Mandatory, component.SetupType))) ||
                              ((Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.WebOnly) || (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.ServerOnly)) && (AinB(SetupTypes.Web, component.SetupType)) && (AinB(SetupTypes.Mandatory, component.SetupType))
                              && (Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.MODIFY) && (!component.ComponentInstalled) && (component.CanInstall))
                            {
                                // An unmet dependant is flagged only if none of its
                                // OtherValidComponents can install or is installed. One such
                                // component is enough to skip the label and the flag.
                                if ((!component.CanInstall) && (!component.ComponentInstalled))
                                {
                                    //check if alternate component exists in current setup
                                    bool bAlternateConfigurationExists = false;
                                    if (component.OtherValidComponents.Count > 0)
                                    {
                                        foreach (string sCompOtherType in component.OtherValidComponents)
                                        {
                                            SC_Component compOther = Global.ProductConfig.GetComponent(sCompOtherType);

                                            if(compOther.CanInstall || compOther.ComponentInstalled)
                                            {
                                                bAlternateConfigurationExists = true;
                                                break;
                                            }
                                        }
                                    }

                                    if (!bAlternateConfigurationExists)
                                    {
                                        sCompName = sCompName + " - " + Global.Language.GetVariable("CONFIG_CHECK_DEPENDANCIES");

                                        _dependantsNotMet = true;
                                    }
                                }

                                // When both the dependant and its parent can install or are
                                // installed, the dependant is preselected and sets
                                // bDependantVisable. It may also be labelled for update and marked
                                // required before it is written, and continue skips the fallback
                                // below.
                                if ((component.CanInstall ||
                                    component.ComponentInstalled))
                                {
                                    if (Global.ProductConfig.GetComponent(component.DependantType).CanInstall ||
                                        Global.ProductConfig.GetComponent(component.DependantType).ComponentInstalled)
                                    {
                                        bDependantVisable = true;

                                        component.ComponentSelected = true;

                                        if ((AinB(SetupTypes.Required, component.SetupType) && component.ComponentInstalled))
                                        {
                                            if ((Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.PATCHONLY && component.CanInstall &&
                                             (UIDecisionMaker.AinB(SetupTypes.Required, component.SetupType) ||
                                             Global.CheckVersion(InstallChecker.GetInstallVersionByGUID(component.Guid), Global.ProductConfig.Version) < 0)) ||
                                            ((UIDecisionMaker.AinB(SetupTypes.Required, component.SetupType) && component.Updates.Count > 0)))
                                            {
                                                sCompName = sCompName + " (" + Global.Language.GetVariable("COMPONENTS_UPDATE") + ")";
                                            }

                                            bIsRequired = true;

                                        }

                                        if ((component.ComponentInstalled && Global.bSilentInstall) ||
                                        UIDecisionMaker.AinB(SetupTypes.Required, component.SetupType))
                                        {
                                            bIsRequired = true;
                                        }

                                        sXml += "<" + component.ComponentType + " name=\"" + sCompName + "\" ico=\"" +
                                                GetDependancyInfo(component.CanInstall, component.ComponentInstalled, bIsRequired, component.Updates.Count > 0) + "\" installed=\"" + component.ComponentInstalled + "\" required=\"" + bIsRequired.ToString() + "\" selected=\"" + component.ComponentSelected.ToString() + "\" oneChildRequired=\"" + component.OneChildRequired.ToString() + "\" />";
                                        continue;
                                    }
                                }

                                // Fallback for first-case dependants not written above. They are
                                // deselected, and the icon's met input is true only when both
                                // parent and dependant can install.
                                component.ComponentSelected = false;
                                sAddStr = " (" + Global.Language.GetVariable("CONFIG_INSTALL") + ")";
                                sXml += "<" + component.ComponentType + " name=\"" + sCompName + "\" ico=\"" +
                                        GetDependancyInfo(Global.ProductConfig.GetComponent(component.DependantType).CanInstall && component.CanInstall, component.ComponentInstalled, bIsRequired, component.Updates.Count > 0) + "\" installed=\"" + component.ComponentInstalled + "\" required=\"" + bIsRequired.ToString() + "\" selected=\"" + component.ComponentSelected.ToString() + "\" oneChildRequired=\"" + component.OneChildRequired.ToString() + "\" />";
                            }
                            else
                            {
                                // Remaining dependants follow the top-level pattern. Installed
                                // Required ones are required. Installed ones under PATCHONLY are
                                // required. Installable ones take the parent's CanInstall as the
                                // icon's met input. The rest are labelled unmet.
                                if ((AinB(SetupTypes.Required, component.SetupType) &&
                                      (component.ComponentInstalled)))
                                {
                                    bIsRequired = true;

                                    if ((Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.PATCHONLY &&
                                     ((UIDecisionMaker.AinB(SetupTypes.Required, component.SetupType) ||
                                     Global.CheckVersion(InstallChecker.GetInstallVersionByGUID(component.Guid), Global.ProductConfig.Version) < 0)) ||
                                    ((UIDecisionMaker.AinB(SetupTypes.Required, component.SetupType)) && component.Updates.Count > 0)))
                                    {
                                        sCompName = sCompName + " (" + Global.Language.GetVariable("COMPONENTS_UPDATE") + ")";
                                    }
                                    sXml += "<" + component.ComponentType + " name=\"" + sCompName + "\" ico=\"" +
                                            GetDependancyInfo(component.CanInstall, component.ComponentInstalled, bIsRequired, component.Updates.Count > 0) + "\" installed=\"" + component.ComponentInstalled + "\" required=\"" + bIsRequired.ToString() + "\" selected=\"" + component.ComponentSelected.ToString() + "\" oneChildRequired=\"" + component.OneChildRequired.ToString() + "\" />";
                                }
                                else if (component.ComponentInstalled)
                                {
                                    if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.PATCHONLY)
                                    {
                                        bIsRequired = true;
                                    }

                                    if ((Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.PATCHONLY && component.CanInstall &&
                                    ((UIDecisionMaker.AinB(SetupTypes.Required, component.SetupType)) || Global.CheckVersion(InstallChecker.GetInstallVersionByGUID(component.Guid), Global.ProductConfig.Version) < 0)) ||
                                   ((UIDecisionMaker.AinB(SetupTypes.Required, component.SetupType)) && component.Updates.Count > 0))
                                    {
                                        sCompName = sCompName + " (" + Global.Language.GetVariable("COMPONENTS_UPDATE") + ")";
                                    }
                                    else
                                    {
                                        // In a silent install, an installed dependant without an
                                        // update label is marked required.
                                        if (Global.bSilentInstall)
                                        {
                                            bIsRequired = true;
                                        }

                                        if (component.AlternateComponents.Count > 0)
                                        {
                                            sAddStr = " (" + Global.Language.GetVariable("CONFIG_REMOVE") + ")";
                                        }
                                        else
                                        {
                                            if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.PATCHONLY)
                                            {
                                                sCompName = sCompName + " - " + Global.Language.GetVariable("CONFIG_CHECK_DEPENDANCIES");
                                                _dependantsNotMet = true;
                                            }
                                        }
                                    }

                                    sXml += "<" + component.ComponentType + " name=\"" + sCompName + "\" ico=\"" +
                                            GetDependancyInfo(component.CanInstall, component.ComponentInstalled, bIsRequired, component.Updates.Count > 0) + "\" installed=\"" + component.ComponentInstalled + "\" required=\"" + bIsRequired.ToString() + "\" selected=\"" + component.ComponentSelected.ToString() + "\" oneChildRequired=\"" + component.OneChildRequired.ToString() + "\" />";
                                }
                                else if (component.CanInstall)
                                {
                                    if ((Global.ProductConfig.GetComponent(component.DependantType).CanInstall ||
                                         Global.ProductConfig.GetComponent(component.DependantType).ComponentInstalled))
                                    {
                                        sAddStr = " (" + Global.Language.GetVariable("CONFIG_INSTALL") + ")";
                                        bIsRequired = false;
                                    }

                                    sXml += "<" + component.ComponentType + " name=\"" + sCompName + "\" ico=\"" +
                                            GetDependancyInfo(Global.ProductConfig.GetComponent(component.DependantType).CanInstall, component.ComponentInstalled, bIsRequired, component.Updates.Count > 0) + "\" installed=\"" + component.ComponentInstalled + "\" required=\"" + bIsRequired.ToString() + "\" selected=\"" + component.ComponentSelected.ToString() + "\" oneChildRequired=\"" + component.OneChildRequired.ToString() + "\" />";
                                }
                                else if (!component.CanInstall && !component.ComponentInstalled)
                                {
                                    sCompName = sCompName + " - " + Global.Language.GetVariable("CONFIG_CHECK_DEPENDANCIES");
                                    component.ComponentSelected = false;

                                    // Unmet, uninstalled dependants set _dependantsNotMet only
                                    // outside NEW and MODIFY.
                                    if (Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.NEW &&
                                        Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.MODIFY)
                                    {
                                        _dependantsNotMet = true;
                                    }

                                    sXml += "<" + component.ComponentType + " name=\"" + sCompName + "\" ico=\"" +
                                            GetDependancyInfo(component.CanInstall, component.ComponentInstalled, bIsRequired, component.Updates.Count > 0) + "\" installed=\"" + component.ComponentInstalled + "\" required=\"" + bIsRequired.ToString() + "\" selected=\"" + component.ComponentSelected.ToString() + "\" oneChildRequired=\"" + component.OneChildRequired.ToString() + "\" />";
                                }
                                else
                                {
                                    sXml += "<" + component.ComponentType + " name=\"" + sCompName + "\" ico=\"" +
                                            GetDependancyInfo(component.CanInstall, component.ComponentInstalled, bIsRequired, component.Updates.Count > 0) + "\" installed=\"" + component.ComponentInstalled + "\" required=\"" + bIsRequired.ToString() + "\" selected=\"" + component.ComponentSelected.ToString() + "\" oneChildRequired=\"" + component.OneChildRequired.ToString() + "\" />";
                                }
                            }
                        }
                    }
                }
            }

            // If any dependant of sType was shown as selectable, both flags go back to the values
            // they held when this method was entered. Values set earlier in the tree build, for
            // other components, are kept.
            if (bDependantVisable)
            {
                _dependantsNotMet = bPrevDependantsNotMet;
                _checkFail = bPrevCheckFail;
            }
            return sXml;
        }

        /// <summary>
        /// Maps four states to an icon code string, tested in order. Installed, met, required and
        /// with updates gives 19. Not met and not installed gives 11. Not met but installed gives
        /// 18. Met, not required and installed gives 5. Met, not required and not installed gives
        /// 6. Met, required and not installed gives 12. Met, required and installed without updates
        /// gives 13.
        /// </summary>
        private string GetDependancyInfo(bool bMet, bool bInstalled, bool bRequired, bool bUpdatesAvailable)
        {
            if (bInstalled && bUpdatesAvailable && bRequired && bMet)
            {
                return "19";
            }
            if (!bMet && !bInstalled)
            {
                return "11";
            }
            if (!bMet)
            {
                if (bInstalled)
                {
                    return "18";
                }
            }
            if (!bRequired)
            {
                if (bInstalled)
                {
                    return "5";
                }
            }
            if (!bRequired && !bInstalled)
            {
                return "6";
            }
            if (bRequired && !bInstalled)
            {
                return "12";
            }

            if (bRequired)
            {
                if (bInstalled)
                {
                    return ("13");
                }
            }
            return "5";
        }

        /// <summary>
        /// True when every flag set in A is also set in B. Example: A = Required, B = Required |
        /// Web gives true; A = Required | Web, B = Web gives false.
        /// </summary>
        public bool AinB(SetupTypes A, SetupTypes B)
        {
            if (A.GetType() != B.GetType())
                return false;
            return (A & B) == A;
        }
        /// <summary>
        /// Compares an estimate of needed space with free space on the install directory's drive,
        /// in units of 1024×1000 bytes. MsiFileCost values are summed and compared directly with
        /// that figure. Needed space is the cost of each selected, uninstalled component, minus the
        /// cost of each selected, installed one, plus the largest single cost as a buffer.
        /// </summary>
        private bool ValidDiskSpace()
        {
            ulong FreeBytesAvailable;
            ulong TotalNumberOfBytes;
            ulong TotalNumberOfFreeBytes;

            // Path.GetPathRoot reduces InstallDir to its drive root, for example C:\ for a folder
            // on drive C.
            GetDiskFreeSpaceEx(Path.GetPathRoot(Global.ProductConfig.InstallDir),
              out FreeBytesAvailable,
              out TotalNumberOfBytes,
              out TotalNumberOfFreeBytes);

            // Integer division happens before conversion. Example: 5,242,880,000 free bytes / 1024
            // = 5,120,000, then / 1000 = 5,120.
            Double availSpace = TotalNumberOfFreeBytes / 1024 / 1000;
            Double reqSpace = 0;
            Double comSpace = 0;

            //get max required space
            foreach (SC_Component comp in Global.ProductConfig.Components)
            {
                // Tracks the largest MsiFileCost of any component, selected or not.
                if (comp.MsiFileCost > reqSpace)
                {
                    reqSpace = comp.MsiFileCost;
                }

                // Selected, uninstalled components add their cost and selected, installed ones
                // subtract it. Unselected ones add nothing.
                if (!comp.ComponentInstalled && comp.ComponentSelected)
                {
                    comSpace = comSpace + comp.MsiFileCost;
                }
                else if (comp.ComponentInstalled && comp.ComponentSelected)
                {
                    comSpace = comSpace - comp.MsiFileCost;
                }

            }

            //add safe buffer space
            comSpace = comSpace + reqSpace;

            // Example: costs 100 (selected, new), 40 (selected, installed) and 300 (unselected)
            // give 100 − 40 + 300 = 360, which must be below the free figure. On failure, the
            // message is filled with the needed amount and the shortfall, each rounded to an
            // integer by Convert.ToInt32.
            if (comSpace < availSpace)
            {
                SourceCodeLog.LogMsg(this.ToString(), "Space required:" + comSpace.ToString() + ". Space available:" + availSpace.ToString());
                return true;
            }
            else
            {
                SourceCodeLog.LogMsg(this.ToString(), string.Format(Global.Language.GetVariable("CONFIG_NO_SPACE"), Convert.ToInt32(comSpace).ToString(), Convert.ToInt32(comSpace - availSpace).ToString()));
                Global_Setup.MsgBox(this.ParentForm, string.Format(Global.Language.GetVariable("CONFIG_NO_SPACE"), Convert.ToInt32(comSpace).ToString(), Convert.ToInt32(comSpace - availSpace).ToString()), Global.Language.GetVariable("CONFIG_NO_SPACE_HEADING"), MessageBoxButtons.OK);
                return false;
            }
        }
        /// <summary>
        /// Reads the tree back into ComponentSelected and reports whether any node counts as a
        /// change. All components are deselected first, so only nodes that pass the tests below end
        /// up selected. Any exception for a node is swallowed and that node skipped.
        /// </summary>
        private bool ValidateTreeView()
        {
            #region new logic
            bool validate = false;
            foreach (SC_Component component in Global.ProductConfig.Components)
            {
                component.ComponentSelected = false;
            }

            foreach (TreeNode tn in tvComps.Nodes)
            {
                try
                {

                    SC_Component component = Global.ProductConfig.GetComponent(tn.Name);
                    if (component.ComponentType != null)
                    {
                        // In silent or PATCHONLY mode, any checked node counts.
                        if (Global.bSilentInstall || Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.PATCHONLY)
                        {
                            if (tn.Checked)
                            {
                                tvComps.Valid = true;
                                component.ComponentSelected = true;
                                validate = true;
                            }
                        }

                        else if (
                        (tn.Checked && component.CanInstall &&
                            !(component.ComponentInstalled) && component.CustomType != CustomInstallLevel.Required && Global.CheckVersion(this.ProductVersion, component.CurrentInstalledVersion) != 0) || // component available to install and not currently
                            (!tn.Checked && component.ComponentInstalled) ||// if its installed and unchecked
                            (tn.Checked && Global.CheckVersion(this.ProductVersion, component.CurrentInstalledVersion) > 0 && component.Updates.Count > 0)) // if it is installed with a version greater than current version AND its checked. this takes care of a revert to original configuration event)
                        {
                            // Otherwise a node counts in three cases. It is checked, can install,
                            // is not installed, is not CustomInstallLevel.Required, and
                            // CheckVersion of ProductVersion against its recorded version is
                            // non-zero. It is installed but unchecked, so ComponentSelected
                            // becomes true for an unchecked node. Or it is checked, that
                            // comparison is positive, and it has updates.
                            tvComps.Valid = true;
                            component.ComponentSelected = true;
                            validate = true;
                        }
                    }
                }
                catch { }
            }
            // False when no node counted. FinishPanel then shows CONFIG_COMPONENTS_ACTION and
            // returns false.
            return validate;


            #endregion
        }
        #endregion
    }
}
