/*
 * Business objects for two kinds of stored data: settings and documents. A SettingHolder owns
 * three lazily created collections of SettingAttrs rows, one per level (basic, merchant, forced).
 * AllAttrs merges these rows into one case-insensitive dictionary where later levels override
 * earlier ones, and typed getters parse values out of it. Saving a holder first saves its own
 * attributes through the base class, then each collection that was created. A Document carries
 * metadata plus a binary blob whose MD5-derived hash, length and timestamp are updated whenever
 * new data is assigned, and a DocumentHolder groups documents in a lazily created collection that
 * is saved after the holder itself.
 */
using System;
using Quaretix.InShop.MicroCore;
using System.Collections.Generic;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.General;
using System.Data.Linq;
using System.Threading.Tasks;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Plain field store behind SettingAttrs; IDRow is the value exposed as the primary key through
    /// the two overrides.
    /// </summary>
    class SettingAttrsAttributes:BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return this.IDRow;
        }

        public override void SetPrimaryKey(int Value)
        {
            this.IDRow = Value;
        }

		public int IDRow = int.MinValue;
		/// <summary>
		/// int.MinValue is the no-holder value; the SettingAttrs.SettingHolder setter writes the
		/// same value when the holder is cleared.
		/// </summary>
		public int IDSettingHolder = int.MinValue;
        /// <summary>
        /// The level is kept as a short and cast to and from EnumSettingLevel by the SettingLevel
        /// property.
        /// </summary>
        public short SettingLevel = 0;
		public string Name = string.Empty;
		public string Value = string.Empty;

    }

    /// <summary>
    /// One named setting value that belongs to a SettingHolder at one level; SettingHolder creates
    /// these rows through the internal level constructor.
    /// </summary>
    public class SettingAttrs:BaseBusinessObject
    {
        SettingAttrsAttributes _Attributes = new SettingAttrsAttributes();

        /// <summary>
        /// Cached holder object; the SettingHolder getter fills it from IDSettingHolder through
        /// GetPropertyValue.
        /// </summary>
        SettingHolder _SettingHolder = null;

        #region Public & Internal

        public SettingAttrs(BusinessCore inBusinessCore, int PrimaryKey): base (inBusinessCore, PrimaryKey) { }

		public SettingAttrs(BusinessCore inBusinessCore, ObjectData Data, string Property): base(inBusinessCore, Data, Property) {}

        internal SettingAttrs(BusinessCore inBusinessCore): base(inBusinessCore) { }

		/// <summary>
		/// Used by SettingHolder to create new rows: the holder is attached first through the
		/// property, which links its ID, then the level is stored as a short and the holder ID is
		/// written straight into the attributes.
		/// </summary>
		internal SettingAttrs(BusinessCore inBusinessCore, SettingHolder settingHolder, EnumSettingLevel level) : base(inBusinessCore)
		{
			this.SettingHolder = settingHolder;
			_Attributes.SettingLevel = (short)level;
			_Attributes.IDSettingHolder = settingHolder.IDSettingHolder;
		}

		public SettingAttrs(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects): base(inBusinessCore, propertyInfos, KeyObjects) { }

        public SettingAttrs(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects): base(inBusinessCore, propertyInfos, KeyObjects) { }

        #endregion  // Public & Internal
        
        #region General

		#region Attributes

        /// <summary>
        /// Returns the key directly, without the CheckAttributes call that the other getters make.
        /// </summary>
        public int IDRow
		{
			get 
			{
				return _Attributes.IDRow;
			}
		}

		public string Name
		{
			get
			{
				// CheckAttributes runs before each of these reads and is given the attribute's
				// name.
				this.CheckAttributes("Name");
				return _Attributes.Name;
			}
			set
			{
				// SetAttrribute receives the field by ref along with the new value and the name,
				// and its return value is stored back into that same field.
				_Attributes.Name = SetAttrribute(ref _Attributes.Name, value, "Name");
			}
		}

		public string Value
		{
			get
			{
				this.CheckAttributes("Value");
				return _Attributes.Value;
			}
			set
			{
				_Attributes.Value = SetAttrribute(ref _Attributes.Value, value, "Value");
			}
		}

		public int IDSettingHolder
		{
			get 
			{
				this.CheckAttributes("IDSettingHolder");
				return _Attributes.IDSettingHolder;
			}
		}

        public EnumSettingLevel SettingLevel
        {
            get
            {
                this.CheckAttributes("SettingLevel");
                return (EnumSettingLevel)_Attributes.SettingLevel;
            }
            set
            {
                this.CheckAttributes("SettingLevel");
                // The new value is written to the stored field _Attributes.SettingLevel.
                _Attributes.SettingLevel = this.SetAttrribute(ref _Attributes.SettingLevel, (short)value, "SettingLevel");
            }
        }

		#endregion  // Attributes 
        #endregion  // General

		protected override BaseAttributes Attributes
		{
			get
			{
				return _Attributes;
			}
		}

		/// <summary>
		/// Assigning a holder also writes its ID into IDSettingHolder through SetProperty;
		/// assigning null stores int.MinValue.
		/// </summary>
		public SettingHolder SettingHolder
		{
			get 
			{
				return _SettingHolder = (SettingHolder)GetPropertyValue("SettingHolder", _SettingHolder, this.IDSettingHolder);
			}
			set 
			{
				_SettingHolder = (SettingHolder)this.SetProperty(_SettingHolder, value, ref _Attributes.IDSettingHolder, value == null ? int.MinValue : value.IDSettingHolder);
			}
		}
	}

    /// <summary>
    /// Owner of the three setting collections. The lookup methods below all read through the merged
    /// AllAttrs dictionary, while the Set and Remove methods work on the collections directly.
    /// </summary>
    public class SettingHolder : BaseBusinessObject
    {
		private SettingBasicAttrsCollection _BasicAttrs;

		private SettingMerchantAttrsCollection _MerchantAttrs;

		private SettingForcedAttrsCollection _ForcedAttrs;

		#region SettingHolderAttributes
		private class SettingHolderAttributes : BaseAttributes
		{
			public override int GetPrimaryKey()
			{
				return this.IDSettingHolder;
			}

			public override void SetPrimaryKey(int Value)
			{
				this.IDSettingHolder = Value;
			}

			public int IDSettingHolder = int.MinValue;

		}
		#endregion

		/// <summary>
		/// Has no initializer; it is assigned only in CreateAttributes.
		/// </summary>
		SettingHolderAttributes _Attributes;

		protected override void CreateAttributes()
		{
			_Attributes = new SettingHolderAttributes();
		}

		protected override BaseAttributes Attributes
		{
			get
			{
				return _Attributes;
			}
		}


		#region Public & Internal

		/// <summary>
		/// Merged cache for AllAttrs; null means the next read rebuilds it.
		/// </summary>
		Dictionary<string, string> _AllAttrs = null;
        
        public SettingHolder(BusinessCore inBusinessCore, int PrimaryKey): base (inBusinessCore, PrimaryKey) { }

		public SettingHolder(BusinessCore inBusinessCore, ObjectData Data, string Property): base(inBusinessCore, Data, Property) { }

        public SettingHolder(BusinessCore inBusinessCore): base(inBusinessCore) { }

        #endregion  // Public & Internal
        
        #region General

		public int IDSettingHolder
		{
			get 
			{
				return _Attributes.GetPrimaryKey();
			}
		}

		public Dictionary<string, string> AllAttrs
		{
			get
			{
				// The merged dictionary is built once and cached. SetMerchantAttr and
				// RemoveMerchantAttr reset it for a rebuild, but SetForcedAttr and direct edits to the
				// collections do not. After those changes the cache can be stale until the holder
				// is reloaded.
				if (_AllAttrs == null)
				{
					_AllAttrs = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
					// Basic values go in first, then merchant, then forced, each one overwriting
					// an earlier entry with the same name in any letter case. For example, basic
					// Color=red, merchant color=blue and forced COLOR=green leave a single key,
					// Color, whose value is green.
					ReadBasicAttrs(ref _AllAttrs);

					for (int i = 0; i < MerchantAttrs.Count; i++)
						_AllAttrs[MerchantAttrs[i].Name] = MerchantAttrs[i].Value;

					for (int i = 0; i < ForcedAttrs.Count; i++)
						_AllAttrs[ForcedAttrs[i].Name] = ForcedAttrs[i].Value;
				}

				return _AllAttrs;
			}
		}

		/// <summary>
		/// Copies each basic row into the given dictionary; a later row with the same name replaces
		/// an earlier one.
		/// </summary>
		private void ReadBasicAttrs(ref Dictionary<string, string> allAttrs)
		{
			for (int i = 0; i < BasicAttrs.Count; i++)
				allAttrs[BasicAttrs[i].Name] = BasicAttrs[i].Value;
		}

		/// <summary>
		/// Lower-cases the merged value and splits it on semicolons, dropping empty pieces, so
		/// "A;;b;" yields ["a", "b"]; a name that is not present yields an empty array.
		/// </summary>
		public string[] GetAttrArray(string name)
		{
			if (AllAttrs.ContainsKey(name))
				return AllAttrs[name].ToLower().Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
			else 
				return new string[0];
		}

		public string GetAttr(string name)
		{
			return GetAttr(name, string.Empty);
		}

		/// <summary>
		/// A name that is present but holds a null value also returns defValue.
		/// </summary>
		public string GetAttr(string name, string defValue)
		{
			if (AllAttrs.ContainsKey(name))
			{
				string result = AllAttrs[name];
				return result ?? defValue;
			}
			else
				return defValue;
		}

		/// <summary>
		/// Accepts 1, 0, true and false in any letter case. A missing or empty value, or any other
		/// text such as "yes", returns defValue. This pairs with SetMerchantAttr(string, bool),
		/// which writes "1" or "0".
		/// </summary>
		public bool GetBoolAttr(string name, bool defValue)
		{
			string setAttr = GetAttr(name);
			if (string.IsNullOrEmpty(setAttr))
				return defValue;
			else
			{
				setAttr = setAttr.ToLower();
				if (setAttr == "1" || setAttr == "true")
					return true;
				else if (setAttr == "0" || setAttr == "false")
					return false;
				else 
					return defValue;
			}
		}

		/// <summary>
		/// Vrátí atribut jako desetinné číslo
		/// </summary>
		public decimal GetDecimalAttr(string name, decimal defValue)
		{
			string setAttr = GetAttr(name);
			if (string.IsNullOrEmpty(setAttr))
				return defValue;
			else
			{
				decimal result = defValue;
				// The value is parsed through StaticFunctions.ConvertToDouble and then cast to
				// decimal. Any exception returns defValue, including the OverflowException the
				// cast throws for NaN, infinity or numbers beyond decimal's range.
				try
				{ 
					result = (decimal)StaticFunctions.ConvertToDouble(setAttr);
				}
				catch
				{
					result = defValue;
				}
				return result;
			}
		}

		/// <summary>
		/// Vrátí atribut jako desetinné číslo
		/// </summary>
		public double GetDoubleAttr(string name, double defValue)
		{
			string setAttr = GetAttr(name);
			if (string.IsNullOrEmpty(setAttr))
				return defValue;
			else
			{
				double result = defValue;
				// double.TryParse uses the current culture, the same culture ToString("r") formats
				// with in SetMerchantAttr(string, double), so a value written there reads back
				// here.
				if (!double.TryParse(setAttr, out result))
					return defValue;
				else
					return result;
			}
		}

		/// <summary>
		/// The "r" round-trip format keeps enough digits that parsing the text gives back the same
		/// double.
		/// </summary>
		public void SetMerchantAttr(string name, double value)
		{
			this.SetMerchantAttr(name, value.ToString("r"));
		}

		public void SetMerchantAttr(string name, bool value)
		{
			if (value)
				this.SetMerchantAttr(name, "1");
			else
				this.SetMerchantAttr(name, "0");
		}

		public void SetMerchantAttr(string name, string value)
		{
			// Updates the existing merchant row with that name, or adds a new MERCHANT-level row
			// owned by this holder.
			SettingAttrs attr = this.MerchantAttrs.FindByName(name);

			if (attr != null)
				attr.Value = value;
			else
			{
				attr = new SettingAttrs(_BusinessCore, this, EnumSettingLevel.MERCHANT);
				attr.Name = name;
				attr.Value = value;
				this.MerchantAttrs.Add(attr);
			}

			if (_AllAttrs != null)
			{
				// The cache is reset so the next read rebuilds it in the merge order.
				_AllAttrs = null;
			}
		}

		public void RemoveMerchantAttr(string name)
		{
			// Looks the row up by name and removes it from the merchant collection, then the
			// merged cache is dropped.
			SettingAttrs attr = this.MerchantAttrs.FindByName(name);
			this.MerchantAttrs.Remove(attr);

			if (_AllAttrs != null)
				_AllAttrs = null;
		}

		public void SetForcedAttr(string name, string value)
		{
			// Same update-or-add pattern as SetMerchantAttr, but new rows are created at FORCED
			// level, whose values win over both other levels in AllAttrs.
			SettingAttrs attr = this.ForcedAttrs.FindByName(name);

			if (attr != null)
				attr.Value = value;
			else
			{
				attr = new SettingAttrs(_BusinessCore, this, EnumSettingLevel.FORCED);
				attr.Name = name;
				attr.Value = value;
				this.ForcedAttrs.Add(attr);
			}
		}


		[ExchangeAttrs(true, "SettingHolder")]
		public SettingBasicAttrsCollection BasicAttrs
		{
			get 
			{
				// Created on first access with its name and this holder as owner. The setter
				// replaces it, and whichever instance is held here is the one SaveAttrs,
				// GetPropertiesState and RegisterInnerObjects use.
				if (_BasicAttrs == null)
				{
					_BasicAttrs = new SettingBasicAttrsCollection(_BusinessCore, "SettingBasicAttrs", this);
				}

				return _BasicAttrs;
			}
			set 
			{
				_BasicAttrs = value;
			}
		}

		[ExchangeAttrs(true, "SettingHolder")]
		public SettingMerchantAttrsCollection MerchantAttrs
		{
			get 
			{
				if (_MerchantAttrs == null)
				{
					_MerchantAttrs = new SettingMerchantAttrsCollection(_BusinessCore, "SettingMerchantAttrs", this);
				}

				return _MerchantAttrs;
			}
			set 
			{
				_MerchantAttrs = value;
			}
		}

		[ExchangeAttrs(true, "SettingHolder")]
		public SettingForcedAttrsCollection ForcedAttrs
		{
			get 
			{
				if (_ForcedAttrs == null)
				{
					_ForcedAttrs = new SettingForcedAttrsCollection(_BusinessCore, "SettingForcedAttrs", this);
				}

				return _ForcedAttrs;
			}
			set 
			{
				_ForcedAttrs = value;
			}
		}

		#endregion  // General

		#region SaveChanges

		protected override void SaveAttrs(bool CheckVersion)
		{
			// The holder's own attributes are saved first, then each collection in turn; a
			// collection that was never accessed is still null and is skipped.
			base.SaveAttrs(CheckVersion);

			if (_BasicAttrs != null)
				_BasicAttrs.SaveCollection(CheckVersion);

			if (_MerchantAttrs != null)
				_MerchantAttrs.SaveCollection(CheckVersion);

			if (_ForcedAttrs != null)
				_ForcedAttrs.SaveCollection(CheckVersion);

		}

		protected override EnumSaveState GetPropertiesState()
		{
			EnumSaveState result = base.GetPropertiesState();

			// Any collection reporting a state other than UNCHANGED marks the whole holder
			// CHANGED; otherwise the base state is kept. For example, base UNCHANGED, basic
			// UNCHANGED and merchant CHANGED give CHANGED.
			result = this.WriteCollectionToSaveInfos(_BasicAttrs, "BasicAttrs") == EnumSaveState.UNCHANGED ? result : EnumSaveState.CHANGED;
			result = this.WriteCollectionToSaveInfos(_MerchantAttrs, "MerchantAttrs") == EnumSaveState.UNCHANGED ? result : EnumSaveState.CHANGED;
			result = this.WriteCollectionToSaveInfos(_ForcedAttrs, "ForcedAttrs") == EnumSaveState.UNCHANGED ? result : EnumSaveState.CHANGED;

			return result;
		}

		protected override void RegisterInnerObjects()
		{
			base.RegisterInnerObjects();

			// The fields are passed as they are, so a collection that has not been created yet is
			// passed as null.
			this.RegisterInnerCollection(_BasicAttrs);
			this.RegisterInnerCollection(_MerchantAttrs);
			this.RegisterInnerCollection(_ForcedAttrs);
		}

		#endregion // SaveChanges

		#region CloneItem
		public override BaseBusinessObject CloneItem(BaseBusinessObject target, string[] omitFields)
		{
			// After the base copies the holder's own fields, every basic and merchant row is
			// copied into the target. Each new row is added to the target collection before its
			// values are copied into it with CloneItem. Reading this.BasicAttrs and
			// this.MerchantAttrs creates those collections if needed.
			base.CloneItem(target, omitFields);

			// The loops below need target to be a SettingHolder.
			SettingHolder sHolder = target as SettingHolder;

			for (int i = 0; i < this.BasicAttrs.Count; i++)
			{
				SettingAttrs basicAttr = this.BasicAttrs[i];
				// The copies are created with the target holder as their owner, and with their
				// level. Forced settings are not copied.
				SettingAttrs cloneAttr = new SettingAttrs(_BusinessCore, sHolder, EnumSettingLevel.BASIC);
				sHolder.BasicAttrs.Add(cloneAttr);
				basicAttr.CloneItem(cloneAttr);
			}

			for (int i = 0; i < this.MerchantAttrs.Count; i++)
			{
				SettingAttrs merchantAttr = this.MerchantAttrs[i];
				SettingAttrs cloneAttr = new SettingAttrs(_BusinessCore, sHolder, EnumSettingLevel.MERCHANT);
				sHolder.MerchantAttrs.Add(cloneAttr);
				merchantAttr.CloneItem(cloneAttr);
			}

			return target;
		}
		#endregion
	}


    /// <summary>
    /// Represents a collection of Documents
    /// </summary>
    public class DocumentCollection : BasicCollection
    {

        public DocumentCollection(BusinessCore core, string name): base(core, name) { }

        internal DocumentCollection(BusinessCore inpBusinessCore, string inpName, DocumentHolder owner): base(inpBusinessCore, inpName, owner) { }

        /// <summary>Creates a linked collection based on an existing collection</summary>
        public DocumentCollection(BasicCollection inParentCollection): base(inParentCollection) { }
        
        /// <summary>Index operator - provides direct access to Document collection object</summary>
		/// <param name="index">Index of the object (0-based)</param>
        public Document this[int index]
        {
            // Typed view over GetObject: each entry is cast to Document.
            get { return (Document)GetObject(index); }
        }

    }

    /// <summary>
    /// The collection type that DocumentHolder creates for its Documents property, with the holder
    /// as owner.
    /// </summary>
    public class DocumentCollectionForDocumentHolder : DocumentCollection
    {

        internal DocumentCollectionForDocumentHolder(BusinessCore core, string name): base(core, name) { }

        public DocumentCollectionForDocumentHolder(BusinessCore inpBusinessCore, string inpName, DocumentHolder owner): base(inpBusinessCore, inpName, owner) { }

        /// <summary>Creates a linked collection based on an existing collection</summary>
        public DocumentCollectionForDocumentHolder(BasicCollection inParentCollection): base(inParentCollection) { }

    }

    /// <summary>
		/// Class implementing the Document object
		/// </summary>
	public class Document: BaseBusinessObject, ISaveAsyncBusinessObject
    {
        #region Members Variables

        /// <summary>The object's attributes</summary>
        private DocumentAttributes _Attributes = new DocumentAttributes();
        /// <summary>
        /// Cached holder object, filled from IDDocumentHolder by the DocumentHolder getter.
        /// </summary>
        private DocumentHolder _DocumentHolder;
        /// <summary>
        /// The blob held in memory; it stays null until it is loaded or assigned.
        /// </summary>
        private System.Data.Linq.Binary _blobData;

        #endregion //Members Variables

        #region Attributes

        /// <summary>IDDocument attribute</summary>
        public int IDDocument
        {
            get { return _Attributes.IDDocument; }
        }
        /// <summary>IDDocumentHolder attribute</summary>
        public int IDDocumentHolder
        {
            get { return _Attributes.IDDocumentHolder; }
            set { _Attributes.IDDocumentHolder = SetAttrribute(ref _Attributes.IDDocumentHolder, value, "IDDocumentHolder"); }
        }

        /// <summary>Code attribute</summary>
        public string Code
        {
            get { return _Attributes.Code; }
            set { _Attributes.Code = SetAttrribute(ref _Attributes.Code, value, "Code"); }
        }
        /// <summary>Guid attribute</summary>
        public Guid Guid
        {
            get { return _Attributes.Guid; }
            set { _Attributes.Guid = SetAttrribute(ref _Attributes.Guid, value, "Guid"); }
        }
        /// <summary>Name attribute</summary>
        public string Name
        {
            get { return _Attributes.Name; }
            set { _Attributes.Name = SetAttrribute(ref _Attributes.Name, value, "Name"); }
        }
        /// <summary>Mimetype attribute</summary>
        public string Mimetype
        {
            get { return _Attributes.Mimetype; }
            set { _Attributes.Mimetype = SetAttrribute(ref _Attributes.Mimetype, value, "Mimetype"); }
        }
		/// <summary>LangCode attribute</summary>
		public string LangCode
		{
			get { return _Attributes.LangCode; }
			set { _Attributes.LangCode = SetAttrribute(ref _Attributes.LangCode, value, "LangCode"); }
		}
        /// <summary>Usage attribute</summary>
        public short Usage
        {
            get { return _Attributes.Usage; }
            set { _Attributes.Usage = SetAttrribute(ref _Attributes.Usage, value, "Usage"); }
        }
        /// <summary>Length of data</summary>
        public long DataLength
        {
            get { return _Attributes.DataLength; }
            // DataLength and DataHash have private setters, and only the Data setter changes them,
            // which keeps them matched to the blob.
            private set { _Attributes.DataLength = SetAttrribute(ref _Attributes.DataLength, value, "DataLength"); }
        }
        /// <summary>Hash code of data</summary>
        public long DataHash
        {
            get { return _Attributes.DataHash; }
            private set { _Attributes.DataHash = SetAttrribute(ref _Attributes.DataHash, value, "DataHash"); }
        }
        /// <summary>Image width</summary>
        public int ImgWidth
        {
            get { return _Attributes.ImgWidth; }
            set { _Attributes.ImgWidth = SetAttrribute(ref _Attributes.ImgWidth, value, "ImgWidth"); }
        }
        /// <summary>ImgHeight attribute</summary>
        public int ImgHeight
        {
            get { return _Attributes.ImgHeight; }
            set { _Attributes.ImgHeight = SetAttrribute(ref _Attributes.ImgHeight, value, "ImgHeight"); }
        }
        /// <summary>VideoLen attribute</summary>
        public DateTime VideoLen
        {
            get { return _Attributes.VideoLen; }
            set { _Attributes.VideoLen = SetAttrribute(ref _Attributes.VideoLen, value, "VideoLen"); }
        }
        /// <summary>InsertedOn attribute</summary>
        public DateTime InsertedOn
        {
            get { return _Attributes.InsertedOn; }
            set { _Attributes.InsertedOn = SetAttrribute(ref _Attributes.InsertedOn, value, "InsertedOn"); }
        }
        /// <summary>ChangedOn attribute</summary>
        public DateTime ChangedOn
        {
            get { return _Attributes.ChangedOn; }
            set { _Attributes.ChangedOn = SetAttrribute(ref _Attributes.ChangedOn, value, "ChangedOn"); }
        }
        /// <summary>ExchangeEnabled attribute</summary>
        public Boolean ExchangeEnabled
        {
            get { return _Attributes.ExchangeEnabled; }
            set { _Attributes.ExchangeEnabled = SetAttrribute(ref _Attributes.ExchangeEnabled, value, "ExchangeEnabled"); }
        }
        /// <summary>Binary data of a document</summary>
        public System.Data.Linq.Binary Data
        {
            get
            {
                // Loads the stored blob unless data was assigned through the setter, or unless the
                // document is new and has nothing stored yet.
                if (_dataLoaded == false && _SaveState != EnumSaveState.INSERTED)
                    LoadBlobData();

                return _blobData;
            }
            set
            {
                // Runs when no blob is held yet or the new value differs, so assigning an equal
                // blob changes nothing. Assigning null when none is held still runs and records
                // length 0 and hash long.MinValue.
                if (  _blobData == null || !_blobData.Equals(value) )
                {
                    _dataLoaded = true;             // hack, protože už budu měnit vlastnost DataHash a chci se vyhnout dvojímu volání LoadBlobData
                    _blobData = value;
                    // Stays true until SaveBlobData writes the blob, and is the value
                    // IsDataChanged reports.
                    _blobDataChanged = true;

                    // načteme pole bytes z datového blobu
                    byte[] arBytes = _blobData == null ? new byte[0] : _blobData.ToArray();

                    // Example: a 3-byte blob gets DataLength 3 and the folded MD5 of those bytes
                    // as DataHash, while an empty or null blob gets DataLength 0 and DataHash
                    // long.MinValue.
                    DataHash = evalHashCode(arBytes);
                    DataLength = arBytes.Length;
                    if (_SaveState != EnumSaveState.INSERTED)
                        ChangedOn = DateTime.Now;
                    else
                        InsertedOn = DateTime.Now;      // pokud se data vkládají poprvé, je InsertedOn "novější" než ChangedOn

                }
            }
        }

        /// <summary>
        /// Vrací informaci o tom, že blob data dokumentu mají změněnou hodnotu. 
        /// Používá se zejména pokud potřebujeme informaci o tom, jestli při daném uložení dokumentů byla aktualizována i
        /// datová část dokumentu, resp. jedinou možností, jak tuto informaci zjistit.
        /// </summary>
        public Boolean IsDataChanged
        {
            get { return _blobDataChanged; }
        }


        #endregion //Attributes

        #region Static helpers
        /// <summary>
        /// Vypočítá HashCode pro pole bytů
        /// </summary>
        public static long evalHashCode(Byte[] aData)
        {
            // Null and empty input share the marker long.MinValue instead of a hash.
            if (aData == null || aData.Length == 0)
                return long.MinValue;

            return getMD5Hash(aData);
        }

        /// <summary>
        /// Vypočítá MD5 hash z pole bytes
        /// </summary>
        static long getMD5Hash(byte[] arr)
        {
			// MD5 yields a 16-byte digest, so the middle branch runs. The two 8-byte halves are
			// read as longs with BitConverter, in the machine's byte order, and XORed into one
			// 64-bit value.
			using (var md5 = System.Security.Cryptography.MD5.Create())
			{
                byte[] bytesHash = md5.ComputeHash(arr);
                if (bytesHash.Length >= 4 && bytesHash.Length < 8)
                {
                    return BitConverter.ToInt32(bytesHash, 0);
                }
                else
                {
                    long lhash1 = BitConverter.ToInt64(bytesHash, 0);
                    if (bytesHash.Length >= 16)
                    {
                        long lhash2 = BitConverter.ToInt64(bytesHash, 8);
                        long lretVal = lhash1 ^ lhash2;

                        if (bytesHash.Length >= 24)
                        {
                            long lhash3 = BitConverter.ToInt64(bytesHash, 16);
                            lretVal ^= lhash3;
                        }
                        return lretVal;
                    }
                    return lhash1;
                }
            }
        }


        /// <summary>
        /// Vypočítá MD5 hash z pole bytes
        /// </summary>
        static long getMD5Hash(byte[] arr, int startIndex, int count)
        {
			// Same folding as the other overload, applied to count bytes of arr starting at
			// startIndex.
			using (var md5 = System.Security.Cryptography.MD5.Create())
			{
                byte[] bytesHash = md5.ComputeHash(arr, startIndex, count);
                if (bytesHash.Length >= 4 && bytesHash.Length < 8)
                {
                    return BitConverter.ToInt32(bytesHash, 0);
                }
                else
                {
                    long lhash1 = BitConverter.ToInt64(bytesHash, 0);
                    if (bytesHash.Length >= 16)
                    {
                        long lhash2 = BitConverter.ToInt64(bytesHash, 8);
                        long lretVal = lhash1 ^ lhash2;

                        if (bytesHash.Length >= 24)
                        {
                            long lhash3 = BitConverter.ToInt64(bytesHash, 16);
                            lretVal ^= lhash3;
                        }
                        return lretVal;
                    }
                    return lhash1;
                }
            }
        }
        #endregion

        #region Data handling

        /// <summary>
        /// Reads the column named blobData through the base class into _blobData.
        /// </summary>
        private void LoadBlobData()
        {
            _blobData = LoadBlobData("blobData");
        }

        /// <summary>
        /// Writes the blob together with its hash and length columns, then clears the change flag.
        /// </summary>
        private void SaveBlobData()
        {
            WriteBlobData("blobData", "intDataHash", "intDataLength", _blobData.ToArray(), DataHash);
            _blobDataChanged = false;
        }

        #endregion
        
        private Boolean _dataLoaded = false;
        private Boolean _blobDataChanged = false;

        /// <summary>
        /// A new document gets a fresh Guid and INSERTED state, so reading Data does not try to
        /// load anything and the first data assignment sets InsertedOn.
        /// </summary>
        public Document(BusinessCore inBusinessCore) 
        {
            _BusinessCore = inBusinessCore;
            _Attributes = new Document.DocumentAttributes();
            _Attributes.Guid = Guid.NewGuid();
            _SaveState = EnumSaveState.INSERTED;
        }

        protected override BaseAttributes Attributes
        {
            get { return this._Attributes; }
        }

        public Document(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }
        public Document(BusinessCore inBusinessCore, int inIDDocument) : base(inBusinessCore, inIDDocument) { }

        /// <summary>
        /// Loads an existing document by its Guid through LoadByGuid.
        /// </summary>
        public Document(BusinessCore inBusinessCore, Guid guid)
        {
            _BusinessCore = inBusinessCore;
            _Attributes = new Document.DocumentAttributes();
            LoadByGuid(guid);
        }

        public DocumentHolder DocumentHolder
        {
            get { return _DocumentHolder = (DocumentHolder)GetPropertyValue("DocumentHolder", _DocumentHolder, IDDocumentHolder); }
            // Assigning a holder writes its ID into IDDocumentHolder through SetProperty;
            // assigning null stores int.MinValue.
            set { _DocumentHolder = (DocumentHolder)SetProperty(_DocumentHolder, value, ref _Attributes.IDDocumentHolder, value != null ? value.IDDocumentHolder : int.MinValue, "DocumentHolder"); }
        }

        private class DocumentAttributes : BaseAttributes
        {
            public override int GetPrimaryKey()
            {
                return this.IDDocument;
            }

            public override void SetPrimaryKey(int Value)
            {
                this.IDDocument = Value;
            }

            /// <summary>
            /// int.MinValue is the default for IDs and image sizes, and
            /// DBEngine.DATETIME_NULL_VALUE for the three dates. DataHash starts at 0, not the
            /// long.MinValue that evalHashCode gives for empty data.
            /// </summary>
            public int IDDocument = int.MinValue;
            public int IDDocumentHolder = int.MinValue;
            public Guid Guid = Guid.Empty;
            public short Usage = 0;
            public string Code = string.Empty;
            public string Name = string.Empty;
            public string Mimetype = string.Empty;
            public long DataLength = 0L;
            public long DataHash = 0L;
            public int ImgWidth = int.MinValue;
            public int ImgHeight = int.MinValue;
            public DateTime VideoLen = DBEngine.DATETIME_NULL_VALUE;
            public DateTime InsertedOn = DBEngine.DATETIME_NULL_VALUE;
            public DateTime ChangedOn = DBEngine.DATETIME_NULL_VALUE;
            public bool ExchangeEnabled = false;
            public string LangCode = string.Empty;
        }
    }

    /// <summary>
    /// Groups documents under one ID; the documents are reached through the lazily created
    /// Documents collection and are saved after the holder.
    /// </summary>
    public class DocumentHolder : BaseBusinessObject, ISaveAsyncBusinessObject
    {
        #region Members Variables

        #region Attributes

        /// <summary>IDDocumentHolder attribute</summary>
        public int IDDocumentHolder
        {
            get { return _Attributes.IDDocumentHolder; }
        }
        #endregion		// Attributes

        private DocumentHolderAttributes _Attributes = new DocumentHolderAttributes();

        private DocumentCollection _Documents;
        
        public DocumentCollection Documents
        {
            get
            {
                // Created on first access; until then SaveAttrs skips it and GetPropertiesState
                // passes it on as null.
                if (_Documents == null)
                {
                    _Documents = new DocumentCollectionForDocumentHolder(_BusinessCore, "DocumentsForDocumentHolder", this);
                }
                return _Documents;
            }
        }

        #endregion // Members Variables

        /// <summary>
        /// A new holder in INSERTED state, whose ID stays int.MinValue until it is assigned.
        /// </summary>
        public DocumentHolder(BusinessCore inBusinessCore) 
        {
            _BusinessCore = inBusinessCore;
            _Attributes = new DocumentHolder.DocumentHolderAttributes();
            _SaveState = EnumSaveState.INSERTED;
        }

        protected override BaseAttributes Attributes
        {
            get { return this._Attributes; }
        }

        public DocumentHolder(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

        /// <summary>
        /// Only the ID is set and the state is UNREAD; no other data is read here.
        /// </summary>
        public DocumentHolder(BusinessCore inBusinessCore, int inIDDocumentHolder)
        {
            _BusinessCore = inBusinessCore;
            _Attributes = new DocumentHolder.DocumentHolderAttributes();
            _Attributes.IDDocumentHolder = inIDDocumentHolder;
            _SaveState = EnumSaveState.UNREAD;
        }

        /// <summary>
        /// Builds a new document for this holder, setting the holder link first. Because the
        /// document is still INSERTED, assigning data sets InsertedOn along with the hash and
        /// length. The document is then added to Documents, which creates that collection if
        /// needed.
        /// </summary>
        public Document AddDocument(string code, string name, short usage, string mimetype, bool exchangeEnabled, System.Data.Linq.Binary data)
        {
            Document doc = new Document(_BusinessCore);
            doc.DocumentHolder = this;
            doc.Code = code;
            doc.Name = name;
            doc.Data = data;
            doc.Usage = usage;
            doc.Mimetype = mimetype;
            doc.ExchangeEnabled = exchangeEnabled;
            Documents.Add(doc);
            return doc;
        }

        #region Overrides
        protected override void SaveAttrs(bool CheckVersion)
        {
            // Holder attributes are saved first, then the documents collection if it was ever
            // created.
            base.SaveAttrs(CheckVersion);

            if (_Documents != null)
            {
                _Documents.SaveCollection(CheckVersion);
            }
        }

        protected override async Task SaveAttrsAsync(bool CheckVersion)
        {
            // Async counterpart: the base save is awaited before the documents are saved, which
            // keeps the same order.
            await base.SaveAttrsAsync(CheckVersion);

            if (_Documents != null)
            {
                await _Documents.SaveCollectionAsync(CheckVersion);
            }
        }
        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState result = base.GetPropertiesState();
            // A documents collection in any state other than UNCHANGED marks the holder CHANGED.
            result = this.WriteCollectionToSaveInfos(_Documents, "Documents") == EnumSaveState.UNCHANGED ? result : EnumSaveState.CHANGED;
            return result;
        }

        #endregion

        /// <summary>
        /// Holds only the holder ID.
        /// </summary>
        private class DocumentHolderAttributes : BaseAttributes
        {
            public int IDDocumentHolder = int.MinValue;
        }
    }
}
