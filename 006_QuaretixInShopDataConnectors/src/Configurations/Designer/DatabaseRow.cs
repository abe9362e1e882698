namespace Quaretix.InShop.DataConnectors.Configurations.Designer {
	/// <summary>
	/// A row of a code list of the external system: its identifier and the code shown.
	/// </summary>
	public class DatabaseRow {
		public DatabaseRow(string id) : this(id, id) { }

		public DatabaseRow(string id, string code) {
			ID = id;
			Code = code;
		}

		public string ID { get; private set; }
		public string Code { get; private set; }

		public override string ToString() {
			return Code;
		}
	}
}
