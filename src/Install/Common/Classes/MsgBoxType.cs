namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// The kind of message a message box carries. It picks the icon and, where no title is given,
    /// the heading (Global.GetHeading).
    /// </summary>
    public enum MsgBoxType
    {
        Info,
        Question,
        Warning,
        Failure,
        Success
    }
}
