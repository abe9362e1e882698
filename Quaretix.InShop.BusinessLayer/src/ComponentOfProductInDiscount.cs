/*
 * Models the link row between a product component and a discount, along with a collection that
 * lists such rows. The attributes class holds the row key and the two foreign-key IDs, with
 * Int32.MinValue meaning unset. The business object exposes those IDs and resolves them into
 * Discount and ComponentOfProduct objects through the base class helpers. Its internal constructor
 * first tries to load an existing link by both foreign keys. When asked to, it falls back to a new
 * unsaved link marked for insertion.
 */
using System;
using System.Reflection;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
    [Serializable]
	public class ComponentOfProductInDiscountAttributes: BaseAttributes
	{
        /// <summary>
        /// Int32.MinValue marks an unassigned ID; the internal constructor below uses the same
        /// value to detect objects that have no primary key yet.
        /// </summary>
        public int IDRow = Int32.MinValue;
        public int IDDiscount = Int32.MinValue;
        public int IDComponentOfProduct = Int32.MinValue;

        /// <summary>
        /// IDRow is the primary key that the base class reads and writes.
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

	public class ComponentOfProductInDiscount: BaseBusinessObject
	{
        #region attributes
        private ComponentOfProductInDiscountAttributes _Attributes = new ComponentOfProductInDiscountAttributes();

        private Discount _Discount = null;
        private ComponentOfProduct _ComponentOfProduct = null;
        #endregion
        #region "properties"
        /// <summary>
        /// Unlike the other two IDs, reading IDRow does not go through CheckAttributes.
        /// </summary>
        public  int IDRow{
            get{
                return _Attributes.IDRow;
            }
        }
        public  int IDDiscount{
            get{
                CheckAttributes("IDDiscount");
                return _Attributes.IDDiscount;
            }
        }
        public  int IDComponentOfProduct{
            get{
                CheckAttributes("IDComponentOfProduct");
                return _Attributes.IDComponentOfProduct;
            }
        }

        /// <summary>
        /// The getter resolves the object through GetPropertyValue from the cached instance and
        /// IDDiscount, then caches the result. The setter passes the foreign key by ref to
        /// SetProperty and uses Int32.MinValue when value is null.
        /// </summary>
        public  Discount Discount{
            get{
                _Discount = (Discount)GetPropertyValue("Discount", _Discount, IDDiscount);
                return _Discount;
            }
            set{
                _Discount = (Discount)SetProperty(_Discount, value, ref _Attributes.IDDiscount, value==null?Int32.MinValue:value.IDDiscount);
            }
        }
        /// <summary>
        /// Follows the same pattern as Discount, keyed by IDComponentOfProduct.
        /// </summary>
        public  ComponentOfProduct ComponentOfProduct{
            get{
                _ComponentOfProduct = (ComponentOfProduct)GetPropertyValue("ComponentOfProduct", _ComponentOfProduct, IDComponentOfProduct);
                return _ComponentOfProduct;
            }
            set{
                _ComponentOfProduct = (ComponentOfProduct)SetProperty(_ComponentOfProduct, value, ref _Attributes.IDComponentOfProduct, value==null?Int32.MinValue:value.IDComponentOfProduct);
            }
        }

        #endregion
        #region "instance"

        public ComponentOfProductInDiscount(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public ComponentOfProductInDiscount(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public ComponentOfProductInDiscount(BusinessCore inBusinessCore, ObjectAttributes attributes)
            : base(inBusinessCore, attributes)
        {
        }

        public ComponentOfProductInDiscount(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        /// <summary>
        /// Finds or creates the link for a component and a discount; both must be non-null, or
        /// ENullObject is thrown.
        /// </summary>
        internal ComponentOfProductInDiscount(BusinessCore inBusinessCore, ComponentOfProduct inComponentOfProduct, 
            Discount inDiscount, bool CreateNewIfNotExists): base(inBusinessCore)
        {
            if ((inComponentOfProduct == null) || (inDiscount == null))
                throw new ENullObject();
            // A lookup is only tried when both sides have primary keys. For example, a discount
            // with key 5 and a component with key 12 load the row where intIDDiscount is 5 and
            // intIDComponentOfProduct is 12.
            if  ((inComponentOfProduct.PrimaryKey!=Int32.MinValue) && (inDiscount.PrimaryKey!=Int32.MinValue)){
                string[] properties={"intIDDiscount", "intIDComponentOfProduct"};
                object[] values={inDiscount.PrimaryKey, inComponentOfProduct.PrimaryKey};
                try{
                    LoadByForeignKeys(properties, values);
                }catch(EdbItmNotExists){
                    if (CreateNewIfNotExists)
                        CreateNew(inComponentOfProduct, inDiscount);
                }
            }
            else{
                // At least one side has no primary key, so there is nothing to look up by; without
                // CreateNewIfNotExists, EObjectNotInserted is thrown.
                if (CreateNewIfNotExists)
                     CreateNew(inComponentOfProduct, inDiscount);
                else
                     throw new EObjectNotInserted();
            }
        }

        /// <summary>
        /// Keeps the given objects as the cached references and copies their keys, which may still
        /// be Int32.MinValue, then marks this object INSERTED.
        /// </summary>
        private void CreateNew(ComponentOfProduct inComponentOfProduct, 
            Discount inDiscount)
        {
            _Discount=inDiscount;
            _ComponentOfProduct=inComponentOfProduct;
            _Attributes.IDDiscount = inDiscount.PrimaryKey;
            _Attributes.IDComponentOfProduct = inComponentOfProduct.PrimaryKey;
            _SaveState = EnumSaveState.INSERTED;
        }
        #endregion

        #region inherited by BaseBusinessObject
        /// <summary>
        /// Gives the base class access to this object's attribute storage.
        /// </summary>
        protected override BaseAttributes Attributes
        {
            get{
                return this._Attributes;
            }
        }

        #endregion
	}

	public class ComponentOfProductInDiscountCollection : BasicCollection
	{
		#region instance
		public ComponentOfProductInDiscountCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName)
		{
		}

        public ComponentOfProductInDiscountCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public ComponentOfProductInDiscountCollection(BasicCollection parentCollection)
            : base(parentCollection)
        {
        }

		/// <summary>
		/// Items of this collection belong to the Discount module under the catalogue's prices.
		/// </summary>
		internal override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Catalogue.Prices.Discount;
		}
		#endregion
 
		/// <summary>
		/// Casts the result of the base GetObject to the link type.
		/// </summary>
		public ComponentOfProductInDiscount this[int index]
		{
			get { return (ComponentOfProductInDiscount)GetObject(index); }
		}
	}
}
