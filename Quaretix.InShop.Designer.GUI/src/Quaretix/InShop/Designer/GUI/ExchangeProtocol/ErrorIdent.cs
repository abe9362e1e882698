using System;
using System.Xml;

namespace Quaretix.InShop.Designer.GUI.ExchangeProtocol
{
    /// <summary>
    /// One pattern of the error pattern file (an Exception element): the type it gives
    /// (Type, an ErrorTypeEnum name or another name), the marker that recognises the error in the
    /// exception's text (a plain text, or a regular expression with Regular="true"), and optionally
    /// a regular expression whose groups are extracted as remarks labelled by the ";"-list Labels.
    /// </summary>
    internal class ErrorIdent
    {
        public string strType;
        public ErrorTypeEnum resultingType;
        public string marker;
        public bool markerIsRegular;
        public string regular;
        public string labels;

        public void load(XmlNode node)
        {
            strType = Functions.getNodeValue(node, "@Type");
            if (!Enum.TryParse(strType, out resultingType) || !Enum.IsDefined(typeof(ErrorTypeEnum), resultingType))
                resultingType = ErrorTypeEnum.UNKNOWN;
            marker = Functions.getNodeValue(node, "Marker");
            markerIsRegular = Functions.getNodeValue(node, "Marker/@Regular") == "true";
            regular = Functions.getNodeValue(node, "Regular");
            labels = Functions.getNodeValue(node, "Labels");
        }
    }
}
