/*
 * Describes one typed property of a tag and converts its stored text to and from a value.
 * GetTagPropertyValue looks up the default profile's entry in the Values collection, which is made
 * on first use, falls back to DefaultValue, and parses the text with XmlFormatter into the type
 * strType names. SetTagPropertyValue formats the value and creates the default-profile entry when
 * it is missing. On save the property's own fields are written first, then its values, and a
 * changed value collection alone marks the property UPDATED.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Xml;

namespace Quaretix.InShop.LayoutModule
{
    /// <summary>
    /// A typed property of a tag. Its value is kept per shop profile (TagPropertiesValues); the
    /// Designer reads and writes the value of the default profile, falling back to DefaultValue.
    /// </summary>
    public class TagProperties : BaseBusinessObject
    {
        /// <summary>
        /// The shop's default profile.
        /// </summary>
        public const int DEFAULT_PROFILE = 1;

        private TagPropertiesAttributes _Attributes = new TagPropertiesAttributes();
        private Tag _TagItem;
        private TagPropertiesValuesCollection _Values;

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public TagProperties(BusinessCore inBusinessCore) : base(inBusinessCore) { }

        public TagProperties(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

        public TagProperties(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

        public int IDTagProperties
        {
            get
            {
                CheckAttributes("IDTagProperties");
                return _Attributes.IDTagProperties;
            }
        }

        public int IDTag
        {
            get
            {
                CheckAttributes("IDTag");
                return _Attributes.IDTag;
            }
        }

        /// <summary>
        /// The tag the property belongs to; setting it also sets IDTag.
        /// </summary>
        public Tag TagItem
        {
            get { return _TagItem = (Tag)GetPropertyValue("TagItem", _TagItem, IDTag); }
            // A null tag stores int.MinValue in IDTag, the unset marker that BaseModule writes as
            // NULL.
            set { _TagItem = (Tag)SetProperty(_TagItem, value, ref _Attributes.IDTag, value != null ? value.IDTag : int.MinValue); }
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

        /// <summary>
        /// Full name of the value's .NET type ("System.Boolean").
        /// </summary>
        public string strType
        {
            get
            {
                CheckAttributes("Type");
                return _Attributes.Type;
            }
            set { _Attributes.Type = SetAttrribute(ref _Attributes.Type, value); }
        }

        public string TextID
        {
            get
            {
                CheckAttributes("TextID");
                return _Attributes.TextID;
            }
            set { _Attributes.TextID = SetAttrribute(ref _Attributes.TextID, value); }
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

        public TagPropertiesValuesCollection Values
        {
            get
            {
                if (_Values == null)
                    _Values = new TagPropertiesValuesCollection(_BusinessCore, "Values", this);
                return _Values;
            }
        }

        /// <summary>
        /// The default profile's value, else the default value, as a value of the property's type.
        /// </summary>
        public object GetTagPropertyValue()
        {
            // Null when the default profile has no stored value.
            TagPropertiesValues value = Values.FindByProfile(DEFAULT_PROFILE);
            // DefaultValue has no property of its own, so its check is done here before the field
            // is read directly.
            CheckAttributes("DefaultValue");
            string text = value != null ? value.Value : _Attributes.DefaultValue;
            // The type lookup ignores case and does not throw. "System.Boolean" parses the text to
            // a bool, while a name Type.GetType cannot resolve, such as "Bool", leaves the value
            // as a string.
            return XmlFormatter.Parse(text, Type.GetType(strType, false, true) ?? typeof(string));
        }

        /// <summary>
        /// Sets the default profile's value.
        /// </summary>
        public void SetTagPropertyValue(object newValue)
        {
            TagPropertiesValues value = Values.FindByProfile(DEFAULT_PROFILE);
            // The first write for the default profile creates the value row and adds it to Values,
            // so later reads find it through FindByProfile.
            if (value == null)
            {
                value = new TagPropertiesValues(_BusinessCore, this, DEFAULT_PROFILE);
                Values.Add(value);
            }
            // The value is stored as XmlFormatter text, the form GetTagPropertyValue parses back.
            value.Value = XmlFormatter.Format(newValue);
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            // The property's fields are written first, then its values; the values collection is
            // saved only if it was created.
            base.SaveAttrs(CheckVersion);
            if (_Values != null)
                _Values.SaveCollection(CheckVersion);
        }

        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState res = base.GetPropertiesState();
            // A changed value collection marks the property UPDATED even when its own fields are
            // unchanged.
            if (_Values != null && WriteCollectionToSaveInfos(_Values, "Values") != EnumSaveState.UNCHANGED)
                res = EnumSaveState.UPDATED;
            return res;
        }
    }
}
