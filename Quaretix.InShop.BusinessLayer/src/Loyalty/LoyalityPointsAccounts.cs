/*
 * Holds a customer's loyalty points account, and every change to it is recorded as a points
 * transaction. Each make* method builds a transaction of one type and requested state and hands it
 * to doTransactionAndRecalculate. That method applies the account-state and balance rules, which
 * may mark the transaction NOT_VALID, saves it through the account's transaction collection, then
 * drops the account from cache and refreshes it. Order methods commit or cancel one order's
 * prepared transactions and can offset its committed points with an admin transaction. Admin
 * transactions switch the linked Account to ACTIVE for the duration and restore its earlier state
 * afterwards.
 */
using System;
using System.Data.Linq;
using System.Data.SqlClient;

using MC = Quaretix.InShop.MicroCore;
using BC = Quaretix.InShop.BusinessLayer.BusinessConfig;
using DynSql = Quaretix.InShop.BusinessLayer.DynSql;
using zil = Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.BusinessLayer.Loyalty
{
    /// <summary>
    /// Plain data row for a points account. int.MinValue in the key fields marks a key not yet set,
    /// and both balances start at 0.
    /// </summary>
    public class LoyalityPointsAccountAttributes : MC.BaseAttributes
    {
        /// <summary>
        /// Overidden method, returns primary key
        /// </summary>
        /// <returns></returns>
        public override int GetPrimaryKey()
        {
            return IDPointsAccount;
        }
        /// <summary>
        /// Overidden method sets primary key
        /// </summary>
        /// <param name="Value"></param>
        public override void SetPrimaryKey(int Value)
        {
            IDPointsAccount = Value;
        }

        public int IDPointsAccount = int.MinValue;
        public int IDAccount = int.MinValue;
        public double PointsValue = 0.0;
        public double PointsToCommit = 0.0;
        public string Remark = String.Empty;
    }

    /// <summary>
    /// Predavany event argument
    /// </summary>
    public class LogEventArgs : EventArgs
    {
        public string message;
    }

    /// <summary>
    /// Business object over those attributes. Its balances have no setters; they change only
    /// through saved transactions, after which the object is evicted from cache and refreshed.
    /// </summary>
    public class LoyalityPointsAccount : BaseBusinessObject
    {
        #region Properties
        /// <summary>
        /// Overidden methood, returns object attributes
        /// </summary>
        protected override MC.BaseAttributes Attributes
        {
            get
            {
                return _Attributes;
            }
        }
        /// <summary>
        /// Overidden method, crreates new attributes object
        /// </summary>
        protected override void CreateAttributes()
        {
            // The field initializer already creates the attributes, so this only runs the
            // constructor when the field was null.
            if (_Attributes == null)
                _Attributes = new LoyalityPointsAccountAttributes();
        }

        /// <summary>
        /// Gets or sets user primary key
        /// </summary>
        public int IDPointsAccount
        {
            get
            {
                CheckAttributes("IDPointsAccount");
                return _Attributes.IDPointsAccount;
            }
            set
            {
                // SetAttrribute gets the field by ref, and its return value is assigned back to
                // the same field.
                _Attributes.IDPointsAccount = SetAttrribute(ref _Attributes.IDPointsAccount, value);
            }
        }
        public int IDAccount
        {
            get
            {
                CheckAttributes("IDAccount");
                return _Attributes.IDAccount;
            }
            set
            {
                _Attributes.IDAccount = SetAttrribute(ref _Attributes.IDAccount, value);

            }
        }

        /// <summary>
        /// True for every state except DISABLED, so a SUSPENDED account still counts as enabled.
        /// Suspended is checked separately to block debits.
        /// </summary>
        public bool Enabled
        {
            // SUSPENDED znamená, že se může accounte nechat projít právě počet bodů, které tam ještě jsou.
            get { return Account.PointsAccountState != zil.Account.EnumPointsAccountState.DISABLED; }
        }


        public bool Suspended
        {
            get { return Account.PointsAccountState == zil.Account.EnumPointsAccountState.SUSPENDED; }
        }

        /// <summary>
        /// Enabled, Suspended and State all read through Account, so the first use may load the
        /// linked Account.
        /// </summary>
        public zil.Account.EnumPointsAccountState State
        {
            get { return Account.PointsAccountState; }
        }





        public string Remark
        {
            get
            {
                CheckAttributes("Remark");
                return _Attributes.Remark;
            }
            set
            {
                _Attributes.Remark = SetAttrribute(ref _Attributes.Remark, value);

            }
        }

        /// <summary>
        /// Read-only: the committed balance as last loaded into the attributes.
        /// </summary>
        public double PointsValue
        {
            get { CheckAttributes("PointsValue"); return _Attributes.PointsValue; }
        }

        /// <summary>
        /// Read-only: the balance that prepared transactions are checked against.
        /// </summary>
        public double PointsToCommit
        {
            get { CheckAttributes("PointsToCommit"); return _Attributes.PointsToCommit; }
        }

        public double PointsReserved
        {
            get { return 0; }
        }
        #endregion

        /// <summary>
        /// Return the Account value
        /// Reads value from db if needed
        /// </summary>
        public Account Account
        {
            get
            {
                // The result is stored back into _Account, so later calls hand GetPropertyValue
                // the cached instance along with the current IDAccount.
                return _Account = (Account)GetPropertyValue("Account", _Account, IDAccount);
            }
            internal set
            {
                // Assigning null also sets IDAccount to int.MinValue, the same unset marker the
                // attributes start with.
                _Account = (Account)SetProperty(_Account, value, ref _Attributes.IDAccount, value != null ? value.IDAccount : int.MinValue);
            }
        }

        #region Private variables

        private LoyalityPointsAccountAttributes _Attributes = new LoyalityPointsAccountAttributes();
        private Account _Account = null;

        /// <summary>
        /// Lazily created collection of all this account's transactions. New transactions are added
        /// and saved through it.
        /// </summary>
        private LoyalityPointsTransactionCollectionForPointAccount _PointsTransactions = null;
        /// <summary>
        /// A second, separately cached collection; PointsTransactions1 gives it its own filter
        /// setup.
        /// </summary>
        private LoyalityPointsTransactionCollectionForPointAccount _PointsTransactions1 = null;

        #endregion



        #region Constructors
        public LoyalityPointsAccount(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

        /// <summary>
        /// Loads by the customer account's key instead of by primary key. A null userAccount throws
        /// NullReferenceException when IDAccount is read.
        /// </summary>
        public LoyalityPointsAccount(BusinessCore inBusinessCore, zil.Account userAccount)
        {
            _BusinessCore = inBusinessCore;
            LoadByAccountID(userAccount.IDAccount);
        }
        protected void LoadByAccountID(int IDAccount)
        {
            MC.RESULT_STATE operation_state;
            int key = int.MinValue;
            if (key == int.MinValue)
            {// neni v cache
                MC.BaseData IntData = AssignDataToMicroCore();
                // Reads the row through the procedure configured as READBYACCOUNTID, with the
                // account ID as its only parameter.
                operation_state = _BusinessCore.MicroCore.Bases.BaseModule.ReadObjectByParams(ref IntData,
                                GetProcedure("READBYACCOUNTID").SqlName,
                                new SqlParameter("@intIDAccount", IDAccount));
                if (operation_state == MC.RESULT_STATE.STATE_FINISHED)
                {
                    _BusinessCore.DebugToDB("ReadAccountByUserName status=finished");
                    // The procedure's mapped tables are applied first. The prefix and primary key
                    // are then taken from that data, and the data is cached last, with the key
                    // already set.
                    IntData.Data.Tables = GetProcedure("READBYACCOUNTID").MappedTables;
                    // ziskam prefix dat. Odteid bude vzdycky primary
                    _Prefix = GetDataPrefix(IntData);
                    _BusinessCore.DebugToDB("GetDataPrefix completed");
                    // nahraju primary objektu
                    SetPrimaryKey(IntData.Data);
                    _BusinessCore.DebugToDB("SetPrimaryKey completed");
                    _BusinessCore.DebugToDB("SavePrimaryKeyForUserNameToCache completed");
                    // ulozeni dat do cache
                    SaveDataToCache(IntData.Data);
                    _BusinessCore.DebugToDB("SaveDataToCache completed");
                }
                else
                    throw _BusinessCore.GetExceptionByResult(operation_state, _BusinessCore.MicroCore.Bases.BaseModule.LastException);
            }
            else
                // je v cache, pouzije se jiz inicializovany objekt
                LoadByPrimaryKey(key);
        }

        /// <summary>
        /// Overriden method of base class
        /// </summary>
        /// <param name="inBusinessCore"></param>
        public LoyalityPointsAccount(BusinessCore inBusinessCore) : base(inBusinessCore) { }

        public LoyalityPointsAccount(BusinessCore inBusinessCore, MC.ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }
        #endregion

        #region events

        public event EventHandler<LogEventArgs> OnLog;
        #endregion
        #region Preparing and committing points

        /// <summary>
        /// Applies the account rules to one new transaction, saves it and reloads the account. It
        /// returns false only when the transaction ended NOT_VALID. The make* methods ignore the
        /// result, so callers read State on the transaction they get back.
        /// </summary>
        private bool doTransactionAndRecalculate(LoyalityPointsTransaction newPoints)
        {

            if (_PointsTransactions == null)
                _PointsTransactions =
                    new LoyalityPointsTransactionCollectionForPointAccount(_BusinessCore,
                    "LoyalityPointsTransactionCollectionForPointAccount", this);


            // A disabled account invalidates any transaction. A suspended one invalidates only
            // debits (negative values), so credits still pass.
            if (!Enabled)
            {
                newPoints.State = EnumPointsTransactionState.NOT_VALID;
                newPoints.LastError = "Account is DISABLED";
            }

            if (Suspended && newPoints.PointsValue < 0)
            {
                newPoints.State = EnumPointsTransactionState.NOT_VALID;
                newPoints.LastError = "Account is SUSPENDED for debit transactions";
            }

            // pokud treba OBJ je storno
            if (newPoints.State == EnumPointsTransactionState.CANCELED || newPoints.State == EnumPointsTransactionState.NOT_VALID)
            {
                _PointsTransactions.Add(newPoints); // ok ulozim a vratim transaction
                _PointsTransactions.SaveCollection();
                RemoveFromCache();
                Refresh();
                return true;
            }

            // Debits never stay prepared. For example, makePointsPayment(-40, "x", false) still
            // commits here, and the debit is then checked against the committed balance.
            if (newPoints.PointsValue < 0) //── pokud jde o debitni transakci
                newPoints.State = EnumPointsTransactionState.COMMITTED; // tak je okamzite commitnuta

            if (newPoints.State == EnumPointsTransactionState.COMMITTED) //── pokud je commit
            {
                // Example: PointsValue 30 and a debit of -40 gives -10, so the transaction is
                // saved as NOT_VALID. This branch sets no LastError.
                if ((PointsValue + newPoints.PointsValue) < 0) // pokud by po prevedeni byl stav <0
                    newPoints.State = EnumPointsTransactionState.NOT_VALID; // pak neplatna a nguprdo
            }
            else // je prepare
            {
                // Prepared transactions are checked against PointsToCommit, not against the
                // committed balance.
                if ((PointsToCommit + newPoints.PointsValue) < 0)
                {
                    newPoints.State = EnumPointsTransactionState.NOT_VALID; // pak neplatna a nguprdo
                    newPoints.LastError = "nelze jit do minusu";
                }
            }

            // Invalid transactions are saved too, so each attempt leaves a record in the account's
            // transaction list.
            _PointsTransactions.Add(newPoints); // ok ulozim a vratim transaction
            _PointsTransactions.SaveCollection();
            // The cached copy is removed before Refresh, so the reloaded balances include the
            // transaction just saved.
            RemoveFromCache();
            Refresh();

            return (newPoints.State != EnumPointsTransactionState.NOT_VALID);
        }



        /// <summary>
        /// Creates an order bonus left PREPARED. It stays there until the order's points are
        /// committed, for example by CommitPointsForOrder.
        /// </summary>
        public LoyalityPointsTransaction makePointsBonus(double pValue, Order pOrder, string description)
        {
            LoyalityPointsTransaction newPoints = new LoyalityPointsTransaction(_BusinessCore, this, pOrder,
            pValue, description, EnumPointsTransactionType.ORDER_BONUS, EnumPointsTransactionState.PREPARED, string.Empty);
            doTransactionAndRecalculate(newPoints);
            return newPoints;
        }

        public LoyalityPointsTransaction makePointsBonus(double pValue, string description)
        {
            LoyalityPointsTransaction newPoints = new LoyalityPointsTransaction(_BusinessCore, this, null,
            pValue, description, EnumPointsTransactionType.ORDER_BONUS, EnumPointsTransactionState.PREPARED, string.Empty);
            doTransactionAndRecalculate(newPoints);
            return newPoints;
        }


        /// <summary>
        /// With commit=true the bonus starts COMMITTED, so it is checked against PointsValue
        /// instead of PointsToCommit.
        /// </summary>
        public LoyalityPointsTransaction makePointsBonus(double pValue, Order pOrder, string description, bool commit)
        {
            LoyalityPointsTransaction newPoints = new LoyalityPointsTransaction(_BusinessCore, this, pOrder,
            pValue, description, EnumPointsTransactionType.ORDER_BONUS, (commit ? EnumPointsTransactionState.COMMITTED : EnumPointsTransactionState.PREPARED), string.Empty);
            doTransactionAndRecalculate(newPoints);
            return newPoints;
        }


        /// <summary>
        /// uniqueID is stored on the transaction; the overloads without it pass an empty string.
        /// </summary>
        public LoyalityPointsTransaction makePointsBonus(double pValue, Order pOrder, string description, bool commit, string uniqueID)
        {
            LoyalityPointsTransaction newPoints = new LoyalityPointsTransaction(_BusinessCore, this, pOrder,
            pValue, description, EnumPointsTransactionType.ORDER_BONUS, (commit ? EnumPointsTransactionState.COMMITTED : EnumPointsTransactionState.PREPARED), uniqueID);
            doTransactionAndRecalculate(newPoints);
            return newPoints;
        }

        public LoyalityPointsTransaction makePointsBonus(double pValue, string description, bool commit, string uniqueID)
        {
            LoyalityPointsTransaction newPoints = new LoyalityPointsTransaction(_BusinessCore, this, null,
            pValue, description, EnumPointsTransactionType.ORDER_BONUS, (commit ? EnumPointsTransactionState.COMMITTED : EnumPointsTransactionState.PREPARED), uniqueID);
            doTransactionAndRecalculate(newPoints);
            return newPoints;
        }
        public LoyalityPointsTransaction makePointsBonus(double pValue, string description, bool commit)
        {
            LoyalityPointsTransaction newPoints = new LoyalityPointsTransaction(_BusinessCore, this, null,
            pValue, description, EnumPointsTransactionType.ORDER_BONUS, (commit ? EnumPointsTransactionState.COMMITTED : EnumPointsTransactionState.PREPARED), string.Empty);
            doTransactionAndRecalculate(newPoints);
            return newPoints;
        }

        /// <summary>
        /// pValue is used with the sign it is given. A negative value is a debit and is committed
        /// at once by doTransactionAndRecalculate, even though PREPARED is requested here.
        /// </summary>
        public LoyalityPointsTransaction makePointsPayment(double pValue, Order pOrder, string description)
        {
            LoyalityPointsTransaction newPoints = new LoyalityPointsTransaction(_BusinessCore, this, pOrder,
            pValue, description, EnumPointsTransactionType.POINTS_PAY, EnumPointsTransactionState.PREPARED, string.Empty);
            doTransactionAndRecalculate(newPoints);
            return newPoints;
        }

        public LoyalityPointsTransaction makePointsPayment(double pValue, string description)
        {
            LoyalityPointsTransaction newPoints = new LoyalityPointsTransaction(_BusinessCore, this, null,
                pValue, description, EnumPointsTransactionType.POINTS_PAY, EnumPointsTransactionState.PREPARED, string.Empty);
            doTransactionAndRecalculate(newPoints);
            return newPoints;
        }
        public LoyalityPointsTransaction makePointsPayment(double pValue, Order pOrder, string description, bool commit)
        {
            LoyalityPointsTransaction newPoints = new LoyalityPointsTransaction(_BusinessCore, this, pOrder,
            pValue, description, EnumPointsTransactionType.POINTS_PAY, (commit ? EnumPointsTransactionState.COMMITTED : EnumPointsTransactionState.PREPARED), string.Empty);
            doTransactionAndRecalculate(newPoints);
            return newPoints;
        }

        public LoyalityPointsTransaction makePointsPayment(double pValue, string description, bool commit)
        {
            LoyalityPointsTransaction newPoints = new LoyalityPointsTransaction(_BusinessCore, this, null,
                pValue, description, EnumPointsTransactionType.POINTS_PAY, (commit ? EnumPointsTransactionState.COMMITTED : EnumPointsTransactionState.PREPARED), string.Empty);
            doTransactionAndRecalculate(newPoints);
            return newPoints;
        }
        /// <summary>
        /// Both shorter overloads end in the four-argument form with commit=false, so the
        /// transaction starts PREPARED.
        /// </summary>
        public LoyalityPointsTransaction makeOtherPointTransaction(double pValue, string description)
        {
            return makeOtherPointTransaction(pValue, null, description);
        }
        public LoyalityPointsTransaction makeOtherPointTransaction(double pValue, Order pOrder, string description)
        {
            return makeOtherPointTransaction(pValue, pOrder, description, false);
        }

        public LoyalityPointsTransaction makeOtherPointTransaction(double pValue, string description, bool commit)
        {
            LoyalityPointsTransaction newPoints = new LoyalityPointsTransaction(_BusinessCore, this, null,
            pValue, description, EnumPointsTransactionType.OTHER, (commit ? EnumPointsTransactionState.COMMITTED : EnumPointsTransactionState.PREPARED), string.Empty);
            doTransactionAndRecalculate(newPoints);
            return newPoints;
        }

        public LoyalityPointsTransaction makeOtherPointTransaction(double pValue, Order pOrder, string description, bool commit)
        {
            LoyalityPointsTransaction newPoints = new LoyalityPointsTransaction(_BusinessCore, this, pOrder,
            pValue, description, EnumPointsTransactionType.OTHER, (commit ? EnumPointsTransactionState.COMMITTED : EnumPointsTransactionState.PREPARED), string.Empty);
            doTransactionAndRecalculate(newPoints);
            return newPoints;
        }

        /// <summary>
        /// Metoda pro metody provadeni zmen bodu administratorem
        /// </summary>
        /// <param name="newPoints"></param>
        /// <returns></returns>
        public LoyalityPointsTransaction makeAdminPointTransaction(LoyalityPointsTransaction newPoints)
        {
            // pokud je point account na DISABLED nebo suspended, tak je potreba mu dat doul na ACTIVE
            zil.Account.EnumPointsAccountState originalState = this.Account.PointsAccountState;

            // The original state is read before the try, so the finally block can compare against
            // it; that block runs even when the transaction throws.
            try
            {
                // Only non-ACTIVE accounts are switched, and the change is saved before
                // doTransactionAndRecalculate reads the state through Account. Example: a
                // SUSPENDED account given an admin debit of -10 is ACTIVE for the duration, so
                // only the balance check can reject the debit.
                if (State != zil.Account.EnumPointsAccountState.ACTIVE)
                {
                    // ucet nema nastaveno povoleni linky k provadeni - doplnime
                    this.Account.PointsAccountState = zil.Account.EnumPointsAccountState.ACTIVE;
                    this.Account.Save();
                }

                // provede transakci, ktera by normalne v pripade touto state provedena nebyla
                doTransactionAndRecalculate(newPoints);

            }
            finally
            {
                // vratime nastaveni povoleni zpatky, pokud stav zmenena
                if (originalState != this.Account.PointsAccountState)
                {
                    // Restoring saves the Account a second time. An account that was already
                    // ACTIVE is not saved at all.
                    this.Account.PointsAccountState = originalState;
                    this.Account.Save();
                }
            }
            // The transaction is returned whatever its final state; it comes back NOT_VALID when
            // the balance check fails.
            return newPoints;
        }


        /// <summary>
        /// Pouziva administrator pro pripisovani / umazani bodu ucetu
        /// </summary>
        /// <param name="pValue">hodnota bodu s minusem pro deduc.</param>
        /// <param name="description">co se bude pisat do prepriscu</param>
        /// <param name="commit">true pro okamzity commit</param>
        /// <param name="guid">guid operace</param>
        /// <returns></returns>
        public LoyalityPointsTransaction makeAdminPointTransaction(double pValue, string description, bool commit, string guid)
        {
            // Admin transaction with no order; guid is stored as the transaction's unique ID.
            LoyalityPointsTransaction newPoints = new LoyalityPointsTransaction(_BusinessCore, this, null,
            pValue, description, EnumPointsTransactionType.ADMINISTRATOR, (commit ? EnumPointsTransactionState.COMMITTED : EnumPointsTransactionState.PREPARED), guid);

            return makeAdminPointTransaction(newPoints);

        }

        /// <summary>
        /// m?tod? k p?ievu administr?torovo - v PointsTransaction a ov?em i na orderu, kter? se m? ?e?it
        /// </summary>
        /// <param name="pValue"></param>
        /// <param name="description"></param>
        /// <param name="commit"></param>
        /// <param name="guid"></param>
        /// <param name="order"></param>
        /// <returns></returns>
        public LoyalityPointsTransaction makeAdminPointTransaction(double pValue, string description, bool commit, string guid, Order order)
        {           
            // Same as the overload above but linked to an order; CancelCommittedPointsForOrder
            // uses this form.
            LoyalityPointsTransaction newPoints = new LoyalityPointsTransaction(_BusinessCore, this, order,
            pValue, description, EnumPointsTransactionType.ADMINISTRATOR, (commit ? EnumPointsTransactionState.COMMITTED : EnumPointsTransactionState.PREPARED), guid);

            return makeAdminPointTransaction(newPoints);
        }

        #endregion Preparing and committing points

        #region accessors
        /// <summary>
        /// collection of all points transaction of this customer, simple collection
        /// </summary>
        public LoyalityPointsTransactionCollectionForPointAccount PointsTransactions
        {
            get
            {
                // Shares the field with doTransactionAndRecalculate, so whichever runs first
                // creates the collection.
                if (_PointsTransactions == null)
                {
                    _PointsTransactions = new LoyalityPointsTransactionCollectionForPointAccount(_BusinessCore, "LoyalityPointsTransactionCollectionForPointAccount", this);
                }
                return _PointsTransactions;
            }
        }

        /// <summary>
        /// collection of waitting points transaction on this account
        /// </summary>
        public LoyalityPointsTransactionCollectionForPointAccount PreparedPointsTransactions
        {
            get
            {
                // Each read calls GetPreparedTransaction again. That adds another filter operator
                // to the shared collection's view filter and returns a new view.
                return this.PointsTransactions.GetPreparedTransaction();
            }
        }


        /// <summary>
        /// collection of all points transaction of this customer, for commiting points
        /// </summary>
        public LoyalityPointsTransactionCollectionForPointAccount PointsTransactions1
        {
            get
            {
                if (_PointsTransactions1 == null)
                {
                    // Built once and cached, so the ordering and filter setup below run only on
                    // the first read.
                    _PointsTransactions1 =
                        new LoyalityPointsTransactionCollectionForPointAccount(_BusinessCore,
                        "LoyalityPointsTransactionCollectionForPointAccount", this);
                    // odstranim order apod.
                    _PointsTransactions1.DynamicSql.Ordering.Clear();
                    DynSql.WhereFilterValue _constraint;
                    // If the query has no "Committed IS" constraint yet, one with a null value is
                    // added to both the SQL filter and the view filter, so the query and the
                    // in-memory view apply the same condition. If it is already there, it is
                    // removed from both instead.
                    if ((_constraint = _PointsTransactions1.DynamicSql.FilterRoot.IsAppliedConstr("Committed", DynSql.EnumCompareOperator.opIs)) == null)
                    {
                        _constraint = _PointsTransactions1.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Committed"));
                        _constraint.CompareOperator = DynSql.EnumCompareOperator.opIs;
                        _constraint.Value = null;

                        //pridani na jiz existujici viev
                        if ((_constraint = _PointsTransactions1.ViewFilter.FilterRoot.IsAppliedConstr("Committed", DynSql.EnumCompareOperator.opIs)) == null)
                            _constraint = _PointsTransactions1.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Committed"));
                        _constraint.CompareOperator = DynSql.EnumCompareOperator.opIs;
                        _constraint.Value = null;
                    }
                    else
                    {
                        // Reached only when the first lookup found the constraint.
                        if ((_constraint = _PointsTransactions1.DynamicSql.FilterRoot.IsAppliedConstr("Committed", DynSql.EnumCompareOperator.opIs)) != null)
                            _PointsTransactions1.DynamicSql.FilterRoot.RemoveFilterValue(_constraint);
                        if ((_constraint = _PointsTransactions1.ViewFilter.FilterRoot.IsAppliedConstr("Committed", DynSql.EnumCompareOperator.opIs)) != null)
                            _PointsTransactions1.ViewFilter.FilterRoot.RemoveFilterValue(_constraint);
                    }
                }
                return _PointsTransactions1;
            }
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Commit trasaction for this customer by transaction
        /// </summary>
        /// <param name="transaction"></param>
        public void CommitTransaction(LoyalityPointsTransaction transaction)
        {
            // Commits without the state and balance checks of doTransactionAndRecalculate. Only
            // this transaction is saved, then the account is evicted from cache and refreshed.
            transaction.State = EnumPointsTransactionState.COMMITTED;
            transaction.Save();
            RemoveFromCache();
            Refresh();
        }

        /// <summary>
        /// Cancel transaction for this customer by transaction
        /// </summary>
        /// <param name="transaction"></param>
        public void CancelTransaction(LoyalityPointsTransaction transaction)
        {
            // Same steps as CommitTransaction, but the state set is CANCELED.
            transaction.State = EnumPointsTransactionState.CANCELED;
            transaction.Save();
            RemoveFromCache();
            Refresh();
        }

        /// <summary>
        /// Commits the prepared points created for specified order
        /// </summary>
        /// <param name="order"></param>
        public void CommitPointsForOrder(Order order)
        {
            // Every PREPARED transaction of the order is committed in one SaveCollection, with no
            // balance checks.
            LoyalityPointsTransactionCollection preparedPoints = getPreparedForOrder(order);
            foreach (LoyalityPointsTransaction pt in preparedPoints)
            {
                pt.State = EnumPointsTransactionState.COMMITTED;
            }
            preparedPoints.SaveCollection();

            RemoveFromCache();
            Refresh();
        }

        /// <summary>
        /// Cancels the prepared points created for specified order
        /// </summary>
        /// <param name="order"></param>
        public LoyalityPointsTransaction CancelPointsForOrder(Order order)
        {
            // The one-argument form also reverses the order's committed points.
            return CancelPointsForOrder(order, true);
        }

        public LoyalityPointsTransaction CancelPointsForOrder(Order order, bool cancelCommitedTransactions)
        {
            // Prepared transactions are cancelled, saved and the account refreshed before the
            // committed ones are handled, so the reversal uses the reloaded PointsValue.
            LoyalityPointsTransactionCollection preparedPoints = getPreparedForOrder(order);
            foreach (LoyalityPointsTransaction pt in preparedPoints)
            {
                pt.State = EnumPointsTransactionState.CANCELED;
            }
            preparedPoints.SaveCollection();

            RemoveFromCache();
            Refresh();

            // Returns the offsetting admin transaction, or null when the reversal is skipped or
            // the committed net is 0.
            if (cancelCommitedTransactions)
                return CancelCommittedPointsForOrder(order);
            else
                return null;
        }

        /// <summary>
        /// Reverses the net of the order's committed transactions with one committed admin
        /// transaction, capped so the balance does not go below 0. Example: balance 30, committed
        /// net +80: the cap gives 30, so -30 is written. Committed net -50 (paid with points)
        /// writes +50 in full. Returns null when the net is 0.
        /// </summary>
        public LoyalityPointsTransaction CancelCommittedPointsForOrder(Order order)
        {
            // cancel only committed transactions that would not lead to a negative state of points account
            double cancelIndicator = PointsValue;
            // Credits and debits are summed with their signs, so a debit (a points payment) lowers
            // the net.
            double cancelBalance = 0;

            LoyalityPointsTransactionCollection committedPoints = getCommittedForOrder(order);
            foreach (LoyalityPointsTransaction pt in committedPoints)
            {
                cancelBalance += pt.PointsValue;
            }

            // Nothing to reverse: either the order has no committed transactions or they add up to
            // 0.
            if (cancelBalance == 0) return null;

            if (cancelBalance > cancelIndicator)
                cancelBalance = cancelIndicator;

            // Committed through the admin path, so a DISABLED or SUSPENDED account does not block
            // it. The cap above keeps PointsValue minus the amount at or above 0. The unique ID is
            // built from the order's document number.
            LoyalityPointsTransaction pts = makeAdminPointTransaction(-cancelBalance, "Cancel objednávky číslo " + order.DocumentNumber, true, "CancelOrder_" + order.DocumentNumber, order);

            committedPoints.SaveCollection();

            RemoveFromCache();
            Refresh();

            return pts;
        }

        /// <summary>
        /// Returns collection of transactions of desired state made for a specific order
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        public LoyalityPointsTransactionCollection getPreparedForOrder(Order order)
        {
            return getTransactionsForOrder(order, EnumPointsTransactionState.PREPARED);
        }

        public LoyalityPointsTransactionCollection getCommittedForOrder(Order order)
        {
            return getTransactionsForOrder(order, EnumPointsTransactionState.COMMITTED);
        }

        public LoyalityPointsTransactionCollection getTransactionsForOrder(Order order, EnumPointsTransactionState inState)
        {
            // A new collection owned by the order on each call, not by this account.
            LoyalityPointsTransactionCollection coll = new LoyalityPointsTransactionCollectionForOrder(this._BusinessCore,
                "LoyalityPointsTransactionCollectionForOrder", order);

            //pridani na jiz existujici viev
            DynSql.WhereFilterValue _constraint;
            // If no "Status =" constraint exists yet, one with the requested state is added to
            // both the SQL filter and the view filter. If one exists, both are removed instead,
            // and the collection is returned without that state condition.
            if ((_constraint = coll.DynamicSql.FilterRoot.IsAppliedConstr("Status", DynSql.EnumCompareOperator.opEqual)) == null)
            {
                _constraint = coll.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Status"));
                _constraint.CompareOperator = DynSql.EnumCompareOperator.opEqual;
                _constraint.Value = (int)inState;
                if ((_constraint = coll.ViewFilter.FilterRoot.IsAppliedConstr("Status", DynSql.EnumCompareOperator.opEqual)) == null)
                    _constraint = coll.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Status"));
                _constraint.CompareOperator = DynSql.EnumCompareOperator.opEqual;
                _constraint.Value = (int)inState;
            }
            else
            {
                if ((_constraint = coll.DynamicSql.FilterRoot.IsAppliedConstr("Status", DynSql.EnumCompareOperator.opEqual)) != null)
                    coll.DynamicSql.FilterRoot.RemoveFilterValue(_constraint);
                if ((_constraint = coll.ViewFilter.FilterRoot.IsAppliedConstr("Status", DynSql.EnumCompareOperator.opEqual)) != null)
                    coll.ViewFilter.FilterRoot.RemoveFilterValue(_constraint);
            }

            return coll;


        }
        /// <summary>
        /// Returns collection of all transactions made for specific order
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        public LoyalityPointsTransactionCollection getTransactionsForOrder(Order order)
        {
            // No extra state constraint is added; which states appear follows the base class's
            // state flags.
            return new LoyalityPointsTransactionCollectionForOrder(this._BusinessCore,
                "LoyalityPointsTransactionCollectionForOrder", order);

        }

        /// <summary>
        /// Zrusi vsechny cekajici body u tohoto uctu
        /// </summary>
        public void CancelAllWaitingPoints(string remark)
        {
            // The loop bound and each item are read through PreparedPointsTransactions, so each of
            // these reads gets a new view from GetPreparedTransaction.
            for (int i = 0; i < PreparedPointsTransactions.Count; i++)
            {
                LoyalityPointsTransaction pnt = (PreparedPointsTransactions[i] as LoyalityPointsTransaction);
                // Every prepared transaction is cancelled; the remark only changes the
                // description. Example: description "Order 12" with remark "expired" becomes
                // "Order 12 expired", an empty description gives just "expired", and an empty
                // remark leaves it unchanged.
                pnt.State = EnumPointsTransactionState.CANCELED;
                string oldDesc = pnt.Description;
                if (!String.IsNullOrEmpty(remark))
                {
                    if (!String.IsNullOrEmpty(oldDesc)) { oldDesc = oldDesc + " "; }
                    oldDesc = oldDesc + remark;
                    pnt.Description = oldDesc;
                }
            }
            // The save also goes through a newly obtained view. Unlike the other state-changing
            // methods, nothing here evicts the account from cache or refreshes it.
            PreparedPointsTransactions.SaveCollection();
        }

        #endregion
    }
}
