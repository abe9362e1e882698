/*
 * Holds one price band of the order gift module and decides whether a product can be chosen as a
 * gift within it. An OrderGiftRange picks its gifts in one of two ways: from an explicit list of
 * gift products, or from a filter built from a category level and customer price bounds with VAT.
 * The gift product list and the Level object are loaded lazily, and the save overrides write the
 * list together with the range's own attributes. OrderGiftRangeCollection loads ranges ordered by
 * their minimal order price.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer.OrderGifts
{
  public class OrderGiftRange : ISObjectBase
  {
    /// <summary>
    /// ContainsGiftProduct checks the GiftProducts list only for ENUMERATED; any other value,
    /// BYMAXPRICE included, uses the level and price filter.
    /// </summary>
    public enum EnumOrderGiftSelection
    {
      ENUMERATED = 1,
      BYMAXPRICE = 2,
    }

    private class OrderGiftRangeAttributes: ISObjectBaseAttributes
    {
      public override int GetPrimaryKey()
      {
        return IDOrderGiftRange;
      }

      public override void SetPrimaryKey(int Value)
      {
        IDOrderGiftRange = Value;
      }

      public int IDOrderGiftRange = int.MinValue;
      /// <summary>
      /// The double price fields use int.MinValue to mean "not set", and ContainsGiftProduct skips
      /// a bound unless it is greater than int.MinValue.
      /// </summary>
      public double MinOrderPriceWithVat = int.MinValue;
      public short SelectionType = 0;
      public bool Enabled = false;
      public double MaxProductPriceWithVat = int.MinValue;
      public double MinProductPriceWithVat = int.MinValue;
      public int IDLevel = int.MinValue;
      public bool IncludeHidden = false;
      public bool IncludeForbidden = false;
      public string Ordering = String.Empty;
      public bool IsDesc = false;
      public int MaxCount = int.MinValue;
      public bool Random = false;
    }

    private OrderGiftRangeAttributes _Attributes;
    protected override BaseAttributes Attributes
    {
      get { return _Attributes; }
    }

    protected override void CreateAttributes()
    {
      _Attributes = new OrderGiftRangeAttributes();
    }

    public OrderGiftRange(BusinessCore inBusinessCore, int PrimaryKey)
      : base(inBusinessCore, PrimaryKey)
    {
    }

    /// <summary>
    /// A new range starts with ENUMERATED selection, so it uses the gift list until SelectionType
    /// is changed.
    /// </summary>
    public OrderGiftRange(BusinessCore inBusinessCore)
      : base(13001, inBusinessCore)
    {
      SelectionType = EnumOrderGiftSelection.ENUMERATED;
    }

    public OrderGiftRange(BusinessCore inBusinessCore, ObjectData Data, string Property)
      : base(inBusinessCore, Data, Property)
    {
    }

    public OrderGiftRange(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
      : base(13001, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
    {
      // The default applies only when the base constructor created a new unsaved object; a range
      // loaded by external ID keeps its stored selection type.
      if (_SaveState == EnumSaveState.INSERTED)
      {
        SelectionType = EnumOrderGiftSelection.ENUMERATED;
      }
    }

    public int IDOrderGiftRange
    {
      get { return _Attributes.IDOrderGiftRange; }
    }

    public double MinOrderPriceWithVat
    {
      get {
        this.CheckAttributes("MinOrderPriceWithVat");
        return _Attributes.MinOrderPriceWithVat; }
      set
      { _Attributes.MinOrderPriceWithVat = SetAttrribute(ref _Attributes.MinOrderPriceWithVat, value); }
    }

    public EnumOrderGiftSelection SelectionType
    {
      get {
        this.CheckAttributes("SelectionType");
        return (EnumOrderGiftSelection)_Attributes.SelectionType; }
      set
      { _Attributes.SelectionType = SetAttrribute(ref _Attributes.SelectionType, (short)value); }
    }

    public bool Enabled
    {
      get {
        this.CheckAttributes("Enabled");
        return _Attributes.Enabled; }
      set
      { _Attributes.Enabled = SetAttrribute(ref _Attributes.Enabled, value); }
    }

    public double MaxProductPriceWithVat
    {
      get {
        this.CheckAttributes("MaxProductPriceWithVat");
        return _Attributes.MaxProductPriceWithVat; }
      set
      { _Attributes.MaxProductPriceWithVat = SetAttrribute(ref _Attributes.MaxProductPriceWithVat, value); }
    }

    public double MinProductPriceWithVat
    {
      get {
        this.CheckAttributes("MinProductPriceWithVat");
        return _Attributes.MinProductPriceWithVat; }
      set
      { _Attributes.MinProductPriceWithVat = SetAttrribute(ref _Attributes.MinProductPriceWithVat, value); }
    }

    public int IDLevel
    {
      get {
        this.CheckAttributes("IDLevel");
        return _Attributes.IDLevel; }
      set
      { _Attributes.IDLevel = SetAttrribute(ref _Attributes.IDLevel, value); }
    }

    public bool IncludeHidden
    {
      get {
        this.CheckAttributes("IncludeHidden");
        return _Attributes.IncludeHidden; }
      set
      { _Attributes.IncludeHidden = SetAttrribute(ref _Attributes.IncludeHidden, value); }
    }

    public bool IncludeForbidden
    {
      get {
        this.CheckAttributes("IncludeForbidden");
        return _Attributes.IncludeForbidden; }
      set
      { _Attributes.IncludeForbidden = SetAttrribute(ref _Attributes.IncludeForbidden, value); }
    }

    public string Ordering
    {
      get {
        this.CheckAttributes("Ordering");
        return _Attributes.Ordering; }
      set
      { _Attributes.Ordering = SetAttrribute(ref _Attributes.Ordering, value); }
    }

    public bool IsDesc
    {
      get {
        this.CheckAttributes("IsDesc");
        return _Attributes.IsDesc; }
      set
      { _Attributes.IsDesc = SetAttrribute(ref _Attributes.IsDesc, value); }
    }

    public int MaxCount
    {
      get {
        this.CheckAttributes("MaxCount");
        return _Attributes.MaxCount; }
      set
      { _Attributes.MaxCount = SetAttrribute(ref _Attributes.MaxCount, value); }
    }

    public bool Random
    {
      get {
        this.CheckAttributes("Random");
        return _Attributes.Random; }
      set
      { _Attributes.Random = SetAttrribute(ref _Attributes.Random, value); }
    }

    private Level _Level;
    /// <summary>
    /// Loaded on demand from IDLevel; the setter keeps IDLevel in step and sets it to int.MinValue
    /// when the level is cleared.
    /// </summary>
    public Level Level
    {
      get { return 
        _Level = (Level) this.GetPropertyValue("Level", _Level, IDLevel);}
      set {
        _Level = (Level) this.SetProperty(_Level, value, ref _Attributes.IDLevel, value != null ? value.IDLevel : int.MinValue) ;}
    }

    private OrderGiftProductCollection _GiftProducts;
    [ExchangeAttrs(true, "OrderGiftRange")]
    public OrderGiftProductCollection GiftProducts
    { get {
        // Built on first access and sorted by the configured "Ordering" constraint, so the list is
        // not queried until something reads it.
        if (_GiftProducts == null)
        {
          _GiftProducts = new OrderGiftProductCollectionForRange(_BusinessCore, "GiftProductsForRange", this);
          var ord = new DynSql.Ordering(_BusinessCore.Config.GetConstraint("Ordering"));
          _GiftProducts.DynamicSql.Ordering.Add(ord);
        }
      return _GiftProducts;}
    }

    /// <summary>
    /// If the product is already in the list, the existing entry is returned and no duplicate is
    /// added, so calling twice with the same product gives the same object.
    /// </summary>
    public OrderGiftProduct AddGiftProduct(Product product)
    {
      OrderGiftProduct p = GiftProducts.FindProduct(product);
      if (p == null)
      {
        OrderGiftProduct np = new OrderGiftProduct(_BusinessCore, this, product, true);
        GiftProducts.Add(np);
        return np;
      }
      else
        return p;
    }

    protected override void SaveAttrs(bool CheckVersion)
    {
      base.SaveAttrs (CheckVersion);
      // The gift list is saved only if it was ever read; if it was never loaded, there are no
      // pending changes to write.
      if (_GiftProducts != null) _GiftProducts.SaveCollection(CheckVersion);
    }

	protected override void RegisterInnerObjects() {
		base.RegisterInnerObjects();
		// _GiftProducts is still null here if GiftProducts was never read.
		RegisterInnerCollection(_GiftProducts);
	}

	protected override EnumSaveState GetPropertiesState() {
		EnumSaveState state = base.GetPropertiesState();
		// Each child that is not UNCHANGED makes the result CHANGED; otherwise the base state is
		// kept. For example, base UNCHANGED with a changed Level gives CHANGED.
		state = (WriteSinglePropertyToSaveInfos(_Level, "Level") == EnumSaveState.UNCHANGED ? state : EnumSaveState.CHANGED);
		state = (WriteCollectionToSaveInfos(_GiftProducts, "GiftProducts") == EnumSaveState.UNCHANGED ? state : EnumSaveState.CHANGED);
		return state;
	}

    public enum EnumProductRangeMismatchReason
    {
      UNKNOWN = 0,
      NOT_ENUMERATED = 1,
      NOT_IN_CATEGORY = 2,
      PRICE_GREATER_THEN_ALLOWED = 3,
      PRICE_LOWER_THEN_ALLOWED = 4,
      ANOTHER = 5,
    }

    /// <summary>
    /// Returns true when the product fits the range, and gives a mismatch reason through the out
    /// parameter.
    /// </summary>
    public bool ContainsGiftProduct(Product product, out EnumProductRangeMismatchReason reason)
    {
      if (this.SelectionType == EnumOrderGiftSelection.ENUMERATED)
      {
        BaseBusinessObject p = GiftProducts.FindProduct(product);
        // The reason is NOT_ENUMERATED whether or not the product was found, so it means something
        // only when false is returned.
        reason = EnumProductRangeMismatchReason.NOT_ENUMERATED;
        return p != null;
      }
      else
      {
        // With no level set, products from any category pass this step.
        if (this.Level != null)
        {
          if (!product.IsInLevel(this.Level, true))
          {
            reason = EnumProductRangeMismatchReason.NOT_IN_CATEGORY;
            return false;
          }
        }
        SelectedProduct sp = new SelectedProduct(_BusinessCore, product);

        // Example: MaxProductPriceWithVat 500 and customer price 620 gives
        // PRICE_GREATER_THEN_ALLOWED; with the maximum unset, any price passes this check.
        if (this.MaxProductPriceWithVat > int.MinValue)
          if (sp.CustomerPriceWithVat > this.MaxProductPriceWithVat)
          {
            reason = EnumProductRangeMismatchReason.PRICE_GREATER_THEN_ALLOWED;
            return false;
          }
        if (this.MinProductPriceWithVat > int.MinValue)
          if (sp.CustomerPriceWithVat < this.MinProductPriceWithVat)
          {
            reason = EnumProductRangeMismatchReason.PRICE_LOWER_THEN_ALLOWED;
            return false;
          }
        // UNKNOWN here marks success, because every set filter has passed.
        reason = EnumProductRangeMismatchReason.UNKNOWN;
        return true;
      }
    }
  }

  public class OrderGiftRangeCollection: BasicCollection
  {
    public OrderGiftRangeCollection(BusinessCore inpBussinessCore, string inpName)
      : base(inpBussinessCore, inpName)
    {
    }

    protected OrderGiftRangeCollection(BusinessCore inpBussinessCore, string inpName, ISObjectBase owner)
      : base(inpBussinessCore, inpName, owner)
    {
    }

    public OrderGiftRangeCollection(BasicCollection parentCollection)
      : base(parentCollection)
    {
    }

    protected override void AddBasicConditions()
    {
      base.AddBasicConditions();

      // The same ordering goes to the database query and to the view filter, so loaded and
      // filtered lists list ranges in the same order of MinOrderPriceWithVat.
      this.DynamicSql.Ordering.Add(new DynSql.Ordering(_BusinessCore.Config.GetConstraint("MinOrderPriceWithVat")));
      this.ViewFilter.Ordering.Add(new DynSql.Ordering(_BusinessCore.Config.GetConstraint("MinOrderPriceWithVat")));
    }

    public new OrderGiftRange this[int index]
    {
      get { return (OrderGiftRange)this.GetObject(index);}
    }
  }

}
