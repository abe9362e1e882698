/*
 * Computes the price of a product together with its selected components by feeding its own base
 * price and the component prices through a shared PriceCalculator at several calculation levels.
 * CalcPrice is the entry point: the base class first fills _AmountPartBasePrice and CatPrice, then
 * each component is recalculated and added, scaled by its count, and its discounts are copied in.
 * The calculator's BasePrice, ExtraPays and BuingPrice are reassigned before each of its CalcPrice
 * calls, so the order of those steps decides which inputs each pass sees. The helper methods all
 * read the _Components collection loaded once in the constructor, and price adjustment follows the
 * setting on the selected currency.
 */
using System;

using System.Collections.Generic;

using Quaretix.InShop.BusinessLayer;


namespace Quaretix.InShop.Modules.PriceModule {
  public class PricesForProduct:PricesForProductPart {
    /// <summary>
    /// Own price plus every component's amount price times its count, after the UNITPRICE pass.
    /// </summary>
    private CalcPrice _UnitPrice;
    public CalcPrice UnitPrice { get { return _UnitPrice; } }
    /// <summary>
    /// Only the product's own base price passed through the UNIPRICEWITHPROPS level with the base
    /// class's extra pays, ignoring components.
    /// </summary>
    private CalcPrice _UnitPriceWithoutProps;
    public CalcPrice UnitPriceWithoutProps { get { return _UnitPriceWithoutProps; } }
    /// <summary>
    /// Final unit price after the UNIPRICEWITHPROPS pass and any end adjustment; PackingPrice is
    /// copied from it.
    /// </summary>
    protected CalcPrice _UnitPriceWithProps;
    public CalcPrice UnitPriceWithProps { get { return _UnitPriceWithProps; } }
    private CalcPrice _PackingPrice;
    public CalcPrice PackingPrice { 
      get { return _PackingPrice; }
      set { _PackingPrice = value; }
    }
    /// <summary>
    /// Sum of component prices times counts; the second field holds the same sum after a calculator
    /// pass using the group-discount base.
    /// </summary>
    private CalcPrice _ComponentsPrice;
    private CalcPrice _ComponentsPriceWithDiscount;

    /// <summary>
    /// Filled from GetSelectedComponents in the constructor and indexed by every method without a
    /// null check.
    /// </summary>
    protected IComponentCollection _Components = null;

    public PricesForProduct(BusinessCore inBusinessCore, IItemForPriceCalc inProduct):base(inBusinessCore, inProduct) {
      _Components = inProduct.GetSelectedComponents();
    }

    private CalcPrice _UnitBuyingPrice = null;
    /// <summary>
    /// Starts from a copy of this product's BuyingPriceWithMin and adds each component's value
    /// once, not multiplied by its Count. Own 100 plus components 20 and 30 gives 150, and if any
    /// component's value is null the whole result is null.
    /// </summary>
    protected CalcPrice GetBuyingPriceWithMinimalDiscount() {
      if (BuyingPriceWithMin == null) _UnitBuyingPrice = null;
      else {
        _UnitBuyingPrice = BuyingPriceWithMin.Copy();
        for (int i = 0; i < _Components.Count; i++) {
          if (_Components[i].ComponentPrices.BuyingPriceWithMin == null) {
            _UnitBuyingPrice = null;
            break;
          } else {
            _UnitBuyingPrice.Add(_Components[i].ComponentPrices.BuyingPriceWithMin);
          }
        }
      }
      return _UnitBuyingPrice;

    }

    /// <summary>
    /// Sums UnitPartBasePrice times Count, but only for components that support GROUPPRODUCT
    /// discounts. Two such components at 10 with count 3 give 60.
    /// </summary>
    private CalcPrice SetBaseComponentsPriceForCalculator() {
      CalcPrice res = _UnitPrice.GetEmpty();

      for (int i = 0; i < _Components.Count; i++) {
        if (_Components[i].ComponentOfProduct.SupportDiscount(EnumComponentDiscountApplyWay.GROUPPRODUCT)) {
          CalcPrice cp = _Components[i].ComponentPrices.UnitPartBasePrice.Copy();
          cp.Multiply(_Components[i].Count);
          res.Add(cp);
        }
      }
      return res;
    }

    private CalcPrice _PriceForDiscountApply = null;
    /// <summary>
    /// Built on the first call and cached in _PriceForDiscountApply; nothing in this class clears
    /// it, so later calls return the first result. Copies are taken so that Add and Multiply leave
    /// the source prices unchanged.
    /// </summary>
    private CalcPrice SetBaseTotalPriceForCalculator() {
      if (_PriceForDiscountApply == null) {
        _PriceForDiscountApply = SetBasePriceForCalculator().Copy();

        for (int i = 0; i < _Components.Count; i++) {
          if (_Components[i].ComponentOfProduct.SupportDiscount(EnumComponentDiscountApplyWay.GROUPPRODUCT)) {
            CalcPrice cp;
            if (_BusinessCore.PriceModule.AssemblyDiscountOnComponentsCompatibilityMode)
              cp = _Components[i].ComponentPrices.SetBasePriceForCalculator();
            else
              cp = _Components[i].ComponentPrices.UnitPartBasePrice.Copy();
            cp.Multiply(_Components[i].Count);
            _PriceForDiscountApply.Add(cp);
          }
        }
      }
      return _PriceForDiscountApply;
    }

    /// <summary>
    /// Merges the base class's extra pays with each component's, skipping null lists, and returns
    /// an empty list when there are none.
    /// </summary>
    public override List<ExtraPay> GetExtraPay() {
      List<ExtraPay> res = new List<ExtraPay>(), tmpPay;
      tmpPay = base.GetExtraPay();
      if (tmpPay != null)
        res.AddRange(tmpPay);
      for (int i = 0; i < _Components.Count; i++) {
        tmpPay = _Components[i].ComponentPrices.GetExtraPay();
        if (tmpPay != null)
          res.AddRange(tmpPay);
      }
      return res;
    }

    /// <summary>
    /// The first component that has UseComponentVATOnAssembly set and a non-null Product supplies
    /// the rate; otherwise the base rate is kept.
    /// </summary>
    internal override int AssemblyIDVATRate {
      get {
        int res = base.AssemblyIDVATRate;

        for (int i = 0; i < _Components.Count; i++) {
          if (_Components[i].ComponentOfProduct.UseComponentVATOnAssembly && _Components[i].ComponentOfProduct.Product != null) {
            res = _Components[i].ComponentOfProduct.Product.IDVATRate;
            break;
          }
        }
        return res;
      }
    }

    public override void CalcPrice(Currency inSelectedCurrency, Country inCountry, double inAmount, double cartAmount, ref PriceCalculator priceCalculator) {
      //rizeni slev
      if (CalcDiscounts != null) CalcDiscounts.Clear();

      //predpis pro spocitani jednotkove ceny
      base.CalcPrice(inSelectedCurrency, inCountry, inAmount, cartAmount, ref priceCalculator);

      bool AdjustAtEnd = inSelectedCurrency.ProductPriceAdjustSetting != null && inSelectedCurrency.ProductPriceAdjustSetting.AdjustEnabled;
      bool adjusted = false, hasComponents = false, executeAdjusting = false;

      // With OnlyForAction set, adjusting runs only when an ACTION discount applies or the price
      // type is PRODUCTACTION; otherwise executeAdjusting stays false.
      if (AdjustAtEnd && inSelectedCurrency.ProductPriceAdjustSetting.OnlyForAction) {
        Discount tmpDiscount = _AllProductDiscounts.GetApplicableDiscount(EnumDiscountType.ACTION);
        executeAdjusting = tmpDiscount != null || _PriceType == EnumBasicPriceType.PRODUCTACTION;
      }

      // A fixed assembly with no default components has its base price adjusted up front, and
      // adjusted = true skips the end adjustment.
      if (AdjustAtEnd && //pokud je povoleno zaokrouhlovani
          Product.Product.Type == (int)EnumProductType.ASSEMFIXED && //pokud jde o sestavu
          Product.Product.DefaultComponentsInGroups.Count <= 0//pokud sestava nema default component
            ) {
        if (CalcLog != null) CalcLog.AddPrefix("Adjusting assembly without components");
        _AmountPartBasePrice = priceCalculator.AdjustProductPrice(_AmountPartBasePrice, executeAdjusting);
        if (CalcLog != null) CalcLog.RemovePrefix();
        adjusted = true;
      }
      //spocitani jednotkove ceny produktu

      _UnitPrice = _AmountPartBasePrice.Copy();
      _UnitPriceWithoutProps = _AmountPartBasePrice.Copy();

      // The calculator's base is the same object that is passed in as the price to calculate.
      priceCalculator.BasePrice = _UnitPriceWithoutProps;
      priceCalculator.ExtraPays = base.GetExtraPay();
      _UnitPriceWithoutProps = priceCalculator.CalcPrice(_UnitPriceWithoutProps, EnumCalculationLevel.UNIPRICEWITHPROPS);

      Log("Unit price without components", _UnitPriceWithoutProps, null);

      //spocitani cen jednotlivych slozek
      _ComponentsPrice = _UnitPrice.GetEmpty();

      if (_Components.Count > 0) {
        hasComponents = true;
        if (CalcLog != null)  CalcLog.AddPrefix("Components");
        for (int i = 0; i < _Components.Count; i++) {
          // With the ASSEMBLYAMOUNT setting, count 2 and cart amount 5 give 10 for the component's
          // amount pricing, yet the price added below is scaled by 2 only.
          double amountOfComponent = _Components[i].Count;

          if (_BusinessCore.PriceModule.AmountOfComponentForAmountPrice == EnumAmountOfComponentForAmountPrice.ASSEMBLYAMOUNT)
            amountOfComponent = _Components[i].Count * cartAmount;

          //pokud to neni nastaveno, tak se komponenta pocita s DPH cisloho produkty
          // pokud se komponenta pocita s jinym DPH, nez assembly, tak to includeVAT bere PriceModul -> GetReferencedPrice
          if (!AssemblyIDVATRate.Equals(_Product.Product.IDVATRate))
            _Components[i].ComponentPrices.AssemblyIDVATRate = AssemblyIDVATRate;
          _Components[i].CalcLog = CalcLog;
          _Components[i].RecalculateCompPrice(amountOfComponent);
          CalcPrice cpTmp = _Components[i].ComponentPrices.AmountPartBasePrice.Copy();

          // A component price of 50 with count 2 adds 100, and the same cpTmp object is added to
          // both sums.
          cpTmp.Multiply(_Components[i].Count);

          _UnitPrice.Add(cpTmp);
          _ComponentsPrice.Add(cpTmp);

          //discounts
          for (int j = 0; j < _Components[i].ComponentPrices.CalcDiscounts.Count; j++) {
            // A new CalcDiscount is built so that scaling it by the component count leaves the
            // component's own discount unchanged.
            CalcDiscount cd = new CalcDiscount(_BusinessCore,
                                              _Components[i].ComponentPrices.CalcDiscounts[j].Currency,
                                              _Components[i].ComponentPrices.CalcDiscounts[j].CountryVatRate,
                                              _Components[i].ComponentPrices.CalcDiscounts[j].Discount
                                              );
            cd.Value = _Components[i].ComponentPrices.CalcDiscounts[j].Value;
            cd.ValueWithVat = _Components[i].ComponentPrices.CalcDiscounts[j].ValueWithVat;
            cd.Multiply(_Components[i].Count);
            CalcDiscounts.Add(cd);
          }

        }
        if (CalcLog != null) CalcLog.RemovePrefix();
        Log("Unit price (before discount) with components (incl. their discounts)", _UnitPrice, null);
      }
      // Copied so that the discount pass cannot alter _ComponentsPrice; without components it
      // remains an empty price.
      _ComponentsPriceWithDiscount = _ComponentsPrice.Copy();

      if (hasComponents) {
        priceCalculator.BasePrice = SetBaseComponentsPriceForCalculator();
        if (CalcLog != null) CalcLog.AddPrefix("ComponentsSum");
        _ComponentsPriceWithDiscount = priceCalculator.CalcPrice(_ComponentsPriceWithDiscount, EnumCalculationLevel.UNIPRICEWITHPROPS);
        if (CalcLog != null) CalcLog.RemovePrefix();
      }

      // These three inputs must be set before the UNITPRICE pass, and ExtraPays now includes the
      // component extra pays, unlike the earlier pass.
      priceCalculator.BuingPrice = GetBuyingPriceWithMinimalDiscount();
      priceCalculator.ExtraPays = GetExtraPay();
      priceCalculator.BasePrice = SetBaseTotalPriceForCalculator();
      if (CalcLog != null) CalcLog.AddPrefix("WithComponents");
      _UnitPrice = priceCalculator.CalcPrice(_UnitPrice, EnumCalculationLevel.UNITPRICE);
      if (CalcLog != null) CalcLog.RemovePrefix();

      _UnitPriceWithProps = _UnitPrice;
      if (CalcLog != null) CalcLog.AddPrefix("WithProps");
      _UnitPriceWithProps = priceCalculator.CalcPrice(_UnitPriceWithProps, EnumCalculationLevel.UNIPRICEWITHPROPS);
      Log("Unit price with components", _UnitPriceWithProps, null);

      // Taken before the end adjustment, so it compares the unadjusted final price with the base
      // price.
      bool equals = _UnitPriceWithProps.Equals(_AmountPartBasePrice);

      // Only products that are not fixed assemblies reach the end adjustment here, and only if
      // nothing was adjusted earlier.
      if (!adjusted && AdjustAtEnd) {
        if (Product.Product.Type != (int)EnumProductType.ASSEMFIXED) {
          _UnitPriceWithProps = priceCalculator.AdjustProductPrice(_UnitPriceWithProps, executeAdjusting);
          adjusted = true;
        } else
          //pro konfigurovatelnou sestavu se nezapouzdi neni nutne
          Log("Adjusting disabled for configurable assembly");
      }
      if (CalcLog != null) CalcLog.RemovePrefix();

      //hack pro aby se nam zaokrouhlovala zaokrouhlava cena, pokud se jedna o assambly a nastavovali se komponenty
      //jinak by totiz na nabidce se v ceniku uvedla 4 451 KČ
      if (equals && (_UnitPriceWithProps.IsAdjustedValue || _UnitPriceWithProps.IsAdjustedValueWithVat)) {
        if (CalcLog != null) CalcLog.AddPrefix("BasePrice");
        _AmountPartBasePrice = priceCalculator.AdjustProductPrice(_AmountPartBasePrice, false);
        if (CalcLog != null) CalcLog.RemovePrefix();
      }


      //cena v zakladni mene
      if (CalcLog != null) CalcLog.AddPrefix("CatPrice");
      // CatPrice receives the combined extra pays set at step 196, then is rounded at the level
      // configured for UNIPRICEWITHPROPS.
      CatPrice = PriceCalculator.ApplyExtraPay(CatPrice, EnumCalculationLevel.UNIPRICEWITHPROPS, priceCalculator.ExtraPays);
      CatPrice = priceCalculator.RoundPrice(_BusinessCore.PriceModule.GetPriceCalculationLevel(EnumCalculationLevel.UNIPRICEWITHPROPS), CatPrice);

      if (AdjustAtEnd) { //Poradi akci je -> vlastimi/globální -> produkt -> rosireni nastaveni (bud chovani seznamu cen nebo cen akci/prodejnich cen
        //pokud se jedna o sesatvu, kde cena komponent by nebyla zaokrouhlovana, protoze oni nemaji tu monzost
        //a nemaji vlastni slevy
        //pokud jde o komnfigurovatelnou sestavu
        //U konfiguratelne ja zaokrohlovani vsude, protoze komponenty nemuzou itemprice
        if (adjusted && !CatPrice.Currency.ProductPriceAdjustSetting.OnlyForAction) {
          CatPrice = priceCalculator.AdjustProductPrice(CatPrice, false);
        }
      }
      Log("CatPrice", CatPrice, null);

      if (CalcLog != null) CalcLog.RemovePrefix();

      _PackingPrice = _UnitPriceWithProps.Copy();
      // A unit price of 12 with 6 pieces per package gives 72; otherwise the packing price equals
      // the unit price.
      if (Product.Product.OnlySellWholePackages && Product.Product.PiecesInPackage > 0) _PackingPrice.Multiply(Product.Product.PiecesInPackage);
    }
  }
}
