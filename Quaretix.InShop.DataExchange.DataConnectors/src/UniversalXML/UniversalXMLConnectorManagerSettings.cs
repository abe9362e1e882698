/*
 * Splits the universal XML connector's user settings into a shared part and an individual part
 * chosen by configuration identity. UniversalXMLConnectorManagerSettings loads the shared settings
 * first and reads ConfigIdentityName from them. It then publishes that identity through the static
 * UniversalSettingsProvider.SectionNameUniversalIdentity and creates and reloads the individual
 * settings. UniversalSettingsProvider appends the published identity to the settings group name to
 * form its section name.
 */
using System.Configuration;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.inShop.DatabaseLayer.DBEngine;

namespace Quaretix.InShop.DataExchange.DataConnectors.UniversalXML
{
    public class UniversalSettingsProvider : Quaretix.inShop.DatabaseLayer.DBEngine.SqlSettingsProvider
    {
        /// <summary>
        /// Static, so it holds one identity for the whole process, and the last ReloadIndividual
        /// sets it.
        /// </summary>
        public static string SectionNameUniversalIdentity;

        public override string GetSectionName(SettingsContext context)
        {
            // A group named Modules.X with identity Default gives the section Modules.X.Default. A
            // null or empty identity uses the bare group name.
            if (string.IsNullOrEmpty(SectionNameUniversalIdentity)) return context["GroupName"].ToString();
            else return context["GroupName"].ToString() + "." + SectionNameUniversalIdentity;
        }
    }

    public class UniversalXMLConnectorManagerSettings
    {
        /// <summary>
        /// The identity the current individual settings were loaded for, compared by the
        /// ConfigIdentityName setter.
        /// </summary>
        private string _individualID;
        private UniversalXMLConnectorManagerSettingsShared _settingsShared = new UniversalXMLConnectorManagerSettingsShared();
        private UniversalXMLConnectorManagerSettingsIndividual _settingsIndividual;

        public UniversalXMLConnectorManagerSettings()
        {
            Reload();
        }

        public string ConfigIdentityName
        {
            get { return _settingsShared.ConfigIdentityName; }
            // The new identity is saved to the shared settings at once. Individual settings are
            // reloaded only when it differs from the loaded identity, so assigning the same value
            // keeps the current object and its unsaved changes.
            set
            {
                _settingsShared.ConfigIdentityName = value;
                SaveShared();
                if (_settingsShared.ConfigIdentityName != _individualID)
                {
                    ReloadIndividual();
                }
            }
        }

        public bool ShowConfirmChangeES
        {
            get { return _settingsShared.ShowConfirmChangeES; }
            set { _settingsShared.ShowConfirmChangeES = value; }
        }

        public UniversalXMLConnectorManagerSettingsShared SharedSettings
        {
            get { return _settingsShared; }
        }

        public UniversalXMLConnectorManagerSettingsIndividual Individual
        {
            get { return _settingsIndividual; }
        }

        public void Reload() 
        {
            ReloadShared();
            // Shared settings load first because ReloadIndividual takes the identity from them.
            ReloadIndividual();
        }

        private void ReloadShared()
        {
            _settingsShared.Reload();
        }

        /// <summary>
        /// The static identity is set before the new settings object is created and reloaded, so a
        /// provider reading it sees this identity.
        /// </summary>
        private void ReloadIndividual()
        {
            _individualID = ConfigIdentityName;
            UniversalSettingsProvider.SectionNameUniversalIdentity = _individualID;
            _settingsIndividual = new UniversalXMLConnectorManagerSettingsIndividual();
            _settingsIndividual.Reload();
        }

        public void Save()
        {
            SaveShared();
            SaveIndividual();
        }

        public void SaveShared()
        {
            _settingsShared.Save();
        }

        public void SaveIndividual()
        {
            _settingsIndividual.Save();
        }

    }
}
