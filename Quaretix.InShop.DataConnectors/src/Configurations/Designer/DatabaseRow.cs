namespace Quaretix.InShop.DataConnectors.Configurations.Designer {
	/// <summary>
	/// A row of a code list of the external system: its identifier and the code shown (lists of
	/// them are kept as XML by XmlSerializer).
	/// </summary>
	public class DatabaseRow {
		public DatabaseRow() { }

		public DatabaseRow(string id) : this(id, id) { }

		public DatabaseRow(string id, string code) {
			ID = id;
			Code = code;
		}

		public string ID { get; set; }
		public string Code { get; set; }

		public override string ToString() {
			return Code;
		}
	}
}
