// Stand-in for Money S3's COM table mon2kdbe.BFTable (its DAT engine, Windows only; the DAT
// format itself has no public description). Only the members the Mon2kdbeExecutor calls.
//
// The table of NAME.dat is the plain text file NAME.dat.txt beside it, UTF-8:
//   line 1: the column names, separated by tabs (e.g. Section1, Variable, TypeVar, Value);
//   every further line: one record, its values in column order, separated by tabs;
//   in names and values \\ stands for a backslash, \t for a tab, \n and \r for line breaks.
// The default index is the first two columns (MultiSeek2). Update writes the whole file back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace mon2kdbe
{
    public class BFTable
    {
        /// <summary>Result of the calls that succeed.</summary>
        public const int bfOK = 0;
        /// <summary>Open: the table's file is missing or unreadable.</summary>
        public const int bfOpenError = 2;
        /// <summary>MultiSeek2: no record has the keys.</summary>
        public const int bfSeekNotFound = 3;
        /// <summary>MultiSeek2: a record has both keys; the cursor is on it.</summary>
        public const int bfSeekFull = 7;
        /// <summary>Update: no record to write.</summary>
        public const int bfNoRecord = 8;

        private string _file;
        private List<string> _columns = new List<string>();
        private List<string[]> _rows = new List<string[]>();
        private int _cursor;
        private string[] _buffer;
        private bool _appending;

        /// <summary>
        /// Opens the table of the DAT file (path) and puts the cursor on the first record.
        /// </summary>
        public int Open(object Source)
        {
            Close();
            try
            {
                string file = Convert.ToString(Source) + ".txt";
                string[] lines = File.ReadAllLines(file, Encoding.UTF8);
                if (lines.Length == 0) return bfOpenError;
                _columns = lines[0].Split('\t').Select(Unescape).ToList();
                _rows = lines.Skip(1).Where(l => l.Length > 0).Select(l => Record(l)).ToList();
                _file = file;
                return bfOK;
            }
            catch (IOException)
            {
                return bfOpenError;
            }
            catch (UnauthorizedAccessException)
            {
                return bfOpenError;
            }
        }

        public void Close()
        {
            _file = null;
            _columns = new List<string>();
            _rows = new List<string[]>();
            _cursor = 0;
            _buffer = null;
            _appending = false;
        }

        public int ColCount
        {
            get { return _columns.Count; }
        }

        public string get_ColName(int Index)
        {
            return _columns[Index];
        }

        public bool EOF
        {
            get { return _cursor >= _rows.Count; }
        }

        public int Top()
        {
            _cursor = 0;
            _buffer = null;
            _appending = false;
            return bfOK;
        }

        public int Next()
        {
            if (_cursor < _rows.Count) _cursor++;
            _buffer = null;
            _appending = false;
            return bfOK;
        }

        /// <summary>
        /// A column of the current record: read from the record being written, if any; written
        /// to that record (a copy of the current one until Update).
        /// </summary>
        public dynamic this[string Index]
        {
            get
            {
                int column = Column(Index);
                if (_buffer != null) return _buffer[column];
                return _rows[_cursor][column];
            }
            set
            {
                int column = Column(Index);
                object text = value;
                if (_buffer == null) _buffer = (string[])_rows[_cursor].Clone();
                _buffer[column] = text == null ? null : Convert.ToString(text);
            }
        }

        /// <summary>
        /// Seeks on the default index (the first two columns).
        /// </summary>
        public int MultiSeek2(object Value1, object Value2)
        {
            string key1 = Convert.ToString(Value1);
            string key2 = Convert.ToString(Value2);
            for (int i = 0; i < _rows.Count; i++)
            {
                if (string.Equals(_rows[i][0], key1, StringComparison.CurrentCultureIgnoreCase)
                    && string.Equals(_rows[i][1], key2, StringComparison.CurrentCultureIgnoreCase))
                {
                    _cursor = i;
                    _buffer = null;
                    return bfSeekFull;
                }
            }
            return bfSeekNotFound;
        }

        /// <summary>
        /// Starts a new, empty record; Update adds it at the end.
        /// </summary>
        public void Append()
        {
            _buffer = new string[_columns.Count];
            _appending = true;
        }

        public int LockRec()
        {
            return bfOK;
        }

        public int UnlockRec()
        {
            return bfOK;
        }

        /// <summary>
        /// Writes the record being written into the table and the table to its file.
        /// </summary>
        public int Update()
        {
            if (_buffer == null) return bfNoRecord;
            if (_appending)
            {
                _rows.Add(_buffer);
                _cursor = _rows.Count - 1;
            }
            else
            {
                _rows[_cursor] = _buffer;
            }
            _buffer = null;
            _appending = false;
            StringBuilder text = new StringBuilder();
            text.Append(string.Join("\t", _columns.Select(Escape))).Append('\n');
            foreach (string[] row in _rows) text.Append(string.Join("\t", row.Select(Escape))).Append('\n');
            File.WriteAllText(_file, text.ToString(), new UTF8Encoding(false));
            return bfOK;
        }

        private int Column(string name)
        {
            int column = _columns.FindIndex(c => string.Equals(c, name, StringComparison.OrdinalIgnoreCase));
            if (column < 0) throw new ArgumentException("Unknown column " + name, "Index");
            return column;
        }

        private string[] Record(string line)
        {
            string[] values = new string[_columns.Count];
            string[] parts = line.Split('\t');
            for (int i = 0; i < values.Length && i < parts.Length; i++) values[i] = Unescape(parts[i]);
            return values;
        }

        private static string Escape(string value)
        {
            if (value == null) return string.Empty;
            return value.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string value)
        {
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '\\' && i + 1 < value.Length)
                {
                    char c = value[++i];
                    result.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else result.Append(value[i]);
            }
            return result.ToString();
        }
    }
}
