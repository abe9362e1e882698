/*
 * Models one configurable GDPR processing-reason kind as a persisted business object. It links a
 * processing reason, legal titles and account processing reasons, holds localized consent texts,
 * and owns collections of events and rules. Most settings come in pairs: a custom value and a Def
 * value. Each getter returns the custom value only when it is marked as set, either by an IsValid
 * flag or by differing from a sentinel such as 0, int.MinValue, an empty string or
 * DBEngine.DATETIME_NULL_VALUE; otherwise it returns the Def value. The CanAssign and
 * CanAutoAssign overloads combine Enabled, expiry, account, order or owner filters and, for
 * CanAssign, the event list to decide whether a kind applies. SaveAttrs writes referenced objects
 * first, then this row, then the child collections.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    /// <summary>
    /// The base constructor receives the object type GDPR_PROCESSINGREASONKIND. Every setting lives
    /// in the private attribute holder, and each property getter calls CheckAttributes before it
    /// reads that holder.
    /// </summary>
    public class ProcessingReasonKind : LangISObjectBase
    {
        #region Attributes

        /// <summary>
        /// Holds the raw stored values. Integer IDs and numbers use int.MinValue to mean "not set",
        /// enum-backed shorts use 0, and dates use DBEngine.DATETIME_NULL_VALUE. The Def fields
        /// hold the fallback values. Each IsValid flag records whether the matching bool field is a
        /// real custom value or should be ignored in favour of its default.
        /// </summary>
        private class ProcessingReasonKindAttributes : LangISObjectBaseAttributes
        {
            /// <summary>
            /// The primary key of this object is IDProcessingReasonKind, so the base class reads
            /// and writes the key through this field.
            /// </summary>
            public override int GetPrimaryKey()
            {
                return IDProcessingReasonKind;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDProcessingReasonKind = Value;
            }

            /// <summary>
            /// Stays int.MinValue until a key is assigned through SetPrimaryKey.
            /// </summary>
            public int IDProcessingReasonKind = int.MinValue;
            public int IDProcessingReason = int.MinValue;
            public int DefIDLegalTitle = int.MinValue;
            public int IDLegalTitle = int.MinValue;
            /// <summary>
            /// TargetType has no Def counterpart, so its getter casts the stored short directly,
            /// with no fallback.
            /// </summary>
            public short TargetType = 0;
            public int Ordering = int.MinValue;
            public int IDAccountProcessingReason = int.MinValue;
            public int DefIDAccountProcessingReason = int.MinValue;
            /// <summary>
            /// A stored 0 means no custom dependency mode is set, and the DependencyMode getter
            /// then falls through to DefDependencyMode.
            /// </summary>
            public short DependencyMode = 0;
            public short DefDependencyMode = 0;
            public bool Locked = false;
            public bool DefEnabled = false;
            public bool Enabled = false;
            /// <summary>
            /// While this flag is false, the Enabled getter ignores the stored Enabled value and
            /// returns DefEnabled. The other IsValid fields work the same way for their bools.
            /// </summary>
            public bool EnabledIsValid = false;
            public bool DefAssignOnEventEnabled = false;
            public bool AssignOnEventEnabled = false;
            public bool AssignOnEventEnabledIsValid = false;
            public bool DefUserConsentRequired = false;
            public bool UserConsentRequiredIsValid = false;
            public bool UserConsentRequired = false;
            public int IDConsentLanguageDependant = int.MinValue;
            public bool DefEmailVerificationRequired = false;
            public bool EmailVerificationRequired = false;
            public bool EmailVerificationRequiredIsValid = false;
            public bool IsConsentImplicit = false;
            public bool DefIsConsentImplicit = false;
            public bool IsConsentImplicitIsValid = false;
            public string FormConsentName = string.Empty;
            public string DefFormConsentName = string.Empty;
            public bool SetDefaultExpiration = false;
            public bool DefSetDefaultExpiration = false;
            public bool SetDefaultExpirationIsValid = false;
            public short ExpirationUnit = 0;
            public short DefExpirationUnit = 0;
            public int DefaultExpiration = int.MinValue;
            public int DefDefaultExpiration = int.MinValue;
            /// <summary>
            /// Getters treat only dates later than DATETIME_NULL_VALUE as real dates, so leaving a
            /// field at this value means "no date".
            /// </summary>
            public DateTime ExpiresOn = DBEngine.DATETIME_NULL_VALUE;
            public DateTime DefExpiresOn = DBEngine.DATETIME_NULL_VALUE;
            public short FinishingMode = 0;
            public short DefFinishingMode = 0;
            public short AutoAssignment = 0;
            public short DefAutoAssignment = 0;
            public bool ImplicitConsentOnAutoAssignment = false;
            public bool DefImplicitConsentOnAutoAssignment = false;
            public bool ImplicitConsentOnAutoAssignmentIsValid = false;
            public bool Visible = false;
            public bool DefVisible = false;
            public bool VisibleIsValid = false;
            /// <summary>
            /// Each For and DefFor pair is an enum code for an account filter; 0 in the For field
            /// means the DefFor value decides.
            /// </summary>
            public short ForCustomerType = 0;
            public short DefForCustomerType = 0;
            public short ForRegistered = 0;
            public short DefForRegistered = 0;
            public short ForAutoRegistered = 0;
            public short DefForAutoRegistered = 0;
            public short ForAccountUsage = 0;
            public short DefForAccountUsage = 0;
            public short ForSendNews = 0;
            public short DefForSendNews = 0;
            public short ForPublicAddress = 0;
            public short DefForPublicAddress = 0;
        }

        /// <summary>
        /// Cached referenced objects. GetPropertyValue refills each one from its stored ID, and
        /// SaveAttrs saves any that are non-null before this row.
        /// </summary>
        private ProcessingReason _ProcessingReason;
        private LegalTitle _LegalTitle;
        private LegalTitle _DefLegalTitle;
        private ProcessingReason _AccountProcessingReason;
        private ProcessingReason _DefAccountProcessingReason;
        private LanguageDependant _ConsentLanguageDependant;
        /// <summary>
        /// Created on first access by the matching property. While one is still null, SaveAttrs and
        /// GetPropertiesState pass over it.
        /// </summary>
        private ProcessingReasonKindToEventCollection _Events;
        private ProcessingReasonKindToEventCollection _BuiltInEvents;
        private ProcessingReasonRuleCollection _Rules;
        private ProcessingReasonRuleCollection _BuiltInRules;
        private ProcessingReasonKindAttributes _Attributes;
        /// <summary>
        /// Static, so every instance of this class shares a single cached label.
        /// </summary>
        private static string _primaryKeyLabelLower;

        /// <summary>
        /// Supplies the single attribute holder. Attributes exposes it typed as the base class, and
        /// MyAttributes exposes it typed as the nested class so the typed fields can be reached.
        /// </summary>
        protected override void CreateAttributes()
        {
            _Attributes = new ProcessingReasonKindAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        private ProcessingReasonKindAttributes MyAttributes
        {
            get { return _Attributes; }
        }
        #endregion

        #region SaveAttrs

        /// <summary>
        /// Saves each referenced object that is loaded or assigned, then copies its key into the
        /// matching foreign-key attribute. Only after that does it call base.SaveAttrs to write
        /// this kind's own row. The child collections are saved last, so this kind has been written
        /// before the items that were built with a reference to it.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            if (_AccountProcessingReason != null)
            {
                // Save runs before the ID is read back, so a reason created only in memory
                // contributes the key it received on saving rather than int.MinValue.
                _AccountProcessingReason.Save(CheckVersion);
                IDAccountProcessingReason = _AccountProcessingReason.IDProcessingReason;
            }

            if (_DefAccountProcessingReason != null)
            {
                _DefAccountProcessingReason.Save(CheckVersion);
                DefIDAccountProcessingReason = _DefAccountProcessingReason.IDProcessingReason;
            }

            if (_ProcessingReason != null)
            {
                _ProcessingReason.Save(CheckVersion);
                IDProcessingReason = _ProcessingReason.IDProcessingReason;
            }

            if (_LegalTitle != null)
            {
                _LegalTitle.Save(CheckVersion);
                IDLegalTitle = _LegalTitle.IDLegalTitle;
            }

            if (_DefLegalTitle != null)
            {
                _DefLegalTitle.Save(CheckVersion);
                DefIDLegalTitle = _DefLegalTitle.IDLegalTitle;
            }

            if (_ConsentLanguageDependant != null)
            {
                _ConsentLanguageDependant.Save(CheckVersion);
                IDConsentLanguageDependant = _ConsentLanguageDependant.IDLanguageDependant;
            }

            // By this point every foreign-key attribute holds the current key of its referenced
            // object.
            base.SaveAttrs(CheckVersion);

            // Collections that were never accessed stay null and are not touched.
            if (_Events != null)
                _Events.SaveCollection(CheckVersion);

            if (_BuiltInEvents != null)
                _BuiltInEvents.SaveCollection(CheckVersion);

            if (_Rules != null)
                _Rules.SaveCollection(CheckVersion);

            if (_BuiltInRules != null)
                _BuiltInRules.SaveCollection(CheckVersion);

        }

        #region GetPropertiesState

        /// <summary>
        /// Starts from the base state and switches the result to CHANGED if any referenced object
        /// or collection reports anything other than UNCHANGED. Each WriteSinglePropertyToSaveInfos
        /// and WriteCollectionToSaveInfos call still runs even after retVal is already CHANGED,
        /// because the checks are separate if statements rather than a short-circuit chain.
        /// </summary>
        protected override Quaretix.InShop.BusinessLayer.EnumSaveState GetPropertiesState()
        {
            EnumSaveState retVal = EnumSaveState.UNREAD;
            retVal = base.GetPropertiesState();

            //Objects
            if (WriteSinglePropertyToSaveInfos(_AccountProcessingReason, "AccountProcessingReasonKind") != EnumSaveState.UNCHANGED) retVal = EnumSaveState.CHANGED;
            if (WriteSinglePropertyToSaveInfos(_DefAccountProcessingReason, "DefAccountProcessingReasonKind") != EnumSaveState.UNCHANGED) retVal = EnumSaveState.CHANGED;
            if (WriteSinglePropertyToSaveInfos(_ProcessingReason, "ProcessingReason") != EnumSaveState.UNCHANGED) retVal = EnumSaveState.CHANGED;
            if (WriteSinglePropertyToSaveInfos(_LegalTitle, "LegalTitle") != EnumSaveState.UNCHANGED) retVal = EnumSaveState.CHANGED;
            if (WriteSinglePropertyToSaveInfos(_DefLegalTitle, "DefLegalTitle") != EnumSaveState.UNCHANGED) retVal = EnumSaveState.CHANGED;
            if (WriteSinglePropertyToSaveInfos(_ConsentLanguageDependant, "ConsentLanguageDependant") != EnumSaveState.UNCHANGED) retVal = EnumSaveState.CHANGED;

            //Collections
            if (WriteCollectionToSaveInfos(_Events, "Events") != EnumSaveState.UNCHANGED) retVal = EnumSaveState.CHANGED;
            if (WriteCollectionToSaveInfos(_BuiltInEvents, "BuiltInEvents") != EnumSaveState.UNCHANGED) retVal = EnumSaveState.CHANGED;
            if (WriteCollectionToSaveInfos(_Rules, "Rules") != EnumSaveState.UNCHANGED) retVal = EnumSaveState.CHANGED;
            if (WriteCollectionToSaveInfos(_BuiltInRules, "BuiltInRules") != EnumSaveState.UNCHANGED) retVal = EnumSaveState.CHANGED;

            return retVal;
        }

        #endregion

        /// <summary>
        /// The first non-empty label from the base class is stored in the static field and reused
        /// by all instances. An empty or null result is not cached, so the base class is asked
        /// again on the next call.
        /// </summary>
        protected override string GetPrimaryKeyLabelLower()
        {
            if (!string.IsNullOrEmpty(_primaryKeyLabelLower))
                return _primaryKeyLabelLower;

            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;
        }

        #endregion
        /// <summary>
        /// Groups the AutoAssignment codes into a phase name; each MAIN variant maps to the same
        /// phase as its plain variant. For example, INIT_LEGACY_MAIN gives "INIT" and LEGACY_MAIN
        /// gives "LEGACY". Any other value, including NONE, gives an empty string. The switch reads
        /// the effective AutoAssignment, so a kind with no custom value is classified by
        /// DefAutoAssignment.
        /// </summary>
        public string AutoAssignPhase
        {
            get {
            switch(AutoAssignment)
            {
                case EnumAutoAssignment.INIT_LEGACY:
                case EnumAutoAssignment.INIT_LEGACY_MAIN:
                    return "INIT";
                case EnumAutoAssignment.LEGACY:
                case EnumAutoAssignment.LEGACY_MAIN:
                    return "LEGACY";
                case EnumAutoAssignment.NORMAL:
                case EnumAutoAssignment.MAIN:
                    return "NORMAL";
                default:
                    return string.Empty;
            }
            }
        }

        /// <summary>
        /// True only for the three MAIN variants of AutoAssignment. AutoAssignPhase ignores this
        /// distinction, so the two properties are read together to get both the phase and whether
        /// it is a main one.
        /// </summary>
        public bool IsAutoAssignMainPhase
        {
            get
            {
                switch (AutoAssignment)
                {
                    case EnumAutoAssignment.MAIN:
                    case EnumAutoAssignment.LEGACY_MAIN:
                    case EnumAutoAssignment.INIT_LEGACY_MAIN:
                        return true;
                    default:
                        return false;
                }
            }
        }

        #region Constructors

        /// <summary>
        /// Creates a new kind with an empty LanguageDependant already attached, so consent texts
        /// can be set before the first save.
        /// </summary>
        public ProcessingReasonKind(BusinessCore core)
            : base((int)ISObjectTypeEnum.GDPR_PROCESSINGREASONKIND, core)
        {
            _ConsentLanguageDependant = new LanguageDependant(core);
        }

        /// <summary>
        /// Same as the plain constructor, but pre-links the processing reason and legal title as
        /// objects. Their IDs are copied into the attributes only when SaveAttrs runs.
        /// </summary>
        public ProcessingReasonKind(BusinessCore core, ProcessingReason reason, LegalTitle legalTitle)
            : base((int)ISObjectTypeEnum.GDPR_PROCESSINGREASONKIND, core)
        {
            _LegalTitle = legalTitle;
            _ProcessingReason = reason;
            _ConsentLanguageDependant = new LanguageDependant(core);
        }

        /// <summary>
        /// Loads an existing kind by primary key. No LanguageDependant is created here;
        /// ConsentLanguageDependant resolves it from IDConsentLanguageDependant when it is first
        /// read.
        /// </summary>
        public ProcessingReasonKind(BusinessCore core, int PrimaryKey)
            : base(core, PrimaryKey)
        {

        }

        /// <summary>
        /// Builds the kind from an ObjectData block under the given property path.
        /// SetConsentDefLangAttrs uses the same mechanism for its nested language attrs.
        /// </summary>
        public ProcessingReasonKind(BusinessCore core, ObjectData data, string Property)
            : base(core, data, Property)
        {

        }

        /// <summary>
        /// Looks the kind up by external ID within the given NestID. InvokeErrorOnMissing is passed
        /// to the base constructor unchanged.
        /// </summary>
        public ProcessingReasonKind(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base((int)ISObjectTypeEnum.GDPR_PROCESSINGREASONKIND, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
        }
        #endregion

        #region Attribut Properties

        /// <summary>
        /// Empty string rather than null when no processing reason is linked. The check goes
        /// through the ProcessingReason property, which may load the reason from its ID.
        /// </summary>
        public string ReasonCode { get { if (this.ProcessingReason != null) return this.ProcessingReason.Code; else return string.Empty; } }

        public string ReasonTextID { get { if (this.ProcessingReason != null) return this.ProcessingReason.TextID; else return string.Empty; } }

        /// <summary>
        /// Reads the key straight from the holder without calling CheckAttributes, unlike the other
        /// ID properties.
        /// </summary>
        public int IDProcessingReasonKind { get { return _Attributes.GetPrimaryKey(); } }

        /// <summary>
        /// The plain ID properties return the stored value with no default fallback. Each setter
        /// assigns the result of SetAttrribute back to the field it also receives by ref.
        /// </summary>
        public int IDProcessingReason
        {
            get { CheckAttributes("IDProcessingReason"); return MyAttributes.IDProcessingReason; }
            set { MyAttributes.IDProcessingReason = SetAttrribute(ref MyAttributes.IDProcessingReason, value); }
        }

        public int IDLegalTitle
        {
            get { CheckAttributes("IDLegalTitle"); return MyAttributes.IDLegalTitle; }
            set { MyAttributes.IDLegalTitle = SetAttrribute(ref MyAttributes.IDLegalTitle, value); }
        }

        public int DefIDLegalTitle
        {
            get { CheckAttributes("DefIDLegalTitle"); return MyAttributes.DefIDLegalTitle; }
            set { MyAttributes.DefIDLegalTitle = SetAttrribute(ref MyAttributes.DefIDLegalTitle, value); }
        }

        public EnumPersonalDataTargetType TargetType
        {
            get { CheckAttributes("TargetType"); return (EnumPersonalDataTargetType)MyAttributes.TargetType; }
            set { MyAttributes.TargetType = SetAttrribute(ref MyAttributes.TargetType, (short)value); }
        }

        public int Ordering
        {
            get { CheckAttributes("Ordering"); return MyAttributes.Ordering; }
            set { MyAttributes.Ordering = SetAttrribute(ref MyAttributes.Ordering, value); }
        }

        public int IDAccountProcessingReason
        {
            get { CheckAttributes("IDAccountProcessingReason"); return MyAttributes.IDAccountProcessingReason; }
            set { MyAttributes.IDAccountProcessingReason = SetAttrribute(ref MyAttributes.IDAccountProcessingReason, value); }
        }

        public int DefIDAccountProcessingReason
        {
            get { CheckAttributes("DefIDAccountProcessingReason"); return MyAttributes.DefIDAccountProcessingReason; }
            set { MyAttributes.DefIDAccountProcessingReason = SetAttrribute(ref MyAttributes.DefIDAccountProcessingReason, value); }
        }

        /// <summary>
        /// Returns the stored mode when it is non-zero, otherwise DefDependencyMode. ResetToDefault
        /// stores EnumDependencyMode.UNKNOWN here.
        /// </summary>
        public EnumDependencyMode DependencyMode
        {
            get { CheckAttributes();
                if (MyAttributes.DependencyMode != 0)
                    return (EnumDependencyMode)MyAttributes.DependencyMode;
                else
                    return DefDependencyMode;
            }
            set { MyAttributes.DependencyMode = SetAttrribute(ref MyAttributes.DependencyMode, (short)value); }
        }

        public EnumDependencyMode DefDependencyMode
        {
            // A stored 0 is reported as START_END but is not written back, so the attribute itself
            // stays 0.
            get { CheckAttributes(); if (MyAttributes.DefDependencyMode == 0) return EnumDependencyMode.START_END; else return (EnumDependencyMode)MyAttributes.DefDependencyMode; }
            set { MyAttributes.DefDependencyMode = SetAttrribute(ref MyAttributes.DefDependencyMode, (short)value); }
        }

        public bool Locked
        {
            get { CheckAttributes("Locked"); return MyAttributes.Locked; }
            set { MyAttributes.Locked = SetAttrribute(ref MyAttributes.Locked, value); }
        }

        /// <summary>
        /// The effective flag comes from EnabledIsValid: when it is true the stored Enabled wins,
        /// otherwise DefEnabled. For example, with DefEnabled true, setting Enabled to false stores
        /// false and raises EnabledIsValid, so the getter returns false.
        /// </summary>
        public bool Enabled
        {
            get
            {
                CheckAttributes("Enabled");
                if (MyAttributes.EnabledIsValid)
                    return MyAttributes.Enabled;
                else
                    return DefEnabled;
            }
            set
            {
                MyAttributes.Enabled = SetAttrribute(ref MyAttributes.Enabled, value);
                // The flag is only raised, never cleared, here. Setting Enabled back to a value
                // equal to DefEnabled stores it but leaves the flag as it was; ResetToDefault is
                // the place that clears it.
                if (MyAttributes.Enabled != MyAttributes.DefEnabled)
                    EnabledIsValid = true;
            }
        }

        public bool DefEnabled
        {
            get { CheckAttributes("DefEnabled"); return MyAttributes.DefEnabled; }
            set { MyAttributes.DefEnabled = SetAttrribute(ref MyAttributes.DefEnabled, value); }
        }

        public bool EnabledIsValid
        {
            get { CheckAttributes("EnabledIsValid"); return MyAttributes.EnabledIsValid; }
            set { MyAttributes.EnabledIsValid = SetAttrribute(ref MyAttributes.EnabledIsValid, value); }
        }

        /// <summary>
        /// Same custom-or-default scheme as Enabled, driven by AssignOnEventEnabledIsValid.
        /// </summary>
        public bool AssignOnEventEnabled
        {
            get
            {
                CheckAttributes("AssignOnEventEnabled");
                if (AssignOnEventEnabledIsValid)
                    return MyAttributes.AssignOnEventEnabled;
                else
                    return DefAssignOnEventEnabled;
            }
            set
            {
                MyAttributes.AssignOnEventEnabled = SetAttrribute(ref MyAttributes.AssignOnEventEnabled, value);
                if (MyAttributes.AssignOnEventEnabled != MyAttributes.DefAssignOnEventEnabled)
                    AssignOnEventEnabledIsValid = true;
            }
        }

        public bool DefAssignOnEventEnabled
        {
            get { CheckAttributes("DefAssignOnEventEnabled"); return MyAttributes.DefAssignOnEventEnabled; }
            set { MyAttributes.DefAssignOnEventEnabled = SetAttrribute(ref MyAttributes.DefAssignOnEventEnabled, value); }
        }

        public bool AssignOnEventEnabledIsValid
        {
            get { CheckAttributes("AssignOnEventEnabledIsValid"); return MyAttributes.AssignOnEventEnabledIsValid; }
            set { MyAttributes.AssignOnEventEnabledIsValid = SetAttrribute(ref MyAttributes.AssignOnEventEnabledIsValid, value); }
        }

        /// <summary>
        /// Same custom-or-default scheme as Enabled. IsUserConsentRequired builds on this value,
        /// and ConsentLanguageAttrs also reads it when no consent texts exist yet.
        /// </summary>
        public bool UserConsentRequired
        {
            get
            {
                CheckAttributes("UserConsentRequired");
                if (UserConsentRequiredIsValid)
                    return MyAttributes.UserConsentRequired;
                else
                    return DefUserConsentRequired;
            }
            set
            {
                MyAttributes.UserConsentRequired = SetAttrribute(ref MyAttributes.UserConsentRequired, value);
                if (MyAttributes.UserConsentRequired != MyAttributes.DefUserConsentRequired)
                    UserConsentRequiredIsValid = true;
            }
        }

        public bool DefUserConsentRequired
        {
            get { CheckAttributes("DefUserConsentRequired"); return MyAttributes.DefUserConsentRequired; }
            set { MyAttributes.DefUserConsentRequired = SetAttrribute(ref MyAttributes.DefUserConsentRequired, value); }
        }

        public bool UserConsentRequiredIsValid
        {
            get { CheckAttributes("UserConsentRequiredIsValid"); return MyAttributes.UserConsentRequiredIsValid; }
            set { MyAttributes.UserConsentRequiredIsValid = SetAttrribute(ref MyAttributes.UserConsentRequiredIsValid, value); }
        }

        public int IDConsentLanguageDependant
        {
            get { CheckAttributes("IDConsentLanguageDependant"); return MyAttributes.IDConsentLanguageDependant; }
            set { MyAttributes.IDConsentLanguageDependant = SetAttrribute(ref MyAttributes.IDConsentLanguageDependant, value); }
        }

        /// <summary>
        /// True if either this kind or its effective legal title demands consent. LegalTitle falls
        /// back to DefLegalTitle, so a default title that requires consent is enough even when no
        /// custom title is set.
        /// </summary>
        public bool IsUserConsentRequired
        {
            get { return UserConsentRequired || (LegalTitle != null && LegalTitle.UserConsentRequired); }
        }

        /// <summary>
        /// Same custom-or-default scheme as Enabled, driven by EmailVerificationRequiredIsValid.
        /// </summary>
        public bool EmailVerificationRequired
        {
            get
            {
                CheckAttributes("EmailVerificationRequired");
                if (EmailVerificationRequiredIsValid)
                    return MyAttributes.EmailVerificationRequired;
                else
                    return DefEmailVerificationRequired;
            }
            set
            {
                MyAttributes.EmailVerificationRequired = SetAttrribute(ref MyAttributes.EmailVerificationRequired, value);
                if (MyAttributes.EmailVerificationRequired != MyAttributes.DefEmailVerificationRequired)
                    EmailVerificationRequiredIsValid = true;
            }
        }

        public bool DefEmailVerificationRequired
        {
            get { CheckAttributes("DefEmailVerificationRequired"); return MyAttributes.DefEmailVerificationRequired; }
            set { MyAttributes.DefEmailVerificationRequired = SetAttrribute(ref MyAttributes.DefEmailVerificationRequired, value); }
        }

        public bool EmailVerificationRequiredIsValid
        {
            get { CheckAttributes("EmailVerificationRequiredIsValid"); return MyAttributes.EmailVerificationRequiredIsValid; }
            set { MyAttributes.EmailVerificationRequiredIsValid = SetAttrribute(ref MyAttributes.EmailVerificationRequiredIsValid, value); }
        }

        /// <summary>
        /// Same custom-or-default scheme as Enabled, driven by IsConsentImplicitIsValid.
        /// </summary>
        public bool IsConsentImplicit
        {
            get {
                CheckAttributes("IsConsentImplicit");
                if (IsConsentImplicitIsValid)
                    return MyAttributes.IsConsentImplicit;
                else
                    return DefIsConsentImplicit;
            }
            set
            {
                MyAttributes.IsConsentImplicit = SetAttrribute(ref MyAttributes.IsConsentImplicit, value);
                if (MyAttributes.IsConsentImplicit != MyAttributes.DefIsConsentImplicit)
                    IsConsentImplicitIsValid = true;
            }
        }

        public bool DefIsConsentImplicit
        {
            get { CheckAttributes("DefIsConsentImplicit"); return MyAttributes.DefIsConsentImplicit; }
            set { MyAttributes.DefIsConsentImplicit = SetAttrribute(ref MyAttributes.DefIsConsentImplicit, value); }
        }

        public bool IsConsentImplicitIsValid
        {
            get { CheckAttributes("IsConsentImplicitIsValid"); return MyAttributes.IsConsentImplicitIsValid; }
            set { MyAttributes.IsConsentImplicitIsValid = SetAttrribute(ref MyAttributes.IsConsentImplicitIsValid, value); }
        }

        /// <summary>
        /// Here there is no IsValid flag: an empty or null custom name falls back to
        /// DefFormConsentName. ResetToDefault stores string.Empty to return to the default.
        /// </summary>
        public string FormConsentName
        {
            get {
                CheckAttributes("FormConsentName");
                if (!string.IsNullOrEmpty(MyAttributes.FormConsentName))
                    return MyAttributes.FormConsentName;
                else
                    return DefFormConsentName;
            }
            set { MyAttributes.FormConsentName = SetAttrribute(ref MyAttributes.FormConsentName, value); }
        }

        public string DefFormConsentName
        {
            get { CheckAttributes("DefFormConsentName"); return MyAttributes.DefFormConsentName; }
            set { MyAttributes.DefFormConsentName = SetAttrribute(ref MyAttributes.DefFormConsentName, value); }
        }

        /// <summary>
        /// Same custom-or-default scheme as Enabled. Every expiry check in CanAssign, CanAutoAssign
        /// and IsExpirationSet requires this effective value to be true.
        /// </summary>
        public bool SetDefaultExpiration
        {
            get {
                CheckAttributes("SetDefaultExpiration");
                if (SetDefaultExpirationIsValid)
                    return MyAttributes.SetDefaultExpiration;
                else
                    return DefSetDefaultExpiration;
            }
            set {
                MyAttributes.SetDefaultExpiration = SetAttrribute(ref MyAttributes.SetDefaultExpiration, value);
                if(MyAttributes.SetDefaultExpiration != MyAttributes.DefSetDefaultExpiration)
                    SetDefaultExpirationIsValid = true;
            }
        }

        public bool DefSetDefaultExpiration
        {
            get { CheckAttributes("DefSetDefaultExpiration"); return MyAttributes.DefSetDefaultExpiration; }
            set { MyAttributes.DefSetDefaultExpiration = SetAttrribute(ref MyAttributes.DefSetDefaultExpiration, value); }
        }

        public bool SetDefaultExpirationIsValid
        {
            get { CheckAttributes("SetDefaultExpirationIsValid"); return MyAttributes.SetDefaultExpirationIsValid; }
            set { MyAttributes.SetDefaultExpirationIsValid = SetAttrribute(ref MyAttributes.SetDefaultExpirationIsValid, value); }
        }

        /// <summary>
        /// int.MinValue marks "no custom period". For example, stored int.MinValue with
        /// DefDefaultExpiration 30 returns 30. A stored 0 is a real value and is returned as 0.
        /// </summary>
        public int DefaultExpiration
        {
            get
            {
                CheckAttributes("DefaultExpiration");
                if (MyAttributes.DefaultExpiration > int.MinValue)
                    return MyAttributes.DefaultExpiration;
                else
                    return DefDefaultExpiration;
            }
            set { MyAttributes.DefaultExpiration = SetAttrribute(ref MyAttributes.DefaultExpiration, value); }
        }

        public int DefDefaultExpiration
        {
            get { CheckAttributes("DefDefaultExpiration"); return MyAttributes.DefDefaultExpiration; }
            set { MyAttributes.DefDefaultExpiration = SetAttrribute(ref MyAttributes.DefDefaultExpiration, value); }
        }
        /// <summary>
        /// A stored 0 falls back to DefExpirationUnit; ResetToDefault stores UNKNOWN here.
        /// </summary>
        public EnumExpirationUnit ExpirationUnit
        {
            get
            {
                CheckAttributes("ExpirationUnit");
                if (MyAttributes.ExpirationUnit != 0)
                    return (EnumExpirationUnit)MyAttributes.ExpirationUnit;
                else
                    return DefExpirationUnit;
            }
            set { MyAttributes.ExpirationUnit = SetAttrribute(ref MyAttributes.ExpirationUnit, (short)value); }
        }

        /// <summary>
        /// No further fallback, so an unset default is returned as the cast of 0.
        /// </summary>
        public EnumExpirationUnit DefExpirationUnit
        {
            get { CheckAttributes("DefExpirationUnit"); return (EnumExpirationUnit)MyAttributes.DefExpirationUnit; }
            set { MyAttributes.DefExpirationUnit = SetAttrribute(ref MyAttributes.DefExpirationUnit, (short)value); }
        }

        /// <summary>
        /// Both checks go through the fallback getters, so a period or date set either on this kind
        /// or as its default counts. For example, custom period int.MinValue and default period 14
        /// give true. SetDefaultExpiration is not consulted here.
        /// </summary>
        public bool HasDefaultExpiration {
            get
            {
                if (DefaultExpiration > int.MinValue)        //both fields
                    return true;

                if (ExpiresOn > DBEngine.DATETIME_NULL_VALUE)  //both fields
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Same custom-or-default scheme as Enabled, driven by VisibleIsValid.
        /// </summary>
        public bool Visible
        {
            get
            {
                CheckAttributes("Visible");
                if (VisibleIsValid)
                    return MyAttributes.Visible;
                else
                    return DefVisible;
            }
            set
            {
                MyAttributes.Visible = SetAttrribute(ref MyAttributes.Visible, value);
                if (MyAttributes.Visible != MyAttributes.DefVisible)
                    VisibleIsValid = true;
            }
        }

        public bool DefVisible
        {
            get { CheckAttributes("DefVisible"); return MyAttributes.DefVisible; }
            set { MyAttributes.DefVisible = SetAttrribute(ref MyAttributes.DefVisible, value); }
        }

        public bool VisibleIsValid
        {
            get { CheckAttributes("VisibleIsValid"); return MyAttributes.VisibleIsValid; }
            set { MyAttributes.VisibleIsValid = SetAttrribute(ref MyAttributes.VisibleIsValid, value); }
        }

        /// <summary>
        /// Same custom-or-default scheme as Enabled, driven by
        /// ImplicitConsentOnAutoAssignmentIsValid.
        /// </summary>
        public bool ImplicitConsentOnAutoAssignment
        {
            get
            {
                CheckAttributes("ImplicitConsentOnAutoAssignment");
                if (ImplicitConsentOnAutoAssignmentIsValid)
                    return MyAttributes.ImplicitConsentOnAutoAssignment;
                else
                    return DefImplicitConsentOnAutoAssignment;
            }
            set
            {
                MyAttributes.ImplicitConsentOnAutoAssignment = SetAttrribute(ref MyAttributes.ImplicitConsentOnAutoAssignment, value);
                if (MyAttributes.ImplicitConsentOnAutoAssignment != MyAttributes.DefImplicitConsentOnAutoAssignment)
                    ImplicitConsentOnAutoAssignmentIsValid = true;
            }
        }

        public bool DefImplicitConsentOnAutoAssignment
        {
            get { CheckAttributes("DefImplicitConsentOnAutoAssignment"); return MyAttributes.DefImplicitConsentOnAutoAssignment; }
            set { MyAttributes.DefImplicitConsentOnAutoAssignment = SetAttrribute(ref MyAttributes.DefImplicitConsentOnAutoAssignment, value); }
        }

        public bool ImplicitConsentOnAutoAssignmentIsValid
        {
            get { CheckAttributes("ImplicitConsentOnAutoAssignmentIsValid"); return MyAttributes.ImplicitConsentOnAutoAssignmentIsValid; }
            set { MyAttributes.ImplicitConsentOnAutoAssignmentIsValid = SetAttrribute(ref MyAttributes.ImplicitConsentOnAutoAssignmentIsValid, value); }
        }

        /// <summary>
        /// A date not later than DATETIME_NULL_VALUE falls back to DefExpiresOn. The assignment
        /// checks compare this effective date with DateTime.Now.
        /// </summary>
        public DateTime ExpiresOn
        {
            get {
                CheckAttributes("ExpiresOn");
                if (MyAttributes.ExpiresOn > DBEngine.DATETIME_NULL_VALUE)
                    return MyAttributes.ExpiresOn;
                else
                    return DefExpiresOn;
            }
            set { MyAttributes.ExpiresOn = SetAttrribute(ref MyAttributes.ExpiresOn, value); }
        }

        public DateTime DefExpiresOn
        {
            get { CheckAttributes("DefExpiresOn"); return MyAttributes.DefExpiresOn; }
            set { MyAttributes.DefExpiresOn = SetAttrribute(ref MyAttributes.DefExpiresOn, value); }
        }

        /// <summary>
        /// Stricter than HasDefaultExpiration. It requires SetDefaultExpiration, then either a real
        /// ExpiresOn or a period above zero. For example, SetDefaultExpiration true, no date and
        /// DefaultExpiration 0 give false, while HasDefaultExpiration would give true for the same
        /// state.
        /// </summary>
        public bool IsExpirationSet
        {
            get {
                if (!SetDefaultExpiration)
                    return false;

                if (ExpiresOn > DBEngine.DATETIME_NULL_VALUE)
                    return true;

                if (DefaultExpiration > 0)
                    return true;
                
                return false;
            }
        }

        /// <summary>
        /// A stored 0 falls back to DefAutoAssignment. CanAutoAssign rejects the kind when the
        /// effective value is NONE or UNKNOWN.
        /// </summary>
        public EnumAutoAssignment AutoAssignment
        {
            get
            {
                CheckAttributes("AutoAssignment");
                if (MyAttributes.AutoAssignment != 0)
                    return (EnumAutoAssignment)MyAttributes.AutoAssignment;
                else
                    return DefAutoAssignment;
            }
            set { MyAttributes.AutoAssignment = SetAttrribute(ref MyAttributes.AutoAssignment, (short)value); }
        }

        /// <summary>
        /// On first read, a stored 0 is replaced by NONE directly in the field, not through
        /// SetAttrribute. Later reads then see NONE.
        /// </summary>
        public EnumAutoAssignment DefAutoAssignment
        {
            get
            {
                CheckAttributes("DefAutoAssignment");
                if (MyAttributes.DefAutoAssignment == 0)
                    MyAttributes.DefAutoAssignment = (short)EnumAutoAssignment.NONE;
                return (EnumAutoAssignment)MyAttributes.DefAutoAssignment;
            }
            set { MyAttributes.DefAutoAssignment = SetAttrribute(ref MyAttributes.DefAutoAssignment, (short)value); }
        }

        public EnumFinishingMode FinishingMode
        {
            get {
                CheckAttributes("FinishingMode");
                if (MyAttributes.FinishingMode != 0)
                    return (EnumFinishingMode)MyAttributes.FinishingMode;
                else
                    return DefFinishingMode;
            }
            set { MyAttributes.FinishingMode = SetAttrribute(ref MyAttributes.FinishingMode, (short)value); }
        }

        /// <summary>
        /// Like DefAutoAssignment, an unset default is written as NO_UPDATE straight into the field
        /// on first read.
        /// </summary>
        public EnumFinishingMode DefFinishingMode
        {
            get { CheckAttributes("DefFinishingMode");
                if (MyAttributes.DefFinishingMode == 0)
                    MyAttributes.DefFinishingMode = (short)EnumFinishingMode.NO_UPDATE;
                return (EnumFinishingMode)MyAttributes.DefFinishingMode; }
            set { MyAttributes.DefFinishingMode = SetAttrribute(ref MyAttributes.DefFinishingMode, (short)value); }
        }


        /// <summary>
        /// A non-zero stored code wins; otherwise DefForCustomerType decides. MatchCustomerType
        /// switches on this effective value.
        /// </summary>
        public EnumCustomerTypeSelection ForCustomerType
        {
            get
            {
                CheckAttributes("ForCustomerType");
                if (MyAttributes.ForCustomerType != 0)
                    return (EnumCustomerTypeSelection)MyAttributes.ForCustomerType;
                else
                    return DefForCustomerType;
            }
            set { MyAttributes.ForCustomerType = SetAttrribute(ref MyAttributes.ForCustomerType, (short)value); }
        }

        /// <summary>
        /// An unset default becomes ALL, which MatchCustomerType treats as matching every account.
        /// </summary>
        public EnumCustomerTypeSelection DefForCustomerType
        {
            get {
                CheckAttributes("DefForCustomerType");
                if (MyAttributes.DefForCustomerType == 0)
                    MyAttributes.DefForCustomerType = (short)EnumCustomerTypeSelection.ALL;
                return (EnumCustomerTypeSelection)MyAttributes.DefForCustomerType;
            }
            set { MyAttributes.DefForCustomerType = SetAttrribute(ref MyAttributes.DefForCustomerType, (short)value); }
        }

        /// <summary>
        /// Custom filter, or DefForRegistered when the stored code is 0; read by
        /// MatchForRegistered.
        /// </summary>
        public EnumRegisteredSelection ForRegistered
        {
            get
            {
                CheckAttributes("ForRegistered");
                if (MyAttributes.ForRegistered != 0)
                    return (EnumRegisteredSelection)MyAttributes.ForRegistered;
                else
                    return DefForRegistered;
            }
            set { MyAttributes.ForRegistered = SetAttrribute(ref MyAttributes.ForRegistered, (short)value); }
        }

        /// <summary>
        /// An unset default becomes BOTH, under which MatchForRegistered accepts every account.
        /// </summary>
        public EnumRegisteredSelection DefForRegistered
        {
            get {
                CheckAttributes("DefForRegistered");
                if (MyAttributes.DefForRegistered == 0)
                    MyAttributes.DefForRegistered = (short)EnumRegisteredSelection.BOTH;
                return (EnumRegisteredSelection)MyAttributes.DefForRegistered;
            }
            set { MyAttributes.DefForRegistered = SetAttrribute(ref MyAttributes.DefForRegistered, (short)value); }
        }

        /// <summary>
        /// Custom filter, or DefForAutoRegistered when the stored code is 0; read by
        /// MatchForAutoRegistered.
        /// </summary>
        public EnumCheckSelection ForAutoRegistered
        {
            get
            {
                CheckAttributes("ForAutoRegistered");
                if (MyAttributes.ForAutoRegistered != 0)
                    return (EnumCheckSelection)MyAttributes.ForAutoRegistered;
                else
                    return DefForAutoRegistered;
            }
            set { MyAttributes.ForAutoRegistered = SetAttrribute(ref MyAttributes.ForAutoRegistered, (short)value); }
        }

        /// <summary>
        /// An unset default becomes BOTH, which MatchForAutoRegistered lets through because only
        /// CHECKED and UNCHECKED restrict.
        /// </summary>
        public EnumCheckSelection DefForAutoRegistered
        {
            get {
                CheckAttributes("DefForAutoRegistered");
                if (MyAttributes.DefForAutoRegistered == 0)
                    MyAttributes.DefForAutoRegistered = (short)EnumCheckSelection.BOTH;
                return (EnumCheckSelection)MyAttributes.DefForAutoRegistered;
            }
            set { MyAttributes.DefForAutoRegistered = SetAttrribute(ref MyAttributes.DefForAutoRegistered, (short)value); }
        }

        /// <summary>
        /// Custom filter or default; read by MatchForAccountUsage for accounts and by
        /// MatchConditions(IPersonalDataOwner) for other owners.
        /// </summary>
        public EnumAccountUsageSelection ForAccountUsage
        {
            get
            {
                CheckAttributes("ForAccountUsage");
                if (MyAttributes.ForAccountUsage != 0)
                    return (EnumAccountUsageSelection)MyAttributes.ForAccountUsage;
                else
                    return DefForAccountUsage;
            }
            set { MyAttributes.ForAccountUsage = SetAttrribute(ref MyAttributes.ForAccountUsage, (short)value); }
        }

        /// <summary>
        /// An unset default becomes BOTH, so neither usage check restricts.
        /// </summary>
        public EnumAccountUsageSelection DefForAccountUsage
        {
            get {
                CheckAttributes("DefForAccountUsage");
                if (MyAttributes.DefForAccountUsage == 0)
                    MyAttributes.DefForAccountUsage = (short)EnumAccountUsageSelection.BOTH;
                return (EnumAccountUsageSelection)MyAttributes.DefForAccountUsage;
            }
            set { MyAttributes.DefForAccountUsage = SetAttrribute(ref MyAttributes.DefForAccountUsage, (short)value); }
        }

        /// <summary>
        /// Custom filter or default, read by MatchForSendNews; an unset default becomes BOTH.
        /// </summary>
        public EnumCheckSelection ForSendNews
        {
            get
            {
                CheckAttributes("ForSendNews");
                if (MyAttributes.ForSendNews != 0)
                    return (EnumCheckSelection)MyAttributes.ForSendNews;
                else
                    return DefForSendNews;
            }
            set { MyAttributes.ForSendNews = SetAttrribute(ref MyAttributes.ForSendNews, (short)value); }
        }

        public EnumCheckSelection DefForSendNews
        {
            get {
                CheckAttributes("DefForSendNews");
                if (MyAttributes.DefForSendNews == 0)
                    MyAttributes.DefForSendNews = (short)EnumCheckSelection.BOTH;
                return (EnumCheckSelection)MyAttributes.DefForSendNews;
            }
            set { MyAttributes.DefForSendNews = SetAttrribute(ref MyAttributes.DefForSendNews, (short)value); }
        }

        /// <summary>
        /// Custom filter or default, read by MatchForPublicAddress; an unset default becomes BOTH.
        /// </summary>
        public EnumCheckSelection ForPublicAddress
        {
            get
            {
                CheckAttributes("ForPublicAddress");
                if (MyAttributes.ForPublicAddress != 0)
                    return (EnumCheckSelection)MyAttributes.ForPublicAddress;
                else
                    return DefForPublicAddress;
            }
            set { MyAttributes.ForPublicAddress = SetAttrribute(ref MyAttributes.ForPublicAddress, (short)value); }
        }

        public EnumCheckSelection DefForPublicAddress
        {
            get {
                CheckAttributes("DefForPublicAddress");
                if (MyAttributes.DefForPublicAddress == 0)
                    MyAttributes.DefForPublicAddress = (short)EnumCheckSelection.BOTH;
                return (EnumCheckSelection)MyAttributes.DefForPublicAddress;
            }
            set { MyAttributes.DefForPublicAddress = SetAttrribute(ref MyAttributes.DefForPublicAddress, (short)value);
            }
        }

        #endregion
        #region Composite properties

        public ProcessingReason ProcessingReason
        {
            // GetPropertyValue returns the cached reason or resolves one from IDProcessingReason.
            // The result is stored back into the cache field, so the next read reuses it.
            get {
                _ProcessingReason = (ProcessingReason)GetPropertyValue("ProcessingReason", _ProcessingReason, IDProcessingReason);
                return _ProcessingReason; }
            // SetProperty updates the cached object and the ID attribute together; a null value
            // stores int.MinValue as the ID.
            set { _ProcessingReason = (ProcessingReason)SetProperty(_ProcessingReason, value, ref MyAttributes.IDProcessingReason,
                    (value != null ? value.IDProcessingReason : int.MinValue)); }
        }

        //this is simplified version of checked LegalTitle property
        public LegalTitle LegalTitle
        {
            // When no custom legal title resolves, the default title is returned, so callers of
            // this property never see null while a default exists.
            get {
                _LegalTitle = (LegalTitle)GetPropertyValue("LegalTitle", _LegalTitle, IDLegalTitle);
                if (_LegalTitle != null)
                    return _LegalTitle;

                return DefLegalTitle; }
            set { _LegalTitle = (LegalTitle)SetProperty(_LegalTitle, value, ref MyAttributes.IDLegalTitle,
                    (value != null ? value.IDLegalTitle : int.MinValue)); }
        }

        //this is direct accessor to LagalTitle used for master/different changes
        public LegalTitle CustomLegalTitle
        {
            // Returns only the custom title, without the default fallback, so callers can tell
            // whether this kind overrides the default. It shares the cache field and the
            // IDLegalTitle attribute with LegalTitle, so a set through either property affects
            // both.
            get
            {
                _LegalTitle = (LegalTitle)GetPropertyValue("LegalTitle", _LegalTitle, IDLegalTitle);
                return _LegalTitle;
            }
            set
            {
                _LegalTitle = (LegalTitle)SetProperty(_LegalTitle, value, ref MyAttributes.IDLegalTitle,
                    (value != null ? value.IDLegalTitle : int.MinValue));
            }
        }

        public LegalTitle DefLegalTitle
        {
            // Resolved from DefIDLegalTitle into its own cache field, separate from the custom
            // title.
            get
            {
                _DefLegalTitle = (LegalTitle)GetPropertyValue("DefLegalTitle", _DefLegalTitle, DefIDLegalTitle);
                return _DefLegalTitle;
            }
            set { _DefLegalTitle = (LegalTitle)SetProperty(_DefLegalTitle, value, ref MyAttributes.DefIDLegalTitle,
                    (value != null ? value.IDLegalTitle : int.MinValue)); }
        }

        //this is simplified version of checked AccountProcessingReason property
        public ProcessingReason AccountProcessingReason
        {
            // Resolves the custom account processing reason and falls back to
            // DefAccountProcessingReason when it is null, in the same way as LegalTitle.
            get { _AccountProcessingReason = (ProcessingReason)
                GetPropertyValue("AccountProcessingReasonKind", _AccountProcessingReason, IDAccountProcessingReason);
                if (_AccountProcessingReason != null)
                    return _AccountProcessingReason;

                return DefAccountProcessingReason;
            }
            set { _AccountProcessingReason = (ProcessingReason)SetProperty(_AccountProcessingReason, value, 
                ref MyAttributes.IDAccountProcessingReason, (value != null ? value.IDProcessingReason : int.MinValue)); }
        }

        //this is direct accessor to AccountProcessingReason used for master/different changes
        public ProcessingReason CustomAccountProcessingReason
        {
            // Custom account reason only, with no fallback. ResetToDefault clears the override by
            // setting this property to null.
            get
            {
                _AccountProcessingReason = (ProcessingReason)
                    GetPropertyValue("AccountProcessingReasonKind", _AccountProcessingReason, IDAccountProcessingReason);
                return _AccountProcessingReason;
            }
            set
            {
                _AccountProcessingReason = (ProcessingReason)SetProperty(_AccountProcessingReason, value,
                    ref MyAttributes.IDAccountProcessingReason, (value != null ? value.IDProcessingReason : int.MinValue));
            }
        }

        public ProcessingReason DefAccountProcessingReason
        {
            // The assignment and the return happen in one expression, so the resolved object is
            // cached and returned together.
            get { return _DefAccountProcessingReason = (ProcessingReason)
                    GetPropertyValue("DefAccountProcessingReason", _DefAccountProcessingReason, DefIDAccountProcessingReason); }
            set { _DefAccountProcessingReason = (ProcessingReason)SetProperty(_DefAccountProcessingReason, value,
                 ref MyAttributes.DefIDAccountProcessingReason, 
                    (value != null ? value.IDProcessingReason : int.MinValue)); }
        }

        public LanguageDependant ConsentLanguageDependant
        {
            // Resolved from IDConsentLanguageDependant. The constructors that create a new kind
            // pre-fill the cache field with a fresh LanguageDependant.
            get { _ConsentLanguageDependant = (LanguageDependant)GetPropertyValue("ConsentLanguageDependant", _ConsentLanguageDependant, IDConsentLanguageDependant);
                    return _ConsentLanguageDependant; }
            set { _ConsentLanguageDependant = (LanguageDependant)SetProperty(_ConsentLanguageDependant, value, ref MyAttributes.IDConsentLanguageDependant,
                    (value != null ? value.IDLanguageDependant : int.MinValue)); }
        }

        /// <summary>
        /// Created on first access and bound to this kind; this is the list that SetEvent edits and
        /// that CanAssign searches.
        /// </summary>
        [ExchangeAttrs(true, "Kind")]
        public ProcessingReasonKindToEventCollection Events
        {
            get
            {
                if (_Events == null)
                    _Events = new ProcessingReasonKindToEventCollectionForReasonKind(_BusinessCore, "ReasonKindEvents", this);
                return _Events;
            }
        }

        /// <summary>
        /// A second collection over events of this kind with BuiltInOnly set, so it is restricted
        /// to built-in entries.
        /// </summary>
        [ExchangeAttrs(true, "Kind")]
        public ProcessingReasonKindToEventCollection BuiltInEvents
        {
            get
            {
                if (_BuiltInEvents == null)
                {
                    _BuiltInEvents = new ProcessingReasonKindToEventCollectionForReasonKind(_BusinessCore, "BuiltInReasonKindEvents", this);
                    _BuiltInEvents.BuiltInOnly = true;
                }
                return _BuiltInEvents;
            }
        }

        /// <summary>
        /// Created on first access. ResetToDefault and getIsChanged walk it, and FindEndingRule
        /// searches it.
        /// </summary>
        [ExchangeAttrs(true, "Kind")]
        public ProcessingReasonRuleCollection Rules
        {
            get
            {
                if (_Rules == null)
                    _Rules = new ProcessingReasonRuleCollectionForReasonKind(_BusinessCore, "ReasonKindRules", this);
                return _Rules;
            }
        }

        /// <summary>
        /// Built-in-only counterpart of Rules, set up the same way as BuiltInEvents.
        /// </summary>
        [ExchangeAttrs(true, "Kind")]
        public ProcessingReasonRuleCollection BuiltInRules
        {
            get
            {
                if (_BuiltInRules == null)
                {
                    _BuiltInRules = new ProcessingReasonRuleCollectionForReasonKind(_BusinessCore, "BuiltInReasonKindRules", this);
                    _BuiltInRules.BuiltInOnly = true;
                }
                return _BuiltInRules;
            }
        }

        /// <summary>
        /// The ExchangeAttrs attribute names EnsureConsentLanguageDependant as the method to call
        /// when the collection must be created.
        /// </summary>
        [ExchangeAttrs(true, "LanguageDependant", "ConsentLanguageDependant", CreateCollectionMethod = "EnsureConsentLanguageDependant")]
        public LanguageAttrsCollection ConsentLanguageAttrs
        {
            get
            {
                // A missing LanguageDependant is created only when consent is required. Otherwise
                // the property returns null, and the Consent getters that depend on it return null
                // as well.
                if (ConsentLanguageDependant == null && UserConsentRequired)
                    _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);

                if (ConsentLanguageDependant != null)
                    return (LanguageAttrsCollection)ConsentLanguageDependant.LanguageAttrs;
                else
                    return null;
            }
        }

        /// <summary>
        /// Reading ConsentLanguageAttrs first may create the LanguageDependant, so the selected
        /// attrs are only taken from a dependant that exists.
        /// </summary>
        public LanguageAttrs ConsentSelectedLangAttrs
        {
            get
            {
                if (ConsentLanguageAttrs != null)
                    return ConsentLanguageDependant.SelectedLangAttrs;
                else
                    return null;
            }
        }

        /// <summary>
        /// Cache for the consent texts in the default language. It is filled by
        /// SetConsentDefLangAttrs and stays null when loading fails.
        /// </summary>
        private LanguageAttrs _ConsentDefaultLangAttrs = null;

        /// <summary>
        /// Loads the default-language attrs lazily, and only when a LanguageDependant exists. If
        /// loading left the cache null, the next read tries again.
        /// </summary>
        public LanguageAttrs ConsentDefaultLangAttrs
        {
            get
            {
                if (_ConsentDefaultLangAttrs == null && ConsentLanguageDependant != null)
                    SetConsentDefLangAttrs(_BusinessCore.GetDefaultLanguage());
                return _ConsentDefaultLangAttrs;
            }
        }

        /// <summary>
        /// Unconditionally creates an empty LanguageDependant when none resolves, unlike
        /// ConsentLanguageAttrs, which does this only when consent is required.
        /// </summary>
        public void EnsureConsentLanguageDependant()
        {
            if (ConsentLanguageDependant == null)
                _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
        }

        private void SetConsentDefLangAttrs(Language language)
        {
            // Throws EActiveLanguageNotSet when the core has no default language. Reloading is
            // skipped when the cached attrs already belong to the requested language.
            if (_BusinessCore.GetDefaultLanguage() != null)
            {
                if (_ConsentDefaultLangAttrs == null ||
                    !(_ConsentDefaultLangAttrs.IDLanguage == language.IDLanguage))
                {
                    // Builds a property path under this object's own path, or just
                    // "DefaultLanguageAttrs" at top level, to look for preloaded data.
                    string propName = GetThisPropertyName();
                    propName = propName == string.Empty ? "DefaultLanguageAttrs" : propName + ".DefaultLanguageAttrs";
                    if (IsExistsPropertyObjectData(propName))
                    {
                        try
                        {
                            // Preloaded data without a primary key raises EPrimaryKeyIsNull, which
                            // leaves the cache null instead of failing the getter.
                            _ConsentDefaultLangAttrs = new LanguageAttrs(_BusinessCore, _ObjectData, propName);
                        }
                        catch (EPrimaryKeyIsNull)
                        {
                            _ConsentDefaultLangAttrs = null;
                        }
                    }
                    else
                    {
                        try
                        {
                            // Without preloaded data, the attrs are loaded for the dependant and
                            // language. A dependant not yet inserted, or a missing row, leaves the
                            // cache null.
                            _ConsentDefaultLangAttrs = new LanguageAttrs(_BusinessCore, ConsentLanguageDependant, language, false);
                        }
                        catch (EObjectNotInserted)
                        {
                            _ConsentDefaultLangAttrs = null;
                        }
                        catch (EdbItmNotExists)
                        {
                            _ConsentDefaultLangAttrs = null;
                        }
                    }
                }
            }
            else
                throw new EActiveLanguageNotSet();
        }

        /// <summary>
        /// Prefers the text in the currently selected language and falls back to the default
        /// language; null when neither exists.
        /// </summary>
        public string ConsentTitle
        {
            get
            {
                if (ConsentSelectedLangAttrs != null)
                    return ConsentSelectedLangAttrs.Name;

                if (ConsentDefaultLangAttrs != null)
                    return ConsentDefaultLangAttrs.Name;

                return null;
            }
            set
            {
                // Creates the LanguageDependant if needed and adds attrs for the active language
                // when none are selected. The last line then dereferences
                // ConsentSelectedLangAttrs, so it depends on AddLanguageAttrs making those attrs
                // selected.
                if (ConsentLanguageDependant == null)
                {
                    _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
                }
                if (ConsentSelectedLangAttrs == null)
                    ConsentLanguageDependant.AddLanguageAttrs(_BusinessCore.ActiveLanguage);

                ConsentSelectedLangAttrs.Name = value;
            }
        }

        /// <summary>
        /// Same lookup order as ConsentTitle: selected language, then default language, then null.
        /// </summary>
        public string ConsentDescription
        {
            get
            {
                if (ConsentSelectedLangAttrs != null)
                    return ConsentSelectedLangAttrs.Description;
                if (ConsentDefaultLangAttrs != null)
                    return ConsentDefaultLangAttrs.Description;
                return null;
            }
            set
            {
                // Same preparation as the ConsentTitle setter, then the description is written to
                // the selected-language attrs.
                if (ConsentLanguageDependant == null)
                {
                    _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
                }
                if (ConsentSelectedLangAttrs == null)
                    ConsentLanguageDependant.AddLanguageAttrs(_BusinessCore.ActiveLanguage);

                ConsentSelectedLangAttrs.Description = value;
            }
        }

        /// <summary>
        /// Reads and writes the dependant's DefaultNameCS. The getter returns an empty string when
        /// there is no dependant, and the setter creates one first. The SK, DE and EN variants
        /// below follow the same shape.
        /// </summary>
        public string DefaultConsentTitleCS
        {
            get { if (ConsentLanguageDependant != null) return ConsentLanguageDependant.DefaultNameCS; else return string.Empty; }
            set
            {
                if (ConsentLanguageDependant == null)
                {
                    _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
                }
                ConsentLanguageDependant.DefaultNameCS = value;
            }
        }

        public string DefaultConsentTitleSK
        {
            get { if (ConsentLanguageDependant != null) return ConsentLanguageDependant.DefaultNameSK; else return string.Empty; }
            set
            {
                if (ConsentLanguageDependant == null)
                {
                    _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
                }
                ConsentLanguageDependant.DefaultNameSK = value;
            }
        }

        public string DefaultConsentTitleDE
        {
            get { if (ConsentLanguageDependant != null) return ConsentLanguageDependant.DefaultNameDE; else return string.Empty; }
            set
            {
                if (ConsentLanguageDependant == null)
                {
                    _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
                }
                ConsentLanguageDependant.DefaultNameDE = value;
            }
        }

        public string DefaultConsentTitleEN
        {
            get { if (ConsentLanguageDependant != null) return ConsentLanguageDependant.DefaultNameEN; else return string.Empty; }
            set
            {
                if (ConsentLanguageDependant == null)
                {
                    _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
                }
                ConsentLanguageDependant.DefaultNameEN = value;
            }
        }

        /// <summary>
        /// The description variants pass a language code string to GetDefaultDescription and
        /// SetDefaultDescription instead of using named properties. Like the title variants, the
        /// getter gives an empty string without a dependant and the setter creates one.
        /// </summary>
        public string DefaultConsentDescriptionCS
        {
            get { if (ConsentLanguageDependant != null) return ConsentLanguageDependant.GetDefaultDescription("CS"); else return string.Empty; }
            set
            {
                if (ConsentLanguageDependant == null) _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
                ConsentLanguageDependant.SetDefaultDescription("CS", value);
            }
        }

        public string DefaultConsentDescriptionSK
        {
            get { if (ConsentLanguageDependant != null) return ConsentLanguageDependant.GetDefaultDescription("SK"); else return string.Empty; }
            set
            {
                if (ConsentLanguageDependant == null) _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
                ConsentLanguageDependant.SetDefaultDescription("SK", value);
            }
        }

        public string DefaultConsentDescriptionDE
        {
            get { if (ConsentLanguageDependant != null) return ConsentLanguageDependant.GetDefaultDescription("DE"); else return string.Empty; }
            set
            {
                if (ConsentLanguageDependant == null) _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
                ConsentLanguageDependant.SetDefaultDescription("DE", value);
            }
        }

        public string DefaultConsentDescriptionEN
        {
            get { if (ConsentLanguageDependant != null) return ConsentLanguageDependant.GetDefaultDescription("EN"); else return string.Empty; }
            set
            {
                if (ConsentLanguageDependant == null) _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);
                ConsentLanguageDependant.SetDefaultDescription("EN", value);
            }
        }

        #endregion 

        /// <summary>
        /// After the base prefill, makes sure consent attrs exist for the active language, if one
        /// is set.
        /// </summary>
        public override void PrefillValues()
        {
            base.PrefillValues();
            if (_BusinessCore.ActiveLanguage != null)
                AddConsentLanguageAttrs(_BusinessCore.ActiveLanguage);
        }

        /// <summary>
        /// Returns existing attrs when the language is already present, so repeated calls for the
        /// same language add no duplicate. Otherwise it creates attrs tied to the dependant and
        /// appends them.
        /// </summary>
        public LanguageAttrs AddConsentLanguageAttrs(Language Language)
        {
            if (ConsentLanguageDependant == null)
                _ConsentLanguageDependant = new LanguageDependant(_BusinessCore);

            // Linear search by IDLanguage. ConsentLanguageAttrs is read through its getter on each
            // pass and each index.
            for (int i = 0; i < ConsentLanguageAttrs.Count; i++)
                if (ConsentLanguageAttrs[i].IDLanguage == Language.IDLanguage)
                    return ConsentLanguageAttrs[i];

            LanguageAttrs la = new LanguageAttrs(_BusinessCore, ConsentLanguageDependant, Language, true);

            ConsentLanguageAttrs.Add(la);
            return la;
        }


        /// <summary>
        /// Adds or removes this kind's link to an input event. Assigning an event that is already
        /// linked, or unassigning one that is absent, does nothing.
        /// </summary>
        public void SetEvent(DataInputEventEnum inputEvent, bool isAssigned)
        {
            ProcessingReasonKindToEvent pre = Events.FindByEvent(inputEvent);
            if(isAssigned) {
                if (pre == null)
                {
                    pre = new ProcessingReasonKindToEvent(_BusinessCore, this, inputEvent, true);
                    Events.Add(pre);
                }
            }
            else {
                if (pre != null)
                {
                    // A built-in event can be removed only while the core is in BuiltImportMode;
                    // otherwise EDeleteBuiltInObject is thrown and the list is unchanged.
                    if(!pre.BuiltIn || _BusinessCore.BuiltImportMode)
                        Events.Remove(pre);
                    else
                        throw new EDeleteBuiltInObject("Cannot remove built-in event from this processing reason kind");
                }
            }

        }

        #region MatchEvent

        /// <summary>
        /// Checks run in order and stop at the first failure: enabled, not expired, order
        /// conditions met, and finally the event is linked in Events.
        /// </summary>
        internal bool CanAssign(DataInputEventEnum inputEvent, Order order)
        {
            if (!Enabled)
                return false;

            // Expiry only counts when SetDefaultExpiration is on and a real date is set. For
            // example, ExpiresOn set to yesterday blocks assignment, but the same date with
            // SetDefaultExpiration false is ignored.
            if(SetDefaultExpiration && 
                ExpiresOn > DBEngine.DATETIME_NULL_VALUE && ExpiresOn < DateTime.Now)
                return false;

            if (!MatchConditions(order))
                return false;

            ProcessingReasonKindToEvent pre = Events.FindByEvent(inputEvent);

            if (pre != null)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// For orders, only the customer-type filter is applied, to the order's OrderingAccount.
        /// </summary>
        private bool MatchConditions(Order order)
        {
            if(!MatchCustomerType(order.OrderingAccount))
                return false;

            return true;
        }

        #endregion

        #region  MatchAccountEvent

        /// <summary>
        /// Every account filter must pass; evaluation stops at the first one that fails.
        /// </summary>
        private bool MatchConditions(Account account)
        {
            if (!MatchCustomerType(account))
                return false;

            if (!MatchForRegistered(account))
                return false;

            if (!MatchForAutoRegistered(account))
                return false;

            if (!MatchForAccountUsage(account))
                return false;

            if (!MatchForSendNews(account))
                return false;

            if (!MatchForPublicAddress(account))
                return false;

            return true;
        }

        /// <summary>
        /// DEALER_ONLY requires IsDealer. ALL and any other value fall to the default branch and
        /// match every account.
        /// </summary>
        private bool MatchCustomerType(Account account)
        {
            switch (ForCustomerType)
            {
                case EnumCustomerTypeSelection.DEALER_ONLY:
                    if (!account.IsDealer)
                        return false;
                    else
                        return true;

                case EnumCustomerTypeSelection.ENDCUSTOMER_ONLY:
                    // An end customer is a non-dealer with no usable firm data: any null link in
                    // Subject, Firm or FirmAddress, or an address reporting FirmIsEmpty, counts as
                    // no firm.
                    if (!account.IsDealer &&
                        (account.Subject == null || account.Subject.Firm == null ||
                        account.Subject.Firm.FirmAddress == null || account.Subject.Firm.FirmAddress.FirmIsEmpty)
                        )
                        return true;
                    else
                        return false;

                case EnumCustomerTypeSelection.FIRM_ONLY:
                    // FIRM_ONLY needs the full Subject, Firm and FirmAddress chain present and a
                    // non-empty firm address. IsDealer is not checked in this branch.
                    if (account.Subject != null && account.Subject.Firm != null &&
                       account.Subject.Firm.FirmAddress != null && !account.Subject.Firm.FirmAddress.FirmIsEmpty)
                       return true;
                    return false;

                default:
                    return true;
            }
        }

        /// <summary>
        /// REGISTERED_ONLY accepts only non-anonymous accounts, and UNREGISTERED_ONLY only
        /// anonymous ones. Any other value, such as BOTH, matches every account.
        /// </summary>
        private bool MatchForRegistered(Account account)
        {
            switch(ForRegistered)
            {
                case EnumRegisteredSelection.REGISTERED_ONLY:
                    if (account.IsAnonymous)
                        return false;
                    else
                        return true;
                
                case EnumRegisteredSelection.UNREGISTERED_ONLY:
                    if (account.IsAnonymous)
                        return true;
                    else
                        return false;
            }

            return true;
        }

        /// <summary>
        /// CHECKED requires IsAutoRegistered and UNCHECKED requires it to be false; any other
        /// selection matches.
        /// </summary>
        private bool MatchForAutoRegistered(Account account)
        {
            switch (ForAutoRegistered)
            {
                case EnumCheckSelection.CHECKED:
                    if (account.IsAutoRegistered)
                        return true;
                    else
                        return false;

                case EnumCheckSelection.UNCHECKED:
                    if (account.IsAutoRegistered)
                        return false;
                    else
                        return true;
            }

            return true;
        }

        /// <summary>
        /// UNUSED_ONLY requires WasUsed to be false and USED_ONLY requires it to be true; any other
        /// selection matches.
        /// </summary>
        private bool MatchForAccountUsage(Account account)
        {
            switch (ForAccountUsage)
            {
                case EnumAccountUsageSelection.UNUSED_ONLY:
                    if (account.WasUsed)
                        return false;
                    else
                        return true;

                case EnumAccountUsageSelection.USED_ONLY:
                    if (account.WasUsed)
                        return true;
                    else
                        return false;
            }
            return true;
        }
        /// <summary>
        /// CHECKED and UNCHECKED return SendNews or its negation; any other selection matches.
        /// </summary>
        private bool MatchForSendNews(Account account)
        {
            switch (ForSendNews)
            {
                case EnumCheckSelection.CHECKED:
                    return account.SendNews;

                case EnumCheckSelection.UNCHECKED:
                    return !account.SendNews;
            }

            return true;
        }
        /// <summary>
        /// Same three-way rule as MatchForSendNews, applied to PublicDeliveryAddress.
        /// </summary>
        private bool MatchForPublicAddress(Account account)
        {
            switch (ForPublicAddress)
            {
                case EnumCheckSelection.CHECKED:
                    return account.PublicDeliveryAddress;

                case EnumCheckSelection.UNCHECKED:
                    return !account.PublicDeliveryAddress;
            }

            return true;
        }

        /// <summary>
        /// Same sequence as the order overload, but it applies all six account filters instead of
        /// only the customer type.
        /// </summary>
        internal bool CanAssign(DataInputEventEnum inputEvent, Account account)
        {
            if (!Enabled)
                return false;

            if (SetDefaultExpiration &&
                ExpiresOn > DBEngine.DATETIME_NULL_VALUE && ExpiresOn < DateTime.Now)
                return false;

            if (!MatchConditions(account))
                return false;

            // Only Events is searched, so the result depends on the event being linked there.
            ProcessingReasonKindToEvent pre = Events.FindByEvent(inputEvent);

            if (pre != null)
            {
                return true;
            }

            return false;
        }

        #endregion
        /// <summary>
        /// Clears every custom override so that the getters fall back to the Def values. Sentinel
        /// fields get their "unset" values and IsValid flags are set to false. The Def fields
        /// themselves are left unchanged.
        /// </summary>
        public void ResetToDefault()
        {
            CheckAttributes();
            EnabledIsValid = false;
            AssignOnEventEnabledIsValid = false;
            SetDefaultExpirationIsValid = false;
            ExpirationUnit = EnumExpirationUnit.UNKNOWN;
            DefaultExpiration = int.MinValue;
            ExpiresOn = DBEngine.DATETIME_NULL_VALUE;
            VisibleIsValid = false;
            AutoAssignment = EnumAutoAssignment.UNKNOWN;
            ImplicitConsentOnAutoAssignmentIsValid = false;
            FormConsentName = string.Empty;
            // Setting null stores int.MinValue in IDLegalTitle, after which the LegalTitle getter
            // returns DefLegalTitle.
            LegalTitle = null;
            CustomAccountProcessingReason = null;
            IsConsentImplicitIsValid = false;
            UserConsentRequiredIsValid = false;
            EmailVerificationRequiredIsValid = false;

            ForAccountUsage = EnumAccountUsageSelection.UNKNOWN;
            ForAutoRegistered = EnumCheckSelection.UNKNOWN;
            ForSendNews = EnumCheckSelection.UNKNOWN;
            ForPublicAddress = EnumCheckSelection.UNKNOWN;
            ForRegistered = EnumRegisteredSelection.UNKNOWN;
            ForCustomerType = EnumCustomerTypeSelection.UNKNOWN;
            DependencyMode = EnumDependencyMode.UNKNOWN;
            {
                // Walks backwards so that RemoveAt does not shift entries that have not been
                // visited yet. Built-in rules are reset in place; other rules are removed.
                for (int i = Rules.Count - 1; i >= 0; i--)
                {
                    ProcessingReasonRule prr = Rules[i] as ProcessingReasonRule;
                    if (prr.BuiltIn)
                        prr.ResetToDefault();
                    else
                        Rules.RemoveAt(i);
                }
            }
            {
                // Keeps built-in event links and removes the rest, again iterating from the end.
                for (int i = Events.Count - 1; i >= 0; i--)
                {
                    ProcessingReasonKindToEvent pre = Events[i] as ProcessingReasonKindToEvent;
                    if (!pre.BuiltIn)
                        Events.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// True when getIsChanged finds no custom override, no non-built-in rule or event, and no
        /// changed built-in rule.
        /// </summary>
        public bool IsDefault{
            get
            {
                bool retVal = getIsChanged();
                return !retVal;
            }
        }

        /// <summary>
        /// Returns true as soon as any custom setting or extra rule or event is found. IsDefault is
        /// its inverse.
        /// </summary>
        private bool getIsChanged()
        {
            CheckAttributes();
            // Most checks read the raw MyAttributes fields rather than the fallback getters,
            // because a getter would return the Def value and hide whether a custom value is
            // stored. IDs count as set only when greater than 0.
            bool retVal = (EnabledIsValid || EmailVerificationRequiredIsValid ||UserConsentRequiredIsValid ||
                IsConsentImplicitIsValid || !string.IsNullOrEmpty(FormConsentName) ||
                IDLegalTitle > 0 ||
                VisibleIsValid || SetDefaultExpirationIsValid || MyAttributes.DefaultExpiration > int.MinValue ||
                MyAttributes.ExpirationUnit != 0 || MyAttributes.ExpiresOn > DBEngine.DATETIME_NULL_VALUE ||
                IDAccountProcessingReason > 0 ||
                MyAttributes.AutoAssignment != 0 || ImplicitConsentOnAutoAssignmentIsValid ||
                MyAttributes.ForAccountUsage != 0 || MyAttributes.ForAutoRegistered != 0 ||
                MyAttributes.ForSendNews != 0 || MyAttributes.ForPublicAddress != 0 || 
                MyAttributes.ForRegistered != 0 || MyAttributes.ForCustomerType != 0);
            // The collections are scanned only when no attribute override was found. Any
            // non-built-in rule, changed built-in rule, or non-built-in event makes the kind count
            // as changed.
            if(!retVal)
            {
                {
                    for (int i = 0; i < Rules.Count; i++)
                    {
                        ProcessingReasonRule prr = (ProcessingReasonRule)Rules[i];
                        if (!prr.BuiltIn || prr.IsChanged())
                            return true;
                    }
                }
                {
                    for (int i = 0; i < Events.Count; i++)
                    {
                        ProcessingReasonKindToEvent pre = (ProcessingReasonKindToEvent)Events[i];
                        if (!pre.BuiltIn)
                            return true;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Looks up the ENDING rule of this kind for the given order state, passing the state as
        /// its short code.
        /// </summary>
        public ProcessingReasonRule FindEndingRule(EnumOrderState orderState)
        {
            return Rules.FindRule(this, EnumProcessingReasonRule.ENDING, (short)orderState);
        }

        #region CanAutoAssign

        /// <summary>
        /// Same checks as CanAssign minus the event lookup, plus a requirement that AutoAssignment
        /// is neither NONE nor UNKNOWN.
        /// </summary>
        internal bool CanAutoAssign(Account account)
        {
            if(!Enabled)
                return false;

            if(AutoAssignment == EnumAutoAssignment.NONE || AutoAssignment == EnumAutoAssignment.UNKNOWN)
                return false;

            if (SetDefaultExpiration &&
                ExpiresOn > DBEngine.DATETIME_NULL_VALUE && ExpiresOn < DateTime.Now)
                return false;

            if (!MatchConditions(account))
                return false;

            return true;
        }

        /// <summary>
        /// Order variant of CanAutoAssign; its condition step only checks the customer type of the
        /// ordering account.
        /// </summary>
        internal bool CanAutoAssign(Order order)
        {
            if (!Enabled)
                return false;

            if (AutoAssignment == EnumAutoAssignment.NONE || AutoAssignment == EnumAutoAssignment.UNKNOWN)
                return false;

            if (SetDefaultExpiration &&
                ExpiresOn > DBEngine.DATETIME_NULL_VALUE && ExpiresOn < DateTime.Now)
                return false;

            if (!MatchConditions(order))
                return false;

            return true;
        }

        /// <summary>
        /// Owner variant of CanAutoAssign; the owner filter only acts for USED_ONLY.
        /// </summary>
        internal bool CanAutoAssign(IPersonalDataOwner owner)
        {
            if (!Enabled)
                return false;

            if (AutoAssignment == EnumAutoAssignment.NONE || AutoAssignment == EnumAutoAssignment.UNKNOWN)
                return false;

            if (SetDefaultExpiration &&
                ExpiresOn > DBEngine.DATETIME_NULL_VALUE && ExpiresOn < DateTime.Now)
                return false;

            if (!MatchConditions(owner))
                return false;

            return true;
        }

        /// <summary>
        /// Owner variant of CanAssign. It follows the same steps in the same order but uses the
        /// owner conditions.
        /// </summary>
        internal bool CanAssign(DataInputEventEnum inputEvent, IPersonalDataOwner owner)
        {
            if (!Enabled)
                return false;
            
            if (SetDefaultExpiration &&
                ExpiresOn > DBEngine.DATETIME_NULL_VALUE && ExpiresOn < DateTime.Now)
                return false;

            if (!MatchConditions(owner))
                return false;

            ProcessingReasonKindToEvent pre = Events.FindByEvent(inputEvent);

            if (pre != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The only owner filter applied is USED_ONLY, and only to owners that are IInShopItem. Any
        /// other owner, or any other usage selection, passes.
        /// </summary>
        private bool MatchConditions(IPersonalDataOwner owner)
        {
            if(ForAccountUsage == EnumAccountUsageSelection.USED_ONLY)
            {
                if(owner is IInShopItem)
                {
                    IInShopItem iis= (IInShopItem) owner;
                    // The "HasOrders" value goes through Convert.ToBoolean, so a null value
                    // converts to false and the owner is rejected.
                    bool hasOrders = System.Convert.ToBoolean(iis.GetValue("HasOrders"));
                    if (!hasOrders)
                        return false;
                }
            }

            return true;
        }


        #endregion
    }
}
