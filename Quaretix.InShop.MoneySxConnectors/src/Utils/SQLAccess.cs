using Quaretix.InShop.DataConnectors.Configurations;

namespace Quaretix.InShop.MoneySxConnectors.Utils
{
    /// <summary>
    /// A named SQL command of the Money S4/S5 database: a binding parameter of type SQLAccess,
    /// its name the command's name and its value the SQL text.
    /// </summary>
    public class SQLAccess : Parameter
    {
    }
}
