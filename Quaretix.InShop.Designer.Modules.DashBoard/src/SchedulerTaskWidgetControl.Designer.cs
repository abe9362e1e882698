using Quaretix.InShop.Designer.GUI.Components;
namespace Quaretix.InShop.Designer.Modules.DashBoard
{
    partial class SchedulerTaskWidgetControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            this.lbl7DayCount = new System.Windows.Forms.Label();
            this.lblTodayCount = new System.Windows.Forms.Label();
            this.lblYesterdayCount = new System.Windows.Forms.Label();
            this.lblToday = new System.Windows.Forms.Label();
            this.lbl7DaysAvg = new System.Windows.Forms.Label();
            this.lblYesterday = new System.Windows.Forms.Label();
            this.lblTaskErrorsCnt = new System.Windows.Forms.Label();
            this.lblWithErr7Day = new System.Windows.Forms.Label();
            this.lblWithErrToday = new System.Windows.Forms.Label();
            this.lblWithErrYesterday = new System.Windows.Forms.Label();
            this.lblUnsucces7Day = new System.Windows.Forms.Label();
            this.lblUnsuccesToday = new System.Windows.Forms.Label();
            this.lblUnsuccesYesterday = new System.Windows.Forms.Label();
            this.lblTaskUnsucces = new System.Windows.Forms.Label();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.pnlScheduledTasks = new System.Windows.Forms.Panel();
            this.dgvScheduledTasks = new System.Windows.Forms.DataGridView();
            this.pnlSchedulerStatistic = new System.Windows.Forms.Panel();
            this.lblAvgTime7Day = new System.Windows.Forms.Label();
            this.lblAvgTimeToday = new System.Windows.Forms.Label();
            this.lblAvgTimeYesterday = new System.Windows.Forms.Label();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ulblFromTasks = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
            this.ulblSheduledTaskResults = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
            this.ulblTime = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
            this.ulblScheduledTasks = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
            this.colTaskName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colLastExecuted = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colNextExecuting = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mainPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbLoading)).BeginInit();
            this.pnlScheduledTasks.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvScheduledTasks)).BeginInit();
            this.pnlSchedulerStatistic.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainPanel
            // 
            this.mainPanel.Controls.Add(this.pnlSchedulerStatistic);
            this.mainPanel.Controls.Add(this.pnlScheduledTasks);
            this.mainPanel.Size = new System.Drawing.Size(289, 427);
            // 
            // pbLoading
            // 
            this.pbLoading.Location = new System.Drawing.Point(168, 69);
            // 
            // pnlError
            // 
            this.pnlError.Location = new System.Drawing.Point(270, 100);
            // 
            // lbl7DayCount
            // 
            this.lbl7DayCount.BackColor = System.Drawing.Color.Transparent;
            this.lbl7DayCount.Location = new System.Drawing.Point(238, 27);
            this.lbl7DayCount.Name = "lbl7DayCount";
            this.lbl7DayCount.Size = new System.Drawing.Size(32, 13);
            this.lbl7DayCount.TabIndex = 92;
            this.lbl7DayCount.Text = "0";
            this.lbl7DayCount.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblTodayCount
            // 
            this.lblTodayCount.BackColor = System.Drawing.Color.Transparent;
            this.lblTodayCount.Location = new System.Drawing.Point(96, 27);
            this.lblTodayCount.Name = "lblTodayCount";
            this.lblTodayCount.Size = new System.Drawing.Size(37, 13);
            this.lblTodayCount.TabIndex = 91;
            this.lblTodayCount.Text = "0";
            this.lblTodayCount.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblYesterdayCount
            // 
            this.lblYesterdayCount.BackColor = System.Drawing.Color.Transparent;
            this.lblYesterdayCount.Location = new System.Drawing.Point(167, 27);
            this.lblYesterdayCount.Name = "lblYesterdayCount";
            this.lblYesterdayCount.Size = new System.Drawing.Size(32, 13);
            this.lblYesterdayCount.TabIndex = 90;
            this.lblYesterdayCount.Text = "0";
            this.lblYesterdayCount.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblToday
            // 
            this.lblToday.AutoSize = true;
            this.lblToday.BackColor = System.Drawing.Color.Transparent;
            this.lblToday.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lblToday.Location = new System.Drawing.Point(102, 5);
            this.lblToday.Name = "lblToday";
            this.lblToday.Size = new System.Drawing.Size(32, 13);
            this.lblToday.TabIndex = 95;
            this.lblToday.Text = "Dnes";
            // 
            // lbl7DaysAvg
            // 
            this.lbl7DaysAvg.AutoSize = true;
            this.lbl7DaysAvg.BackColor = System.Drawing.Color.Transparent;
            this.lbl7DaysAvg.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lbl7DaysAvg.Location = new System.Drawing.Point(211, 5);
            this.lbl7DaysAvg.Name = "lbl7DaysAvg";
            this.lbl7DaysAvg.Size = new System.Drawing.Size(59, 13);
            this.lbl7DaysAvg.TabIndex = 94;
            this.lbl7DaysAvg.Text = "Ø za 7 dnů";
            this.lbl7DaysAvg.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblYesterday
            // 
            this.lblYesterday.AutoSize = true;
            this.lblYesterday.BackColor = System.Drawing.Color.Transparent;
            this.lblYesterday.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lblYesterday.Location = new System.Drawing.Point(164, 5);
            this.lblYesterday.Name = "lblYesterday";
            this.lblYesterday.Size = new System.Drawing.Size(35, 13);
            this.lblYesterday.TabIndex = 93;
            this.lblYesterday.Text = "Včera";
            // 
            // lblTaskErrorsCnt
            // 
            this.lblTaskErrorsCnt.AutoSize = true;
            this.lblTaskErrorsCnt.BackColor = System.Drawing.Color.Transparent;
            this.lblTaskErrorsCnt.Location = new System.Drawing.Point(3, 67);
            this.lblTaskErrorsCnt.Name = "lblTaskErrorsCnt";
            this.lblTaskErrorsCnt.Size = new System.Drawing.Size(54, 13);
            this.lblTaskErrorsCnt.TabIndex = 96;
            this.lblTaskErrorsCnt.Text = "s chybami";
            // 
            // lblWithErr7Day
            // 
            this.lblWithErr7Day.BackColor = System.Drawing.Color.Transparent;
            this.lblWithErr7Day.Location = new System.Drawing.Point(238, 67);
            this.lblWithErr7Day.Name = "lblWithErr7Day";
            this.lblWithErr7Day.Size = new System.Drawing.Size(32, 13);
            this.lblWithErr7Day.TabIndex = 99;
            this.lblWithErr7Day.Text = "0";
            this.lblWithErr7Day.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblWithErrToday
            // 
            this.lblWithErrToday.BackColor = System.Drawing.Color.Transparent;
            this.lblWithErrToday.Location = new System.Drawing.Point(96, 67);
            this.lblWithErrToday.Name = "lblWithErrToday";
            this.lblWithErrToday.Size = new System.Drawing.Size(37, 13);
            this.lblWithErrToday.TabIndex = 98;
            this.lblWithErrToday.Text = "0";
            this.lblWithErrToday.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblWithErrYesterday
            // 
            this.lblWithErrYesterday.BackColor = System.Drawing.Color.Transparent;
            this.lblWithErrYesterday.Location = new System.Drawing.Point(167, 67);
            this.lblWithErrYesterday.Name = "lblWithErrYesterday";
            this.lblWithErrYesterday.Size = new System.Drawing.Size(32, 13);
            this.lblWithErrYesterday.TabIndex = 97;
            this.lblWithErrYesterday.Text = "0";
            this.lblWithErrYesterday.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblUnsucces7Day
            // 
            this.lblUnsucces7Day.BackColor = System.Drawing.Color.Transparent;
            this.lblUnsucces7Day.Location = new System.Drawing.Point(238, 87);
            this.lblUnsucces7Day.Name = "lblUnsucces7Day";
            this.lblUnsucces7Day.Size = new System.Drawing.Size(32, 13);
            this.lblUnsucces7Day.TabIndex = 103;
            this.lblUnsucces7Day.Text = "0";
            this.lblUnsucces7Day.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblUnsuccesToday
            // 
            this.lblUnsuccesToday.BackColor = System.Drawing.Color.Transparent;
            this.lblUnsuccesToday.Location = new System.Drawing.Point(96, 87);
            this.lblUnsuccesToday.Name = "lblUnsuccesToday";
            this.lblUnsuccesToday.Size = new System.Drawing.Size(37, 13);
            this.lblUnsuccesToday.TabIndex = 102;
            this.lblUnsuccesToday.Text = "0";
            this.lblUnsuccesToday.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblUnsuccesYesterday
            // 
            this.lblUnsuccesYesterday.BackColor = System.Drawing.Color.Transparent;
            this.lblUnsuccesYesterday.Location = new System.Drawing.Point(167, 87);
            this.lblUnsuccesYesterday.Name = "lblUnsuccesYesterday";
            this.lblUnsuccesYesterday.Size = new System.Drawing.Size(32, 13);
            this.lblUnsuccesYesterday.TabIndex = 101;
            this.lblUnsuccesYesterday.Text = "0";
            this.lblUnsuccesYesterday.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblTaskUnsucces
            // 
            this.lblTaskUnsucces.AutoSize = true;
            this.lblTaskUnsucces.BackColor = System.Drawing.Color.Transparent;
            this.lblTaskUnsucces.Location = new System.Drawing.Point(3, 87);
            this.lblTaskUnsucces.Name = "lblTaskUnsucces";
            this.lblTaskUnsucces.Size = new System.Drawing.Size(59, 13);
            this.lblTaskUnsucces.TabIndex = 100;
            this.lblTaskUnsucces.Text = "neúspěšně";
            // 
            // pnlScheduledTasks
            // 
            this.pnlScheduledTasks.Controls.Add(this.dgvScheduledTasks);
            this.pnlScheduledTasks.Controls.Add(this.ulblScheduledTasks);
            this.pnlScheduledTasks.Location = new System.Drawing.Point(0, 182);
            this.pnlScheduledTasks.Name = "pnlScheduledTasks";
            this.pnlScheduledTasks.Size = new System.Drawing.Size(289, 245);
            this.pnlScheduledTasks.TabIndex = 105;
            // 
            // dgvScheduledTasks
            // 
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle7.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle7.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle7.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle7.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle7.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvScheduledTasks.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle7;
            this.dgvScheduledTasks.ColumnHeadersHeight = 20;
            this.dgvScheduledTasks.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvScheduledTasks.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colTaskName,
            this.colLastExecuted,
            this.colNextExecuting});
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle8.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle8.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle8.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle8.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle8.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvScheduledTasks.DefaultCellStyle = dataGridViewCellStyle8;
            this.dgvScheduledTasks.Location = new System.Drawing.Point(3, 30);
            this.dgvScheduledTasks.Name = "dgvScheduledTasks";
            this.dgvScheduledTasks.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dgvScheduledTasks.RowHeadersVisible = false;
            this.dgvScheduledTasks.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            this.dgvScheduledTasks.ShowCellErrors = false;
            this.dgvScheduledTasks.ShowCellToolTips = false;
            this.dgvScheduledTasks.ShowEditingIcon = false;
            this.dgvScheduledTasks.ShowRowErrors = false;
            this.dgvScheduledTasks.Size = new System.Drawing.Size(283, 212);
            this.dgvScheduledTasks.TabIndex = 105;
            // 
            // pnlSchedulerStatistic
            // 
            this.pnlSchedulerStatistic.Controls.Add(this.ulblFromTasks);
            this.pnlSchedulerStatistic.Controls.Add(this.lblAvgTime7Day);
            this.pnlSchedulerStatistic.Controls.Add(this.lblAvgTimeToday);
            this.pnlSchedulerStatistic.Controls.Add(this.lblAvgTimeYesterday);
            this.pnlSchedulerStatistic.Controls.Add(this.lblUnsucces7Day);
            this.pnlSchedulerStatistic.Controls.Add(this.lblYesterdayCount);
            this.pnlSchedulerStatistic.Controls.Add(this.lblUnsuccesToday);
            this.pnlSchedulerStatistic.Controls.Add(this.lblTodayCount);
            this.pnlSchedulerStatistic.Controls.Add(this.lblUnsuccesYesterday);
            this.pnlSchedulerStatistic.Controls.Add(this.lbl7DayCount);
            this.pnlSchedulerStatistic.Controls.Add(this.lblTaskUnsucces);
            this.pnlSchedulerStatistic.Controls.Add(this.lblYesterday);
            this.pnlSchedulerStatistic.Controls.Add(this.lblWithErr7Day);
            this.pnlSchedulerStatistic.Controls.Add(this.lbl7DaysAvg);
            this.pnlSchedulerStatistic.Controls.Add(this.lblWithErrToday);
            this.pnlSchedulerStatistic.Controls.Add(this.lblToday);
            this.pnlSchedulerStatistic.Controls.Add(this.lblWithErrYesterday);
            this.pnlSchedulerStatistic.Controls.Add(this.lblTaskErrorsCnt);
            this.pnlSchedulerStatistic.Controls.Add(this.ulblSheduledTaskResults);
            this.pnlSchedulerStatistic.Controls.Add(this.ulblTime);
            this.pnlSchedulerStatistic.Location = new System.Drawing.Point(0, 0);
            this.pnlSchedulerStatistic.Margin = new System.Windows.Forms.Padding(0);
            this.pnlSchedulerStatistic.Name = "pnlSchedulerStatistic";
            this.pnlSchedulerStatistic.Size = new System.Drawing.Size(289, 179);
            this.pnlSchedulerStatistic.TabIndex = 106;
            // 
            // lblAvgTime7Day
            // 
            this.lblAvgTime7Day.BackColor = System.Drawing.Color.Transparent;
            this.lblAvgTime7Day.Location = new System.Drawing.Point(233, 143);
            this.lblAvgTime7Day.Name = "lblAvgTime7Day";
            this.lblAvgTime7Day.Size = new System.Drawing.Size(37, 13);
            this.lblAvgTime7Day.TabIndex = 107;
            this.lblAvgTime7Day.Text = "0:00,0";
            this.lblAvgTime7Day.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblAvgTimeToday
            // 
            this.lblAvgTimeToday.BackColor = System.Drawing.Color.Transparent;
            this.lblAvgTimeToday.Location = new System.Drawing.Point(96, 143);
            this.lblAvgTimeToday.Name = "lblAvgTimeToday";
            this.lblAvgTimeToday.Size = new System.Drawing.Size(37, 13);
            this.lblAvgTimeToday.TabIndex = 106;
            this.lblAvgTimeToday.Text = "0:00,0";
            this.lblAvgTimeToday.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblAvgTimeYesterday
            // 
            this.lblAvgTimeYesterday.BackColor = System.Drawing.Color.Transparent;
            this.lblAvgTimeYesterday.Location = new System.Drawing.Point(162, 143);
            this.lblAvgTimeYesterday.Name = "lblAvgTimeYesterday";
            this.lblAvgTimeYesterday.Size = new System.Drawing.Size(37, 13);
            this.lblAvgTimeYesterday.TabIndex = 105;
            this.lblAvgTimeYesterday.Text = "0:00,0";
            this.lblAvgTimeYesterday.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "Popis";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.Width = 150;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.FillWeight = 90F;
            this.dataGridViewTextBoxColumn2.HeaderText = "Pos. spuš.";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.Width = 70;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.FillWeight = 90F;
            this.dataGridViewTextBoxColumn3.HeaderText = "Pří. spuš.";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.Width = 70;
            // 
            // ulblFromTasks
            // 
            this.ulblFromTasks.BackColor = System.Drawing.Color.Transparent;
            this.ulblFromTasks.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.ulblFromTasks.ForeColor = System.Drawing.Color.CornflowerBlue;
            this.ulblFromTasks.GradientEndColor = System.Drawing.Color.White;
            this.ulblFromTasks.GradientHeight = 1;
            this.ulblFromTasks.GradientLength = 80;
            this.ulblFromTasks.GradientStartColor = System.Drawing.Color.CornflowerBlue;
            this.ulblFromTasks.LineStartLeft = 0;
            this.ulblFromTasks.LineStartTop = 16;
            this.ulblFromTasks.Location = new System.Drawing.Point(3, 46);
            this.ulblFromTasks.Name = "ulblFromTasks";
            this.ulblFromTasks.Size = new System.Drawing.Size(283, 18);
            this.ulblFromTasks.TabIndex = 116;
            this.ulblFromTasks.Text = "Z toho";
            // 
            // ulblSheduledTaskResults
            // 
            this.ulblSheduledTaskResults.BackColor = System.Drawing.Color.Transparent;
            this.ulblSheduledTaskResults.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.ulblSheduledTaskResults.ForeColor = System.Drawing.Color.CornflowerBlue;
            this.ulblSheduledTaskResults.GradientEndColor = System.Drawing.Color.White;
            this.ulblSheduledTaskResults.GradientHeight = 1;
            this.ulblSheduledTaskResults.GradientLength = 80;
            this.ulblSheduledTaskResults.GradientStartColor = System.Drawing.Color.CornflowerBlue;
            this.ulblSheduledTaskResults.LineStartLeft = 0;
            this.ulblSheduledTaskResults.LineStartTop = 16;
            this.ulblSheduledTaskResults.Location = new System.Drawing.Point(3, 5);
            this.ulblSheduledTaskResults.Name = "ulblSheduledTaskResults";
            this.ulblSheduledTaskResults.Size = new System.Drawing.Size(283, 18);
            this.ulblSheduledTaskResults.TabIndex = 88;
            this.ulblSheduledTaskResults.Text = "Provedené úlohy";
            // 
            // ulblTime
            // 
            this.ulblTime.BackColor = System.Drawing.Color.Transparent;
            this.ulblTime.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.ulblTime.ForeColor = System.Drawing.Color.CornflowerBlue;
            this.ulblTime.GradientEndColor = System.Drawing.Color.White;
            this.ulblTime.GradientHeight = 1;
            this.ulblTime.GradientLength = 80;
            this.ulblTime.GradientStartColor = System.Drawing.Color.CornflowerBlue;
            this.ulblTime.LineStartLeft = 0;
            this.ulblTime.LineStartTop = 16;
            this.ulblTime.Location = new System.Drawing.Point(3, 120);
            this.ulblTime.Name = "ulblTime";
            this.ulblTime.Size = new System.Drawing.Size(283, 18);
            this.ulblTime.TabIndex = 117;
            this.ulblTime.Text = "Prům. čas výkonu";
            // 
            // ulblScheduledTasks
            // 
            this.ulblScheduledTasks.BackColor = System.Drawing.Color.Transparent;
            this.ulblScheduledTasks.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.ulblScheduledTasks.ForeColor = System.Drawing.Color.CornflowerBlue;
            this.ulblScheduledTasks.GradientEndColor = System.Drawing.Color.White;
            this.ulblScheduledTasks.GradientHeight = 1;
            this.ulblScheduledTasks.GradientLength = 80;
            this.ulblScheduledTasks.GradientStartColor = System.Drawing.Color.CornflowerBlue;
            this.ulblScheduledTasks.LineStartLeft = 0;
            this.ulblScheduledTasks.LineStartTop = 16;
            this.ulblScheduledTasks.Location = new System.Drawing.Point(3, 9);
            this.ulblScheduledTasks.Name = "ulblScheduledTasks";
            this.ulblScheduledTasks.Size = new System.Drawing.Size(283, 18);
            this.ulblScheduledTasks.TabIndex = 104;
            this.ulblScheduledTasks.Text = "Přehled plánovaných úloh";
            // 
            // colTaskName
            // 
            this.colTaskName.HeaderText = "Popis";
            this.colTaskName.Name = "colTaskName";
            this.colTaskName.Width = 150;
            // 
            // colLastExecuted
            // 
            this.colLastExecuted.FillWeight = 90F;
            this.colLastExecuted.HeaderText = "Pos. spuš.";
            this.colLastExecuted.Name = "colLastExecuted";
            this.colLastExecuted.Width = 70;
            // 
            // colNextExecuting
            // 
            this.colNextExecuting.FillWeight = 90F;
            this.colNextExecuting.HeaderText = "Pří. spuš.";
            this.colNextExecuting.Name = "colNextExecuting";
            this.colNextExecuting.Width = 70;
            // 
            // SchedulerTaskWidgetControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SchedulerTaskWidgetControl";
            this.Size = new System.Drawing.Size(289, 427);
            this.mainPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbLoading)).EndInit();
            this.pnlScheduledTasks.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvScheduledTasks)).EndInit();
            this.pnlSchedulerStatistic.ResumeLayout(false);
            this.pnlSchedulerStatistic.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private Quaretix.InShop.Designer.GUI.Components.UnderlineLabel ulblSheduledTaskResults;
        private System.Windows.Forms.Label lbl7DayCount;
        private System.Windows.Forms.Label lblTodayCount;
        private System.Windows.Forms.Label lblYesterdayCount;
        private System.Windows.Forms.Label lblWithErr7Day;
        private System.Windows.Forms.Label lblWithErrToday;
        private System.Windows.Forms.Label lblWithErrYesterday;
        private System.Windows.Forms.Label lblTaskErrorsCnt;
        private System.Windows.Forms.Label lblToday;
        private System.Windows.Forms.Label lbl7DaysAvg;
        private System.Windows.Forms.Label lblYesterday;
        private System.Windows.Forms.Label lblUnsucces7Day;
        private System.Windows.Forms.Label lblUnsuccesToday;
        private System.Windows.Forms.Label lblUnsuccesYesterday;
        private System.Windows.Forms.Label lblTaskUnsucces;
        private Quaretix.InShop.Designer.GUI.Components.UnderlineLabel ulblScheduledTasks;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.Panel pnlSchedulerStatistic;
        private System.Windows.Forms.Panel pnlScheduledTasks;
        private System.Windows.Forms.Label lblAvgTime7Day;
        private System.Windows.Forms.Label lblAvgTimeToday;
        private System.Windows.Forms.Label lblAvgTimeYesterday;
        private System.Windows.Forms.DataGridView dgvScheduledTasks;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private Quaretix.InShop.Designer.GUI.Components.UnderlineLabel ulblFromTasks;
        private Quaretix.InShop.Designer.GUI.Components.UnderlineLabel ulblTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTaskName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colLastExecuted;
        private System.Windows.Forms.DataGridViewTextBoxColumn colNextExecuting;

    }
}
