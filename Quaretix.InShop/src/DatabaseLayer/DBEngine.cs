using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Npgsql;

namespace Quaretix.InShop.DatabaseLayer
{
    /// <summary>
    /// Database access of one session: one connection (opened on first use) and at most one open
    /// transaction, on which every command runs while it is active. The ADO.NET provider comes from
    /// the optional connection-string key Provider (System.Data.SqlClient by default, Npgsql for
    /// PostgreSQL); the key is removed before the connection opens. Callers build SqlParameter;
    /// each is copied to the provider's parameter and output values are copied back.
    /// </summary>
    public class DBEngine : IDisposable
    {
        public const int UNDEFINED_INT_VALUE = int.MinValue;
        public const int INT_NULL_VALUE = int.MinValue;
        public const int INTEGER_NULL_VALUE = int.MinValue;
        public const int IntNull = int.MinValue;
        public const int DB_NULL_VALUE = int.MinValue;
        public const double DECIMAL_NULL_VALUE = int.MinValue;
        public static readonly DateTime DATETIME_NULL_VALUE = DateTime.MinValue;

        private readonly DbProviderFactory _factory;
        private readonly bool _isSqlClient;
        private readonly string _providerConnectionString;
        private DbConnection _connection;
        private DbTransaction _transaction;
        private StandInReader _openReader;

        public DBEngine(string connectionString)
        {
            ConnectionString = connectionString;
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString ?? string.Empty;
            string provider = builder.ContainsKey("Provider") ? Convert.ToString(builder["Provider"]) : "System.Data.SqlClient";
            builder.Remove("Provider");
            _providerConnectionString = builder.ConnectionString;
            if (string.Equals(provider, "Npgsql", StringComparison.OrdinalIgnoreCase))
                _factory = NpgsqlFactory.Instance;
            else if (string.Equals(provider, "System.Data.SqlClient", StringComparison.OrdinalIgnoreCase))
                _factory = SqlClientFactory.Instance;
            else
                throw new NotSupportedException("Unknown database provider: " + provider);
            _isSqlClient = _factory is SqlClientFactory;
        }

        /// <summary>
        /// An engine of a program (creationReason names it), with the password of the personal-data
        /// key and the program's log; no performance counters are kept here.
        /// </summary>
        public DBEngine(string connectionString, string personalDataKeyPassword, Quaretix.InShop.Misc.Logging.LogObject logObject,
            Quaretix.InShop.Misc.Monitoring.PerformanceCounterProvider performanceCounters, string creationReason)
            : this(connectionString)
        {
            PersonalDataKeyPassword = personalDataKeyPassword;
            CreationReason = creationReason;
        }

        /// <summary>
        /// The connection string as given, Provider key included, so a new engine can be built from it.
        /// </summary>
        public string ConnectionString { get; private set; }

        public string PersonalDataKeyPassword { get; set; }

        /// <summary>
        /// Why the engine was created; a label for diagnostics.
        /// </summary>
        public string CreationReason { get; set; }

        public bool IsTransactionActive
        {
            get { return _transaction != null; }
        }

        #region connection and transactions

        private DbConnection GetConnection()
        {
            if (_openReader != null)
            {
                _openReader.Detach();
                _openReader = null;
            }
            if (_connection == null)
            {
                _connection = _factory.CreateConnection();
                _connection.ConnectionString = _providerConnectionString;
            }
            if (_connection.State != ConnectionState.Open)
            {
                if (_connection.State != ConnectionState.Closed) _connection.Close();
                _connection.Open();
            }
            return _connection;
        }

        /// <summary>
        /// Starts a transaction. Returns false, and starts nothing, when one is already active.
        /// </summary>
        public bool BeginTransaction()
        {
            if (_transaction != null) return false;
            _transaction = GetConnection().BeginTransaction();
            return true;
        }

        /// <summary>
        /// Commits the active transaction; without one it does nothing.
        /// </summary>
        public void CommitTransaction()
        {
            if (_transaction == null) return;
            DbTransaction tr = _transaction;
            _transaction = null;
            tr.Commit();
            tr.Dispose();
        }

        /// <summary>
        /// Rolls the active transaction back; without one it does nothing.
        /// </summary>
        public void RollbackTransaction()
        {
            if (_transaction == null) return;
            DbTransaction tr = _transaction;
            _transaction = null;
            try
            {
                if (tr.Connection != null) tr.Rollback();
            }
            finally
            {
                tr.Dispose();
            }
        }

        public void Dispose()
        {
            RollbackTransaction();
            if (_connection != null)
            {
                _connection.Dispose();
                _connection = null;
            }
        }

        /// <summary>
        /// Opens the engine's connection now (it is otherwise opened by the first command).
        /// </summary>
        public void OpenConnection()
        {
            GetConnection();
        }

        /// <summary>
        /// Closes and releases the connection; a later command opens a new one.
        /// </summary>
        public void DisposeConnection()
        {
            Dispose();
        }

        /// <summary>
        /// Whether a connection can be opened with the connection string (in the engine's form,
        /// Provider key included); else the error's message.
        /// </summary>
        public bool CheckConnectionString(string connectionString, out string errorMessage)
        {
            errorMessage = null;
            try
            {
                using (DBEngine engine = new DBEngine(connectionString))
                    engine.OpenConnection();
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }

        #endregion

        #region commands

        private DbCommand CreateCommand(CommandType commandType, string commandText, int timeout, SqlParameter[] parameters)
        {
            DbCommand cmd = GetConnection().CreateCommand();
            cmd.CommandType = commandType;
            cmd.CommandText = _isSqlClient ? commandText : commandType == CommandType.Text
                ? BridgeKeyStatements(RunTSqlIf(BridgeGuardedStatements(BridgeTSql(commandText), parameters), commandType, timeout, parameters))
                : BridgeTSql(commandText);
            cmd.Transaction = _transaction;
            if (timeout > 0) cmd.CommandTimeout = timeout;
            if (parameters != null)
            {
                foreach (SqlParameter p in parameters)
                {
                    if (p != null) cmd.Parameters.Add(CopyParameter(cmd, p));
                }
            }
            return cmd;
        }

        /// <summary>
        /// PostgreSQL stand-in only. In a transaction, SQL Server rolls back a failed statement
        /// alone, while PostgreSQL fails the rest of the transaction: there each statement runs
        /// after a savepoint and a failed one is rolled back to it.
        /// </summary>
        private T RunStatement<T>(Func<T> execute)
        {
            if (_transaction == null || _isSqlClient) return execute();
            setSavepoint("SAVEPOINT statement");
            try
            {
                return execute();
            }
            catch (DbException)
            {
                setSavepoint("ROLLBACK TO SAVEPOINT statement");
                throw;
            }
        }

        /// <summary>
        /// On the stand-in the statement runs synchronously (execute): in a transaction its failure
        /// is rolled back before any other statement of the caller's thread can follow, and the
        /// callers' asynchronous flows, whose commands SQL Server runs side by side on the
        /// connection (multiple active result sets), take it one command at a time.
        /// </summary>
        private async Task<T> RunStatementAsync<T>(Func<Task<T>> executeAsync, Func<T> execute)
        {
            if (_isSqlClient) return await executeAsync();
            return RunStatement(execute);
        }

        private void setSavepoint(string sql)
        {
            using (DbCommand cmd = GetConnection().CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.Transaction = _transaction;
                cmd.ExecuteNonQuery();
            }
        }

        private static readonly Regex BracketedName = new Regex(@"\[([A-Za-z_][A-Za-z0-9_]*)\]");

        private static readonly Regex IfSelectElseSelect = new Regex(@"^\s*if\s+(.+?)\s+select\s+(.+?)\s+else\s+select\s+(.+?)\s*;?\s*$", RegexOptions.IgnoreCase);

        private static readonly Regex DboSchema = new Regex(@"\bdbo\.(?=[A-Za-z_])", RegexOptions.IgnoreCase);

        /// <summary>
        /// PostgreSQL stand-in only. The given SQL texts and procedure names are T-SQL; the forms of it
        /// on the stand-in's paths that no object of its schema can take are a bracketed name
        /// ([Language], [SVR_Insert_Garbage]), whose brackets are dropped, the schema dbo, which is
        /// the stand-in's default schema ("dbo." is dropped), and a one-line "if cond select a else select b", which becomes
        /// "SELECT CASE WHEN cond THEN a ELSE b END". (isNull and OBJECT_ID are functions of the
        /// stand-in's schema.)
        /// </summary>
        private static string BridgeTSql(string sql)
        {
            if (sql == null)
                return null;
            sql = IfSelectElseSelect.Replace(sql, "SELECT CASE WHEN $1 THEN $2 ELSE $3 END");
            sql = BracketedReservedWord.Replace(sql, "\"$1\"");
            return BridgeTSqlForms(DboSchema.Replace(BracketedName.Replace(sql, "$1"), string.Empty));
        }

        #region PostgreSQL stand-in: guarded statements, EXEC, DELETE with FROM, an INSERT's bit values

        private const string Parenthesized = @"\((?>[^()]+|\((?<open>)|\)(?<-open>))*(?(open)(?!))\)";

        /// <summary>
        /// A T-SQL statement of an IF: BEGIN ... END, EXEC (...), or up to a semicolon, a line starting with ELSE
        /// or the next IF, or the end.
        /// </summary>
        private const string GuardedPart = @"BEGIN\b.*?\bEND\b|EXEC\s*" + Parenthesized + @"|.*?(?=;|\r?\n\s*ELSE\b|\n\s*IF\b|$);?";

        /// <summary>
        /// T-SQL's IF without THEN (PL/pgSQL's IF has one): "IF OBJECT_ID('name') IS [NOT] NULL" or
        /// "IF [NOT] EXISTS (query)", its statement and the ELSE statement.
        /// </summary>
        private static readonly Regex GuardedStatement = new Regex(@"\bIF\s+(?<cond>OBJECT_ID\s*\([^()]*\)\s+IS\s+(?:NOT\s+)?NULL|(?:NOT\s+)?EXISTS\s*"
            + Parenthesized + @")(?!\s*THEN\b)\s+(?<stmt>" + GuardedPart + @")(?:\s*\bELSE\b\s+(?<else>" + GuardedPart + "))?",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private static readonly Regex ExecWithNamedValues = new Regex(@"^\s*EXEC(?:UTE)?\s+(?<name>\w+)\s+(?<args>@\w+\s*=\s*@\w+(?:\s*,\s*@\w+\s*=\s*@\w+)*)\s*;?\s*$",
            RegexOptions.IgnoreCase);

        private static readonly Regex InsertValues = new Regex(@"\bINSERT\s+INTO\s+\w+\s*\((?<cols>[^()]*)\)\s*VALUES\s*\((?<vals>[^()]*)\)", RegexOptions.IgnoreCase);

        private static readonly Regex DeleteWithFrom = new Regex(@"\bDELETE\s+(?!FROM\b)(?<table>\w+)\s+FROM\s+(?<from>.+?)\s+WHERE\s+(?<where>[^;]+)",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>
        /// PostgreSQL stand-in only. The T-SQL forms of the given texts that guard a statement or name a
        /// procedure's values: a guarded statement ("IF OBJECT_ID('FinalProductPrices') IS NOT NULL DELETE ...",
        /// "IF NOT EXISTS (SELECT ...) INSERT ...", "IF OBJECT_ID('DSG_SQL_PATCHES') IS NULL BEGIN ... END") is kept
        /// when its condition, asked of the database with the command's values, holds, else its ELSE statement;
        /// "EXEC name @a=@b" becomes the function's call with named values; "DELETE t FROM joined tables WHERE ..."
        /// deletes the rows of t that the join finds; an INSERT's 0 or 1 for a bit column is given as the text '0' or
        /// '1', which the column takes as its type (boolean or int) does.
        /// </summary>
        private string BridgeGuardedStatements(string sql, SqlParameter[] parameters)
        {
            if (sql == null)
                return sql;
            bool guarded = false;
            sql = GuardedStatement.Replace(sql, m =>
            {
                object holds;
                try
                {
                    holds = ExecuteScalar(CommandType.Text, "SELECT CASE WHEN " + m.Groups["cond"].Value + " THEN 1 ELSE 0 END", parameters);
                }
                catch (DbException)
                {
                    // a condition the stand-in can't answer: the text stays as given
                    return m.Value;
                }
                guarded = true;
                string part = m.Groups[Convert.ToInt32(holds) == 1 ? "stmt" : "else"].Value;
                return part.Trim().Length == 0 ? string.Empty : BeginEnd.Replace(part.Trim(), "$1").TrimEnd(';', ' ', '\r', '\n') + ";";
            });
            sql = ExecWithNamedValues.Replace(sql, m => "SELECT " + m.Groups["name"].Value + "("
                + Regex.Replace(m.Groups["args"].Value, @"@(\w+)\s*=\s*(@\w+)", "\"$1\" => $2") + ")");
            sql = DeleteWithFrom.Replace(sql, "DELETE FROM ${table} WHERE ctid IN (SELECT ${table}.ctid FROM ${from} WHERE ${where})");
            sql = InsertValues.Replace(sql, m =>
            {
                string[] columns = m.Groups["cols"].Value.Split(',');
                string[] values = m.Groups["vals"].Value.Split(',');
                if (columns.Length != values.Length)
                    return m.Value;
                for (int i = 0; i < values.Length; i++)
                {
                    if (columns[i].Trim().StartsWith("bit", StringComparison.OrdinalIgnoreCase) && (values[i].Trim() == "0" || values[i].Trim() == "1"))
                        values[i] = " '" + values[i].Trim() + "'";
                }
                return m.Value.Substring(0, m.Groups["vals"].Index - m.Index) + string.Join(",", values) + ")";
            });
            return guarded && sql.Trim().Length == 0 ? "SELECT WHERE false" : sql;
        }

        #endregion

        #region PostgreSQL stand-in: keys and certificates (personal-data encryption)

        private const string KeyArgument = @"(?:@\w+|N?'(?:[^']|'')*'|\w+)";

        /// <summary>
        /// The key statements and the stand-in's function each becomes (stubs/SqlServer/SqlServer.sql), one
        /// statement a line.
        /// </summary>
        private static readonly Tuple<Regex, string>[] KeyStatements =
        {
            KeyStatement(@"CREATE\s+MASTER\s+KEY\s+ENCRYPTION\s+BY\s+PASSWORD\s*=\s*(?<a>{0})", "create_master_key"),
            KeyStatement(@"CREATE\s+CERTIFICATE\s+(?<a>{0})\s+ENCRYPTION\s+BY\s+PASSWORD\s*=\s*(?<a>{0})\s+WITH\s+SUBJECT\s*=\s*(?<a>{0})", "create_certificate"),
            KeyStatement(@"CREATE\s+SYMMETRIC\s+KEY\s+(?<a>{0})\s+WITH\s+ALGORITHM\s*=\s*(?<a>{0})\s+ENCRYPTION\s+BY\s+CERTIFICATE\s+(?<a>{0})", "create_symmetric_key"),
            KeyStatement(@"OPEN\s+SYMMETRIC\s+KEY\s+(?<a>{0})\s+DECRYPTION\s+BY\s+CERTIFICATE\s+(?<a>{0})\s+WITH\s+PASSWORD\s*=\s*(?<a>{0})", "open_symmetric_key"),
            KeyStatement(@"CLOSE\s+SYMMETRIC\s+KEY\s+(?<a>{0})", "close_symmetric_key"),
        };

        private static Tuple<Regex, string> KeyStatement(string pattern, string function)
        {
            return Tuple.Create(new Regex(@"^\s*" + string.Format(pattern, KeyArgument) + @"\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Multiline), function);
        }

        /// <summary>
        /// "DECLARE @sql nvarchar(max) = N'...' + QUOTENAME(@name) + ...; EXEC (@sql)": a statement built of
        /// texts and quoted values.
        /// </summary>
        private static readonly Regex DynamicStatement = new Regex(@"^\s*DECLARE\s+@(?<v>\w+)\s+nvarchar\s*\(\s*max\s*\)\s*=\s*(?<expr>.+?)\s*;\s*EXEC\s*\(\s*@\k<v>\s*\)\s*;?\s*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private static readonly Regex DynamicStatementPart = new Regex(@"N?'(?<text>(?:[^']|'')*)'|QUOTENAME\s*\(\s*(?<value>@\w+)\s*(?:,\s*'(?:[^']|'')*'\s*)?\)");

        private static readonly Regex ConvertToNVarchar = new Regex(@"\bconvert\s*\(\s*n?varchar\s*\(\s*(\d+)\s*\)\s*,", RegexOptions.IgnoreCase);

        private static readonly Regex CastAsNVarchar = new Regex(@"\bAS\s+nvarchar\s*\(", RegexOptions.IgnoreCase);

        /// <summary>
        /// PostgreSQL stand-in only. SQL Server's key statements (CREATE MASTER KEY, CREATE CERTIFICATE, CREATE
        /// SYMMETRIC KEY, OPEN / CLOSE SYMMETRIC KEY, also built as a dynamic statement of quoted values) become
        /// the calls of the stand-in's functions; convert(nvarchar(n), value) and CAST(value AS nvarchar(n)) of the
        /// decrypted texts become sys.convert_nvarchar(n, value) and a varchar cast. Key_Guid, EncryptByKey and
        /// DecryptByKey are functions of the stand-in.
        /// </summary>
        private static string BridgeKeyStatements(string sql)
        {
            if (sql == null)
                return null;
            Match dynamic = DynamicStatement.Match(sql);
            if (dynamic.Success)
            {
                StringBuilder statement = new StringBuilder();
                foreach (Match part in DynamicStatementPart.Matches(dynamic.Groups["expr"].Value))
                    statement.Append(part.Groups["value"].Success ? part.Groups["value"].Value : part.Groups["text"].Value.Replace("''", "'"));
                sql = statement.ToString();
            }
            foreach (Tuple<Regex, string> keyStatement in KeyStatements)
            {
                sql = keyStatement.Item1.Replace(sql, m => "SELECT sys." + keyStatement.Item2 + "("
                    + string.Join(", ", m.Groups["a"].Captures.Cast<Capture>().Select(a => KeyValue(a.Value))) + ");");
            }
            return CastAsNVarchar.Replace(ConvertToNVarchar.Replace(sql, "sys.convert_nvarchar($1,"), "AS varchar(");
        }

        /// <summary>
        /// A value (@name) or text ('...', N'...') as written, a name as its text.
        /// </summary>
        private static string KeyValue(string argument)
        {
            if (argument.StartsWith("@"))
                return argument;
            if (argument.StartsWith("N'", StringComparison.OrdinalIgnoreCase))
                return argument.Substring(1);
            return argument.StartsWith("'") ? argument : "'" + argument + "'";
        }

        #endregion

        #region PostgreSQL stand-in: the T-SQL statement forms of the given SQL

        private static readonly Regex BracketedReservedWord = new Regex(@"\[(Order|Group|User)\]", RegexOptions.IgnoreCase);

        private static readonly Regex SelectTop = new Regex(@"^(\s*select\s+)top\s*(?:\(\s*(?<n>\d+|@\w+)\s*\)|(?<n>\d+))\s+(?<rest>.*?)[\s;]*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private static readonly Regex LastDescending = new Regex(@"\bdesc\b(?=[^()]*$)", RegexOptions.IgnoreCase);

        private static readonly Regex TableHint = new Regex(@"\s+with\s*\(\s*(?:nolock|tablock)\s*\)", RegexOptions.IgnoreCase);

        private static readonly Regex DeleteWithoutFrom = new Regex(@"^(\s*delete)\s+(?!from\b)", RegexOptions.IgnoreCase);

        private static readonly Regex UnicodeLiteral = new Regex(@"\bN'");

        private static readonly Regex DateAddUnit = new Regex(@"\b(dateadd\s*\(\s*)(year|quarter|month|week|day|hour|minute|second|millisecond)\s*,", RegexOptions.IgnoreCase);

        private static readonly Regex TSqlIf = new Regex(@"^\s*if\s+(?<cond>.+?)\s+(?<then>begin\b.*?\bend|(?:alter|delete|drop|insert|update)\b.*?)"
            + @"(?:\s+else\s+(?<else>begin\b.*?\bend|(?:alter|delete|drop|insert|update)\b[^;]*?))?\s*(?:;(?<rest>.*))?$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private static readonly Regex BeginEnd = new Regex(@"^begin\b(.*)\bend$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>
        /// PostgreSQL stand-in only: the T-SQL forms of the given texts that PostgreSQL's syntax can't take (the
        /// built-ins they call are functions, views and operators of the stand-in's schema sys). A bracketed name
        /// that is a reserved word of PostgreSQL ([Order]) is quoted instead (the stand-in's table "Order"). A leading
        /// "SELECT TOP n" (or TOP (n)) becomes a LIMIT of the whole statement, and a descending order of its last
        /// clause puts NULL last (SQL Server sorts NULL lowest, PostgreSQL highest); the table hints WITH (NOLOCK) and
        /// WITH (TABLOCK) are dropped (PostgreSQL's readers don't block); "DELETE table" gets its FROM; a Unicode
        /// literal N'...' is a plain literal; the unit of DATEADD (a bare word: second, day) is passed as text.
        /// </summary>
        private static string BridgeTSqlForms(string sql)
        {
            sql = DateAddUnit.Replace(UnicodeLiteral.Replace(TableHint.Replace(sql, string.Empty), "'"), "$1'$2',");
            sql = DeleteWithoutFrom.Replace(sql, "$1 FROM ");
            Match top = SelectTop.Match(sql);
            if (!top.Success) return sql;
            return top.Groups[1].Value + LastDescending.Replace(top.Groups["rest"].Value, "$0 NULLS LAST") + "\nLIMIT " + top.Groups["n"].Value;
        }

        /// <summary>
        /// PostgreSQL stand-in only: a text opening with T-SQL's IF statement ("IF cond statement [ELSE statement]
        /// [; more]", a statement being one command or a BEGIN ... END block) runs its condition first, with the
        /// command's parameters, and is then the chosen branch with what follows it (a no-op when nothing is left).
        /// </summary>
        private string RunTSqlIf(string sql, CommandType commandType, int timeout, SqlParameter[] parameters)
        {
            Match m = commandType == CommandType.Text && sql != null ? TSqlIf.Match(sql) : Match.Empty;
            if (!m.Success)
                return sql;
            object holds;
            using (DbCommand cond = CreateCommand(CommandType.Text, "SELECT CASE WHEN " + m.Groups["cond"].Value + " THEN 1 ELSE 0 END", timeout, parameters))
                holds = RunStatement(() => cond.ExecuteScalar());
            string branch = BeginEnd.Replace(Convert.ToInt32(holds) == 1 ? m.Groups["then"].Value : m.Groups["else"].Value, "$1");
            sql = (branch + ";" + m.Groups["rest"].Value).Trim(' ', '\t', '\r', '\n', ';');
            return sql.Length > 0 ? sql : "DO $$ BEGIN END $$";
        }

        #endregion

        private DbParameter CopyParameter(DbCommand cmd, SqlParameter p)
        {
            if (_isSqlClient) return (SqlParameter)((ICloneable)p).Clone();

            object value = p.Value;
            if (value is Enum) value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
            DbParameter result = cmd.CreateParameter();
            result.ParameterName = p.ParameterName;
            result.Direction = p.Direction;
            if (value != null && value != DBNull.Value || p.Direction != ParameterDirection.Input) result.DbType = p.DbType;
            if (p.Size > 0) result.Size = p.Size;
            result.Value = value ?? DBNull.Value;
            return result;
        }

        /// <summary>
        /// Copies output, input/output and return values back to the caller's parameters.
        /// </summary>
        private static void CopyOutputValues(DbCommand cmd, SqlParameter[] parameters)
        {
            if (parameters == null) return;
            int i = 0;
            foreach (SqlParameter p in parameters)
            {
                if (p == null) continue;
                if (p.Direction != ParameterDirection.Input) p.Value = cmd.Parameters[i].Value;
                i++;
            }
        }

        public int ExecuteNonQuery(CommandType commandType, string commandText, params SqlParameter[] parameters)
        {
            using (DbCommand cmd = CreateCommand(commandType, commandText, 0, parameters))
            {
                int result = RunStatement(() => cmd.ExecuteNonQuery());
                CopyOutputValues(cmd, parameters);
                return result;
            }
        }

        /// <summary>
        /// The name only labels the command (for logs and diagnostics).
        /// </summary>
        public int ExecuteNonQuery(string name, CommandType commandType, string commandText, params SqlParameter[] parameters)
        {
            return ExecuteNonQuery(commandType, commandText, parameters);
        }

        public async Task<int> ExecuteNonQueryAsync(CommandType commandType, string commandText, params SqlParameter[] parameters)
        {
            using (DbCommand cmd = CreateCommand(commandType, commandText, 0, parameters))
            {
                int result = await RunStatementAsync(() => cmd.ExecuteNonQueryAsync(), () => cmd.ExecuteNonQuery());
                CopyOutputValues(cmd, parameters);
                return result;
            }
        }

        public Task<int> ExecuteNonQueryAsync(string name, CommandType commandType, string commandText, params SqlParameter[] parameters)
        {
            return ExecuteNonQueryAsync(commandType, commandText, parameters);
        }

        public int ExecuteProcedureNonQuery(string procedureName, params SqlParameter[] parameters)
        {
            return ExecuteNonQuery(CommandType.StoredProcedure, procedureName, parameters);
        }

        public Task<int> ExecuteProcedureNonQueryAsync(string procedureName, params SqlParameter[] parameters)
        {
            return ExecuteNonQueryAsync(CommandType.StoredProcedure, procedureName, parameters);
        }

        /// <summary>
        /// The first column of the first row; null when there is no row or the value is NULL.
        /// </summary>
        public object ExecuteScalar(CommandType commandType, string commandText, params SqlParameter[] parameters)
        {
            using (DbCommand cmd = CreateCommand(commandType, commandText, 0, parameters))
            {
                object result = RunStatement(() => cmd.ExecuteScalar());
                CopyOutputValues(cmd, parameters);
                return result == DBNull.Value ? null : result;
            }
        }

        public object ExecuteScalar(string name, CommandType commandType, string commandText, params SqlParameter[] parameters)
        {
            return ExecuteScalar(commandType, commandText, parameters);
        }

        /// <summary>
        /// Runs a stored procedure and returns its scalar result.
        /// </summary>
        public object ExecuteScalar(string procedureName, params SqlParameter[] parameters)
        {
            return ExecuteScalar(CommandType.StoredProcedure, procedureName, parameters);
        }

        public async Task<object> ExecuteScalarAsync(CommandType commandType, string commandText, params SqlParameter[] parameters)
        {
            using (DbCommand cmd = CreateCommand(commandType, commandText, 0, parameters))
            {
                object result = await RunStatementAsync(() => cmd.ExecuteScalarAsync(), () => cmd.ExecuteScalar());
                CopyOutputValues(cmd, parameters);
                return result == DBNull.Value ? null : result;
            }
        }

        /// <summary>
        /// The caller must dispose the reader before the engine runs its next command.
        /// </summary>
        public DbDataReader ExecuteReader(CommandType commandType, string commandText, params SqlParameter[] parameters)
        {
            return ExecuteReaderWithTimeout(commandType, commandText, 0, parameters);
        }

        public DbDataReader ExecuteReader(string name, CommandType commandType, string commandText, params SqlParameter[] parameters)
        {
            return ExecuteReaderWithTimeout(commandType, commandText, 0, parameters);
        }

        /// <summary>
        /// The result sets of the command, one table each.
        /// </summary>
        public DataSet ExecuteDataset(CommandType commandType, string commandText, params SqlParameter[] parameters)
        {
            DataSet result = new DataSet();
            using (DbDataReader reader = ExecuteReader(commandType, commandText, parameters))
            {
                // Load moves the reader on to the next result set, and closes it after the last.
                while (!reader.IsClosed)
                {
                    DataTable table = new DataTable();
                    table.Load(reader);
                    result.Tables.Add(table);
                }
            }
            return result;
        }

        public DataSet ExecuteDataset(string name, CommandType commandType, string commandText, params SqlParameter[] parameters)
        {
            return ExecuteDataset(commandType, commandText, parameters);
        }

        public DbDataReader ExecuteReader(CommandType commandType, string commandText, CommandBehavior behavior, params SqlParameter[] parameters)
        {
            return ExecuteReader(null, commandType, commandText, behavior, parameters);
        }

        public DbDataReader ExecuteReader(string name, CommandType commandType, string commandText, CommandBehavior behavior, params SqlParameter[] parameters)
        {
            using (DbCommand cmd = CreateCommand(commandType, commandText, 0, parameters))
            {
                return OpenReader(RunStatement(() => cmd.ExecuteReader(behavior)));
            }
        }

        public Task<DbDataReader> ExecuteReaderAsync(CommandType commandType, string commandText, params SqlParameter[] parameters)
        {
            return ExecuteReaderWithTimeoutAsync(commandType, commandText, 0, parameters);
        }

        public Task<DbDataReader> ExecuteReaderAsync(string name, CommandType commandType, string commandText, params SqlParameter[] parameters)
        {
            return ExecuteReaderWithTimeoutAsync(commandType, commandText, 0, parameters);
        }

        /// <summary>
        /// Every parameter keeps the type it was declared with (all copies here do).
        /// </summary>
        public DbDataReader ExecuteReaderTypedParams(string name, CommandType commandType, string commandText, params SqlParameter[] parameters)
        {
            return ExecuteReaderWithTimeout(commandType, commandText, 0, parameters);
        }

        /// <summary>
        /// timeout is in seconds; 0 keeps the provider's default.
        /// </summary>
        public DbDataReader ExecuteReaderWithTimeout(CommandType commandType, string commandText, int timeout, params SqlParameter[] parameters)
        {
            using (DbCommand cmd = CreateCommand(commandType, commandText, timeout, parameters))
            {
                return OpenReader(RunStatement(() => cmd.ExecuteReader()));
            }
        }

        public async Task<DbDataReader> ExecuteReaderWithTimeoutAsync(CommandType commandType, string commandText, int timeout, params SqlParameter[] parameters)
        {
            using (DbCommand cmd = CreateCommand(commandType, commandText, timeout, parameters))
            {
                return OpenReader(await RunStatementAsync(() => cmd.ExecuteReaderAsync(), () => cmd.ExecuteReader()));
            }
        }

        /// <summary>
        /// On the stand-in the reader lets the engine run other commands while it is open (StandInReader).
        /// </summary>
        private DbDataReader OpenReader(DbDataReader reader)
        {
            if (_isSqlClient) return reader;
            return _openReader = new StandInReader(reader);
        }

        #endregion

        #region stored procedures with positional values

        /// <summary>
        /// Runs a stored procedure with its input parameters given in declaration order.
        /// </summary>
        public int ExecuteSP(string procedureName, params object[] values)
        {
            return ExecuteSPWithTimeout(procedureName, 0, values);
        }

        public async Task<int> ExecuteSPAsync(string procedureName, params object[] values)
        {
            using (DbCommand cmd = CreatePositionalCommand(procedureName, 0, values))
            {
                return await cmd.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Runs a stored procedure with its input parameters given in declaration order and
        /// returns its scalar result (null for no row or NULL).
        /// </summary>
        public object ExecuteScalar(string procedureName, params object[] values)
        {
            using (DbCommand cmd = CreatePositionalCommand(procedureName, 0, values))
            {
                object result = cmd.ExecuteScalar();
                return result == DBNull.Value ? null : result;
            }
        }

        public int ExecuteSPWithTimeout(string procedureName, int timeout, params object[] values)
        {
            using (DbCommand cmd = CreatePositionalCommand(procedureName, timeout, values))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// SQL Server needs the parameter names, which are read from the procedure's declaration;
        /// PostgreSQL takes the values positionally as they are.
        /// </summary>
        private DbCommand CreatePositionalCommand(string procedureName, int timeout, object[] values)
        {
            DbCommand cmd = CreateCommand(CommandType.StoredProcedure, procedureName, timeout, null);
            values = values ?? new object[0];
            if (_isSqlClient)
            {
                SqlCommandBuilder.DeriveParameters((SqlCommand)cmd);
                int i = 0;
                foreach (DbParameter p in cmd.Parameters)
                {
                    if (p.Direction == ParameterDirection.ReturnValue) continue;
                    p.Value = i < values.Length && values[i] != null ? values[i] : DBNull.Value;
                    i++;
                }
            }
            else
            {
                foreach (object value in values)
                {
                    DbParameter p = cmd.CreateParameter();
                    p.Value = value ?? DBNull.Value;
                    cmd.Parameters.Add(p);
                }
            }
            return cmd;
        }

        #endregion

        /// <summary>
        /// The parameters as "@a=1, @b='x', @c=NULL" for a logged "exec sp ..." line.
        /// </summary>
        public static string GetParametersString(SqlParameter[] parameters)
        {
            StringBuilder sb = new StringBuilder();
            if (parameters == null) return string.Empty;
            foreach (SqlParameter p in parameters)
            {
                if (p == null) continue;
                if (sb.Length > 0) sb.Append(", ");
                string name = p.ParameterName.StartsWith("@") ? p.ParameterName : "@" + p.ParameterName;
                sb.Append(name).Append('=');
                object v = p.Value;
                if (v == null || v == DBNull.Value) sb.Append("NULL");
                else if (v is string || v is DateTime || v is Guid) sb.Append('\'').Append(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture).Replace("'", "''")).Append('\'');
                else if (v is bool) sb.Append((bool)v ? "1" : "0");
                else sb.Append(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Registers who works through this connection (spRegisterDBSessionContext), so the
        /// database can attribute its change logs.
        /// </summary>
        public void RegisterDBSessionContext(int accountID, short logSourceType, bool forExchange, string pcName, string userName, string context)
        {
            ExecuteProcedureNonQuery("spRegisterDBSessionContext",
                new SqlParameter("@intIDAccount", accountID),
                new SqlParameter("@intLogSourceType", logSourceType),
                new SqlParameter("@bitForExchange", forExchange),
                new SqlParameter("@strPCName", (object)pcName ?? DBNull.Value),
                new SqlParameter("@strUserName", (object)userName ?? DBNull.Value),
                new SqlParameter("@strContext", (object)context ?? DBNull.Value));
        }
    }
}
