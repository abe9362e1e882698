/*
 * Enforces the "accountgroup_count" limit on customer groups through MaxCountRestrictionValidator.
 * The starting count comes from the AccountGroups collection with access groups excluded and
 * counts only groups that are not built in. CreateAsync builds the validator through the protected
 * constructor and awaits InitAsync. IncAddedCount then counts each newly added non-access group
 * and throws EDisabledByRestriction once the base check fails.
 */
using System.Threading.Tasks;

namespace Quaretix.InShop.BusinessLayer
{
    public class MaxAccountGroupCountRestrictionValidator : MaxCountRestrictionValidator
    {
        public MaxAccountGroupCountRestrictionValidator(BusinessCore core)
            : base(core, "accountgroup_count")
        {
        }

        protected override void Init(BusinessCore core)
        {
            base.Init(core);
            AccountGroupCollection allItems = new AccountGroupCollection(core, "AccountGroups");
            allItems.ExcludeType = AccountGroup.EnumAccountGroupType.ACCESSGROUP;
            for (int i = 0; i < allItems.Count; i++)
            {
                AccountGroup ag = allItems[i];
                if (!ag.ISObject.BuiltIn)
                    OriginalCount++;
            }
        }

        protected override async Task InitAsync(BusinessCore core)
        {
            await base.InitAsync(core);
            AccountGroupCollection allItems = new AccountGroupCollection(core, "AccountGroups");
            allItems.ExcludeType = AccountGroup.EnumAccountGroupType.ACCESSGROUP;
            // GetCountAsync is awaited again on every iteration of the loop.
            for (int i = 0; i < await allItems.GetCountAsync(); i++)
            {
                AccountGroup ag = (AccountGroup)await allItems.GetObjectAsync(i);
                if (!ag.ISObject.BuiltIn)
                    OriginalCount++;
            }
        }

        /// <summary>
        /// Constructor without a core, used by CreateAsync; InitAsync must run before the validator
        /// is used.
        /// </summary>
        protected MaxAccountGroupCountRestrictionValidator()
            : base("accountgroup_count")
        {
        }

        public static async Task<MaxAccountGroupCountRestrictionValidator> CreateAsync(BusinessCore core)
        {
            var validator = new MaxAccountGroupCountRestrictionValidator();
            await validator.InitAsync(core);
            return validator;
        }

        public override void IncAddedCount(BaseBusinessObject obj)
        {
            AccountGroup ag = obj as AccountGroup;
            if (ag != null)
            {
                // Access groups are skipped here just as they are excluded from the starting
                // count, which keeps the two counts consistent.
                if (ag.Type != (short)AccountGroup.EnumAccountGroupType.ACCESSGROUP)
                {
                    base.IncAddedCount(obj);
                    if (!IsValid())
                        throw new Misc.Exceptions.EDisabledByRestriction(string.Format("Překročen max. povolený počet zákaznických skupin. Nyní: {0}, povoleno: {1}", CurrentCount, MaxAllowedCount));
                }
            }
        }
    }
}
