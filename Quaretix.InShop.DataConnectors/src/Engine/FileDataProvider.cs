using System;
using System.IO;
using System.Linq;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;

namespace Quaretix.InShop.DataConnectors.Engine {
	/// <summary>
	/// Data provider of an external program that exchanges files through the channels' folders:
	/// it writes its data to the import channel's source data location and reads the files the
	/// export leaves in the export channel's target data location. Select brings each entity's
	/// data to the source file of its first route: with the preference ImportDataFromFiles, from
	/// the data file chosen for the entity (SourceFileProductData, SourceFileCustomerData or
	/// SourceFileOrderData for the entities Products, Customers and Orders), else the program's
	/// file must be there. Update checks that each entity's last route has left its file.
	/// </summary>
	public class FileDataProvider : DataProvider {
		private readonly Configuration _configuration;

		public FileDataProvider(Configuration configuration) {
			_configuration = configuration;
		}

		public override void Select(Channel channel) {
			try {
				bool fromDataFiles;
				Preference preference = _configuration.getPreference("ImportDataFromFiles");
				bool.TryParse(preference == null ? null : preference.Value, out fromDataFiles);
				foreach (ExchangeEntity entity in channel.Entites) {
					Route route = entity.Transfers.OfType<Transform>().SelectMany(t => t.Routes).FirstOrDefault();
					if (route == null) continue;
					string file = Path.Combine(channel.Locations.SourceDataLocation, route.SourceDataFile);
					string dataFile = fromDataFiles ? DataFile(channel.Locations, entity.Name) : null;
					if (!string.IsNullOrEmpty(dataFile)) {
						debugMessage(string.Format("Select {0} from {1}", entity.Name, dataFile));
						ReadDataFile(channel, entity, dataFile, file);
					} else if (!File.Exists(file)) {
						throw new FileNotFoundException(string.Format("Data of {0} not found.", entity.Name), file);
					}
				}
			} catch (Exception ex) {
				OnSelectFailed(ex);
				return;
			}
			OnSelectCompleted(States.Success);
		}

		public override void Update(Channel channel) {
			try {
				foreach (ExchangeEntity entity in channel.Entites) {
					Route route = entity.Transfers.OfType<Transform>().SelectMany(t => t.Routes).LastOrDefault();
					if (route == null) continue;
					string file = Path.Combine(channel.Locations.TargetDataLocation, route.TargetDataFile);
					if (!File.Exists(file)) throw new FileNotFoundException(string.Format("Data of {0} not written.", entity.Name), file);
					debugMessage(string.Format("Update {0}: {1}", entity.Name, file));
				}
			} catch (Exception ex) {
				OnUpdateFailed(ex);
				return;
			}
			OnUpdateCompleted(States.Success);
		}

		/// <summary>
		/// Writes the data of the chosen data file to the route's source file (a copy here).
		/// </summary>
		protected virtual void ReadDataFile(Channel channel, ExchangeEntity entity, string dataFile, string sourceFile) {
			File.Copy(dataFile, sourceFile, true);
		}

		private static string DataFile(Locations locations, string entityName) {
			switch (entityName) {
				case "Products": return locations.SourceFileProductData;
				case "Customers": return locations.SourceFileCustomerData;
				case "Orders": return locations.SourceFileOrderData;
				default: return null;
			}
		}
	}
}
