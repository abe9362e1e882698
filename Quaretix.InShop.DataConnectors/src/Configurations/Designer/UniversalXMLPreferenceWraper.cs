/*
 * Maps the universal XML connector's settings to preferences named after each property, through
 * the CallerMemberName argument of the base accessors.
 */
using System;
using Quaretix.InShop.DataConnectors.Configurations;

namespace Quaretix.InShop.DataConnectors.Configurations.Designer {
	/// <summary>
	/// The universal XML connector's preferences, each stored under its own name.
	/// </summary>
	public class UniversalXMLPreferenceWraper : PreferenceWraper {
		public bool ImportWithSelectedLanguague { get { return GetBool(); } set { Set(value); } }
		public int ImportWithSelectedLanguagueID { get { return GetInt(); } set { Set(value); } }
		public string NewLevelParentLevel { get { return GetString(); } set { Set(value); } }
		public int NewLevelParentLevelType { get { return GetInt(); } set { Set(value); } }
		/// <summary>
		/// Kept as free text and passed through exactly as stored; a missing value reads as null.
		/// </summary>
		public string OrderStateExportDisable { get { return GetString(); } set { Set(value); } }
		public bool UseTreeAsDepartment { get { return GetBool(); } set { Set(value); } }
		public bool WithAlreadyExportedOrders { get { return GetBool(); } set { Set(value); } }
	}
}
