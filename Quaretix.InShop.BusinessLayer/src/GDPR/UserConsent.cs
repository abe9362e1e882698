/*
 * Models one recorded consent to an assigned processing reason. It is stored together with the
 * consent text it was given for, the confirmation requests sent or received for it and the
 * processing-log entries it produces. Field values live in a private attribute object: they are
 * read after CheckAttributes and written through SetAttrribute, while related objects are resolved
 * through GetPropertyValue from their stored IDs. IsRevoked and IsValid are tied together:
 * revoking clears validity, and a revoked consent cannot be made valid again except during a
 * server import for exchange. Saving writes the consent text first, then the consent itself, then
 * its requests and new log items.
 */
using System;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.BusinessLayer.GDPR {
    /// <summary>
    /// Chyba pri pokusu s neexistujicim souhlasem
    /// </summary>
    public class EUserConsentStateMismatch : Exception {
        /// <summary>
        /// Thrown by the IsValid setter when a revoked consent is set valid outside a server
        /// import.
        /// </summary>
        public EUserConsentStateMismatch(String message)
            : base(message) {

        }
    }

    /// <summary>
    /// Chyba kdy je potreba souhlas ale chybi (nema key nebo je oznaceny jako implicitni a platny)
    /// </summary>
    public class EUserConsentMissing : Exception {
        public EUserConsentMissing() {
        }
        public EUserConsentMissing(String message)
            : base(message) {

        }
    }


    /// <summary>
    /// Zaznam o souhlasu 
    /// </summary>
    public class UserConsent : BaseBusinessObject {
        /// <summary>
        /// Holds the persisted values; int.MinValue marks an unset key or number and
        /// DBEngine.DATETIME_NULL_VALUE an unset date. Each new attribute set starts with a freshly
        /// generated GUID, so a new consent has one before it is ever saved.
        /// </summary>
        private class UserConsentAttributes : Quaretix.InShop.MicroCore.BaseAttributes {
            public int IDUserConsent = int.MinValue;
            public int IDAssignedProcessingReason = int.MinValue;
            public Int16 ConsentType = 0;
            public Guid GUID = Guid.NewGuid();
            public Int16 AcquirePhase = 0;
            public Boolean IsValid = false;
            public Boolean IsRevoked = false;
            public String Remark = String.Empty;
            public DateTime CreatedOn = DBEngine.DATETIME_NULL_VALUE;
            public DateTime AcquiredOn = DBEngine.DATETIME_NULL_VALUE;
            public DateTime RevokedOn = DBEngine.DATETIME_NULL_VALUE;
            public Boolean IsVerificationSent = false;
            public DateTime VerificationSentOn = DBEngine.DATETIME_NULL_VALUE;
            public String VerificationCode = String.Empty;
            public String InsertedFromIP = String.Empty;
            public String VerifiedFromIP = String.Empty;
            public Boolean IsVerified = false;
            public String VerifiedEmail = String.Empty;
            public DateTime IsValidChangedOn = DBEngine.DATETIME_NULL_VALUE;
            public DateTime ChangedOn = DBEngine.DATETIME_NULL_VALUE;
            public int Repeated = int.MinValue;
            public DateTime RepeatedOn = DBEngine.DATETIME_NULL_VALUE;
            public int IDConsentText = int.MinValue;


            /// <summary>
            /// The consent's own ID serves as the primary key for the base object.
            /// </summary>
            public override int GetPrimaryKey() {
                return IDUserConsent;
            }

            public override void SetPrimaryKey(int Value) {
                IDUserConsent = Value;
            }
        }

        /// <summary>
        /// Created through the CreateAttributes override; Attributes and MyAttributes expose this
        /// same instance, one typed for the base class and one for this class.
        /// </summary>
        private UserConsentAttributes _Attributes;
        protected override void CreateAttributes() {
            _Attributes = new UserConsentAttributes();
        }

        private UserConsentAttributes MyAttributes {
            get {
                return _Attributes;
            }
        }

        protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes {
            get {
                return _Attributes;
            }
        }



        /// <summary>
        /// Re-entrancy guard for SaveAttrs; it is set while a save is running, so a nested save of
        /// this object during that save returns immediately.
        /// </summary>
        private Boolean _saving = false;

        /// <summary>
        /// Creates a new consent for the given reason; reason must not be null, because its
        /// PrimaryKey is read directly on the next line.
        /// </summary>
        public UserConsent(BusinessCore core, AssignedProcessingReason reason)
            : base(core) {
            this.AssignedProcessingReason = reason;
            this.IDAssignedProcessingReason = reason.PrimaryKey;
        }

        /// <summary>
        /// Binds to an existing consent by its primary key.
        /// </summary>
        public UserConsent(BusinessCore core, int PrimaryKey)
            : base(core, PrimaryKey) {
        }

        public UserConsent(BusinessCore core, Quaretix.InShop.MicroCore.ObjectData Data, string PropertyName)
            : base(core, Data, PropertyName) {
        }

        /// <summary>
        /// ID muze byt pouzito pokud je klic ve formatu cislo
        /// </summary>
        public int IDUserConsent {
            get {
                // Reads the key straight from the attributes, without the CheckAttributes call
                // that the other getters make.
                return _Attributes.GetPrimaryKey();
            }
        }
        /// <summary>
        /// ID muze byt pouzito pokud je klic ve formatu cislo
        /// </summary>
        public int IDAssignedProcessingReason {
            get {
                CheckAttributes("IDAssignedProcessingReason");
                return MyAttributes.IDAssignedProcessingReason;
            }
            set {
                // SetAttrribute receives the field by reference, and its return value is stored
                // back into that same field; every setter below follows this pattern.
                MyAttributes.IDAssignedProcessingReason = SetAttrribute(ref MyAttributes.IDAssignedProcessingReason, value);
            }
        }

        /// <summary>
        /// ID muze byt pouzito pokud je klic ve formatu cislo
        /// </summary>
        public int IDConsentText {
            get {
                CheckAttributes("IDConsentText");
                return MyAttributes.IDConsentText;
            }
            set {
                MyAttributes.IDConsentText = SetAttrribute(ref MyAttributes.IDConsentText, value);
            }
        }


        /// <summary>
        /// Read-only here; the value is the GUID the attribute object generated or loaded.
        /// </summary>
        public Guid GUID {
            get {
                CheckAttributes("GUID");
                return MyAttributes.GUID;
            }
        }


        public Boolean IsValid {
            get {
                CheckAttributes("IsValid");
                return MyAttributes.IsValid;
            }
            set {
                CheckAttributes("IsValid");
                // Only an actual change is processed, so assigning the current value never throws.
                if (MyAttributes.IsValid != value) {
                    // Example: with IsRevoked true, setting IsValid to true throws
                    // EUserConsentStateMismatch. The exception is when the core has both
                    // ForExchange and ImportFromServer set; then the imported state is accepted as
                    // given.
                    if (value == true && IsRevoked && !(_BusinessCore.ForExchange && _BusinessCore.ImportFromServer))
                        throw new EUserConsentStateMismatch("Nelze nastavit jako platný souhlas, který byl odvolán!");
                    MyAttributes.IsValid = SetAttrribute(ref MyAttributes.IsValid, value);
                }
            }
        }
        /// <summary>
        /// Ulozit odvolani zaleznosti v isvalid neni uzivatelsky rozhodnuti, ale interni
        /// </summary>
        public Boolean IsRevoked {
            get {
                CheckAttributes("IsRevoked");
                return MyAttributes.IsRevoked;
            }
            set {
                CheckAttributes("IsRevoked");
                if (MyAttributes.IsRevoked != value) {
                    MyAttributes.IsRevoked = SetAttrribute(ref MyAttributes.IsRevoked, value);
                    // Setting IsRevoked to true always drops validity, while setting it back to
                    // false leaves IsValid unchanged.
                    if (value) {
                        IsValid = false;
                    }
                }

            }
        }

        /// <summary>
        /// Stored as Int16 and cast to and from the enum; ConsentType below works the same way.
        /// </summary>
        public EnumConsentAcquirePhase AcquirePhase {
            get {
                CheckAttributes("AcquirePhase");
                return (EnumConsentAcquirePhase)MyAttributes.AcquirePhase;
            }
            set {
                MyAttributes.AcquirePhase = SetAttrribute(ref MyAttributes.AcquirePhase, (Int16)value);
            }
        }

        public EnumConsentType ConsentType {
            get {
                CheckAttributes("ConsentType");
                return (EnumConsentType)MyAttributes.ConsentType;
            }
            set {
                MyAttributes.ConsentType = SetAttrribute(ref MyAttributes.ConsentType, (Int16)value);
            }
        }

        /// <summary>
        /// Uzivatelsky komentar k fazi
        /// </summary>
        public String Remark {
            get {
                CheckAttributes("Remark");
                return MyAttributes.Remark;
            }
            set {
                MyAttributes.Remark = SetAttrribute(ref MyAttributes.Remark, value);
            }
        }
        /// <summary>
        /// CreatedOn, IsValidChangedOn and ChangedOn have no setter in this class.
        /// </summary>
        public DateTime CreatedOn {
            get {
                CheckAttributes("CreatedOn");
                return MyAttributes.CreatedOn;
            }
        }
        public DateTime AcquiredOn {
            get {
                CheckAttributes("AcquiredOn");
                return MyAttributes.AcquiredOn;
            }
            set {
                MyAttributes.AcquiredOn = SetAttrribute(ref MyAttributes.AcquiredOn, value);
            }
        }
        public DateTime RevokedOn {
            get {
                CheckAttributes("RevokedOn");
                return MyAttributes.RevokedOn;
            }
            set {
                MyAttributes.RevokedOn = SetAttrribute(ref MyAttributes.RevokedOn, value);
            }
        }
        public Boolean IsVerificationSent {
            get {
                CheckAttributes("IsVerificationSent");
                return MyAttributes.IsVerificationSent;
            }
            set {
                MyAttributes.IsVerificationSent = SetAttrribute(ref MyAttributes.IsVerificationSent, value);
            }
        }
        public DateTime VerificationSentOn {
            get {
                CheckAttributes("VerificationSentOn");
                return MyAttributes.VerificationSentOn;
            }
            set {
                MyAttributes.VerificationSentOn = SetAttrribute(ref MyAttributes.VerificationSentOn, value);
            }
        }
        public String VerificationCode {
            get {
                CheckAttributes("VerificationCode");
                return MyAttributes.VerificationCode;
            }
            set {
                MyAttributes.VerificationCode = SetAttrribute(ref MyAttributes.VerificationCode, value);
            }
        }
        public Boolean IsVerified {
            get {
                CheckAttributes("IsVerified");
                return MyAttributes.IsVerified;
            }
            set {
                MyAttributes.IsVerified = SetAttrribute(ref MyAttributes.IsVerified, value);
            }
        }
        /// <summary>
        /// z ktereho kontaktu byl overeny
        /// </summary>
        public String VerifiedEmail {
            get {
                CheckAttributes("VerifiedEmail");
                return MyAttributes.VerifiedEmail;
            }
            set {
                MyAttributes.VerifiedEmail = SetAttrribute(ref MyAttributes.VerifiedEmail, value);
            }
        }

        /// <summary>
        /// Z jake IP pridano
        /// </summary>
        public String InsertedFromIP {
            get {
                CheckAttributes("InsertedFromIP");
                return MyAttributes.InsertedFromIP;
            }
            set {
                MyAttributes.InsertedFromIP = SetAttrribute(ref MyAttributes.InsertedFromIP, value);
            }
        }

        /// <summary>
        /// Z jake IP ověřeno
        /// </summary>
        public String VerifiedFromIP {
            get {
                CheckAttributes("VerifiedFromIP");
                return MyAttributes.VerifiedFromIP;
            }
            set {
                MyAttributes.VerifiedFromIP = SetAttrribute(ref MyAttributes.VerifiedFromIP, value);
            }
        }

        public DateTime IsValidChangedOn {
            get {
                CheckAttributes("IsValidChangedOn");
                return MyAttributes.IsValidChangedOn;
            }
        }
        public DateTime ChangedOn {
            get {
                CheckAttributes("ChangedOn");
                return MyAttributes.ChangedOn;
            }
        }
        public int Repeated {
            get {
                CheckAttributes("Repeated");
                return MyAttributes.Repeated;
            }
            set {
                MyAttributes.Repeated = SetAttrribute(ref MyAttributes.Repeated, value);
            }
        }
        public DateTime RepeatedOn {
            get {
                CheckAttributes("RepeatedOn");
                return MyAttributes.RepeatedOn;
            }
            set {
                MyAttributes.RepeatedOn = SetAttrribute(ref MyAttributes.RepeatedOn, value);
            }
        }

        private AssignedProcessingReason _AssignedProcessingReason;
        public AssignedProcessingReason AssignedProcessingReason {
            get {

                // Resolves the reason from the cached field or from IDAssignedProcessingReason
                // through GetPropertyValue, and caches the result back into the field.
                return _AssignedProcessingReason = (AssignedProcessingReason)GetPropertyValue("AssignedProcessingReason", _AssignedProcessingReason, IDAssignedProcessingReason);
            }
            set {
                // SetProperty also updates the stored ID by reference; assigning null writes
                // int.MinValue as the key.
                _AssignedProcessingReason = (AssignedProcessingReason)SetProperty(_AssignedProcessingReason, value, ref _Attributes.IDAssignedProcessingReason, value != null ? value.PrimaryKey : int.MinValue);
            }
        }

        private UserConsentText _ConsentText;
        public UserConsentText ConsentText {
            get {

                // Same lazy resolution as AssignedProcessingReason, keyed by IDConsentText.
                return _ConsentText = (UserConsentText)GetPropertyValue("ConsentText", _ConsentText, IDConsentText);
            }
            set {
                // The key written by reference is the text's IDConsentText, or int.MinValue for
                // null.
                _ConsentText = (UserConsentText)SetProperty(_ConsentText, value, ref _Attributes.IDConsentText, value != null ? value.IDConsentText : int.MinValue);
            }
        }



        private UserConsentRequestCollection _requests = null;
        /// <summary>
        /// Poslane/Prijate jezdosti.
        /// Pokud se jesteně nedostala k uživateli klíč je stále nedefinovaný do doby než je uložena. Teprve pak je zaslána na mail...
        /// </summary>
        public UserConsentRequestCollection ConfirmationRequests {
            get {
                // Created on first access; SaveAttrs saves the requests only once this collection
                // exists.
                if (_requests == null) {
                    // The collection is bound to this consent as its owner under the name
                    // ConsentRequests.
                    _requests = new UserConsentRequestCollectionForConsent(_BusinessCore, "ConsentRequests", this);
                }
                return _requests;
            }
        }

        /// <summary>
        /// Prida do kolekce pozadavku nove zaslani/přijeti jezdosti...
        /// </summary>
        /// <param name="code">kod/email kterým je reference nazvana</param>
        /// <param name="consentText">zaslany/prijaty text souhlasu</param>
        public void AddRequest(String code, UserConsentText consentText) {
            // Prevents duplicates by a linear scan that matches on both code and consent-text ID.
            // Example: calling twice with code X and text 5 leaves a single request, while code X
            // with text 6 adds a second one. consentText must not be null, because its
            // IDConsentText is read.
            for (int i = 0; i < this.ConfirmationRequests.Count; i++) {
                UserConsentRequest req = this.ConfirmationRequests[i] as UserConsentRequest;
                if (req.Code == code && req.IDConsentText == consentText.IDConsentText)
                    return;
            }

            // The new request stays in memory only until SaveAttrs saves the collection.
            UserConsentRequest userConsentRequest = new UserConsentRequest(_BusinessCore, this, code, consentText);
            this.ConfirmationRequests.Add(userConsentRequest);
        }

        /// <summary>
        /// Nove záznamy v données logu co se maji ulozit. Spravuje se na urovni jednotlivej jezdostí... jiteřž každá může generovat různé zápisy v datech (jinak mohou třeba generovat i data od jiného zpracovatele)
        /// </summary>
        private LogDataProcessingCollection _addedLogItems = null;
        public LogDataProcessingCollection AddedLogItems {
            get {
                // Created on first access and marked ManuallyFilled; entries come from AddLogItem
                // and are written by SaveAttrs.
                if (_addedLogItems == null) {
                    _addedLogItems = new LogDataProcessingCollection(_BusinessCore, "AddedLogItems");
                    _addedLogItems.ManuallyFilled = true;
                }
                return _addedLogItems;
            }
        }



        /// <summary>
        /// Order matters here. The consent text is saved first so that its ID can be copied into
        /// IDConsentText before the base writes the consent's own attributes. Requests and log
        /// items are saved only after the consent itself.
        /// </summary>
        protected override void SaveAttrs(Boolean CheckVersion) {
            // A nested call made during a save returns without doing anything.
            if (_saving) return;
            _saving = true;
            try {
                //ulozi aktualni consent text, musi se ulozit i kdyz nebude nutne znovu vytvaret
                if (_ConsentText != null) {
                    _ConsentText.Save(CheckVersion);
                    IDConsentText = _ConsentText.IDConsentText;
                }
                base.SaveAttrs(CheckVersion);
                if (_requests != null)
                    _requests.SaveCollection(CheckVersion);
                if (_addedLogItems != null) {
                    _addedLogItems.SaveCollection(CheckVersion);
                }
            } finally {
                // Reset in finally, so a save that throws does not block later saves.
                _saving = false;
            }
        }

        #region podpurne veci

        /// <summary>
        /// Inserting a consent does not request its removal from the cache.
        /// </summary>
        protected override bool IsRemoveFromCacheOnInsertNeeded() {
            return false;
        }

        /// <summary>
        /// Merges child state into the base state: any child reporting something other than
        /// UNCHANGED makes the result CHANGED; otherwise the base state is returned as it is.
        /// Example: base UNCHANGED, ConsentText UNCHANGED, requests changed and log items UNCHANGED
        /// gives CHANGED.
        /// </summary>
        protected override EnumSaveState GetPropertiesState() {
            EnumSaveState state = base.GetPropertiesState();
            state = (WriteSinglePropertyToSaveInfos(_ConsentText, "ConsentText") != EnumSaveState.UNCHANGED ? EnumSaveState.CHANGED : state);
            state = (WriteCollectionToSaveInfos(_requests, "ConfirmationRequests") != EnumSaveState.UNCHANGED ? EnumSaveState.CHANGED : state);
            state = (WriteCollectionToSaveInfos(_addedLogItems, "AddedLogItems") != EnumSaveState.UNCHANGED ? EnumSaveState.CHANGED : state);
            return state;
        }

        /// <summary>
        /// Static, so the label is computed once and shared by all consents; if the base returns
        /// null or empty, it is asked again on every call.
        /// </summary>
        private static string _primaryKeyLabelLower;
        protected override string GetPrimaryKeyLabelLower() {
            if (!String.IsNullOrEmpty(_primaryKeyLabelLower))
                return _primaryKeyLabelLower;

            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;
        }


        /// <summary>
        /// Zjisteni jeslti dany email (hash) souhlasu je roven tomu co je verifikovano "loginem"
        /// </summary>
        internal Boolean IsVerifiedAgainst(String emailHash) {
            // True only when the consent is verified and VerifiedEmail equals the given value,
            // ignoring case.
            return IsVerified && String.Compare(VerifiedEmail, emailHash, true) == 0;
        }

        #endregion

        /// <summary>
        /// Vraci uroven souhlasu jestli je implicitni
        /// </summary>
        public bool IsImplicit {
            get {
                return ConsentType == EnumConsentType.IMPLICIT;
            }
        }

        /// <summary>
        /// Najde v ConfirmationRequest index ze ktereho se zachycuje alternativni platnost,...
        /// </summary>
        /// <param name="Code"></param>
        /// <returns></returns>
        internal UserConsentRequest FindConsentRequest(string Code) {
            // Returns the first request whose code matches exactly, or null when none does.
            for (int i = 0; i < this.ConfirmationRequests.Count; i++) {
                UserConsentRequest request = this.ConfirmationRequests[i] as UserConsentRequest;
                if (request.Code == Code) return request;
            }
            return null;
        }

        /// <summary>
        /// Provede svuj souhlas o odvolani tohoto souhlasu a zruší verfikaci
        /// </summary>
        internal void Revoke() {
            // Every revoke records a log entry of type CONSENT_REVOKED, whichever branch runs.
            LogDataProcessing log = AddLogItem();
            log.Type = LogDataProcessing.EnumLogDataProcessingType.CONSENT_REVOKED;
            // A valid consent ends in phase REVOKED and a not-yet-valid one in CANCELLED. Both
            // branches set IsRevoked, stamp RevokedOn with the current local time, clear
            // IsVerified and IsVerificationSent, and reset VerificationSentOn.
            if (IsValid) {
                // IsValid is cleared before IsRevoked is set; the IsRevoked setter would clear it
                // as well.
                IsValid = false;
                IsRevoked = true;
                this.RevokedOn = DateTime.Now;
                this.IsVerificationSent = false;
                this.VerificationSentOn = DateTime.MinValue;
                this.IsVerified = false;
                AcquirePhase = EnumConsentAcquirePhase.REVOKED;
                log.Message = "Platny souhlas odvolan";
            } else {
                this.IsVerificationSent = false;
                IsRevoked = true;
                this.RevokedOn = DateTime.Now;
                this.IsVerified = false;
                this.VerificationSentOn = DateTime.MinValue;
                AcquirePhase = EnumConsentAcquirePhase.CANCELLED;
                log.UserConsent = this;
                log.Message = "Jeste neplatny souhlas zrusen";
            }
        }

        /// <summary>
        /// zaznam v logu
        /// </summary>
        /// <returns></returns>
        internal LogDataProcessing AddLogItem() {
            // Links the entry to this consent, its reason and the reason's data holder; the reason
            // must resolve to an object, or reading IDPersonalDataHolder fails.
            LogDataProcessing log = new LogDataProcessing(_BusinessCore);
            log.AssignedProcessingReason = this.AssignedProcessingReason;
            log.UserConsent = this;
            log.IDPersonalDataHolder = this.AssignedProcessingReason.IDPersonalDataHolder;
            // The type starts as UNKNOWN; callers such as Revoke set the actual type and message.
            log.Type = LogDataProcessing.EnumLogDataProcessingType.UNKNOWN;

            // Queued in AddedLogItems and written only when the consent is saved.
            AddedLogItems.Add(log);
            return log;
        }

    }
}
