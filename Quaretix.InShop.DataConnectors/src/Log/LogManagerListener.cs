/*
 * Each handler turns a run event, a transform step or an XSLT message into a text line and hands
 * it to Write. Write rereads the enable preference and the log folder on every call, so
 * configuration changes take effect without creating a new listener.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml.Xsl;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.DataTransformLayer;

namespace Quaretix.InShop.DataConnectors.Log {
	/// <summary>
	/// Writes a connector run's events to a daily log file (yyyy-MM-dd.log) in the log folder of
	/// the configuration (the LogFolder metadata of the import binding), when the log service is
	/// enabled (the IsLogServiceEnable preference a setuper writes).
	/// </summary>
	public class LogManagerListener : IDataConnectorListener, ITransformListener {
		private readonly Configuration _configuration;
		private readonly DataStoreInfo _dataStore;
		private readonly ExchangeInvokeInfo _invokeInfo;

		public LogManagerListener(Configuration configuration, DataStoreInfo dataStore, ExchangeInvokeInfo invokeInfo) {
			_configuration = configuration;
			_dataStore = dataStore;
			_invokeInfo = invokeInfo;
		}

		public void ExecuteBeginHandler(object sender, ExecutedBeginEventArgs e) {
			Write(MessageType.Info, e.ActionIdentifier + " begin");
		}

		public void ExecuteCompletedHandler(object sender, ExecutedCompletedEventArgs e) {
			Write(MessageType.Info, e.ActionIdentifier + " completed: " + e.State);
		}

		public void ExecuteFailedHandler(object sender, ExecutedFailEventArgs e) {
			Write(MessageType.Error, e.ActionIdentifier + " failed: " + e.Message);
		}

		public void BeforeTransformHandler(object sender, TransformEventArgs e) {
			Write(MessageType.Info, "Transform " + e.SourceFile + " by " + e.StylesheetFile);
		}

		public void AfterTransformHandler(object sender, TransformEventArgs e) {
			Write(MessageType.Info, "Transformed to " + e.TargetFile);
		}

		public void XsltMessageEncounteredHandler(object sender, XsltMessageEncounteredEventArgs e) {
			Write(MessageType.Warning, e.Message);
		}

		private void Write(MessageType type, string message) {
			Preference enabled = _configuration.getPreference("IsLogServiceEnable");
			// The preference must equal True exactly as bool.TrueString spells it; lowercase true
			// or a missing preference turns logging off.
			if (enabled == null || enabled.Value != bool.TrueString) return;
			string folder = _configuration.Channels.Import.Binding.GetMetadata(MetadataTypes.LogFolder).Value;
			// An empty log folder setting also turns logging off.
			if (string.IsNullOrEmpty(folder)) return;
			if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
			// The tab-separated fields are the timestamp in sortable s format, the message type,
			// the shop name, the invocation type and the message. A missing store or invoke info
			// leaves its field empty.
			string line = string.Join("\t", DateTime.Now.ToString("s", CultureInfo.InvariantCulture), type.ToString(),
				_dataStore == null ? string.Empty : _dataStore.ShopName,
				_invokeInfo == null ? string.Empty : _invokeInfo.InvokeType.ToString(), message);
			// The lock serializes appends from this listener instance only. The file name uses the
			// current date, so a run that crosses midnight continues in the next day's file.
			lock (this) System.IO.File.AppendAllText(Path.Combine(folder, DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + ".log"), line + Environment.NewLine);
		}
	}
}
