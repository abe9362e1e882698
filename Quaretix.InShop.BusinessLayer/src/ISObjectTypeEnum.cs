namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Kinds of shop objects: the numbers are the IDs of the ISObjectType rows (ISObject.IDISObjectType);
	/// numbers that constructors pass literally (Country 9, GlobalSettSection 16, ComponentGroup 19,
	/// Discount 22, OrderDeliveryMethod 27, PropertyGroup 29, PropertyTextValue 30, Storeroom 31,
	/// GenericGroup 33, Invoice 200, CommService 300, profile 5000, ParcelService 11001-11003,
	/// OrderGiftRange 13001) are not used for other kinds.
	/// </summary>
	public enum ISObjectTypeEnum
	{
		UNKNOWN = 0,
		ACCOUNT = 1,
		ACCOUNTGROUP = 2,
		SUBJECT = 3,
		PRODUCT = 4,
		ORDER = 5,
		ADDRESS = 6,
		FIRM = 7,
		ROLE = 8,
		PRICELIST = 10,
		LANGUAGE = 11,
		LEVEL = 12,
		MANUFACTURER = 13,
		CURRENCY = 14,
		SUPPLIER = 15,
		FUNCTION_CLASS = 17,
		PROPERTY = 18,
		DELIVERYMETHOD = 20,
		VATRATE = 21,
		PAYMENTMETHOD = 23,
		ORDEREDPRODUCT = 24,
		ORDERPAYMENTMETHOD = 25,
		DECIDEDPRODUCTPROPERTY = 26,
		/// <summary>
		/// The association of products with properties, imported in parts (the exchange's partial reader).
		/// </summary>
		PRODUCTPROPERTYASSOC = 34,
		AUCTION_PROVIDER = 28,
		PACKINGBOX = 32,
		NEWS = 40,
		INFO = 41,
		HTMLDOCUMENT = 42,
		PRODUCTGALLERY = 43,
		DOCUMENTADDITIONALINFO = 44,
		COMMREQUEST = 301,
		EETPROVIDER = 10001,
		GDPR_LEGALTITLE = 12001,
		GDPR_PROCESSINGREASONKIND = 12002,
		GDPR_PROCESSINGREASON = 12003,
		Category = LEVEL, TaxClass = VATRATE,

		// The kinds the exchange module (011) names, with the numbers their constructors pass,
		COUNTRY = 9, GLOBALSETTSECTION = 16, COMPONENTGROUP = 19, PROPERTYGROUP = 29, PROPERTYTEXTVALUE = 30, STOREROOM = 31,
		// and the catalogue import's list of units of measure (no shop object of its own).
		UNITMEASURES_LISTS = -1
	}
}
