/*
 * Holds the data objects for log records and for product stock per storeroom, plus the collections
 * that list them. Each business object keeps its stored values in a nested or separate attributes
 * object. Setters pass values through SetAttrribute and store its result back, and getters run
 * CheckAttributes before reading. Related objects are cached in private fields and resolved
 * through GetPropertyValue from their foreign-key id. Constructors that take parent objects try
 * LoadByForeignKeys and, when allowed, fall back to a fresh object in the INSERTED state. The
 * typed collections cast what BasicCollection.GetObject returns, and ProductInStoreroomCollection
 * can also take its rows from one shared exchange-wide collection.
 */
using System;
using System.Collections.Generic;
using DBEngine = Quaretix.InShop.DatabaseLayer.DBEngine;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Objekt, sdruujc zpis do logu nkter zmny v databzi.
	/// V jednom objektu je vdy vce zapisu za stejnou operaci.
	/// </summary>
	public class ObjectLog : BaseBusinessObject, ISaveAsyncBusinessObject
	{
		/// <summary>
		/// The stored values of one log record. The MinValue ids mean "no value yet": the
		/// Guid-based constructor tests IDLogHolder against Int64.MinValue to decide whether the
		/// holder exists in the database.
		/// </summary>
		public class ObjectLogAttributes : Quaretix.InShop.MicroCore.BaseAttributes
		{
			public long IDRow = Int64.MinValue;
			public long IDLogHolder = Int64.MinValue;
			public Guid Guid = Guid.Empty;
			public short LogType = 0;
			public short RecordType = 0;
			public short SourceType = 0;
			public DateTime DateTime = DBEngine.DATETIME_NULL_VALUE;
			public int IDAccount = Int32.MinValue;
			public int IDNest = Int32.MinValue;
			public bool InExchange = false;
			public string MsgCode = string.Empty;
			public string MsgVariables = string.Empty;
			public string Message = string.Empty;
			public string Details = string.Empty;
			public string Fields = string.Empty;
			public string PCName = string.Empty;
			public string PCUser = string.Empty;
			public short Data1 = 0;
			public int Data2 = Int32.MinValue;

			/// <summary>
			/// The primary key is the 64-bit IDRow, which is why IsLongPrimaryKey returns true and
			/// GetLongPrimaryKey returns the same field.
			/// </summary>
			public override void SetPrimaryKey(Int64 Value)
			{
				IDRow = Value;
			}

			public override Int64 GetLongPrimaryKey()
			{
				return IDRow;
			}

			public override bool IsLongPrimaryKey
			{
				get
				{
					return true;
				}
			}

		}
		/// <summary>
		/// Every typed property reads and writes this instance, so it must exist before any
		/// property or constructor body touches it.
		/// </summary>
		private ObjectLogAttributes _Attributes;
		protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes
		{
			get
			{
				return _Attributes;
			}
		}

		/// <summary>
		/// Creates the attributes only when none exist yet, so a repeated call keeps the values
		/// already set.
		/// </summary>
		protected override void CreateAttributes()
		{
			if (_Attributes == null)
				_Attributes = new ObjectLogAttributes();
		}

        protected override void Update()
        {
        }


        /// <summary>
        /// These fields cache the related objects behind the LogHolder, Account and Nest
        /// properties, so the lookup by id is not repeated on each read.
        /// </summary>
        private LogHolder _LogHolder = null;
		private Account _Account = null;
		private Nest _Nest = null;

		public ObjectLog(BusinessCore inBusinessCore, long PrimaryKey) : base(inBusinessCore, PrimaryKey){}
		public ObjectLog(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects){}
		public ObjectLog(BusinessCore inBusinessCore, MicroCore.ObjectData Data, string Property) : base(inBusinessCore, Data, Property) {}

		/// <summary>
		/// Builds a new, unsaved log record under a holder. It gets a fresh Guid, copies the
		/// holder's id into IDLogHolder and is marked INSERTED so that a later save inserts it. A
		/// null holder throws ENullObject before any field is set.
		/// </summary>
		public ObjectLog(BusinessCore inBusinessCore, LogHolder inLogHolder) : base(inBusinessCore)
		{
			if (inLogHolder == null)
			{
				throw new Misc.Exceptions.ENullObject();
			}
			_Attributes.Guid = Guid.NewGuid();
			_LogHolder = inLogHolder;
			_Attributes.IDLogHolder = inLogHolder.IDLogHolder;
			_SaveState = EnumSaveState.INSERTED;
		}

			
		/// <summary>
		/// Finds the record of a holder by the pair (holder id, Guid), or prepares a new one. A
		/// null holder or an empty Guid throws ENullObject.
		/// </summary>
		public ObjectLog(BusinessCore inBusinessCore, LogHolder inLogHolder, Guid inGuid, bool CreateNewIfNotExists) : base(inBusinessCore)
		{
			if (inLogHolder == null || inGuid.Equals(Guid.Empty)) {
				throw new Misc.Exceptions.ENullObject();
			}
			// A holder whose IDLogHolder is still Int64.MinValue has not been stored, so no
			// matching row can exist, and the database lookup is skipped.
			if ((inLogHolder.IDLogHolder != Int64.MinValue)) {
				string[] propertyNames = { "intIDLogHolder", "guid" };
				object[] values = { inLogHolder.IDLogHolder, inGuid };
				// The property names here are the names that LoadByForeignKeys matches against;
				// the values array must keep the same order.
				try {
					LoadByForeignKeys(propertyNames, values);
				}
				catch (Misc.Exceptions.EdbItmNotExists) {
					// This is reached only when no stored row matches. A new record is prepared
					// only if the caller allows it.
					if (CreateNewIfNotExists)
						CreateNew(inLogHolder, inGuid);
				}
			}
			else {
                // For an unsaved holder, the caller must allow creation; otherwise
                // EObjectNotInserted tells it that the holder must be saved first.
                if (CreateNewIfNotExists)
					CreateNew(inLogHolder, inGuid);
				else
					throw new Misc.Exceptions.EObjectNotInserted();
			}
		}

		/// <summary>
		/// Used by the Guid constructor for a new record. It sets the same fields as the plain
		/// constructor, but keeps the caller's Guid so that a later lookup by (holder, Guid) finds
		/// this record.
		/// </summary>
		private void CreateNew(LogHolder inLogHolder, Guid inGuid)
		{
			_LogHolder = inLogHolder;
			_Attributes.Guid = inGuid;
			_Attributes.IDLogHolder = inLogHolder.IDLogHolder;
			_SaveState = EnumSaveState.INSERTED;
		}

		/// <summary>
		/// Unlike the other getters, this one skips CheckAttributes and returns the stored key as
		/// it is, Int64.MinValue for a record that was never saved.
		/// </summary>
		public Int64 IDRow
		{
			get
			{
				return _Attributes.IDRow;
			}
		}
		public Guid Guid
		{
			get
			{
				CheckAttributes();
				return _Attributes.Guid;
			}
		}
		/// <summary>
		/// The enum is stored as a short, so setting a value casts it down, and the getter casts
		/// the stored number back to EnumLogType. RecordType and SourceType below follow the same
		/// pattern.
		/// </summary>
		public EnumLogType LogType
		{
			set
			{
				_Attributes.LogType = SetAttrribute(ref _Attributes.LogType, (short)value);
			}
			get
			{
				CheckAttributes();
				return (EnumLogType)_Attributes.LogType;
			}
		}
		public EnumLogRecordType RecordType
		{
			set
			{
				_Attributes.RecordType = SetAttrribute(ref _Attributes.RecordType, (short)value);
			}
			get
			{
				CheckAttributes();
				return (EnumLogRecordType)_Attributes.RecordType;
			}
		}
		public EnumLogSourceType SourceType
		{
			set
			{
				_Attributes.SourceType = SetAttrribute(ref _Attributes.SourceType, (short)value);
			}
			get
			{
				CheckAttributes();
				return (EnumLogSourceType)_Attributes.SourceType;
			}
		}
		public int IDAccount
		{
			set
			{
				_Attributes.IDAccount = SetAttrribute(ref _Attributes.IDAccount, value);
			}
			get
			{
				CheckAttributes();
				return _Attributes.IDAccount;
			}
		}
		public Int64 IDLogHolder
		{
			get
			{
				CheckAttributes();
				return _Attributes.IDLogHolder;
			}
		}
		public int IDNest
		{
			set
			{
				_Attributes.IDNest = SetAttrribute(ref _Attributes.IDNest, value);
			}
			get
			{
				CheckAttributes();
				return _Attributes.IDNest;
			}
		}
		public DateTime DateTime
		{
			set
			{
				_Attributes.DateTime = SetAttrribute(ref _Attributes.DateTime, value);
			}
			get
			{
				CheckAttributes();
				return _Attributes.DateTime;
			}
		}
		public bool InExchange
		{
			set
			{
				_Attributes.InExchange = SetAttrribute(ref _Attributes.InExchange, value);
			}
			get
			{
				CheckAttributes();
				return _Attributes.InExchange;
			}
		}
		public string MsgCode
		{
			set
			{
				_Attributes.MsgCode = SetAttrribute(ref _Attributes.MsgCode, value);
			}
			get
			{
				CheckAttributes();
				return _Attributes.MsgCode;
			}
		}
		public string MsgVariables
		{
			set
			{
				_Attributes.MsgVariables = SetAttrribute(ref _Attributes.MsgVariables, value);
			}
			get
			{
				CheckAttributes();
				return _Attributes.MsgVariables;
			}
		}
		public string Message
		{
			set
			{
				_Attributes.Message = SetAttrribute(ref _Attributes.Message, value);
			}
			get
			{
				CheckAttributes();
				return _Attributes.Message;
			}
		}
		public string Details
		{
			set
			{
				_Attributes.Details = SetAttrribute(ref _Attributes.Details, value);
			}
			get
			{
				CheckAttributes();
				return _Attributes.Details;
			}
		}
		public string Fields
		{
			set
			{
				_Attributes.Fields = SetAttrribute(ref _Attributes.Fields, value);
			}
			get
			{
				CheckAttributes();
				return _Attributes.Fields;
			}
		}
		
		/// <summary>
		/// Reads through the Details property, so CheckAttributes runs before the emptiness test.
		/// Both null and "" count as no details.
		/// </summary>
		public bool HasDetails
		{
			get
			{
				return !String.IsNullOrEmpty(Details);
			}
		}
		public string PCName
		{
			set
			{
				_Attributes.PCName = SetAttrribute(ref _Attributes.PCName, value);
			}
			get
			{
				CheckAttributes();
				return _Attributes.PCName;
			}
		}
		public string PCUser
		{
			set
			{
				_Attributes.PCUser = SetAttrribute(ref _Attributes.PCUser, value);
			}
			get
			{
				CheckAttributes();
				return _Attributes.PCUser;
			}
		}
		public short Data1
		{
			set
			{
				_Attributes.Data1 = SetAttrribute(ref _Attributes.Data1, value);
			}
			get
			{
				CheckAttributes();
				return _Attributes.Data1;
			}
		}
		public int Data2
		{
			set
			{
				_Attributes.Data2 = SetAttrribute(ref _Attributes.Data2, value);
			}
			get
			{
				CheckAttributes();
				return _Attributes.Data2;
			}
		}

		/// <summary>
		/// The getter stores the resolved holder back into _LogHolder. The setter updates the
		/// cached object and the IDLogHolder foreign key together, and a null value writes
		/// Int64.MinValue as the id.
		/// </summary>
		public LogHolder LogHolder
		{
			get {
				return _LogHolder = (LogHolder)GetPropertyValue("LogHolder", _LogHolder, IDLogHolder);
			}
			set {
				_LogHolder = (LogHolder)SetProperty(_LogHolder, value, ref _Attributes.IDLogHolder, (value != null ? value.IDLogHolder : Int64.MinValue));
			}
		}

		/// <summary>
		/// Same pattern as LogHolder: assigning null writes Int32.MinValue into IDAccount.
		/// </summary>
		public Account Account
		{
			get	{
				return _Account = (Account)GetPropertyValue("Account", _Account, IDAccount);
			}
			set	{
				_Account = (Account)SetProperty(_Account, value, ref _Attributes.IDAccount, (value != null ? value.IDAccount : Int32.MinValue));
			}
		}

		public Nest Nest
		{
			get {
				return _Nest = (Nest)GetPropertyValue("Nest", _Nest, IDNest);
			}
			set	{
				_Nest = (Nest)SetProperty(_Nest, value, ref _Attributes.IDNest, (value != null ? value.IDNest : Int32.MinValue));
			}
		}
		/// <summary>
		/// Translates between a nest's text code and the Nest relation. Reading gives "" when there
		/// is no nest.
		/// </summary>
		public string NestCode
		{
			get	{
				if (this.Nest == null) {
					return string.Empty;
				}
				else {
					return this.Nest.TextID;
				}
			}
			set	{
				// An empty or null code clears the relation, which sets IDNest to Int32.MinValue
				// through the Nest setter.
				if (string.IsNullOrEmpty(value)) {
					this.Nest = null;
				}
				else {
					// An unknown code is not rejected. When GetNest finds nothing, a nest with
					// that code is created and linked, so any non-empty code always ends up with a
					// nest.
					this.Nest = _BusinessCore.GetNest(value);
					if (this.Nest == null) {
						this.Nest = _BusinessCore.CreateNest(value);
					}
				}
			}
		}
	}//class


	/// <summary>
	/// The typed indexer casts each element to ObjectLog, and removal is limited to records not yet
	/// saved.
	/// </summary>
	public class ObjectLogCollection : BasicCollection
	{
		public ObjectLogCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName){}

		protected ObjectLogCollection(BusinessCore inpBussinessCore, String inpName, LogHolder Owner) : base(inpBussinessCore, inpName, Owner){}

		public ObjectLogCollection(BasicCollection inpCollection) : base(inpCollection){}

		/// <summary>
		/// Joins two collections into one manually filled list: the items of coll1 first, then the
		/// items of coll2, with no check for duplicates. Either argument may be null. BusinessCore
		/// is taken from the first non-null collection, and stays null when both are null.
		/// </summary>
		public ObjectLogCollection(ObjectLogCollection coll1, ObjectLogCollection coll2)
		{
			this._BusinessCore = coll1 != null ? coll1.BusinessCore : (coll2 != null ? coll2.BusinessCore : null);
			this.ManuallyFilled = true;
			if (coll1 != null) {
				for (int i = 0; i < coll1.Count; i++)
					base.Add(coll1[i]);
			}
			if (coll2 != null) {
				for (int i = 0; i < coll2.Count; i++)
					base.Add(coll2[i]);
			}
		}

		public new ObjectLog this[int index]
		{
			get
			{
				return (ObjectLog)(base.GetObject(index));
			}
		}


		/// <summary>
		/// Only items whose IsInserted is true, that is records created in memory, are removed. Any
		/// other item stays in the list, and no error is raised.
		/// </summary>
		public override void Remove(BaseBusinessObject item)
		{
			if (item.IsInserted)
				base.Remove(item);
		}

		public override void Remove(int index)
		{
		}

		/// <summary>
		/// Removes at most one unsaved record matching all three types, searching backwards from
		/// the end so that the newest match is taken. Only the last 10 items are examined. With
		/// Count 25, indexes 24 down to 15 are checked, and the 11th pass returns without removing
		/// anything.
		/// </summary>
		public void RemoveUnsavedItem(EnumLogType logType, EnumLogRecordType recordType, EnumLogSourceType sourceType)
		{
			int limitCounter = 0;
			for (int i = this.Count - 1; i >= 0; i--) {
				limitCounter++;
				if (limitCounter > 10) return;
				
				ObjectLog objLog = this[i];
				if (objLog.LogType == logType && objLog.RecordType == recordType && objLog.SourceType == sourceType && objLog.IsInserted) {
					base.Remove(i);
					return;
				}
			}
		}
	}

	public class ObjectLogCollectionForLogHolder : ObjectLogCollection
	{
		public ObjectLogCollectionForLogHolder(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName){}
		public ObjectLogCollectionForLogHolder(BusinessCore inpBussinessCore, String inpName, LogHolder Owner) : base(inpBussinessCore, inpName, Owner){}
		public ObjectLogCollectionForLogHolder(BasicCollection inpCollection) : base(inpCollection){}
	}

	/// <summary>
	/// A flat list of stock rows used in exchange. In ExchangeAllMode one such list is shared, and
	/// per-product collections copy their rows out of it in ReadFromAllItems.
	/// </summary>
	public class ProductInStoreroomCollectionForExchange : BasicCollection
    {
        public ProductInStoreroomCollectionForExchange(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) { }
        public ProductInStoreroomCollectionForExchange(BasicCollection inParentCollection) : base(inParentCollection) { }

        /// <summary>
        /// Ties this collection to the base module of MicroCore.
        /// </summary>
        internal override MicroCore.BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Bases.BaseModule;
        }

        public new ProductInStoreroom this[int index]
        {
            get
            {
                return (ProductInStoreroom)(base.GetObject(index));
            }
        }
    }

	/// <summary>
	/// Adds nothing to its parent. Only the distinct type tells partial-update lists apart from
	/// exchange lists.
	/// </summary>
	public class ProductInStoreroomCollectionForPartialUpdate : ProductInStoreroomCollectionForExchange
	{
        public ProductInStoreroomCollectionForPartialUpdate(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) { }
        public ProductInStoreroomCollectionForPartialUpdate(BasicCollection inParentCollection) : base(inParentCollection) { }
	}

    /// <summary>
    /// Stock rows of a product, one per storeroom, with sums, lookups and a sort based on the
    /// storeroom data.
    /// </summary>
    public class ProductInStoreroomCollection : ProductBindCollection
    {
        /// <summary>
        /// Data part of stock rows in partial updates.
        /// </summary>
        internal const Quaretix.InShop.Modules.PartialDataExchange.PartIDEnum PartItemType = Quaretix.InShop.Modules.PartialDataExchange.PartIDEnum.PRODUCTINSTOREROOMS;

        public ProductInStoreroomCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) { }
        public ProductInStoreroomCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner) {}

        public ProductInStoreroomCollection(BasicCollection inParentCollection) : base(inParentCollection) {}
        public ProductInStoreroomCollection(BusinessCore inpBussinessCore, MicroCore.ObjectAttributesList objAttrsList, BaseBusinessObject Owner) : base(inpBussinessCore, objAttrsList, Owner) {}

        /// <summary>
        /// Linear scan that returns the first row for the storeroom, or null when none exists.
        /// </summary>
        public ProductInStoreroom FindByStoreroom(int IDStoreroom)
        {
            for (int i = 0; i < Count; i++)
                if (this[i].IDStoreroom == IDStoreroom)
                    return this[i];
            return null;
        }
        protected override bool getSegmentationPossible()
        {
            return true;
        }

        public new ProductInStoreroom this[int index]
        {
            get
            {
                return (ProductInStoreroom)(base.GetObject(index));
            }
        }

        /// <summary>
        /// In ExchangeAllMode, fills this collection from the shared exchange list instead of
        /// running its own query. The scan assumes that the shared rows are grouped and ascending
        /// by IDProduct. It stops as soon as it meets a greater IDProduct before any match, because
        /// nothing for this product can follow.
        /// </summary>
        internal void ReadFromAllItems()
        {
            if (_BusinessCore.ExchangeAllMode)
            {
                Type ProductInStoreroomCollectionForExchangeType = typeof(ProductInStoreroomCollectionForExchange);
                ProductInStoreroomCollectionForExchange PISRCollAll = _BusinessCore.GetCollectionInAllExchangeMode(ProductInStoreroomCollectionForExchangeType) as ProductInStoreroomCollectionForExchange;
                // ForCurrentLang is switched on for the shared collection before its items are
                // read.
                if (!PISRCollAll.DynamicSql.ForCurrentLang)
                    PISRCollAll.DynamicSql.ForCurrentLang = true;

                // Marked as manually filled, since the items come from the Add calls below and not
                // from loading.
                ManuallyFilled = true;
                bool BeginReading = false;
                List<int> readedItemIndexes = new List<int>();
                for (int i = 0; i < PISRCollAll.Count; i++)
                {
                    // Example: shared IDProducts [3, 5, 5, 7] with a parent key of 5. Index 0 is
                    // skipped, indexes 1 and 2 are added and remembered, and index 3 ends the run.
                    if (PISRCollAll[i].IDProduct == ParentObject.PrimaryKey)
                    {
                        BeginReading = true;
                        readedItemIndexes.Add(i);
                        // nesmm VCE dt sem, ale jen zkoprovat pro tenhle kolekci
                        Add(PISRCollAll[i]);
                    }
                    else if (BeginReading)
                    {
                        // The rows just copied are cleared from the shared list, highest index
                        // first. If clearing shifts later items, the indexes still waiting to be
                        // cleared keep pointing at the right rows. When the run reaches the end of
                        // the shared list, the loop ends without this step.
                        for (int j = readedItemIndexes.Count - 1; j >= 0; j--)
                            PISRCollAll.ClearItemFromMemoryAndList(readedItemIndexes[j]);
                        break;
                    }
                    else if (PISRCollAll[i].IDProduct > ParentObject.PrimaryKey)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Sums Amount over the rows whose storeroom has AddToSum set. Rows with the Int32.MinValue
        /// "no amount" value are skipped. Returns null when no row counted, which tells "no data"
        /// apart from a real zero. Example: amounts 4 (AddToSum), unset, and 6 (storeroom without
        /// AddToSum) give 4; only the last two rows would give null.
        /// </summary>
        public double? GetSumAmount()
        {
            double sum = 0;
            int cnt = 0;
            for (int i = 0; i < Count; i++)
            {
                ProductInStoreroom item = this[i];
                if (item.Amount > Int32.MinValue)
                {
                    Storeroom storeroom = item.Storeroom;
                    if (storeroom != null && storeroom.AddToSum)
                    {
                        sum += item.Amount;
                        cnt++;
                    }
                }
            }
            if (cnt == 0)
                return null;
            return sum;
        }

        /// <summary>
        /// Same rule as GetSumAmount, but the count and the items are fetched asynchronously, and
        /// GetCountAsync is awaited again on each pass of the loop.
        /// </summary>
        public async System.Threading.Tasks.Task<double?> GetSumAmountAsync()
        {
            double sum = 0;
            int cnt = 0;
            for (int i = 0; i < await GetCountAsync(); i++)
            {
                ProductInStoreroom item = await GetObjectAsync(i) as ProductInStoreroom;
                if (item.Amount > Int32.MinValue)
                {
					Storeroom storeroom = item.Storeroom;
					if (storeroom != null && storeroom.AddToSum)
                    {
                        sum += item.Amount;
                        cnt++;
                    }
                }
            }
            if (cnt == 0)
                return null;
            return sum;
        }

        /// <summary>
        /// Unlike the parameterless sum, this returns 0 and not null when nothing counts. A null
        /// country, or a storeroom with no Country, includes the row; otherwise the storeroom's
        /// IDCountry must match.
        /// </summary>
        public double GetSumAmount(Country forCountry)
        {
            double sum = 0;
            for (int i = 0; i < Count; i++)
            {
                ProductInStoreroom item = this[i];
                if (item.Amount > Int32.MinValue)
                {
                    Storeroom storeroom = item.Storeroom;
                    if (storeroom != null && storeroom.AddToSum && (forCountry == null || storeroom.Country == null || storeroom.IDCountry == forCountry.IDCountry)) {
                        sum += item.Amount;
                    }
                }
            }
            return sum;
        }
        /// <summary>
        /// Like GetSumAmount(Country), but each row adds Amount minus ReservedAmount, with an unset
        /// reservation counted as 0. Amount 10 with reserved 3 adds 7. Amount 2 with reserved 5
        /// adds -3, because this sum neither clamps the result nor checks
        /// SubtractReservedFromAmountInStore, unlike FreeAmount.
        /// </summary>
        public double GetSumFreeAmount(Country forCountry)
        {
            double sum = 0;
            for (int i = 0; i < Count; i++)
            {
                ProductInStoreroom item = this[i];
                if (item.Amount > Int32.MinValue){
                    Storeroom storeroom = item.Storeroom;
                    if (storeroom != null && storeroom.AddToSum && (forCountry == null || storeroom.Country == null || storeroom.IDCountry == forCountry.IDCountry)) {
                        sum += item.Amount - (item.ReservedAmount > Int32.MinValue ? item.ReservedAmount : 0);
                    }
                }
            }
            return sum;
        }

        /// <summary>
        /// Adds the "StoreStates" subset to whatever the base class reports, and creates the list
        /// when the base returns null.
        /// </summary>
        public override List<Quaretix.InShop.Misc.Cache.CacheSubset> GetCacheSubsets()
        {
            List<Quaretix.InShop.Misc.Cache.CacheSubset> list = base.GetCacheSubsets();
            if (list == null)
                list = new List<Quaretix.InShop.Misc.Cache.CacheSubset>();
            list.Add(new Quaretix.InShop.Misc.Cache.CacheSubset("StoreStates"));
            return list;
        }

        /// <summary>
        /// Sets to zero the amount of every row not stamped since the import started. Outside
        /// import and upload modes, the Amount setter then stamps AmountSetOn with the current
        /// time, so a second call with the same date leaves those rows alone.
        /// </summary>
        public void ResetOldItems(DateTime dateImportStart)
        {
            for (int i = 0; i < Count; i++)
            {
                ProductInStoreroom item = this[i];
                if (item.AmountSetOn < dateImportStart)
                    item.Amount = 0;
            }
        }

        public async System.Threading.Tasks.Task ResetOldItemsAsync(DateTime dateImportStart)
        {
			for (int i = 0; i < await GetCountAsync(); i++)
            {
                ProductInStoreroom item = await GetObjectAsync(i) as ProductInStoreroom;
                if (item.AmountSetOn < dateImportStart)
                    item.Amount = 0;
            }
        }

        /// <summary>
        /// True if some row belongs to a storeroom with a different UniqueID. With onlyNonZero set,
        /// that row also needs Amount &gt; 0, which excludes the negative "unset" value. Reading
        /// item.Storeroom assumes that every row resolves its storeroom.
        /// </summary>
        public bool ContainsAnotherStoreroom(string storeroomUID, bool onlyNonZero)
        {
            for (int i = 0; i < Count; i++)
            {
                ProductInStoreroom item = this[i];
                if (item.Storeroom.UniqueID != storeroomUID)
                {
                    if (onlyNonZero == false || item.Amount > 0)
                        return true;
                }
            }
            return false;
        }

        public bool ContainsStoreroom(string storeroomUID)
        {
            return ContainsStoreroom(storeroomUID, false);
        }
        public bool ContainsStoreroom(string storeroomUID, bool onlyNonZero)
        {
            for (int i = 0; i < Count; i++)
            {
                ProductInStoreroom item = this[i];
                if (item.Storeroom.UniqueID == storeroomUID)
                {
                    if (onlyNonZero == false || item.Amount > 0)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Looks for positive stock in the given storeroom, and otherwise in its ancestors. The
        /// walk continues only while no row was found at all. If A has no row and its parent B
        /// holds 5, B's row is returned. If A has a row with amount 0, the loop never starts and
        /// the result is null, even when B holds stock.
        /// </summary>
        public ProductInStoreroom FindOnStoreInChain(Storeroom storeroom) 
        {
            ProductInStoreroom psr = FindByStoreroom(storeroom.IDStoreroom);
            if (psr != null && psr.Amount > 0)
                return psr;
            else {
                while (psr == null && storeroom.ParentStoreroom != null) {
                    storeroom = storeroom.ParentStoreroom;
                    psr = FindByStoreroom(storeroom.IDStoreroom);
                    if (psr != null && psr.Amount > 0)
                        return psr;
                }
            }
            return null;
        }

		/// <summary>
		/// Seadit dresn pole dle Ordering u Storeroom
		/// </summary>
		public void SortByOrdering()
        {
            // Orders the rows in place by the Ordering of their storerooms.
            this.InnerList.Sort(new StoreroomComparer());
        }
        /// <summary>
        /// Slou k sazen dostupnho skladu
        /// </summary>
        private class StoreroomComparer : System.Collections.IComparer
        {
            public int Compare(object x, object y)
            {
                // Pairs that are not both stock rows compare as equal, so such items are not
                // ordered against the others.
                if (x is ProductInStoreroom && y is ProductInStoreroom)
                    return compareByOrdering(x as ProductInStoreroom, y as ProductInStoreroom);
                else
                    return 0;
            }

            /// <summary>
            /// Porovn poloky podle ordering v Storeroom.
            /// </summary>
            /// <param name="item1"></param>
            /// <param name="item2"></param>
            /// <returns></returns>
            private static int compareByOrdering(ProductInStoreroom item1, ProductInStoreroom item2)
            {
                // Storeroom is read on each comparison, so every row must resolve to a storeroom
                // or this line throws.
                return item1.Storeroom.Ordering.CompareTo(item2.Storeroom.Ordering); 
            }
        }
    }


	/// <summary>
	/// Zaji oputn kolekce ProductInStoreroom - 
	/// tj. pi Add se kontroluje, zda jsem objektem Owneru.
	/// </summary>
	public class ProductInStoreroomCollectionForProduct : ProductInStoreroomCollection
    {
        public ProductInStoreroomCollectionForProduct(BusinessCore inpBussinessCore, string inpName, Product Owner) : base(inpBussinessCore, inpName, Owner) { }

        public ProductInStoreroomCollectionForProduct(BasicCollection inParentCollection) : base(inParentCollection) { }
        public ProductInStoreroomCollectionForProduct(BusinessCore inpBussinessCore, MicroCore.ObjectAttributesList objAttrsList, Product Owner) : base(inpBussinessCore, objAttrsList, Owner) { }

        /// <summary>
        /// A row is accepted only when the owner is a Product, the row has the same IDProduct, and
        /// no row for the same storeroom exists yet. This keeps one row per storeroom for each
        /// product.
        /// </summary>
        public bool CanAdd(ProductInStoreroom newitem)
        {
            if (!(ParentObject is Product))
                return false;

            Product p = ParentObject as Product;
            if (p.IDProduct != newitem.IDProduct)
                return false;

            for (int i = 0; i < Count; i++)
            {
                ProductInStoreroom prod = this[i];
                if (prod.IDStoreroom == newitem.IDStoreroom)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Objects that are not stock rows, or that fail CanAdd, are dropped without any error, so
        /// the caller cannot tell from this call whether an Add took place.
        /// </summary>
        public override void Add(BaseBusinessObject businessObject, bool checkValidity)
        {
            if (businessObject is ProductInStoreroom)
            {
                if (CanAdd(businessObject as ProductInStoreroom))
                    base.Add(businessObject, checkValidity);
            }
        }
    }

    /// <summary>
    ///  Zabval objekt pro BusCopmponent ProductInStoreroom
    /// </summary>
    [Serializable]
    public class ProductInStoreroomAttributes : MicroCore.BaseAttributes
    {
        public long IDRow = Int64.MinValue;
        public Int32 IDStoreroom = Int32.MinValue; //FK
        public Int32 IDProduct = Int32.MinValue;   //FK
        /// <summary>
        /// Amount and the other quantities are doubles but start at Int32.MinValue, and the sums
        /// compare against that same value to find rows with no amount set.
        /// </summary>
        public Double Amount = Int32.MinValue;
        public DateTime AmountValidOn = DBEngine.DATETIME_NULL_VALUE;
        public DateTime AmountSetOn = DBEngine.DATETIME_NULL_VALUE;
        public Double ReservedAmount = Int32.MinValue;
        /// <summary>
        /// mnostv v zablokovanch objednvkch
        /// </summary>
        public Double ProcessingOrdersAmount = Int32.MinValue;

        public string IDES2 = string.Empty;

        public override Int64 GetLongPrimaryKey()
        {
            return IDRow;
        }
        public override void SetPrimaryKey(Int64 Value)
        {
            IDRow = Value;
        }
        public override bool IsLongPrimaryKey
        {
            get
            {
                return true;
            }
        }
    }
	
    /// <summary>
    /// Stock of one product in one storeroom. The quantities are stored as doubles, and the product
    /// and storeroom links are fixed once the row is no longer new.
    /// </summary>
    public class ProductInStoreroom : BaseBusinessObject
	{
        public Int32 IDStoreroom
        {
            get {
                CheckAttributes("IDStoreroom");
                return _Attributes.IDStoreroom;
            }
        }

        public Int32 IDProduct
        {
            get {
                CheckAttributes("IDProduct");
                return _Attributes.IDProduct;
            }
        }

        /// <summary>
        /// Outside import and upload, every assignment stamps AmountSetOn with the current time.
        /// AmountValidOn gets the same stamp unless it was set explicitly on this instance, so set
        /// AmountValidOn before Amount if it must keep its own value.
        /// </summary>
        public Double Amount
        {
            get {
                CheckAttributes("Amount");
                return _Attributes.Amount;
            }
            set {
                _Attributes.Amount = SetAttrribute(ref _Attributes.Amount, value, "Amount");

                if (!_BusinessCore.ImportFromServer && !_BusinessCore.UploadToServer)
                {
                    AmountSetOn = DateTime.Now;
                    if (!_IsSetAmountValidOn)
                        AmountValidOn = DateTime.Now;
                }
            }
        }
        /// <summary>
        /// Reserved stock is subtracted only when the business-core setting asks for it and both
        /// amounts are positive. Amount 10 with reserved 3 gives 7. Amount 0, or an unset
        /// reservation, leaves Amount unchanged, so the negative "unset" Amount can also come back
        /// as it is.
        /// </summary>
        public double FreeAmount
        {
            get {
                double amount = Amount;
                if (_BusinessCore.SubtractReservedFromAmountInStore && amount > 0 && ReservedAmount > 0)
                    amount -= ReservedAmount;
                return amount;
            }
        }

        public DateTime AmountValidOn
        {
            get {
                CheckAttributes("AmountValidOn");
                return _Attributes.AmountValidOn;
            }
            // Records that the value was chosen explicitly, so that later Amount assignments on
            // this instance no longer overwrite it.
            set {
                _Attributes.AmountValidOn = SetAttrribute(ref _Attributes.AmountValidOn, value, "AmountValidOn");
                _IsSetAmountValidOn = true;
            }
        }

        public DateTime AmountSetOn
        {
            get {
                CheckAttributes("AmountSetOn");
                return _Attributes.AmountSetOn;
            }
            set {
                _Attributes.AmountSetOn = SetAttrribute(ref _Attributes.AmountSetOn, value, "AmountSetOn");
            }
        }

        public Double ReservedAmount
        {
            get {
                CheckAttributes("ReservedAmount");
                return _Attributes.ReservedAmount;
            }
            set {
                _Attributes.ReservedAmount = SetAttrribute(ref _Attributes.ReservedAmount, value, "ReservedAmount");
            }
        }

        public Double ProcessingOrdersAmount
        {
            get {
                CheckAttributes("ProcessingOrdersAmount");
                return _Attributes.ProcessingOrdersAmount;
            }
            set {
                _Attributes.ProcessingOrdersAmount = SetAttrribute(ref _Attributes.ProcessingOrdersAmount, value, "ProcessingOrdersAmount");
            }
        }

        public string IDES2
        {
            get {
                CheckAttributes("IDES2");
                return _Attributes.IDES2;
            }
            set {
                _Attributes.IDES2 = SetAttrribute(ref _Attributes.IDES2, value, "IDES2");
            }
        }

        #region Vazby

        /// <summary>
        /// The product can only be reassigned while the row is still INSERTED. On a stored row the
        /// assignment is silently ignored, and the foreign key stays as it was.
        /// </summary>
        public Product Product
        {
            get
            {
                return _Product = (Product)GetPropertyValue("Product", _Product, IDProduct);
            }
            set
            {
                if (_SaveState == EnumSaveState.INSERTED)
                    _Product = (Product)SetProperty(_Product, value, ref _Attributes.IDProduct, (value != null ? value.IDProduct : Int32.MinValue));
            }
        }

        /// <summary>
        /// A cached storeroom is returned at once. In server mode, outside exchange (unless XML
        /// feed mode is on), the storeroom comes from BusinessCore.GetStoreroom by id before the
        /// generic GetPropertyValue resolution, which receives that object.
        /// </summary>
        public Storeroom Storeroom
        {
            get {
				if (_Storeroom != null)
					return _Storeroom;

				if (IDStoreroom > 0 && _BusinessCore.ServerMode && (!_BusinessCore.ForExchange || _BusinessCore.XmlFeedMode)) {
					_Storeroom = _BusinessCore.GetStoreroom(IDStoreroom); //v systmu je sklad cachov, mus bt dost
				}
				return _Storeroom = (Storeroom)GetPropertyValue("Storeroom", _Storeroom, IDStoreroom);
			}
			set {
				// Like Product, the storeroom link can only change while the row is INSERTED.
				if (_SaveState == EnumSaveState.INSERTED)
					_Storeroom = (Storeroom)SetProperty(_Storeroom, value, ref _Attributes.IDStoreroom, (value != null ? value.IDStoreroom : Int32.MinValue), "Storeroom");
			}
		}

		#endregion

		private ProductInStoreroomAttributes _Attributes = new ProductInStoreroomAttributes();

        #region temporary storage of values
        private Product _Product = null;
        private Storeroom _Storeroom = null;
        #endregion
        /// <summary>
        /// Becomes true once AmountValidOn has been assigned, and is never reset, which keeps the
        /// Amount setter from stamping AmountValidOn afterwards.
        /// </summary>
        private bool _IsSetAmountValidOn = false;

        #region constructors
        public ProductInStoreroom(BusinessCore inBusinessCore) : base(inBusinessCore) { }
        public ProductInStoreroom(BusinessCore inBusinessCore, long PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

        public ProductInStoreroom(BusinessCore inBusinessCore, MicroCore.ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }
        public ProductInStoreroom(BusinessCore inBusinessCore, MicroCore.ObjectAttributes objAttrs) : base(inBusinessCore, objAttrs) { }

        public ProductInStoreroom(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }
        public ProductInStoreroom(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }

        /// <summary>
        /// Loads the stock row for a product and storeroom pair, or prepares a new one. Either
        /// argument null throws ENullObject.
        /// </summary>
        public ProductInStoreroom(BusinessCore inBusinessCore, Product inProduct, Storeroom inStoreroom, bool CreateNewIfNotExists) : base(inBusinessCore)
        {
            if (inProduct == null || inStoreroom == null)
                throw new Misc.Exceptions.ENullObject();

            // A key still at Int32.MinValue means that the product or storeroom was never stored,
            // so no row can exist and the database lookup is skipped.
            if (inProduct.PrimaryKey != Int32.MinValue && inStoreroom.PrimaryKey != Int32.MinValue)
            {
                // The storeroom id comes first and the product id second, matching the order of
                // the property names.
                string[] propertyNames = { "intIDStoreroom", "intIDProduct" };         
                object[] values = { inStoreroom.PrimaryKey, inProduct.PrimaryKey };
                try
                {
                    LoadByForeignKeys(propertyNames, values);
                }
                catch (Misc.Exceptions.EdbItmNotExists)
                {
                    if (CreateNewIfNotExists)
                        CreateNew(inProduct, inStoreroom);
                }
            }
            else
            {
                if (CreateNewIfNotExists)
                    CreateNew(inProduct, inStoreroom);
                else
                    throw new Misc.Exceptions.EObjectNotInserted();
            }
        }

        /// <summary>
        /// Links both objects directly, copies their keys into the foreign-key fields and marks the
        /// row INSERTED, so the Product and Storeroom setters still accept changes until it is
        /// saved.
        /// </summary>
        private void CreateNew(Product inProduct, Storeroom inStoreroom)
        {
            _Storeroom = inStoreroom;
            _Product = inProduct;
            _Attributes.IDStoreroom = inStoreroom.PrimaryKey;
            _Attributes.IDProduct = inProduct.PrimaryKey;
            _SaveState = EnumSaveState.INSERTED;
        }
        #endregion

        protected override MicroCore.BaseAttributes Attributes { get { return _Attributes; } }

        protected override void SaveAttrs(bool CheckVersion)
        {
            base.SaveAttrs(CheckVersion);
        }
		
        protected override void Delete(bool ForceDelete)
        {
            base.Delete(ForceDelete);
        }
    }

    /// <summary>
    /// Kolekce sad
    /// </summary>
    public class RightsCollection : BasicCollection
	{
		/// <summary>
		/// The internal constructor lets only this assembly bind the collection to its RightsHolder
		/// owner. Code outside it can use the copy constructor only.
		/// </summary>
		internal RightsCollection(BusinessCore inpBussinessCore, string inpName, RightsHolder Owner) : base(inpBussinessCore, inpName, Owner){}
		// 6.3. pidn konstruktoru pro dynamick vytven potomk
		public RightsCollection(BasicCollection parentCollection) : base(parentCollection) {}
	}

	/// <summary>
	/// Kolekce sad pro objekt RightsHolder
	/// </summary>
	public class RightsCollectionForRightsHolder : RightsCollection
	{
		internal RightsCollectionForRightsHolder(BusinessCore inpBussinessCore, string inpName, RightsHolder Owner) : base(inpBussinessCore, inpName, Owner){}
		// 6.3. pidn konstruktoru pro dynamick vytven potomk
		public RightsCollectionForRightsHolder(BasicCollection parentCollection) : base(parentCollection) {}
	}
}
