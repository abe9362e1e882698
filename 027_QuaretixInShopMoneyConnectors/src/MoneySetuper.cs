using System;
using System.IO;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;

namespace Quaretix.InShop.MoneyConnectors
{
	/// <summary>
	/// Settings of the Money S3 connector: the program, the agenda, its year, password and
	/// e-shop profile, kept as binding parameters, and the preferences.
	/// </summary>
	public class MoneySetuper : BaseSetuper
	{
		public MoneySetuper(string configurationPath) : base(configurationPath)
		{
			PreferenceWraper = Configuration.GetPreferenceWraper<MoneyPreferenceWraper>();
		}

		public MoneyPreferenceWraper PreferenceWraper { get; private set; }

		public string AppPath { get { return GetBindingParameter(); } set { SetBindingParameter(value); } }
		public string Agenda { get { return GetBindingParameter(); } set { SetBindingParameter(value); } }
		public string Year { get { return GetBindingParameter(); } set { SetBindingParameter(value); } }
		public string Password { get { return GetBindingParameter(); } set { SetBindingParameter(value); } }

		public int MoneyIShopID
		{
			get { int id; Int32.TryParse(GetBindingParameter(), out id); return id; }
			set { SetBindingParameter(value.ToString()); }
		}

		/// <summary>
		/// The log Money writes (the MetadataSupported metadata of the export binding).
		/// </summary>
		public string MoneyLogFile
		{
			get { return Configuration.Channels.Export.Binding.GetMetadata(MetadataTypes.MetadataSupported).Value; }
			set { Configuration.Channels.Export.Binding.GetMetadata(MetadataTypes.MetadataSupported).Value = value; }
		}

		public override ValidResult Valid()
		{
			ValidResult result = base.Valid();
			foreach (string message in ConnectionProblems()) result.Add(message);
			return result;
		}

		/// <summary>
		/// True when the Money program is found and an agenda and its year are chosen.
		/// </summary>
		public override bool IsConnected()
		{
			return ConnectionProblems().IsValid;
		}

		private ValidResult ConnectionProblems()
		{
			ValidResult result = new ValidResult();
			if (String.IsNullOrEmpty(AppPath) || !File.Exists(AppPath)) result.Add(String.Format("Program Money nebyl nalezen: {0}", AppPath));
			if (String.IsNullOrEmpty(Agenda)) result.Add("Není vybrána agenda Money.");
			if (String.IsNullOrEmpty(Year)) result.Add("Není vybrán rok agendy Money.");
			return result;
		}
	}
}
