/*
 * Builds a filtered, pageable list of accounts for the business layer. The IDRole and
 * AccountBuiltIn setters write each condition into two filter trees, DynamicSql and ViewFilter,
 * and InAccountGroup goes through the generic filter helpers. AddBasicConditions adds a fixed
 * username exclusion to both trees, on top of the base conditions. Items come back as Account
 * objects by index, and processing reasons for an account's personal data holder are loaded on
 * demand through one shared sub-query.
 */
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.GDPR;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class AccountCollection:BasicCollection
	{
        public enum EnumAccountSortTypes
        {
            USERNAME,
            ACCOUNTID
        }

        /// <summary>
        /// Created on the first call to GetAssignedProcessingReasons and reused by every later
        /// call.
        /// </summary>
        private SubQueryPageCollection _assignedReasonsSubQuery;

		public AccountCollection(BusinessCore inpBussinessCore, string inpName): base(inpBussinessCore,inpName)
		{}

		public AccountCollection(BasicCollection inParentCollection): base(inParentCollection)
		{}

        private EnumRole? _IDRole=null;
        
        /// <summary>
        /// Null clears the role filter, and a value filters for equality on the role ID. The filter
        /// is rebuilt only when the new value differs from the stored one.
        /// </summary>
        public EnumRole? IDRole
        {
            get{ return _IDRole;}
            set
            {
                // od 15.2.04 - upravuji filtr kdyz se lisi jen o NULL
                if (_IDRole != value)
                {
                    WhereFilterValue wf;
                    if (value.HasValue)
                    {
                        // The existing RoleID condition is reused if there is one, so repeated
                        // sets update a single condition instead of stacking duplicates.
                        if ((wf = DynamicSql.FilterRoot.IsAppliedConstr("RoleID")) == null) wf = DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("RoleID"));
                        wf.CompareOperator = EnumCompareOperator.equal;
                        wf.Value = (int)value;

                        // ViewFilter gets the same condition as DynamicSql, so the two trees stay
                        // in step.
                        if ((wf = ViewFilter.FilterRoot.IsAppliedConstr("RoleID")) == null) wf = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("RoleID"));
                        wf.CompareOperator = EnumCompareOperator.equal;
                        wf.Value = (int)value;
                    }
                    else
                    {
                        // Clearing removes the condition from both trees. A tree that has no such
                        // condition is left as it is.
                        if ((wf = DynamicSql.FilterRoot.IsAppliedConstr("RoleID")) != null) DynamicSql.FilterRoot.RemoveFilterValue(wf);
                        if ((wf = ViewFilter.FilterRoot.IsAppliedConstr("RoleID")) != null) ViewFilter.FilterRoot.RemoveFilterValue(wf);
                    }
                    _IDRole=value;
                }                
            }
        }



        private bool? _AccountBuiltIn=null;

        /// <summary>
        /// Works like IDRole: true and false become the filter values 1 and 0, and null removes the
        /// AccountBuiltIn condition from both trees.
        /// </summary>
        public bool? AccountBuiltIn
        {
            get { return _AccountBuiltIn; }
            set
            {
                // od 15.2.04 - upravuji filtr kdyz se lisi jen o NULL
                if (_AccountBuiltIn != value)
                {
                    WhereFilterValue wf;
                    if (value.HasValue)
                    {
                        if ((wf = DynamicSql.FilterRoot.IsAppliedConstr("AccountBuiltIn")) == null) wf = DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("AccountBuiltIn"));
                        wf.CompareOperator = EnumCompareOperator.equal;
                        wf.Value = value.Value ? 1 : 0;

                        if ((wf = ViewFilter.FilterRoot.IsAppliedConstr("AccountBuiltIn")) == null) wf = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("AccountBuiltIn"));
                        wf.CompareOperator = EnumCompareOperator.equal;
                        wf.Value = value.Value ? 1 : 0;
                    }
                    else
                    {
                        if ((wf = DynamicSql.FilterRoot.IsAppliedConstr("AccountBuiltIn")) != null) DynamicSql.FilterRoot.RemoveFilterValue(wf);
                        if ((wf = ViewFilter.FilterRoot.IsAppliedConstr("AccountBuiltIn")) != null) ViewFilter.FilterRoot.RemoveFilterValue(wf);
                    }
                    _AccountBuiltIn = value;
                }
            }
        }

        private AccountGroup _InAccountGroup=null;

        /// <summary>
        /// Unlike IDRole and AccountBuiltIn, the setter always rewrites the condition, even when
        /// the same group is assigned again.
        /// </summary>
        public AccountGroup InAccountGroup
        {
            get { return _InAccountGroup; }
            set
            {
                _InAccountGroup = value;

                if (value != null)
                    this.setFilterCondition("AccountGroupID", value.IDAccountGroup);
                else
                    this.removeFilterCondition("AccountGroupID");
            }
        }

        /// <summary>
        /// Besides the base conditions, accounts whose username matches the pattern PROTOTYP% are
        /// left out. For example, a username starting with PROTOTYP is excluded, while other
        /// usernames pass.
        /// </summary>
        protected override void AddBasicConditions()
        {
            base.AddBasicConditions();
            FilterBindOperator fbo = ViewFilter.FilterRoot.AddFilterOperator(EnumBindOperator.and);
            WhereFilterValue owf=fbo.AddFilterValue(_BusinessCore.Config.GetConstraint("AccountUsername"));
            owf.CompareOperator=EnumCompareOperator.notLike;
            owf.Value="PROTOTYP%";
            fbo=DynamicSql.FilterRoot.AddFilterOperator(EnumBindOperator.and);
            owf=fbo.AddFilterValue(_BusinessCore.Config.GetConstraint("AccountUsername"));
            owf.CompareOperator=EnumCompareOperator.notLike;
            owf.Value="PROTOTYP%";
        }
        internal override MicroCore.BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Users.Accounts.Account;
        }
        
        public Account this[int index]
        {
            get
            {
                return (Account) GetObject(index);
            }
        }

        /// <summary>
        /// enableCache takes effect only on the call that creates the sub-query, and later calls
        /// ignore it. personalDataHolder must not be null because its ID is read. The result is
        /// null when the sub-query returns something other than an
        /// AssignedProcessingReasonCollection.
        /// </summary>
        public AssignedProcessingReasonCollection GetAssignedProcessingReasons(int index, PersonalDataHolder personalDataHolder, bool enableCache)
        {
            if (_assignedReasonsSubQuery == null)
            {
                _assignedReasonsSubQuery = new SubQueryPageCollection(this, typeof(AssignedProcessingReasonCollection), "IDPersonalDataHolder");
                // The sub-query is keyed by IDPersonalDataHolder, and that same ID is the value
                // looked up below.
                _assignedReasonsSubQuery.InPropertyIndex="IDPersonalDataHolder";
                _assignedReasonsSubQuery.CacheEnabled = enableCache;
            }

            BasicCollection result = _assignedReasonsSubQuery.FindValuesByID(personalDataHolder.IDPersonalDataHolder, index);
            return result as AssignedProcessingReasonCollection;
        }
    }
}
