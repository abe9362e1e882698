/*
 * Exports picture blobs from the database to disk, packs them into a zip and uploads the result to
 * a remote directory. ExportPicturesFromDB writes each PictureInfo under
 * Path\FILES\FILES\ObjectDef\Property, then calls PackingData and TransferData in that order.
 * TransferData creates data\in\<ExchangerID> and its FILES subfolder remotely, sends the files and
 * asks the server by web request to import them. Progress from the export loop, the packer and the
 * upload callbacks is forwarded to the single OnExporting event, whose Cancel field the callers
 * read back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaretix.InShop.BusinessLayer;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Collections;
using Quaretix.InShop.DataTransfer;

namespace Quaretix.InShop.DataExchange
{
    public class FileExchanger
    {
        private string _ExchangerID;
        private DataTransporter _DataTransfer;
        string NestID;
        string _Password;
        string _UserID;
        
        private List<PictureInfo> _Pictures = null;
        private BusinessCore _Core = null;
        public FileExchanger(List<PictureInfo> Pictures, BusinessCore Core , string ExchangerID,UserData userdata)
        {
            _Core = Core;
            _Pictures = Pictures;                       
            _DataTransfer = new DataTransporter(userdata);
            _DataTransfer.OnUploadingFiles += new DataTransporter.UploadingFiles(_DataTransfer_OnUploadingFiles);
            _DataTransfer.OnInitUploadFiles += new DataTransporter.InitUploadFiles(_DataTransfer_OnInitUploadFiles);
            _DataTransfer.OnFinishUploadFiles += new DataTransporter.FinishUploadFiles(_DataTransfer_OnFinishUploadFiles);
            _ExchangerID = ExchangerID;            
        }

        /// <summary>
        /// Exposes the transporter created in the constructor, so callers can work with it
        /// directly.
        /// </summary>
        public DataTransporter DataTransfer
        {
            get
            {
                return _DataTransfer;
            }
        }
             
        public void _DataTransfer_OnInitUploadFiles(long Count)
        {
            if (OnExporting != null)
            {
                ExportEventArgs eA = new ExportEventArgs();

                eA.Position = 0;
                eA.Name = string.Empty;
                eA.Action = EnumAction.UPLOADDATA;
                // Carries the total upload count with position 0; the cast to int wraps for counts
                // beyond Int32.MaxValue.
                eA.MaxCount = (int)Count;

                OnExporting(eA);
            }
        }

        public void _DataTransfer_OnUploadingFiles(long Position, out bool Cancel , string Name)
        {
            // Stays false when nobody listens to OnExporting, so the upload continues.
            Cancel = false;

            if (OnExporting != null)
            {
                ExportEventArgs eA = new ExportEventArgs();

                eA.Position = (int)Position;
                eA.Name = Name; 
                eA.Action = EnumAction.UPLOADDATA;
                // Int32.MinValue is sent as MaxCount here, while the init event carries the real
                // total.
                eA.MaxCount = Int32.MinValue;

                OnExporting(eA);

                Cancel = eA.Cancel;
            }
        }

        public void _DataTransfer_OnFinishUploadFiles()
        {
        }


        public string _NestID
        {
            get { return NestID; }
            set { NestID = value; }
        }

        public string Password
        {
            get
            {
                return _Password;
            }
            set
            {
                _Password = value;
            }
        }
        public string UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }

        /// <summary>
        /// A failure while creating Destination itself is only recorded in firstError and does not
        /// stop the method; for an FTP response, its status description replaces the message. Any
        /// later failure is rethrown with the step taken from function and both errors, for
        /// example: Error sending files to directory "data\in\X\FILES", first error: "", current
        /// error: "...".
        /// </summary>
        private void TransferData(string Source, string Destination)
        {
            string firstError = string.Empty;
            string function = string.Empty;
            try
            {
                _DataTransfer.MakeDirectory(Destination);
            }
            catch (System.Net.WebException weEx)
            {
                firstError = weEx.Message;
                if (weEx.Response is System.Net.FtpWebResponse)
                {
                    System.Net.FtpWebResponse wwRes = weEx.Response as System.Net.FtpWebResponse;
                    firstError = wwRes.StatusDescription;
                }
            }
            catch (Exception Ex)
            {
                firstError = Ex.Message;
            }

            // function is updated before each call, so the message names the step that threw.
            function = "creating directory";
            try
            {
                
                Destination += "\\FILES";
                _DataTransfer.MakeDirectory(Destination);
                function = "sending files to directory";
                _DataTransfer.SendFiles(Source, Destination);

                System.Collections.Hashtable hashData = new System.Collections.Hashtable();
                // Points the server at the upload target in its own data\in\<ExchangerID>\FILES
                // form.
                hashData.Add("Source", "data\\in\\" + _ExchangerID + "\\FILES");
                hashData.Add("Destination", "files");
                function = "unpacking data in";
                _DataTransfer.SendWWWRequest(DataTransporter.EnumWWWAction.ImportFiles, hashData);
            }
            catch (Exception Ex)
            {
                throw new Exception(string.Format("Error " + function + " \"{0}\", first error: \"{1}\", current error: \"{2}\""
                                                 , Destination, firstError, Ex.Message), Ex);
            }
        }

        /// <summary>
        /// A cancel from a listener only stops the export loop; the files written so far are still
        /// packed and uploaded. Position is reported as i+1, so the last file reports MaxCount.
        /// </summary>
        public void ExportPicturesFromDB(string Path)
        {
            bool Cancel = false;

            string FilePath;
            ExportEventArgs eArgs = new ExportEventArgs();
           
            for (int i = 0; i < _Pictures.Count; i++)
            {
                // Property always forms a directory level here. Example: Path C:\tmp, ObjectDef A,
                // Property B and file x.jpg give C:\tmp\FILES\FILES\A\B\x.jpg.
                FilePath = System.IO.Path.Combine(Path, "FILES\\FILES");
                FilePath = System.IO.Path.Combine(FilePath, _Pictures[i].ObjectDef);
                FilePath = System.IO.Path.Combine(FilePath, _Pictures[i].Property);
                Directory.CreateDirectory(FilePath);
                FilePath = System.IO.Path.Combine(FilePath, _Pictures[i].Path);

                SaveFileData(FilePath, _Pictures[i].PictureID);

                if (OnExporting != null)
                {
                    eArgs.Name = _Pictures[i].Path;
                    eArgs.Position = i+1;
                    eArgs.Action = EnumAction.EXPORTPICTURESFROMDB;
                    eArgs.MaxCount = _Pictures.Count;
                    OnExporting(eArgs);
                    if (eArgs.Cancel)
                    {
                        break;
                    }
                }
            }

            string _FilesPath = System.IO.Path.Combine(Path, "FILES");
            // PackingData zips the FILES subfolder of this path, which is the tree the loop wrote,
            // and the same path then becomes TransferData's Source.
            PackingData(_FilesPath);
            TransferData(_FilesPath ,"data\\in\\" + _ExchangerID);
        }

        /// <summary>
        /// Packs fPath\FILES recursively into fPath\output.zip with Comprime off, so the zip lies
        /// inside the folder later passed to TransferData as Source.
        /// </summary>
        public void PackingData(string fPath)
        {
            DataPacking pack = new DataPacking();
            pack.OnOperation += new DataPacking.RunOperation(packing_OnOperation);
            pack.Comprime = false;
            pack.Directory = System.IO.Path.Combine(fPath, "FILES");
            pack.ZipFile = System.IO.Path.Combine(fPath, "output.zip");

            pack.RecursivePack();
        }

        public delegate void Exporting(ExportEventArgs Args);
        public event Exporting OnExporting;

        /// <summary>
        /// Forwards packer progress as DATAPACKING events; without a listener, cancel stays false.
        /// </summary>
        public void packing_OnOperation(long position, long count, string filename, out bool cancel)
        {
            cancel = false;
            if (OnExporting != null)
            {
                ExportEventArgs eArgs = new ExportEventArgs();
                eArgs.Position = (int)position;
                eArgs.Name = filename;
                eArgs.Action = EnumAction.DATAPACKING;
                eArgs.MaxCount = (int)count;
                OnExporting(eArgs);

                cancel = eArgs.Cancel;
            }
            
        }

        /// <summary>
        /// The listener reads these public fields and can set Cancel, which the raising code checks
        /// after the call.
        /// </summary>
        public class ExportEventArgs : EventArgs
        {
            public int Position;
            public string Name ;
            public bool Cancel;
            public int MaxCount;
            public EnumAction Action;

            public ExportEventArgs(string Name, int Postion)
            {
                this.Name = Name;
                this.Position = Postion;
            }

            public ExportEventArgs()
            {
            }
        }

        /// <summary>
        /// Writes the blob of the DSG_SQLFS_File row with this guidID to filename; an empty guid
        /// writes nothing. A null guid passes the empty check and is sent as DBNull.
        /// </summary>
        private void SaveFileData(string filename, string guid)
        {
            if (guid != string.Empty)
            {
                string _Sql = "SELECT blobData FROM [DSG_SQLFS_File] WHERE guidID = @guidID";

                DbDataReader _Dr = _Core.DBEngineMod.ExecuteReader(System.Data.CommandType.Text, _Sql,
                        new SqlParameter("@guidID", (object)guid ?? DBNull.Value));
                try
                {
                    if (_Dr.Read())
                        SaveBlobToStream(_Dr, 0, filename);
                }
                finally
                {
                    _Dr.Close();
                }
            }
        }

        /// <summary>
        /// Copies the column in 32 KB chunks through GetBytes, where a full chunk means more may
        /// follow. Example: a 70000-byte blob reads 32768, 32768 and then 4464 bytes. A NULL value
        /// or an empty first read creates no file.
        /// </summary>
        private void SaveBlobToStream(DbDataReader dr, int colIndex, String filename)
        {
            Byte[] data = new Byte[32768];
            Int64 offSet = 0;
            if (!(dr[0] == System.DBNull.Value))
            {
                Int64 retVal = dr.GetBytes(colIndex, offSet, data, 0, data.Length);
                if (retVal != 0)
                {
                    System.IO.FileStream outputStream = new System.IO.FileStream(filename, System.IO.FileMode.Create);
                    try
                    {
                        while (retVal == data.Length)
                        {
                            outputStream.Write(data, 0, (int)retVal);
                            offSet += data.Length;
                            retVal = dr.GetBytes(colIndex, offSet, data, 0, data.Length);
                        }
                        if (retVal > 0)
                            outputStream.Write(data, 0, (int)retVal);
                    }
                    finally
                    {
                        outputStream.Close();
                    }
                }
            }
        }
    }
}
