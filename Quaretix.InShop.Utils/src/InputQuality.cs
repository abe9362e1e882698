namespace Quaretix.InShop.Utils
{
    /// <summary>
    /// OK is 0, so a default value means accepted; SUSPICIOUS and REJECT follow as 1 and 2.
    /// </summary>
    public enum InputQuality
    {
        /// <summary>Všechno OK, žádný problém</summary>
        OK = 0,
        /// <summary>Podezřelý text, asi se nejedná o platný název firmy</summary>
        SUSPICIOUS,
        /// <summary>Zamítnout jako neplatný text</summary>
        REJECT
    }
}
