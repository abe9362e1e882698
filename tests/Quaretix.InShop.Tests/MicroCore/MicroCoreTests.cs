/*
 * Checks a BusinessCore built over one database session: a CompareParam object is inserted, loaded
 * and updated through its module, and the base module reads a collection in pages and turns a
 * failed statement into a result state. Each test opens its own session, and the temporary table
 * and rows go away with it. CreateCore must run on that session before any module call.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Tests.Database;
using Xunit;

namespace Quaretix.InShop.Tests.MicroCore
{
    public class MicroCoreTests
    {
        /// <summary>
        /// Folder beside the test binaries that CreateCore gives the core under the key ConfigPath;
        /// the named query CompareParams is later fetched through core.Config.
        /// </summary>
        static string ConfigDir => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MicroCore", "Config");

        /// <summary>
        /// A CompareParam table of the engine's session with rows A..E, and a core over it.
        /// </summary>
        static BusinessCore CreateCore(DBEngine db)
        {
            // The table is temporary, so it lives only in this session. Serial numbering starts at
            // 1, so the five seeded rows take IDs 1 to 5.
            db.ExecuteNonQuery(CommandType.Text, "CREATE TEMP TABLE CompareParam (intID serial PRIMARY KEY, strName varchar(100), intPropertyID int, bitIsProperty boolean)");
            // For n = 1 the row gets chr(65) and intPropertyID 1. generate_series yields n from 1
            // to 5, and bitIsProperty is false for every row.
            db.ExecuteNonQuery(CommandType.Text, "INSERT INTO CompareParam (strName, intPropertyID, bitIsProperty) SELECT chr(64 + n), n, false FROM generate_series(1, 5) n");
            // Each core logs to its own GUID-named path in the temp folder, so two runs never
            // share a log.
            var log = new LogObject(true, Path.Combine(Path.GetTempPath(), "inshop-mc-" + Guid.NewGuid().ToString("N")));
            return new BusinessCore(db, log, new CacheManager("test", null), new Hashtable { { "ConfigPath", ConfigDir } });
        }

        [Fact]
        public void BusinessObject_IsInsertedLoadedAndUpdatedThroughItsModule()
        {
            using (var db = StandIn.Open())
            {
                BusinessCore core = CreateCore(db);

                var created = new CompareParam(core) { Name = "Weight", IsProperty = true };
                created.Save();
                // IDs 1 to 5 belong to the seeded rows, so the serial gives the new row 6 and Save
                // writes that ID back to the object.
                Assert.Equal(6, created.ID);
                // PropertyID was never set, so the insert leaves the column NULL.
                Assert.Equal(true, db.ExecuteScalar(CommandType.Text, "SELECT intPropertyID IS NULL FROM CompareParam WHERE intID = 6"));

                var loaded = new CompareParam(core, 6);
                Assert.Equal("Weight", loaded.Name);
                Assert.True(loaded.IsProperty);
                // The column left NULL on insert is read back as int.MinValue.
                Assert.Equal(int.MinValue, loaded.PropertyID);

                loaded.Name = "Height";
                loaded.Save();
                Assert.Equal("Height", db.ExecuteScalar(CommandType.Text, "SELECT strName FROM CompareParam WHERE intID = 6"));

                // No row has ID 99, so loading through the constructor throws instead of returning
                // an empty object.
                Assert.Throws<EdbItmNotExists>(() => new CompareParam(core, 99));
            }
        }

        [Fact]
        public void CollectionRead_CountsPagesAndReportsSqlErrors()
        {
            using (var db = StandIn.Open())
            {
                BusinessCore core = CreateCore(db);
                BaseModule module = core.MicroCore.Bases.BaseModule;
                var query = new SqlProcedure(new FilterRoot(), new FilterRoot(), null, new OrderingSet(), core.Config.GetSqlQuery("CompareParams"), new MappedTableList(), 1);
                query.SelectedFields = new SelectedFields();

                // more rows than the first read takes: the count query gives the size, one slot per item
                DataList list;
                int count;
                object[] selected;
                // Reading starts at offset 0 and takes 2 rows, while the count query reports 5.
                // The list gets 5 slots: slots 0 and 1 are filled, slots 2 to 4 stay null, and
                // ReadAll stays false.
                Assert.Equal(RESULT_STATE.OK, module.ReadCollectionCount(query, false, out list, out count, 0, 2, false, out selected));
                Assert.Equal(5, count);
                Assert.Equal(5, list.Count);
                Assert.Null(list[2]);
                Assert.False(list.ReadAll);

                string used = null;
                // Fills 2 slots from index 2. Rows come in insert order, so slots 2 and 3 hold C
                // and D, found through the lower-case column key.
                Assert.Equal(RESULT_STATE.OK, module.ReadCollectionDataRequest(query, false, list, 2, 2, 0, ref used));
                Assert.Equal("C", list[2].Data[list.ColumnMapping["strname"]]);
                Assert.Equal("D", list[3].Data[list.ColumnMapping["strname"]]);

                // fewer rows than the first read takes: that read is the whole collection
                Assert.Equal(RESULT_STATE.OK, module.ReadCollectionCount(query, false, out list, out count, 0, 30, false, out selected));
                Assert.Equal(5, count);
                Assert.True(list.ReadAll);

                BaseData data = new BaseData();
                // A missing table comes back as the SQL_ERROR state, not as a thrown exception.
                // GetExceptionByResult turns that state and module.LastException into an
                // ESQLError.
                RESULT_STATE state = module.ReadObjectByParams(ref data, "SELECT * FROM NoSuchTable WHERE intID = @intID", new SqlParameter("@intID", 1));
                Assert.Equal(RESULT_STATE.SQL_ERROR, state);
                Assert.IsType<ESQLError>(core.GetExceptionByResult(state, module.LastException));
            }
        }
    }
}
