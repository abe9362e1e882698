/*
 * Builds specialised column-mapping nodes from XML configuration elements and chooses among them
 * through a factory. The root node reads its file-related attributes from its XML element only
 * when they are first asked for, and resolves its item type through the business core
 * configuration and reflection. Unique-ID and deleted-record nodes bind to fixed scalar types,
 * write no XML and read no children. The build-tree node checks its category children at
 * construction and records one name node, plus an optional code node, per depth. For each CSV row
 * it then builds a slash-separated category path and can carry names forward from earlier rows.
 */
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Reflection;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.DataExchange
{
    public class CSVRootNode : CSVNode
    {
        public const string IMPORTFILE_ATTR = "ImportFile";
        public const string INPUTFILE_ATTR = "csv:InputFile";
        public const string DEFAULTFILENAME_ATTR = "DefaultFileName";
        public const string DEFAULTFILECONTENT_ATTR = "DefaultFileContent";
        public const string ENABLEDEFAULTFILEUSAGE_ATTR = "EnableDefaultFileUsage";
        public const string TRANSFORMOBJECTTYPE_ATTR = "csv:TransformObjectType";
        public const string SHARETRANSFORMOBJECT_ATTR = "csv:ShareTransformObject";

        /// <summary>
        /// Cache fields for the lazy properties below: null (or a null bool?) means the attribute
        /// has not been read yet, so each attribute is read at most once after it yields a non-null
        /// value.
        /// </summary>
        private string _importFile = null;
        private string _inputFile = null;

        private string _defaultFileName;
        private string _defaultFileContent;
        /// <summary>
        /// Nullable so that "not read yet" can be told apart from a stored false.
        /// </summary>
        private bool? _enableDefaultFileUsage = null;

        private string _transformObjectType = null;
        private bool? _shareTransformObject = null;

        /// <summary>
        /// Filled from the "Bind" attribute in ReadXml, false when absent.
        /// </summary>
        public bool SetBindImportMode;
        /// <summary>
        /// Stays null when the attribute is missing or empty; otherwise it is parsed
        /// case-insensitively by ParseExchangeMode.
        /// </summary>
        public DataTransfer.EnumExchangeMode? ImportModeForInShop3Emulation;

        public CSVRootNode(XmlNode node, Quaretix.InShop.BusinessLayer.BusinessCore Core, string[] CSVLabels)
            : base(node, null, Core, CSVLabels)
        {
            // Runs after the base constructor, so SetBindImportMode and
            // ImportModeForInShop3Emulation are set once construction returns.
            ReadXml(node);
        }
        public CSVRootNode(XmlNode node, Quaretix.InShop.BusinessLayer.BusinessCore Core, string[] CSVLabels, bool Configure)
            : base(node, null, Core, CSVLabels, Configure)
        {
            ReadXml(node);
        }

        public string ImportFile
        {
            get
            {
                // After the first read the cached value is returned, so later edits to the XmlNode
                // attributes are not seen.
                if (this._importFile == null)
                    this._importFile = GetAttributeImportFile(this.XmlNode);
                return _importFile;
            }
        }

        public string InputFile
        {
            get
            {
                if (this._inputFile == null)
                    this._inputFile = GetAttributeInputFile(this.XmlNode);
                return _inputFile;
            }
        }
        
        public string DefaultFileName
        {
            get
            {
                if (this._defaultFileName == null)
                    this._defaultFileName = GetAttributeDefaultFileName(this.XmlNode);
                return _defaultFileName;
            }
        }
        public string DefaultFileContent
        {
            get
            {
                if (this._defaultFileContent == null)
                    this._defaultFileContent = GetAttributeDefaultFileContent(this.XmlNode);
                return _defaultFileContent;
            }
        }
        public bool EnableDefaultFileUsage
        {
            get
            {
                if (!this._enableDefaultFileUsage.HasValue)
                    this._enableDefaultFileUsage = GetAttributeEnableDefaultFileUsage(this.XmlNode);
                return _enableDefaultFileUsage.Value;
            }
        }

        public string TransformObjectType
        {
            get
            {
                if (this._transformObjectType == null)
                    this._transformObjectType = GetAttributeTransformObjectType(this.XmlNode);
                return _transformObjectType;
            }
        }

        public bool ShareTransformObject
        {
            get
            {
                if (!this._shareTransformObject.HasValue)
                    this._shareTransformObject = GetAttributeShareTransformObject(this.XmlNode);
                return _shareTransformObject.Value;
            }
        }

        /// <summary>
        /// Depends on GetObjectType having already set ItemType; the property name is the CLR type
        /// name of the item class.
        /// </summary>
        public override string PropertyName
        {
            get { return this.ItemType.Name; }
        }

        protected override void GetObjectType()
        {

            List<DefaultProps> defaultProps = null;
            // The object type name comes from the ISOBJECTTYPE attribute, or from the XML element
            // name when the attribute is absent, and is resolved through the business core.
            ISObjectType ISType = StaticFuncs.GetIsObjectType(this._Core, StaticFunctions.GetAttributeValue(this.XmlNode, ISOBJECTTYPE_ATTR, typeof(string), this.XmlNode.Name) as string, out defaultProps);
            // The configuration entry is looked up by the upper-cased ConfigName, so the keys in
            // BusinessObjects are expected in upper case.
            BusinessObjectConfig config = (BusinessObjectConfig)_Core.Config.BusinessObjects[ISType.ConfigName.ToUpper()];
            Assembly assembly = Assembly.Load(config.Assembly);
            // Assembly.GetType returns null when the named type is not in the loaded assembly, and
            // ItemType would then be null.
            this.ItemType = assembly.GetType(config.ItemType);
            this.SubType = this.ItemType;
        }

        public override XmlNode WriteXml(XmlNode ParentNode, string[] CSVFields, string name)
        {
            XmlNode Result = base.WriteXml(ParentNode, CSVFields, name);
            // Writes the same object type name that GetObjectType used, with the element name as
            // fallback, so the written configuration resolves to the same type when it is read
            // back.
            StaticFunctions.SetAttributeValue(Result, CSVNode.ISOBJECTTYPE_ATTR, StaticFunctions.GetAttributeValue(this.XmlNode, CSVNode.ISOBJECTTYPE_ATTR, typeof(string), this.XmlNode.Name));
            return Result;
        }
        /// <summary>
        /// Same as the override, but also stores a description attribute on the written element.
        /// </summary>
        public XmlNode WriteXml(XmlNode ParentNode, string[] CSVFields, string name, string Description)
        {
            XmlNode Result = base.WriteXml(ParentNode, CSVFields, name);
            StaticFunctions.SetAttributeValue(Result, CSVNode.ISOBJECTTYPE_ATTR, StaticFunctions.GetAttributeValue(this.XmlNode, CSVNode.ISOBJECTTYPE_ATTR, typeof(string), this.XmlNode.Name));
            StaticFunctions.SetAttributeValue(Result, CSVNode.DESCRIPTION_ATTR, Description);
            return Result;
        }

        private void ReadXml(XmlNode XmlNode)
        {
            this.SetBindImportMode = StaticFunctions.GetAttributeValue(XmlNode, "Bind", typeof(bool), false);
            // Enum.Parse throws ArgumentException when a non-empty value matches no
            // EnumExchangeMode member.
            ImportModeForInShop3Emulation = ParseExchangeMode(StaticFunctions.GetAttributeValue(XmlNode, "ImportModeForInShop3Emulation", typeof(string), null) as string);
        }

        /// <summary>
        /// Fills the ref arguments from the whole subtree below this node; they keep their incoming
        /// values when no matching element exists.
        /// </summary>
        public void FindPictureColumnNames(ref string PictureColumnName,ref string BigPictureColumnName)
        {
            FindPictureColumnNames(this, ref PictureColumnName, ref BigPictureColumnName);
        }
        /// <summary>
        /// Depth-first walk comparing element names case-insensitively; when several THUMBNAIL or
        /// PICTURE elements exist, the last one visited wins.
        /// </summary>
        protected static void FindPictureColumnNames(CSVNode Node, ref string PictureColumnName,  ref string BigPictureColumnName)
        {
            if (Node.XmlNode.Name.ToUpper() == "THUMBNAIL")
                PictureColumnName = Node.BindColumn;

            if (Node.XmlNode.Name.ToUpper() == "PICTURE")
                BigPictureColumnName = Node.BindColumn;

            if (Node.ChildNodes != null)
            {
                foreach (CSVNode ChildNode in Node.ChildNodes)
                {
                    FindPictureColumnNames(ChildNode, ref PictureColumnName, ref BigPictureColumnName);
                }
            }
        }

        DataTransfer.EnumExchangeMode? ParseExchangeMode(string ModeStr)
        {
            // Null or empty input gives null; any other value is matched to an enum member
            // ignoring case.
            return string.IsNullOrEmpty(ModeStr) ? null
                     : (DataTransfer.EnumExchangeMode?)Enum.Parse(typeof(DataTransfer.EnumExchangeMode),ModeStr,true);
        }

        public static string GetAttributeImportFile(XmlNode node)
        {
            // Defaults to the element name plus ".csv", e.g. an element named Products with no
            // ImportFile attribute yields "Products.csv".
            return StaticFunctions.GetAttributeValue(node, IMPORTFILE_ATTR, typeof(string), node.Name + ".csv") as string;
        }
        public static string GetAttributeInputFile(XmlNode node)
        {
            return StaticFunctions.GetAttributeValue(node, INPUTFILE_ATTR, typeof(string), string.Empty) as string;
        }
        public static bool GetAttributeEnableDefaultFileUsage(XmlNode node)
        {
            return StaticFunctions.GetAttributeValue(node, ENABLEDEFAULTFILEUSAGE_ATTR, typeof(bool), false);
        }
        public static string GetAttributeDefaultFileName(XmlNode node)
        {
            return StaticFunctions.GetAttributeValue(node, DEFAULTFILENAME_ATTR, typeof(string), string.Empty) as string;
        }
        public static string GetAttributeDefaultFileContent(XmlNode node)
        {
            return StaticFunctions.GetAttributeValue(node, DEFAULTFILECONTENT_ATTR, typeof(string), string.Empty) as string;
        }
        public static string GetAttributeTransformObjectType(XmlNode node)
        {
            return StaticFunctions.GetAttributeValue(node, TRANSFORMOBJECTTYPE_ATTR, typeof(string), string.Empty) as string;
        }
        public static bool GetAttributeShareTransformObject(XmlNode node)
        {
            // Defaults to true, unlike EnableDefaultFileUsage, which defaults to false.
            return (bool)StaticFunctions.GetAttributeValue(node, SHARETRANSFORMOBJECT_ATTR, typeof(bool), true);
        }
    }

    /// <summary>
    /// Column node holding a record's unique ID as a string; it is leaf-only and never written back
    /// to XML.
    /// </summary>
    public class CSVUniqueIDNode : CSVNode
    {
        public CSVUniqueIDNode(XmlNode node, CSVNode Parent, Quaretix.InShop.BusinessLayer.BusinessCore Core, string[] CSVLabels)
            : base(node, Parent, Core, CSVLabels)
        {
        }
        public CSVUniqueIDNode(XmlNode node, CSVNode Parent, Quaretix.InShop.BusinessLayer.BusinessCore Core, string[] CSVLabels, bool Configure)
            : base(node, Parent, Core, CSVLabels, Configure)
        {
        }

        public override string DisplayName
        {
            get
            {
                // Built once from the base display name and then cached in _displayName.
                if (this._displayName == string.Empty)
                {
                    this._displayName = string.Format("Unikátní ID [{0}]", base.DisplayName);
                }
                return this._displayName;
            }
        }
        protected override bool ReadChilds { get { return false; } }

        /// <summary>
        /// Returns null, so this node contributes no element when the configuration is written.
        /// </summary>
        public override XmlNode WriteXml(XmlNode ParentNode, string[] CSVFields, string name)
        {
            return null;
        }
        protected override void GetObjectType()
        {
            this.ItemType = typeof(string);
            this.SubType = this.ItemType;
        }
        protected override string GetOwnCSVName()
        {
            // Appends "_ID" to the CSV name or, when none is set, to the element name: element
            // "Product" gives "Product_ID", CSV name "Code" gives "Code_ID".
            return _CSVName == string.Empty ? this.XmlNode.Name + "_ID" : _CSVName + "_ID";
        }
    }

    /// <summary>
    /// Boolean column node whose column is located through BindDeletedColumn instead of the usual
    /// binding; it writes no XML and has no children.
    /// </summary>
    public class CSVDeletedRecordNode : CSVNode
    {
        public CSVDeletedRecordNode(XmlNode node, CSVNode Parent, Quaretix.InShop.BusinessLayer.BusinessCore Core, string[] CSVLabels)
            : base(node, Parent, Core, CSVLabels)
        {
        }

        public CSVDeletedRecordNode(XmlNode node, CSVNode Parent, Quaretix.InShop.BusinessLayer.BusinessCore Core, string[] CSVLabels, bool Configure)
            : base(node, Parent, Core, CSVLabels, Configure)
        {
        }

        public override string DisplayName
        {
            get
            {
                if (this._displayName == string.Empty)
                {
                    this._displayName = string.Format("Smazaný záznam [{0}]", base.DisplayName);
                }
                return this._displayName;
            }
        }
        public override XmlNode WriteXml(XmlNode ParentNode, string[] CSVFields, string name)
        {
            return null;
        }

        /// <summary>
        /// Compares BindDeletedColumn with each CSV header ignoring case and returns the first
        /// matching index, e.g. "Deleted" against ["code","DELETED"] gives 1. Returns -1 when no
        /// name is configured or nothing matches.
        /// </summary>
        protected override int FindBindColumn(string[] CSVLabels)
        {
            if (!string.IsNullOrEmpty(this.BindDeletedColumn))
            {
                for (int i = 0; i < CSVLabels.Length; i++)
                {
                    if (this.BindDeletedColumn.ToLower() == CSVLabels[i].ToLower())
                        return i;
                }

            }
            return -1;
        }

        protected override void GetObjectType()
        {
            this.ItemType = typeof(bool);
            this.SubType = this.ItemType;
        }
        protected override bool ReadChilds { get { return false; } }
    }

    /// <summary>
    /// Node whose category children describe one column per tree level; BuildLevelPath turns each
    /// CSV row into a path such as "Food/Fruit".
    /// </summary>
    public class CSVBuildTreeNode : CSVNode
    {
        /// <summary>
        /// When true, an empty category cell takes the name and code remembered from an earlier row
        /// at the same depth.
        /// </summary>
        public bool KeepPreviousCategory { get; set; }
        /// <summary>
        /// Number of usable levels, counted from depth 1 without gaps; 0 means there is no usable
        /// tree mapping.
        /// </summary>
        private int _maxDepth;

        private class CodeName
        {
            public string Code { get; set; }
            public string Name { get; set; }
            public CodeName(string code, string name)
            {
                Code = code;
                Name = name;
            }
        }
        /// <summary>
        /// Remembered category per level, index = depth counted from 0; kept across rows only when
        /// KeepPreviousCategory is set.
        /// </summary>
        private List<CodeName> _LastPath = new List<CodeName>();

        /// <summary>
        /// One entry per level, index = depth - 1: the name node, and the code node or null.
        /// </summary>
        private List<(CSVTreeCategoryNode categoryNode, CSVTreeCategoryNode categoryCodeNode)> _nodesForDepth ;

        public CSVBuildTreeNode(XmlNode node, CSVNode Parent, Quaretix.InShop.BusinessLayer.BusinessCore Core, string[] CSVLabels)
            : base(node, Parent, Core, CSVLabels)
        {
            // ReadXml must run first because Prepare reads KeepPreviousCategory.
            ReadXml(node);
            Prepare(CSVLabels);
        }

        /// <summary>
        /// Returns the first child category node with the given depth and code flag, or null.
        /// </summary>
        private CSVTreeCategoryNode findCategoryNode(int depth, bool asCodeNode)
        {
            foreach (CSVNode child in ChildNodes)
            {
                CSVTreeCategoryNode node = child as CSVTreeCategoryNode;
                if (node != null)
                {
                    if ((node.Depth == depth) && node.IsCodeNode == asCodeNode)
                        return node;
                }
            }
            return null;
        }

        public CSVBuildTreeNode(XmlNode node, CSVNode Parent, Quaretix.InShop.BusinessLayer.BusinessCore Core, string[] CSVLabels, bool Configure)
            : base(node, Parent, Core, CSVLabels, Configure)
        {
            ReadXml(node);
            Prepare(CSVLabels);
        }

        /// <summary>
        /// With no usable level this node reports no child binding, whatever the base class would
        /// report.
        /// </summary>
        public override bool HasChildBind => _maxDepth == 0 ? false 
                  : base.HasChildBind;
        

        /// <summary>
        /// A depth equal to the current path length appends. An existing depth is replaced only
        /// when the name differs ignoring case, and the deeper levels are dropped. Example: [A,B,C]
        /// with depth 1 set to "X" becomes [A,X]; "b" leaves it unchanged. Depths beyond the end or
        /// below 0 are ignored.
        /// </summary>
        public void SetLastCategoryInDepth(int depth, string code, string name)
        {
            if (depth == _LastPath.Count)
                _LastPath.Add(new CodeName(code, name));
            else if (depth < _LastPath.Count && (depth >= 0))
            {
                CodeName lastCN = _LastPath[depth];
                if (String.Compare(lastCN.Name, name, true) != 0)
                {
                    _LastPath[depth] = new CodeName(code, name);
                    truncateLastPath(depth + 1);
                }
            }
        }

        private void truncateLastPath(int length)
        {
            while (_LastPath.Count > length)
                _LastPath.RemoveAt(_LastPath.Count - 1);
        }

        private void ReadXml(XmlNode XmlNode)
        {
            KeepPreviousCategory = StaticFunctions.GetAttributeValue(XmlNode, "csv:KeepPreviousCategory", typeof(bool), false);
        }

        private void Prepare(string[] CSVLabels)
        {
            // Scans children in order. Each non-code category node must be bound to a column
            // present in CSVLabels (exact match) and have exactly depth _maxDepth+1; the first
            // node failing either test stops the scan. Depths 1,2,4 give _maxDepth 2; depths
            // listed as 2,1 give 0.
            foreach (CSVNode node in ChildNodes)
            {
                if (node is CSVTreeCategoryNode)
                {
                    CSVTreeCategoryNode categoryNode = (CSVTreeCategoryNode)node;
                    if (!categoryNode.IsCodeNode)
                    {
                        if (node.Bind != null)
                        {
                            bool isColumnCategoryName = (Array.IndexOf(CSVLabels, node.BindColumn) >= 0);
                            if (!isColumnCategoryName)
                            {
                                break;
                            }
                            if (categoryNode.Depth == _maxDepth + 1)
                                _maxDepth = categoryNode.Depth;
                            else
                            {
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }


            _nodesForDepth = new  List<(CSVTreeCategoryNode categoryNode, CSVTreeCategoryNode categoryCodeNode)>();

            // Every counted level needs a bound name node, otherwise ECSVReadConfig is thrown; an
            // unbound code node is treated as absent.
            for (int depth = 1; depth <= _maxDepth; depth++)
            {
                CSVTreeCategoryNode categoryNode = findCategoryNode(depth, false);
                CSVTreeCategoryNode codeCategoryNode = findCategoryNode(depth, true);
                if (categoryNode == null || categoryNode.Bind == null)
                    throw new ECSVReadConfig(string.Format("Chyba v konfiguraci CSVBuildTreeNode. Nenalezen uzel kategorie pro hloubku {0}", depth));

                if (codeCategoryNode != null && codeCategoryNode.Bind == null)
                    codeCategoryNode = null;
                _nodesForDepth.Add((categoryNode, codeCategoryNode));
            }

            if ((_maxDepth > 0) && this.KeepPreviousCategory)
            {            
                ParentNode.ProcessChildrenForEmptyUniqueID = true; //u rodice musi byt nastaveno zpracovani potomku i kdyz je CodeName prazdny a domnelem ID
            }
        }

        /// <summary>
        /// Called once per CSV row; the result joins the levels with "/", and a level with a
        /// non-empty code is prefixed by "code::", e.g. "F1::Food/Fruit".
        /// </summary>
        public string BuildLevelPath(LumenWorks.Framework.IO.Csv.CsvReader csvReader)
        {
            // Without KeepPreviousCategory the path starts empty for every row, so
            // SetLastCategoryInDepth only appends.
            if (!this.KeepPreviousCategory)
                _LastPath.Clear();

            StringBuilder result = new StringBuilder(250);

            for (int depth = 0; depth < _maxDepth; depth++)
            {
                (CSVTreeCategoryNode categoryNode, CSVTreeCategoryNode categoryCodeNode) = _nodesForDepth[depth];
      
                string code = string.Empty;
                string name = csvReader[categoryNode.BindColumn];
                name = name.Trim();

                // Example with KeepPreviousCategory: row one "Food","Fruit" gives "Food/Fruit";
                // row two "","Veg" reuses "Food" and gives "Food/Veg".
                if (this.KeepPreviousCategory && (string.IsNullOrEmpty(name) && (depth < this._LastPath.Count)))
                {
                    CodeName cn = _LastPath[depth];
                    name = cn.Name;
                    code = cn.Code;
                }

                // The first empty level ends the path, so deeper cells are ignored even when they
                // are filled.
                if (string.IsNullOrEmpty(name))
                {
                    break;
                }

                // Records the level before the code column is read, so the path is updated even
                // when this row has no code.
                SetLastCategoryInDepth(depth, code, name);

                // The separator goes only between levels, never at the start.
                if (depth > 0)
                    result.Append('/');
                if (categoryCodeNode != null && categoryCodeNode.Bind != null)
                {
                    // When a code column exists, this row's cell replaces any inherited code; an
                    // empty cell adds no prefix.
                    code = csvReader[categoryCodeNode.BindColumn];
                    if (!string.IsNullOrEmpty(code))
                    {
                        result.Append(code);
                        result.Append("::");
                    }
                }
                result.Append(name);
            }
            return result.ToString();
        }
    }

    /// <summary>
    /// Leaf node for one tree level, holding either the category name or, when flagged, its code.
    /// </summary>
    public class CSVTreeCategoryNode : CSVNode
    {
        /// <summary>
        /// Level of this category, 1-based; defaults to 1 when the depth attribute is missing.
        /// </summary>
        public int Depth { get; set; }
        public bool IsCodeNode { get; set; } = false;
        public CSVTreeCategoryNode(XmlNode node, CSVNode Parent, Quaretix.InShop.BusinessLayer.BusinessCore Core, string[] CSVLabels)
          : base(node, Parent, Core, CSVLabels)
        {
            ReadXml(node);
        }

        public CSVTreeCategoryNode(XmlNode node, CSVNode Parent, Quaretix.InShop.BusinessLayer.BusinessCore Core, string[] CSVLabels, bool Configure)
            : base(node, Parent, Core, CSVLabels, Configure)
         {
          ReadXml(node);
        }

        protected override bool ReadChilds => false;

        protected override void GetObjectType()
        {
            this.ItemType = typeof(string);
            this.SubType = typeof(string);
        }

        private void ReadXml(XmlNode node)
        {
            // The node counts as a code node whenever the category-code attribute has any
            // non-empty value.
            this.IsCodeNode = !string.IsNullOrEmpty(StaticFunctions.GetAttributeValue(node, TREE_CATEGORYCODE_ATTR)); ;
            this.Depth = StaticFunctions.GetAttributeValue(node, CSVNode.TREE_DEPTH_ATTR, 1);
        }
    }

    static class CSVNodeFactory
    {
        //vybere a vytvori vhodny objekt, musi byt v jednom assembly s datovou tridou
        public static CSVNode CreateCSVNode(XmlNode node, CSVNode Parent, Quaretix.InShop.BusinessLayer.BusinessCore Core, string[] CSVLabels, bool Configure)
        {
            // The attribute must both exist and be true; a false value falls through to the other
            // cases.
            if (StaticFunctions.GetAttributeExists(node, "csv:BuildTree"))
            {
                bool buildTree = StaticFunctions.GetAttributeValue(node, "csv:BuildTree", false);
                if (buildTree)
                    return new CSVBuildTreeNode(node, Parent, Core, CSVLabels, Configure);
            }

            // Only children of a build-tree node with a positive csv:TreeCategoryDepth become
            // category nodes; depth 0 or a missing depth yields a plain CSVNode.
            if (Parent is CSVBuildTreeNode)
            {
                int nodeDepth = StaticFunctions.GetAttributeValue(node, "csv:TreeCategoryDepth", 0);
                if (nodeDepth > 0)
                   return new CSVTreeCategoryNode(node, Parent, Core, CSVLabels, Configure);
            }
            return new CSVNode(node, Parent, Core, CSVLabels, Configure);
        }

    }
}
