/*
 * Reads the task file from the program's folder into a tree of tasks, choosing each task's class
 * from its element name. Every top-level task is added to the given execution. BeginLoad runs Load
 * through a delegate's asynchronous invoke, and EndLoad finishes it, passing on any exception that
 * Load threw.
 */
using System;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Xml;
using SourceCode.Configuration.Checklist.Controller;
using SourceCode.Configuration.Checklist.Model;
using SourceCode.Configuration.Checklist.Tasks;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;

namespace SourceCode.Configuration.Checklist.Storage
{
    /// <summary>
    /// Reads the checklist's task file, which ships beside the program, and hands each task to
    /// the execution. Loading runs on a worker thread; EndLoad rethrows what went wrong.
    /// </summary>
    public class TaskLoader
    {
        private Func<Execution, int> _load;

        public MsgBox MessageForm { get; set; }

        protected virtual string TaskFile
        {
            get { return "Tasks.xml"; }
        }

        public void AddProducts(SC_Product product)
        {
            // Stored statically for ServiceTask, which builds service names from the product's
            // name, so set it before any check runs.
            Instances.SC_Product = product;
        }

        public IAsyncResult BeginLoad(Execution execution, AsyncCallback callback, object state)
        {
            _load = Load;
            return _load.BeginInvoke(execution, callback, state);
        }

        public void EndLoad(IAsyncResult result)
        {
            ((Func<Execution, int>)((AsyncResult)result).AsyncDelegate).EndInvoke(result);
        }

        /// <summary>
        /// Returns the number of top-level tasks read.
        /// </summary>
        private int Load(Execution execution)
        {
            // TaskFile is virtual, so SPAppTaskLoader reads its own file from the same folder.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, TaskFile);
            SC_Trace.Write("Loading checklist tasks from {0}", file);
            var doc = new XmlDocument();
            doc.Load(file);
            int count = 0;
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                // Only elements count; comment and whitespace nodes are skipped, so the returned
                // count is the number of top-level tasks.
                if (node is XmlElement)
                {
                    execution.Add(Create((XmlElement)node));
                    count++;
                }
            }
            return count;
        }

        private static Task Create(XmlElement element)
        {
            Task task;
            // An unknown element name gives a plain Task, whose check only states its title as
            // information.
            switch (element.Name)
            {
                case "Group":
                    task = new Group(element);
                    break;
                case "Service":
                    task = new ServiceTask(element);
                    break;
                case "Path":
                    task = new PathTask(element);
                    break;
                case "Variable":
                    task = new VariableTask(element);
                    break;
                default:
                    task = new Task(element);
                    break;
            }
            // Children are built recursively before the task is returned: a Group holding a Path
            // and a Service yields one Group with two children, and Load counts 1.
            foreach (XmlNode child in element.ChildNodes)
            {
                if (child is XmlElement)
                {
                    task.Children.Add(Create((XmlElement)child));
                }
            }
            return task;
        }
    }
}
