/*
 * Pairs an InShop UID with an external UID and stores both as the InshopUID and ExternalUID
 * attributes of an XML node.
 */
using System;
using System.Xml;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.BusinessLayer
{
  [Serializable]
  public class ISObjectMapping
  {
    public string InshopUID { get; set; }
    public string ExternalUID { get; set; }

    public ISObjectMapping()
    { }

    /// <summary>
    /// Copies both UIDs from source, which must not be null.
    /// </summary>
    public ISObjectMapping(ISObjectMapping source)
    {
      InshopUID = source.InshopUID;
      ExternalUID = source.ExternalUID;
    }

    public ISObjectMapping(XmlNode node)
    {
      InshopUID = StaticFunctions.GetAttributeValue(node, "InshopUID");
      ExternalUID = StaticFunctions.GetAttributeValue(node, "ExternalUID");
    }

    public void SaveToXml(XmlNode node)
    {
      StaticFunctions.SetAttributeValue(node, "InshopUID", InshopUID);
      StaticFunctions.SetAttributeValue(node, "ExternalUID", ExternalUID);
    }
  }
}
