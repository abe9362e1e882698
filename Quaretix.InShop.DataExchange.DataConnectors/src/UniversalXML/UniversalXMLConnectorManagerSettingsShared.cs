/*
 * Stores the settings common to all universal XML connections in one settings group through
 * SqlSettingsProvider. These are the active configuration identity, defaulting to Default, and the
 * ShowConfirmChangeES flag, defaulting to true.
 */
using System.Configuration;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Configurations.Designer;


namespace Quaretix.InShop.DataExchange.DataConnectors.UniversalXML
{
    [SettingsProvider(typeof(Quaretix.inShop.DatabaseLayer.DBEngine.SqlSettingsProvider))]
    [SettingsGroupName(SettingsGroupName)]
    public class UniversalXMLConnectorManagerSettingsShared : DataConnectorSettings
    {
        public const string SettingsGroupName="Modules.EconomicsSystems.UniXMLConnectorModule";

        /// <summary>
        /// Its value chooses which individual settings UniversalXMLConnectorManagerSettings loads.
        /// </summary>
        [UserScopedSettingAttribute]
        [DefaultSettingValueAttribute("Default")]
        public string ConfigIdentityName
        {
            get { return (string)this["ConfigIdentityName"]; }
            set { this["ConfigIdentityName"] = value; }
        }

        [UserScopedSettingAttribute]
        [DefaultSettingValueAttribute("true")]
        public bool ShowConfirmChangeES
        {
            get { return (bool)this["ShowConfirmChangeES"]; }
            set { this["ShowConfirmChangeES"] = value; }
        }
    }
}
