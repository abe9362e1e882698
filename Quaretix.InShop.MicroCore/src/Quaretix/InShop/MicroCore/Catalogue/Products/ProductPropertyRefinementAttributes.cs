/*
 * Holds how one property is refined for one product, linking IDProduct to IDProperty and carrying
 * its own order, selectability, defaults, number and date ranges, and interval charges. Most
 * fields mirror PropertyAttributes, so a refinement can carry its own value where the property has
 * one.
 */
using System;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.MicroCore.Catalogue.Products
{
	/// <summary>
	/// A property as refined for one product (own ranges, defaults, charges).
	/// IDProductPropertyRefinement is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class ProductPropertyRefinementAttributes : BaseAttributes
	{
		public int IDProductPropertyRefinement = int.MinValue;
		public int IDProduct = int.MinValue;
		public int IDProperty = int.MinValue;
		public int Ordering = int.MinValue;
		public bool Selectable = false;
		/// <summary>
		/// MustChoose is a nullable bool, unlike the plain bool in PropertyAttributes, so null can
		/// stand for no own value, leaving true and false as explicit choices.
		/// </summary>
		public bool? MustChoose;
		public int IDDefaultPropertyTextValue = int.MinValue;
		/// <summary>
		/// DefaultBool is nullable for the same reason; the property's own DefaultBool is a plain
		/// bool that starts false.
		/// </summary>
		public bool? DefaultBool;
		public double DefaultNumber = int.MinValue;
		public DateTime DefaultDate = DBEngine.DATETIME_NULL_VALUE;
		public double NumberFrom = int.MinValue;
		public double NumberTo = int.MinValue;
		public double NumberStep = int.MinValue;
		public DateTime DateFrom = DBEngine.DATETIME_NULL_VALUE;
		public DateTime DateTo = DBEngine.DATETIME_NULL_VALUE;
		public double DateStep = int.MinValue;
		/// <summary>
		/// InitialCharge, IntervalStep and IntervalStepExtraCharge start at int.MinValue converted
		/// to double, -2147483648.0, marking them unset.
		/// </summary>
		public double InitialCharge = int.MinValue;
		public double IntervalStep = int.MinValue;
		public double IntervalStepExtraCharge = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDProductPropertyRefinement;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDProductPropertyRefinement = Value;
		}
	}
}
