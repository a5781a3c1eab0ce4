using SourceCode.Configuration.Checklist.Presentation;

namespace SourceCode.Configuration.Checklist.View
{
    /// <summary>
    /// Where a task's result writes its view: the window's pane or an export file.
    /// </summary>
    public interface IDataView
    {
        IHeader CreateHeader();

        IHeader CreateHeader(string text);

        IText CreateText();

        IText CreateText(string text);

        IHyperLink CreateLink(string url, string text);

        IButtonList CreateButtonList();

        IList CreateDataList();

        IList CreateActionList();

        IList CreateSequenceList();

        IText CreateTextEntry();

        IText CreatePasswordEntry();
    }
}
