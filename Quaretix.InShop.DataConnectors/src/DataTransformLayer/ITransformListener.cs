using System.Xml.Xsl;

namespace Quaretix.InShop.DataConnectors.DataTransformLayer
{
    /// <summary>
    /// Represents listener for the transformation progress and messages notification.
    /// </summary>
    public interface ITransformListener
    {
        /// <summary>
        /// Raised before a transformation runs.
        /// </summary>
        void BeforeTransformHandler(object sender, TransformEventArgs e);
        /// <summary>
        /// Raised after a transformation completes.
        /// </summary>
        void AfterTransformHandler(object sender, TransformEventArgs e);
        /// <summary>
        /// Receives messages emitted by the stylesheet while it runs.
        /// </summary>
        void XsltMessageEncounteredHandler(object sender, XsltMessageEncounteredEventArgs e);
    }

}
