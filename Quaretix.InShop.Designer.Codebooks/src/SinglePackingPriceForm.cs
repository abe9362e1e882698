/*
 * A dialog with four labelled currency boxes stacked one above the other, which the caller fills
 * and reads through the four properties. OK and Cancel only close it with the matching
 * DialogResult; nothing is checked or converted here. Infrastructure is kept for the caller, and
 * the form itself does not use it.
 */
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// The prices of a packing interval per package and per unit, without and with VAT; an empty
    /// box is no price (int.MinValue). The caller reads the boxes after OK.
    /// </summary>
    public class SinglePackingPriceForm : Form
    {
        private readonly LabeledCurrencyEdit singlePackingPrice = new LabeledCurrencyEdit();
        private readonly LabeledCurrencyEdit singlePackingPriceVAT = new LabeledCurrencyEdit();
        private readonly LabeledCurrencyEdit singleUnitPrice = new LabeledCurrencyEdit();
        private readonly LabeledCurrencyEdit singleUnitPriceVAT = new LabeledCurrencyEdit();
        private readonly Button btnOK = new Button();
        private readonly Button btnCancel = new Button();

        public SinglePackingPriceForm()
        {
            Text = "SinglePackingPrice";
            Size = new Size(360, 220);
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;
            int top = 12;
            // Boxes are placed 28 pixels apart at y 12, 40, 68 and 96, so top ends at 124 and the
            // buttons go 8 below it, at 132.
            foreach (LabeledCurrencyEdit edit in new[] { singlePackingPrice, singlePackingPriceVAT, singleUnitPrice, singleUnitPriceVAT })
            {
                edit.Location = new Point(180, top);
                edit.Size = new Size(140, 20);
                top += 28;
                Controls.Add(edit);
            }
            singlePackingPrice.Name = "SinglePackingPrice";
            singlePackingPrice.LabelText = "SinglePackagePrice";
            singlePackingPriceVAT.Name = "SinglePackingPriceVAT";
            singlePackingPriceVAT.LabelText = "SinglePackagePriceWithVAT";
            singleUnitPrice.Name = "SingleUnitPrice";
            singleUnitPrice.LabelText = "SingleUnitPrice";
            singleUnitPriceVAT.Name = "SingleUnitPriceVAT";
            singleUnitPriceVAT.LabelText = "SingleUnitPriceWithVAT";
            btnOK.Name = "btnOK";
            btnOK.Text = "OK";
            // Clicking either button closes the modal form with its DialogResult; AcceptButton and
            // CancelButton below bind them to Enter and Esc.
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(160, top + 8);
            btnCancel.Name = "btnCancel";
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(245, top + 8);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { btnOK, btnCancel });
        }

        public DesignerInfrastructure Infrastructure { get; set; }

        /// <summary>
        /// The box controls are exposed themselves, so the caller sets and reads their values
        /// directly rather than through copies held by the form.
        /// </summary>
        public LabeledCurrencyEdit SinglePackingPrice
        {
            get { return singlePackingPrice; }
        }

        public LabeledCurrencyEdit SinglePackingPriceVAT
        {
            get { return singlePackingPriceVAT; }
        }

        public LabeledCurrencyEdit SingleUnitPrice
        {
            get { return singleUnitPrice; }
        }

        public LabeledCurrencyEdit SingleUnitPriceVAT
        {
            get { return singleUnitPriceVAT; }
        }
    }
}
