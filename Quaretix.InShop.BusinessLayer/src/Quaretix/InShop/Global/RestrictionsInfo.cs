/*
 * Collects restriction check results in two lists, one for every checked restriction and one for
 * the invalid ones. RestrictionValidityInfoProxy is a separate flat bag of strings, one flag and a
 * nullable rank.
 */
using System.Collections.Generic;
using static Quaretix.InShop.Global.RestrictionChecker;

namespace Quaretix.InShop.Global
{

	public class RestrictionsInfo
	{
		/// <summary>
		/// The constructor is internal, so only this assembly creates one. Both lists start empty
		/// rather than null, and their setters are private, so outside code can only add to the
		/// lists it is given.
		/// </summary>
		internal RestrictionsInfo()
		{
			this.AllRestrictions = new List<RestrictionValidityInfo>();
			this.InvalidRestrictions = new List<RestrictionValidityInfo>();
		}

		public List<RestrictionValidityInfo> AllRestrictions { get; private set; }

		public List<RestrictionValidityInfo> InvalidRestrictions { get; private set; }

	}

	public class RestrictionValidityInfoProxy
	{
		public string Key { get; set; }

		public string CurrentValue { get; set; }

		public string EnabledValue { get; set; }

		public string State { get; set; }

		public string ExceptionType { get; set; }

		public string ExceptionMessage { get; set; }

		public bool BuyEnabled { get; set; }

		public int? Rank { get; set; }

		public string ValueType { get; set; }
	}
}
