namespace SourceCode.Configuration.Checklist.View
{
    /// <summary>
    /// The steps a repair takes, shown as a bulleted list.
    /// </summary>
    public class ActionList : DataList
    {
        public ActionList()
            : base(false)
        {
        }
    }
}
