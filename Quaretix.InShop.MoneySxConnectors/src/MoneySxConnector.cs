using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.Relations;
using Quaretix.InShop.MoneySxConnectors.Utils;

namespace Quaretix.InShop.MoneySxConnectors
{
    /// <summary>
    /// The Money S4/S5 connector: its routes read Money's database (its e-shop views,
    /// CSW_EObchod*) and write into it through the SQL of the channels' bindings, on the
    /// database the bindings' settings name (MoneySxSQLDataProvider; each command gets the
    /// e-shop as @eShopGUID). Its switch Conversion runs its import entity Convert (the records to
    /// pair with the shop's) alone; the conversion reads them node by node (GetXmlReader).
    /// </summary>
    public class MoneySxConnector : DataConnector, IContinuousDataAccessProvider
    {
        private readonly Dictionary<string, Mode> _switches = new Dictionary<string, Mode> { { "Convert", Mode.None } };

        public MoneySxConnector(Configuration configuration, IRelationDatabase relationDatabase, DataStoreInfo dataStore)
            : base(configuration, dataStore, relationDatabase)
        {
            SelectImportEntites(_switches);
        }

        public Mode Conversion
        {
            get { return _switches["Convert"]; }
            set { _switches["Convert"] = value; SelectImportEntites(_switches); }
        }

        public bool ImplementXmlReaderElementOperations
        {
            get { return Conversion != Mode.None; }
        }

        public bool ImplementXmlWriterElementOperations
        {
            get { return false; }
        }

        /// <summary>
        /// The records of the conversion; none in other runs.
        /// </summary>
        public IXmlInshopDocumentReader GetXmlReader()
        {
            if (Conversion == Mode.None) return null;
            MoneySxSQLDataProvider provider = (MoneySxSQLDataProvider)DataProvider;
            return new MoneySxXmlDocumentReader(provider.DBEngine, Configuration.Channels.Import.Binding, provider.SqlListParameters);
        }

        public IXmlInshopDocumentWriter GetXmlWriter()
        {
            return null;
        }

        protected override DataProvider GetDataProvider()
        {
            Binding binding = Configuration.Channels.Import.Binding;
            MoneySxAccess access = new MoneySxAccess(Value(binding, "SQLDB"), Value(binding, "SQLServerName") + "\\" + Value(binding, "SQLInstanceName"),
                !Convert.ToBoolean(Value(binding, "SQLAuthorization")), Value(binding, "SQLPassword"), Value(binding, "SQLID"));
            MoneySxSQLDataProvider provider = new MoneySxSQLDataProvider(access.ConnectionString);
            provider.eShopGUID = Value(binding, "eShopGUID");
            provider.SqlListParameters = new List<SqlParameter> { new SqlParameter("@eShopGUID", provider.eShopGUID ?? String.Empty) };
            provider.SizeByteDBArrayToTempFile = Configuration.GetPreferenceWraper<MoneySxPreferenceWraper>().SizeByteDBArrayToTempFile;
            provider.TempFilePath = Configuration.Channels.Import.Locations.SourceFileLocationFromDB;
            return provider;
        }

        private static string Value(Binding binding, string name)
        {
            Parameter parameter = binding.GetParameterByName(name);
            return parameter == null ? null : parameter.Value;
        }
    }
}
