/*
 * A list of UID mappings that translates external UIDs to InShop UIDs and reads and writes its
 * entries as "mapping" child elements. The lookup table is built the first time GetInshopUID runs.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.BusinessLayer
{
  [Serializable]
  public class ISObjectMappingList : List<ISObjectMapping>
  {
    /// <summary>
    /// External UID to InShop UID, ignoring case; built once and not rebuilt when items are added
    /// or removed later.
    /// </summary>
    Dictionary<string, string> _tableByExternalID;

    void EnsureTableByExternalID()
    {
      if (_tableByExternalID == null) fillTableByExternalID();
    }

    private void fillTableByExternalID()
    {
      Dictionary<string, string> retVal = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
      foreach (ISObjectMapping mapping in this)
      {
        // When two mappings share an external UID, the first one in the list wins.
        if (!retVal.ContainsKey(mapping.ExternalUID))
          retVal.Add(mapping.ExternalUID, mapping.InshopUID);
      }
      _tableByExternalID = retVal;
    }

    public string GetInshopUID(string externalUID)
    {
      EnsureTableByExternalID();
      string retVal = string.Empty;
      // An unmapped UID gives an empty string, or the UID itself when ReturnsExternalWhenMissing
      // is set.
      if (!_tableByExternalID.TryGetValue(externalUID, out retVal))
      {
        if (ReturnsExternalWhenMissing) return externalUID;
        retVal = string.Empty;
      }
      return retVal;
    }

    public bool ReturnsExternalWhenMissing { get; set; } = false;

    public ISObjectMappingList()
    { }

    public ISObjectMappingList(XmlNode node)
    {
      LoadFromXml(node);
    }

    public void CopyTo(ISObjectMappingList target)
    {
      // The target is emptied first and then filled with new ISObjectMapping instances built from
      // each source item.
      target.Clear();
      foreach(ISObjectMapping omap in this)
      {
        ISObjectMapping copyOMap = new ISObjectMapping(omap);
        target.Add(copyOMap);
      }
    }

    private void LoadFromXml(XmlNode node)
    {
      XmlNodeList nodes = node.SelectNodes("mapping");
      foreach (XmlNode n in nodes)
      {
        ISObjectMapping mapping = new ISObjectMapping(n);
        Add(mapping);
      }
    }

    public void SaveToXml(XmlNode node)
    {
      foreach (ISObjectMapping m in this)
      {
        XmlNode mapNode = node.OwnerDocument.CreateElement("mapping");
        node.AppendChild(mapNode);

        m.SaveToXml(mapNode);
      }
    }
  }
}
