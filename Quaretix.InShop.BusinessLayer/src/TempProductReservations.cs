/*
 * Configures temporary product reservations, stored in the global settings section
 * TEMPPRODUCTRESERVATIONS, and picks which setting applies to a given customer and product.
 * TempProductReservationsSettings reads a COMMON subsection for the overall Enabled flag and turns
 * each SETTING- subsection into a TempProductReservationsSetting. Save writes them back as
 * SETTING-1, SETTING-2 and so on, following list position. GetSetting returns the first enabled
 * setting whose customer filter and product conditions both match, so list order is priority, and
 * FindIndexForNewSetting puts more specific settings earlier. Product conditions are
 * ProductCondition subclasses that are written as ';'-separated key=value text, rebuilt by
 * FromString, and compared by that text.
 */
namespace Quaretix.InShop.BusinessLayer
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;
    using Quaretix.InShop.Misc.Exceptions;
    using Quaretix.InShop.Misc.General;

    namespace TempProductReservations
    {
        /// <summary>
        /// Podminky na produkty, pro ktere plati co setting
        /// </summary>
        public abstract class ProductCondition
        {
            /// <summary>
            /// Kept only to write the "type=" prefix in ToString. Subclasses set it through the
            /// base constructor, and it is what makes conditions of different kinds produce
            /// different strings.
            /// </summary>
            private EnumProductConditionType ConditionType { get; set; }

            protected ProductCondition(EnumProductConditionType type)
            {
                ConditionType = type;
            }

            /// <summary>
            /// Splits the text into a dictionary with ';' as the separator and dispatches on the
            /// "type" key to the matching subclass. Each subclass then reads its own keys from the
            /// same dictionary. If the type key is missing, or its enum value has no case here, the
            /// method ends in FormatException.
            /// </summary>
            internal static ProductCondition FromString(string strProductCondition)
            {
                Dictionary<string, string> dict = StaticFunctions.SplitLineToDictionary(strProductCondition, ';');
                if (dict.ContainsKey("type"))
                {
                    string sType = dict["type"];
                    EnumProductConditionType type = StaticFunctions.ConvertTo<EnumProductConditionType>(sType);
                    switch (type)
                    {
                        case EnumProductConditionType.SIGN:
                            return new ProductSignCondition(dict);
                        case EnumProductConditionType.AMOUNTINSTORE:
                            return new AmountInStoreProductCondition(dict);
                        case EnumProductConditionType.MANUFACTURER:
                            return new ManufacturerProductCondition(dict);
                        case EnumProductConditionType.ACTIONDISCOUNT:
                            return new ActionDiscountProductCondition(dict);
                    }
                }

                throw new FormatException("Neni dan typ podminky na produkt");
            }

            public abstract bool Matches(SelectedProduct product);

            public override string ToString()
            {
                return "type=" + ConditionType.ToString();
            }

            public abstract ProductCondition Clone();

            /// <summary>
            /// Two conditions are equal only when their runtime types are the same and their
            /// ToString forms match, ignoring case. Every property that ToString writes therefore
            /// takes part in the comparison.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj == null)
                    return false;

                // porovnani dvou instaci ProductCondition
                if (!(obj is ProductCondition))
                    return false;

                if (obj.GetType() != this.GetType())
                    return false;

                // stingovani a nasledne porovnani by miso jit lepe
                string lValue = this.ToString();
                string rValue = obj.ToString();
                if (String.Compare(lValue, rValue, true) == 0)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Podminka - produkt je vlajkovy (ProductSign s danym popisem), resp. ostatni inshopi si pod
        /// ProductSignCondition mohou predstavit neco jineho
        /// </summary>
        public class ProductSignCondition : ProductCondition
        {
            /// <summary>
            /// Both constructors overwrite this initial value, so "Sign1" never survives
            /// construction.
            /// </summary>
            public string SignName { get; set; } = "Sign1";

            public ProductSignCondition(string signName)
                : base(EnumProductConditionType.SIGN)
            {
                SignName = signName;
            }

            /// <summary>
            /// Requires the "sign" key. A missing key makes the dictionary indexer throw
            /// KeyNotFoundException.
            /// </summary>
            public ProductSignCondition(Dictionary<string, string> items)
                : this(items["sign"])
            {
            }

            public override string ToString()
            {
                return base.ToString() + ";sign=" + SignName;
            }

            /// <summary>
            /// The sign name is used as the key of a product value, which is converted to bool with
            /// false as the fallback. A product lacking that value therefore does not match.
            /// </summary>
            public override bool Matches(SelectedProduct product)
            {
                return StaticFunctions.ConvertToBool(product.GetValue(SignName), false);
            }

            public override ProductCondition Clone()
            {
                return new ProductSignCondition(SignName);
            }
        }

        /// <summary>
        /// Podminka - zbozi bylo posledni kus nebo je na mnozstvi limitovane
        /// </summary>
        public class AmountInStoreProductCondition : ProductCondition
        {
            public double? AmountLimit { get; set; }

            /// <summary>
            /// Only a positive limit is kept. Null, zero or a negative value means no limit, and
            /// the condition then only requires the product to be in store. The dictionary
            /// constructor passes -1 when "limit" is absent, which ends up as null here.
            /// </summary>
            public AmountInStoreProductCondition(double? limit)
                : base(EnumProductConditionType.AMOUNTINSTORE)
            {
                if (limit.HasValue && limit.Value > 0)
                    AmountLimit = limit;
                else
                    AmountLimit = null;
            }

            public AmountInStoreProductCondition(Dictionary<string, string> items)
                : this(items.ContainsKey("limit") ?
                    StaticFunctions.ConvertToDouble(items["limit"], -1) : -1)
            {
            }

            public override string ToString()
            {
                // With a limit, it appends the value with two decimal places in the current
                // culture, so a limit of 5 is written as 5.00. Without a limit, only the type
                // prefix is written.
                if (AmountLimit.HasValue)
                    return String.Format(base.ToString() + ";limit ={0:f2}", AmountLimit);
                else
                    return base.ToString();
            }

            /// <summary>
            /// Products not in store never match. With a limit of 5, a stock of 3 matches but a
            /// stock of 5 does not, because the comparison is strict. With no limit, any product in
            /// store matches.
            /// </summary>
            public override bool Matches(SelectedProduct product)
            {
                if (product.NotInStore)
                    return false;

                if (AmountLimit.HasValue)
                {
                    double amount = product.AmountInStore;
                    return amount < AmountLimit.Value;
                }

                return true;
            }

            public override ProductCondition Clone()
            {
                return new AmountInStoreProductCondition(AmountLimit);
            }
        }

        /// <summary>
        /// Podminka - pokud je produkt ve vyprodeji
        /// </summary>
        public class ActionDiscountProductCondition : ProductCondition
        {
            // minimalni sleva na produkt - je kladna, tak staci vetsi/rovno nez je prah - pokud je zaporna, je potreba zaporny prah k zapornemu testu (-1 test < -3 min ==>> test > min)
            // pokud je sleva v procentech a prah je v absolutnim, tak se prah neplati
            public double? MinDiscount { get; set; }

            // omezeni, pokud je true, testuje se pouze pokud je v akci mensi dobou, nez je max
            public bool OnlyLimitedByTime { get; set; }

            // jaka je maximalni doba v akci
            public TimeSpan? MaxValidity { get; set; }

            public ActionDiscountProductCondition(double? minDiscount, bool byTime, TimeSpan? maxValidity)
                : base(EnumProductConditionType.ACTIONDISCOUNT)
            {
                MinDiscount = minDiscount;
                OnlyLimitedByTime = byTime;
                MaxValidity = maxValidity;
            }

            /// <summary>
            /// Each key is optional. A missing "mindiscount" or "maxvalidity" leaves null, and a
            /// missing "onlylimited" leaves false.
            /// </summary>
            public ActionDiscountProductCondition(Dictionary<string, string> items)
                : base(EnumProductConditionType.ACTIONDISCOUNT)
            {
                double? mindisc = null;
                bool byTime = false;
                TimeSpan? maxValidity = null;

                if (items.ContainsKey("mindiscount"))
                    mindisc = StaticFunctions.ConvertToDouble(items["mindiscount"]);
                if (items.ContainsKey("onlylimited"))
                    byTime = StaticFunctions.ConvertToBool(items["onlylimited"], false);
                if (items.ContainsKey("maxvalidity"))
                    maxValidity = StaticFunctions.ConvertTo<TimeSpan>(items["maxvalidity"]);

                MinDiscount = mindisc;
                OnlyLimitedByTime = byTime;
                MaxValidity = maxValidity;
            }

            /// <summary>
            /// Uses the same keys the dictionary constructor reads. When nothing is set it writes
            /// "alldiscounts", so the string still carries a value after the type. For example,
            /// MinDiscount -10 with OnlyLimitedByTime set gives
            /// "type=ACTIONDISCOUNT;mindiscount=-10.0;onlylimited=1;", with the number in the
            /// current culture.
            /// </summary>
            public override string ToString()
            {
                StringBuilder res = new StringBuilder();
                if (MinDiscount.HasValue)
                    res.Append(String.Format("mindiscount={0:f1};", MinDiscount.Value));

                if (OnlyLimitedByTime)
                    res.Append("onlylimited=1;");

                if (MaxValidity.HasValue)
                    res.Append(String.Format("maxvalidity={0}", MaxValidity.Value));

                if (res.Length == 0)
                    res.Append("alldiscounts");

                return base.ToString() + ";" + res.ToString();
            }

            /// <summary>
            /// A product without an action discount never matches. For a percentage discount with a
            /// threshold, a value above the threshold fails: a threshold of -10 accepts -15 but
            /// rejects -5. Absolute discounts skip the threshold test entirely.
            /// </summary>
            public override bool Matches(SelectedProduct product)
            {
                Discount disc = product.ActionDiscount;
                if (disc == null)
                    return false;

                // pokud je sleva v procentech
                if (MinDiscount.HasValue)
                {
                    if (!disc.IsAbsolute)
                    {
                        // value = je zaporna pokud je vice, nez je prah, pak je to prijatelne
                        if (disc.Value > MinDiscount.Value)
                            return false;
                    }
                    else
                    {
                        // absolutni sleva, nekontroluje se
                    }
                }

                // The time test needs ValidThru to be set and earlier than one month from now. If
                // MaxValidity is set, the time left must also not exceed it: with MaxValidity of 3
                // days, a discount ending in 5 days is rejected.
                if (OnlyLimitedByTime)
                {
                    // musi to mit datum do kdy tam je, jinak mnelze kontrolovat
                    if (disc.ValidThru == DatabaseLayer.DBEngine.DATETIME_NULL_VALUE ||
                        disc.ValidThru >= DateTime.Now.AddMonths(1))
                        return false;

                    if (MaxValidity.HasValue)
                    {
                        TimeSpan validity = disc.ValidThru - DateTime.Now;
                        if (validity > MaxValidity.Value)
                            return false;
                    }
                }

                return true;
            }

            public override ProductCondition Clone()
            {
                return new ActionDiscountProductCondition(MinDiscount, OnlyLimitedByTime, MaxValidity);
            }
        }

        /// <summary>
        /// Podminka - produkt je od nektereho z danych vyrobcu
        /// </summary>
        public class ManufacturerProductCondition : ProductCondition
        {
            public string[] Manufacturers { get; set; }

            /// <summary>
            /// Converts manufacturers to their UniqueID codes and hands them to the string
            /// constructor.
            /// </summary>
            public ManufacturerProductCondition(IEnumerable<Manufacturer> manufacturers)
                : this(manufacturers.ToList().ConvertAll<string>((item) => item.UniqueID))
            {
            }

            /// <summary>
            /// Copies and sorts the codes, so two conditions holding the same set in a different
            /// order produce the same string and compare equal.
            /// </summary>
            public ManufacturerProductCondition(IEnumerable<string> manufacturers)
                : base(EnumProductConditionType.MANUFACTURER)
            {
                List<string> tmp = new List<string>(manufacturers);
                tmp.Sort();
                Manufacturers = tmp.ToArray();
            }

            /// <summary>
            /// Codes are separated by '|', the same separator ToString uses. A missing
            /// "manufacturers" key throws KeyNotFoundException.
            /// </summary>
            public ManufacturerProductCondition(Dictionary<string, string> items)
                : this(items["manufacturers"].Split(new char[] { '|' }))
            {
            }

            public override string ToString()
            {
                string manufacturers = "manufacturers=" + String.Join("|", Manufacturers);
                return base.ToString() + ";" + manufacturers;
            }

            /// <summary>
            /// A product without a manufacturer passes a null code to IndexInArray. The product
            /// matches when a non-negative index comes back.
            /// </summary>
            public override bool Matches(SelectedProduct product)
            {
                string manCode = product.Product.Manufacturer?.UniqueID;
                int idx = StaticFunctions.IndexInArray(Manufacturers, manCode);
                return idx >= 0;
            }

            /// <summary>
            /// Builds a new condition from a copy of the code list, so the clone does not share the
            /// array with the original.
            /// </summary>
            public override ProductCondition Clone()
            {
                var manufacturers = new List<string>(Manufacturers);
                return new ManufacturerProductCondition(manufacturers);
            }
        }

        /// <summary>
        /// Pokud muze zakaznik produkty rezervovat, tak se ukladaji sem v sekci "TEMPPRODUCTRESERVATIONS"
        /// </summary>
        public class TempProductReservationsSettings : List<TempProductReservationsSetting>
        {
            /// <summary>
            /// povoleni temp rezervaci je v podsekci COMMON v globalsettu, klic Enabled
            /// </summary>
            public bool Enabled
            {
                // Both the COMMON flag and at least one enabled setting are needed. With the flag
                // on but every setting disabled, or with no settings at all, this reports false.
                // The setter changes only the flag.
                get
                {
                    // test, jestli je v nastaveni explicitne povoleno - ukoncujici brana
                    if (!_Enabled)
                        return false;

                    // prvni test, jestli je vubec nejake nastaveni povolene - to co je nastavene je globalni, ale jednotliva nastaveni umi ucinky taky vypinat
                    foreach (var sett in this)
                        if (sett.Enabled)
                            return true;

                    return false;
                }
                set { _Enabled = value; }
            }

            /// <summary>
            /// hlavni sekce v global settech - pokud bude null, tak tato sekce neexistuje, je to uchovano jen kvuli override Save
            /// </summary>
            public GlobalSettSection Section
            {
                get { return _mainSection; }
            }

            private bool _Enabled = false;
            private GlobalSettSection _mainSection = null;

            /// <summary>
            /// Starts empty. When load is false, nothing is read and Section stays null. Subsection
            /// codes are tested with case-sensitive StartsWith for "SETTING-" and turned into
            /// settings in collection order. COMMON is matched in any case and supplies only the
            /// flag, and other codes are ignored.
            /// </summary>
            public TempProductReservationsSettings(BusinessCore core, bool load)
            {
                Clear();

                if (load)
                {
                    _mainSection = core.GetGlobalSettSection("TEMPPRODUCTRESERVATIONS");
                    if (_mainSection != null)
                    {
                        for (int i = 0; i < _mainSection.GlobalSettSubSectionCollection.Count; i++)
                        {
                            GlobalSettSubSection subsection = _mainSection.GlobalSettSubSectionCollection[i];
                            if (subsection.SubSectionCode.StartsWith("SETTING-"))
                            {
                                var sett = new TempProductReservationsSetting(core, subsection);
                                Add(sett);
                            }
                            else
                                if (subsection.SubSectionCode.ToUpper() == "COMMON")
                            {
                                _Enabled = subsection.GetSettValue("Enabled", false);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// If the section is missing, it is created and saved before PrepareForUpdate is called
            /// on it. A COMMON subsection is created when absent so the Enabled flag always has a
            /// place to be written.
            /// </summary>
            public void Save(BusinessCore core)
            {
                string section = "TEMPPRODUCTRESERVATIONS";
                GlobalSettSection mainSection = core.GetGlobalSettSection(section);
                if (mainSection == null)
                {
                    mainSection = core.CreateGlobalSettSection();
                    mainSection.SectionCode = section;
                    mainSection.TextID = mainSection.SectionCode;
                    mainSection.Save();
                }
                mainSection.PrepareForUpdate();

                string commonsection = "COMMON";
                var commonSubSection = mainSection.FindSubSection(commonsection);
                if (commonSubSection == null)
                {
                    commonSubSection = new GlobalSettSubSection(core, mainSection);
                    commonSubSection.SubSectionCode = commonsection;

                    mainSection.GlobalSettSubSectionCollection.Add(commonSubSection);
                }
                commonSubSection.SettGlobalValue("Enabled", _Enabled, true);

                // ulozeni settingu
                for (int i = 0; i < Count; i++)
                {
                    var sett = this[i];
                    // Names follow the current list position, so the third setting goes to
                    // SETTING-3, and an existing subsection of that name is reused and
                    // overwritten.
                    string subsection = "SETTING-" + (i + 1).ToString();
                    GlobalSettSubSection tmpGlobalSubSection = mainSection.FindSubSection(subsection);
                    if (tmpGlobalSubSection == null)
                    {
                        tmpGlobalSubSection = new GlobalSettSubSection(core, mainSection);
                        tmpGlobalSubSection.SubSectionCode = subsection;

                        mainSection.GlobalSettSubSectionCollection.Add(tmpGlobalSubSection);
                    }

                    sett.Save(tmpGlobalSubSection);
                }

                // odebrani temp reservation settingu, ktere uz nejsou v seznamu (pri snizeni poctu settingu)
                var remove = new List<GlobalSettSubSection>();
                // With 2 settings and 5 subsections in the collection, i runs from 2 to 4 and
                // looks up SETTING-3 to SETTING-5. Matches are collected first and removed
                // afterwards, so the collection does not change while it is being scanned.
                for (int i = Count; i < mainSection.GlobalSettSubSectionCollection.Count; i++)
                {
                    string subsection = "SETTING-" + (i + 1).ToString();
                    var tmpGSS = mainSection.FindSubSection(subsection);
                    if (tmpGSS != null)
                        remove.Add(tmpGSS);
                }

                foreach (var subsection in remove)
                {
                    mainSection.GlobalSettSubSectionCollection.Remove(subsection);
                }

                // A single save at the end stores the flag, the settings and the removals
                // together.
                mainSection.Save();
            }

            /// <summary>
            /// Returns null when the overall Enabled is false, whether because the flag is off or
            /// no setting is enabled. Otherwise it returns the first enabled setting in list order
            /// that matches both the account and the product.
            /// </summary>
            public TempProductReservationsSetting GetSetting(Account account, SelectedProduct product)
            {
                // pouzije se prvni odpovidajici setting
                if (!Enabled)
                    return null;

                foreach (var setting in this)
                    if (setting.Enabled)
                    {
                        // zjisti se, jestli to muze pouzivat tento zakaznik
                        if (setting.MatchesCustomer(account))
                            if (setting.MatchesProduct(product))
                                return setting;
                    }

                return null;
            }

            /// <summary>
            /// Najde existujici setting, se kterym ma pro zakazniky a produkty stejne nastaveni, jako predany temprezrvations setting
            /// </summary>
            /// <param name="setting"></param>
            /// <returns></returns>
            public TempProductReservationsSetting FindForCustomersAndProducts(TempProductReservationsSetting setting)
            {
                // The passed instance is skipped by reference, so a setting already in the list is
                // not reported as its own duplicate. A match needs both the same customer filter
                // and the same product conditions.
                foreach (var item in this)
                    if (item != setting)
                        if (item.EqualsForCustomers(setting) && item.EqualsForProducts(setting))
                            return item;
                return null;
            }

            /// <summary>
            /// Vraci index novyho settingu v seznamu podle priority 
            /// </summary>
            /// <param name="newSetting"></param>
            /// <returns></returns>
            public int FindIndexForNewSetting(TempProductReservationsSetting newSetting)
            {
                // Returns the first index where the new setting is more specific for customers, or
                // targets the same customers with more product conditions. Otherwise it returns
                // Count, the end of the list. For example, a new setting with one account group,
                // added to a list whose settings have no groups, gets index 0.
                for (int i = 0; i < this.Count; i++)
                {
                    TempProductReservationsSetting sett = this[i];

                    if (sett == newSetting)
                        continue;

                    // jestli je novy setting specializovanejsi na zakazniky, tak bude ulozen pred tento setting
                    if (newSetting.IsMoreSpecificForCustomersThan(sett))
                        return i;

                    // jestli se novy setting vztahuje na stejny zakazniky, je povaznovan za specializovanejsi na zakazniky
                    if (newSetting.EqualsForCustomers(sett))
                    {
                        // v tomto pripade se stejnymi zakaznimi se hleda specifictejsi nastaveni tykajici se produktu
                        if (newSetting.IsMoreSpecificForProductsThan(sett))
                            return i;
                    }
                }

                return this.Count;
            }
        }

        /// <summary>
        /// Konkretni settings pro jednotlive temporary reservations
        /// </summary>
        public class TempProductReservationsSetting
        {
            // povoleni tohoto nastaveni je v atributu v podsekci
            public bool Enabled { get; set; } = true;

            // nastaveni povoluje konkretni tym zakazniku
            public EnumAccountType? ForCustomersOnly { get; set; } = null;

            // nastaveni povoluje konkretni skupinu zakazniku
            public List<AccountGroup> ForAccountGroupsOnly { get; set; } = new List<AccountGroup>();

            // omezeni pro produkty (nadrazeno vuci pouze typu zakazniku, jestli jsou vsechny podminky prazdny, tak vyhovuji vsude
            public List<ProductCondition> ForProducts { get; set; } = new List<ProductCondition>();

            // intervaly rezervaci, minimalni je minuta
            public EnumTimeInterval IntervalType { get; set; } = EnumTimeInterval.MINUTE;
            /// <summary>
            /// Together with the MINUTE interval type, the default is a 30-minute reservation.
            /// </summary>
            public int IntervalsCount { get; set; } = 30;

            // pokud je tohle true, tak se polozka temporary reservation odstrani z kosiku, pokud vyprsi platnost
            public bool RemoveFromCartOnExpire { get; set; } = false;

            /// <summary>
            /// je tohle nastaveni vytvarene formularem
            /// </summary>
            public bool BuiltIn { get; set; }

            /// <summary>
            /// Sets the same values as the property initializers, so a new setting starts enabled,
            /// with 30 minutes, not built in, and not removed on expiry.
            /// </summary>
            public TempProductReservationsSetting()
            {
                Enabled = true;
                IntervalType = EnumTimeInterval.MINUTE;
                IntervalsCount = 30;
                BuiltIn = false;
                RemoveFromCartOnExpire = false;
            }

            /// <summary>
            /// Builds a setting from its stored subsection. A missing Enabled value means disabled
            /// here, unlike the parameterless constructor, which enables. The account type is cast
            /// straight from the stored object.
            /// </summary>
            public TempProductReservationsSetting(BusinessCore core, GlobalSettSubSection subSection)
            {
                Enabled = subSection.GetSettValue("Enabled", false);
                var av = subSection.GetSettValueObject("ForCustomersOnly");
                if (av != null)
                {
                    var et = (EnumAccountType)av.GetSettValue();
                    ForCustomersOnly = et;
                }

                var ag = subSection.GetSettValueObject("ForAccountGroups");
                if (ag != null)
                {
                    var strGroup = ag.GetSettValue() as string;
                    if (!String.IsNullOrEmpty(strGroup))
                    {
                        // Group IDs are ';'-separated. An ID already in the list is skipped, and
                        // each new one is resolved through core.GetAccountGroup.
                        var sGroups = strGroup.Split(new char[] { ';' });
                        foreach (var sGroup in sGroups)
                        {
                            AccountGroup accgroup = ForAccountGroupsOnly.Find((item) => item.UniqueID == sGroup);
                            if (accgroup == null)
                            {
                                var grp = core.GetAccountGroup(sGroup);
                                ForAccountGroupsOnly.Add(grp);
                            }
                        }
                    }
                }

                // Reads ForProducts_1 up to ForProducts_19 in order and stops at the first missing
                // number, so a condition stored after a gap is not loaded.
                for (int i = 1; i < 20; i++)
                {
                    var product_cond_value = subSection.GetSettValueObject(String.Format("ForProducts_{0}", i));
                    if (product_cond_value == null)
                    {
                        break;
                    }
                    var strProductCondition = product_cond_value.GetSettValue().ToString();
                    ProductCondition cond = ProductCondition.FromString(strProductCondition);
                    ForProducts.Add(cond);
                }

                // A missing IntervalType falls back to MINUTE. A present one is converted from the
                // enum name that Save writes.
                var timeIntType = subSection.GetSettValue("IntervalType");
                if (timeIntType != null)
                    IntervalType = StaticFunctions.ConvertTo<EnumTimeInterval>(timeIntType);
                else
                    IntervalType = EnumTimeInterval.MINUTE;

                // IntervalsCount falls back to 30 when the stored value is absent or cannot be
                // converted.
                IntervalsCount = StaticFunctions.ConvertToInt(subSection.GetSettValue("IntervalsCount"), 30);
                RemoveFromCartOnExpire = subSection.GetSettValue("RemoveFromCartOnExpire", false);
                BuiltIn = subSection.GetSettValue("BuiltIn", false);
            }

            /// <summary>
            /// Writes every field of the setting into its subsection. An unset account type or an
            /// empty group list is written as null with false as the third argument. Groups are
            /// stored as ';'-joined UniqueIDs, the same format the loading constructor splits.
            /// </summary>
            public void Save(GlobalSettSubSection subSection)
            {
                subSection.SettGlobalValue("BuiltIn", this.BuiltIn, true);

                subSection.SettGlobalValue("Enabled", this.Enabled, true);

                if (ForCustomersOnly.HasValue)
                    subSection.SettGlobalValue("ForCustomersOnly", ForCustomersOnly.Value, true);
                else
                    subSection.SettGlobalValue("ForCustomersOnly", null, false);

                if (ForAccountGroupsOnly.Count > 0)
                {
                    var ss = ForAccountGroupsOnly.ConvertAll<string>((item) => item.UniqueID);
                    subSection.SettGlobalValue("ForAccountGroups", String.Join(";", ss), true);
                }
                else
                    subSection.SettGlobalValue("ForAccountGroups", null, false);

                // Writes ForProducts_1 to ForProducts_N, then passes null for numbers N+1 to 50,
                // so conditions left over from a longer earlier list are not kept. With no
                // conditions, every value with the prefix is removed.
                if (ForProducts.Count > 0)
                {
                    for (int i = 0; i < ForProducts.Count; i++)
                        subSection.SettGlobalValue(String.Format("ForProducts_{0}", i + 1), ForProducts[i].ToString(), true);

                    for (int i = ForProducts.Count; i < 50; i++)
                        subSection.SettGlobalValue(String.Format("ForProducts_{0}", i + 1), null, false);
                }
                else
                    subSection.RemoveValuesWithPrefix("ForProducts_");

                subSection.SettGlobalValue("IntervalType", IntervalType.ToString(), true);
                subSection.SettGlobalValue("IntervalsCount", IntervalsCount, true);
                subSection.SettGlobalValue("RemoveFromCartOnExpire", RemoveFromCartOnExpire, true);
            }

            /// <summary>
            /// Both filters must pass: the account type when one is set, and then membership in at
            /// least one listed group, checked by primary key in the account's group collection.
            /// With neither filter set, every account matches.
            /// </summary>
            internal bool MatchesCustomer(Account account)
            {
                if (ForCustomersOnly.HasValue)
                {
                    EnumAccountType tp = account.GetAccountType();
                    if (ForCustomersOnly.Value != tp)
                        return false;
                }

                if (ForAccountGroupsOnly != null && ForAccountGroupsOnly.Count > 0)
                {
                    bool hasOne = false;
                    foreach (AccountGroup agrp in ForAccountGroupsOnly)
                    {
                        if (account.AccountGroupCollection.FindByPrimaryKey(agrp.IDAccountGroup) != null)
                            hasOne = true;
                    }

                    return hasOne;
                }

                return true;
            }

            internal bool MatchesProduct(SelectedProduct product)
            {
                // pokud tohle nastaveni nijak neomezuje produkty, tak vyhovuje vzdy
                if (ForProducts == null || ForProducts.Count == 0)
                    return true;

                // otestuje se, jestli vyhovuje konkretne pozadavkum na produkty
                foreach (ProductCondition c in ForProducts)
                {
                    // Conditions are combined with AND: the first one that fails rejects the
                    // product.
                    if (!c.Matches(product))
                        return false;
                }
                return true;
            }

            /// <summary>
            /// Vraci dobu platnosti rezervace podle typu a poctu intervalu
            /// </summary>
            /// <returns></returns>
            public TimeSpan GetReservationValidity()
            {
                // The count is read in the unit given by the type. HOUR with 2 gives 2 hours, and
                // DAY uses the four-argument TimeSpan constructor, so 3 gives 3 days. Any other
                // type falls back to minutes.
                switch (this.IntervalType)
                {
                    case EnumTimeInterval.MINUTE:
                        return new TimeSpan(0, this.IntervalsCount, 0);
                    case EnumTimeInterval.HOUR:
                        return new TimeSpan(this.IntervalsCount, 0, 0);
                    case EnumTimeInterval.DAY:
                        return new TimeSpan(this.IntervalsCount, 0, 0, 0);
                    default:
                        return new TimeSpan(0, this.IntervalsCount, 0);
                }
            }

            /// <summary>
            /// Starts from a default setting and overwrites every field through CopyTo.
            /// </summary>
            public TempProductReservationsSetting Clone()
            {
                var res = new TempProductReservationsSetting();
                CopyTo(res);
                return res;
            }

            /// <summary>
            /// Clears the target's lists first. Account groups are copied by reference, while
            /// product conditions are cloned, so changing a condition in one setting does not
            /// affect the other.
            /// </summary>
            public void CopyTo(TempProductReservationsSetting target)
            {
                target.BuiltIn = this.BuiltIn;
                target.Enabled = this.Enabled;
                target.ForCustomersOnly = this.ForCustomersOnly;

                target.ForAccountGroupsOnly.Clear();
                if (this.ForAccountGroupsOnly != null)
                {
                    foreach (var grp in this.ForAccountGroupsOnly)
                        target.ForAccountGroupsOnly.Add(grp);
                }

                target.ForProducts.Clear();
                foreach (var cond in ForProducts)
                {
                    var clonedCond = cond.Clone();
                    target.ForProducts.Add(clonedCond);
                }

                target.IntervalsCount = this.IntervalsCount;
                target.IntervalType = this.IntervalType;
                target.RemoveFromCartOnExpire = this.RemoveFromCartOnExpire;
            }

            /// <summary>
            /// Jestli je tohle nastaveni specializovanejsi na zakazniky, takze bude v prioritnejsi pozici v seznamu nez ostatni
            /// </summary>
            /// <param name="target"></param>
            /// <returns></returns>
            public bool IsMoreSpecificForCustomersThan(TempProductReservationsSetting target)
            {
                // More account groups counts as more specific first, so 2 groups beats 1 even when
                // the other setting has an account type. With equal counts, having an account type
                // beats having none.
                if (ForAccountGroupsOnly.Count > target.ForAccountGroupsOnly.Count)
                    return true;

                if (!target.ForCustomersOnly.HasValue && ForCustomersOnly.HasValue)
                    return true;

                return false;
            }

            /// <summary>
            /// Vyhodnoti, jestli je tohle nastaveni pro stejne zakazniky, jako target
            /// </summary>
            /// <param name="target"></param>
            /// <returns></returns>
            public bool EqualsForCustomers(TempProductReservationsSetting target)
            {
                // Requires the same number of groups and the same account type, or both unset.
                // Groups are then compared by ID, position by position, after both lists are
                // sorted in place by IDAccountGroup, which leaves both settings' lists reordered.
                if (ForAccountGroupsOnly.Count != target.ForAccountGroupsOnly.Count)
                    return false;

                if (target.ForCustomersOnly.HasValue && !this.ForCustomersOnly.HasValue)
                    return false;
                if (this.ForCustomersOnly.HasValue && !target.ForCustomersOnly.HasValue)
                    return false;

                if (this.ForCustomersOnly.HasValue && target.ForCustomersOnly.HasValue)
                    if (this.ForCustomersOnly.Value != target.ForCustomersOnly.Value)
                        return false;

                ForAccountGroupsOnly.Sort(compareAccountGroupsByID);
                target.ForAccountGroupsOnly.Sort(compareAccountGroupsByID);
                for (int i = 0; i < ForAccountGroupsOnly.Count; i++)
                    if (target.ForAccountGroupsOnly[i].IDAccountGroup != ForAccountGroupsOnly[i].IDAccountGroup)
                        return false;

                return true;
            }

            private static int compareAccountGroupsByID(AccountGroup ag1, AccountGroup ag2)
            {
                return ag1.IDAccountGroup.CompareTo(ag2.IDAccountGroup);
            }

            /// <summary>
            /// Only the number of product conditions counts; their content is ignored.
            /// </summary>
            public bool IsMoreSpecificForProductsThan(TempProductReservationsSetting target)
            {
                return ForProducts.Count > target.ForProducts.Count;
            }

            /// <summary>
            /// Counts must match. Each condition is then compared, through Equals, with the first
            /// condition of the same runtime type in target, so when target holds two of one type
            /// only the first of them is ever compared.
            /// </summary>
            public bool EqualsForProducts(TempProductReservationsSetting target)
            {
                if (this.ForProducts.Count != target.ForProducts.Count)
                    return false;

                foreach (var condition in ForProducts)
                {
                    var conditionOfSameTypeInTarget = target.ForProducts.Find((item) => (item.GetType() == condition.GetType()));
                    if (conditionOfSameTypeInTarget == null)
                        return false;
                    if (!condition.Equals(conditionOfSameTypeInTarget))
                        return false;
                }

                return true;
            }
        }
    }
}
