using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;

namespace Quaretix.InShop.DataConnectors.Configurations.Designer {
	/// <summary>
	/// Settings of a deployed connector over its configuration file: a subclass reads them in its
	/// constructor, checks them (Valid) and writes them back (PrepareToSave) before Save.
	/// </summary>
	public abstract class BaseSetuper {
		private readonly Dictionary<string, List<Mapping>> _mappings = new Dictionary<string, List<Mapping>>();

		protected BaseSetuper(string configurationPath) {
			ConfigurationPath = configurationPath;
			Configuration = ConfigurationManager.Load(configurationPath);
			TransferRulesSetting = new TransferRulesSetting(Channel.Child(Configuration.Document.DocumentElement, "transferRules"));
		}

		public string ConfigurationPath { get; private set; }

		public Configuration Configuration { get; private set; }

		public Locations ImportLocations {
			get { return Configuration.Channels.Import.Locations; }
		}

		public Locations ExportLocations {
			get { return Configuration.Channels.Export.Locations; }
		}

		/// <summary>
		/// Where the runs write their log (the LogFolder metadata of the import binding).
		/// </summary>
		public string LogFolder {
			get { return Configuration.Channels.Import.Binding.GetMetadata(MetadataTypes.LogFolder).Value; }
			set { Configuration.Channels.Import.Binding.GetMetadata(MetadataTypes.LogFolder).Value = value; }
		}

		public string OldLogFolder {
			get { return Preference("OldLogFolder"); }
			set { Configuration.setPreference("OldLogFolder", value); }
		}

		public bool IsLogServiceEnable {
			get { return Preference("IsLogServiceEnable") == bool.TrueString; }
			set { Configuration.setPreference("IsLogServiceEnable", value.ToString()); }
		}

		public bool IsBackupIsEnable {
			get { return Preference("IsBackupIsEnable") == bool.TrueString; }
			set { Configuration.setPreference("IsBackupIsEnable", value.ToString()); }
		}

		public TransferRulesSetting TransferRulesSetting { get; private set; }

		/// <summary>
		/// The code tables between the shop and the external system, each kept in the
		/// configuration under the property's name (universalBindings of both channels).
		/// </summary>
		public List<Mapping> RateTypesMapping { get { return MappingList(); } }
		public List<Mapping> DefaultStandardRateMapping { get { return MappingList(); } }
		public List<Mapping> PricelistMapping { get { return MappingList(); } }
		public List<Mapping> CurrencyMapping { get { return MappingList(); } }
		public List<Mapping> CountryMapping { get { return MappingList(); } }
		public List<Mapping> PaymentTypesMapping { get { return MappingList(); } }
		public List<Mapping> DeliveryMethodsMapping { get { return MappingList(); } }
		public List<Mapping> LanguagesMapping { get { return MappingList(); } }
		public List<Mapping> OrderStateMapping { get { return MappingList(); } }
		public List<Mapping> StoreMapping { get { return MappingList(); } }
		public List<Mapping> FlagsTypesMapping { get { return MappingList(); } }
		public List<Mapping> OwnFieldsMapping { get { return MappingList(); } }

		/// <summary>
		/// Checks what every connector needs: the stylesheet folder of each channel and the
		/// stylesheets of the routes of the entities that run.
		/// </summary>
		public virtual ValidResult Valid() {
			ValidResult result = new ValidResult();
			foreach (Channel channel in new Channel[] { Configuration.Channels.Import, Configuration.Channels.Export }) {
				string folder = channel.Locations.StylesheetLocation;
				if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) {
					result.Add(string.Format("Adresář šablon kanálu {0} neexistuje: {1}", channel.Name, folder));
					continue;
				}
				foreach (ExchangeEntity entity in channel.Entites) {
					if (entity.Mode == Mode.None) continue;
					foreach (Transfer transfer in entity.Transfers) {
						foreach (Route route in ((Transform)transfer).Routes) {
							if (!File.Exists(Path.Combine(folder, route.Stylesheet)))
								result.Add(string.Format("Šablona {0} entity {1} neexistuje.", route.Stylesheet, entity.Name));
						}
					}
				}
			}
			return result;
		}

		public virtual bool IsConnected() {
			return Valid().IsValid;
		}

		/// <summary>
		/// Writes the settings into the configuration before it is saved.
		/// </summary>
		protected virtual void PrepareToSave() {
		}

		/// <summary>
		/// Direct access to the external data source, where the connector has one.
		/// </summary>
		public virtual ExternalDataSourceAccess GetDirectAccess() {
			return null;
		}

		public void Save() {
			PrepareToSave();
			foreach (KeyValuePair<string, List<Mapping>> mapping in _mappings) {
				Configuration.Channels.Import.SetMappings(mapping.Key, mapping.Value);
				Configuration.Channels.Export.SetMappings(mapping.Key, mapping.Value);
			}
			ConfigurationManager.Save(Configuration);
		}

		/// <summary>
		/// A setting kept as a parameter of the bindings (read from the export binding).
		/// </summary>
		protected string GetBindingParameter([CallerMemberName] string name = null) {
			Parameter parameter = Configuration.Channels.Export.Binding.GetParameterByName(name);
			return parameter == null ? null : parameter.Value;
		}

		/// <summary>
		/// Writes a setting to the parameter of that name of both bindings.
		/// </summary>
		protected void SetBindingParameter(string value, [CallerMemberName] string name = null) {
			Configuration.Channels.Import.Binding.SetParameter(name, value);
			Configuration.Channels.Export.Binding.SetParameter(name, value);
		}

		private List<Mapping> MappingList([CallerMemberName] string name = null) {
			List<Mapping> mappings;
			if (!_mappings.TryGetValue(name, out mappings)) _mappings.Add(name, mappings = Configuration.Channels.Export.GetMappings(name));
			return mappings;
		}

		private string Preference(string name) {
			Preference preference = Configuration.getPreference(name);
			return preference == null ? null : preference.Value;
		}
	}
}
