/*
 * Attaches personal-data processing reasons to accounts, orders and other data owners, each of
 * which keeps them in a main PersonalDataHolder and, for accounts and orders, optionally an aux
 * one. Reason definitions are ProcessingReasonKind objects fetched from BusinessCore per target
 * type. They are attached either on a data-input event, filtered by CanAssign and the submitted
 * FormConsent values, or automatically by phase through the Select, AutoAssign and
 * UpdateAutoAssign chain. Select picks kinds for a phase plus fallback kinds of that phase's main
 * companion, AutoAssign adds them, and UpdateAutoAssign reconciles them with what the holder
 * already holds. Order state changes run each kind's rules to end or restore reasons, and
 * revocation finishes a reason and drops the reasons that depend on it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
	/// <summary>
	/// Holds no state of its own; everything it reads or changes lives in the holders, reasons,
	/// options and BusinessCore passed to its static methods.
	/// </summary>
	public class GDPRHelper
	{
		/// <summary>
		/// Priradi <see cref="AssignedProcessingReason"/> do objednavky \a order 
		/// </summary>
		/// <param name="inputEvent"><see cref="DataInputEventEnum"/></param>
        public static void AssignProcessingReasons(Order order, DataInputEventEnum inputEvent, BusinessCore core, List<FormConsent> consents)
        {
            // The main holder is matched against ORDER kinds. The aux holder is visited only when
            // the order reports aux data, so an order without aux data never receives ORDER_AUX
            // reasons from this entry point.
            AssignProcessingReasons(order, order.PersonalDataHolder, inputEvent, core, EnumPersonalDataTargetType.ORDER, consents);
            if (order.HasAuxData())
                AssignProcessingReasons(order, order.AuxPersonalDataHolder, inputEvent, core, EnumPersonalDataTargetType.ORDER_AUX, consents);
        }

        /// <summary>
        /// Priradi <see cref="AssignedProcessingReason"/> do uctu \a account
        /// </summary>
        /// <param name="account"><see cref="Account"/> objekt, ke kteremu priradit Ucel zpracovani</param>
        public static void AssignProcessingReasons(Account account, DataInputEventEnum inputEvent, BusinessCore core, List<FormConsent> consents)
        {
            // Legacy initialisation runs only for an account that has no main holder yet and was
            // created before a fixed cutoff. A newer account without a holder skips this block and
            // goes straight to event-based assignment.
            if (account.PersonalDataHolder == null)
            {
                if (account.ISObject.CreatedOn < new DateTime(2018, 05, 1))
                {
                    // The holder must exist before the auto-assignment, because that call writes
                    // into account.PersonalDataHolder, which is null until this line. The holder
                    // is flagged as legacy only after its INIT_LEGACY reasons have been added.
                    account.EnsureMainPersonalDataHolder();
                    GDPRHelper.AutoAssignProcessingReasons
                        (core, EnumMainAuxData.MAIN, account, account.PersonalDataHolder, EnumAutoAssignment.INIT_LEGACY);
                    account.PersonalDataHolder.IsLegacy = true;
                }
            }
            // Runs after the legacy block, so on an old account the INIT_LEGACY reasons already
            // sit in the holder when the event reasons are added next to them.
            AssignProcessingReasons(account, account.PersonalDataHolder, inputEvent, core, EnumPersonalDataTargetType.ACCOUNT, consents);
			// A null AuxPersonalDataHolder is acceptable here: the private overload creates the
			// aux holder lazily, and only when the first ACCOUNT_AUX reason passes all of its
			// checks.
			if (account.HasAuxData())
                AssignProcessingReasons(account, account.AuxPersonalDataHolder, inputEvent, core, EnumPersonalDataTargetType.ACCOUNT_AUX, consents);
        }

        /// <summary>
        /// Priradi <see cref="AssignedProcessingReason"/> ke zdroji dat \a owner
        /// </summary>
        /// <param name="owner">Zdroj dat</param>
        public static void AssignProcessingReasons(IPersonalDataOwner owner, DataInputEventEnum inputEvent, BusinessCore core, List<FormConsent> consents)
        {
            // A generic owner is treated as having only a main holder, matched against OTHER
            // kinds, with no aux pass.
            AssignProcessingReasons(owner, owner.PersonalDataHolder, inputEvent, core, EnumPersonalDataTargetType.OTHER, consents);
        }
		
        /// <summary>
        /// Zjisti <see cref="DataInputEventEnum"/> pro dane objednavky
        /// </summary>
        /// <param name="order">Objednavka</param>
        /// <returns><see cref="DataInputEventEnum"/></returns>
        public static DataInputEventEnum GetOrderInputEvent(Order order)
        {
            if (order.OrderingAccount.IsAnonymous)
                return DataInputEventEnum.ORDER_UNREGISTERED;
            else
                return DataInputEventEnum.ORDER_UNREGISTERED;
        }

        /// <summary>
        /// Zjisti <see cref="DataInputEventEnum"/> pro dane ucty
        /// </summary>
        /// <param name="account">Ucet</param>
        /// <returns><see cref="DataInputEventEnum"/></returns>
        public static DataInputEventEnum GetAccountInputEvent(Account account, bool autoRegistration)
        {
            // For a manual registration, a missing Subject counts as an end customer. For
            // autoregistration, Subject is dereferenced directly and must be set, and the presence
            // of a Firm picks the firm variant.
            if (!autoRegistration)
            {
                if (account.Subject == null)
                    return DataInputEventEnum.REGISTRATION_ENDCUSTOMER;
                else if (account.Subject.Firm != null)
                    return DataInputEventEnum.REGISTRATION_FIRM;
                else
                    return DataInputEventEnum.REGISTRATION_ENDCUSTOMER;
            }
            else
            {
                if (account.Subject.Firm != null)
                    return DataInputEventEnum.AUTOREGISTRATION_FIRM;
                else
                    return DataInputEventEnum.AUTOREGISTRATION_ENDCUSTOMER;
            }
        }
        /// <summary>
        /// Zjisti <see cref="DataInputEventEnum"/> pro uprava uctu
        /// </summary>
        /// <param name="account">Ucet</param>
        /// <returns><see cref="DataInputEventEnum"/></returns>
        public static DataInputEventEnum GetEditAccountInputEvent(Account account)
        {
            // Subject is dereferenced without a null check, so it must be set. A non-null Firm
            // selects EDIT_FIRM; otherwise EDIT_ENDCUSTOMER is returned.
            if (account.Subject.Firm != null)
                return DataInputEventEnum.EDIT_FIRM;
            else
                return DataInputEventEnum.EDIT_ENDCUSTOMER;
        }
        /// <summary>
        /// Procisti data ucastnika pokud je uhrazena vsechna taky osobni udaje, ktere nebyla nalezity, 
        /// nejsou nalezity nikotli. 
        /// </summary>
        public static void OnOrderStateChanged(Order order)
        {
            // The legacy refresh needs four conditions: a main holder, flagged legacy, holding at
            // least one reason, among them an ORDER_EXECUTION reason assigned with mean
            // AUTO_INIT_LEGACY. Only then does the LEGACY auto-assignment run, and it runs before
            // the state rules below.
            if (order.PersonalDataHolder != null)
            {
                if (order.PersonalDataHolder.IsLegacy)
                {
                    if (order.PersonalDataHolder.ProcessingReasons.Count > 0)
                    {
                        AssignedProcessingReason ar = order.PersonalDataHolder.FindReason("ORDER_EXECUTION");
                        if (ar != null)
                        {
                            if (ar.Mean == EnumAssignMean.AUTO_INIT_LEGACY)
                            {
                                // This entry point receives no BusinessCore argument, so it takes
                                // the core from the order itself.
                                BusinessCore core = order.GetBusinessCore();

                                GDPRHelper.AutoAssignProcessingReasons
                                    (core, EnumMainAuxData.MAIN, order, order.PersonalDataHolder, EnumAutoAssignment.LEGACY);

                            }
                        }
                    }
                }
                // After any legacy refresh, the main holder's ORDER reasons and then the aux
                // holder's ORDER_AUX reasons are run through the kinds' state rules. A null holder
                // is skipped.
                OnOrderStateChanged(order, order.PersonalDataHolder, EnumPersonalDataTargetType.ORDER);
            }
            if (order.AuxPersonalDataHolder != null)
                OnOrderStateChanged(order, order.AuxPersonalDataHolder, EnumPersonalDataTargetType.ORDER_AUX);
        }

        /// <summary>
        /// Vraci vsechny <see cref="ProcessingReasonKind"/> pro dany typ udaju \a forTargetType a \a inputEvent
        /// u kterych je pozadavek na souhlas uzivatele <see cref="ProcessingReasonKind.IsUserConsentRequired"/>
        /// </summary>
        /// <param name="inputEvent"><see cref="DataInputEventEnum</param>
        /// <param name="forTargetTypes">Jaky typ cile</param>
        /// <returns>List nazvu udcelu zpracovani <see cref="ProcessingReasonKind.FormConsentName</returns>
        public static List<string> GetConsentNames(Account account, DataInputEventEnum inputEvent, EnumPersonalDataTargetType [] forTargetTypes, 
            BusinessCore core, bool withImplicit)
        {
            // Scans every kind in the core, not one target type, and collects the form consent
            // names to offer for an account and event.
            List<string> names = new List<string>();
            ProcessingReasonKindCollection reasons =
                core.GetProcessingReasonKinds();
            for(int i = 0; i < reasons.Count; i++)
            {
                ProcessingReasonKind kind = reasons[i] as ProcessingReasonKind;
                bool forTargetType = Array.IndexOf(forTargetTypes, kind.TargetType) >= 0;
                // A kind qualifies when its TargetType appears in forTargetTypes and it requires
                // user consent. Implicit-consent kinds are excluded unless withImplicit is true.
                // Example: with withImplicit false, an implicit kind for ACCOUNT is dropped even
                // if ACCOUNT is requested.
                if (forTargetType && kind.IsUserConsentRequired && (!kind.IsConsentImplicit || withImplicit))
                {
                    bool assign = true;
                    // With a null account no CanAssign check is made, so every kind that passes
                    // the filters above contributes its name.
                    if (account != null)
                        if (!kind.CanAssign(inputEvent, account))
                            assign = false;
                    // Kinds without a form consent name are skipped. The list is not deduplicated,
                    // so two kinds sharing a name add it twice.
                    if (assign)
                        if (!String.IsNullOrEmpty(kind.FormConsentName))
                            names.Add(kind.FormConsentName);
                }
            }
            return names;
        }

        /// <summary>
        /// Same selection as the account overload, except that CanAssign is evaluated against the
        /// order when one is given.
        /// </summary>
        public static List<string> GetConsentNames(Order order, DataInputEventEnum inputEvent, EnumPersonalDataTargetType[] forTargetTypes,
            BusinessCore core, bool withImplicit)
        {
            List<string> names = new List<string>();
            ProcessingReasonKindCollection reasons =
                core.GetProcessingReasonKinds();
            for (int i = 0; i < reasons.Count; i++)
            {
                ProcessingReasonKind kind = reasons[i] as ProcessingReasonKind;
                bool forTargetType = Array.IndexOf(forTargetTypes, kind.TargetType) >= 0;
                if (forTargetType && kind.IsUserConsentRequired && (!kind.IsConsentImplicit || withImplicit))
                {
                    bool assign = true;
                    if (order != null)
                        if (!kind.CanAssign(inputEvent, order))
                            assign = false;
                    if (assign)
                        if (!String.IsNullOrEmpty(kind.FormConsentName))
                            names.Add(kind.FormConsentName);
                }
            }
            return names;
        }

        /// <summary>
        /// Works without an entity: after the same target-type and consent filters, a kind is
        /// included when its Events collection shares any value with inputEvents.
        /// </summary>
        public static List<string> GetConsentNames(DataInputEventEnum[] inputEvents, EnumPersonalDataTargetType[] forTargetTypes, 
            BusinessCore core, bool withImplicit)
        {
            List<string> names = new List<string>();
            ProcessingReasonKindCollection reasons =
                core.GetProcessingReasonKinds();
            for (int i = 0; i < reasons.Count; i++)
            {
                ProcessingReasonKind kind = reasons[i] as ProcessingReasonKind;
                bool forTargetType = Array.IndexOf(forTargetTypes, kind.TargetType) >= 0;
                if (forTargetType && kind.IsUserConsentRequired && (!kind.IsConsentImplicit || withImplicit))
                {
                    bool forInput = kind.Events.ContainsAny(inputEvents);
                    if (forInput)
                        names.Add(kind.FormConsentName);
                }
            }
            return names;
        }

        /// <summary>
        /// Only reasons whose kind targets the holder's own target type are evaluated, so a reason
        /// of another target type that sits in the same holder is left untouched.
        /// </summary>
        private static void OnOrderStateChanged(Order order, PersonalDataHolder holder, EnumPersonalDataTargetType targetType)
        {
            for (int i = 0; i < holder.ProcessingReasons.Count; i++)
            {
                AssignedProcessingReason ar = holder.ProcessingReasons[i];
                if (ar.Kind.TargetType == targetType)
                {
                    OnOrderStateChanged_ApplyReasonRules(order, holder, ar);
                }
            }
        }

		/// <summary>
		/// Walks the kind's rules in order. The first rule whose OrderState equals the order's
		/// current state decides the outcome, and the break stops the scan even when that rule does
		/// nothing because the reason's phase does not fit. ENDING applies only to ASSIGNED
		/// reasons; RESTORING applies only to reasons that are no longer ASSIGNED.
		/// </summary>
		private static void OnOrderStateChanged_ApplyReasonRules(Order order, PersonalDataHolder holder, 
			AssignedProcessingReason reason)
		{
            for (int i = 0; i < reason.Kind.Rules.Count; i++)
            {
                ProcessingReasonRule rule = reason.Kind.Rules[i] as ProcessingReasonRule;
                if (rule.OrderState == order.OrderState)
                {
                    if (rule.RuleType == EnumProcessingReasonRule.ENDING
                        && reason.Phase == EnumProcessingPhase.ASSIGNED)
                    {
                        // Int32.MinValue from GetMaxGuaranty is treated as "no value", and 24 is
                        // passed to FinishByRule instead. Example: an order returning
                        // Int32.MinValue finishes with 24, while an order returning 36 finishes
                        // with 36.
                        double maxGuranty = order.GetMaxGuaranty();
                        if (maxGuranty == Int32.MinValue)
                            maxGuranty = 24;
                        // Reasons assigned with mean AUTO_LEGACY finish relative to the date
                        // worked out by getOrderStateDate. All other reasons use the two-argument
                        // FinishByRule overload.
                        if (reason.Mean == EnumAssignMean.AUTO_LEGACY)
                        {
                            DateTime dt = getOrderStateDate(order);
                            reason.FinishByRule(maxGuranty, rule, dt);
                        }
                        else
                            reason.FinishByRule(maxGuranty, rule);
                    }
                    else if (rule.RuleType == EnumProcessingReasonRule.RESTORING
                        && reason.Phase != EnumProcessingPhase.ASSIGNED)
                    {
                        // A holder whose data is already erased is never restored, so the reason
                        // stays in its finished phase.
                        if (!holder.IsDataErased)
                        {
                            // The new expiry is computed from the order's CreatedOn rather than
                            // from the current time. Kinds without an expiration get
                            // DateTime.MinValue.
                            if (reason.Kind.IsExpirationSet)
                            {
                                DateTime dt = order.CreatedOn;
                                reason.ValidTo = reason.GetInitExpirationTime(dt);
                            }
                            else
                                reason.ValidTo = DateTime.MinValue;
                            // Returns the legal title to the one first assigned, but only when the
                            // current title's ID differs from it.
                            if (reason.IDCurrentLegalTitle != reason.IDFirstLegalTitle)
                                reason.CurrentLegalTitle = reason.FirstLegalTitle;
                            // The phase is switched last, after ValidTo and the title have been
                            // reset. A later ENDING rule can then finish the reason again, because
                            // ENDING requires the ASSIGNED phase.
                            reason.Phase = EnumProcessingPhase.ASSIGNED;
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Picks the reference date from which a legacy reason is finished: the creation time for
        /// early states, otherwise the best available state-change time, never earlier than
        /// creation.
        /// </summary>
        private static DateTime getOrderStateDate(Order order)
        {
            DateTime dt = order.CreatedOn;
            EnumOrderState state = (EnumOrderState)order.OrderState;

            // For ISSUED, ACCEPTED and PROCESSING the creation time is kept. For any other state:
            // if CreatedOn is day 10 and DateStateChanged is day 10, it is not later, so ChangedOn
            // is used; if ChangedOn is day 8, the date is clamped back to day 10.
            if (!(
                state == EnumOrderState.ISSUED ||
                state == EnumOrderState.ACCEPTED ||
                state == EnumOrderState.PROCESSING
                ))
            {
                dt = order.DateStateChanged;
                if (dt <= order.CreatedOn)
                    dt = order.ChangedOn;
                if (dt < order.CreatedOn)
                    dt = order.CreatedOn;
            }
            return dt;
        }

        #region Assign
        /// <summary>
        /// Event-driven assignment for one order holder: each enabled kind of the target type is
        /// checked with CanAssign, then against the submitted consents, then against a dependency
        /// on an account reason.
        /// </summary>
        private static void AssignProcessingReasons(Order order,  PersonalDataHolder holder, 
			DataInputEventEnum inputEvent, BusinessCore core, 
			EnumPersonalDataTargetType forTargetType, List<FormConsent> consents)
		{
            ProcessingReasonKindCollection reasons = core.GetProcessingReasonKindsForTargetType(forTargetType);
            // Every reason added on an event gets mean ONEVENT, which separates it from the AUTO_*
            // means set by auto-assignment.
            EnumAssignMean mean = EnumAssignMean.ONEVENT;
			for(int i = 0; i < reasons.Count; i++)
			{
                AssignedProcessingReason dependant = null;
                ProcessingReasonKind reason = reasons[i] as ProcessingReasonKind;
				if (reason.TargetType == forTargetType)
                    if(reason.AssignOnEventEnabled)
					{
						bool assign = reason.CanAssign(inputEvent, order);
						if (assign)
						{
							FormConsent consent = null;
							// Consents are consulted only for kinds that need explicit consent.
							// Names are compared case-insensitively. A matching FormConsent's
							// Value decides; consents is searched without a null check, so it must
							// be non-null when such a kind is met.
							if (reason.IsUserConsentRequired && !reason.IsConsentImplicit)
							{
                                consent = consents.Find(item => string.Compare(item.Name, reason.FormConsentName, true) == 0);
								if (consent != null)
								{
									assign = consent.Value;
								}
								else
								{
									assign = true; // False zpusoboval problemy
								}
							}
							if (assign)
							{
                                // The dependency is looked up in the current session user's
                                // account holder, not in the order. START and START_END need a
                                // currently valid reason; other modes accept any found one. With
                                // an anonymous session user the lookup is skipped, and the reason
                                // is added with no dependency.
                                if (reason.AccountProcessingReason != null)
                                {
                                    if (!core.UserSession.UserAccount.IsAnonymous) //do not change anything for anonymouses
                                    {
                                        if (reason.DependencyMode == EnumDependencyMode.START || reason.DependencyMode == EnumDependencyMode.START_END)
                                            dependant = core.UserSession.UserAccount.PersonalDataHolder.GetValidProcessingReason(reason.AccountProcessingReason);
                                        else
                                            dependant = core.UserSession.UserAccount.PersonalDataHolder.FindReason(reason.AccountProcessingReason);
                                        if (dependant == null)
                                            assign = false;
                                    }
                                }
							}
                            // The consent object is passed on so the new assigned reason keeps a
                            // link to the consent that allowed it; the dependency found above is
                            // stored on the reason.
                            AssignedProcessingReason ar = null;
                            if (assign)
                            {
                                ar = holder.AddAssignedProcessingReason(reason, consent, mean, inputEvent);
                                ar.DependsOnAssignedProcessingReason = dependant;
                            }
						}
					}
			}
		}

		/// <summary>
		/// Account counterpart of the order overload. It differs in consent handling, in where
		/// dependencies are looked up and in lazily creating the aux holder.
		/// </summary>
		private static void AssignProcessingReasons(Account account, PersonalDataHolder holder, 
			DataInputEventEnum inputEvent, BusinessCore core, 
            EnumPersonalDataTargetType forTargetType, List<FormConsent> consents)
		{
            ProcessingReasonKindCollection reasons =
                core.GetProcessingReasonKindsForTargetType(forTargetType);
            EnumAssignMean mean = EnumAssignMean.ONEVENT;
			for (int i = 0; i < reasons.Count; i++)
			{
                ProcessingReasonKind reason = reasons[i] as ProcessingReasonKind;
				if (reason.TargetType == forTargetType)
                    if (reason.AssignOnEventEnabled)
                    {
                        // CanAssign gives the first answer, and a consent check may override it.
                        // If consents is null, the check is skipped and CanAssign alone decides.
                        // If the list is non-null but lacks the kind's name, the reason is not
                        // assigned.
                        bool assign = reason.CanAssign(inputEvent, account);
						FormConsent consent = null;
						if (reason.IsUserConsentRequired && !reason.IsConsentImplicit && consents != null)
						{
							consent = consents.Find(item => string.Compare(item.Name, reason.FormConsentName, true) == 0);
							if (consent != null)
							{
								assign = consent.Value;
							}
							else
							{
								assign = false;
							}
						}
						if (assign)
                        {
                            AssignedProcessingReason dependant = null;
                            if (reason.AccountProcessingReason != null)
                            {
                                // The dependency is searched in this account's own main holder,
                                // even while filling the aux holder. An anonymous account skips
                                // the lookup and keeps assign true.
                                if (!account.IsAnonymous) //do not change anything for anonymouses
                                {
                                    if (reason.DependencyMode == EnumDependencyMode.START || reason.DependencyMode == EnumDependencyMode.START_END)
                                        dependant = account.PersonalDataHolder.GetValidProcessingReason(reason.AccountProcessingReason);
                                    else
                                        dependant = account.PersonalDataHolder.FindReason(reason.AccountProcessingReason);
                                    if (dependant == null)
                                        assign = false;
                                }
                            }
                            if (assign)
                            {
                                // The aux holder is created only when an ACCOUNT_AUX reason
                                // actually passes, and the local holder variable is then reused
                                // for later kinds. An account whose aux kinds are all rejected
                                // therefore gets no aux holder.
                                if (holder == null)
                                {
                                    if (forTargetType == EnumPersonalDataTargetType.ACCOUNT_AUX)
                                    {
                                        account.EnsureAuxPersonalDataHolder();
                                        holder = account.AuxPersonalDataHolder;
                                    }
                                }                                
                                AssignedProcessingReason ar = holder.AddAssignedProcessingReason(reason, consent, mean, inputEvent);
                                ar.DependsOnAssignedProcessingReason = dependant;
                            }
						}
					}
			}
		}

		/// <summary>
		/// Generic-owner variant with no dependency handling. Explicit-consent kinds are assigned
		/// only when a matching consent exists with a true Value; a null consents list or a missing
		/// name rejects them.
		/// </summary>
		private static void AssignProcessingReasons( IPersonalDataOwner owner,
			 PersonalDataHolder holder, DataInputEventEnum inputEvent, BusinessCore core, 
			EnumPersonalDataTargetType forTargetType, List<FormConsent> consents)
		{
			ProcessingReasonKindCollection reasons =
				core.GetProcessingReasonKindsForTargetType(forTargetType);
            EnumAssignMean mean = EnumAssignMean.ONEVENT;
			for(int i = 0; i < reasons.Count; i++)
			{
				ProcessingReasonKind reason = reasons[i] as ProcessingReasonKind;
				if (reason.TargetType == forTargetType)
                    if (reason.AssignOnEventEnabled)
                    {
						bool assign = reason.CanAssign(inputEvent, owner);
						FormConsent consent = null;
						if (reason.IsUserConsentRequired && !reason.IsConsentImplicit)
						{
							if (consents != null)
								consent = consents.Find(item => string.Compare(item.Name,reason.FormConsentName, true) == 0);
							if (consent != null)
							{
								assign = consent.Value;
							}
							else
								assign = false;
						}
						if (assign)
						{
							holder.AddAssignedProcessingReason(reason, consent, mean, inputEvent);
						}
					}
			}
		}
		#endregion
		/// <summary>
		/// Maps a phase to its main-level companion, whose kinds serve as fallbacks during
		/// selection. Example: NORMAL maps to MAIN, LEGACY to LEGACY_MAIN, and any other value maps
		/// to NONE.
		/// </summary>
		private static EnumAutoAssignment getMainAutoAssignment(EnumAutoAssignment assignment)
		{
			switch (assignment)
			{
				case EnumAutoAssignment.INIT_LEGACY:
					return EnumAutoAssignment.INIT_LEGACY_MAIN;
				case EnumAutoAssignment.LEGACY:
					return EnumAutoAssignment.LEGACY_MAIN;
				case EnumAutoAssignment.NORMAL:
					return EnumAutoAssignment.MAIN;
				default:
					return EnumAutoAssignment.NONE;
			}
		}
		/// <summary>
		/// Vraci <see cref="EnumPersonalDataTargetType"/> pro dany <see cref="PersonalDataHolder"/>
		/// </summary>
		/// <param name="holderType">Typ holderu</param>
		/// <param name="auxData">True - je-li aux, jinak false</param>
		public static EnumPersonalDataTargetType GetPersonalDataTargetTypeForHolder(EnumPersonalDataHolderType holderType, bool auxData)
		{
			// Account and order holders map to their main or aux target type by auxData. Every
			// other holder type maps to OTHER, whatever auxData is.
			switch (holderType)
			{
				case EnumPersonalDataHolderType.ACCOUNT:
					if (!auxData)
						return EnumPersonalDataTargetType.ACCOUNT;
					else
						return EnumPersonalDataTargetType.ACCOUNT_AUX;
				case EnumPersonalDataHolderType.ORDER:
					if (!auxData)
						return EnumPersonalDataTargetType.ORDER;
					else
						return EnumPersonalDataTargetType.ORDER_AUX;
				default:
					return EnumPersonalDataTargetType.OTHER;
			}
		}

		public static EnumMainAuxData GetMainAuxEnum(bool onlyMain, bool onlyAux)
		{
            // When both flags are true, onlyMain wins and MAIN is returned. When both are false,
            // BOTH is returned.
            if (!onlyMain && !onlyAux)
                return EnumMainAuxData.BOTH;
            else if (onlyMain)
                return EnumMainAuxData.MAIN;
            else
                return EnumMainAuxData.AUX;
		}

		#region Ucty
        public static ProcessingReasonKindCollection GetAccountProcessingReasonKinds(BusinessCore core)
        {
            return core.GetProcessingReasonKindsForTargetType(EnumPersonalDataTargetType.ACCOUNT);
        }

        public static ProcessingReasonKindCollection GetAccountAuxProcessingReasonKinds(BusinessCore core)
        {
            return core.GetProcessingReasonKindsForTargetType(EnumPersonalDataTargetType.ACCOUNT_AUX);
        }

        /// <summary>
        /// Returns the OTHER kinds, the same set the generic-owner paths in this class use.
        /// </summary>
        public static ProcessingReasonKindCollection GetProcessingReasonKindsForNewstaking(BusinessCore core)
        {
            return core.GetProcessingReasonKindsForTargetType(EnumPersonalDataTargetType.OTHER);
        }

        /// <summary>
        /// Brings an account's automatic NORMAL reasons up to date. A holder with no main reasons
        /// gets a fresh assignment; otherwise the existing reasons are reconciled. The aux holder
        /// follows the same pattern when the account has aux data. Returns true if either step
        /// reports a selection or a change.
        /// </summary>
        public static bool NormalAutoAssignProcessingReasons(BusinessCore core, Account account, bool asManual)
        {
            UpdateReasonOptions updateOptions = new UpdateReasonOptions();
            // With UpdateValidToForExpired false, expired reasons are not refreshed from their
            // kind. With InvalidateAllUnnecessary, leftover automatic reasons are invalidated
            // rather than removed.
            updateOptions.UpdateValidToForExpired = false;
            updateOptions.InvalidateAllUnnecessary = true;

            #region Inicializace u chybejicich legacy uctu
            bool retVal = false;
            // A null MainProcessingReasons collection is treated like an empty one and leads to
            // the fresh-assignment path.
            if ((account.MainProcessingReasons == null) || (account.MainProcessingReasons.Count == 0))
                retVal = GDPRHelper.AutoAssignProcessingReasons
                    (core, EnumMainAuxData.MAIN, account, account.PersonalDataHolder, EnumAutoAssignment.NORMAL, asManual);
            else
                retVal = GDPRHelper.UpdateAutoAssignProcessingReasons(core, EnumMainAuxData.MAIN,
                    account, account.PersonalDataHolder, EnumAutoAssignment.NORMAL, updateOptions, asManual);
            if (account.ContainsAuxPersonalData())
            {
                // The aux holder is ensured before AuxProcessingReasons is read and before it is
                // passed to the assign or update call.
                account.EnsureAuxPersonalDataHolder();
                // The call is placed before "|| retVal" so it always runs. With retVal first, a
                // true main result would short-circuit and the aux assignment would be skipped.
                if (account.AuxProcessingReasons.Count == 0)
                    retVal = GDPRHelper.AutoAssignProcessingReasons
                     (core, EnumMainAuxData.AUX, account, account.AuxPersonalDataHolder, EnumAutoAssignment.NORMAL, asManual) || retVal;
                else
                    retVal = GDPRHelper.UpdateAutoAssignProcessingReasons(core, EnumMainAuxData.AUX,
                        account, account.AuxPersonalDataHolder, EnumAutoAssignment.NORMAL, updateOptions, asManual) || retVal;
            }
            return retVal;
            #endregion
        }

        public static bool AutoAssignProcessingReasons(BusinessCore core, EnumMainAuxData dataSelection,
            Account account, PersonalDataHolder holder, EnumAutoAssignment phase)
        {
            return AutoAssignProcessingReasons(core, dataSelection, account, holder, phase, false);
        }


		/// <param name="dataSelection"><see cref="EnumMainAuxData.BOTH"/> nebo <see cref="EnumMainAuxData.XXX"/></param>
        public static bool AutoAssignProcessingReasons(BusinessCore core, EnumMainAuxData dataSelection, 
			Account account, PersonalDataHolder holder, EnumAutoAssignment phase, bool asManual)
        {
            // Passes a null kind collection, so SelectAutoAssignProcessingReasons fetches ACCOUNT
            // or ACCOUNT_AUX kinds by dataSelection.
            return AutoAssignProcessingReasons(core, null, dataSelection, account, holder, phase, asManual);
        }
        
        /// <summary>
        /// Je time pomerne dulezita metoda
        /// </summary>
        /// <param name="dataSelection">ma obsahovat konkretni hodnotu (XXX) a ne (BOTH)</param>
        public static bool AutoAssignProcessingReasons(BusinessCore core, ProcessingReasonKindCollection reasons, EnumMainAuxData dataSelection, 
            Account account, PersonalDataHolder holder, EnumAutoAssignment phase)
        {
            return AutoAssignProcessingReasons(core, reasons, dataSelection, account, holder, phase, false);
        }

		/// <summary>
		/// Je time pomerne dulezita metoda
		/// </summary>
		/// <param name="dataSelection">ma obsahovat konkretni hodnotu (XXX) a ne (BOTH)</param>
		public static bool AutoAssignProcessingReasons(BusinessCore core, ProcessingReasonKindCollection reasons, EnumMainAuxData dataSelection, 
                Account account, PersonalDataHolder holder, EnumAutoAssignment phase, bool asManual)
        {
            // Adds the kinds selected for the phase to the holder. Each reason gets the phase's
            // mean, or MANUAL when asManual is set. A kind that depends on an account reason is
            // added only when that reason is found in the same holder.
            List<ProcessingReasonKind> selectedKinds =
                SelectAutoAssignProcessingReasons(core, reasons, dataSelection, account, holder, phase);
            EnumAssignMean mean = getAssignMeanByAutoAssignment(phase);
            
            if(asManual)
                mean = EnumAssignMean.MANUAL;

            #region Změna - pokud existuji věci uroven AUTO_NORMAL, pak vlastni AUTO_NORMAL najit, ale provest
            bool bNeedsNew = false;
            foreach (ProcessingReasonKind kind in selectedKinds)
            {
                bool bAdd = true;
                AssignedProcessingReason dependant = null;
                if (kind.AccountProcessingReason != null)
                {
                    // START and START_END dependencies need a currently valid reason, while other
                    // modes accept any reason found. Unlike the event path, the search stays in
                    // the holder being filled.
                    if (kind.DependencyMode == EnumDependencyMode.START || kind.DependencyMode == EnumDependencyMode.START_END)
                        dependant = holder.GetValidProcessingReason(kind.AccountProcessingReason);
                    else
                        dependant = holder.FindReason(kind.AccountProcessingReason);
                    if (dependant == null)
                        bAdd = false;
                }
                if (bAdd)
                {

                    // Auto-assigned reasons carry no consent and the UNKNOWN input event. A null
                    // result is neither linked to its dependency nor counted as new.
                    AssignedProcessingReason apr = holder.AddAssignedProcessingReason(kind, null, mean, DataInputEventEnum.UNKNOWN);
                    if(apr != null && dependant != null)
                        apr.DependsOnAssignedProcessingReason = dependant;
                    if (apr != null)
                    {
                        bNeedsNew = true;
                    }
                }
            }
            // Adding at least one reason clears a pending erase mark, unless the data is already
            // erased.
            if (bNeedsNew && holder.MarkedForErase && !holder.IsDataErased)
                holder.MarkedForErase = false;
            #endregion

            // Reports whether any kind was selected, not whether anything was added. It is true
            // even when every selected kind was skipped for a missing dependency.
            return selectedKinds.Count > 0;
        }

		/// <param name="dataSelection"><see cref="EnumMainAuxData.BOTH"/> nebo <see cref="EnumMainAuxData.XXX"/></param>
		public static bool UpdateAutoAssignProcessingReasons(BusinessCore core, EnumMainAuxData dataSelection,
			Account account, PersonalDataHolder holder, EnumAutoAssignment phase, UpdateReasonOptions updateOptions)
        {
            return UpdateAutoAssignProcessingReasons(core, dataSelection, account, holder, phase, updateOptions, false);
        }

		/// <param name="dataSelection"><see cref="EnumMainAuxData.BOTH"/> nebo <see cref="EnumMainAuxData.XXX"/></param>
		public static bool UpdateAutoAssignProcessingReasons(BusinessCore core, EnumMainAuxData dataSelection,
			Account account, PersonalDataHolder holder, EnumAutoAssignment phase, UpdateReasonOptions updateOptions, bool asManual)
        {
            // Passes a null kind collection so selection fetches the account kinds that match
            // dataSelection.
            return UpdateAutoAssignProcessingReasons(core, null, dataSelection, account, holder, phase, updateOptions, asManual);
        }
        
        /// <summary>
        /// Aktualizuje zvolene ucely
        /// Prochazi vsechny aktualni zvolene ucely kontroluje je-li nalezity kind pro phase
        /// a pokud ne odstrani (prip. neplati) na zaklade Update options
        /// </summary>
        public static bool UpdateAutoAssignProcessingReasons(BusinessCore core, ProcessingReasonKindCollection reasons, EnumMainAuxData dataSelection,
            Account account, PersonalDataHolder holder, EnumAutoAssignment phase, UpdateReasonOptions updateOptions)
        {
            return UpdateAutoAssignProcessingReasons(core, reasons, dataSelection, account, holder, phase, updateOptions, false);
        }

		/// <summary>
		/// Aktualizuje zvolene ucely
		/// Prochazi vsechny aktualni zvolene ucely kontroluje je-li nalezity kind pro phase
		/// a pokud ne odstrani (prip. neplati) na zaklade Update options
		/// </summary>
        public static bool UpdateAutoAssignProcessingReasons(BusinessCore core, ProcessingReasonKindCollection reasons, EnumMainAuxData dataSelection,
			Account account, PersonalDataHolder holder, EnumAutoAssignment phase, UpdateReasonOptions updateOptions, bool asManual)
        {
            // Reconciles the holder with the current selection. Existing reasons are matched by
            // ProcessingReason, missing ones are added, matched ones are refreshed from their
            // kind, and reasons left unmatched are removed or invalidated according to
            // updateOptions. Returns true when something was added or refreshed.
            bool changed = false;

            EnumAutoAssignment mainAuto = getMainAutoAssignment(phase);
            // Only reasons whose kind has the phase or its main companion are candidates for
            // reconciliation; reasons of other phases in the holder are never touched.
            EnumAutoAssignment[] assignments = new EnumAutoAssignment[] { phase, mainAuto };
            EnumAssignMean mean = getAssignMeanByAutoAssignment(phase);

            if(asManual)
                mean = EnumAssignMean.MANUAL;


            AssignedProcessingReasonList currReasons = new AssignedProcessingReasonList();
            // currReasons starts as every candidate. Each match found below is taken out of it, so
            // after the loop it holds only reasons no selected kind still asks for.
            for (int i = 0; i < holder.ProcessingReasons.Count; i++)
            {
                AssignedProcessingReason ar = holder.ProcessingReasons[i];
                if (Array.IndexOf(assignments, ar.Kind.AutoAssignment) < 0)
                    continue;
                currReasons.Add(holder.ProcessingReasons[i]);
            }

            #region Pokud existuji vazbocasti zavisejici na starych objednavkach tak se od nich nebudou korigovat
            bool existLegacyReason = false;
            #endregion

            List<ProcessingReasonKind> selectedKinds =
                SelectAutoAssignProcessingReasons(core, reasons, dataSelection, account, holder, phase);
            foreach (ProcessingReasonKind kind in selectedKinds)
            {
                AssignedProcessingReason ar = currReasons.FindReason(kind.ProcessingReason);
                if (ar != null)
                {
                    // In the LEGACY phase, a reason that came from initial legacy assignment is
                    // dropped and re-added below as a LEGACY reason, so the LEGACY kind replaces
                    // the INIT_LEGACY one.
                    if ((phase == EnumAutoAssignment.LEGACY)
                        && (ar.Mean == EnumAssignMean.AUTO_INIT_LEGACY || ar.Kind.AutoAssignment == EnumAutoAssignment.INIT_LEGACY || ar.Kind.AutoAssignment == EnumAutoAssignment.INIT_LEGACY_MAIN))
                    {
                        holder.ProcessingReasons.Remove(ar);
                        ar = null;
                    }
                }
                if (ar == null)
                {
                    AssignedProcessingReason apr = holder.AddAssignedProcessingReason(kind, null, mean, DataInputEventEnum.UNKNOWN);
                    changed = true;
                    #region Pokud existuji vazbocasti zavisejici na starych objednavkach tak se od nich nebudou korigovat
                    existLegacyReason = true;
                    #endregion
                }
                else
                {
                    // An expired reason is refreshed only when UpdateValidToForExpired is set.
                    // Consent is refreshed only for kinds that require user consent.
                    if (updateOptions.UpdateValidToForExpired || !ar.Expired)
                    {
                        ar.Kind = kind;
                        if (ar.UpdateStateByKindSetting())
                            changed = true;
                        if(ar.Kind.IsUserConsentRequired && ar.UpdateUserConsentByKindOnAutoAssignment())
                            changed = true;
                    }
                    // The match leaves currReasons whether or not it was refreshed, so an expired
                    // match is never treated as unnecessary.
                    currReasons.Remove(ar);
                    #region Pokud existuji vazbocasti zavisejici na starych objednavkach tak se od nich nebudou korigovat
                    // Any newly added reason, or any matched reason not yet finished, counts as
                    // still in use and lets the erase mark be cleared below.
                    if (!ar.IsFinished)
                        existLegacyReason = true;
                    #endregion
                }
            }
            #region Pokud existuji vazbocasti zavisejici na starych objednavkach tak se od nich nebudou korigovat
            if (holder.MarkedForErase && !holder.IsDataErased && existLegacyReason)
                holder.MarkedForErase = false;
            #endregion

            // Remove options take priority over invalidate options. RemoveDisabled drops only
            // leftovers whose kind is disabled, while RemoveAllUnnecessary drops every leftover;
            // the loop walks currReasons, so removing from the holder does not disturb it.
            if (updateOptions.RemoveAllUnnecessary || updateOptions.RemoveDisabled)
            {
                foreach (AssignedProcessingReason ap in currReasons)
                {
                    if ((!ap.Kind.Enabled) || updateOptions.RemoveAllUnnecessary)
                        holder.ProcessingReasons.Remove(ap);
                }
            }
            else if (updateOptions.InvalidateAllUnnecessary || updateOptions.InvalidateDisabled)
            {
                foreach (AssignedProcessingReason ap in currReasons)
                {
                    // Already invalid leftovers are skipped. A valid one is closed by setting
                    // ValidTo to now and clearing IsValid, which keeps it in the holder.
                    if (ap.IsValid)
                    {
                        if ((!ap.Kind.Enabled) || updateOptions.InvalidateAllUnnecessary)
                        {
                            ap.ValidTo = DateTime.Now;
                            ap.IsValid = false;
                        }
                    }
                }
            }
            return changed;
        }
	

		 /// <param name="owner">Ukazatel na objekt acocut v teto methode, tento nemusi byt take Account z acocunRecordsetu</param>
		 public static bool UpdateAutoAssignProcessingReasons(BusinessCore core, EnumMainAuxData dataSelection,
			 IPersonalDataOwner owner, PersonalDataHolder holder, EnumAutoAssignment phase, UpdateReasonOptions updateOptions)
        {
            return UpdateAutoAssignProcessingReasons(core, dataSelection, owner, holder, phase, updateOptions, false);
        }

        /// <param name="owner">Ukazatel na objekt acocut v teto methode, tento nemusi byt take Account z acocunRecordsetu</param>
        public static bool UpdateAutoAssignProcessingReasons(BusinessCore core, EnumMainAuxData dataSelection,
            IPersonalDataOwner owner, PersonalDataHolder holder, EnumAutoAssignment phase, UpdateReasonOptions updateOptions, bool asManual)
        {
            return UpdateAutoAssignProcessingReasons(core, null, dataSelection, owner, holder, phase, updateOptions, asManual);
        }

		 /// <param name="owner">Ukazatel na objekt acocut v teto methode, tento nemusi byt take Account z acocunRecordsetu</param>
		 public static bool UpdateAutoAssignProcessingReasons(BusinessCore core, ProcessingReasonKindCollection reasons, EnumMainAuxData dataSelection,
			 IPersonalDataOwner owner, PersonalDataHolder holder, EnumAutoAssignment phase, UpdateReasonOptions updateOptions)
        {
            return UpdateAutoAssignProcessingReasons(core, reasons, dataSelection, owner, holder, phase, updateOptions, false);
        }

        /// <param name="owner">Ukazatel na objekt acocut v teto methode, tento nemusi byt take Account z acocunRecordsetu</param>
        public static bool UpdateAutoAssignProcessingReasons(BusinessCore core, ProcessingReasonKindCollection reasons, EnumMainAuxData dataSelection,
            IPersonalDataOwner owner, PersonalDataHolder holder, EnumAutoAssignment phase, UpdateReasonOptions updateOptions, bool asManual)
        {
            // Generic-owner reconcile done in two passes over the same selection: phase kinds
            // first, then main-companion kinds. processedReasons stops a processing reason handled
            // in the first pass from being handled again in the second.
            bool changed = false;

            EnumAutoAssignment mainAuto = getMainAutoAssignment(phase);
            EnumAutoAssignment[] assignments = new EnumAutoAssignment[] { phase, mainAuto };
            EnumAssignMean mean = getAssignMeanByAutoAssignment(phase);

            if (asManual)
                mean = EnumAssignMean.MANUAL;

            AssignedProcessingReasonList currReasons = new AssignedProcessingReasonList();
            for (int i = 0; i < holder.ProcessingReasons.Count; i++)
            {
                AssignedProcessingReason ar = holder.ProcessingReasons[i];
                if (Array.IndexOf(assignments, ar.Kind.AutoAssignment) < 0)
                    continue;
                currReasons.Add(holder.ProcessingReasons[i]);
            }

            #region Pokud existuji vazbocasti zavisejici na starych objednavkach tak se od nich nebudou korigovat
            bool existLegacyReason = false;
            #endregion

            List<ProcessingReasonKind> selectedKinds =
                SelectAutoAssignProcessingReasons(core, reasons, dataSelection, owner, holder, phase);

            Dictionary<int, bool> processedReasons = new Dictionary<int, bool>();

            foreach (ProcessingReasonKind kind in selectedKinds)
            {
                // The first pass handles only kinds of the exact phase. It alone sets
                // existLegacyReason, so only phase reasons can clear the erase mark.
                if (kind.AutoAssignment == phase)
                {
                    if (!processedReasons.ContainsKey(kind.IDProcessingReason))
                    {
                        AssignedProcessingReason ar = currReasons.FindReason(kind.ProcessingReason);
                        if (ar != null)
                        {
                            if ((phase == EnumAutoAssignment.LEGACY)
                                && (ar.Mean == EnumAssignMean.AUTO_INIT_LEGACY || ar.Kind.AutoAssignment == EnumAutoAssignment.INIT_LEGACY || ar.Kind.AutoAssignment == EnumAutoAssignment.INIT_LEGACY_MAIN))
                            {
                                holder.ProcessingReasons.Remove(ar);
                                ar = null;
                            }
                        }
                        if (ar == null)
                        {
                            AssignedProcessingReason apr = holder.AddAssignedProcessingReason(kind, null, mean, DataInputEventEnum.UNKNOWN);
                            #region Pokud existuji vazbocasti zavisejici na starych objednavkach tak se od nich nebudou korigovat
                            existLegacyReason = true;
                            #endregion
                            changed = true;
                        }
                        else
                        {
                            if (updateOptions.UpdateValidToForExpired || !ar.Expired)
                            {
                                ar.Kind = kind;
                                if (ar.UpdateStateByKindSetting())
                                    changed = true;
                                if (ar.Kind.IsUserConsentRequired && ar.UpdateUserConsentByKindOnAutoAssignment())
                                    changed = true;
                            }
                            currReasons.Remove(ar);
                            #region Pokud existuji vazbocasti zavisejici na starych objednavkach tak se od nich nebudou korigovat
                            if (!ar.IsFinished)
                                existLegacyReason = true;
                            #endregion
                        }
                        // Each processing reason ID is recorded once; the ContainsKey check above
                        // keeps Add from meeting a duplicate key.
                        processedReasons.Add(kind.IDProcessingReason, true);
                    }

                }
            }

            #region Pokud existuji vazbocasti zavisejici na starych objednavkach tak se od nich nebudou korigovat
            // Checked between the passes, so reasons added by the main-companion pass do not count
            // toward clearing the erase mark.
            if (holder.MarkedForErase && !holder.IsDataErased && existLegacyReason)
                holder.MarkedForErase = false;
            #endregion

            // Second pass for main-companion kinds whose processing reason the phase pass did not
            // cover.
            foreach (ProcessingReasonKind kind in selectedKinds)
            {
                if (kind.AutoAssignment == mainAuto)
                {
                    if (!processedReasons.ContainsKey(kind.IDProcessingReason))
                    {
                        AssignedProcessingReason ar = currReasons.FindReason(kind.ProcessingReason);
                        if (ar != null)
                        {
                            if ((phase == EnumAutoAssignment.LEGACY)
                                && (ar.Mean == EnumAssignMean.AUTO_INIT_LEGACY || ar.Kind.AutoAssignment == EnumAutoAssignment.INIT_LEGACY || ar.Kind.AutoAssignment == EnumAutoAssignment.INIT_LEGACY_MAIN))
                            {
                                holder.ProcessingReasons.Remove(ar);
                                ar = null;
                            }
                        }
                        if (ar == null)
                        {
                            AssignedProcessingReason apr = holder.AddAssignedProcessingReason(kind, null, mean, DataInputEventEnum.UNKNOWN);
                            changed = true;
                        }
                        else
                        {
                            // In this pass the kind is set before the expiry check, so even an
                            // expired reason that is not refreshed points to the selected kind.
                            // The consent update is not limited to consent-requiring kinds here.
                            ar.Kind = kind;
                            if (updateOptions.UpdateValidToForExpired || !ar.Expired)
                            {
                                if (ar.UpdateStateByKindSetting())
                                    changed = true;
                                if (ar.UpdateUserConsentByKindOnAutoAssignment())
                                    changed = true;
                            }
                            currReasons.Remove(ar);
                        }
                        processedReasons.Add(kind.IDProcessingReason, true);
                    }

                }
            }

            // Leftovers are handled as in the account overload: remove options first, otherwise
            // valid leftovers are invalidated with ValidTo set to now.
            if (updateOptions.RemoveAllUnnecessary || updateOptions.RemoveDisabled)
            {
                foreach (AssignedProcessingReason ap in currReasons)
                {
                    if ((!ap.Kind.Enabled) || updateOptions.RemoveAllUnnecessary)
                        holder.ProcessingReasons.Remove(ap);
                }
            }
            else if (updateOptions.InvalidateAllUnnecessary || updateOptions.InvalidateDisabled)
            {
                foreach (AssignedProcessingReason ap in currReasons)
                {
                    if (ap.IsValid)
                    {
                        if ((!ap.Kind.Enabled) || updateOptions.InvalidateAllUnnecessary)
                        {
                            ap.ValidTo = DateTime.Now;
                            ap.IsValid = false;
                        }
                    }
                }
            }
            return changed;
        }

		/// <summary>
		/// Chooses the mean stamped on auto-assigned reasons. Example: INIT_LEGACY_MAIN gives
		/// AUTO_INIT_LEGACY and LEGACY_MAIN gives AUTO_LEGACY; a phase outside the listed ones
		/// gives UNKNOWN.
		/// </summary>
		static private EnumAssignMean getAssignMeanByAutoAssignment(EnumAutoAssignment phase)
		{
			switch (phase)
			{
				case EnumAutoAssignment.INIT_LEGACY:
				case EnumAutoAssignment.INIT_LEGACY_MAIN:
					return EnumAssignMean.AUTO_INIT_LEGACY;
				case EnumAutoAssignment.LEGACY:
				case EnumAutoAssignment.LEGACY_MAIN:
					return EnumAssignMean.AUTO_LEGACY;
				case EnumAutoAssignment.NORMAL:
				case EnumAutoAssignment.MAIN:
                    return EnumAssignMean.AUTO_NORMAL;
				default:
					return EnumAssignMean.UNKNOWN;
			}
		}

        public static List<ProcessingReasonKind> SelectAutoAssignProcessingReasons(BusinessCore core, EnumMainAuxData dataSelection, 
            Account account, PersonalDataHolder holder, EnumAutoAssignment phase)
        {
            // A null kind collection makes the selection fetch account kinds by dataSelection.
            return SelectAutoAssignProcessingReasons(core, null, dataSelection, account, holder, phase);
        }
        /// <param name="dataSelection">Nesmi obsahovat hodnotu <see cref="EnumMainAuxData.BOTH"/></param>
        public static List<ProcessingReasonKind> SelectAutoAssignProcessingReasons(BusinessCore core, ProcessingReasonKindCollection reasons, EnumMainAuxData dataSelection, 
            Account account, PersonalDataHolder holder, EnumAutoAssignment phase)
        {
            List<ProcessingReasonKind> kinds = new List<ProcessingReasonKind>();
            
            // BOTH is rejected, because one call selects kinds for exactly one holder.
            if (dataSelection == EnumMainAuxData.BOTH)
                throw new ArgumentOutOfRangeException("TargetType");
            // Without a supplied collection, MAIN loads ACCOUNT kinds and AUX loads ACCOUNT_AUX
            // kinds.
            if (reasons == null)
            {
                if (dataSelection == EnumMainAuxData.MAIN)
                {
                    reasons = core.GetProcessingReasonKindsForTargetType
                        (EnumPersonalDataTargetType.ACCOUNT);
                }
                else
                {
                    reasons = core.GetProcessingReasonKindsForTargetType
                        (EnumPersonalDataTargetType.ACCOUNT_AUX);
                }
            }
            // A supplied collection must declare a target type that matches dataSelection;
            // otherwise an ArgumentOutOfRangeException is thrown before any kind is read.
            if (!reasons.ForTargetType.HasValue ||
                (dataSelection == EnumMainAuxData.MAIN && reasons.ForTargetType.Value != EnumPersonalDataTargetType.ACCOUNT)
                || (dataSelection == EnumMainAuxData.AUX && reasons.ForTargetType.Value != EnumPersonalDataTargetType.ACCOUNT_AUX))
                throw new ArgumentOutOfRangeException("ReasonsType");

            EnumAutoAssignment mainAuto = getMainAutoAssignment(phase);
            Dictionary<int, int> processedIds = new Dictionary<int, int>();
            bool exactFound = false;

            // First pass: kinds of the exact phase that CanAutoAssign accepts, at most one per
            // processing reason. The same loop notes whether any main-companion kind exists at
            // all.
            for (int i = 0; i < reasons.Count; i++)
            {
                ProcessingReasonKind kind = reasons[i] as ProcessingReasonKind;
                if (kind.AutoAssignment == phase)
                {
                    if (!processedIds.ContainsKey(kind.IDProcessingReason))
                    {
                        // A processing reason is recorded only when its kind is accepted. A
                        // rejected phase kind therefore leaves its reason open for a
                        // main-companion kind in the second pass.
                        if (kind.CanAutoAssign(account))
                        {
                            kinds.Add(kind);
                            processedIds.Add(kind.IDProcessingReason, kind.IDProcessingReasonKind);
                        }
                    }
                }
                else if (kind.AutoAssignment == mainAuto
                    && mainAuto != EnumAutoAssignment.NONE
                    && mainAuto != EnumAutoAssignment.INIT_LEGACY
                    )
                    exactFound = true;
            }
            // Example with phase NORMAL, companion MAIN: A(NORMAL, reason 5), B(MAIN, reason 5),
            // C(MAIN, reason 7). If A is accepted, B is skipped and C is added. If A is rejected,
            // both B and C are candidates.
            if (exactFound)
            {
                if (mainAuto != EnumAutoAssignment.INIT_LEGACY
                    && mainAuto != EnumAutoAssignment.NONE
                    )
                {
                    for (int i = 0; i < reasons.Count; i++)
                    {
                        ProcessingReasonKind kind = reasons[i] as ProcessingReasonKind;
                        if (kind.AutoAssignment == mainAuto)
                        {
                            if (!processedIds.ContainsKey(kind.IDProcessingReason))
                            {
                                if (kind.CanAutoAssign(account))
                                {
                                    kinds.Add(kind);
                                    processedIds.Add(kind.IDProcessingReason, kind.IDProcessingReasonKind);
                                }
                            }
                        }
                    }
                }
            }
            // The result is ordered by processing reason Ordering, then by kind Ordering, whatever
            // order the collection had.
            kinds.Sort(new ReasonOrderingComparer());

            return kinds;
        }
        #endregion

        public static ProcessingReasonKindCollection GetOrderProcessingReasonKinds(BusinessCore core)
        {
            return core.GetProcessingReasonKindsForTargetType(EnumPersonalDataTargetType.ORDER);
        }

        public static ProcessingReasonKindCollection GetOrderAuxProcessingReasonKinds(BusinessCore core)
        {
            return core.GetProcessingReasonKindsForTargetType(EnumPersonalDataTargetType.ORDER_AUX);
        }

        #region Objednavky
        public static bool AutoAssignProcessingReasons(BusinessCore core, EnumMainAuxData dataSelection, Order order, PersonalDataHolder holder, EnumAutoAssignment phase)
        {
            return AutoAssignProcessingReasons(core, null, dataSelection, order, holder, phase);
        }

        /// <param name="dataSelection">ma obsahovat konkretni hodnotu (XXX) a ne (BOTH)</param>
        public static bool AutoAssignProcessingReasons(BusinessCore core, ProcessingReasonKindCollection reasons, EnumMainAuxData dataSelection, Order order, PersonalDataHolder holder, EnumAutoAssignment phase)
        {
            // Adds the selected kinds with the phase's mean. A newly added LEGACY reason has its
            // state rules applied at once, so a legacy order receives reasons already ended or
            // restored to match its current state.
            List<ProcessingReasonKind> selectedKinds =
                SelectAutoAssignProcessingReasons(core, reasons, dataSelection, order, holder, phase);
            EnumAssignMean mean = getAssignMeanByAutoAssignment(phase);
            foreach (ProcessingReasonKind kind in selectedKinds)
            {
                AssignedProcessingReason apr = holder.AddAssignedProcessingReason(kind, null, mean, DataInputEventEnum.UNKNOWN);
                if (apr != null && phase == EnumAutoAssignment.LEGACY)
                {
                    // Orders in state 1 are skipped, and so are kinds without rules.
                    if (order.OrderState != 1 /*otevrena nema vznik-objednavky-otevrena*/)
                    {
                        if (apr.Kind.Rules.Count > 0)
                            OnOrderStateChanged_ApplyReasonRules(order, holder, apr);
                    }
                }
            }
            // True when any kind was selected, even if AddAssignedProcessingReason returned null
            // for each of them.
            return selectedKinds.Count > 0;
        }

		/// <param name="dataSelection">ma obsahovat konkretni hodnotu (XXX) a ne (BOTH)</param>
		public static bool AutoAssignProcessingReasons(BusinessCore core, ProcessingReasonKindCollection reasons, EnumMainAuxData dataSelection, IPersonalDataOwner owner, PersonalDataHolder holder, EnumAutoAssignment phase)
        {
			// Generic-owner variant: adds every selected kind with the phase's mean, with no
			// dependency check, no manual override and no erase-mark handling.
			List<ProcessingReasonKind> selectedKinds =
				SelectAutoAssignProcessingReasons(core, reasons, dataSelection, owner, holder, phase);
			EnumAssignMean mean = getAssignMeanByAutoAssignment(phase);
			foreach (ProcessingReasonKind kind in selectedKinds)
                holder.AddAssignedProcessingReason(kind, null, mean, DataInputEventEnum.UNKNOWN);
            return selectedKinds.Count > 0;
        }

        public static List<ProcessingReasonKind> SelectAutoAssignProcessingReasons(BusinessCore core, EnumMainAuxData dataSelection, Order order, PersonalDataHolder holder, EnumAutoAssignment phase)
        {
            return SelectAutoAssignProcessingReasons(core, null, dataSelection, order, holder, phase);
        }

        /// <param name="dataSelection">Nesmi obsahovat hodnotu <see cref="EnumMainAuxData.BOTH"/></param>
        public static List<ProcessingReasonKind> SelectAutoAssignProcessingReasons(BusinessCore core, ProcessingReasonKindCollection reasons, EnumMainAuxData dataSelection, Order order, PersonalDataHolder holder, EnumAutoAssignment phase)
        {
            // Same two-pass selection as the account overload, but with ORDER and ORDER_AUX kinds,
            // and CanAutoAssign is evaluated against the order.
            List<ProcessingReasonKind> kinds = new List<ProcessingReasonKind>();

            if (dataSelection == EnumMainAuxData.BOTH)
                throw new ArgumentOutOfRangeException("TargetType");
            if (reasons == null)
            {
                if (dataSelection == EnumMainAuxData.MAIN)
                {
                    reasons = core.GetProcessingReasonKindsForTargetType
                        (EnumPersonalDataTargetType.ORDER);
                }
                else
                {
                    reasons = core.GetProcessingReasonKindsForTargetType
                        (EnumPersonalDataTargetType.ORDER_AUX);
                }
            }
            if(!reasons.ForTargetType.HasValue ||
                (dataSelection == EnumMainAuxData.MAIN && reasons.ForTargetType.Value != EnumPersonalDataTargetType.ORDER)
                || (dataSelection == EnumMainAuxData.AUX && reasons.ForTargetType.Value != EnumPersonalDataTargetType.ORDER_AUX)
                )
                throw new ArgumentOutOfRangeException("ReasonsType");

            EnumAutoAssignment mainAuto = getMainAutoAssignment(phase);
            Dictionary<int, int> processedIds = new Dictionary<int,int>();
            bool exactFound = false;

            for (int i = 0; i < reasons.Count; i++)
			{
				ProcessingReasonKind kind = reasons[i] as ProcessingReasonKind;
				if (kind.AutoAssignment == phase)
				{
                    if (!processedIds.ContainsKey(kind.IDProcessingReason))
                    {
                        if (kind.CanAutoAssign(order))
                        {
                            kinds.Add(kind);
                            processedIds.Add(kind.IDProcessingReason, kind.IDProcessingReasonKind);
                        }
                    }
                }
                else if (kind.AutoAssignment ==  mainAuto
                    && mainAuto != EnumAutoAssignment.NONE
                    && mainAuto != EnumAutoAssignment.INIT_LEGACY
                    )
					exactFound = true;
			}
			if (exactFound)
			{
                if (mainAuto != EnumAutoAssignment.INIT_LEGACY
                    && mainAuto != EnumAutoAssignment.NONE
                    )
                {
                    for (int i = 0; i < reasons.Count; i++)
                    {
                        ProcessingReasonKind kind = reasons[i] as ProcessingReasonKind;
                        if (kind.AutoAssignment == mainAuto)
                        {
                            if (!processedIds.ContainsKey(kind.IDProcessingReason))
                            {
                                if (kind.CanAutoAssign(order))
                                {
                                    kinds.Add(kind);
                                    processedIds.Add(kind.IDProcessingReason, kind.IDProcessingReasonKind);
                                }
                            }
                        }
                    }
                }
			}
            kinds.Sort(new ReasonOrderingComparer());

            return kinds;
        }

		public static List<ProcessingReasonKind> SelectAutoAssignProcessingReasons(BusinessCore core, EnumMainAuxData dataSelection, IPersonalDataOwner owner, PersonalDataHolder holder, EnumAutoAssignment phase)
        {
			return SelectAutoAssignProcessingReasons(core, null, dataSelection, owner, holder, phase);
        }

		/// <param name="dataSelection">Nesmi obsahovat hodnotu <see cref="EnumMainAuxData.BOTH"/></param>
		public static List<ProcessingReasonKind> SelectAutoAssignProcessingReasons(BusinessCore core, ProcessingReasonKindCollection reasons, EnumMainAuxData dataSelection, IPersonalDataOwner owner, PersonalDataHolder holder, EnumAutoAssignment phase)
        {
			List<ProcessingReasonKind> kinds = new List<ProcessingReasonKind>();

			if (dataSelection == EnumMainAuxData.BOTH)
				throw new ArgumentOutOfRangeException("TargetType");
			// Only MAIN gets a default collection, the OTHER kinds. For AUX the caller has to
			// supply the collection.
			if (reasons == null)
			{
				if (dataSelection == EnumMainAuxData.MAIN)
				{
					reasons = core.GetProcessingReasonKindsForTargetType
						(EnumPersonalDataTargetType.OTHER);
				}
			}
            // With MAIN the collection must target OTHER. With AUX the only requirement is that it
            // declares some target type.
            if (!reasons.ForTargetType.HasValue ||
				(dataSelection == EnumMainAuxData.MAIN && reasons.ForTargetType.Value != EnumPersonalDataTargetType.OTHER))
                throw new ArgumentOutOfRangeException("ReasonsType");

			EnumAutoAssignment mainAuto = getMainAutoAssignment(phase);
			Dictionary<int, int> processedIds = new Dictionary<int, int>();
            bool exactFound = false;

			for (int i = 0; i < reasons.Count; i++)
			{
				ProcessingReasonKind kind = reasons[i] as ProcessingReasonKind;
				if (kind.AutoAssignment == phase)
				{
					if (!processedIds.ContainsKey(kind.IDProcessingReason))
					{
						if (kind.CanAutoAssign(owner))
						{
							kinds.Add(kind);
							processedIds.Add(kind.IDProcessingReason, kind.IDProcessingReasonKind);
						}
					}
				}
				else if (kind.AutoAssignment == mainAuto
					&& mainAuto != EnumAutoAssignment.NONE
					&& mainAuto != EnumAutoAssignment.INIT_LEGACY
					)
					exactFound = true;
			}
			if (exactFound)
			{
                if (mainAuto != EnumAutoAssignment.INIT_LEGACY
                    && mainAuto != EnumAutoAssignment.NONE
                )
				{
					for (int i = 0; i < reasons.Count; i++)
					{
						ProcessingReasonKind kind = reasons[i] as ProcessingReasonKind;
						if (kind.AutoAssignment == mainAuto)
						{
							if (!processedIds.ContainsKey(kind.IDProcessingReason))
							{
								if (kind.CanAutoAssign(owner))
								{
									kinds.Add(kind);
									processedIds.Add(kind.IDProcessingReason, kind.IDProcessingReasonKind);
								}
							}
						}
					}
				}
			}
			// Same ordering as the other selection overloads: processing reason Ordering first,
			// then kind Ordering.
			kinds.Sort(new ReasonOrderingComparer());
            return kinds;
        }

		/// <param name="dataSelection"><see cref="EnumMainAuxData.BOTH"/> nebo <see cref="EnumMainAuxData.XXX"/></param>
		public static bool UpdateAutoAssignProcessingReasons(BusinessCore core, EnumMainAuxData dataSelection,
			Order order, PersonalDataHolder holder, EnumAutoAssignment phase, UpdateReasonOptions updateOptions)
        {
            return UpdateAutoAssignProcessingReasons(core, null, dataSelection, order, holder, phase, updateOptions);
        }

        /// <summary>
        /// Aktualizuje zvolene ucely
        /// Prochazi vsechny aktualni zvolene ucely kontroluje je-li nalezity kind pro phase
        /// a pokud ne odstrani je (prip. neplati) na zaklade Update options
        /// </summary>
        public static bool UpdateAutoAssignProcessingReasons(BusinessCore core, ProcessingReasonKindCollection reasons, EnumMainAuxData dataSelection,
            Order order, PersonalDataHolder holder, EnumAutoAssignment phase, UpdateReasonOptions updateOptions)
        {
            // Order reconcile. Unlike the account version it has no manual override and no
            // erase-mark handling, and it does not replace INIT_LEGACY reasons in the LEGACY
            // phase.
            bool changed = false;

            EnumAutoAssignment mainAuto = getMainAutoAssignment(phase);
            EnumAssignMean mean = getAssignMeanByAutoAssignment(phase);
            EnumAutoAssignment[] assignments = new EnumAutoAssignment[] { phase, mainAuto };

            AssignedProcessingReasonList currReasons = new AssignedProcessingReasonList();
            for (int i = 0; i < holder.ProcessingReasons.Count; i++)
            {
                AssignedProcessingReason ar = holder.ProcessingReasons[i];
                if (Array.IndexOf(assignments, ar.Kind.AutoAssignment) < 0)
                    continue;
                currReasons.Add(holder.ProcessingReasons[i]);
            }

            List<ProcessingReasonKind> selectedKinds =
                SelectAutoAssignProcessingReasons(core, reasons, dataSelection, order, holder, phase);
            foreach (ProcessingReasonKind kind in selectedKinds)
            {
                AssignedProcessingReason ar = currReasons.FindReason(kind.ProcessingReason);
                if (ar == null)
                {
                    // The new reason is stored in ar so the LEGACY rule step below can apply to it
                    // as well as to matched reasons; a null result skips that step.
                    ar = holder.AddAssignedProcessingReason(kind, null, mean, DataInputEventEnum.UNKNOWN);
                    changed = true;
                }
                else
                {
                    if (updateOptions.UpdateValidToForExpired || !ar.Expired)
                    {
                        ar.Kind = kind;
                        if (ar.UpdateStateByKindSetting())
                            changed = true;
                        if (ar.Kind.IsUserConsentRequired && ar.UpdateUserConsentByKindOnAutoAssignment())
                            changed = true;
                    }
                    currReasons.Remove(ar);
                }
                if (ar != null && phase == EnumAutoAssignment.LEGACY)
                {
                    // Rules are applied only when neither InnerOrderState nor OrderState is 1, and
                    // only for kinds that have rules.
                    if (order.InnerOrderState != 1 /*otevrena nema vznik-objednavky-otevrena*/)
                    {
                        if (order.OrderState != 1 /*nema na puvodni objednavce nastavenou hodnotu open-order*/)
                        {
                            if (ar.Kind.Rules.Count > 0)
                                OnOrderStateChanged_ApplyReasonRules(order, holder, ar);
                        }
                    }
                }
            }
            // Leftover handling matches the account version: remove options win, otherwise valid
            // leftovers are invalidated with ValidTo set to now.
            if (updateOptions.RemoveAllUnnecessary || updateOptions.RemoveDisabled)
            {
                foreach (AssignedProcessingReason ap in currReasons)
                {
                    if ((!ap.Kind.Enabled) || updateOptions.RemoveAllUnnecessary)
                        holder.ProcessingReasons.Remove(ap);
                }
            }
            else if (updateOptions.InvalidateAllUnnecessary || updateOptions.InvalidateDisabled)
            {
                foreach (AssignedProcessingReason ap in currReasons)
                {
                    if (ap.IsValid)
                    {
                        if ((!ap.Kind.Enabled) || updateOptions.InvalidateAllUnnecessary)
                        {
                            ap.ValidTo = DateTime.Now;
                            ap.IsValid = false;
                        }
                    }
                }
            }
            return changed;
        }
        #endregion

        /// <summary>
        /// Iterates from the end so RemoveAt does not shift the elements still to be visited. Going
        /// forwards, a removal at index 2 would move index 3 to 2, and that element would be
        /// skipped.
        /// </summary>
        public static void RemoveInitLegacyReasons(PersonalDataHolder holder)
        {
            for (int i = holder.ProcessingReasons.Count - 1; i >= 0; i--)
            {
                AssignedProcessingReason ar = holder.ProcessingReasons[i];
                if (ar.Kind.AutoAssignment == EnumAutoAssignment.INIT_LEGACY
                    || ar.Kind.AutoAssignment == EnumAutoAssignment.INIT_LEGACY_MAIN)
                {
                    holder.ProcessingReasons.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Removes LEGACY and LEGACY_MAIN reasons, walking backwards for the same reason as above.
        /// </summary>
        public static void RemoveLegacyReasons(PersonalDataHolder holder, bool onlyChangedKinds)
        {
            for (int i = holder.ProcessingReasons.Count - 1; i >= 0; i--)
            {
                AssignedProcessingReason ar = holder.ProcessingReasons[i];
                if (ar.Kind.AutoAssignment == EnumAutoAssignment.LEGACY
                    || ar.Kind.AutoAssignment == EnumAutoAssignment.LEGACY_MAIN)
                {
                    bool remove = true;
                    if (onlyChangedKinds)
                    {
                        // With onlyChangedKinds set, a reason stays when its kind was last changed
                        // no later than the reason was assigned. Example: kind changed on day 5
                        // and assigned on day 7 is kept; assigned on day 3 is removed.
                        if (ar.Kind.ISObject.ChangedOn <= ar.AssignedOn)
                            remove = false;
                    }
                    if (remove)
                        holder.ProcessingReasons.RemoveAt(i);
                }
            }
        }

        #region Registrace uctu
        /// <summary>
        /// Two checks in turn: first a non-deleted account with no personal data holder, then one
        /// whose holder is flagged legacy. Both apply the extra role and built-in filter from
        /// subTpl.
        /// </summary>
        internal static bool GetExistsLegacyAcounts(BusinessCore core)
        {
            string subTpl = " AND Account.intIDRole=1 and ISObject.bitBuiltIn = 0";
            string sql = "select top 1 Account.intIDAccount from Account INNER JOIN ISObject ON Account.intIDISObject = ISObject.intIDISObject and ISObject.bitIsDeleted=0 WHERE intIDPersonalDataHolder is null " + subTpl;
            bool exists = false;
            try
            {
                // The scalar is the first matching account ID, not a count. A row is treated as
                // found when the ID converts to a positive number.
                int count = Convert.ToInt32(core.DBEngineMod.ExecuteScalar(CommandType.Text, sql));
                exists = (count > 0);
                if (exists)
                    return true;
            }
            catch (Exception)
            {
                ;
            }
            sql =
@"select top 1 Account.intIDAccount from Account 
     INNER JOIN ISObject ON Account.intIDISObject = ISObject.intIDISObject and ISObject.bitIsDeleted=0  
     INNER JOIN GDPR_PersonalDataHolder as PersonalDataHolder ON PersonalDataHolder.intIDPersonalDataHolder = Account.intIDPersonalDataHolder  
WHERE PersonalDataHolder.bitIsLegacy=1 " + subTpl;
            try
            {
                int count = Convert.ToInt32(core.DBEngineMod.ExecuteScalar(CommandType.Text, sql));
                exists = (count > 0);
                if (exists)
                    return true;
            }
            catch (Exception)
            {
                ;
            }
            return false;
        }
        #endregion

        #region Objednavky
        /// <summary>
        /// Order version of the legacy check, with the same two queries but no role or built-in
        /// filter.
        /// </summary>
        internal static bool GetExistsLegacyOrders(BusinessCore core)
        {
            string sql = "select top 1 intIDOrder from [Order] as O INNER JOIN ISObject ON O.intIDISObject = ISObject.intIDISObject and ISObject.bitIsDeleted=0 WHERE intIDPersonalDataHolder is null";
            bool exists = false;
            try
            {
                int count = Convert.ToInt32(core.DBEngineMod.ExecuteScalar(CommandType.Text, sql));
                exists = (count > 0);
                if (exists)
                    return true;
            }
            catch (Exception)
            {
                ;
            }
            sql =
@"select top 1 intIDOrder from [Order] as O 
     INNER JOIN ISObject ON O.intIDISObject = ISObject.intIDISObject and ISObject.bitIsDeleted=0  
     INNER JOIN GDPR_PersonalDataHolder as PersonalDataHolder ON PersonalDataHolder.intIDPersonalDataHolder = O.intIDPersonalDataHolder  
WHERE PersonalDataHolder.bitIsLegacy=1 ";
            try
            {
                int count = Convert.ToInt32(core.DBEngineMod.ExecuteScalar(CommandType.Text, sql));
                exists = (count > 0);
                if (exists)
                    return true;
            }
            catch (Exception)
            {
                ;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Finishes the reason with the given code as revoked, in the main holder and then in the
        /// aux holder. A reason with a user consent stays in the holder with its consent revoked;
        /// one without a consent is removed.
        /// </summary>
        public static void RevokeConsent(IPersonalDataOwner owner, DataInputEventEnum inputEvent, string processingReasonCode)
        {
            // A missing main holder returns at once, so the aux holder is not examined in that
            // case either.
            if (owner.PersonalDataHolder == null)
                return;
            AssignedProcessingReason ap = owner.PersonalDataHolder.FindReason(processingReasonCode);
            if (ap != null)
            {
                ap.setIsFinished(EnumProcessingPhase.FINISHED_BY_CONSENT_REVOCATION);
                // Dependants are gathered before ap can be removed, while it is still in the
                // holder. All of them are then removed outright, whatever their own consent.
                AssignedProcessingReasonCollection dependants = owner.PersonalDataHolder.GetDependantReasons(ap);
                if (ap.UserConsent != null)
				{
                    ap.UserConsent.Revoke();
				}
				else
                    owner.PersonalDataHolder.ProcessingReasons.Remove(ap);
                for (int i = 0; i < dependants.Count; i++)
                {
                    AssignedProcessingReason apDependant = dependants[i];
                    owner.PersonalDataHolder.ProcessingReasons.Remove(apDependant);
                }
            }
            // In the aux holder the reason is finished the same way, but its dependants are not
            // looked up or removed.
            if (owner is IAuxPersonalDataOwner)
            {
                IAuxPersonalDataOwner ownerAux = owner as IAuxPersonalDataOwner;
                if (ownerAux.AuxPersonalDataHolder != null)
                {
                    ap = ownerAux.AuxPersonalDataHolder.FindReason(processingReasonCode);
                    if (ap != null)
                    {
                        ap.setIsFinished(EnumProcessingPhase.FINISHED_BY_CONSENT_REVOCATION);
                        if (ap.UserConsent != null)
                        {
                            ap.UserConsent.Revoke();
                        }
                        else
                            ownerAux.AuxPersonalDataHolder.ProcessingReasons.Remove(ap);
                    }
                }
            }
        }

        /// <summary>
        /// Sorts selected kinds by their processing reason's Ordering, then by the kind's own
        /// Ordering. Example: reason orderings 1 and 2 sort 1 first, whatever the kind orderings
        /// are.
        /// </summary>
        private class ReasonOrderingComparer : IComparer<ProcessingReasonKind>
		{
			#region IComparer Members

			public int Compare(ProcessingReasonKind x, ProcessingReasonKind y)
			{
				int r = x.ProcessingReason.Ordering.CompareTo(y.ProcessingReason.Ordering);
				if (r == 0)
					r = x.Ordering.CompareTo(y.Ordering);
				return r;
			}

			#endregion
		}

        /// <summary>
        /// Controls how UpdateAutoAssignProcessingReasons treats leftover and expired reasons. All
        /// flags default to false, so without changes leftovers stay and expired reasons are not
        /// refreshed.
        /// </summary>
        public class UpdateReasonOptions
        {
            /// <summary>
            /// Removes every leftover reason. It takes priority over both invalidate flags.
            /// </summary>
            public bool RemoveAllUnnecessary = false;
            public bool InvalidateAllUnnecessary = false;
            /// <summary>
            /// Removes only leftovers whose kind is disabled, and is checked before the invalidate
            /// flags.
            /// </summary>
            public bool RemoveDisabled = false;
            public bool InvalidateDisabled = false;
            /// <summary>
            /// Lets reconciliation refresh matched reasons even when they have already expired.
            /// </summary>
            public bool UpdateValidToForExpired = false;
        }

        public static AccountCollection GetAccountsWithEmailAndSendNews(BusinessCore core, string email)
        {
            // Builds a customer account collection filtered to accounts whose contactemail or
            // invoiceemail matches the given email and whose accountsendnews flag is true.
            AccountCollection ac = core.GetAccountCollection(EnumRole.CUSTOMER);
            ac.setOrFilterCondition("contactemail", "invoiceemail", email);
            ac.setBoolFilterCondition("accountsendnews", true);
            return ac;
        }
    }

}
