using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using Microsoft.Win32;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Tests.Database;
using Quaretix.InShop.Tests.DataExchange;

namespace Quaretix.InShop.Tests.AccountingConnectors
{
    /// <summary>
    /// What a connector manager and the exchange need: the Designer's infrastructure over a
    /// logged-in core (in a transaction rolled back at the end; the program's folder holds the
    /// exchange schemas, exchangeclient), the exchange's configuration (ExchangeStand), the
    /// machine's common documents (the registry value the deployer reads) in a folder of its own,
    /// and a warehouse subfolder of its own for the deployed connector.
    /// </summary>
    public class ConnectorStand : IDisposable
    {
        const string ShellFolders = @"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders";

        public readonly ExchangeStand Exchange = new ExchangeStand();
        public readonly string Subdir = "test-" + Guid.NewGuid().ToString("N");
        public readonly BusinessCore Core;
        public readonly DesignerInfrastructure Infrastructure;
        string CommonDocuments { get { return Path.Combine(Exchange.Dir, "common-documents"); } }
        readonly List<string> currencies = new List<string>();
        static readonly Type[] Connectors = { typeof(MoneyConnectors.MoneyConnector), typeof(MoneySxConnectors.MoneySxConnector),
            typeof(MoneyS5Connectors.MoneyS5Connector), typeof(PohodaConnectors.PohodaConnector),
            typeof(UniversalXMLConnectors.UniversalXMLConnector), typeof(ExternalShopConnectors.ExternalShopConnector) };

        public ConnectorStand()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ShellFolders))
                key.SetValue("Common Documents", CommonDocuments);
            Core = StandIn.Login();
            Infrastructure = new DesignerInfrastructure(Core, null, new DesignerPaths(AppDomain.CurrentDomain.BaseDirectory, "", "", Exchange.Dir, Exchange.Dir),
                new ConfigManager(), 1, new List<IDesignerModule>());
        }

        /// <summary>
        /// A file of the tests' folder with that text (its folder made).
        /// </summary>
        public string Write(string name, string text)
        {
            string file = Path.Combine(Exchange.Dir, name);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
            return file;
        }

        /// <summary>
        /// Exports the shop's currencies to the accounting side as the Money modules' exchange
        /// wizard does (ExchangeWizard's start, orders chosen): the manager's connector, the shop's
        /// export schema from the connector's schemas, MainExchanger as the logged-in user over the
        /// exchange's configuration; the run ends well.
        /// </summary>
        public void Export(DataConnectorManager manager)
        {
            Quaretix.InShop.DataConnectors.DataConnector connector = manager.CreateDataConnector();
            MainExchanger exchanger = Exchanger(connector, EnumExchangeMethod.EXPORTFROMINSHOPTOES);
            manager.GenerateInShopExportSchema(exchanger.UserData.ExportXmlDocument = Path.Combine(Infrastructure.DesignerPaths.Temp, "activeexport.xml"),
                Mode.None, Mode.All);
            exchanger.UserData.DestDir = connector.Configuration.Channels.Export.Locations.SourceDataLocation;
            AssertSuccess(exchanger, e => e.ExportFromInShopToES());
        }

        /// <summary>
        /// Imports the accounting side's data as the wizard does (the catalogue chosen); the run
        /// ends well.
        /// </summary>
        public void Import(DataConnectorManager manager)
        {
            Quaretix.InShop.DataConnectors.DataConnector connector = manager.CreateDataConnector();
            MainExchanger exchanger = Exchanger(connector, EnumExchangeMethod.IMPORTFROMESTOINSHOP);
            manager.GenerateInShopImportSchema(exchanger.UserData.ImportXmlDocument = Path.Combine(Infrastructure.DesignerPaths.Temp, "activeimport.xml"),
                Mode.None, Mode.None, Mode.All, Mode.None);
            AssertSuccess(exchanger, e => e.ImportFromESToInShop(connector.Configuration.Channels.Import.Locations.TargetDataLocation));
        }

        MainExchanger Exchanger(Quaretix.InShop.DataConnectors.DataConnector connector, EnumExchangeMethod method)
        {
            MainExchanger exchanger = new MainExchanger(Exchange.ConfigFile, Infrastructure.WarehouseIndex.ToString(), Core.UserSession.IDSession, method);
            exchanger.UserData.DataConnector = connector;
            exchanger.UserData.ProtocolPath = Path.Combine(Exchange.Dir, method + "-protocol.xml");
            return exchanger;
        }

        /// <summary>
        /// Runs the job to its end (the exchanger let go then, as the wizard does) and asserts
        /// that it ended well.
        /// </summary>
        static void AssertSuccess(MainExchanger exchanger, Action<MainExchanger> job)
        {
            using (exchanger)
            {
                ResultData result = ExchangeStand.Run(exchanger, job);
                Xunit.Assert.True(result.Result == EnumFinishState.SUCCESS, ExchangeStand.Describe(result));
            }
        }

        /// <summary>
        /// A currency of the shop (its object and row, outside the test's transaction, for the
        /// exchange's own session), removed at the end.
        /// </summary>
        public void AddShopCurrency(string code, string symbol)
        {
            currencies.Add(code);
            using (var db = StandIn.Open())
                db.ExecuteNonQuery(CommandType.Text, "WITH o AS (INSERT INTO ISObject (intIDISObjectType, intIDNest, strExternalID, bitBuiltIn, bitIsDeleted, datCreatedOn, datChangedOn)"
                    + " VALUES (14, 1, @code, false, false, now(), now()) RETURNING intIDISObject)"
                    + " INSERT INTO Currency (strCode, strSymbol, bitIsRoot, numRootCurrencyExchangeRate, intIDISObject) SELECT @code, @symbol, false, 1, intIDISObject FROM o",
                    new SqlParameter("@code", code), new SqlParameter("@symbol", symbol));
        }

        /// <summary>
        /// The symbols of the shop's currencies of the code (an imported one is removed at the end).
        /// </summary>
        public string[] ShopCurrencySymbols(string code)
        {
            currencies.Add(code);
            using (var db = StandIn.Open())
                return Symbols(db.ExecuteReader(CommandType.Text, "SELECT strSymbol FROM Currency WHERE strCode = @code", new SqlParameter("@code", code)));
        }

        public static string[] Symbols(DbDataReader reader)
        {
            List<string> symbols = new List<string>();
            using (reader)
                while (reader.Read()) symbols.Add(reader.GetString(0));
            return symbols.ToArray();
        }

        public void Dispose()
        {
            using (var db = StandIn.Open())
                foreach (string code in currencies)
                    db.ExecuteNonQuery(CommandType.Text, "DELETE FROM Currency WHERE strCode = @code; DELETE FROM ISObject WHERE strExternalID = @code AND intIDISObjectType = 14; DELETE FROM SVR_Garbage WHERE strKey LIKE 'ES_EXPORT_%'",
                        new SqlParameter("@code", code));
            foreach (Type connector in Connectors)
            {
                string folder = DataConnectorDeployer.GetDefaultAppFolder(connector, Subdir);
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
            if (Directory.Exists(CommonDocuments)) Directory.Delete(CommonDocuments, true);
            Core.DBEngineMod.Dispose();
            Exchange.Dispose();
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ShellFolders))
                key.DeleteValue("Common Documents", false);
        }
    }
}
