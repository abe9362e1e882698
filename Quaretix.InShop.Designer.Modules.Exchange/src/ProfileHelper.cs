/*
 * Keeps named export and catalog-import profiles as XML strings in the SQL configuration. Export
 * profiles sit in the Export.Profiles section, keyed by export name, and catalog-import profiles
 * sit in Import.Profiles under the fixed key FullCatalog. Loading parses the stored string and
 * builds one profile for each child of the root element. Saving loads the current list, removes a
 * profile with the same name, appends the new one, writes the whole XML back and calls
 * ApplyChanges. The existence checks compare names without regard to case, while saving matches
 * them exactly.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using Quaretix.InShop.BusinessLayer;


namespace Quaretix.InShop.Designer.Modules.Exchange
{
    public class ProfileHelper
    {
        private const string EXPORT_PROFILES = "Export.Profiles";
        private const string IMPORT_PROFILES = "Import.Profiles";

        /// <summary>
        /// This shortcut uses the global infrastructure, and the save and check methods load
        /// through these overloads.
        /// </summary>
        public static System.Collections.Generic.List<ExportProfile> LoadExportProfiles(string exportName)
        {
            return LoadExportProfiles(InstanceInfo.Infrastructure, exportName);
        }
        public static System.Collections.Generic.List<ImportCatalogProfile> LoadImportCatalogProfiles()
        {
            return LoadImportCatalogProfiles(InstanceInfo.Infrastructure);
        }

        public static System.Collections.Generic.List<ExportProfile> LoadExportProfiles(DesignerInfrastructure infrastructure, string exportName)
        {
            System.Collections.Generic.List<ExportProfile> list = new System.Collections.Generic.List<ExportProfile>();

            string xml = infrastructure.SQLConfig.ReadString(EXPORT_PROFILES, exportName);
            // A missing or empty value gives an empty list instead of an error.
            if (string.IsNullOrEmpty(xml))
                return list;

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);

            // The root element has to be the first node. That holds for strings written by
            // SaveExportProfiles, since no XML declaration is added, so
            // <ExportProfiles><ExportProfile>…</ExportProfile></ExportProfiles> yields one
            // profile.
            foreach (XmlNode node in doc.ChildNodes[0].ChildNodes)
            {
                ExportProfile exportProfile = new ExportProfile(node);
                list.Add(exportProfile);
            }

            return list;
        }

        public static System.Collections.Generic.List<ImportCatalogProfile> LoadImportCatalogProfiles(DesignerInfrastructure infrastructure)
        {
            System.Collections.Generic.List<ImportCatalogProfile> list = new System.Collections.Generic.List<ImportCatalogProfile>();

            string xml = infrastructure.SQLConfig.ReadString(IMPORT_PROFILES, "FullCatalog");
            if (string.IsNullOrEmpty(xml))
                return list;

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);

            // This relies on the same first-node rule as the export loader, matching the layout
            // written by SaveImportProfiles.
            foreach (XmlNode node in doc.ChildNodes[0].ChildNodes)
            {
                ImportCatalogProfile exportProfile = new ImportCatalogProfile(node);
                list.Add(exportProfile);
            }

            return list;
        }

        public static void SaveExportProfile(ExportProfile profile, string exportName)
        {
            System.Collections.Generic.List<ExportProfile> profiles = LoadExportProfiles(exportName);

            // Names must match exactly here, so "Daily" and "daily" are kept as two profiles,
            // while the existence checks treat them as the same name.
            ExportProfile exportData = profiles.Find(item => item.ProfileName == profile.ProfileName);
            if (exportData != null)
                profiles.Remove(exportData);

            // The saved profile goes to the end of the list, so the stored order follows the order
            // in which profiles were last saved.
            profiles.Add(profile);

            SaveExportProfiles(profiles, exportName);
        }


        private static void SaveExportProfiles(System.Collections.Generic.List<ExportProfile> profiles, string exportName)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode rootNode = doc.CreateElement("ExportProfiles");
            doc.AppendChild(rootNode);

            foreach (ExportProfile profile in profiles)
            {
                XmlNode node = doc.CreateElement("ExportProfile");
                rootNode.AppendChild(node);

                profile.ToXml(node);
            }

            // The whole list replaces the previous value under the export name in a single write,
            // followed by ApplyChanges.
            InstanceInfo.Infrastructure.SQLConfig.WriteValue(EXPORT_PROFILES, exportName, doc.OuterXml);
            InstanceInfo.Infrastructure.SQLConfig.ApplyChanges();
        }

        public static void SaveImportCatalogProfile(ImportCatalogProfile profile)
        {
            System.Collections.Generic.List<ImportCatalogProfile> profiles = LoadImportCatalogProfiles();

            ImportCatalogProfile exportData = profiles.Find(item => item.ProfileName == profile.ProfileName);
            if (exportData != null)
                profiles.Remove(exportData);

            profiles.Add(profile);

            // Import profiles always live under FullCatalog, which is the key
            // LoadImportCatalogProfiles reads.
            SaveImportProfiles(profiles, "FullCatalog");
        }


        private static void SaveImportProfiles(System.Collections.Generic.List<ImportCatalogProfile> profiles, string importName)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode rootNode = doc.CreateElement("ImportCatalogProfiles");
            doc.AppendChild(rootNode);

            foreach (ImportCatalogProfile profile in profiles)
            {
                XmlNode node = doc.CreateElement("ImportCatalogProfile");
                rootNode.AppendChild(node);

                profile.SaveToXml(node);
            }

            InstanceInfo.Infrastructure.SQLConfig.WriteValue(IMPORT_PROFILES, importName, doc.OuterXml);
            InstanceInfo.Infrastructure.SQLConfig.ApplyChanges();
        }

        public static bool CheckExportProfileExists(string profileName, string exportName)
        {
            System.Collections.Generic.List<ExportProfile> profiles = LoadExportProfiles(exportName);

            // The comparison ignores case, so looking up "Daily" finds a stored "DAILY".
            ExportProfile exportData = profiles.Find(item => string.Compare(item.ProfileName, profileName, true) == 0);
            if (exportData != null)
                return true;

            return false;
        }
        public static bool CheckImportCatalogProfileExists(string profileName)
        {
            System.Collections.Generic.List<ImportCatalogProfile> profiles = LoadImportCatalogProfiles();

            ImportCatalogProfile exportData = profiles.Find(item => string.Compare(item.ProfileName, profileName, true) == 0);
            if (exportData != null)
                return true;

            return false;
        }

    }
}
