/*
 * Holds a price as a pair of amounts, without VAT and with VAT, plus the currency and country VAT
 * rate they are expressed in, and keeps the two amounts consistent as the price is converted,
 * combined and rounded. A side that has no amount holds the DBEngine.UNDEFINED_INT_VALUE sentinel,
 * and most methods skip or fill in such a side rather than compute with it. CalculatePricesForVat
 * is the hub: conversion, comparison, addition, subtraction, discounting and rounding call it to
 * derive the missing side from the known one at a given VAT rate. Two business settings can make
 * it derive a side through the stored VAT rate first and then call itself once, guarded by a
 * reentrancy counter. CalcDiscount is a CalcPrice that also remembers the Discount it was built
 * from, and ApplyDiscount produces one as a negative amount.
 */
using System;
using System.Reflection;

using LoB = Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.Modules.PriceModule
{
    /// <summary>
    /// The amounts are doubles, and the IsAdjusted flags mark amounts that RoundPrice leaves
    /// unrounded.
    /// </summary>
    public class CalcPrice : IInShopItem
    {

        /// <summary>
        /// Resolves a dotted property path starting from this price, so "Currency.IDCurrency"
        /// yields this.Currency.IDCurrency. If the path is empty, or any segment cannot be read or
        /// yields null, the result is null.
        /// </summary>
        public object GetValue(string Name)
        {
            char[] separator = { '.' };
            string[] split = Name.Split(separator, System.StringSplitOptions.RemoveEmptyEntries);


            string cur = String.Empty;
           
            object ret = this;
            object parent = null;
            for(int i = 0;i<split.Length;i++)
            {
                cur = split[i].Trim();
                // parent holds the value of the segment just read, so it is both the loop's result
                // and its stop signal.
                parent = GetObject(ret,cur);

                if( parent == null)
                    break;

                ret = parent;


            }
            return parent;
            
        }

        /// <summary>
        /// Reads one public instance property by name, ignoring case, and returns null when it is
        /// missing, write-only or throws on read.
        /// </summary>
        object GetObject(object parentObject, string name)
        {
          
            object ret = null;
            try
            {
                Type type = parentObject.GetType();
                PropertyInfo pi = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase );
                if( pi!= null && pi.CanRead)
                    ret = pi.GetValue(parentObject, null);


	        }
	        catch (System.Exception)
	        {
                
	        }
            return ret;

        }


        /// <summary>
        /// Reentrancy counter for the self-recursive recalculation in CalculatePricesForVat and
        /// RoundPrice, where any value above zero means a recalculation is already in progress.
        /// </summary>
        private int _recalcPriceLock = 0;

        private double _Value;
        public double Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        private double _ValueWithVat;
        public double ValueWithVat
        {
            get { return _ValueWithVat; }
            set { _ValueWithVat = value; }
        }

        private LoB.Currency _Currency;
        public LoB.Currency Currency
        {
            get { return _Currency; }
        }

        private LoB.CountryVATRate _CountryVatRate;
        public LoB.CountryVATRate CountryVatRate
        {
            get { return _CountryVatRate; }
            set { _CountryVatRate = value; }
        }

        /// <summary>
        /// WasGiven flags are set only by the Price constructor. IsCalculated flags mark amounts
        /// produced by currency exchange or VAT derivation rather than given.
        /// </summary>
        public bool WasGivenValue { get; set; }
        public bool WasGivenValueWithVat { get; set; }
        public bool IsCalculatedValue { get; set; }
        public bool IsCalculatedValueWithVat { get; set; }
        public bool IsAdjustedValue { get; set; }
        public bool IsAdjustedValueWithVat { get; set; }
        /// <summary>
        /// Default DateTime.MinValue means no expiry. Add keeps the earliest set value and
        /// ApplyDiscount shortens it to a discount's future start.
        /// </summary>
        public DateTime ValidTo { get; set; }

        /// <summary>
        /// Compares both amounts exactly as doubles. Currency IDs are compared only when both
        /// prices have a currency. VAT rate, flags and ValidTo are not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is CalcPrice)
            {
                CalcPrice inPrice = obj as CalcPrice;

                return (inPrice.Value == this.Value)
                    && (inPrice.ValueWithVat == this.ValueWithVat)
                    && ((inPrice.Currency != null && this.Currency != null ) ? inPrice.Currency.IDCurrency == this.Currency.IDCurrency : true);
            }
            else
            {
                return false;
            }
        }

        private BusinessCore _BusinessCore;


        /// <summary>
        /// Leaves both amounts at 0 and every flag false; callers such as Copy and GetEmpty set
        /// them afterwards.
        /// </summary>
        public CalcPrice(BusinessCore inBusinessCore, Currency inCurrency, CountryVATRate inCountryVatRate)
        
        {
            _BusinessCore = inBusinessCore;
            _Currency = inCurrency;
            _CountryVatRate = inCountryVatRate;
        }

        /// <summary>
        /// Takes both amounts from a stored Price, reusing the module's active or default Currency
        /// instance when the ID matches, so later ID comparisons and rates use that object. A null
        /// price gives zero amounts in the active currency.
        /// </summary>
        public CalcPrice(BusinessCore inBusinessCore, Price inPrice, CountryVATRate inCountryVatRate)
        {
            if (inPrice != null)
            {
                _Value = inPrice.Value;
                _ValueWithVat = inPrice.ValueWithVat;

                // An amount counts as given only when it is above the undefined sentinel.
                WasGivenValue = (_Value > DBEngine.UNDEFINED_INT_VALUE);
                WasGivenValueWithVat = (_ValueWithVat > DBEngine.UNDEFINED_INT_VALUE);

                if (inBusinessCore.PriceModule.ActiveCurrency.IDCurrency == inPrice.IDCurrency)
                {
                    _Currency = inBusinessCore.PriceModule.ActiveCurrency;
                }
                else if (inBusinessCore.PriceModule.DefaultCurrency.IDCurrency == inPrice.IDCurrency)
                {
                    _Currency = inBusinessCore.PriceModule.DefaultCurrency;
                }
                else
                {
                    _Currency = inPrice.Currency;
                }
            }
            else
            {
                _Value = 0;
                _ValueWithVat = 0;
                WasGivenValue = false;
                WasGivenValueWithVat = false;
                _Currency = inBusinessCore.PriceModule.ActiveCurrency;
            }


            _CountryVatRate = inCountryVatRate;

            _BusinessCore = inBusinessCore;
        }

        /// <summary>
        /// The copy refers to the same Currency and CountryVATRate objects, which is why callers
        /// copy before converting another price: ExchangeCurrency and CalculatePricesForVat only
        /// swap those references and do not change the shared objects.
        /// </summary>
        public CalcPrice Copy()
        {
            CalcPrice newCalcPrice = new CalcPrice(_BusinessCore, _Currency, _CountryVatRate);
            newCalcPrice.Value = this.Value;
            newCalcPrice.ValueWithVat = this.ValueWithVat;
            newCalcPrice.IsAdjustedValue = this.IsAdjustedValue;
            newCalcPrice.IsAdjustedValueWithVat = this.IsAdjustedValueWithVat;
            newCalcPrice.IsCalculatedValue = this.IsCalculatedValue;
            newCalcPrice.IsCalculatedValueWithVat = this.IsCalculatedValueWithVat;
            newCalcPrice.WasGivenValue = this.WasGivenValue;
            newCalcPrice.WasGivenValueWithVat = this.WasGivenValueWithVat;
            newCalcPrice.ValidTo = this.ValidTo;

            return newCalcPrice;
        }

        /// <summary>
        /// Same currency and VAT rate, with zero amounts, false flags and no ValidTo.
        /// </summary>
        public CalcPrice GetEmpty()
        {
            CalcPrice newCalcPrice = new CalcPrice(_BusinessCore, _Currency, _CountryVatRate);

            return newCalcPrice;
        }

        /// <summary>
        /// Converts both defined amounts through each currency's rate to the root currency, rounded
        /// to three decimals. An undefined rate counts as 1.0. Example: oldRate 25, newRate 1,
        /// Value 4 gives 4 * 25 / 1 = 100.
        /// </summary>
        public void ExchangeCurrency(Currency inCurrency)
        {
            if (Currency.IDCurrency != inCurrency.IDCurrency)
            {

                double oldRate = Currency.GetRootCurrencyExchangeRate() == DBEngine.UNDEFINED_INT_VALUE ? 1.0 : Currency.GetRootCurrencyExchangeRate();
                double newRate = inCurrency.GetRootCurrencyExchangeRate() == DBEngine.UNDEFINED_INT_VALUE ? 1.0 : inCurrency.GetRootCurrencyExchangeRate();
                           
                             
                if (Value != DBEngine.UNDEFINED_INT_VALUE )
                    Value = System.Math.Round(Value * oldRate / newRate * 1000) / 1000;

                if (ValueWithVat != DBEngine.UNDEFINED_INT_VALUE)
                    ValueWithVat = System.Math.Round(ValueWithVat * oldRate / newRate * 1000) / 1000;


                _Currency = inCurrency;

                // Amounts count as calculated only when the conversion changed them; a ratio of
                // exactly 1 keeps the flags.
                if (oldRate / newRate != 1)
                {
                    IsCalculatedValue = true;
                    IsCalculatedValueWithVat = true;
                }
            }
        }

        /// <summary>
        /// Static form of the conversion for a bare amount; same currencies return the amount
        /// unchanged and an undefined amount stays undefined.
        /// </summary>
        public static double ExchangeCurrency(Currency OldCurrency, Currency NewCurrency, double Price)
        {
            if (OldCurrency.IDCurrency != NewCurrency.IDCurrency)
            {
                double ret = DBEngine.UNDEFINED_INT_VALUE;
                double oldRate = OldCurrency.GetRootCurrencyExchangeRate() == DBEngine.UNDEFINED_INT_VALUE ? 1.0 : OldCurrency.GetRootCurrencyExchangeRate();
                double newRate = NewCurrency.GetRootCurrencyExchangeRate() == DBEngine.UNDEFINED_INT_VALUE ? 1.0 : NewCurrency.GetRootCurrencyExchangeRate();


                if (Price != DBEngine.UNDEFINED_INT_VALUE)
                    ret = System.Math.Round(Price * oldRate / newRate * 1000.0) / 1000.0;

                return ret;
            }
            return Price;
        }

        /// <summary>
        /// Divides by Rate and rounds to three decimals, e.g. 100 at Rate 4 gives 25; an undefined
        /// Price stays undefined.
        /// </summary>
        public static double ExchangeCurrency(double Price, double Rate)
        {
            double ret = DBEngine.UNDEFINED_INT_VALUE;
            if (Price != DBEngine.UNDEFINED_INT_VALUE)
                ret = System.Math.Round(Price / Rate * 1000.0) / 1000.0;

            return ret;
        }

        /// <summary>
        /// Turns a discount into a negative CalcDiscount in this price's currency and VAT terms. A
        /// null or invalid discount gives null.
        /// </summary>
        public CalcDiscount ApplyDiscount(Discount inDiscount, CountryVATRate DefaultCountryVatRate)
        {
            CalcDiscount ret = null;

            if (inDiscount != null)
            {
                if (inDiscount.IsValidDiscount())
                {
                    // An absolute discount is defined in the default currency at the given default
                    // VAT rate, so it is negated there, its missing VAT side filled at this
                    // price's VAT rate, then converted into this price's currency.
                    if (inDiscount.IsAbsolute)
                    {
                        ret = new CalcDiscount(_BusinessCore, _BusinessCore.PriceModule.DefaultCurrency, DefaultCountryVatRate, inDiscount);
                        ret.ValidTo = inDiscount.ValidThru;
                        // If the discount starts in the future, before its end, the result expires
                        // when it starts, so it is recalculated then.
                        if (inDiscount.ValidSince > DBEngine.DATETIME_NULL_VALUE)
                        {
                            if (inDiscount.ValidSince > DateTime.Now)
                            {
                                if (inDiscount.ValidSince < ret.ValidTo)
                                    ret.ValidTo = inDiscount.ValidSince;
                            }
                        }

                        // Writes the field directly so the undefined sentinel survives rather than
                        // being negated.
                        ret._Value = inDiscount.Value == DBEngine.UNDEFINED_INT_VALUE ? DBEngine.UNDEFINED_INT_VALUE : -inDiscount.Value;
                        ret.ValueWithVat = inDiscount.ValueWithVat == DBEngine.UNDEFINED_INT_VALUE ? DBEngine.UNDEFINED_INT_VALUE : -inDiscount.ValueWithVat;

                        ret.CalculatePricesForVat(_CountryVatRate);
                        ret.ExchangeCurrency(_Currency);

                    }
                    else
                    {
                        // A percentage discount already shares this price's currency and VAT rate,
                        // so each side is this price's amount times the percentage, negated.
                        // Example: Value 200 at 15 gives -(200 * 0.15) = -30.
                        ret = new CalcDiscount(_BusinessCore, _Currency, _CountryVatRate, inDiscount);
                        ret.ValidTo = inDiscount.ValidThru;
                        if (inDiscount.ValidSince > DBEngine.DATETIME_NULL_VALUE)
                        {
                            if (inDiscount.ValidSince > DateTime.Now)
                            {
                                if (inDiscount.ValidSince < ret.ValidTo)
                                    ret.ValidTo = inDiscount.ValidSince;
                            }
                        }


                        // Both sides use inDiscount.Value as the percentage; a side undefined on
                        // this price stays at the new discount's default 0.
                        if (Value != DBEngine.UNDEFINED_INT_VALUE)
                            ret.Value = -(Value * (inDiscount.Value * 0.01));

                        if (ValueWithVat != DBEngine.UNDEFINED_INT_VALUE)
                            ret.ValueWithVat = -(ValueWithVat * (inDiscount.Value * 0.01));
                    }

                }
            }
            else
                ret = null;

            return ret;
        }
    
        /// <summary>
        /// The counter lets nested lock and unlock calls balance, and UnlockRecalcPrice never takes
        /// it below zero.
        /// </summary>
        internal bool isRecalcPriceLocked()
        {
            return _recalcPriceLock > 0;
        }

        internal void LockRecalcPrice()
        {
            _recalcPriceLock++;
        }

        internal void UnlockRecalcPrice()
        {
            if (_recalcPriceLock > 0)
                _recalcPriceLock--;
        }

        /// <summary>
        /// Fills the undefined side from the defined one at inCountryVatRate, or rescales the
        /// with-VAT side when the rate differs from the stored one, then stores inCountryVatRate.
        /// If both sides are undefined only the rate is replaced.
        /// </summary>
        public void CalculatePricesForVat(CountryVATRate inCountryVatRate)
        {
            CountryVATRate curVat = inCountryVatRate;

            if (_Value != DBEngine.UNDEFINED_INT_VALUE)
            {
                System.Boolean recalcPriceLocked = false;

                // With this setting the with-VAT amount is computed at the stored rate, not the
                // requested one, and a later pass rederives the net amount for the requested rate.
                if (_BusinessCore.PriceModule.UseDefCountryForPriceWithVatFromPriceWithoutVat)
                {
                    curVat = _CountryVatRate;
                    recalcPriceLocked = true;
                }


                if (curVat == null)
                {
                    if (_ValueWithVat == DBEngine.UNDEFINED_INT_VALUE)
                    {
                        _ValueWithVat = _Value;
                        IsAdjustedValueWithVat = IsAdjustedValue;
                    }
                }
                else
                {

                    if (_ValueWithVat == DBEngine.UNDEFINED_INT_VALUE)
                    {
                        // Example: net 100 at rate 21 gives 100 * 1.21 = 121. The derived amount
                        // no longer counts as adjusted unless VAT left it unchanged.
                        _ValueWithVat = _Value * (1.0 + curVat.Rate * 0.01);

                        if (_ValueWithVat != _Value)
                            IsAdjustedValueWithVat = false;
                        else
                            IsAdjustedValueWithVat = IsAdjustedValue;

                        IsCalculatedValueWithVat = true;
                    }
                    else
                    {

                        if ((CountryVatRate == null
                                    || CountryVatRate.IDVATRate != curVat.IDVATRate
                                    || CountryVatRate.Rate != curVat.Rate)
                                || _ValueWithVat == DBEngine.UNDEFINED_INT_VALUE
                           )
                        {

                            // Ratio of the new to the old VAT factor. Example: stored 20%, new
                            // 10%, with VAT 120 becomes 120 * 1.10 / 1.20 = 110.
                            double newValue = (1.0 + curVat.Rate * 0.01) / (1.0 + (CountryVatRate == null ? 0.0 : CountryVatRate.Rate * 0.01));
                            if (!_BusinessCore.PriceModule.UseDefCountryForPriceWithVatFromPriceWithoutVat)
                            {
                                _ValueWithVat *= newValue;
                            }
                            else
                            {
                                _Value /= newValue;
                            }

                        }

                        if (_ValueWithVat != _Value)
                            IsAdjustedValueWithVat = false;
                        else
                            IsAdjustedValueWithVat = IsAdjustedValue;

                    }
                }

                // Second pass: the net amount is discarded and rederived from the with-VAT amount,
                // which takes the else branch below. _CountryVatRate still holds the old rate
                // here, since it is replaced only at the end. Example: net 100 at stored 20% gives
                // 120, then at requested 10% net becomes 120 / 1.10, about 109.09. The lock stops
                // a third pass.
                if (recalcPriceLocked)
                {
                    if (!isRecalcPriceLocked())
                    {
                        _Value = DBEngine.UNDEFINED_INT_VALUE;
                        LockRecalcPrice();
                        try
                        {
                            CalculatePricesForVat(inCountryVatRate);
                        }
                        finally
                        {
                            UnlockRecalcPrice();
                        }
                    }
                }

            }
            else
            {

                if (_ValueWithVat != DBEngine.UNDEFINED_INT_VALUE)
                {
                    System.Boolean recalcPriceLocked = false;
                    if (_BusinessCore.PriceModule.UseDefCountryForPriceWithoutVatFromPriceWithVat)
                    {
                        curVat = _CountryVatRate;
                        recalcPriceLocked = true;
                    }


                    // When deriving net from gross, a null requested rate falls back to the stored
                    // rate before giving up and copying the amount.
                    if (curVat == null)
                        curVat = _CountryVatRate;
                  

                    if (curVat == null)
                    {
                        _Value = _ValueWithVat;
                        IsAdjustedValue = IsAdjustedValueWithVat;
                    }
                    else
                    {
                        // Example: with VAT 121 at rate 21 gives net 121 / 1.21 = 100.
                        _Value = _ValueWithVat / (1.0 + curVat.Rate * 0.01);
                        if (_Value != _ValueWithVat)
                            IsAdjustedValue = false;
                        else
                            IsAdjustedValue = IsAdjustedValueWithVat;
                        
                        IsCalculatedValue = true;
                    }

                    // Mirror of the pass above: the net amount came from the stored rate, so the
                    // with-VAT amount is cleared and rederived, at the requested rate unless the
                    // other setting also applies. Example: 120 at stored 20% gives net 100, then
                    // at 10% with VAT becomes 110.
                    if (recalcPriceLocked)
                    {

                        if (!isRecalcPriceLocked())
                        {
                            LockRecalcPrice();
                            try
                            {
                                _ValueWithVat = DBEngine.UNDEFINED_INT_VALUE;
                                CalculatePricesForVat(inCountryVatRate);
                            }
                            finally
                            {
                                UnlockRecalcPrice();
                            }

                        }
                    }
                }
            }

            _CountryVatRate = inCountryVatRate;
            // A null rate is replaced by the rate of the module's active VAT country, so later
            // calls see a non-null stored rate.
            if (_CountryVatRate == null)
                _CountryVatRate = new CountryVATRate(_BusinessCore, _BusinessCore.PriceModule.ActiveVatCountry);
        }

        /// <summary>
        /// Net difference after bringing a copy of the other price into this price's currency and
        /// VAT rate; positive when this price is higher. The argument is not changed.
        /// </summary>
        public double ComparePrice(CalcPrice inPrice)
        {
            CalcPrice tmpPrice = inPrice.Copy();
            tmpPrice.ExchangeCurrency(_Currency);
            tmpPrice.CalculatePricesForVat(this.CountryVatRate);

            return this.Value - tmpPrice.Value;
        }

        /// <summary>
        /// Only acts when the stored rate has a country differing from inCountry; the rate with the
        /// same VAT-rate ID is looked up in the new country and applied.
        /// </summary>
        public void CalculatePriceForCountry(Country inCountry)
        {
            if (_CountryVatRate != null && _CountryVatRate.Country != null && !_CountryVatRate.Country.Compare(inCountry))
            {
                CountryVATRate newCountryVatRate = inCountry.CountryVATRates.FindValueByVATRate(_CountryVatRate.IDVATRate);
                CalculatePricesForVat(newCountryVatRate);
            }
        }

        /// <summary>
        /// Undefined sides stay undefined rather than being multiplied.
        /// </summary>
        public void Multiply(double Multiplier)
        {
            if (_Value != DBEngine.UNDEFINED_INT_VALUE)
                this.Value = this.Value * Multiplier;

            if (_ValueWithVat != DBEngine.UNDEFINED_INT_VALUE)
                this.ValueWithVat = this.ValueWithVat * Multiplier;
        }

        /// <summary>
        /// RoundValue treats every value but CEILING and FLOOR as ordinary rounding, NOROUND
        /// included, while RoundValueEx leaves NOROUND unchanged.
        /// </summary>
        public enum EnumRoundType
        {
            CEILING = 1,
            FLOOR = 2,
            ROUND = 3,
            NOROUND = 0
        };

        /// <summary>
        /// Compared as ints against PriceCalculationLevel.RoundingType in RoundPrice.
        /// </summary>
        public enum EnumRounding
        {
            NOTROUNDING = 0,
            PRODUCTROUNDING = 1,
            ORDERROUNDING = 2,
            FINALORDERROUNDING = 3
        };

        public void RoundPrice(bool isProductPrice, EnumRoundType roundType)
        {
            this.RoundPrice(isProductPrice, roundType, null);
        }

        /// <summary>
        /// Rounds each non-adjusted side to the currency's product or order step. With
        /// AlwaysRecalcPriceWithoutVatFromPriceWithVat and a nonzero VAT rate, the net side is then
        /// rederived from the rounded with-VAT side and kept to four decimals.
        /// </summary>
        public void RoundPrice(bool isProductPrice, EnumRoundType roundType, CalcLog calcLog)
        {
            double Rounding = isProductPrice ? _Currency.RoundProductPrice : _Currency.RoundOrderPrice;

            if (!this.IsAdjustedValue)
                _Value = RoundValue(_Value, roundType, Rounding);

            if (!this.IsAdjustedValueWithVat)
            {
                double roundedValue;
                double diff;

                roundedValue = RoundValue(_ValueWithVat, roundType, Rounding);
                diff = _ValueWithVat - roundedValue;

                _ValueWithVat = roundedValue;

                if (_BusinessCore.PriceModule.AlwaysRecalcPriceWithoutVatFromPriceWithVat 
                    && _CountryVatRate != null 
                    && _CountryVatRate.Rate != DBEngine.UNDEFINED_INT_VALUE 
                    && _CountryVatRate.Rate != 0)
                {

                    // Holding the lock also keeps CalculatePricesForVat from starting its own
                    // second pass. Example: with VAT 121.004, step 0.01, rate 21 gives 121.00 and
                    // a net amount of 100.0000.
                    if (!isRecalcPriceLocked()) {
                        LockRecalcPrice();
                        try
                        {
                            _Value = DBEngine.UNDEFINED_INT_VALUE;
                            CalculatePricesForVat(_CountryVatRate);
                            _Value = RoundValue(_Value, roundType, 0.0001);

                            if (calcLog != null)
                                calcLog.Add(new LogItem("RoundPrice: PriceWithoutVat recalculated from rounded PriceWithVat, new Value: " + _Value.ToString()));

                        } finally {
                            UnlockRecalcPrice();
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Static rounding of a bare amount to the currency's product or order step.
        /// </summary>
        public static double RoundPrice(bool isProductPrice, 
            EnumRoundType roundType, 
            Currency currency, 
            double Value)
        {
            double Rounding =  isProductPrice ? currency.RoundProductPrice : currency.RoundOrderPrice;

            return RoundValue(Value, roundType, Rounding);

        }

        /// <summary>
        /// PRODUCTROUNDING uses the product step, ORDERROUNDING and FINALORDERROUNDING the order
        /// step, and NOTROUNDING or any other value leaves the price unrounded.
        /// </summary>
        public void RoundPrice(EnumRoundType roundType,PriceCalculationLevel calcLevel)
        {
            switch (calcLevel.RoundingType)
            { 
                case (int)EnumRounding.PRODUCTROUNDING:
                    this.RoundPrice(true,  roundType);
                    break;
                case (int)EnumRounding.ORDERROUNDING:
                    this.RoundPrice(false, roundType);
                    break;
                case (int)EnumRounding.FINALORDERROUNDING:
                    this.RoundPrice(false,roundType);
                    break;
            }

        }

        /// <summary>
        /// Adds raw amounts, taking the addend as the whole amount when a side was undefined. An
        /// adjusted side loses that flag when the addend has a finer decimal order. Example: Value
        /// 10 has order 1 and 0.5 has order -1, so adding 0.5 clears IsAdjustedValue.
        /// </summary>
        public void AddValues(double value, double valueWithVat)
        {
            if (value != DBEngine.UNDEFINED_INT_VALUE)
            {
                if (Value != DBEngine.UNDEFINED_INT_VALUE)
                {
                    if (IsAdjustedValue)
                    {
                        double oldOrder = getRoundingOrder(Value);
                        double newOrder = getRoundingOrder(value);
                        if (newOrder < oldOrder)
                            IsAdjustedValue = false;
                    }
                }

                if (Value != DBEngine.UNDEFINED_INT_VALUE)
                    Value += value;
                else
                    Value = value;
            }

            if (valueWithVat != DBEngine.UNDEFINED_INT_VALUE)
            {
                if (ValueWithVat != DBEngine.UNDEFINED_INT_VALUE)
                {
                    if (IsAdjustedValueWithVat)
                    {
                        double oldOrder = getRoundingOrder(ValueWithVat);
                        double newOrder = getRoundingOrder(valueWithVat);
                        if (newOrder < oldOrder)
                            IsAdjustedValueWithVat = false;
                    }
                }


                if (ValueWithVat != DBEngine.UNDEFINED_INT_VALUE)
                    ValueWithVat += valueWithVat;
                else
                    ValueWithVat = valueWithVat;
            }
        }

        /// <summary>
        /// Returns the with-VAT amount rounded to the currency step without changing the price.
        /// </summary>
        public double RoundPriceWithValue(bool isProductPrice, EnumRoundType roundType)
        {
            double Rounding;

            Rounding = isProductPrice ? _Currency.RoundProductPrice : _Currency.RoundOrderPrice;

            return RoundValue(_ValueWithVat, roundType, Rounding);
        }

        private static double frac(double value)
        {
            return value - System.Math.Truncate(value);
        }

        /// <summary>
        /// Decimal order of a value, capped by maxOrder 5: minus the count of decimal places for
        /// fractions, otherwise the count of trailing zeros. Zero returns int.MaxValue, so adding
        /// to zero never clears an adjusted flag.
        /// </summary>
        private static int getRoundingOrder(double value)
        {
            return getRoundingOrder(value, 5);
        }

        private static int getRoundingOrder(double value, int maxOrder)
        {
            if (value == 0)
                return int.MaxValue;

            double s = frac(value);
            double v = value;
            int ret = 0;

            if (s != 0)
            {
                // Example: 0.25 scales to 2.5 and then 25, returning -2. The loop stops after six
                // steps, returning at most -6.
                while (s != 0)
                {
                    ret++;
                    v *= 10;
                    s = frac(v);
                    if (ret > maxOrder)
                    {
                        break;
                    }

                }
                return -ret;
            }
            else
            {
                // Example: 300 divides to 30 and 3 without a fraction, then 0.3 ends the loop,
                // returning 2.
                while (s == 0)
                {
                    v /= 10;
                    s = frac(v);
                    if (s == 0)
                        ret++;

                    if (ret > maxOrder)
                    {
                        break;
                    }


                }
                return ret;
            }
            
            
        }

        /// <summary>
        /// Rounds to a multiple of Rounding; undefined values and a step of zero or less pass
        /// through. Example: 12.34 with step 0.05 gives 246.8, rounded to 247, so 12.35.
        /// </summary>
        public static double RoundValue(
            double inValue, EnumRoundType roundType, 
            double Rounding)
        {
            double ret = inValue;

            if (ret != DBEngine.UNDEFINED_INT_VALUE && Rounding > 0)
            {
                switch (roundType)
                {
                    case EnumRoundType.CEILING:

                        // The tiny offset keeps a quotient that floating point puts just above a
                        // whole number from rounding up a step; FLOOR uses the same offset the
                        // other way.
                        ret = (System.Math.Ceiling((ret / Rounding) - 0.000000000001) * Rounding);
                        break;
                    case EnumRoundType.FLOOR:
                        ret = (System.Math.Floor((ret / Rounding) + 0.000000000001) * Rounding);
                        break;
                    default:

                        double rv;

                        rv = inValue / Rounding;
                        ret = System.Math.Round(rv, MidpointRounding.AwayFromZero) * Rounding;  
                        break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Same rounding, but when the quotient fits the decimal range it multiplies back in
        /// decimal, so a result such as 247 * 0.05 comes out as 12.35 without double multiplication
        /// error.
        /// </summary>
        public static double RoundValueEx(
            double inValue, EnumRoundType roundType,
            double Rounding)
        {
            double ret = inValue;

            if (ret != DBEngine.UNDEFINED_INT_VALUE && Rounding > 0)
            {
                

                double divVal = (ret / Rounding);

                // The bounds are decimal's largest value, so the casts below cannot overflow;
                // larger quotients use plain double arithmetic.
                if (divVal <= (double)79228162514264337593543950335M  && divVal >= (double)-79228162514264337593543950335M)
                {
                    switch (roundType)
                    {
                        case EnumRoundType.CEILING:
                            double help = (divVal - 0.000000000005);
                            ret = (double)((decimal)System.Math.Ceiling(help) * (decimal)Rounding);
                            break;
                        case EnumRoundType.FLOOR:
                            ret = (double)((decimal)System.Math.Floor(divVal +  0.000000000001)* (decimal)Rounding);
                            break;
                        case EnumRoundType.ROUND:

                            ret = (double)((decimal)System.Math.Round(divVal, 0, MidpointRounding.AwayFromZero) * (decimal)Rounding);
                            break;
                    }
                }
                else
                {
                    switch (roundType)
                    {
                        case EnumRoundType.CEILING:
                            
                            ret = (System.Math.Ceiling((divVal)) * Rounding);
                            break;
                        case EnumRoundType.FLOOR:
                            ret = (System.Math.Floor((divVal )) * Rounding);
                            break;
                        case EnumRoundType.ROUND:

                            ret = (System.Math.Round(divVal, 0, MidpointRounding.AwayFromZero) * Rounding);
                            break;
                    }

                }


            }
            return ret;
        }

	    /// <summary>
	    /// Brings a copy of the other price into this currency and VAT rate, then subtracts side by
	    /// side. An undefined side here takes the other's value, and an undefined side there is
	    /// skipped.
	    /// </summary>
	    public void Minus(CalcPrice inPrice)
   	    {
            if (inPrice != null)
            {
                CalcPrice tmpPrice = inPrice.Copy();

                tmpPrice.ExchangeCurrency(_Currency);
                tmpPrice.CalculatePricesForVat(_CountryVatRate);

                if (_Value == DBEngine.UNDEFINED_INT_VALUE)
                    _Value = tmpPrice._Value;
                else
                    if (tmpPrice.Value != DBEngine.UNDEFINED_INT_VALUE)
                        _Value = _Value - tmpPrice.Value;

                if (_ValueWithVat == DBEngine.UNDEFINED_INT_VALUE)
                    _ValueWithVat = tmpPrice.ValueWithVat;
                else
                    if (tmpPrice._ValueWithVat != DBEngine.UNDEFINED_INT_VALUE)
                        _ValueWithVat = _ValueWithVat - tmpPrice.ValueWithVat;

            }
        }

	
	    /// <summary>
	    /// Unlike Minus, the copy keeps its own VAT rate and only has its missing side filled, so
	    /// the with-VAT amounts are added at their own rates.
	    /// </summary>
	    public void Add(CalcPrice inPrice)
   	    {
            if (inPrice != null)
            {
                CalcPrice tmpPrice = inPrice.Copy();
                tmpPrice.ExchangeCurrency(_Currency);
                tmpPrice.CalculatePricesForVat(tmpPrice.CountryVatRate);

                if (_Value == DBEngine.UNDEFINED_INT_VALUE)
                    _Value = tmpPrice._Value;
                else
                    if (tmpPrice.Value != DBEngine.UNDEFINED_INT_VALUE)
                        _Value = _Value + tmpPrice.Value;

                if (_ValueWithVat == DBEngine.UNDEFINED_INT_VALUE)
                    _ValueWithVat = tmpPrice.ValueWithVat;
                else
                    if (tmpPrice._ValueWithVat != DBEngine.UNDEFINED_INT_VALUE)
                        _ValueWithVat = _ValueWithVat + tmpPrice.ValueWithVat;

                // The sum counts as adjusted only while every added price was adjusted.
                if (!inPrice.IsAdjustedValue)
                    this.IsAdjustedValue = false;
                if (!inPrice.IsAdjustedValueWithVat)
                    this.IsAdjustedValueWithVat = false;

                // The sum expires with its earliest-expiring part; MinValue means unset on either
                // side.
                if ( inPrice.ValidTo > DateTime.MinValue
                    && (this.ValidTo == DateTime.MinValue || inPrice.ValidTo < this.ValidTo))
                    this.ValidTo = inPrice.ValidTo;

            }
        }


        /// <summary>
        /// Discards the net amount and rederives it from the with-VAT amount at the stored rate;
        /// nothing happens when that amount is undefined.
        /// </summary>
        public void RecalcValueByVat()
        {
            if (ValueWithVat != DBEngine.UNDEFINED_INT_VALUE)
            {
                Value = DBEngine.UNDEFINED_INT_VALUE;
                CalculatePricesForVat(CountryVatRate);
            }
        }

        /// <summary>
        /// Mirror of RecalcValueByVat: rederives the with-VAT amount from the net amount.
        /// </summary>
        public void RecalcValueWithVatByVat()
        {
            if (Value != DBEngine.UNDEFINED_INT_VALUE)
            {
                ValueWithVat = DBEngine.UNDEFINED_INT_VALUE;
                CalculatePricesForVat(CountryVatRate);
            }
        }

    }


    /// <summary>
    /// Produced by ApplyDiscount, which stores the negative amounts so a discount can be added to a
    /// price like any other CalcPrice.
    /// </summary>
    public class CalcDiscount : CalcPrice
    {
        private Discount _Discount;

        public Discount Discount
        {
            get
            {
                return _Discount;
            }
        }

        public CalcDiscount(BusinessCore inBusinessCore, Currency inCurrency, CountryVATRate inCountryVatRate, Discount inDiscount) 
            : base(inBusinessCore, inCurrency, inCountryVatRate)
	    { 
            _Discount = inDiscount;
	    }
    }
}
