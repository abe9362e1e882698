/*
 * Node of the setup schema tree: child items, dotted Path and XmlPath, an XPath into XML, and the
 * item's values. Properties marked with SchemaSetuperItemAttribute are filled and written by
 * reflection in SchemaSetuper, which handles only bool, string and List<string>. XmlAtributes
 * keeps the raw text each was read from for inheritance by children. The copy constructor and
 * AppendConditionToXPath let ReadExternalSchemaValues clone an item per external node and narrow
 * its XPath.
 */
using System;
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer.BusinessConfig.Schemes
{
    public class SchemaSetuperItem
    {
        private Dictionary<string, string> _xmlAtributes;
        private List<string> _availableValues;
        private List<SchemaSetuperItem> _items;
        private string _displayValue;
        private string _displayText;
        private bool _visible;
        private string _path;
        private string _xmlPath;
        private string _xPath;
        private string _setupAttribute;
        private string _keys;
        private string _keySelection;
        private string _options;

        /// <summary>
        /// Items and XmlAtributes are never null after this constructor; Visible stays false until
        /// Load sets it.
        /// </summary>
        public SchemaSetuperItem()
        {
            AvailableValues = new List<string>();
            Items = new List<SchemaSetuperItem>();
            XmlAtributes = new Dictionary<string, string>();
        }

        public SchemaSetuperItem(SchemaSetuperItem setuperItem)
            : this(setuperItem , true)
        { }

        /// <summary>
        /// Copies the attribute dictionary, and copies children recursively when withChildren (the
        /// one-argument form passes true). XmlPath, TreeDescription, ISObjectType, IsRoot,
        /// IsCollectionRoot, CollectionImportMode and KeysMode are not copied and keep their
        /// defaults; a null source dictionary stays null.
        /// </summary>
        public SchemaSetuperItem(SchemaSetuperItem setuperItem, bool withChildren)
        {
            if (setuperItem._xmlAtributes != null)
            {
                _xmlAtributes = new Dictionary<string,string>();
                foreach (string key in setuperItem._xmlAtributes.Keys)
                    _xmlAtributes.Add(key, setuperItem._xmlAtributes[key]);
            }
            // The AvailableValues list is shared, so adding to one item's list changes the copy's
            // too.
            _availableValues = setuperItem._availableValues;
            _items = new List<SchemaSetuperItem>();

            // With withChildren false the copy gets an empty Items list.
            if (setuperItem._items != null & withChildren)
            {
                foreach (SchemaSetuperItem item in setuperItem._items)
                {
                    SchemaSetuperItem childItem = new SchemaSetuperItem(item);
                    Items.Add(childItem);
                }
            }

            _displayText = setuperItem._displayText;
            _displayValue = setuperItem._displayValue;
            _visible = setuperItem._visible;
            _path = setuperItem._path;
            _xPath = setuperItem._xPath;
            _setupAttribute = setuperItem._setupAttribute;
            _keys = setuperItem._keys;
            _keySelection = setuperItem._keySelection;
            _options = setuperItem._options;
            this.IsDisabled = setuperItem.IsDisabled;
            this.MoreCollectionsInOneFile = setuperItem.MoreCollectionsInOneFile;
            this.Name = setuperItem.Name;
        }

        public List<SchemaSetuperItem> Items
        {
            get { return _items; }
            set { _items = value; }
        }

        public Dictionary<string, string> XmlAtributes
        {
            get { return _xmlAtributes; }
            set { _xmlAtributes = value; }
        }

        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        public string XmlPath
        {
            get { return _xmlPath; }
            set { _xmlPath = value; }
        }

        public string XPath
        {
            get { return _xPath; }
            set { _xPath = value; }
        }

        /// <summary>
        /// Read from its own attribute or else TreeName, never inherited; ReadOnly keeps it out of
        /// the config store and XML output.
        /// </summary>
        [SchemaSetuperItem(AltAttribute = "TreeName", Inheritable = false, ReadOnly = true)]
        public string DisplayText
        {
            get { return _displayText; }
            set { _displayText = value; }
        }

        public string TreeDescription { get; set; }

        [SchemaSetuperItem]
        public List<string> AvailableValues
        {
            get { return _availableValues; }
            set { _availableValues = value; }
        }

        [SchemaSetuperItem]
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        [SchemaSetuperItem]
        public string DisplayValue
        {
            get { return _displayValue; }
            set { _displayValue = value; }
        }

        [SchemaSetuperItem]
        public string SetupAttribute
        {
            get { return _setupAttribute; }
            set { _setupAttribute = value; }
        }

        public string Name { get; set; }

        public string ISObjectType { get; set; }

        /// <summary>
        /// Not GUIOnly, so read without namespace and, with non-GUI members enabled, saved to the
        /// config store and XML; SaveLimitedToXml also writes it as "keys".
        /// </summary>
        [SchemaSetuperItem(Inheritable = false, GUIOnly = false)]
        public string Keys
        {
            get { return _keys; }
            set { _keys = value; }
        }

        /// <summary>
        /// A non-empty value makes ReadExternalSchemaValues narrow the XPath by each node's keys.
        /// </summary>
        [SchemaSetuperItem(Inheritable = false)]
        public string KeySelection
        {
            get { return _keySelection; }
            set { _keySelection = value; }
        }

        [SchemaSetuperItem(Inheritable = false, ReadOnly = true)]
        public string Options
        {
            get { return _options; }
            set { _options = value; }
        }

        [SchemaSetuperItem(Inheritable = false, GUIOnly = false, ReadOnly = true)]
        public string CollectionImportMode { get; set; }

        [SchemaSetuperItem(Inheritable = false, GUIOnly = false)]
        public string KeysMode { get; set; }

        /// <summary>
        /// With OmitDisabled set, Load leaves these items out of the tree.
        /// </summary>
        [SchemaSetuperItem(Inheritable = false, GUIOnly = false, ReadOnly = true)]
        public bool IsDisabled { get; set; }

        /// <summary>
        /// Load marks such an item IsRoot and each of its children IsCollectionRoot.
        /// </summary>
        [SchemaSetuperItem(Inheritable = false, GUIOnly = false, ReadOnly = true)]
        public bool MoreCollectionsInOneFile { get; set; }

        public bool IsRoot { get; set; }
        public bool IsCollectionRoot { get; set; }
        
        private string getAttribute(string name)
        {
            string value;
            XmlAtributes.TryGetValue(name, out value);
            return value;
        }

        private void setAttribute(string name, string value)
        {
            if (XmlAtributes.ContainsKey(name))
                XmlAtributes[name] = value;
            else
                XmlAtributes.Add(name, value);
        }

        internal void AppendConditionToXPath(string condition)
        {
            string newXpath = XPath + condition;

            changeXPathInItems(XPath, newXpath);

            XPath = newXpath;
        }

        /// <summary>
        /// Replace swaps every occurrence of oldPart in each descendant's XPath, through all
        /// levels.
        /// </summary>
        private void changeXPathInItems(string oldPart, string newPart)
        {
            foreach (SchemaSetuperItem item in _items)
            {
                item.XPath = item.XPath.Replace(oldPart, newPart);
                item.changeXPathInItems(oldPart, newPart);
            }
        }
    }
}
