/*
 * Holds one language-specific row for a URL reference: a description, a URL address, a file list
 * and the language it belongs to. URLReferenceLangAttrsAttributes is the plain field store, keyed
 * by IDRow. URLReferenceLangAttrs wraps it and hands it to BaseBusinessObject through the
 * Attributes override. Each value getter calls CheckAttributes with its name before reading the
 * field, and each setter stores what SetAttrribute returns. The URLReference and Language
 * properties keep a cached object beside the matching ID field.
 */
using System.Reflection;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Atributy pro <see cref="URLReferenceLangAttrs"/>
    /// </summary>
    public class URLReferenceLangAttrsAttributes : BaseAttributes
    {
        /// <summary>
        /// int.MinValue is the starting value for every ID here; the reference setters below also
        /// write it when they are given null.
        /// </summary>
        public int IDRow = int.MinValue;
        public string Description = string.Empty;
        public string URLAddress = string.Empty;
        public int IDURLReference = int.MinValue;
        public int IDLanguage = int.MinValue;
        public string FileList = string.Empty;

        /// <summary>
        /// IDRow doubles as the primary key, so GetPrimaryKey and SetPrimaryKey read and write the
        /// same field.
        /// </summary>
        public override int GetPrimaryKey()
        {
            return IDRow;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDRow = Value;
        }
    }

    /// <summary>
    /// Objektova reprezentace 
    /// </summary>
    public class URLReferenceLangAttrs : BaseBusinessObject, ISaveAsyncBusinessObject
    {
        /// <summary>
        /// Prirazeni BusinessCore a primaryKY
        /// </summary>
        /// <param name="inBusinessCore">InShop.BusinessCore</param>
        /// <param name="PrimaryKey">Primairy key reference v tabulce</param>
        public URLReferenceLangAttrs(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        { }
        public URLReferenceLangAttrs(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property) { }

        internal URLReferenceLangAttrs(BusinessCore inBusinessCore)
            : base(inBusinessCore) { }

        public URLReferenceLangAttrs(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }
        public URLReferenceLangAttrs(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }

        #region Privates
        protected override BaseAttributes Attributes
        {
            get
            {
                return _Attributes;
            }
        }

        /// <summary>
        /// C# field initializers run before the base constructor, so this store already exists
        /// while BaseBusinessObject's constructor runs.
        /// </summary>
        private URLReferenceLangAttrsAttributes _Attributes = new URLReferenceLangAttrsAttributes();
        /// <summary>
        /// Cached related objects start as null and are replaced by whatever the URLReference and
        /// Language getters and setters return.
        /// </summary>
        private URLReference _URLReference = null;
        private Language _Language = null;
        #endregion

        #region public attributes

        public int IDRow
        {
            get
            {
                // IDRow is read without CheckAttributes, unlike the other getters, and has no
                // setter here; the key is written through the store's SetPrimaryKey.
                return _Attributes.IDRow;
            }
        }
        public string Description
        {
            get
            {
                CheckAttributes("Description");
                return _Attributes.Description;
            }
            set
            {
                // The field is passed by ref and also receives the return value, so whatever
                // SetAttrribute returns is what ends up stored.
                _Attributes.Description = SetAttrribute(ref _Attributes.Description, value, "Description");                
            }
        }

        public string URLAddress
        {
            get
            {
                CheckAttributes("URLAddress");
                return _Attributes.URLAddress;
            }
            set
            {
                _Attributes.URLAddress = SetAttrribute(ref _Attributes.URLAddress, value, "URLAddress");                
            }
        }

        public string FileList
        {
            get
            {
                CheckAttributes("Filelist");
                return _Attributes.FileList;
            }
            set
            {
                _Attributes.FileList = SetAttrribute(ref _Attributes.FileList, value, "FileList");                
            }
        }

        public int IDURLReference
        {
            get
            {
                CheckAttributes("IDURLReference");
                return _Attributes.IDURLReference;
            }
            internal set
            {
                // Unlike the string setters, the ID setters call the SetAttrribute overload that
                // takes no property name.
                _Attributes.IDURLReference = SetAttrribute(ref _Attributes.IDURLReference, value);
            }
        }

        public int IDLanguage
        {
            get
            {
                CheckAttributes("IDLanguage");
                return _Attributes.IDLanguage;
            }
            set
            {
                _Attributes.IDLanguage = SetAttrribute(ref _Attributes.IDLanguage, value);
            }
        }

        #endregion

        #region Objects

        //URLReference
        /// <summary>
        /// Vlastnik objektu - 
        /// </summary>
        public URLReference URLReference
        {
            get
            {
                // The getter passes the cached object and IDURLReference (read through
                // CheckAttributes) to GetPropertyValue, and caches whatever comes back, so each
                // read can replace the cached reference.
                return _URLReference = (URLReference)GetPropertyValue("URLReference", _URLReference, IDURLReference);

            }
            internal set
            {
                // The new key is the object's PrimaryKey, or int.MinValue for null. The ID field
                // goes by ref, so SetProperty can update the foreign key together with the cached
                // object.
                _URLReference = (URLReference)SetProperty(_URLReference, value, ref _Attributes.IDURLReference, value != null ? value.PrimaryKey : int.MinValue);
            }
        }

        public Language Language
        {
            get
            {
                return _Language = (Language)GetPropertyValue("Language", _Language, IDLanguage);
            }
            internal set 
            {
                _Language = (Language)SetProperty(_Language, value, ref _Attributes.IDLanguage, value != null ? value.PrimaryKey : int.MinValue);
            }
        }
        #endregion
    }
}
