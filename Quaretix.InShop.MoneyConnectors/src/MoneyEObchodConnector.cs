using System;

namespace Quaretix.InShop.MoneyConnectors
{
	/// <summary>
	/// An e-shop connector of a Money S3 agenda (an "iMoney" section of the agenda's configuration,
	/// MoneyIShop): its shop id and name, as the Money S3 module offers it.
	/// </summary>
	public class MoneyEObchodConnector
	{
		internal MoneyEObchodConnector(MoneyIShop shop)
		{
			Shopid = shop.ID;
			Name = shop.Name;
		}

		public Int32 Shopid { get; private set; }

		public String Name { get; private set; }

		public override string ToString()
		{
			return Name;
		}
	}
}
