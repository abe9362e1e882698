using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;


namespace Quaretix.InShop.DataExchange.InShopServices {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    public delegate void LogRecordCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
}
