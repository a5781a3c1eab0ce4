/*
 * Runs the checklist's tasks on a background thread and reports each step to an ITaskView. Add
 * indexes every task by identifier, down through its children, so dependencies can be looked up
 * anywhere in the tree. Execute walks the top-level tasks in the order they were added and runs
 * each task's children before the task itself. ExecuteSingle runs only the selected task. Each
 * task's dependencies are checked just before it would run.
 */
using System.Collections.Generic;
using System.Threading;
using SourceCode.Configuration.Checklist.Model;
using SourceCode.Install.Common.Classes;

namespace SourceCode.Configuration.Checklist.Controller
{
    /// <summary>
    /// Runs ExecuteAction over the loaded tasks on a thread of its own and reports each step to
    /// the view. Children run before their parent, so a group sees its children's results. A task
    /// whose dependencies did not succeed is not run; it gets a failed NoResultResult.
    /// </summary>
    public class Execution
    {
        private readonly ITaskView _view;
        private readonly List<Task> _tasks = new List<Task>();
        private readonly Dictionary<string, Task> _byIdentifier = new Dictionary<string, Task>();

        public Execution(ITaskView view)
        {
            _view = view;
        }

        public Action<Task> ExecuteAction { get; set; }

        public Task SelectedTask { get; set; }

        /// <summary>
        /// Called by the loader for each top-level task it reads.
        /// </summary>
        public void Add(Task task)
        {
            _tasks.Add(task);
            Index(task);
            _view.TaskAdded(task);
        }

        public void Execute()
        {
            Start(delegate
            {
                foreach (Task task in _tasks)
                {
                    Run(task, true);
                }
                _view.Completed(this);
            });
        }

        public void ExecuteSingle()
        {
            // The selection is read on the caller's thread, so changing it while the run is in
            // progress does not change which task runs.
            Task task = SelectedTask;
            Start(delegate
            {
                Run(task, false);
                _view.SingleCompleted(this);
            });
        }

        private static void Start(ThreadStart work)
        {
            var thread = new Thread(work);
            // A background thread does not keep the process alive if the window closes during a
            // run.
            thread.IsBackground = true;
            thread.Start();
        }

        private void Run(Task task, bool withChildren)
        {
            if (withChildren)
            {
                foreach (Task child in task.Children)
                {
                    Run(child, true);
                }
            }
            if (!DependenciesSucceeded(task))
            {
                SC_Trace.Write("Checklist task {0} not run: a task it depends on did not succeed", task.Identifier);
                // The constructor stores itself as the task's Result, so nothing needs to be
                // assigned here.
                new NoResultResult(task, true);
                _view.TaskDependencyFailed(task);
                return;
            }
            SC_Trace.Write("Running checklist task {0}", task.Identifier);
            _view.TaskStarted(task);
            ExecuteAction(task);
            _view.TaskUpdated(task);
        }

        private bool DependenciesSucceeded(Task task)
        {
            foreach (string id in task.Dependencies)
            {
                Task dependency;
                // An unknown identifier is skipped and so counts as met. A known dependency with
                // no result yet blocks the task: if A depends on a later sibling B that has never
                // run, A gets a failed result.
                if (_byIdentifier.TryGetValue(id, out dependency) && (dependency.Result == null || !dependency.Result.IsSuccess))
                {
                    return false;
                }
            }
            return true;
        }

        private void Index(Task task)
        {
            if (!string.IsNullOrEmpty(task.Identifier))
            {
                // With a duplicate identifier, the task indexed last wins.
                _byIdentifier[task.Identifier] = task;
            }
            foreach (Task child in task.Children)
            {
                Index(child);
            }
        }
    }
}
