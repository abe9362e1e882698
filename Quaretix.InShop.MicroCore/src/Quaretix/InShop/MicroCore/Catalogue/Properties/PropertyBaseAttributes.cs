using System;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.MicroCore.Catalogue.Properties
{
	/// <summary>
	/// Value ranges and defaults shared by a property and its refinements.
	/// IDPropertyBase is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class PropertyBaseAttributes : BaseAttributes
	{
		public int IDPropertyBase = int.MinValue;
		public short Type = 0;
		public int IDDefaultPropertyTextValue = int.MinValue;
		public bool DefaultBool = false;
		public double DefaultNumber = int.MinValue;
		public DateTime DefaultDate = DBEngine.DATETIME_NULL_VALUE;
		public double NumberFrom = int.MinValue;
		public double NumberTo = int.MinValue;
		public double NumberStep = int.MinValue;
		public DateTime DateFrom = DBEngine.DATETIME_NULL_VALUE;
		public DateTime DateTo = DBEngine.DATETIME_NULL_VALUE;
		public double DateStep = int.MinValue;
		public double InitialCharge = int.MinValue;
		public double IntervalStep = int.MinValue;
		public double IntervalStepExtraCharge = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDPropertyBase;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDPropertyBase = Value;
		}
	}
}
