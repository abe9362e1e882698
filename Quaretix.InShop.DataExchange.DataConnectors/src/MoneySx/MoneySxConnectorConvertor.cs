/*
 * Pairs records read from the external accounting data with existing shop records, passing each
 * pair to RelationDatabaseUpdate. Conversion works node by node: products are matched by catalogue
 * number, and customers by IC, DIC and email, through stored procedures. The connector used is
 * built from a freshly regenerated configuration. Each instance is keyed by the shop name taken
 * from inside the last parentheses.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using System.Data.SqlClient;
using System.Xml;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Relations;
using Quaretix.InShop.MoneyConnectors;
using Quaretix.InShop.MoneySxConnectors;

namespace Quaretix.InShop.DataExchange.DataConnectors.MoneySx
{
	public class MoneySxConnectorConvertor : DataConnectorConvertor, IXmlNodeConnectorConvertor
	{
		private const string ConvertorKey = "MONEYSXCONVERTOR_{0}";

		private string _eShopName;

		private MoneySxConnectorManager connectorManager;

		public MoneySxConnectorConvertor(BusinessCore businessCore, MoneySxConnectorManager connectorManager)
			: base(businessCore, "MoneySxConnector")
		{
			this.connectorManager = connectorManager;
		}

		/// <summary>
		/// The setter keeps the text between the last '(' and the last ')' when that span is
		/// non-empty. "Shop (abc)" becomes "abc", while "Shop ()" or a name with no parentheses is
		/// kept whole. The value must be non-null, since LastIndexOf is called on it.
		/// </summary>
		public string eShopName
		{
			get { return _eShopName; }
			set
			{
				_eShopName = value;
				int startIndex = _eShopName.LastIndexOf('(');
				int endIndex = _eShopName.LastIndexOf(')');
				if (startIndex != -1 && endIndex != -1 && endIndex > startIndex + 1)
				{
					_eShopName = _eShopName.Substring(startIndex + 1, endIndex - (startIndex + 1));
				}
			}
		}

		protected override DataConnector GetDataConnector()
		{
			// The configuration is regenerated first, so the loaded file reflects the current
			// settings. If validation fails, the conversion stops before the previously saved
			// file is loaded.
			if (!connectorManager.GenerateConfig().IsValid) throw new Exception("Nastavení napojení není platné");

			Configuration config = ConfigurationManager.Load(connectorManager.Setuper.ConfigurationPath);
			MoneySxConnector connector = new MoneySxConnector(config, new XmlRelationDatabase(), connectorManager.getDataStore());
			connector.Conversion = Mode.XMLData;
			return connector;
		}

		protected override string GetConvertorKey()
		{
			// The key needs a non-empty eShopName; "abc" gives MONEYSXCONVERTOR_abc.
			if (string.IsNullOrEmpty(this.eShopName)) throw new Exception("Nebyl nastaven eShopName pro MoneySx.");

			return string.Format(MoneySxConnectorConvertor.ConvertorKey, this.eShopName);
		}

		/// <summary>
		/// Records with no ExternalUniqueID or no catalogue number text are skipped. The procedure
		/// result is used only when it is a string; otherwise null goes to RelationDatabaseUpdate
		/// with the external ID under Products.
		/// </summary>
		public void ConvertProduct(XmlNode node)
		{
			XmlAttribute uid = node.Attributes["ExternalUniqueID"];

			if (uid == null || string.IsNullOrEmpty(uid.Value)) return;

			XmlNode catalogueNumberNode = node.SelectSingleNode("CATALOGUENUMBER");
			if (catalogueNumberNode == null || catalogueNumberNode.FirstChild == null || string.IsNullOrEmpty(catalogueNumberNode.FirstChild.Value)) return;

			string stringUID = BusinessCore.DBEngineMod.ExecuteScalar("moneySx_convert_product", new SqlParameter("@catalogueNumber", catalogueNumberNode.FirstChild.Value)) as string;

			RelationDatabaseUpdate(stringUID, uid.Value, "Products");
		}

		public void ConvertCustomer(XmlNode node)
		{
			XmlAttribute uid = node.Attributes["ExternalUniqueID"];

			if (uid == null || string.IsNullOrEmpty(uid.Value)) return;

			XmlNode emailNode = node.SelectSingleNode("Email");
			if (emailNode == null || emailNode.FirstChild == null || string.IsNullOrEmpty(emailNode.FirstChild.Value)) return;

            // Email is required, but IC and DIC are optional. A missing element, or one with no
            // child node, is sent as an empty string, so the procedure always receives all three
            // parameters.
            SqlParameter icParam;
            XmlNode icNode = node.SelectSingleNode("IC");
            if (icNode != null && icNode.FirstChild != null)
                icParam = new SqlParameter("@ic", icNode.FirstChild.Value);
            else
                icParam = new SqlParameter("@ic", "");

            SqlParameter dicParam;
            XmlNode dicNode = node.SelectSingleNode("DIC");
            if (dicNode != null && dicNode.FirstChild != null)
                dicParam = new SqlParameter("@dic", dicNode.FirstChild.Value);
            else
                dicParam = new SqlParameter("@dic", "");

			String stringUID = BusinessCore.DBEngineMod.ExecuteScalar("moneySx_convert_customer", icParam, dicParam, new SqlParameter("@email", emailNode.FirstChild.Value)) as string;

			RelationDatabaseUpdate(stringUID, uid.Value, "Customers");
		}

		/// <summary>
		/// Orders are not paired (the conversion reads customers and products only).
		/// </summary>
		public void ConvertOrder(XmlNode node)
		{
			throw new NotImplementedException();
		}

		// The conversion reads the connector's records node by node (IXmlNodeConnectorConvertor),
		// never through an XmlReader.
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
	}
}
