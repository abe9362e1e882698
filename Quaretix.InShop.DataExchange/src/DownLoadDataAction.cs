/*
 * Runs a remote export and fetches the result in three steps. First a web request has the server
 * pack its system data, then the zips are downloaded from RemoteZipOutDir into LocalZipInDir, and
 * finally they are unpacked into LocalInDir. When the exchange configuration has no child nodes,
 * the whole sequence is skipped and OK is returned. Transporter and unpacker callbacks report
 * through Next and Progress, and the cancel flag they write is checked after each step.
 */
using System;
using System.IO;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataTransfer;

namespace Quaretix.InShop.DataExchange
{
    public class DownLoadDataAction : BaseExchangeAction
    {
        /// <summary>
        /// Matches the three RunFinishSubAction calls in ProcessAction.
        /// </summary>
        private const int MAX_STEPS = 3;

        private UserData _UserData;
        private DataTransporter _Transfer;
        private ExchangeConfig _ExchCfg;

        public DownLoadDataAction(UserData userData, DataTransporter transfer, ExchangeConfig ExchCfg)
        {            
            _ExchCfg = ExchCfg ;
            _UserData = userData;
            _Transfer = transfer;
            _Transfer.OnDownloadingFiles += new DataTransporter.DownloadingFiles(_Transfer_OnDownloadingFiles);
            _Transfer.OnInitDownloadFiles += new DataTransporter.InitDownloadFiles(_Transfer_OnInitDownloadFiles);
        }

        protected override void Load()
        {
            _Count = MAX_STEPS;
            base.Load(); 
        }

        protected override EnumFinishState ProcessAction()
        {
            if (_ExchCfg.Configuration.ChildNodes.Count > 0)
            {
                Next(EnumAction.REMOTEPACKING.ToString(), 1, EnumFinishState.None, out _Cancel);
                if (Cancel)
                    return EnumFinishState.Stopped;
               
                _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.ExportSystem, null);

                RunFinishSubAction(EnumFinishState.OK);

                if (Cancel)
                    return EnumFinishState.Stopped;

                _Transfer.DownloadFiles(_UserData.RemoteZipOutDir, _UserData.LocalZipInDir);
                
                RunFinishSubAction(EnumFinishState.OK);

                if (Cancel)
                    return EnumFinishState.Stopped;

                UnPackingData(_UserData.LocalZipInDir, _UserData.LocalInDir);

                RunFinishSubAction(EnumFinishState.OK);

                if (Cancel)
                    return EnumFinishState.Stopped;
            }
            return EnumFinishState.OK;
        }

        /// <summary>
        /// Reset by each UnPackingData call, so that the first unpack callback opens the UNPACKING
        /// step instead of reporting progress.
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
        /// Wraps Position in a FileProgressInfo so it can be shown as a size, and hands the
        /// listener's cancel back to the transporter.
        /// </summary>
        public void _Transfer_OnDownloadingFiles(long Position, out bool Cancel, string Name)
        {        
            FileProgressInfo posInfo = new FileProgressInfo(Position);

            Progress(Position, Name, posInfo, out _Cancel);
            Cancel = _Cancel;
        }

        /// <summary>
        /// The transporter calls this once it knows how many items it will download; Count becomes
        /// the maximum of the DOWNLOAD step.
        /// </summary>
        public void _Transfer_OnInitDownloadFiles(long Count)
        {
            Next(EnumAction.DOWNLOAD.ToString(), Count , EnumFinishState.OK, out _Cancel);
        }

        /// <summary>
        /// Whatever Next sets, cancel is always overwritten with _Cancel at the end; Progress writes
        /// the listener's choice into _Cancel, so it is passed back.
        /// </summary>
        public void dataPacking_OnOperation(long position, long count, string filename, out bool cancel)
        {
            // The first callback carries the total count and only opens the step; its position is
            // not reported.
            if (!unPackingInit)
            {
                Next(EnumAction.UNPACKING.ToString(), count, EnumFinishState.OK, out cancel);
                unPackingInit = true;
            }
            else
            {
                FileProgressInfo posInfo = new FileProgressInfo(position);

                Progress(position, filename, posInfo, out _Cancel);
            }
            cancel = _Cancel;
        }
    }
}
