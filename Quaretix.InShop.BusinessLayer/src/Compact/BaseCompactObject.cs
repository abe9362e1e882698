using System;
using System.Collections.Generic;
using System.Xml;
using Quaretix.InShop.Misc.Xml;

namespace Quaretix.InShop.BusinessLayer.Compact
{
	/// <summary>
	/// A business object flattened to its properties (BaseBusinessObject.CreateCompactObject), for
	/// transfer; UpdateObjectByCompact writes it back.
	/// </summary>
	[Serializable]
	public class BaseCompactObject
	{
		/// <summary>
		/// The config name of the object's class.
		/// </summary>
		public string Type;
		/// <summary>
		/// The object's primary key.
		/// </summary>
		public int ID;
		public List<ObjectAttribute> Attributes = new List<ObjectAttribute>();

		/// <summary>
		/// The items as the XML of a collection property, as BasicCollection.LoadFromXml reads it:
		/// an element named collectionName holding one element per item (named by the item's Type,
		/// else itemName) with a child element per attribute. An ISObject reference is an element
		/// with a UniqueID attribute; nested objects and arrays nest the same way.
		/// </summary>
		public static XmlElement ArrayToXML(string collectionName, string itemName, BaseCompactObject[] items)
		{
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement(collectionName);
			doc.AppendChild(root);
			if (items != null)
				foreach (BaseCompactObject item in items)
					if (item != null)
						root.AppendChild(item.ToXml(doc, string.IsNullOrEmpty(item.Type) ? itemName : item.Type));
			return root;
		}

		private XmlElement ToXml(XmlDocument doc, string elementName)
		{
			XmlElement element = doc.CreateElement(elementName);
			ISObjectBaseCompactObject isObject = this as ISObjectBaseCompactObject;
			if (isObject != null && !string.IsNullOrEmpty(isObject.UniqueID))
				element.SetAttribute("UniqueID", isObject.UniqueID);
			foreach (ObjectAttribute attr in Attributes)
			{
				if (attr == null || string.IsNullOrEmpty(attr.Name)) continue;
				BaseCompactObject nested = attr.Value as BaseCompactObject;
				BaseCompactObject[] array = attr.Value as BaseCompactObject[];
				if (nested != null)
					element.AppendChild(nested.ToXml(doc, attr.Name));
				else if (array != null)
					element.AppendChild(doc.ImportNode(ArrayToXML(attr.Name, attr.Name, array), true));
				else
				{
					XmlElement value = doc.CreateElement(attr.Name);
					value.InnerText = XmlFormatter.Format(attr.Value);
					element.AppendChild(value);
				}
			}
			return element;
		}
	}
}
