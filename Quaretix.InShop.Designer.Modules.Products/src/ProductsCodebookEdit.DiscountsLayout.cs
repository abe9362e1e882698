/*
 * Sets up the controls of the product editor's selectable-properties tab and its discounts and
 * surcharges tab. It nests them into panels and tab pages and wires their events to this class's
 * handlers. All three warning panels share one Paint handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;

using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Modules.Properties;

namespace Quaretix.InShop.Designer.Modules
{
    public partial class ProductsCodebookEdit : UserControl, IAcceptIntegratedModuleEditor, IMasterEditControl, IChangesListener
    {
        /// <summary>
        /// Only assigns properties to control fields and never creates them, so every field must
        /// already be constructed before this runs. Otherwise the first assignment throws a
        /// NullReferenceException.
        /// </summary>
        private void InitializeComponentPart5()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProductsCodebookEdit));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle23 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle24 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle25 = new System.Windows.Forms.DataGridViewCellStyle();
            this.btnAddFromGroup.Image = ((System.Drawing.Image)(resources.GetObject("btnAddFromGroup.Image")));
            this.btnAddFromGroup.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnAddFromGroup.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnAddFromGroup.Name = "btnAddFromGroup";
            this.btnAddFromGroup.Size = new System.Drawing.Size(118, 29);
            this.btnAddFromGroup.Text = "Načíst ze skupiny";
            this.btnAddFromGroup.Click += new System.EventHandler(this.btnAddFromGroup_Click);
            // tpSelectableProperty
            this.tpSelectableProperty.Controls.Add(this.panel15);
            this.tpSelectableProperty.Controls.Add(this.SelectablePropertiesVerticalSplitter);
            this.tpSelectableProperty.Controls.Add(this.panel14);
            this.tpSelectableProperty.Controls.Add(this.pnlSelectableProps);
            this.tpSelectableProperty.Location = new System.Drawing.Point(4, 22);
            this.tpSelectableProperty.Name = "tpSelectableProperty";
            this.tpSelectableProperty.Padding = new System.Windows.Forms.Padding(3);
            this.tpSelectableProperty.Size = new System.Drawing.Size(760, 556);
            this.tpSelectableProperty.TabIndex = 1;
            this.tpSelectableProperty.Text = "Vlastnosti";
            this.tpSelectableProperty.UseVisualStyleBackColor = true;
            // panel15
            this.panel15.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panel15.Controls.Add(this.panel24);
            this.panel15.Controls.Add(this.panel25);
            this.panel15.Controls.Add(this.SelectablePropertiesHorizontalSplitter);
            this.panel15.Controls.Add(this.pnlPropertyInfo);
            this.panel15.Controls.Add(this.tsPropsInfo);
            this.panel15.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel15.Location = new System.Drawing.Point(227, 3);
            this.panel15.Name = "panel15";
            this.panel15.Size = new System.Drawing.Size(530, 550);
            this.panel15.TabIndex = 3;
            // panel24
            this.panel24.BackColor = System.Drawing.SystemColors.Window;
            this.panel24.Controls.Add(this.pnlPropertyClientAreaPanel);
            this.panel24.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel24.Location = new System.Drawing.Point(0, 25);
            this.panel24.Name = "panel24";
            this.panel24.Size = new System.Drawing.Size(530, 426);
            this.panel24.TabIndex = 7;
            // pnlPropertyClientAreaPanel
            this.pnlPropertyClientAreaPanel.BackColor = System.Drawing.SystemColors.Window;
            this.pnlPropertyClientAreaPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlPropertyClientAreaPanel.Location = new System.Drawing.Point(0, 0);
            this.pnlPropertyClientAreaPanel.Name = "pnlPropertyClientAreaPanel";
            this.pnlPropertyClientAreaPanel.Size = new System.Drawing.Size(530, 426);
            this.pnlPropertyClientAreaPanel.TabIndex = 13;
            // panel25
            this.panel25.BackColor = System.Drawing.SystemColors.Window;
            this.panel25.Controls.Add(this.chbMustChoose);
            this.panel25.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel25.Location = new System.Drawing.Point(0, 451);
            this.panel25.Name = "panel25";
            this.panel25.Size = new System.Drawing.Size(530, 36);
            this.panel25.TabIndex = 6;
            // chbMustChoose
            this.chbMustChoose.AutoSize = true;
            this.chbMustChoose.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.chbMustChoose.Location = new System.Drawing.Point(0, 9);
            this.chbMustChoose.Name = "chbMustChoose";
            this.chbMustChoose.Padding = new System.Windows.Forms.Padding(1, 0, 0, 1);
            this.chbMustChoose.Size = new System.Drawing.Size(530, 27);
            this.chbMustChoose.TabIndex = 14;
            this.chbMustChoose.Text = "Vyžadovat od zákazníka vyplnění této vlastnosti";
            this.chbMustChoose.UseVisualStyleBackColor = true;
            this.chbMustChoose.CheckedChanged += new System.EventHandler(this.chbMustChoose_CheckedChanged);
            // SelectablePropertiesHorizontalSplitter
            this.SelectablePropertiesHorizontalSplitter.BackColor = System.Drawing.SystemColors.Window;
            this.SelectablePropertiesHorizontalSplitter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.SelectablePropertiesHorizontalSplitter.Location = new System.Drawing.Point(0, 487);
            this.SelectablePropertiesHorizontalSplitter.Name = "SelectablePropertiesHorizontalSplitter";
            this.SelectablePropertiesHorizontalSplitter.Size = new System.Drawing.Size(530, 3);
            this.SelectablePropertiesHorizontalSplitter.TabIndex = 5;
            this.SelectablePropertiesHorizontalSplitter.TabStop = false;
            this.SelectablePropertiesHorizontalSplitter.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.SplittersMoved);
            // pnlPropertyInfo
            this.pnlPropertyInfo.BackColor = System.Drawing.SystemColors.Window;
            this.pnlPropertyInfo.Controls.Add(this.ulPropInfo2);
            this.pnlPropertyInfo.Controls.Add(this.leDesc2);
            this.pnlPropertyInfo.Controls.Add(this.leMeasurementUnit2);
            this.pnlPropertyInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlPropertyInfo.Location = new System.Drawing.Point(0, 490);
            this.pnlPropertyInfo.Name = "pnlPropertyInfo";
            this.pnlPropertyInfo.Size = new System.Drawing.Size(530, 60);
            this.pnlPropertyInfo.TabIndex = 4;
            // ulPropInfo2
            this.ulPropInfo2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ulPropInfo2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.ulPropInfo2.GradientEndColor = System.Drawing.Color.Transparent;
            this.ulPropInfo2.GradientHeight = 1;
            this.ulPropInfo2.GradientLength = 80;
            this.ulPropInfo2.GradientStartColor = System.Drawing.SystemColors.ControlDark;
            this.ulPropInfo2.LineStartLeft = 0;
            this.ulPropInfo2.LineStartTop = 14;
            this.ulPropInfo2.Location = new System.Drawing.Point(9, 0);
            this.ulPropInfo2.Name = "ulPropInfo2";
            this.ulPropInfo2.Size = new System.Drawing.Size(982, 15);
            this.ulPropInfo2.TabIndex = 20;
            this.ulPropInfo2.Text = "Vlastnosti parametru vyrobku";
            // leDesc2
            this.leDesc2.AcceptsReturn = true;
            this.leDesc2.AcceptsTab = true;
            this.leDesc2.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom 
            | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.leDesc2.BackColor = System.Drawing.SystemColors.Window;
            this.leDesc2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.leDesc2.ClearButtonVisible = false;
            this.leDesc2.ClearOnBack = false;
            this.leDesc2.EmptyText = "";
            this.leDesc2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leDesc2.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leDesc2.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Above;
            this.leDesc2.LabelSpacing = 8;
            this.leDesc2.LabelText = "Popis";
            this.leDesc2.Location = new System.Drawing.Point(93, 39);
            this.leDesc2.Multiline = true;
            this.leDesc2.Name = "leDesc2";
            this.leDesc2.ReadOnly = true;
            this.leDesc2.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.leDesc2.Size = new System.Drawing.Size(982, 14);
            this.leDesc2.TabIndex = 16;
            // leMeasurementUnit2
            this.leMeasurementUnit2.AcceptsReturn = true;
            this.leMeasurementUnit2.AcceptsTab = true;
            this.leMeasurementUnit2.BackColor = System.Drawing.SystemColors.Window;
            this.leMeasurementUnit2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.leMeasurementUnit2.ClearButtonVisible = false;
            this.leMeasurementUnit2.ClearOnBack = false;
            this.leMeasurementUnit2.EmptyText = "";
            this.leMeasurementUnit2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leMeasurementUnit2.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leMeasurementUnit2.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Above;
            this.leMeasurementUnit2.LabelSpacing = 8;
            this.leMeasurementUnit2.LabelText = "Merna jednotka";
            this.leMeasurementUnit2.Location = new System.Drawing.Point(93, 21);
            this.leMeasurementUnit2.Name = "leMeasurementUnit2";
            this.leMeasurementUnit2.ReadOnly = true;
            this.leMeasurementUnit2.Size = new System.Drawing.Size(196, 14);
            this.leMeasurementUnit2.TabIndex = 15;
            // tsPropsInfo
            this.tsPropsInfo.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsPropsInfo.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.tsPropsInfo.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel3,
            this.lblPropertyInfo,
            this.lblPropertyName,
            this.tsEditSelectableParam});
            this.tsPropsInfo.Location = new System.Drawing.Point(0, 0);
            this.tsPropsInfo.Name = "tsPropsInfo";
            this.tsPropsInfo.Size = new System.Drawing.Size(530, 25);
            this.tsPropsInfo.TabIndex = 13;
            this.tsPropsInfo.Text = "toolStrip5";
            // toolStripLabel3
            this.toolStripLabel3.AutoSize = false;
            this.toolStripLabel3.Name = "toolStripLabel3";
            this.toolStripLabel3.Size = new System.Drawing.Size(5, 22);
            // lblPropertyInfo
            this.lblPropertyInfo.Image = ((System.Drawing.Image)(resources.GetObject("lblPropertyInfo.Image")));
            this.lblPropertyInfo.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.lblPropertyInfo.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            this.lblPropertyInfo.Name = "lblPropertyInfo";
            this.lblPropertyInfo.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.lblPropertyInfo.Padding = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.lblPropertyInfo.Size = new System.Drawing.Size(189, 22);
            this.lblPropertyInfo.Text = "Nastavení parametru výrobku";
            this.lblPropertyInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // lblPropertyName
            this.lblPropertyName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblPropertyName.Name = "lblPropertyName";
            this.lblPropertyName.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.lblPropertyName.Size = new System.Drawing.Size(41, 22);
            this.lblPropertyName.Text = "Nazev";
            // tsEditSelectableParam
            this.tsEditSelectableParam.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsEditSelectableParam.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsEditSelectableParam.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsEditSelectableParam.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsEditSelectableParam.Name = "tsEditSelectableParam";
            this.tsEditSelectableParam.Size = new System.Drawing.Size(23, 22);
            this.tsEditSelectableParam.Text = "toolStripButton1";
            this.tsEditSelectableParam.Click += new System.EventHandler(this.tsEditSelectableParam_Click);
            // SelectablePropertiesVerticalSplitter
            this.SelectablePropertiesVerticalSplitter.Location = new System.Drawing.Point(223, 3);
            this.SelectablePropertiesVerticalSplitter.Name = "SelectablePropertiesVerticalSplitter";
            this.SelectablePropertiesVerticalSplitter.Size = new System.Drawing.Size(4, 550);
            this.SelectablePropertiesVerticalSplitter.TabIndex = 4;
            this.SelectablePropertiesVerticalSplitter.TabStop = false;
            this.SelectablePropertiesVerticalSplitter.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.SplittersMoved);
            // panel14
            this.panel14.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel14.Location = new System.Drawing.Point(223, 3);
            this.panel14.Name = "panel14";
            this.panel14.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.panel14.Size = new System.Drawing.Size(534, 550);
            this.panel14.TabIndex = 3;
            // pnlSelectableProps
            this.pnlSelectableProps.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnlSelectableProps.Controls.Add(this.panel13);
            this.pnlSelectableProps.Controls.Add(this.tsProperties);
            this.pnlSelectableProps.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlSelectableProps.Location = new System.Drawing.Point(3, 3);
            this.pnlSelectableProps.Name = "pnlSelectableProps";
            this.pnlSelectableProps.Padding = new System.Windows.Forms.Padding(1);
            this.pnlSelectableProps.Size = new System.Drawing.Size(220, 550);
            this.pnlSelectableProps.TabIndex = 2;
            // panel13
            this.panel13.BackColor = System.Drawing.SystemColors.Window;
            this.panel13.Controls.Add(this.dgSelectableParameters);
            this.panel13.Controls.Add(this.lbSelectableParameters);
            this.panel13.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel13.Location = new System.Drawing.Point(1, 26);
            this.panel13.Name = "panel13";
            this.panel13.Size = new System.Drawing.Size(218, 523);
            this.panel13.TabIndex = 2;
            // dgSelectableParameters
            this.dgSelectableParameters.AllowUserToAddRows = false;
            this.dgSelectableParameters.AllowUserToDeleteRows = false;
            this.dgSelectableParameters.AllowUserToOrderColumns = true;
            this.dgSelectableParameters.AllowUserToResizeRows = false;
            dataGridViewCellStyle23.BackColor = System.Drawing.SystemColors.ControlLight;
            dataGridViewCellStyle23.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.dgSelectableParameters.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle23;
            this.dgSelectableParameters.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgSelectableParameters.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgSelectableParameters.CheckBoxesEnabled = false;
            this.dgSelectableParameters.Collection = null;
            this.dgSelectableParameters.ColumnHeaders = null;
            dataGridViewCellStyle24.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle24.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle24.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            dataGridViewCellStyle24.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle24.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle24.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle24.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgSelectableParameters.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle24;
            this.dgSelectableParameters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgSelectableParameters.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewImageColumn2,
            this.dataGridViewTextBoxColumn7,
            this.dataGridViewTextBoxColumn8});
            dataGridViewCellStyle25.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle25.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle25.Font = new System.Drawing.Font("Tahoma", 8.25F);
            dataGridViewCellStyle25.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle25.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle25.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle25.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgSelectableParameters.DefaultCellStyle = dataGridViewCellStyle25;
            this.dgSelectableParameters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgSelectableParameters.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dgSelectableParameters.EmptyText = "nejsou záznamy";
            this.dgSelectableParameters.EnableSorting = true;
            this.dgSelectableParameters.Location = new System.Drawing.Point(0, 0);
            this.dgSelectableParameters.MultiSelect = false;
            this.dgSelectableParameters.Name = "dgSelectableParameters";
            this.dgSelectableParameters.PageSize = 5000;
            this.dgSelectableParameters.ReadOnly = true;
            this.dgSelectableParameters.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dgSelectableParameters.RowHeadersVisible = false;
            this.dgSelectableParameters.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgSelectableParameters.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgSelectableParameters.ShowEditingIcon = false;
            this.dgSelectableParameters.Size = new System.Drawing.Size(218, 523);
            this.dgSelectableParameters.SortDirection = Quaretix.InShop.Designer.GUI.Components.SortDirection.None;
            this.dgSelectableParameters.SortedColumn = -1;
            this.dgSelectableParameters.TabIndex = 14;
            this.dgSelectableParameters.VirtualMode = true;
            this.dgSelectableParameters.VisibleColumns = null;
            this.dgSelectableParameters.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgSelectableParameters_CellFormatting);
            // dataGridViewImageColumn2
            this.dataGridViewImageColumn2.HeaderText = "";
            this.dataGridViewImageColumn2.Image = global::Quaretix.InShop.Designer.Modules.Properties.Resources.kostka;
            this.dataGridViewImageColumn2.Name = "dataGridViewImageColumn2";
            this.dataGridViewImageColumn2.ReadOnly = true;
            this.dataGridViewImageColumn2.Width = 20;
            // dataGridViewTextBoxColumn7
            this.dataGridViewTextBoxColumn7.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn7.DataPropertyName = "PropertyName";
            this.dataGridViewTextBoxColumn7.FillWeight = 50;
            this.dataGridViewTextBoxColumn7.HeaderText = "Název";
            this.dataGridViewTextBoxColumn7.Name = "dataGridViewTextBoxColumn7";
            this.dataGridViewTextBoxColumn7.ReadOnly = true;
            this.dataGridViewTextBoxColumn7.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn7.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // dataGridViewTextBoxColumn8
            this.dataGridViewTextBoxColumn8.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn8.DataPropertyName = "ParamValue";
            this.dataGridViewTextBoxColumn8.FillWeight = 25;
            this.dataGridViewTextBoxColumn8.HeaderText = "Hodnota";
            this.dataGridViewTextBoxColumn8.Name = "dataGridViewTextBoxColumn8";
            this.dataGridViewTextBoxColumn8.ReadOnly = true;
            this.dataGridViewTextBoxColumn8.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn8.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // lbSelectableParameters
            this.lbSelectableParameters.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lbSelectableParameters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbSelectableParameters.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lbSelectableParameters.FormattingEnabled = true;
            this.lbSelectableParameters.ItemHeight = 18;
            this.lbSelectableParameters.Location = new System.Drawing.Point(0, 0);
            this.lbSelectableParameters.Name = "lbSelectableParameters";
            this.lbSelectableParameters.Size = new System.Drawing.Size(218, 523);
            this.lbSelectableParameters.TabIndex = 8;
            this.lbSelectableParameters.Visible = false;
            this.lbSelectableParameters.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lbParameters_DrawItem);
            this.lbSelectableParameters.SelectedIndexChanged += new System.EventHandler(this.lbSelectableParameters_SelectedIndexChanged);
            // tsProperties
            this.tsProperties.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsProperties.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.tsProperties.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnAddProperty,
            this.btnDeleteProperty,
            this.tsSelectableParamUp,
            this.tsSelectableParamDown,
            this.btnAddPropFromGroup});
            this.tsProperties.Location = new System.Drawing.Point(1, 1);
            this.tsProperties.Name = "tsProperties";
            this.tsProperties.Size = new System.Drawing.Size(218, 25);
            this.tsProperties.TabIndex = 1;
            this.tsProperties.Text = "toolStrip4";
            // btnAddProperty
            this.btnAddProperty.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnAddProperty.Image = ((System.Drawing.Image)(resources.GetObject("btnAddProperty.Image")));
            this.btnAddProperty.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnAddProperty.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnAddProperty.Name = "btnAddProperty";
            this.btnAddProperty.Size = new System.Drawing.Size(23, 22);
            this.btnAddProperty.Text = "Pridat";
            this.btnAddProperty.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            this.btnAddProperty.Click += new System.EventHandler(this.btnAddProperty_Click);
            // btnDeleteProperty
            this.btnDeleteProperty.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnDeleteProperty.Image = ((System.Drawing.Image)(resources.GetObject("btnDeleteProperty.Image")));
            this.btnDeleteProperty.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnDeleteProperty.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnDeleteProperty.Name = "btnDeleteProperty";
            this.btnDeleteProperty.Size = new System.Drawing.Size(23, 22);
            this.btnDeleteProperty.Text = "Odstranit";
            this.btnDeleteProperty.Click += new System.EventHandler(this.btnDeleteProperty_Click);
            // tsSelectableParamUp
            this.tsSelectableParamUp.DataGrid = null;
            this.tsSelectableParamUp.Direction = Quaretix.InShop.Designer.GUI.Components.MKMoveToolStrip.EnumDirection.Up;
            this.tsSelectableParamUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsSelectableParamUp.DownImage = ((System.Drawing.Image)(resources.GetObject("tsSelectableParamUp.DownImage")));
            this.tsSelectableParamUp.DownText = null;
            this.tsSelectableParamUp.Image = ((System.Drawing.Image)(resources.GetObject("tsSelectableParamUp.Image")));
            this.tsSelectableParamUp.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsSelectableParamUp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsSelectableParamUp.ListBox = this.lbSelectableParameters;
            this.tsSelectableParamUp.Name = "tsSelectableParamUp";
            this.tsSelectableParamUp.Size = new System.Drawing.Size(23, 22);
            this.tsSelectableParamUp.Text = null;
            this.tsSelectableParamUp.UpImage = ((System.Drawing.Image)(resources.GetObject("tsSelectableParamUp.UpImage")));
            this.tsSelectableParamUp.UpText = null;
            // tsSelectableParamDown
            this.tsSelectableParamDown.DataGrid = null;
            this.tsSelectableParamDown.Direction = Quaretix.InShop.Designer.GUI.Components.MKMoveToolStrip.EnumDirection.Down;
            this.tsSelectableParamDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsSelectableParamDown.DownImage = ((System.Drawing.Image)(resources.GetObject("tsSelectableParamDown.DownImage")));
            this.tsSelectableParamDown.DownText = null;
            this.tsSelectableParamDown.Image = ((System.Drawing.Image)(resources.GetObject("tsSelectableParamDown.Image")));
            this.tsSelectableParamDown.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsSelectableParamDown.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsSelectableParamDown.ListBox = this.lbSelectableParameters;
            this.tsSelectableParamDown.Name = "tsSelectableParamDown";
            this.tsSelectableParamDown.Size = new System.Drawing.Size(23, 22);
            this.tsSelectableParamDown.Text = null;
            this.tsSelectableParamDown.UpImage = ((System.Drawing.Image)(resources.GetObject("tsSelectableParamDown.UpImage")));
            this.tsSelectableParamDown.UpText = null;
            // btnAddPropFromGroup
            this.btnAddPropFromGroup.Image = ((System.Drawing.Image)(resources.GetObject("btnAddPropFromGroup.Image")));
            this.btnAddPropFromGroup.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnAddPropFromGroup.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnAddPropFromGroup.Name = "btnAddPropFromGroup";
            this.btnAddPropFromGroup.Size = new System.Drawing.Size(118, 22);
            this.btnAddPropFromGroup.Text = "Načíst ze skupiny";
            this.btnAddPropFromGroup.Click += new System.EventHandler(this.btnAddPropFromGroup_Click);
            // tpDiscounts
            this.tpDiscounts.Controls.Add(this.panel28);
            this.tpDiscounts.Location = new System.Drawing.Point(4, 40);
            this.tpDiscounts.Name = "tpDiscounts";
            this.tpDiscounts.Padding = new System.Windows.Forms.Padding(3);
            this.tpDiscounts.Size = new System.Drawing.Size(774, 588);
            this.tpDiscounts.TabIndex = 8;
            this.tpDiscounts.Text = "Slevy a prirazky";
            this.tpDiscounts.UseVisualStyleBackColor = true;
            // panel28
            this.panel28.Controls.Add(this.mkTabControl1);
            this.panel28.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel28.Location = new System.Drawing.Point(3, 3);
            this.panel28.Name = "panel28";
            this.panel28.Size = new System.Drawing.Size(768, 582);
            this.panel28.TabIndex = 6;
            // mkTabControl1
            this.mkTabControl1.Controls.Add(this.tabDicount);
            this.mkTabControl1.Controls.Add(this.tpExtrapay);
            this.mkTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mkTabControl1.Location = new System.Drawing.Point(0, 0);
            this.mkTabControl1.Multiline = true;
            this.mkTabControl1.Name = "mkTabControl1";
            this.mkTabControl1.SelectedIndex = 0;
            this.mkTabControl1.Size = new System.Drawing.Size(768, 582);
            this.mkTabControl1.TabIndex = 1;
            // tabDicount
            this.tabDicount.Controls.Add(this.chbDiscountsDisabled);
            this.tabDicount.Controls.Add(this.gbActionDiscount);
            this.tabDicount.Controls.Add(this.gbDiscountToRecommendedPrice);
            this.tabDicount.Controls.Add(this.gbMarginToBuyingPrice);
            this.tabDicount.Location = new System.Drawing.Point(4, 22);
            this.tabDicount.Name = "tabDicount";
            this.tabDicount.Padding = new System.Windows.Forms.Padding(3);
            this.tabDicount.Size = new System.Drawing.Size(760, 556);
            this.tabDicount.TabIndex = 0;
            this.tabDicount.Text = "Slevy";
            this.tabDicount.UseVisualStyleBackColor = true;
            // chbDiscountsDisabled
            this.chbDiscountsDisabled.AutoSize = true;
            this.chbDiscountsDisabled.Location = new System.Drawing.Point(13, 187);
            this.chbDiscountsDisabled.Name = "chbDiscountsDisabled";
            this.chbDiscountsDisabled.Size = new System.Drawing.Size(266, 17);
            this.chbDiscountsDisabled.TabIndex = 15;
            this.chbDiscountsDisabled.Text = "Na výrobek neaplikovat žádné slevy (kromě akční)";
            this.chbDiscountsDisabled.UseVisualStyleBackColor = true;
            this.chbDiscountsDisabled.CheckedChanged += new System.EventHandler(this.chbDiscountsDisabled_CheckedChanged);
            // gbActionDiscount
            this.gbActionDiscount.Controls.Add(this.pnlInfoAboutDiscountCounting);
            this.gbActionDiscount.Controls.Add(this.gbActionSeason);
            this.gbActionDiscount.Controls.Add(this.gbDiscountValue);
            this.gbActionDiscount.Controls.Add(this.lblShowDiscountPrice);
            this.gbActionDiscount.Controls.Add(this.cbUseActionDiscount);
            this.gbActionDiscount.Location = new System.Drawing.Point(6, 6);
            this.gbActionDiscount.Name = "gbActionDiscount";
            this.gbActionDiscount.Size = new System.Drawing.Size(620, 175);
            this.gbActionDiscount.TabIndex = 0;
            this.gbActionDiscount.TabStop = false;
            this.gbActionDiscount.Text = "Akcni sleva";
            // pnlInfoAboutDiscountCounting
            this.pnlInfoAboutDiscountCounting.Controls.Add(this.pictureBox3);
            this.pnlInfoAboutDiscountCounting.Controls.Add(this.lblInfoAboutDiscountCounting);
            this.pnlInfoAboutDiscountCounting.Location = new System.Drawing.Point(13, 43);
            this.pnlInfoAboutDiscountCounting.Name = "pnlInfoAboutDiscountCounting";
            this.pnlInfoAboutDiscountCounting.Size = new System.Drawing.Size(602, 30);
            this.pnlInfoAboutDiscountCounting.TabIndex = 24;
            this.pnlInfoAboutDiscountCounting.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlDiscountToRecommendedPriceWarning_Paint);
            // pictureBox3
            this.pictureBox3.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.Location = new System.Drawing.Point(0, 0);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(24, 30);
            this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox3.TabIndex = 23;
            this.pictureBox3.TabStop = false;
            // lblInfoAboutDiscountCounting
            this.lblInfoAboutDiscountCounting.BackColor = System.Drawing.Color.Transparent;
            this.lblInfoAboutDiscountCounting.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.lblInfoAboutDiscountCounting.Location = new System.Drawing.Point(24, 0);
            this.lblInfoAboutDiscountCounting.Name = "lblInfoAboutDiscountCounting";
            this.lblInfoAboutDiscountCounting.Size = new System.Drawing.Size(577, 30);
            this.lblInfoAboutDiscountCounting.TabIndex = 22;
            this.lblInfoAboutDiscountCounting.Text = "Sleva se vypocitava z ceny bez DPH.\r\nSleva zadaná v aktualni mene, nemuze byt vetsi" +
    " nezcena bez DPH.";
            this.lblInfoAboutDiscountCounting.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // gbActionSeason
            this.gbActionSeason.Controls.Add(this.dtpActionDiscountValidSince);
            this.gbActionSeason.Controls.Add(this.dtpActionDiscountValidThru);
            this.gbActionSeason.Enabled = false;
            this.gbActionSeason.Location = new System.Drawing.Point(342, 79);
            this.gbActionSeason.Name = "gbActionSeason";
            this.gbActionSeason.Size = new System.Drawing.Size(272, 70);
            this.gbActionSeason.TabIndex = 21;
            this.gbActionSeason.TabStop = false;
            this.gbActionSeason.Text = "Akcni sezona";
            // dtpActionDiscountValidSince
            this.dtpActionDiscountValidSince.IsNull = false;
            this.dtpActionDiscountValidSince.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.dtpActionDiscountValidSince.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.dtpActionDiscountValidSince.LabelSpacing = 0;
            this.dtpActionDiscountValidSince.LabelText = "Platnost od";
            this.dtpActionDiscountValidSince.Location = new System.Drawing.Point(6, 43);
            this.dtpActionDiscountValidSince.Name = "dtpActionDiscountValidSince";
            this.dtpActionDiscountValidSince.Size = new System.Drawing.Size(126, 21);
            this.dtpActionDiscountValidSince.TabIndex = 13;
            this.dtpActionDiscountValidSince.Value = new System.DateTime(2007, 6, 20, 9, 36, 25, 368);
            this.dtpActionDiscountValidSince.ValueChanged += new System.EventHandler(this.dtpActionDiscountValidSince_ValueChanged);
            // dtpActionDiscountValidThru
            this.dtpActionDiscountValidThru.IsNull = false;
            this.dtpActionDiscountValidThru.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.dtpActionDiscountValidThru.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.dtpActionDiscountValidThru.LabelSpacing = 0;
            this.dtpActionDiscountValidThru.LabelText = "Platnost do";
            this.dtpActionDiscountValidThru.Location = new System.Drawing.Point(138, 43);
            this.dtpActionDiscountValidThru.Name = "dtpActionDiscountValidThru";
            this.dtpActionDiscountValidThru.Size = new System.Drawing.Size(126, 21);
            this.dtpActionDiscountValidThru.TabIndex = 14;
            this.dtpActionDiscountValidThru.Value = new System.DateTime(2010, 2, 1, 14, 59, 39, 842);
            this.dtpActionDiscountValidThru.ValueChanged += new System.EventHandler(this.dtpActionDiscountValidThru_ValueChanged);
            // gbDiscountValue
            this.gbDiscountValue.Controls.Add(this.ceDiscountValue);
            this.gbDiscountValue.Controls.Add(this.ceFinallyValue);
            this.gbDiscountValue.Controls.Add(this.ceActionDiscount);
            this.gbDiscountValue.Controls.Add(this.panel29);
            this.gbDiscountValue.Enabled = false;
            this.gbDiscountValue.Location = new System.Drawing.Point(6, 79);
            this.gbDiscountValue.Name = "gbDiscountValue";
            this.gbDiscountValue.Size = new System.Drawing.Size(330, 70);
            this.gbDiscountValue.TabIndex = 20;
            this.gbDiscountValue.TabStop = false;
            this.gbDiscountValue.Text = "Zadejte vyslednou hodnotu slevy nebo procenta";
            // ceDiscountValue
            this.ceDiscountValue.AllowedCurrencySymbols = null;
            this.ceDiscountValue.AutoUpdateInterval = 500;
            this.ceDiscountValue.AutoUpdateValue = true;
            this.ceDiscountValue.CurrencyFormat = "{0}";
            this.ceDiscountValue.CurrencyInputEnabled = false;
            this.ceDiscountValue.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ceDiscountValue.IgnoreDecimalSeparator = false;
            this.ceDiscountValue.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.ceDiscountValue.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.ceDiscountValue.LabelSpacing = 0;
            this.ceDiscountValue.LabelText = "Sleva";
            this.ceDiscountValue.Location = new System.Drawing.Point(6, 43);
            this.ceDiscountValue.MaxLength = 20;
            this.ceDiscountValue.MinusValueEnabled = true;
            this.ceDiscountValue.Name = "ceDiscountValue";
            this.ceDiscountValue.NullString = "(nezadáno)";
            this.ceDiscountValue.NumberFormat = "#,##0.00";
            this.ceDiscountValue.SelectedCurrency = "";
            this.ceDiscountValue.Size = new System.Drawing.Size(100, 21);
            this.ceDiscountValue.TabIndex = 1;
            this.ceDiscountValue.Text = "0";
            this.ceDiscountValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ceDiscountValue.TruncateNumberFormat = "#,##0.";
            this.ceDiscountValue.Value = 0;
            this.ceDiscountValue.OnValueChanged += new System.EventHandler(this.ceDiscountValue_OnValueChanged);
            this.ceDiscountValue.Leave += new System.EventHandler(this.ceDiscountValue_Leave);
            // ceFinallyValue
            this.ceFinallyValue.AllowedCurrencySymbols = null;
            this.ceFinallyValue.AutoUpdateInterval = 500;
            this.ceFinallyValue.AutoUpdateValue = true;
            this.ceFinallyValue.CurrencyFormat = "{0}";
            this.ceFinallyValue.CurrencyInputEnabled = false;
            this.ceFinallyValue.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ceFinallyValue.IgnoreDecimalSeparator = false;
            this.ceFinallyValue.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.ceFinallyValue.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.ceFinallyValue.LabelSpacing = 0;
            this.ceFinallyValue.LabelText = "Vysledna hodnota";
            this.ceFinallyValue.Location = new System.Drawing.Point(224, 43);
            this.ceFinallyValue.MaxLength = 30;
            this.ceFinallyValue.MinusValueEnabled = false;
            this.ceFinallyValue.Name = "ceFinallyValue";
            this.ceFinallyValue.NullString = "(nezadáno)";
            this.ceFinallyValue.NumberFormat = "#,##0.00";
            this.ceFinallyValue.SelectedCurrency = "";
            this.ceFinallyValue.Size = new System.Drawing.Size(100, 21);
            this.ceFinallyValue.TabIndex = 13;
            this.ceFinallyValue.Text = "0";
            this.ceFinallyValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ceFinallyValue.TruncateNumberFormat = "#,##0.";
            this.ceFinallyValue.Value = 0;
            this.ceFinallyValue.OnValueChanged += new System.EventHandler(this.ceFinallyValue_OnValueChanged);
            this.ceFinallyValue.Leave += new System.EventHandler(this.ceFinallyValue_Leave);
            // ceActionDiscount
            this.ceActionDiscount.AllowedCurrencySymbols = null;
            this.ceActionDiscount.AutoUpdateInterval = 500;
            this.ceActionDiscount.AutoUpdateValue = true;
            this.ceActionDiscount.CurrencyFormat = "{0}%";
            this.ceActionDiscount.CurrencyInputEnabled = false;
            this.ceActionDiscount.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ceActionDiscount.IgnoreDecimalSeparator = false;
            this.ceActionDiscount.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.ceActionDiscount.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.ceActionDiscount.LabelSpacing = 0;
            this.ceActionDiscount.LabelText = "Sleva";
            this.ceActionDiscount.Location = new System.Drawing.Point(115, 43);
            this.ceActionDiscount.MaxLength = 30;
            this.ceActionDiscount.MinusValueEnabled = true;
            this.ceActionDiscount.Name = "ceActionDiscount";
            this.ceActionDiscount.NullString = "(nezadáno)";
            this.ceActionDiscount.NumberFormat = "#,##0.00";
            this.ceActionDiscount.SelectedCurrency = "";
            this.ceActionDiscount.Size = new System.Drawing.Size(100, 21);
            this.ceActionDiscount.TabIndex = 8;
            this.ceActionDiscount.Text = "0%";
            this.ceActionDiscount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ceActionDiscount.TruncateNumberFormat = "#,##0.";
            this.ceActionDiscount.Value = 0;
            this.ceActionDiscount.OnValueChanged += new System.EventHandler(this.ceActionDiscount_OnValueChanged);
            this.ceActionDiscount.Leave += new System.EventHandler(this.ceActionDiscount_Leave);
            // panel29
            this.panel29.BackColor = System.Drawing.SystemColors.MenuHighlight;
            this.panel29.Location = new System.Drawing.Point(45, 52);
            this.panel29.Name = "panel29";
            this.panel29.Size = new System.Drawing.Size(200, 3);
            this.panel29.TabIndex = 21;
            // lblShowDiscountPrice
            this.lblShowDiscountPrice.AutoSize = true;
            this.lblShowDiscountPrice.Location = new System.Drawing.Point(7, 152);
            this.lblShowDiscountPrice.Name = "lblShowDiscountPrice";
            this.lblShowDiscountPrice.Size = new System.Drawing.Size(78, 13);
            this.lblShowDiscountPrice.TabIndex = 1;
            this.lblShowDiscountPrice.Text = "lblDiscountInfo";
            this.lblShowDiscountPrice.Visible = false;
            // cbUseActionDiscount
            this.cbUseActionDiscount.AutoSize = true;
            this.cbUseActionDiscount.Location = new System.Drawing.Point(6, 20);
            this.cbUseActionDiscount.Name = "cbUseActionDiscount";
            this.cbUseActionDiscount.Size = new System.Drawing.Size(110, 17);
            this.cbUseActionDiscount.TabIndex = 9;
            this.cbUseActionDiscount.Text = "Pouzit akcni slevu";
            this.cbUseActionDiscount.UseVisualStyleBackColor = true;
            this.cbUseActionDiscount.CheckedChanged += new System.EventHandler(this.cbUseActionDiscount_CheckedChanged);
            // gbDiscountToRecommendedPrice
            this.gbDiscountToRecommendedPrice.Controls.Add(this.pnlDiscountToRecommendedPriceWarning);
            this.gbDiscountToRecommendedPrice.Controls.Add(this.cbMinimalMarginToBuyingPrice);
            this.gbDiscountToRecommendedPrice.Controls.Add(this.ceMinimalMarginToBuyingPrice);
            this.gbDiscountToRecommendedPrice.Controls.Add(this.ceDiscountToRecommendedPrice);
            this.gbDiscountToRecommendedPrice.Controls.Add(this.cbDiscountToRecommendedPrice);
            this.gbDiscountToRecommendedPrice.Location = new System.Drawing.Point(6, 210);
            this.gbDiscountToRecommendedPrice.Name = "gbDiscountToRecommendedPrice";
            this.gbDiscountToRecommendedPrice.Size = new System.Drawing.Size(620, 77);
            this.gbDiscountToRecommendedPrice.TabIndex = 1;
            this.gbDiscountToRecommendedPrice.TabStop = false;
            this.gbDiscountToRecommendedPrice.Text = "Koncova doporucena sleva";
            // pnlDiscountToRecommendedPriceWarning
            this.pnlDiscountToRecommendedPriceWarning.Controls.Add(this.lblDiscountToRecommendedPriceWarning);
            this.pnlDiscountToRecommendedPriceWarning.Controls.Add(this.pictureBox1);
            this.pnlDiscountToRecommendedPriceWarning.Location = new System.Drawing.Point(1, 16);
            this.pnlDiscountToRecommendedPriceWarning.Name = "pnlDiscountToRecommendedPriceWarning";
            this.pnlDiscountToRecommendedPriceWarning.Size = new System.Drawing.Size(602, 30);
            this.pnlDiscountToRecommendedPriceWarning.TabIndex = 14;
            this.pnlDiscountToRecommendedPriceWarning.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlDiscountToRecommendedPriceWarning_Paint);
            // lblDiscountToRecommendedPriceWarning
            this.lblDiscountToRecommendedPriceWarning.BackColor = System.Drawing.Color.Transparent;
            this.lblDiscountToRecommendedPriceWarning.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblDiscountToRecommendedPriceWarning.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.lblDiscountToRecommendedPriceWarning.Location = new System.Drawing.Point(24, 0);
            this.lblDiscountToRecommendedPriceWarning.Name = "lblDiscountToRecommendedPriceWarning";
            this.lblDiscountToRecommendedPriceWarning.Size = new System.Drawing.Size(578, 30);
            this.lblDiscountToRecommendedPriceWarning.TabIndex = 13;
            this.lblDiscountToRecommendedPriceWarning.Text = "Slevu je možné zadat pouze v případě, že je u výrobku přiřazen koncový doporučený" +
    " ceník a zároveň není nastaven koncový ceník.";
            this.lblDiscountToRecommendedPriceWarning.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // pictureBox1
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Left;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(24, 30);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 13;
            this.pictureBox1.TabStop = false;
            // cbMinimalMarginToBuyingPrice
            this.cbMinimalMarginToBuyingPrice.AutoSize = true;
            this.cbMinimalMarginToBuyingPrice.Location = new System.Drawing.Point(1, 49);
            this.cbMinimalMarginToBuyingPrice.Name = "cbMinimalMarginToBuyingPrice";
            this.cbMinimalMarginToBuyingPrice.Size = new System.Drawing.Size(211, 17);
            this.cbMinimalMarginToBuyingPrice.TabIndex = 18;
            this.cbMinimalMarginToBuyingPrice.Text = "Minimalni marze k nakupni cene ve vysi";
            this.cbMinimalMarginToBuyingPrice.UseVisualStyleBackColor = true;
            this.cbMinimalMarginToBuyingPrice.CheckedChanged += new System.EventHandler(this.cbMinimalMarginToBuyingPrice_CheckedChanged);
            // ceMinimalMarginToBuyingPrice
            this.ceMinimalMarginToBuyingPrice.AllowedCurrencySymbols = null;
            this.ceMinimalMarginToBuyingPrice.AutoUpdateInterval = 500;
            this.ceMinimalMarginToBuyingPrice.AutoUpdateValue = true;
            this.ceMinimalMarginToBuyingPrice.CurrencyFormat = "{0}%";
            this.ceMinimalMarginToBuyingPrice.CurrencyInputEnabled = false;
            this.ceMinimalMarginToBuyingPrice.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ceMinimalMarginToBuyingPrice.IgnoreDecimalSeparator = false;
            this.ceMinimalMarginToBuyingPrice.Location = new System.Drawing.Point(286, 47);
            this.ceMinimalMarginToBuyingPrice.MaxLength = 20;
            this.ceMinimalMarginToBuyingPrice.MinusValueEnabled = false;
            this.ceMinimalMarginToBuyingPrice.Name = "ceMinimalMarginToBuyingPrice";
            this.ceMinimalMarginToBuyingPrice.NullString = "(nezadáno)";
            this.ceMinimalMarginToBuyingPrice.NumberFormat = "#,##0.00";
            this.ceMinimalMarginToBuyingPrice.SelectedCurrency = "";
            this.ceMinimalMarginToBuyingPrice.Size = new System.Drawing.Size(44, 21);
            this.ceMinimalMarginToBuyingPrice.TabIndex = 19;
            this.ceMinimalMarginToBuyingPrice.Text = "0%";
            this.ceMinimalMarginToBuyingPrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ceMinimalMarginToBuyingPrice.TruncateNumberFormat = "#,##0.";
            this.ceMinimalMarginToBuyingPrice.Value = 0;
            this.ceMinimalMarginToBuyingPrice.OnValueChanged += new System.EventHandler(this.ceMinimalMarginToBuyingPrice_OnValueChanged);
            // ceDiscountToRecommendedPrice
            this.ceDiscountToRecommendedPrice.AllowedCurrencySymbols = null;
            this.ceDiscountToRecommendedPrice.AutoUpdateInterval = 1500;
            this.ceDiscountToRecommendedPrice.AutoUpdateValue = false;
            this.ceDiscountToRecommendedPrice.CurrencyFormat = "{0}%";
            this.ceDiscountToRecommendedPrice.CurrencyInputEnabled = false;
            this.ceDiscountToRecommendedPrice.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ceDiscountToRecommendedPrice.IgnoreDecimalSeparator = false;
            this.ceDiscountToRecommendedPrice.Location = new System.Drawing.Point(286, 24);
            this.ceDiscountToRecommendedPrice.MaxLength = 20;
            this.ceDiscountToRecommendedPrice.MinusValueEnabled = false;
            this.ceDiscountToRecommendedPrice.Name = "ceDiscountToRecommendedPrice";
            this.ceDiscountToRecommendedPrice.NullString = "(nezadáno)";
            this.ceDiscountToRecommendedPrice.NumberFormat = "#,##0.00";
            this.ceDiscountToRecommendedPrice.SelectedCurrency = "";
            this.ceDiscountToRecommendedPrice.Size = new System.Drawing.Size(44, 21);
            this.ceDiscountToRecommendedPrice.TabIndex = 17;
            this.ceDiscountToRecommendedPrice.Text = "0%";
            this.ceDiscountToRecommendedPrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ceDiscountToRecommendedPrice.TruncateNumberFormat = "#,##0.";
            this.ceDiscountToRecommendedPrice.Value = 0;
            this.ceDiscountToRecommendedPrice.OnValueChanged += new System.EventHandler(this.ceDiscountToRecommendedPrice_OnValueChanged);
            // cbDiscountToRecommendedPrice
            this.cbDiscountToRecommendedPrice.AutoSize = true;
            this.cbDiscountToRecommendedPrice.Location = new System.Drawing.Point(1, 26);
            this.cbDiscountToRecommendedPrice.Name = "cbDiscountToRecommendedPrice";
            this.cbDiscountToRecommendedPrice.Size = new System.Drawing.Size(257, 17);
            this.cbDiscountToRecommendedPrice.TabIndex = 16;
            this.cbDiscountToRecommendedPrice.Text = "Pouzit slevu k doporucene koncove cene ve vysi";
            this.cbDiscountToRecommendedPrice.UseVisualStyleBackColor = true;
            this.cbDiscountToRecommendedPrice.CheckedChanged += new System.EventHandler(this.cbDiscountToRecommendedPrice_CheckedChanged);
            // gbMarginToBuyingPrice
            this.gbMarginToBuyingPrice.Controls.Add(this.pnlMarginToBuyingPriceWarning);
            this.gbMarginToBuyingPrice.Controls.Add(this.ceMarginToBuyingPrice);
            this.gbMarginToBuyingPrice.Controls.Add(this.cbMarginToBuyingPrice);
            this.gbMarginToBuyingPrice.Location = new System.Drawing.Point(6, 293);
            this.gbMarginToBuyingPrice.Name = "gbMarginToBuyingPrice";
            this.gbMarginToBuyingPrice.Size = new System.Drawing.Size(620, 63);
            this.gbMarginToBuyingPrice.TabIndex = 2;
            this.gbMarginToBuyingPrice.TabStop = false;
            this.gbMarginToBuyingPrice.Text = "Marze k nakupni cene";
            // pnlMarginToBuyingPriceWarning
            this.pnlMarginToBuyingPriceWarning.Controls.Add(this.pictureBox2);
            this.pnlMarginToBuyingPriceWarning.Controls.Add(this.lblMarginToBuyingPriceWarning);
            this.pnlMarginToBuyingPriceWarning.Location = new System.Drawing.Point(1, 16);
            this.pnlMarginToBuyingPriceWarning.Name = "pnlMarginToBuyingPriceWarning";
            this.pnlMarginToBuyingPriceWarning.Size = new System.Drawing.Size(602, 30);
            this.pnlMarginToBuyingPriceWarning.TabIndex = 14;
            this.pnlMarginToBuyingPriceWarning.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlDiscountToRecommendedPriceWarning_Paint);
            // pictureBox2
            this.pictureBox2.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox2.Dock = System.Windows.Forms.DockStyle.Left;
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(0, 0);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(24, 30);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox2.TabIndex = 13;
            this.pictureBox2.TabStop = false;
            // lblMarginToBuyingPriceWarning
            this.lblMarginToBuyingPriceWarning.BackColor = System.Drawing.Color.Transparent;
            this.lblMarginToBuyingPriceWarning.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMarginToBuyingPriceWarning.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.lblMarginToBuyingPriceWarning.Location = new System.Drawing.Point(0, 0);
            this.lblMarginToBuyingPriceWarning.Name = "lblMarginToBuyingPriceWarning";
            this.lblMarginToBuyingPriceWarning.Size = new System.Drawing.Size(602, 30);
            this.lblMarginToBuyingPriceWarning.TabIndex = 13;
            this.lblMarginToBuyingPriceWarning.Text = "Slevu je možné zadat pouze v případě, že je u výrobku přiřazen koncový doporučený" +
    " ceník a zároveň není nastaven koncový ceník.";
            this.lblMarginToBuyingPriceWarning.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // ceMarginToBuyingPrice
            this.ceMarginToBuyingPrice.AllowedCurrencySymbols = null;
            this.ceMarginToBuyingPrice.AutoUpdateInterval = 1500;
            this.ceMarginToBuyingPrice.AutoUpdateValue = false;
            this.ceMarginToBuyingPrice.CurrencyFormat = "{0}%";
            this.ceMarginToBuyingPrice.CurrencyInputEnabled = false;
            this.ceMarginToBuyingPrice.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ceMarginToBuyingPrice.IgnoreDecimalSeparator = false;
            this.ceMarginToBuyingPrice.Location = new System.Drawing.Point(286, 22);
            this.ceMarginToBuyingPrice.MaxLength = 20;
            this.ceMarginToBuyingPrice.MinusValueEnabled = false;
            this.ceMarginToBuyingPrice.Name = "ceMarginToBuyingPrice";
            this.ceMarginToBuyingPrice.NullString = "(nezadáno)";
            this.ceMarginToBuyingPrice.NumberFormat = "#,##0.00";
            this.ceMarginToBuyingPrice.SelectedCurrency = "";
            this.ceMarginToBuyingPrice.Size = new System.Drawing.Size(44, 21);
            this.ceMarginToBuyingPrice.TabIndex = 21;
            this.ceMarginToBuyingPrice.Text = "0%";
            this.ceMarginToBuyingPrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ceMarginToBuyingPrice.TruncateNumberFormat = "#,##0.";
            this.ceMarginToBuyingPrice.Value = 0;
            this.ceMarginToBuyingPrice.OnValueChanged += new System.EventHandler(this.ceMarginToBuyingPrice_OnValueChanged);
            // cbMarginToBuyingPrice
            this.cbMarginToBuyingPrice.AutoSize = true;
            this.cbMarginToBuyingPrice.Location = new System.Drawing.Point(1, 24);
            this.cbMarginToBuyingPrice.Name = "cbMarginToBuyingPrice";
            this.cbMarginToBuyingPrice.Size = new System.Drawing.Size(194, 17);
            this.cbMarginToBuyingPrice.TabIndex = 20;
            this.cbMarginToBuyingPrice.Text = "Pouzit marzi k nakupni cene ve vysi";
            this.cbMarginToBuyingPrice.UseVisualStyleBackColor = true;
            this.cbMarginToBuyingPrice.CheckedChanged += new System.EventHandler(this.cbMarginToBuyingPrice_CheckedChanged);
            // tpExtrapay
            this.tpExtrapay.Controls.Add(this.pExtraPay);
            this.tpExtrapay.Location = new System.Drawing.Point(4, 22);
            this.tpExtrapay.Name = "tpExtrapay";
            this.tpExtrapay.Padding = new System.Windows.Forms.Padding(3);
            this.tpExtrapay.Size = new System.Drawing.Size(760, 556);
            this.tpExtrapay.TabIndex = 1;
            this.tpExtrapay.Text = "Příplatky";
            this.tpExtrapay.UseVisualStyleBackColor = true;
            // pExtraPay
            this.pExtraPay.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pExtraPay.Location = new System.Drawing.Point(3, 3);
            this.pExtraPay.Name = "pExtraPay";
            this.pExtraPay.Size = new System.Drawing.Size(754, 550);
        }
    }
}
