/*
 * Collection of packing intervals, sorted by the configured MinIntervalValue constraint, with a
 * lookup that finds the first interval containing an amount.
 */
using System.Data.SqlClient;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
	public class PackingIntervalCollection : BasicCollection
	{
		public PackingIntervalCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner):base(inpBussinessCore, inpName, Owner){}
		
		public PackingIntervalCollection(BasicCollection inParentCollection):base(inParentCollection){}

		internal override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Bases.BaseModule;
		}

		public PackingInterval this[int index] { get { return (PackingInterval)GetObject(index); } }

		/// <summary>
		/// With Floor true the match is Minimum &lt;= Amount &lt; Maximum; with Floor false it is
		/// Minimum &lt; Amount &lt;= Maximum. For intervals 0–5 and 5–10 and Amount 5, true returns
		/// the second interval and false the first. The first match wins, and null is returned if
		/// none matches.
		/// </summary>
		public PackingInterval FindPackingInterval(double Amount, bool Floor)
		{
			for(int i=0; i<this.Count; i++)
			{
				if(Floor == true)
				{
					if (this[i].Minimum <= Amount && this[i].Maximum > Amount)
						return this[i];
				}
				else
				{
					if (this[i].Minimum < Amount && this[i].Maximum >= Amount)
						return this[i];
				}
			}

			return null;
		}

        protected override void AddBasicConditions()
        {
            // The same ordering is added to both the SQL query and the view filter.
            this.DynamicSql.Ordering.Add(
                new Ordering(_BusinessCore.Config.GetConstraint("MinIntervalValue")));
            this.ViewFilter.Ordering.Add(
                new Ordering(_BusinessCore.Config.GetConstraint("MinIntervalValue")));
        }
	}
}
