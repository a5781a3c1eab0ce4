/*
 * Runs an install, either on a new thread or on the calling thread, and relays its progress to
 * subscribers. DoWork chooses the thread and ends in one of the worker methods. Each worker builds
 * an Install from EexecPath, hands it RunningProcsDelegate and hooks every Install event to a
 * handler that re-raises the matching event here. It then calls install, passing this worker and,
 * optionally, a component list. The two argument classes carry data for the component and overall
 * progress events.
 */
namespace SourceCode.SetupManager {
  using System;
  using System.ComponentModel;
  using System.Diagnostics;
  using System.Threading;
  using System.Collections.Generic;
  using SourceCode.Install.Common;

  public class InstallerWorker {
    /// <summary>
    /// Set by the first DoWork call that starts a thread. A second threaded call on the same
    /// instance then throws.
    /// </summary>
    private Thread _thread;
    private ExecutionPaths _execPath;

#region Public Properties

    /// <summary>
    /// Copied into the Install when the worker starts, so a change made after that does not reach
    /// the running install.
    /// </summary>
    public RunningProcsDelegate RunningProcsDelegate;

    /// <summary>
    /// Read only when a worker method runs, so a value set after construction but before DoWork is
    /// the one used.
    /// </summary>
    public ExecutionPaths EexecPath { get { return _execPath; } set { _execPath = value; } }
#endregion

#region Constructors

    public InstallerWorker(ExecutionPaths executionPath) {
      EexecPath = executionPath;
    }

#endregion

#region Public Methods

    public void DoWork() {
      DoWork(true);
    }

    /// <summary>
    /// The synchronous path blocks until install returns and never sets _thread. It can therefore
    /// be repeated, and it does not prevent a later threaded call.
    /// </summary>
    public void DoWork(bool bSeperateThread) {
      if(bSeperateThread) {
        if(_thread == null) {
          _thread = new Thread(new ThreadStart(worker));
          _thread.Start();
        } else {
          throw new System.Exception("DoWork has already been called on this instance of InstallerWorker.");
        }
      } else {
        worker();
      }
    }

    public void DoWork(List<SC_Component> components) {
      DoWork(true, components);
    }

    public void DoWork(bool bSeperateThread, List<SC_Component> components) {
      if(bSeperateThread) {
        if(_thread == null) {
          // ParameterizedThreadStart requires an object parameter, so the list goes through
          // worker(object) before it reaches the typed overload.
          _thread = new Thread(new ParameterizedThreadStart(worker));
          _thread.Start(components);
        } else {
          throw new System.Exception("DoWork has already been called on this instance of InstallerWorker.");
        }
      } else {
        worker(components);
      }
    }
#endregion

#region Private Methods

    private void worker(object comps) {
      // If the argument is not a List<SC_Component>, the as cast gives null, and null is what
      // Install receives.
      List<SC_Component> components = comps as List<SC_Component>;
      worker(components);
    }

    /// <summary>
    /// Same wiring as the parameterless worker, except that the component list is passed to install
    /// and no end-of-thread trace is written.
    /// </summary>
    private void worker(List<SC_Component> components) {
      // do the setup work
      Install install = new Install(EexecPath);

      // wire up events
      install.ComponentProcessingStarted += new ComponentEventHandler(install_ComponentProcessingStarted);
      install.ComponentProcessingFinished += new ComponentEventHandler(install_ComponentProcessingFinished);
      install.TotalProgressUpdateEvent += new ProgressUpdateEventHandler(install_TotalProgressUpdateEvent);
      install.TotalProgressSetEvent += new ProgressSetEventHandler(install_TotalProgressSetEvent);
      install.ProgressMessageUpdateEvent += new ProgressMessageUpdateEventHandler(this.install_ProgressMessageUpdateEvent);
      install.UpdateComponentProgressEvent += new UpdateComponentProgressEventHandler(this.install_UpdateComponentProgressEvent);
      install.WorkerProcessFinishedEvent += new WorkerProcessFinishedEventHandler(install_WorkerProcessFinishedEvent);
      install.HeaderUpdateEvent += new HeaderUpdateEventHandler(install_HeaderUpdateEvent);

      // install/upgrade
      install.RunningProcsDelegate = this.RunningProcsDelegate;
      // Runs the whole install on the current thread. This is the new thread when DoWork started
      // one, otherwise the caller's thread.
      install.install(this, components);
    }

    /// <summary>
    /// The method that does the work.
    /// </summary>
    private void worker() {
      // do the setup work
      Install install = new Install(EexecPath);

      // wire up events
      install.ComponentProcessingStarted += new ComponentEventHandler(install_ComponentProcessingStarted);
      install.ComponentProcessingFinished += new ComponentEventHandler(install_ComponentProcessingFinished);
      install.TotalProgressUpdateEvent += new ProgressUpdateEventHandler(install_TotalProgressUpdateEvent);
      install.TotalProgressSetEvent += new ProgressSetEventHandler(install_TotalProgressSetEvent);
      install.ProgressMessageUpdateEvent += new ProgressMessageUpdateEventHandler(this.install_ProgressMessageUpdateEvent);
      install.UpdateComponentProgressEvent += new UpdateComponentProgressEventHandler(this.install_UpdateComponentProgressEvent);
      install.WorkerProcessFinishedEvent += new WorkerProcessFinishedEventHandler(install_WorkerProcessFinishedEvent);
      install.HeaderUpdateEvent += new HeaderUpdateEventHandler(install_HeaderUpdateEvent);

      // install/upgrade
      install.RunningProcsDelegate = this.RunningProcsDelegate;
      install.install(this);

      // Logs the managed thread id, so the end of this run can be matched in the trace output.
      Trace.Write("End of thread: " + Thread.CurrentThread.ManagedThreadId);
    }
#endregion

#region Events
    public event ComponentEventHandler ComponentProcessingStarted;

    public event ComponentEventHandler ComponentProcessingFinished;

    public event ProgressUpdateEventHandler TotalProgressUpdateEvent;

    public event ProgressSetEventHandler TotalProgressSetEvent;

    public event ProgressMessageUpdateEventHandler ProgressMessageUpdateEvent;

    public event UpdateComponentProgressEventHandler UpdateComponentProgressEvent;

    public event WorkerProcessFinishedEventHandler WorkerProcessFinishedEvent;

    public event HeaderUpdateEventHandler HeaderUpdateEvent;

#region Install - Event Handlers

    /// <summary>
    /// Each forwarder invokes its event without checking for subscribers, so a handler has to be
    /// attached to every event before DoWork is called. The event runs on whatever thread Install
    /// raised it from.
    /// </summary>
    private void install_HeaderUpdateEvent(string message) {
      HeaderUpdateEvent(message);
    }

    private void install_WorkerProcessFinishedEvent() {
      WorkerProcessFinishedEvent();
    }

    public void install_ProgressMessageUpdateEvent(string message) {
      ProgressMessageUpdateEvent(message);
    }

    public void install_UpdateComponentProgressEvent(int iProg, int iTotal, int iTick) {
      UpdateComponentProgressEvent(iProg, iTotal, iTick);
    }

    private void install_TotalProgressSetEvent(int max) {
      TotalProgressSetEvent(max);
    }

    private void install_TotalProgressUpdateEvent(ProgressUpdateEventHandlerArgs args) {
      TotalProgressUpdateEvent(args);
    }

    private void install_ComponentProcessingFinished(ComponentEventHandlerArgs args) {
      ComponentProcessingFinished(args);
    }

    private void install_ComponentProcessingStarted(ComponentEventHandlerArgs args) {
      ComponentProcessingStarted(args);
    }
#endregion
#endregion
  }

#region Public Classes

  public class ComponentEventHandlerArgs : EventArgs {
    /// <summary>
    /// An action reported without an outcome is recorded as not successful.
    /// </summary>
    public ComponentEventHandlerArgs(SC_Component component, int index, string action) : this(component, index, action, false) { }

    public ComponentEventHandlerArgs(SC_Component component, int index, string action, bool successful) {
      Component = component;
      Index = index;
      Action = action;
      Successful = successful;
    }

    public bool Successful { get; set; }

    public int Index { get; set; }

    public SC_Component Component { get; set; }

    public string Action { get; set; }
  }

  public class ProgressUpdateEventHandlerArgs : EventArgs {
    /// <summary>
    /// With no argument, the overall progress advances by 1.
    /// </summary>
    public ProgressUpdateEventHandlerArgs() : this(1) { }

    public ProgressUpdateEventHandlerArgs(int increment) {
      Increment = increment;
    }

    public int Increment { get; set; }
  }
#endregion
}
