using System;
using System.Data;
using System.Linq;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.GDPR;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Modules;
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

        /// <summary>
        /// A tag group loaded by its guid, then loaded by another group's guid: the other group is read.
        /// </summary>
        [Fact]
        public void LoadByGuid_OnAnObjectHoldingAnotherRecord_ReadsTheRequestedOne()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                object other = core.DBEngineMod.ExecuteScalar(CommandType.Text, "SELECT guidGuid FROM TagGroups WHERE strName = 'FRIENDLY_URL'");
                var group = new Quaretix.InShop.LayoutModule.TagGroups(core, new Guid("E3B725FC-3476-4C6D-B6AB-17559C01321C"));
                typeof(BaseBusinessObject).GetMethod("LoadByGuid", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(group, new[] { other });
                Assert.Equal("FRIENDLY_URL", group.Name);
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

        /// <summary>
        /// The full names without the root of a category, then of a category below it: the parent's name leads.
        /// </summary>
        [Fact]
        public void Level_FullNameWithoutTheRoot_StartsWithTheParentCategory()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "INSERT INTO ISObject (intIDISObjectType, strExternalID, intIDNest) VALUES (12, 'C1', 1), (12, 'C2', 1);"
                    + " INSERT INTO Level (intIDISObject, intType, intIDParentLevel) SELECT intIDISObject, 1, (SELECT intIDLevel FROM Level WHERE intIDParentLevel IS NULL) FROM ISObject WHERE strExternalID = 'C1';"
                    + " INSERT INTO Level (intIDISObject, intType, intIDParentLevel) SELECT intIDISObject, 1, currval('level_intidlevel_seq') FROM ISObject WHERE strExternalID = 'C2';"
                    + " INSERT INTO LevelLangAttrs (intIDLevel, intIDLanguage, strName) SELECT l.intIDLevel, 1, 'Kategorie ' || o.strExternalID FROM Level l JOIN ISObject o USING (intIDISObject)"
                    + " WHERE o.strExternalID IN ('C1', 'C2')");

                Assert.Equal("Kategorie C1", new Level(core, "C1", 1, true).GetFullName("|", false));
                Assert.Equal("Kategorie C1|Kategorie C2", new Level(core, "C2", 1, true).GetFullName("|", false));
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

        /// <summary>
        /// A customer's order of two items, numbered by the mask the settings page stores.
        /// </summary>
        [Fact]
        public void Order_IsSavedWithItsItemsStateChangedAndReadBack()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                // the order number's mask as the settings page stores it: "OBJ" and a five-digit counter
                var numbering = new OrderNumberConstructor(new GlobalSettSection(core, "ORDERSETTINGS"));
                numbering.Elements.Clear();
                numbering.Elements.Add(new OrderNumberUserText { Text = "OBJ" });
                numbering.Elements.Add(new OrderNumberOrderNumber { ValueFormat = "00000" });
                numbering.WriteElements();

                Order order = Customers.CreateOrder(core, Customers.Create(core, "zakaznik"));
                Assert.Equal("OBJ00001", order.DocumentNumber);

                // the state changed on the order read again, as its editor does (its personal data's processing reasons follow it)
                core.Cache.Clear();
                Order changed = core.GetOrder(order.IDOrder);
                changed.OrderState = (short)EnumOrderState.ACCEPTED;
                changed.Save();

                core.Cache.Clear();
                Order loaded = core.GetOrder(order.IDOrder);
                Assert.Equal("OBJ00001", loaded.DocumentNumber);
                Assert.Equal((short)EnumOrderState.ACCEPTED, loaded.OrderState);
                Assert.Equal(1, loaded.StateChangeLog.Count);
                Assert.Equal(new[] { 1, 2.0 }, Enumerable.Range(0, loaded.OrderedProducts.Count).Select(i => loaded.OrderedProducts[i].Pieces));
                Assert.Equal(new[] { 300, 363.0 }, new[] { loaded.ItemSumPrice, loaded.ItemSumPriceWithVat });
                Assert.Equal(new[] { 300, 363.0 }, new[] { loaded.MerchantPrice, loaded.MerchantPriceWithVAT });
            }
        }

        /// <summary>
        /// A customer's account with a password: it logs in (as the Designer's start does), a wrong password is refused.
        /// </summary>
        [Fact]
        public void Account_IsCreatedWithAPasswordAndLogsIn()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                Account account = Customers.Create(core, "zakaznik");

                core.LogOut();
                Assert.Throws<EInvalidPassword>(() => core.Login("zakaznik", "heslo-123"));
                Session session = core.Login("zakaznik", "Heslo-123");
                Assert.Equal(account.IDAccount, session.IDAccount);
                Assert.Equal(EnumRole.CUSTOMER, (EnumRole)session.UserAccount.IDRole);
            }
        }

        /// <summary>
        /// A product's action period is set, then its text is emptied, as an import clears it: the end date is cleared.
        /// </summary>
        [Fact]
        public void Product_ActionPeriodClearedByAnEmptyText_HasNoEndDate()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                Product product = core.CreateNewProduct();
                product.PrefillValues();
                product.CatalogueNumber = "AKCE-1";
                product.ActionDiscountValue = 10;
                product.ActionDiscountValidTo = new DateTime(2030, 1, 31);
                Assert.Equal(new DateTime(2030, 1, 31, 23, 59, 59), product.ActionDiscountValidTo);

                product.ActionDiscountValidity = "";
                Assert.Equal(DBEngine.DATETIME_NULL_VALUE, product.ActionDiscountValidTo);
                Assert.Equal("", product.ActionDiscountValidity);
            }
        }

        /// <summary>
        /// A product with its own end price list gets its first end price: it is kept in that list and read back.
        /// </summary>
        [Fact]
        public void Product_EndPriceSetInItsOwnPriceList_IsReadBack()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                Product product = core.CreateNewProduct();
                product.PrefillValues();
                product.CatalogueNumber = "CENA-1";
                product.EndPriceList = core.GetPriceListByExternalID("PRICELIST_DEFAULTACTION");
                product.EndPriceValue = 100;
                product.Save();

                core.Cache.Clear();
                Assert.Equal(100, core.GetProduct("CENA-1").EndPriceValue);
            }
        }

        /// <summary>
        /// The tax ID check's states a name mismatch and a partial address, as the check names them, stay two states.
        /// </summary>
        [Fact]
        public void TaxIDVerificationState_NameMismatchIsNotAPartialAddress()
        {
            Assert.True(Enum.TryParse("NAME_MISMATCH", out EnumTaxIDVerificationState state));
            Assert.NotEqual(EnumTaxIDVerificationState.ADDRESS_PARTIAL, state);
            Assert.Equal("NAME_MISMATCH", state.ToString());
        }

        /// <summary>
        /// A customer with a contact address is anonymised: the personal columns of the account and address change.
        /// </summary>
        [Fact]
        public void Account_AnonymizationChangesThePersonalColumns()
        {
            BusinessCore core = StandIn.Login();
            using (DBEngine db = core.DBEngineMod)
            {
                Account account = Customers.Create(core, "jan.novak@example.cz", "volat po 17. hodine");
                string columns = "SELECT strUsername || '|' || strNote || '|' || strFirstName || '|' || strSurname || '|' || strEmail FROM Account"
                    + " JOIN Subject USING (intIDSubject) JOIN Address ON intIDAddress = intIDContactAddress WHERE intIDAccount = " + account.IDAccount;
                Assert.Equal("jan.novak@example.cz|volat po 17. hodine|Jan|Novák|jan.novak@example.cz", db.ExecuteScalar(CommandType.Text, columns));

                Assert.True(account.Anonymize(EnumMainAuxData.MAIN));
                account.Save();
                // the user name becomes a new GUID, the other marked texts keep their first two letters
                string[] anonymized = ((string)db.ExecuteScalar(CommandType.Text, columns)).Split(new[] { '|' }, 2);
                Assert.True(Guid.TryParse(anonymized[0], out Guid _));
                Assert.Equal("vo|Ja|No|ja", anonymized[1]);
                Assert.Equal("Account is anonymized, original username: jan.novak@example.cz", db.ExecuteScalar(CommandType.Text,
                    "SELECT strMessage FROM LogDataProcessing WHERE intIDPersonalDataHolder = " + account.IDPersonalDataHolder));
            }
        }

        /// <summary>
        /// A delivery method set (special setting) for services only is offered for a cart of services, not of goods.
        /// </summary>
        [Fact]
        public void DeliveryMethod_ForServicesOnly_IsRefusedForACartOfGoods()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                DeliveryMethod method = new DeliveryMethod(core);
                method.UsageWithProductKinds = (short)EnumUsageWithProductKinds.SPECIALSETTING;
                method.AllowedForProductKinds = method.SetProductKindInField(EnumProductKind.SERVICE, 0);

                Assert.True(method.IsEnabledForProductKinds(new[] { EnumProductKind.SERVICE }));
                Assert.False(method.IsEnabledForProductKinds(new[] { EnumProductKind.PRODUCT }));
            }
        }

        /// <summary>
        /// The processing reason kinds limited to orders, then straight to accounts: the loaded accounts' kinds are listed.
        /// </summary>
        [Fact]
        public void ProcessingReasonKinds_TargetTypeChangedToAnother_ListsTheNewType()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                var kinds = new ProcessingReasonKindCollection(core, "AllProcessingReasonKinds");
                kinds.ForTargetType = EnumPersonalDataTargetType.ORDER;
                kinds.ForTargetType = EnumPersonalDataTargetType.ACCOUNT;
                Assert.Equal(11, kinds.Count);
            }
        }

        /// <summary>
        /// A save whose connection cannot be opened fails, and so does the next one: it is not shown as done.
        /// </summary>
        [Fact]
        public void Save_WhenTheConnectionCannotBeOpened_FailsEachTime()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                var offline = new BusinessCore(new DBEngine(StandIn.ConnectionString + ";Port=1"), core.LogModule, core.Cache, core.ConfigTable, core.Config);
                var value = new PropertyNumericValue(offline, 1.5);

                Assert.ThrowsAny<System.Data.Common.DbException>(() => value.Save());
                Assert.ThrowsAny<System.Data.Common.DbException>(() => value.Save());
            }
        }
    }
}
