using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.SQLFS;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// The pictures of a product's descriptions (description and enhanced description) in one
    /// language. A description refers to its pictures by file name (&lt;img src="name"&gt;); the
    /// pictures are files kept in the database: level ISOBJECTHASMANYSQLFILES, sub level the kind
    /// of description (URLReference.EnumUrlReferenceType DESCRIPTIONFILES or ENHDESCRIPTIONFILES),
    /// type the language, owned by the product's shop object. The editor shows them from a folder
    /// (SaveImagesToDir); pictures put in that folder and named in a description are stored when
    /// the description is saved (ParseAndSaveImages).
    /// </summary>
    public class HtmlImageHelper
    {
        private static readonly Regex ImageSource = new Regex("<img[^>]*?\\ssrc\\s*=\\s*[\"']([^\"']+)[\"']", RegexOptions.IgnoreCase);

        private readonly Product product;
        private readonly DesignerInfrastructure infrastructure;
        private readonly Language language;
        private string imagesDir;

        public HtmlImageHelper(Product product, DesignerInfrastructure infrastructure, Language language)
        {
            this.product = product;
            this.infrastructure = infrastructure;
            this.language = language;
        }

        private int LanguageID
        {
            get { return language == null ? 0 : language.IDLanguage; }
        }

        /// <summary>
        /// The stored pictures of that kind of description in the languages.
        /// </summary>
        public List<Guid> getDescriptionFiles(URLReference.EnumUrlReferenceType refType, List<Language> languages)
        {
            List<Guid> result = new List<Guid>();
            foreach (Language lang in languages)
                foreach (KeyValuePair<Guid, string> file in ReadFiles(refType, lang.IDLanguage))
                    result.Add(file.Key);
            return result;
        }

        /// <summary>
        /// Writes the pictures of both descriptions (this language) into the folder under their
        /// names.
        /// </summary>
        public void SaveImagesToDir(string dir)
        {
            imagesDir = dir;
            Directory.CreateDirectory(dir);
            if (product.IDISObject <= 0)
                return;
            using (DbDataReader reader = infrastructure.DbEngine.ExecuteReader(CommandType.Text,
                "SELECT strOriginalFileName, blobData FROM DSG_SQLFS_File WHERE intLevelID = @intLevelID AND (intSubLevelID = @intDescription OR intSubLevelID = @intEnhancedDescription) AND intType = @intType AND intIDOwner = @intIDOwner",
                new SqlParameter("@intLevelID", (int)SQLLevels.ISOBJECTHASMANYSQLFILES),
                new SqlParameter("@intDescription", (int)URLReference.EnumUrlReferenceType.DESCRIPTIONFILES),
                new SqlParameter("@intEnhancedDescription", (int)URLReference.EnumUrlReferenceType.ENHDESCRIPTIONFILES),
                new SqlParameter("@intType", LanguageID), new SqlParameter("@intIDOwner", product.IDISObject)))
            {
                while (reader.Read())
                {
                    if (!reader.IsDBNull(0) && !reader.IsDBNull(1))
                        File.WriteAllBytes(Path.Combine(dir, reader.GetString(0)), (byte[])reader.GetValue(1));
                }
            }
        }

        public List<string> GetDescriptionPictures()
        {
            return new List<string>(ReadFiles(URLReference.EnumUrlReferenceType.DESCRIPTIONFILES, LanguageID).Values);
        }

        public List<string> GetEnhancedDescriptionPictures()
        {
            return new List<string>(ReadFiles(URLReference.EnumUrlReferenceType.ENHDESCRIPTIONFILES, LanguageID).Values);
        }

        /// <summary>
        /// Stores the pictures the body names that are files of the pictures folder and not yet
        /// stored for this description and language; their ids are added to insertedFiles. The
        /// body refers to them by name, so it is returned as it is.
        /// </summary>
        public string ParseAndSaveImages(URLReference.EnumUrlReferenceType refType, string xhtmlCode, bool saveNewImages, ref List<Guid> insertedFiles, bool onlyCheck)
        {
            if (string.IsNullOrEmpty(xhtmlCode) || !saveNewImages || onlyCheck)
                return xhtmlCode;
            string dir = imagesDir ?? infrastructure.DesignerPaths.Temp;
            Dictionary<Guid, string> stored = ReadFiles(refType, LanguageID);
            SQLFileSystem fs = new SQLFileSystem(infrastructure.DbEngine);
            foreach (Match match in ImageSource.Matches(xhtmlCode))
            {
                string name = match.Groups[1].Value;
                string path = Path.Combine(dir, name);
                if (stored.ContainsValue(name) || name.Contains("/") || name.Contains("\\") || !File.Exists(path))
                    continue;
                int owner = product.IDISObject > 0 ? product.IDISObject : int.MinValue;
                SQLFile file = fs.CreateFile(SQLLevels.ISOBJECTHASMANYSQLFILES, (int)refType, owner, File.ReadAllBytes(path));
                file.OriginalFileName = name;
                file.OriginalExtension = Path.GetExtension(name);
                file.OriginalPath = dir;
                file.ImageType = LanguageID;
                file.DataAssigned = true;
                fs.SetFileDescription(file, file.OriginalExtension);
                stored.Add(file.ID, name);
                if (insertedFiles == null)
                    insertedFiles = new List<Guid>();
                insertedFiles.Add(file.ID);
            }
            fs.ApplyChanges();
            return xhtmlCode;
        }

        /// <summary>
        /// Deletes the pictures of the earlier snapshots that no description of their language
        /// names any more; the snapshots are then taken again.
        /// </summary>
        public void RemoveUnusedDescriptionImages(ref List<Guid> prevDescriptionImages, ref List<Guid> prevEnhDescriptionImages, List<Language> languages)
        {
            RemoveUnused(prevDescriptionImages, URLReference.EnumUrlReferenceType.DESCRIPTIONFILES, languages);
            RemoveUnused(prevEnhDescriptionImages, URLReference.EnumUrlReferenceType.ENHDESCRIPTIONFILES, languages);
            prevDescriptionImages = getDescriptionFiles(URLReference.EnumUrlReferenceType.DESCRIPTIONFILES, languages);
            prevEnhDescriptionImages = getDescriptionFiles(URLReference.EnumUrlReferenceType.ENHDESCRIPTIONFILES, languages);
        }

        /// <summary>
        /// Deletes the pictures of both descriptions of the language.
        /// </summary>
        public void DeleteLangAttrs(int idLanguage)
        {
            SQLFileSystem fs = new SQLFileSystem(infrastructure.DbEngine);
            foreach (URLReference.EnumUrlReferenceType refType in new[] { URLReference.EnumUrlReferenceType.DESCRIPTIONFILES, URLReference.EnumUrlReferenceType.ENHDESCRIPTIONFILES })
                foreach (Guid id in ReadFiles(refType, idLanguage).Keys)
                    fs.DeleteFileImmediately(id);
        }

        private void RemoveUnused(List<Guid> previous, URLReference.EnumUrlReferenceType refType, List<Language> languages)
        {
            if (previous == null)
                return;
            SQLFileSystem fs = new SQLFileSystem(infrastructure.DbEngine);
            foreach (Language lang in languages)
            {
                ProductBaseLangAttrs attrs = product.ProductBase.GetLangAttrs(lang.IDLanguage);
                string body = attrs == null ? string.Empty
                    : (refType == URLReference.EnumUrlReferenceType.DESCRIPTIONFILES ? attrs.Description : attrs.EnhancedDescription) ?? string.Empty;
                HashSet<string> used = new HashSet<string>();
                foreach (Match match in ImageSource.Matches(body))
                    used.Add(match.Groups[1].Value);
                foreach (KeyValuePair<Guid, string> file in ReadFiles(refType, lang.IDLanguage))
                {
                    if (previous.Contains(file.Key) && !used.Contains(file.Value))
                        fs.DeleteFileImmediately(file.Key);
                }
            }
        }

        /// <summary>
        /// The stored pictures (id, name) of that kind of description and language of the
        /// product; none while the product has no shop object.
        /// </summary>
        private Dictionary<Guid, string> ReadFiles(URLReference.EnumUrlReferenceType refType, int idLanguage)
        {
            Dictionary<Guid, string> files = new Dictionary<Guid, string>();
            if (product.IDISObject <= 0)
                return files;
            using (DbDataReader reader = infrastructure.DbEngine.ExecuteReader(CommandType.Text,
                "SELECT guidID, strOriginalFileName FROM DSG_SQLFS_File WHERE intLevelID = @intLevelID AND intSubLevelID = @intSubLevelID AND intType = @intType AND intIDOwner = @intIDOwner",
                new SqlParameter("@intLevelID", (int)SQLLevels.ISOBJECTHASMANYSQLFILES), new SqlParameter("@intSubLevelID", (int)refType),
                new SqlParameter("@intType", idLanguage), new SqlParameter("@intIDOwner", product.IDISObject)))
            {
                while (reader.Read())
                    files[reader.GetGuid(0)] = reader.IsDBNull(1) ? string.Empty : reader.GetString(1);
            }
            return files;
        }
    }
}
