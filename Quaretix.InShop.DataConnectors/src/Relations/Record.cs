using System;

namespace Quaretix.InShop.DataConnectors.Relations {
	/// <summary>
	/// A pair of a shop identifier and the external system's identifier, with the time it was
	/// last transferred (null: not yet).
	/// </summary>
	public class Record {
		public Record(string inShopID, string externalID) : this(inShopID, externalID, null) { }

		public Record(string inShopID, string externalID, DateTime? updated) {
			InShopID = inShopID;
			ExternalID = externalID;
			Updated = updated;
		}

		public string InShopID { get; set; }
		public string ExternalID { get; set; }
		public DateTime? Updated { get; set; }
	}
}
