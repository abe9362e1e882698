/*
 * Runs one import or export over a configured channel and reports every stage through events.
 * Entity modes from the configuration are first applied to the Mode properties marked with
 * ExchangeEntityMapper, entities in Mode.None are dropped, and the built-in and configured
 * listeners are registered once per instance. Import asks the DataProvider to select, then
 * transforms the data inside its SelectCompleted handler; export transforms first and then asks
 * the provider to update. Before each stage ExecuteBegin is raised, and any listener can cancel
 * the run; failures go out as ExecuteFailed. The public element methods report the same stages
 * when the work is done one element at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Relations;
using Quaretix.InShop.DataConnectors.DataTransformLayer;
using Quaretix.InShop.DataConnectors.Log.File;
using Quaretix.InShop.DataConnectors.Log;

namespace Quaretix.InShop.DataConnectors {
	/// <summary>
	/// Základní trida pro pøipojení datové vrstvy
	/// </summary>
	public abstract class DataConnector {
		/// <summary>
		/// Filled on first use of the DataProvider property from the abstract GetDataProvider.
		/// </summary>
		private DataProvider _dataProvider;
		private DataConnectorTransformator _dataTransformator;
		private FileDownloader _fileDownloader;
		private Configuration _configuration;

		/// <summary>
		/// Per-kind exchange modes; GetCanDeleteItem reads ImportProduct to decide whether a
		/// product may be deleted.
		/// </summary>
		private Mode _importCustomer;
		private Mode _importOrder;
		private Mode _importProduct;
		private Mode _importStore;
		private Mode _exportCustomer;
		private Mode _exportOrder;

		/// <summary>
		/// Used only to build the LogManagerListener during setup.
		/// </summary>
		private DataStoreInfo _dataStore;
		protected IRelationDatabase relationDatabase;
		/// <summary>
		/// These hold the delegates subscribed by the last run, so that the next run can remove
		/// them from the provider before it adds its own.
		/// </summary>
		private EventHandler<EventArgs<States>> _selectCompleted, _updateCompleted;
		private EventHandler<EventArgs<Exception>> _selectFailed, _updateFailed;
		public IAbortableAction AbortableAction { get; set; }

		/// <summary>
		/// A null result is not cached, so GetDataProvider is called again on the next access until
		/// it returns an instance.
		/// </summary>
		protected DataProvider DataProvider {
			get {
				if (_dataProvider == null) _dataProvider = GetDataProvider();
				return _dataProvider;
			}
		}
		public EnumEsLinkMode EsLinkMode {
			get { return _esLinkMode; }
			set {
				_esLinkMode = value;
			}
		}

		/// <summary>
		/// Built on first access with the AbortableAction current at that moment; registering a
		/// transform listener counts as an access and creates it.
		/// </summary>
		public DataConnectorTransformator DataTransformator {
			get {
				if (_dataTransformator == null) _dataTransformator = GetDataTransformator();
				return _dataTransformator;
			}
		}
		/// <summary>
		/// Created on first use and handed to the transformator only on the import path.
		/// </summary>
		public FileDownloader FileDownloader {
			get {
				if (_fileDownloader == null) _fileDownloader = new FileDownloader();
				return _fileDownloader;
			}
		}
		public Configuration Configuration {
			get { return _configuration; }
			private set { _configuration = value; }
		}
		private bool _joinDifferentStore = false;
		public bool JoinDifferentStore {
			get { return _joinDifferentStore; }
			set { _joinDifferentStore = value; }
		}

		private bool _differentiateStorerooms = false;
		public bool DifferentiateStorerooms {
			get { return _differentiateStorerooms; }
			set { _differentiateStorerooms = value; }
		}


		private bool _useOrderPreferenceLastChangeDate = false;
		public bool useOrderPreferenceLastChangeDate {
			get { return _useOrderPreferenceLastChangeDate; }
			protected set { _useOrderPreferenceLastChangeDate = value; }
		}

		/// <summary>
		/// Set on the first run so that listeners and the debug forwarding are not subscribed a
		/// second time.
		/// </summary>
		private bool isDataConnectorSetup = false;

		/// <summary>
		/// A copy of the full import entity list, taken on the first SelectImportEntites call, so
		/// that each later call filters the whole list and not one already narrowed.
		/// </summary>
		private List<ExchangeEntity> _importEntites;

		[ExchangeEntityMapper()]
		public Mode ExportCustomer {
			get { return _exportCustomer; }
			set { _exportCustomer = value; }
		}
		[ExchangeEntityMapper()]
		public Mode ExportOrder {
			get { return _exportOrder; }
			set { _exportOrder = value; }
		}

		[ExchangeEntityMapper()]
		public Mode ImportCustomer {
			get { return _importCustomer; }
			set { _importCustomer = value; }
		}
		[ExchangeEntityMapper()]
		public Mode ImportOrder {
			get { return _importOrder; }
			set { _importOrder = value; }
		}
		[ExchangeEntityMapper()]
		public Mode ImportProduct {
			get { return _importProduct; }
			set { _importProduct = value; }
		}
		[ExchangeEntityMapper()]
		public Mode ImportStore {
			get { return _importStore; }
			set { _importStore = value; }
		}
		public Channel CurrentChannel { get; set; }

		public ExchangeInvokeInfo InvokeInfo { get; set; }

		public event System.EventHandler<ExecutedBeginEventArgs> ExecuteBegin;
		public event EventHandler<ExecutedCompletedEventArgs> ExecuteCompleted;
		public event EventHandler<ExecutedFailEventArgs> ExecuteFailed;

		public event EventHandler<EsEventArgsStart> EsActionStart;
		public event EventHandler<EsEventArgsFinish> EsActionFinish;
		EnumEsLinkMode _esLinkMode = EnumEsLinkMode.Direct;
		public event EventHandler<DebugEventArgs> DebugEvent;

		#region Constructor
		protected DataConnector(string configurationPath, DataStoreInfo dataStore, IRelationDatabase relationDatabase):
			this(ConfigurationManager.Load(configurationPath), dataStore, relationDatabase, null)
		{

		}

		protected DataConnector(Configuration configuration, DataStoreInfo dataStore, IRelationDatabase relationDatabase) : 
			this(configuration, dataStore, relationDatabase, null){}

		/// <summary>
		/// AbortableAction reaches the transformator only if it is set before DataTransformator is
		/// first read.
		/// </summary>
		protected DataConnector(Configuration configuration, DataStoreInfo dataStore, IRelationDatabase relationDatabase, IAbortableAction abortableAction) {
			this.Configuration = configuration;
			this._dataStore = dataStore;
			this.AbortableAction = abortableAction;
			this.relationDatabase = relationDatabase;
		}
		#endregion

		#region Public

		/// <summary>
		/// Results come back through ExecuteCompleted and ExecuteFailed, not as a return value.
		/// </summary>
		public void ExecuteImport() {
			ExchangeEntityMapperAttribute.ApplyMappers(this, Configuration.Channels.Import.Entites);
			ExecuteImport(Configuration.Channels.Import);
		}

		public void ExecuteExport() {
			ExchangeEntityMapperAttribute.ApplyMappers(this, Configuration.Channels.Export.Entites);
			ExecuteExport(Configuration.Channels.Export);
		}		

		/// <summary>
		/// Adding the same listener twice makes each of its handlers run twice per event.
		/// </summary>
		public void RegisterListener(IDataConnectorListener eventlistener)
		{
			this.ExecuteBegin += eventlistener.ExecuteBeginHandler;
			this.ExecuteCompleted += eventlistener.ExecuteCompletedHandler;
			this.ExecuteFailed += eventlistener.ExecuteFailedHandler;
		}
	
		public void UnRegisterListener(IDataConnectorListener eventlistener)
		{
			this.ExecuteBegin -= eventlistener.ExecuteBeginHandler;
			this.ExecuteCompleted -= eventlistener.ExecuteCompletedHandler;
			this.ExecuteFailed -= eventlistener.ExecuteFailedHandler;
		}

		public void RegisterListener(ITransformListener eventlistener)
		{
			this.DataTransformator.BeforeTransform += eventlistener.BeforeTransformHandler;
			this.DataTransformator.AfterTransform += eventlistener.AfterTransformHandler;
			this.DataTransformator.XsltMessageEncountered += eventlistener.XsltMessageEncounteredHandler;
		}

		public void UnRegisterListener(ITransformListener eventlistener)
		{
			this.DataTransformator.BeforeTransform -= eventlistener.BeforeTransformHandler;
			this.DataTransformator.AfterTransform -= eventlistener.AfterTransformHandler;
			this.DataTransformator.XsltMessageEncountered -= eventlistener.XsltMessageEncounteredHandler;
		}

		protected virtual DataConnectorTransformator GetDataTransformator(){
			return new DataConnectorTransformator(this.Configuration, GetRelationDatabase(), this.AbortableAction);
		}

		/// <summary>
		/// The relation database the connector was given, else the configuration's.
		/// </summary>
		protected virtual IRelationDatabase GetRelationDatabase() {
			return this.relationDatabase ?? this.Configuration.DefaultRelationDatabase;
		}

		#endregion
		#region Abstract methods

		/// <summary>
		/// Metoda má za úkol vrátit správný DataProvider pro danou implementaci datového konektoru
		/// </summary>
		/// <returns>DataProvider</returns>
		protected abstract DataProvider GetDataProvider();
		#endregion

		#region Virtual methods


		/// <summary>
		/// Override this methods if you need change listeners after completed setup.
		/// </summary>
		protected virtual void BeforeExecuteImport(IEnumerable<ExchangeEntity> items) { }

		/// <summary>
		/// Override this method if you need change listeners after completed setup
		/// </summary>
		protected virtual void BeforeExecuteExport(IEnumerable<ExchangeEntity> items) { }
		#endregion

		#region Protected methods
		/// <summary>
		/// Listeners are invoked in subscription order, so the configuration listener sees each
		/// event before the log listener, and both before the custom ones. The log listener
		/// receives the InvokeInfo object as it is at the first setup.
		/// </summary>
		private void SetupDataConnector() {
			if (isDataConnectorSetup) return;
			isDataConnectorSetup = true;
			LogManagerListener logManagerListener = new LogManagerListener(this.Configuration, _dataStore, InvokeInfo);
			ConfigurationManagerListener configurationManagerListener = new ConfigurationManagerListener(this.Configuration);

			this.RegisterListener(configurationManagerListener);
			this.RegisterListener((IDataConnectorListener)logManagerListener);
			this.RegisterListener((ITransformListener)logManagerListener);

			if (this.DataProvider != null) this.DataProvider.DebugEvent += DataProvider_DebugEvent;

			//register custom data connector listeners
			foreach (IDataConnectorListener listenerInstance in this.Configuration.Runtime.DataConnectorConfiguration.ListenerTypes.GetListenersInstance<IDataConnectorListener>()) {
				this.RegisterListener(listenerInstance);
			}

			//register custom data transformator listeners
			foreach (ITransformListener listenerInstance in this.Configuration.Runtime.TransformConfiguration.ListenerTypes.GetListenersInstance<ITransformListener>()) {
				this.RegisterListener(listenerInstance);
			}
		}

		/// <summary>
		/// Re-raises the provider's debug messages with this connector as the sender.
		/// </summary>
		private void DataProvider_DebugEvent(object sender, DebugEventArgs e) {
			if (DebugEvent != null) DebugEvent(this, e);
		}
		
		/// <summary>
		/// A connector that handles XML reader elements itself only gets an InitConnector
		/// completion here and returns, before setup, filtering or any provider call.
		/// </summary>
		private void ExecuteImport(Channel channel) {
			this.CurrentChannel = channel;

			if (this is IContinuousDataAccessProvider) {
				if ((this as IContinuousDataAccessProvider).ImplementXmlReaderElementOperations) {
					OnExecuteCompleted(new ExecutedCompletedEventArgs(ActionsIdentifier.InitConnector, true, States.Success, channel.Entites));
					return;
				}
			}

			SetupDataConnector();

			// The filtered list is stored back on the channel, so later stages and all event
			// arguments see it; for example, modes All, None and AllMirror leave two entities.
			channel.Entites = FilterEntites(channel.Entites);
			BeforeExecuteImport(channel.Entites);

			if (IsEventCancel(ActionsIdentifier.Import, channel.Entites)) return;

			// The handlers of an earlier run are taken off first, so a second import on the same
			// connector runs only its own.
			DataProvider.SelectCompleted -= _selectCompleted;
			// Stage order on a successful select: DataProviderSelectData completed,
			// TRANSFORM_START, a TransformData cancel check, the transform, TRANSFORM_END, then
			// TransformData and Import completed. A failed transform raises ExecuteFailed and
			// returns, so neither completion event is sent.
			DataProvider.SelectCompleted += _selectCompleted = delegate(object sender, EventArgs<States> e) {
				EsEventArgsFinish eventFinish = new EsEventArgsFinish(); 

				OnExecuteCompleted(new ExecutedCompletedEventArgs(ActionsIdentifier.DataProviderSelectData, channel.Entites));

				if (EsActionStart != null) {
					EsEventArgsStart esStart = new EsEventArgsStart();
					esStart.Action = EsAction.TRANSFORM_START;
					EsActionStart(this, esStart);
				}

				try {
					if (IsEventCancel(ActionsIdentifier.TransformData, channel.Entites)) return;
					DataConnectorTransformator transformator = this.DataTransformator;
					transformator.FileDownloader = this.FileDownloader;
					transformator.Transform(channel);
				} catch (Exception ex) {
					OnExecuteFailed(new ExecutedFailEventArgs(ActionsIdentifier.TransformData, ex.Message, ex, channel.Entites));
					eventFinish.Message = ex.Message;
					eventFinish.Detail = ex.StackTrace;
					eventFinish.RestultState = (Int16)States.Failed;
					return;
				}
				finally {
					// This runs on success, failure and a cancelled transform alike, so every
					// TRANSFORM_START is matched by a TRANSFORM_END.
					if (EsActionFinish != null) {
						eventFinish.Action = EsAction.TRANSFORM_END;
						EsActionFinish(this, eventFinish);
					}
				}

				OnExecuteCompleted(new ExecutedCompletedEventArgs(ActionsIdentifier.TransformData, channel.Entites));
				OnExecuteCompleted(new ExecutedCompletedEventArgs(ActionsIdentifier.Import, true, States.Success, channel.Entites));
			};

			DataProvider.SelectFailed -= _selectFailed;
			DataProvider.SelectFailed += _selectFailed = delegate(object sender, EventArgs<Exception> e) {
				OnExecuteFailed(new ExecutedFailEventArgs(ActionsIdentifier.DataProviderSelectData, e.Data.Message, e.Data, channel.Entites));
			};

			// The handlers are already attached when this check runs; if a listener cancels,
			// Select is never called.
			if (IsEventCancel(ActionsIdentifier.DataProviderSelectData, channel.Entites)) return;

			DataProvider.Select(channel);
		}

		/// <summary>
		/// Unlike ExecuteImport, this neither filters entities nor sets CurrentChannel. It returns
		/// Ignored when a listener cancels Import, or TransformData for connectors that are not
		/// IContinuousDataAccessProvider; isFirstElement reaches the listeners as IsFirst.
		/// </summary>
		public States ExecuteImportElementBegin(Channel channel, bool isFirstElement) {
			SetupDataConnector();

			BeforeExecuteImport(channel.Entites);

			if (IsEventCancel(ActionsIdentifier.Import, channel.Entites, isFirstElement)) return States.Ignored;

			if (!(this is IContinuousDataAccessProvider)) {
				if (IsEventCancel(ActionsIdentifier.TransformData, channel.Entites, isFirstElement)) return States.Ignored;
			}

			return States.Success;
		}

		public void ExecuteImportElementFailed(ActionsIdentifier actionIdentifier, Channel channel, Exception ex) {
			OnExecuteFailed(new ExecutedFailEventArgs(actionIdentifier, ex.Message, ex, channel.Entites));
		}

		/// <summary>
		/// The TransformData completion is sent under the same condition as the TransformData check
		/// in ExecuteImportElementBegin; the Import completion passes false where the whole-run
		/// path passes true.
		/// </summary>
		public void ExecuteImportElementEnd(Channel channel, States state) {
			if(!(this is IContinuousDataAccessProvider))OnExecuteCompleted(new ExecutedCompletedEventArgs(ActionsIdentifier.TransformData, channel.Entites));
			OnExecuteCompleted(new ExecutedCompletedEventArgs(ActionsIdentifier.Import, false, state, channel.Entites));
		}

		/// <summary>
		/// Export mirrors import in reverse: the transform runs here synchronously and only then is
		/// the provider updated. A connector that handles XML writer elements gets an Export
		/// completion and returns before CurrentChannel is set or setup runs.
		/// </summary>
		private void ExecuteExport(Channel channel) {
			if (this is IContinuousDataAccessProvider) {
				if ((this as IContinuousDataAccessProvider).ImplementXmlWriterElementOperations) {
					OnExecuteCompleted(new ExecutedCompletedEventArgs(ActionsIdentifier.Export, true, States.Success, channel.Entites));
					return;	// end; cannot call to any function			
				}
			}

			CurrentChannel = channel;
			SetupDataConnector();
			channel.Entites = FilterEntites(channel.Entites);
			BeforeExecuteExport(channel.Entites);

			if (IsEventCancel(ActionsIdentifier.Export, channel.Entites)) return;

			// Its RestultState is set only on success or failure, so a transform cancelled by a
			// listener finishes with it left unset.
			EsEventArgsFinish eventFinish = new EsEventArgsFinish();
			try {
				if (EsActionStart != null) {
					EsEventArgsStart esStart = new EsEventArgsStart();
					esStart.Action = EsAction.TRANSFORM_START;
					EsActionStart(this, esStart);
				}

				if (IsEventCancel(ActionsIdentifier.TransformData, channel.Entites)) return;
				this.DataTransformator.Transform(channel);
				eventFinish.RestultState = (Int16)States.Success;
			} catch (Exception ex) {
				OnExecuteFailed(new ExecutedFailEventArgs(ActionsIdentifier.TransformData, ex.Message, ex, channel.Entites));
				eventFinish.Message = ex.Message;
				eventFinish.Detail = ex.StackTrace;
				eventFinish.RestultState = (Int16)States.Failed;
				return;
			} finally {
				if (EsActionFinish != null) {
					eventFinish.Action = EsAction.TRANSFORM_END;
					EsActionFinish(this, eventFinish);
				}
			}

			// Reached only after a transform that neither threw nor was cancelled.
			OnExecuteCompleted(new ExecutedCompletedEventArgs(ActionsIdentifier.TransformData, channel.Entites));

			// As with import, the handlers of an earlier export are taken off first.
			DataProvider.UpdateCompleted -= _updateCompleted;
			// The provider's States result is passed through to both the DataProviderUpdateData
			// and the Export completion events.
			DataProvider.UpdateCompleted += _updateCompleted = delegate(object sender, EventArgs<States> e) {
				OnExecuteCompleted(new ExecutedCompletedEventArgs(ActionsIdentifier.DataProviderUpdateData, false, e.Data, channel.Entites));
				OnExecuteCompleted(new ExecutedCompletedEventArgs(ActionsIdentifier.Export, true, e.Data, channel.Entites));
			};

			DataProvider.UpdateFailed -= _updateFailed;
			DataProvider.UpdateFailed += _updateFailed = delegate(object sender, EventArgs<Exception> e) {
				OnExecuteFailed(new ExecutedFailEventArgs(ActionsIdentifier.DataProviderUpdateData, e.Data.Message, e.Data, channel.Entites));
			};

			if (IsEventCancel(ActionsIdentifier.DataProviderUpdateData, channel.Entites)) return;

			DataProvider.Update(channel);
		}

		/// <summary>
		/// Both checks are made for every connector type, unlike the import counterpart.
		/// </summary>
		public States ExecuteExportElementBegin(Channel channel, bool isFirst) {
			SetupDataConnector();
			BeforeExecuteExport(channel.Entites);

			if (IsEventCancel(ActionsIdentifier.Export, channel.Entites, isFirst)) return States.Ignored;

			if (IsEventCancel(ActionsIdentifier.TransformData, channel.Entites, isFirst)) return States.Ignored;

			return States.Success;
		}
		
		/// <summary>
		/// With no action given, the failure is reported as a TransformData failure.
		/// </summary>
		public void ExecuteExportElementFailed(Channel channel, Exception ex) {
			ExecuteExportElementFailed(ActionsIdentifier.TransformData, channel, ex);
		}

		public void ExecuteExportElementFailed(ActionsIdentifier action,Channel channel, Exception ex) {
			OnExecuteFailed(new ExecutedFailEventArgs(action, ex.Message, ex, channel.Entites));
		}

		/// <summary>
		/// The non-short-circuit &amp; still gives true only for Failed with BreakOnFailed true
		/// (Failed with true is true; Success with true is false). Continuous connectors mark the
		/// element finished, and the entity as well once that element is its last.
		/// </summary>
		public void ExecuteExportElementEnd(Channel channel, ExchangeEntity entity,TransformElement element, States state, Boolean BreakOnFailed) {
			OnExecuteCompleted(new ExecutedCompletedEventArgs(ActionsIdentifier.TransformData, channel.Entites));
			bool cancelBreak = false;
			if (state == States.Failed & BreakOnFailed) cancelBreak = true;

			if (this is IContinuousDataAccessProvider) {
				if (entity.isLastElement(element)) {
					entity.Finished = true;
				}
				element.Finished = true;
			}
			OnExecuteCompleted(new ExecutedCompletedEventArgs(ActionsIdentifier.Export, cancelBreak, state, channel.Entites));
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Whole-run checks always count as the first element.
		/// </summary>
		private bool IsEventCancel(ActionsIdentifier actionsIdentifier, IEnumerable<ExchangeEntity> exchangeEntites) {
			return IsEventCancel(actionsIdentifier, exchangeEntites, true);
		}
		/// <summary>
		/// A listener asks to cancel by setting CancelRequired during ExecuteBegin; the
		/// cancellation is then reported as ExecuteFailed carrying an ExecutedStornoException, and
		/// true tells the caller to stop.
		/// </summary>
		private bool IsEventCancel(ActionsIdentifier actionsIdentifier, IEnumerable<ExchangeEntity> exchangeEntites, bool isFirst) {
			ExecutedBeginEventArgs eventArgs = new ExecutedBeginEventArgs(actionsIdentifier);
			eventArgs.ExchangeEntites = exchangeEntites;
			eventArgs.IsFirst = isFirst;
			OnExecuteBegin(eventArgs);
			if (eventArgs.CancelRequired) {
				OnExecuteFailed(new ExecutedFailEventArgs(actionsIdentifier, "User action storno.", new Quaretix.InShop.DataConnectors.Exceptions.ExecutedStornoException(), exchangeEntites));
				return true;
			} else return false;

		}
		/// <summary>
		/// ToList turns the filtered sequence into a separate list.
		/// </summary>
		private List<ExchangeEntity> FilterEntites(IEnumerable<ExchangeEntity> items) {
			return items.Where(entity => entity.Mode != Mode.None).ToList();
		}

		/// <summary>
		/// Copying the delegate into a local first keeps a listener that unsubscribes between the
		/// null check and the call from causing a null invocation.
		/// </summary>
		protected void OnExecuteBegin(ExecutedBeginEventArgs e) {
			EventHandler<Quaretix.InShop.DataConnectors.ExecutedBeginEventArgs> handler = this.ExecuteBegin;
			if (handler != null)
				handler(this, e);
		}

		protected void OnExecuteCompleted(ExecutedCompletedEventArgs e) {
			EventHandler<Quaretix.InShop.DataConnectors.ExecutedCompletedEventArgs> handler = this.ExecuteCompleted;
			if (handler != null)
				handler(this, e);
		}

		protected void OnExecuteFailed(ExecutedFailEventArgs e) {
			EventHandler<Quaretix.InShop.DataConnectors.ExecutedFailEventArgs> handler = this.ExecuteFailed;
			if (handler != null)
				handler(this, e);
		}

		protected void OnDebugEvent(DebugEventArgs e) {
			if (DebugEvent != null) DebugEvent(this, e);
		}

		protected void debugMessage(string msg) {
			OnDebugEvent(new DebugEventArgs { Message = msg });
		}

		/// <summary>
		/// Applies a connector's own switches (its conversion, code lists ...), each named after
		/// import entities: a switch not None runs only the import entities of its name and its
		/// mode; with every switch None the import runs the entities of no switch's name.
		/// </summary>
		protected void SelectImportEntites(IDictionary<string, Mode> switches) {
			// Example: with switches A=None and B=All, only entities named B in mode All remain;
			// with A=None and B=None, every entity not named A or B remains; an empty dictionary
			// keeps them all.
			if (_importEntites == null) _importEntites = Configuration.Channels.Import.Entites.ToList();
			bool switched = switches.Values.Any(mode => mode != Mode.None);
			Configuration.Channels.Import.Entites = _importEntites.Where(entity => switched
				? switches.ContainsKey(entity.Name) && switches[entity.Name] != Mode.None && switches[entity.Name] == entity.Mode
				: !switches.ContainsKey(entity.Name)).ToList();
		}
		#endregion

		#region XsltDataConnector
		/// <summary>
		/// The parameter named Mode hides the enum type, which is why the enum values are written
		/// with their full namespace. Only a Product under the config name PRODUCT (any case) with
		/// Mode 0 is decided by ImportProduct: mirror modes allow the delete, All and AllWithFiles
		/// allow it only when the relation database has the item's UniqueID under "Products", and
		/// other modes refuse it. Every other item may be deleted.
		/// </summary>
		public virtual bool GetCanDeleteItem(BaseBusinessObject item, string ConfigName, ExchConfigItem config, int Mode)
		{
			if ((item is Quaretix.InShop.BusinessLayer.Product) && ConfigName.ToUpper() == "PRODUCT" && Mode == 0)
			{
				switch (ImportProduct)
				{
					case Quaretix.InShop.DataConnectors.Mode.AllMirror:
					case Quaretix.InShop.DataConnectors.Mode.AllWithFilesMirror:
						return (true);
					case Quaretix.InShop.DataConnectors.Mode.All:
					case Quaretix.InShop.DataConnectors.Mode.AllWithFiles:
						string id = (item as ISObjectBase).UniqueID;
						return(relationDatabase.ExistsByInShopID(id, "Products"));
					default:
						return (false);
				}
			}

			return (true);
		}

#endregion
	}
}
