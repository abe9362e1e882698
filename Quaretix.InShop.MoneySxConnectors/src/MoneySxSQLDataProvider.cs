/*
 * Extends the SQL data provider with a connection to one SQL Server database. The connection is
 * built either from a ready connection string or from server, database and login parts. The
 * provider also holds the preference wrapper, mapping lists and shop identifiers that callers read
 * back. Three lazily evaluated flags each probe a database view once per instance and cache
 * whether it answered. Parameters placed in SqlListParameters replace the base class's parameters
 * for every command the provider issues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.Configurations;
using System.Data;
using System.Data.SqlClient;
using Quaretix.InShop.DataConnectors.Engine;
using Quaretix.InShop.MoneySxConnectors.Utils;

namespace Quaretix.InShop.MoneySxConnectors
{
    public class MoneySxSQLDataProvider : SQLDataProvider
    {
        private string _eShopGUID;
        private string _eShopDbName;
        private MoneySxPreferenceWraper _wrapper;

        private List<Mapping> _flagsMapping;
        private List<Mapping> _ownFieldsMapping;

        private List<Mapping> _storeMapping;

        /// <summary>
        /// Null until a caller sets it; while it is null, CommandParameters falls back to the base
        /// class.
        /// </summary>
        private List<SqlParameter> _SqlListParameters = null;
        private Dictionary<string, string> _SqlQueryFormatedData = null;

        /// <summary>
        /// Tri-state caches for the view probes below: null means not yet probed, after which the
        /// true or false answer holds for the rest of this instance's life.
        /// </summary>
        private bool? _PlusConnectorIncluded = null;
        private bool? _UserDataViewIncluded = null;
        private bool? _IsUserGroupViewIncluded = null;

        /// <summary>
        /// With this constructor the wrapper and mapping fields stay null, so PreferenceWrapper,
        /// FlagsMapping and OwnFieldsMapping return null.
        /// </summary>
        public MoneySxSQLDataProvider(string connectionString) : base(connectionString) { }

        /// <summary>
        /// wrapper must not be null, because its SizeByteDBArrayToTempFile is read right after the
        /// engine is set up. Null server, database, user or password values become empty strings in
        /// the connection string.
        /// </summary>
        public MoneySxSQLDataProvider(string dbName, string server, bool WA, string Password, string User, MoneySxPreferenceWraper wrapper, List<Mapping> flagsMapping, List<Mapping> ownFieldsMapping, string TempFilePath)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = server ?? String.Empty;
            builder.InitialCatalog = dbName ?? String.Empty;

            // WA true selects Windows integrated security and ignores User and Password; otherwise
            // the SQL login pair is written into the connection string.
            if (!WA)
            {
                builder.UserID = User ?? String.Empty;
                builder.Password = Password ?? String.Empty;
            }
            else
                builder.IntegratedSecurity = true;

            SetDBEngine(builder.ConnectionString);
            this.SizeByteDBArrayToTempFile = wrapper.SizeByteDBArrayToTempFile;
            this.TempFilePath = TempFilePath;
            this._wrapper = wrapper;
            this._flagsMapping = flagsMapping;
            this._ownFieldsMapping = ownFieldsMapping;
        }

        public string eShopGUID
        {
            get { return this._eShopGUID; }
            set { _eShopGUID = value; }
        }

        public string eShopDbName
        {
            get { return this._eShopDbName; }
            set { _eShopDbName = value; }
        }

        public MoneySxPreferenceWraper PreferenceWrapper
        {
            get
            {
                return this._wrapper;
            }
        }

        public List<Mapping> FlagsMapping
        {
            get
            {
                return this._flagsMapping;
            }
        }


        public List<Mapping> OwnFieldsMapping
        {
            get
            {
                return this._ownFieldsMapping;
            }
        }

        public List<Mapping> StoreMapping 
        {
            get 
            {
                return this._storeMapping;
            }
            set 
            {
                this._storeMapping = value;
            }
        }

        #region Проверка на наличие view и словаря данных для sql

        public bool PlusConnectorIncluded
        {
            get
            {
                // The first read runs a one-row select against the view, and a non-null scalar
                // gives true. An empty view gives false, and so does any exception, such as a
                // missing object or a failed connection. The answer is kept, so a view created
                // later is not seen by this instance.
                if (!_PlusConnectorIncluded.HasValue)
                {
                    try
                    {
                        object res = this.DBEngine.ExecuteScalar(CommandType.Text, "select top (1) * from [CSW_EObchodPlus_Artikl]");
                        if (res != null)
                        {
                            _PlusConnectorIncluded = true;
                        }
                        else
                            _PlusConnectorIncluded = false;
                    }
                    catch
                    {
                        _PlusConnectorIncluded = false;
                    }
                }

                return _PlusConnectorIncluded.Value;
            }
        }

        public bool UserDataViewIncluded
        {
            get
            {
                // Same one-time probe as PlusConnectorIncluded, run against the user data view.
                if (!_UserDataViewIncluded.HasValue)
                {
                    try
                    {
                        object res = this.DBEngine.ExecuteScalar(CommandType.Text, "select top (1) * from [CSW_EObchod_Artikl_UserData]");
                        if (res != null)
                        {
                            _UserDataViewIncluded = true;
                        }
                        else
                            _UserDataViewIncluded = false;
                    }
                    catch
                    {
                        _UserDataViewIncluded = false;
                    }
                }

                return _UserDataViewIncluded.Value;
            }
        }

        public bool IsUserGroupViewIncluded
        {
            get
            {
                // Same one-time probe, run against the customer group view.
                if (!_IsUserGroupViewIncluded.HasValue)
                {
                    try
                    {
                        object res = this.DBEngine.ExecuteScalar(CommandType.Text, "select top (1) * from [CSW_EObchod_Zakaznik_Skupina]");
                        if (res != null)
                        {
                            _IsUserGroupViewIncluded = true;
                        }
                        else
                            _IsUserGroupViewIncluded = false;
                    }
                    catch
                    {
                        _IsUserGroupViewIncluded = false;
                    }
                }

                return _IsUserGroupViewIncluded.Value;
            }
        }

        public List<SqlParameter> SqlListParameters { get => _SqlListParameters; set => _SqlListParameters = value; }
        public Dictionary<string, string> SqlQueryFormatedData { get => _SqlQueryFormatedData; set => _SqlQueryFormatedData = value; }

        /// <summary>
        /// Every command of the provider gets the query parameters (SqlListParameters).
        /// </summary>
        protected override IEnumerable<SqlParameter> CommandParameters()
        {
            // Replaces the base parameters entirely rather than merging with them; setting
            // SqlListParameters back to null restores the base set.
            return _SqlListParameters ?? base.CommandParameters();
        }

        #endregion
    }
}
