/*
 * Holds the Money S4/S5 connector's settings while they are edited. The constructor reads the SQL
 * server, login, database, shop and export schema values from the export channel binding into
 * fields, and the setters change only those fields. PrepareToSave later copies the fields back
 * onto both the export and the import bindings. Valid and IsConnected check the values, and Valid
 * also calls MoneySxAccess.DBIsMoneySx with them and checks the preference wrapper's optional
 * keys. GetDirectAccess hands the same connection values to a new MoneySxAccess, and each hand-off
 * passes the negated SQLAuthorization as the Windows-authentication flag.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.MoneySxConnectors.Utils;

namespace Quaretix.InShop.MoneySxConnectors
{
    public class MoneySxSetuper : BaseSetuper
    {
        /// <summary>
        /// Assigned only in the constructor from the configuration and exposed without a setter, so
        /// Valid checks the wrapper loaded at construction.
        /// </summary>
        private MoneySxPreferenceWraper _preferenceWraper;

        private string _SQLCompanyName;

        private string _serverName;
        private string _instanceName;
        private bool _isLocal;
        private bool _isSQLAuthorization;
        private string _SQLID;
        private string _SQLPassword;
        private string _SQLDB;

        private string _eShopGUID;
        private string _eShopName;

        private string _ExportUserID;
        private string _ExportSchemaKodCustommer;
        private string _ExportSchemaKodOrder;

        /// <summary>
        /// Holds every SQLAccess parameter of the export binding as it was loaded;
        /// SQLAccessCommands wraps this list.
        /// </summary>
        private List<SQLAccess> _SQLAccess;

        public MoneySxSetuper(string configurationPath)
            : base(configurationPath)
        {
            // Values come from the export binding alone; the import binding is only ever written,
            // in PrepareToSave. The result of each name lookup is dereferenced directly through
            // .Value.
            this.SQLCompanyName = this.Configuration.Channels.Export.Binding.Address;
            this.SQLServerName = this.Configuration.Channels.Export.Binding.GetParameterByName("SQLServerName").Value;
            this.SQLInstanceName = this.Configuration.Channels.Export.Binding.GetParameterByName("SQLInstanceName").Value;
            // Convert.ToBoolean accepts "True" or "false" in any letter case and turns a null
            // string into false. Any other text throws FormatException.
            this.SQLLocalAtribute = Convert.ToBoolean(this.Configuration.Channels.Export.Binding.GetParameterByName("SQLLocalAtribute").Value);
            this.SQLAuthorization = Convert.ToBoolean(this.Configuration.Channels.Export.Binding.GetParameterByName("SQLAuthorization").Value);
            this.SQLID = this.Configuration.Channels.Export.Binding.GetParameterByName("SQLID").Value;
            this.SQLPassword = this.Configuration.Channels.Export.Binding.GetParameterByName("SQLPassword").Value;
            this.SQLDB = this.Configuration.Channels.Export.Binding.GetParameterByName("SQLDB").Value;

            this.eShopGUID = this.Configuration.Channels.Export.Binding.GetParameterByName("eShopGUID").Value;
            this.eShopName = this.Configuration.Channels.Export.Binding.GetParameterByName("eShopName").Value;

            this.ExportUserID = this.Configuration.Channels.Export.Binding.GetParameterByName("ExportUserID").Value;
            this.ExportSchemaKodCustommer = this.Configuration.Channels.Export.Binding.GetParameterByName("ExportSchemaKodCustommer").Value;
            this.ExportSchemaKodOrder = this.Configuration.Channels.Export.Binding.GetParameterByName("ExportSchemaKodOrder").Value;

            // The constructor loads ExportUserID, ExportSchemaKodCustommer and
            // ExportSchemaKodOrder from the export binding. Valid reports them as missing when
            // they are empty.
            this._SQLAccess = this.Configuration.Channels.Export.Binding.GetParameterByType<SQLAccess>();

            this._preferenceWraper = this.Configuration.GetPreferenceWraper<MoneySxPreferenceWraper>();

        }

        public string SQLCompanyName 
        {
            get { return this._SQLCompanyName; }
            set { this._SQLCompanyName = value; }
        }

        public string SQLServerName
        {
            get { return this._serverName; }
            set { this._serverName = value; }
        }

        public string SQLInstanceName
        {
            get { return this._instanceName; }
            set { this._instanceName = value; }
        }

        /// <summary>
        /// Joins server and instance with a backslash, so server "srv" and instance "MONEY" give
        /// srv\MONEY. Valid and GetDirectAccess pass this value, not SQLServerName, as the server.
        /// </summary>
        public string SQLFullName
        {
            get
            {
                return this._serverName + "\\" + this._instanceName;
            }
        }

        public bool SQLLocalAtribute
        {
            get { return this._isLocal; }
            set { this._isLocal = value; }
        }

        public bool SQLAuthorization
        {
            get { return this._isSQLAuthorization; }
            set { this._isSQLAuthorization = value; }
        }

        public string SQLID
        {
            get { return this._SQLID; }
            set { this._SQLID = value; }
        }
        public string SQLPassword
        {
            get { return this._SQLPassword; }
            set { this._SQLPassword = value; }
        }

        public string SQLDB
        {
            get { return this._SQLDB; }
            set { this._SQLDB = value; }
        }

        public string eShopGUID
        {
            get { return this._eShopGUID; }
            set { this._eShopGUID = value; }
        }
        public string eShopName
        {
            get { return this._eShopName; }
            set { this._eShopName = value; }
        }

        public string ExportUserID
        {
            get { return this._ExportUserID; }
            set { this._ExportUserID = value; }
        }

        public string ExportSchemaKodCustommer 
        {
            get { return this._ExportSchemaKodCustommer; }
            set { this._ExportSchemaKodCustommer = value; }
        }

        public string ExportSchemaKodOrder
        {
            get { return this._ExportSchemaKodOrder; }
            set { this._ExportSchemaKodOrder = value; }
        }

        public MoneySxPreferenceWraper PreferenceWraper
        {
            get { return this._preferenceWraper; }
        }

        /// <summary>
        /// Each read builds a new MoneySxSQLAccessCommands over the same _SQLAccess list, so two
        /// reads give two distinct objects.
        /// </summary>
        public MoneySxSQLAccessCommands SQLAccessCommands
        {
            get
            {
                return new MoneySxSQLAccessCommands(this._SQLAccess);
            }
        }

        /// <summary>
        /// Kept in the MetadataSupported metadata entry of the export binding rather than in a
        /// field, so reads and writes go straight through. PrepareToSave does not touch it, and it
        /// is not mirrored to the import binding.
        /// </summary>
        public string MoneyLogFile
        {
            get
            {
                return this.Configuration.Channels.Export.Binding.GetMetadata(MetadataTypes.MetadataSupported).Value;
            }
            set
            {
                this.Configuration.Channels.Export.Binding.GetMetadata(MetadataTypes.MetadataSupported).Value = value;
            }
        }

        /// <summary>
        /// Starts from the base result and appends one message per problem in a fixed order:
        /// connection fields, the database check, shop and export settings, the import location,
        /// then each optional preference key that is switched on but blank. No check returns early,
        /// so one call can report several problems.
        /// </summary>
        public override ValidResult Valid()
        {
            ValidResult res = base.Valid();

            if (String.IsNullOrEmpty(this.SQLServerName))
                res.Add("Není nastaven SQLServerName k DB Money S4/S5.");
          
            // The login name and password are required only when SQL authorization is on; with
            // Windows authentication they may stay empty.
            if (this.SQLAuthorization)
            {
                if (String.IsNullOrEmpty(this.SQLID))
                    res.Add("Není nastaveno přihlašovací jméno k DB Money S4/S5.");

                if (String.IsNullOrEmpty(this.SQLPassword))
                    res.Add("Není nastaveno heslo k DB Money S4/S5.");
            }
            
            if (String.IsNullOrEmpty(this.SQLDB))
                res.Add("Není nastaveno jméno DB k Money S4/S5.");

            // The database check runs even when the fields above have already been reported empty,
            // so an empty SQLDB or server can add both a missing-value message and a connection
            // message.
            string dbMessage = String.Empty;
            // Arguments go in this order: database, server\instance, Windows-authentication flag
            // (the negated SQLAuthorization), password, login. GetDirectAccess uses the same
            // order.
            if (!MoneySxAccess.DBIsMoneySx(
                this.SQLDB,
                this.SQLFullName,
                !this.SQLAuthorization,
                this.SQLPassword,
                this.SQLID,
                out dbMessage)
            )
            {
                // The message gets "***" in place of a non-empty password, and an empty password
                // shows as empty, so the reader can still tell whether one was set.
                string maskedPassword = String.IsNullOrEmpty(this.SQLPassword) ? String.Empty : "***";

                // When DBIsMoneySx supplies a dbMessage, it is appended as the error detail;
                // otherwise the message lists only the connection values.
                if (!String.IsNullOrEmpty(dbMessage))
                {
                    res.Add(String.Format("Nelze se připojit k DB MoneyS4/S5(SQLDB:{0}, SQLFullName:{1}, SQLAuthorization:{2}, SQLPassword:{3}, SQLID:{4}). Nastala chyba: {5}",
                        this.SQLDB, 
                        this.SQLFullName, 
                        this.SQLAuthorization,
                        maskedPassword,
                        this.SQLID,
                        dbMessage));
                }
                else
                {
                    res.Add(String.Format("Nelze se připojit k DB MoneyS4/S5(SQLDB:{0}, SQLFullName:{1}, SQLAuthorization:{2}, SQLPassword:{3}, SQLID:{4}).",
                        this.SQLDB,
                        this.SQLFullName,
                        this.SQLAuthorization,
                        maskedPassword,
                        this.SQLID));
                }
            }

            if (String.IsNullOrEmpty(this.eShopGUID))
                res.Add("Není nastaven eShop pro datovou výměnu v DB Money S4/S5.");

            // A non-empty ExportUserID must also parse with Guid.TryParse, which accepts forms
            // with or without hyphens and braces; a failed parse adds its own message.
            if (String.IsNullOrEmpty(this.ExportUserID))
                res.Add("Není nastaveno ID uživatele Money S4/S5 pod jehož účtem bude probíhat datová výměna.");
            else
            {
                Guid userID;
                if (!Guid.TryParse(this.ExportUserID, out userID))
                    res.Add("ID uživatele Money S4/S5 není GUID.");
            }

            if (String.IsNullOrEmpty(this.ExportSchemaKodCustommer))
                res.Add("Není nastaven kód importního schematu Money S4/S5 podle ktereho má Money validovat vstupni xml zákazníků.");

            if (String.IsNullOrEmpty(this.ExportSchemaKodOrder))
                res.Add("Není nastaven kód importního schematu Money S4/S5 podle ktereho má Money validovat vstupni xml objednávek.");

            // ImportLocations comes from the base setuper; only its SourceFileLocationFromDB is
            // required here.
            if (String.IsNullOrEmpty(this.ImportLocations.SourceFileLocationFromDB))
                res.Add("Není nastaven dočasný adresář pro odkládání importovaných souborů z DB Money S4/S5.");

            // Each Use... switch in the checks below makes its paired key or property name
            // mandatory; when a switch is off, a blank value is accepted.
            if (this.PreferenceWraper.UseKatKeyRoot)
            {
                if (String.IsNullOrEmpty(this.PreferenceWraper.KatKeyRoot))
                    res.Add("Není definován klíč hlavní kategorie Money pro přenos kategorií z DB Money S4/S5.");
            }

            if (this.PreferenceWraper.UseProductKeyElectornic)
            {
                if (String.IsNullOrEmpty(this.PreferenceWraper.ProductKeyElectornic))
                    res.Add("Není definován produktový klíč pro elektronické zboží z DB Money S4/S5.");
            }
            
            if (this.PreferenceWraper.UseProductKeyService)
            {
                if (String.IsNullOrEmpty(this.PreferenceWraper.ProductKeyService))
                    res.Add("Není definován produktový klíč pro službu zboží z DB Money S4/S5.");
            }
            
            if (this.PreferenceWraper.UseProductKeySeconhand)
            {
                if (String.IsNullOrEmpty(this.PreferenceWraper.ProductKeySeconhand))
                    res.Add("Není definován produktový klíč pro použité zboží z DB Money S4/S5.");
            }
            
            if (this.PreferenceWraper.UseProductKeyReconditioned) 
            {
                if (String.IsNullOrEmpty(this.PreferenceWraper.ProductKeyReconditioned))
                    res.Add("Není definován produktový klíč pro opravené zboží z DB Money S4/S5.");
            }
            
            if (this.PreferenceWraper.UseProductKeyDamaged)
            {
                if (String.IsNullOrEmpty(this.PreferenceWraper.ProductKeyDamaged))
                    res.Add("Není definován produktový klíč pro poškozené zboží z DB Money S4/S5.");
            }

            if (this.PreferenceWraper.UseMapSizeToPropertyHeight)
            {
                if (String.IsNullOrEmpty(this.PreferenceWraper.MapSizeToPropertyHeight))
                    res.Add("Není definována vlastnost do které se bude přenášet rozměr výška.");
            }

            if (this.PreferenceWraper.UseMapSizeToPropertyWidth)
            {
                if (String.IsNullOrEmpty(this.PreferenceWraper.MapSizeToPropertyWidth))
                    res.Add("Není definována vlastnost do které se bude přenášet rozměr šířka.");
            }

            if (this.PreferenceWraper.UseMapSizeToPropertyLength)
            {
                if (String.IsNullOrEmpty(this.PreferenceWraper.MapSizeToPropertyLength))
                    res.Add("Není definována vlastnost do které se bude přenášet rozměr délka.");
            }

            if (this.PreferenceWraper.UseMapSizeToPropertyWeight)
            {
                if (String.IsNullOrEmpty(this.PreferenceWraper.MapSizeToPropertyWeight))
                    res.Add("Není definována vlastnost do které se bude přenášet váha.");
            }

            if (this.PreferenceWraper.UseAdrKeyCustomer)
            {
                if (String.IsNullOrEmpty(this.PreferenceWraper.AdrKeyCustomer))
                    res.Add("Není definována hodnota adresního klíče identifikující zákazníka v DB Money S4/S5.");
            }

            if (this.PreferenceWraper.UseAdrKeySendNews)
            {
                if (String.IsNullOrEmpty(this.PreferenceWraper.AdrKeySendNews))
                    res.Add("Není definována hodnota adresního klíče příznaku přenášet novinky u zákazníka v DB Money S4/S5.");
            }

            // Exporting unregistered customers needs a customer group. Once a group is set, the
            // wrapper's IsCustomerGroupViewIncluded must also be true, otherwise the view message
            // is added.
            if (this.PreferenceWraper.ExportNotRegCustomerToES)
            {
                if (String.IsNullOrEmpty(this.PreferenceWraper.CustomerGroup))
                    res.Add("Není definována skupina pro export neregistorvaných zákazníků do Money.");
                else if (!String.IsNullOrEmpty(this.PreferenceWraper.CustomerGroup) && !this.PreferenceWraper.IsCustomerGroupViewIncluded)
                    res.Add("V databázi Money není dostupný pohled [CSW_EObchod_Zakaznik_Skupina].");
            }

            return res;
        }

        /// <summary>
        /// Checks only that the server, database and shop GUID are filled in, plus the login pair
        /// under SQL authorization. Unlike Valid, it does not call DBIsMoneySx and does not include
        /// the base checks.
        /// </summary>
        public override bool IsConnected()
        {
            ValidResult res = new ValidResult();

            if (String.IsNullOrEmpty(this.SQLServerName))
                res.Add("Není nastaven SQLServerName k DB Money S4/S5.");

            if (this.SQLAuthorization)
            {
                if (String.IsNullOrEmpty(this.SQLID))
                    res.Add("Není nastaveno přihlašovací jméno k DB Money S4/S5.");

                if (String.IsNullOrEmpty(this.SQLPassword))
                    res.Add("Není nastaveno heslo k DB Money S4/S5.");
            }

            if (String.IsNullOrEmpty(this.SQLDB))
                res.Add("Není nastaveno jméno DB k Money S4/S5.");

            if (String.IsNullOrEmpty(this.eShopGUID))
                res.Add("Není nastaven eShop pro datovou výměnu v DB Money S4/S5.");

            // Returns true only when none of the checks added a message; the messages are not
            // passed to the caller.
            return res.Count == 0;
        }

        /// <summary>
        /// Writes every setting to both the export and the import binding so the two channels hold
        /// the same values. Booleans are stored with ToString as "True" or "False", which the
        /// constructor's Convert.ToBoolean reads back. MoneyLogFile, PreferenceWraper and the
        /// SQLAccess list are not written here.
        /// </summary>
        protected override void PrepareToSave()
        {
            // SQLCompanyName goes into each binding's Address rather than into a named parameter.
            this.Configuration.Channels.Export.Binding.Address = this.SQLCompanyName;
            this.Configuration.Channels.Import.Binding.Address = this.SQLCompanyName;

            this.Configuration.Channels.Export.Binding.GetParameterByName("SQLServerName").Value = this.SQLServerName;
            this.Configuration.Channels.Import.Binding.GetParameterByName("SQLServerName").Value = this.SQLServerName;

            this.Configuration.Channels.Export.Binding.GetParameterByName("SQLInstanceName").Value = this.SQLInstanceName;
            this.Configuration.Channels.Import.Binding.GetParameterByName("SQLInstanceName").Value = this.SQLInstanceName;

            this.Configuration.Channels.Export.Binding.GetParameterByName("SQLLocalAtribute").Value = this.SQLLocalAtribute.ToString();
            this.Configuration.Channels.Import.Binding.GetParameterByName("SQLLocalAtribute").Value = this.SQLLocalAtribute.ToString();

            this.Configuration.Channels.Export.Binding.GetParameterByName("SQLAuthorization").Value = this.SQLAuthorization.ToString();
            this.Configuration.Channels.Import.Binding.GetParameterByName("SQLAuthorization").Value = this.SQLAuthorization.ToString();

            this.Configuration.Channels.Export.Binding.GetParameterByName("SQLID").Value = this.SQLID;
            this.Configuration.Channels.Import.Binding.GetParameterByName("SQLID").Value = this.SQLID;

            this.Configuration.Channels.Export.Binding.GetParameterByName("SQLPassword").Value = this.SQLPassword;
            this.Configuration.Channels.Import.Binding.GetParameterByName("SQLPassword").Value = this.SQLPassword;

            this.Configuration.Channels.Export.Binding.GetParameterByName("SQLDB").Value = this.SQLDB;
            this.Configuration.Channels.Import.Binding.GetParameterByName("SQLDB").Value = this.SQLDB;

            this.Configuration.Channels.Export.Binding.GetParameterByName("eShopGUID").Value = this.eShopGUID;
            this.Configuration.Channels.Import.Binding.GetParameterByName("eShopGUID").Value = this.eShopGUID;

            this.Configuration.Channels.Export.Binding.GetParameterByName("eShopName").Value = this.eShopName;
            this.Configuration.Channels.Import.Binding.GetParameterByName("eShopName").Value = this.eShopName;

            this.Configuration.Channels.Export.Binding.GetParameterByName("ExportUserID").Value = this.ExportUserID;
            this.Configuration.Channels.Import.Binding.GetParameterByName("ExportUserID").Value = this.ExportUserID;

            this.Configuration.Channels.Export.Binding.GetParameterByName("ExportSchemaKodCustommer").Value = this.ExportSchemaKodCustommer;
            this.Configuration.Channels.Import.Binding.GetParameterByName("ExportSchemaKodCustommer").Value = this.ExportSchemaKodCustommer;

            this.Configuration.Channels.Export.Binding.GetParameterByName("ExportSchemaKodOrder").Value = this.ExportSchemaKodOrder;
            this.Configuration.Channels.Import.Binding.GetParameterByName("ExportSchemaKodOrder").Value = this.ExportSchemaKodOrder;
        }

        /// <summary>
        /// Builds a fresh MoneySxAccess from the current field values, not from the saved
        /// configuration, so unsaved edits take effect here.
        /// </summary>
        public override ExternalDataSourceAccess GetDirectAccess()
        {
            return new MoneySxAccess(this.SQLDB, this.SQLFullName, !this.SQLAuthorization, this.SQLPassword, this.SQLID);
        }

    }
}
