/*
 * Runs exchange actions on a BackgroundWorker and records their course as an XML protocol.
 * worker_DoWork attaches the action_* methods to an action's events; on the worker thread they
 * build MainExchanger argument objects, pass them to ReportProgress and write action and subaction
 * elements to ProtocolWriter, while worker_ProgressChanged writes a second record to
 * ProtocolWriterSec. When a run completes, worker_RunWorkerCompleted takes the next action from
 * ExActions and restarts the same worker, unless the finished action ended cancelled or with an
 * error. RemoteExportAction exports each configured object type through web requests, keeping one
 * ObjectTable entry per configuration node and starting subactions from the transporter's request
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Quaretix.InShop.Misc.General;
using System.ComponentModel;

namespace Quaretix.InShop.DataExchange
{
    public class ProcessBackgroundWorker : BackgroundWorker
    {
        /// <summary>
        /// True while an action is queued or running on the worker; RunBackgroundWorker and
        /// worker_RunWorkerCompleted set it to true before each RunWorkerAsync, and the completion
        /// handler sets it to false once nothing more is started.
        /// </summary>
        bool _ExThreadRun = false;
        public bool ExThreadRun
        {
            get
            {
                return _ExThreadRun;
            }
            set
            {
                _ExThreadRun = value;
            }
        }

        /// <summary>
        /// Queue of actions still to run; worker_RunWorkerCompleted removes and starts them front
        /// first, one per completed run.
        /// </summary>
        List<BaseExchangeAction> _ExActions = new List<BaseExchangeAction>();
        public List<BaseExchangeAction> ExActions
        {
            get { return _ExActions; }
            set { _ExActions = value; }
        }


        bool _WriteProtocolToDbEnabled = false;
        public bool WriteProtocolToDbEnabled
        {
            get { return _WriteProtocolToDbEnabled; }
            set { _WriteProtocolToDbEnabled = value; }
        }

        /// <summary>
        /// The worker most recently created by RunBackgroundWorker.
        /// </summary>
        BackgroundWorker _ExtWorker;
        public BackgroundWorker ExtWorker
        {
            get { return _ExtWorker; }
        }

        /// <summary>
        /// Primary protocol, written from the worker thread by the action_* handlers; element
        /// nesting there depends on the handlers being called in the order init, next, finish
        /// subaction, finish action.
        /// </summary>
        ProtocolWriter _ProtocolWriter;
        public ProtocolWriter ProtocolWriter
        {
            get { return _ProtocolWriter; }
            set { _ProtocolWriter = value; }
        }

        /// <summary>
        /// Secondary protocol, written by worker_ProgressChanged from the argument objects the
        /// handlers report.
        /// </summary>
        ProtocolWriter _ProtocolWriterSec;
        public ProtocolWriter ProtocolWriterSec
        {
            get { return _ProtocolWriterSec; }
            set { _ProtocolWriterSec = value; }
        }


        /// <summary>
        /// Sends InitActionArgs carrying the action's guid, its Count as maximum and, for the
        /// listed action types, its Table as user data, then opens the action element in the
        /// protocol. It reads GuidAction back into the action after reporting and then waits up to
        /// 2000 ms for InitFinishedSignal; on timeout it only adds a warning note to the action and
        /// goes on.
        /// </summary>
        public void action_OnInitAction(BaseExchangeAction sender)
        {
            MainExchanger.InitActionArgs args = null;
            args = new MainExchanger.InitActionArgs();
            args.GuidAction = sender.Guid;
            args.MaxValue = sender.Count;
            
            if (sender is LocalExportAction)
                args.UserData = (sender as LocalExportAction).Table;
            if (sender is RemoteExportAction)
                args.UserData = (sender as RemoteExportAction).Table;
            if (sender is RemoteImportAction)
                args.UserData = (sender as RemoteImportAction).Table;
            if (sender is LocalImportAction)
                args.UserData = (sender as LocalImportAction).Table;
            if (sender is XslTransformAction)
                args.UserData = (sender as XslTransformAction).Table;

            ProtocolWriter.AddActionElement(sender.GetType().Name);
            // The signal is reset before reporting so that only a Set made after this report ends
            // the wait.
            args.InitFinishedSignal.Reset();
            this.ReportProgress(0, args);

            sender.Guid = args.GuidAction;

            if (!args.InitFinishedSignal.WaitOne(2000, false))
            {
                sender.Notes.Add("WARNING!: Akce typu " + sender.GetType().Name + " neobdrzela signal dokonceni inicializace");
            }
        }

        /// <summary>
        /// Reports FinishActionArgs, then writes the result, the state-specific error entries, the
        /// notes and any invalid-item lists before closing the action element opened in
        /// action_OnInitAction. For Warning both an error entry and the exception are written;
        /// Skipped writes nothing extra.
        /// </summary>
        public void action_OnFinishAction(BaseExchangeAction sender)
        {
            MainExchanger.FinishActionArgs args = new MainExchanger.FinishActionArgs(sender.FinishState, sender.Guid);
            
            if (sender.Error != null)
                args.Description = sender.Error.Message;

            this.ReportProgress(0, args);

            
            ProtocolWriter.WriteResult(sender.FinishState.ToString());
            switch (sender.FinishState)
            {
                case EnumFinishState.Error:
                    ProtocolWriter.WriteException(sender.Error);
                    break;

                case EnumFinishState.Cancelled:
                    ProtocolWriter.WriteError(EnumFinishState.Cancelled.ToString(), string.Empty);
                    break;

                case EnumFinishState.Skipped:
                    break;

                case EnumFinishState.Warning:
                    ProtocolWriter.WriteError(EnumFinishState.Warning.ToString(), string.Empty);
                    ProtocolWriter.WriteException(sender.Error);
                    break;

            }
            ProtocolWriter.WriteNotes(sender.Notes);

            // For download and upload finishing actions WriteErrorTable first closes a subaction
            // element and then lists the rows of the error table.
            if (sender is FinishDownloadAction)
                WriteErrorTable((sender as FinishDownloadAction).UserData.ErrorTable);

            if (sender is FinishUploadAction)
                WriteErrorTable((sender as FinishUploadAction).UserData.ErrorTable);

            // Each invalid upload item becomes one ITEM element with its identifiers, property,
            // the exception type name and the exception itself, all inside one INVALIDITEMS
            // element.
            if (sender is UploadDBFilesAction)
            {
                ProtocolWriter.Writer.WriteStartElement("INVALIDITEMS");
                UploadDBFilesAction.ErrorData dr;
                for (int i = 0; i < (sender as UploadDBFilesAction).InValidData.Count; i++)
                {
                    dr = (sender as UploadDBFilesAction).InValidData[i];
                    ProtocolWriter.Writer.WriteStartElement("ITEM");
                    ProtocolWriter.WriteSingleNode("ExternalID", dr.ExternalID);
                    ProtocolWriter.WriteSingleNode("IDISObjectType", dr.IDISObjectType);
                    ProtocolWriter.WriteSingleNode("Path", dr.Path);
                    ProtocolWriter.WriteSingleNode("Property", dr.Property);
                    ProtocolWriter.WriteSingleNode("ErrorName", dr.Error.GetType().Name);
                    ProtocolWriter.WriteException(dr.Error);
                    ProtocolWriter.Writer.WriteEndElement();
                }
            }

            ProtocolWriter.EndActionElement();
        }

        /// <summary>
        /// Starts a subaction: chooses its guid, reports NextActionArgs, stores the guid as the
        /// action's CurrentGuid and returns it, and opens a subaction element that
        /// action_FinishSubAction later closes. Cancel is taken from CancellationPending, so a
        /// CancelAsync call reaches the action at its next subaction.
        /// </summary>
        public void action_OnNext(BaseExchangeAction sender, string ActionName, EnumActionCategory category, long Count, bool isFileSize, EnumFinishState previousstate, out bool Cancel, out Guid subactionId)
        {
            MainExchanger.NextActionArgs args = new MainExchanger.NextActionArgs();
            args.Action = ActionName;
            args.MaxActionValue = Count;
            args.ParentGuid = sender.Guid;
            args.PreviousState = previousstate;
            args.IsFileSize = isFileSize;
            args.ActionCategory = category;
            
            // The guid comes from the current table entry at sender.Cursor for the listed types; a
            // later matching test overwrites an earlier one, so the category-based id wins over
            // the Remote types' table guids.
            if(sender is LocalExportAction)
                args.Guid = (sender as LocalExportAction).Table[sender.Cursor].guid;

            if (sender is RemoteImportAction)
                args.Guid = (sender as RemoteImportAction).Table[sender.Cursor].Guid;

            if (sender is RemoteExportAction)
                args.Guid = (sender as RemoteExportAction).Table[sender.Cursor].guid;

            if (sender is ISubactionsByCategories)
            {
                var subactions = sender as ISubactionsByCategories;
                args.Guid = subactions.GetNextSubactionId(category);
            }

            if (sender is LocalImportAction)
                args.Guid = (sender as LocalImportAction).Table[sender.Cursor].Guid;

            if (sender is XslTransformAction)
                args.Guid = (sender as XslTransformAction).Table[sender.Cursor].guid;
            
            // Senders with no matching type, or whose entry holds an empty guid, get a fresh guid
            // so every subaction has a distinct id.
            if (args.Guid == Guid.Empty)
                args.Guid = Guid.NewGuid();

            this.ReportProgress(0, args);
            sender.CurrentGuid = args.Guid;
            subactionId = args.Guid;
            Cancel = CancellationPending;
            ProtocolWriter.AddSubActionElement(args.Action, subactionId, args.MaxActionValue);
        }

        /// <summary>
        /// Closes a subaction: the explicit id is used when given and not empty, otherwise
        /// CurrentGuid set by action_OnNext. It reports FinishSubActionArgs with progress 100,
        /// writes state entries, notes and per-type counters, then the result and the end of the
        /// subaction element.
        /// </summary>
        public void action_FinishSubAction(BaseExchangeAction sender, Guid? subactionId, EnumFinishState State)
        {
            MainExchanger.FinishSubActionArgs args = new MainExchanger.FinishSubActionArgs();
            args.ParentGuid = sender.Guid;
            args.State = State;
            if (subactionId.HasValue && subactionId.Value != Guid.Empty)
                args.Guid = subactionId.Value;
            else
                args.Guid = sender.CurrentGuid;
            this.ReportProgress(100, args);
            
            switch (State)
            {
                case EnumFinishState.Error:
                    ProtocolWriter.WriteException(sender.Error);
                    break;

                case EnumFinishState.Cancelled:
                    ProtocolWriter.WriteError(EnumFinishState.Cancelled.ToString(), string.Empty);
                    break;

                case EnumFinishState.Skipped:
                    break;

                case EnumFinishState.Warning:
                    ProtocolWriter.WriteError(EnumFinishState.Warning.ToString(), string.Empty);
                    break;
            }
            
            ProtocolWriter.WriteNotes(sender.Notes);

            // The else-if chain writes counters for at most one sender type, the first one the
            // sender matches.
            if (sender is LocalImportAction)
            {
                MainExchanger.ImportObjectTable obj = (sender as LocalImportAction).Table[sender.Cursor];
                ProtocolWriter.WriteSingleNode("COUNTFORINSERT", obj.CountForInsert);
                ProtocolWriter.WriteSingleNode("COUNTFORUPDATE", obj.CountForUpdate);
                ProtocolWriter.WriteSingleNode("SuccessUpdate", obj.SuccessUpdate);
                ProtocolWriter.WriteSingleNode("SuccessInserted", obj.SuccessInserted);
            }
            else
            if (sender is RemoteImportAction)
            {
                MainExchanger.ImportObjectTable obj = (sender as RemoteImportAction).Table[sender.Cursor];
                ProtocolWriter.WriteSingleNode("COUNTFORINSERT", obj.CountForInsert);
                ProtocolWriter.WriteSingleNode("COUNTFORUPDATE", obj.CountForUpdate);
                ProtocolWriter.WriteSingleNode("SuccessUpdate", obj.SuccessUpdate);
                ProtocolWriter.WriteSingleNode("SuccessInserted", obj.SuccessInserted);
            }
            else
            if (sender is LocalExportAction)
            {
                LocalExportAction parentExportAction = sender as LocalExportAction;
                MainExchanger.ObjectTable obj = parentExportAction.Table[sender.Cursor];
                ProtocolWriter.WriteSingleNode("EXPORTED", obj.position);
            }
            else
                if (sender is LocalExportRemoteImportAction)
                {
                    LocalExportRemoteImportAction parentSender = sender as LocalExportRemoteImportAction;

                    MainExchanger.ObjectTable exportTable = parentSender.ExportTable[sender.Cursor];
                    MainExchanger.ImportObjectTable importTable = parentSender.ImportTable.Find(item => item.Guid == args.Guid);

                    Dictionary<string, long> dataValues = new Dictionary<string, long>();
                    if (exportTable.guid == args.Guid)
                        dataValues.Add("EXPORTED", exportTable.position);
                    else if (importTable != null && importTable.Guid == args.Guid)
                    {
                        dataValues.Add("COUNTFORINSERT", importTable.CountForInsert);
                        dataValues.Add("COUNTFORUPDATE", importTable.CountForUpdate);
                        dataValues.Add("SuccessUpdate", importTable.SuccessUpdate);
                        dataValues.Add("SuccessInserted", importTable.SuccessInserted);
                        dataValues.Add("SuccessDeleted", importTable.SuccessDeleted);
                        dataValues.Add("Failed", importTable.FailedCount);
                    }

                    if (dataValues.Count > 0)
                        ProtocolWriter.WriteDataNodes(args.Guid, dataValues);
                }
            else
                if (sender is RemoteExportAction)
                {
                    RemoteExportAction parentExportAction = sender as RemoteExportAction;
                    MainExchanger.ObjectTable obj = parentExportAction.Table[sender.Cursor];
                    ProtocolWriter.WriteSingleNode("EXPORTED", obj.position);
                }

            ProtocolWriter.WriteResult(args.Guid, State.ToString());
            ProtocolWriter.EndSubActionElement();
        }

        /// <summary>
        /// Closes the currently open subaction element, then, when the table has rows, writes one
        /// ITEM per row with one node per column named after the column. Cells holding DBNull pass
        /// the null test and are written as empty text.
        /// </summary>
        void WriteErrorTable(DataTable errorTable)
        {
            _ProtocolWriter.EndSubActionElement();
            if (errorTable != null && errorTable.Rows.Count > 0)
            {
                _ProtocolWriter.Writer.WriteStartElement("INVALIDITEMS");
                for (int i = 0; i < errorTable.Rows.Count; i++)
                {
                    _ProtocolWriter.Writer.WriteStartElement("ITEM");
                    for (int j = 0; j < errorTable.Columns.Count; j++)
                    {
                         if(errorTable.Rows[i][j] != null)
                            _ProtocolWriter.WriteSingleNode(errorTable.Columns[j].ColumnName, errorTable.Rows[i][j].ToString());
                         
                    }
                    _ProtocolWriter.Writer.WriteEndElement();
                }
                _ProtocolWriter.Writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Reports a progress step for the given subaction, or for CurrentGuid when the id is
        /// missing or empty. An exception thrown by ReportProgress, such as the
        /// InvalidOperationException it raises when progress reporting is off, is written to the
        /// protocol instead of stopping the action.
        /// </summary>
        public void action_OnProcessing(BaseExchangeAction sender, Guid? subactionId, long Position, long? FullCount, string Description, object Details, out bool Cancel)
        {
            Cancel = false;
            MainExchanger.ProgressActionArgs args = new MainExchanger.ProgressActionArgs();

            args.Description = Description;
            args.Position = Position;
            args.FullCount = FullCount;

            if (subactionId.HasValue && subactionId.Value != Guid.Empty)
                args.Guid = subactionId.Value;
            else
                args.Guid = sender.CurrentGuid;
            args.Details = Details;
            
                try
                {
                    this.ReportProgress(0, args);
                }
                catch (Exception ex)
                {
                    ProtocolWriter.WriteException(ex);
                }
            
            // Cancel is read after reporting, so the action sees a cancellation requested up to
            // this moment.
            Cancel = CancellationPending;
        }

        /// <summary>
        /// Reports preloading progress for the current subaction with its own maximum, and returns
        /// the worker's cancellation request as Cancel.
        /// </summary>
        public void action_OnPreloading(BaseExchangeAction sender, long Position, long maxCount, string Description, out bool Cancel)
        {
            Cancel = false;
            MainExchanger.ProgressPreloadingActionArgs args = new MainExchanger.ProgressPreloadingActionArgs();
            args.Description = Description;
            args.Position = Position;
            args.MaxCount = maxCount;
            args.Guid = sender.CurrentGuid;

            this.ReportProgress(0, args);
            Cancel = CancellationPending;
        }

        /// <summary>
        /// Creates a new worker regardless of the passed one, enables progress and cancellation,
        /// wires the three event handlers and starts it with the action wrapped in an
        /// ActionStructure, which worker_DoWork unpacks.
        /// </summary>
        internal MyBackgroundWorker RunBackgroundWorker(MyBackgroundWorker worker, BaseExchangeAction action)
        {
            worker = new MyBackgroundWorker();
            _ExtWorker = worker;
            worker.WorkerReportsProgress = true;
            worker.WorkerSupportsCancellation = true;
            worker.DoWork += new DoWorkEventHandler(worker_DoWork);
            worker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);

            ActionStructure actStru = new ActionStructure();
            actStru._Action = action;
            ExThreadRun = true;
            worker.RunWorkerAsync(actStru);

            return worker;
        }


        /// <summary>
        /// Reads the action and the event arguments from an ActionStructure user state and mirrors
        /// them into the secondary protocol: NextActionArgs open a subaction element,
        /// FinishSubActionArgs write state, notes and result and close it, FinishActionArgs write
        /// the action summary and close the action element, InitActionArgs open it. Any exception
        /// is caught and written to a time-stamped text file in the application base directory.
        /// </summary>
        public void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                BaseExchangeAction action = (e.UserState as ActionStructure)._Action;
                ProtocolWriter protocol = _ProtocolWriterSec;
                EventArgs args = (e.UserState as ActionStructure).EventArgs;

                if (args is MainExchanger.NextActionArgs)
                {
                    MainExchanger.NextActionArgs argNAA = (MainExchanger.NextActionArgs)args;
                    // The maximum is cast to int here, so a long count above int.MaxValue wraps
                    // before it is written.
                    protocol.AddSubActionElement(argNAA.Action, argNAA.Guid, (int)argNAA.MaxActionValue);
                }
                else
                {
                    if (args is MainExchanger.FinishSubActionArgs)
                    {
                        MainExchanger.FinishSubActionArgs argFSAA = (MainExchanger.FinishSubActionArgs)args;
                        switch (argFSAA.State)
                        {
                            case EnumFinishState.Error:
                                protocol.WriteException(action.Error);
                                break;

                            case EnumFinishState.Cancelled:
                                protocol.WriteError(EnumFinishState.Cancelled.ToString(), string.Empty);
                                break;

                            case EnumFinishState.Skipped:
                                break;

                            case EnumFinishState.Warning:
                                protocol.WriteError(EnumFinishState.Warning.ToString(), string.Empty);
                                if (action.Error != null)
                                    protocol.WriteException(action.Error);
                                break;
                        }
                        protocol.WriteNotes(action.Notes);
                        protocol.WriteResult(argFSAA.Guid, argFSAA.State.ToString());
                        protocol.EndSubActionElement();
                    }
                    else
                        if (args is MainExchanger.FinishActionArgs)
                        {
                            ProtocolWriter.WriteResult(action.FinishState.ToString());
                            switch (action.FinishState)
                            {
                                case EnumFinishState.Error:
                                    protocol.WriteException(action.Error);
                                    break;

                                case EnumFinishState.Cancelled:
                                    protocol.WriteError(EnumFinishState.Cancelled.ToString(), string.Empty);
                                    break;

                                case EnumFinishState.Skipped:
                                    break;

                                case EnumFinishState.Warning:
                                    protocol.WriteError(EnumFinishState.Warning.ToString(), string.Empty);
                                    if (action.Error != null)
                                        protocol.WriteException(action.Error);
                                    break;

                            }
                            protocol.WriteNotes(action.Notes);

                            if (action is UploadDBFilesAction)
                            {
                                protocol.Writer.WriteStartElement("INVALIDITEMS");
                                UploadDBFilesAction.ErrorData dr;
                                for (int i = 0; i < (action as UploadDBFilesAction).InValidData.Count; i++)
                                {
                                    dr = (action as UploadDBFilesAction).InValidData[i];
                                    protocol.Writer.WriteStartElement("ITEM");
                                    protocol.WriteSingleNode("ExternalID", dr.ExternalID);
                                    protocol.WriteSingleNode("IDISObjectType", dr.IDISObjectType);
                                    protocol.WriteSingleNode("Path", dr.Path);
                                    protocol.WriteSingleNode("Property", dr.Property);
                                    protocol.WriteSingleNode("ErrorName", dr.Error.GetType().Name);
                                    protocol.WriteException(dr.Error);
                                    protocol.Writer.WriteEndElement();
                                }
                            }
                            protocol.EndActionElement();
                        }
                        else
                            if (args is MainExchanger.InitActionArgs)
                            {
                                protocol.AddActionElement(action.GetType().Name);
                            }
                }

                // The arguments are reported again on this worker, and a pending cancellation here
                // is passed on to the worker that raised the event.
                this.ReportProgress(0, args);
                if (CancellationPending)
                    (sender as BackgroundWorker).CancelAsync();
            }
            catch (Exception e2)
            {
                // The file name carries the time to the second, for example
                // error20240101_120000.txt, so two failures in the same second use the same file
                // and the second overwrites the first.
                string errLog = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "error" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".txt");
                System.IO.File.WriteAllText(errLog, e2.Message + " - " + e2.StackTrace);
            }
        }

        /// <summary>
        /// Runs on the worker thread: subscribes the worker's own handlers to all six action
        /// events, stores the action on the worker so worker_RunWorkerCompleted can read its finish
        /// state, and only then runs the action, so every event it raises is routed through these
        /// handlers.
        /// </summary>
        public void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            ActionStructure actionStruc = e.Argument as ActionStructure;
            actionStruc._Action.OnInitAction += new BaseExchangeAction.InitAction((sender as MyBackgroundWorker).action_OnInitAction);
            actionStruc._Action.OnFinishAction += new BaseExchangeAction.FinishAction((sender as MyBackgroundWorker).action_OnFinishAction);
            actionStruc._Action.OnNext += new BaseExchangeAction.NextSubAction((sender as MyBackgroundWorker).action_OnNext);
            actionStruc._Action.OnProcessing += new BaseExchangeAction.Processing((sender as MyBackgroundWorker).action_OnProcessing);
            actionStruc._Action.OnPreloading += new BaseExchangeAction.Preloading((sender as MyBackgroundWorker).action_OnPreloading);
            actionStruc._Action.OnFinishSubAction += new BaseExchangeAction.FinishSubAction((sender as MyBackgroundWorker).action_FinishSubAction);

            (sender as MyBackgroundWorker).Action = actionStruc._Action;
            actionStruc._Action.RunAction();
        }

        /// <summary>
        /// Cleared on a cancelled or failed action; while false, worker_RunWorkerCompleted starts
        /// no further queued action.
        /// </summary>
        bool _Continue = true;
        public bool Continue
        {
            get { return _Continue; }
            set { _Continue = value; }
        }

        /// <summary>
        /// Aggregate state of the chain: Cancelled, Error or Warning as the last such action
        /// reported, Undefined until then; Finished and Skipped actions leave it unchanged.
        /// </summary>
        EnumFinishState _FinishState = EnumFinishState.Undefined;
        System.Exception _Error;
        public System.Exception Error
        {
            get { return _Error; }
            set { _Error = value; }
        }

        public string LastPhase
        {
            get;
            set;
        }

        public List<string> MissingUIDs
        {
            get;
            set;
        }

        public EnumFinishState FinishState
        {
            get { return _FinishState; }
            set { _FinishState = value; }
        }

       
        
        /// <summary>
        /// Runs after each action: copies a Cancelled, Error or Warning finish state into the
        /// worker's own state, keeps the action's exception for Error, and stops the chain for
        /// Cancelled and Error. Otherwise the first action in ExActions is removed and the same
        /// worker is restarted with it; for example with three queued actions and no error, three
        /// more completions follow before ExThreadRun becomes false.
        /// </summary>
        public void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            switch ((sender as MyBackgroundWorker).Action.FinishState)
            {
                case EnumFinishState.Cancelled:
                    _Continue = false;
                    _FinishState = EnumFinishState.Cancelled;
                    break;


                case EnumFinishState.Error:
                    _FinishState = EnumFinishState.Error;
                    _Error = (sender as MyBackgroundWorker).Action.Error;
                    _Continue = false;
                    break;

                case EnumFinishState.Warning:
                    _FinishState = EnumFinishState.Warning;
                    break;
            }

            if (Continue && ExActions.Count > 0)
            {
                BaseExchangeAction act = ExActions[0];
                // Removing before starting keeps the action from being run twice by the next
                // completion.
                ExActions.Remove(act);

                ActionStructure actStru = new ActionStructure();
                actStru._Action = act;
                ExThreadRun = true;
                (sender as BackgroundWorker).RunWorkerAsync(actStru);
            }
            else
                ExThreadRun = false;
        }
	
    }


    /// <summary>
    /// Exports the object types listed in an exchange configuration through DataTransporter web
    /// requests, one subaction per configuration node, with progress fed back through the
    /// transporter's request callback.
    /// </summary>
    public class RemoteExportAction : BaseExchangeAction
    {
        ExchangeConfig _ExchCfg;
        DataTransfer.DataTransporter _Transfer;
        DataTransfer.UserData _UserData;
        /// <summary>
        /// One entry per configuration child node, built on first use by the Table getter or Load;
        /// the callback uses the field directly and therefore relies on it being built first.
        /// </summary>
        List<MainExchanger.ObjectTable> _Table;

        /// <summary>
        /// When set, overrides the exchange direction in the user data at the start of
        /// ProcessAction.
        /// </summary>
        EnumExchangeDirect? _ForceDirection = null;
        public EnumExchangeDirect? ForceDirection 
        {
            get
            {
                return _ForceDirection;
            }
            set
            {
                _ForceDirection = value;
            }
        }

        public List<MainExchanger.ObjectTable> Table
        {
            get
            {
                if (_Table == null)
                    _Table = CreateObjectTable(_ExchCfg);
                return _Table;
            }
        }

        BusinessLayer.BusinessCore _BusinessCore;

        public RemoteExportAction(DataTransfer.UserData userData, DataTransfer.DataTransporter transfer, ExchangeConfig ExchCfg, BusinessLayer.BusinessCore core)
        {
            _BusinessCore = core;
            _UserData = userData;
            _Transfer = transfer;
            // The transporter callback is subscribed for the lifetime of this object, so it also
            // fires for requests made while another action is running; the _IsRunning test in the
            // handler filters those out.
            _Transfer.OnProcessingWWWRequest += new DataTransfer.DataTransporter.ProcessingWWWRequest(_Transfer_OnProcessingWWWRequest);
            _ExchCfg = ExchCfg;
        }

        /// <summary>
        /// Reset to false for each configuration node; true once the subaction for the next table
        /// entry has been started from a server response.
        /// </summary>
        bool initRequest = false;
        /// <summary>
        /// Handles a server response during export: each child node whose name matches a table
        /// entry's ConfigName, ignoring case, updates that entry's COUNT and POSITION. The first
        /// response carrying a known count for entry Cursor + 1 starts its subaction, closing the
        /// previous entry as Finished when its position reached its count and Warning otherwise;
        /// later responses only report progress.
        /// </summary>
        public void _Transfer_OnProcessingWWWRequest(XmlNode UserData, Guid subactionId)
        {
            if (_IsRunning)
            {
                if (UserData != null)
                {
                    foreach (XmlNode node in UserData.ChildNodes)
                    {
                        for (int i = 0; i < _Table.Count; i++)
                        {
                            if (string.Compare(node.Name, _Table[i].ConfigName, true) == 0)
                            {
                                // A missing COUNT yields int.MinValue, which marks the count as
                                // not yet known; a missing POSITION keeps the current position.
                                _Table[i].MaxCount = (int)node.GetAttributeValue("COUNT", typeof(int), int.MinValue);
                                _Table[i].position = (int)node.GetAttributeValue("POSITION", typeof(int), _Table[i].position);
                                break;
                            }
                        }
                    }

                    if (!initRequest)
                    {
                        if (_Table[Cursor + 1].MaxCount != int.MinValue)
                        {
                            initRequest = true;
                            EnumFinishState state = EnumFinishState.Undefined;
                            // At Cursor -1 there is no previous entry, so the state passed to Next
                            // stays Undefined; for example entry 0 with MaxCount 50 and position
                            // 50 is passed as Finished, with position 40 as Warning.
                            if (Cursor > -1)
                            {
                                if (_Table[Cursor].MaxCount == _Table[Cursor].position)
                                    state = EnumFinishState.Finished;
                                else
                                    state = EnumFinishState.Warning;
                            }
                            Next(_Table[Cursor + 1].ConfigName, _Table[Cursor + 1].MaxCount, state, out _Cancel);
                            Progress(_Table[Cursor].position, string.Empty, out _Cancel);
                        }
                    }
                    else
                    {
                        Progress(_Table[Cursor].position, string.Empty, out _Cancel);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the table if needed and sets the action's count to its number of entries, one per
        /// configuration node, before the base class load runs.
        /// </summary>
        protected override void Load()
        {
            if (_Table == null)
                _Table = CreateObjectTable(_ExchCfg);
            _Count = _Table.Count;
            base.Load();
        }

        /// <summary>
        /// Creates one ObjectTable per configuration child in document order, each with a new guid;
        /// Description and DescriptionID fall back to the node name when the attributes are
        /// missing.
        /// </summary>
        private List<MainExchanger.ObjectTable> CreateObjectTable(ExchangeConfig exchCfg)
        {
            List<MainExchanger.ObjectTable> list = new List<MainExchanger.ObjectTable>(exchCfg.Configuration.ChildNodes.Count);
            foreach (XmlNode node in exchCfg.Configuration)
            {
                MainExchanger.ObjectTable obj = new MainExchanger.ObjectTable(node.Name);
                obj.guid = Guid.NewGuid();
                obj.Description = (string)node.GetAttributeValue("Description", typeof(string), node.Name);
                obj.DescriptionID = (string)node.GetAttributeValue("DescriptionID", typeof(string), node.Name);
                list.Add(obj);
            }
            return list;
        }

        /// <summary>
        /// Asks the server for its version data, in delta mode for the date to export from, then
        /// sends one export request per configuration node or skips it. Returns Cancelled as soon
        /// as cancellation is seen between nodes, otherwise Finished.
        /// </summary>
        protected override EnumFinishState ProcessAction()
        {
            if (_ForceDirection != null)
                _UserData.ExchangeDirect = (int)_ForceDirection;

            object Result;
            string[] supportedTypes = null;
            _Transfer.SendWWWRequest(DataTransfer.DataTransporter.EnumWWWAction.GetServerVersion, null, out Result);
            // The version reply is used only when it is a string dictionary; its ClientIP is
            // stored and noted, and its supported type list is split on commas and semicolons with
            // empty parts dropped, so a value of ",;" gives an empty array.
            if (Result != null && Result is System.Collections.Generic.Dictionary<string, string>)
            {
                System.Collections.Generic.Dictionary<string, string> resultDic = (System.Collections.Generic.Dictionary<string, string>)Result;
                if (resultDic.ContainsKey("ClientIP"))
                {
                    string resultIP = resultDic["ClientIP"];
                    _UserData.ClientIP = resultIP.ToString();
                    base.Notes.Add("ClientIP=" + _UserData.ClientIP);
                }
                if (resultDic.ContainsKey("ISObjectTypesForExport"))
                {
                    string suppTypes = resultDic["ISObjectTypesForExport"];
                    if (suppTypes != null)
                    {
                        supportedTypes = suppTypes.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
                    }
                }
            }

            Result = null;
            if (_UserData.ExchangeMode == DataTransfer.EnumExchangeMode.Delta)
            {
                _Transfer.SendWWWRequest(DataTransfer.DataTransporter.EnumWWWAction.GetSynchroFromDate, null, out Result);

                // Convert.ToDateTime returns DateTime.MinValue for a null result.
                _UserData.From = Convert.ToDateTime(Result);
            }

            this._Cursor = 0;
            Hashtable outerParms = new Hashtable();

            // The cursor starts before the first entry; the request callback reads entry Cursor +
            // 1 as the next table to start.
            _Cursor = -1;

            // The exported-files count is reset so that it counts only the nodes sent in this run.
            _UserData.ResetExportedFilesCount();

            foreach (XmlNode node in _ExchCfg.Configuration)
            {
                if (Cancel)
                    return EnumFinishState.Cancelled;
                initRequest = false;
                outerParms.Clear();
                outerParms.Add("ISObjectType", (string)node.GetAttributeValue("ISOBJECTTYPE", typeof(string), node.Name));
                outerParms.Add("ExportFilesDisabled", (bool)node.GetAttributeValue("ExportFilesDisabled", typeof(bool), false));

                outerParms.Add("Config", node);
                if (_UserData.SelectedUIDs != null)
                    outerParms.Add("SelectedUIDs", _UserData.SelectedUIDs);

                // When the node names a garbage date key, DateFrom is added only if the date read
                // for it is later than DateTime.MinValue, the default passed for a missing date.
                string dateInSVRGarbage = node.GetAttributeValue("DateFromBySVRGarbage");
                if (!string.IsNullOrEmpty(dateInSVRGarbage))
                {
                    DateTime svrGarbageDate = _BusinessCore.readSVRGarbageDate(dateInSVRGarbage, DateTime.MinValue);
                    if (svrGarbageDate > DateTime.MinValue)
                        outerParms.Add("DateFrom", svrGarbageDate);
                }


                bool isDisabled = getIsDisabledNode(node);
                bool setTempDisable = false;
                // In delta mode, an empty supported-type list from the server disables every
                // otherwise enabled node for this run and marks it for the temporary-disable
                // attribute below.
                if (!isDisabled && supportedTypes != null && _UserData.ExchangeMode == DataTransfer.EnumExchangeMode.Delta)
                {
                    if (supportedTypes.Length == 0)
                    {
                        isDisabled = true;
                        setTempDisable = true;
                    }
                }

                if (!isDisabled)
                {
                    // The garbage key is recorded with the current time only for nodes actually
                    // exported.
                    if (!string.IsNullOrEmpty(dateInSVRGarbage))
                        _UserData.DatesInSVRGarbage.Add(dateInSVRGarbage, DateTime.Now);
                    // Progress and the start of this node's subaction arrive through
                    // _Transfer_OnProcessingWWWRequest while this request runs; the subaction is
                    // then finished as Finished.
                    _Transfer.SendWWWRequest(DataTransfer.DataTransporter.EnumWWWAction.ExportData, outerParms);
                    RunFinishSubAction(EnumFinishState.Finished);
                    _UserData.IncExportedFilesCount();
                }
                else
                {
                    // A skipped node sends no request, so the callback cannot advance to its
                    // entry; the cursor and current guid are moved here before finishing the
                    // subaction as Skipped.
                    _Cursor++;
                    _CurrentGuid = _Table[_Cursor].guid;
                    RunFinishSubAction(EnumFinishState.Skipped);
                    // The temporary-disable test runs before the attribute is set to "temp" below,
                    // so it sees the value left on the node by an earlier pass, and such a node is
                    // re-enabled.
                    if (getIsTempDisabledNode(node))
                    {
                        node.SetAttributeValue("IsDisabled", false);
                    }
                }

                if(setTempDisable)
                    node.SetAttributeValue("IsDisabled", "temp");
            }
            return EnumFinishState.Finished;
        }
    }
}
