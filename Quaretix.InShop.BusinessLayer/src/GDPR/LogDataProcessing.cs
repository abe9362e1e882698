using System;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    /// <summary>
    /// Objekt zaznamenavajici zpracovani osobnich udaju, tj. operace se zpracovanim, ktere poskytovatel provadi v ramci aktualniho nastaveni
    /// </summary>
    [ClassDBTableAttribute("Inshop_LogDataProcessing_V_Neu")]
    public class LogDataProcessing : BaseBusinessObject
    {
        #region Atributy
        /// <summary>
        /// Atributy objektu
        /// </summary>
        private LogDataProcessingAttributes _Attributes;


        /// <summary>
        /// Called by the base class before use; every property reads from the instance created
        /// here.
        /// </summary>
        protected override void CreateAttributes()
        {
            _Attributes = new LogDataProcessingAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }


        /// <summary>
        /// int.MinValue stands for a missing key; normally either IDAssignedProcessingReason or
        /// IDUserConsent is set, according to the property comments.
        /// </summary>
        private class LogDataProcessingAttributes : BaseAttributes
        {
            #region Vlastnosti atributu

            /// <summary>
            /// Id
            /// </summary>
            public int IDRow = int.MinValue;
            /// <summary>
            /// Klíč na důvod zpracování
            /// </summary>
            public int IDAssignedProcessingReason = int.MinValue;
            /// <summary>
            /// Klíč na souhlas uživatele
            /// </summary>
            public int IDUserConsent = int.MinValue;
            /// <summary>
            /// Klíč na držitele osobních údajů
            /// </summary>
            public int IDPersonalDataHolder = int.MinValue;
            /// <summary>
            /// Typ činnosti
            /// </summary>
            public short Type = 0;
            /// <summary>
            /// Datum vložení záznamu do db
            /// </summary>
            public System.DateTime Inserted = DBEngine.DATETIME_NULL_VALUE;
            /// <summary>
            /// Textova zprava
            /// </summary>
            public string Message = string.Empty;
            /// <summary>
            /// Detailni informace o provadeni operace
            /// </summary>
            public string Details = string.Empty;

            #endregion Vlastnosti atributu

            /// <summary>
            /// IDRow is the primary key the base class uses to load and save the record.
            /// </summary>
            public override int GetPrimaryKey()
            {
                return IDRow;
            }
            public override void SetPrimaryKey(int Value)
            {
                IDRow = Value;
            }
        }

        #endregion Atributy

        #region Construction & Destruction

        /// <summary>
        /// Konstruktor pro tvorbu nove instance objektu.
        /// </summary>
        /// <param name="core">BusinessCore - jadro InShopu</param>
        public LogDataProcessing(BusinessCore core)
            : base(core)
        {
            // Only a newly created entry gets the local current time; entries loaded from the
            // database keep their stored Inserted value.
            _Attributes.Inserted = DateTime.Now;
        }

        /// <summary>
        /// Konstruktor pro tvorbu instance objektu od zaznamu v databazi.
        /// </summary>
        /// <param name="core">BusinessCore - jadro InShopu</param>
        /// <param name="PrimaryKey">ID objektu</param>
        public LogDataProcessing(BusinessCore core, int PrimaryKey)
            : base(core, PrimaryKey)
        {
        }

        /// <summary>
        /// Konstruktor pro tvorbu instance objektu od dat v datasetu
        /// </summary>
        /// <param name="core">BusinessCore - jadro InShopu</param>
        /// <param name="Data">Dataset, kde jsou obsazena data</param>
        /// <param name="PropertyName">Jmeno property</param>
        public LogDataProcessing(BusinessCore core, ObjectData Data, string PropertyName)
            : base(core, Data, PropertyName)
        {
        }

        #endregion Construction & Destruction

        #region Vlastnosti
        /// <summary>
        /// Id
        /// </summary>
        public int IDRow
        {
            // Read-only and not passed through CheckAttributes, because the key is set through
            // SetPrimaryKey.
            get { return _Attributes.IDRow; }
        }

        /// <summary>
        /// Klíč na důvod zpracování - null = souhlas uživatele
        /// </summary>
        public int IDAssignedProcessingReason
        {
            get { CheckAttributes("IDAssignedProcessingReason"); return _Attributes.IDAssignedProcessingReason; }
            set { _Attributes.IDAssignedProcessingReason = SetAttrribute(ref _Attributes.IDAssignedProcessingReason, value); }
        }

        /// <summary>
        /// Klíč na držitele osobních údajů
        /// </summary>
        public int IDPersonalDataHolder
        {
            get { CheckAttributes("IDPersonalDataHolder"); return _Attributes.IDPersonalDataHolder; }
            set { _Attributes.IDPersonalDataHolder = SetAttrribute(ref _Attributes.IDPersonalDataHolder, value); }
        }
        /// <summary>
        /// Klíč na souhlas uživatele - null = uložen důvod zpracování
        /// </summary>
        public int IDUserConsent
        {
            get { CheckAttributes("IDUserConsent"); return _Attributes.IDUserConsent; }
            set { _Attributes.IDUserConsent = SetAttrribute(ref _Attributes.IDUserConsent, value); }
        }

        /// <summary>
        /// Textová Zpráva
        /// </summary>
        public string Message
        {
            get { CheckAttributes("Message"); return _Attributes.Message; }
            set { _Attributes.Message = SetAttrribute(ref _Attributes.Message, value); }
        }
        /// <summary>
        /// Typ operace zpracování/evidence souhlasu uživatele
        /// </summary>
        public EnumLogDataProcessingType Type
        {
            // Stored as a short and cast to the enum; a stored value with no named member still
            // casts without error.
            get { CheckAttributes("Type"); return (EnumLogDataProcessingType)_Attributes.Type; }
            set { _Attributes.Type = SetAttrribute(ref _Attributes.Type, (short)value); }
        }

        /// <summary>
        /// Udělení souhlasu
        /// </summary>
        public UserConsent UserConsent
        {
            // Loads the object lazily from IDUserConsent and caches it in _UserConsent, so
            // repeated reads reuse one instance.
            get { return _UserConsent = (UserConsent)GetPropertyValue("UserConsent", _UserConsent, IDUserConsent); }
            // Setting null stores int.MinValue as the key, which clears the link to the consent.
            set { _UserConsent = (UserConsent)SetProperty(_UserConsent, value, ref _Attributes.IDUserConsent, value != null ? value.IDUserConsent : int.MinValue); }
        }
        /// <summary>
        /// Důvod zpracování
        /// </summary>
        public AssignedProcessingReason AssignedProcessingReason
        {
            // Same lazy load and cache pattern, keyed by IDAssignedProcessingReason.
            get { return _AssignedProcessingReason = (AssignedProcessingReason)GetPropertyValue("AssignedProcessingReason", _AssignedProcessingReason, IDAssignedProcessingReason); }
            // Null clears the key to int.MinValue; otherwise the reason's own primary key is
            // copied.
            set { _AssignedProcessingReason = (AssignedProcessingReason)SetProperty(_AssignedProcessingReason, value, ref _Attributes.IDAssignedProcessingReason, value != null ? value.IDAssignedProcessingReason : int.MinValue); }
        }
        /// <summary>
        /// Držitel osobních údajů
        /// </summary>
        public PersonalDataHolder PersonalDataHolder
        {
            // Same lazy load and cache pattern, keyed by IDPersonalDataHolder.
            get { return _PersonalDataHolder = (PersonalDataHolder)GetPropertyValue("PersonalDataHolder", _PersonalDataHolder, IDPersonalDataHolder); }
            // Null clears the key to int.MinValue; otherwise the holder's primary key is copied.
            set { _PersonalDataHolder = (PersonalDataHolder)SetProperty(_PersonalDataHolder, value, ref _Attributes.IDPersonalDataHolder, value != null ? value.IDPersonalDataHolder : int.MinValue); }
        }

        /// <summary>
        /// Caches for the lazily loaded related objects; the keys in _Attributes are what get
        /// saved.
        /// </summary>
        private UserConsent _UserConsent;
        private AssignedProcessingReason _AssignedProcessingReason;
        private PersonalDataHolder _PersonalDataHolder;



        #endregion Vlastnosti

        /// <summary>
        /// Druh zaznamu - co bylo za akce zalogovano
        /// </summary>
        public enum EnumLogDataProcessingType
        {
            /// <summary>
            /// Neznamy zaznam
            /// </summary>
            UNKNOWN = 0,
            /// <summary>
            /// Změna právního titulu
            /// </summary>
            LEGALTITLE_CHANGED,
            /// <summary>
            /// Zpracování vyprchalo - byla smazana vazba na zpracovani
            /// </summary>
            REASON_EXPIRED,
            /// <summary>
            /// Potvrzení souhlasu - tj. je udělen souhlas
            /// </summary>
            CONSENT_ACQUIRED,
            /// <summary>
            /// Zrušení souhlasu - tj. byl odvolan souhlas
            /// </summary>
            CONSENT_REVOKED,
            /// <summary>
            /// Odeslána žádost o ověření emailem
            /// </summary>
            CONSENT_VALIDATION_SENT,
            /// <summary>
            /// Potvrzení souhlasu bylo ověřeno emailem - udělen souhlas
            /// </summary>
            CONSENT_VALIDATED,
            /// <summary>
            /// Žádost o ověření vypršela v době, kdy se souhlas kontroloval.
            /// </summary>
            CONSENT_VALIDATION_EXPIRED,
            /// <summary>
            /// Kontrola potvrzení souhlasu se nezdařila, souhlas nebyl udělen
            /// </summary>
            CONSENT_VALIDATION_FAILED,
            /// <summary>
            /// Připravena žádost o ověření souhlasu, čeká na rozhraní, které ji postupně bude zpracovávat.
            /// </summary>
            CONSENT_VALIDATION_REQUEST_PREPARED,
            /// <summary>
            /// Anonymizace
            /// </summary>
            ANONYMIZED,
            /// <summary>
            /// Jina akce
            /// </summary>
            OTHER = 100
        };
       
    }
}
