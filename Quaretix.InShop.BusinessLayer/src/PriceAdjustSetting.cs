/*
 * Holds the rules for adjusting a price: a master switch, VAT flags and a list of price bands,
 * each of which rounds a price and may then subtract an amount. GetAdjustedPrice checks the
 * switch, the minimum price and the VAT flags, then picks the band whose range holds the price,
 * rounds through that band and lets the band decide whether to subtract. Settings come either from
 * a semicolon-separated name=value line, which fills one band, or from global settings
 * subsections: one main subsection per currency plus numbered band subsections, which Save writes
 * back and prunes. MinPrice is reset to the lowest band start whenever the bands are sorted.
 */
using System;
using System.Collections.Generic;

using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.BusinessLayer {
  public class PriceAdjustSetting {
    public bool AdjustEnabled = false;

    public List<BandPriceAdjustSetting> Bands = new List<BandPriceAdjustSetting>();
    /// <summary>
    /// Prices below this are not adjusted; setMinPrice overwrites it with the lowest band's
    /// PriceFrom, or 0 when there are no bands.
    /// </summary>
    public double MinPrice = 2;
    public bool OnlyOnEndPrice = true;
    public bool OnlyForCalculatedPrice = false;
    public bool OnlyForAction = false;
    public bool ApplyOnPriceWithoutVAT = false;
    public bool ApplyOnPriceWithVAT = true;

    public bool RecalculatePriceWithoutVat = true;

    public PriceAdjustSetting() { }

    /// <summary>
    /// A null or empty line keeps the field defaults and leaves Bands empty.
    /// </summary>
    public PriceAdjustSetting(string line)
      : this() {
      if (!string.IsNullOrEmpty(line)) {
        LoadFromString(line);
      }
    }

    /// <summary>
    /// The copy gets its own band list, built from a new band per source band, so it can be
    /// reordered or edited without touching the source; setMinPrice then sorts that list and
    /// replaces the copied MinPrice with the lowest PriceFrom.
    /// </summary>
    public PriceAdjustSetting(PriceAdjustSetting source) {
      this.AdjustEnabled = source.AdjustEnabled;
      this.MinPrice = source.MinPrice;
      this.OnlyForCalculatedPrice = source.OnlyForCalculatedPrice;
      this.OnlyForAction = source.OnlyForAction;
      this.OnlyOnEndPrice = source.OnlyOnEndPrice;
      this.ApplyOnPriceWithoutVAT = source.ApplyOnPriceWithoutVAT;
      this.ApplyOnPriceWithVAT = source.ApplyOnPriceWithVAT;
      this.RecalculatePriceWithoutVat = source.RecalculatePriceWithoutVat;

      this.Bands = new List<BandPriceAdjustSetting>();
      for (int i = 0; i < source.Bands.Count; i++) {
        var source_band = source.Bands[i];
        var band = new BandPriceAdjustSetting(source_band);
        this.Bands.Add(band);
      }
      this.setMinPrice();
    }

    /// <summary>
    /// Runs the same checks that GetAdjustedPrice uses and discards the band that was found.
    /// </summary>
    public bool IsAdjustEnabled(double price, bool IsWithVAT) {
      BandPriceAdjustSetting outBand;
      return isAdjustEnabled(price, IsWithVAT, out outBand);
    }

    public double GetAdjustedPrice(double originalPrice, bool isWithVAT) {
      bool isUsedBigRounding;
      return GetAdjustedPrice(originalPrice, isWithVAT, out isUsedBigRounding);
    }

    /// <summary>
    /// When adjustment applies, the result is the band's rounded price, minus the band's
    /// subtraction if the band allows it; otherwise the original price comes back unchanged and
    /// isUsedBigRounding is false.
    /// </summary>
    public double GetAdjustedPrice(double originalPrice, bool isWithVAT, out bool isUsedBigRounding) {
      BandPriceAdjustSetting band = null;
      if (isAdjustEnabled(originalPrice, isWithVAT, out band)) {
        //base rounding
        double rounded = band.getRoundedPrice(originalPrice, out isUsedBigRounding);
        // Subtraction is judged on the rounded price, not the original, and may depend on whether
        // big rounding was used.
        if (band.IsSubtractEnabled(rounded, isWithVAT, isUsedBigRounding)) {
          return band.getAdjustedPrice(rounded);
        } else
          return rounded;
      } else {
        isUsedBigRounding = false;
        return originalPrice;
      }
    }

    /// <summary>
    /// Replaces any bands with one fresh band. Most keys write into that band, while the switch,
    /// VAT flags, Only* flags and RecalculatePriceWithoutVat go to this object. Pieces with no name
    /// are skipped, and an unknown name makes setValue throw ArgumentException.
    /// </summary>
    public void LoadFromString(string line) {
      string[] values = line.Split(';');
      Bands = new List<BandPriceAdjustSetting>();
      // This band must exist before the loop, because setValue writes to Bands[0].
      Bands.Add(new BandPriceAdjustSetting());
      for (int i = 0; i < values.Length; i++) {
        string value = values[i];
        string[] items = StaticFunctions.SplitNameValue(value);
        if (items.Length == 0)
         continue;
        string key = items[0];
        string val = string.Empty;
        if (items.Length > 1) {
          val = items[1];
        }
        if (!string.IsNullOrEmpty(key))
          setValue(key, val);
      }
      // These checks run after every key is read, so the order of keys in the line does not change
      // the outcome.
      if (Bands[0].SubtractValue == 0.0)
        this.AdjustEnabled = false; //AdjustEnabled := false if subtract value = 0;
      if (!ApplyOnPriceWithoutVAT && !ApplyOnPriceWithVAT)
        AdjustEnabled = false;

    }

    /// <summary>
    /// Sorting first makes Bands[0] the lowest band; for example, bands starting at 50 and 10 give
    /// MinPrice 10.
    /// </summary>
    private void setMinPrice() {
      this.MinPrice = 0.0;
      sortBands();
      if (Bands.Count > 0)
        this.MinPrice = Bands[0].PriceFrom;

    }

    private void sortBands() {
      this.Bands.Sort(compareBands);
    }

    /// <summary>
    /// Orders bands by ascending PriceFrom.
    /// </summary>
    private int compareBands(BandPriceAdjustSetting band1, BandPriceAdjustSetting band2) {
      return band1.PriceFrom.CompareTo(band2.PriceFrom);
    }

    /// <summary>
    /// The cheap guards run before the band search; bandSetting is null whenever false comes back
    /// from a guard, and it may also be null when no band is found.
    /// </summary>
    private bool isAdjustEnabled(double price, bool IsWithVAT, out BandPriceAdjustSetting bandSetting) {
      bandSetting = null;
      if (!this.AdjustEnabled) return false;
      if (price < this.MinPrice) return false; //pod minimem se nemineme
      if (IsWithVAT && !ApplyOnPriceWithVAT) return false;
      if (!IsWithVAT && !ApplyOnPriceWithoutVAT) return false;
      bandSetting = findBandSetting(price);
      if (bandSetting == null) return false;
      bool localUsedBigRounding;
      double bandRounded = bandSetting.getRoundedPrice(price, out localUsedBigRounding);
      return true;
    }

    /// <summary>
    /// Relies on bands sorted by PriceFrom; PriceTo is exclusive. Example: with bands [10,50) and
    /// [100,200) and price 70, the first band misses and its PriceTo 50 is not above 70, so the
    /// scan goes on. The second misses too, since its PriceFrom is 100, and its PriceTo 200 &gt; 70
    /// stops the scan with null, so a price in a gap gets no band.
    /// </summary>
    private BandPriceAdjustSetting findBandSetting(double price) {
      for (int i = 0; i < Bands.Count; i++) {
        BandPriceAdjustSetting band = Bands[i];
        if (band.PriceFrom <= price && band.PriceTo > price)
          return band;
        if (band.PriceTo > price)
          break;
      }
      return null;
    }

    private void setValue(string key, string value) {
      // Keys match case-insensitively; the cases marked compatibility are alternate names for the
      // same setting.
      switch (key.ToLower()) {
        case "enabled":
        case "adjustenabled":
        AdjustEnabled = StaticFunctions.BoolFromString(value, AdjustEnabled);
        break;
        case "minprice":
        MinPrice = StaticFunctions.ConvertToDouble(value);
        // Also sets the single band's lower bound, so that band starts at MinPrice.
        Bands[0].PriceFrom = this.MinPrice;
        break;
        case "subtractvalue":
        Bands[0].SubtractValue = StaticFunctions.ConvertToDouble(value);
        break;
        case "applyonpricewithvat":
        ApplyOnPriceWithVAT = StaticFunctions.BoolFromString(value, this.ApplyOnPriceWithVAT);
        break;
        case "applyonpricewithoutvat":
        ApplyOnPriceWithoutVAT = StaticFunctions.BoolFromString(value, this.ApplyOnPriceWithoutVAT);
        break;
        case "usebaserounding":
        Bands[0].UseBaseRounding = StaticFunctions.BoolFromString(value, Bands[0].UseBaseRounding);
        break;
        case "baserounding":
        Bands[0].BaseRounding = StaticFunctions.ConvertToDouble(value);
        break;
        case "baseroundingtype":
        Bands[0].BaseRoundingType = BandPriceAdjustSetting.strToRoundingType(value, Bands[0].BaseRoundingType);
        break;
        case "ordercondition":
        Bands[0].OrderCondition = BandPriceAdjustSetting.strToPriceAdjustOrderConditionEnum(value, Bands[0].OrderCondition);
        break;
        case "onlyonendprice":
        this.OnlyOnEndPrice = StaticFunctions.BoolFromString(value, this.OnlyOnEndPrice);
        break;
        case "onlyoncalculatedprice": //compatibility
        case "onlyforcalculatedprice":
        this.OnlyForCalculatedPrice = StaticFunctions.BoolFromString(value, this.OnlyForCalculatedPrice);
        break;
        case "onlyforaction": //compatibility
        case "onlyonaction": //compatibility
        this.OnlyForAction = StaticFunctions.BoolFromString(value, this.OnlyForAction);
        break;
        case "recalculatepricewithoutvat":
        this.RecalculatePriceWithoutVat = StaticFunctions.BoolFromString(value, this.RecalculatePriceWithoutVat);
        break;
        case "usebigrounding":
        Bands[0].UseBigRounding = StaticFunctions.BoolFromString(value, Bands[0].UseBigRounding);
        break;
        case "minpriceforbigrounding":
        Bands[0].MinPriceForBigRounding = StaticFunctions.ConvertToDouble(value);
        break;
        case "bigrounding":
        Bands[0].BigRounding = StaticFunctions.ConvertToDouble(value);
        break;
        case "bigroundingtype":
        Bands[0].BigRoundingType = BandPriceAdjustSetting.strToRoundingType(value, Bands[0].BigRoundingType);
        break;
        case "maxbigrounddown":
        Bands[0].MaxBigRoundDown = StaticFunctions.ConvertToDouble(value);
        break;
        case "maxbigroundup":
        Bands[0].MaxBigRoundUp = StaticFunctions.ConvertToDouble(value);
        break;

        default:
        throw new ArgumentException("Unknown PriceAdjustSetting attribute " + key);
      }

    }

    /// <summary>
    /// A missing currency subsection yields null here, and the overload then leaves adjustment
    /// disabled.
    /// </summary>
    public void Load(GlobalSettSection section, string currencyCode) {
      var mainSubSection = section.FindSubSection("PRICEADJUSTFORCURRENCY." + currencyCode);
      this.Load(section, mainSubSection, currencyCode);
    }

    /// <summary>
    /// AdjustEnabled is true only if the main subsection exists and its AdjustEnabled value
    /// converts to true. Each subsection whose code starts with "&lt;currency&gt;.BAND." is loaded
    /// as a band and added to the current list, which setMinPrice then sorts.
    /// </summary>
    public void Load(GlobalSettSection section, GlobalSettSubSection mainSubSection, string currencyCode) {
      this.AdjustEnabled = mainSubSection != null && Convert.ToBoolean(mainSubSection.GetSettValue("AdjustEnabled", false));
      for (int i = 0; i < section.GlobalSettSubSectionCollection.Count; i++) {
        var subSection = section.GlobalSettSubSectionCollection[i];
        if (subSection.SubSectionCode.StartsWith(currencyCode + ".BAND.")) {
          BandPriceAdjustSetting band = new BandPriceAdjustSetting();
          band.Load(subSection);
          Bands.Add(band);
        }
      }
      setMinPrice();
    }

    /// <summary>
    /// Adds one default band only when the list is empty.
    /// </summary>
    public void EnsureBand() {
      if (Bands.Count == 0)
        Bands.Add(new Quaretix.InShop.BusinessLayer.BandPriceAdjustSetting());
    }

    /// <summary>
    /// Writes the switch to the main subsection, creating it if absent, and each band to
    /// "&lt;currency&gt;.BAND.n", with n counting from 1 in list order.
    /// </summary>
    public void Save(string currencyCode, GlobalSettSection section) {
      section.PrepareForUpdate();
      var mainSubSection = section.FindSubSection("PRICEADJUSTFORCURRENCY." + currencyCode);
      if (mainSubSection == null) {
        mainSubSection = section.AddNewSubSection();
        mainSubSection.PrefillValues();
        mainSubSection.SubSectionCode = "PRICEADJUSTFORCURRENCY." + currencyCode;
      }
      mainSubSection.SettGlobalValue("AdjustEnabled", AdjustEnabled);
      // Records the codes written in this call, so the next pass can tell stale band subsections
      // from current ones.
      var Codes = new Dictionary<string, bool>();
      for (int i = 0; i < Bands.Count; i++) {
        string subSectionCode = currencyCode + ".BAND." + (i + 1).ToString();
        var subSection = section.FindSubSection(subSectionCode);
        if (subSection == null) {
          subSection = section.AddNewSubSection();
          subSection.SubSectionCode = subSectionCode;
          subSection.PrefillValues();
        } else
          subSection.PrepareForUpdate();
        Bands[i].Save(subSection);
        Codes.Add(subSectionCode, true);
      }
      //mazani smazanych
      int deleted = 0;
      // Walks backwards so that RemoveAt does not shift entries still to be visited. A band
      // subsection beyond the current count is removed; for example, BAND.4 goes after the list
      // shrinks to three bands.
      for (int i = section.GlobalSettSubSectionCollection.Count - 1; i >= 0; i--) {
        var subSection = section.GlobalSettSubSectionCollection[i];
        if (subSection.SubSectionCode.StartsWith(currencyCode + ".BAND.")) {
          if (!Codes.ContainsKey(subSection.SubSectionCode)) {
            section.GlobalSettSubSectionCollection.RemoveAt(i);
            deleted++;
          }
        }
      }
    }
  }
}
