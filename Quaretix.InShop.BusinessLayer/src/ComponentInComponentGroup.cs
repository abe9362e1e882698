/*
 * Represents one link between a product and a component group, identified by IDRow. Both foreign
 * IDs sit in a ComponentInComponentAttributes record. The Product and ComponentGroup properties
 * resolve their objects lazily from those IDs, and when assigned they keep the ID attribute in
 * step through SetProperty. The internal constructor loads an existing link by the two IDs or,
 * when allowed, prepares a new one marked for insertion.
 */
using System;
using System.Reflection;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Products.Components;
using System.Data.Linq.Mapping;

namespace Quaretix.InShop.BusinessLayer
{
    public class ComponentInComponentGroup : BaseBusinessObject, Quaretix.InShop.BusinessLayer.IComponentInComponentGroup
    {
        /// <summary>
        /// Backing record; either ID holds int.MinValue after its object is set to null.
        /// </summary>
        private ComponentInComponentAttributes _Attributes = new ComponentInComponentAttributes();

        public int IDRow
        {
            // Read without CheckAttributes, unlike the two foreign IDs.
            get { return _Attributes.IDRow; }
        }

        public int IDComponentGroup
        {
            get {
                CheckAttributes("IDComponentGroup");
                return _Attributes.IDComponentGroup; 
            }
            internal set 
            { 
                _Attributes.IDComponentGroup = SetAttrribute(ref _Attributes.IDComponentGroup, value); 
            }
        }

        public int IDProduct
        {
            get
            {
                CheckAttributes("IDProduct");
                return _Attributes.IDProduct;
            }
            internal set { _Attributes.IDProduct = SetAttrribute(ref _Attributes.IDProduct, value);}
        }

        private Product _Product;
        public Product Product
        {
            // GetPropertyValue receives the cached product and IDProduct, and its return value
            // replaces the cache.
            get { _Product = (Product)GetPropertyValue("Product", _Product, IDProduct); return _Product; }
            set {
                // SetProperty also writes the ID by ref; assigning null stores int.MinValue.
                _Product = (Product)SetProperty(_Product, value, ref _Attributes.IDProduct, value != null ? value.IDProduct : int.MinValue);
            }
        }

        private ComponentGroup _ComponentGroup;

        public ComponentGroup ComponentGroup
        {
            get { 
                _ComponentGroup = (ComponentGroup)GetPropertyValue("ComponentGroup", _ComponentGroup, IDComponentGroup); 
                return _ComponentGroup; 
            }
            set
            {
                // Keeps IDComponentGroup in step with the assigned group; null stores
                // int.MinValue.
                _ComponentGroup = (ComponentGroup)SetProperty(_ComponentGroup, value, ref _Attributes.IDComponentGroup, value != null ? value.IDComponentGroup : int.MinValue);
            }
        }

        public ComponentInComponentGroup(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public ComponentInComponentGroup(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public ComponentInComponentGroup(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) :
            base(inBusinessCore, propertyInfos, KeyObjects) { }

        public ComponentInComponentGroup(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, Object[] KeyObjects) :
            base(inBusinessCore, propertyInfos, KeyObjects) { }

        internal ComponentInComponentGroup(BusinessCore inBusinessCore, Product inProduct, ComponentGroup inComponentGroup, bool CreateNewIfNotExists)
            : base(inBusinessCore)
        {
            // A null product or group throws ENullObject. An int.MinValue ID on either one skips
            // the database lookup.
            if (inProduct == null || inComponentGroup == null) throw new Quaretix.InShop.Misc.Exceptions.ENullObject();
            if (inProduct.IDProduct != int.MinValue && inComponentGroup.IDComponentGroup != int.MinValue)
            {
                // The column names pair by position with fieldValues, so both arrays must keep the
                // same order.
                string[] fieldNames = new string[] { "intIDComponentGroup", "intIDProduct" };
                object[] fieldValues = new object[] { inComponentGroup.IDComponentGroup, inProduct.IDProduct };
                try
                {
                    LoadByForeignKeys(fieldNames, fieldValues);
                }
                catch (Quaretix.InShop.Misc.Exceptions.EdbItmNotExists)
                {
                    // When the row is missing and CreateNewIfNotExists is false, the exception is
                    // swallowed and the object stays as the base constructor left it.
                    if (CreateNewIfNotExists) CreateNew(inProduct, inComponentGroup);
                }
            }
            else
            if (CreateNewIfNotExists)
                CreateNew(inProduct, inComponentGroup);
            else throw new Quaretix.InShop.Misc.Exceptions.EObjectNotInserted();
        }

        //Jen pri vytvoreni noveho ComponentGroupInProductu, pokud s IDProduct a IDComponentGroupInProduct nebyl nalezen zaznam v db
        private void CreateNew(Product inProduct, ComponentGroup inComponentGroup)
        {
            // Sets the references and IDs directly, without SetProperty, and marks the object
            // INSERTED so that the next save inserts it.
            _ComponentGroup = inComponentGroup;
            _Product = inProduct;
            _Attributes.IDComponentGroup = inComponentGroup.IDComponentGroup;
            _Attributes.IDProduct = _Product.IDProduct;
            _SaveState = EnumSaveState.INSERTED;
        }
  
        /// <summary>
        /// Link to ObjectAttributes
        /// </summary>
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }
    }
}
