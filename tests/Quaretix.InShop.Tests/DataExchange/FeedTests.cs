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
            string dir = Path.Combine(Path.GetTempPath(), "inshop-feed-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            BusinessCore core = StandIn.Login();
            FriendlyURLManagerAccessor.FriendlyURLManagerProvider = this;
            try
            {
                using (core.DBEngineMod)
                {
                    // the shop's anonymous account, which exports the feeds; under the root level L1 with a product and
                    // the empty L2
                    core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "INSERT INTO ISObject (intIDISObjectType, strExternalID, intIDNest, datChangedOn)"
                        + " VALUES (1, 'GUEST', 1, now()), (12, 'ROOT', 1, now()), (12, 'L1', 1, now()), (12, 'L2', 1, now()), (4, 'P1', 1, now());"
                        + " INSERT INTO Account (strUsername, bitDisabled, intIDLanguage, intIDCurrency, intIDPriceList, intIDISObject)"
                        + " SELECT 'GUEST', false, 1, 1, 1, intIDISObject FROM ISObject WHERE strExternalID = 'GUEST';"
                        + " INSERT INTO Level (intIDISObject, intType) SELECT intIDISObject, 1 FROM ISObject WHERE strExternalID = 'ROOT';"
                        + " INSERT INTO Level (intIDISObject, intType, intIDParentLevel) SELECT intIDISObject, 1, currval('level_intidlevel_seq') FROM ISObject WHERE strExternalID IN ('L1', 'L2');"
                        + " INSERT INTO LevelLangAttrs (intIDLevel, intIDLanguage, strName) SELECT l.intIDLevel, 1, 'Kategorie ' || o.strExternalID FROM Level l JOIN ISObject o ON o.intIDISObject = l.intIDISObject;"
                        + " INSERT INTO Product (intIDISObject) SELECT intIDISObject FROM ISObject WHERE strExternalID = 'P1';"
                        + " INSERT INTO Inlevels (intIDLevel, intIDProduct) SELECT l.intIDLevel, currval('product_intidproduct_seq') FROM Level l JOIN ISObject o ON o.intIDISObject = l.intIDISObject WHERE o.strExternalID = 'L1'");                    File.WriteAllText(Path.Combine(dir, "ses.xml"), "<items><item Name=\"levels\" ObjectType=\"level\" ExportTemplate=\"levels.xml\" TransformTemplate=\"levels.xslt\""
                        + " OutputFile=\"levels.txt\" LangCode=\"CS\" CurrencyCode=\"CZK\" Domain=\"shop.test\" /></items>");
                    File.WriteAllText(Path.Combine(dir, "levels.xml"), "<EXPORT><LEVEL ISObjectType=\"LEVEL\"><Name /></LEVEL></EXPORT>");
                    File.WriteAllText(Path.Combine(dir, "levels.xslt"), "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'>"
                        + "<xsl:output method='text'/><xsl:template match='/'><xsl:for-each select='//LEVEL'><xsl:value-of select='@UniqueID'/>=<xsl:value-of select='NAME'/>;</xsl:for-each></xsl:template></xsl:stylesheet>");
                    string robots = Directory.CreateDirectory(Path.Combine(dir, "robots")).FullName;

                    SearchEngineSettings settings = new SearchEngineSettings(dir, robots);
                    EnumFinishState result = settings.ExportXml(core, true);

                    Assert.True(result == EnumFinishState.SUCCESS, result + " " + settings.LastException);
                    Assert.Equal("L1=Kategorie L1;", File.ReadAllText(Path.Combine(robots, "levels.txt")));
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
