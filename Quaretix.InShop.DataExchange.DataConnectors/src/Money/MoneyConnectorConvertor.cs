/*
 * Converts records arriving in an XML message by looking up the matching shop record through a
 * stored procedure and passing that result, together with the message's externalID, to the base
 * class's RelationDatabaseUpdate. The base class calls GetDataConnector to get an export-mode
 * Money connector and GetConvertorKey to name this converter. Agenda must therefore be set before
 * the key is requested. Products and customers are resolved from message attributes, while an
 * order message throws NotSupportedException.
 */
namespace Quaretix.InShop.DataExchange.DataConnectors.Money {
  using System;
  using System.Xml;
  using Quaretix.InShop.DataConnectors;
  using Quaretix.InShop.DataConnectors.Configurations;
  using Quaretix.InShop.DataConnectors.Configurations.Designer;
  using Quaretix.InShop.DataConnectors.Log.File;
  using Quaretix.InShop.DataConnectors.Relations;
  using Quaretix.InShop.MoneyConnectors;
  using Quaretix.InShop.BusinessLayer;
  using System.Data.SqlClient;

  /// <summary>
  /// Umoznuje automaticke konvertovani zaznamu na zaklade spravy v XML formatu tak, ze vhodne pouzije Business Core.
  /// </summary>
  public class MoneyConnectorConvertor : DataConnectorConvertor {

    /// <summary>
    /// Format template whose {0} takes the agenda, so agenda "FIRMA" gives the key
    /// "MONEYCONNECTORCONVERTOR_FIRMA".
    /// </summary>
    private const string ConvertorKey = "MONEYCONNECTORCONVERTOR_{0}";

    private string _agenda;

    private MoneyConnectorManager connectorManager;

    /// <summary>
    /// Konstruktor.
    /// </summary>
    /// <param name="businessCore">Instance <see cref="BusinessCore"/>, ktery se pouzije v konvertoru.</param>
    public MoneyConnectorConvertor(BusinessCore businessCore, MoneyConnectorManager connectorManager)
      : base(businessCore, "MoneyConnector") { 
        this.connectorManager = connectorManager;
    }

    /// <summary>
    /// Nazev Money agendy, pod kterou se pracuje. Podle ni se sestavuje klic konvertoru.
    /// </summary>
    public string Agenda {
      get { return _agenda; }
      set { _agenda = value; }
    }

    protected override DataConnector GetDataConnector()
    {
      // Config generation runs before the load from Setuper.ConfigurationPath, and the connector
      // is built from whatever that load returns.
      this.connectorManager.GenerateConfig();
      Configuration configuration = ConfigurationManager.Load(this.connectorManager.Setuper.ConfigurationPath);
      MoneyConnector dataConnector = new MoneyConnector(configuration, new XmlRelationDatabase(), null);
      dataConnector.Conversion = Mode.Export;
      return dataConnector;
    }

    /// <summary>
    /// Vytvori klic konvertoru podle nastavene Money agendy.
    /// </summary>
    protected override string GetConvertorKey() {
      // A null or empty agenda throws here, so a key is never produced with an empty suffix.
      if (String.IsNullOrEmpty(this.Agenda))
        throw new Exception("Nebyla nastavena Money agenda.");
      return String.Format(MoneyConnectorConvertor.ConvertorKey, this.Agenda);
    }

    protected override void ConvertProduct(XmlReader reader) {
      // The XmlReader indexer returns null for an attribute the current element lacks, and such
      // nulls go straight into the SqlParameter values.
      string externalID = reader["externalID"];
      string catalogueNumber = reader["catalogueNumber"];
      string ides = reader["ides"];

      // The 'as string' cast turns any non-string scalar, such as DBNull, into null before it
      // reaches RelationDatabaseUpdate under the "Products" relation.
      base.RelationDatabaseUpdate(
        this.BusinessCore.DBEngineMod.ExecuteScalar("money_convert_product", new SqlParameter("@catalogueNumber", catalogueNumber), new SqlParameter("@ides", ides))
        as string,
        externalID, "Products");
    }
    
    protected override void ConvertOrder(XmlReader reader) {
      throw new NotSupportedException();
    }

    protected override void ConvertCustomer(XmlReader reader) {
      string externalID = reader["externalID"];
      string ic = reader["ic"];
      string dic = reader["dic"];
      string email = reader["email"];
      string userName = reader["userName"];
      
      // The customer is looked up by ic, dic, email and userName together, and the scalar result
      // is paired with externalID under "Customers" the same way as for products.
      base.RelationDatabaseUpdate(
        this.BusinessCore.DBEngineMod.ExecuteScalar("money_convert_customer", 
          new SqlParameter("@ic", ic),
          new SqlParameter("@dic", dic),
          new SqlParameter("@email", email),
          new SqlParameter("@userName", userName)) 
        as string,
        externalID, "Customers");
    }
  }
}
