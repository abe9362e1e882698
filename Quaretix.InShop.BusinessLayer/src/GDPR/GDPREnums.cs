namespace Quaretix.InShop.BusinessLayer.GDPR
{
    /// <summary>
    /// Which personal data of an owner (account, order) an operation concerns: the main, the auxiliary or
    /// both.
    /// </summary>
    public enum EnumMainAuxData
    {
        MAIN,
        AUX,
        BOTH
    }

    /// <summary>
    /// When a processing reason kind is assigned automatically. Stored as short; 0 means not set (the
    /// default applies).
    /// </summary>
    public enum EnumAutoAssignment
    {
        UNKNOWN = 0,
        NONE,
        NORMAL,
        LEGACY,
        INIT_LEGACY,
        MAIN,
        LEGACY_MAIN,
        INIT_LEGACY_MAIN,
        /// <summary>
        /// The GDPR settings' names: assigned automatically (with or without the e-mail's
        /// verification, which EmailVerificationRequired tells) or only by hand.
        /// </summary>
        AUTO = NORMAL,
        AUTO_WITHVERIFICATION = NORMAL,
        MANUAL_WITHVERIFICATION = NONE
    }

    /// <summary>
    /// How an assigned processing reason came to be. Stored as short.
    /// </summary>
    public enum EnumAssignMean
    {
        UNKNOWN = 0,
        MANUAL,
        ONEVENT,
        AUTO_NORMAL,
        AUTO_LEGACY,
        AUTO_INIT_LEGACY
    }

    /// <summary>
    /// The event on which personal data were entered. Stored as short.
    /// </summary>
    public enum DataInputEventEnum
    {
        UNKNOWN = 0,
        REGISTRATION_ENDCUSTOMER,
        REGISTRATION_FIRM,
        AUTOREGISTRATION_ENDCUSTOMER,
        AUTOREGISTRATION_FIRM,
        EDIT_ENDCUSTOMER,
        EDIT_FIRM,
        ORDER_UNREGISTERED
    }

    /// <summary>
    /// Whose data a processing reason kind covers. Stored as short.
    /// </summary>
    public enum EnumPersonalDataTargetType
    {
        OTHER = 0,
        ACCOUNT,
        ACCOUNT_AUX,
        ORDER,
        ORDER_AUX
    }

    /// <summary>
    /// The kind of object a personal data holder belongs to. Stored as short.
    /// </summary>
    public enum EnumPersonalDataHolderType
    {
        ACCOUNT = 1,
        ORDER,
        NEWSLETTERREGISTRATION,
        DELIVERINGPARCEL
    }

    /// <summary>
    /// A condition on a check box value; 0 means not set (the default applies).
    /// </summary>
    public enum EnumCheckSelection
    {
        UNKNOWN = 0,
        CHECKED,
        UNCHECKED,
        BOTH,

        All = BOTH, NoValue = UNKNOWN
    }

    /// <summary>
    /// A condition on registration; 0 means not set.
    /// </summary>
    public enum EnumRegisteredSelection
    {
        UNKNOWN = 0,
        REGISTERED_ONLY,
        UNREGISTERED_ONLY,
        BOTH,

        All = BOTH
    }

    /// <summary>
    /// A condition on the customer type; 0 means not set.
    /// </summary>
    public enum EnumCustomerTypeSelection
    {
        UNKNOWN = 0,
        ALL,
        ENDCUSTOMER_ONLY,
        FIRM_ONLY,
        DEALER_ONLY,
        /// <summary>
        /// The existing customers the consent is assumed for: the selected ones, or all.
        /// </summary>
        CRM_FORSELECT,
        CRM_FORALLEXISTING,

        All = ALL, NoValue = UNKNOWN
    }

    /// <summary>
    /// A condition on whether the account was used; 0 means not set.
    /// </summary>
    public enum EnumAccountUsageSelection
    {
        UNKNOWN = 0,
        USED_ONLY,
        UNUSED_ONLY,
        BOTH,

        All = BOTH, NoValue = UNKNOWN
    }

    /// <summary>
    /// Unit of a processing expiration time; 0 means not set.
    /// </summary>
    public enum EnumExpirationUnit
    {
        UNKNOWN = 0,
        HOUR,
        DAY,
        MONTH,
        YEAR
    }

    /// <summary>
    /// Where a processing expiration time is counted from; 0 means not set.
    /// </summary>
    public enum EnumProcessingExpirationBorder
    {
        UNKNOWN = 0,
        DIRECTLY,
        GUARANTY
    }

    /// <summary>
    /// What finishing a processing reason does to its owner; 0 means not set (the default applies).
    /// </summary>
    public enum EnumFinishingMode
    {
        NO_UPDATE = 1,
        OWNER
    }

    /// <summary>
    /// How a reason depends on its parent reason; 0 means not set.
    /// </summary>
    public enum EnumDependencyMode
    {
        UNKNOWN = 0,
        START,
        END,
        START_END
    }

    /// <summary>
    /// The kind of a processing reason rule (RuleType, stored as short, default 0).
    /// </summary>
    public enum EnumProcessingReasonRule
    {
        ENDING = 0,
        RESTORING
    }

    /// <summary>
    /// Result of the validity check of an assigned processing reason.
    /// </summary>
    public enum EnumProcessingReasonValidity
    {
        UNASSIGNED = 0,
        OK_VALID,
        NOT_VALID,
        EXPIRED,
        CONSENT_MISSING,
        CONSENT_NOTGIVEN,
        CONSENT_NOTVERIFIED,
        PARENTREASON_NOT_VALID,
        PARENTREASON_EXPIRED,
        PARENTREASON_CONSENT_MISSING,
        PARENTREASON_CONSENT_NOTGIVEN,
        PARENTREASON_CONSENT_NOTVERIFIED,
        PARENTREASON_DISALLOWED_CHAIN
    }

    /// <summary>
    /// Phase of an assigned processing reason. Stored as short.
    /// </summary>
    public enum EnumProcessingPhase
    {
        ASSIGNED = 0,
        WAITING_FOR_CONSENT,
        FINISHING_BY_RULE,
        FINISHING2_BY_RULE,
        EXPIRED,
        FINISHED_BY_CONSENT_REVOCATION,
        FINISHED_BY_PARENT_REASON_END
    }

    /// <summary>
    /// Whether a consent was given explicitly (verified) or implicitly. Stored as short.
    /// </summary>
    public enum EnumConsentType
    {
        IMPLICIT = 0,
        EXPLICIT
    }

    /// <summary>
    /// Phase of acquiring a user consent. Stored as short.
    /// </summary>
    public enum EnumConsentAcquirePhase
    {
        NOT_INSERTED = 0,
        PREPARED_FOR_SEND_VERIFICATION,
        WAITING_FOR_VERIFICATION,
        WAITING_EXPIRED,
        INSERTED_UNVERIFIED,
        ACQUIRED,
        REVOKED,
        CANCELLED
    }
}
