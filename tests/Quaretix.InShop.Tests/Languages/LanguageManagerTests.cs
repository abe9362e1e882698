using System.Windows.Forms;
using Quaretix.InShop.Designer.Languages;
using Xunit;

namespace Quaretix.InShop.Tests.Languages
{
    // WinForms under Mono (libgdiplus/pango) crashes when forms are made on two threads at once
    [Collection("WinForms")]
    public class LanguageManagerTests
    {
        [Fact]
        public void LoadsTheCzechPlugInFromItsFolder()
        {
            LanguageManager languageManager = new LanguageManager { LanguageDirectory = CzechLanguageFolder.Path };
            languageManager.LoadLanguages();

            LanguageInfo czech = Assert.Single(languageManager.AvailableLanguages);
            Assert.Equal("cs-CZ", czech.LanguageCode);
            Assert.NotNull(czech.LanguageFlag);
            Assert.True(languageManager.SelectLanguage("CS-cz"));
            Assert.Equal("Čeština", languageManager.SelectedLanguage.LanguageName);
        }

        [Fact]
        public void GetsTextsByTableAndKey()
        {
            LanguageManager languageManager = CzechLanguageFolder.CreateManager();

            // a table is named as its class, or without "Table"/"TextTable", in any case
            Assert.Equal("Přenos selhal", languageManager.GetString("Exchanges", "logprotocolViewer.transferstatus_failed"));
            Assert.Equal("Přenos selhal", languageManager.GetString("ExchangesTable", "LOGPROTOCOLVIEWER.transferstatus_failed"));
            Assert.Equal("XML feedy", languageManager.GetString("XmlFeeds", "ModuleControl.tpMain"));
            Assert.Equal("Zažádat o aktivaci", languageManager.GetString("ES", "Shared.btnActivate"));
            Assert.Equal("< Zpět", languageManager.GetString("ExternalShops", "Base.btnBack"));
            // the numbered table and the "Normal" table are not in the tree
            Assert.Equal("", languageManager.GetString(73));
            Assert.Equal("", languageManager.GetString("Shared.btnActivate"));
        }

        [Fact]
        public void LocalizesAFormFromItsTable()
        {
            LanguageManager languageManager = CzechLanguageFolder.CreateManager();
            using (ExchangeSchemaSetuperForm form = new ExchangeSchemaSetuperForm())
            {
                languageManager.LocalizeControl("Exchanges", form);

                Assert.Equal("Zavřít", form.btnClose.Text);
                Assert.Equal("Uložit a zavřít", form.btnSave.Text);
            }
        }

        private class ExchangeSchemaSetuperForm : Form
        {
            public Button btnClose = new Button();
            public Button btnSave = new Button();
        }
    }
}
