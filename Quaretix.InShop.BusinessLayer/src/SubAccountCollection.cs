/*
 * Lists the accounts below one parent account, ordered by username. Both the filter and the
 * ordering are set in the constructor.
 */
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
	public class SubAccountCollection:AccountCollection
	{
        internal SubAccountCollection(BusinessCore inpBussinessCore, string inpName, int IDParentAccount)
            : base (inpBussinessCore, inpName)
		{
			// The parent filter goes into DynamicSql only and not into ViewFilter.
			WhereFilterValue wfv=DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.Constraints["PARENTACCOUNTID"]);
			wfv.Value=IDParentAccount;
			wfv.CompareOperator=EnumCompareOperator.equal;
			
			Ordering order=new Ordering(_BusinessCore.Config.Constraints["ACCOUNTUSERNAME"]);
			
			DynamicSql.Ordering.Add(order);
		}

    }
}
