/*
 * Represents one processing reason assigned to a personal data holder. Its IDs, dates, phase and
 * flags live in a nested attribute record, and it caches the related kind, reason, holder, legal
 * titles, parent reason and user consent, each resolved lazily from its ID. CheckValidity and
 * CheckValidityConditions work out validity from the valid flag, the expiry, the kind's consent
 * and e-mail verification settings, the attached consent and at most one parent reason.
 * UpdateStateByKindSetting, FinishByRule, setIsFinished and
 * UpdateUserConsentByKindOnAutoAssignment change state through property setters whose side effects
 * touch the phase, the finish state and the timestamps. SaveAttrs writes related objects in an
 * order that lets this record store their IDs, and it saves the consent after this record when the
 * record is new.
 */
using System;
using System.Reflection;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
  public class AssignedProcessingReason : BaseBusinessObject
  {
    /// <summary>
    /// Holds the persisted values. CreateAttributes supplies the instance that the Attributes
    /// property hands to the base class, and every scalar property reads and writes one of its
    /// fields.
    /// </summary>
    private AssignedProcessingReason.AssignedProcessingReasonAttributes _Attributes;
    /// <summary>
    /// Cached related objects. Each getter passes its cache and the matching ID attribute to
    /// GetPropertyValue and stores the result back here. Each setter passes them to SetProperty
    /// together with the new object's ID, or int.MinValue for null.
    /// </summary>
    private LegalTitle _CurrentLegalTitle;
    private LegalTitle _FirstLegalTitle;
    private AssignedProcessingReason _DependsOnAssignedProcessingReason;
    private ProcessingReason _Reason;
    private ProcessingReasonKind _Kind;
    private PersonalDataHolder _PersonalDataHolder;
    private UserConsent _UserConsent;

    protected override void CreateAttributes()
    {
      this._Attributes = new AssignedProcessingReason.AssignedProcessingReasonAttributes();
    }

    protected override BaseAttributes Attributes
    {
      get
      {
        return this._Attributes;
      }
    }

    protected override bool IsRemoveFromCacheOnInsertNeeded()
    {
      return false;
    }

    public AssignedProcessingReason(BusinessCore core)
      : base(core)
    {
    }

    /// <summary>
    /// Creates new instance of AssignedProcessingReason
    /// <para>AssignedProcessingReason.Kind is set up from variable kind</para>
    /// </summary>
    /// <param name="kind"></param>
    public AssignedProcessingReason(BusinessCore core, ProcessingReasonKind kind)
      : base(core)
    {
      // Stamps the assignment time on a freshly built reason. Kind goes through its setter so the
      // kind ID attribute follows the object.
      this._Attributes.AssignedOn = DateTime.Now;
      this.Kind = kind;
    }

    public AssignedProcessingReason(BusinessCore core, int PrimaryKey)
      : base(core, PrimaryKey)
    {
    }

    public AssignedProcessingReason(BusinessCore core, ObjectData data, string Property)
      : base(core, data, Property)
    {
    }

    public AssignedProcessingReason(BusinessCore core, PropertyInfo[] props, BaseBusinessObject[] keyObjects)
      : base(core, props, keyObjects)
    {
    }

    public AssignedProcessingReason(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
      : base(inBusinessCore, propertyInfos, KeyObjects)
    {
    }

    /// <summary>Loaded by unique Holder and Kind</summary>
    /// <exception cref="ENullObject"></exception>
    /// <exception cref="EObjectNotInserted"></exception>
    internal AssignedProcessingReason(BusinessCore core, PersonalDataHolder holder, ProcessingReasonKind kind, bool CreateNewIfNotExists)
      : base(core)
    {
      // Both arguments are required, because their IDs drive the lookup or the creation below.
      if (holder == null || kind == null)
        throw new ENullObject();
      // A lookup is possible only when the holder and the kind both carry an ID other than the
      // int.MinValue unset marker. Otherwise the reason can only be prepared as new, or
      // EObjectNotInserted is thrown when creation is not allowed.
      if (holder.IDPersonalDataHolder != int.MinValue && kind.IDProcessingReasonKind != int.MinValue)
      {
        string[] names = new string[2]
        {
          "intIDPersonalDataHolder",
          "intIDProcessingReason"
        };
        object[] values = new object[2]
        {
          holder.IDPersonalDataHolder,
          kind.IDProcessingReason
        };
        try
        {
          // Loads the row that matches the holder and the kind's processing reason. When no row
          // exists, EdbItmNotExists is caught, and a new reason is prepared only if
          // CreateNewIfNotExists is set.
          this.LoadByForeignKeys(names, values);
        }
        catch (EdbItmNotExists)
        {
          if (CreateNewIfNotExists)
            this.CreateNew(holder, kind);
        }
      }
      else if (CreateNewIfNotExists)
        this.CreateNew(holder, kind);
      else
        throw new EObjectNotInserted();
    }

    /// <summary>
    /// Fills the caches and ID attributes directly from the holder and the kind, taking the reason
    /// from the kind, and marks the object INSERTED. Because the property setters are bypassed,
    /// AssignedOn and Phase keep their defaults.
    /// </summary>
    private void CreateNew(PersonalDataHolder holder, ProcessingReasonKind kind)
    {
      this._PersonalDataHolder = holder;
      this._Kind = kind;
      this._Reason = kind.ProcessingReason;
      this._Attributes.IDPersonalDataHolder = holder.IDPersonalDataHolder;
      this._Attributes.IDProcessingReason = kind.IDProcessingReason;
      this._Attributes.IDProcessingReasonKind = kind.IDProcessingReasonKind;
      this._SaveState = EnumSaveState.INSERTED;
    }

    /// <summary>
    /// Returns the primary key from the attribute record, which is int.MinValue until SetPrimaryKey
    /// assigns one.
    /// </summary>
    public int IDAssignedProcessingReason
    {
      get
      {
        return this._Attributes.GetPrimaryKey();
      }
    }

    /// <summary>
    /// Each scalar getter calls CheckAttributes with its property name before reading the field.
    /// Each setter stores what SetAttrribute returns for the field and the new value. The same
    /// pattern repeats in the properties below.
    /// </summary>
    public int IDPersonalDataHolder
    {
      get
      {
        this.CheckAttributes(nameof (IDPersonalDataHolder));
        return this._Attributes.IDPersonalDataHolder;
      }
      set
      {
        this._Attributes.IDPersonalDataHolder = this.SetAttrribute<int>(ref this._Attributes.IDPersonalDataHolder, value);
      }
    }

    public int IDProcessingReason
    {
      get
      {
        this.CheckAttributes(nameof (IDProcessingReason));
        return this._Attributes.IDProcessingReason;
      }
      set
      {
        this._Attributes.IDProcessingReason = this.SetAttrribute<int>(ref this._Attributes.IDProcessingReason, value);
      }
    }

    public int IDProcessingReasonKind
    {
      get
      {
        this.CheckAttributes(nameof (IDProcessingReasonKind));
        return this._Attributes.IDProcessingReasonKind;
      }
      set
      {
        this._Attributes.IDProcessingReasonKind = this.SetAttrribute<int>(ref this._Attributes.IDProcessingReasonKind, value);
      }
    }

    public int IDCurrentLegalTitle
    {
      get
      {
        this.CheckAttributes(nameof (IDCurrentLegalTitle));
        return this._Attributes.IDCurrentLegalTitle;
      }
      set
      {
        this._Attributes.IDCurrentLegalTitle = this.SetAttrribute<int>(ref this._Attributes.IDCurrentLegalTitle, value);
      }
    }

    public int IDFirstLegalTitle
    {
      get
      {
        this.CheckAttributes(nameof (IDFirstLegalTitle));
        return this._Attributes.IDFirstLegalTitle;
      }
      set
      {
        this._Attributes.IDFirstLegalTitle = this.SetAttrribute<int>(ref this._Attributes.IDFirstLegalTitle, value);
      }
    }

    public int IDDependsOnAssignedProcessingReason
    {
      get
      {
        this.CheckAttributes(nameof (IDDependsOnAssignedProcessingReason));
        return this._Attributes.IDDependsOnAssignedProcessingReason;
      }
      set
      {
        this._Attributes.IDDependsOnAssignedProcessingReason = this.SetAttrribute<int>(ref this._Attributes.IDDependsOnAssignedProcessingReason, value);
      }
    }

    public int IDUserConsent
    {
      get
      {
        this.CheckAttributes(nameof (IDUserConsent));
        return this._Attributes.IDUserConsent;
      }
      set
      {
        this._Attributes.IDUserConsent = this.SetAttrribute<int>(ref this._Attributes.IDUserConsent, value);
      }
    }

    public bool IsValid
    {
      get
      {
        this.CheckAttributes(nameof (IsValid));
        return this._Attributes.IsValid;
      }
      set
      {
        this._Attributes.IsValid = this.SetAttrribute<bool>(ref this._Attributes.IsValid, value);
        // Setting true on a finished reason reopens it. IsFinished goes back to false, which also
        // clears FinishedOn, and Phase returns to ASSIGNED. Setting false leaves the finish state
        // alone.
        if (!(value && this.IsFinished))
          return;
        this.IsFinished = false;
        this.Phase = EnumProcessingPhase.ASSIGNED;
      }
    }

    public bool IsFinished
    {
      get
      {
        this.CheckAttributes(nameof (IsFinished));
        return this._Attributes.IsFinished;
      }
      // Only this class can set the flag. Clearing it resets FinishedOn to DateTime.MinValue, so a
      // reopened reason carries no finish time.
      private set
      {
        this._Attributes.IsFinished = this.SetAttrribute<bool>(ref this._Attributes.IsFinished, value);
        if (value)
          return;
        this.FinishedOn = DateTime.MinValue;
      }
    }

    /// <summary>
    /// Sets IsFinished = true, IsValid = false, Phase = parameter finishingPhase
    /// </summary>
    /// <param name="finishingPhase"></param>
    public void setIsFinished(EnumProcessingPhase finishingPhase)
    {
      // Returns early when the reason is already finished, so a repeated call neither moves
      // FinishedOn nor notifies the owner again.
      if (this.IsFinished)
        return;
      // IsValid is cleared before IsFinished is set. With the value false, the IsValid setter
      // skips its reopen branch and cannot undo the finish.
      this.IsValid = false;
      this.IsFinished = true;
      this.FinishedOn = DateTime.Now;
      this.Phase = finishingPhase;
      // Only kinds whose FinishingMode is OWNER report the finish, and only when getOwner finds an
      // owner.
      if (this.Kind.FinishingMode != EnumFinishingMode.OWNER)
        return;
      IPersonalDataOwner owner = this.getOwner();
      if (owner == null)
        return;
      owner.FinishedProcessingReason(this);
    }

    private IPersonalDataOwner getOwner()
    {
      // Prefers the parent collection's owning object when it implements IPersonalDataOwner.
      // Otherwise it asks the holder, which PersonalDataHolder loads from its ID if it is not
      // cached.
      if (this.ParentCollection != null && this.ParentCollection.ParentObject != null && this.ParentCollection.ParentObject is IPersonalDataOwner)
        return this.ParentCollection.ParentObject as IPersonalDataOwner;
      return this.PersonalDataHolder.getOwner();
    }

    /// <summary>
    /// Checks the validity of this instance. Returns value of enumerate EnumProcessingReasonValidity.
    /// <para>If <see cref="IsValid"/> is false, NOT_VALID is returned.</para>
    /// <para>If the <see cref="Kind"/> does not require user consent and no expiration is set, OK_VALID is returned immediately.</para>
    /// <para>Otherwise the result of <see cref="CheckValidityConditions"/> is returned.</para>
    /// </summary>
    /// <returns>Validity of this instance of AssignedProcessingReason</returns>
    public EnumProcessingReasonValidity CheckValidity()
    {
      // Starts at nesting 0, so one parent reason may still be consulted.
      return this.CheckValidity(0);
    }

    /// <summary>
    /// Checks the validity of this instance. Returns value of enumerate EnumProcessingReasonValidity.
    /// <para>If <see cref="IsValid"/> is false, NOT_VALID is returned.</para>
    /// <para>If the <see cref="Kind"/> does not require user consent and no expiration is set, OK_VALID is returned immediately.</para>
    /// <para>Otherwise the result of <see cref="CheckValidityConditions"/> is returned.</para>
    /// </summary>
    /// <param name="nesting">current nesting level, if nesting is higher than 0, the EnumProcessingReasonValidity.PARENTREASON_DISALLOWED_CHAIN is returned for a dependent reason.</param>
    /// <returns>Validity of this instance of AssignedProcessingReason</returns>
    private EnumProcessingReasonValidity CheckValidity(int nesting)
    {
      // Fast path: a valid reason whose kind needs no consent and that has no expiry is OK_VALID
      // without loading UserConsent or the parent. For example, IsValid true,
      // IsUserConsentRequired false and ValidTo at the null value give OK_VALID. The same reason
      // with a past ValidTo goes on to CheckValidityConditions and gets EXPIRED.
      if (this.IsValid && !this.Kind.IsUserConsentRequired && this.ValidTo == DBEngine.DATETIME_NULL_VALUE)
        return EnumProcessingReasonValidity.OK_VALID;
      if (this.IsValid)
        return this.CheckValidityConditions(nesting);
      return EnumProcessingReasonValidity.NOT_VALID;
    }

    /// <summary>
    /// Evaluates expiry and consent without looking at IsValid, so UpdateStateByKindSetting and the
    /// consent updates can use it to decide whether to set IsValid. Expiry is tested first and wins
    /// over every consent result.
    /// </summary>
    public EnumProcessingReasonValidity CheckValidityConditions(int nesting)
    {
      // A ValidTo at or below the null value means the reason has no expiry.
      if (this.ValidTo > DBEngine.DATETIME_NULL_VALUE && this.ValidTo < DateTime.Now)
        return EnumProcessingReasonValidity.EXPIRED;
      if (this.Kind.IsUserConsentRequired)
      {
        // Without its own consent, a reason may borrow validity from the reason it depends on, but
        // only one level deep.
        if (this.UserConsent == null)
        {
          if (this.DependsOnAssignedProcessingReason != null)
          {
            if (nesting == 0)
            {
              // The parent is checked at nesting 1. If the parent also lacks consent and depends
              // on another reason, it returns PARENTREASON_DISALLOWED_CHAIN, and the default
              // branch passes that through. Trace: A depends on B, B depends on C, and neither has
              // consent. A at nesting 0 asks B at nesting 1, B returns
              // PARENTREASON_DISALLOWED_CHAIN, and A returns it.
              EnumProcessingReasonValidity parentValidity = this.DependsOnAssignedProcessingReason.CheckValidity(nesting + 1);
              // Maps each parent result to its PARENTREASON_ counterpart, with UNASSIGNED treated
              // like NOT_VALID. IsParentInvalid later recognises these codes.
              switch (parentValidity)
              {
                case EnumProcessingReasonValidity.OK_VALID:
                  return EnumProcessingReasonValidity.OK_VALID;
                case EnumProcessingReasonValidity.NOT_VALID:
                  return EnumProcessingReasonValidity.PARENTREASON_NOT_VALID;
                case EnumProcessingReasonValidity.UNASSIGNED:
                  return EnumProcessingReasonValidity.PARENTREASON_NOT_VALID;
                case EnumProcessingReasonValidity.EXPIRED:
                  return EnumProcessingReasonValidity.PARENTREASON_EXPIRED;
                case EnumProcessingReasonValidity.CONSENT_NOTVERIFIED:
                  return EnumProcessingReasonValidity.PARENTREASON_CONSENT_NOTVERIFIED;
                case EnumProcessingReasonValidity.CONSENT_MISSING:
                  return EnumProcessingReasonValidity.PARENTREASON_CONSENT_MISSING;
                case EnumProcessingReasonValidity.CONSENT_NOTGIVEN:
                  return EnumProcessingReasonValidity.PARENTREASON_CONSENT_NOTGIVEN;
                default:
                  return parentValidity;
              }
            }
            else
              return EnumProcessingReasonValidity.PARENTREASON_DISALLOWED_CHAIN;
          }
          else
            return EnumProcessingReasonValidity.CONSENT_MISSING;
        }
        else if (this.UserConsent.IsValid)
        {
          // A valid consent is enough unless the kind requires e-mail verification, in which case
          // the consent must also be verified.
          if (this.Kind.EmailVerificationRequired)
            return this.UserConsent.IsVerified ? EnumProcessingReasonValidity.OK_VALID : EnumProcessingReasonValidity.CONSENT_NOTVERIFIED;
          else
            return EnumProcessingReasonValidity.OK_VALID;
        }
        else if (this.Kind.EmailVerificationRequired)
        {
          // An invalid consent that is prepared for or waiting on verification reports
          // CONSENT_NOTVERIFIED. Every other acquire phase reports CONSENT_NOTGIVEN.
          switch (this.UserConsent.AcquirePhase)
          {
            case EnumConsentAcquirePhase.PREPARED_FOR_SEND_VERIFICATION:
              return EnumProcessingReasonValidity.CONSENT_NOTVERIFIED;
            case EnumConsentAcquirePhase.WAITING_FOR_VERIFICATION:
              return EnumProcessingReasonValidity.CONSENT_NOTVERIFIED;
            case EnumConsentAcquirePhase.WAITING_EXPIRED:
              return EnumProcessingReasonValidity.CONSENT_NOTGIVEN;
            default:
              return EnumProcessingReasonValidity.CONSENT_NOTGIVEN;
          }
        }
        else
          return EnumProcessingReasonValidity.CONSENT_NOTGIVEN;
      }
      else
        return EnumProcessingReasonValidity.OK_VALID;
    }

    public DateTime CreatedOn
    {
      get
      {
        this.CheckAttributes(nameof (CreatedOn));
        return this._Attributes.CreatedOn;
      }
    }

    public DateTime AssignedOn
    {
      get
      {
        this.CheckAttributes(nameof (AssignedOn));
        return this._Attributes.AssignedOn;
      }
      internal set
      {
        this._Attributes.AssignedOn = this.SetAttrribute<DateTime>(ref this._Attributes.AssignedOn, value);
      }
    }

    public DateTime ValidSince
    {
      get
      {
        this.CheckAttributes(nameof (ValidSince));
        return this._Attributes.ValidSince;
      }
      set
      {
        this._Attributes.ValidSince = this.SetAttrribute<DateTime>(ref this._Attributes.ValidSince, value);
      }
    }

    /// <summary>
    /// The null value means no expiry. CheckValidity, CheckValidityConditions and Expired all
    /// compare against it.
    /// </summary>
    public DateTime ValidTo
    {
      get
      {
        this.CheckAttributes(nameof (ValidTo));
        return this._Attributes.ValidTo;
      }
      set
      {
        this._Attributes.ValidTo = this.SetAttrribute<DateTime>(ref this._Attributes.ValidTo, value);
      }
    }

    public DateTime FinishedOn
    {
      get
      {
        this.CheckAttributes(nameof (FinishedOn));
        return this._Attributes.FinishedOn;
      }
      set
      {
        this._Attributes.FinishedOn = this.SetAttrribute<DateTime>(ref this._Attributes.FinishedOn, value);
      }
    }

    public EnumProcessingPhase Phase
    {
      get
      {
        this.CheckAttributes(nameof (Phase));
        return (EnumProcessingPhase) this._Attributes.Phase;
      }
      set
      {
        this.CheckAttributes();
        // Setting the same phase is a no-op, so PhaseChangedOn keeps the time of the last real
        // change.
        if (this._Attributes.Phase == (int) value)
          return;
        this._Attributes.Phase = this.SetAttrribute<short>(ref this._Attributes.Phase, (short) value);
        // During import from server, the new phase is stored but PhaseChangedOn is not stamped
        // with the local time.
        if (this._BusinessCore.ImportFromServer)
          return;
        this.PhaseChangedOn = DateTime.Now;
      }
    }

    public DateTime PhaseChangedOn
    {
      get
      {
        this.CheckAttributes(nameof (PhaseChangedOn));
        return this._Attributes.PhaseChangedOn;
      }
      set
      {
        this._Attributes.PhaseChangedOn = this.SetAttrribute<DateTime>(ref this._Attributes.PhaseChangedOn, value);
      }
    }

    public EnumAssignMean Mean
    {
      get
      {
        this.CheckAttributes();
        return (EnumAssignMean) this._Attributes.Mean;
      }
      set
      {
        this._Attributes.Mean = this.SetAttrribute<short>(ref this._Attributes.Mean, (short) value);
      }
    }

    public DataInputEventEnum Event
    {
      get
      {
        this.CheckAttributes();
        return (DataInputEventEnum) this._Attributes.Event;
      }
      set
      {
        this._Attributes.Event = this.SetAttrribute<short>(ref this._Attributes.Event, (short) value);
      }
    }

    public ProcessingReason Reason
    {
      get
      {
        return this._Reason = (ProcessingReason) this.GetPropertyValue(nameof (Reason), this._Reason, this.IDProcessingReason);
      }
      set
      {
        // A null value stores int.MinValue as the ID, the same unset marker the attribute record
        // starts with. The other object properties follow the same rule.
        this._Reason = (ProcessingReason) this.SetProperty(this._Reason, value, ref this._Attributes.IDProcessingReason, value != null ? value.IDProcessingReason : int.MinValue);
      }
    }

    public ProcessingReasonKind Kind
    {
      get
      {
        return this._Kind = (ProcessingReasonKind) this.GetPropertyValue(nameof (Kind), this._Kind, this.IDProcessingReasonKind);
      }
      set
      {
        this._Kind = (ProcessingReasonKind) this.SetProperty(this._Kind, value, ref this._Attributes.IDProcessingReasonKind, value != null ? value.IDProcessingReasonKind : int.MinValue);
      }
    }

    public PersonalDataHolder PersonalDataHolder
    {
      get
      {
        return this._PersonalDataHolder = (PersonalDataHolder) this.GetPropertyValue(nameof (PersonalDataHolder), this._PersonalDataHolder, this.IDPersonalDataHolder);
      }
      set
      {
        this._PersonalDataHolder = (PersonalDataHolder) this.SetProperty(this._PersonalDataHolder, value, ref this._Attributes.IDPersonalDataHolder, value != null ? value.IDPersonalDataHolder : int.MinValue);
      }
    }

    public LegalTitle CurrentLegalTitle
    {
      get
      {
        return this._CurrentLegalTitle = (LegalTitle) this.GetPropertyValue(nameof (CurrentLegalTitle), this._CurrentLegalTitle, this.IDCurrentLegalTitle);
      }
      set
      {
        this._CurrentLegalTitle = (LegalTitle) this.SetProperty(this._CurrentLegalTitle, value, ref this._Attributes.IDCurrentLegalTitle, value != null ? value.IDLegalTitle : int.MinValue);
      }
    }

    public LegalTitle FirstLegalTitle
    {
      get
      {
        return this._FirstLegalTitle = (LegalTitle) this.GetPropertyValue(nameof (FirstLegalTitle), this._FirstLegalTitle, this.IDFirstLegalTitle);
      }
      set
      {
        this._FirstLegalTitle = (LegalTitle) this.SetProperty(this._FirstLegalTitle, value, ref this._Attributes.IDFirstLegalTitle, value != null ? value.IDLegalTitle : int.MinValue);
      }
    }

    public AssignedProcessingReason DependsOnAssignedProcessingReason
    {
      get
      {
        return this._DependsOnAssignedProcessingReason = (AssignedProcessingReason) this.GetPropertyValue(nameof (DependsOnAssignedProcessingReason), this._DependsOnAssignedProcessingReason, this.IDDependsOnAssignedProcessingReason);
      }
      set
      {
        this._DependsOnAssignedProcessingReason = (AssignedProcessingReason) this.SetProperty(this._DependsOnAssignedProcessingReason, value, ref this._Attributes.IDDependsOnAssignedProcessingReason, value != null ? value.IDAssignedProcessingReason : int.MinValue);
      }
    }

    [ExchangeAttrs(true, CreateObjectMethod = "EnsureUserConsent")]
    public UserConsent UserConsent
    {
      get
      {
        return this._UserConsent = (UserConsent) this.GetPropertyValue(nameof (UserConsent), this._UserConsent, this.IDUserConsent);
      }
      set
      {
        // While uploading to server, an existing consent is protected: a null value is ignored,
        // and a valid consent is kept over an invalid one unless the new one is revoked no earlier
        // than the current one was acquired. For example, if the current consent was acquired at
        // T, a new consent revoked at T+1 replaces it. One revoked at T-1, or not revoked at all,
        // is ignored.
        bool assign = true;
        // This getter call loads _UserConsent from its ID, and the comparison below reads that
        // field directly.
        if (this._BusinessCore.UploadToServer && this.UserConsent != null)
        {
          if (value == null)
          {
            assign = false;
          }
          else
          {
            if (this._UserConsent.IsValid && !value.IsValid && (!value.IsRevoked || value.RevokedOn < this._UserConsent.AcquiredOn))
              assign = false;
          }
        }
        if (assign)
          this._UserConsent = (UserConsent) this.SetProperty(this._UserConsent, value, ref this._Attributes.IDUserConsent, value != null ? value.IDUserConsent : int.MinValue);
      }
    }

    /// <summary>Funkce volaná pokud souhlas s daty fyzické osoby neexistuje a je vyžadován.</summary>
    public void EnsureUserConsent()
    {
      // Assigns the field directly, bypassing SetProperty. IDUserConsent is therefore written only
      // when SaveAttrs saves the consent and copies its ID.
      if (this.UserConsent != null)
        return;
      this._UserConsent = new UserConsent(this._BusinessCore, this);
    }

    protected override void SaveAttrs(bool CheckVersion)
    {
      // Related objects are saved before this record so their IDs can be copied into it. Legal
      // titles are saved only when their state is UPDATED.
      bool saveConsentAfterBase = false;
      if (this._CurrentLegalTitle != null && this._CurrentLegalTitle.SaveState == EnumSaveState.UPDATED)
      {
        this._CurrentLegalTitle.Save(CheckVersion);
        this._Attributes.IDCurrentLegalTitle = this.SetAttrribute<int>(ref this._Attributes.IDCurrentLegalTitle, this.CurrentLegalTitle.IDLegalTitle);
      }
      if (this._FirstLegalTitle != null && this._FirstLegalTitle.SaveState == EnumSaveState.UPDATED)
      {
        this._FirstLegalTitle.Save(CheckVersion);
        this._Attributes.IDFirstLegalTitle = this.SetAttrribute<int>(ref this._Attributes.IDFirstLegalTitle, this.FirstLegalTitle.IDLegalTitle);
      }
      // A parent reason that is marked deleted or already deleted is detached through the
      // property, which also sets its ID to int.MinValue. Otherwise the parent is saved first so
      // its key is known.
      if (this._DependsOnAssignedProcessingReason != null)
      {
        if (this._DependsOnAssignedProcessingReason.IsSignedAsDeleted || this._DependsOnAssignedProcessingReason.IsDeleted)
        {
          this.DependsOnAssignedProcessingReason = null;
        }
        else
        {
          this._DependsOnAssignedProcessingReason.Save(CheckVersion);
          this._Attributes.IDDependsOnAssignedProcessingReason = this.SetAttrribute<int>(ref this._Attributes.IDDependsOnAssignedProcessingReason, this.DependsOnAssignedProcessingReason.IDAssignedProcessingReason);
        }
      }
      if (this._UserConsent != null)
      {
        // The consent is given this reason's key before it is saved. An existing record has that
        // key now, but a new one (INSERTED) must wait until base.SaveAttrs has written it.
        if (this.SaveState != EnumSaveState.INSERTED)
        {
          this._UserConsent.IDAssignedProcessingReason = this.IDAssignedProcessingReason;
          this._UserConsent.Save(CheckVersion);
          this._Attributes.IDUserConsent = this.SetAttrribute<int>(ref this._Attributes.IDUserConsent, this.UserConsent.IDUserConsent);
        }
        else
          saveConsentAfterBase = true;
      }
      base.SaveAttrs(CheckVersion);
      if (this._UserConsent == null || !saveConsentAfterBase)
        return;
      this._UserConsent.IDAssignedProcessingReason = this.IDAssignedProcessingReason;
      this._UserConsent.Save(CheckVersion);
      this._Attributes.IDUserConsent = this.SetAttrribute<int>(ref this._Attributes.IDUserConsent, this.UserConsent.IDUserConsent);
      // The second base save writes the consent ID, which became known only after the consent was
      // stored.
      base.SaveAttrs(CheckVersion);
    }

    protected override void RegisterInnerObjects()
    {
      // Registers the four related objects that SaveAttrs saves itself. Kind, Reason and the
      // holder are not registered here.
      base.RegisterInnerObjects();
      this.RegisterInnerObject(this._UserConsent);
      this.RegisterInnerObject(this._DependsOnAssignedProcessingReason);
      this.RegisterInnerObject(this._FirstLegalTitle);
      this.RegisterInnerObject(this._CurrentLegalTitle);
    }

    /// <summary>
    /// A change in any of the four related objects raises the state to UPDATED, even when this
    /// record's own fields are unchanged.
    /// </summary>
    protected override EnumSaveState GetPropertiesState()
    {
      EnumSaveState propertiesState = base.GetPropertiesState();
      if (this.WriteSinglePropertyToSaveInfos(this._UserConsent, "UserConsent") != EnumSaveState.UNCHANGED)
        propertiesState = EnumSaveState.UPDATED;
      if (this.WriteSinglePropertyToSaveInfos(this._FirstLegalTitle, "FirstLegalTitle") != EnumSaveState.UNCHANGED)
        propertiesState = EnumSaveState.UPDATED;
      if (this.WriteSinglePropertyToSaveInfos(this._CurrentLegalTitle, "CurrentLegalTitle") != EnumSaveState.UNCHANGED)
        propertiesState = EnumSaveState.UPDATED;
      if (this.WriteSinglePropertyToSaveInfos(this._DependsOnAssignedProcessingReason, "DependsOnAssignedProcessingReason") != EnumSaveState.UNCHANGED)
        propertiesState = EnumSaveState.UPDATED;
      return propertiesState;
    }

    protected override void Delete(bool ForceDelete)
    {
      // Before deletion, other members of the same collection that depend on this reason are
      // detached from it. This runs only when the object is not flagged IsInserted, and the loop
      // skips this reason itself.
      if (this.ParentCollection != null && this.ParentCollection is AssignedProcessingReasonCollection && !this.IsInserted)
      {
        AssignedProcessingReasonCollection parentCollection = this.ParentCollection as AssignedProcessingReasonCollection;
        for (int index = 0; index < parentCollection.Count; ++index)
        {
          if (parentCollection[index].IDAssignedProcessingReason != this.IDAssignedProcessingReason && parentCollection[index].IDDependsOnAssignedProcessingReason == this.IDAssignedProcessingReason)
            parentCollection[index].DependsOnAssignedProcessingReason = null;
        }
      }
      base.Delete(ForceDelete);
    }

    internal override bool CanBeDeleted(bool import)
    {
      // On import, a legacy auto-initialised assignment cannot be deleted unless the core is in
      // built-import mode.
      if (import && !this._BusinessCore.BuiltImportMode && this.Mean == EnumAssignMean.AUTO_INIT_LEGACY)
        return false;
      // During an import while uploading to server, a non-manual assignment of a locked kind that
      // is still valid and unfinished cannot be deleted either.
      if (import && this._BusinessCore.UploadToServer && (this.Mean != EnumAssignMean.MANUAL && this.Kind.Locked) && (this.IsValid && !this.IsFinished))
        return false;
      return true;
    }

    internal void FinishByRule(double maxGuaranty, ProcessingReasonRule rule)
    {
      // Uses the current time as the starting point of the rule.
      this.FinishByRule(maxGuaranty, rule, DateTime.Now);
    }

    internal void FinishByRule(double maxGuaranty, ProcessingReasonRule rule, DateTime startingTime)
    {
      // With expiration enabled, DIRECTLY takes the end from the rule alone (guaranty 0.0), marks
      // FINISHING2_BY_RULE and invalidates the reason at once if the end already lies in the past.
      // GUARANTY passes maxGuaranty and marks FINISHING_BY_RULE without touching IsValid. Any
      // other border changes nothing here.
      if (rule.SetExpiration)
      {
        switch (rule.ExpirationBorder)
        {
          case EnumProcessingExpirationBorder.DIRECTLY:
            this.ValidTo = rule.GetExpirationTime(0.0, startingTime);
            this.Phase = EnumProcessingPhase.FINISHING2_BY_RULE;
            if (this.ValidTo < DateTime.Now)
            {
              this.IsValid = false;
              break;
            }
            else
              break;
          case EnumProcessingExpirationBorder.GUARANTY:
            this.ValidTo = rule.GetExpirationTime(maxGuaranty, startingTime);
            this.Phase = EnumProcessingPhase.FINISHING_BY_RULE;
            break;
        }
      }
      if (!rule.ChangeLegalTitle)
        return;
      if (rule.NewLegalTitle != null)
        this.CurrentLegalTitle = rule.NewLegalTitle;
      // NewLegalTitle2 replaces the title only in the guaranty case with a zero guaranty, a
      // non-null NewLegalTitle2 and the phase FINISHING_BY_RULE. That phase is read as it
      // currently stands, so it may come from an earlier call.
      if (this.Phase != EnumProcessingPhase.FINISHING_BY_RULE || rule.ExpirationBorder != EnumProcessingExpirationBorder.GUARANTY || (maxGuaranty != 0.0 || rule.NewLegalTitle2 == null))
        return;
      this.CurrentLegalTitle = rule.NewLegalTitle2;
    }

    public DateTime GetInitExpirationTime()
    {
      return this.GetInitExpirationTime(this.ValidSince);
    }

    public DateTime GetInitExpirationTime(DateTime since)
    {
      // There is no expiration when the kind does not set one, or when it has neither a length nor
      // a fixed date. DateTime.MinValue marks that case.
      if (!this.Kind.SetDefaultExpiration)
        return DateTime.MinValue;
      if (this.Kind.DefaultExpiration == int.MinValue && this.Kind.ExpiresOn == DBEngine.DATETIME_NULL_VALUE)
        return DateTime.MinValue;
      // A fixed expiry date on the kind takes precedence over the relative length.
      if (this.Kind.ExpiresOn > DBEngine.DATETIME_NULL_VALUE)
        return this.Kind.ExpiresOn;
      // Otherwise the length is added to AssignedOn in the kind's unit. DefaultExpiration 3 with
      // MONTH gives AssignedOn.AddMonths(3), and with HOUR gives AssignedOn plus three hours. Any
      // other unit returns AssignedOn unchanged.
      DateTime assignedOn = this.AssignedOn;
      DateTime dateTime = assignedOn;
      int defaultExpiration = this.Kind.DefaultExpiration;
      switch (this.Kind.ExpirationUnit)
      {
        case EnumExpirationUnit.DAY:
          dateTime = assignedOn.AddDays(defaultExpiration);
          break;
        case EnumExpirationUnit.HOUR:
          dateTime = assignedOn.AddHours(defaultExpiration);
          break;
        case EnumExpirationUnit.MONTH:
          dateTime = assignedOn.AddMonths(defaultExpiration);
          break;
        case EnumExpirationUnit.YEAR:
          dateTime = assignedOn.AddYears(defaultExpiration);
          break;
      }
      return dateTime;
    }

    internal bool UpdateStateByKindSetting()
    {
      // Re-derives the expiry, both legal titles and the ASSIGNED phase from the kind, then
      // decides validity from CheckValidityConditions.
      this.ValidTo = this.GetInitExpirationTime();
      this.CurrentLegalTitle = this.Kind.LegalTitle;
      this.FirstLegalTitle = this.Kind.LegalTitle;
      this.Phase = EnumProcessingPhase.ASSIGNED;
      EnumProcessingReasonValidity conditions = this.CheckValidityConditions(0);
      // OK_VALID makes the reason valid and reopens it if it was finished.
      if (conditions == EnumProcessingReasonValidity.OK_VALID)
      {
        this.IsValid = true;
        if (this.IsFinished)
          this.IsFinished = false;
      }
      else if (this.IsValid)
      {
        // A failing reason that was valid is closed according to the cause. A parent failure
        // finishes it with FINISHED_BY_PARENT_REASON_END when the parent has finished and the
        // dependency mode is END or START_END. Otherwise it is invalidated only if the parent is
        // invalid, and else nothing changes. Expiry finishes it as EXPIRED, and any other failure
        // just clears IsValid. An already invalid reason is left as is.
        if (this.DependsOnAssignedProcessingReason != null && AssignedProcessingReason.IsParentInvalid(conditions))
        {
          if (this.DependsOnAssignedProcessingReason.IsFinished && (this.Kind.DependencyMode == EnumDependencyMode.END || this.Kind.DependencyMode == EnumDependencyMode.START_END))
            this.setIsFinished(EnumProcessingPhase.FINISHED_BY_PARENT_REASON_END);
          else if (!this.DependsOnAssignedProcessingReason.IsValid)
            this.IsValid = false;
        }
        else if (conditions == EnumProcessingReasonValidity.EXPIRED)
          this.setIsFinished(EnumProcessingPhase.EXPIRED);
        else
          this.IsValid = false;
      }
      // Reports whether the base class now counts the object as UPDATED. An INSERTED object
      // therefore returns false.
      return this.SaveState == EnumSaveState.UPDATED;
    }

    private static bool IsParentInvalid(EnumProcessingReasonValidity validity)
    {
      // True exactly for the six PARENTREASON_ results that CheckValidityConditions produces from
      // a parent's result.
      if (validity != EnumProcessingReasonValidity.PARENTREASON_CONSENT_MISSING && validity != EnumProcessingReasonValidity.PARENTREASON_CONSENT_NOTGIVEN && (validity != EnumProcessingReasonValidity.PARENTREASON_CONSENT_NOTVERIFIED && validity != EnumProcessingReasonValidity.PARENTREASON_DISALLOWED_CHAIN) && (validity != EnumProcessingReasonValidity.PARENTREASON_EXPIRED && validity != EnumProcessingReasonValidity.PARENTREASON_NOT_VALID))
        return false;
      return true;
    }

    public bool Expired
    {
      get
      {
        // Same expiry test as the start of CheckValidityConditions, ignoring IsValid and consent.
        if (this.ValidTo > DBEngine.DATETIME_NULL_VALUE)
          return this.ValidTo < DateTime.Now;
        return false;
      }
    }

    /// <summary>
    /// Builds an explicit consent from the submitted form and assigns it through the UserConsent
    /// setter, copying the send time and source IP.
    /// </summary>
    public void CreateNewConsent(FormConsent consent)
    {
      this.UserConsent = new UserConsent(this._BusinessCore, this);
      this.UserConsent.ConsentType = EnumConsentType.EXPLICIT;
      this.UserConsent.AcquiredOn = consent.SendOn;
      this.UserConsent.InsertedFromIP = consent.FromIP;
      // The consent is valid at once only when the box was ticked and the kind needs no e-mail
      // verification. A ticked box that awaits verification becomes INSERTED_UNVERIFIED, and an
      // unticked one becomes NOT_INSERTED.
      this.UserConsent.IsValid = consent.Value && !this.Kind.EmailVerificationRequired;
      if (consent.Value)
      {
        this.UserConsent.AcquirePhase = EnumConsentAcquirePhase.INSERTED_UNVERIFIED;
        if (!this.Kind.EmailVerificationRequired)
          this.UserConsent.AcquirePhase = EnumConsentAcquirePhase.ACQUIRED;
      }
      else
        this.UserConsent.AcquirePhase = EnumConsentAcquirePhase.NOT_INSERTED;
      if (consent.Value)
        this.UserConsent.Remark = "Input field '" + this.Kind.FormConsentName + "' sent and marked";
      else
        this.UserConsent.Remark = "Input field '" + this.Kind.FormConsentName + "' sent but not marked";
    }

    /// <summary>
    /// Aligns the consent with the kind's ImplicitConsentOnAutoAssignment setting and returns true
    /// when anything changed.
    /// </summary>
    internal bool UpdateUserConsentByKindOnAutoAssignment()
    {
      bool changed = false;
      if (this.Kind.ImplicitConsentOnAutoAssignment)
      {
        // With no consent yet, an acquired implicit consent is created. The reason becomes valid
        // from now if the conditions then pass, even when it was valid already.
        if (this.UserConsent == null)
        {
          this.UserConsent = new UserConsent(this._BusinessCore, this);
          this.UserConsent.AcquiredOn = DateTime.Now;
          this.UserConsent.AcquirePhase = EnumConsentAcquirePhase.ACQUIRED;
          this.UserConsent.IsValid = true;
          this.UserConsent.ConsentType = EnumConsentType.IMPLICIT;
          this.UserConsent.InsertedFromIP = string.Empty;
          if (this.CheckValidityConditions(0) == EnumProcessingReasonValidity.OK_VALID)
          {
            this.IsValid = true;
            this.ValidSince = DateTime.Now;
          }
          changed = true;
        }
        else if (this.UserConsent.ConsentType == EnumConsentType.EXPLICIT)
        {
          // An explicit consent that is not revoked, not valid and not sent for verification is
          // replaced by a new implicit one. A revoked explicit consent is never overridden.
          if (!this.UserConsent.IsRevoked && !this.UserConsent.IsValid && !this.UserConsent.IsVerificationSent)
          {
            this.UserConsent = new UserConsent(this._BusinessCore, this);
            this.UserConsent.AcquiredOn = DateTime.Now;
            this.UserConsent.AcquirePhase = EnumConsentAcquirePhase.ACQUIRED;
            this.UserConsent.IsValid = true;
            this.UserConsent.ConsentType = EnumConsentType.IMPLICIT;
            this.UserConsent.InsertedFromIP = string.Empty;
            // Here, unlike the first branch, ValidSince moves only when the reason was not already
            // valid.
            if (!this.IsValid && this.CheckValidityConditions(0) == EnumProcessingReasonValidity.OK_VALID)
            {
              this.IsValid = true;
              this.ValidSince = DateTime.Now;
            }
            changed = true;
          }
          else if (!this.UserConsent.IsRevoked && !this.UserConsent.IsValid)
          {
            // An explicit consent that was sent for verification but is not valid is turned into
            // an implicit, acquired one in place rather than replaced.
            this.UserConsent.ConsentType = EnumConsentType.IMPLICIT;
            this.UserConsent.IsValid = true;
            this.UserConsent.AcquiredOn = DateTime.Now;
            this.UserConsent.AcquirePhase = EnumConsentAcquirePhase.ACQUIRED;
            if (!this.IsValid && this.CheckValidityConditions(0) == EnumProcessingReasonValidity.OK_VALID)
            {
              this.IsValid = true;
              this.ValidSince = DateTime.Now;
            }
            changed = true;
          }
        }
      }
      else
      {
        // When the kind does not grant implicit consent, an unverified implicit consent is
        // cancelled, logged and saved at once. The reason then loses validity if the kind requires
        // consent.
        if (this.UserConsent != null && this.UserConsent.ConsentType == EnumConsentType.IMPLICIT && !this.UserConsent.IsVerified)
        {
          this.UserConsent.IsValid = false;
          this.UserConsent.AcquirePhase = EnumConsentAcquirePhase.CANCELLED;
          LogDataProcessing dataProcessing = this.UserConsent.AddLogItem();
          dataProcessing.Message = "Nepotvrzeny implicitni UserConsent zrusen v UpdateUserConsentByKindOnAutoAssignment(), nema se prirazovat implicitne.";
          this.UserConsent.Save();
          if (this.Kind.IsUserConsentRequired)
            this.IsValid = false;
          changed = true;
        }
      }
      return changed;
    }

    private class AssignedProcessingReasonAttributes : BaseAttributes
    {
      /// <summary>
      /// int.MinValue marks an unset ID and DBEngine.DATETIME_NULL_VALUE an unset date. The object
      /// property setters store int.MinValue for a null related object.
      /// </summary>
      public int IDAssignedProcessingReason = int.MinValue;
      public int IDPersonalDataHolder = int.MinValue;
      public int IDProcessingReason = int.MinValue;
      public int IDProcessingReasonKind = int.MinValue;
      public int IDUserConsent = int.MinValue;
      public int IDCurrentLegalTitle = int.MinValue;
      public int IDFirstLegalTitle = int.MinValue;
      public int IDDependsOnAssignedProcessingReason = int.MinValue;
      public bool IsValid = false;
      public bool IsFinished = false;
      public DateTime CreatedOn = DBEngine.DATETIME_NULL_VALUE;
      public DateTime AssignedOn = DBEngine.DATETIME_NULL_VALUE;
      public DateTime ValidSince = DBEngine.DATETIME_NULL_VALUE;
      public DateTime ValidTo = DBEngine.DATETIME_NULL_VALUE;
      public DateTime FinishedOn = DBEngine.DATETIME_NULL_VALUE;
      /// <summary>
      /// Phase, Mean and Event hold their enum values as short, and their properties cast in both
      /// directions.
      /// </summary>
      public short Phase = 0;
      public DateTime PhaseChangedOn = DBEngine.DATETIME_NULL_VALUE;
      public short Mean = 0;
      public short Event = 0;

      public override int GetPrimaryKey()
      {
        return this.IDAssignedProcessingReason;
      }

      public override void SetPrimaryKey(int Value)
      {
        this.IDAssignedProcessingReason = Value;
      }
    }
  }
}
