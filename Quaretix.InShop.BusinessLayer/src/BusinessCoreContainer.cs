/*
 * Caches objects in a hashtable under a composite key made of the key, sub-key and type name
 * joined by $_$_$. Side tables map each composite key back to its key and type and count the
 * entries per type. When a type reaches its limit, adding another entry of that type first drops
 * all of that type's entries. Entries can be removed by exact composite key, by key ignoring case
 * and sub-key, or by type, and these removals also update the side tables and counters.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.IO.IsolatedStorage;
using System.Resources;
using System.Security.Principal;
using System.Timers;
using System.Web;
using System.Xml.XPath;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Modules;
using System.Collections.Generic;


namespace Quaretix.InShop.BusinessLayer
{
    internal class BusinessCoreContainer : Hashtable
    {
        /// <summary>
        /// A null or empty key is ignored. Once a type holds _typeCapacity entries, adding one more
        /// first drops every entry of that type; with 300 cached, the new entry leaves the count at
        /// 1.
        /// </summary>
        internal void AddObject(string key, string SubKey, Type DataType, object Data)
        {
            if (string.IsNullOrEmpty(key))
                return;

            // The type's full name ends the key, which RemoveType relies on when it matches by
            // suffix.
            string keyName = key + "$_$_$" + SubKey + "$_$_$" + DataType.ToString();

            // Removing an existing entry first lets the Add calls below succeed and keeps the
            // counter from counting the same key twice.
            if (ContainsKey(keyName))
                RemoveInternal(DataType, keyName);

            if (!_typeCounter.ContainsKey(DataType))
                _typeCounter.Add(DataType, 1);
            else
            {
                if (_typeCounter[DataType] >= _typeCapacity)
                {
                    RemoveType(DataType);

                    // RemoveType may have cleared the whole container, which also empties
                    // _typeCounter, so the entry is recreated at 0 before the increment.
                    if (!_typeCounter.ContainsKey(DataType))
                        _typeCounter.Add(DataType, 0);
                }
                _typeCounter[DataType]++;
            }

            Add(keyName, Data);
            _Keys.Add(keyName, key);
            _DataTypes.Add(keyName, DataType);
        }

        /// <summary>
        /// Returns null when nothing is stored under the composite key.
        /// </summary>
        internal object GetObject(string key, string SubKey, Type DataType)
        {
            string keyName = key + "$_$_$" + SubKey + "$_$_$" + DataType.ToString();

            return this[keyName];
        }

        internal void Remove(string key, string SubKey, Type DataType)
        {
            string keyName = key + "$_$_$" + SubKey + "$_$_$" + DataType.ToString();

            RemoveInternal(DataType, keyName);
        }

        private void RemoveInternal(Type DataType, string keyName)
        {
            Remove(keyName);
            _Keys.Remove(keyName);
            _DataTypes.Remove(keyName);

            // Guarded so that a counter never drops below zero.
            if (_typeCounter.ContainsKey(DataType) && _typeCounter[DataType] > 0)
                _typeCounter[DataType]--;
        }



        /// <summary>
        /// Matches the key case-insensitively across all sub-keys and compares types by name. Keys
        /// are collected first and removed afterwards, since changing a hashtable while enumerating
        /// it throws.
        /// </summary>
        internal void RemoveByKeys(string inKey, Type inDataType)
        {
            ArrayList deleteKeys = new ArrayList();
            foreach (object o in _Keys.Keys)
            {
                if (!string.IsNullOrEmpty((string)o) && ((string)_Keys[o]).ToLower() == inKey.ToLower())
                {
                    object dataType = _DataTypes[o];
                    if (dataType != null && dataType.ToString() == inDataType.ToString())
                        deleteKeys.Add(o);
                }
            }
            for (int i = 0; i < deleteKeys.Count; i++)
            {
                string KeyName = (string)deleteKeys[i];
                _Keys.Remove(KeyName);
                Type t = (Type)_DataTypes[KeyName];
                if (_typeCounter.ContainsKey(t))
                    _typeCounter[t]--;
                _DataTypes.Remove(KeyName);
                Remove(KeyName);
            }
        }

        /// <summary>
        /// Works like the other overload, except that the entry whose value is inThisObject itself
        /// is kept, and the counter decremented is always inDataType's.
        /// </summary>
        internal void RemoveByKeys(string inKey, Type inDataType, BaseBusinessObject inThisObject)
        {
            ArrayList deleteKeys = new ArrayList();
            foreach (object o in _Keys.Keys)
            {
                if (!string.IsNullOrEmpty((string)o) && ((string)_Keys[o]).ToLower() == inKey.ToLower())
                {
                    if (this[o] is BaseBusinessObject && this[o] == inThisObject)
                    {
                        //skipping serached root of deleted hierarchy objects array
                    }
                    else
                    {
                        object dataType = _DataTypes[o];
                        if (dataType != null && dataType.ToString() == inDataType.ToString())
                            deleteKeys.Add(o);
                    }
                }
            }
            for (int i = 0; i < deleteKeys.Count; i++)
            {
                string KeyName = (string)deleteKeys[i];
                _Keys.Remove(KeyName);
                _DataTypes.Remove(KeyName);
                Remove(KeyName);

                if (_typeCounter.ContainsKey(inDataType) && _typeCounter[inDataType] > 0)
                    _typeCounter[inDataType]--;

            }
        }

        internal void RemoveType(Type dataType)
        {
            if (_typeCounter.ContainsKey(dataType))
            {
                // When this type accounts for every entry, everything is cleared instead of
                // matching suffixes.
                if (_typeCounter[dataType] == this.Count)
                    Clear();
                else
                {
                    string KeyPrefix = dataType.ToString();
                    List<string> deleteKeys = new List<string>();

                    foreach (string key in this.Keys)
                    {
                        if (key.EndsWith("$_$_$" + KeyPrefix))
                            deleteKeys.Add(key);
                    }

                    foreach (string key in deleteKeys)
                    {
                        RemoveInternal(dataType, key);
                    }

                }
            }
        }


        /// <summary>
        /// Also resets the side tables, so no counts or back-references outlive the data.
        /// </summary>
        public override void Clear()
        {
            _Keys.Clear();
            _DataTypes.Clear();
            _typeCounter.Clear();
            base.Clear();
        }

        private Hashtable _Keys = new Hashtable();

        private Hashtable _DataTypes = new Hashtable();

        private Dictionary<Type, int> _typeCounter = new Dictionary<Type, int>();

        /// <summary>
        /// Per-type limit checked in AddObject.
        /// </summary>
        private int _typeCapacity = 300;

    }

}
