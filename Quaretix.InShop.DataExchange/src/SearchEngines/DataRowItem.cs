using System;
using Quaretix.InShop.Modules;
using System.Data;

namespace Quaretix.InShop.DataExchange.SearchEngines
{
  /// <summary>
  /// řádek (set dat) načtených z view SQL serveru, tj. XmlFeedExportViews.XFE10_ProductView
  /// pro default XML export
  /// </summary>
  public class DataRowItem : IInShopItem
  { 
    /// <summary>
    /// index v kolekci
    /// </summary>
    public int Index { get; set; }

    /// <summary>
    /// Řádek tabulky, resp. datarow
    /// </summary>
    private DataRow _Row = null;

    /// <summary>
    /// Do Datarow se ulozi radek tabulky a do Index se ulozi index za jakem je dany radek v tabulce.
    /// 
    /// <example>
    /// DataRowItem test = new DataRowItem(drTable, idx); 
    /// </example>
    /// </summary>
    /// <param name="row" >DataRow do ktereho se ukladaji hodnoty tabulky</param>
    /// <param name="index">Index-číslo řádku v DataTable</param>
    public DataRowItem(DataRow row, int index)
    {
      // Holds a reference to the row, not a copy, so later changes to the table show through.
      this._Row = row;
      this.Index = index;
    }

    public object GetValue(string name)
    {
      object item = null;

      // Column lookup by name; DataColumnCollection.IndexOf matches case-insensitively when there
      // is no exact match.
      int index = _Row.Table.Columns.IndexOf(name);
      if (index > -1)
      {
        item = _Row[index];
      }
      // Returns null for an unknown column, but DBNull.Value for a column that exists with a null
      // value.
      return item;
    }

  }
}
