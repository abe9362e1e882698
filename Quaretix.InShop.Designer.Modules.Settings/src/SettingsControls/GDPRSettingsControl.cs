/*
 * Translates a set of GDPR choices for new and legacy customer accounts into settings on
 * processing reason kinds. Each kind is looked up by unique ID in a ProcessingReasonKindCollection
 * and modified in place. Save walks the kinds in a fixed order, and later steps, chiefly the
 * imported-account mode switch, overwrite assignment values written by earlier ones. Reset returns
 * the same kinds to their defaults, and IsEqual compares two setting objects value by value. The
 * enums at the end supply the mode values that Save branches on.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.GDPR;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    [TabID(900200)]
    public partial class GDPRSettingsControl : UserControl, Quaretix.InShop.Designer.Modules.Settings.SettingsControls.ISettingsInterface, IReportsChanges
    {
        public partial class GDPRNewAccountSetting
        {
            /// <summary>
            /// Expiration written into the user registration kind and, when that kind is present,
            /// the automatic registration kind. Save writes it whatever SetDefaultExpiration holds;
            /// that flag is stored on the kind separately.
            /// </summary>
            public Expiration DefaultExpiration = new Expiration();
            /// <summary>
            /// Expiration written to the temporary account kind only when ImportedAccountMode is
            /// MANUAL, though IsEqual compares it in every mode.
            /// </summary>
            public Expiration TempManualExpiration = new Expiration();
            /// <summary>
            /// Pushes the current choices onto the reason kinds in place; nothing here persists
            /// them. The registration, implicit registration, dealer, firm, order history and
            /// temporary account kinds are dereferenced without a null check, so each must exist in
            /// the collection. The news and public kinds are checked and raise
            /// ArgumentNullException when missing.
            /// </summary>
            public void Save(BusinessCore core, ProcessingReasonKindCollection reasonKinds)
            {
                ProcessingReasonKind reasonRegistration = reasonKinds.FindByUniqueID("REASONKIND_USERREGISTRATION") as ProcessingReasonKind;
                ProcessingReasonKind reasonRegistrationImpl = reasonKinds.FindByUniqueID("REASONKIND_USERREGISTRATION_IMPL") as ProcessingReasonKind;
                ProcessingReasonKind reasonRegistrationAuto = reasonKinds.FindByUniqueID("REASONKIND_USERREGISTRATION_AUTO") as ProcessingReasonKind;
                // The consent flag is stored inverted: ConsentIsExplicit true gives
                // IsConsentImplicit false. The automatic registration kind below receives only the
                // verification and expiration values, not this flag.
                reasonRegistration.IsConsentImplicit = !ConsentIsExplicit;
                reasonRegistration.EmailVerificationRequired = EmailVerificationRequired;
                reasonRegistration.SetDefaultExpiration = SetDefaultExpiration;
                DefaultExpiration.Save(reasonRegistration);
                // The automatic registration kind is optional; when the lookup returns null it is
                // skipped rather than failing.
                if (reasonRegistrationAuto != null)
                {
                    reasonRegistrationAuto.EmailVerificationRequired = EmailVerificationRequired;
                    reasonRegistrationAuto.SetDefaultExpiration = SetDefaultExpiration;
                    DefaultExpiration.Save(reasonRegistrationAuto);
                }

                ProcessingReasonKind reasonDealer = reasonKinds.FindByUniqueID("REASONKIND_DEALER") as ProcessingReasonKind;
                // In this block and the firm and order history blocks below, the on branch sets
                // Enabled to true, while the off branch changes AutoAssignment but leaves Enabled
                // as it was. The dealer and firm AutoAssignment written here survives only in
                // CONSENT_REQUIRED mode. The MANUAL and CONSENT_ISIMPLICIT cases below overwrite
                // both with MANUAL_WITHVERIFICATION.
                if (ContractForDealers)
                {
                    reasonDealer.Enabled = true;
                    reasonDealer.AutoAssignment = EnumAutoAssignment.AUTO;
                }
                else
                    reasonDealer.AutoAssignment = EnumAutoAssignment.MANUAL_WITHVERIFICATION;

                // Cleared on every save, whatever ContractForDealers holds.
                reasonDealer.AssignOnEventEnabled = false;

                ProcessingReasonKind reasonFirm = reasonKinds.FindByUniqueID("REASONKIND_FIRM") as ProcessingReasonKind;
                if (FirmIsConsentImplicit)
                {
                    reasonFirm.Enabled = true;
                    reasonFirm.AutoAssignment = EnumAutoAssignment.AUTO;
                    // Only the on branch sets this, so with FirmIsConsentImplicit false the firm
                    // kind keeps its earlier ImplicitConsentOnAutoAssignment value.
                    reasonFirm.ImplicitConsentOnAutoAssignment = true;
                }
                else
                    reasonFirm.AutoAssignment = EnumAutoAssignment.MANUAL_WITHVERIFICATION;

                ProcessingReasonKind reasonOrderHistory = reasonKinds.FindByUniqueID("REASONKIND_USERORDERHISTORY") as ProcessingReasonKind;
                if (AssignHistoryReason)
                {
                    reasonOrderHistory.Enabled = true;
                    reasonOrderHistory.AutoAssignment = EnumAutoAssignment.AUTO;
                }
                else
                    reasonOrderHistory.AutoAssignment = EnumAutoAssignment.MANUAL_WITHVERIFICATION;

                // Written independently of AssignHistoryReason, so the implicit-consent flag is
                // set even when assignment is manual.
                reasonOrderHistory.ImplicitConsentOnAutoAssignment = !HistoryReasonExplicitConsent;

                // Must run after the dealer and firm blocks, since it overrides them. For example,
                // ContractForDealers true with MANUAL leaves the dealer kind enabled but with
                // MANUAL_WITHVERIFICATION, while CONSENT_REQUIRED keeps AUTO for the same input.
                // MANUAL and CONSENT_ISIMPLICIT differ only in whether the implicit registration
                // kind is enabled.
                switch (ImportedAccountMode)
                {
                    case EnumImportedAccountMode.MANUAL:
                        reasonRegistration.AutoAssignment = EnumAutoAssignment.MANUAL_WITHVERIFICATION;
                        reasonRegistrationImpl.Enabled = false;
                        reasonFirm.AutoAssignment = EnumAutoAssignment.MANUAL_WITHVERIFICATION;
                        reasonDealer.AutoAssignment = EnumAutoAssignment.MANUAL_WITHVERIFICATION;

                        break;

                    case EnumImportedAccountMode.CONSENT_ISIMPLICIT:
                        reasonRegistration.AutoAssignment = EnumAutoAssignment.MANUAL_WITHVERIFICATION;
                        reasonRegistrationImpl.Enabled = true;
                        reasonFirm.AutoAssignment = EnumAutoAssignment.MANUAL_WITHVERIFICATION;
                        reasonDealer.AutoAssignment = EnumAutoAssignment.MANUAL_WITHVERIFICATION;
                        break;

                    case EnumImportedAccountMode.CONSENT_REQUIRED:
                        reasonRegistrationImpl.Enabled = false;
                        // This is the only mode that auto-assigns registration, and it forces
                        // explicit consent on that assignment.
                        reasonRegistration.AutoAssignment = EnumAutoAssignment.AUTO_WITHVERIFICATION;
                        reasonRegistration.ImplicitConsentOnAutoAssignment = false;
                        break;
                }

                ProcessingReasonKind reasonTempAccount = reasonKinds.FindByUniqueID("REASONKIND_ACCOUNT_TEMP") as ProcessingReasonKind;
                // The temporary account kind is active only in MANUAL mode. The other modes
                // disable it and leave its expiration untouched.
                if (ImportedAccountMode == EnumImportedAccountMode.MANUAL)
                {
                    reasonTempAccount.Enabled = true;
                    reasonTempAccount.AutoAssignment = EnumAutoAssignment.AUTO_WITHVERIFICATION;
                    TempManualExpiration.Save(reasonTempAccount);
                }
                else
                {
                    reasonTempAccount.Enabled = false;
                    reasonTempAccount.AutoAssignment = EnumAutoAssignment.MANUAL_WITHVERIFICATION;
                }


                ProcessingReasonKind reasonSendNews = reasonKinds.FindByUniqueID("REASONKIND_ACCOUNT_SENDNEWS") as ProcessingReasonKind;
                ProcessingReasonKind reasonSendNewsImpl = reasonKinds.FindByUniqueID("REASONKIND_ACCOUNT_SENDNEWS_IMPL") as ProcessingReasonKind;

                if (reasonSendNews == null)
                    throw new ArgumentNullException("REASONKIND_ACCOUNT_SENDNEWS not found!");

                if (reasonSendNewsImpl == null)
                    throw new ArgumentNullException("REASONKIND_ACCOUNT_SENDNEWS_IMPL not found!");

                // The news kind is enabled in every mode; the modes differ in how it is assigned
                // and which customers the implicit kind covers. MISMATCH has no case, so for that
                // value only Enabled is changed here.
                reasonSendNews.Enabled = true;
                switch (ForSendNewsMode)
                {
                    // Fresh consent is required from everyone: the implicit kind is turned off,
                    // and the explicit kind is auto-assigned with email verification.
                    case EnumLegacyConsentAccountsMode.ALL_NEWCONSET_REQUIRED:
                        reasonSendNews.AutoAssignment = EnumAutoAssignment.AUTO_WITHVERIFICATION;
                        reasonSendNews.EmailVerificationRequired = true;
                        reasonSendNewsImpl.Enabled = false;

                        break;

                    // Keeps implicit consent for a selected set of customers through
                    // CRM_FORSELECT, while the explicit kind is auto-assigned with verification.
                    case EnumLegacyConsentAccountsMode.NEWCONSENT_FORSPECIFIED:
                        reasonSendNews.AutoAssignment = EnumAutoAssignment.AUTO_WITHVERIFICATION;
                        reasonSendNews.EmailVerificationRequired = true;
                        reasonSendNewsImpl.Enabled = true;
                        reasonSendNewsImpl.ForCustomerType = EnumCustomerTypeSelection.CRM_FORSELECT;

                        break;

                    // No new consent is needed: the implicit kind covers all existing customers
                    // without email verification, and the explicit kind is left to manual
                    // assignment. The explicit kind's EmailVerificationRequired is not set in this
                    // case, so it keeps its prior value.
                    case EnumLegacyConsentAccountsMode.NONE_NEWCONSENT_NOTREQUIRED:
                        reasonSendNews.AutoAssignment = EnumAutoAssignment.MANUAL_WITHVERIFICATION;
                        reasonSendNewsImpl.Enabled = true;
                        reasonSendNewsImpl.ForCustomerType = EnumCustomerTypeSelection.CRM_FORALLEXISTING;
                        reasonSendNewsImpl.EmailVerificationRequired = false;

                        break;
                }

                ProcessingReasonKind reasonPublic = reasonKinds.FindByUniqueID("REASONKIND_ACCOUNT_PUBLIC") as ProcessingReasonKind;
                ProcessingReasonKind reasonPublicImpl = reasonKinds.FindByUniqueID("REASONKIND_ACCOUNT_PUBLIC_IMPL") as ProcessingReasonKind;

                if (reasonPublic == null)
                    throw new ArgumentNullException("REASONKIND_ACCOUNT_PUBLIC not found!");

                if (reasonPublicImpl == null)
                    throw new ArgumentNullException("REASONKIND_ACCOUNT_PUBLIC_IMPL not found!");

                // Mirrors the news block step by step for the public-account pair, with the same
                // three handled modes and no MISMATCH case.
                reasonPublic.Enabled = true;
                switch (ForPublicMode)
                {
                    case EnumLegacyConsentAccountsMode.ALL_NEWCONSET_REQUIRED:
                        reasonPublic.AutoAssignment = EnumAutoAssignment.AUTO_WITHVERIFICATION;
                        reasonPublic.EmailVerificationRequired = true;
                        reasonPublicImpl.Enabled = false;
                        break;

                    case EnumLegacyConsentAccountsMode.NEWCONSENT_FORSPECIFIED:
                        reasonPublic.AutoAssignment = EnumAutoAssignment.AUTO_WITHVERIFICATION;
                        reasonPublic.EmailVerificationRequired = true;
                        reasonPublicImpl.Enabled = true;
                        reasonPublicImpl.ForCustomerType = EnumCustomerTypeSelection.CRM_FORSELECT;
                        break;

                    case EnumLegacyConsentAccountsMode.NONE_NEWCONSENT_NOTREQUIRED:
                        reasonPublic.AutoAssignment = EnumAutoAssignment.MANUAL_WITHVERIFICATION;
                        reasonPublicImpl.Enabled = true;
                        reasonPublicImpl.ForCustomerType = EnumCustomerTypeSelection.CRM_FORALLEXISTING;
                        reasonPublicImpl.EmailVerificationRequired = false;
                        break;
                }

            }

            /// <summary>
            /// Calls ResetToDefault on each kind that Save touches, except the implicit and
            /// automatic registration kinds, which are not looked up here. A missing kind among the
            /// first five lookups raises EDefaultConfigurationMissing, while a missing news or
            /// public kind raises ArgumentNullException. Kinds before the failing lookup are
            /// already reset and later ones are not. Returns true whenever it completes.
            /// </summary>
            public bool Reset(BusinessCore core, ProcessingReasonKindCollection reasonKinds)
            {
                ProcessingReasonKind reasonRegistration = reasonKinds.FindByUniqueID("REASONKIND_USERREGISTRATION") as ProcessingReasonKind;
                if (reasonRegistration == null)
                    throw new EDefaultConfigurationMissing("Processing reason kind REASONKIND_USERREGISTRATION not found!");

                reasonRegistration.ResetToDefault();

                ProcessingReasonKind reasonDealer = reasonKinds.FindByUniqueID("REASONKIND_DEALER") as ProcessingReasonKind;
                if (reasonDealer == null)
                    throw new EDefaultConfigurationMissing("Processing reason kind REASONKIND_DEALER not found!");

                reasonDealer.ResetToDefault();

                ProcessingReasonKind reasonFirm = reasonKinds.FindByUniqueID("REASONKIND_FIRM") as ProcessingReasonKind;
                if (reasonFirm == null)
                    throw new EDefaultConfigurationMissing("Processing reason kind REASONKIND_FIRM not found!");

                reasonFirm.ResetToDefault();


                ProcessingReasonKind reasonOrderHistory = reasonKinds.FindByUniqueID("REASONKIND_USERORDERHISTORY") as ProcessingReasonKind;
                if (reasonOrderHistory == null)
                    throw new EDefaultConfigurationMissing("Processing reason kind REASONKIND_USERORDERHISTORY not found!");

                reasonOrderHistory.ResetToDefault();

                ProcessingReasonKind reasonTempAccount = reasonKinds.FindByUniqueID("REASONKIND_ACCOUNT_TEMP") as ProcessingReasonKind;
                if (reasonTempAccount == null)
                    throw new EDefaultConfigurationMissing("Processing reason kind REASONKIND_ACCOUNT_TEMP not found!");

                reasonTempAccount.ResetToDefault();

                ProcessingReasonKind reasonSendNews = reasonKinds.FindByUniqueID("REASONKIND_ACCOUNT_SENDNEWS") as ProcessingReasonKind;
                ProcessingReasonKind reasonSendNewsImpl = reasonKinds.FindByUniqueID("REASONKIND_ACCOUNT_SENDNEWS_IMPL") as ProcessingReasonKind;

                if (reasonSendNews == null)
                    throw new ArgumentNullException("REASONKIND_ACCOUNT_SENDNEWS not found!");

                if (reasonSendNewsImpl == null)
                    throw new ArgumentNullException("REASONKIND_ACCOUNT_SENDNEWS_IMPL not found!");

                // Both news kinds are checked before either is reset, so a missing implicit kind
                // leaves the explicit one unchanged; the public pair below follows the same order.
                reasonSendNews.ResetToDefault();
                reasonSendNewsImpl.ResetToDefault();

                ProcessingReasonKind reasonPublic = reasonKinds.FindByUniqueID("REASONKIND_ACCOUNT_PUBLIC") as ProcessingReasonKind;
                ProcessingReasonKind reasonPublicImpl = reasonKinds.FindByUniqueID("REASONKIND_ACCOUNT_PUBLIC_IMPL") as ProcessingReasonKind;

                if (reasonPublic == null)
                    throw new ArgumentNullException("REASONKIND_ACCOUNT_PUBLIC not found!");

                if (reasonPublicImpl == null)
                    throw new ArgumentNullException("REASONKIND_ACCOUNT_PUBLIC_IMPL not found!");

                reasonPublic.ResetToDefault();
                reasonPublicImpl.ResetToDefault();

                return true;
            }

            /// <summary>
            /// Compares all twelve choices, including both expirations through Expiration.IsEqual,
            /// and stops at the first mismatch. TempManualExpiration is compared in every mode, so
            /// two settings that differ only there count as unequal. source must be non-null, since
            /// its members are read directly.
            /// </summary>
            public bool IsEqual(GDPRNewAccountSetting source)
            {
                return ConsentIsExplicit == source.ConsentIsExplicit
                    && EmailVerificationRequired == source.EmailVerificationRequired
                    && SetDefaultExpiration == source.SetDefaultExpiration
                    && DefaultExpiration.IsEqual(source.DefaultExpiration)
                    && AssignHistoryReason == source.AssignHistoryReason
                    && HistoryReasonExplicitConsent == source.HistoryReasonExplicitConsent
                    && ImportedAccountMode == source.ImportedAccountMode
                    && TempManualExpiration.IsEqual(source.TempManualExpiration)
                    && ContractForDealers == source.ContractForDealers
                    && FirmIsConsentImplicit == source.FirmIsConsentImplicit
                    && ForSendNewsMode == source.ForSendNewsMode
                    && ForPublicMode == source.ForPublicMode;
            }
        }

        public enum EnumBasicData
        {
            ALL,
            REQUIRED,
            CUSTOM,
        }

        /// <summary>
        /// Drives the registration, firm, dealer and temporary account blocks in Save. MANUAL
        /// enables the temporary account kind, CONSENT_ISIMPLICIT enables the implicit registration
        /// kind, and CONSENT_REQUIRED auto-assigns registration with verification.
        /// </summary>
        public enum EnumImportedAccountMode
        {
            MANUAL,
            CONSENT_ISIMPLICIT,
            CONSENT_REQUIRED,
        }

        /// <summary>
        /// Shared by ForSendNewsMode and ForPublicMode. Save branches on the first three values and
        /// has no case for MISMATCH.
        /// </summary>
        public enum EnumLegacyConsentAccountsMode
        {
            ALL_NEWCONSET_REQUIRED,
            NONE_NEWCONSENT_NOTREQUIRED,
            NEWCONSENT_FORSPECIFIED,
            MISMATCH,
        }
    }
}
