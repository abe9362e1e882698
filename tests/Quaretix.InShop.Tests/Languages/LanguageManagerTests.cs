/*
 * Tests LanguageManager against the Czech folder. Loading must find exactly one language,
 * selecting a language ignores the case of its code, GetString resolves table names given in
 * several forms, and LocalizeControl sets the texts of a form's button fields.
 */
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

            // Assert.Single fails if the folder offers any other language besides Czech.
            LanguageInfo czech = Assert.Single(languageManager.AvailableLanguages);
            Assert.Equal("cs-CZ", czech.LanguageCode);
            // The mixed-case "CS-cz" still selects cs-CZ, so codes are compared without regard to
            // case.
            Assert.True(languageManager.SelectLanguage("CS-cz"));
            Assert.Equal("Čeština", languageManager.SelectedLanguage.LanguageName);
        }

        [Fact]
        public void GetsTextsByTableAndKey()
        {
            LanguageManager languageManager = CzechLanguageFolder.CreateManager();

            // callers name a table as its class, or without "Table"/"TextTable"; keys in any case
            Assert.Equal("Přenos selhal", languageManager.GetString("ExchangesTable", "LOGPROTOCOLVIEWER.transferstatus_failed"));
            Assert.Equal("XML feedy", languageManager.GetString("XMLFeeds", "ModuleControl.tpMain"));
        }

        [Fact]
        public void LocalizesAFormFromItsTable()
        {
            LanguageManager languageManager = CzechLanguageFolder.CreateManager();
            using (ExchangeSchemaSetuperForm form = new ExchangeSchemaSetuperForm())
            {
                // The form is localized from the table named "Exchanges". The asserts read back
                // the two button fields it exposes.
                languageManager.LocalizeControl("Exchanges", form);

                Assert.Equal("Zavřít", form.btnClose.Text);
                Assert.Equal("Uložit a zavřít", form.btnSave.Text);
            }
        }

        /// <summary>
        /// Inside this test class the name refers to this nested form, which has only the two
        /// public buttons the asserts read.
        /// </summary>
        private class ExchangeSchemaSetuperForm : Form
        {
            public Button btnClose = new Button();
            public Button btnSave = new Button();
        }
    }
}
