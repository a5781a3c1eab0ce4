using System;
using System.Collections.Generic;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// One change to an XML configuration file: the node it works on (XPath, steps separated by
    /// backslashes and taken from the document element, e.g. "appSettings\add[@key='x']") and
    /// what is done there (Actions). ConfigFunctions applies it.
    /// </summary>
    public class ConfigUpdateEntry
    {
        /// <summary>
        /// What an entry does to its node. The configuration files give them as numbers
        /// (actions="512"); several may be combined.
        /// </summary>
        [Flags]
        public enum NodeActions
        {
            None = 0,
            /// <summary>Sets the node's text to NodeValue.</summary>
            SetNodeValue = 1,
            /// <summary>Adds Attribute with AttributeValue, only when the node does not have it yet.</summary>
            AddAttribute = 2,
            /// <summary>Removes Attribute from the node.</summary>
            RemoveAttribute = 4,
            /// <summary>Removes the node.</summary>
            RemoveNode = 8,
            /// <summary>Adds the node described by the XPath (its [@a='b'] predicates become attributes).</summary>
            AddNode = 16,
            /// <summary>Renames Attribute to NewAttribute, keeping its value.</summary>
            RenameAttribute = 32,
            /// <summary>Replaces the node's content with the XML in NodeValue.</summary>
            ReplaceInnerXml = 64,
            /// <summary>Appends the XML in NodeValue as the node's last children.</summary>
            AppendXml = 128,
            /// <summary>Removes every child of the node.</summary>
            RemoveChildren = 256,
            /// <summary>Sets Attribute to AttributeValue, adding the attribute when missing.</summary>
            SetAttribute = 512
        }

        public ConfigUpdateEntry()
        {
            XPath = String.Empty;
            Attribute = String.Empty;
            AttributeValue = String.Empty;
            NewAttribute = String.Empty;
            NodeValue = String.Empty;
            Condition = String.Empty;
        }

        /// <summary>
        /// An entry that only acts on the node itself, such as a removal (actions { "8" }).
        /// </summary>
        public ConfigUpdateEntry(string xpath, string[] actions)
            : this(xpath, String.Empty, String.Empty, String.Empty, String.Empty, actions, false)
        {
        }

        public ConfigUpdateEntry(string xpath, string attribute, string attributeValue, string newAttribute, string nodeValue, string[] actions, bool create)
            : this()
        {
            XPath = xpath ?? String.Empty;
            Attribute = attribute ?? String.Empty;
            AttributeValue = attributeValue ?? String.Empty;
            NewAttribute = newAttribute ?? String.Empty;
            NodeValue = nodeValue ?? String.Empty;
            Create = create;
            if (actions != null)
            {
                foreach (string action in actions)
                {
                    Actions |= ParseActions(action);
                }
            }
        }

        #region Properties

        public string XPath { get; set; }

        public string Attribute { get; set; }

        public string AttributeValue { get; set; }

        public string NewAttribute { get; set; }

        public string NodeValue { get; set; }

        public NodeActions Actions { get; set; }

        /// <summary>
        /// Creates the node (and the path to it) when it is missing, so that a value can be set on
        /// it.
        /// </summary>
        public bool Create { get; set; }

        /// <summary>
        /// With AddNode or AppendXml: leaves the file alone when the node (or an equal child)
        /// already exists, instead of adding a second one.
        /// </summary>
        public bool IgnoreIfExists { get; set; }

        /// <summary>
        /// Applied only when this holds, after variables are replaced: "a=b" (equal, case
        /// ignored), "a!=b" (not equal), or a single value that is "true". Empty always holds.
        /// </summary>
        public string Condition { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the actions from their text in a configuration file: numbers or names, separated
        /// by commas, bars or spaces, combined.
        /// </summary>
        public void SetNodeActions(string actions)
        {
            Actions = ParseActions(actions);
        }

        public static NodeActions ParseActions(string actions)
        {
            NodeActions result = NodeActions.None;
            if (String.IsNullOrEmpty(actions))
            {
                return result;
            }
            foreach (string part in actions.Split(new[] { ',', '|', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int number;
                if (Int32.TryParse(part, out number))
                {
                    result |= (NodeActions)number;
                }
                else
                {
                    // Throws for a name that is no action, so a typing error in a configuration
                    // file does not pass silently as "do nothing".
                    result |= (NodeActions)Enum.Parse(typeof(NodeActions), part, true);
                }
            }
            return result;
        }

        public override string ToString()
        {
            return String.Format("{0} [{1}]", XPath, Actions);
        }

        #endregion
    }
}
