/*
 * Element type used by XmlDocumentReader for its root element. For that root, ChildNodes returns
 * the reader's stored records instead of real children. Other instances keep an outer-XML string,
 * refreshed on each AppendChild, and reparse it under a temporary parent element to get their
 * children.
 */
using System.Xml;

namespace Quaretix.InShop.DataExchange {
    internal class XmlInshopElement : XmlElement {
        private string _outerXml;

        /// <summary>
        /// Parses xmlSource as the children of a temporary element and returns the first element
        /// child, which skips leading text or comments; returns null if there is none.
        /// </summary>
        public static XmlNode getNode(string xmlSource, XmlDocument document) {
            XmlNode parent = document.CreateElement("parent");
            parent.InnerXml = xmlSource;
            return MyXmlNodeList.GetChildElementNode(parent);
        }

        private XmlNode getNode(string xmlSource) {
            return getNode(xmlSource, this.OwnerDocument);
        }

        public XmlNode getNode() {
            return this.getNode(_outerXml);
        }

        public XmlInshopElement(string tagName, string outerXml, XmlDocument document)
            : base(string.Empty, tagName, string.Empty, document) {
            _outerXml = outerXml;
        }

        public override XmlNode AppendChild(XmlNode newChild) {
            XmlNode node = base.AppendChild(newChild);
            _outerXml = base.OuterXml;
            return node;
        }

        public override XmlNodeList ChildNodes {
            get {
                return getChildNodes();
            }
        }

        private XmlNodeList getChildNodes() {
            if (this.OwnerDocument is XmlDocumentReader) {
                XmlDocumentReader doc = this.OwnerDocument as XmlDocumentReader;
                if (doc.IsStandardDocument) return base.ChildNodes;
                else {
                    // Only the reader's root element maps to the record list; any other element
                    // reparses its kept outer XML and returns the parsed node's children.
                    if (this == doc.DocumentElement) {
                        return doc.RecordNodes;
                    } else {
                        XmlNode record = this.getNode();
                        return record.ChildNodes;
                    }
                }
            }
            else return base.ChildNodes;
        }
    }
}
