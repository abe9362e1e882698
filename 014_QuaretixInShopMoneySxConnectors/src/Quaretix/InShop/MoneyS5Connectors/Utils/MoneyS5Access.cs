using Quaretix.InShop.MoneySxConnectors.Utils;

namespace Quaretix.InShop.MoneyS5Connectors.Utils
{
    /// <summary>
    /// Direct access to Money S5's database, reached as Money S4/S5's (MoneySxAccess).
    /// </summary>
    public class MoneyS5Access : MoneySxAccess
    {
        public MoneyS5Access(string dbName, string server, bool WA, string Password, string User)
            : base(dbName, server, WA, Password, User)
        {
        }
    }
}
