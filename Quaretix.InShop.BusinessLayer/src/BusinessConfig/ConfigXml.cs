using System;
using System.Xml;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    /// <summary>
    /// Reads the values of the business config's XML elements: an attribute, or a child element of the same
    /// name (for long SQL text).
    /// </summary>
    internal static class ConfigXml
    {
        public static string Text(XmlElement element, string name)
        {
            if (element.HasAttribute(name))
                return element.GetAttribute(name);
            foreach (XmlNode child in element.ChildNodes)
            {
                if (child is XmlElement && string.Equals(child.Name, name, StringComparison.OrdinalIgnoreCase))
                    return child.InnerText.Trim();
            }
            return null;
        }

        public static string Text(XmlElement element, string name, string defaultValue)
        {
            string value = Text(element, name);
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        public static bool Bool(XmlElement element, string name, bool defaultValue)
        {
            return StaticFunctions.BoolFromString(Text(element, name), defaultValue);
        }
    }
}
