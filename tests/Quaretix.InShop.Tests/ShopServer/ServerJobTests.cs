using System.IO;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.Tests.DataExchange;
using Xunit;

namespace Quaretix.InShop.Tests.ShopServer
{
    /// <summary>
    /// The exchange's jobs against the shop's server stand-in, its FTP and its database.
    /// </summary>
    [Collection("Exchange")]
    public class ServerJobTests
    {
        [Fact]
        public void TestConnection_LogsInToTheServer()
        {
            using (ExchangeStand stand = new ExchangeStand())
            {
                ShopServerStand.Connect(stand);
                MainExchanger exchanger = stand.Exchanger(EnumExchangeMethod.TestConnection);
                exchanger.UserData.ProtocolPath = Path.Combine(stand.Dir, "protocol.xml");

                ResultData result = ExchangeStand.Run(exchanger, e => e.TestConnection());

                Assert.True(result.Result == EnumFinishState.SUCCESS, ExchangeStand.Describe(result));
                Assert.Contains("ClientIP=127.0.0.1", File.ReadAllText(exchanger.UserData.ProtocolPath));
            }
        }
    }
}
