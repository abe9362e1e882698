/*
 * Keeps pairs of shop and external IDs per named table in one XML document. Every lookup is a
 * linear scan of a table's record elements and returns the first match in document order. Each
 * change (insert, delete, clear or timestamp update) is saved at once by rewriting the whole file.
 * Lookups return new Record objects built from the attributes, not live views.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Quaretix.InShop.DataConnectors.Relations {
	/// <summary>
	/// Relation database in an XML document: relations/table[@name]/record[@inShopID,
	/// @externalID, @updated]. With a file path, the file is read at start (when it exists) and
	/// written after every change; without one the relations live in memory only.
	/// </summary>
	public class XmlRelationDatabase : IRelationDatabase {
		private readonly XmlDocument _document = new XmlDocument();
		private readonly string _path;

		public XmlRelationDatabase() : this(null) { }

		public XmlRelationDatabase(string path) {
			_path = path;
			// A path whose file does not exist yet starts with an empty relations root; the file
			// is first written on the first change.
			if (!string.IsNullOrEmpty(path) && File.Exists(path)) _document.Load(path);
			else _document.AppendChild(_document.CreateElement("relations"));
		}

		public Record GetRecordByInShopID(string inShopID, string table) {
			return ToRecord(Find(table, "inShopID", inShopID));
		}

		public Record GetRecordByExternalID(string externalID, string table) {
			return ToRecord(Find(table, "externalID", externalID));
		}

		public bool Exists(string inShopID, string externalID, string table) {
			return FindPair(table, inShopID, externalID) != null;
		}

		public bool ExistsByExternalID(string externalID, string table) {
			return Find(table, "externalID", externalID) != null;
		}

		public bool ExistsByInShopID(string inShopID, string table) {
			return Find(table, "inShopID", inShopID) != null;
		}

		/// <summary>
		/// Appends without looking for an existing pair, so inserting a pair twice leaves two
		/// records and lookups return the first of them.
		/// </summary>
		public Record Insert(string inShopID, string externalID, string table) {
			XmlElement record = _document.CreateElement("record");
			record.SetAttribute("inShopID", inShopID);
			record.SetAttribute("externalID", externalID);
			Table(table, true).AppendChild(record);
			Save();
			return ToRecord(record);
		}

		public void Delete(string inShopID, string externalID, string table) {
			// Removes only the first record matching both IDs; when no record matches, nothing is
			// removed or saved.
			Remove(FindPair(table, inShopID, externalID));
		}

		public void DeleteByInShopID(string inShopID, string table) {
			Remove(Find(table, "inShopID", inShopID));
		}

		public void DeleteByExternalID(string externalID, string table) {
			Remove(Find(table, "externalID", externalID));
		}

		public IEnumerable<Record> GetRecordsFromTable(string table) {
			List<Record> result = new List<Record>();
			XmlElement t = Table(table, false);
			if (t != null) {
				foreach (XmlElement record in t.SelectNodes("record")) result.Add(ToRecord(record));
			}
			return result;
		}

		public void ClearTable(string table) {
			XmlElement t = Table(table, false);
			if (t == null) return;
			// RemoveAll also drops the name attribute, so it is set again to keep the table
			// findable; the emptied table element stays in the document.
			t.RemoveAll();
			t.SetAttribute("name", table);
			Save();
		}

		public void UpdateLastTransferTime(string inShopID, string externalID, string table, DateTime dateTime) {
			XmlElement record = FindPair(table, inShopID, externalID);
			if (record == null) return;
			// The round-trip o format keeps the DateTime kind, and ToRecord parses it with
			// RoundtripKind, so a UTC time reads back as UTC.
			record.SetAttribute("updated", dateTime.ToString("o", CultureInfo.InvariantCulture));
			Save();
		}

		/// <summary>
		/// The XML document that holds the relations.
		/// </summary>
		public object GetDBEngine() {
			return _document;
		}

		/// <summary>
		/// With create false a missing table yields null, which the lookup methods treat as no
		/// match.
		/// </summary>
		private XmlElement Table(string table, bool create) {
			foreach (XmlElement t in _document.DocumentElement.SelectNodes("table")) {
				if (t.GetAttribute("name") == table) return t;
			}
			if (!create) return null;
			XmlElement created = _document.CreateElement("table");
			created.SetAttribute("name", table);
			_document.DocumentElement.AppendChild(created);
			return created;
		}

		private XmlElement Find(string table, string attribute, string value) {
			XmlElement t = Table(table, false);
			if (t == null) return null;
			foreach (XmlElement record in t.SelectNodes("record")) {
				if (record.GetAttribute(attribute) == value) return record;
			}
			return null;
		}

		private XmlElement FindPair(string table, string inShopID, string externalID) {
			XmlElement t = Table(table, false);
			if (t == null) return null;
			foreach (XmlElement record in t.SelectNodes("record")) {
				if (record.GetAttribute("inShopID") == inShopID && record.GetAttribute("externalID") == externalID) return record;
			}
			return null;
		}

		private void Remove(XmlElement record) {
			if (record == null) return;
			record.ParentNode.RemoveChild(record);
			Save();
		}

		private static Record ToRecord(XmlElement record) {
			if (record == null) return null;
			string updated = record.GetAttribute("updated");
			DateTime? time = null;
			// A record that was never updated has no updated attribute and reads with a null time.
			if (!string.IsNullOrEmpty(updated)) time = DateTime.Parse(updated, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			return new Record(record.GetAttribute("inShopID"), record.GetAttribute("externalID"), time);
		}

		private void Save() {
			// Without a path nothing is written, so the relations last only as long as this
			// object.
			if (!string.IsNullOrEmpty(_path)) _document.Save(_path);
		}
	}
}
