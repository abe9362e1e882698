using System.Collections.Generic;
using System.Xml;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.General;
using System.Linq;

namespace Quaretix.InShop.Designer.Modules.Exchange
	{
	/// <summary>
	/// Nastavení importu z SchemaImporter.ImportCatalog()
	/// </summary>
	public class ImportCatalogSetting
		{
		#region Public.Properties

		/// <summary>
		/// if true - all imported datasets have the same DatasetImportSetting from CommonSetting. 
		/// if false - all datasets have own settings (from SettingsForDatasets or from SchemaSettings).
		/// </summary>
		public bool UseCommonSetting
			{
			get;
			set;
			} = true;

		/// <summary>
		/// import supporting codebooks too
		/// </summary>
		public bool ImportMainCodebooks
			{
			get;
			set;
			} = true;

		/// <summary>
		/// Nastavení společné pro všechny datasety, pokud je <see cref="UseCommonSetting"/>=true.
		/// </summary>
		public DatasetImportSetting CommonSetting
			{
			get;
			set;
			} = new DatasetImportSetting();

		/// <summary>
		/// Nastavení specifická pro jednotklivé datasety.
		/// </summary>
		public List<DatasetImportSetting> SettingsForDatasets
			{
			get;
			set;
			} = new List<DatasetImportSetting>();

		/// <summary>
		/// Přesné namapování záznamů importovaného XML souboru na záznamy v databázi.
		/// </summary>
		public Dictionary<ISObjectTypeEnum, ISObjectMappingList> Mappings = new Dictionary<ISObjectTypeEnum, ISObjectMappingList>();

		/// <summary>
		/// Jména primárního klíče v každém importovaném XML souboru.
		/// </summary>
		public XmlConfigProvider SchemaSettings
			{
			get;
			internal set;
			} = new XmlConfigProvider();

		/// <summary>
		/// importovaný XML soubor
		/// </summary>
		public string ImportXmlFile
			{
			get;
			internal set;
			}
		#endregion

		/// <summary>
		/// Kompletní nastavení pro importování datasetů - podle primárních klíčů.
		/// </summary>
		/// <remarks>
		/// Metoda onrganizuje hodnoty z <see cref="UseCommonSetting"/>, SettingsForDatasets a CommonSetting.
		/// </remarks>
		virtual public List<DatasetImportSetting> GetAllSettingsForDatasets()
			{
			List<DatasetImportSetting> settings = null;

			if (UseCommonSetting)
				{
				//hodnoty nastavené vždy pro všechny datasety
				var removeOldEnabled = CommonSetting.RemoveOldEnabled;
				var importType = CommonSetting.ImportType;
				var allowMissingKeys = CommonSetting.AllowMissingKeys;

				if (settings == null)
					settings = new List<DatasetImportSetting>();

				// With a common setting, categories and products both get all four sub-item modes.
				settings.Add(new DatasetImportSetting()
					{
					ISObjectType = ISObjectTypeEnum.LEVEL,
					ImportType = importType,
					OldLangAttrsMode = CommonSetting.OldLangAttrsMode,
					OldPricesMode = CommonSetting.OldPricesMode,
					OldProductPropertiesMode = CommonSetting.OldProductPropertiesMode,
					OldStoreroomsMode = CommonSetting.OldStoreroomsMode,
					RemoveOldEnabled = removeOldEnabled,
					});

				settings.Add(new DatasetImportSetting()
					{
					ISObjectType = ISObjectTypeEnum.PRODUCT,
					ImportType = importType,
					OldLangAttrsMode = CommonSetting.OldLangAttrsMode,
					OldPricesMode = CommonSetting.OldPricesMode,
					OldProductPropertiesMode = CommonSetting.OldProductPropertiesMode,
					OldStoreroomsMode = CommonSetting.OldStoreroomsMode,
					RemoveOldEnabled = removeOldEnabled,
					});

				//list codebooks
				List<ISObjectTypeEnum> codebooks = new List<ISObjectTypeEnum>(ImportCatalogPage1.AllMainCodebooks);
				codebooks.Add(ISObjectTypeEnum.STOREROOM);
				codebooks.Add(ISObjectTypeEnum.MANUFACTURER);

				foreach (var objType in codebooks)
					{
					// Only codebooks receive AllowMissingKeys; categories and products leave it
					// false even when the common setting enables it.
					settings.Add(new DatasetImportSetting()
						{
						ISObjectType = objType,
						ImportType = importType,
						RemoveOldEnabled = removeOldEnabled,
						AllowMissingKeys = allowMissingKeys
						});
					}
				}
			else
				settings = SettingsForDatasets; //ponechám existující

			return settings;
			}


		/// <summary>
		/// Id jazyka, ve kterém importujeme data (platí pro všechny položky).
		/// </summary>
		public int SelectedLangID
			{
			get;
			internal set;
			}
		/// <summary>
		/// Importovat z adresáře s obrázky
		/// </summary>
		public bool WithFiles
			{
			get;
			internal set;
			}
		/// <summary>
		/// Stahovat soubory:
		/// false = importovat z lokálního umístění, true - stahovat z domény.
		/// </summary>
		public bool DownloadFiles
			{
			get;
			internal set;
			}
		/// <summary>
		/// Adresář importovaných souborů.
		/// </summary>
		public string FilesDir
			{
			get;
			internal set;
			}
		public string FilesDomain
			{
			get;
			internal set;
			}


		public virtual void CopyTo(ImportCatalogSetting target)
			{
			target.UseCommonSetting = this.UseCommonSetting;
			target.ImportMainCodebooks = this.ImportMainCodebooks;

			// Only the active branch is copied: with a common setting the target keeps its old
			// SettingsForDatasets, otherwise it keeps its old CommonSetting.
			if (this.UseCommonSetting)
				this.CommonSetting.CopyTo(target.CommonSetting);
			else
				{
				// A fresh list is built so the target never shares DatasetImportSetting instances
				// with this object.
				target.SettingsForDatasets = new List<DatasetImportSetting>();
				foreach (var src in this.SettingsForDatasets)
					{
					var dest = new DatasetImportSetting();
					src.CopyTo(dest);
					target.SettingsForDatasets.Add(dest);
					}
				}

			//Mappings
			target.Mappings.Clear();
			// Each mapping list is copied into a new instance, so later edits to the target's
			// mappings do not reach the source.
			foreach (var isObjType in Mappings.Keys)
				{
				var srcList = this.Mappings[isObjType];
				var destList = new ISObjectMappingList();
				srcList.CopyTo(destList);
				target.Mappings.Add(isObjType, destList);
				}

			target.SelectedLangID = this.SelectedLangID;
			target.WithFiles = this.WithFiles;
			target.DownloadFiles = this.DownloadFiles;
			target.FilesDomain = this.FilesDomain;
			target.FilesDir = this.FilesDir;

			//schema
			target.SchemaSettings.Clear();
			this.SchemaSettings.CopyTo(target.SchemaSettings);
			}


		/// <summary>
		/// Loading adds to the existing collections instead of replacing them; calling it twice on
		/// one instance duplicates SettingsForDatasets, and a repeated object type in Mappings
		/// makes Dictionary.Add throw.
		/// </summary>
		public virtual void LoadFromXml(XmlNode node)
			{
			UseCommonSetting = (bool)StaticFunctions.GetNodeValue(node, "UseCommonSetting", typeof(bool), true);
			ImportMainCodebooks = (bool)StaticFunctions.GetNodeValue(node, "ImportMainCodebooks", typeof(bool), true);

			//common
			XmlNode commonSetNode = node.SelectSingleNode("CommonSetting");
			if (commonSetNode != null)
				this.CommonSetting.LoadFromXml(commonSetNode);

			//_setting for individual datasets
			XmlNode setNode = node.SelectSingleNode("CollectionsSetting");
			if (setNode != null)
				{
				XmlNodeList sNodes = setNode.SelectNodes("*");
				foreach (XmlNode sNode in sNodes)
					{
					// Comments, whitespace and other non-element children of CollectionsSetting
					// are skipped.
					if (sNode.NodeType == XmlNodeType.Element)
						{
						var sets = new DatasetImportSetting();
						sets.LoadFromXml(sNode);
						this.SettingsForDatasets.Add(sets);
						}
					}
				}

			//mapping
			XmlNode mapNode = node.SelectSingleNode("MappingsForCodebooks");
			if (mapNode != null)
				{
				XmlNodeList mappings = mapNode.SelectNodes("*");
				foreach (XmlNode mapping in mappings)
					{
					// The key comes from the isobjecttype attribute that SaveToXml writes on each
					// Mappings element.
					var isObjType = StaticFunctions.ConvertTo<ISObjectTypeEnum>(StaticFunctions.GetAttributeValue(mapping, "isobjecttype"));
					var setting = new ISObjectMappingList(mapping);
					this.Mappings.Add(isObjType, setting);
					}
				}

			//schema
			XmlNode schemaNode = node.SelectSingleNode("SchemaSettings");
			if (schemaNode != null)
				SchemaSettings.LoadFromXml(schemaNode);

			// A missing SelectedLangID gives 0 and missing file flags give false; FilesDir and
			// FilesDomain have no explicit default here.
			this.SelectedLangID = (int)StaticFunctions.GetNodeValue(node, "SelectedLangID", typeof(int), 0);
			this.WithFiles = (bool)StaticFunctions.GetNodeValue(node, "WithFiles", typeof(bool), false);
			this.DownloadFiles = (bool)StaticFunctions.GetNodeValue(node, "DownloadFiles", typeof(bool), false);
			this.FilesDir = StaticFunctions.GetNodeValue(node, "FilesDir");
			this.FilesDomain = StaticFunctions.GetNodeValue(node, "FilesDomain");
			}


		public virtual void SaveToXml(XmlNode node)
			{
			DatasetImportSetting.AppendNode(node, "UseCommonSetting", this.UseCommonSetting.ToString());
			DatasetImportSetting.AppendNode(node, "ImportMainCodebooks", this.ImportMainCodebooks.ToString());

			// Only the active branch is written, so the inactive settings are lost after a save
			// and load round trip.
			if (UseCommonSetting)
				{
				//common
				XmlNode commonSetNode = node.OwnerDocument.CreateElement("CommonSetting");
				node.AppendChild(commonSetNode);
				CommonSetting.SaveToXml(commonSetNode);
				}
			else
				{
				//_setting
				XmlNode setsNode = node.OwnerDocument.CreateElement("CollectionsSetting");
				node.AppendChild(setsNode);
				foreach (var sets in SettingsForDatasets)
					{
					XmlNode setNode = setsNode.OwnerDocument.CreateElement("Setting");
					sets.SaveToXml(setNode);
					setsNode.AppendChild(setNode);
					}
				}

			// Mappings and schema elements are written only when non-empty; LoadFromXml treats
			// their absence as nothing to load.
			if (Mappings.Count > 0)
				{
				//mapping
				XmlNode mapNode = node.OwnerDocument.CreateElement("MappingsForCodebooks");
				node.AppendChild(mapNode);

				foreach (var isObjType in Mappings.Keys)
					{
					XmlNode mapping = mapNode.OwnerDocument.CreateElement("Mappings");
					mapNode.AppendChild(mapping);

					StaticFunctions.SetAttributeValue(mapping, "isobjecttype", isObjType.ToString());
					var list = this.Mappings[isObjType];
					list.SaveToXml(mapping);
					}
				}

			if (SchemaSettings.Count > 0)
				{
				//schema
				XmlNode schemaNode = node.OwnerDocument.CreateElement("SchemaSettings");
				node.AppendChild(schemaNode);
				SchemaSettings.SaveToXml(schemaNode);
				}

			// Booleans are written with bool.ToString, giving "True" or "False", and LoadFromXml
			// reads them back through GetNodeValue as bool.
			DatasetImportSetting.AppendNode(node, "SelectedLangID", this.SelectedLangID.ToString());
			DatasetImportSetting.AppendNode(node, "WithFiles", this.WithFiles.ToString());
			DatasetImportSetting.AppendNode(node, "DownloadFiles", this.DownloadFiles.ToString());
			DatasetImportSetting.AppendNode(node, "FilesDir", this.FilesDir);
			DatasetImportSetting.AppendNode(node, "FilesDomain", this.FilesDomain);
			}
		}
	}
