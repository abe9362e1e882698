/*
 * Holds the business objects that link a product to a product's component group inside an
 * assembly, together with the typed collections that hold them and a currency collection. A link
 * is loaded by the pair (component group ID, product ID), or created in memory and marked INSERTED
 * when it is not found or its owners are unsaved. Related objects (Product,
 * ComponentGroupForProduct, ComponentOfProduct) are resolved lazily and cached in private fields;
 * the raw IDs live in an attributes record that the base class reaches through the Attributes
 * override. In exchange-all mode, a component group's collection is filled by pulling matching
 * items out of one shared exchange collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
  #region  *** CurrencyCollection ***

  public class CurrencyCollection : BasicCollection
  {
    public CurrencyCollection(BusinessCore inpBussinessCore, String inpName) : base(inpBussinessCore, inpName)
    {
    }

    public CurrencyCollection(BusinessCore inpBussinessCore, String inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner)
    {
    }

    public CurrencyCollection(BasicCollection parentCollection) : base(parentCollection)
    {
    }

    /// <summary>
    /// Binds this collection to the currency module of the catalogue's price section.
    /// </summary>
    internal override BaseModule Get_Module()  
    { 
        return _BusinessCore.MicroCore.Catalogue.Prices.Currency;
    }

    public Currency this[int index]
    {
      get
      {
        // The cast throws InvalidCastException if the stored object is not a Currency.
        return (Currency)this.GetObject(index);
      }
    }

    //Method returns Company default currency
    public Currency GetDefaultCurrency()
    {
      // The first item with IsRoot set wins; with none, or an empty collection, the result is
      // null.
      for (int i = 0; i < this.Count; i++)
        if (this[i].IsRoot)
          return this[i];
      return null;
    }
  }

  #endregion

    #region ComponentOfProductCollections         
    /// <summary>
    /// Class represents assembly component in component group of assembly
    /// </summary>
  public class ComponentForProductCompGroup : DefaultComponentForCompGroup
  {
        public ComponentForProductCompGroup(BusinessCore inBusinessCore, int PrimaryKey)
      : base(inBusinessCore, PrimaryKey)
    {
    }

    public ComponentForProductCompGroup(BusinessCore inBusinessCore, ObjectData Data, String Property)
            : base(inBusinessCore, Data, Property)
        {
    }

    /// <summary>
    /// The base chain first passes the Component's product to the product-based constructor.
    /// </summary>
    internal ComponentForProductCompGroup(BusinessCore inBusinessCore, ComponentOfProduct Component, ComponentGroupForProduct inComponentGroup, bool CreateNewIfNotExists)
      : base(inBusinessCore, Component, inComponentGroup, inComponentGroup.ProductAssembly, CreateNewIfNotExists)
    {
      // This overwrites whatever the base constructor stored from the ComponentOfProduct getter,
      // so the instance passed in is the one held.
      _ComponentOfProduct = Component;
    }

    public ComponentForProductCompGroup(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects)
    {

    }

    public ComponentForProductCompGroup(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
                : base(inBusinessCore, propertyInfos, KeyObjects)
            {

    }

    /// <summary>
    /// No component is stored here; the ComponentOfProduct getter resolves it on first read.
    /// </summary>
    internal ComponentForProductCompGroup(BusinessCore inBusinessCore, Product inProduct, ComponentGroupForProduct inComponentGroup, bool CreateNewIfNotExists)
      : base(inBusinessCore, inProduct, inComponentGroup, inComponentGroup.ProductAssembly, CreateNewIfNotExists)
    {
    }
  }
    #endregion

    #region ** DefaultComponentForCompGroup ** 
    public class DefaultComponentForCompGroup : BaseBusinessObject, IComponentInComponentGroup
  {
    /// <summary>
    /// Raw record of IDProduct, IDComponentGroupForProduct and IsDefault; the base class reads and
    /// writes it through the Attributes override.
    /// </summary>
    private Quaretix.InShop.MicroCore.Catalogue.Products.Components.DefaultComponentForCompGroupAttributes _Attributes = new Quaretix.InShop.MicroCore.Catalogue.Products.Components.DefaultComponentForCompGroupAttributes();

    /// <summary>
    /// Null until the first read of IsDefault or the first write, whichever comes first; it then
    /// keeps that value for WasDefault.
    /// </summary>
    private System.Nullable<bool> _prevIsDefault = null; 
    
    public int IDProduct
    {
            get
            {
                // Each ID getter calls CheckAttributes with its own property name before returning
                // the raw field.
                CheckAttributes("IDProduct");
                return _Attributes.IDProduct;
            }
    }


    public int IDComponentGroupForProduct
        {
            get
            {
                CheckAttributes("IDComponentGroupForProduct");
                return _Attributes.IDComponentGroupForProduct;
            }
    }


    [ExchangeAttrs(true)]
    public bool IsDefault
        {
            get
            {
                CheckAttributes("IsDefault");
                // The first read records the stored flag, so a later write still leaves the
                // original in _prevIsDefault.
                if (!_prevIsDefault.HasValue) _prevIsDefault = _Attributes.IsDefault;
                return _Attributes.IsDefault;
            }
            set
            {
                // Reading IsDefault before assigning captures the stored value: with stored true,
                // setting false leaves WasDefault true and IsDefault false.
                if (!_prevIsDefault.HasValue) _prevIsDefault = IsDefault;
                _Attributes.IsDefault = SetAttrribute(ref _Attributes.IsDefault, value);
            }
    }

    public bool WasDefault
        {
            get
            {
                // If IsDefault was never read or written, this capture makes WasDefault equal the
                // current IsDefault.
                if (!_prevIsDefault.HasValue) _prevIsDefault = IsDefault;
                return _prevIsDefault.Value;
            }
        }


        private Product _Product = null;
    [ExchangeAttrs(true)]
    public Product Product
    {
      get
      {
        _Product = (Product)GetPropertyValue("Product", _Product, IDProduct);
        return _Product;
      }
      internal set
      {
        // Writes the product's ID into the attributes record; a null product stores
        // Int32.MinValue, the value the constructors below treat as an unassigned ID.
        _Product = (Product)SetProperty(_Product, value, ref _Attributes.IDProduct, value != null ? value.IDProduct : Int32.MinValue);
      }
    }

    private ComponentGroupForProduct _ComponentGroupForProduct = null;

    public ComponentGroupForProduct ComponentGroupForProduct
    {
      get
      {
        // When this item sits in a collection owned by a ComponentGroupForProduct, that owner is
        // cached first and handed to GetPropertyValue with the stored group ID.
        if ((_ComponentGroupForProduct == null) && (ParentCollection != null) && (ParentCollection.ParentObject != null) && ((ParentCollection.ParentObject) is ComponentGroupForProduct))
          _ComponentGroupForProduct = (ComponentGroupForProduct)ParentCollection.ParentObject;
        _ComponentGroupForProduct = (ComponentGroupForProduct)GetPropertyValue("ComponentGroupForProduct", _ComponentGroupForProduct, IDComponentGroupForProduct);
        return _ComponentGroupForProduct;
      }
      internal set
      {
        // As with Product, a null group stores Int32.MinValue as the group ID.
        _ComponentGroupForProduct = (ComponentGroupForProduct)SetProperty(_ComponentGroupForProduct, value, ref _Attributes.IDComponentGroupForProduct, value != null ? value.IDComponentGroupForProduct : Int32.MinValue);
      }
    }

    public ComponentGroup ComponentGroup
    {
      get
      {
        return ComponentGroupForProduct.ComponentGroup;
      }
    }

    protected ComponentOfProduct _ComponentOfProduct = null;

    /// <summary>
    /// CreateObjectMethod names CreateComponentOfProduct below.
    /// </summary>
    [ExchangeAttrs(true, CreateObjectMethod = "CreateComponentOfProduct")]
    public ComponentOfProduct ComponentOfProduct
    {
      get
      {
        // The result is cached only when it is non-null, so a failed lookup is retried on every
        // read.
        if (_ComponentOfProduct == null)
        {
          //Create component only if it is in data
          string cpName = "ComponentOfProduct";
          string prefix = GetThisPropertyName();
          // With a property name of "Item" the data key becomes "Item.ComponentOfProduct"; an
          // empty name leaves it as "ComponentOfProduct".
          if (prefix != String.Empty) prefix += ".";
          if (IsExistsPropertyObjectData(prefix + cpName))
          {
            PropertyInfo propInfo = this.GetType().GetProperty(cpName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (propInfo == null) throw new EPropertyMissing(String.Format("Property {0} not exist at object {1}", cpName, this.GetType().ToString()));
            object[] parameters = new object[] { _BusinessCore, _ObjectData, prefix + cpName };
            // Activator picks the constructor of the property's declared type that takes
            // (BusinessCore, ObjectData, string), building the component from the same object
            // data.
            _ComponentOfProduct = ((ComponentOfProduct)Activator.CreateInstance(propInfo.PropertyType, parameters));
          }
          else
          {
            // Without object data, the component is looked up by this item's product ID among the
            // assembly's components.
            _ComponentOfProduct = ComponentGroupForProduct.ProductAssembly.ComponentOfProducts.GetComponentByProductID(IDProduct);
          }
        }
        return _ComponentOfProduct;
      }
    }

    public void CreateComponentOfProduct()
    {
      // Nothing is created when the getter already finds a component in object data or in the
      // assembly.
      if (ComponentOfProduct == null)
      {
        _ComponentOfProduct = new ComponentOfProduct(_BusinessCore, Product, ComponentGroupForProduct.ProductAssembly, true);
        // Adding it to the assembly's list lets later getter lookups by product ID find the new
        // component.
        ComponentGroupForProduct.ProductAssembly.ComponentOfProducts.Add(_ComponentOfProduct);

      }
    }

    public DefaultComponentForCompGroup(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
      : base(inBusinessCore, propertyInfos, KeyObjects)
    {

    }

    public DefaultComponentForCompGroup(BusinessCore inBusinessCore, int PrimaryKey)
      : base(inBusinessCore, PrimaryKey)
    {
    }

    public DefaultComponentForCompGroup(BusinessCore inBusinessCore, ObjectData Data, String Property)
            : base(inBusinessCore, Data, Property)
        {
    }

    public DefaultComponentForCompGroup(BusinessCore inBusinessCore, ObjectAttributes objAttrs)
      : base(inBusinessCore, objAttrs)
    {
    }

    public DefaultComponentForCompGroup(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects)
    {

    }


    internal DefaultComponentForCompGroup(BusinessCore inBusinessCore, ComponentOfProduct Component, ComponentGroupForProduct inComponentGroup, Product inProductAssembly, bool CreateNewIfNotExists)
      : this(inBusinessCore, Component.Product, inComponentGroup, inProductAssembly, CreateNewIfNotExists)
    {
      // Assigns the getter's result, so the component is resolved from object data or the
      // assembly's list rather than taken from the Component argument.
      _ComponentOfProduct = ComponentOfProduct;

    }

    internal DefaultComponentForCompGroup(BusinessCore inBusinessCore, Product inProduct, ComponentGroupForProduct inComponentGroup, Product inProductAssembly, bool CreateNewIfNotExists) : base(inBusinessCore)
    {
      // All three arguments are required; any null throws ENullObject.
      if ((inProduct == null) || (inComponentGroup == null) || (inProductAssembly == null)) throw new ENullObject();
      // A database load is tried only when all three objects already have real IDs; the assembly's
      // ID is checked here but is not part of the key.
      if ((inProduct.IDProduct != Int32.MinValue) && (inComponentGroup.IDComponentGroupForProduct != Int32.MinValue) && (inProductAssembly.IDProduct != Int32.MinValue))
      {
                // Names and values pair by position: group ID first, then product ID.
                string[] propName = new string[] { "intIDComponentGroupForProduct", "intIDProduct" };
                object[] keyValue = new object[] { inComponentGroup.IDComponentGroupForProduct, inProduct.IDProduct };
        try
        {
                    LoadByForeignKeys(propName, keyValue);
        }
        catch (EdbItmNotExists)
        {
          // When the row is missing and creation is not allowed, the exception is swallowed and
          // the constructor returns without loading or creating anything.
          if (CreateNewIfNotExists) CreateNew(inProduct, inComponentGroup);
        }
      }
      else if (CreateNewIfNotExists)
      {
        // At least one owner is unsaved, so the link can only be created in memory; without
        // CreateNewIfNotExists this throws EObjectNotInserted.
        CreateNew(inProduct, inComponentGroup);
      }
      else throw new EObjectNotInserted();

    }

    /// <summary>
    /// Fills the caches and both ID attributes from the arguments and marks the object INSERTED;
    /// the IDs may still be Int32.MinValue when the owners are unsaved.
    /// </summary>
    private void CreateNew(Product inProduct, ComponentGroupForProduct inComponentGroup)
        {
      _ComponentGroupForProduct = inComponentGroup;
      _Product = inProduct;
      _Attributes.IDComponentGroupForProduct = inComponentGroup.IDComponentGroupForProduct;
      _Attributes.IDProduct = _Product.IDProduct;
      _SaveState = EnumSaveState.INSERTED;
    }


    protected override BaseAttributes Attributes
    {
      get
      {
        return _Attributes;
      }
    }
  }
    #endregion

    #region ** DefaultComponentForCompGroupCollection ** 
    public class DefaultComponentForCompGroupCollection : BasicCollection
  {

    public DefaultComponentForCompGroupCollection(BusinessCore inpBussinessCore, String inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner)
    {
    }

    protected DefaultComponentForCompGroupCollection(BusinessCore inpBussinessCore, String inpName) : base(inpBussinessCore, inpName)
    {

    }

    public DefaultComponentForCompGroupCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList) : base(inpBussinessCore, objAttrsList)
    {
    }

    public DefaultComponentForCompGroupCollection(BasicCollection parentCollection) : base(parentCollection)
    {
    }

    internal override BaseModule Get_Module()
    {
      // Returns the module DefaultComponentForCompGroup itself uses.
      return _BusinessCore.MicroCore.Bases.BaseModule;
    }

    /// <summary>
    /// Hides the base indexer with one that casts to DefaultComponentForCompGroup; a stored object
    /// of another type throws InvalidCastException.
    /// </summary>
    public new DefaultComponentForCompGroup this[int index]
    {
      get
      {
        return (DefaultComponentForCompGroup)GetObject(index);
      }
    }
    }
    #endregion

    #region DefaultComponentForAssemblyCollection

    /// <summary>
    /// Adds only constructors; the indexer and module come from
    /// DefaultComponentForCompGroupCollection.
    /// </summary>
    public class DefaultComponentForAssemblyCollection : DefaultComponentForCompGroupCollection
  {
    public DefaultComponentForAssemblyCollection(BusinessCore inpBussinessCore, String inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner)
    {
    }

    public DefaultComponentForAssemblyCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList) : base(inpBussinessCore, objAttrsList)
    {
    }

    public DefaultComponentForAssemblyCollection(BasicCollection parentCollection) : base(parentCollection)
    {
    }

  }
    #endregion

    #region ComponentForProductCompGroupCollExchange

    /// <summary>
    /// Built without an owner and used as the shared source that ReadFromAllItems pulls items from.
    /// </summary>
    public class ComponentForProductCompGroupCollExchange : DefaultComponentForCompGroupCollection
    {
        public ComponentForProductCompGroupCollExchange(BusinessCore inpBussinessCore, String inpName) : base(inpBussinessCore, inpName)
        {   
        }
            
        public ComponentForProductCompGroupCollExchange(BasicCollection parentCollection) : base(parentCollection)
        {
        }
        public new ComponentForProductCompGroup this[int index]
        {
          get
            {
                return (ComponentForProductCompGroup)GetObject(index);
            }
        }
    }

    #endregion

    #region ComponentForProductCompGroupCollection
    public class ComponentForProductCompGroupCollection : DefaultComponentForCompGroupCollection
  {
    public ComponentForProductCompGroupCollection(BusinessCore inpBussinessCore, String inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner)
    {
    }

    public ComponentForProductCompGroupCollection(BasicCollection parentCollection) : base(parentCollection)
    {
    }

    internal void ReadFromAllItems() 
    {
      // Outside exchange-all mode this does nothing.
      if (_BusinessCore.ExchangeAllMode)
      {
        ComponentForProductCompGroupCollExchange excCollection = (_BusinessCore.GetCollectionInAllExchangeMode(typeof(ComponentForProductCompGroupCollExchange))) as ComponentForProductCompGroupCollExchange;
        // Marks the collection as filled by hand before items are copied in.
        this.ManuallyFilled = true;

        List<int> IDs = new List<int>();
        bool some = false;
        for (int i = 0; i < excCollection.Count; i++) 
        {
          // Keeps items whose group ID equals the owning group's primary key.
          if (excCollection[i].IDComponentGroupForProduct == ParentObject.PrimaryKey)
          {
            some = true;
            IDs.Add(i);
            this.Add(excCollection[i]);
          }
          else 
          {
            // Example: with group IDs [7, 7, 9] and owner 7, indexes 0 and 1 are added, then at
            // index 2 both are removed from the exchange collection and the scan stops. Matches
            // after the first run are not reached, and a run that reaches the end is not removed.
            if (some) //Was collection not ordered - wrong call of Read from LoadWith
            {
              // Removing from the highest index down keeps the lower stored indexes valid.
              for (int j = IDs.Count-1; j >= 0; j--) excCollection.ClearItemFromMemoryAndList(IDs[j]);
              break; 
            } 
          }
        }
      }
    }


    public new ComponentForProductCompGroup this[int index]
    {
      get
      {
        return (ComponentForProductCompGroup)GetObject(index);
      }
    }

    public int FindByProductUID(string uid)
    {
        for (int i = 0; i < Count; i++)
        {
            // The comparison ignores case and resolves each item's Product; the index of the first
            // match is returned, or -1 when none matches.
            if (String.Compare(this[i].Product.UniqueID, uid, true) == 0) return i;
        }
        return -1;
    }

    public ComponentForProductCompGroup FindByProduct(Product product)
    {
      return FindByProduct(product.IDProduct);
    }

    /// <summary>
    /// Matches on the primary key of each item's resolved Product, so every Product up to the match
    /// is resolved; FindComponentProduct compares the raw IDProduct attribute instead.
    /// </summary>
    public ComponentForProductCompGroup FindByProduct(int idProduct)
    {
      for (int i = 0; i < Count; i++)
      {
        if (this[i].Product.PrimaryKey == idProduct)
        {
          return this[i];
        }
      }
      return null;
    }

    internal bool HasDeletedDefaultItems()
    {
      // _RemovedItems may be null when nothing has been removed, which yields false.
      if (_RemovedItems != null)
      {
        for (int i = 0; i < _RemovedItems.Count; i++)
        {
          var item = _RemovedItems[i] as ComponentForProductCompGroup;
          // Only removed items of type ComponentForProductCompGroup are checked, and the first one
          // with IsDefault set returns true.
          if (item != null && item.IsDefault) return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Returns the first match, or null when nothing matches.
    /// </summary>
    internal ComponentForProductCompGroup FindComponent(ComponentOfProduct component)
    {
      for (int i = 0; i < Count; i++)
      {
        // Compares the product ID of each item with the component's product ID.
        if (this[i].IDProduct == component.Product.IDProduct)
        {
          return this[i];
        }
      }
      return null;
    }

        /// <summary>
        /// Reads only each item's stored IDProduct, so no Product object is resolved; returns the
        /// first match or null.
        /// </summary>
        internal ComponentForProductCompGroup FindComponentProduct(int IDProduct)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].IDProduct == IDProduct)
                {
                    return this[i];
                }
            }
            return null;
        }
    }
    #endregion
   
    #region ComponentForProductCompGroupsCollection
    public class ComponentForProductCompGroupsCollection : DefaultComponentForCompGroupCollection
  {
    public ComponentForProductCompGroupsCollection(BusinessCore inpBussinessCore, String inpName) : base(inpBussinessCore, inpName)
    {
    }

    public ComponentForProductCompGroupsCollection(BasicCollection parentCollection) : base(parentCollection)
    {
    }

    public new ComponentForProductCompGroup this[int index]
    {
      get
      {
        return (ComponentForProductCompGroup)GetObject(index);
      }
    }

    public int FindByProductUID(string uid)
    {
        for (int i = 0; i < Count; i++)
        {
            // Same case-insensitive search as in ComponentForProductCompGroupCollection: the first
            // matching index, or -1 when none matches.
            if (String.Compare(this[i].Product.UniqueID, uid, true) == 0) return i;
        }
        return -1;
    }
  }
    #endregion

    #region ComponentForProductCompGroupsCollectionForProduct
    public class ComponentForProductCompGroupsCollectionForProduct : DefaultComponentForCompGroupCollection
  {

    /// <summary>
    /// The owner is typed as Product, so this collection hangs off a product rather than a
    /// component group.
    /// </summary>
    public ComponentForProductCompGroupsCollectionForProduct(BusinessCore inpBussinessCore, String inpName, Product Owner)
      : base(inpBussinessCore, inpName, Owner)
    {
    }

    public ComponentForProductCompGroupsCollectionForProduct(BasicCollection parentCollection)
      : base(parentCollection)
    {
    }

    public new ComponentForProductCompGroup this[int index]
    {
      get
      {
        return (ComponentForProductCompGroup)GetObject(index);
      }
    }


  }

  #endregion

}
