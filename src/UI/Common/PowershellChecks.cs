/*
 * Checks that the local machine can run the PowerShell steps setup needs, in a fixed order. First
 * the WMI service must be running, and a start is attempted if it is not. Then PowerShell must be
 * able to execute, and for the SharePoint check the installed version must be 3.0 or newer. A null
 * parent form makes every check run without message boxes, so the same methods serve both
 * interactive and silent callers. The two public methods that wrap their checks in try/catch log
 * any exception and return false.
 */
using SourceCode.Install.Common.Classes;
using SourceCode.Install.Windows;
using System;
using System.Windows.Forms;

namespace SourceCode.SetupManager.UI.Common
{
    internal static class PowerShellChecks
    {
        public static bool PowershellWorkingExchange(Form parentForm)
        {
            try
            {
                // A null parent form switches every later check in this call to silent mode.
                var showMessages = parentForm != null;
                if (WmiServiceRunning(parentForm, showMessages))
                {
                    return PowerShellWorking(parentForm, showMessages);
                }
            }
            catch (Exception ex)
            {
                Log.Write("PowershellWorkingExchange failed: {0}", ex.ToString());
            }

            return false;
        }

        public static bool WmiWorkingReporting(Form parentForm)
        {
            // Only the WMI step runs here: no PowerShell execution or version check follows, and
            // no try/catch wraps it.
            return WmiServiceRunning(parentForm, parentForm != null);
        }

        public static bool SharePointPowershellValid(Form parentForm)
        {
            try
            {
                if (PowershellWorkingExchange(parentForm))
                {
                    // The version check runs only after the WMI and PowerShell execution checks
                    // have passed, so a false result can come from any of the three steps.
                    return PowerShellVersion3(parentForm, parentForm != null);
                }
            }
            catch (Exception ex)
            {
                Log.Write("PowershellWorkingExchange failed: {0}", ex.ToString());
            }

            return false;
        }

        private static bool WmiServiceRunning(Form parentForm, bool showMessages)
        {
            if (!PowerShell.CheckWmiServiceRunning())
            {
                if (showMessages)
                {
                    // The OK-only box waits for the user, and the start attempt follows it.
                    Global.MsgBox(parentForm, "WMI Service", "The Windows Management Instrumentation (WMI) service is not started. Click OK to start it now.", MessageBoxButtons.OK, MsgBoxType.Info);
                    // If the start fails, a second message is shown and false stops the caller
                    // before any PowerShell check.
                    if (!PowerShell.TryStartWmiService())
                    {
                        Global.MsgBox(parentForm, "The Windows Management Instrumentation (WMI) service could not be started.", MsgBoxType.Failure);
                        return false;
                    }
                }
                else
                {
                    // In silent mode the start is attempted but its result is not checked, so the
                    // method goes on to return true.
                    PowerShell.TryStartWmiService();
                }
            }

            return true;
        }

        private static bool PowerShellWorking(Form parentForm, bool showMessages)
        {
            // Failure here returns false whether or not a message was shown.
            if (!PowerShell.CanExecutePowersShell())
            {
                if (showMessages)
                {
                    Global.MsgBox(parentForm, "Unable to execute the PowerShell query Get-ExecutionPolicy.", MsgBoxType.Failure);
                }

                return false;
            }

            return true;
        }

        private static bool PowerShellVersion3(Form parentForm, bool showMessages)
        {
            var requiredVersion = PowerShellVersion.Version30;
            var installed = PowerShell.GetInstalledPowerShellVersion();
            // Any installed version older than 3.0 fails; 3.0 and newer pass.
            if (installed < requiredVersion)
            {
                if (showMessages)
                {
                    Global.MsgBox(parentForm, "PowerShell 3.0 is required in order to proceed with the installation.", MsgBoxType.Failure);
                }

                return false;
            }

            return true;
        }
    }
}
