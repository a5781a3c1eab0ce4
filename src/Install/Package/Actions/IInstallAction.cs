using System.Collections.Generic;
using SourceCode.Install.Common.Classes;

namespace SourceCode.Install.Package.Actions
{
    /// <summary>
    /// One step of a package component (copy a file, stop a service, reset IIS...). An action
    /// works on its targets one at a time: Execute is called once per target.
    /// </summary>
    public interface IInstallAction
    {
        List<ITarget> Targets { get; set; }

        /// <summary>
        /// When the action runs, compared with the component's ComponentAction.
        /// </summary>
        RunCondition Run { get; set; }

        /// <summary>
        /// Runs the action on one target. False when the step failed; a step skipped by its run
        /// condition is not a failure.
        /// </summary>
        bool Execute(ITarget target);

        /// <summary>
        /// Hands the action the variable values its targets' [VARIABLE] tokens are resolved from.
        /// </summary>
        void UpdateVariables(VariableCollection variables);
    }
}
