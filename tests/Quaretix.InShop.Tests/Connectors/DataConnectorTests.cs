using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Xsl;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.DataTransformLayer;
using Quaretix.InShop.DataConnectors.Engine;
using Quaretix.InShop.Tests.Database;
using Xunit;

namespace Quaretix.InShop.Tests.Connectors
{
    /// <summary>
    /// A connector's run over its configuration file: the SQL data provider on the database
    /// stand-in and the XSLT routes.
    /// </summary>
    public class DataConnectorTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no dashes, so the name is safe to use as a
        /// folder name.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "connector-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Returns one SQLDataProvider instance for every GetDataProvider call. Because it is
        /// exposed as a field, a test can reach the DBEngine the connector writes through, as the
        /// export test does when it creates its temp table.
        /// </summary>
        private class SqlConnector : DataConnector
        {
            public readonly SQLDataProvider Provider = new SQLDataProvider(StandIn.ConnectionString);

            public SqlConnector(string configurationPath) : base(configurationPath, null, null) { }

            protected override DataProvider GetDataProvider()
            {
                return Provider;
            }
        }

        /// <summary>
        /// The connector builds this listener itself from the type name in the configuration, so
        /// the test never holds the instance. The count therefore lives in a static field and must
        /// be reset before each run.
        /// </summary>
        public class TransformCounter : ITransformListener
        {
            public static int Transformed;

            public void BeforeTransformHandler(object sender, TransformEventArgs e) { }

            public void AfterTransformHandler(object sender, TransformEventArgs e)
            {
                Transformed++;
            }

            public void XsltMessageEncounteredHandler(object sender, XsltMessageEncounteredEventArgs e) { }
        }

        /// <summary>
        /// The stylesheet turns each /records/record into a product record. Its code becomes the
        /// externalID attribute and its name is copied into a name child element.
        /// </summary>
        public DataConnectorTests()
        {
            Directory.CreateDirectory(Path.Combine(_dir, "source"));
            File.WriteAllText(Path.Combine(_dir, "products.xslt"),
                "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'>" +
                "<xsl:template match='/records'><records><xsl:for-each select='record'>" +
                "<record type='product' externalID='{code}'><name><xsl:value-of select='name'/></name></record>" +
                "</xsl:for-each></records></xsl:template></xsl:stylesheet>");
            // Both channels bind the "Products" entity through a parameter of that name: a SELECT
            // for import and an INSERT taking @externalID and @name for export. The SELECT's ORDER
            // BY 1 fixes the row order as P1 then P2, which the import test asserts.
            File.WriteAllText(Path.Combine(_dir, "connector.config.xml"),
                "<configuration><channels>" +
                "<import><binding><parameter name='Products' value=\"SELECT 'P1' AS code, 'Chair' AS name UNION ALL SELECT 'P2', 'Table' ORDER BY 1\"/></binding>" +
                Locations() + Entity("All") + "</import>" +
                "<export><binding><parameter name='Products' value='INSERT INTO exported (code, name) VALUES (@externalID, @name)'/></binding>" +
                Locations() + Entity("All") + "</export>" +
                "</channels></configuration>");
        }

        /// <summary>
        /// Source files go in _dir/source and results in _dir/target. Stylesheets are read from
        /// _dir itself, where products.xslt is written.
        /// </summary>
        private string Locations()
        {
            return string.Format("<locations SourceDataLocation='{0}' TargetDataLocation='{1}' StylesheetLocation='{2}'/>",
                Path.Combine(_dir, "source"), Path.Combine(_dir, "target"), _dir);
        }

        /// <summary>
        /// The element name "entites" stands as written. The mode text ends up as the connector's
        /// Mode, so "All" is read back as Mode.All. The route reads and writes a file named
        /// products.xml, in the source and target folders respectively.
        /// </summary>
        private static string Entity(string mode)
        {
            return "<entites><entity name='Products' mode='" + mode + "'><transform id='products'>" +
                "<route name='products' source='products.xml' stylesheet='products.xslt' target='products.xml'/></transform></entity></entites>";
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void ExecuteImport_SelectsTransformsAndReportsTheRecords()
        {
            var connector = new SqlConnector(Path.Combine(_dir, "connector.config.xml"));
            var completed = new List<ExecutedCompletedEventArgs>();
            var failed = new List<ExecutedFailEventArgs>();
            connector.ExecuteCompleted += (s, e) => completed.Add(e);
            connector.ExecuteFailed += (s, e) => failed.Add(e);

            connector.ExecuteImport();

            Assert.Empty(failed);
            ExecutedCompletedEventArgs end = completed.Last();
            Assert.Equal(ActionsIdentifier.Import, end.ActionIdentifier);
            Assert.True(end.IsExecuteCompleted);
            Assert.Equal(States.Success, end.State);
            Assert.Equal(Mode.All, connector.ImportProduct);
            // Transfer records are keyed by "product", the type attribute the stylesheet writes
            // onto each record.
            Assert.Equal(new[] { "P1", "P2" }, end.ExchangeEntites.Single().Transfers.Single().TransferRecords["product"].Select(r => r.ExternalID));
            var target = new XmlDocument();
            target.Load(Path.Combine(_dir, "target", "products.xml"));
            Assert.Equal("Table", target.SelectSingleNode("/records/record[@externalID='P2']/name").InnerText);
        }

        [Fact]
        public void ExecuteImport_SecondRunOnTheSameConnectorReportsOnlyItsOwnCompletion()
        {
            var connector = new SqlConnector(Path.Combine(_dir, "connector.config.xml"));
            int imports = 0;
            connector.ExecuteCompleted += (s, e) => { if (e.ActionIdentifier == ActionsIdentifier.Import) imports++; };

            connector.ExecuteImport();
            connector.ExecuteImport();

            // Two runs on one connector give exactly two Import completions, so one run raises
            // one, not a repeat of the earlier run's.
            Assert.Equal(2, imports);
        }

        [Fact]
        public void ExecuteImport_RegistersTheConfiguredTransformListener()
        {
            string path = Path.Combine(_dir, "connector.config.xml");
            // The nested class's type name uses '+', followed by the assembly name, so the
            // connector can load it from the runtime/transform/listener element.
            File.WriteAllText(path, File.ReadAllText(path).Replace("</channels>", "</channels><runtime><transform>" +
                "<listener type='Quaretix.InShop.Tests.Connectors.DataConnectorTests+TransformCounter, Quaretix.InShop.Tests'/></transform></runtime>"));
            TransformCounter.Transformed = 0;

            new SqlConnector(path).ExecuteImport();

            // The configuration has one entity with one route, so a single import calls
            // AfterTransformHandler once.
            Assert.Equal(1, TransformCounter.Transformed);
        }

        [Fact]
        public void ExecuteExport_TransformsAndUpdatesTheDatabase_ListenerCanCancel()
        {
            File.WriteAllText(Path.Combine(_dir, "source", "products.xml"),
                "<records><record><code>P7</code><name>Lamp</name></record></records>");
            var connector = new SqlConnector(Path.Combine(_dir, "connector.config.xml"));
            // A TEMP table lasts only for its database session, so it is created through the same
            // provider the export then inserts with.
            connector.Provider.DBEngine.ExecuteNonQuery(CommandType.Text, "CREATE TEMP TABLE exported (code text, name text)");
            var completed = new List<ExecutedCompletedEventArgs>();
            connector.ExecuteCompleted += (s, e) => completed.Add(e);

            connector.ExecuteExport();

            Assert.Equal(ActionsIdentifier.Export, completed.Last().ActionIdentifier);
            Assert.Equal(States.Success, completed.Last().State);
            Assert.Equal("Lamp", connector.Provider.DBEngine.ExecuteScalar(CommandType.Text, "SELECT name FROM exported WHERE code = 'P7'"));

            var cancelled = new SqlConnector(Path.Combine(_dir, "connector.config.xml"));
            var failed = new List<ExecutedFailEventArgs>();
            // Only the TransformData step is cancelled, so the export fails at that step with an
            // ExecutedStornoException, and no Export success is reported.
            cancelled.ExecuteBegin += (s, e) => e.CancelRequired = e.ActionIdentifier == ActionsIdentifier.TransformData;
            cancelled.ExecuteFailed += (s, e) => failed.Add(e);
            cancelled.ExecuteExport();
            Assert.IsType<Quaretix.InShop.DataConnectors.Exceptions.ExecutedStornoException>(failed.Single().Exception);
            Assert.Equal(ActionsIdentifier.TransformData, failed.Single().ActionIdentifier);
        }
    }
}
