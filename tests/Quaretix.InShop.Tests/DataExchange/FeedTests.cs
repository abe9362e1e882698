using System;
using System.Data;
using System.IO;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.DataExchange.SearchEngines;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Tests.Database;
using Xunit;

namespace Quaretix.InShop.Tests.DataExchange
{
    /// <summary>
    /// The search engines' feeds (SearchEngineSettings.ExportXml) from the catalogue of the stand-in. The
    /// feeds run in the web shop, which hands in its friendly URL manager; here the test is that host, its
    /// shop on one domain without friendly URLs.
    /// </summary>
    public class FeedTests : IFriendlyURLManagerProvider, IFriendlyURLManager
    {
        public IFriendlyURLManager Current => this;
        public bool Enabled => false;
        public bool IsCategoryInProductUrl => false;
        public string GetTargetDomain() => "shop.test";
        public string GetTargetDomain(string url) => string.Empty;
        public bool IsRequiredHTTPS(string domain) => false;
        public void GenerateAutoFriendlyNames(BaseBusinessObject langAttrs) { }

        public bool CreateFriendlyURLForObject(BaseBusinessObject obj, bool absolute, object language, object currency, object parameters,
            bool secure, string domain, bool preview, out string url)
        {
            url = null;
            return false;
        }

        [Fact]
        public void ExportXml_WritesTheFeedOfTheCatalogueThroughItsTemplates()
        {
            Assert.Equal("L1=Kategorie L1 http://shop.test/scripts/shop.aspx;", ExportFeed("level", "<EXPORT><LEVEL ISObjectType=\"LEVEL\"><Name /><Url /></LEVEL></EXPORT>",
                "<xsl:for-each select='//LEVEL'><xsl:value-of select='concat(@UniqueID, \"=\", NAME, \" \", substring-before(URL, \"?\"))'/>;</xsl:for-each>"));
        }

        [Fact]
        public void ExportXml_WritesTheProductFeed()
        {
            Assert.Equal("P1 Výrobek 1 100 http://shop.test/scripts/shop.aspx;", ExportFeed("product", "<EXPORT><PRODUCTFORSEARCH><Product><Name /></Product><Url /><RoundedCustomerPriceWithVat /></PRODUCTFORSEARCH></EXPORT>",
                "<xsl:for-each select='//SELECTEDPRODUCT'><xsl:value-of select='concat(PRODUCT/@UniqueID, \" \", PRODUCT/NAME, \" \", ROUNDEDCUSTOMERPRICEWITHVAT, \" \", substring-before(URL, \"?\"))'/>;</xsl:for-each>"));
        }

        /// <summary>
        /// An unforced export, as the shop's server starts it: the first writes the feed, the next skips it while
        /// nothing changed, after a product's change it takes that product alone into the feed's data, and a product
        /// deleted as the products module deletes it is taken out of the feed's data as deleted.
        /// </summary>
        [Fact]
        public void ExportXml_UnforcedTakesOnlyWhatChangedSinceTheLastOne()
        {
            Assert.Equal("P1=8590000000017;P3=;P4=;", ExportFeed("product", "<EXPORT><PRODUCTFORSEARCH><IDProduct /><Product><EAN /></Product></PRODUCTFORSEARCH></EXPORT>",
                "<xsl:for-each select='//SELECTEDPRODUCT'><xsl:sort select='PRODUCT/@UniqueID'/><xsl:value-of select='concat(PRODUCT/@UniqueID, \"=\", PRODUCT/EAN)'/>;</xsl:for-each>",
                (core, exportXml, robots) =>
                {
                    // three more products in the level L1 (the change of one of four is exported alone)
                    core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "WITH o AS (INSERT INTO ISObject (intIDISObjectType, strExternalID, intIDNest, datChangedOn)"
                        + " SELECT 4, 'P' || n, 1, now() FROM generate_series(2, 4) n RETURNING intIDISObject),"
                        + " p AS (INSERT INTO Product (intIDProductBase, bitForbidden, intIDISObject) SELECT currval('productbase_intidproductbase_seq'), false, intIDISObject FROM o RETURNING intIDProduct)"
                        + " INSERT INTO Inlevels (intIDLevel, intIDProduct) SELECT i.intIDLevel, p.intIDProduct FROM p, Inlevels i");
                    Assert.Equal(EnumFinishState.SUCCESS, exportXml());
                    File.Delete(Path.Combine(robots, "feed.txt"));
                    Assert.Equal(EnumFinishState.SKIPPED, exportXml());
                    Assert.False(File.Exists(Path.Combine(robots, "feed.txt")));

                    Product product = new Product(core, "P1", 1, true);
                    product.PrepareForUpdate();
                    product.EAN = "8590000000017";
                    product.Save();
                    Assert.Equal(EnumFinishState.SUCCESS, exportXml());
                    Assert.Contains("<Data key=\"DifExportedCount\" value=\"1\" />", File.ReadAllText(Path.Combine(robots, "_lastStatus.xml")));

                    Product deleted = new Product(core, "P2", 1, true);
                    deleted.SignedAsDeleted(false);
                    deleted.Save();
                    EnumFinishState result = exportXml();
                    Assert.Contains("<Data key=\"DifExportedCount\" value=\"0\" />", File.ReadAllText(Path.Combine(robots, "_lastStatus.xml")));
                    return result;
                }));
        }

        /// <summary>
        /// Exports one forced feed of the given object type through its export template and the transformation of
        /// its XML (the XSLT template's body) from the stand-in's catalogue: under the seeded root level L1 with the
        /// product P1 (its name, a price of 100 in the default price list) and the empty L2. The feed's output file.
        /// Given export, it runs the unforced exports instead (each on settings read anew) and returns the last one's result.
        /// </summary>
        string ExportFeed(string objectType, string exportTemplate, string transformation,
            Func<BusinessCore, Func<EnumFinishState>, string, EnumFinishState> export = null)
        {
            string dir = Path.Combine(Path.GetTempPath(), "inshop-feed-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            BusinessCore core = StandIn.Login();
            FriendlyURLManagerAccessor.FriendlyURLManagerProvider = this;
            try
            {
                using (core.DBEngineMod)
                {
                    // the shop's anonymous account, which exports the feeds
                    core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "INSERT INTO ISObject (intIDISObjectType, strExternalID, intIDNest, datChangedOn)"
                        + " VALUES (1, 'GUEST', 1, now()), (12, 'L1', 1, now()), (12, 'L2', 1, now()), (4, 'P1', 1, now());"
                        + " INSERT INTO Account (strUsername, bitDisabled, intIDLanguage, intIDCurrency, intIDPriceList, intIDISObject)"
                        + " SELECT 'GUEST', false, 1, 1, 1, intIDISObject FROM ISObject WHERE strExternalID = 'GUEST';"
                        + " INSERT INTO Level (intIDISObject, intType, intIDParentLevel) SELECT intIDISObject, 1, (SELECT intIDLevel FROM Level WHERE intIDParentLevel IS NULL)"
                        + " FROM ISObject WHERE strExternalID IN ('L1', 'L2');"
                        + " INSERT INTO LevelLangAttrs (intIDLevel, intIDLanguage, strName) SELECT l.intIDLevel, 1, 'Kategorie ' || o.strExternalID FROM Level l JOIN ISObject o ON o.intIDISObject = l.intIDISObject;"
                        + " INSERT INTO ProductBase (strCatalogueNumber) VALUES ('P-1');"
                        + " INSERT INTO ProductBaseLangAttrs (intIDProductBase, intIDLanguage, strName) VALUES (currval('productbase_intidproductbase_seq'), 1, 'Výrobek 1');"
                        + " INSERT INTO Product (intIDProductBase, bitForbidden, intIDISObject) SELECT currval('productbase_intidproductbase_seq'), false, intIDISObject FROM ISObject WHERE strExternalID = 'P1';"
                        + " INSERT INTO Price (intIDProduct, intIDCurrency, intIDPriceList, numValue) VALUES (currval('product_intidproduct_seq'), 1, 1, 100);"
                        + " INSERT INTO Inlevels (intIDLevel, intIDProduct) SELECT l.intIDLevel, currval('product_intidproduct_seq') FROM Level l JOIN ISObject o ON o.intIDISObject = l.intIDISObject WHERE o.strExternalID = 'L1'");
                    File.WriteAllText(Path.Combine(dir, "ses.xml"), "<items><item Name=\"feed\" ObjectType=\"" + objectType + "\" ExportTemplate=\"feed.xml\" TransformTemplate=\"feed.xslt\""
                        + " OutputFile=\"feed.txt\" LangCode=\"CS\" CurrencyCode=\"CZK\" Domain=\"shop.test\" /></items>");
                    File.WriteAllText(Path.Combine(dir, "feed.xml"), exportTemplate);
                    File.WriteAllText(Path.Combine(dir, "feed.xslt"), "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'>"
                        + "<xsl:output method='text'/><xsl:template match='/'>" + transformation + "</xsl:template></xsl:stylesheet>");
                    string robots = Directory.CreateDirectory(Path.Combine(dir, "robots")).FullName;

                    SearchEngineSettings settings = new SearchEngineSettings(dir, robots);
                    // an unforced export as the shop's server starts one, on settings read anew
                    EnumFinishState result = export == null ? settings.ExportXml(core, true)
                        : export(core, () => new SearchEngineSettings(dir, robots).ExportXml(core), robots);

                    Assert.True(result == EnumFinishState.SUCCESS, result + " " + settings.LastException);
                    return File.ReadAllText(Path.Combine(robots, "feed.txt"));
                }
            }
            finally
            {
                FriendlyURLManagerAccessor.FriendlyURLManagerProvider = null;
                Directory.Delete(dir, true);
            }
        }
    }
}
