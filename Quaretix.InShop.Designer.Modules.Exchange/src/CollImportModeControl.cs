using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
  /// <summary>
  /// Nastaveni importu seznamu ze sesitu
  /// 
  /// </summary>
  public partial class CollImportModeControl : UserControl, Languages.IStateLocalizableControl
  {
    /// <summary>
    /// Delam hromadne zmeny udalosti muzu vypnout
    /// </summary>
    private int _eventsLock = 0;

    #region Languages.IStateLocalizableControl Members

    /// <summary>
    /// Nove statestringy
    /// </summary>
    public System.Collections.Generic.Dictionary<string, string> StateTexts { get; } =
       new System.Collections.Generic.Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);

    #endregion

    /// <summary>
    /// Konstruktor
    /// </summary>
    public CollImportModeControl()
    {
      this.InitializeComponent();
      lockEvents();
      try
      {
        // _twoKeysMode is still false here, so the control starts in single-list layout with both
        // selection combos on "all".
        setupTwoKeysMode();
        fillOldItemsModes();
        // Works only because fillOldItemsModes has just added this enum value to the combo's
        // items.
        cbOldItemsMode.SelectedItem = OldSubitemsModeEnum.LEAVEANOTHERKEYS;

        fillImportTypes();
        cbImportType.SelectedItem = ImportTypeEnum.ADDORUPDATE;

        localize();
      }
      finally
      {
        unlockEvents();
      }
    }

    /// <summary>
    /// Zajistim preklad controlu
    /// </summary>
    private void localize()
    {
      InstanceInfo.Infrastructure.LanguageManager.LocalizeControl("ExchangesTable", this);
    }

    /// <summary>
    /// Zapnuti vypnuti lock obsluhy udalosti
    /// </summary>
    private void lockEvents()
    {
      // A counter rather than a flag, so nested lock/unlock pairs, such as fillItems called from
      // the constructor, keep the lock until the outermost unlock.
      _eventsLock++;
    }

    /// <summary>
    /// Zapnuti vypnuti lock obsluhy udalosti
    /// </summary>
    private void unlockEvents()
    {
      // Never drops below zero, so an extra unlock cannot leave a negative count.
      if (_eventsLock > 0) _eventsLock--;
    }

    /// <summary>
    /// Zapnuti vypnuti lock obsluhy udalosti
    /// </summary>
    private bool isEventsLocked()
    {
      return (_eventsLock > 0);
    }

    /// <summary>
    /// Typ importovaneho objektu 1.
    /// </summary>
    public ISObjectTypeEnum KeyType1
    {
      get { return _keyType1; }
      set
      {
        _keyType1 = value;
        fillItems1();
        updateStateStringKey();
      }
    }
    private ISObjectTypeEnum _keyType1;

    /// <summary>
    /// Udalost pro notifikaci zmeny StateStringKey
    /// </summary>
    public event EventHandler StateKeyChanged;

    /// <summary>
    /// Typ importovaneho objektu 2.
    /// </summary>
    public ISObjectTypeEnum KeyType2
    {
      get { return _keyType2; }
      set
      {
        _keyType2 = value;
        fillItems2();
        updateStateStringKey();
      }
    }
    private ISObjectTypeEnum _keyType2;


    private bool _twoKeysMode;
    /// <summary>
    /// Pouzivam dvoukliclovy rezim
    /// </summary>
    public bool TwoKeysMode
    {
      get { return _twoKeysMode; }
      set
      {
        _twoKeysMode = value;
        setupTwoKeysMode();
      }
    }

    /// <summary>
    /// Popisek
    /// </summary>
    public String Caption
    {
      get { return lblCaption.Text; }
      set { lblCaption.Text = value; }
    }

    /// <summary>
    /// Importovany mapping 1.
    /// </summary>
    public ISObjectMappingList Mapping1 { get; set; }

    /// <summary>
    /// Externi id pro sparovani klicu 1.
    /// </summary>
    public List<IDName> ExternalIDs1 { get; set; }

    /// <summary>
    /// Vybrane polozky prvniho seznamu.
    /// </summary>
    public List<string> SelectedItems1
    {
      get
      {
        // Index 0 ("all") is reported as an empty list, and the setter maps null or empty back to
        // index 0. An empty list therefore means "import everything", not "import nothing".
        if (cbSelectionType1.SelectedIndex == 0)
          return new List<string>(); //vsechny, tak vracim prazdne pole
        else
          return acceptCheckedItems(chkKeys1);
      }
      set
      {
        // Checks are applied before the combo index is chosen. Choosing between index 1 and 2
        // reads InvertSelectedItems1, which depends on the current combo index. To restore an
        // inverted selection, set SelectedItems1 first and InvertSelectedItems1 after it.
        setCheckedItems(chkKeys1, value);
        if (value == null || value.Count == 0)
        {
          cbSelectionType1.SelectedIndex = 0; //Vsechny
        }
        else if (InvertSelectedItems1 == false)
          cbSelectionType1.SelectedIndex = 1; //jen vybrane
        else
          cbSelectionType1.SelectedIndex = 2; //krom vybranych
      }
    }

    /// <summary>
    /// Invertovany vyber prvniho seznamu.
    /// </summary>
    public bool InvertSelectedItems1
    {
      // True only when the combo is on "all except chosen" and the list reports at least one
      // checked item.
      get { return chkKeys1.CheckedItems.Count > 0 && cbSelectionType1.SelectedIndex == 2;}
      set 
      {
        lockEvents();
        try
        {
          if (value)
            cbSelectionType1.SelectedIndex = 2; //krom vyjmutych jsou importovane
          else if (SelectedItems1.Count > 0)
            cbSelectionType1.SelectedIndex = 1; //jen vyjmute jsou importovane
          else
            cbSelectionType1.SelectedIndex = 0; //vsechny jsou importovane
        }
        finally
        {
          unlockEvents();
        }
      }
    }

    /// <summary>
    /// Pole pro dvouklicovy rezim (do dvoucloveho zatim nedodelano zadne UI).
    /// </summary>
    public List<string> SelectedItems2
    {
      get 
      {
        if (cbSelectionType2.SelectedIndex == 0)
          return new List<string>(); //vsechny, tak vracim prazdne pole
        else
          return acceptCheckedItems(chkKeys2); 
      }
      set
      {
        setCheckedItems(chkKeys2, value);
        if (value == null || value.Count == 0)
        {
          cbSelectionType2.SelectedIndex = 0; //Vsechny
        }
        else if (InvertSelectedItems2 == false)
          cbSelectionType2.SelectedIndex = 1; //jen vybrane
        else
          cbSelectionType2.SelectedIndex = 2; //krom vybranych
      }
    }

    /// <summary>
    /// Pole pro dvouklicovy rezim (do dvoucloveho zatim nedodelano zadne UI).
    /// </summary>
    public bool InvertSelectedItems2
    {
      get { return chkKeys2.CheckedItems.Count > 0 && cbSelectionType2.SelectedIndex == 2; }
      set
      {
        lockEvents();
        try
        {
          if (value)
            cbSelectionType2.SelectedIndex = 2; //krom vyjmutych jsou importovane
          else if (SelectedItems2.Count > 0)
            cbSelectionType2.SelectedIndex = 1; //jen vyjmute jsou importovane
          else
            cbSelectionType2.SelectedIndex = 0; //vsechny jsou importovane
        }
        finally
        {
          unlockEvents();
        }
      }
    }

    private string _stateStringKey;
    /// <summary>
    /// Klic parametrizace DataExchangeUIProcessManager
    /// </summary>
    public string StateStringKey { get { return _stateStringKey; } }

    /// <summary>
    /// Textova tabulka ktera se importuje.
    /// </summary>
    public string TextTable { get; set; }

    /// <summary>
    /// Mod pro nakladani s podpolozkami ktere provazi importovane objekty
    /// </summary>
    public OldSubitemsModeEnum OldSubitemsMode
    {
      get
      {
        // Removing superfluous sub-items only applies to ADDORUPDATE. For ADDONLY and UPDATEONLY
        // this always reports LEAVEALL, whatever the controls show.
        if (this.ImportType != ImportTypeEnum.ADDORUPDATE)
          return OldSubitemsModeEnum.LEAVEALL; //v umoznich typech importu se nepouziva
        if (!chkRemoveOldItems.Checked)
          return OldSubitemsModeEnum.LEAVEALL;

        // The combo holds only LEAVEANOTHERKEYS or REMOVEALL, so with the box checked the result
        // is one of those two.
        return (OldSubitemsModeEnum)cbOldItemsMode.SelectedItem;
      }
      set
      {
        lockEvents();
        try
        {
          OldSubitemsModeEnum mode = value;
          if (value == OldSubitemsModeEnum.LEAVEALL)
          {
            chkRemoveOldItems.Checked = false;
            // LEAVEALL is never added to cbOldItemsMode, so it is shown only as an unchecked
            // chkRemoveOldItems. The combo is parked on LEAVEANOTHERKEYS so it has a sensible
            // value if the box is checked again.
            mode = OldSubitemsModeEnum.LEAVEANOTHERKEYS; //defaultni
          }
          else //jinak, v ostatnich pripadech nejak nakladam
            chkRemoveOldItems.Checked = true;

          // The combo is cleared first so the new mode is applied even when it equals the current
          // item. If the mode is not one of the listed items, the combo is left with no selection
          // rather than the old one.
          cbOldItemsMode.SelectedItem = null;
          cbOldItemsMode.SelectedItem = mode;
        }
        finally
        {
          unlockEvents();
        }
      }
    }

    private ImportTypeEnum _ImportType = ImportTypeEnum.ADDORUPDATE;
    /// <summary>
    /// Jaky typ importu je povolen
    /// </summary>
    public ImportTypeEnum ImportType
    {
      get
      {
        // With no selection the type is reported as ADDORUPDATE, the same default used by the
        // constructor.
        if(cbImportType.SelectedItem != null)
          return (ImportTypeEnum)cbImportType.SelectedItem;
        else
          return ImportTypeEnum.ADDORUPDATE;
      }
      set
      {
        // The getter reads the combo, not this field.
        _ImportType = value;
        lockEvents();
        try
        {
          cbImportType.SelectedItem = value;
        }
        finally
        {
          unlockEvents();
        }
      }
    }

    /// <summary>
    /// Vyplni kontrol moznosti pro jak se budou implementovat stare podpolozky
    /// </summary>
    private void fillOldItemsModes()
    {
      cbOldItemsMode.BeginUpdate();
      try
      {
        cbOldItemsMode.Items.Clear();
        cbOldItemsMode.Items.Add(OldSubitemsModeEnum.LEAVEANOTHERKEYS);
        cbOldItemsMode.Items.Add(OldSubitemsModeEnum.REMOVEALL);
      }
      finally
      {
        cbOldItemsMode.EndUpdate();
      }
    }

    /// <summary>
    /// Naplni moznosti typu importu - pridani buniek, typu atd.
    /// </summary>
    private void fillImportTypes()
    {
      cbImportType.BeginUpdate();
      try
      {
        cbImportType.Items.Clear();
        cbImportType.Items.Add(ImportTypeEnum.ADDORUPDATE);
        cbImportType.Items.Add(ImportTypeEnum.ADDONLY);
        cbImportType.Items.Add(ImportTypeEnum.UPDATEONLY);
      }
      finally
      {
        cbImportType.EndUpdate();
      }
    }

    /// <summary>
    /// Naplni pole objektu pro import 1.
    /// </summary>
    private void fillItems1()
    {
      fillItems(chkKeys1, _keyType1);
    }

    /// <summary>
    /// Naplni pole objektu pro import 2.
    /// </summary>
    private void fillItems2()
    {
      fillItems(chkKeys2, _keyType2);
    }

    /// <summary>
    /// Naplni pole objektu pro import.
    /// </summary>
    private void fillItems(CheckedListBox chkKeys, ISObjectTypeEnum keyType)
    {
      lockEvents();
      try
      {
        // Items are appended to whatever the list already holds. The collection is looked up by
        // the numeric value of keyType.
        BasicCollection bc = InstanceInfo.Infrastructure.BusinessCore.GetCollectionByISObjectType((int)keyType);

        string maxItem = string.Empty;
        chkKeys.BeginUpdate();
        try
        {
          for (int i = 0; i < bc.Count; i++)
          {
            ISObjectBase bo = bc[i] as ISObjectBase;
            IDName kn = new IDName();

            // Price lists show their Description. Every other object shows its "Name" value.
            if(bo is PriceList)
            {
              var pl = bo as PriceList;
              kn.Name = pl.Description;
            }
            else  
              kn.Name = bo.GetValue("Name") as string;
    
            kn.ID = bo.UniqueID;
            // Keeps the longest name, which is used below to size the language columns.
            if (kn.Name.Length > maxItem.Length)
              maxItem = kn.Name;

            chkKeys.Items.Add(kn);
          }

          if (keyType == ISObjectTypeEnum.LANGUAGE)
          {
            //V sirce budu scitat i velikost zaskrtavaciho obdelniku
            Size size = TextRenderer.MeasureText(maxItem, chkKeys.Font);
            // The extra 20 px leaves room for the check box. The width only ever grows: text
            // measuring 80 px gives a column of at least 100.
            if (chkKeys.ColumnWidth < size.Width + 20)
              chkKeys.ColumnWidth = size.Width + 20;
          }
        }
        finally
        {
          chkKeys.EndUpdate();
        }
      }
      finally
      {
        unlockEvents();
      }
    }

    /// <summary>
    /// Nastavi zaskrtnute polozky.
    /// </summary>
    private void setCheckedItems(CheckedListBox chkKeys, List<string> items)
    {
      lockEvents();
      try
      {
        // Dictionary.Add throws on a duplicate ID, so items must not repeat an ID.
        Dictionary<string, bool> dic = new Dictionary<string, bool>();
        if (items != null)
          foreach (string item in items)
            dic.Add(item, true);

        for (int i = 0; i < chkKeys.Items.Count; i++)
        {

          IDName kn = chkKeys.Items[i] as IDName;
          // Items are matched by IDName.ID, not by the displayed name. IDs not present in the list
          // are ignored.
          bool isChecked = dic.ContainsKey(kn.ID);

          chkKeys.SetItemChecked(i, isChecked);
        }
      }
      finally
      {
        unlockEvents();
      }
    }

    /// <summary>
    /// Precte zaskrtnute polozky.
    /// </summary>
    private List<string> acceptCheckedItems(CheckedListBox chkKeys)
    {
      List<string> list = new List<string>();

      for (int i = 0; i < chkKeys.Items.Count; i++)
      {
        IDName kn = chkKeys.Items[i] as IDName;

        if (chkKeys.GetItemChecked(i))
          list.Add(kn.ID);
      }

      return list;
    }

    /// <summary>
    /// Nastavi rezim.
    /// </summary>
    private void setupTwoKeysMode()
    {
      if (!_twoKeysMode)
      {
        // Measured before panel1 is moved out of splitContainer1. With the designer sizes this is
        // 160 + 50 + 20 = 230.
        int height = panel1.Height + panelBottom.Height + panelCaption.Height;
        panel1.Parent = this;
        // Docking is laid out in z-order. Bringing the Fill-docked panel1 to the front keeps it
        // from covering the caption and the bottom panel.
        panel1.BringToFront();
        splitContainer1.Visible = false;
        panel2.Visible = false;
        Height = height;
      }
      else
      {
        splitContainer1.Visible = true;
        panel1.Parent = splitContainer1.Panel1;
        panel2.Visible = true;
        // Fixed height for the two-list layout, close to the designer size of 393.
        Height = 390;
      }
      // Every mode switch resets both lists to "all", so any selection set earlier must be applied
      // again afterwards.
      cbSelectionType1.SelectedIndex = 0;
      cbSelectionType2.SelectedIndex = 0;

      updateStateStringKey();
    }

    /// <summary>
    /// Updatuje state stringkey podle aktualniho nastaveni.
    /// </summary>
    private void updateStateStringKey()
    {
      // The key is the key type name, for example "otLanguage", with "+" and the second type name
      // added in two-key mode.
      String newKey = this.KeyType1.ToString();
      if (TwoKeysMode)
      {
        newKey += "+" + this.KeyType2.ToString();
      }

      // StateKeyChanged fires only when the key actually changes, so setting the same KeyType
      // again raises nothing.
      if (_stateStringKey != newKey)
      {
        _stateStringKey = newKey;
        if(StateKeyChanged!=null)
          StateKeyChanged(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Odpovida na klick oznaceni vsech v kontextovem menu.
    /// </summary>
    private void tsMenuItemCheckAll_Click(object sender, EventArgs e)
    {
      // The menu is shared through SourceControl, so these commands act on whichever list box
      // opened it.
      CheckedListBox chkKeys = contextMenuStrip1.SourceControl as CheckedListBox;
      if (chkKeys != null)
      {
        for (int i = 0; i < chkKeys.Items.Count; i++)
        {
          chkKeys.SetItemChecked(i, true);
        }
      }
    }

    /// <summary>
    /// Odpovida na klick odoznaceni vsech v kontextovem menu.
    /// </summary>
    private void tsMenuItemUncheckAll_Click(object sender, EventArgs e)
    {
      CheckedListBox chkKeys = contextMenuStrip1.SourceControl as CheckedListBox;
      for (int i = 0; i < chkKeys.Items.Count; i++)
      {
        chkKeys.SetItemChecked(i, false);
      }
    }

    /// <summary>
    /// OPrava problém s ContextMenuStrip na WinForms formulářích (za uavzření v menu výbran položka, ale stejně se nepromítne do zjištění)
    /// </summary>
    private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
    {
      // Auto-close is turned off while the menu is open so that clicking a menu item does not
      // close the hosting popup. contextMenuStrip1_Closed turns it back on.
      if (Popup != null) Popup.AutoClose = false;

      contextMenuStrip1.Tag = sender;
    }

    /// <summary>
    /// Zmena globalniho typu importu.
    /// </summary>
    private void cbImportType_SelectedIndexChanged(object sender, EventArgs e)
    {
      ImportTypeEnum newType = (ImportTypeEnum)cbImportType.SelectedItem;
      bool enabled = (newType == ImportTypeEnum.ADDORUPDATE);
      chkRemoveOldItems.Enabled = enabled;
      // Unchecking raises chkRemoveOldItems_CheckedChanged. The next line then sets the combo
      // state from both conditions.
      if(!enabled)
        chkRemoveOldItems.Checked = false;

      cbOldItemsMode.Enabled = (enabled && chkRemoveOldItems.Checked);
    }

    /// <summary>
    /// Uzamceni editace prvniho objektu, pokud je item "All".
    /// </summary>
    private void cbSelectionType1_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Index 0 means "all", so the check list is disabled and greyed out because its checks are
      // not used.
      bool enabled = cbSelectionType1.SelectedIndex > 0;
      chkKeys1.Enabled = enabled;

      if (enabled)
        chkKeys1.ForeColor = SystemColors.WindowText;
      else
        chkKeys1.ForeColor = SystemColors.GrayText;
    }

    /// <summary>
    /// Uzamceni editace druheho objektu, pokud je item "All".
    /// </summary>
    private void cbSelectionType2_SelectedIndexChanged(object sender, EventArgs e)
    {
      bool enabled = cbSelectionType2.SelectedIndex > 0;
      chkKeys2.Enabled = enabled;

      if (enabled)
        chkKeys2.ForeColor = SystemColors.WindowText;
      else
        chkKeys2.ForeColor = SystemColors.GrayText;
    }

    /// <summary>
    /// Povolim/zakazu napovidani pro odstraneni starych polozek.
    /// </summary>
    private void chkRemoveOldItems_CheckedChanged(object sender, EventArgs e)
    {
      cbOldItemsMode.Enabled = chkRemoveOldItems.Checked;
    }

    /// <summary>
    /// Zformatuj stringy v seznamech.
    /// </summary>
    private void chkKeys1_Format(object sender, ListControlConvertEventArgs e)
    {
      // Both check lists use this handler, so they both display IDName.Name.
      if (e.Value is IDName)
      {
        IDName kn = e.Value as IDName;
        e.Value = kn.Name;
      }
    }

    /// <summary>
    /// Lokalizace hodnot ImportTypeEnum (klic do lngu).
    /// </summary>
    private void cbImportType_Format(object sender, ListControlConvertEventArgs e)
    {
      if (e.Value is ImportTypeEnum)
      {
        ImportTypeEnum importType = (ImportTypeEnum)e.Value;
        // The text is looked up in the "ExchangesTable" language table under a key such as
        // "ImportTypeEnum.ADDONLY".
        e.Value = getText("ImportTypeEnum." + importType.ToString());
      }
    }

    /// <summary>
    /// Zformatuj staringy pro combo.
    /// </summary>
    private string getText(string key)
    {
      return InstanceInfo.Infrastructure.LanguageManager.GetString(this, "ExchangesTable", key);
    }

    /// <summary>
    /// Jinak se mi nesla lokalizovat hodnota "OldSubitemsModeEnum.LEAVEALL", kvuli podtrzitku (je to klic do lngu).
    /// </summary>
    private void cbOldItemsMode_Format(object sender, ListControlConvertEventArgs e)
    {
      if (e.Value is OldSubitemsModeEnum)
      {
        OldSubitemsModeEnum oldSubitemsMode = (OldSubitemsModeEnum)e.Value;
        e.Value = getText("OldSubitemsModeEnum." + oldSubitemsMode.ToString());
      }
    }

    /// <summary>
    /// Pri opusteni contextoveho menu nastavim autoclose,
    /// jinak toto nebude fungovat, kdyz kliknu na polozku menu - menu se mi prekryva panelem, na kterem je obsazen
    /// "contextMenuStrip1.Opening", kdyz se opet probudi po skonceni metody
    /// "contextMenuStrip1.Opening", muze jej jiz tento panel prekryt
    /// </summary>
    private void contextMenuStrip1_Closed(object sender, ToolStripDropDownClosedEventArgs e)
    {
       if (Popup != null) Popup.AutoClose = true;
    }

    /// <summary>
    /// Odpovídá na kliknutí na tlačítko schování seznamu „Jen vybrané“.
    /// </summary>
    private void btnClose_Click(object sender, EventArgs e)
    {
      if (Popup != null) Popup.Close();
    }
  }

}
