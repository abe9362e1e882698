/*
 * Builds business objects and tracks changes to their values. Constructors fill an object in one
 * of four ways: lazily from a shared ObjectData row set (state UNREAD), from an ObjectAttributes
 * tree, from key values written by reflection into the Attributes fields, or from external IDs
 * resolved to primary IDs through the base module. Every setter helper first calls
 * CheckAttributes, which loads UNREAD data from _ObjectData or falls back to LoadByPrimaryKey, and
 * then compares the old and new values. On a change it calls MarkAsUpdated and, when change
 * logging is on for that property, stores the old value in PropsSaveInfos. GetPropertyValue
 * creates related objects on demand, using an optional object container and PropertyInfo lookups
 * cached in _BusinessCore.ReflexeTable.
 */
namespace Quaretix.InShop.BusinessLayer
{
    using System;
    using System.Collections;
    using System.Reflection;
    using Quaretix.InShop.BusinessLayer.BusinessConfig;
    using Quaretix.InShop.DatabaseLayer;
    using Quaretix.InShop.Misc.Exceptions;
    using Quaretix.InShop.Misc.General;
    using Quaretix.InShop.Modules;
    using Quaretix.InShop.MicroCore;

    /// <summary>
    /// Slouží jako předek pro všechny byznys objekty.
    /// </summary>
    public partial class BaseBusinessObject : IInShopItem
    {
        #region protected members

        /// <summary>
        /// Builds an object over a shared ObjectData without copying any values; Attributes are
        /// filled later by CheckAttributes. PropertyName is the dotted path of the table section
        /// for this object, and its table prefix is used to find the columns.
        /// </summary>
        protected BaseBusinessObject(BusinessCore inBusinessCore, ObjectData Data, string PropertyName)
                : this(inBusinessCore)
        {
            // UNREAD is the flag that makes CheckAttributes pull values from _ObjectData, or load
            // by primary key, on first use.
            _SaveState = EnumSaveState.UNREAD;
            MappedTable _MappedTable = Data.FindTable(PropertyName);
            // jestli je to prazdny retezec nebo null pak je  _ObjectData
            if (_MappedTable != null)
            {
                // The prefixes come from the mapped table section; _namePrefix keeps the path so
                // GetThisPropertyName can build child paths such as "Order.Customer" for nested
                // GetPropertyValue calls.
                _Prefix = _MappedTable.Prefix;
                _lPrefix = _MappedTable.LPrefix;
                _namePrefix = PropertyName;
                SetPrimaryKey(Data);
                _ObjectData = Data;
            }
            else
            {
                // With no table for the path, only attribute-less objects are accepted; any other
                // object throws EPropertyMissing. The data is still stored so later lookups have
                // something to search.
                if (this.IsAttributeLess == false) throw new EPropertyMissing("Property " + PropertyName + " Not Found in collection ObjectData");
                _ObjectData = Data;
            }

        }

        /// <summary>
        /// Builds the object from an already loaded attribute tree. SetObjectAttributes assigns the
        /// attributes field and child objects, and the state then becomes UNCHANGED so that the
        /// first later change switches it to UPDATED.
        /// </summary>
        protected BaseBusinessObject(BusinessCore inBusinessCore, ObjectAttributes objAttrs)
                : this(inBusinessCore)
        {
            _SaveState = EnumSaveState.UNREAD;
            MappedTable _MappedTable = new MappedTable();
            SetObjectAttributes(objAttrs);
            _SaveState = EnumSaveState.UNCHANGED;
        }

        /// <summary>
        /// Used for new objects: INSERTED is never changed by MarkAsUpdated, so setters leave it as
        /// it is. CreateAttributes is virtual and must be overridden, because the base Attributes
        /// getter throws.
        /// </summary>
        protected BaseBusinessObject()
        {
            _SaveState = EnumSaveState.INSERTED;
            CreateAttributes();
        }

        /// <summary>
        /// Assigns key objects through the property setters, paired by index. KeyObjects must have
        /// at least as many entries as propertyInfos.
        /// </summary>
        public BaseBusinessObject(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
                : this(inBusinessCore)
        {
            for (int i = 0; i < propertyInfos.Length; i++)
                propertyInfos[i].SetValue(this, KeyObjects[i], null);
        }

        /// <summary>
        /// Fills keys by index. Properties typed as business objects go through their setters.
        /// Every other key is written directly into the public field of Attributes that has the
        /// same name (matched ignoring case), after type conversion and after mapping null to the
        /// empty markers below.
        /// </summary>
        public BaseBusinessObject(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
                : this(inBusinessCore)
        {
            for (int i = 0; i < propertyInfos.Length; i++)
            {
                if (StaticFunctions.IsAncestorType(propertyInfos[i].PropertyType, typeof(BaseBusinessObject)))
                {
                    BaseBusinessObject o = KeyObjects[i] as BaseBusinessObject;
                    // when the handling ISObject value, we have to load concrete business object to perform further processing
                    if(propertyInfos[i].PropertyType == typeof(ISObject) && o is ISObjectBase)
                    {
                        // An ISObjectBase passed for an ISObject-typed property is replaced by its
                        // ISObject before assignment.
                        var isobject_o = o as ISObjectBase;
                        o = isobject_o.ISObject;
                    }
                    propertyInfos[i].SetValue(this, o, null);
                }
                else
                {
                    object KeyObject = KeyObjects[i];
                    // Attributes must declare a public field with this property's name. If it does
                    // not, fieldInfo is null and the next statements fail outside the
                    // ArgumentException handler.
                    FieldInfo fieldInfo = Attributes.GetType().GetField(propertyInfos[i].Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
                    try
                    {
                        // Converts when the field type differs from the property type, and also
                        // for a Guid field given a string. Example: an int field receiving "42" is
                        // passed to ConvertToSystemType with typeof(int).
                        if (KeyObject != null && (fieldInfo.FieldType != propertyInfos[i].PropertyType || (fieldInfo.FieldType == typeof(System.Guid) && KeyObject.GetType() == typeof(string))))
                        {
                            KeyObject = StaticFunctions.ConvertToSystemType(KeyObject, fieldInfo.FieldType);
                        }
                        else if (KeyObject == null)
                        {
                            // Null becomes the empty marker for the field type: int.MinValue for
                            // int and long fields, 0 for short, DBEngine.DATETIME_NULL_VALUE for
                            // DateTime. Null for any other type is written as null.
                            if (fieldInfo.FieldType == typeof(int) || fieldInfo.FieldType == typeof(long))
                            {
                                KeyObject = int.MinValue;
                            }
                            else if (fieldInfo.FieldType == typeof(short))
                            {
                                KeyObject = (short)0;
                            }
                            else if (fieldInfo.FieldType == typeof(DateTime))
                            {
                                KeyObject = DBEngine.DATETIME_NULL_VALUE;
                            }
                        }
                        fieldInfo.SetValue(Attributes, KeyObject);
                    }
                    catch (ArgumentException e)
                    {
                        // Adds the attribute name and the offending value to the message so a
                        // failed assignment can be traced to its key.
                        throw new ArgumentException(e.Message + ", attribute: '" + fieldInfo.Name + "', value: " + KeyObjects[i].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Properties typed as business objects are not set directly. Their external IDs are
        /// collected and resolved to primary IDs with one LoadPrimaryIDsFromExtID call. Each ID is
        /// then written to the Attributes property that the config maps to that association. Every
        /// other property gets its string value through its setter.
        /// </summary>
        public BaseBusinessObject(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, string[] ExtIDs)
                : this(inBusinessCore)
        {
            MappedColumn map = null;
            ArrayList ListAssocColumnNames = new ArrayList();
            ArrayList ListAssocObjectExtIDs = new ArrayList();
            ArrayList AssocPropertyInfos = new ArrayList();
            for (int i = 0; i < propertyInfos.Length; i++)
            {
                if (StaticFunctions.IsAncestorType(propertyInfos[i].PropertyType, typeof(BaseBusinessObject)))
                {
                    BusinessObjectConfig Config = GetConfig();
                    // The config must map every business-object property to a column; map.Property
                    // names the Attributes property that holds the foreign key.
                    map = Config.FindColumnByAssocProperty(propertyInfos[i].Name);
                    PropertyInfo pi = Attributes.GetType().GetProperty(map.Property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
                    AssocPropertyInfos.Add(pi);
                    ListAssocColumnNames.Add(pi.Name);
                    ListAssocObjectExtIDs.Add(ExtIDs[i]);
                }
                else
                {
                    propertyInfos[i].SetValue(this, ExtIDs[i], null);
                }
            }
            int[] result;
            // The lookup procedure is the one configured for PROCEDURE_BY_ANOTHER_KEYS. Column
            // names and external IDs are passed as parallel arrays in property order.
            string strProcedureName = GetProcedureName(EnumProcedureTypes.PROCEDURE_BY_ANOTHER_KEYS.ToString());
            Quaretix.InShop.MicroCore.RESULT_STATE resultState =
                _BusinessCore.MicroCore.Bases.BaseModule.LoadPrimaryIDsFromExtID
                    ((string[])ListAssocColumnNames.ToArray(typeof(string)), (string[])ListAssocObjectExtIDs.ToArray(typeof(string)),
                    strProcedureName, out result);

            // result is read by position, matching AssocPropertyInfos. Example: properties
            // [Customer, Code] with IDs ["C-7", "X"] collect only Customer, so result[0] is
            // converted by Convert.ChangeType to that attribute's type.
            if (resultState == RESULT_STATE.OK)
            {
                for (int i = 0; i < AssocPropertyInfos.Count; i++)
                {
                    PropertyInfo assocPi = (PropertyInfo)AssocPropertyInfos[i];
                    assocPi.SetValue(Attributes, Convert.ChangeType(result[i], assocPi.PropertyType), null);
                }
            }
            else
            {
                // LastException is read best-effort; a failure to read it is swallowed so the
                // exception built from resultState is still thrown.
                Exception lastException = null;
                try
                {
                    lastException = _BusinessCore.MicroCore.Bases.BaseModule.LastException;
                }
                catch { }
                Exception e = _BusinessCore.GetExceptionByResult(resultState, lastException);
                // The procedure name, the input IDs and the result state are attached to
                // Exception.Data so a caller's log shows which lookup failed.
                e.Data.Add("query", strProcedureName);
                e.Data.Add("ExtIDs", ExtIDs);
                e.Data.Add("result", resultState.ToString());
                throw e;
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Maps each property to the column name of its association in _Config, keeping the input
        /// order. It throws EAttributesMissing as soon as one property has no mapping.
        /// </summary>
        private string[] LoadAssociativeList(PropertyInfo[] propertyInfos)
        {
            string[] AssociativeList = new string[propertyInfos.Length];
            MappedColumn map = null;
            for (int i = 0; i < propertyInfos.Length; i++)
            {
                map = _Config.FindColumnByAssocProperty(propertyInfos[i].Name);
                if (map == null)
                    throw new EAttributesMissing(
                        String.Format("Property {0} not associated with attribute at Config", 
                                      propertyInfos[i].Name));
                AssociativeList[i] = map.Name;
            }
            return AssociativeList;
        }

        /// <summary>
        /// V aktuálním Data tabulce testuje, jestli je hodnota parametru Property vyplněná (pro dáno ObjectType)
        /// </summary>
        /// <param name="Property"></param>
        /// <param name="ObjectType"></param>
        /// <returns></returns>
        public bool ObjectIsNullInRec(string Property, Type ObjectType)
        {
            // The identity column name comes from the config of ObjectType and gets the table
            // prefix of Property when that prefix is not empty. Example: identity "ID" with prefix
            // "cust" gives "cust_ID", which is lowercased to "cust_id" for the ColumnMapping
            // lookup.
            BusinessObjectConfig temp = GetConfig(ObjectType);
            string _lIDName = temp.GetIdentityName();
            
            // _ObjectData must contain a table for Property; a missing table leaves mappedTable
            // null.
            MappedTable mappedTable = _ObjectData.FindTable(Property);
            _lIDName = (mappedTable.Prefix == String.Empty) ? _lIDName : mappedTable.Prefix + "_" + _lIDName;
            int i = _ObjectData.ColumnMapping[_lIDName.ToLower()];
            return (_ObjectData[i] == DBNull.Value);
        }

        /// <summary>
        /// For each foreign key, creates the related object through a constructor taking
        /// (BusinessCore, key string, the session's IDNest, true), assigns it to the matching
        /// property and collects its PrimaryKey. Property types must derive from ISObjectBase for
        /// the cast to succeed.
        /// </summary>
        private object[] LoadAssociateEntities(object[] foreignKeysValues, PropertyInfo[] propertyInfos)
        {
            object[] primaryKeysValues = new object[foreignKeysValues.Length];
            BaseBusinessObject[] KeyObjects = new BaseBusinessObject[foreignKeysValues.Length];

            for (int i = 0; i < foreignKeysValues.Length; i++)
            {
                Object[] CParams = new object[] { _BusinessCore, foreignKeysValues[i].ToString(), _BusinessCore.UserSession.UserNest.IDNest, true };
                KeyObjects[i] = (ISObjectBase)Activator.CreateInstance(propertyInfos[i].PropertyType, CParams);
                propertyInfos[i].SetValue(this, KeyObjects[i], null);
                primaryKeysValues[i] = KeyObjects[i].PrimaryKey;
            }
            return primaryKeysValues;
        }

        /// <summary>
        /// With an empty propName, GetLogChangesEnabled is asked about an empty name.
        /// </summary>
        protected BaseBusinessObject SetProperty(BaseBusinessObject Value, BaseBusinessObject newValue, ref int ValueID, int newValueID)
        {
            return SetProperty(Value, newValue, ref ValueID, newValueID, string.Empty);
        }
        protected BaseBusinessObject SetProperty(BaseBusinessObject Value, BaseBusinessObject newValue, ref Int64 ValueID, Int64 newValueID)
        {
            return SetProperty(Value, newValue, ref ValueID, newValueID, string.Empty);
        }
        /// <summary>
        /// Mění hodnotu na novou.
        /// </summary>
        /// <param name="Value">Hodnota kterou mění.</param>
        /// <param name="newValue">Nová hodnota.</param>
        /// <param name="ValueID">ID hodnoty kterou mění.</param>
        /// <param name="newValueID">ID nové hodnoty.</param>
        /// <param name="propName">Jméno vlastnosti, která se změnila</param>
        /// <returns></returns>
        protected BaseBusinessObject SetProperty(BaseBusinessObject Value, BaseBusinessObject newValue, ref int ValueID, int newValueID, string propName)
        {
            CheckAttributes();
            BaseBusinessObject RVal = null;
            if (this is ISObjectBase) ((ISObjectBase)this).ISObject.LoadISObjectAttribute();
            // Only a real old reference (ID above zero) that is being replaced while not yet
            // loaded is fetched through GetValue, so the log can keep the previous object.
            if (ValueID > 0 && newValueID != ValueID && Value == null)
            {

                if (GetLogChangesEnabled(propName))
                {
                    Value = GetValue(propName)as BaseBusinessObject;
                }
            }

            if (newValue != null)
            {
                if (ValueID != newValueID)
                {
                    // jestlize je rozdi mezi Value a value, ktere je v Attributes
                    // a ulozena hodnota v PropertySaveInfos
                    RVal = newValue;
                    ValueID = newValueID;
                    MarkAsUpdated();
                    // if log changes enabled add property to PropsSaveInfos
                    if (GetLogChangesEnabled(propName))
                    {
                        PropsSaveInfos.Add(propName, Value);
                    }
                }
                else RVal = newValue;
            }
            else
            {
                RVal = null;
                if (ValueID != newValueID)
                {
                    // int.MinValue is the "no reference" marker that IsPropertyLoaded and
                    // GetPropertyValue recognise; newValueID itself is not stored here.
                    ValueID = int.MinValue;
                    MarkAsUpdated();
                    // if log changes enabled add property to PropsSaveInfos
                    if (GetLogChangesEnabled(propName))
                    {
                        PropsSaveInfos.Add(propName, Value);
                    }
                }
            }

            return RVal;
        }

        /// <summary>
        /// Mark object has changed
        /// </summary>
        protected virtual void MarkAsUpdated()
        {
            // Only UNCHANGED moves to UPDATED. INSERTED and any other state are kept, so a new
            // object stays INSERTED however many setters run.
            if (_SaveState == EnumSaveState.UNCHANGED) _SaveState = EnumSaveState.UPDATED;
        }

        /// <summary>
        /// Mění hodnotu na novou.
        /// </summary>
        /// <param name="Value">Hodnota kterou mění.</param>
        /// <param name="newValue">Nová hodnota.</param>
        /// <param name="ValueID">ID hodnoty kterou mění.</param>
        /// <param name="newValueID">ID nové hodnoty.</param>
        /// <returns></returns>
        protected BaseBusinessObject SetProperty(BaseBusinessObject Value, BaseBusinessObject newValue, ref Int64 ValueID, Int64 newValueID, string propName)
        {
            CheckAttributes();
            BaseBusinessObject RVal = null;
            if (this is ISObjectBase) ((ISObjectBase)this).ISObject.LoadISObjectAttribute();
            if (ValueID > 0 && newValueID != ValueID && Value == null)
            {
                if (GetLogChangesEnabled(propName))
                {
                    Value = GetValue(propName) as BaseBusinessObject;
                }
            }
            if (newValue != null)
            {
                if (ValueID != newValueID)
                {
                    RVal = newValue;
                    ValueID = newValueID;
                    MarkAsUpdated();
                    // if log changes enabled add property to PropsSaveInfos
                    if (GetLogChangesEnabled(propName))
                    {
                        PropsSaveInfos.Add(propName);
                    }
                }
                else RVal = newValue;
            }
            else
            {
                RVal = null;
                if (ValueID != newValueID)
                {
                    ValueID = int.MinValue;
                    MarkAsUpdated();
                    // if log changes enabled add property to PropsSaveInfos
                    if (GetLogChangesEnabled(propName))
                    {
                        PropsSaveInfos.Add(propName);
                    }
                }
            }

            return RVal;
        }

        /// <summary>
        /// Same branching as SetProperty for an IDISObject key, but without loading the old object
        /// and without any change logging.
        /// </summary>
        protected BaseBusinessObject SetISObjectBasePropertyByIDISObject(ISObjectBase Value, ISObjectBase newValue, ref int IDISObject, int newIDISObject)
        {
            CheckAttributes();
            ISObjectBase RVal = null;
            if (this is ISObjectBase) ((ISObjectBase)this).ISObject.LoadISObjectAttribute();
            if (newValue != null)
            {
                if (IDISObject != newIDISObject)
                {
                    RVal = newValue;
                    IDISObject = newIDISObject;
                    MarkAsUpdated();
                }
                else RVal = newValue;
            }
            else
            {
                RVal = null;
                if (IDISObject != newIDISObject)
                {
                    IDISObject = int.MinValue;
                    MarkAsUpdated();
                }
            }

            return RVal;
        }

        /// <summary>
        /// 64-bit variant of the IDISObject setter with the same branching and the same
        /// int.MinValue marker when cleared.
        /// </summary>
        protected BaseBusinessObject SetISObjectBasePropertyByIDISObjectLong(ISObjectBase Value, ISObjectBase newValue, ref Int64 IDISObject, Int64 newIDISObject)
        {
            CheckAttributes();
            ISObjectBase RVal = null;
            if (this is ISObjectBase) ((ISObjectBase)this).ISObject.LoadISObjectAttribute();
            if (newValue != null)
            {
                if (IDISObject != newIDISObject)
                {
                    RVal = newValue;
                    IDISObject = newIDISObject;
                    MarkAsUpdated();
                }
                else RVal = newValue;
            }
            else
            {
                RVal = null;
                if (IDISObject != newIDISObject)
                {
                    IDISObject = int.MinValue;
                    MarkAsUpdated();
                }
            }

            return RVal;
        }

        /// <summary>
        /// Nastaví integer.
        /// </summary>
        /// <param name="Value">Hodnota ke změně.</param>
        /// <param name="newValue">Nová hodnota.</param>
        /// <returns></returns>
        protected int SetAttrribute(ref int Value, int newValue)
        {
            return SetAttrribute(ref Value, newValue, string.Empty);
        }

        /// <summary>
        /// The ref parameter is only read here; the caller assigns the returned value to its field.
        /// The ISObject attribute is loaded and the object marked updated only when the value
        /// actually differs, and the logged entry is the old value.
        /// </summary>
        protected int SetAttrribute(ref int Value, int newValue, string propName)
        {
            CheckAttributes();
            int RVal = Value;
            if (Value != newValue)
            {
                if (this is ISObjectBase) ((ISObjectBase)this).ISObject.LoadISObjectAttribute();
                RVal = newValue;
                MarkAsUpdated();
                // if log changes enabled add property to PropsSaveInfos
                if (GetLogChangesEnabled(propName))
                {
                    PropsSaveInfos.Add(propName, Value);
                }
            }
            return RVal;
        }

        /// <summary>
        /// Nastaví integer64.
        /// </summary>
        /// <param name="Value">Hodnota ke změně.</param>
        /// <param name="newValue">Nová hodnota.</param>
        /// <returns></returns>
        protected Int64 SetAttrribute(ref Int64 Value, Int64 newValue)
        {
            return SetAttrribute(ref Value, newValue, string.Empty);
        }

        /// <summary>
        /// Same as the int overload for 64-bit values.
        /// </summary>
        protected Int64 SetAttrribute(ref Int64 Value, Int64 newValue, string propName)
        {
            CheckAttributes();
            Int64 RVal = Value;
            if (Value != newValue)
            {
                if (this is ISObjectBase) ((ISObjectBase)this).ISObject.LoadISObjectAttribute();
                RVal = newValue;
                MarkAsUpdated();
                // if log changes enabled add property to PropsSaveInfos
                if (GetLogChangesEnabled(propName))
                {
                    PropsSaveInfos.Add(propName, Value);
                }
            }
            return RVal;
        }

        /// <summary>
        /// Nastaví long double.
        /// </summary>
        /// <param name="Value">Hodnota ke změně.</param>
        /// <param name="newValue">Nová hodnota.</param>
        /// <returns></returns>
        protected double SetAttrribute(ref double Value, double newValue)
        {
            return SetAttrribute(ref Value, newValue, string.Empty);
        }

        /// <summary>
        /// Uses the != operator, so a NaN old value always compares as different and marks the
        /// object updated, even when the new value is also NaN.
        /// </summary>
        protected double SetAttrribute(ref double Value, double newValue, string propName)
        {
            CheckAttributes();
            double RVal = Value;
            if (Value != newValue)
            {
                if (this is ISObjectBase) ((ISObjectBase)this).ISObject.LoadISObjectAttribute();
                RVal = newValue;
                MarkAsUpdated();
                // if log changes enabled add property to PropsSaveInfos
                if (GetLogChangesEnabled(propName))
                {
                    PropsSaveInfos.Add(propName, Value);
                }
            }
            return RVal;
        }

        /// <summary>
        /// Nastaví float.
        /// </summary>
        /// <param name="Value">Hodnota ke změně.</param>
        /// <param name="newValue">Nová hodnota.</param>
        /// <returns></returns>
        protected decimal SetAttrribute(ref decimal Value, decimal newValue)
        {
            return SetAttrribute(ref Value, newValue, string.Empty);
        }

        /// <summary>
        /// Decimal equality ignores scale, so changing 1.0m to 1.00m is not treated as a change and
        /// nothing is marked or logged.
        /// </summary>
        protected decimal SetAttrribute(ref decimal Value, decimal newValue, string propName)
        {
            CheckAttributes();
            decimal RVal = Value;
            if (Value != newValue)
            {
                if (this is ISObjectBase) ((ISObjectBase)this).ISObject.LoadISObjectAttribute();
                RVal = newValue;
                MarkAsUpdated();
                // if log changes enabled add property to PropsSaveInfos
                if (GetLogChangesEnabled(propName))
                {
                    PropsSaveInfos.Add(propName, Value);
                }
            }
            return RVal;
        }

        /// <summary>
        /// Nastaví boolean.
        /// </summary>
        /// <param name="Value">Hodnota ke změně.</param>
        /// <param name="newValue">Nová hodnota.</param>
        /// <returns></returns>
        protected bool SetAttrribute(ref bool Value, bool newValue)
        {
            return SetAttrribute(ref Value, newValue, string.Empty);
        }

        /// <summary>
        /// Plain value comparison; a change logs the old boolean.
        /// </summary>
        protected bool SetAttrribute(ref bool Value, bool newValue, string propName)
        {
            CheckAttributes();
            bool RVal = Value;
            if (Value != newValue)
            {
                if (this is ISObjectBase) ((ISObjectBase)this).ISObject.LoadISObjectAttribute();
                RVal = newValue;
                MarkAsUpdated();
                // if log changes enabled add property to PropsSaveInfos
                if (GetLogChangesEnabled(propName)) PropsSaveInfos.Add(propName, Value);
            }

            return RVal;
        }

        /// <summary>
        /// Nastaví boolean.
        /// </summary>
        /// <param name="Value">Hodnota ke změně.</param>
        /// <param name="newValue">Nová hodnota.</param>
        /// <returns></returns>
        protected bool? SetAttrribute(ref bool? Value, bool? newValue)
        {
            return SetAttrribute(ref Value, newValue, string.Empty);
        }

        /// <summary>
        /// Lifted comparison: null and false differ, so going from null to false counts as a
        /// change.
        /// </summary>
        protected bool? SetAttrribute(ref bool? Value, bool? newValue, string propName)
        {
            CheckAttributes();
            bool? RVal = Value;
            if (Value != newValue)
            {
                if (this is ISObjectBase) ((ISObjectBase)this).ISObject.LoadISObjectAttribute();
                RVal = newValue;
                MarkAsUpdated();
                // if log changes enabled add property to PropsSaveInfos
                if (GetLogChangesEnabled(propName)) PropsSaveInfos.Add(propName, Value);
            }

            return RVal;
        }

        /// <summary>
        /// Nastaví DateTime.
        /// </summary>
        /// <param name="Value">Hodnota ke změně.</param>
        /// <param name="newValue">Nová hodnota.</param>
        /// <returns></returns>
        protected DateTime SetAttrribute(ref DateTime Value, DateTime newValue)
        {
            return SetAttrribute(ref Value, newValue, string.Empty);
        }

        /// <summary>
        /// DateTime equality compares ticks only and ignores Kind, so the same ticks with a
        /// different Kind are not a change.
        /// </summary>
        protected DateTime SetAttrribute(ref DateTime Value, DateTime newValue, string propName)
        {
            CheckAttributes();
            DateTime RVal = Value;
            if (Value != newValue)
            {
                if (this is ISObjectBase) ((ISObjectBase)this).ISObject.LoadISObjectAttribute();
                RVal = newValue;
                MarkAsUpdated();
                // if log changes enabled add property to PropsSaveInfos
                if (GetLogChangesEnabled(propName)) PropsSaveInfos.Add(propName, Value);
            }

            return RVal;
        }

        /// <summary>
        /// Nastaví guid.
        /// </summary>
        /// <param name="Value">Hodnota ke změně.</param>
        /// <param name="newValue">Nová hodnota.</param>
        /// <returns></returns>
        protected System.Guid SetAttrribute(ref System.Guid Value, System.Guid newValue)
        {
            return SetAttrribute(ref Value, newValue, string.Empty);
        }

        /// <summary>
        /// Guid values compare by content; a change logs the old Guid.
        /// </summary>
        protected System.Guid SetAttrribute(ref System.Guid Value, System.Guid newValue, string propName)
        {
            CheckAttributes();
            System.Guid RVal = Value;
            if (Value != newValue)
            {
                if (this is ISObjectBase) ((ISObjectBase)this).ISObject.LoadISObjectAttribute();
                RVal = newValue;
                MarkAsUpdated();
                // if log changes enabled add property to PropsSaveInfos
                if (GetLogChangesEnabled(propName))
                {
                    PropsSaveInfos.Add(propName, Value);
                }
            }

            return RVal;
        }

        /// <summary>
        /// Nastaví object.
        /// </summary>
        /// <param name="Value">Hodnota ke změně.</param>
        /// <param name="newValue">Nová hodnota.</param>
        /// <returns></returns>
        protected object SetAttrribute(ref object Value, object newValue)
        {
            return SetAttrribute(ref Value, newValue, string.Empty);
        }

        /// <summary>
        /// When both values are non-null and of the same listed type, the call is handed to the
        /// typed overload, which does its own comparison and logging, and the result is returned
        /// boxed. Otherwise it falls back to a reference comparison, which logs nothing.
        /// </summary>
        protected object SetAttrribute(ref object Value, object newValue, string propName)
        {
            CheckAttributes();
            object RVal = Value;
            if (Value != null && newValue != null)
            {
                if (Value is string)
                {
                    if (newValue is string)
                    {
                        string s = (string)Value;
                        return SetAttrribute(ref s, (string)newValue, propName);
                    }

                }
                else if (Value is int)
                {
                    if (newValue is int)
                    {
                        int i = (int)Value;
                        return SetAttrribute(ref i, (int)newValue, propName);
                    }
                }
                else if (Value is bool)
                {
                    if (newValue is bool)
                    {
                        bool b = (bool)Value;
                        return SetAttrribute(ref b, (bool)newValue, propName);
                    }
                }
                else if (Value is bool?)
                {
                    if (newValue is bool?)
                    {
                        bool? b = (bool?)Value;
                        return SetAttrribute(ref b, (bool?)newValue, propName);
                    }
                }
                else if (Value is short)
                {
                    if (newValue is short)
                    {
                        short s = (short)Value;
                        return SetAttrribute(ref s, (short)newValue);
                    }
                }
                else if (Value is double)
                {
                    if (newValue is double)
                    {
                        double d = (double)Value;
                        return SetAttrribute(ref d, (double)newValue, propName);
                    }
                }
                else if (Value is Int64)
                {
                    if (newValue is Int64)
                    {
                        Int64 i = (Int64)Value;
                        return SetAttrribute(ref i, (Int64)newValue);
                    }
                }
                else if (Value is DateTime)
                {
                    if (newValue is DateTime)
                    {
                        DateTime d = (DateTime)Value;
                        return SetAttrribute(ref d, (DateTime)newValue, propName);
                    }
                }
            }


            // A reference comparison: a null and a non-null value differ, mismatched types such as
            // int and long always differ, and two boxed values of an unlisted type such as decimal
            // differ even when they are equal.
            if (Value != newValue)
            {
                if (this is ISObjectBase) ((ISObjectBase)this).ISObject.LoadISObjectAttribute();
                RVal = newValue;
                MarkAsUpdated();
            }


            return RVal;
        }

        /// <summary>
        /// Nastaví string.
        /// </summary>
        /// <param name="Value">Hodnota ke změně.</param>
        /// <param name="newValue">Nová hodnota.</param>
        /// <returns></returns>
        protected string SetAttrribute(ref string Value, string newValue)
        {
            return SetAttrribute(ref Value, newValue, string.Empty);
        }

        /// <summary>
        /// An empty old value and a null new value count as equal, because null is turned into the
        /// empty string first.
        /// </summary>
        protected string SetAttrribute(ref string Value, string newValue, string propName)
        {
            CheckAttributes();
            string RVal = Value;
            if ((Value == String.Empty) && (newValue == null)) newValue = String.Empty;
            // CompareTo uses the current culture, and CompareTo(null) returns non-zero, so setting
            // a non-empty string to null counts as a change.
            if (Value == null || Value.CompareTo(newValue) != 0)
            {
                if (this is ISObjectBase) ((ISObjectBase)this).ISObject.LoadISObjectAttribute();
                RVal = newValue;
                MarkAsUpdated();
                // if log changes enabled add property to PropsSaveInfos
                if (GetLogChangesEnabled(propName))
                {
                    PropsSaveInfos.Add(propName, Value);
                }
            }

            return RVal;
        }

        /// <summary>
        /// Nastaví short.
        /// </summary>
        /// <param name="Value">Hodnota ke změně.</param>
        /// <param name="newValue">Nová hodnota.</param>
        /// <returns></returns>
        protected short SetAttrribute(ref short Value, short newValue)
        {
            return SetAttrribute(ref Value, newValue, string.Empty);
        }

        /// <summary>
        /// Unlike the other overloads, this one calls AssignDataFromObjectData again if the state
        /// is still UNREAD after CheckAttributes returns.
        /// </summary>
        protected short SetAttrribute(ref short Value, short newValue, string propName)
        {
            CheckAttributes();
            short RVal = Value;
            if (_SaveState == EnumSaveState.UNREAD) AssignDataFromObjectData(_ObjectData);
            if (Value != newValue)
            {
                if (this is ISObjectBase) ((ISObjectBase)this).ISObject.LoadISObjectAttribute();
                RVal = newValue;
                MarkAsUpdated();
                // if log changes enabled add property to PropsSaveInfos
                if (GetLogChangesEnabled(propName))
                {
                    PropsSaveInfos.Add(propName, Value);
                }
            }

            return RVal;
        }
        #endregion

        #region protected methods

        /// <summary>
        /// Vrátí Atributy objektu.
        /// </summary>
        /// <returns></returns>
        protected virtual BaseAttributes Attributes
        {
            // The base getter throws; each concrete object must override Attributes to return its
            // own attribute holder.
            get
            {
                throw new Exception("Get Attributes Not Implemented");
            }
        }

        /// <summary>
        /// Virtlání metoda slouží k alokaci potřebných atributů.
        /// V každém objektu přepsat.
        /// </summary>
        /// <returns></returns>
        protected virtual void CreateAttributes()
        {
            // Reading Attributes here triggers the base getter's exception in subclasses that do
            // not override it.
            if (this.Attributes == null)
                throw new Exception("CreateAttributes Not Implemented");
        }

        /// <summary>
        /// Passes this object as a third argument only when objectType has a public constructor
        /// taking exactly (the core's runtime type, the attrs' runtime type, this runtime type).
        /// Otherwise it returns the two-argument form.
        /// </summary>
        protected virtual object[] GetConstructorParams(Type objectType, ObjectAttributes attrs)
        {
            bool objectTypeHasReverseReferenceConstructor = false;
            object[] constructorParameters = null;

            // The lookup uses runtime types, so the match depends on the actual classes passed in.
            Type[] ChildConstructorParamsTypes = new Type[] { _BusinessCore.GetType(), attrs.GetType(), this.GetType() };
            ConstructorInfo childConstructor = objectType.GetConstructor(ChildConstructorParamsTypes);
            if (childConstructor != null) objectTypeHasReverseReferenceConstructor = true;
            if (objectTypeHasReverseReferenceConstructor)
                constructorParameters = new object[] { _BusinessCore, attrs, this };
            else
                constructorParameters = new object[] { _BusinessCore, attrs };

            return constructorParameters;
        }

        /// <summary>
        /// Scans all instance fields of the runtime type. A field typed as a BaseAttributes
        /// subclass receives objAttrs.Attributes. A field whose name is a key in objAttrs.children
        /// is rebuilt from that child: business objects through a (BusinessCore, attrs)
        /// constructor, collections through GetConstructorParams. It throws EAttributesMissing when
        /// objAttrs or its children are null or when no attributes field exists.
        /// </summary>
        protected virtual void SetObjectAttributes(ObjectAttributes objAttrs)
        {
            var properties = this.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var attributesFound = false;

            if (objAttrs == null || objAttrs.children == null)
            {
                throw new EAttributesMissing();
            }

            foreach (var prop in properties)
            {
                if (prop.FieldType.IsSubclassOf(typeof(Quaretix.InShop.MicroCore.BaseAttributes)))
                {
                    // set attributes
                    attributesFound = true;
                    prop.SetValue(this, objAttrs.Attributes); // set this object attributes
                    // With no children there is nothing else to assign, so the scan stops at the
                    // first attributes field.
                    if (objAttrs.children.Count == 0) { break; }
                }
                // set other properties (not attributes)
                if (objAttrs.children.ContainsKey(prop.Name))
                {
                    // Any construction failure for a child is swallowed, so that field keeps its
                    // previous value and the remaining fields are still processed.
                    try
                    {
                        if (prop.FieldType.IsSubclassOf(typeof(BaseBusinessObject)))
                        {
                            var constructorParameters = new object[] { _BusinessCore, objAttrs.children[prop.Name] };
                            var childObj = (BaseBusinessObject)Activator.CreateInstance(prop.FieldType, constructorParameters);
                            prop.SetValue(this, childObj);
                        }
                        else if (prop.FieldType.IsSubclassOf(typeof(BasicCollection)))
                        {
                            var constructorParamsArray = GetConstructorParams(prop.FieldType, objAttrs.children[prop.Name]);
                            var o = (BasicCollection)Activator.CreateInstance(prop.FieldType, constructorParamsArray);
                            prop.SetValue(this, o);
                        }
                    }
                    catch (Exception)
                    {

                    }

                }
            }

            if (!attributesFound) throw new EAttributesMissing();

        }

        /// <summary>
        /// Virtual hook; the base answer is always true.
        /// </summary>
        public virtual bool IsSaveUnchagedNeeded()
        {
            return true;
        }

        /// <summary>
        /// Zkontroluje jestli jsou v Atributes nějaké hodnoty, pokud
        /// ne načte hodnoty do Attributes.
        /// </summary>
        /// <param name="Name">Jméno propertie ve které by se měly nacházet požadované informace.</param>
        /// <returns></returns>
        protected void CheckAttributes(string Name)
        {
            // Only an UNREAD object is loaded. Unless an earlier data error was recorded, it first
            // tries a full assignment from _ObjectData and, if that fails, reads just the named
            // value with the prefix. If the per-property read fails too, it loads by primary key,
            // choosing the long or int key from Attributes.IsLongPrimaryKey.
            if (_SaveState == EnumSaveState.UNREAD)
            {
                try
                {
                    if (_ErrorOnDataLoaded == false)
                        try
                        {
                            AssignDataFromObjectData(_ObjectData);
                        }
                        catch (System.Exception)
                        {
                            GetValueFromDataObject(_Prefix, Name, _ObjectData);
                        }
                    else
                        GetValueFromDataObject(_Prefix, Name, _ObjectData);
                }
                catch (System.Exception)
                {
                    if (Attributes.IsLongPrimaryKey)
                        LoadByPrimaryKey(Attributes.GetLongPrimaryKey());
                    else
                        LoadByPrimaryKey(Attributes.GetPrimaryKey());
                }
            }
        }

        protected void CheckAttributes()
        {
            // Same fallback chain as the named overload but without the single-property step: a
            // full assignment from _ObjectData, then loading by primary key on any exception.
            if (_SaveState == EnumSaveState.UNREAD)
            {
                try
                {
                    AssignDataFromObjectData(_ObjectData);
                }
                catch (System.Exception)
                {
                    if (Attributes.IsLongPrimaryKey)
                        LoadByPrimaryKey(Attributes.GetLongPrimaryKey());
                    else
                        LoadByPrimaryKey(Attributes.GetPrimaryKey());
                }
            }
        }

        /// <summary>
        /// Counts a property as loaded when its object is cached or its ID holds the int.MinValue
        /// marker, meaning there is nothing to load.
        /// </summary>
        protected bool IsPropertyLoaded(BaseBusinessObject Object, int ObjectID)
        {
            CheckAttributes();
            return ((Object != null) || (ObjectID == int.MinValue));
        }

        protected bool IsExistsPropertyObjectData(String PropertyName)
        {
            // An object built without ObjectData never reports embedded child data.
            if (_ObjectData != null)
                return (_ObjectData.FindTable(PropertyName) != null);
            else
                return false;
        }
        protected string GetThisPropertyName()
        {
            // "this" marks the root object, so child paths are built without a prefix; any other
            // value is used as the path prefix.
            if (_namePrefix.CompareTo("this") == 0)
                return string.Empty;
            else
                return _namePrefix;
        }

        public PropertyInfo GetPropertyInfo(string Name)
        {
            return GetPropertyInfo(this, Name);
        }

        public PropertyInfo GetPropertyInfo(object ParentObject, string Name)
        {
            // The cache key combines ParentObject.ToString() with the lowercased name, matching
            // the case-insensitive lookup. Example: name "Customer" gives "P_" +
            // ParentObject.ToString() + "_customer".
            string refHash = "P_" + ParentObject.ToString() + "_" + Name.ToLower();
            if (_BusinessCore.ReflexeTable.ContainsKey(refHash))
                return _BusinessCore.ReflexeTable[refHash];
            // else
            PropertyInfo rVal = ParentObject.GetType().GetProperty(Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            // Only found properties are cached, so a missing name is looked up again on every
            // call; TryAdd does not fail when another entry with the key is already there.
            if (rVal != null)
            {
                _BusinessCore.ReflexeTable.TryAdd(refHash, rVal);
            }
            return rVal;
        }

        /// <summary>
        /// Vrátí value async Property.
        /// </summary>
        /// <param name="PropertyName">Jméno v Data table</param>
        /// <param name="Object">Zkouší jestli je ev. již nenaplněn</param>
        /// <returns></returns>
        protected BaseBusinessObject GetPropertyValue(string PropertyName, BaseBusinessObject Object)
        {
            // Creates a new object from the shared ObjectData on each call when a table exists for
            // the property path, whatever Object holds; otherwise it returns null.
            object[] Param;
            PropertyInfo pi = null;
            string ThisPropertyName = GetThisPropertyName();
            if (ThisPropertyName != string.Empty) ThisPropertyName += ".";
            // The path is prefixed with this object's own path, so nested objects find their own
            // table sections.
            if (IsExistsPropertyObjectData(ThisPropertyName + PropertyName))
            {
                pi = GetPropertyInfo(PropertyName);
                if (pi == null) throw new EPropertyMissing(String.Format("Property {0} not exist at object {1}", PropertyName, GetType().ToString()));
                Param = new object[] { _BusinessCore, _ObjectData, ThisPropertyName + PropertyName };
                Object = (BaseBusinessObject)Activator.CreateInstance(pi.PropertyType, Param);
                return Object;
            }
            else
                return null;
        }

        /// <summary>
        /// Vrátí value int32 Property.
        /// </summary>
        /// <param name="BindPropertyID">PrimaryKey daného Objektu.</param>
        /// <param name="PropertyName">Jméno v Config souboru.</param>
        /// <param name="Object">Zkouší jestli je ev. již nenaplněn</param>
        /// <returns></returns>
        protected BaseBusinessObject GetPropertyValue(string PropertyName, BaseBusinessObject Object, Int32 BindPropertyID)
        {
            // The typeof argument decides whether the fallback constructor receives an int or a
            // long ID.
            return GetPropertyValue(PropertyName, Object, BindPropertyID, typeof(int));
        }
        protected BaseBusinessObject GetPropertyValue(string PropertyName, BaseBusinessObject Object, Int64 BindPropertyID)
        {
            return GetPropertyValue(PropertyName, Object, BindPropertyID, typeof(Int64));
        }
        /// <summary>
        /// Returns Object unchanged when it is already set or when the ID is the Int32.MinValue
        /// marker. Otherwise it tries the object container for cacheable ISObject types, then
        /// builds the object from the shared ObjectData if it holds the property path, and finally
        /// through a constructor taking the ID. Newly built objects inherit change logging from
        /// this object.
        /// </summary>
        private BaseBusinessObject GetPropertyValue(string PropertyName, BaseBusinessObject Object, Int64 BindPropertyID, Type type)
        {
            object[] Param;
            PropertyInfo pi = null;

            try
            {
                // For the Int64 overload the ID is compared with Int32.MinValue widened to long,
                // so the same marker skips loading for both key sizes.
                if ((Object == null) && (BindPropertyID != Int32.MinValue))
                {
                    string ThisPropertyName = GetThisPropertyName();
                    if (ThisPropertyName != string.Empty) ThisPropertyName += ".";

                    pi = GetPropertyInfo(PropertyName);

                    bool retrivedFromObjectSearchContainer = false;
                    // A container hit is returned at once. On a miss the flag stays set, so the
                    // newly built object is added to the container before it is returned.
                    if (_BusinessCore.ISObjectCachingEnabled && pi.PropertyType.IsSubclassOf(typeof(ISObjectBase)) && IsCacheableISObject(pi.PropertyType))
                    {
                        Object = (BaseBusinessObject)_BusinessCore.GetObjectFromContainer(BindPropertyID.ToString(), "id", pi.PropertyType);
                        retrivedFromObjectSearchContainer = true;
                        if(Object != null) return Object;
                    }

                    if (IsExistsPropertyObjectData(ThisPropertyName + PropertyName))
                    {
                        if (pi == null) throw new EPropertyMissing(string.Format("Property {0} not exist at object {1}", PropertyName, GetType().ToString()));
                        
                        Param = new object[] { _BusinessCore, _ObjectData, ThisPropertyName + PropertyName };
                        Object = (BaseBusinessObject)Activator.CreateInstance(pi.PropertyType, Param);
                        if(_logChangesEnabled)Object.SetLogChangesEnabled();
                    }
                    else
                    {
                        if (pi == null)
                            pi = GetType().GetProperty(PropertyName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                        if (Object == null)
                        {
                            // Example: the int overload with ID 42 calls the (BusinessCore, int)
                            // constructor, while the Int64 overload passes a long, so the target
                            // type needs the matching constructor.
                            if (type == typeof(Int32))
                                Param = new object[] { _BusinessCore, (Int32)BindPropertyID };
                            else
                                Param = new object[] { _BusinessCore, BindPropertyID };
                            Object = (BaseBusinessObject)Activator.CreateInstance(pi.PropertyType, Param);
                            if(_logChangesEnabled)Object.SetLogChangesEnabled();
                        }
                    }
                    if(retrivedFromObjectSearchContainer) _BusinessCore.AddObjectToContainer(BindPropertyID.ToString(), "id", pi.PropertyType, Object);
                    return Object;
                }
                else
                    return Object;
            }
            catch (TargetInvocationException e)
            {
                // Activator wraps constructor failures, so the inner exception is kept as the
                // cause and the new message names the property, its type, this type and the key.
                Exception inner;
                if (e.InnerException == null)
                    inner = e;
                else
                    inner = e.InnerException;
                Exception ex = new Exception(
                    "CreateInstance of property \"" + PropertyName + "\" of type \"" + ((pi != null) ? pi.PropertyType.Name : "unknown") + "\" failed in object of type \"" + GetType().Name + "\" for PrimaryKey=" + BindPropertyID.ToString(),
                    inner
                );
                ex.Data.Add("PropertyName", PropertyName);
                ex.Data.Add("BindPropertyID", BindPropertyID);
                ex.Data.Add("this-Type", this.GetType().Name);
                if (pi != null) ex.Data.Add("PropertyType", pi.PropertyType.FullName);
                // The error is logged through MicroCore before it is thrown, so both the log and
                // the caller receive the wrapped exception.
                _BusinessCore.MicroCore.WriteError(ex, 1);
                throw ex;
            }
            catch (Exception e)
            {
                // Every other failure, including EPropertyMissing thrown above, is logged with the
                // ID and rethrown.
                _BusinessCore.MicroCore.WriteError(e, 1, string.Format("BindPropertyID :{0}", BindPropertyID));
                throw e;
            }

        }
        #endregion
    }
}
