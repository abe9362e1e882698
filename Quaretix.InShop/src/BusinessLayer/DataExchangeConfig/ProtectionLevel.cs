namespace Quaretix.InShop.BusinessLayer.DataExchangeConfig
{
    /// <summary>
    /// Protection of an exchanged value: None is written as plain text, Encrypted with the exchange key.
    /// </summary>
    public enum ProtectionLevel
    {
        None,
        Encrypted
    }
}
