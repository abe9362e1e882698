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

        /// <summary>
        /// Reads the restrictions when they are not read yet, or again with reload, when a database
        /// is set.
        /// </summary>
        public void TryLoadData(bool reload)
        {
            if (reload && DbEngine != null)
                Restrictions.LoadData(DbEngine);
            else
                TryLoadData();
        }

        /// <summary>
        /// The Designer's infrastructure the restrictions' messages are written for (the modules set it).
        /// </summary>
        public DesignerInfrastructure Infrastructure { get; set; }

        /// <summary>
        /// The broken restrictions, one line each ("&lt;BR&gt;" between them, for the HTML dialogs): the
        /// restriction's own remark, or its key with the current and the allowed value.
        /// </summary>
        public string GetBrokenRestrictionsText(List<RestrictionChecker.RestrictionValidityInfo> invalidRestrictions)
        {
            List<string> lines = new List<string>();
            foreach (RestrictionChecker.RestrictionValidityInfo info in invalidRestrictions)
            {
                string remark = info.GetViolationRemark();
                lines.Add(string.IsNullOrEmpty(remark) ? string.Format("{0}: {1} / {2}", info.Key, info.CurrentValue, info.EnabledValue) : remark);
            }
            return string.Join("<BR>", lines);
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

        /// <summary>
        /// The number the restriction of the key (any case) allows, and the licence it comes with;
        /// null when there is no such restriction (no limit).
        /// </summary>
        public int? GetIntRestrictionValue(string key, out DesignerGlobalConstants.Constants.EnumLicence licence)
        {
            TryLoadData();
            licence = default(DesignerGlobalConstants.Constants.EnumLicence);
            foreach (KeyValuePair<string, RestrictionValue> pair in Restrictions.Table)
            {
                if (!string.Equals(pair.Key, key, System.StringComparison.OrdinalIgnoreCase) || pair.Value.Value == null)
                    continue;
                licence = (DesignerGlobalConstants.Constants.EnumLicence)(pair.Value.Rank ?? 0);
                return System.Convert.ToInt32(pair.Value.Value);
            }
            return null;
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
