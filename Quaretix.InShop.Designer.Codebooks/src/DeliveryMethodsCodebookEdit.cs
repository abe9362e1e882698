/*
 * Edits a delivery method item in a WinForms control. It covers per-language names, the
 * forbidden-country checklist, the postage VAT rate, and postage and packing price intervals shown
 * in grids. Handlers write straight into ActualItemObject, set dataChanged and call
 * masterEditForm.DataChanged() unless events are locked. Each handler catches its own exceptions
 * and logs them through ProtocolSender rather than letting them reach the form. Postage intervals
 * form a chain that starts at 0, in which each row's Minimum equals the previous Maximum and the
 * last row is open-ended at double.MaxValue. CalculateIntervals restores that chain after adds,
 * removes and edits, and ShowPostageIntervals then redraws the grid.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Modules;
using System.Drawing;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.GUI;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Codebooks
{
	public partial class DeliveryMethodsCodebookEdit : UserControl, IMasterEditControl
	{
		/// <summary>
		/// Marker for a price or limit that has not been entered: int.MinValue stored as a double
		/// and compared with ==. FormatPrice shows it as Unknown, and an empty price cell is parsed
		/// to it, so the exact value must stay the same everywhere.
		/// </summary>
		private const double UnsetPrice = int.MinValue;

		/// <summary>
		/// Trims leName and stores it as the name on the language attribute selected in
		/// tbLangAttrs. It does nothing when no item is loaded or that language has no attribute,
		/// and its body matches leName_Leave.
		/// </summary>
		void LangAttrTextBoxLeave(object sender, EventArgs e)
		{
			try
			{
				if (actualItem == null) return;
				leName.Text = leName.Text.Trim();
				LanguageAttrs langAttr = (LanguageAttrs)tbLangAttrs.GetLanguageAttribute(ActualItemObject.LanguageAttrs, tbLangAttrs.GetSelectedLanguageID());
				if (langAttr != null) langAttr.Name = leName.Text;
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, infrastructure);
			}
		}

		private void tbLangAttrs_OnDeleteLanguageClicked(object sender, EventArgs e)
		{
			try
			{
				// Saves the name being typed before any language is removed, so the text goes to
				// the attribute it was typed for.
				LangAttrTextBoxLeave(sender, e);
				// -1 means no language is selected, so there is nothing to remove.
				if (tbLangAttrs.GetSelectedLanguageID() == -1) return;
				if (StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(LanguageEnum.RemoveLanguageCaption), string.Format(infrastructure.LanguageManager.GetString(LanguageEnum.RemoveLanguageText),
					((LanguageAttrs)tbLangAttrs.GetLanguageAttribute(ActualItemObject.LanguageAttrs, tbLangAttrs.GetSelectedLanguageID())).Language.Name), MessageBoxButtons.YesNo, MessageBoxIcon.Question, infrastructure.LanguageManager) == DialogResult.Yes)
				{
					// The combo's selected index is used directly as the index into LanguageAttrs,
					// so both must list languages in the same order.
					int index = tbLangAttrs.ComboBoxSelectedIndex;
					ActualItemObject.LanguageAttrs.Remove(index);
					tbLangAttrs.RefreshLanguages(ActualItemObject.LanguageAttrs);
					// Selects the first remaining attribute; if none remain, indexing [0] throws
					// and the exception is logged.
					tbLangAttrs.SelectLanguage(ActualItemObject.LanguageAttrs[0].IDLanguage);
					UpdateGUIData();
					leName.Focus();
				}
				// Runs whether or not the user confirmed the removal.
				this.TextBoxTextChanged(sender, e);
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, infrastructure);
			}
		}

		/// <summary>
		/// Removes language attributes whose language ID is not in the business core's language
		/// list. It scans backwards so Remove(i) only shifts entries already checked.
		/// </summary>
		private void DeleteDeletedLanguages()
		{
			try
			{
				LanguageCollection languages = infrastructure.BusinessCore.GetLanguages();
				for (int i = ActualItemObject.LanguageAttrs.Count - 1; i >= 0; i--)
				{
					bool found = false;
					for (int j = 0; j <= languages.Count - 1; j++)
						if (languages[j].IDLanguage == ActualItemObject.LanguageAttrs[i].Language.IDLanguage)
						{
							found = true;
							break;
						}
					if (!found) ActualItemObject.LanguageAttrs.Remove(i);
				}
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, infrastructure);
			}
		}

		/// <summary>
		/// Displays each country by Name; if reading Name throws, ISObject.TextID is shown instead,
		/// and a failure in that fallback is logged by the outer catch.
		/// </summary>
		private void lbCountries_Format(object sender, ListControlConvertEventArgs e)
		{
			try
			{
				try
				{
					e.Value = ((Country)e.ListItem).Name;
				}
				catch
				{
					e.Value = ((Country)e.ListItem).ISObject.TextID;
				}
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, infrastructure);
			}
		}

		/// <summary>
		/// ItemCheck fires before the box changes, so e.NewValue is the state being applied:
		/// unchecked adds the country to the forbidden list, checked removes it. While events are
		/// locked the change is not recorded on the item.
		/// </summary>
		private void lbCountries_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			try
			{
				if (!IsEventsLocked())
				{
					if (e.NewValue == CheckState.Unchecked)
					{
						ActualItemObject.AddForbiddenCountry(lbCountries.Items[e.Index] as Country);
					}
					else
					{
						ActualItemObject.RemoveForbiddenCountry(lbCountries.Items[e.Index] as Country);
					}
					dataChanged = true;
					masterEditForm.DataChanged();
				}
			}
			catch (Exception exc)
			{
				// Adds the item name and the country text to the log entry.
				ProtocolSender.Instance.LogException(exc, infrastructure,
					" ActualItemObject.Name = " + ActualItemObject.Name +
					",\n lbCountries.Items[e.Index].ToString() = " + lbCountries.Items[e.Index].ToString() +
					",\n (lbCountries.Items[e.Index] as Country).Name = " + (lbCountries.Items[e.Index] as Country).Name);
			}
		}

		private void leName_Leave(object sender, EventArgs e)
		{
			try
			{
				if (actualItem == null) return;
				leName.Text = leName.Text.Trim();
				LanguageAttrs langAttr = (LanguageAttrs)tbLangAttrs.GetLanguageAttribute(ActualItemObject.LanguageAttrs, tbLangAttrs.GetSelectedLanguageID());
				if (langAttr != null) langAttr.Name = leName.Text;
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, infrastructure);
			}
		}

		/// <summary>
		/// Index 0 means a single lump price: only the lump tab is shown and intervals are turned
		/// off. Any other index shows the interval tab. The IndexOf checks stop a page from being
		/// added twice.
		/// </summary>
		private void cbPostageIntervalsBy_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				if (cbPostageIntervalsBy.SelectedIndex == 0)
				{
					tcPostage.TabPages.Remove(tpPostageInterval);
					if (tcPostage.TabPages.IndexOf(tpPostageLump) == -1) tcPostage.TabPages.Add(tpPostageLump);
					ActualItemObject.AlwaysUsePostageLumpPrice = true;
				}
				else
				{
					tcPostage.TabPages.Remove(tpPostageLump);
					ShowPostageIntervalsBy();
					if (tcPostage.TabPages.IndexOf(tpPostageInterval) == -1) tcPostage.TabPages.Add(tpPostageInterval);
					ActualItemObject.AlwaysUsePostageLumpPrice = false;
				}
				// dataChanged is set even while events are locked; only the form notification is
				// suppressed.
				tcPostage.SelectedIndex = 0;
				dataChanged = true;
				if (!IsEventsLocked()) masterEditForm.DataChanged();
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, infrastructure);
			}
		}

		/// <summary>
		/// Opens the VAT rate codebook; anything other than exactly one selected rate leaves the
		/// item unchanged.
		/// </summary>
		private void btnPackageVAT_Click(object sender, EventArgs e)
		{
			try
			{
				List<BaseBusinessObject> objs = CodebookHelper.ShowCodebookForSelection(false, new VATRatesCodebook(), infrastructure);
				if (objs.Count == 1)
				{
					ActualItemObject.PostageVATRate = (VATRate)objs[0];
					// Both postage VAT boxes display the same rate description.
					tbPostageVAT.Text = tbPostageVAT2.Text = ActualItemObject.PostageVATRate.Description;
					dataChanged = true;
					if (!IsEventsLocked()) masterEditForm.DataChanged();
				}
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, infrastructure);
			}
		}

		/// <summary>
		/// Turns the postage into a single lump price. More than one interval is cleared down to
		/// none. An empty list then gets a new interval from 0 to double.MaxValue, and a single
		/// interval is reused. Example: three intervals are cleared, then one new interval from 0
		/// to double.MaxValue is created.
		/// </summary>
		private void cePostageLumpPrice_Leave(object sender, EventArgs e)
		{
			try
			{
				if (actualItem == null) return;
				PostageInterval interval = null;
				if (ActualItemObject.PostageIntervals.Count > 1) ActualItemObject.PostageIntervals.ClearItems();
				if (ActualItemObject.PostageIntervals.Count == 0)
					interval = ActualItemObject.AddNewPostageInterval(0, double.MaxValue);
				else if (ActualItemObject.PostageIntervals.Count == 1)
					interval = ActualItemObject.PostageIntervals[0];
				interval.AlwaysUseLumpPrice = true;
				interval.DefaultPrice = cePostageLumpPrice.Value;
				interval.DefaultPriceWithVAT = cePostageLumpPriceVAT.Value;
				// Drops weight sub-intervals and per-country lump prices, so only the default lump
				// prices apply.
				interval.WeightIntervals.ClearItems();
				interval.PostageIntervalLumpPriceToCountries.ClearItems();
				ActualItemObject.AlwaysUsePostageLumpPrice = true;
				dataChanged = true;
				if (!IsEventsLocked()) masterEditForm.DataChanged();
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, infrastructure);
			}
		}

		private void cbPostageIntervalsType_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				// The combo position is cast directly to EnumDeliveryInterval, so the combo items
				// must follow the enum order.
				EnumDeliveryInterval dInterval = (EnumDeliveryInterval)cbPostageIntervalsType.SelectedIndex;
				bool disableIntervals = dInterval == EnumDeliveryInterval.byItemQuantity || dInterval == EnumDeliveryInterval.byParcelWeigth || dInterval == EnumDeliveryInterval.byParcelSum || dInterval == EnumDeliveryInterval.byMaxParcelDimension;
				// For types outside the four listed, every postage interval with more than one
				// weight sub-interval has them all cleared.
				if (!disableIntervals)
				{
					for (int i = 0; i <= ActualItemObject.PostageIntervals.Count - 1; i++)
						if (ActualItemObject.PostageIntervals[i].WeightIntervals.Count > 1) ActualItemObject.PostageIntervals[i].WeightIntervals.ClearItems();
				}
				ActualItemObject.PostageIntervalsBy = (short)dInterval;
				if (!disableIntervals) btnSetPostagePriceForCountries.Text = infrastructure.LanguageManager.GetString(LanguageEnum.DefaultPostageForCountries);
				else
				{
					btnSetPostagePriceForCountries.Text = infrastructure.LanguageManager.GetString(LanguageEnum.DefaultPostageForIntervals);
				}
				ShowPostageIntervals();

				// Value 4 switches the maximum-size label to its ".Sum" text.
				if (ActualItemObject.PostageIntervalsBy == 4)
				{
					leIntervalMaxSize.LabelText = getText("leIntervalMaxSize.Sum");
				}
				else
				{
					leIntervalMaxSize.LabelText = getText("leIntervalMaxSize");
				}

				// The parcel checkbox is shown only when the item reports that parcel folding is
				// required.
				chkPostageByParcels2.Visible = ActualItemObject.IsParcelFoldingRequired();

				dataChanged = true;
				if (!IsEventsLocked()) masterEditForm.DataChanged();
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, infrastructure);
			}
		}

		/// <summary>
		/// Makes sure at least one interval exists: a new one runs from 0 to double.MaxValue with
		/// both prices unset. The grid's row count is then set to the interval count, so grid rows
		/// map one-to-one to PostageIntervals indexes.
		/// </summary>
		private void ShowPostageIntervals()
		{
			try
			{
				ulPostageIntervals.Text = string.Format(infrastructure.LanguageManager.GetString(LanguageEnum.IntervalsBy), cbPostageIntervalsType.Text);
				if (ActualItemObject.PostageIntervals.Count == 0)
				{
					PostageInterval ninterval = ActualItemObject.AddNewPostageInterval();
					ninterval.Maximum = double.MaxValue;
					ninterval.Minimum = 0;
					ninterval.DefaultPrice = UnsetPrice;
					ninterval.DefaultPriceWithVAT = UnsetPrice;
				}
				dgPostageIntervals.RowCount = ActualItemObject.PostageIntervals.Count;
				for (int i = 0; i <= ActualItemObject.PostageIntervals.Count - 1; i++)
				{
					// Column 1 is read-only on the last row, and that row's Maximum is forced to
					// double.MaxValue so the chain stays open-ended.
					dgPostageIntervals.Rows[i].Cells[1].ReadOnly = i == ActualItemObject.PostageIntervals.Count - 1;

					if (i == ActualItemObject.PostageIntervals.Count - 1)
					{
						ActualItemObject.PostageIntervals[i].Maximum = Double.MaxValue;
					}
				}
				// Refreshes the button states and the limits panel for the current selection.
				dgPostageIntervals_SelectionChanged(this, null);
				dgPostageIntervals.Invalidate();
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, infrastructure);
			}
		}

		/// <summary>
		/// Same as ShowPostageIntervals for packing, except the last row's Maximum is not reset
		/// here.
		/// </summary>
		private void ShowPackingIntervals()
		{
			try
			{
				ulPackingIntervalsBy.Text = string.Format(infrastructure.LanguageManager.GetString(LanguageEnum.PackingIntervalsBy), cbPackageIntervalsBy.Text);
				if (ActualItemObject.PackingIntervals.Count == 0)
				{
					PackingInterval ninterval = ActualItemObject.AddNewPackingInterval();
					ninterval.Maximum = double.MaxValue;
					ninterval.Minimum = 0;
					ninterval.LumpPrice = UnsetPrice;
					ninterval.LumpPriceWithVAT = UnsetPrice;
				}
				dgPackingIntervals.RowCount = ActualItemObject.PackingIntervals.Count;
				// The last packing row's column 1 is read-only.
				for (int i = 0; i <= ActualItemObject.PackingIntervals.Count - 1; i++) dgPackingIntervals.Rows[i].Cells[1].ReadOnly = i == ActualItemObject.PackingIntervals.Count - 1;
				dgPackingIntervals_SelectionChanged(this, null);
				dgPackingIntervals.Invalidate();
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, infrastructure);
			}
		}

		/// <summary>
		/// Unset values show the localized Unknown text. Whole numbers are formatted without
		/// decimals and others with two, followed by the unit. Example: 12.5 with "cm" gives "12.50
		/// cm" in a culture that uses '.' as the decimal point.
		/// </summary>
		private string FormatPrice(double value, string currencySymbol)
		{
			if (value == UnsetPrice) return infrastructure.LanguageManager.GetString(LanguageEnum.Unknown);
			else if (value - Math.Truncate(value) == 0)
				return string.Format("{0} {1}", value.ToString("#,##0."), currencySymbol);
			else
				return string.Format("{0} {1}", value.ToString("#,##0.00"), currencySymbol);
		}

		/// <summary>
		/// Picks the unit suffix from PostageIntervalsBy: 0 and 1 use localized unit strings, 2 and
		/// 3 the postage currency symbol, and 4 and 5 "cm". Any other value, or no item, gives an
		/// empty string.
		/// </summary>
		private string FormatWeight(double value)
		{
			try
			{
				if (ActualItemObject != null)
				{
					switch (ActualItemObject.PostageIntervalsBy)
					{
						case 0:
							return FormatPrice(value, infrastructure.LanguageManager.GetString(LanguageEnum.PackageTypeCurrency));
						case 1:
							return FormatPrice(value, infrastructure.LanguageManager.GetString(LanguageEnum.ItemsCountCurrency));
						case 2:
							return FormatPrice(value, this.PostageCurrencySymbol);
						case 3:
							return FormatPrice(value, this.PostageCurrencySymbol);
						case 4:
						case 5:
							return FormatPrice(value, "cm");
					}
				}
				else
					ProtocolSender.Instance.LogEvent("ActualItemObject = null in DeliveryMethodsCodebookEdit > private string FormatWeight(double value)", infrastructure);
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, infrastructure);
			}
			return string.Empty;
		}

		/// <summary>
		/// Same as FormatWeight but keyed on PackingIntervalsBy and covering only values 0 to 3.
		/// </summary>
		private string FormatPackingWeight(double value)
		{
			try
			{
				if (ActualItemObject != null)
				{
					switch (ActualItemObject.PackingIntervalsBy)
					{
						case 0:
							return FormatPrice(value, infrastructure.LanguageManager.GetString(LanguageEnum.PackageTypeCurrency));
						case 1:
							return FormatPrice(value, infrastructure.LanguageManager.GetString(LanguageEnum.ItemsCountCurrency));
						case 2:
							return FormatPrice(value, this.PackingCurrencySymbol);
						case 3:
							return FormatPrice(value, this.PackingCurrencySymbol);
					}
				}
				else
					ProtocolSender.Instance.LogEvent("ActualItemObject = null in DeliveryMethodsCodebookEdit > private string FormatPackingWeight(double value)", infrastructure);
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, infrastructure);
			}
			return string.Empty;
		}

		/// <summary>
		/// Inserts a one-unit interval just before the open-ended last row, starting at the Maximum
		/// of the row currently second from last. Example: [0,5) and [5,Max) become [0,5), [5,6)
		/// and [5,Max), and CalculateIntervals then moves the last Minimum to 6. With a single
		/// interval, min stays 0.
		/// </summary>
		private void btnAddPostageInterval_Click(object sender, EventArgs e)
		{
			try
			{
				double min = 0;
				if (ActualItemObject.PostageIntervals.Count > 1) min = ActualItemObject.PostageIntervals[ActualItemObject.PostageIntervals.Count - 2].Maximum;
				PostageInterval ninterval = ActualItemObject.CreateNewPostageInterval();
				ninterval.Minimum = min;
				ninterval.Maximum = min + 1;
				ninterval.DefaultPrice = UnsetPrice;
				ninterval.DefaultPriceWithVAT = UnsetPrice;
				ActualItemObject.PostageIntervals.Insert(ninterval, ActualItemObject.PostageIntervals.Count - 1);
				CalculateIntervals();
				ShowPostageIntervals();
				dataChanged = true;
				if (!IsEventsLocked()) masterEditForm.DataChanged();
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, infrastructure);
			}
		}

		/// <summary>
		/// Colours the cell being edited with the system info colours until CellEndEdit restores
		/// them.
		/// </summary>
		private void dgPostageIntervals_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{
			try
			{
				e.Cancel = false;
				dgPostageIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = SystemColors.InfoText;
				dgPostageIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = SystemColors.Info;
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, infrastructure);
			}
		}

		/// <summary>
		/// Treats both '.' and ',' as the decimal separator of the current culture, then keeps
		/// only digits and that separator. Example: "1.250,5 Kč" becomes "1,250,5" under a comma
		/// culture; grouping input therefore does not survive and TryParse decides.
		/// </summary>
		private string RemoveAlphabetFromString(string value)
		{
			try
			{
				string decSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

				// Both '.' and ',' are mapped to the culture separator before doubled separators
				// are collapsed.
				value = value.Trim().Replace(".", decSeparator).Replace(",", decSeparator).Replace(decSeparator + decSeparator, decSeparator);

				string allowedChars = "0123456789" + decSeparator;
				StringBuilder sb = new StringBuilder();

				for (int i = 0; i <= value.Length - 1; i++)
					if (allowedChars.IndexOf(value[i]) >= 0) sb.Append(value[i]);

				return sb.ToString();
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, infrastructure);
			}
			// Reached only after an exception has been logged.
			return string.Empty;
		}

		/// <summary>
		/// Grid row index is used directly as the PostageIntervals index.
		/// </summary>
		private void dgPostageIntervals_CellParsing(object sender, DataGridViewCellParsingEventArgs e)
		{
			try
			{
				if (e != null)
				{
					Double dValue = 0;
					bool nullValue = false;
					// Empty text counts as valid input and skips TryParse.
					nullValue = e.Value.ToString().Trim() == string.Empty;

					if (nullValue || Double.TryParse(RemoveAlphabetFromString(e.Value.ToString()), out dValue))
					{
						PostageInterval interval = ActualItemObject.PostageIntervals[e.RowIndex];
						switch (e.ColumnIndex)
						{
							// An empty maximum leaves Maximum unchanged. A new value is rechained
							// only when there is more than one interval, since a single interval
							// has nothing to chain.
							case 1:
								if (!nullValue)
								{
									interval.Maximum = dValue;
									if (ActualItemObject.PostageIntervals.Count > 1) CalculateIntervals();
								}
								break;
							case 2:
								// An empty price cell stores UnsetPrice, so it shows as Unknown.
								if (nullValue) dValue = UnsetPrice;
								interval.DefaultPrice = dValue;
								break;
							case 3:
								if (nullValue) dValue = UnsetPrice;
								interval.DefaultPriceWithVAT = dValue;
								break;
						}

						e.ParsingApplied = true;
						dataChanged = true;
						if (!IsEventsLocked()) masterEditForm.DataChanged();
					}
					else e.ParsingApplied = false;

					dgPostageIntervals.Invalidate();
				}
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, infrastructure);
			}
		}

		/// <summary>
		/// Rebuilds the interval chain after any edit. Row 0 starts at 0, and each later Minimum is
		/// set to the previous Maximum. A Maximum that is not above its Minimum becomes
		/// double.MaxValue on the last row and Minimum + 1 elsewhere. Example: rows [0,5), [5,8),
		/// [8,Max) with row 0 set to 10 become [0,10), [10,11), [11,Max).
		/// </summary>
		private void CalculateIntervals()
		{
			try
			{
				// Discards any edit in progress in the grid before the bounds are rewritten.
				dgPostageIntervals.CancelEdit();
				if (ActualItemObject.PostageIntervals.Count > 0)
				{
					ActualItemObject.PostageIntervals[0].Minimum = 0;
					// A lone first interval with no valid maximum becomes open-ended; otherwise it
					// gets width 1.
					if (ActualItemObject.PostageIntervals[0].Maximum <= ActualItemObject.PostageIntervals[0].Minimum)
						if (ActualItemObject.PostageIntervals.Count - 1 == 0)
							ActualItemObject.PostageIntervals[0].Maximum = double.MaxValue;
						else
							ActualItemObject.PostageIntervals[0].Maximum = ActualItemObject.PostageIntervals[0].Minimum + 1;

					for (int i = 1; i <= ActualItemObject.PostageIntervals.Count - 1; i++)
					{
						if (ActualItemObject.PostageIntervals[i - 1].Maximum != ActualItemObject.PostageIntervals[i].Minimum)
							ActualItemObject.PostageIntervals[i].Minimum = ActualItemObject.PostageIntervals[i - 1].Maximum;

						if (ActualItemObject.PostageIntervals[i].Minimum >= ActualItemObject.PostageIntervals[i].Maximum)
						{
							if (i == ActualItemObject.PostageIntervals.Count - 1) //poslední interval
								ActualItemObject.PostageIntervals[i].Maximum = double.MaxValue;
							else
								ActualItemObject.PostageIntervals[i].Maximum = ActualItemObject.PostageIntervals[i].Minimum + 1;
						}
					}
				}
				dgPostageIntervals.Invalidate();
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, infrastructure);
			}
		}

		/// <summary>
		/// Same chaining as CalculateIntervals for packing, but an invalid Maximum always becomes
		/// Minimum + 1, including on the last row.
		/// </summary>
		private void CalculatePackingIntervals()
		{
			try
			{
				dgPackingIntervals.CancelEdit();
				if (ActualItemObject.PackingIntervals.Count > 0)
				{
					ActualItemObject.PackingIntervals[0].Minimum = 0;
					if (ActualItemObject.PackingIntervals[0].Maximum <= ActualItemObject.PackingIntervals[0].Minimum) ActualItemObject.PackingIntervals[0].Maximum = ActualItemObject.PackingIntervals[0].Minimum + 1;

					for (int i = 1; i <= ActualItemObject.PackingIntervals.Count - 1; i++)
					{
						if (ActualItemObject.PackingIntervals[i - 1].Maximum != ActualItemObject.PackingIntervals[i].Minimum) ActualItemObject.PackingIntervals[i].Minimum = ActualItemObject.PackingIntervals[i - 1].Maximum;
						if (ActualItemObject.PackingIntervals[i].Minimum >= ActualItemObject.PackingIntervals[i].Maximum) ActualItemObject.PackingIntervals[i].Maximum = ActualItemObject.PackingIntervals[i].Minimum + 1;
					}
				}
				dgPackingIntervals.Invalidate();
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, infrastructure);
			}
		}

		private void dgPostageIntervals_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			try
			{
				dgPostageIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = SystemColors.ControlText;
				dgPostageIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = SystemColors.Window;
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, infrastructure);
			}
		}

		/// <summary>
		/// The open-ended last row cannot be removed. The change is still flagged when nothing was
		/// removed.
		/// </summary>
		private void btnRemovePostageInterval_Click(object sender, EventArgs e)
		{
			try
			{
				if (dgPostageIntervals.SelectedCells.Count > 0)
				{
					int rowIndex = dgPostageIntervals.SelectedCells[0].RowIndex;
					if (rowIndex < ActualItemObject.PostageIntervals.Count - 1)
					{
						ActualItemObject.PostageIntervals.RemoveAt(rowIndex);
						CalculateIntervals();
						ShowPostageIntervals();
						dgPostageIntervals.Invalidate();
					}
					dataChanged = true;
					if (!IsEventsLocked()) masterEditForm.DataChanged();
				}
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, infrastructure);
			}
		}

		private void dgPostageIntervals_SelectionChanged(object sender, EventArgs e)
		{
			// Skipped when no item is loaded, since every branch below reads it.
			if (ActualItemObject == null) return;
			try
			{
				if (dgPostageIntervals.SelectedCells.Count > 0)
				{
					int rowIndex = dgPostageIntervals.SelectedCells[0].RowIndex;
					// Remove is enabled on every row except the open-ended last one.
					btnRemovePostageInterval.Enabled = rowIndex < ActualItemObject.PostageIntervals.Count - 1;
					btnSetPostagePriceForCountries.Enabled = rowIndex >= 0 && rowIndex <= ActualItemObject.PostageIntervals.Count - 1;

					// The size and weight limits panel is shown only when the item's price depends
					// on size, and it shows the selected row's values.
					bool postageWeightBased = ActualItemObject.PriceDependsOnSize();
					if (postageWeightBased)
					{
						var postageInterval = ActualItemObject.PostageIntervals[rowIndex];
						showPostageIntervalLimits(postageInterval);
					}
					pnlAnotherIntervalLimits.Visible = postageWeightBased;
				}
				else
				{
					btnRemovePostageInterval.Enabled = false;
					// No cells are selected in this branch, so the button ends up disabled.
					btnSetPostagePriceForCountries.Enabled = dgPostageIntervals.SelectedCells.Count > 0;

					pnlAnotherIntervalLimits.Visible = false;
				}
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, infrastructure);
			}
		}

		/// <summary>
		/// Shows the interval's MaxSize and MaxWeight attributes, which default to double.MaxValue.
		/// Values not strictly between 0 and double.MaxValue are shown as UnsetPrice.
		/// </summary>
		private void showPostageIntervalLimits(PostageInterval interval)
		{
			// Locks events while values are set, so handlers that check IsEventsLocked do not
			// record these assignments as edits; finally unlocks even on exception.
			LockEvents();
			try
			{
				var size = interval.GetDoubleAttr("MaxSize", Double.MaxValue);
				if (size > 0 && size < Double.MaxValue)
				{
					leIntervalMaxSize.Value = size;
				}
				else
				{
					leIntervalMaxSize.Value = UnsetPrice;
				}

				var weight = interval.GetDoubleAttr("MaxWeight", Double.MaxValue);
				if (weight > 0 && weight < Double.MaxValue)
				{
					leIntervalMaxWeight.Value = weight;
				}
				else
				{
					leIntervalMaxWeight.Value = UnsetPrice;
				}
			}
			finally
			{
				UnlockEvents();
			}
		}

		/// <summary>
		/// Opens the weight/country price dialog for the first selected row. Sub-intervals are
		/// disabled for item quantity, max parcel dimension and parcel sum.
		/// </summary>
		private void btnSetPostagePriceForCountries_Click(object sender, EventArgs e)
		{
			try
			{
				using (WeightIntervals form = new WeightIntervals())
				{
					form.Infrastructure = this.infrastructure;
					form.PostageInterval = ActualItemObject.PostageIntervals[dgPostageIntervals.SelectedCells[0].RowIndex];
					EnumDeliveryInterval intervalsBy = (EnumDeliveryInterval)ActualItemObject.PostageIntervalsBy;
					form.DisableIntervals = intervalsBy == EnumDeliveryInterval.byItemQuantity ||
						intervalsBy == EnumDeliveryInterval.byMaxParcelDimension ||
						intervalsBy == EnumDeliveryInterval.byParcelSum;
					form.PrepareData();
					dgPostageIntervals.Invalidate();
					if (form.ShowDialog() == DialogResult.OK)
					{
						if (form.PostageInterval.WeightIntervals.Count >= 1)
						{
							// A price counts as found when any weight interval has both default
							// prices set, or any of its country prices has both values set. The
							// inner break only ends the country loop, but priceFound stays true.
							bool priceFound = false;
							for (int i = 0; i <= form.PostageInterval.WeightIntervals.Count - 1; i++)
							{
								if (form.PostageInterval.WeightIntervals[i].DefaultPrice != UnsetPrice && form.PostageInterval.WeightIntervals[i].DefaultPriceWithVAT != UnsetPrice)
								{
									priceFound = true;
									break;
								}

								if (form.PostageInterval.WeightIntervals[i].WeightIntervalPriceToCountries.Count > 0)
								{
									for (int j = 0; j <= form.PostageInterval.WeightIntervals[i].WeightIntervalPriceToCountries.Count - 1; j++)
										if (form.PostageInterval.WeightIntervals[i].WeightIntervalPriceToCountries[j].Price != UnsetPrice && form.PostageInterval.WeightIntervals[i].WeightIntervalPriceToCountries[j].PriceWithVAT != UnsetPrice)
										{
											priceFound = true;
											break;
										}
								}
							}
							// With no price found the interval falls back to its lump price, and a
							// single empty weight interval is removed.
							form.PostageInterval.AlwaysUseLumpPrice = !priceFound;
							if (!priceFound && form.PostageInterval.WeightIntervals.Count == 1) form.PostageInterval.WeightIntervals.ClearItems();
						}
						else
							form.PostageInterval.AlwaysUseLumpPrice = true;
						dataChanged = true;
						if (!IsEventsLocked()) masterEditForm.DataChanged();
					}
				}
				dgPostageIntervals.Invalidate();
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, infrastructure);
			}
		}

		/// <summary>
		/// Scans PaymentDeliveryCombos for a combo with the method's ID. It returns false when
		/// there is none or when an exception is thrown and logged.
		/// </summary>
		private bool ContainsPaymentMethod(PaymentMethod method)
		{
			try
			{
				bool result = false;
				for (int i = 0; i <= ActualItemObject.PaymentDeliveryCombos.Count - 1; i++)
					if (ActualItemObject.PaymentDeliveryCombos[i].IDPaymentMethod == method.IDPaymentMethod)
					{
						result = true;
						break;
					}
				return result;
			}
			catch (Exception exc)
			{
				ProtocolSender.Instance.LogException(exc, infrastructure);
			}
			return false;
		}
	}
}
