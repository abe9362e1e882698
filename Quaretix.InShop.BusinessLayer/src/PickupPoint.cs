/*
 * Holds one pickup point record: coordinates, address, contact details and service flags, linked
 * to a delivery method. Its fields live in a private typed attribute object; every getter except
 * the key calls CheckAttributes with the property name before returning a field, and every setter
 * routes through SetAttrribute. Opening hours, opening exceptions and remarks are child
 * collections that are created only on first access. The save state is checked on the point's own
 * attributes first and then on each created collection, and saving writes the point's attributes
 * first, then the collections in a fixed order.
 */
using System;
using System.Threading.Tasks;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;
using System.Net.Mail;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Objekt PickupPoint implementuje Data Access Layer pro jednu entitu databáze - výdejní místa.
    /// </summary>
    public class PickupPoint : BaseBusinessObject, ISaveAsyncBusinessObject
    {
        /// <summary>
        /// Atributy objektu jako typovaná datová struktura.
        /// </summary>
        private PickupPointAttributes _Attributes = new PickupPointAttributes();

        /// <summary>
        /// Odkaz na objekt vztaženého způsobu doručení
        /// </summary>

        private DeliveryMethod _DeliveryMethod;

        /// <summary>
        /// Instance of opening hours collection instance.
        /// </summary>
        private PickupPointOpeningCollection _OpeningHours;

        /// <summary>
        /// Instance of pickup point messages collection for Opening exceptions
        /// </summary>
        private PickupPointMessageCollection _OpeningExceptions;

        /// <summary>
        /// Instance of pickup point messages collection for Remarks
        /// </summary>
        private PickupPointMessageCollection _Remarks;

        /// <summary>
        /// Konstruktor pro nově vytvářený objekt.
        /// </summary>
        private PickupPoint(BusinessCore core)
            : base(core)
        {

        }

        /// <summary>
        ///  Async metoda pro načtení výdejního autamtu z DB
        /// </summary>
        /// <param name="core"></param>
        /// <param name="iDPickupPoint"></param>
        /// <returns></returns>
        internal static async Task<PickupPoint> GetByPrimaryKeyAsync(BusinessCore core, int iDPickupPoint)
        {
            // The private constructor gives an empty object with no key, and the load then fills
            // it in. The returned object is in whatever state LoadByPrimaryKeyAsync leaves it;
            // nothing is checked here after the await.
            PickupPoint point = new PickupPoint(core);
            await point.LoadByPrimaryKeyAsync(iDPickupPoint);
            return point;
        }


        #region Object Constructors

        /// <summary>
        /// Konstruktor pro načítání dle primárního klíče.
        /// </summary>
        public PickupPoint(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

        /// <summary>
        /// Konstruktor pro případ, že je znám primární klíč z DB - typicky načtěný k zobrazení ze zobrazovací vrstvy.
        /// </summary>
        public PickupPoint(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

        /// <summary>
        /// Konstruktor pro import z DataTable.
        /// </summary>
        public PickupPoint(BusinessCore inBusinessCore, ObjectAttributes attributes) : base(inBusinessCore, attributes) { }

        /// <summary>
        /// Konstruktor pro tranfeser data z jiného objektu.
        /// </summary>
        public PickupPoint(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }
        /// <summary>
        /// This overload takes the key objects as plain objects instead of business objects. Like
        /// the overload above it, it only forwards to the base constructor.
        /// </summary>
        public PickupPoint(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }

        /// <summary>
        /// Konstruktor pro zadaný vztažený objekt (objekt v roli primárního klíče).
        /// Volá souběžný dvojicí (uniqueID, IDDeliveryMethod)
        /// </summary>
        public PickupPoint(BusinessCore inBusinessCore, DeliveryMethod inDeliveryMethod, string UniqueID, bool CreateNewIfNotExists) 
            : base(inBusinessCore)
        {
            // Both the delivery method and a non-empty UniqueID are required before any lookup. A
            // null method, a null string or "" each throw ENullObject, so no half-built object is
            // ever returned.
            if (inDeliveryMethod == null || string.IsNullOrEmpty(UniqueID)) throw new ENullObject();

            // int.MinValue is the same marker PickupPointAttributes uses for an unset ID, so a
            // delivery method that still has it has no row to search under. In that case the point
            // is created as new when CreateNewIfNotExists is true, and otherwise
            // EObjectNotInserted is thrown.
            if (inDeliveryMethod.IDDeliveryMethod != int.MinValue)
            {
                // The column names pair with the values in the next array by position, so both
                // arrays must keep the same order: first the delivery method ID, then the unique
                // ID.
                string[] objNames = new string[] { "intIDDeliveryMethod", "strUniqueID" };
                object[] objValues = new object[] { inDeliveryMethod.IDDeliveryMethod, UniqueID };

                try
                {
                    // When no row matches the pair, EdbItmNotExists is caught here. With
                    // CreateNewIfNotExists false it is swallowed, and the object stays as the base
                    // constructor left it, with nothing loaded and no keys filled in.
                    LoadByForeignKeys(objNames, objValues);
                }
                catch (EdbItmNotExists)
                {
                    // This is the only way a failed lookup turns into a new record. The caller can
                    // tell the two apart only from the resulting save state and key.
                    if (CreateNewIfNotExists) createNew(inDeliveryMethod, UniqueID);
                }
            }
            else if (CreateNewIfNotExists) createNew(inDeliveryMethod, UniqueID);
            else throw new EObjectNotInserted();
        }

        /// <summary>
        /// Public konstruktor pro nově vytvořený objekt.
        /// </summary>
        public static PickupPoint CreateNew(BusinessCore core, DeliveryMethod deliveryMethod, string UniqueID)
        {
            // Unlike the lookup constructor, this does no database search, so nothing here checks
            // whether the same delivery method and UniqueID pair already exists. The values go
            // through the DeliveryMethod and UniqueID setters, so SetProperty and SetAttrribute do
            // their own bookkeeping instead of the save state being forced.
            PickupPoint newObject = new PickupPoint(core);
            newObject.DeliveryMethod = deliveryMethod;
            newObject.UniqueID = UniqueID;

            return newObject;
        }

        /// <summary>
        /// Private metoda pro nově vytvořený objekt - založení objektu.
        /// </summary>
        private void createNew(DeliveryMethod inDeliveryMethod, string UniqueID)
        {
            // The fields are written directly, bypassing SetAttrribute, and the state is then set
            // to INSERTED by hand. The delivery method's ID is copied as it is at this moment. For
            // a method that was never saved this is int.MinValue, while the object reference is
            // still kept in _DeliveryMethod.
            _Attributes.UniqueID = UniqueID;
            _DeliveryMethod = inDeliveryMethod;
            _Attributes.IDDeliveryMethod = inDeliveryMethod.IDDeliveryMethod;
            _SaveState = EnumSaveState.INSERTED;
        }
        #endregion

        #region Implementace abstraktních vlastností a metod tříd ground

        /// <summary>
        /// Vrací svoje atributy jako typovanou strukturu.
        /// </summary>
        protected override BaseAttributes Attributes
        {
            // The base class reads and writes the point's data through this typed structure, which
            // is created when the field is declared rather than in a constructor.
            get { return _Attributes; }
        }

        /// <summary>
        /// primary key label in lower-case, cached for all instances
        /// </summary>
        private static string _primaryKeyLabelLower;
        /// <summary>
        /// Every PickupPoint instance shares the static cache. The first call asks the base class
        /// and stores the answer, and later calls return it without asking again.
        /// </summary>
        protected override string GetPrimaryKeyLabelLower()
        {
            // An empty or null cached value counts as not yet computed. If the base ever returned
            // "", it would be asked again on every call.
            if (!string.IsNullOrEmpty(_primaryKeyLabelLower)) return _primaryKeyLabelLower;

            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;
        }

        #endregion

        #region Atributy property

        /// <summary>
        /// Property pro primarni klic
        /// </summary>
        public int IDPickupPoint
        {
            get
            {
                // The key is read without CheckAttributes and has no setter. It stays int.MinValue
                // until the base class assigns it through SetPrimaryKey.
                return _Attributes.IDPickupPoint;
            }
        }

        /// <summary>
        /// Property pro atribut Longitude.
        /// </summary>
        [ExchangeAttrs(true)]
        public decimal Longitude
        {
            get
            {
                // Each attribute getter in this class follows this pattern: CheckAttributes with
                // the property's own name, then the raw field. A null string or an unset number is
                // returned as stored, without any conversion.
                CheckAttributes("Longitude");
                return _Attributes.Longitude;
            }
            set
            {
                // SetAttrribute receives the field by reference together with the new value, and
                // its result is written back into the same field. Every setter below repeats this
                // pattern.
                _Attributes.Longitude = SetAttrribute(ref _Attributes.Longitude, value);
            }
        }

        /// <summary>
        /// Property pro atribut Latitude.
        /// </summary>
        [ExchangeAttrs(true)]
        public decimal Latitude
        {
            get
            {
                CheckAttributes("Latitude");
                return _Attributes.Latitude;
            }
            set
            {
                _Attributes.Latitude = SetAttrribute(ref _Attributes.Latitude, value);
            }
        }

        /// <summary>
        /// Property pro atribut Active.
        /// </summary>
        [ExchangeAttrs(true)]
        public bool Active
        {
            get
            {
                CheckAttributes("Active");
                return _Attributes.Active;
            }
            set
            {
                _Attributes.Active = SetAttrribute(ref _Attributes.Active, value);
            }
        }

        /// <summary>
        /// Property pro atribut strShortcut.
        /// </summary>
        [ExchangeAttrs(true)]
        public string Shortcut
        {
            get
            {
                CheckAttributes("Shortcut");
                return _Attributes.Shortcut;
            }
            set
            {
                _Attributes.Shortcut = SetAttrribute(ref _Attributes.Shortcut, value);
            }
        }

        /// <summary>
        /// Property pro atribut strUniqueID.
        /// </summary>
        [ExchangeAttrs(true)]
        public string UniqueID
        {
            get
            {
                CheckAttributes("UniqueID");
                return _Attributes.UniqueID;
            }
            set
            {
                _Attributes.UniqueID = SetAttrribute(ref _Attributes.UniqueID, value);
            }
        }

        /// <summary>
        /// Property pro atribut strExternalCode.
        /// </summary>
        public string ExternalCode
        {
            get
            {
                CheckAttributes("ExternalCode");
                return _Attributes.ExternalCode;
            }
            set
            {
                _Attributes.ExternalCode = SetAttrribute(ref _Attributes.ExternalCode, value);
            }
        }

        /// <summary>
        /// Property pro atribut strTitle.
        /// </summary>
        public string Title
        {
            get
            {
                CheckAttributes("Title");
                return _Attributes.Title;
            }
            set
            {
                _Attributes.Title = SetAttrribute(ref _Attributes.Title, value);
            }
        }

        /// <summary>
        /// Property pro atribut Name.
        /// </summary>
        public string Name
        {
            get
            {
                CheckAttributes("Name");
                return _Attributes.Name;
            }
            set
            {
                _Attributes.Name = SetAttrribute(ref _Attributes.Name, value);
            }
        }

        /// <summary>
        /// Property pro atribut strCountryCode.
        /// </summary>
        public string CountryCode
        {
            get
            {
                CheckAttributes("CountryCode");
                return _Attributes.CountryCode;
            }
            set
            {
                // This setter alone calls CheckAttributes before writing, so the current value is
                // brought in before it is compared or trimmed.
                CheckAttributes("CountryCode");
                // Only the stored value is trimmed, and the incoming value is passed on unchanged.
                // For example, a stored "CZ " becomes "CZ" before SetAttrribute sees it. The null
                // check is needed because a string field can hold null even though its default is
                // "".
                if (_Attributes.CountryCode != null) _Attributes.CountryCode = _Attributes.CountryCode.Trim();
                _Attributes.CountryCode = SetAttrribute(ref _Attributes.CountryCode, value);
            }
        }

        /// <summary>
        /// Property pro atribut strDistrictName.
        /// </summary>
        public string DistrictName
        {
            get
            {
                CheckAttributes("DistrictName");
                return _Attributes.DistrictName;
            }
            set
            {
                _Attributes.DistrictName = SetAttrribute(ref _Attributes.DistrictName, value);
            }
        }

        /// <summary>
        /// Property pro atribut intIDDistrict.
        /// </summary>
        [ExchangeAttrs(true)]
        public int IDDistrict
        {
            get
            {
                CheckAttributes("IDDistrict");
                return _Attributes.IDDistrict;
            }
            set
            {
                _Attributes.IDDistrict = SetAttrribute(ref _Attributes.IDDistrict, value);
            }
        }

        /// <summary>
        /// Property pro atribut strPlace.
        /// </summary>
        public string Place
        {
            get
            {
                CheckAttributes("Place");
                return _Attributes.Place;
            }
            set
            {
                _Attributes.Place = SetAttrribute(ref _Attributes.Place, value);
            }
        }

        /// <summary>
        /// Property pro atribut strZipCode.
        /// </summary>
        public string ZipCode
        {
            get
            {
                CheckAttributes("ZipCode");
                return _Attributes.ZipCode;
            }
            set
            {
                _Attributes.ZipCode = SetAttrribute(ref _Attributes.ZipCode, value);
            }
        }

        /// <summary>
        /// Property pro atribut strCity.
        /// </summary>
        public string City
        {
            get
            {
                CheckAttributes("City");
                return _Attributes.City;
            }
            set
            {
                _Attributes.City = SetAttrribute(ref _Attributes.City, value);
            }
        }

        /// <summary>
        /// Property pro atribut strStreet.
        /// </summary>
        public string Street
        {
            get
            {
                CheckAttributes("Street");
                return _Attributes.Street;
            }
            set
            {
                _Attributes.Street = SetAttrribute(ref _Attributes.Street, value);
            }
        }

        /// <summary>
        /// Property pro atribut strStreetNo.
        /// </summary>
        public string StreetNo
        {
            get
            {
                CheckAttributes("StreetNo");
                return _Attributes.StreetNo;
            }
            set
            {
                _Attributes.StreetNo = SetAttrribute(ref _Attributes.StreetNo, value);
            }
        }

        /// <summary>
        /// Property pro atribut strPhone.
        /// </summary>
        public string Phone
        {
            get
            {
                CheckAttributes("Phone");
                return _Attributes.Phone;
            }
            set
            {
                _Attributes.Phone = SetAttrribute(ref _Attributes.Phone, value);
            }
        }

        /// <summary>
        /// Property pro atribut Email.
        /// </summary>
        public string Email
        {
            get
            {
                CheckAttributes("Email");
                return _Attributes.Email;
            }
            set
            {
                _Attributes.Email = SetAttrribute(ref _Attributes.Email, value);
            }
        }

        /// <summary>
        /// Property pro atribut strUrl.
        /// </summary>
        public string Url
        {
            get
            {
                CheckAttributes("Url");
                return _Attributes.Url;
            }
            set
            {
                _Attributes.Url = SetAttrribute(ref _Attributes.Url, value);
            }
        }
        /// <summary>
        /// Property pro atribut PhotoUrl.
        /// </summary>
        public string PhotoUrl
        {
            get
            {
                CheckAttributes("PhotoUrl");
                return _Attributes.PhotoUrl;
            }
            set
            {
                _Attributes.PhotoUrl = SetAttrribute(ref _Attributes.PhotoUrl, value);
            }
        }


        /// <summary>
        /// Property pro atribut intIDDeliveryMethod.
        /// </summary>
        public int IDDeliveryMethod
        {
            get
            {
                CheckAttributes("IDDeliveryMethod");
                return _Attributes.IDDeliveryMethod;
            }
            set
            {
                _Attributes.IDDeliveryMethod = SetAttrribute(ref _Attributes.IDDeliveryMethod, value);
            }
        }

        /// <summary>
        /// Property pro atribut strPointType.
        /// </summary>
        public string PointType
        {
            get
            {
                CheckAttributes("PointType");
                return _Attributes.PointType;
            }
            set
            {
                _Attributes.PointType = SetAttrribute(ref _Attributes.PointType, value);
            }
        }

        /// <summary>
        /// Property pro atribut strNetwork.
        /// </summary>
        public string Network
        {
            get
            {
                CheckAttributes("Network");
                return _Attributes.Network;
            }
            set
            {
                _Attributes.Network = SetAttrribute(ref _Attributes.Network, value);
            }
        }

        /// <summary>
        /// Property pro atribut strAgreementType.
        /// </summary>
        public string AgreementType
        {
            get
            {
                CheckAttributes("AgreementType");
                return _Attributes.AgreementType;
            }
            set
            {
                _Attributes.AgreementType = SetAttrribute(ref _Attributes.AgreementType, value);
            }
        }

        /// <summary>
        /// Property pro atribut intCardPaymentEnabled.
        /// </summary>
        public bool CardPaymentEnabled
        {
            get
            {
                CheckAttributes("CardPaymentEnabled");
                return _Attributes.CardPaymentEnabled;
            }
            set
            {
                _Attributes.CardPaymentEnabled = SetAttrribute(ref _Attributes.CardPaymentEnabled, value);
            }
        }

        /// <summary>
        /// Property pro atribut intWeekendOpen.
        /// </summary>
        public bool WeekendOpen
        {
            get
            {
                CheckAttributes("WeekendOpen");
                return _Attributes.WeekendOpen;
            }
            set
            {
                _Attributes.WeekendOpen = SetAttrribute(ref _Attributes.WeekendOpen, value);
            }
        }

        /// <summary>
        /// Property pro atribut intCODEnabled.
        /// </summary>
        public bool CODEnabled
        {
            get
            {
                CheckAttributes("CODEnabled");
                return _Attributes.CODEnabled;
            }
            set
            {
                _Attributes.CODEnabled = SetAttrribute(ref _Attributes.CODEnabled, value);
            }
        }

        /// <summary>
        /// Property pro atribut intLargePackageEnabled.
        /// </summary>
        public bool LargePackageEnabled
        {
            get
            {
                CheckAttributes("LargePackageEnabled");
                return _Attributes.LargePackageEnabled;
            }
            set
            {
                _Attributes.LargePackageEnabled = SetAttrribute(ref _Attributes.LargePackageEnabled, value);
            }
        }

        /// <summary>
        /// Property pro atribut intHeavyPackageEnabled.
        /// </summary>
        public bool HeavyPackageEnabled
        {
            get
            {
                CheckAttributes("HeavyPackageEnabled");
                return _Attributes.HeavyPackageEnabled;
            }
            set
            {
                _Attributes.HeavyPackageEnabled = SetAttrribute(ref _Attributes.HeavyPackageEnabled, value);
            }
        }

        /// <summary>
        /// Property pro atribut intReturnEnabled.
        /// </summary>
        public bool ReturnEnabled
        {
            get
            {
                CheckAttributes("ReturnEnabled");
                return _Attributes.ReturnEnabled;
            }
            set
            {
                _Attributes.ReturnEnabled = SetAttrribute(ref _Attributes.ReturnEnabled, value);
            }
        }

        /// <summary>
        /// Property pro atribut dtInsertedOn.
        /// </summary>
        public DateTime InsertedOn
        {
            // InsertedOn has no setter in this class, so it can only be filled in by loading.
            // Until then it keeps DBEngine.DATETIME_NULL_VALUE, and UpdatedOn below works the same
            // way.
            get
            {
                CheckAttributes("InsertedOn");
                return _Attributes.InsertedOn;
            }
        }

        /// <summary>
        /// Property pro atribut dtUpdatedOn.
        /// </summary>
        public DateTime UpdatedOn
        {
            get
            {
                CheckAttributes("UpdatedOn");
                return _Attributes.UpdatedOn;
            }
        }


        #endregion Atributy property

        #region Property pro vazbu 1:M

        /// <summary>
        /// Property pro vazbu M:1 na DeliveryMethod
        /// </summary>
        [ExchangeAttrs(true)]
        public DeliveryMethod DeliveryMethod
        {
            get
            {

                // The getter tries three sources in order: the cached object;
                // BusinessCore.GetDeliveryMethod when in server mode, not for exchange and with a
                // positive ID; otherwise GetPropertyValue. For example, with ServerMode true,
                // ForExchange false and ID 7, the result is GetDeliveryMethod(7), stored in the
                // field. The > 0 test keeps the unset int.MinValue ID away from that lookup.
                if (_DeliveryMethod != null)
                    return _DeliveryMethod;
                else if (this._BusinessCore.ServerMode == true && this._BusinessCore.ForExchange == false && this.IDDeliveryMethod > 0)
                {
                    // The object found here is kept in _DeliveryMethod, so later reads take the
                    // first branch and skip the core lookup.
                    this._DeliveryMethod = this._BusinessCore.GetDeliveryMethod(this.IDDeliveryMethod);
                    return this._DeliveryMethod; // první úroveň cache
                }
                else
                {
                    // The result is written back to the field, so a non-null answer is cached and
                    // a null answer leads to another GetPropertyValue call on the next read.
                    return _DeliveryMethod =
                           (DeliveryMethod)
                           GetPropertyValue("DeliveryMethod",
                                            _DeliveryMethod,
                                            IDDeliveryMethod);
                }
            }
            set
            {
                // SetProperty gets the old object, the new one, the ID field by reference and the
                // new ID. A null value passes int.MinValue, which returns the link to the same
                // unset marker used by the defaults.
                _DeliveryMethod = (DeliveryMethod)SetProperty(_DeliveryMethod, value, ref _Attributes.IDDeliveryMethod, value != null ? value.IDDeliveryMethod : int.MinValue);
            }
        }
        #endregion Property pro vazbu M:1

        #region Property pro vazbu 1:M

        /// <summary>
        /// Gets PickupPointOpeningCollection instance for NEW collections or 
        /// prepopulated collection for existing pickup point
        /// </summary>
        public PickupPointOpeningCollection OpeningHours
        {
            // The collection is bound to this point the first time it is read. A point whose hours
            // are never touched keeps the field null, so saving and state checks skip it.
            get { if (_OpeningHours == null) 
                    _OpeningHours = new PickupPointOpeningCollectionForPoint(_BusinessCore, "OpeningHours", this);     
                return _OpeningHours; }
            // The setter stores the given collection as it is. Assigning null makes the next read
            // build a fresh, empty-bound collection.
            set { _OpeningHours = value; }
        }

        /// <summary>
        /// Gets PickupPointMessageCollection instance for NEW collections or 
        /// prepopulated collection for existing pickup point and fixed MessageType = 1
        /// </summary>
        [DefaultPropertyValue(PropertyName = "MessageType", Value = 1)]
        public PickupPointMessageCollection OpeningExceptions
        {
            get
            {
                if (_OpeningExceptions == null)
                {
                    // Opening exceptions and remarks use the same collection type and are told
                    // apart only by MessageType, which is set right after construction to match
                    // the DefaultPropertyValue on this property.
                    _OpeningExceptions = new PickupPointMessageCollectionForPoint(_BusinessCore, "OpeningExceptions", this);
                    _OpeningExceptions.MessageType = 1;
                }
                return _OpeningExceptions;
            }
            // A collection assigned through this setter keeps whatever MessageType it already has;
            // only the getter's own creation sets it to 1.
            set { _OpeningExceptions = value; }
        }

        /// <summary>
        /// Gets PickupPointMessageCollection instance for NEW collections or 
        /// prepopulated collection for existing pickup point and fixed MessageType = 2
        /// </summary>
        [DefaultPropertyValue(PropertyName = "MessageType", Value = 2)]
        public PickupPointMessageCollection Remarks
        {
            get
            {
                if (_Remarks == null)
                {
                    // This is the same pattern as OpeningExceptions, but with MessageType 2.
                    _Remarks = new PickupPointMessageCollectionForPoint(_BusinessCore, "Remarks", this);
                    _Remarks.MessageType = 2;
                }
                return _Remarks;
            }
            // As with OpeningExceptions, a collection assigned here keeps its own MessageType.
            set { _Remarks = value; }
        }

        #endregion Property pro vazbu M:1


        #region Metody a funkce
        #region Save & internal save

        /// <summary>
        /// Gets state of all property collections.
        /// </summary>
        /// <returns></returns>
        protected override EnumSaveState GetPropertiesState()
        {
            // The point's own state comes first. A collection is consulted only while the result
            // is still UNCHANGED, and only if it was ever created.
            EnumSaveState result = base.GetPropertiesState();

            // The order is OpeningHours, then OpeningExceptions, then Remarks, and the first one
            // that reports a change decides the result. For example, if the base is UNCHANGED and
            // OpeningHours reports a change, the other two are neither checked nor written to the
            // save infos.
            if (result == EnumSaveState.UNCHANGED && _OpeningHours != null)
            {
                result = this.WriteCollectionToSaveInfos(_OpeningHours, "OpeningHours");
            }

            if (result == EnumSaveState.UNCHANGED && _OpeningExceptions != null)
            {
                result = this.WriteCollectionToSaveInfos(_OpeningExceptions, "OpeningExceptions");
            }

            if (result == EnumSaveState.UNCHANGED && _Remarks != null)
            {
                result = this.WriteCollectionToSaveInfos(_Remarks, "Remarks");
            }

            return result;
        }

        /// <summary>
        /// Save object and its attributes.
        /// </summary>
        /// <param name="CheckVersion">Check version before saving.</param>
        protected override void SaveAttrs(bool CheckVersion)
        {
            // The point's own attributes are saved before any child collection. Collections that
            // were never read are still null and are skipped.
            base.SaveAttrs(CheckVersion);

            // The collections are saved one after another in a fixed order: hours, exceptions,
            // remarks. Each one gets the same CheckVersion flag.
            if (_OpeningHours != null) _OpeningHours.SaveCollection(CheckVersion);
            if (_OpeningExceptions != null) _OpeningExceptions.SaveCollection(CheckVersion);
            if (_Remarks != null) _Remarks.SaveCollection(CheckVersion);
        }

        /// <summary>
        /// Async save object and its attributes.
        /// </summary>
        /// <param name="CheckVersion">Check version before saving.</param>
        protected override async Task SaveAttrsAsync(bool CheckVersion)
        {
            // This mirrors SaveAttrs with the same order. Each save is awaited before the next
            // starts, so the base save and the three collections never run at the same time.
            await base.SaveAttrsAsync(CheckVersion);

            if (_OpeningHours != null) await _OpeningHours.SaveCollectionAsync(CheckVersion);
            if (_OpeningExceptions != null) await _OpeningExceptions.SaveCollectionAsync(CheckVersion);
            if (_Remarks != null) await _Remarks.SaveCollectionAsync(CheckVersion);
        }

        #endregion Save & internal save

        #endregion Metody a funkce

        #region PickupPointAttributes Class
        /// <summary>
        /// Typovaná datová struktura pro atributy výdejního místa.
        /// </summary>
        private class PickupPointAttributes : BaseAttributes
        {
            /// <summary>
            /// The base class reads and assigns the point's integer key through these two
            /// overrides, which both map to IDPickupPoint.
            /// </summary>
            public override int GetPrimaryKey()
            {
                return IDPickupPoint;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDPickupPoint = Value;
            }

            #region Atributy

            /// <summary>
            /// int.MinValue marks an unset ID. The lookup constructor compares a delivery method's
            /// ID against it, and the DeliveryMethod setter writes it when the link is cleared.
            /// </summary>
            public int IDPickupPoint = int.MinValue;
            public Guid guid = Guid.Empty;
            public int IDDeliveryMethod = int.MinValue;
            public bool Active = false;
            /// <summary>
            /// int.MinValue converted to decimal gives -2147483648, far outside any longitude or
            /// latitude. An unset coordinate therefore cannot be mistaken for a real value such as
            /// 0.
            /// </summary>
            public decimal Longitude = int.MinValue;
            public decimal Latitude = int.MinValue;
            /// <summary>
            /// The string fields start as "" rather than null, so a fresh object returns empty
            /// text. A setter can still store null, which is why the CountryCode setter checks for
            /// it.
            /// </summary>
            public string UniqueID = string.Empty;
            public string Shortcut = string.Empty;
            public string ExternalCode = string.Empty;
            public string Title = string.Empty;
            public string Name = string.Empty;
            public string CountryCode = string.Empty;
            public string DistrictName = string.Empty;
            public int IDDistrict = int.MinValue;
            public string Place = string.Empty;
            public string ZipCode = string.Empty;
            public string City = string.Empty;
            public string Street = string.Empty;
            public string StreetNo = string.Empty;
            public string Phone = string.Empty;
            public string Email = string.Empty;
            public string Url = string.Empty;
            public string PhotoUrl = string.Empty;
            public string PointType = string.Empty;
            public string Network = string.Empty;
            public string AgreementType = string.Empty;
            /// <summary>
            /// The service flags start as false, so a new point reports none of these services
            /// until they are set.
            /// </summary>
            public bool CardPaymentEnabled = false;
            public bool WeekendOpen = false;
            public bool CODEnabled = false;
            public bool LargePackageEnabled = false;
            public bool HeavyPackageEnabled = false;
            public bool ReturnEnabled = false;
            /// <summary>
            /// Both timestamps start at the database layer's null date and have no setters in this
            /// class.
            /// </summary>
            public DateTime InsertedOn = DBEngine.DATETIME_NULL_VALUE;
            public DateTime UpdatedOn = DBEngine.DATETIME_NULL_VALUE;

            #endregion Atributy
        }
        #endregion PickupPointAttributes Class
    }
}
