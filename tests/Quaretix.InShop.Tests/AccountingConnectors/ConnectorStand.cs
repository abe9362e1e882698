using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Quaretix.InShop.BusinessLayer;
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
    /// logged-in core (in a transaction rolled back at the end), the exchange's configuration
    /// (ExchangeStand), the machine's common documents (the registry value the deployer reads) in a
    /// folder of the tests, and a warehouse subfolder of its own for the deployed connector.
    /// </summary>
    public class ConnectorStand : IDisposable
    {
        const string ShellFolders = @"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders";
        static readonly string CommonDocuments = Path.Combine(Path.GetTempPath(), "inshop-common-documents");

        public readonly ExchangeStand Exchange = new ExchangeStand();
        public readonly string Subdir = "test-" + Guid.NewGuid().ToString("N");
        public readonly BusinessCore Core;
        public readonly DesignerInfrastructure Infrastructure;
        static readonly Type[] Connectors = { typeof(MoneyConnectors.MoneyConnector), typeof(MoneySxConnectors.MoneySxConnector),
            typeof(MoneyS5Connectors.MoneyS5Connector), typeof(PohodaConnectors.PohodaConnector),
            typeof(UniversalXMLConnectors.UniversalXMLConnector), typeof(ExternalShopConnectors.ExternalShopConnector) };

        public ConnectorStand()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ShellFolders))
                key.SetValue("Common Documents", CommonDocuments);
            Core = StandIn.Login();
            Infrastructure = new DesignerInfrastructure(Core, null, new DesignerPaths(Exchange.Dir, "", "", Exchange.Dir, ""),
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
        /// Runs an exchange job of the exchange type (its config written first) with the connector.
        /// </summary>
        public ResultData Run(string exchangeType, string configXml, Quaretix.InShop.DataConnectors.DataConnector connector, Action<MainExchanger> job)
        {
            Exchange.WriteExchangeConfig(exchangeType, configXml);
            MainExchanger exchanger = Exchange.Exchanger(EnumExchangeMethod.ONLYEXPORT);
            exchanger.UserData.ExportType = exchangeType;
            exchanger.UserData.ProtocolPath = Path.Combine(Exchange.Dir, exchangeType + "-protocol.xml");
            exchanger.UserData.DataConnector = connector;
            exchanger.UserData.DestDir = connector.Configuration.Channels.Export.Locations.SourceDataLocation;
            return ExchangeStand.Run(exchanger, job);
        }

        public void Dispose()
        {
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
