namespace Quaretix.InShop.Modules.PriceModule
{
	/// <summary>
	/// Levels of the price calculation pipeline; the numbers are the IDs of the PriceCalculationLevel rows.
	/// </summary>
	public enum EnumCalculationLevel
	{
		UNITPRICE = 1,
		UNIPRICEWITHPROPS = 2,
		UNIPARTBASEPRICE = 3,
		PARTBASEPRICE = 4,
		AMOUNTPARTBASEPRICE = 5,
		PRICEFORAMOUNT = 6,
		LEVELPRICEWITHCOUNT = 7,
		CARTITEM = 8,
		CARTBASEPRICE = 9,
		CARTPRICE = 10,
		ORDER = 11,
		PAYMENT = 12,
		POSTAGEPRICE = 13
	}

	/// <summary>
	/// Type of a basic price (the "BasicPriceType" constraint value); personal and group prices are below 5
	/// and are preferred.
	/// </summary>
	public enum EnumBasicPriceType
	{
		ACCOUNT = 1,
		ACCOUNTGROUP = 2,
		PRODUCTACTION = 5,
		PRODUCTEND = 6,
		PRODUCTRECOMMEND = 7,
		PRODUCTBUYING = 8,
		DEFAULT = 9,
		DEFAULTBUYING = 10,
		MINHISTORICAL = 11,
		COMPONENTOFPRICE = 12,
		BUYINGPRICEWITHMINMARGIN = 13
	}

	/// <summary>
	/// How VAT is charged on international sales (setting INTERNATIONAL/VATMODE, an int).
	/// </summary>
	public enum EnumInternationalVATMode
	{
		BYDEFAULTCOUNTRY = 0,
		BYEURULES = 1,
		BYTARGETCOUNTRY = 2,
		WITHOUTVAT = 3
	}

	/// <summary>
	/// How several special discounts combine (setting SPDISCOUNTWAY).
	/// </summary>
	public enum EnumSpecialDiscountWay
	{
		MAX = 0
	}

	/// <summary>
	/// Which discounts apply to an assembly component (ComponentOfProduct.ComponentDiscountApplyWay,
	/// short).
	/// </summary>
	public enum EnumComponentDiscountApplyWay
	{
		ONLYCOMPONENT = 0,
		COMPONENTPRODUCT = 1,
		GROUPPRODUCT = 2,
		ALL = 3,
		/// <summary>
		/// The ways the settings page offers (stored as 1 to 4): the parent product's discount,
		/// the lesser or the greater of the two, or the component's own.
		/// </summary>
		Parent,
		Lesser,
		Greater,
		Custom
	}

	/// <summary>
	/// Which amount of a component selects its amount price.
	/// </summary>
	public enum EnumAmountOfComponentForAmountPrice
	{
		ASSEMBLYAMOUNT = 0
	}

	/// <summary>
	/// Which price is recalculated from which after a multiplication (setting
	/// RECALCAFTERMULTIPLICATION.MODE).
	/// </summary>
	public enum EnumPriceRecalcAfterMultiplicationMode
	{
		PRICEWITHOUTVAT_FROM_PRICEWITHVAT = 0,
		PRICEWITHVAT_FROM_PRICEWITHOUTVAT_FOR_FIRMS = 1,
		PRICEWITHVAT_FROM_PRICEWITHOUTVAT_FOR_ALL = 2
	}

	/// <summary>
	/// How the discounts of one calculation level combine (PriceCalculationLevel.DiscountApplicationType).
	/// </summary>
	public enum EnumDiscountApplicationType
	{
		BestDiscount = 0,
		HighestDiscountPriority = 1,
		SummedDiscounts = 2
	}
}
