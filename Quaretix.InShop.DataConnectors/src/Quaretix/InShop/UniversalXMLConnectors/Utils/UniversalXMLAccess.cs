using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Quaretix.InShop.DataConnectors.Configurations.Designer;

namespace Quaretix.InShop.UniversalXMLConnectors.Utils
{
    /// <summary>
    /// The external system's code lists, as the universal XML connector's code list import
    /// (its Codebooks entity) leaves them in ExternalMappingFilesPath: one file a list, named
    /// after its code table (PriceLists.xml, Languages.xml ...), a list of DatabaseRow
    /// (XmlSerializer). A list not yet loaded is empty.
    /// </summary>
    public class UniversalXMLAccess : ExternalDataSourceAccess
    {
        public string ExternalMappingFilesPath { get; set; }

        public List<DatabaseRow> GetPrices() { return Read(eTabMappingType.PriceLists); }
        public List<DatabaseRow> GetLanguages() { return Read(eTabMappingType.Languages); }
        public List<DatabaseRow> GetCurrencies() { return Read(eTabMappingType.Currencies); }
        public List<DatabaseRow> GetCountries() { return Read(eTabMappingType.Countries); }
        public List<DatabaseRow> GetVatRates() { return Read(eTabMappingType.RateTypes); }
        public List<DatabaseRow> GetPaymentTypes() { return Read(eTabMappingType.Payments); }
        public List<DatabaseRow> GetDeliveryMethods() { return Read(eTabMappingType.DeliveryMethods); }

        private List<DatabaseRow> Read(eTabMappingType table)
        {
            string file = Path.Combine(ExternalMappingFilesPath, table + ".xml");
            if (!File.Exists(file)) return new List<DatabaseRow>();
            using (FileStream stream = File.OpenRead(file))
            {
                return (List<DatabaseRow>)new XmlSerializer(typeof(List<DatabaseRow>)).Deserialize(stream);
            }
        }
    }
}
