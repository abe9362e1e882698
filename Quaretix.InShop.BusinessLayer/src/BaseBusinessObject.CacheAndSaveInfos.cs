/*
 * Gives every business object its cache, identity-container, change-tracking and XML-export
 * helpers. Cached row data lives in the business cache under keys built from the upper-cased full
 * type name. Removal first drops the object from the identity container and then, depending on
 * flags up the parent chain, clears the whole type from the cache or just this instance.
 * Save-state calls clear and rebuild the object's change records, which are then read by the
 * previous-value, updated-property and child-merging helpers. The XML helpers wrap an inner body
 * in an element whose indentation is driven by the nesting level.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using System.Collections.Generic;
using System.Reflection;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.Xml;
using System.Xml;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Cache;
using System.Threading.Tasks;
using System.Text;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Summary description for BussinesObject.
    /// </summary>
    public partial class BaseBusinessObject : Modules.IInShopItem
    {
        /// <summary>
        /// Resolves an ISObjectBase-typed property on demand. A non-null Object is returned
        /// unchanged, as is a null one when IDISObject is int.MinValue, which marks an unset
        /// reference. Otherwise the property type is found by name, ignoring case. When ISObject
        /// caching is on, the object is first looked up in the container under the ID string and
        /// the "idisobject" tag. On a miss it is built through reflection and, if caching applied,
        /// stored back under the same keys.
        /// </summary>
        protected ISObjectBase GetISObjectBasePropertyValueByIDISObject(string PropertyName, ISObjectBase Object, int IDISObject)
        {
            object[] Params;
            PropertyInfo propertyInfo = null;
            try
            {
                if (Object == null && IDISObject != int.MinValue)
                {
                    // The prefix nests the lookup under this object's own property path. An empty
                    // name gives no dot, so a root object looks for plain "ISObject" while a
                    // nested one looks for something like "Owner.ISObject".
                    string prefix = GetThisPropertyName();
                    if (prefix != string.Empty)
                        prefix += ".";

                    propertyInfo = this.GetType().GetProperty(PropertyName, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
                    bool cachingEnabled = false;
                    // Container lookup is only attempted when the global switch is on, the
                    // property really derives from ISObjectBase and the type passes
                    // IsCacheableISObject. All three must hold, and only then is the fresh
                    // instance added afterwards.
                    if (_BusinessCore.ISObjectCachingEnabled && propertyInfo.PropertyType.IsSubclassOf(typeof(ISObjectBase)) && IsCacheableISObject(propertyInfo.PropertyType))
                    {
                        Object = (ISObjectBase)_BusinessCore.GetObjectFromContainer(IDISObject.ToString(), "idisobject", propertyInfo.PropertyType);
                        cachingEnabled = true;
                    }
                    if (Object == null)
                    {
                        ISObject iSObject;
                        // The already loaded object data is used when it holds columns for the
                        // nested ISObject, which avoids a load by ID; otherwise the ISObject is
                        // built from the ID alone.
                        if (IsExistsPropertyObjectData(prefix + "ISObject"))
                        {
                            Params = new object[] { _BusinessCore, _ObjectData, prefix + "ISObject" };
                            iSObject = (ISObject)Activator.CreateInstance(typeof(ISObject), Params);
                        }
                        else {
                            Params = new object[] { _BusinessCore, IDISObject };
                            iSObject = (ISObject)Activator.CreateInstance(typeof(ISObject), Params);
                        }

                        // The target object is constructed from the ISObject's external ID and the
                        // current user's nest, so the property type must expose a constructor
                        // taking the core, an external ID, an int nest ID and a bool.
                        int idnest = _BusinessCore.UserSession.UserNest.IDNest;
                        Params = new object[] { _BusinessCore, iSObject.ExternalID, idnest, true };
                        Object = (ISObjectBase)Activator.CreateInstance(propertyInfo.PropertyType, Params);
                        if (cachingEnabled)
                            _BusinessCore.AddObjectToContainer(IDISObject.ToString(), "idisobject", propertyInfo.PropertyType, Object);
                    }
                    return Object;
                }
                else return Object;
            }
            catch (TargetInvocationException ex)
            {
                // Reflection wraps constructor failures in TargetInvocationException, so the inner
                // exception is preferred as the cause whenever it exists.
                Exception Ex;
                if (ex.InnerException == null) Ex = ex;
                else Ex = ex.InnerException;

                // The new exception names the property, its type when known and this object's
                // type. The same values go into its Data dictionary for the logger, and the
                // property type is added only when reflection got far enough to find it.
                Exception exc = new Exception("CreateInstance of property \"" + PropertyName + "\" of type \""+ (propertyInfo!=null?propertyInfo.PropertyType.Name:"unknown") + "\" failed in object of type \"" + GetType().Name + "\".",Ex);
                exc.Data.Add("PropertyName", PropertyName);
                exc.Data.Add("IDISObject", IDISObject);
                exc.Data.Add("this-Type", GetType().Name);
                if(propertyInfo!=null)
                    exc.Data.Add("PropertyType", propertyInfo.PropertyType.FullName);

                _BusinessCore.MicroCore.WriteError(exc, 1);
                throw exc;
            }
            catch (Exception ex)
            {
                // Any other failure is logged with the ID for context and then rethrown.
                _BusinessCore.MicroCore.WriteError(ex, 1, string.Format("IDISObject :{0}", IDISObject));
                throw ex;
            }
        }

        /// <summary>
        /// The config name comes from the first ConfigAttribute declared directly on the runtime
        /// type. Without one it is the short type name upper-cased, so a class named Order maps to
        /// "ORDER". The name is then looked up in the core's business-object config table.
        /// </summary>
        public virtual BusinessObjectConfig GetConfig()
        {
            string configName;
            object[] Attributes = this.GetType().GetCustomAttributes(typeof(ConfigAttribute), false);
            if (Attributes.Length > 0)
                configName = ((ConfigAttribute)Attributes[0]).Name;
            else
                configName = this.GetType().Name.ToUpper();

            return (BusinessObjectConfig)_BusinessCore.Config.BusinessObjects[configName];
        }


        /// <summary>
        /// Same naming rule as the parameterless overload, applied to a type passed in, so a caller
        /// can read another class's config through this object's core.
        /// </summary>
        public BusinessObjectConfig GetConfig(Type BussObject)
        {
            string configName;
            object[] Attributes = BussObject.GetCustomAttributes(typeof(ConfigAttribute), false);
            if (Attributes.Length > 0)
                configName = ((ConfigAttribute)Attributes[0]).Name;
            else
                configName = BussObject.Name.ToUpper();

            return (BusinessObjectConfig)_BusinessCore.Config.BusinessObjects[configName];
        }

        /// <summary>
        /// Static form of the same lookup with an explicit core, for callers that have no business
        /// object instance at hand.
        /// </summary>
        public static BusinessObjectConfig GetConfig(Type BussObject, BusinessCore core)
        {
            string configName;
            object[] Attributes = BussObject.GetCustomAttributes(typeof(ConfigAttribute), false);
            if (Attributes.Length > 0)
                configName = ((ConfigAttribute)Attributes[0]).Name;
            else
                configName = BussObject.Name.ToUpper();

            return (BusinessObjectConfig)core.Config.BusinessObjects[configName];
        }


#region RemoveFromCache

        /// <summary>
        /// Clears every cached collection whose items are of this runtime type, matched by the full
        /// type name string.
        /// </summary>
        public virtual void RemoveCollectionFromCache()
        {
            BasicCollection.RemoveFromCacheBySubitemType(GetType().ToString(), _BusinessCore);
        }

        /// <summary>
        /// Narrower variant that clears only the cached collections of this item type belonging to
        /// the given parent ID.
        /// </summary>
        protected virtual void RemoveCollectionFromCacheForParent(int IDParent)
        {
            BasicCollection.RemoveFromCacheBySubitemTypeForParent(GetType().ToString(), _BusinessCore, IDParent);
        }

        /// <summary>
        /// Returns true when the cache is off or removal is switched off on this object. It also
        /// returns true when the owning collection or that collection's parent object reports it is
        /// disabled, and because the parent object runs this same method, the check climbs the
        /// whole ownership chain.
        /// </summary>
        protected virtual bool RemovingFromCacheDisabled()
        {
            if (!_BusinessCore.Cache.Enabled || _removeFromCacheDisabled)
                return true;

            if (ParentCollection != null)
            {
                if (ParentCollection.RemovingFromCacheDisabled()) return true;
                if (ParentCollection.ParentObject != null && ParentCollection.ParentObject.RemovingFromCacheDisabled()) return true;
            }
            return false;
        }

        /// <summary>
        /// Invalidates everything that could hold stale copies of this object after a change. The
        /// identity container is cleared first, whatever the cache state.
        /// </summary>
        protected void RemoveFromCache()
        {
            _BusinessCore.WriteTracer("RemoveFromCache", GetType().Name, string.Empty);
            try
            {
                RemoveFromContainer();

                if (_BusinessCore.Cache != null && _BusinessCore.Cache.Enabled)
                {
                    // With removal allowed, every cached entry of this type is dropped. The type's
                    // collection caches are dropped too, except while the owning collection is
                    // saving.
                    if (!RemovingFromCacheDisabled())
                    {
                        RemoveThisObjectFromCache();

                        if (ParentCollection == null || !ParentCollection.IsSaving())
                            RemoveCollectionFromCache();
                    }
                    else {
                        // With removal disabled along the chain, only this instance's entries go,
                        // and even that is skipped for objects whose last save was an insert or
                        // left them unchanged.
                        if (_LastSaveState != EnumSaveState.INSERTED && _LastSaveState != EnumSaveState.UNCHANGED)
                            RemoveThisInstanceFromCache();
                    }
                }
            }
            catch (Exception ex)
            {
                _BusinessCore.MicroCore.WriteError(ex, 1);
                // The key is attached before the bare throw, which rethrows the original exception
                // object, so callers see it in Data.
                ex.Data.Add("this.PrimaryKey", this.LongPrimaryKey);
                throw;
            }
            finally { _BusinessCore.FinishTracer(); }
        }

        /// <summary>
        /// Removes this object from the identity container under its primary key as text, using the
        /// long key when the type uses one. ISObject-based objects are also registered under their
        /// UniqueID with the "uid" tag, so that entry is removed as well.
        /// </summary>
        protected virtual void RemoveFromContainer()
        {
            if (this.IsLongPrimaryKey)
                _BusinessCore.Container.RemoveByKeys(this.LongPrimaryKey.ToString(), GetType());
            else
                _BusinessCore.Container.RemoveByKeys(this.PrimaryKey.ToString(), GetType());

            if (this is ISObjectBase)
                _BusinessCore.Container.Remove((this as ISObjectBase).UniqueID, "uid", GetType());
        }

        /// <summary>
        /// Removes from the cache all entries registered for this type and this long primary key,
        /// leaving other instances of the type cached.
        /// </summary>
        protected virtual void RemoveThisInstanceFromCache()
        {
            try
            {
                _BusinessCore.Cache.RemoveAllByObjectTypeAndID(GetType(), LongPrimaryKey);
            }
            catch (Exception ex)
            {
                _BusinessCore.MicroCore.WriteError(ex, 1);
                ex.Data.Add("this.GetType()", GetType().ToString().ToUpper());
                throw ex;
            }
        }

        /// <summary>
        /// Drops the cache entries for the whole runtime type, or, when the core is batching cache
        /// removals, only registers the type so the removal happens later.
        /// </summary>
        protected virtual void RemoveThisObjectFromCache()
        {
            try
            {
                if (!_BusinessCore.IsCacheRemovingDelayed)
                    _BusinessCore.Cache.RemoveAllByObjectType(GetType());
                else
                    _BusinessCore.RegisterTypeForCacheRemoving(GetType());
            }
            catch (Exception ex)
            {
                _BusinessCore.MicroCore.WriteError(ex, 1);
                ex.Data.Add("this.GetType()", GetType().ToString().ToUpper());
                throw ex;
            }

        }

        /// <summary>
        /// Deletes this object's row-data entry, which sits under "$$__" + upper-cased full type
        /// name + "_&amp;_" with the long primary key as the second key. For type A.Order with key
        /// 7 that is ("$$__A.ORDER_&amp;_", "7"). The secondary cache is cleared too when the core
        /// has one.
        /// </summary>
        public virtual void RemoveDataFromCache()
        {
            string Key1 = GetType().ToString().ToUpper();
            Key1 = string.Format("$$__{0}_&_", Key1);
            _BusinessCore.Cache.Remove(Key1, this.Attributes.GetLongPrimaryKey().ToString(), 0, 0, 0, 0, 0);
            if (_BusinessCore.AnotherCache != null)
                _BusinessCore.AnotherCache.Remove(Key1, this.Attributes.GetLongPrimaryKey().ToString(), 0, 0, 0, 0, 0);
        }

        /// <summary>
        /// Same removal against a cache manager given by the caller, without touching the core's
        /// caches.
        /// </summary>
        public virtual void RemoveDataFromCache(CacheManager cacheManager)
        {
            string Key1 = GetType().ToString().ToUpper();
            Key1 = string.Format("$$__{0}_&_", Key1);
            cacheManager.Remove(Key1, this.Attributes.GetLongPrimaryKey().ToString(), 0, 0, 0, 0, 0);
        }

        #endregion

        #region LoadFromCache, SaveToCach

        /// <summary>
        /// Stores loaded row data under the type key and long primary key with OBJECTPRIORITY,
        /// expiring OBJECTCACHEDURATION minutes from now, and mirrors it into the secondary cache
        /// when present. LoadDataFromCache reads back only the primary cache.
        /// </summary>
        protected virtual void SaveDataToCache(ObjectData Data)
        {
            string Key1 = GetType().ToString().ToUpper();
            Key1 = string.Format("$$__{0}_&_", Key1);
            _BusinessCore.Cache.Add(Key1, this.Attributes.GetLongPrimaryKey().ToString(), Data, 0, 0, 0, 0, 0, OBJECTPRIORITY, DateTime.Now.AddMinutes(OBJECTCACHEDURATION));
            if (_BusinessCore.AnotherCache != null)
                _BusinessCore.AnotherCache.Add(Key1, this.Attributes.GetLongPrimaryKey().ToString(), Data, 0, 0, 0, 0, 0, OBJECTPRIORITY, DateTime.Now.AddMinutes(OBJECTCACHEDURATION));
        }

        /// <summary>
        /// Returns the cached row data for this type and key, or null when the entry is missing or
        /// holds something other than ObjectData.
        /// </summary>
        protected virtual ObjectData LoadDataFromCache(long PrimaryKey)
        {
            string Key1 = GetType().ToString().ToUpper();
            Key1 = string.Format("$$__{0}_&_", Key1);
            object Data = _BusinessCore.Cache.Get(Key1, PrimaryKey.ToString(), 0, 0, 0, 0, 0);
            if (Data != null && Data is ObjectData)
                return (ObjectData)Data;
            else
                return null;
        }

        /// <summary>
        /// Int overload of the same lookup. Both overloads turn the key into decimal text, so keys
        /// 5 and 5L hit the same entry "5".
        /// </summary>
        protected virtual ObjectData LoadDataFromCache(int PrimaryKey)
        {
            string Key1 = GetType().ToString().ToUpper();
            Key1 = string.Format("$$__{0}_&_", Key1);
            object Data = _BusinessCore.Cache.Get(Key1, PrimaryKey.ToString(), 0, 0, 0, 0, 0);
            if (Data != null && Data is ObjectData)
                return (ObjectData)Data;
            else
                return null;
        }

        /// <summary>
        /// Looks up row data cached by a code string instead of a key. The "CODE:" inside the type
        /// key keeps these entries apart from the ones keyed by primary key even when a code looks
        /// like a number.
        /// </summary>
        protected virtual ObjectData LoadDataFromCacheByCode(string code)
        {
            string Key1 = GetType().ToString().ToUpper();
            Key1 = string.Format("$$__CODE:{0}_&_", Key1);
            object Data = _BusinessCore.Cache.Get(Key1, code, 0, 0, 0, 0, 0);
            if (Data != null && Data is ObjectData)
                return (ObjectData)Data;
            else
                return null;
        }
        /// <summary>
        /// Stores row data under the code key with the same priority and expiry as key-based
        /// entries, in the primary cache only.
        /// </summary>
        protected virtual void SaveDataToCacheByCode(ObjectData Data, string code)
        {
            string Key1 = GetType().ToString().ToUpper();
            Key1 = string.Format("$$__CODE:{0}_&_", Key1);
            _BusinessCore.Cache.Add(Key1, code, Data, 0, 0, 0, 0, 0, OBJECTPRIORITY, DateTime.Now.AddMinutes(OBJECTCACHEDURATION));
        }
        /// <summary>
        /// Caches this object's own long primary key as the answer for the given foreign-key
        /// combination.
        /// </summary>
        protected void SavePrimaryKeyForForeginKeysToCache(string[] ForeignKeys, object[] ForeignKeyValues)
        {
            SavePrimaryKeyForForeginKeysToCache(ForeignKeys, ForeignKeyValues, this.Attributes.GetLongPrimaryKey());
        }

        /// <summary>
        /// Remembers which primary key belongs to a set of foreign-key values, so a later lookup by
        /// those values can skip the database. The two arrays are read in parallel and must have
        /// equal length, and every value must be non-null because ToString is called on it.
        /// </summary>
        protected virtual void SavePrimaryKeyForForeginKeysToCache(string[] ForeignKeys, object[] ForeignKeyValues, long id)
        {
            string Key1 = GetType().ToString().ToUpper();
            Key1 = string.Format("$$__{0}_&_", Key1);
            string Key2 = string.Empty;
            // Builds the second key as name=value pairs joined by underscores: keys
            // {"IDShop","Code"} with values {5,"X"} give "IDShop=5_Code=X". The same string has to
            // be rebuilt, in the same order, by the load methods.
            for (int i = 0; i < ForeignKeys.Length; i++)
            {
                if (Key2 != string.Empty) Key2 += "_";
                Key2 += ForeignKeys[i] + "=";
                Key2 += ForeignKeyValues[i].ToString();
            }
            _BusinessCore.Cache.Add(Key1, Key2, id, 0, 0, 0, 0, 0, OBJECTPRIORITY, DateTime.Now.AddMinutes(OBJECTCACHEDURATION));
        }

        /// <summary>
        /// Rebuilds the foreign-key string exactly as SavePrimaryKeyForForeginKeysToCache does and
        /// reads the cached key. Returns int.MinValue, the unset marker used throughout, when
        /// nothing is cached.
        /// </summary>
        protected virtual int LoadPrimaryKeyForForeginKeysToCache(string[] ForeignKeys, object[] ForeignKeyValues)
        {
            string Key1 = GetType().ToString().ToUpper();
            Key1 = string.Format("$$__{0}_&_", Key1);
            string Key2 = string.Empty;
            for (int i = 0; i < ForeignKeys.Length; i++)
            {
                if (Key2 != string.Empty) Key2 += "_";
                Key2 += ForeignKeys[i] + "=";
                Key2 += ForeignKeyValues[i].ToString();
            }
            object Data = _BusinessCore.Cache.Get(Key1, Key2, 0, 0, 0, 0, 0);
            // Only a boxed int is accepted here; any other boxed type, including long, counts as a
            // miss.
            if (Data != null && Data is int)
                return (int)Data;
            else
                return int.MinValue;

        }
        /// <summary>
        /// Long variant of the same lookup. A miss also yields int.MinValue, widened to long, so
        /// callers test against the same marker.
        /// </summary>
        protected virtual long LoadLongPrimaryKeyForForeginKeysToCache(string[] ForeignKeys, object[] ForeignKeyValues)
        {
            string Key1 = GetType().ToString().ToUpper();
            Key1 = string.Format("$$__{0}_&_", Key1);
            string Key2 = string.Empty;
            for (int i = 0; i < ForeignKeys.Length; i++)
            {
                if (Key2 != string.Empty) Key2 += "_";
                Key2 += ForeignKeys[i] + "=";
                Key2 += ForeignKeyValues[i].ToString();
            }
            object Data = _BusinessCore.Cache.Get(Key1, Key2, 0, 0, 0, 0, 0);
            if (Data != null && Data is long)
                return (long)Data;
            else
                return int.MinValue;

        }
        #endregion
        /// <summary>
        /// Compares named property values with expected values pairwise, using the two arrays in
        /// parallel, and stops at the first mismatch. Empty arrays give true.
        /// </summary>
        internal bool CompareValues(string[] propertyNames, object[] PropertyValues)
        {
            object Val;
            for (int i = 0; i < propertyNames.Length; i++)
            {
                Val = GetValue(propertyNames[i]);
                // object.Equals compares boxed values by type and value, so an int 5 property
                // against an expected long 5 counts as different.
                if (!Equals(Val, PropertyValues[i]))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Single-property form of CompareValues with the same Equals semantics.
        /// </summary>
        internal bool CompareValue(string propertyName, object PropertyValue)
        {
            object Val = GetValue(propertyName);
            return Equals(Val, PropertyValue);
        }

        public bool IsLongPrimaryKey
        {
            get
            {
                return this.Attributes.IsLongPrimaryKey;
            }
        }

        /// <summary>
        /// Int view of the key. For types with long keys the long value is cast down, so it is only
        /// meaningful while the key fits in an int.
        /// </summary>
        public int PrimaryKey
        {
            get
            {
                if (this.IsLongPrimaryKey)
                {
                    return (int)this.Attributes.GetLongPrimaryKey();
                }
                else
                    return this.Attributes.GetPrimaryKey();
            }
        }

        public long LongPrimaryKey
        {
            get
            {
                return this.Attributes.GetLongPrimaryKey();
            }
        }

        /// <summary>
        /// Records a constraint value. With row data loaded, the value is appended and the
        /// constraint name is mapped to its index; a repeated name keeps its first mapping even
        /// though the value is still appended. Before data exists, values go into a dictionary
        /// under the lower-cased name, where a repeated name throws.
        /// </summary>
        internal void AddConstrValue(string Constraint, object Value)
        {
            if (_ObjectData != null)
            {
                int Index = _ObjectData.Add(Value);
                if (!_ObjectData.ColumnMapping.ContainsKey(Constraint))
                    _ObjectData.ColumnMapping.Add(Constraint, Index);
            }
            else
            {
                if (_constraintValues == null)
                    _constraintValues = new Dictionary<string, object>();

                _constraintValues.Add(Constraint.ToLower(), Value);
            }

        }


        /// <summary>
        /// Reloads the object from its own primary key, choosing the long or int overload by key
        /// type.
        /// </summary>
        public virtual void Refresh()
        {
            if (this.IsLongPrimaryKey)
                LoadByPrimaryKey(this.LongPrimaryKey, false);
            else
                LoadByPrimaryKey(this.PrimaryKey, false);
        }

        /// <summary>
        /// Async counterpart of Refresh with the same key choice.
        /// </summary>
        public virtual async Task RefreshAsync()
        {
            if (this.IsLongPrimaryKey)
                await LoadByPrimaryKeyAsync(this.LongPrimaryKey, false);
            else
                await LoadByPrimaryKeyAsync(this.PrimaryKey, false);
        }

        /// <summary>
        /// Creates a new instance of the runtime type through its (core, int key) constructor, so
        /// the copy is loaded by key and shares no in-memory changes with this one.
        /// </summary>
        public BaseBusinessObject Copy()
        {
            Type ObjType = this.GetType();
            object[] Params = new object[] { _BusinessCore, this.PrimaryKey };
            return (BaseBusinessObject)Activator.CreateInstance(ObjType, Params);
        }
        
        public virtual void PrepareForUpdate()
        {
            if(this is ISObjectBase)
            {

                int id =((ISObjectBase) this).ISObject.VersionID;
            }
        }

        /// <summary>
        /// Ensures that every primary-key column backed by an associated object holds a key before
        /// saving. The config is loaded on first use, then AssignObjects copies keys across from
        /// the associated objects.
        /// </summary>
        protected virtual void CheckPrimaryKeyObjects()
        {
            if (_Config == null)
                _Config = this.GetConfig();

            AssignObjects();   

            FieldInfo fieldPrimaryKey;
            foreach (MappedColumn mcol in _Config.MappedColumns)
            {
                if (mcol.IsPrimaryKey && mcol.AssocPropertyByForeignKey != string.Empty)
                {
                    fieldPrimaryKey = this.Attributes.GetType().GetField(mcol.Property, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
                    if (fieldPrimaryKey.FieldType == typeof(long))
                    {
                        // int.MinValue is the unset marker. A key column still holding it after
                        // assignment is an error unless the column is flagged nullable.
                        if ((long)(fieldPrimaryKey.GetValue(this.Attributes)) == int.MinValue && mcol.IsNullableKey == false)
                            throw new EPrimaryObjectsNotAssigned(fieldPrimaryKey.Name);
                    }
                    else
                    {
                        if ((int)(fieldPrimaryKey.GetValue(this.Attributes)) == int.MinValue && mcol.IsNullableKey == false)
                            throw new EPrimaryObjectsNotAssigned(fieldPrimaryKey.Name);
                    }
                }
            }
        }

        /// <summary>
        /// For each column tied to an associated object property, copies that object's key into the
        /// matching Attributes field when the field is still negative.
        /// </summary>
        protected virtual void AssignObjects()
        {
            int pkForeign = -1;
            long pkLongForeign = -1;
            FieldInfo fieldPrimaryKey;
            foreach (MappedColumn mcol in _Config.MappedColumns)
            {
                if (mcol.AssocPropertyByForeignKey != string.Empty)
                {
                    fieldPrimaryKey = Attributes.GetType().GetField(mcol.Property, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
                    pkForeign = -1;
                    pkLongForeign = -1;

                    // Only the variable matching the field type is filled and the other stays -1.
                    // For example, a long field holding 42 gives pkLongForeign 42 and pkForeign
                    // -1, so the "both negative" test below is false and the column is left alone.
                    if (fieldPrimaryKey.FieldType == typeof(long))
                        pkLongForeign = (long)(fieldPrimaryKey.GetValue(Attributes));
                    else
                        pkForeign = (int)(fieldPrimaryKey.GetValue(Attributes));

                    // A negative key, including int.MinValue, means the foreign key has not been
                    // set; only then is the associated object read through its property.
                    if (pkForeign < 0 && pkLongForeign < 0)
                    {
                        object val = this.GetType().GetProperty(mcol.AssocPropertyByForeignKey, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance).GetValue(this, null);

                        if (val != null)
                        {
                            BaseBusinessObject busObject = (BaseBusinessObject)val;

                            // The key is written in the form the associated object uses. It is
                            // then read back from the field so that the check below sees the
                            // stored value.
                            if (busObject.IsLongPrimaryKey)
                                fieldPrimaryKey.SetValue(Attributes, ((BaseBusinessObject)val).LongPrimaryKey);
                            else
                                fieldPrimaryKey.SetValue(Attributes, ((BaseBusinessObject)val).PrimaryKey);

                            object primaryKeyValue = fieldPrimaryKey.GetValue(Attributes);

                            if (busObject.IsLongPrimaryKey)
                                pkLongForeign = (long)primaryKeyValue;
                            else
                                pkForeign = (int)primaryKeyValue;

                            // Still negative after copying means the associated object has no key
                            // yet, typically because it has not been saved.
                            if (pkLongForeign < 0 && pkForeign < 0)
                            {
                                // This is tolerated only for columns marked as mutual references
                                // while this object is being inserted; in every other case the
                                // save is refused.
                                if (!mcol.MutualReference || (SaveState != EnumSaveState.INSERTED))
                                    throw new EPrimaryObjectsNotSaved(fieldPrimaryKey.Name);
                            }
                        }
                    }
                }
            }
        }

        public virtual void PrefillValues()
        { }
        #region  Tag
        /// <summary>
        /// Free slot for caller data; nothing shown here reads it.
        /// </summary>
        public object Tag
        {
            get
            {
                return _Tag;
            }
            set
            {
                _Tag = value;
            }
        }
        #endregion


        #region Saving methods
        /// <summary>
        /// Creates the change list lazily; the SaveInfos property stays null until this method or a
        /// save-state call runs.
        /// </summary>
        protected void CreateSaveInfos()
        {
            if (_SaveInfos == null)
                _SaveInfos = new SaveInfos();

        }
        public SaveInfos SaveInfos
        {
            get
            {
                return _SaveInfos;
            }
        }

        /// <summary>
        /// Changes gathered from single child properties; created on first access, so this property
        /// never returns null.
        /// </summary>
        public SaveInfos PropsSaveInfos
        {
            get
            {
                if (_PropsSaveInfos == null)
                    _PropsSaveInfos = new SaveInfos();
                return _PropsSaveInfos;
            }
        }


        /// <summary>
        /// Works out this object's overall save state and rebuilds _SaveInfos along the way. The
        /// list is cleared first so repeated calls do not pile up entries. Deleted, force-deleted
        /// and inserted objects report their own state without collecting property details.
        /// </summary>
        public EnumSaveState GetTotalSaveState()
        {
            if (_SaveInfos != null)
            {
                _SaveInfos.Clear();
            }

            EnumSaveState Res;
            switch (this.SaveState)
            {
                case EnumSaveState.DELETED:
                    Res = EnumSaveState.DELETED;
                    break;

                case EnumSaveState.FORCEDELETED:
                    Res = EnumSaveState.FORCEDELETED;
                    break;

                case EnumSaveState.INSERTED:
                    Res = EnumSaveState.INSERTED;
                    break;

                // An updated object always reports UPDATED. With change logging off, a single
                // "this" entry marks the whole object as changed. The properties are then walked
                // only for the records they add, and their result is ignored.
                case EnumSaveState.UPDATED:
                    if (_SaveInfos == null)
                        _SaveInfos = new SaveInfos();

                    if (!_logChangesEnabled)
                    {
                        _SaveInfos.Add(new SaveInfo("this", this.SaveState, null));
                    }

                    Res = EnumSaveState.UPDATED;
                    GetPropertiesState();
                    break;

                // For the remaining states the result comes from the properties. The base
                // GetPropertiesState returns UNCHANGED, so an override is needed for children to
                // raise it.
                default:
                    if (_SaveInfos == null)
                        _SaveInfos = new SaveInfos();

                    Res = GetPropertiesState();
                    break;
            }
            return Res;
        }

        /// <summary>
        /// Looks up a property's previous value in the object's own change list first and then in
        /// the child-property list. Null means there was no entry or the recorded previous value
        /// was null.
        /// </summary>
        internal virtual object GetPrevValue(string propName)
        {
            object Val = null;

            if (_SaveInfos != null)
                Val = _SaveInfos.GetPrevValue(propName);

            if (Val == null && _PropsSaveInfos != null)
                Val = _PropsSaveInfos.GetPrevValue(propName);

            return Val;
        }

        /// <summary>
        /// Same flow as GetTotalSaveState, except that the properties are walked through
        /// GetDataPropertiesState, which by default just calls GetPropertiesState.
        /// </summary>
        public EnumSaveState GetDataSaveState()
        {
            if (_SaveInfos != null)
            {
                _SaveInfos.Clear();
            }

            EnumSaveState Res;
            switch (this.SaveState)
            {
                case EnumSaveState.DELETED:
                    Res = EnumSaveState.DELETED;
                    break;

                case EnumSaveState.FORCEDELETED:
                    Res = EnumSaveState.FORCEDELETED;
                    break;

                case EnumSaveState.INSERTED:
                    Res = EnumSaveState.INSERTED;
                    break;

                case EnumSaveState.UPDATED:
                    if (_SaveInfos == null)
                        _SaveInfos = new SaveInfos();

                    if (!_logChangesEnabled)
                        _SaveInfos.Add(new SaveInfo("this", this.SaveState, null));

                    Res = EnumSaveState.UPDATED;
                    GetDataPropertiesState();
                    break;

                default:
                    if (_SaveInfos == null)
                        _SaveInfos = new SaveInfos();

                    Res = GetDataPropertiesState();
                    break;
            }
            return Res;
        }


        /// <summary>
        /// Lists the changed property paths with the prefix prepended, child-property entries
        /// first. A prefix of "Order." and an entry "price" give "Order.price".
        /// </summary>
        internal virtual string[] GetUpdatedProperties(string prefix) { 

            List<string> lst = new List<string>();

            if (_PropsSaveInfos != null) {
                foreach (SaveInfo info in _PropsSaveInfos) {
                    lst.Add(prefix + info.Property);
                }
            }

            if (_SaveInfos != null) {
                for (int i = 0; i < _SaveInfos.Count; i++) {
                    SaveInfo info = _SaveInfos[i];

                    // The "this" marker describes the whole object rather than a property, so it
                    // is left out of _SaveInfos; entries in _PropsSaveInfos are all kept.
                    if (info.Property != "this") {
                        lst.Add(prefix + info.Property);
                    }
                }
            }

            return lst.ToArray();
        }

        /// <summary>
        /// Base case reports no property changes; subclasses override it to inspect their own
        /// members.
        /// </summary>
        protected virtual EnumSaveState GetPropertiesState()
        {
            return EnumSaveState.UNCHANGED;
        }

        protected virtual EnumSaveState GetDataPropertiesState()
        {
            return GetPropertiesState();
        }

        /// <summary>
        /// Folds a collection's state into this object's change list and returns that state. Null
        /// or unchanged collections add nothing. _SaveInfos must already exist, which the
        /// save-state methods ensure before walking properties.
        /// </summary>
        protected EnumSaveState WriteCollectionToSaveInfos(BasicCollection Coll, string property)
        {
            EnumSaveState est = EnumSaveState.UNCHANGED;
            if (Coll != null)
            {
                if ((est = Coll.GetTotalSaveState()) != EnumSaveState.UNCHANGED)
                {
                    // The count taken before the detailed write shows whether the collection added
                    // entries. If it added none, for example because logging is off, one UPDATED
                    // entry under the lower-cased property name still records the change.
                    int n = _SaveInfos.Count;
                    if (IsLogChangesEnabled)
                    {
                        Coll.WriteToSaveInfos(property, _SaveInfos);
                    }
                    if (_SaveInfos.Count == n)
                        _SaveInfos.Add(new SaveInfo(property.ToLower(), EnumSaveState.UPDATED, null));
                }
            }
            return est;
        }

        /// <summary>
        /// Percent-escapes the characters used as separators in key strings. "%" is escaped first
        /// so the escapes added later are not escaped again: "a.b" becomes "a%2Eb" and "50%"
        /// becomes "50%25". Null becomes the marker "&lt;NULL&gt;".
        /// </summary>
        public static string EncodeKeyValue(string value)
        {
            if (value == null)
                return "<NULL>";
            else
                return value.Replace("%", "%25").Replace(".", "%2E").Replace(",", "%2C").Replace(";", "%3B").Replace(":", "%3A").Replace("{", "%7B").Replace("}", "%7D").Replace("|", "%7C");
        }

        /// <summary>
        /// Reverses EncodeKeyValue, restoring "%" last so that encoded escapes survive. "%252E"
        /// stays unchanged until the final step turns it into "%2E", the original text. The marker
        /// "&lt;NULL&gt;" decodes to null, and so does a literal value of "&lt;NULL&gt;".
        /// </summary>
        public static string DecodeKeyValue(string value)
        {
            if (value == "<NULL>")
                return null;
            else
                return value.Replace("%2E", ".").Replace("%2C", ",").Replace("%3B", ";").Replace("%3A", ":").Replace("%7B", "{").Replace("%7D", "}").Replace("%7C", "|").Replace("%25", "%");
        }

        /// <summary>
        /// Returns the primary-key columns as name and encoded value pairs in config order. A
        /// column tied to an associated object contributes that object's UniqueID in braces under
        /// the associated property name, and only if the object is ISObject-based. A plain column
        /// contributes its encoded value or "&lt;NULL&gt;", so a Code of "A.1" gives ("Code",
        /// "A%2E1").
        /// </summary>
        internal List<Tuple<string,string>> GetPrimaryKeysJSON(bool includeParent)
        {

            List<MappedColumn> lstCol= new List<MappedColumn>();

            BusinessObjectConfig config = GetConfig();
            foreach (MappedColumn col in config.MappedColumns)
            {
                if (col.IsPrimaryKey)
                    lstCol.Add(col);
            }

            List<Tuple<string, string>> lst = new List<Tuple<string, string>>();
            foreach (MappedColumn col in lstCol)
            {
                string key = null;
                string val=null;

                if (!string.IsNullOrEmpty(col.AssocPropertyByForeignKey))
                {
                    //foreign
                    BaseBusinessObject obj = this.GetValue(col.AssocPropertyByForeignKey) as BaseBusinessObject;
                    if (obj is ISObjectBase) { 

                        ISObjectBase objb = obj as ISObjectBase;

                        // Unless the parent is requested, a key that points back at the owning
                        // collection's parent object is omitted. That is the case when it has the
                        // same ISObject type, runtime type and primary key. If any of these
                        // differ, or there is no ISObject parent, the key is kept.
                        if ( includeParent
                            || ParentCollection==null
                            || ParentCollection.ParentObject==null
                            || !(ParentCollection.ParentObject is ISObjectBase)
                            || objb.ISObject.IDISObjectType != (ParentCollection.ParentObject as ISObjectBase).ISObject.IDISObjectType
                            || objb.GetType() != ParentCollection.ParentObject.GetType()
                            || !(objb.PrimaryKey == ParentCollection.ParentObject.PrimaryKey)

                            )
                        {
                            key = col.AssocPropertyByForeignKey;
                            val = "{" + EncodeKeyValue(objb.UniqueID) + "}";
                        }
                    }
                }
                else
                {
                    //normal

                    key = col.Property;


                    object oVal = this.GetValue(col.Property);

                    if (oVal != null)
                        val = EncodeKeyValue(oVal.ToString());
                    else
                        val = "<NULL>";
                }

                if(key!=null)
                    lst.Add(new Tuple<string, string>(key, val) );
            }

            return lst;
        }
        /// <summary>
        /// Convenience overload that keeps the child's "this" entry mapped to the bare property
        /// name.
        /// </summary>
        protected EnumSaveState WriteSinglePropertyToSaveInfos(BaseBusinessObject propObject, string property)
        {
            return WriteSinglePropertyToSaveInfos(propObject, property, false);
        }
        /// <summary>
        /// Merges a child object's save state into this object's change lists and returns the
        /// child's state; a null child counts as UNCHANGED. Deleted, force-deleted and inserted
        /// children each add one entry under the lower-cased property name.
        /// </summary>
        protected EnumSaveState WriteSinglePropertyToSaveInfos(BaseBusinessObject propObject, string property, bool exceptThis)
        {
            EnumSaveState EState = EnumSaveState.UNCHANGED;
            if (propObject != null)
            {
                EState = propObject.GetTotalSaveState();
                switch (EState)
                {
                    case EnumSaveState.DELETED:
                        _SaveInfos.Add(new SaveInfo(property.ToLower(), EnumSaveState.DELETED, null));
                        break;
                    case EnumSaveState.FORCEDELETED:
                        _SaveInfos.Add(new SaveInfo(property.ToLower(), EnumSaveState.FORCEDELETED, null));
                        break;
                    case EnumSaveState.INSERTED:
                        _SaveInfos.Add(new SaveInfo(property.ToLower(), EnumSaveState.INSERTED, null));
                        break;
                    case EnumSaveState.UPDATED:
                        // For an updated child, each entry is re-rooted under the property:
                        // property "Address" and child entry "city" give "Address.city". The
                        // child's "this" entry becomes plain "Address" unless exceptThis asks for
                        // "Address.this".
                        foreach (SaveInfo info in propObject.SaveInfos)
                        {
                            if (info.Property == "this" && !exceptThis)
                                this.SaveInfos.Add(new SaveInfo(property, info.SaveState, info.PrevValue));
                            else
                                this.SaveInfos.Add(new SaveInfo(property + "." + info.Property, info.SaveState, info.PrevValue));
                        }

                        // The child's own property-level changes are re-rooted the same way into
                        // PropsSaveInfos.
                        foreach (SaveInfo info in propObject.PropsSaveInfos)
                        {
                            PropsSaveInfos.Add(new SaveInfo(property + "." + info.Property, info.SaveState, info.PrevValue));
                        }

                        break;
                }

            }
            return EState;
        }

        #endregion

        /// <summary>
        /// True when the named property exists and its type descends from ISObjectBase; a missing
        /// property gives false.
        /// </summary>
        private bool PropertyISObjectBase(string name)
        {
            bool valRes = false;
            PropertyInfo prop = GetPropertyInfo(name);
            if (prop != null)
            {
                if (StaticFunctions.IsAncestorType(prop.PropertyType, typeof(ISObjectBase)))
                    valRes = true;
            }
            return valRes;
        }

        /// <summary>
        /// True when the named property exists and its type descends from BasicCollection; a
        /// missing property gives false.
        /// </summary>
        private bool PropertyIsCollection(string name)
        {
            bool valRes = false;
            PropertyInfo prop = GetPropertyInfo(name);
            if (prop != null)
            {
                if (StaticFunctions.IsAncestorType(prop.PropertyType, typeof(BasicCollection)))
                    valRes = true;
            }
            return valRes;
        }



        /// <summary>
        /// Finds the external ID of the object referenced by an associated property. It locates the
        /// column bound to that property and reads its foreign-key value, then asks the core for
        /// the external ID using the property type's name. Only a boxed int greater than zero is
        /// looked up; a long, null, zero or int.MinValue gives null.
        /// </summary>
        private string GetExternalIDForProperty(string Property)
        {
            string extID = null;

            if (_Config == null)
                _Config = this.GetConfig();

            //get ID of foreign object if property is nullable
            BusinessObjectConfig config = _Config;
            if (config != null)
            {
                MappedColumn column = config.FindColumnByAssocProperty(Property);
                PropertyInfo info = GetPropertyInfo(Property);

                if (column != null && info != null)
                {

                    object oID = this.GetValue(column.Property);

                    if (oID is int && (int)oID > 0)
                        extID = _BusinessCore.GetExternalID((int)oID, info.PropertyType.Name);
                }
            }

            return extID;
        }
        /// <summary>
        /// Async counterpart of GetExternalIDForProperty with the same rules.
        /// </summary>
        private async Task<string> GetExternalIDForPropertyAsync(string Property)
        {
            string extID = null;

            if (_Config == null)
                _Config = this.GetConfig();

            //get ID of foreign object if property is nullable
            BusinessObjectConfig config = _Config;
            if (config != null)
            {
                MappedColumn column = config.FindColumnByAssocProperty(Property);
                PropertyInfo info = GetPropertyInfo(Property);

                if (column != null && info != null)
                {

                    object oID = this.GetValue(column.Property);

                    if (oID is int && (int)oID > 0)
                        extID = await _BusinessCore.GetExternalIDAsync((int)oID, info.PropertyType.Name);
                }
            }

            return extID;
        }
        /// <summary>
        /// Appends an empty element named after the upper-cased property, carrying the external ID
        /// as a UniqueID attribute. Returns false and writes nothing when there is no external ID.
        /// </summary>
        private bool WriteExternalToNode(XmlNode parent, string Property)
        {
            bool Ret = false;

            XmlNode newNode;
            string extID = GetExternalIDForProperty(Property);
            if (!string.IsNullOrEmpty(extID))
            {
                XmlAttribute xmlAttr = parent.OwnerDocument.CreateAttribute("UniqueID");
                xmlAttr.Value = extID;
                newNode = parent.OwnerDocument.CreateElement(Property.ToUpper());
                newNode.Attributes.Append(xmlAttr);
                parent.AppendChild(newNode);
                Ret = true;
            }

            return Ret;
        }

        /// <summary>
        /// String form of WriteExternalToNode: an element like &lt;OWNER UniqueID="..." /&gt; or an
        /// empty string when no external ID exists.
        /// </summary>
        private string getExternalXmlStr(string Property)
        {
            string external = string.Empty;

            string extID = GetExternalIDForProperty(Property);
            if (!string.IsNullOrEmpty(extID))
            {
                // The characters &, < and > are turned into entities before XmlFormatter.Format is
                // applied to the attribute value.
                external = "<" + Property.ToUpper() + " UniqueID=\"" + XmlFormatter.Format(extID.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;")) + "\" />";
            }
            return external;
        }


        private async Task<string> getExternalXmlStrAsync(string Property)
        {
            string external = string.Empty;

            string extID = await GetExternalIDForPropertyAsync(Property);
            if (!string.IsNullOrEmpty(extID))
            {
                external = "<" + Property.ToUpper() + " UniqueID=\"" + XmlFormatter.Format(extID.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;")) + "\" />";
            }
            return external;
        }


        /// <summary>
        /// Replaces the element's content with the markup from ToStrInnerXml, asking for all
        /// details; the text must parse as an XML fragment when assigned to InnerXml.
        /// </summary>
        public virtual void ToXml(XmlElement element, ExchConfigItem cfgItem, int level)
        {

            string inner = ToStrInnerXml(element.Name,cfgItem,level,true);
            element.InnerXml = inner;


        }

        /// <summary>
        /// Async counterpart of ToXml.
        /// </summary>
        public virtual async Task ToXmlAsync(XmlElement element, ExchConfigItem cfgItem, int level)
        {
            string strXml = await ToStrInnerXmlAsync(element.Name, cfgItem, level, true);
            element.InnerXml = strXml;
        }


        /// <summary>
        /// Builds the whole element as text. The inner body is produced before the attributes
        /// because the attribute writer is told whether full details are being written with a
        /// non-empty body.
        /// </summary>
        public virtual string ToXmlStr(string elementName, ExchConfigItem cfgItem, int level, bool allDetails)
        {
            StringBuilder strBuilder = new StringBuilder();

            strBuilder.Append("<");
            strBuilder.Append(elementName);
            string elementInner = ToStrInnerXml(elementName, cfgItem, level, allDetails);


            strBuilder.Append(getXmlElementAttributes(elementName,true, allDetails && !string.IsNullOrEmpty(elementInner)));

            // A non-empty body is wrapped in start and end tags with line breaks added only where
            // the body lacks them; an empty body gives a self-closing tag.
            if (!string.IsNullOrEmpty(elementInner))
            {
                strBuilder.Append(">");

                if (!elementInner.StartsWith("\r")) //pro kompatibilitu se starnumi
                    strBuilder.Append("\r\n");

                strBuilder.Append(elementInner);

                if (!elementInner.EndsWith("\n"))    //pro kompatibilitu se starnumi
                    strBuilder.Append("\r\n");

                // The closing tag is indented by two spaces per level above one, so level 3 gives
                // four spaces. Level 0 would give a negative count, which the string constructor
                // rejects, so callers pass levels from 1 up.
                strBuilder.Append(new string(' ', 2 * (level-1)));
                strBuilder.Append("</");
                strBuilder.Append(elementName);
                strBuilder.Append(">");
            }
            else
                strBuilder.Append(" />");

            return strBuilder.ToString();
        }
    }
}
