/*
 * Walks every route of every transfer of the channel's entities in order, applying the route's
 * stylesheet to its source file and writing the target. Before each route it checks for an abort,
 * and around the route it raises BeforeTransform and AfterTransform with the same event arguments.
 * When a route's output goes to the target location, the record elements in that output are
 * counted into the transfer. Output written back to the source location is not counted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.Exceptions;
using Quaretix.InShop.DataConnectors.Relations;

namespace Quaretix.InShop.DataConnectors.DataTransformLayer {
	/// <summary>
	/// Runs the XSLT routes of a channel's entities. Stylesheets reach the relation database
	/// (urn:Quaretix.InShop.DataConnectors.Relations) and the file downloader
	/// (urn:Quaretix.InShop.DataConnectors.FileDownloader) as extension objects. The record
	/// elements of each output (record[@type, @inShopID, @externalID]) are counted into the
	/// transfer's TransferRecords.
	/// </summary>
	public class DataConnectorTransformator {
		public const string RelationDatabaseNamespace = "urn:Quaretix.InShop.DataConnectors.Relations";

		private readonly IRelationDatabase _relationDatabase;
		private readonly IAbortableAction _abortableAction;

		public event EventHandler<TransformEventArgs> BeforeTransform;
		public event EventHandler<TransformEventArgs> AfterTransform;
		public event XsltMessageEncounteredEventHandler XsltMessageEncountered;

		public DataConnectorTransformator(Configuration configuration, IRelationDatabase relationDatabase, IAbortableAction abortableAction) {
			_relationDatabase = relationDatabase;
			_abortableAction = abortableAction;
		}

		public FileDownloader FileDownloader { get; set; }

		public void Transform(Channel channel) {
			foreach (ExchangeEntity entity in channel.Entites) {
				foreach (Transfer transfer in entity.Transfers) {
					// Counts are rebuilt from this run's outputs only; otherwise records from an
					// earlier run would accumulate.
					transfer.TransferRecords.Clear();
					// Every transfer here must be a Transform; any other type throws
					// InvalidCastException.
					foreach (Route route in ((Transform)transfer).Routes) {
						// The abort check runs only before each route, so a requested abort stops
						// between files, never in the middle of one, by throwing
						// ExecutedStornoException.
						if (_abortableAction != null && _abortableAction.IsAbortRequested()) throw new ExecutedStornoException();
						string source = Path.Combine(channel.Locations.SourceDataLocation, route.SourceDataFile);
						string stylesheet = Path.Combine(channel.Locations.StylesheetLocation, route.Stylesheet);
						string target = Path.Combine(route.OutputToSourceData ? channel.Locations.SourceDataLocation : channel.Locations.TargetDataLocation, route.TargetDataFile);
						TransformEventArgs e = new TransformEventArgs(entity, route, source, stylesheet, target);
						if (BeforeTransform != null) BeforeTransform(this, e);
						TransformFile(source, stylesheet, target);
						if (!route.OutputToSourceData) CountRecords(target, transfer.TransferRecords);
						if (AfterTransform != null) AfterTransform(this, e);
					}
				}
			}
		}

		private void TransformFile(string source, string stylesheet, string target) {
			XslCompiledTransform xslt = new XslCompiledTransform();
			// XsltSettings(true, false) allows the document() function and forbids embedded script
			// blocks. The stylesheet is compiled again for every route.
			xslt.Load(stylesheet, new XsltSettings(true, false), new XmlUrlResolver());
			XsltArgumentList arguments = new XsltArgumentList();
			if (_relationDatabase != null) arguments.AddExtensionObject(RelationDatabaseNamespace, _relationDatabase);
			if (FileDownloader != null) arguments.AddExtensionObject(FileDownloader.ExtensionNamespace, FileDownloader);
			arguments.XsltMessageEncountered += delegate(object sender, XsltMessageEncounteredEventArgs e) {
				if (XsltMessageEncountered != null) XsltMessageEncountered(this, e);
			};
			// Creates the target folder when it is missing, so a route can write into a directory
			// that does not exist yet.
			string directory = Path.GetDirectoryName(Path.GetFullPath(target));
			if (!Directory.Exists(directory)) Directory.CreateDirectory(directory);
			using (XmlWriter writer = XmlWriter.Create(target, xslt.OutputSettings)) {
				xslt.Transform(source, arguments, writer);
			}
		}

		/// <summary>
		/// Records are grouped by their type attribute, and a missing type is grouped under the
		/// empty string. For example, two record elements of type product add two entries to the
		/// product list.
		/// </summary>
		private static void CountRecords(string file, Dictionary<string, List<Record>> records) {
			using (XmlReader reader = XmlReader.Create(file)) {
				while (reader.Read()) {
					if (reader.NodeType != XmlNodeType.Element || reader.Name != "record") continue;
					string type = reader.GetAttribute("type") ?? string.Empty;
					List<Record> list;
					if (!records.TryGetValue(type, out list)) records.Add(type, list = new List<Record>());
					list.Add(new Record(reader.GetAttribute("inShopID"), reader.GetAttribute("externalID")));
				}
			}
		}
	}
}
