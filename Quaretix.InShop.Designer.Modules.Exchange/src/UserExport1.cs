/*
 * Implements a wizard page where the user picks an export template from a combo box, sees the
 * template's XML element tree as a checkbox tree, and turns the checked part into the export
 * schema held by ExportData. LoadConfig(IExchangeData) must run first: it stores the data object,
 * points the shared ExchangeTemplates instance at the template file and the combo, then calls the
 * second LoadConfig, which re-reads templates only when the file type or profile changed. Choosing
 * a combo entry rebuilds the tree. Check changes cascade through the tree and toggle the wizard's
 * Next button. The save, save-as and delete buttons edit the user's own templates, and
 * ValidateForm runs FillData to copy the checked nodes into ExportData.ExportXmlSchema.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Quaretix.InShop.Designer.GUI.Components;
using System.IO;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Misc;
using General = Quaretix.InShop.Misc.General;


namespace Quaretix.InShop.Designer.Modules.Exchange
{
  public partial class UserExport1 : UserControl, IWizzardItem
  {
    bool _CheckedChanged = false;
    string _MainNode = null;

    /// <summary>
    /// The XML template file is used for XML exports; the CSV file is used for CSV and for every
    /// other file type, as the switch in LoadConfig shows.
    /// </summary>
    const string XML_EXPORT_XML = "exchange_templates_xml.xml";
    const string XML_EXPORT_CSV = "exchange_templates.xml";

    /// <summary>
    /// Stays null until the second LoadConfig overload completes. Together with _shownProfile it
    /// decides whether templates must be read again.
    /// </summary>
    private EnumExchangeFile? _FileType = null; //posledni extctype
    /// <summary>
    /// Holds the profile name whose saved schema was last applied to the tree. A different selected
    /// profile forces a reload.
    /// </summary>
    string _shownProfile = string.Empty; // posledni pouzity Profil

    /// <summary>
    /// FillData copies this value into ExportData.ExportSchemaPath.
    /// </summary>
    private string fileExport;
    private string nameExport;

    /// <summary>
    /// Shared by all handlers here: it fills cbTemplates and holds the Document that template trees
    /// are built from. It also reads and writes the user's own templates.
    /// </summary>
    ExchangeTemplates exchangeTemplates = new ExchangeTemplates();

    const string SCHEMA_EXPORT_XML = "SCHEMA_EXCHANGE";
    const string SCHEMA_EXPORT_CSV = "SCHEMA_EXPORT_CSV";
    const string SCHEMA_EXPORT = "SCHEMA_EXPORT_XML";

    /// <summary>
    /// Reentrancy guard for treeView1_AfterCheck. The cascade sets Checked on other nodes, which
    /// raises AfterCheck again, and the flag makes those nested calls skip the cascade.
    /// </summary>
    bool _Checking = false;
    /// <summary>
    /// FillData sets this flag and ValidateForm reads it, so that an exception during filling keeps
    /// the wizard on this page.
    /// </summary>
    bool _FillFailed = false;

    private System.ComponentModel.IContainer components = null;


    public event EventHandler StateChanged;

    public bool CheckedChanged
    {
      get
      {
        return _CheckedChanged;
      }
      set
      {
        _CheckedChanged = value;
      }
    }

    public string Node
    {
      get
      {
        return _MainNode;
      }
      set
      {
        _MainNode = value;
      }
    }

    /// <summary>
    /// This page never blocks cancelling the wizard.
    /// </summary>
    public bool CancelAction()
    {
      return true;
    }

    public TreeView Tree
    {
      get
      {
        return this.treeView1;
      }
    }

    private ExportData _ExportData;

    internal ExportData ExportData
    {
      get
      {
        return _ExportData;
      }
      set
      {
        _ExportData = value;
      }
    }

    public UserExport1()
    {
      InitializeComponent();
    }

    /// <summary>
    /// The cast throws for any IExchangeData that is not an ExportData. That exception is logged
    /// and nothing else gets configured.
    /// </summary>
    public void LoadConfig(IExchangeData ExchangeData)
    {
      try
      {

        ExportData = (ExportData)ExchangeData;

        exchangeTemplates.Data = ExchangeData;

        string XsdSchemaName = string.Empty;
        switch (ExchangeData.ExchangeFileType)
        {
          case EnumExchangeFile.CSV:
            XsdSchemaName = XML_EXPORT_CSV;
            break;
          default:
            XsdSchemaName = XML_EXPORT_CSV;
            break;
          case EnumExchangeFile.XML:
            XsdSchemaName = XML_EXPORT_XML;
            break;
        }

        // For example, an XML export reads "ExchangeClient\exchange_templates_xml.xml" under the
        // installation root.
        exchangeTemplates.BuiltSchemaPath = System.IO.Path.Combine(InshopInstaller.GetRoot(), "ExchangeClient\\" + XsdSchemaName);
        exchangeTemplates.Combo = cbTemplates;
        exchangeTemplates.OnlyForOneLang = ExportData.SelectedLang;
        LoadConfig(ExportData.ExportName, ExportData.ExportFile, ExportData.SelectedLang);
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
      }
    }


    /// <summary>
    /// The templates are reloaded only on the first call, on a change of file type, or when the
    /// selected profile's name differs from _shownProfile. A repeat call with the same type and
    /// profile does nothing, so the user's check marks survive. The name parameter is not read.
    /// This overload relies on _ExportData having been set by the first overload.
    /// </summary>
    public void LoadConfig(string name, EnumExchangeFile fileType, bool OnlyForOneLang)
    {
      try
      {
        if (!_FileType.HasValue || _FileType != fileType || ( _ExportData.SelectedProfile != null && _ExportData.SelectedProfile.ProfileName != _shownProfile)){

          string prfSchemaId = string.Empty;
          if (_ExportData.SelectedProfile != null)
            prfSchemaId = _ExportData.SelectedProfile.ExportXmlSchemaID;

          exchangeTemplates.ReadXmlConfig(OnlyForOneLang, true, prfSchemaId);
          if (_ExportData.SelectedProfile != null)
          {
            _shownProfile = _ExportData.SelectedProfile.ProfileName;
            // For a schema built by FillData, FirstChild is the EXPORT element and its first child
            // is the copied top node. Its children are matched against the children of the tree's
            // root. If the tree has no nodes yet, Nodes[0] throws and the exception is logged, and
            // _FileType stays unset so the next call reloads.
            this.UncheckNodesNotInSchema(_ExportData.SelectedProfile.ExportXmlSchema.FirstChild.FirstChild, this.Tree.Nodes[0].Nodes);
          }
          _FileType = fileType;
        }
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
      }
    }


    /// <summary>
    /// Matches tree nodes to schema elements by the element name stored in each node's Tag. A node
    /// with no match is unchecked together with its whole subtree. A matched node recurses with the
    /// matched element. For example, if the profile saved only ORDER under the top node, a sibling
    /// CUSTOMER node and all its children become unchecked. Each Checked change also raises
    /// treeView1_AfterCheck.
    /// </summary>
    private void UncheckNodesNotInSchema(XmlNode rootNode, TreeNodeCollection Nodes)
    {

      foreach (TreeNode t in Nodes)
      {
        XmlElement nd = (XmlElement)t.Tag;
        XmlNode node = General.StaticFunctions.GetNode(rootNode, nd.Name);
        bool isInSchema = node != null;

        if (!isInSchema)
        {
          t.Checked = false;
          this.checkChilds(t);
        }
        else
        {
          this.UncheckNodesNotInSchema(node, t.Nodes);
        }
      }

    }

    /// <summary>
    /// Adds one tree node for the element, then recurses into element children only, skipping text
    /// and comments. An element rejected by TreeDisabled, mode "onlyimport" or the language filter
    /// is dropped with its entire subtree.
    /// </summary>
    private void AssignNodeToTree(XmlNode node, TreeNodeCollection Nodes, TreeNode ParentNode)
    {
      try
      {
        if (General.StaticFunctions.GetAttributeValue(node, "TreeDisabled", typeof(bool), false))
          return;

        string strMode = General.StaticFunctions.GetAttributeValue(node, "mode", typeof(string), "all");
        if (strMode == "onlyimport") // nebude se zobrazovat v export tree
          return;

        if (!this.NodeIsEnabledForLang(node))
          return;

        TreeNode tn = new TreeNode();

        // The label falls back from TreeName to Description and then to the element name.
        tn.Text = General.StaticFunctions.GetAttributeValue(node, "TreeName", string.Empty);
        if (string.IsNullOrEmpty(tn.Text))
          tn.Text = General.StaticFunctions.GetAttributeValue(node, "Description", string.Empty);
        if (string.IsNullOrEmpty(tn.Text))
          tn.Text = node.Name;

        bool Required = General.StaticFunctions.BoolFromString(General.StaticFunctions.GetAttributeValue(node, "Required"), false);

        tn.Tag = node;
        // Required nodes are only greyed. They remain checkable like any other node.
        if (Required)
          tn.ForeColor = SystemColors.GrayText;
        bool IsChecked = ParentNode != null && ParentNode.Checked;
        // A TreeChecked attribute overrides the inherited state. Under a checked parent, a child
        // without the attribute starts checked, while one with TreeChecked false stays unchecked.
        // The top node defaults to unchecked.
        tn.Checked = General.StaticFunctions.GetAttributeValue(node, "TreeChecked", typeof(bool), IsChecked);
        Nodes.Add(tn);

        for (int i = 0; i < node.ChildNodes.Count; i++)
        {
          XmlNode childNode = node.ChildNodes[i];

          if (childNode.NodeType != XmlNodeType.Element)
            continue;

          AssignNodeToTree(node.ChildNodes[i], tn.Nodes, tn);
        }


      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
      }


    }

    /// <summary>
    /// The TreeLangSelect value is compared case-insensitively. "all" shows the node only when
    /// every language is exported, "one" only when a single language is exported, and a missing or
    /// other value always shows it.
    /// </summary>
    private bool NodeIsEnabledForLang(XmlNode node)
    {
      string mode = General.StaticFunctions.GetAttributeValue(node, "TreeLangSelect", typeof(string), String.Empty);
      switch (mode.ToLower())
      {
        case "all":  // exportovat jen pokud uzivatel chce exportovat vsechny lang
          return !exchangeTemplates.OnlyForOneLang.Value;
        case "one":  // exportovat jen pokud uzivatel chce exportovat jen jeden jazyk
          return exchangeTemplates.OnlyForOneLang.Value;
        default:
          return true;
      }
    }


    /// <summary>
    /// Only the checked path is copied. An unchecked node is skipped with all its descendants,
    /// which is why CheckParent checks every ancestor of a checked node.
    /// </summary>
    public XmlDocument FillXmlSchema(XmlDocument document)
    {
      this.AssignNodeToNewDocument(this.treeView1.Nodes[0], document.DocumentElement);
      return document;
    }

    public XmlDocument FillXmlSchemaEx(XmlDocument document, string Name, out string nodeName)
    {
      nodeName = this.AssignNodeToNewDocumentEx(this.treeView1.Nodes[0], document.DocumentElement, true, Name);
      return document;
    }

    /// <summary>
    /// Unlike AssignNodeToNewDocument, this copies every node whatever its check state, and records
    /// the state in TreeChecked so AssignNodeToTree restores it when the template is reopened. The
    /// top element gets a name of "A" followed by 32 hex digits, and that name is returned. Its
    /// original element name is kept in ISOBJECTTYPE unless an attribute of that name already
    /// exists. For example, a top node tagged ORDERS, saved as "My", becomes an A-named element
    /// with ISOBJECTTYPE="ORDERS", Description="My" and TreeChecked="True".
    /// </summary>
    private string AssignNodeToNewDocumentEx(TreeNode treenode, XmlNode ParentNode, bool isTop, string Name)
    {
      string nodeName = null;
      XmlNode c;
      if (isTop)
      {
        // top node prejmenujeme proto, aby nebyl zaludeny jmeny jineho exportu
        c = ParentNode.OwnerDocument.CreateElement("A" + Guid.NewGuid().ToString("N"));
        nodeName = c.Name;

        XmlNode n;
        bool HasObjname = false;
        // Each attribute is imported one by one because the new element has a different name, so
        // the tag element itself cannot simply be imported.
        foreach (XmlAttribute atribut in ((XmlNode)treenode.Tag).Attributes)
        {
          n = c.OwnerDocument.ImportNode(atribut, false);
          if (n.Name.ToUpper() == "ISOBJECTTYPE")
            HasObjname = true;
          c.Attributes.Append(n as XmlAttribute);
        }

        if (!HasObjname)
        {
          n = c.OwnerDocument.CreateAttribute("ISOBJECTTYPE");
          n.Value = ((XmlNode)treenode.Tag).Name;
          c.Attributes.Append(n as XmlAttribute);
        }


        ParentNode.AppendChild(c);
      }
      else
        c = ParentNode.OwnerDocument.ImportNode((XmlNode)treenode.Tag, false);

      // The old attribute is removed first so the element carries exactly one TreeChecked value,
      // taken from the live tree state ("True" or "False").
      if (c.Attributes["TreeChecked"] != null)
        c.Attributes.RemoveNamedItem("TreeChecked");
      XmlAttribute attr = c.OwnerDocument.CreateAttribute("TreeChecked");
      attr.Value = treenode.Checked.ToString();
      c.Attributes.SetNamedItem(attr);

      if (isTop)
      {
        // For the top element only, the tree's label and the user's template name replace any
        // stored TreeName and Description.
        if (c.Attributes["TreeName"] != null)
          c.Attributes.RemoveNamedItem("TreeName");
        attr = c.OwnerDocument.CreateAttribute("TreeName");
        attr.Value = treenode.Text;
        c.Attributes.SetNamedItem(attr);


        if (c.Attributes["Description"] != null)
          c.Attributes.RemoveNamedItem("Description");
        attr = c.OwnerDocument.CreateAttribute("Description");
        attr.Value = Name;
        c.Attributes.SetNamedItem(attr);
      }

      ParentNode.AppendChild(c);

      for (int i = 0; i < treenode.Nodes.Count; i++)
      {
        this.AssignNodeToNewDocumentEx(treenode.Nodes[i], c, false, string.Empty);
      }

      return nodeName;
    }

    /// <summary>
    /// ImportNode is shallow, so each copy has only the attributes of its element, and children are
    /// added solely from checked tree nodes. An exception is caught inside the failing call, so the
    /// loop in the caller still continues with later siblings.
    /// </summary>
    private void AssignNodeToNewDocument(TreeNode tree, XmlNode ParentNode)
    {
      try
      {
        if (!tree.Checked)
          return;

        XmlNode c = ParentNode.OwnerDocument.ImportNode((XmlNode)tree.Tag, false);

        ParentNode.AppendChild(c);
        for (int i = 0; i < tree.Nodes.Count; i++)
        {
          this.AssignNodeToNewDocument(tree.Nodes[i], c);
        }
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
      }


    }

    /// <summary>
    /// Pushes the parent's check state down to every descendant. Each assignment raises AfterCheck,
    /// which only refreshes the Next button while _Checking is true.
    /// </summary>
    private void checkChilds(TreeNode Parent)
    {
      try
      {
        foreach (TreeNode n in Parent.Nodes)
        {
          n.Checked = Parent.Checked;
          checkChilds(n);
        }
      }

      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
      }
    }


    /// <summary>
    /// Checks every ancestor up to the root so a checked node is reachable in FillXmlSchema. This
    /// never unchecks anything.
    /// </summary>
    private void CheckParent(TreeNode node)
    {
      try
      {
        if (node.Parent != null)
        {
          node.Parent.Checked = true;
          CheckParent(node.Parent);
        }
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
      }
    }

    /// <summary>
    /// Prefixes the element names of ancestors below the root. For example, PRICE under ITEM (level
    /// 2) under ORDER (level 1) under the root gives "ITEM_PRICE", then "ORDER_ITEM_PRICE", and
    /// stops at the level-0 root. Element names from the Tags are used, not display texts.
    /// </summary>
    public static string GetCSVName(string Name, TreeNode treeNode)
    {
      if (treeNode.Parent != null && treeNode.Parent.Level != 0)
      {
        XmlNode parentNode = treeNode.Parent.Tag as XmlNode;
        Name = GetCSVName(parentNode.Name + "_" + Name, treeNode.Parent);
      }
      return Name;
    }

    /// <summary>
    /// Compares the proposed name case-insensitively with the display values of the combo entries.
    /// On a clash, or an empty name while any entry exists, it asks for another name and recurses
    /// until the name is unique or the user cancels. The ref parameter hands the final name back.
    /// With an empty combo, the loop never runs and any name counts as unique.
    /// </summary>
    private bool CheckDuplicityName(ref string stringID)
    {
      bool isUnique = true;
      for (int index = 0; index < cbTemplates.Items.Count; index++)
      {
        if (((ExchangeTemplates.MyDictEntry)cbTemplates.Items[index]).Value.ToLower() == stringID.ToLower() || stringID == string.Empty)
        {
          InputQueryForm inputQueryForm = new InputQueryForm();
          inputQueryForm.Text = inputQueryForm.ThinPanel.Text = "Uložení nové šablony exportu";
          inputQueryForm.TopMost = true;
          inputQueryForm.LabeledEdit.Text = stringID;
          inputQueryForm.LabeledEdit.Tag = "nova šablona";
          inputQueryForm.LabeledEdit.LabelText = "Šablona s vybraným názvem existuje!\nNázev šablony";
          inputQueryForm.ButtonOK.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(10 );
          inputQueryForm.ButtonCancel.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(13 );
          if (inputQueryForm.ShowDialog() == DialogResult.OK)
          {
            stringID = inputQueryForm.LabeledEdit.Text;
            isUnique = this.CheckDuplicityName(ref stringID);
          }
          else
            isUnique = false;
          break;
        }
      }
      return isUnique;
    }

    /// <summary>
    /// This reload passes no profile schema ID and leaves _FileType and _shownProfile unchanged.
    /// </summary>
    internal void RefreshXmlConfig(bool OnlyForOneLang)
    {
      try
      {
        exchangeTemplates.ReadXmlConfig(OnlyForOneLang);
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);

      }
    }

    /// <summary>
    /// Searches every depth and stops at the first checked node.
    /// </summary>
    private bool IsAnyNodeChecked(TreeView treeView)
    {
      foreach (TreeNode node in treeView.Nodes)
      {
        if (IsNodeCheckedRecursive(node))
          return true;
      }
      return false; // Nikdo není zaškrtnutý
    }

    private bool IsNodeCheckedRecursive(TreeNode node)
    {
      if (node.Checked)
        return true;

      foreach (TreeNode childNode in node.Nodes)
      {
        if (IsNodeCheckedRecursive(childNode))
          return true;
      }

      return false;
    }

    /// <summary>
    /// Next is enabled only while at least one node is checked. If the page is not hosted in a
    /// WizzForm, the as-cast yields null, and the resulting exception is logged.
    /// </summary>
    private void treeView1_AfterCheck(object sender, TreeViewEventArgs e)
    {
      try
      {
        if (!this._Checking)
        {
          this._Checking = true; //aby se neprovedl event i po vsech childech
          this.checkChilds(e.Node);
          if (e.Node.Checked)
            this.CheckParent(e.Node);
          this._Checking = false;
        }
        if (IsAnyNodeChecked(treeView1))
        {
          (this.ParentForm as WizzForm).NextButton.Enabled = true;
        }
        else
        {
          (this.ParentForm as WizzForm).NextButton.Enabled = false;            
        }
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
      }
    }

    private void treeView1_BeforeCheck(object sender, TreeViewCancelEventArgs e)
    {
    }

    private void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
    {

    }


    /// <summary>
    /// For XML exports the field name is the element name. Any other file type shows the
    /// underscore-joined column name from GetCSVName.
    /// </summary>
    private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
    {
      try
      {
        this.lTreeFieldName.Text = this.treeView1.SelectedNode.Text;
        XmlNode tag = this.treeView1.SelectedNode.Tag as XmlNode;

        if (ExportData.ExportFile == EnumExchangeFile.XML)
        {
          this.lFieldName.Text = tag.Name;
        }
        else
        {
          this.lFieldName.Text = GetCSVName(tag.Name, this.treeView1.SelectedNode);
        }

        this.lNodeDescript.Text = General.StaticFunctions.GetAttributeValue(tag, "TreeDescription", typeof(string), string.Empty);
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
      }
    }

    /// <summary>
    /// The entry key is used as an XPath relative to the template document's root. BeginUpdate
    /// suppresses redraws while the tree is rebuilt, and the finally block guarantees EndUpdate
    /// even if building throws. Built-in templates cannot be saved over or deleted.
    /// </summary>
    private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
    {
      try
      {
        if (this.cbTemplates.SelectedItem != null)
        {
          ExchangeTemplates.MyDictEntry entry = (ExchangeTemplates.MyDictEntry)this.cbTemplates.SelectedItem;
          XmlNode schema = exchangeTemplates.Document.DocumentElement.SelectSingleNode(entry.Key.ToString());
          if (schema != null)
          {
            this.Tree.BeginUpdate();
            try
            {
              this.Tree.Nodes.Clear();
              this.AssignNodeToTree(schema, this.Tree.Nodes, null);
            }
            finally
            {
              this.Tree.EndUpdate();
            }
          }
          this.Tree.ExpandAll();
          this.btnDeleteSchema.Enabled = !entry.BuiltIn;
          this.btnSaveSchema.Enabled = !entry.BuiltIn;
          this.Tree.TopNode = this.Tree.Nodes[0];
        }
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
      }
    }

    private void panel1_Paint(object sender, PaintEventArgs e)
    {

    }

    /// <summary>
    /// Sizes each button to its localized text, lays the buttons out left to right with 5-pixel
    /// gaps, and stretches the combo to the right edge of the delete button. For example, Save at
    /// Left 4 with a preferred width of 93 puts Save As at Left 102.
    /// </summary>
    private void UserExport1_Load(object sender, EventArgs e)
    {
      try
      {
        this.lblSelectExportSchema.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2795 );
        this.lblArray.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2799 ); 
        this.lblDocumentName.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2800 );
        this.lblDescription.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2801 );
        this.btnSaveSchema.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2796 );
        this.btnSaveSchema.Width = this.btnSaveSchema.PreferredSize.Width;
        this.btnSaveAs.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2797 );
        this.btnSaveAs.Width = this.btnSaveAs.PreferredSize.Width;
        this.btnDeleteSchema.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2798 );
        this.btnDeleteSchema.Width = this.btnDeleteSchema.PreferredSize.Width;

        this.btnSaveAs.Left = this.btnSaveSchema.Left + this.btnSaveSchema.PreferredSize.Width + 5;
        this.btnDeleteSchema.Left = this.btnSaveAs.Left + this.btnSaveAs.PreferredSize.Width + 5;
        this.cbTemplates.Width = this.btnDeleteSchema.Left - this.cbTemplates.Left + this.btnDeleteSchema.Width;
      }


      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);

      }
    }

    /// <summary>
    /// Removes the stored user template whose element name equals the entry key, then writes the
    /// templates back with an empty node name.
    /// </summary>
    private void btnDeleteSchema_Click(object sender, EventArgs e)
    {
      try
      {
        if (this.cbTemplates.SelectedItem != null)
        {
          ExchangeTemplates.MyDictEntry entry = (ExchangeTemplates.MyDictEntry)this.cbTemplates.SelectedItem;
          if (!entry.BuiltIn)
          {
            XmlDocument ownSchemas = exchangeTemplates.ReadOwnSchemas();
            foreach (XmlNode node in ownSchemas.DocumentElement.ChildNodes)
            {
              if (entry.Key == node.Name)
              {
                ownSchemas.DocumentElement.RemoveChild(node);
              }
            }
            exchangeTemplates.WriteOwnSchemas(ownSchemas, string.Empty);
          }
        }
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
      }
    }

    /// <summary>
    /// Save As: asks for a name, resolves clashes through CheckDuplicityName, appends a copy of the
    /// whole tree, and writes it with the generated top-element name.
    /// </summary>
    private void button1_Click(object sender, EventArgs e)
    {
      try
      {
        InputQueryForm inputQueryForm = new InputQueryForm();
        inputQueryForm.Text = inputQueryForm.ThinPanel.Text = "Uložení nové šablony exportu";
        inputQueryForm.TopMost = true;
        inputQueryForm.LabeledEdit.Text = "nova šablona";
        inputQueryForm.LabeledEdit.Tag = "nova šablona";
        inputQueryForm.LabeledEdit.LabelText = "zadejte název nové šablony";
        inputQueryForm.ButtonOK.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(10 );
        inputQueryForm.ButtonCancel.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(13 );
        if (inputQueryForm.ShowDialog() == DialogResult.OK)
        {
          string stringID = inputQueryForm.LabeledEdit.Text;
          if (this.CheckDuplicityName(ref stringID))
          {
            XmlDocument ownSchemas = exchangeTemplates.ReadOwnSchemas();
            // When no user templates exist yet, this creates an EXPORT root with a windows-1250
            // declaration. The declaration is inserted before the root so it stays the first
            // child.
            if (ownSchemas.DocumentElement == null)
            {
              XmlDeclaration newChild = ownSchemas.CreateXmlDeclaration("1.0", "windows-1250", null);
              ownSchemas.AppendChild(ownSchemas.CreateElement("EXPORT"));
              ownSchemas.InsertBefore(newChild, ownSchemas.DocumentElement);
            }
            string nodeName;
            ownSchemas = this.FillXmlSchemaEx(ownSchemas, stringID, out nodeName);
            exchangeTemplates.WriteOwnSchemas(ownSchemas, nodeName);
          }
        }
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
      }
    }

    /// <summary>
    /// Replaces the selected user template: the old element is removed by key, and the current tree
    /// is appended under a newly generated name with the same display value.
    /// </summary>
    private void btnSaveSchema_Click(object sender, EventArgs e)
    {
      try
      {
        if (this.cbTemplates.SelectedItem != null)
        {
          ExchangeTemplates.MyDictEntry entry = (ExchangeTemplates.MyDictEntry)this.cbTemplates.SelectedItem;
          if (!entry.BuiltIn)
          {
            string nodeName;
            XmlDocument ownSchemas = exchangeTemplates.ReadOwnSchemas();
            foreach (XmlNode node in ownSchemas.DocumentElement.ChildNodes)
            {
              if (entry.Key == node.Name)
              {
                ownSchemas.DocumentElement.RemoveChild(node);
              }
            }
            this.FillXmlSchemaEx(ownSchemas, entry.Value, out nodeName);
            exchangeTemplates.WriteOwnSchemas(ownSchemas, nodeName);
          }
        }
      }
      catch (Exception exc)
      {
        ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
      }
    }

    /// <summary>
    /// Builds the export schema from the tree. With no combo selection, entry is null, entry.Key
    /// throws, and _FillFailed becomes true.
    /// </summary>
    public void FillData()
    {
      _FillFailed = false;
      try
      {
        ExportData.ExportSchemaPath = fileExport;

        // Resetting to an empty EXPORT root discards the schema from any earlier call, so repeated
        // validation does not stack copies.
        ExportData.ExportXmlSchema.InnerXml = "<EXPORT />";
        ExchangeTemplates.MyDictEntry entry = (ExchangeTemplates.MyDictEntry)this.cbTemplates.SelectedItem;
        ExportData.ExportXmlSchemaID = entry.Key;
        ExportData.ExportXmlSchema = FillXmlSchema(ExportData.ExportXmlSchema);
       
        // The flag is read from the copied top element and defaults to false.
        ExportData.MoreCollectionsInOneFile = General.StaticFunctions.ConvertToBool(
          General.StaticFunctions.GetAttributeValue(ExportData.ExportXmlSchema.DocumentElement.FirstChild, "MoreCollectionsInOneFile" ), false);
      }
      catch (Exception exc)
      {
        _FillFailed = true;
        ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private System.Windows.Forms.Label lFieldName;
    private System.Windows.Forms.Panel panel4;
    private System.Windows.Forms.TreeView treeView1;
    private System.Windows.Forms.Panel panel3;
    private System.Windows.Forms.ComboBox cbTemplates;
    private System.Windows.Forms.Label lNodeDescript;
    private System.Windows.Forms.Button btnSaveAs;
    private System.Windows.Forms.Label lblDescription;
    private System.Windows.Forms.Label lblArray;
    private System.Windows.Forms.Label lblDocumentName;
    private System.Windows.Forms.Label lTreeFieldName;
    private System.Windows.Forms.Button btnDeleteSchema;
    private System.Windows.Forms.Button btnSaveSchema;
    private System.Windows.Forms.Label lblSelectExportSchema;

    /// <summary>
    /// Besides layout, this wires btnSaveAs to button1_Click, the combo to
    /// comboBox1_SelectedIndexChanged, and the tree's check and select events to the handlers
    /// above.
    /// </summary>
    private void InitializeComponent()
    {
      this.lFieldName = new System.Windows.Forms.Label();
      this.panel4 = new System.Windows.Forms.Panel();
      this.lTreeFieldName = new System.Windows.Forms.Label();
      this.lblArray = new System.Windows.Forms.Label();
      this.lNodeDescript = new System.Windows.Forms.Label();
      this.lblDocumentName = new System.Windows.Forms.Label();
      this.lblDescription = new System.Windows.Forms.Label();
      this.treeView1 = new System.Windows.Forms.TreeView();
      this.panel3 = new System.Windows.Forms.Panel();
      this.lblSelectExportSchema = new System.Windows.Forms.Label();
      this.btnDeleteSchema = new System.Windows.Forms.Button();
      this.btnSaveSchema = new System.Windows.Forms.Button();
      this.btnSaveAs = new System.Windows.Forms.Button();
      this.cbTemplates = new System.Windows.Forms.ComboBox();
      this.panel4.SuspendLayout();
      this.panel3.SuspendLayout();
      this.SuspendLayout();
      // 
      // lFieldName
      // 
      this.lFieldName.AutoSize = true;
      this.lFieldName.Location = new System.Drawing.Point(195, 38);
      this.lFieldName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.lFieldName.Name = "lFieldName";
      this.lFieldName.Size = new System.Drawing.Size(93, 20);
      this.lFieldName.TabIndex = 5;
      this.lFieldName.Text = "                     ";
      // 
      // panel4
      // 
      this.panel4.Controls.Add(this.lTreeFieldName);
      this.panel4.Controls.Add(this.lblArray);
      this.panel4.Controls.Add(this.lNodeDescript);
      this.panel4.Controls.Add(this.lblDocumentName);
      this.panel4.Controls.Add(this.lblDescription);
      this.panel4.Controls.Add(this.lFieldName);
      this.panel4.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panel4.Location = new System.Drawing.Point(0, 611);
      this.panel4.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.panel4.Name = "panel4";
      this.panel4.Size = new System.Drawing.Size(714, 126);
      this.panel4.TabIndex = 7;
      // 
      // lTreeFieldName
      // 
      this.lTreeFieldName.AutoSize = true;
      this.lTreeFieldName.Location = new System.Drawing.Point(195, 5);
      this.lTreeFieldName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.lTreeFieldName.Name = "lTreeFieldName";
      this.lTreeFieldName.Size = new System.Drawing.Size(89, 20);
      this.lTreeFieldName.TabIndex = 9;
      this.lTreeFieldName.Text = "                    ";
      // 
      // lblArray
      // 
      this.lblArray.AutoSize = true;
      this.lblArray.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238 )));
      this.lblArray.Location = new System.Drawing.Point(0, 5);
      this.lblArray.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.lblArray.Name = "lblArray";
      this.lblArray.Size = new System.Drawing.Size(52, 20);
      this.lblArray.TabIndex = 8;
      this.lblArray.Text = "Pole:";
      // 
      // lNodeDescript
      // 
      this.lNodeDescript.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lNodeDescript.Location = new System.Drawing.Point(96, 68);
      this.lNodeDescript.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.lNodeDescript.Name = "lNodeDescript";
      this.lNodeDescript.Size = new System.Drawing.Size(618, 58);
      this.lNodeDescript.TabIndex = 0;
      this.lNodeDescript.Text = "              ";
      // 
      // lblDocumentName
      // 
      this.lblDocumentName.AutoSize = true;
      this.lblDocumentName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238 )));
      this.lblDocumentName.Location = new System.Drawing.Point(0, 38);
      this.lblDocumentName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.lblDocumentName.Name = "lblDocumentName";
      this.lblDocumentName.Size = new System.Drawing.Size(178, 20);
      this.lblDocumentName.TabIndex = 7;
      this.lblDocumentName.Text = "Název v dokumentu:";
      // 
      // lblDescription
      // 
      this.lblDescription.AutoSize = true;
      this.lblDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238 )));
      this.lblDescription.Location = new System.Drawing.Point(0, 68);
      this.lblDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.lblDescription.Name = "lblDescription";
      this.lblDescription.Size = new System.Drawing.Size(62, 20);
      this.lblDescription.TabIndex = 6;
      this.lblDescription.Text = "Popis:";
      // 
      // treeView1
      // 
      this.treeView1.CheckBoxes = true;
      this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.treeView1.Location = new System.Drawing.Point(0, 114);
      this.treeView1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.treeView1.Name = "treeView1";
      this.treeView1.Size = new System.Drawing.Size(714, 497);
      this.treeView1.TabIndex = 9;
      this.treeView1.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterCheck);
      this.treeView1.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView1_BeforeCheck);
      this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
      // 
      // panel3
      // 
      this.panel3.BackColor = System.Drawing.Color.Transparent;
      this.panel3.Controls.Add(this.lblSelectExportSchema);
      this.panel3.Controls.Add(this.btnDeleteSchema);
      this.panel3.Controls.Add(this.btnSaveSchema);
      this.panel3.Controls.Add(this.btnSaveAs);
      this.panel3.Controls.Add(this.cbTemplates);
      this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
      this.panel3.Location = new System.Drawing.Point(0, 0);
      this.panel3.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.panel3.Name = "panel3";
      this.panel3.Size = new System.Drawing.Size(714, 114);
      this.panel3.TabIndex = 9;
      // 
      // lblSelectExportSchema
      // 
      this.lblSelectExportSchema.AutoSize = true;
      this.lblSelectExportSchema.Location = new System.Drawing.Point(4, 0);
      this.lblSelectExportSchema.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.lblSelectExportSchema.Name = "lblSelectExportSchema";
      this.lblSelectExportSchema.Size = new System.Drawing.Size(181, 20);
      this.lblSelectExportSchema.TabIndex = 5;
      this.lblSelectExportSchema.Text = "Vyberte schéma exportu";
      // 
      // btnDeleteSchema
      // 
      this.btnDeleteSchema.Image = global::Quaretix.InShop.Designer.Modules.Exchange.Properties.Resources.delete;
      this.btnDeleteSchema.Location = new System.Drawing.Point(207, 71);
      this.btnDeleteSchema.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.btnDeleteSchema.Name = "btnDeleteSchema";
      this.btnDeleteSchema.Size = new System.Drawing.Size(100, 35);
      this.btnDeleteSchema.TabIndex = 4;
      this.btnDeleteSchema.Text = "Smazat";
      this.btnDeleteSchema.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.btnDeleteSchema.UseVisualStyleBackColor = true;
      this.btnDeleteSchema.Click += new System.EventHandler(this.btnDeleteSchema_Click);
      // 
      // btnSaveSchema
      // 
      this.btnSaveSchema.Image = global::Quaretix.InShop.Designer.Modules.Exchange.Properties.Resources.save;
      this.btnSaveSchema.Location = new System.Drawing.Point(4, 71);
      this.btnSaveSchema.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.btnSaveSchema.Name = "btnSaveSchema";
      this.btnSaveSchema.Size = new System.Drawing.Size(93, 35);
      this.btnSaveSchema.TabIndex = 3;
      this.btnSaveSchema.Text = "Uložit";
      this.btnSaveSchema.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.btnSaveSchema.UseVisualStyleBackColor = true;
      this.btnSaveSchema.Click += new System.EventHandler(this.btnSaveSchema_Click);
      // 
      // btnSaveAs
      // 
      this.btnSaveAs.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
      this.btnSaveAs.Location = new System.Drawing.Point(96, 71);
      this.btnSaveAs.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.btnSaveAs.Name = "btnSaveAs";
      this.btnSaveAs.Size = new System.Drawing.Size(112, 35);
      this.btnSaveAs.TabIndex = 2;
      this.btnSaveAs.Text = "Uložit jako...";
      this.btnSaveAs.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.btnSaveAs.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.btnSaveAs.UseVisualStyleBackColor = true;
      this.btnSaveAs.Click += new System.EventHandler(this.button1_Click);
      // 
      // cbTemplates
      // 
      this.cbTemplates.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbTemplates.FormattingEnabled = true;
      this.cbTemplates.Location = new System.Drawing.Point(4, 29);
      this.cbTemplates.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.cbTemplates.Name = "cbTemplates";
      this.cbTemplates.Size = new System.Drawing.Size(330, 28);
      this.cbTemplates.TabIndex = 1;
      this.cbTemplates.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
      // 
      // UserExport1
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.Transparent;
      this.Controls.Add(this.treeView1);
      this.Controls.Add(this.panel3);
      this.Controls.Add(this.panel4);
      this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.Name = "UserExport1";
      this.Size = new System.Drawing.Size(714, 737);
      this.Load += new System.EventHandler(this.UserExport1_Load);
      this.panel4.ResumeLayout(false);
      this.panel4.PerformLayout();
      this.panel3.ResumeLayout(false);
      this.panel3.PerformLayout();
      this.ResumeLayout(false);

    }

    #region IWizzardItem Members

    bool IWizzardItem.ValidateForm()
    {
      // Exceptions inside FillData are logged, and the page then does not let the wizard continue.
      FillData();
      return !_FillFailed;
    }

    /// <summary>
    /// Always true; the Next button's enabled state is driven by treeView1_AfterCheck instead.
    /// </summary>
    public bool CanContinue
    {
      get { return true;}
    }

    public WizardPagesList Pages
    {
      get;
      set;
    }

    #endregion

  }
}
