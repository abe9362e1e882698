using Quaretix.InShop.DataExchange;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    /// <summary>
    /// The data a wizard carries from page to page: what is exchanged (ExchangeName, e.g. "PRODUCT")
    /// and in which file format.
    /// </summary>
    public interface IExchangeData
    {
        EnumExchangeFile ExchangeFileType { get; }

        string ExchangeName { get; }
    }
}
