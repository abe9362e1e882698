/*
 * Checks the EET settings page in the Designer. The page starts inactive, is filled in and saved,
 * and after that the module offers an EETOrderTab for orders and the provider read back from the
 * database holds the saved values. A page shown again after the module's instance is disposed
 * displays those values once more.
 */
using System.Data;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.Modules.EETSettings;
using Xunit;

namespace Quaretix.InShop.Tests.EET
{
    /// <summary>
    /// The EET module's settings page (tree item 7700001) as the Designer shows it, on the stand-in.
    /// </summary>
    [Xunit.Collection("WinForms")]
    public class EETSettingsTests
    {
        [Fact]
        public void SettingsPage_SavesTheProvidersSettings_ShowsThemAgainAndTurnsTheOrderTabOn()
        {
            using (MainForm window = EETDesigner.Open())
            using (window.BusinessCore.DBEngineMod)
            {
                EETSettingsModule module = EETDesigner.Module(window);
                Control page = EETDesigner.Show(window, CZEETControl.SettingsItemID);
                Assert.False(EETDesigner.Find<CheckBox>(page, "chbActive").Checked);
                // Before saving, getItemEditorTab returns null for Order, so an order's editor has
                // no EET tab while EET is inactive.
                Assert.Null(module.getItemEditorTab(typeof(Order), null));

                EETDesigner.Find<CheckBox>(page, "chbActive").Checked = true;
                EETDesigner.Find<CheckBox>(page, "chbTestMode").Checked = true;
                EETDesigner.Find<TextBox>(page, "tbDIC").Text = "CZ12345678";
                EETDesigner.Find<TextBox>(page, "tbPokladna").Text = "WEB-1";
                EETDesigner.Find<TextBox>(page, "tbIDProvozovna").Text = "11";
                // The checks that follow depend on this save: the module's tab for orders and the
                // provider stored under CZEETControl.ProviderCode.
                EETDesigner.Find<Button>(page, "btnSave").PerformClick();

                // the module is told: an order's editor gets the EET tab now
                Assert.IsType<EETOrderTab>(module.getItemEditorTab(typeof(Order), null));
                // The provider is loaded anew through the core instead of being taken from the
                // page, so its values come from what was saved.
                EetProvider provider = new EetProvider(window.BusinessCore, CZEETControl.ProviderCode);
                Assert.True(provider.Active);
                Assert.True(provider.IsTest);
                Assert.Equal("WEB-1", provider.Pokladna);

                // After DisposingInstance, the values on the page shown next are expected to come
                // from the saved settings and not from the old controls.
                module.DisposingInstance();
                page = EETDesigner.Show(window, CZEETControl.SettingsItemID);
                Assert.True(EETDesigner.Find<CheckBox>(page, "chbActive").Checked);
                Assert.True(EETDesigner.Find<CheckBox>(page, "chbTestMode").Checked);
                // The playground box was never checked and is expected to stay off.
                Assert.False(EETDesigner.Find<CheckBox>(page, "chbIsPlayground").Checked);
                Assert.Equal("CZ12345678", EETDesigner.Find<TextBox>(page, "tbDIC").Text);
                Assert.Equal("11", EETDesigner.Find<TextBox>(page, "tbIDProvozovna").Text);
            }
        }
    }
}
