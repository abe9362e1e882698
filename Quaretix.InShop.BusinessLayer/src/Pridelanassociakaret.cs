/*
 * Four collections of coupled product cards that differ only in the significance filter each adds.
 * RecommendedProductCollection and RecommendedToProductCollection keep rows whose
 * CoupledProductSignificance constraint equals 3, while SpeciallyRecommendedProductCollection and
 * SpeciallyRecommendedToProductCollection keep rows where it equals 4. Each class passes its four
 * constructors unchanged to CoupledProductCollection, and each returns the same base module from
 * Get_Module. The filter is set in AddBasicConditions, which writes one condition twice: once into
 * the collection's dynamic SQL and once into its view filter, so the collection and its view carry
 * the same restriction.
 */
namespace Quaretix.InShop.BusinessLayer
	{
	#region CoupledProduct-specific collecions

	#region RecommendedProductCollection
	//--------------------------------------------------------------------------------
	public class RecommendedProductCollection : CoupledProductCollection
		{
		/// <summary>
		/// The constructors only pass their arguments to CoupledProductCollection; within this
		/// class the significance filter is added only by AddBasicConditions.
		/// </summary>
		public RecommendedProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner)
			{}

		public RecommendedProductCollection(BasicCollection inParentCollection)
			: base(inParentCollection)
			{}

		public RecommendedProductCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName)
			{}

		public RecommendedProductCollection(BusinessCore inpBussinessCore, MicroCore.ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList)
			{}


		/// <summary>
		/// Vrati Module pro pridruzene karty komoditního katalogu
		/// </summary>
		override internal MicroCore.BaseModule Get_Module()
		{
			// All four collections here return this same BaseModule, so the module does not tell
			// them apart; only the significance value does.
			return _BusinessCore.MicroCore.Bases.BaseModule;
		}



		//--------------------------------------------------------------------------------
		/// <summary>
		/// Prida podminky pro vyber pridruzenych karet recommended.
		/// Ovlivnuje jak Collection tak ViewCollection
		/// </summary>
		protected override void AddBasicConditions()
		{
			// The column is found by the constraint name CoupledProductSignificance in the
			// configuration, not named directly; AddFilterValue returns the new condition, which
			// is then set to compare with Equal.
			Quaretix.InShop.BusinessLayer.DynSql.WhereFilterValue cond = _DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
			cond.CompareOperator = Quaretix.InShop.BusinessLayer.DynSql.EnumCompareOperator.Equal;
			// The value is given as a short, not an int literal, so the condition holds a 16-bit
			// 3.
			cond.Value = (short)3;

			// The same condition is repeated on ViewFilter; without it the view would have no
			// significance restriction while the collection itself is limited to 3.
			cond = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
			cond.CompareOperator = Quaretix.InShop.BusinessLayer.DynSql.EnumCompareOperator.Equal;
			cond.Value = (short)3;
		}
		//--------------------------------------------------------------------------------
		}

	#endregion

	#region RecommendedIntoProductCollection
	//--------------------------------------------------------------------------------
	public class RecommendedToProductCollection : CoupledProductCollection
		{
		/// <summary>
		/// Adds the same significance condition as RecommendedProductCollection, value 3, so the
		/// two classes differ only in type and in the owner or parent they are built with.
		/// </summary>
		public RecommendedToProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner)
			{}

		public RecommendedToProductCollection(BasicCollection inParentCollection)
			: base(inParentCollection)
			{}

		public RecommendedToProductCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName)
			{}

		public RecommendedToProductCollection(BusinessCore inpBussinessCore, MicroCore.ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList)
			{}


		/// <summary>
		/// Vrati Module pro pridruzene karty komoditního katalogu
		/// </summary>
		override internal MicroCore.BaseModule Get_Module()
		{
			// Returns the same shared BaseModule as the other three collections.
			return _BusinessCore.MicroCore.Bases.BaseModule;
		}



		//--------------------------------------------------------------------------------
		/// <summary>
		/// Prida podminky pro vyber pridruzenych karet recommended.
		/// Ovlivnuje jak Collection tak ViewCollection
		/// </summary>
		protected override void AddBasicConditions()
		{
			// Same constraint lookup and Equal comparison as in RecommendedProductCollection, with
			// value 3.
			Quaretix.InShop.BusinessLayer.DynSql.WhereFilterValue cond = _DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
			cond.CompareOperator = Quaretix.InShop.BusinessLayer.DynSql.EnumCompareOperator.Equal;
			cond.Value = (short)3;

			// Mirrors the condition on ViewFilter so the view carries the same value 3 as the
			// collection.
			cond = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
			cond.CompareOperator = Quaretix.InShop.BusinessLayer.DynSql.EnumCompareOperator.Equal;
			cond.Value = (short)3;
		}
		//--------------------------------------------------------------------------------
		}

	#endregion

	#region SpeciallyRecommendedProductCollection
	//--------------------------------------------------------------------------------
	public class SpeciallyRecommendedProductCollection : CoupledProductCollection
		{
		/// <summary>
		/// Uses significance value 4 instead of 3; otherwise built the same as
		/// RecommendedProductCollection, with constructors that only pass their arguments to the
		/// base.
		/// </summary>
		public SpeciallyRecommendedProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner)
			{}

		public SpeciallyRecommendedProductCollection(BasicCollection inParentCollection)
			: base(inParentCollection)
			{}

		public SpeciallyRecommendedProductCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName)
			{}

		public SpeciallyRecommendedProductCollection(BusinessCore inpBussinessCore, MicroCore.ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList)
			{}


		/// <summary>
		/// Vrati Module pro pridruzene karty komoditního katalogu
		/// </summary>
		override internal MicroCore.BaseModule Get_Module()
		{
			// Returns the same shared BaseModule as the other three collections.
			return _BusinessCore.MicroCore.Bases.BaseModule;
		}



		//--------------------------------------------------------------------------------
		/// <summary>
		/// Prida podminky pro vyber pridruzenych karet recommended.
		/// Ovlivnuje jak Collection tak ViewCollection
		/// </summary>
		protected override void AddBasicConditions()
		{
			Quaretix.InShop.BusinessLayer.DynSql.WhereFilterValue cond = _DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
			cond.CompareOperator = Quaretix.InShop.BusinessLayer.DynSql.EnumCompareOperator.Equal;
			// A short 4 here; this value alone separates these rows from those of the two
			// collections that filter on 3.
			cond.Value = (short)4;

			// The view filter gets the same value 4, so collection and view stay in step.
			cond = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
			cond.CompareOperator = Quaretix.InShop.BusinessLayer.DynSql.EnumCompareOperator.Equal;
			cond.Value = (short)4;
		}
		//--------------------------------------------------------------------------------
		}

	#endregion

	#region SpeciallyRecommendedIntoProductCollection
	//--------------------------------------------------------------------------------
	public class SpeciallyRecommendedToProductCollection : CoupledProductCollection
		{
		/// <summary>
		/// Adds the same significance condition as SpeciallyRecommendedProductCollection, value 4,
		/// so the two differ only in type and in the owner or parent they are built with.
		/// </summary>
		public SpeciallyRecommendedToProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner)
			{}

		public SpeciallyRecommendedToProductCollection(BasicCollection inParentCollection)
			: base(inParentCollection)
			{}

		public SpeciallyRecommendedToProductCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName)
			{}

		public SpeciallyRecommendedToProductCollection(BusinessCore inpBussinessCore, MicroCore.ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList)
			{}


		/// <summary>
		/// Vrati Module pro pridruzene karty komoditního katalogu
		/// </summary>
		override internal MicroCore.BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Bases.BaseModule;
		}



		//--------------------------------------------------------------------------------
		/// <summary>
		/// Prida podminky pro vyber pridruzenych karet recommended.
		/// Ovlivnuje jak Collection tak ViewCollection
		/// </summary>
		protected override void AddBasicConditions()
		{
			Quaretix.InShop.BusinessLayer.DynSql.WhereFilterValue cond = _DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
			cond.CompareOperator = Quaretix.InShop.BusinessLayer.DynSql.EnumCompareOperator.Equal;
			// Value 4, matching SpeciallyRecommendedProductCollection.
			cond.Value = (short)4;

			// The same value 4 is written into ViewFilter, keeping collection and view in step.
			cond = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
			cond.CompareOperator = Quaretix.InShop.BusinessLayer.DynSql.EnumCompareOperator.Equal;
			cond.Value = (short)4;
		}
		//--------------------------------------------------------------------------------
		}

	#endregion	


	#endregion
	}
