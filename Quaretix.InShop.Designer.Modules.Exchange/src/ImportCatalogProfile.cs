/*
 * Gives catalog import settings a profile name that is read from and written to a ProfileName
 * child element next to the base settings. ProfileHelper keeps a list of these under one
 * configuration key.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Quaretix.InShop.Misc.General;


namespace Quaretix.InShop.Designer.Modules.Exchange
{
    public class ImportCatalogProfile: ImportCatalogData
    {
        public string ProfileName
        {
            get;
            set;
        }

        public ImportCatalogProfile(XmlNode node)
        {
            LoadFromXml(node);
        }

        public ImportCatalogProfile(ImportCatalogData source, string profileName)
        {
            source.CopyTo(this);
            // The name is assigned after CopyTo, so the profile always ends up with the name
            // passed in.
            ProfileName = profileName;
        }


        public override void LoadFromXml(XmlNode rootNode)
        {
            base.LoadFromXml(rootNode);

            ProfileName = StaticFunctions.GetNodeValue(rootNode, "ProfileName");
        }

        public override void SaveToXml(XmlNode node)
        {
            base.SaveToXml(node);

            DatasetImportSetting.AppendNode(node, "ProfileName", ProfileName);
        }
    }
}
