using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PADeviceServiceCommon;

namespace VelbeTix
{
    partial class frmCaptureImage
    {
        private System.ComponentModel.IContainer components;

        #region Windows Forms Designer Controls
        
        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        private System.Windows.Forms.Label lblCapturingImage;
        private System.Windows.Forms.ProgressBar prgProgress;
        private System.Windows.Forms.GroupBox grpCapturingImage;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox grpCapturedImage;
        private System.Windows.Forms.PictureBox picCapturedImage;

        #endregion

        #region Windows Forms Designer Member Variables

        private CCamerasProperties cCamerasProperties;
        private System.Drawing.Image imgCapturedImage;
        private CIPBasedCameraSupport cIPBasedCameraSupport;

        #endregion

        #region Windows Forms Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCaptureImage));
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpCapturedImage = new System.Windows.Forms.GroupBox();
            this.picCapturedImage = new System.Windows.Forms.PictureBox();
            this.grpCapturingImage = new System.Windows.Forms.GroupBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblCapturingImage = new System.Windows.Forms.Label();
            this.prgProgress = new System.Windows.Forms.ProgressBar();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.grpCapturedImage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picCapturedImage)).BeginInit();
            this.grpCapturingImage.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripContainer1.ContentPanel
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.btnCancel);
            this.toolStripContainer1.ContentPanel.Controls.Add(this.grpCapturedImage);
            this.toolStripContainer1.ContentPanel.Controls.Add(this.grpCapturingImage);
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(296, 77);
            this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.Size = new System.Drawing.Size(296, 102);
            this.toolStripContainer1.TabIndex = 0;
            this.toolStripContainer1.Text = "toolStripContainer1";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(111, 45);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(74, 26);
            this.btnCancel.TabIndex = 17;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // grpCapturedImage
            // 
            this.grpCapturedImage.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.grpCapturedImage.Controls.Add(this.picCapturedImage);
            this.grpCapturedImage.Location = new System.Drawing.Point(5, 3);
            this.grpCapturedImage.Name = "grpCapturedImage";
            this.grpCapturedImage.Size = new System.Drawing.Size(286, 36);
            this.grpCapturedImage.TabIndex = 18;
            this.grpCapturedImage.TabStop = false;
            this.grpCapturedImage.Visible = false;
            // 
            // picCapturedImage
            // 
            this.picCapturedImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picCapturedImage.Location = new System.Drawing.Point(3, 16);
            this.picCapturedImage.Name = "picCapturedImage";
            this.picCapturedImage.Size = new System.Drawing.Size(280, 17);
            this.picCapturedImage.TabIndex = 0;
            this.picCapturedImage.TabStop = false;
            // 
            // grpCapturingImage
            // 
            this.grpCapturingImage.Controls.Add(this.flowLayoutPanel1);
            this.grpCapturingImage.Controls.Add(this.prgProgress);
            this.grpCapturingImage.Location = new System.Drawing.Point(5, 3);
            this.grpCapturingImage.Name = "grpCapturingImage";
            this.grpCapturingImage.Size = new System.Drawing.Size(286, 61);
            this.grpCapturingImage.TabIndex = 2;
            this.grpCapturingImage.TabStop = false;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this.lblCapturingImage);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 16);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(280, 13);
            this.flowLayoutPanel1.TabIndex = 2;
            // 
            // lblCapturingImage
            // 
            this.lblCapturingImage.AutoSize = true;
            this.lblCapturingImage.Location = new System.Drawing.Point(3, 0);
            this.lblCapturingImage.Name = "lblCapturingImage";
            this.lblCapturingImage.Size = new System.Drawing.Size(96, 13);
            this.lblCapturingImage.TabIndex = 1;
            this.lblCapturingImage.Text = "Capturing Image ...";
            // 
            // prgProgress
            // 
            this.prgProgress.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.prgProgress.Location = new System.Drawing.Point(3, 40);
            this.prgProgress.Name = "prgProgress";
            this.prgProgress.RightToLeftLayout = true;
            this.prgProgress.Size = new System.Drawing.Size(280, 18);
            this.prgProgress.TabIndex = 0;
            // 
            // frmCaptureImage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(296, 102);
            this.ControlBox = false;
            this.Controls.Add(this.toolStripContainer1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCaptureImage";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Capture Image";
            this.Load += new System.EventHandler(this.frmCaptureImage_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmCaptureImage_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmCaptureImage_FormClosing);
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.grpCapturedImage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picCapturedImage)).EndInit();
            this.grpCapturingImage.ResumeLayout(false);
            this.grpCapturingImage.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
        
        #endregion

        #region Public Properties (a quick hack for the current request)

        public CCamerasProperties CamerasProperties
        {
            set
            {
                this.cCamerasProperties = value;
            }
        }

        public System.Drawing.Image CapturedImage
        {
            get
            {
                return this.imgCapturedImage;
            }

            set
            {
                this.imgCapturedImage = value;

                // A quick hack to update the layout resource
                System.Resources.ResourceManager LayoutResource = new System.Resources.ResourceManager("VelbeTix.Properties.VelbeTix", System.Reflection.Assembly.GetExecutingAssembly());
                LayoutResource.IgnoreCase = false;
                try
                {
                    this.btnCancel.Text = LayoutResource.GetObject("btnClose").ToString();
                }
                catch
                {
                    this.btnCancel.Text = "&Close";
                }


                this.grpCapturingImage.Visible = false;
                this.prgProgress.Style = ProgressBarStyle.Continuous;
                this.picCapturedImage.Image = this.imgCapturedImage;
                this.Width = this.imgCapturedImage.Width + 20;
                this.Height = this.imgCapturedImage.Height + 100;
                
                this.grpCapturedImage.Visible = true;
            }
        }

        #endregion
    }
}
