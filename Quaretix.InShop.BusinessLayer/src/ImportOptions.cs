/*
 * Holds the settings for an import: per-object-type UID mapping lists, the handling mode for
 * missing referenced keys such as price lists, currencies, languages, countries, VAT rates,
 * properties and storerooms, and the merge mode for duplicate XML records. GetInshopUID translates
 * external IDs through the mapping list for the given type. GetMissingKeyImportMode picks the
 * handling mode from the pair of item type and key type.
 */
using System.Collections.Generic;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
  public class ImportOptions
  {
    public Dictionary<ISObjectTypeEnum, ISObjectMappingList> ISObjectsMappings { get; set; }

    public bool MarkLevelPathAsMainInlevel { get; internal set; }

    /// <summary>
    /// Falls back to the external UID when there are no mappings at all or none for this type;
    /// otherwise the list decides, and it may return an empty string.
    /// </summary>
    public string GetInshopUID(ISObjectTypeEnum isObjectType, string externalUID)
    {
      if (ISObjectsMappings != null)
      {
        ISObjectMappingList mappings = null;
        if (ISObjectsMappings.TryGetValue(isObjectType, out mappings))
        {
          return mappings.GetInshopUID(externalUID);
        }
      }
      return externalUID;
    }

    /// <summary>
    /// Every missing-key mode starts as ERROR, and duplicate merging starts as NONE.
    /// </summary>
    public MissingKeyImportMode PriceListMissingMode { get; set; } = MissingKeyImportMode.ERROR;
    public MissingKeyImportMode CurrencyMissingMode { get; set; } = MissingKeyImportMode.ERROR;
    public MissingKeyImportMode LanguageMissingMode { get; set; } = MissingKeyImportMode.ERROR;
    public MissingKeyImportMode CountryMissingMode { get; set; } = MissingKeyImportMode.ERROR;
    public MissingKeyImportMode VATRateMissingMode { get; set; } = MissingKeyImportMode.ERROR;
    public MissingKeyImportMode PropertyMissingMode { get; set; } = MissingKeyImportMode.ERROR;
    public MissingKeyImportMode StoreroomMissingMode { get; set; } = MissingKeyImportMode.ERROR;

    public DuplicateXmlRecordMergeMode DuplicateRecordsMergeMode { get; set; } = DuplicateXmlRecordMergeMode.NONE;

    /// <summary>
    /// Item types with their own branch use only the keys listed there. For example, a Price with a
    /// Language key matches no rule in the Price branch and returns defMode. Any other item type
    /// falls into the last branch, which handles Currency, Country, VATRate and Language keys; a
    /// PriceList, Property or Storeroom key there also returns defMode.
    /// </summary>
    internal MissingKeyImportMode GetMissingKeyImportMode(System.Type itemType, System.Type keyType, MissingKeyImportMode defMode)
    {
      if (itemType == typeof(Price))//price
      {
        if (keyType == typeof(PriceList)) return PriceListMissingMode;
        if (keyType == typeof(Currency)) return CurrencyMissingMode;
      }
      else if (itemType == typeof(ProductBaseLangAttrs))//produbctBaseLangAttrs
      {
        if (keyType == typeof(Language)) return LanguageMissingMode;
      }
      else if (itemType == typeof(LevelLangAttrs))//LevelLangAttrs
      {
        if (keyType == typeof(Language)) return LanguageMissingMode;
      }
      else if (itemType == typeof(ProductPropertyRefinement))//ProductProperty
      {
        if (keyType == typeof(Property)) return PropertyMissingMode;
      }
      else if (itemType == typeof(LanguageAttrs))//city lang attrs
      {
        if (keyType == typeof(Language)) return LanguageMissingMode;
      }
      else if (itemType == typeof(CountryVATRate))
      {
        if (keyType == typeof(VATRate)) return VATRateMissingMode;
        if (keyType == typeof(Country)) return CountryMissingMode;
      }
      else if (itemType == typeof(PropertyTextValueLangAttrs))//property text value lang attrs
      {
        if (keyType == typeof(Language)) return LanguageMissingMode;
      }
      else if (itemType == typeof(ProductInStoreroom))
      {
        if (keyType == typeof(Storeroom)) return StoreroomMissingMode;
      }
      else
      {
        if (keyType == typeof(Currency)) return CurrencyMissingMode;
        if (keyType == typeof(Country)) return CountryMissingMode;
        if (keyType == typeof(VATRate)) return VATRateMissingMode;
        if (keyType == typeof(Language)) return LanguageMissingMode;
      }

      return defMode;
    }
  }
}
