/*
 * Holds one line of an invoice: its invoice, a Guid string, ordering, item codes and description,
 * quantity and unit, unit and total prices with and without VAT, VAT, guarantee, note, and free
 * text and number slots. The key accessors map onto IDInvoiceItem.
 */
using System;

namespace Quaretix.InShop.MicroCore.Users.Invoices
{
	/// <summary>
	/// One line of an invoice.
	/// IDInvoiceItem is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class InvoiceItemAttributes : BaseAttributes
	{
		public int IDInvoiceItem = int.MinValue;
		public int IDInvoice = int.MinValue;
		/// <summary>
		/// Guid is a string that starts empty, so a new line has no identifier until one is
		/// assigned.
		/// </summary>
		public string Guid = string.Empty;
		public int Ordering = int.MinValue;
		public string CatalogueNumber = string.Empty;
		public string EAN = string.Empty;
		public string Description = string.Empty;
		/// <summary>
		/// Quantity and all price and VAT fields start at int.MinValue converted to double,
		/// -2147483648.0.
		/// </summary>
		public double Quantity = int.MinValue;
		public string Unit = string.Empty;
		public double UnitPrice = int.MinValue;
		public double UnitPriceWithVAT = int.MinValue;
		public double Price = int.MinValue;
		public double PriceWithVAT = int.MinValue;
		public double VAT = int.MinValue;
		public double Guarantee = int.MinValue;
		public string Note = string.Empty;
		public string Text1 = string.Empty;
		public string Text2 = string.Empty;
		public string Text3 = string.Empty;
		public double Number1 = int.MinValue;
		public double Number2 = int.MinValue;
		public double Number3 = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDInvoiceItem;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDInvoiceItem = Value;
		}
	}
}
