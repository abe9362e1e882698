using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.GDPR;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Tests.Database;
using Xunit;

namespace Quaretix.InShop.Tests.BusinessLayer
{
    public class BusinessLayerTests
    {
        /// <summary>
        /// A core over TEMP tables made from the config's columns, logged in to session 1 of nest 1.
        /// </summary>
        internal static BusinessCore CreateCore(DBEngine db)
        {
            var core = new BusinessCore(db, new LogObject(false, Path.GetTempPath()), new CacheManager("test", null),
                new Hashtable { { "ConfigPath", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BusinessLayer", "Config") } });
            foreach (BusinessObjectConfig cfg in core.Config.BusinessObjects.Values)
                db.ExecuteNonQuery(CommandType.Text, "CREATE TEMP TABLE " + cfg.SqlTable + " (" + string.Join(", ", cfg.MappedColumns.Select(c =>
                    c.Name + " " + (c.IsIdentity ? "serial PRIMARY KEY" : c.Name.StartsWith("int") ? "int" : c.Name.StartsWith("str") ? "text"
                    : c.Name.StartsWith("bit") ? "boolean" : c.Name.StartsWith("dat") ? "timestamp" : c.Name.StartsWith("guid") ? "uuid"
                    : c.Name.StartsWith("big") ? "bigint" : c.Name.StartsWith("blob") ? "bytea" : "float8"))) + ")");
            db.ExecuteNonQuery(CommandType.Text, "INSERT INTO Nest (strTextID) VALUES ('Server'); INSERT INTO Session (intIDAccount, bitActive) VALUES (1, true)");
            core.ConnectSession(1);
            core.UserSession.UserNest = new Nest(core, 1);
            return core;
        }

        [Fact]
        public void ISObjectBase_IsSavedWithItsISObjectAndFoundByExternalID()
        {
            using (var db = StandIn.Open())
            {
                BusinessCore core = CreateCore(db);
                var country = new Country(core, "CZ", 1, false);
                Assert.True(country.IsInserted);
                country.TextCode = "CZE";
                country.Save();

                var loaded = new Country(core, "CZ", 1, true);
                Assert.Equal(country.IDCountry, loaded.IDCountry);
                Assert.Equal("CZE", loaded.TextCode);
                Assert.Equal("CZ", loaded.UniqueID);
                Assert.Equal(country.IDISObject, loaded.IDISObject);
                Assert.Equal(9, loaded.ISObject.IDISObjectType);
                Assert.Throws<EdbItmNotExists>(() => new Country(core, "SK", 1, true));
                Assert.True(new Country(core, "CZ", 2, false).IsInserted);
            }
        }

        [Fact]
        public void Insert_IsRefusedOverTheLicenceLimit()
        {
            using (var db = StandIn.Open())
            {
                BusinessCore core = CreateCore(db);
                core.RegisterMaxCountValidator(typeof(Country), new LimitReached());
                Assert.Throws<EDisabledByRestriction>(() => new Country(core, "CZ", 1, false).Save());
                Assert.Equal(0L, Convert.ToInt64(db.ExecuteScalar(CommandType.Text, "SELECT count(*) FROM Country")));
            }
        }

        private class LimitReached : MaxCountRestrictionValidator
        {
            public LimitReached() : base("MaxCountries") { MaxAllowedCount = 1; OriginalCount = 1; }
            public override void IncAddedCount(BaseBusinessObject obj)
            {
                base.IncAddedCount(obj);
                if (!IsValid()) throw new EDisabledByRestriction("limit");
            }
        }

        [Fact]
        public void Product_IsFoundByCatalogueNumberAndDraftFlag()
        {
            using (var db = StandIn.Open())
            {
                BusinessCore core = CreateCore(db);
                db.ExecuteNonQuery(CommandType.Text, "INSERT INTO ISObject (intIDISObjectType, strExternalID, intIDNest, bitIsDraft) VALUES (4, 'P1', 1, false);"
                    + " INSERT INTO ProductBase (strCatalogueNumber) VALUES ('ABC-1'); INSERT INTO Product (intIDProductBase, intIDISObject) VALUES (1, 1)");

                var product = new Product(core, "ABC-1", false);
                Assert.Equal(1, product.IDProduct);
                Assert.Equal("ABC-1", product.CatalogueNumber);
                Assert.Equal("P1", product.UniqueID);
                Assert.Throws<EdbItmNotExists>(() => new Product(core, "ABC-1", true));
            }
        }

        [Fact]
        public void Order_DocumentNumberAndVariableSymbol()
        {
            using (var db = StandIn.Open())
            {
                var order = new Order(CreateCore(db));
                order.GenerateDocumentNumber("OBJ{1}-{2}", 42);
                Assert.Equal("OBJ00042-" + DateTime.Now.ToString("yyyyMMdd"), order.DocumentNumber);
                Assert.Matches("^[0-9]{10}$", OrderPaymentMethod.GenerateVarSymbol());
            }
        }

        [Fact]
        public void Address_AnonymizationReplacesMarkedPersonalData()
        {
            using (var db = StandIn.Open())
            {
                var address = new Address(CreateCore(db));
                address.FirstName = "Jan";
                address.FirmName = "Firma s.r.o.";
                AnonymizeDataProvider.Anonymize(address, EnumMainAuxData.MAIN);
                Assert.NotEqual("Jan", address.FirstName);
                Assert.NotEqual("Firma s.r.o.", address.FirmName);
            }
        }
    }
}
