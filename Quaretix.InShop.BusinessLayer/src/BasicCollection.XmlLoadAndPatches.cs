/*
 * Loads a collection of business objects from an XML element by merging the XML items with the
 * items already in the collection, and keeps cached and in-memory collection data in step after
 * deletes, saves and patches. LoadFromXml and LoadFromXmlAsync choose between ISObject loading and
 * bound-object loading. The bound path matches existing items to XML identities through a bind
 * mask, then updates, removes or creates items according to an import mode taken from
 * configuration and from an attribute on the element. ApplyPatch copies column values from a
 * registered patch collection's rows into this collection's raw row data, matched by primary key
 * and limited to one page when paging is on, and can drop rows. The static cache helpers turn an
 * item type into cache type keys for the configured collections of that item type, and drop those
 * keys at once, later, or on a background task.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Misc.Cache;
using System.Reflection;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Misc.General;
using System.Xml;
using Quaretix.InShop.Misc.Exceptions;
using System.Diagnostics;
using Quaretix.InShop.Misc.Logging;
using System.Threading.Tasks;

#pragma warning disable SYSLIB0001

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// BasickCollection is base class for all collections.
	/// </summary>
    public partial class BasicCollection : InShopCollection, IInShopCollection
    {
        /// <summary>
        /// Merges the XML items of element into this collection of bound objects. It reads the
        /// identities from the XML first, then walks the existing items from last to first, so that
        /// Remove(i) never shifts an item that has not been visited yet. Each matched identity is
        /// cleared, so the second loop creates items only for the identities that are left. For
        /// each new item it builds constructor arguments from the bind mask plus one extra slot for
        /// the owner link, then loads the rest of the item from its XML node.
        /// </summary>
        private async Task LoadBindobjectsExAsync(XmlElement element, Type subType, string OwnerPropertyInItem, string ParentIdentity, string OwnerPropertyInParent,
            ExchConfigItem exchConfigItem, bool createISObjectsEnabled, List<KeyValuePair<string, object>> defPropertyValues)
        {
            BindMask mask = new BindMask();

            // Only an empty OwnerPropertyInItem falls back to OwnerPropertyInParent. A null one
            // stays null and can then be replaced by "ISObject" below when the exchange config
            // binds ISObjects.
            string prop = (OwnerPropertyInItem == string.Empty) ? OwnerPropertyInParent : OwnerPropertyInItem;
            if (String.IsNullOrEmpty(prop) && exchConfigItem != null && exchConfigItem.BindISObject)
                prop = "ISObject";

            // The mask holds, for each key property, its plain property, its association property
            // and any ISObject type id. The same index j addresses all three arrays and the
            // identity values used below.
            mask.mpC = CreateBindIdentity(prop);
            mask.pInfos = GetProperties(mask.mpC, subType);
            mask.pAssocInfos = GetAssocProperties(mask.mpC, subType);
            mask.ISObjectTypes = GetAssocPropertiesISObjectTypes(mask.mpC, subType);
            // The identity list runs parallel to the element's data children, so identity index i
            // also addresses data child i further down.
            List<BindIdentity> identities = await GetBindIdentitiesExAsync(element, mask, subType, OwnerPropertyInItem, ParentIdentity, OwnerPropertyInParent, createISObjectsEnabled, defPropertyValues);

            // The count is read once before the loop. Remove(i) only shifts the items above i, and
            // those have already been visited.
            int c = await GetCountAsync();
            // c1 counts the existing items already matched to an XML identity. Once it reaches
            // identities.Count, any further match is handled as unmatched.
            int c1 = 0; // Uz Nactenych Objektu

            // Insert mode adds without updating, Update mode updates without adding or deleting,
            // and Synchronize does all three, including deleting unmatched items.
            ExchConfigItem.EnumCollImportMode collectionImportMode = getCollectionImportMode(element, exchConfigItem);

            bool canUpdate = !(collectionImportMode == ExchConfigItem.EnumCollImportMode.Insert);
            bool canDelete = (collectionImportMode == ExchConfigItem.EnumCollImportMode.Synchronize);

            for (int i = c - 1; i >= 0; i--)
            {
                BaseBusinessObject collItem = (BaseBusinessObject)await GetObjectAsync(i);
                BindIdentity identity = GetObjectBindIdentity(mask, collItem);
                // index is the position of the matching identity, or -1 when the XML has none for
                // this item.
                int index = FindIdentityEx(identities, identity, createISObjectsEnabled);

                if (index > -1 && c1 < identities.Count)
                {
                    // In Insert mode the update is skipped, but the identity is still cleared
                    // below, so the existing item is not added a second time.
                    if (canUpdate)
                    {
                        // Takes the data child node at the identity position, skipping comment
                        // nodes the same way GetBindIdentitiesExAsync does.
                        await collItem.LoadFromXmlAsync((XmlElement)GetDataChildNode(element, index), exchConfigItem);
                    }
                    // Nebudeme do kolekce pridavat dalsi vazane objekty, ktere maji stejny klic
                    identities[index] = null;
                    c1++;
                }
                else
                {
                    // index is other than -1 here only when c1 has already reached
                    // identities.Count. The identity is still cleared so that it is not added as a
                    // new item.
                    if (index != -1)
                        identities[index] = null;

                    // Only Synchronize mode deletes, and only items that CanBeDeleted(true)
                    // allows. Because i runs downward, the removal leaves the lower indexes still
                    // to be visited unchanged.
                    if (canDelete && collItem.CanBeDeleted(true))
                        // Odstranit
                        Remove(i);
                }
            }
            // Update mode never adds items, so the second loop does nothing in that mode.
            bool canAdd = collectionImportMode != ExchConfigItem.EnumCollImportMode.Update;

            for (int i = 0; i < identities.Count; i++)
            {
                // An identity still set here had no existing item. An identity flagged IsDeleted
                // is added only when creating ISObjects or creating new objects is enabled.
                if (identities[i] != null && (!identities[i].IsDeleted ||
                    createISObjectsEnabled || (exchConfigItem != null && exchConfigItem.CreateNewEnabled)) && canAdd)
                {
                    // pridat nove
                    PropertyInfo[] pInfos = new PropertyInfo[mask.pInfos.Length + 1];
                    // Both arrays get one slot per mask property plus a last slot for the owner
                    // link, which is filled after the loop. For example, a mask with two
                    // properties gives arrays of length 3, and index 2 holds the owner.
                    object[] values = new object[mask.pInfos.Length + 1];
                    // Set when a referenced object is missing and the missing-key policy is not
                    // CREATENEW. The whole item is then left out.
                    bool skipItem = false;

                    for (int j = 0; j < mask.pInfos.Length; j++)
                    {
                        bool canCreateNew = createISObjectsEnabled || (exchConfigItem != null && exchConfigItem.CreateNewEnabled);
                        object idValue = identities[i].Values[j];

                        // IsInsertedValues marks a key that refers to an associated object rather
                        // than a plain value. The constructor then receives the association
                        // property in place of the plain one.
                        if (identities[i].IsInsertedValues[j])
                        {
                            pInfos[j] = mask.pAssocInfos[j];
                            // Only a non-empty string is taken as the key of an existing
                            // associated object. A null, empty or non-string value goes to the
                            // creation branch below.
                            if (idValue != null && !String.IsNullOrEmpty(idValue as string))
                            {
                                // These are the constructor arguments for an associated business
                                // object looked up by key: the core, the key, the user's nest id
                                // and false.
                                object[] args1 = new object[] { _BusinessCore, (string)idValue, _BusinessCore.UserSession.UserNest.IDNest, false };
                                PropertyInfo assocInfo = mask.pAssocInfos[j];

                                // An ISObject-typed association with a known type id is resolved
                                // through the core by external ID. Any other association is
                                // constructed directly from the key.
                                if (assocInfo.PropertyType == typeof(ISObject) && mask.ISObjectTypes[j] != 0)
                                {
                                    ISObjectType isObjectType = _BusinessCore.GetISObjectType((int)mask.ISObjectTypes[j]);
                                    ISObjectBase baseObject = await _BusinessCore.GetISObjectByExternalIDAsync(isObjectType, (string)idValue, false);
                                    // A missing object, or one flagged IsInserted, counts as a
                                    // missing key. RaiseErrorOrContinueWhenMissingKey decides what
                                    // happens, and any result other than CREATENEW skips the whole
                                    // item.
                                    if (baseObject == null || baseObject.IsInserted)
                                    {
                                        MissingKeyImportMode missingMode = RaiseErrorOrContinueWhenMissingKey(_BusinessCore, this, subType, assocInfo.PropertyType, idValue as string);
                                        if (missingMode != MissingKeyImportMode.CREATENEW)
                                        {
                                            skipItem = true;
                                            break;
                                        }
                                    }
                                    values[j] = baseObject.ISObject;
                                }
                                else
                                {
                                    // The association type needs a public constructor that matches
                                    // these four arguments, or Activator.CreateInstance throws.
                                    BaseBusinessObject aValue = (BaseBusinessObject)Activator.CreateInstance(mask.pAssocInfos[j].PropertyType, args1);
                                    if (aValue == null || aValue.IsInserted)
                                    {
                                        MissingKeyImportMode missingMode = RaiseErrorOrContinueWhenMissingKey(_BusinessCore, this, subType, assocInfo.PropertyType, idValue as string);
                                        if (missingMode != MissingKeyImportMode.CREATENEW)
                                        {
                                            skipItem = true;
                                            break;
                                        }
                                    }
                                    values[j] = aValue;
                                }
                            }
                            else
                            {
                                // no identity defined in xml element
                                if (canCreateNew)
                                {
                                    ISObjectBase newObject = null;
                                    // A BindCollection may supply its own instance. The
                                    // constructor that takes only the core is the fallback when no
                                    // instance is returned.
                                    if (this is BindCollection)
                                    {
                                        newObject = (this as BindCollection).CreateISObjectBaseObject(mask.pAssocInfos[j].PropertyType);
                                    }
                                    if (newObject == null)
                                    {
                                        object[] args2 = new object[] { _BusinessCore };
                                        newObject = Activator.CreateInstance(mask.pAssocInfos[j].PropertyType, args2) as ISObjectBase;
                                    }
                                    values[j] = newObject;
                                    newObject = null;
                                }
                            }

                            // Every ISObjectBase value, whether found or newly made, is prefilled
                            // first and then loaded from the child element named after the
                            // association property, inside this item's data node.
                            if (values[j] != null && values[j] is ISObjectBase)
                            {
                                (values[j] as ISObjectBase).PrefillValues();
                                XmlNode childNode = GetDataChildNode(element, i);
                                XmlElement isObjectElement = StaticFunctions.GetNodeEx(childNode, mask.pAssocInfos[j].Name);
                                await (values[j] as ISObjectBase).LoadFromXmlAsync(isObjectElement, true, true, exchConfigItem);
                            }
                        }
                        else
                        {
                            // Plain key values are passed to the constructor unchanged.
                            pInfos[j] = mask.pInfos[j];
                            values[j] = identities[i].Values[j];
                        }
                    }

                    if (skipItem)
                        continue;

                    bool isISObject = false;
                    // The owner link becomes a foreign-key value only when the parent is an
                    // ISObject and neither property name is "isobject", compared after
                    // lower-casing. Every other case assigns the parent object itself.
                    if (ParentObject is ISObject && OwnerPropertyInParent.ToLower() != "isobject" && prop.ToLower() != "isobject")
                    {
                        // col is the mapped column behind the association property. Its Property
                        // names the plain id property that receives the parent's key.
                        MappedColumn col = GetSubItemConfig().FindColumnByAssocProperty(prop);
                        PropertyInfo pInfoObj = subType.GetProperty(prop, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
                        // If the item property is itself typed ISObject, the parent object is
                        // assigned directly, as in the branch below.
                        if (pInfoObj.PropertyType == typeof(ISObject))
                            isISObject = true;
                        else
                        {
                            PropertyInfo pInfo = subType.GetProperty(col.Property, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);

                            // The table maps external IDs to ids for the property's type name. The
                            // parent's ExternalID is looked up in it, and a missing entry gives
                            // null from the Hashtable indexer.
                            Hashtable table = await _BusinessCore.GetIDsForExternalIDAsync(pInfoObj.PropertyType.Name);
                            pInfos[pInfos.Length - 1] = pInfo;
                            values[pInfos.Length - 1] = table[(ParentObject as ISObject).ExternalID];
                        }
                    }
                    else
                        isISObject = true;

                    if (isISObject)
                    {
                        // prop names the owner property on the sub item, and the parent object
                        // itself is assigned to it through the last slot.
                        PropertyInfo pInfo = subType.GetProperty(prop, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
                        pInfos[pInfos.Length - 1] = pInfo;
                        values[pInfos.Length - 1] = ParentObject;
                    }

                    // The sub type needs a public constructor taking the core, the property array
                    // and the value array. The last entry of each array carries the owner link.
                    object[] args = new object[] { _BusinessCore, pInfos, values };
                    BaseBusinessObject newobject = Activator.CreateInstance(subType, args) as BaseBusinessObject;

                    // Defaults are applied to the new item before its XML data is loaded into it.
                    if (defPropertyValues != null && defPropertyValues.Count > 0)
                    {
                        newobject.SetDefaultValues(defPropertyValues);
                    }

                    // The rest of the item is read from its own data node, at the same index as
                    // its identity.
                    await newobject.LoadFromXmlAsync((XmlElement)GetDataChildNode(element, i), exchConfigItem);

                    // kontrolu vazeb nebudeme provadet pri nacitani ze serveru
                    bool needValidityCheck = !_BusinessCore.UploadToServer;

                    // The second argument asks Add to check the item's links, and it is false
                    // while uploading to a server.
                    Add(newobject, needValidityCheck);
                }
            }
        }

        /// <summary>
        /// Chooses the import mode in three steps: Synchronize by default, then the exchange
        /// config's mode, then a CollectionImportMode attribute on the element. The attribute value
        /// is upper-cased before conversion. If the conversion fails, the mode from the earlier
        /// step stays in place.
        /// </summary>
        private static ExchConfigItem.EnumCollImportMode getCollectionImportMode(XmlElement element, ExchConfigItem exchConfigItem)
        {
            ExchConfigItem.EnumCollImportMode result = ExchConfigItem.EnumCollImportMode.Synchronize;  // default
            if (exchConfigItem != null)
                result = exchConfigItem.CollectionImportMode;

            string attrValue = StaticFunctions.GetAttributeValue(element, "CollectionImportMode");
            if (!string.IsNullOrEmpty(attrValue))
            {
                try
                {
                    // zjistime jake mame hodnoty pro dany prvek
                    result = (ExchConfigItem.EnumCollImportMode)StaticFunctions.ConvertToSystemType(attrValue.ToUpper(), typeof(ExchConfigItem.EnumCollImportMode));
                }
                catch (Exception)
                { /* default value */ }
            }
            return result;
        }

        /// <summary>
        /// Resolved on first read from the sub item config's assembly and type name, then cached in
        /// _SubItemType. Assembly.Load throws when the assembly cannot be loaded. An unknown type
        /// name leaves the cache null, so the lookup runs again on the next read.
        /// </summary>
        public Type SubItemType
        {
            get
            {
                if (_SubItemType == null)
                {
                    BusinessObjectConfig objConfig = GetSubItemConfig();
                    Assembly assembly = Assembly.Load(objConfig.Assembly);
                    _SubItemType = assembly.GetType(objConfig.ItemType);
                }
                return _SubItemType;
            }
        }

        /// <summary>
        /// Nacte kolekci data ze xml.
        /// </summary>
        /// <param name="element">xml prvek obsahujici data kolekce</param>
        /// <param name="OwnerPropertyInItem">nazev property v prvku, kterym se nacitany prvek odkazuje na rodice</param>
        /// <param name="ParentIdentity">Hodnota parent property v nacitanem objektu, sluzici k identifikaci rodice</param> 
        /// <param name="OwnerPropertyInParent">Merna se pouziji, kdyz neni definovan OwnerPropertyInItem a v prvku neni definovan bindmask.</param>
        /// <remarks>
        /// Noda s nazvem tridy, ktera dedi od <c>BaseBusinessObject</c> implementuji metodu
        /// <c>LoadFromXml</c>
        /// </remarks>
        public virtual void LoadFromXml(XmlElement element, string OwnerPropertyInItem, string ParentIdentity, string OwnerPropertyInParent, 
            ExchConfigItem exchConfigItem, bool createISObjectsEnabled, List<KeyValuePair<string, object>> defPropertyValues)
        {
            // IsISObjectBaseCollection both picks the loader and supplies the item type through
            // its out parameter. The ISObject path does not receive createISObjectsEnabled or
            // defPropertyValues.
            Type subType = null;
            if (IsISObjectBaseCollection(out subType))
                LoadISObjectEx(element, subType, OwnerPropertyInItem, ParentIdentity, OwnerPropertyInParent, exchConfigItem);
            else
                LoadBindobjectsEx(element, subType, OwnerPropertyInItem, ParentIdentity, OwnerPropertyInParent, exchConfigItem, createISObjectsEnabled, defPropertyValues);
        }

        /// <summary>
        /// Nacte kolekci data ze xml.
        /// </summary>
        /// <param name="element">The <see cref="XmlElement"/> serving as the Root of the data of the colelction.</param>
        /// <param name="OwnerPropertyInItem"> is a name of the property of sub-element that points at the parent</param>
        /// <param name="ParentIdentity"> is a value of the OwnerProperty that serves as identity of the parent</param> 
        /// <param name="OwnerPropertyInParent"> is used wehen there is no Owner property in item define, and no bindmask in the element.</param>
        /// <remarks>
        /// Noda s nazvem tridy, ktera dedi od <c>BaseBusinessObject</c> implementuji
        /// metodu
        /// <c>LoadFromXml</c>
        /// </remarks>
        public virtual async Task LoadFromXmlAsync(XmlElement element, string OwnerPropertyInItem, string ParentIdentity, string OwnerPropertyInParent,
            ExchConfigItem exchConfigItem, bool createISObjectsEnabled, List<KeyValuePair<string, object>> defPropertyValues)
        {
            // Uses the same dispatch as LoadFromXml, but awaits the asynchronous loaders.
            Type subType = null;
            if (IsISObjectBaseCollection(out subType))
                await LoadISObjectExAsync(element, subType, OwnerPropertyInItem, ParentIdentity, OwnerPropertyInParent, exchConfigItem);
            else
                await LoadBindobjectsExAsync(element, subType, OwnerPropertyInItem, ParentIdentity, OwnerPropertyInParent, exchConfigItem, createISObjectsEnabled, defPropertyValues);
        }

        /// <summary>
        /// Handles the deletion of the row with key PrimaryKey in AssocTable. Each loaded item is
        /// told about the deletion through the columns its config maps to that table, and items
        /// that become invalid are dropped. If no columns map to the table, nothing is checked.
        /// </summary>
        internal void OnDeleteItem(long PrimaryKey, string AssocTable)
        {
            BusinessObjectConfig objConfig = GetSubItemConfig();
            MappedColumn[] mColumns = BaseBusinessObject.IsAssociateObject(objConfig, AssocTable);
            var indexes = new List<int>();
            if (mColumns.Length > 0)
            {
                for (int i = 0; i < Count; i++)
                {
                    // Slots that do not hold a BaseBusinessObject are skipped.
                    BaseBusinessObject objItem = this[i] as BaseBusinessObject;
                    if (objItem != null)
                    {
                        objItem.OnDeleteObject(mColumns, PrimaryKey);
                        if (objItem.ObjectNotValid)
                            // toto je jediny pripad, kdy polozky je mozne vymazat ze seznamu kolekce.
                            // je to z toho duvodu ,ze jsou somazany v databazi a chceme aby v aplikaci
                            // zustal spravny seznam objektu
                            indexes.Add(i);
                    }
                }
                // Indexes were collected in ascending order and are removed from last to first, so
                // each remaining index stays valid. For example, invalid items at 1 and 4 are
                // removed as 4, then 1.
                for (int i = indexes.Count - 1; i >= 0; i--)
                {
                    ClearItemFromMemoryAndList(indexes[i]);
                }
            }
        }

        /// <summary>
        /// Metoda vymaze z cache vsechny kolekce na nichz zavisi zadany typ polozky.
        /// Pouziva se po ulozeni polozky, ktereho vysledkem muze byt zmena v kolekcich.
        /// Kolekci je definovano v config souboru.
        /// TJ.: Provede odstraneni vsecho z cache, co souvisi s zadanym typem polozky
        /// </summary>
        /// <param name="SubItemType"></param>
        /// <param name="Core"></param>
        internal static void RemoveFromCacheBySubitemType(string SubItemType, BusinessCore Core)
        {
            // collType holds the last matched collection type, so the catch block can attach it to
            // the exception.
            string collType = null;
            try
            {
                List<string> cacheTypes = new List<string>();
                // The dictionary is keyed by the lower-cased collection type, so each collection
                // type yields one cache key even when several config entries share it. For
                // example, ItemType "Orders" gives "$$__orders__".
                Dictionary<string, bool> itemTypeHash = new Dictionary<string, bool>();

                foreach (object key in Core.Config.Collections.Keys)
                {
                    if (String.Equals(((BusinessCollectionConfig)Core.Config.Collections[key]).SubItem, SubItemType, StringComparison.InvariantCultureIgnoreCase))
                    {
                        collType = ((BusinessCollectionConfig)Core.Config.Collections[key]).ItemType;
                        string itemTypeKey = collType.ToLower();

                        if (!itemTypeHash.ContainsKey(itemTypeKey))
                        {
                            cacheTypes.Add(String.Format("$$__{0}__", itemTypeKey));
                            itemTypeHash.Add(itemTypeKey, true);
                        }
                    }
                }
                // When cache removal is delayed, the keys are only registered with the core.
                // Otherwise the cache drops all entries of those object types now.
                if (!Core.IsCacheRemovingDelayed)
                    Core.Cache.RemoveAllByObjectTypes(cacheTypes.ToArray());
                else
                    Core.RegisterTypesForCacheRemoving(cacheTypes.ToArray());
            }
            catch (Exception ex)
            {
                // musi se nekde zobrazit hlaska o kazde uprimne chybe
                Core.MicroCore.WriteError(ex, 1);
                // The exception carries the collection type in its Data, and the bare throw
                // rethrows it with its original stack trace.
                ex.Data.Add("collType", collType);
                throw;
            }
        }

        /// <summary>
        /// Works like RemoveFromCacheBySubitemType, but each key carries the parent id. For
        /// example, ItemType "Orders" and IDParent 7 give "$$__orders_7__". Duplicate keys are not
        /// filtered out. The removal runs on a thread-pool task that is not awaited, so it can
        /// finish after this method returns, and its exceptions never reach the catch below.
        /// </summary>
        internal static void RemoveFromCacheBySubitemTypeForParent(string SubItemType, BusinessCore Core, int IDParent)
        {
            string collType = null;
            try
            {
                List<string> cacheTypes = new List<string>();

                foreach (object key in Core.Config.Collections.Keys)
                {
                    if (String.Equals(((BusinessCollectionConfig)Core.Config.Collections[key]).SubItem, SubItemType, StringComparison.InvariantCultureIgnoreCase))
                    {
                        collType = ((BusinessCollectionConfig)Core.Config.Collections[key]).ItemType;
                        cacheTypes.Add(String.Format("$$__{0}_{1}__", collType.ToLower(), IDParent));
                    }
                }

                CacheManager cacheManager = Core.Cache;
                // The cache manager is copied into a local first, so the task's lambda captures
                // that instance rather than Core.
                System.Threading.Tasks.Task.Run(() => BusinessCore.RemoveFromCacheAllByTypes(cacheManager, cacheTypes.ToArray()));
            }
            catch (Exception ex)
            {
                // musi se nekde zobrazit hlaska o kazde uprimne chybe
                Core.MicroCore.WriteError(ex, 1);
                ex.Data.Add("collType", collType);
                throw;
            }
        }

        /// <summary>
        /// Metoda vymaze z cache vsechny kolekce na nichz zavisi zadany typ polozky.
        /// Pouziva se po ulozeni polozky, ktereho vysledkem muze byt zmena v kolekcich.
        /// Kolekci je definovano v config souboru.
        /// </summary>
        /// <param name="itemTypes"></param>
        /// <param name="Core"></param>
        public static void RemoveFromCacheBySubitemTypes(System.Type[] itemTypes, BusinessCore Core)
        {
            // collTypes is declared outside the try block so the catch can attach the gathered
            // keys to the exception.
            List<string> collTypes = new List<string>();
            try
            {
                // Each type's full name is stored as written, upper-cased and lower-cased. Only
                // the upper-case form is looked up below, so a config SubItem matches regardless
                // of case. A type listed twice makes the first Hashtable.Add throw, and the catch
                // logs and rethrows that exception.
                Hashtable subItemTable = new Hashtable();
                foreach (System.Type t in itemTypes)
                {
                    string key = t.ToString();
                    subItemTable.Add(key, t);

                    key = t.ToString().ToUpper();
                    if (!subItemTable.ContainsKey(key))
                        subItemTable.Add(key, t);

                    key = t.ToString().ToLower();
                    if (!subItemTable.ContainsKey(key))
                        subItemTable.Add(key, t);
                }

                foreach (object key in Core.Config.Collections.Keys)
                {
                    string subItemKey = ((BusinessCollectionConfig)Core.Config.Collections[key]).SubItem.ToUpper();

                    if (subItemTable.ContainsKey(subItemKey))
                    {
                        // The key keeps ItemType as written. For example, ItemType "Orders" gives
                        // "$$__Orders__".
                        string collCacheType = String.Format("$$__{0}__", ((BusinessCollectionConfig)Core.Config.Collections[key]).ItemType);
                        collTypes.Add(collCacheType);
                    }
                }

                CacheManager cache = Core.Cache;
                // Removal runs on a thread-pool task that is not awaited, as in
                // RemoveFromCacheBySubitemTypeForParent.
                System.Threading.Tasks.Task.Run(() => BusinessCore.RemoveFromCacheAllByTypes(cache, collTypes.ToArray()));
            }
            catch (Exception ex)
            {
                // musi se nekde zobrazit hlaska o kazde uprimne chybe
                Core.MicroCore.WriteError(ex, 1);
                ex.Data.Add("collType", collTypes.ToArray());
                throw;
            }
        }

        public bool OnlyShortDataRequired
        {
            get { return _OnlyShortDataRequired; }
            set { _OnlyShortDataRequired = value; }
        }
        public int MaxRandomCount
        {
            get { return _maxRandomCount; }
            set { _maxRandomCount = value; }
        }

        /// <summary>
        /// True when either the dynamic SQL or the view filter asks for a positive number of random
        /// rows.
        /// </summary>
        public bool IsRandom
        {
            get
            {
                return DynamicSql.RandomCount > 0 || ViewFilter.RandomCount > 0;
            }
        }

        /// <summary>
        /// Returns object config of the item specified with collection config.
        /// </summary>
        private BusinessObjectConfig GetItemObjectConfig()
        {
            // The sub item type is resolved by the assembly-qualified name "SubItem,Assembly".
            // Type.GetType returns null when the type cannot be found, and that null is passed on
            // to GetConfig.
            BusinessCollectionConfig config = GetConfig();
            string typeName = config.SubItem + "," + config.Assembly;
            System.Type t = System.Type.GetType(typeName);

            return BaseBusinessObject.GetConfig(t, BusinessCore);
        }

        /// <summary>
        /// Aplikuje patch na tuto kolekci z pddane patch kolekce.
        /// </summary>
        /// <param name="patch">Patch kolekce.</param>
        /// <returns>Kolikrat byl patch na kolekci aplikovan.</returns>
        internal int ApplyPatch(PatchCollection patchCollection, string PrimaryKeyName)
        {
            // Copies changed column values from the patch's rows into this collection's raw row
            // data, matching rows by primary key, and counts the rows that changed. An empty patch
            // returns 0 before any data is loaded.
            if (patchCollection.Count == 0) return 0;

            int result = 0;

            // Row data must be present before the primary key column can be resolved from the data
            // list's column mapping.
            EnsureData();

            // The column mapping is looked up by lower-cased name. The resulting thisPK column is
            // never overwritten below.
            int thisPK = _ObjectDataList.ColumnMapping[PrimaryKeyName.ToLower()];
            BusinessObjectConfig thisItemObjectConfig = GetItemObjectConfig();
            BusinessObjectConfig patchItemObjectConfig = patchCollection.GetItemObjectConfig();

            // kdyz jedem na strankach
            int firstIndex = 0;
            int lastIndex = _ObjectDataList.Count - 1;
            // With paging on, only the row range of the page named by the patch is visited.
            // Without paging, every row in the data list is visited.
            if (_PageSize > 0)
            {
                firstIndex = GetFirstIndexOnPage(patchCollection.PageIndex);
                lastIndex = GetLastIndexOnPage(patchCollection.PageIndex);
            }

            // priprava pro odstraneni
            List<int> aIndexes = null;
            // aIndexes stays null when removal is disabled, which also skips the removal pass at
            // the end.
            if (patchCollection.RemovingEnabled)
                aIndexes = new List<int>();

            for (int i = firstIndex; i <= lastIndex; i++)
            {
                //patch hledame v prvcich cache
                if (((ArrayList)_ObjectDataList)[i] != null)
                {
                    BaseData thisItemData = (BaseData)((ArrayList)_ObjectDataList)[i];
                    // The primary key value must be a boxed int, or the cast throws.
                    int id = (int)((ArrayList)thisItemData.Data)[thisPK];
                    if (patchCollection.DataList.ContainsKey(id))
                    {
                        BaseData patchData = patchCollection.DataList[id];
                        bool patched = false;

                        // najdeme objekty, ktere je patch a provadime patch
                        foreach (PatchingSelectedTable pTable in patchCollection.DynamicSql.SqlProcedure.QueryConfig.SelectedTables)
                        {
                            // Each table selected by the patch query can map a different object
                            // type. Its config is looked up by the upper-cased type name, and it
                            // replaces the config read before the loop.
                            if (BusinessCore.Config.BusinessObjects[pTable.ObjectType.ToUpper()] != null)
                                patchItemObjectConfig = (BusinessObjectConfig)BusinessCore.Config.BusinessObjects[pTable.ObjectType.ToUpper()];
                            else
                                patchItemObjectConfig = null;

                            // Debug.Assert only runs in debug builds.
                            System.Diagnostics.Debug.Assert(patchItemObjectConfig != null,
                                                            String.Format("invalid object type '{0}' specified in SqlQuery_Cfg for query '{1}'",
                                                            pTable.ObjectType,
                                                            patchCollection.DynamicSql.SqlProcedure.QueryConfig.Name));

                            // By default, columns are located in this row through the item's own
                            // config with no prefix. A PatchProperty other than "this" switches to
                            // the prefix of that property's mapped table and, if PatchPropertyType
                            // is given, to that type's config.
                            BusinessObjectConfig tp = thisItemObjectConfig;
                            string TPPatchingProperty = pTable.PatchProperty;
                            string TPPatchingPropertyType = pTable.PatchPropertyType;

                            string TPPatchingPrefix = String.Empty;
                            string TPPrefix = pTable.Prefix;

                            if (!string.IsNullOrEmpty(TPPatchingProperty) && TPPatchingProperty != "this")
                            {
                                TPPatchingPrefix = getSqlPropertyPrefix(TPPatchingProperty);
                                if (!string.IsNullOrEmpty(TPPatchingPropertyType))
                                    tp = (BusinessObjectConfig)_BusinessCore.Config.BusinessObjects[TPPatchingPropertyType.ToUpper()];
                            }

                            foreach (MappedColumn col in patchItemObjectConfig.MappedColumns)
                            {
                                string cp = col.LProperty;

                                // Get indexes into appropriate data
                                //
                                int thisIndex = BaseBusinessObject.GetAttributeColumnIndex(tp, thisItemData.Data, TPPatchingPrefix, cp);
                                patchData.Data.ColumnMapping = patchCollection.ColumnMapping;
                                // An index of -1 on either side means the column is absent from
                                // that row, and the column is then not copied.
                                int patchIndex = BaseBusinessObject.GetAttributeColumnIndex(patchItemObjectConfig, patchData.Data, TPPrefix, cp);

                                // perform patch, if patchable
                                //
                                if (thisIndex != -1 && patchIndex != -1 && thisIndex != thisPK &&
                                    ((ArrayList)thisItemData.Data)[thisIndex] != ((ArrayList)patchData.Data)[patchIndex])
                                {
                                    ((ArrayList)thisItemData.Data)[thisIndex] = ((ArrayList)patchData.Data)[patchIndex];
                                    // A value is copied only when both indexes exist, the target
                                    // is not the primary key column, and the entries differ. The
                                    // != on object operands compares references, not boxed values.
                                    patched = true;
                                }
                            }
                        }

                        // A row counts once, however many of its columns were copied. Only patched
                        // rows can be marked for removal, and only when NeedRemoveRow agrees.
                        if (patched)
                        {
                            result++;

                            // Oznaceni pro odstraneni
                            if (patchCollection.RemovingEnabled)
                            {
                                if (patchCollection.NeedRemoveRow(patchData))
                                {
                                    aIndexes.Add(i);
                                }
                            }
                        }
                    } // ... if PK was in patch

                } // ... if object within data list
            } // ... for data list

            // provedeni odstraneni
            if (aIndexes != null)
            {
                // Marked indexes are ascending, so walking them backwards keeps each remaining
                // index valid.
                for (int i = aIndexes.Count - 1; i >= 0; i--)
                {
                    int index = aIndexes[i];

                    _ObjectDataList.RemoveAt(index);
                    // List can hold fewer entries than the data list, so its entry is removed only
                    // if it exists. IsCountChangedByPatch records that the item count changed.
                    if (List != null && List.Count > index)
                    {
                        List.RemoveAt(index);
                        IsCountChangedByPatch = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the prefix of the mapped table whose LProperty equals the lower-cased property,
        /// taken from the collection's config for the query DynamicSql currently uses. Returns an
        /// empty string when nothing matches. The comparison is exact, so an LProperty containing
        /// capitals never matches.
        /// </summary>
        private string getSqlPropertyPrefix(string property)
        {
            string lowerProp = property.ToLower();

            BusinessCollectionConfig cfg = GetConfig();
            CollectionSqlQuery sqlQuery = cfg.GetSqlQuery(DynamicSql.SqlProcedure.QueryConfig.Name);
            foreach (MappedTable mt in sqlQuery.MappedTables)
                if (mt.LProperty == lowerProp)
                    return mt.Prefix;

            return string.Empty;
        }

        internal bool IsSaving()
        {
            return _isSaving;
        }

        /// <summary>
        /// The list is created on first use, so _patchCollections stays null until the first patch
        /// is added.
        /// </summary>
        public void AddPatchCollection(PatchCollection patchCollection)
        {
            if (_patchCollections == null)
                _patchCollections = new List<PatchCollection>();

            _patchCollections.Add(patchCollection);
        }


        /// <summary>
        /// Ziska a prevede vsechny prvky kolekce do prehledne kolekce zedenne od BaseBusinessObjectList
        /// </summary>
        /// <returns>vsechny prvky kolekce</returns>
        public BaseBusinessObjectList GetItems()
        {
            // Because of the as cast, items that are not BaseBusinessObject end up as null entries
            // in the list.
            BaseBusinessObjectList list = new BaseBusinessObjectList();
            for (int i = 0; i < Count; i++)
            {
                list.Add(this[i] as BaseBusinessObject);
            }
            return list;
        }

        /// <summary>
        /// Asynchronous form of GetItems. It reads the count once and fetches each item with
        /// GetObjectAsync. The direct cast throws if an item is not a BaseBusinessObject.
        /// </summary>
        public async Task<BaseBusinessObjectList> GetItemsAsync()
        {
            BaseBusinessObjectList result = new BaseBusinessObjectList();
            int thisCount = await GetCountAsync();
            for (int i= 0; i < thisCount; i++)
            {
                result.Add((BaseBusinessObject)await GetObjectAsync(i));
            }
            return result;
        }

        /// <summary>
        /// Odebere objekty ze seznamu prvku kolekce
        /// </summary>
        public void Remove(BaseBusinessObjectList list)
        {
            // Objects are removed one at a time through the single-object Remove overload.
            foreach (BaseBusinessObject obj in list)
                Remove(obj);
        }

        /// <summary>
        /// Runs the named query and returns the column values of its first row as an ArrayList. The
        /// result is cached under the query name and the query's hash, with a time sixty minutes
        /// ahead passed to the cache. When parentObject is given, its primary key becomes the
        /// query's owner id. A query with no rows gives an empty list, and that empty list is
        /// cached too.
        /// </summary>
        public static ArrayList GetOneRowValuesByQuery(BusinessCore core, string queryName,
            FilterRoot filterRoot, FilterRoot paramsFilterRoot, BaseBusinessObject parentObject)
        {
            // pokud je takovy dotaz definovan tak si provedeme jeho nacteni
            SqlReadQueryConfig sqlQueryConfig = core.Config.GetSqlQuery(queryName);

            // Provedeni dotazu
            FilterRoot fRoot = null;
            FilterRoot paramsFRoot = null;

            // Musime udelat kopie filtru, aby se pri jejich aplikaci v query nezmenila kolecka v nich
            if (filterRoot != null)
                fRoot = filterRoot.Copy();
            else
                fRoot = new FilterRoot();

            if (paramsFilterRoot != null)
                paramsFRoot = paramsFilterRoot.Copy();
            else
                paramsFRoot = new FilterRoot();

            // The procedure gets the copied filters, an empty ordering set, a new mapped table
            // list and the session's account id.
            SqlProcedure query = new SqlProcedure(fRoot, paramsFRoot, null, new OrderingSet(), sqlQueryConfig, new MappedTableList(), core.UserSession.IDAccount);
            query.SelectedFields = new SelectedFields();
            if (parentObject != null)
                query.OwnerID = parentObject.PrimaryKey;

            // Vysledkem query je kolekce, jejiz jsou jednotlive prvky DataList
            DataList rBaseData = new DataList();

            ArrayList result = null;

            // The cache is looked up by the query name and query.ToHash(). A cached value that is
            // not an ArrayList is ignored, and the query runs again.
            object o = core.Cache.Get(queryName, query.ToHash(), 0, 0, 0, 0, 0);
            if (o != null && o is ArrayList)
            {
                result = o as ArrayList;
            }
            else
            {

                // Provedeni dotazu
                result = new ArrayList();
                // Only the first returned row is used, and any further rows are ignored.
                core.MicroCore.Bases.BaseModule.ExecuteQuery(query, ref rBaseData);
                if (rBaseData.Count > 0)
                {
                    // Kolekce prvku z objektu
                    for (int i = 0; i < rBaseData[0].Data.Count; i++)
                    {
                        result.Add(((ArrayList)rBaseData[0].Data)[i]);
                    }
                }

                core.Cache.Add(queryName, query.ToHash(), result, 0, 0, 0, 0, 0, 3, DateTime.Now.AddMinutes(60));
            }
            // Sestaveni objektu
            return result;

        }

        /// <summary>
        /// Compares two collections by runtime type, item count and primary keys, ignoring order.
        /// For example, keys {1,2} and {2,1} are equal, while {1,2} and {1,3} are not. A null
        /// argument gives false, even when both are null. A primary key repeated within coll1 makes
        /// Dictionary.Add throw.
        /// </summary>
        public static bool Equals(BasicCollection coll1, BasicCollection coll2)
        {
            if (coll1 == null || coll2 == null)
                return false;

            // testujime to v podstate jenom na prazdne kolekce ale takova situace muze nastat v 
            //aplikacich a je treba to opetreni
            if (coll1.GetType() == coll2.GetType())
            {
                if (coll1.Count != coll2.Count)
                    return false;

                int[] pkCol1 = coll1.GetPrimaryKeys(1);
                Dictionary<int, bool> tableForTest = new Dictionary<int, bool>();
                foreach (int pk in pkCol1)
                    tableForTest.Add(pk, true);

                int[] pkCol2 = coll2.GetPrimaryKeys(1);
                foreach (int pk in pkCol2)
                {
                    if (!tableForTest.ContainsKey(pk))
                        return false;
                }

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Removes every item after index, working backwards from the end. For example, with Count
        /// 5 and index 2, items 4 and 3 are removed. An index of -1 empties the collection, and any
        /// index at or above Count - 1 removes nothing.
        /// </summary>
        public void RemoveItemsAbove(int index)
        {
            for (int i = Count - 1; i > index; i--)
                RemoveAt(i);
        }

        /// <summary>
        /// Reports whether List already holds an object at index. Any index outside 0 to Count - 1
        /// throws, with the sizes of both lists in the message.
        /// </summary>
        public bool IsObjectInstantiated(int index)
        {
            if (index > Count - 1 || index < 0)
            {
                throw new EInvalidItemInCollection("Invalid item in collection " + GetType().Name + " requested.\nindex = " + index.ToString() + ", Count = " + Count +
                    ", List.Count = " + List.Count + ", _ObjectDataList.Count = " + _ObjectDataList.Count);
            }

            return List[index] != null;
        }

        /// <summary>
        /// Set by ApplyPatch when it removes an entry from List.
        /// </summary>
        public bool IsCountChangedByPatch { get; set; } = false;

        /// <summary>
        /// True once at least one patch collection has been added through AddPatchCollection.
        /// </summary>
        public bool HasPatch
        {
            get
            {
                if (_patchCollections != null && _patchCollections.Count > 0)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Returns the latest of all patches' first and last invalidation times, or
        /// DateTime.MinValue when the list is empty. For example, patches with times (3, 8) and (5,
        /// 6) give 8. The list must exist, because foreach over a null _patchCollections throws, so
        /// HasPatch is the check to make first.
        /// </summary>
        public DateTime MaxPatchInvalidationTime
        {
            get
            {
                DateTime result = DateTime.MinValue;
                foreach (PatchCollection pc in _patchCollections)
                {
                    if (pc.FirstInvalidationTime > result)
                        result = pc.FirstInvalidationTime;

                    if (pc.LastInvalidationTime > result)
                        result = pc.LastInvalidationTime;
                }

                return result;
            }
        }

        /// <summary>
        /// True only when the filter holds an exact "=" condition with value 1 on the named
        /// constraint.
        /// </summary>
        protected bool getBoolFilterCondition(string constraintName)
        {
            var wc = new WhereConstraint();
            wc.Constraint = constraintName;
            wc.Operator = "=";
            WhereFilterValue wfv = DynamicSql.FilterRoot.FindExactWhereValue(wc, 1);
            return wfv != null;
        }

        /// <summary>
        /// A true value is forwarded as true, and false is forwarded as null.
        /// </summary>
        public void setBoolFilterCondition(string constraintName, bool value)
        {
            if (value) setBoolFilterConditionNullable(constraintName, value);
            else setBoolFilterConditionNullable(constraintName, null);
        }
    }
}
