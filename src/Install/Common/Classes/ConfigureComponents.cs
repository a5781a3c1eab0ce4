using System;
using System.IO;
using System.Reflection;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// A configuration assembly of a component, as Product.Config lists it: the class to create
    /// from the assembly, and the method of it that configures the component. Instance is null
    /// when the assembly or the class can not be loaded (the caller then tries the assembly from
    /// beside the configuration application).
    /// </summary>
    public class ConfigureComponents
    {
        private readonly string _className;
        private readonly string _methodName;
        private readonly string _assembly;

        public ConfigureComponents(string className, string methodName, string assembly, string componentType)
        {
            _className = className;
            _methodName = methodName;
            _assembly = assembly;
            ComponentType = componentType;
            Instance = CreateInstance();
        }

        public object Instance { get; private set; }

        public string ComponentType { get; private set; }

        /// <summary>
        /// The assembly is taken from a file when the name is a path to one, otherwise by its
        /// (full) assembly name.
        /// </summary>
        private object CreateInstance()
        {
            if (String.IsNullOrEmpty(_assembly) || String.IsNullOrEmpty(_className))
            {
                return null;
            }
            try
            {
                Assembly assembly = File.Exists(_assembly) ? Assembly.LoadFrom(_assembly) : Assembly.Load(_assembly);
                Type type = assembly.GetType(_className, true, true);
                return Activator.CreateInstance(type);
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not load {0} from {1}: {2}", _className, _assembly, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Runs the configuration method on the instance. A method that returns a bool reports
        /// its own success; one that returns nothing succeeds unless it throws. Without an
        /// instance or the method there is nothing that configured the component: false.
        /// </summary>
        public bool Execute()
        {
            if (Instance == null)
            {
                SC_Trace.WriteWarning("Configuration assembly not loaded: {0}", _assembly);
                return false;
            }
            MethodInfo method = Instance.GetType().GetMethod(_methodName ?? String.Empty, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
            if (method == null)
            {
                SC_Trace.WriteWarning("{0} has no method {1}", _className, _methodName);
                return false;
            }
            try
            {
                SC_Trace.Write("Run {0}.{1} for {2}", _className, _methodName, ComponentType);
                object result = method.Invoke(Instance, null);
                return !(result is bool) || (bool)result;
            }
            catch (TargetInvocationException ex)
            {
                SC_Trace.WriteError("{0}.{1} failed: {2}", _className, _methodName, ex.InnerException != null ? ex.InnerException.ToString() : ex.ToString());
                return false;
            }
        }
    }
}
