/*
 * Enforces the "pricelist_count" limit, seeding the base count with the number of price lists in
 * the PriceLists collection. The count is read synchronously in Init, or asynchronously in
 * InitAsync when the validator is built by CreateAsync. Every price list counts, with no type or
 * built-in filter.
 */
using System.Threading.Tasks;

namespace Quaretix.InShop.BusinessLayer
{
    public class MaxPriceListCountRestrictionValidator : MaxCountRestrictionValidator
    {
        public MaxPriceListCountRestrictionValidator(BusinessCore core)
            : base(core, "pricelist_count")
        {
        }

        protected override void Init(BusinessCore core)
        {
            base.Init(core);
            PriceListCollection allItems = new PriceListCollection(core, "PriceLists");
            OriginalCount = allItems.Count;
        }

        protected override async Task InitAsync(BusinessCore core)
        {
            await base.InitAsync(core);
            PriceListCollection allItems = new PriceListCollection(core, "PriceLists");
            OriginalCount = await allItems.GetCountAsync();
        }

        protected MaxPriceListCountRestrictionValidator()
            : base("pricelist_count")
        {
        }

        public static async Task<MaxPriceListCountRestrictionValidator> CreateAsync(BusinessCore core)
        {
            var validator = new MaxPriceListCountRestrictionValidator();
            await validator.InitAsync(core);
            return validator;
        }

        public override void IncAddedCount(BaseBusinessObject obj)
        {
            // Every added object is counted without a type check. Once the base IsValid fails, the
            // exception message carries the current and allowed counts.
            base.IncAddedCount(obj);
            if (!IsValid())
                throw new Misc.Exceptions.EDisabledByRestriction(string.Format("Překročen max. povolený počet ceníků. Nyní: {0}, povoleno: {1}", CurrentCount, MaxAllowedCount));
        }
    }
}
