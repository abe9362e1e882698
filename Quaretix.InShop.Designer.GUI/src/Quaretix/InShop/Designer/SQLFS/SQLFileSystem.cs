using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.Designer.SQLFS
{
    /// <summary>
    /// Files kept in the database (table DSG_SQLFS_File). LoadFilesFromLevel reads the files of a
    /// level and sub level into Files; CreateFile and DeleteFile change only Files until
    /// ApplyChanges writes them (new files inserted, loaded ones updated, deleted ones removed).
    /// DeleteFileImmediately and UpdateIDOwner write at once.
    /// </summary>
    public class SQLFileSystem
    {
        private const string Columns = "guidID, intLevelID, intSubLevelID, intIDOwner, strOriginalFileName, strOriginalExtension, strOriginalPath, strDescription, intSize, intDataWidth, intDataHeight, intType, blobThumbnail, blobData";

        private readonly DBEngine _dbEngine;
        private readonly List<SQLFile> _files = new List<SQLFile>();
        private readonly List<Guid> _deleted = new List<Guid>();

        public SQLFileSystem(DBEngine dbEngine)
        {
            _dbEngine = dbEngine;
        }

        public List<SQLFile> Files
        {
            get { return _files; }
        }

        /// <summary>
        /// Forgets the loaded files and the changes not yet applied.
        /// </summary>
        public void Clear()
        {
            _files.Clear();
            _deleted.Clear();
        }

        /// <summary>
        /// Adds the stored files of the level and sub level to Files (files already there stay).
        /// </summary>
        public void LoadFilesFromLevel(SQLLevels level, int subLevel)
        {
            using (DbDataReader reader = _dbEngine.ExecuteReader(CommandType.Text,
                "SELECT " + Columns + " FROM DSG_SQLFS_File WHERE intLevelID = @intLevelID AND intSubLevelID = @intSubLevelID",
                new SqlParameter("@intLevelID", (int)level), new SqlParameter("@intSubLevelID", subLevel)))
            {
                while (reader.Read())
                {
                    Guid id = reader.GetGuid(0);
                    if (_files.Exists(f => f.ID == id))
                        continue;
                    SQLFile file = new SQLFile();
                    file.ID = id;
                    file.LevelID = reader.GetInt32(1);
                    file.SubLevelID = reader.GetInt32(2);
                    file.IDOwner = reader.IsDBNull(3) ? int.MinValue : reader.GetInt32(3);
                    file.OriginalFileName = reader.IsDBNull(4) ? string.Empty : reader.GetString(4);
                    file.OriginalExtension = reader.IsDBNull(5) ? string.Empty : reader.GetString(5);
                    file.OriginalPath = reader.IsDBNull(6) ? string.Empty : reader.GetString(6);
                    file.FileDescription = reader.IsDBNull(7) ? string.Empty : reader.GetString(7);
                    file.Data = reader.IsDBNull(13) ? null : (byte[])reader.GetValue(13);
                    file.Size = reader.IsDBNull(8) ? 0 : reader.GetInt32(8);
                    file.DataWidth = reader.IsDBNull(9) ? 0 : reader.GetInt32(9);
                    file.DataHeight = reader.IsDBNull(10) ? 0 : reader.GetInt32(10);
                    file.ImageType = reader.IsDBNull(11) ? 0 : reader.GetInt32(11);
                    file.Thumbnail = reader.IsDBNull(12) ? null : (byte[])reader.GetValue(12);
                    file.DataAssigned = true;
                    _files.Add(file);
                }
            }
        }

        /// <summary>
        /// The loaded file of that id (a Guid in text), null when none is loaded.
        /// </summary>
        public SQLFile GetFileByID(string id)
        {
            Guid guid;
            if (!Guid.TryParse(id, out guid))
                return null;
            return _files.Find(f => f.ID == guid);
        }

        public SQLFile CreateFile(SQLLevels level, int subLevel, int idOwner)
        {
            return CreateFile(level, subLevel, idOwner, null);
        }

        /// <summary>
        /// A new file of the level and sub level, with the data given (null: none yet).
        /// </summary>
        public SQLFile CreateFile(SQLLevels level, int subLevel, int idOwner, byte[] data)
        {
            SQLFile file = new SQLFile();
            file.LevelID = (int)level;
            file.SubLevelID = subLevel;
            file.IDOwner = idOwner;
            file.IsNew = true;
            if (data != null)
                file.OriginalImage = data;
            _files.Add(file);
            return file;
        }

        public void SetFileDescription(SQLFile file, string extension)
        {
            file.FileDescription = SQLFile.GetFileDescription(extension);
        }

        /// <summary>
        /// Removes the file (a Guid in text) from Files; ApplyChanges deletes it in the database.
        /// </summary>
        public void DeleteFile(string id)
        {
            Guid guid;
            if (!Guid.TryParse(id, out guid))
                return;
            SQLFile file = _files.Find(f => f.ID == guid);
            if (file != null)
                _files.Remove(file);
            if (file == null || !file.IsNew)
                _deleted.Add(guid);
        }

        /// <summary>
        /// Deletes the stored files of the level and sub level at once.
        /// </summary>
        public void DeleteFileImmediately(SQLLevels level, int subLevel)
        {
            _dbEngine.ExecuteNonQuery(CommandType.Text,
                "DELETE FROM DSG_SQLFS_File WHERE intLevelID = @intLevelID AND intSubLevelID = @intSubLevelID",
                new SqlParameter("@intLevelID", (int)level), new SqlParameter("@intSubLevelID", subLevel));
        }

        /// <summary>
        /// Deletes the stored file of that id at once.
        /// </summary>
        public void DeleteFileImmediately(Guid id)
        {
            _dbEngine.ExecuteNonQuery(CommandType.Text, "DELETE FROM DSG_SQLFS_File WHERE guidID = @guidID", new SqlParameter("@guidID", id));
        }

        /// <summary>
        /// Gives the stored files of those ids the owner.
        /// </summary>
        public void UpdateIDOwner(List<Guid> ids, int idOwner)
        {
            foreach (Guid id in ids)
                _dbEngine.ExecuteNonQuery(CommandType.Text, "UPDATE DSG_SQLFS_File SET intIDOwner = @intIDOwner WHERE guidID = @guidID",
                    new SqlParameter("@intIDOwner", idOwner), new SqlParameter("@guidID", id));
        }

        public void ApplyChanges()
        {
            ApplyChanges(int.MinValue, int.MinValue);
        }

        /// <summary>
        /// Writes the changes: deletes the deleted files, inserts the new ones (owned by idOwner
        /// when given, of the shop object idISObject) and updates the loaded ones.
        /// </summary>
        public void ApplyChanges(int idOwner, int idISObject)
        {
            foreach (Guid id in _deleted)
                _dbEngine.ExecuteNonQuery(CommandType.Text, "DELETE FROM DSG_SQLFS_File WHERE guidID = @guidID", new SqlParameter("@guidID", id));
            _deleted.Clear();

            foreach (SQLFile file in _files)
            {
                if (file.IsNew && idOwner != int.MinValue)
                    file.IDOwner = idOwner;
                string sql = file.IsNew
                    ? "INSERT INTO DSG_SQLFS_File (" + Columns + ", intIDISObject, intDataHashCode, datChangedOn) VALUES (@guidID, @intLevelID, @intSubLevelID, @intIDOwner, @strOriginalFileName, @strOriginalExtension, @strOriginalPath, @strDescription, @intSize, @intDataWidth, @intDataHeight, @intType, @blobThumbnail, @blobData, @intIDISObject, @intDataHashCode, CURRENT_TIMESTAMP)"
                    : "UPDATE DSG_SQLFS_File SET intLevelID = @intLevelID, intSubLevelID = @intSubLevelID, intIDOwner = @intIDOwner, strOriginalFileName = @strOriginalFileName, strOriginalExtension = @strOriginalExtension, strOriginalPath = @strOriginalPath, strDescription = @strDescription, intSize = @intSize, intDataWidth = @intDataWidth, intDataHeight = @intDataHeight, intType = @intType, blobThumbnail = @blobThumbnail, blobData = @blobData, intIDISObject = COALESCE(@intIDISObject, intIDISObject), intDataHashCode = @intDataHashCode, datChangedOn = CURRENT_TIMESTAMP WHERE guidID = @guidID";
                _dbEngine.ExecuteNonQuery(CommandType.Text, sql,
                    new SqlParameter("@guidID", file.ID),
                    new SqlParameter("@intLevelID", file.LevelID),
                    new SqlParameter("@intSubLevelID", file.SubLevelID),
                    new SqlParameter("@intIDOwner", file.IDOwner == int.MinValue ? (object)DBNull.Value : file.IDOwner),
                    new SqlParameter("@strOriginalFileName", file.OriginalFileName ?? string.Empty),
                    new SqlParameter("@strOriginalExtension", file.OriginalExtension ?? string.Empty),
                    new SqlParameter("@strOriginalPath", file.OriginalPath ?? string.Empty),
                    new SqlParameter("@strDescription", file.FileDescription ?? string.Empty),
                    new SqlParameter("@intSize", file.Size),
                    new SqlParameter("@intDataWidth", file.DataWidth),
                    new SqlParameter("@intDataHeight", file.DataHeight),
                    new SqlParameter("@intType", file.ImageType),
                    new SqlParameter("@blobThumbnail", SqlDbType.VarBinary) { Value = (object)file.Thumbnail ?? DBNull.Value },
                    new SqlParameter("@blobData", SqlDbType.VarBinary) { Value = (object)file.Data ?? DBNull.Value },
                    new SqlParameter("@intIDISObject", SqlDbType.Int) { Value = idISObject == int.MinValue ? (object)DBNull.Value : idISObject },
                    new SqlParameter("@intDataHashCode", SQLFile.evalHashCode(file.Data)));
                file.IsNew = false;
            }
        }
    }
}
