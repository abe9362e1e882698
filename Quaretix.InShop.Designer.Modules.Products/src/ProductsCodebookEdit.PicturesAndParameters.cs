/*
 * Handles the pictures, price lists, relation ordering, measurement units and parameters of the
 * product editor, all of which act on ActualItemObject. Picture handlers delete stored files
 * through sqlFileSystem and rebuild imageListBox with ShowImagesInListBox. Each price-list button
 * sets or clears one of three price-list references on the product, then calls ShowPrices and
 * DataChanged. Relation moves renumber Ordering with RecalcOrdering before swapping two
 * neighbours. Measurement units go to and from a comma-joined config value, and parameters are
 * added from a codebook and redrawn while their collection is briefly registered with the business
 * event listener. Event handlers catch exceptions and log them through ProtocolSender.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Modules.PriceModule;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.SQLFS;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.ImageSelector;
using Quaretix.InShop.Designer.GUI.Components;


namespace Quaretix.InShop.Designer.Modules {
	public partial class ProductsCodebookEdit : System.Windows.Forms.UserControl, IAcceptIntegratedModuleEditor, IMasterEditControl, IChangesListener {

		#region Private event handlers
		/// <summary>
		/// Asks for confirmation, then deletes the stored big-picture file found by IDPicture and
		/// clears the product's reference to it, refreshing the image list and marking the editor
		/// as changed.
		/// </summary>
		private void btnDeleteBigPicture_Click(Object sender, EventArgs e) {
			try {
				if (this.ReadOnly) return;
				if (StandardHTMLDialog.Show(this.infrastructure.LanguageManager.GetString(512), this.infrastructure.LanguageManager.GetString(514), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
					SQLFile sf = sqlFileSystem.GetFileByID(this.ActualItemObject.IDPicture);
					// When no stored file matches IDPicture, nothing is cleared: the product keeps
					// its Picture and IDPicture values and DataChanged is not raised.
					if (sf != null) {
						sqlFileSystem.DeleteFile(sf.ID.ToString());
						// Both the name and the ID are cleared, so ShowImagesInListBox neither
						// looks the file up nor builds a placeholder for the big picture.
						this.ActualItemObject.Picture = String.Empty;
						this.ActualItemObject.IDPicture = String.Empty;
						this.ShowImagesInListBox();
						DataChanged();
					}
				}
			}
			catch (Exception x) {
				ProtocolSender.Instance.LogException(x, this.infrastructure);
			}
		}

		/// <summary>
		/// Opens the clicked file in a new AsyncImageViewer; imgType is not used here.
		/// </summary>
		private void imageListBox_MouseImageClick(Object sender, SQLFile sqlFile, short imgType) {
			try {
				AsyncImageViewer IImageViewer = new AsyncImageViewer();
				IImageViewer.ShowImage(sqlFile, this.infrastructure);
			}
			catch (Exception ex) {
				ProtocolSender.Instance.LogException(ex, this.infrastructure);
			}
		}

		/// <summary>
		/// Clicking an empty slot reuses the add handler for that slot's type, but only while the
		/// matching add button is enabled, so that button's state also gates this shortcut. Any
		/// other imgType does nothing.
		/// </summary>
		private void imageListBox_MouseImageEmptyClick(Object sender, int index, short imgType) {
			try {
				if (this._readOnly) return;
				if ((imgType == (short)InShopPicture.PictureImageType.Thumbnail) && this.btnAddThumbnail.Enabled) this.btnAddThumbnail_Click(this.btnAddThumbnail, new EventArgs());
				else if ((imgType == (short)InShopPicture.PictureImageType.Picture) && this.btnAddBigPicture.Enabled) btnAddBigPicture_Click(this.btnAddBigPicture, new EventArgs());
			}
			catch (Exception ex) {
				ProtocolSender.Instance.LogException(ex, this.infrastructure);
			}
		}
		#endregion



		#region Private functions
		/// <summary>
		/// Rebuilds imageListBox with at most one item, which pairs the thumbnail with the big
		/// picture. Each side is read from sqlFileSystem by ID when its ID is set. When no file is
		/// found, a placeholder SQLFile is built from the stored name, and DataAssigned records
		/// whether a name exists.
		/// </summary>
		private void ShowImagesInListBox() {
			imageListBox.BeginUpdate();
			try {
				imageListBox.Items.Clear();
				// If both names are empty, the list stays empty and the two per-side delete
				// buttons keep their previous Enabled state; only btnDeletePicture is updated
				// below.
				if (this.ActualItemObject.Thumbnail != string.Empty || this.ActualItemObject.Picture != string.Empty) {
					SQLFile sfThumb = null;
					SQLFile sfPicture = null;

					if (this.ActualItemObject.IDThumbnail != String.Empty) {
						sfThumb = sqlFileSystem.GetFileByID(this.ActualItemObject.IDThumbnail);
					}

					if (this.ActualItemObject.IDPicture != String.Empty) {
						sfPicture = sqlFileSystem.GetFileByID(this.ActualItemObject.IDPicture);
					}

					// Enabled is decided before placeholders replace the nulls, so a delete button
					// stays off when a name exists without a matching stored file.
					this.btnDeleteThumbnail.Enabled = sfThumb != null;
					this.btnDeleteBigPicture.Enabled = sfPicture != null;

					// Example: Thumbnail "a.jpg" with an empty IDThumbnail gives a placeholder
					// with OriginalFileName and OriginalPath "a.jpg", OriginalExtension ".jpg",
					// and DataAssigned true.
					if (sfThumb == null) {
						sfThumb = new SQLFile();
						sfThumb.IDOwner = ActualItemObject.IDProduct;
						if (!string.IsNullOrEmpty(this.ActualItemObject.Thumbnail)) {
							sfThumb.OriginalFileName = this.ActualItemObject.Thumbnail;
							sfThumb.OriginalExtension = System.IO.Path.GetExtension(this.ActualItemObject.Thumbnail);
							sfThumb.OriginalPath = this.ActualItemObject.Thumbnail;
							sfThumb.FileDescription = SQLFile.GetFileDescription(sfThumb.OriginalExtension);
							sfThumb.DataAssigned = true;
						}
						else
							sfThumb.DataAssigned = false;
					}

					if (sfPicture == null) {
						sfPicture = new SQLFile();
						sfPicture.IDOwner = ActualItemObject.IDProduct;
						if (!string.IsNullOrEmpty(this.ActualItemObject.Picture)) {
							sfPicture.OriginalFileName = this.ActualItemObject.Picture;
							sfPicture.OriginalExtension = System.IO.Path.GetExtension(this.ActualItemObject.Picture);
							sfPicture.FileDescription = SQLFile.GetFileDescription(sfPicture.OriginalExtension);
							sfPicture.OriginalPath = this.ActualItemObject.Picture;
							sfPicture.DataAssigned = true;
						}
						else
							sfPicture.DataAssigned = false;
					}

					ImageListBoxItem IMsil = new ImageListBoxItem(sfThumb, sfPicture);

					imageListBox.Items.Add(IMsil);

				}

				this.btnDeletePicture.Enabled = this.ActualItemObject.Thumbnail != string.Empty || this.ActualItemObject.Picture != string.Empty;

			}
			catch (Exception ex) {
				ProtocolSender.Instance.LogException(ex, this.infrastructure);
			}
			finally {
				// EndUpdate sits in finally so the list box resumes painting even when the lookups
				// throw.
				imageListBox.EndUpdate();
			}
		}
		#endregion


		/// <summary>
		/// The timer works as a one-shot: it disables itself before refreshing, so each start leads
		/// to a single ShowPrices call.
		/// </summary>
		private void timeFocusSender_Tick(object sender, EventArgs e) {
			try {
				timeFocusSender.Enabled = false;

				ShowPrices();
			}
			catch (Exception x) {
				ProtocolSender.Instance.LogException(x, this.infrastructure);
			}
		}

		/// <summary>
		/// With no selected cell, all three price-list buttons are disabled and the method returns
		/// at once. Otherwise each button's Checked shows whether the matching product reference
		/// has the same IDPriceList as the row's price list. A null on either side leaves the
		/// button unchecked.
		/// </summary>
		private void dgPriceLists_SelectionChanged(object sender, EventArgs e) {
			try {
				if (dgPriceLists.SelectedCells.Count == 0) {
					this.btnNakupniCenik.Enabled = false;
					this.btnKoncovyCenik.Enabled = false;
					this.btnDoporucenyKoncovyCenik.Enabled = false;
					return;
				}

				this.btnNakupniCenik.Enabled = true;
				this.btnKoncovyCenik.Enabled = true;
				this.btnDoporucenyKoncovyCenik.Enabled = true;

				PriceList pl = this.GetPriceListFromGridIndex(this.dgPriceLists.SelectedCells[0].RowIndex);

				this.btnNakupniCenik.Checked = pl != null && this.ActualItemObject.BuyingPriceList != null && (this.ActualItemObject.BuyingPriceList.IDPriceList == pl.IDPriceList);
				this.btnKoncovyCenik.Checked = pl != null && this.ActualItemObject.EndPriceList != null && (this.ActualItemObject.EndPriceList.IDPriceList == pl.IDPriceList);
				this.btnDoporucenyKoncovyCenik.Checked = pl != null && this.ActualItemObject.RecommendedPriceList != null && (this.ActualItemObject.RecommendedPriceList.IDPriceList == pl.IDPriceList);

				UpdateRecalcPrices();
			}
			catch (Exception x) {
				ProtocolSender.Instance.LogException(x, this.infrastructure);
			}
		}

		/// <summary>
		/// Shows in lPrice the current row's price without and with VAT. The price is recomputed
		/// through CalcPrice using the VAT rate found for the product's IDVATRate in the active VAT
		/// country. Nothing changes while eventsDisabled is set, when there is no current row in
		/// range, or when dgPriceLists.Tag is null.
		/// </summary>
		private void UpdateRecalcPrices() {
			try {
				if (!eventsDisabled) {
					if (dgPriceLists.CurrentCell != null && dgPriceLists.CurrentCell.RowIndex > -1 && dgPriceLists.Tag != null && (dgPriceLists.CurrentCell.RowIndex < dgPriceLists.Rows.Count)) {
						Price currentPrice = this.GetPrice(dgPriceLists.CurrentCell.RowIndex);
						// lPrice is hidden when the row has no Price or when both values equal
						// SpecValues.NullInteger; a single defined value is enough to show it.
						if (currentPrice != null && (currentPrice.Value != SpecValues.NullInteger || currentPrice.ValueWithVat != SpecValues.NullInteger)) {
							lPrice.Visible = true;
							CountryVATRate vatRate = InstanceInfo.Infrastructure.BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(((actualItem as Product).IDVATRate));
							CalcPrice cp = new CalcPrice(InstanceInfo.Infrastructure.BusinessCore, currentPrice.Currency, vatRate);
							cp.Value = currentPrice.Value;
							cp.ValueWithVat = currentPrice.ValueWithVat;
							cp.CalculatePricesForVat(vatRate);

							// The figures shown are read back from cp after CalculatePricesForVat,
							// not taken from currentPrice, and each one is formatted by the row
							// price's own currency.
							lPrice.Text = string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(2227), currentPrice.Currency.FormatPrice(cp.Value), currentPrice.Currency.FormatPrice(cp.ValueWithVat));
						}
						else {
							lPrice.Visible = false;
						}
					}
				}
			}
			catch (Exception ex) {
				ProtocolSender.Instance.LogException(ex, this.infrastructure);
			}
		}

		/// <summary>
		/// Sets or clears the selected row as the product's BuyingPriceList, with
		/// stripBuying.Checked deciding which. The price is looked up in the default currency.
		/// Setting is refused with a warning when that price is missing or both of its values are
		/// NullInteger. Setting also nulls EndPriceList and RecommendedPriceList, so the product
		/// keeps only one of the three references. DataChanged is raised even after the warning.
		/// </summary>
		private void btnNakupniCenik_Click(object sender, EventArgs e) {
			try {
				if (this.ReadOnly) return;

				if (dgPriceLists.SelectedCells.Count == 0) return;

				Price p = this.GetPrice(this.dgPriceLists.SelectedCells[0].RowIndex, this.infrastructure.DefaultCurrency.IDCurrency);

				if (stripBuying.Checked == false) {
					if (p == null || ((p.Value == SpecValues.NullInteger) && (p.ValueWithVat == SpecValues.NullInteger))) { //NEDEFINOVANA CENA VE ZVOLENEM CENIKU
						// The message is formatted with the value of the row's second cell and the
						// default currency's localized name, falling back to ISObject.TextID when
						// SelectedLangAttrs is null.
						StandardHTMLDialog.Show(this.infrastructure.LanguageManager.GetString(764), string.Format(this.infrastructure.LanguageManager.GetString(761), dgPriceLists.Rows[dgPriceLists.SelectedCells[0].RowIndex].Cells[1].Value, (this.infrastructure.DefaultCurrency.SelectedLangAttrs == null ? this.infrastructure.DefaultCurrency.ISObject.TextID : this.infrastructure.DefaultCurrency.SelectedLangAttrs.Name)), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
					else { //NASTAVENI NAKUPNIHO CENIKU
						this.ActualItemObject.BuyingPriceList = this.GetPriceListFromGridIndex(dgPriceLists.SelectedCells[0].RowIndex);
						this.ActualItemObject.RecommendedPriceList = null;
						this.ActualItemObject.EndPriceList = null;
						ShowPrices();

					}
				}
				else { //ZRUSENI NAKUPNIHO CENIKU
					this.ActualItemObject.BuyingPriceList = null;
					ShowPrices();
				}
				DataChanged();
			}
			catch (Exception x) {
				ProtocolSender.Instance.LogException(x, this.infrastructure);
			}
		}

		/// <summary>
		/// Same flow as the BuyingPriceList handler, but for EndPriceList: stripEndPrice.Checked
		/// chooses between setting and clearing, and setting nulls the other two references.
		/// </summary>
		private void btnKoncovyCenik_Click(object sender, EventArgs e) {
			try {
				if (this.ReadOnly) return;

				if (dgPriceLists.SelectedCells.Count == 0) return;

				Price p = this.GetPrice(this.dgPriceLists.SelectedCells[0].RowIndex, this.infrastructure.DefaultCurrency.IDCurrency);

				if (stripEndPrice.Checked == false) {
					if (p == null || ((p.Value == SpecValues.NullInteger) && (p.ValueWithVat == SpecValues.NullInteger))) { //NEDEFINOVANA CENA VE ZVOLENEM CENIKU
						StandardHTMLDialog.Show(this.infrastructure.LanguageManager.GetString(764), string.Format(this.infrastructure.LanguageManager.GetString(762), dgPriceLists.Rows[dgPriceLists.SelectedCells[0].RowIndex].Cells[1].Value, (this.infrastructure.DefaultCurrency.SelectedLangAttrs == null ? this.infrastructure.DefaultCurrency.ISObject.TextID : this.infrastructure.DefaultCurrency.SelectedLangAttrs.Name)), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
					else { //NASTAVENI KONCOVEHO CENIKU
						this.ActualItemObject.EndPriceList = this.GetPriceListFromGridIndex(dgPriceLists.SelectedCells[0].RowIndex);
						this.ActualItemObject.RecommendedPriceList = null;
						this.ActualItemObject.BuyingPriceList = null;
						ShowPrices();
					}
				}
				else { //ZRUSENI KONCOVEHO CENIKU
					this.ActualItemObject.EndPriceList = null;
					ShowPrices();
				}

				DataChanged();
			}
			catch (Exception x) {
				ProtocolSender.Instance.LogException(x, this.infrastructure);
			}
		}

		/// <summary>
		/// Same flow for RecommendedPriceList, driven by stripRecPrice.Checked; setting it nulls
		/// EndPriceList and BuyingPriceList.
		/// </summary>
		private void btnDoporucenyKoncovyCenik_Click(object sender, EventArgs e) {
			try {
				if (this.ReadOnly) return;

				if (dgPriceLists.SelectedCells.Count == 0) return;

				Price p = this.GetPrice(this.dgPriceLists.SelectedCells[0].RowIndex, infrastructure.DefaultCurrency.IDCurrency);

				if (stripRecPrice.Checked == false) {
					if (p == null || ((p.Value == SpecValues.NullInteger) && (p.ValueWithVat == SpecValues.NullInteger))) { //NEDEFINOVANA CENA VE ZVOLENEM CENIKU
						StandardHTMLDialog.Show(this.infrastructure.LanguageManager.GetString(764), string.Format(this.infrastructure.LanguageManager.GetString(763), dgPriceLists.Rows[dgPriceLists.SelectedCells[0].RowIndex].Cells[1].Value, (this.infrastructure.DefaultCurrency.SelectedLangAttrs == null ? this.infrastructure.DefaultCurrency.ISObject.TextID : this.infrastructure.DefaultCurrency.SelectedLangAttrs.Name)), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
					else { //NASTAVENI DOPORUCENEHO KONCOVEHO CENIKU   
						this.ActualItemObject.RecommendedPriceList = this.GetPriceListFromGridIndex(dgPriceLists.SelectedCells[0].RowIndex);
						this.ActualItemObject.EndPriceList = null;
						this.ActualItemObject.BuyingPriceList = null;
						ShowPrices();
					}
				}
				else { //ZRUSENI DOPORUCENEHO KONCOVEHO CENIKU
					this.ActualItemObject.RecommendedPriceList = null;
					ShowPrices();
				}

				DataChanged();
			}
			catch (Exception x) {
				ProtocolSender.Instance.LogException(x, this.infrastructure);
			}
		}

		/// <summary>
		/// Swaps the selected relation with the one shown below it. RecalcOrdering first renumbers
		/// the items 1..n in collection order. bc.Tag then maps grid row indexes to collection
		/// indexes, so both CoupledProduct objects are found by their displayed positions.
		/// PrepareForUpdate runs on both before their Ordering values are exchanged.
		/// </summary>
		private void Relations_MoveSelectedItemDown() {
			try {
				if (this.ReadOnly) return;
				int mySelectedIndex = dgRelations.SelectedRows[0].Index;
				BasicCollection bc = RecalcOrdering((BasicCollection)dgRelations.Tag);

				// Example: if Tag is [2,0,1] and row 0 is selected, row 0 is item 2 with Ordering
				// 3 and row 1 is item 0 with Ordering 1; after the swap, item 2 has 1 and item 0
				// has 3.
				CoupledProduct cp_i = (CoupledProduct)bc[(bc.Tag as List<int>)[mySelectedIndex]];
				cp_i.PrepareForUpdate();
				CoupledProduct cp_i1 = (CoupledProduct)bc[(bc.Tag as List<int>)[mySelectedIndex + 1]];
				cp_i1.PrepareForUpdate();
				short oldOrderingI = cp_i.Ordering;
				cp_i.Ordering = cp_i1.Ordering;
				cp_i1.Ordering = oldOrderingI;

				DataChanged();
				ShowProductRelations();
				// The grid is redrawn before this line, so the current cell is set on the rebuilt
				// row that now holds the moved item.
				this.dgRelations.CurrentCell = this.dgRelations.Rows[mySelectedIndex + 1].Cells[0];

			}
			catch (Exception x) {
				ProtocolSender.Instance.LogException(x, this.infrastructure);
			}
		}



		/// <summary>
		/// Mirror of the move-down routine: the selected row's item exchanges Ordering with the
		/// item on the row above, and the cursor follows it up.
		/// </summary>
		private void Relations_MoveSelectedItemUp() {
			try {
				if (this.ReadOnly) return;
				int mySelectedIndex = dgRelations.SelectedRows[0].Index;
				BasicCollection bc = RecalcOrdering((BasicCollection)dgRelations.Tag);

				CoupledProduct cp_i = (CoupledProduct)bc[(bc.Tag as List<int>)[mySelectedIndex]];
				cp_i.PrepareForUpdate();
				CoupledProduct cp_i1 = (CoupledProduct)bc[(bc.Tag as List<int>)[mySelectedIndex - 1]];
				cp_i1.PrepareForUpdate();
				short oldOrderingI = cp_i.Ordering;
				cp_i.Ordering = cp_i1.Ordering;
				cp_i1.Ordering = oldOrderingI;

				DataChanged();
				ShowProductRelations();
				this.dgRelations.CurrentCell = this.dgRelations.Rows[mySelectedIndex - 1].Cells[0];
			}
			catch (Exception x) {
				ProtocolSender.Instance.LogException(x, this.infrastructure);
			}
		}

		/// <summary>Nastavuje hodnotu Ordering podle aktualniho poradi v kolekci</summary>
		/// <param name="pCollection">kolekce ObjectBase</param>
		/// <returns>Ta sama kolekce s upravenymi poli Ordering</returns>
		private BasicCollection RecalcOrdering(BasicCollection pCollection) {
			// Each item is cast to CoupledProduct, so the collection must hold only those.
			// Example: three items end up with Ordering 1, 2, 3 in their current collection order.
			for (int i = 0; i < pCollection.Count; i++) {
				((CoupledProduct)pCollection[i]).Ordering = (short)(i + 1);
			}
			return pCollection;
		}

		/// <summary>
		/// ReadOnly is checked before the wait cursor is set; finally restores the default cursor
		/// even if the move fails.
		/// </summary>
		private void btnUp_Click(object sender, EventArgs e) {
			if (this.ReadOnly) return;

			Cursor.Current = Cursors.WaitCursor;
			try {
				Relations_MoveSelectedItemUp();
			}
			catch (Exception x) {
				ProtocolSender.Instance.LogException(x, this.infrastructure);
			}
			finally {
				Cursor.Current = Cursors.Default;
			}
		}

		private void btnDown_Click(object sender, EventArgs e) {
			if (this.ReadOnly) return;
			Cursor.Current = Cursors.WaitCursor;
			try {
				Relations_MoveSelectedItemDown();
			}
			catch (Exception x) {
				ProtocolSender.Instance.LogException(x, this.infrastructure);
			}
			finally {
				Cursor.Current = Cursors.Default;
			}
		}

		#region souvisejici s Mernymi jednotkami
		/* V tomto bloku je veskera funckionalita spojena se seznamem mernych jednotek,
		 * ktery je pro kazdou firmu ulozen v config
		 * */
		private void SaveMeasurementUnits() {
			// Joins the trimmed text of the combo items with commas, with no trailing comma, and
			// writes the result under MEASUREMENT_UNIT_KEYNAME in the Modules.Global section.
			// Example: items "kg" and " m " become "kg,m". With no items, an empty string is
			// written.
			try {
				StringBuilder sb = new StringBuilder();

				for (int i = 0; i < leMernaJednotka.Items.Count; i++) {
					sb.Append(leMernaJednotka.Items[i].ToString().Trim());
					if (i != leMernaJednotka.Items.Count - 1) sb.Append(",");
				}

				infrastructure.SQLConfig.WriteValue("Modules.Global", MEASUREMENT_UNIT_KEYNAME, sb.ToString());
			}
			catch (Exception x) {
				ProtocolSender.Instance.LogException(x, this.infrastructure);
			}
		}

		/// <summary>
		/// Reads the comma list back. RemoveEmptyEntries drops empty parts, so a stored empty
		/// string gives no items rather than one blank item. Because an existing key wins over the
		/// language default, the reset below leaves the list empty on the next load.
		/// </summary>
		private void LoadMeasurementUnits() {
			leMernaJednotka.BeginUpdate();
			try {
				leMernaJednotka.Items.Clear();

				if (infrastructure.SQLConfig.ValueExists("Modules.Global", MEASUREMENT_UNIT_KEYNAME)) {
					leMernaJednotka.Items.AddRange(infrastructure.SQLConfig.ReadString("Modules.Global", MEASUREMENT_UNIT_KEYNAME).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
				}
				else {
					leMernaJednotka.Items.AddRange(infrastructure.LanguageManager.GetString(765).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
				}
			}
			catch (Exception x) {
				ProtocolSender.Instance.LogException(x, this.infrastructure);
			}
			finally {
				leMernaJednotka.EndUpdate();
			}
		}

		/// <summary>
		/// Selection changes and the Return key both go through leMernaJednotka_Leave, so each
		/// commits the unit the same way as leaving the field.
		/// </summary>
		private void leMernaJednotka_SelectedIndexChanged(object sender, EventArgs e) {
			try {
				leMernaJednotka_Leave(sender, e);
			}
			catch (Exception x) {
				ProtocolSender.Instance.LogException(x, this.infrastructure);
			}
		}

		private void leMernaJednotka_KeyDown(object sender, KeyEventArgs e) {
			try {
				if (e.KeyCode == Keys.Return) leMernaJednotka_Leave(sender, new EventArgs());
			}
			catch (Exception x) {
				ProtocolSender.Instance.LogException(x, this.infrastructure);
			}
		}

		/// <summary>
		/// After OK, clears every unit and saves the empty list, which replaces the stored value
		/// with an empty string.
		/// </summary>
		private void btnResetMeasureUnits_Click(object sender, EventArgs e) {
			try {
				if (this.ReadOnly) return;

				string caption = getText("captionResetMeasurementUnitsHistory");
				string msg = getText("queryResetMeasurementUnitsHistory");
				DialogResult dr = StandardHTMLDialog.Show(caption, msg, MessageBoxButtons.OKCancel);
				if (dr == DialogResult.OK) {
					leMernaJednotka.Items.Clear();
					SaveMeasurementUnits();
				}
			} catch (Exception x) {
				ProtocolSender.Instance.LogException(x, this.infrastructure);
			}
		}

		#endregion

		#region Souvisejici s Parametry
		//FROM CODEBOOK CATEGORY
		private void btnAddParameter_Click(object sender, EventArgs e) {
			// Keeps the IDProperty of the selected parameter, opens the properties codebook, and
			// adds each returned Property through AddNewProductParameter. A duplicate raises
			// EPropertyRefinementExists, which is shown as a warning for that property while the
			// loop goes on. The last property added becomes the one to select.
			try {
				if (this.ReadOnly) return;

				int selectedPropertyID = 0;

				if (lbParameters.SelectedItem != null) {
					ProductPropertyRefinement ppr = lbParameters.SelectedItem as ProductPropertyRefinement;
					if (ppr != null) {
						selectedPropertyID = ppr.IDProperty;
					}
				}

				List<BaseBusinessObject> pp = CodebookHelper.ShowCodebookForSelection(true, new PropertiesCodebook(), infrastructure, null, new CodebookParameter[0]);

				int pcount = 0;
				bool propertiesChanged=false;

				if (pp.Count > 0) {
					Cursor.Current = Cursors.WaitCursor;
					for (int i = 0; i < pp.Count; i++) {
						//FROM PROPERTY
						try {
							ProductPropertyRefinement ppr = ActualItemObject.AddNewProductParameter(pp[i] as Property);
							selectedPropertyID = ppr.IDProperty;
							pcount++;
						}
						catch (Quaretix.InShop.Misc.Exceptions.EPropertyRefinementExists) {
							Property pptemp = pp[i] as Property;
							StandardHTMLDialog.Show(string.Format(this.infrastructure.LanguageManager.GetString(867), pptemp.ISObject.TextID), string.Format(this.infrastructure.LanguageManager.GetString(866), pptemp.ISObject.TextID), MessageBoxButtons.OK, MessageBoxIcon.Warning);
						}
					}
					// Raised whenever the codebook returned anything, even if every property
					// turned out to be a duplicate.
					DataChanged();
				}

				// Smazu neplatne parametry (asi ne uprostred cyklu, kvuli Exception). nastavim flag, ze se ma aktualizovat
				if (ActualItemObject.ProductParameters.ReCheckItemsValidity())
					propertiesChanged = true;

				// The list is redrawn only if ReCheckItemsValidity reported a change or at least
				// one parameter was added.
				if (pcount > 0) { // kvuli zvyraznovani krivych parametru
					propertiesChanged = true;
				}

				if (propertiesChanged)
					ShowProductParameters(selectedPropertyID);

			}
			catch (Exception ex) {
				ProtocolSender.Instance.LogException(ex, this.infrastructure);
			}
			finally {
				// The wait cursor set inside the loop is reset here on every path.
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Method write parameters to listbox.
		/// </summary>
		private void ShowProductParameters() {
			ShowProductParameters(-1);
		}

		/// <summary>
		/// Fills lbParameters in the order of dgParameters' sort. With no sort column (col &lt;=
		/// 0), ParameterIndexes is rebuilt as 0..n-1 and sorted by ProductParameterComparer, so it
		/// maps each list position to a collection index. Otherwise a copy is sorted by
		/// PropertyName for column 1, or by value text for any other column, and ParameterIndexes
		/// is left as it was.
		/// </summary>
		private void fillLBParameters() {
			lbParameters.Items.Clear();

			int col = dgParameters.SortedColumn;
			if (col <= 0) {
				ParameterIndexes.Clear();
				for (int i = 0; i < ActualItemObject.ProductParameters.Count; i++)
					ParameterIndexes.Add(i);

				ProductParameterComparer ppc = new ProductParameterComparer();
				ppc.ActualProduct = ActualItemObject;

				ParameterIndexes.Sort(ppc);
				for (int i = 0; i < ActualItemObject.ProductParameters.Count; i++) {
					ProductPropertyRefinement pp = ActualItemObject.ProductParameters[ParameterIndexes[i]];
					lbParameters.Items.Add(pp);
				}
			} else { 
				List<ProductPropertyRefinement> pprs = new List<ProductPropertyRefinement>();
				for (int i = 0; i < ActualItemObject.ProductParameters.Count; i++) {
					pprs.Add(ActualItemObject.ProductParameters[i]);
				}

				// Example: for names "A" and "B", CompareTo gives -1; with Ascending the
				// multiplier makes it 1, so "B" is placed first.
				bool ascending = dgParameters.SortDirection == SortDirection.Ascending;
				int asc_multipl = 1;
				if (ascending)
					asc_multipl = -1;

				if (col == 1) {
					pprs.Sort((ProductPropertyRefinement p1, ProductPropertyRefinement p2) => asc_multipl * p1.PropertyName.CompareTo(p2.PropertyName));
				} else {
					pprs.Sort((ProductPropertyRefinement p1, ProductPropertyRefinement p2) => asc_multipl * compareParametersByValue(p1, p2) );
				}

				foreach (ProductPropertyRefinement pp in pprs)
					lbParameters.Items.Add(pp);

			}
		}

		/// <summary>
		/// Compares the ToString text of the values with culture-aware string comparison, treating
		/// null as empty. Numbers therefore sort as text, so "10" comes before "9".
		/// </summary>
		private static int compareParametersByValue(ProductPropertyRefinement p1, ProductPropertyRefinement p2) {
			object pp1 = p1.ParamValue;
			object pp2 = p2.ParamValue;
			string p1str = string.Empty;
			string p2str = string.Empty;

			if (pp1 != null)
				p1str = pp1.ToString();
			if (pp2 != null)
				p2str = pp2.ToString();

			return (p1str.CompareTo(p2str));
		}

		/// <summary>
		/// Ids &lt;= 0, including the -1 passed by the parameterless overload, mean no target.
		/// Otherwise the method returns the first list position whose IDProperty matches, or -1.
		/// </summary>
		private int getIndexOfParameter(int IDProperty) {
			if (IDProperty <= 0) return -1;

			for (int i = 0; i < lbParameters.Items.Count; i++) {
				ProductPropertyRefinement pp = lbParameters.Items[i] as ProductPropertyRefinement;
				if (pp != null) {
					if (pp.IDProperty == IDProperty) return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Registers the parameter collection with the event listener and the master form only
		/// while the list is refilled and the grid is rebound; unregistering sits in finally so it
		/// also runs after an exception. It then selects the item with IDProperty, or the first
		/// item as a fallback, or nothing when the list is empty.
		/// </summary>
		private void ShowProductParameters(int IDProperty) {
			lbParameters.BeginUpdate();
			try {
				RegisterCollection(ActualItemObject.ProductParameters);
				fillLBParameters();

				int sel = getIndexOfParameter(IDProperty);
				dgParameters.AutoGenerateColumns = false;
				RebindDGParameters();

				if (sel == -1) {
					if (lbParameters.Items.Count > 0) {
						lbParameters.SelectedIndex = 0;
					}
				} else {
					if (sel < lbParameters.Items.Count && lbParameters.Items.Count > 0)
						lbParameters.SelectedIndex = sel;
					else if (lbParameters.Items.Count > 0)
						lbParameters.SelectedIndex = 0;
				}
			}
			catch (Exception x) {
				ProtocolSender.Instance.LogException(x, this.infrastructure);
			}
			finally {
				UnRegisterCollection(ActualItemObject.ProductParameters);
				lbParameters.EndUpdate();
			}
			// Runs after EndUpdate and outside the try, so an exception from it is not logged
			// here.
			ShowSelectedProductProperty();
		}

		/// <summary>
		/// Copies only ProductPropertyRefinement items into a new BindingList; other types and
		/// nulls are skipped because the is test fails for them.
		/// </summary>
		private System.ComponentModel.BindingList<ProductPropertyRefinement> getPropertiesBindingList(System.Collections.IList items) {
			System.ComponentModel.BindingList<ProductPropertyRefinement> retValue = new System.ComponentModel.BindingList<ProductPropertyRefinement>();
			foreach (var item in items) {
				if (item is ProductPropertyRefinement) {
					retValue.Add(item as ProductPropertyRefinement);
				}
			}
			return retValue;
		}

		#endregion

		/// <summary>
		/// Turns EventListenerEnabled on before registering. If masterEditForm is null, an event is
		/// logged and the listener registration still stands.
		/// </summary>
		private void RegisterCollection(BasicCollection basicCollection) {
			try {
				infrastructure.BusinessCore.EventListenerEnabled = true;
				infrastructure.BusinessCore.EventListener.RegisterObject(basicCollection);
				if (masterEditForm != null) {
					masterEditForm.AddRegisteredCollection(basicCollection);
				}
				else {
					ProtocolSender.Instance.LogEvent("masterEditForm byl null v 'private void RegisterCollection(BasicCollection basicCollection)' v ProductsCodebookEdit");
				}
			}
			catch (Exception x) {
				ProtocolSender.Instance.LogException(x, this.infrastructure);
			}
		}

		/// <summary>
		/// Also sets EventListenerEnabled to true instead of restoring an earlier value, so the
		/// listener stays enabled after a register and unregister pair.
		/// </summary>
		private void UnRegisterCollection(BasicCollection basicCollection) {
			try {
				infrastructure.BusinessCore.EventListenerEnabled = true;
				infrastructure.BusinessCore.EventListener.UnRegisterObject(basicCollection);
				if (masterEditForm != null) {
					masterEditForm.RemoveRegisteredCollection(basicCollection);
				}
				else {
					ProtocolSender.Instance.LogEvent("masterEditForm byl null v 'private void UnRegisterObject(BasicCollection basicCollection)' v ProductsCodebookEdit");
				}
			}
			catch (Exception x) {
				ProtocolSender.Instance.LogException(x, this.infrastructure);
			}
		}
	}
}
