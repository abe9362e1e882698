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
    #region URLReferenceFileRemover >> Specifically for urlReferences
    /*==========================================================================*/
    class URLReferenceFileRemover : IURLReferenceFileRemover
    {
        /// <summary>
        /// File Remover for specifically urlReference..
        /// in some cases this object can be called: 
        /// a.) from FormPropertyPanel - when delete a valid File in PropertyPanel and pushing SAVE button. Event "delete" is called for a particular urlReference object
        /// b.) object ISObjectBase.CanBeDeleted(...) method is called
        /// c.) when event AfterDelete() is called OK but in urlRef collection there is no reference to an object..
        /// </summary>

        protected string _AppPath;
        private static readonly object _locker = new object();
        private static FileLog _fileLog;
        private static bool? _disabled;
        private string _DBConnectionString;
        private DBEngine _dbEngine;
        static bool? _PicturesRootIsOutsideInshop;
        static bool? _procExists;
        /// <summary>
        /// Read once per process from appSettings "ServerFileRemover.UrlReference.Disabled",
        /// default false. While true, removal stops and only a log line is written.
        /// </summary>
        private static bool Disabled
        {
            get
            {
                if (!_disabled.HasValue) _disabled = URLReferenceFileRemover.getWebConfigValue("Disabled");
                return _disabled.Value;
            }
        }
        /// <summary>
        /// Helper method to get appSettings value from current web.config
        /// </summary>
        static public bool getWebConfigValue(string name)
        {
            // The key is prefixed, so "Disabled" is read from
            // "ServerFileRemover.UrlReference.Disabled".
            return StaticFunctions.ConvertToBool(WebConfigurationManager.AppSettings["ServerFileRemover.UrlReference." + name], false);
        }
        //helper method to log to current fileLog..
        protected void log(string message)
        {
            if (_fileLog != null) _fileLog.Write(message);
        }


        public URLReferenceFileRemover(ServerFileRemover mainRemover)
        {
            this._DBConnectionString = mainRemover.DBConnectionString;
            this._AppPath = mainRemover.AppPath;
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
                if (!_PicturesRootIsOutsideInshop.HasValue)
                {
                    _PicturesRootIsOutsideInshop = ShopManager.getWebConfigValue("PicturesRootIsOutsideInshop", false);
                }
                return _PicturesRootIsOutsideInshop.Value;
            }
        }
        /// <summary>
        /// Called by delete of any BaseBussinessObject - use this too if deleting logic becomes too complicated
        /// None of appopriate ServerFileRemoveXXX classes was not found
        /// Only removes files which is physical in the object referential folder.
        /// ... But if file is used in another UrlReference (in another BaseBusClass), will not delete the file regardless whether it is present in its folder or not
        /// </summary>
        public bool RemoveFiles(BaseBusinessObject owner)
        {
            return RemoveFiles(owner, string.Empty);
        }
        /// <summary>
        /// Can be called by
        /// - when user deletes valid UrlReference in DeleteValidFileAction method
        /// - when object (has this reference) is being deleted, property "CanBeDeleted()"
        /// - occurs when AfterDelete (urlreference) method is called, but Object still has reference (in UrlReferences)
        /// Only removes files which is physical in the object referential folder.
        /// ... But if file is used in another UrlReference (in another BaseBusClass), will not delete the file regardless whether it is present in its folder or not
        /// </summary>
        public bool RemoveFiles(BaseBusinessObject owner, string Reason)
        {
            // Removes the files of one URL reference, but skips any file that another reference of
            // the same owner also points to. Protected and Immediately references are never
            // removed.
            if (owner is URLReference)
            {
                URLReference urlRef = owner as URLReference;
                if (Disabled)
                {
                    log("UrlReferenceFileRemover: RemoveFiles for " + urlRef.Guid + " - deleting disabled. Called by reason: " + Reason);
                    return false;
                }

                int deleted = 0;
                int inserted = 0;
                // This comparer is case-sensitive, so both sides are lower-cased before lookup;
                // paths in other casings would not match.
                Dictionary<string, bool> otherFiles = new Dictionary<string, bool>();
                Dictionary<string, bool> dirs = new Dictionary<string,bool>(StringComparer.InvariantCultureIgnoreCase);
                string filesPath = _AppPath;
                if (PicturesRootIsOutsideInshop)
                {
                    filesPath = Path.Combine(filesPath, @"..\inshop_files");
                }
                string appFilesPath = Path.Combine(filesPath, "Files");

                log("UrlReferenceFileRemover: called RemoveFiles for " + urlRef.Guid + ", reason: " + Reason);
                if (!urlRef.Protected)
                {
                    // when deleting product picture, we must check, whether other products doesn't refer the picture!!!!!!! if yes, we delete all other references which are not PICTURE, !!! but do not delete THE FILE !!!
                    ISObjectBase Owner = urlRef.Owner;
                    // This collects the paths of every other non-Immediately reference of the
                    // owner, so a file shared within this owner survives.
                    otherFiles = loadOtherFiles(urlRef, Owner);
                    //only delete in directory pointer to object

                    EnumUrlReferenceType type = (EnumUrlReferenceType)urlRef.ReferenceType;
                    if (type != EnumUrlReferenceType.Immediately)
                    {
                        string[] paths = GetUrlReferencePaths(Owner, urlRef);
                        foreach (string oneFile in paths)
                        {
                            // A null path from a failed mapping would throw at this ToLower call,
                            // so GetUrlReferencePaths here returns only non-empty entries.
                            if (!otherFiles.ContainsKey(oneFile.ToLower()))
                            {
                                if (!string.IsNullOrEmpty(oneFile) && System.IO.File.Exists(oneFile))
                                {
                                    string relativePath = oneFile;
                                    if (relativePath.ToLower().StartsWith(appFilesPath.ToLower()))
                                    {
                                        relativePath = relativePath.Substring(appFilesPath.Length);
                                        if (relativePath.StartsWith(@"\")) relativePath = relativePath.Substring(1);
                                    }
                                    //insert into table for B2B access
                                    bool success = insertIntoTable(urlRef, relativePath, Reason);
                                    if (!success)
                                    {
                                       File.Delete(oneFile);
                                       deleted++;
                                       //remove directory name in destination
                                       string dirName = Path.GetDirectoryName(oneFile);
                                       if (dirName.ToLower().Contains(@"\files\"))
                                        {
                                          if (!dirs.ContainsKey(dirName))
                                          dirs.Add(dirName, true);
                                        }
                                       log("UrlReferenceFileRemover: deleted file: " + oneFile + ", reason: " + Reason);
                                    }
                                    else
                                    {
                                       log("UrlReferenceFileRemover: added to DB file: " + oneFile + ", reason: " + Reason);
                                       inserted++;
                                    }
                                }
                                // This line is written for every unshared path, including ones
                                // that did not exist or were only recorded.
                                log("UrlReferenceFileRemover: deleted file: " + oneFile + ", reason: " + Reason);
                            }
                            else
                                log("UrlReferenceFileRemover: cannot delete file: " + oneFile + ", it is used in another UrlReference");
                        }
                    }
                }
                else
                {
                    log("UrlReferenceFileRemover: deleting protected files prohibited, file: " + urlRef.URLAddress);
                }
                // Unlike the base class, a file recorded for recovery also counts as success.
                return deleted > 0 || inserted > 0;
            }
            else
                return false;
        }
        private bool insertIntoTable(URLReference urlRef, string file, string reason)
        {
            if (!_procExists.HasValue) _procExists = getExistsDBObject("dbo.sp_insert_FileRemove_UrlReference");
            if (_procExists.Value)
            {
                if (_dbEngine == null) _dbEngine = new DBEngine(_DBConnectionString);
                List<SqlParameter> prms = new List<SqlParameter>();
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
            const string existsProc = "if OBJECT_ID('{0}') IS NOT NULL select 1 else select 0";
            string sqlStr = String.Format(existsProc, name);
            if (_dbEngine == null) _dbEngine = new DBEngine(_DBConnectionString);
            return Convert.ToBoolean(_dbEngine.ExecuteScalar(CommandType.Text, sqlStr));
        }

        private Dictionary<string, bool> loadOtherFiles(URLReference urlRef, ISObjectBase holder)
        {
            Dictionary<string, bool> res = new Dictionary<string, bool>();
            if (holder != null)
            {
                URLReferenceCollection urls = holder.ISObject.UrlReferences;
                for (int i = 0; i < urls.Count; i++)
                {
                    URLReference reference = urls[i];
                    // The reference being removed is skipped by primary key, so that its own files
                    // are not treated as shared.
                    if (reference.PrimaryKey == urlRef.PrimaryKey)
                        continue;
                    EnumUrlReferenceType type = (EnumUrlReferenceType)reference.ReferenceType;
                    if (type != EnumUrlReferenceType.Immediately)
                    {
                        string[] oneFiles = GetUrlReferencePaths(holder, reference);
                        foreach (string oneFile in oneFiles)
                            if (!res.ContainsKey(oneFile.ToLower())) res.Add(oneFile.ToLower(), true);
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// Remove one file from Url Reference - supposed ReferenceType is StandardNotProtected !!!!
        /// </summary>
        /// <param name="reference">Reference of one StandardNotProtected file</param>
        /// <param name="fileName">File to delete</param>
        public bool RemoveFile(URLReference reference, string fileName)
        {
            bool result = false;
            EnumUrlReferenceType type = (EnumUrlReferenceType)reference.ReferenceType;
            // Immediately references are never touched, and this check comes before the Disabled
            // and Protected checks.
            if (type == EnumUrlReferenceType.Immediately) return false;
            if (Disabled)
            {
                log("UrlReferenceFileRemover: RemoveFile - deleting disabled, fileName: " + fileName);
                return false;
            }
            if (reference.Protected)
            {
                log("UrlReferenceFileRemover: RemoveFile - deleting protected files prohibited, fileName: " + fileName);
                return false;
            }

            int deleted = 0;
            Dictionary<string, bool> dirs = new Dictionary<string,bool>(StringComparer.InvariantCultureIgnoreCase);
            string[] paths = GetUrlReferencePaths(reference.Owner, reference);

            // The given fileName is used as is, as a physical path. It is not matched against this
            // reference's mapped paths and is not recorded in the recovery table.
            string oneFile = fileName; 
            if (!string.IsNullOrEmpty(oneFile) && System.IO.File.Exists(oneFile))
            {
                System.IO.File.Delete(oneFile);
                deleted++;
                result = true;
                //remove directory name in destination
                string dirName = Path.GetDirectoryName(oneFile);
                if (dirName.ToLower().Contains(@"\files\"))
                {
                    if (!dirs.ContainsKey(dirName))
                        dirs.Add(dirName, true);
                }
                this.log("UrlReferenceFileRemover: RemoveFile - deleted file: " + oneFile);
            }
            // Unlike RemoveFiles, the emptied folder is removed even when the root is not outside
            // the app.
            if (dirs.Count > 0)
            {
                foreach (string name in dirs.Keys)
                {
                    var dirInfo = new DirectoryInfo(name);
                    var list = dirInfo.GetFiles();
                    if (list.Length == 0)
                    {
                        Directory.Delete(name);
                        this.log("UrlReferenceFileRemover: deleted dir: " + name);
                    }
                }
            }
            return result;
        }

        #region internal helper methods
        protected string MapPath(string url)
        {
            //if we know physical path to website, first try if path is from website root
            if (!string.IsNullOrEmpty(this._AppPath) &&
                url.StartsWith("~/"))
            {
                return this._AppPath + url.Substring(2).Replace("/", @"\");
            }
            else if (url.StartsWith("http:") || url.StartsWith("https:"))
                return string.Empty;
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
            if (Owner == null) return path;
            string filePath = string.Empty;
            // Empty, http/https and "c:\" paths are dropped here, so an external or absolute entry
            // can never resolve to a local file.
            if (string.IsNullOrEmpty(path) || path.ToLower().StartsWith("http:") || path.ToLower().StartsWith("https:"))
                return string.Empty;
            if (path.ToLower().StartsWith(@"c:\"))
                return string.Empty;
            if (!string.IsNullOrEmpty(path) && path.ToLower().StartsWith("layout\\img\\fileicons\\"))
            {
                filePath = "~/" + path.Replace('\\', '/');
            }
            else
                filePath = UrlPath.Combine("~/", "files", Owner.ReferID, path);
            try
            {
                string res = MapPath(filePath);
                // Under the outside root, the result of MapPath is replaced by a path built beside
                // the app folder. The leading "~/" is dropped from that path.
                if (PicturesRootIsOutsideInshop)
                {
                    string filesRoot = Path.Combine(this._AppPath, @"..\inshop_files");
                    res = Path.Combine(filesRoot, filePath.TrimStart('~', '/').Replace("/", @"\"));
                }
                return res;
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Vrati cestu do lingualniho verejneho adresare
        /// </summary>
        private string GetPublicLangReferencePath(ISObjectBase Owner, string langCode, string path)
        {
            if (Owner == null) return path;
            string filePath = string.Empty;
            if (string.IsNullOrEmpty(path) || path.ToLower().StartsWith("http:") || path.ToLower().StartsWith("https:"))
                return string.Empty;
            if (path.ToLower().StartsWith(@"c:\"))
                return string.Empty;
            if (!string.IsNullOrEmpty(path) && path.ToLower().StartsWith("layout\\img\\fileicons\\"))
            {
                filePath = "~/" + path.Replace('\\', '/');
            }
            else
                filePath = UrlPath.Combine("~/", "files", Owner.ReferID+"_"+langCode, path);
            try 
            { 
                string res = MapPath(filePath);
                if (PicturesRootIsOutsideInshop)
                {
                    string filesRoot = Path.Combine(this._AppPath, @"..\inshop_files");
                    res = Path.Combine(filesRoot, filePath.TrimStart('~', '/').Replace("/", @"\"));
                }
                return res;
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Vrati cestu k protected souboru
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
            // A protected reference resolves to one path built from URLAddress and not from
            // FileList.
            if (reference.Protected)
            {
                return new string[] { GetProtectedReferencePath(holder, reference.URLAddress) };
            }
            else if(reference.LangInDependent)
            {
                List<string> srcFiles = new List<string>();
                string[] files = reference.FileList.Split(new char[] { ';' });
                foreach (string path in files)
                {
                    string oneRes = GetPublicReferencePath(holder, path);
                    if (!string.IsNullOrEmpty(oneRes)) srcFiles.Add(oneRes);
                }
                return srcFiles.ToArray();
            }
            else
            {
                List<string> srcFiles = new List<string>();
                for (int i = 0; i < reference.URLReferenceLangAttrs.Count; i++)
                {
                    URLReferenceLangAttrs attrs = reference.URLReferenceLangAttrs[i];
                    if (!String.IsNullOrEmpty(attrs.FileList))
                    {
                        string[] files = attrs.FileList.Split(new char[] { ';' });
                        foreach (string path in files)
                        {
                            string oneRes = GetPublicLangReferencePath(holder, attrs.Language.Code, path);
                            if(!string.IsNullOrEmpty(oneRes)) srcFiles.Add(oneRes);
                        }
                    }
                }
                return srcFiles.ToArray();
            }
        }
        #endregion
    }
    ///*==========================================================================*/

    #endregion

}
