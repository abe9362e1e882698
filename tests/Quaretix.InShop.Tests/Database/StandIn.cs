using System;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Designer;

namespace Quaretix.InShop.Tests.Database
{
    /// <summary>
    /// The PostgreSQL stand-in of the shop's database (README): INSHOP_TEST_PG, else the local database
    /// "inshop". The server's side (stubs/SqlServer/SqlServer.sql) is set up first; the installer's script
    /// (objectsdb.sql, run batch by batch as InshopInstaller runs it) and its first-login data
    /// (spInsertBasicAppData) are loaded once, and again when the script changes.
    /// </summary>
    public static class StandIn
    {
        public static string ConnectionString =>
            Environment.GetEnvironmentVariable("INSHOP_TEST_PG")
            ?? "Provider=Npgsql;Host=127.0.0.1;Database=inshop;Username=inshop;Password=inshop";

        static readonly string Dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database");

        static readonly Lazy<bool> Loaded = new Lazy<bool>(Load);

        /// <summary>
        /// An engine on the stand-in, its schema loaded.
        /// </summary>
        public static DBEngine Open()
        {
            bool loaded = Loaded.Value;
            return new DBEngine(ConnectionString);
        }

        /// <summary>
        /// The Designer's settings for the loaded stand-in: the shipped business config and the first login.
        /// </summary>
        public static NameValueCollection Settings
        {
            get
            {
                bool loaded = Loaded.Value;
                return new NameValueCollection { { "ConnectionString", ConnectionString }, { "BusinessConfig", Path.Combine(Dir, "BusinessConfig") },
                    { "LogFolder", Path.Combine(Path.GetTempPath(), "inshop-logs") }, { "UserName", "admin" }, { "Password", "InShop-Start-1" } };
            }
        }

        /// <summary>
        /// A core logged in as the Designer's start does it, then in a transaction: the caller disposes
        /// its DBEngineMod, which rolls back what the test wrote after the login.
        /// </summary>
        public static BusinessCore Login()
        {
            BusinessCore core = Program.Login(Settings);
            core.DBEngineMod.BeginTransaction();
            return core;
        }

        static bool Load()
        {
            // on a connection of its own: the pooled ones, opened after it, take the database's new search path
            using (var server = new DBEngine(ConnectionString + ";Pooling=false"))
                server.ExecuteNonQuery(CommandType.Text, File.ReadAllText(Path.Combine(Dir, "SqlServer.sql")));
            string script = File.ReadAllText(Path.Combine(Dir, "install", "objectsdb.sql"));
            string hash;
            using (SHA1 sha = SHA1.Create())
                hash = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(script)));
            using (var db = new DBEngine(ConnectionString))
            {
                if (hash.Equals(db.ExecuteScalar(CommandType.Text, "SELECT obj_description('public'::regnamespace, 'pg_namespace')")))
                    return true;
                db.ExecuteNonQuery(CommandType.Text, "DROP SCHEMA IF EXISTS public CASCADE; CREATE SCHEMA public");
                LoadScript(db, script);
                db.ExecuteNonQuery(CommandType.Text, "COMMENT ON SCHEMA public IS '" + hash + "'");
            }
            return true;
        }

        static void LoadScript(DBEngine db, string script)
        {
            foreach (string batch in Regex.Split(script, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                if (batch.Trim() != string.Empty)
                    db.ExecuteNonQuery(CommandType.Text, batch);
            }
            db.ExecuteNonQuery(CommandType.StoredProcedure, "spInsertBasicAppData");
        }

        /// <summary>
        /// A new database of its own, loaded as the stand-in is (a schema of the stand-in's database, as the
        /// installer's test makes one), for what a test must commit: its connection string. The caller drops
        /// the schema.
        /// </summary>
        public static string CreateDatabase(string schema)
        {
            using (DBEngine db = Open())
                db.ExecuteNonQuery(CommandType.Text, "CREATE SCHEMA " + schema);
            string connectionString = ConnectionString + ";Search Path=" + schema + ",sys";
            using (var db = new DBEngine(connectionString))
                LoadScript(db, File.ReadAllText(Path.Combine(Dir, "install", "objectsdb.sql")));
            return connectionString;
        }
    }
}
