using System;

namespace Quaretix.InShop.MoneyConnectors
{
	/// <summary>
	/// An e-shop profile of Money (an "iMoney" section of its configuration): its id and name.
	/// The profile with id 0 is the default one.
	/// </summary>
	class MoneyIShop
	{
		public MoneyIShop(Int32 id, String name)
		{
			ID = id;
			Name = name;
		}

		public Int32 ID { get; private set; }

		public String Name { get; private set; }

		public bool IsDefault
		{
			get { return ID == 0; }
		}
	}
}
