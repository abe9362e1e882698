/*
 * Represents a link or file reference stored for an ISObject. Scalar properties read _Attributes
 * after CheckAttributes and write through SetAttrribute. Per-language texts live in a
 * URLReferenceLangAttrs child collection that is built on first access and saved right after the
 * object's own attributes, in both the sync and the async save paths. SimpleLink sets the type and
 * file list from a single address, and FullUrl turns a LINK address into an absolute path under a
 * files folder. Deleting an object whose state then reads UNCHANGED passes it to the file remover
 * registered for its type.
 */
using System;
using System.Threading.Tasks;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Modules;
using Quaretix.InShop.BusinessLayer.FileRemoving;

namespace Quaretix.InShop.BusinessLayer
{
 
    public class URLReference : BaseBusinessObject, ISaveAsyncBusinessObject
    {
        /// <summary>
        /// These values are stored in the short ReferenceType. SimpleLink assigns LINK (2) and
        /// REMOTELINK (8), and FullUrl expands only LINK addresses.
        /// </summary>
        public enum EnumUrlReferenceType
        {
            DEFAULTPAGE = 1, 
            LINK = 2, 
            SEARCHPAGE = 3, 
            ASSOCIATED = 4, 
            /// <summary>
            /// LEFTPAGE has the same value 4 as ASSOCIATED, so a stored 4 compares equal to both
            /// names.
            /// </summary>
            LEFTPAGE = 4, 
            TOPPAGE = 5, 
            RIGHTPAGE = 6, 
            BOTTOMPAGE = 7, 
            REMOTELINK = 8, 
            /// <summary>
            /// Immediately is a second name for REMOTELINK, value 8.
            /// </summary>
            Immediately = REMOTELINK,
            DESCRIPTIONFILES = 9, 
            ENHDESCRIPTIONFILES = 10, 
            OTHERPAGE = 11, 
            PDFTEMPLATE = 12,
            DOCUMENT = 13,
            SOFTWARE = 14,
            HTMLDOCUMENT = 15
        }

        /// <summary>
        /// The implicit values are LINK = 0 and GALLERY = 1, which is what Usage holds. A new
        /// record's Usage of 0 is therefore read as LINK by SelectForUsage.
        /// </summary>
        public enum EnumUrlReferenceUsage
        {
            LINK,
            GALLERY
        }

        public enum EnumLinkDisplayType
        {
            ICONLEFT = 1,
            ICONABOVE = 2,
            ICONUNDER = 3,
            ICONRIGHT = 4,
            ONLYICON = 5,
            ONLYTEXT = 6,
            DEFAULT = 7
        }
        public enum EnumUrlWindowPosition
        {
            MAINFRAME = 1,
            ALONEWINDOW = 2,
            NEWWINDOW = 3
        }

        public const string STANDARDSTARTPAGE = "WELCOME";
        public const string CATALOGUESTARTPAGE = "CATALOGUE";
        /// <summary>
        /// This cache is static and shared by every URLReference. It is filled by the first
        /// GetPrimaryKeyLabelLower call and reused afterwards.
        /// </summary>
        private static string _primaryKeyLabelLower;
        /// <summary>
        /// Holds the result of the Owner lookup. It stays null until Owner finds an object.
        /// </summary>
        private ISObjectBase _Owner;
        #region "Attributes that must be saved (temporary variables)"
        UrlReferenceAttributes _Attributes = new UrlReferenceAttributes();
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }
        #endregion
        #region "Value objects"
        public int IDURLReference
        {
            // Returns the IDURLReference field through UrlReferenceAttributes.GetPrimaryKey.
            get { return Attributes.GetPrimaryKey(); }
        }
        /// <summary>
        /// Gets, Sets Icon
        /// </summary>
        public string Icon
        {
            get
            {
                // Getters here call CheckAttributes with their field label before reading
                // _Attributes. Setters store what SetAttrribute returns when given the current
                // field and the new value.
                CheckAttributes("Icon");
                return _Attributes.Icon;
            }
            set
            {
                _Attributes.Icon = SetAttrribute(ref _Attributes.Icon, value, "Icon");
            }
        }
        /// <summary>
        /// Gets or Sets Reference type
        /// </summary>
        /// <remarks>
        /// see EnumUrlReferenceType
        /// </remarks>
        public short ReferenceType
        {
            get
            {
                CheckAttributes("ReferenceType");
                return _Attributes.ReferenceType;
            }
            set
            {
                _Attributes.ReferenceType = SetAttrribute(ref _Attributes.ReferenceType, value, "ReferenceType");
            }
        }

        public EnumUrlReferenceType ReferenceTypeEnum
        {
            // This is a plain cast of the stored short, so a code that no member defines still
            // casts without error.
            get { return (EnumUrlReferenceType)ReferenceType; }
            set { ReferenceType = (short)value; }
        }
        /// <summary>
        /// Gets, Sets file list
        /// </summary>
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

        /// <summary>
        /// Gets, Sets DisplayText
        /// </summary>
        public short DisplayText
        {
            get
            {
                CheckAttributes("DisplayText");
                return _Attributes.DisplayText;
            }
            set
            {
                _Attributes.DisplayText = SetAttrribute(ref _Attributes.DisplayText, value, "DisplayText");
            }
        }
        /// <summary>
        /// Gets, Sets IDISobject
        /// </summary>
        public int IDISobject
        {
            get
            {
                CheckAttributes("IDISObject");
                return _Attributes.IDISObject;
            }
            internal set
            {
                // The setter is internal and calls the SetAttrribute overload that takes no label.
                _Attributes.IDISObject = SetAttrribute(ref _Attributes.IDISObject, value);
            }
        }
        /// <summary>
        /// Gets, Sets IconGuid
        /// </summary>
        public string IconGuid
        {
            get
            {
                CheckAttributes("IconGuid");
                return _Attributes.IconGuid;
            }
            set
            {
                _Attributes.IconGuid = SetAttrribute(ref _Attributes.IconGuid, value, "IconGuid");
            }
        }
        /// <summary>
        /// Gets, Sets WindowType
        /// </summary>
        public short WindowType
        {
            get
            {
                CheckAttributes("WindowType");
                return _Attributes.WindowType;
            }
            set
            {
                _Attributes.WindowType = SetAttrribute(ref _Attributes.WindowType, value, "WindowType");
            }
        }

        /// <summary>
        /// Gets, Sets Guid
        /// </summary>
        public string Guid
        {
            get
            {
                CheckAttributes("Guid");
                return _Attributes.Guid;
            }
            set
            {
                _Attributes.Guid = SetAttrribute(ref _Attributes.Guid, value, "Guid");
            }
        }
        /// <summary>
        /// Gets, Sets LangInDependent  flag
        /// <para> By default flag is false</para>
        /// </summary>
        public bool LangInDependent
        {
            get
            {
                CheckAttributes("LangInDependent");
                return _Attributes.LangInDependent;
            }
            set
            {
                _Attributes.LangInDependent = SetAttrribute(ref _Attributes.LangInDependent, value, "LangInDependent");
            }
        }
        /// <summary>
        /// Gets, Sets Ordering
        /// </summary>
        public int Ordering
        {
            get
            {
                CheckAttributes("Ordering");
                return _Attributes.Ordering;
            }
            set
            {
                _Attributes.Ordering = SetAttrribute(ref _Attributes.Ordering, value, "Ordering");
            }
        }
        /// <summary>
        /// Gets, Sets Long URL 
        /// </summary>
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
        /// <summary>
        /// LangDescription is an alias that reads and writes Description.
        /// </summary>
        public string LangDescription
        {
            get { return Description; }
            set { Description = value; }
        }
        /// <summary>
        /// Gets, Sets Description
        /// </summary>
        public string Description
        {
            get
            {
                CheckAttributes("Description");
                return _Attributes.Description;
            }
            set
            {
                _Attributes.Description = SetAttrribute(ref _Attributes.Description, value, "Description");
            }
        }

        /// <summary>
        /// Gets, Sets Usage
        /// </summary>
        /// <remarks>see EnumUrlReferenceUsage</remarks>
        public short Usage
        {
            get
            {
                CheckAttributes("Usage");
                return _Attributes.Usage; ;
            }
            set
            {
                _Attributes.Usage = SetAttrribute(ref _Attributes.Usage, value, "Usage");
            }
        }

        /// <summary>
        /// Gets or Sets the flag Protected
        /// </summary>
        public bool Protected
        {
            get { CheckAttributes("Protected"); return _Attributes.Protected; }
            set { _Attributes.Protected = SetAttrribute(ref _Attributes.Protected, value, "Protected"); }
        }

        public int LimitAccessDays
        {
            get { CheckAttributes("LimitAccessDays"); return _Attributes.LimitAccessDays; }
            set { _Attributes.LimitAccessDays = SetAttrribute(ref _Attributes.LimitAccessDays, value, "LimitAccessDays"); }
        }
        #endregion
        #region "Objects"
        ISObject _ISObject = null;
        public ISObject ISObject
        {
            // The cached _ISObject is passed to GetPropertyValue together with the IDISobject key,
            // and the result is stored back as the new cache.
            get { return _ISObject = (ISObject)GetPropertyValue("ISObject", _ISObject, IDISobject); }
            // Assigning null sets IDISObject to int.MinValue. Any other value copies that object's
            // IDISObject into the attributes.
            internal set { _ISObject = (ISObject)SetProperty(_ISObject, value, ref _Attributes.IDISObject, value != null ? value.IDISObject : int.MinValue); }
        }
        URLReferenceLangAttrsCollection _URLReferenceLangAttrs = null;

        [ExchangeAttrs(true, "URLReference")]
        public URLReferenceLangAttrsCollection URLReferenceLangAttrs
        {
            get
            {
                // The collection is created lazily. SaveAttrs, SaveAttrsAsync and
                // GetPropertiesState read the field directly, so they never force this creation.
                if (_URLReferenceLangAttrs == null)
                {
                    _URLReferenceLangAttrs = new URLReferenceLangAttrsCollection(_BusinessCore, "UrlLangAttrs", this);
                }
                return _URLReferenceLangAttrs;
            }
        }
        #endregion
        #region "Methods"
        /// <summary>
        /// Returns the existing entry for this language if there is one. Otherwise it creates an
        /// entry, links it to this reference and adds it, so this method yields one entry per
        /// language.
        /// </summary>
        public URLReferenceLangAttrs AddURLReferenceLangAttrs(Language Language)
        {
            URLReferenceLangAttrs urlLangAttrs = URLReferenceLangAttrs.FindAttrsByLang(Language);
            if (urlLangAttrs == null)
            {
                urlLangAttrs = new URLReferenceLangAttrs(_BusinessCore);
                urlLangAttrs.Language = Language;
                urlLangAttrs.URLReference = this;
                URLReferenceLangAttrs.Add(urlLangAttrs);
            }
            return urlLangAttrs;
        }
        #endregion
        #region Helper Methods

        /// <summary>
        /// Gets or sets simple link to a any resource. 
        /// </summary>
        /// <remarks>
        /// Use this if you want to link to a remote address or to a local file. Setting it also sets
        /// <see cref="ReferenceType"/>, <see cref="FileList"/> and <see cref="LangInDependent"/>.
        /// </remarks>
        /// <value></value>
        /// <returns></returns>
        public string SimpleLink
        {
            get { return URLAddress; }
            set
            {
                // A null or empty value clears URLAddress and FileList to null and leaves
                // ReferenceType and LangInDependent unchanged.
                if (!string.IsNullOrEmpty(value))
                {
                    if ((value.ToLower().StartsWith("http://")) || (value.ToLower().StartsWith("https://")))
                    {
                        ReferenceType = 8;
                        URLAddress = value;
                        LangInDependent = true;
                        FileList = string.Empty;
                    }
                    else
                    {
                        // Any other address, for example "manual.pdf", becomes a LINK (2), and the
                        // address itself is also stored as the FileList.
                        ReferenceType = 2;
                        URLAddress = value;
                        LangInDependent = true;
                        FileList = URLAddress;
                    }
                }
                else
                {
                    URLAddress = null;
                    FileList = null;
                }
            }
        }

        /// <summary>
        /// gets link
        /// </summary>
        public string FullUrl
        {
            get
            {
                string url = URLAddress;
                // Only LINK references that sit in a collection with a parent object are expanded.
                // Every other address is returned unchanged.
                if (ReferenceType == (int)EnumUrlReferenceType.LINK)
                {
                    if ((ParentCollection != null) && (ParentCollection.ParentObject != null))
                    {
                        // add filelist 
                        string referID = string.Empty;
                        if (ParentCollection.ParentObject is ISObject)
                        {
                            ISObject parentObj = ParentCollection.ParentObject as ISObject;
                            // The ISObject's external ID is used as the folder name, unless an
                            // owner is found. In that case the owner's ReferID replaces it.
                            referID = parentObj.ExternalID;
                            ISObjectBase owner = parentObj.Owner;
                            // When the parent has no Owner, the owner is looked up by the parent's
                            // object type and external ID.
                            if (owner == null) owner = _BusinessCore.GetISObjectByExternalID(new ISObjectType(_BusinessCore, parentObj.IDISObjectType), referID);
                            if (owner != null) referID = owner.ReferID;
                        }
                        else if (ParentCollection.ParentObject is ISObjectBase)
                            referID = (ParentCollection.ParentObject as ISObjectBase).ReferID;
                        // The pieces are combined in this order: "~/", "files", the folder ID and
                        // the stored address. For a folder ID R1 and the address a.pdf, the path
                        // is built from ~/, files, R1 and a.pdf before it is made absolute.
                        url = _BusinessCore.UrlPath.GetAbsoluteUrl(Quaretix.InShop.Modules.UrlPath.Combine("~/", "files", referID, url));
                    }
                }
                return url;
            }
        }
        #endregion
        #region "constructors"
        public URLReference(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public URLReference(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        internal URLReference(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }
        public URLReference(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }
        public URLReference(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        /// <summary>
        /// cretes basic instance with check for gids and object
        /// </summary>
        /// <param name="inBusinessCore"></param>
        /// <param name="owner"></param>
        /// <param name="guid"></param>
        public URLReference(BusinessCore inBusinessCore, ISObjectBase owner, string guid)
            : base(inBusinessCore)
        {
            // The reference is loaded by the intIDISObject and guid columns. owner must not be
            // null, because its IDISObject is read here.
            LoadByForeignKeys(new[] { "intIDISObject", "guid" }, new object[] { owner.IDISObject, guid });
        }

        #endregion

        #region overrides

        protected override void SaveAttrs(bool CheckVersion)
        {
            base.SaveAttrs(CheckVersion);
            // The child collection is saved only if it was ever created, so a collection that was
            // never loaded is not fetched just to be saved.
            if (_URLReferenceLangAttrs != null)
                this.URLReferenceLangAttrs.SaveCollection(CheckVersion);
        }

        protected override async Task SaveAttrsAsync(bool CheckVersion)
        {
            // The async path keeps the same order: attributes are saved first, then the language
            // collection if it exists.
            await base.SaveAttrsAsync(CheckVersion);
            if (_URLReferenceLangAttrs != null)
                await URLReferenceLangAttrs.SaveCollectionAsync(CheckVersion);
        }

        /// <summary>
        /// Deletes BaseBusinessObject from database. All parameters takes from object (PrimaryKey)
        /// </summary>
        /// <param name="ForceDelete">Bypasses creation of undo log and WASTE BIN</param>
        protected override void Delete(bool ForceDelete)
        {
            base.Delete(ForceDelete);
            // The file remover runs only when the state reads UNCHANGED after the base delete. The
            // remover is looked up by this object's runtime type and skipped when none is
            // registered.
            if (this.SaveState == EnumSaveState.UNCHANGED)
            {
                IURLReferenceFileRemover fRemover = (IURLReferenceFileRemover)_BusinessCore.GetFileRemover(this.GetType());
                if (fRemover != null)
                {
                    fRemover.RemoveFiles(this, "Deleting URLReference");
                }
            }
        }

        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState retVal = EnumSaveState.UNCHANGED;
            // The result is CHANGED_IN_CHILD whenever the language collection reports anything but
            // UNCHANGED. Otherwise it is UNCHANGED.
            retVal = WriteCollectionToSaveInfos(_URLReferenceLangAttrs, "URLReferenceLangAttrs") == EnumSaveState.UNCHANGED ? retVal : EnumSaveState.CHANGED_IN_CHILD;

            return retVal;
        }

        public override void ReUpdateFilePaths(string AbsolutePath)
        {
            if (!string.IsNullOrEmpty(Icon))
                this.Icon = Product.ReUpdatePath(this.Icon, AbsolutePath);
            if (!string.IsNullOrEmpty(URLAddress))
                this.URLAddress = Product.ReUpdatePath(this.URLAddress, AbsolutePath);
            if (!string.IsNullOrEmpty(FileList))
            {
                // Empty entries are dropped, so "a;;b" is rewritten as two paths and joined back
                // with a single ";".
                string[] spl = this.FileList.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                System.Collections.Generic.List<string> replaced = new System.Collections.Generic.List<string>();
                foreach (string s in spl)
                    replaced.Add(Product.ReUpdatePath(s, AbsolutePath));
                this.FileList = string.Join(";", replaced.ToArray());
            }
            // Save is called even when none of the three fields was rewritten.
            this.Save();
        }

        /// <summary>
        /// tohle je separeatni metoda, protoze podobny "override" vyskytuje se i v dalsich objektech, ktere ZI3 nemuze znat
        /// </summary>
        protected override string GetPrimaryKeyLabelLower()
        {
            // A null or empty cached value triggers a new call to the base method.
            if (!string.IsNullOrEmpty(_primaryKeyLabelLower))
                return _primaryKeyLabelLower;

            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();

            return _primaryKeyLabelLower;

        }

        /// <summary>
        /// gets owner of file by external ID
        /// </summary>
        public ISObjectBase Owner
        {
            get
            {
                // The lookup uses the ISObject's type and external ID. A null result is not
                // cached, so the next access tries again.
                if (_Owner == null)
                {
                    ISObjectType isot = new ISObjectType(_BusinessCore, ISObject.IDISObjectType);
                    _Owner = _BusinessCore.GetISObjectByExternalID(isot, ISObject.ExternalID);
                }
                return _Owner;
            }
        }

        public override BaseBusinessObject CloneItem(BaseBusinessObject target, string[] omitFields)
        {
            target = base.CloneItem(target, omitFields);
            // Language entries are copied only for language-dependent references.
            // AddURLReferenceLangAttrs reuses the target's entry for a language when one exists,
            // so repeated clones do not add duplicates.
            if (!LangInDependent)
            {
                URLReference newPost = target as URLReference;
                for (int i = 0; i < URLReferenceLangAttrs.Count; i++)
                {
                    URLReferenceLangAttrs sourceAttr = URLReferenceLangAttrs[i];
                    URLReferenceLangAttrs targetAttr = newPost.AddURLReferenceLangAttrs(sourceAttr.Language);
                    sourceAttr.CloneItem(targetAttr);
                }
            }
            return target;
        }

        #endregion
    }
}
