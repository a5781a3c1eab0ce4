using System.Collections.Generic;
using System.Xml;
using SourceCode.Configuration.Checklist.Model;

namespace SourceCode.Configuration.Checklist.Tasks
{
    /// <summary>
    /// A heading of the checklist that holds other tasks. Its result is the worst of its
    /// children's, so it is run after them.
    /// </summary>
    public class Group : Task
    {
        public Group(XmlElement element)
            : base(element)
        {
        }

        protected override void Check()
        {
            TaskState worst = TaskState.Success;
            var failed = new List<string>();
            foreach (Task child in Children)
            {
                TaskState state = StateOf(child.Result);
                if (state > TaskState.Success)
                {
                    failed.Add(child.Title);
                }
                if (state > worst)
                {
                    worst = state;
                }
            }
            new CheckResult(this, worst, Title, failed);
        }

        private static TaskState StateOf(Result result)
        {
            if (result == null || result.IsFailure)
            {
                return TaskState.Failure;
            }
            if (result.IsWarning)
            {
                return TaskState.Warning;
            }
            return TaskState.Success;
        }
    }
}
