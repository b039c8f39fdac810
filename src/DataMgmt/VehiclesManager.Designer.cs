namespace DataMgmt
{
    partial class VehiclesManager
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VehiclesManager));
            this.vehiclesDgv = new System.Windows.Forms.DataGridView();
            this.vehicleItem = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.vehicleName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.vehicleBrand = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.vehicleModel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.vehicleAddressbits = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.vehicleSecured = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.txaddressDgv = new System.Windows.Forms.DataGridView();
            this.txAddressItem = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.txAddress = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.txBroadcastCB = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.rxaddressDgv = new System.Windows.Forms.DataGridView();
            this.rxAddressItem = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.rxAddress = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.connectionFlagsLB = new System.Windows.Forms.CheckedListBox();
            this.messageFlagsLB = new System.Windows.Forms.CheckedListBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.obdCodesFile = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.pickObdCodeFile = new System.Windows.Forms.Button();
            this.ecusDgv = new System.Windows.Forms.DataGridView();
            this.ecuItem = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ecuId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ecuName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.closeButton = new System.Windows.Forms.Button();
            this.saveButton = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.testerAddrCB = new System.Windows.Forms.ComboBox();
            this.protocolsCB = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.speedCB = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.brandFilterCB = new System.Windows.Forms.ComboBox();
            this.label11 = new System.Windows.Forms.Label();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.checksumCB = new System.Windows.Forms.CheckBox();
            this.copyButton = new System.Windows.Forms.Button();
            this.configDgv = new System.Windows.Forms.DataGridView();
            this.configItem = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.configParam = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.configValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.label12 = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.initProcedureLbl = new System.Windows.Forms.Label();
            this.initProcedureCB = new System.Windows.Forms.ComboBox();
            this.label14 = new System.Windows.Forms.Label();
            this.capabilitiesCLB = new System.Windows.Forms.CheckedListBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.pidgroupDgv = new System.Windows.Forms.DataGridView();
            this.vehiclePidgroupItem = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.vehiclePidGroupNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.vehiclePidgroup = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.vehicleMode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.label13 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.vehiclesDgv)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txaddressDgv)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rxaddressDgv)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ecusDgv)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.configDgv)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pidgroupDgv)).BeginInit();
            this.tabPage3.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.SuspendLayout();
            // 
            // vehiclesDgv
            // 
            this.vehiclesDgv.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vehiclesDgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.vehiclesDgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.vehicleItem,
            this.vehicleName,
            this.vehicleBrand,
            this.vehicleModel,
            this.vehicleAddressbits,
            this.vehicleSecured});
            this.vehiclesDgv.Location = new System.Drawing.Point(12, 41);
            this.vehiclesDgv.Name = "vehiclesDgv";
            this.vehiclesDgv.Size = new System.Drawing.Size(580, 164);
            this.vehiclesDgv.TabIndex = 2;
            this.vehiclesDgv.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.vehiclesDgv_CellBeginEdit);
            this.vehiclesDgv.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.vehiclesDgv_RowEnter);
            this.vehiclesDgv.RowValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.vehiclesDgv_RowValidated);
            this.vehiclesDgv.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.vehiclesDgv_UserDeletingRow);
            // 
            // vehicleItem
            // 
            this.vehicleItem.HeaderText = "Item";
            this.vehicleItem.Name = "vehicleItem";
            this.vehicleItem.Visible = false;
            this.vehicleItem.Width = 5;
            // 
            // vehicleName
            // 
            this.vehicleName.HeaderText = "Name";
            this.vehicleName.Name = "vehicleName";
            this.vehicleName.Width = 150;
            // 
            // vehicleBrand
            // 
            this.vehicleBrand.HeaderText = "Brand";
            this.vehicleBrand.Name = "vehicleBrand";
            this.vehicleBrand.Width = 130;
            // 
            // vehicleModel
            // 
            this.vehicleModel.HeaderText = "Model";
            this.vehicleModel.Name = "vehicleModel";
            this.vehicleModel.Width = 130;
            // 
            // vehicleAddressbits
            // 
            this.vehicleAddressbits.HeaderText = "Address Bits";
            this.vehicleAddressbits.Name = "vehicleAddressbits";
            this.vehicleAddressbits.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.vehicleAddressbits.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.vehicleAddressbits.Width = 50;
            // 
            // vehicleSecured
            // 
            this.vehicleSecured.HeaderText = "Secured";
            this.vehicleSecured.Name = "vehicleSecured";
            this.vehicleSecured.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.vehicleSecured.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.vehicleSecured.Width = 60;
            // 
            // txaddressDgv
            // 
            this.txaddressDgv.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.txaddressDgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.txaddressDgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.txAddressItem,
            this.txAddress,
            this.txBroadcastCB});
            this.txaddressDgv.Location = new System.Drawing.Point(9, 19);
            this.txaddressDgv.Name = "txaddressDgv";
            this.txaddressDgv.Size = new System.Drawing.Size(372, 170);
            this.txaddressDgv.TabIndex = 15;
            this.txaddressDgv.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.txaddressDgv_CellBeginEdit);
            this.txaddressDgv.RowValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.txaddressDgv_RowValidated);
            this.txaddressDgv.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.txaddressDgv_UserDeletingRow);
            // 
            // txAddressItem
            // 
            this.txAddressItem.HeaderText = "Item";
            this.txAddressItem.Name = "txAddressItem";
            this.txAddressItem.Visible = false;
            // 
            // txAddress
            // 
            this.txAddress.HeaderText = "Address";
            this.txAddress.Name = "txAddress";
            this.txAddress.Width = 252;
            // 
            // txBroadcastCB
            // 
            this.txBroadcastCB.HeaderText = "Broadcast";
            this.txBroadcastCB.Name = "txBroadcastCB";
            this.txBroadcastCB.Width = 60;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(71, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "Tx Addresses";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(384, 3);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(72, 13);
            this.label2.TabIndex = 8;
            this.label2.Text = "Rx Addresses";
            // 
            // rxaddressDgv
            // 
            this.rxaddressDgv.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.rxaddressDgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.rxaddressDgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.rxAddressItem,
            this.rxAddress});
            this.rxaddressDgv.Location = new System.Drawing.Point(387, 19);
            this.rxaddressDgv.Name = "rxaddressDgv";
            this.rxaddressDgv.Size = new System.Drawing.Size(312, 170);
            this.rxaddressDgv.TabIndex = 16;
            this.rxaddressDgv.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.rxaddressDgv_CellBeginEdit);
            this.rxaddressDgv.RowValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.rxaddressDgv_RowValidated);
            this.rxaddressDgv.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.rxaddressDgv_UserDeletingRow);
            // 
            // rxAddressItem
            // 
            this.rxAddressItem.HeaderText = "Item";
            this.rxAddressItem.Name = "rxAddressItem";
            this.rxAddressItem.Visible = false;
            // 
            // rxAddress
            // 
            this.rxAddress.HeaderText = "Address";
            this.rxAddress.Name = "rxAddress";
            this.rxAddress.Width = 252;
            // 
            // connectionFlagsLB
            // 
            this.connectionFlagsLB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.connectionFlagsLB.CheckOnClick = true;
            this.connectionFlagsLB.FormattingEnabled = true;
            this.connectionFlagsLB.Location = new System.Drawing.Point(9, 19);
            this.connectionFlagsLB.Name = "connectionFlagsLB";
            this.connectionFlagsLB.Size = new System.Drawing.Size(180, 169);
            this.connectionFlagsLB.TabIndex = 17;
            this.connectionFlagsLB.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.connectionFlagsLB_ItemCheck);
            this.connectionFlagsLB.Validated += new System.EventHandler(this.connectionFlagsLB_Validated);
            // 
            // messageFlagsLB
            // 
            this.messageFlagsLB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.messageFlagsLB.CheckOnClick = true;
            this.messageFlagsLB.FormattingEnabled = true;
            this.messageFlagsLB.Location = new System.Drawing.Point(195, 19);
            this.messageFlagsLB.Name = "messageFlagsLB";
            this.messageFlagsLB.Size = new System.Drawing.Size(180, 169);
            this.messageFlagsLB.TabIndex = 18;
            this.messageFlagsLB.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.messageFlagsLB_ItemCheck);
            this.messageFlagsLB.Validated += new System.EventHandler(this.messageFlagsLB_Validated);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 3);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(89, 13);
            this.label3.TabIndex = 11;
            this.label3.Text = "Connection Flags";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(192, 3);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(78, 13);
            this.label4.TabIndex = 12;
            this.label4.Text = "Message Flags";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(9, 25);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(42, 13);
            this.label5.TabIndex = 13;
            this.label5.Text = "Vehicle";
            // 
            // obdCodesFile
            // 
            this.obdCodesFile.Location = new System.Drawing.Point(9, 130);
            this.obdCodesFile.Name = "obdCodesFile";
            this.obdCodesFile.Size = new System.Drawing.Size(460, 20);
            this.obdCodesFile.TabIndex = 11;
            this.obdCodesFile.Leave += new System.EventHandler(this.obdCodesFile_Leave);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(6, 111);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(127, 13);
            this.label6.TabIndex = 15;
            this.label6.Text = "Additional OBD codes file";
            // 
            // pickObdCodeFile
            // 
            this.pickObdCodeFile.Location = new System.Drawing.Point(139, 101);
            this.pickObdCodeFile.Name = "pickObdCodeFile";
            this.pickObdCodeFile.Size = new System.Drawing.Size(75, 23);
            this.pickObdCodeFile.TabIndex = 10;
            this.pickObdCodeFile.Text = "Browse...";
            this.pickObdCodeFile.UseVisualStyleBackColor = true;
            this.pickObdCodeFile.Click += new System.EventHandler(this.pickObdCodeFile_Click);
            // 
            // ecusDgv
            // 
            this.ecusDgv.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.ecusDgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ecusDgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ecuItem,
            this.ecuId,
            this.ecuName});
            this.ecusDgv.Location = new System.Drawing.Point(6, 19);
            this.ecusDgv.Name = "ecusDgv";
            this.ecusDgv.Size = new System.Drawing.Size(360, 170);
            this.ecusDgv.TabIndex = 13;
            this.ecusDgv.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.ecusDgv_CellBeginEdit);
            this.ecusDgv.RowValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.ecusDgv_RowValidated);
            this.ecusDgv.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.ecusDgv_UserDeletingRow);
            // 
            // ecuItem
            // 
            this.ecuItem.HeaderText = "Item";
            this.ecuItem.Name = "ecuItem";
            this.ecuItem.Visible = false;
            // 
            // ecuId
            // 
            this.ecuId.HeaderText = "ID [Hex]";
            this.ecuId.Name = "ecuId";
            this.ecuId.Width = 50;
            // 
            // ecuName
            // 
            this.ecuName.HeaderText = "Name";
            this.ecuName.Name = "ecuName";
            this.ecuName.Width = 250;
            // 
            // closeButton
            // 
            this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.closeButton.Location = new System.Drawing.Point(598, 99);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(127, 23);
            this.closeButton.TabIndex = 22;
            this.closeButton.Text = "Close";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // saveButton
            // 
            this.saveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.saveButton.Location = new System.Drawing.Point(598, 70);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(127, 23);
            this.saveButton.TabIndex = 21;
            this.saveButton.Text = "Save";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(82, 43);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(62, 13);
            this.label8.TabIndex = 47;
            this.label8.Text = "Tester Addr";
            // 
            // testerAddrCB
            // 
            this.testerAddrCB.FormattingEnabled = true;
            this.testerAddrCB.Items.AddRange(new object[] {
            " N/A ",
            "0xF0",
            "0xF1",
            "0xF2",
            "0xF3",
            "0xF4",
            "0xF5",
            "0xF6",
            "0xF7",
            "0xF8",
            "0xF9",
            "0xFA",
            "0xFB",
            "0xFC",
            "0xFD",
            "0xFE",
            "0xFF"});
            this.testerAddrCB.Location = new System.Drawing.Point(85, 59);
            this.testerAddrCB.Name = "testerAddrCB";
            this.testerAddrCB.Size = new System.Drawing.Size(89, 21);
            this.testerAddrCB.TabIndex = 8;
            this.testerAddrCB.Text = "0xF1";
            this.testerAddrCB.SelectedIndexChanged += new System.EventHandler(this.testerAddrCB_SelectedIndexChanged);
            // 
            // protocolsCB
            // 
            this.protocolsCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.protocolsCB.FormattingEnabled = true;
            this.protocolsCB.Location = new System.Drawing.Point(9, 19);
            this.protocolsCB.Name = "protocolsCB";
            this.protocolsCB.Size = new System.Drawing.Size(165, 21);
            this.protocolsCB.TabIndex = 5;
            this.protocolsCB.SelectedIndexChanged += new System.EventHandler(this.protocolsCB_SelectedIndexChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(6, 3);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(46, 13);
            this.label9.TabIndex = 46;
            this.label9.Text = "Protocol";
            // 
            // speedCB
            // 
            this.speedCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.speedCB.FormattingEnabled = true;
            this.speedCB.Location = new System.Drawing.Point(9, 59);
            this.speedCB.Name = "speedCB";
            this.speedCB.Size = new System.Drawing.Size(70, 21);
            this.speedCB.TabIndex = 7;
            this.speedCB.SelectedIndexChanged += new System.EventHandler(this.speedCB_SelectedIndexChanged);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(6, 43);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(38, 13);
            this.label10.TabIndex = 45;
            this.label10.Text = "Speed";
            // 
            // brandFilterCB
            // 
            this.brandFilterCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.brandFilterCB.FormattingEnabled = true;
            this.brandFilterCB.Items.AddRange(new object[] {
            "250",
            "500",
            "1000"});
            this.brandFilterCB.Location = new System.Drawing.Point(210, 14);
            this.brandFilterCB.Name = "brandFilterCB";
            this.brandFilterCB.Size = new System.Drawing.Size(131, 21);
            this.brandFilterCB.TabIndex = 1;
            this.brandFilterCB.SelectedIndexChanged += new System.EventHandler(this.brandFilterCB_SelectedIndexChanged);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(129, 17);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(75, 13);
            this.label11.TabIndex = 49;
            this.label11.Text = "Filter on Brand";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // checksumCB
            // 
            this.checksumCB.AutoSize = true;
            this.checksumCB.Location = new System.Drawing.Point(9, 86);
            this.checksumCB.Name = "checksumCB";
            this.checksumCB.Size = new System.Drawing.Size(98, 17);
            this.checksumCB.TabIndex = 9;
            this.checksumCB.Text = "Add Checksum";
            this.checksumCB.UseVisualStyleBackColor = true;
            this.checksumCB.CheckedChanged += new System.EventHandler(this.checksumCB_CheckedChanged);
            // 
            // copyButton
            // 
            this.copyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.copyButton.Location = new System.Drawing.Point(598, 41);
            this.copyButton.Name = "copyButton";
            this.copyButton.Size = new System.Drawing.Size(127, 23);
            this.copyButton.TabIndex = 20;
            this.copyButton.Text = "Copy";
            this.copyButton.UseVisualStyleBackColor = true;
            this.copyButton.Click += new System.EventHandler(this.copyButton_Click);
            // 
            // configDgv
            // 
            this.configDgv.AllowUserToAddRows = false;
            this.configDgv.AllowUserToDeleteRows = false;
            this.configDgv.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.configDgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.configDgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.configItem,
            this.configParam,
            this.configValue});
            this.configDgv.Location = new System.Drawing.Point(381, 19);
            this.configDgv.Name = "configDgv";
            this.configDgv.Size = new System.Drawing.Size(318, 170);
            this.configDgv.TabIndex = 19;
            this.configDgv.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.configDgv_CellBeginEdit);
            this.configDgv.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.configDgv_CellValidating);
            this.configDgv.RowValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.configDgv_RowValidated);
            // 
            // configItem
            // 
            this.configItem.HeaderText = "Item";
            this.configItem.Name = "configItem";
            this.configItem.Visible = false;
            // 
            // configParam
            // 
            this.configParam.HeaderText = "Parameter";
            this.configParam.Name = "configParam";
            this.configParam.ReadOnly = true;
            this.configParam.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.configParam.Width = 200;
            // 
            // configValue
            // 
            this.configValue.HeaderText = "Value";
            this.configValue.Name = "configValue";
            this.configValue.Width = 58;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(378, 3);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(98, 13);
            this.label12.TabIndex = 53;
            this.label12.Text = "Ioctl Config Params";
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Location = new System.Drawing.Point(12, 211);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(713, 221);
            this.tabControl1.TabIndex = 3;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.initProcedureLbl);
            this.tabPage1.Controls.Add(this.initProcedureCB);
            this.tabPage1.Controls.Add(this.label14);
            this.tabPage1.Controls.Add(this.capabilitiesCLB);
            this.tabPage1.Controls.Add(this.label9);
            this.tabPage1.Controls.Add(this.protocolsCB);
            this.tabPage1.Controls.Add(this.testerAddrCB);
            this.tabPage1.Controls.Add(this.speedCB);
            this.tabPage1.Controls.Add(this.checksumCB);
            this.tabPage1.Controls.Add(this.label8);
            this.tabPage1.Controls.Add(this.label10);
            this.tabPage1.Controls.Add(this.label6);
            this.tabPage1.Controls.Add(this.obdCodesFile);
            this.tabPage1.Controls.Add(this.pickObdCodeFile);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(705, 195);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "General";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // initProcedureLbl
            // 
            this.initProcedureLbl.AutoSize = true;
            this.initProcedureLbl.Location = new System.Drawing.Point(177, 3);
            this.initProcedureLbl.Name = "initProcedureLbl";
            this.initProcedureLbl.Size = new System.Drawing.Size(73, 13);
            this.initProcedureLbl.TabIndex = 54;
            this.initProcedureLbl.Text = "Init Procedure";
            // 
            // initProcedureCB
            // 
            this.initProcedureCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.initProcedureCB.FormattingEnabled = true;
            this.initProcedureCB.Items.AddRange(new object[] {
            "Five Baud Init",
            "Fast Init"});
            this.initProcedureCB.Location = new System.Drawing.Point(180, 19);
            this.initProcedureCB.Name = "initProcedureCB";
            this.initProcedureCB.Size = new System.Drawing.Size(165, 21);
            this.initProcedureCB.TabIndex = 6;
            this.initProcedureCB.SelectedIndexChanged += new System.EventHandler(this.initProcedureCB_SelectedIndexChanged);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(472, 7);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(60, 13);
            this.label14.TabIndex = 52;
            this.label14.Text = "Capabilities";
            // 
            // capabilitiesCLB
            // 
            this.capabilitiesCLB.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.capabilitiesCLB.CheckOnClick = true;
            this.capabilitiesCLB.FormattingEnabled = true;
            this.capabilitiesCLB.Location = new System.Drawing.Point(475, 23);
            this.capabilitiesCLB.Name = "capabilitiesCLB";
            this.capabilitiesCLB.Size = new System.Drawing.Size(224, 169);
            this.capabilitiesCLB.TabIndex = 12;
            this.capabilitiesCLB.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.capabilitiesCLB_ItemCheck);
            this.capabilitiesCLB.Validated += new System.EventHandler(this.capabilitiesCLB_Validated);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.pidgroupDgv);
            this.tabPage2.Controls.Add(this.label13);
            this.tabPage2.Controls.Add(this.label7);
            this.tabPage2.Controls.Add(this.ecusDgv);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(705, 195);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "ECUs and PID Groups";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // pidgroupDgv
            // 
            this.pidgroupDgv.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.pidgroupDgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.pidgroupDgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.vehiclePidgroupItem,
            this.vehiclePidGroupNumber,
            this.vehiclePidgroup,
            this.vehicleMode});
            this.pidgroupDgv.Location = new System.Drawing.Point(375, 19);
            this.pidgroupDgv.Name = "pidgroupDgv";
            this.pidgroupDgv.Size = new System.Drawing.Size(327, 170);
            this.pidgroupDgv.TabIndex = 14;
            this.pidgroupDgv.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.pidgroupDgv_CellBeginEdit);
            this.pidgroupDgv.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.pidgroupDgv_CellDoubleClick);
            this.pidgroupDgv.RowValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.pidgroupDgv_RowValidated);
            this.pidgroupDgv.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.pidgroupDgv_UserDeletingRow);
            // 
            // vehiclePidgroupItem
            // 
            this.vehiclePidgroupItem.HeaderText = "Item";
            this.vehiclePidgroupItem.Name = "vehiclePidgroupItem";
            this.vehiclePidgroupItem.Visible = false;
            // 
            // vehiclePidGroupNumber
            // 
            this.vehiclePidGroupNumber.HeaderText = "#";
            this.vehiclePidGroupNumber.Name = "vehiclePidGroupNumber";
            this.vehiclePidGroupNumber.Width = 40;
            // 
            // vehiclePidgroup
            // 
            this.vehiclePidgroup.HeaderText = "PID Group";
            this.vehiclePidgroup.Name = "vehiclePidgroup";
            this.vehiclePidgroup.ReadOnly = true;
            this.vehiclePidgroup.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.vehiclePidgroup.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.vehiclePidgroup.Width = 177;
            // 
            // vehicleMode
            // 
            this.vehicleMode.HeaderText = "Mode";
            this.vehicleMode.Name = "vehicleMode";
            this.vehicleMode.ReadOnly = true;
            this.vehicleMode.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.vehicleMode.Width = 50;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(372, 3);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(114, 13);
            this.label13.TabIndex = 12;
            this.label13.Text = "Supported PID Groups";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(6, 3);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(37, 13);
            this.label7.TabIndex = 11;
            this.label7.Text = "ECU:s";
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.label1);
            this.tabPage3.Controls.Add(this.txaddressDgv);
            this.tabPage3.Controls.Add(this.rxaddressDgv);
            this.tabPage3.Controls.Add(this.label2);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(705, 195);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Addresses";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.label3);
            this.tabPage4.Controls.Add(this.label12);
            this.tabPage4.Controls.Add(this.connectionFlagsLB);
            this.tabPage4.Controls.Add(this.configDgv);
            this.tabPage4.Controls.Add(this.messageFlagsLB);
            this.tabPage4.Controls.Add(this.label4);
            this.tabPage4.Location = new System.Drawing.Point(4, 22);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage4.Size = new System.Drawing.Size(705, 195);
            this.tabPage4.TabIndex = 3;
            this.tabPage4.Text = "Flags and Parameters";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // VehiclesManager
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(737, 440);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.copyButton);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.brandFilterCB);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.vehiclesDgv);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(745, 425);
            this.Name = "VehiclesManager";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Vehicles";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.VehiclesManager_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.vehiclesDgv)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txaddressDgv)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rxaddressDgv)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ecusDgv)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.configDgv)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pidgroupDgv)).EndInit();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            this.tabPage4.ResumeLayout(false);
            this.tabPage4.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.DataGridView vehiclesDgv;
        private System.Windows.Forms.DataGridView txaddressDgv;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DataGridView rxaddressDgv;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox obdCodesFile;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button pickObdCodeFile;
        private System.Windows.Forms.DataGridView ecusDgv;
        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox protocolsCB;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox speedCB;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.ComboBox brandFilterCB;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.CheckBox checksumCB;
        private System.Windows.Forms.Button copyButton;
        private System.Windows.Forms.DataGridView configDgv;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.DataGridViewTextBoxColumn vehicleItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn vehicleName;
        private System.Windows.Forms.DataGridViewTextBoxColumn vehicleBrand;
        private System.Windows.Forms.DataGridViewTextBoxColumn vehicleModel;
        private System.Windows.Forms.DataGridViewComboBoxColumn vehicleAddressbits;
        private System.Windows.Forms.DataGridViewCheckBoxColumn vehicleSecured;
        private System.Windows.Forms.DataGridViewTextBoxColumn txAddressItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn txAddress;
        private System.Windows.Forms.DataGridViewCheckBoxColumn txBroadcastCB;
        private System.Windows.Forms.DataGridViewTextBoxColumn rxAddressItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn rxAddress;
        private System.Windows.Forms.DataGridViewTextBoxColumn configItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn configParam;
        private System.Windows.Forms.DataGridViewTextBoxColumn configValue;
        private System.Windows.Forms.DataGridViewTextBoxColumn ecuItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn ecuId;
        private System.Windows.Forms.DataGridViewTextBoxColumn ecuName;
        private System.Windows.Forms.DataGridView pidgroupDgv;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.DataGridViewTextBoxColumn vehiclePidgroupItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn vehiclePidGroupNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn vehiclePidgroup;
        private System.Windows.Forms.DataGridViewTextBoxColumn vehicleMode;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label initProcedureLbl;
        private System.Windows.Forms.ComboBox initProcedureCB;
        private System.Windows.Forms.CheckedListBox capabilitiesCLB;
        private System.Windows.Forms.CheckedListBox connectionFlagsLB;
        private System.Windows.Forms.CheckedListBox messageFlagsLB;
        private System.Windows.Forms.ComboBox testerAddrCB;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
