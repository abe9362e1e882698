using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Quaretix.InShop.DataConnectors.Configurations.Designer;

namespace Quaretix.InShop.MoneyConnectors
{
	/// <summary>
	/// An agenda of Money S3: a folder of Money's data folder, named by the agenda's code, read
	/// through Money's DAT files (Mon2kdbe):
	///   Money.ini (or its table form Money.dat): the agenda's configuration; the section [Agenda]
	///     holds its name (name), each section [iMoneyN] an e-shop connector (shopid, shopname, and
	///     pricelists: the codes of the e-shop's basic price lists, separated by ";");
	///   Ceniky.dat: the agenda's price lists (the short names, Zkrat);
	///   Sklady.dat: the agenda's storerooms (Zkrat and Nazev, in the price lists' form);
	///   a subfolder named by a year (e.g. 2024): an accounting year of the agenda.
	/// What cannot be read is kept in ErrorMesagess.
	/// </summary>
	public class MoneyAgenda
	{
		public const string ConfigFileName = "Money.ini";
		public const string PriceListsFileName = "Ceniky.dat";
		public const string StoreroomsFileName = "Sklady.dat";

		private readonly string _folder;
		private readonly Dictionary<int, List<string>> _basicPriceListCodes = new Dictionary<int, List<string>>();
		private List<DatabaseRow> _priceLists;

		internal MoneyAgenda(string folder)
		{
			_folder = folder;
			Code = Path.GetFileName(folder.TrimEnd(Path.DirectorySeparatorChar, '\\'));
			Name = Code;
			ErrorMesagess = new List<string>();
			EObchodConnectors = new List<MoneyEObchodConnector>();
			Years = new List<string>();

			foreach (string year in Directory.GetDirectories(folder))
				if (Regex.IsMatch(Path.GetFileName(year), @"^\d{4}$"))
					Years.Add(Path.GetFileName(year));
			Years.Sort();

			try
			{
				using (Mon2kdbeDatExecutor config = new Mon2kdbeDatExecutor(Path.Combine(folder, ConfigFileName)))
				{
					if (config.TryFindSectionsByName("agenda").Count > 0 && !String.IsNullOrEmpty(config["[Agenda]"]["name"]))
						Name = config["[Agenda]"]["name"];
					foreach (MoneyIShop shop in new MoneyDatIShopHelper(config).MIShops)
						EObchodConnectors.Add(new MoneyEObchodConnector(shop));
					foreach (string section in config.TryFindSectionsByName("imoney"))
					{
						int id;
						Int32.TryParse(config[section]["shopid"], out id);
						_basicPriceListCodes[id] = new List<string>((config[section]["pricelists"] ?? String.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
					}
				}
			}
			catch (Exception ex)
			{
				ErrorMesagess.Add(String.Format("Agenda {0}: {1}", Code, ex.Message));
			}
		}

		public string Code { get; private set; }

		public string Name { get; private set; }

		public List<string> ErrorMesagess { get; private set; }

		/// <summary>The agenda's accounting years, in order.</summary>
		public List<string> Years { get; private set; }

		public List<MoneyEObchodConnector> EObchodConnectors { get; private set; }

		/// <summary>
		/// The agenda's storerooms (Sklady.dat), read on each call; throws when they cannot be read.
		/// </summary>
		public List<DatabaseRow> StoreroomList
		{
			get { return ReadCodes(Path.Combine(_folder, StoreroomsFileName)); }
		}

		/// <summary>
		/// The e-shop's basic price lists among the agenda's price lists.
		/// </summary>
		public List<DatabaseRow> GetBasicPriceLists(int eshopId)
		{
			List<string> basic = BasicCodes(eshopId);
			return PriceLists.FindAll(p => basic.Contains(p.Code));
		}

		/// <summary>
		/// The agenda's other price lists (without the e-shop's basic ones).
		/// </summary>
		public List<DatabaseRow> GetExtendedPriceListsWihoutBasic(int eshopId)
		{
			List<string> basic = BasicCodes(eshopId);
			return PriceLists.FindAll(p => !basic.Contains(p.Code));
		}

		public List<DatabaseRow> GetAllPriceLists(int eshopId)
		{
			return new List<DatabaseRow>(PriceLists);
		}

		/// <summary>
		/// The e-shop's basic price lists read anew from the agenda of that code in Money's data
		/// folder.
		/// </summary>
		public List<DatabaseRow> GetBasicPriceLists(string agendaCode, int eshopId, string appPath, string password, string dllPath, string dataPath)
		{
			return Reload(agendaCode, dataPath).GetBasicPriceLists(eshopId);
		}

		public List<DatabaseRow> GetExtendedPriceListsWihoutBasic(string agendaCode, int eshopId, string appPath, string password, string dllPath, string dataPath)
		{
			return Reload(agendaCode, dataPath).GetExtendedPriceListsWihoutBasic(eshopId);
		}

		public override string ToString()
		{
			return Name;
		}

		private MoneyAgenda Reload(string agendaCode, string dataPath)
		{
			MoneyAgenda agenda = new MoneyAgenda(Path.Combine(dataPath, agendaCode));
			_basicPriceListCodes.Clear();
			foreach (KeyValuePair<int, List<string>> codes in agenda._basicPriceListCodes)
				_basicPriceListCodes[codes.Key] = codes.Value;
			_priceLists = agenda.PriceLists;
			return this;
		}

		private List<string> BasicCodes(int eshopId)
		{
			List<string> codes;
			return _basicPriceListCodes.TryGetValue(eshopId, out codes) ? codes : new List<string>();
		}

		private List<DatabaseRow> PriceLists
		{
			get
			{
				if (_priceLists == null)
				{
					try
					{
						_priceLists = ReadCodes(Path.Combine(_folder, PriceListsFileName));
					}
					catch (Exception ex)
					{
						ErrorMesagess.Add(String.Format("Agenda {0}: {1}", Code, ex.Message));
						_priceLists = new List<DatabaseRow>();
					}
				}
				return _priceLists;
			}
		}

		/// <summary>
		/// The short names (Zkrat) of a table of Money in the price lists' form.
		/// </summary>
		private static List<DatabaseRow> ReadCodes(string datFile)
		{
			List<DatabaseRow> rows = new List<DatabaseRow>();
			using (Mon2kdbePriceDatExecutor table = new Mon2kdbePriceDatExecutor(datFile))
			{
				for (int i = 0; i < table.Count(); i++)
					rows.Add(new DatabaseRow(table.GetShortName(i)));
			}
			return rows;
		}
	}
}
