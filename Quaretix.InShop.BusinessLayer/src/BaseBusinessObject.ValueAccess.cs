/*
 * Maps database result rows onto the reflection-based Attributes object of a business object, and
 * reads and writes blob columns through configured stored procedures. It also resolves dotted
 * property paths by reflection and tracks the object's save state. Loading runs from
 * AssignDataFromMicroCore, which records the row data, language and table prefix, into
 * AssignDataFromObjectData. That method resolves each attribute field to a column index, caches
 * the index in the row's ColumnMapping, and converts the value through SetAttributeValue. Blob
 * access wraps a procedure call in opening and closing of a named key when both the core and the
 * object's config enable data protection. GetValue and SetValue walk "a.b[i].c" paths one segment
 * at a time, and GetValue falls back to constraint values.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using System.Data.Linq;
using System.Data.SqlClient;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using System.Diagnostics;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Misc.Logging;

namespace Quaretix.InShop.BusinessLayer {
    public partial class BaseBusinessObject: IInShopItem {
        /// <summary>
        /// Each instance gets its own new Guid at construction, so two objects loaded for the same
        /// primary key still have different instance ids.
        /// </summary>
        private Guid _InstanceID = Guid.NewGuid();

        protected BasicCollection _ParentCollection = null;
        /// <summary>
        /// Starts at Int32.MinValue, the same value SetAttributeValue writes into integer
        /// attributes for database nulls.
        /// </summary>
        protected int _CollectionIndex = Int32.MinValue;
        /// <summary>
        /// The base constructor changes this to INSERTED, the keyed constructors change it to
        /// UNREAD, and a successful AssignDataFromObjectData changes it to UNCHANGED. The delete
        /// methods below switch it between the deleted states and UNCHANGED.
        /// </summary>
        protected EnumSaveState _SaveState = EnumSaveState.UNREAD;
        protected EnumSaveState _LastSaveState = EnumSaveState.UNREAD;
        protected EnumSaveState? _origSaveState = null;

        /// <summary>
        /// Every other constructor chains here, so Attributes always exists before any load reads
        /// or fills it. A new object that is not loaded from the database keeps the INSERTED state.
        /// </summary>
        protected BaseBusinessObject(BusinessCore inBusinessCore) {
            _SaveState = EnumSaveState.INSERTED;
            _BusinessCore = inBusinessCore;
            CreateAttributes();
        }

        /// <summary>
        /// Sets UNREAD after the chained constructor has set INSERTED, so the object does not count
        /// as new while LoadByPrimaryKey runs. This overload passes the name of the Read procedure
        /// type and an explicit language to the load.
        /// </summary>
        internal BaseBusinessObject(BusinessCore inBusinessCore, int PrimaryKey, Language inpLanguage): this(inBusinessCore) {
            _SaveState = EnumSaveState.UNREAD;
            LoadByPrimaryKey(PrimaryKey, Quaretix.InShop.MicroCore.EnumProcedureTypes.Read.ToString(), inpLanguage);
        }

        /// <summary>
        /// Same as the int overload, for 64-bit keys: it sets UNREAD, then loads using the Read
        /// procedure type name and the given language.
        /// </summary>
        internal BaseBusinessObject(BusinessCore inBusinessCore, long PrimaryKey, Language inpLanguage) : this(inBusinessCore) {
            _SaveState = EnumSaveState.UNREAD;
            LoadByPrimaryKey(PrimaryKey, Quaretix.InShop.MicroCore.EnumProcedureTypes.Read.ToString(), inpLanguage);
        }

        /// <summary>
        /// Protected keyed constructor for subclasses. It sets UNREAD and loads with
        /// LoadByPrimaryKey's single-argument overload, so no procedure type or language is passed.
        /// </summary>
        protected BaseBusinessObject(BusinessCore inBusinessCore, int PrimaryKey): this(inBusinessCore) {
            _SaveState = EnumSaveState.UNREAD;
            LoadByPrimaryKey(PrimaryKey);
        }

        protected BaseBusinessObject(BusinessCore inBusinessCore, long PrimaryKey) : this(inBusinessCore) {
            _SaveState = EnumSaveState.UNREAD;
            LoadByPrimaryKey(PrimaryKey);
        }

        /// <summary>
        /// Holds the last row handed to AssignDataFromMicroCore, and _ObjectDataLang holds its
        /// language. _ObjectDataLang stays -1 until a row has been assigned.
        /// </summary>
        protected ObjectData _ObjectData = null;
        protected int _ObjectDataLang = -1;
        /// <summary>
        /// The table prefix found by GetDataPrefix for the current row. It is empty when the row
        /// has no table mapped to "this" or to an empty property.
        /// </summary>
        protected string _Prefix = string.Empty;
        /// <summary>
        /// stejny jako prefix, ale jen malimi znaky, posilat pro lepsi vykon nemusim zvlast
        /// </summary>
        protected string _lPrefix = string.Empty;
        protected string _namePrefix = string.Empty;

        /// <summary>
        /// Filled lazily through GetConfig by the loading and comparing methods, so the first load
        /// pays for the config lookup.
        /// </summary>
        private BusinessObjectConfig _Config = null;
        protected bool _logChangesEnabled = false;
        /// <summary>
        /// Set to true when a column is missing or a value cannot be assigned during loading.
        /// AssignDataFromMicroCore clears it at the start of each load.
        /// </summary>
        private bool _ErrorOnDataLoaded = false;

        protected bool _removeFromCacheDisabled = false;
        bool _saving = false;
        protected List<BaseBusinessObject> _innerObjects = new List<BaseBusinessObject>();
        protected List<BasicCollection> _innerCollections = new List<BasicCollection>();
        bool _restoringSaveState = false;

        /// <summary>
        /// IsSignedAsDeleted is computed from _SaveState, not from this field.
        /// </summary>
        protected bool _IsDeleted = false;

        /// <summary>
        /// Returns the prefix of the table that Data maps to PropertyName. It returns null, not an
        /// empty string, when FindTable finds no such table.
        /// </summary>
        private static string FindPrefix(ObjectData Data, string PropertyName) {
            string Result = null;
            Quaretix.InShop.BusinessLayer.BusinessConfig.MappedTable mtableRecord = Data.FindTable(PropertyName);
            if (mtableRecord != null) {
                Result = mtableRecord.Prefix;
            }
            return Result;
        }

        /// <summary>
        /// Reads one blob column through the GET_BLOB procedure that is configured for fieldName,
        /// and returns null when no such procedure exists. The procedure gets the primary key under
        /// the name from GetPrimaryKeyLabel. For data-protected objects it also gets the core's
        /// encryption flag and the key name. A result other than OK becomes an exception that
        /// carries the key, procedure, id column, field and result in its Data dictionary.
        /// </summary>
        protected Binary LoadBlobData(string fieldName) {
            SimpleProcedure proc = GetProcedure(EnumProcedureTypes.GET_BLOB.ToString(), fieldName);
            if (proc  != null) {
                RESULT_STATE result;
                // The BaseData wrapper shares the Attributes object and serves as the container
                // that ReadObjectByParams fills with the row.
                BaseData data = AssignDataToMicroCore();
                data.Data = null;
                if (data.Data == null) {
                    BaseModule module = Get_Module();
                    SqlParameter[] parameters = new SqlParameter[1];
                    // The parameter array grows from one to three slots only for data-protected
                    // configs. Otherwise indexes 1 and 2 would not exist for the assignments
                    // below.
                    if (_Config.IsDataProtection) {
                        parameters = new SqlParameter[3];
                    }
                    string propKeyParam = GetPrimaryKeyLabel();
                    parameters[0] = new SqlParameter(propKeyParam, PrimaryKey);

                    if (_Config.IsDataProtection) {
                        parameters[1] = new SqlParameter("bitEncryptData", _BusinessCore.IsDataEncrypted);
                        parameters[2] = new SqlParameter("strKeyName", "PersonalDataKey");
                    }
                    bool bKeyOpened = false;
                    string keyName = "PersonalDataKey";
                    string certName = "PersonalDataCert";
                    // The key is opened only when the core encrypts data and this object's config
                    // is data-protected. Data protection alone still sends the flag parameter, but
                    // the procedure then runs without an opened key.
                    if (_BusinessCore.IsDataEncrypted && _Config.IsDataProtection) {
                        _BusinessCore.OpenKey(keyName, certName, _BusinessCore.PersonalDataKeyPassword);
                        bKeyOpened = true;
                    }
                    // The finally block closes the key even when the procedure fails or the
                    // exception below is thrown. It closes the key only if this call opened it.
                    try {
                        result = module.ReadObjectByParams(ref data, proc.SqlName, parameters);

                        if (result != RESULT_STATE.OK) {
                            Exception ex = _BusinessCore.GetExceptionByResult(result, module.LastException);
                            ex.Data.Add("id", PrimaryKey.ToString());
                            ex.Data.Add("ProcedureName", proc.SqlName);
                            ex.Data.Add("IDColumn", propKeyParam);
                            ex.Data.Add("FieldName", fieldName);
                            ex.Data.Add("result", result.ToString());
                            throw ex;
                        }
                        
                        // The first element of the result list must be a byte array. Any other
                        // value, including a database null, yields a null return rather than an
                        // empty Binary.
                        byte[] readValue = ((ArrayList)data.Data)[0] as byte[];
                        if (readValue != null) {
                            return new Binary(readValue);
                        }
                    }
                    finally {
                        if (bKeyOpened) {
                            _BusinessCore.CloseKey(keyName);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Writes a blob through the SET procedure configured for fieldName. Along with the primary
        /// key and the bytes, it sends hashCode under hashFieldName and the byte count under
        /// lengthFieldName. For example, writing 1024 bytes sends 1024 as the length parameter. It
        /// has the same parameter layout, key handling and error reporting as LoadBlobData, with
        /// the encryption parameters moved to slots 4 and 5.
        /// </summary>
        protected Binary WriteBlobData(string fieldName, string hashFieldName, string lengthFieldName, byte[] data, long hashCode) {
            SimpleProcedure proc = GetProcedure(EnumProcedureTypes.SET.ToString(), fieldName);
            if (proc != null) {
                RESULT_STATE result;
                BaseData baseData = AssignDataToMicroCore();
                baseData.Data = null;
                if (baseData.Data == null) {
                    BaseModule module = Get_Module();
                    // Four slots are always needed for key, data, hash and length. Data-protected
                    // configs need six, so the array is reallocated before any slot is filled.
                    SqlParameter[] parameters = new SqlParameter[4];
                    if (_Config.IsDataProtection) {
                        parameters = new SqlParameter[6];
                    }
                    string propKeyParam = GetPrimaryKeyLabel();
                    parameters[0] = new SqlParameter(propKeyParam, PrimaryKey);
                    // data must not be null, because data.Length is read two lines below to fill
                    // the length parameter.
                    parameters[1] = new SqlParameter(fieldName, data);
                    parameters[2] = new SqlParameter(hashFieldName, hashCode);
                    parameters[3] = new SqlParameter(lengthFieldName, data.Length);

                    if (_Config.IsDataProtection) {
                        parameters[4] = new SqlParameter("bitEncryptData", _BusinessCore.IsDataEncrypted);
                        parameters[5] = new SqlParameter("strKeyName", "PersonalDataKey");
                    }

                    bool bKeyOpened = false;
                    string keyName = "PersonalDataKey";
                    string certName = "PersonalDataCert";
                    if (_BusinessCore.IsDataEncrypted && _Config.IsDataProtection) {
                        _BusinessCore.OpenKey(keyName, certName, _BusinessCore.PersonalDataKeyPassword);
                        bKeyOpened = true;
                    }
                    // The key opened above is closed in the finally block whether or not
                    // ExecuteRequest succeeds.
                    try {
                        result = module.ExecuteRequest(proc.SqlName, parameters);
                        if (result != RESULT_STATE.OK) {
                            Exception ex = _BusinessCore.GetExceptionByResult(result, module.LastException);
                            ex.Data.Add("id", PrimaryKey.ToString());
                            ex.Data.Add("ProcedureName", proc.SqlName);
                            ex.Data.Add("IDColumn", propKeyParam);
                            ex.Data.Add("FieldName", fieldName);
                            ex.Data.Add("result", result.ToString());
                            throw ex;
                        }

                        // A Binary is returned only when baseData.Data holds a list whose first
                        // item is a byte array. Otherwise the method returns null.
                        byte[] readValue = baseData.Data != null ? ((ArrayList)baseData.Data)[0] as byte[] : null;
                        if (readValue != null) {
                            return new Binary(readValue);
                        }

                    }
                    finally {
                        if (bKeyOpened) {
                            _BusinessCore.CloseKey(keyName);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Delegates to the object's config and resolves the config through GetConfig on every
        /// call, without using the cached _Config.
        /// </summary>
        private string GetGuidColumnName() {
            BusinessObjectConfig objectConfig = GetConfig();
            return objectConfig.GetGuidColumnName();
        }

        bool _ObjectNotValid = false;

        public event ChangeStateHandler OnSave;

        /// <summary>
        /// Chooses which module runs the blob procedures. Subclasses that override it redirect
        /// those calls to another module.
        /// </summary>
        protected virtual Quaretix.InShop.MicroCore.BaseModule Get_Module() {
            return _BusinessCore.MicroCore.Bases.BaseModule;
        }

        /// <summary>
        /// The prefix and its lowercase copy must be set before AssignDataFromObjectData runs. That
        /// method builds every column key from _lPrefix, so with a stale prefix it would look up
        /// the previous row's columns.
        /// </summary>
        protected void AssignDataFromMicroCore(BaseData inData) {
            _ErrorOnDataLoaded = false;
            _ObjectData = inData.Data;
            _ObjectDataLang = inData.IDLanguage;
            _Prefix = GetDataPrefix(inData);
            _lPrefix = _Prefix.ToLower();
            AssignDataFromObjectData(inData.Data);
        }

        /// <summary>
        /// Takes the prefix of the first table whose Property is "this" or empty. With no such
        /// table it returns "", which makes all column keys unprefixed.
        /// </summary>
        protected static string GetDataPrefix(BaseData inData) {
            string sPrefix = "";
            for (int i = 0; i < inData.Data.Tables.Count; i++) {
                if (inData.Data.Tables[i].Property.CompareTo("this") == 0 || inData.Data.Tables[i].Property.CompareTo(String.Empty) == 0) {
                    sPrefix = inData.Data.Tables[i].Prefix;
                    break;
                }
            }
            return sPrefix;
        }

        /// <summary>
        /// Packs the current Attributes object into a new BaseData for calls into the module layer.
        /// </summary>
        protected BaseData AssignDataToMicroCore() {
            BaseData Data = new BaseData();
            Data.Attributes = Attributes;
            return Data;
        }

        /// <summary>
        /// Loads a single attribute by name, not the whole row. The field name is matched
        /// case-insensitively among the public instance fields of Attributes. The row key is the
        /// lowercased "prefix_" plus the column's LName, with no separator when the prefix is
        /// empty.
        /// </summary>
        private void GetValueFromDataObject(string prefix, string property, ObjectData data) {
            Type typeOfAttributes = Attributes.GetType();
            FieldInfo fieldInfo = typeOfAttributes.GetField(property, BindingFlags.Instance | BindingFlags.IgnoreCase | BindingFlags.Public);
            if (fieldInfo == null) {
                throw new EConfigMissing(string.Format("Missing definition of field {0}", property));
            }

            // A null config after the lazy lookup is reported as a missing primary key definition
            // for this type.
            if (_Config == null)
                _Config = GetConfig();

            if (_Config == null) {
                throw new EConfigMissing("Missing definition of PrimaryKey " + GetType().Name);
            }

            MappedColumn col = _Config.FindColumn(property);
            if (col == null) {
                _ErrorOnDataLoaded = true;
                throw new EAttributesMissing("Missing " + property + " Attribute in Config File. MappedColumn not found");
            }
            try {
                // For prefix "Item" and a column whose LName is "name", the key becomes
                // "item_name". An empty prefix leaves just "name".
                string pref = prefix == string.Empty ? prefix : prefix + "_";
                pref = pref.ToLower();
                int fieldIndex;
                if (!data.ColumnMapping.TryGetValue(pref + col.LName, out fieldIndex)) {
                    throw new EAttributesMissing("Missing " + property + " Attribute in RecordSet for class " + GetType().Name);
                }
                
                SetAttributeValue(fieldInfo, data[fieldIndex]);
            }
            catch (EAttributesMissing) {
                throw;
            }
            catch (Exception e) {
                _BusinessCore.MicroCore.WriteError(e, 1);
                _ErrorOnDataLoaded = true;
                throw new EAttributesMissing("Missing " + property + " Attribute in RecordSet", e);
            }
        }

        /// <summary>
        /// The default returns all public fields of the Attributes type. Subclasses can return a
        /// narrower set or EnhFieldInfo wrappers that carry their own lowercase column name.
        /// </summary>
        protected virtual IEnumerable<FieldInfo> GetAttributeFields() {
            Type typeOfAttributes = Attributes.GetType();
            return typeOfAttributes.GetFields();
        }


        /// <summary>
        /// returns -1 when attribute is not found
        /// </summary>
        /// <param name="inConfig"></param>
        /// <param name="inObjectData"></param>
        /// <param name="ParentPropertyName"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        internal static int GetAttributeColumnIndex(BusinessObjectConfig confg, ObjectData inObjectData, string ParentPropertyName, string attributeName) {
            // The "*" key format here matches the cached keys written by AssignDataFromObjectData,
            // so both methods share one cache in the row's ColumnMapping.
            int IndexOfValueInData = -1;
            MappedColumn col = null;
            object readedObject = null;
            string sPref = string.Empty;
            string sColA = string.Empty;

            #region Parse parameters
            sColA = attributeName.ToLower();
            bool hasPrefix = false;
            string sPrefA = string.Empty;
            if (ParentPropertyName != null)
                sPrefA = ParentPropertyName.ToLower();
            if (!string.IsNullOrEmpty(sPrefA)) {
                sPref = sPrefA + "_";
                hasPrefix = true;
            }
            #endregion


            #region Find column definition by it's name
            // For parent property "Product" and attribute "Name", the cached key is
            // "*product_name". Without a parent it is "*name".
            string findKey = "*" + sPref + sColA;
            if (!inObjectData.ColumnMapping.TryGetValue(findKey, out IndexOfValueInData)) {
                // column was not found in the mapping, find the column definition in config and try to find it there directly based on the column name
                col = confg.FindLowercaseColumn(sColA);
                if (col == null) {
                    throw new EAttributesMissing("Missing " + attributeName + " Attribute in Config File");
                }
                // The retry uses the config's LName, which can differ from the attribute name. The
                // hit is then stored under the starred key, so later calls find it in one lookup.
                string findKeyRetry;
                if (hasPrefix)
                    findKeyRetry = sPref + col.LName;
                else
                    findKeyRetry = col.LName;

                if (!inObjectData.ColumnMapping.TryGetValue(findKeyRetry, out IndexOfValueInData)) {
                    return -1;
                }
                else {
                    // add it to mapping to speed things up on next call
                    inObjectData.ColumnMapping.Add(findKey, IndexOfValueInData);
                    return IndexOfValueInData;
                }
            }
            else {
                return IndexOfValueInData;
            }
            #endregion
        }



        /// <summary>
        /// Fills every attribute field from one result row and marks the object UNCHANGED only
        /// after all fields are assigned. Each field's column index is looked up first under a
        /// cached "*prefix_column" key. On a miss it is resolved from the config, and the found
        /// index is added to ColumnMapping so the next row with the same mapping skips the config.
        /// Missing columns throw unless the column is optional, or the row is short data and the
        /// column is not required.
        /// </summary>
        protected virtual void AssignDataFromObjectData(ObjectData inObjectData) {
            if (_Config == null)
                _Config = GetConfig();

            string pref = string.Empty;
            string attributeName = string.Empty;
            string sCol = string.Empty;
            Type typeOfAttributes = null;
            IEnumerable<FieldInfo> fields = null;

            // An override that returns null falls back to all public fields of Attributes.
            fields = GetAttributeFields();
            if (fields == null) {
                typeOfAttributes = Attributes.GetType();
                fields = typeOfAttributes.GetFields();
            }


            int IndexOfValueInData = -1;
            int IndexOfDecryptedValueInData = -1;
            int len = 0;
            if (fields is FieldInfo[])
                len = (fields as FieldInfo[]).Length - 1;
            pref = _lPrefix;
            bool isPrefixed = false;
            // Only a non-empty prefix gets the trailing underscore, so "item" becomes "item_" and
            // an empty prefix adds nothing to column keys.
            if (pref != string.Empty) {
                pref = pref + "_";
                isPrefixed = true;
            }


            BusinessObjectConfig cfg = null;
            bool isEcnrypted = false;

            bool hasEncyptionSupport = false;
            // Encryption handling turns on only when the core encrypts data, the config uses
            // encryption, and the row has a "bitencrypted" column under the current prefix. The
            // row's own value in that column then decides whether decrypted columns are preferred.
            if (_BusinessCore.IsDataEncrypted && _Config.UsesDataEncryption) {
                // prepare indexes for encrypted columns
                // mame na strance sloupec bitEncrypted?
                if (inObjectData.ColumnMapping.ContainsKey(pref + "bitencrypted")) {
                    hasEncyptionSupport = true;

                    // zjistit, jestli je radek sifrovany
                    int bitEncryptedIndex = inObjectData.ColumnMapping[pref + "bitencrypted"];
                    bool isEncryptedRow = Convert.ToBoolean(inObjectData[bitEncryptedIndex]);
                    if (isEncryptedRow) {
                        // je stranka sifrovana?
                        isEcnrypted = true;
                    }
                }
            }

            foreach (FieldInfo fInfo in fields) {
                IndexOfValueInData = -1;
                IndexOfDecryptedValueInData = -1;

                attributeName = fInfo.Name;
                // For EnhFieldInfo wrappers the value is assigned to the wrapped Source field,
                // while the column name comes from the wrapper's LName.
                var realFieldInfo = fInfo;
                string colName = string.Empty;
                if (fInfo is EnhFieldInfo) {
                    colName = (fInfo as EnhFieldInfo).LName;
                    realFieldInfo = (fInfo as EnhFieldInfo).Source;
                }
                else {
                    colName = fInfo.GetFieldLName();
                }


                MappedColumn col = null;
                // With prefix "item_" and column "price", the cached keys are "*item_price" and,
                // with encryption support, "*item_price_dec".
                string key = "*" + pref + colName;
                string keyDecr = string.Empty;
                if (hasEncyptionSupport)
                    keyDecr = key + "_dec";

                if (!inObjectData.ColumnMapping.TryGetValue(key, out IndexOfValueInData)) {
                    IndexOfValueInData = -1;
                }

                if (isEcnrypted) {
                    if (!inObjectData.ColumnMapping.TryGetValue(keyDecr, out IndexOfDecryptedValueInData)) {
                        IndexOfDecryptedValueInData = -1;
                    }
                }

                // A negative index means no cached mapping exists yet, so the column is resolved
                // from the config. A missing config column is a hard error that names the class
                // and query.
                if (IndexOfValueInData < 0) {
                    if (cfg == null) {
                        cfg = GetConfig();
                    }
                    col = cfg.FindLowercaseColumn(colName);
                    if (col == null) {
                        _ErrorOnDataLoaded = true;
                        throw new EAttributesMissing("Missing " + attributeName + " Attribute in Config File for class " + GetType().Name + ", Query: " + inObjectData.QueryConfigName);
                    }


                    // kontrola, jestli nemam sloupec v DB jemnem pref_attr
                    string sColumnName;
                    string sColumnNameDecr = string.Empty;

                    if (isPrefixed)
                        sColumnName = pref + col.LName;
                    else
                        sColumnName = col.LName;

                    // The decrypted twin is looked up under the real column name plus
                    // "_decrypted". Its index is later cached under the shorter "_dec" key built
                    // above.
                    if (hasEncyptionSupport) {
                        if (inObjectData.ColumnMapping.ContainsKey(sColumnName + "_decrypted")) {
                            sColumnNameDecr = sColumnName + "_decrypted";

                            // máme sloupec decrypted - přečteme jeho index
                            if (!inObjectData.ColumnMapping.TryGetValue(sColumnNameDecr, out IndexOfDecryptedValueInData)) {
                                IndexOfDecryptedValueInData = -1;
                            }
                        }
                    }

                    if (!inObjectData.ColumnMapping.TryGetValue(sColumnName, out IndexOfValueInData)) {
                        IndexOfValueInData = -1;
                    }

                    if (IndexOfValueInData != -1) {
                        // The ColumnMapping dictionary can be shared by rows of the same query, so
                        // additions are made under its lock. The ContainsKey checks keep a second
                        // writer from failing on a duplicate key.
                        lock (inObjectData.ColumnMapping) {
                            if (!inObjectData.ColumnMapping.ContainsKey(key))
                                inObjectData.ColumnMapping.Add(key, IndexOfValueInData);

                            if (hasEncyptionSupport && IndexOfDecryptedValueInData > -1) {
                                if (!inObjectData.ColumnMapping.ContainsKey(keyDecr))
                                    inObjectData.ColumnMapping.Add(keyDecr, IndexOfDecryptedValueInData);
                            }
                        }
                    }
                }

                try {
                    if (IndexOfValueInData < 0) {
                        // col is set whenever the index is still negative here, because the lookup
                        // branch above either found the config column or threw.
                        System.Diagnostics.Debug.Assert(col != null, "Chyba: mCol je prazdny");
                        // Optional columns never throw. Otherwise a required column throws, and a
                        // non-required column throws only when the row is not short data. For
                        // example, a non-required column missing from an OnlyShortData row is
                        // assigned null.
                        if (!(col.IsOptional) && (col.Required || !inObjectData.OnlyShortData)) {
                            if (this is ISObject)
                                throw new Exception(String.Format("ColumnMapping does not contain {0} in isobject query: [{1} {2}]", pref + col.Name, inObjectData.QueryConfigName, inObjectData.TablesToStr()));
                            else
                                throw new Exception(String.Format("ColumnMapping does not contain {0} in object {1}, query: {2}", pref + col.Name, GetType().Name, inObjectData.QueryConfigName));
                        }
                        else {
                            IndexOfValueInData = -1;
                        }
                    }

                    if (IndexOfValueInData > -1) {

                        // jestli je radek sifrovany a diky tomu mam jeste priznak odsifrovane hodnoty, tak ji dosadim
                        object columnValue = null;
                        // An encrypted row takes the decrypted value when its column exists and is
                        // not null. Otherwise the raw column value is used, so unencrypted rows
                        // and empty decryptions fall back to the stored value.
                        if (isEcnrypted && IndexOfDecryptedValueInData != -1)
                            columnValue = inObjectData[IndexOfDecryptedValueInData];

                        // jestlize NENI zaslan priznak odsifrovane hodnoty nebo je nevyresena v neodsifrovane hodnote, tak pouziji default hodnotu
                        if (!isEcnrypted || columnValue == null || columnValue == DBNull.Value)
                            columnValue = inObjectData[IndexOfValueInData];

                        SetAttributeValue(realFieldInfo, columnValue);
                    }
                    else {
                        // A missing but permitted column goes through SetAttributeValue with null,
                        // so the field receives its type's empty value instead of keeping an old
                        // one.
                        SetAttributeValue(realFieldInfo, null);
                    }
                }
                catch (Exception e) {
                    _BusinessCore.MicroCore.WriteError(e, 1);
                    _ErrorOnDataLoaded = true;
                    string dataInfo = string.Format("query:{3}; fields:{0}; mappings:{1}; columns:{2}", inObjectData.Count, inObjectData.ColumnMapping.Count, inObjectData.ColumnsToStr(), inObjectData.QueryConfigName);
                    string objInfo = GetType().ToString();
                    Exception ex = new EAttributesMissing("Missing " + attributeName + "Attribute in RecordSet For Object " + objInfo + " (" + inObjectData.TablesToStr() + ")\n" + dataInfo);
                    _BusinessCore.MicroCore.WriteError(ex, 1);
                    throw ex;
                }
            }

            // Reached only when every field was assigned, because any failure in the loop throws
            // before this point.
            _SaveState = EnumSaveState.UNCHANGED;
        }

        /// <summary>
        /// Two different instances are equal only when they have the same runtime type and the same
        /// primary key, and that key is not Int32.MinValue. Two unsaved objects of one type are
        /// therefore never equal unless they are the same reference.
        /// </summary>
        public virtual bool Compare(BaseBusinessObject CompareObject) {
            if (CompareObject == this) {
                return true;
            }
            else if (CompareObject == null) {
                return false;
            }
            else if (CompareObject.GetType() != this.GetType()) {
                return false;
            }
            else {
                if (CompareObject.PrimaryKey != Int32.MinValue) {
                    if (CompareObject.PrimaryKey == this.PrimaryKey) {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Runs AssignObjects first. Then it checks every primary-key column that is linked to a
        /// property by foreign key, and throws EPrimaryObjectsNotAssigned naming the field when its
        /// integer value is still Int32.MinValue. Such fields must be int for the cast to succeed.
        /// </summary>
        protected virtual void ComparePrimaryKeyObjects(BaseBusinessObject CompareObject) {
            if (_Config == null)
                _Config = GetConfig();

            AssignObjects();

            FieldInfo fInfo = null;
            foreach (MappedColumn mCol in _Config.MappedColumns) {
                if (mCol.IsPrimaryKey) {
                    if (mCol.AssocPropertyByForeignKey != string.Empty) {
                        fInfo = Attributes.GetType().GetField(mCol.Property, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
                        if ((int)fInfo.GetValue(Attributes) == Int32.MinValue) {
                            throw new EPrimaryObjectsNotAssigned(fInfo.Name);
                        }
                    }
                }
            }
        }

        protected virtual void SetAttributeValue(FieldInfo fInfo, object colData) {
            // Null and DBNull are replaced by a per-type empty value: Int32.MinValue for int, 0
            // for short, DBEngine.DATETIME_NULL_VALUE for DateTime, "" for string, false for bool,
            // null for bool?. Fields of any other type keep their current value.
            if (!(colData is int) && !(colData is string) && ((colData == DBNull.Value || colData == null))) {
                switch (Type.GetTypeCode(fInfo.FieldType)) {
                case TypeCode.Int32:
                    fInfo.SetValue(Attributes, Int32.MinValue);
                    break;
                case TypeCode.Int16:
                    fInfo.SetValue(Attributes, (short)0);
                    break;
                case TypeCode.DateTime:
                    fInfo.SetValue(Attributes, DBEngine.DATETIME_NULL_VALUE);
                    break;
                case TypeCode.String:
                    fInfo.SetValue(Attributes, string.Empty);
                    break;
                case TypeCode.Boolean:
                    fInfo.SetValue(Attributes, false);
                    break;
                default:
                    if (fInfo.FieldType == typeof(bool?)) {
                        fInfo.SetValue(Attributes, null);
                    }
                    break;
                }
            }
            else {
                // zamerne bylo definovano bitA (obsazeno - false) - byl nacitan z db false a zobrazoval se jako null
                // kvuli tomuhle patchi
                if (fInfo.FieldType == typeof(bool?)) {
                    // The value must be a boxed bool here. Any other non-null type makes this cast
                    // throw, and the loader reports that as a missing attribute.
                    bool? val = new bool?((bool)colData);
                    fInfo.SetValue(Attributes, val);
                }
                else {
                    object val = colData;

                    // Values whose runtime type differs from the field type are converted. For
                    // example, a long 42 read into an int field becomes int 42, and a value out of
                    // the int range throws an OverflowException.
                    if (colData != null && colData.GetType() != fInfo.FieldType) {
                        val = System.Convert.ChangeType(colData, fInfo.FieldType);
                    }
                    
                    fInfo.SetValue(Attributes, val);
                }
            }
        }

        /// <summary>
        /// Walks a dotted path such as "Customer.Address.City" from this object. It reads each
        /// intermediate property value, then calls SetPInfoValue on the last segment's property
        /// with the owning object. A null intermediate value throws EObjectIsNull naming that
        /// segment.
        /// </summary>
        public virtual void SetValue(string Name, object NewValue) {
            char[] sep = new char[] { '.' };

            // Empty segments are dropped, so "A..B" behaves like "A.B".
            string[] fields = Name.Split(sep, StringSplitOptions.RemoveEmptyEntries);

            string pName = string.Empty;
            object tmpObj = this;
            PropertyInfo pInfo = null;
            object finObj = null;
            for (int i = 0; i < fields.Length; i++) {
                pName = fields[i].Trim();
                pInfo = GetPropertyInfo(tmpObj, pName);
                if (i == fields.Length - 1) {
                    SetPInfoValue(pInfo, tmpObj, NewValue, null);
                }
                else {
                    if (GetPropertyInfo(tmpObj, pName) != null)
                        finObj = GetObject(tmpObj, pName);
                    if (finObj == null)
                        throw new EObjectIsNull(pName);
                    tmpObj = finObj;
                }
            }
        }

        /// <summary>
        /// Resolves a dotted path that may contain indexers. For "Items[2].Name", segment
        /// "Items[2]" reads Items and takes element 2 when 2 is below Count, then reads Name from
        /// that element. An out-of-range index, an unknown segment or any null value ends the walk,
        /// and the method returns null. Calls that take over 100 ms are logged with their path and
        /// duration.
        /// </summary>
        public virtual object GetValue(string Name) {
            DateTime startTime = DateTime.Now;

            char[] sep = new char[] { '.' };

            string[] fields = Name.Split(sep, StringSplitOptions.RemoveEmptyEntries);

            string pName = string.Empty;
            object tmpObj = this;
            object finObj = null;


            for (int i = 0; i < fields.Length; i++) {
                pName = fields[i].Trim();

                int index = -1;
                string strIndex = string.Empty;
                if (pName.EndsWith("]")) {
                    // A numeric indexer like "[2]" is tried first. Only when it does not parse as
                    // an int is the bracket text taken as a string key, as in "Items[abc]".
                    index = GetIndexFromPropertyName(ref pName);
                    if (index == -1)
                        strIndex = GetStrIndexFromPropertyName(ref pName);
                }


                if (GetPropertyInfo(tmpObj, pName) != null) {
                    finObj = GetObject(tmpObj, pName);
                    if ((finObj is InShopCollection) && (index != -1 || !string.IsNullOrEmpty(strIndex))) {
                        InShopCollection coll = finObj as InShopCollection;
                        if (index > -1 && index < coll.Count) {
                            finObj = coll[index];
                        }
                        else if (!string.IsNullOrEmpty(strIndex) && (coll.Count > 0)) {
                            // String keys are applied through a public indexer named Item that
                            // takes one string parameter. If the collection has none, finObj stays
                            // the whole collection.
                            PropertyInfo pp = coll.GetType().GetProperty("Item", new Type[] { typeof(string) });
                            if (pp != null) {
                                finObj = pp.GetValue(coll, new object[] { strIndex });
                            }
                        }
                        else
                            finObj = null;
                    }
                    else if (!string.IsNullOrEmpty(strIndex) && finObj != null) {
                        PropertyInfo pp = finObj.GetType().GetProperty("Item", new Type[] { typeof(string) });
                        if (pp != null) {
                            finObj = pp.GetValue(finObj, new object[] { strIndex });
                        }
                    }
                }
                else {
                    if (tmpObj is BaseBusinessObject) {
                        BaseBusinessObject tmpBus = tmpObj as BaseBusinessObject;
                        // An unknown segment that names a constraint returns that constraint's
                        // value at once, and the rest of the path is ignored.
                        if (tmpBus.HasConstraint(pName))
                            return tmpBus.GetConstraintValue(pName);
                    }

                    finObj = null;
                    if (pName.ToLower().StartsWith("constraint:"))
                        if (tmpObj is BaseBusinessObject) {
                            // Eleven characters is the length of "constraint:", so
                            // "constraint:Max" looks up the constraint "Max".
                            string ConstraintName = pName.Substring(11);
                            BaseBusinessObject tmpBus = tmpObj as BaseBusinessObject;
                            finObj = tmpBus.GetConstraintValue(ConstraintName);
                        }

                }
                if (finObj == null) {
                    break;
                }
                else {
                    tmpObj = finObj;
                }
            }
            TimeSpan delta = DateTime.Now - startTime;
            if (delta.TotalMilliseconds > 100d)
                LogEvaluateTag(Name, delta.TotalMilliseconds);
            return finObj;
        }

        /// <summary>
        /// Splits "Items[abc]" into the property name "Items", written back through ref, and the
        /// returned key "abc". A name without brackets returns an empty string and stays unchanged.
        /// </summary>
        private static string GetStrIndexFromPropertyName(ref string property) {
            int idxB = property.IndexOf('[');
            if (idxB == -1 || !property.EndsWith("]"))
                return string.Empty;

            string strIndex = property.Substring(idxB);
            string tmpPropName = property.Substring(0, idxB);
            strIndex = strIndex.Substring(1, strIndex.Length - 2);


            property = tmpPropName;
            return strIndex;

        }
        /// <summary>
        /// Returns the integer inside the trailing brackets and strips it from the name. When the
        /// text is not an integer it returns -1 and leaves the name unchanged, so
        /// GetStrIndexFromPropertyName can still parse it.
        /// </summary>
        private static int GetIndexFromPropertyName(ref string property) {
            int idxB = property.IndexOf('[');
            if (idxB == -1 || !property.EndsWith("]"))
                return -1;

            string index = property.Substring(idxB);
            string tmpPropName = property.Substring(0, idxB);
            index = index.Substring(1, index.Length - 2);

            int intIndex = -1;
            if (int.TryParse(index, out intIndex))
                property = tmpPropName;
            else
                intIndex = -1;
            return intIndex;
        }

        /// <summary>
        /// Follows a dotted path through declared property types only, without reading any values.
        /// It returns the last segment's PropertyInfo, or null as soon as a segment is not found.
        /// </summary>
        public PropertyInfo GetPropertyInfoEx(string Name) {
            char[] sep = new char[] { '.' };

            string[] fields = Name.Split(sep, StringSplitOptions.RemoveEmptyEntries);

            string pName = string.Empty;

            Type pType = GetType();
            PropertyInfo pInfo = null;
            for (int i = 0; i < fields.Length; i++) {
                pName = fields[i].Trim();
                pInfo = GetPropertyInfoEx(pType, fields[i]);
                if (pInfo == null) {
                    break;
                }
                else {
                    pType = pInfo.PropertyType;
                }
            }
            return pInfo;
        }

        /// <summary>
        /// vraci property info pro cast jmena property
        /// </summary>
        /// <param name="ParentObject"></param>
        /// <param name="Name"></param>
        /// <returns></returns>
        public PropertyInfo GetPropertyInfoEx(System.Type ParentObject, string Name) {
            // Type.GetProperty throws AmbiguousMatchException, among others, when ignoring case
            // matches more than one property. The type and property name are added to the
            // exception's Data before it is rethrown unchanged.
            try {
                return ParentObject.GetProperty(Name, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
            }
            catch (Exception ex) {
                ex.Data.Add("Type", ParentObject.Name);
                ex.Data.Add("PropertyName", Name);
                throw;
            }
        }

        /// <summary>
        /// Writes a log-file record at priority LOG_PRIORITY_OF_TAG that holds the path and elapsed
        /// milliseconds, tagged with the current session's account id.
        /// </summary>
        private void LogEvaluateTag(string Name, double msec) {
            MessageLogRequest aMessage = new MessageLogRequest(LOG_PRIORITY_OF_TAG, "Function GetValue: " + Name + " : total time:" + msec.ToString());
            aMessage.LogFileID = LogFileIdentifier.File;
            aMessage.RequestType = LogRequestType.WriteLogRecord;
            aMessage.UserID = _BusinessCore.UserSession.IDAccount;
            _BusinessCore.LogModule.WriteMessage(aMessage);
        }

        /// <summary>
        /// Returns the type of the last segment of a dotted path, starting from parentType. An
        /// unknown segment throws EPropertyNotFound from GetPropertyTypeIn; it does not return
        /// null.
        /// </summary>
        public static System.Type GetPropertyType(System.Type parentType, string Name) {
            char[] sep = new char[] { '.' };

            string[] fields = Name.Split(sep, StringSplitOptions.RemoveEmptyEntries);

            string pName = string.Empty;

            System.Type pType = null;
            for (int i = 0; i < fields.Length; i++) {
                pName = fields[i].Trim();
                pType = GetPropertyTypeIn(parentType, pName);
                if (pType == null) {
                    break;
                }
                else {
                    parentType = pType;
                }
            }
            return pType;
        }

        /// <summary>
        /// Same walk as GetPropertyType, but an unknown segment makes it return null instead of
        /// throwing.
        /// </summary>
        public static System.Type GetPropertyTypeEx(System.Type parentType, string Name) {
            char[] sep = new char[] { '.' };

            string[] fields = Name.Split(sep, StringSplitOptions.RemoveEmptyEntries);

            string pName = string.Empty;

            System.Type pType = null;
            for (int i = 0; i < fields.Length; i++) {
                pName = fields[i].Trim();
                pType = GetPropertyTypeInEx(parentType, pName);
                if (pType == null) {
                    break;
                }
                else {
                    parentType = pType;
                }
            }
            return pType;
        }

        private static System.Type GetPropertyTypeInEx(System.Type ParentType, string Name) {
            System.Type pType = null;
            PropertyInfo pInfo = ParentType.GetProperty(Name, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
            if (pInfo != null)
                pType = pInfo.PropertyType;
            else {
                pType = null;
            }
            return pType;
        }

        /// <summary>
        /// Throws EPropertyNotFound with the parent type's name and the segment name in Data when
        /// the property does not exist.
        /// </summary>
        private static System.Type GetPropertyTypeIn(System.Type ParentType, string Name) {
            System.Type pType = null;
            PropertyInfo pInfo = ParentType.GetProperty(Name, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
            if (pInfo != null)
                pType = pInfo.PropertyType;
            else {
                EPropertyNotFound ex = new EPropertyNotFound();
                ex.Data.Add("ParentType", ParentType.Name);
                ex.Data.Add("Name", Name);
                throw ex;
            }
            return pType;
        }

        /// <summary>
        /// Returns null for a missing or write-only property instead of throwing, unlike the string
        /// overload below.
        /// </summary>
        protected object GetObject(object parentObject, PropertyInfo pInfo) {
            object obj = null;
            if (pInfo != null && pInfo.CanRead)
                obj = pInfo.GetValue(parentObject, null);
            return obj;
        }

        /// <summary>
        /// Throws EPropertyNotFound when the property cannot be found or cannot be read, so the
        /// callers in SetValue and GetValue never treat a missing property as a null value.
        /// </summary>
        protected virtual object GetObject(object parentObject, string name) {
            object obj = null;
            PropertyInfo tmpPInfo = GetPropertyInfo(parentObject, name);
            if (tmpPInfo != null && tmpPInfo.CanRead)
                obj = tmpPInfo.GetValue(parentObject, null);
            else {
                EPropertyNotFound ex = new EPropertyNotFound(name);
                ex.Data.Add("name", name);
                throw ex;
            }
            return obj;
        }

        /// <summary>
        /// PrepareForUpdate runs before the state changes. ForceDelete picks FORCEDELETED over
        /// DELETED, and the method always returns true.
        /// </summary>
        public virtual bool SignedAsDeleted(bool ForceDelete = false) {
            PrepareForUpdate();
            if (ForceDelete)
                _SaveState = EnumSaveState.FORCEDELETED;
            else
                _SaveState = EnumSaveState.DELETED;
            return true;
        }

        public bool IsSignedAsDeleted {
            get {
                return (_SaveState == EnumSaveState.FORCEDELETED || _SaveState == EnumSaveState.DELETED);
            }
        }

        /// <summary>
        /// Only the two deleted states are reset to UNCHANGED. INSERTED, UNREAD and other states
        /// are left as they are, so calling this on a new object does not make it look already
        /// saved.
        /// </summary>
        public void ResetDeleted() {
            if (_SaveState == EnumSaveState.FORCEDELETED || _SaveState == EnumSaveState.DELETED)
                _SaveState = EnumSaveState.UNCHANGED;
        }

        private SaveInfos _SaveInfos = null;

        protected SaveInfos _PropsSaveInfos = null;
        protected BaseIdentity _Identity = null;

    }
}
