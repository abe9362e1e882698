/*
 * Plain field holder for a currency code, an amount (default 1), a main currency code and a rate.
 */
using Quaretix.InShop.BusinessLayer.DynSql;
using System.Data.SqlClient;



namespace Quaretix.InShop.BusinessLayer
{
	public class CurrencyRateInfo 
	{
		public string  CurrencyCode;
		public decimal ForAmount=1.0m;
		public string  MainCurrencyCode;
		public decimal RateToMainCurrency;
	}
}
