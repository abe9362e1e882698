/*
 * Provides a role object whose discounts and product filters belong to a linked rights holder. The
 * role loads that holder lazily through IDRightsHolder and saves it after its own attributes.
 * GetTreeDiscounts narrows the holder's discounts to those tied to a level. RoleCollection reads
 * its roles through the account-group module.
 */
using System;

using CMD = Quaretix.InShop.MicroCore;			//Precompiled

namespace Quaretix.InShop.BusinessLayer
{
	public class Role : ISObjectBase
	{//(tabulka: IDObject)

		private RightsHolder _RightsHolder;
		private AccountCollection _related_Accounts;
		protected override CMD.BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		public int IDRole { get { CheckAttributes(); return _Attributes.IDRole; } }

		private AccountCollection related_Accounts
		{
			get { return _related_Accounts; }
			set { _related_Accounts = value; }
		}


		private CMD.Users.Accounts.RoleAttributes _Attributes = new CMD.Users.Accounts.RoleAttributes();
			
		public Role(BusinessCore inBusinessCore, CMD.ObjectData Data, String Property) : base(inBusinessCore, Data, Property)
		{
		}

		public Role(BusinessCore inBusinessCore, EnumRole inIDRole) : base(inBusinessCore, (int)inIDRole)
		{
		}

		public Role(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing) :
			base((int)ISObjectTypeEnum.ROLE, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
		{
		}
		
		public override void PrepareForUpdate()
		{
			// A role with no object id yet is marked UNREAD before the base preparation runs.
			if (IDISObject == 0) _SaveState = EnumSaveState.UNREAD;
			base.PrepareForUpdate();
		}

		public Role(BusinessCore inBusinessCore, int inIDRole) : base(inBusinessCore, inIDRole)
		{
		}

		//Role
		//Sloupec IDRightsHolder

		public int IDRightsHolder
		{
			get 
			{
				// int.MinValue means the id has not been filled in, so the role is marked UNREAD
				// before CheckAttributes runs.
				if(_Attributes.IDRightsHolder == int.MinValue) _SaveState = EnumSaveState.UNREAD;
				CheckAttributes();
				return _Attributes.IDRightsHolder; 
			}
		}

		protected override EnumSaveState GetPropertiesState()
		{
			EnumSaveState result = base.GetPropertiesState();
			// The role counts as changed whenever its loaded rights holder reports a change.
			result = WriteSinglePropertyToSaveInfos(_RightsHolder, "RightsHolder") == EnumSaveState.UNCHANGED ? result : EnumSaveState.CHANGED;
			return result;
		}

		public RightsHolder RightsHolder
		{ 
			get
			{
				// The holder is resolved through IDRightsHolder and cached in _RightsHolder for
				// later calls and for SaveAttrs.
				return _RightsHolder = (RightsHolder)GetPropertyValue("RightsHolder", _RightsHolder, IDRightsHolder);
			}
		}

        [ExchangeAttrs(true, "RightsHolder", "RightsHolder")]
        public DiscountForRightsHolderCollection Discounts
        {
            get
            {
                // Reading Discounts loads the rights holder first if it is not loaded yet.
                return RightsHolder.DiscountsForRightHolder;
            }

        }

        [ExchangeAttrs(true, "RightsHolder", "RightsHolder")]
        public FilterForRightsHolderCollection ProductFilters
        {
            get
            {
                return RightsHolder.ProductFilters;
            }

        }

        protected override void SaveAttrs(bool CheckVersion)
		{
			base.SaveAttrs(CheckVersion);
			// The holder is saved only if it was loaded, and only after the role's own attributes.
			if(_RightsHolder != null) _RightsHolder.Save(CheckVersion);
		}

		internal DiscountCollection GetTreeDiscounts()
		{
			// Builds a new, unfiltered collection on each call; the condition IDLevel > 0 then
			// keeps only discounts linked to a level.
			DiscountCollection _LevelDiscounts = new DiscountCollectionForRightsHolder(_BusinessCore, "LevelDiscountsForRole", RightsHolder);
			//Vyfiltruj jen slevy přiřazené ke kateogrii
			_LevelDiscounts.setFilterCondition("IDLevel", 0, DynSql.EnumCompareOperator.Greater);
			return _LevelDiscounts;
		}
	}

	public class RoleCollection : BasicCollection
	{
		public RoleCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName)
		{
		}

		public RoleCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner)
		{
		}

		public RoleCollection(BasicCollection inParentCollection) : base(inParentCollection)
		{
		}

		internal override CMD.BaseModule Get_Module()
		{
			// Roles are read through the account-group module of the micro core.
			return _BusinessCore.MicroCore.Users.Accounts.AccountGroup;
		}


		public new Role this[int index]
		{
			get
			{
				return ((Role)GetObject(index));
			}
		}
	}



}
