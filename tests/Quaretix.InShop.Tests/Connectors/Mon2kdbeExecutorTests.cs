/*
 * Tests the Money DAT executors, which send commands to a Mon2kdbe child process and read its
 * replies, each test in its own temporary folder. Mon2kdbeDatExecutor opens a configuration either
 * as INI text or in its table form, exposing sections by bracketed name and values by variable.
 * Mon2kdbePriceDatExecutor reads the price list table. Failures inside the child come back as
 * replies that begin with "ERROR:", and the executors' constructors throw them as Exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaretix.InShop.MoneyConnectors;
using Xunit;

namespace Quaretix.InShop.Tests.Connectors
{
    /// <summary>
    /// Money's DAT files through a real Mon2kdbeExecutor child process (the table stand-in reads
    /// NAME.dat.txt).
    /// </summary>
    public class Mon2kdbeExecutorTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "mon2kdbe-" + Guid.NewGuid().ToString("N"));

        public Mon2kdbeExecutorTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void ConfigDat_IniForm_FindsReadsSetsAndSaves()
        {
            string ini = Path.Combine(_dir, "Money.ini");
            // The INI text has three sections, with Main between the two sections whose names
            // start with iMoney.
            File.WriteAllText(ini, "[iMoney1]\nshopid=5\nshopname=Alpha\n[Main]\nyear=2020\n[iMoney2]\nshopid=6\n");

            using (var dat = new Mon2kdbeDatExecutor(ini))
            {
                Assert.False(dat.IsDatFile());
                // The search ignores case and returns the matching sections in file order, as
                // stored, brackets included.
                Assert.Equal(new List<string> { "[iMoney1]", "[iMoney2]" }, dat.TryFindSectionsByName("imoney"));
                // The indexer finds the section whatever the case of the key and reports the name
                // as stored.
                Assert.Equal("[iMoney1]", dat["[imoney1]"].Name);
                Assert.Equal("Alpha", dat["[iMoney1]"]["shopname"]);
                dat.TrySetValue("[iMoney1]", "shopname", "Beta");
                dat.Save();
            }
            // A new executor over the same file shows the saved value, so Save wrote the INI file.
            using (var dat = new Mon2kdbeDatExecutor(ini))
                Assert.Equal("Beta", dat["[iMoney1]"]["shopname"]);
        }

        [Fact]
        public void ConfigDat_TableForm_WritesEachValueToTheTable()
        {
            string datFile = Path.Combine(_dir, "Money.dat");
            File.WriteAllText(datFile, "BF13");
            // A tab-separated table with a header row and section names without brackets; the
            // executor exposes those sections with brackets.
            File.WriteAllText(datFile + ".txt", "Section1\tVariable\tTypeVar\tValue\niMoney1\tshopid\t1\t5\niMoney1\tshopname\t0\tAlpha\nMain\tyear\t1\t2020\n");

            // Only Money.dat and its table exist here, yet the .ini path is given, so the executor
            // finds the table form from that path.
            using (var dat = new Mon2kdbeDatExecutor(Path.Combine(_dir, "Money.ini")))
            {
                Assert.True(dat.IsDatFile());
                Assert.Equal(new List<string> { "[iMoney1]" }, dat.TryFindSectionsByName("imoney"));
                Assert.Equal("5", dat["[iMoney1]"]["shopid"]);
                dat.TrySetValue("[iMoney1]", "shopname", "Beta");
                // Setting a variable the section lacks adds it.
                dat.TrySetValue("[iMoney1]", "url", "http://shop");
                dat.Save();
            }

            // Save writes the table; the DAT file's own content stays as written.
            Assert.Equal("BF13", File.ReadAllText(datFile));
            using (var dat = new Mon2kdbeDatExecutor(Path.Combine(_dir, "Money.ini")))
            {
                Assert.Equal("Beta", dat["[iMoney1]"]["shopname"]);
                Assert.Equal("http://shop", dat["[iMoney1]"]["url"]);
                // The untouched Main section keeps its value after the save.
                Assert.Equal("2020", dat["[Main]"]["year"]);
            }
        }

        [Fact]
        public void PriceDat_CountsRowsAndReadsShortNames()
        {
            string prices = Path.Combine(_dir, "Ceniky.dat");
            File.WriteAllText(prices + ".txt", "Zkrat\tNazev\tSleva\nZKL\tZákladní\t0\nVO\tVelkoobchod\t10\n");

            using (var price = new Mon2kdbePriceDatExecutor(prices))
            {
                // Count gives the two data rows; the header row is not counted.
                Assert.Equal(2, price.Count());
                Assert.Equal("VO", price.GetShortName(1));
                // GetShortName counts from zero, so index 2 is past the last row and gives an
                // empty string rather than throwing.
                Assert.Equal("", price.GetShortName(2));
            }
        }

        [Fact]
        public void UnknownFileTypeAndMissingFile_GiveErrorReplies()
        {
            // The child process is driven directly: WriteCommand sends the command's fields and
            // ReadResponse reads its reply lines.
            using (var child = new Mon2kdbeInternal(_dir))
            {
                child.WriteCommand(new List<string> { "OPEN_FILE", Path.Combine(_dir, "Money.ini"), "", "FILE_TYPE_XLS" });
                List<string> reply = child.ReadResponse();
                Assert.Single(reply);
                // The file type is checked before the file itself, so the missing Money.ini is
                // never reached and the single reply names the unknown type.
                Assert.StartsWith("ERROR: System.Exception: Unknown file type FILE_TYPE_XLS", reply[0]);
            }

            // A missing INI file reaches the caller as Exception carrying the child's
            // FileNotFoundException reply.
            var missing = Assert.Throws<Exception>(() => new Mon2kdbeDatExecutor(Path.Combine(_dir, "None.ini")));
            Assert.Contains("ERROR: System.IO.FileNotFoundException", missing.Message);
            // A missing price file instead reports a FormatException.
            var missingPrices = Assert.Throws<Exception>(() => new Mon2kdbePriceDatExecutor(Path.Combine(_dir, "None.dat")));
            Assert.Contains("ERROR: System.FormatException", missingPrices.Message);
        }
    }
}
