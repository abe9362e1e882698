/*
 * Holds the rules for awarding loyalty points for an order, and computes the points for a price.
 * Load always resets every property to its default first, so a missing subsection or a missing key
 * leaves the default in place. Save creates the named subsection when absent and writes each
 * property back, with enums stored by name so that Load can parse them again. getGainForPrice
 * divides the price by the rate, applies the customer coefficient either before or after optional
 * rounding, and can finally round to whole points.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Modules.PriceModule;
using EnumRoundType = Quaretix.InShop.Modules.PriceModule.CalcPrice.EnumRoundType;

namespace Quaretix.InShop.BusinessLayer.Loyalty
{
    /// <summary>
    /// přidávat body za nákup
    /// </summary>
    public class GainForOrderSetting
    {
        public bool Enabled { get; set; }
        /// <summary>
        /// body se vypočřítávají z ceny objednávky
        /// </summary>
        public bool CalculateFromOrderPriceEnabled { get; set; }
        public OrderPointsSubmittingEnum OrderPointsSubmitting { get; set; }
        public bool CancelPointsWhenCancellingOrder { get; set; }
        public bool CancelPointsWhenUnexecutableOrder { get; set; }
        /// <summary>
        /// Zda se má koeficient při vypočítání bodů uplatnit. Tato varianta je užitečná pro zákazníky, kteří mají nějakou slevu, 
        /// ale za nákup chceme body vypočítat bez jejich slevy (false). V případě, že se slevy používají jen při přidělování bodů za nákup a 
        /// jsou neměnné pro všechny produkty, postačí deaktivovat slevu na zákaznickém účtu (true).
        /// </summary>
        public CustomerCoefficientUsageEnum CustomerCoefficientUsage { get; set; }

        // basic calculations params ++
        /// <summary>
        /// základní sazba (Kč za bod) např. o 100 KC platba za 2 body, sazba = 50Kč/bod
        /// </summary>
        public double MainRate { get; set; }
        /// <summary>
        /// Celý násobek Základní platby bodů s tím, že spotřebitel promlumne ekvivalent bodu (Cena za 1 bod) v celých násobích. 
        /// Například TN=10 znamená, že s každými 10 promluvenými/seznámenými Kč vždy připíšeme na konto bodů 1 bod. 
        /// </summary>
        public double MainRateMultiple { get; set; }
        /// <summary>
        /// Zda se bude zaokrouhlovat vytvářený (připsaný/odepsaný) počet bodů.
        /// </summary>
        public bool PointsRoundingEnabled { get; set; }

        /// <summary>
        /// Applied last in getGainForPrice, after the customer coefficient, with ROUND and step 1,
        /// whatever RoundType is.
        /// </summary>
        public bool AlwaysRoundPointsToInt { get; set; }

        /// <summary>
        /// Typ zaokrouhlení pro přidělování bodů.
        /// </summary>
        public EnumRoundType RoundType { get; set; }


        /// <summary>
        /// Zda se bude s cenou objednávky pracovat s daní
        /// </summary>
        public bool OrderPriceWithVat { get; set; }
        /// <summary>
        /// Zda se body budou na cenu s příplatky
        /// </summary>
        public bool OrderPriceIncludesExtraPays { get; set; }
        // basic calculations params --
        internal void setDefault()
        {
            // Defaults: a rate of 100 per 1 point, FLOOR rounding, the price taken with VAT and
            // extra pays, and the customer coefficient dividing the price. Called by Load and by
            // LoyaltySetting.setDefault.
            Enabled = true;
            CalculateFromOrderPriceEnabled = true;
            OrderPointsSubmitting = OrderPointsSubmittingEnum.WHENEXECUTED;
            CancelPointsWhenCancellingOrder = true;
            CancelPointsWhenUnexecutableOrder = true;
            AlwaysRoundPointsToInt = true;
            CustomerCoefficientUsage = CustomerCoefficientUsageEnum.ONREQUIREDPRICE;
            MainRate = 100;
            MainRateMultiple = 1;
            PointsRoundingEnabled = true;
            RoundType = EnumRoundType.FLOOR;
            OrderPriceWithVat = true;
            OrderPriceIncludesExtraPays = true;
        }

        /// <summary>
        /// Copies all thirteen properties. A property added to the class must also be added here
        /// and in setDefault, Load and Save.
        /// </summary>
        internal void CopyTo(GainForOrderSetting target)
        {
            target.Enabled = Enabled;
            target.CalculateFromOrderPriceEnabled = CalculateFromOrderPriceEnabled;
            target.OrderPointsSubmitting = OrderPointsSubmitting;
            target.CancelPointsWhenCancellingOrder = CancelPointsWhenCancellingOrder;
            target.CancelPointsWhenUnexecutableOrder = CancelPointsWhenUnexecutableOrder;
            target.AlwaysRoundPointsToInt = AlwaysRoundPointsToInt;
            target.CustomerCoefficientUsage = CustomerCoefficientUsage;
            target.MainRate = MainRate;
            target.MainRateMultiple = MainRateMultiple;
            target.PointsRoundingEnabled = PointsRoundingEnabled;
            target.RoundType = RoundType;
            target.OrderPriceWithVat = OrderPriceWithVat;
            target.OrderPriceIncludesExtraPays = OrderPriceIncludesExtraPays;
        }

        internal void Load(GlobalSettSection section, string subSectionName)
        {
            // Defaults are applied first, so that when the subsection is missing the method
            // returns with every property at its default.
            setDefault();
            GlobalSettSubSection subsection = section.FindSubSection(subSectionName);
            if (subsection != null)
            {
                Enabled = Functions.asBool(subsection.GetSettValue("Enabled", Enabled), Enabled);
                CalculateFromOrderPriceEnabled = Functions.asBool(subsection.GetSettValue("CalculateFromOrderPriceEnabled", CalculateFromOrderPriceEnabled), CalculateFromOrderPriceEnabled);
                // Read without a default argument; a null value falls back to WHENEXECUTED through
                // asEnum, while an unknown name makes Enum.Parse throw.
                var vPointsSubmittingEnum = subsection.GetSettValue("OrderPointsSubmitting");
                OrderPointsSubmitting = Functions.asEnum<OrderPointsSubmittingEnum>(vPointsSubmittingEnum, OrderPointsSubmittingEnum.WHENEXECUTED);
                CancelPointsWhenCancellingOrder = Functions.asBool(subsection.GetSettValue("CancelPointsWhenCancellingOrder", CancelPointsWhenCancellingOrder), CancelPointsWhenCancellingOrder);
                CancelPointsWhenUnexecutableOrder = Functions.asBool(subsection.GetSettValue("CancelPointsWhenUnexecutableOrder", CancelPointsWhenUnexecutableOrder), CancelPointsWhenUnexecutableOrder);
                AlwaysRoundPointsToInt = Functions.asBool(subsection.GetSettValue("AlwaysRoundPointsToInt", AlwaysRoundPointsToInt), AlwaysRoundPointsToInt);
                CustomerCoefficientUsage = Functions.asEnum<CustomerCoefficientUsageEnum>(subsection.GetSettValue("CustomerCoefficientUsage", CustomerCoefficientUsage), CustomerCoefficientUsage);
                MainRate = Functions.asDouble(subsection.GetSettValue("MainRate", MainRate), MainRate);
                MainRateMultiple = Functions.asDouble(subsection.GetSettValue("MainRateMultiple", MainRateMultiple), MainRateMultiple);
                // These last four pass the literal true or FLOOR, which match the values
                // setDefault has just assigned.
                PointsRoundingEnabled = Functions.asBool(subsection.GetSettValue("PointsRoundingEnabled", true), true);
                RoundType = Functions.asEnum<EnumRoundType>(subsection.GetSettValue("RoundType", null), EnumRoundType.FLOOR);
                OrderPriceWithVat = Functions.asBool(subsection.GetSettValue("OrderPriceWithVat", true), true);
                OrderPriceIncludesExtraPays = Functions.asBool(subsection.GetSettValue("OrderPriceIncludesExtraPays", true), true);
            }
        }

        internal void Save(GlobalSettSection section, string subSectionName)
        {
            var subsection = section.FindSubSection(subSectionName);
            // A missing subsection is added and saved together with its section before any of its
            // values are written.
            if (subsection == null)
            {
                section.PrepareForUpdate();
                subsection = section.AddNewSubSection();
                subsection.SubSectionCode = subSectionName;
                subsection.Save();
                section.Save();
            }
            subsection.PrepareForUpdate();
            subsection.SettGlobalValue("Enabled", Enabled, true);
            subsection.SettGlobalValue("CalculateFromOrderPriceEnabled", CalculateFromOrderPriceEnabled, true);
            // Enums are written as their names, which the Enum.Parse inside asEnum turns back into
            // values on Load.
            subsection.SettGlobalValue("OrderPointsSubmitting", OrderPointsSubmitting.ToString(), true);
            subsection.SettGlobalValue("CancelPointsWhenCancellingOrder", CancelPointsWhenCancellingOrder, true);
            subsection.SettGlobalValue("CancelPointsWhenUnexecutableOrder", CancelPointsWhenUnexecutableOrder, true);
            subsection.SettGlobalValue("AlwaysRoundPointsToInt", AlwaysRoundPointsToInt, true);
            subsection.SettGlobalValue("CustomerCoefficientUsage", CustomerCoefficientUsage.ToString(), true);
            subsection.SettGlobalValue("MainRate", MainRate, true);
            subsection.SettGlobalValue("MainRateMultiple", MainRateMultiple, true);
            subsection.SettGlobalValue("PointsRoundingEnabled", PointsRoundingEnabled, true);
            subsection.SettGlobalValue("RoundType", RoundType.ToString(), true);
            subsection.SettGlobalValue("OrderPriceWithVat", OrderPriceWithVat, true);
            subsection.SettGlobalValue("OrderPriceIncludesExtraPays", OrderPriceIncludesExtraPays, true);
        }
        /// <summary>
        /// Example with MainRate 100, MainRateMultiple 1 and price 250: basePoints = 1 * 250 / 100
        /// = 2.5. With ONREQUIREDPRICE and customerCoeff 1.25 this becomes 2.5 / 1.25 = 2.0 before
        /// rounding. With ONGAINEDPOINTS, 2.5 is rounded first and the rounded value is then
        /// multiplied by 1.25.
        /// </summary>
        public double getGainForPrice(double price, double customerCoeff)
        {
            double divider = MainRate;
            double basePoints = MainRateMultiple * price / divider;
            if (CustomerCoefficientUsage == CustomerCoefficientUsageEnum.ONREQUIREDPRICE) basePoints /= customerCoeff;
            double points;
            if (PointsRoundingEnabled)
            {
                double roundDivider = (double)MainRateMultiple;
                // A zero MainRateMultiple is replaced by 1, so RoundValue never receives 0 as its
                // step.
                if (roundDivider == 0) roundDivider = 1;
                points = CalcPrice.RoundValue(basePoints, RoundType, roundDivider);
            }
            else points = basePoints;
            // Multiplying after the rounding step can make the result fractional again, which only
            // the final AlwaysRoundPointsToInt step removes.
            if (CustomerCoefficientUsage == CustomerCoefficientUsageEnum.ONGAINEDPOINTS && customerCoeff != 1)
            {
                points *= customerCoeff;
            }
            if (AlwaysRoundPointsToInt) points = CalcPrice.RoundValue(points, EnumRoundType.ROUND, 1);
            return points;
        }
    }
}
