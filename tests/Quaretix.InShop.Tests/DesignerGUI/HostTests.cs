using System;
using System.Collections.Generic;
using System.IO;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Tests.Database;
using Quaretix.InShop.Tests.Designer;
using Xunit;

namespace Quaretix.InShop.Tests.DesignerGUI
{
    // modules and FormPlacementManager make WinForms controls (see DesignerStartTests)
    [Xunit.Collection("WinForms")]
    public class HostTests
    {
        [Fact]
        public void InterModuleCalls_ReachAModulesMethodByNameOrGuidAndItsOverloadByArgumentCount()
        {
            List<IDesignerModule> modules = new List<IDesignerModule> { new TestModule() };
            InterModuleMethodInvoker invoker = new InterModuleMethodInvoker(modules);

            Assert.Equal("ab", invoker.InvokeModuleMethod("TestModule", "Echo", "ab"));
            Assert.Equal("ababab", invoker.InvokeModuleMethod(TestModule.ID, "Echo", "ab", 3));
            // a module or method that is not there: nothing is called
            Assert.Null(invoker.InvokeModuleMethod("Exchange", "UploadStore"));
            Assert.Null(invoker.InvokeModuleMethod("TestModule", "Refresh"));
            Assert.Null(invoker.InvokeModuleMethod(InterModuleMethodInvoker.ModuleBroadcast, "Echo", "ab"));
            // with createInstance the module gets its instance first
            Assert.Null(modules[0].ClientInstance);
            invoker.InvokeModuleMethod("TestModule", true, "Echo", "ab");
            Assert.NotNull(modules[0].ClientInstance);
        }

        [Fact]
        public void SQLConfig_KeepsTheAppliedValuesInTheDatabase()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                SQLConfig config = new SQLConfig(core.DBEngineMod);
                config.LoadConfig();
                config.WriteValue("core.Settings", "ActiveLanguage", 1);
                config.WriteValue("Modules.Test", "Flag", true);
                config.ApplyChanges();
                config.WriteValue("Modules.Test", "NotApplied", "x");

                SQLConfig read = new SQLConfig(core.DBEngineMod);
                read.LoadConfig();
                Assert.Equal(1, read.ReadInteger("core.Settings", "ActiveLanguage"));
                Assert.True(read.ReadBoolean("Modules.Test", "Flag"));
                Assert.False(read.ValueExists("Modules.Test", "NotApplied"));
                Assert.Equal(string.Empty, read.ReadString("Modules.Test", "NotApplied"));
                Assert.ThrowsAny<Exception>(() => read.ReadInteger("Modules.Test", "NotApplied"));
            }
        }

        [Fact]
        public void IsAccessGranted_AsksTheUsersRightsForAnyOfTheFunctionClasses()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                DesignerInfrastructure infrastructure = new DesignerInfrastructure(core, null, new DesignerPaths("", "", "", Path.GetTempPath(), ""),
                    new ConfigManager(), 1, new List<IDesignerModule>());
                Assert.True(infrastructure.IsAccessGranted("MANAGER.SETTING|MANAGER.SETTING.CHANGE"));

                core.DBEngineMod.ExecuteNonQuery(System.Data.CommandType.Text,
                    "UPDATE Rights SET bitRight = false WHERE intIDFunctionClass IN (SELECT intIDFunctionClass FROM FunctionClass WHERE strShortName LIKE 'MANAGER.SETTING%')");
                Assert.False(infrastructure.IsAccessGranted("MANAGER.SETTING|MANAGER.SETTING.CHANGE"));
                Assert.True(infrastructure.IsAccessGranted("MANAGER.SETTING|MANAGER.ORDERS"));
            }
        }

        [Fact]
        public void ShopInfo_TakesTheWebServiceAddressFromTheConfiguration()
        {
            ConfigManager config = new ConfigManager();
            config.LoadConfig(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "config.xml"));
            config.WriteValue("Shop.Connection.2", "WWWAddress", "https://127.0.0.1:8443/");
            config.WriteValue("Shop.Connection.2", "HTTPSIsEnabled", "1");

            Assert.Equal("http://127.0.0.1/inshop/webservices/exchange.asmx", new ShopInfo(config, 1).getWebServiceUrl("exchange.asmx"));
            Assert.Equal("https://127.0.0.1:8443/inshop/webservices/catalogue.asmx", new ShopInfo(config, 2).getWebServiceUrl("catalogue.asmx"));
        }

        [Fact]
        public void FormPlacementManager_ReadsBackTheValuesAndPropertiesItSaved()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            FormPlacementManager saving = new FormPlacementManager(file, 1);
            saving.saveProperty(null, "Catalogue", "LastOpenedCategory", 12);
            System.Windows.Forms.Control panel = new System.Windows.Forms.Panel { Width = 123 };
            saving.LoadProperties(panel, "", new[] { "Width", "Visible" });
            saving.SaveProperties(panel, "");

            FormPlacementManager loading = new FormPlacementManager(file, 1);
            Assert.Equal(12, loading.loadProperty(null, "Catalogue", "LastOpenedCategory"));
            Assert.Null(loading.loadProperty(null, "Catalogue", "LastEditedProduct"));
            System.Windows.Forms.Control other = new System.Windows.Forms.Panel();
            loading.LoadProperties(other, "", new[] { "Width" });
            Assert.Equal(123, other.Width);
            File.Delete(file);
        }
    }
}
