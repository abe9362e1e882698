/*
 * Holds a layout tag: its stored fields live in a TagAttributes record that the base class reads
 * and writes through the Attributes override, and each getter calls CheckAttributes before reading
 * a field. The owning group is resolved from IDTagGroups through GetPropertyValue. The property
 * collection is built on first use, and named values are read and written through it. Saving
 * writes the tag's own fields first and the properties after them, and only when the collection
 * was ever created.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.LayoutModule
{
    /// <summary>
    /// A tag of a tag group: a named set of typed properties, each with its value.
    /// </summary>
    public class Tag : BaseBusinessObject
    {
        private TagAttributes _Attributes = new TagAttributes();
        private TagGroups _TagGroups;
        private TagPropertiesCollection _TagProperties;

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public Tag(BusinessCore inBusinessCore) : base(inBusinessCore) { }

        public Tag(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

        public Tag(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

        public int IDTag
        {
            get
            {
                CheckAttributes("IDTag");
                return _Attributes.IDTag;
            }
        }

        public int IDTagGroups
        {
            get
            {
                CheckAttributes("IDTagGroups");
                return _Attributes.IDTagGroups;
            }
        }

        public string Name
        {
            get
            {
                CheckAttributes("Name");
                return _Attributes.Name;
            }
            set { _Attributes.Name = SetAttrribute(ref _Attributes.Name, value); }
        }

        public string Description
        {
            get
            {
                CheckAttributes("Description");
                return _Attributes.Description;
            }
            set { _Attributes.Description = SetAttrribute(ref _Attributes.Description, value); }
        }

        /// <summary>
        /// The group the tag belongs to; setting it also sets IDTagGroups.
        /// </summary>
        public TagGroups TagGroups
        {
            get { return _TagGroups = (TagGroups)GetPropertyValue("TagGroups", _TagGroups, IDTagGroups); }
            // SetProperty also stores the group's IDTagGroups in the attributes, or int.MinValue
            // (no group) when value is null.
            set { _TagGroups = (TagGroups)SetProperty(_TagGroups, value, ref _Attributes.IDTagGroups, value != null ? value.IDTagGroups : int.MinValue); }
        }

        public TagPropertiesCollection TagProperties
        {
            get
            {
                // The collection is created only here, so SaveAttrs and GetPropertiesState leave
                // properties alone when nothing ever read them.
                if (_TagProperties == null)
                    _TagProperties = new TagPropertiesCollection(_BusinessCore, "TagProperties", this);
                return _TagProperties;
            }
        }

        /// <summary>
        /// The property of that name (any case); null when the tag has none.
        /// </summary>
        public TagProperties GetTagProperty(string name)
        {
            // The scan returns the first match, so when two names differ only in case, the earlier
            // property wins; the first call to TagProperties creates the collection.
            for (int i = 0; i < TagProperties.Count; i++)
            {
                if (string.Equals(TagProperties[i].Name, name, StringComparison.OrdinalIgnoreCase))
                    return TagProperties[i];
            }
            return null;
        }

        /// <summary>
        /// The value of the named property; null when the tag has no such property.
        /// </summary>
        public object GetTagValue(string name)
        {
            TagProperties property = GetTagProperty(name);
            // A missing property gives null here, where SetTagValue would throw.
            return property == null ? null : property.GetTagPropertyValue();
        }

        public void SetTagValue(string name, object value)
        {
            SetTagValue(name, value, false);
        }

        /// <summary>
        /// Sets the value of the named property. A missing property is added (typed by the value) when
        /// createIfMissing is set; otherwise EPropertyMissing is thrown.
        /// </summary>
        public void SetTagValue(string name, object value, bool createIfMissing)
        {
            TagProperties property = GetTagProperty(name);
            if (property == null)
            {
                if (!createIfMissing)
                    throw new EPropertyMissing(string.Format("Tag {0} has no property {1}", Name, name));
                property = new TagProperties(_BusinessCore);
                property.TagItem = this;
                property.Name = name;
                // A new property uses its name as its TextID as well.
                property.TextID = name;
                // The type comes from the runtime type of the value, so an int gives
                // "System.Int32"; value must therefore be non-null when the property is created.
                property.strType = value.GetType().FullName;
                // Adding the property to the collection is what makes SaveAttrs store it along
                // with the tag.
                TagProperties.Add(property);
            }
            // This runs for both existing and new properties, so the value is always set through
            // the property.
            property.SetTagPropertyValue(value);
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            base.SaveAttrs(CheckVersion);
            // A null collection means the properties were never loaded, so none of them can have
            // changed.
            if (_TagProperties != null)
                _TagProperties.SaveCollection(CheckVersion);
        }

        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState res = base.GetPropertiesState();
            // A change in any loaded property marks the whole tag UPDATED, even when its own
            // fields are unchanged.
            if (_TagProperties != null && WriteCollectionToSaveInfos(_TagProperties, "TagProperties") != EnumSaveState.UNCHANGED)
                res = EnumSaveState.UPDATED;
            return res;
        }
    }
}
