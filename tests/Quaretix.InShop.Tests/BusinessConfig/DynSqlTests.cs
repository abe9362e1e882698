/*
 * Builds DynSql queries over the country collection from the shared configuration and checks the
 * SQL and parameters they produce. One test covers a filter tree of values and an OR operator, an
 * ordering and a page. The other shows that the named query the SqlProcedure uses follows the
 * constraints applied, raising OnChangedAttrs on each change.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;
using Xunit;

namespace Quaretix.InShop.Tests.BusinessConfig
{
    public class DynSqlTests
    {
        /// <summary>
        /// Loaded once for the class and shared by both tests, neither of which changes it.
        /// </summary>
        static readonly BusinessLayerConfig Config = new BusinessLayerConfig(BusinessConfigTests.ConfigDir);

        [Fact]
        public void Collection_FilterOrderingAndPage_GiveParameterizedSql()
        {
            DynSql sql = new DynSql(Config, "COUNTRYCOLLECTION", 3, 1, 2);
            WhereFilterValue code = sql.FilterRoot.AddFilterValue(Config.GetConstraint("TextCode"));
            code.CompareOperator = EnumCompareOperator.LIKE;
            code.Value = "C%";
            FilterBindOperator or = sql.FilterRoot.AddFilterOperator(EnumBindOperator.OR);
            // The value 1 on the bit column becomes the parameter true, as the expected parameter
            // list shows.
            or.AddFilterValue(Config.GetConstraint("Disabled")).Value = 1;
            // An array value becomes IN with one parameter per element: { 7, 8 } gives IN (@p2,
            // @p3).
            or.AddFilterValue(Config.GetConstraint("IDCurrency")).Value = new[] { 7, 8 };
            sql.Ordering.Add(new Ordering(Config.GetConstraint("TextCode")) { IsDesc = true });

            CommandType type;
            SqlParameter[] parameters;
            // Page 3 of size 10 gives OFFSET 20 and FETCH 10, since (3 − 1) × 10 = 20. The
            // parameters come out as @p0 to @p3, then @IDOwner, @offset_ and @fetch_.
            string page = sql.SqlProcedure.ToPageSql(10, 3, out type, out parameters);

            Assert.Equal("CountriesByCode", sql.SqlProcedure.QueryConfig.Name);
            Assert.StartsWith("SELECT c.intIDCountry AS c_intIDCountry, c.strTextCode AS c_strTextCode, ", page);
            // The ordering by code descending is followed by the identity column, which makes the
            // row order within equal codes fixed.
            Assert.EndsWith(" FROM Country c WHERE (c.intIDCountry <> @IDOwner) AND (c.strTextCode LIKE @p0 AND (c.bitDisabled = @p1 OR c.intIDCurrency IN (@p2, @p3)))"
                + " ORDER BY c.strTextCode DESC, c.intIDCountry OFFSET @offset_ ROWS FETCH NEXT @fetch_ ROWS ONLY", page);
            Assert.Equal(new object[] { "C%", true, 7, 8, 1, 20, 10 }, parameters.Select(p => p.Value).ToArray());
            Assert.Equal("@IDOwner", parameters[4].ParameterName);

            EnumProcedureType used;
            // The count query keeps the same WHERE clause but drops the ordering and the paging.
            Assert.Equal("SELECT COUNT(*) FROM Country c WHERE (c.intIDCountry <> @IDOwner) AND (c.strTextCode LIKE @p0 AND (c.bitDisabled = @p1 OR c.intIDCurrency IN (@p2, @p3)))",
                sql.SqlProcedure.ToSql(EnumProcedureType.Count, out type, out parameters, out used));
        }

        [Fact]
        public void Collection_QueryFollowsTheAppliedConstraints()
        {
            // The collection name in mixed case still resolves to the same collection.
            DynSql sql = new DynSql(Config, "CountryCollection", 3, int.MinValue, 2);
            int changes = 0;
            sql.OnChangedAttrs += e => changes++;
            Assert.Equal("CountriesByCode", sql.SqlProcedure.QueryConfig.Name);

            WhereFilterValue fulltext = sql.FilterRoot.AddFilterValue(Config.GetConstraint("Fulltext"));
            fulltext.Value = "%ZE%";
            Assert.Equal("CountriesByFulltext", sql.SqlProcedure.QueryConfig.Name);
            // Adding the filter value and then setting its value each raise OnChangedAttrs once,
            // and the query switches to CountriesByFulltext.
            Assert.Equal(2, changes);

            sql.FilterRoot.RemoveFilterValue(fulltext);
            sql.FilterRoot.AddFilterValue(new ConstraintDef("NoSql", null, null));
            // A constraint with no SQL mapping leaves no query able to serve the filter, so
            // SqlProcedure is null. The removal and the addition bring the count to 4.
            Assert.Null(sql.SqlProcedure);
            Assert.Equal(4, changes);
        }
    }
}
