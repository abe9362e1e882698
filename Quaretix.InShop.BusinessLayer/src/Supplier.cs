using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class Supplier : ISObjectBase
    {
        #region "Attributes that must be saved (temporary variables)"
        /// <summary>
        /// The persisted values behind the properties; the base class reads and writes them through
        /// Attributes.
        /// </summary>
        SupplierAttributes _Attributes = new SupplierAttributes();
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }
        #endregion
        #region "Value objects"
        PriceListCollection _PriceLists = null;
        #endregion
        /// <summary>
        /// gets record primary key
        /// </summary>
        public int IDSupplier
        {
            get { return _Attributes.IDSupplier; }
        }
        /// <summary>
        /// The supplier
        /// </summary>
        [ExchangeAttrs(true)]
        public string Name
        {
            get
            {
                CheckAttributes("Name");
                return _Attributes.Name;
            }
            set
            {
                // The third argument passed for Name is "Supplier", not "Name".
                _Attributes.Name = SetAttrribute(ref _Attributes.Name, value, "Supplier");
            }
        }

        /// <summary>
        /// Nothing in this class assigns this field, so related_Products stays null unless it is
        /// set elsewhere.
        /// </summary>
        ProductCollection _Products = null;

        /// <summary>
        /// List of all related products
        /// </summary>
        public ProductCollection related_Products
        {
            get { return _Products; }
        }

        /// <summary>
        /// gets the price lists
        /// </summary>
        public PriceListCollection PriceLists
        {
            get
            {
                // Built on first access, tied to this supplier, using the "SupplierPriceLists"
                // config.
                if (_PriceLists == null)
                    _PriceLists = new PriceListForSupplierCollection(_BusinessCore, "SupplierPriceLists", this);
                return _PriceLists;
            }
        }
        #region "constructors"
        /// <summary>
        /// to init supplier by PrimaryKey
        /// </summary>
        /// <param name="inBusinessCore"></param>
        /// <param name="PrimaryKey">primary key</param>
        public Supplier(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {	
		}
        /// <summary>
        /// to init supplier by External key (ID)
        /// </summary>
        /// <param name="inBusinessCore"></param>
        /// <param name="inExternalID">external key</param>
        /// <param name="NestID">owner ID</param>
        /// <param name="InvokeErrorOnMissing">true Err:(ID not exists), false if not exists is created new (not saved yet, just new record).</param>
        public Supplier(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base ((int)ISObjectTypeEnum.SUPPLIER, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
        }

        /// <summary>
        /// to init attributes by ObjectData
        /// </summary>
        /// <param name="Data">Data to load</param>
        /// <param name="Property">property name</param>
		public Supplier(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {	
		}
        /// <summary>
        /// to init empty object
        /// </summary>
        public Supplier(BusinessCore inBusinessCore)
            : base((int)ISObjectTypeEnum.SUPPLIER, inBusinessCore)
        {
        }
        #endregion
    }
}
