/*
 * Queries SQL Server's master..sysprocesses joined to master..sysdatabases to find which client
 * machines are connected to the database named in the engine's connection string. One method
 * counts distinct host names for the connection's own application name. The other lists host names
 * for the fixed program name inShopDataEchanger. Both log and swallow errors, returning 0 or an
 * empty list.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Logging;
using System.Data.SqlClient;
using System.Data;
using System.Data.Common;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Trida pro overovani pripojeni k databazi
    /// </summary>
    public class CheckConnection
    {
        private DBEngine _dbEngine;
        public CheckConnection(DBEngine dbEngine)
        {
            _dbEngine = dbEngine;
        }

        /// <summary>
        /// Vrati pocet spojeni k danemu programu v DB
        /// </summary>
        /// <returns></returns>
        public int GetConnectStationCount(ILogger ProtocolSender)
        {
            string sql = null;
            object scalarO = null;
            try
            {
                // The builder splits the connection string so its catalog and application name can
                // be placed in the query text.
                SqlConnectionStringBuilder sb = new SqlConnectionStringBuilder(_dbEngine.ConnectionString);

                sql = "select  count (distinct hostname) from master..sysprocesses ";
                sql += " inner join master..sysdatabases on sysdatabases.dbid= sysprocesses.dbid ";
                // Single quotes are doubled so each value stays inside its SQL string literal; for
                // example, a'b becomes a''b.
                sql += " where sysdatabases.[name] = '" + sb.InitialCatalog.Replace("'", "''") + "' and program_name = '" + sb.ApplicationName.Replace("'", "''") + "'";

                scalarO = _dbEngine.ExecuteScalar(CommandType.Text, sql);
                // The query yields one count row. A null scalar is still mapped to 0.
                return (scalarO == null ? 0 : Convert.ToInt32(scalarO));
            }
            catch (Exception ex)
            {
                        string message = string.Empty;
                        message = string.IsNullOrEmpty(sql) ? string.Empty : "sql: " + sql;
                        message += scalarO == null ? string.Empty : " object: " + scalarO.ToString();
                        // The log message carries the SQL text and any scalar already read. When
                        // neither exists, the exception is logged on its own.
                        if (string.IsNullOrEmpty(message)) ProtocolSender.LogException(ex);
                        else ProtocolSender.LogException(ex, message);
                return 0;
            }
        }

        public List<string> GetExchangeCount(ILogger ProtocolSender)
        {
            List<string> ret = new List<string>();
            string sql = null;
            try
            {
                SqlConnectionStringBuilder sb = new SqlConnectionStringBuilder(_dbEngine.ConnectionString);

                sql = "select distinct hostname from master..sysprocesses ";
                sql += " inner join master..sysdatabases on sysdatabases.dbid= sysprocesses.dbid ";
                sql += " where sysdatabases.[name] = '" + sb.InitialCatalog.Replace("'", "''") + "' and program_name = 'inShopDataEchanger'";

                using (DbDataReader sqlDReader = _dbEngine.ExecuteReader(CommandType.Text, sql))
                {
                    // Each row holds one distinct host name, read as a string from the first
                    // column.
                    while (sqlDReader.Read())
                    {
                        ret.Add(sqlDReader.GetString(0));
                    }
                }

            }
            catch (Exception ex)
            {
                string message = string.Empty;
                message = string.IsNullOrEmpty(sql) ? string.Empty : "sql: " + sql;
                // A null logger is accepted here. After an error the method returns whatever host
                // names were read before the failure, possibly none.
                if (ProtocolSender != null)
                {
                    if (string.IsNullOrEmpty(message)) ProtocolSender.LogException(ex);
                    else ProtocolSender.LogException(ex, message);
                }
            }
            return ret;
        }
    }

}
