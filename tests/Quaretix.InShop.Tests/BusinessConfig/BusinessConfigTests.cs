/*
 * Builds BusinessLayerConfig from the XML folder BusinessConfig/Config under the test output and
 * checks what it derives for the COUNTRY object and COUNTRYCOLLECTION. That covers the item type,
 * table and identity taken from the classes, column lookup by property name, generated SQL, the
 * collection's link to its item config, and constraint lookup. It also checks the EConfigMissing
 * errors for an object with no class and for an application version the config refuses.
 * DynSqlTests loads the same folder through ConfigDir.
 */
using System;
using System.IO;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.Misc.Exceptions;
using Xunit;

namespace Quaretix.InShop.Tests.BusinessConfig
{
    public class BusinessConfigTests
    {
        /// <summary>
        /// This path is shared with DynSqlTests, so both classes read the same configuration files.
        /// </summary>
        internal static readonly string ConfigDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BusinessConfig", "Config");

        [Fact]
        public void Load_ObjectAndCollectionTakeTheirDefaultsFromTheClasses()
        {
            BusinessLayerConfig config = new BusinessLayerConfig(ConfigDir);
            BusinessObjectConfig country = (BusinessObjectConfig)config.BusinessObjects["COUNTRY"];

            Assert.Equal(typeof(Country).FullName, country.ItemType);
            Assert.Equal("Country", country.SqlTable);
            Assert.Equal("intIDCountry", country.GetIdentityName());
            // The lookup by lowercase name "textcode" and by property name "Disabled" both land on
            // the prefixed SQL columns.
            Assert.Equal("strTextCode", country.FindLowercaseColumn("textcode").Name);
            Assert.Equal("bitDisabled", country.FindColumn("Disabled").Name);
            Assert.Equal("Currency", country.FindColumn("IDCurrency").AssocPropertyByForeignKey);
            Assert.Equal("SELECT * FROM Country WHERE intIDCountry=@intIDCountry", country.FindProcedureByType("query").SqlName);
            string insert = country.FindProcedureByType("CreateObject").SqlName;
            // The generated insert takes strTextCode as a parameter but leaves out the identity,
            // which it gets back through RETURNING.
            Assert.StartsWith("INSERT INTO Country (", insert);
            Assert.Contains("@strTextCode", insert);
            Assert.DoesNotContain("@intIDCountry", insert);
            Assert.EndsWith(" RETURNING intIDCountry", insert);
            Assert.EndsWith(" WHERE intIDCountry=@intIDCountry", country.FindProcedureByType("UpdateObject").SqlName);

            BusinessCollectionConfig countries = (BusinessCollectionConfig)config.Collections["COUNTRYCOLLECTION"];
            Assert.Equal(typeof(Country).FullName, countries.SubItem);
            // The collection holds the very object config loaded for COUNTRY, not a copy with
            // equal values.
            Assert.Same(country, countries.SubItemConfig);
            Assert.Equal("c", countries.GetSqlQuery("countriesbycode").MappedTables[0].Prefix);
            Assert.NotNull(config.GetConstraint("textcode"));
            // An unknown constraint gives null rather than throwing.
            Assert.Null(config.GetConstraint("NoSuchConstraint"));
        }

        [Fact]
        public void Load_UnknownClassOrNewerApplication_Throws()
        {
            string dir = Path.Combine(Path.GetTempPath(), "cfg-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                // One file naming an object with no matching class is enough to make the whole
                // load fail.
                File.WriteAllText(Path.Combine(dir, "a.xml"), "<BusinessConfig><Object name='NoSuchObject' /></BusinessConfig>");
                Assert.Throws<EConfigMissing>(() => new BusinessLayerConfig(dir));
            }
            finally
            {
                // The finally block removes the temp folder even when the load does not throw as
                // expected.
                Directory.Delete(dir, true);
            }
            BusinessLayerConfig config = new BusinessLayerConfig(ConfigDir);
            // Version 1.0.5 passes without an exception, while 2.1 is refused with EConfigMissing.
            config.CheckVersion(new Version(1, 0, 5));
            Assert.Throws<EConfigMissing>(() => config.CheckVersion(new Version(2, 1)));
        }
    }
}
