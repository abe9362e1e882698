using System.IO;
using System.Xml;
using Quaretix.InShop.DataExchange;
using Xunit;

namespace Quaretix.InShop.Tests.DataExchange
{
    /// <summary>
    /// The exchange's jobs that run without the shop's server, against the stand-in database.
    /// </summary>
    public class LocalExchangeTests
    {
        [Fact]
        public void OnlyExportFromDB_WritesTheLanguagesToXml()
        {
            using (ExchangeStand stand = new ExchangeStand())
            {
                stand.WriteExchangeConfig("EXPORT", "<EXPORT><LANGUAGE ISObjectType=\"LANGUAGE\" ExchangeMode=\"ALL\"><Name /><Code /></LANGUAGE></EXPORT>");
                MainExchanger exchanger = stand.Exchanger(EnumExchangeMethod.ONLYEXPORT);
                exchanger.UserData.ExportType = "EXPORT";
                exchanger.UserData.ProtocolPath = Path.Combine(stand.Dir, "protocol.xml");
                exchanger.UserData.DestDir = Path.Combine(stand.Dir, "export");

                ResultData result = ExchangeStand.Run(exchanger, e => e.OnlyExportFromDB());

                Assert.True(result.Result == EnumFinishState.SUCCESS, result.Result + " " + result.Error);
                XmlDocument languages = new XmlDocument();
                languages.Load(Path.Combine(stand.Dir, "export", "LANGUAGE.xml"));
                Assert.Equal("Čeština", languages.SelectSingleNode("/DATA/LANGUAGE/NAME").InnerText);
            }
        }
    }
}
