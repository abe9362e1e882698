using System.Threading.Tasks;
using System.Xml;

namespace Quaretix.InShop.DataConnectors
{
    /// <summary>
    /// Represents common interface for asynchronous XML document reader.
    /// </summary>
    public interface IAsyncXmlDocumentReader
    {
        /// <summary>
        /// Asynchronously loads a XML document from the given file name.
        /// </summary>
        /// <param name="fileName"> Path to the file. </param>
        /// <returns> A <see cref="Task"/> representing the load operation. </returns>
        Task LoadAsync(string fileName);

        /// <summary>
        /// Asynchronously gets record XML nodes  from the XML document.
        /// </summary>
        /// <returns> Task with collection of record XML nodes. </returns>
        Task<XmlNodeList> GetRecordNodesAsync();

        /// <summary>
        /// Asynchronously gets a record XML node at the given index.
        /// </summary>
        /// <param name="index"> Index containing record XML node. </param>
        /// <returns> Task with record XML node at the given index. </returns>
        Task<XmlNode> getNodeAsync(int index);
    }
}
