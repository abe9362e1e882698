namespace Quaretix.InShop.Designer.Modules.CatalogueService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PriceHistoryRequestResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProductInStoreroomsRequestResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CountRequestResult))]
    public class RequestResult : object, System.ComponentModel.INotifyPropertyChanged {
        
        private bool resultField;
        
        private string errorField;
        
        private string errorTypeField;
        
        private string messageField;
        
        private string clientIPField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
                this.RaisePropertyChanged("Result");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Error {
            get {
                return this.errorField;
            }
            set {
                this.errorField = value;
                this.RaisePropertyChanged("Error");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string ErrorType {
            get {
                return this.errorTypeField;
            }
            set {
                this.errorTypeField = value;
                this.RaisePropertyChanged("ErrorType");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string Message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
                this.RaisePropertyChanged("Message");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string ClientIP {
            get {
                return this.clientIPField;
            }
            set {
                this.clientIPField = value;
                this.RaisePropertyChanged("ClientIP");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class CountRequestResult : RequestResult {
        
        private int countField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int Count {
            get {
                return this.countField;
            }
            set {
                this.countField = value;
                this.RaisePropertyChanged("Count");
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class ProductInStoreroomState : object, System.ComponentModel.INotifyPropertyChanged {
        
        private int iDProductField;
        
        private string storeroomUIDField;
        
        private string storeroomCodeField;
        
        private string storeroomNameField;
        
        private double freeAmountField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int IDProduct {
            get {
                return this.iDProductField;
            }
            set {
                this.iDProductField = value;
                this.RaisePropertyChanged("IDProduct");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string StoreroomUID {
            get {
                return this.storeroomUIDField;
            }
            set {
                this.storeroomUIDField = value;
                this.RaisePropertyChanged("StoreroomUID");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string StoreroomCode {
            get {
                return this.storeroomCodeField;
            }
            set {
                this.storeroomCodeField = value;
                this.RaisePropertyChanged("StoreroomCode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string StoreroomName {
            get {
                return this.storeroomNameField;
            }
            set {
                this.storeroomNameField = value;
                this.RaisePropertyChanged("StoreroomName");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public double FreeAmount {
            get {
                return this.freeAmountField;
            }
            set {
                this.freeAmountField = value;
                this.RaisePropertyChanged("FreeAmount");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class ProductInStoreroomsRequestResult : RequestResult {
        
        private ProductInStoreroomState[] statesField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order=0)]
        public ProductInStoreroomState[] States {
            get {
                return this.statesField;
            }
            set {
                this.statesField = value;
                this.RaisePropertyChanged("States");
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class PriceTimeMark : object, System.ComponentModel.INotifyPropertyChanged {
        
        private System.DateTime dateField;
        
        private double priceField;
        
        private double priceWithVatField;
        
        private bool isCancelledField;
        
        private bool isMarkedField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public System.DateTime date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
                this.RaisePropertyChanged("date");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public double price {
            get {
                return this.priceField;
            }
            set {
                this.priceField = value;
                this.RaisePropertyChanged("price");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public double priceWithVat {
            get {
                return this.priceWithVatField;
            }
            set {
                this.priceWithVatField = value;
                this.RaisePropertyChanged("priceWithVat");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public bool isCancelled {
            get {
                return this.isCancelledField;
            }
            set {
                this.isCancelledField = value;
                this.RaisePropertyChanged("isCancelled");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public bool isMarked {
            get {
                return this.isMarkedField;
            }
            set {
                this.isMarkedField = value;
                this.RaisePropertyChanged("isMarked");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class PriceHistoryRequestResult : RequestResult {
        
        private double minPriceWithVatField;
        
        private System.DateTime minPriceDateField;
        
        private double maxPriceWithVatField;
        
        private System.DateTime maxPriceDateField;
        
        private PriceTimeMark[] priceHistoryField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public double MinPriceWithVat {
            get {
                return this.minPriceWithVatField;
            }
            set {
                this.minPriceWithVatField = value;
                this.RaisePropertyChanged("MinPriceWithVat");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public System.DateTime MinPriceDate {
            get {
                return this.minPriceDateField;
            }
            set {
                this.minPriceDateField = value;
                this.RaisePropertyChanged("MinPriceDate");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public double MaxPriceWithVat {
            get {
                return this.maxPriceWithVatField;
            }
            set {
                this.maxPriceWithVatField = value;
                this.RaisePropertyChanged("MaxPriceWithVat");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public System.DateTime MaxPriceDate {
            get {
                return this.maxPriceDateField;
            }
            set {
                this.maxPriceDateField = value;
                this.RaisePropertyChanged("MaxPriceDate");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order=4)]
        public PriceTimeMark[] priceHistory {
            get {
                return this.priceHistoryField;
            }
            set {
                this.priceHistoryField = value;
                this.RaisePropertyChanged("priceHistory");
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class CatalogueSoapClient : System.ServiceModel.ClientBase<Quaretix.InShop.Designer.Modules.CatalogueService.CatalogueSoap>, Quaretix.InShop.Designer.Modules.CatalogueService.CatalogueSoap {
        
        public CatalogueSoapClient() {
        }
        
        public CatalogueSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public CatalogueSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CatalogueSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CatalogueSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string HelloWorld() {
            return base.Channel.HelloWorld();
        }
        
        public System.Threading.Tasks.Task<string> HelloWorldAsync() {
            return base.Channel.HelloWorldAsync();
        }
        
        public System.Xml.XmlNode GetCatalogueForCurrentUser() {
            return base.Channel.GetCatalogueForCurrentUser();
        }
        
        public System.Threading.Tasks.Task<System.Xml.XmlNode> GetCatalogueForCurrentUserAsync() {
            return base.Channel.GetCatalogueForCurrentUserAsync();
        }
        
        public System.Xml.XmlNode GetCatalogue(string userName, string Password) {
            return base.Channel.GetCatalogue(userName, Password);
        }
        
        public System.Threading.Tasks.Task<System.Xml.XmlNode> GetCatalogueAsync(string userName, string Password) {
            return base.Channel.GetCatalogueAsync(userName, Password);
        }
        
        public Quaretix.InShop.Designer.Modules.CatalogueService.CountRequestResult GetCurrentVisitsForProduct(int IDProduct) {
            return base.Channel.GetCurrentVisitsForProduct(IDProduct);
        }
        
        public System.Threading.Tasks.Task<Quaretix.InShop.Designer.Modules.CatalogueService.CountRequestResult> GetCurrentVisitsForProductAsync(int IDProduct) {
            return base.Channel.GetCurrentVisitsForProductAsync(IDProduct);
        }
        
        public Quaretix.InShop.Designer.Modules.CatalogueService.CountRequestResult GetCurrentVisitsForProduct2(int IDProduct, int seconds) {
            return base.Channel.GetCurrentVisitsForProduct2(IDProduct, seconds);
        }
        
        public System.Threading.Tasks.Task<Quaretix.InShop.Designer.Modules.CatalogueService.CountRequestResult> GetCurrentVisitsForProduct2Async(int IDProduct, int seconds) {
            return base.Channel.GetCurrentVisitsForProduct2Async(IDProduct, seconds);
        }
        
        public Quaretix.InShop.Designer.Modules.CatalogueService.ProductInStoreroomsRequestResult GetProductInStorerooms(int IDProduct) {
            return base.Channel.GetProductInStorerooms(IDProduct);
        }
        
        public System.Threading.Tasks.Task<Quaretix.InShop.Designer.Modules.CatalogueService.ProductInStoreroomsRequestResult> GetProductInStoreroomsAsync(int IDProduct) {
            return base.Channel.GetProductInStoreroomsAsync(IDProduct);
        }
        
        public void GetPriceHistoryJS(int IDProduct) {
            base.Channel.GetPriceHistoryJS(IDProduct);
        }
        
        public System.Threading.Tasks.Task GetPriceHistoryJSAsync(int IDProduct) {
            return base.Channel.GetPriceHistoryJSAsync(IDProduct);
        }
        
        public Quaretix.InShop.Designer.Modules.CatalogueService.PriceHistoryRequestResult GetPriceHistory(string ProductUID, int periods, Quaretix.InShop.Designer.Modules.CatalogueService.EnumPeriodType periodType, bool eachDay, bool includeCancelled, bool onePerDay, bool exactTime, string currencyCode, string countryCode) {
            return base.Channel.GetPriceHistory(ProductUID, periods, periodType, eachDay, includeCancelled, onePerDay, exactTime, currencyCode, countryCode);
        }
        
        public System.Threading.Tasks.Task<Quaretix.InShop.Designer.Modules.CatalogueService.PriceHistoryRequestResult> GetPriceHistoryAsync(string ProductUID, int periods, Quaretix.InShop.Designer.Modules.CatalogueService.EnumPeriodType periodType, bool eachDay, bool includeCancelled, bool onePerDay, bool exactTime, string currencyCode, string countryCode) {
            // Mono's WCF has no task-based operations (it would read the returned Task itself from the
            // reply, never completed): the operation's synchronous form runs on the thread pool
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetPriceHistory(ProductUID, periods, periodType, eachDay, includeCancelled, onePerDay, exactTime, currencyCode, countryCode));
        }
        
        public Quaretix.InShop.Designer.Modules.CatalogueService.PriceHistoryRequestResult GetPriceHistory2(int IDProduct, int periods, Quaretix.InShop.Designer.Modules.CatalogueService.EnumPeriodType periodType, bool eachDay, bool includeCancelled, bool onePerDay, bool exactTime, string currencyCode, string countryCode) {
            return base.Channel.GetPriceHistory2(IDProduct, periods, periodType, eachDay, includeCancelled, onePerDay, exactTime, currencyCode, countryCode);
        }
        
        public System.Threading.Tasks.Task<Quaretix.InShop.Designer.Modules.CatalogueService.PriceHistoryRequestResult> GetPriceHistory2Async(int IDProduct, int periods, Quaretix.InShop.Designer.Modules.CatalogueService.EnumPeriodType periodType, bool eachDay, bool includeCancelled, bool onePerDay, bool exactTime, string currencyCode, string countryCode) {
            return base.Channel.GetPriceHistory2Async(IDProduct, periods, periodType, eachDay, includeCancelled, onePerDay, exactTime, currencyCode, countryCode);
        }
    }
}
