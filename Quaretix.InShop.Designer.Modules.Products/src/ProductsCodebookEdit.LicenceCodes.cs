/*
 * Handles the licence-code paging toolbar, the adding of new licence codes, the choice between
 * sending codes in the message body or as a PDF attachment, and the content-unit popup of the
 * product editor. Paging handlers change the shared page index or page size fields and then call
 * InvokeQueryLicenceCodes. The go-to-page and page-size popups apply their values only when they
 * close without being cancelled. The PDF dialog gets per-language text settings read from the
 * product's merchant attributes, and on confirm those settings are written back under renumbered
 * keys and stale keys are removed. The content-unit popup fills a combo with every value of six
 * unit enum types, and the same values become the allowed unit symbols of the content amount
 * editor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules.webadmin;
using Quaretix.InShop.Utils.Pdf;

namespace Quaretix.InShop.Designer.Modules
{
    public partial class ProductsCodebookEdit : UserControl, IAcceptIntegratedModuleEditor, IMasterEditControl, IChangesListener
    {
        /// <summary>
        /// Commits the go-to-page popup only when it was not cancelled. The target page must lie in
        /// 1..count and differ from the page of the last result, so out-of-range or same-page
        /// entries are dropped without a query.
        /// </summary>
        private void popupGoToPage_Closed(object sender, EventArgs e) {
            PKPopup p = sender as PKPopup;
            if(!p.Cancelled) {
                // Page count is the ceiling of full count over page size: 45 codes at 20 per page
                // give 45/20 = 2.25, rounded up to 3 pages.
                Int32 count = (Int32)Math.Ceiling((Double)_codesRequestResult.FullCount / (Double)_codesRequestResult.PageSize);
                Int32 goToPage = (Int32)numGoToPage.Value;
                // Compares against the page index of the last returned result, not against
                // _currentCodesPageIndex.
                if(goToPage != _codesRequestResult.PageIndex && goToPage > 0 && goToPage <= count) {
                    _currentCodesPageIndex = goToPage;
                    InvokeQueryLicenceCodes();
                }
            }
        }

        /// <summary>
        /// Stops at the count from getCodesPagesCount, so on the last page the click sends no
        /// query.
        /// </summary>
        private void tsNextPage_Click(object sender, EventArgs e) {
            if(_currentCodesPageIndex < getCodesPagesCount()) {
                _currentCodesPageIndex++;
                InvokeQueryLicenceCodes();
            }
        }

        /// <summary>
        /// Page indexes are 1-based here, so page 1 is the lower bound.
        /// </summary>
        private void tsPrevPage_Click(object sender, EventArgs e) {
            if(_currentCodesPageIndex > 1) {
                _currentCodesPageIndex--;
                InvokeQueryLicenceCodes();
            }
        }

        /// <summary>
        /// Jumps straight to the last page; already being there skips the query.
        /// </summary>
        private void tsLastPage_Click(object sender, EventArgs e) {
            if(_currentCodesPageIndex < getCodesPagesCount()) {
                _currentCodesPageIndex = getCodesPagesCount();
                InvokeQueryLicenceCodes();
            }
        }

        private void tsFirstPage_Click(object sender, EventArgs e) {
            if(_currentCodesPageIndex > 1) {
                _currentCodesPageIndex = 1;
                InvokeQueryLicenceCodes();
            }
        }

        /// <summary>
        /// Seeds the editor with the current page size so the popup opens on the active value. The
        /// popup is stored in the panel's Tag so the close button can reach it. The offset puts the
        /// panel above the toolbar with right edges aligned: x = toolbar width minus panel width, y
        /// = minus panel height.
        /// </summary>
        private void tsPagingMode_Click(object sender, EventArgs e) {
            numPageLen.Value = _currentCodesPageSize;

            PKPopup p = new PKPopup(pnlPagingSetup);
            pnlPagingSetup.Tag = p;
            p.Closed += new ToolStripDropDownClosedEventHandler(popupPagingSetup_Closed);
            p.Show(tsCodesPaging, new Point(-pnlPagingSetup.Width + tsCodesPaging.Width, -pnlPagingSetup.Height));

            // Focus is requested only if the editor can take it at this point.
            if(numPageLen.CanFocus)
                numPageLen.Focus();
        }

        /// <summary>
        /// The new page size is applied only on a non-cancelled close; the current page index is
        /// kept as it is and re-queried with the new size.
        /// </summary>
        private void popupPagingSetup_Closed(object sender, ToolStripDropDownClosedEventArgs e) {
            PKPopup p = sender as PKPopup;
            if(!p.Cancelled) {
                _currentCodesPageSize = (Int32)numPageLen.Value;
                InvokeQueryLicenceCodes();
            }
        }

        /// <summary>
        /// Closing through the popup raises its Closed event, where the value is applied unless the
        /// popup reports Cancelled.
        /// </summary>
        private void btnClosePagingSetup_Click(object sender, EventArgs e) {
            if(pnlPagingSetup.Tag is PKPopup) {
                ToolStripDropDown p = pnlPagingSetup.Tag as PKPopup;
                if(p != null)
                    p.Close();
            }
        }

        /// <summary>
        /// Same pattern as the paging-setup close, for the go-to-page panel whose Tag holds its
        /// popup.
        /// </summary>
        private void btnCloseGoToPage_Click(object sender, EventArgs e) {
            if(pnlGoToPage.Tag is PKPopup) {
                ToolStripDropDown p = pnlGoToPage.Tag as PKPopup;
                if(p != null)
                    p.Close();
            }
        }

        /// <summary>
        /// Return in the page number editor acts like the close button, so Enter commits the
        /// entered page.
        /// </summary>
        private void numGoToPage_KeyPress(object sender, KeyPressEventArgs e) {
            if(e.KeyChar == (Char)Keys.Return) {
                btnCloseGoToPage_Click(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Return in the page-length editor acts like the close button, so Enter commits the page
        /// size.
        /// </summary>
        private void numPageLen_KeyPress(object sender, KeyPressEventArgs e) {
            if(e.KeyChar == (Char)Keys.Return) {
                btnClosePagingSetup_Click(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Read-only editors ignore the click. Each entered code goes through AddCodeInProduct, and
        /// only codes whose returned object is in the New save state are counted, so a code that
        /// yields an object in any other state adds nothing to the count.
        /// </summary>
        private void tsBtnAddLicenceCodes_Click(object sender, EventArgs e) {
            if(ReadOnly)
                return;

            FormAddLicenceCodes frm = new FormAddLicenceCodes();
            if(frm.ShowDialog() == DialogResult.OK) {
                Int32 addedCodeCount = 0;
                foreach(String code in frm.Codes) {
                    CodeInProduct codeInProduct = ActualItemObject.AddCodeInProduct(code);
                    Boolean isNew = codeInProduct.GetTotalSaveState() == EnumSaveState.New;
                    if(isNew)
                        addedCodeCount++;
                }

                String caption = getText("captionAddingLicenceCodes");
                String msg;
                // Picks the message from the counts: 5 entered and 5 new gives the all-added text
                // with 5; 5 entered and 3 new gives the partial text with 3 and 5; 0 new gives the
                // none-added text.
                if(addedCodeCount > 0 && addedCodeCount == frm.Codes.Length)
                    msg = String.Format(getText("msgAddedAllNewLicenceCodes"), addedCodeCount);
                else if(addedCodeCount > 0 && addedCodeCount < frm.Codes.Length)
                    msg = String.Format(getText("msgAddedNewLicenceCodes"), addedCodeCount, frm.Codes.Length);
                else
                    msg = getText("msgNoNewLicenceCodesAdded");

                // DataChanged and the unsent-codes view run only when at least one new code was
                // counted.
                if(addedCodeCount > 0) {
                    DataChanged();
                    showUnsentLicenceCodes();
                }

                StandardHTMLDialog.Show(caption, msg, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void tsTBSearchForLicenceCode_TextChanged(object sender, EventArgs e)
        {
            // Text is trimmed first, so a search box holding only spaces counts as empty and
            // leaves the select button enabled.
            String str = tsTBSearchForLicenceCode.Text.Trim();
            if(!String.IsNullOrEmpty(str))    //Pri prohledavani nemuze nastavit zadny filtr, pretoze by ho zmenil
                tsBtnSelectCodes.Enabled = false;
            else
                tsBtnSelectCodes.Enabled = true;
        }

        private void tsBtnLicenceCodesSetting_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Builds one settings entry per language from GetLanguages, keyed by language code;
        /// Dictionary.Add throws if two languages share a code.
        /// </summary>
        Dictionary<string, AddPdfTextsWithSetting> getLicenceCodesPDFSettingsByLang()
        {
            Dictionary<string, AddPdfTextsWithSetting> dict = new Dictionary<string, AddPdfTextsWithSetting>();
            LanguageCollection languages = Infrastructure.BusinessCore.GetLanguages();
            for(int i = 0; i < languages.Count; i++) {
                Language language = languages[i];
                AddPdfTextsWithSetting addPdfTextsWithSetting = getAddPdfTextsWithSettingForLang(language.Code);
                dict.Add(language.Code, addPdfTextsWithSetting);
            }
            return dict;
        }

        /// <summary>
        /// Reads texts stored as "LicenceCodes.Text_" + language code + "-" + suffix, each paired
        /// with a setting under "LicenceCodes.TextSetting_" with the same suffix; for language
        /// "en", "LicenceCodes.Text_en-2" pairs with "LicenceCodes.TextSetting_en-2".
        /// </summary>
        AddPdfTextsWithSetting getAddPdfTextsWithSettingForLang(string langCode)
        {
            AddPdfTextsWithSetting result = new AddPdfTextsWithSetting();
            string addPdfTextKeyBase = "LicenceCodes.Text_" + langCode + "-";
            string addPdfTextSettingKeyBase = "LicenceCodes.TextSetting_" + langCode + "-";
            foreach(var allAttr in ActualItemObject.AllAttrs.Keys)
            {
                if(allAttr.StartsWith(addPdfTextKeyBase)) {
                    string attrValue = ActualItemObject.GetAttr(allAttr);
                    // Texts with an empty value are skipped together with their setting.
                    if(!String.IsNullOrEmpty(attrValue)) {
                        string index = allAttr.Substring(addPdfTextKeyBase.Length);
                        string[] textsLines = attrValue.Replace("\r\n", "\n").Split('|', '\r', '\n');
                        string addPdfTextSettingKey = addPdfTextSettingKeyBase + index;
                        string attrValueForSetting = ActualItemObject.GetAttr(addPdfTextSettingKey);
                        var addPdfTextSetting = new AddPdfTextSetting(attrValueForSetting);
                        // Entries are added in the order AllAttrs.Keys enumerates, with the raw
                        // stored text and the setting parsed from its paired attribute.
                        result.Add(attrValue, addPdfTextSetting);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Replaces all stored PDF texts: it first collects every existing Text_ and TextSetting_
        /// key for all languages, then writes the dictionary, then removes each collected key that
        /// was not rewritten. With en-1..en-3 stored and two texts returned, en-1 and en-2 are
        /// overwritten and the en-3 pair is removed; an empty dictionary removes them all.
        /// </summary>
        void SaveAddPdfTextsWithSetting(Dictionary<string, AddPdfTextsWithSetting> dict)
        {
            const string addPdfTextKeyBase = "LicenceCodes.Text_";
            const string addPdfTextSettingKeyBase = "LicenceCodes.TextSetting_";
            //Seznam jiz existujicich nastaveni popisku
            List<string> allAttrsInDB = new List<string>();
            foreach(var allAttr in ActualItemObject.AllAttrs.Keys) {
                if(allAttr.StartsWith(addPdfTextKeyBase) || allAttr.StartsWith(addPdfTextSettingKeyBase))
                    allAttrsInDB.Add(allAttr);
            }
            //Ulozeni nastaveni popisku podle jazyku
            List<string> allKeys = new List<string>();
            foreach(var lang in dict.Keys) {
                saveAddPdfTextsWithSettingForLang(lang, dict[lang], allKeys);
            }

            // Lookup is case-insensitive, so a stored key differing from a rewritten key only in
            // letter case is kept rather than removed.
            Dictionary<string, bool> allKeysDict = new Dictionary<string, bool>(StringComparer.CurrentCultureIgnoreCase);
            foreach(var key in allKeys) {
                if(!allKeysDict.ContainsKey(key))
                    allKeysDict.Add(key, true);
            }

            //Smazani nastaveni popisku, ktera uz nejsou zpetne pouzita
            foreach(var key in allAttrsInDB) {
                if(!allKeysDict.ContainsKey(key))
                    ActualItemObject.RemoveMerchantAttr(key);
            }
        }

        /// <summary>
        /// Writes the entries numbered from 1 in list order, so gaps in stored suffixes close up on
        /// save. Text lines are joined with "|". Both names are appended to allKeys so the caller
        /// does not remove them.
        /// </summary>
        void saveAddPdfTextsWithSettingForLang(string langCode, AddPdfTextsWithSetting textsWithSetting, List<string> allKeys)
        {
            string addPdfTextKeyBase = "LicenceCodes.Text_" + langCode + "-";
            string addPdfTextSettingKeyBase = "LicenceCodes.TextSetting_" + langCode + "-";
            for(int i = 0; i < textsWithSetting.Count; i++) {
                Tuple<string[], AddPdfTextSetting> tuple = textsWithSetting[i];
                var strs = tuple.Item1;
                var setting = tuple.Item2;
                string index = (i + 1).ToString();
                string attrName = addPdfTextKeyBase + index;
                string attrNameForSetting = addPdfTextSettingKeyBase + index;
                ActualItemObject.SetMerchantAttr(attrName, string.Join("|", strs));
                ActualItemObject.SetMerchantAttr(attrNameForSetting, setting.ToString());
                allKeys.Add(attrName);
                allKeys.Add(attrNameForSetting);
            }
        }

        private void tsSendCodeAsPDFAttachment_Click(object sender, EventArgs e)
        {
            setupPDFAttachment();
        }

        private void setupPDFAttachment()
        {
            FormLicenceCodesSetting frm = new FormLicenceCodesSetting();
            frm.ReadOnly = this.ReadOnly;
            // If the product has no document URL reference yet, one is created so the
            // dialog has an object to edit, then taken straight back out of the collection; it is
            // re-added only when the dialog is confirmed, so cancelling leaves the product's
            // references unchanged.
            URLReference urlReference = ActualItemObject.AllUrlReferences.FindFirstUrlReference(URLReference.EnumUrlReferenceType.DOCUMENT);
            bool isNewUrlReference = false;
            if(urlReference == null) {
                urlReference = ActualItemObject.ISObject.AddNewUrlReference();
                urlReference.ReferenceType = (short)URLReference.EnumUrlReferenceType.DOCUMENT;
                urlReference.LangInDependent = false;

                int index = ActualItemObject.ISObject.UrlReferences.IndexOf(urlReference);
                ActualItemObject.ISObject.UrlReferences.RemoveItem(index);
                isNewUrlReference = true;
            }

            // The stored flag means custom, so it is inverted into standard; when both attributes
            // are absent the dialog starts in non-HTML mode with the standard template.
            bool pdfByHtml = ActualItemObject.GetBoolAttr("LicenceCodes.PdfByHtmlTemplate", false);
            bool isStandardHtmlTemplate = !ActualItemObject.GetBoolAttr("LicenceCodes.PdfCustomHtmlTemplate", false);
            frm.SetupFiles(urlReference, pdfByHtml, isStandardHtmlTemplate);

            // Current per-language texts, the product and the stored page size are handed to the
            // dialog before it is shown.
            frm.PDFSettingsByLang = getLicenceCodesPDFSettingsByLang();
            frm.Product = ActualItemObject;
            frm.PageSize = ActualItemObject.GetAttr("LicenceCodes.PdfPageSize");

            // The dialog can be opened read-only, but nothing is stored then, not even the new URL
            // reference.
            if(frm.ShowDialog() == DialogResult.OK) {
                if(ReadOnly)
                    return;

                // The reference removed before showing the dialog is put back only now, after
                // confirmation.
                if(isNewUrlReference) {
                    ActualItemObject.ISObject.UrlReferences.Add(urlReference);
                }

                // In HTML template mode the per-language texts are cleared, so the save below
                // removes every stored text attribute.
                if(frm.IsHtmlTemplate) {
                    frm.PDFSettingsByLang.Clear();
                }
                SaveAddPdfTextsWithSetting(frm.PDFSettingsByLang);

                ActualItemObject.SetMerchantAttr("LicenceCodes.PdfByHtmlTemplate", frm.IsHtmlTemplate);
                // Page size, template address and custom flag are written only in HTML mode; in
                // text mode their earlier values stay stored while PdfByHtmlTemplate is set to
                // false.
                if(frm.IsHtmlTemplate) {
                    ActualItemObject.SetMerchantAttr("LicenceCodes.PdfPageSize", frm.PageSize);
                    ActualItemObject.SetMerchantAttr("LicenceCodes.PdfHtmlTemplate", urlReference.URLAddress);
                    ActualItemObject.SetMerchantAttr("LicenceCodes.PdfCustomHtmlTemplate", !frm.IsStandardHtmlTemplate);
                }

                // Confirming the dialog always switches sending to PDF, keeps the two menu checks
                // exclusive and marks the product changed.
                tsSendCodeInBody.Checked = false;
                tsSendCodeAsPDFAttachment.Checked = true;
                ActualItemObject.SetMerchantAttr("LicenceCodes.SendAsPdf", true);
                DataChanged();
            }
        }

        /// <summary>
        /// Read-only editors ignore the click; otherwise the two menu checks swap and the PDF flag
        /// is stored as false.
        /// </summary>
        private void tsSendCodeInBody_Click(object sender, EventArgs e) {
            if(ReadOnly)
                return;

            tsSendCodeInBody.Checked = true;
            tsSendCodeAsPDFAttachment.Checked = false;
            ActualItemObject.SetMerchantAttr("LicenceCodes.SendAsPdf", false);
        }

        #region Jednotky obsahu

        /// <summary>
        /// The combo is filled lazily on the first open only.
        /// </summary>
        private void btnContentUnit_Click(object sender, EventArgs e) {
            PKPopup p = new PKPopup(panelContentDetails);
            if(cbContentAmountInUnit.Items.Count == 0) {
                fillComboContentAmountInUnit();
            }
            // Lock and unlock are paired with try/finally so the lock is released even if the unit
            // lookup throws; an empty unit name gives a null selection.
            lockEvents();
            try {
                cbContentAmountInUnit.SelectedItem = getContentAmountUnitByName(ActualItemObject.ContentAmountInUnit);
            }
            finally {
                unlockEvents();
            }
            p.AutoClose = true;
            p.DropShadowEnabled = true;
            // The popup is kept in _popup after AutoClose and the shadow are set.
            _popup = p;
            p.Show(leMernaJednotka, new Point(-5, 0));
        }

        /// <summary>
        /// The combo and the allowed symbol list are built from the same six enum types in the same
        /// order, so the amount editor accepts exactly the unit names offered in the combo.
        /// </summary>
        private void fillComboContentAmountInUnit() {
            cbContentAmountInUnit.BeginUpdate();
            try {
                addUnitsInCombo(cbContentAmountInUnit, typeof(MeasurementUnitConverter.WeightUnitEnum));
                addUnitsInCombo(cbContentAmountInUnit, typeof(MeasurementUnitConverter.VolumeLTUnitEnum));
                addUnitsInCombo(cbContentAmountInUnit, typeof(MeasurementUnitConverter.LengthUnitEnum));
                addUnitsInCombo(cbContentAmountInUnit, typeof(MeasurementUnitConverter.AreaUnitEnum));
                addUnitsInCombo(cbContentAmountInUnit, typeof(MeasurementUnitConverter.VolumeM3UnitEnum));
                addUnitsInCombo(cbContentAmountInUnit, typeof(MeasurementUnitConverter.PiecesUnitEnum));
            }
            finally {
                cbContentAmountInUnit.EndUpdate();
            }
            List<Enum> items = new List<Enum>();
            addUnitsInList(items, typeof(MeasurementUnitConverter.WeightUnitEnum));
            addUnitsInList(items, typeof(MeasurementUnitConverter.VolumeLTUnitEnum));
            addUnitsInList(items, typeof(MeasurementUnitConverter.LengthUnitEnum));
            addUnitsInList(items, typeof(MeasurementUnitConverter.AreaUnitEnum));
            addUnitsInList(items, typeof(MeasurementUnitConverter.VolumeM3UnitEnum));
            addUnitsInList(items, typeof(MeasurementUnitConverter.PiecesUnitEnum));
            //Nastavi povolene jednotky v celkove obsahu
            leContentAmount.AllowedCurrencySymbols = items.ConvertAll<string>(item => item.ToString());
        }

        /// <summary>
        /// Rebuilds the target-unit combo for the family of the given unit, with a fixed first
        /// entry at index 0. It tries to reselect the previous item when it belonged to the same
        /// family, and restores index 0 if that was selected before.
        /// </summary>
        private void fillComboUseContentUnit(Object unit) {
            Boolean selectFirst = false;
            cbUseContentUnit.BeginUpdate();
            lockEvents();
            try {
                // Selection is captured before Items.Clear, which discards it.
                Boolean automaticUnitFirstItem = cbUseContentUnit.SelectedIndex == 0;
                ContentUnitWithAmount currentUnit = cbUseContentUnit.SelectedItem as ContentUnitWithAmount;
                cbUseContentUnit.Items.Clear();
                cbUseContentUnit.Items.Add("– Automaticky —");

                // A unit name string is converted to its enum value so the type checks below can
                // match it.
                if(unit is String) {
                    unit = MeasurementUnitConverter.ToUnit(unit.ToString());
                }

                // Weight offers kg, 100 g, 10 g, g, 100 dag, 10 dag, dag, t, 100 kg and 10 kg; a
                // unit of no listed family leaves only the first entry.
                if(unit is MeasurementUnitConverter.WeightUnitEnum) {
                    var sourceUnit = (MeasurementUnitConverter.WeightUnitEnum)unit;
                    cbUseContentUnit.Items.Add(new ContentUnitWithAmount { Unit = MeasurementUnitConverter.WeightUnitEnum.kg });
                    cbUseContentUnit.Items.Add(new ContentUnitWithAmount { Amount = 100, Unit = MeasurementUnitConverter.WeightUnitEnum.g });
                    cbUseContentUnit.Items.Add(new ContentUnitWithAmount { Amount = 10, Unit = MeasurementUnitConverter.WeightUnitEnum.g });
                    cbUseContentUnit.Items.Add(new ContentUnitWithAmount { Unit = MeasurementUnitConverter.WeightUnitEnum.g });
                    cbUseContentUnit.Items.Add(new ContentUnitWithAmount { Amount = 100, Unit = MeasurementUnitConverter.WeightUnitEnum.dag });
                    cbUseContentUnit.Items.Add(new ContentUnitWithAmount { Amount = 10, Unit = MeasurementUnitConverter.WeightUnitEnum.dag });
                    cbUseContentUnit.Items.Add(new ContentUnitWithAmount { Unit = MeasurementUnitConverter.WeightUnitEnum.dag });
                    cbUseContentUnit.Items.Add(new ContentUnitWithAmount { Unit = MeasurementUnitConverter.WeightUnitEnum.t });
                    cbUseContentUnit.Items.Add(new ContentUnitWithAmount { Amount = 100, Unit = MeasurementUnitConverter.WeightUnitEnum.kg });
                    cbUseContentUnit.Items.Add(new ContentUnitWithAmount { Amount = 10, Unit = MeasurementUnitConverter.WeightUnitEnum.kg });
                    if(currentUnit != null && currentUnit.Unit is MeasurementUnitConverter.WeightUnitEnum) {
                        cbUseContentUnit.SelectedItem = currentUnit;
                    }
                }
                else if(unit is MeasurementUnitConverter.VolumeLTUnitEnum) {
                    var sourceUnit = (MeasurementUnitConverter.VolumeLTUnitEnum)unit;
                    cbUseContentUnit.Items.Add(new ContentUnitWithAmount { Unit = MeasurementUnitConverter.VolumeLTUnitEnum.l });
                    cbUseContentUnit.Items.Add(new ContentUnitWithAmount { Amount = 100, Unit = MeasurementUnitConverter.VolumeLTUnitEnum.ml });
                    cbUseContentUnit.Items.Add(new ContentUnitWithAmount { Amount = 10, Unit = MeasurementUnitConverter.VolumeLTUnitEnum.ml });
                    cbUseContentUnit.Items.Add(new ContentUnitWithAmount { Unit = MeasurementUnitConverter.VolumeLTUnitEnum.ml });
                    if(currentUnit != null && currentUnit.Unit is MeasurementUnitConverter.VolumeLTUnitEnum)
                        cbUseContentUnit.SelectedItem = currentUnit;
                }
                else if(unit is MeasurementUnitConverter.VolumeM3UnitEnum) {
                    var sourceUnit = (MeasurementUnitConverter.VolumeM3UnitEnum)unit;
                    cbUseContentUnit.Items.Add(new ContentUnitWithAmount { Unit = MeasurementUnitConverter.VolumeM3UnitEnum.m3 });
                    cbUseContentUnit.Items.Add(new ContentUnitWithAmount { Amount = 1000, Unit = MeasurementUnitConverter.VolumeM3UnitEnum.l });
                    cbUseContentUnit.Items.Add(new ContentUnitWithAmount { Amount = 100, Unit = MeasurementUnitConverter.VolumeM3UnitEnum.l });
                    cbUseContentUnit.Items.Add(new ContentUnitWithAmount { Unit = MeasurementUnitConverter.VolumeM3UnitEnum.l });
                    cbUseContentUnit.Items.Add(new ContentUnitWithAmount { Unit = MeasurementUnitConverter.VolumeM3UnitEnum.ml });
                    if(currentUnit != null && currentUnit.Unit is MeasurementUnitConverter.VolumeM3UnitEnum)
                        cbUseContentUnit.SelectedItem = currentUnit;
                }
                else if(unit is MeasurementUnitConverter.LengthUnitEnum) {
                    var sourceUnit = (MeasurementUnitConverter.LengthUnitEnum)unit;
                    cbUseContentUnit.Items.Add(new ContentUnitWithAmount { Unit = MeasurementUnitConverter.LengthUnitEnum.m });
                    cbUseContentUnit.Items.Add(new ContentUnitWithAmount { Amount = 10, Unit = MeasurementUnitConverter.LengthUnitEnum.cm });
                    cbUseContentUnit.Items.Add(new ContentUnitWithAmount { Unit = MeasurementUnitConverter.LengthUnitEnum.cm });
                    cbUseContentUnit.Items.Add(new ContentUnitWithAmount { Unit = MeasurementUnitConverter.LengthUnitEnum.mm });
                    cbUseContentUnit.Items.Add(new ContentUnitWithAmount { Amount = 100, Unit = MeasurementUnitConverter.LengthUnitEnum.m });
                    cbUseContentUnit.Items.Add(new ContentUnitWithAmount { Amount = 10, Unit = MeasurementUnitConverter.LengthUnitEnum.m });
                    cbUseContentUnit.Items.Add(new ContentUnitWithAmount { Unit = MeasurementUnitConverter.LengthUnitEnum.km });
                    if(currentUnit != null && currentUnit.Unit is MeasurementUnitConverter.LengthUnitEnum)
                        cbUseContentUnit.SelectedItem = currentUnit;
                }
                else if(unit is MeasurementUnitConverter.AreaUnitEnum) {
                    var sourceUnit = (MeasurementUnitConverter.AreaUnitEnum)unit;
                    // Area entries mix bare enum values with ContentUnitWithAmount items; only the
                    // latter pass the as-cast at the top on the next rebuild.
                    cbUseContentUnit.Items.Add((MeasurementUnitConverter.AreaUnitEnum)MeasurementUnitConverter.AreaUnitEnum.m2);
                    cbUseContentUnit.Items.Add(new ContentUnitWithAmount { Amount = 100, Unit = MeasurementUnitConverter.AreaUnitEnum.dm2 });
                    cbUseContentUnit.Items.Add((MeasurementUnitConverter.AreaUnitEnum)MeasurementUnitConverter.AreaUnitEnum.dm2);
                    cbUseContentUnit.Items.Add(new ContentUnitWithAmount { Amount = 100, Unit = MeasurementUnitConverter.AreaUnitEnum.cm2 });
                    cbUseContentUnit.Items.Add((MeasurementUnitConverter.AreaUnitEnum)MeasurementUnitConverter.AreaUnitEnum.cm2);
                    if(currentUnit != null && currentUnit.Unit is MeasurementUnitConverter.AreaUnitEnum)
                        cbUseContentUnit.SelectedItem = currentUnit;
                }
                else if(unit is MeasurementUnitConverter.PiecesUnitEnum) {
                    var sourceUnit = (MeasurementUnitConverter.PiecesUnitEnum)unit;
                    // Pieces offer a single bare enum entry.
                    cbUseContentUnit.Items.Add((MeasurementUnitConverter.PiecesUnitEnum)MeasurementUnitConverter.PiecesUnitEnum.ks);
                    if(currentUnit != null && currentUnit.Unit is MeasurementUnitConverter.PiecesUnitEnum)
                        cbUseContentUnit.SelectedItem = currentUnit;
                }

                // If index 0 was selected before, it is selected again regardless of any
                // reselection above.
                if(automaticUnitFirstItem)
                    cbUseContentUnit.SelectedIndex = 0;
                else
                    selectFirst = currentUnit != null && cbUseContentUnit.SelectedItem == null;
            }
            finally {
                cbUseContentUnit.EndUpdate();
                unlockEvents();
                // Runs after unlockEvents, so this fallback to index 0 is not covered by the event
                // lock.
                if(cbUseContentUnit.SelectedIndex == -1)
                    cbUseContentUnit.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Null or empty names give null; anything else goes to MeasurementUnitConverter.ToUnit.
        /// </summary>
        private object getContentAmountUnitByName(string unitName) {
            if(string.IsNullOrEmpty(unitName))
                return null;
            return MeasurementUnitConverter.ToUnit(unitName);
        }

        /// <summary>
        /// Values are added in the order Enum.GetValues returns them, sorted by underlying value.
        /// </summary>
        private void addUnitsInCombo(ComboBox combo, Type unitsEnum) {
            Array array = Enum.GetValues(unitsEnum);
            foreach(var item in array)
                combo.Items.Add(item);
        }

        /// <summary>
        /// Same values and order as addUnitsInCombo, collected as Enum for the allowed symbol list.
        /// </summary>
        private void addUnitsInList(List<Enum> items, Type unitsEnum) {
            Array array = Enum.GetValues(unitsEnum);
            foreach(Enum item in array)
                items.Add(item);
        }
        #endregion
    }
}
