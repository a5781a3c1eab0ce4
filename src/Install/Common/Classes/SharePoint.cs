using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using Microsoft.Win32;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// What setup needs to know of the SharePoint farm on this server, read from the SharePoint
    /// registry keys and from stsadm. Without SharePoint the answers are "not there": no central
    /// administration, no sites, no solutions.
    /// </summary>
    public static class SharePoint
    {
        private const string WebServerExtensionsKey = @"SOFTWARE\Microsoft\Shared Tools\Web Server Extensions";

        /// <summary>
        /// The name under which the app's high-trust (server to server) registration is made.
        /// </summary>
        private const string HighTrustAppName = "HighTrustApp";

        /// <summary>
        /// SharePoint 2013 (hive 15) is installed on this server.
        /// </summary>
        public static bool SharePoint2013Installed
        {
            get
            {
                try
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(WebServerExtensionsKey + @"\15.0"))
                    {
                        return key != null && !String.IsNullOrEmpty(key.GetValue("Location") as string);
                    }
                }
                catch (Exception ex)
                {
                    SC_Trace.Write("Could not read the SharePoint 2013 key: {0}", ex.Message);
                    return false;
                }
            }
        }

        public static string GetCurrentServerCentralAdminUrl()
        {
            return CommonPaths.GetSharePointCentralAdminUrl();
        }

        /// <summary>
        /// The central administration site of the farm; empty without SharePoint.
        /// </summary>
        public static string GetAdminSite()
        {
            return GetCurrentServerCentralAdminUrl();
        }

        /// <summary>
        /// Central administration is hosted on this server when its URL names this machine.
        /// </summary>
        public static bool CurrentServerHasCentralAdminWebApp()
        {
            string url = GetCurrentServerCentralAdminUrl();
            Uri uri;
            if (String.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return false;
            }
            string host = uri.Host.Split('.')[0];
            return host.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase)
                || host.Equals("localhost", StringComparison.OrdinalIgnoreCase);
        }

        public static string GetHighTrustAppName()
        {
            return HighTrustAppName;
        }

        /// <summary>
        /// The URLs of the farm's web applications (stsadm enumalternatedomains), empty without
        /// SharePoint.
        /// </summary>
        public static string[] GetSites()
        {
            XmlDocument result = RunStsadmXml("-o enumalternatedomains");
            if (result == null)
            {
                return new string[0];
            }
            return result.SelectNodes("//IncomingUrl").Cast<XmlNode>()
                .Select(n => n.InnerText.Trim())
                .Where(u => !String.IsNullOrEmpty(u))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToArray();
        }

        /// <summary>
        /// The solution (for example a .wsp file name) is in the farm's solution store.
        /// </summary>
        public static bool IsSolutionInStore(string solutionName)
        {
            XmlDocument result = RunStsadmXml("-o enumsolutions");
            if (result == null)
            {
                return false;
            }
            return result.SelectNodes("//Solution").Cast<XmlNode>()
                .Any(n => n.Attributes["Name"] != null && n.Attributes["Name"].Value.Equals(solutionName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Deactivates the features the product's solutions installed, farm wide, before the
        /// solutions are retracted. Features are found by the solution that installed them.
        /// </summary>
        public static void CustomDeactivateFeatures(bool isSP2007)
        {
            SC_Trace.Write("Deactivate custom features, SharePoint 2007: {0}", isSP2007);
            string hive = isSP2007 ? "12" : "14";
            string featuresFolder = Path.Combine(CommonFilesFolder(), @"Microsoft Shared\Web Server Extensions\" + hive + @"\TEMPLATE\FEATURES");
            if (!Directory.Exists(featuresFolder))
            {
                throw new DirectoryNotFoundException("SharePoint features folder not found: " + featuresFolder);
            }

            foreach (string featureFile in Directory.GetFiles(featuresFolder, "feature.xml", SearchOption.AllDirectories))
            {
                var feature = new XmlDocument();
                feature.Load(featureFile);
                XmlAttribute receiver = feature.DocumentElement.Attributes["ReceiverAssembly"];
                // Only features whose receivers are the product's own assemblies are touched.
                if (receiver == null || !receiver.Value.StartsWith("SourceCode.", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                string name = Path.GetFileName(Path.GetDirectoryName(featureFile));
                string output = RunStsadm("-o deactivatefeature -name \"" + name + "\" -force");
                SC_Trace.Write("Deactivated feature {0}: {1}", name, output);
            }
        }

        /// <summary>
        /// Runs one of the legacy SharePoint commands (for example DEACTIVATEFEATURES) through
        /// stsadm, for SharePoint 2007 and 2010.
        /// </summary>
        public static void ExecuteLegacyUtility(string command)
        {
            SC_Trace.Write("Execute legacy SharePoint command: {0}", command);
            switch ((command ?? String.Empty).ToUpperInvariant())
            {
                case "DEACTIVATEFEATURES":
                    CustomDeactivateFeatures(Directory.Exists(Path.Combine(CommonFilesFolder(), @"Microsoft Shared\Web Server Extensions\12\TEMPLATE\FEATURES")));
                    break;
                default:
                    throw new ArgumentException("Unknown SharePoint command: " + command);
            }
        }

        #region stsadm

        private static XmlDocument RunStsadmXml(string arguments)
        {
            string output = RunStsadm(arguments);
            if (String.IsNullOrEmpty(output))
            {
                return null;
            }
            try
            {
                var document = new XmlDocument();
                document.LoadXml(output);
                return document;
            }
            catch (XmlException ex)
            {
                SC_Trace.Write("stsadm {0} gave no XML: {1}", arguments, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// stsadm's output, or empty when SharePoint (and so stsadm) is not on this server.
        /// </summary>
        private static string RunStsadm(string arguments)
        {
            string stsadm = CommonPaths.StsAdmExe();
            if (String.IsNullOrEmpty(stsadm) || !File.Exists(stsadm))
            {
                SC_Trace.Write("stsadm not found, SharePoint is not installed");
                return String.Empty;
            }

            var startInfo = new ProcessStartInfo(stsadm, arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = true
            };
            using (Process process = Process.Start(startInfo))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output.Trim();
            }
        }

        private static string CommonFilesFolder()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
        }

        #endregion
    }
}
