/*
 * Holds one-off installer steps: starting a service, copying the Redist folder and help file,
 * deleting old Start menu shortcuts and a feedback folder, removing previously installed products,
 * recreating menu shortcuts, and backing up desktop files and host server config files. Two pairs
 * of methods carry XML across a file rewrite, and each capture method returns the dictionary that
 * its restore method takes. For logging, BackupLoggingNodes and RestoreLoggingNodes re-add Message
 * nodes whose MsgID the new file lacks. For web.config files, PreserveWebSecuritySettings and
 * RestoreWebSecuritySettings replace the security and authentication sections with the preserved
 * copies, using RestoreSecurityNode for each node and then RemoveDuplicates on each file. Many
 * steps catch their exceptions and write them to SC_Trace instead of failing; in BackupDesktopIcon
 * and PreserveHostServerConfig, file calls outside a try can still throw to the caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using System.Xml;

using SourceCode.SetupManager.Files;

namespace SourceCode.SetupManager
{
	internal partial class Install
	{
		/// <summary>
		/// Starts the server service only when all three checks pass: SetupDir contains "Control
		/// Pack" (a case-sensitive substring test), the CP_SERVER component is present, and the
		/// license read from the host server database is not exactly "DEVELOPER". A null or
		/// unexpected license value therefore still starts the service. Any exception, including a
		/// failed start after the two-minute timeout, is logged and not rethrown.
		/// </summary>
		private static void StartServerControlPack()
		{
			SourceCode.Install.Common.Classes.SC_Trace.Write("Check if control pack service should be started.");
			try
			{
				if (Global.ProductConfig.SetupDir.Contains("Control Pack"))
				{
					SourceCode.Install.Common.Classes.SC_Trace.Write("Check if Control Pack Service should be started");
					if (Global.AnyComponentPresent("CP_SERVER"))
					{
						SourceCode.Install.Common.Classes.SC_Trace.Write("Server component selected, check license");
						// The license lookup is given the "host server\bin" folder under
						// INSTALLDIR and the host server connection string, both read from
						// installer variables.
						string license = SourceCode.Install.Common.Classes.SC_Licensing.GetPearlLicenseTypeFromDB(Path.Combine(Config.GetVariable("[INSTALLDIR]"), "host server\\bin"), Config.GetVariable("[HOSTSERVERCONNECTIONSTRING]"));
						if (license != "DEVELOPER")
						{
							if (!SourceCode.Install.Common.Services.IsServiceRunning(Environment.MachineName, "CALRELIO blackpearl Server"))
							{
								SourceCode.Install.Common.Services.StartService(Environment.MachineName, "CALRELIO blackpearl Server", new TimeSpan(0, 2, 0));
								SourceCode.Install.Common.Classes.SC_Trace.Write("Started server");
							}
							else
							{
								SourceCode.Install.Common.Classes.SC_Trace.Write("Service already running");
							}
						}
						else
						{
							SourceCode.Install.Common.Classes.SC_Trace.Write("Developer license skip service start");
						}
					}
					else
					{
						SourceCode.Install.Common.Classes.SC_Trace.Write("Control pack server not selected.");
					}
				}
				else
				{
					SourceCode.Install.Common.Classes.SC_Trace.Write("Not control pack uninstall");
				}
			}
			catch (Exception ex)
			{
				SourceCode.Install.Common.Classes.SC_Trace.Write("Could not start service: {0}", ex.ToString());
			}
		}

		/// <summary>
		/// Returns true only when the forms element under authentication has a loginUrl equal to
		/// "_trust/Login.aspx", compared case-insensitively. A missing file, malformed XML or a
		/// forms element without loginUrl throws inside the try, so it is logged and the method
		/// returns false; a document with no forms element also returns false.
		/// </summary>
		private bool GetTrust(string webConfig)
		{
			SourceCode.Install.Common.Classes.SC_Trace.Write("Get Trust login");
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(webConfig);
				// The path starts with //, so the first forms element under any authentication
				// element in the document is used, whatever its depth.
				XmlNode loginNode = doc.DocumentElement.SelectSingleNode("//authentication/forms");
				if (loginNode != null)
				{
					return loginNode.Attributes["loginUrl"].Value.Equals("_trust/Login.aspx", StringComparison.OrdinalIgnoreCase);
				}
			}
			catch (Exception ex)
			{
				SourceCode.Install.Common.Classes.SC_Trace.Write("No login node found: {0}", ex.ToString());
			}
			return false;
		}

		/// <summary>
		/// Copies the Redist folder that sits beside the current working directory into
		/// SetupDir\Redist. If the source folder is missing, nothing is copied and no further
		/// message is written.
		/// </summary>
		private static void CopyRedist()
		{
			SourceCode.Install.Common.Classes.SC_Trace.WriteIndent("Start copy redist");
			try
			{
				string srcDir = Path.Combine(Environment.CurrentDirectory, "Redist");
				SourceCode.Install.Common.Classes.SC_Trace.Write("Redist source: {0}", srcDir);
				if (Directory.Exists(srcDir))
				{
					SourceCode.Install.Common.Classes.SC_Trace.Write("Redist folder exists");
					string trgDir = Path.Combine(Global.ProductConfig.SetupDir, "Redist");
					SourceCode.Install.Common.Classes.SC_Trace.Write("Redist target: {0}", trgDir);
					// The comparison works on the raw strings, case-insensitively, so it avoids
					// copying a folder onto itself only when both paths are spelled the same way.
					if (!srcDir.Equals(trgDir, StringComparison.OrdinalIgnoreCase))
					{
						SourceCode.Install.Common.Classes.IO.CopyFolder(srcDir, trgDir);
					}
					else
					{
						SourceCode.Install.Common.Classes.SC_Trace.Write("Source and target folder matches, will not copy");
					}
				}
			}
			catch (Exception ex)
			{
				SourceCode.Install.Common.Classes.SC_Trace.Write("Could not copy folder: {0}", ex.ToString());
			}
			SourceCode.Install.Common.Classes.SC_Trace.WriteUnindent("End copy redist");
		}

		/// <summary>
		/// Deletes each shortcut name in the list through UnInstall.GenericDeleteShortcut, using
		/// the same path pattern and the same false flag for every name. The pattern placeholders
		/// are filled in by that method, not here.
		/// </summary>
		private void RemovePandDBetaRemnants()
		{
			SourceCode.Install.Common.Classes.SC_Trace.WriteIndent("Start removal Package and Deployment (Beta) shortcuts");

			List<string> removeList = new List<string>()
			{
				"CALRELIO Package and Deployment (Beta).lnk",
				"CALRELIO Package and Deployment (Beta 2).lnk",
				"CALRELIO Package and Deployment (Beta 2 TR).lnk",
				"CALRELIO Package and Deployment (Beta 2 TR2).lnk",
				
				"CALRELIO Package and Deployment Setup Manager (Beta 2 TR).lnk",
				"CALRELIO Package and Deployment Setup Manager (Beta 2 TR2).lnk",
				"CALRELIO Package and Deployment Setup Manager (Beta 2).lnk",
				"CALRELIO Package and Deployment Setup Manager (Beta).lnk",
				
				"CALRELIO Package and Deployment Feedback (Beta).lnk",
				"CALRELIO Package and Deployment Feedback (Beta 2).lnk",
				"CALRELIO Package and Deployment Feedback (Beta 2 TR).lnk",
				"CALRELIO Package and Deployment Feedback (Beta 2 TR2).lnk",
				"CALRELIO Package and Deployment Feedback.lnk",
			};

			foreach (string name in removeList)
			{
				UnInstall.GenericDeleteShortcut(@"{0}\{3}\{1}\{2}", name, false);
			}

			SourceCode.Install.Common.Classes.SC_Trace.WriteUnindent("End removal of Package and Deployment (Beta) shortcuts");
		}

		/// <summary>
		/// Deletes one shortcut through UnInstall.GenericDeleteShortcut. Its pattern has three
		/// placeholders, where the other removal methods use four.
		/// </summary>
		private void RemoveOldK2ConfigurationWizard()
		{
			SourceCode.Install.Common.Classes.SC_Trace.WriteIndent("Start removal Sp configuration wizard shortcuts");

			UnInstall.GenericDeleteShortcut(@"{0}\{1}\{2}", "CALRELIO for SharePoint Configuration Wizard.lnk", false);
		}

		/// <summary>
		/// Removes two shortcuts, then stops any feedback processes before deleting the Feedback
		/// folder under InstallDir. Killing the processes first keeps their files from blocking the
		/// recursive delete. A failure in the kill or the delete is logged, and the rest of the
		/// method still runs.
		/// </summary>
		private void RemovePandDRemnants()
		{
			SourceCode.Install.Common.Classes.SC_Trace.WriteIndent("Start removal Package and Deployment shortcuts");

			// This pattern has no backslash between {0} and {3}, and the next one repeats {1}.
			// Each pattern is passed unchanged to GenericDeleteShortcut, so edit them only
			// together with that method.
			UnInstall.GenericDeleteShortcut(@"{0}{3}\{1}\{2}", "CALRELIO Package and Deployment Setup Manager.lnk", false);
			UnInstall.GenericDeleteShortcut(@"{0}{3}\{1}\{1}\{2}", "CALRELIO Package and Deployment Feedback.lnk", false);

			try
			{
				SourceCode.Install.Common.Classes.SC_Trace.Write("Trying to remove feedback folder");

				// Kill the feedback app if it is open...
				SourceCode.Install.Common.Classes.SC_Trace.Write("Find any running instances of the feedback app.");
				foreach (Process process in Process.GetProcessesByName("CALRELIO Feedback"))
				{
					process.Kill();
					SourceCode.Install.Common.Classes.SC_Trace.Write("Killed running feedback app.");
				}

				string feedbackDir = Path.Combine(Global.ProductConfig.InstallDir, "Feedback");
				if (Directory.Exists(feedbackDir))
				{
					Directory.Delete(feedbackDir, true);
					SourceCode.Install.Common.Classes.SC_Trace.Write("Removed Feedback folder");
				}
			}
			catch (Exception ex)
			{
				SourceCode.Install.Common.Classes.SC_Trace.Write("Could not remove feedback directory: {0}", ex.ToString());
			}

			SourceCode.Install.Common.Classes.SC_Trace.WriteUnindent("End removal of Package and Deployment (Beta) shortcuts");
		}

		/// <summary>
		/// Builds a map from MsgID to Message node for every MessageList/Message in the file.
		/// Messages without a MsgID attribute are skipped. When a MsgID repeats, only the first
		/// node in document order is kept. If loading fails, an empty map is returned, and the
		/// later restore then adds nothing.
		/// </summary>
		private Dictionary<string, XmlNode> BackupLoggingNodes(string hostserverLoggingFile)
		{
			SourceCode.Install.Common.Classes.SC_Trace.WriteIndent("Start BackupLoggingNodes");
			Dictionary<string, XmlNode> loggingBackup = new Dictionary<string, XmlNode>();
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(hostserverLoggingFile);
				string msgid;
				foreach (XmlNode node in doc.SelectNodes("//MessageList/Message"))
				{
					if (node.Attributes["MsgID"] != null)
					{
						msgid = node.Attributes["MsgID"].Value;
						if (!loggingBackup.ContainsKey(msgid))
						{
							// The stored nodes still belong to this loaded document, which is why
							// RestoreLoggingNodes imports them instead of appending them directly.
							loggingBackup.Add(msgid, node);
						}
					}
				}
				SourceCode.Install.Common.Classes.SC_Trace.Write("Added {0} nodes to restore list", loggingBackup.Count);
			}
			catch (Exception ex)
			{
				SourceCode.Install.Common.Classes.SC_Trace.Write("Unable to backup logging nodes: {0}", ex.ToString());
			}
			SourceCode.Install.Common.Classes.SC_Trace.WriteUnindent("End BackupLoggingNodes");
			return loggingBackup;
		}

		/// <summary>
		/// Reloads the rewritten logging file and appends a copy of each backed-up Message whose
		/// MsgID no longer exists there, then saves. For example, a backup holding IDs 1, 2 and 3
		/// against a new file holding 1 and 3 appends only message 2, after the file's existing
		/// messages. If no MessageList element exists, AppendChild throws on null, the error is
		/// logged and the file is not saved.
		/// </summary>
		private void RestoreLoggingNodes(string hostserverLoggingFile, Dictionary<string, XmlNode> loggingBackup)
		{
			SourceCode.Install.Common.Classes.SC_Trace.WriteIndent("Start RestoreLoggingNodes");
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(hostserverLoggingFile);
				List<XmlNode> nodeToRestore = new List<XmlNode>();

				foreach (KeyValuePair<string, XmlNode> nodeBackup in loggingBackup)
				{
					// The MsgID is inserted into the XPath string between single quotes, so each
					// lookup depends on the ID text forming a valid expression.
					if (doc.SelectSingleNode("//MessageList/Message[@MsgID='" + nodeBackup.Key + "']") == null)
					{
						SourceCode.Install.Common.Classes.SC_Trace.Write("Found node to restore: {0}", nodeBackup.Key);
						nodeToRestore.Add(nodeBackup.Value);
					}
				}

				XmlNode messageList = doc.SelectSingleNode("//MessageList");
				// Nodes are gathered before any are appended, so the lookups above only see the
				// file's own messages.
				foreach (XmlNode node in nodeToRestore)
				{
					// ImportNode with deep set to true copies the node and its subtree into this
					// document, because a node from another document cannot be appended as it is.
					messageList.AppendChild(doc.ImportNode(node, true));
					SourceCode.Install.Common.Classes.SC_Trace.Write("Restored node");
				}
				doc.Save(hostserverLoggingFile);
			}
			catch (Exception ex)
			{
				SourceCode.Install.Common.Classes.SC_Trace.Write("Unable to restore logging nodes: {0}", ex.ToString());
			}
			SourceCode.Install.Common.Classes.SC_Trace.WriteUnindent("End RestoreLoggingNodes");
		}

		/// <summary>
		/// Runs its cleanup only when LicenseType equals the string value of LicenseType.TRIAL. In
		/// that case it removes four shortcuts and, as RemovePandDRemnants does, stops the feedback
		/// processes and deletes the Feedback folder. With any other license type it only logs that
		/// it skipped.
		/// </summary>
		private void RemoveBeta2Remnants()
		{
			SourceCode.Install.Common.Classes.SC_Trace.WriteIndent("Start Remove beta 2 shortcuts");
			if (Global.ProductConfig.LicenseType.Equals(SourceCode.Install.Common.Classes.Helper.GetStringValue(SourceCode.Install.Common.LicenseType.TRIAL)))
			{
				UnInstall.GenericDeleteShortcut(@"{0}\{3}\{1}\{2}", "CALRELIO Designer (beta 2).lnk", false);
				UnInstall.GenericDeleteShortcut(@"{0}\{3}\{1}\{1} {2}", "Setup Manager (beta 2).lnk", false);
				UnInstall.GenericDeleteShortcut(@"{0}\{3}\{1}\{1} {2}", "Documentation (beta 2).lnk", false);
				UnInstall.GenericDeleteShortcut(@"{0}\{3}\{1}\{1} {2}", "FeedBack (beta 2).lnk", false);

				try
				{
					SourceCode.Install.Common.Classes.SC_Trace.Write("Remove feedback Folder");

					// Kill the feedback app if it is open...
					SourceCode.Install.Common.Classes.SC_Trace.Write("Find any running instances of the feedback app.");
					foreach (Process process in Process.GetProcessesByName("CALRELIO Feedback"))
					{
						process.Kill();
						SourceCode.Install.Common.Classes.SC_Trace.Write("Killed running feedback app.");
					}

					string feedbackDir = Path.Combine(Global.ProductConfig.InstallDir, "Feedback");
					if (Directory.Exists(feedbackDir))
					{
						Directory.Delete(feedbackDir, true);
						SourceCode.Install.Common.Classes.SC_Trace.Write("Removed Feedback folder");
					}
				}
				catch (Exception ex)
				{
					SourceCode.Install.Common.Classes.SC_Trace.Write("Could not remove feedback directory: {0}", ex.ToString());
				}
			}
			else
			{
				SourceCode.Install.Common.Classes.SC_Trace.Write("Skipped remove beta 2");
			}
			SourceCode.Install.Common.Classes.SC_Trace.WriteUnindent("End Remove beta 2 shortcuts");
		}

		/// <summary>
		/// Preserves node from specified web.config files.
		/// </summary>
		/// <param name="securityFilesToPreserve">The security files to preserve.</param>
		/// <returns></returns>
		private Dictionary<string, List<XmlNode>> PreserveWebSecuritySettings(IEnumerable<string> securityFilesToPreserve)
		{
			// One XmlDocument is reused for every file. Each file with a security or
			// authentication section is added to the result with those nodes. Files that are
			// missing, or that have neither section, are left out, so the restore step never
			// touches them. An exception stops the loop and returns the files collected so far.
			SourceCode.Install.Common.Classes.SC_Trace.WriteIndent("Start preserve web security settings");
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			Dictionary<string, List<XmlNode>> settingsToPreserve = new Dictionary<string, List<XmlNode>>();

			try
			{
				foreach (string file in securityFilesToPreserve)
				{
					SourceCode.Install.Common.Classes.SC_Trace.Write("Preserve file: {0}", file);
					if (File.Exists(file))
					{
						doc.Load(file);
						List<XmlNode> nodesToPreserve = new List<XmlNode>();
						XmlNamespaceManager nm = SourceCode.Install.Common.Classes.XmlGeneral.GetNameSpaceManager(doc, "ns");

						// The "ns" prefix comes from XmlGeneral.GetNameSpaceManager, so these
						// paths match only elements in the namespace it binds to that prefix.
						XmlNode hsSecurity = doc.SelectSingleNode("//ns:system.webServer/ns:security", nm);
						if (hsSecurity != null)
						{
							SourceCode.Install.Common.Classes.SC_Trace.Write("Preserving security node: {0}", hsSecurity.OuterXml);
							nodesToPreserve.Add(hsSecurity);
						}
						else
						{
							SourceCode.Install.Common.Classes.SC_Trace.Write("Could not load security node, node does not exist");
						}

						XmlNode hsAuthentication = doc.DocumentElement.SelectSingleNode("//ns:system.web/ns:authentication", nm);
						if (hsAuthentication != null)
						{
							SourceCode.Install.Common.Classes.SC_Trace.Write("Preserving authentication node: {0}", hsAuthentication.OuterXml);
							nodesToPreserve.Add(hsAuthentication);
						}
						else
						{
							SourceCode.Install.Common.Classes.SC_Trace.Write("Could not load system.web/authentication node, node does not exist");
						}

						if (nodesToPreserve.Count > 0)
						{
							settingsToPreserve.Add(file, nodesToPreserve);
						}
					}
					else
					{
						SourceCode.Install.Common.Classes.SC_Trace.Write("File does not exist: {0}", file);
					}
				}
			}
			catch (Exception ex)
			{
				SourceCode.Install.Common.Classes.SC_Trace.Write("Could not preserve node, error: {0}", ex.ToString());
			}
			SourceCode.Install.Common.Classes.SC_Trace.WriteUnindent("End preserve web security settings");
			return settingsToPreserve;
		}

		/// <summary>
		/// Remove second level duplicates
		/// </summary>
		/// <param name="xml"></param>
		private static void RemoveDuplicates(string xml)
		{
			// Flattens system.webServer elements nested directly inside the first system.webServer
			// element. For example,
			// <system.webServer><system.webServer><a/><b/></system.webServer><c/></system.webServer>
			// becomes <system.webServer><a/><b/><c/></system.webServer>. Only one level is
			// unwrapped. The file is saved even when nothing changed.
			SourceCode.Install.Common.Classes.SC_Trace.WriteIndent("Removing duplicates from file: {0}", xml);
			try
			{
				// Load and remove all second level extra sections that we have created.
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(xml);
				XmlNamespaceManager nm = SourceCode.Install.Common.Classes.XmlGeneral.GetNameSpaceManager(doc, "ns");
				XmlNode ws = doc.SelectSingleNode("//ns:system.webServer", nm);
				if (ws != null)
				{
					List<XmlNode> nested = new List<XmlNode>();
					// Matches are collected first because moving or removing children during this
					// enumeration would change the ChildNodes list it walks.
					foreach (XmlNode node in ws.ChildNodes)
					{
						if (node.Name == ws.Name)
						{
							nested.Add(node);
						}
					}
					foreach (XmlNode node in nested)
					{
						// InsertBefore moves FirstChild out of the nested element, since a node
						// has only one parent, so the loop ends once the nested element is empty.
						// The moved children keep their order, ahead of where the nested element
						// stood.
						while (node.FirstChild != null)
						{
							ws.InsertBefore(node.FirstChild, node);
						}
						ws.RemoveChild(node);
					}
				}
				doc.Save(xml);
			}
			catch (Exception ex)
			{
				SourceCode.Install.Common.Classes.SC_Trace.Write("Could not remove duplicates from file. Exception: {0}", ex.ToString());
			}
			SourceCode.Install.Common.Classes.SC_Trace.WriteUnindent("Done removing duplicates from file");
		}

		/// <summary>
		/// Restore preserved web security settings.
		/// </summary>
		/// <param name="preservedWebSecuritySettings">The preserved nodes per web.config file.</param>
		private void RestoreWebSecuritySettings(Dictionary<string, List<XmlNode>> preservedWebSecuritySettings)
		{
			// For each preserved file that still exists, loads it, replaces each preserved node
			// through RestoreSecurityNode, then saves. A node named other than security or
			// authentication is skipped. The empty catch lets the remaining nodes still be
			// restored after one fails. A failure while loading or saving is logged per file, and
			// the next file is still processed.
			SourceCode.Install.Common.Classes.SC_Trace.WriteIndent("Start restore web security settings");
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;

			foreach (KeyValuePair<string, List<XmlNode>> preservedSetting in preservedWebSecuritySettings)
			{
				try
				{
					SourceCode.Install.Common.Classes.SC_Trace.Write("Restore security settings for file: {0}", preservedSetting.Key);

					if (File.Exists(preservedSetting.Key))
					{
						doc.Load(preservedSetting.Key);

						foreach (XmlNode node in preservedSetting.Value)
						{
							try
							{
								SourceCode.Install.Common.Classes.SC_Trace.Write(" Restoring node: {0}", node.OuterXml);
								if (node.Name == "security")
								{
									RestoreSecurityNode(doc, node, "system.webServer", "security");
								}
								else if (node.Name == "authentication")
								{
									RestoreSecurityNode(doc, node, "system.web", "authentication");
								}
								SourceCode.Install.Common.Classes.SC_Trace.Write("Restored {0} section.", node.OuterXml);
							}
							catch { } //Oh well, might not be sections....
						}
						doc.Save(preservedSetting.Key);
					}
					else
					{
						SourceCode.Install.Common.Classes.SC_Trace.Write("File does not exist: {0}", preservedSetting.Key);
					}
				}
				catch (Exception ex)
				{
					SourceCode.Install.Common.Classes.SC_Trace.Write("Could not restore security settings for file. Exception: {0}", ex.ToString());
				}
				// This runs for every key, even when the file was missing or the restore failed;
				// in those cases RemoveDuplicates logs its own load error.
				RemoveDuplicates(preservedSetting.Key);
			}
			SourceCode.Install.Common.Classes.SC_Trace.WriteUnindent("End restore web security settings");
		}

		/// <summary>
		/// Finds parentNodeName as a direct child of the document element and creates it in the
		/// root's namespace if it is absent. It then removes any existing childNodeName section and
		/// appends an imported deep copy of nodeToRestore. The restored section therefore ends up
		/// as the last child of the parent, not in the old section's place. Each failing step is
		/// logged and does not stop the steps after it.
		/// </summary>
		private void RestoreSecurityNode(XmlDocument doc, XmlNode nodeToRestore, string parentNodeName, string childNodeName)
		{
			SourceCode.Install.Common.Classes.SC_Trace.WriteIndent("Start restoring security node.");
			SourceCode.Install.Common.Classes.SC_Trace.Write("Restoring node: {0}", nodeToRestore.OuterXml);
			SourceCode.Install.Common.Classes.SC_Trace.Write("Parent node name: {0}", parentNodeName);
			SourceCode.Install.Common.Classes.SC_Trace.Write("Child node name: {0}", childNodeName);
			XmlNamespaceManager nm = SourceCode.Install.Common.Classes.XmlGeneral.GetNameSpaceManager(doc, "ns");
			SourceCode.Install.Common.Classes.SC_Trace.Write("Default namespace of namespace manager with prefix 'ns': {0}", nm.DefaultNamespace);
			SourceCode.Install.Common.Classes.SC_Trace.Write("Select parent node with: {0}", "//ns:" + parentNodeName);
			// Unlike the //ns: text logged just above, the query has no // and finds only a direct
			// child of the root element.
			XmlNode parentNode = doc.DocumentElement.SelectSingleNode("ns:" + parentNodeName, nm);
			if (parentNode == null)
			{
				SourceCode.Install.Common.Classes.SC_Trace.Write("Parent node not found, creating node, {0}, with namespace URI: {1}", parentNodeName, doc.DocumentElement.NamespaceURI);
				try
				{
					parentNode = doc.CreateElement(parentNodeName, doc.DocumentElement.NamespaceURI);
					doc.DocumentElement.AppendChild(parentNode);
				}
				catch (Exception ex)
				{
					SourceCode.Install.Common.Classes.SC_Trace.Write("Parent node could not be created. Exception: {0}", ex.Message);
				}
			}
			if (parentNode != null)
			{
				string xPath = "//ns:" + parentNodeName + "//ns:" + childNodeName;
				SourceCode.Install.Common.Classes.SC_Trace.Write("Select child node with: {0}", xPath);
				// The expression starts with //, so it is evaluated from the document root, not
				// relative to parentNode. RemoveChild succeeds only when the match is a direct
				// child of parentNode; otherwise its exception is logged and the preserved copy is
				// still appended.
				XmlNode childNode = parentNode.SelectSingleNode(xPath, nm);
				if (childNode != null)
				{
					SourceCode.Install.Common.Classes.SC_Trace.Write("Child node found: {0}", childNode.OuterXml);
					SourceCode.Install.Common.Classes.SC_Trace.Write("Removing it (to be replaced with the preserved child node)");
					try
					{
						parentNode.RemoveChild(childNode);
					}
					catch(Exception ex)
					{
						SourceCode.Install.Common.Classes.SC_Trace.Write("Could not remove the child node. Exception: {0}", ex.Message);
					}
				}
				try
				{
					SourceCode.Install.Common.Classes.SC_Trace.Write("Appending child node to the parent node.");
					parentNode.AppendChild(doc.ImportNode(nodeToRestore, true));
				}
				catch (Exception ex)
				{
					SourceCode.Install.Common.Classes.SC_Trace.Write("Could not append the child node to the parent. Exception: {0}", ex.Message);
				}
			}

			SourceCode.Install.Common.Classes.SC_Trace.WriteUnindent("Done restoring security node");
		}

		/// <summary>
		/// On the Install and Upgrade execution paths, copies the file named by the HELP string
		/// into SetupDir, overwriting any existing copy. A relative HELP value is checked against
		/// the current working directory and keeps the same relative name under SetupDir. Other
		/// execution paths copy nothing.
		/// </summary>
		private static void EnsureGSG()
		{
			SourceCode.Install.Common.Classes.SC_Trace.WriteIndent("Start Ensure GSG");
			try
			{
				//Move the CHM File after the backup, have to do this during an upgrade as well because we want to make sure the latest GSG is online.
				if (Global.ScenarioHandler.ExecutionPath == ExecutionPaths.Upgrade || Global.ScenarioHandler.ExecutionPath == ExecutionPaths.Install)
				{
					string helpFile = Global.GetString("HELP");
					SourceCode.Install.Common.Classes.SC_Trace.Write("Using help file: {0}", helpFile);
					if (File.Exists(helpFile))
					{
						string gsgPath = Path.Combine(Global.ProductConfig.SetupDir, helpFile);
						SourceCode.Install.Common.Classes.IO.CopyFile(helpFile, gsgPath, true);
					}
					else
					{
						SourceCode.Install.Common.Classes.SC_Trace.Write("Could not find help file to copy");
					}
				}
				else
				{
					SourceCode.Install.Common.Classes.SC_Trace.Write("Not upgrade or install, file will not be copied");
				}
			}
			catch (Exception ex)
			{
				SourceCode.Install.Common.Classes.SC_Trace.Write("Error on ensure GSG: {0}", ex.ToString());
			}
			SourceCode.Install.Common.Classes.SC_Trace.WriteUnindent("End Ensure GSG");
		}

		/// <summary>
		/// Calls RemoveComponent with true for each GUID in PreviousGuids that InstallChecker
		/// reports as installed. RemoveObsoleteComponents then runs whether or not any GUID
		/// matched. Nothing here catches exceptions, so a failure goes to the caller.
		/// </summary>
		private void RemoveAnyRemainingOldComponents()
		{
			SourceCode.Install.Common.Classes.SC_Trace.WriteIndent("Start check for any remaining old components.");
			foreach (string guid in Global.ProductConfig.PreviousGuids)
			{
				if (SourceCode.Install.Common.Classes.InstallChecker.IsProductInstalledByGUID(guid))
				{
					SourceCode.Install.Common.Classes.SC_Trace.Write("Detected a previous install.  Removing...");
					this.RemoveComponent(guid, true);
				}
			}

			RemoveObsoleteComponents();

			SourceCode.Install.Common.Classes.SC_Trace.WriteUnindent("End check for any remaining old components.");
		}

		/// <summary>
		/// Deletes and recreates the Setup Manager, Configuration Analysis and documentation
		/// shortcuts in the product's program menu folder. It falls back to the all-users program
		/// menu when the PROGRAMMENUFOLDER subfolder does not exist, and writes nothing if that
		/// folder is missing too. An exception stops the loop, and any shortcuts not yet processed
		/// are skipped.
		/// </summary>
		private void EnsureSetupShortcuts()
		{
			SourceCode.Install.Common.Classes.SC_Trace.WriteIndent("Start Ensure setup manager shortcuts.");

			Dictionary<string, string> defaultShortcuts = new Dictionary<string, string>()
			{
				{ Global.sProductType + " Setup Manager.lnk", Path.Combine(Global.ProductConfig.InstallDir, @"Setup\Setup.exe") },
				{ Global.sProductType + " Configuration Analysis.lnk", Path.Combine(Global.ProductConfig.InstallDir, @"Setup\Setup.exe") + '|' + "/analyze" },
				{ "CALRELIO Documentation.lnk", "http://help.vendor-docs.example" }
			};

			try
			{
				foreach (KeyValuePair<string, string> kvp in defaultShortcuts)
				{
					string shortcut = kvp.Key;
					// Each value is a target and optional arguments joined by '|'. For example,
					// "…\Setup\Setup.exe|/analyze" gives path "…\Setup\Setup.exe" and args
					// "/analyze". A value with no '|' gives empty args.
					string[] values = kvp.Value.Split('|');
					string path = values[0];
					string args = values.Length > 1 ? values[1] : string.Empty;

					SourceCode.Install.Common.Classes.SC_Trace.Write("Shortcut: {0}", shortcut);
					SourceCode.Install.Common.Classes.SC_Trace.Write("Path: {0}", path);
					SourceCode.Install.Common.Classes.SC_Trace.Write("Args: {0}", args);

					string directory = Path.Combine(Config.GetVariable("[PROGRAMMENUFOLDER]"), Global.sProductType);

					if (!Directory.Exists(directory))
					{
						directory = Path.Combine(SourceCode.Install.Common.Classes.CommonPaths.GetAllUsersProgramMenu(), Global.sProductType);
					}

					if (Directory.Exists(directory))
					{
						string fullShortcutPath = Path.Combine(directory, shortcut);
						if (File.Exists(fullShortcutPath))
						{
							SourceCode.Install.Common.Classes.IO.DeleteFile(fullShortcutPath, false);
						}
						else
						{
							SourceCode.Install.Common.Classes.SC_Trace.Write("Previous shortcut not found.");
						}

						SourceCode.Install.Common.Classes.SC_Trace.Write("New Shortcut: '{0}' Arguments: '{1}'", path, args);
						// The icon choice rests on the key text: only a key containing
						// "Documentation" gets the BPStudio.ico icon from the install Bin folder.
						if (shortcut.Contains("Documentation"))
						{
							SourceCode.Install.Common.Classes.WSHFunctions.CreateShortcut(
							fullShortcutPath,
							path,
							args,
							Path.Combine(Config.GetVariable("[INSTALLDIR]"), @"Bin\BPStudio.ico")
							);
						}
						else
						{
							SourceCode.Install.Common.Classes.WSHFunctions.CreateShortcut(
							fullShortcutPath,
							path,
							args,
							string.Empty //Default icon will be used. We don't want to use the K2setup product icon.
							);
						}
					}
					else
					{
						SourceCode.Install.Common.Classes.SC_Trace.Write("Could not create setup manager shortcut.  Directory does not exist.");
					}
				}
			}
			catch (Exception ex)
			{
				SourceCode.Install.Common.Classes.SC_Trace.Write("Could not create shortcut. Exception: {0}", ex.ToString());
			}
			SourceCode.Install.Common.Classes.SC_Trace.WriteUnindent("End Ensure setup manager shortcuts.");
		}

		/// <summary>
		/// Uses the same split, fallback folder and delete-then-create steps as
		/// EnsureSetupShortcuts for a single documentation shortcut, placed under a fixed nested
		/// menu folder. This shortcut always gets the BPStudio.ico icon from the install Bin
		/// folder.
		/// </summary>
		private void EnsureSFShortcuts()
		{
			Dictionary<string, string> defaultShortcuts = new Dictionary<string, string>()
			{
				{"CALRELIO smartforms Documentation.lnk", "http://help.vendor-docs.example/en/index.aspx/formshelp.aspx"}
			};

			try
			{
				foreach (KeyValuePair<string, string> kvp in defaultShortcuts)
				{
					string shortcut = kvp.Key;
					string[] values = kvp.Value.Split('|');
					string path = values[0];
					string args = values.Length > 1 ? values[1] : string.Empty;

					SourceCode.Install.Common.Classes.SC_Trace.Write("Shortcut: {0}", shortcut);
					SourceCode.Install.Common.Classes.SC_Trace.Write("Path: {0}", path);
					SourceCode.Install.Common.Classes.SC_Trace.Write("Args: {0}", args);

					string directory = Path.Combine(Config.GetVariable("[PROGRAMMENUFOLDER]"), @"CALRELIO blackpearl\CALRELIO smartforms");
					if (!Directory.Exists(directory))
					{
						directory = Path.Combine(SourceCode.Install.Common.Classes.CommonPaths.GetAllUsersProgramMenu(), @"CALRELIO blackpearl\CALRELIO smartforms");
					}

					if (Directory.Exists(directory))
					{
						string fullShortcutPath = Path.Combine(directory, shortcut);
						if (File.Exists(fullShortcutPath))
						{
							SourceCode.Install.Common.Classes.IO.DeleteFile(fullShortcutPath, false);
						}
						else
						{
							SourceCode.Install.Common.Classes.SC_Trace.Write("Previous SF shortcut not found.");
						}

						SourceCode.Install.Common.Classes.SC_Trace.Write("New Shortcut: '{0}' Arguments: '{1}'", path, args);

						SourceCode.Install.Common.Classes.WSHFunctions.CreateShortcut(
						fullShortcutPath,
						path,
						args,
						Path.Combine(Config.GetVariable("[INSTALLDIR]"), @"Bin\BPStudio.ico")
						);
					}
					else
					{
						SourceCode.Install.Common.Classes.SC_Trace.Write("Could not create SF setup manager shortcut.  Directory does not exist.");
					}
				}
			}
			catch (Exception ex)
			{
				SourceCode.Install.Common.Classes.SC_Trace.Write("Could not create shortcut. Exception: {0}", ex.ToString());
			}

			SourceCode.Install.Common.Classes.SC_Trace.WriteUnindent("End Ensure setup manager shortcuts.");
		}

		/// <summary>
		/// Asks the shell for the common (all-users) desktop folder through SHGetFolderPath into a
		/// buffer of MAX_PATH characters. The call's return code is not checked, and whatever the
		/// buffer holds is returned.
		/// </summary>
		public static string getPubDesktop()
		{
			System.Text.StringBuilder path = new System.Text.StringBuilder(MAX_PATH);

			//get the desktop info and copy that into the stringbuilder
			SHGetFolderPath(System.IntPtr.Zero,
			CSIDL_COMMON_DESKTOPDIRECTORY,
			System.IntPtr.Zero,
			0,
			path);

			return path.ToString();
		}

		/// <summary>
		/// Copies desktop files whose path contains "CALRELIO" into InstallDir\backup, creating
		/// that folder first if needed. Directory.GetFiles and CreateDirectory run outside the try,
		/// so their exceptions reach the caller. A failed copy stops the loop, and the closing
		/// trace message is written either way.
		/// </summary>
		public static void BackupDesktopIcon()
		{
			SourceCode.Install.Common.Classes.SC_Trace.WriteIndent("Start Desktop Backup");

			string backupFolder = Path.Combine(Global.ProductConfig.InstallDir, "backup");
			string desktop = getPubDesktop();
			string[] files = Directory.GetFiles(desktop);

			SourceCode.Install.Common.Classes.SC_Trace.Write("Start create backup folder");
			if (!Directory.Exists(backupFolder))
			{
				Directory.CreateDirectory(backupFolder);
				SourceCode.Install.Common.Classes.SC_Trace.Write("Backup directory created");
			}

			try
			{
				foreach (string name in files)
				{
					SourceCode.Install.Common.Classes.SC_Trace.Write("Get all CALRELIO shortcuts from desktop");
					// Every desktop file whose full path contains "CALRELIO" is copied, not only
					// .lnk files.
					if (name.Contains("CALRELIO"))
					{
						SourceCode.Install.Common.Classes.SC_Trace.Write("Start backup");
						// The backup path is made by replacing the desktop path inside the file
						// path. For example, "D:\Desk\a.lnk" with desktop "D:\Desk" becomes
						// "<InstallDir>\backup\a.lnk". The false argument is passed to CopyFile as
						// its third parameter.
						SourceCode.Install.Common.Classes.IO.CopyFile(name, name.Replace(desktop, backupFolder), false);
					}
				}
			}
			catch (Exception ex)
			{
				SourceCode.Install.Common.Classes.SC_Trace.Write("Desktop backup failed " + ex);
			}
			SourceCode.Install.Common.Classes.SC_Trace.WriteUnindent("Desktop icons successfully backed up");
		}

		/// <summary>
		/// For each of the two host server config files that exists, copies it next to itself with
		/// "_backup" appended to the full name, so "K2HostServer.config" becomes
		/// "K2HostServer.config_backup". The false argument is passed to CopyFile as its third
		/// parameter. There is no try here, so a copy error goes to the caller.
		/// </summary>
		private void PreserveHostServerConfig()
		{
			SourceCode.Install.Common.Classes.SC_Trace.WriteIndent("Start preserve hostserver config");

			string[] configFiles = new string[]{
				Path.Combine(Global.ProductConfig.InstallDir, @"Host Server\Bin\K2HostServer.config"),
				Path.Combine(Global.ProductConfig.InstallDir, @"Host Server\Bin\K2HostServer.exe.config")
			};

			foreach (string file in configFiles) 
			{ 
				if (File.Exists(file))
				{
					SourceCode.Install.Common.Classes.IO.CopyFile(file, file + "_backup", false);
				}
			}
			SourceCode.Install.Common.Classes.SC_Trace.WriteUnindent("End preserve hostserver config");
		}
	}
}
