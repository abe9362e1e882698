/*
 * Merges XML records that share a UniqueID and describes a single record for the import readers.
 * When a reader meets a second record with an ID it has already seen, MergeDuplicateNode folds the
 * duplicate's children into the first record's node according to the merge mode. BaseXmlObjectInfo
 * identifies a record by indexes into an XmlDocumentHolder, builds its node only on demand, and
 * can release the nodes from the holder. BaseObjectDataInfo pairs a record's node and ExternalID
 * with a business object.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.DataExchange
{
    internal static class XmlUtils
    {
        /// <summary>
        /// A node counts as empty only if it has no children and no non-empty UniqueID attribute.
        /// For example, &lt;Name/&gt; is empty, while &lt;Name&gt;abc&lt;/Name&gt; (which has a
        /// text child) and &lt;Ref UniqueID="x"/&gt; are not.
        /// </summary>
        private static bool isEmptyNode(XmlNode node)
        {
            if (!node.HasChildNodes)
            {
                string uniqueID = StaticFunctions.GetAttributeValue(node, "UniqueID");
                return string.IsNullOrEmpty(uniqueID);
            }
            return false;
        }

        /// <summary>
        /// Walks the duplicate's top-level children and decides, for each one, whether it is
        /// appended to mainNode, merged into a same-named child of mainNode, or dropped.
        /// duplicateNode itself is left unchanged.
        /// </summary>
        public static void MergeDuplicateNode(XmlNode mainNode, XmlNode duplicateNode, DuplicateXmlRecordMergeMode mergeMode)
        {
            //pokud ani nepotřebujeme slučovat
            if (mergeMode == DuplicateXmlRecordMergeMode.None) return;

            foreach (XmlNode child in duplicateNode.ChildNodes)
            {
                // Cloning is needed because appending a node that already sits in a tree detaches
                // it from its parent. That would alter the ChildNodes list of duplicateNode while
                // it is being enumerated.
                XmlNode cloneNode = child.CloneNode(true);
                bool append = true;
                switch (mergeMode)
                {
                    // Existing values win here. A duplicate child is used only if mainNode lacks a
                    // child of that name or has an empty one. For example, a main <Price/> is
                    // replaced by the duplicate's <Price>10</Price>, but a main <Price>5</Price>
                    // is kept.
                    case DuplicateXmlRecordMergeMode.OverwriteEmpty:
                        {
                            append = false;
                            if (!isEmptyNode(cloneNode))
                            {
                                // The child's name is used as a relative XPath, so only the first
                                // matching child of mainNode is compared.
                                XmlNode node = mainNode.SelectSingleNode(cloneNode.Name);
                                if ((node == null) || (isEmptyNode(node)))
                                {
                                    if (node != null)
                                        mainNode.RemoveChild(node);
                                    mainNode.AppendChild(cloneNode);
                                }
                            }
                            break;
                        }

                    // Container children are combined: their element children are appended to the
                    // existing same-named child of mainNode. Leaf children, which have no element
                    // children, are dropped.
                    case DuplicateXmlRecordMergeMode.MergeNodes:
                        {
                            append = false;
                            if (cloneNode.SelectSingleNode("*") != null)
                            {
                                XmlNode node = mainNode.SelectSingleNode(cloneNode.Name);
                                if (node != null)
                                {
                                    foreach (XmlNode n in cloneNode.ChildNodes)
                                    {
                                        node.AppendChild(n.CloneNode(true));
                                    }
                                }
                                else
                                {
                                    append = true;
                                }
                            }
                            break;
                        }
                }
                // Any mode value other than the two handled above leaves append true, so every
                // cloned child is added as is.
                if (append) mainNode.AppendChild(cloneNode);
            }
        }
    }

    /// <summary>
    /// Informace o objektu z BXF (XML) identifikovaný pomocí ExternalID.
    /// </summary>
    public class BaseXmlObjectInfo : BaseObjectInfo
    {
        private XmlDocumentHolder _doc;
        private int _nodeIndex = -1;
        /// <summary>
        /// The first index is the primary record; any further indexes are duplicates whose children
        /// are cloned onto it.
        /// </summary>
        private List<int> _nodeIndexes = new List<int>();
        private XmlNode _node;
        private bool _nodeReleased = false;

        /// <summary>
        /// Unlike Node, this rebuilds the merged node on each call and does not cache it. After
        /// releaseNode the index list is empty, so it returns null.
        /// </summary>
        public override async System.Threading.Tasks.Task<XmlNode> GetNodeAsync()
        {
            XmlNode result = null;
            if (_nodeIndexes.Count > 0)
                result = await _doc.getNodeAsync(_nodeIndexes[0]);

            for (int i = 1; i < _nodeIndexes.Count; i++)
            {
                XmlNode source = await _doc.getNodeAsync(_nodeIndexes[i]);
                foreach (XmlNode child in source)
                {
                    XmlNode cloneNode = child.CloneNode(true);
                    result.AppendChild(cloneNode);
                }
            }

            return result;
        }

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public BaseXmlObjectInfo(XmlDocumentHolder document, int nodeIndex)
        {
            _doc = document;
            _nodeIndexes.Add(nodeIndex);
        }

        /// <summary>
        /// ExternalID.
        /// </summary>
        public override string ExternalID
        {
            get
            {
                return base.ExternalID;
            }
            set
            {
                base.ExternalID = value;

            }
        }

        /// <summary>
        /// Informace o objektu z BXF (XML) identifikovaný pomocí ExternalID.
        /// </summary>
        public override XmlNode Node
        {
            get
            {
                if (_nodeReleased)
                    return null;
                // The merged node is built once and cached. AddNode therefore has to be called
                // before the first read, because later indexes are not added to the cached result.
                if (_node == null)
                {
                    XmlNode result = null;
                    if (_nodeIndexes.Count > 0)
                        result = _doc.getNode(_nodeIndexes[0]);

                    for (int i = 1; i < _nodeIndexes.Count; i++)
                    {
                        XmlNode source = _doc.getNode(_nodeIndexes[i]);
                        foreach (XmlNode child in source)
                        {
                            XmlNode cloneNode = child.CloneNode(true);
                            result.AppendChild(cloneNode);
                        }
                    }
                    _node = result;
                }
                return _node;
            }
            set
            {
                base.Node = value;
            }
        }

        /// <summary>
        /// This depends only on the flag, so an info whose node has not yet been built is not
        /// treated as released.
        /// </summary>
        public override bool IsNodeReleased
        {
            get
            {
                return _nodeReleased;
            }
        }

        /// <summary>
        /// Přidá node ke stávající liste nodů.
        /// </summary>
        /// <param name="node">Node (child-nody), který má být přidán.</param>
        /// <param name="index">Číslo node pro _doc.releaseNode</param>
        public override void AddNode(System.Xml.XmlNode node, int index)
        {
            // The node argument is ignored; only its index is stored, and its children are fetched
            // from the holder when the node is built.
            _nodeIndexes.Add(index);

        }

        /// <summary>
        /// Uvolní nody v dokumentu a smaže odkaz na ně.
        /// </summary>
        internal override void releaseNode()
        {
            // The flag is set first, so Node returns null from this point on even if releasing in
            // the holder fails.
            _nodeReleased = true;
            _node = null;
            if (_nodeIndexes.Count > 0)
            {
                foreach (int i in _nodeIndexes)
                {
                    _doc.releaseNode(i);
                }
                base.Node = null;
                _nodeIndexes.Clear();
            }

        }
    }

    /// <summary>
    /// Informace o objektu identifikovaný pomocí ExternalID spolu s business objektem.
    /// </summary>
    public class BaseObjectDataInfo : BaseObjectInfo
    {
        private ISObjectBase _ISObjectBase;

        /// <summary>
        /// Business objekt.
        /// </summary>
        public ISObjectBase ISObjectBase
        {
            get { return _ISObjectBase; }
            private set { _ISObjectBase = value; }
        }

        public BaseObjectDataInfo(BaseObjectInfo source, ISObjectBase isObjectBase)
        {
            _ISObjectBase = isObjectBase;
            // Only Node and ExternalID are taken from source; Version keeps its default. Reading
            // Node from a BaseXmlObjectInfo source triggers its lazy merge.
            Node = source.Node;
            ExternalID = source.ExternalID;
        }
    }
}
