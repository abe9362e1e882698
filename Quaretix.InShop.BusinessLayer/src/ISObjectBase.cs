using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Base of the business objects that own an ISObject row (external ID, nest, change marks,
    /// URL references). The object's own row keeps the link in its IDISObject field; a new
    /// object creates its ISObject and saves it first, so the link is known when its row is
    /// written.
    /// </summary>
    public abstract class ISObjectBase : BaseBusinessObject
    {
        public delegate void AfterSaveHandler(int Key, EnumSaveState actionState, Type objectType, int? ParentID);

        /// <summary>
        /// Property names of the files held in the ISObject's URL references, as GetPictureInfos
        /// reports them: "FILE&amp;&amp;refer guid&amp;&amp;file[&amp;&amp;language]" and
        /// "ICON&amp;&amp;refer guid".
        /// </summary>
        private const string FILE_PROPERTY = "FILE&&";
        private const string ICON_PROPERTY = "ICON&&";
        private const string DRAFT_SUFFIX = "_draft";

        protected ISObject _ISObject;
        private bool _changeMarkDisabled;
        private bool _partiallyUpdated;
        private Dictionary<Type, List<string>> _missingKeys;

        #region Constructors

        protected ISObjectBase() : base() { }

        protected ISObjectBase(BusinessCore inBusinessCore) : base(inBusinessCore) { }

        protected ISObjectBase(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

        protected ISObjectBase(BusinessCore inBusinessCore, long PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

        internal ISObjectBase(BusinessCore inBusinessCore, int PrimaryKey, Language inpLanguage) : base(inBusinessCore, PrimaryKey, inpLanguage) { }

        protected ISObjectBase(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

        protected ISObjectBase(BusinessCore inBusinessCore, ObjectAttributes objAttrs) : base(inBusinessCore, objAttrs) { }

        /// <summary>
        /// A new object of the given ISObject type, owned by the user's nest.
        /// </summary>
        protected ISObjectBase(int isObjectType, BusinessCore inBusinessCore) : base(inBusinessCore)
        {
            AssignISObject(new ISObject(isObjectType, inBusinessCore));
        }

        /// <summary>
        /// Loads the object whose ISObject has the external ID in the nest. When there is none, a
        /// new object carrying that external ID is made, or EdbItmNotExists is thrown when
        /// InvokeErrorOnMissing is set.
        /// </summary>
        protected ISObjectBase(int isObjectType, BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base(inBusinessCore)
        {
            long pk = FindPrimaryKeyByExternalID(inExternalID, NestID);
            if (pk != long.MinValue)
            {
                _SaveState = EnumSaveState.UNREAD;
                if (Attributes.IsLongPrimaryKey)
                    LoadByPrimaryKey(pk);
                else
                    LoadByPrimaryKey((int)pk);
            }
            else if (InvokeErrorOnMissing)
            {
                Exception e = new EdbItmNotExists(GetType().Name + " with external ID '" + inExternalID + "' not found");
                e.Data.Add("ExternalID", inExternalID);
                e.Data.Add("IDNest", NestID);
                throw e;
            }
            else
                AssignISObject(new ISObject(isObjectType, inBusinessCore, inExternalID, NestID));
        }

        /// <summary>
        /// Loads the object by its code (READBYCODE procedure of the object's config).
        /// </summary>
        protected ISObjectBase(int isObjectType, BusinessCore inBusinessCore, string code) : base(inBusinessCore)
        {
            LoadByCode(code, (short?)null);
        }

        /// <summary>
        /// Loads the object by its type and code (READBYCODE procedure of the object's config).
        /// </summary>
        protected ISObjectBase(int isObjectType, BusinessCore inBusinessCore, short type, string code) : base(inBusinessCore)
        {
            LoadByCode(code, type);
        }

        #endregion

        #region ISObject

        private ISObjectBaseAttributes ISAttributes
        {
            get { return (ISObjectBaseAttributes)Attributes; }
        }

        private void AssignISObject(ISObject isObject)
        {
            _ISObject = isObject;
            _ISObject.Owner = this;
        }

        /// <summary>
        /// The ISObject row of this object: taken from the row data when the query joined it,
        /// else loaded by IDISObject.
        /// </summary>
        public ISObject ISObject
        {
            get
            {
                if (_ISObject == null)
                {
                    CheckAttributes("IDISObject");
                    ISObject isObject = null;
                    if (_ObjectData != null)
                    {
                        bool isNull;
                        isObject = CreateISObject(GetThisPropertyName(), out isNull);
                    }
                    if (isObject == null && ISAttributes.IDISObject > 0)
                        isObject = new ISObject(_BusinessCore, ISAttributes.IDISObject);
                    if (isObject != null)
                        AssignISObject(isObject);
                }
                return _ISObject;
            }
        }

        public bool ISObjectAssigned
        {
            get { return _ISObject != null; }
        }

        public int IDISObject
        {
            get
            {
                CheckAttributes("IDISObject");
                if (ISAttributes.IDISObject <= 0 && _ISObject != null)
                    return _ISObject.IDISObject;
                return ISAttributes.IDISObject;
            }
        }

        public string UniqueID
        {
            get { return ISObject.ExternalID; }
        }

        public string TextID
        {
            get { return ISObject.TextID; }
            set { ISObject.TextID = value; }
        }

        public DateTime ChangedOn
        {
            get { return ISObject.ChangedOn; }
        }

        public virtual DateTime LastModification
        {
            get { return ISObject.ChangedOn; }
        }

        internal virtual DateTime GetLastUpdateTime()
        {
            return ISObject.ChangedOn;
        }

        /// <summary>
        /// True while the object or anything it holds has changes not yet written.
        /// </summary>
        public bool ObjectNotSaved
        {
            get { return GetTotalSaveState() != EnumSaveState.UNCHANGED; }
        }

        /// <summary>
        /// Value the object's file folder is named after; ReferID adds the draft mark.
        /// </summary>
        protected virtual string ReferIDValue
        {
            get { return ISObject.ExternalID; }
        }

        public virtual string ReferID
        {
            get { return ToReferID(ReferIDValue, ISObject.IsDraft); }
        }

        /// <summary>
        /// Folder name for a value: characters invalid in file names become '_', a draft gets
        /// its own folder.
        /// </summary>
        public static string ToReferID(string value, bool isDraft)
        {
            if (value == null) value = string.Empty;
            foreach (char c in System.IO.Path.GetInvalidFileNameChars())
                value = value.Replace(c, '_');
            return isDraft ? value + DRAFT_SUFFIX : value;
        }

        /// <summary>
        /// Text that names the object in import protocols.
        /// </summary>
        public virtual string ProtocolIdentity
        {
            get { return "uid=" + UniqueID; }
        }

        public virtual int? ParentPropertyID
        {
            get { return null; }
        }

        public URLReferenceCollection OtherUrlReferences
        {
            get { return ISObject.OtherUrlReferences; }
            set { ISObject.OtherUrlReferences = value; }
        }

        public URLReferenceCollection ProtectedUrlReferences
        {
            get { return ISObject.ProtectedUrlReferences; }
        }

        /// <summary>
        /// Every URL reference of the object.
        /// </summary>
        public URLReferenceCollection AllUrlReferences
        {
            get { return ISObject.UrlReferences; }
        }

        public bool OtherUrlReferencesFilled
        {
            get { return _ISObject != null && _ISObject.OtherUrlReferencesFilled; }
        }

        public ISObjectToProductInfoCollection InfosToProduct
        {
            get { return ISObject.InfosToProduct; }
        }

        public void EnsureCommHolder()
        {
            ISObject.EnsureCommHolder();
        }

        /// <summary>
        /// Marks the object as changed, so its next save records a change for the exchange.
        /// </summary>
        public void MarkAsSend()
        {
            ISObject.ChangedOn = DateTime.Now;
        }

        /// <summary>
        /// Makes the next save write the object again, though unchanged; with markAsSend it is
        /// also marked as changed for the exchange.
        /// </summary>
        public void AssignForUpdate(bool markAsSend)
        {
            PrepareForUpdate();
            if (markAsSend)
                MarkAsSend();
        }

        /// <summary>
        /// The next saves do not mark the ISObject as changed (imports that must not be sent
        /// back).
        /// </summary>
        public void DisableChangeMark()
        {
            _changeMarkDisabled = true;
        }

        /// <summary>
        /// Marks this object as changed when a dependent object has unsaved changes; returns
        /// whether it did. The base object has no dependants.
        /// </summary>
        public virtual bool MarkAsChangedByDependantISObjectBases()
        {
            return false;
        }

        protected virtual Boolean IsObjectForUpdate()
        {
            return SaveState == EnumSaveState.UPDATED || UpdateRequired();
        }

        public static string GetISObjectTypeNameByType(Type type)
        {
            return type.Name;
        }

        /// <summary>
        /// Drops the keys of indexed properties: "Prices[CZK].Value" gives "Prices.Value".
        /// </summary>
        public static string RemoveKeysFromProperty(string property)
        {
            return Regex.Replace(property, @"\[[^\]]*\]", string.Empty);
        }

        #endregion

        #region Loading

        /// <summary>
        /// Primary key of the object of this type whose ISObject has the external ID in the nest,
        /// long.MinValue when there is none.
        /// </summary>
        private long FindPrimaryKeyByExternalID(string externalID, int nestID)
        {
            BusinessObjectConfig cfg = GetConfig();
            BusinessObjectConfig isoCfg = GetConfig(typeof(ISObject));
            if (cfg == null || isoCfg == null)
                throw new EConfigMissing("Config missing for " + GetType().Name);
            string sql = "SELECT t." + cfg.GetIdentityName() + " FROM " + cfg.SqlTable + " t INNER JOIN " + isoCfg.SqlTable
                + " i ON i." + isoCfg.GetIdentityName() + " = t." + cfg.FindColumn("IDISObject").Name
                + " WHERE i." + isoCfg.FindColumn("ExternalID").Name + " = @ExternalID AND i." + isoCfg.FindColumn("IDNest").Name + " = @IDNest";
            object res = _BusinessCore.DBEngineMod.ExecuteScalar(CommandType.Text, sql,
                new SqlParameter("@ExternalID", externalID), new SqlParameter("@IDNest", nestID));
            if (res == null || res == DBNull.Value)
                return long.MinValue;
            return Convert.ToInt64(res);
        }

        /// <summary>
        /// Loads the object through the READBYCODE procedure with @Code (and @Type when given).
        /// </summary>
        protected void LoadByCode(string code, short? type)
        {
            BaseData md = AssignDataToMicroCore();
            SimpleProcedure sp = GetProcedure("READBYCODE");
            List<SqlParameter> parms = new List<SqlParameter>();
            parms.Add(new SqlParameter("@Code", code));
            if (type != null)
                parms.Add(new SqlParameter("@Type", type.Value));
            BaseModule module = Get_Module();
            RESULT_STATE res = module.ReadObjectByParams(ref md, sp.SqlName, parms.ToArray());
            if (res != RESULT_STATE.OK)
            {
                Exception e = _BusinessCore.GetExceptionByResult(res, module.LastException);
                e.Data.Add("Code", code);
                throw e;
            }
            md.Data.Tables = sp.MappedTables;
            _Prefix = GetDataPrefix(md);
            _lPrefix = _Prefix.ToLower();
            SetPrimaryKey(md.Data);
        }

        protected void LoadByCode(string code, ISObjectTypeEnum isObjectType)
        {
            LoadByCode(code, (short?)null);
        }

        public override void Refresh()
        {
            base.Refresh();
            _ISObject = null;
        }

        public override async Task RefreshAsync()
        {
            await base.RefreshAsync();
            _ISObject = null;
        }

        #endregion

        #region Saving

        protected override void SaveAttrs(bool CheckVersion)
        {
            PrepareISObjectForSave();
            if (_ISObject != null)
            {
                _ISObject.Save(CheckVersion);
                LinkISObject();
            }
            base.SaveAttrs(CheckVersion);
        }

        protected override async Task SaveAttrsAsync(bool CheckVersion)
        {
            PrepareISObjectForSave();
            if (_ISObject != null)
            {
                await _ISObject.SaveAsync(CheckVersion);
                LinkISObject();
            }
            await base.SaveAttrsAsync(CheckVersion);
        }

        /// <summary>
        /// A changed object marks its ISObject as changed (unless DisableChangeMark was called);
        /// a deleted one leaves its ISObject alone.
        /// </summary>
        private void PrepareISObjectForSave()
        {
            if (SaveState == EnumSaveState.INSERTED && _ISObject != null)
            {
                if (_ISObject.CreatedOn == DBEngine.DATETIME_NULL_VALUE)
                    _ISObject.CreatedOn = DateTime.Now;
                if (_ISObject.ChangedOn == DBEngine.DATETIME_NULL_VALUE)
                    _ISObject.ChangedOn = DateTime.Now;
            }
            else if (SaveState == EnumSaveState.UPDATED && !_changeMarkDisabled && _ISObject != null)
                _ISObject.ChangedOn = DateTime.Now;
        }

        private void LinkISObject()
        {
            if (ISAttributes.IDISObject != _ISObject.IDISObject)
            {
                ISAttributes.IDISObject = _ISObject.IDISObject;
                if (SaveState == EnumSaveState.UNCHANGED)
                    _SaveState = EnumSaveState.UPDATED;
            }
        }

        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState state = base.GetPropertiesState();
            if (_ISObject != null)
                state = WriteSinglePropertyToSaveInfos(_ISObject, "ISObject") == EnumSaveState.UNCHANGED ? state : EnumSaveState.CHANGED;
            return state;
        }

        protected override void Trigger_AfterSave(bool CheckVersion)
        {
            base.Trigger_AfterSave(CheckVersion);
            _BusinessCore.CallAfterChangeObject(PrimaryKey, LastSaveState, GetType(), ParentPropertyID);
        }

        protected override async Task Trigger_AfterSaveAsync(bool CheckVersion)
        {
            await base.Trigger_AfterSaveAsync(CheckVersion);
            _BusinessCore.CallAfterChangeObject(PrimaryKey, LastSaveState, GetType(), ParentPropertyID);
        }

        #endregion

        #region Data exchange

        /// <summary>
        /// The object's element carries the attributes of its ISObject (UniqueID, VersionID, ...).
        /// </summary>
        internal override string getXmlElementAttributes(string elementName, bool includeISObjectType, bool allDetails)
        {
            return ISObject.getXmlElementAttributes(elementName, includeISObjectType, allDetails);
        }

        public override void ToXml(XmlElement element, ExchConfigItem cfgItem, int level)
        {
            base.ToXml(element, cfgItem, level);
            ISObject.ToXml(element, cfgItem, level, true);
        }

        /// <summary>
        /// An object of its own (not part of a parent) read from XML saves what changed, as the
        /// importer expects of LoadFromXml.
        /// </summary>
        public override void LoadFromXml(XmlElement element, bool IsBind, ExchConfigItem exchConfigItem)
        {
            LoadFromXml(element, IsBind, true, exchConfigItem);
        }

        public override Task LoadFromXmlAsync(XmlElement element, bool IsBind, ExchConfigItem exchConfigItem)
        {
            return LoadFromXmlAsync(element, IsBind, true, exchConfigItem);
        }

        /// <summary>
        /// Loads the object from XML and, when it may be saved on its own, saves the changes.
        /// </summary>
        public void LoadFromXml(XmlElement element, bool IsBind, bool CanSave, ExchConfigItem exchConfigItem)
        {
            base.LoadFromXml(element, IsBind, exchConfigItem);
            if (CanSave && GetTotalSaveState() != EnumSaveState.UNCHANGED)
                Save();
        }

        public async Task LoadFromXmlAsync(XmlElement element, bool IsBind, bool CanSave, ExchConfigItem exchConfigItem)
        {
            await base.LoadFromXmlAsync(element, IsBind, exchConfigItem);
            if (CanSave && GetTotalSaveState() != EnumSaveState.UNCHANGED)
                await SaveAsync();
        }

        /// <summary>
        /// Whether a child object read from XML saves itself; the parent may save it instead.
        /// </summary>
        internal virtual bool CanSaveInLoadFromXml(BaseBusinessObject parent)
        {
            return true;
        }

        /// <summary>
        /// Whether an existing object bound from XML may be re-parented; new objects always are.
        /// </summary>
        internal virtual bool CanSetParentPropertyByXML(string parentProperty)
        {
            return false;
        }

        /// <summary>
        /// Objects of other types that the import referenced but could not find, by type.
        /// </summary>
        public Dictionary<Type, List<string>> AllMissingKeys
        {
            get
            {
                if (_missingKeys == null) _missingKeys = new Dictionary<Type, List<string>>();
                return _missingKeys;
            }
        }

        public void RegisterMissingKey(Type keyType, string uniqueID)
        {
            List<string> keys;
            if (!AllMissingKeys.TryGetValue(keyType, out keys))
                AllMissingKeys.Add(keyType, keys = new List<string>());
            if (!keys.Contains(uniqueID)) keys.Add(uniqueID);
        }

        public bool HasMissingKeys()
        {
            return _missingKeys != null && _missingKeys.Count > 0;
        }

        /// <summary>
        /// A conflicting change of the server is kept instead of this import's one.
        /// </summary>
        public bool IsUpdateConflictIgnored
        {
            get { return ISObject.ServerUpdating > ISObject.ChangedOn && SaveState == EnumSaveState.UNCHANGED; }
        }

        internal void MarkPartiallyUpdated()
        {
            _partiallyUpdated = true;
        }

        public bool WasCurrentlyPartiallyUpdated()
        {
            return _partiallyUpdated;
        }

        public bool IsPartiallyUpdatedAndNotSaved()
        {
            return _partiallyUpdated && ObjectNotSaved;
        }

        /// <summary>
        /// The newest 200 change-log rows of the object, newest first.
        /// </summary>
        public virtual async Task<List<IChangeLogItem>> ReadChangesLogAsync()
        {
            List<IChangeLogItem> result = new List<IChangeLogItem>();
            string cmd = "SELECT intID, datDateTime, intChangeType, intIDNest, intIDAccount, strMessage, strDetails, strUpdatedProperties, intSourceType, strPCName, strPCUser, bitInExchange"
                + " FROM ISObjectChangeLog WHERE intIDISObject = @intIDISObject ORDER BY intID DESC OFFSET 0 ROWS FETCH NEXT 200 ROWS ONLY";
            using (var reader = await _BusinessCore.DBEngineMod.ExecuteReaderAsync(CommandType.Text, cmd, new SqlParameter("@intIDISObject", IDISObject)))
            {
                while (await reader.ReadAsync())
                {
                    ISObjectChangeLogItem item = new ISObjectChangeLogItem();
                    await item.LoadAsync(reader);
                    result.Add(item);
                }
            }
            return result;
        }

        #endregion

        #region Drafts

        /// <summary>
        /// The draft of this object (an object of the same type whose ISObject is a draft
        /// referring to this one); a new draft copied from this object when there is none and
        /// createNewIfNotExists is set, else null.
        /// </summary>
        public ISObjectBase GetDraftObject(bool createNewIfNotExists)
        {
            int idDraft = FindDraftISObject();
            if (idDraft != int.MinValue)
                return LoadByIDISObject(GetType(), idDraft);
            if (!createNewIfNotExists)
                return null;
            ISObjectBase draft = (ISObjectBase)Activator.CreateInstance(GetType(), new object[] { _BusinessCore });
            CloneToDraft(draft);
            draft.ISObject.IsDraft = true;
            draft.ISObject.IDRefObject = IDISObject;
            return draft;
        }

        public Task<ISObjectBase> GetDraftObjectAsync(bool createNewIfNotExists)
        {
            return Task.FromResult(GetDraftObject(createNewIfNotExists));
        }

        private int FindDraftISObject()
        {
            BusinessObjectConfig isoCfg = GetConfig(typeof(ISObject));
            string sql = "SELECT " + isoCfg.GetIdentityName() + " FROM " + isoCfg.SqlTable
                + " WHERE " + isoCfg.FindColumn("IDRefObject").Name + " = @IDRefObject AND " + isoCfg.FindColumn("IsDraft").Name + " = @IsDraft";
            object res = _BusinessCore.DBEngineMod.ExecuteScalar(CommandType.Text, sql,
                new SqlParameter("@IDRefObject", IDISObject), new SqlParameter("@IsDraft", true));
            return (res == null || res == DBNull.Value) ? int.MinValue : Convert.ToInt32(res);
        }

        private ISObjectBase LoadByIDISObject(Type type, int idISObject)
        {
            ISObject isObject = new ISObject(_BusinessCore, idISObject);
            return (ISObjectBase)Activator.CreateInstance(type, new object[] { _BusinessCore, isObject.ExternalID, isObject.IDNest, true });
        }

        public virtual void CloneToDraft(ISObjectBase target)
        {
            CloneItem(target, new string[] { "IDISObject" });
        }

        protected virtual void CloneFromDraft(ISObjectBase target)
        {
            CloneItem(target, new string[] { "IDISObject" });
        }

        /// <summary>
        /// Makes this draft the published object: it stops being a draft.
        /// </summary>
        protected virtual void PublishNewDraft()
        {
            ISObject.IsDraft = false;
            Save();
        }

        /// <summary>
        /// Deletes the draft of this object, if there is one.
        /// </summary>
        protected virtual void RemoveDraftObjectInner()
        {
            ISObjectBase draft = GetDraftObject(false);
            if (draft != null)
            {
                draft.SignedAsDeleted(true);
                draft.Save();
            }
        }

        public bool HasOriginalObject()
        {
            return ISObject.IsDraft && ISObject.IDRefObject > 0;
        }

        public ISObjectBase GetOriginalObject()
        {
            if (!HasOriginalObject()) return null;
            return LoadByIDISObject(GetType(), ISObject.IDRefObject);
        }

        #endregion

        /// <summary>
        /// The compact form of an IS object carries its UniqueID, by which other objects refer
        /// to it.
        /// </summary>
        protected override Compact.BaseCompactObject InitBaseCompactObject()
        {
            Compact.ISObjectBaseCompactObject ret = Compact.CompactLayer.CreateISObjectBaseCompactObject();
            ret.Type = ((ObjectBaseConfig)GetConfig()).Name;
            ret.ID = PrimaryKey;
            ret.UniqueID = UniqueID;
            return ret;
        }

        #region Pictures and files

        public override PictureInfo[] GetPictureInfos(EnumPictureInfoSource? source)
        {
            return ISObject.GetPictureInfos(source);
        }

        /// <summary>
        /// Whether the property names a file or icon of the ISObject's URL references.
        /// </summary>
        public bool IsFilesProp(string Property)
        {
            return Property != null && (Property.StartsWith(FILE_PROPERTY, StringComparison.OrdinalIgnoreCase)
                || Property.StartsWith(ICON_PROPERTY, StringComparison.OrdinalIgnoreCase));
        }

        public static string ReadPropertyLangInDep(URLReference refer, string file)
        {
            return FILE_PROPERTY + refer.Guid + "&&" + file;
        }

        public static string ReadPropertyLangDep(URLReference refer, string file, string langExternalID)
        {
            return FILE_PROPERTY + refer.Guid + "&&" + file + "&&" + langExternalID;
        }

        /// <summary>
        /// Splits a files property into its URL reference, file name and language (null when
        /// language independent); null when the reference is not the object's.
        /// </summary>
        private URLReference ParseFilesProp(string Property, out string file, out string lang)
        {
            string[] parts = Property.Split(new string[] { "&&" }, StringSplitOptions.None);
            file = parts.Length > 2 ? parts[2] : null;
            lang = parts.Length > 3 ? parts[3] : null;
            URLReferenceCollection refs = ISObject.UrlReferences;
            for (int i = 0; i < refs.Count; i++)
                if (string.Equals(refs[i].Guid, parts[1], StringComparison.OrdinalIgnoreCase))
                    return refs[i];
            return null;
        }

        private int GetFileType(URLReference refer, string lang)
        {
            if (lang == null) return 0;
            Language language = _BusinessCore.GetLanguageByExtID(lang);
            return language != null ? language.IDLanguage : 0;
        }

        public virtual string GetPictureGuid(string Property)
        {
            string file, lang;
            URLReference refer = ParseFilesProp(Property, out file, out lang);
            if (refer == null) return string.Empty;
            if (Property.StartsWith(ICON_PROPERTY, StringComparison.OrdinalIgnoreCase))
                return refer.IconGuid;
            return ReadFileGuid(_BusinessCore.DBEngineMod, (int)EnumPictureLevel.ISOBJECTHASMANYSQLFILES, refer.IDURLReference, GetFileType(refer, lang), file);
        }

        public virtual Task<string> GetPictureGuidAsync(string Property)
        {
            return Task.FromResult(GetPictureGuid(Property));
        }

        /// <summary>
        /// An icon keeps its guid in the URL reference; a file is found by its own row
        /// (GetPictureLevel/SubLevel/Type and the file name), so nothing is stored for it here.
        /// </summary>
        public virtual void SetPictureGuid(string Property, string guid)
        {
            string file, lang;
            URLReference refer = ParseFilesProp(Property, out file, out lang);
            if (refer != null && Property.StartsWith(ICON_PROPERTY, StringComparison.OrdinalIgnoreCase))
                refer.IconGuid = guid;
        }

        public virtual Task SetPictureGuidAsync(string Property, string guid)
        {
            SetPictureGuid(Property, guid);
            return Task.FromResult(0);
        }

        public virtual int GetPictureType(string Property)
        {
            string file, lang;
            URLReference refer = ParseFilesProp(Property, out file, out lang);
            return refer == null ? -1 : GetFileType(refer, lang);
        }

        public virtual int GetPictureLevel(string Property)
        {
            return (int)EnumPictureLevel.ISOBJECTHASMANYSQLFILES;
        }

        public virtual int GetPictureSubLevel(string Property)
        {
            string file, lang;
            URLReference refer = ParseFilesProp(Property, out file, out lang);
            return refer == null ? int.MinValue : refer.IDURLReference;
        }

        private static string ReadFileGuid(DBEngine db, int level, int subLevel, int type, string file)
        {
            object res = db.ExecuteScalar(CommandType.Text,
                "SELECT guidID FROM DSG_SQLFS_File WHERE intLevelID = @intLevelID AND intSubLevelID = @intSubLevelID AND intType = @intType AND strOriginalfileName = @strOriginalfileName",
                new SqlParameter("@intLevelID", level), new SqlParameter("@intSubLevelID", subLevel),
                new SqlParameter("@intType", type), new SqlParameter("@strOriginalfileName", file));
            return (res == null || res == DBNull.Value) ? string.Empty : res.ToString();
        }

        public static string ReadGuidLangInDep(DBEngine db, URLReference refer, string file)
        {
            return ReadFileGuid(db, (int)EnumPictureLevel.ISOBJECTHASMANYSQLFILES, refer.IDURLReference, 0, file);
        }

        public static string ReadGuidLangDep(DBEngine db, URLReference refer, string file, string langExternalID)
        {
            int type = 0;
            for (int i = 0; i < refer.URLReferenceLangAttrs.Count; i++)
                if (refer.URLReferenceLangAttrs[i].Language.ISObject.ExternalID == langExternalID)
                    type = refer.URLReferenceLangAttrs[i].IDLanguage;
            return ReadFileGuid(db, (int)EnumPictureLevel.ISOBJECTHASMANYSQLFILES, refer.IDURLReference, type, file);
        }

        protected DateTime ReadFileDateChange(Guid guid)
        {
            return ReadFileDateChange(_BusinessCore.DBEngineMod, guid);
        }

        /// <summary>
        /// When the stored file last changed, DateTime.MinValue when unknown.
        /// </summary>
        public static DateTime ReadFileDateChange(DBEngine db, Guid guid)
        {
            object res = db.ExecuteScalar(CommandType.Text, "SELECT datChangedOn FROM DSG_SQLFS_File WHERE guidID = @guidID",
                new SqlParameter("@guidID", guid));
            return (res == null || res == DBNull.Value) ? DateTime.MinValue : Convert.ToDateTime(res);
        }

        #endregion
    }
}
