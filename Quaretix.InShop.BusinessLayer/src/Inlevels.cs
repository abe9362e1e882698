/*
 * Stores the link between a product and a catalogue level, with flags for inherited, hidden,
 * forbidden for sale and main. InLevelsAttributes holds the row's fields, with int.MinValue
 * marking an unset ID. Inlevels reads those fields through CheckAttributes and writes them through
 * SetAttrribute. Setting IsMain from false to true asks the owning InlevelsCollection to clear the
 * other main flags. CreateInheritedInLevels links the product to each parent level up the chain;
 * each link is held in _InheritedInLevel and saved right after its own row.
 */
using System.Data.SqlClient;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using System.Xml;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using InShopMisc = Quaretix.InShop.Misc;

namespace Quaretix.InShop.BusinessLayer
{
    #region InLevelsAttributes
	/// <summary>
	/// The fields are public fields, not properties, so Inlevels can pass them by ref to
	/// SetAttrribute.
	/// </summary>
	[System.Serializable]
	public class InLevelsAttributes : MicroCore.BaseAttributes
	{
        /// <summary>
        /// int.MinValue means "not set" for every ID in this row.
        /// </summary>
        public int IDRow=int.MinValue;
        public int IDLevel = int.MinValue;
        public int IDProduct = int.MinValue;
        public bool Inherited = false;
        public bool Hidden = false;
        public bool SaleForbidden = false;
        public bool IsMain = false;

        /// <summary>
        /// IDRow serves as the primary key; the base reads and writes it only through these two
        /// overrides.
        /// </summary>
        public override void SetPrimaryKey(int Value)
        {
            IDRow = Value;
        }

        public override int GetPrimaryKey()
        {
            return IDRow;
        }	 
    }
    #endregion 

    /// <summary>
    /// Link between a product and a catalogue level, with flags for inherited, hidden, forbidden
    /// for sale and main.
    /// </summary>
    public class Inlevels : BaseBusinessObject, ISaveAsyncBusinessObject
	{
		private InLevelsAttributes _Attributes = new InLevelsAttributes() ;
		private Level _Level;
        private Product _Product;
        /// <summary>
        /// The link to the parent level, set only by CreateInheritedInLevels and saved after this
        /// row in SaveAttrs and SaveAttrsAsync.
        /// </summary>
        private Inlevels _InheritedInLevel = null;
        /// <summary>
        /// True only when the latest IsMain write changed the flag from false to true; any other
        /// write sets it back to false.
        /// </summary>
        private bool _IsSetAsMain = false;

		/// <summary>
		/// This getter reads the key straight from the attributes, without the CheckAttributes call
		/// that the other getters make.
		/// </summary>
		public int IDRow
		{
			get
			{
				return _Attributes.IDRow;
			}
		}
		public int IDLevel
		{
			get
			{
				CheckAttributes("IDLevel");
				return _Attributes.IDLevel;
			}
		}
		public int IDProduct
		{
			get
			{
				CheckAttributes("IDProduct");
				return _Attributes.IDProduct;
			}
            internal set
            {
                _Attributes.IDProduct = SetAttrribute(ref _Attributes.IDProduct, value, "IDProduct");
            }
		}
		public bool Inherited
		{
			get
			{
				CheckAttributes("Inherited");
				return _Attributes.Inherited;
			}
			set
			{
				_Attributes.Inherited = SetAttrribute(ref _Attributes.Inherited, value, "Inherited");
			}
		}
		public bool SaleForbidden
		{
			get
			{
				CheckAttributes("SaleForbidden");
				return _Attributes.SaleForbidden;
			}
			set
			{
				_Attributes.SaleForbidden = SetAttrribute(ref _Attributes.SaleForbidden, value, "SaleForbidden");
			}
		}
		public bool Hidden
		{
			get
			{
				CheckAttributes("Hidden");
				return _Attributes.Hidden;
			}
			set
			{
				_Attributes.Hidden = SetAttrribute(ref _Attributes.Hidden, value, "Hidden");
			}
		}
        public bool IsMain
        {
            get
            {
                CheckAttributes("IsMain");
                return _Attributes.IsMain;
            }
            set
            {
                CheckAttributes("IsMain");
                // OldVal is read before the write so that the change can be detected. For example,
                // false then true sets _IsSetAsMain and can reset the other links. True then true
                // leaves them alone and clears _IsSetAsMain.
                bool OldVal = _Attributes.IsMain;
                _Attributes.IsMain = SetAttrribute(ref _Attributes.IsMain, value, "IsMain");
                // Only a false-to-true change clears the main flag on the product's other levels;
                // ResetIsMain skips this item, so it keeps its flag. Exchange runs skip that
                // clearing.
                if (!OldVal && _Attributes.IsMain)
                {
                    _IsSetAsMain = true;
                    // An item that is not in an InlevelsCollection, or that has no parent
                    // collection, only gets its own flag set.
                    if (!_BusinessCore.ForExchange && ParentCollection != null && ParentCollection is InlevelsCollection)
                    {
                        InlevelsCollection col = ParentCollection as InlevelsCollection;
                        col.ResetIsMain(this);
                    }
                }
                else
                    _IsSetAsMain = false;
            }
        }

        public bool IsSetAsMain
        {
            get
            {
                return _IsSetAsMain;
            }
        }

		public Level Level
		{
			get
			{
                if (_Level != null)
                    return _Level;
                // In server mode outside plain exchange the level comes from the core; the block
                // below always runs too and the loaded value passes to it.
                if (_BusinessCore.ServerMode && (!_BusinessCore.ForExchange || _BusinessCore.XmlFeedMode))
                {  
                    _Level = _BusinessCore.GetLevel(IDLevel, true);
                }
                {  
                    return _Level = (Level)GetPropertyValue("Level", _Level, IDLevel);
                }
			}
			internal set
			{
                // Keeps IDLevel in step with the assigned object; assigning null sets the ID back
                // to int.MinValue.
                _Level = (Level)SetProperty(_Level, value, ref _Attributes.IDLevel, value != null ? value.IDLevel : int.MinValue, "Level");
			}
		}

		public Product Product
		{
			get
			{
                return _Product = (Product)GetPropertyValue("Product", _Product, IDProduct);
			}
            set
            {
                // The product can be assigned only while no product ID is set; later assignments
                // are ignored.
                if(_Attributes.IDProduct == int.MinValue)
                    _Product = (Product)SetProperty(_Product,value,ref _Attributes.IDProduct, value!=null?value.IDProduct:int.MinValue, "Product");
            }
        }

		#region Constructors
		/// <summary>
		/// These constructors only forward to BaseBusinessObject; the product-and-level constructor
		/// further down is the only one with logic of its own.
		/// </summary>
		public Inlevels(BusinessCore inBusinessCore, int PrimaryKey):base(inBusinessCore, PrimaryKey)
		{
		}

        public Inlevels(BusinessCore inBusinessCore) : base(inBusinessCore)
		{
		}

        public Inlevels(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        public Inlevels(BusinessCore inBusinessCore, MicroCore.ObjectData Data, string Property) :base(inBusinessCore, Data, Property)
		{
		}

        public Inlevels(BusinessCore inBusinessCore, MicroCore.ObjectAttributes objAttrs)
            : base(inBusinessCore, objAttrs)
		{
		}

        public Inlevels(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
            
        }

        /// <summary>
        /// Loads the row for this product and level; when it is missing, or either object has no ID
        /// yet, creates a new one if asked, otherwise throws. Null arguments throw ENullObject.
        /// </summary>
        internal Inlevels(BusinessCore inBusinessCore, Product inProduct, Level inLevel, bool CreateNewIfNotExists) 
            : base(inBusinessCore)
		{
            if (inProduct == null || inLevel == null)
                throw new InShopMisc.Exceptions.ENullObject();
                
            // A product or level that has not been saved still has int.MinValue as its ID. In that
            // case the lookup is skipped, and the row can only be created new.
            if (inProduct.IDProduct != int.MinValue && inLevel.IDLevel != int.MinValue)
            {
                // Column names and values match by position: intIDLevel pairs with the level's ID
                // and intIDProduct with the product's ID.
                string[] keyArr = new string[]{"intIDLevel", "intIDProduct"};
                object[] valueArr = new object[]{inLevel.IDLevel, inProduct.IDProduct};

                try
                {
                    LoadByForeignKeys(keyArr, valueArr);
                }
                catch(InShopMisc.Exceptions.EdbItmNotExists)
                {
                    // The bare throw rethrows the original EdbItmNotExists and keeps its stack
                    // trace.
                    if(CreateNewIfNotExists)
                        CreateNew(inProduct, inLevel);
                    else
                        throw;
                }
            }
            else if (CreateNewIfNotExists)
                CreateNew(inProduct, inLevel);
            else
                throw new InShopMisc.Exceptions.EObjectNotInserted();
        }

        /// <summary>
        /// Keeps both objects and copies their IDs, which may still be int.MinValue when either
        /// object is new. The row is marked INSERTED, so it is written only when saved.
        /// </summary>
        private void CreateNew(Product inProduct, Level inLevel)
        {
            _Level = inLevel;
            _Product = inProduct;
            _Attributes.IDLevel = inLevel.IDLevel;
            _Attributes.IDProduct = _Product.IDProduct;
            _SaveState = EnumSaveState.INSERTED;
        }

		#endregion

        protected override MicroCore.BaseAttributes Attributes
        {
            get
            {
                return _Attributes;
            }
        }

		/// <summary>
		/// Set only inside the assembly; CanBeDeleted reads it during an import.
		/// </summary>
		public bool IsImportedNow { get; internal set; }

		internal override bool CanBeDeleted(bool import)
		{
			// During import a row imported in this run is never deleted.
			if(import && this.IsImportedNow)
				return false;
			else
				return base.CanBeDeleted(import);
		}

        /// <summary>
        /// Walks up the parent levels and links the product to each one; only newly created links
        /// are flagged as inherited, existing ones keep their flag.
        /// </summary>
        internal void CreateInheritedInLevels()
        {
            // The recursion stops at a level with no parent. For example, with level A under B
            // under C, starting at A creates or loads links for B and then C, and each link holds
            // the next in _InheritedInLevel.
            if (Level.ParentLevel != null)
            {
                // CreateNewIfNotExists is true, so a missing parent link is created rather than
                // thrown.
                _InheritedInLevel = new Inlevels(_BusinessCore, Product, Level.ParentLevel, true);
                if (_InheritedInLevel.SaveState == EnumSaveState.INSERTED)
                    _InheritedInLevel.Inherited = true;
                _InheritedInLevel.CreateInheritedInLevels();
            }
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            // The own row is saved before the inherited parent link, which then saves its own
            // parent chain.
            base.SaveAttrs(CheckVersion);
            if (_InheritedInLevel != null)
            {
                _InheritedInLevel.Save(CheckVersion);
            }
        }

        /// <summary>
        /// Same order as SaveAttrs: the parent link is awaited only after this row's save has
        /// completed.
        /// </summary>
        protected override async System.Threading.Tasks.Task SaveAttrsAsync(bool CheckVersion)
        {
            await base.SaveAttrsAsync(CheckVersion);
            if (_InheritedInLevel != null)
            {
                await _InheritedInLevel.SaveAsync(CheckVersion);
            }
        }

        /// <summary>
        /// A static table, so every Inlevels instance shares one; ConcurrentDictionary lets several
        /// threads use it at once.
        /// </summary>
        private static System.Collections.Concurrent.ConcurrentDictionary<string, bool> _canWriteInPropertyTable = new System.Collections.Concurrent.ConcurrentDictionary<string, bool>();
        protected override System.Collections.Concurrent.ConcurrentDictionary<string, bool> getWriteInPropertyTable()
        {
            return _canWriteInPropertyTable;
        }

        private static string _primaryKeyLabelLower;
        /// <summary>
        /// The base computes the label on the first call and the result is reused after that; an
        /// empty result is not kept, so the base is asked again on the next call.
        /// </summary>
        protected override string GetPrimaryKeyLabelLower()
        {
            if (!string.IsNullOrEmpty(_primaryKeyLabelLower))
                return _primaryKeyLabelLower;
            else
            {
                _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
                return _primaryKeyLabelLower;
            }
        }

        /// <summary>
        /// Adds nothing of its own; both XML load methods forward to the base unchanged.
        /// </summary>
        public override void LoadFromXml(XmlElement element, bool IsBind, ExchConfigItem exchConfigItem)
        {
            base.LoadFromXml(element, IsBind, exchConfigItem);
        }

        public override System.Threading.Tasks.Task LoadFromXmlAsync(XmlElement element, bool IsBind, ExchConfigItem exchConfigItem)
        {
            return base.LoadFromXmlAsync(element, IsBind, exchConfigItem);
        }
    }
}
