/*
 * Links products and levels to category names in external services, one row each, identified by an
 * owner id and a service number. Each business object keeps its stored values in a serializable
 * attributes class whose primary key is IDRow, and uses Int32.MinValue to mark keys that are not
 * set. The internal constructors look up a row by owner id and service through LoadByForeignKeys,
 * and can prepare an unsaved new row when none is found. The collections group their loaded rows
 * by owner id into per-owner sub-collections, and FindService picks a row by service. The grouping
 * table is built once, on the first lookup, so a collection should be fully filled before
 * FindByProduct or FindByLevel is first called.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
    #region ExternalCategoryForProductCollection
    
    /// <summary>
    /// Collection of per-product external category rows; it can group its items by product for
    /// repeated lookups without querying again.
    /// </summary>
    public class ExternalCategoryForProductCollection : BasicCollection
    {
        /// <summary>
        /// Stays null until the first FindByProduct call, then maps each IDProduct to the
        /// sub-collection holding this collection's rows for that product.
        /// </summary>
        private Dictionary<int, ExternalCategoryForProductCollectionForProduct> _table;

        /// <summary>
        /// Every constructor only forwards its arguments to the matching BasicCollection
        /// constructor; none of them touches _table.
        /// </summary>
        public ExternalCategoryForProductCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        { }

        public ExternalCategoryForProductCollection(BusinessCore inpBussinessCore, String inpName)
            : base(inpBussinessCore, inpName)
        {}

        public ExternalCategoryForProductCollection(BusinessCore inpBussinessCore, String inpName, Product Owner)
            : base(inpBussinessCore, inpName, Owner)
        { }

        public ExternalCategoryForProductCollection(BusinessCore inpBussinessCore, MicroCore.ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList)
        { }

        public ExternalCategoryForProductCollection(BusinessCore inpBussinessCore, MicroCore.ObjectAttributesList objAttrsList, BaseBusinessObject Owner)
            : base(inpBussinessCore, objAttrsList, Owner)
        { }
        
        /// <summary>
        /// Hides the base indexer with a typed one; a base item of another type makes the cast
        /// throw InvalidCastException, while a null item passes through as null.
        /// </summary>
        public new ExternalCategoryForProduct this[int index]
        {
            get
            {
                return (ExternalCategoryForProduct)base[index];
            }
        }

        /// <summary>
        /// Returns the rows for one product, never null; the product must not be null since its
        /// IDProduct is read directly.
        /// </summary>
        internal ExternalCategoryForProductCollectionForProduct FindByProduct(Product Product)
        {
            // The product-to-list table is built once, on first lookup, from the items present at
            // that moment; items added to this collection afterwards are not reflected until a new
            // collection instance is used.
            if (_table == null)
            {
                _table = fillTableByProduct();
            }
            ExternalCategoryForProductCollectionForProduct lst = null;
            // Products with no stored category rows get a fresh empty list that is not added to
            // the cache, so repeated calls return different instances and anything added to one is
            // not seen by the next call.
            if (_table.ContainsKey(Product.IDProduct))
                lst = _table[Product.IDProduct];
            else
                lst = new ExternalCategoryForProductCollectionForProduct(_BusinessCore, "ExternalCategoryForProductCollectionForProduct",Product);
            return lst;
        }

        /// <summary>
        /// Groups items by IDProduct; every row lands in exactly one list, and each list is marked
        /// ManuallyFilled so it is treated as already populated rather than loaded on its own.
        /// </summary>
        private Dictionary<int, ExternalCategoryForProductCollectionForProduct> fillTableByProduct()
        {
            Dictionary<int, ExternalCategoryForProductCollectionForProduct> tbl = new Dictionary<int, ExternalCategoryForProductCollectionForProduct>();
            // Example: items with IDProduct 5, 7, 5 in that order give two lists, key 5 holding
            // the first and third items and key 7 holding the second, each in collection order.
            for (int i = 0; i < this.Count; i++)
            {
                ExternalCategoryForProduct item = this[i];
                // Reading IDProduct goes through CheckAttributes on the row before the stored
                // value is returned.
                int iProductId = item.IDProduct;
                ExternalCategoryForProductCollectionForProduct lst = null;
                if (tbl.ContainsKey(iProductId))
                    lst = tbl[iProductId];
                else
                {
                    // The owner of each new list is the Product of the first row seen for that id,
                    // resolved through the row's Product property.
                    lst = new ExternalCategoryForProductCollectionForProduct(_BusinessCore, "ExternalCategoryForProductCollectionForProduct", item.Product);
                    lst.ManuallyFilled = true;
                    tbl.Add(iProductId, lst);
                }
                lst.Add(item);
            }
            return tbl;
        }


        /// <summary>
        /// Returns the first row for the given service, or null when none matches; null entries are
        /// skipped.
        /// </summary>
        public ExternalCategoryForProduct FindService(EnumExternalService service)
        {
            // Linear scan; the enum is cast to short because ExternalService is stored as Int16.
            for (int i = 0; i < Count; i++)
            {
                if (this[i] != null && this[i].ExternalService == (short)service)
                    return this[i];
            }
            return null;
        }
    }
    #endregion

    #region ExternalCategoryForProductCollectionForProduct
    /// <summary>
    /// Used as the per-product value type in the grouping table; it adds only constructors and
    /// inherits FindService and FindByProduct. It has no constructor taking only a core and a name,
    /// so an instance built by name always has a product owner.
    /// </summary>
    public class ExternalCategoryForProductCollectionForProduct : ExternalCategoryForProductCollection
    {
        public ExternalCategoryForProductCollectionForProduct(BasicCollection ParentCollection)
            : base(ParentCollection)
        { }

        public ExternalCategoryForProductCollectionForProduct(BusinessCore inpBussinessCore, String inpName,Product Owner)
            : base(inpBussinessCore, inpName,Owner)
        { }

        public ExternalCategoryForProductCollectionForProduct(BusinessCore inpBussinessCore, MicroCore.ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList)
        { }

        public ExternalCategoryForProductCollectionForProduct(BusinessCore inpBussinessCore, MicroCore.ObjectAttributesList objAttrsList, BaseBusinessObject Owner)
            : base(inpBussinessCore, objAttrsList, Owner)
        { }
    }
    #endregion

    #region ExternalCategoryForProduct 

    /// <summary>
    /// Holds the stored values of one product row; this is the object the base framework fills and
    /// persists.
    /// </summary>
    [Serializable]
    internal class ExternalCategoryForProductAttributes : MicroCore.BaseAttributes
    {

        /// <summary>
        /// Primary key of the row; Int32.MinValue means the row has no key yet.
        /// </summary>
        public int IDRow = Int32.MinValue;

        /// <summary>
        /// Foreign key to the product; Int32.MinValue when no product is linked.
        /// </summary>
        public int IDProduct = Int32.MinValue;

        /// <summary>
        /// Zero is the unset value, and the find-or-create constructor rejects zero as a service.
        /// </summary>
        public short ExternalService = 0;

        public String ExternalCategory = String.Empty;

        /// <summary>
        /// These two overrides map the framework's generic primary key onto IDRow.
        /// </summary>
        public override void SetPrimaryKey(int Value)
        {
            this.IDRow = Value;
        }

        public override int GetPrimaryKey()
        {
            return IDRow;
        }
    }

    /// <summary>
    /// One row holding a product's category name for one external service. Getters go through
    /// CheckAttributes, and setters go through SetAttrribute.
    /// </summary>
    public class ExternalCategoryForProduct : BaseBusinessObject
    {

        /// <summary>
        /// Supplies a fresh attributes instance with the default values; _Attributes is the typed
        /// reference that the Attributes property returns as the base type.
        /// </summary>
        protected override void CreateAttributes()
        {
            this._Attributes = new ExternalCategoryForProductAttributes();
        }

        protected override MicroCore.BaseAttributes Attributes { get { return _Attributes; } }

        private ExternalCategoryForProductAttributes _Attributes;
        /// <summary>
        /// Cached product; it stays null until CreateNew, the setter or the first getter call fills
        /// it.
        /// </summary>
        private Product _Product;

        internal ExternalCategoryForProduct(Quaretix.InShop.BusinessLayer.BusinessCore inBusinessCore, Product inProduct, Int16 service, bool CreateNewIfNotExists)
            : base(inBusinessCore)
        {
            // A missing product or a service value of zero or below is rejected before any lookup.
            if (inProduct == null || service <= 0)
                throw new ENullObject();

            // Int32.MinValue marks a product that has no database key yet, so there is nothing to
            // look up by foreign keys.
            if (inProduct.IDProduct != Int32.MinValue)
            {
                // Names and key values are matched by position, so both arrays must keep the same
                // order. Example: product 42 and service 3 query intIDProduct = 42 and
                // intExternalService = 3.
                string[] sPropertyNames = { "intIDProduct", "intExternalService" };
                object[] oKeyObjects = { inProduct.IDProduct, service };
                try
                {
                    this.LoadByForeignKeys(sPropertyNames, oKeyObjects);
                }
                catch (EdbItmNotExists)
                {
                    // When the row is missing and creation is not requested, the exception is
                    // swallowed, and the object keeps its default attributes: IDRow and IDProduct
                    // at Int32.MinValue and ExternalService at 0. Other exceptions from the load
                    // propagate.
                    if (CreateNewIfNotExists)
                        CreateNew(inProduct, service);
                }
            }
            else
            {
                // An unsaved product cannot have stored rows, so the only choices are to prepare a
                // new row or to throw EObjectNotInserted.
                if (CreateNewIfNotExists)
                    CreateNew(inProduct, service);
                else
                    throw new EObjectNotInserted();
            }
        }

        /// <summary>
        /// Sets _Product directly so the Product getter needs no lookup; the copied IDProduct is
        /// Int32.MinValue when the product itself is still unsaved.
        /// </summary>
        private void CreateNew(Product inProduct, Int16 service)
        {
            this._Product = inProduct;
            this._Attributes.IDProduct = inProduct.IDProduct;
            this._Attributes.ExternalService = service;
            // Marking the object INSERTED makes a later save add a new row instead of updating.
            this._SaveState = EnumSaveState.INSERTED;
        }

        /// <summary>
        /// Like the constructors below it, this one only forwards to BaseBusinessObject; none of
        /// them sets _Product, so Product is resolved on demand.
        /// </summary>
        public ExternalCategoryForProduct(BusinessCore inBusinessCore, Int32 PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {

        }

        public ExternalCategoryForProduct(BusinessCore inBusinessCore, MicroCore.ObjectData Data, String Property)
            : base(inBusinessCore, Data, Property)
        {

        }

        public ExternalCategoryForProduct(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, Object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        { }

        public ExternalCategoryForProduct(BusinessCore inBusinessCore, MicroCore.ObjectAttributes objAttrs)
            : base(inBusinessCore, objAttrs)
        {
            
        }

        #region properties

        /// <summary>
        /// Read-only; the value changes only through SetPrimaryKey on the attributes.
        /// </summary>
        public Int32 IDRow
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDRow;
            }
        }

        /// <summary>
        /// Has no setter; the foreign key changes only through the Product setter or CreateNew.
        /// </summary>
        public Int32 IDProduct
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDProduct;
            }
        }

        public Int16 ExternalService
        {
            get
            {
                CheckAttributes();
                return _Attributes.ExternalService;
            }
            set
            {
                // The field is passed by ref to SetAttrribute, and the returned value is also
                // assigned back to it.
                _Attributes.ExternalService = SetAttrribute<Int16>(ref _Attributes.ExternalService, value);
            }
        }
                
        public String ExternalCategory
        {
            get
            {
                CheckAttributes();
                return _Attributes.ExternalCategory;
            }
            set
            {
                _Attributes.ExternalCategory = SetAttrribute<String>(ref _Attributes.ExternalCategory, value);
            }
        }

        public Product Product
        {
            get
            {
                // Resolves the product lazily from IDProduct on first access and caches it.
                _Product = (Product)GetPropertyValue("Product", _Product, IDProduct);
                return _Product;
            }
            set
            {
                // Keeps the stored IDProduct in step with the object; clearing the product stores
                // Int32.MinValue.
                _Product = (Product)SetProperty(_Product, value, ref _Attributes.IDProduct, (value != null) ? value.IDProduct : Int32.MinValue);
            }
        }

        #endregion
    }
    #endregion

    #region ExternalCategoryForLevel 

    /// <summary>
    /// Stored values for one level row, with the same key rules as the product attributes: IDRow is
    /// the primary key, Int32.MinValue marks unset ids, and a service of 0 means unset.
    /// </summary>
    [Serializable]
    internal class ExternalCategoryForLevelAttributes : MicroCore.BaseAttributes
    {

        public int IDRow = Int32.MinValue;

        public int IDLevel = Int32.MinValue;

        public short ExternalService = 0;

        public String ExternalCategory = String.Empty;

        public override void SetPrimaryKey(int Value)
        {
            this.IDRow = Value;
        }

        public override int GetPrimaryKey()
        {
            return IDRow;
        }
    }

    /// <summary>
    /// Level counterpart of ExternalCategoryForProduct, keyed by IDLevel instead of IDProduct and
    /// with the same find-or-create rules.
    /// </summary>
    public class ExternalCategoryForLevel : BaseBusinessObject
    {

        protected override void CreateAttributes()
        {
            this._Attributes = new ExternalCategoryForLevelAttributes();
        }

        protected override MicroCore.BaseAttributes Attributes { get { return _Attributes; } }

        private ExternalCategoryForLevelAttributes _Attributes;
        /// <summary>
        /// Cached level; it stays null until CreateNew, the setter or the first getter call fills
        /// it.
        /// </summary>
        private Level _Level;

        internal ExternalCategoryForLevel(Quaretix.InShop.BusinessLayer.BusinessCore inBusinessCore, Level inLevel, Int16 service, bool CreateNewIfNotExists)
            : base(inBusinessCore)
        {
            // A missing level or a service value of zero or below is rejected before any lookup.
            if (inLevel == null || service <= 0)
                throw new ENullObject();

            // Same rule as for products: Int32.MinValue means the level has not been saved yet.
            if (inLevel.IDLevel != Int32.MinValue)
            {
                // Persisted column names matched by position with the key values below. Example:
                // level 8 and service 2 query intIDLevel = 8 and intExternalService = 2.
                string[] sPropertyNames = { "intIDLevel", "intExternalService" };
                object[] oKeyObjects = { inLevel.IDLevel, service };
                try
                {
                    this.LoadByForeignKeys(sPropertyNames, oKeyObjects);
                }
                catch (EdbItmNotExists)
                {
                    // As on the product side, a missing row without creation leaves the object
                    // with its default attributes, and other exceptions propagate.
                    if (CreateNewIfNotExists)
                        CreateNew(inLevel, service);
                }
            }
            else
            {
                if (CreateNewIfNotExists)
                    CreateNew(inLevel, service);
                else
                    throw new EObjectNotInserted();
            }
        }

        /// <summary>
        /// Mirrors the product CreateNew: it links the level directly and marks the object INSERTED
        /// so a later save adds a new row.
        /// </summary>
        private void CreateNew(Level inLevel, Int16 service)
        {
            this._Level = inLevel;
            this._Attributes.IDLevel = inLevel.IDLevel;
            this._Attributes.ExternalService = service;
            this._SaveState = EnumSaveState.INSERTED;
        }

        /// <summary>
        /// Like the constructors below it, this one forwards to BaseBusinessObject without setting
        /// _Level, so Level is resolved on demand.
        /// </summary>
        public ExternalCategoryForLevel(BusinessCore inBusinessCore, Int32 PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {

        }

        public ExternalCategoryForLevel(BusinessCore inBusinessCore, MicroCore.ObjectData Data, String Property)
            : base(inBusinessCore, Data, Property)
        {

        }

        public ExternalCategoryForLevel(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, Object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        { }

        public ExternalCategoryForLevel(BusinessCore inBusinessCore, MicroCore.ObjectAttributes objAttrs)
            : base(inBusinessCore, objAttrs)
        {

        }

        #region properties

        public Int32 IDRow
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDRow;
            }
        }

        /// <summary>
        /// Has no setter; IDLevel changes only through the Level setter or CreateNew.
        /// </summary>
        public Int32 IDLevel
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDLevel;
            }
        }

        public Int16 ExternalService
        {
            get
            {
                CheckAttributes();
                return _Attributes.ExternalService;
            }
            set
            {
                _Attributes.ExternalService = SetAttrribute<Int16>(ref _Attributes.ExternalService, value);
            }
        }

        public String ExternalCategory
        {
            get
            {
                CheckAttributes();
                return _Attributes.ExternalCategory;
            }
            set
            {
                _Attributes.ExternalCategory = SetAttrribute<String>(ref _Attributes.ExternalCategory, value);
            }
        }

        public Level Level
        {
            get
            {
                // Resolves the level from IDLevel through GetPropertyValue and keeps the result in
                // _Level.
                _Level = (Level)GetPropertyValue("Level", _Level, IDLevel);
                return _Level;
            }
            set
            {
                // Keeps IDLevel in step with the assigned level; assigning null stores
                // Int32.MinValue.
                _Level = (Level)SetProperty(_Level, value, ref _Attributes.IDLevel, (value != null) ? value.IDLevel : Int32.MinValue);
            }
        }
        #endregion
    }
    #endregion

    #region ExternalCategoryForLevelCollection
    
    /// <summary>
    /// Level counterpart of the product collection; it groups rows by IDLevel but itself has no
    /// FindService.
    /// </summary>
    public class ExternalCategoryForLevelCollection : BasicCollection
    {
        /// <summary>
        /// Null until the first FindByLevel call, then maps each IDLevel to the sub-collection of
        /// this collection's rows for that level.
        /// </summary>
        private Dictionary<int, ExternalCategoryForLevelCollectionForLevel> _table;

        public ExternalCategoryForLevelCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        { }

        public ExternalCategoryForLevelCollection(BusinessCore inpBussinessCore, String inpName)
            : base(inpBussinessCore, inpName)
        {}

        public ExternalCategoryForLevelCollection(BusinessCore inpBussinessCore, String inpName, Level Owner)
            : base(inpBussinessCore, inpName, Owner)
        { }

        public ExternalCategoryForLevelCollection(BusinessCore inpBussinessCore, MicroCore.ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList)
        { }

        public ExternalCategoryForLevelCollection(BusinessCore inpBussinessCore, MicroCore.ObjectAttributesList objAttrsList, BaseBusinessObject Owner)
            : base(inpBussinessCore, objAttrsList, Owner)
        { }
        
        public new ExternalCategoryForLevel this[int index]
        {
            get
            {
                return (ExternalCategoryForLevel)base[index];
            }
        }

        /// <summary>
        /// Returns the rows for one level, never null; the table is built on first use and not
        /// refreshed afterwards.
        /// </summary>
        internal ExternalCategoryForLevelCollectionForLevel FindByLevel(Level level)
        {
            if (_table == null)
            {
                _table = fillTableByLevel();
            }
            ExternalCategoryForLevelCollectionForLevel lst = null;
            // The level argument must not be null, because IDLevel is read from it directly.
            if (_table.ContainsKey(level.IDLevel))
                lst = _table[level.IDLevel];
            else
            {
                lst = new ExternalCategoryForLevelCollectionForLevel(_BusinessCore, "ExternalCategoryForLevelCollectionForLevel", level);
                // Unlike the product version, the fallback list for an unknown level is also
                // marked ManuallyFilled, so it is not loaded on its own; it is still not cached.
                lst.ManuallyFilled = true;
            }
            return lst;
        }

        /// <summary>
        /// Groups rows by IDLevel in collection order; each new list is owned by its first row's
        /// Level and is marked ManuallyFilled.
        /// </summary>
        private Dictionary<int, ExternalCategoryForLevelCollectionForLevel> fillTableByLevel()
        {
            Dictionary<int, ExternalCategoryForLevelCollectionForLevel> tbl = new Dictionary<int, ExternalCategoryForLevelCollectionForLevel>();
            for (int i = 0; i < this.Count; i++)
            {
                ExternalCategoryForLevel item = this[i];
                int iLevelId = item.IDLevel;
                ExternalCategoryForLevelCollectionForLevel lst = null;
                if (tbl.ContainsKey(iLevelId))
                    lst = tbl[iLevelId];
                else
                {
                    lst = new ExternalCategoryForLevelCollectionForLevel(_BusinessCore, "ExternalCategoryForLevelCollectionForLevel", item.Level);
                    lst.ManuallyFilled = true;
                    tbl.Add(iLevelId, lst);
                }
                lst.Add(item);
            }
            return tbl;
        }

    }
    #endregion

    /// <summary>
    /// Per-level sub-collection used as the value type in the grouping table; FindService is
    /// defined only at this level of the hierarchy, not on ExternalCategoryForLevelCollection.
    /// </summary>
    public class ExternalCategoryForLevelCollectionForLevel : ExternalCategoryForLevelCollection
    {
        public ExternalCategoryForLevelCollectionForLevel(BasicCollection ParentCollection)
            : base(ParentCollection)
        { }

        public ExternalCategoryForLevelCollectionForLevel(BusinessCore inpBussinessCore, String inpName, Level Owner)
            : base(inpBussinessCore, inpName, Owner)
        { }

        public ExternalCategoryForLevelCollectionForLevel(BusinessCore inpBussinessCore, MicroCore.ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList)
        { }

        public ExternalCategoryForLevelCollectionForLevel(BusinessCore inpBussinessCore, MicroCore.ObjectAttributesList objAttrsList, BaseBusinessObject Owner)
            : base(inpBussinessCore, objAttrsList, Owner)
        { }

        /// <summary>
        /// Returns the first row for the service, or null when the level has none.
        /// </summary>
        public ExternalCategoryForLevel FindService(EnumExternalService service)
        {
            // Linear scan that skips null entries and compares the service cast to short with the
            // stored Int16 value.
            for (int i = 0; i < Count; i++)
            {
                if (this[i] != null && this[i].ExternalService == (short)service)
                    return this[i];
            }
            return null;
        }
    }
}
