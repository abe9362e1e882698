/*
 * Models a set of delivery parcels sent to a parcel service, plus the exception thrown when
 * cancelling a set that is already closed. Persisted values live in a nested attributes object:
 * getters call CheckAttributes with the property name and then return the field, and setters
 * assign SetAttrribute's result back. While the core is in exchange mode and not importing from
 * the server, most setters silently drop writes, and Status accepts only CANCELLED. ParcelService
 * and Carrier are resolved from their stored IDs through GetPropertyValue. The parcel collection
 * and the list of included orders are built on first access and cached, and AddParcel links a
 * parcel to the set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.BusinessLayer.ParcelServices
{
    /// <summary>
    /// Derives from InvalidOperationException, so handlers for that type also catch it.
    /// </summary>
    public class EClosedParcelSetCannotBeCancelled : System.InvalidOperationException
    {
        public EClosedParcelSetCannotBeCancelled() : base() { }
        public EClosedParcelSetCannotBeCancelled(string message) : base(message) { }
    }
    public class DeliveringParcelSet : ISObjectBase
    {
        /// <summary>
        /// Holds every stored value of the set; int.MinValue for IDs and
        /// DBEngine.DATETIME_NULL_VALUE for dates are the unset values, matching the Int32.MinValue
        /// that the object setters store for null.
        /// </summary>
        internal class DeliveringParcelSetAttributes : ISObjectBaseAttributes
        {
            public int IDDeliveringParcelSet = int.MinValue;
            public int IDParcelService = int.MinValue;
            public int IDCarrier = int.MinValue;
            public bool IsClosed = false;
            public DateTime ClosedOn = DBEngine.DATETIME_NULL_VALUE;
            public short Status = 0;
            public bool PassedToService = false;
            public DateTime PassedOn = DBEngine.DATETIME_NULL_VALUE;
            public string Name = String.Empty;
            public string Remark = String.Empty;
            /// <summary>
            /// The unset value is Int32.MinValue widened to long, not long.MinValue, so checks for
            /// an unset ReturnedID must compare with that value.
            /// </summary>
            public long ReturnedID = Int32.MinValue;
            public string ReturnedID1 = String.Empty;
            public string ReturnedID2 = String.Empty;
            public string LabelsUrl = String.Empty;
            public string FileUrl = String.Empty;
            public string HandoverUrl = String.Empty;
            public string Errors = String.Empty;
            public string LastRequest = String.Empty;
            public DateTime LastRequestOn = DBEngine.DATETIME_NULL_VALUE;
            public short LastResult = 0;

            public override int GetPrimaryKey()
            {
                return this.IDDeliveringParcelSet;
            }

            /// <summary>
            /// The primary key and IDDeliveringParcelSet are the same field, so the key set by the
            /// base class is what IDDeliveringParcelSet returns.
            /// </summary>
            public override void SetPrimaryKey(int Value)
            {
                this.IDDeliveringParcelSet = Value;
            }
        }

        private DeliveringParcelSetAttributes _Attributes = new DeliveringParcelSetAttributes();
        /// <summary>
        /// Cached related objects; the two object properties refresh these caches on every get or
        /// set.
        /// </summary>
        private ParcelService _ParcelService;
        private ParcelServiceCarrier _Carrier;
        private DeliveringParcelCollection _DeliveringParcels;
        private OrderCollection _IncludedOrders;

        /// <summary>
        /// Always throws, so instances come only from the parameterised constructors, and a
        /// subclass must chain to one of them.
        /// </summary>
        protected DeliveringParcelSet()
        {
            throw new Exception("Nespravne uziti, tento konstruktor se nesmi volat!");
        }

        public DeliveringParcelSet(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        /// <summary>
        /// Passes the same numeric type code as the constructor that takes only the core.
        /// </summary>
        public DeliveringParcelSet(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base(11003, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
        }

        public DeliveringParcelSet(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public DeliveringParcelSet(BusinessCore core, ObjectAttributes attrs)
            : base(core, attrs)
        {
        }

        public DeliveringParcelSet(BusinessCore inBusinessCore)
            : base(11003, inBusinessCore)
        {
        }
        #region << Attributes >>
        /// <summary>
        /// Interni indentifikace zaznamu
        /// </summary>
        public int IDDeliveringParcelSet
        {
            // Read-only and, unlike the other getters, returns the field without calling
            // CheckAttributes.
            get { return _Attributes.IDDeliveringParcelSet; }
        }

        /// <summary>
        /// Name
        /// </summary>
        [ExchangeAttrs(true)]
        public String Name
        {
            get { CheckAttributes("Name"); return _Attributes.Name; }
            // No exchange guard here, so Name is written in every mode, as are Remark and
            // ReturnedID.
            set { _Attributes.Name = SetAttrribute(ref _Attributes.Name, value); }
        }

        /// <summary>
        /// Poznamka
        /// </summary>
        [ExchangeAttrs(true)]
        public String Remark
        {
            get { CheckAttributes("Remark"); return _Attributes.Remark; }
            set { _Attributes.Remark = SetAttrribute(ref _Attributes.Remark, value); }
        }

        /// <summary>
        /// Number of generated parcel set
        /// </summary>
        [ExchangeAttrs(true)]
        public long ReturnedID
        {
            get { CheckAttributes("ReturnedID"); return _Attributes.ReturnedID; }
            set { _Attributes.ReturnedID = SetAttrribute(ref _Attributes.ReturnedID, value); }
        }

        /// <summary>
        /// Stav
        /// </summary>
        [ExchangeAttrs(true)]
        public EnumDeliveringParcelSetState Status
        {
            get { CheckAttributes("Status"); return (EnumDeliveringParcelSetState)_Attributes.Status; }
            // The guard equals !ForExchange || ImportFromServer, as on the later setters, but
            // CANCELLED always passes; during an exchange that is not importing from the server,
            // any other value is dropped without an error.
            set { if (!(_BusinessCore.ForExchange && !_BusinessCore.ImportFromServer) || (value == EnumDeliveringParcelSetState.CANCELLED)) _Attributes.Status = SetAttrribute(ref _Attributes.Status, (Int16)value);
                // In exchange server mode, cancelling also closes the set by writing the field
                // directly, bypassing SetAttrribute and the IsClosed setter's guard; ClosedOn is
                // not touched.
                if (value == EnumDeliveringParcelSetState.CANCELLED && _BusinessCore.ForExchange && _BusinessCore.ServerMode)
                {
                    this._Attributes.IsClosed = true;
                }
            }
        }

        /// <summary>
        /// ReturnedID1
        /// </summary>
        [ExchangeAttrs(true)]
        public String ReturnedID1
        {
            get { CheckAttributes("ReturnedID1"); return _Attributes.ReturnedID1; }
            // Writes only when not exchanging or when importing from the server; otherwise the
            // assignment is ignored without an exception. The same rule holds for the other
            // guarded setters below.
            set { if (!_BusinessCore.ForExchange || _BusinessCore.ImportFromServer)  _Attributes.ReturnedID1 = SetAttrribute(ref _Attributes.ReturnedID1, value); }
        }

        /// <summary>
        /// ReturnedID2
        /// </summary>
        [ExchangeAttrs(true)]
        public String ReturnedID2
        {
            get { CheckAttributes("ReturnedID2"); return _Attributes.ReturnedID2; }
            set { if (!_BusinessCore.ForExchange || _BusinessCore.ImportFromServer)  _Attributes.ReturnedID2 = SetAttrribute(ref _Attributes.ReturnedID2, value); }
        }

        /// <summary>
        /// URL k vytisteni stitku
        /// </summary>
        [ExchangeAttrs(true)]
        public String LabelsUrl
        {
            get { CheckAttributes("LabelsUrl"); return _Attributes.LabelsUrl; }
            set { if (!_BusinessCore.ForExchange || _BusinessCore.ImportFromServer)  _Attributes.LabelsUrl = SetAttrribute(ref _Attributes.LabelsUrl, value); }
        }

        /// <summary>
        /// URL k dokumentum
        /// </summary>
        [ExchangeAttrs(true)]
        public String FileUrl
        {
            get { CheckAttributes("FileUrl"); return _Attributes.FileUrl; }
            set { if (!_BusinessCore.ForExchange || _BusinessCore.ImportFromServer)  _Attributes.FileUrl = SetAttrribute(ref _Attributes.FileUrl, value); }
        }

        /// <summary>
        /// URL handover listu k vytisteni
        /// </summary>
        [ExchangeAttrs(true)]
        public String HandoverUrl
        {
            get { CheckAttributes("HandoverUrl"); return _Attributes.HandoverUrl; }
            set { if (!_BusinessCore.ForExchange || _BusinessCore.ImportFromServer) _Attributes.HandoverUrl = SetAttrribute(ref _Attributes.HandoverUrl, value); }
        }

        /// <summary>
        /// Chyby
        /// </summary>
        [ExchangeAttrs(true)]
        public String Errors
        {
            get { CheckAttributes("Errors"); return _Attributes.Errors; }
            set { if (!_BusinessCore.ForExchange || _BusinessCore.ImportFromServer)  _Attributes.Errors = SetAttrribute(ref _Attributes.Errors, value); }
        }

        /// <summary>
        /// Posledni pozadavek
        /// </summary>
        [ExchangeAttrs(true)]
        public String LastRequest
        {
            get { CheckAttributes("LastRequest"); return _Attributes.LastRequest; }
            set { if (!_BusinessCore.ForExchange || _BusinessCore.ImportFromServer)  _Attributes.LastRequest = SetAttrribute(ref _Attributes.LastRequest, value); }
        }

        /// <summary>
        /// Datum a cas posledniho pozadavku
        /// </summary>
        [ExchangeAttrs(true)]
        public DateTime LastRequestOn
        {
            get { CheckAttributes("LastRequestOn"); return _Attributes.LastRequestOn; }
            set { if (!_BusinessCore.ForExchange || _BusinessCore.ImportFromServer)  _Attributes.LastRequestOn = SetAttrribute(ref _Attributes.LastRequestOn, value); }
        }

        /// <summary>
        /// Posledni vysledek
        /// </summary>
        [ExchangeAttrs(true)]
        public Int16 LastResult
        {
            get { CheckAttributes("LastResult"); return _Attributes.LastResult; }
            set { if (!_BusinessCore.ForExchange || _BusinessCore.ImportFromServer)  _Attributes.LastResult = SetAttrribute(ref _Attributes.LastResult, value); }
        }

        /// <summary>
        /// Priznak, ze je sada ukoncena
        /// </summary>
        [ExchangeAttrs(true)]
        public bool IsClosed
        {
            get { CheckAttributes("IsClosed"); return _Attributes.IsClosed; }
            // Cancel goes through this setter, so its guard also limits what Cancel can change.
            set { if (!_BusinessCore.ForExchange || _BusinessCore.ImportFromServer) _Attributes.IsClosed = SetAttrribute(ref _Attributes.IsClosed, value); }
        }

        /// <summary>
        /// Datum a cas ukonceni sady
        /// </summary>
        [ExchangeAttrs(true)]
        public DateTime ClosedOn
        {
            get { CheckAttributes("ClosedOn"); return _Attributes.ClosedOn; }
            set { if (!_BusinessCore.ForExchange || _BusinessCore.ImportFromServer) _Attributes.ClosedOn = SetAttrribute(ref _Attributes.ClosedOn, value); }
        }


        /// <summary>
        /// Priznak, ze je sada predana sluzbe
        /// </summary>
        [ExchangeAttrs(true)]
        public bool PassedToService
        {
            get { CheckAttributes("PassedToService"); return _Attributes.PassedToService; }
            set { if (!_BusinessCore.ForExchange || _BusinessCore.ImportFromServer) _Attributes.PassedToService = SetAttrribute(ref _Attributes.PassedToService, value); }
        }

        /// <summary>
        /// An already closed set throws, including one that is already cancelled, so Cancel cannot
        /// run twice. IsClosed and ClosedOn are set before Status. During an exchange without
        /// server import and outside server mode, only Status is stored, so IsCancelled stays
        /// false.
        /// </summary>
        public void Cancel()
        {
            if (this.IsClosed) throw new EClosedParcelSetCannotBeCancelled();
            this.IsClosed = true;
            this.ClosedOn = DateTime.Now;
            this.Status = EnumDeliveringParcelSetState.CANCELLED;
        }

        public bool IsCancelled
        {
            // Needs both the closed flag and the CANCELLED status; a closed set with another
            // status is not reported as cancelled.
            get { return this.IsClosed && this.Status == EnumDeliveringParcelSetState.CANCELLED; }
        }

        /// <summary>
        /// Datum a cas predani sady sluzbe
        /// </summary>
        [ExchangeAttrs(true)]
        public DateTime PassedOn
        {
            get { CheckAttributes("PassedOn"); return _Attributes.PassedOn; }
            set { if (!_BusinessCore.ForExchange || _BusinessCore.ImportFromServer) _Attributes.PassedOn = SetAttrribute(ref _Attributes.PassedOn, value); }
        }

        /// <summary>
        /// ID ParcelService
        /// </summary>
        public Int32 IDParcelService
        {
            // Not marked with ExchangeAttrs and has no exchange guard, unlike the service-related
            // flags above; the same holds for IDCarrier.
            get { CheckAttributes("IDParcelService"); return _Attributes.IDParcelService; }
            set { _Attributes.IDParcelService = SetAttrribute(ref _Attributes.IDParcelService, value); }
        }

        /// <summary>
        /// ID ParcelServiceCarrier
        /// </summary>
        public Int32 IDCarrier
        {
            get { CheckAttributes("IDCarrier"); return _Attributes.IDCarrier; }
            set { _Attributes.IDCarrier = SetAttrribute(ref _Attributes.IDCarrier, value); }
        }
        #endregion
        #region << Props >>
        public ParcelService ParcelService
        {
            // Stores the result of GetPropertyValue back into the cache on each read, keyed by the
            // current IDParcelService.
            get { return _ParcelService = (ParcelService)GetPropertyValue("ParcelService", _ParcelService, IDParcelService); }
            // Assigning null stores Int32.MinValue as the ID, the same unset value the attributes
            // start with.
            set { _ParcelService = (ParcelService)SetProperty(_ParcelService, value, ref _Attributes.IDParcelService, value != null ? value.IDParcelService : Int32.MinValue); }
        }
        public ParcelServiceCarrier Carrier
        {
            get { return _Carrier = (ParcelServiceCarrier)GetPropertyValue("Carrier", _Carrier, IDCarrier); }
            set { _Carrier = (ParcelServiceCarrier)SetProperty(_Carrier, value, ref _Attributes.IDCarrier, value != null ? value.IDCarrier : Int32.MinValue); }
        }
        public String CarrierCode
        {
            // Returns null, not an empty string, when no carrier is set.
            get { return this.Carrier != null ? this.Carrier.Code : null; }
            set
            {
                if (String.IsNullOrEmpty(value)) this.Carrier = null;
                else
                {
                    // With no ParcelService a non-empty code is ignored and Carrier stays as it
                    // was, so ParcelService must be assigned before CarrierCode.
                    if (this.ParcelService != null)
                    {
                        ParcelServiceCarrier item = this.ParcelService.AllCarriers.FindByCode(value);
                        // An unknown code throws ArgumentException and leaves the current Carrier
                        // unchanged.
                        if (item == null) throw new ArgumentException(String.Format("CarrierCode '{0}' not found among AllCarriers of ParcelService", value));
                        this.Carrier = item;
                    }
                }
            }
        }

        public DeliveringParcelCollection DeliveringParcels
        {
            get
            {
                // Created once with this set as owner; later reads return the same instance.
                if (_DeliveringParcels == null) _DeliveringParcels = new DeliveringParcelCollectionForParcelSet(this._BusinessCore, "DeliveringParcelsForParcelSet", this);
                return _DeliveringParcels;
            }
        }

        public int OrdersCount
        {
            get
            {
                // Counts distinct positive IDOrder values: IDs 3, 3, 8 and int.MinValue give 2. It
                // is computed on every read, so it follows changes to DeliveringParcels.
                Dictionary<Int32, Boolean> d = new Dictionary<Int32, Boolean>();
                for (int i = 0; i < this.DeliveringParcels.Count; i++)
                {
                    int orderID = this.DeliveringParcels[i].IDOrder;
                    if (orderID > 0) { 
                        if (!d.ContainsKey(orderID))
                        {
                            d.Add(orderID, true);
                        }
                    }
                }
                return d.Count;
            }
        }

        public OrderCollection IncludedOrders
        {
            get
            {
                // Built only once, from the parcels present at first access; parcels added later
                // through AddParcel do not update it.
                if (_IncludedOrders == null)
                {
                    _IncludedOrders = new OrderCollection(this._BusinessCore, "IncludedOrders");
                    _IncludedOrders.ManuallyFilled = true;
                    Dictionary<Int32, Boolean> d = new Dictionary<Int32, Boolean>();
                    for (int i = 0; i < this.DeliveringParcels.Count; i++)
                    {
                        DeliveringParcel parcel = this.DeliveringParcels[i];
                        int orderID = parcel.IDOrder;
                        if (orderID > 0)
                        {
                            if (!d.ContainsKey(orderID))
                            {
                                d.Add(orderID, true);
                                // Adds the Order of the first parcel met for each positive ID, so
                                // orders keep the order of their first parcel.
                                _IncludedOrders.Add(parcel.Order);
                            }
                        }
                    }
                }
                return _IncludedOrders;
            }
        }
        #endregion

        protected override BaseAttributes Attributes { get { return this._Attributes; } }

        protected override void SaveAttrs(bool CheckVersion)
        {
            base.SaveAttrs(CheckVersion);
        }

        protected override EnumSaveState GetPropertiesState()
        {
            return base.GetPropertiesState();
        }

        /// <summary>
        /// The static cache is shared by all instances; it is filled on the first call, and an
        /// empty result from the base is fetched again on every call.
        /// </summary>
        private static string _primaryKeyLabelLower;
        protected override string GetPrimaryKeyLabelLower()
        {
            if (!String.IsNullOrEmpty(_primaryKeyLabelLower)) return _primaryKeyLabelLower;
            else
            {
                _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
                return _primaryKeyLabelLower;
            }
        }

        public override void PrefillValues()
        {
            base.PrefillValues();
            // EnsureCommHolder runs after the base prefill, so the defaults are in place first.
            this.EnsureCommHolder();
        }

        public void AddParcel(DeliveringParcel parcel)
        {
            // The parcel is linked to the set even if the collection has not been created yet.
            parcel.DeliveringParcelSet = this;
            // Appends only to an existing collection; if none exists, the parcel is not added
            // here, and IncludedOrders is never updated.
            if (_DeliveringParcels != null)
                _DeliveringParcels.Add(parcel);
        }
    }
}
