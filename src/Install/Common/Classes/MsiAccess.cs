using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// Runs Windows Installer (msiexec, found on PATH as Windows finds it in the system folder)
    /// with the arguments the callers build: installs a package, removes or reconfigures an
    /// installed product. Each run writes a verbose log, which is handed line by line to the
    /// log handler given at Init. Also reads the properties of a package.
    /// </summary>
    public class MsiAccess
    {
        /// <summary>Receives each line of the Windows Installer log of a run.</summary>
        public delegate void LogHandler(string message);

        #region Constants

        // INSTALLUILEVEL values of msi.h, as the callers pass them to Init.
        private const int INSTALLUILEVEL_DEFAULT = 1;
        private const int INSTALLUILEVEL_NONE = 2;
        private const int INSTALLUILEVEL_BASIC = 3;
        private const int INSTALLUILEVEL_REDUCED = 4;
        private const int INSTALLUILEVEL_FULL = 5;

        // INSTALLSTATE values of msi.h.
        private const int INSTALLSTATE_ABSENT = 2;

        public const int ERROR_SUCCESS = 0;
        public const int ERROR_SUCCESS_REBOOT_REQUIRED = 3010;
        public const int ERROR_INSTALL_FAILURE = 1603;
        public const int ERROR_UNKNOWN_PRODUCT = 1605;
        public const int ERROR_INSTALL_SERVICE_FAILURE = 1601;

        // A run that takes longer than this is left to itself and reported as failed.
        private const int MsiTimeout = 60 * 60 * 1000;

        #endregion

        private LogHandler _log;
        private int _uiLevel = INSTALLUILEVEL_NONE;
        private string _lastLogFile = string.Empty;

        public MsiAccess()
        {
        }

        /// <summary>Sets where the installer's log goes and how much UI it shows (an INSTALLUILEVEL).</summary>
        public void Init(LogHandler logHandler, int uiLevel)
        {
            this._log = logHandler;
            this._uiLevel = uiLevel;
        }

        /// <summary>The verbose log of the last run.</summary>
        public string LastLogFile
        {
            get { return this._lastLogFile; }
        }

        #region Install / configure

        /// <summary>
        /// Installs the package with the public properties in sArguments (NAME="value" pairs).
        /// Returns msiexec's exit code: 0 or 3010 for success.
        /// </summary>
        public int Install(string packagePath, string sArguments)
        {
            SC_Trace.Write("Installing package {0}", packagePath);
            return Run("/i \"" + packagePath + "\"", sArguments);
        }

        /// <summary>
        /// Reconfigures an installed product (MsiConfigureProductEx): INSTALLSTATE_ABSENT removes it
        /// (or only the features named); any other state installs at the level given, adding the
        /// features named. A product that is not installed gives ERROR_UNKNOWN_PRODUCT.
        /// </summary>
        public int SetInstallLevel(string productCode, int installLevel, int installState, string features)
        {
            if (!InstallChecker.IsProductInstalledByGUID(productCode))
            {
                SC_Trace.Write("Product {0} is not installed; nothing to configure", productCode);
                return ERROR_UNKNOWN_PRODUCT;
            }

            string code = InstallChecker.NormaliseGuid(productCode);
            if (installState == INSTALLSTATE_ABSENT)
            {
                if (string.IsNullOrEmpty(features))
                {
                    SC_Trace.Write("Removing product {0}", code);
                    return Run("/x " + code, string.Empty);
                }
                return Run("/i " + code, "REMOVE=\"" + features + "\"");
            }

            StringBuilder properties = new StringBuilder();
            if (installLevel > 0)
            {
                properties.Append("INSTALLLEVEL=" + installLevel);
            }
            if (!string.IsNullOrEmpty(features))
            {
                properties.Append(" ADDLOCAL=\"" + features + "\"");
            }
            return Run("/i " + code, properties.ToString());
        }

        private int Run(string action, string properties)
        {
            this._lastLogFile = Path.Combine(Path.GetTempPath(), "MSI" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".log");
            string arguments = action + " " + UiSwitch(this._uiLevel) + " /norestart /l*v \"" + this._lastLogFile + "\"";
            if (!string.IsNullOrEmpty(properties))
            {
                arguments += " " + properties.Trim();
            }
            SC_Trace.Write("msiexec {0}", arguments);
            arguments = CommandLine(arguments);

            int exitCode;
            try
            {
                using (Process p = new Process())
                {
                    p.StartInfo.FileName = "msiexec";
                    p.StartInfo.Arguments = arguments;
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.CreateNoWindow = true;
                    p.Start();
                    if (!p.WaitForExit(MsiTimeout))
                    {
                        SC_Trace.Write("msiexec did not finish in time");
                        exitCode = ERROR_INSTALL_FAILURE;
                    }
                    else
                    {
                        exitCode = p.ExitCode;
                    }
                }
            }
            catch (Exception ex)
            {
                // No Windows Installer to start: the service can not be reached.
                SC_Trace.Write("Could not start msiexec: {0}", ex.Message);
                exitCode = ERROR_INSTALL_SERVICE_FAILURE;
            }
            finally
            {
                InstallChecker.ClearCache();
            }

            int logged = ForwardLog();
            // The log's "MainEngineThread is returning N" holds the whole result; an exit status
            // can be cut to its low byte where the process ran (1605 arrives as 69 off Windows).
            if (logged >= 0 && (logged & 0xFF) == (exitCode & 0xFF))
            {
                exitCode = logged;
            }
            SC_Trace.Write("msiexec exit code: {0}", exitCode);
            return exitCode;
        }

        /// <summary>Hands the log to the handler; returns the result the log records, or -1.</summary>
        private int ForwardLog()
        {
            const string ReturnMarker = "MainEngineThread is returning ";
            int result = -1;
            if (!File.Exists(this._lastLogFile))
            {
                return result;
            }
            try
            {
                foreach (string line in File.ReadAllLines(this._lastLogFile))
                {
                    int marker = line.IndexOf(ReturnMarker, StringComparison.Ordinal);
                    int value;
                    if (marker >= 0 && int.TryParse(line.Substring(marker + ReturnMarker.Length).Trim(), out value))
                    {
                        result = value;
                    }
                    if (line.Length > 0 && this._log != null)
                    {
                        this._log(line);
                    }
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not read the installer log {0}: {1}", this._lastLogFile, ex.Message);
            }
            return result;
        }

        /// <summary>
        /// The arguments as the process start of this platform hands them to msiexec. Windows
        /// Installer reads its own command line, where a folder such as INSTALLDIR="...\" ends in
        /// a backslash before the quote; elsewhere that backslash would escape the quote.
        /// </summary>
        public static string CommandLine(string arguments)
        {
            if (Path.DirectorySeparatorChar == '/')
            {
                return arguments.Replace("\\\"", "\\\\\"");
            }
            return arguments;
        }

        private static string UiSwitch(int uiLevel)
        {
            switch (uiLevel)
            {
                case INSTALLUILEVEL_BASIC:
                    return "/qb";
                case INSTALLUILEVEL_REDUCED:
                    return "/qr";
                case INSTALLUILEVEL_FULL:
                    return "/qf";
                case INSTALLUILEVEL_DEFAULT:
                    return string.Empty;
                default:
                    return "/qn";
            }
        }

        #endregion

        #region Package properties

        /// <summary>
        /// A property of a package (.msi) or patch (.msp): ProductCode, ProductName,
        /// ProductVersion, PatchCode... Empty when the package can not be read or lacks it.
        /// </summary>
        public static string GetPackageProperty(string packagePath, string property)
        {
            string value;
            if (GetPackageProperties(packagePath).TryGetValue(property, out value))
            {
                return value;
            }
            return string.Empty;
        }

        /// <summary>
        /// The properties of a package. The packages this setup ships are read as text: one
        /// Name=Value per line, '#' starting a comment. A file in another form (a real Windows
        /// Installer database) can not be opened here and gives no properties.
        /// </summary>
        public static Dictionary<string, string> GetPackageProperties(string packagePath)
        {
            Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            try
            {
                if (string.IsNullOrEmpty(packagePath) || !File.Exists(packagePath))
                {
                    return properties;
                }
                byte[] head = new byte[8];
                using (FileStream fs = File.OpenRead(packagePath))
                {
                    int read = fs.Read(head, 0, head.Length);
                    // An OLE compound file (D0 CF 11 E0) is a real installer database.
                    if (read >= 4 && head[0] == 0xD0 && head[1] == 0xCF && head[2] == 0x11 && head[3] == 0xE0)
                    {
                        SC_Trace.Write("Package {0} is an installer database that can not be opened here", packagePath);
                        return properties;
                    }
                }
                foreach (string raw in File.ReadAllLines(packagePath))
                {
                    string line = raw.Trim();
                    int eq = line.IndexOf('=');
                    if (line.Length == 0 || line.StartsWith("#") || eq <= 0)
                    {
                        continue;
                    }
                    string name = line.Substring(0, eq).Trim();
                    // Repeated names (Component=...) keep the first; the installer reads those lines itself.
                    if (!properties.ContainsKey(name))
                    {
                        properties[name] = line.Substring(eq + 1).Trim();
                    }
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not read package {0}: {1}", packagePath, ex.Message);
            }
            return properties;
        }

        #endregion
    }
}
