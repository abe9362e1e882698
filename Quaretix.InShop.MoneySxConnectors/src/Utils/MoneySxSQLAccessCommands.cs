using System.Collections.Generic;

namespace Quaretix.InShop.MoneySxConnectors.Utils
{
    /// <summary>
    /// The SQL commands of the connector's configuration, for direct reads of the Money S4/S5
    /// database.
    /// </summary>
    public class MoneySxSQLAccessCommands
    {
        public MoneySxSQLAccessCommands(List<SQLAccess> commands)
        {
            Commands = commands;
        }

        public List<SQLAccess> Commands { get; private set; }
    }
}
