using System.Xml;
using Quaretix.InShop.Designer.Languages;

namespace Quaretix.InShop.Designer.GUI.ExchangeProtocol
{
    /// <summary>
    /// A protocol file of the data exchange (its PROTOCOL element, read as a ProtocolSection):
    /// whether the exchange was cancelled, failed somewhere, or left items it could not process.
    /// </summary>
    public class ExchangeProtocol
    {
        public ExchangeProtocol(string fileName, LanguageManager languageManager)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);
            Section = new ProtocolSection();
            Section.LanguageManager = languageManager;
            Section.load(doc.DocumentElement);
        }

        public ProtocolSection Section { get; private set; }

        public bool Cancelled { get { return Section.Cancelled; } }

        public bool WasError { get { return Section.WasError; } }

        public bool WithErrorItems { get { return Section.WithErrorItems; } }
    }
}
