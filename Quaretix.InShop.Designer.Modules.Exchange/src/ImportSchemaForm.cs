/*
 * Lets the user bind fields of a template XML subtree to columns of a source CSV, shown as a
 * checkbox tree. Load fills the column combo from SourceCSV, finds the subtree by the entry key
 * and builds one tree node per XmlNode, each tagged with a TreeBind that pairs the node with its
 * Bind from Binds. Checking a node binds it to column SelSourceIndx. The combo can move the
 * selected node to another column, which greys it. The shared fonts CheckedFond and disabledFond
 * are state as well as styling, since BeforeCheck refuses nodes in disabledFond. On OK every
 * non-null Bind in the tree is copied into SavedBinds.
 */
namespace Quaretix.InShop.Designer.Modules.Exchange
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using DataExchange;
	using Quaretix.InShop.Misc.General;
	using Quaretix.InShop.BusinessLayer;
	using System.Collections.Generic;
	using System.Xml;
	using Quaretix.InShop.Designer.Modules;

	/// <summary>
	/// Dialog that ties fields of one template entry to the source column at SelSourceIndx.
	/// ExchangeTemplates, SelectedEntry, Binds, SourceCSV, ImportType, SelSourceIndx and
	/// SelSourceLabel must be set before it is shown. The binds it collects are read from
	/// SavedBinds after OK.
	/// </summary>
	public class ImportSchemaForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Its Key is used by Load as an XPath into the template document.
		/// </summary>
		private ExchangeTemplates.MyDictEntry _SelectedEntry;
		private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel gpClientArea;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.WebBrowser webBrowser1;
		private Quaretix.InShop.Designer.GUI.Components.AVThickPanel tpHeader;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button1;
		private Quaretix.InShop.Designer.GUI.Components.AVThinPanel tpDesc;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.Panel panel6;
		private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel gpProperty;
		private System.Windows.Forms.Button button4;
		private System.Windows.Forms.TextBox txDataType;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.ComboBox cbSource;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox txDescription;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Panel panel;
		private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel gpObject;
		private System.Windows.Forms.ComboBox cbReferenceFields;
		private System.Windows.Forms.Label label4;
		/// <summary>
		/// Owns toolTip1 and is disposed in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region TreeBind
		/// <summary>
		/// Holds a template XmlNode, its parent node data and a property name, with a display
		/// caption built on demand.
		/// </summary>
		private class ReferField
		{
			public string PropertyName;
			public XmlNode Data = null;
			public XmlNode ParentData = null;
			private string _Caption = null;
			public string Caption
			{
				get
				{
					// The caption is cached on first read, so IsUniqueID must be set before
					// Caption is first used.
					if (_Caption == null)
					{
						if (IsUniqueID)
							_Caption = "Unikátní ID";
						else
							_Caption = Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(Data, "TreeName", typeof(string), Data.Name);
					}
					return _Caption;
				}
			}

			public bool IsUniqueID = false;
		}

		/// <summary>
		/// Tag object of every tree node. It pairs the template XmlNode with its current Bind,
		/// which is null when the field is tied to no column.
		/// </summary>
		private class TreeBind
		{
			/// <summary>
			/// Matched by reference against Bind.Node in GetBind, so it must come from the same
			/// document as the binds.
			/// </summary>
			public XmlNode Node;
			/// <summary>
			/// AfterCheck, cbSource_SelectedIndexChanged and button4_Click replace or clear this.
			/// </summary>
			public DataExchange.Bind Bind;

			private bool? _ReferEnabled = null;
			private TreeNode _TreeNode = null;
			private TreeNode _ParentTreeNode = null;
			/// <summary>
			/// The ImportType given to the form; DataType resolves PropertyName against it.
			/// </summary>
			private Type RootType = null;
			/// <summary>
			/// treeNode must be the node whose Tag receives this object, because ParentTreeNode
			/// starts its walk there.
			/// </summary>
			public TreeBind(System.Xml.XmlNode node, DataExchange.Bind bind, Type rootType, TreeNode treeNode)
			{
				_TreeNode = treeNode;
				Node = node;
				Bind = bind;
				RootType = rootType;
			}

			/// <summary>
			/// Cached on first read. Node is passed in, so when this object is TreeNode's Tag the
			/// walk matches on its first step and returns TreeNode itself.
			/// </summary>
			public TreeNode ParentTreeNode
			{
				get
				{
					if (_ParentTreeNode == null)
					{
						_ParentTreeNode = AssignParentNode(Node, TreeNode);
					}
					return _ParentTreeNode;
				}
			}

			private TreeNode AssignParentNode(XmlNode parentNode, TreeNode treeNode)
			{
				// Every node on the way up must carry a TreeBind in Tag. The walk returns the
				// first node, itself or an ancestor, that wraps parentNode, and the root if none
				// does.
				TreeBind tr = (TreeBind)treeNode.Tag;
				if (tr.Node == parentNode)
					return treeNode;
				else
				{
					if (treeNode.Parent != null)
					{
						return AssignParentNode(parentNode, treeNode.Parent);
					}
					else
						return treeNode;
				}
			}

			private string _Name = null;
			private string _PropertyName = null;
			private List<ReferField> _ImportReferFields = new List<ReferField>();
			private bool referAssign = false;

			private void SetImportReferFields()
			{
			}

			/// <summary>
			/// SetImportReferFields runs only when ParentTreeNode is this object's own TreeNode.
			/// Otherwise the list is returned as it stands, empty at first.
			/// </summary>
			public List<ReferField> ImportReferFields
			{
				get
				{
					if (TreeNode == ParentTreeNode)
						SetImportReferFields();
					return _ImportReferFields;
				}
			}

			/// <summary>
			/// Resolved once by csvmapping from Node with an empty prefix, then cached. DataType
			/// depends on it.
			/// </summary>
			public string PropertyName
			{
				get
				{
					if (_PropertyName == null)
					{
						_PropertyName = csvmapping.GetPropertyName(string.Empty, Node);
					}
					return _PropertyName;
				}
			}

			/// <summary>
			/// Falls back to the element name when TreeName is missing, unlike the tree node text
			/// in AssignNodeToTree, which falls back to an empty string. It becomes Bind.XmlName.
			/// </summary>
			public string Name
			{
				get
				{
					if (_Name == null)
						_Name = Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(Node, "TreeName", Node.Name);

					return _Name;
				}
			}

			private Type _DataType = null;
			/// <summary>
			/// Only a non-null result is cached, so a null lookup is repeated on every read.
			/// </summary>
			public Type DataType
			{
				get
				{
					if (_DataType == null)
					{
						_DataType = csvmapping.GetPropertyType(RootType, PropertyName);
					}
					return _DataType;
				}
			}

			public bool ReferEnabled
			{
				get
				{
					// A nullable cache, so a false result is also stored and the attribute is read
					// only once.
					if (!_ReferEnabled.HasValue)
						_ReferEnabled = (bool) ((ValueType) Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(Node, "ImportReferEnabled", typeof(bool), false));
					
					return _ReferEnabled.Value;
				}
			}

			private string _Description = null;
			/// <summary>
			/// Falls back to Name when TreeDescription is missing.
			/// </summary>
			public string Description
			{
				get
				{
					if (_Description == null)
						_Description = Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(Node, "TreeDescription", Name);

					return _Description;
				}
			}

			public System.Windows.Forms.TreeNode TreeNode
			{
				get
				{
					return _TreeNode;
				}
				set
				{
					_TreeNode = value;
				}
			}

			/// <summary>
			/// True only when bound to the given column. For example, a Bind with ListIndex 2 gives
			/// true for index 2 and false for 3, and an unbound node always gives false.
			/// </summary>
			public bool IsSelectedNode(int index)
			{
				return this.Bind != null && this.Bind.ListIndex == index;
			}
		}
		#endregion TreeBind

		private const string REFERMASK = "Použít jako referenční pole pro svázání s objektem {0}";
		private const string GP_OBJECT_MASK = "Objekt {0} ";
		private const string GP_PROPERTY_MASK = "Vlastnost {0} ";
		private const string IMPORT_REFERENCEFIELDS = "ImportReferFields";

		public ImportSchemaForm()
		{
			InitializeComponent();
			// BeforeCheck compares NodeFont with disabledFond by reference. These instances must
			// stay the only ones used, or greyed nodes become checkable.
			CheckedFond = new Font(treeTemplate.Font, FontStyle.Bold);
			disabledFond = new Font(treeTemplate.Font, FontStyle.Italic);

		}

		private ExchangeTemplates _ExchangeTemplates = null;
		/// <summary>
		/// Supplies Document and OnlyForOneLang, so it must be set before Load runs.
		/// </summary>
		public ExchangeTemplates ExchangeTemplates
		{
			get { return _ExchangeTemplates; }
			set { _ExchangeTemplates = value; }
		}

		public ExchangeTemplates.MyDictEntry SelectedEntry
		{
			get { return _SelectedEntry; }
			set { _SelectedEntry = value; }
		}
		private void treeView1_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			
		}

		/// <summary>
		/// The attribute is lowercased first, so "ALL" and "all" behave the same.
		/// </summary>
		private bool NodeIsEnabledForLang(System.Xml.XmlNode node)
		{
			string str = Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(node, "TreeLangSelect", typeof(string), string.Empty);
			switch (str.ToLower())
			{						
				case "all":
					// Nodes marked "all" are shown only when the export is not limited to one
					// language, and "one" nodes only when it is. A missing attribute shows the
					// node. This throws if OnlyForOneLang has no value.
					return !_ExchangeTemplates.OnlyForOneLang.Value;
				case "one":
					return _ExchangeTemplates.OnlyForOneLang.Value;
				default:
					return true;
			}
		}
		

		/// <summary>
		/// Builds the tree depth-first from node. Each XmlNode gets one TreeNode tagged with a
		/// TreeBind, and its existing Bind is found by GetBind.
		/// </summary>
		private void AssignNodeToTree(System.Xml.XmlNode node, System.Windows.Forms.TreeNodeCollection Nodes, System.Windows.Forms.TreeNode ParentNode)
		{
			// A disabled or language-excluded node drops its whole subtree, since the recursion
			// sits inside these checks.
			if (!Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(node, "TreeDisabled", typeof(bool), false))
			{
				if (NodeIsEnabledForLang(node))
				{
					System.Windows.Forms.TreeNode tn = new System.Windows.Forms.TreeNode();
					// A node without TreeName shows an empty label here.
					tn.Text = Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(node, "TreeName", string.Empty);

					TreeBind bo = new TreeBind(node, GetBind(node), _ImportType, tn);
					tn.Tag = bo;
					// Checked and the fonts are set before the node is added to the tree, so
					// AfterCheck does not run here and the loaded Bind is kept.
					tn.Checked = bo.IsSelectedNode(SelSourceIndx);

					if (tn.Checked)
					{
						tn.NodeFont = CheckedFond;
						treeTemplate.SelectedNode = tn;
					}
					else
					{
						// Bound to a different column, so the node is greyed. The italic font also
						// makes BeforeCheck block checking it.
						if (bo.Bind != null)
						{
							tn.NodeFont = disabledFond;
							tn.ForeColor = System.Drawing.SystemColors.GrayText;
						}
					}

					Nodes.Add(tn);
					// Children are added after the parent is in the tree, so they become its
					// subnodes in document order.
					for (int i = 0; i<node.ChildNodes.Count; i++)
					{
						AssignNodeToTree(node.ChildNodes[i], tn.Nodes, tn);
					}
				}
			}
		}

		/// <summary>
		/// The caller's existing links. GetBind, NodeIsSelected and FindSource iterate it, so it
		/// must not be null when Load runs.
		/// </summary>
		private List<Bind> _Binds = null;
		public List<Bind> Binds
		{
			get { return _Binds; }
			set { _Binds = value;}
		}

		private int _SelSourceIndx;
		/// <summary>
		/// Zero-based position in SourceCSV of the column being edited. Nodes bound to it are
		/// checked and bold.
		/// </summary>
		public int SelSourceIndx
		{
			get { return _SelSourceIndx; }
			set { _SelSourceIndx = value; }
		}

		private string _SelSourceLabel;

		/// <summary>
		/// Inserted as the {0} argument of the header text in Load.
		/// </summary>
		public string SelSourceLabel
		{
			get { return _SelSourceLabel; }
			set { _SelSourceLabel = value; }
		}


		/// <summary>
		/// Unlike GetBind, which stops at the first match, this checks every bind for the node. A
		/// node with one bind to column 1 and another to SelSourceIndx counts as selected.
		/// </summary>
		private bool NodeIsSelected(System.Xml.XmlNode node)
		{
			for (int i = 0; i < Binds.Count; i++)
			{
				if (node == Binds[i].Node && Binds[i].ListIndex == SelSourceIndx)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Vrací Bind pro zadaný XmlNode
		/// </summary>
		private Bind GetBind(System.Xml.XmlNode node)
		{
			for (int i = 0; i < Binds.Count; i++)
			{
				// XmlNodes are compared by reference, so Binds must hold nodes from this same
				// template document. The first match wins.
				if (node == Binds[i].Node)
					return Binds[i];
			}
			return null;
		}

		private void ImportSchemaForm_Load(object sender, System.EventArgs e)
		{
			// The header format comes from the language manager, with SelSourceLabel filling its
			// placeholder.
			tpHeader.Text = string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(LangID.E_SCHEMAIMPORTFORMAT_HDR), SelSourceLabel);

			cbSource.Items.Clear();
			// Combo positions follow SourceCSV order, and that position is what Bind.ListIndex
			// stores.
			cbSource.Items.AddRange(_SourceCSV);

			// The entry key is used as an XPath relative to the document element. If nothing
			// matches, the tree is not rebuilt.
			System.Xml.XmlNode node = _ExchangeTemplates.Document.DocumentElement.SelectSingleNode(_SelectedEntry.Key.ToString());
			if (node != null)
			{
				treeTemplate.Nodes.Clear();
				AssignNodeToTree(node, this.treeTemplate.Nodes, null);
			}
			// Runs even when no matching node was found and the tree kept its old contents.
			treeTemplate.ExpandAll();
		}


		/// <summary>
		/// Pre-order walk that appends the Tag of node and of every checked descendant to
		/// treebinds.
		/// </summary>
		private void GetCheckedNodes(System.Windows.Forms.TreeNode node, List<TreeBind> treebinds)
		{
			if (node.Checked)
				treebinds.Add((TreeBind)node.Tag);

			foreach (System.Windows.Forms.TreeNode tnode in node.Nodes)
			{
				GetCheckedNodes(tnode, treebinds);
			}
		}

		/// <summary>
		/// Filled only by ReadBinds when OK is clicked. It starts empty for each form instance.
		/// </summary>
		private List<Bind> _SavedBinds = new List<Bind>();
		public List<Bind> SavedBinds
		{
			get { return _SavedBinds; }
		}

		/// <summary>
		/// Pre-order walk, so parents come before their children in SavedBinds.
		/// </summary>
		private void ReadBinds(System.Windows.Forms.TreeNode treeNode)
		{
			// Binds to every column are collected, not only the checked ones, so links to other
			// columns go back to the caller too.
			TreeBind tr = (TreeBind)treeNode.Tag;
			if (tr.Bind != null)
				_SavedBinds.Add(tr.Bind);
			foreach (TreeNode node in treeNode.Nodes)
			{
				this.ReadBinds(node);
			}
		}

		/// <summary>
		/// The button's DialogResult is OK, so the dialog closes with OK once this handler has
		/// filled SavedBinds.
		/// </summary>
		private void button2_Click(object sender, System.EventArgs e)
		{
			// Load adds at most one root, so reading Nodes[0] covers the whole tree.
			if (treeTemplate.Nodes.Count > 0)
				ReadBinds(treeTemplate.Nodes[0]);			
		}
		

		/// <summary>
		/// Column labels. A label's position here is the ListIndex stored in a Bind.
		/// </summary>
		private String[] _SourceCSV;
		public String[] SourceCSV
		{
			get { return _SourceCSV; }
			set { _SourceCSV = value; }
		}

		/// <summary>
		/// Gives the ListIndex of the first bind for node. For example, a bind with ListIndex 3
		/// gives 3.
		/// </summary>
		private int FindSource(System.Xml.XmlNode node)
		{
			for (int i = 0; i < Binds.Count; i++)
			{
				if (Binds[i].Node == node)
					return Binds[i].ListIndex;
			}
			// -1 means the node is not bound to any column.
			return -1;
		}

		/// <summary>
		/// Passed as the root type to every TreeBind to resolve DataType.
		/// </summary>
		private Type _ImportType;
		public Type ImportType
		{
			get { return _ImportType; }
			set { _ImportType = value; }
		}

		/// <summary>
		/// Walks up from treeNode, itself included, to the nearest node whose DataType derives from
		/// ISObjectBase. It returns null when no such node is found, because the walk ends on a
		/// null parent.
		/// </summary>
		private TreeNode GetParentISObjectBase(TreeNode treeNode)
		{
			if (treeNode != null)
			{
				TreeBind tr = (TreeBind)treeNode.Tag;
				if (Quaretix.InShop.Misc.General.StaticFunctions.IsAncestorType(tr.DataType, typeof(ISObjectBase)))
				{
					return treeNode;
				}
				else
				{
					return GetParentISObjectBase(treeNode.Parent);
				}
			}
			else
				return treeNode;
		}

		private void treeTemplate_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
		}
		
		private void treeTemplate_BeforeCheck(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{						
			// A greyed node belongs to another column and cannot be checked here.
			if (e.Node.NodeFont == disabledFond)
				e.Cancel = true;
		}

		/// <summary>
		/// Runs for user clicks and for every Checked change made in code once the node is in the
		/// tree, including those in cbSource_SelectedIndexChanged and button4_Click.
		/// </summary>
		private void treeTemplate_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			treeTemplate.SelectedNode = e.Node;
			e.Node.NodeFont = e.Node.Checked ? CheckedFond : treeTemplate.Font;
			TreeBind tr = (TreeBind)e.Node.Tag;
			if (e.Node.Checked)
			{
				// Checking always replaces any earlier Bind with a fresh one for the current
				// column.
				tr.Bind = new Bind(tr.Node, SelSourceIndx);
				tr.Bind.XmlName = tr.Name;
				// SelSourceIndx must be a valid index into SourceCSV. Otherwise this assignment
				// throws.
				cbSource.SelectedIndex = SelSourceIndx;//nastaveni i v comso combo				
			}
			else
			{
				tr.Bind = null;
				// Setting -1 re-enters cbSource_SelectedIndexChanged, which ignores -1.
				cbSource.SelectedIndex = -1;
			}

			treeTemplate.SelectedNode = e.Node;
		}		

		/// <summary>
		/// Bold font marking nodes bound to the current column. It is created once in the
		/// constructor.
		/// </summary>
		private Font CheckedFond;

		private Font disabledFond;

		/// <summary>
		/// Unchecking a checked node raises AfterCheck, which also clears its Bind.
		/// </summary>
		private void button4_Click(object sender, System.EventArgs e)
		{
			if (treeTemplate.SelectedNode != null)
			{
				TreeBind tr = (TreeBind)treeTemplate.SelectedNode.Tag;
				tr.Bind = null;
				treeTemplate.SelectedNode.Checked = false;
				// The plain font is restored after unchecking so a formerly greyed node can be
				// checked again.
				treeTemplate.SelectedNode.NodeFont = treeTemplate.Font;
				treeTemplate.SelectedNode.ForeColor = treeTemplate.ForeColor;
				treeTemplate_AfterSelect(this, new TreeViewEventArgs(treeTemplate.SelectedNode));
			}
		}

		private void cbSource_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The -1 guard keeps the reset in AfterCheck from creating a bind.
			if ((treeTemplate.SelectedNode != null) && (cbSource.SelectedIndex > -1))
			{
				TreeBind tr = (TreeBind)treeTemplate.SelectedNode.Tag;
				if (tr.Bind == null)
				{
					tr.Bind = new Bind(tr.Node, cbSource.SelectedIndex);
					tr.Bind.XmlName = tr.Name;
					// A new link to another column is greyed before Checked is set, so the node
					// stays unchecked.
					if (tr.Bind.ListIndex != this._SelSourceIndx)
					{
						treeTemplate.SelectedNode.NodeFont = disabledFond;
						treeTemplate.SelectedNode.ForeColor = System.Drawing.SystemColors.GrayText;
					}
					treeTemplate.SelectedNode.Checked = (tr.Bind.ListIndex == this._SelSourceIndx);
				}
				else
				{
					// Choosing the column the node already has changes nothing.
					if (tr.Bind.ListIndex != cbSource.SelectedIndex)
					{
						tr.Bind.ListIndex = cbSource.SelectedIndex;
						// Setting Checked can raise AfterCheck, which nulls or replaces tr.Bind.
						// The saved reference is put back so the new ListIndex survives.
						Bind bind = tr.Bind;
						treeTemplate.SelectedNode.Checked = (tr.Bind.ListIndex == this._SelSourceIndx);
						tr.Bind = bind;
						// A node moved to another column gets disabledFond, so BeforeCheck will
						// block checking it.
						treeTemplate.SelectedNode.NodeFont = tr.Bind.ListIndex != this._SelSourceIndx ? disabledFond : treeTemplate.Font;
						treeTemplate.SelectedNode.ForeColor = tr.Bind.ListIndex != this._SelSourceIndx ? System.Drawing.SystemColors.GrayText : treeTemplate.ForeColor;						
						// Set a second time: when a greyed node moves to the current column, the
						// first check is cancelled by BeforeCheck. It only succeeds once the font
						// has been reset above.
						treeTemplate.SelectedNode.Checked = (tr.Bind.ListIndex == this._SelSourceIndx);
					}
				}
			}
		}

		/// <summary>
		/// Has CheckBoxes enabled. Every node's Tag must be a TreeBind, since the handlers cast it
		/// without a check.
		/// </summary>
		private System.Windows.Forms.TreeView treeTemplate;
		private System.Windows.Forms.ToolTip toolTip1;

		private void cbReferenceFields_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Disposes the designer container, which holds the tooltip.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. It wires the tree check and select events, the combo changes, button4
		/// and OK clicks, and Load.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.gpClientArea = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.treeTemplate = new System.Windows.Forms.TreeView();
			this.panel6 = new System.Windows.Forms.Panel();
			this.gpProperty = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
			this.button4 = new System.Windows.Forms.Button();
			this.txDataType = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.cbSource = new System.Windows.Forms.ComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.txDescription = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.panel = new System.Windows.Forms.Panel();
			this.gpObject = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
			this.cbReferenceFields = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.webBrowser1 = new System.Windows.Forms.WebBrowser();
			this.tpDesc = new Quaretix.InShop.Designer.GUI.Components.AVThinPanel();
			this.tpHeader = new Quaretix.InShop.Designer.GUI.Components.AVThickPanel();
			this.button2 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.gpClientArea.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel3.SuspendLayout();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.panel6.SuspendLayout();
			this.panel.SuspendLayout();
			this.SuspendLayout();
			this.gpClientArea.BackColor = System.Drawing.SystemColors.Control;
			this.gpClientArea.ColorGradientEnd = System.Drawing.SystemColors.Window;
			this.gpClientArea.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
			this.gpClientArea.Controls.Add(this.panel1);
			this.gpClientArea.Controls.Add(this.tpDesc);
			this.gpClientArea.Controls.Add(this.tpHeader);
			this.gpClientArea.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gpClientArea.DrawBottomLine = true;
			this.gpClientArea.DrawGradient = true;
			this.gpClientArea.DrawLeftLine = true;
			this.gpClientArea.DrawRightLine = true;
			this.gpClientArea.DrawTopLine = false;
			this.gpClientArea.FrameBottomColor = System.Drawing.Color.Gray;
			this.gpClientArea.FrameLeftColor = System.Drawing.Color.Gray;
			this.gpClientArea.FrameRightColor = System.Drawing.Color.Gray;
			this.gpClientArea.FrameTopColor = System.Drawing.Color.Gray;
			this.gpClientArea.GradientAngle = 90F;
			this.gpClientArea.HorizontalStringAlignment = System.Drawing.StringAlignment.Center;
			this.gpClientArea.Image = null;
			this.gpClientArea.ImageXPos = 9;
			this.gpClientArea.ImageYPos = 18;
			this.gpClientArea.Location = new System.Drawing.Point(7, 7);
			this.gpClientArea.Name = "gpClientArea";
			this.gpClientArea.Size = new System.Drawing.Size(490, 336);
			this.gpClientArea.TabIndex = 65;
			this.gpClientArea.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.Transparent;
			this.panel1.Controls.Add(this.panel3);
			this.panel1.Controls.Add(this.webBrowser1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 54);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(490, 282);
			this.panel1.TabIndex = 66;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.splitContainer1);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel3.Location = new System.Drawing.Point(0, 0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(490, 282);
			this.panel3.TabIndex = 67;
			// 
			// splitContainer1
			// 
			this.splitContainer1.BackColor = System.Drawing.Color.Transparent;
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.treeTemplate);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.panel6);
			this.splitContainer1.Panel2.Controls.Add(this.panel);
			this.splitContainer1.Size = new System.Drawing.Size(490, 282);
			this.splitContainer1.SplitterDistance = 245;
			this.splitContainer1.TabIndex = 67;
			// 
			// treeTemplate
			// 
			this.treeTemplate.CheckBoxes = true;
			this.treeTemplate.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeTemplate.Location = new System.Drawing.Point(0, 0);
			this.treeTemplate.Name = "treeTemplate";
			this.treeTemplate.Size = new System.Drawing.Size(245, 282);
			this.treeTemplate.TabIndex = 4;
			this.treeTemplate.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeTemplate_AfterCheck);
			this.treeTemplate.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeTemplate_BeforeCheck);
			this.treeTemplate.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeTemplate_AfterSelect);
			// 
			// panel6
			// 
			this.panel6.Controls.Add(this.gpProperty);
			this.panel6.Controls.Add(this.button4);
			this.panel6.Controls.Add(this.txDataType);
			this.panel6.Controls.Add(this.label7);
			this.panel6.Controls.Add(this.cbSource);
			this.panel6.Controls.Add(this.label6);
			this.panel6.Controls.Add(this.txDescription);
			this.panel6.Controls.Add(this.label5);
			this.panel6.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel6.Location = new System.Drawing.Point(0, 80);
			this.panel6.Name = "panel6";
			this.panel6.Size = new System.Drawing.Size(241, 202);
			this.panel6.TabIndex = 16;
			// 
			// gpProperty
			// 
			this.gpProperty.BackColor = System.Drawing.Color.Transparent;
			this.gpProperty.ColorGradientEnd = System.Drawing.Color.Transparent;
			this.gpProperty.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
			this.gpProperty.Dock = System.Windows.Forms.DockStyle.Top;
			this.gpProperty.DrawBottomLine = false;
			this.gpProperty.DrawGradient = true;
			this.gpProperty.DrawLeftLine = false;
			this.gpProperty.DrawRightLine = false;
			this.gpProperty.DrawTopLine = false;
			this.gpProperty.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.gpProperty.FrameBottomColor = System.Drawing.Color.Gray;
			this.gpProperty.FrameLeftColor = System.Drawing.Color.Gray;
			this.gpProperty.FrameRightColor = System.Drawing.Color.Gray;
			this.gpProperty.FrameTopColor = System.Drawing.Color.Gray;
			this.gpProperty.GradientAngle = 0F;
			this.gpProperty.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
			this.gpProperty.Image = null;
			this.gpProperty.ImageXPos = 1;
			this.gpProperty.ImageYPos = 0;
			this.gpProperty.Location = new System.Drawing.Point(0, 0);
			this.gpProperty.Name = "gpProperty";
			this.gpProperty.Size = new System.Drawing.Size(241, 18);
			this.gpProperty.TabIndex = 29;
			this.gpProperty.Text = "Vlastnost {0}";
			this.gpProperty.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
			// 
			// button4
			// 
			this.button4.Image = global::Quaretix.InShop.Designer.Modules.Exchange.Properties.Resources.delete;
			this.button4.Location = new System.Drawing.Point(186, 47);
			this.button4.Name = "button4";
			this.button4.Size = new System.Drawing.Size(29, 23);
			this.button4.TabIndex = 27;
			this.toolTip1.SetToolTip(this.button4, "Odstranění vazby na zdrojový sloupec");
			this.button4.UseVisualStyleBackColor = true;
			this.button4.Click += new System.EventHandler(this.button4_Click);
			// 
			// txDataType
			// 
			this.txDataType.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.txDataType.Location = new System.Drawing.Point(9, 99);
			this.txDataType.Name = "txDataType";
			this.txDataType.ReadOnly = true;
			this.txDataType.Size = new System.Drawing.Size(206, 20);
			this.txDataType.TabIndex = 25;
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(6, 83);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(58, 13);
			this.label7.TabIndex = 23;
			this.label7.Text = "Datový typ";
			// 
			// cbSource
			// 
			this.cbSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbSource.FormattingEnabled = true;
			this.cbSource.Location = new System.Drawing.Point(8, 49);
			this.cbSource.Name = "cbSource";
			this.cbSource.Size = new System.Drawing.Size(171, 21);
			this.cbSource.TabIndex = 21;
			this.cbSource.SelectedIndexChanged += new System.EventHandler(this.cbSource_SelectedIndexChanged);
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(8, 134);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(56, 13);
			this.label6.TabIndex = 17;
			this.label6.Text = "Popis pole";
			// 
			// txDescription
			// 
			this.txDescription.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.txDescription.Location = new System.Drawing.Point(8, 148);
			this.txDescription.Multiline = true;
			this.txDescription.Name = "txDescription";
			this.txDescription.ReadOnly = true;
			this.txDescription.Size = new System.Drawing.Size(207, 49);
			this.txDescription.TabIndex = 20;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(6, 33);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(88, 13);
			this.label5.TabIndex = 15;
			this.label5.Text = "Zdrojový sloupec";
			// 
			// panel
			// 
			this.panel.Controls.Add(this.gpObject);
			this.panel.Controls.Add(this.cbReferenceFields);
			this.panel.Controls.Add(this.label4);
			this.panel.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel.Location = new System.Drawing.Point(0, 0);
			this.panel.Name = "panel";
			this.panel.Size = new System.Drawing.Size(241, 80);
			this.panel.TabIndex = 8;
			// 
			// gpObject
			// 
			this.gpObject.BackColor = System.Drawing.Color.Transparent;
			this.gpObject.ColorGradientEnd = System.Drawing.Color.Transparent;
			this.gpObject.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
			this.gpObject.Dock = System.Windows.Forms.DockStyle.Top;
			this.gpObject.DrawBottomLine = false;
			this.gpObject.DrawGradient = true;
			this.gpObject.DrawLeftLine = false;
			this.gpObject.DrawRightLine = false;
			this.gpObject.DrawTopLine = false;
			this.gpObject.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.gpObject.FrameBottomColor = System.Drawing.Color.Gray;
			this.gpObject.FrameLeftColor = System.Drawing.Color.Gray;
			this.gpObject.FrameRightColor = System.Drawing.Color.Gray;
			this.gpObject.FrameTopColor = System.Drawing.Color.Gray;
			this.gpObject.GradientAngle = 0F;
			this.gpObject.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
			this.gpObject.Image = null;
			this.gpObject.ImageXPos = 1;
			this.gpObject.ImageYPos = 0;
			this.gpObject.Location = new System.Drawing.Point(0, 0);
			this.gpObject.Name = "gpObject";
			this.gpObject.Size = new System.Drawing.Size(241, 18);
			this.gpObject.TabIndex = 18;
			this.gpObject.Text = "Objekt {0}";
			this.gpObject.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
			// 
			// cbReferenceFields
			// 
			this.cbReferenceFields.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbReferenceFields.FormattingEnabled = true;
			this.cbReferenceFields.Location = new System.Drawing.Point(8, 38);
			this.cbReferenceFields.Name = "cbReferenceFields";
			this.cbReferenceFields.Size = new System.Drawing.Size(207, 21);
			this.cbReferenceFields.TabIndex = 17;
			this.toolTip1.SetToolTip(this.cbReferenceFields, "Referenční vlastnost pro svázání objektu se zdrojovými daty.");
			this.cbReferenceFields.SelectedIndexChanged += new System.EventHandler(this.cbReferenceFields_SelectedIndexChanged);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(6, 22);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(106, 13);
			this.label4.TabIndex = 16;
			this.label4.Text = "Referenční vlastnost";
			// 
			// webBrowser1
			// 
			this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.webBrowser1.Location = new System.Drawing.Point(0, 0);
			this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
			this.webBrowser1.Name = "webBrowser1";
			this.webBrowser1.Size = new System.Drawing.Size(490, 282);
			this.webBrowser1.TabIndex = 65;
			// 
			// tpDesc
			// 
			this.tpDesc.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
			this.tpDesc.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
			this.tpDesc.Dock = System.Windows.Forms.DockStyle.Top;
			this.tpDesc.DrawBottomLine = true;
			this.tpDesc.DrawGradient = true;
			this.tpDesc.DrawLeftLine = true;
			this.tpDesc.DrawRightLine = true;
			this.tpDesc.DrawTopLine = true;
			this.tpDesc.FrameBottomColor = System.Drawing.SystemColors.ControlDarkDark;
			this.tpDesc.FrameLeftColor = System.Drawing.SystemColors.ControlDarkDark;
			this.tpDesc.FrameRightColor = System.Drawing.SystemColors.ControlDarkDark;
			this.tpDesc.FrameTopColor = System.Drawing.Color.FromArgb(((int)(((byte)(212)))), ((int)(((byte)(208)))), ((int)(((byte)(200)))));
			this.tpDesc.GradientAngle = 90F;
			this.tpDesc.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
			this.tpDesc.Image = null;
			this.tpDesc.ImageXPos = 4;
			this.tpDesc.ImageYPos = 3;
			this.tpDesc.Location = new System.Drawing.Point(0, 25);
			this.tpDesc.Name = "tpDesc";
			this.tpDesc.Size = new System.Drawing.Size(490, 29);
			this.tpDesc.TabIndex = 64;
			this.tpDesc.Text = "Zatrhněte vlastnost, kterou chcete namapovat na vybraný sloupec zdrojového soboru" +
				"";
			this.tpDesc.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
			// 
			// tpHeader
			// 
			this.tpHeader.BackColor = System.Drawing.SystemColors.ControlDark;
			this.tpHeader.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
			this.tpHeader.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
			this.tpHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.tpHeader.DrawBottomLine = true;
			this.tpHeader.DrawGradient = false;
			this.tpHeader.DrawLeftLine = true;
			this.tpHeader.DrawRightLine = true;
			this.tpHeader.DrawTopLine = true;
			this.tpHeader.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.tpHeader.ForeColor = System.Drawing.Color.White;
			this.tpHeader.FrameBottomColor = System.Drawing.Color.Gray;
			this.tpHeader.FrameLeftColor = System.Drawing.Color.Gray;
			this.tpHeader.FrameRightColor = System.Drawing.Color.Gray;
			this.tpHeader.FrameTopColor = System.Drawing.Color.Gray;
			this.tpHeader.GradientAngle = 90F;
			this.tpHeader.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
			this.tpHeader.Image = null;
			this.tpHeader.ImageXPos = 4;
			this.tpHeader.ImageYPos = 3;
			this.tpHeader.Location = new System.Drawing.Point(0, 0);
			this.tpHeader.Name = "tpHeader";
			this.tpHeader.Size = new System.Drawing.Size(490, 25);
			this.tpHeader.TabIndex = 63;
			this.tpHeader.Text = "Definice importu sloupce {0}";
			this.tpHeader.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
			// 
			// button2
			// 
			this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.button2.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button2.Location = new System.Drawing.Point(421, 349);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(75, 23);
			this.button2.TabIndex = 1;
			this.button2.Text = "OK";
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// button1
			// 
			this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button1.Location = new System.Drawing.Point(340, 349);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 0;
			this.button1.Text = "Storno";
			this.button1.UseVisualStyleBackColor = true;
			// 
			// ImportSchemaForm
			// 
			this.ClientSize = new System.Drawing.Size(504, 383);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.gpClientArea);
			this.Name = "ImportSchemaForm";
			this.Padding = new System.Windows.Forms.Padding(7, 7, 7, 40);
			this.Text = "Definice importu";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.ImportSchemaForm_Load);
			this.gpClientArea.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.panel6.ResumeLayout(false);
			this.panel6.PerformLayout();
			this.panel.ResumeLayout(false);
			this.panel.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
