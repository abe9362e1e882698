/*
 * Reads and writes a DAT table laid out as INI data, with one record per variable holding its
 * section, name, type and value. The constructor rejects a table whose first column is not
 * Section1. getAllRows walks the table from the top into TableRow objects, and WriteValue either
 * updates one record or appends one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mon2kdbeExecutor.MoneyConnectors
{
    class MoneyDatFileAccessForIni : MoneyDatFileAccess
    {
        public MoneyDatFileAccessForIni(string fileName)
			: base(fileName)
		{
			// Only the name of column 0 is checked. A table whose first column is named otherwise
			// fails with FormatException before any record is read.
			if (DatTable.get_ColName(0) != "Section1")
				throw new FormatException(string.Format("Soubor {0} nemá INI formát.", fileName));
		}
        public override List<MoneyDatRow> getAllRows()
        {
            List<MoneyDatRow> lsRows = new List<MoneyDatRow>();

            // The cursor is moved to the first record so that every row is read, whatever an
            // earlier call left it on.
            DatTable.Top();
            while (!DatTable.EOF)
            {
                TableRow row = new TableRow()
                {
                    Section = DatTable["Section1"],
                    Variable = DatTable["Variable"],
                    Type = DatTable["TypeVar"],
                    Value = DatTable["Value"]
                };
                lsRows.Add(row);
                DatTable.Next();
            }
            return lsRows;
        }
        public override bool WriteValue(string section, string key, string value)
        {
            DatTable.Top();
            // The seek starts from the top and uses the section and key together. When it returns
            // 7, the current record's Value is overwritten. Any other result appends a new record
            // with section, key and value. Both branches return true.
            int ret = DatTable.MultiSeek2(section, key);
            if (ret == 7)
            {
                DatTable.LockRec();
                DatTable["Value"] = value;
                DatTable.Update();
                DatTable.UnlockRec();
            }
            else
            {
                DatTable.Append();
                DatTable.LockRec();
                DatTable["Section1"] = section;
                DatTable["Variable"] = key;
                DatTable["Value"] = value;
                DatTable.Update();
                DatTable.UnlockRec();
            }
            return true;
        }
    }
}
