using System.Collections;
using System.Collections.Generic;

namespace Mon2kdbeExecutor.MoneyConnectors
{
    /// <summary>
    /// A price-list row with two fields, Zkratka and then Nazev. As in TableRow, the first MoveNext
    /// lands on field 0.
    /// </summary>
    class MoneyDatPriceRow : MoneyDatRow, IEnumerator
    {
        int _fieldIndex = -1;
        public string Zkratka { get; set; }
        public string Nazev { get; set; }

        private object getField(int index)
        {
            switch (index)
            {
                case 0: return this.Zkratka;
                case 1: return this.Nazev;
            }

            return this.Zkratka;
        }

        public object Current
        {
            get { return getField(_fieldIndex); }
        }

        public bool MoveNext()
        {
            if (_fieldIndex < 1)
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
