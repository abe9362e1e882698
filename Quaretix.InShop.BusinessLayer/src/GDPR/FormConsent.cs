using System;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    /// <summary>
    /// Třída představující 1 souhlas 
    /// Sloužící pro interní zpracování souhlasů, které přišly z komunikace
    /// </summary>
    public class FormConsent
    {
        /// <summary>
        /// Kód souhlasu
        /// </summary>
        public string Name;
        /// <summary>
        /// Stav v UI na formuláři
        /// </summary>
        public bool Send;
        /// <summary>
        /// Stav v DB
        /// </summary>
        public bool Value;
        /// <summary>
        /// Kdy se souhlas poslal
        /// </summary>
        public DateTime SendOn;
        /// <summary>
        /// Z jaké IP se k nám poslal
        /// </summary>
        public string FromIP;
    }
}
