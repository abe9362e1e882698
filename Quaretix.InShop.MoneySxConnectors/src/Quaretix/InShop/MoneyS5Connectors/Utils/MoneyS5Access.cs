using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataConnectors.Exceptions;
using Quaretix.InShop.MoneySxConnectors.Utils;

namespace Quaretix.InShop.MoneyS5Connectors.Utils
{
    /// <summary>
    /// Direct access to Money S5's database, reached as Money S4/S5's (MoneySxAccess): the code
    /// lists of the e-shop SelectedEShop that the module's mappings offer, each read by the SQL
    /// command of its name among SQLAccesCommands (the connector configuration's, MoneyS5Setuper);
    /// the command gets the e-shop as @eShopGUID and returns the row's identifier and code. A
    /// database that cannot be reached or read gives an InaccessibleAddressException.
    /// </summary>
    public class MoneyS5Access : MoneySxAccess
    {
        public MoneyS5Access(string dbName, string server, bool WA, string Password, string User)
            : base(dbName, server, WA, Password, User)
        {
        }

        public string SelectedEShop { get; set; }

        public List<Parameter> SQLAccesCommands { get; set; }

        public List<DatabaseRow> GetPrices()
        {
            return Read("Prices");
        }

        public List<DatabaseRow> GetVatRates()
        {
            return Read("VatRates");
        }

        public List<DatabaseRow> GetDeliveryMethods()
        {
            return Read("DeliveryMethods");
        }

        public List<DatabaseRow> GetPaymentTypes()
        {
            return Read("PaymentTypes");
        }

        public List<DatabaseRow> GetLanguages()
        {
            return Read("Languages");
        }

        /// <summary>
        /// The e-shops of the database (their GUID and name).
        /// </summary>
        public List<DatabaseRow> GetEShops()
        {
            return Read("EShops");
        }

        private List<DatabaseRow> Read(string commandName)
        {
            Parameter command = SQLAccesCommands == null ? null : SQLAccesCommands.Find(c => c.Name == commandName);
            if (command == null)
                throw new InvalidOperationException(String.Format("Konfigurace konektoru nemá příkaz {0} pro čtení z DB Money S5.", commandName));

            List<DatabaseRow> rows = new List<DatabaseRow>();
            try
            {
                using (DBEngine engine = new DBEngine(ConnectionString))
                using (DbDataReader reader = engine.ExecuteReader(CommandType.Text, command.Value, new SqlParameter("@eShopGUID", SelectedEShop ?? String.Empty)))
                {
                    while (reader.Read())
                        rows.Add(new DatabaseRow(Convert.ToString(reader[0]), Convert.ToString(reader[1])));
                }
            }
            catch (DbException ex)
            {
                throw new InaccessibleAddressException(String.Format("DB Money S5 není dostupná ({0}): {1}", commandName, ex.Message), ex);
            }
            return rows;
        }
    }
}
