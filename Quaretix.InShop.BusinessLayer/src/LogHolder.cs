using System;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Objekt implementuje Business Layer pro jednu entitu databáze - identifikační objekt pro logování.
    /// </summary>
    public class LogHolder : BaseBusinessObject, ISaveAsyncBusinessObject
    {
        #region Private fields and properties

        /// <summary>
        /// Atributy objektu jako typovaná datová struktura.
        /// </summary>
        private LogHolderAttributes _Attributes;

        /// <summary>
        /// Sets attributes for clean objects. Must by called from type's constructors!
        /// </summary>
        protected override void CreateAttributes()
        {
            // Attributes are made here, not in a field initializer, because the base constructors
            // call this hook before any load fills them.
            _Attributes = new LogHolderAttributes();
        }

        /// <summary>
        /// Atributy objektu jako typovaná datová struktura.
        /// </summary>
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        #endregion Private fields and properties

        #region Object Constructors

        /// <summary>
        /// Konstruktor pro načítání dle primárního klíče.
        /// </summary>
        /// <param name="inBusinessCore">Business Core.</param>
        /// <param name="PrimaryKey">Primární klíč.</param>
        public LogHolder(BusinessCore inBusinessCore, long PrimaryKey) 
            : base(inBusinessCore, PrimaryKey)
        {
        }

        /// <summary>
        /// Konstruktor pro případ, že je znám primární klíč z DB - typicky načtěný k zobrazení ze zobrazovací vrstvy.
        /// </summary>
        /// <param name="inBusinessCore">Business Core.</param>
        /// <param name="Data">Data objektu.</param>
        /// <param name="Property">Property objektu.</param>
        public LogHolder(BusinessCore inBusinessCore, ObjectData Data, string Property) 
            : base(inBusinessCore, Data, Property) 
        {
        }

        /// <summary>
        /// Konstruktor pro nově vytvářený objekt.
        /// </summary>
        /// <param name="inBusinessCore">Business Core.</param>
        public LogHolder(BusinessCore inBusinessCore) 
            : base(inBusinessCore)
        {
        }

        #endregion Object Constructors

        #region LogHolder Attributes
        /// <summary>
        /// Primární klíč kolekce
        /// </summary>
        public long IDLogHolder
        {
            get { return _Attributes.IDLogHolder; }
        }

        #endregion LogHolder Attributes
        #region ObjectLog Collection
        /// <summary>
        /// Kolekce záznamů do logu
        /// </summary>
        public ObjectLogCollection ObjectLog
        {
            get
            {
                if (_ObjectLog == null)
                    _ObjectLog = new ObjectLogCollectionForLogHolder(_BusinessCore, "ObjectLog", this);
                return _ObjectLog;
            }
        }
        //Kolekce záznamů do logu
        private ObjectLogCollection _ObjectLog;
        #endregion ObjectLog Collection

        #region Utility functions
        /// <summary>
        /// Returns current user name (for logging purposes)
        /// </summary>
        /// <returns>Current user name</returns>
        public static string GetUserName()
        {
            // The Windows identity of the process is used, not the shop user; "NotLoggedIn" is a
            // fallback for when no identity is returned.
            System.Security.Principal.WindowsIdentity user = System.Security.Principal.WindowsIdentity.GetCurrent();
            if (user != null) return user.Name;
            return "NotLoggedIn";
        }

        /// <summary>
        /// Returns current machine name (for logging purposes)
        /// </summary>
        /// <returns></returns>
        public static string GetComputerName()
        {
            return Environment.MachineName;
        }

        /// <summary>
        /// Creates and add new log message
        /// </summary>
        /// <param name="logType">logType of log message</param>
        /// <param name="recordType">Effect of change on the logged object</param>
        /// <param name="sourceType">Log source</param>
        /// <param name="msgCode">Message code</param>
        /// <param name="msgVariables">Message variables separated by ';;' (csv format)</param>
        /// <param name="message">Log message text</param>
        /// <param name="details">Log message details (optional)</param>
        /// <param name="fields">Log message fields separated by ';;' (csv format)</param>

        public void AddNewObjectLog(EnumLogType logType, EnumLogRecordType recordType, EnumLogSourceType sourceType, string msgCode, string msgVariables, string message, string details, string fields, bool replaceUnsaved)
        {
            ObjectLog newLog = new ObjectLog(_BusinessCore, this);
            newLog.LogType = logType;
            // Reads UserSession without checking for null, so a session with its nest must exist
            // even though the server branch below checks for null.
            newLog.IDAccount = _BusinessCore.UserSession.IDAccount;
            newLog.IDNest = _BusinessCore.UserSession.UserNest.IDNest;
            newLog.InExchange = _BusinessCore.ForExchange;
            newLog.RecordType = recordType;
            newLog.SourceType = sourceType;
            newLog.MsgCode = msgCode;
            newLog.MsgVariables = msgVariables;
            newLog.Message = message;
            newLog.Details = details;
            newLog.Fields = fields;
            // Outside server mode the local machine and Windows user are logged; in server mode
            // the defaults are "SERVER" and the session user name.
            if (!_BusinessCore.ServerMode)
            {
                newLog.PCName = GetComputerName();
                newLog.PCUser = GetUserName();
            }
            else
            {
                newLog.PCName = "SERVER";
                if (_BusinessCore.UserSession != null) newLog.PCUser = _BusinessCore.UserSession.UserAccount.Username;
                // A non-empty LogSourcePCName set on the core overrides both name and user, so a
                // server can record the original client.
                if (!string.IsNullOrEmpty(_BusinessCore.LogSourcePCName))
                {
                    newLog.PCName = _BusinessCore.LogSourcePCName;
                    newLog.PCUser = _BusinessCore.LogSourcePCUser;
                }
            }
            // Before adding, drops an unsaved entry that has the same log, record and source
            // types, so repeated calls keep a single pending entry.
            if (replaceUnsaved)
            {
                this.ObjectLog.RemoveUnsavedItem(logType, recordType, sourceType);
            }
            this.ObjectLog.Add(newLog);
        }
        #endregion Utility functions

        #region Save & internal save
        /// <summary>
        /// Save object and its attributes.
        /// </summary>
        /// <param name="CheckVersion">Check version before saving.</param>
        protected override void SaveAttrs(bool CheckVersion)
        {
            base.SaveAttrs(CheckVersion);
            // The holder is saved before its entries so that the entries can refer to its key.
            if (_ObjectLog != null) _ObjectLog.SaveCollection(CheckVersion);
        }

        protected override async System.Threading.Tasks.Task SaveAttrsAsync(bool CheckVersion)
        {
            await base.SaveAttrsAsync(CheckVersion);
            if (_ObjectLog != null) await _ObjectLog.SaveCollectionAsync(CheckVersion);
        }

        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState result = base.GetPropertiesState();
            if (result == EnumSaveState.UNCHANGED)
            {
                // When the holder itself is unchanged, the state comes from its log entries, so
                // new entries alone still cause a save.
                if (_ObjectLog != null) result = _ObjectLog.GetTotalSaveState();
            }
            return result;
        } 
        #endregion Save & internal save

        #region LogHolderAttributes Class
        /// <summary>
        /// Typed data structure for LogHolder attributes.
        /// </summary>
        private class LogHolderAttributes : BaseAttributes
        {
            public override long GetLongPrimaryKey()
            {
                return IDLogHolder;
            }

            public override void SetPrimaryKey(long Value)
            {
                IDLogHolder = Value;
            }

            /// <summary>
            /// Marks the key as long, so the long primary key overrides are used instead of the int
            /// ones.
            /// </summary>
            public override bool IsLongPrimaryKey
            {
                get { return true; }
            }

            #region Atributy

            /// <summary>
            /// Atribut svazaný s property IDLogHolder.
            /// </summary>
            public long IDLogHolder = int.MinValue;

            #endregion Atributy
        }
        #endregion LogHolderAttributes
    }
}
