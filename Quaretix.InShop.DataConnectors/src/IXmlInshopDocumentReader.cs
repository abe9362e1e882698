using System.Xml;

namespace Quaretix.InShop.DataConnectors
{
    /// <summary>
    /// Represents common interface for reading the XML document.
    /// </summary>
    public interface IXmlInshopDocumentReader
    {
        /// <summary>
        /// Occurs when calling record XML nodes.
        /// </summary>
        event ProgressEventHandler OnProgress;
       
        /// <summary>
        /// Loads a XML document from the given file name.
        /// </summary>
        /// <param name="filename"> Path to the file. </param>
        void Load(string filename);
       
        /// <summary>
        /// Gets the root element of the XML document.
        /// </summary>
        XmlElement DocumentElement { get; }
       
        /// <summary>
        /// Gets record XML nodes collection.
        /// </summary>
        XmlNodeList RecordNodes { get; }

        /// <summary>
        /// Gets a record XML node at the given index.
        /// </summary>
        /// <param name="index"> Index containing record XML node. </param>
        /// <returns> Record XML node at the given index. </returns>
        XmlNode getNode(int index);

        /// <summary>
        /// Releases a record XML node at the given index.
        /// </summary>
        /// <param name="index"> Index containing record XML node. </param>
        void releaseNode(int index);

        /// <summary>
        /// Releases XML document and record XML node collection.
        /// </summary>
        void Release();
    }
}
