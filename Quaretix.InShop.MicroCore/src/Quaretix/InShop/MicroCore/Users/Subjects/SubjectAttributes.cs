using System;

namespace Quaretix.InShop.MicroCore.Users.Subjects
{
	/// <summary>
	/// Stored fields of a subject: its addresses and firm.
	/// IDSubject is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class SubjectAttributes : ISObjectBaseAttributes
	{
		public int IDSubject = int.MinValue;
		public int IDInvoiceAddress = int.MinValue;
		public int IDDeliveryAddress = int.MinValue;
		public int IDContactAddress = int.MinValue;
		public int IDFirm = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDSubject;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDSubject = Value;
		}
	}
}
