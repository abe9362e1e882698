using System;
using System.Collections.Generic;
using System.Linq;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.Designer.Modules.EETSettings
{
    /// <summary>
    /// Amounts for one sales report. All amounts and VAT sums are in the main currency after
    /// multiplying by the order's rate.
    /// </summary>
    public class CustomTransferData
    {
        // oduvodneni pouziti specialnich postupu
        public EnumEetTransferReason Reason { get; set; }

        // puvodni castka v hlavni mene
        public double OriginalAmount { get; set; }

        // nova hodnota castky
        public double NewPaidAmount { get; set; }

        // true => pouzijeme hodnoty AmountVAT1 AmountVAT2 AmountVAT3 AmountNoVAT v mene "hlavni"
        public bool UseVATData { get; set; }

        // hodnoty rozpadu castky na jednotliva VAT v mene "hlavni"
        public double AmountVAT1 { get; set; }
        public double AmountVAT2 { get; set; }
        public double AmountVAT3 { get; set; }
        public double AmountNoVAT { get; set; }

        // DPH v mene "hlavni"
        public double VAT1 { get; set; }
        public double VAT2 { get; set; }
        public double VAT3 { get; set; }

        // aktualni mena na objednavce
        public string OriginalCurrency { get; set; }

        // kurz k hlavni mene
        public double RateToMainCurrency { get; set; }

        /// <summary>
        /// Copies only the amounts and UseVATData; Reason, VAT1–VAT3, OriginalCurrency and
        /// RateToMainCurrency keep their current values.
        /// </summary>
        internal void Assign(CustomTransferData source)
        {
            this.OriginalAmount = source.OriginalAmount;
            this.NewPaidAmount = source.NewPaidAmount;
            this.UseVATData = source.UseVATData;
            this.AmountVAT1 = source.AmountVAT1;
            this.AmountVAT2 = source.AmountVAT2;
            this.AmountVAT3 = source.AmountVAT3;
            this.AmountNoVAT = source.AmountNoVAT;
        }

        public void FillValuesByOrder(BusinessCore core, double rateToMainCurrency, Order order)
        {
            OriginalCurrency = order.CurrencyTextCode;
            OriginalAmount = order.CustomerPriceAndPostagePackingWithVAT; // celkova castka
            RateToMainCurrency = rateToMainCurrency;
            // Example: an order total of 100 at rate 25.5 gives OriginalAmount 2550. NewPaidAmount
            // starts equal to it.
            OriginalAmount = order.CustomerPriceAndPostagePackingWithVAT * rateToMainCurrency;
            NewPaidAmount = OriginalAmount;

            // For a non-payer only UseVATData is set; the split and VAT fields keep whatever they
            // held before.
            if (core.PriceModule.IAmTaxPayer)
            {
                UseVATData = true;
                // Only the second reduced rate catches EdbItmNotExists. A failed lookup of the
                // standard or first reduced rate lets the exception leave the method, after the
                // total amounts are already set.
                VATRate vat_std = new VATRate(core, "VATRATE_STANDARD", core.UserSession.UserNest.IDNest, true);
                int idVATRateStd = vat_std.IDVATRate;
                AmountVAT1 = order.GetPriceSumWithoutVATForVATRate(idVATRateStd) * rateToMainCurrency; // base price w/o vat from standard vat
                VAT1 = order.GetVATSumForVATRate(idVATRateStd) * rateToMainCurrency; // price of vat

                VATRate vat_red = new VATRate(core, "VATRATE_REDUCED", core.UserSession.UserNest.IDNest, false);
                if (vat_red != null)
                {
                    int idVATRateRed = vat_red.IDVATRate;
                    AmountVAT2 = order.GetPriceSumWithoutVATForVATRate(idVATRateRed) * rateToMainCurrency; // price w/o vat
                    VAT2 = order.GetVATSumForVATRate(idVATRateRed) * rateToMainCurrency; // price of vat
                }
                
                try
                {
                    // Vat3 je v tomto projektu volitelne (uzivatel ho muze ale nemusi zadat)
                    VATRate vat_red2 = new VATRate(core, "VATRATE_REDUCED2", core.UserSession.UserNest.IDNest, false);
                    if (vat_red2 != null)
                    {
                        int idVATRateRed2 = vat_red2.IDVATRate;
                        AmountVAT3 = order.GetPriceSumWithoutVATForVATRate(idVATRateRed2) * rateToMainCurrency; // price w/o vat
                        VAT3 = order.GetVATSumForVATRate(idVATRateRed2) * rateToMainCurrency; // price of vat
                    }
                }
                catch (EdbItmNotExists)
                {
                    // Zeroed so a missing optional rate never keeps values from an earlier fill.
                    AmountVAT3 = 0.0;
                    VAT3 = 0.0;
                }

                AmountNoVAT = order.GetPriceWithNoVat() * rateToMainCurrency;
            }
            else
            {
                UseVATData = false; // VAT se neposila
            }
        }

        /// <summary>
        /// Naplni data pro operaci o trzbe podle dat objednavky a zadanych hodnot sazeb DPH.
        /// </summary>
        public void FillValuesByOrderEx(BusinessCore core, double rateToMainCurrency, Order order, Country vatCountry, double vatRate1, double vatRate2, double vatRate3)
        {
            OriginalCurrency = order.CurrencyTextCode;
            OriginalAmount = order.CustomerPriceAndPostagePackingWithVAT; // celkova castka
            RateToMainCurrency = rateToMainCurrency;
            OriginalAmount = order.CustomerPriceAndPostagePackingWithVAT * rateToMainCurrency;
            NewPaidAmount = OriginalAmount;

            if (core.PriceModule.IAmTaxPayer)
            {
                UseVATData = true;
                // Rates are matched by value for the given country, so all rate records with a
                // matching value are summed into one slot.
                int[] aVatRateIds = getIDVatRatesForValue(core, vatRate1, vatCountry);
                AmountVAT1 = order.GetPriceSumWithoutVATForVATRates(aVatRateIds, vatRate1) * rateToMainCurrency; // base price w/o vat from standard vat
                VAT1 = order.GetVATSumForVATRates(aVatRateIds, vatRate1) * rateToMainCurrency; // price of vat

                // -> dobrovolna sazba VAT2
                int[] aVatRateIdsVat2 = getIDVatRatesForValue(core, vatRate2, vatCountry);
                // When no rate matches, the slot is zeroed rather than keeping old values.
                if (aVatRateIdsVat2.Length > 0)
                {
                    AmountVAT2 = order.GetPriceSumWithoutVATForVATRates(aVatRateIdsVat2, vatRate2) * rateToMainCurrency;
                    VAT2 = order.GetVATSumForVATRates(aVatRateIdsVat2, vatRate2) * rateToMainCurrency;
                }
                else
                {
                    AmountVAT2 = 0.0;
                    VAT2 = 0.0;
                }

                // -> dobrovolna sazba VAT3
                int[] aVatRateIdsVat3 = getIDVatRatesForValue(core, vatRate3, vatCountry);
                if (aVatRateIdsVat3.Length > 0)
                {
                    AmountVAT3 = order.GetPriceSumWithoutVATForVATRates(aVatRateIdsVat3, vatRate3) * rateToMainCurrency;
                    VAT3 = order.GetVATSumForVATRates(aVatRateIdsVat3, vatRate3) * rateToMainCurrency;
                }
                else
                {
                    AmountVAT3 = 0.0;
                    VAT3 = 0.0;
                }

                AmountNoVAT = order.GetPriceWithNoVat() * rateToMainCurrency;
            }
            else
            {
                UseVATData = false; // VAT se neposila
            }
        }

        /// <summary>
        /// Najde identifikatory sazeb DPH na zaklade hodnoty DPH.
        /// Projdou se vsechny sazby a jejich hodnoty pro zadanou zemi se porovnaji
        /// s predanou hodnotou sazby DPH.
        /// </summary>
        private int[] getIDVatRatesForValue(BusinessCore core, double vatRateValue, Country vatCountry)
        {
            // Rates with no entry for the country are skipped. When nothing matches, the result is
            // an empty array, not null.
            List<int> retRates = new List<int>(); // list of idvatrates

            VATRateCollection vatRates = core.GetVatRates();
            for (int i = 0; i < vatRates.Count; i++)
            {
                VATRate vatRate = vatRates[i];
                CountryVATRate vatRateCntr = vatRate.CountryVATRates.FindValueByCountry(vatCountry.IDCountry);
                if (vatRateCntr != null && compareRateValue(vatRateCntr.Rate, vatRateValue) == 0)
                {
                    // sazba odpovida dane zemi a odpovida zadane hodnote sazby DPH
                    // -> pridame ji do seznamu
                    retRates.Add(vatRate.IDVATRate);
                }
            }

            return retRates.ToArray();
        }

        /// <summary>
        /// Porovna dve zadane hodnoty a vrati 0 pokud se lisi o mene nez 0.5.
        /// </summary>
        private int compareRateValue(double rate1, double rate2)
        {
            // The tolerance is 0.5 percentage points. 20.6 matches 21 (difference 0.4), but 20.5
            // does not (difference exactly 0.5). Stored rates closer than 0.5 to each other will
            // match the same value.
            if (Math.Abs(rate1 - rate2) < 0.5)
                return 0;
            else if (rate1 > rate2)
                return 1;
            return -1;
        }

        /// <summary>
        /// Computed again on each read from the current amounts.
        /// </summary>
        public bool AutoVatEnabled => isAutoVatEnabled();

        /// <summary>
        /// Zjisti, zda je nenulova nejvyse jedna z hodnot AmountNoVAT, AmountVAT1, AmountVAT2, AmountVAT3
        /// </summary>
        private bool isAutoVatEnabled()
        {
            // All amounts zero also gives true. Only AmountVAT1 set gives true, while AmountVAT1
            // plus AmountNoVAT gives false.
            int retSum = 0;
            if (AmountVAT1 != 0.0)
                retSum++;
            if (AmountVAT2 != 0.0)
                retSum++;
            if (AmountVAT3 != 0.0)
                retSum++;
            if (AmountNoVAT != 0.0)
                retSum++;

            return retSum <= 1;
        }
    }
}
