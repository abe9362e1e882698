using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;

namespace Quaretix.InShop.BusinessLayer.DataExchangeConfig
{
    /// <summary>
    /// One exchanged property (an object, a collection or a value) and how it is imported; its children are
    /// the exchanged properties of its value.
    /// </summary>
    public class ExchConfigItem
    {
        /// <summary>
        /// How a collection's items are imported: Synchronize adds, updates and deletes, Insert only adds,
        /// Update only updates, LEAVEALL adds and updates and leaves the items the source lacks.
        /// </summary>
        public enum EnumCollImportMode
        {
            Synchronize,
            Insert,
            Update,
            LEAVEALL,
            COMPLETE = Synchronize,
            INSERTONLY = Insert,
            UPDATEONLY = Update,
            // the exchange module's names (011)
            DEFAULT = Synchronize,
            ADDONLY = Insert
        }

        /// <summary>
        /// When a value is imported: always, only into a new object, only when not empty, or never.
        /// </summary>
        public enum EnumItemImportMode
        {
            Standard,
            InsertOnly,
            NotWhenEmpty,
            NoChanges,
            ALWAYS = Standard,
            INSERTONLY = InsertOnly,
            BYNOTNULLVALUE = NotWhenEmpty,
            NEVER = NoChanges,
            Append = InsertOnly,
            Disabled = NoChanges,
            // the upload scheme's modes (011's ImportSchemaSetuperUIHelper: Always, None, OnlyNew, NotEmpty)
            None = NoChanges,
            OnlyNew = InsertOnly,
            NotEmpty = NotWhenEmpty
        }

        /// <summary>
        /// Which items of a collection the keys select: those matching them, or all.
        /// </summary>
        public enum JSKeysMode
        {
            Default,
            All,
            // the exchange module's names (011): the keys select the items, the others are left; all
            // items are taken, so those the keys lack are removed
            LeaveOthers = Default,
            RemoveOthers = All
        }

        public string Property { get; set; }

        public ExchConfigItem[] ChildItems { get; set; } = new ExchConfigItem[0];

        /// <summary>
        /// Collection config name of a bound collection.
        /// </summary>
        public string BindCollection { get; set; }

        public bool BindISObject { get; set; }

        /// <summary>
        /// Item of the bound collection's sub-collection.
        /// </summary>
        public ExchConfigItem BindSubitem { get; set; }

        public bool ClearCollection { get; set; }

        public EnumCollImportMode CollectionImportMode { get; set; }

        public EnumItemImportMode ImportMode { get; set; }

        public bool CreateNewEnabled { get; set; }

        public bool DefaultDisabled { get; set; }

        /// <summary>
        /// Value set when the imported data lacks the property; null when none.
        /// </summary>
        public string DefaultValue { get; set; }

        public bool UpdateDisabled { get; set; }

        public string ItemOwnerProperty { get; set; }

        public string OwnerProperty { get; set; }

        public string ObjectAsProperty { get; set; }

        /// <summary>
        /// JSON keys selecting the collection's items.
        /// </summary>
        public string Keys { get; set; }

        /// <summary>
        /// Set when the property has several items, one per key selection.
        /// </summary>
        public string KeySelection { get; set; }

        public ProtectionLevel Protection { get; set; }

        /// <summary>
        /// The item an exchange config element describes: the property is the element's name (or its
        /// Property attribute), an attribute named like a settable property sets it (enums by name,
        /// without regard to case), ItemImportMode (the upload scheme's mode of the field) sets
        /// ImportMode, and each child element is a child item.
        /// </summary>
        public static ExchConfigItem FromXml(XmlNode node)
        {
            ExchConfigItem item = new ExchConfigItem();
            item.Property = node.Name;
            SetFromAttributes(item, node);
            XmlAttribute itemImportMode = node.Attributes == null ? null : node.Attributes["ItemImportMode"];
            if (itemImportMode != null && itemImportMode.Value != string.Empty)
                item.ImportMode = (EnumItemImportMode)Enum.Parse(typeof(EnumItemImportMode), itemImportMode.Value, true);
            List<ExchConfigItem> children = new List<ExchConfigItem>();
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element)
                    children.Add(FromXml(child));
            }
            item.ChildItems = children.ToArray();
            return item;
        }

        /// <summary>
        /// Sets the settable properties of target named like the node's attributes.
        /// </summary>
        public static void SetFromAttributes(object target, XmlNode node)
        {
            if (node.Attributes == null) return;
            foreach (XmlAttribute attribute in node.Attributes)
            {
                PropertyInfo property = target.GetType().GetProperty(attribute.Name,
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property == null || !property.CanWrite) continue;
                Type type = property.PropertyType;
                object value;
                if (type.IsEnum)
                    value = Enum.Parse(type, attribute.Value, true);
                else if (type == typeof(bool))
                    value = attribute.Value == "1" || attribute.Value.Equals("true", StringComparison.OrdinalIgnoreCase);
                else if (type == typeof(string))
                    value = attribute.Value;
                else
                    value = Convert.ChangeType(attribute.Value, type, System.Globalization.CultureInfo.InvariantCulture);
                property.SetValue(target, value, null);
            }
        }

        /// <summary>
        /// The children that give a default value.
        /// </summary>
        public List<ExchConfigItem> ChildsWithDefault
        {
            get { return new List<ExchConfigItem>(Array.FindAll(ChildItems, c => c.DefaultValue != null)); }
        }

        /// <summary>
        /// The first child for the property (any case); null when none.
        /// </summary>
        public ExchConfigItem FindSubItem(string property)
        {
            return Array.Find(ChildItems, c => string.Equals(c.Property, property, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Every child for the property (any case), e.g. one per key selection.
        /// </summary>
        public List<ExchConfigItem> FindSubItems(string property)
        {
            return new List<ExchConfigItem>(Array.FindAll(ChildItems, c => string.Equals(c.Property, property, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>
        /// Every child for the property given in lower case.
        /// </summary>
        public List<ExchConfigItem> FindSubItemsL(string lProperty)
        {
            return FindSubItems(lProperty);
        }

        /// <summary>
        /// Whether a child's property ends with the suffix, the one named except left out.
        /// </summary>
        public bool HasSubItemWithSuffix(string suffix, string except)
        {
            return Array.Exists(ChildItems, c => c.Property != null && c.Property.EndsWith(suffix, StringComparison.OrdinalIgnoreCase)
                && !string.Equals(c.Property, except, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Whether one of the properties is imported into an existing object (of the given type) by a child
        /// of this item: not NoChanges, not update-disabled, and InsertOnly only when insert is set.
        /// </summary>
        public bool GetHasChildsWithoutRestrictions(List<string> properties, Type objectType, bool insert)
        {
            foreach (string property in properties)
            {
                foreach (ExchConfigItem child in FindSubItems(property))
                {
                    if (child.ImportMode == EnumItemImportMode.NoChanges || child.UpdateDisabled && !insert)
                        continue;
                    if (child.ImportMode == EnumItemImportMode.InsertOnly && !insert)
                        continue;
                    return true;
                }
            }
            return false;
        }
    }
}
