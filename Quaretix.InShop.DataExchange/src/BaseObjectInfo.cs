using System;
using System.Xml;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.Profiling;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Informace o objektu identifikovaný pomocí ExternalID.
    /// </summary>
    public class BaseObjectInfo
    {
        /// <summary>
        /// ExternalID.
        /// </summary>
        public virtual string ExternalID { get; set; }


        private XmlNode _xmlNode;

        /// <summary>
        /// Xml
        /// </summary>
        /// 
        public virtual XmlNode Node
        {
            get { return _xmlNode; }
            set { _xmlNode = value; }
        }

        /// <summary>
        /// Xml node uvolnen?
        /// </summary>
        public virtual bool IsNodeReleased
        {
            // Releasing the node is marked only by a null Node.
            get { return Node == null; }
        }

        /// <summary>
        /// Return the node
        /// </summary>
        /// <returns></returns>
        /// 
        public virtual async System.Threading.Tasks.Task<XmlNode> GetNodeAsync()
        {
            return Node;
        }

        /// <summary>
        /// Verze záznamu.
        /// </summary>
        public int Version;

        /// <summary>
        /// ExternalID přepočtené na lower case.
        /// </summary>
        /// <remarks>hodnota a <see cref="ExternalID"/> by nemely byt nikdy zaměňovány</remarks>
        public string lExternalID
        {
            get
            {
                // A null ExternalID gives a null key; lExternalID is the case-folded lookup key
                // and must not be used where the original casing is needed.
                if (ExternalID == null)
                    return null;
                return ExternalID.ToLower();
            }
        }

        /// <summary>
        /// Přidá child nody předaného node ke stávajícímu node.
        /// </summary>
        /// <param name="node">Node (child-nody), který má být přidán.</param>
        /// <param name="index">Číslo node</param>
        public virtual void AddNode(XmlNode node, int index)
        {
            // Only the children of the given node are cloned and appended; its own attributes are
            // not copied and index is unused here. _xmlNode must be set first.
            foreach (XmlNode child in node.ChildNodes)
            {
                XmlNode cloneNode = child.CloneNode(true);
                _xmlNode.AppendChild(cloneNode);
            }
        }

        /// <summary>
        /// Uvolní node z dokumentu a smaže odkaz na něj.
        /// </summary>
        internal virtual void releaseNode()
        {
            using (var p = Profiler.Profile(this))
            {
                // Detaching from the parent lets the document drop the record's subtree after the
                // reference is cleared.
                if (Node != null)
                {
                    if (Node.ParentNode != null)
                        Node.ParentNode.RemoveChild(Node);
                    Node = null;
                }
            }
        }
    }
}
