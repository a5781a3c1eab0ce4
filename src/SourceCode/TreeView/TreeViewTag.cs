/*
 * Holds the per-node flags and text for a setup tree view, such as its icon, whether it is
 * required or installed, and the action it carries. Because this is a struct, reading it from a
 * node gives a copy, and changes only reach the node once the copy is stored back. A default value
 * has icon index 0, every flag false and both strings null.
 */
using System;

namespace SourceCode.TreeView
{
    public struct TreeViewTag
    {
        private int _iconIndex;
        private bool _canInstall;
        private bool _oneChildRequired;
        private bool _required;
        private bool _installed;
        private bool _isLabel;
        private bool _isAddOn;
        private string _displayLabel;
        private string _action;

        public int IconIndex { get { return _iconIndex; } set { _iconIndex = value; } }
        public bool CanInstall { get { return _canInstall; } set { _canInstall = value; } }
        public bool OneChildRequired { get { return _oneChildRequired; } set { _oneChildRequired = value; } }
        public bool Required { get { return _required; } set { _required = value; } }
        public bool Installed { get { return _installed; } set { _installed = value; } }
        public bool IsLabel { get { return _isLabel; } set { _isLabel = value; } }
        public bool IsAddOn { get { return _isAddOn; } set { _isAddOn = value; } }
        public string DisplayLabel { get { return _displayLabel; } set { _displayLabel = value; } }
        public string Action { get { return _action; } set { _action = value; } }
    }
}
