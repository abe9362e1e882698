/*
 * Deletes a catalogue level's thumbnail and picture files from the levels\thumbs and
 * levels\pictures folders. Any file the level reports as ambiguous is left in place, and each
 * outcome is logged. The level is then passed to the base remover for its URL reference files.
 * RemovePicture does the same for a single named thumbnail or picture. Disk paths come from
 * getThumbPath or getPicturePath, which build under inshop_files when the outside-root setting is
 * on and use the base MapPath otherwise.
 */
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.FileRemoving;
using Quaretix.InShop.Modules;
using System;
using System.IO;
using System.Web;

namespace Quaretix.InShop.ShopManager
{
    #region levels

    /// <summary>
    /// remove physical files of Level when deleting level record in db
    /// </summary>
    class LevelFileRemover : ISObjectBaseFileRemover, ILevelPictureRemover, IFileRemover
    {
        public LevelFileRemover(ServerFileRemover mainRemover) :base(mainRemover)
        {
        }
        /// <summary>
        /// These new methods hide the base ones; because the class lists IFileRemover again,
        /// interface calls reach them, while calls through an ISObjectBaseFileRemover reference
        /// reach the base versions.
        /// </summary>
        public new bool RemoveFiles(BaseBusinessObject owner)
        {
            return RemoveFiles(owner, string.Empty);
        }

        public new bool RemoveFiles(BaseBusinessObject owner, string Reason)
        {
            // Only a Level is handled; other owners get false and no files are touched.
            if (owner is BusinessLayer.Level)
            {
                Level level = owner as Level;
                string thumb = level.Thumbnail;
                if (!string.IsNullOrEmpty(thumb))
                {
                    string fname = getThumbPath(thumb);
                    if (!string.IsNullOrEmpty(fname))
                    {
                        if (File.Exists(fname))
                        {
                            // The stored name is checked, not the resolved path; an ambiguous file
                            // is logged and kept.
                            if (!level.IsAmbiguousThumbnail(level.Thumbnail))
                            {
                                File.Delete(fname);
                                log("RemoveFiles( IDLevel: " + level.IDLevel.ToString() + ") - Deleted thumb file: " + fname +", Reason: "+Reason);
                            }
                            else
                                log("RemoveFiles( IDLevel: " + level.IDLevel.ToString() + ") - Ambiguous thumb file: " + fname + ", Reason: " + Reason);
                        }
                    }
                }
                string pict = level.Picture;
                if (!string.IsNullOrEmpty(pict))
                {
                    string fname = getPicturePath(pict);
                    if (!string.IsNullOrEmpty(fname))
                    {
                        if (File.Exists(fname))
                        {
                            if (!level.IsAmbiguousPicture(level.Picture))
                            {
                                File.Delete(fname);
                                log("RemoveFiles( IDLevel: " + level.IDLevel.ToString() + ") - Deleted picture file: " + fname + ", Reason: " + Reason);
                            }
                            else
                                log("RemoveFiles( IDLevel: " + level.IDLevel.ToString() + ") - Ambiguous picture file: " + fname + ", Reason: " + Reason);
                        }
                    }
                }
                // The base result is ignored, so any Level yields true even when nothing was
                // deleted.
                base.RemoveFiles(owner, Reason);
                return true;
            }
            else
                return false;
        }
        private string getThumbPath(string thumb)
        {
            try
            {
                string res = UrlPath.Combine("~/catalogue", "levels", "thumbs", thumb);
                if (PicturesRootIsOutsideInshop)
                {
                    string filesPath = _AppPath;
                    // With the outside root the tree sits beside the app folder; for app path
                    // "D:\web\inshop\" this gives
                    // "D:\web\inshop\..\inshop_files\catalogue\levels\thumbs\a.jpg".
                    filesPath = Path.Combine(filesPath, @"..\inshop_files");
                    res = Path.Combine(filesPath, res.TrimStart('~', '/').Replace("/", @"\"));
                }
                else res = this.MapPath(res);
                return res;
            }
            catch (Exception ex)
            {
               // An empty result makes every caller skip the file.
               return string.Empty;
            }
        }
        private string getPicturePath(string picture)
        {
            try
            {
                // Same layout as getThumbPath, with pictures in place of thumbs.
                string res = UrlPath.Combine("~/catalogue", "levels", "pictures", picture);
                if (PicturesRootIsOutsideInshop)
                {
                    string filesPath = _AppPath;
                    filesPath = Path.Combine(filesPath, @"..\inshop_files");
                    res = Path.Combine(filesPath, res.TrimStart('~', '/').Replace("/", @"\"));
                }
                else res = this.MapPath(res);
                return res;
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }
        public void RemovePicture(Level level, string fileName, BusinessCore.EnumProductPicture type)
        {
            RemovePicture(level, fileName, type, string.Empty);
        }
        public void RemovePicture(Level level, string fileName, BusinessCore.EnumProductPicture type, string Reason)
        { 
            //remove specified Thumb or Picture file of Level if not ambiguous
            string path = fileName;
            // Absolute http or https names point off the server and are left alone.
            if (UrlPath.StartsHttpProtocol(path) || UrlPath.StartsHttpsProtocol(path)) return;
            // Thumb resolves under the thumbs folder; every other type, LargeImg included,
            // resolves under pictures.
            if (type == BusinessCore.EnumProductPicture.Thumb)
                path = getThumbPath(fileName);
            else
                path = getPicturePath(fileName);
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return;
            // CanRemoveFile gets the raw file name, not the mapped path.
            if (CanRemoveFile(level, fileName, type))
            {
                File.Delete(path);
                log("RemovePicture( IDLevel: " + level.IDLevel + ") - Deleted " + type.ToString() + " file: " + path + ", Reason: " + Reason);
            }
            else
                log("RemovePicture(IDLevel: " + level.IDLevel + ") - Ambiguous " + type.ToString() + " file: " + path + ", Reason: " + Reason);
        }
        private bool CanRemoveFile(Level level, string fileName, BusinessCore.EnumProductPicture type)
        {
            //check if file is not ambiguous
            bool res = true;
            // If the ambiguity check throws, false is returned and the file is kept.
            try
            {
                // Types other than LargeImg and Thumb leave res true, so their files are deleted
                // without an ambiguity check.
                switch (type)
                {
                    case BusinessCore.EnumProductPicture.LargeImg: res = !level.IsAmbiguousPicture(fileName); break;
                    case BusinessCore.EnumProductPicture.Thumb: res = !level.IsAmbiguousThumbnail(fileName); break;
                }
            }
            catch (Exception ex) { return false; }
            return res;
        }
    }
    #endregion
}
