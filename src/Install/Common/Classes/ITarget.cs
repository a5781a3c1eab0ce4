using SourceCode.Install.Package.Actions;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// One thing an install action works on: a file, a service, a web site. The action that owns
    /// the target is set on it, so a target handed to IInstallAction.Execute knows what runs it.
    /// </summary>
    public interface ITarget
    {
        /// <summary>
        /// Name shown in the progress label (ProgressCounter.CurrentTargets).
        /// </summary>
        string Name { get; }

        /// <summary>
        /// What the action works on, for example a service name or a file path. May hold
        /// [VARIABLE] tokens until the action's variables are applied.
        /// </summary>
        string Value { get; set; }

        IInstallAction Action { get; set; }
    }
}
