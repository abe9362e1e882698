/*
 * Final step of an import. It loads the collected import errors into UserData.ErrorTable. Unless
 * OnlyFromFile is set, it reports the exchange result to the server and stores the cached server
 * dates. It then destroys the temporary error table and tells each active data checker to mark its
 * local data as checked. Each part is announced through Next and closed through
 * RunFinishSubAction.
 */
using System;
using System.Collections;


using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.BusinessLayer;

using Quaretix.InShop.DataExchange;

namespace Quaretix.InShop.DataExchange
{
	/// <summary>
	/// Dokončovací akce pro import
	/// </summary>
	class FinishDownloadAction : BaseExchangeAction
	{
		#region Privates
		private BusinessCore _Core;
		private UserData _UserData;
		private DataTransporter _Transfer;
		private ImportErrorTable _ErrorTable;

		private const int MAX_STEPS = 3;
		private const int MAX_STEPS_FILE = 2;

		private bool _OnlyFromFile;
		#endregion

		#region Publics

		public UserData UserData
		{
			get
			{
				return this._UserData;
			}
		}

		#endregion

		#region Constructor,Load
		public FinishDownloadAction(BusinessCore core, UserData userData, DataTransporter transfer, ImportErrorTable ErrorTable)
		{
			this._Core = core;
			this._UserData = userData;
			this._Transfer = transfer;
			this._ErrorTable = ErrorTable;
		}

		protected override void Load()
		{
			// Count is set before base.Load so that OnInitAction handlers already see the number
			// of steps.
			if (!OnlyFromFile) this._Count = MAX_STEPS_FILE;
			else this._Count = MAX_STEPS;
			base.Load();
		}
		#endregion

		public bool OnlyFromFile { get => _OnlyFromFile; set => _OnlyFromFile = value; }

		protected override EnumFinishState ProcessAction()
		{
			bool bErrors = false;
			//V tabulce _ErrorTable máme chyby, na které se netváříme, ale importujeme vše, co se dá.
			//nastavíme tabulku chyboua nacteme ji
			this.Next(EnumAction.READ_ERRORSTABLE.ToString(), 1, bErrors ? EnumFinishState.WARNING : EnumFinishState.OK, out this._Cancel);
			// The error table must be read first, because the status sent to the server below is
			// derived from its row count.
			this._UserData.ErrorTable = this._ErrorTable.ReadErrors();
			this.RunFinishSubAction(EnumFinishState.OK);

			#region servrovou cast pro import z www stranky nebo disku
			if (!OnlyFromFile)
			{
				this.Next(EnumAction.REMOTEFINISHDOWNLOAD.ToString(), 1, EnumFinishState.OK, out this._Cancel);
				Hashtable param = new Hashtable();

				// Any error row fails the whole exchange: for example, 3 rows send FAILED and 0
				// rows send SUCCESS.
				EnumExchangeStatus resStatus = this._UserData.ErrorTable.Rows.Count > 0 ? EnumExchangeStatus.FAILED : EnumExchangeStatus.SUCCESS;
				//předání statusu výměny na server
				param.Add("ExchangeStatus", (int)resStatus);

				this._Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.FinishDownload, param);

				//zapisu temp datumy cachovany ze serveru
				UpdateSVRGarbageDates(resStatus);

				this.RunFinishSubAction(EnumFinishState.OK);
			}
			#endregion servrovou cast pro import z www stranky nebo disku

			#region spolecna cast pro server + xml
			//smazání dočasných tabulek
			this.Next(EnumAction.DELETETEMPTABLES.ToString(), 1, EnumFinishState.OK, out this._Cancel);
			// The temporary table is destroyed only after the errors have been copied into
			// UserData and the status has been sent.
			this._ErrorTable.Destroy();
			this.RunFinishSubAction(EnumFinishState.OK);

			if (bErrors)
			{
				return EnumFinishState.WARNING;
			}
			#endregion spolecna cast pro server + xml

			#region finish oznacujici data
			//Oznamí checkerům, že jejich akce jde označit jako provedena
			foreach (IDataChecker dtCheck in new DataCheckAction(this._Core, this._UserData).ActiveDataChecker)
			{
				// Checkers are marked only after the temporary tables are gone, and only when no
				// WARNING return happened above.
				dtCheck.MarkLocalDataAsCheck();
			}
			#endregion finish oznacujici data

			return EnumFinishState.OK;
		}

		private void UpdateSVRGarbageDates(EnumExchangeStatus resStatus)
		{
			// Dates are written only after a successful exchange and only when the dictionary is
			// non-empty; each key is passed to writeSVRGarbage with its date.
			if (resStatus == EnumExchangeStatus.SUCCESS && this._UserData.DatesInSVRGarbage != null && this._UserData.DatesInSVRGarbage.Count > 0)
			{
				foreach (string key in this._UserData.DatesInSVRGarbage.Keys)
				{
					DateTime val = this._UserData.DatesInSVRGarbage[key];
					this._Core.writeSVRGarbage(key, val);
				}
			}
		}
	}
}
