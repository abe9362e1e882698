/*
 * Enforces the "product_count" restriction by counting all products at initialization and throwing
 * once additions push the count past the limit. It can be built synchronously, where the base
 * constructor runs the overridden Init, or through CreateAsync, which uses the parameterless
 * constructor and then InitAsync.
 */
using System;
using System.Threading.Tasks;

using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer {
  public class MaxProductCountRestrictionValidator : MaxCountRestrictionValidator {
    public MaxProductCountRestrictionValidator( BusinessCore core)
      : base(core, "product_count") {
    }

    /// <summary>
    /// Skips Init, so an instance made here has no limit or counts until InitAsync runs, as
    /// CreateAsync does.
    /// </summary>
    protected MaxProductCountRestrictionValidator()
      : base("product_count") { }

    public static async Task<MaxProductCountRestrictionValidator> CreateAsync(BusinessCore core) {
      MaxProductCountRestrictionValidator validator = new MaxProductCountRestrictionValidator();
      await validator.InitAsync(core);
      return validator;
    }

    protected virtual ProductCollection GetProductCollection(BusinessCore core) {
      return new ProductCollection(core, "AllProducts");
    }

    protected override void Init(BusinessCore core) {
      base.Init(core);
      this.OriginalCount = GetProductCollection(core).Count;
    }

    protected override async Task InitAsync(BusinessCore core) {
      await base.InitAsync(core);
      this.OriginalCount = await GetProductCollection(core).GetCountAsync();
    }

    public override void IncAddedCount(BaseBusinessObject obj) {
      base.IncAddedCount(obj);

      // AddedCount is incremented before the check and stays incremented when this throws. With a
      // limit of 100 and 100 existing products, the first addition gives 101 and throws; a limit
      // of zero or below never throws.
      if (!this.IsValid()) throw new EDisabledByRestriction(string.Format("Překročen max. povolený počet produktů. Nyní: {0}, povoleno: {1}", this.CurrentCount, this.MaxAllowedCount));
    }


    public override void OnEdited(BaseBusinessObject obj) {
      base.OnEdited(obj);
    }
  }
}
