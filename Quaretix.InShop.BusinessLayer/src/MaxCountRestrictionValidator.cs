using System.Threading.Tasks;
using Quaretix.InShop.Global;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.BusinessLayer {
  public abstract class MaxCountRestrictionValidator : Quaretix.InShop.BusinessLayer.IMaxCountValidator {

    protected string RestrictionName;

    public MaxCountRestrictionValidator(BusinessCore core, string restrictionName) {
      RestrictionName = restrictionName;

      Init(core);
    }

    protected MaxCountRestrictionValidator(string restrictionName) {
      RestrictionName = restrictionName;
    }

    public int MaxAllowedCount { get; set; }

    public int OriginalCount { get; protected set; }

    public int AddedCount { get; private set; }

    public int DeletedCount { get; private set; }

    /// <summary>
    /// Example: 100 originally, 3 added and 1 deleted gives 102.
    /// </summary>
    public int CurrentCount {
      get {
        return OriginalCount + AddedCount - DeletedCount;
      }
    }

    /// <summary>
    /// -1 means no limit. Demo data, a missing key or an unparsable value all leave the limit at
    /// -1.
    /// </summary>
    protected virtual void Init(BusinessCore core) {
      #region Init restrictions
      
      this.MaxAllowedCount = -1;

      // The loaded flag is checked without a lock; two threads may both load the data.
      if (!Restrictions.Loaded) { // pokud nestoji za to cekat na lock. Stoji to za to pakatka v pripade Shop initu
        Restrictions.LoadData(core.DBEngineMod); // nestoji to za to cekat na lock
      }
      
      if (!Restrictions.IsDemo && Restrictions.Table.ContainsKey(RestrictionName))
        this.MaxAllowedCount = Quaretix.InShop.Misc.General.StaticFunctions.ConvertToInt(Restrictions.Table[RestrictionName].Value, -1);
      #endregion

    }

    /// <summary>
    /// Same work as Init; nothing in it is awaited.
    /// </summary>
    protected virtual async Task InitAsync(BusinessCore core) {
      #region Init restrictions

      this.MaxAllowedCount = -1;

      if (!Restrictions.Loaded) { // pokud nestoji za to cekat na lock. Stoji to za to pakatka v pripade Shop initu
        Restrictions.LoadData(core.DBEngineMod); // nestoji to za to cekat na lock
      }

      if (!Restrictions.IsDemo && Restrictions.Table.ContainsKey(RestrictionName))
        this.MaxAllowedCount = Quaretix.InShop.Misc.General.StaticFunctions.ConvertToInt(Restrictions.Table[RestrictionName].Value, -1);
      #endregion

    }

    /// <summary>
    /// A limit of zero or less is treated as no limit, so 0 does not forbid anything.
    /// </summary>
    public bool IsValid() {
      if (this.MaxAllowedCount <= 0) return true;

      return (this.CurrentCount <= this.MaxAllowedCount);
    }

    public virtual void IncAddedCount(BaseBusinessObject obj) {
      this.AddedCount++;
    }

    public virtual void IncDeletedCount(BaseBusinessObject obj) {
      this.DeletedCount++;
    }

    public virtual void OnEdited(BaseBusinessObject obj) {
    }
  }
}
