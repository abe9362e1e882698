/*
 * Gives export settings a profile name so that ProfileHelper can store the named set as one XML
 * element and rebuild it later through the XmlNode constructor.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Quaretix.InShop.Misc.General;


namespace Quaretix.InShop.Designer.Modules.Exchange
{
    public class ExportProfile: ExportData
    {

        public string ProfileName
        {
            get; 
            set; 
        }

        public ExportProfile(XmlNode node)
        {
            LoadFromXml(node);
        }

        public ExportProfile(ExportData exportData)
        {
            // ProfileName is not copied here and stays null until the caller assigns it.
            exportData.CopyTo(this);
        }

        public override void ToXml(XmlNode node)
        {
            base.ToXml(node);

            // The name is written after the base fields, as a child element of the same node.
            AppendNode(node, "ProfileName", ProfileName);
        }


        public override void LoadFromXml(XmlNode rootNode)
        {
            base.LoadFromXml(rootNode);

            ProfileName = StaticFunctions.GetNodeValue(rootNode, "ProfileName");
        }


    }
}
