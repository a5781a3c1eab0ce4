/*
 * Holds one check's state, message and detail lines, and answers each Result kind question by
 * comparing the stored state. Constructing it runs Result's constructor, which makes it its task's
 * current result, so a check reports simply by creating one. GenerateView adds the details after
 * the title and message that the base class writes.
 */
using System.Collections.Generic;
using SourceCode.Configuration.Checklist.Presentation;
using SourceCode.Configuration.Checklist.View;

namespace SourceCode.Configuration.Checklist.Model
{
    /// <summary>
    /// What a task's check found: its state, a line that says what was checked, and the details
    /// behind it.
    /// </summary>
    public class CheckResult : Result
    {
        private readonly TaskState _state;
        private readonly string _message;
        private readonly List<string> _details;

        public CheckResult(Task task, TaskState state, string message, List<string> details)
            : base(task)
        {
            _state = state;
            _message = message;
            // A null details list becomes an empty one, so GenerateView can count it without a
            // null check.
            _details = details ?? new List<string>();
        }

        public override bool IsSuccess
        {
            get { return _state == TaskState.Success; }
        }

        public override bool IsWarning
        {
            get { return _state == TaskState.Warning; }
        }

        public override bool IsFailure
        {
            get { return _state == TaskState.Failure; }
        }

        public override bool IsInformation
        {
            get { return _state == TaskState.Information; }
        }

        public override bool CanRepair
        {
            // Any state except Success qualifies, so a Warning or Information result of a
            // repairable task also offers repair.
            get { return !IsSuccess && Task != null && Task.CanRepair; }
        }

        protected override string Message
        {
            get { return _message; }
        }

        public override void GenerateView(IDataView view)
        {
            base.GenerateView(view);
            if (_details.Count > 0)
            {
                IList list = view.CreateDataList();
                foreach (string detail in _details)
                {
                    list.Add(detail, null);
                }
            }
        }
    }
}
