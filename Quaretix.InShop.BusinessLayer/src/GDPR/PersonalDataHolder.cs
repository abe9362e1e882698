/*
 * Keeps the stored record of one holder of personal data and manages the processing reasons
 * assigned to it, together with the consent each reason may need. The nested attributes class
 * carries the stored fields. The typed properties read them after CheckAttributes and write them
 * through SetAttrribute. The reason collection is created on first use and is saved after the
 * holder's own attributes. Adding a reason decides whether it is valid at once or waits for
 * consent. Email verification then runs in order: SetUserConsentsVerificationCode prepares
 * requests, MarkUserConsentsVerificationCodeAsSent records the sending, and
 * VerifyUserConsentsVerificationCode accepts the returned code.
 */
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Runtime.Remoting;



namespace Quaretix.InShop.BusinessLayer.GDPR
{
    /// <summary>
    /// Schrankový objekt osobních dat
    /// </summary>
    public class PersonalDataHolder : BaseBusinessObject
    {
       
        /// <summary>
        /// Stored fields of the holder; the base class reaches them through the Attributes property
        /// and the primary key methods below.
        /// </summary>
        private class PersonalDataHolderAttributes : BaseAttributes
        {
            /// <summary>
            /// Starts at int.MinValue, so a holder built with the type and group constructor has
            /// this key until SetPrimaryKey assigns one.
            /// </summary>
            public int IDPersonalDataHolder = int.MinValue;
            public override int GetPrimaryKey()
            {
                return IDPersonalDataHolder;
            }
            public override void SetPrimaryKey(int Value)
            {
                IDPersonalDataHolder = Value;
            }
            /// <summary>
            /// Holds an EnumPersonalDataHolderType value as a short; the HolderType property casts
            /// it both ways.
            /// </summary>
            public short HolderType = 0;
            public bool IsLegacy = false;

            /// <summary>
            /// Each flag below is paired with a date that starts at DBEngine.DATETIME_NULL_VALUE;
            /// the flag and date setters are separate, so setting a flag does not stamp its date.
            /// </summary>
            public bool IsDataErased = false;
            public DateTime DataErasedOn = DBEngine.DATETIME_NULL_VALUE;
            
            public bool MarkedForErase = false;
            public DateTime MarkedForEraseOn = DBEngine.DATETIME_NULL_VALUE;

            public bool IsVerificationSent = false;
            public DateTime VerificationSentOn = DBEngine.DATETIME_NULL_VALUE;

            /// <summary>
            /// getOwner turns this into a bool by testing Group &gt; 0 and hands that bool to the
            /// owner it creates.
            /// </summary>
            public int Group = 0;
        }
        private PersonalDataHolder.PersonalDataHolderAttributes _Attributes;
        /// <summary>
        /// Set by the ProcessingReasons getter or by CreateEmptyProcessingReasons; SaveAttrs skips
        /// it while it is null.
        /// </summary>
        private AssignedProcessingReasonCollection _ProcessingReasons;
        protected override void CreateAttributes()
        {
            _Attributes = new PersonalDataHolder.PersonalDataHolderAttributes();
        }
        protected override BaseAttributes Attributes
        {
            get
            {
                return _Attributes;
            }
        }

        public PersonalDataHolder(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

        public PersonalDataHolder(BusinessCore inBusinessCore, MicroCore.ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }
        /// <summary>
        /// Constructor for a new holder: type and group are written straight into _Attributes,
        /// which must already exist here, so CreateAttributes has to run during base construction.
        /// </summary>
        public PersonalDataHolder(BusinessCore inBusinessCore, EnumPersonalDataHolderType holderType, int group) : base(inBusinessCore)
        {
            this._Attributes.HolderType = (short)holderType;
            this._Attributes.Group = group;
        }

        public int IDPersonalDataHolder
        {
            // Reads the key without calling CheckAttributes, unlike the other getters.
            get { return _Attributes.GetPrimaryKey(); }
        }

        public EnumPersonalDataHolderType HolderType
        {
            get
            {
                CheckAttributes();
                return (EnumPersonalDataHolderType)_Attributes.HolderType;
            }
            set
            {
                // SetAttrribute gets the field by reference and its return value is stored back
                // into the same field; every setter in this class follows this pattern.
                _Attributes.HolderType = SetAttrribute(ref _Attributes.HolderType, (short)value);
            }
        }

        /// <summary>
        /// Kod/skupina skladu
        /// </summary>
        public int Group
        {
            get
            {
                CheckAttributes();
                return _Attributes.Group;
            }
            // The setter is private, so outside code can fix the group only through the
            // constructor.
            private set
            {
                _Attributes.Group = SetAttrribute(ref _Attributes.Group, value);
            }
        }

        public bool IsDataErased
        {
            get
            {
                CheckAttributes();
                return _Attributes.IsDataErased;
            }
            set
            {
                _Attributes.IsDataErased = SetAttrribute(ref _Attributes.IsDataErased, value);
            }
        }

        public DateTime DataErasedOn
        {
            get
            {
                CheckAttributes();
                return _Attributes.DataErasedOn;
            }
            set
            {
                _Attributes.DataErasedOn = SetAttrribute(ref _Attributes.DataErasedOn, value);
            }
        }


        public bool MarkedForErase
        {
            get
            {
                CheckAttributes();
                return _Attributes.MarkedForErase;
            }
            set
            {
                _Attributes.MarkedForErase = SetAttrribute(ref _Attributes.MarkedForErase, value);
            }
        }

        public DateTime MarkedForEraseOn
        {
            get
            {
                CheckAttributes();
                return _Attributes.MarkedForEraseOn;
            }
            set
            {
                _Attributes.MarkedForEraseOn = SetAttrribute(ref _Attributes.MarkedForEraseOn, value);
            }
        }

        public bool IsVerificationSent
        {
            get
            {
                CheckAttributes();
                return _Attributes.IsVerificationSent;
            }
            set
            {
                _Attributes.IsVerificationSent = SetAttrribute(ref _Attributes.IsVerificationSent, value);
            }
        }

        public DateTime VerificationSentOn
        {
            get
            {
                CheckAttributes();
                return _Attributes.VerificationSentOn;
            }
            set
            {
                _Attributes.VerificationSentOn = SetAttrribute(ref _Attributes.VerificationSentOn, value);
            }
        }

        public bool IsLegacy
        {
            get
            {
                CheckAttributes();
                return _Attributes.IsLegacy;
            }
            set
            {
                _Attributes.IsLegacy = SetAttrribute(ref _Attributes.IsLegacy, value);
            }
        }
        

        [ExchangeAttrs(true, "PersonalDataHolder")]
        public AssignedProcessingReasonCollection ProcessingReasons
        {
            get
            {
                // Built on first read and bound to this holder under the name ProcessingReasons,
                // so every method that loops over ProcessingReasons creates the collection if it
                // is still missing.
                if(_ProcessingReasons==null) {
                    _ProcessingReasons = new AssignedProcessingReasonCollectionForDataHolder(_BusinessCore,"ProcessingReasons",this);
                }
                return _ProcessingReasons;
            }
            // Assigning here replaces the lazily created collection; SaveAttrs, GetPropertiesState
            // and RegisterInnerObjects then use the assigned object.
            set { _ProcessingReasons = value; }
        }

        /// <summary>
        /// adds an AssignedProcessingReason to a holder with given parameters
        /// 
        /// if the processing reason kind does not have required consent, no consent matching procedure is made 
        /// 
        /// consent :   if it's not null, valid state checked and new consent is created
        ///             consent must be from correct page (processingReasonKind.InsertedFrom check)                
        /// </summary>
        /// <param name="reasonKind"></param>
        /// <param name="consent"></param>
        /// <param name="mean">auto/manual</param>
        /// <param name="InputEvent">event type</param>
        /// <returns>created processing reason</returns>
        public AssignedProcessingReason AddAssignedProcessingReason(ProcessingReasonKind reasonKind, FormConsent consent, EnumAssignMean mean, DataInputEventEnum inputEvent)
        {
            // True only for the three AUTO means combined with DataInputEventEnum.UNKNOWN. For
            // example, AUTO_NORMAL with UNKNOWN gives true, while AUTO_NORMAL with any other
            // event, or MANUAL with UNKNOWN, gives false. This value decides below which of the
            // kind's implicit consent settings applies.
            bool implicitAllowedOnAuto = mean == EnumAssignMean.AUTO_INIT_LEGACY || mean == EnumAssignMean.AUTO_LEGACY || mean == EnumAssignMean.AUTO_NORMAL ? inputEvent == DataInputEventEnum.UNKNOWN : false;

            AssignedProcessingReason currentReasonMatch = null;

            // Looks for an existing assignment of the same processing reason on this holder,
            // compared by reason ID and not by kind; the break means only the first hit is
            // considered.
            for (int n = 0; n < ProcessingReasons.Count; n++)
            {
                AssignedProcessingReason apr = ProcessingReasons[n];
                if (apr.IDProcessingReason == reasonKind.IDProcessingReason && apr.IDPersonalDataHolder == this.IDPersonalDataHolder)
                {
                    bool toRemove = false;
                    // With AUTO_LEGACY an existing match is discarded and rebuilt when it was made
                    // with AUTO_INIT_LEGACY, or when its kind's AutoAssignment is INIT_LEGACY or
                    // INIT_LEGACY_MAIN; any other match becomes currentReasonMatch.
                    if (mean == EnumAssignMean.AUTO_LEGACY)
                    {
                        if (!(apr.Mean != EnumAssignMean.AUTO_INIT_LEGACY && apr.Kind.AutoAssignment != EnumAutoAssignment.INIT_LEGACY) || apr.Kind.AutoAssignment == EnumAutoAssignment.INIT_LEGACY_MAIN)
                        {
                            toRemove = true;
                        }
                    }
                    if (!toRemove) currentReasonMatch = apr;
                    else ProcessingReasons.Remove(apr);
                    break;
                }
            }
            
            if (currentReasonMatch == null)
            {
                // If the object built by this four-argument constructor carries a different kind
                // than the one requested, it is taken out of ProcessingReasons and replaced by an
                // empty assignment filled from reasonKind.
                currentReasonMatch = new AssignedProcessingReason(_BusinessCore, this, reasonKind, true);
                if (currentReasonMatch.IDProcessingReasonKind != reasonKind.IDProcessingReasonKind)
                {
                    ProcessingReasons.Remove(currentReasonMatch);
                    currentReasonMatch = new AssignedProcessingReason(_BusinessCore);
                    currentReasonMatch.Reason = reasonKind.ProcessingReason;
                    currentReasonMatch.Kind = reasonKind;
                    currentReasonMatch.PersonalDataHolder = this;
                }
                // A new assignment gets the kind's legal title as both first and current title,
                // and records when and by which mean and event it was assigned.
                currentReasonMatch.FirstLegalTitle = reasonKind.LegalTitle;
                currentReasonMatch.CurrentLegalTitle = reasonKind.LegalTitle;
                currentReasonMatch.AssignedOn = DateTime.Now;
                currentReasonMatch.Mean = mean;
                currentReasonMatch.Event = inputEvent;

                if (reasonKind.IsUserConsentRequired)
                {
                    // doImplicitConsent starts from the kind's IsConsentImplicit, but for
                    // automatic assignment without an input event the kind's
                    // ImplicitConsentOnAutoAssignment replaces it.
                    bool doImplicitConsent = reasonKind.IsConsentImplicit;
                    if(implicitAllowedOnAuto) doImplicitConsent = reasonKind.ImplicitConsentOnAutoAssignment;

                    // A fresh UserConsent is created unless this is an automatic assignment that
                    // gets no implicit consent. In that case an existing invalid consent is
                    // dropped and a valid one is kept.
                    if (!implicitAllowedOnAuto || doImplicitConsent)
                    {
                        currentReasonMatch.UserConsent = new UserConsent(_BusinessCore, currentReasonMatch);
                    }
                    else if (currentReasonMatch.UserConsent != null && !currentReasonMatch.UserConsent.IsValid)
                    {
                        currentReasonMatch.UserConsent = null;
                    }

                    // Implicit consent is valid and ACQUIRED at once only when the kind needs no
                    // email verification; otherwise it stays INSERTED_UNVERIFIED and invalid until
                    // verified. The IP is taken from the form consent when one is given, else left
                    // empty.
                    if (doImplicitConsent)
                    {
                        currentReasonMatch.UserConsent.ConsentType = EnumConsentType.IMPLICIT;
                        currentReasonMatch.UserConsent.AcquirePhase = EnumConsentAcquirePhase.INSERTED_UNVERIFIED;
                        if (!currentReasonMatch.Kind.EmailVerificationRequired) currentReasonMatch.UserConsent.AcquirePhase = EnumConsentAcquirePhase.ACQUIRED;
                        currentReasonMatch.UserConsent.AcquiredOn = DateTime.Now;
                        currentReasonMatch.UserConsent.InsertedFromIP = "";
                        currentReasonMatch.UserConsent.IsValid = !currentReasonMatch.Kind.EmailVerificationRequired;
                        if (consent != null)
                            currentReasonMatch.UserConsent.InsertedFromIP = consent.FromIP;

                        // The remark says whether the implicit consent came from automatic
                        // assignment or from the input event named by inputEvent.ToString().
                        string remark = "implicitní";
                        if (implicitAllowedOnAuto)
                            remark += " při automatickém přiřazení";
                        else
                            remark += " při události " + inputEvent.ToString();
                        currentReasonMatch.UserConsent.Remark = remark;
                    }
                    else if (consent != null && consent.Send)
                    {
                        // A consent the form actually sent is turned into a new consent by
                        // CreateNewConsent; its Value is not checked at this point.
                        currentReasonMatch.CreateNewConsent(consent);
                    }
                    else
                    {
                        // Consent is needed but is neither implicit nor sent. An existing consent
                        // is marked explicit, not inserted and invalid, and the remark tells
                        // whether the form lacked the field (consent null) or did not send it.
                        // With no consent object nothing changes here.
                        if (currentReasonMatch.UserConsent != null)
                        {
                            currentReasonMatch.UserConsent.ConsentType = EnumConsentType.EXPLICIT;
                            if (consent == null) currentReasonMatch.UserConsent.Remark = "Input field '" + reasonKind.FormConsentName + "' not found in form";
                            else currentReasonMatch.UserConsent.Remark = "Input field '" + reasonKind.FormConsentName + "' not sent";
                            currentReasonMatch.UserConsent.AcquirePhase = EnumConsentAcquirePhase.NOT_INSERTED;
                            currentReasonMatch.IsValid = false;
                            currentReasonMatch.UserConsent.IsValid = false;
                            currentReasonMatch.UserConsent.InsertedFromIP = "";
                        }
                    }

                    // The final state follows only the consent. A valid consent makes the
                    // assignment valid and ASSIGNED, keeping ValidSince if it was already valid;
                    // anything else leaves it invalid and WAITING_FOR_CONSENT. Example: a MANUAL
                    // assignment of an implicit kind that needs email verification ends with an
                    // IMPLICIT, INSERTED_UNVERIFIED consent, so the assignment is
                    // WAITING_FOR_CONSENT.
                    if (currentReasonMatch.UserConsent != null && currentReasonMatch.UserConsent.IsValid)
                    {
                        if (!currentReasonMatch.IsValid)
                        {
                            currentReasonMatch.IsValid = true;
                            currentReasonMatch.ValidSince = DateTime.Now;
                        }
                        currentReasonMatch.Phase = EnumProcessingPhase.ASSIGNED;
                    }
                    else
                    {
                        currentReasonMatch.IsValid = false;
                        currentReasonMatch.Phase = EnumProcessingPhase.WAITING_FOR_CONSENT;
                    }
                }
                else
                {
                    // Kinds that need no user consent are valid from this moment.
                    currentReasonMatch.IsValid = true;
                    currentReasonMatch.ValidSince = DateTime.Now;
                }
                // ValidTo is set only for kinds with an expiration, using GetInitExpirationTime of
                // the new assignment.
                if (reasonKind.IsExpirationSet) currentReasonMatch.ValidTo = currentReasonMatch.GetInitExpirationTime();
                // Only newly built assignments are added; an existing match is returned without
                // being added again.
                ProcessingReasons.Add(currentReasonMatch);
            }
            else if (!currentReasonMatch.IsValid && currentReasonMatch.Kind.IsUserConsentRequired && consent != null && consent.Send && consent.Value)
            {
                // An existing invalid assignment whose kind needs consent is revived when the form
                // sent a positive consent. A missing consent is created from the form, while an
                // invalid one is replaced only when the form carries an IP. Whichever inner branch
                // runs, the assignment is then marked valid from now.
                if (currentReasonMatch.UserConsent == null)
                {
                    currentReasonMatch.CreateNewConsent(consent);
                    currentReasonMatch.Phase = EnumProcessingPhase.ASSIGNED;
                }
                else
                {
                    if (!currentReasonMatch.UserConsent.IsValid && !string.IsNullOrEmpty(consent.FromIP))
                    {
                        currentReasonMatch.CreateNewConsent(consent);
                        currentReasonMatch.Phase = EnumProcessingPhase.ASSIGNED;
                    }
                }

                currentReasonMatch.IsValid = true;
                currentReasonMatch.ValidSince = DateTime.Now;
            }
            // Returns the new assignment, or the existing match whether or not it was changed.
            return currentReasonMatch;
        }

        
        /// <summary>
        /// Saves the holder's own attributes first, then the reason collection if it was ever
        /// created, passing on the same version check flag.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            base.SaveAttrs(CheckVersion);
            if (_ProcessingReasons != null) _ProcessingReasons.SaveCollection(CheckVersion);
        }

        protected override EnumSaveState GetPropertiesState()
        {
            // The result is forced to CHANGED when the reason collection reports any state other
            // than UNCHANGED, even if the holder's own attributes are unchanged.
            EnumSaveState result = base.GetPropertiesState();
            if (WriteCollectionToSaveInfos(_ProcessingReasons, "ProcessingReasons") != EnumSaveState.UNCHANGED) result = EnumSaveState.CHANGED;
            return result;
        }

       


        /// <summary>
        /// Answers false to the base class's question of whether an insert needs removal from the
        /// cache.
        /// </summary>
        protected override bool IsRemoveFromCacheOnInsertNeeded()
        {
            return false;
        }

       protected override void RegisterInnerObjects()
        {
            base.RegisterInnerObjects();
            // Registers the collection field as it stands, which is null if ProcessingReasons was
            // never read or created.
            RegisterInnerCollection(_ProcessingReasons);
        }

        /// <summary>
        /// je na holderu AssignedProcessingReason s danym kindem processing reasonem ?
        /// </summary>
        /// <param name="kind"></param>
        /// <returns></returns>
        public bool HasValidProcessingReasonKind(ProcessingReasonKind kind)
        {
            // True exactly when GetValidProcessingReasonKind finds an assignment.
            AssignedProcessingReason foundReason = GetValidProcessingReasonKind(kind);
            return foundReason != null;
        }

        public AssignedProcessingReason GetValidProcessingReasonKind(ProcessingReasonKind kind)
        {
            // Only the first assignment of the given kind is checked. If its CheckValidity is not
            // OK_VALID, the method returns null without looking at later assignments of the same
            // kind.
            for (int n = 0; n < ProcessingReasons.Count; n++)
            {
                AssignedProcessingReason reason = ProcessingReasons[n];
                if (reason.IDProcessingReasonKind == kind.IDProcessingReasonKind)
                {
                    EnumProcessingReasonValidity check = reason.CheckValidity();
                    if (check == EnumProcessingReasonValidity.OK_VALID)
                        return reason;
                    else
                        return null;
                    
                    
                }
            }
            return null;
        }

        public AssignedProcessingReason GetValidProcessingReason(ProcessingReason reason)
        {
            // Same rule as GetValidProcessingReasonKind, but matched by processing reason ID: the
            // first match decides, and only OK_VALID is returned.
            for (int n = 0; n < ProcessingReasons.Count; n++)
            {
                AssignedProcessingReason holderReason = ProcessingReasons[n];
                if (holderReason.IDProcessingReason == reason.IDProcessingReason)
                {
                    EnumProcessingReasonValidity check = holderReason.CheckValidity();
                    if (check == EnumProcessingReasonValidity.OK_VALID)
                        return holderReason;
                    else
                        return null;
                        
                }
            }
            return null;
        }


        public AssignedProcessingReason FindReason(ProcessingReasonKind kind)
        {
            // Returns the first assignment with the given kind ID, valid or not; it returns null
            // when there is none, including when the collection is empty.
            for (int n = 0; n < ProcessingReasons.Count; n++)
            {
                AssignedProcessingReason holderReason = ProcessingReasons[n];
                if (holderReason.IDProcessingReasonKind == kind.IDProcessingReasonKind)
                {
                    return holderReason;
                }
            }
            return null;
        }

        public AssignedProcessingReason FindReason(ProcessingReason reason)
        {
            for (int n = 0; n < ProcessingReasons.Count; n++)
            {
                AssignedProcessingReason holderReason = ProcessingReasons[n];
                if (holderReason.IDProcessingReason == reason.IDProcessingReason)
                {
                    return holderReason;
                }
            }
            return null;
        }

        public AssignedProcessingReason FindReason(string processingReasonCode)
        {
            // Codes are compared ignoring case, so a code given in lower case matches the same
            // code stored in upper case; the first match wins.
            for (int n = 0; n < ProcessingReasons.Count; n++)
            {
                AssignedProcessingReason holderReason = ProcessingReasons[n];
                if (string.Compare(holderReason.Reason.Code, processingReasonCode, true) == 0)
                {
                    return holderReason;
                }
            }
            return null;
        }

        

        /// <summary>
        /// je tu aspon jeden consent, ktery neni verifikovany (uzivatel jeste neodpovedel) ?
        /// pokud withWaiting=true tak se uvazuji i consenty co cekaji na verifikaci a nevyprsely
        /// pokud withRevoked=true, uvazuji se i zrusene
        ///  
        /// </summary>
        /// <returns></returns>
        public bool HasUnverifiedConsents(string verifyHash, bool withWaiting, bool withRevoked)
        {
            for (int n = 0; n < ProcessingReasons.Count; n++)
            {
                AssignedProcessingReason reason = ProcessingReasons[n];
                // Finished and expired assignments never count. Only kinds that need both user
                // consent and email verification are looked at.
                if (reason.IsFinished) continue;
                if (reason.Kind.IsUserConsentRequired && reason.Kind.EmailVerificationRequired)
                {
                    if (!reason.Expired)
                    {
                        // An assignment of such a kind that has no consent object counts as
                        // unverified straight away.
                        if (reason.UserConsent != null)
                        {
                            bool checkConsent = true;
                            if (!withRevoked)
                            {
                                if (reason.UserConsent.IsRevoked)
                                {
                                    checkConsent = false;
                                }
                            }
                            // Without withWaiting, a sent consent still inside its waiting window
                            // is skipped. For example, with ConfirmationWaitingDays 7, a request
                            // sent 3 days ago is skipped, and one sent 8 days ago is checked.
                            if (!withWaiting)
                            {
                                if (reason.UserConsent.IsVerificationSent &&
                                    reason.UserConsent.AcquirePhase == EnumConsentAcquirePhase.WAITING_FOR_VERIFICATION &&
                                    reason.UserConsent.VerificationSentOn.AddDays(_BusinessCore.GDPRBasicSetting.ConfirmationWaitingDays) > DateTime.Now)
                                {
                                    checkConsent = false;
                                }
                            }
                            if (checkConsent)
                            {
                                // A checked consent counts as unverified when IsVerifiedAgainst
                                // fails for the given hash.
                                if (!reason.UserConsent.IsVerifiedAgainst(verifyHash))
                                {
                                    return true;
                                }
                            }
                        }
                        else return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// jeste nezkontrolovan vuci emailu
        /// </summary>
        /// <returns></returns>
        public bool HasMissingConsents()
        {
            // True on the first unfinished, unexpired assignment whose kind needs consent but has
            // no consent object yet; false for an empty collection.
            for (int n = 0; n < ProcessingReasons.Count; n++)
            {
                AssignedProcessingReason reason = ProcessingReasons[n];
                if (reason.IsFinished) continue;
                if (reason.Kind.IsUserConsentRequired)
                {
                    if (!reason.Expired)
                    {
                        if (reason.UserConsent == null)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// posledni platny processing reason, kterych muze byt v kolekci vic, vybere ten s holder.ValidTo neexpirovanym a nejvyssim
        /// pokud nejsou, tak vrati null, nezjistuje poslední neplatný reason....
        /// </summary>
        /// <returns></returns>
        public AssignedProcessingReason GetLastValidReason()
        {
            // Among assignments whose CheckValidity is OK_VALID, keeps the one with the latest
            // ValidTo. The comparison is strict, so of two equal ValidTo values the earlier
            // assignment in the collection stays.
            DateTime maxValidTo = DateTime.MinValue;
            AssignedProcessingReason maxReason = null;
            for (int n = 0; n < ProcessingReasons.Count; n++)
            {
                AssignedProcessingReason reason = ProcessingReasons[n];
                if (reason.CheckValidity() == EnumProcessingReasonValidity.OK_VALID)
                {
                    if (reason.ValidTo > maxValidTo)
                    {
                        maxValidTo = reason.ValidTo;
                        maxReason = reason;
                    }
                    // A valid assignment whose ValidTo is DBEngine.DATETIME_NULL_VALUE is returned
                    // at once, ending the scan. The exception is when it depends on another
                    // assignment through an END or START_END dependency mode and that assignment's
                    // ValidTo is not earlier than the largest ValidTo found so far.
                    if (reason.ValidTo == DBEngine.DATETIME_NULL_VALUE)
                    {
                        if (reason.DependsOnAssignedProcessingReason == null ||
                            (reason.Kind.DependencyMode != EnumDependencyMode.END &&
                            reason.Kind.DependencyMode != EnumDependencyMode.START_END) ||
                            reason.DependsOnAssignedProcessingReason.ValidTo < maxValidTo
                           )
                        {
                            maxReason = reason;
                            break;
                        }
                    }
                }
            }
            return maxReason;
        }
        public AssignedProcessingReason GetLastReasonWaitingForConsent()
        {
            DateTime maxCreateDate = DateTime.MinValue;
            AssignedProcessingReason maxReason = null;
            // Picks, among assignments whose CheckValidityConditions(0) reports
            // CONSENT_NOTVERIFIED, the one whose consent was created last. Assignments without a
            // consent object are never picked, so the result can be null even when such
            // assignments exist.
            for (int n = 0; n < ProcessingReasons.Count; n++)
            {
                AssignedProcessingReason reason = ProcessingReasons[n];
                if (reason.CheckValidityConditions(0) == EnumProcessingReasonValidity.CONSENT_NOTVERIFIED)
                {
                    if (reason.UserConsent != null && reason.UserConsent.CreatedOn > maxCreateDate)
                    {
                        maxReason = reason;
                        maxCreateDate = reason.UserConsent.CreatedOn;
                    }
                }
            }
            return maxReason;
        }

        [Obsolete("Zastaralá, ale správná detekce - nově používat ExistAnyNonFinichedReasons")]
        public bool ExistReasonWaitingForVerification(int ConfirmationWaitingDays, bool SendingRequestDefer, bool LegacySendingRequestDefer)
        {
            DateTime maxCreateDate = DateTime.MinValue;
            // Returns true as soon as a not-verified assignment either had its verification sent
            // within ConfirmationWaitingDays, or has no consent yet, needs email verification, and
            // has the deferral flag that matches IsLegacy set.
            for (int n = 0; n < ProcessingReasons.Count; n++)
            {
                AssignedProcessingReason reason = ProcessingReasons[n];
                if (reason.CheckValidityConditions(0) == EnumProcessingReasonValidity.CONSENT_NOTVERIFIED)
                {
                    // A consent whose verification was never sent does not count as waiting.
                    bool waiting = reason.UserConsent != null && reason.UserConsent.IsVerificationSent ?
                        reason.UserConsent.VerificationSentOn.AddDays(ConfirmationWaitingDays) > DateTime.Now : false;
                    // pokud je cekajici na overeni tak vrat true
                    if (waiting)
                    {
                        return true;
                    }
                    // pokud je consent nebo to neni consent a cekajici jeste neco neodeslano pro verifikaci tak taky vrat true
                    if (reason.UserConsent == null && reason.Kind.EmailVerificationRequired)
                    {
                        if ((IsLegacy && LegacySendingRequestDefer) || (!IsLegacy && SendingRequestDefer))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public bool ExistAnyNonFinishedReasons()
        {
            DateTime maxCreateDate = DateTime.MinValue;
            for (int n = 0; n < ProcessingReasons.Count; n++)
            {
                AssignedProcessingReason reason = ProcessingReasons[n];
                // An empty collection gives false; any assignment that is not IsFinished gives
                // true.
                if (!reason.IsFinished) 
                {
                    return true;
                }
            }
            return false;
        }

        public bool EnsureProcessingReasonKindAssignedManual(string reasonCode, string processingReasonKindUID)
        {
            // Manual variant with no form consent, MANUAL mean and UNKNOWN event, so
            // implicitAllowedOnAuto is false in AddAssignedProcessingReason.
            return EnsureProcessingReasonKindAssigned(reasonCode, processingReasonKindUID, null, EnumAssignMean.MANUAL, DataInputEventEnum.UNKNOWN);
        }

        public bool EnsureProcessingReasonKindAssigned(string reasonCode, string processingReasonKindUID, FormConsent consent, EnumAssignMean mean, DataInputEventEnum inputEvent)
        {
            // Returns false without changes when an assignment with this processing reason code
            // already exists. Otherwise it loads the kind by UID within the current user's nest
            // and returns whether an assignment was added.
            AssignedProcessingReason existingReason = FindReason(reasonCode);
            if (existingReason == null)
            {
                ProcessingReasonKind reasonKind = new ProcessingReasonKind(this._BusinessCore, processingReasonKindUID, this._BusinessCore.UserSession.UserNest.IDNest,true);
                if (reasonKind != null)
                {
                    existingReason = AddAssignedProcessingReason(reasonKind, null, mean, inputEvent);
                    return existingReason != null;
                }
            }
            return false;
        }

        public bool RemoveProcessingReason(string reasonCode, bool onlyWhenConsentMissing)
        {
            AssignedProcessingReason reason = FindReason(reasonCode);
            if (reason != null)
            {
                bool remove = true;
                // With onlyWhenConsentMissing, an assignment whose kind needs consent is kept
                // while it holds a valid consent; kinds without consent are removed either way.
                // Returns true only when something was removed.
                if (onlyWhenConsentMissing)
                {
                    if (reason.Kind.IsUserConsentRequired)
                    {
                        if (reason.UserConsent != null && reason.UserConsent.IsValid)
                        {
                            remove = false;
                        }
                    }
                }
                if (remove)
                {
                    ProcessingReasons.Remove(reason);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Zprava email heshe nastaveni kodu procesim/souhlasum
        /// </summary>
        /// <param name="Code"></param>
        /// <param name="processingReasonCodes"></param>
        /// <returns>zda aspon jeden souhlas byl overen</returns>
        public bool VerifyUserConsentsVerificationCode(string Code, string[] processingReasonCodes, string fromIP)
        {
            bool result = false;
            // A null code list selects every assignment. Otherwise a reason code must appear in
            // the list with exact, case-sensitive equality.
            bool checkAllReasons = processingReasonCodes == null;
            for (int n = 0; n < ProcessingReasons.Count; n++)
            {
                AssignedProcessingReason reason = ProcessingReasons[n];
                bool reasonMatch = false;
                if (processingReasonCodes != null)
                    reasonMatch = Array.IndexOf(processingReasonCodes, reason.Reason.Code) >= 0;

                if (reason.UserConsent != null && (checkAllReasons || reasonMatch))
                {
                    // The log item is added to every selected consent before any check, so the
                    // failures below are also recorded on that consent.
                    LogDataProcessing logData = reason.UserConsent.AddLogItem();

                    // A selected consent that is revoked, lacks a request with this Code, or is
                    // past its waiting window throws. Assignments handled earlier in the loop keep
                    // their changes, and later ones are not visited.
                    if (!reason.UserConsent.IsRevoked)
                    {
                        UserConsentRequest request = reason.UserConsent.FindConsentRequest(Code);

                        if (request != null)
                        {
                            // The code is accepted when waiting is switched off (days 0 or less),
                            // when the sending is within the waiting days, or when
                            // VerificationSentOn equals DateTime.MinValue. For example, with 14
                            // days a request sent 10 days ago passes, and one sent 15 days ago
                            // throws EWaitingPeriodExpired.
                            if ((_BusinessCore.GDPRBasicSetting.ConfirmationWaitingDays <= 0) ||
                                (reason.UserConsent.VerificationSentOn.AddDays(_BusinessCore.GDPRBasicSetting.ConfirmationWaitingDays) >= DateTime.Now) ||
                                (reason.UserConsent.VerificationSentOn == DateTime.MinValue))
                            {
                                reason.UserConsent.IsVerified = true;
                                reason.UserConsent.VerifiedFromIP = fromIP;
                                reason.UserConsent.AcquiredOn = DateTime.Now;
                                reason.UserConsent.AcquirePhase = EnumConsentAcquirePhase.ACQUIRED;
                                result = true;

                                logData.Type = LogDataProcessing.EnumLogDataProcessingType.CONSENT_VALIDATED;
                                logData.Message = "PRIJATO overeni souhlasu z IP: " + fromIP + ", kod: '" + Code + "', text souhlasu: (IDConsentText=" + request.IDConsentText + ") ";
                                if (request.ConsentText != null) logData.Message += request.ConsentText.Text;

                                // The accepted request's code and text become the consent's own.
                                // The assignment leaves WAITING_FOR_CONSENT, but it turns valid
                                // only if CheckValidityConditions(0) then reports OK_VALID.
                                reason.UserConsent.VerificationCode = request.Code;
                                reason.UserConsent.ConsentText = request.ConsentText;
                                reason.UserConsent.IsValid = true;
                                if (reason.Phase == EnumProcessingPhase.WAITING_FOR_CONSENT) reason.Phase = EnumProcessingPhase.ASSIGNED;
                                if (reason.CheckValidityConditions(0) == EnumProcessingReasonValidity.OK_VALID)
                                {
                                    reason.IsValid = true;
                                    reason.ValidSince = DateTime.Now;
                                }
                            }
                            else
                            {
                                logData.Type = LogDataProcessing.EnumLogDataProcessingType.CONSENT_VALIDATION_EXPIRED;
                                logData.Message = "ODMITNUTO overeni souhlasu kvuli expiraci. Overovano z IP: " + fromIP + ", kod: '" + Code + "', text souhlasu: (IDConsentText=" + request.IDConsentText + ") ";
                                if (request.ConsentText != null) logData.Message += request.ConsentText.Text;
                                throw new EWaitingPeriodExpired();
                            }
                        }
                        else
                        {
                            logData.Message = "SELHALO overeni souhlasu z IP: " + fromIP + ", kod: '" + Code + "'";
                            logData.Type = LogDataProcessing.EnumLogDataProcessingType.CONSENT_VALIDATION_FAILED;
                            throw new EInvalidCheckCode();
                        }
                    }
                    else
                    {
                        logData.Type = LogDataProcessing.EnumLogDataProcessingType.CONSENT_VALIDATION_FAILED;
                        logData.Message = "SELHALO overeni souhlasu, souhlas byl drive revokovan. Overovano z IP: " + fromIP + ", kod: '" + Code + "'";
                        
                        throw new EConsentRevokedException();
                    }
                }
            }
            // result stays false only when no selected assignment had a consent, since every
            // handled consent either verifies or throws. A standalone log entry is then saved at
            // once; a failure to save it goes to LogToDB and is not rethrown.
            if (!result)
            {
                LogDataProcessing logData = new LogDataProcessing(this._BusinessCore);
                try
                {
                    logData.PersonalDataHolder = this;
                    string processingReasonsString = string.Empty;
                    if (processingReasonCodes != null) processingReasonsString = ", duvody: " + string.Join(",", processingReasonCodes);

                    logData.Message = "NENALEZEN duvod zpracovani se souhlasem k overeni. Overovano z IP: " + fromIP + ", kod: '" + Code + "'" + processingReasonsString ;
                    logData.Save();
                }
                catch(Exception e)
                {
                    _BusinessCore.LogToDB("ERROR saving LogDataProcessing item: "+e.Message +", msg: "+logData.Message, e.ToString()+", IDPersonalDataHolder="+this.IDPersonalDataHolder);
                }
            }
            return result;
        }
        /// <summary>
        /// odklepne pozadavek na generovani opovedi na potvrzeni
        /// </summary>
        /// <param name="Code"></param>
        /// <param name="processingReasonCodes"></param>
        public void SetUserConsentsVerificationCode(
            string emailHash,
            string Code, 
            string[] processingReasonCodes,
            UserConsentText consentText
            )
        
        {
            PersonalDataHolder holder = this;
            // A null code list selects assignments whose kind needs email verification and whose
            // consent is missing or not verified against emailHash. A given list selects the
            // listed reasons whatever their verification state.
            bool checkAllReasons = processingReasonCodes == null;
            for (int n = 0; n < holder.ProcessingReasons.Count; n++)
            {
                AssignedProcessingReason reason = holder.ProcessingReasons[n];
                
                bool reasonMatch = false;
                if (processingReasonCodes != null)
                {
                    // The reason code is upper-cased before the lookup, so the list has to hold
                    // upper-case codes to match.
                    reasonMatch = Array.IndexOf(processingReasonCodes, reason.Reason.Code.ToUpper()) >= 0;
                }
                if((reasonMatch || (checkAllReasons && reason.Kind.EmailVerificationRequired)) &&
                   (!(reason.UserConsent != null && checkAllReasons != false) || !reason.UserConsent.IsVerifiedAgainst(emailHash)))
                {
                    if (reason.UserConsent == null)
                    {
                        // A missing consent is created as implicit or explicit, following the
                        // kind's IsConsentImplicit.
                        reason.UserConsent = new UserConsent(_BusinessCore,reason);
                        if (reason.Kind.IsConsentImplicit) reason.UserConsent.ConsentType = EnumConsentType.IMPLICIT;
                        else reason.UserConsent.ConsentType = EnumConsentType.EXPLICIT;
                    }
                    bool repeat = false;
                    // A request counts as repeated when the consent was already sent, has no
                    // unsaved changes, and was sent more than 10 minutes ago. This sets Repeated
                    // to 1 and is noted in the log message.
                    if (reason.UserConsent.IsVerificationSent && reason.UserConsent.SaveState == EnumSaveState.UNCHANGED)
                    {
                        if (reason.UserConsent.VerificationSentOn < DateTime.Now.AddMinutes(-10)) 
                        {
                            reason.UserConsent.Repeated = 1;
                            repeat = true;
                        }
                    }
                    // The sending date is stamped for the first request and again once the
                    // waiting period of the earlier sending has passed.
                    if (!reason.UserConsent.IsVerificationSent ||
                        reason.UserConsent.VerificationSentOn.AddDays(_BusinessCore.GDPRBasicSetting.ConfirmationWaitingDays) < DateTime.Now)
                        reason.UserConsent.VerificationSentOn = DateTime.Now;
                    // Each call adds another request with this Code, remembers the email hash, and
                    // resets the consent to unverified and invalid. The consent stays
                    // PREPARED_FOR_SEND_VERIFICATION until MarkUserConsentsVerificationCodeAsSent
                    // moves it on.
                    reason.UserConsent.AddRequest(Code, consentText);
                    reason.UserConsent.VerifiedEmail = emailHash;
                    reason.UserConsent.IsValid = false;
                    reason.UserConsent.IsVerified = false;
                    reason.UserConsent.AcquirePhase = EnumConsentAcquirePhase.PREPARED_FOR_SEND_VERIFICATION;

                    LogDataProcessing logData = reason.UserConsent.AddLogItem();
                    logData.Type = LogDataProcessing.EnumLogDataProcessingType.CONSENT_VALIDATION_REQUEST_PREPARED;
                    logData.Message = "Vytvoren novy pozadavek na overeni s kodem '" + Code + "'";
                    if (repeat) logData.Message += ", opakovana zadost";
                    if (consentText != null) logData.Message += ", text souhlasu: (IDConsentText=" + consentText.IDConsentText + ") " + consentText.Text;
                }
            } 
        }

        public void MarkUserConsentsVerificationCodeAsSent(DateTime preparingStart)
        {
            PersonalDataHolder holder = this;
            bool result = false;
            for (int n = 0; n < holder.ProcessingReasons.Count; n++)
            {
                AssignedProcessingReason reason = holder.ProcessingReasons[n];
                // Only prepared consents that are not yet flagged as sent, and whose
                // VerificationSentOn is at or after preparingStart, move to
                // WAITING_FOR_VERIFICATION. So preparingStart must be taken before
                // SetUserConsentsVerificationCode stamps the date, and a consent already flagged
                // IsVerificationSent stays prepared.
                if (reason.UserConsent != null && reason.UserConsent.AcquirePhase == EnumConsentAcquirePhase.PREPARED_FOR_SEND_VERIFICATION)
                {
                    if (!reason.UserConsent.IsVerificationSent && reason.UserConsent.VerificationSentOn >= preparingStart)
                    {
                        // The assignment is set to wait for consent only if it is not already
                        // valid.
                        if (!reason.IsValid) reason.Phase = EnumProcessingPhase.WAITING_FOR_CONSENT;
                        reason.UserConsent.AcquirePhase = EnumConsentAcquirePhase.WAITING_FOR_VERIFICATION;
                        reason.UserConsent.IsVerificationSent = true;
                        result = true;

                        LogDataProcessing logData = reason.UserConsent.AddLogItem();
                        logData.Type = LogDataProcessing.EnumLogDataProcessingType.CONSENT_VALIDATION_SENT;
                        logData.Message = "Odeslan pozadavek na overeni ";

                        // The log message lists the codes of all requests the consent holds,
                        // separated by commas.
                        string codes_au = string.Empty;
                        for (int u = 0; u < reason.UserConsent.ConfirmationRequests.Count; u++)
                        {
                            UserConsentRequest r = reason.UserConsent.ConfirmationRequests[u] as UserConsentRequest;
                            if (!string.IsNullOrEmpty(codes_au)) codes_au += ", ";
                            codes_au += r.Code;
                        }
                        logData.Message += ", codes: " + codes_au;
                    }
                }
            }
            if (result)
            {
                // The holder-level flag and date are set the first time any consent is marked as
                // sent.
                if (!holder.IsVerificationSent)
                {
                    holder.IsVerificationSent = true;
                    holder.VerificationSentOn = DateTime.Now;
                }
            }
            else if (holder.IsVerificationSent)
            {
                // tohle je tady proto, aby se uchovalo datum nejake potvrzeni
                holder.VerificationSentOn = DateTime.Now;
            }
        }


        internal IPersonalDataOwner getOwner()
        {
            // Maps the holder to the object that owns its data by HolderType; types without a case
            // give null.
            bool Group = this.Group > 0;
            switch (this.HolderType)
            {
                case EnumPersonalDataHolderType.ACCOUNT:
                    try
                    {
                        // A missing account yields null instead of letting EAccountNotFound
                        // escape.
                        return new Account(this._BusinessCore, this, Group);
                    }
                    catch (EAccountNotFound)
                    {
                        return null;
                    }
                case EnumPersonalDataHolderType.ORDER:
                    return new Order(this._BusinessCore, this, Group);
               
                case EnumPersonalDataHolderType.NEWSLETTERREGISTRATION:
                    object[] param = { this._BusinessCore,this,Group};
                    // The newsletter owner is created at run time from the NewsEmail type in the
                    // MailModule assembly through Activator, and is returned only if it implements
                    // IPersonalDataOwner.
                    ObjectHandle Instance =  System.Activator.CreateInstance("MailModule", "NewsEmail", param);
                    BaseBusinessObject myInstance = (BaseBusinessObject)Instance.Unwrap();
                    if (myInstance is IPersonalDataOwner)
                    {
                        return (IPersonalDataOwner)myInstance;
                    }
                    else
                    {
                        return null;
                    }

                default:
                    return null;
            }
        }

        public void CreateEmptyProcessingReasons()
        {
            // Sets up an empty, manually filled collection only if none exists yet, so once
            // ProcessingReasons has been read this call changes nothing.
            if (_ProcessingReasons == null)
            {
                _ProcessingReasons = new AssignedProcessingReasonCollectionForDataHolder(_BusinessCore, "AssignedReasons", this);
                _ProcessingReasons.ManuallyFilled = true;
            }
        }
        /// <summary>
        /// vrati kolekci reasonu co zavisi na danem polsoferem
        /// </summary>
        /// <param name="assignedReason"></param>
        /// <returns></returns>
        internal AssignedProcessingReasonCollection GetDependantReasons(AssignedProcessingReason assignedReason)
        {
            // Collects into a new, manually filled collection every assignment whose
            // IDDependsOnAssignedProcessingReason equals the given assignment's ID. The collection
            // is empty when none match.
            AssignedProcessingReasonCollection col = new AssignedProcessingReasonCollection(this._BusinessCore,"DependantReasons",this);
            col.ManuallyFilled = true;
            for (int n = 0; n < ProcessingReasons.Count; n++)
            {
                AssignedProcessingReason reason = ProcessingReasons[n];
                if (reason.IDDependsOnAssignedProcessingReason == assignedReason.IDAssignedProcessingReason)
                    col.Add(reason);
            }
            return col;
        }

    }
}
