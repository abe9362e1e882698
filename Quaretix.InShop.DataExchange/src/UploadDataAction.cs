/*
 * Packs the export output folder into a zip archive, logs in to the remote side, uploads the
 * archive, and then asks the server to start and finish the import. ProcessAction runs these
 * stages in order. It opens each stage with RunNext or Next and closes it with RunFinishSubAction,
 * and it returns Canceled as soon as a Next call leaves the cancel flag set. Progress from the
 * packer and the transporter arrives through callbacks, and each callback returns the shared
 * _Cancel field to its caller.
 */
using System;
using Quaretix.InShop.DataTransfer;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using static Quaretix.InShop.DataExchange.MainExchanger;

namespace Quaretix.InShop.DataExchange
{
    public class UploadDataAction : BaseExchangeAction
    {
        const int STEPS_COUNT = 6;
        DataTransporter _Transporter;
        UserData _UserData;

        #region InitUploadFilesEventHandler
        /// <summary>
        /// Called before the upload starts; opens the UPLOADDATA sub-action with Count as its
        /// total, so later positions are reported against it.
        /// </summary>
        public void _Transporter_OnInitUploadFiles(long Count)
        {
            RunNext(EnumAction.UPLOADDATA.ToString(), Count, true, EnumFinishState.Finished, out _Cancel);

        }
        #endregion

        #region UploadingFilesEventHandling
        /// <summary>
        /// Reports each upload position as a file-size value. The cancel flag that Progress writes
        /// is replaced by the shared _Cancel field, so the transporter sees the action-wide
        /// cancellation state.
        /// </summary>
        public void _Transporter_OnUploadingFiles(long Position, out bool Cancel, string Name)
        {
            FileProgressInfo fpi = new FileProgressInfo(Position);
            fpi.IsFileSize = true;
            Progress(Position, Name, fpi, out Cancel);
            Cancel = _Cancel;
        }
        #endregion

        #region Packing_Delegate_Handler_a_Packing
        /// <summary>
        /// Tells RunOperation whether the DATAPACKING sub-action has already been opened for the
        /// current packing run.
        /// </summary>
        bool isInitializePacking = false;
        



        private void PackingData(string Directory)
        {
            // Reset here so that each packing run opens its own sub-action on its first callback.
            isInitializePacking = false;
            DataPacking data_pack = new DataPacking();
            data_pack.AllowLongPathNames = _UserData.AllowLongPathNames;
            data_pack.Comprime = true;
            data_pack.Directory = Directory;
            data_pack.MaxSize = _UserData.ConfigTable.ZipMaxSize;
            // The archive always gets this fixed name inside ZipOutputDir, and SendFiles later
            // uploads that folder.
            data_pack.ZipFile = Path.Combine(_UserData.ZipOutputDir, "output.zip");
            
            
            data_pack.OnOperation += new DataPacking.RunOperation(RunOperation);

            data_pack.Pack();
        }

        /// <summary>
        /// The first callback only opens the DATAPACKING sub-action, using count as its total.
        /// Later callbacks report the position and file name as progress. In both branches the
        /// returned cancel ends up equal to _Cancel.
        /// </summary>
        public void RunOperation(long position, long count, string filename, out bool cancel)
        {
            if (!isInitializePacking)
            {
                RunNext(EnumAction.DATAPACKING.ToString(), count, true, EnumFinishState.Finished, out cancel);
                isInitializePacking = true;
            }
            else
            {
                cancel = false;
                FileProgressInfo fpi = new FileProgressInfo(position);
                fpi.IsFileSize = true;
                Progress(position, filename, fpi, out cancel);
            }

            cancel = _Cancel;
        }
        #endregion

        #region Properties
        public bool AlreadyLogin
        { 
            get { return _AlreadyLogin; }
            set { _AlreadyLogin = value; }
        }


        public UploadDataAction(DataTransporter dataTransporter, UserData userData)
            : base()
        {
            _UserData = userData;
            _Transporter = dataTransporter;
        }
        #endregion

        bool _AlreadyLogin = false;

        protected override EnumFinishState ProcessAction()
        {
            PackingData(_UserData.OutputDir);
            RunFinishSubAction(EnumFinishState.Finished);

            Next(EnumAction.LOGIN.ToString(), 1, EnumFinishState.Finished, out _Cancel);
            if (Cancel)
                return EnumFinishState.Canceled;


            object ret;
            _Transporter.SendWWWRequest(DataTransporter.EnumWWWAction.Login, (Hashtable)null, out ret);
            // The login reply is read only when it is a string dictionary. A ClientIP entry is
            // stored on the user data and recorded in Notes, and any other reply is ignored.
            if (ret != null && ret is Dictionary<string, string>)
            {
                Dictionary<string, string> dict = (Dictionary<string, string>)ret;
                if (dict.ContainsKey("ClientIP"))
                {
                    string clientIp = dict["ClientIP"];
                    _UserData.ClientIP = clientIp;
                    Notes.Add("ClientIP=" + _UserData.ClientIP);
                }
            }
            RunFinishSubAction(EnumFinishState.Finished);
        

            _Transporter.OnInitUploadFiles += new DataTransporter.InitUploadFiles(_Transporter_OnInitUploadFiles);
            _Transporter.OnUploadingFiles += new DataTransporter.UploadingFiles(_Transporter_OnUploadingFiles);
            // Uploads the contents of ZipOutputDir, including the output.zip built above, to
            // RemoteZipInDir; progress arrives through the two handlers attached just before.
            _Transporter.SendFiles(_UserData.ZipOutputDir, _UserData.RemoteZipInDir);
            RunFinishSubAction(EnumFinishState.Finished);
         
            Next(EnumAction.INIIMPORT.ToString(), 1, EnumFinishState.Finished, out _Cancel);
            if (Cancel)
                return EnumFinishState.Canceled;
            _Transporter.SendWWWRequest(DataTransporter.EnumWWWAction.InitImport, (Hashtable)null);
            RunFinishSubAction(EnumFinishState.Finished);

            Next(EnumAction.REMOTEUNPACKING.ToString(), EnumActionCategory.UNPACKING,  1, true, EnumFinishState.Finished, out _Cancel);
            if (Cancel)
                return EnumFinishState.Canceled;
            _Transporter.SendWWWRequest(DataTransporter.EnumWWWAction.EndImport, (Hashtable)null);
            Progress(1, "", out _Cancel);
            RunFinishSubAction(EnumFinishState.Finished);

            return EnumFinishState.Finished;
        }

        /// <summary>
        /// The step total must be set before base.Load runs: 5 when AlreadyLogin is set, otherwise
        /// 6.
        /// </summary>
        protected override void Load()
        {
            if (AlreadyLogin)
                _Count = 5;
            else
                _Count = 6;

            base.Load();

        }

    }
}
