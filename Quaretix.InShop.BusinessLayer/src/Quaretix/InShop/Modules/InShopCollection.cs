/*
 * Provides a collection over CollectionBase's List with a single internal cursor that drives both
 * explicit navigation and enumeration, because the collection returns itself as its own
 * enumerator. The base Count always returns 0, so a subclass must override Count and the indexer
 * for navigation to see its items. EnhInshopCollection adds a selected index and a selected value,
 * plus XML loading and writing. EnhInshopCollection<T> wraps each value in a BasicInshopItem<T>,
 * raises OnAdding and OnDeleting, and syncs its items with an XML node list. The BasicInshopItem
 * wrappers expose a value through IInShopItem.GetValue.
 */
using System.Collections;
using System.Collections.Generic;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using System.Xml;
using Quaretix.InShop.Misc.General;
using System;
using System.Linq;

namespace Quaretix.InShop.Modules {
    /// <summary>
    /// Generic object for keeping collection of objects. This object is derived from CollectionBase and enables navigate trough collections.
    /// </summary>
    public class InShopCollection : CollectionBase, IInShopCollection, System.Collections.IEnumerator, System.Collections.IEnumerable {
        #region Declarations

        private object _Tag;
        /// <summary>
        /// -1 means before the first item; valid positions run from 0 to Count - 1. Next sets the
        /// cursor back to -1 after the last item.
        /// </summary>
        private int _Cursor = -1;

        #endregion

        #region Properties

        public object Tag {
            get {
                return _Tag;
            }
            set {
                _Tag = value;
            }
        }

        #endregion

        #region Constructors

        public InShopCollection() { }
        /// <summary>
        /// A null sequence leaves the collection empty instead of throwing.
        /// </summary>
        public InShopCollection(IEnumerable collection) {
            if (collection == null) return;
            foreach (object item in collection) List.Add(item);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Check, if internal cursor points before the first item
        /// </summary>
        /// <returns>
        /// True, if the cursor is before the first item
        /// </returns>
        /// 

        public bool Bof() {
            return _Cursor == -1;
        }

        /// <summary>
        /// Check if the internal cursor points to last item
        /// </summary>
        /// <returns>
        /// True if the cursor is on last item
        /// </returns>
        /// 

        public bool Eof() {
            // True when the cursor is on the last item, not past it. On an empty collection it is
            // true only while the cursor is -1.
            return _Cursor == (Count - 1);
        }

        /// <summary>
        /// Gets value associated with given index
        /// </summary>
        /// <param name="index"></param>
        /// <returns>Value associated with given key</returns>
        public virtual object this[int index] {
            get {
                return List[index];
            }
        }

        #endregion

        #region IInShopCollection Members

        /// <summary>
        /// Gets reference current Collection item if exists
        /// </summary>
        /// <returns>Return current item (on position determinated by internal cursor)</returns>
        /// 

        public IInShopItem CurrentItem() {
            // Throws for a cursor outside 0 to Count - 1, including -1, and for an item that is
            // null or not an IInShopItem, so it never returns null.
            if (_Cursor >= 0 && _Cursor < Count) {
                if (this[_Cursor] != null && this[_Cursor] is IInShopItem) return (IInShopItem)this[_Cursor];
                else
                    throw new EInvalidItemInCollection("Invalid item in Collection of type: " + this.GetType().Name);
            } else
                throw new EInvalidItemInCollection("Invalid item in Collection of type: " + this.GetType().Name);
        }

        /// <summary>
        /// Moves the cursor to the first item in collection 
        /// </summary>
        /// <returns> true/false </returns>
        public bool First() {
            if (Count > 0) {
                _Cursor = 0;
                return true;
            } else
                return false;
        }
        /// <summary>
        /// Moves the cursor to the last item in collection
        /// </summary>
        /// <returns>True / false</returns>
        /// 

        public bool Last() {
            if (Count > 0) {
                _Cursor = (this.Count - 1);
                return true;
            } else
                return false;
        }
        /// <summary>
        /// Move the cursor to nex item in collection
        /// </summary>
        /// <returns>true or false</returns>
        /// 

        public bool Next() {
            // From -1 this moves to 0; from the last item it resets to -1 and returns false. With
            // three items, repeated calls give 0, 1, 2 and then -1 with false, which is how a
            // foreach ends.
            if (Count > 0 && !Eof()) {
                _Cursor++;
                return true;
            } else {
                _Cursor = -1;
                return false;
            }
        }

        /// <summary>
        /// Moves the cursor to previous item in collection
        /// </summary>
        /// <returns>true/false</returns>
        /// 

        public bool Prev() {
            // From position 0 this moves to -1 and still returns true. Only at -1 does it return
            // false, and the cursor stays there.
            if (Count > 0 && !Bof()) {
                _Cursor--;
                return true;
            } else
                return false;
        }


        /// <summary>
        /// Countes all items in an InSHopCollection
        /// </summary>
        /// <returns></returns>
        public virtual new int Count { get { return 0; } }


        /// <summary>
        /// Reads the raw cursor, which may be -1. The setter accepts only 0 to Count - 1 and throws
        /// EInvalidItemInCollection otherwise, which includes every value on an empty collection.
        /// </summary>
        public int RecNo {
            get { return _Cursor; }
            set {
                if (value >= 0 && value < Count)
                    _Cursor = value;
                else
                    throw new EInvalidItemInCollection();
            }
        }
        #endregion

        #region IEnumerator Members

        /// <summary>
        /// Goes through CurrentItem, so a foreach throws when it reaches an item that is not an
        /// IInShopItem.
        /// </summary>
        object System.Collections.IEnumerator.Current {
            get {
                return CurrentItem();
            }
        }

        bool System.Collections.IEnumerator.MoveNext() {
            return Next();
        }

        void System.Collections.IEnumerator.Reset() {
            _Cursor = -1;
        }

        /// <summary>
        /// Returns the collection itself after resetting the cursor, so nested loops over one
        /// instance share and disturb the same cursor. A completed foreach leaves the cursor at -1.
        /// </summary>
        public new System.Collections.IEnumerator GetEnumerator() {
            _Cursor = -1;
            return this;
        }
        #endregion
    }

    /// <summary>
    /// implements IInShopCollection with indetity for each item, and also implemets IIsSelectedInColl and specific add methods.
    /// this is a basic class that does not suggest any type
    /// </summary>
    public class EnhInshopCollection : InShopCollection, IIsSelectedInColl {
        private object _SelectedValue = null;
        private int _SelectedIndex = -1;


        public EnhInshopCollection(Array collection) : base(collection) { }
        public EnhInshopCollection(IEnumerable collection) : base(collection) { }
        public EnhInshopCollection() { }

        public virtual Type ItemType { get { return typeof(object); } }

        /// <summary>
        /// A no-op in this class. LoadFromXml passes every converted value here, so a subclass
        /// overrides it to actually store items.
        /// </summary>
        public virtual void Add(object item) {

        }

        #region IIsSelectedInColl Members

        public object SelectedValue {
            get {
                return _SelectedValue;
            }
            set {
                _SelectedValue = value;
            }
        }

        #endregion

        /// <summary>
        /// Replaces the base Count of 0 with the real number of stored items, which is what lets
        /// navigation and enumeration see anything.
        /// </summary>
        public override int Count {
            get {
                if (List != null) return List.Count;
                else
                    return 0;
            }
        }

        public override object this[int index] {
            get {
                if (List != null) return List[index];
                else
                    return null;
            }
        }

        #region IIsSelectedInColl Members


        public int SelectedIndex {
            get {
                return _SelectedIndex;
            }
            set {
                _SelectedIndex = value;
            }
        }

        /// <summary>
        /// The index test uses RecNo, the current cursor. When that test fails and a selected value
        /// is set, CurrentItem is called, and it throws if the cursor is not on an item.
        /// </summary>
        public virtual bool CurrentRecIsSelected {
            get {
                // The value check compares with Equals, so boxed value types match an equal
                // value.
                if (_SelectedIndex == RecNo) return true;
                else

                    if (_SelectedValue != null && CurrentItem() != null && object.Equals(_SelectedValue, CurrentItem().GetValue(string.Empty))) return true;
                    else
                        return false;
            }
        }

        #endregion

        /// <summary>
        /// Each node matching the XPath itemNodeName is converted from its inner text to ItemType
        /// and passed to Add. Existing items are kept, and an empty node name does nothing.
        /// </summary>
        public virtual void LoadFromXml(XmlElement node, string itemNodeName, ExchConfigItem cfgItem) {
            if (string.IsNullOrEmpty(itemNodeName)) return;
            XmlNodeList list = node.SelectNodes(itemNodeName);
            foreach (XmlNode n in list) {
                string value = n.InnerText;
                object itemValue = StaticFunctions.ConvertToSystemType(value, ItemType);
                Add(itemValue);
            }
        }

        internal virtual void ToXml(XmlElement parentNode, ExchConfigItem cfgItem) {
            string nodeName = string.Empty;
            // The element name comes from the first child config item's Property. Without a
            // config, or without child items, each value is written as a VALUE element under
            // parentNode.
            if (cfgItem != null && cfgItem.ChildItems.Length > 0) {
                nodeName = cfgItem.ChildItems[0].Property;
            } else
                nodeName = "VALUE";
            // Enumeration goes through CurrentItem, so o is the IInShopItem wrapper, and its
            // ToString supplies the text.
            foreach (object o in this) {
                XmlNode oNode = parentNode.OwnerDocument.CreateElement(nodeName);
                oNode.InnerText = o.ToString();
                parentNode.AppendChild(oNode);
            }
        }
    }

    public class AddingEventArgs<T> { public T AddedItem; }
    public class DeletingEventArgs<T> { public T DeletedItem; }
    /// <summary>
    /// implements IInShopCollection with indetity for each item, and also implemets IIsSelectedInColl and specific add methods.
    /// </summary>
    /// <typeparam name="T">generic parameter to discover the Type</typeparam>
    public class EnhInshopCollection<T> : EnhInshopCollection, IIsSelectedInColl {
        /// <summary>
        /// These fields, and the SelectedValue and SelectedIndex properties below, hide the base
        /// ones, so a reference typed as EnhInshopCollection sees separate state from one typed as
        /// EnhInshopCollection&lt;T&gt;. Because the class lists IIsSelectedInColl again, calls
        /// through that interface use the members declared here.
        /// </summary>
        private BasicInshopItem<T> _SelectedValue = null;
        private int _SelectedIndex = -1;

        /// <summary>
        /// Both events fire after the list has changed: OnAdding follows the insert, and OnDeleting
        /// follows the removal.
        /// </summary>
        public event EventHandler<AddingEventArgs<T>> OnAdding;
        public event EventHandler<DeletingEventArgs<T>> OnDeleting;

        private static List<BasicInshopItem<T>> GetBasicInshopItemList(IEnumerable<T> items)
        {
            List<BasicInshopItem<T>> retVal = new List<BasicInshopItem<T>>();
            foreach (T item in items) {
                BasicInshopItem<T> basicItem = new BasicInshopItem<T>(item);
                retVal.Add(basicItem);
            }
            return retVal;
        }

        public EnhInshopCollection(List<BasicInshopItem<T>> collection) : base(collection.ToArray()) {
        }

        /// <summary>
        /// Wraps each value in a BasicInshopItem&lt;T&gt; before handing the wrappers to the base
        /// constructor, which copies them into List. This path raises no OnAdding events.
        /// </summary>
        public EnhInshopCollection(IEnumerable<T> items) : this(GetBasicInshopItemList(items)) { }
        public EnhInshopCollection() { }

        public override void Add(object item) {
            // Matches only when the runtime type is exactly T, so a value of a derived type or of
            // any other type is ignored. The inherited non-generic LoadFromXml reaches Add(T)
            // through this check.
            if (item.GetType() == typeof(T))
                Add((T)item);
        }

        public void Add(T item) {
            List.Add(new BasicInshopItem<T>(item));
            if (OnAdding != null) {
                AddingEventArgs<T> args = new AddingEventArgs<T>();
                args.AddedItem = item;
                OnAdding(this, args);
            }
        }

        /// <summary>
        /// Removes only the first wrapper whose value equals item. When none matches, nothing
        /// changes and no event is raised.
        /// </summary>
        public void Delete(T item) {
            BasicInshopItem<T> check = findValue(item);
            if (check != null) {
                List.Remove(check);
                if (OnDeleting != null) {
                    DeletingEventArgs<T> args = new DeletingEventArgs<T>();
                    args.DeletedItem = item;
                    OnDeleting(this, args);
                }
            }
        }

        private BasicInshopItem<T> findValue(T searchValue) {
            for (int i = 0; i < Count; i++) {
                BasicInshopItem<T> item = this[i] as BasicInshopItem<T>;
                if (item.Value.Equals(searchValue)) return item;
            }
            return null;
        }

        #region IIsSelectedInColl Members

        public new object SelectedValue {
            get {
                return _SelectedValue;
            }
            set {
                // A value that is neither null nor a BasicInshopItem<T>, such as a bare T, is
                // ignored, and the previous selection stays.
                if (value == null) _SelectedValue = null;
                else if (value is BasicInshopItem<T>) _SelectedValue = (BasicInshopItem<T>)value;
            }
        }
        public BasicInshopItem<T> SelectedGValue {
            get {
                return _SelectedValue;
            }
            set {
                _SelectedValue = value;
            }
        }
        #endregion

        public override int Count {
            get {
                if (List != null) return List.Count;
                else
                    return 0;
            }
        }

        public override object this[int index] {
            get {
                if (List != null) return List[index];
                else
                    return null;
            }
        }

        #region IIsSelectedInColl Members


        public new int SelectedIndex {
            get {
                return _SelectedIndex;
            }
            set {
                _SelectedIndex = value;
            }
        }

        public override Type ItemType { get { return typeof(T); } }

        public override bool CurrentRecIsSelected {
            get {
                // Both the selection and the current wrapper are unwrapped before comparing, so
                // two different wrappers holding equal values count as selected.
                if (_SelectedIndex == RecNo) return true;
                else

                    if (_SelectedValue != null && CurrentItem() is BasicInshopItem<T> && object.Equals(_SelectedValue.Value, ((BasicInshopItem<T>)CurrentItem()).Value)) return true;
                    else
                        return false;
            }
        }

        public override void LoadFromXml(XmlElement node, string itemNodeName, ExchConfigItem cfgItem) {
            if (string.IsNullOrEmpty(itemNodeName)) return;
            XmlNodeList listVal = node.SelectNodes(itemNodeName);
            // The uppercase node name is tried only when the given name matches nothing.
            if (listVal.Count == 0) listVal = node.SelectNodes(itemNodeName.ToUpper());
            // Starts as a copy of the current items. Every XML value that matches one of them is
            // struck from this list, values without a match are added, and whatever remains is
            // removed. With items 1, 2, 3 and XML values 2, 3, 4, the result is 2, 3, 4, with
            // OnAdding for 4 and OnDeleting for 1. An XML value repeated twice against one
            // existing item is added a second time.
            List<BasicInshopItem<T>> deletedList = new List<BasicInshopItem<T>>();
            for (int i = 0; i < this.Count; i++) {
                deletedList.Add((BasicInshopItem<T>)this[i]);
            }
            foreach (XmlNode n in listVal) {
                string value = n.InnerText;
                T itemValue = (T)StaticFunctions.ConvertToSystemType(value, ItemType);
                BasicInshopItem<T> found = deletedList.Find(delegate(BasicInshopItem<T> item) { return item.Value.Equals(itemValue); });
                if (found == null) {
                    Add(itemValue);
                } else {
                    deletedList.Remove(found);
                }
            }
            foreach (BasicInshopItem<T> del in deletedList) {
                List.Remove(del);
                if (OnDeleting != null) {
                    DeletingEventArgs<T> args = new DeletingEventArgs<T>();
                    args.DeletedItem = del.Value;
                    OnDeleting(this, args);
                }
            }
        }

        internal override void ToXml(XmlElement parentNode, ExchConfigItem cfgItem) {
            string nodeName = string.Empty;
            if (cfgItem != null && cfgItem.ChildItems.Length > 0) {
                nodeName = cfgItem.ChildItems[0].Property;
            } else
                nodeName = "VALUE";
            // Unlike the base ToXml, the text is taken from the wrapped value rather than from the
            // wrapper.
            foreach (BasicInshopItem<T> i in this) {
                XmlNode oNode = parentNode.OwnerDocument.CreateElement(nodeName);
                oNode.InnerText = i.Value.ToString();
                parentNode.AppendChild(oNode);
            }
        }

        #endregion
       
    }

    public class BasicInshopItem : IInShopItem {
        private object _Value;
        public BasicInshopItem(object value) {
            _Value = value;
        }

        #region IInShopItem Members

        /// <summary>
        /// Ignores the name and returns the wrapped object.
        /// </summary>
        object IInShopItem.GetValue(string name) {
            return _Value;
        }

        #endregion

    }

    public class BasicInshopItem<T> : IInShopItem {
        private object _Value;
        public BasicInshopItem(T value) {
            _Value = value;
        }
        private static object GetPropertyValue(object parent, string name) {
            // Looks up a public instance property by name without regard to case, on the parent's
            // runtime type, or on T when there is no parent. A missing property gives null.
            System.Reflection.PropertyInfo prop = (parent != null ? parent.GetType() : typeof(T)).GetProperty(name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.Instance);
            if (prop == null) return null;
            return prop.GetValue(parent);
        }
        #region IInShopItem Members

        public object GetValue(string name) {
            // Reference types other than string treat the name as a property path: "address.city"
            // reads Address and then City, and returns null as soon as a step is null or missing.
            // For value types and string the name is ignored, so the empty name passed by
            // CurrentRecIsSelected yields the wrapped value itself.
            if (typeof(T).IsClass == true && typeof(T) != typeof(string)) {
                if (name.Contains(".")) {
                    string[] split = name.Split('.');
                    object parent = _Value;
                    for (int i = 0; i < split.Length; i++) {
                        parent = GetPropertyValue(parent, split[i]);
                        if (parent == null) return null;
                    }
                    return parent;
                } else
                    return GetPropertyValue(_Value, name);
            } else
                return _Value;
        }

        #endregion
        public override string ToString() {

            return _Value.ToString();
        }

        public T Value { get { return (T)_Value; } }
    }
}
