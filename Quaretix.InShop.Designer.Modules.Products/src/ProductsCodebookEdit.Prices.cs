/*
 * Provides the keyword-deletion, description-sync and prices & stocks logic of the product editor
 * control, working on ActualItemObject and its per-language ProductBaseLangAttrs. ShowCurrencies
 * fills cbCurrencies and stores in its Tag a List<int> of currency IDs whose positions match the
 * combo items; dgPriceLists.Tag holds price list IDs in grid row order in the same way. The price
 * getters and setters index cbCurrencies.Tag by SelectedIndex, so they depend on ShowCurrencies
 * having filled that list and made a selection. Each getter and setter finds a Price by price list
 * ID and currency ID, and int.MinValue stands for an empty value throughout. ShowPrices loads
 * these values into the currency edits, then refreshes the price list grids, amount prices and the
 * restriction warning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.DesignerGlobalConstants;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.Designer.Modules {
  public partial class ProductsCodebookEdit : UserControl, IAcceptIntegratedModuleEditor, IMasterEditControl, IChangesListener {

    #region Keywords

    /// <summary>
    /// Asks for confirmation listing the selected keywords, removes them on Yes, then writes the
    /// remaining list back to the Keywords of the language selected in tbLangAttrs and refreshes
    /// the keyword buttons.
    /// </summary>
    private void btnDeleteKeyWord_Click(object sender, EventArgs e) {
      try {
        if (this.ReadOnly) return;
        if (lbKeyWords.SelectedIndex != -1) {
          if (lbKeyWords.SelectedItems.Count > 0) {
            // Joins the selections with ", " and no trailing separator, e.g. "red" and "blue" give
            // "red, blue".
            StringBuilder kwssb = new StringBuilder();
            for (int i = 0; i < lbKeyWords.SelectedItems.Count; i++) {
              kwssb.Append((string)lbKeyWords.SelectedItems[i]);
              if (i < lbKeyWords.SelectedItems.Count - 1)
                kwssb.Append(", ");
            }

            if (StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(504), string.Format(infrastructure.LanguageManager.GetString(503), kwssb.ToString()), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
              // Runs from the last index down, so RemoveAt never shifts an item that has not been
              // checked yet; counting upward from three items, removing index 1 would move the old
              // index 2 item to 1 and skip it.
              for (int i = lbKeyWords.Items.Count - 1; i >= 0; i--)
                if (lbKeyWords.SelectedItems.IndexOf(lbKeyWords.Items[i]) >= 0)
                  lbKeyWords.Items.RemoveAt(i);
              lbKeyWords.SelectedItems.Clear();
              // Selects the first remaining keyword so the list keeps a selection for
              // UpdateKeywordButtons; an emptied list stays unselected.
              if (lbKeyWords.Items.Count > 0)
                lbKeyWords.SelectedIndex = 0;
            }

            // GetLanguageAttribute returns the attribute object for the selected language; when it
            // returns null no keyword text is stored.
            ProductBaseLangAttrs pbla = (ProductBaseLangAttrs)tbLangAttrs.GetLanguageAttribute(this.ActualItemObject.ProductBase.ProductBaseLangAttrs, tbLangAttrs.GetSelectedLanguageID());
            if (pbla != null) {
              pbla.Keywords = GetKeywords();
            }

            DataChanged();
          }

          UpdateKeywordButtons();
        }
      } catch (Exception ex) {
        ProtocolSender.Instance.LogException(ex, infrastructure);
      }
    }

    #endregion

    #region HTML Editor

    private void tbDescription_Leave(object sender, EventArgs e) {
      try {
        // Skips the write while eventsDisabled is set, when no item is loaded, or when the editor
        // is read-only.
        if (eventsDisabled || (ActualItemObject == null) || this.ReadOnly) return;
        UpdateDescriptionByEditor(true);
      } catch (Exception ex) {
        ProtocolSender.Instance.LogException(ex, infrastructure);
      }
    }

    /// <summary>
    /// Copies the XHTML body of weDescription into the selected language's Description, only when
    /// the text differs and the attribute's IDLanguage equals _descriptionsShownForLang, so the
    /// text is not stored under a language other than the recorded one. raiseEvent false updates
    /// the object without calling DataChanged.
    /// </summary>
    private void UpdateDescriptionByEditor(bool raiseEvent) {
      ProductBaseLangAttrs pbl = (ProductBaseLangAttrs)tbLangAttrs.GetLanguageAttribute(ActualItemObject.ProductBase.ProductBaseLangAttrs, tbLangAttrs.GetSelectedLanguageID());
      if (pbl != null) {
        string desc = getXhtmlBody(weDescription);
        if (pbl.Description != desc && pbl.IDLanguage == this._descriptionsShownForLang) {
          pbl.Description = desc;
          if (raiseEvent)
            DataChanged();
        }
      }
    }

    /// <summary>
    /// Same guards as the plain description editor, applied to the enhanced description.
    /// </summary>
    private void tbEnhancedDescription_Leave(object sender, EventArgs e) {
      try {
        if (eventsDisabled || ActualItemObject == null || this.ReadOnly) return;
        UpdateEnhancedDescriptionByEditor(true);
      } catch (Exception ex) {
        ProtocolSender.Instance.LogException(ex, infrastructure);
      }
    }

    /// <summary>
    /// Unlike UpdateDescriptionByEditor, the language check comes before reading the editor, so
    /// getXhtmlBody is not called when the languages differ.
    /// </summary>
    private void UpdateEnhancedDescriptionByEditor(bool raiseEvent) {
      ProductBaseLangAttrs pbl = (ProductBaseLangAttrs)tbLangAttrs.GetLanguageAttribute(ActualItemObject.ProductBase.ProductBaseLangAttrs, tbLangAttrs.GetSelectedLanguageID());
      if (pbl != null && pbl.IDLanguage == this._descriptionsShownForLang) {
        string edesc = getXhtmlBody(weEnhancedDescription);
        if (pbl.EnhancedDescription != edesc) {
          pbl.EnhancedDescription = edesc;
          if (raiseEvent)
            DataChanged();
        }
      }
    }

    #endregion

    #region Prices & Stocks

    /// <summary>
    /// Rebuilds the currency combo and its parallel ID list, then selects the active currency;
    /// index stays 0 when the active currency is not found.
    /// </summary>
    private void ShowCurrencies() {
      int index = 0;
      cbCurrencies.BeginUpdate();
      try {
        cbCurrencies.Items.Clear();
        cbCurrencies.Tag = new List<int>();
        CurrencyCollection currs = infrastructure.BusinessCore.GetCurrencies();
        for (int i = 0; i < currs.Count; i++) {
          string currName = string.Empty;
          // Reading SelectedLangAttrs.Name may throw; the fallback takes the name in the default
          // language and, if none matches, the currency's TextID.
          try {
            currName = currs[i].SelectedLangAttrs.Name;
          } catch {
            for (int j = 0; j < currs[i].LanguageDependant.LangAttributes.Count; j++)
              if (currs[i].LanguageDependant.LangAttributes[j].IDLanguage == infrastructure.DefaultLanguage.IDLanguage) {
                currName = currs[i].LanguageDependant.LangAttributes[j].Name;
                break;
              }
            if (currName == string.Empty) currName = currs[i].ISObject.TextID;
          }
          cbCurrencies.Items.Add(currName);
          // The active currency is read through InstanceInfo.Infrastructure, not the
          // infrastructure field used elsewhere here.
          if (currs[i].IDCurrency == InstanceInfo.Infrastructure.BusinessCore.PriceModule.ActiveCurrency.IDCurrency)
            index = i;
          (cbCurrencies.Tag as List<int>).Add(currs[i].IDCurrency);
        }
      } catch (Exception ex) {
        // An exception is logged and leaves the items added so far; the finally block still ends
        // the update batch.
        ProtocolSender.Instance.LogException(ex, infrastructure);
      } finally {
        cbCurrencies.EndUpdate();
      }
      // Sets the selection only when items exist, because SelectedIndex 0 on an empty combo
      // throws.
      if (cbCurrencies.Items.Count > 0)
        cbCurrencies.SelectedIndex = index;
    }

    /// <summary>
    /// Linear search of the grid's ID list; returns -1 when the price list has no row.
    /// </summary>
    private int GetPriceGridRowIndex(int idPriceList) {
      int actIndex = -1;
      for (int i = 0; i < (dgPriceLists.Tag as List<int>).Count; i++)
        if ((dgPriceLists.Tag as List<int>)[i] == idPriceList) {
          actIndex = i;
          break;
        }
      return actIndex;
    }

    /// <summary>
    /// Builds a format such as "{0} €" for every price field; a null currency leaves the previous
    /// format.
    /// </summary>
    private void UpdatePriceFormat(Currency currency) {
      if (currency != null) {
        ceBuyingPrice.CurrencyFormat = ceBuyingPriceWithVat.CurrencyFormat = ceRecPrice.CurrencyFormat = ceRecPriceWithVat.CurrencyFormat = ceEndPrice.CurrencyFormat = ceEndPriceWithVat.CurrencyFormat = "{0} " + currency.Symbol;
      }
    }

    /// <summary>
    /// Returns null when index is beyond the grid's ID list or when no price list from
    /// GetPriceLists has that ID.
    /// </summary>
    private PriceList GetPriceListFromGridIndex(int index) {
      PriceList prList = null;

      if ((dgPriceLists.Tag as List<int>).Count > 0 && (dgPriceLists.Tag as List<int>).Count > index) {
        PriceListCollection plc = infrastructure.BusinessCore.GetPriceLists();

        for (int j = 0; j < plc.Count; j++)
          if (plc[j].IDPriceList == (dgPriceLists.Tag as List<int>)[index]) {
            prList = plc[j];
            break;
          }
      }

      return prList;
    }

    /// <summary>
    /// Falls back to the default currency only when the combo has no ID list at all.
    /// </summary>
    public Currency GetSelectedCurrency() {
      if (cbCurrencies.Tag != null) {
        int idCurr = (cbCurrencies.Tag as List<int>)[cbCurrencies.SelectedIndex];
        return infrastructure.BusinessCore.GetCurrency(idCurr);
      } else return infrastructure.DefaultCurrency;
    }

    /// <summary>
    /// The end price list is the item's own when its ID is positive, otherwise the profile's
    /// DefaultPriceListID. The first price matching list and currency wins, with no MinAmount
    /// filter, and int.MinValue is returned when none exists.
    /// </summary>
    private double GetEndPriceValue(bool withVat) {
      Price endPrice = null;
      int idEndPrice = (ActualItemObject.IDEndPriceList > 0 ? ActualItemObject.IDEndPriceList : (int)infrastructure.BusinessCore.ActiveProfile.GetValue("DefaultPriceListID"));
      int idCurrency = (cbCurrencies.Tag as List<int>)[cbCurrencies.SelectedIndex];

      for (int i = 0; i < ActualItemObject.Prices.Count; i++) {
        Price pr = ActualItemObject.Prices[i];
        if (pr.IDPriceList == idEndPrice && pr.IDCurrency == idCurrency) {
          endPrice = pr;
          break;
        }
      }

      if (withVat) return endPrice != null ? endPrice.ValueWithVat : int.MinValue;
      else return endPrice != null ? endPrice.Value : int.MinValue;
    }

    /// <summary>
    /// Finds the end price for the selected currency, creates one when a real value is set, assigns
    /// the net or with-VAT value, removes the price once both values are empty, and finally calls
    /// CheckAmountPrices(false).
    /// </summary>
    private void SetEndPriceValue(bool withVat, double value) {
      Price endPrice = null;

      if (ActualItemObject == null) return;
      int idEndPrice = (ActualItemObject.IDEndPriceList > 0 ? ActualItemObject.IDEndPriceList : (int)infrastructure.BusinessCore.ActiveProfile.GetValue("DefaultPriceListID"));
      int idCurrency = (cbCurrencies.Tag as List<int>)[cbCurrencies.SelectedIndex];

      for (int i = 0; i < ActualItemObject.Prices.Count; i++) {
        Price pr = ActualItemObject.Prices[i];
        if (pr.IDPriceList == idEndPrice && pr.IDCurrency == idCurrency) {
          endPrice = pr;
          break;
        }
      }

      // No price is created for an empty value, so clearing a missing price adds nothing. A new
      // price goes into GetPriceListWithEndPricesEx(), not into the idEndPrice list used for the
      // lookup.
      if (endPrice == null && value != int.MinValue) {
        Currency currency = infrastructure.BusinessCore.GetCurrency(idCurrency);
        endPrice = ActualItemObject.AddNewPrice(currency, ActualItemObject.GetPriceListWithEndPricesEx());
      }

      if (endPrice != null) {
        if (withVat)
          endPrice.ValueWithVat = value;
        else endPrice.Value = value;

        // Example: net already int.MinValue and the with-VAT field is cleared to int.MinValue, so
        // both are empty and the price is removed.
        if (endPrice.Value == int.MinValue && endPrice.ValueWithVat == int.MinValue) {
          int idx = ActualItemObject.Prices.IndexOf(endPrice);
          if (idx != -1)
            ActualItemObject.Prices.Remove(idx);
        }
      }

      CheckAmountPrices(false);
    }

    /// <summary>
    /// Maps each price field to its net or with-VAT counterpart and switches that field's
    /// NullString text depending on whether the sender is empty; the counterpart's Value is not
    /// changed here.
    /// </summary>
    private void PriceValueUpdated(CurrencyEdit sender) {
      CurrencyEdit dependant = null;
      if (sender == ceEndPrice)
        dependant = ceEndPriceWithVat;
      else if (sender == ceEndPriceWithVat)
        dependant = ceEndPrice;
      else if (sender == ceBuyingPrice)
        dependant = ceBuyingPriceWithVat;
      else if (sender == ceBuyingPriceWithVat)
        dependant = ceBuyingPrice;
      else if (sender == ceRecPrice)
        dependant = ceRecPriceWithVat;
      else if (sender == ceRecPriceWithVat)
        dependant = ceRecPrice;

      if (dependant != null) {
        double dValueBase = sender.Value;
        if (dValueBase == int.MinValue)
          dependant.NullString = infrastructure.LanguageManager.GetString(73);
        else dependant.NullString = infrastructure.LanguageManager.GetString(2225);
      }
    }

    /// <summary>
    /// Uses the item's recommended list or the module default, and takes only a price whose
    /// MinAmount is 0, so entries with a nonzero MinAmount in the same list are ignored.
    /// </summary>
    private double GetRecommendedPriceValue(bool withVat) {
      Price recPrice = null;
      int idRecPrice = (ActualItemObject.IDRecommendedPriceList > 0 ? ActualItemObject.IDRecommendedPriceList : infrastructure.BusinessCore.PriceModule.DefRecommendedPriceList.IDPriceList);
      int idCurrency = (cbCurrencies.Tag as List<int>)[cbCurrencies.SelectedIndex];

      // A list ID of int.MinValue means no recommended list, so the value is empty without
      // searching.
      if (idRecPrice != int.MinValue) {
        for (int i = 0; i < ActualItemObject.Prices.Count; i++) {
          Price pr = ActualItemObject.Prices[i];
          if (pr.IDPriceList == idRecPrice && pr.IDCurrency == idCurrency && pr.MinAmount == 0) {
            recPrice = pr;
            break;
          }
        }

        if (withVat) return recPrice != null ? recPrice.ValueWithVat : int.MinValue;
        else return recPrice != null ? recPrice.Value : int.MinValue;
      } else {
        return int.MinValue;
      }
    }

    /// <summary>
    /// Same find, create and remove steps as SetEndPriceValue, for the recommended list with
    /// MinAmount 0; unlike the end price setter it does not call CheckAmountPrices.
    /// </summary>
    private void SetRecommendedPriceValue(bool withVat, double value) {
      Price recPrice = null;
      int idRecPrice = (ActualItemObject.IDRecommendedPriceList > 0 ? ActualItemObject.IDRecommendedPriceList : infrastructure.BusinessCore.PriceModule.DefRecommendedPriceList.IDPriceList);
      int idCurrency = (cbCurrencies.Tag as List<int>)[cbCurrencies.SelectedIndex];

      for (int i = 0; i < ActualItemObject.Prices.Count; i++) {
        Price pr = ActualItemObject.Prices[i];
        if (pr.IDPriceList == idRecPrice && pr.IDCurrency == idCurrency && pr.MinAmount == 0) {
          recPrice = pr;
          break;
        }
      }

      if (recPrice == null && value != int.MinValue) {
        Currency currency = infrastructure.BusinessCore.GetCurrency(idCurrency);
        PriceList recomPriceList = infrastructure.BusinessCore.GetPriceList(idRecPrice);
        recPrice = ActualItemObject.AddNewPrice(currency, recomPriceList);
      }

      if (recPrice != null) {
        if (withVat)
          recPrice.ValueWithVat = value;
        else recPrice.Value = value;

        if (recPrice.Value == int.MinValue && recPrice.ValueWithVat == int.MinValue) {
          int idx = ActualItemObject.Prices.IndexOf(recPrice);
          if (idx != -1)
            ActualItemObject.Prices.Remove(idx);
        }
      }
    }

    /// <summary>
    /// Reads the buying price like the recommended one: item list or module default, selected
    /// currency, MinAmount 0, int.MinValue when absent.
    /// </summary>
    private double GetBuyingPriceValue(bool withVat) {
      Price buyingPrice = null;
      int idBuyingPrice = (ActualItemObject.IDBuyingPriceList > 0 ? ActualItemObject.IDBuyingPriceList : infrastructure.BusinessCore.PriceModule.DefBuyingPriceList.IDPriceList);
      int idCurrency = (cbCurrencies.Tag as List<int>)[cbCurrencies.SelectedIndex];

      for (int i = 0; i < ActualItemObject.Prices.Count; i++) {
        Price pr = ActualItemObject.Prices[i];
        if (pr.IDPriceList == idBuyingPrice && pr.IDCurrency == idCurrency && pr.MinAmount == 0) {
          buyingPrice = pr;
          break;
        }
      }

      if (withVat) return buyingPrice != null ? buyingPrice.ValueWithVat : int.MinValue;
      else return buyingPrice != null ? buyingPrice.Value : int.MinValue;
    }

    /// <summary>
    /// Creates the buying price in the resolved list only for a real value and removes it once both
    /// its values are int.MinValue.
    /// </summary>
    private void SetBuyingPriceValue(bool withVat, double value) {
      Price buyingPrice = null;
      int idBuyingPrice = (ActualItemObject.IDBuyingPriceList > 0 ? ActualItemObject.IDBuyingPriceList : infrastructure.BusinessCore.PriceModule.DefBuyingPriceList.IDPriceList);
      int idCurrency = (cbCurrencies.Tag as List<int>)[cbCurrencies.SelectedIndex];

      for (int i = 0; i < ActualItemObject.Prices.Count; i++) {
        Price pr = ActualItemObject.Prices[i];
        if (pr.IDPriceList == idBuyingPrice && pr.IDCurrency == idCurrency && pr.MinAmount == 0) {
          buyingPrice = pr;
          break;
        }
      }

      if (buyingPrice == null && value != int.MinValue) {
        Currency currency = infrastructure.BusinessCore.GetCurrency(idCurrency);
        PriceList buyingPriceList = infrastructure.BusinessCore.GetPriceList(idBuyingPrice);
        buyingPrice = ActualItemObject.AddNewPrice(currency, buyingPriceList);
      }

      if (buyingPrice != null) {
        if (withVat)
          buyingPrice.ValueWithVat = value;
        else buyingPrice.Value = value;
        if (buyingPrice.Value == int.MinValue && buyingPrice.ValueWithVat == int.MinValue) {
          int idx = ActualItemObject.Prices.IndexOf(buyingPrice);
          if (idx != -1)
            ActualItemObject.Prices.Remove(idx);
        }
      }
    }

    /// <summary>
    /// Fills every direct price field for the selected currency, then the price list grids and
    /// amount prices; any exception is logged instead of propagated.
    /// </summary>
    private void ShowPrices() {
      try {
        if (actualItem == null) return;
        int idCurrency = (cbCurrencies.Tag as List<int>)[cbCurrencies.SelectedIndex];
        Currency currency = infrastructure.BusinessCore.GetCurrency(idCurrency);
        UpdatePriceFormat(currency);

        // The field Value assignments are bracketed by lock and unlock; the finally block runs
        // unlockDirectPriceFields even when a getter throws.
        lockDirectPriceFields();
        try {
          ceEndPrice.Value = GetEndPriceValue(false);
          ceEndPriceWithVat.Value = GetEndPriceValue(true);

          // Uses GetPriceListWithEndPrices() to compare against the buying and recommended lists.
          int idEndPrice = ActualItemObject.GetPriceListWithEndPrices();
          int idBuyingPrice = (ActualItemObject.IDBuyingPriceList > 0 ? ActualItemObject.IDBuyingPriceList : infrastructure.BusinessCore.PriceModule.DefBuyingPriceList.IDPriceList);
          int idRecPrice = (ActualItemObject.IDRecommendedPriceList > 0 ? ActualItemObject.IDRecommendedPriceList : infrastructure.BusinessCore.PriceModule.DefRecommendedPriceList.IDPriceList);

          // Example: buying list 3 and end list 3 give false, so the buying fields show their
          // value but stay disabled; a non-positive list ID also disables them.
          bool bEnableBuy = (idBuyingPrice != idEndPrice) && (idBuyingPrice > 0);
          bool bEnableRec = (idRecPrice != idEndPrice) && (idRecPrice > 0);

          ceBuyingPrice.Value = GetBuyingPriceValue(false);
          ceBuyingPriceWithVat.Value = GetBuyingPriceValue(true);
          ceBuyingPrice.Enabled = bEnableBuy;
          ceBuyingPriceWithVat.Enabled = bEnableBuy;
          lBuyingPrice.Enabled = bEnableBuy;

          ceRecPrice.Value = GetRecommendedPriceValue(false);
          ceRecPriceWithVat.Value = GetRecommendedPriceValue(true);
          ceRecPrice.Enabled = bEnableRec;
          ceRecPriceWithVat.Enabled = bEnableRec;
          lRecPrice.Enabled = bEnableRec;
        } finally { unlockDirectPriceFields(); }

        ShowAllPriceLists(idCurrency);

        ShowAmountPrices(idCurrency);
        updatePriceRestrictionWarning(false);
      } catch (Exception ex) {
        ProtocolSender.Instance.LogException(ex, infrastructure);
      }
    }

    /// <summary>
    /// Shows or hides the used-price-lists warning from CheckUsedPriceListsRestriction. With
    /// setEnabled, the price list tab is re-enabled, then disabled outside demo mode when the
    /// usedpricelist_count restriction equals 1.
    /// </summary>
    private void updatePriceRestrictionWarning(bool setEnabled) {
      if (this.ActualItem == null) return;

      int usedPriceListsCount;
      bool showPriceListRestrictionWarning = !CheckUsedPriceListsRestriction(false, out usedPriceListsCount);
      if (setEnabled) {
        tcPriceLists.Enabled = true;
        if (!MSRestrictions.Instance.IsDemo) {
          Constants.EnumLicence licenceType;
          int? actValue = MSRestrictions.Instance.GetIntRestrictionValue("usedpricelist_count", out licenceType);
          if (actValue.HasValue && actValue.Value == 1)
            tcPriceLists.Enabled = false;
        }
      }
      if (showPriceListRestrictionWarning) {
        // While the warning is shown, setEnabled keeps the tab enabled even under the count-of-1
        // restriction.
        if (setEnabled) tcPriceLists.Enabled = true;
        showUsedPriceListsRestrictionWarning(usedPriceListsCount);
      } else hideUsedPriceListsRestrictionWarning();
    }

    #endregion
  }
}
