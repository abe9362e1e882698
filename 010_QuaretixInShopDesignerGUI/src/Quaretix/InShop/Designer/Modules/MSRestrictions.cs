using System.Collections.Generic;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Global;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// The licence restrictions as the Designer's lists check them, read through the business
    /// layer's Restrictions from the table Global_Restrictions of the database set in DbEngine.
    /// IsDemo and a missing key follow Restrictions (no "demo_state": demo; no key: no limit).
    /// </summary>
    public class MSRestrictions
    {
        private static readonly MSRestrictions _instance = new MSRestrictions();

        public static MSRestrictions Instance
        {
            get { return _instance; }
        }

        /// <summary>The database the restrictions are read from (the codebooks set it).</summary>
        public DBEngine DbEngine { get; set; }

        /// <summary>Reads the restrictions once, when they are not read yet and a database is set.</summary>
        public void TryLoadData()
        {
            if (!Restrictions.Loaded && DbEngine != null)
                Restrictions.LoadData(DbEngine);
        }

        public bool Loaded
        {
            get { return Restrictions.Loaded; }
        }

        public bool IsDemo
        {
            get { return Restrictions.IsDemo; }
        }

        /// <summary>The licence the restrictions come with (their version), empty when there are none.</summary>
        public string Licence
        {
            get
            {
                foreach (RestrictionValue value in Restrictions.Table.Values)
                    if (!string.IsNullOrEmpty(value.Version))
                        return value.Version;
                return string.Empty;
            }
        }

        public List<MSRestrictionProxy> RestrictionProxyList
        {
            get
            {
                List<MSRestrictionProxy> result = new List<MSRestrictionProxy>();
                foreach (KeyValuePair<string, RestrictionValue> pair in Restrictions.Table)
                    result.Add(new MSRestrictionProxy { Key = pair.Key, Value = pair.Value.Value, Licence = pair.Value.Version });
                return result;
            }
        }

        /// <summary>The restriction of the key (any case), null when there is none.</summary>
        public static MSRestrictionProxy FindRestrictionProxy(string key)
        {
            foreach (MSRestrictionProxy proxy in Instance.RestrictionProxyList)
                if (string.Equals(proxy.Key, key, System.StringComparison.OrdinalIgnoreCase))
                    return proxy;
            return null;
        }
    }
}
