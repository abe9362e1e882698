/*
 * Copies the GDPR options for new, imported and existing accounts out of a fixed set of processing
 * reason kinds, each looked up by its unique ID. Load fills every field from these kinds. Some
 * fields copy a flag straight across, some store its negation, and the imported-account and legacy
 * modes are worked out from a kind together with its _IMPL partner. If any required kind is
 * missing, the lookup throws and Load stops at that point.
 */
using Quaretix.InShop.BusinessLayer.GDPR;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    public partial class GDPRSettingsControl
    {
        /// <summary>
        /// The GDPR options for new (and imported or existing) accounts, kept in the processing
        /// reason kinds REASONKIND_*: Load reads them from the kinds, Save writes them there.
        /// </summary>
        public partial class GDPRNewAccountSetting
        {
            public bool ConsentIsExplicit;
            public bool EmailVerificationRequired;
            public bool SetDefaultExpiration;
            public bool AssignHistoryReason;
            public bool HistoryReasonExplicitConsent;
            /// <summary>
            /// Only the value before Load: its if/else chain always assigns one of the three modes.
            /// </summary>
            public EnumImportedAccountMode ImportedAccountMode = EnumImportedAccountMode.MANUAL;
            public bool ContractForDealers;
            public bool FirmIsConsentImplicit;
            /// <summary>
            /// After Load this and ForPublicMode can also hold MISMATCH, when the kind pair fits
            /// none of the known modes.
            /// </summary>
            public EnumLegacyConsentAccountsMode ForSendNewsMode = EnumLegacyConsentAccountsMode.ALL_NEWCONSET_REQUIRED;
            public EnumLegacyConsentAccountsMode ForPublicMode = EnumLegacyConsentAccountsMode.ALL_NEWCONSET_REQUIRED;

            /// <summary>
            /// The options as the kinds hold them (the reverse of Save).
            /// </summary>
            public void Load(ProcessingReasonKindCollection reasonKinds)
            {
                ProcessingReasonKind reasonRegistration = find(reasonKinds, "REASONKIND_USERREGISTRATION");
                ProcessingReasonKind reasonRegistrationImpl = find(reasonKinds, "REASONKIND_USERREGISTRATION_IMPL");
                ConsentIsExplicit = !reasonRegistration.IsConsentImplicit;
                EmailVerificationRequired = reasonRegistration.EmailVerificationRequired;
                SetDefaultExpiration = reasonRegistration.SetDefaultExpiration;
                // The default expiration reads its value and unit from the same registration kind.
                DefaultExpiration.Load(reasonRegistration);

                // Only AUTO gives true. Every other auto-assignment value, AUTO_WITHVERIFICATION
                // included, gives false.
                ContractForDealers = find(reasonKinds, "REASONKIND_DEALER").AutoAssignment == EnumAutoAssignment.AUTO;
                FirmIsConsentImplicit = find(reasonKinds, "REASONKIND_FIRM").AutoAssignment == EnumAutoAssignment.AUTO;
                ProcessingReasonKind reasonOrderHistory = find(reasonKinds, "REASONKIND_USERORDERHISTORY");
                AssignHistoryReason = reasonOrderHistory.AutoAssignment == EnumAutoAssignment.AUTO;
                HistoryReasonExplicitConsent = !reasonOrderHistory.ImplicitConsentOnAutoAssignment;

                // The order decides overlaps. If registration is AUTO_WITHVERIFICATION and the
                // _IMPL kind is also enabled, the result is CONSENT_REQUIRED, not
                // CONSENT_ISIMPLICIT.
                if (reasonRegistration.AutoAssignment == EnumAutoAssignment.AUTO_WITHVERIFICATION)
                    ImportedAccountMode = EnumImportedAccountMode.CONSENT_REQUIRED;
                else if (reasonRegistrationImpl.Enabled)
                    ImportedAccountMode = EnumImportedAccountMode.CONSENT_ISIMPLICIT;
                else
                    ImportedAccountMode = EnumImportedAccountMode.MANUAL;
                // Read whatever the imported mode is; the page only lets the user edit it when the
                // mode is MANUAL.
                TempManualExpiration.Load(find(reasonKinds, "REASONKIND_ACCOUNT_TEMP"));

                // Each legacy mode comes from a kind paired with its _IMPL kind.
                ForSendNewsMode = legacyMode(find(reasonKinds, "REASONKIND_ACCOUNT_SENDNEWS"), find(reasonKinds, "REASONKIND_ACCOUNT_SENDNEWS_IMPL"));
                ForPublicMode = legacyMode(find(reasonKinds, "REASONKIND_ACCOUNT_PUBLIC"), find(reasonKinds, "REASONKIND_ACCOUNT_PUBLIC_IMPL"));
            }

            private static ProcessingReasonKind find(ProcessingReasonKindCollection reasonKinds, string uniqueID)
            {
                // The as-cast means an item with this ID that is not a ProcessingReasonKind is
                // handled as missing.
                ProcessingReasonKind reasonKind = reasonKinds.FindByUniqueID(uniqueID) as ProcessingReasonKind;
                if (reasonKind == null)
                    throw new Quaretix.InShop.Misc.Exceptions.EDefaultConfigurationMissing("Processing reason kind " + uniqueID + " not found!");
                return reasonKind;
            }

            /// <summary>
            /// How the existing accounts get a consent (the reverse of the news and public
            /// switches of Save); MISMATCH when the kinds fit none of the modes.
            /// </summary>
            private static EnumLegacyConsentAccountsMode legacyMode(ProcessingReasonKind reason, ProcessingReasonKind reasonImpl)
            {
                // The checks run in order and the first match wins. This first one ignores
                // ForCustomerType. Example: _IMPL disabled and reason AUTO matches nothing, so the
                // result is MISMATCH. _IMPL enabled with any other ForCustomerType also gives
                // MISMATCH.
                if (!reasonImpl.Enabled && reason.AutoAssignment == EnumAutoAssignment.AUTO_WITHVERIFICATION)
                    return EnumLegacyConsentAccountsMode.ALL_NEWCONSET_REQUIRED;
                if (reasonImpl.Enabled && reasonImpl.ForCustomerType == EnumCustomerTypeSelection.CRM_FORSELECT)
                    return EnumLegacyConsentAccountsMode.NEWCONSENT_FORSPECIFIED;
                if (reasonImpl.Enabled && reasonImpl.ForCustomerType == EnumCustomerTypeSelection.CRM_FORALLEXISTING)
                    return EnumLegacyConsentAccountsMode.NONE_NEWCONSENT_NOTREQUIRED;
                return EnumLegacyConsentAccountsMode.MISMATCH;
            }
        }
    }
}
