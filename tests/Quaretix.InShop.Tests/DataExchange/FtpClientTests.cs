/*
 * Runs the exchange's FtpClient against a live FTP server whose settings come from the
 * configuration ExchangeStand writes, read through MainExchanger.ReadConfig with "1". Each test
 * uploads a file under a GUID-based name, so runs do not collide on the server, then downloads it
 * back into the stand's folder to check its content.
 */
using System;
using System.IO;
using System.Linq;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.DataTransfer;
using Xunit;

namespace Quaretix.InShop.Tests.DataExchange
{
    /// <summary>
    /// The exchange's FTP client against the FTP server of the shop's connection settings.
    /// </summary>
    public class FtpClientTests
    {
        [Fact]
        public void DownloadFile_ReplacesALongerLocalFile()
        {
            using (ExchangeStand stand = new ExchangeStand())
            {
                UserData userData = MainExchanger.ReadConfig(stand.ConfigFile, "1");
                // The tests set passive mode and proxy on the client explicitly, from the same
                // config table userData carries.
                FtpClient ftp = new FtpClient(userData) { Passive = userData.ConfigTable.PassiveMode, ProxySettings = userData.ConfigTable.ProxySettings };
                string name = "test-" + Guid.NewGuid().ToString("N") + ".txt";
                string source = Path.Combine(stand.Dir, name), downloaded = Path.Combine(stand.Dir, "downloaded.txt");
                File.WriteAllText(source, "new data");
                ftp.UploadFile(source, name);
                // The local file is made longer than "new data" first, so the assertion shows its
                // whole content is replaced, not just its first bytes overwritten.
                File.WriteAllText(downloaded, "the data of an earlier download");

                ftp.DownloadFile(name, downloaded, true);

                Assert.Equal("new data", File.ReadAllText(downloaded));
            }
        }

        [Fact]
        public void UploadFile_PutsTheFileOnTheServerWhereItIsListedAndDownloaded()
        {
            using (ExchangeStand stand = new ExchangeStand())
            {
                UserData userData = MainExchanger.ReadConfig(stand.ConfigFile, "1");
                FtpClient ftp = new FtpClient(userData) { Passive = userData.ConfigTable.PassiveMode, ProxySettings = userData.ConfigTable.ProxySettings };
                string name = "test-" + Guid.NewGuid().ToString("N") + ".txt";
                string source = Path.Combine(stand.Dir, name), downloaded = Path.Combine(stand.Dir, "downloaded.txt");
                File.WriteAllText(source, "data of the shop");

                ftp.UploadFile(source, name);

                // Listing entries are trimmed and cut to a file name before the comparison, so
                // entries with surrounding whitespace or a path prefix still match.
                Assert.Contains(name, ftp.ListDirectory(string.Empty).Select(f => Path.GetFileName(f.Trim())));
                ftp.DownloadFile(name, downloaded, true);
                Assert.Equal("data of the shop", File.ReadAllText(downloaded));
            }
        }
    }
}
