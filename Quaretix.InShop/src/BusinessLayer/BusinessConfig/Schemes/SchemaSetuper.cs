/*
 * Turns an XML setup schema into a tree of SchemaSetuperItem nodes and moves their values between
 * that tree, an IConfigProvider store and XML documents. Load walks the schema file element by
 * element. It builds each node's dotted Path and its XPath, and it fills the attribute-marked
 * properties by reflection through FillAttributes. GeSchemaWithDBValues then overlays stored
 * values from a config section, and SaveSchemaValuesToDb writes them back under the same keys.
 * SaveToXmlDocument writes them onto a fresh copy of the schema file, matching elements by
 * lowercase dotted path. The external pair reads values from a separate XML document by each
 * node's XPath and writes a pruned copy back in the same form; SettingSection, OmitDisabled and
 * HasLangAttrsByISObjectType only take effect when set before these calls.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.DatabaseLayer;
using System.Xml;
using Quaretix.InShop.Misc.General;
using System.Reflection;

namespace Quaretix.InShop.BusinessLayer.BusinessConfig.Schemes
{
    public sealed class SchemaSetuper
    {
        /// <summary>
        /// Namespace URI under which the attributes of GUIOnly properties are looked up in the
        /// schema file; attributes of all other properties are read without a namespace.
        /// </summary>
        public const string Namespace = "http://quaretix.cz/InShop4/SchemaSetuper";

        /// <summary>
        /// When false, GeSchemaWithDBValues returns the schema exactly as loaded from the file and
        /// never touches the config provider.
        /// </summary>
        public bool ReadSettingEnabled { get; set; } = true;

        #region Temp
        IConfigProvider _configProvider;
        public SchemaSetuper(IConfigProvider configProvider)
            : this(configProvider, false)
        { }

        /// <summary>
        /// When true, non-GUI, non-read-only marked properties are also read from and written to
        /// the config store and the output XML, not just DisplayValue.
        /// </summary>
        private bool _useNonGUIMembers = false;
        public SchemaSetuper(IConfigProvider configProvider, bool useNonGUIMembers)
        {
            _configProvider = configProvider;
            _useNonGUIMembers = useNonGUIMembers;
        }

        /// <summary>
        /// If SettingSection is empty, the file name becomes the section, e.g.
        /// "C:\setup\import.xml" gives "import.xml". It is stored back, so later calls on this
        /// instance keep that section even for another file. Only the root's descendants are looked
        /// up, not the root item.
        /// </summary>
        public SchemaSetuperItem GeSchemaWithDBValues(string xmlSchemaPath)
        {
            if (!System.IO.File.Exists(xmlSchemaPath))
                throw new System.IO.FileNotFoundException(xmlSchemaPath);

            SchemaSetuperItem schema = Load(xmlSchemaPath);
            string section = SettingSection;

            if (string.IsNullOrEmpty(section))
            {
                section = new System.IO.FileInfo(xmlSchemaPath).Name;
                SettingSection = section;
            }

            if (ReadSettingEnabled)
                ReadSchemaDatabaseValues(schema.Items, section);

            return schema;
        }


        /// <summary>
        /// Runs GeSchemaWithDBValues and then SaveToXmlDocument on the same path, so the result is
        /// the schema file itself with each element's setup attribute replaced by the stored value.
        /// </summary>
        public XmlDocument GetXmlSchemaWithDBValues(string xmlSchemaPath)
        {
            if (!System.IO.File.Exists(xmlSchemaPath))
                throw new System.IO.FileNotFoundException(xmlSchemaPath);

            SchemaSetuperItem schema = GeSchemaWithDBValues(xmlSchemaPath);

            return SaveToXmlDocument(schema, xmlSchemaPath);
        }

        /// <summary>
        /// Uses the same section rule as GeSchemaWithDBValues, so values saved here are found by a
        /// later read; only item's descendants are written, not item itself.
        /// </summary>
        public void SaveSchemaValuesToDb(string xmlSchemaPath, SchemaSetuperItem item)
        {
            if (!System.IO.File.Exists(xmlSchemaPath))
                throw new System.IO.FileNotFoundException(xmlSchemaPath);

            string section = SettingSection;

            if (string.IsNullOrEmpty(section))
            {
                section = new System.IO.FileInfo(xmlSchemaPath).Name;
                SettingSection = section;
            }

            SaveSchemaDatabaseValues(item.Items, section);
        }
        #endregion

        /// <summary>
        /// Builds the tree in one forward pass. setupItems keeps the latest item seen at each
        /// depth, so the entry at Depth-1 is the current element's parent. Returns the document
        /// element's item, or null when the file has no element.
        /// </summary>
        public SchemaSetuperItem Load(string xmlSchemaPath)
        {
            Dictionary<int, SchemaSetuperItem> setupItems = new Dictionary<int, SchemaSetuperItem>();

            SchemaSetuperItem setuperItem = null;
            SchemaSetuperItem parentItem = null;
            using (XmlReader xreader = XmlReader.Create(xmlSchemaPath))
            {
                while (xreader.Read())
                {
                    if (xreader.NodeType != XmlNodeType.Element)
                        continue;

                    setuperItem = new SchemaSetuperItem();

                    // The document element is at depth 0 and has no entry at -1, so parentItem
                    // stays null and it becomes the root; every deeper element finds its parent
                    // here.
                    if (setupItems.ContainsKey(xreader.Depth - 1))
                    {
                        parentItem = setupItems[xreader.Depth - 1];
                    }

                    // Stored even when the item is later left out of the tree, so children of a
                    // disabled or filtered element attach to that detached item and drop out with
                    // it.
                    setupItems[xreader.Depth] = setuperItem;

                    // Path keys config values and the element lookup in SaveToXmlDocument; for
                    // <EXPORT><Item> it is "export.item", while XPath keeps case, "/EXPORT/Item",
                    // because it is run against XML as is.
                    setuperItem.Path = (parentItem == null ? xreader.Name : string.Format("{0}.{1}", parentItem.Path, xreader.Name)).ToLower();

                    // XmlPath starts equal to Path, but a collection suffix added below passes on
                    // to descendants; e.g. Item with CollItemNode="Row" gives "export.item.row",
                    // and its child Price gets "export.item.row.price".
                    setuperItem.XmlPath = (parentItem == null ? xreader.Name : string.Format("{0}.{1}", parentItem.XmlPath, xreader.Name)).ToLower();

                    setuperItem.XPath = parentItem == null ? "/" + xreader.Name : string.Format("{0}/{1}", parentItem.XPath, xreader.Name);

                    setuperItem.Name = xreader.Name;
                    setuperItem.Visible = true;

                    // Default name of the attribute carrying the item's value; FillAttributes
                    // replaces it only when the element or an ancestor supplies a SetupAttribute
                    // value.
                    setuperItem.SetupAttribute = "ItemImportMode";
                    setuperItem.TreeDescription = xreader.GetAttribute("TreeDescription");

                    string TreeLangSelect = xreader.GetAttribute("TreeLangSelect");

                    // Must run before the checks below, which read MoreCollectionsInOneFile,
                    // IsCollectionRoot, IsDisabled and ISObjectType as filled here.
                    FillAttributes(setuperItem, parentItem, xreader);

                    if (setuperItem.MoreCollectionsInOneFile) setuperItem.IsRoot = true;



                    string collectionItemNode = xreader.GetAttribute("CollItemNode");
                    if (!string.IsNullOrEmpty(collectionItemNode))
                        //<Collection Property="Items" CollItemNode="Item">
                        setuperItem.XmlPath = setuperItem.XmlPath + "." + collectionItemNode.ToLower();
                    else if (setuperItem.IsCollectionRoot)
                    {
                        //<Collection Property="PriceList" TypeParam="CenovaSkupina">
                        string sProperty = xreader.GetAttribute("Property");
                        if(!string.IsNullOrEmpty(sProperty))
                            setuperItem.XmlPath = setuperItem.XmlPath + "." + sProperty.ToLower();

                    }

                    // Non-root items join the parent's Items unless OmitDisabled is set and the
                    // item is disabled, or the TreeLangSelect filter rejects them.
                    if (parentItem == null)
                        setuperItem.IsRoot = true;
                    else if (!OmitDisabled || !setuperItem.IsDisabled)
                    {
                        bool addItem = true;
                        // With TreeLangSelect "all" (any case) the item stays only if its
                        // ISObjectType is a key of HasLangAttrsByISObjectType; with any other
                        // value it stays only if it is not. The filter is skipped when the
                        // attribute, the dictionary or the type is missing.
                        if (!string.IsNullOrEmpty(TreeLangSelect) && HasLangAttrsByISObjectType != null && !string.IsNullOrEmpty(setuperItem.ISObjectType))
                        {
                            bool hasLng = HasLangAttrsByISObjectType.ContainsKey(setuperItem.ISObjectType);
                            if (TreeLangSelect.ToLower() == "all")
                                addItem = hasLng;
                            else
                                addItem = !hasLng;
                        }
                        if (addItem)
                            parentItem.Items.Add(setuperItem);
                    }
                }
            }

            return setupItems.ContainsKey(0) ? setupItems[0] : null;
        }

        /// <summary>
        /// Sets each property marked with exactly one SchemaSetuperItemAttribute from the current
        /// reader element. It tries the attribute name (the property name when unset), then
        /// AltAttribute, then for Inheritable properties the raw value the parent recorded. An
        /// empty result leaves the property as it was.
        /// </summary>
        private static void FillAttributes(SchemaSetuperItem setuperItem, SchemaSetuperItem parentItem, XmlReader xreader)
        {
            // Every child of a MoreCollectionsInOneFile item is treated as a collection root.
            if (parentItem != null && parentItem.MoreCollectionsInOneFile)
            {
                setuperItem.IsCollectionRoot = true;
            }

            // ISObjectType is not a marked property; it is taken from the element or else copied
            // from the parent.
            string sISObjectType = xreader.GetAttribute("ISObjectType");
            if (!string.IsNullOrEmpty(sISObjectType))
                setuperItem.ISObjectType = sISObjectType;
            else if (parentItem != null)
                setuperItem.ISObjectType = parentItem.ISObjectType;
            

            PropertyInfo[] properties = setuperItem.GetType().GetProperties();

            foreach (PropertyInfo item in properties)
            {
                object[] attributes = item.GetCustomAttributes(typeof(SchemaSetuperItemAttribute), false);

                if (attributes.Length != 1) //musí být jenom jeden! ne víc
                    continue;
                
                SchemaSetuperItemAttribute att = (SchemaSetuperItemAttribute)attributes[0];

                if (string.IsNullOrEmpty(att.AttributeName))
                    att.AttributeName = item.Name;

                string namespaceUri = string.Empty;
                if (att.GUIOnly)
                    namespaceUri = Namespace;

                string setupAttributeValue = xreader.GetAttribute(att.AttributeName, namespaceUri);

                if (string.IsNullOrEmpty(setupAttributeValue))
                    if (!string.IsNullOrEmpty(att.AltAttribute))
                        setupAttributeValue = xreader.GetAttribute(att.AltAttribute);

                if (string.IsNullOrEmpty(setupAttributeValue))
                    if (parentItem != null)
                        if (att.Inheritable)
                            setupAttributeValue = parentItem.XmlAtributes[att.AttributeName];

                // Recorded before reference resolution, so an inherited "{:Name:}" is resolved
                // again against each descendant's own element.
                setuperItem.XmlAtributes[att.AttributeName] = setupAttributeValue;

                if (!string.IsNullOrEmpty(setupAttributeValue))
                {
                    // A value "{:X:}" names another attribute of the same element to take the
                    // value from; for "{:Code:}" (length 8), Substring(2, 4) gives "Code". The
                    // referenced attribute is read without namespace.
                    if (setupAttributeValue.StartsWith("{:") && setupAttributeValue.EndsWith(":}"))//Reference
                    {
                        string refAttributeName = setupAttributeValue.Substring(2, setupAttributeValue.Length - 4);
                        setupAttributeValue = xreader.GetAttribute(refAttributeName);
                    }

                    if (item.PropertyType == typeof(System.Boolean))
                    {
                        // Text that bool.TryParse rejects leaves the property unchanged.
                        if (bool.TryParse(setupAttributeValue, out bool boolValue))
                            item.SetValue(setuperItem, boolValue, null);
                    }
                    else if (item.PropertyType == typeof(System.String))
                    {
                        item.SetValue(setuperItem, setupAttributeValue, null);
                    }
                    else if (item.PropertyType == typeof(System.Collections.Generic.List<System.String>))
                    {
                        // Splits on CollectionSpliter, '|' unless set, so "A|B|C" becomes three
                        // entries.
                        item.SetValue(setuperItem, new List<string>(setupAttributeValue.Split(att.CollectionSpliter)), null);
                    }
                    else
                    {
                        // Any other property type stops loading; Data carries the property name
                        // and type, the value and the attribute name.
                        UnsupportedPropertyTypeException exception = new UnsupportedPropertyTypeException();
                        exception.Data["PropertyName"] = item.Name;
                        exception.Data["PropertyType"] = item.PropertyType.FullName;
                        exception.Data["XmlAttributeValue"] = setupAttributeValue;
                        exception.Data["AttributeName"] = att.AttributeName;

                        throw exception;
                    }
                }
            }
        }

        /// <summary>
        /// Reads from an XmlNode through StaticFunctions, without namespace or AltAttribute,
        /// optionally limited to properties whose lowercase name is in onlyAttrs. With onlyAttrs, a
        /// property is assigned only when the node itself has the attribute, while inherited text
        /// is still recorded in XmlAtributes.
        /// </summary>
        private static void FillAttributes(SchemaSetuperItem setuperItem, SchemaSetuperItem parentItem, XmlNode xmlNode, string[] onlyAttrs)
        {
            PropertyInfo[] properties = setuperItem.GetType().GetProperties();

            foreach (PropertyInfo item in properties)
            {
                object[] attributes = item.GetCustomAttributes(typeof(SchemaSetuperItemAttribute), false);

                if (attributes.Length != 1) //musí být jenom jeden! ne víc
                    continue;

                // Matched on the lowercase property name, e.g. Keys against "keys".
                if (onlyAttrs != null && Array.IndexOf(onlyAttrs, item.Name.ToLower()) == -1)
                    continue;

                SchemaSetuperItemAttribute att = (SchemaSetuperItemAttribute)attributes[0];

                if (string.IsNullOrEmpty(att.AttributeName))
                    att.AttributeName = item.Name;

                // Presence is tracked apart from the value so the onlyAttrs check below can tell
                // an attribute missing from this node from one found here.
                bool exists = StaticFunctions.GetAttributeExists(xmlNode, att.AttributeName);
                string setupAttributeValue = StaticFunctions.GetAttributeValue(xmlNode, att.AttributeName);

                if (string.IsNullOrEmpty(setupAttributeValue))
                    if (parentItem != null && att.Inheritable)
                        setupAttributeValue = parentItem.XmlAtributes[att.AttributeName];

                setuperItem.XmlAtributes[att.AttributeName] = setupAttributeValue;

                if (!string.IsNullOrEmpty(setupAttributeValue))
                {
                    if (setupAttributeValue.StartsWith("{:") && setupAttributeValue.EndsWith(":}"))//Reference
                    {
                        string refAttributeName = setupAttributeValue.Substring(2, setupAttributeValue.Length - 4);
                        // After a reference, exists describes the referenced attribute instead.
                        exists = StaticFunctions.GetAttributeExists(xmlNode, refAttributeName);
                        setupAttributeValue = StaticFunctions.GetAttributeValue(xmlNode, refAttributeName);
                    }

                    if (onlyAttrs != null && exists == false)
                        continue;

                    if (item.PropertyType == typeof(System.Boolean))
                    {
                        // Unlike the reader variant, bool.Parse throws FormatException on text
                        // that is not a boolean.
                        item.SetValue(setuperItem, bool.Parse(setupAttributeValue), null);
                    }
                    else if (item.PropertyType == typeof(System.String))
                    {
                        item.SetValue(setuperItem, setupAttributeValue, null);
                    }
                    else if (item.PropertyType == typeof(System.Collections.Generic.List<System.String>))
                    {
                        item.SetValue(setuperItem, new System.Collections.Generic.List<string>(setupAttributeValue.Split(att.CollectionSpliter)), null);
                    }
                    else
                    {
                        UnsupportedPropertyTypeException exception = new UnsupportedPropertyTypeException();
                        exception.Data["PropertyName"] = item.Name;
                        exception.Data["PropertyType"] = item.PropertyType.FullName;
                        exception.Data["XmlAttributeValue"] = setupAttributeValue;
                        exception.Data["AttributeName"] = att.AttributeName;

                        throw exception;
                    }
                }
            }

            // When no DisplayValue was set, it is taken from the node attribute named by
            // SetupAttribute, e.g. ItemImportMode="Update" gives "Update". That is the attribute
            // SaveLimitedToXml writes, so its output reads back here.
            if (setuperItem.DisplayValue == null && !string.IsNullOrEmpty(setuperItem.SetupAttribute))
            {
                setuperItem.DisplayValue = StaticFunctions.GetAttributeValue(xmlNode, setuperItem.SetupAttribute);
            }
        }

        /// <summary>
        /// Reloads the schema file and indexes its elements by lowercase dotted path. It writes
        /// each descendant item's values into the element with the same Path, skipping items whose
        /// Path has no element; the root item's own values are not written.
        /// </summary>
        public XmlDocument SaveToXmlDocument(SchemaSetuperItem item, string xmlSchemaPath)
        {
            Dictionary<string, XmlElement> tree = new Dictionary<string, XmlElement>();
            XmlDocument document = new XmlDocument();
            document.Load(xmlSchemaPath);
            
            // Seeding with the root name makes keys match item.Path, e.g. "export.item"; the root
            // element itself gets no entry.
            CreateTree(document.DocumentElement, tree, document.DocumentElement.Name);

            WriteXmlValues(tree, item.Items);
            return document;
        }

        private void WriteXmlValues(Dictionary<string, XmlElement> tree, List<SchemaSetuperItem> items)
        {
            foreach (SchemaSetuperItem item in items)
            {
                WriteXmlValues(tree, item.Items);

                if (!tree.ContainsKey(item.Path))
                    continue;
                
                // Sets the attribute named by SetupAttribute (ItemImportMode by default) to the
                // item's DisplayValue.
                tree[item.Path].SetAttribute(item.SetupAttribute, item.DisplayValue);
                if (_useNonGUIMembers)
                    WriteAttributesToXml(tree[item.Path], item);
            }
        }

        /// <summary>
        /// Writes each marked property that is neither GUIOnly nor ReadOnly, named by AttributeName
        /// or the property name, as its ToString() text or empty for null; bools give "True" or
        /// "False". A missing attribute reads as empty, so it is set only when the text changes and
        /// an empty value adds nothing.
        /// </summary>
        private static void WriteAttributesToXml(XmlElement element, SchemaSetuperItem setuperItem)
        {
            PropertyInfo[] properties = setuperItem.GetType().GetProperties();

            foreach (PropertyInfo item in properties)
            {
                object[] attributes = item.GetCustomAttributes(typeof(SchemaSetuperItemAttribute), false);

                if (attributes.Length != 1) //musí být jenom jeden! ne víc
                    continue;

                string attributeName = item.Name;

                SchemaSetuperItemAttribute att = attributes[0] as SchemaSetuperItemAttribute;

                if (att.GUIOnly)
                    continue;

                if (att.ReadOnly)
                    continue;

                if (!string.IsNullOrEmpty(att.AttributeName))
                    attributeName = att.AttributeName;

                object currentValue = item.GetValue(setuperItem);
                string newValue = string.Empty;

                if (currentValue != null)
                    newValue = currentValue.ToString();
                
                string oldValue = element.GetAttribute(attributeName);

                if(oldValue == null)
                    oldValue = string.Empty;

                if (newValue != oldValue)
                    element.SetAttribute(attributeName, newValue);
            }
        }

        /// <summary>
        /// Recursively maps each non-comment child's lowercase dotted path to its node. Two
        /// siblings with the same name give the same path and throw, with the parent's path in the
        /// message.
        /// </summary>
        private static void CreateTree(XmlNode root, Dictionary<string, XmlElement> tree, string path)
        {
            foreach (XmlNode node in root.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Comment)
                    continue;

                string newPath = string.Format("{0}.{1}", path, node.Name).ToLower();
                if (tree.ContainsKey(newPath))
                    throw new Exception(string.Format("Chyba v definici Xml importního souboru. Cesta {0} byla nalezena vícekrát.", path));

                tree.Add(newPath, node as XmlElement);

                CreateTree(node, tree, newPath);
            }
        }

        /// <summary>
        /// Depth-first: DisplayValue is replaced only when key item.Path exists in the section,
        /// otherwise the loaded value stays.
        /// </summary>
        private void ReadSchemaDatabaseValues(IEnumerable<SchemaSetuperItem> collection, string section)
        {
            foreach (SchemaSetuperItem item in collection)
            {
                if (_configProvider.ValueExists(section, item.Path))
                    item.DisplayValue = _configProvider.ReadString(section, item.Path);

                if (_useNonGUIMembers)
                {
                    ReadSchemaNonGUIValuesFromDB(item, section);
                }

                ReadSchemaDatabaseValues(item.Items, section);
            }
        }

        /// <summary>
        /// Appends a timestamped line to schemaLog.log in the application base directory, creating
        /// the directory when missing.
        /// </summary>
        void Log(string message)
        {
            string logPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schemaLog.log");
            string logFolder = System.IO.Path.GetDirectoryName(logPath);
            if (!System.IO.Directory.Exists(logFolder))
            {
                System.IO.Directory.CreateDirectory(logFolder);
            }

            string logMessage = string.Format("[{0:yyyy-MM-dd HH:mm:ss}] {1}{2}", DateTime.Now, message, Environment.NewLine);
            System.IO.File.AppendAllText(logPath, logMessage);
        }

        /// <summary>
        /// Writes DisplayValue under item.Path only when non-null, so a null value leaves any
        /// stored value in place.
        /// </summary>
        private void SaveSchemaDatabaseValues(IEnumerable<SchemaSetuperItem> collection, string section)
        {
            foreach (SchemaSetuperItem item in collection)
            {
                if (item.DisplayValue != null)
                {
                    _configProvider.WriteValue(section, item.Path, item.DisplayValue);
                }

                if (_useNonGUIMembers)
                {
                    SaveSchemaNonGUIValuesToDB(item, section);
                }

                SaveSchemaDatabaseValues(item.Items, section);
            }
        }

        /// <summary>
        /// Keys are Path + "." + property name with the property's own case, e.g.
        /// "export.item.Keys". A stored null is skipped; any other stored object is assigned as is,
        /// so its type must match the property.
        /// </summary>
        private void ReadSchemaNonGUIValuesFromDB(SchemaSetuperItem setuperItem, string section)
        {
            PropertyInfo[] properties = typeof(SchemaSetuperItem).GetProperties();

            foreach (PropertyInfo item in properties)
            {
                object[] attributes = item.GetCustomAttributes(typeof(SchemaSetuperItemAttribute), false);

                if (attributes.Length != 1) //musí být jenom jeden! ne víc
                    continue;
                
                SchemaSetuperItemAttribute att = attributes[0] as SchemaSetuperItemAttribute;

                if (att.GUIOnly)
                    continue; //bude načteno přes gui

                if (att.ReadOnly)
                    continue;

                string path = setuperItem.Path + "." + item.Name;
                if (_configProvider.ValueExists(section, path))
                {
                    object value = _configProvider.ReadValue(section, path);

                    if (value == null)
                        continue;

                    item.SetValue(setuperItem, value);
                }
            }
        }

        /// <summary>
        /// Uses the same keys as ReadSchemaNonGUIValuesFromDB and writes null values too.
        /// </summary>
        private void SaveSchemaNonGUIValuesToDB(SchemaSetuperItem setuperItem, string section)
        {
            PropertyInfo[] properties = typeof(SchemaSetuperItem).GetProperties();

            foreach (PropertyInfo item in properties)
            {
                object[] attributes = item.GetCustomAttributes(typeof(SchemaSetuperItemAttribute), false);

                if (attributes.Length != 1) //musí být jenom jeden! ne víc
                    continue;
                
                SchemaSetuperItemAttribute att = attributes[0] as SchemaSetuperItemAttribute;

                if (att.GUIOnly)
                    continue; //bude načteno přes gui, známe název proměnné v ZLE, 

                if (att.ReadOnly)
                    continue;

                object v = item.GetValue(setuperItem); //buď je typ primitivní (string, bool) anebo objekt, který se zapíše do DB ve stavu setuperItem.
                string path = setuperItem.Path + "." + item.Name;

                _configProvider.WriteValue(section, path, v);
            }
        }

        #region PackageBuilder

        /// <summary>
        /// Pro FlyDox:
        /// Načte schéma XML Setupu, která reflektuje chování FlyDox Package Builderu dle definice externího dokumentu.
        /// </summary>
        public SchemaSetuperItem GeSchemaWithExternalValues(string xmlSchemaPath, XmlDocument externalSchemaSetting)
        {
            if (!System.IO.File.Exists(xmlSchemaPath))
                throw new System.IO.FileNotFoundException(xmlSchemaPath);

            // A separate instance with no config provider only loads; just OmitDisabled is copied,
            // and with HasLangAttrsByISObjectType left null the TreeLangSelect filter does not
            // apply here.
            SchemaSetuper setuper = new SchemaSetuper(null);
            setuper.OmitDisabled = OmitDisabled;
            SchemaSetuperItem schema = setuper.Load(xmlSchemaPath);

            // Without an external document, the schema is returned as loaded.
            if (externalSchemaSetting != null)
                ReadExternalSchemaValues(schema, externalSchemaSetting);

            return schema;
        }

        /// <summary>
        /// Config section used for all keys; the DB methods fill it with the schema file name when
        /// empty.
        /// </summary>
        public string SettingSection { get; set; }

        /// <summary>
        /// When true, Load leaves items with IsDisabled out of the tree.
        /// </summary>
        public bool OmitDisabled { get; set; }

        /// <summary>
        /// Only its keys are consulted, by Load's TreeLangSelect filter; null turns the filter off.
        /// </summary>
        public Dictionary<string, bool> HasLangAttrsByISObjectType { get; set; }
        
        /// <summary>
        /// Lowercase property names the external reader may set, compared against lowercased
        /// property names.
        /// </summary>
        private static string[] _externalAttrs = new string[] { "itemimportmode", "displayvalue","keys" };
        /// <summary>
        /// For each child, the matching nodes of the external document are selected. The first
        /// match fills the existing item; each further match fills a deep copy appended to
        /// parentItem.Items, so n matches give n siblings. No match leaves the item unfilled. Each
        /// filled item is then processed recursively.
        /// </summary>
        private static void ReadExternalSchemaValues(SchemaSetuperItem parentItem, XmlNode externalSchema)
        {
            // Iterates a copy because the loop appends to parentItem.Items.
            List<SchemaSetuperItem> collectionCopy = new List<SchemaSetuperItem>(parentItem.Items);
            foreach (SchemaSetuperItem setuperItem in collectionCopy)
            {
                string xPath = setuperItem.XPath.Replace("/EXPORT/", "/*/");
                XmlNodeList nodeList = externalSchema.SelectNodes(xPath);

                SchemaSetuperItem setuperChildItem = setuperItem;
                SchemaSetuperItem setuperChildItemTemplate = null;
                // The template is taken before the first item is changed, so later copies start
                // from the schema state, without the first match's values or XPath condition.
                if (nodeList.Count > 1)
                    setuperChildItemTemplate = new SchemaSetuperItem(setuperItem);

                for (int i = 0; i < nodeList.Count; i++)
                {
                    XmlNode node = nodeList[i];
                    if (node != null)
                    {
                        if (i > 0)//první je hotov, výše
                        {
                            setuperChildItem = new SchemaSetuperItem(setuperChildItemTemplate);
                            parentItem.Items.Add(setuperChildItem);
                        }

                        // Narrows this item's XPath and its descendants' to the node's keys value,
                        // so the recursion selects children only under this instance; keys="A"
                        // turns child "/EXPORT/Item/Price" into "/EXPORT/Item[@keys='A']/Price".
                        if(!string.IsNullOrEmpty(setuperChildItem.KeySelection))
                        {
                            string atrKeys = StaticFunctions.GetAttributeValue(node, "keys");
                            if (!string.IsNullOrEmpty(atrKeys))
                            {
                                setuperChildItem.AppendConditionToXPath(string.Format("[@keys='{0}']", atrKeys));
                            }
                            else {
                                // With no keys value, the condition matches nodes whose keys is
                                // empty or absent.
                                setuperChildItem.AppendConditionToXPath(string.Format("[@keys='{0}' or count(@keys)=0]", atrKeys));
                            }
                        }
                        // parentItem is passed as the parent, so Inheritable values come from it.
                        FillAttributes(setuperChildItem, parentItem, node, _externalAttrs);
                        ReadExternalSchemaValues(setuperChildItem, externalSchema);
                    }
                }
            }
        }

        /// <summary>
        /// Pro FlyDox:
        /// Načte XML implementaci externího dokumentu dle předepsaného schéma XML Setupu.
        /// </summary>
        public static XmlDocument GetExternalSchema(SchemaSetuperItem schema)
        {
            // The document holds only the visible parts of schema that carry a value or keys, in
            // the form ReadExternalSchemaValues reads back; if nothing qualifies it stays empty.
            XmlDocument doc = new XmlDocument();
            SaveLimitedToXml(doc, schema);
            return doc;
        }
        
        /// <summary>
        /// Uloži do XML dokumentu z předepsaného schéma XML Setupu položky, jenž mají vyplněnu hodnotu.
        /// </summary>
        private static void SaveLimitedToXml(XmlNode parentNode, SchemaSetuperItem item)
        {
            XmlDocument document;
            if (parentNode is XmlDocument)
                document = parentNode as XmlDocument;
            else
                document = parentNode.OwnerDocument;

            // Created for every item but attached only under the condition below; an invisible
            // item drops out together with its whole subtree.
            XmlElement xmlItem = document.CreateElement(item.Name);
            if (item.Visible)
            {
                bool saveNode = false;
                // Empty values and "Always" are not written; e.g. DisplayValue "Always" with no
                // keys and no kept children drops the element.
                if (item.DisplayValue != "Always" && !string.IsNullOrEmpty(item.DisplayValue))
                {
                    xmlItem.SetAttribute(item.SetupAttribute, item.DisplayValue);
                    saveNode = true;
                }
                if (!string.IsNullOrEmpty(item.Keys))
                {
                    xmlItem.SetAttribute("keys", item.Keys);
                    saveNode = true;
                }

                // Children are built first so HasChildNodes shows whether any descendant was kept.
                foreach (SchemaSetuperItem childItem in item.Items)
                {
                    SaveLimitedToXml(xmlItem, childItem);
                }

                if (saveNode || (xmlItem.HasChildNodes))
                {
                    parentNode.AppendChild(xmlItem);
                }
            }
        }


        #endregion
    }
}
