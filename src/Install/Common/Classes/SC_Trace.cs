using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// The setup trace: an indented text log of everything the program does, written to one file
    /// for the whole run. WriteIndent/WriteUnindent bracket a step so that its inner lines are
    /// indented one level deeper. Errors and warnings are remembered, because the finished panels
    /// and the process exit code are decided from them.
    /// </summary>
    public static class SC_Trace
    {
        #region Fields

        private const string DefaultFolderName = "Setup Log";
        private const string IndentText = "    ";

        private static readonly object _lock = new object();
        private static StreamWriter _writer;
        private static string _traceFile;
        private static int _indentLevel;
        private static bool _hasLoggedError;
        private static bool _hasLoggedWarning;
        private static bool _logToConsole;

        #endregion

        #region Properties

        /// <summary>
        /// When set, every trace line is echoed to the console as well (command-line runs such as
        /// /DBUPGRADE, where nobody looks at the trace file).
        /// </summary>
        public static bool LogToConsole
        {
            get { return _logToConsole; }
            set { _logToConsole = value; }
        }

        /// <summary>
        /// True once WriteError has been called in this run. Program.Main turns it into exit code 1.
        /// </summary>
        public static bool HasLoggedError
        {
            get { return _hasLoggedError; }
        }

        /// <summary>
        /// True once WriteWarning has been called in this run.
        /// </summary>
        public static bool HasLoggedWarning
        {
            get { return _hasLoggedWarning; }
        }

        /// <summary>
        /// Full path of the live trace file. The trace is opened on first use when nothing has
        /// named its folder yet.
        /// </summary>
        public static string TraceFile
        {
            get
            {
                lock (_lock)
                {
                    EnsureOpen();
                    return _traceFile;
                }
            }
        }

        /// <summary>
        /// File name (without folder) of the trace file; CopyLog keeps this name in the target folder.
        /// </summary>
        public static string TraceFileName
        {
            get { return Path.GetFileName(TraceFile); }
        }

        #endregion

        #region Instantiate

        /// <summary>
        /// Opens the trace in the default folder (the temp folder's "Setup Log").
        /// </summary>
        public static void Instantiate()
        {
            Instantiate(DefaultFolder(), string.Empty);
        }

        /// <summary>
        /// Opens the trace as <paramref name="fileName"/> in <paramref name="folder"/>. An empty name
        /// gives a time-stamped one, so runs never overwrite each other's trace. If the trace was
        /// already open elsewhere, what it holds so far is carried over to the new file.
        /// </summary>
        public static void Instantiate(string folder, string fileName)
        {
            lock (_lock)
            {
                if (string.IsNullOrEmpty(folder))
                {
                    folder = DefaultFolder();
                }
                if (string.IsNullOrEmpty(fileName))
                {
                    fileName = DefaultFileName();
                }

                string newFile = Path.GetFullPath(Path.Combine(folder, fileName));
                if (_writer != null && string.Equals(newFile, _traceFile, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                Directory.CreateDirectory(Path.GetDirectoryName(newFile));

                string previousFile = _traceFile;
                if (_writer != null)
                {
                    _writer.Flush();
                    _writer.Dispose();
                    _writer = null;
                }

                _writer = OpenWriter(newFile);
                _traceFile = newFile;

                if (!string.IsNullOrEmpty(previousFile) && File.Exists(previousFile))
                {
                    // Keep the lines written before the folder was known.
                    _writer.Write(ReadShared(previousFile));
                    _writer.Flush();
                }
            }
        }

        #endregion

        #region Write

        /// <summary>
        /// Writes one line at the current indentation. With arguments the message is a format string.
        /// </summary>
        public static void Write(string message, params object[] args)
        {
            WriteLine(string.Empty, Format(message, args), false);
        }

        /// <summary>
        /// Writes the line, then indents the lines that follow by one level.
        /// </summary>
        public static void WriteIndent(string message, params object[] args)
        {
            lock (_lock)
            {
                WriteLine(string.Empty, Format(message, args), false);
                _indentLevel++;
            }
        }

        /// <summary>
        /// Goes back one level of indentation, then writes the line. Never goes below the left margin.
        /// </summary>
        public static void WriteUnindent(string message, params object[] args)
        {
            lock (_lock)
            {
                if (_indentLevel > 0)
                {
                    _indentLevel--;
                }
                WriteLine(string.Empty, Format(message, args), false);
            }
        }

        /// <summary>
        /// Writes an error line and marks the run as failed.
        /// </summary>
        public static void WriteError(string message, params object[] args)
        {
            lock (_lock)
            {
                _hasLoggedError = true;
                WriteLine("ERROR: ", Format(message, args), true);
            }
        }

        /// <summary>
        /// Writes a warning line; the finished panels then report completion with warnings.
        /// </summary>
        public static void WriteWarning(string message, params object[] args)
        {
            lock (_lock)
            {
                _hasLoggedWarning = true;
                WriteLine("WARNING: ", Format(message, args), false);
            }
        }

        #endregion

        #region CopyLog

        /// <summary>
        /// Copies the trace file, under its own name, into <paramref name="folder"/> (created when
        /// missing), so the trace ends up beside the installed product's logs. Failures are traced
        /// and not thrown: the run must finish even when the folder can't be written.
        /// </summary>
        public static void CopyLog(string folder)
        {
            if (string.IsNullOrEmpty(folder))
            {
                return;
            }

            lock (_lock)
            {
                try
                {
                    EnsureOpen();
                    _writer.Flush();

                    string target = Path.GetFullPath(Path.Combine(folder, Path.GetFileName(_traceFile)));
                    if (string.Equals(target, _traceFile, StringComparison.OrdinalIgnoreCase))
                    {
                        return;
                    }

                    Directory.CreateDirectory(folder);
                    File.WriteAllText(target, ReadShared(_traceFile), Encoding.UTF8);
                }
                catch (Exception ex)
                {
                    WriteLine("WARNING: ", "Could not copy the trace log to " + folder + ": " + ex.Message, false);
                }
            }
        }

        #endregion

        #region Helpers

        private static string DefaultFolder()
        {
            return Path.Combine(Path.GetTempPath(), DefaultFolderName);
        }

        private static string DefaultFileName()
        {
            return string.Format(CultureInfo.InvariantCulture, "SetupTrace_{0:yyyyMMdd_HHmmss}.log", DateTime.Now);
        }

        private static StreamWriter OpenWriter(string file)
        {
            // Shared read so that CopyLog and the finished panel can read the live file.
            FileStream stream = new FileStream(file, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
            StreamWriter writer = new StreamWriter(stream, Encoding.UTF8);
            writer.AutoFlush = true;
            return writer;
        }

        private static string ReadShared(string file)
        {
            using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        private static void EnsureOpen()
        {
            if (_writer == null)
            {
                string folder = DefaultFolder();
                Directory.CreateDirectory(folder);
                _traceFile = Path.GetFullPath(Path.Combine(folder, DefaultFileName()));
                _writer = OpenWriter(_traceFile);
            }
        }

        /// <summary>
        /// Messages are format strings only when arguments are given, so a plain message with
        /// braces in it (xml, connection strings) is written as it is. A bad format keeps the
        /// message and appends the arguments instead of losing the line.
        /// </summary>
        private static string Format(string message, object[] args)
        {
            if (message == null)
            {
                message = string.Empty;
            }
            if (args == null || args.Length == 0)
            {
                return message;
            }
            try
            {
                return string.Format(CultureInfo.CurrentCulture, message, args);
            }
            catch (FormatException)
            {
                StringBuilder sb = new StringBuilder(message);
                foreach (object arg in args)
                {
                    sb.Append(' ').Append(arg);
                }
                return sb.ToString();
            }
        }

        private static void WriteLine(string prefix, string message, bool isError)
        {
            lock (_lock)
            {
                string indent = string.Empty;
                for (int i = 0; i < _indentLevel; i++)
                {
                    indent += IndentText;
                }
                string text = indent + prefix + message;

                try
                {
                    EnsureOpen();
                    _writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} {1}", DateTime.Now, text));
                }
                catch (IOException)
                {
                    // A trace that can't be written must not stop the setup; the console echo still works.
                }
                catch (UnauthorizedAccessException)
                {
                }

                if (_logToConsole)
                {
                    if (isError)
                    {
                        Console.Error.WriteLine(text);
                    }
                    else
                    {
                        Console.WriteLine(text);
                    }
                }
            }
        }

        #endregion
    }
}
