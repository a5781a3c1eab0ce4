/*
 * Buttons that each run an action; Enable picks a button by its text.
 */
namespace SourceCode.Configuration.Checklist.Presentation
{
    public interface IButtonList
    {
        void Add(string text, SourceCode.Configuration.Checklist.Action click);

        void Enable(string text, bool enabled);
    }
}
