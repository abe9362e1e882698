/*
 * Holds helper types for the product codebook editor, plus a codebook variant used for picking
 * products. The comparers sort lists of positions into a product's collections rather than the
 * items themselves. Each of them reads its ActualProduct field on every call.
 * ProductsCodebookForSelection adds a category picker to the tool strip. The picker builds a
 * category tree on first use and shows it in a popup. When the popup closes without being
 * cancelled, the chosen level becomes SourceLevel and PrepareData runs.
 */
using Quaretix.InShop.BusinessLayer;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Design;
using System.Timers;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Codebooks;
using Microsoft.Win32;
using System.Diagnostics.CodeAnalysis;


namespace Quaretix.InShop.Designer.Modules
{
	/// <summary>
	/// User control editing a codebook of products.
	/// </summary>
	public partial class ProductsCodebookEdit : UserControl, IAcceptIntegratedModuleEditor, IMasterEditControl, IChangesListener
	{
		#region Definice

		// Porovnavac pro ProductAssemblies. Kvuli zachovani pozic pri mazani
		// a rychlosteni musi metoda Compare pracovat pouze nad daty,
		// nad kterymi je provedeno Sort. Z toho duvodu pracuje s indexy.

		public class ProductAssembliesComparer : IComparer<int>
		{
			/// <summary>
			/// Must be set before a sort starts, because Compare indexes into this product's
			/// collection on every call.
			/// </summary>
			public Product ActualProduct;	// Aktualni produkt

			/// <summary>
			/// x and y are positions in ComponentGroupForProducts, ordered only by GroupOrdering.
			/// Equal orderings return 0, so the sort alone decides the relative order of such ties.
			/// </summary>
			public int Compare(int x, int y)
			{
				return ActualProduct.ComponentGroupForProducts[x].GroupOrdering.CompareTo(ActualProduct.ComponentGroupForProducts[y].GroupOrdering);
			}
		}


		public class ProductParameterComparer : IComparer<int>
		{
			public Product ActualProduct;	// Aktualni produkt

			public int Compare(int x, int y)
			{
				// Ties on Ordering fall back to CollectionIndex. For example, two parameters with
				// Ordering 5 and CollectionIndex 7 and 2 sort as 2 then 7, so the result is always
				// a full order.
				int c = ActualProduct.ProductParameters[x].Ordering.CompareTo(ActualProduct.ProductParameters[y].Ordering);
				if (c == 0)
					c = ActualProduct.ProductParameters[x].CollectionIndex.CompareTo(ActualProduct.ProductParameters[y].CollectionIndex);
				return c;
			}
		}

		public class ProductSelectableParameterComparer : IComparer<int>
		{
			public Product ActualProduct;	// Aktualni produkt

			public int Compare(int x, int y)
			{
				// Same two-key rule as the parameter comparer, applied to SelectableProps:
				// Ordering first, then CollectionIndex.
				int c = ActualProduct.SelectableProps[x].Ordering.CompareTo(ActualProduct.SelectableProps[y].Ordering);
				if (c == 0)
					c = ActualProduct.SelectableProps[x].CollectionIndex.CompareTo(ActualProduct.SelectableProps[y].CollectionIndex);
				return c;
			}
		}

		/// <summary>
		/// Pairs a unit enum value with a quantity of that unit. The amount starts at 1 when it is
		/// not set.
		/// </summary>
		private class ContentUnitWithAmount
		{
			public Enum Unit;
			public double Amount = 1;

			public override string ToString()
			{
				// Amount 2.5 with unit X formats as "2.5 X", using the current culture's number
				// format.
				return string.Format("{0} {1}", Amount, Unit.ToString());
			}

			public override bool Equals(object obj)
			{
				// Anything that is not a ContentUnitWithAmount, including null, compares unequal.
				if (obj is ContentUnitWithAmount)
				{
					var other = obj as ContentUnitWithAmount;
					// Both the amount, compared exactly as a double, and the unit must match.
					return Amount == other.Amount && Unit.Equals(other.Unit);
				}
				else
					return false;
			}
		}

		#endregion

		private enum EnumCouplingDirection
		{
			CURRENTISMAIN,
			CURRENTISSLAVE
		}

		/// <summary>
		/// The numeric values 0–22 are fixed. The comments name the product property each flag
		/// mirrors. Sign1–Sign10 fill the values 8–17.
		/// </summary>
		public enum ProductFlag
		{
			Action = 0, // product.IsAction
			Hidden = 1, // product.IsHidden
			New = 2, // product.IsNew
			NotInStore = 3, // product.IsNotInStore
			Preparing = 4, // product.IsPreparing
			PriceHidden = 5, // product.IsPriceHidden
			Sale = 6, // product.IsSale
			SaleForbidden = 7, // product.IsSaleForbidden
			Sign1 = 8,
			Sign2 = 9,
			Sign3 = 10,
			Sign4 = 11,
			Sign5 = 12,
			Sign6 = 13,
			Sign7 = 14,
			Sign8 = 15,
			Sign9 = 16,
			Sign10 = 17,
			Tip = 18  , // product.IsTip
			FreeShipping  = 19 , // product.IsFreeShipping
			FreeShippingForOrder = 20 ,//product.IsFreeShippingForOrder
			Forbidden = 21,	//product.IsForbidden
			XmlForbidden = 22	//product.IsForbiddenForXml
		}
	}


	[Quaretix.InShop.Designer.Codebooks.BaseClassType(typeof(ProductsCodebook))]
	public class ProductsCodebookForSelection : ProductsCodebook
	{
		private ToolStripLabel tsSelectCategoryLabel;
		private ToolStripButton tsBtnSelectCategory;
		private AVCategoryTreeView catTreeViewSelect;
		protected ImageList catImageList;
		/// <summary>
		/// Makes sure the category tree is loaded only once, on the first button click.
		/// </summary>
		private bool _treeLoaded = false;
		private System.ComponentModel.IContainer components = null;

		public ProductsCodebookForSelection()
			: base()
		{
			// The tool strip is made visible so it can show the category path label and the picker
			// button.
			UserToolStrip.Visible = true;

			// Shows a dash until SourceLevelChanged replaces it with the path of the current
			// level.
			tsSelectCategoryLabel = new ToolStripLabel("–");
			tsSelectCategoryLabel.BackColor = SystemColors.ControlLightLight;
			this.UserToolStrip.Items.Add(tsSelectCategoryLabel);

			tsBtnSelectCategory = new ToolStripButton("...");
			tsBtnSelectCategory.Click += tsBtnSelectCategory_Click;
			this.UserToolStrip.Items.Add(tsBtnSelectCategory);

			catImageList = new ImageList();
			catTreeViewSelect = new AVCategoryTreeView();
			catTreeViewSelect.Infrastructure = Infrastructure;
			// The tree stays hidden in this control's Controls and is shown only inside the popup.
			catTreeViewSelect.Visible = false;
			catTreeViewSelect.Size = new Size(300, 500);
			catTreeViewSelect.NodeMouseDoubleClick += catTreeViewSelect_NodeMouseDoubleClick;
			catTreeViewSelect.KeyPress += catTreeViewSelect_KeyPress;
			this.Controls.Add(catTreeViewSelect);

			catImageList.ColorDepth = ColorDepth.Depth8Bit;
			catImageList.ImageSize = new System.Drawing.Size(16, 16);
			catImageList.TransparentColor = System.Drawing.Color.Transparent;
			// Icons are added in a fixed order because the tree picks them by index, 0 to 7, as
			// noted on each line.
			catImageList.Images.Add(global::Quaretix.InShop.Designer.Modules.Properties.Resources.category_root);           // Root               (0)
			catImageList.Images.Add(global::Quaretix.InShop.Designer.Modules.Properties.Resources.shadow_cube_red);          // Aktivní kategorie  (1)
			catImageList.Images.Add(global::Quaretix.InShop.Designer.Modules.Properties.Resources.shadow_cube_orange);       // Potomci rodiče     (2)
			catImageList.Images.Add(global::Quaretix.InShop.Designer.Modules.Properties.Resources.folder);                   // Uzel na cestě k aktivní kategorii (3)
			catImageList.Images.Add(global::Quaretix.InShop.Designer.Modules.Properties.Resources.cube_bw);                  // Aktivní kategorie je skryta (4)
			catImageList.Images.Add(global::Quaretix.InShop.Designer.Modules.Properties.Resources.folder_bw);                // Uzel na cestě k aktivní kategorii, která je skryta (5)
			catImageList.Images.Add(global::Quaretix.InShop.Designer.Modules.Properties.Resources.folder_red);               // Aktivní kategorie je zakázaná k prodeji (6)
			catImageList.Images.Add(global::Quaretix.InShop.Designer.Modules.Properties.Resources.folder_blue);              // Uzel na cestě k aktivní kategorii, která je zakázaná k prodeji (7)	


		}

		void catTreeViewSelect_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Enter closes the popup through the reference stored in Tag. popup_Closed then
			// applies the selection.
			if(e.KeyChar == '\r')
			{
				PKPopup popup = catTreeViewSelect.Tag as PKPopup;
				popup.Close();
			}
		}

		void catTreeViewSelect_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			PKPopup popup = catTreeViewSelect.Tag as PKPopup;
			popup.Close();
		}

		void tsBtnSelectCategory_Click(object sender, EventArgs e)
		{
			// The tree is loaded on the first click only. Later clicks reuse the loaded nodes.
			if (!_treeLoaded)
			{
				catTreeViewSelect.Infrastructure = Infrastructure;
				catTreeViewSelect.ViewMode = CategoryTreeViewMode.Normal;
				catTreeViewSelect.ImageList = catImageList;
				catTreeViewSelect.LoadTree();
				_treeLoaded = true;
			}
			// Preselects the current SourceLevel so the tree opens at the active category.
			catTreeViewSelect.SelectLevel(this.SourceLevel);

			// Each click creates a new popup and hooks its own Closed handler.
			PKPopup popup = new PKPopup(catTreeViewSelect);
			popup.DropShadowEnabled = true;
			catTreeViewSelect.Tag = popup;	// nutny pro ovladani zavreni okna

			popup.Closed += popup_Closed;
			popup.Show(this.UserToolStrip);
		}

		private void popup_Closed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			PKPopup senderPopup = sender as PKPopup;
			// A cancelled popup leaves SourceLevel and the data unchanged.
			if (!senderPopup.Cancelled)
			{
				Level selectedLevel = catTreeViewSelect.GetSelectedLevel();
				// If no level is selected, nothing changes.
				if (selectedLevel != null)
				{
					// SourceLevel is set before PrepareData so that the data is prepared for the
					// newly chosen level.
					this.SourceLevel = selectedLevel;
					this.PrepareData();
				}
			}
		}

		protected override void SourceLevelChanged()
		{
			// Keeps the tool strip label in step with each change of source level.
			tsSelectCategoryLabel.Text = SourceLevel.GetLevelPath();
		}

		protected override BasicCollection getCollection()
		{
			return base.getCollection();


		}

		protected override bool getMenuSettingsVisible()
		{
			// The selection variant hides the settings menu.
			return false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
	}
}
