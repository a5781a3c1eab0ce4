using SourceCode.Install.Common.Classes;
using SourceCode.Install.Package.Actions;

namespace SourceCode.Install.Package.Targets
{
    /// <summary>
    /// A plain target: a display name and the value the action works on.
    /// </summary>
    public class DefaultTarget : ITarget
    {
        public DefaultTarget(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public string Value { get; set; }

        public IInstallAction Action { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
