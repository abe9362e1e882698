/*
 * Writes the database-stored files listed in the user data's DBFileInfos into an OutputDir\FILES
 * tree, then records them in a fileinfos.xml index beside that tree. ProcessAction calls SaveFile
 * once per index and afterwards passes the same list to CreatePicureInfoList. After each file it
 * checks the _Cancel flag written by Next and Progress, so a cancel stops the run before the index
 * is written. A FileExportException on one file is logged and lowers the result to
 * CompleteWithWarnings, while any other exception aborts the run.
 */
using System;
using System.Xml;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataTransfer;
using System.Collections.Generic;
using System.IO;
using System.IO.Win32;

namespace Quaretix.InShop.DataExchange
{
    public class DBFileExportToDir : DBFileExportAction
    {
        /// <summary>
        /// Keeps its own references to the user data and core as well as passing them to the base;
        /// _Transfer is set to null, and this class never uses it.
        /// </summary>
        public DBFileExportToDir(UserData userData, BusinessCore Core)
            : base(userData, Core)
        {
            _UserData = userData;
            _Core = Core;
            _Transfer = null;
        }

        protected override void Load()
        {
            // _Count is set before BaseLoad runs, so the base sees a single step for the whole
            // export.
            _Count = 1;
            base.BaseLoad();
        }

        /// <summary>
        /// Example: OutputDir C:\out, ObjectDef Article, Property Image and Path a.jpg give
        /// C:\out\FILES\Article\Image\a.jpg when PropertyInPath is true, and
        /// C:\out\FILES\Article\a.jpg when it is false. The progress call after the write sets
        /// _Cancel for ProcessAction to check.
        /// </summary>
        protected override string SaveFile(List<PictureInfo> _Files, int i)
        {
            string filePath;

            filePath = Path.Combine(_UserData.OutputDir, "FILES");
            filePath = Path.Combine(filePath, _Files[i].ObjectDef);
            if (_Files[i].PropertyInPath)
                filePath = Path.Combine(filePath, _Files[i].Property);

            // The directory has to exist before SaveFileData creates the file inside it.
            DirectoryFunctions.CreateDirectory(filePath, _UserData.AllowLongPathNames);

            filePath = Path.Combine(filePath, _Files[i].Path);
            base.SaveFileData(filePath, _Files[i].PictureID);

            Progress(i, _Files[i].Path, out _Cancel);
            return filePath;
        }

        /// <summary>
        /// An existing index is loaded and new FILE nodes are appended to its root; otherwise a
        /// fresh FILES root is created. Entries with IsWebRef get no node. Existing nodes are not
        /// checked, so a second run against the same index adds another node for each file.
        /// </summary>
        private void CreatePicureInfoList(List<PictureInfo> pictureInfos, string XmlPath)
        {
            XmlDocument doc = new XmlDocument();

            if (!FileFunctions.Exists(XmlPath, _UserData.AllowLongPathNames))
                doc.AppendChild(doc.CreateElement("FILES"));
            else if (_UserData.AllowLongPathNames)
            {
                using (FileStream readStream = FileFunctions.OpenRead(XmlPath, _UserData.AllowLongPathNames))
                {
                    doc.Load(readStream);
                }
            }
            else
                doc.Load(XmlPath);

            for (int i = 0; i < pictureInfos.Count; i++)
            {
                if (!pictureInfos[i].IsWebRef)
                {
                    string _FilePath = Path.GetDirectoryName(XmlPath);
                    _FilePath = Path.Combine(_FilePath, pictureInfos[i].ObjectDef);
                    if (pictureInfos[i].PropertyInPath)
                        _FilePath = Path.Combine(_FilePath, pictureInfos[i].Property);
                    // Rebuilds the same layout SaveFile used, starting from the index's own
                    // directory.
                    _FilePath = Path.Combine(_FilePath, pictureInfos[i].Path);

                    XmlNode _File = doc.CreateElement("FILE");

                    XmlNode _XmlFilePath = doc.CreateElement("Path");
                    _XmlFilePath.InnerText = _FilePath;
                    _File.AppendChild(_XmlFilePath);

                    _XmlFilePath = doc.CreateElement("Name");
                    _XmlFilePath.InnerText = pictureInfos[i].Path;
                    _File.AppendChild(_XmlFilePath);

                    _XmlFilePath = doc.CreateElement("ExternalID");
                    _XmlFilePath.InnerText = pictureInfos[i].ExternalID;
                    _File.AppendChild(_XmlFilePath);

                    _XmlFilePath = doc.CreateElement("ISObjectType");
                    _XmlFilePath.InnerText = pictureInfos[i].IDISObjectType.ToString();
                    _File.AppendChild(_XmlFilePath);

                    _XmlFilePath = doc.CreateElement("Property");
                    _XmlFilePath.InnerText = pictureInfos[i].Property;
                    _File.AppendChild(_XmlFilePath);

                    doc.DocumentElement.AppendChild(_File);
                }
            }

            // The index folder is created first, so the XML can be saved even when no file was
            // written.
            DirectoryFunctions.CreateDirectory(Path.GetDirectoryName(XmlPath), _UserData.AllowLongPathNames);
            if (_UserData.AllowLongPathNames)
            {
                using (FileStream writeStream = FileFunctions.Create(XmlPath, _UserData.AllowLongPathNames))
                {
                    doc.Save(writeStream);
                }
            }
            else
                doc.Save(XmlPath);
        }

        protected override EnumFinishState ProcessAction()
        {
            // DBFileInfos must hold a List<PictureInfo>; with any other type the as-cast yields
            // null and the Count access throws.
            List<PictureInfo> _Files = _UserData.DBFileInfos as List<PictureInfo>;
            
            Next(EnumAction.EXPORTPICTURESFROMDB.ToString(), _Files.Count, EnumFinishState.None, out _Cancel);

            string _FullPath;
            bool _FilesNotExists = false;


            // A cancel chosen when the step was announced returns Stopped before any file or the
            // index is written.
            if (Cancel)
                return EnumFinishState.Stopped;

            for (int i = 0; i < _Files.Count; i++)
            {
                try
                {
                    _FullPath = SaveFile(_Files, i);

                    if (Cancel)
                        return EnumFinishState.Stopped;
                }
                catch (FileExportException E)
                {
                    // Only this file is lost: the error is written to Protocol when one is set,
                    // the loop continues, and the final state becomes CompleteWithWarnings.
                    if (Protocol != null)
                    {
                        Exception ex = PrepareException(_Files, i, E);
                        Protocol.WriteException(ex);
                    }

                    _FilesNotExists = true;
                }
                catch (Exception E)
                {
                    // Rethrown wrapped, with the index, the list size and the failing entry's
                    // fields in Data, so the log shows which file broke. The index is not written.
                    Exception ex = new Exception("Export picture failed.", E);
                    ex.Data.Add("_Files.Count", _Files.Count.ToString());
                    ex.Data.Add("i", i.ToString());
                    ex.Data.Add("File.ExternalID", _Files[i].ExternalID);
                    ex.Data.Add("File.ObjectDef", _Files[i].ObjectDef);
                    ex.Data.Add("File.Path", _Files[i].Path);
                    ex.Data.Add("File.PictureID", _Files[i].PictureID);
                    ex.Data.Add("File.Property", _Files[i].Property);
                    ex.Data.Add("File.PropertyInPath", _Files[i].PropertyInPath.ToString());
                    ex.Data.Add("File.ThubsEnabled", _Files[i].ThubsEnabled.ToString());
                    throw ex;
                }
            }


            _FullPath = Path.Combine(_UserData.OutputDir, "FILES");
            CreatePicureInfoList(_Files, Path.Combine(_FullPath, "fileinfos.xml"));

            if (_FilesNotExists)
            {
                RunFinishSubAction(EnumFinishState.CompleteWithWarnings);
                return EnumFinishState.CompleteWithWarnings;
            }

            RunFinishSubAction(EnumFinishState.OK);
            return EnumFinishState.OK;
        }
    }
}
