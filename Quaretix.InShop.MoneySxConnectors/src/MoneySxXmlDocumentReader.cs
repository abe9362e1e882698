/*
 * Runs one SQL query per Load and keeps its rows as an XML document that callers walk record by
 * record. Load must come first, because DocumentElement, RecordNodes and getNode read the document
 * it builds; each Load replaces that document and Release drops it. The query text is the value of
 * the binding parameter named by the file name without its extension, and every query runs with
 * the same parameters. Rows become children of a DATA root, and OnProgress is raised once, after
 * the last row, with 100, the record count and that name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Xml;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.MoneySxConnectors
{
    /// <summary>
    /// The records of Money's database as the shop's exchange nodes, read one file name at a time:
    /// Load("CONVERT_CUSTOMER.xml") runs the SQL of the binding parameter CONVERT_CUSTOMER and
    /// makes each row a CUSTOMER node (the part of the name after the last '_'), its column
    /// ExternalUniqueID an attribute, its other columns child elements.
    /// </summary>
    public class MoneySxXmlDocumentReader : IXmlInshopDocumentReader
    {
        private readonly DBEngine _dbEngine;
        private readonly Binding _binding;
        private readonly IEnumerable<SqlParameter> _parameters;
        private XmlDocument _document;

        public MoneySxXmlDocumentReader(DBEngine dbEngine, Binding binding, IEnumerable<SqlParameter> parameters)
        {
            _dbEngine = dbEngine;
            _binding = binding;
            _parameters = parameters;
        }

        public event ProgressEventHandler OnProgress;

        public void Load(string filename)
        {
            string name = Path.GetFileNameWithoutExtension(filename);
            // Every record element is named by the text after the last '_'. With no '_' in the
            // name, LastIndexOf gives -1, so the whole name becomes the element name; for example,
            // PRODUCTS stays PRODUCTS.
            string node = name.Substring(name.LastIndexOf('_') + 1);
            _document = new XmlDocument();
            _document.AppendChild(_document.CreateElement("DATA"));
            using (DbDataReader reader = _dbEngine.ExecuteReader(CommandType.Text, _binding.GetParameterByName(name).Value, _parameters.ToArray()))
            {
                while (reader.Read())
                {
                    XmlElement record = _document.CreateElement(node);
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // DBNull becomes an empty string, so a null column and an empty one read
                        // alike. The invariant culture writes numbers and dates the same on any
                        // server locale; for example, 1.5 keeps its point.
                        string value = reader.IsDBNull(i) ? string.Empty : Convert.ToString(reader.GetValue(i), System.Globalization.CultureInfo.InvariantCulture);
                        // The column match ignores case, but the attribute is always named
                        // ExternalUniqueID. EncodeLocalName turns any other column name, such as
                        // one containing a space, into a valid element name.
                        if (string.Equals(reader.GetName(i), "ExternalUniqueID", StringComparison.OrdinalIgnoreCase))
                            record.SetAttribute("ExternalUniqueID", value);
                        else
                            record.AppendChild(_document.CreateElement(XmlConvert.EncodeLocalName(reader.GetName(i)))).InnerText = value;
                    }
                    _document.DocumentElement.AppendChild(record);
                }
            }
            if (OnProgress != null) OnProgress(this, new ProgressEventArgs(100, RecordNodes.Count, name));
        }

        public XmlElement DocumentElement
        {
            get { return _document.DocumentElement; }
        }

        public XmlNodeList RecordNodes
        {
            get { return _document.DocumentElement.ChildNodes; }
        }

        public XmlNode getNode(int index)
        {
            return RecordNodes[index];
        }

        /// <summary>
        /// Does nothing: every record stays in the document until Release.
        /// </summary>
        public void releaseNode(int index)
        {
        }

        /// <summary>
        /// Afterwards DocumentElement, RecordNodes and getNode throw until Load runs again, because
        /// they read _document.
        /// </summary>
        public void Release()
        {
            _document = null;
        }
    }
}
