namespace SourceCode.Configuration.Checklist.Model
{
    /// <summary>
    /// A task that was not run because a task it depends on did not succeed. With failed set it
    /// counts as a failure, otherwise as information only.
    /// </summary>
    public class NoResultResult : Result
    {
        private readonly bool _failed;

        public NoResultResult(Task task, bool failed)
            : base(task)
        {
            _failed = failed;
        }

        public override bool IsFailure
        {
            get { return _failed; }
        }

        public override bool IsInformation
        {
            get { return !_failed; }
        }

        protected override string Message
        {
            get { return "Not run: a task it depends on did not succeed."; }
        }
    }
}
