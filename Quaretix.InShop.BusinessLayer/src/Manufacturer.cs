/*
 * A manufacturer business object whose name, logo path, logo picture GUID and friendly link live
 * in a ManufacturerAttributes record, read through CheckAttributes and written through
 * SetAttrribute. The logo is offered to the base picture handling as the "logo" property. GUID,
 * picture type and PictureInfo requests for it are answered here, while properties the base treats
 * as files are passed to the base first. ReUpdateFilePaths rewrites a stored logo path to a bare
 * file name and then saves. PictureExists asks a stored procedure whether a picture of a given
 * name and type is linked to this manufacturer.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.MicroCore;
using System.Data.SqlClient;
using Quaretix.InShop.DatabaseLayer;
using System.IO;
using System.Threading.Tasks;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Manufacturer BusinessObject
    /// </summary>
    public class Manufacturer : LangISObjectBase
    {
        /// <summary>
        /// The manufacturer id.
        /// </summary>
        public int IDManufacturer
        {
            // Read straight from the attribute record without CheckAttributes, unlike the other
            // properties here.
            get
            {
                return _Attributes.IDManufacturer;
            }
        }

        /// <summary>
        /// Always reports true, and the setter passes true to the base whatever value it receives,
        /// so language attributes stay optional for manufacturers.
        /// </summary>
        protected override bool IsLanguageAttrsOptional
        {
            get { return true; }
            set { base.IsLanguageAttrsOptional = true; }
        }

        /// <summary>
        /// The name.
        /// </summary>
        [ExchangeAttrs(true)]
        public string Name
        {
            get
            {
                CheckAttributes("Name");
                return _Attributes.Name;
            }
            set
            {
                _Attributes.Name = SetAttrribute(ref _Attributes.Name, value, "Name");
            }
        }

        /// <summary>
        /// Reaches the base Name, which the manufacturer's own Name property hides; reads and
        /// writes go to the base, not to ManufacturerAttributes.
        /// </summary>
        public string LangName
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

        /// <summary>
        /// Image related to the manufacturer
        /// </summary>
        [ExchangeAttrs(true)]
        public string Logo
        {
            get
            {
                CheckAttributes("Logo");
                return _Attributes.Logo;
            }
            set
            {
                _Attributes.Logo = SetAttrribute(ref _Attributes.Logo, value, "Logo");
            }
        }

        // GUID k logu
        [ExchangeAttrs(true)]
        public string IDLogo
        {
            get
            {
                CheckAttributes("IDLogo");
                return _Attributes.IDLogo;
            }
            set
            {
                _Attributes.IDLogo = SetAttrribute(ref _Attributes.IDLogo, value, "IDLogo");
            }
        }

        /// <summary>
        /// The friendly URL
        /// </summary>
        [ExchangeAttrs(true)]
        public string Link
        {
            get
            {
                CheckAttributes("Link");
                return _Attributes.Link;
            }
            set
            {
                _Attributes.Link = SetAttrribute(ref _Attributes.Link, value, "Link");
            }
        }

        /// <summary>
        /// Initialised at declaration, and C# runs field initialisers before the base constructor,
        /// so the record exists before any base constructor code runs and stays until
        /// SetObjectAttributes replaces it.
        /// </summary>
        private ManufacturerAttributes _Attributes = new ManufacturerAttributes();
        #region Constructors
        public Manufacturer() : base()
        {
        }
        public Manufacturer(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey)
        {
        }

        public Manufacturer(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing) : base((int)ISObjectTypeEnum.MANUFACTURER, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
        }

        public Manufacturer(BusinessCore inBusinessCore, ObjectData Data, string Property): base(inBusinessCore, Data, Property)
        {
        }

        public Manufacturer(BusinessCore core, ObjectAttributes attrs): base(core, attrs)
        {
        }

        /// <summary>
        /// vytvoreni prazdneho objektu
        /// </summary>
        public Manufacturer(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.MANUFACTURER, inBusinessCore)
        {
        }
        #endregion

        protected override BaseAttributes Attributes
        {
            get
            {
                return _Attributes;
            }
        }

        /// <summary>
        /// Asks sp_manufacturerpicture_exists for a count of pictures matching this PrimaryKey,
        /// name and type, and treats any count above zero as found. Convert.ToInt32 turns a null
        /// result into 0, which gives false.
        /// </summary>
        public bool PictureExists(string Name, short PictureType)
        {
            SqlParameter[] parameters = new SqlParameter[]
            {
              new SqlParameter("@intIDManufacturer", PrimaryKey),
              new SqlParameter("@strPictureName", Name),
              new SqlParameter("@intPictureType", PictureType)
            };

            object cnt = _BusinessCore.DBEngineMod.ExecuteScalar("sp_manufacturerpicture_exists", parameters);
            int scnt = Convert.ToInt32(cnt);
            return (scnt > 0);
        }

        /// <summary>
        /// Save runs even when Logo is empty, so the object is written whether or not the path
        /// changed.
        /// </summary>
        public override void ReUpdateFilePaths(string AbsolutePath)
        {
            if(!string.IsNullOrEmpty(Logo)) Logo = ReUpdatePath(Logo, AbsolutePath);
            Save();
        }

        public static string ReUpdatePath(string OldPath, string AbsolutePath)
        {
            if (OldPath.ToLower().StartsWith("http://") || OldPath.ToLower().StartsWith("https://")) return OldPath;
            else if (Path.IsPathRooted(OldPath))
            {
                return Path.GetFileName(OldPath);
            }
            else
            {
                if (File.Exists(Path.Combine(AbsolutePath, OldPath)))
                {
                    return Path.GetFileName(OldPath);
                }
                else return OldPath;
            }
        }
        /// <summary>
        /// Compared with Property.ToLower(), so "Logo", "LOGO" and "logo" all select the logo.
        /// </summary>
        private const string LOGO_PROPERTY = "logo";
        /// <summary>
        /// Properties the base treats as files go to the base. Of the rest, only the logo maps to a
        /// GUID (IDLogo), and any other name yields an empty string.
        /// </summary>
        public override string GetPictureGuid(string Property)
        {
            if (IsFilesProp(Property)) return base.GetPictureGuid(Property);

            switch (Property.ToLower())
            {
                case LOGO_PROPERTY:
                    return IDLogo;
            }
            return string.Empty;
        }

        /// <summary>
        /// Follows the same rules as GetPictureGuid; only the files branch actually awaits.
        /// </summary>
        public override async Task<string> GetPictureGuidAsync(string Property)
        {
            if (IsFilesProp(Property))
                return await base.GetPictureGuidAsync(Property);

            switch (Property.ToLower())
            {
                case LOGO_PROPERTY:
                    return IDLogo;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// For the logo property the GUID is stored in IDLogo, and files properties go to the base.
        /// Any other property name is ignored without error.
        /// </summary>
        public override void SetPictureGuid(string Property, string guid)
        {
            if (IsFilesProp(Property))
                base.SetPictureGuid(Property, guid);
            else
            {
                switch (Property.ToLower())
                {
                    case LOGO_PROPERTY:
                        IDLogo = guid;
                        break;
                }
            }
        }

        /// <summary>
        /// Uses the same routing as SetPictureGuid; the logo branch completes without awaiting.
        /// </summary>
        public override async Task SetPictureGuidAsync(string Property, string guid)
        {
            if (IsFilesProp(Property))
                await base.SetPictureGuidAsync(Property, guid);
            else
            {
                switch (Property.ToLower())
                {
                    case LOGO_PROPERTY:
                        IDLogo = guid;
                        break;
                }
            }
        }

        /// <summary>
        /// The logo maps to the MANUFACTURERLOGO picture level, and unknown properties return -1.
        /// </summary>
        public override int GetPictureType(string Property)
        {
            if (IsFilesProp(Property)) return base.GetPictureType(Property);

            switch (Property.ToLower())
            {
                case LOGO_PROPERTY:
                    return (int)(BusinessConfig.EnumPictureLevel.MANUFACTURERLOGO);
            }
            return -1;
        }

        /// <summary>
        /// Appends one logo entry to the base list when source is null or has the SELF flag set. A
        /// source of SELF combined with another flag still passes the bitwise test. The entry is
        /// added even when Logo and IDLogo are empty. Otherwise the base result is returned as is,
        /// and it may be null.
        /// </summary>
        public override PictureInfo[] GetPictureInfos(EnumPictureInfoSource? source)
        {
            PictureInfo[] infos = base.GetPictureInfos(source);
            if (!source.HasValue || (source.Value & EnumPictureInfoSource.SELF) == EnumPictureInfoSource.SELF)
            {
                PictureInfo info = new PictureInfo();
                info.Path = Logo;
                info.PictureID = IDLogo;
                info.Property = "Logo";
                info.ObjectDef = "Catalogue\\Manufacturers";
                info.ExternalID = ISObject.ExternalID;
                info.IDISObjectType = ISObject.IDISObjectType;

                // A null or empty base result is replaced by a one-element array instead of being
                // merged.
                if (infos == null || infos.Length == 0)
                    return new PictureInfo[] { info };
                else
                {
                    List<PictureInfo> collection = new List<PictureInfo>();
                    collection.AddRange(infos);
                    collection.Add(info);
                    return collection.ToArray();
                }
            }
            else
                return infos;
        }

        /// <summary>
        /// The field is static, so the label is shared by all Manufacturer instances. The first
        /// non-empty base result is kept, and an empty result is asked for again on each call.
        /// </summary>
        private static string _primaryKeyLabelLower;
        protected override string GetPrimaryKeyLabelLower()
        {
            if (!string.IsNullOrEmpty(_primaryKeyLabelLower))
                return _primaryKeyLabelLower;
            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;
        }
        /// <summary>
        /// Calls CheckAttributes before returning the record; the collection's dictionaries wrap
        /// this result in ObjectAttributes.
        /// </summary>
        public BaseAttributes GetAttributes()
        {
            CheckAttributes();
            return Attributes;
        }

        /// <summary>
        /// Adopts the attribute record only when it is a ManufacturerAttributes, and calls the base
        /// only when there are child entries.
        /// </summary>
        protected override void SetObjectAttributes(ObjectAttributes objAttrs)
        {
            if (objAttrs != null && objAttrs.Attributes is ManufacturerAttributes)
                _Attributes = objAttrs.Attributes as ManufacturerAttributes;
            if (objAttrs.children != null && objAttrs.children.Count > 0)
                base.SetObjectAttributes(objAttrs);
        }

        private Quaretix.InShop.Modules.InShopCollection _GPSRInfos;

        /// <summary>
        /// The manufacturer's GPSR entries; the business layer keeps none, so the list is empty.
        /// </summary>
        public Quaretix.InShop.Modules.InShopCollection GPSRInfos
        {
            // Created on first read and then reused, so callers always get a non-null collection.
            get
            {
                if (_GPSRInfos == null)
                    _GPSRInfos = new Quaretix.InShop.Modules.InShopCollection();
                return _GPSRInfos;
            }
        }

        /// <summary>
        /// True when Logo or Description is non-empty, or when GPSRInfos holds any entry.
        /// </summary>
        public bool HasDetails()
        {
            return !(string.IsNullOrEmpty(this.Logo) && string.IsNullOrEmpty(this.Description))
                || GPSRInfos.Count > 0;
        }
    }
}
