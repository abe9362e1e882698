/*
 * Holds one profile's text value of a tag property. IDProfile names the profile and
 * IDTagProperties links the value to its property. The three-argument constructor is how
 * TagProperties.SetTagPropertyValue makes a new entry. Reads go through CheckAttributes, and the
 * property link is loaded lazily through GetPropertyValue.
 */
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    /// <summary>
    /// The value of a tag property in one shop profile, as text (XmlFormatter).
    /// </summary>
    public class TagPropertiesValues : BaseBusinessObject
    {
        private TagPropertiesValuesAttributes _Attributes = new TagPropertiesValuesAttributes();
        private TagProperties _TagProperties;

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public TagPropertiesValues(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

        public TagPropertiesValues(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

        /// <summary>
        /// A new value of the property in the profile.
        /// </summary>
        public TagPropertiesValues(BusinessCore inBusinessCore, TagProperties property, int idProfile) : base(inBusinessCore)
        {
            // Going through the TagProperties setter also copies the property's IDTagProperties
            // into the attributes, or int.MinValue when property is null.
            TagProperties = property;
            // IDProfile has no setter, so the profile is fixed here when the value is created.
            _Attributes.IDProfile = idProfile;
        }

        public int IDTagProperties
        {
            get
            {
                CheckAttributes("IDTagProperties");
                return _Attributes.IDTagProperties;
            }
        }

        public TagProperties TagProperties
        {
            get { return _TagProperties = (TagProperties)GetPropertyValue("TagProperties", _TagProperties, IDTagProperties); }
            set { _TagProperties = (TagProperties)SetProperty(_TagProperties, value, ref _Attributes.IDTagProperties, value != null ? value.IDTagProperties : int.MinValue); }
        }

        public int IDProfile
        {
            get
            {
                CheckAttributes("IDProfile");
                return _Attributes.IDProfile;
            }
        }

        public string Value
        {
            get
            {
                CheckAttributes("Value");
                return _Attributes.Value;
            }
            // Keeps the XmlFormatter text as given; this class does no conversion of its own.
            set { _Attributes.Value = SetAttrribute(ref _Attributes.Value, value); }
        }
    }
}
