/*
 * Checks DesignerInfrastructure.IsAccessGranted against the rights of the user logged in by
 * StandIn.Login: a list of function classes joined by "|" is granted when the user holds any one
 * of them. The infrastructure is built with the temporary folder as its only non-empty path and
 * with no modules.
 */
using System.Collections.Generic;
using System.IO;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Tests.Database;
using Xunit;

namespace Quaretix.InShop.Tests.DesignerGUI
{
    // the infrastructure makes WinForms controls (see DesignerStartTests)
    [Xunit.Collection("WinForms")]
    public class HostTests
    {
        [Fact]
        public void IsAccessGranted_AsksTheUsersRightsForAnyOfTheFunctionClasses()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                DesignerInfrastructure infrastructure = new DesignerInfrastructure(core, null, new DesignerPaths("", "", "", Path.GetTempPath(), ""),
                    new ConfigManager(), 1, new List<IDesignerModule>());
                Assert.True(infrastructure.IsAccessGranted("MANAGER.SETTING|MANAGER.SETTING.CHANGE"));

                // Revoking every right whose function class starts with MANAGER.SETTING fails the
                // first list, while the second still passes through MANAGER.ORDERS; because the
                // rights change after the infrastructure was built, this also shows they are read
                // when asked.
                core.DBEngineMod.ExecuteNonQuery(System.Data.CommandType.Text,
                    "UPDATE Rights SET bitRight = false WHERE intIDFunctionClass IN (SELECT intIDFunctionClass FROM FunctionClass WHERE strShortName LIKE 'MANAGER.SETTING%')");
                Assert.False(infrastructure.IsAccessGranted("MANAGER.SETTING|MANAGER.SETTING.CHANGE"));
                Assert.True(infrastructure.IsAccessGranted("MANAGER.SETTING|MANAGER.ORDERS"));
            }
        }
    }
}
