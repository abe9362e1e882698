/*
 * Models a shop currency as a business object. Its stored attributes (code, symbol, rounding,
 * exchange rates, a linked dual currency and its settings) sit in one attribute record, while
 * names and descriptions live in a per-language LanguageDependant object. Prices are formatted
 * with three strings: a whole-number format, a decimal format, and a pattern that joins the number
 * and the symbol. They are read from the CURRENCYFORMATS global setting named by CurrencyFormat or
 * DualCurrencyFormat, parsed, and cached in the BusinessCore container under this currency's
 * primary key. Saving writes the LanguageDependant first so a new currency can store its ID. Price
 * adjust settings come from app settings, the core cache, a global section or the price module
 * default, tried in that order.
 */
using System;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Prices;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
	public class Currency : ISObjectBase, IEquatable<Currency>
	{
		/// <summary>
		/// Hides the base field with the currency-specific record; the Attributes override returns
		/// it, so base logic works on this record.
		/// </summary>
		private new CurrencyAttributes _Attributes = new CurrencyAttributes();
		private const string FORMAT_CURRENCY_SECTION = "CURRENCYFORMATS";
        private const string FORMAT_PRICE_SECTION = "PRICE";
		private Currency _DualCurrency = null;
		private LanguageDependant _LanguageDependant = null;
        private LanguageAttrs _DefaultLangAttrs = null;

        /// <summary>
        /// Static, so one value is shared by every Currency instance once it has been computed.
        /// </summary>
        private static string _primaryKeyLabelLower;

        private PriceAdjustSetting _ProductPriceAdjustSetting = null;


		/// <summary>
		/// Always throws; a currency must be built with a BusinessCore through one of the other
		/// constructors.
		/// </summary>
		public Currency()
		{
			throw new System.Exception("Nespravne uziti, tento konstruktor se nesmi volat!");
		}
		public Currency(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey)
		{
		}
		/// <summary>
		/// A fresh LanguageDependant is created only when the base marked the object as newly
		/// inserted; loaded currencies get theirs lazily through the LanguageDependant property.
		/// </summary>
		public Currency(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing) : base(14, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
		{
			if (_SaveState == EnumSaveState.INSERTED) _LanguageDependant = new LanguageDependant(inBusinessCore);
		}
		public Currency(BusinessCore inBusinessCore, ObjectData Data, string Property) : base (inBusinessCore, Data, Property)
		{
		}
		public Currency(BusinessCore core, ObjectAttributes attrs) : base(core, attrs)
		{
		}
		/// <summary>
		/// A new currency always gets its own LanguageDependant, which SaveAttrs saves before the
		/// currency row.
		/// </summary>
		public Currency(BusinessCore inBusinessCore) : base(14,inBusinessCore)
		{
			_LanguageDependant = new LanguageDependant(inBusinessCore);
		}



		public int IDCurrency
		{
			get 
			{ 
				return _Attributes.IDCurrency; 
			}
		}


  
		[ExchangeAttrs(true)]
		public string Code
		{
			get 
			{ 
				CheckAttributes("Code");
				return _Attributes.Code;     
			}
			set 
			{
				_Attributes.Code = SetAttrribute(ref _Attributes.Code, value, "Code");
			}
		}


		[ExchangeAttrs(true)]
		public string DualPriceFormat
		{
			get 
			{ 
				CheckAttributes("DualPriceFormat");
				return _Attributes.DualPriceFormat; 
			}
			set 
			{
				_Attributes.DualPriceFormat = SetAttrribute(ref _Attributes.DualPriceFormat, value, "DualPriceFormat");
			}
		}


        [ExchangeAttrs(true)]
        public double RoundProductPrice
        {
            get
            {
                CheckAttributes("RoundProductPrice");
                return _Attributes.RoundProductPrice;
            }
            set
            {
                _Attributes.RoundProductPrice = SetAttrribute(ref _Attributes.RoundProductPrice, value, "RoundProductPrice");
            }
        }


        [ExchangeAttrs(true)]
        public double RoundOrderPrice
        {
            get
            {
                CheckAttributes("RoundOrderPrice");
                return _Attributes.RoundOrderPrice;
            }
            set
            {
                _Attributes.RoundOrderPrice = SetAttrribute(ref _Attributes.RoundOrderPrice, value, "RoundOrderPrice");
            }
        }


		[ExchangeAttrs(true)]
		public string CurrencyFormat
		{
			get 
			{ 
				CheckAttributes("CurrencyFormat");
				return _Attributes.CurrencyFormat; 
			}
			set 
			{
				_Attributes.CurrencyFormat = SetAttrribute(ref _Attributes.CurrencyFormat, value, "CurrencyFormat");
				// The three non-dual cached formats are keyed by primary key and are dropped here
				// so the next format read uses the setting named by the new value; the
				// DUALCURRENCY_ entries are left as they are.
				_BusinessCore.RemoveObjectFromContainer(this.PrimaryKey.ToString(), "CURRENCY_INTPRICEFORMAT", this.GetType());
				_BusinessCore.RemoveObjectFromContainer(this.PrimaryKey.ToString(), "CURRENCY_DECIMALFORMAT", this.GetType());
				_BusinessCore.RemoveObjectFromContainer(this.PrimaryKey.ToString(), "CURRENCY_PRICEWITHCURRENCYFORMAT", this.GetType());
			}
		}


		[ExchangeAttrs(true)]
		public string Symbol 
		{
			get 
			{ 
				CheckAttributes("Symbol");
				return _Attributes.Symbol; 
			}
			set 
			{
				_Attributes.Symbol = SetAttrribute(ref _Attributes.Symbol, value, "Symbol");
			}
		}


		[ExchangeAttrs(true)]
		public bool IsRoot 
		{
			get 
			{ 
				CheckAttributes("IsRoot");
				return _Attributes.IsRoot; 
			}
			set 
			{
				_Attributes.IsRoot = SetAttrribute(ref _Attributes.IsRoot, value, "IsRoot");
				// Exceptions from RefreshCurrencies are swallowed, so the new flag value is kept
				// even when the refresh fails.
				try
				{
					_BusinessCore.PriceModule.RefreshCurrencies();
				}
                catch (Exception) {}
			}
		}


		[ExchangeAttrs(true)]
		public double RootCurrencyExchangeRate 
		{
			get 
			{ 
				CheckAttributes("RootCurrencyExchangeRate");
				return _Attributes.RootCurrencyExchangeRate; 
			}
			set 
			{
				_Attributes.RootCurrencyExchangeRate = SetAttrribute(ref _Attributes.RootCurrencyExchangeRate, value, "RootCurrencyExchangeRate");
			}
		}


		/// <summary>
		/// The automatic rate is returned only when four conditions hold: server mode,
		/// IsAutoUpdated, an AutoExchangeRate other than INT_NULL_VALUE, and price module
		/// permission. In every other case the manually stored RootCurrencyExchangeRate is used.
		/// </summary>
		public double GetRootCurrencyExchangeRate ()
		{
			if (_BusinessCore.ServerMode && IsAutoUpdated && AutoExchangeRate!=DatabaseLayer.DBEngine.INT_NULL_VALUE && _BusinessCore.PriceModule.CanUseAutoUpdatedCurrencyRates) 
			{
				return AutoExchangeRate;
			}
			return RootCurrencyExchangeRate;
		}
	
	
		[ExchangeAttrs(true)]
		public double ModAutoExchangeRate
		{
			get 
			{ 
				CheckAttributes("ModAutoExchangeRate");
				return _Attributes.ModAutoExchangeRate; 
			}
			set 
			{
				_Attributes.ModAutoExchangeRate = SetAttrribute(ref _Attributes.ModAutoExchangeRate, value, "ModAutoExchangeRate");
			}
		}


		public double AutoExchangeRate
		{
			get 
			{ 
				CheckAttributes("AutoExchangeRate");
				return _Attributes.AutoExchangeRate; 
			}
			set 
			{
				_Attributes.AutoExchangeRate = SetAttrribute(ref _Attributes.AutoExchangeRate, value, "AutoExchangeRate");
			}
		}


		public bool IsAutoUpdated 
		{
			get 
			{ 
				CheckAttributes("IsAutoUpdateExchangeRate");
				return _Attributes.IsAutoUpdated; 
			}
			set 
			{
				_Attributes.IsAutoUpdated = SetAttrribute(ref _Attributes.IsAutoUpdated, value, "IsAutoUpdated");
				// Turning the flag off resets the automatic rate to INT_NULL_VALUE, so
				// GetRootCurrencyExchangeRate keeps using the manual rate until a new automatic
				// rate is set, even if the flag is turned on again.
				if (!value) this.AutoExchangeRate = DatabaseLayer.DBEngine.INT_NULL_VALUE;
			}
		}


		public int IDLanguageDependant
		{
			get 
			{ 
				CheckAttributes("IDLanguageDependant");
				return _Attributes.IDLanguageDependant; 
			}
		}


		[ExchangeAttrs(true)]
		public int IDDualCurrency
		{
			get 
			{ 
				CheckAttributes("IDDualCurrency");
				return _Attributes.IDDualCurrency; 
			}
			set 
			{
				_Attributes.IDDualCurrency = SetAttrribute(ref _Attributes.IDDualCurrency, value, "IDDualCurrency");
			}
		}


		[ExchangeAttrs(true)]
		public double DualCurrencyRate
		{
			get 
			{ 
				CheckAttributes("DualCurrencyRate");
				return _Attributes.DualCurrencyRate; 
			}
			set 
			{
				_Attributes.DualCurrencyRate = SetAttrribute(ref _Attributes.DualCurrencyRate, value, "DualCurrencyRate");
			}
		}


        [ExchangeAttrs(true)]
        public double DualRoundProductPrice
        {
            get
            {
                CheckAttributes("DualRoundProductPrice");
                return _Attributes.DualRoundProductPrice;
            }
            set
            {
                _Attributes.DualRoundProductPrice = SetAttrribute(ref _Attributes.DualRoundProductPrice, value, "DualRoundProductPrice");
            }
        }


        [ExchangeAttrs(true)]
        public double DualRoundOrderPrice
        {
            get
            {
                CheckAttributes("DualRoundOrderPrice");
                return _Attributes.DualRoundOrderPrice;
            }
            set
            {
                _Attributes.DualRoundOrderPrice = SetAttrribute(ref _Attributes.DualRoundOrderPrice, value, "DualRoundOrderPrice");
            }
        }


		[ExchangeAttrs(true)]
		public string DualCurrencyFormat
		{
			get 
			{ 
				CheckAttributes("DualCurrencyFormat");
				return _Attributes.DualCurrencyFormat; 
			}
			set 
			{
				_Attributes.DualCurrencyFormat = SetAttrribute(ref _Attributes.DualCurrencyFormat, value, "DualCurrencyFormat");
			}
		}

		[ExchangeAttrs(true)]
		public short DualCurrencyRoundType
		{
			get 
			{ 
				CheckAttributes("DualCurrencyRoundType");
				return _Attributes.DualCurrencyRoundType; 
			}
			set 
			{
				_Attributes.DualCurrencyRoundType = SetAttrribute(ref _Attributes.DualCurrencyRoundType, value, "DualCurrencyRoundType");
			}
		}








		public LanguageDependant LanguageDependant
		{
			get 
			{
				// Loaded by IDLanguageDependant on first use, and the result is kept in the field.
				return _LanguageDependant = (LanguageDependant)GetPropertyValue("LanguageDependant", _LanguageDependant, IDLanguageDependant);
			}
		}

	

		// External IDdependant tables
		[ExchangeAttrs(true)]
		public Currency DualCurrency
		{
			get 
			{
				return _DualCurrency = (Currency)GetPropertyValue("DualCurrency", _DualCurrency, IDDualCurrency);
			}
			set 
			{
				// Keeps IDDualCurrency equal to the assigned currency's ID; assigning null writes
				// int.MinValue.
				_DualCurrency = (Currency)this.SetProperty(_DualCurrency, value, ref _Attributes.IDDualCurrency, value != null ? value.IDCurrency : int.MinValue, "DualCurrency");
			}
		}



	







		protected override BaseAttributes Attributes
		{
			get
			{
				return _Attributes;
			}
		}

		protected override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Catalogue.Prices.Currency;
		}



		/// <summary>
		/// Order matters here: the LanguageDependant is saved first, so a newly inserted one has
		/// its ID before the currency row that refers to it is written by the base save.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			if (_LanguageDependant != null) 
			{
				_LanguageDependant.Save(CheckVersion);
				// The ID is copied only for an inserted currency; a loaded currency already holds
				// its IDLanguageDependant.
				if (_SaveState == EnumSaveState.INSERTED) _Attributes.IDLanguageDependant = _LanguageDependant.IDLanguageDependant;
			}
			base.SaveAttrs(CheckVersion);
		}

		protected override EnumSaveState GetPropertiesState()
		{
			EnumSaveState res = base.GetPropertiesState();
			// Any change in the LanguageDependant raises the state to UPDATED, even when the
			// currency's own attributes are unchanged.
			res = WriteSinglePropertyToSaveInfos (_LanguageDependant, "LanguageDependant") != EnumSaveState.UNCHANGED ? EnumSaveState.UPDATED : res;
			return res;
		}

		protected override string GetPrimaryKeyLabelLower()
		{
			// The first non-empty label from the base is cached in the static field and returned
			// for all later calls on any Currency.
			if (!string.IsNullOrEmpty(_primaryKeyLabelLower)) return _primaryKeyLabelLower;
			_primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
			return _primaryKeyLabelLower;
		}

		// Language Attributes 
		[ExchangeAttrs(true, "LanguageDependant", "LanguageDependant")]
		public new LanguageAttrsCollection LanguageAttrs
		{
			// Goes through LanguageDependant, so reading it may load that object first.
			get { return (LanguageAttrsCollection)this.LanguageDependant.LanguageAttrs; }
		}

		public new LanguageAttrs SelectedLangAttrs
		{
			get { return this.LanguageDependant.SelectedLangAttrs; }
		}

		public string Name 
		{
			get 
			{ 
				// Falls back from the selected language's text to the default language's text, and
				// gives null when neither exists.
				if (SelectedLangAttrs!=null) return SelectedLangAttrs.Name; 
				else if (DefaultLangAttrs!=null) return DefaultLangAttrs.Name; 
				else return null;
			}
			set  
			{ 
				// When no language attributes are selected, attributes for the active language are
				// added first so that the assignment below has a target; Description uses the same
				// step.
				if (this.SelectedLangAttrs==null) LanguageDependant.AddLanguageAttrs(_BusinessCore.ActiveLanguage);
				this.SelectedLangAttrs.Name = value;
			}
		}

		// Predvyplni hodnoty
		public override void PrefillValues()
		{
			// Does nothing when no active language is set.
			if (_BusinessCore.ActiveLanguage!=null) AddLanguageAttrs(_BusinessCore.ActiveLanguage);
		}

		public string Description 
		{
			get 
			{ 
				if (SelectedLangAttrs!=null) return SelectedLangAttrs.Description; 
				else if (DefaultLangAttrs!=null) return DefaultLangAttrs.Description; 
				else return null;
			}
			set  
			{ 
				if (this.SelectedLangAttrs==null) LanguageDependant.AddLanguageAttrs(_BusinessCore.ActiveLanguage);
				this.SelectedLangAttrs.Description = value;
			}
		}


		// Adds new LanguageAttrs for specific language - preffered it not to use manually
		public LanguageAttrs AddLanguageAttrs (Language Language)
		{
			// Keeps at most one entry per language ID by returning an existing entry instead of
			// adding a duplicate.
			for (int i=0; i<this.LanguageAttrs.Count; i++)
			{
				if (this.LanguageAttrs[i].IDLanguage == Language.IDLanguage) return this.LanguageAttrs[i];
			}
			// With no entry for the language, a new one is built for this LanguageDependant and
			// appended to the collection.
			LanguageAttrs newLA = new LanguageAttrs(_BusinessCore, this.LanguageDependant, Language, true);
            this.LanguageAttrs.Add(newLA);
			return newLA;
		}



		/// <summary>
		/// This and the other DefaultName properties only pass through to the LanguageDependant.
		/// </summary>
		public string DefaultNameCS 
		{
			get 
			{
				return this.LanguageDependant.DefaultNameCS;
			}
			set 
			{
				this.LanguageDependant.DefaultNameCS = value;
			}
		}


		public string DefaultNameSK 
		{
			get 
			{
				return this.LanguageDependant.DefaultNameSK;
			}
			set 
			{
				this.LanguageDependant.DefaultNameSK = value;
			}
		}


		public string DefaultNameEN 
		{
			get 
			{
				return this.LanguageDependant.DefaultNameEN;
			}
			set 
			{
				this.LanguageDependant.DefaultNameEN = value;
			}
		}
    
		public string DefaultNameDE 
		{
			get 
			{
				return this.LanguageDependant.DefaultNameDE;
			}
			set 
			{
				this.LanguageDependant.DefaultNameDE = value;
			}
		}    



		/// <summary>
		/// Formatuje cenu v aktualni mene podle formatu definovaneho v ini
		/// Format v ini je oddeleny ; a formatuje se bud 
		/// na cele cislo CURRENCYFORMATS.PRICE.<b>Code</b>.<b>CurrencyFormat</b>.0,
		/// na desetinne cislo CURRENCYFORMATS.PRICE.<b>Code</b>.<b>CurrencyFormat</b>.0.00 nebo 
		/// s mena a symbolem CURRENCYFORMATS.PRICE.<b>Code</b>.<b>CurrencyFormat</b>.{0} {1}
		/// Code je cizi klic na tabulku Currency a CurrencyFormat je attribut brane z tabulky Currency
		/// </summary>
		/// <param name="Price">Cena pro formatovani</param>
		/// <returns>Naformatovaneho textovou reprezentaci ceny</returns>
		public string FormatPrice (double Price)
		{
			try 
			{
				// INT_NULL_VALUE is treated as a price of zero, so an unset price still formats as
				// 0.
				if (Price==DatabaseLayer.DBEngine.INT_NULL_VALUE) Price = 0;
 
				string wholePriceFormat = null;
				string decimalFormat = null;
				string priceWithCurrencyFormat = null;

				// Each of the three format strings is looked up in the container under this
				// primary key; an entry that is not a string is ignored and leaves the format
				// null.
				object objSett = _BusinessCore.GetObjectFromContainer(this.PrimaryKey.ToString(), "CURRENCY_INTPRICEFORMAT", GetType());				
				if (objSett != null && objSett is string) wholePriceFormat = objSett.ToString();

				objSett = _BusinessCore.GetObjectFromContainer(this.PrimaryKey.ToString(), "CURRENCY_DECIMALFORMAT", GetType());			        
                if (objSett != null && objSett is string) decimalFormat = objSett.ToString();

				objSett = _BusinessCore.GetObjectFromContainer(this.PrimaryKey.ToString(), "CURRENCY_PRICEWITHCURRENCYFORMAT", GetType());			        
				if (objSett != null && objSett is string) priceWithCurrencyFormat = objSett.ToString();

				// If any of the three is missing, all three are read again from the setting, which
				// also caches them. If no setting exists they stay null, and the call below then
				// ends in its fallback text.
				if (wholePriceFormat == null || decimalFormat ==null || priceWithCurrencyFormat == null)
				{
					ReadFormatPriceSetting (ref wholePriceFormat, ref decimalFormat, ref priceWithCurrencyFormat);
				}

				return FormatPrice (Price, wholePriceFormat, decimalFormat, priceWithCurrencyFormat);

			}
			catch (Exception ex) 
			{ 
				// Fallback output is the raw number, a space and the symbol; for example 12.5 with
				// symbol $ gives "12.5 $".
				return Price + @" " + this.Symbol; 
			}		
		}


		/// <summary>
		/// Formatuje cenu v alternativni (duální) mìnì podle formatu definovaneho v ini
		/// Format v ini je oddeleny ; a formatuje se bud 
		/// na cele cislo CURRENCYFORMATS.PRICE.<b>Code (hodnota pevnì dána na DUAL)</b>.0,
		/// na desetinne cislo CURRENCYFORMATS.PRICE.<b>Code</b>.0.00 nebo 
		/// s mena a symbolem CURRENCYFORMATS.PRICE.<b>Code</b>.{0} {1}
		/// Code je dána na DUAL
		/// </summary>
		/// <param name="Price">Cena pro formatovani</param>
		/// <returns>Naformatovaneho textovou reprezentaci ceny</returns>
		public string DualFormatPrice (double Price)
		{
			try 
			{
				if (Price==DatabaseLayer.DBEngine.INT_NULL_VALUE) Price = 0;
 
				string wholePriceFormat = null;
				string decimalFormat = null;
				string priceWithCurrencyFormat = null;

				// The dual formats use their own DUALCURRENCY_ keys, so they are cached apart from
				// the normal formats of the same currency.
				object objSett = _BusinessCore.GetObjectFromContainer(this.PrimaryKey.ToString(), "DUALCURRENCY_INTPRICEFORMAT", GetType());			        
				if (objSett != null && objSett is string) wholePriceFormat = objSett.ToString();

				objSett = _BusinessCore.GetObjectFromContainer(this.PrimaryKey.ToString(), "DUALCURRENCY_DECIMALFORMAT", GetType());			        
				if (objSett != null && objSett is string) decimalFormat = objSett.ToString();

				objSett = _BusinessCore.GetObjectFromContainer(this.PrimaryKey.ToString(), "DUALCURRENCY_PRICEWITHCURRENCYFORMAT", GetType());			        
				if (objSett != null && objSett is string) priceWithCurrencyFormat = objSett.ToString();

				if (wholePriceFormat == null || decimalFormat ==null || priceWithCurrencyFormat == null)
				{
					ReadFormatDualPriceSetting (ref wholePriceFormat, ref decimalFormat, ref priceWithCurrencyFormat);
                }

				return FormatPrice (Price, wholePriceFormat, decimalFormat, priceWithCurrencyFormat);

			}
			catch (Exception ex) 
			{
				return Price + @" " + this.Symbol; 
			}		
		}

	

		public string FormatPrice (double Price, string IntPriceFormat, string DecimalFormat, string PriceWithCurrencyFormat)
		{
			string Result;

			try 
			{
				// The decimal format is used only when the price has a fractional part. For
				// example 12.5 leaves 0.5 after truncation and goes through DecimalFormat
				// "#,##0.00" as 12.50 with the current culture's separators, while 1500 goes
				// through IntPriceFormat.
				if (Price-Math.Truncate(Price) == 0) Result = Price.ToString(IntPriceFormat); else Result = Price.ToString(DecimalFormat);
				object [] param = {Result, this.Symbol};
				// In the pattern, {0} is the formatted number and {1} is the symbol, so "{0} {1}"
				// turns 12.50 into "12.50 $". A failure at any step returns the fallback text.
				Result = string.Format(PriceWithCurrencyFormat, param);
			}
			catch (Exception ex) 
			{
				return Price + @" " + this.Symbol;
			}		
			return Result;
		}


		public string FormatPrice (double Price, string IntPriceFormat, string DecimalFormat, string PriceWithCurrencyFormat, bool ShowCurrency)
		{
			string Result;

			try 
			{
				if (Price-Math.Truncate(Price) == 0) Result = Price.ToString(IntPriceFormat); else Result = Price.ToString(DecimalFormat);
				// When ShowCurrency is false, the bare formatted number is returned and
				// PriceWithCurrencyFormat is not used.
				if (ShowCurrency) 
				{
					object [] param = {Result, this.Symbol};
					Result = string.Format(PriceWithCurrencyFormat, param);
				}
			}
			catch (Exception ex) 
			{
				return Price + @" " + this.Symbol;
			}		
			return Result;
		}

	

		/// <summary>
		/// Returns the cached format, or else reads the setting. If no setting exists, the result
		/// is string.Empty, because the local strings start empty and are left untouched; the five
		/// properties below work the same way.
		/// </summary>
		public string WholePriceFormat
		{
			get	
			{ 
                object objSett = _BusinessCore.GetObjectFromContainer(this.PrimaryKey.ToString(), "CURRENCY_INTPRICEFORMAT", GetType());				
				if (objSett != null && objSett is string) return objSett.ToString();
				else
				{
					string ii = string.Empty; 
					string dd = string.Empty;
					string pp = string.Empty;
					this.ReadFormatPriceSetting(ref ii, ref dd, ref pp);
					return ii;
				}
			}
		}

		public string DecimalPriceFormat
		{
			get	
			{ 
				object objSett = _BusinessCore.GetObjectFromContainer(this.PrimaryKey.ToString(), "CURRENCY_DECIMALFORMAT", GetType());			        
				if (objSett != null && objSett is string) return objSett.ToString();
				else
				{
					string ii = string.Empty; 
					string dd = string.Empty;
					string pp = string.Empty;
					this.ReadFormatPriceSetting(ref ii, ref dd, ref pp);
					return dd;
				}
			}
		}


		public string PriceWithCurrencyFormat
		{
			get
			{ 
				object objSett = _BusinessCore.GetObjectFromContainer(this.PrimaryKey.ToString(), "CURRENCY_PRICEWITHCURRENCYFORMAT", GetType());			        
				if (objSett != null && objSett is string) return objSett.ToString();
				else
				{
					string ii = string.Empty; 
					string dd = string.Empty;
					string pp = string.Empty;
					this.ReadFormatPriceSetting(ref ii, ref dd, ref pp);
					return pp;
				}
			}
		}


		public string WholeDualPriceFormat
		{
			get	
			{ 
				object objSett = _BusinessCore.GetObjectFromContainer(this.PrimaryKey.ToString(), "DUALCURRENCY_INTPRICEFORMAT", GetType());			        
				if (objSett != null && objSett is string) return objSett.ToString();
				else
				{
					string ii = string.Empty; 
					string dd = string.Empty;
					string pp = string.Empty;
					ReadFormatDualPriceSetting(ref ii, ref dd, ref pp);
					return ii;
				}
			}
		}


		public string DecimalDualPriceFormat
		{
			get	
			{ 
				object objSett = _BusinessCore.GetObjectFromContainer(PrimaryKey.ToString(), "DUALCURRENCY_DECIMALFORMAT", GetType());			        
				if (objSett != null && objSett is string) return objSett.ToString();
				else
				{
					string ii = string.Empty; 
					string dd = string.Empty;
					string pp = string.Empty;
					ReadFormatDualPriceSetting(ref ii, ref dd, ref pp);
					return dd;
				}
			}
		}


		public string DualPriceWithCurrencyFormat
		{
			get
			{ 
				object objSett = _BusinessCore.GetObjectFromContainer(PrimaryKey.ToString(), "DUALCURRENCY_PRICEWITHCURRENCYFORMAT", GetType());			        
				if (objSett != null && objSett is string) return objSett.ToString();
				else
				{
					string ii = string.Empty; 
					string dd = string.Empty;
					string pp = string.Empty;
					ReadFormatDualPriceSetting(ref ii, ref dd, ref pp);
					return pp;
				}
			}
		}


		private void ReadFormatPriceSetting (ref string IntPriceFormat, ref string DecimalFormat, ref string PriceWithCurrencyFormat)
		{
			// The setting is looked up under CURRENCYFORMATS with CurrencyFormat as the entry and
			// PRICE as the value name. Its stored value is used unless that is empty, in which
			// case its default value is used.
			GlobalSettValue attrSett = _BusinessCore.GetGlobalSettingValue (FORMAT_CURRENCY_SECTION, this.CurrencyFormat, FORMAT_PRICE_SECTION);
			if (attrSett != null)
			{
				ParsePriceFormat (attrSett.GetSettValue().ToString()!=string.Empty ? attrSett.GetSettValue().ToString() : attrSett.DefaultValue.ToString(), out IntPriceFormat, out DecimalFormat, out PriceWithCurrencyFormat);
			    // All three parsed formats are cached under this primary key for later FormatPrice
			    // calls and format properties.
			    _BusinessCore.AddObjectToContainer(this.PrimaryKey.ToString(), "CURRENCY_INTPRICEFORMAT", this.GetType(), IntPriceFormat);
   			    _BusinessCore.AddObjectToContainer(this.PrimaryKey.ToString(), "CURRENCY_DECIMALFORMAT", this.GetType(), DecimalFormat);
 			    _BusinessCore.AddObjectToContainer(this.PrimaryKey.ToString(), "CURRENCY_PRICEWITHCURRENCYFORMAT", this.GetType(), PriceWithCurrencyFormat);
			}
		}


		private void ReadFormatDualPriceSetting (ref string IntPriceFormat, ref string DecimalFormat, ref string PriceWithCurrencyFormat)
		{
			GlobalSettValue attrSett = null;
			try
			{
				// If this lookup throws or finds nothing, the entry named DUAL is tried instead.
				attrSett = _BusinessCore.GetGlobalSettingValue (FORMAT_CURRENCY_SECTION, this.DualCurrencyFormat, FORMAT_PRICE_SECTION);
			}
			catch
			{
				attrSett = _BusinessCore.GetGlobalSettingValue (FORMAT_CURRENCY_SECTION, "DUAL", FORMAT_PRICE_SECTION);
			}
			if (attrSett == null) attrSett = _BusinessCore.GetGlobalSettingValue (FORMAT_CURRENCY_SECTION, "DUAL", FORMAT_PRICE_SECTION);
			if (attrSett != null)
			{
				ParsePriceFormat (attrSett.GetSettValue().ToString()!=string.Empty ? attrSett.GetSettValue().ToString() : attrSett.DefaultValue.ToString(), out IntPriceFormat, out DecimalFormat, out PriceWithCurrencyFormat);
			    _BusinessCore.AddObjectToContainer(PrimaryKey.ToString(), "DUALCURRENCY_INTPRICEFORMAT", this.GetType(), IntPriceFormat);
   			    _BusinessCore.AddObjectToContainer(PrimaryKey.ToString(), "DUALCURRENCY_DECIMALFORMAT", GetType(), DecimalFormat);
 			    _BusinessCore.AddObjectToContainer(PrimaryKey.ToString(), "DUALCURRENCY_PRICEWITHCURRENCYFORMAT", this.GetType(), PriceWithCurrencyFormat);
			}
		}


		/// <summary>
		/// Uses the given format name without the DUAL fallback and without caching; when no
		/// setting exists, the ref arguments keep their incoming values.
		/// </summary>
		public void ReadFormatDualPriceSetting (string DualCurrencyFormat, ref string IntPriceFormat, ref string DecimalFormat, ref string PriceWithCurrencyFormat)
		{
			
			GlobalSettValue attrSett = _BusinessCore.GetGlobalSettingValue (FORMAT_CURRENCY_SECTION, DualCurrencyFormat, FORMAT_PRICE_SECTION);
			if (attrSett != null)
			{
				ParsePriceFormat (attrSett.GetSettValue().ToString()!=string.Empty ? attrSett.GetSettValue().ToString() : attrSett.DefaultValue.ToString(), out IntPriceFormat, out DecimalFormat, out PriceWithCurrencyFormat);
			}
		}


		/// <summary>
		/// The setting text is expected to be three quoted formats joined by semicolons.
		/// </summary>
		private void ParsePriceFormat (string text, out string IntPriceFormat, out string DecimalFormat, out string PriceWithCurrencyFormat)
		{
			string [] format; 
			if (text!=string.Empty)
			{
				// Drops the first and last character, then splits on the quote-semicolon-quote
				// separator. For example "#,##0.";"#,##0.00";"{0} {1}" becomes #,##0. then
				// #,##0.00 then {0} {1}.
				string subText = text.Substring(1, text.Length-2);
				format = subText.Split(new string [1]{"\";\""}, StringSplitOptions.None);
			}
			else format = new string[1]{string.Empty};
			// Parts beyond the third are ignored. Empty text, or text with fewer than three parts,
			// falls back to the built-in formats below.
			if (format.Length>=3) 
			{
				IntPriceFormat = format [0];
				DecimalFormat = format [1];
				PriceWithCurrencyFormat = format [2];
			}
			else
			{
				IntPriceFormat = "#,##0.";
				DecimalFormat = "#,##0.00";
				PriceWithCurrencyFormat = "{0} {1}";
			}
		}

        public LanguageAttrs DefaultLangAttrs
        {
            get
            {
                // Loaded for the default language on first read. A null result is not remembered,
                // so each read tries the load again.
                if (_DefaultLangAttrs == null) SetDefLangAttrs(_BusinessCore.GetDefaultLanguage());
                return _DefaultLangAttrs;
            }
        }

        private void SetDefLangAttrs (Language language)
        {
            // Throws EActiveLanguageNotSet when the core has no default language.
            if (_BusinessCore.GetDefaultLanguage() != null)
            {
                // Loads again only when nothing is loaded yet or the loaded attributes belong to a
                // different language.
                if (_DefaultLangAttrs == null || _DefaultLangAttrs.IDLanguage != language.IDLanguage)
                {
                    string attrName = GetThisPropertyName();
                    // The lookup name is built from this object's property path; an empty path
                    // gives DefaultLanguageAttrs, and a path Currency gives
                    // Currency.DefaultLanguageAttrs.
                    attrName = attrName == string.Empty ? "DefaultLanguageAttrs" : attrName + ".DefaultLanguageAttrs";
                    // Attributes already present in the loaded object data are used first;
                    // otherwise they are loaded through the LanguageDependant.
                    if (IsExistsPropertyObjectData(attrName))
                    {
                        try
                        {
                            _DefaultLangAttrs = new LanguageAttrs(_BusinessCore, _ObjectData, attrName);
                        }
                        catch (EPrimaryKeyIsNull) //neexistuje default attrs pro jazyk
                        {
                            _DefaultLangAttrs = null;
                        }
                    }
                    else
                    {
                        try
                        {
                            // If the owning object was never saved or no row exists for the
                            // language, the exception is caught and the default attributes stay
                            // null.
                            _DefaultLangAttrs = new LanguageAttrs(_BusinessCore, LanguageDependant, language, false);
                        }
                        catch (EObjectNotInserted) //objekt tabulky k atributum nebyl saven
                        {
                            _DefaultLangAttrs = null;
                        }
                        catch (EdbItmNotExists) //neexistuje default attrs pro jazyk
                        {
                            _DefaultLangAttrs = null;
                        }
                    }
                }
            }
            else throw new EActiveLanguageNotSet();
        }

		public override void CopyLangTexts(Language lang)
		{
			this.LanguageDependant.CopyLangTexts(lang);
		}

		public override bool ExistLangTexts(Language lang)
		{
			return LanguageDependant.ExistLangTexts(lang);
		}

		public bool Equals(Currency other)
		{
			// Two currencies count as equal when their IDCurrency values match, whatever their
			// other attributes hold.
			return this.IDCurrency == other.IDCurrency;
		}

		public PriceAdjustSetting ProductPriceAdjustSetting
        {
			get
			{
				// Once resolved, the setting is kept on this instance and returned without further
				// lookups.
				if (_ProductPriceAdjustSetting != null) return _ProductPriceAdjustSetting;

				// An app setting named ProductPriceAdjust- followed by the currency code, when
				// present and non-empty, is loaded over a setting built from the price module
				// default.
				_ProductPriceAdjustSetting = new PriceAdjustSetting(_BusinessCore.PriceModule.DefProductPriceAdjustSetting);
				string inIni = System.Web.Configuration.WebConfigurationManager.AppSettings["ProductPriceAdjust-" + this.Code];
				if (!string.IsNullOrEmpty(inIni)) _ProductPriceAdjustSetting.LoadFromString (inIni);
				else
				{
					// Without an app setting, the core cache is checked under the currency code
					// before the global settings are read.
					_ProductPriceAdjustSetting = _BusinessCore.Cache.Get("ProductPriceAdjustSetting", this.Code) as PriceAdjustSetting;
					if (_ProductPriceAdjustSetting == null)
					{
						GlobalSettSection sett = _BusinessCore.GetGlobalSettSection("PRICEADJUSTSETTINGS");
						if (sett!= null)
						{
							try
							{
								PriceAdjustSetting newPriceAdjustSetting = new PriceAdjustSetting(_BusinessCore.PriceModule.DefProductPriceAdjustSetting);
								// The setting is loaded from the PRICEADJUSTSETTINGS section for
								// this code and cached. A failure is passed to SetLastError and
								// leaves the value null.
								newPriceAdjustSetting.Load(sett,this.Code);
								_ProductPriceAdjustSetting = newPriceAdjustSetting; 
								_BusinessCore.Cache.Add ("ProductPriceAdjustSetting", this.Code, _ProductPriceAdjustSetting);
							}
							catch (Exception ex)
							{
                                _BusinessCore.SetLastError(ex);
							}
						}
					}
					// The final fallback is the price module's default setting object itself.
					if (_ProductPriceAdjustSetting == null) _ProductPriceAdjustSetting = _BusinessCore.PriceModule.DefProductPriceAdjustSetting; 
				}
				return _ProductPriceAdjustSetting;
			}
		}

    }


}
