namespace SourceCode.Configuration.Checklist
{
    /// <summary>
    /// A button of a task's view: runs when the button is clicked.
    /// </summary>
    public delegate void Action();

    /// <summary>
    /// What an execution does with each task it visits (validate, repair, or both).
    /// </summary>
    public delegate void Action<T>(T item);
}
