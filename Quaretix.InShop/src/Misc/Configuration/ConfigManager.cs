using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Quaretix.InShop.Misc.Configuration
{
    /// <summary>
    /// The program's configuration file (config.xml): named sections of named string values,
    /// e.g. "Shop.Connection.1" (the shop's web and FTP address and logins of warehouse 1),
    /// "Shop.DatabaseLayer.ConnectionString.1", "Shop.Exchange.Config". The file holds
    /// &lt;section name="..."&gt; elements with &lt;item name="..."&gt;value&lt;/item&gt; children.
    /// </summary>
    public class ConfigManager
    {
        private readonly Dictionary<string, Dictionary<string, string>> _sections =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Reads the file, replacing what was read before.
        /// </summary>
        public void LoadConfig(string configPath)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(configPath);
            _sections.Clear();
            foreach (XmlElement section in doc.SelectNodes("/*/section"))
                foreach (XmlElement item in section.SelectNodes("item"))
                    WriteValue(section.GetAttribute("name"), item.GetAttribute("name"), item.InnerText);
        }

        public void SaveConfig(string configPath)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("config");
            doc.AppendChild(root);
            foreach (KeyValuePair<string, Dictionary<string, string>> section in _sections)
            {
                XmlElement sectionNode = doc.CreateElement("section");
                sectionNode.SetAttribute("name", section.Key);
                root.AppendChild(sectionNode);
                foreach (KeyValuePair<string, string> item in section.Value)
                {
                    XmlElement itemNode = doc.CreateElement("item");
                    itemNode.SetAttribute("name", item.Key);
                    itemNode.InnerText = item.Value;
                    sectionNode.AppendChild(itemNode);
                }
            }
            doc.Save(configPath);
        }

        public bool SectionExists(string section)
        {
            return _sections.ContainsKey(section);
        }

        /// <summary>
        /// The value, or an empty string when the section or the key is missing.
        /// </summary>
        public string ReadValue(string section, string key)
        {
            Dictionary<string, string> values;
            string value;
            if (_sections.TryGetValue(section, out values) && values.TryGetValue(key, out value))
                return value;
            return string.Empty;
        }

        /// <summary>
        /// The values of a section by key (empty when the section is missing).
        /// </summary>
        public Hashtable ReadValues(string section)
        {
            Hashtable result = new Hashtable(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, string> values;
            if (_sections.TryGetValue(section, out values))
                foreach (KeyValuePair<string, string> item in values)
                    result[item.Key] = item.Value;
            return result;
        }

        public void WriteValue(string section, string key, string value)
        {
            Dictionary<string, string> values;
            if (!_sections.TryGetValue(section, out values))
            {
                values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                _sections.Add(section, values);
            }
            values[key] = value ?? string.Empty;
        }
    }
}
