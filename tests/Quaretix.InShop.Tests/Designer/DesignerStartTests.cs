using System.Collections.Specialized;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Tests.Database;
using Quaretix.InShop.Tests.Languages;
using Xunit;

namespace Quaretix.InShop.Tests.Designer
{
    // WinForms under Mono (libgdiplus/pango) crashes when forms are made on two threads at once
    [Collection("WinForms")]
    public class DesignerStartTests
    {
        [Fact]
        public void StartsLogsInAndShowsTheMainWindow()
        {
            NameValueCollection settings = StandIn.Settings;
            settings.Add("LanguageFolder", CzechLanguageFolder.Path);
            settings.Add("Language", "cs-CZ");
            using (MainForm window = Program.CreateMainWindow(settings))
            using (window.BusinessCore.DBEngineMod)
            {
                window.Show();

                Assert.True(window.Visible);
                Assert.Equal("Quaretix inShop Manager 5.0", window.Text);
                Assert.Equal("admin", window.BusinessCore.UserSession.UserAccount.Username);
                Assert.Equal("Server", window.BusinessCore.UserSession.UserNest.TextID);
                Assert.True(window.BusinessCore.ActiveLanguage.IsDefault);
            }
        }
    }
}
