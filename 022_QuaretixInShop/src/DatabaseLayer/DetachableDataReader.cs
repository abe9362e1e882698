using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Quaretix.InShop.DatabaseLayer
{
    /// <summary>
    /// PostgreSQL stand-in only: a reader of the engine's connection that can let the connection go. SQL Server runs
    /// further commands while a reader is open (MultipleActiveResultSets, as the installations' connection strings set
    /// it); PostgreSQL doesn't. Before the engine's next command the reader is detached: its remaining rows (and result
    /// sets) are read into memory and served from there, so the caller reads on as before.
    /// </summary>
    internal class DetachableDataReader : DbDataReader
    {
        private class ResultSet
        {
            public string[] Names;
            public Type[] Types;
            public string[] TypeNames;
            public DataTable Schema;
            public List<object[]> Rows = new List<object[]>();
        }

        private DbDataReader _reader;
        private Queue<ResultSet> _results;
        private ResultSet _result;
        private object[] _row;
        private int _next;
        private bool _onRow;
        private int _recordsAffected;
        private bool _closed;

        public DetachableDataReader(DbDataReader reader)
        {
            _reader = reader;
        }

        public bool IsDetached
        {
            get { return _reader == null; }
        }

        /// <summary>
        /// Reads what is left (the current row too) into memory and closes the live reader.
        /// </summary>
        public void Detach()
        {
            if (_reader == null || _closed)
                return;
            DbDataReader reader = _reader;
            _results = new Queue<ResultSet>();
            _result = ReadResultSet(reader, reader.IsClosed);
            _row = _onRow ? Values(reader) : null;
            _next = 0;
            if (!reader.IsClosed)
            {
                while (reader.Read())
                    _result.Rows.Add(Values(reader));
                while (reader.NextResult())
                {
                    ResultSet next = ReadResultSet(reader, false);
                    while (reader.Read())
                        next.Rows.Add(Values(reader));
                    _results.Enqueue(next);
                }
            }
            _recordsAffected = reader.RecordsAffected;
            reader.Dispose();
            _reader = null;
        }

        private static ResultSet ReadResultSet(DbDataReader reader, bool closed)
        {
            ResultSet result = new ResultSet();
            int count = closed ? 0 : reader.FieldCount;
            result.Names = new string[count];
            result.Types = new Type[count];
            result.TypeNames = new string[count];
            for (int i = 0; i < count; i++)
            {
                result.Names[i] = reader.GetName(i);
                result.Types[i] = reader.GetFieldType(i);
                result.TypeNames[i] = reader.GetDataTypeName(i);
            }
            result.Schema = count > 0 ? reader.GetSchemaTable() : null;
            return result;
        }

        private static object[] Values(DbDataReader reader)
        {
            object[] values = new object[reader.FieldCount];
            reader.GetValues(values);
            return values;
        }

        public override bool Read()
        {
            if (_reader != null)
                return _onRow = _reader.Read();
            if (_closed || _result == null || _next >= _result.Rows.Count)
            {
                _row = null;
                return false;
            }
            _row = _result.Rows[_next++];
            return true;
        }

        public override bool NextResult()
        {
            if (_reader != null)
            {
                _onRow = false;
                return _reader.NextResult();
            }
            if (_closed || _results == null || _results.Count == 0)
                return false;
            _result = _results.Dequeue();
            _row = null;
            _next = 0;
            return true;
        }

        public override void Close()
        {
            if (_reader != null)
                _reader.Close();
            _closed = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _reader != null)
                _reader.Dispose();
            _closed = true;
            base.Dispose(disposing);
        }

        public override object GetValue(int ordinal)
        {
            if (_reader != null)
                return _reader.GetValue(ordinal);
            if (_row == null)
                throw new InvalidOperationException("No row is read.");
            return _row[ordinal];
        }

        public override T GetFieldValue<T>(int ordinal)
        {
            return _reader != null ? _reader.GetFieldValue<T>(ordinal) : (T)GetValue(ordinal);
        }

        public override int GetValues(object[] values)
        {
            if (_reader != null)
                return _reader.GetValues(values);
            int count = Math.Min(values.Length, FieldCount);
            Array.Copy(_row, values, count);
            return count;
        }

        public override int FieldCount
        {
            get { return _reader != null ? _reader.FieldCount : _result == null ? 0 : _result.Names.Length; }
        }

        public override bool HasRows
        {
            get { return _reader != null ? _reader.HasRows : _result != null && (_row != null || _result.Rows.Count > 0); }
        }

        public override bool IsClosed
        {
            get { return _reader != null ? _reader.IsClosed : _closed; }
        }

        public override int RecordsAffected
        {
            get { return _reader != null ? _reader.RecordsAffected : _recordsAffected; }
        }

        public override int Depth
        {
            get { return 0; }
        }

        public override string GetName(int ordinal)
        {
            return _reader != null ? _reader.GetName(ordinal) : _result.Names[ordinal];
        }

        public override int GetOrdinal(string name)
        {
            if (_reader != null)
                return _reader.GetOrdinal(name);
            int index = Array.FindIndex(_result.Names, n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
            if (index < 0)
                throw new IndexOutOfRangeException(name);
            return index;
        }

        public override Type GetFieldType(int ordinal)
        {
            return _reader != null ? _reader.GetFieldType(ordinal) : _result.Types[ordinal];
        }

        public override string GetDataTypeName(int ordinal)
        {
            return _reader != null ? _reader.GetDataTypeName(ordinal) : _result.TypeNames[ordinal];
        }

        public override DataTable GetSchemaTable()
        {
            return _reader != null ? _reader.GetSchemaTable() : _result == null ? null : _result.Schema;
        }

        public override bool IsDBNull(int ordinal)
        {
            return _reader != null ? _reader.IsDBNull(ordinal) : GetValue(ordinal) == DBNull.Value;
        }

        public override object this[int ordinal]
        {
            get { return GetValue(ordinal); }
        }

        public override object this[string name]
        {
            get { return GetValue(GetOrdinal(name)); }
        }

        public override bool GetBoolean(int ordinal)
        {
            return _reader != null ? _reader.GetBoolean(ordinal) : Convert.ToBoolean(GetValue(ordinal));
        }

        public override byte GetByte(int ordinal)
        {
            return _reader != null ? _reader.GetByte(ordinal) : Convert.ToByte(GetValue(ordinal));
        }

        public override char GetChar(int ordinal)
        {
            return _reader != null ? _reader.GetChar(ordinal) : Convert.ToChar(GetValue(ordinal));
        }

        public override DateTime GetDateTime(int ordinal)
        {
            return _reader != null ? _reader.GetDateTime(ordinal) : Convert.ToDateTime(GetValue(ordinal));
        }

        public override decimal GetDecimal(int ordinal)
        {
            return _reader != null ? _reader.GetDecimal(ordinal) : Convert.ToDecimal(GetValue(ordinal));
        }

        public override double GetDouble(int ordinal)
        {
            return _reader != null ? _reader.GetDouble(ordinal) : Convert.ToDouble(GetValue(ordinal));
        }

        public override float GetFloat(int ordinal)
        {
            return _reader != null ? _reader.GetFloat(ordinal) : Convert.ToSingle(GetValue(ordinal));
        }

        public override Guid GetGuid(int ordinal)
        {
            return _reader != null ? _reader.GetGuid(ordinal) : (Guid)GetValue(ordinal);
        }

        public override short GetInt16(int ordinal)
        {
            return _reader != null ? _reader.GetInt16(ordinal) : Convert.ToInt16(GetValue(ordinal));
        }

        public override int GetInt32(int ordinal)
        {
            return _reader != null ? _reader.GetInt32(ordinal) : Convert.ToInt32(GetValue(ordinal));
        }

        public override long GetInt64(int ordinal)
        {
            return _reader != null ? _reader.GetInt64(ordinal) : Convert.ToInt64(GetValue(ordinal));
        }

        public override string GetString(int ordinal)
        {
            return _reader != null ? _reader.GetString(ordinal) : (string)GetValue(ordinal);
        }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            if (_reader != null)
                return _reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
            return Copy((byte[])GetValue(ordinal), dataOffset, buffer, bufferOffset, length);
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            if (_reader != null)
                return _reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
            return Copy(((string)GetValue(ordinal)).ToCharArray(), dataOffset, buffer, bufferOffset, length);
        }

        /// <summary>
        /// The length of the data without a buffer, else the number of items copied.
        /// </summary>
        private static long Copy<T>(T[] data, long dataOffset, T[] buffer, int bufferOffset, int length)
        {
            if (buffer == null)
                return data.Length;
            int count = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
            Array.Copy(data, dataOffset, buffer, bufferOffset, count);
            return count;
        }

        public override IEnumerator GetEnumerator()
        {
            return new DbEnumerator(this);
        }
    }
}
