// Stand-in for the outside library GotDotNet.XPath (not served by NuGet): a forward-only XML
// reader over a file that stops at the elements matching absolute paths of element names and "*".
using System;
using System.IO;
using System.Threading.Tasks;
using System.Xml;

namespace GotDotNet.XPath
{
    /// <summary>
    /// Streams an XML file and stops at the elements whose path matches one of its paths:
    /// ReadUntilMatch moves to the next match, CopyUntilMatch copies everything up to it to a
    /// writer, ReadOuterXml takes the matched element whole. The usual reader members give the
    /// current node.
    /// </summary>
    public class XPathReader : IDisposable
    {
        private readonly FileStream _stream;
        private readonly XmlReader _reader;
        private readonly string[][] _paths;
        private readonly System.Collections.Generic.List<string> _names = new System.Collections.Generic.List<string>();

        public XPathReader(string fileName, XPathCollection xpaths)
            : this(fileName, xpaths, new XmlReaderSettings())
        {
        }

        public XPathReader(string fileName, string xpath, XmlReaderSettings settings)
            : this(fileName, new XPathCollection { xpath }, settings)
        {
        }

        public XPathReader(string fileName, XPathCollection xpaths, XmlReaderSettings settings)
        {
            _paths = new string[xpaths.Count][];
            for (int i = 0; i < xpaths.Count; i++)
                _paths[i] = xpaths[i].Trim('/').Split('/');
            _stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, settings.Async);
            _reader = XmlReader.Create(_stream, settings);
        }

        public string Name { get { return _reader.Name; } }
        public string Value { get { return _reader.Value; } }
        public string NamespaceURI { get { return _reader.NamespaceURI; } }
        public bool EOF { get { return _reader.EOF; } }
        public bool HasAttributes { get { return _reader.HasAttributes; } }
        public int AttributeCount { get { return _reader.AttributeCount; } }

        /// <summary>
        /// How far into the file the reader has got, in bytes (the reader reads ahead in blocks).
        /// </summary>
        public long EstimatedPosition { get { return _stream.Position; } }

        public bool MoveToFirstAttribute() { return _reader.MoveToFirstAttribute(); }
        public bool MoveToNextAttribute() { return _reader.MoveToNextAttribute(); }
        public Task<string> GetValueAsync() { return _reader.GetValueAsync(); }
        public bool IsStartElement(string name) { return _reader.IsStartElement(name); }

        public XmlNodeType MoveToContent()
        {
            XmlNodeType type = _reader.MoveToContent();
            Track();
            return type;
        }

        public async Task<XmlNodeType> MoveToContentAsync()
        {
            XmlNodeType type = await _reader.MoveToContentAsync();
            Track();
            return type;
        }

        /// <summary>
        /// Whether the current node is an element matching the path at the index.
        /// </summary>
        public bool Match(int index)
        {
            if (_reader.NodeType != XmlNodeType.Element) return false;
            string[] path = _paths[index];
            if (path.Length != _reader.Depth + 1) return false;
            for (int i = 0; i < path.Length; i++)
            {
                if (path[i] != "*" && path[i] != _names[i]) return false;
            }
            return true;
        }

        private bool IsMatch()
        {
            for (int i = 0; i < _paths.Length; i++)
            {
                if (Match(i)) return true;
            }
            return false;
        }

        private void Track()
        {
            if (_reader.NodeType != XmlNodeType.Element) return;
            int depth = _reader.Depth;
            if (_names.Count > depth) _names.RemoveRange(depth, _names.Count - depth);
            _names.Add(_reader.LocalName);
        }

        private bool Read()
        {
            bool read = _reader.Read();
            Track();
            return read;
        }

        private async Task<bool> ReadAsync()
        {
            bool read = await _reader.ReadAsync();
            Track();
            return read;
        }

        /// <summary>
        /// Moves past the current node to the next matching element; false at the end of the file.
        /// </summary>
        public bool ReadUntilMatch()
        {
            return ReadUntilMatch(true);
        }

        /// <summary>
        /// Moves to the next matching element. With ignoreCurrent false, a current node that
        /// matches is taken as it is (e.g. the next record after ReadOuterXml).
        /// </summary>
        public bool ReadUntilMatch(bool ignoreCurrent)
        {
            if (!ignoreCurrent && !_reader.EOF && IsMatch()) return true;
            while (Read())
            {
                if (IsMatch()) return true;
            }
            return false;
        }

        public async Task<bool> ReadUntilMatchAsync(bool ignoreCurrent)
        {
            if (!ignoreCurrent && !_reader.EOF && IsMatch()) return true;
            while (await ReadAsync())
            {
                if (IsMatch()) return true;
            }
            return false;
        }

        public string ReadElementContentAsString()
        {
            string text = _reader.ReadElementContentAsString();
            Track();
            return text;
        }

        public string ReadOuterXml()
        {
            string xml = _reader.ReadOuterXml();
            Track();
            return xml;
        }

        public async Task<string> ReadOuterXmlAsync()
        {
            string xml = await _reader.ReadOuterXmlAsync();
            Track();
            return xml;
        }

        /// <summary>
        /// Copies the nodes from here up to the next matching element (not copied) to the writer; a
        /// current node that matches is skipped first. At the end of the file everything left is copied.
        /// </summary>
        public void CopyUntilMatch(XmlWriter writer)
        {
            if (_reader.EOF) return;
            if (IsMatch())
            {
                _reader.Skip();
                Track();
            }
            else if (_reader.ReadState == ReadState.Interactive)
            {
                CopyNode(writer);
                Read();
            }
            while (!_reader.EOF && _reader.ReadState == ReadState.Interactive && !IsMatch())
            {
                CopyNode(writer);
                Read();
            }
        }

        public Task CopyUntilMatchAsync(XmlWriter writer)
        {
            CopyUntilMatch(writer);
            return Task.CompletedTask;
        }

        private void CopyNode(XmlWriter writer)
        {
            switch (_reader.NodeType)
            {
                case XmlNodeType.Element:
                    writer.WriteStartElement(_reader.Prefix, _reader.LocalName, _reader.NamespaceURI);
                    writer.WriteAttributes(_reader, true);
                    _reader.MoveToElement();
                    if (_reader.IsEmptyElement) writer.WriteEndElement();
                    break;
                case XmlNodeType.EndElement:
                    writer.WriteFullEndElement();
                    break;
                case XmlNodeType.Text:
                    writer.WriteString(_reader.Value);
                    break;
                case XmlNodeType.CDATA:
                    writer.WriteCData(_reader.Value);
                    break;
                case XmlNodeType.Comment:
                    writer.WriteComment(_reader.Value);
                    break;
                case XmlNodeType.Whitespace:
                case XmlNodeType.SignificantWhitespace:
                    writer.WriteWhitespace(_reader.Value);
                    break;
                case XmlNodeType.ProcessingInstruction:
                    writer.WriteProcessingInstruction(_reader.Name, _reader.Value);
                    break;
            }
        }

        public void Close()
        {
            _reader.Close();
            _stream.Close();
        }

        public void Dispose()
        {
            Close();
        }
    }
}
