/*
 * Holds the stored fields of an order: document number and states, a series of dates, links to
 * accounts, addresses, currencies and related orders, customer and merchant totals with and
 * without VAT, discounts, points, texts and processing flags. The key accessors map onto IDOrder.
 */
using System;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.MicroCore.Orders
{
	/// <summary>
	/// Stored fields of an order.
	/// IDOrder is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class OrderAttributes : ISObjectBaseAttributes
	{
		public int IDOrder = int.MinValue;
		public string DocumentNumber = string.Empty;
		/// <summary>
		/// OrderState, InnerOrderState and PreviousInnerOrderState are short codes that start at 0;
		/// PreviousInnerOrderState lets an inner state be compared with the one before it.
		/// </summary>
		public short OrderState = 0;
		public short InnerOrderState = 0;
		public short PreviousInnerOrderState = 0;
		public DateTime DateStateChanged = DBEngine.DATETIME_NULL_VALUE;
		public DateTime CreatedOn = DBEngine.DATETIME_NULL_VALUE;
		public DateTime AcceptedOn = DBEngine.DATETIME_NULL_VALUE;
		public DateTime ExecutedOn = DBEngine.DATETIME_NULL_VALUE;
		public DateTime ExpiresOn = DBEngine.DATETIME_NULL_VALUE;
		public DateTime CancelPossibleTill = DBEngine.DATETIME_NULL_VALUE;
		public DateTime ChangedByMerchantOn = DBEngine.DATETIME_NULL_VALUE;
		public bool IsChangedByMerchant = false;
		public bool CreatedByAdmin = false;
		public int IDOrderingAccount = int.MinValue;
		public int IDAccountPartner = int.MinValue;
		public int IDInvoiceAddress = int.MinValue;
		public int IDDeliveryAddress = int.MinValue;
		public int IDCurrency = int.MinValue;
		public int IDRootCurrency = int.MinValue;
		public int IDVATCountry = int.MinValue;
		public int IDMergingOrder = int.MinValue;
		public int IDAuctionProvider = int.MinValue;
		public int IDAuctionTransaction = int.MinValue;
		public int IDPersonalDataHolder = int.MinValue;
		public int IDAuxPersonalDataHolder = int.MinValue;
		/// <summary>
		/// IDVisit is a long, so its unset marker is long.MinValue rather than int.MinValue.
		/// </summary>
		public long IDVisit = long.MinValue;
		public double ExchangeRateUsedForConversion = int.MinValue;
		/// <summary>
		/// Each total comes in a customer and a merchant version, each with and without VAT, and
		/// all start at int.MinValue converted to double, -2147483648.0, until computed.
		/// </summary>
		public double CustomerPrice = int.MinValue;
		public double CustomerPriceWithVAT = int.MinValue;
		public double CustomerPriceAndPayment = int.MinValue;
		public double CustomerPriceAndPaymentWithVAT = int.MinValue;
		public double CustomerPriceAndPostagePacking = int.MinValue;
		public double CustomerPriceAndPostagePackingWithVAT = int.MinValue;
		public double MerchantPrice = int.MinValue;
		public double MerchantPriceWithVAT = int.MinValue;
		public double MerchantPriceAndPayment = int.MinValue;
		public double MerchantPriceAndPaymentWithVAT = int.MinValue;
		public double MerchantPriceAndPostagePacking = int.MinValue;
		public double MerchantPriceAndPostagePackingWithVAT = int.MinValue;
		public double VolumeDiscountValue = int.MinValue;
		public double VolumeDiscountValueWithVat = int.MinValue;
		public double OtherDiscountsValue = int.MinValue;
		public double OtherDiscountsValueWithVat = int.MinValue;
		/// <summary>
		/// ExtraPay is stored as a string, not a number, so it carries no numeric default.
		/// </summary>
		public string ExtraPay = string.Empty;
		/// <summary>
		/// GainedPoints and UsedPoints start at -2147483648.0, while the product counters in
		/// ProductAttributes start at 0.
		/// </summary>
		public double GainedPoints = int.MinValue;
		public double UsedPoints = int.MinValue;
		public bool VATFree = false;
		public string VATInfo = string.Empty;
		public string SubjectInfo = string.Empty;
		public string Comment = string.Empty;
		public string MessageForCustomer = string.Empty;
		public string Report = string.Empty;
		public string Domain = string.Empty;
		public string LanguageCode = string.Empty;
		public string IPAddress = string.Empty;
		public string CountryByIP = string.Empty;
		public string ExternalOrderId = string.Empty;
		public bool PreOrder = false;
		public bool Accounted = false;
		public bool CancelRequested = false;
		public bool CancelDueToMergeRequested = false;
		public bool ExecuteSequentially = false;
		public bool SequentialExecutionRequested = false;
		public bool IsEETDue = false;
		public string EETRemark = string.Empty;

		public override int GetPrimaryKey()
		{
			return IDOrder;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDOrder = Value;
		}
	}
}
