// Stand-in for the outside CSV reader library (LumenWorks-style API, not served by NuGet): a
// record-by-record reader of delimited text with headers, quoting, escapes, comments and trimming.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace LumenWorks.Framework.IO.Csv
{
    /// <summary>
    /// Reads a CSV text record by record: ReadNextRecord moves to the next record, the indexer gives
    /// its fields. With hasHeaders the first record gives the field names (GetFieldHeaders) and is
    /// not returned as data. A record may span lines inside a quoted field; lines starting with the
    /// comment character and empty lines are skipped.
    /// </summary>
    public class CsvReader : IDisposable
    {
        private readonly TextReader _reader;
        private readonly char _delimiter;
        private readonly char _quote;
        private readonly char _escape;
        private readonly char _comment;
        private readonly bool _trimSpaces;
        private string[] _headers;
        private string[] _fields;
        private long _currentRecordIndex = -1;
        private bool _started;

        public CsvReader(TextReader reader, bool hasHeaders, char delimiter, char quote, QuoteHandlingMethod quoteHandling,
            char escape, char comment, bool trimSpaces)
        {
            _reader = reader;
            HasHeaders = hasHeaders;
            _delimiter = delimiter;
            _quote = quote;
            QuoteHandling = quoteHandling;
            _escape = escape;
            _comment = comment;
            _trimSpaces = trimSpaces;
            MissingFieldAction = MissingFieldAction.ParseError;
        }

        public bool HasHeaders { get; private set; }

        public QuoteHandlingMethod QuoteHandling { get; private set; }

        public MissingFieldAction MissingFieldAction { get; set; }

        /// <summary>
        /// The index of the current data record, from 0; -1 before the first.
        /// </summary>
        public long CurrentRecordIndex
        {
            get { return _currentRecordIndex; }
        }

        /// <summary>
        /// The number of fields: of the header record, or else of the first record.
        /// </summary>
        public int FieldCount
        {
            get
            {
                EnsureStarted();
                if (_headers != null) return _headers.Length;
                return _fields == null ? 0 : _fields.Length;
            }
        }

        public string[] GetFieldHeaders()
        {
            EnsureStarted();
            return _headers == null ? new string[0] : (string[])_headers.Clone();
        }

        public string this[int field]
        {
            get
            {
                if (_fields == null)
                    throw new InvalidOperationException("No current record.");
                if (field < 0)
                    throw new ArgumentOutOfRangeException("field");
                if (field < _fields.Length)
                    return _fields[field];
                if (MissingFieldAction == MissingFieldAction.ReplaceByEmpty)
                    return string.Empty;
                throw new IndexOutOfRangeException(string.Format("Record {0} has no field {1}.", _currentRecordIndex, field));
            }
        }

        /// <summary>
        /// The field of the current record under the header name.
        /// </summary>
        public string this[string field]
        {
            get
            {
                int index = Array.IndexOf(GetFieldHeaders(), field);
                if (index < 0)
                    throw new ArgumentException(string.Format("No field '{0}'.", field), "field");
                return this[index];
            }
        }

        /// <summary>
        /// Copies the fields of the current record into the array, from its start.
        /// </summary>
        public void CopyCurrentRecordTo(string[] array)
        {
            if (_fields == null)
                throw new InvalidOperationException("No current record.");
            for (int i = 0; i < array.Length; i++)
                array[i] = i < _fields.Length ? _fields[i] : (MissingFieldAction == MissingFieldAction.ReplaceByEmpty ? string.Empty : null);
        }

        public bool ReadNextRecord()
        {
            if (!_started)
            {
                EnsureStarted();
                if (_headers == null && _fields != null)
                {
                    // the first data record was read to count the fields
                    _currentRecordIndex = 0;
                    return true;
                }
            }
            string[] fields = ReadRecord();
            if (fields == null)
            {
                _fields = null;
                return false;
            }
            _fields = fields;
            _currentRecordIndex++;
            return true;
        }

        private void EnsureStarted()
        {
            if (_started) return;
            _started = true;
            if (HasHeaders)
                _headers = ReadRecord();
            else
                _fields = ReadRecord();
        }

        private string[] ReadRecord()
        {
            string line;
            do
            {
                line = _reader.ReadLine();
                if (line == null) return null;
            } while (line.Length == 0 || line[0] == _comment);

            List<string> fields = new List<string>();
            StringBuilder field = new StringBuilder();
            int i = 0;
            while (true)
            {
                // start of a field
                while (_trimSpaces && i < line.Length && line[i] == ' ') i++;
                if (i < line.Length && line[i] == _quote)
                {
                    i++;
                    while (true)
                    {
                        if (i >= line.Length)
                        {
                            string next = _reader.ReadLine();
                            if (next == null) break;
                            field.Append('\n');
                            line = next;
                            i = 0;
                            continue;
                        }
                        char c = line[i];
                        if (c == _escape && _escape != _quote && i + 1 < line.Length && line[i + 1] == _quote)
                        {
                            field.Append(_quote);
                            i += 2;
                        }
                        else if (c == _quote)
                        {
                            if (i + 1 < line.Length && line[i + 1] == _quote)
                            {
                                field.Append(_quote);
                                i += 2;
                            }
                            else
                            {
                                i++;
                                break;
                            }
                        }
                        else
                        {
                            field.Append(c);
                            i++;
                        }
                    }
                    // text after the closing quote up to the delimiter belongs to the field
                    while (i < line.Length && line[i] != _delimiter)
                        field.Append(line[i++]);
                    fields.Add(_trimSpaces ? field.ToString().TrimEnd(' ') : field.ToString());
                }
                else
                {
                    int end = line.IndexOf(_delimiter, i);
                    if (end < 0) end = line.Length;
                    string value = line.Substring(i, end - i);
                    fields.Add(_trimSpaces ? value.Trim(' ') : value);
                    i = end;
                }
                field.Clear();
                if (i >= line.Length) break;
                i++; // the delimiter
                if (i >= line.Length)
                {
                    fields.Add(string.Empty);
                    break;
                }
            }
            return fields.ToArray();
        }

        public void Dispose()
        {
            _reader.Dispose();
        }
    }
}
