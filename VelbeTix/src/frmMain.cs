using System;
using System.ServiceProcess;
using System.Windows.Forms;
using PADeviceServiceCommon;

namespace VelbeTix
{
    /// <summary>
    /// The main window: it opens the settings dialogs and shows the status monitoring text that
    /// the devices service sends over the remoting connection.
    /// </summary>
    public class frmMain : Form
    {
        private FlowLayoutPanel flowLayoutPanel1;
        private Button btnDevices;
        private Button btnCameras;
        private Button btnStaticID;
        private Button btnOptions;
        private TextBox txtMonitoring;

        private CClientServerRemotingClient cClientServerRemotingClient;
        /// <summary>
        /// Lives here and is called back by the service; it is subscribed to each service object once.
        /// </summary>
        private CHostToClientEventSink cHostToClientEventSink;
        private volatile bool bSubscribed = false;

        public frmMain()
        {
            InitializeComponent();
            cHostToClientEventSink = new CHostToClientEventSink();
            cHostToClientEventSink.HostToClientEvent += new HostToClientDelegate(cHostToClientEventSink_HostToClientEvent);
            cClientServerRemotingClient = new CClientServerRemotingClient();
            cClientServerRemotingClient.ConnectionEstablishedEvent += new EventHandler(cClientServerRemotingClient_ConnectionEstablishedEvent);
        }

        private void InitializeComponent()
        {
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.btnDevices = new Button();
            this.btnCameras = new Button();
            this.btnStaticID = new Button();
            this.btnOptions = new Button();
            this.txtMonitoring = new TextBox();
            this.flowLayoutPanel1.Dock = DockStyle.Top;
            this.flowLayoutPanel1.Height = 38;
            this.flowLayoutPanel1.Controls.AddRange(new Control[] { this.btnDevices, this.btnCameras, this.btnStaticID, this.btnOptions });
            this.btnDevices.Name = "btnDevices";
            this.btnDevices.Size = new System.Drawing.Size(105, 32);
            this.btnDevices.Text = "&Devices";
            this.btnDevices.Click += new EventHandler(this.btnDevices_Click);
            this.btnCameras.Name = "btnCameras";
            this.btnCameras.Size = new System.Drawing.Size(105, 32);
            this.btnCameras.Text = "&Cameras";
            this.btnCameras.Click += new EventHandler(this.btnCameras_Click);
            this.btnStaticID.Name = "btnStaticID";
            this.btnStaticID.Size = new System.Drawing.Size(105, 32);
            this.btnStaticID.Text = "&Static ID";
            this.btnStaticID.Click += new EventHandler(this.btnStaticID_Click);
            this.btnOptions.Name = "btnOptions";
            this.btnOptions.Size = new System.Drawing.Size(105, 32);
            this.btnOptions.Text = "&Options";
            this.btnOptions.Click += new EventHandler(this.btnOptions_Click);
            this.txtMonitoring.Dock = DockStyle.Fill;
            this.txtMonitoring.Multiline = true;
            this.txtMonitoring.Name = "txtMonitoring";
            this.txtMonitoring.ReadOnly = true;
            this.txtMonitoring.ScrollBars = ScrollBars.Vertical;
            this.ClientSize = new System.Drawing.Size(460, 300);
            this.Controls.Add(this.txtMonitoring);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "frmMain";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "VelbeTix";
            this.Load += new EventHandler(this.frmMain_Load);
            this.FormClosed += new FormClosedEventHandler(this.frmMain_FormClosed);
        }

        #region Event Handlers

        private void frmMain_Load(object sender, EventArgs e)
        {
            cClientServerRemotingClient.EstablishConnection();
        }

        private void frmMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Stops the connection's monitor thread.
            cClientServerRemotingClient.ReleaseConnection();
            ExecuteDevicesServiceCommand(CustomServiceCommand.StopServiceStatusMonitoring);
        }

        private void btnDevices_Click(object sender, EventArgs e)
        {
            new frmDevicesProperty().ShowDialog(this);
        }

        private void btnCameras_Click(object sender, EventArgs e)
        {
            new frmCamerasProperties().ShowDialog(this);
        }

        private void btnStaticID_Click(object sender, EventArgs e)
        {
            new frmStaticID().ShowDialog(this);
        }

        private void btnOptions_Click(object sender, EventArgs e)
        {
            new frmOptions().ShowDialog(this);
        }

        /// <summary>
        /// Raised on the monitor thread about every 100 ms once the proxy is fetched. The sink is
        /// subscribed until one subscription succeeds, and the service is then asked to start
        /// monitoring; one that fails (no service running) is tried again on the next event.
        /// While subscribed, a remote call on the proxy throws once the service is down (e.g.
        /// restarted by the agent), so its next service object is subscribed in turn.
        /// </summary>
        private void cClientServerRemotingClient_ConnectionEstablishedEvent(object sender, EventArgs e)
        {
            CClientServerRemoteService cRemoteService = cClientServerRemotingClient.RemoteService;
            if (cRemoteService == null)
            {
                return;
            }
            try
            {
                if (bSubscribed)
                {
                    cRemoteService.GetLifetimeService();
                    return;
                }
                cRemoteService.HostToClientEvent += new HostToClientDelegate(cHostToClientEventSink.HostToClient);
                bSubscribed = true;
                ExecuteDevicesServiceCommand(CustomServiceCommand.StartServiceStatusMonitoring);
            }
            catch
            {
                bSubscribed = false;
            }
        }

        /// <summary>
        /// Sends a custom command to the devices service. Where that fails (no such service; Mono,
        /// which does not implement ExecuteCommand) it is ignored.
        /// </summary>
        private void ExecuteDevicesServiceCommand(CustomServiceCommand enCommand)
        {
            try
            {
                new ServiceController("Minolin Talbetec Devices Service").ExecuteCommand((int)enCommand);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Called back by the service on a remoting thread; the text is appended on the UI thread.
        /// </summary>
        private void cHostToClientEventSink_HostToClientEvent(object[] args, EHostToClientDelegateType enType)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new HostToClientDelegate(cHostToClientEventSink_HostToClientEvent), new object[] { args, enType });
                return;
            }
            if (enType == EHostToClientDelegateType.Event_DeviceServiceMonitoring)
            {
                txtMonitoring.AppendText(args[0] + Environment.NewLine);
            }
        }

        #endregion
    }
}
