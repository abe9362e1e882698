using System;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using System.Collections.Generic;
using System.Threading;

namespace Quaretix.InShop.BusinessLayer.Communication
{
    /// <summary>
    /// A request sent to an outside service, with its state, attempt data and log entries that are
    /// saved with it.
    /// </summary>
    public class CommRequest : BaseBusinessObject, ISaveAsyncBusinessObject
    {
        private class CommRequestAttributes : BaseAttributes
        {
            public override int GetPrimaryKey() { return IDCommRequest; }
            public override void SetPrimaryKey(int Value) { IDCommRequest = Value; }

            public int IDCommRequest = int.MinValue;
            public int IDCommHolder = int.MinValue;
            public int IDCommService = int.MinValue;
            public int IDAux = int.MinValue;
            public Guid Guid = Guid.Empty;
            public short Type = 0;
            public string Code = String.Empty;
            public short State = 0;
            public bool IsValid = false;
            public bool Cancelled = false;
            public bool IsFinished = false;
            public bool CanRepeat = false;

            /// <summary>
            /// Date fields start at DBEngine.DATETIME_NULL_VALUE, which marks "not set".
            /// </summary>
            public DateTime CreatedOn = DBEngine.DATETIME_NULL_VALUE;
            public DateTime FinishedOn = DBEngine.DATETIME_NULL_VALUE;
            public DateTime LastAttemptOn = DBEngine.DATETIME_NULL_VALUE;
            public DateTime LastAnswerOn = DBEngine.DATETIME_NULL_VALUE;
            public DateTime StateChangedOn = DBEngine.DATETIME_NULL_VALUE;

            public string InputData = String.Empty;
            public string Url = String.Empty;
            public short Method = 0;
            public string PostData = String.Empty;
            public string OutputData = String.Empty;

            public int Attempt = int.MinValue;
            public string LastError = String.Empty;
        }

        private CommRequestAttributes _Attributes;
        protected override void CreateAttributes()
        {
            _Attributes = new CommRequestAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        #region construcotr
        /// <summary>
        /// Sync object (ManualResetEvent) to synchronize reponse from worker
        /// </summary>
        public ManualResetEvent Sync
        {
            get { return _sync; }
        }
        /// <summary>
        /// Starts unsignalled; a caller can wait on it until a worker sets it after answering.
        /// </summary>
        private System.Threading.ManualResetEvent _sync = new System.Threading.ManualResetEvent(false);

        /// <summary>
        /// Unsaved CommRequestLog items
        /// </summary>
        List<CommRequestLog> _unsavedLogItems = new List<CommRequestLog>();


        /// <summary>
        /// This constructor must be used (for now) to add new CommRequest
        /// </summary>
        /// <param name="core"></param>
        public CommRequest(BusinessCore core) : base(core)
        {
        }

        /// <summary>
        /// Creates new instance
        /// </summary>
        /// <param name="core"></param>
        /// <param name="commService"></param>
        /// <param name="type"></param>
        /// <param name="code"></param>
        public CommRequest(BusinessCore core, CommService commService, short type, string code) : base(core)
        {
            // A new request gets a fresh Guid and the current local time; commService must not be
            // null.
            _Attributes.CreatedOn = DateTime.Now;
            _Attributes.Guid = System.Guid.NewGuid();
            _Attributes.Type = type;

            _CommService = commService;
            _Attributes.IDCommService = commService.IDCommService;
            _Attributes.Code = code;


        }




        /// <summary>
        /// This constructor must be used for loading object by IDentity
        /// </summary>
        /// <param name="core"></param>
        /// <param name="PrimaryKey"></param>
        public CommRequest(BusinessCore core, int PrimaryKey) : base(core, PrimaryKey)
        {
        }


        /// <summary>
        /// This constructro must be used for loading collection from database
        /// </summary>
        /// <param name="core"></param>
        /// <param name="data"></param>
        /// <param name="Property"></param>
        public CommRequest(BusinessCore core, ObjectData data, string Property) : base(core, data, Property)
        {
        }

        /// <summary>
        /// This constructor must be used for loading object from database by primarykeys
        /// </summary>
        /// <param name="core"></param>
        /// <param name="props"></param>
        /// <param name="keyObjects"></param>
        public CommRequest(BusinessCore core, System.Reflection.PropertyInfo[] props, BaseBusinessObject[] keyObjects) : base(core, props, keyObjects) { }

        public CommRequest(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }
        #endregion

        /// <summary>
        /// Loads the request for this holder, service and Guid, or creates one when
        /// CreateNewIfNotExists is set.
        /// </summary>
        internal CommRequest(BusinessCore core, CommHolder holder, CommService service, Guid guid, bool CreateNewIfNotExists) : base(core)
        {
            // All three keys are required; an empty Guid is rejected like a null object.
            if (holder == null || service == null || guid == Guid.Empty)
                throw new ENullObject();

            // A lookup is only possible when holder and service are already stored; otherwise the
            // request can only be new.
            if (holder.IDCommHolder != int.MinValue && service.IDCommService != int.MinValue)
            {
                var names = new string[] { "intIDCommHolder", "intIDCommService", "Guid" };
                var values = new object[] { holder.IDCommHolder, service.IDCommService, guid };
                try
                {
                    base.LoadByForeignKeys(names, values);
                }
                catch (EdbItmNotExists)
                {
                    // When the row is missing and creation is not allowed, the object stays
                    // unloaded and no error is thrown.
                    if (CreateNewIfNotExists)
                        CreateNew(holder, service, guid);
                }
            }
            else if (CreateNewIfNotExists)
                CreateNew(holder, service, guid);
            else
                throw new EObjectNotInserted();
        }

        /// <summary>
        /// Create new comm request
        /// </summary>
        /// <param name="holder"></param>
        /// <param name="service"></param>
        /// <param name="guid"></param>
        private void CreateNew(CommHolder holder, CommService service, Guid guid)
        {
            this._CommHolder = holder;
            this._CommService = service;
            this._Attributes.Guid = guid;
            this._Attributes.IDCommHolder = holder.IDCommHolder;
            this._Attributes.IDCommService = service.IDCommService;
            this._Attributes.Guid = guid;
            // Marks the object as new so the next save inserts it instead of updating.
            base._SaveState = EnumSaveState.INSERTED;
        }

        #region properitues
        /// <summary>
        /// Primary key
        /// </summary>
        public int IDCommRequest { get { return _Attributes.GetPrimaryKey(); } }

        /// <summary>
        /// Foreign key to holder
        /// </summary>
        public int IDCommHolder
        {
            get { CheckAttributes("IDCommHolder"); return _Attributes.IDCommHolder; }
            set { _Attributes.IDCommHolder = SetAttrribute(ref _Attributes.IDCommHolder, value); }
        }

        /// <summary>
        /// Foreign key to service
        /// </summary>
        public int IDCommService
        {
            get { CheckAttributes("IDCommService"); return _Attributes.IDCommService; }
            set { _Attributes.IDCommService = SetAttrribute(ref _Attributes.IDCommService, value); }
        }


        /// <summary>
        /// Foreign key to aux object (side)
        /// </summary>
        public int IDAux
        {
            get { CheckAttributes("IDAux"); return _Attributes.IDAux; }
            set { _Attributes.IDAux = SetAttrribute(ref _Attributes.IDAux, value); }
        }

        /// <summary>
        /// Guid (unique) of request... This can be used on service side Guid is seen ONLY on service. Comm module uses standard keys
        /// </summary>
        public Guid Guid
        {
            get { CheckAttributes("Guid"); return _Attributes.Guid; }
            set { SetAttrribute(ref _Attributes.Guid, value); }
        }

        /// <summary>
        /// Type of comm. request (this should be defined in derived class)
        /// </summary>
        public short Type
        {
            get { CheckAttributes("Type"); return _Attributes.Type; }
            set { _Attributes.Type = SetAttrribute(ref _Attributes.Type, value); }
        }


        /// <summary>
        /// Code of comm. request (This must be defined in derived class)
        /// </summary>
        public string Code
        {
            get { CheckAttributes("Code"); return _Attributes.Code; }
            set { _Attributes.Code = SetAttrribute(ref _Attributes.Code, value); }
        }

        /// <summary>
        /// Current worker state
        /// </summary>
        public EnumRequestState State
        {
            get { CheckAttributes("State"); return (EnumRequestState)_Attributes.State; }
            set { _Attributes.State = SetAttrribute(ref _Attributes.State, (short)value); }
        }

        /// <summary>
        /// Sign that valid url can be generated from Inshop urlpath mechanism (security only)
        /// </summary>
        public bool IsValid
        {
            get { CheckAttributes("IsValid"); return _Attributes.IsValid; }
            set { _Attributes.IsValid = SetAttrribute(ref _Attributes.IsValid, value); }
        }

        public bool Cancelled
        {
            get { CheckAttributes("Cancelled"); return _Attributes.Cancelled; }
            set { _Attributes.Cancelled = SetAttrribute(ref _Attributes.Cancelled, value); }
        }


        /// <summary>
        /// Set/get sign if reqest was finished
        /// </summary>
        public bool IsFinished
        {
            get { CheckAttributes("IsFinished"); return _Attributes.IsFinished; }
            set { _Attributes.IsFinished = SetAttrribute(ref _Attributes.IsFinished, value); }
        }


        /// <summary>
        /// Time and date when request was created
        /// </summary>
        public DateTime CreatedOn
        {
            get { CheckAttributes("CreatedOn"); return _Attributes.CreatedOn; }
            set { _Attributes.CreatedOn = SetAttrribute(ref _Attributes.CreatedOn, value); }
        }

        /// <summary>
        /// Time and date when worker thread can consider the series of HTTP requests were finished
        /// </summary>
        public DateTime FinishedOn
        {
            get { CheckAttributes("FinishedOn"); return _Attributes.FinishedOn; }
            set { _Attributes.FinishedOn = SetAttrribute(ref _Attributes.FinishedOn, value); }
        }

        /// <summary>
        /// Time and date when state was changed
        /// </summary>
        public DateTime StateChangedOn
        {
            get { CheckAttributes("StateChangedOn"); return _Attributes.StateChangedOn; }
            set { _Attributes.StateChangedOn = SetAttrribute(ref _Attributes.StateChangedOn, value); }
        }


        /// <summary>
        /// Set/get indicator that request cen be repeated after failure, requset or invalid answer
        /// </summary>
        public bool CanRepeat
        {
            get { CheckAttributes("CanRepeat"); return _Attributes.CanRepeat; }
            set { _Attributes.CanRepeat = SetAttrribute(ref _Attributes.CanRepeat, value); }
        }



        /// <summary>
        /// Time and date when last request was done
        /// </summary>
        public DateTime LastAttemptOn
        {
            get { CheckAttributes("LastAttemptOn"); return _Attributes.LastAttemptOn; }
            set { _Attributes.LastAttemptOn = SetAttrribute(ref _Attributes.LastAttemptOn, value); }
        }

        /// <summary>
        /// Time and date when all requests were answered
        /// </summary>
        public DateTime LastAnswerOn
        {
            get { CheckAttributes("LastAnswerOn"); return _Attributes.LastAnswerOn; }
            set { _Attributes.LastAnswerOn = SetAttrribute(ref _Attributes.LastAnswerOn, value); }
        }

        /// <summary>
        /// Last attemp number. Value is set on 0 if was response already... can be +1ed on each attemp. This should calculate delay betwwen attemps depending on the service protocol
        /// </summary>
        public int Attempt
        {
            get { CheckAttributes("Attempt"); return _Attributes.Attempt; }
            set { _Attributes.Attempt = SetAttrribute(ref _Attributes.Attempt, value); }
        }

        /// <summary>
        /// Last error message (from last failure)
        /// </summary>
        public string LastError
        {
            get { CheckAttributes("LastError"); return _Attributes.LastError; }
            set { _Attributes.LastError = SetAttrribute(ref _Attributes.LastError, value); }
        }


        /// <summary>
        /// Input data of request (can be html, txt, xml, cookies or whatever input service needs...
        /// </summary>
        public string InputData
        {
            get { CheckAttributes("InputData"); return _Attributes.InputData; }
            set { _Attributes.InputData = SetAttrribute(ref _Attributes.InputData, value); }
        }

        /// <summary>
        /// Set/get method (GET/POST) that must be used to make request to remote sevice
        /// </summary>
        public EnumRequestMethod Method
        {
            get { CheckAttributes("Method"); return (EnumRequestMethod)_Attributes.Method; }
            set { _Attributes.Method = SetAttrribute(ref _Attributes.Method, (short)value); }
        }


        /// <summary>
        /// Set/get url that must be used to make request to remote sevice
        /// </summary>
        public string Url
        {
            get { CheckAttributes("Url"); return _Attributes.Url; }
            set { _Attributes.Url = SetAttrribute(ref _Attributes.Url, value); }
        }

        /// <summary>
        /// Post data that must be transferred to remote service
        /// </summary>
        public string PostData
        {
            get { CheckAttributes("PostData"); return _Attributes.PostData; }
            set { _Attributes.PostData = SetAttrribute(ref _Attributes.PostData, value); }
        }


        /// <summary>
        /// Output data of last response
        /// </summary>
        public string OutputData
        {
            get { CheckAttributes("OutputData"); return _Attributes.OutputData; }
            set { _Attributes.OutputData = SetAttrribute(ref _Attributes.OutputData, value); }
        }
        #endregion

        #region properties
        CommService _CommService;
        public CommService CommService
        {
            // Lazily resolves the service from IDCommService and caches it.
            get { return _CommService = (CommService)this.GetPropertyValue("CommService", _CommService, this.IDCommService); }
            set
            {
                // Setting null stores int.MinValue in IDCommService.
                _CommService = (CommService)this.SetProperty(_CommService, value, ref _Attributes.IDCommService, value != null ? value.IDCommService : int.MinValue);
            }
        }

        CommHolder _CommHolder;
        public CommHolder CommHolder
        {
            get { return _CommHolder = (CommHolder)this.GetPropertyValue("CommHolder", _CommHolder, this.IDCommHolder); }
            // Setting null stores int.MinValue in IDCommHolder.
            set { _CommHolder = (CommHolder)this.SetProperty(_CommHolder, value, ref _Attributes.IDCommHolder, value != null ? value.IDCommHolder : int.MinValue); }
        }
        #endregion

        #region save
        protected override void SaveAttrs(bool CheckVersion)
        {
            // The request is saved before its logs so the logs refer to a stored request.
            base.SaveAttrs(CheckVersion);
            foreach (var log in _unsavedLogItems)
                log.Save(CheckVersion);
            // Cleared only after every log saved; if one save throws, the list keeps all entries,
            // including ones already saved.
            _unsavedLogItems.Clear();
        }

        protected override void RegisterInnerObjects()
        {
            base.RegisterInnerObjects();
        }

        protected override EnumSaveState GetPropertiesState()
        {
            return base.GetPropertiesState();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Add new log into log items list
        /// </summary>
        /// <param name="type"></param>
        /// <param name="message"></param>
        /// <param name="details"></param>
        /// <returns></returns>
        public CommRequestLog AddLog(EnumCommRequestLog type, string message, string details)
        {
            // The log entry is only held in memory until the request itself is saved.
            var item = new CommRequestLog(_BusinessCore, this, (short)type);
            item.CreatedOn = DateTime.Now;

            item.Details = details;
            item.Message = message;

            _unsavedLogItems.Add(item);
            return item;
        }
        #endregion

    }
}
