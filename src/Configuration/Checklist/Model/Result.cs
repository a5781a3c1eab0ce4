using SourceCode.Configuration.Checklist.View;

namespace SourceCode.Configuration.Checklist.Model
{
    /// <summary>
    /// The outcome of a task's last run. Creating a result stores it on its task, so the window
    /// shows the latest one. The kinds rank information, success, warning, failure.
    /// </summary>
    public abstract class Result
    {
        private readonly Task _task;

        protected Result(Task task)
        {
            _task = task;
            if (task != null)
            {
                task.Result = this;
            }
        }

        public Task Task
        {
            get { return _task; }
        }

        public virtual bool IsSuccess
        {
            get { return false; }
        }

        public virtual bool IsWarning
        {
            get { return false; }
        }

        public virtual bool IsFailure
        {
            get { return false; }
        }

        public virtual bool IsInformation
        {
            get { return false; }
        }

        /// <summary>
        /// Only a failed task whose check knows how to put it right can be repaired.
        /// </summary>
        public virtual bool CanRepair
        {
            get { return false; }
        }

        /// <summary>
        /// Writes the task's title, what was found and, where there are any, the details, into
        /// the window's pane or an export.
        /// </summary>
        public virtual void GenerateView(IDataView view)
        {
            view.CreateHeader(_task == null ? null : _task.Title);
            view.CreateText(Message);
        }

        protected abstract string Message { get; }
    }
}
