/*
 * Shows one product in a detail view whose sections are stacked inside pnlClientArea, and lets the
 * user reorder those sections and keep section sizes. The constructor puts up/down arrow buttons
 * on five header panels and records each header's ancestor directly under pnlClientArea in
 * _movablePanels. The order of that list is what reorderPanels applies to pnlClientArea. Each move
 * edits the list, saves it through FormPlacementManager using the PanelPositions property, and
 * rebuilds the child order; the constructor asks the same manager to load PanelPositions and
 * IsFirstLineFull back. Minimized flags for each section are read from and written to SQL
 * configuration under keys built from the machine name, the user name and a section key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules.Properties;
using Quaretix.InShop.Designer.SQLFS;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Modules.Aukro;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Product detail implementace v modulu Products.
    /// </summary>
    public partial class ProductFullDetail : UserControl
    {
        /// <summary>
        /// Infrastruktura designeru, např. databázové připojení.
        /// </summary>
        private DesignerInfrastructure infrastructure;

        /// <summary>
        /// Produkt pro zobrazení nebo editaci.
        /// </summary>
        private Quaretix.InShop.BusinessLayer.Product product;

        /// <summary>
        /// Zachovaný původní produkt.
        /// </summary>
        private Quaretix.InShop.BusinessLayer.Product oldProduct;

        /// <summary>
        /// Cache souborů zobrazovaných ve vlastnostech produktu
        /// </summary>
        private SQLFileSystem sqlFileSystem;
        
        /// <summary>
        /// Section pro uchovávání šířek/výšek panelů (Minimalizace/Maximalizace)
        /// </summary>
        private const string CONFIG_DETAIL_AREA_SECTION_NAME = "Modules.GUI.Codebooks.{0}";

        /// <summary>
        /// Klíč pro uchovávání šířek/výšek panelů v sekci - obsahuje jméno uživatele a computeru, ke kterému se vztahuje
        /// parametr podle uživatele
        /// </summary>
        private const string CONFIG_DETAIL_AREA_COMPUTER_USER_PROPERTY = "DetailAreaKey.{0}.{1}.{2}";
        #region ================ Const ================
        /// <summary>
        /// Root section pro uchovávání dat v konfiguračním souboru.
        /// </summary>
        protected const string CONFIG_SECTION_NAME = "Modules.GUI.Codebooks.{0}";

        /// <summary>
        /// Klíč pro uchovávání torpology (souřadnice panelu) dat v konfiguračním souboru.
        /// </summary>
        protected const string PRODUCTSCODEBOOKEDIT_LEFT_COMPUTER_USER_KEY = "ProductsCodebookEdit.Left.{0}.{1}";

        /// <summary>
        /// Klíč pro uchovávání torpology (souřadnice panelu) dat v konfiguračním souboru.
        /// </summary>
        protected const string PRODUCTSCODEBOOKEDIT_TOP_COMPUTER_USER_KEY = "ProductsCodebookEdit.Top.{0}.{1}";

        #endregion ================ Const ================

        /// <summary>
        /// Child controls of the detail view. gpFlags, gpPostage, gpProductsConstraints,
        /// gpEnhancedDescription and gpPictures are the headers that get arrow buttons, and
        /// pnlClientArea is the container whose child order reorderPanels rewrites.
        /// </summary>
        private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel avGradientPanel2;
        private System.Windows.Forms.Panel pnlClientArea;
        private System.Windows.Forms.Panel pnlPicture;
        private Quaretix.InShop.Designer.GUI.Components.ImageListBox imageListBox;
        private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel gpPictures;
        private System.Windows.Forms.Panel pnlDescriptions;
        private System.Windows.Forms.Panel pnlEnhancedDescription;
        private System.Windows.Forms.TextBox tbEnhancedDescription;
        private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel gpEnhancedDescription;
        private System.Windows.Forms.Panel pnlDescription;
        private System.Windows.Forms.TextBox tbDescription;
        private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel gpDescription;
        private System.Windows.Forms.Panel pnlFirstLine;
        private System.Windows.Forms.Panel pnlKeywords;
        private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel gpCategories;
        private System.Windows.Forms.Panel pnlParamsContainer;
        private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel gpParameters;
        private System.Windows.Forms.TextBox tbCatalogueNumber;
        private System.Windows.Forms.PictureBox pbImage;
        private System.Windows.Forms.TextBox tbProductName;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit leManufacturer;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit leMernaJednotka;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit leSupplier;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit leAddedOn;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit leWarranty;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit leKind;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit leType;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit leVATRate;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit leDeliveryTime;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit leItemsInStore;
        private System.Windows.Forms.Label lblHSpace;
        private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel gpFlags;
        private System.Windows.Forms.ListBox lbCategories;
        public System.Windows.Forms.TextBox tbFlags;
        private System.Windows.Forms.Panel pnlProperties;
        private System.Windows.Forms.Panel panel2;
        private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel gpPostage;
        private System.Windows.Forms.Panel pnlPropertiesContainer;
        private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel gpProperties;
        public Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit leWholePackage;
        public Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit leOnePackage;
        public Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit leItemsInPackage;
        public Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit lePackageMass;
        public Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit leMass;
        private System.Windows.Forms.Panel pnlPrices;
        private System.Windows.Forms.Panel panel4;
        private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel gpProductsConstraints;
        private System.Windows.Forms.Panel pnlPricesContainer;
        private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel gpPrices;
        private System.Windows.Forms.Label label1;
        private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel gpKeywords;
        public System.Windows.Forms.TextBox tbKeywords;
        public Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit leAllInOnePack;
        private System.Windows.Forms.DataGridView dgPriceLists;
        private System.Windows.Forms.ToolStrip tsPriceLists;
        private System.Windows.Forms.ToolStripLabel lblCurrency;
        private System.Windows.Forms.ToolStripComboBox cbCurrencies;
        private System.Windows.Forms.ImageList ilImages;
        public Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit leSupportPartialPacking;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit lePriceAmount;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit leUnitAmount;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ToolStrip tsRelations;
        private System.Windows.Forms.ToolStripLabel lblRelations;
        private System.Windows.Forms.ToolStripComboBox cbRelations;
        private System.Windows.Forms.DataGridView dgRelations;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewImageColumn dataGridViewImageColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column3;
        private System.Windows.Forms.DataGridViewImageColumn Column4;
        private System.Windows.Forms.DataGridView dgvProperties;
        private System.Windows.Forms.DataGridViewTextBoxColumn colProperty;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPropValue;
        private System.Windows.Forms.PictureBox picEditPictures;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.PictureBox picEditLongDescription;
        private System.Windows.Forms.PictureBox picEditDescription;
        private System.Windows.Forms.PictureBox picEditRelations;
        private System.Windows.Forms.PictureBox picEditPrices;
        private System.Windows.Forms.PictureBox picEditPost;
        private System.Windows.Forms.PictureBox picEditProperties;
        private System.Windows.Forms.PictureBox picEditKeyWords;
        private System.Windows.Forms.PictureBox picEditFlags;
        private System.Windows.Forms.PictureBox picEditCategories;
        private System.Windows.Forms.PictureBox picEditCommonProperties;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit leChanedOn;
        private System.Windows.Forms.PictureBox pbAukro;
        private System.Windows.Forms.Label lAukroState;
        private System.Windows.Forms.Button btnMoreParameters;
        private System.Windows.Forms.Timer timer1;

        /// <summary>
        /// Nastavení pozic profilů. (jednořádkové oproti víceřádkovým jsou v jiné pozici)
        /// </summary>
        public string PanelPositions
        {
            // Reading gives the current section order as names joined by semicolons. Writing
            // applies a new order only when every name matches a section and the count matches, so
            // a stale or partial string leaves the layout unchanged.
            get { return getMovablePanelNames(); }
            set { updateMovablePanelsPositions(value); }
        }

        /// <summary>
        /// Info o tom, zda pnlFirstLine je v maximalizovaném stavu.
        /// </summary>
        public bool IsFirstLineFull
        {
            // The constructor loads this property together with PanelPositions, so the pair makes
            // up the layout state that FormPlacementManager keeps.
            get { return getIsFirstLineFull(); }
            set { setFirstLineFull(value); }
        }

        private int oldPnlFirstLineHeight = 0;

        /// <summary>
        /// Pro minimalizaci panelu vlastností
        /// </summary>
        private int oldPnlProperties = 0;
        /// <summary>
        /// Pro minimalizaci panelu cen produktu
        /// </summary>
        private int oldPnlPrices = 0;
        /// <summary>
        /// Pro minimalizaci panelu popisu produktu
        /// </summary>
        private int oldPnlDescriptions = 0;
        /// <summary>
        /// Pro minimalizaci panelu obrázků produktu
        /// </summary>
        private int oldPnlPicture = 0;

        /// <summary>
        /// Buttony pro minimalizaci a maximalizaci jednotlivých panelů
        /// </summary>
        Button btnMinFirstLine = new Button();
        Button btnMaxFirstLine = new Button();
        Button btnMinProperties = new Button();
        Button btnMaxProperties = new Button();
        Button btnMinPrices = new Button();
        Button btnMaxPrices = new Button();
        Button btnMinDescriptions = new Button();
        Button btnMaxDescriptions = new Button();
        Button btnMinPicture = new Button();
        Button btnMaxPicture = new Button();

        /// <summary>
        /// Typ rodičovského ovládacího prvku
        /// </summary>
        private Type CLIENT_USER_CONTROL_TYPE = typeof(ProductsCodebookEdit);

        // Panely, které může uživatel přesouvat nahoru/dolů - zachovává pořadí pnl
        private List<Control> _movablePanels = new List<Control>();
        // Panely, pro které se pak vytváří šipky nahoru a šipky dolů (zobrazují se při přejetí myší)
        private List<Control> _gpPanels = new List<Control>();
        /// <summary>
        /// Holds every arrow button made by addUpDownButtons, so that Dispose can release them one
        /// by one.
        /// </summary>
        private List<Button> _buttons = new List<Button>();

        private DateTime dateShowing = DateTime.MinValue;

        private int _lbCategoriesHoveredIndex = -1;

        private System.ComponentModel.IContainer components = null;

        public AuctionProvider aukroProvider { get; set; }
        
        /// <summary>
        /// Event vyvolán při změně vlastnosti produktu.
        /// </summary>
        public event EventHandler EditProductProperty;
        #region ================ Constructors ================

        /// <summary>
        /// Konstruktor detailu produktu v modulu produktů.
        /// </summary>
        public ProductFullDetail()
        {
            // Runs first because the following steps read fields such as gpFlags, pnlPicture,
            // pnlClientArea and toolTip, which must already hold controls.
            InitializeComponent();
            UpgradePanels();
            // Must come before LoadProperties below. This call fills _movablePanels, and the
            // PanelPositions setter can only match names against panels already in that list; with
            // an empty list it returns at the first name.
            SetupUpDownButtons();
            SetUpMinMaxButtons();
            EditButtons();

            // Captures the picture panel height before setMinImagePanelHeight runs, so the
            // original height is still known afterwards.
            oldPnlPicture = pnlPicture.Height;
            setMinImagePanelHeight();

            setFirstLineFull(false);

            // načtení pozic panelů a stavu prvního řádku z konf. souboru
            if (InstanceInfo.Infrastructure != null)
            {
                // Names the two properties to restore, PanelPositions and IsFirstLineFull. The
                // whole block is skipped when no infrastructure is available, and the default
                // order from SetupUpDownButtons then stays.
                InstanceInfo.Infrastructure.FormPlacementManager.LoadProperties(this, string.Empty, "PanelPositions;IsFirstLineFull".Split(';'));
                InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
            }
        }


        /// <summary>
        /// Called after every move so that the new PanelPositions order is stored through
        /// FormPlacementManager and survives the next construction.
        /// </summary>
        private void saveProperties()
        {
            InstanceInfo.Infrastructure.FormPlacementManager.SaveProperties(this, string.Empty, false);
        }

        /// <summary>
        /// Subscribes the eleven header panels to the same SizeChanged handler.
        /// </summary>
        private void EditButtons()
        {
            gpPrices.SizeChanged += new EventHandler(gPanel_SizeChanged);
            gpParameters.SizeChanged += new EventHandler(gPanel_SizeChanged);
            gpCategories.SizeChanged += new EventHandler(gPanel_SizeChanged);
            gpKeywords.SizeChanged += new EventHandler(gPanel_SizeChanged);
            gpProperties.SizeChanged += new EventHandler(gPanel_SizeChanged);
            gpFlags.SizeChanged += new EventHandler(gPanel_SizeChanged);
            gpPostage.SizeChanged += new EventHandler(gPanel_SizeChanged);
            gpProductsConstraints.SizeChanged += new EventHandler(gPanel_SizeChanged);
            gpDescription.SizeChanged += new EventHandler(gPanel_SizeChanged);
            gpEnhancedDescription.SizeChanged += new EventHandler(gPanel_SizeChanged);
            gpPictures.SizeChanged += new EventHandler(gPanel_SizeChanged);
        }

        /// <summary>
        /// _movablePanels starts out in the order of these calls. A header whose pnlClientArea
        /// ancestor is already listed does not add it a second time, so the list can be shorter
        /// than five.
        /// </summary>
        private void SetupUpDownButtons()
        {
            _gpPanels.Add(gpFlags);
            _gpPanels.Add(gpPostage);
            _gpPanels.Add(gpProductsConstraints);
            _gpPanels.Add(gpEnhancedDescription);
            _gpPanels.Add(gpPictures);

            addUpDownButtons(gpFlags);
            addUpDownButtons(gpPostage);
            addUpDownButtons(gpProductsConstraints);
            addUpDownButtons(gpEnhancedDescription);
            addUpDownButtons(gpPictures);
        }

        /// <summary>
        /// Refreshes the enabled state and arrow images of all five headers after any change in
        /// order.
        /// </summary>
        private void updateUpDownButtons()
        {
            updateUpDownButtons(gpFlags);
            updateUpDownButtons(gpPostage);
            updateUpDownButtons(gpProductsConstraints);
            updateUpDownButtons(gpEnhancedDescription);
            updateUpDownButtons(gpPictures);
        }

        /// <summary>
        /// Přenese šipky panelu do popředí.
        /// </summary>
        /// <param name="panel"></param>
        private void updateUpDownButtonPosition(Control panel)
        {
            // Down is brought to the front first and up second, so the up button ends highest in
            // the z-order.
            Button button = getUpButton(panel);
            Button cancelButton = getDownButton(panel);

            cancelButton.BringToFront();
            button.BringToFront();
        }

        /// <summary>
        /// For sections named A, B and C in that order, the result is "A;B;C". An empty list gives
        /// an empty string. The setter splits on the same separator.
        /// </summary>
        private string getMovablePanelNames()
        {
            string names = string.Empty;

            for (int i = 0; i < _movablePanels.Count; i++)
            {
                Control panel = _movablePanels[i];
                if (!string.IsNullOrEmpty(names))
                    names += ";";
                names += panel.Name;
            }

            return names;
        }

        private void updateMovablePanelsPositions(string names)
        {
            // A name is resolved only among the direct children of pnlClientArea. The first
            // unknown name ends the method before the list is touched.
            string[] panelNames = names.Split(';');
            List<Control> controls = new List<Control>();

            for (int i = 0; i < panelNames.Length; i++)
            {
                string panelName = panelNames[i];
                int index = getMovablePanelIndex(panelName);

                if (index != -1)
                {
                    Control panel = _movablePanels[index];
                    controls.Add(panel);
                }
                else return;
            }

            // The method applies nothing unless the string named as many panels as the list holds.
            if (controls.Count == _movablePanels.Count)
            {
                // Each pass removes a panel and reinserts it at i, so position i ends up holding
                // the i-th named panel. For example, list [A,B,C] and names "C;A;B": C goes to 0,
                // then A to 1, then B to 2, which gives [C,A,B].
                for (int i = 0; i < controls.Count; i++)
                {
                    _movablePanels.Remove(controls[i]);
                    _movablePanels.Insert(i, controls[i]);
                }

                updateUpDownButtons();
                reorderPanels();
            }
        }

        /// <summary>
        /// Najde předka prvku, jehož rodičem je pnlClientArea
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        private Control getClientMovablePanel(Control control)
        {
            // Walks up the parent chain, starting with the control itself. It returns the first
            // control whose parent is pnlClientArea. It returns null if the walk reaches this view
            // or runs out of parents.
            Control controlParent = control;
            while (controlParent != null)
            {
                if (controlParent.Parent == pnlClientArea)
                    return controlParent;

                controlParent = controlParent.Parent;

                if (controlParent == this) return null;
            }

            return null;
        }

        #endregion

        /// <summary>
        /// The buttons go on the header, but their Tag holds the header's ancestor under
        /// pnlClientArea, so a click moves the whole section rather than only its header.
        /// </summary>
        private void addUpDownButtons(Panel panel)
        {
            Control controlPanel = getClientMovablePanel(panel);
            if (_movablePanels.IndexOf(controlPanel) == -1)
                _movablePanels.Add(controlPanel);

            Button btnUp = new Button();
            // getUpButton finds this button by this exact name. The down button relies on
            // "downButton" in the same way, so the names must stay in step.
            btnUp.Name = "upButton";
            btnUp.Tag = controlPanel;
            btnUp.BackgroundImage = Resources.arrow_up_8x8;
            btnUp.BackgroundImageLayout = ImageLayout.Center;
            btnUp.Width = 15;
            // Both arrows start hidden and are docked to the right edge of the header.
            btnUp.Visible = false;
            btnUp.BackColor = Color.Transparent;
            btnUp.FlatAppearance.BorderSize = 0;
            btnUp.FlatStyle = FlatStyle.Flat;
            btnUp.Dock = DockStyle.Right;
            btnUp.Click += new EventHandler(btnMovePanelUp_Click);
            panel.Controls.Add(btnUp);

            Button btnDown = new Button();
            btnDown.Name = "downButton";
            btnDown.Tag = controlPanel;
            btnDown.Visible = false;
            btnDown.BackgroundImage = Resources.arrow_down_8x8;
            btnDown.BackgroundImageLayout = ImageLayout.Center;
            btnDown.Width = 15;
            btnDown.BackColor = Color.Transparent;
            btnDown.FlatAppearance.BorderSize = 0;
            btnDown.FlatStyle = FlatStyle.Flat;
            btnDown.Dock = DockStyle.Right;
            btnDown.Click += new EventHandler(btnMovePanelDown_Click);
            panel.Controls.Add(btnDown);

            // The text is looked up under the class name plus this key, for example
            // "ProductFullDetail.UpButton.ToolTip". When no text is found, the tooltip is empty.
            string toolTipContent = getText("UpButton.ToolTip");
            toolTip.IsBalloon = false;
            toolTip.SetToolTip(btnUp, toolTipContent);
            toolTipContent = getText("DownButton.ToolTip");
            toolTip.SetToolTip(btnDown, toolTipContent);

            // Registered here so that Dispose can release the buttons explicitly.
            _buttons.Add(btnUp);
            _buttons.Add(btnDown);
        }

        private string getText(string key)
        {
            return getText(key, string.Empty);
        }

        /// <summary>
        /// Looks up the key prefixed with the runtime type name, so a derived class reads its own
        /// entries. An empty result gives defValue. Without a language manager the method returns
        /// an empty string, not defValue.
        /// </summary>
        private string getText(string key, string defValue)
        {
            if (InstanceInfo.Infrastructure != null && InstanceInfo.Infrastructure.LanguageManager != null)
            {
                string val = InstanceInfo.Infrastructure.LanguageManager.GetString(this.GetType().Name + "." + key);
                if (string.IsNullOrEmpty(val))
                    return defValue;
                else
                    return val;
            }
            else
                return string.Empty;
        }

        private void btnMovePanelUp_Click(object sender, EventArgs e)
        {
            // The Tag holds the section set in addUpDownButtons. The guard index > 0 stops the
            // first section from moving further up.
            Control control = sender as Control;
            Control panel = control.Tag as Control;
            if (panel != null)
            {
                int index = getMovablePanelIndex(panel);
                if (index > 0)
                {
                    movePanelUp(panel);
                }
            }
            // Runs even when nothing moved, so every arrow reflects the current list.
            updateUpDownButtons();
        }

        private void btnMovePanelDown_Click(object sender, EventArgs e)
        {
            Control control = sender as Control;
            Control panel = control.Tag as Control;
            if (panel != null)
            {
                int index = getMovablePanelIndex(panel);
                // The last section, at index Count - 1, cannot move down.
                if (index < _movablePanels.Count - 1)
                {
                    movePanelDown(panel);
                }
            }
            updateUpDownButtons();
        }

        private void updateUpDownButtons(Control control)
        {
            Button btnUp = getUpButton(control);
            Button btnDown = getDownButton(control);
            // Enabled state depends on the section's index in _movablePanels. With three sections,
            // the one at index 0 gets a disabled, grey up arrow and the one at index 2 gets a
            // disabled, grey down arrow.
            Control controlPanel = getClientMovablePanel(control);
            int index = getMovablePanelIndex(controlPanel);
            if (btnUp != null)
            {
                btnUp.Enabled = index > 0;
                if (btnUp.Enabled)
                    btnUp.BackgroundImage = Resources.arrow_up_8x8;
                else
                    btnUp.BackgroundImage = Resources.arrow_up_grey_8x8;
            }
            if (btnDown != null)
            {
                btnDown.Enabled = index < _movablePanels.Count - 1;
                if (btnDown.Enabled)
                    btnDown.BackgroundImage = Resources.arrow_down_8x8;
                else
                    btnDown.BackgroundImage = Resources.arrow_down_grey_8x8;
            }
        }

        private Button getUpButton(Control control)
        {
            // Searches all descendants and returns the first match. Every header's arrow has the
            // same name, so the control passed in must contain only one header with arrows.
            Control[] controls = control.Controls.Find("upButton", true);
            if (controls != null && controls.Length > 0)
                return controls[0] as Button;
            return null;
        }

        private Button getDownButton(Control control)
        {
            Control[] controls = control.Controls.Find("downButton", true);
            if (controls != null && controls.Length > 0)
                return controls[0] as Button;
            return null;
        }

        private int getMovablePanelIndex(string name)
        {
            Control panel = null;
            // searchAllChildren is false, so only top-level section names match. These are exactly
            // the names that getMovablePanelNames produces.
            Control[] controls = pnlClientArea.Controls.Find(name, false);
            if (controls != null && controls.Length > 0)
                panel = controls[0];
            if (panel != null)
                return getMovablePanelIndex(panel);
            else
                return -1;

        }
        private int getMovablePanelIndex(Control panel)
        {
            return _movablePanels.IndexOf(panel);
        }

        /// <summary>
        /// After RemoveAt, the next panel slides into index, so inserting at index + 1 places the
        /// moved panel after it. For example, moving A in [A,B,C]: remove gives [B,C], insert at 1
        /// gives [B,A,C].
        /// </summary>
        private void movePanelDown(Control panel)
        {
            int index = getMovablePanelIndex(panel);
            _movablePanels.RemoveAt(index);
            _movablePanels.Insert(index + 1, panel);
            // The order is saved before the controls are rebuilt, so the stored order matches the
            // list even if the layout pass fails.
            saveProperties();

            reorderPanels();
        }

        private void movePanelUp(Control panel)
        {
            // Moving C in [A,B,C]: index 2, remove gives [A,B], insert at 1 gives [A,C,B].
            int index = getMovablePanelIndex(panel);
            _movablePanels.RemoveAt(index);
            _movablePanels.Insert(index - 1, panel);
            saveProperties();

            reorderPanels();
        }

        private void reorderPanels()
        {
            // Layout is suspended so that removing and re-adding all sections causes one layout
            // pass instead of one per control.
            pnlClientArea.SuspendLayout();
            foreach (Control panel in _movablePanels)
                pnlClientArea.Controls.Remove(panel);

            // Adding in reverse leaves _movablePanels[0] last in the Controls collection. WinForms
            // docks that control first, so for Top-docked sections the first list entry sits
            // highest.
            for (int i = _movablePanels.Count - 1; i >= 0; i--)
            {
                Control panel = _movablePanels[i];
                pnlClientArea.Controls.Add(panel);
            }
            pnlClientArea.ResumeLayout();
        }

        #region ================ Events ================

        private void gPanel_SizeChanged(object sender, EventArgs e)
        {
        }
        #endregion ================ Events ================

        #region ================ Metadata nastavení ================

        /// <summary>
        /// Načtení nastavení panelu pro daného zákazníka
        /// </summary>
        public void LoadCustomerSetting()
        {
            // Uses the instance field infrastructure, not InstanceInfo.Infrastructure, and does
            // nothing while that field is null.
            try
            {
                if (infrastructure != null)
                {
                    string[] keys = new string[] { "Picture", "Descriptions", "Prices", "Properties", "FirstLine" };
                    foreach (string key in keys)
                    {
                        // For example, on machine M, user U and key "Picture", the value is read
                        // from section "Modules.GUI.Codebooks.ProductFullDetail" under key
                        // "DetailAreaKey.M.U.Picture".
                        string value = infrastructure.SQLConfig.ReadString(string.Format(CONFIG_DETAIL_AREA_SECTION_NAME, this.GetType().Name), 
                                                                           string.Format(CONFIG_DETAIL_AREA_COMPUTER_USER_PROPERTY, 
                                                                                                                                    System.Environment.MachineName, 
                                                                                                                                    System.Environment.UserName, 
                                                                                                                                    key));
                        // Only a value equal to true.ToString(), which is "True", triggers the
                        // matching Resize call. Any other value, including "False" or a missing
                        // entry, leaves that section as it is.
                        if (!string.IsNullOrEmpty(value) && value == true.ToString())
                        {
                            switch (key)
                            {
                                case "Picture":
                                    ResizePicture();
                                    break;
                                case "Descriptions":
                                    ResizeDescriptions();
                                    break;
                                case "Prices":
                                    ResizePrices();
                                    break;
                                case "Properties":
                                    ResizeProperties();
                                    break;
                                case "FirstLine":
                                    ResizeFirstLine();
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The first failure shows its message, is logged, and stops the loop, so later
                // keys in the array are not applied.
                MessageBox.Show(ex.Message);
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        /// <summary>
        /// Zápis nastavení panelu pro daného zákazníka
        /// </summary>
        private void SaveCustomerSetting(string areaName, bool isMinimized)
        {
            // Writes under the same section and key layout that LoadCustomerSetting reads. For
            // LoadCustomerSetting to act on the value, areaName must be one of its five keys:
            // Picture, Descriptions, Prices, Properties or FirstLine. The call is skipped when
            // there is no infrastructure or no area name.
            if (infrastructure != null && !string.IsNullOrEmpty(areaName))
            {
                infrastructure.SQLConfig.WriteValue(string.Format(CONFIG_DETAIL_AREA_SECTION_NAME, this.GetType().Name),
                                                    string.Format(CONFIG_DETAIL_AREA_COMPUTER_USER_PROPERTY, 
                                                                  System.Environment.MachineName, 
                                                                  System.Environment.UserName, 
                                                                  areaName), isMinimized);
            }
        }
        #endregion ================ Metadata nastavení ================

        #region ================ Dispose ================

        /// <summary>
        /// Uvolnění zdrojů. Když je metoda volána z metody System.IDisposable.Dispose, disposing se nastaví na true.
        /// Když má metoda hodnotu false, mohla být vyvolána z metody finalizace, takže byste neměli odkazovat na jiné objekty.
        /// </summary>
        /// <param name="disposing">Pokud je true, uvolní zdroje spravované i nespravované, pokud je false, uvolní pouze nespravované.</param>
        protected override void Dispose(bool disposing)
        {
            // The arrow buttons are released only inside this branch. The IsDisposed and Disposing
            // check skips any button already released, for example through its parent panel.
            if (disposing && (components != null))
            {
                components.Dispose();
                foreach (Button control in _buttons)
                {
                    if (!control.IsDisposed && !control.Disposing)
                        control.Dispose();
                }
                // Clearing the list drops references to the released buttons.
                _buttons.Clear();
            }
            // The base class releases the control itself and its remaining children in every case,
            // whatever the branch above did.
            base.Dispose(disposing);
        }
        #endregion ================ Dispose ================
    }
}
