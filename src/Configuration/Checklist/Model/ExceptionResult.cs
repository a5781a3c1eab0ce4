using System;
using SourceCode.Configuration.Checklist.View;

namespace SourceCode.Configuration.Checklist.Model
{
    /// <summary>
    /// A task whose check threw: counts as a failure, and the view shows the exception.
    /// </summary>
    public class ExceptionResult : Result
    {
        private readonly Exception _exception;

        public ExceptionResult(Task task, Exception exception)
            : base(task)
        {
            _exception = exception;
        }

        public override bool IsFailure
        {
            get { return true; }
        }

        protected override string Message
        {
            get { return _exception.Message; }
        }

        public override void GenerateView(IDataView view)
        {
            base.GenerateView(view);
            view.CreateText(_exception.ToString());
        }
    }
}
