namespace SourceCode.Install.Common
{
    /// <summary>
    /// The level of detail a dialog is shown at. A dialog lists one level per install type, and
    /// SC_Dialogs.setPanelInfo reads them back one digit each, so the levels a dialog can carry
    /// keep the values 0 to 9.
    /// </summary>
    public enum UILEVEL
    {
        NONE = 0,
        NO = 1,
        BASIC = 2,
        SIMPLE = 3,
        QUICK = 4,
        STANDARD = 5,
        MEDIUM = 6,
        Normal = 7,
        High = 8,
        Full = 9,
        Database = 10,
        IIS = 11
    }
}
