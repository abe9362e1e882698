using System.Collections.Generic;
using System.Data.SqlClient;

namespace Quaretix.InShop.BusinessLayer.DynSql
{
    /// <summary>
    /// Extra parameters a collection gives its query templates.
    /// </summary>
    public class SqlParameters : List<SqlParameter>
    {
        public SqlParameters Copy()
        {
            SqlParameters copy = new SqlParameters();
            foreach (SqlParameter parameter in this)
                copy.Add(new SqlParameter(parameter.ParameterName, parameter.Value));
            return copy;
        }
    }
}
