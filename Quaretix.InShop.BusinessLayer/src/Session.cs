/*
 * Tracks one user login as a persisted record. The two internal constructors open a new session:
 * one checks a user name and password through Account, and the other accepts an already loaded
 * Account without a password check. Both reject disabled accounts, stamp LoggedIn, mark the
 * session active, set the save state to INSERTED and save. The public constructor loads an
 * existing session by ID through the base class, and the getters call CheckAttributes before
 * reading. UserAccount is resolved lazily from IDAccount, while UserNest is only an in-memory
 * reference.
 */
namespace Quaretix.InShop.BusinessLayer {
    using System;
    using Quaretix.InShop.DatabaseLayer;
    using Quaretix.InShop.MicroCore;
    using Quaretix.InShop.MicroCore.Users.Logging;

    public class Session : BaseBusinessObject {
        private SessionAttributes _Attributes;
        private Nest _UserNest;
        private Account _UserAccount;

		protected override BaseAttributes Attributes {
            get { return _Attributes; }
        }

		/// <summary>
		/// The password is checked before the disabled flag, so a wrong password raises
		/// EInvalidPassword even when the account is disabled.
		/// </summary>
		internal Session( string inpUserName, string inpPassword, BusinessCore inpBusinessCore )
            : base( inpBusinessCore ) {
            _Attributes = new SessionAttributes();
            Account existAcc = new Account( _BusinessCore, inpUserName );
            if ( existAcc.ValidatePassword( inpPassword ) ) {
                if ( !existAcc.Disabled ) {
                    _UserAccount = existAcc;
                    _Attributes.IDAccount = existAcc.IDAccount;
                    _Attributes.LoggedIn = DateTime.Now;
                    _Attributes.Active = true;
                    // The save state is set to INSERTED before Save is called, and only after
                    // every attribute, including the account ID, has been filled in.
                    _SaveState = EnumSaveState.INSERTED;
                    // Only this constructor calls DisableRemovingFromCache(false); the
                    // Account-based one below does not.
                    DisableRemovingFromCache( false );
                    this.Save();
                    _BusinessCore.DebugToDB( "session saved" );
                } else throw new Misc.Exceptions.EDisabledAccount();
            } else throw new Misc.Exceptions.EInvalidPassword( null );
        }

        internal Session( Account myAccount, BusinessCore inpBusinessCore )
            : base( inpBusinessCore ) {
            _Attributes = new SessionAttributes();
            if ( !myAccount.Disabled ) {
                _UserAccount = myAccount;
                _Attributes.IDAccount = myAccount.IDAccount;
                _Attributes.LoggedIn = DateTime.Now;
                _Attributes.Active = true;
                _SaveState = EnumSaveState.INSERTED;
                this.Save();
                _BusinessCore.DebugToDB( "session saved" );
            } else throw new Misc.Exceptions.EDisabledAccount();
        }

        public Session( BusinessCore inpBusinessCore, int inpSessionID )
            : base( inpBusinessCore, inpSessionID ) {

        }

        public int IDSession {
            get {
                return _Attributes.IDSession;
            }
        }

        public DateTime LoggedIn {
            get {
                this.CheckAttributes();
                return _Attributes.LoggedIn;
            }
        }

        public DateTime LoggedOut {
            get {
                this.CheckAttributes();
                return _Attributes.LoggedOut;
            }
            set {
                // SetAttrribute gets the field by ref and its return value is assigned back to the
                // same field.
                _Attributes.LoggedOut = this.SetAttrribute( ref _Attributes.LoggedOut, value );
            }
        }

        /// <summary>
        /// Creates the attributes only when none exist, so the objects filled by the internal
        /// constructors keep their values.
        /// </summary>
        protected override void CreateAttributes() {
            if ( _Attributes == null )
                _Attributes = new SessionAttributes();
        }

        public bool Active {
            get {
                this.CheckAttributes();
                return _Attributes.Active;
            }
            set {
                _Attributes.Active = this.SetAttrribute( ref _Attributes.Active, value );
            }
        }

        public int IDAccount {
            get {
                this.CheckAttributes();
                return _Attributes.IDAccount;
            }
        }

        /// <summary>
        /// Loads the account through BusinessCore by IDAccount on first use and caches it. The
        /// setter goes through SetProperty, which also writes the new account's ID, or int.MinValue
        /// for null, into IDAccount.
        /// </summary>
        public Account UserAccount {
            get {
                if ( _UserAccount == null ) {
                    _UserAccount = _BusinessCore.GetAccount( this.IDAccount );
                }
                return _UserAccount;
            }
            set {
                _UserAccount = (Account)this.SetProperty( _UserAccount, value, ref _Attributes.IDAccount, value != null ? value.IDAccount : int.MinValue );
            }
        }

        public Nest UserNest {
            get {
                return _UserNest;
            }
            set {
                _UserNest = value;
            }
        }
    }

    public class SessionCollection : BasicCollection {
        public SessionCollection() {
        }
    }
}
