using System;
using System.Xml;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// Xml helpers for the config files the setup edits.
    /// </summary>
    public static class XmlGeneral
    {
        /// <summary>
        /// A namespace manager in which <paramref name="prefix"/> stands for the namespace of the
        /// document element. Some web.config files carry a default namespace and others none; with
        /// this manager one XPath ("//ns:system.webServer") finds the nodes in both.
        /// </summary>
        public static XmlNamespaceManager GetNameSpaceManager(XmlDocument doc, string prefix)
        {
            if (doc == null)
            {
                throw new ArgumentNullException("doc");
            }

            XmlNamespaceManager manager = new XmlNamespaceManager(doc.NameTable);
            string namespaceUri = doc.DocumentElement == null ? string.Empty : doc.DocumentElement.NamespaceURI;
            manager.AddNamespace(prefix, namespaceUri ?? string.Empty);
            return manager;
        }
    }
}
