/*
 * Wraps a mon2kdbe.BFTable opened from a file and gives subclasses a shared handle for reading
 * rows and writing values. The constructor throws FormatException if opening fails. Close, Dispose
 * and the finalizer all call one Close that releases the table once and then nulls it.
 * TableToString walks the table from Top to EOF and prints a header of column names, then each
 * row's values.
 */
namespace Mon2kdbeExecutor.MoneyConnectors
{
    using mon2kdbe;
    using System;
    using System.Collections.Generic;

    internal abstract class MoneyDatFileAccess : IDisposable
    {
        private mon2kdbe.BFTable table;
        
        public abstract List<MoneyDatRow> getAllRows();
        public abstract bool WriteValue(string section, string key, string value);

        public MoneyDatFileAccess(string fileName)
        {
            
            this.table = new mon2kdbe.BFTable();
            // A nonzero return counts as failure, so the half-opened table is closed before
            // throwing.
            int pvsData = this.table.Open(fileName);
            if (pvsData != 0)
            {
                this.table.Close();
                this.table = null;
                throw new FormatException(string.Format("Chyba při otevírání souboru {0}", fileName));
            }
        }

        ~MoneyDatFileAccess()
        {
            Close();
        }

        /// <summary>
        /// Returns null once Close has run.
        /// </summary>
        public mon2kdbe.BFTable DatTable{ get => table; }

        public void Close()
        {
            // The null check makes repeated Close, Dispose or finalizer calls harmless.
            if (table != null)
            {
                table.Close();
                table = null;
            }
        }

        public string TableToString()
        {
            string result = string.Empty;

            // Each name is followed by ";  ", so columns A and B give "A;  B;  " and then a
            // newline.
            for (int i = 0; i < table.ColCount; i++)
            {
                result += table.get_ColName(i) + ";  ";
            }
                result += '\n';
            // Rewinds the shared cursor so the dump starts at the first row, whatever position
            // earlier navigation left.
            table.Top();
            while (!table.EOF)
            {               
                for (int i = 0; i < table.ColCount; i++)
                {
                    try
                    {
                        result += Convert.ToString(table[table.get_ColName(i)]) + ";  ";
                    }catch(Exception ex)
                    {
                        // A failing cell read writes the exception text in place of the value
                        // instead of aborting the whole dump.
                        result += ex.ToString() + ";  ";
                    }
                }
                result += '\n';
                table.Next();
            }
            return result;
        }

        public void Dispose()
        {
            Close();
        }

    }
}
