/*
 * Runs an export through the DataConnector held by the user data and blocks until the connector
 * reports the end. ProcessAction starts ExecuteExport and polls the Completed flag once a second.
 * The connector's begin, completed and failed events map its actions onto Next and
 * RunFinishSubAction and set state and Completed. After a fully successful run, the timestamps in
 * ESLastExports are stored in the database through a stored procedure. A cancel chosen when a step
 * opens is passed back to the connector through CancelRequired.
 */
using System;
using System.Data;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Exceptions;
using System.Threading;

namespace Quaretix.InShop.DataExchange
{
    public class ExportFromInshopToES : BaseExchangeAction 
    {
     
        UserData _Data;
        ExchangeConfig _ExchCfg;
        BusinessCore _Core;
 
        /// <summary>
        /// The constructor subscribes to this connector, which comes from the user data, so each
        /// new instance adds its own handlers to it.
        /// </summary>
        DataConnector _DataConnector = null;

        private bool Completed = false;
        EnumFinishState state = EnumFinishState.None;

        public ExportFromInshopToES(UserData data, ExchangeConfig exchCfg, BusinessCore Core)
        {
            _Core = Core;
            _Data = data;
            _ExchCfg = exchCfg;

            _DataConnector = data.DataConnector;

            _DataConnector.ExecuteBegin += new EventHandler<ExecutedBeginEventArgs>(DataConnector_ExecuteBegin);
            _DataConnector.ExecuteCompleted += new EventHandler<ExecutedCompletedEventArgs>(DataConnector_ExecuteCompleted);
            _DataConnector.ExecuteFailed += new EventHandler<ExecutedFailEventArgs>(DataConnector_ExecuteFailed);
        }

        protected override void Load()
        {
            // Two steps; DataConnector_ExecuteBegin opens a step for two action identifiers.
            _Count = 2;
            base.Load();
        }

        protected override  EnumFinishState ProcessAction()
        {
            // ExecuteExport returns before the events end the run; the loop ends only when a
            // completed event with IsExecuteCompleted or a failed event sets Completed.
            _DataConnector.ExecuteExport();

            while (!Completed)
            {
                System.Threading.Thread.Sleep(1000);
            }
            
            return state;
        }
        
        private void DataConnector_ExecuteBegin(object sender, ExecutedBeginEventArgs e)
        {
            // Other action identifiers open no step, but CancelRequired is still set from the
            // current cancel flag.
            switch (e.ActionIdentifier)
            {
                case Quaretix.InShop.DataConnectors.ActionsIdentifier.DCExportDoOperationAction:
                    Next("DC_" + e.ActionIdentifier, 1, EnumFinishState.None, out _Cancel);
                    break;
                case Quaretix.InShop.DataConnectors.ActionsIdentifier.DCImportDoOperationAction:
                    Next("DC_" + e.ActionIdentifier, 1, EnumFinishState.OK, out _Cancel);
                    break;
            }

            e.CancelRequired = Cancel;
        }        
                
        private void DataConnector_ExecuteCompleted(object sender, ExecutedCompletedEventArgs e)       
        {
          
            switch (e.ActionIdentifier)
            {
                // For these two actions, a connector state of CompleteWithError or
                // CompleteWithWarnings closes the step with warnings; every other action closes
                // its step as OK.
                case Quaretix.InShop.DataConnectors.ActionsIdentifier.DCExportPrepareSameVersionAction:
                case Quaretix.InShop.DataConnectors.ActionsIdentifier.DCImportDoOperationAction:
                    if (e.State == Quaretix.InShop.DataConnectors.States.CompleteWithError || e.State == Quaretix.InShop.DataConnectors.States.CompleteWithWarnings)
                        RunFinishSubAction(EnumFinishState.CompleteWithWarnings);
                    else
                        RunFinishSubAction(EnumFinishState.OK);
                        break;
                default:
                    RunFinishSubAction(EnumFinishState.OK);
                    break;            	
            }

            if (e.IsExecuteCompleted)
            {
                if (e.State == Quaretix.InShop.DataConnectors.States.CompleteWithSuccess)
                {
                    // The key is upper-cased both for the stored name and for the lookup; for
                    // example a key ARTICLE is stored as ES_EXPORT_ARTICLE.
                    foreach (string s in _Data.ESLastExports.Keys)
                    {
                        WriteExportForObject(string.Format("ES_EXPORT_{0}", s.ToUpper()), _Data.ESLastExports[s.ToUpper()]);
                    }
                }

                // Connector states map one to one onto finish states; any other state leaves None.
                switch (e.State)
                {
                    case Quaretix.InShop.DataConnectors.States.CompleteWithSuccess:
                        state = EnumFinishState.OK;
                        break;
                    case Quaretix.InShop.DataConnectors.States.CompleteWithWarnings:
                        state = EnumFinishState.CompleteWithWarnings;
                        break;
                    case Quaretix.InShop.DataConnectors.States.CompleteWithError:
                        state = EnumFinishState.CompleteWithErrors;
                        break;
                    default:
                        state = EnumFinishState.None;
                        break;
                }
                // State is assigned before Completed so the waiting loop returns it.
                Completed = true;
                DataConnectorLogerClient.LogRecord(_DataConnector, _Data.ConfigTable.WWWAddress, "Export", e);
            }
        }

        private void DataConnector_ExecuteFailed(object sender, ExecutedFailEventArgs e)      
        {
            // An ExecutedStornoException gives Stopped and any other failure gives
            // CompleteWithErrors; setting Completed releases the waiting loop.
            state = e.Exception is ExecutedStornoException ? EnumFinishState.Stopped : EnumFinishState.CompleteWithErrors;
            Completed = true;
            RunFinishSubAction(state);
        }

        /// <summary>
        /// Sends the key and the timestamp, formatted as yyyy-MM-ddTHH:mm:ss, to
        /// SVR_Insert_Garbage. The reader returned is disposed at once without being read.
        /// </summary>
        private void WriteExportForObject(string key, DateTime value)
        {
                using (_Core.DBEngineMod.ExecuteReader(CommandType.StoredProcedure, "[SVR_Insert_Garbage]",
                        new System.Data.SqlClient.SqlParameter("@strKey", key),
                        new System.Data.SqlClient.SqlParameter("@strValue", value.ToString("yyyy-MM-ddTHH:mm:ss"))))
                {
                }
        }
    }
}
