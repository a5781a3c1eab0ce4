/*
 * Builds an installer selection tree from an XML document and keeps check marks, icons and labels
 * consistent as the user clicks. LoadNodes turns each XML element into a tree node whose Tag
 * carries install flags derived from its "ico" and "required" attributes, then validateChildNodes,
 * checkSelectedItems, validateParentNodes and resetNodeImages settle the starting state. A mouse
 * click is held for 250 ms so a double click can cancel it, is ignored while the expand/collapse
 * flag is set, and otherwise reaches _treeView_CheckChanged. That method toggles the node,
 * cascades to children and ancestors, and repaints icons from the root, or raises
 * dependencyWarning for nodes that can't be toggled.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Collections.Generic;
using System.Xml;

namespace SourceCode.TreeView
{
	public partial class InstallerTreeView : System.Windows.Forms.TreeView
	{
		/// <summary>
		/// The tree stays empty until Load is called.
		/// </summary>
		public InstallerTreeView() : base()
		{

			//This call is required by the Windows Form Designer.
			InitializeComponent();
		}
		/// <summary>
		/// InitializeComponent must run before Load, since Load adds nodes to the _treeView it
		/// creates.
		/// </summary>
		public InstallerTreeView(System.Xml.XmlDocument xDoc)
			: base()
		{

			//This call is required by the Windows Form Designer.
			InitializeComponent();
			Load(xDoc);
		}

		/// <summary>
		/// True from BeforeSelect until the end of AfterSelect, pairing the two handlers so
		/// expanded states are recorded before a selection and reapplied after it.
		/// </summary>
		private bool bApplyingChanges;
		/// <summary>
		/// Set by expand/collapse events and by a double click; while true a delayed click doesn't
		/// toggle a check. Cleared by _timer after 500 ms or by the click handler itself.
		/// </summary>
		private bool bExpandingOrCollapsing;
		/// <summary>
		/// Tells _doubleClickHandler_Tick to drop the pending single click.
		/// </summary>
		private bool bIsDoubleClick;
		/// <summary>
		/// Arguments of the last MouseClick, kept until _doubleClickHandler ticks and the click is
		/// processed.
		/// </summary>
		private MouseEventArgs current_e;

		/// <summary>
		/// Raised with the clicked node when it can't be toggled. It is invoked without a null
		/// check, so a handler must be attached before the user clicks such a node.
		/// </summary>
		public event InstallerTreeViewEventHandler dependencyWarning;


		/// <summary>
		/// The document element becomes the root node. Each call adds another root beside any
		/// existing one; Clear empties both the control and Nodes.
		/// </summary>
		public void Load(System.Xml.XmlDocument xDoc)
		{
			System.Xml.XmlNode nParent = xDoc.DocumentElement;
			this.LoadNodes(nParent, null);
		}

		private bool _checkboxes = false;
		/// <summary>
		/// Mirrored onto the inner _treeView, which is the control that shows the boxes.
		/// </summary>
		public bool Checkboxes
		{
			get { return _checkboxes; }
			set
			{

				_checkboxes = value;

				_treeView.CheckBoxes = value;
			}
		}
		private bool _valid = false;
		/// <summary>
		/// Within this class it is only ever set to true, by validateChildNodes and
		/// validateParentNodes.
		/// </summary>
		public bool Valid
		{
			get { return _valid; }
			set { _valid = value; }
		}
		private bool _validating = false;
		/// <summary>
		/// Raised while LoadNodes runs; _treeView_CheckChanged skips its toggle logic while it is
		/// true.
		/// </summary>
		public bool Validating
		{
			get { return _validating; }
			set { _validating = value; }
		}
		/// <summary>
		/// Expanded state of each top-level node, captured in BeforeSelect and read back in
		/// AfterSelect.
		/// </summary>
		private Dictionary<TreeNode, bool> maintainStructure = new Dictionary<TreeNode, bool>();
		/// <summary>
		/// Flat list of every node LoadNodes creates, in load order: the root first, then each node
		/// before its descendants.
		/// </summary>
		List<TreeNode> _node = new List<TreeNode>();
		public List<TreeNode> Nodes
		{
			get { return _node; }
			set { _node = value; }
		}




		/// <summary>
		/// With tParent null, nParent is the document element: it becomes the root, its children
		/// load through a recursive call, and the whole tree is then validated and painted. With a
		/// parent node, each XML child becomes a child node and recurses if it has XML children.
		/// Every element needs "ico" (an integer), "required", "selected" and, for non-labels,
		/// "installed"; children also need "name". A missing attribute throws, and "required" and
		/// "installed" must parse as booleans.
		/// </summary>
		private void LoadNodes(System.Xml.XmlNode nParent, TreeNode tParent)
		{

			// Owner-draw text mode with DrawDefault set in the handler leaves drawing to the
			// system.
			_treeView.DrawMode = TreeViewDrawMode.OwnerDrawText;
			_treeView.DrawNode += new DrawTreeNodeEventHandler(_treeView_DrawNode);

			_validating = true;

			if (tParent == null)
			{

				TreeNode tn = new TreeNode();
				// The root gets empty text; its key is the element name and its image comes from
				// "ico". The TreeNode created above is replaced by Add's result.
				tn = _treeView.Nodes.Add(nParent.Name, "", System.Convert.ToInt32(nParent.Attributes.GetNamedItem("ico").Value.ToString()));
				tn.Tag = GetTreviewTag(nParent.Attributes.GetNamedItem("ico").Value.ToString(), nParent.Attributes.GetNamedItem("required").Value.ToString());
				TreeViewTag tvt = (TreeViewTag)tn.Tag;
				tvt.DisplayLabel = tn.Text;
				// Action keeps the raw "selected" text; later code compares it with "True" and
				// passes it to Convert.ToBoolean, so it should be a boolean literal.
				tvt.Action = nParent.Attributes["selected"].Value.ToString();
				tn.Tag = tvt;
				if (!tvt.IsLabel)
				{
					tvt.Installed = System.Convert.ToBoolean(nParent.Attributes["installed"].Value.ToString());
					// An installed root is marked as not installable.
					if (tvt.Installed) tvt.CanInstall = false;
					tn.NodeFont = new Font(_treeView.Font.FontFamily, 8, FontStyle.Regular);
				}
				else
				{
					tn.NodeFont = new Font(_treeView.Font.FontFamily, 8, FontStyle.Bold); //'consider as a lable
					tvt.IsLabel = true;
					tn.Checked = true;
				}
				tn.Tag = tvt;

				_node.Add(tn);
				_treeView.ShowRootLines = false;
				tn.ImageIndex = System.Convert.ToInt32(nParent.Attributes.GetNamedItem("ico").Value.ToString());
				// Children load before the root's own check state is decided.
				LoadNodes(nParent, tn);

				// The root is checked only if one of its direct children is, overriding the label
				// default above.
				tn.Checked = OneChildChecked(tn);

				tn.Expand();
				// Order matters: children are cascaded first, then checkSelectedItems re-derives
				// each node from Installed and Action, and resetNodeImages paints icons from the
				// final check states.
				validateChildNodes(tn);
				checkSelectedItems(tn);
				resetNodeImages(tn);
			}
			else
			{
				int imgIndex;
				TreeNode newNode;
				TreeViewTag tvt;
				foreach (System.Xml.XmlNode xn in nParent.ChildNodes)
				{
					imgIndex = System.Convert.ToInt32(xn.Attributes.GetNamedItem("ico").Value.ToString());
					// Key is the element name, text the "name" attribute.
					newNode = tParent.Nodes.Add(xn.Name, xn.Attributes.GetNamedItem("name").Value.ToString(), imgIndex);
					newNode.Tag = GetTreviewTag(xn.Attributes.GetNamedItem("ico").Value.ToString(), xn.Attributes.GetNamedItem("required").Value.ToString());
					tvt = (TreeViewTag)newNode.Tag;
					tvt.DisplayLabel = newNode.Text;
					tvt.Action = xn.Attributes["selected"].Value.ToString();
					try
					{
						// "oneChildRequired" is optional: a missing attribute or a non-boolean
						// value both land in the catch and give false.
						tvt.OneChildRequired = System.Convert.ToBoolean(xn.Attributes["oneChildRequired"].Value.ToString());

					}
					catch (Exception)
					{
						tvt.OneChildRequired = false;
					}
					newNode.Tag = tvt;
					if (!tvt.IsLabel)
					{
						tvt.Installed = System.Convert.ToBoolean(xn.Attributes["installed"].Value.ToString());
						if (tvt.Installed)
						{
							newNode.Text = newNode.Text.Trim();
						}
						else
						{
							newNode.Text = newNode.Text.Trim();
						}
						newNode.NodeFont = new Font(_treeView.Font.FontFamily, 8, FontStyle.Regular);
						newNode.Tag = tvt;
						// Case-insensitive here, unlike the exact "True" comparisons used
						// elsewhere.
						if (tvt.Action.Equals("true", StringComparison.OrdinalIgnoreCase))
						{
							newNode.Checked = true;
						}
						else
						{
							newNode.Checked = false;
						}
					}
					else
					{
						newNode.NodeFont = new Font(_treeView.Font.FontFamily, 8, FontStyle.Bold); //'consider as a lable
						// This branch only runs for labels, and && binds tighter than ||, so the
						// trailing IsLabel makes the whole expression true: labels always load
						// checked.
						newNode.Checked = (tvt.CanInstall || tvt.Installed) && !tvt.Required || (tvt.Required && tvt.CanInstall) || tvt.IsLabel;
					}
					newNode.Expand();

					// Reads the tag's IconIndex, set from "ico". For 11 the tag may change to 16
					// while the node's ImageIndex keeps the loaded value; for 18 Action is forced
					// to "False", so later tests of Action treat the node as unselected.
					switch (tvt.IconIndex)
					{
						case 11:
							if (!tvt.Action.Equals("True"))
							{
								newNode.NodeFont = new Font(Font.FontFamily, 8, FontStyle.Underline); //'change color to blue
								newNode.ForeColor = Color.Blue;
							}
							if (newNode.Parent != null)
							{
								newNode.Parent.Expand();
							}
							newNode.Checked = false;
							if (!tvt.Required)
							{
								tvt.IconIndex = 16;
							}
							break;
						case 18: //'node with red cross
							newNode.Checked = false;
							newNode.NodeFont = new Font(Font.FontFamily, 8, FontStyle.Underline); //'change color to blue
							newNode.ForeColor = Color.Blue;
							tvt.Action = "False";
							break;
						default:
							break;
					}
					// Written back after the switch so IconIndex and Action changes are kept.
					newNode.Tag = tvt;
					_node.Add(newNode);
					// A node's subtree is loaded, cascaded and painted before validateParentNodes
					// looks at this node's parent.
					if (xn.HasChildNodes)
					{
						LoadNodes(xn, newNode);
						validateChildNodes(newNode);
						resetNodeImages(newNode);
					}
					//'this is to validate the Parent(if child installation is complete then has to check the Parent until)
					if (newNode.Parent != null)
					{
						TreeViewTag parentTag = (TreeViewTag)newNode.Parent.Tag;
						if ((!newNode.Parent.Checked && !parentTag.Installed) || (newNode.Parent.Checked && parentTag.Installed && !tvt.CanInstall))
						{

							// May check or uncheck ancestors to match this node.
							validateParentNodes(newNode);
						}
					}
				}

			}

			// Cleared at the end of each call, nested ones included.
			_validating = false;

		}


		//checks the Selected items at the first loading time.
		private void checkSelectedItems(TreeNode t)
		{

			// Post-order: descendants are settled before the node itself, so OneChildChecked sees
			// their final state.
			foreach (TreeNode tn in t.Nodes)
			{
				if (tn.Nodes.Count > 0)
				{
					checkSelectedItems(tn);
				}
				TreeViewTag tvt = (TreeViewTag)tn.Tag;
				if (!tvt.IsLabel)
				{
					// Convert.ToBoolean(Action) is only evaluated for nodes that aren't installed,
					// and throws if Action isn't a boolean literal.
					if (tvt.Installed || (System.Convert.ToBoolean(tvt.Action) && tvt.CanInstall))
					{
						if (!tvt.OneChildRequired || (tvt.OneChildRequired && OneChildChecked(tn)))
						{
							if (!(tvt.IconIndex == 18))
							{
								tn.Checked = true;
								if (tn.Nodes.Count > 0 && tvt.IsLabel)
								{
									tn.Checked = OneChildChecked(tn);
								}
								tn.Text = tvt.DisplayLabel.Trim();
							}
							else
							{
								tn.Checked = false;
							}
						}
						else
						{
							if (!tvt.IsLabel) tn.Checked = false;
						}
					}
					else
					{
						if (!tvt.IsLabel) tn.Checked = false;
					}
				}

				// Every child, label or not, is repainted and its ancestors adjusted, even though
				// labels keep their check state here.
				resetNodeImages(tn);
				validateParentNodes(tn);
			}
		}


		//resets ImageIndex to the newly Checked tree nodes
		private void resetNodeImages(TreeNode t)
		{
			// Picks t's icon from its check state and tag, then each direct child's with a similar
			// but not identical rule. 18 and 19 are kept once set. Example: a checked, installed,
			// non-required node with one unchecked descendant gets 4
			// ("4_InstalledIndeterminant.gif"); with every descendant checked it gets 5.
			TreeViewTag tvt = (TreeViewTag)t.Tag;


			if (t.Checked)
			{ //'check the labelled checked name are maintained it's image
				if (tvt.IsLabel)
				{
					// OneChildRequired and OneChildNotChecked look at all descendants, not just
					// direct children.
					if (OneChildRequired(t) && t.Parent != null)
					{
						if (OneChildNotChecked(t))
						{
							t.ImageIndex = 17; //Special color
						}
						else
						{
							t.ImageIndex = 9;
						}
					}
					else
					{
						// A checked label root shows 14; an unchecked root always does.
						if (t.Parent == null)
						{
							t.ImageIndex = 14;
						}
						else if (OneChildNotChecked(t))
						{
							t.ImageIndex = 1;
						}
						else
						{
							t.ImageIndex = 2;
						}
					}
				}
				else if (t.ImageIndex == 18) //'comesback maintaining the image if it is add-On
				{
					t.ImageIndex = 18;
				}
				else if (t.ImageIndex == 19)
				{
					t.ImageIndex = 19;
				}
				else if (tvt.Required && tvt.Installed)//will maintain the highlights on clicking the check box
				{
					t.ImageIndex = 13;
				}
				else if (tvt.Required && !tvt.Installed)
				{
					t.ImageIndex = 12;
				}
				else if (tvt.Installed)
				{
					if (t.Nodes.Count > 0 && OneChildNotChecked(t))
					{
						t.ImageIndex = 4;
					}
					else
					{
						t.ImageIndex = 5;
					}
				}
				else if (t.Nodes.Count > 0 && OneChildNotChecked(t))
				{
					t.ImageIndex = 15;
				}
				else
				{
					t.ImageIndex = 6;
				}
			}
			else //Not checked
			{
				if (t.Parent == null)
				{
					t.ImageIndex = 14;
				}
				else if (t.ImageIndex == 18) //'comesback maintaining the image if it is add-On
				{
					t.ImageIndex = 18;
				} 
				else if (t.ImageIndex == 19)
				{
					t.ImageIndex = 19;
				}
				else if (tvt.IsLabel && OneChildRequired(t) && t.Parent != null)
				{
					t.ImageIndex = 10;
				}
				else if (tvt.IsLabel)
				{
					t.ImageIndex = 0;
				}
					//Code For DISABLING NODES
				else if (tvt.Required && !tvt.CanInstall && !tvt.Installed)
				{
					t.ImageIndex = 11;
				}
				else if (tvt.Required && tvt.Installed)
				{
					t.ImageIndex = 7;
				}
				else if (!tvt.Installed && !tvt.CanInstall)
				{
					t.ImageIndex = 16;
				}
				else if (!tvt.Installed)
				{
					t.ImageIndex = 8;
				}
				else if (tvt.Installed && !tvt.Required)
				{
					t.ImageIndex = 3;
				}
				else
				{
					t.ImageIndex = 6;
				}
			}
			// Mirrors ImageIndex so selecting a node never swaps its icon.
			t.SelectedImageIndex = t.ImageIndex;

			foreach (TreeNode tn in t.Nodes)
			{
				tvt = (TreeViewTag)tn.Tag;
				if (tn.Checked)
				{
					if (tvt.IsLabel)
					{
						if (OneChildNotChecked(tn))
						{
							tn.ImageIndex = 1;
						}
						else
						{
							tn.ImageIndex = 2;
						}
					}
					else if (tn.ImageIndex == 18) //'comesback maintaining the image if it is add-On
					{
						tn.ImageIndex = 18;
					}
					else if (tn.ImageIndex == 19)
					{
						tn.ImageIndex = 19;
					}
					else if (tvt.Required && tvt.Installed)
					{
						tn.ImageIndex = 13;
					}
					else if (tvt.Required && !tvt.Installed)
					{
						tn.ImageIndex = 12;
					}
					else if (tvt.Installed)
					{
						if (tn.Nodes.Count > 0 && OneChildNotChecked(tn))
						{
							tn.ImageIndex = 4;
						}
						else
						{
							tn.ImageIndex = 5;
						}
					}
					else if (tn.Nodes.Count > 0 && OneChildNotChecked(tn))
					{
						tn.ImageIndex = 15;
					}
					else
					{
						tn.ImageIndex = 6;
					}
				}
				else
				{
					if (tvt.IsLabel)
					{
						tn.ImageIndex = 0;
					}
					else if (!tvt.Required && !tvt.CanInstall && !tvt.Installed)
					{
						tn.ImageIndex = 16;
					}
					else if (tn.ImageIndex == 18) //'comesback maintaining the image if it is add-On
					{
						tn.ImageIndex = 18;
					}
					else if (tn.ImageIndex == 19)
					{
						tn.ImageIndex = 19;
					}
					else if (!tvt.CanInstall && !tvt.Installed) //Code For DISABLING NODES
					{
						tn.ImageIndex = 11;
					}
					else if (tvt.Required && tvt.Installed)
					{
						tn.ImageIndex = 13;
					}
					else if (tvt.Required && tvt.CanInstall)
					{
						tn.ImageIndex = 12;
					}
					else if (tvt.CanInstall && !tvt.Installed)
					{
						tn.ImageIndex = 8;
					}
					else if (!tvt.Required && (tvt.Installed || tvt.CanInstall))
					{
						tn.ImageIndex = 3;
					}
					else
					{
						tn.ImageIndex = 6;
					}
				}
				// A child with its own children gets its icon recomputed by the recursive call
				// using the rules for t above, so this loop's choice only lasts for leaves;
				// SelectedImageIndex is copied after that.
				if (tn.Nodes.Count > 0)
				{
					resetNodeImages(tn);
				}
				tn.SelectedImageIndex = tn.ImageIndex;
			}
		}

		private void _treeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			if (!bApplyingChanges)
			{
				//Preventing the highlight color from coming up on clicking the node
				bApplyingChanges = true;
				// Snapshot of top-level nodes only; deeper nodes aren't recorded.
				maintainStructure.Clear();
				foreach (TreeNode tn in _treeView.Nodes)
				{
					if (tn.IsExpanded)
					{
						maintainStructure.Add(tn, true);
					}
					else
					{
						maintainStructure.Add(tn, false);
					}
				}
				e.Node.SelectedImageIndex = e.Node.ImageIndex;
			}
		}

		private void _treeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (bApplyingChanges)
			{
				// A top-level node found in maintainStructure is expanded; one not found is
				// collapsed with its descendants.
				_treeView.SelectedNode = null;
				bool bIsExpanded;
				foreach (TreeNode tn in _treeView.Nodes)
				{
					bIsExpanded = false;
					if (!maintainStructure.TryGetValue(tn, out bIsExpanded))
					{
						if (bIsExpanded)
						{
							tn.Expand();
						}
						else
						{
							tn.Collapse(true);
						}
					}
					else
					{
						tn.Expand();
					}
				}
				bApplyingChanges = false;
			}
		}

		/// <summary>
		/// Handles a processed click on node e. Required nodes and nodes that can't be installed or
		/// carry image 18 only raise dependencyWarning. Other leaves flip their check; nodes with
		/// children flip and cascade through validateChildNodes. Ancestors are then adjusted and
		/// every icon repainted from the root, except after early returns.
		/// </summary>
		private void _treeView_CheckChanged(TreeNode e)
		{
			if (e.Tag != null)
			{
				TreeViewTag tvt = (TreeViewTag)e.Tag;
				if (!_validating) //for making check
				{
					if (e.Nodes.Count == 0 || tvt.Required)
					{
						// Required nodes are never toggled by a click.
						if (tvt.Required)
						{
							if (!tvt.CanInstall && !tvt.Installed)
							{
								dependencyWarning(e);
								return;
							}
							if (e.ImageIndex == 18 && !tvt.Action.Equals("True"))
							{
								dependencyWarning(e);
							}
							return;
						}
						if ((tvt.CanInstall || tvt.Installed) && !tvt.IconIndex.Equals(18))
						{
							e.Checked = !e.Checked;
							e.ImageIndex = GetNextImageIndex(e.ImageIndex, e);

							// Text is the trimmed DisplayLabel when newly checked and installable
							// or unchecked and installed, otherwise the untrimmed one.
							if ((e.Checked && tvt.CanInstall) || (tvt.Installed && !e.Checked))
							{
								e.Text = tvt.DisplayLabel.Trim();
							}
							else
							{
								e.Text = tvt.DisplayLabel;
							}

							e.SelectedImageIndex = e.ImageIndex;
						}
						else if (!tvt.CanInstall && !tvt.Installed)
						{
							if (!tvt.Action.Equals("True"))
							{
								dependencyWarning(e);
							}
							return;
						}
						else if (e.ImageIndex == 18 && !tvt.Action.Equals("True")) //for dependency checking
						{
							dependencyWarning(e);
							return;
						}
					}
					else //NODE IS NOT REQUIRED
					{
						// A label with a required descendant, or with nothing checkable beneath
						// it, ignores the click.
						if (isCompulsoryChildNodes(e) || !OneChildCanCheck(e))
						{
							if (tvt.IsLabel)
							{
								return;
							}
						}
						if (!tvt.IsLabel && !tvt.CanInstall && !tvt.Installed)
						{
							dependencyWarning(e);
							return;
						}
						if (e.Nodes.Count > 0)
						{
							// A OneChildRequired node with no checked child and nothing checkable
							// below is forced unchecked rather than toggled.
							if (tvt.OneChildRequired && !OneChildChecked(e) && !OneChildCanCheck(e))
							{
								e.Checked = false;
							}
							else
							{
								e.Checked = !e.Checked;
							}
							e.ImageIndex = GetNextImageIndex(e.ImageIndex, e);
							e.SelectedImageIndex = e.ImageIndex;
							if (e.Checked && !tvt.IsLabel)
							{
								e.Text = tvt.DisplayLabel.Trim();
							}
							else
							{
								e.Text = tvt.DisplayLabel;
							}

							validateChildNodes(e);
						}
					}
				}

				if (e.Parent != null)
				{
					TreeViewTag parentTag = (TreeViewTag)e.Parent.Tag;
					// A checked, uninstalled child under a checked, installed parent only triggers
					// a repaint; the parent walk is skipped.
					if (parentTag.Installed && !tvt.Installed && e.Checked && e.Parent.Checked)
					{
						resetNodeImages(_treeView.Nodes[0]);
						return;
					}

					if (parentTag.OneChildRequired || parentTag.IsLabel || (e.Checked && !e.Parent.Checked) || (parentTag.Installed && !tvt.Installed))
					{
						validateParentNodes(e);
					}
					else if (e.Parent.Checked && parentTag.Installed && e.Checked && !tvt.Installed)
					{
						e.Parent.Checked = false;
						e.Parent.Text = parentTag.DisplayLabel;
						resetNodeImages(e.Parent);
					}
				}
			}
			// Nodes[0] is the root, so a tree must have been loaded.
			resetNodeImages(_treeView.Nodes[0]);
		}

		/// <summary>
		/// True if any descendant at any depth is Required; stops at the first one found.
		/// </summary>
		private bool isCompulsoryChildNodes(TreeNode tn)
		{
			foreach (TreeNode t in tn.Nodes)
			{
				TreeViewTag tvt = (TreeViewTag)t.Tag;
				if (tvt.Required)
				{
					return true;
				}
				else if (isCompulsoryChildNodes(t))
				{
					return true;
				}
			}
			return false;
		}

		private void validateChildNodes(TreeNode tn)
		{
			TreeViewTag tvt = (TreeViewTag)tn.Tag;
			if (tn.Nodes.Count > 0)
			{
				// A checked node that isn't installed, or a checked label, checks each unchecked
				// child that is installable, installed or a label.
				if (tn.Checked && (!tvt.Installed || tvt.IsLabel))
				{
					foreach (TreeNode t in tn.Nodes)
					{
						TreeViewTag tvt2 = (TreeViewTag)t.Tag;
						if (!t.Checked && (tvt2.CanInstall || tvt2.IsLabel || tvt2.Installed) && tn.Checked)
						{
							t.Checked = true;
							t.ImageIndex = GetNextImageIndex(t.ImageIndex, t);
							if (tvt.CanInstall)
							{
								t.Text = tvt2.DisplayLabel.Trim();
							}
							else
							{
								t.Text = tvt2.DisplayLabel.Trim();
							}
						}
						else if ((tn.Checked && tvt.Installed && !tvt.IsLabel) || !tvt2.CanInstall)
						{
							// A child reaching here can't be installed; it is unchecked, and if it
							// isn't installed either its tag's IconIndex is set to 11.
							t.Checked = false;
							t.Text = tvt2.DisplayLabel;
							if (!tvt2.CanInstall && !tvt2.Installed)
							{
								tvt2.IconIndex = 11;
							}
							else
							{
								t.Text = tvt2.DisplayLabel.Trim();
							}
						}
						else if (tn.Checked)
						{
							t.Checked = true;
							t.ImageIndex = GetNextImageIndex(t.ImageIndex, t);
						}

						if (t.Nodes.Count > 0)
						{
							validateChildNodes(t);
						}
					}
				}
				else //this is for Automatically deselecting the tree nodes on selecting another tree node
				{
					foreach (TreeNode t in tn.Nodes)
					{
						TreeViewTag tvt2 = (TreeViewTag)t.Tag;
						// Examples: under an unchecked, uninstalled parent, an uninstalled child
						// matches the third test and is unchecked. Under a checked, installed
						// parent an installed, checked child matches the first test but only has
						// its text reset and stays checked. Children matching no test are checked
						// with trimmed text.
						if ((t.Checked && (!tvt2.Installed || tvt.Installed)) ||
							(!tn.Checked && tvt2.Installed && tvt.Installed) ||
							(!tn.Checked && ((!tvt.Installed && !tvt2.Installed) || tvt.IsLabel)) ||
							((tvt.Installed || tvt.IsLabel) && !tvt2.Installed))
						{
							if (tn.Checked && tvt.Installed && tvt2.Installed)
							{
								t.Text = tvt2.DisplayLabel;
							}
							else
							{
								t.Checked = false;
								t.ImageIndex = GetNextImageIndex(t.ImageIndex, t);
								t.SelectedImageIndex = t.ImageIndex;
								t.Text = tvt2.DisplayLabel;
							}
						}
						else
						{
							t.Checked = true;
							t.ImageIndex = GetNextImageIndex(t.ImageIndex, t);
							t.SelectedImageIndex = t.ImageIndex;
							t.Text = tvt2.DisplayLabel.Trim();
						}
						if (t.Nodes.Count > 0)
						{
							validateChildNodes(t);
						}
					}
				}
				_valid = true;
			}
		}

		/// <summary>
		/// Walks up from tn's parent. If tn is unchecked, ancestors that depend on a checked child
		/// may be unchecked; if tn is checked, unchecked ancestors are checked, stopping at the
		/// first checked one or below the root.
		/// </summary>
		private void validateParentNodes(TreeNode tn)
		{
			TreeNode ptn = tn.Parent;
			if (ptn == null)
			{
				return;
			}
			if (!tn.Checked)
			{
				_valid = true;
				while (ptn != null)
				{
					TreeViewTag tvt = (TreeViewTag)ptn.Tag;
					// Stops at a required or unchecked parent that still has a checked child or is
					// a label, or at a checked parent with a checked child that doesn't demand
					// one.
					if ((tvt.Required || !ptn.Checked) && (OneChildChecked(ptn) || tvt.IsLabel))
					{
						ptn = null;
					}
					else if (ptn.Checked && OneChildChecked(ptn) && !tvt.OneChildRequired)
					{
						ptn = null;
					}
					else if ((ptn.Checked && !OneChildChecked(ptn) && (tvt.IsLabel || tvt.OneChildRequired)) || (tvt.IsLabel && !OneChildChecked(ptn)))
					{
						TreeViewTag tvt2 = (TreeViewTag)tn.Tag;
						// Unchecks a label or OneChildRequired parent left with no checked child.
						// ptn isn't moved afterwards: the next pass re-tests it, and, now
						// unchecked, a label stops the loop while a non-label moves up.
						ptn.Checked = false;
						if (tvt.IsLabel && OneChildRequired(ptn))
						{
							// Icon 8 for a label with a required descendant.
							ptn.ImageIndex = 8;
						}
						else if (!tvt2.CanInstall && !tvt2.Action.Equals("True") && tvt2.Installed && !OneChildChecked(ptn))
						{
							ptn.Checked = false;
							ptn.ImageIndex = 18;
						}
						else
						{
							ptn.ImageIndex = GetNextImageIndex(ptn.ImageIndex, ptn);
						}
						ptn.Text = tvt.DisplayLabel;
					}
					else
					{
						ptn = ptn.Parent;
					}
				}
			}
			else //this is for removing the check box to the parents if the tn is checked
			{
				while (ptn != null)
				{
					if (ptn.Checked)
					{
						resetNodeImages(ptn);
						ptn = null;
					}
					else
					{
						if (ptn.Parent == null)
						{
							// The root is never checked by this walk.
							return;
						}
						TreeViewTag tvt = (TreeViewTag)ptn.Tag;
						ptn.Checked = true;
						ptn.ImageIndex = GetNextImageIndex(ptn.ImageIndex, ptn);
						ptn.Text = tvt.DisplayLabel.Trim();
						resetNodeImages(ptn);
						ptn = ptn.Parent;
					}
				}
			}
		}

		/// <summary>
		/// Direct children only; false for a leaf.
		/// </summary>
		private bool OneChildChecked(TreeNode tn)
		{
			foreach (TreeNode t in tn.Nodes)
			{
				if (t.Checked)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Any Required descendant at any depth, like isCompulsoryChildNodes.
		/// </summary>
		private bool OneChildRequired(TreeNode tn)
		{
			foreach (TreeNode t in tn.Nodes)
			{
				TreeViewTag v = (TreeViewTag)t.Tag;
				if (v.Required)
				{
					return true;
				}
				else if (t.Nodes.Count > 0 && OneChildRequired(t))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Any unchecked descendant at any depth; recursion only goes through checked children,
		/// since an unchecked one already answers true.
		/// </summary>
		private bool OneChildNotChecked(TreeNode tn)
		{
			foreach (TreeNode t in tn.Nodes)
			{
				if (!t.Checked)
				{
					return true;
				}
				else if (OneChildNotChecked(t))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A leaf counts when installable or installed; a node with children counts only through
		/// its leaves, not its own flags. Every child is visited even after a match.
		/// </summary>
		private bool OneChildCanCheck(TreeNode tn)
		{
			TreeViewTag tvt = (TreeViewTag)tn.Tag;
			if (tn.Nodes.Count == 0 && (tvt.CanInstall || tvt.Installed))
			{
				return true;
			}
			bool bCanCheck = false;
			foreach (TreeNode t in tn.Nodes)
			{
				if (OneChildCanCheck(t))
				{
					bCanCheck = true;
				}
			}
			return bCanCheck;
		}

		private void _treeView_DrawNode(object sender, DrawTreeNodeEventArgs e)
		{
			e.DrawDefault = true;
		}

		/// <summary>
		/// Maps an "ico" code to flags: 0, 1 and 2 give an installable label; 3, 4, 5 and 13 give
		/// installed; 6, 7, 8, 12 and 15 give installable; 9, 10 and 14 give a plain label; 11, 16,
		/// 17 and unlisted codes leave every flag false. Example: "13" with "True" gives Installed
		/// and Required. sIcon must be an integer and sReq a boolean literal, or the conversions
		/// throw.
		/// </summary>
		private TreeViewTag GetTreviewTag(string sIcon, string sReq)
		{
			TreeViewTag tvt = default(TreeViewTag);
			tvt.IconIndex = 4;
			tvt.CanInstall = false;
			tvt.Installed = false;
			tvt.IsLabel = false;
			tvt.IsAddOn = false;
			tvt.Required = false;
			tvt.IconIndex = System.Convert.ToInt32(sIcon);
			switch (sIcon)
			{
				case "0":
					tvt.CanInstall = true;
					tvt.IsLabel = true;
					break;
				case "1":
					tvt.CanInstall = true;
					tvt.IsLabel = true;
					break;
				case "2":
					tvt.CanInstall = true;
					tvt.IsLabel = true;
					break;
				case "3":
					tvt.Installed = true;
					break;
				case "4":
					tvt.Installed = true;
					break;
				case "5":
					tvt.Installed = true;
					break;
				case "6":
					tvt.CanInstall = true;
					break;
				case "7":
					tvt.CanInstall = true;
					break;
				case "8":
					tvt.CanInstall = true;
					break;
				case "9":
					tvt.IsLabel = true;
					break;
				case "10":
					tvt.IsLabel = true;
					break;
				case "12":
					tvt.CanInstall = true;
					break;
				case "13":
					tvt.Installed = true;
					break;
				case "14":
					tvt.IsLabel = true;
					break;
				case "15":
					tvt.CanInstall = true;
					break;
				case "18":
					tvt.CanInstall = false;
					break;
				case "19":
					tvt.CanInstall = false;
					break;
			}
			if (System.Convert.ToBoolean(sReq))
			{
				tvt.Required = true;
			}
			return tvt;
		}

		private void _treeView_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
		{
			//Avoid multiple mouse clicks
			bExpandingOrCollapsing = true;
			// The 500 ms timer clears the flag, covering the 250 ms click delay.
			_timer.Start();
		}

		private void _treeView_AfterCollapse(object sender, TreeViewEventArgs e)
		{
			// A collapsed root is expanded again at once, so the root always stays open.
			if (e.Node.Parent == null)
			{
				bExpandingOrCollapsing = true;
				e.Node.Expand();
				bExpandingOrCollapsing = false;
			}
		}

		private void _treeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			//Avoid multiple mouse clicks
			bExpandingOrCollapsing = true;
			_timer.Start();
		}

		/// <summary>
		/// Marks the pending single click to be dropped and blocks toggling until _timer ticks.
		/// </summary>
		private void _treeView_NodeMouseDoubleClick(object sender, EventArgs e)
		{
			bExpandingOrCollapsing = true;
			bIsDoubleClick = true;
			_timer.Start();
		}

		private void _treeView_MouseClick(object sender, MouseEventArgs e)
		{
			current_e = e;
			// Deferred 250 ms so a double click can cancel it.
			_doubleClickHandler.Start();
		}

		private void _treeView_MouseClick(MouseEventArgs e)
		{
			//preventing check the CheckBOX on EXPAND
			if (!bExpandingOrCollapsing)
			{
				TreeNode tn = GetClickedNode(e.X, e.Y);
				if (tn != null)
				{
					_treeView_CheckChanged(tn);
				}
			}
			// Cleared after each processed click, so one expand or collapse swallows at most one
			// click.
			bExpandingOrCollapsing = false;
		}

		private TreeNode GetClickedNode(int iXpos, int iYpos)
		{
			// Returns null when no node is at that point.
			return _treeView.GetNodeAt(iXpos, iYpos);
		}

		/// <summary>
		/// The result depends on check state and tag; iCurrentIndex only matters when it is 18 or
		/// 19, which non-labels keep. Unchecked: required gives 7, otherwise 8, labels included.
		/// Checked: a label gives 1 or 2 by OneChildNotChecked; required gives 6; with an unchecked
		/// descendant, installed gives 4, which the switch maps to 3, and not installed gives 15;
		/// otherwise 6. Example: checked, installed, non-required, one unchecked child: 4, then 3
		/// is returned.
		/// </summary>
		private int GetNextImageIndex(int iCurrentIndex, TreeNode tn)
		{
			TreeViewTag tvt = (TreeViewTag)tn.Tag;
			if (!tn.Checked)
			{
				if (tvt.IsLabel)
				{
					// Overwritten by the chain below, so labels end at 7 or 8.
					iCurrentIndex = 2;
				}
				if (iCurrentIndex == 18) //this for maintaining the Special color add-On symbol
				{
					iCurrentIndex = 18;
				}
				else if (iCurrentIndex == 19)
				{
					iCurrentIndex = 19;
				}
				else if (tvt.Required)
				{
					iCurrentIndex = 7; //go to required symbol
				}
				else
				{
					iCurrentIndex = 8; //go to the not-required symbol
				}
			}
			else if (tvt.IsLabel)
			{
				iCurrentIndex = 0;
			}
			else if (iCurrentIndex == 19)
			{
				iCurrentIndex = 19;
			}
			else if (iCurrentIndex == 18)
			{
				iCurrentIndex = 18;
			}
			else if (tvt.Required)
			{
				iCurrentIndex = 6;
			}
			else if (OneChildNotChecked(tn))
			{
				if (tvt.Installed)
				{
					iCurrentIndex = 4;
				}
				else
				{
					iCurrentIndex = 15;
				}
			}
			else
			{
				iCurrentIndex = 6;
			}

			switch (iCurrentIndex)
			{
				case 0:
					if (OneChildNotChecked(tn))
					{
						return 1;
					}
					return 2;
				case 1:
					return 0;
				case 2:
					return 0;
				case 3:
					if (OneChildNotChecked(tn))
					{
						return 4;
					}
					return 5;
				case 4:
					return 3;
				case 5:
					return 3;
				case 6:
					return 6;
				case 7:
					return 7;
				case 8:
					return 8;
				case 9:
					return 9;
				case 18:
					return 18;
				case 19:
					return 19;
				default:
					return iCurrentIndex;
			}
		}

		private void _timer_Tick(object sender, EventArgs e)
		{
			// One-shot: stopping on the first tick ends the 500 ms block.
			_timer.Stop();
			bExpandingOrCollapsing = false;
		}

		private void _doubleClickHandler_Tick(object sender, EventArgs e)
		{
			_doubleClickHandler.Stop();
			// Runs 250 ms after the click; a double click in that window drops it.
			if (!bIsDoubleClick)
			{
				_treeView_MouseClick(current_e);
			}
			bIsDoubleClick = false;
		}

		internal void Clear()
		{
			// Empties both the control and the flat Nodes list.
			_treeView.Nodes.Clear();
			_node.Clear();
		}
	}
}
