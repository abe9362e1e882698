/*
 * Represents one price discount and its links to rights holders. Values are read and written
 * through the shared attributes object. Int32.MinValue marks an unset amount and
 * DBEngine.DATETIME_NULL_VALUE marks an unset date, and both IsValidDiscount and FormatedValue
 * rely on these markers. Linking the discount to the CUSTOMER role or the GUEST account goes
 * through DiscountsForRightsHolder. The role or account touched that way is kept in a field, so
 * the next SaveAttrs saves it together with the discount. Every save and every delete ends by
 * clearing the cached final product prices for the products the discount covers.
 */
#region Using

using System;
using System.Data;

using Quaretix.InShop.DatabaseLayer;

#endregion

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Sleva
    /// </summary>
    public class Discount : ISObjectBase
    {
        #region attributes

        /// <summary>
        /// Static, so one cached label is shared by every Discount instance;
        /// GetPrimaryKeyLabelLower fills it on its first successful call.
        /// </summary>
        private static string _primaryKeyLabelLower;
        private Quaretix.InShop.MicroCore.Catalogue.Prices.DiscountAttributes _Attributes = new Quaretix.InShop.MicroCore.Catalogue.Prices.DiscountAttributes();
        private Level _Level = null;
        private DiscountForRightsHolderCollection _DiscountsForRightsHolder = null;
        /// <summary>
        /// Role and account loaded by AddDiscountToCustomer and AddDiscountToGuest. While they are
        /// set, SaveAttrs saves them as well. RemoveFromCustomer only acts once customer has been
        /// set this way.
        /// </summary>
        private Role customer = null;
        private Account guest = null;
        /// <summary>
        /// One-shot switch: when true, the next SaveAttrs skips saving the customer role and guest
        /// account, and then the flag is reset to false.
        /// </summary>
        public bool SaveOnlyDiscount = false;
        #endregion

        #region constructors

        public Discount(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }
        public Discount(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing) : 
            base(22, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }
        public Discount(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectData Data, String Property) : base(inBusinessCore, Data, Property) { }
        public Discount(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectAttributes objAttrs) : base(inBusinessCore, objAttrs) { }
        #endregion

        /// <summary>
        /// Builds a discount from a tree proxy without a database read. CreateAttributes runs
        /// first, then the proxy's columns are copied into the attributes. The object is marked
        /// UNCHANGED so it does not count as edited. The proxy's nesting level and rights holder
        /// type are stored as constructor values under the keys nestinglevel and HolderType.
        /// </summary>
        public Discount(BusinessCore core, TreeStructure.DiscountProxy proxy)
        {
            _BusinessCore = core;
            CreateAttributes();

            this._Attributes.IDDiscount = proxy.IDDiscount;
            this._Attributes.IDLevel = proxy.IDLevel;
            this._Attributes.DiscountType = proxy.DiscountType;
            this._Attributes.IDISObject = proxy.IDISObject;
            this._Attributes.IsAbsolute = proxy.IsAbsolute;
            this._Attributes.Value = proxy.Value;
            this._Attributes.ValueWithVat = proxy.ValueWithVat;
            this._Attributes.ValidSince = proxy.ValidSince;
            this._Attributes.ValidThru = proxy.ValidThru;

            this._SaveState = EnumSaveState.UNCHANGED;
            this.AddConstrValue("nestinglevel", proxy.NestingLevel);
            this.AddConstrValue("HolderType", (short)proxy.RightsHolderType);
        }

        public Discount(BusinessCore inBusinessCore) 
            : base(22, inBusinessCore) { }

        #region Displaying

        /// <summary>
        /// Display text. For an absolute discount it shows the negated net and gross amounts in the
        /// default currency; an unset amount is left out, and the slash appears only when both are
        /// set. For a relative discount it shows the negated percentage, so Value 10 gives TextID
        /// followed by (-10%).
        /// </summary>
        public string FormatedValue
        {
            get
            {
                if (IsAbsolute)
                {
                    string s = TextID + " (";

                    if (Value != Int32.MinValue)
                        s += BusinessCore.PriceModule.DefaultCurrency.FormatPrice(-this.Value);

                    if (this.Value != Int32.MinValue && this.ValueWithVat != Int32.MinValue)
                        s += "/";

                    if (this.ValueWithVat != Int32.MinValue)
                        s += BusinessCore.PriceModule.DefaultCurrency.FormatPrice(-this.ValueWithVat);

                    s += ")";

                    return s;
                }
                else
                    return String.Format("{0} ({1}%)", TextID, -this.Value);
            }
        }

        #endregion Displaying

        #region Properties

        /// <summary>
        /// Kod slevy
        /// </summary>
        public int IDDiscount
        {
            get { return _Attributes.IDDiscount; }
        }

        /// <summary>
        /// Druh slevy
        /// </summary>
        public short DiscountType
        {
            get
            {
                CheckAttributes("DiscountType");
                return _Attributes.DiscountType;
            }
            set
            {
                _Attributes.DiscountType = SetAttrribute(ref _Attributes.DiscountType, value);
            }
        }

        /// <summary>
        /// Hodnota slevy
        /// </summary>
        public double Value
        {
            get
            {
                CheckAttributes("Value");
                return _Attributes.Value;
            }
            set
            {
                _Attributes.Value = SetAttrribute(ref _Attributes.Value, value);
            }
        }

        /// <summary>
        /// Hodnota slevy s DPH
        /// </summary>
        public double ValueWithVat
        {
            get
            {
                CheckAttributes("ValueWithVat");
                return _Attributes.ValueWithVat;
            }
            set
            {
                _Attributes.ValueWithVat = SetAttrribute(ref _Attributes.ValueWithVat, value);
            }
        }

        /// <summary>
        /// Absolutni hodnota true/relativni hodnota false
        /// </summary>
        public bool IsAbsolute
        {
            get
            {
                CheckAttributes("IsAbsolute");
                return _Attributes.IsAbsolute;
            }
            set
            {
                _Attributes.IsAbsolute = SetAttrribute(ref _Attributes.IsAbsolute, value);
            }
        }
        
        /// <summary>
        /// Datum 'Od'
        /// </summary>
        public DateTime ValidSince
        {
            get
            {
                CheckAttributes("ValidSince");
                return _Attributes.ValidSince;
            }
            set
            {
                _Attributes.ValidSince = SetAttrribute(ref _Attributes.ValidSince, value);
            }
        }

        /// <summary>
        /// Datum 'Do'
        /// </summary>
        public DateTime ValidThru
        {
            get
            {
                CheckAttributes("ValidThru");
                return _Attributes.ValidThru;
            }
            set
            {
                _Attributes.ValidThru = SetAttrribute(ref _Attributes.ValidThru, value);
            }
        }

        /// <summary>
        /// Je sleva v surpre sa aplikuje na danu hodnotu
        /// spravne? 
        /// </summary>
        public bool IsValidDiscount()
        {
            // Same as IsValidDiscount(true), so the date range is checked as well.
            return IsValidDiscount(true);
        }

        /// <summary>
        /// Je sleva v surpre sa aplikuje na danu hodnotu
        /// spravne? 
        /// </summary>
        /// <param name="includingTime">kontrolovat at do casu</param>
        public bool IsValidDiscount(bool includingTime)
        {
            // Starts as valid; each check below can only turn it false, and later checks run only
            // while it is still true.
            bool valid = true;

            if (includingTime)
            {
                // An unset start date counts as already started; a set one must be strictly
                // earlier than now.
                valid = (this.ValidSince == DBEngine.DATETIME_NULL_VALUE || this.ValidSince < DateTime.Now);
                if (valid)
                {
                    DateTime dt = DateTime.Now;
                    // With UseDiscountValidThruDate, the end date is compared with midnight today,
                    // so an end date of today stays valid all day. Example at 15:00 with ValidThru
                    // today 00:00: it passes with the setting, but fails without it because 00:00
                    // is earlier than 15:00.
                    if (this.BusinessCore.PriceModule.UseDiscountValidThruDate)
                        dt = dt.Date; //pouze datum bez casu

                    valid = ( this.ValidThru == DBEngine.DATETIME_NULL_VALUE || this.ValidThru >= dt);                 
                }
            }

            // Even inside its dates, a discount whose net and gross values are both Int32.MinValue
            // is not valid.
            if (valid)
                valid = ((this.Value != Int32.MinValue) || (this.ValueWithVat != Int32.MinValue));

            return valid;
        }

        /// <summary>
        /// Tells whether the discount's validity changed state between since and now. It is true
        /// when the discount started after since and is running now, or when it ended after since
        /// but before now. Example: since is yesterday, ValidSince is this morning and ValidThru is
        /// unset, which gives true. A discount with no dates at all never triggers.
        /// </summary>
        public bool ValidityTriggeredSince(DateTime since)
        {
            if(this.ValidThru == DBEngine.DATETIME_NULL_VALUE
                && this.ValidSince == DBEngine.DATETIME_NULL_VALUE)
                return false;
            else if(this.ValidSince > since 
                && this.ValidSince <= DateTime.Now 
                && (this.ValidThru == DBEngine.DATETIME_NULL_VALUE || this.ValidThru > DateTime.Now))
                return true;
            else if(this.ValidThru > DBEngine.DATETIME_NULL_VALUE
                && this.ValidThru > since
                && this.ValidThru < DateTime.Now)
                return true;
            return false;
        }

        /// <summary>
        /// minimalni mnozstvi, od ktereho se sleva uplatnuje
        /// </summary>
        public double MinimumAmount
        {
            get
            {
                CheckAttributes("MinimumAmount");
                return _Attributes.MinimumAmount;
            }
            set
            {
                _Attributes.MinimumAmount = SetAttrribute(ref _Attributes.MinimumAmount, value);
            }
        }

        /// <summary>
        /// Maximalni mnozstvi, do ktereho se sleva uplatnuje
        /// </summary>
        public double MaximumAmount
        {
            get
            {
                CheckAttributes("MaximumAmount");
                return _Attributes.MaximumAmount;
            }
            set
            {
                _Attributes.MaximumAmount = SetAttrribute(ref _Attributes.MaximumAmount, value);
            }
        }

        /// <summary>
        /// Cena od ktere se sleva poskytuje
        /// </summary>
        public double MinimumPrice
        {
            get
            {
                CheckAttributes("MinimumPrice");
                return _Attributes.MinimumPrice;
            }
            set
            {
                _Attributes.MinimumPrice = SetAttrribute(ref _Attributes.MinimumPrice, value);
            }
        }

        /// <summary>
        /// Maximalni cena, do ktere se sleva poskytuje
        /// </summary>
        public double MaximumPrice
        {
            get
            {
                CheckAttributes("MaximumPrice");
                return _Attributes.MaximumPrice;
            }
            set
            {
                _Attributes.MaximumPrice = SetAttrribute(ref _Attributes.MaximumPrice, value);
            }
        }

        /// <summary>
        /// Aplikace podminek mnostevni slevy
        /// </summary>
        public short AmountDiscountApplicationRule
        {
            get
            {
                CheckAttributes("AmountDiscountApplicationRule");
                return _Attributes.AmountDiscountApplicationRule;
            }
            set
            {
                _Attributes.AmountDiscountApplicationRule = SetAttrribute(ref _Attributes.AmountDiscountApplicationRule, value);
            }
        }

        /// <summary>
        /// Kod cenove hladiny
        /// </summary>
        public int IDLevel
        {
            get
            {
                CheckAttributes("IDLevel");
                return _Attributes.IDLevel;
            }
            set
            {
                _Attributes.IDLevel = SetAttrribute(ref _Attributes.IDLevel, value);
            }
        }

        /// <summary>
        /// Cenova hladina k 
        /// </summary>
        public Level Level
        {
            get
            {
                // Loads the Level for IDLevel through the base helper and keeps the result in
                // _Level.
                return _Level = (Level)GetPropertyValue("Level", _Level, IDLevel);
            }
            set
            {
                // Setting the object also writes its IDLevel into the attributes, or
                // Int32.MinValue when null is given.
                _Level = (Level)SetProperty(_Level, value, ref _Attributes.IDLevel, value != null ? value.IDLevel : Int32.MinValue);
            }
        }

        /// <summary>
        /// Seznam slev pro specialni cenove hladiny partneru
        /// </summary>
        public DiscountForRightsHolderCollection DiscountsForRightsHolder
        {
            get
            {
                // Created on first access and then kept. In exchange mode, when this discount sits
                // in a DiscountCollection, the links come from that collection's shared query,
                // picked for this item by CollectionIndex. Otherwise a collection owned by this
                // discount is created.
                if (_DiscountsForRightsHolder == null)
                {
                    if (BusinessCore.ForExchange &&
                        ParentCollection as DiscountCollection != null)
                    {
                        _DiscountsForRightsHolder = (ParentCollection as DiscountCollection).GetDiscountsForRightsHolderForDiscount(CollectionIndex);
                    }
                    else
                        _DiscountsForRightsHolder = new DiscountForRightsHolderCollectionForRH(_BusinessCore,
                        "DiscountsForRightsHolder", this);
                }
                return _DiscountsForRightsHolder;
            }
        }

        /// <summary>
        /// Sleva je priradena zakaznikovi?
        /// </summary>
        public bool IsForCustomerRole()
        {
            // Fetches the CUSTOMER role on each call and scans the links for its rights holder ID.
            // The role is not stored in the customer field, so this check never causes it to be
            // saved.
            Role cust = this.BusinessCore.GetRole(EnumRole.CUSTOMER);
            for (Int32 i = 0; i < this.DiscountsForRightsHolder.Count; i++)
            {
                if (this.DiscountsForRightsHolder[i].IDRightsHolder == cust.IDRightsHolder)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Sleva je priradena guest uctu?
        /// </summary>
        public bool IsForGuest()
        {
            // This local guest hides the field of the same name, so the check leaves the field
            // untouched and SaveAttrs will not save the account because of it.
            Account guest = this.BusinessCore.GetAccount("GUEST");
            for (Int32 i = 0; i < this.DiscountsForRightsHolder.Count; i++)
            {
                if (this.DiscountsForRightsHolder[i].IDRightsHolder == guest.IDRightsHolder)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Toggles whether the discount is applicable to the GUEST account
        /// </summary>
        public bool GuestDiscount
        {
            get { return IsForGuest(); }
            // Setting false does nothing; only true adds the guest link.
            set { if (value) AddDiscountToGuest(); }
        }

        /// <summary>
        /// Toggles whether the discount is applicable to the CUSTOMER role, i.e. every registered customer (not guest)
        /// </summary>
        public bool CustomerDiscount
        {
            get { return IsForCustomerRole(); }
            // As with GuestDiscount, only a true value has an effect.
            set { if (value) AddDiscountToCustomer(); }
        }

        /// <summary>
        /// Prida slevu k roli zakazniku
        /// </summary>
        public void AddDiscountToCustomer()
        {
            // The role is loaded once and kept in customer, which also makes the next SaveAttrs
            // save it.
            if (this.customer == null)
                this.customer = this.BusinessCore.GetRole(EnumRole.CUSTOMER);

            // A discount already linked to the role is left as it is, so repeated calls add no
            // duplicate link.
            DiscountForRightsHolder dfrh = this.DiscountsForRightsHolder.FindByRightsHolder(customer.IDRightsHolder);
            if (dfrh != null)
                return;

            // The role is prepared for update before its rights holder receives the discount. The
            // link returned by AddDiscount is then added to this discount's own list, so both
            // sides hold it.
            this.customer.PrepareForUpdate();
            this.DiscountsForRightsHolder.Add(this.customer.RightsHolder.AddDiscount(this));
        }

        /// <summary>
        /// Prida slevu k uctu guest
        /// </summary>
        public void AddDiscountToGuest()
        {
            // Unlike the customer path, the account is fetched again on every call, and the
            // duplicate check is a plain scan by rights holder ID.
            this.guest = this.BusinessCore.GetAccount("GUEST");
            for (Int32 i = 0; i < this.DiscountsForRightsHolder.Count; i++)
            {
                if (this.DiscountsForRightsHolder[i].IDRightsHolder == this.guest.IDRightsHolder)
                    return;
            }
            this.guest.PrepareForUpdate();
            this.DiscountsForRightsHolder.Add(this.guest.RightsHolder.AddDiscount(this));
        }

        #endregion
        
        #region Private Support Methods

        protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override Quaretix.InShop.MicroCore.BaseModule Get_Module()
        {
            return BusinessCore.MicroCore.Catalogue.Prices.Currency;
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            // The discount record is saved first. The role and account changed by the Add methods
            // are saved afterwards, unless SaveOnlyDiscount is set.
            base.SaveAttrs(CheckVersion);
            if (!this.SaveOnlyDiscount)
            {
                if (customer != null)
                    customer.Save(CheckVersion);
                if (guest != null)
                    guest.Save(CheckVersion);
            }

            // The flag is reset whatever its value, so it covers only this one save; cached prices
            // are cleared after every save.
            this.SaveOnlyDiscount = false;
            this.InvalidateFinalProductPrices();
        }

        /// <summary>
        /// Deletes precomputed prices that involve this discount. It runs only when the discount
        /// has a positive ID, the core is in server mode, and final prices are kept in the
        /// database; otherwise it does nothing.
        /// </summary>
        private void InvalidateFinalProductPrices()
        {
            if (IDDiscount > 0 &&
                 BusinessCore.ServerMode &&
                 Modules.PriceModule.PriceModule.IsFinalProductPricesInDBEnabled)
            {
                // First batch: removes the final prices and final part prices of every product
                // linked to this discount in ProductInDiscount. Each delete runs only if its table
                // exists.
                string sql = @"IF OBJECT_ID('dbo.FinalProductPrices') IS NOT NULL 
   Delete dbo.FinalProductPrices from dbo.FinalProductPrices INNER JOIN dbo.ProductInDiscount ON ProductInDiscount.intIDProduct = FinalProductPrices.intIDProduct where intIDDiscount=@intIDDiscount; 
IF OBJECT_ID('dbo.FinalProductPartPrices') IS NOT NULL 
   Delete dbo.FinalProductPartPrices from dbo.FinalProductPartPrices INNER JOIN dbo.ProductInDiscount ON ProductInDiscount.intIDProduct = FinalProductPartPrices.intIDProduct where intIDDiscount=@intIDDiscount; 
";
                int promaz = BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, sql,
                    new System.Data.SqlClient.SqlParameter("@intIDDiscount", this.IDDiscount));

                // Second batch: removes the final prices of assemblies that contain such a linked
                // product as a component in ComponentOfProduct.
                sql = @"IF OBJECT_ID('dbo.FinalProductPrices') IS NOT NULL 
   Delete dbo.FinalProductPrices from dbo.ProductInDiscount  
      INNER JOIN ComponentOfProduct ON ProductInDiscount.intIDProduct = ComponentOfProduct.intIDProduct 
      INNER JOIN FinalProductPrices ON FinalProductPrices.intIDProduct = ComponentOfProduct.intIDProductAssembly 
   where intIDDiscount=@intIDDiscount;";

                promaz = BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, sql,
                    new System.Data.SqlClient.SqlParameter("@intIDDiscount", this.IDDiscount));
            }
        }

        protected override void Delete(bool ForceDelete)
        {
            // The price cleanup runs before the base delete.
            this.InvalidateFinalProductPrices();
            base.Delete(ForceDelete);
        }

        public void RemoveFromCustomer()
        {
            // Only undoes a customer link made by AddDiscountToCustomer on this same object; when
            // customer was never loaded, nothing happens.
            if (customer != null)
            {
                customer.RightsHolder.RemoveNonSavedDiscount(this);
            }
        }

        /// <summary>
        /// Porovna aktualni slevu s jinou, at se zjisti rozdil
        /// jestli je rozdil v neznamku, nebo se jedna o neco jineho
        /// </summary>
        /// <param name="Price">hodnota vypoctena s aktualni slevou</param>
        public double CompareDiscount(Discount discount, double Price)
        {
            // Returns this discount's effect minus the other's. For two absolute or two relative
            // discounts it is simply the difference of their Values. For mixed kinds, each is
            // first turned into a resulting price: absolute gives Price + Value, relative gives
            // Price + Price * Value / 100. Example: Price 200, this absolute 30 and the other
            // relative 10 give 230 - 220 = 10.
            if ((this.IsAbsolute && discount.IsAbsolute) || (!(this.IsAbsolute) && !(discount.IsAbsolute)))
            {
                return Value - discount.Value;
            }
            else
            {
                return ((IsAbsolute ? Price + Value : Price + Price * Value / 100) - (discount.IsAbsolute ? Price + discount.Value : Price + Price * discount.Value / 100));
            }
        }

        protected override string GetPrimaryKeyLabelLower()
        {
            // Only a non-empty label is cached, so an empty label from the base class is requested
            // again on each call.
            if (!String.IsNullOrEmpty(_primaryKeyLabelLower)) return _primaryKeyLabelLower;

            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;
        }

        #endregion

        #region ForShopManager

        public object SalesIncentive { get; set; }
        #endregion
    }
}
