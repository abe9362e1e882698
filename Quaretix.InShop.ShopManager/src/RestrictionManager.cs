using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Global;
using Quaretix.InShop.Misc.Xml;

namespace Quaretix.InShop.ShopManager
{
    /// <summary>
    /// The shop server's view of its licence restrictions (Global.Restrictions, as loaded from the
    /// database) and of their state (RestrictionChecker, server side).
    /// </summary>
    public class RestrictionManager
    {
        public static readonly RestrictionManager Instance = new RestrictionManager();

        public bool IsDemo
        {
            get { return Restrictions.IsDemo; }
        }

        /// <summary>
        /// The licence's version name.
        /// </summary>
        public string Licence
        {
            get { return Restrictions.VersionName; }
        }

        public RestrictionsInfo CheckRestrictions(BusinessCore core, DBEngine dbEngine)
        {
            return RestrictionChecker.CheckRestrictions(core, dbEngine, false, null);
        }

        /// <summary>
        /// The restrictions' states as plain values for the web service.
        /// </summary>
        public List<RestrictionValidityInfoProxy> ExportForWS(List<RestrictionChecker.RestrictionValidityInfo> restrictions)
        {
            List<RestrictionValidityInfoProxy> result = new List<RestrictionValidityInfoProxy>();
            foreach (RestrictionChecker.RestrictionValidityInfo info in restrictions)
            {
                result.Add(new RestrictionValidityInfoProxy
                {
                    Key = info.Key,
                    CurrentValue = XmlFormatter.Format(info.CurrentValue),
                    EnabledValue = XmlFormatter.Format(info.EnabledValue),
                    State = info.State.ToString(),
                    ExceptionType = info.Error == null ? null : info.Error.GetType().FullName,
                    ExceptionMessage = info.Error == null ? null : info.Error.Message,
                    BuyEnabled = info.BuyEnabled,
                    Rank = info.Rank,
                    ValueType = info.ValueType == null ? null : info.ValueType.FullName
                });
            }
            return result;
        }

        /// <summary>
        /// The restriction's bool value; defaultValue when the licence holds no bool of that name.
        /// </summary>
        public bool IsEnabled(string restrictionName, bool defaultValue)
        {
            object value = Restrictions.GetRestriction(restrictionName);
            return value is bool ? (bool)value : defaultValue;
        }

        /// <summary>
        /// The restriction's value; null when the licence holds none of that name.
        /// </summary>
        public object GetRestriction(string restrictionName)
        {
            return Restrictions.GetRestriction(restrictionName);
        }
    }
}
