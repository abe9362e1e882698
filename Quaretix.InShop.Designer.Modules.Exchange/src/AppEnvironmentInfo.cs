using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    /// <summary>
    /// The running program as the exchange compares it with the shop's server: its version.
    /// </summary>
    public class AppEnvironmentInfo
    {
        /// <summary>
        /// The version of the program ("major.minor.build.revision").
        /// </summary>
        public string ProductVersion { get; private set; }

        public static AppEnvironmentInfo Get(DesignerInfrastructure infrastructure)
        {
            return new AppEnvironmentInfo { ProductVersion = Application.ProductVersion };
        }
    }
}
