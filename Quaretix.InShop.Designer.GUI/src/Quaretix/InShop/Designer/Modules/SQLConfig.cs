/*
 * Caches the DesignerConfig table in memory as strings keyed by section and key, and tracks which
 * keys have been written. Reads never touch the database; only LoadConfig and ApplyChanges call
 * the DBEngine. Values are stored and parsed in the invariant culture, so text written by
 * WriteValue round-trips through the typed reads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Globalization;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// The Designer's settings kept in the shop's database (table DesignerConfig): values by
    /// section ("core.Settings", "Modules.&lt;module&gt;" ...) and key. LoadConfig reads them all;
    /// WriteValue changes the value here (null removes it) and ApplyChanges writes the changed ones
    /// to the database. A missing value reads as an empty string (ReadString) or, for the typed
    /// reads, throws.
    /// </summary>
    public class SQLConfig : IConfigProvider
    {
        public const string GlobalSettingSection = "Global";
        public const string UploadOnlyChangedFilesInChangeMode = "UploadOnlyChangedFilesInChangeMode";

        /// <summary>
        /// Filled in by ReadExisting with the section as {0} and the key as {1}.
        /// </summary>
        const string EX_MSG = "Hodnotu '{1}' ze sekce '{0}' není možné převést na požadovaný typ!";

        private readonly DBEngine _dbEngine;
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();
        /// <summary>
        /// Holds the paths written since the last load or apply, removals included; as a set, it
        /// applies repeated writes of one key only once.
        /// </summary>
        private readonly HashSet<string> _changed = new HashSet<string>();

        public SQLConfig(DBEngine dbEngine)
        {
            _dbEngine = dbEngine;
        }

        /// <summary>
        /// Reads every value from the database; changes not yet applied are lost.
        /// </summary>
        public void LoadConfig()
        {
            _values.Clear();
            // Clearing the pending set as well keeps old changes from being written over the
            // freshly read values.
            _changed.Clear();
            using (DbDataReader reader = _dbEngine.ExecuteReader(CommandType.Text, "SELECT strSection, strKey, strValue FROM DesignerConfig"))
            {
                while (reader.Read())
                    _values[Path(reader.GetString(0), reader.GetString(1))] = reader.IsDBNull(2) ? string.Empty : reader.GetString(2);
            }
        }

        /// <summary>
        /// Writes the values changed since the last LoadConfig or ApplyChanges.
        /// </summary>
        public void ApplyChanges()
        {
            foreach (string path in _changed)
            {
                // The path is split at the first "::" back into section and key.
                int pos = path.IndexOf("::", StringComparison.Ordinal);
                SqlParameter section = new SqlParameter("@strSection", path.Substring(0, pos));
                SqlParameter key = new SqlParameter("@strKey", path.Substring(pos + 2));
                // Each changed key is deleted and, if it still has a value, inserted again; a key
                // removed by WriteValue(null) ends with only the delete. The insert gets new
                // parameter objects holding the same values.
                _dbEngine.ExecuteNonQuery(CommandType.Text, "DELETE FROM DesignerConfig WHERE strSection = @strSection AND strKey = @strKey", section, key);
                string value;
                if (_values.TryGetValue(path, out value))
                    _dbEngine.ExecuteNonQuery(CommandType.Text, "INSERT INTO DesignerConfig (strSection, strKey, strValue) VALUES (@strSection, @strKey, @strValue)",
                        new SqlParameter("@strSection", section.Value), new SqlParameter("@strKey", key.Value), new SqlParameter("@strValue", value));
            }
            // Reached only when every write succeeded. If one throws, the pending set stays and a
            // later call writes those keys again.
            _changed.Clear();
        }

        public bool ValueExists(string section, string key)
        {
            return _values.ContainsKey(Path(section, key));
        }

        public object ReadValue(string section, string key)
        {
            string value;
            return _values.TryGetValue(Path(section, key), out value) ? value : null;
        }

        public string ReadString(string section, string key)
        {
            return (string)ReadValue(section, key) ?? string.Empty;
        }

        public int ReadInteger(string section, string key)
        {
            // A missing key throws from ReadExisting, and text that does not parse, e.g. "4.2",
            // throws from Convert; "42" gives 42.
            return Convert.ToInt32(ReadExisting(section, key), CultureInfo.InvariantCulture);
        }

        public long ReadInt64(string section, string key)
        {
            return Convert.ToInt64(ReadExisting(section, key), CultureInfo.InvariantCulture);
        }

        public bool ReadBoolean(string section, string key)
        {
            // Accepts "True" or "false" in any case, as written by WriteValue(true); "1" does not
            // parse and throws.
            return Convert.ToBoolean(ReadExisting(section, key), CultureInfo.InvariantCulture);
        }

        public void WriteValue(string section, string key, object value)
        {
            string path = Path(section, key);
            if (value == null)
                _values.Remove(path);
            else
                _values[path] = Convert.ToString(value, CultureInfo.InvariantCulture);
            // Marked even when the value is unchanged, so ApplyChanges rewrites it.
            _changed.Add(path);
        }

        private object ReadExisting(string section, string key)
        {
            object result = ReadValue(section, key);
            if (result == null) throw new Exception(string.Format(EX_MSG, section, key));
            return result;
        }

        private static string Path(string section, string key)
        {
            return section + "::" + key;
        }
    }
}
