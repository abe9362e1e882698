/*
 * Extends BasicCollection with lookups of items by one or two integer key properties, and with
 * tracking of added items for saving. The key property names come from the sub-item configuration:
 * its foreign-key columns or, when it has none, primary-key columns that name an associated table.
 * Key index 0 and 1 refer to the first two of these. Three index dictionaries are built lazily,
 * only when a find runs on a collection of more than 200 items; from then on Add, Remove and Clear
 * keep them in step. Remembered added items are the only ones saved when sub-items are not
 * updateable.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using System.Web.Configuration;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.BusinessLayer {
    /// <summary>
    /// Base class for all bound collections
    /// </summary>
    public abstract class BindCollection : BasicCollection {
        /// <summary>
        /// At 200 items or fewer, findByForeignKey and findByForeignKeys scan the list on every
        /// call instead of building the tables.
        /// </summary>
        private const int COUNT_THRESHOLD = 200; //if the collection is bigger, it is filled into tables

        // Indexed tables of collection items
        // Used for faster item retrieval (findByForeignKey methods)
        // instead of looping through whole collection
        private Dictionary<int, List<BaseBusinessObject>> _table1;
        /// <summary>
        /// _table1 maps a value of key property 0 to every item holding it, and _table2 does the
        /// same for key property 1. Values of 0 or below are never entered. All three tables stay
        /// null until fillTables runs.
        /// </summary>
        private Dictionary<int, List<BaseBusinessObject>> _table2;
        /// <summary>
        /// Maps the (key 0, key 1) pair to one item, including pairs with a 0 part. When two items
        /// share a pair, the one indexed later replaces the earlier one.
        /// </summary>
        private Dictionary<KeyValuePair<int, int>, BaseBusinessObject> _pairTable;

        /// <summary>
        /// Null until the first Add and emptied after every save.
        /// </summary>
        private List<BaseBusinessObject> _addedItems; // item added to empty set will not be saved if properites do not change
        /// <summary>
        /// Filled once by getKeyPropertiesNames on first use and not rebuilt afterwards. The order
        /// of MappedColumns decides which property is key index 0 and which is 1.
        /// </summary>
        private List<String> _keyProperties;
        /// <summary>
        /// Null until IsSubitemUpdateable first reads the configuration.
        /// </summary>
        private bool? _isSubitemUpdateable;

        ///<summary>
        /// new object
        ///</summary>
        ///<param name="inpBussinessCore">instance of BusinessCore</param>
        ///<param name="Name">Name</param>
        public BindCollection(BusinessCore inpBussinessCore, String Name)
            : base(inpBussinessCore, Name) {
        }

        ///<summary>
        /// New object
        ///</summary>
        ///<param name="inpBussinessCore">instance of BusinessCore</param>
        ///<param name="inpName">Name</param>
        ///<param name="Owner">owner object</param>
        public BindCollection(BusinessCore inpBussinessCore, String inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner) {
        }


        /// <summary>
        /// New copy of object
        /// </summary>
        public BindCollection(BasicCollection inParentCollection)
            : base(inParentCollection) {

        }

        /// <summary>
        /// New object whith values from arraylist
        /// </summary>
        /// <param name="inpBussinessCore">instance of BusinessCore</param>
        /// <param name="objAttrsList">BosaBoData</param>
        public BindCollection(BusinessCore inpBussinessCore, MicroCore.ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList) {        
        }


        /// <summary>
        /// New object whith values from arraylist
        /// </summary>
        /// <param name="inpBussinessCore">instance of BusinessCore</param>
        /// <param name="objAttrsList">BosaBoData</param>
        /// <param name="Owner">owner object</param>
        public BindCollection(BusinessCore inpBussinessCore, MicroCore.ObjectAttributesList objAttrsList, BaseBusinessObject Owner)
            : base(inpBussinessCore, objAttrsList, Owner) {            
        }

        /// <summary>
        /// The base implementation returns null, so callers get an object only from a subclass that
        /// overrides it.
        /// </summary>
        internal virtual ISObjectBase CreateISObjectBaseObject(Type type) {
            return null;
        }

        #region Private methods

        /// <summary>
        /// Contains true, if items of binded collection are updateable.
        /// </summary>
        protected bool IsSubitemUpdateable {
            // The configuration is read only once and then cached, so a later change to
            // IsUpdateable is not seen by this instance.
            get {
                if (_isSubitemUpdateable.HasValue)
                    return _isSubitemUpdateable.Value;

                BusinessObjectConfig boConfig = GetSubItemConfig();
                _isSubitemUpdateable = boConfig.IsUpdateable;
                return _isSubitemUpdateable.Value;
            }
        }

        /// <summary>
        /// Builds the key property list from the sub-item configuration. When the configuration has
        /// foreign keys, only those are used, even if associated-table primary keys also exist.
        /// </summary>
        private void getKeyPropertiesNames() {
            BusinessObjectConfig boConfig = GetSubItemConfig();

            _keyProperties = new List<string>();

            if (boConfig.HasForeignKeys) {
                foreach (MappedColumn mc in boConfig.MappedColumns) {
                    if (mc.IsForeignKey) {
                        _keyProperties.Add(mc.Property);
                    }
                }
            } else {
                foreach (MappedColumn mc in boConfig.MappedColumns) {
                    if (mc.IsPrimaryKey && !string.IsNullOrEmpty(mc.AssociateTable)) {
                        //mc.AssociateTable is set only for primary key of associated table
                        _keyProperties.Add(mc.Property);
                    }
                }
            }
        }

        private void ensureKeyPropertiesNames() {
            if (_keyProperties == null)
                getKeyPropertiesNames();
        }

        /// <summary>
        /// Returns 0 for a key index outside the list. For example, with one key property, index 1
        /// yields 0, which addToTables treats as no key. The property value must be a boxed int, or
        /// the cast throws.
        /// </summary>
        private int getForeignKey(BaseBusinessObject obj, int keyIndex) {
            ensureKeyPropertiesNames();

            if (keyIndex >= 0 && keyIndex < _keyProperties.Count) {
                return (int)obj.GetValue(_keyProperties[keyIndex]);
            }

            return 0;
        }

        /// <summary>
        /// Replaces any existing tables with new ones and indexes every current item. Afterwards
        /// the tables are non-null, so Add and Remove maintain them from then on.
        /// </summary>
        private void fillTables() {
            _table1 = new Dictionary<int, List<BaseBusinessObject>>();
            _table2 = new Dictionary<int, List<BaseBusinessObject>>();
            _pairTable = new Dictionary<KeyValuePair<int, int>, BaseBusinessObject>();
            for (int i = 0; i < Count; i++) {
                BaseBusinessObject bo = this[i] as BaseBusinessObject;
                addToTables(bo);
            }
        }

        /// <summary>
        /// Does nothing while the tables are still null. Otherwise, an item with keys 7 and 0 goes
        /// under 7 in _table1, nowhere in _table2, and under (7,0) in _pairTable.
        /// </summary>
        private void addToTables(BaseBusinessObject item) {
            int key1 = 0;
            int key2 = 0;

            if (_table1 != null) {
                key1 = getForeignKey(item, 0);
                if (key1 > 0) {
                    addToTable(item, key1, _table1);
                }
            }

            if (_table2 != null) {
                key2 = getForeignKey(item, 1);
                if (key2 > 0) {
                    addToTable(item, key2, _table2);
                }
            }

            if (_pairTable != null) {
                // key1 or key2 stays 0 when its table is null, so the pair is built from whatever
                // was read.
                KeyValuePair<int, int> keys = new KeyValuePair<int, int>(key1, key2);
                if (_pairTable.ContainsKey(keys))
                    _pairTable[keys] = item;
                else
                    _pairTable.Add(keys, item);
            }
        }

        /// <summary>
        /// Keeps one list per key value and never lists the same item twice under a key, as judged
        /// by List.Contains.
        /// </summary>
        private void addToTable(BaseBusinessObject item, int key, Dictionary<int, List<BaseBusinessObject>> table) {
            if (table == null || item == null) throw new ArgumentNullException();

            if (table.ContainsKey(key)) {
                if (!table[key].Contains(item))
                    table[key].Add(item);
            } else {
                List<BaseBusinessObject> arr = new List<BaseBusinessObject>();
                arr.Add(item);
                table.Add(key, arr);
            }
        }

        /// <summary>
        /// Any key index other than 0 or 1 returns null, which findByForeignKey takes to mean the
        /// index does not exist yet.
        /// </summary>
        private Dictionary<int, List<BaseBusinessObject>> getTable(int keyIndex) {
            if (keyIndex == 0)
                return _table1;
            else if (keyIndex == 1)
                return _table2;
            else
                return null;
        }
        #endregion

        #region Override methods

        /// <summary>
        /// UNCHANGED items are not tracked as added, so they are not saved on the non-updateable
        /// path.
        /// </summary>
        public override void Add(BaseBusinessObject item, bool checkValidity) {
            base.Add(item, checkValidity);
            if (_addedItems == null)
                _addedItems = new List<BaseBusinessObject>();
            if (item.SaveState != EnumSaveState.UNCHANGED) _addedItems.Add(item);

            addToTables(item);
        }

        /// <summary>
        /// Unlike the other overload, this tracks every BaseBusinessObject regardless of its
        /// SaveState. Items of other types are neither tracked nor indexed.
        /// </summary>
        public override void Add(Quaretix.InShop.Modules.IInShopItem item) {
            base.Add(item);
            
            if (_addedItems == null)
                _addedItems = new List<BaseBusinessObject>();
            if (item is BaseBusinessObject) {
                _addedItems.Add(item as BaseBusinessObject);
                addToTables(item as BaseBusinessObject);
            }
        }

        /// <summary>
        /// The tables are emptied but kept. Because they stay non-null, later Adds still index into
        /// them.
        /// </summary>
        protected override void Clear() {
            base.Clear();
            if(_addedItems != null)
                _addedItems.Clear();
            if (_table1 != null) _table1.Clear();
            if (_table2 != null) _table2.Clear();
            if (_pairTable != null) _pairTable.Clear();
        }

        /// <summary>
        /// The item is read before base.Remove, because afterwards the index no longer points to
        /// it. It is read only when a table or the added list needs it.
        /// </summary>
        public override void Remove(int index) {
            BaseBusinessObject obj = null;
            if (_table1 != null || _addedItems != null)
                obj = this[index] as BaseBusinessObject;

            base.Remove(index);

            if (_addedItems != null) _addedItems.Remove(obj);

            int key1 = 0;
            int key2 = 0;

            List<BaseBusinessObject> objs = null;
            if (_table1 != null) {
                int k = getForeignKey(obj, 0);
                key1 = k;
                if (k > 0) {
                    if (_table1.TryGetValue(k, out objs)) {
                        if (objs != null) {
                            // With several items under the key, only this item is taken out. A
                            // single-item list is dropped whole.
                            if (objs.Count > 1) {
                                objs.Remove(obj);
                                if (objs.Count == 0) _table1.Remove(k);
                            } else
                                _table1.Remove(k);
                        }
                    }
                }
            }

            if (_table2 != null) {
                int k = getForeignKey(obj, 1);
                key2 = k;
                if (k > 0) {
                    if (_table2.TryGetValue(k, out objs)) {
                        if (objs != null) {
                            if (objs.Count > 1) {
                                objs.Remove(obj);
                                if (objs.Count == 0) _table2.Remove(k);
                            } else
                                _table2.Remove(k);
                        }
                    }
                }
            }

            // The pair entry is removed by its keys, whichever item it currently holds.
            if (_pairTable != null) {
                 KeyValuePair<int, int> keys = new KeyValuePair<int,int>(key1, key2);
                 if (_pairTable.ContainsKey(keys))
                     _pairTable.Remove(keys);
            }
        }

        /// <summary>
        /// When sub-items are updateable, the base save handles every item and the added list is
        /// simply reset. Otherwise only items in the added list are saved, from the newest to the
        /// oldest.
        /// </summary>
        protected override void SaveCollectionItems(bool CheckVersion) {
            if (IsSubitemUpdateable) {
                base.SaveCollectionItems(CheckVersion);
                if (_addedItems != null)
                    _addedItems.Clear();
                return;
            }

            // if subitem is not updateable, only the added items are saved

            if (_addedItems != null) {
                // Each saved item is added to the tables again. An item already listed under a key
                // is not listed there a second time.
                for (int i = _addedItems.Count - 1; i >= 0; i--) {
                    BaseBusinessObject obj = _addedItems[i];                    
                    obj.Save(CheckVersion);
                    addToTables(obj);
                }
                _addedItems.Clear();
            }
        }

        #endregion

        #region Find methods

        /// <summary>
        /// Returns null for a key of 0 or below, and also when an existing table has no entry for
        /// the key. A scan returns a list, possibly empty, and only the scan honours onlyFirst. A
        /// list taken from a table is the table's own list. For example, Count 150 scans each time,
        /// while Count 250 builds the tables on the first call.
        /// </summary>
        protected List<BaseBusinessObject> findByForeignKey(int key, int keyIndex, bool onlyFirst) {
            if (key <= 0) return null;

            List<BaseBusinessObject> objects = null;

            Dictionary<int, List<BaseBusinessObject>> table = getTable(keyIndex);
            if (table != null) {
                // indexed table contains all objects if it exists
                if (table.TryGetValue(key, out objects))
                    return objects;
                else
                    return null;
            } else if (Count > COUNT_THRESHOLD) {

                fillTables();
                table = getTable(keyIndex);

                if (table.TryGetValue(key, out objects))
                    return objects;
                else
                    return null;

            } else {
                // it is not worth to create the tables

                objects = new List<BaseBusinessObject>();
                for (int i = 0; i < Count; i++) {
                    BaseBusinessObject obj = this[i] as BaseBusinessObject;
                    int val = getForeignKey(obj, keyIndex);
                    if (val == key) {
                        objects.Add(obj);
                        if (onlyFirst)
                            break;
                    }
                }
                return objects;
            }
        }

        /// <summary>
        /// With tables, the item indexed last for the pair is returned. A scan of 200 items or
        /// fewer returns the first item whose two keys match. Either way, null means no match.
        /// </summary>
        protected BaseBusinessObject findByForeignKeys(int key1, int key2) {
            BaseBusinessObject obj = null;

            Dictionary<KeyValuePair<int, int>, BaseBusinessObject> table = _pairTable;
            KeyValuePair<int, int> keys = new KeyValuePair<int,int>(key1, key2);

            if (table != null) {
                // indexed table contains all objects if it exists
                if (table.TryGetValue(keys, out obj))
                    return obj;
                else
                    return null;
            } else if (Count > COUNT_THRESHOLD) {

                fillTables();
                table = _pairTable;

                if (table.TryGetValue(keys, out obj))
                    return obj;
                else
                    return null;

            } else {
                // it is not worth to create the tables

                for (int i = 0; i < Count; i++) {
                    obj = this[i] as BaseBusinessObject;
                    int val1 = getForeignKey(obj, 0);
                    int val2 = getForeignKey(obj, 1);
                    if (val1 == key1 && val2 == key2)
                        return obj;
                }
                return null;
            }
        }

        #endregion
    }
}
