using System;
using System.Collections.Generic;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// Counts package targets as the actions work through them. The patch panel moves its bar by
    /// one for every Completed and shows the last of CurrentTargets on every Started. Actions run
    /// on a worker thread, so listeners marshal to the UI thread themselves.
    /// </summary>
    public static class ProgressCounter
    {
        private static readonly object _sync = new object();
        private static readonly List<string> _currentTargets = new List<string>();

        public static event EventHandler Started;

        public static event EventHandler Completed;

        /// <summary>
        /// Names of the targets started and not yet completed, in the order they started. A copy,
        /// so a listener can read it while another target finishes.
        /// </summary>
        public static List<string> CurrentTargets
        {
            get
            {
                lock (_sync)
                {
                    return new List<string>(_currentTargets);
                }
            }
        }

        public static void Start(ITarget target)
        {
            lock (_sync)
            {
                _currentTargets.Add(target.Name);
            }
            EventHandler handler = Started;
            if (handler != null)
            {
                handler(target, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Called whether the target succeeded or not: the bar counts targets dealt with.
        /// </summary>
        public static void Complete(ITarget target)
        {
            lock (_sync)
            {
                _currentTargets.Remove(target.Name);
            }
            EventHandler handler = Completed;
            if (handler != null)
            {
                handler(target, EventArgs.Empty);
            }
        }
    }
}
