using System;

namespace Quaretix.InShop.MicroCore.Users.Invoices
{
	/// <summary>
	/// Link of one order to one invoice.
	/// IDRow is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class OrderInInvoiceAttributes : BaseAttributes
	{
		public int IDRow = int.MinValue;
		public int IDOrder = int.MinValue;
		public int IDInvoice = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDRow;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDRow = Value;
		}
	}
}
