using System;
using System.Collections.Generic;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;

namespace Quaretix.InShop.DataConnectors.Configurations.Designer {
	/// <summary>
	/// Settings of the Money S5 connector: its SQL Server database and e-shop, kept as binding
	/// parameters, and its preferences.
	/// </summary>
	public class MoneyS5Setuper : BaseSetuper {
		public MoneyS5Setuper(string configurationPath) : base(configurationPath) {
			PreferenceWraper = Configuration.GetPreferenceWraper<MoneyS5PreferenceWraper>();
		}

		public MoneyS5PreferenceWraper PreferenceWraper { get; private set; }

		public string SQLServerName { get { return GetBindingParameter(); } set { SetBindingParameter(value); } }
		public string SQLInstanceName { get { return GetBindingParameter(); } set { SetBindingParameter(value); } }
		public bool SQLLocalAtribute { get { return GetBindingParameter() == bool.TrueString; } set { SetBindingParameter(value.ToString()); } }
		public bool SQLAuthorization { get { return GetBindingParameter() == bool.TrueString; } set { SetBindingParameter(value.ToString()); } }
		public string SQLID { get { return GetBindingParameter(); } set { SetBindingParameter(value); } }
		public string SQLPassword { get { return GetBindingParameter(); } set { SetBindingParameter(value); } }
		public string SQLDB { get { return GetBindingParameter(); } set { SetBindingParameter(value); } }
		public string eShopGUID { get { return GetBindingParameter(); } set { SetBindingParameter(value); } }
		public string eShopName { get { return GetBindingParameter(); } set { SetBindingParameter(value); } }

		/// <summary>
		/// The SQL commands of the configuration for direct reads of Money S5's database (the export
		/// binding's parameters of type SQLAccess, each named after what it reads).
		/// </summary>
		public List<Parameter> SQLAccessCommands {
			get { return Configuration.Channels.Export.Binding.GetParameterByType("SQLAccess"); }
		}

		/// <summary>
		/// The log Money S5 writes (the MetadataSupported metadata of the export binding).
		/// </summary>
		public string MoneyLogFile {
			get { return Configuration.Channels.Export.Binding.GetMetadata(MetadataTypes.MetadataSupported).Value; }
			set { Configuration.Channels.Export.Binding.GetMetadata(MetadataTypes.MetadataSupported).Value = value; }
		}

		public override ValidResult Valid() {
			ValidResult result = base.Valid();
			foreach (string message in ConnectionProblems()) result.Add(message);
			return result;
		}

		/// <summary>
		/// True when the database and the e-shop are set (no connection is opened).
		/// </summary>
		public override bool IsConnected() {
			return ConnectionProblems().IsValid;
		}

		private ValidResult ConnectionProblems() {
			ValidResult result = new ValidResult();
			if (String.IsNullOrEmpty(SQLServerName)) result.Add("Není nastaven SQLServerName k DB Money S5.");
			if (SQLAuthorization && String.IsNullOrEmpty(SQLID)) result.Add("Není nastaveno přihlašovací jméno k DB Money S5.");
			if (SQLAuthorization && String.IsNullOrEmpty(SQLPassword)) result.Add("Není nastaveno heslo k DB Money S5.");
			if (String.IsNullOrEmpty(SQLDB)) result.Add("Není nastaveno jméno DB k Money S5.");
			if (String.IsNullOrEmpty(eShopGUID)) result.Add("Není nastaven eShop pro datovou výměnu v DB Money S5.");
			return result;
		}
	}
}
