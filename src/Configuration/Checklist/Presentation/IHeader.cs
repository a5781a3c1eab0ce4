/*
 * A view's title line, whose text can be read or replaced.
 */
namespace SourceCode.Configuration.Checklist.Presentation
{
    public interface IHeader
    {
        string Text { get; set; }
    }
}
