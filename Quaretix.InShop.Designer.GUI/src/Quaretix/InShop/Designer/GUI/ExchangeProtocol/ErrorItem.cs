using System.Xml;
using Quaretix.InShop.Designer.Languages;

namespace Quaretix.InShop.Designer.GUI.ExchangeProtocol
{
    /// <summary>
    /// One item the exchange could not process (an ITEM of INVALIDITEMS): the action it belongs
    /// to, its external id, the error's name and description, and the exception when one was
    /// written with it.
    /// </summary>
    public class ErrorItem
    {
        private readonly LanguageManager _languageManager;

        public string Action;
        public string ExternalID;
        public string ErrorName;
        public string Description;
        public ProtocolException Exception;

        public ErrorItem(LanguageManager languageManager)
        {
            _languageManager = languageManager;
        }

        public void load(XmlNode node)
        {
            Action = Functions.getNodeValue(node, "strAction");
            ExternalID = Functions.getNodeValue(node, "strExternalID|ExternalID");
            ErrorName = Functions.getNodeValue(node, "strError|ErrorName");
            Description = Functions.getNodeValue(node, "strErrorDescription");
            XmlNode exceptionNode = node.SelectSingleNode("Exception");
            if (exceptionNode != null)
            {
                Exception = new ProtocolException();
                Exception.LanguageManager = _languageManager;
                Exception.load(exceptionNode);
            }
        }
    }
}
