using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace Quaretix.InShop.DataExchange {
    /// <summary>
    /// Read-only node list over XmlCopyStoreList that builds each record node from its stored text
    /// on every access. GetEnumerator gives each enumeration its own cursor over the same store, so
    /// enumerations are independent of one another.
    /// </summary>
    internal class MyXmlNodeList: XmlNodeList, System.Collections.Generic.IEnumerator<XmlNode> {
        XmlCopyStoreList _items;
        private XmlDocument _doc;

        private XmlNode getNode(int index) {
            // Out-of-range and released indexes give null rather than an exception.
            if (this._items == null || index < 0 || index > this._items.Count - 1) return null;
            else {
                var node = this._items.getString(index);
                if (node != null) {
                    // Parsing into a throwaway "parent" element lets InnerXml accept the stored
                    // fragment, which is then unwrapped.
                    XmlNode parent = _doc.CreateElement("parent");
                    parent.InnerXml = node;
                    return GetChildElementNode(parent);
                }
                else return null;
            }
        }

        public static XmlNode GetChildElementNode(XmlNode parentNode) {
            // Skips whitespace, comment and text nodes, and returns the first element.
            foreach (XmlNode child in parentNode.ChildNodes) {
                if (child is XmlElement) return child;
            }
            return null;
        }

        private int _currentIndex = -1;

        public MyXmlNodeList(XmlDocument document, XmlCopyStoreList items) {
            this._doc = document;
            this._items = items;
        }
        public override IEnumerator GetEnumerator() {
            return new MyXmlNodeList(this._doc, this._items);
        }
        public override int Count {
            get {
                return _items != null ? _items.Count : 0;
            }
        }
        XmlNode System.Collections.Generic.IEnumerator<XmlNode>.Current {
            get {
                return getNode(_currentIndex);
            }
        }
        void System.IDisposable.Dispose() {
            // Dispose drops this enumerator's store; the list and other enumerators keep theirs.
            _items = null;
        }
        object System.Collections.IEnumerator.Current {
            get {
                return getNode(_currentIndex);
            }
        }
        bool System.Collections.IEnumerator.MoveNext() {
            if (_currentIndex < _items.Count - 1) {
                _currentIndex++;
                return true;
            } else return false;
        }
        void System.Collections.IEnumerator.Reset() {
            _currentIndex = -1;
        }
        public override XmlNode Item(int index) {
            return getNode(index);
        }
    }
}
