/*
 * Turns the setup program's command-line arguments into one CommandSwitch plus a dictionary of
 * AdditionalSwitch values, and builds the console texts shown for each outcome. The constructor
 * resets the shared install type, runs parseArguments, loads dialogs, and reads the host server
 * connection variable from a data file when one exists. parseArguments hands each recognised
 * switch to a parse helper. The helpers write straight into shared Global and Config state:
 * install type, UI type, selected components, log level and silent config path. A bad value is
 * reported by setting the command to ShowError and putting help text into Global.sConsoleText, not
 * by throwing; the print methods build console messages behind a common version header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Linq;
using SourceCode.Install.Package;
using SourceCode.Install.Windows.Controls;
using SourceCode.Install;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;
using SourceCode.Install.DatabaseUpgrade;

namespace SourceCode.SetupManager
{
	#region CommandArgumentException

	/// <summary>
	/// Carries a message and a flag saying whether help should be shown; Program.Main catches it
	/// and shows either a help box or an error form depending on ShowHelp. The base Exception is
	/// constructed without a message, so the text lives only in the Message property below.
	/// </summary>
	public class CommandArgumentException : Exception
	{
		private string _message;
		private bool _showHelp;
		
		/// <summary>
		/// Declared without override or new, this hides Exception.Message rather than overriding
		/// it. Code that holds the object as CommandArgumentException gets the stored text. Code
		/// that holds it as a plain Exception gets the base class's default text.
		/// </summary>
		public string Message
		{
			get { return _message; }
			set { _message = value; }
		}

		public bool ShowHelp
		{
			get { return _showHelp; }
			set { _showHelp = value; }
		}

		/// <summary>
		/// Defaults ShowHelp to false, so Main shows the error form rather than the help box.
		/// </summary>
		public CommandArgumentException(string message)
			: this(message, false)
		{
		}

		public CommandArgumentException(string message, bool showHelp)
		{
			_message = message;
			_showHelp = showHelp;
		}
	}

	#endregion

	#region ApplicationArgs

	public class ApplicationArgs
	{
		/// <summary>
		/// The outcome of parsing: the last switch processed sets it, and any failing check
		/// afterwards overwrites it with ShowError.
		/// </summary>
		private CommandSwitch _command;
		/// <summary>
		/// Some helpers use Add, which throws when the key is already present; inside
		/// parseArguments that exception turns the whole parse into ShowError. For example,
		/// /install together with /output fails, because both add File.
		/// </summary>
		private Dictionary<AdditionalSwitch, string> _switches;
		private string _dataFile;

		public CommandSwitch Command
		{
			get { return _command; }
			set { _command = value; }
		}

		public Dictionary<AdditionalSwitch, string> Switches
		{
			get { return _switches; }
			set { _switches = value; }
		}

		/// <summary>
		/// Prefers the File value, falls back to the Path value that /systemkey stores, and
		/// otherwise returns an empty string. Example: after /install:C:\a.xml it returns C:\a.xml.
		/// </summary>
		public string DataFile
		{
			get
			{
				if (_switches != null && _switches.ContainsKey(AdditionalSwitch.File))
				{
					return _switches[AdditionalSwitch.File];
				}
				else if (_switches != null && _switches.ContainsKey(AdditionalSwitch.Path))
				{
					return _switches[AdditionalSwitch.Path];
				}
				else
				{
					return string.Empty;
				}
			}
		}

		public ApplicationArgs(String[] sArgs)
		{
			_switches = new Dictionary<AdditionalSwitch, string>();

			// First thing: Set the default install type because a limited UI install overrides it with a reinstall type
            Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.I_COMPLETE; // Complete

			// parse arguments and see if it returns false meaning that there was an error
			bool status = parseArguments(sArgs);
			// status is false when parsing threw, and also when the array is empty because the
			// loop never runs; the message set here replaces the one parseArguments wrote. Errors
			// found inside a helper leave status true and keep the helper's own message.
			if (status == false)
			{
				_command = CommandSwitch.ShowError;
				Global.sConsoleText = printCommandLineHelp("Invalid argument specified.");
			}
			Application.EnableVisualStyles();

			// Skipped when /lu or /configcomps stored a component list; otherwise the dialogs for
			// the final install type and UI type are loaded, which is why this comes after
			// parsing.
			if (!_switches.ContainsKey(AdditionalSwitch.Components))
			{
				Config.GetDialogs((int)Global.ProductConfig.InstallType, Global.ProductConfig.UItype);
			}

			#region load primary connection value if provided via datafile

			// Only the connection string variable is taken from the data file here. A missing
			// node, or any XML or IO failure, is only traced, and construction still completes.
			if(this.DataFile != null && System.IO.File.Exists(this.DataFile))
			{
				SC_Trace.Write("Load primary conneciton variable from datafile argument");
				try
				{
					System.Xml.XmlDocument _xml = new System.Xml.XmlDocument();
					// A null resolver stops the XML loader from fetching external DTDs or entities
					// that the file refers to.
					_xml.XmlResolver = null;
					_xml.Load(this.DataFile);

					SC_Trace.Write("Load [HOSTSERVERCONNECTIONSTRING] variable first if it exists ");
					// The XPath is relative to the document element, so it matches an add element
					// with this key under a VARIABLES child of the root, whatever the root is
					// named; only the first match is used.
					System.Xml.XmlNode _dnode = _xml.DocumentElement.SelectSingleNode("VARIABLES/add[@key='[HOSTSERVERCONNECTIONSTRING]']");
					if (_dnode != null)
					{
						SC_Trace.Write("Found [HOSTSERVERCONNECTIONSTRING]");
						Config.SetVariable("[HOSTSERVERCONNECTIONSTRING]", _dnode.InnerText);
					}
					else
					{
						SC_Trace.Write("No [HOSTSERVERCONNECTIONSTRING] variable found");
					}
				}
				catch(Exception _ex)
				{
					SC_Trace.Write("Could not load [HOSTSERVERCONNECTIONSTRING] variable: {0}",_ex.ToString());
				}
			}
			#endregion

		}

		/// <summary>
		/// Reads each argument's name, meaning the text before the first colon, trimmed and
		/// lower-cased, and passes it to a helper. Most helpers get the raw argument; /install and
		/// /upgrade get the whole array. An unknown name throws, which the catch turns into
		/// ShowError and a false result. /logfile and /loglevel do nothing here because the
		/// /install and /upgrade helpers pick them up while scanning the full array.
		/// </summary>
		private bool parseArguments(String[] sArgs)
		{
			bool status = false;
			try
			{
				string sArg;
				foreach (String arg in sArgs)
				{
					sArg = "";

					// all arguments are specified as /name or /name:value
					if (arg.IndexOf(":") > 0)
					{
						// Only element 0 of the split is used, so later colons, such as the drive
						// colon in '/Install:C:\s.xml', do not affect the name '/install'.
						sArg = arg.Split(':')[0].Trim().ToLower();
					}
					else
					{
						sArg = arg.Trim().ToLower();
					}

					switch (sArg)
					{
						case "/analyze":
						case "/a":
							this._command = CommandSwitch.Analyze;
							break;
						case "/systemkey":
							parseMachineKeyArgs(arg);
							break;
						case "/install":
							parseInstallArgs(sArgs);
							break;
						case "/output":
							parseOutputArgs(arg);
							break;
						case "/config":
							parseConfigureArgs(arg);
							break;
						case "/configcomps":
							parseComponentConfigureArgs(arg);
							// customConfigure runs right after the helper so that the component
							// list just stored is applied to Global.ProductConfig.Components; it
							// relies on the Components key having been set.
							customConfigure();
							break;
						// limited UI install for patching
						case "/lu":
							parseLimitedUIArgs(arg);
							customConfigure();
							break;
						case "/remove":
							parseRemoveArgs();
							break;
						case "/h":
						case "/help":
						case "/?":
							this._command = CommandSwitch.Help;
							break;
						case "/upgrade":
							parseUpgradeArgs(sArgs);
							break;

						case "/subliclimit":
							this.ParseSubscriptionLicenseLimitArgs(arg);
							break;

						case "/logfile":
						case "/loglevel":
							break;
						default:
							// Jumps to the catch below, so no argument after the unknown one is
							// examined.
							throw new Exception("Invalid arguments specified.");
					}
					//	parse of the arguemnts was good at least for one command
					status = true;
				}
			}
			catch (Exception)
			{
				// Reached by any exception from a helper, including Dictionary.Add on a duplicate
				// key and Convert.ToInt32 on a non-numeric /loglevel.
				this._command = CommandSwitch.ShowError;
				Global.sConsoleText = printCommandLineHelp("Invalid arguments specified.");
				status = false;
			}

			return status;
		}


		/// <summary>
		/// Parses the text after the colon into Global.SubscriptionLicenseLimit. A bad value is
		/// only traced: the command stays as it was, and the limit keeps its previous value.
		/// Example: /subliclimit:25 sets 25, while /subliclimit:abc changes nothing.
		/// </summary>
		private void ParseSubscriptionLicenseLimitArgs(string arg)
		{
			SC_Trace.WriteIndent("Parsing install argument: {0}", arg);
			try
			{
				string argValue = arg.Substring(arg.IndexOf(":") + 1).Trim();
				Global.SubscriptionLicenseLimit = Int32.Parse(argValue);
			}
			catch (FormatException)
			{
				SC_Trace.WriteIndent("Could not parse the argument. The value should be of type integer.");
			}
			catch (Exception ex)
			{
				SC_Trace.WriteIndent("Could not parse the argument. Exception: {0}.", ex.Message);
			}
		}


		/// <summary>
		/// Switches to patch mode with a limited UI and the reinstall type, then stores the
		/// comma-separated component list. If the argument has no colon, IndexOf returns -1 and the
		/// whole argument becomes the list.
		/// </summary>
		private void parseLimitedUIArgs(string arg)
		{
			Global.LaunchedFromPatch = true;
			this._command = CommandSwitch.LimitedUI;
			Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.I_REINSTALL;
			Global.ProductConfig.UItype = SourceCode.Install.Common.UITYPE.LimitedUI;

			String componentList = arg.Substring(arg.IndexOf(":") + 1).Trim();

			_switches[AdditionalSwitch.Components] = componentList;

			if (_switches[AdditionalSwitch.Components] == string.Empty)
			{
				this._command = CommandSwitch.ShowError;
				Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.I_COMPLETE; // the error shows in the command console
				Global.sConsoleText = printCommandLineHelp("No components specified for the /lu command.");
			}
		}

		/// <summary>
		/// Deselects every component, then reselects a component only when its ComponentType equals
		/// a list entry, ignoring case, and it is already installed. Entries are split on commas
		/// without trimming, so 'a, b' yields ' b', which keeps its leading space. Uninstalled
		/// components named in the list stay unselected.
		/// </summary>
		private void customConfigure()
		{
			string[] coms = _switches[AdditionalSwitch.Components].Split(new string[] { "," }, StringSplitOptions.None);

			foreach (SC_Component component in Global.ProductConfig.Components)
			{
				// first unselect all the components
				component.ComponentSelected = false;

				foreach (string str in coms)
				{
					if (component.ComponentType.ToLower().Equals(str.ToLower()))
					{
						if (component.ComponentInstalled)
						{
							component.ComponentSelected = true;
							break;
						}
					}
				}
			}
		}
		
		private void parseMachineKeyArgs(string arg)
		{
			// Sets GenerateMachineKey and stores the key folder under Path. The Add below throws
			// if Path is already present, for example when /systemkey appears twice. Only a
			// trailing double quote is removed from the value.
			this._command = CommandSwitch.GenerateMachineKey;
			
			_switches.Add(AdditionalSwitch.Path, "");

			if (arg.IndexOf(":") > 0)
			{
				String path = arg.Substring(arg.IndexOf(":") + 1).Trim();
				if (path.EndsWith("\""))
				{
					path = path.Substring(0, path.Length - 1);
				}

                // For any licence type other than Named_User, the key is written under the server
                // bin folder: "C:\CALRELIO" becomes "C:\CALRELIO\Host Server\Bin".
                if (!Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.Named_User)))
				{
					path += "\\Host Server\\Bin";
				}
				_switches[AdditionalSwitch.Path] = path;
			}

			// Only empty when the argument had no colon, or when the value was empty under the
			// Named_User licence; for other licences the appended suffix makes the path non-empty.
			if (_switches[AdditionalSwitch.Path] == string.Empty)
			{
				this._command = CommandSwitch.ShowError;
				Global.sConsoleText = printCommandLineHelp("Invalid path specified for the /systemkey /path command.");
			}
		}
		
		/// <summary>
		/// Scans the full array, not just the /install argument, for /install, /logfile and
		/// /loglevel, whose defaults are empty, empty and 3. The install file must then be
		/// non-empty and must exist. When a later file check fails, its message replaces the
		/// log-level message.
		/// </summary>
		private void parseInstallArgs(String[] args)
		{
			this._command = CommandSwitch.Install;

			_switches.Add(AdditionalSwitch.File, "");
			_switches.Add(AdditionalSwitch.LogFile, "");
			_switches.Add(AdditionalSwitch.LogLevel, "3");

			String sArg;
			String value;
			foreach (String arg in args)
			{
				if (arg.IndexOf(":") > 0)
				{
					sArg = arg.Split(':')[0].Trim().ToLower();
					value = arg.Substring(arg.IndexOf(":") + 1).Trim();
					
					switch (sArg)
					{
						case "/install":
							_switches[AdditionalSwitch.File] = value;
							break;
						case "/logfile":
							_switches[AdditionalSwitch.LogFile] = value;
							break;
						case "/loglevel":
							_switches[AdditionalSwitch.LogLevel] = value;
							// The level is applied to the shared log level before the range check,
							// so an out-of-range value such as 7 is still assigned while the
							// command becomes ShowError.
							SourceCodeLog.iErrorLevel = Convert.ToInt32(value);

							if ((SourceCodeLog.iErrorLevel > 4) || (SourceCodeLog.iErrorLevel < 1))
							{
								this._command = CommandSwitch.ShowError;
								Global.sConsoleText = printCommandLineHelp("Invalid log level specified for the /install command.");
							}
							break;
						default:
							break;
					}
				}
			}

			if (_switches[AdditionalSwitch.File] == string.Empty)
			{
				this._command = CommandSwitch.ShowError;
				Global.sConsoleText = printCommandLineHelp("Invalid input file specified for the /install command.");
			}
			else if (!File.Exists(_switches[AdditionalSwitch.File]))
			{
				this._command = CommandSwitch.ShowError;
				Global.sConsoleText = printCommandLineHelp("Cannot find file " + _switches[AdditionalSwitch.File]);
			}
		}

		/// <summary>
		/// Mirrors parseInstallArgs, but sets Upgrade and reads the file from /upgrade; its error
		/// texts still name the /install command. Using /install and /upgrade in one run fails on
		/// the second Add of File.
		/// </summary>
		private void parseUpgradeArgs(String[] args)
		{
			this._command = CommandSwitch.Upgrade;

			_switches.Add(AdditionalSwitch.File, "");
			_switches.Add(AdditionalSwitch.LogFile, "");
			_switches.Add(AdditionalSwitch.LogLevel, "3");

			String sArg;
			String value;
			foreach (String arg in args)
			{
				if (arg.IndexOf(":") > 0)
				{
					sArg = arg.Split(':')[0].Trim().ToLower();
					value = arg.Substring(arg.IndexOf(":") + 1).Trim();

					switch (sArg)
					{
						case "/upgrade":
							_switches[AdditionalSwitch.File] = value;
							break;
						case "/logfile":
							_switches[AdditionalSwitch.LogFile] = value;
							break;
						case "/loglevel":
							_switches[AdditionalSwitch.LogLevel] = value;
							SourceCodeLog.iErrorLevel = Convert.ToInt32(value);

							if ((SourceCodeLog.iErrorLevel > 4) || (SourceCodeLog.iErrorLevel < 1))
							{
								this._command = CommandSwitch.ShowError;
								Global.sConsoleText = printCommandLineHelp("Invalid log level specified for the /install command.");
							}
							break;
						default:
							break;
					}
				}
			}

			if (_switches[AdditionalSwitch.File] == string.Empty)
			{
				this._command = CommandSwitch.ShowError;
				Global.sConsoleText = printCommandLineHelp("Invalid input file specified for the /install command.");
			}
			else if (!File.Exists(_switches[AdditionalSwitch.File]))
			{
				this._command = CommandSwitch.ShowError;
				Global.sConsoleText = printCommandLineHelp("Cannot find file " + _switches[AdditionalSwitch.File]);
			}
		}

		/// <summary>
		/// Rejected while patching or when the config directory is Patch. Otherwise selects
		/// GenerateSilentXML and records where the silent config file goes. A name without a
		/// backslash is placed in the current directory, so out.xml becomes the current directory
		/// plus out.xml. The target directory must exist, but the file need not.
		/// </summary>
		private void parseOutputArgs(string arg)
		{
			if (Global.Patching || Global.ProductConfig.ConfigDirectory == "Patch")
			{
				this._command = CommandSwitch.ShowError;
				Global.sConsoleText = printCommandLineHelp(Global.GetString("COMMANDLINE_PATCHING_INVALIDARGS"));
			}
			else
			{
				this._command = CommandSwitch.GenerateSilentXML;
				_switches.Add(AdditionalSwitch.File, "");

				String file = arg.Substring(arg.IndexOf(":") + 1).Trim();
				if (!file.Contains(@"\"))
				{
					file = System.IO.Path.Combine(Environment.CurrentDirectory, file);
				}
				_switches[AdditionalSwitch.File] = file;

				if (_switches[AdditionalSwitch.File] == string.Empty)
				{
					this._command = CommandSwitch.ShowError;
					Global.sConsoleText = printCommandLineHelp("Invalid file specified for the /output command.");
				}
				else
				{
					string _file = _switches[AdditionalSwitch.File];
					if (System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(_file))) 
					{
						Global.ProductConfig.SilentConfigFilePath = _file;
					}
					else
					{
						this._command = CommandSwitch.ShowError;
						Global.sConsoleText = printCommandLineHelp("Cannot find directory " + Path.GetDirectoryName(_file));
					}
				}
			}
		}

		private void parseRemoveArgs()
		{
			this._command = CommandSwitch.Remove;
		}

		/// <summary>
		/// Stores the config file through the indexer, so unlike the Add calls a repeated /config
		/// cannot throw and simply replaces the value; the file must exist.
		/// </summary>
		private void parseConfigureArgs(string arg)
		{
			this._command = CommandSwitch.Configure;
			
			String file = arg.Substring(arg.IndexOf(":") + 1).Trim();
			if (!file.Contains(@"\"))
			{
				file = System.IO.Path.Combine(Environment.CurrentDirectory, file);
			}
			_switches[AdditionalSwitch.File] = file;

			if (_switches[AdditionalSwitch.File] == string.Empty)
			{
				this._command = CommandSwitch.ShowError;
				Global.sConsoleText = printCommandLineHelp("Invalid file specified for the /config command.");
			}
			else if (!File.Exists(_switches[AdditionalSwitch.File]))
			{
				this._command = CommandSwitch.ShowError;
				Global.sConsoleText = printCommandLineHelp("Cannot find file " + _switches[AdditionalSwitch.File]);
			}
		}
		/// <summary>
		/// Sets the I_CONFIGURE install type and stores the list for customConfigure. An empty list
		/// reverts to the complete type and ShowError, as parseLimitedUIArgs does.
		/// </summary>
		private void parseComponentConfigureArgs(string arg)
		{
			this._command = CommandSwitch.ComponentConfigure;
			Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.I_CONFIGURE;

			String componentList = arg.Substring(arg.IndexOf(":") + 1).Trim();

			_switches[AdditionalSwitch.Components] = componentList;

			if (_switches[AdditionalSwitch.Components] == string.Empty)
			{
				this._command = CommandSwitch.ShowError;
				Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.I_COMPLETE; // the error shows in the command console
				Global.sConsoleText = printCommandLineHelp("No components specified for the /configcomps command.");
			}
		}

		/// <summary>
		/// Each print method below begins with COMMANDLINE_FIRST, formatted with the VERSION
		/// string, and a blank line. It then appends its own resource text, which is a format
		/// pattern that takes the file path as {0} where one is passed.
		/// </summary>
		public string printCommandLineMachineKey(String machineKey)
		{
			String sMsg = string.Empty;
            String sVersion = Global.GetString("VERSION");
			sMsg += string.Format(Global.GetString("COMMANDLINE_FIRST"), sVersion) + Environment.NewLine + Environment.NewLine;
			sMsg += Global.GetString("LIC_MACHINEKEY") + " " + machineKey + Environment.NewLine;
			return sMsg;
		}

		public string printCommandLineConfigure(String filepath)
		{
			String sMsg = string.Empty;
			String sVersion = Global.GetString("VERSION");
			sMsg += string.Format(Global.GetString("COMMANDLINE_FIRST"), sVersion) + Environment.NewLine + Environment.NewLine;
			sMsg += string.Format(Global.GetString("COMMANDLINE_CONFIGURESTART"), filepath) + Environment.NewLine + Environment.NewLine;
			return sMsg;
		}

		public string printCommandLineConfigureError(String filepath)
		{
			String sMsg = string.Empty;
			String sVersion = Global.GetString("VERSION");
			sMsg += string.Format(Global.GetString("COMMANDLINE_FIRST"), sVersion) + Environment.NewLine + Environment.NewLine;
			sMsg += string.Format(Global.GetString("COMMANDLINE_CONFIGURESTARTERROR"), filepath) + Environment.NewLine + Environment.NewLine;
			return sMsg;
		}
		
		public string printCommandLineInstall(String filepath)
		{
			String sMsg = string.Empty;
			String sVersion = Global.GetString("VERSION");
			sMsg += string.Format(Global.GetString("COMMANDLINE_FIRST"), sVersion) + Environment.NewLine + Environment.NewLine;
			sMsg += string.Format(Global.GetString("COMMANDLINE_INSTALLSTART"), filepath) + Environment.NewLine + Environment.NewLine;
			return sMsg;
		}

		public string printCommandLineUpgrade(String filepath)
		{
			String sMsg = string.Empty;
			String sVersion = Global.GetString("VERSION");
			sMsg += string.Format(Global.GetString("COMMANDLINE_FIRST"), sVersion) + Environment.NewLine + Environment.NewLine;
			sMsg += string.Format(Global.GetString("COMMANDLINE_UPGRADESTART"), filepath) + Environment.NewLine + Environment.NewLine;
			return sMsg;
		}
		
		public string printCommandLineInstallDiskSpaceError(String filepath, DiskSpace space)
		{
			String sMsg = string.Empty;
			String sVersion = Global.GetString("VERSION");
            // CONFIG_NO_SPACE receives the needed amount and AvailableSpace minus SpaceNeeded. For
            // SpaceNeeded 500 and AvailableSpace 300 the arguments are 500 and -200, and the
            // resulting text is passed as {1} after the file path.
            String sNeeded = string.Format(Global.Language.GetVariable("CONFIG_NO_SPACE"), Convert.ToInt32(space.SpaceNeeded).ToString(), Convert.ToInt32(space.AvailableSpace - space.SpaceNeeded).ToString());
            sMsg += string.Format(Global.GetString("COMMANDLINE_FIRST"), sVersion) + Environment.NewLine + Environment.NewLine;
            sMsg += string.Format(Global.GetString("COMMANDLINE_DISKSPACEERROR"), filepath, sNeeded) + Environment.NewLine;
			return sMsg;
		}

		public string printCommandLineInstallError(String filepath)
		{
			String sMsg = string.Empty;
			String sVersion = Global.GetString("VERSION");
			sMsg += string.Format(Global.GetString("COMMANDLINE_FIRST"), sVersion) + Environment.NewLine + Environment.NewLine;
			sMsg += string.Format(Global.GetString("COMMANDLINE_INSTALLSTARTERROR"), filepath) + Environment.NewLine + Environment.NewLine;
			return sMsg;
		}

		public string printCommandLineRemove()
		{
			String sMsg = string.Empty;
			String sVersion = Global.GetString("VERSION");
			sMsg += string.Format(Global.GetString("COMMANDLINE_FIRST"), sVersion) + Environment.NewLine + Environment.NewLine;
			sMsg += Global.GetString("COMMANDLINE_REMOVESTART") + Environment.NewLine + Environment.NewLine;
			return sMsg;
		}

		public string printCommandLineRemoveError()
		{
			String sMsg = string.Empty;
			String sVersion = Global.GetString("VERSION");
			sMsg += string.Format(Global.GetString("COMMANDLINE_FIRST"), sVersion) + Environment.NewLine + Environment.NewLine;
			sMsg += Global.GetString("COMMANDLINE_REMOVESTARTERROR") + Environment.NewLine + Environment.NewLine;
			return sMsg;
		}

		public string printCommandLineUpgradeError(String filepath)
		{
			String sMsg = string.Empty;
			String sVersion = Global.GetString("VERSION");
			sMsg += string.Format(Global.GetString("COMMANDLINE_FIRST"), sVersion) + Environment.NewLine + Environment.NewLine;
			sMsg += string.Format(Global.GetString("COMMANDLINE_UPGRADESTARTERROR"), filepath) + Environment.NewLine + Environment.NewLine;
			return sMsg;
		}

		public string printCommandLineUpgradeOldVersionError(String filepath)
		{
			String sMsg = string.Empty;
			String sVersion = Global.GetString("VERSION");
            sMsg += string.Format(Global.GetString("COMMANDLINE_FIRST"), sVersion) + Environment.NewLine + Environment.NewLine;
            // {1} receives the VERSION_CONFLICT_MSG language variable alongside the file path.
            sMsg += string.Format(Global.GetString("COMMANDLINE_UPGRADESTARTERROR_OLDVERSION"), filepath, Global.Language.GetVariable("VERSION_CONFLICT_MSG")) + Environment.NewLine + Environment.NewLine;
			return sMsg;
		}

		public string printCommandLineNotInstalledError(String filepath)
		{
			String sMsg = string.Empty;
			String sVersion = Global.GetString("VERSION");
			sMsg += string.Format(Global.GetString("COMMANDLINE_FIRST"), sVersion) + Environment.NewLine + Environment.NewLine;
			sMsg += string.Format(Global.GetString("COMMANDLINE_UPGRADESTARTERROR_NOTINSTALLED"), filepath) + Environment.NewLine + Environment.NewLine;
			return sMsg;
		}

		/// <summary>
		/// Appends the usage, options, parameters and examples resources after the header, each
		/// followed by a blank line.
		/// </summary>
		public string printCommandLineHelp()
		{
			String sMsg = string.Empty;
			String sVersion = Global.GetString("VERSION");
			sMsg += string.Format(Global.GetString("COMMANDLINE_FIRST"), sVersion) + Environment.NewLine + Environment.NewLine;
			sMsg += Global.GetString("COMMANDLINE_HELP_USAGE") + Environment.NewLine + Environment.NewLine;
			sMsg += Global.GetString("COMMANDLINE_HELP_OPTIONS") + Environment.NewLine + Environment.NewLine;
			sMsg += Global.GetString("COMMANDLINE_HELP_PARAMETERS") + Environment.NewLine + Environment.NewLine;
			sMsg += Global.GetString("COMMANDLINE_HELP_EXAMPLES") + Environment.NewLine + Environment.NewLine;

			return sMsg;
		}

		/// <summary>
		/// A message that is empty or only whitespace adds nothing; otherwise it goes above the
		/// help text with a blank line between them. A null message throws on Trim.
		/// </summary>
		public string printCommandLineHelp(String message)
		{
			String sMsg = string.Empty;

			if (message.Trim().Length > 0)
			{
				sMsg = message + Environment.NewLine + Environment.NewLine;
			}

			sMsg += printCommandLineHelp();

			return sMsg;
		}
	}

	#endregion
}
