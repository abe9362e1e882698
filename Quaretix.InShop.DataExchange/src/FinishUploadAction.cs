/*
 * Final step of an export. It turns off UploadToServer and sends FinishUpload to the server with
 * SUCCESS or FAILED, depending on whether UserData.ErrorTable holds rows. It then writes the
 * uploaded records into server-side temporary tables keyed by ExchangerID. Affected objects from
 * ResultData table 1 go in first, then objects from table 0, deduplicated. The object versions are
 * updated in batches of 1000 inserts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.BusinessLayer;

using Quaretix.InShop.DataExchange;

namespace Quaretix.InShop.DataExchange
{
	/// <summary>
	/// Dokončovací akce pro Export.
	/// </summary>
	public class FinishUploadAction : BaseExchangeAction
	{
		private UserData _UserData;
		private DataTransporter _Transfer;

		private ExchangeConfig _ExchCfg;

		private const int STEPS_COUNT = 3;
		private BusinessCore _Core;
		public UserData UserData
		{
			get
			{
				return this._UserData;
			}
		}

		public bool DisableUpdateISObject = false;

		#region constructor, load

		public FinishUploadAction(DataTransporter dtTransfer,
			UserData userData, ExchangeConfig exchCfg, BusinessCore busCore)
		{
			this._UserData = userData;
			this._Transfer = dtTransfer;
			this._ExchCfg = exchCfg;
			this._Core = busCore;
		}



		protected override void Load()
		{
			this._Count = STEPS_COUNT;
			base.Load();
		}
		#endregion

		protected override EnumFinishState ProcessAction()
		{
			this._Core.UploadToServer = false;

			bool cancel = false;

			//aktuální status výměny
			Hashtable param = new Hashtable();
			// A null error table counts as SUCCESS, just like an empty one.
			param.Add("ExchangeStatus", (int)(this._UserData.ErrorTable != null && this._UserData.ErrorTable.Rows.Count > 0 ? EnumExchangeStatus.FAILED : EnumExchangeStatus.SUCCESS));

			//konec odesilani do StatusData
			this.Next(EnumAction.REMOTEFINISHUPLOAD.ToString(), 1, EnumFinishState.UNDEFINED, out cancel);
			// Cancelling at this point skips both the server request and the table upload.
			if (cancel) return EnumFinishState.USERBREAK;

			this._Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.FinishUpload, param);
			this.RunFinishSubAction(EnumFinishState.OK);


			return UploadTableChanges(this._ExchCfg);
		}

		/// <summary>
		/// Nahraje do databáze na serveru td. tabulku ID záznamů co se uploadovaly
		/// </summary>
		private EnumFinishState UploadTableChanges(ExchangeConfig exchCfg)
		{
			// With no result data there is nothing to upload, and the step still reports OK.
			if (this._UserData == null || this._UserData.ResultData == null || this._UserData.ResultData.Tables == null)
				return EnumFinishState.OK;

			// ResultData must hold at least two tables, and both must have strExternalID and
			// intISObjectType columns.
			DataTable dtAffectedObjects = this._UserData.ResultData.Tables[1];
			DataTable dtObjects = this._UserData.ResultData.Tables[0];


			// připojení
			this.Next(EnumAction.UPLOADCHANGETABLE.ToString(), dtObjects.Rows.Count, EnumFinishState.OK, out this._Cancel);
			if (Cancel) return EnumFinishState.USERBREAK;

			try
			{
				SqlParameter[] inputParams;
				SqlParameter[] updateParams;

				// založení tabulky na vzdáleném serveru
				inputParams = new SqlParameter[3];
				inputParams[2] = new SqlParameter("@table", this._UserData.ExchangerID);
				// Only the @table parameter is passed here; slot 2 of the array is then reused for
				// every insert in the loop below.
				this._Core.DBEngineMod.ExecuteProcedureNonQuery("exch_sp_create_temp_import_errors", inputParams[2]);

				int indexSort = dtAffectedObjects.Columns["strExternalID"].Ordinal;
				int indexType = dtAffectedObjects.Columns["intISObjectType"].Ordinal;

                //id + verze
                for (var i=0;i<dtAffectedObjects.Rows.Count;i++)
                {
                    inputParams[0] = new SqlParameter("@ExternalID", dtAffectedObjects.Rows[i][indexSort]);
                    inputParams[1] = new SqlParameter("@ISObjectType", dtAffectedObjects.Rows[i][indexType]);
                    _Core.DBEngineMod.ExecuteProcedureNonQuery("exch_sp_insert_temp_import_errors", inputParams);
                }



				// ulozeni zaznamu objektu
				#region ulozeni zaznamu objektu
				indexSort = dtObjects.Columns["strExternalID"].Ordinal;
				indexType = dtObjects.Columns["intISObjectType"].Ordinal;
				int indexDataPart = -1;
				// The intDataPart column is optional; without it, every row uses data part 0.
				if (dtObjects.Columns.Contains("intDataPart"))
					indexDataPart = dtObjects.Columns["intDataPart"].Ordinal;

				inputParams = new SqlParameter[4];
				// The version update below gets ExportStartTime, or the current time when
				// ExportStartTime was never set and still holds DateTime.MinValue.
				inputParams[3] = new SqlParameter("@table", this._UserData.ExchangerID);
				//je-li start time v default, pak se odesila kurenttimestamp (jako dneska), jinak se odesila hodnota ExportStartTime
				DateTime datServerUpdating = this._UserData.ExportStartTime == DateTime.MinValue ? DateTime.Now : this._UserData.ExportStartTime;


				int _upload_xw_data_limit = 0;
				// The dedup keys compare case-insensitively, so "ab1|5|0" and "AB1|5|0" are
				// written once.
				Dictionary<string, bool> checkDups = new Dictionary<string, bool>(System.StringComparer.CurrentCultureIgnoreCase);
				for (int rowIndex = 0; rowIndex < dtObjects.Rows.Count; rowIndex++)
				{
					short dataPart = 0;
					if (indexDataPart != -1)
					{
						object _dataPart = dtObjects.Rows[rowIndex][indexDataPart];
						if (_dataPart!=null && _dataPart != DBNull.Value)
							dataPart = Convert.ToInt16(_dataPart);
					}

					// With DisableUpdateISObject set, only rows with a positive data part are
					// written; otherwise every row is.
					if (!this.DisableUpdateISObject || dataPart > 0)
					{
						string id = dtObjects.Rows[rowIndex][indexSort].ToString();
						int obType = Convert.ToInt32(dtObjects.Rows[rowIndex][indexType]);
						string checkKey = string.Format("{0}|{1}|{2}", id, obType, dataPart);

						if (!checkDups.ContainsKey(checkKey))
						{
							inputParams[0] = new SqlParameter("@ExternalID", id);
							inputParams[1] = new SqlParameter("@ISObjectType", obType);
							inputParams[2] = new SqlParameter("@dataPart", dataPart);

							// zápis objektu
							try
							{
								this._Core.DBEngineMod.ExecuteProcedureNonQuery("exch_sp_insert_temp_import", inputParams);
							}
							catch (Exception ex)
							{
								// The failing row's keys are attached to the exception before it
								// is rethrown; RunAction then stores it in Error and sets the
								// FAILED state.
								ex.Data.Add("ExternalID", id);
								ex.Data.Add("ISObjectType", obType);
								ex.Data.Add("DataPart", dataPart);
								throw;
							}
							checkDups.Add(checkKey, true);
							_upload_xw_data_limit++;
						}
					}

					// zobrazování progresu
					if (rowIndex % 100 == 0)
					{
						// Progress is reported on rows 0, 100, 200 and so on, giving the row index
						// as the position.
						this.Progress(rowIndex, string.Empty, out this._Cancel);
					}


					// Once 1000 inserts have been counted, the pending versions are updated on the
					// server and the counter restarts at 0.
					if (_upload_xw_data_limit % 1000 == 0 && rowIndex > 0)
					{
						updateParams = new SqlParameter[2];
						updateParams[0] = new SqlParameter("@datServerUpdating", datServerUpdating);
						updateParams[1] = new SqlParameter("@table", this._UserData.ExchangerID);
						// zápis objektu
						this._Core.DBEngineMod.ExecuteProcedureNonQuery("exch_update_isobjectversion_client", updateParams);
						_upload_xw_data_limit = 0;
					}
				}

				// Flushes the rest: after 2500 inserts, for example, the loop has flushed twice
				// and 500 remain for this call.
				if (_upload_xw_data_limit > 0)
				{
					updateParams = new SqlParameter[2];
					updateParams[0] = new SqlParameter("@datServerUpdating", datServerUpdating);
					updateParams[1] = new SqlParameter("@table", this._UserData.ExchangerID);

					// zápis objektu
					this._Core.DBEngineMod.ExecuteProcedureNonQuery("exch_update_isobjectversion_client", updateParams);
				}

				#endregion ulozeni zaznamu objektu

				this.RunFinishSubAction(EnumFinishState.OK);

				return EnumFinishState.OK;
			}
			finally
			{

			}
		}


	}
}
