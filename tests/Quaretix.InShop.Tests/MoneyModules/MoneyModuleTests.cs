/*
 * Drives the Designer pages of two accounting connectors, MoneyS3Item and MoneyS5Item, through the
 * MoneyDesigner helpers. Each test builds the connector's data and fills and saves the page as a
 * user would. It then either shows the page again to prove the values were stored, or runs
 * ExchangeWizard for export and import and checks what landed in files or tables. Dialog answers
 * are registered with Answer before the action that opens the dialog. MoneyS5Data.Create must run
 * before its Configure, and Currencies.AssertImported deletes what an import wrote, so later tests
 * find the shop database unchanged.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.DataExchange.DataConnectors.Money;
using Quaretix.InShop.DataExchange.DataConnectors.MoneyS5;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary;
using Quaretix.InShop.Tests.Database;
using Xunit;
using static Quaretix.InShop.Tests.MoneyModules.MoneyDesigner;

namespace Quaretix.InShop.Tests.MoneyModules
{
    /// <summary>
    /// The Money S3 and Money S5 modules as the Designer shows them, on the stand-ins: Money S3's
    /// data folder (an agenda's DAT files, read through Mon2kdbe) and XML folders, Money S5's
    /// database (stubs/MoneyDatabase). The licence refuses both connections (no licence data), so
    /// the exchange wizard is opened as the page's ShowWizard opens it after the licence check.
    /// </summary>
    [Xunit.Collection("WinForms")]
    public class MoneyModuleTests
    {
        /// <summary>
        /// Key of the one e-shop seeded by MoneyS5Data.Create. The page must pick it up as
        /// eShopGUID, and the currency queries filter on it.
        /// </summary>
        const string EShop = "E-SHOP-1";

        [Fact]
        public void MoneyS3_AgendaOfTheProgramAndPriceListMappingAreSavedAndShownAgain()
        {
            using (MoneyS3Data money = new MoneyS3Data())
            using (MoneyDesigner designer = new MoneyDesigner())
            {
                Control page = money.Configure(designer);
                // The agenda name and shop name asserted here appear only in the tab-separated
                // text files that MoneyS3Data writes, so they show that the page read the agenda's
                // data.
                Assert.Equal("Agenda 1", Find<ComboBox>(page, "cmbAgenda").Text);
                Assert.Equal("2024", Find<ComboBox>(page, "cmbYear").SelectedItem);
                Assert.Equal("Obchod", Find<ComboBox>(page, "cmbIMoney").Text);
                Assert.Single(Find<WarningPanel>(page, "wpMoneyS3Warning").Items);

                Map(Find<DataGridView>(page, "dgvPriceLists"), 0, "VO");
                Click(page, "btnSaveChanges");

                // Showing the page anew reloads it from the stored configuration. VO in the second
                // cell of row 0 therefore proves the save, not a value left in the control.
                page = designer.Show(MoneyS3Item);
                Assert.Equal("VO", Find<DataGridView>(page, "dgvPriceLists").Rows[0].Cells[1].Value.ToString());
                // The mapping is stored as text in DesignerConfig under the manager's settings
                // group and the key MoneyPriceListMapping, with the code between @ signs.
                Assert.Contains("@VO@", designer.Core.DBEngineMod.ExecuteScalar(CommandType.Text,
                    "SELECT strValue FROM DesignerConfig WHERE strSection = @s AND strKey = 'MoneyPriceListMapping'",
                    new SqlParameter("@s", MoneyConnectorManagerSettings.SettingsGroupName)) as string);
            }
        }

        [Fact]
        public void MoneyS3_TheWizardExportsCurrenciesToMoneysXmlAndImportsMoneysCurrencyAfterAskingAboutUnmappedPriceLists()
        {
            using (MoneyS3Data money = new MoneyS3Data())
            using (MoneyDesigner designer = new MoneyDesigner())
            {
                Control page = money.Configure(designer);
                MoneyConnectorManager manager = Field<MoneyConnectorManager>(page, "connectorManager");
                // The configuration must validate before the wizard runs. On failure, the
                // assertion message joins every entry of ValidResult.
                ValidResult valid = manager.GenerateConfig();
                Assert.True(valid.IsValid, string.Join("\n", valid));

                // Run returns the text the wizard ends with; a failed export ends with a different
                // text.
                Assert.Equal("Datová výměna byla úspěšně dokončena.", Run(new ExchangeWizard(WizardMode.Export, manager), "cbExportOrders"));
                XmlDocument exported = new XmlDocument();
                // The export writes Meny.xml into Target, the in-folder that MoneyS3Data created.
                exported.Load(Path.Combine(money.Target, "Meny.xml"));
                Assert.Equal("Kč", exported.SelectSingleNode("/MoneyData/SeznamMen/Mena[Kod='CZK']/Symbol").InnerText);

                // Registered before the import starts. The import raises an HTMLDialog, which is
                // closed with OK so the run continues. No price list was mapped in this test.
                designer.Answer<HTMLDialog>(dialog => dialog.DialogResult = DialogResult.OK);
                ExchangeWizard import = new ExchangeWizard(WizardMode.Import, manager);
                string result = Run(import, "cbImportProducts");
                // EUR and its symbol come from the Meny.xml that MoneyS3Data put into the
                // out-folder.
                Currencies.AssertImported("EUR", "€", result);
                Assert.Equal("HTMLDialog", designer.Dialogs.Last());
                Assert.True(import.DataWereChanged);
            }
        }

        [Fact]
        public void MoneyS5_EShopOfTheDatabaseAndVatRateAndPriceListMappingsAreSavedAndShownAgain()
        {
            // Creates the tables and rows that Configure reads; it must come before Configure.
            MoneyS5Data.Create();
            using (MoneyDesigner designer = new MoneyDesigner())
            {
                Control page = MoneyS5Data.Configure(designer);
                // The keys are compared with == so that a failure prints the designer's messages
                // instead of two keys.
                Assert.True(EShop == Field<string>(page, "eShopGUID"), string.Join("\n", designer.Messages));
                // 21 and PC are the values of the SazbaDPH and Cenik rows seeded for E-SHOP-1.
                Map(Find<DataGridView>(page, "dgvVatRates"), 0, "21");
                Map(Find<DataGridView>(page, "dgvPriceLists"), 0, "PC");
                Click(page, "btnSaveChanges");

                // The page shown again must read the e-shop name and both mappings back from what
                // was saved.
                page = designer.Show(MoneyS5Item);
                Assert.Equal("Obchod", Find<ComboBox>(page, "cmbEShop").Text);
                Assert.Equal("21", Find<DataGridView>(page, "dgvVatRates").Rows[0].Cells[1].Value.ToString());
                Assert.Equal("PC", Find<DataGridView>(page, "dgvPriceLists").Rows[0].Cells[1].Value.ToString());
            }
        }

        [Fact]
        public void MoneyS5_WithTheEShopChosenThePageAsksForThePairingOfTheOldConnectionAndThenOffersTheExchange()
        {
            MoneyS5Data.Create();
            using (MoneyDesigner designer = new MoneyDesigner())
            {
                Control page = MoneyS5Data.Configure(designer);
                ToolStripItemCollection tools = Find<ToolStrip>(page, "toolStrip1").Items;
                Assert.Equal("Nebyl proveden přechod ze starého propojení", Find<WarningControl>(page, "warningControl").Caption);
                // Until the old connection is paired, only the convert button is enabled; export
                // and import wait for the pairing.
                Assert.Equal(new[] { false, false, true }, new[] { tools["tsbExport"].Enabled, tools["tsbImport"].Enabled, tools["tsbConvert"].Enabled });

                // the pairing's form as the page's ShowWizard opens it after the licence check: the old connection was not used
                var convertor = new Quaretix.InShop.Designer.Modules.MoneyS5ConnectorModule.DataConvertorWizard.DataConvertorForm(
                    Field<MoneyS5ConnectorManager>(page, "connectorManager").Convertor);
                convertor.Show();
                // Choosing rdbNoConvert and pressing Next finishes the pairing without converting
                // data.
                Find<RadioButton>(convertor, "rdbNoConvert").Checked = true;
                Find<Button>(convertor, "btnNext").PerformClick();
                Assert.StartsWith("Proces byl úspěšně dokončen", Find<Label>(convertor, "lblResult").Text);
                convertor.Close();

                // Shown again after the pairing, the page hides the warning and enables all three
                // buttons, export and import included.
                page = designer.Show(MoneyS5Item);
                tools = Find<ToolStrip>(page, "toolStrip1").Items;
                Assert.False(Find<WarningControl>(page, "warningControl").Visible);
                Assert.Equal(new[] { true, true, true }, new[] { tools["tsbExport"].Enabled, tools["tsbImport"].Enabled, tools["tsbConvert"].Enabled });
            }
        }

        [Fact]
        public void MoneyS5_TheWizardWritesCurrenciesToMoneysDatabaseAndImportsItsCurrency()
        {
            MoneyS5Data.Create();
            // GBP is added to the currency table for the same e-shop before the page is set, so
            // the import has it to bring in.
            using (var db = StandIn.Open())
                db.ExecuteNonQuery(CommandType.Text, "INSERT INTO CSW_EObchod_Mena (EShop_ID, Kod, Symbol) VALUES (@e, 'GBP', '£')", new SqlParameter("@e", EShop));
            using (MoneyDesigner designer = new MoneyDesigner())
            {
                Control page = MoneyS5Data.Configure(designer);
                MoneyS5ConnectorManager manager = Field<MoneyS5ConnectorManager>(page, "connectorManager");
                ValidResult valid = manager.GenerateConfig();
                Assert.True(valid.IsValid, string.Join("\n", valid));

                Assert.Equal("Datová výměna byla úspěšně dokončena.", Run(new ExchangeWizard(WizardMode.Export, manager), "cbExportOrders"));
                // A fresh session reads what the export wrote: the CZK row for E-SHOP-1 with the
                // symbol Kč.
                using (var db = StandIn.Open())
                    Assert.Equal("Kč", db.ExecuteScalar(CommandType.Text, "SELECT Symbol FROM CSW_EObchod_Mena WHERE EShop_ID = @e AND Kod = 'CZK'", new SqlParameter("@e", EShop)));

                designer.Answer<HTMLDialog>(dialog => dialog.DialogResult = DialogResult.OK);
                // AssertImported checks the run's text and GBP in the shop's Currency table, then
                // removes the row.
                Currencies.AssertImported("GBP", "£", Run(new ExchangeWizard(WizardMode.Import, manager), "cbImportProducts"));
            }
        }

        [Fact]
        public void MoneyS5_WithoutTheEShopThePageWarnsAndOffersNoExchangeAndTheConfigurationIsRefused()
        {
            using (MoneyDesigner designer = new MoneyDesigner())
            {
                Control page = designer.Show(MoneyS5Item);
                WarningControl warning = Find<WarningControl>(page, "warningControl");
                // While no e-shop is set, the warning is visible and export and import stay
                // disabled.
                Assert.True(warning.Visible);
                Assert.Equal("Chybí základní údaje propojení", warning.Caption);
                Assert.False(Find<ToolStrip>(page, "toolStrip1").Items["tsbExport"].Enabled);
                Assert.False(Find<ToolStrip>(page, "toolStrip1").Items["tsbImport"].Enabled);
                Assert.Single(Find<WarningPanel>(page, "wpMoneyS5Warning").Items);
                // GenerateConfig's result is enumerated as messages, and it must contain the one
                // about the missing e-shop.
                Assert.Contains("Není nastaven eShop pro datovou výměnu v DB Money S5.", Field<MoneyS5ConnectorManager>(page, "connectorManager").GenerateConfig());
            }
        }

        /// <summary>
        /// Money S3's files: its program, its data folder with the agenda AG1 (configuration, in its
        /// table form, with
        /// the e-shop connector 1 "Obchod" whose basic price list is ZKL, the price lists ZKL and VO,
        /// the storeroom HL, the year 2024) and the XML folders of its e-shop connector (Money's
        /// currency EUR to import).
        /// </summary>
        sealed class MoneyS3Data : System.IDisposable
        {
            /// <summary>
            /// Each instance gets its own GUID-named folder, which Dispose deletes with everything
            /// in it.
            /// </summary>
            readonly string dir = Path.Combine(Path.GetTempPath(), "inshop-money-s3-" + System.Guid.NewGuid().ToString("N"));

            public MoneyS3Data()
            {
                // The program and the DAT file are written empty; the rows the page shows come
                // from the .txt files beside them.
                Write("Money/MonS3.exe", "");
                Write("Data/AG1/Money.dat", "");
                // Tab-separated rows of section, variable, type and value. They hold the agenda's
                // name and, in section iMoney1, the shop id 1, the shop's name and its basic price
                // list ZKL.
                Write("Data/AG1/Money.dat.txt", "Section1\tVariable\tTypeVar\tValue\nAgenda\tname\t0\tAgenda 1\n"
                    + "iMoney1\tshopid\t1\t1\niMoney1\tshopname\t0\tObchod\niMoney1\tpricelists\t0\tZKL\n");
                // Price lists ZKL and VO, each with a code and a name; the tests map VO.
                Write("Data/AG1/Ceniky.dat.txt", "Zkrat\tNazev\nZKL\tZákladní\nVO\tVelkoobchod\n");
                Write("Data/AG1/Sklady.dat.txt", "Zkrat\tNazev\nHL\tHlavní\n");
                // An empty year folder inside the agenda; its name is what cmbYear offers.
                Directory.CreateDirectory(Path.Combine(dir, "Data/AG1/2024"));
                // The out-folder's Meny.xml holds the one EUR entry that the import reads.
                Write("Xml/out/Meny.xml", "<MoneyData><SeznamMen><Mena><Kod>EUR</Kod><Symbol>€</Symbol></Mena></SeznamMen></MoneyData>");
                // Target must exist before the export writes into it.
                Directory.CreateDirectory(Target);
            }

            public string Target { get { return Path.Combine(dir, "Xml", "in"); } }

            void Write(string name, string text)
            {
                string file = Path.Combine(dir, name);
                // Parent folders are created first, so any nested name can be written in one call.
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, text);
            }

            /// <summary>
            /// The page as the user sets it: the program chosen in the finder (none is stored yet),
            /// the data and XML folders saved, then the agenda's year chosen again and saved.
            /// </summary>
            public Control Configure(MoneyDesigner designer)
            {
                // Registered before Show because the finder opens when the page is shown. It is
                // answered with the path of the empty MonS3.exe and OK.
                designer.Answer<MoneyFinderForm>(finder =>
                {
                    finder.MoneyAppPath = Path.Combine(dir, "Money", "MonS3.exe");
                    finder.DialogResult = DialogResult.OK;
                });
                Control page = designer.Show(MoneyS3Item);
                Find<TextBox>(page, "tbxDataPath").Text = Path.Combine(dir, "Data");
                Find<TextBox>(page, "tbxSourceDataLocation").Text = Path.Combine(dir, "Xml", "out");
                Find<TextBox>(page, "tbxTargetDataLocation").Text = Target;
                // The first save stores the folders. The page is shown again so that it reads the
                // agenda from the data folder.
                Click(page, "btnSaveChanges");
                page = designer.Show(MoneyS3Item);
                ComboBox years = Find<ComboBox>(page, "cmbYear");
                // Setting -1 and then 0 raises a selection change even when index 0 was already
                // selected, so the year counts as chosen before the second save.
                years.SelectedIndex = -1;
                years.SelectedIndex = 0;
                Click(page, "btnSaveChanges");
                return page;
            }

            public void Dispose()
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Money S5's database (its stand-in, made anew on the tests' database) with the e-shop
        /// E-SHOP-1 "Obchod" and its code lists.
        /// </summary>
        static class MoneyS5Data
        {
            public static void Create()
            {
                using (var db = StandIn.Open())
                {
                    // The script is read from the output folder and run as one batch. Then the
                    // e-shop and five code-list rows are inserted, all keyed by E-SHOP-1.
                    db.ExecuteNonQuery(CommandType.Text, File.ReadAllText(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "AccountingConnectors", "MoneyDatabase.sql")));
                    db.ExecuteNonQuery(CommandType.Text, "INSERT INTO MoneyStandIn_EObchod VALUES (@e, 'Obchod');"
                        + " INSERT INTO MoneyStandIn_Ciselnik VALUES ('Cenik', @e, 'C1', 'PC'), ('SazbaDPH', @e, 'D21', '21'), ('Doprava', @e, 'T1', 'PPL'),"
                        + " ('Platba', @e, 'P1', 'DOB'), ('Jazyk', @e, 'J1', 'CZ')", new SqlParameter("@e", EShop));
                }
            }

            /// <summary>
            /// The page as the user sets it: the database's connection, its test, the e-shop it
            /// offers, saved.
            /// </summary>
            public static Control Configure(MoneyDesigner designer)
            {
                // Splits the test's own connection string into keys. Host, Username, Password and
                // Database must all be present, because the builder's indexer throws for a missing
                // key.
                System.Data.Common.DbConnectionStringBuilder database = new System.Data.Common.DbConnectionStringBuilder { ConnectionString = StandIn.ConnectionString };
                Control page = designer.Show(MoneyS5Item);
                Find<AVLabeledEdit>(page, "tbServerName").Text = (string)database["Host"];
                Find<RadioButton>(page, "rbSQL").Checked = true;
                Find<AVLabeledEdit>(page, "tbUID").Text = (string)database["Username"];
                Find<AVLabeledEdit>(page, "tbPassword").Text = (string)database["Password"];
                Find<AVLabeledEdit>(page, "tbDatabase").Text = (string)database["Database"];
                // The test button is clicked and pending messages are pumped before saving, so the
                // e-shop the database offers is loaded when btnSaveChanges runs.
                Find<Button>(page, "btnTestJetsoftMoney").PerformClick();
                Application.DoEvents();
                Click(page, "btnSaveChanges");
                return page;
            }
        }

        static class Currencies
        {
            /// <summary>
            /// The import ended well and the currency is in the shop's database (written by the
            /// exchange's own session); it is removed.
            /// </summary>
            public static void AssertImported(string code, string symbol, string result)
            {
                using (var db = StandIn.Open())
                {
                    // try/finally removes the rows even when an assertion fails, so a failed test
                    // does not leave the currency behind for the next one.
                    try
                    {
                        Assert.Equal("Datová výměna byla úspěšně dokončena.", result);
                        Assert.Equal(symbol, db.ExecuteScalar(CommandType.Text, "SELECT strSymbol FROM Currency WHERE strCode = @code", new SqlParameter("@code", code)));
                    }
                    finally
                    {
                        // Removes the currency, the ISObject row whose external ID is that code
                        // with object type 14, and every SVR_Garbage row whose key starts with
                        // ES_EXPORT_.
                        db.ExecuteNonQuery(CommandType.Text, "DELETE FROM Currency WHERE strCode = @code; DELETE FROM ISObject WHERE strExternalID = @code AND intIDISObjectType = 14; DELETE FROM SVR_Garbage WHERE strKey LIKE 'ES_EXPORT_%'",
                            new SqlParameter("@code", code));
                    }
                }
            }
        }
    }
}
