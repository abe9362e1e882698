using System.Collections.Specialized;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Tests.Languages;
using Xunit;

namespace Quaretix.InShop.Tests.Designer
{
    // WinForms under Mono (libgdiplus/pango) crashes when forms are made on two threads at once
    [Collection("WinForms")]
    public class DesignerStartTests
    {
        [Fact]
        public void StartsAndShowsTheMainWindow()
        {
            NameValueCollection settings = new NameValueCollection { { "LanguageFolder", CzechLanguageFolder.Path }, { "Language", "cs-CZ" } };
            using (MainForm window = Program.CreateMainWindow(settings))
            {
                window.Show();

                Assert.True(window.Visible);
                Assert.Equal("Quaretix inShop Manager 5.0", window.Text);
            }
        }
    }
}
