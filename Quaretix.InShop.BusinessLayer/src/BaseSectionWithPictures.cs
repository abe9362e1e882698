/*
 * Exposes the picture references kept in a global-settings section through ISectionWithPictures.
 * Each interface member first asks the section whether the property is a files property and, if
 * so, delegates to the section. Otherwise the property is treated as a subsection code, whose
 * "LogoID" setting holds the picture GUID; type, level and sublevel are then fixed or derived
 * values. Subclasses supply GetPictureInfos and can use asBool to read flags stored as booleans or
 * as text.
 */
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.BusinessLayer
{


    internal abstract class BaseSectionWithPictures : ISectionWithPictures
    {
        /// <summary>
        /// Section that every member reads and writes; it is set once by the constructor.
        /// </summary>
        protected GlobalSettSection _section;

        public abstract PictureInfo[] GetPictureInfos();

        public BaseSectionWithPictures(GlobalSettSection source)
        {
            _section = source;
        }

        /// <summary>
        /// Returns null when the subsection does not exist or the stored value is null; otherwise
        /// it returns the value's text form.
        /// </summary>
        private string getStrValue(string subsectionCode, string name)
        {
            GlobalSettSubSection subSection = _section.FindSubSection(subsectionCode);
            if (subSection != null)
            {
                object value = subSection.GetSettValue(name, string.Empty);
                if (value != null)
                    return value.ToString();
                else
                    return null;
            }
            else
                return null;
        }

        #region ISectionWithPictures Members

        public virtual string GetPictureGuid(string Property)
        {
            if (_section.IsFilesProp(Property))
            {
                return _section.GetPictureGuid(Property);
            }
            else
                return getStrValue(Property, "LogoID");
        }

        /// <summary>
        /// For a non-files property, a subsection coded with the property name is created when
        /// missing, so a later GetPictureGuid for the same property finds its LogoID.
        /// </summary>
        public virtual void SetPictureGuid(string Property, string guid)
        {
            if (_section.IsFilesProp(Property))
            {
                _section.SetPictureGuid(Property, guid);
            }
            else
            {
                GlobalSettSubSection subSection = _section.FindSubSection(Property);
                if (subSection == null)
                { 
                    subSection = _section.AddNewSubSection();
                    subSection.SubSectionCode = Property;
                }
                subSection.SettGlobalValue("LogoID", guid, true);
            }
        }

        public virtual int GetPictureType(string Property)
        {
            if (_section.IsFilesProp(Property))
            {
                return _section.GetPictureType(Property);
            }
            else
            {
                // Non-files properties always report picture type 0.
                return 0;
            }
        }

        public virtual int GetPictureSubLevel(string Property)
        {
            if (_section.IsFilesProp(Property))
                return _section.GetPictureSubLevel(Property);
            else
            {
                // All non-files properties of one section share this sublevel, because it depends
                // only on the section code and not on the property.
                return StringUtils.GetHashCodeInvariant(_section.SectionCode);
            }
        }

        public virtual int GetPictureLevel(string Property)
        {
            if (_section.IsFilesProp(Property))
                return _section.GetPictureLevel(Property);
            else
                return 10;
        }

        #endregion

        /// <summary>
        /// Accepts a bool, the text "1" or "0", or any text bool.TryParse understands. For example,
        /// "True" gives true, while "yes" or null gives defValue.
        /// </summary>
        protected bool asBool(object value, bool defValue)
        {
            if (value == null)
                return defValue;
            else if (value is bool)
                return (bool)value;
            else
            {
                string strVal = value.ToString();
                if (strVal == "1")
                    return true;
                else if (strVal == "0")
                    return false;
                else
                {
                    bool result;
                    if (bool.TryParse(strVal, out result))
                        return result;
                    else
                        return defValue;
                }
            }
        }

    }
}
