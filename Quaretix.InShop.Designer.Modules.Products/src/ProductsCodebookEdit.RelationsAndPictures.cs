/*
 * Backs the product editor's relations grid and its thumbnail and big-picture buttons. For
 * relations, the selected tab in tcRelationTypes picks the relation kind, and _couplingDirection
 * picks whether the current product is the main side or the slave side of the coupling. Adding,
 * deleting and re-ordering relations all change collections on ActualItemObject, then call
 * DataChanged and ShowProductRelations to rebuild dgRelations. For pictures, GetImageFileName and
 * GetNewFileName settle a unique, sanitized stored name. The add handlers then replace the
 * product's current SQLFile with a new one built from a local path or a URL, and refresh the image
 * list.
 */
namespace Quaretix.InShop.Designer.Modules
{
    using Quaretix.InShop.BusinessLayer;
	using System;
	using System.Collections.Generic;
	
	using System.Text;
	using System.Windows.Forms;
	using System.Drawing;
	using System.IO;
	using System.IO.Compression;
	
    using System.Drawing.Drawing2D;

    using Quaretix.InShop.Misc.Exceptions;

	using Quaretix.InShop.Utils;
	using Quaretix.InShop.BusinessLayer;

	using Quaretix.InShop.Utils;

	using Quaretix.InShop.Designer.Codebooks;
    using Quaretix.InShop.Designer.GUI.Components;
    using Quaretix.InShop.Designer.GUI.Dialogs;
	using Quaretix.InShop.Designer.SQLFS;
	using Quaretix.InShop.Designer.ImageSelector;

	using Quaretix.InShop.Modules;
	using System.Data;

    public partial class ProductsCodebookEdit : System.Windows.Forms.UserControl, IAcceptIntegratedModuleEditor, IMasterEditControl,   IChangesListener
    {
		/// <summary>
		/// Returns the relation collection for the selected tab: the product's own list when it is
		/// the main side, or the reverse list (for example BandedToProducts) when it is the slave
		/// side. An unmatched relation type leaves the result null.
		/// </summary>
		BasicCollection getCurrentRelatedCollection(EnumCouplingDirection couplingDirection)
		{
			BasicCollection col = null;
			switch(getCurrentRelationsType())
			{
				case ProductsRelationsType.BandedProducts:
					if (couplingDirection == EnumCouplingDirection.CURRENTISMAIN) col = this.ActualItemObject.BandedProducts; else col = this.ActualItemObject.BandedToProducts;
					break;
				case ProductsRelationsType.GroupedProducts:
					if (couplingDirection == EnumCouplingDirection.CURRENTISMAIN) col = this.ActualItemObject.GroupedProducts; else col = this.ActualItemObject.GroupedWithProducts;
					break;
				case ProductsRelationsType.RecommendedProducts:
					if (couplingDirection == EnumCouplingDirection.CURRENTISMAIN) col = this.ActualItemObject.RecommendedProducts; else col = this.ActualItemObject.RecommendedToProducts;
					break;
				case ProductsRelationsType.SpeciallyRecommendedProducts:
					if (couplingDirection == EnumCouplingDirection.CURRENTISMAIN) col = this.ActualItemObject.SpeciallyRecommendedProducts; else col = this.ActualItemObject.SpeciallyRecommendedToProducts;
					break;
				case ProductsRelationsType.AlternativeProducts:
					if (couplingDirection == EnumCouplingDirection.CURRENTISMAIN) col = this.ActualItemObject.AlternateProducts; else col = this.ActualItemObject.AlternateToProducts;
					break;
			}
			return col;
		}

		/// <summary>
		/// Appends a blank row to the grid and gives it the look of an empty row through
		/// clearRelationsGridRow.
		/// </summary>
		private void addEmptyRelationRow()
		{
			dgRelations.Rows.Add();
			int row = dgRelations.Rows.Count - 1;
			clearRelationsGridRow(row);
		}

		/// <summary>
		/// Resets a grid row to its empty state. The null Tag is what UpdateRelationButtons reads
		/// to treat the row as having no relation behind it.
		/// </summary>
		private void clearRelationsGridRow(int row)
		{
			dgRelations.Rows[row].Tag = null;
			if(dgRelations.Rows[row].Cells.Count < 2) return;
			
			dgRelations.Rows[row].Cells[1].Value = null;
			dgRelations.Rows[row].Cells[2].Value = null;
			dgRelations.Rows[row].Cells[3].Value = string.Empty;

			// Column 0 shows a fixed image from imageList and is centred, while the three text
			// columns are left-aligned.
			dgRelations.Rows[row].Cells[0].Value = imageList.Images[1];
			dgRelations.Rows[row].Cells[1].Style.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dgRelations.Rows[row].Cells[2].Style.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dgRelations.Rows[row].Cells[3].Style.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dgRelations.Rows[row].Cells[0].Style.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;

			// Colours rows alternately by index parity from the theme. For example, row 0 gets the
			// EvenDgRow colour and row 1 gets the OddDgRow colour.
			if(row % 2 != 0)
			{
				dgRelations.Rows[row].Cells[0].Style.BackColor = dgRelations.Rows[row].Cells[1].Style.BackColor = dgRelations.Rows[row].Cells[2].Style.BackColor = dgRelations.Rows[row].Cells[3].Style.BackColor = ThemeColorManager.GetColorElementData(ColorElement.OddDgRow).FirstColor;
			}
			else
			{
				dgRelations.Rows[row].Cells[0].Style.BackColor = dgRelations.Rows[row].Cells[1].Style.BackColor = dgRelations.Rows[row].Cells[2].Style.BackColor = dgRelations.Rows[row].Cells[3].Style.BackColor = ThemeColorManager.GetColorElementData(ColorElement.EvenDgRow).FirstColor;
			}
		}

		/// <summary>
		/// Recomputes which relation toolbar buttons are enabled from the grid's row count, the
		/// current selection, read-only mode and the coupling direction. Exceptions are logged
		/// rather than shown.
		/// </summary>
		private void UpdateRelationButtons()
		{
			try
			{
				if(dgRelations.RowCount == 0)
				{
					btnDeleteRelation.Enabled = false;
					tsbBindCopyItem.Enabled = false;
					tsbBindCopy.Enabled = false;
				}
				else
				{
					btnDeleteRelation.Enabled = dgRelations.SelectedRows.Count > 0 && !this.ReadOnly;
					tsbBindCopyItem.Enabled = btnDeleteRelation.Enabled && !this.ReadOnly;
					tsbBindCopy.Enabled = dgRelations.SelectedRows.Count > 0 && !this.ReadOnly; 
				}

				// Moving rows up or down is offered only when the current product is the main
				// side.
				bool enableUpDown = this._couplingDirection == EnumCouplingDirection.CURRENTISMAIN;
				// These bounds leave out the last grid row. With RowCount 4, Up is enabled for
				// selected rows 1 and 2, and Down for rows 0 and 1.
				btnUp.Enabled = enableUpDown && dgRelations.SelectedRows.Count > 0 && dgRelations.SelectedRows[0].Index >= 1 && dgRelations.SelectedRows[0].Index < dgRelations.RowCount - 1 && !this.ReadOnly;
				btnDown.Enabled = enableUpDown && dgRelations.SelectedRows.Count > 0 && dgRelations.SelectedRows[0].Index <= dgRelations.RowCount - 3 && !this.ReadOnly;

				// A selected row whose Tag is null holds no relation, so moving, deleting and
				// copying the item are switched off for it. tsbBindCopy keeps the state set above.
				if(dgRelations.SelectedRows.Count > 0)
				{
					int row = dgRelations.SelectedRows[0].Index;
					object data = dgRelations.Rows[row].Tag;
					if(data == null) 
					{
						btnUp.Enabled = false;
						btnDown.Enabled = false;
						btnDeleteRelation.Enabled = false;
						tsbBindCopyItem.Enabled = false;
					}
				}


			}
			catch(Exception ex)
			{
				ProtocolSender.Instance.LogException(ex, infrastructure);
			}
		}

		private void dgRelations_SelectionChanged(object sender, System.EventArgs e)
		{
			try
			{
				UpdateRelationButtons();
			}
			catch(Exception ex)
			{
				ProtocolSender.Instance.LogException(ex, infrastructure);
			}
		}

		/// <summary>
		/// Changing the relations combo simply rebuilds the grid.
		/// </summary>
		private void cbRelations_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				this.ShowProductRelations();
			}
			catch(Exception ex)
			{
				ProtocolSender.Instance.LogException(ex, infrastructure);
			}
		}

		/// <summary>
		/// Removes the relation behind the selected row, then marks the editor dirty and rebuilds
		/// the grid.
		/// </summary>
		private void btnDeleteRelation_Click(object sender, System.EventArgs e)
		{
			try
			{
				if(this.ReadOnly) return;

				// The grid's Tag carries the collection currently shown in it. When nothing was
				// assigned, the click does nothing.
				BasicCollection col = (BasicCollection)dgRelations.Tag;

				if(col != null)
				{
					// The collection's Tag is a List<int> indexed by grid row. Its entry for the
					// selected row is the value passed to Remove.
					col.Remove(((List<int>)((InShopCollection)col).Tag)[dgRelations.SelectedRows[0].Index]);
					this.DataChanged();
					this.ShowProductRelations();
				}
			}
			catch(Exception ex)
			{
				ProtocolSender.Instance.LogException(ex, infrastructure);
			}
		}

		/// <summary>
		/// Finds the highest Ordering among the main-side relations of the selected kind. It
		/// returns 0 when no item is loaded, the collection is null or the collection is empty.
		/// </summary>
		short GetMaxRelationOrdering()
		{
			if(this.actualItem == null) return 0;

			BasicCollection col = null;
			switch(getCurrentRelationsType())
			{
				case ProductsRelationsType.BandedProducts:
					col = this.ActualItemObject.BandedProducts;
					break;
				case ProductsRelationsType.GroupedProducts:
					col = this.ActualItemObject.GroupedProducts;
					break;
				case ProductsRelationsType.RecommendedProducts:
					col = this.ActualItemObject.RecommendedProducts;
					break;
				case ProductsRelationsType.SpeciallyRecommendedProducts:
					col = this.ActualItemObject.SpeciallyRecommendedProducts;
					break;
				case ProductsRelationsType.AlternativeProducts:
					col = this.ActualItemObject.AlternateProducts;
					break;
			}
			if(col == null) return 0;

			short maxOrdering = 0;
			for(int c = 0; c < ((InShopCollection)col).Count; c++)
			{
				// Each element's "Ordering" value is unboxed as a short. For orderings 10, 30 and
				// 20 the result is 30.
				short ordering = (short)((BaseBusinessObject)((InShopCollection)col)[c]).GetValue("Ordering");
				if(ordering > maxOrdering) maxOrdering = ordering;
			}

			return maxOrdering;
		}

		/// <summary>
		/// Switches between the main and slave views of the relations. It checks the matching menu
		/// item and mirrors that item's image and text on the tsRelationDirection drop-down.
		/// </summary>
		private void setCouplingDirection(EnumCouplingDirection value)
		{
			ToolStripMenuItem itemToCheck = null;
			this.tsRelationDirectionMain.Checked = false;
			this.tsRelationDirectionSlave.Checked = false;
			bool enableUpDown = false;

			switch(value)
			{
				case EnumCouplingDirection.CURRENTISMAIN:
					itemToCheck = this.tsRelationDirectionMain;
					enableUpDown = true;
					break;
				case EnumCouplingDirection.CURRENTISSLAVE:
					itemToCheck = this.tsRelationDirectionSlave;
					break;
			}

			// Up and Down are enabled only for the main side here. UpdateRelationButtons narrows
			// this later by selection and read-only mode.
			btnUp.Enabled = enableUpDown;
			btnDown.Enabled = enableUpDown;

			this.tsRelationDirection.Image = itemToCheck.Image;
			this.tsRelationDirection.Text = itemToCheck.Text;
			itemToCheck.Checked = true;

			// The direction must be stored before ShowProductRelations runs, because the grid is
			// rebuilt for the new direction.
			this._couplingDirection = value;

			this.ShowProductRelations();
		}

		/// <summary>
		/// Lets the user pick products in a selection codebook rooted at the top level. Each chosen
		/// product is added as a relation of the current kind and direction.
		/// </summary>
		private void btnAddRelation_Click(object sender, System.EventArgs e)
		{
			try
			{

				if(this.ReadOnly) return;

				// The root level is passed to the selection codebook as the "SourceLevel"
				// parameter.
				Level source = 
					new Level(infrastructure.BusinessCore, 
					infrastructure.BusinessCore.GetLevelRoot().IDLevel);

				ProductsCodebookForSelection selCodebook = new ProductsCodebookForSelection();
				selCodebook.Infrastructure = this.infrastructure;
				selCodebook.ModuleID = InstanceInfo.ModuleInstance.ModuleUniqueID;

				List<BaseBusinessObject> selection = CodebookHelper.ShowCodebookForSelection(
					true, selCodebook, infrastructure, infrastructure.InterModuleMethodInvoker,
					new CodebookParameter("SourceLevel", source));

				// New relations are numbered after the current maximum of the main-side
				// collection, even when adding on the slave side.
				short actOrdering = this.GetMaxRelationOrdering();

				if(selection.Count > 0)
				{
					for(int c = 0; c < selection.Count; c++)
					{
						CoupledProduct.EnumCoupledSignficance signifiance = this.getCurrentSignificance();

						try
						{
							CoupledProduct relProd = null;

							Product relatedProduct = selection[c] as Product;

							// The main side adds the chosen product as a coupled product of the
							// current one, and the slave side adds the reverse coupling.
							if(_couplingDirection == EnumCouplingDirection.CURRENTISMAIN)
								relProd = this.ActualItemObject.AddNewCoupledProduct(relatedProduct, signifiance);
							else
								relProd = this.ActualItemObject.AddNewCoupledToProduct(relatedProduct, signifiance);

							// Orderings rise in steps of 10 from the current maximum. With a
							// maximum of 30 and two products picked, they get 40 and 50.
							actOrdering += 10;
							relProd.Ordering = actOrdering;
						}
						catch(ESelfBandedProduct)
						{
							// An ESelfBandedProduct for one product shows a localized error. The
							// loop then goes on with the rest, and that product gets no ordering
							// step.
							StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(2272), InstanceInfo.Infrastructure.LanguageManager.GetString(2273), MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
					
					// The editor is marked dirty and the grid rebuilt once, after all products are
					// added, and only when something was selected.
					DataChanged();
					ShowProductRelations();
				}
			}
			catch(Exception ex)
			{
				ProtocolSender.Instance.LogException(ex, infrastructure);
			}
		}

		/// <summary>
		/// The selected tab's Tag holds its ProductsRelationsType. With no tab selected, the
		/// recommended relations are used.
		/// </summary>
		ProductsRelationsType getCurrentRelationsType()
		{
			if(tcRelationTypes.SelectedTab != null)
				return (ProductsRelationsType)tcRelationTypes.SelectedTab.Tag;
			else
				return ProductsRelationsType.RecommendedProducts;
		}

		/// <summary>
		/// Maps the selected relation kind to the significance stored on a new CoupledProduct,
		/// falling back to BANDED when no case matches.
		/// </summary>
		CoupledProduct.EnumCoupledSignficance getCurrentSignificance()
		{
			CoupledProduct.EnumCoupledSignficance relSignificance = CoupledProduct.EnumCoupledSignficance.BANDED;
			switch(getCurrentRelationsType())
			{
				case ProductsRelationsType.BandedProducts:
					relSignificance = CoupledProduct.EnumCoupledSignficance.BANDED;
					break;
				case ProductsRelationsType.GroupedProducts:
					relSignificance = CoupledProduct.EnumCoupledSignficance.GROUPED;
					break;
				case ProductsRelationsType.RecommendedProducts:
					relSignificance = CoupledProduct.EnumCoupledSignficance.RECOMMENDED;
					break;
				case ProductsRelationsType.SpeciallyRecommendedProducts:
					relSignificance = CoupledProduct.EnumCoupledSignficance.SPECIALLYRECOMMENDED;
					break;
				case ProductsRelationsType.AlternativeProducts:
					relSignificance = CoupledProduct.EnumCoupledSignficance.ALTERNATIVE;
					break;
			}
			return relSignificance;
		}

		/// <summary>
		/// Returns the bare file name under which a picture of the given type will be stored on the
		/// product. When that name is already taken, the user is asked for another one. result is
		/// false only when the user cancels, and then the return value is empty.
		/// </summary>
		private string GetImageFileName(string fileName, short imageType, out bool result)
		{
			fileName = System.IO.Path.GetFileName(fileName);
			result = true;

			// A name not yet used for this image type is accepted as it is.
			if(ActualItemObject.PictureExists(fileName, imageType))
			{
				// Proposes the first free numbered variant. If "photo.jpg" and "photo1.jpg" both
				// exist, the proposal is "photo2.jpg".
				int i = 1;
				bool found = false;
				string newName = fileName;
				while(!found)
				{
					newName = System.IO.Path.GetFileNameWithoutExtension(fileName) + i + System.IO.Path.GetExtension(fileName);
					found = !ActualItemObject.PictureExists(newName, imageType);
					i++;
				}
                
				InputQueryForm inputDialog = new InputQueryForm();
				try
				{
					inputDialog.Text = this.infrastructure.LanguageManager.GetString(1721);
					inputDialog.ThinPanel.Text = " " + this.infrastructure.LanguageManager.GetString(1722);
                    inputDialog.LabeledEdit.Text = newName;
                    // The Tag keeps the proposal so the Leave and TextChanged handlers can fall
                    // back to it when the typed name sanitizes to nothing.
                    inputDialog.LabeledEdit.Tag = newName;
                    inputDialog.LabeledEdit.LabelText = this.infrastructure.LanguageManager.GetString(1723);
					inputDialog.LabeledEdit.Leave +=new EventHandler(LabeledEdit_Leave);
					inputDialog.LabeledEdit.TextChanged +=new EventHandler(LabeledEdit_TextChanged);

					if(this.infrastructure != null)
					{
						inputDialog.ButtonOK.Text = this.infrastructure.LanguageManager.GetString(10);
						inputDialog.ButtonCancel.Text = this.infrastructure.LanguageManager.GetString(13);
					}

                    if (inputDialog.ShowDialog() == DialogResult.OK)
                    {
                        // The typed name is stripped of diacritics and sanitized, then checked
                        // again by recursion. A name that still collides opens the dialog once
                        // more.
                        return GetImageFileName(GetNewFileName(newName, DiacriticRemover.RemoveDiacritic(inputDialog.LabeledEdit.Text.Trim())), imageType, out result);
                    }
                    else
                    {
                        result = false;
                        return string.Empty;
                    }
				}
				finally
				{
					// The dialog is disposed on both the OK and cancel paths.
					inputDialog.Dispose();
				}
            }
            else
				return fileName;
        }

		/// <summary>
		/// While the user types, rewrites the label with a localized format that shows the
		/// sanitized name that would be used.
		/// </summary>
		private void LabeledEdit_TextChanged(object sender, System.EventArgs e)
		{
			try
			{
				((AVLabeledEdit)sender).LabelText = string.Format(infrastructure.LanguageManager.GetString(1724), GetNewFileName(((TextBox)sender).Tag.ToString(), DiacriticRemover.RemoveDiacritic(((TextBox)sender).Text.Trim())));
			}
			catch(Exception ex)
			{
				ProtocolSender.Instance.LogException(ex, infrastructure);
			}
		}

		/// <summary>
		/// On leaving the edit box, replaces the typed text with its sanitized form so the user
		/// sees the final name.
		/// </summary>
		private void LabeledEdit_Leave(object sender, System.EventArgs e)
		{
			try
			{
				((TextBox)sender).Text = GetNewFileName(((TextBox)sender).Tag.ToString(), DiacriticRemover.RemoveDiacritic(((TextBox)sender).Text.Trim()));
			}
			catch(Exception ex)
			{
				ProtocolSender.Instance.LogException(ex, infrastructure);
			}
		}

		/// <summary>
		/// Builds a file name from the base name of newFileName, keeping the extension of
		/// oldFileName.
		/// </summary>
		private string GetNewFileName(string oldFileName, string newFileName)
		{
			string nameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(newFileName);
			// Any character outside ASCII letters, digits and underscore becomes an underscore,
			// including spaces and dots inside the base name.
			string allowedChars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789_";
			StringBuilder sb = new StringBuilder();
			
			foreach(char c in nameWithoutExtension)
			{
				if(allowedChars.IndexOf(c) >= 0)
					sb.Append(c);
				else
					sb.Append("_");
			}
			
			string newName = sb.ToString();

			// Collapses runs of underscores to a single one. For example, "a  b" becomes "a__b"
			// and then "a_b".
			while(newName.IndexOf("__") > -1)
				newName = newName.Remove(newName.IndexOf("__"), 1);
            				
			// If nothing usable is left, the old name is returned whole. Otherwise, "my photo!"
			// with old name "photo1.jpg" gives "my_photo_.jpg".
			if(newName == string.Empty)
				newName = oldFileName;
			else
				newName = newName + System.IO.Path.GetExtension(oldFileName);

			return newName;
		}

		/// <summary>
		/// Replaces the product's thumbnail with an image picked from a local path or a URL. The
		/// image is stored as a new SQLFile at product level, and the product's Thumbnail and
		/// IDThumbnail fields are pointed at it.
		/// </summary>
		private void btnAddThumbnail_Click(object sender, System.EventArgs e)
		{
			if(_readOnly) return;

			string fileName = null;
			try
			{
				bool isUrl;
				ImageSelectorReturnType returnType;
				if(Quaretix.InShop.Designer.ImageSelector.ImageSelector.SelectImage(infrastructure, out fileName, out isUrl, out returnType, false))
				{
					string origFileName = fileName;
					bool res;
					// Resolving the name comes first, so cancelling the rename dialog returns
					// before the existing thumbnail is touched.
					origFileName = this.GetImageFileName(fileName, (short)InShopPicture.PictureImageType.Thumbnail, out res);
					if(!res) return;

					// The previous thumbnail file is deleted from the SQL file system and the
					// product's fields are cleared before the new file is created.
					if(this.ActualItemObject.IDThumbnail != string.Empty)
					{
						SQLFile sqlCurrentThumbnail = this.sqlFileSystem.GetFileByID(this.ActualItemObject.IDThumbnail);

						if(sqlCurrentThumbnail != null)
						{
							this.sqlFileSystem.DeleteFile(sqlCurrentThumbnail.ID.ToString());
							this.ActualItemObject.Thumbnail = string.Empty;
							this.ActualItemObject.IDThumbnail = string.Empty;
						}
					}

					if(returnType == ImageSelectorReturnType.Path)
					{
						// Local file: a preview thumbnail is generated into the stream and stored,
						// and the original name, extension and folder are recorded.
						SQLFile sqlFile = sqlFileSystem.CreateFile(Quaretix.InShop.Designer.SQLFS.SQLLevels.Product, ActualItemObject.IDProduct, ActualItemObject.IDProduct);
						using(MemoryStream stream = new MemoryStream())
						{
							int width, height, size;
							if(ImageProcessor.CreateThumbnailFromFile(fileName, stream, infrastructure, out width, out height, out size))
							{
								sqlFile.AssignThumbnailFromStream(stream);
							}

							// Thumbnail gets the resolved unique name, and OriginalFileName is
							// that name without its extension.
							ActualItemObject.Thumbnail = origFileName;
							ActualItemObject.IDThumbnail = sqlFile.ID.ToString();
							sqlFile.OriginalFileName = System.IO.Path.GetFileNameWithoutExtension(ActualItemObject.Thumbnail);
							sqlFile.OriginalExtension = System.IO.Path.GetExtension(fileName);
							sqlFile.OriginalPath = System.IO.Path.GetDirectoryName(fileName);
							sqlFileSystem.SetFileDescription(sqlFile, sqlFile.OriginalExtension);
							sqlFile.DataAssigned = true;
							bool askForResize = false;

							// The main image data is stored whole when no size limit is
							// configured. Otherwise it is loaded through LoadPictureFromFile with
							// the limit and the ask flag.
							Size? maxSize = getMaxThumbnailSizeBySetting(out askForResize);
							if(maxSize == null)
								sqlFile.AssignDataFromFile(fileName);
							else
							{
								using(MemoryStream memStream = new MemoryStream())
								{
									if(Quaretix.InShop.Designer.ImageSelector.ImageProcessor.LoadPictureFromFile(fileName, memStream, infrastructure, maxSize, askForResize, out width, out height, out size))
									{
										sqlFile.AssignDataFromStream(memStream);
									}
								}
							}
							// width and height come from the last image call that ran: the resized
							// load when a limit applies, else the thumbnail creation.
							sqlFile.DataWidth = width;
							sqlFile.DataHeight = height;
							// Files from a local path get ImageType 0 here, while the URL branches
							// below use 1.
							sqlFile.ImageType = 0;
						}
					}
					else
					{
						using(MemoryStream stream = new MemoryStream())
						{
							int width, height, size;
							bool saveAsDefault = false;
							if(isUrl)
							{
								// The branches below handle three results from
								// CreateThumbnailFromURL. On 0, the URL is stored with its
								// thumbnail and size. On 1, the user is asked whether to store the
								// bare URL anyway. On 2, an error is shown and nothing is stored.
								int urlResult = ImageProcessor.CreateThumbnailFromURL(fileName, stream, infrastructure, out width, out height, out size);
								if(urlResult == 0)
								{
									SQLFile sqlFile = sqlFileSystem.CreateFile(Quaretix.InShop.Designer.SQLFS.SQLLevels.Product, ActualItemObject.IDProduct, ActualItemObject.IDProduct);
									sqlFile.OriginalFileName = fileName;
									sqlFile.OriginalExtension = ".url";
									sqlFile.DataAssigned = true;
									sqlFile.DataWidth = width;
									sqlFile.DataHeight = height;
									sqlFile.Size = size;
									sqlFileSystem.SetFileDescription(sqlFile, sqlFile.OriginalExtension);
									sqlFile.ImageType = 1;
									sqlFile.AssignThumbnailFromStream(stream);

									// For URLs, Thumbnail holds the URL itself rather than the
									// name returned by GetImageFileName.
									ActualItemObject.Thumbnail = sqlFile.OriginalFileName.ToString();
									ActualItemObject.IDThumbnail = sqlFile.ID.ToString();
								}
								else if(urlResult == 1)
								{
									if(StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(553), string.Format(infrastructure.LanguageManager.GetString(552), fileName), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
										saveAsDefault = true;
								}
								else if(urlResult == 2)
								{
									StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(553), infrastructure.LanguageManager.GetString(554), MessageBoxButtons.OK, MessageBoxIcon.Error);
								}
							}
							else
								saveAsDefault = true;

							// Stores only the URL record, with no thumbnail image or dimensions.
							// This covers a confirmed fallback and a non-path selection that is
							// not a URL.
							if(saveAsDefault)
							{
								SQLFile sqlFile = sqlFileSystem.CreateFile(Quaretix.InShop.Designer.SQLFS.SQLLevels.Product, ActualItemObject.IDProduct, ActualItemObject.IDProduct);
								sqlFile.OriginalFileName = fileName;
								sqlFile.OriginalExtension = ".url";
								sqlFile.DataAssigned = true;
								sqlFileSystem.SetFileDescription(sqlFile, sqlFile.OriginalExtension);
								sqlFile.ImageType = 1;
								ActualItemObject.Thumbnail = sqlFile.OriginalFileName.ToString();
								ActualItemObject.IDThumbnail = sqlFile.ID.ToString();
							}
						}
					}
					this.DataChanged();
					this.ShowImagesInListBox();
				}
			}
			catch(Exception ex)
			{
				// The selected path or URL is added to the log entry when one is known.
				if(string.IsNullOrEmpty(fileName))
					ProtocolSender.Instance.LogException(ex, infrastructure);
				else
					ProtocolSender.Instance.LogException(ex, infrastructure, "fileName: " + fileName);
			}
		}
        
		/// <summary>
		/// Reads the resize mode and maximum thumbnail size from SQLConfig, using keys specific to
		/// this machine and user name. With nothing stored, the defaults give 800×800 with
		/// askForResize true.
		/// </summary>
		private Size? getMaxThumbnailSizeBySetting(out bool askForResize)
		{
			int resizeMode = 2;
			int maxWidth = 800;
			int maxHeight = 800;

            string moduleName = "Modules.GUI.Codebooks.ProductsCodebook";

			string currentSetting = string.Format("ThumbResizeMode.{0}.{1}", Environment.MachineName, Environment.UserName);
			if(InstanceInfo.Infrastructure.SQLConfig.ValueExists(moduleName, currentSetting))
				resizeMode = InstanceInfo.Infrastructure.SQLConfig.ReadInteger(moduleName, currentSetting);
			currentSetting = string.Format("MaxThumbWidth.{0}.{1}", Environment.MachineName, Environment.UserName);
			if(InstanceInfo.Infrastructure.SQLConfig.ValueExists(moduleName, currentSetting))
				maxWidth = InstanceInfo.Infrastructure.SQLConfig.ReadInteger(moduleName, currentSetting);
			currentSetting = string.Format("MaxThumbHeight.{0}.{1}", Environment.MachineName, Environment.UserName);
			if(InstanceInfo.Infrastructure.SQLConfig.ValueExists(moduleName, currentSetting))
				maxHeight = InstanceInfo.Infrastructure.SQLConfig.ReadInteger(moduleName, currentSetting);

			// Mode 1 resizes without asking, mode 2 asks first, and mode 0 or any other value
			// returns null, so the image is stored unscaled.
			switch(resizeMode)
			{
				case 0:
				default:
					askForResize = false;
					return null;
				case 1:
					askForResize = false;
					return new Size(maxWidth, maxHeight);
				case 2:
					askForResize = true;
					return new Size(maxWidth, maxHeight);
			}
		}

		/// <summary>
		/// Works like btnAddThumbnail_Click but for the product's Picture and IDPicture. The local
		/// file is always stored unscaled.
		/// </summary>
		private void btnAddBigPicture_Click(object sender, System.EventArgs e)
		{
			try
			{
				if(_readOnly) return;

				bool isUrl;
				string fileName;
				ImageSelectorReturnType returnType;
				if(Quaretix.InShop.Designer.ImageSelector.ImageSelector.SelectImage(infrastructure, out fileName, out isUrl, out returnType, false))
				{
					string origFileName = fileName;
					bool res;
					// Names are checked against existing pictures of the Picture type, not
					// thumbnails.
					origFileName = this.GetImageFileName(fileName, (short)InShopPicture.PictureImageType.Picture, out res);
					if(!res) return;

					// The file referenced by IDPicture is deleted and the product's picture fields
					// are cleared before the replacement is stored.
					if(this.ActualItemObject.IDPicture != string.Empty)
					{
						SQLFile sqlCurrentThumbnail = this.sqlFileSystem.GetFileByID(this.ActualItemObject.IDPicture);

						if(sqlCurrentThumbnail != null)
						{
							this.sqlFileSystem.DeleteFile(sqlCurrentThumbnail.ID.ToString());
							this.ActualItemObject.Picture = string.Empty;
							this.ActualItemObject.IDPicture = string.Empty;
						}
					}

					if(returnType == ImageSelectorReturnType.Path)
					{
						SQLFile sqlFile = sqlFileSystem.CreateFile(Quaretix.InShop.Designer.SQLFS.SQLLevels.Product, ActualItemObject.IDProduct, ActualItemObject.IDProduct);
						using(MemoryStream stream = new MemoryStream())
						{
							int width, height, size;
							if(ImageProcessor.CreateThumbnailFromFile(fileName, stream, infrastructure, out width, out height, out size))
							{
								sqlFile.AssignThumbnailFromStream(stream);
							}

							this.ActualItemObject.Picture = origFileName;
							this.ActualItemObject.IDPicture = sqlFile.ID.ToString();
							sqlFile.OriginalFileName = System.IO.Path.GetFileNameWithoutExtension(ActualItemObject.Picture);
							sqlFile.OriginalExtension = System.IO.Path.GetExtension(fileName);
							sqlFile.OriginalPath = System.IO.Path.GetDirectoryName(fileName);
							sqlFileSystem.SetFileDescription(sqlFile, sqlFile.OriginalExtension);
							sqlFile.DataAssigned = true;
							// Unlike the thumbnail path, no size setting is consulted, and the
							// full file data is assigned directly.
							sqlFile.AssignDataFromFile(fileName);
							sqlFile.DataWidth = width;
							sqlFile.DataHeight = height;
							sqlFile.ImageType = 0;
						}
					}
					else
					{
						using(MemoryStream stream = new MemoryStream())
						{
							int width, height, size;
							byte[] data;
							bool saveAsDefault = false;
							if(isUrl)
							{
								// This overload also returns the downloaded image bytes, which are
								// kept as OriginalImage when the result is 0.
								int urlResult = ImageProcessor.CreateThumbnailFromURL(fileName, stream, infrastructure, out width, out height, out size, out data);
                                if (urlResult == 0)
                                {
                                    SQLFile sqlFile = sqlFileSystem.CreateFile(Quaretix.InShop.Designer.SQLFS.SQLLevels.Product, ActualItemObject.IDProduct, ActualItemObject.IDProduct);
                                    sqlFile.OriginalFileName = fileName;
                                    sqlFile.OriginalExtension = ".url";
                                    sqlFile.DataAssigned = true;
                                    sqlFile.DataWidth = width;
                                    sqlFile.DataHeight = height;
                                    sqlFile.Size = size;
                                    sqlFileSystem.SetFileDescription(sqlFile, sqlFile.OriginalExtension);
                                    sqlFile.ImageType = 1;
                                    sqlFile.AssignThumbnailFromStream(stream);
                                    sqlFile.OriginalImage = data;
                                    ActualItemObject.Picture = sqlFile.OriginalFileName.ToString();
                                    ActualItemObject.IDPicture = sqlFile.ID.ToString();
                                }
                                else if (urlResult == 1)
                                {
                                    if (StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(553), string.Format(infrastructure.LanguageManager.GetString(552), fileName), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                                        saveAsDefault = true;
                                }
                                else if (urlResult == 2)
                                {
                                    StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(553), infrastructure.LanguageManager.GetString(554), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
							}
							else
								saveAsDefault = true;

							// Stores a URL-only picture record with no thumbnail, dimensions or
							// original image bytes.
							if(saveAsDefault)
							{
								SQLFile sqlFile = sqlFileSystem.CreateFile(Quaretix.InShop.Designer.SQLFS.SQLLevels.Product, ActualItemObject.IDProduct, ActualItemObject.IDProduct);
								sqlFile.OriginalFileName = fileName;
								sqlFile.OriginalExtension = ".url";
								sqlFile.DataAssigned = true;
								sqlFileSystem.SetFileDescription(sqlFile, sqlFile.OriginalExtension);
								sqlFile.ImageType = 1;
								ActualItemObject.Picture = sqlFile.OriginalFileName.ToString();
								ActualItemObject.IDPicture = sqlFile.ID.ToString();
							}
						}
					}
					this.DataChanged();
					this.ShowImagesInListBox();
				}
			}
			catch(Exception ex)
			{
					ProtocolSender.Instance.LogException(ex, infrastructure);
			}
		}

		/// <summary>
		/// After a localized confirmation, deletes the product's thumbnail file and clears its
		/// thumbnail fields.
		/// </summary>
		private void btnDeleteThumbnail_Click(object sender, System.EventArgs e)
		{
			try
			{
				if(this.ReadOnly) return;

				if(StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(512), infrastructure.LanguageManager.GetString(513), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					SQLFile sqlFile = sqlFileSystem.GetFileByID(ActualItemObject.IDThumbnail);
					// When no file matches IDThumbnail, the product's fields are left unchanged
					// and the editor is not marked dirty.
					if(sqlFile != null)
					{
						this.sqlFileSystem.DeleteFile(sqlFile.ID.ToString());
						ActualItemObject.Thumbnail = string.Empty;
						ActualItemObject.IDThumbnail = string.Empty;
						this.ShowImagesInListBox();
						this.DataChanged();
					}
				}
			}
			catch(Exception ex)
			{
				ProtocolSender.Instance.LogException(ex, infrastructure);
			}
		}
    }
}
