using System;
using System.Collections.Generic;

namespace Quaretix.InShop.MoneyConnectors
{
	class MoneyDatIShopHelper
	{
		List<MoneyIShop> _lmiShops = new List<MoneyIShop>();

		public MoneyDatIShopHelper(Mon2kdbeDatExecutor mdifHelper)
		{
			if (!mdifHelper.IsDatFile())
			{
				_lmiShops.Add(new MoneyIShop(0, "Default"));
			}
			else
			{
				List<String> lSections = mdifHelper.TryFindSectionsByName("imoney");
				foreach (String section in lSections)
				{
					try
					{
						String sID = mdifHelper[section]["shopid"];
						Int32 iID = 0;
						Int32.TryParse(sID, out iID);

						String sName = mdifHelper[section]["shopname"];
						_lmiShops.Add(new MoneyIShop(iID, sName));
					}
					catch { }
				}

				//add default if there is no config
				if (_lmiShops.Count == 0)
				{
					_lmiShops.Add(new MoneyIShop(0, "Default"));
				}
			}

			//sort by name
			_lmiShops.Sort(delegate (MoneyIShop x, MoneyIShop y)
			{
				return x.Name.CompareTo(y.Name);
			});
		}

		public List<MoneyIShop> MIShops
		{
			get
			{
				return _lmiShops;
			}
		}

		public MoneyIShop GetMIShopByID(Int32 iMoneyID)
		{
			foreach (MoneyIShop mi in _lmiShops)
			{
				if (mi.ID == iMoneyID) return mi;
			}
			foreach (MoneyIShop mi in _lmiShops)
			{
				if (mi.IsDefault) return mi;
			}
			return new MoneyIShop(0, "Default");
		}

		public static MoneyIShop GetMIShopDefault()
		{
			return new MoneyIShop(0, "Default");
		}
	}
}
