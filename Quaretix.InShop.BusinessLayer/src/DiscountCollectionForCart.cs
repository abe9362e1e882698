/*
 * Discount collection whose constructors set ClearFromCacheOnError, and whose MinPrice and
 * MaxPrice properties keep a matching view-filter condition in step with a stored bound. Each
 * setter looks up its condition by constraint name and operator: MinPrice uses less-or-equal and
 * MaxPrice greater-or-equal. Setting Int32.MinValue removes the condition. Any other value updates
 * the existing condition or adds a new one built from the configured constraint.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
	public class DiscountCollectionForCart : DiscountCollection
	{
		public DiscountCollectionForCart(BusinessCore inBusinessCore, string Name)
			: base(inBusinessCore, Name)
		{
			ClearFromCacheOnError = true;
		}

		public DiscountCollectionForCart(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner)
		{
			ClearFromCacheOnError = true;
		}

		public DiscountCollectionForCart(BasicCollection inParentCollection)
			: base(inParentCollection)
		{
			ClearFromCacheOnError = true;
		}

		/// <summary>
		/// Int32.MinValue stands for "no bound", so the collection starts without a price
		/// condition.
		/// </summary>
		private double _MinPrice = Int32.MinValue;

		public double MinPrice
		{
			get { return _MinPrice; }
			set
			{
				if (value == Int32.MinValue)
				{
					WhereFilterValue v;
					if ((v = ViewFilter.FilterRoot.IsAppliedConstr("MinPrice", EnumCompareOperator.LE)) != null)
						ViewFilter.FilterRoot.RemoveFilterValue(v);
					_MinPrice = value;
				}
				else
				{
					WhereFilterValue v;
					// An existing condition is reused, so repeated sets change one filter value
					// and don't add duplicates.
					if ((v = (ViewFilter.FilterRoot.IsAppliedConstr("MinPrice", EnumCompareOperator.LE))) != null)
						v.Value = value;
					else
					{
						// No condition exists yet, so one is created from the configured MinPrice
						// constraint and then given its operator and value.
						v = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("MinPrice"));
						v.CompareOperator = EnumCompareOperator.LE;
						v.Value = value;
					}
					_MinPrice = value;
				}
			}
		}

		private double _MaxPrice = Int32.MinValue;

		public double MaxPrice
		{
			get { return _MaxPrice; }
			set
			{
				if (value == Int32.MinValue)
				{
					WhereFilterValue v;
					if ((v = ViewFilter.FilterRoot.IsAppliedConstr("MaxPrice", EnumCompareOperator.GE)) != null)
						ViewFilter.FilterRoot.RemoveFilterValue(v);
					_MaxPrice = value;
				}
				else
				{
					WhereFilterValue v;
					if ((v = ViewFilter.FilterRoot.IsAppliedConstr("MaxPrice", EnumCompareOperator.GE)) != null)
						v.Value = value;
					else
					{
						v = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("MaxPrice"));
						v.CompareOperator = EnumCompareOperator.GE;
						v.Value = value;
					}
					_MaxPrice = value;
				}
			}
		}

	}
}
