/*
 * Limits how many distinct price lists one product's prices may use, per the "usedpricelist_count"
 * restriction. The constructor loads the shared restriction table if needed and reads the limit.
 * The limit stays -1 in demo mode, when the entry is missing, or when the value cannot be
 * converted. GetIsValid holds the check for both IsValid and Validate, returning the result with
 * the product and the count so Validate can build its message.
 */
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
    public class PricesCollectionValidator : ICollectionValidator
    {
        public int MaxAllowedCount { get; set; }
        public PricesCollectionValidator(BusinessCore core)
        {
            MaxAllowedCount = -1;
            if (!Global.Restrictions.Loaded)
            {
                Global.Restrictions.LoadData(core.DBEngineMod);
            }
            if (!Global.Restrictions.IsDemo)
            {
                if (Global.Restrictions.Table.ContainsKey("usedpricelist_count"))
                    MaxAllowedCount = Misc.General.StaticFunctions.ConvertToInt(Global.Restrictions.Table["usedpricelist_count"].Value, -1);
            }
        }

        public bool IsValid(BasicCollection collection)
        {
            var validationResult = GetIsValid(collection);
            return validationResult.Result;
        }

        private PricesValidationResult GetIsValid(BasicCollection collection)
        {
            // A limit of zero or below turns the check off.
            if (MaxAllowedCount <= 0)
                return new PricesValidationResult(true, null, 0);
            // Only a PriceCollection owned by a Product is counted. One with another parent
            // passes, while a collection that is not a PriceCollection fails.
            PriceCollection pricelist = collection as PriceCollection;
            // Prices in the same price list count once. Example: prices in lists 1, 1 and 2 give a
            // count of 2, which is valid with a limit of 2.
            HashSet<int> usedPricelists = new HashSet<int>();
            if (pricelist != null)
            {
                if (pricelist.ParentObject is Product)
                {
                    for (int i = 0; i < pricelist.Count; i++)
                    {
                        Price p = pricelist[i];
                        usedPricelists.Add(p.IDPriceList);
                    }
                    var result = usedPricelists.Count <= MaxAllowedCount;

                    return new PricesValidationResult(result, pricelist.ParentObject as Product, usedPricelists.Count);
                }
                else
                    return new PricesValidationResult(true, null, 0);
            }
            else
                return new PricesValidationResult(false, null, 0);
        }

        public void Validate(BasicCollection collection)
        {
            var validationResult = GetIsValid(collection);
            if (!validationResult.Result)
            {
                // A failure without a product happens only for a collection that is not a
                // PriceCollection. In that case IsValid returns false but Validate does not throw.
                if (validationResult.Product != null)
                {
                    throw new Misc.Exceptions.EDisabledByRestriction($"Překročen počet povolených cenových hladin. Aktuální: {validationResult.UsedPriceListsCount}, max povoleno: {MaxAllowedCount}. Produkt UID: '{validationResult.Product.UniqueID}', katalogové číslo: '{validationResult.Product.CatalogueNumber}', "); ;
                }
            }
        }

        private class PricesValidationResult
        {
            public bool Result;
            public Product Product;
            public int UsedPriceListsCount;

            public PricesValidationResult(bool result, Product product, int usedPricelistsCount)
            {
                Result = result;
                Product = product;
                UsedPriceListsCount = usedPricelistsCount;
            }
        }
    }
}
