using System.Collections.Generic;
using System.IO;
using System.Xml;
using SourceCode.Configuration.Checklist.Model;

namespace SourceCode.Configuration.Checklist.Tasks
{
    /// <summary>
    /// Checks that a file or folder the product needs is where the configuration says it is.
    /// </summary>
    public class PathTask : Task
    {
        public PathTask(XmlElement element)
            : base(element)
        {
        }

        protected override void Check()
        {
            string path = Attribute("path");
            bool found = File.Exists(path) || Directory.Exists(path);
            new CheckResult(this, found ? TaskState.Success : TaskState.Failure,
                string.Format(found ? "{0} was found." : "{0} was not found.", path), null);
        }
    }
}
