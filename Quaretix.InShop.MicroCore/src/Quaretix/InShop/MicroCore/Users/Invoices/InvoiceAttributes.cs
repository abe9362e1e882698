/*
 * Holds the stored fields of an invoice: number, type and creator codes, issuer and receiver
 * links, currency, VAT summary, totals, dates, payment data, codes and texts. The key accessors
 * map onto IDInvoice.
 */
using System;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.MicroCore.Users.Invoices
{
	/// <summary>
	/// Stored fields of an invoice.
	/// IDInvoice is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class InvoiceAttributes : ISObjectBaseAttributes
	{
		public int IDInvoice = int.MinValue;
		public string InvoiceNumber = string.Empty;
		public short InvoiceType = 0;
		public short InvoiceCreator = 0;
		public int IDIssuerAddress = int.MinValue;
		public int IDReceiverAddress = int.MinValue;
		public int IDReceiverAccount = int.MinValue;
		public int IDCurrency = int.MinValue;
		/// <summary>
		/// CurrencyCode is kept beside IDCurrency, so the invoice carries the code as text as well
		/// as the link.
		/// </summary>
		public string CurrencyCode = string.Empty;
		public int IDVATSummary = int.MinValue;
		/// <summary>
		/// AmountWithoutVat and AmountWithVat start at int.MinValue converted to double,
		/// -2147483648.0, until set; dates start at DBEngine.DATETIME_NULL_VALUE.
		/// </summary>
		public double AmountWithoutVat = int.MinValue;
		public double AmountWithVat = int.MinValue;
		public DateTime IssuedOn = DBEngine.DATETIME_NULL_VALUE;
		public DateTime FulfillmentDate = DBEngine.DATETIME_NULL_VALUE;
		public DateTime Due = DBEngine.DATETIME_NULL_VALUE;
		public DateTime SentOn = DBEngine.DATETIME_NULL_VALUE;
		public DateTime ReceivedOn = DBEngine.DATETIME_NULL_VALUE;
		public short PaymentType = 0;
		public string PaymentForm = string.Empty;
		public string VariableCode = string.Empty;
		public string ConstantCode = string.Empty;
		public string TextBeforeItems = string.Empty;
		public string TextAfterItems = string.Empty;
		public string Comment = string.Empty;

		public override int GetPrimaryKey()
		{
			return IDInvoice;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDInvoice = Value;
		}
	}
}
