using System;
using System.IO;

namespace Quaretix.InShop.DataConnectors.Configurations.Designer {
	/// <summary>
	/// Settings of the Pohoda connector: the program, its data file and login, kept as binding
	/// parameters, and its preferences.
	/// </summary>
	public class PohodaSetuper : BaseSetuper {
		public PohodaSetuper(string configurationPath) : base(configurationPath) {
			PreferenceWraper = Configuration.GetPreferenceWraper<PohodaPreferenceWraper>();
		}

		public PohodaPreferenceWraper PreferenceWraper { get; private set; }

		public string AppPath { get { return GetBindingParameter(); } set { SetBindingParameter(value); } }
		public string DataFile { get { return GetBindingParameter(); } set { SetBindingParameter(value); } }
		public string User { get { return GetBindingParameter(); } set { SetBindingParameter(value); } }
		public string Password { get { return GetBindingParameter(); } set { SetBindingParameter(value); } }

		public override ValidResult Valid() {
			ValidResult result = base.Valid();
			foreach (string message in ConnectionProblems()) result.Add(message);
			return result;
		}

		/// <summary>
		/// True when the Pohoda program and its data file are found.
		/// </summary>
		public override bool IsConnected() {
			return ConnectionProblems().IsValid;
		}

		private ValidResult ConnectionProblems() {
			ValidResult result = new ValidResult();
			if (String.IsNullOrEmpty(AppPath) || !File.Exists(AppPath)) result.Add(String.Format("Program Pohoda nebyl nalezen: {0}", AppPath));
			if (String.IsNullOrEmpty(DataFile) || !File.Exists(DataFile)) result.Add(String.Format("Datový soubor Pohody nebyl nalezen: {0}", DataFile));
			return result;
		}
	}
}
