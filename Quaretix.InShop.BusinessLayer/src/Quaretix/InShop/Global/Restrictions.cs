/*
 * Keeps an in-memory, process-wide table of named restriction settings read from the
 * Global_Restrictions database table. Entries are keyed by the lowercased, trimmed key name, and
 * each value is parsed into the type named in its row. LoadData fills the table once and sets
 * Loaded, and GetRestriction, IsDemo and VersionName read from it. SaveRestrictions replaces every
 * database row, then clears Loaded and reloads. CleanRestrictions empties the table so the next
 * LoadData reads again. ExportTable writes each value's runtime type name into a RestrictionProxy,
 * and GetValue resolves that name back into a type when the rows are loaded.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Xml;

namespace Quaretix.InShop.Global {
    public static class Restrictions {
        private static SafeBool _loaded = new SafeBool(false);
        /// <summary>
        /// Guards LoadData: while this is true, LoadData returns without touching the database.
        /// SaveRestrictions and CleanRestrictions set it back to false to force a reload.
        /// </summary>
        public static bool Loaded {
            get {
                return _loaded.Bool;
            }
            set {
                _loaded.Change(value);
            }
        }

        public delegate void ExceptionHandler(System.Exception ex);
        /// <summary>
        /// Raised for a row whose fields or value cannot be read or parsed. With no subscriber the
        /// error is dropped, and loading goes on with the next row.
        /// </summary>
        public static event ExceptionHandler OnReadItemFromDBException;
        /// <summary>
        /// Raised when the query itself fails. Loaded then stays false, so the next LoadData call
        /// tries again.
        /// </summary>
        public static event ExceptionHandler OnLoadDataFromDBException;

        //restriction: tasks scheduler
        public const string SCHEDULETASKSRESTRICTION = "scheduletasks_enabled";

        public const string HEUREKACARTRESTRICTION = "heurekacartserver";

        //restriction :loyalty module
        public const string LOYALTYMODULERESTRICTION = "loyalty module";

        /// <summary>
        /// The dictionary instance is also the lock object for LoadData and CleanRestrictions.
        /// GetRestriction and ExportTable read it without taking that lock.
        /// </summary>
        public static Dictionary<string, RestrictionValue> Table { get; private set; } = new Dictionary<string, RestrictionValue>();

        public static void LoadData(DBEngine dbEngine) {
            //the synchronization was required to fix the issue: Destination array is not long enough to copy all the items in the collection. Check array index and length
            if (!System.Threading.Monitor.TryEnter(Table)) return;
            try {
                if (!Loaded) {
                    try {
                        Table.Clear();
                        string key;
                        string svalue;
                        string valuetype;
                        object oval;
                        // Unranked rows sort as rank 1000000, after ranked ones. Because rows are
                        // stored with Table[key] =, when two rows reduce to the same lowercased,
                        // trimmed key the later one replaces the earlier: a row with rank 5 is
                        // overwritten by an unranked row with the same key.
                        string SQL = "SELECT [KeyName],[Value],[ValueType],[Version],[Rank],[BuyEnabled] FROM [Global_Restrictions] ORDER BY isNull([Rank],1000000)";
                        using (System.Data.Common.DbDataReader dr = dbEngine.ExecuteReader("LoadGlobalRestrictions", System.Data.CommandType.Text, SQL)) {
                            while (dr.Read()) {
                                try {
                                    key = dr.GetString(0).ToLower().Trim();
                                    svalue = dr.GetString(1).Trim();
                                    valuetype = dr.GetString(2);
                                    // A value that fails to parse becomes null, but the entry is
                                    // still stored. GetRestriction then returns null for it, and
                                    // ExportTable leaves it out.
                                    oval = GetValue(svalue, valuetype);
                                    Table[key] = new RestrictionValue();
                                    Table[key].Value = oval;
                                    Table[key].ValueType = valuetype;
                                    if (!dr.IsDBNull(3)) Table[key].Version = dr.GetString(3);
                                    if (!dr.IsDBNull(4)) Table[key].Rank = dr.GetInt32(4);
                                    if (!dr.IsDBNull(5)) Table[key].BuyEnabled = dr.GetBoolean(5);
                                } catch (System.Exception ex) {
                                    if (OnReadItemFromDBException != null)
                                        OnReadItemFromDBException(ex);
                                }
                            }
                            // Set even when some rows failed, so those rows stay missing until the
                            // table is cleaned or saved again.
                            Loaded = true;
                        }
                    } catch (System.Exception ex) {
                        if (OnLoadDataFromDBException != null)
                            OnLoadDataFromDBException(ex);
                    } finally {
                    }
                }
            } finally {
                System.Threading.Monitor.Exit(Table);
            }
        }

        public static object GetRestriction(string key) {
            // Only lowercasing is applied here, while stored keys were also trimmed. A key with
            // surrounding spaces therefore finds nothing and yields null, the same result as an
            // absent key.
            key = key.ToLower();
            if (Table.ContainsKey(key.ToLower())) {
                return Table[key].Value;
            } else
                return null;
        }

        public static List<RestrictionProxy> ExportTable() {
            List<RestrictionProxy> proxyRestrictions = new List<RestrictionProxy>();
            foreach (string key in Table.Keys) {
                if (Table[key].Value != null) {
                    RestrictionProxy proxy = new RestrictionProxy();
                    proxy.Key = key;
                    proxy.Value = XmlFormatter.Format(Table[key].Value);
                    // Writes the full name of the parsed value's runtime type, for example
                    // System.Int32, which Type.GetType in GetValue resolves when the rows are
                    // loaded again.
                    proxy.ValueType = Table[key].Value.GetType().ToString();
                    proxy.Version = Table[key].Version;
                    proxy.BuyEnabled = Table[key].BuyEnabled;
                    proxy.Rank = Table[key].Rank;
                    proxyRestrictions.Add(proxy);
                }
            }
            return proxyRestrictions;
        }

        private static object GetValue(string Value, string ValueType) {
            try {
                // The type name is matched case-insensitively, and an unknown name yields null
                // instead of an exception; the text is then parsed as a string.
                Type t = Type.GetType(ValueType, false, true);
                if (t == null)
                    t = typeof(string);
                return XmlFormatter.Parse(Value, t);
            } catch (System.Exception ex) {
                if (OnReadItemFromDBException != null)
                    OnReadItemFromDBException(ex);
                return null;
            }
        }

        public static void SaveRestrictions(List<RestrictionProxy> proxyRestrictions, DBEngine dbEngine) {
            // With no connection string, nothing is deleted, written or reloaded.
            if (string.IsNullOrEmpty(dbEngine.ConnectionString)) return;
            try {
                dbEngine.BeginTransaction();
                // Every existing row is removed before the proxies are inserted in the same
                // transaction, so the table ends up holding exactly the non-null entries of the
                // list.
                dbEngine.ExecuteNonQuery("DeleteGlobalRestrictions", System.Data.CommandType.Text, "Delete [Global_Restrictions]");
                foreach (RestrictionProxy proxy in proxyRestrictions) {
                    if (proxy != null) {
                        System.Data.SqlClient.SqlParameter[] param = new System.Data.SqlClient.SqlParameter[6];
                        param[0] = new System.Data.SqlClient.SqlParameter("@KeyName", proxy.Key);
                        param[1] = new System.Data.SqlClient.SqlParameter("@Value", proxy.Value);
                        param[2] = new System.Data.SqlClient.SqlParameter("@ValueType", proxy.ValueType);
                        param[3] = new System.Data.SqlClient.SqlParameter("@Version", proxy.Version);
                        param[4] = new System.Data.SqlClient.SqlParameter("@BuyEnabled", proxy.BuyEnabled);
                        if (proxy.Rank.HasValue)
                            param[5] = new System.Data.SqlClient.SqlParameter("@Rank", proxy.Rank.Value);
                        else
                            param[5] = new System.Data.SqlClient.SqlParameter("@Rank", (object)null);
                        dbEngine.ExecuteNonQuery("Global_sp_AddRestriction", System.Data.CommandType.StoredProcedure, "Global_sp_AddRestriction", param);
                    }
                }
                dbEngine.CommitTransaction();
                // Cleared first so that the following LoadData does not skip the reload because
                // the table was already loaded.
                Loaded = false;
                LoadData(dbEngine);
            } catch (System.Exception) {
            }
        }

        public static bool IsDemo {
            get {
                // A missing entry, or one whose value is not a bool, counts as demo mode.
                object b = GetRestriction("demo_state");
                if (b != null && b is bool) return (bool)b;
                else
                    return true;
            }
        }

        public static DateTime GetLastModification(DBEngine dbEngine) {
            DateTime utcdt = DateTime.MinValue;
            const string SQL = "select Top 1 [LastModified]  from [Global_Restrictions] order by LastModified desc";
            object ret = dbEngine.ExecuteScalar("GlobalRestrictions.GetLastModification", CommandType.Text, SQL);
            // ExecuteScalar yields null when the table has no rows, in which case
            // DateTime.MinValue is returned.
            if (ret != null)
                utcdt = Convert.ToDateTime(ret);
            return utcdt;
        }

        public static string VersionName {
            get {
                object b = GetRestriction("version_name");
                if (b != null && b is string) return (string)b;
                else
                    return "professional";
            }
        }

        public static void CleanRestrictions() {
            // Unlike LoadData, this waits for the lock, so it blocks until a running load has
            // finished and then empties its result.
            lock (Table) {
                Loaded = false;
                Table.Clear();
            }
        }
    }
}
