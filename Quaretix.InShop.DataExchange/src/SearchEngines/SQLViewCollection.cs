using System;
using System.Data;
using Quaretix.InShop.BusinessLayer;
using System.Xml;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using Quaretix.InShop.Misc.Xml;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Modules;
using System.Threading.Tasks;

namespace Quaretix.InShop.DataExchange.SearchEngines
{
  /// <summary>
  /// Kolekce pro item "SearchEngineFeedCreator" volané "Feed.*" - >generování feed-ů pro vyhledávače
  /// </summary>
  public class SqlViewCollection : IInShopCollection
  {
    private const string SQL_MASK = "SELECT * FROM {0}";  
    

    private BusinessCore _Core;
    public string ViewName { get; private set; }
    /// <summary>
    /// kolekce DataRow-ů
    /// </summary>
    private DataTable data = null;
    private int _Cursor = -1;
    private bool dataLoaded = false;
    private DataRowItem _CurrentRowItem = null;

    /// <summary>
    /// Načte data z view zadaného parametrem viewName dle masky SQL_MASK
    /// </summary>
    /// <param name="core">Business core s přístupem k databázi</param>
    /// <param name="viewName">Jméno view</param>
    public SqlViewCollection(BusinessCore core, string viewName)
    {
      this.ViewName = viewName;
      this._Core = core;
    }

    /// <summary>
    /// Načte data ze SQl aniž by došlo k dalšímu filtrování dynamicky za běhu exportu
    /// </summary>
    public void ReadData()
    {
      // The view name is spliced into the SQL text, so only letters, digits, '_', '.', '[' and ']'
      // are allowed; an empty or null name skips the check.
      if (!string.IsNullOrEmpty(ViewName) && !IsSafeObjectName(ViewName))
        throw new ArgumentException("Invalid view name: " + ViewName);

      string sql = string.Format(SQL_MASK, ViewName);
      System.Data.DataSet ds = _Core.DBEngineMod.ExecuteDataset("SqlViewCollection.ReadData", CommandType.Text, sql);  
      // With no result table, data stays null and Count reports 0.
      if (ds.Tables.Count > 0)
        data = ds.Tables[0];

      // Marked loaded even when no table came back, so the query runs only once per instance
      // unless ReadData is called again explicitly.
      dataLoaded = true;
    }

    private static bool IsSafeObjectName(string name)
    {
      foreach (char c in name)
      {
        if (!char.IsLetterOrDigit(c) && c != '_' && c != '.' && c != '[' && c != ']')
          return false;
      }
      return true;
    }

    #region IInShopCollection members

    /// <summary>
    /// Zjistění jestli se kurzor nachazi na zacatku
    /// </summary>
    /// <returns>True pokud je na zacatku kurzor</returns>
    public bool Bof()
    {
      // Every accessor loads the data lazily on first use.
      if (!dataLoaded)
        ReadData();
      return (_Cursor == -1);
    }

    /// <summary>
    /// Vrati pocet záznamů v kolekci
    /// </summary>
    public int Count
    {
      get
      {
        if (!dataLoaded)
          ReadData();

        return (data == null) ? 0 : data.Rows.Count;
      }
    }

    /// <summary>
    /// Vrati položku na aktuální pozici
    /// </summary>
    /// <returns>Vrati položkuna aktuální pozici</returns>
    IInShopItem IInShopCollection.CurrentItem()
    {
      // Before First or after Next runs off the end the cursor is -1, so this throws.
      if (this[_Cursor] != null)
        return this[_Cursor];
      else
        throw new EInvalidItemInCollection("Invalid item in Collection of type: " + this.GetType().Name);
    }

    /// <summary>
    /// Zjistění jestli se kurzor nachazi na konci
    /// </summary>
    /// <returns>True pokud je na konci kurzor</returns>
    public bool Eof()
    {
      if (!dataLoaded)
        ReadData();

      // On an empty collection Count - 1 is -1, so Eof is true while the cursor is at its initial
      // -1.
      return (_Cursor == Count - 1);
    }

    /// <summary>
    /// Jde na první záznam.
    /// </summary>
    /// <returns>True pokud byl záznam nalezen, False pokud prázdná kolekce.</returns>
    public bool First()
    {
      if (Count > 0)
      {
        _Cursor = 0;
        return true;
      }
      else
        return false;
    }

    /// <summary>
    /// Jde na poslední záznam.
    /// </summary>
    /// <returns>True pokud byl záznam nalezen, False pokud prázdná kolekce.</returns>
    public bool Last()
    {
      if (Count > 0)
      {
        _Cursor = Count - 1;
        return true;
      }
      else
        return false;
    }

    /// <summary>
    /// Jde na další záznam.
    /// </summary>
    /// <returns>True pokud je další záznam, False pokud je kurzor již na konci kolekce.</returns>
    public bool Next()
    {
      // Stepping past the last row resets the cursor to -1 (before the first row) instead of
      // leaving it on the last row.
      if (Count > 0 && !Eof())
      {
        _Cursor++;
        return true;
      }
      else
      {
        _Cursor = -1;
        return false;
      }
    }

    /// <summary>
    /// Jde na předchozí záznam.
    /// </summary>
    /// <returns>True pokud je předchozí záznam, False pokud je kurzor již na začátku kolekce.</returns>
    public bool Prev()
    {
      // Prev does not reset the cursor: from row 0 it moves to -1, and from -1 it returns false.
      if (Count > 0 && !Bof())
      {
        _Cursor--;
        return true;
      }
      else
        return false;
    }

    /// <summary>
    /// Aktuální číslo pozice.
    /// </summary>
    public int RecNo
    {
      get
      {
        if (!dataLoaded)
          ReadData();
        return _Cursor;
      }
      set
      {
        // Only the index of an existing row is assigned; any other value throws.
        if (value >= 0 && value < this.Count)
          _Cursor = value;
        else
          throw new EInvalidItemInCollection();
      }
    }

    /// <summary>
    /// Caches a single wrapper; asking for the same index again returns the same instance, and a
    /// different index replaces it. Out-of-range indexes yield null.
    /// </summary>
    private DataRowItem GetDataRowItem(int idx)
    {
      if (idx > -1 && idx < Count)
      {
        if (_CurrentRowItem == null || !(_CurrentRowItem.Index == idx))
          _CurrentRowItem = new DataRowItem(data.Rows[idx], idx);

        return _CurrentRowItem;
      }
      else
        return null;
    }

    public IInShopItem this[int index]
    {
      get
      {
        if (!dataLoaded)
          ReadData();
        return GetDataRowItem(index);
      }
    }
    #endregion


    /// <summary>
    /// Writes one ITEM element per row, with a child per configured property, its name upper-cased,
    /// e.g. "price" becomes PRICE. WriteRaw emits the markup without escaping or validating it
    /// against the writer's state.
    /// </summary>
    public void ToXmlEx(XmlTextWriter writer, ExchConfigItem cfgItem)
    {
      XmlElement nodeItem;
      XmlDocument doc = new XmlDocument();

      //gets values for all rows
      string val;
      for (int i = 0; i < this.Count; i++)
      {
        nodeItem = doc.CreateElement("ITEM");
        for (int j = 0; j < cfgItem.ChildItems.Length; j++)
        {
          // A property missing from the view yields null from GetValue, which is passed on to
          // XmlFormatter.Format.
          val = XmlFormatter.Format(this[i].GetValue(cfgItem.ChildItems[j].Property));
          XmlNode node = nodeItem.AppendChild(nodeItem.OwnerDocument.CreateElement(cfgItem.ChildItems[j].Property.ToUpper()));
          node.InnerText = val;
        }
        writer.WriteRaw(nodeItem.OuterXml);
      }
    }

    /// <summary>
    /// Async counterpart of ToXmlEx producing identical output; only the writes are awaited, while
    /// the row data is loaded synchronously.
    /// </summary>
    public async Task ToXmlExAsync(XmlWriter writer, ExchConfigItem cfgItem)
    {
      XmlDocument doc = new XmlDocument();
      for (int i = 0; i < this.Count; i++)
      {
        XmlElement nodeItem = doc.CreateElement("ITEM");
        for (int j = 0; j < cfgItem.ChildItems.Length; j++)
        {
          var val = XmlFormatter.Format(this[i].GetValue(cfgItem.ChildItems[j].Property));
          XmlNode node = nodeItem.AppendChild(nodeItem.OwnerDocument.CreateElement(cfgItem.ChildItems[j].Property.ToUpper()));
          node.InnerText = val;
        }
        await writer.WriteRawAsync(nodeItem.OuterXml);
      }
    }
  }
}
