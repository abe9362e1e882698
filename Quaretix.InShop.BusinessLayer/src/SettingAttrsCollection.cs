/*
 * Collections of SettingAttrs objects, with subclasses that each load only one setting level. The
 * abstract base adds a typed indexer and a module lookup, and the holder class adds lookup by
 * name. The BASIC, MERCHANT and FORCED subclasses each add a SettingLevel filter on top of the
 * inherited basic conditions.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	#region SettingBasicAttrsCollection Collection Begin
	public abstract class SettingAttrsCollection : BasicCollection
	{
		public SettingAttrsCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) {}
		internal SettingAttrsCollection(BusinessCore inpBusinessCore, string inpName, BaseBusinessObject owner) : base(inpBusinessCore, inpName, owner) {}
		internal SettingAttrsCollection(BasicCollection inParentCollection) : base(inParentCollection) {}

		/// <summary>
		/// Returns the currency module reached through the catalogue's prices.
		/// </summary>
		internal override BaseModule Get_Module()
		{
			return this._BusinessCore.MicroCore.Catalogue.Prices.Currency;
		}

		/// <summary>
		/// The cast throws if the stored object is not a SettingAttrs.
		/// </summary>
		public SettingAttrs this[int index] {
			get { return (SettingAttrs)GetObject(index); }
		}
	}
	#endregion SettingBasicAttrsCollection Collection End

	#region SettingAttrsCollectionForHolder Collection Begin
	public class SettingAttrsCollectionForHolder : SettingAttrsCollection
	{
		protected SettingAttrsCollectionForHolder(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) {}
		public SettingAttrsCollectionForHolder(BusinessCore inpBusinessCore, string inpName, SettingHolder owner) : base(inpBusinessCore, inpName, owner) {}
		public SettingAttrsCollectionForHolder(BasicCollection inParentCollection) : base(inParentCollection) {}
		/// <summary>
		/// Linear scan that ignores case and returns the first match in collection order, or null
		/// when nothing matches.
		/// </summary>
		public SettingAttrs FindByName(string name)
		{
			for (int i = 0; i < this.Count; i++)
			{
				if (string.Compare(this[i].Name, name, true) == 0)
					return this[i];
			}
			return null;
		}
	}
	#endregion SettingAttrsCollectionForHolder Collection End

	#region SettingBasicAttrsCollection Collection Begin
	public class SettingBasicAttrsCollection : SettingAttrsCollectionForHolder
	{
		public SettingBasicAttrsCollection(BusinessCore inpBusinessCore, string inpName, SettingHolder owner) : base(inpBusinessCore, inpName, owner) {}
		public SettingBasicAttrsCollection(BasicCollection inParentCollection) : base(inParentCollection) { }
		
		/// <summary>
		/// Adds the base conditions first, then filters SettingLevel to BASIC, passing the level as
		/// a short.
		/// </summary>
		protected override void AddBasicConditions()
		{
			base.AddBasicConditions();
			this.setFilterCondition("SettingLevel", (short)EnumSettingLevel.BASIC);
		}
	}
	#endregion SettingBasicAttrsCollection Collection End

	#region SettingMerchantAttrsCollection Collection Begin
	public class SettingMerchantAttrsCollection : SettingAttrsCollectionForHolder
	{
		public SettingMerchantAttrsCollection(BusinessCore inpBusinessCore, string inpName, SettingHolder owner) : base(inpBusinessCore, inpName, owner) {}
		public SettingMerchantAttrsCollection(BasicCollection inParentCollection) : base(inParentCollection) { }
		
		/// <summary>
		/// Same pattern as the BASIC collection, filtering SettingLevel to MERCHANT.
		/// </summary>
		protected override void AddBasicConditions()
		{
			base.AddBasicConditions();
			this.setFilterCondition("SettingLevel", (short)EnumSettingLevel.MERCHANT);
		}
	}
	#endregion SettingMerchantAttrsCollection Collection End

	#region SettingForcedAttrsCollection Collection Begin
	public class SettingForcedAttrsCollection : SettingAttrsCollectionForHolder
	{
		public SettingForcedAttrsCollection(BusinessCore inpBusinessCore, string inpName, SettingHolder owner) : base(inpBusinessCore, inpName, owner) {}
		public SettingForcedAttrsCollection(BasicCollection inParentCollection) : base(inParentCollection) { }
		
		/// <summary>
		/// Same pattern as the BASIC collection, filtering SettingLevel to FORCED.
		/// </summary>
		protected override void AddBasicConditions()
		{
			base.AddBasicConditions();
			this.setFilterCondition("SettingLevel", (short)EnumSettingLevel.FORCED);
		}
	}
	#endregion SettingForcedAttrsCollection Collection End
}
