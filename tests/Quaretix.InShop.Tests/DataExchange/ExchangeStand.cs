using System;
using System.IO;
using System.Threading;
using System.Xml;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Tests.Database;

namespace Quaretix.InShop.Tests.DataExchange
{
    /// <summary>
    /// A folder with the exchange's configuration for the stand-in database (config.xml, storeroom 1,
    /// its data folder, the installer's folder install and the exchange config index exchange.xml) and
    /// a way to run a job to its end.
    /// </summary>
    public class ExchangeStand : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "inshop-exchange-" + Guid.NewGuid().ToString("N"));

        public ExchangeStand()
        {
            Directory.CreateDirectory(Dir);
            string connection = StandIn.Settings["ConnectionString"];
            ConfigManager config = new ConfigManager();
            Write(config, "Shop.Exchange.Config", "NestID", "test-nest", "AllowLongPathNames", "false",
                "ConfigFile", Path.Combine(Dir, "exchange.xml"), "DataDir", Path.Combine(Dir, "data"));
            Write(config, "Shop.DatabaseLayer.ConnectionString.1", "CS", connection, "SQLSERVER", "127.0.0.1",
                "DATABASENAME", "inshop", "ShopName", "Test", "PersonalDataKeyPassword", "test-key");
            Write(config, "Shop.Directories", "UpgradeDB", Path.Combine(Dir, "install"));
            Write(config, "Shop.Directories.BusinessCore", "Config", StandIn.Settings["BusinessConfig"]);
            Write(config, "Shop.Connection.1", "FtpAddress", Ftp.Authority, "FtpIsEnabled", "1",
                "FtpUser", Ftp.UserInfo.Split(':')[0], "FtpPassword", Ftp.UserInfo.Split(':')[1],
                "PassiveMode", "1", "WWWAddress", "localhost", "ServerUser", "admin", "ServerPassword", "");
            config.SaveConfig(ConfigFile);
        }

        static void Write(ConfigManager config, string section, params string[] keysAndValues)
        {
            for (int i = 0; i < keysAndValues.Length; i += 2)
                config.WriteValue(section, keysAndValues[i], keysAndValues[i + 1]);
        }

        /// <summary>
        /// The FTP account of the shop: INSHOP_TEST_FTP, else the test FTP server on this machine
        /// (vsftpd.conf beside this file; its user's home holds the folder inshop).
        /// </summary>
        public static Uri Ftp
        {
            get { return new Uri(Environment.GetEnvironmentVariable("INSHOP_TEST_FTP") ?? "ftp://inshopftp:inshopftp@127.0.0.1:2121"); }
        }

        public string ConfigFile
        {
            get { return Path.Combine(Dir, "config.xml"); }
        }

        /// <summary>
        /// Writes the exchange config index with one exchange type and its config file.
        /// </summary>
        public void WriteExchangeConfig(string exchangeType, string configXml)
        {
            File.WriteAllText(Path.Combine(Dir, "exchange.xml"), "<EXCHANGE><" + exchangeType + " Path=\"" + exchangeType + ".xml\" /></EXCHANGE>");
            File.WriteAllText(Path.Combine(Dir, exchangeType + ".xml"), configXml);
        }

        public MainExchanger Exchanger(EnumExchangeMethod method)
        {
            return new MainExchanger(ConfigFile, "1", StandIn.Settings["UserName"], StandIn.Settings["Password"], method);
        }

        /// <summary>
        /// Starts the job and waits for its end; the result the exchanger reports.
        /// </summary>
        public static ResultData Run(MainExchanger exchanger, Action<MainExchanger> job)
        {
            ResultData result = null;
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                exchanger.onExchangeCompleted += r => { result = r; done.Set(); };
                job(exchanger);
                if (!done.WaitOne(TimeSpan.FromMinutes(2)))
                    throw new TimeoutException("The exchange did not finish: "
                        + (File.Exists(exchanger.UserData.ProtocolPath) ? File.ReadAllText(exchanger.UserData.ProtocolPath) : string.Empty));
            }
            return result;
        }

        /// <summary>
        /// The result, its error and the rows of its error table, for an assertion's message.
        /// </summary>
        public static string Describe(ResultData result)
        {
            string text = result.Result + " " + result.Error;
            if (result.Errors != null)
                foreach (System.Data.DataRow row in result.Errors.Rows)
                    text += "\n" + string.Join(" | ", row.ItemArray);
            return text;
        }

        public void Dispose()
        {
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
