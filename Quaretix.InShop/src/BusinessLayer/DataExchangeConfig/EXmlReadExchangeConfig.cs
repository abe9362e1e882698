using System;
using System.Xml;

using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.BusinessLayer.DataExchangeConfig
{
    /// <summary>
    /// Nemohlo by se načíst natavení třídy ze zadaného Xml elementu
    /// </summary>
    public class EXmlReadExchangeConfig : Exception
    {
        /// <summary>
        /// Wraps the failure that stopped the settings from loading from an XML element.
        /// </summary>
        public EXmlReadExchangeConfig(string msg, Exception e) : base(msg, e) { }
        /// <summary>
        /// Message is empty, so the cause is found only in InnerException.
        /// </summary>
        public EXmlReadExchangeConfig(Exception e) : base(string.Empty, e) { }
    }
}
