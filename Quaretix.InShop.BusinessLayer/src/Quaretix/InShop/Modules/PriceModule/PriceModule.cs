/*
 * Holds the pricing and VAT configuration that one business core uses, and works out which
 * country's VAT applies to the current sale. The constructor loads the PRICESETTINGS section,
 * currencies, the default country, the default price lists and a price-context ID, then applies
 * the discount and recalculation settings. Most flags are read on first access from that section
 * with FindValue and cached in nullable fields. When a value is missing or has the wrong type,
 * they fall back to PriceModule.* application settings or to built-in defaults, and ClearPrices
 * and RefreshVatCountry reset some of these caches. ActiveVatCountry combines the tax-payer flags,
 * the international VAT mode and the target, invoice and default countries, and IsVATFree builds
 * on the same inputs to decide whether an order carries no VAT. The price-context map, the
 * final-price switch, the saving counter and the web.config defaults are static, so they are
 * shared by every instance in the process.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SqlClient;
using static Quaretix.InShop.Modules.PriceModule.CalcPrice;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Modules.InshopPaymentPluginInterface;
using System.Web.Configuration;

namespace Quaretix.InShop.Modules.PriceModule
{
	public class PriceModule
	{
		/// <summary>
		/// Source of the global settings, price lists, currencies, countries, cache, database
		/// engine and current user session; every getter that depends on the customer reads through
		/// it.
		/// </summary>
		private BusinessCore _BusinessCore = null;

		// prices, currency, countries
		private GlobalSettSection _PaymentSetting = null;
		private CurrencyCollection _Currencies;
		private Country _DefaultCountry;
		private PriceList _DefBuyingPriceList = null;
		private PriceList _DefRecPriceList = null;
		private PriceList _DefEndPriceList = null;
		private PriceList _DefActionPriceList = null;
		private Currency _DefaultCurrency;
		/// <summary>
		/// Starts at 1 and is replaced by the profile's DefaultPriceListID when present; a value of
		/// zero or below is forced back to 1. It is the first component of the price-context key
		/// built in getIDPriceContext.
		/// </summary>
		private int _IDDefaultPriceList;
		/// <summary>
		/// Price-context ID resolved from the default, buying and recommended price-list
		/// combination; the constructor replaces any result of zero or below with 1.
		/// </summary>
		private int _IDPriceContext;
		private DiscountTypeCollection _DiscountTypes;
		private PriceCalculationLevelCollection _PriceCalculationLevels;
		/// <summary>
		/// Cached result of the ActiveVatCountry getter; null means it must be computed again.
		/// Every setter that changes a country, a force flag or the EU-rules switch resets it to
		/// null together with _ActiveVatCountryReason.
		/// </summary>
		private Country _ActiveVatCountry = null;
		/// <summary>
		/// The nullable fields below stay null until their getter first reads the settings section.
		/// After that the stored value is returned without another lookup, until something
		/// explicitly resets the field to null.
		/// </summary>
		private EnumInternationalVATMode? _InternationalVATMode = null;
		private EnumTaxPayerVerificationLevel? _TaxPayerVerificationLevel = null;
		private bool? _IAmTaxPayer = null;
		private bool? _IAmTaxPayerInEU = null;
		private bool? _NoVATToRegisteredForVATInEU = null;
		private bool? _CountryByIPRequired = null;
		/// <summary>
		/// Text describing which branch of the ActiveVatCountry getter chose the cached country; it
		/// is written alongside _ActiveVatCountry.
		/// </summary>
		private string _ActiveVatCountryReason = null;

		private bool _VATEURulesDisabled = false;

		public Country DefaultCountry	{	 get { return _DefaultCountry; }	}
		public PriceList DefBuyingPriceList { get { return _DefBuyingPriceList; } }
		public PriceList DefRecommendedPriceList { get { return _DefRecPriceList; } }

		/// <summary>
		/// Requires _PaymentSetting to be loaded; the value comes straight from the PRICESETTINGS
		/// section and is not cached here.
		/// </summary>
		public DateTime PriceSettingLastModification { get { return _PaymentSetting.LastModification; } }
		public EnumInternationalVATMode InternationalVATMode
		{
			get
			{
				// A shop that is not a tax payer always reports BYDEFAULTCOUNTRY. This ignores
				// both the cached value and anything assigned through the internal setter, which
				// only matter when IAmTaxPayer is true.
				if (!IAmTaxPayer)
				{
					return EnumInternationalVATMode.BYDEFAULTCOUNTRY;
				}
				else
				{
					if (!_InternationalVATMode.HasValue)
					{
						object val = _PaymentSetting.FindValue("INTERNATIONAL", "VATMODE");
						// Only a stored int is cast to the enum; a missing key or a value of any
						// other type falls back to BYEURULES.
						if (val != null && val is int)
						{
							this._InternationalVATMode = (EnumInternationalVATMode)val;
						}
						else
						{
							this._InternationalVATMode = EnumInternationalVATMode.BYEURULES;
						}
						// The EU-rules switch is applied only while the value is first loaded, so
						// a mode assigned through the internal setter is returned as given. The
						// VATEURulesDisabled setter clears this cache so that the downgrade from
						// BYEURULES to BYTARGETCOUNTRY is evaluated again.
						if (this._InternationalVATMode.Value == EnumInternationalVATMode.BYEURULES && this.VATEURulesDisabled)
							this._InternationalVATMode = EnumInternationalVATMode.BYTARGETCOUNTRY;
					}
					return this._InternationalVATMode.Value;
				}
			}
			internal set
			{
				this._InternationalVATMode = value;
			}
		}
		/// <summary>
		/// Changing the switch drops the cached VAT mode. Through RefreshVatCountry(false) it also
		/// drops the cached active VAT country and reason, so the next read of either recomputes
		/// with the new value.
		/// </summary>
		public bool VATEURulesDisabled
		{
			get { return _VATEURulesDisabled; }
			set
			{
				_VATEURulesDisabled = value;
				//needs refreshing because of EU Rules setting
				this._InternationalVATMode = null;
				RefreshVatCountry(false);
			}
		}
		/// <summary>
		/// Read from BASIC/IAMTAXPAYER; a missing key or a non-bool value counts as true.
		/// ClearPrices does not reset this cache, so it keeps its first value for the life of the
		/// instance.
		/// </summary>
		public bool IAmTaxPayer
		{
			get
			{
				if (!_IAmTaxPayer.HasValue)
				{
					object val = _PaymentSetting.FindValue("BASIC", "IAMTAXPAYER");
					if (val != null && val is bool)
					{
						this._IAmTaxPayer = (bool)val;
					}
					else
					{
						this._IAmTaxPayer = true;
					}
				}
				return this._IAmTaxPayer.Value;
			}
		}
		/// <summary>
		/// Defaults to true when the key is missing or not a bool. In the BYEURULES branch of
		/// ActiveVatCountry it makes a foreign EU invoice country the VAT country, whatever that
		/// country's UseCountryVAT says.
		/// </summary>
		public bool IAmTaxPayerInEU
		{
			get
			{
				if (!_IAmTaxPayerInEU.HasValue)
				{
					object val = _PaymentSetting.FindValue("INTERNATIONAL", "IAMTAXPAYERINEU");
					if (val != null && val is bool)
					{
						this._IAmTaxPayerInEU = (bool)val;
					}
					else
					{
						this._IAmTaxPayerInEU = true;
					}
				}
				return this._IAmTaxPayerInEU.Value;
			}
		}
		/// <summary>
		/// Defaults to false. IsVATFree treats a sale to a verified tax payer as VAT free only when
		/// this is true, both in the EU branch and in the reverse-charge check.
		/// </summary>
		public bool NoVATToRegisteredForVATInEU
		{
			get
			{
				if (!_NoVATToRegisteredForVATInEU.HasValue)
				{
					object val = _PaymentSetting.FindValue("INTERNATIONAL", "NO_VAT_TO_REGISTERED_FOR_VAT_IN_EU");
					if (val != null && val is bool)
					{
						this._NoVATToRegisteredForVATInEU = (bool)val;
					}
					else
						this._NoVATToRegisteredForVATInEU = false;
				}
				return this._NoVATToRegisteredForVATInEU.Value;
			}
		}
		/// <summary>
		/// Defaults to false when the key is missing or not a bool; cached like the other
		/// INTERNATIONAL flags.
		/// </summary>
		public bool CountryByIPRequired
		{
			get
			{
				if (!this._CountryByIPRequired.HasValue)
				{
					object val = this._PaymentSetting.FindValue("INTERNATIONAL", "COUNTRYBYIP_REQUIRED");
					if (val != null && val is bool)
						this._CountryByIPRequired = (bool)val;
					else
						this._CountryByIPRequired = false;
				}
				return this._CountryByIPRequired.Value;
			}
		}
		/// <summary>
		/// The stored string is upper-cased before matching, so "auto_full" gives AUTO_FULL. A
		/// missing key, a non-string value or an unrecognised word leaves MANUAL.
		/// </summary>
		public EnumTaxPayerVerificationLevel TaxPayerVerificationLevel
		{
			get
			{
				if (!_TaxPayerVerificationLevel.HasValue)
				{
					EnumTaxPayerVerificationLevel val = EnumTaxPayerVerificationLevel.MANUAL;
					object regValue = _PaymentSetting.FindValue("INTERNATIONAL", "REGISTERED_FOR_VAT_VERIFICATION_LEVEL");
					if (regValue != null && regValue is string)
					{
						switch (regValue.ToString().ToUpper())
						{
							case "AUTO_PARTIAL":
								val = EnumTaxPayerVerificationLevel.AUTO_PARTIAL;
								break;
							case "AUTO_FULL":
								val = EnumTaxPayerVerificationLevel.AUTO_FULL;
								break;
							case "MANUAL":
								val = EnumTaxPayerVerificationLevel.MANUAL;
								break;
						}
					}
					_TaxPayerVerificationLevel = val;
				}
				return _TaxPayerVerificationLevel.Value;
			}
		}

		private bool _ForceUseTargetVatCountry = false;
		/// <summary>
		/// Consulted only inside the BYEURULES branch of ActiveVatCountry, and only after the
		/// non-EU checks have passed. Setting it clears the cached VAT country and reason so that
		/// the next read recomputes them.
		/// </summary>
		public bool ForceUseTargetVatCountry
		{
			get { return _ForceUseTargetVatCountry; }
			set
			{
				_ForceUseTargetVatCountry = value;
				this._ActiveVatCountry = null;
				this._ActiveVatCountryReason = null;
			}
		}
		private bool _ForceUseInvoiceVatCountry = false;
		/// <summary>
		/// Checked only when ForceUseTargetVatCountry is false, so when both flags are set the
		/// target country wins.
		/// </summary>
		public bool ForceUseInvoiceVatCountry
		{
			get { return _ForceUseInvoiceVatCountry; }
			set
			{
				_ForceUseInvoiceVatCountry = value;
				this._ActiveVatCountry = null;
				this._ActiveVatCountryReason = null;
			}
		}

		/// <summary>
		/// When no reason is stored, reading ActiveVatCountry runs the computation, which always
		/// writes a reason at its start. If the country was assigned directly through
		/// SetActiveVatCountry or the internal setter, the getter finds it cached and does not
		/// compute, so the reason can stay null.
		/// </summary>
		public string ActiveVatCountryReason
		{
			get
			{
				if (string.IsNullOrEmpty(this._ActiveVatCountryReason))
				{
					Country dummy = this.ActiveVatCountry; //pro vyvolani vypoctu ActiveVatCountry a plneni _ActiveVatCountryReason
					System.Console.WriteLine("ActiveVatCountry: " + dummy.TextCode);
				}
				return _ActiveVatCountryReason;
			}
		}

		/// <summary>
		/// Returns false when the target and invoice countries both equal the default country.
		/// Otherwise an explicitly set target is compared with the default country, and without one
		/// the invoice country is compared with it. Example: the target is set explicitly to the
		/// default country and the invoice country is foreign; both sides of the or-expression are
		/// false, so the sale is not international.
		/// </summary>
		public bool IsInternationalSale		// should not be null here
		{
			get
			{
				if (DefaultCountry.IDCountry == TargetCountry.IDCountry && DefaultCountry.IDCountry == InvoiceCountry.IDCountry)
					return false;
				else
					return (this._TargetCountry != null && this.DefaultCountry.IDCountry != this.TargetCountry.IDCountry) || (this._TargetCountry == null && this.DefaultCountry.IDCountry != this.InvoiceCountry.IDCountry);
			}
		}

		private Hashtable _ObsoleteParams = null;
		public Hashtable ObsoleteParams
		{
			get { return _ObsoleteParams; }
			set { _ObsoleteParams = value; }
		}

		/// <summary>
		/// Computes and caches the VAT country in this order: a shop that is not a tax payer and an
		/// in-country sale take the default country. After that the international VAT mode decides.
		/// BYEURULES walks through the EU-membership checks, the force flags and the
		/// invoice-country settings. BYTARGETCOUNTRY takes the target or invoice country, and the
		/// other modes keep the default country. Each branch also records a reason text.
		/// </summary>
		public Country ActiveVatCountry			// should not be null here
		{
			get
			{
				if (this._ActiveVatCountry == null)
				{
					// The default country is cached first, so the early returns below, and any
					// branch that assigns nothing, still leave a cached result with the "By
					// default" reason.
					this._ActiveVatCountry = this._DefaultCountry;
					this._ActiveVatCountryReason = string.Format("By default DefaultCountry {0}", this.DefaultCountry.TextCode);
					if (!this.IAmTaxPayer)
					//when shop does not act as Tax Payer, we resets or prices to basic prices without any Tax
					{
						this._ActiveVatCountryReason = string.Format("I AM NOT TAX PAYER, taking DefaultCountry {0}", this._DefaultCountry.TextCode);
						return this._DefaultCountry;
					}
					// For example, a target and invoice country both equal to the default country
					// give an in-country sale, which takes the default country.
					if (!IsInternationalSale)
					{
						this._ActiveVatCountryReason = string.Format("IN-Country sale, taking DefaultCountry {0}", this._DefaultCountry.TextCode);
						return this.DefaultCountry;
					}
					// The mode comes through InternationalVATMode, which has already applied the
					// EU-rules switch; the not-tax-payer case was handled above.
					switch (InternationalVATMode)
					{
						case EnumInternationalVATMode.BYEURULES:
							if (this.InvoiceCountry != null)
							{
								// With NO_VAT_OUTSIDE_EU on and a foreign invoice country, a
								// non-EU invoice country or a non-EU shop country keeps the
								// default country.
								if ((NoVATOutsideEUEnabled) && (!(InvoiceCountry.IDCountry == this.DefaultCountry.IDCountry)))
								{
									if (!this.InvoiceCountry.IsEUMember)
									{
										this._ActiveVatCountryReason = string.Format("Sale outside EU, using DefaultCountry '{0}', Invoice country '{1}' is not EU member", this.DefaultCountry.TextCode, this.InvoiceCountry.TextCode);
										this._ActiveVatCountry = this.DefaultCountry;
										return this.DefaultCountry;
									}
									if (!this.DefaultCountry.IsEUMember)
									{
										_ActiveVatCountryReason = string.Format("Sale outside EU, Using DefaultCountry '{0}' which is not EU member", DefaultCountry.TextCode);
										_ActiveVatCountry = DefaultCountry;
										return DefaultCountry;
									}
								}
								// Reached when the outside-EU setting is off or the invoice
								// country equals the default country. A shop whose default country
								// is outside the EU then takes the invoice country.
								if (!this.DefaultCountry.IsEUMember)
								{
									this._ActiveVatCountryReason = string.Format("Using InvoiceCountry '{1}', Default country '{0}' is not EU member", this.DefaultCountry.TextCode, this.InvoiceCountry.TextCode);
									this._ActiveVatCountry = this.InvoiceCountry;
									return this.InvoiceCountry;
								}
								// The force flags are applied after the membership checks, so they
								// only choose between the target and invoice countries for a shop
								// inside the EU.
								if (_ForceUseTargetVatCountry)
								{
									_ActiveVatCountryReason = string.Format("Using TargetCountry '{0}', it is forced by shopping cart", TargetCountry.TextCode);
									_ActiveVatCountry = TargetCountry;
								}
								else
								{
									if (_ForceUseInvoiceVatCountry)
									{
										_ActiveVatCountryReason = string.Format("Using InvoiceCountry '{0}', it is forced by shopping cart", InvoiceCountry.TextCode);
										_ActiveVatCountry = InvoiceCountry;
									}
									else
									{
										// For a foreign EU invoice country, being registered in
										// the EU picks that country; otherwise its UseCountryVAT
										// setting decides between it and the default country.
										// Example: IAmTaxPayerInEU is false and the invoice
										// country has UseCountryVAT false, so the default country
										// is used.
										if (this.InvoiceCountry.IDCountry != this._DefaultCountry.IDCountry && this.InvoiceCountry.IsEUMember)
										{
											if (this.IAmTaxPayerInEU)
											{
												this._ActiveVatCountryReason = string.Format("EU sale with setting 'I Am registered as Tax Payer In EU', taking InvoiceCountry '{0}' ", this.InvoiceCountry.TextCode);
												this._ActiveVatCountry = this.InvoiceCountry;
											}
											else
											{
												if (this.InvoiceCountry.UseCountryVAT)
												{
													this._ActiveVatCountryReason = string.Format("EU sale, taking InvoiceCountry '{0}' with setting UseCountryVAT", this.InvoiceCountry.TextCode);
													this._ActiveVatCountry = this.InvoiceCountry;
												}
												else
												{
													this._ActiveVatCountryReason = string.Format("EU sale, taking DefaultCountry '{1}', InvoiceCountry '{0}' has not setting UseCountryVAT", this.InvoiceCountry.TextCode, this.DefaultCountry.TextCode);
													this._ActiveVatCountry = this._DefaultCountry;
												}
											}
										}
										else
										{
											// Here only a foreign non-EU invoice country with
											// UseCountryVAT changes the result. Every other case,
											// including an invoice country equal to the default
											// while only the target differs, keeps the default
											// country and the "By default" reason set at the
											// start.
											if (this.InvoiceCountry.IDCountry != this._DefaultCountry.IDCountry && !this.InvoiceCountry.IsEUMember && this.InvoiceCountry.UseCountryVAT)
											{
												this._ActiveVatCountryReason = string.Format("Sale outside EU to InvoiceCountry '{0}' with setting UseCountryVAT", this.InvoiceCountry.TextCode);
												this._ActiveVatCountry = this.InvoiceCountry;
											}
										}
									}
								}
							}
							else
							{
								this._ActiveVatCountryReason = string.Format("Unknown invoice country, taking DefaultCountry '{0}'", this.DefaultCountry.TextCode);
								this._ActiveVatCountry = this._DefaultCountry;
							}
							break;
						case EnumInternationalVATMode.BYDEFAULTCOUNTRY:
							this._ActiveVatCountryReason = string.Format("InternationalVATMode=BYDEFAULTCOUNTRY ('{0}')", this.DefaultCountry.TextCode);
							this._ActiveVatCountry = this._DefaultCountry;
							break;
						case EnumInternationalVATMode.BYTARGETCOUNTRY:
							// Takes the target country unless the web.config key
							// PriceModule.INTERNATIONAL.PreferInvoiceCountryAsTargetForVAT is
							// true; in that case it takes the invoice country.
							if (!this.PreferInvoiceCountryAsTargetForVAT)
							{
								this._ActiveVatCountryReason = string.Format("InternationalVATMode=BYTARGETCOUNTRY (Target '{0}')", this.TargetCountry.TextCode);
								this._ActiveVatCountry = this.TargetCountry;
							}
							else
							{
								this._ActiveVatCountryReason = string.Format("InternationalVATMode=BYTARGETCOUNTRY (Invoice '{0}')", this.InvoiceCountry.TextCode);
								this._ActiveVatCountry = this.InvoiceCountry;
							}
							break;
						// The default country is kept only as the source of rates here; whether
						// VAT is charged at all is decided separately by IsVATFree.
						case EnumInternationalVATMode.WITHOUTVAT:
							this._ActiveVatCountryReason = "InternationalVATMode=WITHOUTVAT";
							this._ActiveVatCountry = this._DefaultCountry;
							break;
						// Any other mode value keeps the default country stored at the start of
						// the computation.
						default:
							break;
					}
				}
				return this._ActiveVatCountry;
			}
			internal set
			{
				this._ActiveVatCountry = value;
			}
		}
		/// <summary>
		/// Stores a country without computing it and without touching _ActiveVatCountryReason.
		/// Reads return this country until a country setter, a force flag or RefreshVatCountry
		/// clears the cache.
		/// </summary>
		public void SetActiveVatCountry(Country value)
		{
			this._ActiveVatCountry = value;
		}

		/// <summary>
		/// Created once per instance and exposed only through the getter, so callers add or remove
		/// payment plugins on this list in place.
		/// </summary>
		private List<IInshopPaymentPluginInterface> _ExtModules = new List<IInshopPaymentPluginInterface>();
		public List<IInshopPaymentPluginInterface> ExtModules
		{
			get { return _ExtModules; }
		}

		// not pointer, it is modified in getting price methods every time
		private Hashtable _PriceCalcArgs = new Hashtable();
		public Hashtable PriceCalcArgs
		{
			get { return _PriceCalcArgs; }
			set { _PriceCalcArgs = value; }
		}

		// active (shopping - catalogue setting of user)
		private Currency _ActiveCurrency = null;
		/// <summary>
		/// A null value falls back to the default currency and that currency is stored. Assigning
		/// null therefore makes the next read return the default currency, and RefreshCurrencies
		/// relies on this.
		/// </summary>
		public Currency ActiveCurrency
		{	get { if (_ActiveCurrency == null) _ActiveCurrency = _DefaultCurrency; return _ActiveCurrency;	}
			set { _ActiveCurrency = value; }
		}

		public GlobalSettSection PaymentSetting { get { return _PaymentSetting; } }
		public CurrencyCollection Currencies { get { return _Currencies; } }

		private EnumRoundType? _RoundType = null;
		/// <summary>
		/// Reads an int from BASIC/COMPONENTROUNDINGTYPE and casts it to EnumRoundType; a missing
		/// key or any other type gives ROUND.
		/// </summary>
		public EnumRoundType RoundType
		{
			get
			{
				if (!_RoundType.HasValue)
				{
					object val = _PaymentSetting.FindValue("BASIC", "COMPONENTROUNDINGTYPE");
					if (val != null && val is int)
					{
						this._RoundType = (EnumRoundType)val;
					}
					else
					{
						this._RoundType = EnumRoundType.ROUND;
					}
				}
				return this._RoundType.Value;
			}
		}

		private bool? _PreferInvoiceCountryAsTargetForVAT = null;
		/// <summary>
		/// Taken only from web.config, under the key
		/// PriceModule.INTERNATIONAL.PreferInvoiceCountryAsTargetForVAT, because readBoolDefSetting
		/// adds the PriceModule. prefix. It is false when the key is absent or unparsable.
		/// </summary>
		public bool PreferInvoiceCountryAsTargetForVAT
		{
			get
			{
				if (!_PreferInvoiceCountryAsTargetForVAT.HasValue)
				{
					_PreferInvoiceCountryAsTargetForVAT = readBoolDefSetting("INTERNATIONAL.PreferInvoiceCountryAsTargetForVAT", false);
				}
				return _PreferInvoiceCountryAsTargetForVAT.Value;
			}
		}

		private bool? _UsingRecommendedPrice = null;
		/// <summary>
		/// A value assigned through the setter overrides the setting until ClearPrices resets the
		/// cache; the next read then goes back to BASIC/USINGRECOMMENDEDPRICE, which defaults to
		/// false.
		/// </summary>
		public bool UsingRecommendedPrice
		{
			get
			{
				if (!this._UsingRecommendedPrice.HasValue)
				{
					object val = _PaymentSetting.FindValue("BASIC", "USINGRECOMMENDEDPRICE");
					if (val != null && val is bool)
					{
						this._UsingRecommendedPrice = (bool)val;
					}
					else
					{
						this._UsingRecommendedPrice = false;
					}
				}
				return this._UsingRecommendedPrice.Value;
			}
			set
			{
				this._UsingRecommendedPrice = value;
			}
		}

		private bool? _UsingBuyingPrice = null;
		/// <summary>
		/// Same pattern as UsingRecommendedPrice, with the key BASIC/USINGBUYINGPRICE and a default
		/// of false.
		/// </summary>
		public bool UsingBuyingPrice
		{
			get
			{
				if (!this._UsingBuyingPrice.HasValue)
				{
					object val = _PaymentSetting.FindValue("BASIC", "USINGBUYINGPRICE");
					if (val != null && val is bool)
					{
						this._UsingBuyingPrice = (bool)val;
					}
					else
					{
						this._UsingBuyingPrice = false;
					}
				}
				return this._UsingBuyingPrice.Value;
			}
			set
			{
				this._UsingBuyingPrice = value;
			}
		}

		private bool? _NotApplyDiscountOnIndividualPrice = null;
		/// <summary>
		/// Both discount-suppression flags, this one and NotApplyDiscountOnGroupPrice, default to
		/// true when their key is missing or not a bool.
		/// </summary>
		public bool NotApplyDiscountOnIndividualPrice
		{
			get
			{
				if (!this._NotApplyDiscountOnIndividualPrice.HasValue)
				{
					object val = _PaymentSetting.FindValue("BASIC", "NOTAPPPLYDISCOUNTONTINDIVIDUALPRICE");
					if (val != null && val is bool)
					{
						this._NotApplyDiscountOnIndividualPrice = (bool)val;
					}
					else
					{
						this._NotApplyDiscountOnIndividualPrice = true;
					}
				}
				return this._NotApplyDiscountOnIndividualPrice.Value;
			}
		}

		private bool? _NotApplyDiscountOnGroupPrice = null;
		public bool NotApplyDiscountOnGroupPrice
		{
			get
			{
				if (!this._NotApplyDiscountOnGroupPrice.HasValue)
				{
					object val = _PaymentSetting.FindValue("BASIC", "NOTAPPPLYDISCOUNTONTGROUPPRICE");
					if (val != null && val is bool)
					{
						this._NotApplyDiscountOnGroupPrice = (bool)val;
					}
					else
					{
						this._NotApplyDiscountOnGroupPrice = true;
					}
				}
				return this._NotApplyDiscountOnGroupPrice.Value;
			}
		}

		private int? _DiscountApplyOnAmountPrices = null;
		/// <summary>
		/// Kept as a raw int, 0 when the key is missing or not an int; this class does not
		/// interpret the number any further.
		/// </summary>
		public int DiscountApplyOnAmountPrices
		{
			get
			{
				if (!this._DiscountApplyOnAmountPrices.HasValue)
				{
					object val = _PaymentSetting.FindValue("AMOUNTPRICES", "DISCOUNTAPPLY");
					if (val != null && val is int)
					{
						this._DiscountApplyOnAmountPrices = (int)val;
					}
					else
					{
						this._DiscountApplyOnAmountPrices = 0;
					}
				}
				return this._DiscountApplyOnAmountPrices.Value;
			}
		}

		private bool? _ApplyAmountPrices = null;
		/// <summary>
		/// Defaults to true. Unlike most flags around it, this one is not reset by ClearPrices, and
		/// neither is IncludeMinAmountLowLimit.
		/// </summary>
		public bool ApplyAmountPrices
		{
			get
			{
				if (!this._ApplyAmountPrices.HasValue)
				{
					object val = _PaymentSetting.FindValue("AMOUNTPRICES", "APPLYAMOUNTPRICES");
					if (val != null && val is bool)
					{
						this._ApplyAmountPrices = (bool)val;
					}
					else
					{
						this._ApplyAmountPrices = true;
					}
				}
				return this._ApplyAmountPrices.Value;
			}
		}

		private bool? _IncludeMinAmountLowLimit = null;
		public bool IncludeMinAmountLowLimit
		{
			get
			{
				if (!this._IncludeMinAmountLowLimit.HasValue)
				{
					object val = _PaymentSetting.FindValue("AMOUNTPRICES", "INCLUDEMINLIMIT");
					if (val != null && val is bool)
					{
						this._IncludeMinAmountLowLimit = (bool)val;
					}
					else
					{
						this._IncludeMinAmountLowLimit = true;
					}
				}
				return this._IncludeMinAmountLowLimit.Value;
			}
		}

		private bool? _ContentPriceAutoOnlyForMainUnit = null;
		/// <summary>
		/// Defaults to true when UNITPRICES/AUTOONLYMAINUNIT is missing or not a bool; ClearPrices
		/// resets it.
		/// </summary>
		public bool ContentPriceAutoOnlyForMainUnit
		{
			get
			{
				if (!this._ContentPriceAutoOnlyForMainUnit.HasValue)
				{
					object val = _PaymentSetting.FindValue("UNITPRICES", "AUTOONLYMAINUNIT");
					if (val != null && val is bool)
					{
						this._ContentPriceAutoOnlyForMainUnit = (bool)val;
					}
					else
					{
						this._ContentPriceAutoOnlyForMainUnit = true;
					}
				}
				return this._ContentPriceAutoOnlyForMainUnit.Value;
			}
		}

		/// <summary>
		/// Forces nine cached price flags to be re-read from the settings on next access. The
		/// tax-payer, VAT-mode, rounding and amount-price caches such as ApplyAmountPrices keep
		/// their current values.
		/// </summary>
		public void ClearPrices()
		{
			this._UsingRecommendedPrice = null;
			this._UsingBuyingPrice = null;
			this._NotApplyDiscountOnIndividualPrice = null;
			this._NotApplyDiscountOnGroupPrice = null;
			this._DiscountApplyOnAmountPrices = null;
			this._AlwaysRecalcPriceWithoutVatFromPriceWithVat = null;
			this._AlwaysUseBetterAmountPrice = null;
			this._AlwaysUseBetterActionPrice = null;
			this._ContentPriceAutoOnlyForMainUnit = null;
		}

		private EnumComponentDiscountApplyWay? _ComponentDiscountApplyWay = null;
		public EnumComponentDiscountApplyWay ComponentDiscountApplyWay
		{
			get
			{
				if (!this._ComponentDiscountApplyWay.HasValue)
				{
					object val = _PaymentSetting.FindValue("BASIC", "ComponentDiscountApplyWay");
					// A bool, int or short value is converted to int and cast to the enum. Any
					// other type gives ALL.
					if (val != null && (val is bool || val is int || val is short))
					{
						// For example, a stored short 2 becomes enum value 2, a bool false becomes
						// 0 and a bool true becomes 1.
						this._ComponentDiscountApplyWay = (EnumComponentDiscountApplyWay)Convert.ToInt32(val);
					}
					else
					{
						this._ComponentDiscountApplyWay = EnumComponentDiscountApplyWay.ALL;
					}
				}
				return this._ComponentDiscountApplyWay.Value;
			}
		}
		private EnumAmountOfComponentForAmountPrice? _AmountOfComponentForAmountPrice = null;
		public EnumAmountOfComponentForAmountPrice AmountOfComponentForAmountPrice
		{
			get
			{
				if (!this._AmountOfComponentForAmountPrice.HasValue)
				{
					object val = _PaymentSetting.FindValue("BASIC", "AmountOfComponentForAmountPrice");
					// A bool, int or short value is taken here. Any other type gives ASSEMBLYAMOUNT.
					if (val != null && (val is bool || val is int || val is short))
					{
						// The conversion matches ComponentDiscountApplyWay: a short 1 or a bool
						// true gives enum value 1.
						this._AmountOfComponentForAmountPrice = (EnumAmountOfComponentForAmountPrice)Convert.ToInt32(val);
					}
					else
					{
						this._AmountOfComponentForAmountPrice = EnumAmountOfComponentForAmountPrice.ASSEMBLYAMOUNT;
					}
				}
				return this._AmountOfComponentForAmountPrice.Value;
			}
		}

		public int IDDefaultPriceList { get { return _IDDefaultPriceList; } }

		public int IDPriceContext { get { return _IDPriceContext; } }

		/// <summary>
		/// The EXTRAPAY section, stored in the constructor. readExtraPaySetting looks up the
		/// subsections EXTRAPAY_1 to EXTRAPAY_5 in it.
		/// </summary>
		private GlobalSettSection _ExtraPay = null;

		public Currency DefaultCurrency { get { return _DefaultCurrency; } }

		/// <summary>
		/// Stays MAX unless BASIC/SPDISCOUNTWAY holds a short or an int; it is read once in the
		/// constructor by ReadSpDiscountWay.
		/// </summary>
		private EnumSpecialDiscountWay _SpecialDiscountWay = EnumSpecialDiscountWay.MAX;

		public BusinessCore BusinessCore { get { return _BusinessCore; } }

		private bool? _CheckBuyingPriceEnabled = null;		// flag, if the catalogue prices (and action prices) are compared to (resp substitutes by) buying price
		/// <summary>
		/// A value assigned through the setter wins over BASIC/CHECKPRICEVERSUSBUYING until the
		/// field is reset; without a stored bool the flag is false.
		/// </summary>
		public bool CheckBuyingPriceEnabled
		{
			get
			{
				if (!this._CheckBuyingPriceEnabled.HasValue)
				{
					object val = _PaymentSetting.FindValue("BASIC", "CHECKPRICEVERSUSBUYING");
					if (val != null && val is bool)
					{
						this._CheckBuyingPriceEnabled = (bool)val;
					}
					else
					{
						this._CheckBuyingPriceEnabled = false;
					}
				}
				return this._CheckBuyingPriceEnabled.Value;
			}
			set
			{
				this._CheckBuyingPriceEnabled = value;
			}
		}

		/// <summary>
		/// Looks up the key "PriceModule." + name in web.config appSettings and lower-cases it: "1"
		/// and "true" give true, "0" and "false" give false, and anything else gives defValue.
		/// Example: "TRUE" gives true, " true" with a space or "yes" gives defValue.
		/// </summary>
		private static bool readBoolDefSetting(string name, bool defValue)
		{
			string val = WebConfigurationManager.AppSettings["PriceModule." + name];
			if (!string.IsNullOrEmpty(val))
			{
				val = val.ToLower();
				if (val == "1" || val == "true")
					return true;
				else if (val == "0" || val == "false")
					return false;
				else
					return defValue;
			}
			return defValue;
		}

		/// <summary>
		/// Returns the raw web.config value for "PriceModule." + name; a missing or empty value
		/// gives defValue. The value is not trimmed or changed.
		/// </summary>
		private static string readDefSetting(string name, string defValue)
		{
			string val = WebConfigurationManager.AppSettings["PriceModule." + name];
			if (!string.IsNullOrEmpty(val))
			{
				return val;
			}
			return defValue;
		}

		private bool? _UseDefCountryForPriceWithoutVatFromPriceWithVat = null;
		/// <summary>
		/// Static default read from web.config once, when the type is initialised; later changes to
		/// the application settings do not reach it.
		/// </summary>
		private static bool _defUseDefCountryForPriceWithoutVatFromPriceWithVat = readBoolDefSetting("UseDefCountryForPriceWithoutVatFromPriceWithVat", false);
		/// <summary>
		/// This property and the next one both read INTERNATIONAL/RECALC_VAT_PRICETYPE. The exact,
		/// case-sensitive string WITHOUTVAT turns this one on, and any other string turns it off
		/// without consulting the web.config default. Only a missing or non-string value uses that
		/// default.
		/// </summary>
		public bool UseDefCountryForPriceWithoutVatFromPriceWithVat
		{
			get
			{
				if (!this._UseDefCountryForPriceWithoutVatFromPriceWithVat.HasValue)
				{
					string recalcType = String.Empty;
					object val = _PaymentSetting.FindValue("INTERNATIONAL", "RECALC_VAT_PRICETYPE");
					if (val != null && val is string)
					{
						recalcType = val.ToString();
						this._UseDefCountryForPriceWithoutVatFromPriceWithVat = recalcType == "WITHOUTVAT";
					}
					else
					{
						this._UseDefCountryForPriceWithoutVatFromPriceWithVat = _defUseDefCountryForPriceWithoutVatFromPriceWithVat;
					}
				}
				return this._UseDefCountryForPriceWithoutVatFromPriceWithVat.Value;
			}
			set
			{
				this._UseDefCountryForPriceWithoutVatFromPriceWithVat = value;
			}
		}

		private bool? _UseDefCountryForPriceWithVatFromPriceWithoutVat = null;
		private static bool _defUseDefCountryForPriceWithVatFromPriceWithoutVat = readBoolDefSetting("UseDefCountryForPriceWithVatFromPriceWithoutVat", false);
		/// <summary>
		/// Mirror of the property above: the stored string WITHVAT turns this one on, so the two
		/// properties can't both be true from the same stored value.
		/// </summary>
		public bool UseDefCountryForPriceWithVatFromPriceWithoutVat
		{
			get
			{
				if (!this._UseDefCountryForPriceWithVatFromPriceWithoutVat.HasValue)
				{
					string recalcType = string.Empty;
					object val = _PaymentSetting.FindValue("INTERNATIONAL", "RECALC_VAT_PRICETYPE");
					if (val != null && val is string)
					{
						recalcType = val.ToString();
						this._UseDefCountryForPriceWithVatFromPriceWithoutVat = recalcType == "WITHVAT";
					}
					else
					{
						this._UseDefCountryForPriceWithVatFromPriceWithoutVat = _defUseDefCountryForPriceWithVatFromPriceWithoutVat;
					}
				}
				return this._UseDefCountryForPriceWithVatFromPriceWithoutVat.Value;
			}
			set
			{
				this._UseDefCountryForPriceWithVatFromPriceWithoutVat = value;
			}
		}

		/// <summary>
		/// Clears the active currency so that its next read picks up the new default currency. When
		/// the collection reports no default, the first currency in it becomes the default.
		/// </summary>
		internal void RefreshCurrencies()
		{
			this._ActiveCurrency = null;
			_DefaultCurrency = this._Currencies.GetDefaultCurrency();
			if (this._DefaultCurrency == null)
				this._DefaultCurrency = this._Currencies[0];
		}
	
		/// <summary>
		/// The order of the steps matters. The settings section and the default country come first.
		/// The default, buying and recommended price lists must be set before getIDPriceContext,
		/// because they form the context key. The calculation-level, discount and recalculation
		/// readers then receive the BASIC subsection.
		/// </summary>
		public PriceModule(BusinessCore inBusinessCore)
		{
			this._BusinessCore = inBusinessCore;

			_PaymentSetting = inBusinessCore.GetGlobalSettSection("PRICESETTINGS");
			_Currencies = inBusinessCore.GetCurrencies();
			CountryCollection countries = inBusinessCore.GetCountries();

			GlobalSettSubSection basicInternational = null;
			// basicInternational holds the BASIC subsection of PRICESETTINGS and is passed to the
			// three readers below.
			if (PaymentSetting != null)
				basicInternational = PaymentSetting.FindSubSection("BASIC");
			SetupDefaultCountry();

			//IDPriceList priority - Profile
			this._IDDefaultPriceList = 1;
			this._IDPriceContext = 1;
			ISObjectBase profile = _BusinessCore.ActiveProfile;
			object valu = null;
			if (profile != null)
				valu = this._BusinessCore.ActiveProfile.GetValue("DefaultPriceListID");
			// The profile value is cast directly to int; a result of zero or below falls back to
			// price list 1 on the next line.
			if (valu != null) _IDDefaultPriceList = (int)valu;
			if (_IDDefaultPriceList <= 0) _IDDefaultPriceList = 1;

			//DefaultBuyingPriceList - Profile
			if (profile != null)
				_DefBuyingPriceList = _BusinessCore.ActiveProfile.GetValue("DefBuyingPriceList") as PriceList;
			// A price list from the profile wins; otherwise the one with the fixed external ID is
			// fetched, and the result can still be null.
			if (_DefBuyingPriceList == null)
				_DefBuyingPriceList = _BusinessCore.GetPriceListByExternalID("PRICELIST_DEFAULTBUYING");
			//DefaultRecommendedPriceList - Profile
			if (profile != null)
				_DefRecPriceList = _BusinessCore.ActiveProfile.GetValue("DefRecPriceList") as PriceList;
			if (_DefRecPriceList == null)
				_DefRecPriceList = _BusinessCore.GetPriceListByExternalID("PRICELIST_DEFAULTREC");

			//PriceContext
			_IDPriceContext = getIDPriceContext();

			if (_IDPriceContext <= 0)
				_IDPriceContext = 1;

			//ActionPriceList
			if (_DefActionPriceList == null)
				_DefActionPriceList = _BusinessCore.GetPriceListByExternalID("PRICELIST_DEFAULTACTION");

			_DefaultCurrency = _Currencies.GetDefaultCurrency();
			if (_DefaultCurrency == null) _DefaultCurrency = _Currencies[0];

			// Changes DiscountApplicationType on the calculation-level objects. It does this after
			// the currency setup and before the special discount way is read.
			AppPriceSettsOnPriceCalcLevels(basicInternational);

			// The remaining constructor steps store the EXTRAPAY section, read the
			// recalculation-after-multiplication settings and load the volume-discount
			// restrictions.
			ReadSpDiscountWay(basicInternational);

			// store EXTRAPAY
			this._ExtraPay = _BusinessCore.GetGlobalSettSection("EXTRAPAY");

			// read price recalc params
			ReadPriceRecalcParams(basicInternational);

			//Fill Volume Discount Restrictions
			FillVolumeDiscountRestrictions();
		}

		/// <summary>
		/// Takes the restrictions from the shared cache when present. On a miss it reads
		/// VOLUMEDISCOUNT/RESTRICTIONS and caches the list, but only when that subsection exists,
		/// so instances keep re-reading the settings while it is absent.
		/// </summary>
		private void FillVolumeDiscountRestrictions()
		{
			string cacheKey = "$$_VolumeDiscountRestrictions";
			VolumeDiscountRestrictions = _BusinessCore.Cache.Get(cacheKey, "", 0, 0, 0, 0, 0) as List<DiscountRestriction>;
			if (VolumeDiscountRestrictions != null)
			{
				return;
			}
			try
			{
				GlobalSettSubSection subsection = _BusinessCore.GetGlobalSettSubSection("VOLUMEDISCOUNT", "RESTRICTIONS");
				if (subsection != null)
				{
					ReadVolumeDiscountRestrictions(subsection);
					_BusinessCore.Cache.Add(cacheKey, "", VolumeDiscountRestrictions, 0, 0, 0, 0, 0, 1, 12);
				}
			}
			catch (EdbItmNotExists)
			{
				// A missing settings item surfaces as EdbItmNotExists; it leaves the restrictions
				// null and puts nothing in the cache.
				VolumeDiscountRestrictions = null;
			}
		}

		/// <summary>
		/// Builds a new list in subsection order. Values for which DiscountRestriction.Create
		/// returns null are skipped, so the result can be empty but is never null.
		/// </summary>
		private void ReadVolumeDiscountRestrictions(GlobalSettSubSection subsection)
		{
			List<DiscountRestriction> restrictions = new List<DiscountRestriction>();
			for (int i = 0; i < subsection.Values.Count; i++)
			{
				GlobalSettValue value = subsection.Values[i];
				DiscountRestriction restriction = DiscountRestriction.Create(value);
				if (restriction != null)
				{
					restrictions.Add(restriction);
				}
			}
			VolumeDiscountRestrictions = restrictions;
		}

		private int getIDPriceContext()
		{
			// The literal middle 0 lines up with @intIDActionPriceList, which is always passed as
			// DBNull.
			string strPriceContextKey = _IDDefaultPriceList.ToString() + ".";
			strPriceContextKey += "0";
			if (_DefBuyingPriceList != null)
				strPriceContextKey += "." + _DefBuyingPriceList.IDPriceList.ToString();
			else // defbuyingpricelist do key musi jit vzdy - jinak MAGICNA zmena pricectx kdyz password changed atp.
				strPriceContextKey += ".0";
			if (_DefRecPriceList != null)
				strPriceContextKey += "." + _DefRecPriceList.IDPriceList.ToString();
			else
				strPriceContextKey += ".0";
			int idPriceCtx = 0;
			// The map is static, so a key already resolved by any instance returns its cached ID
			// without a database call.
			if (_priceContexts.ContainsKey(strPriceContextKey))
			{
				idPriceCtx = _priceContexts[strPriceContextKey];
				return idPriceCtx;
			}

			SqlParameter[] parm = new SqlParameter[4];
			parm[0] = new SqlParameter("@intIDDefaultPriceList", _IDDefaultPriceList);
			parm[1] = new SqlParameter("@intIDActionPriceList", DBNull.Value);
			if (_DefBuyingPriceList != null)
				parm[2] = new SqlParameter("@intIDDefBuyingPriceList", _DefBuyingPriceList.IDPriceList);
			else
				parm[2] = new SqlParameter("@intIDDefBuyingPriceList", DBNull.Value);
			if (_DefRecPriceList != null)
				parm[3] = new SqlParameter("@intIDDefRecPriceList", _DefRecPriceList.IDPriceList);
			else
				parm[3] = new SqlParameter("@intIDDefRecPriceList", DBNull.Value);

			// spGetPriceContext returns the context ID as a scalar; a null or non-int result
			// leaves 0.
			object dbRet = _BusinessCore.DBEngineMod.ExecuteScalar("PriceModule.getIDPriceContext", System.Data.CommandType.StoredProcedure,
				"spGetPriceContext", parm);
			if (dbRet != null && dbRet is int)
				idPriceCtx = (int)dbRet;

			// GetOrAdd keeps an entry that another thread stored first, but this call still
			// returns its own result. A 0 is cached too, so later lookups of the same key return 0
			// without a new query, and the constructor then raises it to 1.
			_priceContexts.GetOrAdd(strPriceContextKey, idPriceCtx);
			return idPriceCtx;
		}

		private static ConcurrentDictionary<string, int> _priceContexts = new ConcurrentDictionary<string, int>();

		/// <summary>
		/// Resolves the default country in three steps. The business core's DefaultCountry comes
		/// first. Next is the country whose external ID is stored in
		/// PRICESETTINGS/BASIC/DEFAULTCOUNTRY. The last fallback is the country with external ID
		/// "CZ".
		/// </summary>
		private void SetupDefaultCountry()
		{
			GlobalSettValue strCountryConfiguration = _BusinessCore.GetGlobalSettingValue("PRICESETTINGS", "BASIC", "DEFAULTCOUNTRY");
			this._DefaultCountry = _BusinessCore.DefaultCountry;
			if (this._DefaultCountry == null)
			{
				string strCountry = strCountryConfiguration.GetSettValue() as string;
				this._DefaultCountry = _BusinessCore.GetCountryByExternalID(strCountry);
			}
			if (this._DefaultCountry == null)
				this._DefaultCountry = _BusinessCore.GetCountryByExternalID("CZ");
		}

		/// <summary>
		/// Always drops the cached VAT country and reason. With true it also resolves the default
		/// country again first, so the next ActiveVatCountry read uses the new default.
		/// </summary>
		public void RefreshVatCountry(bool refreshDefaultCountry)
		{
			if (refreshDefaultCountry)
			{
				this._DefaultCountry = null;
				SetupDefaultCountry();
			}
			this._ActiveVatCountry = null;
			this._ActiveVatCountryReason = null;
		}

		public GlobalSettSection ExtraPay
		{
			get { return _ExtraPay; }
		}

		/// <summary>
		/// Number of EXTRAPAY_n subsections; getExtraPaySetting takes a 1-based index from 1 up to
		/// this count.
		/// </summary>
		public const int ExtrapayCount = 5;
		public const string EXTRAPAY_EXTRAPAYINPRICE = "EXTRAPAYINPRICE";
		public const string EXTRAPAY_INCLUDECOMPONENT = "INCLUDECOMPONENT";
		public const string EXTRAPAY_PERCENTFROMPACKING = "PERCENTFROMPACKING";
		public const string EXTRAPAY_ONEPERITEM = "ONEPERITEM";
		public const string EXTRAPAY_NOFORALLPACKING = "NOFORALLPACKING";
		public const string EXTRAPAY_ORDEREXTRAPAYINCLUDE = "ORDEREXTRAPAYINCLUDE";
		public const string EXTRAPAY_DISCOUNTONEXTRAPAY = "DISCOUNTONEXTRAPAY";
		public const string EXTRAPAY_EXTRAPAYONDELIVERY = "EXTRAPAYONDELIVERY";
		public const string EXTRAPAY_EXTRAPAYONPAYMENT = "EXTRAPAYONPAYMENT";
		public const string EXTRAPAY_SUBSECTION = "EXTRAPAY_";

		private ExtraPaySetting[] _extraPaySettings = null;
		/// <summary>
		/// Caches one ExtraPaySetting per index in an array created on first use. The index is
		/// 1-based, so index 1 uses slot 0; an index of 0 or above ExtrapayCount throws
		/// IndexOutOfRangeException.
		/// </summary>
		public ExtraPaySetting getExtraPaySetting(int index)
		{
			if (_extraPaySettings == null)
				_extraPaySettings = new ExtraPaySetting[ExtrapayCount];
			if (_extraPaySettings[index - 1] == null)
			{
				_extraPaySettings[index - 1] = loadExtraPaySetting(index);
			}
			return _extraPaySettings[index - 1];
		}

		/// <summary>
		/// Reads the nine flags of subsection EXTRAPAY_index. The seven plain bool flags become
		/// false when a value is missing. DiscountOnExtraPay and OrderExtraPayInclude pass their
		/// current ExtraPaySetting value as the default, so that initial value survives a missing
		/// or mistyped entry.
		/// </summary>
		private ExtraPaySetting loadExtraPaySetting(int index)
		{
			ExtraPaySetting setting = new ExtraPaySetting();
			setting.ExtraPayInPrice = readExtraPaySetting(index, EXTRAPAY_EXTRAPAYINPRICE);
			setting.DiscountOnExtraPay = readExtraPaySetting(index, EXTRAPAY_DISCOUNTONEXTRAPAY, setting.DiscountOnExtraPay);
			setting.ExtraPayOnDelivery = readExtraPaySetting(index, EXTRAPAY_EXTRAPAYONDELIVERY);
			setting.ExtrapayOnPayment = readExtraPaySetting(index, EXTRAPAY_EXTRAPAYONPAYMENT);
			setting.IncludeComponent = readExtraPaySetting(index, EXTRAPAY_INCLUDECOMPONENT);
			setting.PercentFromPacking = readExtraPaySetting(index, EXTRAPAY_PERCENTFROMPACKING);
			setting.NoForAllPacking = readExtraPaySetting(index, EXTRAPAY_NOFORALLPACKING);
			setting.OnePerItem = readExtraPaySetting(index, EXTRAPAY_ONEPERITEM);
			setting.OrderExtraPayInclude = readExtraPaySetting(index, EXTRAPAY_ORDEREXTRAPAYINCLUDE, setting.OrderExtraPayInclude);
			return setting;
		}

		/// <summary>
		/// Looks up the section through BusinessCore.PriceModule. The subsection name is EXTRAPAY_
		/// followed by the index, for example EXTRAPAY_2 for index 2. Only a stored bool counts;
		/// anything else gives false.
		/// </summary>
		private bool readExtraPaySetting(int index, string settingName)
		{
			object val = BusinessCore.PriceModule.ExtraPay.FindValue(EXTRAPAY_SUBSECTION + index.ToString(), settingName);
			bool value = false;
			if (val != null && val is bool)
				value = (bool)val;
			return value;
		}

		/// <summary>
		/// An exact type match is returned as is. For an enum T, a stored int or short is converted
		/// with Enum.ToObject, so a short 3 becomes the enum value 3. Any other value gives
		/// defValue.
		/// </summary>
		private T readExtraPaySetting<T>(int index, string settingName, T defValue)
		{
			object val = BusinessCore.PriceModule.ExtraPay.FindValue(EXTRAPAY_SUBSECTION + index.ToString(), settingName);
			T value = defValue;
			if (val != null && val is T)
				value = (T)val;
			else if (val != null && typeof(T).IsEnum && (val is int || val is short))
			{
				value = (T)Enum.ToObject(typeof(T), Convert.ToInt32(val));
			}
			return value;
		}

		/// <summary>
		/// The stored DISCOUNTWAY is one lower than the level value, so it is incremented. Example:
		/// a stored 1 makes every level whose DiscountApplicationType is above 0 use 2, and levels
		/// at 0 or below are left alone. A missing key raises EPropertyNotFound, which is swallowed
		/// and leaves the levels unchanged.
		/// </summary>
		private void AppPriceSettsOnPriceCalcLevels(GlobalSettSubSection subsection)
		{
			try
			{
				PriceCalculationLevel level;
				object val = subsection.GetSettValue("DISCOUNTWAY");
				if (val != null && (val is short || val is int))
				{
					short discWay = Convert.ToInt16(val);
					discWay++;
					for (int i = 0; i < PriceCalculationLevels.Count; i++)
					{
						level = PriceCalculationLevels[i];
						if (level.DiscountApplicationType > 0)
							level.DiscountApplicationType = discWay;
					}
				}
			}
			catch (EPropertyNotFound)
			{
			}
		}

		/// <summary>
		/// Only a short or int value changes _SpecialDiscountWay. A missing key raises
		/// EPropertyNotFound, which is swallowed and keeps MAX.
		/// </summary>
		private void ReadSpDiscountWay(GlobalSettSubSection subsection)
		{
			try
			{
				object val = subsection.GetSettValue("SPDISCOUNTWAY");
				if (val != null && (val is short || val is int))
				{
					_SpecialDiscountWay = (EnumSpecialDiscountWay)Convert.ToInt16(val);
				}
			}
			catch (EPropertyNotFound)
			{
			}
		}

		public EnumSpecialDiscountWay SpecialDiscountWay { get { return _SpecialDiscountWay; } }

		/// <summary>
		/// Loaded on first access from IDDefaultPriceList and then cached for the life of the
		/// instance.
		/// </summary>
		public PriceList DefaultPriceList
		{
			// only in FOR, when solving price
			get { if (_DefEndPriceList == null)	_DefEndPriceList = _BusinessCore.GetPriceList(IDDefaultPriceList); return _DefEndPriceList;	}
		}

		public PriceList DefaultActionPriceList
		{
			get { return _DefActionPriceList; }
		}

		/// <summary>
		/// Returns the fixed currencies EUR, CZK and USD in that order. Codes the business core
		/// can't find are skipped, and so is the default currency. Example: with CZK as default and
		/// all three present, the result holds EUR and USD.
		/// </summary>
		public CurrencyCollection GetImportantCurrencies()
		{ // List konstant, no filter:
			CurrencyCollection result = new CurrencyCollection(_BusinessCore, "ImportantCurrencies");
			result.ManuallyFilled = true;
			string[] arrCrInd = "EUR;CZK;USD".Split(new char[] { ';' });
			foreach (string curInd in arrCrInd)
			{
				Currency cr = _BusinessCore.GetCurrency(curInd);
				if (cr != null)
				{
					if (cr.IDCurrency != DefaultCurrency.IDCurrency)
						result.Add(cr);
				}
			}
			return result;
		}

		/// <summary>
		/// Both collections are created on first access with the business core and a name, then
		/// reused by this instance.
		/// </summary>
		public DiscountTypeCollection DiscountTypes
		{
			get
			{
				if (_DiscountTypes == null) _DiscountTypes = new DiscountTypeCollection(_BusinessCore, "DiscountTypes");
				return _DiscountTypes;
			}
		}

		public PriceCalculationLevelCollection PriceCalculationLevels
		{
			get
			{
				if (_PriceCalculationLevels == null) _PriceCalculationLevels = new PriceCalculationLevelCollection(_BusinessCore, "PriceCalculationLevels");
				return _PriceCalculationLevels;
			}
		}

		private PriceAdjustSetting _DefProductPriceAdjustSetting = null;
		/// <summary>
		/// Parses the web.config key ProductPriceAdjust, which has no PriceModule. prefix, into a
		/// PriceAdjustSetting. A missing or empty key gives a default-constructed setting, and
		/// either result is cached.
		/// </summary>
		public PriceAdjustSetting DefProductPriceAdjustSetting
		{
			get
			{
				if (_DefProductPriceAdjustSetting != null)
					return _DefProductPriceAdjustSetting;
				string val = WebConfigurationManager.AppSettings["ProductPriceAdjust"];
				if (!string.IsNullOrEmpty(val))
					_DefProductPriceAdjustSetting = new PriceAdjustSetting(val);
				else
					_DefProductPriceAdjustSetting = new PriceAdjustSetting();
				return _DefProductPriceAdjustSetting;
			}
		}

		/// <summary>
		/// Converts a setting of any type: null gives defValue and a bool is returned as is. A
		/// string is matched as "1" or "true" (any case) for true and as "0" or "false" for false.
		/// Other types go through Convert.ToBoolean, where a failure is swallowed. Example: an int
		/// 0 gives false, an int 5 gives true and the string "yes" gives defValue.
		/// </summary>
		private bool asBool(object value, bool defValue)
		{
			if (value == null)
				return defValue;
			else if (value is bool)
				return (bool)value;
			else if (value is string)
			{
				string val = value.ToString();
				if (val == "1" || val.ToLower() == "true")
					return true;
				else if (val == "0" || val.ToLower() == "false")
					return false;
				else
					return defValue;
			}
			else
			{
				try
				{
					return Convert.ToBoolean(value);
				}
				catch
				{
				}
			}
			return defValue;
		}

		private bool? _UseActionDiscountLimitOnActionPrice = null;
		/// <summary>
		/// This flag and the two action-price flags after it use asBool with a default of true, so
		/// they also accept string or numeric values and stay true when the key is absent.
		/// </summary>
		public bool UseActionDiscountLimitOnActionPrice
		{
			get
			{
				if (this._UseActionDiscountLimitOnActionPrice.HasValue)
				{
					return this._UseActionDiscountLimitOnActionPrice.Value;
				}
				object val = _PaymentSetting.FindValue("ACTIONPRICES", "USEACTIONDISCOUNTLIMITONACTIONPRICE");
				this._UseActionDiscountLimitOnActionPrice = asBool(val, true);
				return this._UseActionDiscountLimitOnActionPrice.Value;
			}
		}
		private bool? _UseActionPriceOnlyForSelectedCurrency = null;
		public bool UseActionPriceOnlyForSelectedCurrency
		{
			get
			{
				if (this._UseActionPriceOnlyForSelectedCurrency.HasValue)
				{
					return this._UseActionPriceOnlyForSelectedCurrency.Value;
				}
				object val = _PaymentSetting.FindValue("ACTIONPRICES", "USEACTIONPRICEONLYFORSELECTEDCURRENCY");
				this._UseActionPriceOnlyForSelectedCurrency = asBool(val, true);
				return this._UseActionPriceOnlyForSelectedCurrency.Value;
			}
		}

		private bool? _UseActionPriceRecalcForOtherCurrencyWHenNoActionDiscount = null;
		public bool UseActionPriceRecalcForOtherCurrencyWHenNoActionDiscount
		{
			get
			{
				if (this._UseActionPriceRecalcForOtherCurrencyWHenNoActionDiscount.HasValue)
				{
					return this._UseActionPriceRecalcForOtherCurrencyWHenNoActionDiscount.Value;
				}
				object val = _PaymentSetting.FindValue("ACTIONPRICES", "USEACTIONPRICERECALCFOROTHERCURRENCYWHENNOACTIONDISCOUNT");
				this._UseActionPriceRecalcForOtherCurrencyWHenNoActionDiscount = asBool(val, true);
				return this._UseActionPriceRecalcForOtherCurrencyWHenNoActionDiscount.Value;
			}
		}


		#region DELIVERY COUNTRY, INVOICE COUNTRY
		private Country _TargetCountry = null;	// != null jen pokud je zadana z external modulu, pak nema smysl ukladat do session uzivatele
		/// <summary>
		/// An explicitly set target is returned first. For a logged-in account, a non-null delivery
		/// address's country comes next, then the country of a non-empty invoice address. Otherwise
		/// the default country is used. Only the explicit value is stored, so derived values follow
		/// changes to the account.
		/// </summary>
		public Country TargetCountry
		{
			get
			{
				if (this._TargetCountry != null) return this._TargetCountry;
				if (!_BusinessCore.UserSession.UserAccount.IsAnonymous)
				{
					if ((this._BusinessCore.UserSession.UserAccount.Subject != null) && (this._BusinessCore.UserSession.UserAccount.Subject.DeliveryAddress != null))
					{
						return this._BusinessCore.UserSession.UserAccount.Subject.DeliveryAddress.Country;
					}
					if ((this._BusinessCore.UserSession.UserAccount.Subject != null) && (this._BusinessCore.UserSession.UserAccount.Subject.InvoiceAddress != null) && (!this._BusinessCore.UserSession.UserAccount.Subject.InvoiceAddress.AddressIsEmpty()))
					{
						return this._BusinessCore.UserSession.UserAccount.Subject.InvoiceAddress.Country;
					}
				}
				return this._DefaultCountry;
			}
			set
			{
				this._TargetCountry = value;
				this._ActiveVatCountry = null;
				this._ActiveVatCountryReason = null;
				// An invoice country that was only derived, not set explicitly, is dropped so that
				// it can fall back to the new target.
				if (!this._InvoiceCountryIsSet)
					this._InvoiceCountry = null;
			}
		}

		private bool _InvoiceCountryIsSet = false;
		private Country _InvoiceCountry = null;
		/// <summary>
		/// For a logged-in account, the contact address country is taken first, and a non-empty
		/// invoice address overrides it. Example: contact country DE and a filled invoice address
		/// in AT give AT. Without either, the current TargetCountry is used, and the result is
		/// cached until one of the setters clears it.
		/// </summary>
		public Country InvoiceCountry
		{
			get
			{
				if (this._InvoiceCountry == null)
				{
					if (!_BusinessCore.UserSession.UserAccount.IsAnonymous)
					{
						if ((this._BusinessCore.UserSession.UserAccount.Subject != null) && (this._BusinessCore.UserSession.UserAccount.Subject.ContactAddress != null))
						{
							this._InvoiceCountry = this._BusinessCore.UserSession.UserAccount.Subject.ContactAddress.Country;
						}
						if ((this._BusinessCore.UserSession.UserAccount.Subject != null) && (this._BusinessCore.UserSession.UserAccount.Subject.InvoiceAddress != null) && (!this._BusinessCore.UserSession.UserAccount.Subject.InvoiceAddress.AddressIsEmpty()))
						{
							this._InvoiceCountry = this._BusinessCore.UserSession.UserAccount.Subject.InvoiceAddress.Country;
						}
					}
					if (this._InvoiceCountry == null)
						this._InvoiceCountry = this.TargetCountry;
				}
				return this._InvoiceCountry;
			}
			set
			{
				this._InvoiceCountry = value;
				this._InvoiceCountryIsSet = true;
				this._ActiveVatCountry = null;
				this._ActiveVatCountryReason = null;
			}
		}
		#endregion


		#region "ReverceCharabillity" "No Vat outside EU - zrusena podpora pro nastaveni v GlobalPriceSettings
		/// <summary>
		/// Fixed values that do not depend on the settings section.
		/// </summary>
		public double ReverseChargeLimit { get { return 100000.0; } }
		public bool ReverseChargeEnabled { get { return true; } }

		// Setting No VAT Outside EU
		private bool? _NoVATOutsideEUEnabled = null;
		/// <summary>
		/// Defaults to false. When it is on, ActiveVatCountry and IsVATFree treat a sale involving
		/// a non-EU invoice or shop country as a sale outside the EU.
		/// </summary>
		public bool NoVATOutsideEUEnabled
		{
			get
			{
				if (!this._NoVATOutsideEUEnabled.HasValue)
				{
					object val = _PaymentSetting.FindValue("INTERNATIONAL", "NO_VAT_OUTSIDE_EU");
					if (val != null && val is bool)
						this._NoVATOutsideEUEnabled = (bool)val;
					else
						this._NoVATOutsideEUEnabled = false;
				}
				return this._NoVATOutsideEUEnabled.Value;
			}
		}

		private bool? _EUOnlinePaymentWithoutVATDisabled = null;
		/// <summary>
		/// This flag and LocalOnlinePaymentWithoutVATDisabled default to true when their key is
		/// missing or not a bool.
		/// </summary>
		public bool EUOnlinePaymentWithoutVATDisabled
		{
			get
			{
				if (!this._EUOnlinePaymentWithoutVATDisabled.HasValue)
				{
					object val = _PaymentSetting.FindValue("INTERNATIONAL", "NO_ONLINE_PAYMENT_WITHOUTVAT_EU");
					if (val != null && val is bool)
					{
						this._EUOnlinePaymentWithoutVATDisabled = (bool)val;
					}
					else
						this._EUOnlinePaymentWithoutVATDisabled = true;
				}
				return this._EUOnlinePaymentWithoutVATDisabled.Value;
			}
		}
		private bool? _LocalOnlinePaymentWithoutVATDisabled = null;
		public bool LocalOnlinePaymentWithoutVATDisabled
		{
			get
			{
				if (!this._LocalOnlinePaymentWithoutVATDisabled.HasValue)
				{
					object val = _PaymentSetting.FindValue("INTERNATIONAL", "NO_ONLINE_PAYMENT_WITHOUTVAT_LOCAL");
					if (val != null && val is bool)
					{
						this._LocalOnlinePaymentWithoutVATDisabled = (bool)val;
					}
					else
						this._LocalOnlinePaymentWithoutVATDisabled = true;
				}
				return this._LocalOnlinePaymentWithoutVATDisabled.Value;
			}
		}
		#endregion
		private Dictionary<EnumCalculationLevel, PriceCalculationLevel> _CalculationLevelsTable = null;
		/// <summary>
		/// On first call it builds a map from each level's IDPriceCalculationLevel, cast to
		/// EnumCalculationLevel. Two levels with the same ID make Add throw ArgumentException.
		/// Requesting a level that has no entry throws KeyNotFoundException.
		/// </summary>
		public PriceCalculationLevel GetPriceCalculationLevel(EnumCalculationLevel CalculationLevel)
		{
			if (_CalculationLevelsTable == null)
			{
				_CalculationLevelsTable = new Dictionary<EnumCalculationLevel, PriceCalculationLevel>();
				for (int i = 0; i < this.PriceCalculationLevels.Count; i++)
				{
					_CalculationLevelsTable.Add((EnumCalculationLevel)PriceCalculationLevels[i].IDPriceCalculationLevel, PriceCalculationLevels[i]);
				}
			}
			return _CalculationLevelsTable[CalculationLevel];
		}

		/// <summary>
		/// Set in the constructor. It is null when the restrictions subsection or item is missing;
		/// otherwise it holds the cached or freshly read list.
		/// </summary>
		public List<DiscountRestriction> VolumeDiscountRestrictions
		{
			get;
			set;
		}


		private EnumRounding? _FinalOrderRoundingSelection = null;
		/// <summary>
		/// Cached after the first read; FINALORDERROUNDING in the BASIC subsection wins over the
		/// web.config default.
		/// </summary>
		public EnumRounding FinalOrderRoundingSelection
		{
			get
			{
				if (!_FinalOrderRoundingSelection.HasValue)
				{
					_FinalOrderRoundingSelection = getFinalOrderRounding();
				}
				return _FinalOrderRoundingSelection.Value;
			}
		}

		private EnumRounding getFinalOrderRounding()
		{
			// The web.config default is computed even when a stored value exists, because it is
			// also the fallback for an unrecognised stored string.
			EnumRounding defValue = getDefFinalOrderRoundingItemType();
			object val = _PaymentSetting.FindValue("BASIC", "FINALORDERROUNDING");
			if (val != null)
				return strToEnumRounding(val.ToString(), defValue);
			return defValue;
		}

		private EnumRounding getDefFinalOrderRoundingItemType()
		{
			string val = WebConfigurationManager.AppSettings["PriceModule.FinalOrderRoundingBy"];
			if (!String.IsNullOrEmpty(val))
			{
				return strToEnumRounding(val, EnumRounding.PRODUCTROUNDING);
			}
			return EnumRounding.PRODUCTROUNDING;
		}
		/// <summary>
		/// Matching is case-insensitive and accepts short and long aliases. For example "order" and
		/// "OrderRounding" both give ORDERROUNDING, while an unknown word or null gives defValue.
		/// </summary>
		private static EnumRounding strToEnumRounding(string value, EnumRounding defValue)
		{
			if (value == null) return defValue;
			switch (value.ToUpper())
			{
				case "ORDER":
				case "ORDERROUNDING":
					return EnumRounding.ORDERROUNDING;
				case "NOTROUNDING":
					return EnumRounding.NOTROUNDING;
				case "PRODUCT":
				case "PRODUCTROUNDING":
					return EnumRounding.PRODUCTROUNDING;
				case "FINALORDER":
				case "FINALORDERROUNDING":
					return EnumRounding.FINALORDERROUNDING;
				default:
					break;
			}
			return defValue;
		}

		private bool _IsCustomerVerifiedTaxPayer = false;
		/// <summary>
		/// Set by callers; IsVATFree combines it with NoVATToRegisteredForVATInEU in both of its
		/// verified-tax-payer checks.
		/// </summary>
		public bool IsCustomerVerifiedTaxPayer
		{
			get
			{
				return _IsCustomerVerifiedTaxPayer;
			}
			set
			{
				if (_IsCustomerVerifiedTaxPayer != value)
				{
					_IsCustomerVerifiedTaxPayer = value;
					if (value)
					{
					}
				}
			}
		}

		/// <summary>
		/// Returns true when the order should carry no VAT, and explains the decision in vatInfo.
		/// The checks run in this order: a shop that is not a tax payer, then the international VAT
		/// mode, then a sale outside the EU, then an EU-to-EU sale to a verified tax payer. A final
		/// reverse-charge check applies to every sale that did not return earlier.
		/// </summary>
		public bool IsVATFree(ICartContentAnalyzer cart, out string vatInfo)
		{
			vatInfo = string.Empty;
			if (!this.IAmTaxPayer)
			{
				vatInfo = "I AM NOT A TAX PAYER";
				return false;
			}

			// BYDEFAULTCOUNTRY and BYTARGETCOUNTRY always charge VAT and WITHOUTVAT never does, so
			// only BYEURULES or another mode value reaches the EU checks below.
			if (IsInternationalSale)
			{
				if ((InternationalVATMode == EnumInternationalVATMode.BYDEFAULTCOUNTRY) || (InternationalVATMode == EnumInternationalVATMode.BYTARGETCOUNTRY))
				{
					vatInfo = "International Sale in mode ALWAYS WITH VAT";
					return false;
				}
				else if (InternationalVATMode == EnumInternationalVATMode.WITHOUTVAT)
				{
					vatInfo = "International Sale in mode ALWAYS WITHOUT VAT";
					return true;
				}

				// Example: NO_VAT_OUTSIDE_EU is on and the invoice country is outside the EU
				// without UseCountryVAT, so the sale is VAT free. If that country has
				// UseCountryVAT, only vatInfo is set and the checks continue.
				if (((!InvoiceCountry.IsEUMember) || (!DefaultCountry.IsEUMember)) && NoVATOutsideEUEnabled)
				{
					if (!InvoiceCountry.UseCountryVAT)
					{
						vatInfo = "International Sale outside EU";
						return true;
					}
					vatInfo = "International Sale outside EU but country has setting UseCountryVAT";
				}
				// ActiveVatCountry is computed here if it is not cached. The verified-tax-payer
				// exemption applies only when both the shop and the VAT country are EU members,
				// and the cart does not demand VAT.
				if (DefaultCountry.IsEUMember && ActiveVatCountry.IsEUMember)
				{
					if (cart.IsInternationalSaleWithVATRequired())
					{
						vatInfo = "In order is goods with InternationalSale setting EU_WITHOUTVAT_DISABLED";
						return false;
					}
					else
					{
						if (this.NoVATToRegisteredForVATInEU
							&& _IsCustomerVerifiedTaxPayer)
						{
							vatInfo = "EU sale to verified tax payer";
							return true;
						}
					}
				}

			}
			else
				vatInfo = "Not international sale, Target country: " + TargetCountry.TextCode + ", Invoice country: " + InvoiceCountry.TextCode + ", Default country: " + DefaultCountry.TextCode;

			// Reached by in-country sales and by international sales that did not return earlier.
			// A verified tax payer with the no-VAT setting gets a VAT-free order when the cart is
			// in reverse-charge mode; otherwise the result is false and vatInfo keeps its last
			// message.
			if (this.NoVATToRegisteredForVATInEU 
				&& this._IsCustomerVerifiedTaxPayer
				&& cart.IsReverseCharge)
			{
				vatInfo = "Customer is verified tax payer and order is in REVERSE CHARGE mode";
				return true;
			}
			return false;
		}
		private bool? _UseZeroVatRatesForVATFreeOrders = null;
		private const bool _defUseZeroVatRatesForVATFreeOrders = false;
		/// <summary>
		/// A stored bool in INTERNATIONAL/ZERO_VATRATES_ON_VATFREE wins. Otherwise the web.config
		/// key PriceModule.UseZeroVatRatesForVATFreeOrders decides, and it defaults to false.
		/// </summary>
		public bool UseZeroVatRatesForVATFreeOrders
		{
			get
			{
				if (_UseZeroVatRatesForVATFreeOrders.HasValue)
					return _UseZeroVatRatesForVATFreeOrders.Value;
				object val = _PaymentSetting.FindValue("INTERNATIONAL", "ZERO_VATRATES_ON_VATFREE");
				if (val != null && val is bool)
					this._UseZeroVatRatesForVATFreeOrders = (bool)val;
				else
					this._UseZeroVatRatesForVATFreeOrders = readBoolDefSetting("UseZeroVatRatesForVATFreeOrders", _defUseZeroVatRatesForVATFreeOrders);
				return _UseZeroVatRatesForVATFreeOrders.Value;
			}
		}
		public bool IsVATFreeOrder { set; get; }

		private bool? _FreeShippingForProductForPoints = null;
		/// <summary>
		/// Cached after the first read of the loyalty setting.
		/// </summary>
		public bool FreeShippingForProductForPoints
		{
			get
			{
				if (_FreeShippingForProductForPoints.HasValue)
					return _FreeShippingForProductForPoints.Value;
				_FreeShippingForProductForPoints = getFreeShippingForProductForPoints();
				return _FreeShippingForProductForPoints.Value;
			}
		}
		/// <summary>
		/// Any exception while building the loyalty setting or reading it is swallowed and gives
		/// true.
		/// </summary>
		private bool getFreeShippingForProductForPoints()
		{
			try
			{
				Quaretix.InShop.BusinessLayer.Loyalty.LoyaltySetting lSetting = new Quaretix.InShop.BusinessLayer.Loyalty.LoyaltySetting(BusinessCore);
				return lSetting.FreeDeliveryOnProductForPoints;
			}
			catch
			{
				return true;
			}
		}

		private bool? _UnPackingExtraPayOnlyForOverstoreOrder = null;
		/// <summary>
		/// Comes only from the web.config key PriceModule.UnPackingExtraPayOnlyForOverstoreOrder,
		/// default false.
		/// </summary>
		public bool UnPackingExtraPayOnlyForOverstoreOrder
		{
			get
			{
				if (!_UnPackingExtraPayOnlyForOverstoreOrder.HasValue)
					_UnPackingExtraPayOnlyForOverstoreOrder = getUnPackingExtraPayOnlyForOverstoreOrder();
				return _UnPackingExtraPayOnlyForOverstoreOrder.Value;
			}
		}
		private bool getUnPackingExtraPayOnlyForOverstoreOrder()
		{
			return readBoolDefSetting("UnPackingExtraPayOnlyForOverstoreOrder", false);
		}

		private bool? _AlwaysRecalcPriceWithoutVatFromPriceWithVat = null;
		/// <summary>
		/// Static default read from web.config once, when the type is initialised.
		/// </summary>
		private static bool _defAlwaysRecalcPriceWithoutVatFromPriceWithVat = readBoolDefSetting("AlwaysRecalcPriceWithoutVatFromPriceWithVat", false);
		public bool AlwaysRecalcPriceWithoutVatFromPriceWithVat
		{
			get
			{
				if (_AlwaysRecalcPriceWithoutVatFromPriceWithVat.HasValue)
					return _AlwaysRecalcPriceWithoutVatFromPriceWithVat.Value;
				_AlwaysRecalcPriceWithoutVatFromPriceWithVat = getAlwaysRecalcPriceWithoutVatFromPriceWithVat();
				return _AlwaysRecalcPriceWithoutVatFromPriceWithVat.Value;
			}
		}
		/// <summary>
		/// A missing BASIC/ALWAYS_RECALC_PRICE_WITHOUT_VAT uses the static web.config default. Any
		/// stored value is cast straight to bool, so a value of another type makes the cast throw.
		/// </summary>
		private bool getAlwaysRecalcPriceWithoutVatFromPriceWithVat()
		{
			object val = _PaymentSetting.FindValue("BASIC", "ALWAYS_RECALC_PRICE_WITHOUT_VAT");
			if (val == null)
				return _defAlwaysRecalcPriceWithoutVatFromPriceWithVat;
			else
				return (bool)val;
		}

		/// <summary>
		/// The defaults are a disabled switch and the PRICEWITHOUTVAT_FROM_PRICEWITHVAT mode;
		/// ReadPriceRecalcParams can replace both in the constructor.
		/// </summary>
		private EnumPriceRecalcAfterMultiplicationMode _PriceRecalcMode = EnumPriceRecalcAfterMultiplicationMode.PRICEWITHOUTVAT_FROM_PRICEWITHVAT;
		private bool _PriceRecalcAfterMultiplicationEnabled = false;
		private bool? _RecalcPriceWithoutVatInCart = null;
		/// <summary>
		/// True when the web.config flag is set, or when recalculation after multiplication is
		/// enabled in a mode that derives the price without VAT. Example: with the switch enabled
		/// and mode PRICEWITHVAT_FROM_PRICEWITHOUTVAT_FOR_FIRMS, this and
		/// RecalcPriceWithVatInCartForFirms are both true.
		/// </summary>
		public bool RecalcPriceWithoutVatInCart
		{
			get
			{
				if (!_RecalcPriceWithoutVatInCart.HasValue)
				{
					_RecalcPriceWithoutVatInCart = getRecalcPriceWithoutVatInCart();
				}
				return _RecalcPriceWithoutVatInCart.Value
					|| (_PriceRecalcAfterMultiplicationEnabled && (_PriceRecalcMode == EnumPriceRecalcAfterMultiplicationMode.PRICEWITHOUTVAT_FROM_PRICEWITHVAT || _PriceRecalcMode == EnumPriceRecalcAfterMultiplicationMode.PRICEWITHVAT_FROM_PRICEWITHOUTVAT_FOR_FIRMS));
			}
		}
		private bool getRecalcPriceWithoutVatInCart()
		{
			return readBoolDefSetting("RecalcPriceWithoutVatInCart", false);
		}

		private bool? _RecalcPriceWithVatInCartForFirms = null;
		/// <summary>
		/// True when the web.config flag is set, or when the recalculation switch is enabled in the
		/// FOR_FIRMS mode.
		/// </summary>
		public bool RecalcPriceWithVatInCartForFirms
		{
			get
			{
				if (!_RecalcPriceWithVatInCartForFirms.HasValue)
				{
					_RecalcPriceWithVatInCartForFirms = getRecalcPriceWithVatInCartForFirms();
				}
				return _RecalcPriceWithVatInCartForFirms.Value
					|| (_PriceRecalcAfterMultiplicationEnabled && _PriceRecalcMode == EnumPriceRecalcAfterMultiplicationMode.PRICEWITHVAT_FROM_PRICEWITHOUTVAT_FOR_FIRMS);
			}
		}

		private bool? _RecalcPriceWithVatInCartForAll = null;
		/// <summary>
		/// True when the web.config flag is set, or when the recalculation switch is enabled in the
		/// FOR_ALL mode; that mode does not turn on RecalcPriceWithoutVatInCart.
		/// </summary>
		public bool RecalcPriceWithVatInCartForAll
		{
			get
			{
				if (!_RecalcPriceWithVatInCartForAll.HasValue)
				{
					_RecalcPriceWithVatInCartForAll = getRecalcPriceWithVatInCartForAll();
				}
				return _RecalcPriceWithVatInCartForAll.Value
					|| (_PriceRecalcAfterMultiplicationEnabled && _PriceRecalcMode == EnumPriceRecalcAfterMultiplicationMode.PRICEWITHVAT_FROM_PRICEWITHOUTVAT_FOR_ALL);
			}
		}

		private bool getRecalcPriceWithVatInCartForFirms()
		{
			return readBoolDefSetting("RecalcPriceWithVatInCartForFirms", false);
		}

		private bool getRecalcPriceWithVatInCartForAll()
		{
			return readBoolDefSetting("RecalcPriceWithVatInCartForAll", false);
		}


		private bool _IsCustomerFirm = false;
		/// <summary>
		/// True when set explicitly, or when a logged-in account is a dealer or a firm with a
		/// company ID. Setting false therefore does not override what the account reports.
		/// </summary>
		public bool IsCustomerFirm
		{
			get
			{
				return _IsCustomerFirm || ((!_BusinessCore.UserSession.UserAccount.IsAnonymous) && (_BusinessCore.UserSession.UserAccount.IsDealer || _BusinessCore.UserSession.UserAccount.IsFirmWithCompanyID()));
			}
			set
			{
				_IsCustomerFirm = value;
			}
		}

		/// <summary>
		/// Reads both keys inside one try block. If the ENABLED key raises EPropertyNotFound, the
		/// MODE key is not read either, and both fields keep their defaults.
		/// </summary>
		private void ReadPriceRecalcParams(GlobalSettSubSection subsection)
		{
			try
			{
				object val = subsection.GetSettValue("RECALCAFTERMULTIPLICATION.ENABLED");
				if (val != null && val is bool)
				{
					_PriceRecalcAfterMultiplicationEnabled = (bool)val;
				}
				val = subsection.GetSettValue("RECALCAFTERMULTIPLICATION.MODE");
				if (val != null && (val is int || val is short))
				{
					int modeVal = Convert.ToInt32(val);
					_PriceRecalcMode = (EnumPriceRecalcAfterMultiplicationMode)modeVal;
				}
			}
			catch (EPropertyNotFound)
			{
			}
		}

		public EnumPriceRecalcAfterMultiplicationMode PriceRecalcMode
		{
			get { return _PriceRecalcMode; }
		}

		private static bool? _IsFinalProductPricesInDBEnabled = null;
		/// <summary>
		/// Static, so the value is shared by every instance. It defaults to true from the
		/// web.config key PriceModule.FinalProductPricesInDB.Enabled, and any assignment changes it
		/// for all of them.
		/// </summary>
		public static bool IsFinalProductPricesInDBEnabled
		{
			get
			{
				if (!_IsFinalProductPricesInDBEnabled.HasValue)
					_IsFinalProductPricesInDBEnabled = readBoolDefSetting("FinalProductPricesInDB.Enabled", true);
				return _IsFinalProductPricesInDBEnabled.Value;
			}
			set
			{
				_IsFinalProductPricesInDBEnabled = value;
			}
		}

		/// <summary>
		/// False when the static switch is off. Anonymous users and accounts with HasOnlyEndPrices
		/// true may use the stored final prices. Any other account may use them only when
		/// GetExistingPricePrototypAccount returns an account.
		/// </summary>
		public bool CanUseFinalProductPrices
		{
			get
			{
				if (!IsFinalProductPricesInDBEnabled)
					return false;
				Quaretix.InShop.BusinessLayer.Account account = _BusinessCore.UserSession.UserAccount;
				bool ret = true;
				if (!account.IsAnonymous)
				{
					if (account.HasOnlyEndPrices.HasValue && account.HasOnlyEndPrices.Value)
						ret = true;
					else
					{
						Quaretix.InShop.BusinessLayer.Account endPriceAccount = account.GetExistingPricePrototypAccount();
						if (endPriceAccount != null)
							ret = true;
						else
							ret = false;
					}
				}
				if (!ret)
					return false;
				return true;
			}
			set
			{
				// Only false has an effect: it turns off the static switch for every instance.
				// Assigning true does nothing.
				if (!value)
					_IsFinalProductPricesInDBEnabled = false;
			}
		}

		private DateTime? _FinalProductPricesInvalidationTime = null;
		public DateTime FinalProductPricesInvalidationTime
		{
			get
			{
				if (!_FinalProductPricesInvalidationTime.HasValue)
				{
					_FinalProductPricesInvalidationTime = new DateTime(2000, 1, 1);
				}
				return _FinalProductPricesInvalidationTime.Value;
			}
		}

		public bool PrecalculatingPrices { get; set; }


		/// <summary>
		/// Process-wide counter: each true assignment to SavingFinalProductPricesDisabled adds one
		/// and each false assignment removes one while it is above zero.
		/// </summary>
		private static int _SavingFinalProductPricesDisabledCounter = 0;

		/// <summary>
		/// Reads the counter atomically through CompareExchange with equal values and reports
		/// disabled while it is above zero. Example: two true assignments followed by one false
		/// assignment leave it at 1, so saving stays disabled.
		/// </summary>
		public bool SavingFinalProductPricesDisabled
		{
			get
			{
				long counter = System.Threading.Interlocked.CompareExchange(ref _SavingFinalProductPricesDisabledCounter, 0, 0);
				return counter > 0;
			}
			set
			{
				if (value)
					System.Threading.Interlocked.Increment(ref _SavingFinalProductPricesDisabledCounter);
				else
				{
					long counter = System.Threading.Interlocked.CompareExchange(ref _SavingFinalProductPricesDisabledCounter, 0, 0);
					if (counter > 0)
						System.Threading.Interlocked.Decrement(ref _SavingFinalProductPricesDisabledCounter);
				}
			}
		}

		private bool? _CanUseAutoUpdatedCurrencyRates = null;
		/// <summary>
		/// A stored bool in INTERNATIONAL/AutoUpdateCurrencyRates wins. Otherwise the web.config
		/// key PriceModule.AutoUpdateCurrencyRates decides, and it defaults to true.
		/// </summary>
		public bool CanUseAutoUpdatedCurrencyRates
		{
			get
			{
				if (!_CanUseAutoUpdatedCurrencyRates.HasValue)
				{
					object val = _PaymentSetting.FindValue("INTERNATIONAL", "AutoUpdateCurrencyRates");
					if (val == null || !(val is bool))
						_CanUseAutoUpdatedCurrencyRates = readBoolDefSetting("AutoUpdateCurrencyRates", true);
					else
					{
						bool dbValue = (bool)val;
						_CanUseAutoUpdatedCurrencyRates = dbValue;
					}
				}
				return _CanUseAutoUpdatedCurrencyRates.Value;
			}
		}

		public enum EnumRepeatPeriod
		{
			DAY,
			HOUR,
			WEEK,
			MONTH
		}

		private string _AutoUpdatedCurrencyRatesProvider = null;
		/// <summary>
		/// A stored string wins; otherwise the value comes from web.config or the built-in default.
		/// The cache test is IsNullOrEmpty, so an empty stored string is looked up again on every
		/// read.
		/// </summary>
		public string AutoUpdatedCurrencyRatesProvider
		{
			get
			{
				if (string.IsNullOrEmpty(_AutoUpdatedCurrencyRatesProvider))
				{
					object val = _PaymentSetting.FindValue("INTERNATIONAL", "AutoUpdateCurrencyRatesFrom");
					if (val == null || !(val is string))
						_AutoUpdatedCurrencyRatesProvider = readDefSetting("AutoUpdateCurrencyRates.From", "CNB");
					else
					{
						string dbValue = (string)val;
						_AutoUpdatedCurrencyRatesProvider = dbValue;
					}
				}
				return _AutoUpdatedCurrencyRatesProvider;
			}
		}

		private EnumRepeatPeriod? _AutoUpdatedCurrencyRatesPeriod = null;
		/// <summary>
		/// The stored string, or the web.config value with default DAY, is upper-cased and then
		/// converted with ConvertTo; for example "week" becomes "WEEK" before the conversion.
		/// </summary>
		public EnumRepeatPeriod AutoUpdatedCurrencyRatesPeriod
		{
			get
			{
				if (!_AutoUpdatedCurrencyRatesPeriod.HasValue)
				{
					object val = _PaymentSetting.FindValue("INTERNATIONAL", "AutoUpdateCurrencyRatesPeriod");
					if (val == null || !(val is string))
						_AutoUpdatedCurrencyRatesPeriod = readDefSetting("AutoUpdateCurrencyRates.Period", "DAY").ToUpper().ConvertTo<EnumRepeatPeriod>();
					else
					{
						string dbValue = (string)val;
						_AutoUpdatedCurrencyRatesPeriod = dbValue.ToUpper().ConvertTo<EnumRepeatPeriod>();
					}
				}
				return _AutoUpdatedCurrencyRatesPeriod.Value;
			}
		}

		private bool? _ShippingVATRateByOrderedProducts = null;
		/// <summary>
		/// A stored bool in BASIC/SHIPPING_VATRATE_BYPRODUCTS wins; otherwise the web.config key
		/// with the same name decides, and it defaults to false.
		/// </summary>
		public bool ShippingVATRateByOrderedProducts
		{
			get
			{
				if (_ShippingVATRateByOrderedProducts.HasValue)
					return _ShippingVATRateByOrderedProducts.Value;
				object val = _PaymentSetting.FindValue("BASIC", "SHIPPING_VATRATE_BYPRODUCTS");
				if (val != null && val is bool)
					this._ShippingVATRateByOrderedProducts = (bool)val;
				else
					this._ShippingVATRateByOrderedProducts = readBoolDefSetting("ShippingVATRateByOrderedProducts", false);
				return _ShippingVATRateByOrderedProducts.Value;
			}
		}

		public bool CanUseMinSellingPriceIn30DaysAsCataloguePrice(Product product)
		{
			bool ret = CanUseMinSellingPriceIn30DaysAsCataloguePrice();
			if (ret)
			{
			}
			return ret;
		}

		/// <summary>
		/// Starts from the UseMinSellingPriceIn30DaysAsCataloguePrice setting. With the EU-only
		/// flag on, a target country outside the EU turns it off. A logged-in account whose
		/// HasOnlyEndPrices is false also turns it off.
		/// </summary>
		public bool CanUseMinSellingPriceIn30DaysAsCataloguePrice()
		{
			bool ret = UseMinSellingPriceIn30DaysAsCataloguePrice;
			if (ret)
			{
				if (MinSellingPriceIn30DaysOnlyInEU && !TargetCountry.IsEUMember)
					ret = false;
				else
				{
					// HasOnlyEndPrices is nullable, and a null value does not equal false, so an
					// account with no value keeps the result true.
					if (!this._BusinessCore.UserSession.UserAccount.IsAnonymous 
						&& _BusinessCore.UserSession.UserAccount.HasOnlyEndPrices == false)
						ret = false;
				}
			}
			return ret;
		}

		private bool? _UseMinSellingPriceIn30DaysAsCataloguePrice = null;
		/// <summary>
		/// This flag and MinSellingPriceIn30DaysOnlyInEU read a stored bool first and fall back to
		/// their web.config keys, both defaulting to false.
		/// </summary>
		public bool UseMinSellingPriceIn30DaysAsCataloguePrice
		{
			get
			{
				if (_UseMinSellingPriceIn30DaysAsCataloguePrice.HasValue)
					return _UseMinSellingPriceIn30DaysAsCataloguePrice.Value;
				object val = _PaymentSetting.FindValue("BASIC", "MINSELLINGPRICEIN30DAYSASCATALOGUEPRICE");
				if (val != null && val is bool)
					this._UseMinSellingPriceIn30DaysAsCataloguePrice = (bool)val;
				else
					this._UseMinSellingPriceIn30DaysAsCataloguePrice = readBoolDefSetting("UseMinSellingPriceIn30DaysAsCataloguePrice", false);
				return _UseMinSellingPriceIn30DaysAsCataloguePrice.Value;
			}
		}

		private bool? _MinSellingPriceIn30DaysOnlyInEU = null;
		public bool MinSellingPriceIn30DaysOnlyInEU
		{
			get
			{
				if (_MinSellingPriceIn30DaysOnlyInEU.HasValue)
					return _MinSellingPriceIn30DaysOnlyInEU.Value;
				object val = _PaymentSetting.FindValue("BASIC", "MINSELLINGPRICEIN30DAYS_EUONLY");
				if (val != null && val is bool)
					this._MinSellingPriceIn30DaysOnlyInEU = (bool)val;
				else
					this._MinSellingPriceIn30DaysOnlyInEU = readBoolDefSetting("MinSellingPriceIn30Days_EUOnly", false);
				return _MinSellingPriceIn30DaysOnlyInEU.Value;
			}
		}

		private bool? _AssemblyDiscountOnComponentsCompatibilityMode = null;
		/// <summary>
		/// These two flags come only from web.config, default to false and are cached after the
		/// first read.
		/// </summary>
		public bool AssemblyDiscountOnComponentsCompatibilityMode
		{
			get
			{
				if (!_AssemblyDiscountOnComponentsCompatibilityMode.HasValue)
					_AssemblyDiscountOnComponentsCompatibilityMode = readBoolDefSetting("AssemblyDiscountOnComponentsCompatibilityMode", false);
				return _AssemblyDiscountOnComponentsCompatibilityMode.Value;
			}
		}

		private bool? _UseDiscountValidThruDate = null;
		public bool UseDiscountValidThruDate
		{
			get
			{
				if (!_UseDiscountValidThruDate.HasValue)
					_UseDiscountValidThruDate = readBoolDefSetting("UseDiscountValidThruDate", false);
				return _UseDiscountValidThruDate.Value;
			}
		}

		private bool? _AlwaysUseBetterAmountPrice = null;
		/// <summary>
		/// This flag and AlwaysUseBetterActionPrice read a stored bool first, then the web.config
		/// key with the same name, defaulting to false. ClearPrices resets both.
		/// </summary>
		public bool AlwaysUseBetterAmountPrice
		{
			get
			{
				if (this._AlwaysUseBetterAmountPrice.HasValue)
				{
					return this._AlwaysUseBetterAmountPrice.Value;
				}
				object val = _PaymentSetting.FindValue("AMOUNTPRICES", "AlwaysUseBetterAmountPrice");
				if (val != null && val is bool)
					this._AlwaysUseBetterAmountPrice = (bool)val;
				else
					this._AlwaysUseBetterAmountPrice = readBoolDefSetting("AlwaysUseBetterAmountPrice", false);
				return this._AlwaysUseBetterAmountPrice.Value;
			}
		}
		private bool? _AlwaysUseBetterActionPrice = null;
		public bool AlwaysUseBetterActionPrice
		{
			get
			{
				if (this._AlwaysUseBetterActionPrice.HasValue)
				{
					return this._AlwaysUseBetterActionPrice.Value;
				}
				object val = _PaymentSetting.FindValue("ACTIONPRICES", "AlwaysUseBetterActionPrice");
				if (val != null && val is bool)
					this._AlwaysUseBetterActionPrice = (bool)val;
				else
					this._AlwaysUseBetterActionPrice = readBoolDefSetting("AlwaysUseBetterActionPrice", false);

				return this._AlwaysUseBetterActionPrice.Value;
			}
		}
	}
}
