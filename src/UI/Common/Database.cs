/*
 * Turns a database connection check result into a pass or fail answer for the setup UI, and shows
 * a failure message box on the parent form when the check did not pass. For most failures the
 * message is a localized string followed by detail text. GetSqlConnectionFailInfo gets that text
 * by querying the server again through DatabaseFunctions, using the product's configured SQL
 * timeout. The creator and security failures block setup only when a SERVER or WORKSPACE component
 * is present.
 */
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;
using SourceCode.SetupManager.UI.Common;
using System;
using System.Windows.Forms;

namespace SourceCode.SetupManager.UI.Common
{
    /// <summary>
    ///     Helper class for various database functionalities.
    /// </summary>
    public static class Database
    {
        /// <summary>
        ///     Returns a description of why a DB server connection check failed.
        /// </summary>
        /// <param name="connection">Connection string.</param>
        /// <returns>Descriptive string about connection failure.</returns>
        private static string GetSqlConnectionFailInfo(string connection)
        {
            // A new DatabaseFunctions is built on each call, so the detail text comes from a fresh
            // check against the server rather than from the result passed to
            // DisplayDatabaseResults. That check can take up to the configured timeout.
            var dbFunctions = new DatabaseFunctions(Global.ProductConfig.SqlTimeout);
            return dbFunctions.ServerConnectionFailInfo(connection);
        }

        /// <summary>
        ///     Displays a message depending on the result of the database connection string check.
        /// </summary>
        /// <param name="connResult">DB check result.</param>
        /// <param name="parentForm">Parent form object.</param>
        /// <param name="connection">Connection string.</param>
        /// <returns>True if connResult was CONNECTION.OK, else false.</returns>
        public static bool DisplayDatabaseResults(DatabaseFunctions.CONNECTION connResult, Form parentForm, string connection)
        {
            switch (connResult)
            {
                case DatabaseFunctions.CONNECTION.OK:
                    return true;

                case DatabaseFunctions.CONNECTION.CONNECTION:
                    // The verbatim @"\r\n" matches the four-character escape text inside the
                    // resource string, not a real line break, and replaces it with
                    // Environment.NewLine.
                    Global.MsgBox(parentForm, Global.GetString("SQLSERVER_CONNECTION_TESTFAIL").Replace(@"\r\n", Environment.NewLine) + ": " + GetSqlConnectionFailInfo(connection), MsgBoxType.Failure);
                    return false;

                case DatabaseFunctions.CONNECTION.TYPE:
                    Global.MsgBox(parentForm, Global.GetString("SQLSERVER_TYPE_TESTFAIL") + ": " + GetSqlConnectionFailInfo(connection), MsgBoxType.Failure);
                    return false;

                case DatabaseFunctions.CONNECTION.VERSION:
                    Global.MsgBox(parentForm, Global.GetString("SQLSERVER_VERSION_TESTFAIL") + ": " + GetSqlConnectionFailInfo(connection), MsgBoxType.Failure);
                    return false;

                case DatabaseFunctions.CONNECTION.READ_ONLY:
                    // A read-only result is reported without the server detail text, so no second
                    // connection attempt is made.
                    Global.MsgBox(parentForm, Global.GetString("SQLSERVER_READ_ONLY"), MsgBoxType.Failure);
                    return false;

                case DatabaseFunctions.CONNECTION.CREATOR:
                    // Missing creator rights fail only when SERVER or WORKSPACE is present. For
                    // any other component set this result is accepted, and true is returned with
                    // no message.
                    if (Global.AnyComponentPresent(new[] { "SERVER", "WORKSPACE" }))
                    {
                        Global.MsgBox(
                            parentForm,
                            Global.GetString("SQLSERVER_CREATOR_TESTFAIL") + ": " + GetSqlConnectionFailInfo(connection),
                            MsgBoxType.Failure);
                        return false;
                    }

                    return true;

                case DatabaseFunctions.CONNECTION.SECURITY:
                    // Same rule as the creator case: the security failure blocks only when SERVER
                    // or WORKSPACE is present.
                    if (Global.AnyComponentPresent(new[] { "SERVER", "WORKSPACE" }))
                    {
                        Global.MsgBox(
                            parentForm,
                            Global.GetString("SQLSERVER_SECURITY_TESTFAIL") + ": " + GetSqlConnectionFailInfo(connection),
                            MsgBoxType.Failure);
                        return false;
                    }

                    return true;

                // Any result value not handled above counts as a failure and shows no message.
                default:
                    return false;
            }
        }
    }
}
