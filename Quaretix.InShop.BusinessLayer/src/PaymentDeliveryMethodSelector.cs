/*
 * Filters a shop's delivery and payment methods down to those a given cart may use.
 * GetEnabledDeliveries narrows deliveries by cart weight, a global helper, product kinds, product
 * size and, if asked, whether a matching payment exists. It then narrows them by merchant sign
 * attributes and, for electronic goods, by online payment support, calling GetEnabledPayments when
 * payments are needed. GetEnabledPayments narrows payments by cart price, then currency, domain,
 * country, a ban on online payment and sign attributes, each stage working on the previous stage's
 * output. Most stages copy the methods that pass into a new collection and adopt it only if
 * something was rejected, recording that in IsFilteredBy flags on the result.
 */
using System;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public static class PaymentDeliveryMethodSelector
    {
        #region GetEnabledDeliveries

        /// <summary>
        /// Zjisti dostupne zpusoby dodani pro zbozi v kosiku
        /// </summary>
        /// <param name="core">instance core</param>
        /// <param name="deliveryMethods">Kolekce vsech typu doruceni nad kterymi probiha filtrovani</param>
        /// <param name="paymentMethods">dostupne typy plateb, nad kterymi se bude filtr provadet</param>
        /// <param name="cart">Analyzator obsahu kosiku</param>
        /// <param name="country">Cilova destinace kosiku ve forme konkretni zeme</param>
        /// <param name="cartCurrency">Mena kosiku</param>
        /// <param name="domain">Domena pod kterou pobezi aplikace. Pokud je null nebo prazdna - pak se nefiltruje</param>
        /// <param name="electronicGoodsSetting">Informace o zbozi ve forme elektronickeho zbozi</param>
        /// <param name="checkPayments">Zda se ma pri vyberu dopravy take se zajimat o to, jestli existuje pro danou dopravu odpovidajici platebni metoda.</param>
        public static DeliveryMethodCollection GetEnabledDeliveries(BusinessCore core, DeliveryMethodCollection deliveryMethods, PaymentMethodCollection paymentMethods, ICartContentAnalyzer cart, Country country, Currency cartCurrency, string domain, ElectronicGoodsSetting electronicGoodsSetting, bool checkPayments)
        {
            //Zjistim hmotnost kosiku
            double weight = cart.Weight;
            // Weight is the first cut, and the later checks work on this collection. A method
            // outside its weight range can come back only through the fallback step below, which
            // reads the full input set.
            DeliveryMethodCollection enabledDeliveries = deliveryMethods.SelectByWeight(weight);

            // Stays null unless checkPayments is set or the electronic-goods step fills it later;
            // the payment check inside the loop relies on it being filled here.
            PaymentMethodCollection enabledPayments = null;
            if (checkPayments)
                //Zjistim dostupne platebni metody
                enabledPayments = GetEnabledPayments(core, cart, paymentMethods, cartCurrency, country, domain, false);

            // Receives the methods that pass every check in the loop; it is dropped in favour of
            // the weight-selected collection when nothing was rejected.
            DeliveryMethodCollection finalDeliveries = null;

            //Toto je vysledna kolekce pro GetEnabledDeliveries . Jedna se o kombinaci DeliveryMethods a vyselektovanych zmen, ktere se v nasledne kolekci nesou. Jedna se o zmeny, ktere nereflektuji zakladni data - Velikost objednavky, zeme a pod.
            finalDeliveries = new DeliveryMethodCollectionForCountry(core, "deliveries", country);
            finalDeliveries.ManuallyFilled = true;

            // Product kinds are fetched from the cart lazily, at most once per call, and only if
            // some method restricts kinds. kindFilterActive records that any check in the loop
            // rejected a method, not only the kind check.
            EnumProductKind[] productKinds = null;
            bool kindFilterActive = false;

            for (int i = 0; i < enabledDeliveries.Count; i++)
            {
                DeliveryMethod deliveryMethod = enabledDeliveries[i];

                // A fresh Address carrying only the target country is built for each method, just
                // for the helper's check.
                Address address = new Address(core);
                address.Country = country;

                // A method the global helper rejects is skipped outright and counts as a
                // rejection, so the filtered collection is returned below without it.
                if (DeliveryMethod.DeliveryMethodHelper != null && !DeliveryMethod.DeliveryMethodHelper.DeliveryMethodEnabled(deliveryMethod, address, weight))
                {
                    kindFilterActive = true;
                    continue;
                }

                bool enabled = true;

                if (deliveryMethod.HasDisabledProductKinds)
                {
                    if (productKinds == null)
                        productKinds = cart.GetProductKinds();

                    // An empty kind list leaves the method enabled, so a cart that reports no
                    // kinds never triggers a kind restriction.
                    if (productKinds.Length > 0)
                        enabled = deliveryMethod.IsEnabledForProductKinds(productKinds);
                }

                // A zero or negative bound means no limit. Example: with MinSize 10 and MaxSize
                // 50, a largest product of 60 in the method's size type fails the upper bound, and
                // one of 5 fails the lower bound.
                if (deliveryMethod.MaxSize > 0 || deliveryMethod.MinSize > 0)
                {
                    double size = cart.GetMaxProductSize(deliveryMethod.MinMaxSizeType);
                    if (deliveryMethod.MinSize > 0 && size < deliveryMethod.MinSize)
                        enabled = false;

                    if (deliveryMethod.MaxSize > 0 && size > deliveryMethod.MaxSize)
                        enabled = false;
                }

                // zkontrolujeme jeste, jestli nejsou omezene platebni metody pro tento zpusob doruceni
                if (enabled && checkPayments)
                {
                    // When payments are checked, a method is kept only if at least one of its
                    // payment combos names a payment that survived GetEnabledPayments, so a method
                    // with no combos is rejected.
                    enabled = false;
                    for (int j = 0; j < deliveryMethod.PaymentDeliveryCombos.Count; j++)
                    {
                        PaymentDeliveryCombo combo = deliveryMethod.PaymentDeliveryCombos[j];
                        bool exists = (enabledPayments.FindByPrimaryKey(combo.IDPaymentMethod) != null);

                        if (exists)
                        {
                            enabled = true;
                            break;
                        }
                    }
                }

                if (enabled)
                    finalDeliveries.Add(enabledDeliveries[i]);
                else
                    kindFilterActive = true;
            }

            // With no rejection, the weight-selected collection itself becomes the result, so
            // IsFilteredByKinds is set only on the rebuilt collection.
            if (!kindFilterActive)
                finalDeliveries = enabledDeliveries;
            else
                finalDeliveries.IsFilteredByKinds = true;




            // Nove je potreba nejdrive vyselektovat pripadne zpusoby dopravy, ktere omezuji prodej zboznim pro urcite znacky pomoci atributu DisabledForSigns

            DeliveryMethodCollection deliveriesForSigns = new DeliveryMethodCollection(core, "DeliveryMethodsForSignedProducts");
            deliveriesForSigns.ManuallyFilled = true;
            // Set when a sign attribute drops at least one method; only then is the sign-filtered
            // copy adopted.
            bool signsMatch = false;

            for (int i = 0; i < finalDeliveries.Count; i++)
            {
                // This pass runs over the result of the first pass, so its sign checks see only
                // methods that already passed the weight, helper, kind, size and payment checks.
                DeliveryMethod deliveryMethod = finalDeliveries[i];

                bool enabled = true;

                if (deliveryMethod.DeliveryMethodMerchantAttrs.Count > 0)
                {
                    // DisabledForSigns holds signs separated by semicolons, and the method is
                    // dropped when the cart reports goods carrying them. Example: the value 'A;B'
                    // is split into two signs and passed to the cart in one call.
                    DeliveryMethodMerchantAttrs disabledForSigns = deliveryMethod.DeliveryMethodMerchantAttrs.FindByName("DisabledForSigns");

                    if (disabledForSigns != null)
                    {
                        string signStr = disabledForSigns.Value;

                        if (!String.IsNullOrEmpty(signStr))
                        {
                            string[] signs = signStr.Split(';');

                            if (signs != null && signs.Length > 0)
                            {
                                bool containsSignedGoods = cart.ContainsGoodsWithSigns(signs);
                                if (containsSignedGoods)
                                {
                                    enabled = false;

                                    signsMatch = true;
                                }
                            }
                        }
                    }

                    // EnabledForSigns works the other way round: the method is dropped when the
                    // cart does not report goods with the listed signs, so it is offered only to
                    // carts that contain such goods.
                    DeliveryMethodMerchantAttrs enabledForSigns = deliveryMethod.DeliveryMethodMerchantAttrs.FindByName("EnabledForSigns");

                    if (enabledForSigns != null)
                    {
                        string signStr = enabledForSigns.Value;

                        if (!String.IsNullOrEmpty(signStr))
                        {
                            string[] signs = signStr.Split(';');

                            if (signs != null && signs.Length > 0)
                            {
                                bool containsSignedGoodsNotEnabled = !cart.ContainsGoodsWithSigns(signs);
                                if (containsSignedGoodsNotEnabled)
                                {
                                    enabled = false;
                                }
                            }
                        }
                    }

                    if (!enabled)
                        signsMatch = true;
                }

                if (enabled)
                    deliveriesForSigns.Add(finalDeliveries[i]);
            }

            if (signsMatch)
            {
                finalDeliveries = deliveriesForSigns;

                // The new collection starts without flags, so the kind flag from the first pass is
                // copied onto it here.
                finalDeliveries.IsFilteredBySigns = true;
                finalDeliveries.IsFilteredByKinds = kindFilterActive;
            }

            // When no method fits the weight, both loops above ran over nothing and
            // finalDeliveries is this same empty collection. Methods marked UseAsFallback that are
            // added here therefore reach the returned result. They come from the full input set
            // and skip the helper, kind, size, payment and sign checks.
            if (enabledDeliveries.Count == 0)
            {
                //zkusime fallback dopravu - tj. obecnou - pouzij u vsech platebnich
                for (int i = 0; i < deliveryMethods.Count; i++)
                {
                    DeliveryMethod deliveryMethod = deliveryMethods[i];
                    if (deliveryMethod.UseAsFallback)
                    {
                        enabledDeliveries.Add(deliveryMethod);    // tuto metodu jsme nasli - pouzijeme jako nalezenou
                    }
                }

            }

            // Applies only when the setting exists and enables electronic goods, the cart contains
            // them, and the setting limits them to online payments.
            if (electronicGoodsSetting != null && electronicGoodsSetting.ElectronicGoodsEnabled && cart.ContainsElectronicGoods())
            {
                if (electronicGoodsSetting.OnlyOnlinePaymentsForElectronicGoods)
                {
                    DeliveryMethodCollection deliveryMethodsWithOnlinePayments = new DeliveryMethodCollection(core, "DeliveryMethodsWithOnlinePayments");
                    deliveryMethodsWithOnlinePayments.ManuallyFilled = true;

                    // Payments are computed here when checkPayments was false and the earlier call
                    // was skipped.
                    if (enabledPayments == null)
                        enabledPayments = GetEnabledPayments(core, cart, paymentMethods, cartCurrency, country, domain, false);

                    // The dictionary is added because of speed optimisation, reason: DeliveryMethods loop -> enabledPayments loop
                    System.Collections.Generic.Dictionary<int, PaymentMethod> Dictionary = new System.Collections.Generic.Dictionary<int, PaymentMethod>();

                    // When an ID repeats, the first method seen is kept.
                    for (int i = 0; i < enabledPayments.Count; i++)
                    {
                        PaymentMethod enabledPayment = enabledPayments[i];
                        if (!Dictionary.ContainsKey(enabledPayment.IDPaymentMethod))
                            Dictionary.Add(enabledPayment.IDPaymentMethod, enabledPayment);
                    }

                    for (int i = 0; i < finalDeliveries.Count; i++)
                    {
                        DeliveryMethod deliveryMethod = finalDeliveries[i];
                        if (deliveryMethod.hasOnlinePaymentMethods(electronicGoodsSetting.naSplatkyAllowed, Dictionary))
                        {
                            deliveryMethodsWithOnlinePayments.Add(deliveryMethod);
                        }
                    }

                    // If no delivery offers an online payment, the earlier result is kept, so this
                    // step never empties the list.
                    if (deliveryMethodsWithOnlinePayments.Count > 0)
                        finalDeliveries = deliveryMethodsWithOnlinePayments;
                }
            }

            return finalDeliveries;
        }

        #endregion GetEnabledDeliveries

        #region GetEnabledPayments

        /// <summary>
        /// Vrati dostupne platebni metody pro kosik
        /// </summary>
        /// <param name="core">instance core</param>
        /// <param name="cart">Analyzator obsahu kosiku</param>
        /// <param name="enabledPayments">dostupne platebni metody nad kterymi bydou veyselktovany odpovidajici podle kriterii kosiku </param>
        /// <param name="cartCurrency">Mena kosiku</param>
        /// <param name="targetCountry">Cilova destinace kosiku. Pokud je null - pak se nebere v potaz</param>
        /// <param name="domain">Domena pod kterou pobezi aplikace. Pokud je null nebo prazdna - pak se nefiltruje</param>
        public static PaymentMethodCollection GetEnabledPayments(BusinessCore core, ICartContentAnalyzer cart, PaymentMethodCollection enabledPayments, Currency cartCurrency, Country targetCountry, string domain, bool checkDeliveries)
        {
            PaymentMethodCollection paymentMethods = new PaymentMethodCollection(core, "PaymentMethods");

            //Zjistim cenu kosiku v systemove mene
            double price = cart.getCartPriceInDefaultCurrency();

            //Vyberu platebni metody odpovidajici cene kosiku
            PaymentMethodCollection availablePayments = enabledPayments.SelectByPrice(price);

            // Each flag records that its stage rejected at least one method, and all five are
            // written onto the returned collection at the end.
            bool isFilteredByCurrency = false;
            bool isFilteredByCountry = false;
            bool isFilteredByDomain = false;
            bool isFilteredNoOnline = false;
            bool isFilteredBySigns = false;

            // An empty price selection skips every filter and is returned with its flags
            // untouched.
            if (availablePayments.Count > 0)
            {
                // currencyMatch, like domainMatch, countryMatch and onlineMatch below, becomes
                // true when a method is rejected, and only then does the filtered copy replace
                // availablePayments. Example: if one of three methods fails the currency check,
                // two remain and IsFilteredByCurrency is set; if all three pass, the original
                // collection is kept.
                if (cartCurrency != null)
                {
                    bool currencyMatch;

                    currencyMatch = false;
                    PaymentMethodCollection currencyMatchingPayments = new PaymentMethodCollection(core, "EnabledPaymentMethodsForCurrency");
                    currencyMatchingPayments.ManuallyFilled = true;

                    for (int i = 0; i < availablePayments.Count; i++)
                    {
                        PaymentMethod enabledPaymentMethod = availablePayments[i];

                        if (enabledPaymentMethod.IsEnabledForCurrency(cartCurrency))
                        {
                            currencyMatchingPayments.Add(enabledPaymentMethod);
                        }
                        else
                            currencyMatch = true;
                    }

                    if (currencyMatch)
                    {
                        isFilteredByCurrency = true;
                        availablePayments = currencyMatchingPayments;
                    }
                }

                // A null or empty domain skips this stage, just as a null currency skips the one
                // above and a null country skips the one below.
                if (!String.IsNullOrEmpty(domain))
                {
                    bool domainMatch;

                    domainMatch = false;
                    PaymentMethodCollection domainMatchingPayments = new PaymentMethodCollection(core, "EnabledPaymentMethodsForDomain");
                    domainMatchingPayments.ManuallyFilled = true;

                    for (int i = 0; i < availablePayments.Count; i++)
                    {
                        PaymentMethod enabledPaymentMethod = availablePayments[i];

                        if (enabledPaymentMethod.IsEnabledForDomain(domain))
                        {
                            domainMatchingPayments.Add(enabledPaymentMethod);
                        }
                        else
                            domainMatch = true;
                    }

                    if (domainMatch)
                    {
                        isFilteredByDomain = true;
                        availablePayments = domainMatchingPayments;
                    }
                }

                if (targetCountry != null)
                {
                    PaymentMethodCollection countryMatchingPayments = new PaymentMethodCollection(core, "OrderEnabledPaymentsForCountry");
                    countryMatchingPayments.ManuallyFilled = true;
                    bool countryMatch = false;

                    for (int i = 0; i < availablePayments.Count; i++)
                    {
                        PaymentMethod enabledPaymentMethod = availablePayments[i];

                        if (enabledPaymentMethod.IsEnabledForCountry(targetCountry))
                        {
                            countryMatchingPayments.Add(enabledPaymentMethod);
                        }
                        else
                            countryMatch = true;
                    }

                    if (countryMatch)
                    {
                        isFilteredByCountry = true;
                        availablePayments = countryMatchingPayments;
                    }
                }

                // When the cart forbids online payment, only methods that do not report themselves
                // as online payments survive.
                if (cart.IsOnlinePaymentDisabled)
                {
                    PaymentMethodCollection enabledPaymentMethods = new PaymentMethodCollection(core, "OrderEnabledPaymentsNoOnline");
                    enabledPaymentMethods.ManuallyFilled = true;
                    bool onlineMatch = false;

                    for (int i = 0; i < availablePayments.Count; i++)
                    {
                        PaymentMethod paymentMethod = availablePayments[i];

                        if (!paymentMethod.getIsOnlinePayment())
                        {
                            enabledPaymentMethods.Add(paymentMethod);
                        }
                        else
                            onlineMatch = true;
                    }

                    if (onlineMatch)
                    {
                        isFilteredNoOnline = true;
                        availablePayments = enabledPaymentMethods;
                    }
                }

                // Unlike the earlier stages, this copy is adopted through isFilteredBySigns, which
                // is set directly whenever a sign attribute rejects a method.
                PaymentMethodCollection paymentsForSigns = new PaymentMethodCollection(core, "PaymentsFilteredByProducts");
                paymentsForSigns.ManuallyFilled = true;

                for (int i = 0; i < availablePayments.Count; i++)
                {
                    PaymentMethod paymentMethod = availablePayments[i];

                    bool enabled = true;

                    if (paymentMethod.PaymentMethodMerchantAttrs.Count > 0)
                    {
                        // Attributes are looked up by name through the collection indexer, and the
                        // null checks treat a missing attribute as no restriction.
                        PaymentMethodMerchantAttrs disabledForSigns = paymentMethod.PaymentMethodMerchantAttrs["DisabledForSigns"];

                        if (disabledForSigns != null && !String.IsNullOrEmpty(disabledForSigns.Value))
                        {
                            string signStr = disabledForSigns.Value;

                            string[] signs = signStr.Split(';');

                            if (signs != null && signs.Length > 0)
                            {
                                bool containsSignedGoods = cart.ContainsGoodsWithSigns(signs);
                                if (containsSignedGoods)
                                {
                                    enabled = false;

                                    isFilteredBySigns = true;
                                }
                            }
                        }

                        PaymentMethodMerchantAttrs enabledForSigns = paymentMethod.PaymentMethodMerchantAttrs["EnabledForSigns"];
                        if (enabledForSigns != null)
                        {
                            string signStr = enabledForSigns.Value;

                            if (!String.IsNullOrEmpty(signStr))
                            {
                                string[] signs = signStr.Split(';');

                                if (signs != null && signs.Length > 0)
                                {
                                    // When EnabledForSigns has a value, the method is kept only if
                                    // the cart reports goods with the listed signs.
                                    enabled = false;
                                    bool containsSignedGoods = cart.ContainsGoodsWithSigns(signs);
                                    if (containsSignedGoods)
                                    {
                                        enabled = true;
                                    }
                                    else
                                        isFilteredBySigns = true;
                                }
                            }
                        }
                    }

                    if (enabled)
                        paymentsForSigns.Add(availablePayments[i]);
                }

                if (isFilteredBySigns)
                {
                    availablePayments = paymentsForSigns;
                }



                // The flags land on whichever collection survived, which is the original price
                // selection when no stage rejected anything.
                availablePayments.IsFilteredByCountry = isFilteredByCountry;
                availablePayments.IsFilteredByCurrency = isFilteredByCurrency;
                availablePayments.IsFilteredByDomain = isFilteredByDomain;
                availablePayments.IsFilteredNoOnline = isFilteredNoOnline;
                availablePayments.IsFilteredBySigns = isFilteredBySigns;
            }

            return availablePayments;
        }

        #endregion GetEnabledPayments

        /// <summary>
        /// Walks the delivery's payment combos in order and keeps each available payment a combo
        /// names by primary key. The result follows combo order, and combos that point at
        /// unavailable payments are skipped.
        /// </summary>
        internal static PaymentMethodCollection SelectEnabledPaymentsForDelivery(BusinessCore _BusinessCore, PaymentMethodCollection availablePayMethods, DeliveryMethod deliveryMethod)
        {
            PaymentMethodCollection selectedPayMethods = new PaymentMethodCollection(_BusinessCore, "SelectedPaymentMethodsForDelivery");
            selectedPayMethods.ManuallyFilled = true;
            for (int i = 0; i < deliveryMethod.PaymentDeliveryCombos.Count; i++)
            {
                PaymentDeliveryCombo paymentDeliveryCombo = deliveryMethod.PaymentDeliveryCombos[i];
                PaymentMethod payMethod = availablePayMethods.FindByPrimaryKey(paymentDeliveryCombo.IDPaymentMethod) as PaymentMethod;
                if (payMethod != null)
                    selectedPayMethods.Add(payMethod);
            }
            return selectedPayMethods;
        }
    }
}
