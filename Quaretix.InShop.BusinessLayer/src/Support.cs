namespace Quaretix.InShop.BusinessLayer
{	
	/// <summary>
	/// The change kind stored per change log item. UPDATE is 0, so it is the default.
	/// </summary>
	public enum ChangeTypeEnum : int
	{
		UPDATE = 0, INSERT = 1, DELETE = 2
	}
	public enum DuplicateXmlRecordMergeMode : int
	{
		NONE,
		FULL,
		EMPTYBYNONEMPTYONLY,
		NONEMPTYWITHCHILDNODES,
		None = NONE, MergeInShops = FULL, OverwriteEmpty = EMPTYBYNONEMPTYONLY, MergeNodes = NONEMPTYWITHCHILDNODES
	}
	/// <summary>
	/// Positive values mean progress, with SUCCESS at 100. Negative values are failure kinds, from
	/// -1 down to CANCELLED at -200. Keep each number as it is.
	/// </summary>
	public enum EetTransferRecordState : int
	{
		UNKNOWN = 0,
		INSERTED = 1, WAITING = 2,
		SUCCESS = 100,
		CREATION_FAILED = -1, CALL_FAILED = -2, INVALID_RESULT = -3,
		RESULT_MISMATCH = -4, CALL_TIMEOUT = -10, REQUEST_DENIED = -100,
		CANCELLED = -200
	}
	/// <summary>
	/// TEST is -1, below UNDEFINED. The later members follow on from 0, so INCOMEFORORDER is 1 and
	/// CHANGE is 3.
	/// </summary>
	public enum EetTransferType : int
	{
		TEST = -1,
		UNDEFINED = 0,
		INCOMEFORORDER,
		ORDERCANCEL,
		CHANGE
	}
	/// <summary>
	/// The values are distinct bits (1, 2, 4), so a combination of types never equals another
	/// single type.
	/// </summary>
	public enum EnumAccountType : int
	{
		ENDCUSTOMER = 1, 
		COMPANY = 2, 
		DEALER = 4
	}
	public enum EnumAllowedForProductKindsMode : int
	{
		/// <summary>
		/// Starts at 1, so ALLOWEDWHENEXISTS is 2 and 0 is not a member.
		/// </summary>
		ALLOWEDWHENALONE = 1, ALLOWEDWHENEXISTS
	}
	public enum EnumBoxSizeCategory : int
	{
		/// <summary>
		/// Implicit values from 0: XS is 0 and XXL is 5. Inserting a member shifts every size after
		/// it.
		/// </summary>
		XS, S, M, L, XL, XXL,
		BOX_SIZE_UNKNOWN = -1
	}
	public enum EnumBoxStrengthCategory : int
	{
		WEAK, NORMAL, HIGHER, STRONG, EXTRA,
		BOX_STRENGHT_UNKNOWN = -1
	}		
	public enum EnumCartEquality : int
	{
		/// <summary>
		/// MINPRICE is 0. The rest follow on, so EXACT is 3.
		/// </summary>
		MINPRICE = 0, EXISTING_ITEMS, PRICE, EXACT
	}			
	public enum EnumDataFormat : int
	{
		XML = 0, JSON, CSV
	}
/// <summary>
/// Used to define the way of delivery rates evaluation. By pieces, weight,pricewithvat,price etc.
/// </summary>
	public enum EnumDeliveryInterval : int
	{
///<summary>
///Interval evaluated by count of products in cart.
///</summary>
		PIECES = 0,
///<summary>
///Interval evaluated by total weight of cart.
///</summary>
		WEIGHT ,
///<summary>
///Interval evaluated by total price of cart.
///</summary>
		PRICE, 
///<summary>
///Interval evaluated by total price with vat in cart.
///</summary>
		PRICEWITHVAT,
///<summary>
///Interval evaluated by max product size.
///</summary>
		MAXSIZE,
///<summary>
///Interval evaluated by product of size dimensions.
///</summary>
		SUMOFSIZES,
		BALIKYCOUNT = PIECES, HMOTNOST = WEIGHT, MOC = PRICE, WITHVAT = PRICEWITHVAT,
		byItemQuantity = PIECES, byParcelWeigth = WEIGHT, byParcelSum = PRICE, byMaxParcelDimension = MAXSIZE
	}
	/// <summary>
	/// NoTDEFINED is 0, the default. DELIVERED is 4, and the states in between run in order.
	/// </summary>
	public enum EnumDeliveryState : int
	{
		NoTDEFINED = 0,
		WAITINGFOREXPEDITION,
		EXPEDITED,
		ONTHEROAD,
		DELIVERED
	}
	/// <summary>
	/// Specification of delivery modes,that can be used, to assign them to delivering method.
	/// </summary>
	public enum EnumDeliveryType : int
	{
		///<summary>
		///Product is delivered to any of delivery addresses entered by customer.
		///</summary>
		DELIVERYTOADDRESS = 1,
		///<summary>
		///Product is picked up at warehouse or executing department.
		///</summary>
		PERSONALPICKUP,
		Mailing = DELIVERYTOADDRESS
	}
	public enum EnumDisabledForProductKindsMode : int
	{
		/// <summary>
		/// Starts at 1, like the allowed-mode enum, so DISABLEDWHENEXISTS is 2.
		/// </summary>
		DISABLEDWHENALONE = 1, DISABLEDWHENEXISTS
	}
	/// <summary>
	/// Specification of discount types,that can be applied on products in order to sale.
	/// </summary>
	public enum EnumDiscountType : int
	{
		///<summary>
		///Discount by default applies on any product.
		///</summary>
		PERSONAL = 1,
		///<summary>
		///Discount based on attendance price list.
		///</summary>
		SPECIAL = 2,
		///<summary>
		///Discounts offered based on special action for product.
		///</summary>
		ACTION = 3,
		///<summary>
		///Discounts offered for greater amount of ordered products. In contrast to quantity rabates it offers new price, when order reaches specified amount of products. 
		///</summary>
		AMMOUNT = 4,
		/// <summary>
		/// Discount from base price appliedd to specified volume of ordered products.
		/// </summary>
		VOLUME = 5,
		/// <summary>
		/// Volume discount added to personal discount as comsumer belongs to discount group (customer level).
		/// </summary>
		VOLUMEFORLEVEL = 6,
		
		/// <summary>
		/// Margin and component discount types continue the numbering at 7 through 10.
		/// </summary>
		MARGINTOBUYINGPRICE = 7,
		MINIMALMARGINTOBUYINGPRICE = 8,
		MARGINTORECOMMENDEDPRICE = 9,
		COMPONENTDISCOUNT = 10,
		
		/// <summary>
		/// not supported 
		/// </summary>
		ADDITIONAL = 11,
		ORDERCOUPON = 12,
		EXCHANGERATE = 13,
		ITEM_CODE = PERSONAL,
		NOTSPECIFIED = PERSONAL,
		ACCOUNT = SPECIAL,
		/// <summary>
		/// The margins the settings' price rules name: to the buying price, to the recommended
		/// price and the minimal margin to the buying price.
		/// </summary>
		BUYING = MARGINTOBUYINGPRICE,
		clBuyingPrice = MARGINTOBUYINGPRICE,
		RECOMMPRICE = MARGINTORECOMMENDEDPRICE,
		clRecommendedPrice = MARGINTORECOMMENDEDPRICE,
		MINBUYING = MINIMALMARGINTOBUYINGPRICE,
		clMinBuyingPrice = MINIMALMARGINTOBUYINGPRICE,
		
		/// <summary>
		/// Extra pay slots are kept apart at 101 to 105, clear of the ordinary discount types.
		/// </summary>
		EXTRAPAY_1 = 101,
		EXTRAPAY_2 = 102,
		EXTRAPAY_3 = 103,
		EXTRAPAY_4 = 104,
		EXTRAPAY_5 = 105
	}
	public enum EnumDiscountsInCart : int
	{
		/// <summary>
		/// ACTION is 0. The following members take 1 to 4 by position.
		/// </summary>
		ACTION = 0,
		PERSONALPRICE ,
		AMOUNTPRICE,
		MAXDISCOUNT,
		ACTIONSIGN
	}
	public enum EnumEetCancelOrderMode : int
	{
		/// <summary>
		/// EET should be transferred on every order canceling
		/// </summary>
		ALWAYS,
		/// <summary>
		/// EET should be never transferred on order canceling
		/// </summary>
		NEVER,
		/// <summary>
		/// EET should be transferred only if payment was paid (for example paid via ifin)
		/// </summary>
		UNFINISHEDPAYMENT
	}
	public enum EnumEetInsertMethod : int
	{
		/// <summary>
		/// Method not saved
		/// </summary>
		UNKNOWN,
		/// <summary>
		/// Automatically created by server 
		/// </summary>
		AUTO,
		/// <summary>
		/// Manually created by request from user
		/// </summary>
		MANUAL
	}
	public enum EnumEetTransferReason : int
	{
		/// <summary>
		/// do not send
		/// </summary>
		UNDEFINED = 0,
		/// <summary>
		/// send with any order submit
		/// </summary>
		ORDERSUBMIT = 1,
		/// <summary>
		/// send on change of payment (money receive)
		/// </summary>
		PAYMENTCHANGE = 2,
		
		
		/// <summary>
		/// send on failed online payment
		/// </summary>
		ONLINEPAYMENTFAILED = 3,
		/// <summary>
		/// send on cancelled order
		/// </summary>
		ORDERCANCELLED = 4,
		/// <summary>
		/// send on unexecutable order
		/// </summary>
		ORDERUNEXECUTABLE = 5,
		/// <summary>
		/// send on delivery change
		/// </summary>
		DELIVERYCHANGED = 6,
		/// <summary>
		/// send on order content change
		/// </summary>
		CONTENTCHANGED = 7,
		/// <summary>
		/// send on not delivered order
		/// </summary>
		ORDERNOTDELIVERED = 8,
		/// <summary>
		/// send on order content change
		/// </summary>
		PAYMENTNOTACCEPTED = 9,
		/// <summary>
		/// send when missing transfer record detected
		/// </summary>
		TRANSFERRECORDMISSING = 10,
		/// <summary>
		/// send manually from admin user interface
		/// </summary>
		OTHER = 1000,
	}
	public enum EnumExchangeType : int
	{
		/// <summary>
		/// EXCHANGEDISABLED is 0, so an unset value disables both import and export. ALLENABLED is
		/// 3.
		/// </summary>
		EXCHANGEDISABLED = 0,
		IMPORTDISABLED,
		EXPORTDISABLED,
		ALLENABLED
	}
	public enum EnumExternalService : int
	{
		/// <summary>
		/// Fixed ids. Custom slots start at 101 and SizeID sits at 99, so new built-in services can
		/// fit below 99.
		/// </summary>
		GoogleCZ = 1,
		HeurekaCZ = 2,
		ZboziCZ = 3,
		GoogleSK = 4,
		HeurekaSK = 5,
		SizeID = 99,
		Custom1 = 101,
		Custom2 = 102,
		Custom3 = 103,
		Custom4 = 104,
		Custom5 = 105
	}
	/// <summary>
	/// Specifies type of filter values used for displaying products form categories.
	/// </summary>
	public enum EnumFilterType : int
	{
		/// <summary>
		/// All products from category are displayed except products with flag in passed list.
		/// </summary>
		HIDE = 0,
		/// <summary>
		/// Only products with flags from passed list are displayed.
		/// </summary>
		SHOW
	}
	/// <summary>
	/// Specifies product flags offering highlighting or hiding of products form categories.
	/// </summary>
	public enum EnumFlagFilter : int
	{
		ProductAction = 0,
		IsNew,
		InStore,
		TopProducts,
		Bestsellers
	}
	public enum EnumGenericGroupType : int
	{
		/// <summary>
		/// UNDEFINED is 0 and PACKINGBOX is 1.
		/// </summary>
		UNDEFINED = 0, PACKINGBOX,
		PackingBox = PACKINGBOX
	}
/// <summary>
/// Specifies the way of incentive influencing the price of products in cart.
/// </summary>
	public enum EnumIncentiveType : int
	{
		/// <summary>
		/// ABSOLUTE_DISCOUNT is 0, the default for an unset value.
		/// </summary>
		ABSOLUTE_DISCOUNT = 0,
		RELATIVE_DISCOUNT,
		FREEDELIVERY
	}
	public enum EnumInternationalSale : int
	{
		/// <summary>
		/// DISABLED is set apart at 100. The EU-related limits take 1 to 3.
		/// </summary>
		FULL_ENABLED = 0, 
		EU_WITHOUTVAT_DISABLED = 1, 
		EU_ONLINEPAYMENT_WITHOUTVAT_DISABLED = 2, 
		EU_DISABLED = 3, DISABLED = 100
	}
/// <summary>
/// Defines the border of interval evaluation.
/// </summary>
	public enum EnumIntervalBorderType
	{
///<summary>
///Not specified, default.
///</summary>
		NOTSET = 0,
///<summary>
///Interval included.
///</summary>
		FLOOR,
///<summary>
///Interval excluded.
///</summary>
		CEILING
	}	
	/// <summary>
	/// Starts at 1. ROOT is 4, and 0 is not a member.
	/// </summary>
	public enum EnumLevelType : int
	{
		CATEGORY = 1,
		CATEGORIZATION = 2,
		DEPARTMENT = 3,
		ROOT = 4,
		UNASSIGNED = 0,
		Categorization = CATEGORIZATION, Department = DEPARTMENT, Root = ROOT,
		// the catalogue's categories (the accounting connectors' category selection)
		eCatalogue = CATEGORY
	}
	public enum EnumLogRecordType : int
	{
		/// <summary>
		/// Log record types run 0 to 6 with fixed numbers.
		/// </summary>
		UNDEFINED = 0,
		STATECHANGE = 1,
		DELIVERYSTATECHANGE = 2,
		PAYMENTSTATECHANGE = 3,
		CONTENTCHANGE = 4,
		PAYMENTMETHODCHANGE = 5,
		PAYMENTFEECHANGE = 6
	}
	/// <summary>
	/// Log action source type
	/// </summary>
	public enum EnumLogSourceType : int
	{
		/// <summary>
		/// Server sources take 1 to 4 and manager sources take 21 to 23. Exchange directions are
		/// 101 and 102, and installers are negative.
		/// </summary>
		UNKNOWN = 0,
		SERVER_USER = 1,
		SERVER_WEBADMIN = 2,
		SERVER_ES = 3,
		SERVER_TASKSCHEDULER = 4,
		MANAGER_USER = 21,
		MANAGER_ES = 22,
		MANAGER_IMPORT = 23,
		SYSTEM = 100,
		SERVER_UPLOADFROMMANAGER = 101,
		MANAGER_DOWNLOADFROMSERVER = 102,
		SERVER_INSTALLER = -1,
		MANAGER_INSTALLER = -2
	}
	public enum EnumLogType : int
	{
		UNDEFINED = 0,
		CHANGELOG = 1
	}
/// <summary>
/// Size type to evaluate minimal or maximal value of product size.
/// </summary>
	public enum EnumMinMaxSizeType : int
	{
///<summary> 
///Evaluate max size from one product size occurence.
///</summary>
		MAXSIZE,
///<summary> 
///Evaluate sum of products size occurences.
///</summary>
		SUMOFSIZES,
///<summary> 
///Evaluate length.
///</summary>
		LENGTH,
///<summary> 
///Evaluate height.
///</summary>
		HEIGHT
	}
	public enum EnumNodeOperator : int
	{
		AND = 0, OR, NOT, XOR, XAND, NAND
	}
	/// <summary>
	/// Specifies management states of customer order.
	/// </summary>
	public enum EnumOrderState : int
	{
		/// <summary>
		/// Default state after order submit.
		/// </summary>
		ISSUED = 1,
		/// <summary>
		/// State after acceptation of customer order by manager.
		/// </summary>
		ACCEPTED = 2,
		/// <summary>
		/// State after rejection of order as unexecutable.
		/// </summary>
		UNEXECUTABLE = 3,
		/// <summary>
		/// State after cancelation customer's order.
		/// </summary>
		CANCELLED = 4, 
		/// <summary>
		/// PROCESSING and PARTIALLY_EXECUTED are fixed at 5 and 6. The states after FINISHED (8)
		/// are implicit, so REACTION is 9 and WAITFORCUSTOMERREACT is 14.
		/// </summary>
		PROCESSING = 5, 
		PARTIALLY_EXECUTED = 6,
		/// <summary>
		/// State after order is expedited.
		/// </summary>
		SHIPPED = 7,
		/// <summary>
		/// Successful finalization is reached in ordering procedure.
		/// </summary>
		FINISHED = 8,
		/// <summary>
		/// State after is customer informed about the order state.
		/// </summary>
		REACTION,
		/// <summary>
		/// State after order is successfull delivered to customer.
		/// </summary>
		SUCCESSFULLY_DELIVERED,
		/// <summary>
		/// State after order is undeliveres.
		/// </summary>
		UNDELIVERED,
		/// <summary>
		/// State after order return in trial period.
		/// </summary>
		RETURNED_TRIALPERIOD,
		/// <summary>
		/// State after order return on complaint.
		/// </summary>
		RETURNED_COMPLAINT,
		/// <summary>
		/// State before FINISH.
		/// </summary>
		WAITFORCUSTOMERREACT
	}
	public enum EnumPaymentState : int
	{
		/// <summary>
		/// NOTISSUEDYET is 0, the default. RETURNED is 8, and reordering these members changes the
		/// stored numbers.
		/// </summary>
		NOTISSUEDYET,
		ISSUED,
		CANCELLED,
		REFUSED,
		REQUEST_ACCEPTED,
		ACCEPTED,
		FINISHED,
		REVOKED,
		RETURNED,
		NOT_AVAILABLE,
		NotLogged = NOTISSUEDYET, INPROGRESS = ISSUED, PENDING = REQUEST_ACCEPTED, AUTHORIZED = ACCEPTED, PAID = FINISHED, CHARGED = FINISHED
	}
/// <summary>
/// Enumeration of payment methods, that can be used. To assign them to payment method.
/// </summary>
	public enum EnumPaymentType : int
	{
		/// <summary>
		/// Starts at 1: ONDELIVERY is 2 and HIREPURCHASE is 3.
		/// </summary>
		INADVANCE = 1, ONDELIVERY, HIREPURCHASE,
		eptCashOnDelivery = ONDELIVERY
	}
	public enum EnumPictureInfoSource : int
	{
		SELF = 1,
		URLREFERENCES,
		ProductPictures = SELF, PICTURESFORPRODUCT = SELF
	}
	public enum EnumPriceAdjustOrderCondition : int
	{
		ALWAYS = 0,
		ORDERDECREASE,
		HIGHERORDERONLY,
		SECONDORDERONLY
	}
	/// <summary>
	/// Internal to this assembly. NONE is 0.
	/// </summary>
	internal enum EnumProductDependency : int
	{
		NONE = 0, PRODUCT, PRODUCTBASE, ISOBJECT
	}
	public enum EnumProductKind : int
	{
		/// <summary>
		/// PRODUCT is 0, so an unset kind reads as a plain product.
		/// </summary>
		PRODUCT = 0,
		ELECTRONICGOODS,
		SERVICE,
		SECONDHAND,
		RECONDITIONED,
		DAMAGED,
		ELECTRONIC_GOOD = ELECTRONICGOODS
	}
/// <summary>
/// EnumProduct part data specifies the part of data in structure TsdProductPartData (from IDataAccess.GetProductPartData method) which will be filled with result
/// </summary>
	public enum EnumProductPartData : int
	{
		/// <summary>
		/// Bit values, so AVAILABILITY | PRICES (0x03) asks for both parts.
		/// </summary>
		AVAILABILITY = 0x01,
		PRICES = 0x02
	}
	public enum EnumProductType : int
	{
		STANDARDPRODUCT = 0, ASSEMBLY, CONFIGURABLEASSEMBLY, ASSEMBLYCOMPONENT, MAINGROUPINGPRODUCT, COMMENT,
		ASSEMFIXED = ASSEMBLY, Set = ASSEMBLY, Composition = CONFIGURABLEASSEMBLY, ptComposed = CONFIGURABLEASSEMBLY
	}
	public enum EnumPropertyFulltextMode : int
	{
		FULLTEXT = 0, EXACTMATCH, STARTSWITH, CONTAINS
	}
	public enum EnumPropertyKind : int
	{
		/// <summary>
		/// Groups are spaced in tens (21, 31, 61, 71, 81, 91), leaving free numbers inside each
		/// group. Commodity and custom kinds start at 1000.
		/// </summary>
		COLOR = 1,
		SIZE = 2,
		PERSON = 3, 
		AGE = 4, 
		MINAGE = 5, 
		MAXAGE = 6,
		MATERIAL = 7, 
		FORMAT = 8, 
		TYPE = 9, 
		ANGLE = 10, 
		DIAMETER = 11, 
		DIAGONAL = 12, 
		RESOLUTION = 13, 
		DENSITY = 14,
		
		VOLTAGE = 21,
		ELCURRENT = 22,
		POWEROUTPUT = 23,
		POWERINPUT = 24,
		ENERGYCLASS = 25,
		FREQUENCY = 26,
		CAPACITY = 27,
		
		LUMINOSITY = 31,
		LIGHTCOLOR = 32,
		TEMPERATURE = 33,
		MINTEMPERATURE = 34,
		MAXTEMPERATURE = 35,
		WEIGHT = 36,
		WEIGHTCAPACITY = 37,
		DEPTH = 38,
		HEIGHT = 39,
		WIDTH = 40,
		LENGTH = 41,
		ORIENTATION = 42,
		SPEED = 43,
		PRESSURE = 44,
		FORCE = 45,
		VOLUME = 46,
		CONCENTRATION = 47,
		NOISE = 48,
		REVOLUTIONS = 49,
		DIRECTION = 50,
		SECURITY = 61,
		
		INTERFACE1 = 71,
		INTERFACE2 = 72,
		INTERFACE3 = 73,
		PART1 = 81,
		PART2 = 82,
		PART3 = 83,
		
		ACCESSORIES1 = 91,
		ACCESSORIES2 = 92,
		ACCESSORIES3 = 93,
		
		COMMODITY = 1000,
		
		CUSTOM1 = 1001,
		CUSTOM2 = 1002,
		CUSTOM3 = 1003,
		CUSTOM4 = 1004,
		CUSTOM5 = 1005,
		CUSTOM6 = 1006,
		CUSTOM7 = 1007,
		CUSTOM8 = 1008,
		CUSTOM9 = 1009,
		CUSTOM10 = 1010
	}
	public enum EnumPropertyType : int
	{
		/// <summary>
		/// Starts at 1. VALUELIST is 7.
		/// </summary>
		LOGICAL = 1, NUMERIC = 2, DATETIME = 3, STRING = 4, NUMERICINTERVAL = 5, DATETIMEINTERVAL = 6, VALUELIST = 7, DATE = 8, INT = 9,
		BOOLEAN = LOGICAL, BOOL = LOGICAL, Bool = LOGICAL, DOUBLE = NUMERIC, Float = NUMERIC, Int = INT, DateTime = DATE, DateAndTime = DATETIME,
		ENUM = STRING, Text = STRING, List = VALUELIST, ValueFromList = VALUELIST,
		Boolean = LOGICAL, Numeric = NUMERIC, Date = DATE, DateInterval = DATETIMEINTERVAL, DateRange = DATETIMEINTERVAL,
		enInterval = NUMERICINTERVAL, FloatRange = NUMERICINTERVAL, TextValue = STRING, PT_TEXT = STRING,
		TextValueList = VALUELIST, PT_COMBO_VALUES = VALUELIST, SelectionFromList = VALUELIST
	}
	public enum EnumPropertyWriteLimitation : int
	{
		/// <summary>
		/// ALWAYS is 0. The other limits are distinct bits (1, 2, 4, 8, 16, 32), so they can be combined.
		/// </summary>
		ALWAYS = 0, BUILTINMODE = 1, EXCHANGETOSERVER = 2, ONOBJECTCREATION = 4, MASTER = 8, REPLICACOUPLED = 16, STANDALONE = 32
	}
	public enum EnumRight :int
	{
		/// <summary>
		/// Starts at 1. FUNCTIONINHERITED is 3.
		/// </summary>
		FUNCTIONENABLED = 1,
		FUNCTIONDISABLED = 2,
		FUNCTIONINHERITED = 3 
	}
    /// <summary>
    /// The members are declared out of numeric order, but each value is fixed: CUSTOMER 1,
    /// ADMINISTRATOR 2, MERCHANT 3, PARTNER 4.
    /// </summary>
    public enum EnumRole
    {
        ADMINISTRATOR = 2,
        CUSTOMER = 1,
        Customer = CUSTOMER,
        MERCHANT = 3,
		PARTNER = 4,
		/// <summary>
		/// The shop's managers (the Designer's users): the administrators.
		/// </summary>
		Manager = ADMINISTRATOR
    }	
	public enum EnumSearchOperator : int
	{
		/// <summary>
		/// Explicit numbers from 0 to 17. ISEQUAL is 0, the default operator.
		/// </summary>
		ISEQUAL = 0, 
		LESS = 1, 
		LESSEQUAL = 2, 
		LIKE = 3, 
		HIGHER = 4, 
		HIGHEREQUAL = 5,
		NONEQUAL = 6, 
		FREETEXT = 7, 
		CONTAINS = 8, 
		ISNULL = 9, 
		ISNOTNULL = 10, 
		BETWEEN = 11, 
		NOTDEFINED = 12, 
		EXISTS = 13, 
		BITWISEANDEQUAL = 14, 
		NOTDEFINEDWITHVALUE = 15, 
		INRANGE = 16,
		NOTLIKE = 17
	}
	public enum EnumSettingLevel : int
	{
		/// <summary>
		/// UNKNOWN is 0. FORCED is 3, the last level.
		/// </summary>
		UNKNOWN = 0,
		BASIC,
		MERCHANT,
		FORCED
	}
/// <summary>
/// Used for size specifications of products and boxes.
/// </summary>
	public enum EnumSizeType : int
	{
///<summary>
///Length.
///</summary>
		LENGTH = 0,
///<summary>
///Width.
///</summary>
		WIDTH,
///<summary>
///Height.
///</summary>
		HEIGHT
	}		
	public enum EnumTaxIDVerificationState : int
	{
		FAILED           = -99, ADDRESS_MISMATCH = -4, ADDRESS_PARTIAL  = -5, NAME_MISMATCH    = -3,
		NAME_PARTIAL     =  -2, TAXID_INVALID    = -1, NONE             = 0, EXPIRED          = 1,
		INPROGRESS       =   2, VERIFIED_TAXIDONLY = 3, VERIFIED_FULL    = 4,
		VERSTATE_UNKNOWN = NONE
	}
	
	/// <summary>
	/// Backed by short, unlike the int enums around it. REJECTED is -1.
	/// </summary>
	public enum EnumTaxPayerVerificationLevel: short
	{
		/// <summary>
		/// NONE is 0. Negative means rejected, and higher values mean stronger verification, up to
		/// MANUAL at 3 and VER_FROM_API at 4.
		/// </summary>
		REJECTED     =  -1, NONE         = 0, AUTO_PARTIAL = 1, AUTO_FULL = 2, 
		MANUAL       =   3,
		VER_FROM_API =   4, // set through the shop's API; the shop's own checks keep it
		VER_NOT      = NONE
	}
	public enum EnumUsageWithProductKinds : int
	{
		/// <summary>
		/// FORALLKINDS is 4. SPECIALSETTING is set apart at 99.
		/// </summary>
		FOROTHERKINDS_ENABLEDWITHELECTRONICGOODS = 1,
		FOROTHERKINDS_DISABLEDFORELECTRONICGOODS = 2,
		FORELECTRONICGOODSONLY = 3, FORALLKINDS = 4, SPECIALSETTING = 99,
		AllKinds = FORALLKINDS, SpecialValues = SPECIALSETTING
	}
	public enum EnumUserDiscountType : int
	{
		/// <summary>
		/// DEALER is 0, the default.
		/// </summary>
		DEALER = 0, PERSONALDISCOUNT, INGROUP
	}
	public enum EnumVATChargeMode : int
	{
		/// <summary>
		/// NORMAL is 0. A cart counts as reverse charge when not all items are NORMAL.
		/// </summary>
		NORMAL = 0,
		REVERSE
	}
}
