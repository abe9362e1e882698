/*
 * Represents a directed coupling from a product to a second product, with a significance code that
 * tells what kind of coupling it is: banded, recommended, alternative, grouped and so on.
 * Subclasses differ only in which significance their constructors set. The internal pair
 * constructor looks up an existing row by both product IDs, the significance and the Autocreated
 * flag. When no row exists it falls back to CreateNew, which fills the attributes and marks the
 * object INSERTED. The related products are resolved lazily from the stored IDs through
 * GetPropertyValue.
 */
using System;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    //Pokud se mění typování enmCoupledSignififance, je nutné udělat totéž v Utils.StaticFunctions
    public class CoupledProduct : BaseBusinessObject
    {
        /// <summary>
        /// Values are stored as Int16 in the Significance attribute and compared against the
        /// CoupledProductSignificance constraint by the collections.
        /// </summary>
        public enum EnumCoupledSignficance
        {
            BANDED = 1,
            RECOMMENDED = 3,
            SPECIALLYRECOMMENDED = 4,
            ALTERNATIVE = 5,
            GROUPED = 6,
            AUTOGROUPED = 7,
            COMPLICATION = 2,
            /// <summary>
            /// An alias with the same value 2, so both names map to one stored code.
            /// </summary>
            ComlicationAfterSale = COMPLICATION
        }

        /// <summary>
        /// Created on first access from the BandedProduct at that moment and kept afterwards. A
        /// later change of BandedProduct does not rebuild it.
        /// </summary>
        public SelectedProduct SelectedBandedProduct
        {
            get
            {
                if (_SelectedBandedProduct == null)
                    _SelectedBandedProduct = new SelectedProduct(_BusinessCore, this.BandedProduct);
                return _SelectedBandedProduct;
            }
        }

        private SelectedProduct _SelectedBandedProduct = null;

        private Product _Product;
        private Product _CoupledProduct;

        CoupledProductAttributes _Attributes = new CoupledProductAttributes();

        public CoupledProduct(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey) { }

        public CoupledProduct(BusinessCore inBusinessCore, ObjectAttributes objAttrs) 
            : base(inBusinessCore, objAttrs) { }

        public CoupledProduct(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects) { }

        public CoupledProduct(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property) { }

        /// <summary>
        /// Writes the significance straight into the attributes after the base constructor,
        /// bypassing the tracked setter.
        /// </summary>
        public CoupledProduct(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects, EnumCoupledSignficance CoupledSignificance)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
            _Attributes.Significance = (short)CoupledSignificance;
        }

        /// <summary>
        /// Forwards with Autocreated false, so lookups through this overload match only
        /// non-autocreated rows.
        /// </summary>
        internal CoupledProduct(BusinessCore inBusinessCore, Product inProduct, Product inCoupledProduct, bool CreateNewIfNotExists, short CoupledSignificance)
            : this(inBusinessCore, inProduct, inCoupledProduct, CreateNewIfNotExists, CoupledSignificance, false)
        {
        }

        /// <summary>
        /// Throws ENullObject if either product is null. Note the order of the lookup keys: the
        /// coupled product ID comes before the owning product ID.
        /// </summary>
        internal CoupledProduct(BusinessCore inBusinessCore, Product inProduct, Product inCoupledProduct, bool CreateNewIfNotExists, short CoupledSignificance, bool Autocreated)
            : base(inBusinessCore)
        {
            if (inProduct == null || inCoupledProduct == null) throw new Quaretix.InShop.Misc.Exceptions.ENullObject();
            // int.MinValue marks a product without a stored ID, and in that case no foreign-key
            // lookup is attempted.
            if (inProduct.IDProduct != int.MinValue && inCoupledProduct.IDProduct != int.MinValue)
            {
                string[] Names = { "intIDCoupledProduct", "intIDProduct", "intSignificance", "bitAutocreated" };
                object[] Values = { inCoupledProduct.IDProduct, inProduct.IDProduct, CoupledSignificance, Autocreated };

                try
                {
                    this.LoadByForeignKeys(Names, Values);
                }
                catch (Quaretix.InShop.Misc.Exceptions.EdbItmNotExists)
                {
                    // A missing row with CreateNewIfNotExists false is swallowed, which leaves an
                    // object with no loaded data and no INSERTED state.
                    if (CreateNewIfNotExists) { CreateNew(inProduct, inCoupledProduct, CoupledSignificance, Autocreated); }
                }
            }
            else
            {
                // Without stored product IDs, the object is either created as new or the
                // constructor throws EObjectNotInserted.
                if (CreateNewIfNotExists) CreateNew(inProduct, inCoupledProduct, CoupledSignificance, Autocreated);
                else throw new Quaretix.InShop.Misc.Exceptions.EObjectNotInserted();
            }
        }

        /// <summary>
        /// Sets fields directly instead of through setters. INSERTED is what later allows
        /// ChangeBandedProduct to succeed.
        /// </summary>
        private void CreateNew(Product inProduct, Product inCoupledProduct, short CoupledSignificance, bool Autocreated)
        {
            _Attributes.Significance = CoupledSignificance;
            _Attributes.Autocreated = Autocreated;
            _CoupledProduct = inCoupledProduct;
            _Product = inProduct;
            _Attributes.IDCoupledProduct = inCoupledProduct.IDProduct;
            _Attributes.IDProduct = _Product.IDProduct;
            _SaveState = EnumSaveState.INSERTED;
        }


        /// <summary>
        /// Varuje před nepovoleným změ podřízeného produktu
        /// </summary>
        /// <param name="value"></param>
        /// <returns>Vrací true, pokud je možná modifikace</returns>
        public bool ChangeBandedProduct(Product value)
        {
            // Only an object still in INSERTED state may change its coupled product. Otherwise the
            // call changes nothing and returns false.
            if (SaveState == EnumSaveState.INSERTED)
            {
                this.BandedProduct = value;
                return true;
            }
            else 
                return false;       
        }

        #region properties

        public Int16 Significance
        {
            get { CheckAttributes("Significance"); return _Attributes.Significance; }
            // Unlike CountryVATRate.Rate, no property name is passed to SetAttrribute.
            set { _Attributes.Significance = SetAttrribute(ref _Attributes.Significance, value); }
        }

        public int IDProduct
        {

            get { CheckAttributes("IDProduct"); return _Attributes.IDProduct; }
            
        }

        public int IDCoupledProduct
        {
            get { CheckAttributes("IDCoupledProduct"); return _Attributes.IDCoupledProduct; }
            
        }

        public bool Autocreated
        {
            get { CheckAttributes("Autocreated"); return _Attributes.Autocreated; }
            set { _Attributes.Autocreated = SetAttrribute(ref _Attributes.Autocreated, value); }
        }

        public Int16 Ordering
        {
            get { CheckAttributes("Ordering"); return _Attributes.Ordering; }
            set { _Attributes.Ordering = SetAttrribute(ref _Attributes.Ordering, value); }
        }

        public Product Product
        {
            get
            {
                // Resolves through GetPropertyValue with IDProduct and keeps the result in
                // _Product. The setter is internal, so outside code can only read it.
                return _Product = (Product)GetPropertyValue("Product", _Product, IDProduct);
            }
            internal set
            {
                _Product = (Product)SetProperty(_Product, value, ref _Attributes.IDProduct, value != null ? value.IDProduct : int.MinValue);
            }
        }

        public Product BandedProduct
        {
            get
            {
                // The property is named BandedProduct but holds the coupled product for every
                // significance, keyed by IDCoupledProduct.
                return _CoupledProduct = (Product)GetPropertyValue("BandedProduct", _CoupledProduct, IDCoupledProduct);
            }
            internal set
            {
                // A null value stores int.MinValue into IDCoupledProduct through SetProperty.
                _CoupledProduct = (Product)SetProperty(_CoupledProduct, value, ref _Attributes.IDCoupledProduct, value != null ? value.IDProduct : int.MinValue);
            }
        }

        #endregion properties

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        #region overrides

        #region PrimaryKeyLabelLower
        private static string _primaryKeyLabelLower;

        /// <summary>
        /// Caches the label in a static field after the first non-empty base result.
        /// </summary>
        protected override string GetPrimaryKeyLabelLower()
        {
            if (!string.IsNullOrEmpty(_primaryKeyLabelLower))
                return _primaryKeyLabelLower;

            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;
        }

        #endregion


        #region Fast search in attributes
        // making a "cache" of FieldInfo which had a bolean for attribute ExchangeAttrs(true/false)
        // by using a dictionary make the checking faster - only once need to get attributes
        // than only internal check in dictionary

        static System.Collections.Concurrent.ConcurrentDictionary<string, bool> _canWriteInPropertyTable = new System.Collections.Concurrent.ConcurrentDictionary<string, bool>();

        /// <summary>
        /// Returns the static table shared by every CoupledProduct instance. The subclasses in this
        /// document do not override this method, so they use the same table.
        /// </summary>
        protected override System.Collections.Concurrent.ConcurrentDictionary<string, bool> getWriteInPropertyTable()
        {
            return _canWriteInPropertyTable;
        }
        #endregion  // Fast search in attributes


        #endregion //overrides

    } //CoupledProduct
}
