/*
 * Extends BackgroundWorker to turn exchange action callbacks into progress reports. Each handler
 * builds the matching MainExchanger argument object, wraps it together with the sending action in
 * an ActionStructure, and passes that as userState through ReportProgress, so ProgressChanged
 * listeners tell the event kind from the EventArgs type. Subaction Guids are chosen in
 * action_OnNext and kept in the action's CurrentGuid, which later progress and finish reports fall
 * back to when no explicit id is given. Handlers that return Cancel take it from
 * CancellationPending.
 */
using System;
using System.ComponentModel;

using Quaretix.InShop.DataTransfer;

namespace Quaretix.InShop.DataExchange
{
	public class LongProgressChangedEventArgs : ProgressChangedEventArgs
	{
		public long LongPosition;

		/// <summary>
		/// The base ProgressPercentage gets an unchecked int cast, which wraps for positions above
		/// int.MaxValue; LongPosition keeps the full value.
		/// </summary>
		public LongProgressChangedEventArgs(long pos, object userState) : base((int)pos, userState)
		{
			LongPosition = pos;
		}
	}
	
	internal class MyBackgroundWorker : BackgroundWorker
	{
		public EnumAction ActiveAction;

		private BaseExchangeAction _Action;

		public BaseExchangeAction Action
		{
			get { return _Action; }
			set { _Action = value; }
		}

		/// <summary>
		/// Calls OnProgressChanged directly instead of BackgroundWorker.ReportProgress, so
		/// ProgressChanged is raised synchronously on the calling thread, without marshalling and
		/// without the WorkerReportsProgress check.
		/// </summary>
		public void ReportProgress(long percentProgress, object userState)
		{
			LongProgressChangedEventArgs e = new LongProgressChangedEventArgs(percentProgress, userState);
			this.OnProgressChanged(e);
		}

		protected object SyncRoot = new Object();

		#region Event Handlers 
    
		public void action_OnInitAction(BaseExchangeAction sender)
		{
			MainExchanger.InitActionArgs eargs = new MainExchanger.InitActionArgs();

			ActionStructure actStruc = new ActionStructure();
			actStruc._Action = sender;
			actStruc.EventArgs = eargs;

			eargs.GuidAction = sender.Guid;
			eargs.MaxValue = sender.Count;

			// Export and import actions also pass their Table as UserData, so listeners receive
			// the rows the action will walk through.
			if (sender is LocalExportAction)
				eargs.UserData = (sender as LocalExportAction).Table;
			if (sender is RemoteImportAction)
				eargs.UserData = (sender as RemoteImportAction).Table;

			this.ReportProgress(0, actStruc);

		}

		public void action_OnFinishAction(BaseExchangeAction sender)
		{
			MainExchanger.FinishActionArgs eargs = new MainExchanger.FinishActionArgs(sender.FinishState, sender.Guid);

			ActionStructure actStruc = new ActionStructure();
			actStruc._Action = sender;
			actStruc.EventArgs = eargs;

			this.ReportProgress(0, actStruc);
		}


		public void action_OnNext(BaseExchangeAction sender, string ActionName, EnumActionCategory category, long Count, bool isFileSize, EnumFinishState PreviousState, out bool Cancel, out Guid subactionId)
		{
			MainExchanger.NextActionArgs eargs = new MainExchanger.NextActionArgs();

			ActionStructure actStruc = new ActionStructure();
			actStruc._Action = sender;
			actStruc.EventArgs = eargs;

			eargs.IsFileSize = isFileSize; 
			eargs.Action = ActionName;
			eargs.MaxActionValue = Count;
			eargs.ParentGuid = sender.Guid; 
			eargs.PreviousState = PreviousState; 
			eargs.ActionCategory = category;
			// The Guid is picked by precedence: the Table row at the action's Cursor for export or
			// import actions, overridden by GetNextSubactionId for category-aware actions; an
			// empty result is replaced by a fresh Guid, so every step gets a non-empty id.
			if (sender is LocalExportAction)
				eargs.Guid = (sender as LocalExportAction).Table[sender.Cursor].guid;
			if (sender is RemoteImportAction)
				eargs.Guid = (sender as RemoteImportAction).Table[sender.Cursor].Guid;
			if (sender is ISubactionsByCategories)
			{
				ISubactionsByCategories subactionact = sender as ISubactionsByCategories;
				eargs.Guid = subactionact.GetNextSubactionId(category);
			}
			if (eargs.Guid == Guid.Empty)
				eargs.Guid = Guid.NewGuid();



			this.ReportProgress(0, actStruc);
			// Later action_OnProcessing, action_OnPreloading and action_FinishSubAction calls that
			// pass no id report against CurrentGuid, so it must be updated here.
			sender.CurrentGuid = eargs.Guid;
			Cancel = this.CancellationPending;
			subactionId = eargs.Guid;

		}

		public void action_FinishSubAction(BaseExchangeAction sender, Guid? subactionId, EnumFinishState State)
		{

			ActionStructure actStruc = new ActionStructure();
			actStruc._Action = sender;
			MainExchanger.FinishSubActionArgs eargs = new MainExchanger.FinishSubActionArgs();
			actStruc.EventArgs = eargs;
			eargs.ParentGuid = sender.Guid;
			eargs.State = State;
			if (subactionId.HasValue && subactionId.Value != Guid.Empty)
				eargs.Guid = subactionId.Value;
			else
				eargs.Guid = sender.CurrentGuid;

			// A finished subaction is always reported at position 100.
			this.ReportProgress(100, actStruc);

		}

		public void action_OnProcessing(BaseExchangeAction sender, Guid? subactionId, long Position, long? FullCount, string Description, object Details, 
			out bool Cancel)
		{
			Cancel = false;
		

			ActionStructure actStruc = new ActionStructure();
			actStruc._Action = sender;
			MainExchanger.ProgressActionArgs eargs = new MainExchanger.ProgressActionArgs();
			actStruc.EventArgs = eargs;

			eargs.Description = Description;
			eargs.Position = Position;
			eargs.FullCount = FullCount;
			// A null or empty subactionId falls back to the Guid chosen by the last action_OnNext.
			if (subactionId.HasValue && subactionId.Value != Guid.Empty)
				eargs.Guid = subactionId.Value;
			else
				eargs.Guid = sender.CurrentGuid;
			
			eargs.Details = Details;

			this.ReportProgress(eargs.Position, actStruc);

			Cancel = this.CancellationPending;
		}

		public void action_OnPreloading(BaseExchangeAction sender, long Position, long maxCount, string Description, out bool Cancel)
		{
			Cancel = false;

			ActionStructure actStruc = new ActionStructure();
			actStruc._Action = sender;
			MainExchanger.ProgressPreloadingActionArgs eargs = new MainExchanger.ProgressPreloadingActionArgs();
			actStruc.EventArgs = eargs;

			eargs.Description = Description;
			eargs.Position = Position;
			eargs.Guid = sender.CurrentGuid;

			this.ReportProgress(eargs.Position, actStruc);

			Cancel = this.CancellationPending;
		}
		#endregion
	}

	public class ActionStructure	
	{
		public BaseExchangeAction _Action;
		public EventArgs EventArgs;

	}

}
