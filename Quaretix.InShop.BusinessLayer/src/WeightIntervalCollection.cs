/*
 * Typed collection of weight intervals that finds the band containing an amount.
 * AddBasicConditions sorts both the query and the view by the configured MinIntervalValue
 * constraint, and this sets the order in which FindWeightInterval returns its first match.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
  public class WeightIntervalCollection : BasicCollection
  {
     public WeightIntervalCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner) { }
     public WeightIntervalCollection(BasicCollection inParentCollection) : base(inParentCollection) { }

    internal override BaseModule Get_Module() { return _BusinessCore.MicroCore.Bases.BaseModule; }

    public new WeightInterval this[int index]
    { get { return (WeightInterval)GetObject(index); } }

    /// <summary>
    /// With Floor true the test is Minimum &lt;= Amount &lt; Maximum, and with false it is Minimum
    /// &lt; Amount &lt;= Maximum. For bands 0–1 and 1–2 and Amount 1, true returns the second band
    /// and false the first. Returns null when no band matches.
    /// </summary>
    public WeightInterval FindWeightInterval(Double Amount, Boolean Floor)
    {
      for (int i = 0; i < Count; i++)
      {
        if (Floor)
        {
          if (this[i].Minimum <= Amount && this[i].Maximum > Amount) return this[i];
        }
        else
        {
          if (this[i].Minimum < Amount && this[i].Maximum >= Amount) return this[i];
        }
      }
      return null;
    }

    protected override void AddBasicConditions()
    {
      DynamicSql.Ordering.Add(new Ordering(_BusinessCore.Config.GetConstraint("MinIntervalValue")));
      ViewFilter.Ordering.Add(new Ordering(_BusinessCore.Config.GetConstraint("MinIntervalValue")));
    }

  }
}
