/*
 * Reads a price-list DAT table into memory for lookup by position. MoneyDatFileAccessForPrices
 * checks the columns and turns each record into a MoneyDatPriceRow. MoneyDatPricesFileHelper reads
 * every row once in its constructor, closes the table, and then answers Count, GetName and
 * GetShortName from that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mon2kdbeExecutor.MoneyConnectors
{
    class MoneyDatFileAccessForPrices : MoneyDatFileAccess
    {
        public MoneyDatFileAccessForPrices(string fileName)
			: base(fileName)
		{
            bool tooFewColumns = false;
            bool ColZkratSet = false;
            bool ColNazev= false;
            // The table needs at least two columns, with both Zkrat and Nazev among them in any
            // position. Otherwise a FormatException names the file.
            if (DatTable.ColCount < 2)
            {
                tooFewColumns = true;
            }
            else
            {
                for(int i=0;i<DatTable.ColCount;i++)
                {
                    if (DatTable.get_ColName(i) == "Zkrat")
                        ColZkratSet = true;
                    if (DatTable.get_ColName(i) == "Nazev")
                        ColNazev = true;
                }
            }

            if (tooFewColumns || !ColZkratSet || !ColNazev)
				throw new FormatException(string.Format("Soubor {0} nemá správný 'DATPrices' formát.", fileName));
		}
        public override List<MoneyDatRow> getAllRows()
        {
            List<MoneyDatRow> lsRows = new List<MoneyDatRow>();

            DatTable.Top();
            while (!DatTable.EOF)
            {
                MoneyDatPriceRow row = new MoneyDatPriceRow()
                {
                    Zkratka = DatTable["Zkrat"],
                    Nazev = DatTable["Nazev"]
                };
                lsRows.Add(row);
                DatTable.Next();
            }
            return lsRows;
        }
        public override bool WriteValue(string section, string key, string value)
        {
            // The price table cannot be written through this class.
            throw new NotSupportedException();
        }
    }
    class MoneyDatPricesFileHelper
    {
        List<MoneyDatPriceRow> _prices;
        public MoneyDatPricesFileHelper(string fileName)
        {
            using (MoneyDatFileAccessForPrices datli = new MoneyDatFileAccessForPrices(fileName))
            {
                List<MoneyDatRow> tableRows = datli.getAllRows();
                // getAllRows above creates only MoneyDatPriceRow objects, so the cast holds. The
                // table is closed when the using block ends, so later lookups never touch the
                // file.
                _prices = tableRows.Cast<MoneyDatPriceRow>().ToList();
            }
        }
        public int Count
        {
            get
            {
                return _prices.Count;
            }
        }
        public string GetName(int index)
        {
            // Indexes are zero-based. An out-of-range index gives an empty string instead of an
            // exception: with 3 rows, index 3 or -1 returns empty.
            if (index >= 0 && index < _prices.Count)
            {
                return _prices[index].Nazev;
            }
            else
                return string.Empty;
        }

        public string GetShortName(int index)
        {
            if (index >= 0 && index < _prices.Count)
            {
                return _prices[index].Zkratka;
            }
            else
                return string.Empty;
        }
    }
}
