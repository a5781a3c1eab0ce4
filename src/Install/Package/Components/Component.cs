using System;
using System.Collections.Generic;
using Microsoft.Win32;
using SourceCode.Install.Common.Classes;
using SourceCode.Install.Package.Actions;

namespace SourceCode.Install.Package.Components
{
    /// <summary>
    /// A component of an install package: a named set of targets, each with the action that
    /// works on it. What is done to the component (ComponentAction) decides which of the actions
    /// run (their RunCondition).
    /// </summary>
    public class Component
    {
        private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        private const string UninstallKey32 = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";

        private static readonly Dictionary<string, string> _componentIdPairs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly List<ITarget> _targets = new List<ITarget>();

        public Component(InstallPackage package, string name, string displayName, string id)
        {
            Package = package;
            Name = name;
            DisplayName = String.IsNullOrEmpty(displayName) ? name : displayName;
            Id = id;
            ComponentAction = ComponentAction.None;

            // Every component loaded is remembered by name, so that the add/remove programs entry
            // of a component can be found even when its own package is not among those loaded.
            if (!String.IsNullOrEmpty(id))
            {
                lock (_componentIdPairs)
                {
                    _componentIdPairs[Name] = id;
                    _componentIdPairs[DisplayName] = id;
                }
            }
        }

        #region Properties

        public string Name { get; private set; }

        public string DisplayName { get; private set; }

        /// <summary>
        /// Windows Installer product code of the installed component (its add/remove programs key).
        /// </summary>
        public string Id { get; private set; }

        public InstallPackage Package { get; private set; }

        public List<ITarget> Targets
        {
            get { return _targets; }
        }

        public ComponentAction ComponentAction { get; set; }

        /// <summary>
        /// Product code of each component loaded so far, by component name and display name.
        /// </summary>
        public static Dictionary<string, string> ComponentIdPairs
        {
            get { return _componentIdPairs; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Links the component's actions to it and to its package: each action learns the
        /// component (whose ComponentAction its run condition is checked against), the package
        /// variables and, for files, where the package data was loaded.
        /// </summary>
        public void LinkComponent()
        {
            foreach (ITarget target in _targets)
            {
                if (target.Action == null)
                {
                    continue;
                }
                InstallAction action = target.Action as InstallAction;
                if (action != null)
                {
                    action.Component = this;
                }
                InstallFile file = target.Action as InstallFile;
                if (file != null)
                {
                    file.DataFolder = Package.DataFolder;
                }
                target.Action.UpdateVariables(Package.Variables);
            }
        }

        /// <summary>
        /// Runs the action of every target, in package order. A failed target does not stop the
        /// ones after it; the result is false when any failed.
        /// </summary>
        public bool Execute()
        {
            SC_Trace.WriteIndent("Start component {0} ({1})", Name, ComponentAction);
            bool result = true;
            foreach (ITarget target in _targets)
            {
                if (target.Action == null)
                {
                    SC_Trace.WriteWarning("Target {0} has no action", target.Name);
                    result = false;
                    continue;
                }
                if (!target.Action.Execute(target))
                {
                    result = false;
                }
            }
            SC_Trace.WriteUnindent("End component {0}, success: {1}", Name, result);
            return result;
        }

        /// <summary>
        /// Writes the new version into the component's add/remove programs entry (the 64-bit
        /// list, or the 32-bit one where a 32-bit MSI registered it). Throws when the component
        /// has no entry on this machine.
        /// </summary>
        public static void UpdateAddRemovePrograms(string id, string name, string version)
        {
            foreach (string uninstall in new[] { UninstallKey, UninstallKey32 })
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(uninstall + "\\" + id, true))
                {
                    if (key != null)
                    {
                        key.SetValue("DisplayVersion", version, RegistryValueKind.String);
                        SC_Trace.Write("Set version of {0} to {1}", name, version);
                        return;
                    }
                }
            }
            throw new InvalidOperationException(String.Format("No add/remove programs entry for {0} ({1})", name, id));
        }

        public override string ToString()
        {
            return DisplayName;
        }

        #endregion
    }
}
