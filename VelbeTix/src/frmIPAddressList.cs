/*
 * Fills the list box with the unicast IPv4 addresses of the machine's network interfaces and
 * preselects the first. On OK it converts the picked address to zero-padded form and exposes it
 * through SelectedIPAddress; Cancel closes with the property still empty.
 */
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows.Forms;

namespace VelbeTix
{
    /// <summary>
    /// Lists this machine's IPv4 addresses. OK returns the picked one in the form of the options
    /// dialog's address mask, "ddd.ddd.ddd.ddd".
    /// </summary>
    public class frmIPAddressList : Form
    {
        private ListBox lstIPAddress;
        private FlowLayoutPanel flowLayoutPanel1;
        private Button btnOK;
        private Button btnCancel;
        private string sSelectedIPAddress = "";

        public string SelectedIPAddress
        {
            get { return sSelectedIPAddress; }
        }

        public frmIPAddressList()
        {
            InitializeComponent();
            foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                foreach (UnicastIPAddressInformation addressInformation in networkInterface.GetIPProperties().UnicastAddresses)
                {
                    if (addressInformation.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        // Only IPv4 addresses are kept, since the stored form has four three-digit
                        // parts.
                        lstIPAddress.Items.Add(addressInformation.Address.ToString());
                    }
                }
            }
            if (lstIPAddress.Items.Count > 0)
            {
                lstIPAddress.SelectedIndex = 0;
            }
        }

        private void InitializeComponent()
        {
            this.lstIPAddress = new ListBox();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.lstIPAddress.Dock = DockStyle.Fill;
            this.lstIPAddress.Name = "lstIPAddress";
            this.flowLayoutPanel1.Dock = DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Height = 38;
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.btnOK.Name = "btnOK";
            this.btnOK.Text = "&OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(240, 200);
            this.Controls.Add(this.lstIPAddress);
            this.Controls.Add(this.flowLayoutPanel1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmIPAddressList";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "IP Addresses";
        }

        /// <summary>
        /// Pads each part to three digits, as the options dialog stores addresses.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // With an empty list nothing is selected, so OK does nothing and the dialog stays
            // open.
            if (lstIPAddress.SelectedItem == null)
            {
                return;
            }
            string[] aParts = lstIPAddress.SelectedItem.ToString().Split('.');
            for (int i = 0; i < aParts.Length; i++)
            {
                aParts[i] = aParts[i].PadLeft(3, '0');
            }
            sSelectedIPAddress = string.Join(".", aParts);
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
