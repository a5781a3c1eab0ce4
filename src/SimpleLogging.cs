/*
 * Turns on a session trace when the simplelog setting in Product.config, beside the executable, is
 * true, and brackets that trace with a start time, an end time and a total duration. StartLogging
 * must run before StopLogging. The doLogging flag is the state they share: it makes a repeated
 * StartLogging do nothing and lets StopLogging write its summary only once.
 */
using SourceCode.Install.Common.Classes;
using System;
using System.Xml;
using System.IO;
using System.Windows.Forms;

namespace SourceCode.SetupManager
{
    public class SimpleLogging
    {
        /// <summary>
        /// Output file that we're going to log to
        /// </summary>
        protected StreamWriter LoggingOutputFile;

        /// <summary>
        /// The three timestamps are reset together when logging starts, so endTime and lastLog
        /// begin equal to startTime.
        /// </summary>
        private DateTime startTime = DateTime.Now;
        private DateTime endTime = DateTime.Now;
        private DateTime lastLog = DateTime.Now;
        private string FileName = string.Empty;

        /// <summary>
        /// StartLogging does nothing while this is true, and StopLogging writes its summary only
        /// while it is true and then clears it.
        /// </summary>
        private bool doLogging = false;

        public SimpleLogging()
        {
        }

        public void StartLogging()
        {
            try
            {
                if (!doLogging)
                {

                    XmlDocument configDoc = new XmlDocument();
                    // With no resolver, the load does not fetch external DTDs or entities that the
                    // config file refers to.
                    configDoc.XmlResolver = null;
                    // A missing or malformed file throws here and lands in the catch below, which
                    // leaves logging off.
                    configDoc.Load(Path.Combine(Application.StartupPath, "Product.config"));
                    XmlElement setting;

                    setting = (XmlElement)configDoc.SelectSingleNode("config/settings/setting[@key='simplelog']");
                    if (setting != null)
                    {
                        // Only a value of true, in any letter case, enables tracing; any other
                        // value takes the else branch.
                        if (setting.GetAttribute("value").Equals("true", StringComparison.OrdinalIgnoreCase))
                        {
                            SC_Trace.Instantiate();

                            SC_Trace.Write("Started the trace listener output file.");

                            startTime = DateTime.Now;
                            endTime = startTime;
                            lastLog = startTime;
                            // The flag is set only after the trace is instantiated and written, so
                            // a failure in either call leaves it false through the catch.
                            doLogging = true;
                            SC_Trace.Write(string.Format("Start Time: {0}", startTime.ToString()));
                        }
                        else
                        {
                            doLogging = false;
                            LoggingOutputFile = null;
                        }
                    }
                    else
                    {
                        doLogging = false;
                        LoggingOutputFile = null;
                    }
                }
            }
            catch
            {
                doLogging = false;
                LoggingOutputFile = null;
            }
        }

        public void StopLogging()
        {
            try
            {
                if (doLogging)
                {
                    endTime = DateTime.Now;
                    TimeSpan duration = endTime - startTime;

                    SC_Trace.Write(string.Format("End Time: {0}", endTime.ToString()));
                    // Minutes, Seconds and Milliseconds are components of the TimeSpan, so 75.2 s
                    // prints 1m 15s 200ms and whole hours are not shown.
                    SC_Trace.Write(string.Format("Total Duration: {0}m {1}s {2}ms", duration.Minutes, duration.Seconds, duration.Milliseconds));

                    doLogging = false;
                }
            }
            catch (Exception)
            {
                // A failed trace write still ends the session, so a later StartLogging can begin a
                // new one.
                doLogging = false;
            }
        }
    }
}
