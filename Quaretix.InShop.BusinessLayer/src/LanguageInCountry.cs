/*
 * Holds one country–language link as a plain, serializable attributes object
 * (LanguageInCountryAttributes) and wraps it in a business object, LanguageInCountry. Each scalar
 * getter calls CheckAttributes with the field's name before reading the field, and each setter
 * goes through SetAttrribute with that same name. The Country and Language properties resolve
 * their objects from IDCountry and IDLanguage through GetPropertyValue. Assigning either object
 * writes its key back into the shared attributes, so the ID and the cached object change together.
 */
using System;
using System.Reflection;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Stored fields of a link between a country and a language; int.MinValue marks an unset key or
    /// ordering.
    /// </summary>
    [Serializable]
    public class LanguageInCountryAttributes : BaseAttributes
    {
        /// <summary>
        /// The base class reaches the primary key only through these two overrides, and both map it
        /// onto IDRow.
        /// </summary>
        public override void SetPrimaryKey(Int32 Value) { this.IDRow = Value; }
        public override Int32 GetPrimaryKey() { return this.IDRow; }
        
        public Int32 IDRow = Int32.MinValue;
        public Int32 IDCountry = Int32.MinValue;
        public Int32 IDLanguage = Int32.MinValue;
        public Int32 Ordering = Int32.MinValue;
        /// <summary>
        /// A new link starts out not marked as the default language.
        /// </summary>
        public bool IsDefault = false;
    }

    /// <summary>
    /// Links one language to one country, with its display ordering and a flag for the default
    /// language.
    /// </summary>
    public partial class LanguageInCountry : BaseBusinessObject
    {
        //Attributes
        private LanguageInCountryAttributes _Attributes = new LanguageInCountryAttributes();

        //Sub-objects
        private Country _Country = null;
        /// <summary>
        /// Cached sub-object, loaded lazily from IDLanguage.
        /// </summary>
        private Language _Language = null;

        /// <summary>
        /// This returns the same instance that the properties read and write, so base-class
        /// operations on Attributes see every change made through the setters.
        /// </summary>
        protected override BaseAttributes Attributes { get { return this._Attributes; } }

        //Specific methods

        public LanguageInCountry(BusinessCore inBusinessCore, Int32 PrimaryKey) : base(inBusinessCore, PrimaryKey)
        { }

        public LanguageInCountry(BusinessCore inBusinessCore, ObjectData Data, String Property) : base(inBusinessCore, Data, Property)
        { }

        internal LanguageInCountry(BusinessCore inBusinessCore) : base(inBusinessCore)
        {}

        public LanguageInCountry(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects)
        {}

        public LanguageInCountry(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects)
        {}

        /// <summary>
        /// IDRow has no setter here; it changes only through SetPrimaryKey on the attributes
        /// object.
        /// </summary>
        public Int32 IDRow
        {
            get { this.CheckAttributes("IDRow"); return this._Attributes.IDRow; }
        }

        public Int32 IDCountry
        {
            get { this.CheckAttributes("IDCountry"); return this._Attributes.IDCountry; }
            // The field ends up holding whatever SetAttrribute returns, which is also the value it
            // was passed by ref.
            set { this._Attributes.IDCountry = SetAttrribute(ref this._Attributes.IDCountry, value, "IDCountry"); }
        }

        public Int32 IDLanguage
        {
            get { this.CheckAttributes("IDLanguage"); return this._Attributes.IDLanguage; }
            set { this._Attributes.IDLanguage = SetAttrribute(ref this._Attributes.IDLanguage, value, "IDLanguage"); }
        }

        public Int32 Ordering
        {
            get { this.CheckAttributes("Ordering"); return this._Attributes.Ordering; }
            set { this._Attributes.Ordering = SetAttrribute(ref this._Attributes.Ordering, value, "Ordering"); }
        }

        public bool IsDefault
        {
            get { this.CheckAttributes("IsDefault"); return this._Attributes.IsDefault; }
            set { this._Attributes.IsDefault = SetAttrribute(ref this._Attributes.IsDefault, value, "IsDefault"); }
        }

        /// <summary>
        /// The getter stores the resolved object back in _Country, so each later read hands that
        /// cached object to GetPropertyValue.
        /// </summary>
        public Country Country
        {
            // Loads the country lazily from IDCountry. Setting null stores Int32.MinValue as the
            // key.
            get { return this._Country = (Country)this.GetPropertyValue("Country", this._Country, this.IDCountry); }
            set { this._Country = (Country)this.SetProperty(this._Country, value, ref this._Attributes.IDCountry, (value != null ? value.IDCountry : Int32.MinValue), "Country"); }
        }

        [ExchangeAttrs(true)]
        public Language Language
        {
            // Setting the language also updates IDLanguage, and setting null stores
            // Int32.MinValue.
            get { return this._Language = (Language)this.GetPropertyValue("Language", this._Language, this.IDLanguage);}
            // The reference passed in is the attributes field itself, so SetProperty can update
            // the stored key.
            set { this._Language = (Language)this.SetProperty(this._Language, value, ref this._Attributes.IDLanguage, (value != null ? value.IDLanguage : Int32.MinValue), "Language");}
        }
    }
}
