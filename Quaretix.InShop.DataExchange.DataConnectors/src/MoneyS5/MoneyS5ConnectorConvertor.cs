/*
 * Links e-shop product and customer records to Money S5 records by taking each XML node's
 * ExternalUniqueID and pairing it with the value a stored procedure returns for the node's
 * catalogue number or user name. The pair is then handed to the base class's
 * RelationDatabaseUpdate. GetDataConnector builds the export connector from the injected manager.
 * eShopName must be set before the convertor key is requested, because GetConvertorKey throws when
 * it is empty.
 */
using System;
using System.Xml;
using System.Data.SqlClient;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.MoneyS5Connectors;
using Quaretix.InShop.DataConnectors.Configurations.Designer;

namespace Quaretix.InShop.DataExchange.DataConnectors.MoneyS5
{
	public class MoneyS5ConnectorConvertor : DataConnectorConvertor, IXmlNodeConnectorConvertor
	{

		/// <summary>
		/// Format template for the convertor key; {0} receives the trimmed eShopName, so "Shop1"
		/// gives "MONEYS5CONVERTOR_Shop1".
		/// </summary>
		private const string ConvertorKey = "MONEYS5CONVERTOR_{0}";

		private string _eShopName;
		private MoneyS5ConnectorManager connectorManager;

		public MoneyS5ConnectorConvertor(BusinessCore businessCore, MoneyS5ConnectorManager connectorManager)
			: base(businessCore, "MoneyS5Connector")
		{
			this.connectorManager = connectorManager;
		}

		public string eShopName
		{
			get
			{
				return _eShopName;
			}
			// Keeps only the text inside the last pair of parentheses: "My Shop (main)" becomes
			// "main". The value must not be null, because LastIndexOf is called on it.
			set
			{
				_eShopName = value;
				int start = _eShopName.LastIndexOf('(');
				int end = _eShopName.LastIndexOf(')');
				// Requires both brackets and at least one character between them. "A ()" and "A
				// (b" are kept whole, and ")x(" fails because end < start.
				if ((start != -1) && (end != -1) && (end > (start + 1)))
				{
					_eShopName = _eShopName.Substring(start + 1, end - (start + 1));
				}
			}
		}


		#region Overrides

		/// <summary>
		/// GenerateConfig runs before the configuration is loaded from the setuper's path. Each
		/// call builds a new connector with a fresh XmlRelationDatabase and the manager's data
		/// store, fixed to Export mode.
		/// </summary>
		protected override DataConnector GetDataConnector()
		{
			connectorManager.GenerateConfig();
			Quaretix.InShop.DataConnectors.Configurations.Configuration conf = Quaretix.InShop.DataConnectors.Configurations.ConfigurationManager.Load(connectorManager.Setuper.ConfigurationPath);
			MoneyS5Connector retVal = new MoneyS5Connector(conf, new Quaretix.InShop.DataConnectors.Relations.XmlRelationDatabase(), connectorManager.getDataStore());
			retVal.Conversion = Mode.Export;
			return retVal;
		}

		/// <summary>
		/// An unset or empty eShopName throws instead of producing a key with nothing after the
		/// underscore.
		/// </summary>
		protected override string GetConvertorKey()
		{
			if (string.IsNullOrEmpty(eShopName))
				throw new Exception("Nebyl nastaven eShopName pro MoneyS5.");
			return string.Format(ConvertorKey, eShopName);
		}

		protected override void ConvertProduct(XmlReader reader)
		{
			throw new NotImplementedException();
		}

		protected override void ConvertOrder(XmlReader reader)
		{
			throw new NotImplementedException();
		}

		protected override void ConvertCustomer(XmlReader reader)
		{
			throw new NotImplementedException();
		}

		#endregion

		#region IXmlNodeConnectorConvertor Members

		/// <summary>
		/// Skips nodes without a non-empty ExternalUniqueID. Otherwise it sends the first child
		/// text of CATALOGUENUMBER to moneyS5_convert_product. "as string" turns a non-string
		/// result, such as DBNull, into null before it is paired with the external ID under
		/// "Products".
		/// </summary>
		public void ConvertProduct(XmlNode node)
		{
			XmlAttribute attrb = node.Attributes["ExternalUniqueID"];
			if (attrb == null || string.IsNullOrEmpty(attrb.Value))
				return;

			XmlNode nCatalogueNumber = node.SelectSingleNode("CATALOGUENUMBER");
			if (nCatalogueNumber != null && nCatalogueNumber.FirstChild != null && !string.IsNullOrEmpty(nCatalogueNumber.FirstChild.Value))
			{
				RelationDatabaseUpdate(
					BusinessCore.DBEngineMod.ExecuteScalar("moneyS5_convert_product",
						new SqlParameter("@catalogueNumber", nCatalogueNumber.FirstChild.Value))
						as string, attrb.Value, "Products");
			}
		}


		public void ConvertOrder(XmlNode node)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Mirrors ConvertProduct, but looks up the USERNAME text through moneyS5_convert_customer
		/// and records the pair under "Customers".
		/// </summary>
		public void ConvertCustomer(XmlNode node)
		{
			XmlAttribute attrb = node.Attributes["ExternalUniqueID"];
			if (attrb == null || string.IsNullOrEmpty(attrb.Value))
				return;

			XmlNode nCustomerName = node.SelectSingleNode("USERNAME");
			if (nCustomerName != null && nCustomerName.FirstChild != null && !string.IsNullOrEmpty(nCustomerName.FirstChild.Value))
			{
				RelationDatabaseUpdate(
					BusinessCore.DBEngineMod.ExecuteScalar("moneyS5_convert_customer",
					new SqlParameter("@userName", nCustomerName.FirstChild.Value))
					as string, attrb.Value, "Customers");
			}
		}

		#endregion

	}
}
