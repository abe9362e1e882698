/*
 * Holds one row of an INI-style DAT table and enumerates its four fields as objects in the order
 * Section, Variable, Value, Type.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Mon2kdbeExecutor.MoneyConnectors
{
    class TableRow : MoneyDatRow, IEnumerator
    {
        int _fieldIndex = -1;
        public string Section { get; set; }
        public string Variable { get; set; }

        public string Value { get; set; }
        public object Type { get; set; }

        /// <summary>
        /// Any index outside 0 to 3, such as -1 before the first MoveNext, yields Value.
        /// </summary>
        private object getField(int index)
        {
            switch (index)
            {
                case 0:return this.Section;
                case 1:return this.Variable;
                case 2:return this.Value;
                case 3:return this.Type;
            }

            return this.Value;
        }

        public object Current
        {
            get { return getField(_fieldIndex); }
        }

        /// <summary>
        /// The enumerator starts before field 0, so the first MoveNext lands on Section. The four
        /// fields give four successful moves.
        /// </summary>
        public bool MoveNext()
        {
            // Once the index reaches 3, MoveNext returns false and leaves it there, so Current
            // keeps returning Type until Reset.
            if (_fieldIndex < 3)
            {
                _fieldIndex++;
                return true;
            }
            return false;
        }

        public void Reset()
        {
            _fieldIndex = -1;
        }
    }
}
