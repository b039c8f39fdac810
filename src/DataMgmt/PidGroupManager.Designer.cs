namespace DataMgmt
{
    partial class PidGroupManager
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataMgmt.PidGroupManager));
			this.sensorDataDgv = new System.Windows.Forms.DataGridView();
			this.col_sensor_id = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.sensorName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.sensorUnits = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.sensorOffset = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.sensorBytecount = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.sensorStartBit = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.sensorEndBit = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.sensorScaleoffset = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.sensorScalefactor = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.sensorPresentation_min = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.sensorPresentation_max = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.sensorPresentation_format = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.sensorRed_zone_min = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.sensorRed_zone_max = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.sensorRed2_zone_min = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.sensorRed2_zone_max = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.sensorYellow_zone_min = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.sensorYellow_zone_max = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.sensorBlue_zone_min = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.sensorBlue_zone_max = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.sensorGreen_zone_min = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.sensorGreen_zone_max = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.sensorPlotColor = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.sensorItem = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.pidListDgv = new System.Windows.Forms.DataGridView();
			this.pid = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.pid_bytes = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.col_pid_name = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.canPlot = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.plotHeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.pidIsMap = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.pidItem = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.col_refresh = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.saveButton = new System.Windows.Forms.Button();
			this.pidGroupDgv = new System.Windows.Forms.DataGridView();
			this.groupId = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.groupName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.pidGroupItem = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.pidgroupHasMap = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.pidgroupMode = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.label3 = new System.Windows.Forms.Label();
			this.closeButton = new System.Windows.Forms.Button();
			this.renumberButton = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.sensorDataDgv)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pidListDgv)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pidGroupDgv)).BeginInit();
			this.SuspendLayout();
			// 
			// sensorDataDgv
			// 
			this.sensorDataDgv.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sensorDataDgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.sensorDataDgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.col_sensor_id,
            this.sensorName,
            this.sensorUnits,
            this.sensorOffset,
            this.sensorBytecount,
            this.sensorStartBit,
            this.sensorEndBit,
            this.sensorScaleoffset,
            this.sensorScalefactor,
            this.sensorPresentation_min,
            this.sensorPresentation_max,
            this.sensorPresentation_format,
            this.sensorRed_zone_min,
            this.sensorRed_zone_max,
            this.sensorRed2_zone_min,
            this.sensorRed2_zone_max,
            this.sensorYellow_zone_min,
            this.sensorYellow_zone_max,
            this.sensorBlue_zone_min,
            this.sensorBlue_zone_max,
            this.sensorGreen_zone_min,
            this.sensorGreen_zone_max,
            this.sensorPlotColor,
            this.sensorItem});
			this.sensorDataDgv.Location = new System.Drawing.Point(15, 270);
			this.sensorDataDgv.Name = "sensorDataDgv";
			this.sensorDataDgv.Size = new System.Drawing.Size(1230, 141);
			this.sensorDataDgv.TabIndex = 3;
			this.sensorDataDgv.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.sensorDataDgv_CellBeginEdit);
			this.sensorDataDgv.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.sensorDataDgv_CellValidating);
			this.sensorDataDgv.RowValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.sensorDataDgv_RowValidated);
			this.sensorDataDgv.SortCompare += new System.Windows.Forms.DataGridViewSortCompareEventHandler(this.sensorDataDgv_SortCompare);
			this.sensorDataDgv.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.sensorDataDgv_UserDeletingRow);
			this.sensorDataDgv.SizeChanged += new System.EventHandler(this.sensorDataDgv_SizeChanged);
			// 
			// col_sensor_id
			// 
			this.col_sensor_id.HeaderText = "#";
			this.col_sensor_id.Name = "col_sensor_id";
			this.col_sensor_id.ReadOnly = true;
			this.col_sensor_id.Width = 40;
			// 
			// sensorName
			// 
			this.sensorName.HeaderText = "Name";
			this.sensorName.Name = "sensorName";
			this.sensorName.Width = 203;
			// 
			// sensorUnits
			// 
			this.sensorUnits.HeaderText = "Unit";
			this.sensorUnits.Name = "sensorUnits";
			this.sensorUnits.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.sensorUnits.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			// 
			// sensorOffset
			// 
			this.sensorOffset.HeaderText = "Address Offset [Hex]";
			this.sensorOffset.Name = "sensorOffset";
			this.sensorOffset.Width = 50;
			// 
			// sensorBytecount
			// 
			this.sensorBytecount.HeaderText = "Byte Count";
			this.sensorBytecount.Name = "sensorBytecount";
			this.sensorBytecount.Width = 40;
			// 
			// sensorStartBit
			// 
			this.sensorStartBit.HeaderText = "Start Bit";
			this.sensorStartBit.Name = "sensorStartBit";
			this.sensorStartBit.Width = 30;
			// 
			// sensorEndBit
			// 
			this.sensorEndBit.HeaderText = "End Bit";
			this.sensorEndBit.Name = "sensorEndBit";
			this.sensorEndBit.Width = 30;
			// 
			// sensorScaleoffset
			// 
			this.sensorScaleoffset.HeaderText = "Scale Offset";
			this.sensorScaleoffset.Name = "sensorScaleoffset";
			this.sensorScaleoffset.Width = 40;
			// 
			// sensorScalefactor
			// 
			this.sensorScalefactor.HeaderText = "Scale Factor";
			this.sensorScalefactor.Name = "sensorScalefactor";
			this.sensorScalefactor.Width = 40;
			// 
			// sensorPresentation_min
			// 
			this.sensorPresentation_min.HeaderText = "Pres. Min";
			this.sensorPresentation_min.Name = "sensorPresentation_min";
			this.sensorPresentation_min.Width = 40;
			// 
			// sensorPresentation_max
			// 
			this.sensorPresentation_max.HeaderText = "Pres. Max";
			this.sensorPresentation_max.Name = "sensorPresentation_max";
			this.sensorPresentation_max.Width = 40;
			// 
			// sensorPresentation_format
			// 
			this.sensorPresentation_format.HeaderText = "Format";
			this.sensorPresentation_format.Name = "sensorPresentation_format";
			this.sensorPresentation_format.Width = 60;
			// 
			// sensorRed_zone_min
			// 
			this.sensorRed_zone_min.HeaderText = "Red Zone Min";
			this.sensorRed_zone_min.Name = "sensorRed_zone_min";
			this.sensorRed_zone_min.Width = 40;
			// 
			// sensorRed_zone_max
			// 
			this.sensorRed_zone_max.HeaderText = "Red Zone Max";
			this.sensorRed_zone_max.Name = "sensorRed_zone_max";
			this.sensorRed_zone_max.Width = 40;
			// 
			// sensorRed2_zone_min
			// 
			this.sensorRed2_zone_min.HeaderText = "Red2 Zone Min";
			this.sensorRed2_zone_min.Name = "sensorRed2_zone_min";
			this.sensorRed2_zone_min.Width = 40;
			// 
			// sensorRed2_zone_max
			// 
			this.sensorRed2_zone_max.HeaderText = "Red2 Zone Max";
			this.sensorRed2_zone_max.Name = "sensorRed2_zone_max";
			this.sensorRed2_zone_max.Width = 40;
			// 
			// sensorYellow_zone_min
			// 
			this.sensorYellow_zone_min.HeaderText = "Yellow Zone Min";
			this.sensorYellow_zone_min.Name = "sensorYellow_zone_min";
			this.sensorYellow_zone_min.Width = 40;
			// 
			// sensorYellow_zone_max
			// 
			this.sensorYellow_zone_max.HeaderText = "Yellow Zone Max";
			this.sensorYellow_zone_max.Name = "sensorYellow_zone_max";
			this.sensorYellow_zone_max.Width = 40;
			// 
			// sensorBlue_zone_min
			// 
			this.sensorBlue_zone_min.HeaderText = "Blue Zone Min";
			this.sensorBlue_zone_min.Name = "sensorBlue_zone_min";
			this.sensorBlue_zone_min.Width = 40;
			// 
			// sensorBlue_zone_max
			// 
			this.sensorBlue_zone_max.HeaderText = "Blue Zone Max";
			this.sensorBlue_zone_max.Name = "sensorBlue_zone_max";
			this.sensorBlue_zone_max.Width = 40;
			// 
			// sensorGreen_zone_min
			// 
			this.sensorGreen_zone_min.HeaderText = "Green Zone Min";
			this.sensorGreen_zone_min.Name = "sensorGreen_zone_min";
			this.sensorGreen_zone_min.Width = 40;
			// 
			// sensorGreen_zone_max
			// 
			this.sensorGreen_zone_max.HeaderText = "Green Zone Max";
			this.sensorGreen_zone_max.Name = "sensorGreen_zone_max";
			this.sensorGreen_zone_max.Width = 40;
			// 
			// sensorPlotColor
			// 
			this.sensorPlotColor.HeaderText = "Plot";
			this.sensorPlotColor.Name = "sensorPlotColor";
			this.sensorPlotColor.Width = 58;
			// 
			// sensorItem
			// 
			this.sensorItem.HeaderText = "Item";
			this.sensorItem.Name = "sensorItem";
			this.sensorItem.Visible = false;
			// 
			// pidListDgv
			// 
			this.pidListDgv.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pidListDgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.pidListDgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.pid,
            this.pid_bytes,
            this.col_pid_name,
            this.canPlot,
            this.plotHeight,
            this.pidIsMap,
            this.pidItem,
            this.col_refresh});
			this.pidListDgv.Location = new System.Drawing.Point(454, 17);
			this.pidListDgv.MinimumSize = new System.Drawing.Size(470, 234);
			this.pidListDgv.Name = "pidListDgv";
			this.pidListDgv.Size = new System.Drawing.Size(664, 234);
			this.pidListDgv.TabIndex = 2;
			this.pidListDgv.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.pidListDgv_CellBeginEdit);
			this.pidListDgv.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.pidListDgv_CellValidating);
			this.pidListDgv.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.pidListDgv_RowEnter);
			this.pidListDgv.RowValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.pidListDgv_RowValidated);
			this.pidListDgv.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.pidListDgv_UserDeletingRow);
			this.pidListDgv.SizeChanged += new System.EventHandler(this.pidListDgv_SizeChanged);
			// 
			// pid
			// 
			this.pid.HeaderText = "Item ID [Hex]";
			this.pid.Name = "pid";
			this.pid.Width = 60;
			// 
			// pid_bytes
			// 
			this.pid_bytes.HeaderText = "Bytes";
			this.pid_bytes.Name = "pid_bytes";
			this.pid_bytes.Width = 40;
			// 
			// col_pid_name
			// 
			this.col_pid_name.HeaderText = "Name";
			this.col_pid_name.Name = "col_pid_name";
			this.col_pid_name.Width = 325;
			// 
			// canPlot
			// 
			this.canPlot.HeaderText = "Can Plot";
			this.canPlot.Name = "canPlot";
			this.canPlot.Width = 40;
			// 
			// plotHeight
			// 
			this.plotHeight.HeaderText = "Plot Height";
			this.plotHeight.Name = "plotHeight";
			this.plotHeight.Visible = false;
			this.plotHeight.Width = 50;
			// 
			// pidIsMap
			// 
			this.pidIsMap.HeaderText = "Is PID Map";
			this.pidIsMap.Name = "pidIsMap";
			this.pidIsMap.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.pidIsMap.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.pidIsMap.Width = 40;
			// 
			// pidItem
			// 
			this.pidItem.HeaderText = "Item";
			this.pidItem.Name = "pidItem";
			this.pidItem.Visible = false;
			// 
			// col_refresh
			// 
			this.col_refresh.HeaderText = "Refresh";
			this.col_refresh.Name = "col_refresh";
			this.col_refresh.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.col_refresh.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(451, 1);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(160, 13);
			this.label1.TabIndex = 5;
			this.label1.Text = "Item ID (PID, TID, Address  etc.)";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(12, 254);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(30, 13);
			this.label2.TabIndex = 6;
			this.label2.Text = "Data";
			// 
			// saveButton
			// 
			this.saveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.saveButton.Location = new System.Drawing.Point(1123, 17);
			this.saveButton.Name = "saveButton";
			this.saveButton.Size = new System.Drawing.Size(127, 23);
			this.saveButton.TabIndex = 4;
			this.saveButton.Text = "Save";
			this.saveButton.UseVisualStyleBackColor = true;
			this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
			// 
			// pidGroupDgv
			// 
			this.pidGroupDgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.pidGroupDgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.groupId,
            this.groupName,
            this.pidGroupItem,
            this.pidgroupHasMap,
            this.pidgroupMode});
			this.pidGroupDgv.Location = new System.Drawing.Point(15, 17);
			this.pidGroupDgv.Name = "pidGroupDgv";
			this.pidGroupDgv.Size = new System.Drawing.Size(433, 234);
			this.pidGroupDgv.TabIndex = 1;
			this.pidGroupDgv.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.pidGroupDgv_CellBeginEdit);
			this.pidGroupDgv.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.pidGroupDgv_CellValidating);
			this.pidGroupDgv.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.pidGroupDgv_RowEnter);
			this.pidGroupDgv.RowValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.pidGroupDgv_RowValidated);
			this.pidGroupDgv.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.pidGroupDgv_UserDeletingRow);
			// 
			// groupId
			// 
			this.groupId.HeaderText = "Group ID";
			this.groupId.Name = "groupId";
			this.groupId.Width = 40;
			// 
			// groupName
			// 
			this.groupName.HeaderText = "Name";
			this.groupName.Name = "groupName";
			this.groupName.Width = 254;
			// 
			// pidGroupItem
			// 
			this.pidGroupItem.HeaderText = "Item";
			this.pidGroupItem.Name = "pidGroupItem";
			this.pidGroupItem.Visible = false;
			// 
			// pidgroupHasMap
			// 
			this.pidgroupHasMap.HeaderText = "Has PID Map";
			this.pidgroupHasMap.Name = "pidgroupHasMap";
			this.pidgroupHasMap.Width = 40;
			// 
			// pidgroupMode
			// 
			this.pidgroupMode.HeaderText = "Prim. Mode";
			this.pidgroupMode.Name = "pidgroupMode";
			this.pidgroupMode.Width = 40;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(12, 1);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(57, 13);
			this.label3.TabIndex = 36;
			this.label3.Text = "PID Group";
			// 
			// closeButton
			// 
			this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.closeButton.Location = new System.Drawing.Point(1123, 46);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(127, 23);
			this.closeButton.TabIndex = 37;
			this.closeButton.Text = "Close";
			this.closeButton.UseVisualStyleBackColor = true;
			this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
			// 
			// renumberButton
			// 
			this.renumberButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.renumberButton.Location = new System.Drawing.Point(1147, 236);
			this.renumberButton.Name = "renumberButton";
			this.renumberButton.Size = new System.Drawing.Size(98, 28);
			this.renumberButton.TabIndex = 38;
			this.renumberButton.Text = "Renumber";
			this.renumberButton.UseVisualStyleBackColor = true;
			this.renumberButton.Click += new System.EventHandler(this.renumberButton_Click);
			// 
			// PidGroupManager
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1262, 423);
			this.Controls.Add(this.renumberButton);
			this.Controls.Add(this.closeButton);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.pidGroupDgv);
			this.Controls.Add(this.saveButton);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.sensorDataDgv);
			this.Controls.Add(this.pidListDgv);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(1116, 450);
			this.Name = "PidGroupManager";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "PID Groups";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SensorManager_FormClosing);
			((System.ComponentModel.ISupportInitialize)(this.sensorDataDgv)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pidListDgv)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pidGroupDgv)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.DataGridView sensorDataDgv;
        private System.Windows.Forms.DataGridView pidListDgv;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.DataGridView pidGroupDgv;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_sensor_id;
        private System.Windows.Forms.DataGridViewTextBoxColumn sensorName;
        private System.Windows.Forms.DataGridViewComboBoxColumn sensorUnits;
        private System.Windows.Forms.DataGridViewTextBoxColumn sensorOffset;
        private System.Windows.Forms.DataGridViewTextBoxColumn sensorBytecount;
        private System.Windows.Forms.DataGridViewTextBoxColumn sensorStartBit;
        private System.Windows.Forms.DataGridViewTextBoxColumn sensorEndBit;
        private System.Windows.Forms.DataGridViewTextBoxColumn sensorScaleoffset;
        private System.Windows.Forms.DataGridViewTextBoxColumn sensorScalefactor;
        private System.Windows.Forms.DataGridViewTextBoxColumn sensorPresentation_min;
        private System.Windows.Forms.DataGridViewTextBoxColumn sensorPresentation_max;
        private System.Windows.Forms.DataGridViewTextBoxColumn sensorPresentation_format;
        private System.Windows.Forms.DataGridViewTextBoxColumn sensorRed_zone_min;
        private System.Windows.Forms.DataGridViewTextBoxColumn sensorRed_zone_max;
        private System.Windows.Forms.DataGridViewTextBoxColumn sensorRed2_zone_min;
        private System.Windows.Forms.DataGridViewTextBoxColumn sensorRed2_zone_max;
        private System.Windows.Forms.DataGridViewTextBoxColumn sensorYellow_zone_min;
        private System.Windows.Forms.DataGridViewTextBoxColumn sensorYellow_zone_max;
        private System.Windows.Forms.DataGridViewTextBoxColumn sensorBlue_zone_min;
        private System.Windows.Forms.DataGridViewTextBoxColumn sensorBlue_zone_max;
        private System.Windows.Forms.DataGridViewTextBoxColumn sensorGreen_zone_min;
        private System.Windows.Forms.DataGridViewTextBoxColumn sensorGreen_zone_max;
        private System.Windows.Forms.DataGridViewComboBoxColumn sensorPlotColor;
        private System.Windows.Forms.DataGridViewTextBoxColumn sensorItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn pid;
        private System.Windows.Forms.DataGridViewTextBoxColumn pid_bytes;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_pid_name;
        private System.Windows.Forms.DataGridViewCheckBoxColumn canPlot;
        private System.Windows.Forms.DataGridViewTextBoxColumn plotHeight;
        private System.Windows.Forms.DataGridViewCheckBoxColumn pidIsMap;
        private System.Windows.Forms.DataGridViewTextBoxColumn pidItem;
        private System.Windows.Forms.DataGridViewComboBoxColumn col_refresh;
        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.DataGridViewTextBoxColumn groupId;
        private System.Windows.Forms.DataGridViewTextBoxColumn groupName;
        private System.Windows.Forms.DataGridViewTextBoxColumn pidGroupItem;
        private System.Windows.Forms.DataGridViewCheckBoxColumn pidgroupHasMap;
        private System.Windows.Forms.DataGridViewTextBoxColumn pidgroupMode;
		private System.Windows.Forms.Button renumberButton;
    }
}
