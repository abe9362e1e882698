using System.Xml;

namespace Quaretix.InShop.BusinessLayer.DataExchangeConfig
{
    /// <summary>
    /// An exchange configuration: the tree of exchanged objects and properties under its root item.
    /// Read from a config element (e.g. &lt;PRODUCTS XmlFile="products.xml" Bind="true"&gt; with one
    /// child element per exchanged property): its attributes set the settings of the same name
    /// (ImportMode sets ImportModeEnum), the element itself is the root item.
    /// </summary>
    public class ExchConfig
    {
        public ExchConfigItem RootItem { get; set; } = new ExchConfigItem();

        public ExchConfig()
        {
        }

        /// <summary>
        /// The config element of the node's name in the file (the document element or a child of it).
        /// </summary>
        public ExchConfig(string fileName, string activeNode)
            : this(Load(fileName), activeNode)
        {
        }

        public ExchConfig(XmlDocument document, string activeNode)
            : this(FindNode(document, activeNode))
        {
        }

        public ExchConfig(XmlNode node)
        {
            if (node == null)
                throw new System.ArgumentNullException("node", "The exchange config element is missing.");
            // the data file: XmlFile, else the import's file (ImportFile, DataExchanger.IMPORTFILE_ATTR), else the name
            XmlFile = node.Attributes?["ImportFile"]?.Value ?? node.Name;
            ExchConfigItem.SetFromAttributes(this, node);
            XmlAttribute importMode = node.Attributes["ImportMode"];
            if (importMode != null)
                ImportModeEnum = (ExchConfigItem.EnumItemImportMode)System.Enum.Parse(typeof(ExchConfigItem.EnumItemImportMode), importMode.Value, true);
            RootItem = ExchConfigItem.FromXml(node);
        }

        private static XmlDocument Load(string fileName)
        {
            XmlDocument document = new XmlDocument();
            document.Load(fileName);
            return document;
        }

        private static XmlNode FindNode(XmlDocument document, string activeNode)
        {
            if (string.IsNullOrEmpty(activeNode) || document.DocumentElement.Name == activeNode)
                return document.DocumentElement;
            return document.DocumentElement[activeNode] ?? document.DocumentElement.SelectSingleNode("*/" + activeNode);
        }

        /// <summary>
        /// Objects are bound to existing ones by their external id.
        /// </summary>
        public bool Bind { get; set; }

        public bool IsDisabled { get; set; }

        public bool DisableChangeMark { get; set; }

        public bool ExportFilesDisabled { get; set; }

        public bool SkipIfSourceFileMissing { get; set; }

        public bool MoreCollectionsInOneFile { get; set; }

        public ExchConfigItem.EnumItemImportMode ImportModeEnum { get; set; }

        /// <summary>
        /// "onlyinsert"/"onlyadd", ...; the data file's own ImportType wins.
        /// </summary>
        public string ImportType { get; set; } = string.Empty;

        /// <summary>
        /// The data file (XmlFile, else ImportFile); the element's name when neither is given.
        /// </summary>
        public string XmlFile { get; set; }

        public bool PreImport { get; set; }
        public string PreImportAssembly { get; set; }
        public string PreImportClass { get; set; }
        public string PreImportMethod { get; set; }

        /// <summary>
        /// The data are transformed (XSLT) before the import.
        /// </summary>
        public bool Transformation { get; set; }
        public string TransformationFile { get; set; } = string.Empty;
        public string TransformationSchema { get; set; }
        public string TransformationAssembly { get; set; }
        public string TransformationExtensionObjectType { get; set; }
        public string TransformationExtensionObjectNamespace { get; set; }
        public string TransformationParameterName { get; set; }
        public string TransformationParameterNamespace { get; set; }
        public string TransformationParameterValue { get; set; }
        public string TransformationParameterType { get; set; }
    }
}
