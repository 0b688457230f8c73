namespace VelbeTix
{
    partial class frmCamerasProperties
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
            this.toolStripContainer = new System.Windows.Forms.ToolStripContainer();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnClose = new System.Windows.Forms.Button();
            this.grpFields = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblCameraName = new System.Windows.Forms.Label();
            this.txtCameraName = new System.Windows.Forms.TextBox();
            this.flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
            this.optServerName = new System.Windows.Forms.RadioButton();
            this.txtServerName = new System.Windows.Forms.TextBox();
            this.optIPAddress = new System.Windows.Forms.RadioButton();
            this.mtxIP = new System.Windows.Forms.MaskedTextBox();
            this.lblPortNumber = new System.Windows.Forms.Label();
            this.mtxPortNumber = new System.Windows.Forms.MaskedTextBox();
            this.flowLayoutPanel6 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblDomain = new System.Windows.Forms.Label();
            this.txtDomain = new System.Windows.Forms.TextBox();
            this.flowLayoutPanel9 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblURL = new System.Windows.Forms.Label();
            this.txtURL = new System.Windows.Forms.TextBox();
            this.flowLayoutPanel4 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblUserName = new System.Windows.Forms.Label();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.flowLayoutPanel5 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblChannel = new System.Windows.Forms.Label();
            this.txtChannel = new System.Windows.Forms.TextBox();
            this.lblResolution = new System.Windows.Forms.Label();
            this.txtResolution = new System.Windows.Forms.TextBox();
            this.lblQuality = new System.Windows.Forms.Label();
            this.txtQuality = new System.Windows.Forms.TextBox();
            this.flowLayoutPanel7 = new System.Windows.Forms.FlowLayoutPanel();
            this.chkUseProxy = new System.Windows.Forms.CheckBox();
            this.txtProxyAddress = new System.Windows.Forms.TextBox();
            this.chkBypassOnLocal = new System.Windows.Forms.CheckBox();
            this.flowLayoutPanel8 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblBypassList = new System.Windows.Forms.Label();
            this.txtBypassList = new System.Windows.Forms.TextBox();
            this.grdCameraProperty = new System.Windows.Forms.DataGridView();
            this.toolStripContainer.ContentPanel.SuspendLayout();
            this.toolStripContainer.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.grpFields.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.flowLayoutPanel3.SuspendLayout();
            this.flowLayoutPanel6.SuspendLayout();
            this.flowLayoutPanel9.SuspendLayout();
            this.flowLayoutPanel4.SuspendLayout();
            this.flowLayoutPanel5.SuspendLayout();
            this.flowLayoutPanel7.SuspendLayout();
            this.flowLayoutPanel8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdCameraProperty)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStripContainer
            // 
            // 
            // toolStripContainer.ContentPanel
            // 
            this.toolStripContainer.ContentPanel.Controls.Add(this.pnlButtons);
            this.toolStripContainer.ContentPanel.Controls.Add(this.grpFields);
            this.toolStripContainer.ContentPanel.Controls.Add(this.grdCameraProperty);
            this.toolStripContainer.ContentPanel.Size = new System.Drawing.Size(748, 616);
            this.toolStripContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainer.Name = "toolStripContainer";
            this.toolStripContainer.Size = new System.Drawing.Size(748, 641);
            this.toolStripContainer.TabIndex = 1;
            this.toolStripContainer.Text = "toolStripContainer1";
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.flowLayoutPanel1);
            this.pnlButtons.Location = new System.Drawing.Point(12, 598);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(724, 38);
            this.pnlButtons.TabIndex = 3;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.btnAdd);
            this.flowLayoutPanel1.Controls.Add(this.btnEdit);
            this.flowLayoutPanel1.Controls.Add(this.btnDelete);
            this.flowLayoutPanel1.Controls.Add(this.panel2);
            this.flowLayoutPanel1.Controls.Add(this.btnClose);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(724, 38);
            this.flowLayoutPanel1.TabIndex = 13;
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(3, 3);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(105, 32);
            this.btnAdd.TabIndex = 13;
            this.btnAdd.Text = "&Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Location = new System.Drawing.Point(114, 3);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(105, 32);
            this.btnEdit.TabIndex = 14;
            this.btnEdit.Text = "&Edit";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(225, 3);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(105, 32);
            this.btnDelete.TabIndex = 15;
            this.btnDelete.Text = "&Delete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // panel2
            // 
            this.panel2.Location = new System.Drawing.Point(336, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(48, 32);
            this.panel2.TabIndex = 4;
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(390, 3);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(105, 32);
            this.btnClose.TabIndex = 16;
            this.btnClose.Text = "&Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // grpFields
            // 
            this.grpFields.Controls.Add(this.tableLayoutPanel1);
            this.grpFields.Location = new System.Drawing.Point(12, 283);
            this.grpFields.Name = "grpFields";
            this.grpFields.Size = new System.Drawing.Size(724, 312);
            this.grpFields.TabIndex = 1;
            this.grpFields.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel3, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel6, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel9, 0, 7);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel4, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel5, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel7, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel8, 0, 6);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 8;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(718, 293);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.AutoSize = true;
            this.flowLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel2.Controls.Add(this.lblCameraName);
            this.flowLayoutPanel2.Controls.Add(this.txtCameraName);
            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(3, 3);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(712, 26);
            this.flowLayoutPanel2.TabIndex = 0;
            // 
            // lblCameraName
            // 
            this.lblCameraName.AutoSize = true;
            this.lblCameraName.Location = new System.Drawing.Point(3, 0);
            this.lblCameraName.Name = "lblCameraName";
            this.lblCameraName.Size = new System.Drawing.Size(74, 13);
            this.lblCameraName.TabIndex = 0;
            this.lblCameraName.Text = "Camera Name";
            // 
            // txtCameraName
            // 
            this.txtCameraName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCameraName.Location = new System.Drawing.Point(83, 3);
            this.txtCameraName.MaxLength = 50;
            this.txtCameraName.Name = "txtCameraName";
            this.txtCameraName.Size = new System.Drawing.Size(156, 20);
            this.txtCameraName.TabIndex = 0;
            // 
            // flowLayoutPanel3
            // 
            this.flowLayoutPanel3.AutoSize = true;
            this.flowLayoutPanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel3.Controls.Add(this.optServerName);
            this.flowLayoutPanel3.Controls.Add(this.txtServerName);
            this.flowLayoutPanel3.Controls.Add(this.optIPAddress);
            this.flowLayoutPanel3.Controls.Add(this.mtxIP);
            this.flowLayoutPanel3.Controls.Add(this.lblPortNumber);
            this.flowLayoutPanel3.Controls.Add(this.mtxPortNumber);
            this.flowLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel3.Location = new System.Drawing.Point(3, 35);
            this.flowLayoutPanel3.Name = "flowLayoutPanel3";
            this.flowLayoutPanel3.Size = new System.Drawing.Size(712, 26);
            this.flowLayoutPanel3.TabIndex = 2;
            // 
            // optServerName
            // 
            this.optServerName.AutoSize = true;
            this.optServerName.Location = new System.Drawing.Point(3, 3);
            this.optServerName.Name = "optServerName";
            this.optServerName.Size = new System.Drawing.Size(161, 17);
            this.optServerName.TabIndex = 1;
            this.optServerName.TabStop = true;
            this.optServerName.Text = "&Server Name <ServerName>";
            this.optServerName.UseVisualStyleBackColor = true;
            this.optServerName.CheckedChanged += new System.EventHandler(this.optServerName_CheckedChanged);
            // 
            // txtServerName
            // 
            this.txtServerName.Location = new System.Drawing.Point(170, 3);
            this.txtServerName.MaxLength = 255;
            this.txtServerName.Name = "txtServerName";
            this.txtServerName.Size = new System.Drawing.Size(100, 20);
            this.txtServerName.TabIndex = 1;
            // 
            // optIPAddress
            // 
            this.optIPAddress.AutoSize = true;
            this.optIPAddress.Location = new System.Drawing.Point(276, 3);
            this.optIPAddress.Name = "optIPAddress";
            this.optIPAddress.Size = new System.Drawing.Size(101, 17);
            this.optIPAddress.TabIndex = 2;
            this.optIPAddress.TabStop = true;
            this.optIPAddress.Text = "&IP Address <IP>";
            this.optIPAddress.UseVisualStyleBackColor = true;
            this.optIPAddress.CheckedChanged += new System.EventHandler(this.optIPAddress_CheckedChanged);
            // 
            // mtxIP
            // 
            this.mtxIP.AllowPromptAsInput = false;
            this.mtxIP.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mtxIP.Culture = System.Globalization.CultureInfo.InvariantCulture;
            this.mtxIP.Location = new System.Drawing.Point(383, 3);
            this.mtxIP.Mask = "000.000.000.000";
            this.mtxIP.Name = "mtxIP";
            this.mtxIP.ResetOnSpace = false;
            this.mtxIP.Size = new System.Drawing.Size(100, 20);
            this.mtxIP.TabIndex = 2;
            // 
            // lblPortNumber
            // 
            this.lblPortNumber.AutoSize = true;
            this.lblPortNumber.Location = new System.Drawing.Point(489, 0);
            this.lblPortNumber.Name = "lblPortNumber";
            this.lblPortNumber.Size = new System.Drawing.Size(100, 13);
            this.lblPortNumber.TabIndex = 0;
            this.lblPortNumber.Text = "Port Number <Port>";
            // 
            // mtxPortNumber
            // 
            this.mtxPortNumber.AllowPromptAsInput = false;
            this.mtxPortNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mtxPortNumber.Location = new System.Drawing.Point(595, 3);
            this.mtxPortNumber.Mask = "00000";
            this.mtxPortNumber.Name = "mtxPortNumber";
            this.mtxPortNumber.ResetOnSpace = false;
            this.mtxPortNumber.Size = new System.Drawing.Size(47, 20);
            this.mtxPortNumber.TabIndex = 5;
            // 
            // flowLayoutPanel6
            // 
            this.flowLayoutPanel6.AutoSize = true;
            this.flowLayoutPanel6.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel6.Controls.Add(this.lblDomain);
            this.flowLayoutPanel6.Controls.Add(this.txtDomain);
            this.flowLayoutPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel6.Location = new System.Drawing.Point(3, 67);
            this.flowLayoutPanel6.Name = "flowLayoutPanel6";
            this.flowLayoutPanel6.Size = new System.Drawing.Size(712, 26);
            this.flowLayoutPanel6.TabIndex = 6;
            // 
            // lblDomain
            // 
            this.lblDomain.AutoSize = true;
            this.lblDomain.Location = new System.Drawing.Point(3, 0);
            this.lblDomain.Name = "lblDomain";
            this.lblDomain.Size = new System.Drawing.Size(94, 13);
            this.lblDomain.TabIndex = 0;
            this.lblDomain.Text = "Domain <Domain>";
            // 
            // txtDomain
            // 
            this.txtDomain.Location = new System.Drawing.Point(103, 3);
            this.txtDomain.MaxLength = 255;
            this.txtDomain.Name = "txtDomain";
            this.txtDomain.Size = new System.Drawing.Size(138, 20);
            this.txtDomain.TabIndex = 6;
            // 
            // flowLayoutPanel9
            // 
            this.flowLayoutPanel9.AutoSize = true;
            this.flowLayoutPanel9.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel9.Controls.Add(this.lblURL);
            this.flowLayoutPanel9.Controls.Add(this.txtURL);
            this.flowLayoutPanel9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel9.Location = new System.Drawing.Point(3, 247);
            this.flowLayoutPanel9.Name = "flowLayoutPanel9";
            this.flowLayoutPanel9.Size = new System.Drawing.Size(712, 46);
            this.flowLayoutPanel9.TabIndex = 12;
            // 
            // lblURL
            // 
            this.lblURL.AutoSize = true;
            this.lblURL.Location = new System.Drawing.Point(3, 0);
            this.lblURL.Name = "lblURL";
            this.lblURL.Size = new System.Drawing.Size(29, 13);
            this.lblURL.TabIndex = 13;
            this.lblURL.Text = "URL";
            // 
            // txtURL
            // 
            this.txtURL.Location = new System.Drawing.Point(38, 3);
            this.txtURL.Multiline = true;
            this.txtURL.Name = "txtURL";
            this.txtURL.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtURL.Size = new System.Drawing.Size(670, 40);
            this.txtURL.TabIndex = 12;
            this.txtURL.Text = "http://";
            // 
            // flowLayoutPanel4
            // 
            this.flowLayoutPanel4.AutoSize = true;
            this.flowLayoutPanel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel4.Controls.Add(this.lblUserName);
            this.flowLayoutPanel4.Controls.Add(this.txtUserName);
            this.flowLayoutPanel4.Controls.Add(this.lblPassword);
            this.flowLayoutPanel4.Controls.Add(this.txtPassword);
            this.flowLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel4.Location = new System.Drawing.Point(3, 99);
            this.flowLayoutPanel4.Name = "flowLayoutPanel4";
            this.flowLayoutPanel4.Size = new System.Drawing.Size(712, 26);
            this.flowLayoutPanel4.TabIndex = 7;
            // 
            // lblUserName
            // 
            this.lblUserName.AutoSize = true;
            this.lblUserName.Location = new System.Drawing.Point(3, 0);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(125, 13);
            this.lblUserName.TabIndex = 0;
            this.lblUserName.Text = "User Name <UserName>";
            // 
            // txtUserName
            // 
            this.txtUserName.Location = new System.Drawing.Point(134, 3);
            this.txtUserName.MaxLength = 255;
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(147, 20);
            this.txtUserName.TabIndex = 7;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(287, 0);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(114, 13);
            this.lblPassword.TabIndex = 1;
            this.lblPassword.Text = "Password <Password>";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(407, 3);
            this.txtPassword.MaxLength = 255;
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(147, 20);
            this.txtPassword.TabIndex = 8;
            // 
            // flowLayoutPanel5
            // 
            this.flowLayoutPanel5.AutoSize = true;
            this.flowLayoutPanel5.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel5.Controls.Add(this.lblChannel);
            this.flowLayoutPanel5.Controls.Add(this.txtChannel);
            this.flowLayoutPanel5.Controls.Add(this.lblResolution);
            this.flowLayoutPanel5.Controls.Add(this.txtResolution);
            this.flowLayoutPanel5.Controls.Add(this.lblQuality);
            this.flowLayoutPanel5.Controls.Add(this.txtQuality);
            this.flowLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel5.Location = new System.Drawing.Point(3, 131);
            this.flowLayoutPanel5.Name = "flowLayoutPanel5";
            this.flowLayoutPanel5.Size = new System.Drawing.Size(712, 26);
            this.flowLayoutPanel5.TabIndex = 9;
            // 
            // lblChannel
            // 
            this.lblChannel.AutoSize = true;
            this.lblChannel.Location = new System.Drawing.Point(3, 0);
            this.lblChannel.Name = "lblChannel";
            this.lblChannel.Size = new System.Drawing.Size(100, 13);
            this.lblChannel.TabIndex = 0;
            this.lblChannel.Text = "Channel <Channel>";
            // 
            // txtChannel
            // 
            this.txtChannel.Location = new System.Drawing.Point(109, 3);
            this.txtChannel.MaxLength = 255;
            this.txtChannel.Name = "txtChannel";
            this.txtChannel.Size = new System.Drawing.Size(100, 20);
            this.txtChannel.TabIndex = 9;
            // 
            // lblResolution
            // 
            this.lblResolution.AutoSize = true;
            this.lblResolution.Location = new System.Drawing.Point(215, 0);
            this.lblResolution.Name = "lblResolution";
            this.lblResolution.Size = new System.Drawing.Size(122, 13);
            this.lblResolution.TabIndex = 1;
            this.lblResolution.Text = "Resolution <Resolution>";
            // 
            // txtResolution
            // 
            this.txtResolution.Location = new System.Drawing.Point(343, 3);
            this.txtResolution.MaxLength = 255;
            this.txtResolution.Name = "txtResolution";
            this.txtResolution.Size = new System.Drawing.Size(100, 20);
            this.txtResolution.TabIndex = 10;
            // 
            // lblQuality
            // 
            this.lblQuality.AutoSize = true;
            this.lblQuality.Location = new System.Drawing.Point(449, 0);
            this.lblQuality.Name = "lblQuality";
            this.lblQuality.Size = new System.Drawing.Size(86, 13);
            this.lblQuality.TabIndex = 2;
            this.lblQuality.Text = "Quality <Quality>";
            // 
            // txtQuality
            // 
            this.txtQuality.Location = new System.Drawing.Point(541, 3);
            this.txtQuality.MaxLength = 255;
            this.txtQuality.Name = "txtQuality";
            this.txtQuality.Size = new System.Drawing.Size(100, 20);
            this.txtQuality.TabIndex = 11;
            // 
            // flowLayoutPanel7
            // 
            this.flowLayoutPanel7.AutoSize = true;
            this.flowLayoutPanel7.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel7.Controls.Add(this.chkUseProxy);
            this.flowLayoutPanel7.Controls.Add(this.txtProxyAddress);
            this.flowLayoutPanel7.Controls.Add(this.chkBypassOnLocal);
            this.flowLayoutPanel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel7.Location = new System.Drawing.Point(3, 163);
            this.flowLayoutPanel7.Name = "flowLayoutPanel7";
            this.flowLayoutPanel7.Size = new System.Drawing.Size(712, 26);
            this.flowLayoutPanel7.TabIndex = 13;
            // 
            // chkUseProxy
            // 
            this.chkUseProxy.AutoSize = true;
            this.chkUseProxy.Location = new System.Drawing.Point(3, 3);
            this.chkUseProxy.Name = "chkUseProxy";
            this.chkUseProxy.Size = new System.Drawing.Size(74, 17);
            this.chkUseProxy.TabIndex = 0;
            this.chkUseProxy.Text = "Use &Proxy";
            this.chkUseProxy.UseVisualStyleBackColor = true;
            this.chkUseProxy.CheckedChanged += new System.EventHandler(this.chkUseProxy_CheckedChanged);
            // 
            // txtProxyAddress
            // 
            this.txtProxyAddress.Location = new System.Drawing.Point(83, 3);
            this.txtProxyAddress.MaxLength = 255;
            this.txtProxyAddress.Name = "txtProxyAddress";
            this.txtProxyAddress.Size = new System.Drawing.Size(360, 20);
            this.txtProxyAddress.TabIndex = 2;
            this.txtProxyAddress.Text = "http://";
            // 
            // chkBypassOnLocal
            // 
            this.chkBypassOnLocal.AutoSize = true;
            this.chkBypassOnLocal.Location = new System.Drawing.Point(449, 3);
            this.chkBypassOnLocal.Name = "chkBypassOnLocal";
            this.chkBypassOnLocal.Size = new System.Drawing.Size(106, 17);
            this.chkBypassOnLocal.TabIndex = 3;
            this.chkBypassOnLocal.Text = "&Bypass On Local";
            this.chkBypassOnLocal.UseVisualStyleBackColor = true;
            // 
            // flowLayoutPanel8
            // 
            this.flowLayoutPanel8.AutoSize = true;
            this.flowLayoutPanel8.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel8.Controls.Add(this.lblBypassList);
            this.flowLayoutPanel8.Controls.Add(this.txtBypassList);
            this.flowLayoutPanel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel8.Location = new System.Drawing.Point(3, 195);
            this.flowLayoutPanel8.Name = "flowLayoutPanel8";
            this.flowLayoutPanel8.Size = new System.Drawing.Size(712, 46);
            this.flowLayoutPanel8.TabIndex = 14;
            // 
            // lblBypassList
            // 
            this.lblBypassList.AutoSize = true;
            this.lblBypassList.Location = new System.Drawing.Point(3, 0);
            this.lblBypassList.Name = "lblBypassList";
            this.lblBypassList.Size = new System.Drawing.Size(59, 13);
            this.lblBypassList.TabIndex = 14;
            this.lblBypassList.Text = "Exceptions";
            // 
            // txtBypassList
            // 
            this.txtBypassList.Location = new System.Drawing.Point(68, 3);
            this.txtBypassList.Multiline = true;
            this.txtBypassList.Name = "txtBypassList";
            this.txtBypassList.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtBypassList.Size = new System.Drawing.Size(573, 40);
            this.txtBypassList.TabIndex = 15;
            // 
            // grdCameraProperty
            // 
            this.grdCameraProperty.AllowUserToAddRows = false;
            this.grdCameraProperty.AllowUserToDeleteRows = false;
            this.grdCameraProperty.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdCameraProperty.Location = new System.Drawing.Point(12, 12);
            this.grdCameraProperty.Name = "grdCameraProperty";
            this.grdCameraProperty.ReadOnly = true;
            this.grdCameraProperty.Size = new System.Drawing.Size(724, 265);
            this.grdCameraProperty.TabIndex = 0;
            this.grdCameraProperty.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdCameraProperty_CellContentClick);
            // 
            // frmCamerasProperties
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(748, 641);
            this.ControlBox = false;
            this.Controls.Add(this.toolStripContainer);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCamerasProperties";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Cameras Properties";
            this.Load += new System.EventHandler(this.frmCamerasProperties_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmCamerasProperties_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmCamerasProperties_FormClosing);
            this.toolStripContainer.ContentPanel.ResumeLayout(false);
            this.toolStripContainer.ResumeLayout(false);
            this.toolStripContainer.PerformLayout();
            this.pnlButtons.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.grpFields.ResumeLayout(false);
            this.grpFields.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.flowLayoutPanel3.ResumeLayout(false);
            this.flowLayoutPanel3.PerformLayout();
            this.flowLayoutPanel6.ResumeLayout(false);
            this.flowLayoutPanel6.PerformLayout();
            this.flowLayoutPanel9.ResumeLayout(false);
            this.flowLayoutPanel9.PerformLayout();
            this.flowLayoutPanel4.ResumeLayout(false);
            this.flowLayoutPanel4.PerformLayout();
            this.flowLayoutPanel5.ResumeLayout(false);
            this.flowLayoutPanel5.PerformLayout();
            this.flowLayoutPanel7.ResumeLayout(false);
            this.flowLayoutPanel7.PerformLayout();
            this.flowLayoutPanel8.ResumeLayout(false);
            this.flowLayoutPanel8.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdCameraProperty)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ToolStripContainer toolStripContainer;
        private System.Windows.Forms.GroupBox grpFields;
        private System.Windows.Forms.Label lblURL;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.Label lblCameraName;
        private System.Windows.Forms.TextBox txtCameraName;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel3;
        private System.Windows.Forms.Label lblPortNumber;
        private System.Windows.Forms.MaskedTextBox mtxPortNumber;
        private System.Windows.Forms.MaskedTextBox mtxIP;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel6;
        private System.Windows.Forms.Label lblDomain;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel9;
        private System.Windows.Forms.DataGridView grdCameraProperty;
        private System.Windows.Forms.TextBox txtURL;
        private System.Windows.Forms.RadioButton optServerName;
        private System.Windows.Forms.RadioButton optIPAddress;
        private System.Windows.Forms.TextBox txtServerName;
        private System.Windows.Forms.TextBox txtDomain;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel4;
        private System.Windows.Forms.Label lblUserName;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel5;
        private System.Windows.Forms.Label lblChannel;
        private System.Windows.Forms.Label lblResolution;
        private System.Windows.Forms.Label lblQuality;
        private System.Windows.Forms.TextBox txtChannel;
        private System.Windows.Forms.TextBox txtResolution;
        private System.Windows.Forms.TextBox txtQuality;
        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel7;
        private System.Windows.Forms.CheckBox chkUseProxy;
        private System.Windows.Forms.TextBox txtProxyAddress;
        private System.Windows.Forms.CheckBox chkBypassOnLocal;
        private System.Windows.Forms.Label lblBypassList;
        private System.Windows.Forms.TextBox txtBypassList;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel8;
    }
}
