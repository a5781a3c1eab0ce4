/*
 * Hosts a borderless Windows Forms window that loads a tree of configuration-check tasks, runs
 * validate or repair actions on them through one shared Execution object, and shows each task's
 * result beside the tree. When first shown, it checks for administrator rights and stores the
 * post-deploy flag and the joined target URLs in the shared Flags and ConfigVariables
 * dictionaries. It then starts an asynchronous task load whose callback, unless bTool is set,
 * validates every task straight away. Task callbacks check InvokeRequired and re-post themselves
 * with BeginInvoke before touching controls. Each node's status lives in its image key, and parent
 * keys are recomputed by folding child keys through a fixed severity order, while SetButtonState
 * and _isExecuting gate the toolbar during a run.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text;
using System.Windows.Forms;
using SourceCode.Configuration.Checklist;
using SourceCode.Configuration.Checklist.Controller;
using static SourceCode.Configuration.Checklist.Instances;
using SourceCode.Configuration.Checklist.Model;
using SourceCode.Configuration.Checklist.Storage;
using SourceCode.Configuration.Checklist.Tasks;
using SourceCode.Configuration.Checklist.View;
using SourceCode.Install.Common;
using Action = SourceCode.Configuration.Checklist.Action<SourceCode.Configuration.Checklist.Model.Task>;
using SourceCode.SetupManager.Properties;
using System.Diagnostics.Eventing.Reader;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Threading;

#endregion

namespace SourceCode.SetupManager
{
    /// <summary>
    /// Passes itself as the ITaskView when LoadResources builds the Execution. The TaskAdded,
    /// TaskStarted, TaskUpdated, TaskDependencyFailed, Completed and SingleCompleted members below
    /// each marshal onto the UI thread before they change the tree or buttons.
    /// </summary>
    public class SPConfigCheck : Form, ITaskView
    {
        #region Construction

        /// <summary>
        /// When true, the form runs as a standalone tool: only the Close button shows, and EndLoad
        /// skips the automatic validate-all. EndLoad and ToggleFormMode read it, so it has to be
        /// set before the form is shown.
        /// </summary>
        public bool bTool = false;
        public static Form fParent = new Form();
        /// <summary>
        /// The two-argument constructor replaces this list with its argument. With the
        /// parameterless constructor it stays empty, and OnShown then stores an empty string for
        /// K2APPTARGETURLS.
        /// </summary>
        private readonly List<string> _targetUrls = new List<string>();

        /// <summary>
        /// Only stores the arguments. They reach the shared Flags and ConfigVariables dictionaries
        /// later, in OnShown, not here.
        /// </summary>
        public SPConfigCheck(bool isPostDeploy, List<string> targetUrls)
        {
            _isPostDeploy = isPostDeploy;
            _targetUrls = targetUrls;
            ConstructorInitialize();
        }

        public SPConfigCheck()
        {

            ConstructorInitialize();
        }

        /// <summary>
        /// Shared by both constructors: builds the designer controls, prepares the icon list, and
        /// decides whether the help button can be shown.
        /// </summary>
        private void ConstructorInitialize()
        {
            InitializeComponent();

            // Icons are pre-blended with the tree's background colour, so a system colour change
            // needs the icon list rebuilt.
            SystemColorsChanged += ConfigCheck_SystemColorsChanged;

            UpdateImageList();

            // First treats the HELP string as a path on its own. If no file exists there, it looks
            // for that name under the Help folder of the install directory. The info button is
            // hidden only when neither path exists.
            string file = Global.GetString("HELP");
            if (!File.Exists(file))
            {
                file = Global.GetString("HELP");
                file = Path.Combine(Global.ProductConfig.InstallDir, "Help\\" + file);
            }
            if (!File.Exists(file))
            {
                btnInfo.Visible = false;
            }

            
            Text = Global.GetString("WELCOME_TITLE");
            
            // When the Themes service is not running on this machine, the footer is moved to the
            // fixed position x -20, y 429.
            if (!Services.IsServiceRunning(Environment.MachineName, "Themes")) 
            {
                pnl_footer.Location = new System.Drawing.Point(-20, 429);
            }
        }

        #endregion

        #region Private Members

        private bool _isPostDeploy;
        /// <summary>
        /// Task whose result view currently fills contentPanel. It is set only by UpdateTaskView
        /// and read by SetButtonState and TaskUpdated.
        /// </summary>
        private Task _currentTask;
        /// <summary>
        /// Holds one node per task, filled by CreateTreeNode. The indexer lookups in TaskStarted,
        /// TaskUpdated, SingleCompleted and CheckDependancySuccess throw KeyNotFoundException for
        /// any task that was never added.
        /// </summary>
        private readonly Dictionary<Task, TreeNode> _taskTreeNodeMapping = new Dictionary<Task, TreeNode>();
        /// <summary>
        /// Node last selected in the tree. Analyze and Repair act on it, and SetButtonState enables
        /// Analyze only when it is set.
        /// </summary>
        private TreeNode _currentNode;
        /// <summary>
        /// Created in OnShown. Its asynchronous load is finished by the EndLoad callback of this
        /// form.
        /// </summary>
        private SPAppTaskLoader _loader;
        /// <summary>
        /// Created in LoadResources during Load and reused by every run. Each run overwrites
        /// ExecuteAction and, for single runs, SelectedTask just before starting, so only the most
        /// recent settings are held.
        /// </summary>
        private Execution _execution;
        /// <summary>
        /// Both help strings are filled from resources in MainFormLoad and handed to
        /// Global.ShowHelp.
        /// </summary>
        private string HelpIndex = string.Empty;
        private string HelpTopic = string.Empty;


        /// <summary>
        /// A Windows Forms timer, so Tick is raised on the UI thread. It is started only for remote
        /// desktop sessions.
        /// </summary>
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        #endregion

        #region Protected Methods

        /// <summary>
        /// Dropping WS_CAPTION removes the title bar while WS_SIZEBOX keeps a resizable border.
        /// Moving the window is done instead by the mouse handlers on lblMove, pnl_header and
        /// lblTitle.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.Style &= ~0x00c00000; // WS_CAPTION
                cp.Style |= 0x00040000;  // WS_SIZEBOX
                return cp;
            }
        }

        #endregion

        #region Private Methods

        private void ConfigCheck_SystemColorsChanged(object sender, EventArgs e)
        {
            UpdateImageList();
        }

        /// <summary>
        /// Copies every icon in tasksImageList onto an opaque bitmap pre-filled with the tree's
        /// background colour, so transparent edges blend with the tree. The copy then becomes the
        /// tree's image list under the same keys. The keys must match, because nodes pick icons by
        /// key, such as running, success or unrun.
        /// </summary>
        private void UpdateImageList()
        {
            ImageList imageList = new ImageList();
            foreach (string key in tasksImageList.Images.Keys)
            {
                Image srcImage = tasksImageList.Images[key];

                // Each bitmap takes the source list's ImageSize, so every copied icon keeps the
                // designer's icon dimensions.
                Bitmap bitmap = new Bitmap(tasksImageList.ImageSize.Width, tasksImageList.ImageSize.Height);
                Graphics graphics = Graphics.FromImage(bitmap);
                try
                {
                    graphics.Clear(tasksTreeView.BackColor);
                    graphics.DrawImage(srcImage, 0, 0);
                }
                finally
                {
                    // The Graphics is disposed even if Clear or DrawImage throws. The bitmap
                    // itself is kept, because it goes into the new list.
                    if (graphics != null)
                        ((IDisposable)graphics).Dispose();
                }
                imageList.Images.Add(key, bitmap);
            }
            tasksTreeView.ImageList = imageList;
        }

        /// <summary>
        /// Hides rather than closes, so the form, its tree and its results remain for a later Show.
        /// Any exception from Hide is swallowed.
        /// </summary>
        private void CloseAnalysis()
        {
            try
            {
                this.Hide();
            }
            catch { }
        }

        #endregion

        #region Protected Methods
        /// <summary>
        /// Signature used to re-post the single-task callbacks to the UI thread through
        /// BeginInvoke.
        /// </summary>
        delegate void TaskDelegate(Task task);
        /// <summary>
        /// Runs after the Load event, so _execution already exists and InitMachineSpecificVariables
        /// has already rebuilt ConfigVariables. The target URLs written here therefore survive that
        /// rebuild. Each step has its own try block: an error shows a message and re-enables the
        /// buttons, and the method then goes on to the next step.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Buttons stay disabled from here until the load and the first run report back.
            SetButtonState(false);

            /*
             * Check that the user is logged on as administrator
             */
            try
            {
                WindowsPrincipal userCheck = Global.CurrentWindowsPrincipal;
                bool isAdmin = userCheck.IsInRole(WindowsBuiltInRole.Administrator);

                // A non-administrator only gets the AdminError message and re-enabled buttons.
                // Loading still goes ahead below.
                if (!isAdmin)
                {
                    SetButtonState(true);

                    Message_Box message = new Message_Box(Instances.SC_Product.ResourceString);
                    message.Show(SourceCode.SetupManager.Properties.Resources.AdminError);
                }
            }
            catch (Exception exc)
            {
                SetButtonState(true);

                Message_Box error = new Message_Box(Instances.SC_Product.ResourceString);
                error.Show(exc.Message);
            }

            //Load the CALRELIO Tasks
            try
            {
                _loader = new SPAppTaskLoader();
                _loader.AddProducts(Global.ProductConfig);

                // Adds or overwrites, so the flag holds this form's value whether or not an entry
                // already exists.
                if (!Flags.ContainsKey("K2APPPOSTDEPLOY"))
                {
                    Flags.Add("K2APPPOSTDEPLOY", _isPostDeploy);
                }
                else
                {
                    Flags["K2APPPOSTDEPLOY"] = _isPostDeploy;
                }

                // Joins with semicolons and trims the trailing one. The URLs a and b give a;b; and
                // then a;b, and an empty list gives an empty string.
                StringBuilder _targetUrlsText = new StringBuilder();
                foreach (string s in _targetUrls)
                {
                    _targetUrlsText.Append(s);
                    _targetUrlsText.Append(";");
                }

                if (!ConfigVariables.ContainsKey("K2APPTARGETURLS"))
                {
                    ConfigVariables.Add("K2APPTARGETURLS", _targetUrlsText.ToString().TrimEnd(';'));
                }
                else
                {
                    ConfigVariables["K2APPTARGETURLS"] = _targetUrlsText.ToString().TrimEnd(';');
                }
            }
            catch (Exception exc)
            {
                SetButtonState(true);

                Message_Box error = new Message_Box(Instances.SC_Product.ResourceString);
                error.Show(exc.Message);
            }

            try
            {
                    _loader.MessageForm = new MsgBox();

                    // BeginLoad runs asynchronously and later calls EndLoad. The last argument is
                    // the async state, passed as null.
                    _loader.BeginLoad(_execution,
                        EndLoad,
                        null
                        );
            }
            catch (Exception exc)
            {
                SetButtonState(true);

                Message_Box error = new Message_Box(Instances.SC_Product.ResourceString);
                error.Show(exc.Message);
            }
            
        }

        /// <summary>
        /// Callback for the loader, which may arrive on another thread. In that case it re-posts
        /// itself to the UI thread and returns. Once on the UI thread it finishes the load and
        /// calls Completed with null, so the connected-task check is skipped. Unless bTool is set,
        /// it then switches to the wizard layout and validates every task.
        /// </summary>
        private void EndLoad(IAsyncResult result)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new AsyncCallback(EndLoad), new object[] { result });
                return;
            }

            try
            {
                // Pauses 300 ms on the UI thread before raising the form and finishing the load.
                System.Threading.Thread.Sleep(300);
                BringToFront();

                _loader.EndLoad(result);
                Completed(null);
            }
            catch (ObjectDisposedException)
            {
            }
            catch (Exception exc)
            {
                SetButtonState(true);

                Message_Box error = new Message_Box(Instances.SC_Product.ResourceString);
                error.Show(exc.Message);
            }

            // This block sits outside the try, so it also runs when finishing the load threw an
            // exception.
            if (!bTool) {
                ToggleFormMode();
                validateAll();
            }
        }
        #endregion

        #region ITaskView Members

        /// <summary>
        /// Relabels every node from its task's Title and rebuilds the visible result view, so text
        /// follows the culture set on TaskResources.
        /// </summary>
        private void UpdateCulture()
        {
            UpdateTreeCulture(tasksTreeView.Nodes);
            if (_currentTask != null)
            {
                UpdateTaskView(_currentTask);
            }
        }
        /// <summary>
        /// Depth-first: children are relabelled before their parent. Every node's Tag must hold a
        /// Task for the cast to succeed.
        /// </summary>
        private void UpdateTreeCulture(TreeNodeCollection treeNodeCollection)
        {
            foreach (TreeNode treeNode in treeNodeCollection)
            {
                UpdateTreeCulture(treeNode.Nodes);
                treeNode.Text = (string)((Task)treeNode.Tag).Title;
            }
        }
        /// <summary>
        /// Adds the task as a root node only. CreateTreeNode then adds its children recursively, so
        /// a task's children must already be attached when it is reported.
        /// </summary>
        public void TaskAdded(Task task)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new TaskDelegate(TaskAdded), new object[] { task });
                return;
            }

            CreateTreeNode(tasksTreeView.Nodes, task);
        }

        /// <summary>
        /// Every new node starts with the unrun icon. Tag maps node to task, and
        /// _taskTreeNodeMapping maps task to node. Reporting the same task twice makes
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        private void CreateTreeNode(TreeNodeCollection parent, Task task)
        {
            TreeNode node = new TreeNode((string)task.Title);
            node.ImageKey = "unrun";
            node.SelectedImageKey = node.ImageKey;
            parent.Add(node);
            node.Tag = task;

            _taskTreeNodeMapping.Add(task, node);

            foreach (Task child in task.Children)
            {
                CreateTreeNode(node.Nodes, child);
            }
        }

        /// <summary>
        /// Recomputes every root's icon with the default flags, so running and unrun children still
        /// count.
        /// </summary>
        public void TaskDependencyFailed(Task task)
        {
            if (InvokeRequired)
            {//runs on main thread
                BeginInvoke(new TaskDelegate(TaskDependencyFailed), new object[] { task });
                return;
            }

            UpdateTreeIcons(false, false);
        }

        /// <summary>
        /// Marks the task and its whole ancestor chain as running, so a collapsed parent still
        /// shows activity.
        /// </summary>
        public void TaskStarted(Task task)
        {
            if (InvokeRequired)
            {//runs on main thread
                BeginInvoke(new TaskDelegate(TaskStarted), new object[] { task });
                return;
            }

            //Draw the attention to the task being executed
            _taskTreeNodeMapping[task].ImageKey = "running";
            _taskTreeNodeMapping[task].SelectedImageKey = "running";
            UpdateParent(_taskTreeNodeMapping[task], "running");
        }

        /// <summary>
        /// Recurses up to the root first and sets keys on the way back down. The node itself and
        /// every ancestor end up with the same key.
        /// </summary>
        private void UpdateParent(TreeNode treeNode, string imageKey)
        {
            TreeNode parent = treeNode.Parent;
            if (parent != null)
                UpdateParent(parent, imageKey);
            treeNode.ImageKey = imageKey;
            treeNode.SelectedImageKey = imageKey;
        }

        /// <summary>
        /// Null tasks are dropped before marshalling. The task's own icon is set only once none of
        /// its child nodes is running or unrun; a leaf task always qualifies. Then, if the task
        /// depends on its parent or a sibling, only the parent's chain is refreshed. Otherwise
        /// every root icon is recomputed.
        /// </summary>
        public void TaskUpdated(Task task)
        {
            if (task == null) return;
            if (InvokeRequired)
            {                //runs on main thread
                BeginInvoke(new TaskDelegate(TaskUpdated), new object[] { task });
                return;
            }

            if (task == _currentTask)
            {
                UpdateTaskView(task);
            }

            TreeNode taskNode = _taskTreeNodeMapping[task];

            //Check for a nested node with status other than Success
            bool nestedNodeCompleted = true;
            foreach (TreeNode nestedNode in taskNode.Nodes)
            {//there are child tasks? yes: go through them to determine if all child tasks are done exectuting 
                if (nestedNode.ImageKey == "running" || nestedNode.ImageKey == "unrun")
                    nestedNodeCompleted = false;//child tasks still busy
            }

            if (nestedNodeCompleted)
            {//If all nested nodes are done executing set the icon(no icon if no nested nodes)
                SetTaskResultIcon(task, taskNode);
            }

            //check to see if the result of this task makes any parent, children dependant. 
            bool parentHasDependantChildren = false;
            // A dependency id that matches the parent's Identifier, or any Identifier among the
            // parent's child nodes, sets the flag. The break in the sibling loop leaves only that
            // inner loop, so the remaining ids are still checked.
            if (task.IsChildDependant)
            {//is task dependand on the parent or a sibling? 
                foreach (string id in task.Dependencies)
                {
                    if (taskNode.Parent != null)
                    {
                        Task parentTaskTag = taskNode.Parent.Tag as Task;
                        if (parentTaskTag != null && string.Equals(id, parentTaskTag.Identifier))
                        {//parent found with a ID that matches a dependancy of the task
                            parentHasDependantChildren = true;//this is the parent! it has child tasks that depend on it
                            break;//cut out of this foreach
                        }

                        //dependancy id does not match parent id, check siblings for a match
                        foreach (TreeNode taskSiblings in taskNode.Parent.Nodes)
                        {
                            if (taskSiblings != null)
                            {
                                Task siblingTaskTag = taskSiblings.Tag as Task;
                                if (siblingTaskTag != null)
                                {//found a sibling
                                    if (string.Equals(id, siblingTaskTag.Identifier))
                                    {//found a sibling that the current task is dependant on
                                        parentHasDependantChildren = true;
                                        break;//cut out of this foreach
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (parentHasDependantChildren)
            {
                UpdateIconsUpwards(taskNode.Parent, taskNode.ImageKey);
            }
            else
            {
                UpdateTreeIcons();
            }
        }

        /// <summary>
        /// Folds the node's subtree, seeded with imageKey, down to its worst key. If the result is
        /// not unrun, the node and all its ancestors take that key, and a successful node
        /// collapses. An unrun result leaves every icon as it was.
        /// </summary>
        private void UpdateIconsUpwards(TreeNode node, string imageKey)//updates just the parts that need updating
        {
            string worst = GetWorstSubNode(node, imageKey);
            if (worst != "unrun")
            {
                node.ImageKey = worst;
                node.SelectedImageKey = node.ImageKey;

                UpdateParent(node, node.ImageKey);

                if (worst == "success")
                {//if success collapse all nodes
                    node.Collapse();
                }
            }
        }
        
        /// <summary>
        /// With a non-null execution it first re-validates the connected task. In every case it
        /// recomputes icons, re-enables the buttons and stamps _execEndTime. It then selects the
        /// first root, which raises AfterSelect when the selection changes and so shows that task's
        /// view.
        /// </summary>
        public void Completed(Execution execution)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new System.Action<Execution>(Completed), new object[] { execution });
                return;
            }
            if(execution != null)
            {
                validateConnectedTask();
            }

            UpdateTreeIcons();

            SetButtonState(true);

            _execEndTime = DateTime.Now;

            if (tasksTreeView.Nodes.Count > 0)
            {
                tasksTreeView.Nodes[0].EnsureVisible();
                tasksTreeView.SelectedNode = tasksTreeView.Nodes[0];
            }
        }

        /// <summary>
        /// Runs when a single-task run ends. It hands control to the parent node when there is one,
        /// and re-enables the buttons only at a node without a parent. It then refreshes the result
        /// view if the finished node is still the selected one.
        /// </summary>
        public void SingleCompleted(Execution execution)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new System.Action<Execution>(SingleCompleted), new object[] { execution });
                return;
            }
            TreeNode currentNode = _taskTreeNodeMapping[execution.SelectedTask];
            if (currentNode == null)
            {//Current node is null
                SetButtonState(true);
            }
            else
            {//has a node
                TreeNode parentNode = currentNode.Parent;
                if (parentNode == null)
                {//parent node is null
                    SetButtonState(true);
                }
                else if (parentNode.Tag is Task)
                {//has a parent
                    Task parent = parentNode.Tag as Task;
                    if (parent == null)
                    {
                        SetButtonState(true);
                    }
                    else
                    {
                        // Re-validating the parent makes a single run climb the tree. Take child C
                        // under B under root A: C ends and B is validated, B ends and A is
                        // validated, then A ends and, having no parent, re-enables the buttons.
                        validateSingle(parentNode);
                    }
                }
            }

            // Refreshes the view only when the node that just finished is still the selected one,
            // so the user sees the new result.
            if (_currentNode != null && currentNode != null)
            {
                if (_currentNode == currentNode)
                {
                    tasksTreeView.SelectedNode = _currentNode;

                    if (_currentNode.Tag is Task)
                        UpdateTaskView(_currentNode.Tag as Task);
                }

            }
            // Stamped on every single completion, so TotalExecutionDuration measures from the last
            // validateAll start to the most recent finish.
            _execEndTime = DateTime.Now;
        }

        //when the Update( ) method of the task result is called the actual UI of the 
        //task is generated using the parameters set in the task result. this method 
        //creates a dataview and generate the controls. 
        //dataview is a UI panel that fills with the controls and sets info, like icon and name, to the print the result
        private void UpdateTaskView(Task task)
        {
            try
            {
                if (task != null)
                {
                    //Sets Current task
                    _currentTask = task;

                    // A fresh DataView is built hidden, filled by GenerateView and given help and
                    // download links. Only then does it replace contentPanel's controls and become
                    // visible, so the old view stays in place until the new one is complete.
                    DataView view = new DataView();
                    view.Dock = DockStyle.Fill;
                    view.Visible = false;

                    try
                    {
                        if (task.Result != null)
                        {
                            task.Result.GenerateView(view);//dataview is filled with the task result's settings
                            // Repair is offered only when the result reports CanRepair and no run
                            // is in progress.
                            btnToolRepair.Enabled = (task.Result.CanRepair && !_isExecuting);
                        }
                        else btnToolRepair.Enabled = false;
                    }
                    catch (Exception exc)
                    {
                        // If GenerateView throws, the buttons come back, an ExceptionResult is
                        // built for the task, and the method returns with the previous view still
                        // in contentPanel.
                        SetButtonState(true);

                        new ExceptionResult(task, exc);
                        return;
                    }
                    view.CreateHelpLink(task.HelpFile, task.HelpUrl, task._helpfile_Text);
                    view.CreateDownloadLink(task.DownloadLink, task.DownloadText);
                    contentPanel.Controls.Clear();
                    contentPanel.Controls.Add(view);
                    view.Visible = true;
                }
                else
                    btnToolRepair.Enabled = false;
            }
            catch (ObjectDisposedException) { return; }
            catch (Exception exc)
            {
                SetButtonState(true);

                Message_Box error = new Message_Box(Instances.SC_Product.ResourceString);
                error.Show(exc.Message);
            }
        }
        #endregion
        /// <summary>
        /// Last end stamp minus the start stamp. The start is set only by validateAll, and the end
        /// by Completed and SingleCompleted. Before any run both are default values, so the span is
        /// zero.
        /// </summary>
        public TimeSpan TotalExecutionDuration
        {
            get
            {
                return _execEndTime - _execStartTime;
            }
        }
        /// <summary>
        /// Runs whatever ExecuteAction and SelectedTask the caller has just put on _execution. The
        /// buttons stay disabled until a completion callback or an exception re-enables them.
        /// </summary>
        private void BeginSingleExecute()
        {
            SetButtonState(false);

            try
            {
                _execution.ExecuteSingle();
            }
            catch (Exception exc)
            {
                SetButtonState(true);
                Message_Box error = new Message_Box(Instances.SC_Product.ResourceString);
                error.Show(exc.Message);
            }
        }

        /// <summary>
        /// Same pattern as BeginSingleExecute, but runs ExecuteAction across all tasks through
        /// Execute.
        /// </summary>
        private void BeginExecute()
        {
            SetButtonState(false);

            try
            {
                _execution.Execute();
            }
            catch (Exception exc)
            {
                SetButtonState(true);

                Message_Box error = new Message_Box(Instances.SC_Product.ResourceString);
                error.Show(exc.Message);
            }
        }

        /// <summary>
        /// Written only by SetButtonState and true while the buttons are disabled. AfterSelect,
        /// UpdateTaskView and lblCancel_Click read it to stay idle during a run.
        /// </summary>
        private bool _isExecuting;
        private DateTime _execStartTime;
        private DateTime _execEndTime;

        /// <summary>
        /// The single switch between busy and idle. Busy disables Analyze, Repair, Analyse All,
        /// Export, Next, Close and the header close label, and shows the busy heading. Idle
        /// re-enables them and restores the normal heading.
        /// </summary>
        private void SetButtonState(bool enabled)
        {
            _isExecuting = !enabled;

            btnToolAnalyseAll.Enabled = enabled;

            if (_isExecuting)
            {
                lblHeading.Text = Global.GetString("ANALYSIS_TOOL_HEADER_BUSY");
                btnToolRepair.Enabled = false;
                btnToolAnalyze.Enabled = false;
            }
            else
            {
                lblHeading.Text = Global.GetString("ANALYSIS_TOOL_HEADER");
                btnToolRepair.Enabled = false;
                btnToolAnalyze.Enabled = false;
                // Idle rules: Analyze needs a selected node, and Repair needs the current task's
                // result to report CanRepair.
                if (_currentNode != null)
                {
                    btnToolAnalyze.Enabled = enabled;
                }
                if (_currentTask != null)
                {
                    if (_currentTask.Result != null)
                    {
                        btnToolRepair.Enabled = (_currentTask.Result.CanRepair);
                    }
                }
            }


            btnToolExport.Enabled = enabled;
            btnNext.enabled = enabled;

            // Back and Cancel are disabled in both states. Any exception from setting them is
            // swallowed.
            try
            {
                btnBack.Enabled = false;
            }
            catch { }

            btnClose.enabled = enabled;

            try
            {
                btnCancel.Enabled = false;
            }
            catch { }

            label1.Enabled = enabled;
        }

        /// <summary>
        /// Writes the tree depth-first, each node before its children. A node whose task has a
        /// result writes that result's view plus its duration; every node, with or without a
        /// result, is followed by a blank line.
        /// </summary>
        private void Export(TreeNodeCollection treeNodeCollection, ConfigurationChecklist.IExportView exp)
        {
            foreach (TreeNode treeNode in treeNodeCollection)
            {
                Task task = treeNode.Tag as Task;
                if (task != null)
                {
                    if (task.Result != null)
                    {

                        task.Result.GenerateView(exp);//fill dataview with result settings
                        // TotalSeconds is a double, so a run of 2.5 seconds writes Duration: 2.5
                        // seconds.
                        exp.CreateText("Duration: " + task.ExecDuration.TotalSeconds + " seconds");
                    }

                }
                exp.CreateText();
                Export(treeNode.Nodes, exp);
            }
        }

        /// <summary>
        /// Refreshes the machine values in Global, then rebuilds ConfigVariables from
        /// Global.ConfigVariables and skips keys already present. Any exception is swallowed, which
        /// can leave ConfigVariables empty or partly filled.
        /// </summary>
        private void InitMachineSpecificVariables()
        {
            try
            {
                Config.setMachineSpecificVariables();

                ConfigVariables.Clear();
                foreach (KeyValuePair<string, string> s in Global.ConfigVariables)
                {
                    if (!ConfigVariables.ContainsKey(s.Key))
                    {
                        ConfigVariables.Add(s.Key, s.Value);
                    }
                }
            }
            catch { }
        }

        #region Private Methods
        /// <summary>
        /// Load event, which comes before OnShown. Order matters here: LoadResources creates
        /// _execution before OnShown hands it to BeginLoad, and ConfigVariables is rebuilt before
        /// OnShown adds the target URLs.
        /// </summary>
        private void MainFormLoad(object sender, EventArgs e)
        {
            this.Refresh();
            // Shows the wait cursor only while the labels are filled and resources are loaded, and
            // restores the default cursor before the layout switch.
            Cursor = Cursors.WaitCursor;

            btnToolAnalyze.Text = Global.GetString("BTN_ANALYZE");
            btnToolRepair.Text = Global.GetString("BTN_REPAIR");
            btnToolRepairAll.Text = Global.GetString("BTN_REPAIRALL");
            btnToolExport.Text = Global.GetString("BTN_EXPORT");

            btnBack.text = Global.GetString("BTN_BACK");
            btnCancel.text = Global.GetString("BTN_CANCEL");
            btnNext.text = Global.GetString("BTN_NEXT");
            btnClose.text = Global.GetString("BTN_CLOSE");

            HelpTopic = Global.GetString("ANALYSISTOOL_HELP");
            HelpIndex = Global.GetString("ANALYSISTOOL_INDEX");

            InitMachineSpecificVariables();    
             
            LoadResources();

            lblVersion.Text = Global.GetString("FRIENDLY_VERSION");
            lblTitle.Text = Global.GetString("WELCOME_TITLE");

            Cursor = Cursors.Default;

            ToggleFormMode();

            // Check If RemoteDesktop
            if (SystemInformation.TerminalServerSession)
            {
                timer.Tick += TimerTick;
                timer.Interval = 5000;
                timer.Start();
            }
        }

        void TimerTick(object sender, EventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Shows the tool toolbar and task area. With bTool set, only Close is visible in the
        /// footer; otherwise Back, Next and Cancel are.
        /// </summary>
        private void ToggleFormMode()
        {
            lblHeading.Text = Global.GetString("ANALYSIS_TOOL_HEADER");
            mainSplitContainer.BringToFront();
            panelButtons.Visible = true;

            if (bTool)
            {
                btnBack.Visible = false;
                btnNext.Visible = false;
                btnCancel.Visible = false;
                btnClose.Visible = true;
                btnClose.ButtonBorderMask = SourceCode.SetupManager.Properties.Resources.whole;
            }
            else
            {
                btnClose.Visible = false;
                btnBack.Visible = true;
                btnNext.Visible = true;
                btnCancel.Visible = true;
            }
        }
        /// <summary>
        /// Pushes the thread's UI culture into TaskResources and back onto the thread, relabels the
        /// tree, then binds a new Execution to this form. A failure shows a message and leaves
        /// _execution unset.
        /// </summary>
        private void LoadResources()
        {
            try
            {
                TaskResources.CurrentCulture = Thread.CurrentThread.CurrentUICulture;
                Thread.CurrentThread.CurrentUICulture = TaskResources.CurrentCulture;
                UpdateCulture();

                _execution = new Execution(this);
            }
            catch (Exception exc)
            {
                SetButtonState(true);

                Message_Box error = new Message_Box(Instances.SC_Product.ResourceString);
                error.Show(exc.Message);
            }
        }

        #region Cancel
        private void lblCancel_MouseLeave(object sender, EventArgs e)
        {
            lblCancel.BackColor = Color.Transparent;
        }

        /// <summary>
        /// Alpha 50 out of 255 gives a translucent green highlight while the pointer is over the
        /// cancel label.
        /// </summary>
        private void lblCancel_MouseEnter(object sender, EventArgs e)
        {
            lblCancel.BackColor = Color.FromArgb(50, 79, 200, 24);
        }

        /// <summary>
        /// Drag state shared by the lblMove, pnl_header and lblTitle handlers. The offsets hold the
        /// cursor's distance from the form's top-left corner at mouse-down.
        /// </summary>
        bool _mouseDown;
        int _xOffset;
        int _yOffset;

        /// <summary>
        /// Example: with Left at 100 and the cursor at screen X 150, _xOffset is 50. Moving the
        /// cursor to 200 then puts Left at 150, so the grab point stays under the cursor.
        /// </summary>
        private void lblMove_MouseDown(object sender, MouseEventArgs e)
        {
            _mouseDown = true;
            _xOffset = Control.MousePosition.X - this.Left;
            _yOffset = Control.MousePosition.Y - this.Top;
        }

        private void lblMove_MouseUp(object sender, MouseEventArgs e)
        {
            _mouseDown = false;
        }

        private void lblMove_MouseMove(object sender, MouseEventArgs e)
        {
            if (_mouseDown)
            {
                this.Left = Control.MousePosition.X - _xOffset;
                this.Top = Control.MousePosition.Y - _yOffset;
            }
        }

        /// <summary>
        /// Same drag logic as the lblMove handlers, for the title label.
        /// </summary>
        private void lblTitle_MouseDown(object sender, MouseEventArgs e)
        {
            _mouseDown = true;
            _xOffset = Control.MousePosition.X - this.Left;
            _yOffset = Control.MousePosition.Y - this.Top;
        }

        private void lblTitle_MouseUp(object sender, MouseEventArgs e)
        {
            _mouseDown = false;
        }

        private void lblTitle_MouseMove(object sender, MouseEventArgs e)
        {
            if (_mouseDown)
            {
                this.Left = Control.MousePosition.X - _xOffset;
                this.Top = Control.MousePosition.Y - _yOffset;
            }
        }

        /// <summary>
        /// Also wired to btnCancel in the designer, so Next and Cancel both only hide the form.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            CloseAnalysis();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            CloseAnalysis();
        }

        /// <summary>
        /// Ignored during a run. Otherwise the form is really closed, unlike the Next, Cancel and
        /// Close buttons, which only hide it, and any exception from Close is swallowed.
        /// </summary>
        private void lblCancel_Click(object sender, EventArgs e)
        {
            if (_isExecuting)
                return;

            try
            {
                Close();
            }
            catch { }
        }

        #endregion

        #endregion

        #region Form Members
        /// <summary>
        /// Validates only the selected node, through the dependency check in validateSingle.
        /// </summary>
        private void btnToolAnalyze_Click(object sender, EventArgs e)
        {
            if (_currentNode == null)
                return;

            SetButtonState(false);
            validateSingle(_currentNode);
        }

        /// <summary>
        /// Marks the node running and repairs its task. No dependency check is made on this path.
        /// </summary>
        private void btnToolRepair_Click(object sender, EventArgs e)
        {
            if (_currentNode == null)
                return;

            SetButtonState(false);
            repairSingle(_currentNode);
        }

        /// <summary>
        /// Asks for a Yes or No confirmation first; any answer other than Yes does nothing.
        /// </summary>
        private void btnToolRepairAll_Click(object sender, EventArgs e)
        {
            Message_Box msg = new Message_Box(Global.ProductConfig.ResourceString);
            DialogResult res = msg.Show(SourceCode.SetupManager.Properties.Resources.ANALYSIS_REPAIRALL_MESSAGE,
                SourceCode.SetupManager.Properties.Resources.ANALYSIS_REPAIRALL_TITLE,
                MessageBoxButtons.YesNo);

            if (res == DialogResult.Yes)
            {
                repairAll();
            }
        }

        /// <summary>
        /// The using block disposes the export view once the header line, a blank line and the
        /// whole tree are written. A cancelled dialog writes nothing.
        /// </summary>
        private void btnToolExport_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Title = SourceCode.SetupManager.Properties.Resources.Export_Title;
            dlg.Filter = SourceCode.SetupManager.Properties.Resources.Export_Filter;
            if (dlg.ShowDialog() != DialogResult.Cancel)
            {
                using (ConfigurationChecklist.IExportView exp = new ConfigurationChecklist.IExportView(dlg.FileName))
                {
                    exp.CreateText("Total Duration: " + this.TotalExecutionDuration.TotalSeconds + " seconds");
                    exp.CreateText();
                    Export(tasksTreeView.Nodes, exp);
                }
            }
        }

        /// <summary>
        /// Records the node and shows its task. While idle, Group tasks get Analyze and Repair
        /// disabled, and other tasks get Analyze enabled and Repair enabled only when their result
        /// reports CanRepair.
        /// </summary>
        private void tasksTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            
            Task task = null;
            if (e.Node != null)
            {//TreeNode was clicked
                _currentNode = e.Node;

                task = _currentNode.Tag as Task;
                UpdateTaskView(task);
                
                if (!_isExecuting)
                {
                    if (_currentNode == null || task.GetType() == typeof(Group))
                    {
                        btnToolAnalyze.Enabled = false;
                        btnToolRepair.Enabled = false;
                    }
                    else
                    {

                        if (task.Result == null)
                        {
                            btnToolRepair.Enabled = false;
                        }
                        else
                        {

                            btnToolRepair.Enabled = (task.Result.CanRepair);
                        }

                        btnToolAnalyze.Enabled = true;
                    }
                }
            }

        }

        private void ConfigCheck_GotFocus(object sender, EventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Clears every icon to unrun and runs ValidateAndRepairAll on all tasks. _execStartTime is
        /// not reset here, so the exported total keeps counting from the last validateAll.
        /// </summary>
        private void repairAll()
        {
            try
            {
                SetAllNodesBlank();

                _execution.ExecuteAction = new Action((Task t) => { t.ValidateAndRepairAll(); });

                BeginExecute();
            }
            catch (ObjectDisposedException) { return; }
            catch (Exception exc)
            {
                SetButtonState(true);

                Message_Box error = new Message_Box(Instances.SC_Product.ResourceString);
                error.Show(exc.Message);
            }
        }

        private void repairSingle(TreeNode CurrentNode)
        {
            if (CurrentNode != null)
            {
                CurrentNode.ImageKey = "running";
                CurrentNode.SelectedImageKey = CurrentNode.ImageKey;

                Task task = CurrentNode.Tag as Task;

                if (task != null)
                {
                    // The local copy refers to the same shared Execution, so the settings below
                    // overwrite those of any earlier run.
                    Execution _execution = this._execution;

                    try
                    {
                        _execution.ExecuteAction = new Action((Task t) => { t.Repair(); });//sets what function to run
                        _execution.SelectedTask = task;//sets the task to run the selected function on
                        BeginSingleExecute();
                    }
                    catch (ObjectDisposedException) { return; }
                    catch (Exception exc)
                    {
                        SetButtonState(true);

                        Message_Box error = new Message_Box(Instances.SC_Product.ResourceString);
                        error.Show(exc.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Validates the first mapped node whose lower-cased text contains a fixed phrase. When no
        /// node matches, the placeholder TreeNode has no Task in its Tag, so validateSingle only
        /// sets that placeholder's icon.
        /// </summary>
        private void validateConnectedTask()
        {
            TreeNode connectedNode = new TreeNode();
            foreach (TreeNode node in _taskTreeNodeMapping.Values)
            {
                if (node.Text.ToLower().Contains("k2 blackpearl server running"))
                {
                    connectedNode = node;
                    break;
                }
            }
            if (connectedNode != null)
            {
                validateSingle(connectedNode);
            }
        }
        /// <summary>
        /// The action must be set before SelectedTask and the start, because ExecuteSingle reads
        /// both from the shared Execution.
        /// </summary>
        private void validateSingle(Task CurrentTask)
        {
            if (CurrentTask != null)
            {
                Execution _execution = this._execution;

                try
                {
                    _execution.ExecuteAction = new Action((Task t) => { t.Validate(); });
                    _execution.SelectedTask = CurrentTask;
                    BeginSingleExecute();
                }
                catch (ObjectDisposedException) { return; }
                catch (Exception exc)
                {
                    SetButtonState(true);

                    Message_Box error = new Message_Box(Instances.SC_Product.ResourceString);
                    error.Show(exc.Message);
                }
            }
        }

        /// <summary>
        /// Marks the node running, then validates its task only if CheckDependancySuccess allows
        /// it. Otherwise it builds a NoResultResult for the task, refreshes the view if this node
        /// is selected, and re-enables the buttons, since no run was started.
        /// </summary>
        private void validateSingle(TreeNode CurrentNode)
        {
            Task task = null;
            if (CurrentNode != null)
            {
                CurrentNode.ImageKey = "running";
                CurrentNode.SelectedImageKey = CurrentNode.ImageKey;

                if (CurrentNode.Tag is Task)
                {
                    task = CurrentNode.Tag as Task;
                }
                if (task != null)
                {
                    if (CheckDependancySuccess(task))
                    {
                        validateSingle(task); 
                    }
                    else
                    {
                        new NoResultResult(task, true);

                        if (CurrentNode == _currentNode)
                        {
                            UpdateTaskView(task);
                        }
                        SetButtonState(true);
                    }
                }
            }
        }

        /// <summary>
        /// Stamps the start time used by TotalExecutionDuration, resets every icon to unrun, then
        /// runs Validate across all tasks.
        /// </summary>
        private void validateAll()
        {
            _execStartTime = DateTime.Now;
            SetAllNodesBlank();
            try
            {
                _execution.ExecuteAction = new Action((Task t) => { t.Validate(); });//_execution.ExecuteAction is set to execute the task.validate( ) function. 
                BeginExecute();
            }
            catch (ObjectDisposedException) { return; }
            catch (Exception exc)
            {
                SetButtonState(true);

                Message_Box error = new Message_Box(Instances.SC_Product.ResourceString);
                error.Show(exc.Message);
            }
        }

        /// <summary>
        /// Returns false in two cases. First, the task lists its parent's Identifier among its
        /// dependencies and the parent has no successful result; that case builds a NoResultResult
        /// and returns early. Second, a child-dependent task has any child whose result is null or
        /// not successful.
        /// </summary>
        private bool CheckDependancySuccess(Task CurrentTask)
        {
            bool dependanciesNotFailed = true;

            TreeNode currentTaskNode = _taskTreeNodeMapping[CurrentTask];
            TreeNode parentTaskNode = null;
            Task pTask = null;

            if (currentTaskNode.Parent != null)
            {//has a parent
                parentTaskNode = currentTaskNode.Parent;
                if (parentTaskNode.Tag is Task)
                {
                    pTask = parentTaskNode.Tag as Task;
                }
                // Example: task C with parent B lists B's Identifier, and B's result is null. C
                // gets a NoResultResult, its view refreshes if it is selected, and false is
                // returned without recomputing icons.
                if (pTask != null && CurrentTask.Dependencies.Contains(pTask.Identifier))
                {
                    if (pTask.Result == null || !(pTask.Result.IsSuccess))
                    {
                        new NoResultResult(CurrentTask, true);
                        if (currentTaskNode == _currentNode)
                        { //Updates the UI
                            UpdateTaskView(CurrentTask);
                        }
                        return false;
                    }

                }
            }

            // Every child must have a non-null successful result. With two children whose results
            // are a success and null, the method returns false.
            if (CurrentTask.IsChildDependant && currentTaskNode.Nodes.Count > 0)
            {
                Task childTask;
                foreach (TreeNode childNode in currentTaskNode.Nodes)
                {//looks at child to determine whether the node in focus is dependant on the task or not
                    childTask = childNode.Tag as Task;
                    if (childTask.Result == null)
                        dependanciesNotFailed = false;
                    else
                    {
                        if (childTask.Result.IsSuccess)
                            dependanciesNotFailed = dependanciesNotFailed;
                        else
                        {
                            dependanciesNotFailed = false;
                        }
                    }
                }
            }
            UpdateTreeIcons();
            return dependanciesNotFailed;
        }

        /// <summary>
        /// Seeds each root with success and folds its whole subtree into it, so a root ends up with
        /// the worst key under it. A root with no children keeps success unless its own key is
        /// unrun, failure, warning or running.
        /// </summary>
        private void UpdateTreeIcons(bool ignoreRunning = false, bool ignoreUnrun = false)
        {
            string worst = null;

            foreach (TreeNode tn in tasksTreeView.Nodes)
            {
                worst = GetWorstSubNode(tn, "success", ignoreRunning, ignoreUnrun);

                tn.ImageKey = worst;
                tn.SelectedImageKey = worst;

                if (worst == "success")
                {//if success collapse all nodes
                    tn.Collapse();
                }
            }
        }
        
        /// <summary>
        /// With no argument, starts from every root. Each node and all its descendants get the
        /// unrun key before a fresh run.
        /// </summary>
        private void SetAllNodesBlank(TreeNode node = null)
        {
            if (node != null)
            {
                node.ImageKey = "unrun";
                node.SelectedImageKey = "unrun";

                foreach (TreeNode n in node.Nodes) 
                {
                    SetAllNodesBlank(n);
                }
            }
            else
            {
                foreach (TreeNode tn in tasksTreeView.Nodes)
                {
                    SetAllNodesBlank(tn);
                }
            }
        }
        /// <summary>
        /// Walks parent's children and returns the worst key by IsWorse. A child that has children
        /// of its own is first recomputed recursively, has its icon overwritten with the result,
        /// and is collapsed on success. A node with no children folds only its own key, using the
        /// default flags.
        /// </summary>
        public string GetWorstSubNode(TreeNode parent, string currentWorst, bool ignoreRunning = false, bool ignoreUnrun = false)
        {
            if (parent.Nodes.Count > 0)
            {
                foreach (TreeNode child in parent.Nodes)
                {
                    if (child.Nodes.Count > 0)
                    {
                        string tmp = child.ImageKey;

                        tmp = GetWorstSubNode(child, tmp, ignoreRunning, ignoreUnrun);//loop through the parents children to find the worst case of success state of the child 

                        // A child still marked running whose descendants have all finished is
                        // folded again with running and unrun ignored, so it shows its real
                        // finished state.
                        if (child.ImageKey == "running" && tmp != "running" && tmp != "unrun")//child is marked as running? have the child neighbors finished executing?
                        {
                            tmp = GetWorstSubNode(child, tmp, true, true);
                        }
                        else if (child.ImageKey == "running" && tmp == "unrun")
                        {//child not executed yet but one of its children has executed
                            // A running child whose descendants fold to unrun keeps running rather
                            // than dropping back to unrun.
                            tmp = "running";
                        }

                        child.ImageKey = tmp;
                        child.SelectedImageKey = tmp;

                        if (tmp == "success")
                        {//if success collapse all nodes
                            child.Collapse();
                        }

                        currentWorst = IsWorse(tmp, currentWorst, ignoreRunning, ignoreUnrun);
                    }
                    else
                    {//append the image key of this node
                        currentWorst = IsWorse(child.ImageKey, currentWorst, ignoreRunning, ignoreUnrun);
                    }
                }

            }
            else
                currentWorst = IsWorse(parent.ImageKey, currentWorst);
            return currentWorst;
        }
        /// <summary>
        /// Severity order, worst first: unrun, failure, warning, then the seed value, with running
        /// able to override any of them. Examples: warning over success gives warning, failure over
        /// warning gives failure, warning over unrun stays unrun, and failure over running gives
        /// failure. Keys such as success and info are not listed, so they leave currentResult
        /// unchanged.
        /// </summary>
        private string IsWorse(string result, string currentResult, bool ignoreRunning = false, bool ignoreUnrun = false)
        {
            switch (result)
            {
                case "unrun":
                    if (!ignoreUnrun) currentResult = "unrun";//this is the worst case
                    break;
                case "failure":
                    if (currentResult != "unrun")
                    {
                        currentResult = "failure";
                    }
                    break;
                case "warning":
                    if ((currentResult != "failure") &&
                        (currentResult != "unrun"))
                        currentResult = "warning";
                    break;
                case "running":
                    if (!ignoreRunning) currentResult = "running";
                    break;
            }
            return currentResult;
        }
        
        /// <summary>
        /// Picks the icon in a fixed order: a null result is failure, then information, warning and
        /// success are checked in turn, and anything else is failure. The node and all its
        /// ancestors are then expanded so the result is visible.
        /// </summary>
        private void SetTaskResultIcon(Task task, TreeNode node)
        {
            if (task.Result == null)
            {//failure
                node.ImageKey = "failure";
                node.SelectedImageKey = "failure";
            }
            else if (task.Result.IsInformation)
            {
                node.ImageKey = "info";
                node.SelectedImageKey = "info";
            }
            else if (task.Result.IsWarning)
            {
                node.ImageKey = "warning";
                node.SelectedImageKey = "warning";
            }
            else if (task.Result.IsSuccess)
            {
                node.ImageKey = "success";
                node.SelectedImageKey = "success";
            }
            else
            {
                node.ImageKey = "failure";
                node.SelectedImageKey = "failure";
            }
            while (node != null)
            {
                node.Expand();
                node = node.Parent;
            }
        }

        #endregion

        #region events

        /// <summary>
        /// Starts a fresh validation of the whole tree, resetting the start time and clearing every
        /// icon.
        /// </summary>
        private void btnToolAnalyseAll_Click(object sender, EventArgs e)
        {
            validateAll();
        }

        private void btnInfo_Click(object sender, EventArgs e)
        {
            showHelp();
        }

        #region Help
        private void showHelp()
        {
            SourceCode.SetupManager.Global.ShowHelp(this, HelpIndex, HelpTopic);
        }
        #endregion

        /// <summary>
        /// The header close label goes through the same path as Close, so it only hides the form.
        /// </summary>
        private void label1_Click(object sender, EventArgs e)
        {
            btnClose_Click(sender, e);
        }

        /// <summary>
        /// Wired to both MouseEnter and MouseHover. MouseLeave puts the normal image back.
        /// </summary>
        private void pictureBox1_MouseHover(object sender, EventArgs e)
        {
            btnInfo.Image = Properties.Resources.Info32Dark_2;
            btnInfo.SizeMode = PictureBoxSizeMode.Normal;
        }

        private void pictureBox1_MouseLeave(object sender, EventArgs e)
        {
            btnInfo.Image = Properties.Resources.Info32_2;
        }

        /// <summary>
        /// Marks the loading screen done on every activation of this form.
        /// </summary>
        private void ConfigCheck_Activated(object sender, EventArgs e)
        {
            Program.LoadingScreen.DoneLoading = true;
        }

        /// <summary>
        /// Wired to lblTitle.Click but does nothing. Dragging by the title is handled by the
        /// mouse-down, move and up handlers.
        /// </summary>
        private void lblTitle_Click(object sender, EventArgs e)
        {

        }
        #endregion

        #region Windows Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.SplitContainer mainSplitContainer;
        /// <summary>
        /// Left panel of the split container. Its nodes carry Task objects in Tag and status image
        /// keys.
        /// </summary>
        private SourceCode.SetupManager.toolTipLessTreeView tasksTreeView;
        /// <summary>
        /// InitializeComponent names the six icons running, warning, success, failure, info and
        /// unrun. UpdateImageList copies them under the same keys.
        /// </summary>
        private System.Windows.Forms.ImageList tasksImageList;
        private System.Windows.Forms.Panel contentPanel;
        public ImageButton.ImageButton btnNext;
        private System.Windows.Forms.Label lblCancel;
        public System.Windows.Forms.Label lblVersion;
        public System.Windows.Forms.Label lblTitle;
        public System.Windows.Forms.Label lblHeading;
        private System.Windows.Forms.ToolTip _toolTip;
        public ImageButton.ImageButton btnCancel;
        public ImageButton.ImageButton btnBack;
        public ImageButton.ImageButton btnClose;
        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnToolAnalyze;
        private System.Windows.Forms.ToolStripButton btnToolRepair;
        private System.Windows.Forms.ToolStripButton btnToolRepairAll;
        private System.Windows.Forms.ToolStripButton btnToolExport;
        private System.Windows.Forms.Label lblWhite;
        private System.Windows.Forms.ToolStripButton btnToolAnalyseAll;
        private System.Windows.Forms.Panel pnl_header;
        private System.Windows.Forms.Panel pnl_footer;
        private System.Windows.Forms.Label lblMove;
        private System.Windows.Forms.PictureBox btnInfo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel pnl_HeaderStripe;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes only the designer container's components. base.Dispose then releases the
            // controls.
            if (disposing && (components != null))
            {
                components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SPConfigCheck));
            this.mainSplitContainer = new System.Windows.Forms.SplitContainer();
            this.tasksTreeView = new SourceCode.SetupManager.toolTipLessTreeView();
            this.tasksImageList = new System.Windows.Forms.ImageList(this.components);
            this.contentPanel = new System.Windows.Forms.Panel();
            this.lblCancel = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblHeading = new System.Windows.Forms.Label();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panelButtons = new System.Windows.Forms.Panel();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnToolAnalyseAll = new System.Windows.Forms.ToolStripButton();
            this.btnToolAnalyze = new System.Windows.Forms.ToolStripButton();
            this.btnToolRepairAll = new System.Windows.Forms.ToolStripButton();
            this.btnToolRepair = new System.Windows.Forms.ToolStripButton();
            this.btnToolExport = new System.Windows.Forms.ToolStripButton();
            this.lblWhite = new System.Windows.Forms.Label();
            this.pnl_header = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.lblMove = new System.Windows.Forms.Label();
            this.pnl_footer = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnClose = new ImageButton.ImageButton();
            this.btnInfo = new System.Windows.Forms.PictureBox();
            this.btnNext = new ImageButton.ImageButton();
            this.btnCancel = new ImageButton.ImageButton();
            this.btnBack = new ImageButton.ImageButton();
            this.pnl_HeaderStripe = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).BeginInit();
            this.mainSplitContainer.Panel1.SuspendLayout();
            this.mainSplitContainer.Panel2.SuspendLayout();
            this.mainSplitContainer.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.pnl_header.SuspendLayout();
            this.pnl_footer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnInfo)).BeginInit();
            this.SuspendLayout();
            // 
            // mainSplitContainer
            // 
            this.mainSplitContainer.BackColor = System.Drawing.Color.FromArgb(249, 250, 248);
            resources.ApplyResources(this.mainSplitContainer, "mainSplitContainer");
            this.mainSplitContainer.Name = "mainSplitContainer";
            // 
            // mainSplitContainer.Panel1
            // 
            this.mainSplitContainer.Panel1.Controls.Add(this.tasksTreeView);
            // 
            // mainSplitContainer.Panel2
            // 
            this.mainSplitContainer.Panel2.Controls.Add(this.contentPanel);
            // 
            // tasksTreeView
            // 
            this.tasksTreeView.BackColor = System.Drawing.Color.FromArgb(249, 250, 248);
            this.tasksTreeView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.tasksTreeView, "tasksTreeView");
            this.tasksTreeView.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.tasksTreeView.ImageList = this.tasksImageList;
            this.tasksTreeView.ItemHeight = 19;
            this.tasksTreeView.Name = "tasksTreeView";
            this.tasksTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tasksTreeView_AfterSelect);
            // 
            // tasksImageList
            // 
            this.tasksImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("tasksImageList.ImageStream")));
            this.tasksImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.tasksImageList.Images.SetKeyName(0, "running");
            this.tasksImageList.Images.SetKeyName(1, "warning");
            this.tasksImageList.Images.SetKeyName(2, "success");
            this.tasksImageList.Images.SetKeyName(3, "failure");
            this.tasksImageList.Images.SetKeyName(4, "info");
            this.tasksImageList.Images.SetKeyName(5, "unrun");
            // 
            // contentPanel
            // 
            this.contentPanel.BackColor = System.Drawing.Color.FromArgb(249, 250, 248);
            resources.ApplyResources(this.contentPanel, "contentPanel");
            this.contentPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.contentPanel.CausesValidation = false;
            this.contentPanel.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.contentPanel.Name = "contentPanel";
            // 
            // lblCancel
            // 
            resources.ApplyResources(this.lblCancel, "lblCancel");
            this.lblCancel.BackColor = System.Drawing.Color.Transparent;
            this.lblCancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblCancel.Name = "lblCancel";
            this.lblCancel.Click += new System.EventHandler(this.lblCancel_Click);
            this.lblCancel.MouseEnter += new System.EventHandler(this.lblCancel_MouseEnter);
            this.lblCancel.MouseLeave += new System.EventHandler(this.lblCancel_MouseLeave);
            // 
            // lblVersion
            // 
            this.lblVersion.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblVersion, "lblVersion");
            this.lblVersion.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.lblVersion.Name = "lblVersion";
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Click += new System.EventHandler(this.lblTitle_Click);
            this.lblTitle.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblTitle_MouseDown);
            this.lblTitle.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lblTitle_MouseMove);
            this.lblTitle.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lblTitle_MouseUp);
            // 
            // lblHeading
            // 
            resources.ApplyResources(this.lblHeading, "lblHeading");
            this.lblHeading.BackColor = System.Drawing.Color.Transparent;
            this.lblHeading.ForeColor = System.Drawing.Color.FromArgb(0, 106, 113);
            this.lblHeading.Name = "lblHeading";
            // 
            // panelButtons
            // 
            this.panelButtons.BackColor = System.Drawing.Color.FromArgb(232, 239, 229);
            resources.ApplyResources(this.panelButtons, "panelButtons");
            this.panelButtons.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelButtons.Controls.Add(this.toolStrip1);
            this.panelButtons.Name = "panelButtons";
            // 
            // toolStrip1
            // 
            this.toolStrip1.BackColor = System.Drawing.Color.FromArgb(232, 239, 229);
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnToolAnalyseAll,
            this.btnToolAnalyze,
            this.btnToolRepairAll,
            this.btnToolRepair,
            this.btnToolExport});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Stretch = true;
            this.toolStrip1.TabStop = true;
            // 
            // btnToolAnalyseAll
            // 
            this.btnToolAnalyseAll.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.btnToolAnalyseAll.Image = global::SourceCode.SetupManager.Properties.Resources.Analyze161;
            resources.ApplyResources(this.btnToolAnalyseAll, "btnToolAnalyseAll");
            this.btnToolAnalyseAll.Margin = new System.Windows.Forms.Padding(2, 2, 0, 2);
            this.btnToolAnalyseAll.Name = "btnToolAnalyseAll";
            this.btnToolAnalyseAll.Padding = new System.Windows.Forms.Padding(6, 2, 0, 0);
            this.btnToolAnalyseAll.Click += new System.EventHandler(this.btnToolAnalyseAll_Click);
            // 
            // btnToolAnalyze
            // 
            resources.ApplyResources(this.btnToolAnalyze, "btnToolAnalyze");
            this.btnToolAnalyze.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.btnToolAnalyze.Image = global::SourceCode.SetupManager.Properties.Resources.Analyze161;
            this.btnToolAnalyze.Margin = new System.Windows.Forms.Padding(2, 2, 0, 2);
            this.btnToolAnalyze.Name = "btnToolAnalyze";
            this.btnToolAnalyze.Padding = new System.Windows.Forms.Padding(6, 2, 0, 0);
            this.btnToolAnalyze.Click += new System.EventHandler(this.btnToolAnalyze_Click);
            // 
            // btnToolRepairAll
            // 
            resources.ApplyResources(this.btnToolRepairAll, "btnToolRepairAll");
            this.btnToolRepairAll.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.btnToolRepairAll.Image = global::SourceCode.SetupManager.Properties.Resources.RepairAll161;
            this.btnToolRepairAll.Margin = new System.Windows.Forms.Padding(2, 2, 0, 2);
            this.btnToolRepairAll.Name = "btnToolRepairAll";
            this.btnToolRepairAll.Padding = new System.Windows.Forms.Padding(6, 2, 0, 0);
            this.btnToolRepairAll.Click += new System.EventHandler(this.btnToolRepairAll_Click);
            // 
            // btnToolRepair
            // 
            resources.ApplyResources(this.btnToolRepair, "btnToolRepair");
            this.btnToolRepair.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.btnToolRepair.Image = global::SourceCode.SetupManager.Properties.Resources.Repair161;
            this.btnToolRepair.Margin = new System.Windows.Forms.Padding(2, 2, 0, 2);
            this.btnToolRepair.Name = "btnToolRepair";
            this.btnToolRepair.Padding = new System.Windows.Forms.Padding(6, 2, 0, 0);
            this.btnToolRepair.Click += new System.EventHandler(this.btnToolRepair_Click);
            // 
            // btnToolExport
            // 
            this.btnToolExport.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.btnToolExport.Image = global::SourceCode.SetupManager.Properties.Resources.Export162;
            resources.ApplyResources(this.btnToolExport, "btnToolExport");
            this.btnToolExport.Margin = new System.Windows.Forms.Padding(2, 2, 0, 2);
            this.btnToolExport.Name = "btnToolExport";
            this.btnToolExport.Padding = new System.Windows.Forms.Padding(6, 2, 0, 0);
            this.btnToolExport.Click += new System.EventHandler(this.btnToolExport_Click);
            // 
            // lblWhite
            // 
            this.lblWhite.BackColor = System.Drawing.Color.FromArgb(249, 250, 248);
            this.lblWhite.CausesValidation = false;
            resources.ApplyResources(this.lblWhite, "lblWhite");
            this.lblWhite.Name = "lblWhite";
            this.lblWhite.UseMnemonic = false;
            // 
            // pnl_header
            // 
            this.pnl_header.BackColor = System.Drawing.Color.FromArgb(232, 239, 229);
            this.pnl_header.Controls.Add(this.label1);
            this.pnl_header.Controls.Add(this.lblVersion);
            this.pnl_header.Controls.Add(this.lblMove);
            this.pnl_header.Controls.Add(this.lblTitle);
            resources.ApplyResources(this.pnl_header, "pnl_header");
            this.pnl_header.Name = "pnl_header";
            this.pnl_header.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblMove_MouseDown);
            this.pnl_header.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lblMove_MouseMove);
            this.pnl_header.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lblMove_MouseUp);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.label1.Image = global::SourceCode.SetupManager.Properties.Resources.CloseBTN;
            this.label1.Name = "label1";
            this.label1.Click += new System.EventHandler(this.label1_Click);
            // 
            // lblMove
            // 
            resources.ApplyResources(this.lblMove, "lblMove");
            this.lblMove.BackColor = System.Drawing.Color.Transparent;
            this.lblMove.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.lblMove.Name = "lblMove";
            this.lblMove.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblMove_MouseDown);
            this.lblMove.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lblMove_MouseMove);
            this.lblMove.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lblMove_MouseUp);
            // 
            // pnl_footer
            // 
            this.pnl_footer.BackColor = System.Drawing.Color.FromArgb(232, 239, 229);
            this.pnl_footer.Controls.Add(this.panel1);
            this.pnl_footer.Controls.Add(this.btnClose);
            this.pnl_footer.Controls.Add(this.btnInfo);
            this.pnl_footer.Controls.Add(this.btnNext);
            this.pnl_footer.Controls.Add(this.btnCancel);
            this.pnl_footer.Controls.Add(this.btnBack);
            resources.ApplyResources(this.pnl_footer, "pnl_footer");
            this.pnl_footer.Name = "pnl_footer";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(108, 125, 142);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // btnClose
            // 
            this.btnClose.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.ButtonBorderMask = null;
            this.btnClose.ButtonDownBottomColour = System.Drawing.Color.FromArgb(206, 231, 247);
            this.btnClose.ButtonDownTopColour = System.Drawing.Color.FromArgb(206, 231, 247);
            this.btnClose.ButtonFocusImage = ((System.Drawing.Image)(resources.GetObject("btnClose.ButtonFocusImage")));
            this.btnClose.ButtonImage = null;
            this.btnClose.ButtonImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnClose.ButtonPressedBottomColour = System.Drawing.Color.FromArgb(232, 239, 229);
            this.btnClose.ButtonPressedTopColour = System.Drawing.Color.FromArgb(232, 239, 229);
            this.btnClose.ButtonUpBottomColour = System.Drawing.Color.White;
            this.btnClose.ButtonUpTopColour = System.Drawing.Color.White;
            this.btnClose.cursor = System.Windows.Forms.Cursors.Hand;
            this.btnClose.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.disabledFontForeColor = System.Drawing.Color.Gray;
            this.btnClose.enabled = true;
            this.btnClose.enabledFontForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.btnClose.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.btnClose.HasBorder = true;
            this.btnClose.imagePadding = new System.Windows.Forms.Padding(0);
            this.btnClose.Name = "btnClose";
            this.btnClose.text = "";
            this.btnClose.ImageButton_Clicked += new ImageButton.ImageButton.ImageButton_ClickEventHandler(this.btnClose_Click);
            // 
            // btnInfo
            // 
            resources.ApplyResources(this.btnInfo, "btnInfo");
            this.btnInfo.Name = "btnInfo";
            this.btnInfo.TabStop = false;
            this.btnInfo.Click += new System.EventHandler(this.btnInfo_Click);
            this.btnInfo.MouseEnter += new System.EventHandler(this.pictureBox1_MouseHover);
            this.btnInfo.MouseLeave += new System.EventHandler(this.pictureBox1_MouseLeave);
            this.btnInfo.MouseHover += new System.EventHandler(this.pictureBox1_MouseHover);
            // 
            // btnNext
            // 
            this.btnNext.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.btnNext, "btnNext");
            this.btnNext.ButtonBorderMask = null;
            this.btnNext.ButtonDownBottomColour = System.Drawing.Color.FromArgb(206, 231, 247);
            this.btnNext.ButtonDownTopColour = System.Drawing.Color.FromArgb(206, 231, 247);
            this.btnNext.ButtonFocusImage = ((System.Drawing.Image)(resources.GetObject("btnNext.ButtonFocusImage")));
            this.btnNext.ButtonImage = null;
            this.btnNext.ButtonImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnNext.ButtonPressedBottomColour = System.Drawing.Color.FromArgb(232, 239, 229);
            this.btnNext.ButtonPressedTopColour = System.Drawing.Color.FromArgb(232, 239, 229);
            this.btnNext.ButtonUpBottomColour = System.Drawing.Color.White;
            this.btnNext.ButtonUpTopColour = System.Drawing.Color.White;
            this.btnNext.cursor = System.Windows.Forms.Cursors.Hand;
            this.btnNext.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnNext.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnNext.disabledFontForeColor = System.Drawing.Color.Gray;
            this.btnNext.enabled = true;
            this.btnNext.enabledFontForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.btnNext.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.btnNext.HasBorder = true;
            this.btnNext.imagePadding = new System.Windows.Forms.Padding(0);
            this.btnNext.Name = "btnNext";
            this.btnNext.text = "";
            this.btnNext.ImageButton_Clicked += new ImageButton.ImageButton.ImageButton_ClickEventHandler(this.btnNext_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.ButtonBorderMask = null;
            this.btnCancel.ButtonDownBottomColour = System.Drawing.Color.FromArgb(206, 231, 247);
            this.btnCancel.ButtonDownTopColour = System.Drawing.Color.FromArgb(206, 231, 247);
            this.btnCancel.ButtonFocusImage = ((System.Drawing.Image)(resources.GetObject("btnCancel.ButtonFocusImage")));
            this.btnCancel.ButtonImage = null;
            this.btnCancel.ButtonImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.ButtonPressedBottomColour = System.Drawing.Color.FromArgb(232, 239, 229);
            this.btnCancel.ButtonPressedTopColour = System.Drawing.Color.FromArgb(232, 239, 229);
            this.btnCancel.ButtonUpBottomColour = System.Drawing.Color.White;
            this.btnCancel.ButtonUpTopColour = System.Drawing.Color.White;
            this.btnCancel.cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.disabledFontForeColor = System.Drawing.Color.Gray;
            this.btnCancel.enabled = true;
            this.btnCancel.enabledFontForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.btnCancel.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.btnCancel.HasBorder = true;
            this.btnCancel.imagePadding = new System.Windows.Forms.Padding(0);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.text = "";
            this.btnCancel.ImageButton_Clicked += new ImageButton.ImageButton.ImageButton_ClickEventHandler(this.btnNext_Click);
            // 
            // btnBack
            // 
            this.btnBack.BackColor = System.Drawing.Color.White;
            this.btnBack.ButtonBorderMask = null;
            this.btnBack.ButtonDownBottomColour = System.Drawing.Color.FromArgb(206, 231, 247);
            this.btnBack.ButtonDownTopColour = System.Drawing.Color.FromArgb(206, 231, 247);
            this.btnBack.ButtonFocusImage = ((System.Drawing.Image)(resources.GetObject("btnBack.ButtonFocusImage")));
            this.btnBack.ButtonImage = null;
            this.btnBack.ButtonImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnBack.ButtonPressedBottomColour = System.Drawing.Color.FromArgb(232, 239, 229);
            this.btnBack.ButtonPressedTopColour = System.Drawing.Color.FromArgb(232, 239, 229);
            this.btnBack.ButtonUpBottomColour = System.Drawing.Color.White;
            this.btnBack.ButtonUpTopColour = System.Drawing.Color.White;
            this.btnBack.cursor = System.Windows.Forms.Cursors.Hand;
            this.btnBack.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnBack.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnBack.disabledFontForeColor = System.Drawing.Color.Gray;
            this.btnBack.enabled = true;
            this.btnBack.enabledFontForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            resources.ApplyResources(this.btnBack, "btnBack");
            this.btnBack.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.btnBack.HasBorder = true;
            this.btnBack.imagePadding = new System.Windows.Forms.Padding(0);
            this.btnBack.Name = "btnBack";
            this.btnBack.text = "";
            // 
            // pnl_HeaderStripe
            // 
            this.pnl_HeaderStripe.BackColor = System.Drawing.Color.FromArgb(108, 125, 142);
            resources.ApplyResources(this.pnl_HeaderStripe, "pnl_HeaderStripe");
            this.pnl_HeaderStripe.Name = "pnl_HeaderStripe";
            // 
            // SPConfigCheck
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(249, 250, 248);
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.pnl_HeaderStripe);
            this.Controls.Add(this.pnl_footer);
            this.Controls.Add(this.pnl_header);
            this.Controls.Add(this.mainSplitContainer);
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.lblHeading);
            this.Controls.Add(this.lblCancel);
            this.Controls.Add(this.lblWhite);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "SPConfigCheck";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Activated += new System.EventHandler(this.ConfigCheck_Activated);
            this.Load += new System.EventHandler(this.MainFormLoad);
            this.GotFocus += new System.EventHandler(this.ConfigCheck_GotFocus);
            this.mainSplitContainer.Panel1.ResumeLayout(false);
            this.mainSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).EndInit();
            this.mainSplitContainer.ResumeLayout(false);
            this.panelButtons.ResumeLayout(false);
            this.panelButtons.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.pnl_header.ResumeLayout(false);
            this.pnl_header.PerformLayout();
            this.pnl_footer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnInfo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private delegate void startDeligate(Form fCurrentForm, bool bShowWheel);
        private delegate void stopDeligate();

    }
}
