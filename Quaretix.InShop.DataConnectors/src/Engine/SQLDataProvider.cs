using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Xml;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.DataConnectors.Engine {
	/// <summary>
	/// Data provider over an SQL database. The SQL of an entity is the binding parameter named
	/// after the entity. Select runs it and writes the rows as
	/// records/record[@type=entity]/column elements to the source file of the entity's first
	/// route; Update runs it once per record of the target file of each entity's last route,
	/// with the record's attributes and child elements as @parameters. Every command also gets the
	/// provider's CommandParameters.
	/// </summary>
	public class SQLDataProvider : DataProvider {
		public SQLDataProvider() { }

		public SQLDataProvider(string connectionString) {
			SetDBEngine(connectionString);
		}

		public DBEngine DBEngine { get; private set; }

		/// <summary>
		/// Binary values longer than this (bytes, when above 0) are written to a file in
		/// TempFilePath, and the record holds the file's path instead of the data.
		/// </summary>
		public int SizeByteDBArrayToTempFile { get; set; }

		public string TempFilePath { get; set; }

		public void SetDBEngine(string connectionString) {
			DBEngine = new DBEngine(connectionString);
		}

		public override void Select(Channel channel) {
			try {
				foreach (ExchangeEntity entity in channel.Entites) {
					Parameter sql = channel.Binding.GetParameterByName(entity.Name);
					Route route = entity.Transfers.Cast<Transform>().SelectMany(t => t.Routes).FirstOrDefault();
					if (sql == null || route == null) continue;
					debugMessage("Select " + entity.Name);
					string file = Path.Combine(channel.Locations.SourceDataLocation, route.SourceDataFile);
					using (XmlWriter writer = XmlWriter.Create(file, new XmlWriterSettings { Indent = true }))
					using (DbDataReader reader = DBEngine.ExecuteReader(CommandType.Text, sql.Value, CommandParameters().ToArray())) {
						writer.WriteStartElement("records");
						while (reader.Read()) {
							writer.WriteStartElement("record");
							writer.WriteAttributeString("type", entity.Name);
							for (int i = 0; i < reader.FieldCount; i++) {
								writer.WriteStartElement(XmlConvert.EncodeLocalName(reader.GetName(i)));
								if (!reader.IsDBNull(i)) writer.WriteString(ValueText(reader.GetValue(i)));
								writer.WriteEndElement();
							}
							writer.WriteEndElement();
						}
						writer.WriteEndElement();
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
					Parameter sql = channel.Binding.GetParameterByName(entity.Name);
					Route route = entity.Transfers.Cast<Transform>().SelectMany(t => t.Routes).LastOrDefault();
					if (sql == null || route == null) continue;
					debugMessage("Update " + entity.Name);
					XmlDocument document = new XmlDocument();
					document.Load(Path.Combine(channel.Locations.TargetDataLocation, route.TargetDataFile));
					foreach (XmlElement record in document.SelectNodes("//record")) {
						SqlParameter[] parameters = record.Attributes.OfType<XmlAttribute>().Select(a => new SqlParameter("@" + a.LocalName, a.Value))
							.Concat(record.ChildNodes.OfType<XmlElement>().Select(e => new SqlParameter("@" + XmlConvert.DecodeName(e.LocalName), e.InnerText)))
							.Concat(CommandParameters()).ToArray();
						DBEngine.ExecuteNonQuery(CommandType.Text, sql.Value, parameters);
					}
				}
			} catch (Exception ex) {
				OnUpdateFailed(ex);
				return;
			}
			OnUpdateCompleted(States.Success);
		}

		/// <summary>
		/// Parameters every command of the provider gets (none here).
		/// </summary>
		protected virtual IEnumerable<SqlParameter> CommandParameters() {
			return Enumerable.Empty<SqlParameter>();
		}

		private string ValueText(object value) {
			byte[] bytes = value as byte[];
			if (bytes == null) return value is IFormattable ? ((IFormattable)value).ToString(null, System.Globalization.CultureInfo.InvariantCulture) : value.ToString();
			if (SizeByteDBArrayToTempFile > 0 && bytes.Length > SizeByteDBArrayToTempFile) {
				string file = Path.Combine(TempFilePath, Guid.NewGuid().ToString("N"));
				File.WriteAllBytes(file, bytes);
				return file;
			}
			return Convert.ToBase64String(bytes);
		}
	}
}
