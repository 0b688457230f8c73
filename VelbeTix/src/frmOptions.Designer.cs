namespace VelbeTix
{
    partial class frmOptions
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
            this.toolStripContainer = new System.Windows.Forms.ToolStripContainer();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.grpDevicesConnection = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.chkAutomaticIPAddressDetectionDevices = new System.Windows.Forms.CheckBox();
            this.flowLayoutPanel5 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblDevicesConnectionIPAddress = new System.Windows.Forms.Label();
            this.mtxDevicesConnectionIPAddress = new System.Windows.Forms.MaskedTextBox();
            this.btnDevicesConnectionIPAddressList = new System.Windows.Forms.Button();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.grpClientsConnection = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.chkAutomaticIPAddressDetectionClients = new System.Windows.Forms.CheckBox();
            this.flowLayoutPanel4 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblClientsConnectionIPAddress = new System.Windows.Forms.Label();
            this.mtxClientsConnectionIPAddress = new System.Windows.Forms.MaskedTextBox();
            this.btnClientsConnectionIPAddressList = new System.Windows.Forms.Button();
            this.lblClientsConnectionPortNumber = new System.Windows.Forms.Label();
            this.mtxClientsConnectionPortNumber = new System.Windows.Forms.MaskedTextBox();
            this.grpVirtualDevicesConnection = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.chkAutomaticIPAddressDetectionVirtualDevices = new System.Windows.Forms.CheckBox();
            this.flowLayoutPanel6 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblVirtualDevicesConnectionIPAddress = new System.Windows.Forms.Label();
            this.mtxVirtualDevicesConnectionIPAddress = new System.Windows.Forms.MaskedTextBox();
            this.btnVirtualDevicesConnectionIPAddressList = new System.Windows.Forms.Button();
            this.lblVirtualDevicesConnectionPortNumber = new System.Windows.Forms.Label();
            this.mtxVirtualDevicesConnectionPortNumber = new System.Windows.Forms.MaskedTextBox();
            this.grpLogs = new System.Windows.Forms.GroupBox();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.chkLogErrors = new System.Windows.Forms.CheckBox();
            this.chkLogWarnings = new System.Windows.Forms.CheckBox();
            this.chkLogInformation = new System.Windows.Forms.CheckBox();
            this.grpDeviceStatusMonitoring = new System.Windows.Forms.GroupBox();
            this.flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblDeviceStatusMonitoringPortNumber = new System.Windows.Forms.Label();
            this.mtxDeviceStatusMonitoringPortNumber = new System.Windows.Forms.MaskedTextBox();
            this.toolStripContainer.ContentPanel.SuspendLayout();
            this.toolStripContainer.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.grpDevicesConnection.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.flowLayoutPanel5.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.grpClientsConnection.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.flowLayoutPanel4.SuspendLayout();
            this.grpVirtualDevicesConnection.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.flowLayoutPanel6.SuspendLayout();
            this.grpLogs.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.grpDeviceStatusMonitoring.SuspendLayout();
            this.flowLayoutPanel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripContainer
            // 
            // 
            // toolStripContainer.ContentPanel
            // 
            this.toolStripContainer.ContentPanel.Controls.Add(this.tableLayoutPanel1);
            this.toolStripContainer.ContentPanel.Controls.Add(this.grpDeviceStatusMonitoring);
            this.toolStripContainer.ContentPanel.Size = new System.Drawing.Size(298, 328);
            this.toolStripContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainer.Name = "toolStripContainer";
            this.toolStripContainer.Size = new System.Drawing.Size(298, 353);
            this.toolStripContainer.TabIndex = 0;
            this.toolStripContainer.Text = "toolStripContainer1";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.grpDevicesConnection, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.grpClientsConnection, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.grpVirtualDevicesConnection, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.grpLogs, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(298, 328);
            this.tableLayoutPanel1.TabIndex = 6;
            // 
            // grpDevicesConnection
            // 
            this.grpDevicesConnection.Controls.Add(this.tableLayoutPanel3);
            this.grpDevicesConnection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpDevicesConnection.Location = new System.Drawing.Point(3, 316);
            this.grpDevicesConnection.Name = "grpDevicesConnection";
            this.grpDevicesConnection.Size = new System.Drawing.Size(292, 76);
            this.grpDevicesConnection.TabIndex = 6;
            this.grpDevicesConnection.TabStop = false;
            this.grpDevicesConnection.Text = "Devices Connection";
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 1;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.Controls.Add(this.chkAutomaticIPAddressDetectionDevices, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.flowLayoutPanel5, 0, 1);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 2;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.Size = new System.Drawing.Size(286, 57);
            this.tableLayoutPanel3.TabIndex = 0;
            // 
            // chkAutomaticIPAddressDetectionDevices
            // 
            this.chkAutomaticIPAddressDetectionDevices.AutoSize = true;
            this.chkAutomaticIPAddressDetectionDevices.Location = new System.Drawing.Point(3, 3);
            this.chkAutomaticIPAddressDetectionDevices.Name = "chkAutomaticIPAddressDetectionDevices";
            this.chkAutomaticIPAddressDetectionDevices.Size = new System.Drawing.Size(176, 17);
            this.chkAutomaticIPAddressDetectionDevices.TabIndex = 3;
            this.chkAutomaticIPAddressDetectionDevices.Text = "Automatic IP Address Detection";
            this.chkAutomaticIPAddressDetectionDevices.UseVisualStyleBackColor = true;
            this.chkAutomaticIPAddressDetectionDevices.CheckedChanged += new System.EventHandler(this.chkAutomaticIPAddressDetectionDevices_CheckedChanged);
            // 
            // flowLayoutPanel5
            // 
            this.flowLayoutPanel5.AutoSize = true;
            this.flowLayoutPanel5.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel5.Controls.Add(this.lblDevicesConnectionIPAddress);
            this.flowLayoutPanel5.Controls.Add(this.mtxDevicesConnectionIPAddress);
            this.flowLayoutPanel5.Controls.Add(this.btnDevicesConnectionIPAddressList);
            this.flowLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel5.Location = new System.Drawing.Point(3, 26);
            this.flowLayoutPanel5.Name = "flowLayoutPanel5";
            this.flowLayoutPanel5.Size = new System.Drawing.Size(280, 28);
            this.flowLayoutPanel5.TabIndex = 4;
            // 
            // lblDevicesConnectionIPAddress
            // 
            this.lblDevicesConnectionIPAddress.AutoSize = true;
            this.lblDevicesConnectionIPAddress.Location = new System.Drawing.Point(3, 0);
            this.lblDevicesConnectionIPAddress.Name = "lblDevicesConnectionIPAddress";
            this.lblDevicesConnectionIPAddress.Size = new System.Drawing.Size(82, 13);
            this.lblDevicesConnectionIPAddress.TabIndex = 5;
            this.lblDevicesConnectionIPAddress.Text = "LAN IP Address";
            this.lblDevicesConnectionIPAddress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // mtxDevicesConnectionIPAddress
            // 
            this.mtxDevicesConnectionIPAddress.Location = new System.Drawing.Point(91, 3);
            this.mtxDevicesConnectionIPAddress.Culture = System.Globalization.CultureInfo.InvariantCulture;
            this.mtxDevicesConnectionIPAddress.Mask = "000.000.000.000";
            this.mtxDevicesConnectionIPAddress.Name = "mtxDevicesConnectionIPAddress";
            this.mtxDevicesConnectionIPAddress.Size = new System.Drawing.Size(109, 20);
            this.mtxDevicesConnectionIPAddress.TabIndex = 4;
            this.mtxDevicesConnectionIPAddress.TextChanged += new System.EventHandler(this.mtxDevicesConnectionIPAddress_TextChanged);
            // 
            // btnDevicesConnectionIPAddressList
            // 
            this.btnDevicesConnectionIPAddressList.Location = new System.Drawing.Point(206, 3);
            this.btnDevicesConnectionIPAddressList.Name = "btnDevicesConnectionIPAddressList";
            this.btnDevicesConnectionIPAddressList.Size = new System.Drawing.Size(33, 20);
            this.btnDevicesConnectionIPAddressList.TabIndex = 5;
            this.btnDevicesConnectionIPAddressList.Text = "...";
            this.btnDevicesConnectionIPAddressList.UseVisualStyleBackColor = true;
            this.btnDevicesConnectionIPAddressList.Click += new System.EventHandler(this.btnDevicesConnectionIPAddressList_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this.btnClose);
            this.flowLayoutPanel1.Controls.Add(this.btnApply);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 398);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(292, 38);
            this.flowLayoutPanel1.TabIndex = 5;
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(184, 3);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(105, 32);
            this.btnClose.TabIndex = 8;
            this.btnClose.Text = "&Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(73, 3);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(105, 32);
            this.btnApply.TabIndex = 7;
            this.btnApply.Text = "&Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // grpClientsConnection
            // 
            this.grpClientsConnection.Controls.Add(this.tableLayoutPanel2);
            this.grpClientsConnection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpClientsConnection.Location = new System.Drawing.Point(3, 99);
            this.grpClientsConnection.Name = "grpClientsConnection";
            this.grpClientsConnection.Size = new System.Drawing.Size(292, 100);
            this.grpClientsConnection.TabIndex = 4;
            this.grpClientsConnection.TabStop = false;
            this.grpClientsConnection.Text = "Clients Connection";
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.chkAutomaticIPAddressDetectionClients, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.flowLayoutPanel4, 0, 1);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(286, 81);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // chkAutomaticIPAddressDetectionClients
            // 
            this.chkAutomaticIPAddressDetectionClients.AutoSize = true;
            this.chkAutomaticIPAddressDetectionClients.Location = new System.Drawing.Point(3, 3);
            this.chkAutomaticIPAddressDetectionClients.Name = "chkAutomaticIPAddressDetectionClients";
            this.chkAutomaticIPAddressDetectionClients.Size = new System.Drawing.Size(176, 17);
            this.chkAutomaticIPAddressDetectionClients.TabIndex = 3;
            this.chkAutomaticIPAddressDetectionClients.Text = "Automatic IP Address Detection";
            this.chkAutomaticIPAddressDetectionClients.UseVisualStyleBackColor = true;
            this.chkAutomaticIPAddressDetectionClients.CheckedChanged += new System.EventHandler(this.chkAutomaticIPAddressDetectionClients_CheckedChanged);
            // 
            // flowLayoutPanel4
            // 
            this.flowLayoutPanel4.AutoSize = true;
            this.flowLayoutPanel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel4.Controls.Add(this.lblClientsConnectionIPAddress);
            this.flowLayoutPanel4.Controls.Add(this.mtxClientsConnectionIPAddress);
            this.flowLayoutPanel4.Controls.Add(this.btnClientsConnectionIPAddressList);
            this.flowLayoutPanel4.Controls.Add(this.lblClientsConnectionPortNumber);
            this.flowLayoutPanel4.Controls.Add(this.mtxClientsConnectionPortNumber);
            this.flowLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel4.Location = new System.Drawing.Point(3, 26);
            this.flowLayoutPanel4.Name = "flowLayoutPanel4";
            this.flowLayoutPanel4.Size = new System.Drawing.Size(280, 52);
            this.flowLayoutPanel4.TabIndex = 4;
            // 
            // lblClientsConnectionIPAddress
            // 
            this.lblClientsConnectionIPAddress.AutoSize = true;
            this.lblClientsConnectionIPAddress.Location = new System.Drawing.Point(3, 0);
            this.lblClientsConnectionIPAddress.Name = "lblClientsConnectionIPAddress";
            this.lblClientsConnectionIPAddress.Size = new System.Drawing.Size(82, 13);
            this.lblClientsConnectionIPAddress.TabIndex = 5;
            this.lblClientsConnectionIPAddress.Text = "LAN IP Address";
            this.lblClientsConnectionIPAddress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // mtxClientsConnectionIPAddress
            // 
            this.mtxClientsConnectionIPAddress.Location = new System.Drawing.Point(91, 3);
            this.mtxClientsConnectionIPAddress.Culture = System.Globalization.CultureInfo.InvariantCulture;
            this.mtxClientsConnectionIPAddress.Mask = "000.000.000.000";
            this.mtxClientsConnectionIPAddress.Name = "mtxClientsConnectionIPAddress";
            this.mtxClientsConnectionIPAddress.Size = new System.Drawing.Size(109, 20);
            this.mtxClientsConnectionIPAddress.TabIndex = 4;
            this.mtxClientsConnectionIPAddress.TextChanged += new System.EventHandler(this.mtxClientsConnectionIPAddress_TextChanged);
            // 
            // btnClientsConnectionIPAddressList
            // 
            this.btnClientsConnectionIPAddressList.Location = new System.Drawing.Point(206, 3);
            this.btnClientsConnectionIPAddressList.Name = "btnClientsConnectionIPAddressList";
            this.btnClientsConnectionIPAddressList.Size = new System.Drawing.Size(33, 20);
            this.btnClientsConnectionIPAddressList.TabIndex = 5;
            this.btnClientsConnectionIPAddressList.Text = "...";
            this.btnClientsConnectionIPAddressList.UseVisualStyleBackColor = true;
            this.btnClientsConnectionIPAddressList.Click += new System.EventHandler(this.btnClientsConnectionIPAddressList_Click);
            // 
            // lblClientsConnectionPortNumber
            // 
            this.lblClientsConnectionPortNumber.AutoSize = true;
            this.lblClientsConnectionPortNumber.Location = new System.Drawing.Point(3, 26);
            this.lblClientsConnectionPortNumber.Name = "lblClientsConnectionPortNumber";
            this.lblClientsConnectionPortNumber.Size = new System.Drawing.Size(90, 13);
            this.lblClientsConnectionPortNumber.TabIndex = 0;
            this.lblClientsConnectionPortNumber.Text = "LAN Port Number";
            // 
            // mtxClientsConnectionPortNumber
            // 
            this.mtxClientsConnectionPortNumber.Location = new System.Drawing.Point(99, 29);
            this.mtxClientsConnectionPortNumber.Mask = "99999";
            this.mtxClientsConnectionPortNumber.Name = "mtxClientsConnectionPortNumber";
            this.mtxClientsConnectionPortNumber.Size = new System.Drawing.Size(47, 20);
            this.mtxClientsConnectionPortNumber.TabIndex = 6;
            this.mtxClientsConnectionPortNumber.TextChanged += new System.EventHandler(this.mtxClientsConnectionPortNumber_TextChanged);
            // 
            // grpVirtualDevicesConnection
            // 
            this.grpVirtualDevicesConnection.Controls.Add(this.tableLayoutPanel4);
            this.grpVirtualDevicesConnection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpVirtualDevicesConnection.Location = new System.Drawing.Point(3, 205);
            this.grpVirtualDevicesConnection.Name = "grpVirtualDevicesConnection";
            this.grpVirtualDevicesConnection.Size = new System.Drawing.Size(292, 105);
            this.grpVirtualDevicesConnection.TabIndex = 7;
            this.grpVirtualDevicesConnection.TabStop = false;
            this.grpVirtualDevicesConnection.Text = "Virtual Devices Connection";
            this.grpVirtualDevicesConnection.Visible = false;
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.ColumnCount = 1;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel4.Controls.Add(this.chkAutomaticIPAddressDetectionVirtualDevices, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.flowLayoutPanel6, 0, 1);
            this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel4.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 2;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.Size = new System.Drawing.Size(286, 86);
            this.tableLayoutPanel4.TabIndex = 0;
            // 
            // chkAutomaticIPAddressDetectionVirtualDevices
            // 
            this.chkAutomaticIPAddressDetectionVirtualDevices.AutoSize = true;
            this.chkAutomaticIPAddressDetectionVirtualDevices.Location = new System.Drawing.Point(3, 3);
            this.chkAutomaticIPAddressDetectionVirtualDevices.Name = "chkAutomaticIPAddressDetectionVirtualDevices";
            this.chkAutomaticIPAddressDetectionVirtualDevices.Size = new System.Drawing.Size(176, 17);
            this.chkAutomaticIPAddressDetectionVirtualDevices.TabIndex = 3;
            this.chkAutomaticIPAddressDetectionVirtualDevices.Text = "Automatic IP Address Detection";
            this.chkAutomaticIPAddressDetectionVirtualDevices.UseVisualStyleBackColor = true;
            this.chkAutomaticIPAddressDetectionVirtualDevices.CheckedChanged += new System.EventHandler(this.chkAutomaticIPAddressDetectionVirtualDevices_CheckedChanged);
            // 
            // flowLayoutPanel6
            // 
            this.flowLayoutPanel6.AutoSize = true;
            this.flowLayoutPanel6.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel6.Controls.Add(this.lblVirtualDevicesConnectionIPAddress);
            this.flowLayoutPanel6.Controls.Add(this.mtxVirtualDevicesConnectionIPAddress);
            this.flowLayoutPanel6.Controls.Add(this.btnVirtualDevicesConnectionIPAddressList);
            this.flowLayoutPanel6.Controls.Add(this.lblVirtualDevicesConnectionPortNumber);
            this.flowLayoutPanel6.Controls.Add(this.mtxVirtualDevicesConnectionPortNumber);
            this.flowLayoutPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel6.Location = new System.Drawing.Point(3, 26);
            this.flowLayoutPanel6.Name = "flowLayoutPanel6";
            this.flowLayoutPanel6.Size = new System.Drawing.Size(280, 57);
            this.flowLayoutPanel6.TabIndex = 4;
            // 
            // lblVirtualDevicesConnectionIPAddress
            // 
            this.lblVirtualDevicesConnectionIPAddress.AutoSize = true;
            this.lblVirtualDevicesConnectionIPAddress.Location = new System.Drawing.Point(3, 0);
            this.lblVirtualDevicesConnectionIPAddress.Name = "lblVirtualDevicesConnectionIPAddress";
            this.lblVirtualDevicesConnectionIPAddress.Size = new System.Drawing.Size(82, 13);
            this.lblVirtualDevicesConnectionIPAddress.TabIndex = 5;
            this.lblVirtualDevicesConnectionIPAddress.Text = "LAN IP Address";
            this.lblVirtualDevicesConnectionIPAddress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // mtxVirtualDevicesConnectionIPAddress
            // 
            this.mtxVirtualDevicesConnectionIPAddress.Location = new System.Drawing.Point(91, 3);
            this.mtxVirtualDevicesConnectionIPAddress.Culture = System.Globalization.CultureInfo.InvariantCulture;
            this.mtxVirtualDevicesConnectionIPAddress.Mask = "000.000.000.000";
            this.mtxVirtualDevicesConnectionIPAddress.Name = "mtxVirtualDevicesConnectionIPAddress";
            this.mtxVirtualDevicesConnectionIPAddress.Size = new System.Drawing.Size(109, 20);
            this.mtxVirtualDevicesConnectionIPAddress.TabIndex = 4;
            this.mtxVirtualDevicesConnectionIPAddress.TextChanged += new System.EventHandler(this.mtxVirtualDevicesConnectionIPAddress_TextChanged);
            // 
            // btnVirtualDevicesConnectionIPAddressList
            // 
            this.btnVirtualDevicesConnectionIPAddressList.Location = new System.Drawing.Point(206, 3);
            this.btnVirtualDevicesConnectionIPAddressList.Name = "btnVirtualDevicesConnectionIPAddressList";
            this.btnVirtualDevicesConnectionIPAddressList.Size = new System.Drawing.Size(33, 20);
            this.btnVirtualDevicesConnectionIPAddressList.TabIndex = 5;
            this.btnVirtualDevicesConnectionIPAddressList.Text = "...";
            this.btnVirtualDevicesConnectionIPAddressList.UseVisualStyleBackColor = true;
            this.btnVirtualDevicesConnectionIPAddressList.Click += new System.EventHandler(this.btnVirtualDevicesConnectionIPAddressList_Click);
            // 
            // lblVirtualDevicesConnectionPortNumber
            // 
            this.lblVirtualDevicesConnectionPortNumber.AutoSize = true;
            this.lblVirtualDevicesConnectionPortNumber.Location = new System.Drawing.Point(3, 26);
            this.lblVirtualDevicesConnectionPortNumber.Name = "lblVirtualDevicesConnectionPortNumber";
            this.lblVirtualDevicesConnectionPortNumber.Size = new System.Drawing.Size(90, 13);
            this.lblVirtualDevicesConnectionPortNumber.TabIndex = 0;
            this.lblVirtualDevicesConnectionPortNumber.Text = "LAN Port Number";
            // 
            // mtxVirtualDevicesConnectionPortNumber
            // 
            this.mtxVirtualDevicesConnectionPortNumber.Location = new System.Drawing.Point(99, 29);
            this.mtxVirtualDevicesConnectionPortNumber.Mask = "99999";
            this.mtxVirtualDevicesConnectionPortNumber.Name = "mtxVirtualDevicesConnectionPortNumber";
            this.mtxVirtualDevicesConnectionPortNumber.Size = new System.Drawing.Size(47, 20);
            this.mtxVirtualDevicesConnectionPortNumber.TabIndex = 6;
            this.mtxVirtualDevicesConnectionPortNumber.TextChanged += new System.EventHandler(this.mtxVirtualDevicesConnectionPortNumber_TextChanged);
            // 
            // grpLogs
            // 
            this.grpLogs.Controls.Add(this.flowLayoutPanel2);
            this.grpLogs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpLogs.Location = new System.Drawing.Point(3, 3);
            this.grpLogs.Name = "grpLogs";
            this.grpLogs.Size = new System.Drawing.Size(292, 90);
            this.grpLogs.TabIndex = 0;
            this.grpLogs.TabStop = false;
            this.grpLogs.Text = "Logs";
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Controls.Add(this.chkLogErrors);
            this.flowLayoutPanel2.Controls.Add(this.chkLogWarnings);
            this.flowLayoutPanel2.Controls.Add(this.chkLogInformation);
            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel2.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(3, 16);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(286, 71);
            this.flowLayoutPanel2.TabIndex = 0;
            // 
            // chkLogErrors
            // 
            this.chkLogErrors.AutoSize = true;
            this.chkLogErrors.Location = new System.Drawing.Point(3, 3);
            this.chkLogErrors.Name = "chkLogErrors";
            this.chkLogErrors.Size = new System.Drawing.Size(74, 17);
            this.chkLogErrors.TabIndex = 0;
            this.chkLogErrors.Text = "Log Errors";
            this.chkLogErrors.UseVisualStyleBackColor = true;
            this.chkLogErrors.CheckedChanged += new System.EventHandler(this.chkLogErrors_CheckedChanged);
            // 
            // chkLogWarnings
            // 
            this.chkLogWarnings.AutoSize = true;
            this.chkLogWarnings.Location = new System.Drawing.Point(3, 26);
            this.chkLogWarnings.Name = "chkLogWarnings";
            this.chkLogWarnings.Size = new System.Drawing.Size(92, 17);
            this.chkLogWarnings.TabIndex = 1;
            this.chkLogWarnings.Text = "Log Warnings";
            this.chkLogWarnings.UseVisualStyleBackColor = true;
            this.chkLogWarnings.CheckedChanged += new System.EventHandler(this.chkLogWarnings_CheckedChanged);
            // 
            // chkLogInformation
            // 
            this.chkLogInformation.AutoSize = true;
            this.chkLogInformation.Location = new System.Drawing.Point(3, 49);
            this.chkLogInformation.Name = "chkLogInformation";
            this.chkLogInformation.Size = new System.Drawing.Size(99, 17);
            this.chkLogInformation.TabIndex = 2;
            this.chkLogInformation.Text = "Log Information";
            this.chkLogInformation.UseVisualStyleBackColor = true;
            this.chkLogInformation.CheckedChanged += new System.EventHandler(this.chkLogInformation_CheckedChanged);
            // 
            // grpDeviceStatusMonitoring
            // 
            this.grpDeviceStatusMonitoring.Controls.Add(this.flowLayoutPanel3);
            this.grpDeviceStatusMonitoring.Location = new System.Drawing.Point(12, 168);
            this.grpDeviceStatusMonitoring.Name = "grpDeviceStatusMonitoring";
            this.grpDeviceStatusMonitoring.Size = new System.Drawing.Size(222, 60);
            this.grpDeviceStatusMonitoring.TabIndex = 3;
            this.grpDeviceStatusMonitoring.TabStop = false;
            this.grpDeviceStatusMonitoring.Text = "Device Status Monitoring";
            this.grpDeviceStatusMonitoring.Visible = false;
            // 
            // flowLayoutPanel3
            // 
            this.flowLayoutPanel3.Controls.Add(this.lblDeviceStatusMonitoringPortNumber);
            this.flowLayoutPanel3.Controls.Add(this.mtxDeviceStatusMonitoringPortNumber);
            this.flowLayoutPanel3.Location = new System.Drawing.Point(6, 16);
            this.flowLayoutPanel3.Name = "flowLayoutPanel3";
            this.flowLayoutPanel3.Size = new System.Drawing.Size(210, 32);
            this.flowLayoutPanel3.TabIndex = 3;
            // 
            // lblDeviceStatusMonitoringPortNumber
            // 
            this.lblDeviceStatusMonitoringPortNumber.AutoSize = true;
            this.lblDeviceStatusMonitoringPortNumber.Location = new System.Drawing.Point(3, 0);
            this.lblDeviceStatusMonitoringPortNumber.Name = "lblDeviceStatusMonitoringPortNumber";
            this.lblDeviceStatusMonitoringPortNumber.Size = new System.Drawing.Size(90, 13);
            this.lblDeviceStatusMonitoringPortNumber.TabIndex = 0;
            this.lblDeviceStatusMonitoringPortNumber.Text = "LAN Port Number";
            // 
            // mtxDeviceStatusMonitoringPortNumber
            // 
            this.mtxDeviceStatusMonitoringPortNumber.Location = new System.Drawing.Point(99, 3);
            this.mtxDeviceStatusMonitoringPortNumber.Mask = "99999";
            this.mtxDeviceStatusMonitoringPortNumber.Name = "mtxDeviceStatusMonitoringPortNumber";
            this.mtxDeviceStatusMonitoringPortNumber.Size = new System.Drawing.Size(47, 20);
            this.mtxDeviceStatusMonitoringPortNumber.TabIndex = 3;
            this.mtxDeviceStatusMonitoringPortNumber.TextChanged += new System.EventHandler(this.mtxDeviceStatusMonitoringPortNumber_TextChanged);
            // 
            // frmOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(298, 353);
            this.ControlBox = false;
            this.Controls.Add(this.toolStripContainer);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmOptions";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Options";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmOptions_FormClosed);
            this.Load += new System.EventHandler(this.frmOptions_Load);
            this.toolStripContainer.ContentPanel.ResumeLayout(false);
            this.toolStripContainer.ContentPanel.PerformLayout();
            this.toolStripContainer.ResumeLayout(false);
            this.toolStripContainer.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.grpDevicesConnection.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.flowLayoutPanel5.ResumeLayout(false);
            this.flowLayoutPanel5.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.grpClientsConnection.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.flowLayoutPanel4.ResumeLayout(false);
            this.flowLayoutPanel4.PerformLayout();
            this.grpVirtualDevicesConnection.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.flowLayoutPanel6.ResumeLayout(false);
            this.flowLayoutPanel6.PerformLayout();
            this.grpLogs.ResumeLayout(false);
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.grpDeviceStatusMonitoring.ResumeLayout(false);
            this.flowLayoutPanel3.ResumeLayout(false);
            this.flowLayoutPanel3.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ToolStripContainer toolStripContainer;
        private System.Windows.Forms.GroupBox grpLogs;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.CheckBox chkLogErrors;
        private System.Windows.Forms.CheckBox chkLogWarnings;
        private System.Windows.Forms.CheckBox chkLogInformation;
        private System.Windows.Forms.GroupBox grpDeviceStatusMonitoring;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel3;
        private System.Windows.Forms.Label lblDeviceStatusMonitoringPortNumber;
        private System.Windows.Forms.MaskedTextBox mtxDeviceStatusMonitoringPortNumber;
        private System.Windows.Forms.GroupBox grpClientsConnection;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel4;
        private System.Windows.Forms.Label lblClientsConnectionPortNumber;
        private System.Windows.Forms.MaskedTextBox mtxClientsConnectionPortNumber;
        private System.Windows.Forms.Label lblClientsConnectionIPAddress;
        private System.Windows.Forms.MaskedTextBox mtxClientsConnectionIPAddress;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button btnClientsConnectionIPAddressList;
        private System.Windows.Forms.CheckBox chkAutomaticIPAddressDetectionClients;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.GroupBox grpDevicesConnection;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.CheckBox chkAutomaticIPAddressDetectionDevices;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel5;
        private System.Windows.Forms.Label lblDevicesConnectionIPAddress;
        private System.Windows.Forms.MaskedTextBox mtxDevicesConnectionIPAddress;
        private System.Windows.Forms.Button btnDevicesConnectionIPAddressList;
        private System.Windows.Forms.GroupBox grpVirtualDevicesConnection;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.CheckBox chkAutomaticIPAddressDetectionVirtualDevices;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel6;
        private System.Windows.Forms.Label lblVirtualDevicesConnectionIPAddress;
        private System.Windows.Forms.MaskedTextBox mtxVirtualDevicesConnectionIPAddress;
        private System.Windows.Forms.Button btnVirtualDevicesConnectionIPAddressList;
        private System.Windows.Forms.Label lblVirtualDevicesConnectionPortNumber;
        private System.Windows.Forms.MaskedTextBox mtxVirtualDevicesConnectionPortNumber;
    }
}
