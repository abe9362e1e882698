/*
 * Holds the global options of the order gift module and moves them to and from the ORDERGIFTMODULE
 * settings section, under its BASIC and LIMITATIONS subsections. Load reads each value with a cast
 * and fills in defaults for empty sign names, while Save writes every property back and then
 * commits the section. The manufacturer list is stored as a single semicolon-separated string and
 * is split on load. The Has… and CanShowAllRanges helpers sum up the loaded flags, so they are
 * meaningful only after Load has run or the properties have been set.
 */
using System;
using System.Linq;

namespace Quaretix.InShop.BusinessLayer.OrderGifts
{
  public class OrderGiftSetting
  {
    public bool Enabled { get; set; }
    public bool OnlyForMarkedProducts { get; set; }
    public string EnablingSign { get; set; }
    public bool DisableForMarkedProducts { get; set; }
    public string DisablingSign { get; set; }
    public bool DisableForProductsWithDiscount { get; set; }
    public double MaxProductDiscount { get; set; }
    public bool ProductsWithSignNotInLimit { get; set; }
    public string ProductSignNotInLimit { get; set; }
    public bool ProductsWithDiscountNotInLimit { get; set; }
    public double MaxProductDiscountForLimit { get; set; }
    /// <summary>
    /// Null unless the stored semicolon list was non-empty when Load ran.
    /// </summary>
    public string[] OnlyForManufacturers { get; set; }
    public bool DisableForDealers { get; set; }

    public bool DisableForCustomersWithDiscount { get; set; }
    public double MaxPersonalDiscount { get; set; }
    public bool DisableForAccountGroups { get; set; }
    /// <summary>
    /// Stored under the key "ExcludeAccountGroups", which is not the property's name.
    /// </summary>
    public string ExcludedAccountGroups { get; set; }

    public bool EnableGiftFromPreviousRange { get; set; }
    public bool UnionCurrentAndPrevRanges { get; set; }
    /// <summary>
    /// Read through toEnumShowRangesMode, so the stored value may be either the enum or its name as
    /// text.
    /// </summary>
    public EnumShowRangesMode ShowPrevRanges { get; set; }
    public EnumShowRangesMode ShowNextRanges { get; set; }


    public void Load(BusinessCore core)
    {
      // If the section is missing, only Enabled is set (to false) and every other property keeps
      // its current value.
      var sec = core.GetGlobalSettSection("ORDERGIFTMODULE");
      if (sec != null)
      {
        const string inBasicSec = "BASIC";

        // Unboxing a missing bool or double value throws NullReferenceException, which is turned
        // into a general Exception; missing string values just become null.
        try {
          Enabled = (bool)sec.FindValue(inBasicSec, "ModuleEnabled");
          EnableGiftFromPreviousRange = (bool)sec.FindValue(inBasicSec, "EnableGiftFromPreviousRange");
          ShowPrevRanges = toEnumShowRangesMode(sec.FindValue(inBasicSec, "ShowPrevRanges"));
          ShowNextRanges = toEnumShowRangesMode(sec.FindValue(inBasicSec, "ShowNextRanges"));
          UnionCurrentAndPrevRanges = (bool)sec.FindValue(inBasicSec, "UnionCurrentAndPrevRanges");

          const string inLimSec = "LIMITATIONS";
          OnlyForMarkedProducts = (bool)sec.FindValue(inLimSec, "OnlyForMarkedProducts");
          EnablingSign = (string)sec.FindValue(inLimSec, "EnablingSign");
          // An empty or missing sign name falls back to "SIGN1"; the same rule applies to the
          // other two sign names below.
          if (string.IsNullOrEmpty(EnablingSign))
            EnablingSign = "SIGN1";
          DisableForMarkedProducts = (bool)sec.FindValue(inLimSec, "DisableForMarkedProducts");
          DisablingSign = (string)sec.FindValue(inLimSec, "DisablingSign");
          if (string.IsNullOrEmpty(DisablingSign))
            DisablingSign = "SIGN1";
          DisableForProductsWithDiscount = (bool)sec.FindValue(inLimSec, "DisableForProductsWithDiscount");
          MaxProductDiscount = (double)sec.FindValue(inLimSec, "MaxProductDiscount");
          ProductsWithSignNotInLimit = (bool)sec.FindValue(inLimSec, "ProductsWithSignNotInLimit");
          ProductSignNotInLimit = (string)sec.FindValue(inLimSec, "ProductSignNotInLimit");
          if (string.IsNullOrEmpty(ProductSignNotInLimit))
            ProductSignNotInLimit = "SIGN1";
          ProductsWithDiscountNotInLimit = (bool)sec.FindValue(inLimSec, "ProductsWithDiscountNotInLimit");
          MaxProductDiscountForLimit = (double)sec.FindValue(inLimSec, "MaxProductDiscountForLimit");
          DisableForDealers = (bool)sec.FindValue(inLimSec, "DisableForDealers");
          DisableForCustomersWithDiscount = (bool)sec.FindValue(inLimSec, "DisableForCustomersWithDiscount");
          MaxPersonalDiscount = (double)sec.FindValue(inLimSec, "MaxPersonalDiscount");
          DisableForAccountGroups = (bool)sec.FindValue(inLimSec, "DisableForAccountGroups");
          ExcludedAccountGroups = (string)sec.FindValue(inLimSec, "ExcludeAccountGroups");

          string onlyForManuf = (string)sec.FindValue(inLimSec, "OnlyForManufacturers");
          // When the stored list is empty, OnlyForManufacturers is not assigned and keeps its
          // earlier value.
          if (!String.IsNullOrEmpty(onlyForManuf)) {
            OnlyForManufacturers = onlyForManuf.Split(new[] { ';' });
          }
        } catch (NullReferenceException) {
          throw new Exception("Chyba instalace, chybí konfigurační parametr v sekci ORDERGIFTMODULE");
        }

      }
      else
        this.Enabled = false;
    }

    /// <summary>
    /// Convert value to EnumShowRangesMode. Enum or string is allowed
    /// </summary>
    /// <param name="value">value to convert</param>
    /// <returns>EnumShowRangesMode</returns>
    private EnumShowRangesMode toEnumShowRangesMode(object value) {
      // Returns DISABLED for null, for values of other types and for text that does not parse.
      if (value == null)
        return EnumShowRangesMode.DISABLED;

      if (value is EnumShowRangesMode)
        return (EnumShowRangesMode)value;

      else if (value is string) {
        string valueS = value.ToString();

        EnumShowRangesMode result;
        // Parsing is done on the upper-cased text, so a stored "all" parses as ALL.
        if (Enum.TryParse<EnumShowRangesMode>(valueS.ToUpper(), out result)) {
          return result;
        }
        return EnumShowRangesMode.DISABLED;
      }
      else
        return EnumShowRangesMode.DISABLED;
    }

    public void Save(BusinessCore core)
    {
      var sec = core.GetGlobalSettSection("ORDERGIFTMODULE");
      if (sec == null)
        throw new Exception("Chyba instalace, chybí sekce ORDERGIFTMODULE");

      // The section is prepared before any SetValue call, and nothing is committed until sec.Save
      // at the end.
      sec.PrepareForUpdate();

      const string inBasicSec = "BASIC";
      sec.SetValue(inBasicSec, "ModuleEnabled", this.Enabled, true);
      sec.SetValue(inBasicSec, "EnableGiftFromPreviousRange", this.EnableGiftFromPreviousRange, true);
      sec.SetValue(inBasicSec, "ShowPrevRanges", this.ShowPrevRanges, true);
      sec.SetValue(inBasicSec, "ShowNextRanges", this.ShowNextRanges, true);
      sec.SetValue(inBasicSec, "UnionCurrentAndPrevRanges", this.UnionCurrentAndPrevRanges, true);

      const string inLimSec = "LIMITATIONS";
      sec.SetValue(inLimSec, "OnlyForMarkedProducts", this.OnlyForMarkedProducts, true);
      sec.SetValue(inLimSec, "EnablingSign", this.EnablingSign, true);

      sec.SetValue(inLimSec, "DisableForMarkedProducts", this.DisableForMarkedProducts, true);
      sec.SetValue(inLimSec, "DisablingSign", this.DisablingSign, true);

      sec.SetValue(inLimSec, "DisableForProductsWithDiscount", this.DisableForProductsWithDiscount, true);
      sec.SetValue(inLimSec, "MaxProductDiscount", this.MaxProductDiscount, true);

      sec.SetValue(inLimSec, "ProductsWithSignNotInLimit", this.ProductsWithSignNotInLimit, true);
      sec.SetValue(inLimSec, "ProductSignNotInLimit", this.ProductSignNotInLimit, true);
      sec.SetValue(inLimSec, "ProductsWithDiscountNotInLimit", this.ProductsWithDiscountNotInLimit, true);
      sec.SetValue(inLimSec, "MaxProductDiscountForLimit", this.MaxProductDiscountForLimit, true);

      sec.SetValue(inLimSec, "DisableForDealers", this.DisableForDealers, true);
      sec.SetValue(inLimSec, "DisableForCustomersWithDiscount", this.DisableForCustomersWithDiscount, true);
      sec.SetValue(inLimSec, "MaxPersonalDiscount", this.MaxPersonalDiscount, true);
      sec.SetValue(inLimSec, "DisableForAccountGroups", this.DisableForAccountGroups, true);
      sec.SetValue(inLimSec, "ExcludeAccountGroups", this.ExcludedAccountGroups, true);

      // Joined with ';' to match the split in Load, so ["A","B"] is stored as "A;B" and read back
      // as two items; a null list is stored as an empty string.
      if (OnlyForManufacturers != null)
        sec.SetValue(inLimSec, "OnlyForManufacturers", String.Join(";", OnlyForManufacturers), true);
      else
        sec.SetValue(inLimSec, "OnlyForManufacturers", String.Empty, true);

      sec.Save();
    }

    public bool HasOrderRelatedCondition()
    {
      // True when any product-based filter is on, including a non-empty manufacturer list.
      return OnlyForMarkedProducts || DisableForMarkedProducts ||
          DisableForProductsWithDiscount || (OnlyForManufacturers != null && OnlyForManufacturers.Length > 0);
    }

    public bool HasCustomerRelatedCondition()
    {
      // Because && binds tighter than ||, the account group test counts only when the exclusion
      // list is also non-empty.
      return DisableForDealers || DisableForCustomersWithDiscount ||
          DisableForAccountGroups && !String.IsNullOrEmpty(ExcludedAccountGroups);
    }

    /// <summary>
    /// True only when both the previous and the next ranges are set to ALL.
    /// </summary>
    public bool CanShowAllRanges() {
      return ShowPrevRanges == EnumShowRangesMode.ALL && ShowNextRanges == EnumShowRangesMode.ALL;

    }
  }
}
