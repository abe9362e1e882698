// Stand-in for the shop's web server (see ShopServer.cs): an import running on its own thread,
// asked for by ImportDataAsynchronously and followed by GetAsyncActionState.
using System;
using System.Threading;
using System.Xml;
using DataTransfer.testinshop20;
using Quaretix.InShop.DataExchange;

namespace ShopServer
{
    /// <summary>
    /// Runs the exchange's local import of one collection and tells its state: running or
    /// finished, how it ended, and its progress (per collection the counts the client's remote
    /// import shows: MAXPROGRESS, POSITION, INSERTCOUNT ... STATE).
    /// </summary>
    public class ServerImport
    {
        private readonly LocalImportAction _action;
        private readonly Action _finished;
        private readonly ManualResetEvent _done = new ManualResetEvent(false);
        private Exception _error;

        public ServerImport(LocalImportAction action, Action finished)
        {
            ID = Guid.NewGuid().ToString("N");
            _action = action;
            _finished = finished;
            new Thread(Run) { IsBackground = true }.Start();
        }

        public string ID { get; private set; }

        private void Run()
        {
            try
            {
                _action.RunAction();
                _error = _action.Error;
                if (_error == null)
                    _finished();
            }
            catch (Exception ex)
            {
                _error = ex;
            }
            finally
            {
                _done.Set();
            }
        }

        /// <summary>
        /// The state after waiting for the end at most maxWaitTime milliseconds.
        /// </summary>
        public AsyncActionState State(int maxWaitTime)
        {
            bool finished = _done.WaitOne(Math.Max(0, maxWaitTime));
            AsyncActionState state = new AsyncActionState { Finished = finished, State = finished ? AsyncActionStateEnum.FINISHED : AsyncActionStateEnum.RUNNING };
            if (finished)
            {
                if (_error != null)
                    state.ResultState = AsyncActionResultStateEnum.ERROR;
                else if (_action.FinishState == EnumFinishState.SUCCESS)
                    state.ResultState = AsyncActionResultStateEnum.SUCCESS;
                else if (_action.FinishState == EnumFinishState.WITHERRORS)
                    state.ResultState = AsyncActionResultStateEnum.PASSEDWITHERRORS;
                else if (_action.FinishState == EnumFinishState.CANCELLED)
                    state.ResultState = AsyncActionResultStateEnum.CANCELLED;
                else
                    state.ResultState = AsyncActionResultStateEnum.ABORTED;
                state.Error = _error == null ? null : _error.ToString();
            }
            state.Progress = Progress(finished);
            return state;
        }

        private XmlElement Progress(bool finished)
        {
            XmlDocument document = new XmlDocument();
            XmlElement progress = document.CreateElement("PROGRESS");
            foreach (MainExchanger.ImportObjectTable table in _action.Table)
            {
                XmlElement node = (XmlElement)progress.AppendChild(document.CreateElement(table.ConfigName));
                if (table.MaxProgress != int.MinValue || finished)
                    node.SetAttribute("MAXPROGRESS", Math.Max(table.MaxProgress, 0).ToString());
                node.SetAttribute("POSITION", (finished ? Math.Max(table.MaxProgress, table.Position) : table.Position).ToString());
                if (table.CountForInsert != int.MinValue)
                    node.SetAttribute("INSERTCOUNT", table.CountForInsert.ToString());
                if (table.CountForUpdate != int.MinValue)
                    node.SetAttribute("UPDATECOUNT", table.CountForUpdate.ToString());
                node.SetAttribute("INSERTSUCCESS", table.SuccessInserted.ToString());
                node.SetAttribute("UPDATESUCCESS", table.SuccessUpdate.ToString());
                node.SetAttribute("INSERTUNSUCCESS", table.UnSuccessInserted.ToString());
                node.SetAttribute("UPDATEUNSUCCESS", table.UnSuccessUpdate.ToString());
                node.SetAttribute("INSERTED", table.Inserted.ToString());
                node.SetAttribute("UPDATED", table.Updated.ToString());
                node.SetAttribute("STATE", ((int)(finished ? (_error != null ? EnumFinishState.ABORT : _action.FinishState) : EnumFinishState.PROGRESS)).ToString());
            }
            return progress;
        }
    }
}
