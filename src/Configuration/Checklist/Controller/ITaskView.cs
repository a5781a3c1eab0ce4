using SourceCode.Configuration.Checklist.Model;

namespace SourceCode.Configuration.Checklist.Controller
{
    /// <summary>
    /// The window an execution reports to. Calls come from the execution's thread.
    /// </summary>
    public interface ITaskView
    {
        void TaskAdded(Task task);

        void TaskDependencyFailed(Task task);

        void TaskStarted(Task task);

        void TaskUpdated(Task task);

        void Completed(Execution execution);

        void SingleCompleted(Execution execution);
    }
}
