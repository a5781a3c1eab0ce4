using System.Globalization;

namespace SourceCode.Configuration.Checklist.Tasks
{
    /// <summary>
    /// The culture the checklist's texts are shown in; the window sets it from the UI thread's.
    /// </summary>
    public static class TaskResources
    {
        public static CultureInfo CurrentCulture { get; set; } = CultureInfo.CurrentUICulture;
    }
}
