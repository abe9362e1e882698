/*
 * Merges an update XML file into a full XML file by streaming through both, without loading either
 * whole. FillUpdateTable first reads each record of the update file into a table keyed by the text
 * of its ID node, and also picks up that file's GENERATED value. Update or UpdateAsync then copies
 * the full file to a ".tmp" file. On the way it rewrites GENERATED, drops records whose IDs are in
 * DeletedIDs, swaps in updated records and appends the update records that were never matched. At
 * the end the temp file replaces the original.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Quaretix.InShop.DataExchange
{
    using GotDotNet.XPath;
    using IO = System.IO;
    using Math = System.Math;
	using System.Data.SqlTypes;
	using System.Threading.Tasks;
    using Xml = System.Xml;
    using Quaretix.InShop.Misc.General;

    public class XmlFileUpdater
    {
        /// <summary>
        /// Holds the raw outer XML of one update record, which is written out verbatim in place of,
        /// or after, the full file's records.
        /// </summary>
        private class XmlNodeHolder
        {
            public string XmlSource;

            public XmlNodeHolder(string xmlSource)
            {
                this.XmlSource = xmlSource;
            }
        }

        /// <summary>
        /// GENERATED text read from the update file. When it is null or empty, the current UTC time
        /// is written instead.
        /// </summary>
        private string _newGenerated = null;

        private string _fullXmlFile;
        /// <summary>
        /// Maps the ID text to the update record. Matched entries are removed during a run, so
        /// whatever remains afterwards counts as an addition.
        /// </summary>
        private Dictionary<string, XmlNodeHolder> _updateTable = new Dictionary<string, XmlNodeHolder>();
        private string _updateXmlFile;
        private string _xPathToNode;
        private string _idNodeName;
        /// <summary>
        /// IDs whose records are dropped from the output. A null value is treated as empty. Entries
        /// are removed as they are matched, so the caller's dictionary is consumed by a run.
        /// </summary>
        public Dictionary<string, bool> DeletedIDs { get; internal set; }
        /// <summary>
        /// Only OutputRecordCount is reset at the start of each run. The other three counters keep
        /// adding up across runs.
        /// </summary>
        public int OutputRecordCount = 0;
		public int RemovedCount = 0;
		public int AddedCount = 0;
		public int UpdatedCount = 0;
		
        #region Constructors

        /// <summary>
        /// xPathToNode selects record elements in both files. idNodeName is evaluated as an XPath
        /// relative to a record's content to find its ID.
        /// </summary>
        public XmlFileUpdater(string fullXmlFile, string updateXmlFile, string xPathToNode, string idNodeName)
        {
            this._fullXmlFile = fullXmlFile;
            this._updateXmlFile = updateXmlFile;
            this._xPathToNode = xPathToNode;
            this._idNodeName = idNodeName;
        }
		
		#endregion

        #region Methods

        /// <summary>
        /// Example: the full file holds IDs 1, 2 and 3, the update file holds 2 and 5, and
        /// DeletedIDs is {3}. The output is 1 copied, then 2 replaced, then 3 skipped, then 5
        /// appended. That gives Updated 1, Removed 1, Added 1 and OutputRecordCount 3.
        /// </summary>
        public void Update()
        {
            // Must run first, because the merge below depends on the table it rebuilds.
            FillUpdateTable();

			OutputRecordCount = 0;

			string _outputFile = this._fullXmlFile + ".tmp";
			// Only used as a factory for the temporary elements that getRecordID creates.
			Xml.XmlDocument doc = new Xml.XmlDocument();
            
			XPathCollection xpaths = new XPathCollection();
            xpaths.Add(this._xPathToNode);
            // This second path (index 1) lets the reader stop at the GENERATED element before it
            // reaches the records.
            xpaths.Add("/DATA/SHOP/GENERATED");

			using (XPathReader reader = new XPathReader(this._fullXmlFile, xpaths))
			{
				using (Xml.XmlWriter writer = Xml.XmlWriter.Create(_outputFile))
				{
					reader.MoveToContent();
					reader.CopyUntilMatch(writer);

					// Match(1) is true when the reader stopped on the GENERATED path rather than
					// on a record.
					if (reader.Match(1))
					{
						if (reader.IsStartElement("GENERATED"))
						{
							// Reads past the old GENERATED element so that it is not copied. Only
							// the new value is written.
							reader.ReadOuterXml();
							string time = this._newGenerated;
							// The "u" format is the universal sortable date/time pattern.
							if (string.IsNullOrEmpty(time)) time = DateTime.UtcNow.ToString("u");
							writer.WriteElementString("GENERATED", time);
						}
						reader.CopyUntilMatch(writer);
					}

					// These flags let the loop skip all ID parsing once neither table has anything
					// left to match.
					var updateTableIsEmpty = (this._updateTable.Count == 0);
					var deletedIsEmpty = true;
					if (this.DeletedIDs != null) 
						deletedIsEmpty = (this.DeletedIDs.Count == 0);

					while (reader.ReadUntilMatch(false))
					{
						string recordXml = reader.ReadOuterXml();
						string id = string.Empty;
						// The ID stays empty when no lookup can use it, which avoids parsing every
						// remaining record.
						if (!deletedIsEmpty || !updateTableIsEmpty)
						{
							id = this.getRecordID(doc, recordXml);
						}

						bool isDeleted = false;

						if (!deletedIsEmpty)
						{
							isDeleted = this.DeletedIDs.ContainsKey(id);
							if (isDeleted)
							{
								this.DeletedIDs.Remove(id);
								if (this.DeletedIDs.Count == 0)
									deletedIsEmpty = true;
							}
						}

						if (!isDeleted)
						{
							XmlNodeHolder updatingNode;
							if (!updateTableIsEmpty && this._updateTable.TryGetValue(id, out updatingNode))
							{
								// WriteRaw does no escaping or checking, so the stored record XML
								// reaches the output exactly as it was read. The prefix adds a
								// line break and indent.
								writer.WriteRaw("\r\n  ");
								writer.WriteRaw(updatingNode.XmlSource);
								this.OutputRecordCount++;
								// Removing the matched ID means a second record in the full file
								// with the same ID is copied unchanged.
								this._updateTable.Remove(id);
								UpdatedCount++;
								if (this._updateTable.Count == 0)
									updateTableIsEmpty = true;
							}
							else
							{
								writer.WriteRaw("\r\n  ");
								writer.WriteRaw(recordXml);
								this.OutputRecordCount++;
							}
						}
						else
						{
							RemovedCount++;
						}
					}

					// Update records with no matching ID are appended after the last existing
					// record, in the dictionary's enumeration order.
					if (!updateTableIsEmpty)
					{
						foreach (var _id in this._updateTable.Keys)
						{
							writer.WriteRaw("\r\n  ");
							writer.WriteRaw(this._updateTable[_id].XmlSource);
							AddedCount++;
							this.OutputRecordCount++;
						}
					}

					writer.WriteRaw("\r\n");
					// Copies whatever follows the last record, such as closing tags, to the
					// writer.
					reader.CopyUntilMatch(writer);
				}
			}

            // The original is deleted before the move because File.Move fails when the destination
            // exists.
            System.IO.File.Delete(this._fullXmlFile);
			System.IO.File.Move(_outputFile, this._fullXmlFile);
        }

        /// <summary>
        /// Runs the same merge as Update, using the asynchronous reader and writer calls.
        /// </summary>
        public async Task UpdateAsync()
        {
            FillUpdateTable();

            OutputRecordCount = 0;

            string tempOutputFile = this._fullXmlFile + ".tmp";
            Xml.XmlDocument doc = new Xml.XmlDocument();
            Xml.XmlReaderSettings readerSettings = new Xml.XmlReaderSettings();
            // XmlReader and XmlWriter throw on their Async methods unless Async was set in their
            // settings.
            readerSettings.Async = true;

            XPathCollection xpaths = new XPathCollection();
            xpaths.Add(this._xPathToNode);
            xpaths.Add("/DATA/SHOP/GENERATED");

            using (XPathReader reader = new XPathReader(this._fullXmlFile, xpaths, readerSettings))
            {
                Xml.XmlWriterSettings xmlSettings = new Xml.XmlWriterSettings();
                xmlSettings.Encoding = System.Text.Encoding.UTF8;
                xmlSettings.Async = true;

                using (Xml.XmlWriter writer = Xml.XmlWriter.Create(tempOutputFile, xmlSettings))
                {
                    await reader.MoveToContentAsync();
                    await reader.CopyUntilMatchAsync(writer);

                    if (reader.Match(1))
                    {
                        if (reader.IsStartElement("GENERATED"))
                        {
                            await reader.ReadOuterXmlAsync();
                            string time = this._newGenerated;
                            if (string.IsNullOrEmpty(time)) time = DateTime.UtcNow.ToString("u");
                            writer.WriteElementString("GENERATED", time);
                        }
                        await reader.CopyUntilMatchAsync(writer);
                        // Drops the GENERATED path from the collection passed to the reader, so
                        // later reads are meant to stop only on records.
                        xpaths.Remove(1);
                    }

                    var updateTableIsEmpty = (this._updateTable.Count == 0);
                    var deletedIsEmpty = true;
                    if (this.DeletedIDs != null)
                        deletedIsEmpty = (this.DeletedIDs.Count == 0);

                    while (await reader.ReadUntilMatchAsync(false))
                    {
                        string recordXml = await reader.ReadOuterXmlAsync();
                        string id = string.Empty;
                        if (!deletedIsEmpty || !updateTableIsEmpty)
                        {
                            id = this.getRecordID(doc, recordXml);
                        }

                        bool isDeleted = false;

                        if (!deletedIsEmpty)
                        {
                            isDeleted = this.DeletedIDs.ContainsKey(id);
                            if (isDeleted)
                            {
                                this.DeletedIDs.Remove(id);
                                if (this.DeletedIDs.Count == 0)
                                    deletedIsEmpty = true;
                            }
                        }

                        if (!isDeleted)
                        {
                            XmlNodeHolder updatingNode;
                            if (!updateTableIsEmpty && this._updateTable.TryGetValue(id, out updatingNode))
                            {
                                await writer.WriteRawAsync("\r\n  ");
                                await writer.WriteRawAsync(updatingNode.XmlSource);
                                this.OutputRecordCount++;
                                this._updateTable.Remove(id);
                                UpdatedCount++;
                                if (this._updateTable.Count == 0)
                                    updateTableIsEmpty = true;
                            }
                            else
                            {
                                await writer.WriteRawAsync("\r\n  ");
                                await writer.WriteRawAsync(recordXml);
                                this.OutputRecordCount++;
                            }
                        }
                        else
                        {
                            RemovedCount++;
                        }
                    }

                    if (!updateTableIsEmpty)
                    {
                        foreach (var o in this._updateTable.Keys)
                        {
                            await writer.WriteRawAsync("\r\n  ");
                            await writer.WriteRawAsync(this._updateTable[o].XmlSource);
                            AddedCount++;
                            this.OutputRecordCount++;
                        }
                    }

                    await writer.WriteRawAsync("\r\n");
                    await reader.CopyUntilMatchAsync(writer);
                }
            }

            System.IO.File.Delete(this._fullXmlFile);
            System.IO.File.Move(tempOutputFile, this._fullXmlFile);
        }

        /// <summary>
        /// Wraps the content from getInnerXml in a temporary "record" element, then selects the ID
        /// node beneath it. Throws when the node is absent.
        /// </summary>
        private string getRecordID(Xml.XmlDocument doc, string recordXml)
        {
            string result;

            string recordContent = recordXml.getInnerXml();
            var tempNode = doc.CreateElement("record");
            tempNode.InnerXml = recordContent;
            Xml.XmlNode idNode = tempNode.SelectSingleNode(this._idNodeName);
            if (idNode == null)
                throw new EXmlReadObjectIdentity(string.Format(
                    "No ID of record found in XML file: {0}, id node name: {1}", 
                    this._updateXmlFile, this._idNodeName));
            result = idNode.InnerText;

            return result;
        }

        /// <summary>
        /// Clears and refills _updateTable from the update file. The same XPath pair is used, so
        /// GENERATED and records are read in one pass.
        /// </summary>
        private void FillUpdateTable()
		{
            _updateTable.Clear();
            Xml.XmlDocument doc = new Xml.XmlDocument();

            XPathCollection xpaths = new XPathCollection();
            xpaths.Add(this._xPathToNode);
            xpaths.Add("/DATA/SHOP/GENERATED");

            using (XPathReader reader = new XPathReader(this._updateXmlFile, xpaths))
            {
                reader.MoveToContent();

                while (reader.ReadUntilMatch(false))
                {
                    if (reader.IsStartElement("GENERATED"))
                    {
                        // Reads the element's text as the new GENERATED value and advances past
                        // it.
                        _newGenerated = reader.ReadElementContentAsString();
                    }
                    else
                    {
                        string xmlString = reader.ReadOuterXml();
                        string recordContent = xmlString.getInnerXml();
                        var tempNode = doc.CreateElement("record");
                        tempNode.InnerXml = recordContent;
                        Xml.XmlNode idNode = tempNode.SelectSingleNode(this._idNodeName);
                        if (idNode == null)
                            throw new EXmlReadObjectIdentity(string.Format(
                                "No ID of record found in XML file: {0}, id node name: {1}",
                                this._updateXmlFile, this._idNodeName));
                        string recordID = idNode.InnerText;
                        
                        // Dictionary.Add throws ArgumentException when two update records share an
                        // ID.
                        _updateTable.Add(recordID, new XmlNodeHolder(xmlString));
                    }
                }
            }
		}

        #endregion
    }
}
