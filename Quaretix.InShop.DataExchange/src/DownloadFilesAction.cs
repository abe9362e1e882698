/*
 * Asks the server by web request to pack its exported files, downloads them and unpacks them
 * locally. This runs only when the exchange configuration has child nodes and ExportedFilesCount
 * is positive; otherwise FilesDownloadSkipped is set and OK is returned. The zips land in
 * LocalInDir\files and are unpacked into LocalInDir\files\files, which also receives the
 * downloaded fileinfos.xml. The DataTransporter is created here, and its callbacks and the
 * unpacker's feed Next and Progress, whose cancel choice ends the run with Stopped.
 */
using System;
using System.IO;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataTransfer;

namespace Quaretix.InShop.DataExchange
{
    public class DownloadFilesAction : BaseExchangeAction
    {
        const int MAX_STEPS = 1;
        private UserData _UserData;
        private DataTransporter _Transfer;
        private ExchangeConfig _ExchCfg;

        protected override void Load()
        {
            _Count = MAX_STEPS;
            base.Load(); 
        }

        public DownloadFilesAction(UserData userData, ExchangeConfig ExchCfg)
        {
            _ExchCfg = ExchCfg;
            _UserData = userData;
            _Transfer = new DataTransporter(userData);
            _Transfer.OnInitDownloadFiles += new DataTransporter.InitDownloadFiles(_Transfer_OnInitDownloadFiles);
            _Transfer.OnDownloadingFiles += new DataTransporter.DownloadingFiles(_Transfer_OnDownloadingFiles);
        }

        protected override EnumFinishState ProcessAction()
        {
            if (_ExchCfg.Configuration.ChildNodes.Count > 0 && _UserData.ExportedFilesCount > 0)
            {
                // A cancel chosen here is not checked until the remote packing request has run.
                Next(EnumAction.REMOTEPACKING.ToString(), 1, EnumFinishState.None, out _Cancel);

                _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.ExportFiles, null);

                RunFinishSubAction(EnumFinishState.OK);

                if (_Cancel)
                    return EnumFinishState.Stopped;

                // Both paths are stored on the user data for later steps. Example: LocalInDir
                // C:\in puts the zips in C:\in\files and the unpacked files in C:\in\files\files.
                _UserData.LocalFilesZipInDir = Path.Combine(_UserData.LocalInDir, "files");
                _UserData.LocalFilesInDir = Path.Combine(_UserData.LocalFilesZipInDir, "files");
                Directory.CreateDirectory(_UserData.LocalFilesInDir);
                // The remote paths are built by joining strings with backslashes, not with
                // Path.Combine.
                _Transfer.DownloadFiles(
                    _UserData.RemoteOutDir + "\\files\\zip",
                    _UserData.LocalFilesZipInDir);

                _Transfer.DownloadFile(
                    _UserData.RemoteOutDir + "\\files\\fileinfos.xml",
                    Path.Combine(_UserData.LocalFilesInDir, "fileinfos.xml")
                    );

                RunFinishSubAction(EnumFinishState.OK);

                if (_Cancel)
                    return EnumFinishState.Stopped;
              
                UnPackingData(_UserData.LocalFilesZipInDir, _UserData.LocalFilesInDir);

                RunFinishSubAction(EnumFinishState.OK);

                if (_Cancel)
                    return EnumFinishState.Stopped;
            }
            else
            {
                _UserData.FilesDownloadSkipped = true;
            }

            return EnumFinishState.OK;
        }

        /// <summary>
        /// Reset for each unpack, so that the first callback opens the UNPACKING step.
        /// </summary>
        bool unPackingInit = false;
        public void UnPackingData(string Source, string Destination)
        {            
            DataPacking pack = new DataPacking();
            pack.AllowLongPathNames = _UserData.AllowLongPathNames;
            unPackingInit = false;
            pack.Comprime = true;
            pack.Directory = Destination;
            pack.OnOperation += new DataPacking.RunOperation(dataPacking_OnOperation);

            pack.UnPack(Source);
        }

        /// <summary>
        /// The first callback opens the step with count as its maximum and takes its cancel from
        /// Next. Later callbacks report position flagged as a file size and pass the listener's
        /// cancel back.
        /// </summary>
        public void dataPacking_OnOperation(long position, long count, string filename, out bool cancel)
        {
            if (!unPackingInit)
            {
                 Next(EnumAction.UNPACKING.ToString(), EnumActionCategory.UNPACKING, count, true, EnumFinishState.OK, out cancel);
                unPackingInit = true;
            }
            else
            {
                FileProgressInfo posInfo = new FileProgressInfo(position);
                posInfo.IsFileSize = true;

                Progress(position, filename, posInfo, out _Cancel);
                cancel = _Cancel;
            }
        }

        public void _Transfer_OnDownloadingFiles(long Position, out bool Cancel, string Name)
        {            
            FileProgressInfo posInfo = new FileProgressInfo(Position);

            Progress(Position, Name, posInfo, out _Cancel);
            Cancel = _Cancel;
        }

        public void _Transfer_OnInitDownloadFiles(long Count)
        {            
            Next(EnumAction.DOWNLOAD.ToString(), EnumActionCategory.TRANSFER , Count,true, EnumFinishState.OK, out _Cancel);
        }
    }
}
