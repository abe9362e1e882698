using System;
using System.Xml;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    /// <summary>
    /// How a field of an exchange template (an element under a template's node) maps to a property
    /// of the imported object: its path of element names below the template's node, and its type.
    /// </summary>
    public static class csvmapping
    {
        /// <summary>
        /// prefix and the names of the elements from the template's node (the element under the
        /// templates' root, not included) down to node, joined by dots ("ProductBase.Name").
        /// </summary>
        public static string GetPropertyName(string prefix, XmlNode node)
        {
            string path = string.Empty;
            while (node != null && node.ParentNode != null && node.ParentNode != node.OwnerDocument.DocumentElement
                && node.ParentNode.NodeType == XmlNodeType.Element)
            {
                path = path.Length == 0 ? node.Name : node.Name + "." + path;
                node = node.ParentNode;
            }
            if (string.IsNullOrEmpty(prefix)) return path;
            return path.Length == 0 ? prefix : prefix + "." + path;
        }

        /// <summary>
        /// The type of the property at the path of the root type; null when the root type is not
        /// known or has no such property.
        /// </summary>
        public static Type GetPropertyType(Type rootType, string propertyName)
        {
            if (rootType == null || string.IsNullOrEmpty(propertyName)) return null;
            return BaseBusinessObject.GetPropertyTypeEx(rootType, propertyName);
        }
    }
}
