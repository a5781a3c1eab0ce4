using System;
using System.Collections.Generic;
using SourceCode.Install.Common.Classes;
using SourceCode.Install.Package.Components;

namespace SourceCode.Install.Package.Actions
{
    /// <summary>
    /// What every package action shares: its targets, its run condition, the variables its
    /// targets are resolved with, and the bookkeeping around one target (run condition check,
    /// progress counting, a failure traced and reported as false instead of thrown).
    /// </summary>
    public abstract class InstallAction : IInstallAction
    {
        private List<ITarget> _targets = new List<ITarget>();
        private VariableCollection _variables = new VariableCollection();

        public List<ITarget> Targets
        {
            get { return _targets; }
            set { _targets = value ?? new List<ITarget>(); }
        }

        public RunCondition Run { get; set; }

        /// <summary>
        /// The package component the action belongs to; null for an action built on its own
        /// (stopping the server service before an upgrade), which runs as part of an install.
        /// </summary>
        public Component Component { get; set; }

        protected VariableCollection Variables
        {
            get { return _variables; }
        }

        /// <summary>
        /// What is being done to the action's component.
        /// </summary>
        public ComponentAction CurrentAction
        {
            get { return Component != null ? Component.ComponentAction : ComponentAction.Install; }
        }

        /// <summary>
        /// The run condition rule: Always runs whenever something is done to the component,
        /// Install whenever it is laid down (install, upgrade, repair), Upgrade only on an
        /// upgrade, Uninstall only on removal, Never not at all.
        /// </summary>
        public static bool ShouldRun(RunCondition condition, ComponentAction action)
        {
            if (action == ComponentAction.None)
            {
                return false;
            }
            switch (condition)
            {
                case RunCondition.Always:
                    return true;
                case RunCondition.Install:
                    return action == ComponentAction.Install || action == ComponentAction.Upgrade || action == ComponentAction.Repair;
                case RunCondition.Upgrade:
                    return action == ComponentAction.Upgrade;
                case RunCondition.Uninstall:
                    return action == ComponentAction.Uninstall;
                default:
                    return false;
            }
        }

        public bool Execute(ITarget target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            if (!ShouldRun(Run, CurrentAction))
            {
                SC_Trace.Write("Skip {0}: runs on {1}, component action is {2}", target.Name, Run, CurrentAction);
                // Counted as dealt with all the same: the patch panel's bar is sized to every
                // target of the component.
                ProgressCounter.Complete(target);
                return true;
            }

            ProgressCounter.Start(target);
            bool result;
            try
            {
                SC_Trace.WriteIndent("Start {0}: {1}", GetType().Name, target.Name);
                result = ExecuteTarget(target, ResolveVariables(target.Value));
                SC_Trace.WriteUnindent("End {0}: {1}, success: {2}", GetType().Name, target.Name, result);
            }
            catch (Exception ex)
            {
                SC_Trace.WriteError("{0} failed on {1}: {2}", GetType().Name, target.Name, ex.ToString());
                SC_Trace.WriteUnindent("End {0}: {1}, success: False", GetType().Name, target.Name);
                result = false;
            }
            finally
            {
                ProgressCounter.Complete(target);
            }
            return result;
        }

        public void UpdateVariables(VariableCollection variables)
        {
            if (variables == null)
            {
                return;
            }
            foreach (var variable in variables)
            {
                _variables.Update(variable.Name, variable.Value);
            }
        }

        /// <summary>
        /// Replaces the [VARIABLE] tokens of a target value with the values handed to the action.
        /// Tokens without a value stay as they are, so a missing variable shows in the trace.
        /// </summary>
        public string ResolveVariables(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return value ?? String.Empty;
            }
            string resolved = value;
            foreach (var variable in _variables)
            {
                if (!String.IsNullOrEmpty(variable.Name) && variable.Value != null)
                {
                    resolved = resolved.Replace(variable.Name, variable.Value);
                }
            }
            return resolved;
        }

        /// <summary>
        /// Does the action's work on one target. value is the target's value with its variables
        /// resolved.
        /// </summary>
        protected abstract bool ExecuteTarget(ITarget target, string value);
    }
}
