using System.Collections;
using System.Xml;

namespace Quaretix.InShop.Misc.Configuration
{
    /// <summary>
    /// The program's configuration file (e.g. config.xml): named sections of named values. The file
    /// holds one element per section under the root, named after the section, with one child
    /// element per value:
    /// &lt;config&gt;&lt;Shop.Exchange.Config&gt;&lt;NestID&gt;...&lt;/NestID&gt;&lt;/Shop.Exchange.Config&gt;&lt;/config&gt;.
    /// A missing section or value reads as an empty string.
    /// </summary>
    public class ConfigManager
    {
        private XmlDocument _document = new XmlDocument();

        public ConfigManager()
        {
            _document.AppendChild(_document.CreateElement("config"));
        }

        public void LoadConfig(string path)
        {
            XmlDocument document = new XmlDocument();
            document.Load(path);
            _document = document;
        }

        public void SaveConfig(string path)
        {
            _document.Save(path);
        }

        public bool SectionExists(string section)
        {
            return GetSection(section) != null;
        }

        public string ReadValue(string section, string key)
        {
            XmlElement element = GetSection(section);
            XmlNode value = element == null ? null : element[key];
            return value == null ? string.Empty : value.InnerText;
        }

        /// <summary>
        /// The values of a section by name; empty when the section is missing.
        /// </summary>
        public Hashtable ReadValues(string section)
        {
            Hashtable values = new Hashtable();
            XmlElement element = GetSection(section);
            if (element != null)
            {
                foreach (XmlNode node in element.ChildNodes)
                {
                    if (node is XmlElement)
                        values[node.Name] = node.InnerText;
                }
            }
            return values;
        }

        public void WriteValue(string section, string key, string value)
        {
            XmlElement element = GetSection(section);
            if (element == null)
                element = (XmlElement)_document.DocumentElement.AppendChild(_document.CreateElement(section));
            XmlElement valueElement = element[key] ?? (XmlElement)element.AppendChild(_document.CreateElement(key));
            valueElement.InnerText = value;
        }

        private XmlElement GetSection(string section)
        {
            return _document.DocumentElement[section];
        }
    }
}
