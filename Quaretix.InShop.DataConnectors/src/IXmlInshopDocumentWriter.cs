using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using Quaretix.InShop.DataConnectors.Log;
using System.Collections.Generic;
using System.Xml;

namespace Quaretix.InShop.DataConnectors
{
    /// <summary>
    /// Represents common interface for writing the XML document.
    /// </summary>
    public interface IXmlInshopDocumentWriter
    {
        /// <summary>
        /// Starts the writing operation with the flow parameters that the XML document should meet.
        /// </summary>
        /// <param name="isChange"> Export changed data only. </param>
        /// <param name="isBind"> Export bound entities only. </param>
        /// <param name="AppliedFilter"> Is data filter applied. </param>
        /// <param name="ISObjectTypeConfig"> Code of the configuration candidates used for transfers. </param>
        /// <param name="config"> Object containing data exchange settings. </param>
        void StartWriteWithMode(bool isChange, bool isBind, bool AppliedFilter, string ISObjectTypeConfig, ExchConfig config);

        /// <summary>
        /// Starts writing a record element of an XML document with the specified parameters.
        /// </summary>
        /// <param name="ElementName"> Element name. </param>
        /// <param name="isChange"> Export changed data only. </param>
        /// <param name="isBind"> Export bound entities only. </param>
        /// <param name="AppliedFilter"> Is data filter applied. </param>
        /// <param name="attrs"> Collection of attribute keys with the corresponding value. </param>
        void StartElementWithMode(string ElementName, bool isChange, bool isBind, bool AppliedFilter, IEnumerable<KeyValuePair<string, string>> attrs);

        /// <summary>
        ///  Creates a new <see cref="XmlElement"/> XML document element with the given name.
        /// </summary>
        /// <param name="name"> Name of the XML document element to create. </param>
        /// <returns> New <see cref="XmlElement"/> XML document element. </returns>
        XmlElement CreateElement(string name);

        /// <summary>
        /// Inserts XML record element into the XML document element.
        /// </summary>
        /// <param name="node"> XML record element to insert. </param>
        /// <returns> Whether the insert was successful. </returns>
        bool InsertElement(XmlElement node);

        /// <summary>
        /// Closes the record element of the XML document.
        /// </summary>
        void CloseRootElement();

        /// <summary>
        /// Saves the XML document.
        /// </summary>
        void Save();

        /// <summary>
        /// Gets the number of saved records.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Resets the number of saved records.
        /// </summary>
        void ResetCount();
    }
}
