/*
 * Records which datasets an XML import document contains, turns that into per-dataset import
 * settings, and stores configuration values as a string dictionary that round-trips through nested
 * XML sections. DatasetInXML describes one dataset found in the XML. ImportCatalogData keeps two
 * lists of these, codebooks and data lists, and uses them to turn off import for codebook types
 * the file does not contain. XmlConfigProvider keeps values under "section::key" keys. It writes
 * them as nested section and item elements by splitting the section on dots, and reads them back
 * recursively into the same key shape.
 */
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataExchange;
using System.Collections.Generic;
using System.Xml;
using Quaretix.InShop.Misc.General;
using System;
using Quaretix.InShop.Misc;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    /// <summary>
    /// Obsahuje informaci o datasetu pro import z XML souboru
    /// (informace ziskava z internalStructure)
    /// </summary>
    public class DatasetInXML
    {
        /// <summary>
        /// Key by which GetAllSettingsForDatasets matches this dataset against the codebook types
        /// it checks.
        /// </summary>
        public ISObjectTypeEnum ISObjectType { get; set; }
        /// <summary>
        /// Pocet polozek v importovanych datech
        /// </summary>
        public int ItemsCount { get; set; }
        /// <summary>
        /// Seznam ID, Nazev polozek v importovanych datech
        /// </summary>
        public List<IDName> Items { get; set; }
        /// <summary>
        /// Jsou v exportovanych specifickych atributech ulozeny lokalizovane jmena atributu?
        /// </summary>
        public bool HasLangAttrs { get; set; }

        /// <summary>
        /// Paths found in XML. Empty for codebooks, and contain existing paths for tree data lists.
        /// </summary>
        public List<string> ExistingPaths { get; internal set; }

        /// <summary>
        /// Leaves Items and ExistingPaths null, ItemsCount zero and HasLangAttrs false until the
        /// properties are set.
        /// </summary>
        public DatasetInXML()
        {
        }

        /// <summary>
        /// Chains to the three-argument constructor with null items, so only the type and count are
        /// known.
        /// </summary>
        public DatasetInXML(ISObjectTypeEnum isObjectType, int itemsCount)
            : this(isObjectType, itemsCount, null)
        {
        }

        /// <summary>
        /// ExistingPaths and HasLangAttrs are not set here and stay null and false.
        /// </summary>
        public DatasetInXML(ISObjectTypeEnum isObjectType, int itemsCount, List<IDName> items)
        {
            ISObjectType = isObjectType;
            ItemsCount = itemsCount;
            Items = items;
        }

    }

    /// <summary>
    /// Data pro import z XML
    /// </summary>
    public class ImportCatalogData : ImportCatalogSetting, IExchangeData
    {
        #region IExchangeData Members

        /// <summary>
        /// Jaky typ souboru uzivatel vybral pro import
        /// </summary>
        public EnumExchangeFile ExchangeFileType { get { return EnumExchangeFile.XML; } }

        public string ExchangeName { get; set; } = "CATALOGUE";

        /// <summary>
        /// Kterou sadu profilu pouzijeme?
        /// </summary>
        public ProfileSelectionEnum ProfileSelection { get; set; } = ProfileSelectionEnum.LAST;

        /// <summary>
        /// Pokud ma byt pouzit jiny profil, nez ktery byl posledne pouzit? Vztahuje se k vyberu zdroje dat.
        /// </summary>
        public string UseProfileName { get; internal set; } = "Last";

        #endregion

        /// <summary>
        /// Informace o codebooks, ktere se mohou importovat, a jsou uz v dokumentu XML pritomne
        /// </summary>
        public List<DatasetInXML> AllMainCodebooks { get; internal set; }

        /// <summary>
        /// Informace o dataLists, ktere se mohou importovat, a jsou uz v dokumentu XML pritomne
        /// </summary>
        public List<DatasetInXML> AllDataLists { get; internal set; }

        /// <summary>
        /// Importovany(vyplnovany) XML dokument
        /// </summary>
        public XmlDocument XmlDocument { get; internal set; }

        /// <summary>
        /// Nastaveni schematu XML dokumentu:
        /// </summary>
        public bool IsImportSchemaCreated { get; internal set; }

        /// <summary>
        /// Starts from the base class settings and checks each main codebook type plus four fixed
        /// register types. A type found in neither AllMainCodebooks nor AllDataLists gets
        /// ImportType NONE; found types keep whatever the base returned. Both lists must be
        /// non-null, otherwise the Find calls throw NullReferenceException.
        /// </summary>
        public override List<DatasetImportSetting> GetAllSettingsForDatasets()
        {
            List<DatasetImportSetting> datasetsSetting = base.GetAllSettingsForDatasets();

            List<ISObjectTypeEnum> codbookTypes = new List<ISObjectTypeEnum>();
            codbookTypes.AddRange(ImportCatalogPage1.AllMainCodebooks);
            // If ImportCatalogPage1.AllMainCodebooks already holds one of these four types, that
            // type is simply checked twice with the same outcome.
            codbookTypes.AddRange(new ISObjectTypeEnum[] { ISObjectTypeEnum.COUNTRY, ISObjectTypeEnum.CURRENCY, ISObjectTypeEnum.UNITMEASURES_LISTS, ISObjectTypeEnum.VATRATE });

            foreach (ISObjectTypeEnum type in codbookTypes)
            {
                //search codebooks and registers:
                DatasetInXML dataXml = AllMainCodebooks.Find(item => item.ISObjectType == type);
                // Falls back to the data lists, so a type present only there still counts as
                // found.
                if (dataXml == null) dataXml = AllDataLists.Find(item => item.ISObjectType == type);
                bool found = dataXml != null;

                //if no dataset in xml file, set no-import action:
                if (!found)
                {
                    DatasetImportSetting setting = datasetsSetting.Find(item => item.ISObjectType == type);
                    // A type that has no setting in the base list is skipped without error.
                    if (setting != null) setting.ImportType = ImportTypeEnum.NONE;
                }
            }


            // Returns the same list instance the base produced, modified in place.
            return datasetsSetting;
        }
    }
    /// <summary>
    /// ConfigProvider že souboru XML.
    /// </summary>
    public class XmlConfigProvider : Dictionary<string, string>, DatabaseLayer.IConfigProvider
    {
        /// <summary>
        /// {0} receives the section and {1} the key, in that order of the Format arguments.
        /// </summary>
        const string EX_MSG = "Hodnotu '{1}' ze sekce '{0}' není možné převést na požadovaný typ!";

        /// <summary>
        /// Tests presence through ReadValue, so it is true exactly when the combined key exists
        /// with a non-null value.
        /// </summary>
        public bool ValueExists(string section, string key)
        {
            return this.ReadValue(section, key) != null;
        }

        public object ReadValue(string section, string key)
        {
            // Section "A.B" with key "c" gives "A.B::c", the same shape WriteValue and
            // loadSectionFromXml build and splitFullKey takes apart.
            string path = section + "::" + key;
            if (!ContainsKey(path)) return null;
            return this[path];
        }

        /// <summary>
        /// Unlike the typed readers, a missing key yields an empty string instead of an exception.
        /// </summary>
        public string ReadString(string section, string key)
        {
            object result = ReadValue(section, key);

            if (result != null)
            {
                return result.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// A missing key throws with EX_MSG. A present but unparsable string fails inside Convert
        /// with FormatException or OverflowException, parsed in the current culture.
        /// </summary>
        public int ReadInteger(string section, string key)
        {
            object result = ReadValue(section, key);
            if (result == null) throw new Exception(string.Format(EX_MSG, section, key));
            return Convert.ToInt32(result);
        }

        /// <summary>
        /// Catches every exception, so both a missing key and a bad value return defaultValue.
        /// </summary>
        public int ReadInteger(string section, string key, int defaultValue)
        {
            try
            {
                return this.ReadInteger(section, key);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Convert.ToBoolean on a string accepts only "True" or "False", ignoring case; a stored
        /// "1" throws FormatException.
        /// </summary>
        public bool ReadBoolean(string section, string key)
        {
            object result = ReadValue(section, key);
            if (result == null) throw new Exception(string.Format(EX_MSG, section, key));
            return Convert.ToBoolean(result);
        }

        /// <summary>
        /// Parsing uses the current culture, so the decimal separator in the stored text must match
        /// it.
        /// </summary>
        public float ReadFloat(string section, string key)
        {
            object result = ReadValue(section, key);
            if (result == null) throw new Exception(string.Format(EX_MSG, section, key));
            return Convert.ToSingle(result);
        }

        public DateTime ReadDateTime(string section, string key)
        {
            object result = ReadValue(section, key);
            if (result == null) throw new Exception(string.Format(EX_MSG, section, key));
            return Convert.ToDateTime(result);
        }

        /// <summary>
        /// Returns defValue for a missing key and for text that cannot be parsed as a date.
        /// </summary>
        public DateTime ReadDateTime(string section, string key, DateTime defValue)
        {
            object result = ReadValue(section, key);
            if (result == null) return defValue;
            try
            {
                return Convert.ToDateTime(result);
            }
            catch
            {
                return defValue;
            }
        }

        public Int64 ReadInt64(string section, string key)
        {
            object result = ReadValue(section, key);
            if (result == null) throw new Exception(string.Format(EX_MSG, section, key));
            return Convert.ToInt64(result);
        }

        /// <summary>
        /// Values above 255 or below 0 throw OverflowException from Convert.ToByte.
        /// </summary>
        public byte ReadByte(string section, string key)
        {
            object result = ReadValue(section, key);
            if (result == null) throw new Exception(string.Format(EX_MSG, section, key));
            return Convert.ToByte(result);
        }

        /// <summary>
        /// For an existing key, null removes the entry and other values are stored via toString.
        /// For a new key, null is ignored and other values are added with plain value.ToString(),
        /// so only updates go through toString's formatting.
        /// </summary>
        public void WriteValue(string section, string key, object value)
        {
            string path = section + "::" + key;
            if (this.ContainsKey(path))
            {
                if (value == null) this.Remove(path);
                else
                    this[path] = toString(value);
            }
            else if (value != null) Add(path, value.ToString());
        }



        #region StoreXml/LoadXml implementation

        /// <summary>
        /// Each entry becomes an item element under its section path. For example,
        /// "Shop.Import::Mode" becomes section Shop, containing section Import, containing an item
        /// named Mode whose text is the value. Section elements are reused when already present
        /// under the root.
        /// </summary>
        public void SaveToXml(XmlNode rootNode)
        {
            foreach (string key in this.Keys)
            {
                // Every key must contain "::", as those built by WriteValue and loadSectionFromXml
                // do; otherwise IndexOf returns -1 and Substring throws.
                Tuple<string, string> keySplit = splitFullKey(key);
                XmlNode parentSection = getSectionNode(rootNode, keySplit.Item1, true);
                XmlNode itemNode = parentSection.OwnerDocument.CreateElement("item");
                parentSection.AppendChild(itemNode);
                StaticFunctions.SetAttributeValue(itemNode, "name", keySplit.Item2);
                itemNode.InnerText = this[key];
            }
        }

        /// <summary>
        /// Only section elements directly under rootNode are read, and item elements at root level
        /// are ignored. The dictionary is not cleared first.
        /// </summary>
        public void LoadFromXml(XmlNode rootNode)
        {
            //pres podsekce volat rekurzivni funkci:
            XmlNodeList sections = rootNode.SelectNodes("section");
            foreach (XmlNode sectionNode in sections)
            {
                string sectionName = StaticFunctions.GetAttributeValue(sectionNode, "name");
                loadSectionFromXml(sectionName, sectionNode);
            }
        }

        /// <summary>
        /// Recurses into subsections before adding this section's items, extending the path with a
        /// dot, so a nested section Import inside Shop yields keys starting with "Shop.Import::".
        /// </summary>
        private void loadSectionFromXml(string parentPath, XmlNode sectionNode)
        {
            //pres podsekce volat rekurzivni funkci:
            XmlNodeList subsections = sectionNode.SelectNodes("section");
            foreach (XmlNode subsection in subsections)
            {
                string subsectionName = StaticFunctions.GetAttributeValue(subsection, "name");
                loadSectionFromXml(parentPath + "." + subsectionName, subsection);
            }

            //pridat obsah sekce do slovniku:
            XmlNodeList items = sectionNode.SelectNodes("item");
            foreach (XmlNode item in items)
            {
                string name = StaticFunctions.GetAttributeValue(item, "name");
                string fullKey = string.Format("{0}::{1}", parentPath, name);
                string value = item.InnerText;
                // Add throws ArgumentException when the key already exists, for example two items
                // with the same name in one section or loading into a provider that already holds
                // that key.
                Add(fullKey, value);
            }
        }

        /// <summary>
        /// Walks the dotted section names one level at a time, each looked up only among the
        /// current node's children. With createIfMissing false it returns null at the first missing
        /// level; otherwise it creates and appends the missing section elements.
        /// </summary>
        private XmlNode getSectionNode(XmlNode rootNode, string section, bool createIfMissing)
        {
            //provest rozdeleni sekci:
            string[] sectionNames = section.Split('.');

            //prochazet podsekce:
            XmlNode parentNode = rootNode;
            foreach (string sectionName in sectionNames)
            {
                XmlNode sectionNode = parentNode.SelectSingleNode("section[@name='" + sectionName + "']");
                if (sectionNode == null)
                {
                    //pokud node neexistuje a ma se vytvorit, tak vytvorit:
                    if (!createIfMissing) return null;

                    sectionNode = rootNode.OwnerDocument.CreateElement("section");
                    StaticFunctions.SetAttributeValue(sectionNode, "name", sectionName);
                    parentNode.AppendChild(sectionNode);
                }
                parentNode = sectionNode;
            }

            return parentNode;
        }

        /// <summary>
        /// Vrati ID sekce a polozky
        /// </summary>
        /// <param name="fullKey"></param>
        /// <returns></returns>
        private Tuple<string, string> splitFullKey(string fullKey)
        {
            // Splits at the first "::", so "A.B::c" gives ("A.B", "c") and any later "::" stays in
            // the item name.
            int pos = fullKey.IndexOf("::");
            string section = fullKey.Substring(0, pos);
            string item = fullKey.Substring(pos + 2);

            return new Tuple<string, string>(section, item);
        }

        /// <summary>
        /// Ints use plain ToString and doubles use the "r" round-trip format. DateTimes are
        /// converted to UTC and written in the RFC1123 "r" pattern; anything else uses ToString.
        /// </summary>
        private string toString(object value)
        {
            if (value is int) return ((int)value).ToString();
            if (value is double) return ((double)value).ToString("r");
            if (value is DateTime) return ((DateTime)value).ToUniversalTime().ToString("r");
            return value.ToString();
        }

        /// <summary>
        /// Clears the target first, so afterwards it holds exactly this provider's key and value
        /// strings.
        /// </summary>
        internal void CopyTo(XmlConfigProvider target)
        {
            target.Clear();

            foreach (string key in this.Keys)
            {
                target.Add(key, this[key]);
            }

        }

        #endregion

    }

}
