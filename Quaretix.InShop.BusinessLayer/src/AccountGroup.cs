/*
 * Represents a group of accounts that carries its own rights holder and price list. Access rights,
 * product filters and discounts are not stored on the group itself: the group reaches them through
 * its RightsHolder, which is loaded lazily by IDRightsHolder or created fresh for a new group.
 * Saving writes the rights holder before the group's own attributes. A change to the rights holder
 * alone is enough to mark the group as modified. Account membership is reached through a lazily
 * built link collection.
 */
using System;
using System.Data.Common;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Users.Accounts;

namespace Quaretix.InShop.BusinessLayer
{
    public class EAccountGroupIsNotAccessGroup : Exception
    {
        public EAccountGroupIsNotAccessGroup()
        {
        }
    }

    /// <summary>
    /// Zákazník dělící se na nezávislé host účty a účty s heslem. Autentifikace a
    /// autorizace je řešena přes skupinu účtů na máp n:m.
    /// Platba a zboží může mít specifické skupiny.
    /// </summary>
    public class AccountGroup : ISObjectBase
	{
        #region Constructor
		public AccountGroup(BusinessCore inBusinessCore, int PrimaryKey)
            :base(inBusinessCore,PrimaryKey)
        {
        }

        public AccountGroup(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }   

        /// <summary>
        /// A group built without a key is new, so it gets its own empty rights holder of type
        /// ACCOUNTGROUP.
        /// </summary>
        public AccountGroup(BusinessCore inBusinessCore):base(2,inBusinessCore)
        {
			_RightsHolder=new RightsHolder(_BusinessCore,EnumRightHolderType.ACCOUNTGROUP);
        }

        public AccountGroup(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base(2,inBusinessCore, inExternalID, NestID,InvokeErrorOnMissing)
        {
            // A rights holder is created only if lookup by external ID produced a new, inserted
            // group. An existing group keeps the one referenced by IDRightsHolder.
            if (_SaveState == EnumSaveState.INSERTED)
            {
                _RightsHolder = new RightsHolder(_BusinessCore, EnumRightHolderType.ACCOUNTGROUP);
            }
        }

        #endregion

        AccountGroupAttributes _Attributes=new AccountGroupAttributes();


        #region Properties

        public int IDAccountGroup
        {
            get 
            {
                return this._Attributes.IDAccountGroup;
            }
        }

        [ExchangeAttrs(true)]
        public short Type 
        { 
            get
            {
                CheckAttributes("Type");
                
                return this._Attributes.Type;
            }
            set
            {
                _Attributes.Type=SetAttrribute(ref _Attributes.Type,value);
            }
        }

        /// <summary>
        /// The name is not an attribute of this class. It reads and writes the TextID of the
        /// underlying ISObject.
        /// </summary>
        public string Name 
        { 
            get
            {
                return this.ISObject.TextID;
            }
            set
            {
                this.ISObject.TextID=value;
            }
        }

        public int IDRightsHolder
        {
            get
            {
                CheckAttributes("IDRightsHolder");
                
                return this._Attributes.IDRightsHolder;
            }
        }

        public int IDPriceList
        {
            get
            {
                CheckAttributes("IDPriceList");

                return this._Attributes.IDPriceList;
            }
            set
            {
                _Attributes.IDPriceList = SetAttrribute(ref _Attributes.IDPriceList, value);
            }
        }
        private RightsHolder _RightsHolder = null;

        public RightsHolder RightsHolder
        {
            get
            {                
                // Loaded on first access from IDRightsHolder and cached in _RightsHolder, unless
                // the constructor already set it.
                return _RightsHolder = (RightsHolder)GetPropertyValue("RightsHolder", _RightsHolder, IDRightsHolder);
            }
        }

        private PriceList _PriceList;

        [ExchangeAttrs(true)]
        public PriceList PriceList
        {
            get
            {
                return _PriceList=(PriceList) GetPropertyValue("PriceList",_PriceList,IDPriceList);
            }
            set
            {
                // Assigning null stores int.MinValue as IDPriceList.
                _PriceList=(PriceList) SetProperty(_PriceList,value,ref _Attributes.IDPriceList,(value!=null)?value.IDPriceList:int.MinValue);
            }
        }

        AccountInAccountGroupCollection _AccountInAccountGroups;

        public AccountInAccountGroupCollection AccountInAccountGroups
        {
            get
            {
                // Built once per group and bound to this group as owner.
                if (_AccountInAccountGroups==null) _AccountInAccountGroups=new AccountInAccountGroupCollectionForAccountGroup(_BusinessCore,"AccountInAccountGroups",this);
                return _AccountInAccountGroups;
            }
        }


        #endregion

        #region Rights
        
        [ExchangeAttrs(true,"RightsHolder","RightsHolder")]
        public RightsCollection RightsOnFunctions
        {
            get
            {
                return this.RightsHolder.RightsOnFunctions;
            }

        }

        #endregion

        protected override BaseAttributes Attributes
        {
            get { return this._Attributes;}
        }
        protected override void CreateAttributes()
        {
        }
        protected override MicroCore.BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Users.Accounts.AccountGroup;
        }

		protected override void SaveAttrs(bool CheckVersion)
		{
			// The rights holder is saved first, then the group attributes. It is skipped when it
			// was never loaded or created.
			if (_RightsHolder!=null) _RightsHolder.Save(CheckVersion);
			base.SaveAttrs (CheckVersion);
		}

        public enum EnumAccountGroupType
        {
            STANDARD = 1,
            PRICEACCOUNT = 2,
            ACCESSGROUP = 3
        }

        #region Slevy

        /// <summary>
        /// Returns int.MinValue when the rights holder has no personal discount. The setter creates
        /// that discount on first use, so setting 0 still adds a discount record.
        /// </summary>
        public double AccountGroupDiscount
        {
            // for PriceAccounts
            get
            {
                if (RightsHolder.PersonalDiscount == null)
                    return int.MinValue;
                else
                    return RightsHolder.PersonalDiscount.Value;
            }

            set
            {
                Discount discount = RightsHolder.PersonalDiscount;
                if (discount == null)
                {
                    discount = RightsHolder.AddPersonalDiscount();
                    discount.Value = value;
                }
                else
                {
                    discount.Value = value;
                }
            }
        }

        #endregion

        #region ProductFilters
        [ExchangeAttrs(true, "RightsHolder", "RightsHolder")]
        public FilterForRightsHolderCollection ProductFilters
        {
            get
            {
                return this.RightsHolder.ProductFilters;
            }
        }
        #endregion

        #region Discounts
        [ExchangeAttrs(true, "RightsHolder", "RightsHolder")]
        public DiscountForRightsHolderCollection Discounts
        {
            get
            {
                return this.RightsHolder.DiscountsForRightHolder;
            }
        }
        #endregion

        /// <summary>
        /// The group reports MODIFIED when its rights holder has unsaved changes, even if its own
        /// attributes are unchanged.
        /// </summary>
        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState aState = base.GetPropertiesState();

            aState = (WriteSinglePropertyToSaveInfos(this._RightsHolder, "RightsHolder") == EnumSaveState.UNCHANGED ? aState : EnumSaveState.MODIFIED);

            return aState;
        }
    }
}
