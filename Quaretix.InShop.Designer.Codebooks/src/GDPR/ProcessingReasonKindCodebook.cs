/*
 * A grid codebook for kinds of personal-data processing. PrepareData builds a fresh
 * ProcessingReasonKindCollection named "AllProcessingReasonKinds". The ApplyOtherFilters override
 * then pushes the legacy switch, ordering, a RowNumber field and an optional target-type
 * restriction into that collection. A toolbar toggle added in PrepareGUI flips the legacy flag and
 * reloads the data. CellValueNeeded turns each row into display text: localized names, yes/no,
 * event and condition lists, and the row number. PaintCellBitmap styles the rows: icons and gray
 * text for disabled kinds, italics for locked ones, and bold for the auto-assign column. Editing,
 * sync settings and deletion rules depend on ReadOnly, which comes from the
 * "MANAGER.SETTING.CHANGE" access right.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.GDPR;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.Designer.Codebooks.GDPR
{
    /// <summary>
    /// Druhy zpracování osobních údajů
    /// </summary>
    public class ProcessingReasonKindCodebook : BaseCodebook
    {
        /// <summary>
        /// The button's Checked state and _withoutLegacy are kept separately. The button starts
        /// unchecked while the flag starts true, and each click flips both, so a checked button
        /// means legacy items are included.
        /// </summary>
        private Quaretix.InShop.Designer.GUI.Components.PKToolStripButton btnWithLegacy;

        private System.Type CLIENT_USER_CONTROL_TYPE = typeof(ProcessingReasonKindCodebookEdit);

        /// <summary>
        /// Null means no restriction. When a value is set, ApplyOtherFilters copies it to the
        /// collection's ForTargetType.
        /// </summary>
        private EnumPersonalDataTargetType? _forTargetType;

        /// <summary>
        /// True hides legacy items. This is the starting state.
        /// </summary>
        private bool _withoutLegacy = true;

        public ProcessingReasonKindCodebook()
            : this(null)
        {
        }

        private int langtype = 0;

        public ProcessingReasonKindCodebook(Quaretix.InShop.Designer.Modules.DesignerInfrastructure infrastructure)
            : base(infrastructure)
        {
            this.GridID = 888000200;
        }

        /// <summary>
        /// není-li null, pak se zobrazují pouze ty ProcesingReasonKind pro cílový typ
        /// </summary>
        public EnumPersonalDataTargetType? ForTargetType
        {
            get { return this._forTargetType; }
            set { this._forTargetType = value; }
        }

        /// <summary>
        /// Only in Edit mode is an open editor for the row's PrimaryKey reused: it is restored,
        /// activated, and null is returned. In every other case a new form is built, and its Index
        /// is set except in Insert mode.
        /// </summary>
        public override MasterEditForm GetMasterEditFormForEdit(EditorModes editorMode, int index)
        {
            if (editorMode == EditorModes.Edit)
            {
                MasterEditForm existEditForm = GetOpenedMasterForm(((Quaretix.InShop.BusinessLayer.BaseBusinessObject)this.DataCollection[index]).PrimaryKey);

                if (existEditForm != null)
                {
                    // existuje-li již editor, return
                    if (existEditForm.WindowState == FormWindowState.Minimized)
                        existEditForm.WindowState = FormWindowState.Normal;
                    existEditForm.Activate();
                    return null;
                }
            }

            MasterEditForm editForm = new MasterEditForm(this.GetType().Name, this.Infrastructure, this.Infrastructure.InterModuleMethodInvoker, editorMode);
            editForm.Codebook = this;
            editForm.DataCollection = this.DataCollection;
            if (editorMode != EditorModes.Insert)
                editForm.Index = index;
            // Nastaví klientský GUI
            editForm.ClientUserControl = (System.Windows.Forms.UserControl)Activator.CreateInstance(this.CLIENT_USER_CONTROL_TYPE);
            return editForm;
        }

        protected override void SetSyncStructure()
        {
            // The base values are set first, so these assignments override them. Uploads are
            // allowed only when the codebook is not ReadOnly.
            base.SetSyncStructure();
            syncStructure.SyncType = "SETTINGS";
            syncStructure.SyncEnabled = false;
            syncStructure.DownloadAll = true;
            syncStructure.DownloadChanges = false;
            syncStructure.UploadChanges = !this.ReadOnly;
            syncStructure.UploadAll = !this.ReadOnly;
        }

        public override bool CanDeleteItem(Quaretix.InShop.BusinessLayer.BaseBusinessObject obj)
        {
            if (ReadOnly)
                return false;
            // A built-in kind is refused with a warning naming its TextID.
            if (((ProcessingReasonKind)obj).ISObject.BuiltIn)
            {
                StandardHTMLDialog.Show(Infrastructure.LanguageManager.GetString(326), String.Format(Infrastructure.LanguageManager.GetString(325), ((ProcessingReasonKind)obj).ISObject.TextID), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            return true;
        }

        protected override bool CatchDeleteException(Quaretix.InShop.BusinessLayer.BaseBusinessObject bo, Exception e)
        {
            // Only an ESQLError whose message contains this token is handled here, with a dialog
            // naming the localized Name, and true is returned. Anything else goes to the base
            // handler.
            if (e is Quaretix.InShop.Misc.Exceptions.ESQLError && e.Message.Contains("ECURRENCYINORDER"))
            {
                StandardHTMLDialog.Show(Infrastructure.LanguageManager.GetString(2403), String.Format(Infrastructure.LanguageManager.GetString(2404), ((Quaretix.InShop.BusinessLayer.LangISObjectBase)(bo as ProcessingReasonKind)).Name),
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                return true;
            }
            else
                return base.CatchDeleteException(bo, e);
        }

        public override void PrepareGUI()
        {
            // ReadOnly is set before the base setup runs.
            ReadOnly = !Infrastructure.IsAccessGranted("MANAGER.SETTING.CHANGE");
            base.PrepareGUI();
            InfoPanelPosition = Quaretix.InShop.Designer.Codebooks.BaseCodebook.InfoPanelPositionEnum.RIGHT;
            this.ImageList.Images.Add(Quaretix.InShop.Designer.Codebooks.Properties.Resources.kostka);
            this.ImageList.Images.Add(Quaretix.InShop.Designer.Codebooks.Properties.Resources.kostka_red);

            // The toggle is appended to the toolbar after the base setup. CheckOnClick flips its
            // checked look on each click, while the Click handler flips the filter flag.
            this.btnWithLegacy = new GUI.Components.PKToolStripButton();
            this.btnWithLegacy.CheckOnClick = true;
            this.btnWithLegacy.Text = getText("btnWithLegacy", "Pro starší obj./zák.");
            this.btnWithLegacy.Checked = false;
            this.ToolStrip.Items.Add(this.btnWithLegacy);
            this.btnWithLegacy.Click += new EventHandler(btnWithLegacy_Click);

            if (this.Infrastructure != null)
                this.Infrastructure.LanguageManager.LocalizeControl(this);
        }

        private void btnWithLegacy_Click(object sender, EventArgs e)
        {
            // On the first click, _withoutLegacy goes from true to false and the data is reloaded.
            // The new flag reaches the query through ApplyFilterWithoutLegacy.
            this._withoutLegacy = !this._withoutLegacy;
            this.PrepareData();
        }

        public override void PrepareData()
        {
            // A new collection is built on every call, so WithoutLegacy, ForTargetType, ordering
            // and RowNumber set on the previous one are not carried over and must be applied again
            // by ApplyOtherFilters.
            ProcessingReasonKindCollection obCol = new ProcessingReasonKindCollection(Infrastructure.BusinessCore, "AllProcessingReasonKinds");
            DataCollection = new Quaretix.InShop.Designer.Modules.SortedCollection(obCol);
        }

        protected override bool ApplyOtherFilters()
        {
            // The result is true if legacy items are hidden or a target type is set. For example,
            // with _withoutLegacy false and ForTargetType null, it is false.
            bool result = this.ApplyFilterWithoutLegacy();

            if (this._forTargetType.HasValue)
            {
                // A target type that is set always makes the result true.
                this.ApplyForTargetTypeFilter();
                result = true;
            }

            return result;
        }

        private bool ApplyFilterWithoutLegacy()
        {
            // This cast relies on BasicCollection being the ProcessingReasonKindCollection that
            // PrepareData built.
            ProcessingReasonKindCollection col = (ProcessingReasonKindCollection)DataCollection.BasicCollection;
            col.WithoutLegacy = this._withoutLegacy;

            // The same Ordering constraint goes to both the SQL query and the view filter, so both
            // sort the same way.
            col.DynamicSql.Ordering.Add(new Ordering(this.Infrastructure.BusinessCore.Config.GetConstraint("Ordering")));
            col.ViewFilter.Ordering.Add(new Ordering(this.Infrastructure.BusinessCore.Config.GetConstraint("Ordering")));

            // select RowNumber system field
            col.DynamicSql.SelectedFields.Add(this.Infrastructure.BusinessCore.Config.GetConstraint("RowNumber"));
            // CellValueNeeded reads this RowNumber field back through GetConstraintValue for the
            // rownumber column.
            col.ViewFilter.SelectedFields.Add(this.Infrastructure.BusinessCore.Config.GetConstraint("RowNumber"));
            // The filter counts as applied only when legacy items are hidden.
            return this._withoutLegacy;
        }

        private bool ApplyForTargetTypeFilter()
        {
            ProcessingReasonKindCollection col = (ProcessingReasonKindCollection)DataCollection.BasicCollection;
            col.ForTargetType = this._forTargetType;
            return this._withoutLegacy;
        }

        protected override void PaintCellBitmap(object sender, Quaretix.InShop.Designer.GUI.Components.PaintCellBitmapEventArgs e)
        {
            base.PaintCellBitmap(sender, e);

            // Reset fore color
            e.GridViewCellPaintingEventArgs.CellStyle.ForeColor = this.DataGrid.ForeColor;


            // Rows that are not a ProcessingReasonKind keep only the base painting and the reset
            // colour.
            if (GetItemFromCollection(e.GridViewCellPaintingEventArgs.RowIndex) is ProcessingReasonKind obj)
            {
                // Locked kinds are drawn in italics in every column.
                if (obj.Locked)
                    e.GridViewCellPaintingEventArgs.CellStyle.Font = new Font(e.GridViewCellPaintingEventArgs.CellStyle.Font, FontStyle.Italic);

                // Only the column with ColumnIndex 0 gets an icon: image 1 for disabled kinds,
                // image 0 for enabled ones, from the ImageList filled in PrepareGUI.
                if (e.GridViewCellPaintingEventArgs.ColumnIndex == 0)
                {
                    if (!(obj.Enabled))
                    {
                        e.ImageIndex = 1;
                    }
                    else
                        e.ImageIndex = 0;
                }


                // Disabled kinds get gray text in every column, which overrides the reset above.
                if (!(obj.Enabled))
                {
                    e.GridViewCellPaintingEventArgs.CellStyle.ForeColor = SystemColors.GrayText;
                }


                string name = this.DataGrid.GridDefinition.Columns[e.GridViewCellPaintingEventArgs.ColumnIndex].Name;
                // The name is matched case-insensitively. The cell is bolded only for an enabled
                // kind that is the auto-assign main phase. CellValueNeeded leaves this column's
                // value unset.
                if (string.Compare(name, "autoassignphase", true) == 0)
                {
                    if (obj.Enabled && obj.IsAutoAssignMainPhase)
                    {
                        e.GridViewCellPaintingEventArgs.CellStyle.Font = new Font(e.GridViewCellPaintingEventArgs.CellStyle.Font, FontStyle.Bold);
                    }

                }
            }


        }


        protected override void CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            base.CellValueNeeded(sender, e);
            string collName = this.DataGrid.GridDefinition.Columns[e.ColumnIndex].Name;

            // Column names are compared case-insensitively, and only the first matching branch
            // sets the value.
            var reasonKind = (ProcessingReasonKind)DataCollection[e.RowIndex];

            // The localized Name is tried first, and if reading it throws, TextID is shown
            // instead.
            if (string.Compare(collName, "name", true) == 0)
            {
                try
                {
                    langtype = 0;
                    e.Value = ((LangISObjectBase)reasonKind).Name;
                }
                catch (Exception)
                {
                    langtype = 1;
                    e.Value = reasonKind.TextID;
                }

            }

            else if (string.Compare(collName, "enabled", true) == 0)
            {
                // Shows localized yes or no through getTextAbs, not the raw boolean.
                if (reasonKind.Enabled) 
                    e.Value = getTextAbs("yes");
                else
                    e.Value = getTextAbs("no");

            }

            // Typ uživatele
            else if (string.Compare(collName, "targettype", true) == 0)
            {
                // The lookup key is "TargetType." followed by the enum name, with that enum name
                // itself as the fallback. For a value X the key is "TargetType.X".
                e.Value = getText("TargetType." + reasonKind.TargetType.ToString(), reasonKind.TargetType.ToString());
            }

            // Používáno pro
            else if (string.Compare(collName, "eventslist", true) == 0)
            {
                e.Value = getEventsList(reasonKind);
            }

            else if (string.Compare(collName, "autoassignphase", true) == 0)
            {
                // Dnes už se nepoužívá
            }
            else if (string.Compare(collName, "conditions", true) == 0)
            {
                e.Value = getConditionsList(reasonKind);
            }

            else if (string.Compare(collName, "rownumber", true) == 0)
            {
                // The value comes from the RowNumber field that ApplyFilterWithoutLegacy adds to
                // the query.
                e.Value = reasonKind.GetConstraintValue("RowNumber");
            }

            // The column at display position 0, after any reordering by the user, gets seven
            // leading spaces in front of whatever value was set above.
            if (((System.Windows.Forms.DataGridView)this.DataGrid).Columns[e.ColumnIndex].DisplayIndex == 0)
            {
                e.Value = "       " + e.Value;
            }
        }

        /// <summary>
        /// Collects a key such as "ForSendNews.V" for each condition whose value V narrows the
        /// selection; All and NoValue count as no condition. Each key is localized as "Conditions."
        /// plus the key, and the texts are joined with ", ". With no conditions the result is an em
        /// dash, so if only ForSendNews is V, the cell shows the text for
        /// "Conditions.ForSendNews.V".
        /// </summary>
        private string getConditionsList(ProcessingReasonKind reasonKind)
        {
            List<string> result = new List<string>();

            if (reasonKind.ForCustomerType != EnumCustomerTypeSelection.All && reasonKind.ForCustomerType != EnumCustomerTypeSelection.NoValue)
            {
                result.Add("ForCustomerType." + reasonKind.ForCustomerType.ToString());
            }

            // Unlike the other conditions, only All is skipped here.
            if (reasonKind.ForRegistered != EnumRegisteredSelection.All)
            {
                result.Add("ForRegistered." + reasonKind.ForRegistered.ToString());
            }

            if (reasonKind.ForAccountUsage != EnumAccountUsageSelection.All && reasonKind.ForAccountUsage != EnumAccountUsageSelection.NoValue)
                result.Add("ForAccountUsage." + reasonKind.ForAccountUsage.ToString());

            if (reasonKind.ForAutoRegistered != EnumCheckSelection.All && reasonKind.ForAutoRegistered != EnumCheckSelection.NoValue)
            {
                result.Add("ForAutoRegistered." + reasonKind.ForAutoRegistered.ToString());
            }


            if (reasonKind.ForSendNews != EnumCheckSelection.All && reasonKind.ForSendNews != EnumCheckSelection.NoValue)
            {
                result.Add("ForSendNews." + reasonKind.ForSendNews.ToString());
            }


            if (reasonKind.ForPublicAddress != EnumCheckSelection.All && reasonKind.ForPublicAddress != EnumCheckSelection.NoValue)
            {
                result.Add("ForPublicAddress." + reasonKind.ForPublicAddress.ToString());
            }

            List<string> resultText = new List<string>();

            foreach (string item in result)
            {
                resultText.Add(getText("Conditions." + item));

            }

            if (resultText.Count > 0)
                return string.Join(", ", resultText.ToArray());
            else
                return "—";
        }

        /// <summary>
        /// Joins the localized "Event." plus event-name text of each linked event with ", ". When
        /// there are no events it returns an empty string, not the em dash used for conditions.
        /// </summary>
        private object getEventsList(ProcessingReasonKind reasonKind)
        {
            string result = string.Empty;
            for (int i = 0; i < reasonKind.Events.Count; i++)
            {
                // Each entry is read as a ProcessingReasonKindToEvent through an as-cast before
                // its Event is used.
                ProcessingReasonKindToEvent eventItem = reasonKind.Events[i] as ProcessingReasonKindToEvent;

                string eventDisplay = this.getText("Event." + eventItem.Event.ToString());
                // The separator check looks at the accumulated text. If the first event's text is
                // empty, no comma is placed before the next one.
                if (!String.IsNullOrEmpty(result))
                    result += ", ";
                result += eventDisplay;
            }

            return result;
        }

        public override string ModalWindowCaption
        {
            get
            {
                // Without infrastructure the caption is empty. Otherwise it is the localized
                // "ModalWindowCaption" text, with the Czech string as fallback.
                if (this.Infrastructure != null)
                    return getText("ModalWindowCaption", "Druh zpracování osobních údajů");
                else
                    return String.Empty;
            }
        }

        /// <summary>
        /// Layout setup that puts the info panel on the right, makes it visible and turns on the
        /// detail client area.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ProcessingReasonKindCodebook
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            InfoPanelPosition = BaseCodebook.InfoPanelPositionEnum.RIGHT;
            InfoPanelVisible = true;

            this.Name = "ProcessingReasonKindCodebook";
            this.ShowDetailClientArea = true;
            this.ResumeLayout(false);

        }
    }
}
