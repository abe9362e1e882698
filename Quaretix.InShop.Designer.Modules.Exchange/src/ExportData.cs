/*
 * Holds the settings for one export and saves them to XML and restores them from it. ToXml writes
 * each setting as a child element under a given node, and LoadFromXml reads back the same element
 * names, so the two methods must change together. CopyTo copies the settings into another
 * instance. The IExchangeData members ExchangeName and ExchangeFileType only read ExportName and
 * ExportFile.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.UserFilters;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    /// <summary>
    /// information about data to export
    /// </summary>
    public class ExportData : IExchangeData
    {
        /// <summary>
        /// Profile used for export
        /// </summary>
        public ExportProfile SelectedProfile { get; set; }
        /// <summary>
        /// return type of export
        /// </summary>
        public EnumExchangeFile ExchangeFileType
        {
            // This reads the same field as ExportFile, so setting ExportFile also changes this
            // value.
            get { return _ExportFile; }
        }

        private string _ModuleGuid;
        public string ModuleGuid
        {
            get { return _ModuleGuid; }
            set { _ModuleGuid = value; }
        }

        public string ExchangeName
        {
            // This has no backing field of its own, so this value changes only when ExportName is
            // set.
            get { return ExportName; }
        }

        private string _ExportName;
        public string ExportName
        {
            get { return _ExportName; }
            set { _ExportName = value; }
        }

        public string ExportXmlSchemaID { get; set; }
        private XmlDocument _ExportXmlSchema;
        public XmlDocument ExportXmlSchema
        {
            get { return _ExportXmlSchema; }
            set { _ExportXmlSchema = value; }
        }

        private string _ExportlSchemaPath;
        public string ExportSchemaPath
        {
            get { return _ExportlSchemaPath; }
            set { _ExportlSchemaPath = value; }
        }
        private bool _WithFiles;
        public bool WithFiles
        {
            get { return _WithFiles; }
            set { _WithFiles = value; }
        }
        private EnumExchangeFile _ExportFile;
        public EnumExchangeFile ExportFile
        {
            get { return _ExportFile; }
            set { _ExportFile = value; }
        }
        private string _DestDir;
        public string DestDir
        {
            get { return _DestDir; }
            set { _DestDir = value; }
        }

        private string _IdiomSeparator;
        public string IdiomSeparator
        {
            get { return _IdiomSeparator; }
            set { _IdiomSeparator = value; }
        }

        private bool _ColumnLabelsEnabled;
        public bool ColumnLabelsEnabled
        {
            get { return _ColumnLabelsEnabled; }
            set { _ColumnLabelsEnabled = value; }
        }

        private bool _OnlySelectedLang;
        /// <summary>
        /// SelectedLang reads and writes this flag, which is saved and loaded under the element
        /// name OnlySelectedLang.
        /// </summary>
        public bool SelectedLang
        {
            get { return _OnlySelectedLang; }
            set { _OnlySelectedLang = value; }
        }

        private int _SelectedLangID;
        public int SelectedLangID
        {
            get { return _SelectedLangID; }
            set { _SelectedLangID = value; }
        }

        private string _ColumnSeparator;
        public string ColumnSeparator
        {
            get { return _ColumnSeparator; }
            set { _ColumnSeparator = value; }
        }

        /// <summary>
        /// When this is null, ToXml writes no encoding element. LoadFromXml replaces it only when a
        /// saved name matches an installed encoding.
        /// </summary>
        public System.Text.Encoding OutputEncoding { get; set; }

        private Filter _ExportFilter;
        public Filter ExportFilter
        {
            get { return _ExportFilter; }
            set { _ExportFilter = value; }
        }

        /// <summary>
        /// IDs of selected objects only
        /// </summary>
        public List<int> SelectedIDs { get; set; }

        /// <summary>
        /// On load, when the saved flag is absent, this is taken from whether XsltTemplate holds
        /// text.
        /// </summary>
        public bool UseXsltTransform { get; set; }
        public string XsltTemplate { get; set; }

        /// <summary>
        /// Forced output format
        /// </summary>
        public EnumExchangeFile? ForcedFormat { get; internal set; } = null;

        /// <summary>
        /// More collections in one file
        /// </summary>
        public bool MoreCollectionsInOneFile { get; internal set; } = false;

        /// <summary>
        /// This copies field by field, so target shares the filter, schema document and encoding
        /// objects with this instance instead of getting copies. SelectedProfile, SelectedIDs,
        /// ForcedFormat and MoreCollectionsInOneFile stay as they are on target.
        /// </summary>
        public void CopyTo(ExportData target)
        {
            target._ColumnLabelsEnabled = _ColumnLabelsEnabled;
            target._ColumnSeparator = _ColumnSeparator;
            target._DestDir = _DestDir;
            target._ExportFile = _ExportFile;
            target._ExportFilter = _ExportFilter;
            target._ExportlSchemaPath = _ExportlSchemaPath;
            target._ExportName = _ExportName;
            target._ExportXmlSchema = _ExportXmlSchema;
            target.ExportXmlSchemaID = ExportXmlSchemaID;
            target._IdiomSeparator = _IdiomSeparator;
            target._ModuleGuid = _ModuleGuid;
            target._OnlySelectedLang = _OnlySelectedLang;
            target._SelectedLangID = _SelectedLangID;
            target._WithFiles = _WithFiles;
            target.OutputEncoding = OutputEncoding;
            target.UseXsltTransform = UseXsltTransform;
            target.XsltTemplate = XsltTemplate;
        }

        /// <summary>
        /// This builds a new document whose only root element is ExportData and fills it through
        /// the virtual overload, so elements added by a derived class are included.
        /// </summary>
        public XmlDocument ToXml()
        {
            XmlDocument doc = new XmlDocument();
            XmlNode rootNode = doc.CreateElement("ExportData");
            doc.AppendChild(rootNode);
            ToXml(rootNode);

            return doc;
        }

        /// <summary>
        /// rootNode must belong to a document, because AppendNode creates elements through
        /// OwnerDocument, which is null when rootNode is itself an XmlDocument. A null string
        /// setting becomes an empty element, a boolean is written as True or False, and the enum is
        /// written by its name.
        /// </summary>
        public virtual void ToXml(XmlNode rootNode)
        {
            AppendNode(rootNode, "ExportFile", _ExportFile.ToString());
            AppendNode(rootNode, "DestDir", _DestDir);

            AppendNode(rootNode, "ColumnLabelsEnabled", _ColumnLabelsEnabled.ToString());
            AppendNode(rootNode, "ColumnSeparator", _ColumnSeparator);

            // The filter is written as a nested element only when one is set. When the element is
            // absent, LoadFromXml keeps whatever filter it already had.
            if (_ExportFilter != null)
            {
                XmlNode node = rootNode.OwnerDocument.CreateElement("ExportFilter");
                _ExportFilter.ToXml(node);
                rootNode.AppendChild(node);
            }

            AppendNode(rootNode, "ExportSchemaPath", _ExportlSchemaPath);
            AppendNode(rootNode, "ExportName", _ExportName);
            AppendNode(rootNode, "ExportXmlSchemaID", ExportXmlSchemaID);

            // The schema is stored as its markup text inside the element, escaped by InnerText,
            // and LoadFromXml parses it again.
            AppendNode(rootNode, "ExportXmlSchema", _ExportXmlSchema?.OuterXml);
            AppendNode(rootNode, "XsltTemplate", XsltTemplate);
            AppendNode(rootNode, "UseXsltTransform", UseXsltTransform);
            AppendNode(rootNode, "IdiomSeparator", _IdiomSeparator);
            AppendNode(rootNode, "ModuleGuid", _ModuleGuid);
            AppendNode(rootNode, "OnlySelectedLang", _OnlySelectedLang);
            AppendNode(rootNode, "SelectedLangID", _SelectedLangID);
            AppendNode(rootNode, "WithFiles", _WithFiles);
            // The encoding is saved by its EncodingName. On load that text is looked up among
            // the installed encodings.
            if (OutputEncoding != null)
                AppendNode(rootNode, "OutputEncoding", OutputEncoding.EncodingName);
        }

        /// <summary>
        /// This reads the element names that ToXml writes. When an element is missing, the flags
        /// get fallback values and no error is raised. ExportFilter, ExportXmlSchema and
        /// OutputEncoding keep their current values when their data is absent, and so does
        /// SelectedLangID when no Infrastructure is available.
        /// </summary>
        public virtual void LoadFromXml(XmlNode rootNode)
        {
            string exportFileStr = StaticFunctions.GetNodeValue(rootNode, "ExportFile");
            // On a missing or unknown name, TryParse still assigns the field and sets it to the
            // enum's default value.
            Enum.TryParse(exportFileStr, out _ExportFile);
            DestDir = StaticFunctions.GetNodeValue(rootNode, "DestDir");

            _ColumnLabelsEnabled = StaticFunctions.BoolFromString(StaticFunctions.GetNodeValue(rootNode, "ColumnLabelsEnabled"), false);
            _ColumnSeparator = StaticFunctions.GetNodeValue(rootNode, "ColumnSeparator");

            XmlNode exportFilterNode = StaticFunctions.GetNode(rootNode, "ExportFilter");
            if (exportFilterNode != null)
            {
                // A new Filter replaces any earlier one, so conditions are not merged.
                _ExportFilter = new Filter();
                _ExportFilter.LoadFromXml(exportFilterNode);
            }

            _ExportlSchemaPath = StaticFunctions.GetNodeValue(rootNode, "ExportSchemaPath");
            _ExportName = StaticFunctions.GetNodeValue(rootNode, "ExportName");
            ExportXmlSchemaID = StaticFunctions.GetNodeValue(rootNode, "ExportXmlSchemaID");

            string xmlSchemaStr = StaticFunctions.GetNodeValue(rootNode, "ExportXmlSchema");
            // An empty element leaves the previous schema in place. Malformed text makes LoadXml
            // throw an XmlException out of this method.
            if (!string.IsNullOrEmpty(xmlSchemaStr))
            {
                _ExportXmlSchema = new XmlDocument();
                _ExportXmlSchema.LoadXml(xmlSchemaStr);
            }
            XsltTemplate = StaticFunctions.GetNodeValue(rootNode, "XsltTemplate");
            // Example: a node that has a template but no UseXsltTransform element loads as true,
            // and a node with neither loads as false.
            UseXsltTransform = StaticFunctions.BoolFromString(StaticFunctions.GetNodeValue(rootNode, "UseXsltTransform"), !string.IsNullOrEmpty(XsltTemplate));

            _IdiomSeparator = StaticFunctions.GetNodeValue(rootNode, "IdiomSeparator");
            _ModuleGuid = StaticFunctions.GetNodeValue(rootNode, "ModuleGuid");

            _OnlySelectedLang = StaticFunctions.BoolFromString(StaticFunctions.GetNodeValue(rootNode, "OnlySelectedLang"), false);
            string SelectedLangIDStr = StaticFunctions.GetNodeValue(rootNode, "SelectedLangID");
            // Without Infrastructure, the saved language ID is ignored and the field keeps its
            // value. With it, an ID that does not convert is replaced by the default language ID.
            if (InstanceInfo.Infrastructure != null)
                _SelectedLangID = StaticFunctions.ConvertToInt(SelectedLangIDStr, InstanceInfo.Infrastructure.BusinessCore.GetDefaultLanguageID());

            // A missing WithFiles element loads as true, while the other flags fall back to false.
            _WithFiles = StaticFunctions.BoolFromString(StaticFunctions.GetNodeValue(rootNode, "WithFiles"), true);

            string outputEncodingStr = StaticFunctions.GetNodeValue(rootNode, "OutputEncoding");
            if (!string.IsNullOrEmpty(outputEncodingStr))
            {
                // Any exception raised while listing or creating encodings is swallowed, which
                // leaves OutputEncoding unchanged.
                try
                {
                    // An unknown name leaves OutputEncoding unchanged.
                    System.Text.Encoding encoding = Array.Find(System.Text.Encoding.GetEncodings(), item => item.GetEncoding().EncodingName == outputEncodingStr)?.GetEncoding();
                    if (encoding != null)
                        OutputEncoding = encoding;
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// The element is added even when value is null, so ToXml writes every element except
        /// ExportFilter and OutputEncoding each time. The element text comes from value.ToString().
        /// </summary>
        protected void AppendNode(XmlNode rootNode, string nodeName, object value)
        {
            XmlNode node = rootNode.OwnerDocument.CreateElement(nodeName);
            if (value != null)
                node.InnerText = value.ToString();
            rootNode.AppendChild(node);
        }
    }
}
