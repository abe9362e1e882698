using System;
using System.Configuration;
using System.Data.Common;
using System.Data;
using System.Data.SqlClient;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.MoneySxConnectors.Utils
{
    /// <summary>
    /// Direct access to a Money S4/S5 SQL Server database. WA true means Windows authentication
    /// (user and password are not used). The application setting MoneyDatabaseProvider names
    /// another ADO.NET provider of DBEngine for the database (Npgsql: the PostgreSQL stand-in,
    /// its host the server's name without the instance).
    /// </summary>
    public class MoneySxAccess : ExternalDataSourceAccess
    {
        public MoneySxAccess(string dbName, string server, bool WA, string Password, string User)
        {
            string provider = ConfigurationManager.AppSettings["MoneyDatabaseProvider"];
            if (!String.IsNullOrEmpty(provider))
            {
                DbConnectionStringBuilder other = new DbConnectionStringBuilder();
                other["Provider"] = provider;
                other["Host"] = (server ?? String.Empty).Split('\\')[0];
                other["Database"] = dbName ?? String.Empty;
                if (!WA)
                {
                    other["Username"] = User ?? String.Empty;
                    other["Password"] = Password ?? String.Empty;
                }
                else
                    other["Integrated Security"] = true;
                ConnectionString = other.ConnectionString;
                return;
            }
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = server ?? String.Empty;
            builder.InitialCatalog = dbName ?? String.Empty;
            if (!WA)
            {
                builder.UserID = User ?? String.Empty;
                builder.Password = Password ?? String.Empty;
            }
            else
                builder.IntegratedSecurity = true;
            ConnectionString = builder.ConnectionString;
        }

        public string ConnectionString { get; private set; }

        /// <summary>
        /// True when the database can be reached and holds Money's e-shop views (CSW_EObchod*);
        /// otherwise message tells why (empty when the views are missing).
        /// </summary>
        public static bool DBIsMoneySx(string dbName, string server, bool WA, string Password, string User, out string message)
        {
            message = String.Empty;
            try
            {
                using (DBEngine engine = new DBEngine(new MoneySxAccess(dbName, server, WA, Password, User).ConnectionString))
                {
                    object views = engine.ExecuteScalar(CommandType.Text, "SELECT COUNT(*) FROM INFORMATION_SCHEMA.VIEWS WHERE UPPER(TABLE_NAME) LIKE 'CSW!_EOBCHOD%' ESCAPE '!'");
                    return Convert.ToInt32(views) > 0;
                }
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }
    }
}
