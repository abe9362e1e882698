/*
 * Turns an import schema into a drop-down tree where each node's value sets whether and how that
 * part is imported, then saves the choices. FillDropDownTreeView loads a SchemaSetuperItem tree,
 * either from external XML or, when a config provider is given, from stored values. It caches that
 * tree per schema path and maps it recursively into pattern nodes through GetPatternNode.
 * treeView_ValueChanged writes each choice back into the cached items through the node tags, which
 * the save methods then persist. Options must be set before filling, and a path must be filled
 * before either save method is called for it.
 */
using System.Xml;
using System.Collections.Generic;
using Quaretix.InShop.Designer.Languages;
using IConfigProvider = Quaretix.InShop.DatabaseLayer.IConfigProvider;
using Quaretix.InShop.BusinessLayer.BusinessConfig.Schemes;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    /// <summary>
    /// Settings that the helper reads while loading and building the tree. ReadSettingEnabled and
    /// HasLangAttrsByISObjectType reach SchemaSetuper only when a config provider is present.
    /// </summary>
    public class SchemaOptions
    {
        public string SettingSection { get; set; } = string.Empty;
 
        public bool ReadSettingEnabled { get; internal set; } = true;
        public bool HideDisabled { get; set; }

        public bool UseNonGUIMembers { get; set; }

        public Dictionary<string, bool> HasLangAttrsByISObjectType { get; set; }
        /// <summary>
        /// GetPatternNode applies this value to schema items whose own DisplayValue is null or
        /// empty.
        /// </summary>
        public string DefaultDisplayValue { get; internal set; }
        /// <summary>
        /// When non-null, each node whose XmlPath is not in this list is flagged missing, matching
        /// without regard to case. When null, no node is flagged.
        /// </summary>
        public List<string> ExistingPaths { get; set; }
    }

    public class ImportSchemaSetuperUIHelper
    {
        /// <summary>
        /// These values match the string form of the schema's available values and are also the
        /// ImageList keys, so a node's icon follows its chosen value.
        /// </summary>
        public const string AlwaysValue = "Always";
        public const string NoneValue = "None";
        public const string OnlyNewValue = "OnlyNew";
        public const string NotEmptyValue = "NotEmpty";
        /// <summary>
        /// Holds the cached schema item tree for each schema path. The tree view edits these same
        /// objects through its node tags, and both save methods read them.
        /// </summary>
        Dictionary<string, SchemaSetuperItem> importScheme = new Dictionary<string, SchemaSetuperItem>();
        private LanguageManager languageManager;

        public SchemaOptions Options { get; set; } = new SchemaOptions();

        private IConfigProvider configProvider;
        /// <summary>
        /// Built from Options.ExistingPaths during a fill and stays null until that list is set.
        /// </summary>
        private Dictionary<string, bool> _existingPaths;


        /// <summary>
        /// With no config provider, FillDropDownTreeView loads values from the external XML, and
        /// the other non-GUI flag is false.
        /// </summary>
        public ImportSchemaSetuperUIHelper(LanguageManager languageManager)
            : this(languageManager, null, false)
        {
        }


        /// <param name="configProvider">It will load values (NEW behavior) or analyze DB values (OLD CDE behavior)</param>
        /// <param name="useNonGUIMembers">Desktop and ISDM uses true (everything will be imported), server uses false (listed values will be imported)</param>
        public ImportSchemaSetuperUIHelper(LanguageManager languageManager, IConfigProvider configProvider, bool useNonGUIMembers)
        {
            this.configProvider = configProvider;
            Options.UseNonGUIMembers = useNonGUIMembers;
            this.languageManager = languageManager;
        }


        public void FillDropDownTreeView(DropDownTreeView treeView, string schemaPath, XmlDocument externalSchemaSetting)
        {

            SchemaSetuperItem schemaSetuperItem = null;

            //no configprovider is used only for designer import to store all options
            if (configProvider == null)
            {
                // Without a provider, values come from externalSchemaSetting and disabled items
                // are left out.
                var schemaSetuper = new SchemaSetuper(null, Options.UseNonGUIMembers);
                schemaSetuper.OmitDisabled = true;
                schemaSetuperItem = schemaSetuper.GeSchemaWithExternalValues(schemaPath, externalSchemaSetting);
            }
            else
            {
                // With a provider, the reading options are copied over and values are loaded from
                // the stored settings.
                var schemaSetuper = new SchemaSetuper(configProvider, Options.UseNonGUIMembers);
                schemaSetuper.OmitDisabled = true;
                schemaSetuper.ReadSettingEnabled = Options.ReadSettingEnabled;
                schemaSetuper.SettingSection = Options.SettingSection;
                schemaSetuper.HasLangAttrsByISObjectType = Options.HasLangAttrsByISObjectType;

                schemaSetuperItem = schemaSetuper.GeSchemaWithDBValues(schemaPath);
            }
            if (Options.ExistingPaths != null)
            {
                // A list holding the same path twice, even differing only in case, makes Add throw
                // ArgumentException.
                _existingPaths = new Dictionary<string, bool>(System.StringComparer.CurrentCultureIgnoreCase);
                foreach (var item in Options.ExistingPaths)
                    _existingPaths.Add(item, true);
            }

            // The first fill for a path also gives the tree view a new ImageList. A later fill
            // reuses that ImageList and only rebuilds the nodes.
            if (!importScheme.ContainsKey(schemaPath))
            {
                importScheme.Add(schemaPath, schemaSetuperItem);
                treeView.ImageList = new System.Windows.Forms.ImageList();
                treeView.ImageList.Images.Add(AlwaysValue, Properties.Resources.Always);
                treeView.ImageList.Images.Add(NoneValue, Properties.Resources.None);
                treeView.ImageList.Images.Add(OnlyNewValue, Properties.Resources.OnlyNew);
                treeView.ImageList.Images.Add(NotEmptyValue, Properties.Resources.NotEmpty);


                // Removing the handler before adding it keeps it attached only once when the same
                // tree view is filled repeatedly.
                treeView.ValueChanged -= new System.EventHandler<GUI.Components.ValueChangedEventArgs>(treeView_ValueChanged);
                treeView.ValueChanged += new System.EventHandler<GUI.Components.ValueChangedEventArgs>(treeView_ValueChanged);
                // Nodes[0] is read straight after this call, so an empty node collection here
                // would throw.
                treeView.CreateTreeNodes(GetPatternNode(schemaSetuperItem));
                //Expand root
                treeView.Nodes[0].Expand();
            }
            else //If treeview for schema already exists then schema is changed so rebuild tree
            {
                // Replacing the cached item means later saves use the freshly loaded schema.
                importScheme[schemaPath] = schemaSetuperItem;
                treeView.ValueChanged -= new System.EventHandler<GUI.Components.ValueChangedEventArgs>(treeView_ValueChanged);
                treeView.ValueChanged += new System.EventHandler<GUI.Components.ValueChangedEventArgs>(treeView_ValueChanged);
                treeView.CreateTreeNodes(GetPatternNode(schemaSetuperItem));
                //Expand root
                treeView.Nodes[0].Expand();
            }


        }

        /// <summary>
        /// Throws KeyNotFoundException if schemaPath was never filled. The XML file is always
        /// written, and stored values are saved only when a config provider is present. Errors from
        /// xmlDoc.Save are not caught here.
        /// </summary>
        public void SaveSchema(string schemaPath, string fileName)
        {
            var schemaSetuperItem = importScheme[schemaPath];
            var schemaSetuper = new SchemaSetuper(configProvider, Options.UseNonGUIMembers);
            schemaSetuper.SettingSection = Options.SettingSection;
            XmlDocument xmlDoc = schemaSetuper.SaveToXmlDocument(schemaSetuperItem, fileName);



            xmlDoc.Save(fileName);
            if (configProvider != null)
            {
                schemaSetuper.SaveSchemaValuesToDb(schemaPath, schemaSetuperItem);
            }
        }

        /// <summary>
        /// Returns the external schema XML even when no file is written, whether because fileName
        /// is null or empty or because the write fails with IOException. Other exceptions still
        /// propagate.
        /// </summary>
        public string SaveExternalSchema(string schemaPath, string fileName)
        {
            var schemaSetuperItem = importScheme[schemaPath];
            var externalSchema = SchemaSetuper.GetExternalSchema(schemaSetuperItem);
            try
            {
                if (!string.IsNullOrEmpty(fileName))
                {
                    // An empty schema produces an empty file instead of an XML save.
                    if (!string.IsNullOrEmpty(externalSchema.OuterXml))
                        externalSchema.Save(fileName);
                    else
                        System.IO.File.WriteAllText(fileName, string.Empty);
                }
            }
            catch (System.IO.IOException)
            {
                //file is locked, cannot be written
            }
            return externalSchema.OuterXml;
        }

        /// <summary>
        /// Builds the pattern node for one schema item and then recurses depth-first into its
        /// children, keeping their order.
        /// </summary>
        public DropDownTreeViewPatternNode GetPatternNode(SchemaSetuperItem schemaSetuperItem)
        {
            DropDownTreeViewPatternNode node = new DropDownTreeViewPatternNode();
            node.Tag = schemaSetuperItem;
            if (!schemaSetuperItem.IsRoot && !schemaSetuperItem.IsCollectionRoot)
            {
                foreach (var item in schemaSetuperItem.AvailableValues)
                {
                    // Each raw value gets a localized label. Any value other than Always, OnlyNew
                    // or NotEmpty, None included, gets the fallback label.
                    string strItem = item.ToString();
                    ItemObject itemObject = new ItemObject(item);
                    if (strItem == AlwaysValue)
                        itemObject.Text = languageManager.GetString(3903);
                    else if (strItem == OnlyNewValue)
                        itemObject.Text = languageManager.GetString(3904);
                    else if (strItem == NotEmptyValue)
                        itemObject.Text = languageManager.GetString(4089);
                    else
                        itemObject.Text = languageManager.GetString(3905);

                    node.AvailableValues.Add(itemObject);
                }
            }
            if (schemaSetuperItem.IsCollectionRoot)
            {
                node.IsMain = true;
            }
            // This returns false whenever no existing-path list was given.
            node.IsMissing = IsMissingPath(schemaSetuperItem.XmlPath);
            node.DropdownDisabled = schemaSetuperItem.IsRoot || schemaSetuperItem.IsCollectionRoot;
            node.DisplayText = schemaSetuperItem.DisplayText;
            if (string.IsNullOrEmpty(node.DisplayText))
                node.DisplayText = schemaSetuperItem.Name;

            // The default is written into the schema item itself, not just into the node, so it
            // reaches whatever later reads DisplayValue.
            if (string.IsNullOrEmpty(schemaSetuperItem.DisplayValue))
                schemaSetuperItem.DisplayValue = Options.DefaultDisplayValue;

            // The raw value string is wrapped here. Because ItemObject.Equals compares strings
            // case-insensitively, "always" equals an "Always" entry.
            node.SetValue = new ItemObject(schemaSetuperItem.DisplayValue);
            // A node is hidden if it is the root or marked invisible. A disabled item is hidden
            // only when HideDisabled is set; for example, a visible disabled item still shows
            // while HideDisabled is false.
            node.Visible = !schemaSetuperItem.IsRoot && schemaSetuperItem.Visible && (!schemaSetuperItem.IsDisabled || !Options.HideDisabled);

            var conditions = new List<IConditions>();

            // KeySelection is matched exactly, including case, and an unrecognized value adds no
            // condition. "Pricelists|Currencies" adds two separate conditions built from the same
            // keys string.
            if (!string.IsNullOrEmpty(schemaSetuperItem.KeySelection))
            {
                if (schemaSetuperItem.KeySelection == "Languages")
                {
                    List<Language> languages = getLanguageListByKeys(schemaSetuperItem.Keys);
                    conditions.Add(new LanguagesCondition(schemaSetuperItem.Keys, languages));
                }
                else if (schemaSetuperItem.KeySelection == "Storerooms")
                {
                    List<Storeroom> storerooms = getStoreroomListByKeys(schemaSetuperItem.Keys);
                    conditions.Add(new StoreroomsCondition(schemaSetuperItem.Keys, storerooms));
                }
                else if (schemaSetuperItem.KeySelection == "Pricelists")
                {
                    List<PriceList> pricelists = getPricelistsByKeys(schemaSetuperItem.Keys);
                    conditions.Add(new PricelistCondition(schemaSetuperItem.Keys, pricelists));
                }
                else if (schemaSetuperItem.KeySelection == "Currencies")
                {
                    List<Currency> currencies = getCurrencyListByKeys(schemaSetuperItem.Keys);
                    conditions.Add(new CurrencyCondition(schemaSetuperItem.Keys, currencies));
                }
                else if (schemaSetuperItem.KeySelection == "Pricelists|Currencies")
                {
                    List<PriceList> pricelists = getPricelistsByKeys(schemaSetuperItem.Keys);
                    List<Currency> currencies = getCurrencyListByKeys(schemaSetuperItem.Keys);
                    conditions.Add(new PricelistCondition(schemaSetuperItem.Keys, pricelists));
                    conditions.Add(new CurrencyCondition(schemaSetuperItem.Keys, currencies));
                }
            }

            if (!string.IsNullOrEmpty(schemaSetuperItem.Options))
            {
                // Options is lowercased before matching, so case does not matter here, and an
                // unknown value adds nothing. Languages, storerooms and properties share one
                // condition type that differs only by key type.
                switch (schemaSetuperItem.Options.ToLower())
                {
                    case "langsimportmode":
                        conditions.Add(new CollectionImportModeCondition(schemaSetuperItem.CollectionImportMode, ISObjectTypeEnum.LANGUAGE));
                        break;
                    case "pricesimportmode":
                        conditions.Add(new PricesImportModeCondition(schemaSetuperItem.CollectionImportMode));
                        break;
                    case "storeroomsimportmode":
                        conditions.Add(new CollectionImportModeCondition(schemaSetuperItem.CollectionImportMode, ISObjectTypeEnum.STOREROOM));
                        break;
                    case "propsimportmode":
                        conditions.Add(new CollectionImportModeCondition(schemaSetuperItem.CollectionImportMode, ISObjectTypeEnum.PROPERTY));
                        break;
                }
            }

            // With no conditions, node.Conditions is left unset. For example, KeySelection
            // "Pricelists|Currencies" together with Options "PricesImportMode" gives three
            // conditions, which are wrapped in a MultipleConditions.
            if (conditions.Count > 1)
                node.Conditions = new MultipleConditions(conditions);
            else if (conditions.Count == 1)
                node.Conditions = conditions[0];


            foreach (var item in schemaSetuperItem.Items)
            {
                node.Items.Add(GetPatternNode(item));
            }
            return node;
        }

        /// <summary>
        /// A path is missing only when an existing-path set was built and does not contain the
        /// path, ignoring case.
        /// </summary>
        private bool IsMissingPath(string path)
        {
            if (_existingPaths != null)
                return !_existingPaths.ContainsKey(path);
            return false;
        }

        /// <summary>
        /// Parses the keys string and resolves each value under the "Language" key by external ID,
        /// in order. An empty keys string or an absent key gives an empty list.
        /// </summary>
        private List<Language> getLanguageListByKeys(string keys)
        {
            List<Language> list = new List<Language>();
            if (string.IsNullOrEmpty(keys))
                return list;
            JSKeys jkeys = new JSKeys(keys);
            JSKey jkey = jkeys.FindName("Language");
            if (jkey != null)
            {
                foreach (string key in jkey.Values)
                {
                    Language item = InstanceInfo.Infrastructure.BusinessCore.GetLanguageByExtID(key);
                    list.Add(item);
                }
            }
            return list;
        }

        /// <summary>
        /// Works the same way for the "Storeroom" key, resolving each value with GetStoreroom.
        /// </summary>
        private List<Storeroom> getStoreroomListByKeys(string keys)
        {
            List<Storeroom> list = new List<Storeroom>();
            if (string.IsNullOrEmpty(keys))
                return list;
            JSKeys jkeys = new JSKeys(keys);
            JSKey jkey = jkeys.FindName("Storeroom");
            if (jkey != null)
            {
                foreach (string key in jkey.Values)
                {
                    Storeroom item = InstanceInfo.Infrastructure.BusinessCore.GetStoreroom(key);
                    list.Add(item);
                }
            }
            return list;
        }

        /// <summary>
        /// Works the same way for the "Pricelist" key, resolving each value by external ID.
        /// </summary>
        private List<PriceList> getPricelistsByKeys(string keys)
        {
            List<PriceList> list = new List<PriceList>();
            if (string.IsNullOrEmpty(keys))
                return list;
            JSKeys jkeys = new JSKeys(keys);
            JSKey jkey = jkeys.FindName("Pricelist");
            if (jkey != null)
            {
                foreach (string key in jkey.Values)
                {
                    PriceList item = InstanceInfo.Infrastructure.BusinessCore.GetPriceListByExternalID(key);
                    list.Add(item);
                }
            }

            return list;
        }

        /// <summary>
        /// Works the same way for the "Currency" key, resolving each value with GetCurrency.
        /// </summary>
        private List<Currency> getCurrencyListByKeys(string keys)
        {
            List<Currency> list = new List<Currency>();
            if (string.IsNullOrEmpty(keys))
                return list;
            JSKeys jkeys = new JSKeys(keys);
            JSKey jkey = jkeys.FindName("Currency");
            if (jkey != null)
            {
                foreach (string key in jkey.Values)
                {
                    Currency item = InstanceInfo.Infrastructure.BusinessCore.GetCurrency(key);
                    list.Add(item);
                }
            }
            return list;
        }


        /// <summary>
        /// Writes the chosen value back into the schema item tagged on the node, then updates node
        /// colours, the parent's value and the icon.
        /// </summary>
        private void treeView_ValueChanged(object sender, GUI.Components.ValueChangedEventArgs e)
        {
            if (e.NewValue != null)
            {

                // NewValue must be an ItemObject, since any other type throws InvalidCastException
                // here.
                ItemObject itemObject = (ItemObject)e.NewValue;
                // An ItemObject with a null Item counts as Always.
                string always = itemObject.Item != null ? itemObject.Item.ToString() : AlwaysValue;

                ((SchemaSetuperItem)e.DropDownTreeNode.PatternNode.Tag).DisplayValue = always; //It is debug info in order to show value in xml
                // Choosing None greys the node and all its descendants, recursively.
                if (always == NoneValue)
                {
                    e.DropDownTreeNode.ForeColor = System.Drawing.Color.Gray;
                    showChildrenAsDisabled(e.DropDownTreeNode);
                }
                else
                {
                    // Any other choice only restores colour on direct children that are not
                    // themselves None, so deeper grey nodes keep their colour.
                    e.DropDownTreeNode.ForeColor = System.Drawing.Color.Black;
                    showChildrenAsEnabled(e.DropDownTreeNode);
                    var parent = e.DropDownTreeNode.Parent as DropDownTreeNode;
                    // When the parent has no value or is set to None, it receives the child's new
                    // value. For example, a child set to OnlyNew under a None parent sets the
                    // parent to OnlyNew too.
                    if (parent != null && (parent.PatternNode.SetValue == null ||
                        (parent.PatternNode.SetValue as ItemObject).Item != null &&
                        (parent.PatternNode.SetValue as ItemObject).Item.ToString() == NoneValue))
                        //if value under parent has been set to None then parent ternnode must be set to Allways
                        (sender as DropDownTreeView).SetupNodeValue(parent, e.NewValue);
                }
                // The value string doubles as the ImageList key, so the icon matches the choice.
                e.DropDownTreeNode.ImageKey = always;
                e.DropDownTreeNode.SelectedImageKey = always;
            }
        }

        /// <summary>
        /// Greys every descendant at all depths, whatever value each one has.
        /// </summary>
        private void showChildrenAsDisabled(DropDownTreeNode node)
        {
            foreach (DropDownTreeNode item in node.Nodes)
            {
                item.ForeColor = System.Drawing.Color.Gray;
                showChildrenAsDisabled(item);
            }
        }

        /// <summary>
        /// Checks only direct children, and a child whose own value is None stays grey.
        /// </summary>
        private void showChildrenAsEnabled(DropDownTreeNode node)
        {
            foreach (DropDownTreeNode item in node.Nodes)
            {
                var setValue = item.PatternNode.SetValue as ItemObject;
                if (setValue == null || setValue.Item == null || setValue.Item.ToString() != NoneValue)
                    item.ForeColor = System.Drawing.Color.Black;
            }
        }


        /// <summary>
        /// Pairs a raw schema value with its display text. Equals compares by value, and ToString
        /// returns the display text.
        /// </summary>
        public class ItemObject
        {
            object item = null;
            string text = null;

            public ItemObject() { }
            public ItemObject(object item)
                : this(item, null) { }

            public ItemObject(object item, string text)
            {
                this.Item = item;
                this.Text = text;
            }

            public object Item
            {
                get { return item; }
                set { item = value; }
            }

            public string Text
            {
                get { return text; }
                set { text = value; }
            }

            /// <summary>
            /// Two string items are compared case-insensitively, and any other items are compared
            /// with object.Equals. Text plays no part in equality.
            /// </summary>
            public override bool Equals(object obj)
            {
                ItemObject other = obj as ItemObject;
                if (other == null)
                    return false;

                if (Item is string && other.Item is string)
                {
                    var left = Item as string;
                    var right = other.Item as string;

                    return (string.Compare(left, right, true) == 0);
                }

                return object.Equals(Item, other.Item);
            }
            /// <summary>
            /// Returns null when no text was given, for example after ItemObject(item) was used
            /// without setting Text.
            /// </summary>
            public override string ToString()
            {
                return this.text;
            }

        }

    }
}
