/*
 * Lets a user edit the boolean default of a product property, either inheriting the property's own
 * default or setting an own value. CodebookEdit must be assigned first: its setter localizes the
 * texts, and every other method reads the edited object through it. ShowData takes a snapshot for
 * undo and fills the radios, and each user change goes through AcceptData, which writes
 * DB_DefaultBool and raises OnDataChanged, and then through showData, which redraws. The shared
 * eventsDisabled flag keeps those redraws from firing the change handlers again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Modules.Properties;

namespace Quaretix.InShop.Designer.Modules.PropertiesSettings
{
    public partial class BooleanPropertySettings : UserControl, IProductPropertyInterface
    {
        #region Fields

        /// <summary>
        /// Copy of the stored row, taken by ShowData and used by ResetData to undo edits; null
        /// while the object is still new, so reset does nothing.
        /// </summary>
        private ProductPropertyRefinement originalObject = null;
        private ProductsCodebookEdit codebookEdit;

        #endregion
        #region Constructor

        public BooleanPropertySettings()
        {
            InitializeComponent();
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised after AcceptData or ResetData has changed the edited object.
        /// </summary>
        public event EventHandler OnDataChanged;

        #endregion

        #region Public methods

        /// <summary>
        /// Applies localized texts, then disables every input and hides reset when the codebook is
        /// read-only.
        /// </summary>
        void UpdateGUI()
        {
            cbUseDefault.Text = codebookEdit.Infrastructure.LanguageManager.GetString(775);
            rbOn.Text = codebookEdit.Infrastructure.LanguageManager.GetString(829);
            rbOff.Text = codebookEdit.Infrastructure.LanguageManager.GetString(830);

            rbDefOn.Text = codebookEdit.Infrastructure.LanguageManager.GetString(829); // --Ano
            rbDefOff.Text = codebookEdit.Infrastructure.LanguageManager.GetString(830); // -- NE
            
            codebookEdit.Infrastructure.LanguageManager.LocalizeControl(this);
            if (codebookEdit.ReadOnly)
            {
                cbUseDefault.Enabled = false;
                rbDefOff.Enabled = false;
                rbDefOn.Enabled = false;
                rbOff.Enabled = false;
                rbOn.Enabled = false;
                btnReset.Visible = false;
            }
        }

        #endregion

        public ProductsCodebookEdit CodebookEdit
        {
            get { return codebookEdit; }
            set
            {
                codebookEdit = value;
                // Texts are refreshed on each assignment, so the edit object must carry its
                // Infrastructure before being set.
                UpdateGUI();
            }
        }

        private bool eventsDisabled = false;

        #region IProductPropertyInterface Members

        public EnumPropertyType PropertyType
        {
            get { return EnumPropertyType.Boolean; }
        }

        /// <summary>
        /// With no codebook attached the control counts as read-only, so AcceptData writes nothing.
        /// </summary>
        private bool ReadOnly
        {
            get
            {
                if (codebookEdit != null)
                    return codebookEdit.ReadOnly;
                return true;
            }
        }

        /// <summary>
        /// Entry point for loading: fills the controls, then keeps a freshly loaded copy of the
        /// saved row for undo.
        /// </summary>
        public void ShowData()
        {
            showData();
            if (((BaseBusinessObject)codebookEdit.ActualObjectProperty).GetTotalSaveState() !=
                EnumSaveState.New)
            {
                originalObject = new ProductPropertyRefinement(codebookEdit.Infrastructure.BusinessCore,
                                                               ((BaseBusinessObject)codebookEdit.ActualObjectProperty).
                                                                   PrimaryKey);
            }
            else
            {
                originalObject = null;
            }
            // Reset is offered only for a saved object that now has unsaved edits, and never when
            // read-only.
            btnReset.Enabled = !ReadOnly && ((BaseBusinessObject)codebookEdit.ActualObjectProperty).GetTotalSaveState() ==
                               EnumSaveState.Edited;
        }

        /// <summary>
        /// Redraws every radio from the edited object; the caller need not care about handlers,
        /// since eventsDisabled is set for the whole run and cleared in finally even if a read
        /// throws.
        /// </summary>
        void showData()
        {
            eventsDisabled = true;
            try
            {
                ulPropertyName.Text = codebookEdit.Infrastructure.LanguageManager.GetString(808);// Vychozi skladova hodnota, ktera je pouzita pokud neni nastaveno jine nastavenim
                rbDefOn.Checked = codebookEdit.ActualObjectProperty.Property.DefaultBool;
                rbDefOff.Checked = !rbDefOn.Checked;

                // All fonts go back to regular first, because an earlier call may have bolded a
                // different button.
                rbOn.Font = new Font(rbDefOn.Font, FontStyle.Regular);
                rbOff.Font = new Font(rbDefOn.Font, FontStyle.Regular);
                rbDefOn.Font = new Font(rbDefOn.Font, FontStyle.Regular);
                rbDefOff.Font = new Font(rbDefOn.Font, FontStyle.Regular);

                if (codebookEdit.ActualObjectProperty != null)
                {
                    // A null DB_DefaultBool means no own value is stored, so the inherited default
                    // is shown and its matching button is bolded.
                    if (codebookEdit.ActualObjectProperty.DB_DefaultBool == null)
                    {
                        cbUseDefault.Checked = true;
                        rbUseDefault.Checked = true;
                        rbOn.Enabled = rbOff.Enabled = !ReadOnly;
                        if (codebookEdit.ActualObjectProperty.DefaultBool)
                        {
                            rbOn.Checked = true;
                            rbDefOn.Font = new Font(rbDefOn.Font, FontStyle.Bold);
                        }
                        else
                        {
                            rbOff.Checked = true;
                            rbDefOff.Font = new Font(rbDefOn.Font, FontStyle.Bold);
                        }
                    }
                    else
                    {
                        cbUseDefault.Checked = false;
                        rbUseOwn.Checked = true;
                        rbOn.Enabled = rbOff.Enabled = !ReadOnly;
                        // An own value is stored: for example, DB_DefaultBool true checks rbOn and
                        // bolds it, marking it as the value in force.
                        if (codebookEdit.ActualObjectProperty.DB_DefaultBool == true)
                        {
                            rbOn.Checked = true;
                            rbOn.Font = new Font(rbDefOn.Font, FontStyle.Bold);
                        }
                        else
                        {
                            rbOff.Checked = true;
                            rbOff.Font = new Font(rbDefOn.Font, FontStyle.Bold);
                        }
                    }
                }
            }
            finally
            {
                eventsDisabled = false;
            }
        }

        /// <summary>
        /// Puts focus on the first value button instead of the control itself.
        /// </summary>
        public void Focus()
        {
            rbOn.Focus();
        }
        #endregion

        /// <summary>
        /// Wired to both mode radios as well as the hidden checkbox: it stores the chosen mode and
        /// redraws.
        /// </summary>
        private void cbUseDefault_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled)
                return;
            AcceptData();
            showData();
        }


        private void ResetData()
        {
            if (originalObject != null)
            {
                // Overwrites the edited object with the stored copy, after which the save state
                // decides whether reset stays enabled.
                originalObject.CopyTo(codebookEdit.ActualObjectProperty);
                showData();
                btnReset.Enabled = ((BaseBusinessObject) codebookEdit.ActualObjectProperty).GetTotalSaveState() ==
                                   EnumSaveState.Edited && !ReadOnly;
                if (OnDataChanged != null)
                    OnDataChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Choosing the default mode stores null; otherwise rbOn.Checked is stored, so true for
        /// rbOn and false for rbOff.
        /// </summary>
        private void AcceptData()
        {
            if (ReadOnly)
                return;
            if (codebookEdit == null || codebookEdit.ActualObjectProperty == null)
                return;
            if (rbUseDefault.Checked)
                codebookEdit.ActualObjectProperty.DB_DefaultBool = null;
            else
                codebookEdit.ActualObjectProperty.DB_DefaultBool = rbOn.Checked;
            // Any accepted change offers reset, but only when a stored copy exists to go back to.
            btnReset.Enabled = originalObject != null && !ReadOnly;
            if (OnDataChanged != null)
                OnDataChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Picking a value implies an own setting, so rbUseOwn is checked before the value is
        /// stored; that check fires no second store because the early return only applies during
        /// showData.
        /// </summary>
        private void RadioCheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled)
                return;
            rbUseOwn.Checked = true;
            AcceptData();
            showData();
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            ResetData();
        }

        /// <summary>
        /// Swaps to a grey icon so a disabled reset button looks inactive.
        /// </summary>
        private void btnReset_EnabledChanged(object sender, EventArgs e)
        {
            if (btnReset.Enabled)
                btnReset.Image = Resources.Undo_16x16;
            else
                btnReset.Image = Resources.Undo_grey_16x16;
        }

        /// <summary>
        /// The arrow keys move focus between the two value buttons, Right from rbOn to rbOff and
        /// Left back.
        /// </summary>
        private void rbOn_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Right)
                rbOff.Focus();
        }

        private void rbOff_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Left)
                rbOn.Focus();
        }
    }
}
