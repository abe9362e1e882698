/*
 * Models one loyalty points transaction as two parts: a plain record of column values, and a
 * business object that wraps it through BaseBusinessObject. Every getter calls CheckAttributes
 * with the field name before reading the record, and every setter goes through SetAttrribute. The
 * linked account and order are fetched lazily through GetPropertyValue using the stored ids, and
 * assigning them writes those ids back into the record. Instances are either loaded by primary key
 * or from ObjectData, or built with the internal constructor, which sets account, order, value,
 * description, type, state and unique id.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.BusinessLayer.Loyalty;

namespace Quaretix.InShop.BusinessLayer.Loyalty
{
    /// <summary>
    /// Each field starts at a DBEngine null marker, meaning no value, or at an empty string.
    /// IDPointsTransaction serves as the primary key.
    /// </summary>
    public class LoyalityPointsTransactionAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDPointsTransaction;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDPointsTransaction = Value;
        }

		public int IDPointsTransaction = DBEngine.INT_NULL_VALUE;
        public string Description = string.Empty;
        public int IDPointsAccount = DBEngine.INT_NULL_VALUE;
        public int IDOrder = DBEngine.INT_NULL_VALUE;
        public int Type = DBEngine.INT_NULL_VALUE;
        public int State = DBEngine.INT_NULL_VALUE;
        /// <summary>
        /// These double fields take the integer null marker converted to double.
        /// </summary>
        public double PointsValue = DBEngine.INT_NULL_VALUE;
        public double AccountPointsSumBefore = DBEngine.INT_NULL_VALUE;
        public DateTime Created = DBEngine.DATETIME_NULL_VALUE;
        public DateTime Committed = DBEngine.DATETIME_NULL_VALUE;
        public string UniqueID = string.Empty;
        public double AccountPointsSumBeforeCommit = DBEngine.INT_NULL_VALUE;
        public double AccountPointsSumAfterCommit = DBEngine.INT_NULL_VALUE;
        /// <summary>
        /// Error starts at 0, not at a null marker.
        /// </summary>
        public short Error = 0;
    }

    public class LoyalityPointsTransaction : BaseBusinessObject
    {
        /// <summary>
        /// The record is created eagerly; CreateAttributes only recreates it when the field is
        /// null.
        /// </summary>
        private LoyalityPointsTransactionAttributes _Attributes = new LoyalityPointsTransactionAttributes();
        /// <summary>
        /// Cached related objects, which stay null until first read through PointsAccount or Order,
        /// or until assigned.
        /// </summary>
        private LoyalityPointsAccount _PointsAccount = null;
        private Order _Order = null;

        /// <summary>
        /// Hands the record to BaseBusinessObject, whose CheckAttributes, SetAttrribute and
        /// primary-key handling work on it.
        /// </summary>
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new LoyalityPointsTransactionAttributes();
        }

        #region Atributy

        public int IDPointsTransaction
        {
            get
            {
                CheckAttributes("IDPointsTransaction");
                return _Attributes.IDPointsTransaction;
            }
        }

        public int IDPointsAccount
        {
            get
            {
                CheckAttributes("IDPointsAccount");
                return _Attributes.IDPointsAccount;
            }
        }

        public int IDOrder
        {
            get
            {
                CheckAttributes("IDOrder");
                return _Attributes.IDOrder;
            }
        }

        /// <summary>
        /// Stored as an int and cast to the enum. The setter is private, so only the creating
        /// constructor sets the type.
        /// </summary>
        public EnumPointsTransactionType Type
        {
            get
            {
                CheckAttributes("Type");
                return (EnumPointsTransactionType)_Attributes.Type;
            }
            private set
            {
                // SetAttrribute receives the field by reference, and its return value is also
                // stored in that same field.
                _Attributes.Type = SetAttrribute(ref _Attributes.Type, (int)value);
            }

        }

        public EnumPointsTransactionState State
        {
            get
            {
                CheckAttributes("State");
                return (EnumPointsTransactionState)_Attributes.State;
            }
            set
            {
                _Attributes.State = SetAttrribute(ref _Attributes.State, (int)value);
            }
        }

        /// <summary>
        /// Stored as a short in the record and cast to and from the enum.
        /// </summary>
        public EnumPointsTransactionError Error
        {
            get
            {
                CheckAttributes("Error");
                return (EnumPointsTransactionError)_Attributes.Error;
            }
            set
            {
                _Attributes.Error = SetAttrribute(ref _Attributes.Error, (short)value);
            }
        }

        public string Description
        {
            get
            {
                CheckAttributes("Description");
                return _Attributes.Description;
            }
            set
            {
                _Attributes.Description = SetAttrribute(ref _Attributes.Description, value);
            }
        }

        /// <summary>
        /// Navýšení nebo odečtení počtu bodů, které vedlo k vytvoření aktuálního transakčního řádku. 
        /// Transakce typu ADD je vždy kladná a transakce typu SUB je vždy záporná.
        /// </summary>
        public double PointsValue
        {
            get
            {
                CheckAttributes("PointsValue");
                return _Attributes.PointsValue;
            }
            // Private, so the points value is fixed by the creating constructor.
            private set
            {
                _Attributes.PointsValue = SetAttrribute(ref _Attributes.PointsValue, value);
            }
        }
        
        /// <summary>
        /// Stav bodového konta před provedením navýšení nebo snížení zaevidovaného v tomto transakčním řádku.
        /// </summary>
        public double AccountPointsSumBefore
        {
            // No setter exists in this class, so this value and the commit sums below come only
            // from loaded data.
            get
            {
                CheckAttributes("AccountPointsSumBefore");
                return _Attributes.AccountPointsSumBefore;
            }
        }

        /// <summary>
        /// Stav bodového konta před pravým provedením zaevidovaného v tomto transakčním řádku.
        /// Provádí se ve chvíli, kdy je tato transakce zapsána na konto uživatele.
        /// </summary>
        public double AccountPointsSumBeforeCommit
        {
            get
            {
                CheckAttributes("AccountPointsSumBeforeCommit");
                return _Attributes.AccountPointsSumBeforeCommit;
            }
        }

        /// <summary>
        /// Stav bodového konta po provedení zaevidovaného v tomto transakčním řádku.
        /// Provádí se ve chvíli, kdy je tato transakce zapsána na konto uživatele.
        /// </summary>
        public double AccountPointsSumAfterCommit
        {
            get
            {
                CheckAttributes("AccountPointsSumAfterCommit");
                return _Attributes.AccountPointsSumAfterCommit;
            }
        }

        /// <summary>
        /// Datum provedení operace.
        /// </summary>
        public DateTime Committed
        {
            get
            {
                CheckAttributes("Committed");
                return _Attributes.Committed;
            }
        }

        /// <summary>
        /// Datum vytvoření.
        /// </summary>
        public DateTime Created
        {
            get
            {
                CheckAttributes("Created");
                return _Attributes.Created;
            }
        }


        /// <summary>
        /// Identifikátor transakce.
        /// </summary>
        public string UniqueID
        {
            get
            {
                CheckAttributes("UniqueID");
                return _Attributes.UniqueID;
            }
            private set
            {
                _Attributes.UniqueID = SetAttrribute(ref _Attributes.UniqueID, value);
            }
        }
        #endregion

        #region BO Section

        /// <summary>
        /// The getter passes the cached account and IDPointsAccount to GetPropertyValue and caches
        /// what it returns. The setter stores the new account's IDPointsAccount, or int.MinValue
        /// for null, into the record.
        /// </summary>
        public LoyalityPointsAccount PointsAccount
        {
            get
            {
                return _PointsAccount = (LoyalityPointsAccount)GetPropertyValue("PointsAccount", _PointsAccount, IDPointsAccount);
            }
            internal set
            {
                _PointsAccount = (LoyalityPointsAccount)SetProperty(_PointsAccount, value, ref _Attributes.IDPointsAccount, (value != null ? value.IDPointsAccount : int.MinValue));
            }
        }

        /// <summary>
        /// Same lazy pattern as PointsAccount, keyed by IDOrder; a null order stores int.MinValue
        /// as the id.
        /// </summary>
        public Order Order
        {
            get
            {
                return _Order = (Order)GetPropertyValue("Order", _Order, IDOrder);
            }
            internal set
            {
                _Order = (Order)SetProperty(_Order, value, ref _Attributes.IDOrder, (value != null ? value.IDOrder : int.MinValue));
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Loads an existing transaction by its primary key.
        /// </summary>
        internal LoyalityPointsTransaction(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }


        internal LoyalityPointsTransaction(BusinessCore inBusinessCore, LoyalityPointsAccount pAccount, Order order, double pValue, string description, EnumPointsTransactionType pType, EnumPointsTransactionState pState, string uniqueID)
            : base(inBusinessCore)
        {
            // Each value goes through its property setter rather than the raw record, so
            // SetProperty and SetAttrribute handle the linked ids and attribute writes.
            Order = order;
            PointsAccount = pAccount;
            PointsValue = pValue;
            Description = description;
            Type = pType;
            State = pState;
            UniqueID = uniqueID;
        }

        /// <summary>
        /// Builds the object from ObjectData under the given property name.
        /// </summary>
        public LoyalityPointsTransaction(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        #endregion

        #region Members
        /// <summary>
        /// A plain auto-property outside LoyalityPointsTransactionAttributes, so it is not part of
        /// the stored record.
        /// </summary>
        public string LastError { get; set;}
        #endregion
    }
}
