/*
 * Deletes the uploaded files behind an ISObjectBase's URL references, or records them in the
 * database instead when the sp_insert_FileRemove_UrlReference procedure exists. RemoveFiles walks
 * the object's references and skips Immediately and Protected ones. It turns each remaining
 * reference into disk paths through GetUrlReferencePaths and the path helpers, which end in
 * MapPath, then hands each existing file to insertIntoTable. Only files that could not be recorded
 * are deleted, and their folders may then be removed when empty. The log, the config flag and the
 * procedure check are static, so every instance shares them and each is set up once per process.
 */
using Quaretix.InShop.BusinessLayer.FileRemoving;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.FileLog;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using Quaretix.InShop.Modules;
using System.Linq;
using System;
using System.Web;
using System.Web.Configuration;
using System.IO;
using static Quaretix.InShop.BusinessLayer.URLReference;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.ShopManager
{
    class ISObjectBaseFileRemover : IFileRemover
    {
        /// <summary>
        /// Application folder, given a trailing backslash by the constructor so MapPath can append
        /// relative parts directly.
        /// </summary>
        protected string _AppPath;
        private static readonly object _locker = new object();
        /// <summary>
        /// Shared by every instance of this class; created by a constructor that finds it still
        /// null.
        /// </summary>
        private static FileLog _fileLog;
        private string _DBConnectionString;
        /// <summary>
        /// Created lazily on first database use by insertIntoTable or getExistsDBObject, then
        /// reused by this instance.
        /// </summary>
        private DBEngine _dbEngine;
        static bool? _PicturesRootIsOutsideInshop;
        /// <summary>
        /// Caches whether the insert procedure exists; the database is asked once per process, on
        /// the first file found on disk.
        /// </summary>
        static bool? _procExists;
        public ISObjectBaseFileRemover(ServerFileRemover mainRemover)
        {
            this._AppPath = mainRemover.AppPath;
            this._DBConnectionString = mainRemover.DBConnectionString;
            // For "D:\web\inshop" this gives "D:\web\inshop\"; a null or empty path is left as is.
            if (!string.IsNullOrEmpty(_AppPath) && !_AppPath.EndsWith(@"\"))
                _AppPath += @"\";
            
            if (_fileLog == null)
            {
                lock (_locker)
                {
                    _fileLog = new FileLog(Path.Combine(_AppPath, @"Logs\ServerFileRemover.log"), 5000, LoggingPriority.Debug, FileLog.DEF_MAX_LOG_SIZE);
                    _fileLog.MaxCachedLines = 20;
                }
            }
        }
        protected bool PicturesRootIsOutsideInshop
        {
            get
            {
                // Read from config once and kept for the process lifetime; a missing setting
                // counts as false.
                if (!_PicturesRootIsOutsideInshop.HasValue)
                {
                    _PicturesRootIsOutsideInshop = ShopManager.getWebConfigValue("PicturesRootIsOutsideInshop", false);
                }
                return _PicturesRootIsOutsideInshop.Value;
            }
        }

        public bool RemoveFiles(BaseBusinessObject owner)
        {
            // Same as the two-argument form with an empty reason, which ends up in the database
            // row or log.
            return RemoveFiles(owner, string.Empty);
        }

        public bool RemoveFiles(BaseBusinessObject owner, string Reason)
        {
            // Any other owner type returns false without touching disk or database.
            if (owner is ISObjectBase)
            {
                int deleted = 0;
                // Keyed case-insensitively so a folder reached in different casing is checked for
                // removal only once.
                Dictionary<string,bool> dirs = new Dictionary<string,bool>(StringComparer.InvariantCultureIgnoreCase);
                ISObjectBase holder = owner as ISObjectBase;
                string filesPath = _AppPath;
                if (PicturesRootIsOutsideInshop)
                {
                    filesPath = Path.Combine(filesPath, @"..\inshop_files");
                }
                // The relative-path test below compares text, so this prefix must match what
                // MapPath produces; with the outside root both contain "..\inshop_files"
                // unnormalised.
                string appFilesPath = Path.Combine(filesPath, "Files");

                for (int i = 0; i < holder.ISObject.UrlReferences.Count; i++)
                {
                    URLReference reference = holder.ISObject.UrlReferences[i];
                    EnumUrlReferenceType type = (EnumUrlReferenceType)reference.ReferenceType;
                    if (type == EnumUrlReferenceType.Immediately)
                        continue;   // don't delete - most likely not uploaded file, external file
                    // pokud je Protected, tak nemazeme !!!!!!!
                    if (reference.Protected)
                        continue;

                    string[] paths = GetUrlReferencePaths(holder, reference);
                    foreach (string oneFile in paths)
                    {
                        if (!string.IsNullOrEmpty(oneFile) && System.IO.File.Exists(oneFile))
                        {
                            string relativePath = oneFile;
                            // Strips the files root case-insensitively:
                            // "D:\web\inshop\Files\123\a.jpg" becomes "123\a.jpg"; paths outside
                            // that root are recorded in full.
                            if (relativePath.ToLower().StartsWith(appFilesPath.ToLower()))
                            {
                                relativePath = relativePath.Substring(appFilesPath.Length);
                                if (relativePath.StartsWith(@"\")) relativePath = relativePath.Substring(1);
                            }
                            //insert into table for B2B access
                            bool success = insertIntoTable(reference, relativePath, Reason);
                            // When a row was inserted the file stays on disk; only files that
                            // could not be recorded are deleted and counted.
                            if (!success)
                            {
                                File.Delete(oneFile);
                                deleted++;
                                //remove directory name in destination
                                string dirName = Path.GetDirectoryName(oneFile);
                                // Only folders whose path contains "\files\", in any casing,
                                // become candidates for removal.
                                if (dirName.ToLower().Contains(@"\files\"))
                                {
                                    if(!dirs.ContainsKey(dirName))
                                        dirs.Add(dirName, true);
                                }

                                this.log("ISObjectBaseFileRemover: deleted file: " + oneFile);
                            }
                            else
                                this.log("ISObjectBaseFileRemover: inserted into DB file: " + oneFile);
                        }
                    }
                }
                if (dirs.Count > 0)
                {
                    // Emptied folders are removed only under the outside root. A folder is deleted
                    // only if it holds no files and no subfolders.
                    if (PicturesRootIsOutsideInshop)
                    {
                        foreach (string name in dirs.Keys)
                        {
                            var dirInfo = new DirectoryInfo(name);
                            var list=dirInfo.GetFileSystemInfos();
                            if (list.Length == 0)
                            {
                                Directory.Delete(name);
                                this.log("ISObjectBaseFileRemover: deleted dir: " + name);
                            }
                        }
                    }
                }
                // True only when at least one file was physically deleted; files recorded in the
                // database do not count.
                return deleted > 0;
            }
            else
                return false;
        }
        private bool insertIntoTable(URLReference urlRef, string file, string reason)
        {
            // An exception from the existence query or the procedure is not caught here and
            // propagates out of RemoveFiles, so later files are not processed.
            if (!_procExists.HasValue) _procExists = getExistsDBObject("dbo.sp_insert_FileRemove_UrlReference");
            if (_procExists.Value)
            {
                if (_dbEngine == null) _dbEngine = new DBEngine(_DBConnectionString);
                List<SqlParameter> prms = new List<SqlParameter>();
                // One row per file: the reference id, its object id, its Guid, the path relative
                // to the files root, and the caller's reason.
                prms.Add(new SqlParameter("@intIDUrlReference", urlRef.IDURLReference));
                prms.Add(new SqlParameter("@intIDISObject", urlRef.IDISobject));
                prms.Add(new SqlParameter("@strRefGuid", urlRef.Guid));
                prms.Add(new SqlParameter("@strFilePath", file));
                prms.Add(new SqlParameter("@strReason", reason));
                _dbEngine.ExecuteNonQuery(System.Data.CommandType.StoredProcedure, "sp_insert_FileRemove_UrlReference", prms.ToArray());
                return true;
            }
            else
                return false;
        }
        private bool getExistsDBObject(string name)
        {
            // OBJECT_ID decides whether the query yields 1 or 0, and Convert.ToBoolean maps these
            // to true and false.
            const string existsProc = "if OBJECT_ID('{0}') IS NOT NULL select 1 else select 0";
            string sqlStr = String.Format(existsProc, name);
            if (_dbEngine == null) _dbEngine = new DBEngine(_DBConnectionString);
            return Convert.ToBoolean(_dbEngine.ExecuteScalar(CommandType.Text, sqlStr));
        }

        #region internal helper methods
        /// <summary>
        /// A "~/" path is put together from the app path without checking the disk; under the
        /// outside root a "~/files/" path goes to the "inshop_files" folder beside the app folder.
        /// Outside a web request with no app path, the result is empty, meaning nothing is deleted.
        /// </summary>
        protected string MapPath(string url)
        {
            //if we know physical path to website, first try if path is from website root
            if (!string.IsNullOrEmpty(this._AppPath) &&
                url.StartsWith("~/"))
            {
                return this._AppPath + (PicturesRootIsOutsideInshop && url.StartsWith("~/files/") ? @"..\inshop_files\" : string.Empty) + url.Substring(2).Replace("/", @"\");
            }
            else if (HttpContext.Current != null && HttpContext.Current.Server != null)
            {
                return HttpContext.Current.Server.MapPath(url);
            }
            else
                return string.Empty; // empty path causes file to not Copy - 
        }
        /// <summary>
        /// Vrati cestu do verejneho adresar, tak jak ukazuje databaze
        /// </summary>
        private string GetPublicReferencePath(ISObjectBase Owner, string path)
        {
            // Without an owner the stored path is returned unmapped.
            if (Owner == null) return path;
            string filePath = string.Empty;
            try
            {
                // File icons live under the application root, so they are mapped from "~/" rather
                // than from the object's folder.
                if (!string.IsNullOrEmpty(path) && path.ToLower().StartsWith("layout\\img\\fileicons\\"))
                {
                    filePath = "~/" + path.Replace('\\', '/');
                }
                else
                    filePath = UrlPath.Combine("~/", "files", Owner.ReferID, path);
                return MapPath(filePath);
            }
            catch (Exception ex)
            {
                // A null result is later passed over by the IsNullOrEmpty test in RemoveFiles.
                return null;
            }
        }
        /// <summary>
        /// Vrati cestu do lingualniho verejneho adresare
        /// </summary>
        private string GetPublicLangReferencePath(ISObjectBase Owner, string langCode, string path)
        {
            if (Owner == null) return path;
            string filePath = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(path) && path.ToLower().StartsWith("layout\\img\\fileicons\\"))
                {
                    filePath = "~/" + path.Replace('\\', '/');
                }
                else
                    filePath = UrlPath.Combine("~/", "files", Owner.ReferID + "_" + langCode, path);
                return MapPath(filePath);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Vraci cestu k protected souboru
        /// </summary>
        private string GetProtectedReferencePath(ISObjectBase Owner, string path)
        {
            if (Owner == null) return path;
            string filePath = string.Empty;
            //vypocita cestu do jeho slozky
            filePath = UrlPath.Combine("~/", "protectedfiles", Owner.ReferID, path);
            //namapuje tuto cestu
            return MapPath(filePath);
        }

        /// <summary>
        /// Helper method to get (disk) path in the form... {application}\files\..
        /// </summary>
        private string[] GetUrlReferencePaths(ISObjectBase holder, URLReference reference)
        {
            // A protected reference maps to one path built from URLAddress under protectedfiles;
            // RemoveFiles skips such references before calling here.
            if (reference.Protected)
            {
                return new string[] { GetProtectedReferencePath(holder, reference.URLAddress) };
            }
            else if (reference.LangInDependent)
            {
                List<string> srcFiles = new List<string>();
                // FileList holds names separated by ';', so "a.jpg;b.pdf" gives two paths; they
                // are added unfiltered, so null or empty results reach the caller.
                string[] files = reference.FileList.Split(new char[] { ';' });
                foreach (string path in files)
                {
                    string oneRes = GetPublicReferencePath(holder, path);
                    srcFiles.Add(oneRes);
                }
                return srcFiles.ToArray();
            }
            else
            {
                List<string> srcFiles = new List<string>();
                for (int i = 0; i < reference.URLReferenceLangAttrs.Count; i++)
                {
                    URLReferenceLangAttrs attrs = reference.URLReferenceLangAttrs[i];
                    // Languages with no files are skipped, and entries that map to null or empty
                    // are dropped.
                    if (!String.IsNullOrEmpty(attrs.FileList))
                    {
                        string[] files = attrs.FileList.Split(new char[] { ';' });
                        foreach (string path in files)
                        {
                            string oneRes = GetPublicLangReferencePath(holder, attrs.Language.Code, path);
                            if (!string.IsNullOrEmpty(oneRes)) srcFiles.Add(oneRes);
                        }
                    }
                }
                return srcFiles.ToArray();
            }
        }
        #endregion

        protected void log(string message)
        {
            // Writes nothing if the shared log was never created.
            if (_fileLog != null) _fileLog.Write(message);
        }
    }
}
