/*
 * Drives the configuration-analysis window: it loads a tree of checklist tasks, runs validation or
 * repair over all of them or over one, and shows each task's result. OnShown starts an
 * asynchronous TaskLoader, and EndLoad picks it up on the UI thread. The loader and the Execution
 * report back through the ITaskView callbacks, which are moved onto the UI thread with
 * BeginInvoke. Each task maps to one tree node through _taskTreeNodeMapping, and node icons are
 * string keys. A parent's icon is the worst of its children, worked out by GetWorstSubNode and
 * IsWorse. SetButtonState flips _isExecuting, which keeps toolbar actions from overlapping a run.
 * The Load event must create _execution before OnShown hands it to the loader.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using SourceCode.Configuration.Checklist;
using SourceCode.Configuration.Checklist.Controller;
using SourceCode.Configuration.Checklist.Model;
using SourceCode.Configuration.Checklist.Storage;
using SourceCode.Configuration.Checklist.Tasks;
using SourceCode.Configuration.Checklist.View;
using SourceCode.Install.Common;
using Task=SourceCode.Configuration.Checklist.Model.Task;

namespace SourceCode.SetupManager
{
    /// <summary>
    /// ConfigCheck window, which is the main analysis tool interface.
    /// </summary>
    public partial class ConfigCheck : Form, ITaskView
    {
        /// <summary>
        /// Delegate used for invoking UI functions from a different thread.
        /// </summary>
        /// <param name="task"></param>
        private delegate void TaskDelegate(Task task);

        /// <summary>
        /// Takes the form to show over and whether a wheel should be shown; nothing in this class
        /// invokes it.
        /// </summary>
        private delegate void startDeligate(Form fCurrentForm, bool bShowWheel);

        private delegate void stopDeligate();

        #region Private Fields (17)

        /// <summary>
        /// Holds exactly one tree node per loaded task. CreateTreeNode fills it, and every
        /// execution callback looks its node up here, so a task that was never added makes the
        /// indexer throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<Task, TreeNode> _taskTreeNodeMapping = new Dictionary<Task, TreeNode>();
        /// <summary>
        /// The task whose result the content panel shows. Only UpdateTaskView sets it, and a null
        /// task leaves the previous value in place.
        /// </summary>
        private Task _currentTask;
        /// <summary>
        /// The node last selected in the tree. It is set only in tasksTreeView_AfterSelect and is
        /// the target of the Analyze and Repair buttons.
        /// </summary>
        private TreeNode _currentNode;
        private TaskLoader _loader;
        public static Form fParent = new Form();
        /// <summary>
        /// This indicates if we run ConfigCheck as a tool on demand without any other products or requirements
        /// </summary>
        public bool bTool = false;
        /// <summary>
        /// Drag state shared by the header, move-label and title handlers: the flag is true between
        /// mouse down and mouse up.
        /// </summary>
        private bool _mouseDown;
        /// <summary>
        /// Horizontal distance from the form's left edge to the cursor when the drag began.
        /// </summary>
        private int _xOffset;
        private int _yOffset;
        /// <summary>
        /// True while a run is in progress. Only SetButtonState writes it, as the inverse of its
        /// argument.
        /// </summary>
        private bool _isExecuting;
        /// <summary>
        /// Set only when a full validation starts, so a repair-all or single run afterwards still
        /// measures from the last full validation.
        /// </summary>
        private DateTime _execStartTime;
        /// <summary>
        /// Set when a full run completes and again after each single-task run.
        /// </summary>
        private DateTime _execEndTime;
        /// <summary>
        /// Read from the string table during Load and passed to the help viewer when the info
        /// button is clicked.
        /// </summary>
        private string HelpIndex = string.Empty;
        private string HelpTopic = string.Empty;

        /// <summary>
        /// One shared Execution for every run. Each run overwrites its ExecuteAction, and single
        /// runs also set SelectedTask, just before they start.
        /// </summary>
        private Execution _execution;
        /// <summary>
        /// Started only in a terminal-server session, where it repaints the form every five
        /// seconds.
        /// </summary>
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

        #endregion Private Fields

        /// <summary>
        /// Designer container that owns the image list and tooltip; Dispose releases it.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Get the total duration of all the executed tasks in the list.
        /// </summary>
        public TimeSpan TotalExecutionDuration
        {
            get
            {
                // End minus start. Before any full validation the start is still
                // default(DateTime), so the span is counted from year one.
                var e = _execEndTime - _execStartTime;
                return e;
            }
        }


        #region Constructor (1)

        /// <summary>
        /// Public constructor, which allows the designer to draw the form.
        /// </summary>
        public ConfigCheck(bool toolOnly = false)
        {
            // Must run first: everything below reads controls that the designer method creates.
            InitializeComponent();

            //Need to Updatetheimagelisttomatchsystem background
            SystemColorsChanged += ConfigCheck_SystemColorsChanged;
            // Rebuilds the icons once now against the tree's background, and again whenever system
            // colours change.
            UpdateImageList();

            // The string-table value is first tried as a path as it stands. If no file is there,
            // the same name is looked for under the Help folder of the install directory.
            string rtfFile = Global.GetString("HELP");
            if (!File.Exists(rtfFile))
            {
                rtfFile = Global.GetString("HELP");
                rtfFile = Path.Combine(Global.ProductConfig.InstallDir, @"Help\" + rtfFile);
            }

            if (!File.Exists(rtfFile))
            {
                // With no help file in either place, the info button is hidden so help cannot be
                // opened.
                btnInfo.Visible = false;
            }
            Text = Global.ProductConfig.Name + " " + Global.GetString("ANALYSIS_TOOL");

            // Asks whether the Themes service runs on this machine; the footer is shifted left
            // only when it does not.
            bool found = SourceCode.Install.Common.Services.IsServiceRunning(Environment.MachineName, "Themes");

            // if themes is not running, the footer panel is moved partly off the form
            if (!found)
                pnl_footer.Location = new System.Drawing.Point(-20, 429);

            // Stores the mode both on this form and in the shared Instances flag. MoveLog reads
            // the shared copy, while ToggleFormMode and EndLoad read bTool.
            bTool = Instances.ToolOnly = toolOnly;
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Clears one group of window-style bits and sets another on the parameters the
                // base Form returns. This is applied each time the window handle is created, so
                // the borderless look survives handle re-creation.
                cp.Style &= ~0xC00000;
                cp.Style |= 0x40000;
                return cp;
            }
        }

        #endregion Constructor

        private void ConfigCheck_SystemColorsChanged(object sender, EventArgs e)
        {
            UpdateImageList();
        }
        /// <summary>
        /// this function matches the background of the treeview
        /// </summary>
        private void UpdateImageList()
        {
            // Draws each original image onto an opaque bitmap filled with the tree's back colour,
            // so transparent pixels match the tree. The source tasksImageList is never changed, so
            // repeated calls always start from the original images.
            var il = new ImageList();
            foreach (var key in tasksImageList.Images.Keys)
            {
                var i = tasksImageList.Images[key];
                var b = new Bitmap(tasksImageList.ImageSize.Width, tasksImageList.ImageSize.Height);
                var g = Graphics.FromImage(b);
                try
                {
                    g.Clear(tasksTreeView.BackColor);
                    g.DrawImage(i, 0, 0);
                }
                finally
                {
                    // Each Graphics is released even if drawing throws, because one is created per
                    // image.
                    g.Dispose();
                }

                // Reuses the same key, so ImageKey strings such as "running" and "success" stay
                // valid after the swap.
                il.Images.Add(key, b);
            }

            tasksTreeView.ImageList = il;
        }

        private void MoveLog()
        {
            // Copies the trace log into the product log directory only for tool-only runs;
            // otherwise nothing happens.
            if (Instances.ToolOnly == true)
            {
                SourceCode.Install.Common.Classes.SC_Trace.Write("Analysis tool only run complete, copy logs to log directory");
                SourceCode.Install.Common.Classes.SC_Trace.CopyLog(Global.ProductConfig.LogDirectory);
            }
        }

        private void CloseAnalysis()
        {
            try
            {
                // Re-registers IIS only when either of the two named components is present. Any
                // exception, including one from a component lookup, skips the log copy and still
                // closes the form.
                if (Global.ProductConfig.GetComponent("WEB_SF").ComponentPresent == true || Global.ProductConfig.GetComponent("RUNTIME_SF").ComponentPresent == true)
                {
                    IISController.RegIIS();

                }
                MoveLog();
                this.Close();
            }
            catch
            {
                this.Close();
            }
        }

        /// <summary>
        /// Executed when the form has been displayed. Changes the form from Load to Main mode,
        /// uses the appropriate task loader, and ensures the screen is painted.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnShown(EventArgs e)
        {
            // The Load event has already run by now, so _execution exists when it is handed to the
            // loader below.
            base.OnShown(e);
            // Activated does not come where no window manager gives the focus, and the loading
            // screen's message loop on its own thread then takes this window's events.
            Program.LoadingScreen.DoneLoading = true;

            // Disables the toolbar and footer buttons for the whole load. Each failure path
            // re-enables them.
            SetButtonState(false);

            try
            {
                WindowsPrincipal principal = Global.CurrentWindowsPrincipal;
                bool isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);

                // A non-administrator gets a warning, but loading continues with the buttons
                // enabled.
                if (!isAdmin)
                {
                    SetButtonState(true);
                    Message_Box msgBox = new Message_Box(Instances.SC_Product.ResourceString);
                    msgBox.Show(Properties.Resources.AdminError);
                }
            }
            catch (Exception ex)
            {
                SetButtonState(true);
                Message_Box msgBox = new Message_Box(Instances.SC_Product.ResourceString);
                msgBox.Show(ex.Message);
            }

            try
            {
                // If construction or AddProducts throws, _loader may stay null. The next block's
                // BeginLoad then throws, and its handler reports that error.
                _loader = new TaskLoader();
                _loader.AddProducts(Global.ProductConfig);
            }
            catch (Exception ex)
            {
                SetButtonState(true);
                Message_Box msgBox = new Message_Box(Instances.SC_Product.ResourceString);
                msgBox.Show(ex.Message);
            }

            try
            {
                _loader.MessageForm = new MsgBox();
                // Starts loading asynchronously. EndLoad is the callback and may run on a worker
                // thread.
                _loader.BeginLoad(_execution, EndLoad, null);
            }
            catch (Exception ex)
            {
                SetButtonState(true);
                Message_Box msgBox = new Message_Box(Instances.SC_Product.ResourceString);
                msgBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Completes the task load and, unless run as a tool, starts validating all tasks.
        /// </summary>
        /// <param name="result"></param>
        private void EndLoad(IAsyncResult result)
        {
            if (InvokeRequired)
            {
                // Re-enters on the UI thread with the same async result, because the work below
                // touches controls.
                BeginInvoke(new AsyncCallback(EndLoad), new object[] { result });
                return;
            }

            try
            {
                // Waits 300 ms on the UI thread before the form is brought forward and the load is
                // finished.
                Thread.Sleep(300);
                BringToFront();
                _loader.EndLoad(result);
                // Passing null makes Completed skip validating the connected task. It still
                // refreshes icons, enables buttons and selects the first root node.
                Completed(null);
            }
            catch (ObjectDisposedException)
            {
                // The form was closed while loading, so nothing more is done, including the
                // automatic validation below.
                return;
            }
            catch (Exception ex)
            {
                SetButtonState(true);
                Message_Box msgBox = new Message_Box(Instances.SC_Product.ResourceString);
                msgBox.Show(ex.Message);
            }
            // Outside tool mode, the wizard buttons are set up and a full validation starts right
            // away. This also happens after a load error that was only shown in a message.
            if (bTool == false)
            {
                ToggleFormMode();
                validateAll();
            }
        }

        /// <summary>
        /// Changes the Task names to match the currently set culture.
        /// </summary>
        private void UpdateCulture()
        {
            // Relabels every node first, then redraws the content panel if a task is already
            // selected.
            UpdateTreeCulture(tasksTreeView.Nodes);
            if (_currentTask != null)
                UpdateTaskView(_currentTask);
        }

        /// <summary>
        /// Recursively updates the culture text for all the nodes in a tree view.
        /// </summary>
        /// <param name="treeNodeCollection"></param>
        private void UpdateTreeCulture(TreeNodeCollection treeNodeCollection)
        {
            foreach (TreeNode tn in treeNodeCollection)
            {
                // Children are relabelled before their parent. The cast requires every node's Tag
                // to hold a Task, which CreateTreeNode ensures.
                UpdateTreeCulture(tn.Nodes);
                Task t = (Task)tn.Tag;
                tn.Text = (string)t.Title;
            }
        }

        /// <summary>
        /// Called from the ExecutionController on a new Task being added to the loader.
        /// </summary>
        /// <param name="task"></param>
        public void TaskAdded(Task task)
        {
            if (InvokeRequired)
            {
                // Queues the call on the UI thread and returns at once, so the caller does not
                // wait for the node to exist.
                BeginInvoke(new TaskDelegate(TaskAdded), new object[] { task });
                return;
            }


            // Each call adds a new root-level node. The task's children are nested under it
            // recursively.
            CreateTreeNode(tasksTreeView.Nodes, task);
        }

        /// <summary>
        /// Once the Tasks.xml file has been loaded, recursively go through the Task structure and add
        /// to a displayable structure.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="task"></param>
        private void CreateTreeNode(TreeNodeCollection parent, Task task)
        {
            var node = new TreeNode((string)task.Title);
            // New nodes start as "unrun", which IsWorse treats as the worst state, so parents stay
            // unrun until every child has a result.
            node.ImageKey = "unrun";
            node.SelectedImageKey = node.ImageKey;
            parent.Add(node);
            node.Tag = task;
            // Dictionary.Add throws ArgumentException if the same task instance is added twice.
            _taskTreeNodeMapping.Add(task, node);

            foreach (Task child in task.Children)
            {
                CreateTreeNode(node.Nodes, child);
            }
        }

        /// <summary>
        /// A callback method from an ExecutionThread that a prerequisite Task has failed.
        /// </summary>
        /// <param name="task"></param>
        public void TaskDependencyFailed(Task task)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new TaskDelegate(TaskDependencyFailed), new object[] { task });
                return;
            }

            // Recomputes icons for the whole tree rather than just this task's branch.
            UpdateTreeIcons();
        }

        /// <summary>
        /// A callback method from the ExecutionController that a Task has started.
        /// </summary>
        /// <param name="task"></param>
        public void TaskStarted(Task task)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new TaskDelegate(TaskStarted), new object[] { task });
                return;
            }

            // Marks the node running, and UpdateParent then marks every ancestor up to the root
            // running too.
            _taskTreeNodeMapping[task].ImageKey = "running";
            _taskTreeNodeMapping[task].SelectedImageKey = "running";
            UpdateParent(_taskTreeNodeMapping[task], "running");
        }

        /// <summary>
        /// method used for updating the root tree icon.
        /// </summary>
        /// <param name="treeNode"></param>
        /// <param name="imageKey"></param>
        private void UpdateParent(TreeNode treeNode, string imageKey)
        {
            // Recurses to the root first, then sets each node on the way back. The node and all of
            // its ancestors end with the same key.
            TreeNode parent = treeNode.Parent;
            if (parent != null)
                UpdateParent(parent, imageKey);

            treeNode.ImageKey = imageKey;
            treeNode.SelectedImageKey = imageKey;
        }

        /// <summary>
        /// Updates the tree node icon based on it images completion state.
        /// </summary>
        /// <param name="task"></param>
        public void TaskUpdated(Task task)
        {
            // The null check comes before the thread check, so a null task is dropped on any
            // thread.
            if (task == null)
                return;
            if (InvokeRequired)
            {
                BeginInvoke(new TaskDelegate(TaskUpdated), new object[] { task });
                return;
            }
            // Redraws the content panel only when this is the task currently shown.
            if (task == _currentTask)
                UpdateTaskView(task);

            TreeNode node = _taskTreeNodeMapping[task];
            bool finished = true;
            // Looks at direct children only. The task's own icon is set from its result only when
            // none of them is still running or unrun.
            foreach (TreeNode childNode in node.Nodes)
            {
                if (childNode.ImageKey == "running" || childNode.ImageKey == "unrun")
                    finished = false;
            }
            if (finished)
            {
                SetTaskResultIcon(task, node);
            }

            //Resolve how high in the tree the update can/ should go.
            bool isSibling = false;
            // A child-dependent task whose dependency names its parent or any node under that
            // parent, including itself, triggers only an upward update. Otherwise the whole tree
            // is recomputed. For example, dependency "A" with parent identifier "A" sets
            // isSibling.
            if (task.IsChildDependant)
            {
                foreach (string s in task.Dependencies)
                {

                    if (node.Parent != null)
                    {
                        Task parentTask = node.Parent.Tag as Task;
                        if (parentTask != null)
                        {
                            if (string.Equals(s, parentTask.Identifier))
                            {
                                isSibling = true;
                                break;
                            }
                        }
                        // This sibling scan runs for every dependency, even after the parent
                        // comparison matched. The break only leaves this inner loop.
                        foreach (TreeNode n in node.Parent.Nodes)
                        {
                            Task childTask = n.Tag as Task;
                            if (childTask != null)
                            {
                                if (string.Equals(s, childTask.Identifier))
                                {
                                    isSibling = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            if (isSibling)
            {
                UpdateIconsUpwards(node.Parent, node.ImageKey);
            }
            else
            {
                UpdateTreeIcons();
            }
        }

        /// <summary>
        /// Overide the icons up a chain.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="imageKey"></param>
        private void UpdateIconsUpwards(TreeNode node, string imageKey)
        {
            // Starts from the caller's key and folds in the whole subtree. If the result is still
            // "unrun", this node and its ancestors keep their current icons.
            string imgKey = GetWorstSubNode(node, imageKey);
            if (imgKey != "unrun")
            {
                node.ImageKey = imgKey;
                node.SelectedImageKey = imgKey;
                UpdateParent(node, imgKey);
            }
            if (imgKey == "success")
            {
                // A branch that is fully successful is folded away.
                node.Collapse();
            }
        }

        /// <summary>
        /// Called when the Execution is complete.  No running of new tasks.
        /// </summary>
        /// <param name="execution"></param>
        public void Completed(Execution execution)
        {
            if (InvokeRequired)
            {
                // Queued onto the UI thread with the same Execution argument.
                BeginInvoke(new System.Action<Execution>(Completed), new object[] { execution });
                return;
            }
            if (execution != null)
            {
                // After a full run, the connected server task is validated as a single run before
                // icons and buttons are refreshed.
                validateConnectedTask();
            }
            UpdateTreeIcons();
            SetButtonState(true);
            // Closes the timing window that TotalExecutionDuration reports.
            _execEndTime = DateTime.Now;
            if (tasksTreeView.Nodes.Count > 0)
            {
                // Scrolls to and selects the first root node, which fires AfterSelect and shows
                // its result.
                tasksTreeView.Nodes[0].EnsureVisible();
                tasksTreeView.SelectedNode = tasksTreeView.Nodes[0];
            }
        }

        /// <summary>
        /// A callback for the ExecutionController when a Task has finished execution.
        /// This is only called when an individule Task is run.  Thus after the Task is validated a parent
        /// tree node update needs to be perfomed, this could be a parent icon or a result tab. 
        /// </summary>
        /// <param name="execution"></param>
        public void SingleCompleted(Execution execution)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new System.Action<Execution>(SingleCompleted), new object[] { execution });
                return;
            }
            // The mapping indexer throws if SelectedTask has no node, so the selected task must be
            // one created by TaskAdded.
            TreeNode CurrentNode = _taskTreeNodeMapping[execution.SelectedTask];
            if (CurrentNode != null)
            {
                TreeNode ParentNode = CurrentNode.Parent;
                if (ParentNode != null)
                {
                    if (ParentNode.Tag is Task)
                    {
                        Task ParentTask = ParentNode.Tag as Task;
                        if (ParentTask != null)
                        {
                            // Validates the parent next. When that single run completes, this
                            // method runs again for the parent, so the chain climbs one level per
                            // run. For example, a leaf run triggers its parent, then the
                            // grandparent, and only the root, which has no parent, re-enables the
                            // buttons.
                            validateSingle(ParentNode);
                        }
                        else
                        {
                            SetButtonState(true);
                        }
                    }
                    else
                    {
                        SetButtonState(true);
                    }

                }
                else
                {
                    SetButtonState(true);
                }

            }
            else
            {
                SetButtonState(true);
            }
            if (_currentNode != null && CurrentNode != null)
            {
                // When the finished node is the selected one, it is selected again and redrawn so
                // the new result shows at once.
                if (_currentNode == CurrentNode)
                {
                    tasksTreeView.SelectedNode = _currentNode;
                    if (_currentNode.Tag is Task)
                    {
                        UpdateTaskView(_currentNode.Tag as Task);
                    }
                }
            }
            _execEndTime = DateTime.Now;
        }

        /// <summary>
        /// Updates the view on the right window pane.
        /// Called each time a new tree node has been selected.
        /// </summary>
        /// <param name="task"></param>
        private void UpdateTaskView(Task task)
        {
            try
            {
                if (task != null)
                {
                    _currentTask = task;

                    // The new view is built hidden and swapped in only after it is filled, so the
                    // panel never shows a half-built view.
                    var view = new DataView();
                    view.Dock = DockStyle.Fill;
                    view.Visible = false;

                    try
                    {
                        if (task.Result != null)
                        {
                            task.Result.GenerateView(view);
                            // Repair is offered only if the result allows it and no run is in
                            // progress.
                            btnToolRepair.Enabled = task.Result.CanRepair && !_isExecuting;
                        }
                        else
                        {
                            btnToolRepair.Enabled = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // If the result cannot render its view, the buttons are re-enabled and the
                        // panel keeps the previous view.
                        SetButtonState(true);
                        var e = new ExceptionResult(task, ex);
                        return;
                    }

                    view.CreateHelpLink((string)task.HelpFile, task.HelpUrl, task._helpfile_Text);
                    view.CreateDownloadLink((string)task.DownloadLink, (string)task.DownloadText);

                    // Clearing and adding means the panel holds only the newest view.
                    contentPanel.Controls.Clear();
                    contentPanel.Controls.Add(view);

                    view.Visible = true;
                }
                else
                {
                    // A node with no task, such as one whose Tag is not a Task, leaves the old
                    // view and _currentTask in place but turns repair off.
                    btnToolRepair.Enabled = false;
                }
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            catch (Exception ex)
            {
                SetButtonState(true);
                Message_Box msgBox = new Message_Box(Instances.SC_Product.ResourceString);
                msgBox.Show(ex.Message);
            }
        }

        private void BeginSingleExecute()
        {
            SetButtonState(false);
            try
            {
                // Runs the ExecuteAction on the SelectedTask; callers must set both before this.
                // Completion arrives through SingleCompleted.
                _execution.ExecuteSingle();
            }
            catch (Exception ex)
            {
                SetButtonState(true);
                Message_Box msgBox = new Message_Box(Instances.SC_Product.ResourceString);
                msgBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Begins the Task executions.
        /// </summary>
        private void BeginExecute()
        {

            SetButtonState(false);
            try
            {
                // Runs the ExecuteAction over the whole task set; completion arrives through
                // Completed. Any exception here re-enables the buttons.
                _execution.Execute();
            }
            catch (Exception ex)
            {
                SetButtonState(true);
                Message_Box msgBox = new Message_Box(Instances.SC_Product.ResourceString);
                msgBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// update the button base on if we are currently executing or not 
        /// </summary>
        /// <param name="enabled"></param>
        private void SetButtonState(bool enabled)
        {
            // false means a run is starting. The busy state blocks tree selection from turning
            // Analyze and Repair back on, and it stops the title-bar cancel label from closing the
            // form.
            _isExecuting = !enabled;
            btnToolAnalyseAll.Enabled = enabled;
       
            if (_isExecuting == true)
            {
                lblHeading.Text = Global.GetString("ANALYSIS_TOOL_HEADER_BUSY");
                btnToolRepair.Enabled =false;
                btnToolAnalyze.Enabled =  false;
            }
            else
            {
                lblHeading.Text = Global.GetString("ANALYSIS_TOOL_HEADER");
                btnToolRepair.Enabled = false;
                btnToolAnalyze.Enabled = false;
                // When idle, Analyze is enabled only if a node is selected. Repair is enabled only
                // if the shown task's result can be repaired.
                if (_currentNode != null)
                {
                    btnToolAnalyze.Enabled = enabled;
                    
                }
                if (_currentTask != null)
                {
                    if (_currentTask.Result != null)
                    {
                        btnToolRepair.Enabled = _currentTask.Result.CanRepair;
                    }
                }
              
            }

           
            btnToolRepairAll.Enabled = enabled;
            btnToolExport.Enabled = enabled;

            btnNext.enabled = enabled;
            try
            {
                // Back and Cancel are disabled in every state; any exception while setting them is
                // ignored.
                btnBack.Enabled = false;
            }
            catch { }
            btnClose.enabled = enabled;

            try
            {
                btnCancel.Enabled = false;
            }
            catch { }

            // label1 is the header close icon, so it follows the same state as the Close button.
            label1.Enabled = enabled;
        }

        /// <summary>
        /// Called when EXPORT is clicked.  Goes through the current Tasks results and exports it to a textfile.  
        /// </summary>
        /// <param name="treeNodeCollection"></param>
        /// <param name="exportView"></param>
        private void Export(TreeNodeCollection treeNodeCollection, ConfigurationChecklist.IExportView exportView)
        {
            // Walks the tree depth first in pre-order. Each node with a result writes its view and
            // duration, and every node, even one without a result, adds a blank line before its
            // children.
            foreach (TreeNode tn in treeNodeCollection)
            {
                Task t = tn.Tag as Task;
                if (t != null)
                {
                    if (t.Result != null)
                    {
                        t.Result.GenerateView(exportView);
                        exportView.CreateText("Duration: " + t.ExecDuration.TotalSeconds + " seconds");
                    }
                }
                exportView.CreateText();

                Export(tn.Nodes, exportView);
            }
        }

        /// <summary>
        /// Called during form load.  Creates a variable cache for all the
        /// machine specific variables.
        /// </summary>
        private void InitMachineSpecificVariables()
        {
            try
            {
            // Refreshes the machine-specific variables, then copies the global set into the shared
            // instance cache.
            Config.setMachineSpecificVariables();

            Instances.ConfigVariables.Clear();
            foreach (var e in Global.ConfigVariables)
            {
                // When keys repeat, the first value wins. Any exception stops the copy silently,
                // leaving whatever was copied so far.
                if (!Instances.ConfigVariables.ContainsKey(e.Key))
                {
                    Instances.ConfigVariables.Add(e.Key, e.Value);
                }
            }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Executed when the form loads. Sets the localized texts, loads the resources and prepares the view.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainFormLoad(object sender, EventArgs e)
        {
            // Paints once before the wait cursor and the slower setup below.
            Refresh();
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

            // Must run before LoadResources, which creates _execution. OnShown then passes
            // _execution to the loader.
            InitMachineSpecificVariables();
            LoadResources();

            lblVersion.Text = Global.GetString("FRIENDLY_VERSION");
            lblTitle.Text = Global.ProductConfig.Name + " " + Global.GetString("ANALYSIS_TOOL");

            Cursor = Cursors.Default;
            // Shows the result layout and the wizard or tool buttons before any load has finished.
            ToggleFormMode();

            //In a remote session the form is repainted periodically
            if (SystemInformation.TerminalServerSession)
            {
                timer.Tick += TimerTick;
                // 5000 ms, a repaint every five seconds.
                timer.Interval = 5000;
                timer.Start();
            }
        }

        private void TimerTick(object sender, EventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// This function is initiazed after a check is compelte.
        /// The purpose iof the form is now to show results 
        /// </summary>
        private void ToggleFormMode()
        {
            lblHeading.Text = Global.GetString("ANALYSIS_TOOL_HEADER");
            // Brings the task tree and content panel above the other overlapping controls.
            mainSplitContainer.BringToFront();
            panelButtons.Visible = true;

            if (this.bTool)
            {
                btnBack.Visible = false;
                btnNext.Visible = false;
                btnCancel.Visible = false;
                btnClose.Visible = true;
                // In tool mode only Close is shown, with its own border mask applied.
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
        /// Executed after the form is loaded and currentCulture has been determined.
        /// </summary>
        private void LoadResources()
        {
            try
            {
                // Stores the thread's UI culture for the task texts, then writes it back to the
                // thread.
                TaskResources.CurrentCulture = Thread.CurrentThread.CurrentUICulture;
                Thread.CurrentThread.CurrentUICulture = TaskResources.CurrentCulture;
                UpdateCulture();

                // Binds the execution to this form as its view, so its callbacks reach the
                // ITaskView methods above. If this throws, _execution stays null.
                _execution = new Execution(this);
            }
            catch (Exception ex)
            {
                SetButtonState(true);
                Message_Box msgBox = new Message_Box(Instances.SC_Product.ResourceString);
                msgBox.Show(ex.Message);
            }
        }

        #region Custom Control

        private void lblCancel_MouseLeave(object sender, EventArgs e)
        {
            lblCancel.BackColor = Color.Transparent;
        }

        private void lblCancel_MouseEnter(object sender, EventArgs e)
        {
            // Alpha 50 gives the label a translucent tint while hovered.
            lblCancel.BackColor = Color.FromArgb(50, 79, 200, 24);

        }

        private void lblMove_MouseDown(object sender, MouseEventArgs e)
        {
            _mouseDown = true;
            // Saves the cursor's offset from the form's top-left corner. For example, form at
            // (100,50) and press at (130,60) gives offsets (30,10).
            _xOffset = MousePosition.X - Left;
            _yOffset = MousePosition.Y - Top;
        }

        private void lblMove_MouseUp(object sender, MouseEventArgs e)
        {
            _mouseDown = false;
        }

        private void lblMove_MouseMove(object sender, MouseEventArgs e)
        {
            if (_mouseDown)
            {
                // Keeps that offset fixed: with offsets (30,10), moving the cursor to (200,90)
                // puts the form at (170,80).
                Left = MousePosition.X - _xOffset;
                Top = MousePosition.Y - _yOffset;
            }
        }

        private void lblTitle_MouseDown(object sender, MouseEventArgs e)
        {
            // Same drag logic as the move label, so dragging the title also moves the form.
            _mouseDown = true;
            _xOffset = MousePosition.X - Left;
            _yOffset = MousePosition.Y - Top;
        }

        private void lblTitle_MouseUp(object sender, MouseEventArgs e)
        {
            _mouseDown = false;
        }

        private void lblTitle_MouseMove(object sender, MouseEventArgs e)
        {
            if (_mouseDown)
            {
                Left = MousePosition.X - _xOffset;
                Top = MousePosition.Y - _yOffset;
            }
        }

        #endregion Custom Control

        private void btnNext_Click(object sender, EventArgs e)
        {
            // Next and Close both leave through CloseAnalysis, so the IIS step and the log copy
            // run either way.
            CloseAnalysis();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            CloseAnalysis();
        }

        #region Title Bar Control

        private void lblCancel_Click(object sender, EventArgs e)
        {
            // The title-bar cancel label does nothing while a run is in progress.
            if (_isExecuting)
            {
                return;
            }
            try
            {
                Close();
            }
            catch
            {
            }
        }

        #endregion Title Bar Control

        #region ButtonToolstrip

        private void btnToolAnalyze_Click(object sender, EventArgs e)
        {
            // Nothing happens without a selected node. Otherwise the buttons are disabled before
            // the dependency-checked validation starts.
            if (_currentNode == null) return;
            SetButtonState(false);
            validateSingle(_currentNode);
        }

        private void btnToolRepair_Click(object sender, EventArgs e)
        {
            // Repairs only the selected node's task. Unlike Analyze, no dependency check is made
            // first.
            if (_currentNode == null) return;
            SetButtonState(false);
            repairSingle(_currentNode);
        }

        private void btnToolRepairAll_Click(object sender, EventArgs e)
        {
            var msg = new Message_Box(Global.ProductConfig.ResourceString);
            var response = msg.Show(Properties.Resources.ANALYSIS_REPAIRALL_MESSAGE, Properties.Resources.ANALYSIS_REPAIRALL_TITLE, MessageBoxButtons.YesNo);

            // The repair runs only after the user confirms with Yes.
            if (response == DialogResult.Yes)
            {
                repairAll();
            }
        }

        private void btnToolExport_Click(object sender, EventArgs e)
        {
            var dlgSave = new SaveFileDialog();
            dlgSave.Title = Properties.Resources.Export_Title;
            dlgSave.Filter = Properties.Resources.Export_Filter;
            // Any result other than Cancel writes the file: total duration, a blank line, then
            // every node's results.
            if (dlgSave.ShowDialog() != DialogResult.Cancel)
            {
                using (var exportView = new ConfigurationChecklist.IExportView(dlgSave.FileName))
                {
                    exportView.CreateText("Total Duration: " + TotalExecutionDuration.TotalSeconds + " seconds");
                    exportView.CreateText();
                    Export(tasksTreeView.Nodes, exportView);
                }
            }
        }

        #endregion ButtonToolstrip

        private void tasksTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            Task task = null;
            if (e.Node != null)
            {
                // The node is stored before the view is updated, so SetButtonState and the toolbar
                // handlers see the new selection.
                _currentNode = e.Node;
                task = _currentNode.Tag as Task;
                UpdateTaskView(task);
                if (!_isExecuting)
                {
                    // Group tasks cannot be analysed or repaired on their own, so both buttons are
                    // turned off.
                    if ((_currentNode == null) || (task.GetType() == typeof(Group)))
                    {
                        btnToolAnalyze.Enabled = false;
                        btnToolRepair.Enabled = false;
                        return;
                    }
                    if (task.Result == null)
                    {
                        btnToolRepair.Enabled = false;
                    }
                    else
                    {
                        btnToolRepair.Enabled = task.Result.CanRepair;
                    }
                    btnToolAnalyze.Enabled = true;
                }
            }
        }

        void ConfigCheck_GotFocus(object sender, EventArgs e)
        {
            Refresh();
        }

        #region ExecutionMethods

        /// <summary>
        /// Repair all recommended Tasks in the current view.
        /// </summary>
        private void repairAll()
        {
            try
            {
                // Every icon is reset to unrun first, so parents stay unrun until every task
                // reports again.
                SetAllNodesBlank();
                // Each task is validated and repaired in one action. The start time is left alone,
                // so exported totals still count from the last full validation.
                _execution.ExecuteAction = delegate(Task t) { t.ValidateAndRepairAll(); };

                BeginExecute();
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            catch (Exception ex)
            {
                SetButtonState(true);
                Message_Box msgBox = new Message_Box(Instances.SC_Product.ResourceString);
                msgBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Repair the current Task.
        /// </summary>
        private void repairSingle(TreeNode CurrentNode)
        {

            if (CurrentNode != null)
            {
                // Marked running right away, before the execution reports TaskStarted.
                CurrentNode.ImageKey = "running";
                CurrentNode.SelectedImageKey = CurrentNode.ImageKey;
                Task CurrentTask = null;
                if (CurrentNode.Tag is Task)
                {
                    CurrentTask = CurrentNode.Tag as Task;

                    if (CurrentTask != null)
                    {
                        Execution exe = _execution;
                        try
                        {
                            // The repair action and target go into the shared Execution just
                            // before the single run. A later run overwrites them.
                            exe.ExecuteAction = delegate(Task t) { t.Repair(); };
                            exe.SelectedTask = CurrentTask;
                            BeginSingleExecute();
                        }
                        catch (System.ObjectDisposedException)
                        {
                            return;
                        }
                        catch (System.Exception ex)
                        {
                            SetButtonState(true);
                            Message_Box msgBox = new Message_Box(Instances.SC_Product.ResourceString);
                            msgBox.Show(ex.Message);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Validate the Task that is connected to bank of tasks that is connected to a single product
        /// This is so that when the "k2 blackpearl server running" task has a failure all attached tasks.
        /// </summary>
        private void validateConnectedTask()
        {
            TreeNode currentNode = new TreeNode();
            foreach (TreeNode tn in _taskTreeNodeMapping.Values)
            {
                // Picks the first node found while enumerating the mapping whose lowercased text
                // contains the fixed phrase.
                if (tn.Text.ToLower().Contains("k2 blackpearl server running"))
                {
                    currentNode = tn;
                    break;
                }

            }
            if (currentNode != null)
            {
                validateSingle(currentNode);
            }
        }

        /// <summary>
        /// Validate the current Task.
        /// </summary>
        private void validateSingle(Task CurrentTask)
        {
            if (CurrentTask != null)
            {
                    Execution exe = _execution;
                    try
                    {
                        // Sets a validate action on the shared execution and targets this one
                        // task. Dependency checks belong to the TreeNode overload.
                        exe.ExecuteAction = delegate(Task t) { t.Validate(); };
                        exe.SelectedTask = CurrentTask;
                        BeginSingleExecute();
                    }
                    catch (System.ObjectDisposedException)
                    {
                        return;
                    }
                    catch (System.Exception ex)
                    {
                        SetButtonState(true);
                        Message_Box msgBox = new Message_Box(Instances.SC_Product.ResourceString);
                        msgBox.Show(ex.Message);
                    }

            }
        }
        
        /// <summary>
        /// This function is used when we execute single tests.  It checks that a task's dependency is met before executing the single task
        /// </summary>
        /// <param name="CurrentNode"></param>
        private void validateSingle(TreeNode CurrentNode)
        {
            Task CurrentTask = null;
            if (CurrentNode != null)
            {
                // The node shows running before the dependency check, whatever that check decides.
                CurrentNode.ImageKey = "running";
                CurrentNode.SelectedImageKey = CurrentNode.ImageKey;

                if (CurrentNode.Tag is Task)
                {
                    CurrentTask = CurrentNode.Tag as Task;
                }

                //The Task to be validated is no longer the ROOT, so check if the dependency for the parent task was a success
                if (CurrentTask != null)
                {
                    // Runs only when the parent dependency and any required children have
                    // succeeded. Otherwise the task gets a no-result result with the flag true,
                    // and the buttons are re-enabled.
                    if (CheckDependancySuccess(CurrentTask))
                    {
                        validateSingle(CurrentTask);
                    }
                    else
                    {
                        NoResultResult nrr = new NoResultResult(CurrentTask, true);
                        if (CurrentNode == _currentNode)
                        {
                            UpdateTaskView(CurrentTask);
                        }

                        SetButtonState(true);
                    }
                }
            }
        }

        private void validateAll()
        {
            // The timing window starts here; Completed closes it.
            _execStartTime = DateTime.Now;

            SetAllNodesBlank();

            try
            {
                // The validate-only action applies to every task in the full run.
                _execution.ExecuteAction = delegate(Task t) { t.Validate(); };

                BeginExecute();
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            catch (Exception ex)
            {
                SetButtonState(true);
                Message_Box msgBox = new Message_Box(Instances.SC_Product.ResourceString);
                msgBox.Show(ex.Message);
            }
        }

        #endregion ExecutionMethods

        #region Helper Methods

        /// <summary>
        /// This function ensure that all the single node validations passes its tasks dependancy
        /// </summary>
        /// <param name="CurrentTask"></param>
        /// <returns></returns>
        private bool CheckDependancySuccess(Task CurrentTask)
        {
            bool isSuccess = true;
            // The indexer throws if the task was never added to the tree.
            TreeNode CurrentNode = _taskTreeNodeMapping[CurrentTask];
            TreeNode parentNode = null;
            Task parentTask = null;
            if (CurrentNode.Parent != null)
            {
                parentNode = CurrentNode.Parent;
                if (parentNode.Tag is Task)
                {
                    parentTask = parentNode.Tag as Task;
                }
                if (parentTask != null)
                {
                    // The parent's result matters only if this task lists the parent's identifier
                    // among its dependencies. A missing or unsuccessful parent result stops the
                    // check at once and returns false.
                    if (CurrentTask.Dependencies.Contains(parentTask.Identifier))
                    {
                        if (parentTask.Result == null)
                        {
                            NoResultResult nrr = new NoResultResult(CurrentTask, true);
                            if (CurrentNode == _currentNode)
                            {
                                UpdateTaskView(CurrentTask);
                            }
                            return false;
                        }
                        else
                        {
                            if (!parentTask.Result.IsSuccess)
                            {
                                NoResultResult nrr = new NoResultResult(CurrentTask, true);
                                if (CurrentNode == _currentNode)
                                {
                                    UpdateTaskView(CurrentTask);
                                }
                                return false;
                            }
                        }
                    }
                }

            }
            // A child-dependent task needs every direct child to have a successful result. One
            // missing or failed child makes the result false, but the loop still visits the rest.
            if (CurrentTask.IsChildDependant)
            {
                if (CurrentNode.Nodes.Count > 0)
                {
                    foreach (TreeNode Node in CurrentNode.Nodes)
                    {
                        Task Task = Node.Tag as Task;
                        if (Task.Result == null)
                        {
                            isSuccess = false;
                        }
                        else
                        {
                            if (!Task.Result.IsSuccess)
                            {
                                isSuccess = false;
                            }
                        }
                    }
                }
            }
            // Reached only when no parent dependency failed, so the early returns above skip this
            // icon refresh.
            UpdateTreeIcons();
            return isSuccess;
        }

        /// <summary>
        /// Updates the tree icons for all the nodes based off the worst results from the child nodes (that recursivefunction is slow though).
        /// </summary>
        private void UpdateTreeIcons(bool ignoreRunning = false, bool ignoreUnrun = false)
        {
            foreach (TreeNode parent in tasksTreeView.Nodes)
            {
                // Each root starts at "success" and takes the worst state in its subtree. A root
                // that stays at success is collapsed.
                string currentWorst = GetWorstSubNode(parent, "success", ignoreRunning, ignoreUnrun);
                parent.ImageKey = currentWorst;
                parent.SelectedImageKey = currentWorst;
                if (currentWorst == "success")
                {
                    parent.Collapse();
                }
            }
        }

        private void SetAllNodesBlank(TreeNode node = null)
        {
            // With no argument, every root is reset; with a node, that node and all its
            // descendants are reset to unrun.
            if (node != null)
            {
                node.ImageKey = "unrun";
                node.SelectedImageKey = "unrun";
                foreach (TreeNode n in node.Nodes)
                    SetAllNodesBlank(n);
            }
            else
            {
                foreach (TreeNode top in tasksTreeView.Nodes)
                    SetAllNodesBlank(top);
            }
        }

        /// <summary>
        /// Get the worst status result from the list of tasks in the tree node.
        /// We need to recurse as there will never be less than two levels in the tree at any time.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="currentWorst"></param>
        /// <param name="ignoreRunning"></param>
        /// <param name="ignoreUnrun"></param>
        /// <returns></returns>
        public string GetWorstSubNode(TreeNode parent, string currentWorst, bool ignoreRunning = false, bool ignoreUnrun = false)
        {
            if (parent.Nodes.Count > 0)
            {
                string nodeHighest;
                //parent node always has child nodes - don't check the parent as it cannot have settings applied
                foreach (TreeNode child in parent.Nodes)
                {
                    // An inner node starts from its own key and takes its subtree's worst state.
                    // If it was running but its subtree gave a final result, the subtree is folded
                    // again ignoring running and unrun. If it was running and its subtree is only
                    // unrun, it stays running.
                    if (child.Nodes.Count > 0)
                    {
                        nodeHighest = child.ImageKey;
                        nodeHighest = GetWorstSubNode(child, nodeHighest, ignoreRunning, ignoreUnrun);
                        if (child.ImageKey == "running" && nodeHighest != "running" && nodeHighest != "unrun")
                        {
                            nodeHighest = GetWorstSubNode(child, nodeHighest, true, true);
                        }
                        else if (child.ImageKey == "running" && nodeHighest == "unrun")
                            nodeHighest = "running";
                        // Writes the folded state onto each inner child. The parent passed in is
                        // left for the caller to set.
                        child.ImageKey = nodeHighest;
                        child.SelectedImageKey = nodeHighest;
                        if (nodeHighest == "success")
                        {
                            child.Collapse();
                        }
                        // Folds each child's state into the running answer in child order. For
                        // example, starting at "success", children success, warning and failure
                        // give "failure".
                        currentWorst = IsWorse(nodeHighest, currentWorst, ignoreRunning, ignoreUnrun);
                    }
                    else
                    {
                        currentWorst = IsWorse(child.ImageKey, currentWorst, ignoreRunning, ignoreUnrun);
                    }
                }
            }
            else
            {
              
                // A node with no children folds its own key with both ignore flags off, whatever
                // the caller passed.
                currentWorst = IsWorse(parent.ImageKey, currentWorst);
            }
            return currentWorst;
        }
        //"unrun"
        //"failure"
        //"warning"
        //"running"
        /// <summary>
        /// Get hte higher of the two results between result and currentResult.
        /// </summary>
        /// <param name="result"></param>
        /// <param name="currentResult"></param>
        /// <param name="ignoreRunning"></param>
        /// <param name="ignoreUnrun"></param>
        /// <returns></returns>
        private string IsWorse(string result, string currentResult, bool ignoreRunning = false, bool ignoreUnrun = false)
        {
            // "success" and "info" match no case, so they never replace the current value. Unrun
            // overrides anything unless ignored, and failure overrides anything but unrun. Warning
            // overrides only success, info and running, and running overrides anything unless
            // ignored. Order matters: failure then running gives running, while running then
            // failure gives failure.
            switch (result)
            {
                case "unrun":
                    if (!ignoreUnrun)
                    { currentResult = "unrun"; }
                    break;

                case "failure":
                    if (currentResult != "unrun")
                    { currentResult = "failure"; }
                    break;

                case "warning":
                    if ((currentResult != "failure") && (currentResult != "unrun"))
                    { currentResult = "warning"; }
                    break;

                case "running":
                    if (!ignoreRunning)
                    {
                        currentResult = "running";
                    }
                    break;
            }
            return currentResult;
        }

        /// <summary>
        /// Update the icon for the node based off task results( a recursive widening of icons up the tree )
        /// </summary>
        /// <param name="task"></param>
        /// <param name="node"></param>
        private void SetTaskResultIcon(Task task, TreeNode node)
        {
            // The checks run in order, so a result flagged both warning and success shows warning.
            // A result with none of the flags, or no result at all, shows failure.
            if (task.Result == null)
            {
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
            else if (task.Result.IsFailure)
            {
                node.ImageKey = "failure";
                node.SelectedImageKey = "failure";
            }
            else
            {
                node.ImageKey = "failure";
                node.SelectedImageKey = "failure";
            }

            // Expands the node and every ancestor, so a finished result is visible in the tree.
            while (node != null)
            {
                node.Expand();
                node = node.Parent;
            }
        }

        #endregion Helper Methods

        private void btnToolAnalyseAll_Click(object sender, EventArgs e)
        {
            // Same full validation that EndLoad starts, including blanking every icon and
            // restarting the timer.
            validateAll();
        }

        private void btnInfo_Click(object sender, EventArgs e)
        {
            showHelp();
        }

        private void showHelp()
        {
            // Opens help with the index and topic read during Load.
            Global.ShowHelp(this, HelpIndex, HelpTopic);
        }

        private void label1_Click(object sender, EventArgs e)
        {
            // The header close icon uses the same close path as the Close button.
            btnClose_Click(sender, e);
        }

        private void pictureBox1_MouseHover(object sender, EventArgs e)
        {
            // Mouse enter and hover show the dark icon; leaving restores the normal one.
            btnInfo.Image = Properties.Resources.Info32Dark_2;
            btnInfo.SizeMode = PictureBoxSizeMode.Normal;
        }

        private void pictureBox1_MouseLeave(object sender, EventArgs e)
        {
            btnInfo.Image = Properties.Resources.Info32_2;
        }

        private void ConfigCheck_Activated(object sender, EventArgs e)
        {
            // Tells the loading screen it can finish once this window is activated. OnShown sets
            // the same flag in case activation never comes.
            Program.LoadingScreen.DoneLoading = true;
        }

        private void lblTitle_Click(object sender, EventArgs e)
        {

        }
    }
}
