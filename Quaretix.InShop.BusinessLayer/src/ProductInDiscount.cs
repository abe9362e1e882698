/*
 * Links one product to one discount as a stored row that holds its own key and both foreign keys,
 * resolving the related objects lazily from those keys. The pairing constructor either loads an
 * existing link by the foreign keys or, when allowed, builds a new one marked INSERTED. Saving
 * writes a pending discount first, and deleting can also delete the discount.
 */
using System;
using System.Reflection;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;



namespace Quaretix.InShop.BusinessLayer
{
    [Serializable]
    public class ProductInDiscountAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDRow;
        }

        public override void SetPrimaryKey(int Value)
        {
            IDRow = Value;
        }


        /// <summary>
        /// int.MinValue means unset; the pairing constructor treats a primary key equal to it as an
        /// object that is not yet stored.
        /// </summary>
        public int IDRow = int.MinValue;
        public int IDDiscount = int.MinValue;
        public int IDProduct = int.MinValue;
    }


    public class ProductInDiscount : BaseBusinessObject
    {
        #region atributy
        private ProductInDiscountAttributes _Attributes = new ProductInDiscountAttributes();
        private Product _Product = null;
        private Discount _Discount = null;
        #endregion

        #region public properties
        public int IDDiscount
        {
            get
            {
                CheckAttributes("IDDiscount");
                return _Attributes.IDDiscount;
            }
        }

        public int IDProduct
        {
            get
            {
                CheckAttributes("IDProduct");
                return _Attributes.IDProduct;
            }
        }

        /// <summary>
        /// The getter resolves the Product from IDProduct and caches it in _Product. The internal
        /// setter changes the object and IDProduct together and stores int.MinValue when given
        /// null.
        /// </summary>
        public Product Product
        {
            get { return _Product = (Product)GetPropertyValue("Product", _Product, IDProduct); }
            internal set { _Product = (Product)SetProperty(_Product, value, ref _Attributes.IDProduct, value != null ? value.IDProduct : int.MinValue); }
        }

        public Discount Discount
        {
            get { return _Discount = (Discount)GetPropertyValue("Discount", _Discount, IDDiscount); }
            internal set { _Discount = (Discount)SetProperty(_Discount, value, ref _Attributes.IDDiscount, value != null ? value.IDDiscount : int.MinValue); }
        }
        #endregion

        #region konstruktory a inicializátory
        public ProductInDiscount(BusinessCore inBusinessCore, Int32 PrimaryKey)
            : base(inBusinessCore, PrimaryKey) { }

        public ProductInDiscount(BusinessCore inBusinessCore, ObjectData Data, String Property)
            : base(inBusinessCore, Data, Property) { }

        public ProductInDiscount(BusinessCore inBusinessCore, ObjectAttributes objAttrs)
            : base(inBusinessCore, objAttrs) { }

        public ProductInDiscount(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects) { }

        public ProductInDiscount(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects) { }

        public ProductInDiscount(BusinessCore inBusinessCore, Product inProduct, Discount inDiscount, Boolean CreateNewIfNotExists)
            : base(inBusinessCore)
        {
            if (inProduct == null || inDiscount == null) throw new ENullObject();

            // Only when both objects are stored can a link be looked up, by intIDDiscount and
            // intIDProduct matched pairwise with Values. Otherwise the link is created, or
            // EObjectNotInserted is thrown.
            if (inProduct.PrimaryKey != Int32.MinValue && inDiscount.PrimaryKey != Int32.MinValue)
            {
                String[] Cols = { "intIDDiscount", "intIDProduct" };
                Object[] Values = { inDiscount.PrimaryKey, inProduct.PrimaryKey };
                try
                {
                    LoadByForeignKeys(Cols, Values);
                }
                catch (EdbItmNotExists)
                {
                    // With no matching row and CreateNewIfNotExists false, the exception is caught
                    // and the constructor returns with no link loaded or created.
                    if (CreateNewIfNotExists) CreateNew(inProduct, inDiscount);
                }
            }
            else if (CreateNewIfNotExists) CreateNew(inProduct, inDiscount);
            else throw new EObjectNotInserted();
        }

        /// <summary>
        /// Keeps the given objects, copies their primary keys into the foreign key fields, then
        /// flags the link as new.
        /// </summary>
        private void CreateNew(Product inProduct, Discount inDiscount)
        {
            _Discount = inDiscount;
            _Product = inProduct;
            _Attributes.IDDiscount = inDiscount.PrimaryKey;
            _Attributes.IDProduct = inProduct.PrimaryKey;
            this._SaveState = EnumSaveState.INSERTED;
        }
        #endregion

        #region reception
        protected override BaseAttributes Attributes { get { return _Attributes; } }

        protected override void SaveAttrs(bool CheckVersion)
        {
            // A new or changed discount is saved before the link's own attributes, so it is
            // written ahead of the row that refers to it.
            if ((_Discount != null) && (_Discount.SaveState == EnumSaveState.INSERTED || _Discount.SaveState == EnumSaveState.UPDATED)) _Discount.Save();
            base.SaveAttrs(CheckVersion);
        }

        /// <summary>
        /// The discount is marked deleted with the same force flag and saved only for ACTION,
        /// ORDERCOUPON and EXCHANGERATE discounts, and only when this link is already marked
        /// DELETED or FORCEDELETED. Discounts of other types outlive the link.
        /// </summary>
        protected override void Delete(bool ForceDelete)
        {
            //vymazat i vazbu na promennou za urcitych podminek
            if (this.Discount != null && (this.Discount.DiscountType == (Int16)EnumDiscountType.ACTION || this.Discount.DiscountType == (Int16)EnumDiscountType.ORDERCOUPON || this.Discount.DiscountType == (Int16)EnumDiscountType.EXCHANGERATE) && (SaveState == EnumSaveState.DELETED || SaveState == EnumSaveState.FORCEDELETED))
            {
                this.Discount.SignedAsDeleted(ForceDelete);
                this.Discount.Save();
            }
            base.Delete(ForceDelete);
        }
        #endregion
    }
}
