/*
 * Base class for one exchange step. RunAction raises OnInitAction through Load, runs the
 * overridable ProcessAction, stores its result in FinishState and, once Load has returned, raises
 * OnFinishAction through UnLoad even when ProcessAction throws. Subclasses set _Count in Load
 * before calling base.Load. Inside ProcessAction they call Next or SetCount to announce each
 * sub-step, Progress to report position within it, and RunFinishSubAction to close it. Every
 * notification is a plain event: with no handler attached, the out cancel flag comes back false
 * and the sub-action id comes back as CurrentGuid. An exception from ProcessAction is not rethrown
 * but kept in Error, with FinishState set to FAILED.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.BusinessLayer;

using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.DataExchange
{
	/// <summary> Předek všech akcí a holé akce, nemá nic co dělá (dokončovací,stahování, exportovací);</summary>
	public class BaseExchangeAction
	{
		public ProtocolWriter Protocol;

		/// <summary>
		/// Subclasses pass out this._Cancel to Next and Progress, so the cancel answer from an
		/// event handler lands here and can be read through Cancel.
		/// </summary>
		protected bool _Cancel;   //přerušit akci
		/// <summary>
		/// Number of steps, set by subclasses in Load before base.Load so that OnInitAction
		/// handlers already see it.
		/// </summary>
		protected int _Count;     //Pocet cyklu pro vykonani akce

		protected EnumFinishState _FinishState;
		/// <summary>
		/// Fallback sub-action id returned by Next, RunNext and SetCount when no OnNext handler is
		/// attached.
		/// </summary>
		protected Guid _CurrentGuid = Guid.Empty;
		/// <summary> akce IsRuning (potřeba pro správné nastavení Cancel) </summary>
		protected bool _IsRunning = false;
		/// <summary> V jakém cyklu běžím (index do pole) </summary>
		protected int _Cursor = -1;

		public readonly ProtocolNotes Notes = new ProtocolNotes();





		#region Events
		public delegate void InitAction(BaseExchangeAction sender);
		public event InitAction OnInitAction;

		public delegate void FinishAction(BaseExchangeAction sender);
		public event FinishAction OnFinishAction;

		public delegate void FinishSubAction(BaseExchangeAction sender,Guid? subactionId,
			EnumFinishState State);
		public event FinishSubAction OnFinishSubAction;

		public delegate void CheckResult(BaseExchangeAction Action);
		public event CheckResult OnCheckResult;

		public delegate void Processing(BaseExchangeAction sender,Guid? subactionId,long Position, long? FullCount, string Description, object Details, out bool Cancel);
		public event Processing OnProcessing;

		public delegate void Preloading(BaseExchangeAction sender,long Position, long maxCount, string Description, out bool Cancel);
		public event Preloading OnPreloading;

		/// <summary>
		/// The handler must assign both out values; with several subscribers, the values from the
		/// last handler to run are the ones the caller receives.
		/// </summary>
		public delegate void NextSubAction(BaseExchangeAction sender,string ActionName, EnumActionCategory category,  long Count, bool isFileSize,
			EnumFinishState previousstateout, out bool Cancel,
			out Guid subactionId);
		public event NextSubAction OnNext;

		#endregion

		#region props
		private Exception _Error;

		public virtual bool Cancel
		{
			get { return this._Cancel; }
			set { this._Cancel = value; }
		}

		public int Count
		{
			get { return this._Count; }
		}

		/// <summary>
		/// chyba, ktera vyvolala akci
		/// </summary>
		public Exception Error
		{
			get
			{
				return this._Error;
			}

			set
			{
				this._Error = value;
			}
		}

		private Guid _Guid;
		public Guid Guid
		{
			get
			{
				return this._Guid;
			}

			set
			{
				this._Guid = value;
			}
		}

		public Guid CurrentGuid { get => _CurrentGuid; set => _CurrentGuid = value; }

		public int Cursor
		{
			get { return this._Cursor; }
		}

		public EnumFinishState FinishState
		{
			get { return this._FinishState; }
		}



		private bool _RunInExThread = false;
		public bool RunInExThread
		{
			get { return this._RunInExThread; }
			set { this._RunInExThread = value; }
		}

		private bool _WaitToFinishExThread = false;
		/// <summary> Zastavit dalsi akce, dokud nedobehne akce, ktera se vykonava v externim threadu (ExchangerMute, ExchangerUnmute) </summary>
		public bool WaitToFinishThread
		{
			get { return _WaitToFinishExThread; }
			set { _WaitToFinishExThread = value; }
		}

		public List<string> MissingUIDs { get; set; }
		public string LastPhase { get; set; }
		#endregion props

		#region Execute
		/// <summary>
		/// Spuštení modulu
		/// </summary>
		public void RunAction()
		{
			this._IsRunning = true;
			// Load runs before the try block, so an exception from it or from an OnInitAction
			// handler reaches the caller, and UnLoad is not run.
			this.Load();
			try
			{
				try
				{
					this._FinishState = this.ProcessAction();
				}
				catch (Exception e)
				{
					this._FinishState = EnumFinishState.FAILED;

					// If the exception already carries a Time entry, Add throws, and that new
					// exception leaves RunAction after the finally block has run.
					e.Data.Add("Time", DateTime.Now.ToString());
					this.Error = e;
				}
			}
			finally
			{
				this._IsRunning = false;
				this.UnLoad();
			}
		}

		/// <summary>
		/// vyvolá koncovou akci podakce
		/// </summary>
		/// <param name="state"></param>
		public void RunFinishSubAction(EnumFinishState state)
		{
            RunFinishSubAction(state, System.Guid.Empty);
		}

        public virtual void RunFinishSubAction(EnumFinishState state, Guid subactionId)
        {
            if (OnFinishSubAction != null)
                OnFinishSubAction(this,subactionId, state);
        }

		/// <summary> Metoda proloaduje a provede jednotlivé kroky modulu </summary>
		protected virtual EnumFinishState ProcessAction()
		{
			// A step that does not override this finishes as UNDEFINED without raising any
			// sub-step events.
			return EnumFinishState.UNDEFINED;
		}

		/// <summary>
		/// Loadování, Init provedeny jako první
		/// </summary>
		protected virtual void Load()
		{
			if (this.OnInitAction != null)
				this.OnInitAction(this);
		}

		/// <summary>
		/// Uzavření modulu
		/// </summary>
		protected virtual void UnLoad()
		{
			if (this.OnFinishAction != null)
				this.OnFinishAction(this);
		}
		#endregion

		#region process+next

		protected void Progress(long position, string description, out bool cancel)
		{
			this.Progress(position, description, null, out cancel);
		}

		protected void Progress(long position, string description, object details, out bool cancel)
		{
			this.Progress(Guid.Empty,position, description,details,out cancel);
		}

		protected void Progress(Guid subactionId, long position, string description, object details, out bool cancel)
		{
			this.Progress(subactionId, position, null, description, details, out cancel);
		}

		protected virtual void Progress(Guid subactionId, long position, long? fullCount, string description, object details, out bool cancel)
		{
			// Cancel is cleared first, so without an OnProcessing handler the caller always
			// continues.
			cancel = false;

			if(this.OnProcessing != null)
				this.OnProcessing(this, subactionId, position, fullCount,  description, details, out cancel);
		}

		protected void ProgressPreloading(long position, long maxCount, string description, out bool cancel)
		{
			cancel = false;

			if(this.OnPreloading != null)
				this.OnPreloading(this,position, maxCount, description, out cancel);
		}

		/// <summary>
		/// Vyvolá test finišu.
		/// </summary>
		public void RunCheckResult()
		{
			if (this.OnCheckResult != null)
				this.OnCheckResult(this);
		}

		/// <summary>
		/// Unlike Next, RunNext does not advance _Cursor; it only reports the step through OnNext.
		/// </summary>
		protected Guid RunNext(string actionName, long count, bool isFileSize, EnumFinishState state, out bool cancel)
		{
			return this.RunNext(actionName,EnumActionCategory.UNDEFINED, count,isFileSize, state, out cancel);
		}

		protected virtual Guid RunNext(string actionName, EnumActionCategory category, long count, bool isFileSize,  EnumFinishState state, out bool cancel)
		{
			cancel = false;
			// Without a handler, the id falls back to CurrentGuid; a handler overwrites it through
			// the out parameter.
			Guid res = CurrentGuid;
			if (this.OnNext != null)
				this.OnNext(this,actionName,category, count,isFileSize, state, out cancel, out res);

			return res;
		}

		protected Guid Next(string actionName, long count, EnumFinishState previousState, out bool cancel)
		{
			 return  this.Next( actionName,EnumActionCategory.UNDEFINED, count, previousState, out  cancel);
		}

		protected virtual Guid Next(string actionName, EnumActionCategory category, long count, EnumFinishState previousState, out bool cancel)
		{
			return this.Next(actionName, category, count, false, previousState, out cancel);
		}


		protected virtual Guid Next(string actionName, EnumActionCategory category, long count, bool isFileSize,
			EnumFinishState previousState, out bool cancel)
		{
			cancel = false;
			// The cursor moves before the event, so a handler reading Cursor sees the index of the
			// step being announced.
			this._Cursor++;
			Guid res = CurrentGuid;
			if (this.OnNext != null)
				this.OnNext(this, actionName, category, count,isFileSize, previousState, out cancel, out res);

			return res;
		}

		protected virtual void SetCount(string actionName, long count, bool isFileSize, EnumFinishState previousState,
			out bool cancel,
			out Guid subactionId)
		{
			 SetCount(actionName, EnumActionCategory.UNDEFINED, count, isFileSize,  previousState,
			out cancel,
			out subactionId);
		}

		protected virtual void SetCount(string actionName, EnumActionCategory category, long count, bool isFileSize, EnumFinishState previousState,
			out bool cancel,
			out Guid subactionId)
		{
			cancel = false;
			// SetCount reports a count through OnNext without moving the cursor, so it can restate
			// the size of the current step.
			subactionId =  CurrentGuid;
			if (this.OnNext != null)
				this.OnNext(this, actionName, category, count,isFileSize, previousState, out cancel,out subactionId);
		}
		#endregion

		#region helper
		/// <summary> Disablnuty buď natvrdo nebo jen dočasně</summary>
		protected bool getIsDisabledNode(XmlNode node)
		{
			// A node counts as disabled when IsDisabled reads as true or holds the temporary
			// marker checked below.
			return (bool)StaticFunctions.GetAttributeValue(node, "IsDisabled", typeof(bool), false) ||
				getIsTempDisabledNode(node);
		}

		/// <summary> Pouze dočasně disabled </summary>
		protected bool getIsTempDisabledNode(XmlNode node)
		{
			// A missing attribute gives an empty string and therefore false; the comparison
			// ignores case, so "Temp" and "TEMP" both match.
			return ((string)StaticFunctions.GetAttributeValue(node, "IsDisabled", typeof(string), "")).ToLower() == "temp";
		}
		#endregion helper
	}
}
