using System.Windows.Forms;

namespace DataMgmt
{
    partial class CommSpeedManager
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommSpeedManager));
            this.comspeedsDgv = new System.Windows.Forms.DataGridView();
            this.speedItem = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.speedName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.speedValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.commspeedDefaultval = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.defaultJ1850 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.defaultISO9141 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.defaultISO15765 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.validJ1850 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.validISO9141 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.validISO15765 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.closeButton = new System.Windows.Forms.Button();
            this.saveButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.comspeedsDgv)).BeginInit();
            this.SuspendLayout();
            // 
            // comspeedsDgv
            // 
            this.comspeedsDgv.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.comspeedsDgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.comspeedsDgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.speedItem,
            this.speedName,
            this.speedValue,
            this.commspeedDefaultval,
            this.defaultJ1850,
            this.defaultISO9141,
            this.defaultISO15765,
            this.validJ1850,
            this.validISO9141,
            this.validISO15765});
            this.comspeedsDgv.Location = new System.Drawing.Point(12, 12);
            this.comspeedsDgv.Name = "comspeedsDgv";
            this.comspeedsDgv.Size = new System.Drawing.Size(770, 327);
            this.comspeedsDgv.TabIndex = 4;
            this.comspeedsDgv.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.comspeedsDgv_CellBeginEdit);
            this.comspeedsDgv.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.comspeedsDgv_CellValidating);
            this.comspeedsDgv.RowValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.comspeedsDgv_RowValidated);
            this.comspeedsDgv.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.comspeedsDgv_UserDeletingRow);
            // 
            // speedItem
            // 
            this.speedItem.HeaderText = "SpeedItem";
            this.speedItem.Name = "speedItem";
            this.speedItem.Visible = false;
            // 
            // speedName
            // 
            this.speedName.HeaderText = "Name";
            this.speedName.Name = "speedName";
            this.speedName.Width = 250;
            // 
            // speedValue
            // 
            this.speedValue.HeaderText = "Speed";
            this.speedValue.Name = "speedValue";
            // 
            // commspeedDefaultval
            // 
            this.commspeedDefaultval.HeaderText = "Default (only check one)";
            this.commspeedDefaultval.Name = "commspeedDefaultval";
            this.commspeedDefaultval.Visible = false;
            this.commspeedDefaultval.Width = 50;
            // 
            // defaultJ1850
            // 
            this.defaultJ1850.HeaderText = "Default J1850 (only check one)";
            this.defaultJ1850.Name = "defaultJ1850";
            this.defaultJ1850.Width = 60;
            // 
            // defaultISO9141
            // 
            this.defaultISO9141.HeaderText = "Default ISO9141 (only check one)";
            this.defaultISO9141.Name = "defaultISO9141";
            this.defaultISO9141.Width = 60;
            // 
            // defaultISO15765
            // 
            this.defaultISO15765.HeaderText = "Default ISO15765 (only check one)";
            this.defaultISO15765.Name = "defaultISO15765";
            this.defaultISO15765.Width = 60;
            // 
            // validJ1850
            // 
            this.validJ1850.HeaderText = "Valid J1850 (Check one or more)";
            this.validJ1850.Name = "validJ1850";
            this.validJ1850.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.validJ1850.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.validJ1850.Width = 60;
            // 
            // validISO9141
            // 
            this.validISO9141.HeaderText = "Valid ISO9141 (Check one or more)";
            this.validISO9141.Name = "validISO9141";
            this.validISO9141.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.validISO9141.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.validISO9141.Width = 60;
            // 
            // validISO15765
            // 
            this.validISO15765.HeaderText = "Valid ISO15765 (Check one or more)";
            this.validISO15765.Name = "validISO15765";
            this.validISO15765.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.validISO15765.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.validISO15765.Width = 60;
            // 
            // closeButton
            // 
            this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.closeButton.Location = new System.Drawing.Point(796, 41);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(127, 23);
            this.closeButton.TabIndex = 43;
            this.closeButton.Text = "Close";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // saveButton
            // 
            this.saveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.saveButton.Location = new System.Drawing.Point(796, 12);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(127, 23);
            this.saveButton.TabIndex = 42;
            this.saveButton.Text = "Save";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // CommSpeedManager
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(935, 351);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.comspeedsDgv);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "CommSpeedManager";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "CommSpeedManager";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CommSpeedManager_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.comspeedsDgv)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DataGridView comspeedsDgv;
        private Button closeButton;
        private Button saveButton;
        private DataGridViewTextBoxColumn speedItem;
        private DataGridViewTextBoxColumn speedName;
        private DataGridViewTextBoxColumn speedValue;
        private DataGridViewCheckBoxColumn commspeedDefaultval;
        private DataGridViewCheckBoxColumn defaultJ1850;
        private DataGridViewCheckBoxColumn defaultISO9141;
        private DataGridViewCheckBoxColumn defaultISO15765;
        private DataGridViewCheckBoxColumn validJ1850;
        private DataGridViewCheckBoxColumn validISO9141;
        private DataGridViewCheckBoxColumn validISO15765;
    }
}
