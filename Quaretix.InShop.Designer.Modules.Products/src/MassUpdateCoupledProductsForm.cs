/*
 * A dialog for picking which kinds of product coupling to change and, optionally, a set of
 * products; callers read the result through Significances and BandedProducts after it closes. The
 * constructor fills the checked list with every significance value except the two complication
 * values, then localizes the form. Assigning Mode moves controls and loads mode-specific texts.
 * The radio buttons, the product picker and item checks all end in UpdateBtnOk, which enables OK
 * only when the current choices are complete.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using B = Quaretix.InShop.BusinessLayer;
using C = Quaretix.InShop.Designer.Codebooks;

namespace Quaretix.InShop.Designer.Modules
{
    public partial class MassUpdateCoupledProductsForm : Form
    {

        /// <summary>
        /// Products picked through the codebook selector. The list is replaced on every pick and
        /// cleared when the user switches back to all products.
        /// </summary>
        private List<B.Product> _BandedProducts = new List<B.Product>();
        /// <summary>
        /// Defaults to REMOVE. setupMode runs only when Mode is assigned, so until then the layout
        /// is the one built by the designer.
        /// </summary>
        private AddRemoveMode _Mode = AddRemoveMode.REMOVE;


        public enum AddRemoveMode { 
            ADD,
            REMOVE
        }

         public MassUpdateCoupledProductsForm()
        {
            InitializeComponent();
            fillSignificances();
            InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
        }

         /// <summary>
         /// Assigning Mode is what applies the layout, the texts and the tooltip. ProductsCount
         /// should therefore be set before Mode, or lblMain shows the count that was current at
         /// that moment.
         /// </summary>
         public AddRemoveMode Mode { 
             get { return _Mode; }
             set {
                 _Mode = value;
                 setupMode();
             }
         
         }

         public int ProductsCount { 
             get;
             set;
         }

         /// <summary>
         /// In ADD mode both radio buttons are hidden and radioButton2 is forced on. If that
         /// changes its state, CheckedChanged enables the product picker, because products are
         /// required in this mode. The picker and its label then move up beside lblMain.
         /// </summary>
         private void setupMode() {
             if (_Mode == AddRemoveMode.ADD)
             {
                 radioButton1.Visible = false;
                 radioButton2.Checked = true;
                 radioButton2.Visible = false;
                 btnSelectProducts.Top = lblMain.Top - 7;
                 lblSelectedProducts.Top = lblMain.Bottom + 4;
             }
             else
             {
                 radioButton1.Visible = true;
                 radioButton2.Visible = true;
                 btnSelectProducts.Top = radioButton2.Top -7;
                 lblSelectedProducts.Top = radioButton2.Bottom + 4;
             }

             // Stretches the label down to 2 px above label1. For example, a top of 89 with label1
             // at 135 gives a height of 44.
             lblSelectedProducts.Height = label1.Top - 2 - lblSelectedProducts.Top; 
             // Resource keys carry the mode name as a suffix, for example "lblMain.ADD", and the
             // localized text receives ProductsCount as its {0}.
             lblMain.Text = string.Format(getText("lblMain." + _Mode.ToString()), ProductsCount);
             this.Text = getText("Text." + _Mode.ToString());
             mkToolTip1.SetToolTip(lblSelectedProducts, getText("lblSelectedProducts.ToolTip." + _Mode.ToString()));
         }

        /// <summary>
        /// BeginUpdate/EndUpdate stop repainting while items are added. The finally block ends the
        /// update even if filling throws.
        /// </summary>
        private void fillSignificances()
        {
            chklSignificances.BeginUpdate();
            try
            {
                chklSignificances.Items.Clear();
                foreach (B.CoupledProduct.EnumCoupledSignficance significance in Enum.GetValues(typeof(B.CoupledProduct.EnumCoupledSignficance)))
                {
                    if (significance != B.CoupledProduct.EnumCoupledSignficance.ComlicationAfterSale && significance != B.CoupledProduct.EnumCoupledSignficance.COMPLICATION) chklSignificances.Items.Add(significance);
                }
            }
            finally { chklSignificances.EndUpdate();         }
        }

        /// <summary>
        /// Builds a new list on every call, so each read of Significances is a separate snapshot.
        /// Editing the returned list does not change which items are checked.
        /// </summary>
        private List<B.CoupledProduct.EnumCoupledSignficance> getCheckedSignificances()
        {
            List<B.CoupledProduct.EnumCoupledSignficance> res = new List<B.CoupledProduct.EnumCoupledSignficance>();


            foreach (object item in chklSignificances.CheckedItems){
                if(item is B.CoupledProduct.EnumCoupledSignficance) {
                    res.Add((B.CoupledProduct.EnumCoupledSignficance)item); 
                }
            }
            return res;
        }

        /// <summary>
        /// Seznam významů pro vazby, které se mají změnit
        /// </summary>
        public List<B.CoupledProduct.EnumCoupledSignficance> Significances { 
            get { return getCheckedSignificances(); }
        }

        public List<B.Product> BandedProducts { 
            get { return _BandedProducts; }
        }
        /// <summary>
        /// Only the displayed text is replaced. The items themselves stay enum values, which is
        /// what lets getCheckedSignificances type-test them.
        /// </summary>
        private void chklSignificances_Format(object sender, ListControlConvertEventArgs e)
        {
            if (e.Value is B.CoupledProduct.EnumCoupledSignficance)
            {
                string s = getText("Significance." + ((B.CoupledProduct.EnumCoupledSignficance)e.Value).ToString());
                e.Value = s;
            }
        }

        private string getText(string key) { 
            return InstanceInfo.Infrastructure.LanguageManager.GetString(this, key);
        }

        /// <summary>
        /// Shared by both radio buttons. Leaving "selected products" discards the picked products
        /// and resets the label, which in turn rechecks OK.
        /// </summary>
        private void radioButton2_CheckedChanged(object sender, EventArgs e)
        {
            btnSelectProducts.Enabled = radioButton2.Checked;
            if (!radioButton2.Checked) { 
                _BandedProducts.Clear();
                BandedProductsChanged();
            }else UpdateBtnOk();
        }

        /// <summary>
        /// Joins products as "[catalogue number] name" with a comma and two spaces, for example
        /// "[A1] Chair,  [B2] Table". An empty list shows a localized placeholder instead.
        /// </summary>
        private void BandedProductsChanged() { 
            string text = string.Empty;

            foreach (B.Product p in _BandedProducts) {
                if (!string.IsNullOrEmpty(text)) text += ",  ";
                text += string.Format("[{0}] {1}", p.CatalogueNumber, p.Name);             
            }

            if (string.IsNullOrEmpty(text)) { 
                text = getText("lblSelectedProducts.Empty");
            }

            lblSelectedProducts.Text = text;
            UpdateBtnOk();
        }

        /// <summary>
        /// In REMOVE mode, OK needs at least one significance plus either "all products" or at
        /// least one picked product. In ADD mode, picked products are always required.
        /// </summary>
        private void UpdateBtnOk() {
            if (_Mode == AddRemoveMode.REMOVE) btnOK.Enabled = (radioButton1.Checked || _BandedProducts.Count > 0) && Significances.Count > 0;
            else btnOK.Enabled = _BandedProducts.Count > 0 && Significances.Count > 0;
        }

        /// <summary>
        /// The picker's result replaces the whole selection, and only Product items are kept.
        /// </summary>
        private void btnSelectProducts_Click(object sender, EventArgs e)
        {
            List<B.BaseBusinessObject> clctn = C.CodebookHelper.ShowCodebookForSelection(true, new ProductsCodebookForSelection(), InstanceInfo.Infrastructure, InstanceInfo.Infrastructure.InterModuleMethodInvoker, new C.CodebookParameter[] { new C.CodebookParameter("SourceLevel", InstanceInfo.Infrastructure.BusinessCore.GetLevelRoot()) });
            _BandedProducts.Clear();
            foreach (B.BaseBusinessObject b in clctn)
            {
                if (b is B.Product) _BandedProducts.Add((B.Product)b);
            }
            BandedProductsChanged();
        }

        private void MassClearCoupledProductsForm_Load(object sender, EventArgs e)
        {

        }

        private void chklSignificances_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// ItemCheck fires before CheckedItems reflects the change. The recheck is therefore posted
        /// with BeginInvoke so UpdateBtnOk runs after the new state is applied.
        /// </summary>
        private void chklSignificances_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            this.BeginInvoke( new ItemCheckEventHandler(chklSignificances_ItemChecked), sender, e);
        }

        private void chklSignificances_ItemChecked(object sender, ItemCheckEventArgs e)
        {
            UpdateBtnOk();
        }
        
    }
}
