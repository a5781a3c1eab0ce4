/*
 * Runs a Configuration object's Configure step, either on a new thread or on the caller's thread,
 * and re-raises each of that object's events through matching events on the worker, so callers
 * subscribe to the worker rather than to Configuration. ConfigComponentEventHandlerArgs carries
 * the per-component status passed with the component started and finished events. A fresh
 * Configuration is built for every run and all eight relays are attached to it before Configure is
 * called. Subscribers and RunningProcsDelegate should be set before DoWork, since the delegate is
 * copied into the Configuration only when the run begins.
 */
using System;
using SourceCode.Install.Common.Classes;
using System.Threading;

namespace SourceCode.SetupManager
{
    /// <summary>
    /// Status of one component during configuration: its Index and Action, plus the Started,
    /// Successful, HasWarning and HasError flags. The constructor copies all six arguments
    /// unchanged, and every property stays settable afterwards.
    /// </summary>
    public class ConfigComponentEventHandlerArgs : EventArgs
    {
        public ConfigComponentEventHandlerArgs(int index, string action, bool started, bool successful, bool hasWarning, bool hasError)
        {
            Index = index;
            Action = action;

            Successful = successful;
            HasWarning = hasWarning;
            HasError = hasError;

            Started = started;
        }

        public bool Successful { get; set; }

        public bool Started { get; set; }

        public bool HasWarning { get; set; }

        public bool HasError { get; set; }

        public int Index { get; set; }

        public string Action { get; set; }
    }

    public class ConfigurationWorker
    {
        #region Events
        public event ConfigComponentEventHandler ComponentProcessingStarted;
        public event ConfigComponentEventHandler ComponentProcessingFinished;
        public event WorkerProcessFinishedEventHandler WorkerProcessFinishedEvent;
        public event ProgressUpdateEventHandler TotalProgressUpdateEvent;
        public event ProgressSetEventHandler TotalProgressSetEvent;

        public event ProgressMessageUpdateEventHandler ProgressMessageUpdateEvent;

        public event UpdateComponentProgressEventHandler UpdateComponentProgressEvent;

        public event AddComponentEventHandler AddComponentEvent;
        #endregion


        #region Fields

        /// <summary>
        /// Stays null until a threaded DoWork starts a thread, and a non-null value is what makes a
        /// second threaded DoWork throw.
        /// </summary>
        private Thread _thread;
        private readonly ExecutionPaths _execPath;

        /// <summary>
        /// Read once when worker begins and handed to the Configuration, so assigning it during a
        /// run does not reach the run already in progress.
        /// </summary>
        public RunningProcsDelegate RunningProcsDelegate;
        #endregion

        public ConfigurationWorker(ExecutionPaths executionPath)
        {
            _execPath = executionPath;
        }

        /// <summary>
        /// Function that runs the processing of configuring the components
        /// </summary>
        private void worker()
        {
            // A new Configuration per run; every event is subscribed before Configure so none of
            // its notifications are lost, and Configure runs to completion inside this method, so
            // the trace below is written only after configuration ends.
            Configuration pps = new Configuration(_execPath);

            pps.ComponentProcessingStarted += install_ComponentProcessingStarted;
            pps.ComponentProcessingFinished += install_ComponentProcessingFinished;
            pps.TotalProgressUpdateEvent += install_TotalProgressUpdateEvent;
            pps.TotalProgressSetEvent += install_TotalProgressSetEvent;
            pps.ProgressMessageUpdateEvent += install_ProgressMessageUpdateEvent;
            pps.UpdateComponentProgressEvent += install_UpdateComponentProgressEvent;
            pps.WorkerProcessFinishedEvent += install_WorkerProcessFinishedEvent;
            pps.AddComponentEvent += config_AddComponentEvent;
            pps.RunningProcsDelegate = RunningProcsDelegate;
            pps.Configure();

            SC_Trace.Write("End of thread: " + Thread.CurrentThread.ManagedThreadId);
        }

        /// <summary>
        /// Passes the name, value and reference number through unchanged to the worker's own
        /// AddComponentEvent subscribers.
        /// </summary>
        private void config_AddComponentEvent(string sName, string sValue, int iRef)
        {
            AddComponentEvent(sName, sValue, iRef);
        }

        /// <summary>
        /// Same as DoWork(true): starts a new thread and returns at once without waiting for
        /// configuration to finish.
        /// </summary>
        public void DoWork()
        {
            DoWork(true);
        }

        /// <summary>
        /// With true, worker runs on a new thread and only one such thread is allowed per instance.
        /// With false, worker runs on the caller's thread and blocks until Configure returns; that
        /// path never sets _thread, so it can be repeated and does not prevent a later threaded
        /// call.
        /// </summary>
        public void DoWork(bool bRunSeperateThread)
        {
            if (bRunSeperateThread)
            {
                if (_thread == null)
                {
                    _thread = new Thread(worker);
                    _thread.Start();
                }
                else
                {
                    throw new Exception("DoWork has already been called on this instance of ConfigurationWorker.");
                }
            }
            else
            {
                worker();
            }
        }

        /// <summary>
        /// Raises the <see cref="Configuration.WorkerProcessFinishedEvent"/> event object
        /// </summary>
        private void install_WorkerProcessFinishedEvent()
        {
            // When DoWork started a thread, this and the other relays run on that thread, so
            // subscribers' handlers run there too, not on the thread that called DoWork.
            WorkerProcessFinishedEvent();
        }

        /// <summary>
        /// Raises the <see cref="Configuration.ProgressMessageUpdateEvent"/> event object
        /// </summary>
        /// <param name="message"></param>
        private void install_ProgressMessageUpdateEvent(string message)
        {
            ProgressMessageUpdateEvent(message);
        }

        /// <summary>
        /// Raises the <see cref="Configuration.UpdateComponentProgressEvent"/> event obejct
        /// </summary>
        /// <param name="iProg"></param>
        /// <param name="iTotal"></param>
        /// <param name="iTick"></param>
        private void install_UpdateComponentProgressEvent(int iProg, int iTotal, int iTick)
        {
            UpdateComponentProgressEvent(iProg, iTotal, iTick);
        }

        /// <summary>
        /// Raises the <see cref="Configuration.TotalProgressSetEvent"/> event object
        /// </summary>
        /// <param name="max"></param>
        private void install_TotalProgressSetEvent(int max)
        {
            TotalProgressSetEvent(max);
        }

        /// <summary>
        /// Raises the <see cref="Configuration.TotalProgressUpdateEvent"/> event object
        /// </summary>
        /// <param name="args"></param>
        private void install_TotalProgressUpdateEvent(ProgressUpdateEventHandlerArgs args)
        {
            TotalProgressUpdateEvent(args);
        }

        /// <summary>
        /// Raises the <see cref="Configuration.ComponentProcessingFinished"/> event object
        /// </summary>
        /// <param name="args"></param>
        private void install_ComponentProcessingFinished(ConfigComponentEventHandlerArgs args)
        {
            ComponentProcessingFinished(args);
        }

        /// <summary>
        /// Raises the <see cref="Configuration.ComponentProcessingStarted"/> event object
        /// </summary>
        /// <param name="args"></param>
        private void install_ComponentProcessingStarted(ConfigComponentEventHandlerArgs args)
        {
            ComponentProcessingStarted(args);
        }
    }
}
