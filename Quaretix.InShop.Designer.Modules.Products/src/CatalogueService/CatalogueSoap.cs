namespace Quaretix.InShop.Designer.Modules.CatalogueService
{
    using System.Xml;
    using System.Xml.Serialization;

    using System;

    // CatalogueSoap
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName = "CatalogueService.CatalogueSoap")]
    public interface CatalogueSoap
    {
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/HelloWorld", ReplyAction = "*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        string HelloWorld();
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/HelloWorld", ReplyAction = "*")]
        System.Threading.Tasks.Task<string> HelloWorldAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/GetCatalogueForCurrentUser", ReplyAction = "*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        System.Xml.XmlNode GetCatalogueForCurrentUser();
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/GetCatalogueForCurrentUser", ReplyAction = "*")]
        System.Threading.Tasks.Task<System.Xml.XmlNode> GetCatalogueForCurrentUserAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/GetCatalogue", ReplyAction = "*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        System.Xml.XmlNode GetCatalogue(string userName, string Password);
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/GetCatalogue", ReplyAction = "*")]
        System.Threading.Tasks.Task<System.Xml.XmlNode> GetCatalogueAsync(string userName, string Password);
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/GetCurrentVisitsForProduct", ReplyAction = "*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [System.ServiceModel.ServiceKnownType(typeof(RequestResult))]
        CountRequestResult GetCurrentVisitsForProduct(int IDProduct);
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/GetCurrentVisitsForProduct", ReplyAction = "*")]
        System.Threading.Tasks.Task<CountRequestResult> GetCurrentVisitsForProductAsync(int IDProduct);
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/GetCurrentVisitsForProduct2", ReplyAction = "*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [System.ServiceModel.ServiceKnownType(typeof(RequestResult))]
        CountRequestResult GetCurrentVisitsForProduct2(int IDProduct, int seconds);
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/GetCurrentVisitsForProduct2", ReplyAction = "*")]
        System.Threading.Tasks.Task<CountRequestResult> GetCurrentVisitsForProduct2Async(int IDProduct, int seconds);
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/GetProductInStorerooms", ReplyAction = "*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [System.ServiceModel.ServiceKnownType(typeof(RequestResult))]
        ProductInStoreroomsRequestResult GetProductInStorerooms(int IDProduct);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/GetProductInStorerooms", ReplyAction = "*")]
        System.Threading.Tasks.Task<ProductInStoreroomsRequestResult> GetProductInStoreroomsAsync(int IDProduct);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/GetPriceHistoryJS", ReplyAction = "*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [System.ServiceModel.ServiceKnownType(typeof(RequestResult))]
        void GetPriceHistoryJS(int IDProduct);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/GetPriceHistoryJS", ReplyAction = "*")]
        System.Threading.Tasks.Task GetPriceHistoryJSAsync(int IDProduct);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/GetPriceHistory", ReplyAction = "*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [System.ServiceModel.ServiceKnownType(typeof(RequestResult))]
        PriceHistoryRequestResult GetPriceHistory(string ProductUID, int periods, EnumPeriodType periodType, bool eachDay, bool includeCancelled, bool onePerDay, bool exactTime, string currencyCode, string countryCode);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/GetPriceHistory", ReplyAction = "*")]
        System.Threading.Tasks.Task<PriceHistoryRequestResult> GetPriceHistoryAsync(string ProductUID, int periods, EnumPeriodType periodType, bool eachDay, bool includeCancelled, bool onePerDay, bool exactTime, string currencyCode, string countryCode);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/GetPriceHistory2", ReplyAction = "*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        [System.ServiceModel.ServiceKnownType(typeof(RequestResult))]
        PriceHistoryRequestResult GetPriceHistory2(int IDProduct, int periods, EnumPeriodType periodType, bool eachDay, bool includeCancelled, bool onePerDay, bool exactTime, string currencyCode, string countryCode);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/GetPriceHistory2", ReplyAction = "*")]
        System.Threading.Tasks.Task<PriceHistoryRequestResult> GetPriceHistory2Async(int IDProduct, int periods, EnumPeriodType periodType, bool eachDay, bool includeCancelled, bool onePerDay, bool exactTime, string currencyCode, string countryCode);
    }
}
