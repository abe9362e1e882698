/*
 * Maps each Money S5 setting to a preference of the same name. The base accessors receive the
 * property name through CallerMemberName, so renaming a property changes which stored preference
 * it reads and writes.
 */
using System;
using Quaretix.InShop.DataConnectors.Configurations;

namespace Quaretix.InShop.DataConnectors.Configurations.Designer {
	/// <summary>
	/// The Money S5 connector's preferences, each stored under its own name.
	/// </summary>
	public class MoneyS5PreferenceWraper : PreferenceWraper {
		public bool ImportCategoryImg { get { return GetBool(); } set { Set(value); } }
		public bool ImportProductAttachmentDB { get { return GetBool(); } set { Set(value); } }
		public bool ImportProductImg { get { return GetBool(); } set { Set(value); } }
		public bool ImportProductImgDB { get { return GetBool(); } set { Set(value); } }
		public string NewLevelParentLevel { get { return GetString(); } set { Set(value); } }
		public int NewLevelParentLevelType { get { return GetInt(); } set { Set(value); } }
		/// <summary>
		/// A missing or unparsable value reads as DateTime.MinValue; the value is written and
		/// parsed in the invariant culture.
		/// </summary>
		public DateTime OrderDateTimeIgnoreTo { get { return GetDateTime(); } set { Set(value); } }
		public bool PrioritizeImageFromDB { get { return GetBool(); } set { Set(value); } }
		public bool UsePriceWithVat { get { return GetBool(); } set { Set(value); } }
		public bool WithAlreadyExportedOrders { get { return GetBool(); } set { Set(value); } }
	}
}
