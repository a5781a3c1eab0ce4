using System.Xml;
using SourceCode.Configuration.Checklist.Model;

namespace SourceCode.Configuration.Checklist.Tasks
{
    /// <summary>
    /// Checks that a configuration variable has a value on this machine. Unset, its [NAME]
    /// stays in the text, which is how an unknown variable shows.
    /// </summary>
    public class VariableTask : Task
    {
        public VariableTask(XmlElement element)
            : base(element)
        {
        }

        protected override void Check()
        {
            string name = RawAttribute("variable");
            string value;
            bool set = Instances.ConfigVariables.TryGetValue(name, out value) && !string.IsNullOrEmpty(value);
            TaskState missing = Attribute("required") == "false" ? TaskState.Warning : TaskState.Failure;
            new CheckResult(this, set ? TaskState.Success : missing,
                set ? string.Format("{0} is {1}.", name, value) : string.Format("{0} is not set.", name), null);
        }
    }
}
