/*
 * Holds Property items and answers lookups by kind, name, friendly name and ID. Name and ID
 * lookups build plain dictionaries on first use, each under its own lock, and keep them for the
 * life of the instance. Friendly-name lookups go through EnsureFriendlyTable, which takes a
 * friendly table and its special-name map from the business cache for the current parent and
 * language. When either is missing, it builds both with fillFriendlyTable and caches them. Every
 * name key is the active language code, a hyphen and the lowercased name, for example "en-color".
 */
using System.Collections.Generic;
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue;
using Quaretix.InShop.MicroCore.Catalogue.Properties;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using System.Collections.Concurrent;

namespace Quaretix.InShop.BusinessLayer
{
    public class PropertyCollection : BasicCollection
    {
        /// <summary>
        /// Serializes builds of nameTable in fillNameTable.
        /// </summary>
        object fcLock = new object();
        /// <summary>
        /// Serializes builds of idTable in fillIDTable.
        /// </summary>
        object idTableLock = new object();
        /// <summary>
        /// Maps a prefixed, lowercased friendly name to the attributes of each property that
        /// carries it.
        /// </summary>
        ConcurrentDictionary<string, List<ObjectAttributes>> _friendlyTable = null;
        /// <summary>
        /// Maps a property ID to its suffixed friendly name, for properties renamed because their
        /// name was already taken; exposed as SpecialFriendlyNames.
        /// </summary>
        ConcurrentDictionary<int, string> _specialNames = null;

        /// <summary>
        /// Built from raw Name values, not friendly names, on the first FindByName call and not
        /// rebuilt after that.
        /// </summary>
        Dictionary<string, List<Property>> nameTable = null;
        /// <summary>
        /// Built on the first FindByID call and not rebuilt after that.
        /// </summary>
        Dictionary<int, Property> idTable = null;

        public PropertyCollection(BusinessCore inpBussinessCore, string Name)
            : base(inpBussinessCore, Name)
        {
        }

        public PropertyCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner)
            : base(inpBussinessCore, Name, Owner)
        {
        }

        public PropertyCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        /// <summary>
        /// Hides the base indexer to return Property; a non-Property item makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public new Property this[int index]
        {
            get
            {
                return (Property)base[index];
            }
        }
        /// <param name="kinds">Collection of property kinds filter for select</param>
        public PropertyCollection SelectByPropertyKinds(Int16[] kinds)
        {
            PropertyCollection pc = null;

            // The result shares this collection's owner when there is one.
            if (ParentObject != null)
                pc = new PropertyCollection(_BusinessCore, "PropertyCollectionByKinds", ParentObject);
            else
                pc = new PropertyCollection(_BusinessCore, "PropertyCollectionByKinds");

            pc.ManuallyFilled = true;

            for (int i = 0; i < Count; i++)
            {
                Property p = this[i];
                // Items with Kind 0 or below are never selected, even when their kind is listed in
                // kinds.
                if (p.Kind > 0)
                {
                    int index = Array.IndexOf(kinds, p.Kind);
                    if (index != -1)
                    {
                        pc.Add(p);
                    }
                }
            }
            return pc;
        }

        /// <summary>
        /// Null until EnsureFriendlyTable has run on this instance.
        /// </summary>
        public ConcurrentDictionary<int, string> SpecialFriendlyNames { get { return _specialNames; } }
        /// <summary>
        /// Builds a fresh table and special-name map from the current items and sets FriendlyName
        /// on each item. The table goes into _friendlyTable, and the map is returned for the caller
        /// to keep.
        /// </summary>
        ConcurrentDictionary<int, string> fillFriendlyTable(bool createUniqueNames, EventHandler<System.ComponentModel.Design.Serialization.ResolveNameEventArgs> GetFriendlyNameHandler)
        {
            ConcurrentDictionary<string, List<ObjectAttributes>> friendlyTable = new ConcurrentDictionary<string, List<ObjectAttributes>>();
            ConcurrentDictionary<int, string> specialNames = new ConcurrentDictionary<int, string>();
            string prefix = this._BusinessCore.ActiveLanguage.Code + "-";
            prefix = prefix.ToLower();
            for (int i = 0; i < this.Count; i++)
            {
                Property p = this[i];
                string friendlyName = p.Name.ToLower();

                // The handler receives the lowercased name and may replace it; a null Value keeps
                // the name as it is.
                if (GetFriendlyNameHandler != null)
                {
                    var args = new System.ComponentModel.Design.Serialization.ResolveNameEventArgs(friendlyName);
                    GetFriendlyNameHandler(this, args);
                    if (args.Value != null)
                        friendlyName = args.Value.ToString();
                }

                friendlyName = friendlyName.ToLower();
                string newName = (prefix + friendlyName).ToLower();

                if (!friendlyTable.ContainsKey(newName))
                {
                    var listOfAttrs = new List<ObjectAttributes>() { p.GetObjectAttributes(0) };
                    friendlyTable.TryAdd(newName, listOfAttrs);
                }
                else if (createUniqueNames)
                {
                    // A taken key gets a numeric suffix from 2 upward, tried while counter is at
                    // most 20. For example, three properties named Color under language en become
                    // en-color, en-color2 and en-color3, and the last two are recorded as color2
                    // and color3.
                    int counter = 2;
                    newName = (prefix + friendlyName + counter.ToString()).ToLower();
                    while (friendlyTable.ContainsKey(newName))
                    {
                        counter++;
                        newName = (prefix + friendlyName + counter.ToString()).ToLower();
                        if (counter > 20)
                        {
                            break;
                        }
                    }
                    friendlyName = friendlyName + counter.ToString();

                    var listOfAttrs = new List<ObjectAttributes>() { p.GetObjectAttributes(0) };
                    friendlyTable.TryAdd(newName, listOfAttrs);
                    specialNames.AddOrUpdate(p.IDProperty, friendlyName, (id, existing) => friendlyName);
                }
                else
                {
                    // Without unique names, same-named properties share one list, which is locked
                    // while an entry is appended.
                    var list = friendlyTable[newName];
                    lock (list)
                    {
                        list.Add(p.GetObjectAttributes(0));
                    }
                }

                //updates friendlyName
                p.FriendlyName = friendlyName;
            }
            // Only the table is stored here; the returned map is stored by the caller.
            _friendlyTable = friendlyTable;
            return specialNames;
        }

        /// <summary>
        /// Groups items by language prefix and lowercased Name, putting every same-named property
        /// into one list.
        /// </summary>
        void fillNameTable()
        {
            lock (fcLock)
            {
                nameTable = new Dictionary<string, List<Property>>();

                string prefix = this._BusinessCore.ActiveLanguage.Code + "-";
                prefix = prefix.ToLower();
                for (int i = 0; i < Count; i++)
                {
                    Property p = this[i];
                    string friendlyName = p.Name.ToLower();
                    string newName = (prefix + friendlyName).ToLower();
                    if (!nameTable.ContainsKey(newName))
                    {
                        List<Property> l = new List<Property>();
                        l.Add(p);
                        nameTable.Add(newName, l);
                    }
                    else
                    {
                        List<Property> l = nameTable[newName];
                        l.Add(p);
                    }
                }
            }
        }

        void fillIDTable()
        {
            lock (idTableLock)
            {
                idTable = new Dictionary<int, Property>();
                for (int i = 0; i < this.Count; i++)
                {
                    Property p = this[i];
                    // Two items with the same IDProperty make Dictionary.Add throw
                    // ArgumentException.
                    idTable.Add(p.IDProperty, p);
                }
            }
        }

        /// <summary>
        /// Returns new Property objects built from the stored attributes, not this collection's
        /// items, or null when the name is absent. createUniqueNames and handler only matter if the
        /// table has to be built during this call.
        /// </summary>
        public List<Property> FindByFriendlyName(String friendlyName, bool createUniqueNames, EventHandler<System.ComponentModel.Design.Serialization.ResolveNameEventArgs> handler)
        {
            EnsureFriendlyTable(createUniqueNames, handler);

            string prefix = this._BusinessCore.ActiveLanguage.Code + "-";
            prefix = prefix.ToLower();
            string newName = prefix + friendlyName.ToLower();

            if (_friendlyTable.ContainsKey(newName))
            {
                var attrs = _friendlyTable[newName];
                List<Property> result = new List<Property>();

                foreach (var attr in attrs)
                {
                    result.Add(new Property(_BusinessCore, attr));
                }

                return result;
            }
            else
                return null;
        }

        /// <summary>
        /// Does work only while _friendlyTable is null, so the first table obtained stays with the
        /// instance. Both cache entries are keyed by parent primary key (empty when there is no
        /// parent) and active language ID. If either entry is missing, both are rebuilt and stored
        /// again.
        /// </summary>
        private void EnsureFriendlyTable(bool createUniqueNames, EventHandler<System.ComponentModel.Design.Serialization.ResolveNameEventArgs> handler)
        {
            if (_friendlyTable == null)
            {

                string parentKey = string.Empty;

                if (_ParentObject != null)
                    parentKey = _ParentObject.PrimaryKey.ToString();

                _friendlyTable = _BusinessCore.Cache.Get("PropertiesFriendlyTable", parentKey, 0, _BusinessCore.ActiveLanguage.IDLanguage, 0, 0, 0) as ConcurrentDictionary<string, List<ObjectAttributes>>;
                _specialNames = _BusinessCore.Cache.Get("PropertiesFriendlySpecialNames", parentKey, 0, _BusinessCore.ActiveLanguage.IDLanguage, 0, 0, 0) as ConcurrentDictionary<int, string>;

                if (_friendlyTable == null || _specialNames == null)
                {
                    _specialNames = fillFriendlyTable(createUniqueNames, handler);

                    _BusinessCore.Cache.Add("PropertiesFriendlyTable", parentKey, _friendlyTable, 0, _BusinessCore.ActiveLanguage.IDLanguage, 0, 0, 0, 0, 12);
                    _BusinessCore.Cache.Add("PropertiesFriendlySpecialNames", parentKey, _specialNames, 0, _BusinessCore.ActiveLanguage.IDLanguage, 0, 0, 0, 0, 12);
                }
            }
        }

        /// <summary>
        /// Returns the list held in nameTable itself, or null when no item has the name.
        /// </summary>
        public List<Property> FindByName(string name)
        {
            string prefix = this._BusinessCore.ActiveLanguage.Code + "-";
            prefix = prefix.ToLower();
            string newName = prefix + name.ToLower();
            if (nameTable == null)
                fillNameTable();
            if (nameTable.ContainsKey(newName))
                return nameTable[newName];
            else
                return null;
        }

        public override BaseBusinessObject[] FindObjectByProperty(String Property, Object Value)
        {
            // NAME is matched case-insensitively; any other property name is handled by the base.
            switch (Property.ToUpper())
            {
                case "NAME":
                    List<Property> list = FindByName(Value.ToString());
                    // An unknown name yields an empty array rather than null.
                    if (list == null || list.Count == 0)
                        return new BaseBusinessObject[] { };

                    Property[] arrx = new Property[list.Count];
                    list.CopyTo(arrx, 0);
                    return arrx;
            }


            return base.FindObjectByProperty(Property, Value);
        }

        public void FillFriendlyNames(bool unique, EventHandler<System.ComponentModel.Design.Serialization.ResolveNameEventArgs> handler)
        {
            EnsureFriendlyTable(true, handler);
            // Friendly names are assigned to this collection's items even when the tables came from the cache.
            var table = _friendlyTable;
            // fillFriendlyTable replaces _friendlyTable and returns a new map. The saved table is
            // put back so the instance keeps the one EnsureFriendlyTable obtained, and the new map
            // is discarded.
            fillFriendlyTable(true, handler);
            _friendlyTable = table;
        }

        /// <summary>
        /// Uses the lazily built idTable; returns null when no item has the ID.
        /// </summary>
        public Property FindByID(int IDProperty)
        {
            if (idTable == null)
                fillIDTable();
            if (idTable.ContainsKey(IDProperty))
                return idTable[IDProperty];
            else
                return null;
        }
    }
}
