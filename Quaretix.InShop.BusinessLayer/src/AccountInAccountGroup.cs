/*
 * Stores one account's membership in one account group as a link record holding the two IDs. It
 * can be loaded by primary key or by the account and group IDs. The internal constructor either
 * finds the existing link or, when asked, prepares a new INSERTED record. Account and AccountGroup
 * are loaded lazily from the stored IDs, and only this assembly can reassign them.
 */
using System.Reflection;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Users.Accounts;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Zarazeni zakaznika do skupiny
    /// </summary>
    /// <remarks>
    /// Vyjma vazebni tabulky zde nic neni. Skupina musi nestovat tento zaznam v Account resp. AccountGroup.
    /// </remarks>
	public class AccountInAccountGroup:BaseBusinessObject
    {
        #region Constructor
		public AccountInAccountGroup(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore,PrimaryKey) { }
		/// <summary>
		/// Looks up the existing link by the account and group foreign keys, and does not create
		/// one.
		/// </summary>
		public AccountInAccountGroup(BusinessCore inBusinessCore, int IDAccount, int IDAccountGroup) : base(inBusinessCore)
        {
			string[] PropertyNames=new string[]{"intIDAccount", "intIDAccountGroup"};
			object[] KeyValues=new object[]{IDAccount, IDAccountGroup};
			LoadByForeignKeys(PropertyNames,KeyValues);
		}

        public AccountInAccountGroup
            (BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property) { }

        internal AccountInAccountGroup(BusinessCore inBusinessCore) : base(inBusinessCore) { }
		/// <summary>
		/// Two saved objects (IDs other than int.MinValue) trigger a lookup, which falls back to
		/// creating a link when none exists and CreateNewIfNotExists is true. If either object is
		/// unsaved, no lookup is possible: the link is created when allowed, and EObjectNotInserted
		/// is thrown otherwise.
		/// </summary>
		internal AccountInAccountGroup(BusinessCore inBusinessCore, Account inAccount, AccountGroup inAccountGroup, bool CreateNewIfNotExists) : base(inBusinessCore) 
		{
			if (inAccount==null || inAccountGroup==null) throw new Misc.Exceptions.ENullObject();
			if (inAccount.IDAccount!=int.MinValue && inAccountGroup.IDAccountGroup!=int.MinValue)
			{
				string[] PropertyNames=new string[]{"intIDAccount", "intIDAccountGroup"};
				object[] KeyValues=new object[]{inAccount.IDAccount, inAccountGroup.IDAccountGroup};
				try
				{
					LoadByForeignKeys (PropertyNames, KeyValues);
				}
				catch (Misc.Exceptions.EdbItmNotExists e)
				{
					if (CreateNewIfNotExists) CreateNew(inAccount, inAccountGroup);
					else throw e;
				}
			}
			else {if (CreateNewIfNotExists) CreateNew(inAccount, inAccountGroup); else throw new Misc.Exceptions.EObjectNotInserted();}
		}

        public AccountInAccountGroup(BusinessCore inBusinessCore,
         PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects):
            base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        public AccountInAccountGroup(BusinessCore inBusinessCore,
            PropertyInfo[] propertyInfos, object[] KeyObjects):
            base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        /// <summary>
        /// Caches both objects so later reads need no load, copies their IDs and marks the record
        /// INSERTED, so the next save inserts it.
        /// </summary>
        private void CreateNew(Account inAccount, AccountGroup inAccountGroup)
        {
            _Account = inAccount;
            _AccountGroup = inAccountGroup;
            this._Attributes.IDAccount=inAccount.IDAccount;
            this._Attributes.IDAccountGroup=inAccountGroup.IDAccountGroup;
            this._SaveState=EnumSaveState.INSERTED;
        }

        #endregion

		AccountInAccountGroupAttributes _Attributes=new AccountInAccountGroupAttributes();


        #region Properties

        public int IDAccountGroup
        {
            get 
            {
                CheckAttributes("IDAccountGroup");
                
                return this._Attributes.IDAccountGroup;
            }
        }

         public int IDAccount
        {
            get 
            {
                CheckAttributes("IDAccount");
                
                return this._Attributes.IDAccount;
            }
         }

        public int IDRow
        {
            get
            {
                return this._Attributes.IDRow;
            }
        }

        private Account _Account;
        public Account Account 
				{
            get 
            {
                // Loaded from IDAccount on first access and then cached.
                return _Account=(Account) GetPropertyValue("Account",_Account,IDAccount);
            }
            internal set
				{
                // Assigning null stores int.MinValue as IDAccount.
                _Account=(Account) SetProperty(_Account, value, ref _Attributes.IDAccount,(value!=null)?value.IDAccount:int.MinValue);
            }
        }

        private AccountGroup _AccountGroup;
        public AccountGroup AccountGroup 
        {
            get 
            {
                return _AccountGroup=(AccountGroup) GetPropertyValue("AccountGroup",_AccountGroup,IDAccountGroup);
            }
            internal set
            {
                _AccountGroup=(AccountGroup) SetProperty(_AccountGroup,value,ref _Attributes.IDAccountGroup,(value!=null)?value.IDAccountGroup:int.MinValue);
            }
        }
        #endregion

        protected override BaseAttributes Attributes
        {
            get { return this._Attributes;}
        }
        protected override MicroCore.BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Users.Accounts.AccountGroup;
        }
    }
}
