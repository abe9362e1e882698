/*
 * Stores per-property export rules in a SQL-backed settings store and converts saved mapping
 * strings to and from rows of a WinForms DataGridView mapping editor. ExportSchemaSetuper walks a
 * tree of TransferPropertyRule objects depth-first, keying each rule by its dotted path inside a
 * section named after the object. UIMappingHelper fills the grid from saved strings parsed by
 * DataConnectorManager.ParseMapping plus a list of valid external rows, and builds context menus
 * whose clicks write DatabaseRow values into the current row's second cell. GetMappingValues then
 * turns every row back into a "code@external@name:value#..." string, with several external codes
 * joined by "||" and suffix variants by "$".
 */
using System;
using System.Collections.Generic;

using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.DataExchange.DataConnectors
{
  using Configurations = Quaretix.InShop.DataConnectors.Configurations;

  /// <summary>
  /// Completion data for an operation; the parameterless constructor leaves IsSuccess false and
  /// Exception null, so a caller reporting success must set IsSuccess to true itself.
  /// </summary>
  public class ExecuteCompletedEventArgs: System.EventArgs
  {
    private bool _isSuccess;
    private System.Exception _exception;

    public ExecuteCompletedEventArgs() : base()
    {
    }

    /// <summary>
    /// Records a failure: IsSuccess is set false and the given exception, which may be null, is
    /// kept for the handler.
    /// </summary>
    public ExecuteCompletedEventArgs(System.Exception exception)
    {
      this.IsSuccess = false;
      this.Exception = exception;
    }

    public bool IsSuccess
    {
      get { return _isSuccess; }
      set { _isSuccess = value; }
    }

    public System.Exception Exception
    {
      get { return _exception; }
      set { _exception = value; }
    }
  }
  /// <summary>
  /// Saves and loads the UseableRules value of every property of one transfer object through the
  /// SQLConfig given at construction, which every read and write goes through.
  /// </summary>
  public class ExportSchemaSetuper
  {
    private SQLConfig sqlConfig = null;
    public ExportSchemaSetuper(SQLConfig sqlConfig)
    {
      this.sqlConfig = sqlConfig;
    }

    /// <summary>
    /// Top-level properties start with an empty parent key, so they are stored under their bare
    /// PropertyID in the section built by GetSectionName.
    /// </summary>
    public void SaveSchemaValuesToDb(ObjectOfTransferPropertyRules objectOfTransferPropertyRules)
    { 
      SaveSchema(GetSectionName(objectOfTransferPropertyRules), string.Empty, objectOfTransferPropertyRules.Properties);
    }

    /// <summary>
    /// Reads rules into the existing property tree in place; properties whose stored value is
    /// absent or unusable keep their current Rule.
    /// </summary>
    public void LoadSchemaValuesFromDb(ObjectOfTransferPropertyRules objectOfTransferPropertyRules)
    { 
      LoadSchema(GetSectionName(objectOfTransferPropertyRules), string.Empty, objectOfTransferPropertyRules.Properties);
    }

    /// <summary>
    /// Writes a rule for each property, parent before children, recursing into each property's
    /// sub-properties with its full key as the new prefix, so a property "City" under "Address" is
    /// stored as "Address.City".
    /// </summary>
    private void SaveSchema(string section, string key, IEnumerable<TransferPropertyRule> properties)
    {     
      foreach (TransferPropertyRule transferPropertyRule in properties)
      {
        // The dot is added only after a non-empty prefix, so root keys have no leading dot;
        // LoadSchema builds keys the same way and must stay in step with this.
        string propKey = string.Format("{0}{1}{2}", key, (key.Length > 0 ? "." : ""), transferPropertyRule.PropertyID);
        // The rule is stored as its enum member name, which LoadSchema checks against
        // UseableRules.
        sqlConfig.WriteValue(section, propKey, transferPropertyRule.Rule.ToString());
        SaveSchema(section, propKey, transferPropertyRule.Properties);
      }
    }

    /// <summary>
    /// Mirror of SaveSchema: it walks the same tree in the same order with the same keys, so only
    /// properties present in the tree are read.
    /// </summary>
    private void LoadSchema(string section, string key, IEnumerable<TransferPropertyRule> properties)
    {     
      foreach (TransferPropertyRule transferPropertyRule in properties)
      {
        string propKey = string.Format("{0}{1}{2}", key, (key.Length > 0 ? "." : ""), transferPropertyRule.PropertyID);
        string value = sqlConfig.ReadString(section, propKey);
        // Enum.IsDefined with a string compares member names exactly, so numeric strings and names
        // differing in case are rejected and the rule stays unchanged.
        if (!string.IsNullOrEmpty(value) && System.Enum.IsDefined(typeof(UseableRules), value))
          transferPropertyRule.Rule = (UseableRules)System.Enum.Parse(typeof(UseableRules), value, true);
        // Children are loaded even when the parent's value was missing or rejected.
        LoadSchema(section, propKey, transferPropertyRule.Properties);
      }
    }

    /// <summary>
    /// Example: ObjectID "Order" gives section "ExportSchemaSetuper.Order", so each transfer object
    /// keeps its rules apart from the others.
    /// </summary>
    private string GetSectionName(ObjectOfTransferPropertyRules objectOfTransferPropertyRules)
    {
      return string.Format("ExportSchemaSetuper.{0}", objectOfTransferPropertyRules.ObjectID);
    }
  }  
  /// <summary>
  /// Static helpers for a mapping grid whose column 0 holds the mapped item, column 1 the external
  /// value or values, and columns 2 onward mapping parameters named by their column Tag.
  /// </summary>
  public class UIMappingHelper
  {
    /// <summary>
    /// Pairs a grid value with the text the cell shows; ToString returns that text, which is null
    /// when only the item was given.
    /// </summary>
    public class ItemObject
    {
      private object item = null;
      private string text = null;

      public ItemObject() { }
      public ItemObject(object item)
        : this(item, null)
      {
      }
      public ItemObject(object item, string text)
      {
        Item = item;
        Text = text;
      }

      public object Item
      {
        get { return item; }
        set { item = value; }
      }
      public string Text
      {
        get { return text; }
        set { text = value; }
      }


      /// <summary>
      /// Equality looks only at the wrapped Item, so two wrappers of the same object with different
      /// texts compare equal.
      /// </summary>
      public override bool Equals(object obj)
      {
        ItemObject p = obj as ItemObject;
        if (p == null)
          return false;
        return this.Item.Equals(p.Item);
      }
      
      public override string ToString()
      {
        return text;
      }

    }

    /// <summary>
    /// Joins several external codes inside one saved mapping, as in "A||B".
    /// </summary>
    public static string MULTIPLE_MAPPING_SEPARATOR = "||";
    
    /// <summary>
    /// Cell value holding several external values; ToString joins them with " || " for display,
    /// while GetMappingValues saves the IDs joined by "||" with no spaces.
    /// </summary>
    public class DataGridViewContextMenuItemList<T> : List<T>
    {
      public override string ToString()
      {
        string s = string.Empty;
        foreach (T i in this)
        {
          // The separator goes in only once some text is collected, so an item whose ToString is
          // empty at the start adds no leading separator.
          if (!string.IsNullOrEmpty(s))
          {
            s += " " + MULTIPLE_MAPPING_SEPARATOR + " ";
          }
          s += i.ToString();
        }
        return s;
      }
    }

    /// <summary>
    /// Appends suffSeparator plus suffCode to every external code that does not yet contain
    /// suffSeparator and re-serializes each mapping, keeping input order. Example: "X||Y$s" with
    /// separator "$" and code "a" becomes "X$a||Y$s". Mappings with an empty external code pass
    /// through re-serialized but unchanged, and a null list gives an empty result.
    /// </summary>
    public static List<string> TryAddSuffixToExternalCode(List<string> mapping, string suffSeparator, string suffCode)
    {
      List<string> names = new List<string>();

      if (mapping != null)
      {
        foreach (string item in mapping)
        {
          Configurations.Mapping parsedMapping = DataConnectorManager.ParseMapping(item);
          if (!string.IsNullOrEmpty(parsedMapping.ExternalCode))
          {
            if (parsedMapping.ExternalCode.IndexOf(MULTIPLE_MAPPING_SEPARATOR) != -1)
            {
              // RemoveEmptyEntries drops empty pieces, so "A||||B" is rebuilt as two codes joined
              // by a single separator.
              string[] ExternalCode = parsedMapping.ExternalCode.Split(new String[] { MULTIPLE_MAPPING_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
              // The code is rebuilt from scratch, with a separator before every piece after the
              // first.
              parsedMapping.ExternalCode = string.Empty;
              foreach (string ExternalCodeNew in ExternalCode)
              {
                if (!string.IsNullOrEmpty(parsedMapping.ExternalCode))
                {
                  parsedMapping.ExternalCode += MULTIPLE_MAPPING_SEPARATOR;
                }
                if (!string.IsNullOrEmpty(ExternalCodeNew))
                {
                  if (ExternalCodeNew.IndexOf(suffSeparator) == -1)
                  {
                    parsedMapping.ExternalCode = parsedMapping.ExternalCode + ExternalCodeNew + suffSeparator + suffCode;
                  }
                  else
                  {
                    parsedMapping.ExternalCode += ExternalCodeNew;
                  }
                }
              }
            }
            else
            {
              if (parsedMapping.ExternalCode.IndexOf(suffSeparator) == -1)
              {
                parsedMapping.ExternalCode = parsedMapping.ExternalCode + suffSeparator + suffCode;
              }
            }
          }
          // Uses the ParseMapping overload that takes a Mapping object to turn the edited mapping
          // back into a string.
          names.Add(DataConnectorManager.ParseMapping(parsedMapping));
        }
      }

      return names;
    }

    /// <summary>
    /// Defaults to rows whose column 0 wraps a business object, read by UniqueID.
    /// </summary>
    public static List<string> GetMappingValues(System.Windows.Forms.DataGridView dataGrid)
    {
      return GetMappingValues(dataGrid, typeof(BusinessLayer.ISObjectBase));
    }
    /// <summary>
    /// Returns one string per grid row in row order. Example: code "P1", column 1 holding rows A
    /// and B, and parameter columns tagged "fmt" and "len" showing "x" and "5" give
    /// "P1@A||B@fmt:x#len:5"; a row with only two cells ends in "@". Column 0 must hold an
    /// ItemObject whose Item matches ItemType, or the cast throws.
    /// </summary>
    public static List<string> GetMappingValues(System.Windows.Forms.DataGridView dataGrid, Type ItemType)
    {
      List<string> names = new List<string>();

      // Each branch below assigns this for every row, so a value never carries over from the
      // previous row.
      string ExternalCodeValue = null;
      System.Windows.Forms.DataGridViewCell valueCell;

      foreach (System.Windows.Forms.DataGridViewRow row in dataGrid.Rows)
      {
        System.Text.StringBuilder mappingRow = new System.Text.StringBuilder();

        string InShopCode;
        if (ItemType == typeof(Quaretix.InShop.DataConnectors.Configurations.Designer.DatabaseRow))
        {
          // For DatabaseRow items the saved code is the row's ID.
          InShopCode = ((Quaretix.InShop.DataConnectors.Configurations.Designer.DatabaseRow)((ItemObject)row.Cells[0].Value).Item).ID;
        }
        else
        {
          InShopCode = ((Quaretix.InShop.BusinessLayer.ISObjectBase)((ItemObject)row.Cells[0].Value).Item).UniqueID;
        }

        valueCell = row.Cells[1];

        // Set by the context-menu handler when AddItemOnClick is on and a second value is chosen
        // for the same row.
        if (valueCell.Value is DataGridViewContextMenuItemList<object>)
        {
          ExternalCodeValue = string.Empty;
          foreach (object exCode in (DataGridViewContextMenuItemList<object>)valueCell.Value)
          {
            string s = null;
            // DatabaseRow values contribute their ID, not the Code shown in menus.
            if (exCode is Configurations.Designer.DatabaseRow)
              s = ((Configurations.Designer.DatabaseRow)exCode).ID;
            else
              s = (exCode != null ? exCode.ToString() : string.Empty);

            // Empty entries are skipped so the result never holds doubled or trailing separators.
            if (!string.IsNullOrEmpty(s))
            {
              if (!string.IsNullOrEmpty(ExternalCodeValue))
              {
                ExternalCodeValue += MULTIPLE_MAPPING_SEPARATOR;
              }
              ExternalCodeValue += s;
            }
          }
        }
        else
        {
          if (valueCell.Value is Configurations.Designer.DatabaseRow)
            ExternalCodeValue = ((Configurations.Designer.DatabaseRow)valueCell.Value).ID;
          else
            ExternalCodeValue = (valueCell.Value != null ? valueCell.Value.ToString() : string.Empty);
        }

        mappingRow.AppendFormat("{0}@{1}@", InShopCode, ExternalCodeValue);

        if (row.Cells.Count > 2)
        {
          // Set once a parameter is written, so "#" goes before every parameter except the first.
          bool parameterWritten = false;
          for (int index = 2; index < row.Cells.Count; index++)
          {
            System.Windows.Forms.DataGridViewCell cell = row.Cells[index];
            // The column Tag is the parameter's name in the saved string, so a parameter column
            // without one cannot be saved and the whole call fails.
            if (cell.OwningColumn.Tag == null) throw new System.Exception("Neni nastavena vlastnost TAG, nelze tedy ziskat nazev parametru mapovani.");
            string paramName = cell.OwningColumn.Tag.ToString();
            // Uses the cell's formatted display value, not its raw Value.
            string paramValue = (cell.FormattedValue != null ? cell.FormattedValue.ToString() : string.Empty);
            mappingRow.AppendFormat("{0}{1}:{2}", parameterWritten ? "#" : "", paramName, paramValue);
            parameterWritten = true;
          }
        }
        names.Add(mappingRow.ToString());
      }

      return names;
    }
    /// <summary>
    /// Builds the grid from the saved values; if that throws, for example on a saved string that
    /// fails to parse, it shows a warning only when both text and caption are non-empty, then
    /// rebuilds with no saved values so every item still appears with default matches. The second
    /// build is not wrapped, so its exceptions reach the caller.
    /// </summary>
    public static void TryBuildDataGridViewRow(System.Windows.Forms.DataGridView dataGridView, BusinessLayer.BasicCollection basicCollection, List<string> saveValues, List<Configurations.Designer.DatabaseRow> validValues, GetString func, string ErrMessageText, string ErrMessageCaption)
    {
      try
      {
        BuildDataGridViewRow(dataGridView, basicCollection, saveValues, validValues, func);
      }
      catch (Exception ex)
      {
        if (!string.IsNullOrEmpty(ErrMessageText) && !string.IsNullOrEmpty(ErrMessageCaption))
        {        
          System.Windows.Forms.MessageBox.Show(ErrMessageText + "\n\nError: " + ex.Message, ErrMessageCaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        }
        BuildDataGridViewRow(dataGridView, basicCollection, new List<string>(), validValues, func);
      }
    }

    /// <summary>
    /// Supplies the display text for each business object in column 0.
    /// </summary>
    public delegate string GetString(BusinessLayer.ISObjectBase o);
    public static void BuildDataGridViewRow(System.Windows.Forms.DataGridView dataGridView, BusinessLayer.BasicCollection basicCollection, List<string> saveValues, List<Configurations.Designer.DatabaseRow> validValues, GetString func)
    {
      BuildDataGridViewRow(dataGridView, basicCollection, saveValues, validValues, false, func);
    }
    /// <summary>
    /// Clears the grid and adds one row per item, in SortedCollection order. Column 1 gets the
    /// saved external value when a mapping exists for the item's UniqueID; otherwise a valid row
    /// whose Code equals the UniqueID is proposed. Parameters from the saved mapping fill the later
    /// columns.
    /// </summary>
    public static void BuildDataGridViewRow(System.Windows.Forms.DataGridView dataGridView, BusinessLayer.BasicCollection basicCollection, List<string> saveValues, List<Configurations.Designer.DatabaseRow> validValues, bool IgnoreBracketsInValidValues, GetString func)
    {      
      // Columns size to their content while rows are added and are set back to None at the end, so
      // later edits do not resize them.
      dataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
      dataGridView.Rows.Clear();

      if (saveValues == null) saveValues = new List<string>();

      Dictionary<string, Configurations.Mapping> mappings = new Dictionary<string, Configurations.Mapping>();
      foreach (string mapping in saveValues)
      {
        Configurations.Mapping mappingAction = DataConnectorManager.ParseMapping(mapping);
        // Keys are the parsed InShopCode; two saved strings for the same code make Dictionary.Add
        // throw, which TryBuildDataGridViewRow catches.
        mappings.Add(mappingAction.InShopCode, mappingAction);
      }

      ItemObject row;
      Configurations.Designer.DatabaseRow internalValue;
      DataGridViewContextMenuItemList<object> internalValues;

      foreach (BusinessLayer.ISObjectBase item in new Quaretix.InShop.Designer.Modules.SortedCollection(basicCollection).BasicCollection)
      {
        //funkci pro ziskani textu muzu predat i z venku
        row = new ItemObject(item, func(item));

        internalValue = null;
        internalValues = null;
        if (mappings.ContainsKey(item.UniqueID))
        {
          // With no valid list, or an empty one, the saved external code is shown as a new
          // DatabaseRow built from it, so values not in any list stay visible.
          if (validValues != null && validValues.Count > 0)
          {
            // An exact ID match on the whole saved code wins; only if none exists and the code
            // contains "||" is it split into separate codes.
            internalValue = validValues.Find(delegate(Configurations.Designer.DatabaseRow r) { return r.ID == mappings[item.UniqueID].ExternalCode; });
            if (internalValue == null && mappings[item.UniqueID].ExternalCode.IndexOf(MULTIPLE_MAPPING_SEPARATOR) != -1)
            {
              string[] ExternalCodes = mappings[item.UniqueID].ExternalCode.Split(new String[] { MULTIPLE_MAPPING_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
              internalValues = new DataGridViewContextMenuItemList<object>();
              foreach (string externalCode in ExternalCodes)
              {
                Configurations.Designer.DatabaseRow DatabaseRow = validValues.Find(delegate(Configurations.Designer.DatabaseRow r) { return r.ID == externalCode; });
                if(DatabaseRow!=null)
                  internalValues.Add(DatabaseRow);
              }
              // Example: "A||B||Z" with Z unknown gives a list of A and B; "A||Z" gives the single
              // row A; with neither known the cell stays empty.
              if (internalValues.Count == 1)
                internalValue = (Configurations.Designer.DatabaseRow)internalValues[0];
              if (internalValues.Count <= 1)
                internalValues = null;
            }
          }
          else
            internalValue = new Configurations.Designer.DatabaseRow(mappings[item.UniqueID].ExternalCode != null ? mappings[item.UniqueID].ExternalCode : string.Empty);
        }
        else
        {
          if (validValues != null)
          {
            // With no saved mapping, a valid row whose Code equals the item's UniqueID is offered
            // as a default; an empty valid list yields no match and an empty cell.
            internalValue = validValues.Find(delegate(Configurations.Designer.DatabaseRow r) { return r.Code == item.UniqueID; });
            if (internalValue == null & IgnoreBracketsInValidValues)
            {
              // Fallback match ignoring the first bracketed part of Code: "ABC (old)" loses
              // "(old)", is trimmed at the end and then matches UniqueID "ABC"; codes without both
              // brackets are compared whole.
              internalValue = validValues.Find(delegate(Configurations.Designer.DatabaseRow r)
              {
                int openBrackets = r.Code.IndexOf("(");
                int closeBrackets = r.Code.IndexOf(")");

                if (openBrackets != -1 && closeBrackets != -1)
                {
                  string tmp = r.Code.Remove(openBrackets, closeBrackets - openBrackets + 1).TrimEnd();
                  return (tmp == item.UniqueID);
                }
                else
                  return r.Code == item.UniqueID;
              });
            }
          }
          else
            internalValue = new Configurations.Designer.DatabaseRow(string.Empty, string.Empty);
        }

        // Parameter values go into columns 2 onward in the order the mapping lists them, while
        // GetMappingValues names them by column Tag, so that order has to match the column order.
        List<object> addRow = new List<object>();
        addRow.Add(row);
        if (internalValues != null)
          addRow.Add(internalValues);
        else
          addRow.Add(internalValue);

        if (mappings.ContainsKey(item.UniqueID))
        {
          foreach (Quaretix.InShop.DataConnectors.Configurations.Parameter parameter in mappings[item.UniqueID].Parameters)
          {
            addRow.Add(parameter.Value);
          }
        }

        dataGridView.Rows.Add(addRow.ToArray());
      }

      // Sizing is fixed again once all rows are in.
      dataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.None;
    }
    /// <summary>
    /// Variant for items that are themselves DatabaseRows: keyed by ID, shown by Code, with no
    /// splitting of "||" codes, no bracket matching and no column autosizing.
    /// </summary>
    public static void BuildDataGridViewRow(System.Windows.Forms.DataGridView dataGridView, List<Configurations.Designer.DatabaseRow> collection, List<string> saveValues, List<Configurations.Designer.DatabaseRow> validValues)
    {
      dataGridView.Rows.Clear();

      if (saveValues == null) saveValues = new List<string>();

      Dictionary<string, Configurations.Mapping> mappings = new Dictionary<string, Configurations.Mapping>();
      foreach (string mapping in saveValues)
      {
        Configurations.Mapping mappingAction = DataConnectorManager.ParseMapping(mapping);
        mappings.Add(mappingAction.InShopCode, mappingAction);
      }

      ItemObject row;
      Configurations.Designer.DatabaseRow internalValue;

      foreach (var item in collection)
      {
        row = new ItemObject(item, item.Code);

        internalValue = null;
        if (mappings.ContainsKey(item.ID))
        {
          // Only the whole saved code is matched, so a multi-code value not found as a single row
          // leaves the cell empty.
          if (validValues != null && validValues.Count > 0)
            internalValue = validValues.Find(delegate(Configurations.Designer.DatabaseRow r) { return r.ID == mappings[item.ID].ExternalCode; });
          else
            internalValue = new Configurations.Designer.DatabaseRow(mappings[item.ID].ExternalCode != null ? mappings[item.ID].ExternalCode : string.Empty);
        }
        else
        {
          if (validValues != null)
            internalValue = validValues.Find(delegate(Configurations.Designer.DatabaseRow r) { return r.Code == item.ID; });
          else
            internalValue = new Configurations.Designer.DatabaseRow(string.Empty, string.Empty);
        }

        List<object> addRow = new List<object>();
        addRow.Add(row);
        addRow.Add(internalValue);

        if (mappings.ContainsKey(item.ID))
        {
          foreach (Quaretix.InShop.DataConnectors.Configurations.Parameter parameter in mappings[item.ID].Parameters)
          {
            addRow.Add(parameter.Value);
          }
        }

        dataGridView.Rows.Add(addRow.ToArray());
      }
    }

    /// <summary>
    /// Click handler for menu items, whose Tag holds the DatabaseRow to use. Without AddItemOnClick
    /// the choice replaces the current row's column 1. With it, an empty cell takes the row, a
    /// second choice turns the cell into a list holding both, and later choices are appended;
    /// repeated picks of the same row are not filtered.
    /// </summary>
    private static void DataGridViewContextMenuOnClick(object sender, EventArgs e, System.Windows.Forms.DataGridView source, bool AddItemOnClick)
    {
      if (AddItemOnClick)
      {
        if (source.CurrentRow.Cells[1].Value == null)
        {
          source.CurrentRow.Cells[1].Value = (Configurations.Designer.DatabaseRow)((System.Windows.Forms.ToolStripMenuItem)sender).Tag;
        }
        else
        {
          if (source.CurrentRow.Cells[1].Value is DataGridViewContextMenuItemList<object>)
          {
            DataGridViewContextMenuItemList<object> valueList = source.CurrentRow.Cells[1].Value as DataGridViewContextMenuItemList<object>;
            valueList.Add((Configurations.Designer.DatabaseRow)((System.Windows.Forms.ToolStripMenuItem)sender).Tag);
            // The list is changed in place, so the cell is cleared and given the list again to
            // receive a fresh value assignment.
            source.CurrentRow.Cells[1].Value = null;
            source.CurrentRow.Cells[1].Value = valueList;
          }
          else
          {
            DataGridViewContextMenuItemList<object> valueList = new DataGridViewContextMenuItemList<object>();
            valueList.Add(source.CurrentRow.Cells[1].Value);
            valueList.Add((Configurations.Designer.DatabaseRow)((System.Windows.Forms.ToolStripMenuItem)sender).Tag);
            source.CurrentRow.Cells[1].Value = valueList;
          }
        }
      }
      else
      {
        source.CurrentRow.Cells[1].Value = (Configurations.Designer.DatabaseRow)((System.Windows.Forms.ToolStripMenuItem)sender).Tag;
      }
    }
    /// <summary>
    /// Joins an item name to a suffix, as in "Price$A".
    /// </summary>
    public static string SUFFIX_MAPPING_SEPARATOR = "$";
    /// <summary>
    /// Example: "Price" with suffixes "A" and "B" gives two rows whose constructor arguments are
    /// both "Price$A" and "Price$B"; suffix order is kept.
    /// </summary>
    public static List<Quaretix.InShop.DataConnectors.Configurations.Designer.DatabaseRow> CreateDBRSuffixCollection(string dbrItemName, List<string> suffixes)
    {
      List<Configurations.Designer.DatabaseRow> nameDBRSuffixes = new List<Configurations.Designer.DatabaseRow>();

      foreach (string suffix in suffixes)
      {
        string name = dbrItemName + SUFFIX_MAPPING_SEPARATOR + suffix;
        Configurations.Designer.DatabaseRow dbRow = new Configurations.Designer.DatabaseRow(name, name);
        nameDBRSuffixes.Add(dbRow);
      }

      return nameDBRSuffixes;
    }

    public static void AddItemsToContextMenu(System.Windows.Forms.DataGridView source, System.Windows.Forms.ContextMenuStrip contextMenuStrip, List<Configurations.Designer.DatabaseRow> collection)
    {
      AddItemsToContextMenu(source, contextMenuStrip, collection, false);
    }
    public static void AddItemsToContextMenu(System.Windows.Forms.DataGridView source, System.Windows.Forms.ContextMenuStrip contextMenuStrip, List<Configurations.Designer.DatabaseRow> collection, bool AddItemOnClick)
    {
      AddItemsToContextMenu(source, contextMenuStrip, collection, AddItemOnClick, null);
    }
    /// <summary>
    /// Adds one menu entry per row, labelled by its Code and tagged with the row. Without suffixes
    /// the entry writes its row into the grid on click; with suffixes it becomes a submenu of
    /// "$"-suffixed variants and only those variants respond to clicks. The nested call passes no
    /// suffixes, so nesting stops at one level.
    /// </summary>
    public static void AddItemsToContextMenu(System.Windows.Forms.DataGridView source, System.Windows.Forms.ContextMenuStrip contextMenuStrip, List<Configurations.Designer.DatabaseRow> collection, bool AddItemOnClick, List<string> suffixes)
    {
      System.Windows.Forms.ToolStripMenuItem itemMenu;
      foreach (Configurations.Designer.DatabaseRow item in collection)
      {
        itemMenu = new System.Windows.Forms.ToolStripMenuItem(item.Code);
        if (suffixes == null || (suffixes != null && suffixes.Count == 0))
        {
          // The anonymous handler captures this grid and flag, so every menu entry writes into
          // whichever row is current on that grid.
          itemMenu.Click += delegate(object sender, EventArgs e) { DataGridViewContextMenuOnClick(sender, e, source, AddItemOnClick); };
        }
        else
        {
          AddItemsToContextMenu(source, itemMenu, CreateDBRSuffixCollection(item.Code, suffixes), AddItemOnClick);
        }
        itemMenu.Tag = item;
        contextMenuStrip.Items.Add(itemMenu);
      }
    }

    public static void AddItemsToContextMenu(System.Windows.Forms.DataGridView source, System.Windows.Forms.ToolStripMenuItem contextSubMenuStrip, List<Configurations.Designer.DatabaseRow> collection)
    {
      AddItemsToContextMenu(source, contextSubMenuStrip, collection, false);
    }
    public static void AddItemsToContextMenu(System.Windows.Forms.DataGridView source, System.Windows.Forms.ToolStripMenuItem contextSubMenuStrip, List<Configurations.Designer.DatabaseRow> collection, bool AddItemOnClick)
    {
      AddItemsToContextMenu(source, contextSubMenuStrip, collection, AddItemOnClick, null);
    }
    /// <summary>
    /// Same as the strip overload but adds entries under a menu item's DropDownItems, which also
    /// lets suffix variants nest under their base entry.
    /// </summary>
    public static void AddItemsToContextMenu(System.Windows.Forms.DataGridView source, System.Windows.Forms.ToolStripMenuItem contextSubMenuStrip, List<Configurations.Designer.DatabaseRow> collection, bool AddItemOnClick, List<string> suffixes)
    {
      System.Windows.Forms.ToolStripMenuItem itemMenu;
      foreach (Configurations.Designer.DatabaseRow item in collection)
      {
        itemMenu = new System.Windows.Forms.ToolStripMenuItem(item.Code);
        if (suffixes == null || (suffixes != null && suffixes.Count == 0))
        {
          itemMenu.Click += delegate(object sender, EventArgs e) { DataGridViewContextMenuOnClick(sender, e, source, AddItemOnClick); };
        }
        else
        {
          AddItemsToContextMenu(source, itemMenu, CreateDBRSuffixCollection(item.Code, suffixes), AddItemOnClick);
        }
        itemMenu.Tag = item;
        contextSubMenuStrip.DropDownItems.Add(itemMenu);
      }
    }


    public static void CreateContextMenu(System.Windows.Forms.DataGridView source, List<Configurations.Designer.DatabaseRow> collection)
    {
      CreateContextMenu(source, collection, null, false);
    }
    public static void CreateContextMenu(System.Windows.Forms.DataGridView source, List<Configurations.Designer.DatabaseRow> collection, bool AddItemOnClick)
    {
      CreateContextMenu(source, collection, null, AddItemOnClick, null);
    }
    public static void CreateContextMenu(System.Windows.Forms.DataGridView source, List<Configurations.Designer.DatabaseRow> collection, string menuName)
    {
      CreateContextMenu(source, collection, menuName, false);
    }
    public static void CreateContextMenu(System.Windows.Forms.DataGridView source, List<Configurations.Designer.DatabaseRow> collection, string menuName, bool AddItemOnClick)
    {
      CreateContextMenu(source, collection, menuName, AddItemOnClick, null);
    }
    /// <summary>
    /// Replaces any menu already on the grid: a null or empty collection removes it, otherwise a
    /// new menu holds the entries, nested under a single entry labelled menuName when that name is
    /// given.
    /// </summary>
    public static void CreateContextMenu(System.Windows.Forms.DataGridView source, List<Configurations.Designer.DatabaseRow> collection, string menuName, bool AddItemOnClick, List<string> suffixes)
    {
      if (collection == null || collection.Count == 0)
      {
        source.ContextMenuStrip = null;
      }
      else
      {
        System.Windows.Forms.ContextMenuStrip menu = new System.Windows.Forms.ContextMenuStrip();

        if (string.IsNullOrEmpty(menuName))
        {
          AddItemsToContextMenu(source, menu, collection, AddItemOnClick, suffixes);
        }
        else
        {
          System.Windows.Forms.ToolStripMenuItem contextMenu = new System.Windows.Forms.ToolStripMenuItem(menuName);
          AddItemsToContextMenu(source, contextMenu, collection, AddItemOnClick, suffixes);  
          menu.Items.Add(contextMenu);
        }
        source.ContextMenuStrip = menu;
      }
    }
    public static void AddToContextMenu(System.Windows.Forms.DataGridView source, List<Configurations.Designer.DatabaseRow> collection)
    {
      AddToContextMenu(source, collection, null, false);
    }
    public static void AddToContextMenu(System.Windows.Forms.DataGridView source, List<Configurations.Designer.DatabaseRow> collection, bool AddItemOnClick)
    {
      AddToContextMenu(source, collection, null, AddItemOnClick);
    }
    public static void AddToContextMenu(System.Windows.Forms.DataGridView source, List<Configurations.Designer.DatabaseRow> collection, string menuName)
    {
      AddToContextMenu(source, collection, menuName, false);
    }
    public static void AddToContextMenu(System.Windows.Forms.DataGridView source, List<Configurations.Designer.DatabaseRow> collection, string menuName, bool AddItemOnClick)
    {
      AddToContextMenu(source, collection, menuName, AddItemOnClick, null);
    }
    /// <summary>
    /// Extends the grid's menu instead of replacing it: an empty or null collection changes
    /// nothing, a grid with no menu gets one through CreateContextMenu, and otherwise entries are
    /// appended. Calling again with the same menuName adds a second submenu with the same label.
    /// </summary>
    public static void AddToContextMenu(System.Windows.Forms.DataGridView source, List<Configurations.Designer.DatabaseRow> collection, string menuName, bool AddItemOnClick, List<string> suffixes)
    {
      if (collection == null || collection.Count == 0)
      {
        
      }
      else if (source.ContextMenuStrip == null)
      {
        CreateContextMenu(source, collection, menuName, AddItemOnClick, suffixes);
      }
      else
      {
        if (string.IsNullOrEmpty(menuName))
        {
          AddItemsToContextMenu(source, source.ContextMenuStrip, collection, AddItemOnClick, suffixes);
        }
        else
        {
          System.Windows.Forms.ToolStripMenuItem contextMenu = new System.Windows.Forms.ToolStripMenuItem(menuName);
          AddItemsToContextMenu(source, contextMenu, collection, AddItemOnClick, suffixes);
          source.ContextMenuStrip.Items.Add(contextMenu);
        }
      }
    }    
  }

}
