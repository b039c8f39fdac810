namespace DataMgmt
{
    partial class IconsManager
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IconsManager));
            this.closeButton = new System.Windows.Forms.Button();
            this.saveButton = new System.Windows.Forms.Button();
            this.iconsDataGridView = new System.Windows.Forms.DataGridView();
            this.iconItem = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.iconId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.iconImage = new System.Windows.Forms.DataGridViewImageColumn();
            this.fileName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.iconDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.iconsDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // closeButton
            // 
            this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.closeButton.Location = new System.Drawing.Point(698, 41);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(127, 23);
            this.closeButton.TabIndex = 41;
            this.closeButton.Text = "Close";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // saveButton
            // 
            this.saveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.saveButton.Location = new System.Drawing.Point(698, 12);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(127, 23);
            this.saveButton.TabIndex = 40;
            this.saveButton.Text = "Save";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // iconsDataGridView
            // 
            this.iconsDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.iconsDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.iconsDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.iconItem,
            this.iconId,
            this.iconImage,
            this.fileName,
            this.iconDescription});
            this.iconsDataGridView.Location = new System.Drawing.Point(12, 12);
            this.iconsDataGridView.MinimumSize = new System.Drawing.Size(680, 375);
            this.iconsDataGridView.Name = "iconsDataGridView";
            this.iconsDataGridView.RowTemplate.Height = 60;
            this.iconsDataGridView.Size = new System.Drawing.Size(680, 375);
            this.iconsDataGridView.TabIndex = 42;
            this.iconsDataGridView.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.iconsDataGridView_CellBeginEdit);
            this.iconsDataGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.iconsDataGridView_CellValidating);
            this.iconsDataGridView.RowValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.iconsDataGridView_RowValidated);
            this.iconsDataGridView.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.iconsDataGridView_UserDeletingRow);
            // 
            // iconItem
            // 
            this.iconItem.HeaderText = "Item";
            this.iconItem.Name = "iconItem";
            this.iconItem.Visible = false;
            // 
            // iconId
            // 
            this.iconId.HeaderText = "ID";
            this.iconId.Name = "iconId";
            this.iconId.Width = 50;
            // 
            // iconImage
            // 
            this.iconImage.HeaderText = "Icon";
            this.iconImage.Name = "iconImage";
            this.iconImage.ReadOnly = true;
            // 
            // fileName
            // 
            this.fileName.HeaderText = "File";
            this.fileName.Name = "fileName";
            this.fileName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.fileName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.fileName.Width = 170;
            // 
            // iconDescription
            // 
            this.iconDescription.HeaderText = "Description";
            this.iconDescription.Name = "iconDescription";
            this.iconDescription.Width = 300;
            // 
            // IconsManager
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(837, 399);
            this.Controls.Add(this.iconsDataGridView);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.saveButton);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(845, 426);
            this.Name = "IconsManager";
            this.Text = "IconsManager";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.IconsManager_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.iconsDataGridView)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.DataGridView iconsDataGridView;
        private System.Windows.Forms.DataGridViewTextBoxColumn iconItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn iconId;
        private System.Windows.Forms.DataGridViewImageColumn iconImage;
        private System.Windows.Forms.DataGridViewTextBoxColumn fileName;
        private System.Windows.Forms.DataGridViewTextBoxColumn iconDescription;
    }
}
