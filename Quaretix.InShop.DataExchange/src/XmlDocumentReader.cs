/*
 * Reads a large XML file record by record instead of loading it as a full DOM. The constructor
 * reads only the root or collection element's name and attributes. Load or LoadAsync then walks
 * the record elements with an XPathReader and stores each record's outer XML in an
 * XmlCopyStoreList temporary file, so Load must run before any record access. After that,
 * DocumentElement carries only the root's name and attributes, and RecordNodes, getNode and
 * getNodeAsync rebuild record nodes from the stored text on demand. releaseNode forgets one
 * record, and Release deletes the temporary file.
 */
using System.Xml;
using System.IO;
using GotDotNet.XPath;
using System.Collections.Generic;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.Misc.Profiling;

namespace Quaretix.InShop.DataExchange {  
    public class XmlDocumentReader : System.Xml.XmlDataDocument, IXmlInshopDocumentReader, IAsyncXmlDocumentReader {
        private System.Xml.XmlElement _rootElement;
        private string rootElementName;
        private string recordElementName;
        private bool _moreCollectionsInXml;
        private string _rootNodeName;
        private string _actionName;

        private XmlDocument _doc = null;

        private bool _isStandardDocument = false;

        private XmlCopyStoreList _nodes;

        private int _loadedItems = 0;

        public XmlDocumentReader(string fileName, bool moreCollectionsInXml, string actionName, string rootNodeName) {
            _rootNodeName = rootNodeName;
            _actionName = actionName;
            _moreCollectionsInXml = moreCollectionsInXml;
            _rootElement = loadRootNode(fileName, moreCollectionsInXml, rootNodeName) as XmlElement;
        }

        /// <summary>
        /// Copies the attributes of the reader's current element into new attributes of the given
        /// document, keyed by the lower-cased name, which also becomes the attribute name. Two
        /// attributes that differ only in case make Dictionary.Add throw. Callers read reader.Name
        /// before this call, because afterwards the reader sits on an attribute.
        /// </summary>
        internal static Dictionary<string, XmlAttribute> getAttributes(XPathReader reader, XmlDocument document) {
            var res = new Dictionary<string, XmlAttribute>();
            if (reader.HasAttributes) {
                reader.MoveToFirstAttribute();
                for (int i = 0; i < reader.AttributeCount; i++) {
                    string attrName = reader.Name.ToLower();
                    XmlAttribute attr = document.CreateAttribute(attrName);
                    attr.Value = reader.Value;
                    res.Add(attrName, attr);
                    reader.MoveToNextAttribute();
                }
            }
            return res;
        }

        /// <summary>
        /// Same as getAttributes, except that each attribute value is awaited.
        /// </summary>
        internal static async System.Threading.Tasks.Task<Dictionary<string, XmlAttribute>> getAttributesAsync(XPathReader reader, XmlDocument document) {
            var res = new Dictionary<string, XmlAttribute>();
            if (reader.HasAttributes) {
                reader.MoveToFirstAttribute();
                for (int i = 0; i < reader.AttributeCount; i++) {
                    string attrName = reader.Name.ToLower();
                    XmlAttribute attr = document.CreateAttribute(attrName);
                    attr.Value = await reader.GetValueAsync();
                    res.Add(attrName, attr);
                    reader.MoveToNextAttribute();
                }
            }
            return res;
        }

        private Dictionary<string, XmlAttribute> getAttributes(XPathReader reader) {
            return getAttributes(reader, this);
        }

        private async System.Threading.Tasks.Task<Dictionary<string, XmlAttribute>> getAttributesAsync(XPathReader reader) {
            return await getAttributesAsync(reader, this);
        }

        private XmlNodeList getRecordNodes() {
            // Each call wraps the shared store in a new list whose nodes are created in this
            // document. Before Load, _nodes is null, so the list has Count 0.
            return new MyXmlNodeList(OwnerDocument, _nodes);
        }

        /// <summary>
        /// Builds the per-collection file name next to the input: data.xml with root node items
        /// gives data-items.xml, and a name without an extension ends in a dot. Load reads this
        /// file instead of the input, so it has to exist already.
        /// </summary>
        private string collectionFileName(string filename) {
            string fileDir = Path.GetDirectoryName(filename);
            string fileFilenameWithoutExtension = Path.GetFileNameWithoutExtension(filename);
            string fileFilenameExtension = Path.GetExtension(filename);
            if (!fileFilenameExtension.StartsWith(".")) fileFilenameExtension = "." + fileFilenameExtension;
            return Path.Combine(fileDir, fileFilenameWithoutExtension + "-" + this._rootNodeName + fileFilenameExtension);
        }

        /// <summary>
        /// Passes the name as both the tag and the initial outer-XML text of the XmlInshopElement
        /// and attaches the given attributes; no children are added.
        /// </summary>
        private XmlElement createEmptyElement(string name, Dictionary<string, XmlAttribute> attrs) {
            XmlInshopElement res = new XmlInshopElement(name, name, OwnerDocument);
            foreach (string s in attrs.Keys) {
                XmlAttribute attr = attrs[s];
                res.Attributes.SetNamedItem(attr);
            }
            return res;
        }

        public bool IsStandardDocument {
            get {
                return _isStandardDocument;
            }
        }

        /// <summary>
        /// In reader mode this returns the document itself, so created elements and record lists
        /// belong to the reader. XmlInshopElement.ChildNodes relies on this to find the reader.
        /// </summary>
        public override XmlDocument OwnerDocument {
            get {
                if (IsStandardDocument) return base.OwnerDocument;
                else {
                    return this;
                }
            }
        }

        public XmlNode loadRootNode(string fileName, bool moreCollectionsInXml, string rootNodeName) {
            var xpaths = new XPathCollection();
            string rf = "/*/*";
            xpaths.Add(rf);
            XPathReader reader;
            if (moreCollectionsInXml && !string.IsNullOrEmpty(rootNodeName)) {
                string subRf = string.Format("/*/{0}/*", rootNodeName);
                xpaths.Add(subRf);
            }
            reader = new XPathReader(fileName, xpaths);
            try {

                reader.MoveToContent();
                if (moreCollectionsInXml && !string.IsNullOrEmpty(rootNodeName)) {
                    reader.ReadUntilMatch();
                }
                string rootNodeName2 = reader.Name;
                Dictionary<string, XmlAttribute> rootAttrs = this.getAttributes(reader);
                return createEmptyElement(rootNodeName2, rootAttrs);
            } finally {
                reader.Close();
            }
        }

        public bool ServerMode { get; set; }

        public event ProgressEventHandler OnProgress;

        /// <summary>
        /// Reads the input with an XPathReader that skips comments and whitespace and does not
        /// check characters. Each matched record is read as outer XML, parsed once under a
        /// temporary data element to get its name, and appended to the store as text. LockFile then
        /// switches the store to reading, even when reading fails.
        /// </summary>
        public override void Load(string filename) {
            using (Profiler.Profile(this, null, Path.GetFileName(filename))) {
                var settings = new XmlReaderSettings();
                settings.IgnoreComments = true;
                settings.IgnoreWhitespace = true;
                settings.CheckCharacters = false;

                string inFilename = filename;
                var xPaths = new XPathCollection();
                xPaths.Add("/*/*");
                // With several collections, the records come from the per-collection file, and the
                // paths match both the collection element and its children.
                if (_moreCollectionsInXml && !string.IsNullOrEmpty(_rootNodeName)) {
                    xPaths.Clear();
                    xPaths.Add(string.Format("/*/{0}", _rootNodeName));
                    xPaths.Add(string.Format("/*/{0}/*", _rootNodeName));
                    inFilename = collectionFileName(filename);
                }
                using (var reader = new XPathReader(inFilename, xPaths, settings)) {
                    reader.MoveToContent();
                    if (_moreCollectionsInXml && !string.IsNullOrEmpty(_rootNodeName)) {
                        // Moves onto the collection element so that its name and attributes become
                        // those of the root element.
                        reader.ReadUntilMatch(false);
                    }
                    rootElementName = reader.Name;
                    Dictionary<string, XmlAttribute> rootAttrs = this.getAttributes(reader);
                    bool ignoreFirstMatch = true;
                    _rootElement = createEmptyElement(rootElementName, rootAttrs);
                    try {
                        string fileNameSuffix = _moreCollectionsInXml ? _actionName : string.Empty;
                        _nodes = new XmlCopyStoreList(inFilename, ServerMode, fileNameSuffix);
                        // In server mode the store's constructor does not open a writer, so it is
                        // opened here before any record is added.
                        if (ServerMode) _nodes.CreateAndOpenFile(false);
                        try {
                            bool ignoreFirstMatch2 = false;
                            // With two collection paths, the first ReadUntilMatch call is asked to
                            // ignore its first match; the flag is reset inside the loop, so only
                            // that first call is affected.
                            if (_moreCollectionsInXml && xPaths.Count > 1)
                                ignoreFirstMatch2 = true;
                            while (reader.ReadUntilMatch(ignoreFirstMatch2)) {
                                try {
                                    ignoreFirstMatch2 = false;
                                    string strRecordNode = reader.ReadOuterXml();
                                    XmlNode parentNode = CreateElement("data");
                                    // Parsing here makes a malformed record throw during Load
                                    // rather than later in getNode. Only the text is stored; the
                                    // parsed node is discarded.
                                    parentNode.InnerXml = strRecordNode;
                                    XmlNode recordNode = parentNode.ChildNodes[0];
                                    // recordElementName is taken from the first record only.
                                    if (string.IsNullOrEmpty(this.recordElementName)) this.recordElementName = recordNode.Name;
                                    if (recordNode != null) {
                                        _nodes.Add(strRecordNode);
                                    }
                                } catch (System.Exception ex) {
                                    throw ex;
                                }
                            }
                        }
                        finally {
                            // Runs even when a record fails, so the writer is closed and getNode
                            // can still read the file.
                            _nodes.LockFile();
                        }
                    } finally {
                        reader.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Asynchronous version of Load with the same steps. In server mode the store's writer is
        /// opened for asynchronous I/O, but records are still stored with the synchronous Add.
        /// </summary>
        public async System.Threading.Tasks.Task LoadAsync(string filename) {
            var settings = new XmlReaderSettings();
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;
            settings.CheckCharacters = false;
            settings.Async = true;

            XPathCollection xPaths = new XPathCollection();
            xPaths.Add("/*/*");
            // As in Load, with several collections the collection paths are used and the
            // per-collection file is read.
            string inFilename = filename;
            if (_moreCollectionsInXml && !string.IsNullOrEmpty(_rootNodeName)) {
                xPaths.Clear();
                xPaths.Add(string.Format("/*/{0}", _rootNodeName));
                xPaths.Add(string.Format("/*/{0}/*", _rootNodeName));
                inFilename = collectionFileName(filename);
            }
            using (var reader = new XPathReader(inFilename, xPaths, settings)) {
                await reader.MoveToContentAsync();
                // The root name is taken after moving to the collection node, as in Load.
                if (_moreCollectionsInXml && !string.IsNullOrEmpty(_rootNodeName)) {
                    await reader.ReadUntilMatchAsync(false);
                }
                rootElementName = reader.Name;
                Dictionary<string, XmlAttribute> rootAttrs = await this.getAttributesAsync(reader);
                bool ignoreFirstMatch = true;
                _rootElement = createEmptyElement(rootElementName, rootAttrs);
                try {
                    string fileNameSuffix = _moreCollectionsInXml ? _actionName : string.Empty;
                    _nodes = new XmlCopyStoreList(inFilename, ServerMode, fileNameSuffix);
                    if (ServerMode) _nodes.CreateAndOpenFile(true);
                    try {
                        bool ignoreFirstMatch2 = false;
                        if (_moreCollectionsInXml && xPaths.Count > 1)
                            ignoreFirstMatch2 = true;
                        while (await reader.ReadUntilMatchAsync(ignoreFirstMatch2)) {
                            ignoreFirstMatch2 = false;
                            try {
                                string strRecordNode = await reader.ReadOuterXmlAsync();
                                XmlNode parentNode = CreateElement("data");
                                parentNode.InnerXml = strRecordNode;
                                XmlNode recordNode = parentNode.ChildNodes[0];
                                if (string.IsNullOrEmpty(this.recordElementName)) this.recordElementName = recordNode.Name;
                                if (recordNode != null) {
                                    _nodes.Add(strRecordNode);
                                }
                            }
                            catch (System.Exception ex) {
                                throw ex;
                            }
                        }
                    }
                    finally {
                        _nodes.LockFile();
                    }
                } finally {
                    reader.Close();
                }
            }
        }


        public new System.Xml.XmlElement DocumentElement {
            get {
                // Returns the element built from the root's name and attributes; the constructor
                // sets it, and Load replaces it with the element read from the file actually
                // loaded.
                if (_isStandardDocument) return base.DocumentElement;
                else return _rootElement;
            }
        }

        public XmlNodeList RecordNodes {
            get {
                return getRecordNodes();
            }
        }

        /// <summary>
        /// Completes synchronously; the returned list reads records lazily.
        /// </summary>
        public async System.Threading.Tasks.Task<XmlNodeList> GetRecordNodesAsync() {
            return getRecordNodes();
        }

        /// <summary>
        /// Builds a new node from the stored text on every call, and the store may cache the
        /// following records during the same call. A released record gives null.
        /// </summary>
        public XmlNode getNode(int index) {
            using (Profiler.Profile(this)) {
                string nodeString = _nodes.getString(index);
                if (nodeString != null) {
                    return XmlInshopElement.getNode(nodeString, this);
                }
                return null;
            }
        }

        public async System.Threading.Tasks.Task<XmlNode> getNodeAsync(int index) {
            using (Profiler.Profile(this)) {
                string nodeString = await _nodes.getStringAsync(index);
                if (nodeString != null) {
                    return XmlInshopElement.getNode(nodeString, this);
                }
                return null;
            }
        }

        /// <summary>
        /// After this, getString returns null for the entry, and batch loads stop when they reach
        /// it.
        /// </summary>
        public void releaseNode(int index) {
            if (this._nodes != null) this._nodes[index] = null;
        }

        /// <summary>
        /// Deletes the temporary file unless in server mode; after that, records can no longer be
        /// loaded from it.
        /// </summary>
        public virtual void Release() {
            if (this._nodes != null) this._nodes.DeleteFile();
        }
    }
}
