using System;
using System.IO;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;

namespace Quaretix.InShop.DataConnectors.Configurations.Designer {
	/// <summary>
	/// Settings of a deployed connector over its configuration file: a subclass reads them in its
	/// constructor, checks them (Valid) and writes them back (PrepareToSave) before Save.
	/// </summary>
	public abstract class BaseSetuper {
		protected BaseSetuper(string configurationPath) {
			ConfigurationPath = configurationPath;
			Configuration = ConfigurationManager.Load(configurationPath);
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
			ConfigurationManager.Save(Configuration);
		}

		private string Preference(string name) {
			Preference preference = Configuration.getPreference(name);
			return preference == null ? null : preference.Value;
		}
	}
}
