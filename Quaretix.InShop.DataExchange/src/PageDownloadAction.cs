/*
 * Downloads the shop's page layout from the central web server. It logs in, asks the server to
 * pack the "layout\pages" folder, downloads the resulting archives into a zip subfolder of
 * LocalInDir, unpacks them into LocalInDir and deletes the zip folder. The constructor subscribes
 * to the transporter's download events. Those events and the unpacking callback both turn into
 * Next and Progress calls of this action, so step and position reports follow the transfer.
 */
using System;
using System.IO;

using Quaretix.InShop.DataTransfer;

namespace Quaretix.InShop.DataExchange
{
	internal class PageDownloadAction : BaseExchangeAction
	{
 
		private UserData _UserData;
		
		private DataTransporter _Transfer;
		private ExchangeConfig _ExchCfg;

        const int MAX_STEPS = 1;    //počet hlavních kroků Action, aby se vědělo číslo v odpovídajícím prvku controlu
		protected override void Load()
		{
			_Count = 1;
            base.Load();
		}

		private bool unPackingInit = false;

		/// <summary>
		/// Zahájí proces stažení obsahu stránek z centrální databáze
		/// </summary>
        /// <param name="Transfer">Instance objektu pro datovou výměnu</param>
		/// <param name="userData">Objekt s aktuální konfigurací</param>
		public PageDownloadAction(UserData userData, DataTransporter Transfer)
		{
			_UserData = userData;
			_Transfer = Transfer;
			_Transfer.OnInitDownloadFiles  +=new DataTransporter.InitDownloadFiles(_Transfer_OnInitDownloadFiles);
			_Transfer.OnDownloadingFiles += new DataTransporter.DownloadingFiles(_Transfer_OnDownloadingFiles);
		}

		/// <summary>
		/// Spustí akci
		/// </summary>
		/// <returns>Výsledný stav akce</returns>
		protected override EnumFinishState ProcessAction()
		{
            Next(EnumAction.LOGIN.ToString(), 1, EnumFinishState.ESDOING, out _Cancel);

            //připojí se na server
            _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.WwwLogin);

            Next(EnumAction.REMOTEPACKING.ToString(), 1, EnumFinishState.ESDOING, out _Cancel);

            //sbalí data na serveru
            _UserData.ActionParams["packfolder"] = "layout\\pages";

            _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.WwwPackingData);

            this.RunFinishSubAction(EnumFinishState.ESSUCCESS);

            if (_Cancel)
                return EnumFinishState.ESCANCEL;

            // Archives land in LocalInDir\zip and are unpacked directly into LocalInDir; the zip
            // folder is then deleted recursively, so the downloaded archives do not stay behind.
            _UserData.LocalFilesZipInDir = Path.Combine(_UserData.LocalInDir, "zip");
            _UserData.LocalFilesInDir = _UserData.LocalInDir;

            Directory.CreateDirectory(_UserData.LocalFilesZipInDir);
            this._Transfer.DownloadFiles(_UserData.RemoteZipOutDir, _UserData.LocalFilesZipInDir);
            this.RunFinishSubAction(EnumFinishState.ESSUCCESS);

            if (_Cancel)
                return EnumFinishState.ESCANCEL;

            this.UnPackingData(_UserData.LocalFilesZipInDir, _UserData.LocalFilesInDir);
            Directory.Delete(this._UserData.LocalFilesZipInDir, true);

            this.RunFinishSubAction(EnumFinishState.ESSUCCESS);

            //vše v pořádku
            return EnumFinishState.ESSUCCESS;

        }

        public void UnPackingData(string Source, string Destination)
        {
            DataPacking packing = new DataPacking();
            packing.AllowLongPathNames = _UserData.AllowLongPathNames;

            // Reset on each call so that the first OnOperation callback of this unpacking opens a
            // new UNPACKING step.
            unPackingInit = false;

            packing.Comprime = true;

            packing.Directory = Destination;
            packing.OnOperation += new DataPacking.RunOperation(dataPacking_OnOperation);

            packing.UnPack(Source);
        }

	    public void dataPacking_OnOperation(long position, long count, string filename, out bool cancel)
		{
			// The first callback only opens the UNPACKING step with the total count, and its
			// position is not reported; every later callback reports its position and file name
			// and hands back the cancel flag.
			if (!unPackingInit)
			{
				Next(EnumAction.UNPACKING.ToString(), count, EnumFinishState.ESSUCCESS, out cancel);
				unPackingInit = true;
			}
			else
			{
				Progress(position, filename, out _Cancel);
				cancel = _Cancel;
			}
		}


		public void _Transfer_OnDownloadingFiles(long Position, out bool Cancel, string Name)
		{
			Progress(Position, Name, out _Cancel);
			Cancel = _Cancel;
		}

		/// <summary>
		/// The count given here becomes the maximum of a new DOWNLOAD step, against which
		/// _Transfer_OnDownloadingFiles reports positions.
		/// </summary>
		public void _Transfer_OnInitDownloadFiles(long Count)
		{
			Next(EnumAction.DOWNLOAD.ToString(), Count, EnumFinishState.ESSUCCESS, out _Cancel);
		}



	}
}
