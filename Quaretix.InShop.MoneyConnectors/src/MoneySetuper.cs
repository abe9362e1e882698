using System;
using System.Collections.Generic;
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
		/// <summary>
		/// Which orders the export to Money takes by their date: all, those of the accounting year
		/// set (AccountingYearFrom/To), or those of the year chosen in Money.
		/// </summary>
		public enum ExportOrderYear
		{
			All = 0,
			AccountingYear = 1,
			AccountingYearFromMoney = 2
		}

		/// <summary>
		/// What the description of an order exported to Money is made of: the text set
		/// (OrderDescription), the order's number or the customer's note.
		/// </summary>
		public enum ExportOrderDescriptionFrom
		{
			Text = 0,
			OrderNumber = 1,
			CustomerNote = 2
		}

		/// <summary>
		/// The agendas GetAgends read last.
		/// </summary>
		public static List<MoneyAgenda> Agends { get; private set; } = new List<MoneyAgenda>();

		/// <summary>
		/// The agendas of Money S3 (MoneyAgenda): the folders of Money's data folder (dataPath) with
		/// an agenda's configuration, in the order of their codes. The program (appPath), its password
		/// and the folder of its libraries (dllPath) are those of the connection; the agendas' files
		/// are read through Mon2kdbe.
		/// </summary>
		public static List<MoneyAgenda> GetAgends(string appPath, string password, string dllPath, string dataPath)
		{
			List<MoneyAgenda> agends = new List<MoneyAgenda>();
			if (!String.IsNullOrEmpty(dataPath) && Directory.Exists(dataPath))
			{
				List<string> folders = new List<string>(Directory.GetDirectories(dataPath));
				folders.Sort(StringComparer.OrdinalIgnoreCase);
				foreach (string folder in folders)
				{
					string config = Path.Combine(folder, MoneyAgenda.ConfigFileName);
					if (File.Exists(config) || File.Exists(Path.ChangeExtension(config, ".dat")))
						agends.Add(new MoneyAgenda(folder));
				}
			}
			Agends = agends;
			return agends;
		}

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
