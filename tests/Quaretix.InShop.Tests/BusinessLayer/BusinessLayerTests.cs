using System;
using System.Data;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.GDPR;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Tests.Database;
using Xunit;

namespace Quaretix.InShop.Tests.BusinessLayer
{
    public class BusinessLayerTests
    {
        [Fact]
        public void ISObjectBase_IsSavedWithItsISObjectAndFoundByExternalID()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                var country = new Country(core, "XX", 1, false);
                Assert.True(country.IsInserted);
                country.TextCode = "XXE";
                country.Save();

                var loaded = new Country(core, "XX", 1, true);
                Assert.Equal(country.IDCountry, loaded.IDCountry);
                Assert.Equal("XXE", loaded.TextCode);
                Assert.Equal("XX", loaded.UniqueID);
                Assert.Equal(country.IDISObject, loaded.IDISObject);
                Assert.Equal(9, loaded.ISObject.IDISObjectType);
                Assert.Throws<EdbItmNotExists>(() => new Country(core, "YY", 1, true));
                Assert.True(new Country(core, "XX", 2, false).IsInserted);
            }
        }

        [Fact]
        public void Insert_IsRefusedOverTheLicenceLimit()
        {
            BusinessCore core = StandIn.Login();
            using (DBEngine db = core.DBEngineMod)
            {
                object count = db.ExecuteScalar(CommandType.Text, "SELECT count(*) FROM Country");
                core.RegisterMaxCountValidator(typeof(Country), new LimitReached());
                Assert.Throws<EDisabledByRestriction>(() => new Country(core, "XX", 1, false).Save());
                Assert.Equal(count, db.ExecuteScalar(CommandType.Text, "SELECT count(*) FROM Country"));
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
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                object id = core.DBEngineMod.ExecuteScalar(CommandType.Text, "WITH o AS (INSERT INTO ISObject (intIDISObjectType, strExternalID, intIDNest, bitIsDraft)"
                    + " VALUES (4, 'P1', 1, false) RETURNING intIDISObject), b AS (INSERT INTO ProductBase (strCatalogueNumber) VALUES ('ABC-1') RETURNING intIDProductBase)"
                    + " INSERT INTO Product (intIDProductBase, intIDISObject) SELECT intIDProductBase, intIDISObject FROM o, b RETURNING intIDProduct");

                var product = new Product(core, "ABC-1", false);
                Assert.Equal(id, product.IDProduct);
                Assert.Equal("ABC-1", product.CatalogueNumber);
                Assert.Equal("P1", product.UniqueID);
                Assert.Throws<EdbItmNotExists>(() => new Product(core, "ABC-1", true));
            }
        }

        [Fact]
        public void Order_DocumentNumberAndVariableSymbol()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                var order = new Order(core);
                order.GenerateDocumentNumber("OBJ{1}-{2}", 42);
                Assert.Equal("OBJ00042-" + DateTime.Now.ToString("yyyyMMdd"), order.DocumentNumber);
                Assert.Matches("^[0-9]{10}$", OrderPaymentMethod.GenerateVarSymbol());
            }
        }

        [Fact]
        public void Address_AnonymizationReplacesMarkedPersonalData()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                var address = new Address(core);
                address.FirstName = "Jan";
                address.FirmName = "Firma s.r.o.";
                AnonymizeDataProvider.Anonymize(address, EnumMainAuxData.MAIN);
                Assert.NotEqual("Jan", address.FirstName);
                Assert.NotEqual("Firma s.r.o.", address.FirmName);
            }
        }
    }
}
