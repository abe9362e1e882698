/*
 * Holds the text of one property text value in one language, keyed by the pair of a
 * PropertyTextValue and a Language, plus a collection of such records. The business object keeps
 * its column values in a PropertyTextValueLangAttributes instance; most getters call
 * CheckAttributes before reading it, and the related PropertyTextValue and Language objects are
 * fetched through GetPropertyValue and cached in fields. Two constructors load a record by the two
 * foreign keys, and one of them can instead start a new unsaved record when none exists. The
 * collection finds an entry by language and, when its parent is a PropertyTextValue, refuses a
 * second entry for a language it already holds.
 */
using System;
using Quaretix.InShop.MicroCore.Catalogue.Properties;
using System.Reflection;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Misc;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer
{
    public class PropertyTextValueLangAttrs : BaseBusinessObject
    {

        /// <summary>
        /// Single store for all column values; the properties read and write through it, and the
        /// Attributes override hands the same instance to the base class.
        /// </summary>
        PropertyTextValueLangAttributes _Attributes = new PropertyTextValueLangAttributes();
        PropertyTextValue _PropertyTextValue;
        Language _Language;

        [ExchangeAttrs(true)]
        public string Value
        {
            get { CheckAttributes("Value"); return _Attributes.Value; }
            // SetAttrribute gets the field by ref plus the name "Value", and its result is stored
            // back into that same field.
            set { _Attributes.Value = SetAttrribute(ref _Attributes.Value, value, "Value"); }
        }
        public int IDLanguage
        {
            get { CheckAttributes("IDLanguage"); return _Attributes.IDLanguage; }
        }
        public int IDPropertyTextValue
        {
            get { CheckAttributes("IDPropertyTextValue"); return _Attributes.IDPropertyTextValue; }
        }
        public int IDRow
        {
            // IDRow is read without CheckAttributes, unlike the other ID getters.
            get { return _Attributes.IDRow; }
        }
        public PropertyTextValue PropertyTextValue
        {
            get
            {
                // The result is stored back into _PropertyTextValue, so the next call passes the
                // cached object to GetPropertyValue along with the key IDPropertyTextValue.
                return _PropertyTextValue = (PropertyTextValue)GetPropertyValue("PropertyTextValue",
                                                                                  _PropertyTextValue,
                                                                                  IDPropertyTextValue);
            }
            set
            {
                // Assigning null writes Int32.MinValue as the foreign key; otherwise the key comes
                // from the assigned object's IDPropertyTextValue.
                _PropertyTextValue = (PropertyTextValue)SetProperty(_PropertyTextValue, value,
                                  ref _Attributes.IDPropertyTextValue, value != null ? value.IDPropertyTextValue : System.Int32.MinValue);
            }
        }

        [ExchangeAttrs(true)]
        public Language Language
        {
            get { return _Language = (Language)GetPropertyValue("Language", _Language, IDLanguage); }
            set { _Language = (Language)SetProperty(_Language, value, ref _Attributes.IDLanguage, value != null ? value.IDLanguage : System.Int32.MinValue); }
        }


        public PropertyTextValueLangAttrs(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public PropertyTextValueLangAttrs(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        internal PropertyTextValueLangAttrs(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        public PropertyTextValueLangAttrs(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        public PropertyTextValueLangAttrs(BusinessCore inBusinessCore, PropertyTextValue inPropertyTextValue, Language inLanguage)
            : base(inBusinessCore)
        {
            // The key and name arrays go in the same order, the PropertyTextValue key for
            // intIDPropertyTextValue and then the Language key for intIDLanguage; there is no
            // catch, so a failed load reaches the caller.
            object[] keys = { inPropertyTextValue.PrimaryKey, inLanguage.PrimaryKey };
            string[] names = { "intIDPropertyTextValue", "intIDLanguage" };
            LoadByForeignKeys(names, keys);
        }
        public PropertyTextValueLangAttrs(BusinessCore inBusinessCore, PropertyTextValue inPropertyTextValue, Language inLanguage, bool CreateNewIfNotExists)
            : base(inBusinessCore)
        {
            object[] keys = { inPropertyTextValue.PrimaryKey, inLanguage.PrimaryKey };
            string[] names = { "intIDPropertyTextValue", "intIDLanguage" };

            try
            {
                LoadByForeignKeys(names, keys);
            }
            catch (EdbItmNotExists e)
            {
                // Only EdbItmNotExists is caught; with CreateNewIfNotExists false it is thrown
                // again, and any other exception passes through untouched.
                if (CreateNewIfNotExists)
                {
                    // The setters fill the cached objects and key fields, then the two direct
                    // writes set both IDs again from the inputs; marking the record INSERTED makes
                    // it count as new rather than loaded.
                    PropertyTextValue = inPropertyTextValue;
                    Language = inLanguage;
                    _Attributes.IDLanguage = inLanguage.IDLanguage;
                    _Attributes.IDPropertyTextValue = inPropertyTextValue.PrimaryKey;
                    _SaveState = EnumSaveState.INSERTED;
                }
                else throw e;
            }
        }

        public PropertyTextValueLangAttrs(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }



        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }


        protected override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Properties.PropertyTextValue;
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            base.SaveAttrs(CheckVersion);
        }
    }
    public class PropertyTextValueLangAttrsCollection : BasicCollection
    {
        public PropertyTextValueLangAttrsCollection(BasicCollection parentCollection)
            : base(parentCollection)
        {
        }

        internal PropertyTextValueLangAttrsCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner)
            : base(inpBussinessCore, Name, Owner)
        {
        }

        internal PropertyTextValueLangAttrsCollection(BusinessCore inpBussinessCore, string Name)
            : base(inpBussinessCore, Name)
        {
        }

        /// <summary>
        /// Scans the list in order and returns the first entry whose IDLanguage matches; a null
        /// language or no match returns null. Example: with entries for languages 1 and 2, asking
        /// for language 2 returns the second entry.
        /// </summary>
        public PropertyTextValueLangAttrs FindValueByLanguage(Language lang)
        {
            if (lang != null)
            {
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].IDLanguage == lang.IDLanguage)
                        return this[i];
                }
            }

            return null;
        }

        new public PropertyTextValueLangAttrs this[int index]
        {
            get { return (PropertyTextValueLangAttrs)GetObject(index); }
        }

        /// <summary>
        /// The duplicate check runs only when the parent is a PropertyTextValue; otherwise the
        /// object goes straight to base.Add. Each existing entry's Language.IDLanguage is compared
        /// with the new one. Example: with entries for languages 1 and 2, adding another for 2
        /// throws ArgumentException before base.Add, leaving the collection unchanged.
        /// </summary>
        public override void Add(BaseBusinessObject businessObject, bool checkValidity)
        {
            if (ParentObject != null && ParentObject is PropertyTextValue)
            {
                PropertyTextValueLangAttrs lang = businessObject as PropertyTextValueLangAttrs;
                int idLang = lang.Language.IDLanguage;

                for (int i = 0; i < Count; i++)
                {
                    int res = this[i].Language.IDLanguage;

                    if (res == idLang)
                        throw new ArgumentException("Attrs for IDlanguage=" + idLang + " already exists in collection");
                }
            }

            base.Add(businessObject, checkValidity);
        }
    }

    /// <summary>
    /// Adds no members; it makes public the core-and-name constructor, which is internal on its
    /// base.
    /// </summary>
    public class PropertyTextValueLangAttrsCollectionExchange : PropertyTextValueLangAttrsCollection
    {
        public PropertyTextValueLangAttrsCollectionExchange(BusinessCore inpBussinessCore, string Name)
            : base(inpBussinessCore, Name)
        {
        }
    }
}
