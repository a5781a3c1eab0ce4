using System;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;

namespace SourceCode.SetupManager
{
    /// <summary>
    /// The progress members the install parts call: each raises one of the events InstallerWorker
    /// forwards to the progress panels. The parts also raise some events straight through the
    /// delegate fields (RemoveComponent, the progress timer); those fields are bound here to the
    /// events on first use, and read the event when invoked, so a listener added later is still
    /// reached.
    /// </summary>
    partial class Install
    {
        #region Event fields

        private void BindEventFields()
        {
            if (componentStarted != null)
            {
                return;
            }
            componentStarted = args => { ComponentEventHandler h = ComponentProcessingStarted; if (h != null) h(args); };
            componentFinished = args => { ComponentEventHandler h = ComponentProcessingFinished; if (h != null) h(args); };
            totalProgressUpdate = args => { ProgressUpdateEventHandler h = TotalProgressUpdateEvent; if (h != null) h(args); };
            totalProgressSet = max => { ProgressSetEventHandler h = TotalProgressSetEvent; if (h != null) h(max); };
            progressMessageUpdate = message => { ProgressMessageUpdateEventHandler h = ProgressMessageUpdateEvent; if (h != null) h(message); };
            componentProgressUpdate = (iProg, iTotal, iTick) => { UpdateComponentProgressEventHandler h = UpdateComponentProgressEvent; if (h != null) h(iProg, iTotal, iTick); };
            workerProcessFinished = () => { WorkerProcessFinishedEventHandler h = WorkerProcessFinishedEvent; if (h != null) h(); };
            headerUpdate = message => { HeaderUpdateEventHandler h = HeaderUpdateEvent; if (h != null) h(message); };
        }

        #endregion

        #region Progress

        /// <summary>
        /// Sets the number of steps of the overall progress bar.
        /// </summary>
        private void SetProgressMax(int max)
        {
            BindEventFields();
            SC_Trace.Write("Total progress steps: {0}", max);
            totalProgressSet(max);
        }

        /// <summary>
        /// Moves the overall progress bar on by the increment of args.
        /// </summary>
        private void ProgressUpdate(ProgressUpdateEventHandlerArgs args)
        {
            BindEventFields();
            totalProgressUpdate(args);
        }

        /// <summary>
        /// Drives the current component's progress bar: iProg of iTotal, moved by iTick.
        /// The parts call (-1, total, 0) to reset it and (0, total, total) to fill it.
        /// </summary>
        private void ProgressFloater(int iProg, int iTotal, int iTick)
        {
            BindEventFields();
            componentProgressUpdate(iProg, iTotal, iTick);
        }

        #endregion

        #region Status

        /// <summary>
        /// Shows a status line under the progress bar. A listener that fails (a panel being
        /// closed while the worker thread runs) is traced and does not stop the install.
        /// </summary>
        private void SafeUpdateStatus(string message)
        {
            BindEventFields();
            SC_Trace.Write("Status: {0}", message);
            try
            {
                progressMessageUpdate(message);
            }
            catch (Exception ex)
            {
                SC_Trace.WriteWarning("Could not show status '{0}': {1}", message, ex.Message);
            }
        }

        /// <summary>
        /// Sets the header of the progress panel to what is being done (installing, repairing,
        /// removing, updating).
        /// </summary>
        private void UpdateInstallStatus(string header)
        {
            BindEventFields();
            SC_Trace.Write("Header: {0}", header);
            headerUpdate(header);
        }

        #endregion

        #region Components

        /// <summary>
        /// Reports the component about to be processed.
        /// </summary>
        private void CurrentComp(ComponentEventHandlerArgs args)
        {
            BindEventFields();
            SC_Trace.Write("Component {0} started: {1}", args.Index, args.Action);
            componentStarted(args);
        }

        /// <summary>
        /// Reports the outcome of the component processed; args.Successful false marks it failed
        /// on the panel.
        /// </summary>
        private void CompleteComp(ComponentEventHandlerArgs args)
        {
            BindEventFields();
            SC_Trace.Write("Component {0} finished: {1}, success: {2}", args.Index, args.Action, args.Successful);
            componentFinished(args);
        }

        /// <summary>
        /// Ends the run, after success or failure alike: the install checks cached again from here
        /// on (the run turned caching off while it changed what is installed) and the panels are
        /// told the worker is done.
        /// </summary>
        private void SetupComplete()
        {
            BindEventFields();
            InstallChecker.CachingEnabled = true;
            SC_Trace.Write("Setup complete, errors: {0}", Global_Setup.bErrors);
            workerProcessFinished();
        }

        #endregion
    }
}
