/*
 * Changes XML configuration files in place from ConfigUpdateEntry lists. UpdateConfig loads the
 * file with its whitespace kept and resolves each entry's variables, path and condition. It
 * selects the nodes, adds, creates or removes them, then edits their text, inner XML and
 * attributes, and saves once at the end. The path helpers turn the backslash paths of the
 * configuration files into XPath and put element steps in the document's default namespace when
 * there is one. They also build missing elements from [@a='b'] predicates. ReplaceVariables uses
 * the dictionary given at construction, then the Var nodes of the machine blob, then environment
 * variables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// Applies ConfigUpdateEntry changes to XML configuration files. The [VARIABLE] tokens of file
    /// names, paths, values and conditions are replaced from the variables the instance was made
    /// with, then %ENVIRONMENT% references are expanded (as Config.ReplaceVars does).
    /// </summary>
    public class ConfigFunctions
    {
        private static readonly Regex PredicatePattern = new Regex(@"@(?<name>[\w\.\-:]+)\s*=\s*(?:'(?<value>[^']*)'|""(?<value>[^""]*)"")", RegexOptions.Compiled);

        /// <summary>
        /// Token-to-text pairs used as literal substrings by ReplaceVariables. This includes the
        /// machine XML blob under SC_Product.MachineVariable.
        /// </summary>
        private readonly Dictionary<string, string> _variables;

        public ConfigFunctions(Dictionary<string, string> variables)
        {
            // A null dictionary becomes an empty one, so ReplaceVariables can enumerate it and
            // call TryGetValue without null checks.
            _variables = variables ?? new Dictionary<string, string>();
        }

        #region UpdateConfig

        public bool UpdateConfig(string fileName, string xpath, string attribute, string attributeValue, string newAttribute, string nodeValue, string[] actions)
        {
            // Same as the overload below with create false: an entry whose node is missing fails
            // rather than being built.
            return UpdateConfig(fileName, xpath, attribute, attributeValue, newAttribute, nodeValue, actions, false);
        }

        /// <summary>
        /// Makes one change to one file; create makes the node when it is missing.
        /// </summary>
        public bool UpdateConfig(string fileName, string xpath, string attribute, string attributeValue, string newAttribute, string nodeValue, string[] actions, bool create)
        {
            // The single change is wrapped as a one-entry settings object, so every overload goes
            // through the same load, apply and save path.
            ConfigUpdateSettings settings = new ConfigUpdateSettings(fileName);
            settings.ConfigEntries.Add(new ConfigUpdateEntry(xpath, attribute, attributeValue, newAttribute, nodeValue, actions, create));
            return UpdateConfig(settings);
        }

        /// <summary>
        /// Applies the entries to the file in their order and saves it once, when anything
        /// changed. A file that is missing or not XML throws; an entry whose node is not there is
        /// traced and skipped, and makes the result false.
        /// </summary>
        public bool UpdateConfig(ConfigUpdateSettings settings)
        {
            // Only the file name's variables are resolved here. Each entry's path, values and
            // condition are resolved later in ApplyEntry and ConditionHolds.
            string fileName = ReplaceVariables(settings.FileName);
            SC_Trace.WriteIndent("Start update config: {0}", fileName);

            XmlDocument document = new XmlDocument();
            // Keeping whitespace means a save changes only the edited nodes and leaves the file's
            // own indentation and line breaks alone.
            document.PreserveWhitespace = true;
            document.Load(fileName);

            bool result = true;
            bool changed = false;
            foreach (ConfigUpdateEntry entry in settings.ConfigEntries)
            {
                bool entryChanged;
                // A failed entry does not stop the loop. Later entries are still applied, and
                // everything that did change is still saved, with false returned at the end.
                if (!ApplyEntry(document, entry, out entryChanged))
                {
                    result = false;
                }
                changed |= entryChanged;
            }

            // A file no entry touched is not written, so its timestamp and read-only flag stay as
            // they were.
            if (changed)
            {
                // Installed configuration files are often read-only; the flag is taken off so
                // the change can be written.
                FileAttributes attributes = File.GetAttributes(fileName);
                if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    File.SetAttributes(fileName, attributes & ~FileAttributes.ReadOnly);
                }
                document.Save(fileName);
            }
            SC_Trace.WriteUnindent("End update config: {0}, changed: {1}, all applied: {2}", fileName, changed, result);
            return result;
        }

        #endregion

        #region Entries

        private bool ApplyEntry(XmlDocument document, ConfigUpdateEntry entry, out bool changed)
        {
            changed = false;
            // A condition that does not hold counts as success. The entry is simply not meant for
            // this run, so it neither fails the file nor changes it.
            if (!ConditionHolds(entry.Condition))
            {
                SC_Trace.Write("Condition '{0}' does not hold, skipped {1}", entry.Condition, entry.XPath);
                return true;
            }

            string path = ToXPath(ReplaceVariables(entry.XPath));
            // Explicit actions win. An entry that names none gets them from DefaultActions, and if
            // even that gives None, the nodes are still looked up (and a missing one fails) but
            // nothing is changed.
            ConfigUpdateEntry.NodeActions actions = entry.Actions != ConfigUpdateEntry.NodeActions.None ? entry.Actions : DefaultActions(entry);
            XmlElement root = document.DocumentElement;
            List<XmlNode> nodes = Select(root, path);

            // RemoveNode returns at once, so any other action flags on the same entry are ignored.
            if ((actions & ConfigUpdateEntry.NodeActions.RemoveNode) != 0)
            {
                // A node that is already gone is what the removal wanted. The document element
                // itself is never removed: that would leave no configuration file at all.
                foreach (XmlNode node in nodes)
                {
                    if (node != root && node.ParentNode != null)
                    {
                        node.ParentNode.RemoveChild(node);
                        changed = true;
                    }
                }
                SC_Trace.Write("Removed {0} node(s): {1}", nodes.Count, path);
                return true;
            }

            if ((actions & ConfigUpdateEntry.NodeActions.AddNode) != 0)
            {
                // With IgnoreIfExists and a match, the existing nodes stay selected, so the value
                // and attribute actions below act on them instead of on a new node.
                if (nodes.Count > 0 && entry.IgnoreIfExists)
                {
                    SC_Trace.Write("Node exists, not added: {0}", path);
                }
                else
                {
                    // The last step is always added even if a sibling like it exists. Missing
                    // parents are built only when the entry's Create flag is set; otherwise a
                    // missing parent gives null.
                    XmlNode added = CreatePath(root, path, true, entry.Create);
                    if (added == null)
                    {
                        SC_Trace.WriteWarning("Parent of {0} not found, node not added", path);
                        return false;
                    }
                    // The new node replaces the selection, so attribute and value actions of the
                    // same entry affect only the node just added.
                    nodes = new List<XmlNode> { added };
                    changed = true;
                }
            }

            if (nodes.Count == 0 && entry.Create)
            {
                // Here the last step is looked up first and created only when absent, while
                // missing parents are always built.
                XmlNode created = CreatePath(root, path, false, true);
                if (created != null)
                {
                    nodes.Add(created);
                    changed = true;
                }
            }

            if (nodes.Count == 0)
            {
                SC_Trace.WriteWarning("Node not found: {0}", path);
                return false;
            }

            // Values are resolved once per entry and the same text is applied to every selected
            // node.
            string attributeValue = ReplaceVariables(entry.AttributeValue);
            string nodeValue = ReplaceVariables(entry.NodeValue);
            foreach (XmlNode node in nodes)
            {
                changed |= ApplyToNode(node, entry, actions, attributeValue, nodeValue);
            }
            return true;
        }

        /// <summary>
        /// An entry of Product.Config that names no actions says what to change by what it gives:
        /// an attribute and a new name renames it, an attribute is set to its value, a node value
        /// is set as the node's text.
        /// </summary>
        private static ConfigUpdateEntry.NodeActions DefaultActions(ConfigUpdateEntry entry)
        {
            if (!String.IsNullOrEmpty(entry.Attribute))
            {
                return String.IsNullOrEmpty(entry.NewAttribute) ? ConfigUpdateEntry.NodeActions.SetAttribute : ConfigUpdateEntry.NodeActions.RenameAttribute;
            }
            if (!String.IsNullOrEmpty(entry.NodeValue))
            {
                return ConfigUpdateEntry.NodeActions.SetNodeValue;
            }
            return ConfigUpdateEntry.NodeActions.None;
        }

        private static bool ApplyToNode(XmlNode node, ConfigUpdateEntry entry, ConfigUpdateEntry.NodeActions actions, string attributeValue, string nodeValue)
        {
            bool changed = false;
            XmlElement element = node as XmlElement;

            // Children are cleared before the value and XML actions below, so an entry combining
            // RemoveChildren with AppendXml yields exactly the appended content.
            if ((actions & ConfigUpdateEntry.NodeActions.RemoveChildren) != 0)
            {
                while (node.HasChildNodes)
                {
                    node.RemoveChild(node.FirstChild);
                    changed = true;
                }
            }
            // Each action compares before writing, so a rerun with the same values reports no
            // change and leaves the file unsaved.
            if ((actions & ConfigUpdateEntry.NodeActions.SetNodeValue) != 0 && node.InnerText != nodeValue)
            {
                node.InnerText = nodeValue;
                changed = true;
            }
            if ((actions & ConfigUpdateEntry.NodeActions.ReplaceInnerXml) != 0 && node.InnerXml != nodeValue)
            {
                node.InnerXml = nodeValue;
                changed = true;
            }
            if ((actions & ConfigUpdateEntry.NodeActions.AppendXml) != 0 && !String.IsNullOrEmpty(nodeValue))
            {
                XmlDocumentFragment fragment = node.OwnerDocument.CreateDocumentFragment();
                // Setting InnerXml parses nodeValue as markup in the node's document; text that is
                // not well-formed XML throws out of UpdateConfig.
                fragment.InnerXml = nodeValue;
                // With IgnoreIfExists the fragment is skipped only when every element in it
                // already exists as a child with identical OuterXml.
                if (!(entry.IgnoreIfExists && ContainsChildren(node, fragment)))
                {
                    node.AppendChild(fragment);
                    changed = true;
                }
            }

            // Attribute actions need an element and an attribute name; for text or other nodes, or
            // entries without Attribute, only the changes above apply.
            if (element == null || String.IsNullOrEmpty(entry.Attribute))
            {
                return changed;
            }
            if ((actions & ConfigUpdateEntry.NodeActions.AddAttribute) != 0 && !element.HasAttribute(entry.Attribute))
            {
                element.SetAttribute(entry.Attribute, attributeValue);
                changed = true;
            }
            // SetAttribute writes when the attribute is missing or differs. AddAttribute above
            // only writes when it is missing and never overwrites an existing value.
            if ((actions & ConfigUpdateEntry.NodeActions.SetAttribute) != 0 && (!element.HasAttribute(entry.Attribute) || element.GetAttribute(entry.Attribute) != attributeValue))
            {
                element.SetAttribute(entry.Attribute, attributeValue);
                changed = true;
            }
            // Rename keeps the current value under the new name, and does nothing when the old
            // attribute is absent or no new name is given.
            if ((actions & ConfigUpdateEntry.NodeActions.RenameAttribute) != 0 && element.HasAttribute(entry.Attribute) && !String.IsNullOrEmpty(entry.NewAttribute))
            {
                string value = element.GetAttribute(entry.Attribute);
                element.RemoveAttribute(entry.Attribute);
                element.SetAttribute(entry.NewAttribute, value);
                changed = true;
            }
            // When RemoveAttribute is combined with RenameAttribute, the old name is already gone
            // after the rename, so this finds nothing to remove.
            if ((actions & ConfigUpdateEntry.NodeActions.RemoveAttribute) != 0 && element.HasAttribute(entry.Attribute))
            {
                element.RemoveAttribute(entry.Attribute);
                changed = true;
            }
            return changed;
        }

        private static bool ContainsChildren(XmlNode node, XmlDocumentFragment fragment)
        {
            // Only element children of the fragment are checked, and an exact OuterXml match is
            // required. A fragment with no elements counts as contained.
            foreach (XmlNode newChild in fragment.ChildNodes)
            {
                if (newChild.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                bool found = false;
                foreach (XmlNode child in node.ChildNodes)
                {
                    // The comparison is literal markup: a different attribute order, quoting or
                    // inner whitespace counts as a different child.
                    if (child.NodeType == XmlNodeType.Element && child.OuterXml == newChild.OuterXml)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region Paths

        /// <summary>
        /// The configuration files write paths with backslashes between the steps; inside quotes
        /// a backslash is part of a value and stays.
        /// </summary>
        public static string ToXPath(string path)
        {
            // Null and empty both become empty, which Select treats as the document element.
            if (String.IsNullOrEmpty(path))
            {
                return String.Empty;
            }
            StringBuilder result = new StringBuilder(path.Length);
            char quote = '\0';
            foreach (char c in path)
            {
                // Example: configuration\appSettings\add[@key='a\b'] becomes
                // configuration/appSettings/add[@key='a\b'], with the backslash in the quoted
                // value kept.
                if (quote != '\0')
                {
                    if (c == quote)
                    {
                        quote = '\0';
                    }
                    result.Append(c);
                }
                else if (c == '\'' || c == '"')
                {
                    quote = c;
                    result.Append(c);
                }
                else
                {
                    result.Append(c == '\\' ? '/' : c);
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Paths are taken from the document element; an absolute path ("/configuration/...") from
        /// the document. An empty path is the document element.
        /// </summary>
        private static List<XmlNode> Select(XmlElement root, string path)
        {
            List<XmlNode> nodes = new List<XmlNode>();
            if (root == null)
            {
                return nodes;
            }
            // An entry with no path therefore acts on the document element itself.
            if (String.IsNullOrEmpty(path))
            {
                nodes.Add(root);
                return nodes;
            }
            XmlNamespaceManager namespaces;
            foreach (XmlNode node in root.SelectNodes(Qualify(root, path, out namespaces), namespaces))
            {
                nodes.Add(node);
            }
            return nodes;
        }

        /// <summary>
        /// Creates the elements of the path that are missing, each with the attributes its
        /// [@a='b'] predicates ask for. With alwaysAddLast the last step is added even when one
        /// like it exists. Without createParents a missing parent gives null.
        /// </summary>
        private static XmlNode CreatePath(XmlElement root, string path, bool alwaysAddLast, bool createParents)
        {
            XmlNode current = root;
            string relative = path;
            if (relative.StartsWith("/"))
            {
                // For an absolute path the first step must name the document element; it is
                // dropped and the rest is walked from the root. For example,
                // /configuration/appSettings on a configuration root walks appSettings.
                List<string> absolute = SplitSteps(relative.TrimStart('/'));
                if (absolute.Count == 0 || StepName(absolute[0]) != root.Name)
                {
                    // An absolute path naming another root element cannot be built under this
                    // document, so null is returned and the caller reports the parent as not
                    // found.
                    return null;
                }
                absolute.RemoveAt(0);
                relative = String.Join("/", absolute.ToArray());
            }

            List<string> steps = SplitSteps(relative);
            for (int i = 0; i < steps.Count; i++)
            {
                bool last = i == steps.Count - 1;
                XmlNamespaceManager namespaces;
                // Each step is qualified and looked up relative to the node reached so far. With
                // alwaysAddLast the last step skips the lookup and is always created.
                XmlNode next = (last && alwaysAddLast) ? null : current.SelectSingleNode(Qualify(root, steps[i], out namespaces), namespaces);
                if (next == null)
                {
                    if (!last && !createParents)
                    {
                        return null;
                    }
                    next = CreateStep(current, steps[i]);
                }
                current = next;
            }
            return current;
        }

        /// <summary>
        /// Files whose document element has a default namespace (the web.config files of
        /// ASP.NET 2.0 declared one) hold their elements in it, where a path without prefixes
        /// finds nothing; the element steps of the path are put in that namespace.
        /// </summary>
        private static string Qualify(XmlElement root, string path, out XmlNamespaceManager namespaces)
        {
            namespaces = new XmlNamespaceManager(root.OwnerDocument.NameTable);
            // Paths are left as they are when the root has no namespace, uses a prefix, or the
            // path contains "//". The manager is still returned, with no prefixes, so callers can
            // pass it either way.
            if (String.IsNullOrEmpty(root.NamespaceURI) || !String.IsNullOrEmpty(root.Prefix) || path.Contains("//"))
            {
                return path;
            }
            namespaces.AddNamespace("cfg", root.NamespaceURI);
            string prefix = path.StartsWith("/") ? "/" : String.Empty;
            List<string> steps = SplitSteps(path.TrimStart('/'));
            for (int i = 0; i < steps.Count; i++)
            {
                string name = StepName(steps[i]);
                // Only plain element names are prefixed. Steps starting with @, ., * or a digit,
                // names already prefixed, and function steps such as text() stay unchanged.
                // Example: /configuration/appSettings/add[@key='x'] becomes
                // /cfg:configuration/cfg:appSettings/cfg:add[@key='x'].
                if (name.Length > 0 && Char.IsLetter(name[0]) && name.IndexOf(':') < 0 && name.IndexOf('(') < 0)
                {
                    steps[i] = "cfg:" + steps[i];
                }
            }
            return prefix + String.Join("/", steps.ToArray());
        }

        private static XmlNode CreateStep(XmlNode parent, string step)
        {
            // The new element takes the parent's namespace URI, so an element added in a
            // default-namespace file is found by the qualified paths later.
            XmlElement element = parent.OwnerDocument.CreateElement(StepName(step), parent.NamespaceURI);
            int bracket = step.IndexOf('[');
            if (bracket >= 0)
            {
                // Example: add[@key='Timeout'][@value="30"] creates <add key="Timeout"
                // value="30"/>. Predicates that are not @name=value comparisons, such as [2], add
                // no attribute.
                foreach (Match match in PredicatePattern.Matches(step.Substring(bracket)))
                {
                    element.SetAttribute(match.Groups["name"].Value, match.Groups["value"].Value);
                }
            }
            parent.AppendChild(element);
            return element;
        }

        private static string StepName(string step)
        {
            int bracket = step.IndexOf('[');
            // The name is everything before the first '[', trimmed. A step without a predicate is
            // used whole.
            return (bracket >= 0 ? step.Substring(0, bracket) : step).Trim();
        }

        private static List<string> SplitSteps(string path)
        {
            List<string> steps = new List<string>();
            StringBuilder step = new StringBuilder();
            int depth = 0;
            char quote = '\0';
            // Slashes split steps only outside brackets and quotes, so a / inside [@path='a/b']
            // stays in its step. Repeated slashes give no empty steps.
            foreach (char c in path)
            {
                if (quote != '\0')
                {
                    if (c == quote)
                    {
                        quote = '\0';
                    }
                }
                else if (c == '\'' || c == '"')
                {
                    quote = c;
                }
                else if (c == '[')
                {
                    depth++;
                }
                else if (c == ']')
                {
                    depth--;
                }
                else if (c == '/' && depth == 0)
                {
                    if (step.Length > 0)
                    {
                        steps.Add(step.ToString());
                    }
                    step.Length = 0;
                    continue;
                }
                step.Append(c);
            }
            if (step.Length > 0)
            {
                steps.Add(step.ToString());
            }
            return steps;
        }

        #endregion

        #region Variables

        public string ReplaceVariables(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                // A null value becomes empty, so callers always get a string back.
                return value ?? String.Empty;
            }
            foreach (KeyValuePair<string, string> pair in _variables)
            {
                if (!String.IsNullOrEmpty(pair.Key) && pair.Value != null)
                {
                    // Keys are replaced as literal substrings in dictionary order. A key written
                    // with brackets therefore replaces exactly that bracketed token, and an empty
                    // key or null value is skipped.
                    value = value.Replace(pair.Key, pair.Value);
                }
            }
            // The folders of this machine ([INSTALLDIR] and the others of the product file's
            // xmlVariables) are not variables of their own: they are Var nodes of the machine's
            // XML blob, as Config.SetVariable stores them.
            string machine;
            // The machine blob is parsed only when a '[' is still left after the plain
            // replacements, so text with no unresolved tokens never needs it.
            if (value.IndexOf('[') >= 0 && _variables.TryGetValue(SC_Product.MachineVariable, out machine) && !String.IsNullOrEmpty(machine))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.LoadXml(machine);
                    foreach (XmlElement var in doc.SelectNodes("//Var"))
                    {
                        string name = var.GetAttribute("Name");
                        if (name.Length > 0)
                        {
                            // Each Var's Name is replaced literally by its Value. A Var without a
                            // Name is skipped, and a missing Value attribute gives an empty
                            // string, removing the token.
                            value = value.Replace(name, var.GetAttribute("Value"));
                        }
                    }
                }
                catch (XmlException ex)
                {
                    // A blob that is not XML leaves its tokens unreplaced, and the value still
                    // goes on to environment expansion.
                    SC_Trace.WriteWarning("The variables of this machine could not be read: {0}", ex.Message);
                }
            }
            // Expansion comes last, so %NAME% references inside variable values are expanded too.
            // Unknown %NAME% references stay as written.
            return Environment.ExpandEnvironmentVariables(value);
        }

        private bool ConditionHolds(string condition)
        {
            if (String.IsNullOrEmpty(condition))
            {
                return true;
            }
            string resolved = ReplaceVariables(condition);
            // "!=" is looked for before "=" because it contains one. Testing "=" first would split
            // a!=b into "a!" and "b".
            int notEqual = resolved.IndexOf("!=", StringComparison.Ordinal);
            if (notEqual >= 0)
            {
                return !String.Equals(resolved.Substring(0, notEqual).Trim(), resolved.Substring(notEqual + 2).Trim(), StringComparison.OrdinalIgnoreCase);
            }
            int equal = resolved.IndexOf('=');
            if (equal >= 0)
            {
                // Both sides are trimmed and compared case-insensitively. Example: [IS64]=True
                // with IS64 set to true resolves to true=True and holds.
                return String.Equals(resolved.Substring(0, equal).Trim(), resolved.Substring(equal + 1).Trim(), StringComparison.OrdinalIgnoreCase);
            }
            bool value;
            // A condition with no comparison holds only when it parses as true; any other text,
            // including an unresolved token, does not hold.
            return Boolean.TryParse(resolved.Trim(), out value) && value;
        }

        #endregion
    }
}
