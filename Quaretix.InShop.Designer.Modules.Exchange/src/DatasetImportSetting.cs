using System.Xml;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.Designer.Modules.Exchange
	{
	/// <summary>
	/// Nastavení pro 1 dataset (kolekci) v rámci importu.
	/// </summary>
	public class DatasetImportSetting
		{	

		#region Public.Properties


		/// <summary>
		/// dataset, kterýbude ISObjektem (určuje, jaký je ISObject přiřazen v prvním sloupci pro danný dataset v <see cref="ImportCatalogSetting.SchemaSettings"/>)
		/// </summary>
		public ISObjectTypeEnum ISObjectType
			{
			get;
			set;
			}

		public bool AllowMissingKeys
			{
			get;
			internal set;
			}

		#endregion

		#region Serialization

		/// <summary>
		/// Načte hodnoty z XML do aktuální instance.
		/// </summary>
		internal void LoadFromXml(XmlNode node)
			{
			// ISObjectType and ImportType are converted without an explicit fallback, unlike the
			// sub-item modes, which fall back to LEAVEALL.
			ISObjectType = StaticFunctions.ConvertTo<ISObjectTypeEnum>(StaticFunctions.GetNodeValue(node, "ISObjectType"));
			ImportType = StaticFunctions.ConvertTo<ImportTypeEnum>(StaticFunctions.GetNodeValue(node, "ImportType"));
			// Missing RemoveOldEnabled and AllowMissingKeys elements read as false, matching the
			// property defaults.
			RemoveOldEnabled = (bool)StaticFunctions.GetNodeValue(node, "RemoveOldEnabled", typeof(bool), false);
			OldLangAttrsMode = StaticFunctions.ConvertTo<OldSubitemsModeEnum>(StaticFunctions.GetNodeValue(node, "OldLangAttrsMode"), OldSubitemsModeEnum.LEAVEALL);
			OldPricesMode = StaticFunctions.ConvertTo<OldSubitemsModeEnum>(StaticFunctions.GetNodeValue(node, "OldPricesMode"), OldSubitemsModeEnum.LEAVEALL);
			OldProductPropertiesMode = StaticFunctions.ConvertTo<OldSubitemsModeEnum>(StaticFunctions.GetNodeValue(node, "OldProductPropertiesMode"), OldSubitemsModeEnum.LEAVEALL);
			OldStoreroomsMode = StaticFunctions.ConvertTo<OldSubitemsModeEnum>(StaticFunctions.GetNodeValue(node, "OldStoreroomsMode"), OldSubitemsModeEnum.LEAVEALL);
			AllowMissingKeys = (bool)StaticFunctions.GetNodeValue(node, "AllowMissingKeys", typeof(bool), false);
			}

		/// <summary>
		/// Uloží hodnoty z aktuální instance do XmlNode <paramref name="node"/>.
		/// </summary>
		internal void SaveToXml(XmlNode node)
			{
			// Enums are written by name, so renaming an enum member breaks loading of previously
			// saved settings.
			AppendNode(node, "ISObjectType", this.ISObjectType.ToString());
			AppendNode(node, "ImportType", this.ImportType.ToString());
			AppendNode(node, "RemoveOldEnabled", this.RemoveOldEnabled.ToString());
			AppendNode(node, "OldLangAttrsMode", this.OldLangAttrsMode.ToString());
			AppendNode(node, "OldPricesMode", this.OldPricesMode.ToString());
			AppendNode(node, "OldProductPropertiesMode", this.OldProductPropertiesMode.ToString());
			AppendNode(node, "OldStoreroomsMode", this.OldStoreroomsMode.ToString());
			AppendNode(node, "AllowMissingKeys", this.AllowMissingKeys.ToString());
			}
		
		//se statickou metodou snáz
		internal static void AppendNode(XmlNode rootNode, string nodeName, object value)
			{
			// The element is created from rootNode's owner document so it can be appended to
			// rootNode.
			XmlNode node = rootNode.OwnerDocument.CreateElement(nodeName);
			// A null value still produces an empty element, so the element is present in the
			// output whether or not it has a value.
			if (value != null)
				node.InnerText = value.ToString();
			rootNode.AppendChild(node);
			}

		#endregion

		/// <summary>
		/// Kopírování do druhé instance
		/// </summary>
		internal void CopyTo(DatasetImportSetting target)
			{
			// Every property handled by LoadFromXml and SaveToXml is copied here too; a new
			// property must be added to all three.
			target.ISObjectType = this.ISObjectType;

			target.ImportType = this.ImportType;
			target.RemoveOldEnabled = this.RemoveOldEnabled;
			target.OldLangAttrsMode = this.OldLangAttrsMode;
			target.OldPricesMode = this.OldPricesMode;
			target.OldProductPropertiesMode = this.OldProductPropertiesMode;
			target.OldStoreroomsMode = this.OldStoreroomsMode;
			target.AllowMissingKeys = this.AllowMissingKeys;
			}


		#region Public.Properties - Import

		/// <summary>
		/// Styl importu.
		/// </summary>
		public ImportTypeEnum ImportType
			{
			get;
			set;
			} = ImportTypeEnum.ADDORUPDATE;

		/// <summary>
		/// Povolit odstranění starých záznamů.
		/// </summary>
		public bool RemoveOldEnabled
			{
			get;
			set;
			} = false;
		
		/// <summary>
		/// Importovat dané -Attrs a přeložené -Attrs.
		/// </summary>
		public OldSubitemsModeEnum OldLangAttrsMode
			{
			get;
			internal set;
			} = OldSubitemsModeEnum.LEAVEALL;

		/// <summary>
		/// Importovat dané Prices a přeložené -Prices.
		/// </summary>
		public OldSubitemsModeEnum OldPricesMode
			{
			get;
			internal set;
			} = OldSubitemsModeEnum.LEAVEALL;

		/// <summary>
		/// Importovat dané ProductProperties a přeložené -ProductProperties.
		/// </summary>
		public OldSubitemsModeEnum OldProductPropertiesMode
			{
			get;
			internal set;
			} = OldSubitemsModeEnum.LEAVEALL;

		/// <summary>
		/// Importovat dané Storerooms.
		/// </summary>
		public OldSubitemsModeEnum OldStoreroomsMode
			{
			get;
			internal set;
			} = OldSubitemsModeEnum.LEAVEALL;

		#endregion

		}
	}
