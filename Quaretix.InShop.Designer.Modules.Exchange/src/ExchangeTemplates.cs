/*
 * Builds the list of exchange templates offered for an import or export and keeps it in step with
 * an optional ComboBox. ReadTemplates merges the built-in template file at BuiltSchemaPath with
 * templates stored in the SQL configuration and a per-user file, marking the added ones as not
 * built-in. It then keeps only the templates whose object type appears in Data.ExchangeName. The
 * merged XML stays in Document, the matching nodes in Schemas, and their key/label pairs in
 * Entries and the combo. Data and BuiltSchemaPath must be set before any load, and both
 * ReadXmlConfig and WriteOwnSchemas end in ReadTemplates.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.DataExchange;
using System.Windows.Forms;
using Quaretix.InShop.Misc.General;
using System.Xml;
using System.IO;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
	public class ExchangeTemplates
	{
		/// <summary>
		/// Combo item for one template: Key is the XML element name, Value is the label shown, and
		/// BuiltIn is false for templates that came from configuration or the user file.
		/// </summary>
		public struct MyDictEntry
		{
			private string _Value;
			public string Value
			{
				get { return _Value; }
				set { _Value = value; }
			}

			private string _Key;
			public string Key
			{
				get { return _Key; }
				set { _Key = value; }
			}

			public bool BuiltIn;
		}

		private List<MyDictEntry> _Entries = new List<MyDictEntry>();
		public List<MyDictEntry> Entries
		{
			get { return _Entries; }
		}

		private List<XmlNode> _Schemas = new List<XmlNode>();
		public List<XmlNode> Schemas
		{
			get { return _Schemas; }
			private set { _Schemas = value; }
		}

		private IExchangeData _Data;
		public IExchangeData Data
		{
			get { return _Data; }
			set { _Data = value; }
		}

		/// <summary>
		/// Merged template XML, rebuilt by each ReadTemplates call, so anything assigned here from
		/// outside is replaced on the next reload.
		/// </summary>
		private XmlDocument document;
		public XmlDocument Document
		{
			get { return document; }
			set { document = value; }
		}

		private string _BuildSchemaPath;
		public string BuiltSchemaPath
		{
			get { return _BuildSchemaPath; }
			set { _BuildSchemaPath = value; }
		}

		private const string SCHEMA_EXPORT_XML = "SCHEMA_EXPORT_XML";
		private const string SCHEMA_EXPORT_CSV = "SCHEMA_EXPORT_CSV";
		private const string SCHEMA_EXPORT = "SCHEMA_EXPORT";

		private const string SCHEMA_IMPORT_XML = "SCHEMA_EXPORT_XML";
		private const string SCHEMA_IMPORT_CSV = "SCHEMA_IMPORT_CSV";
		private const string SCHEMA_IMPORT = "SCHEMA_IMPORT";


		/// <summary>
		/// Changing the value reloads the templates before storing it, and assigning the same value
		/// does nothing. ReadXmlConfig compares against the old field value, so calling it before
		/// the assignment is what makes the load happen.
		/// </summary>
		private bool? _OnlyForOneLang;
		public bool? OnlyForOneLang
		{
			get { return _OnlyForOneLang; }
			set
			{
				if (_OnlyForOneLang != value)
				{
					ReadXmlConfig(value.Value);
					_OnlyForOneLang = value;
				}
			}
		}

		private ComboBox _Combo;
		public ComboBox Combo
		{
			get { return _Combo; }
			set { _Combo = value; }
		}

		/// <summary>
		/// Reloads only when the language mode differs from the stored one or Force is true.
		/// SelectedID names the template to preselect; empty means use the DefTemp default or the
		/// first item. Throws IOException before anything is cleared when the built-in file is
		/// missing.
		/// </summary>
		public void ReadXmlConfig(bool OnlyForOneLang, bool Force, string SelectedID)
		{
			//Nahraj XML konfiguraci
			if (_OnlyForOneLang != OnlyForOneLang || Force == true)
			{
				_OnlyForOneLang = OnlyForOneLang;

				if (System.IO.File.Exists(BuiltSchemaPath) == true)
				{
					ReadTemplates(SelectedID);
				}
				else
				{
					throw new System.IO.IOException(BuiltSchemaPath + " not found!");
				}
			}
		}

		public void ReadXmlConfig(bool OnlyForOneLang)
		{
			ReadXmlConfig(OnlyForOneLang, false, string.Empty);
		}

		/// <summary>
		/// Reads the stored own-template XML for the current direction and file type, with TXT
		/// sharing the CSV key. When Data is neither ExportData nor ImportData, or no value is
		/// stored, cfgData stays empty.
		/// </summary>
		public XmlDocument ReadOwnSchemas()
		{
			XmlDocument doc = new XmlDocument();
			string cfgData = string.Empty;
			if (Data is ExportData)
			{
				switch (Data.ExchangeFileType)
				{
					case EnumExchangeFile.CSV:
						if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(SCHEMA_EXPORT, SCHEMA_EXPORT_CSV) == true)
							cfgData = InstanceInfo.Infrastructure.SQLConfig.ReadString(SCHEMA_EXPORT, SCHEMA_EXPORT_CSV);
						break;
					case EnumExchangeFile.TXT:
						if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(SCHEMA_EXPORT, SCHEMA_EXPORT_CSV) == true)
							cfgData = InstanceInfo.Infrastructure.SQLConfig.ReadString(SCHEMA_EXPORT, SCHEMA_EXPORT_CSV);
						break;
					case EnumExchangeFile.XML:
						if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(SCHEMA_EXPORT, SCHEMA_EXPORT_XML) == true)
							cfgData = InstanceInfo.Infrastructure.SQLConfig.ReadString(SCHEMA_EXPORT, SCHEMA_EXPORT_XML);
						break;
				}
			}
			else if (Data is ImportData)
			{
				switch (Data.ExchangeFileType)
				{
					case EnumExchangeFile.CSV:
						if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(SCHEMA_IMPORT, SCHEMA_IMPORT_CSV) == true)
							cfgData = InstanceInfo.Infrastructure.SQLConfig.ReadString(SCHEMA_IMPORT, SCHEMA_IMPORT_CSV);
						break;
					case EnumExchangeFile.TXT:
						if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(SCHEMA_IMPORT, SCHEMA_IMPORT_CSV) == true)
							cfgData = InstanceInfo.Infrastructure.SQLConfig.ReadString(SCHEMA_IMPORT, SCHEMA_IMPORT_CSV);
						break;
					case EnumExchangeFile.XML:
						if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(SCHEMA_IMPORT, SCHEMA_IMPORT_XML) == true)
							cfgData = InstanceInfo.Infrastructure.SQLConfig.ReadString(SCHEMA_IMPORT, SCHEMA_IMPORT_XML);
						break;
				}
			}

			// An empty or unparsable string leaves doc without a root, so callers see
			// DocumentElement as null rather than an exception.
			try
			{
				doc.LoadXml(cfgData);
			}
			catch (Exception)
			{
			}

			return doc;
		}


		/// <summary>
		/// Stores the whole document under the same key ReadOwnSchemas reads and commits it with
		/// ApplyChanges. It then rebuilds the lists with name preselected, so the combo shows the
		/// saved set at once.
		/// </summary>
		public void WriteOwnSchemas(XmlDocument document, string name)
		{
			string cfgData = document.OuterXml;
			if (Data is ExportData)
			{
				switch (Data.ExchangeFileType)
				{
					case EnumExchangeFile.CSV:
						InstanceInfo.Infrastructure.SQLConfig.WriteValue(SCHEMA_EXPORT, SCHEMA_EXPORT_CSV, cfgData);
						break;
					case EnumExchangeFile.TXT:
						InstanceInfo.Infrastructure.SQLConfig.WriteValue(SCHEMA_EXPORT, SCHEMA_EXPORT_CSV, cfgData);
						break;
					case EnumExchangeFile.XML:
						InstanceInfo.Infrastructure.SQLConfig.WriteValue(SCHEMA_EXPORT, SCHEMA_EXPORT_XML, cfgData);
						break;
				}
			}
			else if (Data is ImportData)
			{
				switch (Data.ExchangeFileType)
				{
					case EnumExchangeFile.CSV:
						InstanceInfo.Infrastructure.SQLConfig.WriteValue(SCHEMA_IMPORT, SCHEMA_IMPORT_CSV, cfgData);
						break;
					case EnumExchangeFile.TXT:
						InstanceInfo.Infrastructure.SQLConfig.WriteValue(SCHEMA_IMPORT, SCHEMA_IMPORT_CSV, cfgData);
						break;
					case EnumExchangeFile.XML:
						InstanceInfo.Infrastructure.SQLConfig.WriteValue(SCHEMA_IMPORT, SCHEMA_IMPORT_XML, cfgData);
						break;
				}
			}
			InstanceInfo.Infrastructure.SQLConfig.ApplyChanges();

			ReadTemplates(name);
		}

		/// <summary>
		/// Clears all three lists first so that repeated reloads do not duplicate entries. Returns
		/// the name of the selected template, lower-cased when it came from DefTemp.
		/// </summary>
		private string ReadTemplates(string selected)
		{
			_Entries.Clear();
			Schemas.Clear();
			if (Combo != null)
				Combo.Items.Clear();

			XmlDocument xdoc = new XmlDocument();
			xdoc.Load(BuiltSchemaPath);

			// A new document receives an imported copy of the built-in root, so further nodes can
			// be appended to it without touching xdoc.
			document = new XmlDocument();
			XmlNode importedData = document.ImportNode(xdoc.DocumentElement, true);
			document.AppendChild(importedData);

			//Nacteni vlastnich sablon ze struktury
			XmlDocument ownTempl = ReadOwnSchemas();
			if (ownTempl.DocumentElement != null)
				foreach (XmlNode mo in ownTempl.DocumentElement.ChildNodes)
				{
					importedData = document.ImportNode(mo, true);

					// Any BuiltIn attribute in the stored XML is replaced, so every node from
					// configuration carries BuiltIn=false.
					if (importedData.Attributes["BuiltIn"] != null)
						importedData.Attributes.RemoveNamedItem("BuiltIn");
					XmlAttribute xa = document.CreateAttribute("BuiltIn");
					xa.Value = "false";
					importedData.Attributes.Append(xa);

					document.DocumentElement.AppendChild(importedData);
				}

			//Nacteni vlastnich sablon uzivatele ze souboru
			string user = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(BuiltSchemaPath), "user");
			user = System.IO.Path.Combine(user, System.IO.Path.GetFileName(BuiltSchemaPath));
			if (System.IO.File.Exists(user) == true)
			{
				try
				{
					XmlDocument uownTempl = new XmlDocument();
					uownTempl.Load(user);
					if (uownTempl.DocumentElement != null)
						foreach (XmlNode mo in uownTempl.DocumentElement.ChildNodes)
						{
							importedData = document.ImportNode(mo, true);

							if (importedData.Attributes["BuiltIn"] != null)
								importedData.Attributes.RemoveNamedItem("BuiltIn");
							XmlAttribute xa = document.CreateAttribute("BuiltIn");
							xa.Value = "false";
							importedData.Attributes.Append(xa);

							document.DocumentElement.AppendChild(importedData);
						}
				}
				catch
				{
				}
			}

			//Projdi vsechny polozky na aktualni strance a zjisti, ktere patri ke correctni schema
			string[] ExchangeNames = Data.ExchangeName.ToLower().Split(new char[] { ';' });
			// ExchangeName may list several object types separated by ';'. For example,
			// "Products;Orders" accepts nodes whose ISObjectType is products or orders, ignoring
			// case, with the element name passed as the fallback when that attribute is absent.
			foreach (XmlNode mo in document.DocumentElement.ChildNodes)
			{
				string schName = StaticFunctions.GetAttributeValue(mo, "ISObjectType", typeof(string), mo.Name); //Ziskej schema nazev

				//jestli patri do toho schema, pridej ho do soupisky
				if (Array.IndexOf(ExchangeNames, schName.ToLower()) != -1)
				{
					schName = StaticFunctions.GetAttributeValue(mo, "Description", typeof(string), mo.Name); //Ziskej schema nazev
					MyDictEntry mde = new MyDictEntry();

					mde.Key = mo.Name;
					mde.Value = schName;
					// Nodes without a BuiltIn attribute, which are those from the built-in file,
					// get true as the default.
					mde.BuiltIn = StaticFunctions.GetAttributeValue(mo, "BuiltIn", typeof(bool), true);

					int idx = -1;
					if (Combo != null)
						idx = Combo.Items.Add(mde);

					_Entries.Add(mde);

					// A DefTemp node is used only when no selection was passed in. Once one sets
					// selected, later DefTemp nodes no longer change it.
					bool preselected = StaticFunctions.GetAttributeValue(mo, "DefTemp", typeof(bool), false);
					if (selected == string.Empty && preselected == true)
						selected = mo.Name.ToLower();

					if (Combo != null)
						if (selected.ToLower() == mo.Name.ToLower())
							Combo.SelectedIndex = idx;

					Schemas.Add(mo);
				}
			}

			if (Combo != null)
			{
				// With nothing requested and no DefTemp, the first template is picked.
				if (selected == string.Empty && Combo.Items.Count > 0)
				{
					selected = ((MyDictEntry)Combo.Items[0]).Key.ToString();
					Combo.SelectedIndex = 0;
				}

				// Binding after filling makes the combo show the Value label and yield the element
				// name as Key.
				Combo.DisplayMember = "Value";
				Combo.ValueMember = "Key";
			}

			return selected; //Vrat nazev/verzi schema ze kterych se ma exportovat
		}

	}
}
