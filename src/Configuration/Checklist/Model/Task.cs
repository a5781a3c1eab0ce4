using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Xml;

namespace SourceCode.Configuration.Checklist.Model
{
    /// <summary>
    /// One check of the configuration checklist, read from an element of the task file. Its
    /// attributes may name configuration variables as [NAME]; they are replaced from
    /// Instances.ConfigVariables when the check runs, so a task checks this machine's values.
    /// </summary>
    public class Task
    {
        private readonly XmlElement _element;
        private readonly List<Task> _children = new List<Task>();
        private readonly List<string> _dependencies = new List<string>();

        public Task(XmlElement element)
        {
            _element = element;
            string dependsOn = Attribute("dependsOn");
            foreach (string id in dependsOn.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                _dependencies.Add(id.Trim());
            }
        }

        public string Title
        {
            get { return Attribute("title"); }
        }

        public string Identifier
        {
            get { return Attribute("id"); }
        }

        /// <summary>
        /// The identifiers of the tasks that must succeed before this one is worth running.
        /// </summary>
        public List<string> Dependencies
        {
            get { return _dependencies; }
        }

        /// <summary>
        /// Set when the task's dependencies are its parent or its siblings rather than tasks
        /// elsewhere in the tree.
        /// </summary>
        public bool IsChildDependant
        {
            get { return Attribute("childDependant").Equals("true", StringComparison.OrdinalIgnoreCase); }
        }

        public List<Task> Children
        {
            get { return _children; }
        }

        public Result Result { get; set; }

        public TimeSpan ExecDuration { get; private set; }

        public string HelpFile
        {
            get { return Attribute("helpFile"); }
        }

        public string HelpUrl
        {
            get { return Attribute("helpUrl"); }
        }

        public string _helpfile_Text
        {
            get { return Attribute("helpText"); }
        }

        public string DownloadLink
        {
            get { return Attribute("downloadLink"); }
        }

        public string DownloadText
        {
            get { return Attribute("downloadText"); }
        }

        /// <summary>
        /// Whether this kind of check knows how to put a failure right.
        /// </summary>
        public virtual bool CanRepair
        {
            get { return false; }
        }

        /// <summary>
        /// Runs the check and stores what it found. A check that throws gives an ExceptionResult.
        /// </summary>
        public void Validate()
        {
            Stopwatch watch = Stopwatch.StartNew();
            try
            {
                Check();
            }
            catch (Exception ex)
            {
                new ExceptionResult(this, ex);
            }
            ExecDuration = watch.Elapsed;
        }

        /// <summary>
        /// Puts a failed check right where its result allows it, then checks again so that the
        /// result says whether the repair worked.
        /// </summary>
        public void Repair()
        {
            if (Result == null || !Result.CanRepair)
            {
                return;
            }
            try
            {
                Fix();
            }
            catch (Exception ex)
            {
                new ExceptionResult(this, ex);
                return;
            }
            Validate();
        }

        public void ValidateAndRepairAll()
        {
            Validate();
            Repair();
        }

        /// <summary>
        /// Stores a CheckResult for this task. A plain task only states what its title says.
        /// </summary>
        protected virtual void Check()
        {
            new CheckResult(this, TaskState.Information, Title, null);
        }

        protected virtual void Fix()
        {
        }

        /// <summary>
        /// The attribute's value with each [NAME] replaced by the configuration variable of that
        /// name; an unknown variable stays as written. A missing attribute gives an empty string.
        /// </summary>
        protected string Attribute(string name)
        {
            string value = RawAttribute(name);
            return Regex.Replace(value, @"\[[^\]]+\]", delegate(Match m)
            {
                string variable;
                return Instances.ConfigVariables.TryGetValue(m.Value, out variable) ? variable : m.Value;
            });
        }

        /// <summary>
        /// The attribute as written, for one that names a variable rather than using its value.
        /// </summary>
        protected string RawAttribute(string name)
        {
            return _element.GetAttribute(name);
        }
    }
}
