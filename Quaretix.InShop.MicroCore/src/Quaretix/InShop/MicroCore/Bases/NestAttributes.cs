using System;

namespace Quaretix.InShop.MicroCore.Bases
{
	/// <summary>
	/// A nest: a source of data (server, client, connector) and its processing rules.
	/// IDNest is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class NestAttributes : BaseAttributes
	{
		public int IDNest = int.MinValue;
		public string TextID = string.Empty;
		public string DataProcessingConditions = string.Empty;
		public short UseBuyingPriceListInPriceCalculations = 0;

		public override int GetPrimaryKey()
		{
			return IDNest;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDNest = Value;
		}
	}
}
