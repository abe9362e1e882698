/*
 * Gives one interface for root, record and node access over either a fully loaded XmlDataDocument
 * or an IXmlInshopDocumentReader. In standard mode everything comes from the base document after
 * Load. In reader mode, Load, RecordNodes, getNode, releaseNode and Release are forwarded to the
 * reader. Async methods use the reader's IAsyncXmlDocumentReader members when the reader
 * implements them and fall back to the synchronous ones otherwise.
 */
using System;
using System.Xml;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.Misc.Profiling;

namespace Quaretix.InShop.DataExchange {
    public class XmlDocumentHolder : System.Xml.XmlDataDocument {
        public event ProgressEventHandler OnProgress;

        private IXmlInshopDocumentReader _document;
        private string _fileName;
        private bool _isStandardDocument = true;
        private XmlNode _rootNode;
        private string _rootNodeName;
        private bool _moreCollectionsInXml;

        private XmlDocumentHolder() { }

        /// <summary>
        /// With useReader, an XmlDocumentReader is built at once, and it reads the root element
        /// from the file before Load is called. Without it, the root name and collection flag are
        /// kept for getRootNode, which runs after the base Load.
        /// </summary>
        public XmlDocumentHolder(string fileName, bool moreCollectionsInXml, string actionName, string rootNodeName, bool useReader, bool serverMode) {
            _fileName = fileName;
            ServerMode = serverMode;

            if (useReader) {
                _isStandardDocument = false;
                _document = new XmlDocumentReader(fileName, moreCollectionsInXml, actionName, rootNodeName);
                (_document as XmlDocumentReader).ServerMode = serverMode;
                _rootNode = _document.DocumentElement;
            } else {
                _isStandardDocument = true;
                _document = null;
                _rootNodeName = rootNodeName;
                _moreCollectionsInXml = moreCollectionsInXml;
            }
        }

        /// <summary>
        /// Wraps a reader built elsewhere; only this constructor forwards the reader's progress
        /// events to OnProgress. _rootNode stays null, so RootNode falls back to the reader's
        /// DocumentElement.
        /// </summary>
        public XmlDocumentHolder(IXmlInshopDocumentReader document, bool serverMode) {
            _document = document;
            _isStandardDocument = false;
            ServerMode = serverMode;

            document.OnProgress += new ProgressEventHandler(document_OnProgress);
        }

        public bool ServerMode { get; set; }

        private void document_OnProgress(object sender, ProgressEventArgs e) {
            if (OnProgress != null) OnProgress(sender, e);
        }

        private XmlNode getRootNode() {
            if (_moreCollectionsInXml && !string.IsNullOrEmpty(_rootNodeName))
                return DocumentElement.SelectSingleNode(_rootNodeName);
            else return DocumentElement;
        }

        private XmlNodeList getRecordNodes() {
            if (IsStandardDocument)
                return getRootNode().ChildNodes;
            else return _document.RecordNodes;
        }

        public async System.Threading.Tasks.Task<XmlNodeList> getRecordNodesAsync() {
            if (IsStandardDocument) return getRootNode().ChildNodes;
            if (_document is IAsyncXmlDocumentReader) return await ((IAsyncXmlDocumentReader)_document).GetRecordNodesAsync();
            return _document.RecordNodes;
        }

        public bool IsStandardDocument {
            get {
                return _isStandardDocument;
            }
        }

        public override void Load(string filename) {
            if (IsStandardDocument)
                base.Load(filename);
            else
                _document.Load(filename);
        }

        public async System.Threading.Tasks.Task LoadAsync(string filename) {
            // A standard document is loaded synchronously even on this path.
            if (IsStandardDocument)
                base.Load(filename);
            else {
                if (_document is IAsyncXmlDocumentReader) await ((IAsyncXmlDocumentReader)_document).LoadAsync(filename);
                else _document.Load(filename);
            }
        }

        public new System.Xml.XmlElement DocumentElement {
            get {
                // In reader mode this is the element the reader built from the root's name and
                // attributes; its ChildNodes yields the stored records.
                if (_isStandardDocument) return base.DocumentElement;
                else {
                    return _document.DocumentElement;
                }
            }
        }

        public XmlNode RootNode {
            get {
                // Reader mode prefers the root read at construction and falls back to the reader's
                // DocumentElement.
                if (IsStandardDocument) return DocumentElement;
                else if (_rootNode != null) return _rootNode;
                else return _document.DocumentElement;
            }
        }

        public async System.Threading.Tasks.Task<XmlNodeList> GetRecordNodesAsync() {
            return await getRecordNodesAsync();
        }

        public XmlNodeList RecordNodes {
            get {
                return getRecordNodes();
            }
        }

        /// <summary>
        /// Forwards to the reader. XmlDocumentReader nulls the stored entry, so its getNode returns
        /// null for that index afterwards. A standard document ignores the call.
        /// </summary>
        public void releaseNode(int index) {
            if (_document != null) _document.releaseNode(index);
        }

        public XmlNode getNode(int index) {
            if (IsStandardDocument) {
                // Standard mode indexes the live child list. XmlDocumentReader instead rebuilds a
                // new node from the stored text on every call.
                return RecordNodes[index];
            } else {
                if (_document != null) return _document.getNode(index);
                else {
                    return null;
                }
            }
        }

        public async System.Threading.Tasks.Task<XmlNode> getNodeAsync(int index) {
            if (IsStandardDocument || !(_document is IAsyncXmlDocumentReader)) return getNode(index);
            return await (_document as IAsyncXmlDocumentReader).getNodeAsync(index);
        }

        /// <summary>
        /// Only reader mode has anything to release; XmlDocumentReader deletes its temporary file
        /// here outside server mode.
        /// </summary>
        public void Release() {
            if (!IsStandardDocument) {
                _document.Release();
            }
        }
    }


}
