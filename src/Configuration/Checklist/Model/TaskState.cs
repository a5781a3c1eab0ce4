/*
 * Ordered mildest first, so Group finds the worst state with greater-than.
 */
namespace SourceCode.Configuration.Checklist.Model
{
    public enum TaskState
    {
        Information,
        Success,
        Warning,
        Failure
    }
}
