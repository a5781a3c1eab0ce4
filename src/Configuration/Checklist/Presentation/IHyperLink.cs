/*
 * A view's link: the url it targets and its shown text.
 */
namespace SourceCode.Configuration.Checklist.Presentation
{
    public interface IHyperLink
    {
        string Url { get; }

        string Text { get; set; }
    }
}
