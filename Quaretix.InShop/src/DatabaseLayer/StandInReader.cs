/*
 * Wraps a provider's DbDataReader and works in two modes. While _reader is set, every member
 * forwards to it; after Detach, members answer from the result sets copied into _results, with
 * _row as the position in the first of them. Detach can come at any point in the reading, so the
 * current row is copied too, and Read afterwards continues from where the caller was. In memory
 * mode NextResult drops the finished set, so Current is always the one being read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Quaretix.InShop.DatabaseLayer
{
    /// <summary>
    /// PostgreSQL stand-in only. The given code runs commands on a connection while a reader of it is still open
    /// (SQL Server's multiple active result sets: EetChecker reads a task's last run inside the reader of its tasks,
    /// DataConnectorRelationDatabase leaves its first reader open); PostgreSQL's connection would refuse them. The
    /// engine's reader reads from the provider's until the engine runs another command: then the rest of its rows
    /// (the current one included) are read into memory, and the connection is free.
    /// </summary>
    internal sealed class StandInReader : DbDataReader
    {
        private DbDataReader _reader;
        private List<ResultSet> _results;
        private int _row = -1;
        private bool _onRow;
        private bool _closed;
        private int _recordsAffected;

        private sealed class ResultSet
        {
            public string[] Names;
            public Type[] Types;
            public string[] TypeNames;
            public List<object[]> Rows = new List<object[]>();
        }

        public StandInReader(DbDataReader reader)
        {
            _reader = reader;
        }

        /// <summary>
        /// Reads the rest of the provider's reader into memory and closes it.
        /// </summary>
        public void Detach()
        {
            // A second Detach returns at once, so the rows already copied are kept.
            if (_reader == null) return;
            _results = new List<ResultSet>();
            // For an already closed reader nothing is copied: _results stays empty, and Current
            // then reports no columns and no rows.
            if (!_reader.IsClosed)
            {
                // _onRow is true when the caller's last Read returned true. That row is already
                // loaded in the provider's reader, so it is copied before any further Read, and
                // only in the first result set.
                bool current = _onRow;
                do
                {
                    ResultSet set = new ResultSet();
                    set.Names = new string[_reader.FieldCount];
                    set.Types = new Type[_reader.FieldCount];
                    set.TypeNames = new string[_reader.FieldCount];
                    for (int i = 0; i < _reader.FieldCount; i++)
                    {
                        set.Names[i] = _reader.GetName(i);
                        set.Types[i] = _reader.GetFieldType(i);
                        set.TypeNames[i] = _reader.GetDataTypeName(i);
                    }
                    while (current || _reader.Read())
                    {
                        current = false;
                        object[] values = new object[_reader.FieldCount];
                        _reader.GetValues(values);
                        set.Rows.Add(values);
                    }
                    _results.Add(set);
                } while (_reader.NextResult());
            }
            // For example, a caller that had read 2 of 5 rows gets rows 2 to 5 copied (four rows),
            // with _row 0 on row 2, so its next Read gives row 3. When the caller was not on a
            // row, _row is -1 and the first Read gives the first copied row.
            _row = _onRow ? 0 : -1;
            // Read before Dispose so that RecordsAffected still answers once the provider's reader
            // is gone.
            _recordsAffected = _reader.RecordsAffected;
            _reader.Dispose();
            _reader = null;
        }

        private ResultSet Current
        {
            // When every result set is consumed or none were copied, a fresh empty set is
            // returned, so FieldCount is 0 and Read returns false instead of throwing.
            get { return _results.Count > 0 ? _results[0] : new ResultSet { Names = new string[0], Types = new Type[0], TypeNames = new string[0] }; }
        }

        private T Get<T>(int ordinal)
        {
            if (_reader != null) return _reader.GetFieldValue<T>(ordinal);
            // In memory, a value already of type T is returned as stored; any other value goes
            // through Convert.ChangeType with the invariant culture. For example, a stored long 5
            // read by GetInt32 gives the int 5.
            object value = GetValue(ordinal);
            if (value is T) return (T)value;
            return (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }

        public override bool Read()
        {
            // The result is kept in _onRow, which Detach uses to know whether the caller is on a
            // row.
            if (_reader != null) return _onRow = _reader.Read();
            return _onRow = ++_row < Current.Rows.Count;
        }

        public override bool NextResult()
        {
            // Moving to the next set leaves no current row, so a later Detach starts that set from
            // its own first Read.
            _onRow = false;
            if (_reader != null) return _reader.NextResult();
            // The finished set is dropped, so Current, which always reads the first set, moves on
            // to the next one.
            if (_results.Count > 0) _results.RemoveAt(0);
            _row = -1;
            return _results.Count > 0;
        }

        public override void Close()
        {
            // In memory mode Close only sets _closed; IsClosed then reports true while the copied
            // rows are kept.
            _closed = true;
            if (_reader != null) _reader.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _closed = true;
                if (_reader != null) _reader.Dispose();
            }
            base.Dispose(disposing);
        }

        public override DataTable GetSchemaTable()
        {
            if (_reader != null) return _reader.GetSchemaTable();
            throw new NotSupportedException("The reader's rows were read into memory: it has no schema table.");
        }

        public override int Depth { get { return 0; } }
        public override int FieldCount { get { return _reader != null ? _reader.FieldCount : Current.Names.Length; } }
        public override bool HasRows { get { return _reader != null ? _reader.HasRows : Current.Rows.Count > 0; } }
        public override bool IsClosed { get { return _closed || (_reader != null && _reader.IsClosed); } }
        public override int RecordsAffected { get { return _reader != null ? _reader.RecordsAffected : _recordsAffected; } }
        public override object this[int ordinal] { get { return GetValue(ordinal); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }

        public override string GetName(int ordinal) { return _reader != null ? _reader.GetName(ordinal) : Current.Names[ordinal]; }
        public override Type GetFieldType(int ordinal) { return _reader != null ? _reader.GetFieldType(ordinal) : Current.Types[ordinal]; }
        public override string GetDataTypeName(int ordinal) { return _reader != null ? _reader.GetDataTypeName(ordinal) : Current.TypeNames[ordinal]; }

        public override int GetOrdinal(string name)
        {
            if (_reader != null) return _reader.GetOrdinal(name);
            // Matching ignores case and takes the first column of that name; for example,
            // GetOrdinal("id") finds a column named ID.
            int index = Array.FindIndex(Current.Names, n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
            if (index < 0) throw new IndexOutOfRangeException("No column " + name);
            return index;
        }

        /// <summary>
        /// In memory, reading a value before the first Read or after the last leaves _row outside
        /// the list, and the list index throws.
        /// </summary>
        public override object GetValue(int ordinal) { return _reader != null ? _reader.GetValue(ordinal) : Current.Rows[_row][ordinal]; }

        public override int GetValues(object[] values)
        {
            if (_reader != null) return _reader.GetValues(values);
            // Copies no more values than the caller's array holds; for example, an array of 3 for
            // 5 columns gets 3 values, and the return is 3.
            int count = Math.Min(values.Length, FieldCount);
            Array.Copy(Current.Rows[_row], values, count);
            return count;
        }

        public override bool IsDBNull(int ordinal) { return _reader != null ? _reader.IsDBNull(ordinal) : GetValue(ordinal) == DBNull.Value; }
        public override T GetFieldValue<T>(int ordinal) { return Get<T>(ordinal); }
        public override bool GetBoolean(int ordinal) { return Get<bool>(ordinal); }
        public override byte GetByte(int ordinal) { return Get<byte>(ordinal); }
        public override char GetChar(int ordinal) { return Get<char>(ordinal); }
        public override DateTime GetDateTime(int ordinal) { return Get<DateTime>(ordinal); }
        public override decimal GetDecimal(int ordinal) { return Get<decimal>(ordinal); }
        public override double GetDouble(int ordinal) { return Get<double>(ordinal); }
        public override float GetFloat(int ordinal) { return Get<float>(ordinal); }
        public override Guid GetGuid(int ordinal) { return Get<Guid>(ordinal); }
        public override short GetInt16(int ordinal) { return Get<short>(ordinal); }
        public override int GetInt32(int ordinal) { return Get<int>(ordinal); }
        public override long GetInt64(int ordinal) { return Get<long>(ordinal); }
        public override string GetString(int ordinal) { return Get<string>(ordinal); }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            if (_reader != null) return _reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
            return Copy((byte[])GetValue(ordinal), dataOffset, buffer, bufferOffset, length);
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            if (_reader != null) return _reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
            return Copy(GetString(ordinal).ToCharArray(), dataOffset, buffer, bufferOffset, length);
        }

        private static long Copy<T>(T[] data, long dataOffset, T[] buffer, int bufferOffset, int length)
        {
            if (buffer == null) return data.Length;
            // A null buffer returns the whole length, the usual way to ask for a field's size.
            // Otherwise up to length items are copied from dataOffset; for example, 10 bytes read
            // from offset 8 with length 4 copies 2, and an offset at the end copies 0.
            int count = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
            Array.Copy(data, dataOffset, buffer, bufferOffset, count);
            return count;
        }

        public override IEnumerator GetEnumerator()
        {
            // DbEnumerator reads through this object's own members, so foreach works both before
            // and after Detach.
            return new DbEnumerator(this);
        }
    }
}
