namespace Quaretix.InShop.BusinessLayer.DataExchangeConfig
{
    /// <summary>
    /// An exchange configuration: the tree of exchanged objects and properties under its root item.
    /// </summary>
    public class ExchConfig
    {
        public ExchConfigItem RootItem { get; set; } = new ExchConfigItem();
    }
}
