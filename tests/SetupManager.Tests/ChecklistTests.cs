/*
 * Tests the checklist pipeline, in which a TaskLoader fills an Execution with a task tree reported
 * to a recording view, Execute validates each task, and the results are checked against the static
 * Instances.ConfigVariables. A second test validates a single VariableTask and writes its result
 * through the text export view. Both tests clear ConfigVariables first, because that shared state
 * decides every outcome.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml;
using SourceCode.Configuration.Checklist;
using SourceCode.Configuration.Checklist.Controller;
using SourceCode.Configuration.Checklist.Storage;
using Xunit;
using Task = SourceCode.Configuration.Checklist.Model.Task;

namespace SetupManager.Tests
{
    public class ChecklistTests
    {
        /// <summary>
        /// Records added tasks and tasks skipped for a failed dependency, and sets Done when either
        /// a full or a single execution completes so the test can wait for it.
        /// </summary>
        class RecordingView : ITaskView
        {
            public readonly List<Task> Added = new List<Task>();
            public readonly List<Task> DependencyFailed = new List<Task>();
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public void TaskAdded(Task task) { Added.Add(task); }
            public void TaskDependencyFailed(Task task) { DependencyFailed.Add(task); }
            public void TaskStarted(Task task) { }
            public void TaskUpdated(Task task) { }
            public void Completed(Execution execution) { Done.Set(); }
            public void SingleCompleted(Execution execution) { Done.Set(); }
        }

        /// <summary>
        /// Depth-first search that checks each task before its children and returns null when no
        /// identifier matches.
        /// </summary>
        static Task Find(IEnumerable<Task> tasks, string id)
        {
            foreach (Task t in tasks)
            {
                if (t.Identifier == id) return t;
                Task found = Find(t.Children, id);
                if (found != null) return found;
            }
            return null;
        }

        static RecordingView LoadAndValidate()
        {
            var view = new RecordingView();
            var execution = new Execution(view);
            var loader = new TaskLoader();
            loader.AddProducts(null);
            // EndLoad(BeginLoad(...)) blocks until loading finishes, so the task tree is complete
            // before the action is set and Execute starts.
            loader.EndLoad(loader.BeginLoad(execution, null, null));
            // Replacing the action limits execution to validation alone.
            execution.ExecuteAction = delegate(Task t) { t.Validate(); };
            execution.Execute();
            // Bounds the wait at 20 seconds, so a stalled run fails the assertion instead of
            // hanging.
            Assert.True(view.Done.WaitOne(20000));
            return view;
        }

        [Fact]
        public void ChecklistFindsWhatTheConfigurationSaysAndSkipsTasksWhoseDependencyFailed()
        {
            string dir = Path.Combine(Path.GetTempPath(), "checklist-" + Guid.NewGuid().ToString("N"));
            // Only the install folder is created and the Configuration path under it is left
            // absent, which is why configfolder is expected to fail below.
            Directory.CreateDirectory(dir);
            Instances.ConfigVariables.Clear();
            Instances.ConfigVariables["[INSTALLDIR]"] = dir;
            Instances.ConfigVariables["[CONFIGURATIONFOLDER]"] = Path.Combine(dir, "Configuration");

            RecordingView view = LoadAndValidate();

            Assert.Contains(view.Added, t => t.Identifier == "installation" && t.Children.Count == 3);
            Assert.True(Find(view.Added, "installfolder").Result.IsSuccess);
            Assert.True(Find(view.Added, "configfolder").Result.IsFailure);
            Assert.True(Find(view.Added, "sqlserver").Result.IsFailure);
            // The parent group is expected to fail because some of its children fail, even though
            // installfolder passes.
            Assert.True(Find(view.Added, "installation").Result.IsFailure);

            // With no variables set, installdir fails and installfolder is reported as
            // dependency-failed instead of being validated.
            Instances.ConfigVariables.Clear();
            view = LoadAndValidate();
            Assert.True(Find(view.Added, "installdir").Result.IsFailure);
            Assert.Contains(view.DependencyFailed, t => t.Identifier == "installfolder");
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ExportWritesEachResultAsText()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<Tasks><Variable id='v' title='Server name is configured' variable='[HOSTSERVERNAME]' /></Tasks>");
            var task = new SourceCode.Configuration.Checklist.Tasks.VariableTask((XmlElement)doc.DocumentElement.FirstChild);
            // Clearing guarantees that [HOSTSERVERNAME] is unset, so validation yields the "not
            // set" result.
            Instances.ConfigVariables.Clear();
            task.Validate();

            string file = Path.GetTempFileName();
            // Disposing the export view closes the file before it is read back.
            using (var export = new ConfigurationChecklist.IExportView(file))
            {
                task.Result.GenerateView(export);
            }
            string[] lines = File.ReadAllLines(file);
            File.Delete(file);

            // Expected output is the title, a dash rule under it, and the message naming the unset
            // variable.
            Assert.Equal(new[] { "Server name is configured", "-------------------------", "[HOSTSERVERNAME] is not set." }, lines);
        }
    }
}
