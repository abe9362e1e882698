namespace Quaretix.InShop.BusinessLayer
{	using System;
	using System.Text;
	using BusinessConfig;
	using Quaretix.InShop.Misc;
	using Quaretix.InShop.Misc.General;
	using MicroCore;
	using MicroCore.Bases;
	using DynSql;
	using System.Collections;
	using Communication;
	using System.Xml;
	using Quaretix.InShop.Misc.Exceptions;
	using System.Reflection;
	using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
	using System.Web;
	using System.Threading.Tasks;
	using System.Data.SqlClient;
	using System.Data;
	using System.Collections.Generic;
	using System.Data.Common;

	// Poznamka:
	// tato trida (ISObject) obsahuje properties spolecne pro vsechny X objektu (ktere tedninich takto obsahuji). Trida X obsahuje vychozi reprezentace properties jednotlivych
	// objektu, ktere jsou pouze odchyceny a prevedeny na onu spolecnou reprezenatici. Specificke si trida B (codetable je pak obsahuje primo)

	public class ISObject : BaseBusinessObject, ISaveAsyncBusinessObject
	{
		/// <summary>
		/// Result of CheckVersionObject. OK means no version problem was found. OLDVERSION is
		/// returned on the server when the stored server version is newer than the incoming one.
		/// ACTUALIZEDBYCLIENT is returned on a client when the local ChangedOn is later than the
		/// last ServerUpdating stamp.
		/// </summary>
		public enum EnumObjectImportState
		{
			OK,
			OLDVERSION,
			ACTUALIZEDBYCLIENT
		}

		/// <summary>
		/// The members are stored as plain ints in the ProtectionLevel attribute, and the values
		/// are not contiguous. NONE is never stored as 0: the ProtectionLevel setter writes
		/// Int32.MinValue for it instead. Reading casts the stored int straight back to this enum,
		/// so an int that matches no member is returned as is, because a C# enum cast does no
		/// validation.
		/// </summary>
		public enum EnumProtectionLevel
		{
			/// <summary>
			/// Default - any protection.
			/// </summary>
			NONE = 0,
			/// <summary>
			/// prevent log insert
			/// </summary>
			LOG_CHANGES = 1,

			/// <summary>
			/// prevent remove - only removing as unnecessary allowed
			/// </summary>
			DISABLE_REMOVE_AS_UNNECESSARY = 2,
			/// <summary>
			/// prevent remove
			/// </summary>
			DISABLE_REMOVE = 3,
			
			/// <summary>
			/// disable all changes without elevated permissions
			/// </summary>
			DISABLE_ALLCHANGES = 100,

			/// <summary>
			/// prevent remove ever - only removing as unnecessary allowed (cannot ever be turned off)
			/// </summary>
			DISABLE_REMOVE_AS_UNNECESSARY_EVER = 200,

			/// <summary>
			/// prevent remove ever (cannot ever be turned off)
			/// </summary>
			DISABLE_REMOVE_EVER = 300,

			/// <summary>
			/// disable all changes without elevated permissions - cannot ever be turned off
			/// </summary>
			DISABLE_ALLCHANGES_EVER = 1000,

			// The protection levels the exchange import tells apart when it deletes objects.
			NoSave = 4,
			NoUpdate = 5,
			NoUpdateNoDelete = 6,
			NoUpdateNoDeleteForbiddenExchange = 7,
			NoDeleteNoSaveNoStamp = 8,
			Locked = 9
		}

		#region properties

		#region primitive & ISObjectAttributes type

		/// <summary>
		/// Backing record for nearly every property in this class. It is created by
		/// CreateAttributes and handed to the base class through the Attributes override, so the
		/// base and this class read and write the same fields.
		/// </summary>
		private Quaretix.InShop.MicroCore.Bases.ISObjectAttributes _Attributes;

		/// <summary>
		/// Stays null until ProtectionLevel is first assigned. At that moment it captures the level
		/// the object had before the change, and OriginalProtectionLevel then reports that captured
		/// value.
		/// </summary>
		private EnumProtectionLevel? _origProtectionLevel;

		#region ISObjectAttributes Related

		/// <summary>
		/// Returns the primary key kept in the attribute record. Unlike the other getters here, it
		/// does not call CheckAttributes first.
		/// </summary>
		public int IDISObject { get { return _Attributes.GetPrimaryKey(); } }

		#endregion

		#endregion

		#region ISObject Related

		/// <summary>
		/// Most getters call CheckAttributes with their own name before reading the field.
		/// VersionID, ServerUpdating and ChangedByNest call it with no argument. Each setter passes
		/// the field by ref to SetAttrribute and stores whatever that call returns.
		/// </summary>
		public int IDISObjectType { get { CheckAttributes("IDISObjectType"); return _Attributes.IDISObjectType; } }
		/// <summary>
		/// LoadFromXml raises this by one when an import changed a collection. Update replaces it
		/// with the version id returned by the database update request.
		/// </summary>
		public int VersionID { get { CheckAttributes(); return this._Attributes.VersionID; } set { this._Attributes.VersionID = SetAttrribute(ref this._Attributes.VersionID, value); } }
		/// <summary>
		/// Sync stamp of the last import from the server. SaveAttrs sets it equal to ChangedOn when
		/// importing from the server with pending changes. CheckVersionObject on a client compares
		/// it with ChangedOn, and client uploads export it as the ServerUpdating attribute.
		/// </summary>
		public DateTime ServerUpdating { get { CheckAttributes(); return this._Attributes.ServerUpdating; } set { this._Attributes.ServerUpdating = SetAttrribute(ref this._Attributes.ServerUpdating, value); } }
		/// <summary>
		/// On the server, CheckVersionObject checks versions only when this nest differs from the
		/// current user's nest. SaveAttrsAsync fills it with the user's nest when it is still
		/// Int32.MinValue during a server upload.
		/// </summary>
		public int ChangedByNest { get { CheckAttributes(); return this._Attributes.ChangedByNest; } set { this._Attributes.ChangedByNest = SetAttrribute(ref this._Attributes.ChangedByNest, value); } }
		public bool IsDeleted { get { CheckAttributes("IsDeleted"); return this._Attributes.IsDeleted; } }
		/// <summary>
		/// The private setter is reached only through AssignAsBultIn and AssignAsBultInAndSave.
		/// </summary>
		public bool BuiltIn { get { CheckAttributes("BuiltIn"); return _Attributes.BuiltIn; } private set { _Attributes.BuiltIn = SetAttrribute(ref _Attributes.BuiltIn, value); } }
		public DateTime CreatedOn { get { CheckAttributes("CreatedOn"); return this._Attributes.CreatedOn; } set { this._Attributes.CreatedOn = SetAttrribute(ref this._Attributes.CreatedOn, value); } }

		/// <summary>
		/// For products, AddPictureInfos builds the picture folder name from this value rather than
		/// from ExternalID, and refreshes the object first when it is empty.
		/// </summary>
		public string TextID { get { CheckAttributes("TextID"); return this._Attributes.TextID; } set { this._Attributes.TextID = SetAttrribute(ref this._Attributes.TextID, value); } }
		/// <summary>
		/// Set by the constructors, either from the session's user nest or from the NestID
		/// argument. There is no public setter.
		/// </summary>
		public int IDNest { get { CheckAttributes("IDNest"); return this._Attributes.IDNest; } }
		/// <summary>
		/// The property name and the attribute name differ. The value is read from IDAccount, and
		/// that is also the name passed to CheckAttributes.
		/// </summary>
		public int IDOwnerAccount { get { CheckAttributes("IDAccount"); return this._Attributes.IDAccount; } }

		/// <summary>
		/// The three holder ids are the keys that the lazy CommHolder, DocumentHolder and LogHolder
		/// properties look up by. SaveAttrs rewrites them after saving a holder, so a newly created
		/// holder becomes linked to this object.
		/// </summary>
		public int IDCommHolder { get { CheckAttributes("IDCommHolder"); return this._Attributes.IDCommHolder; } set { this._Attributes.IDCommHolder = SetAttrribute(ref this._Attributes.IDCommHolder, value); } }
		public int IDDocumentHolder { get { CheckAttributes("IDDocumentHolder"); return this._Attributes.IDDocumentHolder; } set { this._Attributes.IDDocumentHolder = SetAttrribute(ref this._Attributes.IDDocumentHolder, value); } }
		public long IDLogHolder { get { CheckAttributes("IDLogHolder"); return this._Attributes.IDLogHolder; } set { this._Attributes.IDLogHolder = SetAttrribute(ref this._Attributes.IDLogHolder, value); } }

		/// <summary>
		/// The setter works only while SaveState is INSERTED, that is, before the first database
		/// insert. Afterwards every assignment throws EExternalIDAlreadySet. The value is written
		/// straight into the attribute record without SetAttrribute. It is the UniqueID used in XML
		/// exchange and the key for GetProductByUID.
		/// </summary>
		public string ExternalID { get { CheckAttributes("ExternalID"); return this._Attributes.ExternalID; } set { if (SaveState == EnumSaveState.INSERTED) _Attributes.ExternalID = value; else throw new EExternalIDAlreadySet("ExternalID can be changed before inserting to db"); } }
        /// <summary>
        /// The setter is internal, and LoadFromXml stamps it with DateTime.Now on a changed import.
        /// Export falls back to CreatedOn when this is still DateTime.MinValue.
        /// </summary>
        public DateTime ChangedOn { get { CheckAttributes("ChangedOn"); return this._Attributes.ChangedOn; } internal set { this._Attributes.ChangedOn = SetAttrribute(ref this._Attributes.ChangedOn, value); } }
		public int ChangedBy { get { CheckAttributes("ChangedBy"); return this._Attributes.ChangedBy; } internal set { this._Attributes.ChangedBy = SetAttrribute(ref this._Attributes.ChangedBy, value); } }
		/// <summary>
		/// In server mode the object's own VersionID already is the server version, so the getter
		/// returns VersionID. Elsewhere it returns the separately stored ServerVersionID. Example:
		/// in server mode with VersionID 7, the getter returns 7 whatever the ServerVersionID field
		/// holds. The setter always writes the ServerVersionID field, whatever the mode.
		/// </summary>
		public int ServerVersionID
		{
			get
			{
				if (_BusinessCore.ServerMode)
				{
					CheckAttributes("VersionID");
					return _Attributes.VersionID;
				}
				else
				{
					CheckAttributes("ServerVersionID");
					return _Attributes.ServerVersionID;
				}
			}
			set { _Attributes.ServerVersionID = SetAttrribute(ref _Attributes.ServerVersionID, value); }
		}
		public int ServerPrimaryKey { get { CheckAttributes("ServerPrimaryKey"); return _Attributes.ServerPrimaryKey; } set { _Attributes.ServerPrimaryKey = SetAttrribute(ref _Attributes.ServerPrimaryKey, value); } }
		public bool ExchangeDisabled { get { CheckAttributes("ExchangeDisabled"); return this._Attributes.ExchangeDisabled; } set { this._Attributes.ExchangeDisabled = SetAttrribute(ref this._Attributes.ExchangeDisabled, value); } }
		/// <summary>
		/// Passed together with ExternalID, or TextID for products, to ISObjectBase.ToReferID to
		/// build the picture folder root.
		/// </summary>
		public bool IsDraft { get { CheckAttributes("IsDraft"); return this._Attributes.IsDraft; } set { this._Attributes.IsDraft = SetAttrribute(ref this._Attributes.IsDraft, value); } }
		public int IDRefObject { get { CheckAttributes("IDRefObject"); return this._Attributes.IDRefObject; } set { this._Attributes.IDRefObject = SetAttrribute(ref this._Attributes.IDRefObject, value); } }
		public bool HasUserModifications { get { CheckAttributes("HasUserModifications"); return this._Attributes.HasUserModifications; } set { this._Attributes.HasUserModifications = SetAttrribute(ref this._Attributes.HasUserModifications, value); } }
		public bool IsAutocreated { get { CheckAttributes("IsAutocreated"); return this._Attributes.IsAutocreated; } set { this._Attributes.IsAutocreated = SetAttrribute(ref _Attributes.IsAutocreated, value); } }

        /// <summary>
        /// Protection for special objects.
        /// </summary>
        public EnumProtectionLevel ProtectionLevel { get 
		{ 
			CheckAttributes("ProtectionLevel");
			// Int32.MinValue is the unset marker and reads as NONE. Any other stored int is cast
			// directly.
			if (_Attributes.ProtectionLevel == int.MinValue)
				return EnumProtectionLevel.NONE;
			else
                return (EnumProtectionLevel)_Attributes.ProtectionLevel; 
		}
		set
		{
			CheckAttributes("ProtectionLevel");
            // Only the first assignment captures the previous level, so repeated sets keep the
            // real original. Example: the stored level is 3, then it is set to 100 and later to
            // NONE; OriginalProtectionLevel still returns DISABLE_REMOVE.
            if (!_origProtectionLevel.HasValue)
			{
				if (_Attributes.ProtectionLevel == int.MinValue)
					_origProtectionLevel = EnumProtectionLevel.NONE;
				else
					_origProtectionLevel = (EnumProtectionLevel)_Attributes.ProtectionLevel;
			}
			// NONE is written as Int32.MinValue directly, bypassing SetAttrribute. Every other
			// level goes through SetAttrribute as an int.
			if (value == EnumProtectionLevel.NONE)
				_Attributes.ProtectionLevel = Int32.MinValue;
			else
				_Attributes.ProtectionLevel = SetAttrribute(ref _Attributes.ProtectionLevel, (int)value);
		}
		}

		/// <summary>
		/// An object still in the INSERTED state has no stored level, so this reports NONE. If
		/// ProtectionLevel was never assigned, the current level is the original.
		/// </summary>
		public EnumProtectionLevel OriginalProtectionLevel
		{
			get
			{
				if (_SaveState == EnumSaveState.INSERTED)
					return EnumProtectionLevel.NONE;
                else if (_origProtectionLevel.HasValue) return _origProtectionLevel.Value;
				else
					return ProtectionLevel;
			}
		}

		public string ProtectionOptions { get { CheckAttributes("ProtectionOptions"); return this._Attributes.ProtectionOptions; } set { this._Attributes.ProtectionOptions = SetAttrribute(ref this._Attributes.ProtectionOptions, value); } }
		#endregion

		#region Object Related

		Nest _SourceNest;

		/// <summary>
		/// Related objects are resolved through GetPropertyValue from the property name, the cached
		/// field and the id. The result is stored back into the field, so later reads pass in the
		/// cached instance. OwnerAccount and the three holders follow the same pattern.
		/// </summary>
		public Nest SourceNest { get { return _SourceNest = (Nest)GetPropertyValue("SourceNest", _SourceNest, IDNest); } }

		Account _OwnerAccount;

		public Account OwnerAccount { get { return _OwnerAccount = (Account)GetPropertyValue("OwnerAccount", _OwnerAccount, IDOwnerAccount); } }

		CommHolder _CommHolder;

		/// <summary>
		/// The attribute refers to EnsureCommHolder by its name as a string. Renaming that method
		/// therefore also requires changing this string; the same applies to the other
		/// ExchangeAttrs on this class.
		/// </summary>
		[ExchangeAttrs(true, CreateObjectMethod = "EnsureCommHolder")]
		public Communication.CommHolder CommHolder { get { return _CommHolder = (CommHolder)GetPropertyValue("CommHolder", _CommHolder, IDCommHolder); } }

		/// <summary>
		/// Creates a holder only when the id lookup yields none. The new holder is not saved here.
		/// SaveAttrs saves it and copies its IDCommHolder into the attributes.
		/// </summary>
		public void EnsureCommHolder()
		{
			if (CommHolder == null)
				_CommHolder = new CommHolder(_BusinessCore, EnumCommHolderType.ISOBJECT);
		}

		/// <summary>
		/// Reading this resolves the holder first and returns null when the object has no comm
		/// holder. It does not create one; EnsureCommHolder must be called for that.
		/// </summary>
		[ExchangeAttrs(true, "CommHolder", "CommHolder", CreateCollectionMethod = "EnsureCommHolder")]
		public CommRequestCollection CommRequests
		{
			get
			{
				if (CommHolder != null) return _CommHolder.CommRequests; else return null;
			}
		}
		DocumentHolder _DocumentHolder;

		[ExchangeAttrs(true, CreateObjectMethod = "EnsureDocumentHolder")]
		public DocumentHolder DocumentHolder { get { return _DocumentHolder = (DocumentHolder)GetPropertyValue("DocumentHolder", _DocumentHolder, IDDocumentHolder); } }

        [ExchangeAttrs(true, "DocumentHolder", "DocumentHolder", CreateCollectionMethod = "EnsureDocumentHolder")]
        public DocumentCollection Documents
		{
			get
			{
				if (DocumentHolder != null) return _DocumentHolder.Documents; else return null;
			}
		}

		/// <summary>
		/// Same pattern as EnsureCommHolder: a new DocumentHolder is kept only in the field until
		/// SaveAttrs saves it and stores IDDocumentHolder.
		/// </summary>
		public void EnsureDocumentHolder()
		{
			if (DocumentHolder == null)
				_DocumentHolder = new DocumentHolder(_BusinessCore);
		}

		LogHolder _LogHolder;

		[ExchangeAttrs(true, CreateObjectMethod = "EnsureLogHolder")]
		public LogHolder LogHolder { get { return _LogHolder = (LogHolder)GetPropertyValue("LogHolder", _LogHolder, IDLogHolder); } }


		/// <summary>
		/// Same pattern for the log holder. AddNewObjectLog calls this, so adding a log creates the
		/// holder on demand.
		/// </summary>
		public void EnsureLogHolder()
		{
			if (LogHolder == null)
				_LogHolder = new LogHolder(_BusinessCore);
		}

		[ExchangeAttrs(true, "LogHolder", "LogHolder", CreateCollectionMethod = "EnsureLogHolder")]
		public ObjectLogCollection ObjectLog
		{
			get
			{
				if (LogHolder != null) return _LogHolder.ObjectLog; else return null;
			}
		}

		/// <summary>
		/// The shorter overloads fill the missing details and fields with empty strings and pass
		/// replaceUnsaved as false. All of them end in the full overload.
		/// </summary>
		public void AddNewObjectLog(EnumLogType logType, EnumLogRecordType recordType, EnumLogSourceType sourceType, string msgCode, string msgVariables, string message)
		{
			AddNewObjectLog(logType, recordType, sourceType, msgCode, msgVariables, message, string.Empty, string.Empty, false);
		}

		public void AddNewObjectLog(EnumLogType logType, EnumLogRecordType recordType, EnumLogSourceType sourceType, string msgCode, string msgVariables, string message, string details)
		{
			AddNewObjectLog(logType, recordType, sourceType, msgCode, msgVariables, message, details, string.Empty, false);
		}

		/// <summary>
		/// Adds a new log into database.
		/// </summary>
		/// <param name="logType">
		/// Type of the log (warning/error/info)
		/// </param>
		/// <param name="recordType">
		/// Type of the change of the object (insert/update/delete)
		/// </param>
		/// <param name="sourceType">
		/// Indicates the source where the update was applied from
		/// </param>
		/// <param name="msgCode">
		/// Code of the message (can be resource code, GUID, etc.)
		/// </param>
		/// <param name="msgVariables">
		/// Message variables (one or multiple, divided by semicolons or asci 254) used to fill the parameters in the message
		/// </param>
		/// <param name="message">
		/// Message text - this text will be used as message unless the text is not filled when in which case it is resolved using msgCode.
		/// </param>
		/// <param name="details">
		/// Part of message which cannot be resolved from resources (because it contains changes from database or other) and it is not it is not
		/// logged with askompletehistory = false
		/// </param>
		/// <param name="fields">
		/// Comma separated list of fields or properties changed.
		/// </param>
		public void AddNewObjectLog(EnumLogType logType, EnumLogRecordType recordType, EnumLogSourceType sourceType, string msgCode, string msgVariables, string message, string details, string fields)
		{
			AddNewObjectLog(logType, recordType, sourceType, msgCode, msgVariables, message, details, fields, false);
		}

		/// <summary>
		/// Adds a new log into database.
		/// </summary>
		/// <param name="logType">
		/// Type of the log (warning/error/info)
		/// </param>
		/// <param name="recordType">
		/// Type of the change of the object (insert/update/delete)
		/// </param>
		/// <param name="sourceType">
		/// Indicates the source where the update was applied from
		/// </param>
		/// <param name="msgCode">
		/// Code of the message (can be resource code, GUID, etc.)
		/// </param>
		/// <param name="msgVariables">
		/// Message variables (one or multiple, divided by semicolons or asci 254) used to fill the parameters in the message
		/// </param>
		/// <param name="message">
		/// Message text - this text will be used as message unless the text is not filled when in which case it is resolved using msgCode.
		/// </param>
		/// <param name="details">
		/// Part of message which cannot be resolved from resources (because it contains changes from database or other) and it is not it is not
		/// logged with askompletehistory = false
		/// </param>
		/// <param name="fields">
		/// Comma separated list of fields or properties changed.
		/// </param>
		/// <param name="replaceUnsaved">
		/// If true, the encapsulated log will replace any not yet saved logs.
		/// </param>
		public void AddNewObjectLog(EnumLogType logType, EnumLogRecordType recordType, EnumLogSourceType sourceType, string msgCode, string msgVariables, string message, string details, string fields, bool replaceUnsaved)
		{
			// Ensures a holder exists before delegating, so logging works on an object that had
			// none. A holder created here gets saved, and its id stored in IDLogHolder, by
			// SaveAttrs.
			EnsureLogHolder();
			_LogHolder.AddNewObjectLog(logType, recordType, sourceType, msgCode, msgVariables, message, details, fields, replaceUnsaved);
		}

        Rights _related_RightsToISObjects;

        private Rights related_RightsToISObjects {
		    get { return _related_RightsToISObjects; }
		    set { _related_RightsToISObjects = value; }
		}


		#endregion

		#region Code Related
        /// <summary>
        /// Table of the collections filled by XML import or added in code, keyed by lower-case
        /// property name, with BasicCollection values that are ManuallyFilled and parented to this
        /// object. It stays null until the first collection is added, and then import and export do
        /// nothing. Hashtable does not keep insertion order, so saves and exported elements follow
        /// its enumeration order.
        /// </summary>
        private Hashtable _CollList;

		public ISObjectBase Owner { get; set; }

		#endregion

        #endregion // properties

        #region vars

        /// <summary>
        /// Creates the record only when none exists, so a second call keeps the existing values.
        /// The constructor depends on this running before it writes the account, nest and type.
        /// </summary>
        protected override void CreateAttributes()
		{
			if (_Attributes == null)
				_Attributes = new MicroCore.Bases.ISObjectAttributes();
		}

		/// <summary>
		/// Exposes the same record to the base class, which works only through the BaseAttributes
		/// type.
		/// </summary>
		protected override BaseAttributes Attributes
		{
			get
			{
				return _Attributes;
			}
		}

		/// <summary>
		/// Each of these stays null until its property getter first runs. SaveAttrs,
		/// GetPropertiesState, ReUpdateFilePaths and Refresh test the fields rather than the
		/// properties, so collections that were never read are neither loaded nor saved.
		/// </summary>
		URLReferenceCollection _UrlReferences = null;
		URLReferenceCollection _DescriptionFiles = null;
		URLReferenceCollection _OtherUrlReferences = null;
		URLReferenceCollection _AllOtherUrlReferences = null;
		URLReferenceCollection _OtherUrlReferencesWithoutGallery = null;
		URLReferenceCollection _GalleryPictures = null;
		URLReferenceCollection _ProtectedUrlReferences = null;

		ISObjectInfoCollection _AllInfos = null;
		/// <summary>
		/// Per-info-type collections keyed by the info ISObject type id. They are filled by
		/// GetInfos and SetInfos, and SaveAttrs saves each value.
		/// </summary>
		Dictionary<int, ISObjectInfoCollection> _InfosByType = null;
		ISObjectToISObjectInfoCollection _InfosToISObject = null;
		ISObjectToProductInfoCollection _InfosToProduct = null;

		#endregion // of attr & properties


		#region methods:

		// konstruktory jsou _BussinesCore poslan v objekte, jak je to i u ostatnich objektu neho dedicich
		internal ISObject(int ISObjectType, BusinessCore inBussinessCore)
			: base(inBussinessCore)
		{
			// A new object takes its owner account and nest from the current user session, so the
			// session and its UserNest must be set. The type id is fixed here and has no setter.
			CreateAttributes();
			_Attributes.IDAccount = _BusinessCore.UserSession.IDAccount;
			_Attributes.IDNest = _BusinessCore.UserSession.UserNest.IDNest;
			_Attributes.IDISObjectType = ISObjectType;

		}

		/// <summary>
		/// ExternalID is written into the attributes directly, which avoids the INSERTED check in
		/// the ExternalID setter. The nest passed in replaces the session nest set by the chained
		/// constructor.
		/// </summary>
		internal ISObject(int ISObjectType, BusinessCore inBusinessCore, string ExternalID, int NestID)
			: this(ISObjectType, inBusinessCore)
		{
			_Attributes.IDNest = NestID;
			_Attributes.ExternalID = ExternalID;
		}
		/// <summary>
		/// Sets the key on the attribute record as well, so IDISObject returns PrimaryKey right
		/// after construction.
		/// </summary>
		public ISObject(BusinessCore inBussinessCore, int PrimaryKey)
			: base(inBussinessCore, PrimaryKey)
		{
			_Attributes.SetPrimaryKey(PrimaryKey);
		}

		public ISObject(BusinessCore inBusinessCore, MicroCore.ObjectData Data, string PropertyName)
			: base(inBusinessCore, Data, PropertyName)
		{
		}

		public ISObject(BusinessCore inBusinessCore, ObjectAttributes objAttrs)
			: base(inBusinessCore, objAttrs)
		{
		}

		/// <summary>
		/// Internal entry point that only runs CheckAttributes, letting other classes trigger it
		/// without reading a property.
		/// </summary>
		internal void LoadISObjectAttribute()
		{
			CheckAttributes();
		}

		protected override MicroCore.BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Bases.ISObject;
		}

		// metoda override-ujici (prekryvajici) metodu ObjectBase.Save()
		// ulozi change aktualni instanci ISOBject do db
		protected override void Update()
		{
			// The attributes are sent with the update column map and the configured UPDATE
			// procedure. forcechange and includeNonExisting are both false, and no extra text is
			// passed.
			MicroCore.BaseData data = AssignDataToMicroCore();
			BaseModule module = Get_Module();

			List<BusinessConfig.MappedColumn> columnsMap = CreateUpdateMappedList();
			string procedureName = GetProcedureName(MicroCore.EnumProcedureTypes.UPDATE.ToString());
			int newVersionID;
			bool forcechange = false;
			bool includeNonExisting = false;
			RESULT_STATE ErrorCode = _BusinessCore.MicroCore.Bases.ISObject.UpdateISObjectRequest(data, columnsMap, procedureName, forcechange, includeNonExisting, string.Empty, out newVersionID);

			// A non-OK result is turned into an exception before any state is touched, so a failed
			// update leaves SaveState and VersionID as they were.
			if (ErrorCode != RESULT_STATE.OK)
				throw _BusinessCore.GetExceptionByResult(ErrorCode);

			// On success the object is marked UNCHANGED, adopts the version id returned by the
			// request, and is removed from the cache.
			_SaveState = EnumSaveState.UNCHANGED;
			_Attributes.VersionID = newVersionID;
			RemoveFromCache();
		}

        protected override void SaveAttrs(bool CheckVersion)
        {
            // After an import from the server with pending changes, ServerUpdating is set to
            // ChangedOn. Because the two are then equal, CheckVersionObject on a client does not
            // report ACTUALIZEDBYCLIENT for this import.
            if (GetTotalSaveState() != EnumSaveState.UNCHANGED && _BusinessCore.ImportFromServer) _Attributes.ServerUpdating = ChangedOn;
            if(_BusinessCore.ServerMode)
            {
                if (!IsInserted)
                {
                    if (ChangedByNest <= 0)
                    {
                        if (_BusinessCore.ForExchange)
                        {
                        }
                    }
                   
                }
                else
                {
                    if (IDNest <= 0)
                    {
                    }
                    

                }
            }


            // Holders are saved before base.SaveAttrs so that their ids are already copied into
            // IDCommHolder, IDDocumentHolder and IDLogHolder when the attributes are written.
            // Moving these blocks after the base call would save the attributes with the old
            // holder ids.
            if (_CommHolder != null)
            {
                _CommHolder.Save(CheckVersion);
                IDCommHolder = _CommHolder.IDCommHolder;
            }
            if (_DocumentHolder != null)
            {
                _DocumentHolder.Save(CheckVersion);
                IDDocumentHolder = _DocumentHolder.IDDocumentHolder;
            }
            if (_LogHolder != null)
            {
                _LogHolder.Save(CheckVersion);
                IDLogHolder = _LogHolder.IDLogHolder;
            }
            base.SaveAttrs(CheckVersion);
            // Child collections are saved after the object's own attributes, and only the
            // collections whose field was already created.
            if (_UrlReferences != null) UrlReferences.SaveCollection(CheckVersion);
            if (_DescriptionFiles != null) DescriptionFiles.SaveCollection(CheckVersion);
            if (_OtherUrlReferences != null) OtherUrlReferences.SaveCollection(CheckVersion);
            if (_AllOtherUrlReferences != null) AllOtherUrlReferences.SaveCollection(CheckVersion);
            // In EditingMode these two collections are subsets selected from OtherUrlReferences
            // (see their getters), so their items are saved through OtherUrlReferences and are
            // skipped here.
            if (_OtherUrlReferencesWithoutGallery != null && !_BusinessCore.EditingMode)
            {
                OtherUrlReferencesWithoutGallery.SaveCollection(CheckVersion);
            }
            if (_GalleryPictures != null && !_BusinessCore.EditingMode)
            {
                _GalleryPictures.SaveCollection(CheckVersion);
            }
            if (_ProtectedUrlReferences != null) ProtectedUrlReferences.SaveCollection(CheckVersion);

            if (_AllInfos != null) _AllInfos.SaveCollection(CheckVersion);
            // Every per-type info collection requested or set through GetInfos or SetInfos is
            // saved as well.
            if (_InfosByType != null)
            {
                foreach (int type in _InfosByType.Keys)
                {
                    _InfosByType[type].SaveCollection(CheckVersion);
                }
            }
            if (_InfosToISObject != null) _InfosToISObject.SaveCollection(CheckVersion);
            if (_InfosToProduct != null) _InfosToProduct.SaveCollection(CheckVersion);

        }

		/// <summary>
		/// Async twin of SaveAttrs with the same holder, base and collection order. When something
		/// changed during a server-mode upload, it also fills ChangedByNest with the user's nest if
		/// the value is still Int32.MinValue and a user nest exists.
		/// </summary>
		protected override async Task SaveAttrsAsync(bool CheckVersion)
		{
			if (GetTotalSaveState() != EnumSaveState.UNCHANGED)
			{
                if (_BusinessCore.ImportFromServer)
                    _Attributes.ServerUpdating = ChangedOn;
                else if (_BusinessCore.ServerMode && _BusinessCore.UploadToServer && _Attributes.ChangedByNest == int.MinValue &&
                    _BusinessCore.UserSession.UserNest != null)
                    _Attributes.ChangedByNest = _BusinessCore.UserSession.UserNest.IDNest;
            }


			if (_CommHolder != null)
			{
				await _CommHolder.SaveAsync(CheckVersion);
				IDCommHolder = _CommHolder.IDCommHolder;
			}
			if (_DocumentHolder != null)
			{
				await _DocumentHolder.SaveAsync(CheckVersion);
				IDDocumentHolder = _DocumentHolder.IDDocumentHolder;
			}
			if (_LogHolder != null)
			{
				await _LogHolder.SaveAsync(CheckVersion);
				IDLogHolder = _LogHolder.IDLogHolder;
			}
			await base.SaveAttrsAsync(CheckVersion);
			if (_UrlReferences != null) await UrlReferences.SaveCollectionAsync(CheckVersion);
			if (_DescriptionFiles != null) await DescriptionFiles.SaveCollectionAsync(CheckVersion);
			if (_OtherUrlReferences != null) await OtherUrlReferences.SaveCollectionAsync(CheckVersion);
			if (_AllOtherUrlReferences != null) await AllOtherUrlReferences.SaveCollectionAsync(CheckVersion);
			if (_OtherUrlReferencesWithoutGallery != null && !_BusinessCore.EditingMode)
			{
				await OtherUrlReferencesWithoutGallery.SaveCollectionAsync(CheckVersion);
			}
			if (_GalleryPictures != null && !_BusinessCore.EditingMode)
			{
				await _GalleryPictures.SaveCollectionAsync(CheckVersion);
			}
			if (_ProtectedUrlReferences != null) await ProtectedUrlReferences.SaveCollectionAsync(CheckVersion);

			if (_AllInfos != null) await _AllInfos.SaveCollectionAsync(CheckVersion);
			if (_InfosByType != null)
			{
				foreach (int infoType in _InfosByType.Keys)
				{
					await _InfosByType[infoType].SaveCollectionAsync(CheckVersion);
				}
			}
			if (_InfosToISObject != null) await _InfosToISObject.SaveCollectionAsync(CheckVersion);
			if (_InfosToProduct != null) await _InfosToProduct.SaveCollectionAsync(CheckVersion);

		}

		internal EnumSaveState InnerPropertiesState { get {return GetPropertiesState();}}

		/// <summary>
		/// Starts from the base state. Each loaded child that reports anything other than UNCHANGED
		/// turns the result into UPDATED; otherwise the earlier result is kept. Example: base
		/// UNCHANGED and GalleryPictures reporting INSERTED gives UPDATED. The write call comes
		/// before the comparison, so save infos are written for every loaded child even after the
		/// result is already UPDATED.
		/// </summary>
		protected override EnumSaveState GetPropertiesState()
		{
			EnumSaveState res = base.GetPropertiesState();
			if (_CommHolder != null)
			{
				res = WriteSinglePropertyToSaveInfos(_CommHolder, "CommHolder") == EnumSaveState.UNCHANGED ? res : EnumSaveState.UPDATED;
			}

			if (_UrlReferences != null) res = WriteCollectionToSaveInfos(_UrlReferences, "URLReferences") == EnumSaveState.UNCHANGED ? res : EnumSaveState.UPDATED;
			if (_OtherUrlReferences != null) res = WriteCollectionToSaveInfos(_OtherUrlReferences, "OtherUrlReferences") == EnumSaveState.UNCHANGED ? res : EnumSaveState.UPDATED;
			if (_AllOtherUrlReferences != null) res = WriteCollectionToSaveInfos(_AllOtherUrlReferences, "AllOtherUrlReferences") == EnumSaveState.UNCHANGED ? res : EnumSaveState.UPDATED;
			if (_OtherUrlReferencesWithoutGallery != null) res = WriteCollectionToSaveInfos(_OtherUrlReferencesWithoutGallery, "OtherUrlReferencesWithoutGallery") == EnumSaveState.UNCHANGED ? res : EnumSaveState.UPDATED;
			if (_GalleryPictures != null) res = WriteCollectionToSaveInfos(_GalleryPictures, "GalleryPictures") == EnumSaveState.UNCHANGED ? res : EnumSaveState.UPDATED;
			if (_ProtectedUrlReferences != null) res = WriteCollectionToSaveInfos(_ProtectedUrlReferences, "ProtectedUrlReferences") == EnumSaveState.UNCHANGED ? res : EnumSaveState.UPDATED;
			if (_DescriptionFiles != null) res = WriteCollectionToSaveInfos(_DescriptionFiles, "DescriptionFiles") == EnumSaveState.UNCHANGED ? res : EnumSaveState.UPDATED;

			if (_AllInfos != null) res = WriteCollectionToSaveInfos(_AllInfos, "Infos") == EnumSaveState.UNCHANGED ? res : EnumSaveState.UPDATED;
			if (_InfosByType != null)
			{
				foreach (int type in _InfosByType.Keys)
				{
					// Every per-type info collection is written under the same name, "Infos", as
					// the full info collection.
					res = WriteCollectionToSaveInfos(_InfosByType[type], "Infos") == EnumSaveState.UNCHANGED ? res : EnumSaveState.UPDATED;
				}
			}
			if (_InfosToISObject != null) res = WriteCollectionToSaveInfos(_InfosToISObject, "InfosToISObject") == EnumSaveState.UNCHANGED ? res : EnumSaveState.UPDATED;
			if (_InfosToProduct != null) res = WriteCollectionToSaveInfos(_InfosToProduct, "InfosToProduct") == EnumSaveState.UNCHANGED ? res : EnumSaveState.UPDATED;
			
			return res;
		}

		/// <summary>
		/// Comm requests and document additional infos keep their cache entry when inserted; every
		/// other type asks for removal.
		/// </summary>
		protected override bool IsRemoveFromCacheOnInsertNeeded()
		{
			if (IDISObjectType == (int)ISObjectTypeEnum.COMMREQUEST || IDISObjectType == (int)ISObjectTypeEnum.DOCUMENTADDITIONALINFO)
				return false;
			else
				return true;
		}

		/// <summary>
		/// Passes the switch on only to holders that are already loaded; a holder created later
		/// does not get it from this call.
		/// </summary>
		public override void SetLogChangesEnabled()
		{
			base.SetLogChangesEnabled();
			if (_CommHolder != null) _CommHolder.SetLogChangesEnabled();
			if (_DocumentHolder != null) _DocumentHolder.SetLogChangesEnabled();
		}

		/// <summary>
		/// Combines the base list with the updated properties of the comm and document holders,
		/// each under its own prefix. A holder contributes only when its total state is UPDATED.
		/// Example: with prefix "Product.", a changed comm holder property comes out as
		/// "Product.CommHolder." followed by its name.
		/// </summary>
		internal override string[] GetUpdatedProperties(string prefix)
		{
			List<string> list = new List<string>();
			list.AddRange(base.GetUpdatedProperties(prefix));
			if (_CommHolder != null && _CommHolder.GetTotalSaveState() == EnumSaveState.UPDATED)
			{
				list.AddRange(_CommHolder.GetUpdatedProperties(prefix + "CommHolder."));
			}
			if (_DocumentHolder != null && _DocumentHolder.GetTotalSaveState() == EnumSaveState.UPDATED)
			{
				list.AddRange(_DocumentHolder.GetUpdatedProperties(prefix + "DocumentHolder."));
			}
			return list.ToArray();
		}

		private Boolean IsBindColls(ExchConfigItem cfgItem)
		{
			foreach (ExchConfigItem item in cfgItem.ChildItems)
			{
				// A null BindCollection also counts, because null is not equal to String.Empty.
				if (item.BindCollection != String.Empty) return true;
			}
			return false;
		}


        /// <summary>
        /// An object that is still INSERTED is always OK. On the server, only objects last changed
        /// by another nest are compared. Example: stored ServerVersionID 5 with incoming Version 4
        /// gives OLDVERSION, while an incoming 5 or 6 gives OK. On a client the incoming version is
        /// ignored, and only ChangedOn against ServerUpdating decides.
        /// </summary>
        public EnumObjectImportState CheckVersionObject(int Version)
        {

            EnumObjectImportState s = EnumObjectImportState.OK;
            if (_SaveState != EnumSaveState.INSERTED)
            {
                if (_BusinessCore.ServerMode)
                {
                    if (ChangedByNest != _BusinessCore.UserSession.UserNest.IDNest)
                    {
                        if (ServerVersionID > Version)
                            s = EnumObjectImportState.OLDVERSION;
                    }
                }
                else
                {
                    if (ChangedOn > ServerUpdating)
                        s = EnumObjectImportState.ACTUALIZEDBYCLIENT;
                }
            }

            return s;
        }

		/// <summary>
		/// Decides from the item's ImportMode whether imported data may be applied. NoChanges never
		/// allows it. InsertOnly allows it only for objects created during the current import.
		/// NotWhenEmpty allows it only when the value is not empty. Standard, and any mode not
		/// listed, always allows it.
		/// </summary>
		bool getXmlCanSetPropertyValue(ExchConfigItem childExchConfigItem, bool isValueEmpty)
	    {
	        bool canSet = false;
	        switch (childExchConfigItem.ImportMode)
	        {
                case ExchConfigItem.EnumItemImportMode.NoChanges:
                    break;
                case ExchConfigItem.EnumItemImportMode.InsertOnly:
                    if (IsAddedInThisImport()) 
						canSet = true;
	                break;
                case ExchConfigItem.EnumItemImportMode.NotWhenEmpty:
                    if(!isValueEmpty)
                        canSet = true;
                    break;
	            case ExchConfigItem.EnumItemImportMode.Standard:
	            default:
	                canSet = true;
	                break;
            }
	        return canSet;
	    }

        /// <summary>
        /// An object counts as added in this import when it was created at or after the import
        /// start. Example: with the import starting at 10:00, an object created at 10:00 or later
        /// qualifies, and one created at 09:59 does not.
        /// </summary>
        protected override bool IsAddedInThisImport()
        {
            return CreatedOn >= _BusinessCore.DateImportStart;
        }

		/// <summary>
		/// Runs in two phases. The first loads each child XML element into its matching _CollList
		/// collection. The second checks whether any collection changed and saves or applies save
		/// rules accordingly. Finally it records the object in ChangeObjects when that list exists.
		/// </summary>
		public void LoadFromXml(XmlElement element, ExchConfigItem cfgItem)
		{
			// With no collection table, nothing happens at all, not even the ChangeObjects record.
			if (_CollList != null)
			{
				BasicCollection coll;
				foreach (XmlNode node in element.ChildNodes)
				{
					ExchConfigItem subItm = cfgItem.FindSubItem(node.Name);
					// When the matched item has a KeySelection, several configuration items can
					// share this element name. Each one is applied in turn to the same collection,
					// each with its own Keys filter and import mode.
					if(subItm != null && !String.IsNullOrEmpty(subItm.KeySelection))
					{
                        String key = node.Name.ToLower();
						List<ExchConfigItem> subItems =  cfgItem.FindSubItemsL(key);
					    foreach (ExchConfigItem subItem in subItems)
					    {
                            // An element without child nodes counts as an empty value for the
                            // NotWhenEmpty mode.
                            bool canImport = getXmlCanSetPropertyValue(subItem, !node.HasChildNodes);
					        if (canImport && _CollList.ContainsKey(key))
					        {
					            coll = _CollList[key] as BasicCollection;
                                // SelectForKeys narrows the collection to the items matching the
                                // configured keys. Only that narrowed view is loaded for this
                                // item; the table keeps the full collection.
                                if (!String.IsNullOrEmpty(subItem.Keys))
                                {
                                    coll = coll.SelectForKeys(new JSKeys(subItem.Keys));
                                }
                                // Bound sub-collections are attached to the existing items before
                                // the XML is loaded into the collection.
                                if (subItem.BindSubitem != null)
                                {
                                    fillCollectionItemsWithBindSubCollection(coll.ParentObject, coll, subItem.BindSubitem);
                                }
					            try
					            {
					                // The default owner property for language attribute
					                // collections is written onto the configuration item itself,
					                // so it also applies to every later use of that item.
					                if (coll is ProductBaseLangAttrsCollection)
					                {
					                    if (String.IsNullOrEmpty(subItem.ItemOwnerProperty))
					                        subItem.ItemOwnerProperty = "ProductBase";
					                }
					                // The owner property in the item falls back to
					                // ObjectAsProperty when ItemOwnerProperty is empty.
					                String ownerPropertyInItem = subItem.ItemOwnerProperty;
					                if (String.IsNullOrEmpty(ownerPropertyInItem)) ownerPropertyInItem = subItem.ObjectAsProperty;
					                coll.LoadFromXml(node as XmlElement, ownerPropertyInItem, ExternalID, subItem.OwnerProperty, subItem, false, null);
					            }
					            catch (Exception ex)
					            {
					                // The rethrown exception adds the object's ExternalID and the
					                // parent element's XML to the message and keeps the original
					                // as the inner exception.
					                throw new Exception(ex.Message+" Error loading bind collection from xml. ExternalID="+ ExternalID +", XmlNode="+ node.ParentNode.OuterXml, ex);
					            }
                                // After loading, an inlevels collection gets a root level keyed by
                                // this object's ExternalID.
                                if (coll is InlevelsCollection)
                                {
                                    ((coll as InlevelsCollection)).AddRootLevel(ExternalID);
                                }
                            }
                        }
					}
					else
					{
                        // This branch also runs when subItm is null. An XML element with no
                        // matching configuration item is skipped.
                        bool canImport = subItm != null && getXmlCanSetPropertyValue(subItm, !node.HasChildNodes);
						if (canImport && _CollList.ContainsKey(node.Name.ToLower()))
						{
						    String key = node.Name.ToLower();
                            coll = _CollList[key] as BasicCollection;
                            if (!String.IsNullOrEmpty(subItm.Keys))
                            {
                                coll = coll.SelectForKeys(new JSKeys(subItm.Keys));
                            }
						    if (subItm.BindSubitem != null)
						    {
						        fillCollectionItemsWithBindSubCollection(coll.ParentObject, coll, subItm.BindSubitem);
						    }
						    try
						    {
						        if (coll is ProductBaseLangAttrsCollection)
						        {
						            if (String.IsNullOrEmpty(subItm.ItemOwnerProperty))
						                subItm.ItemOwnerProperty = "ProductBase";
						        }
						        String ownerPropertyInItem = subItm.ItemOwnerProperty;
						        if (String.IsNullOrEmpty(ownerPropertyInItem)) ownerPropertyInItem = subItm.ObjectAsProperty;
						        coll.LoadFromXml(node as XmlElement, ownerPropertyInItem, ExternalID, subItm.OwnerProperty, subItm, false, null);
						    }
						    catch (Exception ex)
						    {
						        throw new Exception(ex.Message + " Error loading bind collection from xml. ExternalID=" + ExternalID +
						                            ", XmlNode=" + node.ParentNode.OuterXml, ex);
						    }
						    if (coll is InlevelsCollection)
						    {
						        ((coll as InlevelsCollection)).AddRootLevel(ExternalID);
						    }
						}
					}
				}
				// The flags below record which product collections are present. They matter only
				// for a product import on the server, and in that case the loop below never breaks
				// early, so every key is seen.
				bool isProductImportOnServer = _BusinessCore.ServerMode && IDISObjectType == (int)ISObjectTypeEnum.PRODUCT;
				bool isProductImport = IDISObjectType == (int)ISObjectTypeEnum.PRODUCT;
				bool isChange = false;
				bool productPricesAffected = false;
				bool isInlevels = false,
					isProductPropertyRefinements = false,
					isProductLangAttrs = false;
				// Save state is read from every collection in the table, including those the XML
				// did not touch in this call.
				foreach (object key in _CollList.Keys)
				{
					BasicCollection subcoll = _CollList[key] as BasicCollection;
					if (isProductImport && key.ToString().ToUpper() == "INLEVELS")
						isInlevels = true;
					if (isProductImport && key.ToString().ToUpper() == "PRODUCTPROPERTYREFINEMENTS")
						isProductPropertyRefinements = true;
					if (isProductImport && key.ToString().ToUpper() == "PRODUCTLANGATTRS")
						isProductLangAttrs = true;
					// Off the server, the loop stops at the first changed collection. On a
					// product import on the server, every key is visited, so the flags reflect
					// all collections.
					if (subcoll.GetTotalSaveState() != EnumSaveState.UNCHANGED)
					{
						isChange = true;
						if (isProductImportOnServer) 
						{
							// Every changed collection is checked for price impact.
							if (Product.IsPricesAffectingCollection(key.ToString(), subcoll)) productPricesAffected = true;
						}
						else
						{
							break;
						}
					}
				}
				// A change raises the version by one and stamps ChangedOn with the local time, for
				// example VersionID 12 becomes 13. On a client exporting while importing from the
				// server, ServerUpdating is kept equal to the new ChangedOn.
				if (isChange)
				{
				    VersionID += 1;
					ChangedOn = DateTime.Now;
					if (!_BusinessCore.ServerMode && _BusinessCore.ExportMode != EnumExportMode.NONE && _BusinessCore.ImportFromServer)
					{
						ServerUpdating = ChangedOn;
					}
					// The conflict check runs before the transaction opens. If it throws
					// EConflictingUpdate, nothing is saved.
					CheckConflictingUpdate(element, cfgItem);

					// All collections, the optional price invalidation, the object save and the
					// save rules share one transaction. Any exception rolls everything back and is
					// thrown again. The collections are saved before the object itself.
					_BusinessCore.DBEngineMod.BeginTransaction();
					try
					{
						foreach (object key in _CollList.Keys)
						{
							(_CollList[key] as BasicCollection).SaveCollection(true);
						}
						if (isProductImportOnServer) 
						{
							if (IsFinalProductPricesInvalidationRequired(productPricesAffected)) InvalidateFinalPricesForProduct();
						}
						Save(true);
						// On the changed path only the inlevels or parameter rules can run, with
						// inlevels taking precedence. Language attribute rules run only in the
						// unchanged branch below.
						if (isProductImportOnServer) 
						{
							if (isInlevels) applyProductSaveRulesForInlevels();
							else if (isProductPropertyRefinements) 
								applyProductSaveRulesForParams();
						}
						_BusinessCore.DBEngineMod.CommitTransaction();
					}
					catch (Exception e)
					{
						_BusinessCore.DBEngineMod.RollbackTransaction();
						throw e;
					}
				}
				else
				{
					// With no change there is no save and no version bump, but the server still
					// runs product save rules chosen by which collections are present: inlevels
					// first, then parameters, then language attributes.
					if (isProductImportOnServer)
					{
						if (isInlevels) applyProductSaveRulesForInlevels();
						else if (isProductPropertyRefinements) applyProductSaveRulesForParams();
						else if (isProductLangAttrs) applyProductSaveRulesForLangAttrs();
					}
				}

				// The record is added whether or not anything changed. It is marked confirmed and
				// carries the current VersionID, which includes the bump when there was a change.
				if (this._BusinessCore.ChangeObjects != null)
				{
					BusinessCore.ChangeObjectInfo info = new BusinessCore.ChangeObjectInfo();
					info.ISObjectType = IDISObjectType;
					info.VersionID = VersionID;
					info.PrimaryKey = PrimaryKey;
					info.ExternalID = ExternalID;
					info.IsConfirmed = true;
					_BusinessCore.ChangeObjects.Add(info);
				}
			}
		}

        /// <summary>
        /// Async twin of LoadFromXml with the same two phases, transaction and ChangeObjects
        /// record. Key selection, sub-collection binding, loading, the conflict check, saves and
        /// save rules are all awaited.
        /// </summary>
        public async Task LoadFromXmlAsync(XmlElement element, ExchConfigItem cfgItem)
        {
            if (_CollList != null)
            {
                foreach (XmlNode node in element.ChildNodes)
                {
                    ExchConfigItem subItm = cfgItem.FindSubItem(node.Name);
                    BasicCollection coll;
                    if (subItm != null && !String.IsNullOrEmpty(subItm.KeySelection))
                    {
                        String key = node.Name.ToLower();
                        List<ExchConfigItem> subItems = cfgItem.FindSubItems(node.Name);
                        foreach (ExchConfigItem subItem in subItems)
                        {
                            bool canImport = getXmlCanSetPropertyValue(subItem, !node.HasChildNodes);
                            if (canImport && _CollList.ContainsKey(key))
                            {
                                coll = _CollList[key] as BasicCollection;
                                if (!String.IsNullOrEmpty(subItem.Keys))
                                {
                                    coll = await coll.SelectForKeysAsync(new JSKeys(subItem.Keys));
                                }
                                if (subItem.BindSubitem != null)
                                {
                                    await fillCollectionItemsWithBindSubCollectionAsync(coll.ParentObject, coll, subItem.BindSubitem);
                                }
                                try
                                {
                                    if (coll is ProductBaseLangAttrsCollection)
                                    {
                                        if (String.IsNullOrEmpty(subItem.ItemOwnerProperty))
                                            subItem.ItemOwnerProperty = "ProductBase";
                                    }
                                    String ownerPropertyInItem = subItem.ItemOwnerProperty;
                                    if (String.IsNullOrEmpty(ownerPropertyInItem)) ownerPropertyInItem = subItem.ObjectAsProperty;
                                    await coll.LoadFromXmlAsync(node as XmlElement, ownerPropertyInItem, ExternalID,
                                        subItem.OwnerProperty, subItem, false, null);
                                }
                                catch (Exception ex)
                                {
                                    throw new Exception(ex.Message + " Error loading bind collection from xml. ExternalID=" + ExternalID +
                                        ", XmlNode=" + node.ParentNode.OuterXml, ex);
                                }
                                if (coll is InlevelsCollection)
                                {
                                    ((coll as InlevelsCollection)).AddRootLevel(ExternalID);
                                }
                            }
                        }
                    }
                    else
                    {
                        bool canImport = subItm != null && getXmlCanSetPropertyValue(subItm, !node.HasChildNodes);
                        if (canImport && _CollList.ContainsKey(node.Name.ToLower()))
                        {
                            String key = node.Name.ToLower();
                            coll = _CollList[key] as BasicCollection;
                            if (!String.IsNullOrEmpty(subItm.Keys))
                            {
                                coll = await coll.SelectForKeysAsync(new JSKeys(subItm.Keys));
                            }
                            if (subItm.BindSubitem != null)
                            {
                                await fillCollectionItemsWithBindSubCollectionAsync(coll.ParentObject, coll, subItm.BindSubitem);
                            }
                            try
                            {
                                if (coll is ProductBaseLangAttrsCollection)
                                {
                                    if (String.IsNullOrEmpty(subItm.ItemOwnerProperty))
                                        subItm.ItemOwnerProperty = "ProductBase";
                                }
                                String ownerPropertyInItem = subItm.ItemOwnerProperty;
                                if (String.IsNullOrEmpty(ownerPropertyInItem)) ownerPropertyInItem = subItm.ObjectAsProperty;
                                await coll.LoadFromXmlAsync(node as XmlElement, ownerPropertyInItem, ExternalID, subItm.OwnerProperty, subItm, false, null);
                            }
                            catch (Exception ex)
                            {
                                throw new Exception(ex.Message + " Error loading bind collection from xml. ExternalID=" + ExternalID +
                                    ", XmlNode=" + node.ParentNode.OuterXml, ex);
                            }
                            if (coll is InlevelsCollection)
                            {
                                ((coll as InlevelsCollection)).AddRootLevel(ExternalID);
                            }
                        }
                    }
                }
                bool isProductImportOnServer = _BusinessCore.ServerMode && IDISObjectType == (int)ISObjectTypeEnum.PRODUCT;
                bool isProductImport = IDISObjectType == (int)ISObjectTypeEnum.PRODUCT;
                bool isChange = false;
                bool productPricesAffected = false;
                bool isInlevels = false,
                    isProductPropertyRefinements = false,
                    isProductLangAttrs = false;
                foreach (object key in _CollList.Keys)
                {
                    BasicCollection subcoll = _CollList[key] as BasicCollection;
                    if (isProductImport && key.ToString().ToUpper() == "INLEVELS")
                        isInlevels = true;
                    if (isProductImport && key.ToString().ToUpper() == "PRODUCTPROPERTYREFINEMENTS")
                        isProductPropertyRefinements = true;
                    if (isProductImport && key.ToString().ToUpper() == "PRODUCTLANGATTRS")
                        isProductLangAttrs = true;
                    if (subcoll.GetTotalSaveState() != EnumSaveState.UNCHANGED)
                    {
                        isChange = true;
                        // Same as in LoadFromXml: off the server the loop stops at the first changed
                        // collection, and on the server the price impact of every changed one is recorded.
                        if (!isProductImportOnServer)
                        {
                            break;
                        }
                        if (Product.IsPricesAffectingCollection(key.ToString(), subcoll)) productPricesAffected = true;
                    }
                }
                if (isChange)
                {
                    VersionID += 1;
                    ChangedOn = DateTime.Now;
                    if (!_BusinessCore.ServerMode && _BusinessCore.ExportMode != EnumExportMode.NONE && _BusinessCore.ImportFromServer)
                    {
                        ServerUpdating = ChangedOn;
                    }
                    await CheckConflictingUpdateAsync(element, cfgItem);

                    _BusinessCore.DBEngineMod.BeginTransaction();
                    try
                    {
                        foreach (object key in _CollList.Keys)
                        {
                            await (_CollList[key] as BasicCollection).SaveCollectionAsync(true);
                        }
                        if (isProductImportOnServer)
                        {
                            if (IsFinalProductPricesInvalidationRequired(productPricesAffected)) await InvalidateFinalPricesForProductAsync();
                        }
                        await SaveAsync(true);
                        if (isProductImportOnServer)
                        {
                            if (isInlevels) await applyProductSaveRulesForInlevelsAsync();
                            else if (isProductPropertyRefinements) await applyProductSaveRulesForParamsAsync();
                        }
                        _BusinessCore.DBEngineMod.CommitTransaction();
                    }
                    catch (Exception e)
                    {
                        _BusinessCore.DBEngineMod.RollbackTransaction();
                        throw e;
                    }
                }
                else
                {
                    if (isProductImportOnServer)
                    {
                        if (isInlevels) await applyProductSaveRulesForInlevelsAsync();
                        else if (isProductPropertyRefinements) await applyProductSaveRulesForParamsAsync();
                        else if (isProductLangAttrs) await applyProductSaveRulesForLangAttrsAsync();
                    }
                }

                if (this._BusinessCore.ChangeObjects != null)
                {
                    BusinessCore.ChangeObjectInfo info = new BusinessCore.ChangeObjectInfo();
                    info.ISObjectType = IDISObjectType;
                    info.VersionID = VersionID;
                    info.PrimaryKey = PrimaryKey;
                    info.ExternalID = ExternalID;
                    info.IsConfirmed = true;
                    _BusinessCore.ChangeObjects.Add(info);
                }
            }
        }

		/// <summary>
		/// Runs only when product save rules exist and depend on parameters. The product is found
		/// by this object's ExternalID, and its refinements are replaced with the imported
		/// collection. Without a PRODUCTPROPERTYREFINEMENTS key the product stays null, and nothing
		/// is applied.
		/// </summary>
		private void applyProductSaveRulesForParams()
		{
			SaveRulesList rules = _BusinessCore.GetSaveRules(ISObjectTypeEnum.PRODUCT);
			if (rules != null && rules.DependsOnParams)
			{
				Product product = null;
				foreach (String key in _CollList.Keys)
				{
					if (key.ToUpper() == "PRODUCTPROPERTYREFINEMENTS")
					{
						product = _BusinessCore.GetProductByUID(ExternalID);
                        // A collection of the right type is assigned as is. An exchange collection
                        // is instead copied item by item into a new manually filled collection
                        // under "ProductProperties", because the product property expects that
                        // type.
                        if (_CollList[key] is ProductPropertyRefinementCollection)
                        {
                            product.ProductPropertyRefinements = _CollList[key] as ProductPropertyRefinementCollection;
                        }
                        else if(_CollList[key] is ProductPropertyRefinementCollectionForExchange)
                        {
                            ProductPropertyRefinementCollection targetColl = new ProductPropertyRefinementCollection(_BusinessCore, "ProductProperties", product);
                            targetColl.ManuallyFilled = true;
                            ProductPropertyRefinementCollectionForExchange sourceColl = _CollList[key] as ProductPropertyRefinementCollectionForExchange;
                            for (int i = 0; i < sourceColl.Count;i++ )
                            {
                                ProductPropertyRefinement item = sourceColl[i];
                                targetColl.Add(item);
                            }
                            product.ProductPropertyRefinements = targetColl;
                        }
						
					}
				}
				if (product != null)
				{
					// These reads of Inlevels and ProductLangAttrs happen before the rules are
					// applied; the async twin calls LoadInlevelsAsync and
					// LoadProductLangAttrsAsync at this point.
					if (rules.DependsOnInlevels)
					{
						InlevelsCollection c = product.Inlevels;
					}
					if (rules.DependsOnLangAttrs)
					{
						ProductBaseLangAttrsCollection c = product.ProductLangAttrs;
					}

					// The product is saved only when applying the rules changed it, and
					// SaveRulesDisabled is set before that save.
					rules.ApplyOn(product);
					if (product.SaveState == EnumSaveState.UPDATED)
					{
						product.SaveRulesDisabled = true;
						product.Save();
					}
				}
			}
		}

		/// <summary>
		/// Async twin of applyProductSaveRulesForParams. It loads dependent inlevels and language
		/// attributes explicitly before applying the rules.
		/// </summary>
		private async Task applyProductSaveRulesForParamsAsync()
		{
			SaveRulesList rules = _BusinessCore.GetSaveRules(ISObjectTypeEnum.PRODUCT);
			if (rules != null && rules.DependsOnParams)
			{
				Product product = null;
				foreach (String key in _CollList.Keys)
				{
					if (key.ToUpper() == "PRODUCTPROPERTYREFINEMENTS")
					{
						product = await _BusinessCore.GetProductByUIDAsync(ExternalID);
                        if (_CollList[key] is ProductPropertyRefinementCollection)
                        {
                            product.ProductPropertyRefinements = _CollList[key] as ProductPropertyRefinementCollection;
                        }
                        else if(_CollList[key] is ProductPropertyRefinementCollectionForExchange)
                        {
                            ProductPropertyRefinementCollection targetColl = new ProductPropertyRefinementCollection(_BusinessCore, "ProductProperties", product);
                            targetColl.ManuallyFilled = true;
                            ProductPropertyRefinementCollectionForExchange sourceColl = _CollList[key] as ProductPropertyRefinementCollectionForExchange;
                            for (int i = 0; i < sourceColl.Count; i++)
                            {
                                ProductPropertyRefinement item = sourceColl[i];
                                targetColl.Add(item);
                            }
                            product.ProductPropertyRefinements = targetColl;
                        }
						
					}
				}
				if (product != null)
				{
					if (rules.DependsOnInlevels)
					{
						await product.LoadInlevelsAsync();
					}
					if (rules.DependsOnLangAttrs)
					{
						await product.LoadProductLangAttrsAsync();
					}

					await rules.ApplyOnAsync(product);
					if (product.SaveState == EnumSaveState.UPDATED)
					{
						product.SaveRulesDisabled = true;
						await product.SaveAsync();
					}
				}
			}
		}

		/// <summary>
		/// Same flow as the parameter rules, but it requires a lang-attr dependency, replaces
		/// ProductLangAttrs with the imported collection, and reads inlevels and refinements when
		/// the rules depend on them.
		/// </summary>
		private void applyProductSaveRulesForLangAttrs()
		{
			SaveRulesList rules = _BusinessCore.GetSaveRules(ISObjectTypeEnum.PRODUCT);
			if (rules != null && rules.DependsOnLangAttrs)
			{
				Product product = null;
				foreach (String key in _CollList.Keys)
				{

					if (key.ToUpper() == "PRODUCTLANGATTRS")
					{
						product = _BusinessCore.GetProductByUID(ExternalID);
						product.ProductLangAttrs = _CollList[key] as ProductBaseLangAttrsCollection;

					}
				}
				if (product != null)
				{
					if (rules.DependsOnInlevels)
					{
						InlevelsCollection c = product.Inlevels;
					}
					if (rules.DependsOnParams)
					{
						ProductPropertyRefinementCollection c = product.ProductPropertyRefinements;
					}

					rules.ApplyOn(product);
					if (product.SaveState == EnumSaveState.UPDATED)
					{
						product.SaveRulesDisabled = true;
						product.Save();
					}
				}
			}
		}


		private async Task applyProductSaveRulesForLangAttrsAsync()
		{
			SaveRulesList rules = _BusinessCore.GetSaveRules(ISObjectTypeEnum.PRODUCT);
			if (rules != null && rules.DependsOnLangAttrs)
			{
				Product product = null;
				foreach (String key in _CollList.Keys)
				{

					if (key.ToUpper() == "PRODUCTLANGATTRS")
					{
						product = await _BusinessCore.GetProductByUIDAsync(ExternalID);
						product.ProductLangAttrs = _CollList[key] as ProductBaseLangAttrsCollection;

					}
				}
				if (product != null)
				{
					if (rules.DependsOnInlevels)
					{
						await product.LoadInlevelsAsync();
					}
					if (rules.DependsOnParams)
					{
						await product.LoadProductPropertyRefinementsAsync();
					}

					await rules.ApplyOnAsync(product);
					if (product.SaveState == EnumSaveState.UPDATED)
					{
						product.SaveRulesDisabled = true;
						await product.SaveAsync();
					}
				}
			}
		}

		/// <summary>
		/// Same flow for inlevels. The imported InlevelsCollection replaces the product's Inlevels
		/// before the rules run, and the product is saved only if the rules updated it.
		/// </summary>
		private void applyProductSaveRulesForInlevels()
		{
			SaveRulesList rules = _BusinessCore.GetSaveRules(ISObjectTypeEnum.PRODUCT);
			if (rules != null && rules.DependsOnInlevels)
			{
				Product product = null;
				foreach (String key in _CollList.Keys)
				{

					if (key.ToUpper() == "INLEVELS")
					{
						product = _BusinessCore.GetProductByUID(ExternalID);
						product.Inlevels = _CollList[key] as InlevelsCollection;

					}
				}
				if (product != null)
				{
					if (rules.DependsOnParams)
					{
						ProductPropertyRefinementCollection c = product.ProductPropertyRefinements;
					}
					if (rules.DependsOnLangAttrs)
					{
						ProductBaseLangAttrsCollection c = product.ProductLangAttrs;
					}

					rules.ApplyOn(product);
					if (product.SaveState == EnumSaveState.UPDATED)
					{
						product.SaveRulesDisabled = true;
						product.Save();
					}
				}
			}
		}

		private async Task applyProductSaveRulesForInlevelsAsync()
		{
			SaveRulesList rules = _BusinessCore.GetSaveRules(ISObjectTypeEnum.PRODUCT);
			if (rules != null && rules.DependsOnInlevels)
			{
				Product product = null;
				foreach (String key in _CollList.Keys)
				{

					if (key.ToUpper() == "INLEVELS")
					{
						product = await _BusinessCore.GetProductByUIDAsync(ExternalID);
						product.Inlevels = _CollList[key] as InlevelsCollection;

					}
				}
				if (product != null)
				{
					if (rules.DependsOnParams)
					{
						await product.LoadProductPropertyRefinementsAsync();
					}
					if (rules.DependsOnLangAttrs)
					{
						await product.LoadProductLangAttrsAsync();
					}

					await rules.ApplyOnAsync(product);
					if (product.SaveState == EnumSaveState.UPDATED)
					{
						product.SaveRulesDisabled = true;
						await product.SaveAsync();
					}
				}
			}
		}

		/// <summary>
		/// Never required off the server.
		/// </summary>
		bool IsFinalProductPricesInvalidationRequired(bool pricesAffected)
		{
			if (!_BusinessCore.ServerMode) return false;
			// When ExchangeForDataPart is PRODUCTPRICES, final prices are always invalidated,
			// whatever the collections changed.
			if (_BusinessCore.ExchangeForDataPart == (short)Modules.PartialDataExchange.PartIDEnum.PRODUCTPRICES) return true;
			// Otherwise the decision follows the flag gathered from the changed collections.
			// Example: on the server with another data part, a change that only touched
			// collections not affecting prices returns false.
			return pricesAffected;
		}

		private void InvalidateFinalPricesForProduct()
		{
			// let database know, that final prices for this product are now invalid
			Product.InvalidateFinalProductPricesByISObject(_BusinessCore.DBEngineMod, IDISObject);
		}

		private async Task InvalidateFinalPricesForProductAsync()
		{
			// let database know, that final prices for this product are now invalid
			await Product.InvalidateFinalProductPricesByISObjectAsync(_BusinessCore.DBEngineMod, IDISObject);
		}

		/// <summary>
		/// Carries both results of the async change lookup, because async methods cannot have out
		/// parameters.
		/// </summary>
		internal class ChangedOnWithType
		{
			public DateTime? ChangedOn;
			public int ChangeType;

			public ChangedOnWithType(DateTime? changedOn, int changeType)
			{
				ChangedOn = changedOn;
				ChangeType = changeType;
			}
		}

		/// <summary>
		/// Reads the newest ISObjectChange row, by highest intIDRow, for this object and the given
		/// nest. With no row, or with NULL columns, the date stays null and ChangeType stays 0.
		/// </summary>
		internal DateTime? GetLastChangeByNest(Nest nest, out int ChangeType)
		{
			DateTime? ret = null;
			ChangeType = 0;
			string cmd = "Select top 1 datChangedOn, intChangeType from dbo.ISObjectChange where intIDISObject = @intIDISObject and intIDNest=@intIDNest order by intIDRow desc";
			using (DbDataReader reader = _BusinessCore.DBEngineMod.ExecuteReader(System.Data.CommandType.Text, cmd, new System.Data.SqlClient.SqlParameter("@intIDISObject", IDISObject), new System.Data.SqlClient.SqlParameter("@intIDNest", nest.IDNest)))
			{
				if (reader.Read())
				{
					if (!reader.IsDBNull(0)) ret = reader.GetDateTime(0);
					if (!reader.IsDBNull(1)) ChangeType = reader.GetInt32(1);
				}
			}
			return ret;
		}

		internal async Task<ChangedOnWithType> GetLastChangeByNestAsync(Nest nest)
		{
			int ChangeType = 0;
			DateTime? result = null;
			ChangeType = 0;
			string cmd = "Select top 1 datChangedOn, intChangeType from dbo.ISObjectChange where intIDISObject = @intIDISObject and intIDNest=@intIDNest order by intIDRow desc";
			using (DbDataReader reader = await _BusinessCore.DBEngineMod.ExecuteReaderAsync(System.Data.CommandType.Text, cmd, new System.Data.SqlClient.SqlParameter("@intIDISObject", IDISObject), new System.Data.SqlClient.SqlParameter("@intIDNest", nest.IDNest)))
			{
				if (await reader.ReadAsync())
				{
					if (!await reader.IsDBNullAsync(0)) result = await reader.GetFieldValueAsync<DateTime>(0);
					if (!await reader.IsDBNullAsync(1)) ChangeType = await reader.GetFieldValueAsync<int>(1);
				}
			}
			return new ChangedOnWithType(result, ChangeType);
		}

		private void CheckConflictingUpdate(XmlNode element, ExchConfigItem exchConfigItem)
		{
			// Runs only on the server, only with conflict checking enabled, and only for objects
			// already in the database.
			if (_BusinessCore.ServerMode && _BusinessCore.CheckConflictingUpdates && SaveState != EnumSaveState.INSERTED)
			{
				int ChangeType;
				DateTime? lastServerChange = GetLastChangeByNest(_BusinessCore.ServerNest, out ChangeType);
				if (lastServerChange != null && ChangeType == (int)ChangeTypeEnum.UPDATE)
				{

					// ServerUpdating and DateUpdated are the attributes that a client upload
					// writes in setXmlAttributes and getXmlElementAttributes. A missing attribute
					// yields DateTime.MinValue, and that skips the check.
					DateTime serverUpdating = StaticFunctions.GetAttributeValue(element, "ServerUpdating", typeof(DateTime), DateTime.MinValue);
					DateTime managerUpdate = StaticFunctions.GetAttributeValue(element, "DateUpdated", typeof(DateTime), DateTime.MinValue);
					// A conflict is possible only when the server changed the object after the
					// client's last sync and the client also edited it after that sync. Example:
					// sync at 10:00, client edit at 10:30, server change at 10:15 passes; a server
					// change at 09:50 does not.
					if (managerUpdate > DateTime.MinValue && lastServerChange.Value > serverUpdating && managerUpdate > serverUpdating && serverUpdating > DateTime.MinValue)
					{
						// Collects the property names the server nest changed since the client's
						// sync, with key parts removed.
						List<String> updatedProps = GetUpdatedPropertiesByNestSince(serverUpdating, _BusinessCore.ServerNest, false);
						if (updatedProps != null && updatedProps.Count > 0)
						{
							// Only properties that map to unrestricted children of the
							// configuration item count as a conflict; for any other changes it
							// logs "NOT Conflicting" and continues.
							if (exchConfigItem.GetHasChildsWithoutRestrictions(updatedProps, GetType(), false))
							{
								IsUpdateConflict = true;
							}
							else
							{
                                _BusinessCore.LogToDB("NOT Conflicting update of " + element.Name + " UID: " + ExternalID, 
                                    "ServerUpdating: " + serverUpdating.ToString("o") + ", ManagerUpdate: " + managerUpdate.ToString("o") + 
                                    ", ServerUpdate: " + ChangedOn.ToString("o") + ", Properties modified on server: " + String.Join(",",updatedProps));
							}
						}
						if (IsUpdateConflict)
						{
                            // Outside the IGNORECONFLICTS master mode, a conflict is logged and
                            // aborts the import; in that mode it is logged as an OVERRIDE and the
                            // import goes on.
                            if (!_BusinessCore.IsMasterExchangeMode(BusinessCore.EnumMasterMode.IGNORECONFLICTS))
                            {
                                _BusinessCore.LogToDB("Conflicting update of " + element.Name + " UID: " + ExternalID,
								    "ServerUpdating: " + serverUpdating.ToString("o") + ", ManagerUpdate: " + managerUpdate.ToString("o") + 
                                    ", ServerUpdate: " + ChangedOn.ToString("o") + ", Properties modified on server: " + String.Join(",", updatedProps));

                                throw new EConflictingUpdate();
                            }

                            _BusinessCore.LogToDB("Conflicting update OVERRIDE of " + element.Name + " UID: " + ExternalID,
                                "ServerUpdating: " + serverUpdating.ToString("o") + ", ManagerUpdate: " + managerUpdate.ToString("o") +
                                ", ServerUpdate: " + ChangedOn.ToString("o") + ", Properties modified on server: " + String.Join(",", updatedProps));
                        }
					}
				}
			}
		}


		/// <summary>
		/// Async twin of CheckConflictingUpdate, with the same conditions, logging and exception.
		/// </summary>
		private async Task CheckConflictingUpdateAsync(XmlNode element, ExchConfigItem exchConfigItem)
		{
			if (_BusinessCore.ServerMode && _BusinessCore.CheckConflictingUpdates && SaveState != EnumSaveState.INSERTED)
			{
				ChangedOnWithType changedon = await GetLastChangeByNestAsync(_BusinessCore.ServerNest);
				DateTime? lastServerChange = changedon.ChangedOn;
				int lastChangeType = changedon.ChangeType;
				if (lastServerChange != null && lastChangeType == (int)ChangeTypeEnum.UPDATE)
				{

					DateTime serverUpdating = StaticFunctions.GetAttributeValue(element, "ServerUpdating", typeof(DateTime), DateTime.MinValue);
					DateTime managerUpdate = StaticFunctions.GetAttributeValue(element, "DateUpdated", typeof(DateTime), DateTime.MinValue);
					if (managerUpdate > DateTime.MinValue && lastServerChange.Value > serverUpdating && managerUpdate > serverUpdating && serverUpdating > DateTime.MinValue)
					{
						List<String> updatedProps = await GetUpdatedPropertiesByNestSinceAsync(serverUpdating, _BusinessCore.ServerNest, false);
						if (updatedProps != null && updatedProps.Count > 0)
						{
							if (exchConfigItem.GetHasChildsWithoutRestrictions(updatedProps, GetType(), false))
							{
								IsUpdateConflict = true;
							}
							else
							{
								_BusinessCore.LogToDB("NOT Conflicting update of " + element.Name + " UID: " + ExternalID,
									"ServerUpdating: " + serverUpdating.ToString("o") + ", ManagerUpdate: " + managerUpdate.ToString("o") +
									", ServerUpdate: " + ChangedOn.ToString("o") + ", Properties modified on server: " + String.Join(",", updatedProps));
							}
						}
						if (IsUpdateConflict)
						{
							if (!_BusinessCore.IsMasterExchangeMode(BusinessCore.EnumMasterMode.IGNORECONFLICTS))
							{
								_BusinessCore.LogToDB("Conflicting update of " + element.Name + " UID: " + ExternalID,
									"ServerUpdating: " + serverUpdating.ToString("o") + ", ManagerUpdate: " + managerUpdate.ToString("o") +
									", ServerUpdate: " + ChangedOn.ToString("o") + ", Properties modified on server: " + String.Join(",", updatedProps));

								throw new EConflictingUpdate();
							}

							_BusinessCore.LogToDB("Conflicting update OVERRIDE of " + element.Name + " UID: " + ExternalID,
								"ServerUpdating: " + serverUpdating.ToString("o") + ", ManagerUpdate: " + managerUpdate.ToString("o") +
								", ServerUpdate: " + ChangedOn.ToString("o") + ", Properties modified on server: " + String.Join(",", updatedProps));
						}
					}
				}
			}
		}

		/// <summary>
		/// Collects the distinct property names from change-log rows of one nest since the given
		/// date, in log order. Each row holds a semicolon-separated list, and empty entries are
		/// dropped.
		/// </summary>
		public List<String> GetUpdatedPropertiesByNestSince(DateTime dateSince, Nest nest, bool withKeys)
		{
			List<string> result = new List<string>();
			string cmd = "Select strUpdatedProperties from dbo.ISObjectChangeLog where intIDISObject = @intIDISObject and intIDNest = @intIDNest and datDateTime >= @datDateTime order by intID";
			// A date earlier than 1753-01-01, the earliest value the SQL Server datetime type
			// accepts, is clamped so that DateTime.MinValue can be passed.
			DateTime minDate = new DateTime(1753, 1, 1);
			if (dateSince < minDate) dateSince = minDate;
			using (DbDataReader reader = _BusinessCore.DBEngineMod.ExecuteReader(System.Data.CommandType.Text, cmd, new System.Data.SqlClient.SqlParameter("@intIDISObject", IDISObject), new System.Data.SqlClient.SqlParameter("@intIDNest", nest.IDNest), new System.Data.SqlClient.SqlParameter("@datDateTime", dateSince)))
			{
				Dictionary<String, bool> table = new Dictionary<string, bool>(StringComparer.CurrentCultureIgnoreCase);
				while (reader.Read())
				{
					if (!reader.IsDBNull(0))
					{
						string props = reader.GetString(0);
						string[] propslist = props.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
						foreach (string aPropItem in propslist)
						{
							string propItem = aPropItem;
							// Without keys, bracketed key parts are stripped by
							// RemoveKeysFromProperty, so the same property under different keys
							// can collapse into one entry.
							if (!withKeys && propItem.IndexOf('[') != -1)
							{
								propItem = ISObjectBase.RemoveKeysFromProperty(propItem);
							}
							// Duplicates are dropped case-insensitively, keeping the first
							// spelling and order. Example: rows "Name;name" and "Code" give Name,
							// Code.
							if (!table.ContainsKey(propItem))
							{
								table.Add(propItem, true);
								result.Add(propItem);
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Async twin of GetUpdatedPropertiesByNestSince, with the same clamping, key stripping and
		/// de-duplication.
		/// </summary>
		public async Task<List<String>> GetUpdatedPropertiesByNestSinceAsync(DateTime dateSince, Nest nest, bool withKeys)
		{
			List<string> result = new List<string>();
			string cmd = "Select strUpdatedProperties from dbo.ISObjectChangeLog where intIDISObject = @intIDISObject and intIDNest = @intIDNest and datDateTime >= @datDateTime order by intID";
			DateTime minDate = new DateTime(1753, 1, 1);
			if (dateSince < minDate) dateSince = minDate;
			using (DbDataReader reader = await _BusinessCore.DBEngineMod.ExecuteReaderAsync(System.Data.CommandType.Text, cmd, new System.Data.SqlClient.SqlParameter("@intIDISObject", IDISObject), new System.Data.SqlClient.SqlParameter("@intIDNest", nest.IDNest), new System.Data.SqlClient.SqlParameter("@datDateTime", dateSince)))
			{
				Dictionary<String, bool> table = new Dictionary<string, bool>(StringComparer.CurrentCultureIgnoreCase);
				while (await reader.ReadAsync())
				{
					if (!await reader.IsDBNullAsync(0))
					{
						string props = await reader.GetFieldValueAsync<string>(0);
						string[] propslist = props.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
						foreach (string aPropItem in propslist)
						{
							string propItem = aPropItem;
							if (!withKeys && propItem.IndexOf('[') != -1)
							{
								propItem = ISObjectBase.RemoveKeysFromProperty(propItem);
							}
							if (!table.ContainsKey(propItem))
							{
								table.Add(propItem, true);
								result.Add(propItem);
							}
						}
					}
				}
			}
			return result;
		}


		/// <summary>
		/// Gives every item of coll a sub-collection filled from one collection loaded for
		/// mainObject. The bind collection's type is loaded by reflection from the assembly and
		/// type named in the business configuration. Both that type and each item's property type
		/// need a constructor taking BusinessCore, a string and the parent object.
		/// </summary>
		private void fillCollectionItemsWithBindSubCollection(BaseBusinessObject mainObject, BasicCollection coll, ExchConfigItem cfgItem)
		{
			// Does nothing when the configuration has no collection under the upper-cased
			// BindCollection name, or when coll is empty.
			if (_BusinessCore.Config.Collections.ContainsKey(cfgItem.BindCollection.ToUpper()) && coll.Count > 0)
			{
				BusinessCollectionConfig collCfg = _BusinessCore.Config.Collections[cfgItem.BindCollection.ToUpper()] as BusinessCollectionConfig;
				System.Reflection.Assembly ass = System.Reflection.Assembly.Load(collCfg.Assembly);
				Type bindCollType = ass.GetType(collCfg.ItemType);
				BasicCollection bindCollection = Activator.CreateInstance(bindCollType, _BusinessCore, String.Empty, mainObject) as BasicCollection;
				String primaryKeyProperty = cfgItem.ItemOwnerProperty;
				HashedCollection hashedBindCollection = new HashedCollection(bindCollection, primaryKeyProperty);
				for (int i = 0; i < coll.Count; i++)
				{
					BaseBusinessObject bo = coll[i] as BaseBusinessObject;
					// The target property is found on each item by the name in cfgItem.Property,
					// and its declared type decides which collection class is created.
					PropertyInfo pInfo = bo.GetType().GetProperty(cfgItem.Property);
					BasicCollection itemBindSubCollection = Activator.CreateInstance(pInfo.PropertyType, _BusinessCore, String.Empty, bo) as BasicCollection;
					itemBindSubCollection.ManuallyFilled = true;
					itemBindSubCollection.ParentObject = bo;
					// Entries are matched to an item by its PrimaryKey through the hashed bind
					// collection. An item with no match still gets an empty, manually filled
					// collection.
					List<BaseBusinessObject> preloadedColl = hashedBindCollection.GetCollectionForPrimaryKey(bo.PrimaryKey);
					if (preloadedColl != null)
					{
						for (int j = 0; j < preloadedColl.Count; j++) itemBindSubCollection.Add(preloadedColl[j]);
					}
					// A read-only property is left untouched, so the collection built for that
					// item is discarded.
					if (pInfo.CanWrite)
						pInfo.SetValue(bo, itemBindSubCollection, null);
				}
			}
		}

		/// <summary>
		/// Async twin of fillCollectionItemsWithBindSubCollection. It hashes by
		/// cfgItem.OwnerProperty, and when the bind collection has items it fetches the first item
		/// before hashing.
		/// </summary>
		private async Task fillCollectionItemsWithBindSubCollectionAsync(BaseBusinessObject mainObject, BasicCollection coll, ExchConfigItem cfgItem)
		{
			if (_BusinessCore.Config.Collections.ContainsKey(cfgItem.BindCollection.ToUpper()) && await coll.GetCountAsync() > 0)
			{
				BusinessCollectionConfig collCfg = _BusinessCore.Config.Collections[cfgItem.BindCollection.ToUpper()] as BusinessCollectionConfig;
				System.Reflection.Assembly ass = System.Reflection.Assembly.Load(collCfg.Assembly);
				Type bindCollType = ass.GetType(collCfg.ItemType);
				BasicCollection bindCollection = Activator.CreateInstance(bindCollType, _BusinessCore, String.Empty, mainObject) as BasicCollection;
				String primaryKeyProperty = cfgItem.OwnerProperty;
				if (await bindCollection.GetCountAsync() > 0) await bindCollection.GetObjectAsync(0);
				HashedCollection hashedBindCollection = new HashedCollection(bindCollection, primaryKeyProperty);
				for (int i = 0; i < await coll.GetCountAsync(); i++)
				{
					BaseBusinessObject bo = await coll.GetObjectAsync(i) as BaseBusinessObject;
					PropertyInfo pInfo = bo.GetType().GetProperty(cfgItem.Property);
					BasicCollection itemBindSubCollection = Activator.CreateInstance(pInfo.PropertyType, _BusinessCore, String.Empty, bo) as BasicCollection;
					itemBindSubCollection.ManuallyFilled = true;
					itemBindSubCollection.ParentObject = bo;
					List<BaseBusinessObject> preloadedColl = hashedBindCollection.GetCollectionForPrimaryKey(bo.PrimaryKey);
					if (preloadedColl != null)
					{
						for (int j = 0; j < preloadedColl.Count; j++) itemBindSubCollection.Add(preloadedColl[j]);
					}
					if (pInfo.CanWrite)
						pInfo.SetValue(bo, itemBindSubCollection, null);
				}
			}
		}
		// vypocita atributy elementu xml
		internal override string getXmlElementAttributes(string elementName, bool includeISObjectType, bool allDetails)
		{
			// Builds the attribute text for a string-built element. The initial capacity only
			// sizes the StringBuilder, which grows when the estimate is exceeded.
			int lenStringBuilder = 11 + ExternalID.Length;
			if (includeISObjectType) lenStringBuilder += 30;
			if (IsDeleted) lenStringBuilder += 15;
			if ((_BusinessCore.ForExchange && !_BusinessCore.ServerMode && _BusinessCore.UploadToServer) & allDetails) lenStringBuilder += 100;
			StringBuilder strAttributes = new StringBuilder(lenStringBuilder);
			// ExternalID and the type name go through HtmlAttributeEncode, so quotes and
			// ampersands cannot break the quoted attribute value.
			strAttributes.Append(" UniqueID=\"" + HttpUtility.HtmlAttributeEncode(ExternalID) + "\"");
			strAttributes.Append(" VersionID=\"");
			// VersionID is always written, but stays empty when ServerVersionID is the
			// Int32.MinValue marker.
			if (ServerVersionID != Int32.MinValue) strAttributes.Append(ServerVersionID.ToString());

			strAttributes.Append("\"");
			if (includeISObjectType)
			{
				// The type attribute is written only when its enum name differs from the element
				// name; for example, a product written as a PRODUCT element omits it. A type id
				// with no enum member gives its number as the name.
				string ISObjType = ((ISObjectTypeEnum)IDISObjectType).ToString();
				if (ISObjType != elementName)
				{
					strAttributes.Append(" ISObjectType=\"");
					strAttributes.Append(HttpUtility.HtmlAttributeEncode(ISObjType));
					strAttributes.Append("\"");
				}
			}
			if (IsDeleted) strAttributes.Append(" Deleted=\"true\"");
			// The sync attributes are added only for a client uploading to the server with
			// allDetails. DateUpdated falls back to CreatedOn when ChangedOn was never set.
			if ((_BusinessCore.ForExchange && !_BusinessCore.ServerMode && _BusinessCore.UploadToServer) & allDetails)
			{
				strAttributes.Append(" ServerUpdating=\"");
				strAttributes.Append(ServerUpdating.ToString("o"));
				strAttributes.Append("\"");
				strAttributes.Append(" DateUpdated=\"");
				DateTime upd = ChangedOn;
				if (upd == DateTime.MinValue) upd = CreatedOn;
				strAttributes.Append(upd.ToString("o"));
				strAttributes.Append("\"");
			}
			return strAttributes.ToString();
		}


		// exportuje objekt do XML
		public override void ToXml(XmlElement element, ExchConfigItem cfgItem, int level)
		{


			// Attributes are added to the element, and then the inner XML is replaced by the text
			// from ToStrInnerXml. Setting InnerXml parses that text, so it must be well formed.
			setXmlAttributes(element, true);
			string newValue = ToStrInnerXml(element.Name, cfgItem, level, true);
			element.InnerXml = newValue;
		}
		// exportuje objekt do XML
		public void ToXml(XmlElement element, ExchConfigItem cfgItem, int level, bool includeISObjectType)
		{
			// Unlike the override, each collection writes itself into a child element created
			// under the upper-cased configured property name, instead of building a string. Bound
			// sub-collections are filled before each collection is written.
			setXmlAttributes(element, includeISObjectType);

			// get all linked collections (code and xml)
			#region collection
			if (_CollList != null)
			{
				foreach (object key in _CollList.Keys)
				{
					ExchConfigItem subCfgItem = cfgItem.FindSubItem(key.ToString());
					BasicCollection coll = _CollList[key] as BasicCollection;
                    XmlElement itemParentElement = (XmlElement)element.AppendChild(element.OwnerDocument.CreateElement(subCfgItem.Property.ToUpper()));
                    
				    if (subCfgItem.BindSubitem != null)
				    {
				        fillCollectionItemsWithBindSubCollection(this, coll, subCfgItem.BindSubitem);
				    }
                    coll.ToXml(itemParentElement, subCfgItem, level);
				}
			}
			#endregion
		}

		private void setXmlAttributes(XmlElement element, bool includeISObjectType)
		{
			// ExternalID is assigned unencoded because the DOM escapes attribute values when the
			// document is written out.
			XmlAttribute xa = element.OwnerDocument.CreateAttribute("UniqueID");
			xa.Value = ExternalID;
			element.Attributes.Append(xa);

			xa = element.OwnerDocument.CreateAttribute("VersionID");
			if (ServerVersionID != Int32.MinValue) xa.Value = ServerVersionID.ToString();
			element.Attributes.Append(xa);
			if (includeISObjectType)
			{
				xa = element.OwnerDocument.CreateAttribute("ISObjectType");
				xa.Value = ((ISObjectTypeEnum)IDISObjectType).ToString();
				element.Attributes.Append(xa);
			}
			// VersionID and Deleted are always added, left empty when unset or not deleted.
			// ISObjectType is added whenever requested, even if it matches the element name.
			xa = element.OwnerDocument.CreateAttribute("Deleted");
			if (IsDeleted) xa.Value = true.ToString();
			element.Attributes.Append(xa);

			// The sync attributes follow the same condition and the same CreatedOn fallback as the
			// string-built version.
			if (_BusinessCore.ForExchange && !_BusinessCore.ServerMode && _BusinessCore.UploadToServer)
			{
				xa = element.OwnerDocument.CreateAttribute("ServerUpdating");
				xa.Value = ServerUpdating.ToString("o");
				element.Attributes.Append(xa);
				xa = element.OwnerDocument.CreateAttribute("DateUpdated");
				DateTime upd = ChangedOn;
				if (upd == DateTime.MinValue) upd = CreatedOn;
				xa.Value = upd.ToString("o");
				element.Attributes.Append(xa);
			}
		}
		// exportuje objekt do strInnerXml
		protected override string ToStrInnerXml(string elementName, ExchConfigItem cfgItem, int level, bool allDetails)
		{
            #region collections
            // Builds one element per table entry and concatenates them, returning an empty string
            // when there is no table.
            if (_CollList != null)
            {
                StringBuilder sb = new StringBuilder();
                foreach (object key in _CollList.Keys)
                {
                    ExchConfigItem subCfgItem = cfgItem.FindSubItem(key.ToString());
                    BasicCollection coll = _CollList[key] as BasicCollection;
                    string collElementName = subCfgItem.Property.ToUpper();
                    if (subCfgItem.BindSubitem != null)
                    {
                        fillCollectionItemsWithBindSubCollection(this, coll, subCfgItem.BindSubitem);
                    }
                    string collXml = coll.ToXmlStr(subCfgItem, level);
                    // Elements are indented by two spaces per level. Example: at level 2, an empty
                    // collection for property Inlevels becomes four spaces followed by <INLEVELS
                    // />.
                    string childNodeXml = ((new string(' ', 2 * level)) + "<" + collElementName);
                    if (!string.IsNullOrEmpty(collXml))
                    {
                        collXml = childNodeXml + ">" + collXml;
                        // When the collection text ends with a newline, the closing tag is
                        // indented to the same level as the opening tag.
                        if (collXml.EndsWith("\n")) collXml += new string(' ', 2 * level);
                        collXml += "</" + collElementName + ">";
                    }
                    else
                        collXml = childNodeXml + " />";
                    sb.Append(collXml);
                }
                return sb.ToString();
            }
            else
                return string.Empty;
            #endregion
        }


		/// <summary>
		/// Async twin of ToStrInnerXml, with the same element naming and indentation.
		/// </summary>
		protected override async Task<string> ToStrInnerXmlAsync(string elementName, ExchConfigItem cfgItem, int level, bool allDetails)
		{
			#region collections
			if (_CollList != null)
			{
				StringBuilder sb = new StringBuilder();
				foreach (object key in _CollList.Keys)
				{
					ExchConfigItem subCfgItem = cfgItem.FindSubItem(key.ToString());
					BasicCollection coll = _CollList[key] as BasicCollection;
					string collElementName = subCfgItem.Property.ToUpper();
					if (subCfgItem.BindSubitem != null)
					{
						await fillCollectionItemsWithBindSubCollectionAsync(this, coll, subCfgItem.BindSubitem);
					}
					string collXml = await coll.ToXmlStrAsync(subCfgItem, level);
					string childNodeXml = ((new string(' ', 2 * level)) + "<" + collElementName);
					if (!string.IsNullOrEmpty(collXml))
					{
						collXml = childNodeXml + ">" + collXml;
						if (collXml.EndsWith("\n")) collXml += new string(' ', 2 * level);
						collXml += "</" + collElementName + ">";
					}
					else
						collXml = childNodeXml + " />";
					sb.Append(collXml);
				}
				return sb.ToString();
			}
			else
				return string.Empty;
			#endregion
		}

		/// <summary>
		/// Checks ISObject type and Property create collection(s).
		/// </summary>
		/// <param name="CollectionType">type of collection - have to be inherited from BasicCollection</param>
		/// <param name="Property">two possible uses
		/// "*" - attach CollectionType collection for EVERY type of collection 
		/// Property name - attach CollectionType collection for specific ISObject Type collection
		/// </param>
		internal void CreateCollectionObject(Type CollectionType, string Property)
		{
            // Creates the table on first use, and adds a collection only when the lower-cased name
            // is not already present. For an existing name, the existing collection and its type
            // are kept, and CollectionType is ignored.
            if (_CollList == null) _CollList = new Hashtable();
            if (!_CollList.Contains(Property.ToLower()))
            {
                // The collection type needs a constructor taking BusinessCore and a string.
                BasicCollection coll = Activator.CreateInstance(CollectionType, new object[] { _BusinessCore, String.Empty }) as BasicCollection;
                coll.ManuallyFilled = true;
                coll.ParentObject = this;
                _CollList.Add(Property.ToLower(), coll);

            }
        }

		/// <summary>
		/// Same as CreateCollectionObject, but the key is used as given. Import looks collections
		/// up by the lower-cased element name, so a key that is not lower case is never found by
		/// LoadFromXml.
		/// </summary>
		internal void CreateCollectionObjectL(Type CollectionType, string lProperty)
		{
            if (_CollList == null) _CollList = new Hashtable();
            if (!_CollList.Contains(lProperty))
            {
                BasicCollection coll = Activator.CreateInstance(CollectionType, new object[] { _BusinessCore, String.Empty }) as BasicCollection;
                coll.ManuallyFilled = true;
                coll.ParentObject = this;
                _CollList.Add(lProperty, coll);
            }
        }

		/// <summary>
		/// Gets or creates the collection for the lower-cased name, then adds the object to it.
		/// </summary>
		internal void AddCollectionObject(BaseBusinessObject bindObject, System.Type CollectionType, string Property)
		{
			if (_CollList == null) _CollList = new Hashtable();
			BasicCollection coll;
			if (!_CollList.Contains(Property.ToLower()))
			{
				coll = Activator.CreateInstance(CollectionType, new object[] { _BusinessCore, String.Empty }) as BasicCollection;
				coll.ManuallyFilled = true;
				coll.ParentObject = this;
				_CollList.Add(Property.ToLower(), coll);
			}
			else
			{
				coll = _CollList[Property.ToLower()] as BasicCollection;
			}
			coll.Add(bindObject);
		}

		/// <summary>
		/// Same get-or-create with the key used as given. When checkType is set, an item the
		/// collection does not accept throws EInvalidItemType before anything is added.
		/// </summary>
		internal void AddCollectionObjectL(BaseBusinessObject bindObject, System.Type CollectionType, string lProperty, bool checkType)
		{
			if (_CollList == null) _CollList = new Hashtable();
			BasicCollection coll;
			if (!_CollList.Contains(lProperty))
			{
				coll = Activator.CreateInstance(CollectionType, new object[] { _BusinessCore, String.Empty }) as BasicCollection;
				coll.ManuallyFilled = true;
				coll.ParentObject = this;
				_CollList.Add(lProperty, coll);
			}
			else
			{
				coll = _CollList[lProperty] as BasicCollection;
			}

			if (checkType)
			{
				bool valid = coll.IsValidItemType(bindObject);
				if (!valid) throw new EInvalidItemType(String.Format("Item of type {0} cannot be added to collection {1}", bindObject.GetType().Name, coll.GetType().Name));
			}

			coll.Add(bindObject, false);
		}

		/// <summary>
		/// System object/element indentifikator. Poznacuje objekt/element jako system. (Urci kolekce apod na aktualni instanci objektu - AKTUALNE NESAVNUTO/RESETUJE SE).
		/// </summary>
		public void AssignAsBultIn()
		{
			// Sets the flag in memory only; it reaches the database through a normal save.
			BuiltIn = true;
		}

		/// <summary>
		/// Sets object (this instance) as system automatic object and saves it to database. 
		/// </summary>
		public void AssignAsBultInAndSave()
		{
			BuiltIn = true;
			string UP_SQL = "Update ISObject Set bitBuiltIn=1 WHERE intIDISObject = {0}";
			// The direct update runs only for an object that already has a positive id; for an
			// unsaved object only the in-memory flag changes.
			if (IDISObject > 0) _BusinessCore.DBEngineMod.ExecuteNonQuery("ISObject.AssignAsBultInAndSave", System.Data.CommandType.Text, String.Format(UP_SQL, IDISObject));
		}

		/// <summary>
		/// Unfiltered lazy collection. ReUpdateFilePaths and GetPictureInfos read it through this
		/// property, so calling them loads it.
		/// </summary>
		public URLReferenceCollection UrlReferences
		{
			get
			{
				if (_UrlReferences == null)
					_UrlReferences = new URLReferenceCollection(_BusinessCore, "URLs", this);
				return _UrlReferences;
			}
		}

        /// <summary>
        /// Collection of description file references.
        /// </summary>
        public URLReferenceCollection DescriptionFiles
        {
            get
            {
                if (_DescriptionFiles == null)
                {
                    _DescriptionFiles = new URLReferenceCollection(_BusinessCore, "DescriptionURLs", this);
                    // Selects DOCUMENT or SOFTWARE references. The two conditions are grouped
                    // under a BindOr operator.
                    FilterBindOperator op = _DescriptionFiles.DynamicSql.FilterRoot.AddFilterOperator(EnumBindOperator.BindOr);
                    WhereFilterValue a = op.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
                    a.CompareOperator = EnumCompareOperator.IsEqual;
                    a.Value = (int)URLReference.EnumUrlReferenceType.DOCUMENT;
                    a = op.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
                    a.CompareOperator = EnumCompareOperator.IsEqual;
                    a.Value = (int)URLReference.EnumUrlReferenceType.SOFTWARE;
                    // The same OR group is added to ViewFilter, so the DynamicSql filter and the
                    // view filter select the same references.
                    op = _DescriptionFiles.ViewFilter.FilterRoot.AddFilterOperator(EnumBindOperator.BindOr);
                    a = op.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
                    a.CompareOperator = EnumCompareOperator.IsEqual;
                    a.Value = (int)URLReference.EnumUrlReferenceType.DOCUMENT;
                    a = op.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
                    a.CompareOperator = EnumCompareOperator.IsEqual;
                    a.Value = (int)URLReference.EnumUrlReferenceType.SOFTWARE;
                }
                return _DescriptionFiles;
            }
        }

		/// <summary>
		/// If a collection for OtherUrlReferences is filled either by search or explicitly
		/// </summary>
		internal bool OtherUrlReferencesFilled { get { return _OtherUrlReferences != null; } }


		/// <summary>
		/// If a collection for AllOtherUrlReferences is filled either by search or explicitly
		/// </summary>
		internal bool AllOtherUrlReferencesFilled { get { return _AllOtherUrlReferences != null; } }

		/// <summary>
		/// Collection of alternate URL references associated with this ISObject.
		/// </summary>
		public URLReferenceCollection OtherUrlReferences
		{
			get
			{
				if (_OtherUrlReferences == null)
				{
					// Excludes DOCUMENT, SOFTWARE and protected references with three conditions
					// placed directly on the root, in both DynamicSql and ViewFilter. HTMLDOCUMENT
					// is excluded through setFilterCondition. The setter lets callers supply their
					// own collection.
					_OtherUrlReferences = new URLReferenceCollection(_BusinessCore, "OtherUrlReferences", this);
					WhereFilterValue filter = _OtherUrlReferences.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
					filter.CompareOperator = EnumCompareOperator.IsNotEqual;
					filter.Value = (int)URLReference.EnumUrlReferenceType.DOCUMENT;
					filter = _OtherUrlReferences.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
					filter.CompareOperator = EnumCompareOperator.IsNotEqual;
					filter.Value = (int)URLReference.EnumUrlReferenceType.SOFTWARE;
					filter = _OtherUrlReferences.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Protected"));
					filter.CompareOperator = EnumCompareOperator.IsNotEqual;
					filter.Value = 1;

					filter = _OtherUrlReferences.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
					filter.CompareOperator = EnumCompareOperator.IsNotEqual;
					filter.Value = (int)URLReference.EnumUrlReferenceType.DOCUMENT;
					filter = _OtherUrlReferences.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
					filter.CompareOperator = EnumCompareOperator.IsNotEqual;
					filter.Value = (int)URLReference.EnumUrlReferenceType.SOFTWARE;
					filter = _OtherUrlReferences.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Protected"));
					filter.CompareOperator = EnumCompareOperator.IsNotEqual;
					filter.Value = 1;

					_OtherUrlReferences.setFilterCondition("ReferenceType", (int)URLReference.EnumUrlReferenceType.HTMLDOCUMENT, EnumCompareOperator.IsNotEqual);
				}
				return _OtherUrlReferences;
			}
			set { _OtherUrlReferences = value; }
		}

		/// <summary>
		/// Complete collection of alternate URL references associated with this ISObject.
		/// </summary>
		public URLReferenceCollection AllOtherUrlReferences
		{
			get
			{
				if (_AllOtherUrlReferences == null)
				{
					// Same filters as OtherUrlReferences but without the Protected condition, so
					// protected references are included.
					_AllOtherUrlReferences = new URLReferenceCollection(_BusinessCore, "OtherUrlReferences", this);
					WhereFilterValue filter = _AllOtherUrlReferences.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
					filter.CompareOperator = EnumCompareOperator.IsNotEqual;
					filter.Value = (int)URLReference.EnumUrlReferenceType.DOCUMENT;
					filter = _AllOtherUrlReferences.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
					filter.CompareOperator = EnumCompareOperator.IsNotEqual;
					filter.Value = (int)URLReference.EnumUrlReferenceType.SOFTWARE;

					filter = _AllOtherUrlReferences.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
					filter.CompareOperator = EnumCompareOperator.IsNotEqual;
					filter.Value = (int)URLReference.EnumUrlReferenceType.DOCUMENT;
					filter = _AllOtherUrlReferences.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
					filter.CompareOperator = EnumCompareOperator.IsNotEqual;
					filter.Value = (int)URLReference.EnumUrlReferenceType.SOFTWARE;

					_AllOtherUrlReferences.setFilterCondition("ReferenceType", (int)URLReference.EnumUrlReferenceType.HTMLDOCUMENT, EnumCompareOperator.IsNotEqual);
				}
				return _AllOtherUrlReferences;
			}
			set { _AllOtherUrlReferences = value; }
		}
		public URLReferenceCollection OtherUrlReferencesWithoutGallery
		{
			get
			{
				if (_OtherUrlReferencesWithoutGallery == null)
				{
					// In EditingMode this is the LINK-usage subset selected from
					// OtherUrlReferences, which loads that collection. Otherwise it is its own
					// query that excludes GALLERY usage, DOCUMENT, SOFTWARE and protected
					// references.
					if (_BusinessCore.EditingMode)
					{
						_OtherUrlReferencesWithoutGallery = OtherUrlReferences.SelectForUsage(URLReference.EnumUrlReferenceUsage.LINK);
					}
					else
					{
						_OtherUrlReferencesWithoutGallery = new URLReferenceCollection(_BusinessCore, "OtherUrlReferences", this);
						WhereFilterValue filter = _OtherUrlReferencesWithoutGallery.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
						filter.CompareOperator = EnumCompareOperator.IsNotEqual;
						filter.Value = (int)URLReference.EnumUrlReferenceType.DOCUMENT;
						filter = _OtherUrlReferencesWithoutGallery.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
						filter.CompareOperator = EnumCompareOperator.IsNotEqual;
						filter.Value = (int)URLReference.EnumUrlReferenceType.SOFTWARE;
						filter = _OtherUrlReferencesWithoutGallery.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Usage"));
						filter.CompareOperator = EnumCompareOperator.IsNotEqual;
						filter.Value = (short)URLReference.EnumUrlReferenceUsage.GALLERY;
						filter = _OtherUrlReferencesWithoutGallery.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Protected"));
						filter.CompareOperator = EnumCompareOperator.IsNotEqual;
						filter.Value = 1;

						filter = _OtherUrlReferencesWithoutGallery.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
						filter.CompareOperator = EnumCompareOperator.IsNotEqual;
						filter.Value = (int)URLReference.EnumUrlReferenceType.DOCUMENT;
						filter = _OtherUrlReferencesWithoutGallery.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
						filter.CompareOperator = EnumCompareOperator.IsNotEqual;
						filter.Value = (int)URLReference.EnumUrlReferenceType.SOFTWARE;
						filter = _OtherUrlReferencesWithoutGallery.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Protected"));
						filter.CompareOperator = EnumCompareOperator.IsNotEqual;
						filter.Value = 1;
						filter = _OtherUrlReferencesWithoutGallery.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Usage"));
						filter.CompareOperator = EnumCompareOperator.IsNotEqual;
						filter.Value = (short)URLReference.EnumUrlReferenceUsage.GALLERY;
					}

				}
				return _OtherUrlReferencesWithoutGallery;
			}
			set { _OtherUrlReferencesWithoutGallery = value; }
		}

		/// <summary>
		/// Collection of galery picture references.
		/// </summary>
		public URLReferenceCollection GalleryPictures
		{
			get
			{
				if (_GalleryPictures == null)
				{
					if (_BusinessCore.EditingMode)
					{
						// In EditingMode this is the GALLERY-usage subset of OtherUrlReferences.
						// Otherwise it is its own query for usage equal to GALLERY with the same
						// type and protection exclusions.
						_GalleryPictures = OtherUrlReferences.SelectForUsage(URLReference.EnumUrlReferenceUsage.GALLERY);
					}
					else
					{
						_GalleryPictures = new URLReferenceCollection(_BusinessCore, "OtherPictures", this);
						WhereFilterValue filter = _GalleryPictures.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
						filter.CompareOperator = EnumCompareOperator.IsNotEqual;
						filter.Value = (int)URLReference.EnumUrlReferenceType.DOCUMENT;
						filter = _GalleryPictures.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
						filter.CompareOperator = EnumCompareOperator.IsNotEqual;
						filter.Value = (int)URLReference.EnumUrlReferenceType.SOFTWARE;
						filter = _GalleryPictures.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Protected"));
						filter.CompareOperator = EnumCompareOperator.IsNotEqual;
						filter.Value = 1;
						filter = _GalleryPictures.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Usage"));
						filter.CompareOperator = EnumCompareOperator.IsEqual;
						filter.Value = (short)URLReference.EnumUrlReferenceUsage.GALLERY;

						filter = _GalleryPictures.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
						filter.CompareOperator = EnumCompareOperator.IsNotEqual;
						filter.Value = (int)URLReference.EnumUrlReferenceType.DOCUMENT;
						filter = _GalleryPictures.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
						filter.CompareOperator = EnumCompareOperator.IsNotEqual;
						filter.Value = (int)URLReference.EnumUrlReferenceType.SOFTWARE;
						filter = _GalleryPictures.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Protected"));
						filter.CompareOperator = EnumCompareOperator.IsNotEqual;
						filter.Value = 1;
						filter = _GalleryPictures.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Usage"));
						filter.CompareOperator = EnumCompareOperator.IsEqual;
						filter.Value = (short)URLReference.EnumUrlReferenceUsage.GALLERY;
					}
				}
				return _GalleryPictures;
			}
			set { _GalleryPictures = value; }
		}

		public URLReferenceCollection ProtectedUrlReferences
		{
			get
			{
				if (_ProtectedUrlReferences == null)
				{
					// Keeps only references with Protected equal to 1, excluding DOCUMENT and
					// SOFTWARE types, in both filters.
					_ProtectedUrlReferences = new URLReferenceCollection(_BusinessCore, "ProtectedUrlReferences", this);
					WhereFilterValue filter = _ProtectedUrlReferences.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
					filter.CompareOperator = EnumCompareOperator.IsNotEqual;
					filter.Value = (int)URLReference.EnumUrlReferenceType.DOCUMENT;
					filter = _ProtectedUrlReferences.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
					filter.CompareOperator = EnumCompareOperator.IsNotEqual;
					filter.Value = (int)URLReference.EnumUrlReferenceType.SOFTWARE;
					filter = _ProtectedUrlReferences.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Protected"));
					filter.CompareOperator = EnumCompareOperator.IsEqual;
					filter.Value = 1;

					filter = _ProtectedUrlReferences.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
					filter.CompareOperator = EnumCompareOperator.IsNotEqual;
					filter.Value = (int)URLReference.EnumUrlReferenceType.DOCUMENT;
					filter = _ProtectedUrlReferences.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
					filter.CompareOperator = EnumCompareOperator.IsNotEqual;
					filter.Value = (int)URLReference.EnumUrlReferenceType.SOFTWARE;
					filter = _ProtectedUrlReferences.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Protected"));
					filter.CompareOperator = EnumCompareOperator.IsEqual;
					filter.Value = 1;
				}
				return _ProtectedUrlReferences;
			}
			set { _ProtectedUrlReferences = value; }
		}

		/// <summary>
		/// Recursively re-assigns the file paths to all file references found within this ISObject
		/// according to the current value of the AbsolutePath property (see URLReference for additional info).
		/// Does not save any changes into the database.
		/// </summary>
		/// <param name="AbsolutePath">Absolute file path of the new file storage location.</param>
		public override void ReUpdateFilePaths(string AbsolutePath)
		{
			// Reads UrlReferences through the property, loading it. The other collections are
			// updated only if already loaded. Nothing is saved.
			for (int i = 0; i < UrlReferences.Count; i++)
			{
				UrlReferences[i].ReUpdateFilePaths(AbsolutePath);
			}
			if (_OtherUrlReferences != null)
			{
				for (int i = 0; i < _OtherUrlReferences.Count; i++)
				{
					_OtherUrlReferences[i].ReUpdateFilePaths(AbsolutePath);
				}
			}
			if (_GalleryPictures != null)
			{
				for (int i = 0; i < _GalleryPictures.Count; i++)
				{
					_GalleryPictures[i].ReUpdateFilePaths(AbsolutePath);
				}
			}
			if (_ProtectedUrlReferences != null)
			{
				for (int i = 0; i < _ProtectedUrlReferences.Count; i++)
				{
					_ProtectedUrlReferences[i].ReUpdateFilePaths(AbsolutePath);
				}
			}
			if (_DescriptionFiles != null)
			{
				for (int i = 0; i < _DescriptionFiles.Count; i++)
				{
					_DescriptionFiles[i].ReUpdateFilePaths(AbsolutePath);
				}
			}
		}

		/// <summary>
		/// Create a new URLReference object associated with this ISObject and save into the UrlReferences collection.
		/// </summary>
		/// <returns>newly created URLReference</returns>
		public URLReference AddNewUrlReference()
		{
			URLReference URLRef = new URLReference(_BusinessCore);
			URLRef.ISObject = this;
			// Each new reference is linked to this object and gets a fresh GUID in "N" format, 32
			// hex digits without hyphens. It is stored when SaveAttrs saves the collection.
			URLRef.Guid = Guid.NewGuid().ToString("N");
			UrlReferences.Add(URLRef);
			return URLRef;
		}

		/// <summary>
		/// Create a new URLReference object associated with this ISObject and save into the OtherUrlReferences collection.
		/// </summary>
		/// <returns>newly created URLReference</returns>
		public URLReference AddNewOtherUrlReference()
		{
			URLReference URLRef = new URLReference(_BusinessCore);
			URLRef.ISObject = this;
			URLRef.Guid = Guid.NewGuid().ToString("N");
			OtherUrlReferences.Add(URLRef);
			return URLRef;
		}

		/// <summary>
		/// Create a new URLReference object associated with this ISObject and save into the ProtectedUrlReferences collection.
		/// </summary>
		/// <returns>newly created URLReference</returns>
		public URLReference AddNewProtectedUrlReference()
		{
			URLReference URLRef = new URLReference(_BusinessCore);
			// Marking the reference protected is what makes it match the ProtectedUrlReferences
			// filters.
			URLRef.Protected = true;
			URLRef.ISObject = this;
			URLRef.Guid = Guid.NewGuid().ToString("N");
			ProtectedUrlReferences.Add(URLRef);
			return URLRef;
		}


		/// <summary>
		/// Create a new URLReference object associated with this ISObject and save into the DescriptionFiles collection.
		/// </summary>
		/// <returns>newly created URLReference</returns>
		public URLReference AddNewDescriptionFile()
		{
			URLReference URLRef = new URLReference(_BusinessCore);
			URLRef.ISObject = this;
			URLRef.Guid = Guid.NewGuid().ToString("N");
			DescriptionFiles.Add(URLRef);
			return URLRef;
		}

		/// <summary>
		/// Returns the default page URL reference (Nest URL or other) if one was defined, null otherwise.
		/// </summary>
		/// <returns>the default page URL</returns>
		public URLReference GetDefaultPage()
		{
			// A missing DEFAULTPAGE reference, signalled by EdbItmNotExists, becomes null; any
			// other exception propagates.
			try
			{
				return UrlReferences.FindFirstUrlReference(URLReference.EnumUrlReferenceType.DEFAULTPAGE);
			}
			catch (EdbItmNotExists)
			{
				return null;
			}
		}

		/// <summary>
		/// Collection of all information objects linked with this ISObject
		/// </summary>
		public ISObjectInfoCollection Infos
		{
			get
			{
				// The collection is created lazily, and the setter replaces it; SaveAttrs saves
				// whichever instance is held.
				if (_AllInfos == null) _AllInfos = new ISObjectInfoCollectionForISObject(_BusinessCore, "Infos", this);
				return _AllInfos;
			}
			set { _AllInfos = value; }
		}

		/// <summary>
		/// Collection of all ISObject links to information objects linked with this ISObject
		/// </summary>
		public ISObjectToISObjectInfoCollection InfosToISObject
		{
			get
			{
				if (_InfosToISObject == null) _InfosToISObject = new ISObjectToISObjectInfoCollectionForISObject(_BusinessCore, "InfosToISObject", this);
				return _InfosToISObject;
			}
			set { _InfosToISObject = value; }
		}

		/// <summary>
		/// Collection of all Product links to information objects linked with this ISObject
		/// </summary>
		public ISObjectToProductInfoCollection InfosToProduct
		{
			get
			{
				if (_InfosToProduct == null) _InfosToProduct = new ISObjectToProductInfoCollectionForISObject(_BusinessCore, "InfosToProduct", this);
				return _InfosToProduct;
			}
			set { _InfosToProduct = value; }
		}

		/// <summary>
		/// Property says, there is update on not saved properties (if it is after import and export is executed, before saving)
		/// </summary>
		public bool IsUpdateConflict
		{
			// Set only by the conflict check during XML import, and read there to decide between
			// aborting and overriding.
			get;
			private set;
		}

		/// <summary>
		/// Gets collection of associated information objects with this object for special information ISObject type (filled only when requested)
		/// </summary>
		/// <param name="infoType">ISObject type required as type of informations. This ISObject type ID MUST be inherited from information ISObject type</param>
		/// <returns>collection of informationes</returns>
		public ISObjectInfoCollection GetInfos(int infoType)
		{
			// Each info type gets one collection filtered by InfoType, created on first request
			// and returned from the cache afterwards.
			if (_InfosByType == null) _InfosByType = new Dictionary<int, ISObjectInfoCollection>();
			if (!_InfosByType.ContainsKey(infoType))
			{
				ISObjectInfoCollection coll = new ISObjectInfoCollectionForISObject(_BusinessCore, "InfoToISObject", this);
				coll.setFilterCondition("InfoType", infoType);
				_InfosByType.Add(infoType, coll);
				return coll;
			}
			else
				return _InfosByType[infoType];
		}

		/// <summary>
		/// Sets collection of associated information objects with this object for special information ISObject type
		/// </summary>
		/// <param name="infoType">ISObject type required as type of informations. This ISObject type ID MUST be inherited from information ISObject type</param>
		/// <param name="value">collection of informationes</param>
		public void SetInfos(int infoType, ISObjectInfoCollection value)
		{
			// Replaces or adds the collection for the type; SaveAttrs then saves the supplied
			// collection.
			if (_InfosByType == null) _InfosByType = new Dictionary<int, ISObjectInfoCollection>();
			if (_InfosByType.ContainsKey(infoType))
				_InfosByType[infoType] = value;
			else
				_InfosByType.Add(infoType, value);
		}

		/// <summary>
		/// gets all changed data for ISObject
		/// </summary>
		/// <param name="since">only changed data after this DateTime</param>
		/// <returns>List of all changed ISObject log messages</returns>
		public List<string> GetChanges(DateTime since)
		{
			List<string> result = new List<string>();
			// Unlike GetUpdatedPropertiesByNestSince, this reads strDetails from every nest and
			// does not clamp the date. Rows with NULL details are skipped.
			string sql = "Select strDetails from ISObjectChangeLog where intIDISObject=@intIDISObject and datDateTime >= @datSince order by intID";
			using (System.Data.Common.DbDataReader reader = _BusinessCore.DBEngineMod.ExecuteReader(System.Data.CommandType.Text, sql, new System.Data.SqlClient.SqlParameter("@intIDISObject", IDISObject), new System.Data.SqlClient.SqlParameter("@datSince", since)))
			{
				while (reader.Read())
				{
					if (!reader.IsDBNull(0))
					{
						String log = reader.GetString(0);
						result.Add(log);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Reloads an entire ISObject including all object links.
		/// </summary>
		public override void Refresh()
		{
			// Drops these cached collections and holders, so the next access reloads them through
			// their lazy getters; unsaved changes in them are lost.
			base.Refresh();
			_UrlReferences = null;
			_OtherUrlReferences = null;
			_ProtectedUrlReferences = null;
			_DescriptionFiles = null;
			_DocumentHolder = null;
			_CommHolder = null;
			_GalleryPictures = null;
		}

        public override async Task RefreshAsync()
		{
			await base.RefreshAsync();
			_UrlReferences = null;
			_OtherUrlReferences = null;
			_ProtectedUrlReferences = null;
			_DescriptionFiles = null;
			_DocumentHolder = null;
			_CommHolder = null;
			_GalleryPictures = null;
		}

		private bool UrlReferencesEnabled(int isobjecttype)
		{
			// Only these five types expose URL references for pictures; every other type gives an
			// empty picture list.
			switch ((ISObjectTypeEnum)isobjecttype)
			{
				case ISObjectTypeEnum.PRODUCT:
				case ISObjectTypeEnum.INFO:
				case ISObjectTypeEnum.NEWS:
				case ISObjectTypeEnum.PRODUCTGALLERY:
				case ISObjectTypeEnum.HTMLDOCUMENT:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Returns array of PictureInfo of this object.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		public override PictureInfo[] GetPictureInfos(EnumPictureInfoSource? source)
		{
			List<PictureInfo> picts = new List<PictureInfo>();
			// A null source means every source. Otherwise only the URLREFERENCES flag is checked
			// here, so other requested sources add nothing.
			if (source == null || (source.Value & EnumPictureInfoSource.URLREFERENCES) == EnumPictureInfoSource.URLREFERENCES)
			{
				if (UrlReferencesEnabled(IDISObjectType))
				{
					URLReference refer;
					for (int i = 0; i < UrlReferences.Count; i++)
					{
						refer = UrlReferences[i];
						AddPictureInfos(refer, picts);
					}
				}
			}
			return picts.ToArray();
		}

		public void AddPictureInfos(URLReference refer, List<PictureInfo> picts)
		{
			String[] info;
			PictureInfo pinfo;
			String root;
			// Products name their folder by TextID, refreshing the object when it is empty; every
			// other type uses ExternalID, and both are combined with IsDraft.
			if (IDISObjectType == (int)ISObjectTypeEnum.PRODUCT)
			{
				if (String.IsNullOrEmpty(TextID)) Refresh();
				root = ISObjectBase.ToReferID(TextID, IsDraft);
			}
			else
				root = ISObjectBase.ToReferID(ExternalID, IsDraft);

			if (refer.LangInDependent)
			{
				if (refer.Icon != String.Empty)
				{
					pinfo = new PictureInfo();
					pinfo.ExternalID = ExternalID;
					pinfo.IDISObjectType = IDISObjectType;
					pinfo.Path = refer.Icon;
					pinfo.PictureID = refer.IconGuid;
					pinfo.PropertyInPath = false;
					// The icon entry is keyed by "ICON&&" followed by the reference GUID. Its file
					// date is read only when it has a picture id.
					pinfo.Property = "ICON&&" + refer.Guid;
					string objdef = "Files";
					if (refer.Protected) objdef = "ProtectedFiles";
					pinfo.ObjectDef = combinePathSafe(objdef, root);
					if (!String.IsNullOrEmpty(pinfo.PictureID))
					{
						pinfo.ChangedOn = ISObjectBase.ReadFileDateChange(_BusinessCore.DBEngineMod, new Guid(pinfo.PictureID));
					}
					pinfo.ObjectServerUpdating = ServerUpdating;
					picts.Add(pinfo);
				}
				// Split keeps empty entries, so an empty FileList still yields one entry with an
				// empty path.
				info = refer.FileList.Split(new char[] { ';' });
				foreach (String file in info)
				{
					pinfo = new PictureInfo();
					pinfo.ExternalID = ExternalID;
					pinfo.IDISObjectType = IDISObjectType;
					pinfo.Path = file;
					// Slashes become backslashes. A rooted local path is cut down to its file
					// name, so only bare names are looked up.
					string checkFile = file.Replace("/", "\\");
					try
					{
						if (!pinfo.IsWebRef)
						{
                            if (System.IO.Path.IsPathRooted(checkFile))
                                checkFile = System.IO.Path.GetFileName(checkFile); // allow only file names for the local files 
						}
					}
					catch (System.ArgumentException)
					{
						// now try the fix to make it work at least for other references:
						char[] invalidPathChars = System.IO.Path.GetInvalidPathChars();
						// When the path check throws ArgumentException for invalid characters, all
						// invalid path and file-name characters are stripped and the check is
						// tried once more. A second failure is rethrown with the file name in the
						// message.
						char[] invalidTameChars = System.IO.Path.GetInvalidFileNameChars();
						String invalidChars = new String(invalidPathChars) + new String(invalidTameChars);
						foreach (char c in invalidChars)
						{
							checkFile = checkFile.Replace(c.ToString(), "");
						}
						try
						{
						    if (!pinfo.IsWebRef && System.IO.Path.IsPathRooted(checkFile))
						        checkFile = System.IO.Path.GetFileName(checkFile); // allow only file names for the local files 
						}
						catch(Exception e)
						{
							throw new Exception(e.Message + ", file: " + checkFile);
						}
					}
					pinfo.PictureID = ISObjectBase.ReadGuidLangInDep(_BusinessCore.DBEngineMod, refer, checkFile);
					// The GUID lookup tries the cleaned name first, and falls back to the original
					// text only when that differs and nothing was found.
					if (String.IsNullOrEmpty(pinfo.PictureID) && file != checkFile) pinfo.PictureID = ISObjectBase.ReadGuidLangInDep(_BusinessCore.DBEngineMod, refer, file);
					pinfo.PropertyInPath = false;
					pinfo.Property = ISObjectBase.ReadPropertyLangInDep(refer, checkFile);
                    string objdef = "Files";
                    if (refer.Protected) objdef = "ProtectedFiles";
					// OTHERPAGE references use the fixed Layout/Pages path, not the object
					// folder.
					if (refer.ReferenceType == (int)URLReference.EnumUrlReferenceType.OTHERPAGE)
					{
						objdef = @"Layout/Pages";
						pinfo.ObjectDef = objdef;
					}
					else
                        pinfo.ObjectDef = combinePathSafe(objdef, root);
					if (!String.IsNullOrEmpty(pinfo.PictureID))
					{
						pinfo.ChangedOn = ISObjectBase.ReadFileDateChange(_BusinessCore.DBEngineMod, new Guid(pinfo.PictureID));
					}
					pinfo.ObjectServerUpdating = ServerUpdating;
					picts.Add(pinfo);
				}
			}
			else
			{
				// Language-dependent references give one entry per file per language. The folder
				// is the object root plus an underscore and the language's ExternalID; for
				// example, root P1 and language EN give Files combined with P1_EN.
				for (int i = 0; i < refer.URLReferenceLangAttrs.Count; i++)
				{
					info = refer.URLReferenceLangAttrs[i].FileList.Split(new char[] { ';' });
					foreach (String file in info)
					{
						String fileName = file;
						// For DESCRIPTIONFILES and ENHDESCRIPTIONFILES, the file is looked up by its name
						// without the extension.
						if (refer.ReferenceType == (int)URLReference.EnumUrlReferenceType.DESCRIPTIONFILES || refer.ReferenceType == (int)URLReference.EnumUrlReferenceType.ENHDESCRIPTIONFILES)
						{
							// Lookups for description file types use the file name without its
							// extension, while Path keeps the full name.
							fileName = System.IO.Path.GetFileNameWithoutExtension(file);
						}
						pinfo = new PictureInfo();
						pinfo.ExternalID = ExternalID;
						pinfo.IDISObjectType = IDISObjectType;
						pinfo.PictureID = ISObjectBase.ReadGuidLangDep(_BusinessCore.DBEngineMod, refer, fileName, refer.URLReferenceLangAttrs[i].Language.ISObject.ExternalID);
						pinfo.PropertyInPath = false;
						pinfo.Path = file;
						pinfo.Property = ISObjectBase.ReadPropertyLangDep(refer, fileName, refer.URLReferenceLangAttrs[i].Language.ISObject.ExternalID);
						string objdef = "Files";
						if (refer.Protected) objdef = "ProtectedFiles";
						pinfo.ObjectDef = combinePathSafe(objdef, root + "_" + refer.URLReferenceLangAttrs[i].Language.ISObject.ExternalID);
						if (!String.IsNullOrEmpty(pinfo.PictureID))
						{
							pinfo.ChangedOn = ISObjectBase.ReadFileDateChange(_BusinessCore.DBEngineMod, new Guid(pinfo.PictureID));
						}
						pinfo.ObjectServerUpdating = ServerUpdating;
						picts.Add(pinfo);
					}
				}
			}
		}

        /// <summary>
        /// Combines the directory names. When Path.Combine throws ArgumentException, it strips
        /// every invalid path and file-name character from the subdirectory only and combines
        /// again. Example: subdir "a|b" becomes "ab".
        /// </summary>
        static string combinePathSafe(string targetDir, string subdir) // used for direct files
        {
            try
            {
                return System.IO.Path.Combine(targetDir, subdir);
            }
            catch (System.ArgumentException)
            {
                // now try the fix to make it work at least for other references:
                char[] invalidPathChars = System.IO.Path.GetInvalidPathChars();
                char[] invalidTameChars = System.IO.Path.GetInvalidFileNameChars();
                String invalidChars = new String(invalidPathChars) + new String(invalidTameChars);
                string newsubdir = subdir;
                foreach (char c in invalidChars)
                {
                    newsubdir = newsubdir.Replace(c.ToString(), "");
                }
                return System.IO.Path.Combine(targetDir, newsubdir);
            }
        }
        #endregion // methods
    }
}
