/*
 * Imports the items of this collection from the child nodes of an XML element and reconciles them
 * with the items it already holds. One path matches children by their UniqueID attribute through a
 * table that maps external IDs to primary keys; it updates matched items, signs unmatched ones as
 * deleted and creates objects for the rest. The other path builds a BindMask from the sub-item
 * config's key columns and turns each non-comment child into a BindIdentity. It then walks the
 * existing items to update or remove them, and builds new items from the identities left over,
 * resolving associated objects by external ID. When a referenced key is missing,
 * RaiseErrorOrContinueWhenMissingKey decides whether to skip the record, create the object, report
 * it or throw. Identity positions line up with data child positions because both
 * GetBindIdentitiesEx and GetDataChildNode skip comment nodes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Reflection;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Modules;
using System.Data.SqlClient;
using System.Threading.Tasks; 


namespace Quaretix.InShop.BusinessLayer
{
    public partial class BasicCollection : InShopCollection
    {

        /// <summary>
        /// Reconciles this collection with the children of element in three passes: update or sign
        /// deleted, add items whose ID is known, add items whose ID is new. Example: the collection
        /// holds keys 5 and 7, and the XML has UniqueIDs A (mapped to 5), B (mapped to 9) and C
        /// (not in the table). Item 5 is reloaded if its node has children, 7 is signed as deleted,
        /// an item with key 9 is created, and an item for C is created only if its node has child
        /// nodes.
        /// </summary>
        private void LoadISObjectEx(XmlElement element, Type subType, string OwnerPropertyInItem, string ParentIdentity, string OwnerPropertyInParent, DataExchangeConfig.ExchConfigItem exchConfigItem)
        {
            ISObjectBase newValue;
            string subitemConfigName = this.GetSubItemConfig().Name;
            // The values of this table are cast to int in GetISObjectIdents, so it maps external
            // UniqueID strings to integer primary keys for this sub-item type.
            Hashtable table = _BusinessCore.GetIDsForExternalID(subitemConfigName);

            Hashtable newObjects;
            Hashtable identities = GetISObjectIdents(element, table, out newObjects);

            // Only items present before the import are visited here; new objects are added by the
            // two loops below.
            int count = Count;
            for (int i = 0; i < count; i++)
            {
                if (identities.Contains((this[i] as BaseBusinessObject).PrimaryKey))
                {
                    XmlElement node = (XmlElement)identities[(this[i] as BaseBusinessObject).PrimaryKey];
                    // A matched node with no children leaves the object as it is; its presence
                    // only keeps the item from being signed as deleted.
                    if (node.ChildNodes.Count > 0)
                    {
                        //load reduce properties
                        (this[i] as ISObjectBase).LoadFromXml(node, exchConfigItem);
                    }
                    identities[(this[i] as BaseBusinessObject).PrimaryKey] = null;//aby pak zustaly jen pro INSERT
                }
                else
                {
                    (this[i] as ISObjectBase).SignedAsDeleted(false);
                }
            }

            // A non-null node at this point belongs to an ID that the external ID table knows but
            // that this collection does not hold yet.
            foreach (object key in identities.Keys)
            {
                object identityNode = identities[key];
                if (identityNode != null)
                {
                    bool forupdate = (identities[key] as XmlNode).ChildNodes.Count > 0;
                    // Constructed by reflection, so subType must have a public constructor taking
                    // the core and the integer primary key; otherwise Activator throws.
                    newValue = (ISObjectBase)Activator.CreateInstance(subType, _BusinessCore, key);
                    Add(newValue);
                    // The parent link is set only when the virtual hook agrees, so subclasses can
                    // stop the XML from assigning the owner property.
                    if (getCanSetParentPropertyOfISObjectBase(newValue, OwnerPropertyInItem))
                        SetParentObject(OwnerPropertyInItem, newValue, OwnerPropertyInParent);

                    if ((identities[key] as XmlNode).ChildNodes.Count > 0)
                        newValue.LoadFromXml(identities[key] as XmlElement, false, false, exchConfigItem);
                }
            }

            // These children carry UniqueIDs that are absent from the table; a node with no child
            // nodes is skipped, so no empty object is created.
            foreach (object key in newObjects.Keys)
            {
                if ((newObjects[key] as XmlNode).ChildNodes.Count > 0)
                {
                    // This constructor takes the external UniqueID string, the session's nest ID
                    // and false, instead of a primary key.
                    newValue = (ISObjectBase)Activator.CreateInstance(subType, _BusinessCore, key, _BusinessCore.UserSession.UserNest.IDNest, false); ;
                    Add(newValue);
                    
                    // Unlike the known-ID loop above, the parent is assigned based on the new
                    // object's save state rather than the hook.
                    if (newValue.SaveState == EnumSaveState.INSERTED)
                        SetParentObject(OwnerPropertyInItem, newValue, OwnerPropertyInParent);
                    //aby uz nemusela mit foreign key id rodice a jeste na save komunikovat s rodicem

                    newValue.LoadFromXml(newObjects[key] as XmlElement, false, false, exchConfigItem);
                }
            }
        }


        /// <summary>
        /// Awaitable counterpart of LoadISObjectEx with the same three passes; the ID table, the
        /// item count and each item are fetched asynchronously.
        /// </summary>
        private async Task LoadISObjectExAsync(XmlElement element, Type subType, string OwnerPropertyInItem, string ParentIdentity, string OwnerPropertyInParent, DataExchangeConfig.ExchConfigItem exchConfigItem)
        {
            ISObjectBase newValue;
            string subitemConfigName = this.GetSubItemConfig().Name;

            Hashtable table = await _BusinessCore.GetIDsForExternalIDAsync(subitemConfigName);


            Hashtable newObjects;
            Hashtable identities = GetISObjectIdents(element, table, out newObjects);

            // The count is taken once, so only the items present before the import are visited by
            // the update pass.
            int count = await GetCountAsync();
            for (int i = 0; i < count; i++)
            {
                //UPDATE
                BaseBusinessObject thisObj = (await GetObjectAsync(i)) as BaseBusinessObject;
                if (identities.Contains(thisObj.PrimaryKey))
                {
                    XmlElement node = (XmlElement)identities[thisObj.PrimaryKey];
                    if (node.ChildNodes.Count > 0)
                    {
                        //load reduce properties
                        (this[i] as ISObjectBase).LoadFromXml(node, exchConfigItem);
                    }
                    identities[(this[i] as BaseBusinessObject).PrimaryKey] = null;//aby pak zustaly jen pro INSERT
                }
                else
                {
                    (this[i] as ISObjectBase).SignedAsDeleted(false);
                }
            }

            //INSERT
            foreach (object key in identities.Keys)
            {
                object identityNode = identities[key];
                if (identityNode != null)
                {
                    bool forupdate = (identities[key] as XmlNode).ChildNodes.Count > 0;
                    newValue = (ISObjectBase)Activator.CreateInstance(subType, _BusinessCore, key);
                    Add(newValue);
                    if (getCanSetParentPropertyOfISObjectBase(newValue, OwnerPropertyInItem))
                        SetParentObject(OwnerPropertyInItem, newValue, OwnerPropertyInParent);

                    if ((identities[key] as XmlNode).ChildNodes.Count > 0)
                        newValue.LoadFromXml(identities[key] as XmlElement, false, false, exchConfigItem);
                }
            }

            foreach (object key in newObjects.Keys)
            {
                if ((newObjects[key] as XmlNode).ChildNodes.Count > 0)
                {
                    newValue = (ISObjectBase)Activator.CreateInstance(
                        subType, _BusinessCore, key, _BusinessCore.UserSession.UserNest.IDNest, false); ;
                    Add(newValue);
                    
                    if (newValue.SaveState == EnumSaveState.INSERTED)
                        SetParentObject(OwnerPropertyInItem, newValue, OwnerPropertyInParent);
                    //aby uz nemusela mit foreign key id rodice a jeste na save komunikovat s rodicem

                    newValue.LoadFromXml(newObjects[key] as XmlElement, false, false, exchConfigItem);
                }
            }
        }

        /// <summary>
        /// Virtual hook; by default the item decides whether its parent property may be set from
        /// XML, and a subclass can override this per collection.
        /// </summary>
        protected virtual bool getCanSetParentPropertyOfISObjectBase(
            ISObjectBase isObjectBase, string parentProperty)
        { return isObjectBase.CanSetParentPropertyByXML(parentProperty); }

        /// <summary>
        /// Splits the children by UniqueID: a known ID goes into the returned table under its
        /// primary key, an unknown one into newObjects under the UniqueID itself. Hashtable.Add
        /// throws ArgumentException on a duplicate key, so two children with the same UniqueID, or
        /// two IDs mapped to one key, stop the import.
        /// </summary>
        private Hashtable GetISObjectIdents(XmlElement element, Hashtable table, out Hashtable newObjects)
        {
            newObjects = new Hashtable();
            string nodeIdent;
            Hashtable toReturn = new Hashtable();
            for (int i = 0; i < element.ChildNodes.Count; i++)
            {
                nodeIdent = StaticFunctions.GetAttributeValue(element.ChildNodes[i], "UniqueID");
                if (table.ContainsKey(nodeIdent))
                {
                    // Unboxing to int requires every value in the table to be a boxed int.
                    int primaryKey = (int)table[nodeIdent];
                    toReturn.Add(primaryKey, element.ChildNodes[i]);
                }
                else
                {
                    newObjects.Add(nodeIdent, element.ChildNodes[i]);
                }
            }
            return toReturn;
        }

        /// <summary>
        /// Virtual default for missing-key handling; this base version ignores keyType and returns
        /// the core-wide setting, and overrides can vary it by key type.
        /// </summary>
        protected virtual MissingKeyImportMode GetDefaultMissingKeyImportMode(Type keyType)
        {
            return _BusinessCore.DefaultMissingKeyImportMode;
        }

        /// <summary>
        /// Creates one BindIdentity per non-comment child, in document order, so identity k pairs
        /// with GetDataChildNode(element, k). An identity is flagged IsDeleted when LoadValues
        /// reports false.
        /// </summary>
        private List<BindIdentity> GetBindIdentitiesEx(XmlElement element, BindMask bindMask, Type collItemType, string OwnerPropertyInItem, string ParentIdentity, string OwnerPropertyInParent, bool createISObjectsEnabled, List<KeyValuePair<string, object>> defPropertyValues)
        {
            List<BindIdentity> identities = new List<BindIdentity>();

            BindIdentity ident;
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Comment) continue;

                ident = new BindIdentity(_BusinessCore, this);
                ident.bindMask = bindMask;
                ident.IsDeleted = !ident.LoadValues(node, _BusinessCore, collItemType, createISObjectsEnabled, defPropertyValues);
               
                identities.Add(ident);
            }
            return identities;
        }

        /// <summary>
        /// Awaitable form of GetBindIdentitiesEx that gives the same ordering and IsDeleted rule,
        /// using LoadValuesAsync.
        /// </summary>
        private async Task<List<BindIdentity>> GetBindIdentitiesExAsync(XmlElement element, BindMask bindMask, Type collItemType, string OwnerPropertyInItem, string ParentIdentity, string OwnerPropertyInParent, bool createISObjectsEnabled, List<KeyValuePair<string, object>> defPropertyValues)
        {
            List<BindIdentity> identities = new List<BindIdentity>();

            foreach (XmlNode node in element.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Comment) continue;

                BindIdentity bIdent = new BindIdentity(_BusinessCore, this);
                bIdent.bindMask = bindMask;
                bool b = await bIdent.LoadValuesAsync(node, _BusinessCore, collItemType, createISObjectsEnabled, defPropertyValues);
                bIdent.IsDeleted = !b;

                identities.Add(bIdent);

            }
            return identities;
        }

        /// <summary>
        /// Returns an array parallel to mpC. An entry is null when SubType has no public instance
        /// property with that name, matched case-insensitively.
        /// </summary>
        private PropertyInfo[] GetProperties(List<BusinessConfig.MappedColumn> mpC, Type SubType)
        {
            PropertyInfo[] propInfos = new PropertyInfo[mpC.Count];
            for (int i = 0; i < mpC.Count; i++) propInfos[i] = SubType.GetProperty(mpC[i].Property, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
            return propInfos;
        }

        /// <summary>
        /// Parallel to mpC, but only columns with a non-empty AssocPropertyByForeignKey get a
        /// PropertyInfo; the other entries stay null.
        /// </summary>
        private PropertyInfo[] GetAssocProperties(List<BusinessConfig.MappedColumn> mpC, Type SubType)
        {
            PropertyInfo[] propInfos = new PropertyInfo[mpC.Count];
            for (int i = 0; i < mpC.Count; i++)
            {
                if (mpC[i].AssocPropertyByForeignKey != string.Empty)
                {
                    propInfos[i] = SubType.GetProperty(mpC[i].AssocPropertyByForeignKey, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
                }
            }
            return propInfos;
        }

        /// <summary>
        /// For each associated column, takes the type from the configured string if one is set,
        /// otherwise infers it from the property's declared type. Columns without an association
        /// keep the array's default enum value.
        /// </summary>
        private ISObjectTypeEnum[] GetAssocPropertiesISObjectTypes(List<BusinessConfig.MappedColumn> mpC, Type SubType)
        {
            ISObjectTypeEnum[] isobtypes = new ISObjectTypeEnum[mpC.Count];
            for (int i = 0; i < mpC.Count; i++)
            {
                ISObjectTypeEnum type = ISObjectTypeEnum.UNKNOWN;
                BusinessConfig.MappedColumn mColumn = mpC[i];
                if (mColumn.AssocPropertyByForeignKey != string.Empty)
                {
                    if (!string.IsNullOrEmpty(mColumn.AssocPropertyISObjectType))
                        type = (ISObjectTypeEnum)StaticFunctions.ConvertToSystemType(mColumn.AssocPropertyISObjectType, typeof(ISObjectTypeEnum));
                    else
                    {
                        // GetProperty returns null when no matching property exists.
                        PropertyInfo propInfos = SubType.GetProperty(mColumn.AssocPropertyByForeignKey, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
                        type = getISObjectType(propInfos.PropertyType);
                    }
                    isobtypes[i] = type;
                }
            }
            return isobtypes;
        }

        /// <summary>
        /// Compares exact types, so a subclass of any listed type maps to UNKNOWN.
        /// </summary>
        private ISObjectTypeEnum getISObjectType(Type type)
        {
            if (type == typeof(Product)) return ISObjectTypeEnum.PRODUCT;
            else if (type == typeof(Account)) return ISObjectTypeEnum.ACCOUNT;
            else if (type == typeof(Order)) return ISObjectTypeEnum.ORDER;
            else if (type == typeof(GDPR.LegalTitle)) return ISObjectTypeEnum.GDPR_LEGALTITLE;
            else if (type == typeof(GDPR.ProcessingReason)) return ISObjectTypeEnum.GDPR_PROCESSINGREASON;
            else if (type == typeof(GDPR.ProcessingReasonKind)) return ISObjectTypeEnum.GDPR_PROCESSINGREASONKIND;
            else if (type == typeof(Level)) return ISObjectTypeEnum.LEVEL;
            else if (type == typeof(Currency)) return ISObjectTypeEnum.CURRENCY;
            else if (type == typeof(PriceList)) return ISObjectTypeEnum.PRICELIST;
            else if (type == typeof(VATRate)) return ISObjectTypeEnum.VATRATE;
            else if (type == typeof(Language)) return ISObjectTypeEnum.LANGUAGE;
            else if (type == typeof(AccountGroup)) return ISObjectTypeEnum.ACCOUNTGROUP;
            else return ISObjectTypeEnum.UNKNOWN;
        }

        /// <summary>
        /// Vytvori mapovani ISObjektu
        /// </summary>
        /// <returns></returns>
        private List<BusinessConfig.MappedColumn> CreateBindIdentity(string Property)
        {
            //Vynecham sloupec externiho id a propojeni
            BusinessConfig.BusinessObjectConfig config = this.GetSubItemConfig();
            // Keeps the primary-key columns of the sub-item config except the one associated with
            // Property, compared case-insensitively. Example: keys linked to "ISObject" and
            // "Product" with Property "isobject" leave only the Product column. Property must not
            // be null, because ToLower is called on it.
            List<BusinessConfig.MappedColumn> mpc = new List<BusinessConfig.MappedColumn>();

            BusinessConfig.MappedColumn[] mc = config.GetPrimaryKeys();
            for (int i = 0; i < mc.Length; i++)
            {
                if (mc[i].AssocPropertyByForeignKey.ToLower() != Property.ToLower()) mpc.Add(mc[i]);
            }
            return mpc;
        }

        //Vytvori primary key pro update a insert
        private BindIdentity GetObjectBindIdentity(BindMask bindMask, BaseBusinessObject bindObject)
        {
            // Built with the same mask as the XML identities, so Compare works on values in the
            // same column order.
            BindIdentity bi = new BindIdentity(_BusinessCore, this);
            bi.bindMask = bindMask;
            bi.LoadObjectValues(bindObject);
            return bi;
        }

        /// <summary>
        /// Returns the index-th child that is not a comment, or null if there are fewer. Example:
        /// for children [comment, A, comment, B], index 1 gives B.
        /// </summary>
        private XmlNode GetDataChildNode(XmlElement element, int index)
        {
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Comment) continue;
                if (index-- == 0) return node;
            }
            return null;
        }

        /// <summary>
        /// Returns the first position whose identity matches by Compare, or -1 if none does. Null
        /// entries, which are identities already consumed, are skipped.
        /// </summary>
        private int FindIdentityEx(List<BindIdentity> identities, BindIdentity identity, bool emptyIDAllowed)
        {
            // The emptyIDAllowed specifies whether is necessary to check in any existing object complex key columns -
            // if ALL CK columns are defined then (emptyIDAllowed == false) then the object MUST have all value defined to estabilish a key CK
            // if none CK columns are defined then the object is fully defined, and no additional check for key CK is needed...
            // if some CK columns were defined and !emptyIDAllowed, then the object holds data from table, so it is updating, thus it must be fully defined.


            //selects internaly by existence CK columsn 
            for (int i = 0; i < identities.Count; i++)
            {
                if (identities[i] != null)
                {
                    // A deleted identity can still match only when emptyIDAllowed is set and its
                    // first value is flagged as inserted.
                    if (!identities[i].IsDeleted || (emptyIDAllowed && identities[i].IsInsertedValues[0]))
                        if (identities[i].Compare(identity.Values, emptyIDAllowed))
                            return i;
                }
            }
            return -1;//new object
        }

        private void LoadBindobjectsEx(XmlElement element, Type subType, string OwnerPropertyInItem, string ParentIdentity, string OwnerPropertyInParent, DataExchangeConfig.ExchConfigItem exchConfigItem, bool createISObjectsEnabled, List<KeyValuePair<string, object>> defPropertyValues)
        {
            // Setup the bind mask for import of this object type
            BindMask bindMask = new BindMask();
            // Only string.Empty falls back to the parent's property; a null OwnerPropertyInItem is
            // kept as null and is handled by the check below.
            string bindProperty = (OwnerPropertyInItem == string.Empty ? OwnerPropertyInParent : OwnerPropertyInItem);

            if (string.IsNullOrEmpty(bindProperty) && (exchConfigItem != null && exchConfigItem.BindISObject))
                bindProperty = nameof(ISObject);

            // These four arrays are indexed alike by column position j throughout the insert pass.
            bindMask.mpC = CreateBindIdentity(bindProperty);//excludes primary key of table
            bindMask.pInfos = GetProperties(bindMask.mpC, subType);//primary key excluded
            bindMask.pAssocInfos = GetAssocProperties(bindMask.mpC, subType);
            bindMask.ISObjectTypes = GetAssocPropertiesISObjectTypes(bindMask.mpC, subType);

            BindIdentity identity;
            List<BindIdentity> identities = GetBindIdentitiesEx(element, bindMask, subType, OwnerPropertyInItem, ParentIdentity, OwnerPropertyInParent, createISObjectsEnabled, defPropertyValues);
            // Snapshot of the count before the import, so objects inserted later are never treated
            // as candidates for deletion.
            int numIdentified = Count;
            int Identities = 0;
            DataExchangeConfig.ExchConfigItem.EnumCollImportMode collImpMode = getCollectionImportMode(element, exchConfigItem);
            // INSERTONLY turns off updates, only COMPLETE allows removal, and UPDATEONLY (checked
            // further down) turns off inserts.
            bool updateEnabled = collImpMode != DataExchangeConfig.ExchConfigItem.EnumCollImportMode.INSERTONLY;
            bool deletingEnabled = (collImpMode == DataExchangeConfig.ExchConfigItem.EnumCollImportMode.COMPLETE);


            #region UPDATE

            // Walks backwards so that Remove(i) does not shift the positions of items not yet
            // visited.
            for (int i = numIdentified - 1; i >= 0; --i)
            {
                identity = GetObjectBindIdentity(bindMask, this[i] as BaseBusinessObject);
                int identIndex = FindIdentityEx(identities, identity, createISObjectsEnabled);

                // Identities counts the XML identities already consumed; once each one is used,
                // the remaining existing items fall to the delete branch.
                if (identIndex > -1 && Identities < identities.Count)
                {
                    // OBJECT UPDATE ---------------------------------------------
                    if (updateEnabled)
                    {
                        BaseBusinessObject bo = this[i] as BaseBusinessObject;
                        // Takes the data child node at the identity position, skipping comment
                        // nodes the same way GetBindIdentitiesEx does.
                        bo.LoadFromXml((XmlElement)GetDataChildNode(element, identIndex), exchConfigItem);
                    }
                    // Clearing the consumed identity stops it from matching a second object and
                    // from being inserted.
                    identities[identIndex] = null;
                    ++Identities;
                }
                else
                {
                    // OBJECT DELETING -------------------------------------------
                    BaseBusinessObject bo = this[i] as BaseBusinessObject;
                    // A match found after the counter is exhausted is cleared too, so that child
                    // is not inserted as a new object.
                    if (identIndex != -1) identities[identIndex] = null;

                    // Removal needs both COMPLETE mode and the object's own consent; otherwise the
                    // item stays in the collection as it is.
                    if (deletingEnabled && bo.CanBeDeleted(true)) 
                        Remove(i);
                }
            }
            #endregion

            #region INSERT

            bool insertEnabled = collImpMode != DataExchangeConfig.ExchConfigItem.EnumCollImportMode.UPDATEONLY;
            for (int i = 0; i < identities.Count; i++)
            {
                // The | is a non-short-circuit bool OR. A remaining identity is inserted when it
                // is not deleted, or creation is enabled by the argument or the config, and
                // inserts are allowed. Example: with IsDeleted true, createISObjectsEnabled false
                // and CreateNewEnabled true, the identity is inserted unless the mode is
                // UPDATEONLY.
                if ((identities[i] != null && (!identities[i].IsDeleted | createISObjectsEnabled || (exchConfigItem != null && exchConfigItem.CreateNewEnabled))) && insertEnabled)
                {
                    // OBJECT INSERTING --------------------------------------------
                    //identity contains only insert columns of object
                    bool shouldSkipRecord = false;
                    // One extra slot beyond the mask columns is reserved for the link to the
                    // parent, filled after the column loop.
                    PropertyInfo[] subtypeProperties = new PropertyInfo[bindMask.pInfos.Length + 1];
                    object[] conParams = new object[bindMask.pInfos.Length + 1];

                    for (int j = 0; j < bindMask.pInfos.Length; j++)
                    {
                        bool createISO = (createISObjectsEnabled || (exchConfigItem != null && exchConfigItem.CreateNewEnabled));

                        object value = identities[i].Values[j];

                        // Flagged columns refer to associated objects and are resolved by external
                        // ID; other columns pass their loaded value straight to the constructor.
                        if (identities[i].IsInsertedValues[j])
                        {// if the identity's property is not from primary key, make shallow insert
                            PropertyInfo assocPropInfo = bindMask.pAssocInfos[j];
                            MissingKeyImportMode keyMode = MissingKeyImportMode.IGNORE;
                            subtypeProperties[j] = bindMask.pAssocInfos[j];

                            // Only a non-empty string counts as an external ID; a null or empty
                            // value goes to the creation branch below.
                            if (value != null && !string.IsNullOrEmpty(value as string))
                            {
                                //get by External id the ISO object
                                object[] conParamsISO = new object[] { _BusinessCore, (string)value, _BusinessCore.UserSession.UserNest.IDNest, false };
                                
                                // Properties typed as ISObject with a known object type are looked
                                // up through the core's registry instead of being constructed.
                                if (assocPropInfo.PropertyType == typeof(ISObject)
                                    && bindMask.ISObjectTypes[j] != ISObjectTypeEnum.UNKNOWN)
                                {
                                    ISObjectType isot = _BusinessCore.GetISObjectType((int)bindMask.ISObjectTypes[j]);
                                    ISObjectBase isoValue = _BusinessCore.GetISObjectByExternalID(isot, (string)value, false);

                                    // An object that is still in inserted state, meaning not yet
                                    // stored, counts as a missing key, the same as a lookup that
                                    // finds nothing.
                                    if (isoValue == null || isoValue.IsInserted)
                                    {
                                        keyMode = RaiseErrorOrContinueWhenMissingKey(_BusinessCore, this, subType, assocPropInfo.PropertyType, (string)value);
                                        // Only CREATENEW keeps the record; IGNORE and REPORT skip
                                        // it, and any other mode has already thrown inside the
                                        // called method.
                                        if (keyMode != MissingKeyImportMode.CREATENEW)
                                        {
                                            shouldSkipRecord = true;
                                            // The break leaves the column loop, and the skip flag
                                            // then drops the whole record.
                                            break;
                                        }
                                    }

                                    conParams[j] = isoValue.ISObject;
                                }
                                else
                                {
                                    // Other associated types are built from (core, external ID,
                                    // nest ID, false); a result in inserted state means the key
                                    // was not found.
                                    conParams[j] = Activator.CreateInstance(bindMask.pAssocInfos[j].PropertyType, conParamsISO);
                                    
                                    if (conParams[j] == null || conParams[j] is ISObjectBase && (conParams[j] as ISObjectBase).IsInserted)
                                    {
                                        keyMode = RaiseErrorOrContinueWhenMissingKey(_BusinessCore, this, subType, bindMask.pAssocInfos[j].PropertyType, (string) value);
                                        if (keyMode != MissingKeyImportMode.CREATENEW)
                                        {
                                            shouldSkipRecord = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            else if (createISO)
                            {
                                // With no external ID and creation allowed, a BindCollection can
                                // supply the object, and the core-only constructor is the
                                // fallback.
                                ISObjectBase ob = null;
                                if (this is BindCollection)
                                {
                                    ob = (this as BindCollection).CreateISObjectBaseObject(bindMask.pAssocInfos[j].PropertyType);
                                }
                                if (ob == null)
                                {
                                    // Vytvoreni pokud by nema zadny ISO element
                                    object[] cp = new object[] { _BusinessCore };
                                    ob = Activator.CreateInstance(bindMask.pAssocInfos[j].PropertyType, cp) as ISObjectBase;
                                }
                                conParams[j] = ob;
                            }
                            // Each associated object is prefilled and then loaded from the child
                            // element named after the property. This uses the data child node at
                            // index i, skipping comment nodes the same way the identities do.
                            if (conParams[j] != null && conParams[j] is ISObjectBase)
                            {
                                (conParams[j] as ISObjectBase).PrefillValues();
                                // The data child at index i is the same child the identity was
                                // read from, since both skip comments.
                                XmlNode nd = GetDataChildNode(element, i);
                                // The associated object's data is read from the child element
                                // named after the association property.
                                XmlElement elm = StaticFunctions.GetNodeEx(nd, bindMask.pAssocInfos[j].Name);
                                (conParams[j] as ISObjectBase).LoadFromXml(elm, true, true, exchConfigItem);
                            }
                        }
                        else
                        {// make normal insert
                            // Plain key columns use the property from the mask and the value
                            // loaded from XML.
                            subtypeProperties[j] = bindMask.pInfos[j];
                            conParams[j] = identities[i].Values[j];
                        }
                    }

                    // Only records whose every associated key resolved, or was allowed to be
                    // created, reach construction.
                    if (shouldSkipRecord) continue;

                    bool isISObject = false;
                    // When the parent is an ISObject but the bind property is not the ISObject
                    // link itself, the property's type decides how the parent is attached.
                    if (ParentObject is ISObject && OwnerPropertyInParent.ToLower() != nameof(ISObject).ToLower() &&
                        bindProperty.ToLower() != nameof(ISObject).ToLower() )
                    {
                        // mc2 gives the mapped column whose Property holds the foreign key for
                        // bindProperty.
                        BusinessConfig.MappedColumn mc2 = GetSubItemConfig().FindColumnByAssocProperty(bindProperty);
                        PropertyInfo propinfo = subType.GetProperty(bindProperty, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
                        if (propinfo.PropertyType == typeof(ISObject)) isISObject = true;
                        else
                        {
                            // najdu ukazkovy objekt od vlastni kolekce, jehoz je tato kolekce vlastnikem
                            // a tento objekt ma hodnotu Buyer nastavenou na tudiz hodnotu ISO obj. Buyer

                            PropertyInfo propinfoP = subType.GetProperty(mc2.Property, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
                            // The parent's external ID is converted to a primary key through the
                            // table of the property type. Example: a parent with ExternalID "X"
                            // mapped to 12 puts 12 into the foreign key property.
                            Hashtable table = _BusinessCore.GetIDsForExternalID(propinfo.PropertyType.Name);
                            subtypeProperties[subtypeProperties.Length - 1] = propinfoP;
                            conParams[subtypeProperties.Length - 1] = table[(ParentObject as ISObject).ExternalID];
                        }
                    }
                    else isISObject = true;

                    // In this case the parent object itself is passed in the reserved last slot.
                    if (isISObject)
                    {
                        PropertyInfo propinfo = subType.GetProperty(bindProperty, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
                        subtypeProperties[subtypeProperties.Length - 1] = propinfo;
                        conParams[subtypeProperties.Length - 1] = ParentObject;
                    }

                    // subType must expose a constructor taking the core, an array of PropertyInfo
                    // and a parallel array of values.
                    object[] constructorParams = new object[] { _BusinessCore, subtypeProperties, conParams };

                    BaseBusinessObject newValue = Activator.CreateInstance(subType, constructorParams) as BaseBusinessObject;
                    // Defaults are applied before the XML load, so values present in the XML
                    // replace them.
                    if (defPropertyValues != null && defPropertyValues.Count > 0)
                    {
                        newValue.SetDefaultValues(defPropertyValues);
                    }
                    
                    // The full data child is loaded after construction, on top of the key values
                    // set by the constructor.
                    newValue.LoadFromXml((XmlElement)GetDataChildNode(element, i), exchConfigItem);

                    // Conversion on load is requested only when the core is not uploading to the
                    // server.
                    bool convertOnLoad = !_BusinessCore.UploadToServer;
                    Add(newValue, convertOnLoad);
                }
            }
            #endregion
        }

        /// <summary>
        /// Takes the collection's default mode for the key type, lets core.ImportOptions override
        /// it when present, then returns IGNORE, CREATENEW or REPORT, and throws for any other
        /// mode.
        /// </summary>
        static private MissingKeyImportMode RaiseErrorOrContinueWhenMissingKey(BusinessCore core, BasicCollection coll, Type itemType, 
            Type keyPropertyType, string uniqueID)
        {
            MissingKeyImportMode mode = coll.GetDefaultMissingKeyImportMode(keyPropertyType);
            if (core.ImportOptions != null)
            {
                mode = core.ImportOptions.GetMissingKeyImportMode(itemType, keyPropertyType, mode);
            }

            if (mode == MissingKeyImportMode.IGNORE || mode == MissingKeyImportMode.CREATENEW) 
                return mode;
            else if (mode == MissingKeyImportMode.REPORT)
            {
                // With no main imported object, nothing is registered, but REPORT is still
                // returned and the record is skipped.
                core.MainImportedObject?.RegisterMissingKey(keyPropertyType, uniqueID);
                return mode;
            }
            else
            {
                // A missing Level gets the category exception; every other key type gets the
                // generic null-key exception with the UID and the type name.
                if (keyPropertyType == typeof(Level))
                {
                    throw new Misc.Exceptions.ECategoryMissing(string.Format("Category with uniqueID: {0} does not exist, yet", uniqueID));
                }
                else
                {
                    throw new Misc.Exceptions.EPrimaryKeyIsNull(string.Format("Unknown object with UID: {0} for type: {1}", 
                        uniqueID, keyPropertyType.Name));
                }
            }
        }
    }//BasicCollection
}
