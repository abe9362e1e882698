/*
 * Runs an import through the user data's DataConnector and blocks until it ends. ProcessAction
 * starts ExecuteImport and polls Completed every second. Begin events open steps for two action
 * identifiers, and completed and failed events close steps and set state. Steps are closed only
 * for senders that are a DataConnector but not an IContinuousDataAccessProvider.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Exceptions;
using System.Threading;

namespace Quaretix.InShop.DataExchange
{
    public class ImportFromESToInshop : BaseExchangeAction
    {

        UserData _Data;
        ExchangeConfig _ExchCfg;
        BusinessCore _Core;

        DataConnector _DataConnector = null;

        private bool Completed = false;
        EnumFinishState state = EnumFinishState.None;

        public ImportFromESToInshop(UserData data, ExchangeConfig exchCfg, BusinessCore Core)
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
            _Count = 2;
            base.Load();
        }

        protected override EnumFinishState ProcessAction()
        {
            _DataConnector.ExecuteImport();

            while (!Completed)
            {
                System.Threading.Thread.Sleep(1000);
            }

            return state;
        }

        private void DataConnector_ExecuteBegin(object sender, ExecutedBeginEventArgs e)
        {
            switch (e.ActionIdentifier)
            {
                case Quaretix.InShop.DataConnectors.ActionsIdentifier.DCImportPrepareAction:
                    Next("DC_" + e.ActionIdentifier, 1, EnumFinishState.None, out _Cancel);
                    break;
                case Quaretix.InShop.DataConnectors.ActionsIdentifier.DCExportDoOperationAction:
                    Next("DC_" + e.ActionIdentifier, 1, EnumFinishState.OK, out _Cancel);
                    break;
            }

            // Set even when the action identifier opened no step.
            e.CancelRequired = Cancel;
        }

        private void DataConnector_ExecuteCompleted(object sender, ExecutedCompletedEventArgs e)
        {
            // A sender implementing IContinuousDataAccessProvider closes no step here, even when
            // it is a DataConnector.
            if (sender is DataConnector && ! (sender is IContinuousDataAccessProvider ))
                RunFinishSubAction(EnumFinishState.OK);

            if (e.IsExecuteCompleted)
            {
                // The connector's completion state is not inspected; any event with
                // IsExecuteCompleted yields OK before the log record is written.
                state = EnumFinishState.OK;
                Completed = true;
                DataConnectorLogerClient.LogRecord(_DataConnector, _Data.ConfigTable.WWWAddress, "Import", e);
            }
        }

        private void DataConnector_ExecuteFailed(object sender, ExecutedFailEventArgs e)
        {
            // Stopped for an ExecutedStornoException, otherwise CompleteWithErrors; the waiting
            // loop is released even when no step gets closed.
            state = e.Exception is ExecutedStornoException ? EnumFinishState.Stopped : EnumFinishState.CompleteWithErrors;
            Completed = true;
            if (sender is DataConnector && !(sender is IContinuousDataAccessProvider))
                RunFinishSubAction(state);
        }

        
    }
}
