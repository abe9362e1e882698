/*
 * Lists the watermark logo pictures configured in the watermarking settings section.
 * GetPictureInfos returns an empty array unless the BASIC subsection's Enabled flag is true. It
 * then checks the FULL, THUMB and SMALL subsections in that order, and each adds at most one
 * PictureInfo. A subsection contributes only when its Enabled flag (default true) and UseLogo flag
 * (default false) are both true and both LogoID and LogoFileName are non-empty.
 */
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
    internal class WatermarkingSection : BaseSectionWithPictures 
    {
        public WatermarkingSection(GlobalSettSection section) : base(section)
        { 
        }

        public override PictureInfo[] GetPictureInfos()
        {
            bool globalEnabled = false;
            GlobalSettSubSection basicSS = _section.FindSubSection("BASIC");
            if (basicSS != null)
            {
                globalEnabled = this.asBool(basicSS.GetSettValue("Enabled", globalEnabled), globalEnabled);
            }

            // A missing BASIC subsection leaves globalEnabled false, so nothing is returned.
            if (globalEnabled == false)
                return new PictureInfo[] { };

            List<PictureInfo> result = new List<PictureInfo>();

            GlobalSettSubSection fullss = _section.FindSubSection("FULL");
            if (fullss != null)
            {
                PictureInfo pi = getPictureInfo(fullss);
                if (pi != null)
                    result.Add(pi);
            }
            GlobalSettSubSection thumbss = _section.FindSubSection("THUMB");
            if (thumbss != null)
            {
                PictureInfo pi = getPictureInfo(thumbss);
                if (pi != null)
                    result.Add(pi);
            }
            GlobalSettSubSection smallss = _section.FindSubSection("SMALL");
            if (smallss != null)
            {
                PictureInfo pi = getPictureInfo(smallss);
                if (pi != null)
                    result.Add(pi);
            }
            // The result keeps the FULL, THUMB, SMALL order, skipping subsections that are missing
            // or yield no picture.
            return result.ToArray();
        }
        private PictureInfo getPictureInfo(GlobalSettSubSection subsection)
        {
            bool enabled = this.asBool(subsection.GetSettValue("Enabled", true), true);
            bool useLogo = this.asBool(subsection.GetSettValue("UseLogo", false), false);
            if (enabled && useLogo)
            {
                // Both values are cast straight to string, so they must be stored as strings.
                string pictureID = (string)subsection.GetSettValue("LogoID", string.Empty);
                string logoFileName = (string)subsection.GetSettValue("LogoFileName", string.Empty);
                if (!string.IsNullOrEmpty(pictureID) && !string.IsNullOrEmpty(logoFileName))
                {
                    PictureInfo pi = new PictureInfo();
                    pi.ExternalID = _section.UniqueID;
                    pi.IDISObjectType = _section.ISObject.IDISObjectType;
                    pi.PictureID = pictureID;
                    // The subsection code becomes the picture property, matching how
                    // BaseSectionWithPictures treats non-files properties as subsection codes.
                    pi.Property = subsection.SubSectionCode;
                    pi.ObjectDef = "Catalogue\\Watermarking";
                    // Only the file name is kept; for example, "C:\logos\mark.png" becomes
                    // "mark.png".
                    pi.Path = System.IO.Path.GetFileName(logoFileName);
                    pi.PropertyInPath = false;
                    return pi;
                }
            }
            return null;
        }
    }

}
