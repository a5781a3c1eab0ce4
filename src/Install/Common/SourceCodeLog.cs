using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using SourceCode.Install.Common.Classes;

namespace SourceCode.Install.Common
{
    /// <summary>
    /// The install log the user is shown at the end ("&lt;Product&gt; Install.Log"). Unlike the trace,
    /// it holds only messages at or below the chosen log level (/loglevel 1 to 4), and it starts
    /// late: messages logged before StartLogging can be cached and written by DumpCachedLog.
    /// Every message also goes to the trace, where errors and warnings mark the run.
    /// </summary>
    public static class SourceCodeLog
    {
        #region MSG_ID

        /// <summary>
        /// Kind of message. The names grew with the callers; several mean the same level (see
        /// GetLevel).
        /// </summary>
        public enum MSG_ID
        {
            INFORMATION,
            Information,
            Info,
            INFO,
            SC_INFO,
            Standard,
            MSG_LOG,
            LOG_MESSAGE,
            ITEMSTATUS,
            LVL2,
            NP,
            Loader,
            SC_CANCEL,
            Warning,
            WARNING,
            MSG_WARN,
            Error,
            ERROR,
            MSG_ERROR,
            LOG_ERROR,
            ErrorMainScreen,
            Debug,
            DEBUG,
            Trace
        }

        #endregion

        #region Fields

        private const string DefaultLogFileName = "Setup Install.Log";

        private static readonly object _lock = new object();
        private static readonly List<string> _cache = new List<string>();
        private static string _logFileName = string.Empty;

        /// <summary>
        /// Highest level written to the log: 1 errors, 2 warnings, 3 information, 4 debug. 0 writes
        /// nothing (and silent runs then drop messages altogether, see Global.LogMsg).
        /// </summary>
        public static int iErrorLevel = 3;

        #endregion

        #region Properties

        /// <summary>
        /// Full path of the install log; empty until StartLogging.
        /// </summary>
        public static string LogFileName
        {
            get { return _logFileName; }
        }

        #endregion

        #region Logging state

        public static bool IsLoggingOn()
        {
            return !string.IsNullOrEmpty(_logFileName);
        }

        /// <summary>
        /// Starts the log beside the trace file when nobody has chosen a folder.
        /// </summary>
        public static void StartLogging()
        {
            StartLogging(Path.GetDirectoryName(SC_Trace.TraceFile), DefaultLogFileName);
        }

        /// <summary>
        /// Starts (or moves) the log to <paramref name="fileName"/> in <paramref name="folder"/>.
        /// The file is appended to, so a repair run adds to the log of the install it repairs.
        /// </summary>
        public static void StartLogging(string folder, string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                fileName = DefaultLogFileName;
            }
            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.GetDirectoryName(SC_Trace.TraceFile);
            }

            lock (_lock)
            {
                try
                {
                    Directory.CreateDirectory(folder);
                    string file = Path.GetFullPath(Path.Combine(folder, fileName));
                    File.AppendAllText(file, string.Empty);
                    _logFileName = file;
                    SC_Trace.Write("Install log started: {0}", file);
                }
                catch (Exception ex)
                {
                    // Logging stays off; messages keep going to the trace.
                    SC_Trace.WriteWarning("Could not start the install log in {0}: {1}", folder, ex.Message);
                }
            }
        }

        /// <summary>
        /// Returns the log file's path (empty when logging is off) and notes it in the trace.
        /// </summary>
        public static string GetLogFileName()
        {
            SC_Trace.Write("Install log file: {0}", _logFileName);
            return _logFileName;
        }

        /// <summary>
        /// Writes the messages cached before logging started, oldest first, then empties the cache.
        /// Nothing happens while logging is still off.
        /// </summary>
        public static void DumpCachedLog()
        {
            lock (_lock)
            {
                if (!IsLoggingOn() || _cache.Count == 0)
                {
                    return;
                }
                try
                {
                    File.AppendAllText(_logFileName, string.Concat(_cache.ToArray()), Encoding.UTF8);
                    _cache.Clear();
                }
                catch (Exception ex)
                {
                    SC_Trace.WriteWarning("Could not write the cached log messages: {0}", ex.Message);
                }
            }
        }

        #endregion

        #region LogMsg

        public static void LogMsg(string sSource, string sMsg)
        {
            LogMsg(sSource, sMsg, MSG_ID.INFORMATION, false);
        }

        public static void LogMsg(string sSource, string sMsg, MSG_ID iType)
        {
            LogMsg(sSource, sMsg, iType, false);
        }

        /// <summary>
        /// Logs one message. It always reaches the trace (errors and warnings through WriteError and
        /// WriteWarning, so they count for the exit code and the finished panel). It reaches the log
        /// file when its level is within iErrorLevel; before logging has started it is kept for
        /// DumpCachedLog only when <paramref name="bCached"/> is set, and otherwise is in the trace only.
        /// </summary>
        public static void LogMsg(string sSource, string sMsg, MSG_ID iType, bool bCached)
        {
            int level = GetLevel(iType);
            string traceText = string.IsNullOrEmpty(sSource) ? sMsg : sSource + ": " + sMsg;
            switch (level)
            {
                case 1:
                    SC_Trace.WriteError(traceText);
                    break;
                case 2:
                    SC_Trace.WriteWarning(traceText);
                    break;
                default:
                    SC_Trace.Write(traceText);
                    break;
            }

            if (level > iErrorLevel)
            {
                return;
            }

            string line = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss}\t{1}\t{2}\t{3}{4}",
                DateTime.Now, LevelName(level), sSource, sMsg, Environment.NewLine);

            lock (_lock)
            {
                if (!IsLoggingOn())
                {
                    if (bCached)
                    {
                        _cache.Add(line);
                    }
                    return;
                }
                try
                {
                    File.AppendAllText(_logFileName, line, Encoding.UTF8);
                }
                catch (IOException)
                {
                    // The trace already has the message; a locked log must not stop the setup.
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }

        public static void LogMsg(Exception ex)
        {
            LogMsg(ex, false);
        }

        /// <summary>
        /// Logs an exception as an error, with its inner exceptions and stack trace.
        /// </summary>
        public static void LogMsg(Exception ex, bool bCached)
        {
            if (ex == null)
            {
                return;
            }
            string source = ex.TargetSite != null && ex.TargetSite.DeclaringType != null
                ? ex.TargetSite.DeclaringType.FullName
                : (ex.Source ?? string.Empty);
            LogMsg(source, ex.ToString(), MSG_ID.Error, bCached);
        }

        #endregion

        #region Levels

        /// <summary>
        /// 1 error, 2 warning, 3 information, 4 debug. A cancel by the user is information, not an
        /// error.
        /// </summary>
        internal static int GetLevel(MSG_ID iType)
        {
            switch (iType)
            {
                case MSG_ID.Error:
                case MSG_ID.ERROR:
                case MSG_ID.MSG_ERROR:
                case MSG_ID.LOG_ERROR:
                case MSG_ID.ErrorMainScreen:
                    return 1;
                case MSG_ID.Warning:
                case MSG_ID.WARNING:
                case MSG_ID.MSG_WARN:
                    return 2;
                case MSG_ID.Debug:
                case MSG_ID.DEBUG:
                case MSG_ID.Trace:
                    return 4;
                default:
                    return 3;
            }
        }

        private static string LevelName(int level)
        {
            switch (level)
            {
                case 1:
                    return "ERROR";
                case 2:
                    return "WARNING";
                case 4:
                    return "DEBUG";
                default:
                    return "INFO";
            }
        }

        #endregion
    }
}
