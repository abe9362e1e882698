/*
 * Holds every stored field of a product row in one serializable class: keys to its base data,
 * supplier, VAT rate, storeroom, price lists, manufacturer and currency; codes and picture
 * references; stock amounts and physical and packing dimensions; dates; and the display and sale
 * flags. The key overrides come first and map onto IDProduct. Other rows are linked only by the
 * int key fields, each left at int.MinValue until assigned. Defaults follow the type: int.MinValue
 * for ints and doubles, string.Empty for strings, DBEngine.DATETIME_NULL_VALUE for dates, and 0 or
 * false for shorts and bools.
 */
using System;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.MicroCore.Catalogue.Products
{
	/// <summary>
	/// Stored fields of a product row. int.MinValue marks an unset key, dimension, weight or stock
	/// amount; counted amounts (reserved, processing, points) start at 0.
	/// </summary>
	[Serializable]
	public class ProductAttributes : ISObjectBaseWithSettingAttributes
	{
		/// <summary>
		/// Code that goes through ISObjectBaseWithSettingAttributes reads and writes the product
		/// key only here, so IDProduct is the single field behind it.
		/// </summary>
		public override int GetPrimaryKey() { return IDProduct; }
		public override void SetPrimaryKey(int Value) { IDProduct = Value; }

		public int IDProduct = int.MinValue;
		/// <summary>
		/// IDProductBase links this row to a ProductBaseAttributes record.
		/// </summary>
		public int IDProductBase = int.MinValue;
		public int IDSupplier = int.MinValue;
		public int IDVATRate = int.MinValue;
		public int IDStoreroom = int.MinValue;
		public int IDEndPriceList = int.MinValue;
		public int IDRecommendedPriceList = int.MinValue;
		public int IDBuyingPriceList = int.MinValue;
		public int IDManufacturer = int.MinValue;
		public int IDCurrency = int.MinValue;
		public int AGIDTemplateProduct = int.MinValue;
		/// <summary>
		/// DBFreeShipping is an int that starts at int.MinValue, not a bool, so it can hold a value
		/// apart from the unset marker.
		/// </summary>
		public int DBFreeShipping = int.MinValue;

		public string ProductNo = string.Empty;
		public string EAN = string.Empty;
		public string Comment = string.Empty;
		public string MeasurementUnit = string.Empty;
		public string Picture = string.Empty;
		public string Thumbnail = string.Empty;
		public string IDPicture = string.Empty;
		public string IDThumbnail = string.Empty;
		public string IDES2 = string.Empty;
		public string ESData = string.Empty;

		/// <summary>
		/// Each of these starts at int.MinValue converted to double, -2147483648.0, so a stored
		/// zero weight or dimension stays distinct from an unset one.
		/// </summary>
		public double AmountInStore = int.MinValue;
		public double UnitAmount = int.MinValue;
		public double PieceAmount = int.MinValue;
		public double Weight = int.MinValue;
		public double Height = int.MinValue;
		public double Width = int.MinValue;
		public double Length = int.MinValue;
		public double PackingWeight = int.MinValue;
		public double PackingHeight = int.MinValue;
		public double PackingWidth = int.MinValue;
		public double PackingLength = int.MinValue;
		/// <summary>
		/// Unlike the fields above, these start at 0, so adding to them needs no check for the
		/// unset marker first.
		/// </summary>
		public double ReservedAmount = 0;
		public double ProcessingOrdersAmount = 0;
		public double DailySaleSimulationAmount = 0;
		public double PointsGain = 0;
		public double PriceInPoints = 0;

		/// <summary>
		/// All four dates start at DBEngine.DATETIME_NULL_VALUE; compare against that constant, not
		/// DateTime.MinValue, to detect an unset date.
		/// </summary>
		public DateTime AddedOn = DBEngine.DATETIME_NULL_VALUE;
		public DateTime AmountInStoreValidOn = DBEngine.DATETIME_NULL_VALUE;
		public DateTime NextSupply = DBEngine.DATETIME_NULL_VALUE;
		public DateTime ReservedFixedOn = DBEngine.DATETIME_NULL_VALUE;

		/// <summary>
		/// These are short codes, not bools, so they can hold more than two states; 0 is the
		/// default for each.
		/// </summary>
		public short CanBuyForPoints = 0;
		public short InternationalSale = 0;
		public short VATChargeMode = 0;

		/// <summary>
		/// Every bool flag starts false, so a new product has no display marks and no sale, XML or
		/// price restrictions until they are set.
		/// </summary>
		public bool Action = false;
		public bool New = false;
		public bool Sale = false;
		public bool Tip = false;
		public bool Preparing = false;
		public bool Hidden = false;
		public bool Forbidden = false;
		public bool SaleForbidden = false;
		public bool XMLForbidden = false;
		public bool PriceHidden = false;
		public bool NotInStore = false;
		public bool DiscountsDisabled = false;
		public bool CanChooseFromAllParts = false;
		public bool InclusionInAutoOffers = false;
		public bool OnlySellWholePackages = false;
		public bool SupportPartialPacking = false;
		public bool Oversized = false;
		public bool Fragile = false;
		public bool KeepUpside = false;
		public bool AGHidden = false;
		/// <summary>
		/// Sign1 to Sign10 are ten free bool slots; nothing in this class gives them a meaning.
		/// </summary>
		public bool Sign1 = false;
		public bool Sign2 = false;
		public bool Sign3 = false;
		public bool Sign4 = false;
		public bool Sign5 = false;
		public bool Sign6 = false;
		public bool Sign7 = false;
		public bool Sign8 = false;
		public bool Sign9 = false;
		public bool Sign10 = false;
	}
}
