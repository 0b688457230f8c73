/*
 * Lets a user view, add, edit and delete device connection records kept in a properties file under
 * Application.StartupPath, read and written through PADeviceServiceCommon.CServiceCommon. The
 * file's list is copied into a DataTable bound to a read-only grid, and hidden Value columns keep
 * each enum beside its localized text. Add and Edit each take two clicks. The first click unlocks
 * the fields and turns the button into Save and Close into Cancel. The second click validates,
 * rereads the file, checks for clashes, rewrites the whole list and reloads the grid. Every
 * caption and combo item comes from the VelbeTix resources, keyed by control name.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Threading;
using System.Windows.Forms;

namespace VelbeTix
{
    /// <summary>
    /// Dialog form whose result tells the caller whether anything was written. btnClose_Click sets
    /// DialogResult to OK only after at least one add, edit or delete has reached the file write
    /// while the form was open, and to Cancel otherwise.
    /// </summary>
    public class frmDevicesProperty : System.Windows.Forms.Form
    {
        /// <summary>
        /// Container that the Dispose override disposes. InitializeComponent here never assigns it,
        /// so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.ToolStripContainer toolStripContainer;
        /// <summary>
        /// Holds every input control. It is enabled only while add or edit mode is active, and each
        /// UpdateDataView call locks it again.
        /// </summary>
        private System.Windows.Forms.GroupBox grpFields;
        /// <summary>
        /// Read-only grid bound to dtDeviceConnection. Edit reads its single selected row back into
        /// the fields, and Delete matches each selected row against the records read from the file.
        /// </summary>
        private System.Windows.Forms.DataGridView grdDeviceConnection;
        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        /// <summary>
        /// Doubles as Save while bAddingNewRecord is set. Its caption switches between the btnAdd
        /// and btnAdd_save resource keys.
        /// </summary>
        private System.Windows.Forms.Button btnAdd;
        /// <summary>
        /// Doubles as Save while bEditingExistRecord is set. Its caption switches between the
        /// btnEdit and btnEdit_save resource keys.
        /// </summary>
        private System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.Button btnDelete;
        /// <summary>
        /// Acts as Cancel while either mode flag is set, and closes the dialog only when neither
        /// flag is set.
        /// </summary>
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.Label lblDeviceName;
        private System.Windows.Forms.TextBox txtDeviceName;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel3;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel4;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel5;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel6;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel7;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel8;
        private System.Windows.Forms.Label lblConnectionType;
        private System.Windows.Forms.Label lblPortNumber;
        private System.Windows.Forms.Label lblIP;
        private System.Windows.Forms.Label lblPhoneNumber;
        private System.Windows.Forms.Label lblDialMode;
        private System.Windows.Forms.Label lblSpeakerVolume;
        private System.Windows.Forms.Label lblDetectionType;
        private System.Windows.Forms.Label lblRedetectAttempts;
        private System.Windows.Forms.Label lblTimeBetweenAttempts;
        /// <summary>
        /// The item order fixes what SelectedIndex means across the whole form: 0 is LAN, 1 is COM
        /// and 2 is MODEM. Validation, clash checks and saving all compare against these numbers.
        /// </summary>
        private System.Windows.Forms.ComboBox cmbConnectionType;
        /// <summary>
        /// The mask allows up to sixteen digits. A phone number is required only when the
        /// connection type is MODEM, but the text is saved for every type.
        /// </summary>
        private System.Windows.Forms.MaskedTextBox mtxPhoneNumber;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel9;
        /// <summary>
        /// Index 0 is automatic, 1 is manual and 2 is disabled. The selection decides which attempt
        /// boxes are enabled, which ones are validated, and which counts are zeroed on save.
        /// </summary>
        private System.Windows.Forms.ComboBox cmbDetectionType;
        /// <summary>
        /// Takes four groups of up to three digits. Saved IPs have each group left-padded to three
        /// digits, so a row loaded for editing fits this mask.
        /// </summary>
        private System.Windows.Forms.MaskedTextBox mtxIP;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel10;
        /// <summary>
        /// Read only under manual detection, where the value must be at least 1. The four-digit
        /// mask caps it at 9999.
        /// </summary>
        private System.Windows.Forms.MaskedTextBox mtxRedetectionAttempts;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel11;
        /// <summary>
        /// Entered in seconds, which the three-digit mask caps at 999. The value is multiplied by
        /// 1000 before it is saved.
        /// </summary>
        private System.Windows.Forms.MaskedTextBox mtxTimeBetweenAttempts;
        /// <summary>
        /// Index 0 is Tone and index 1 is Pulse, matching the item order added in
        /// UpdateDataViewStructure.
        /// </summary>
        private System.Windows.Forms.ComboBox cmbDialMode;
        /// <summary>
        /// Runs from 0 to 3 and maps one to one onto ModemVolume Off, Low, Medium and High when
        /// saving, and back again when a MODEM row is edited.
        /// </summary>
        private System.Windows.Forms.TrackBar trkSpeakerVolume;
        private System.Windows.Forms.Label lblMilliSecond;
        /// <summary>
        /// The five-digit mask lets values up to 99999 be typed. UInt16.Parse rejects anything
        /// above 65535, so 70000 is reported as an invalid port.
        /// </summary>
        private System.Windows.Forms.MaskedTextBox mtxPortNumber;
        private System.Windows.Forms.Label lblDeviceType;
        private System.Windows.Forms.Label lblCommunicationProtocol;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel12;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel13;
        /// <summary>
        /// Holds twelve items. Their order must match the index switches in btnAdd_Click,
        /// btnEdit_Click and cmbDeviceType_SelectedIndexChanged.
        /// </summary>
        private System.Windows.Forms.ComboBox cmbDeviceType;
        /// <summary>
        /// SetFieldsToDefault disables this combo, so its selection is set only by
        /// cmbDeviceType_SelectedIndexChanged or when a row is loaded for editing.
        /// </summary>
        private System.Windows.Forms.ComboBox cmbCommunicationProtocol;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        /// <summary>
        /// Rebuilt in UpdateDataViewStructure. Each enum setting has a text column for display and
        /// a hidden Value column holding the enum itself, which Edit and Delete read back.
        /// </summary>
        private System.Data.DataTable dtDeviceConnection;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel14;
        private System.Windows.Forms.Label lblTag;
        private System.Windows.Forms.TextBox txtTag;
        /// <summary>
        /// Meaningful only for LAN. COM, MODEM and any other type are saved with false whatever the
        /// box shows.
        /// </summary>
        private System.Windows.Forms.CheckBox chkConnectAsClient;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel15;
        /// <summary>
        /// Set after every add, edit or delete that reaches the file write. btnClose_Click uses it
        /// to choose between OK and Cancel.
        /// </summary>
        private bool bDevicePropertyChanged;
        /// <summary>
        /// Add mode flag. While it is set, Edit and Delete are disabled, so the two mode flags are
        /// not set together through the buttons.
        /// </summary>
        private bool bAddingNewRecord;
        /// <summary>
        /// Edit mode flag. It is set only after exactly one selected row has been loaded into the
        /// fields.
        /// </summary>
        private bool bEditingExistRecord;
        /// <summary>
        /// Trimmed name of the row being edited. It is used to find that row's record in the file
        /// and to exempt the record from the name and port clash checks.
        /// </summary>
        private string sEditingDeviceName = "";
        /// <summary>
        /// The original IP of the row being edited, as shown in the grid, i.e. in three-digit
        /// padded form; empty when the row is not LAN.
        /// </summary>
        private string sEditingIP = "";
        /// <summary>
        /// The row's port when editing began. Together with sEditingDeviceName, it stops the
        /// record's own unchanged port from counting as a clash.
        /// </summary>
        private ushort usEditingPortNumber;

        /// <summary>
        /// Creates the controls and applies captions. Filling the grid and the combo lists waits
        /// for the Load event.
        /// </summary>
        public frmDevicesProperty()
        {
            InitializeComponent();

            // A right-to-left current culture switches the form, and every control that inherits
            // the setting, to right-to-left text.
            if (Thread.CurrentThread.CurrentCulture.TextInfo.IsRightToLeft)
            {
                this.RightToLeft = RightToLeft.Yes;
            }

            // The order matters. Captions come first, then (in Load) the table and combo items,
            // then the rows that use those items' resource keys. Defaults come last, because they
            // set SelectedIndex on combos that must already hold items.
            UpdateLayoutResource();
        }

        /// <summary>
        /// When the form first loads, it builds the table and combo lists, fills the grid from the
        /// file and resets the fields.
        /// </summary>
        private void frmDevicesProperty_Load(object sender, EventArgs e)
        {
            // Mono's grid regenerates its columns when its handle is created, so they are set up here.
            UpdateDataViewStructure();
            // Reads the file into rows and sets which buttons are enabled. SetFieldsToDefault then
            // relies on the combos filled by the previous call.
            UpdateDataView();
            SetFieldsToDefault();
        }

        #region Update the Form Controls
        /// <summary>
        /// Replaces design-time captions with resource strings looked up by each control's Name, so
        /// renaming a control changes the key it needs.
        /// </summary>
        private void UpdateLayoutResource()
        {
            // Looks up the VelbeTix resources in the executing assembly. Every method in this form
            // that shows text creates a manager with this same base name.
            System.Resources.ResourceManager GettingRescouce = new System.Resources.ResourceManager("VelbeTix.Properties.VelbeTix", System.Reflection.Assembly.GetExecutingAssembly());
            // Keys must match the control names exactly, including case.
            GettingRescouce.IgnoreCase = false;
            // There are three separate try blocks. A missing key makes GetObject return null and
            // ToString then throws. The empty catch skips only the rest of that block, and those
            // controls keep their designer text.
            try
            {
                // The form's own Name, frmDevicesProperty, is the key for the title bar text.
                this.Text = GettingRescouce.GetObject(this.Name).ToString();
            }
            catch
            { }
            // A missing button key leaves that button and the ones after it in this block with
            // designer captions.
            try
            {
                btnAdd.Text = GettingRescouce.GetObject(btnAdd.Name).ToString();
                btnEdit.Text = GettingRescouce.GetObject(btnEdit.Name).ToString();
                btnDelete.Text = GettingRescouce.GetObject(btnDelete.Name).ToString();
                btnClose.Text = GettingRescouce.GetObject(btnClose.Name).ToString();
            }
            catch
            { }
            // Labels share one block, so a missing key for an early label leaves every later label
            // and the check box untranslated.
            try
            {
                lblDeviceName.Text = GettingRescouce.GetObject(lblDeviceName.Name).ToString();
                lblTag.Text = GettingRescouce.GetObject(lblTag.Name).ToString();
                lblConnectionType.Text = GettingRescouce.GetObject(lblConnectionType.Name).ToString();
                lblPortNumber.Text = GettingRescouce.GetObject(lblPortNumber.Name).ToString();
                lblIP.Text = GettingRescouce.GetObject(lblIP.Name).ToString();
                lblPhoneNumber.Text = GettingRescouce.GetObject(lblPhoneNumber.Name).ToString();
                lblDialMode.Text = GettingRescouce.GetObject(lblDialMode.Name).ToString();
                lblSpeakerVolume.Text = GettingRescouce.GetObject(lblSpeakerVolume.Name).ToString();
                lblDetectionType.Text = GettingRescouce.GetObject(lblDetectionType.Name).ToString();
                lblRedetectAttempts.Text = GettingRescouce.GetObject(lblRedetectAttempts.Name).ToString();
                lblTimeBetweenAttempts.Text = GettingRescouce.GetObject(lblTimeBetweenAttempts.Name).ToString();
                lblMilliSecond.Text = GettingRescouce.GetObject(lblMilliSecond.Name).ToString();
                lblDeviceType.Text = GettingRescouce.GetObject(lblDeviceType.Name).ToString();
                lblCommunicationProtocol.Text = GettingRescouce.GetObject(lblCommunicationProtocol.Name).ToString();
                // The check box caption key is also reused as the grid header for the
                // ConnectAsClient column.
                chkConnectAsClient.Text = GettingRescouce.GetObject(chkConnectAsClient.Name).ToString();
            }
            catch
            { }
        }

        /// <summary>
        /// Creates the DataTable, binds it, hides the Value columns, sets headers and fills the
        /// combo lists. It is called once, from Load.
        /// </summary>
        private void UpdateDataViewStructure()
        {
            // A fresh table replaces any earlier one every time this runs.
            dtDeviceConnection = new DataTable("DevicePropertyTable");
            DataColumn DeviceNameColumn = new DataColumn("DeviceName", typeof(String));
            DataColumn TagColumn = new DataColumn("Tag", typeof(String));
            DataColumn ConnectionTypeColumn = new DataColumn("ConnectionType", typeof(String));
            // Value columns are typed with their enums, so cells hold boxed enums that
            // btnEdit_Click and btnDelete_Click can cast straight back.
            DataColumn ConnectionTypeValueColumn = new DataColumn("ConnectionTypeValue", typeof(SoltaBex.ConnectionType));
            // Typed UInt16 so that the (UInt16) unboxing casts in Edit and Delete succeed.
            DataColumn PortNumberColumn = new DataColumn("PortNumber", typeof(UInt16));
            DataColumn IPColumn = new DataColumn("IP", typeof(String));
            DataColumn ConnectAsClientColumn = new DataColumn("ConnectAsClient", typeof(System.Boolean));
            DataColumn PhoneNumberColumn = new DataColumn("PhoneNumber", typeof(String));
            DataColumn DialModeColumn = new DataColumn("DialMode", typeof(String));
            DataColumn DialModeValueColumn = new DataColumn("DialModeValue", typeof(SoltaBex.ModemDialMode));
            DataColumn SpeakerVolumeColumn = new DataColumn("SpeakerVolume", typeof(String));
            DataColumn SpeakerVolumeValueColumn = new DataColumn("SpeakerVolumeValue", typeof(SoltaBex.ModemVolume));
            DataColumn DetectionTypeColumn = new DataColumn("DetectionType", typeof(String));
            DataColumn DetectionTypeValueColumn = new DataColumn("DetectionTypeValue", typeof(PADeviceServiceCommon.DetectionType));
            // The attempt count and time are Int32 columns. TimeBetweenAttempts holds seconds, not
            // the milliseconds stored in the file.
            DataColumn RedetectAttemptsColumn = new DataColumn("RedetectAttempts", typeof(System.Int32));
            DataColumn TimeBetweenAttemptsColumn = new DataColumn("TimeBetweenAttempts", typeof(System.Int32));
            DataColumn DeviceTypeColumn = new DataColumn("DeviceType", typeof(String));
            DataColumn DeviceTypeValueColumn = new DataColumn("DeviceTypeValue", typeof(SoltaBex.DeviceType));
            DataColumn CommunicationProtocolColumn = new DataColumn("CommunicationProtocol", typeof(String));
            DataColumn CommunicationProtocolValueColumn = new DataColumn("CommunicationProtocolValue", typeof(SoltaBex.CommunicationProtocol));
            // The order of these Add calls is the order of the grid's generated columns.
            dtDeviceConnection.Columns.Add(DeviceNameColumn);
            dtDeviceConnection.Columns.Add(TagColumn);
            dtDeviceConnection.Columns.Add(ConnectionTypeColumn);
            dtDeviceConnection.Columns.Add(ConnectionTypeValueColumn);
            dtDeviceConnection.Columns.Add(PortNumberColumn);
            dtDeviceConnection.Columns.Add(IPColumn);
            dtDeviceConnection.Columns.Add(ConnectAsClientColumn);
            dtDeviceConnection.Columns.Add(PhoneNumberColumn);
            dtDeviceConnection.Columns.Add(DialModeColumn);
            dtDeviceConnection.Columns.Add(DialModeValueColumn);
            dtDeviceConnection.Columns.Add(SpeakerVolumeColumn);
            dtDeviceConnection.Columns.Add(SpeakerVolumeValueColumn);
            dtDeviceConnection.Columns.Add(DetectionTypeColumn);
            dtDeviceConnection.Columns.Add(DetectionTypeValueColumn);
            dtDeviceConnection.Columns.Add(RedetectAttemptsColumn);
            dtDeviceConnection.Columns.Add(TimeBetweenAttemptsColumn);
            dtDeviceConnection.Columns.Add(DeviceTypeColumn);
            dtDeviceConnection.Columns.Add(DeviceTypeValueColumn);
            dtDeviceConnection.Columns.Add(CommunicationProtocolColumn);
            dtDeviceConnection.Columns.Add(CommunicationProtocolValueColumn);
            // Binding makes the grid generate one column per DataColumn under the same name, which
            // is why the lines below can address columns by those names.
            grdDeviceConnection.DataSource = dtDeviceConnection;
            // The hidden columns keep the enums available to Edit and Delete without showing them
            // to the user.
            grdDeviceConnection.Columns["ConnectionTypeValue"].Visible = false;
            grdDeviceConnection.Columns["DialModeValue"].Visible = false;
            grdDeviceConnection.Columns["SpeakerVolumeValue"].Visible = false;
            grdDeviceConnection.Columns["DetectionTypeValue"].Visible = false;
            grdDeviceConnection.Columns["DeviceTypeValue"].Visible = false;
            grdDeviceConnection.Columns["CommunicationProtocolValue"].Visible = false;

            // A second manager with the same base name; lookups behave exactly as in
            // UpdateDataViewStructure's caller UpdateLayoutResource.
            System.Resources.ResourceManager GettingRescouce = new System.Resources.ResourceManager("VelbeTix.Properties.VelbeTix", System.Reflection.Assembly.GetExecutingAssembly());
            GettingRescouce.IgnoreCase = false;
            // Headers reuse the labels' keys, trimmed, so a column and its field label read the
            // same. A missing key stops the rest of this block.
            try
            {
                // Each column gets a starting width and then sizes itself to fit all its cells.
                grdDeviceConnection.Columns["DeviceName"].HeaderText = GettingRescouce.GetObject(lblDeviceName.Name).ToString().Trim();
                grdDeviceConnection.Columns["DeviceName"].Width = 160;
                grdDeviceConnection.Columns["DeviceName"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;

                grdDeviceConnection.Columns["Tag"].HeaderText = GettingRescouce.GetObject(lblTag.Name).ToString().Trim();
                grdDeviceConnection.Columns["Tag"].Width = 160;
                grdDeviceConnection.Columns["Tag"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;


                grdDeviceConnection.Columns["ConnectionType"].HeaderText = GettingRescouce.GetObject(lblConnectionType.Name).ToString().Trim();
                grdDeviceConnection.Columns["ConnectionType"].Width = 80;
                grdDeviceConnection.Columns["ConnectionType"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;

                grdDeviceConnection.Columns["PortNumber"].HeaderText = GettingRescouce.GetObject(lblPortNumber.Name).ToString().Trim();
                grdDeviceConnection.Columns["PortNumber"].Width = 80;
                grdDeviceConnection.Columns["PortNumber"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;

                grdDeviceConnection.Columns["IP"].HeaderText = GettingRescouce.GetObject(lblIP.Name).ToString().Trim();
                grdDeviceConnection.Columns["IP"].Width = 120;
                grdDeviceConnection.Columns["IP"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;

                // The grid shows the Boolean column as check boxes, headed with the check box's
                // caption.
                grdDeviceConnection.Columns["ConnectAsClient"].HeaderText = GettingRescouce.GetObject(chkConnectAsClient.Name).ToString().Trim();
                grdDeviceConnection.Columns["ConnectAsClient"].Width = 60;
                grdDeviceConnection.Columns["ConnectAsClient"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;

                grdDeviceConnection.Columns["PhoneNumber"].HeaderText = GettingRescouce.GetObject(lblPhoneNumber.Name).ToString().Trim();
                grdDeviceConnection.Columns["PhoneNumber"].Width = 100;
                grdDeviceConnection.Columns["PhoneNumber"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;

                grdDeviceConnection.Columns["DialMode"].HeaderText = GettingRescouce.GetObject(lblDialMode.Name).ToString().Trim();
                grdDeviceConnection.Columns["DialMode"].Width = 80;
                grdDeviceConnection.Columns["DialMode"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;

                grdDeviceConnection.Columns["SpeakerVolume"].HeaderText = GettingRescouce.GetObject(lblSpeakerVolume.Name).ToString().Trim();
                grdDeviceConnection.Columns["SpeakerVolume"].Width = 60;
                grdDeviceConnection.Columns["SpeakerVolume"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;

                grdDeviceConnection.Columns["DetectionType"].HeaderText = GettingRescouce.GetObject(lblDetectionType.Name).ToString().Trim();
                grdDeviceConnection.Columns["DetectionType"].Width = 100;
                grdDeviceConnection.Columns["DetectionType"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;

                grdDeviceConnection.Columns["RedetectAttempts"].HeaderText = GettingRescouce.GetObject(lblRedetectAttempts.Name).ToString().Trim();
                grdDeviceConnection.Columns["RedetectAttempts"].Width = 60;
                grdDeviceConnection.Columns["RedetectAttempts"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;

                grdDeviceConnection.Columns["TimeBetweenAttempts"].HeaderText = GettingRescouce.GetObject(lblTimeBetweenAttempts.Name).ToString().Trim();
                grdDeviceConnection.Columns["TimeBetweenAttempts"].Width = 60;
                grdDeviceConnection.Columns["TimeBetweenAttempts"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;

                grdDeviceConnection.Columns["DeviceType"].HeaderText = GettingRescouce.GetObject(lblDeviceType.Name).ToString().Trim();
                grdDeviceConnection.Columns["DeviceType"].Width = 400;
                grdDeviceConnection.Columns["DeviceType"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;

                grdDeviceConnection.Columns["CommunicationProtocol"].HeaderText = GettingRescouce.GetObject(lblCommunicationProtocol.Name).ToString().Trim();
                grdDeviceConnection.Columns["CommunicationProtocol"].Width = 100;
                grdDeviceConnection.Columns["CommunicationProtocol"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            }
            catch
            { }
            // The item order defines every SelectedIndex used elsewhere. A missing key stops the
            // remaining Adds and leaves later combos short or empty, and SetFieldsToDefault needs
            // them filled.
            try
            {
                // Connection types are added in the order LAN, COM, MODEM.
                cmbConnectionType.Items.Add(GettingRescouce.GetObject(cmbConnectionType.Name + "_LAN").ToString().Trim());
                cmbConnectionType.Items.Add(GettingRescouce.GetObject(cmbConnectionType.Name + "_COM").ToString().Trim());
                cmbConnectionType.Items.Add(GettingRescouce.GetObject(cmbConnectionType.Name + "_MODEM").ToString().Trim());
                // Dial modes go in as Tone at 0 and Pulse at 1. Detection types follow as
                // Automatic 0, Manual 1 and Disable 2.
                cmbDialMode.Items.Add(GettingRescouce.GetObject(cmbDialMode.Name + "_Tone").ToString().Trim());
                cmbDialMode.Items.Add(GettingRescouce.GetObject(cmbDialMode.Name + "_Pulse").ToString().Trim());
                cmbDetectionType.Items.Add(GettingRescouce.GetObject(cmbDetectionType.Name + "_Automatic").ToString().Trim());
                cmbDetectionType.Items.Add(GettingRescouce.GetObject(cmbDetectionType.Name + "_Manual").ToString().Trim());
                cmbDetectionType.Items.Add(GettingRescouce.GetObject(cmbDetectionType.Name + "_Disable").ToString().Trim());
                // Device types occupy indexes 0 to 11 in this order. The save switches map index 3
                // to Jeton and 5 to DisplayBoard1to3Color, which matches this list rather than the
                // case order in UpdateDataView's switch.
                cmbDeviceType.Items.Add(GettingRescouce.GetObject(cmbDeviceType.Name + "_Unspecified").ToString().Trim());
                cmbDeviceType.Items.Add(GettingRescouce.GetObject(cmbDeviceType.Name + "_CalviTroDevices_PxSeries").ToString().Trim());
                cmbDeviceType.Items.Add(GettingRescouce.GetObject(cmbDeviceType.Name + "_InOutControl").ToString().Trim());
                cmbDeviceType.Items.Add(GettingRescouce.GetObject(cmbDeviceType.Name + "_Jeton").ToString().Trim());
                cmbDeviceType.Items.Add(GettingRescouce.GetObject(cmbDeviceType.Name + "_Parking").ToString().Trim());
                cmbDeviceType.Items.Add(GettingRescouce.GetObject(cmbDeviceType.Name + "_DisplayBoard1to3Color").ToString().Trim());
                cmbDeviceType.Items.Add(GettingRescouce.GetObject(cmbDeviceType.Name + "_FullColorDisplayBoard").ToString().Trim());
                cmbDeviceType.Items.Add(GettingRescouce.GetObject(cmbDeviceType.Name + "_ExchangeRateDisplayBoard").ToString().Trim());
                cmbDeviceType.Items.Add(GettingRescouce.GetObject(cmbDeviceType.Name + "_QueueSystem").ToString().Trim());
                cmbDeviceType.Items.Add(GettingRescouce.GetObject(cmbDeviceType.Name + "_ElectronicPurse").ToString().Trim());
                cmbDeviceType.Items.Add(GettingRescouce.GetObject(cmbDeviceType.Name + "_FuelAndGasoline").ToString().Trim());
                cmbDeviceType.Items.Add(GettingRescouce.GetObject(cmbDeviceType.Name + "_Tiara").ToString().Trim());
                // Protocols occupy indexes 0 to 4. Index 4, CustomizedLAP_D, is the one
                // cmbDeviceType_SelectedIndexChanged picks for device types 2 to 11.
                cmbCommunicationProtocol.Items.Add(GettingRescouce.GetObject(cmbCommunicationProtocol.Name + "_TransparentTypeA").ToString().Trim());
                cmbCommunicationProtocol.Items.Add(GettingRescouce.GetObject(cmbCommunicationProtocol.Name + "_TransparentTypeB").ToString().Trim());
                cmbCommunicationProtocol.Items.Add(GettingRescouce.GetObject(cmbCommunicationProtocol.Name + "_TransparentTypeC").ToString().Trim());
                cmbCommunicationProtocol.Items.Add(GettingRescouce.GetObject(cmbCommunicationProtocol.Name + "_TransparentTypeD").ToString().Trim());
                cmbCommunicationProtocol.Items.Add(GettingRescouce.GetObject(cmbCommunicationProtocol.Name + "_CustomizedLAP_D").ToString().Trim());
            }
            catch
            { }
            // The session starts with nothing changed; only a write in Add, Edit or Delete sets
            // the flag.
            bDevicePropertyChanged = false;
        }

        /// <summary>
        /// Reloads the grid from the file and sets the button states. It runs on load and after
        /// every save, cancel or delete.
        /// </summary>
        private void UpdateDataView()
        {
            // ReadDeviceConnectionPropertiesFile fills this with CDeviceConnectionProperties
            // objects, which the loop casts back one by one.
            PADeviceServiceCommon.CARRAYLIST DevicesConnectionProperties = new PADeviceServiceCommon.CARRAYLIST();
            PADeviceServiceCommon.CServiceCommon ServiceCommon = new PADeviceServiceCommon.CServiceCommon();
            // Receives error details from the service calls. A message box appears only when its
            // text is not blank.
            Object ServiceException = null;

            // Rows are cleared and rebuilt only when the existence check succeeds. Otherwise the
            // else branch shows any error and adjusts the buttons.
            if (ServiceCommon.CheckDeviceConnectionPropertiesFileExist(Application.StartupPath, ref ServiceException) == true)
            {
                System.Resources.ResourceManager GettingRescouce = new System.Resources.ResourceManager("VelbeTix.Properties.VelbeTix", System.Reflection.Assembly.GetExecutingAssembly());
                GettingRescouce.IgnoreCase = false;

                // A failed read shows its error but does not return. The table is then rebuilt
                // from whatever the list holds, possibly nothing.
                if (ServiceCommon.ReadDeviceConnectionPropertiesFile(Application.StartupPath, DevicesConnectionProperties, ref ServiceException) == false)
                {
                    if (ServiceException.ToString().Trim().Length != 0)
                    {
                        MessageBox.Show(ServiceException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }

                // Clearing first keeps rows from doubling, since every reload adds all records
                // again.
                dtDeviceConnection.Rows.Clear();

                for (int i = 0; i < DevicesConnectionProperties.Count; i++)
                {
                    PADeviceServiceCommon.CDeviceConnectionProperties DeviceConnectionProperties = (PADeviceServiceCommon.CDeviceConnectionProperties)DevicesConnectionProperties[i];
                    DataRow RowOfData = dtDeviceConnection.NewRow();

                    // Names and tags are trimmed for display. btnEdit_Click and btnDelete_Click
                    // compare against these trimmed values.
                    RowOfData["DeviceName"] = DeviceConnectionProperties.sDeviceName.Trim();
                    RowOfData["Tag"] = DeviceConnectionProperties.sTag.Trim();
                    // The raw enum goes into the hidden column. The switch below only fills in the
                    // display text.
                    RowOfData["ConnectionTypeValue"]=DeviceConnectionProperties.enConnectionType ;

                    // Only LAN, COM and MODEM have cases. A record of any other type, such as
                    // None, leaves ConnectionType, IP, ConnectAsClient, PhoneNumber, SpeakerVolume
                    // and DialMode as DBNull.
                    switch (DeviceConnectionProperties.enConnectionType)
                    {
                        case SoltaBex.ConnectionType.LAN:
                            RowOfData["ConnectionType"] = GettingRescouce.GetObject(cmbConnectionType.Name + "_LAN").ToString().Trim();
                            // Shown as stored. Records saved by this form hold three-digit groups,
                            // for example 192.168.001.010.
                            RowOfData["IP"] = DeviceConnectionProperties.sIP.Trim();
                            RowOfData["ConnectAsClient"] = DeviceConnectionProperties.bConnectAsClient;
                            // LAN rows show blank modem columns even if the record holds modem
                            // values.
                            RowOfData["PhoneNumber"] = "";
                            RowOfData["SpeakerVolume"] = "";
                            RowOfData["DialMode"] = "";
                            break;
                        case SoltaBex.ConnectionType.COM:
                            RowOfData["ConnectionType"] = GettingRescouce.GetObject(cmbConnectionType.Name + "_COM").ToString().Trim();
                            RowOfData["IP"] = "";
                            // Rows that are not LAN always show ConnectAsClient as false, whatever
                            // the record holds.
                            RowOfData["ConnectAsClient"] = false;
                            RowOfData["PhoneNumber"] = "";
                            RowOfData["SpeakerVolume"] = "";
                            RowOfData["DialMode"] = "";
                            break;
                        case SoltaBex.ConnectionType.MODEM:
                            RowOfData["ConnectionType"] = GettingRescouce.GetObject(cmbConnectionType.Name + "_MODEM").ToString().Trim();
                            RowOfData["IP"] = "";
                            RowOfData["ConnectAsClient"] = false;
                            RowOfData["PhoneNumber"] = DeviceConnectionProperties.sPhoneNumber.Trim();
                            // Volume and dial mode text appear only for MODEM rows, although the
                            // hidden Value columns below are filled for every row.
                            switch (DeviceConnectionProperties.enSpeakerVolume)
                            {
                                case SoltaBex.ModemVolume.Off:
                                    RowOfData["SpeakerVolume"] = GettingRescouce.GetObject(trkSpeakerVolume.Name + "_Off").ToString().Trim();
                                    break;
                                case SoltaBex.ModemVolume.Low:
                                    RowOfData["SpeakerVolume"] = GettingRescouce.GetObject(trkSpeakerVolume.Name + "_Low").ToString().Trim();
                                    break;
                                case SoltaBex.ModemVolume.Medium:
                                    RowOfData["SpeakerVolume"] = GettingRescouce.GetObject(trkSpeakerVolume.Name + "_Medium").ToString().Trim();
                                    break;
                                case SoltaBex.ModemVolume.High:
                                    RowOfData["SpeakerVolume"] = GettingRescouce.GetObject(trkSpeakerVolume.Name + "_High").ToString().Trim();
                                    break;
                            }
                            switch (DeviceConnectionProperties.enDialMode)
                            {
                                case SoltaBex.ModemDialMode.Pulse:
                                    RowOfData["DialMode"] = GettingRescouce.GetObject(cmbDialMode.Name + "_Pulse").ToString().Trim();
                                    break;
                                case SoltaBex.ModemDialMode.Tone:
                                    RowOfData["DialMode"] = GettingRescouce.GetObject(cmbDialMode.Name + "_Tone").ToString().Trim();
                                    break;
                            }
                            break;
                    }

                    // The port is shown for every connection type, including LAN.
                    RowOfData["PortNumber"] = DeviceConnectionProperties.usPortNumber;
                    // These hidden values are set for all rows. btnEdit_Click reads the volume and
                    // dial ones only for MODEM rows, and btnDelete_Click uses the detection one to
                    // match records.
                    RowOfData["SpeakerVolumeValue"]= DeviceConnectionProperties.enSpeakerVolume;
                    RowOfData["DialModeValue"]= DeviceConnectionProperties.enDialMode;
                    RowOfData["DetectionTypeValue"] = DeviceConnectionProperties.enDetectionType;

                    // The detection type decides which stored counts are shown. Automatic shows 0
                    // attempts, and disabled shows 0 for both counts, whatever the record holds.
                    switch (DeviceConnectionProperties.enDetectionType)
                    {
                        case PADeviceServiceCommon.DetectionType.AUTO_DETECT:
                            RowOfData["DetectionType"] = GettingRescouce.GetObject(cmbDetectionType.Name + "_Automatic").ToString().Trim();
                            RowOfData["RedetectAttempts"] = 0;
                            // The file holds milliseconds and the grid shows whole seconds by
                            // integer division: a stored 10000 shows as 10, and 1500 shows as 1.
                            RowOfData["TimeBetweenAttempts"] = DeviceConnectionProperties.nTimeBetweenAttempts / 1000;
                            break;
                        case PADeviceServiceCommon.DetectionType.MANUAL:
                            RowOfData["DetectionType"] = GettingRescouce.GetObject(cmbDetectionType.Name + "_Manual").ToString().Trim();
                            // Only manual detection shows the stored attempt count.
                            RowOfData["RedetectAttempts"] = DeviceConnectionProperties.nRedetectAttempts;
                            RowOfData["TimeBetweenAttempts"] = DeviceConnectionProperties.nTimeBetweenAttempts / 1000;
                            break;
                        case PADeviceServiceCommon.DetectionType.DISABLE:
                            // A disabled record shows 0 attempts and 0 seconds, which is also what
                            // btnAdd_Click and btnEdit_Click save for it.
                            RowOfData["DetectionType"] = GettingRescouce.GetObject(cmbDetectionType.Name + "_Disable").ToString().Trim();
                            RowOfData["RedetectAttempts"] = 0;
                            RowOfData["TimeBetweenAttempts"] = 0;
                            break;
                    }
                    // Each enum value maps to the resource key with the same suffix used when the
                    // combo was filled, so the grid text equals the combo item text.
                    RowOfData["DeviceTypeValue"] = DeviceConnectionProperties.enDeviceType;
                    switch (DeviceConnectionProperties.enDeviceType)
                    {
                        case SoltaBex.DeviceType.Unspecified:
                            RowOfData["DeviceType"] = GettingRescouce.GetObject(cmbDeviceType.Name + "_Unspecified").ToString().Trim();
                            break;
                        case SoltaBex.DeviceType.CalviTroDevices_PxSeries:
                            RowOfData["DeviceType"] = GettingRescouce.GetObject(cmbDeviceType.Name + "_CalviTroDevices_PxSeries").ToString().Trim();
                            break;
                        case SoltaBex.DeviceType.InOutControl:
                            RowOfData["DeviceType"] = GettingRescouce.GetObject(cmbDeviceType.Name + "_InOutControl").ToString().Trim();
                            break;
                        case SoltaBex.DeviceType.DisplayBoard1to3Color:
                            RowOfData["DeviceType"] = GettingRescouce.GetObject(cmbDeviceType.Name + "_DisplayBoard1to3Color").ToString().Trim();
                            break;
                        case SoltaBex.DeviceType.Jeton:
                            RowOfData["DeviceType"] = GettingRescouce.GetObject(cmbDeviceType.Name + "_Jeton").ToString().Trim();
                            break;
                        case SoltaBex.DeviceType.Parking:
                            RowOfData["DeviceType"] = GettingRescouce.GetObject(cmbDeviceType.Name + "_Parking").ToString().Trim();
                            break;
                        case SoltaBex.DeviceType.FullColorDisplayBoard:
                            RowOfData["DeviceType"] = GettingRescouce.GetObject(cmbDeviceType.Name + "_FullColorDisplayBoard").ToString().Trim();
                            break;
                        case SoltaBex.DeviceType.ExchangeRateDisplayBoard:
                            RowOfData["DeviceType"] = GettingRescouce.GetObject(cmbDeviceType.Name + "_ExchangeRateDisplayBoard").ToString().Trim();
                            break;
                        case SoltaBex.DeviceType.QueueSystem:
                            RowOfData["DeviceType"] = GettingRescouce.GetObject(cmbDeviceType.Name + "_QueueSystem").ToString().Trim();
                            break;
                        case SoltaBex.DeviceType.ElectronicPurse:
                            RowOfData["DeviceType"] = GettingRescouce.GetObject(cmbDeviceType.Name + "_ElectronicPurse").ToString().Trim();
                            break;
                        case SoltaBex.DeviceType.FuelAndGasoline:
                            RowOfData["DeviceType"] = GettingRescouce.GetObject(cmbDeviceType.Name + "_FuelAndGasoline").ToString().Trim();
                            break;
                        case SoltaBex.DeviceType.Tiara:
                            RowOfData["DeviceType"] = GettingRescouce.GetObject(cmbDeviceType.Name + "_Tiara").ToString().Trim();
                            break;
                    }

                    // Protocol text follows the same key scheme as the protocol combo items.
                    RowOfData["CommunicationProtocolValue"] = DeviceConnectionProperties.enCommunicationProtocol;
                    switch (DeviceConnectionProperties.enCommunicationProtocol)
                    {
                        case SoltaBex.CommunicationProtocol.TransparentTypeA:
                            RowOfData["CommunicationProtocol"] = GettingRescouce.GetObject(cmbCommunicationProtocol.Name + "_TransparentTypeA").ToString().Trim();
                            break;
                        case SoltaBex.CommunicationProtocol.TransparentTypeB:
                            RowOfData["CommunicationProtocol"] = GettingRescouce.GetObject(cmbCommunicationProtocol.Name + "_TransparentTypeB").ToString().Trim();
                            break;
                        case SoltaBex.CommunicationProtocol.TransparentTypeC:
                            RowOfData["CommunicationProtocol"] = GettingRescouce.GetObject(cmbCommunicationProtocol.Name + "_TransparentTypeC").ToString().Trim();
                            break;
                        case SoltaBex.CommunicationProtocol.TransparentTypeD:
                            RowOfData["CommunicationProtocol"] = GettingRescouce.GetObject(cmbCommunicationProtocol.Name + "_TransparentTypeD").ToString().Trim();
                            break;
                        case SoltaBex.CommunicationProtocol.CustomizedLAP_D:
                            RowOfData["CommunicationProtocol"] = GettingRescouce.GetObject(cmbCommunicationProtocol.Name + "_CustomizedLAP_D").ToString().Trim();
                            break;
                    }

                    // After each row is added, DoEvents runs pending window messages. The form
                    // repaints, and other handlers may run before the loop ends.
                    dtDeviceConnection.Rows.Add(RowOfData);
                    Application.DoEvents();
                }

                // After any reload, the fields are locked. Edit and Delete need at least one row,
                // while Add stays available in every case.
                if (dtDeviceConnection.Rows.Count > 0)
                {
                    btnAdd.Enabled = true;
                    btnEdit.Enabled = true;
                    btnDelete.Enabled = true;
                    grpFields.Enabled = false;
                }
                else
                {
                    btnAdd.Enabled = true;
                    btnEdit.Enabled = false;
                    btnDelete.Enabled = false;
                    grpFields.Enabled = false;
                }
            }
            else
            {
                // Reached when the existence check fails. With blank error text no message
                // appears, and the table is not cleared here.
                if (ServiceException.ToString().Trim().Length != 0)
                {
                    MessageBox.Show(ServiceException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                btnAdd.Enabled = true;
                btnEdit.Enabled = false;
                btnDelete.Enabled = false;
                grpFields.Enabled = false;
            }
        }
        #endregion

        #region Command Buttons

        /// <summary>
        /// Cancels add or edit mode when one is active; otherwise it closes the dialog.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            // Used only to restore the Add, Edit and Close captions.
            System.Resources.ResourceManager GettingRescouce = new System.Resources.ResourceManager("VelbeTix.Properties.VelbeTix", System.Reflection.Assembly.GetExecutingAssembly());
            GettingRescouce.IgnoreCase = false;

            // Cancelling discards the typed fields. Nothing is written, the grid reloads from the
            // file and the fields are reset.
            if (bAddingNewRecord == true)
            {
                bAddingNewRecord = false;

                btnAdd.Text = GettingRescouce.GetObject(btnAdd.Name).ToString();
                btnClose.Text = GettingRescouce.GetObject(btnClose.Name).ToString();

                // UpdateDataView re-enables Edit and Delete according to the row count and locks
                // the field group, undoing what entering add mode changed.
                UpdateDataView();
                SetFieldsToDefault();
            }
            else if (bEditingExistRecord == true)
            {
                bEditingExistRecord = false;

                // Edit mode is cancelled the same way, restoring the captions of the Edit and
                // Close buttons.
                btnEdit.Text = GettingRescouce.GetObject(btnEdit.Name).ToString();
                btnClose.Text = GettingRescouce.GetObject(btnClose.Name).ToString();

                UpdateDataView();
                SetFieldsToDefault();
            }
            else
            {
                // OK means at least one write was attempted while the dialog was open; Cancel
                // means none was.
                if (bDevicePropertyChanged == true)
                {
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    DialogResult = DialogResult.Cancel;
                }
                // Close runs after DialogResult is set, so the caller sees the result chosen
                // above.
                Close();
            }
        }

        /// <summary>
        /// The first click enters add mode. The next click, while bAddingNewRecord is set,
        /// validates the fields, checks for clashes against the file and appends the record.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            System.Resources.ResourceManager GettingRescouce = new System.Resources.ResourceManager("VelbeTix.Properties.VelbeTix", System.Reflection.Assembly.GetExecutingAssembly());
            GettingRescouce.IgnoreCase = false;

            bool bInputDataValid = false;
            UInt16 usPortNumber = 0;
            // These defaults of 10 reach the record only if the detection combo's index is outside
            // 0 to 2. Otherwise each is replaced by a parsed value or by zero.
            int nRedetectAttempts = 10;
            int nTimeBetweenAttempts = 10;

            if (bAddingNewRecord == false)
            {
                // Entering add mode sets the Save and Cancel captions, turns Edit and Delete off,
                // unlocks the fields and clears them.
                bAddingNewRecord = true;
                btnAdd.Text = GettingRescouce.GetObject(btnAdd.Name + "_save").ToString();
                btnClose.Text = GettingRescouce.GetObject(btnClose.Name + "_cancel").ToString();
                btnEdit.Enabled = false;
                btnDelete.Enabled = false;
                grpFields.Enabled = true;
                SetFieldsToDefault();
            }
            else
            {
                #region Check Input Data Validity
                // Each check below runs only if the ones before it passed, so only the first
                // problem is reported and focused.
                bInputDataValid = true;
                // A name made only of spaces counts as empty.
                if (txtDeviceName.Text.Trim().Length  == 0)
                {
                    MessageBox.Show(GettingRescouce.GetObject("message_invalid_device_name").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    bInputDataValid = false;
                    txtDeviceName.Focus();
                }
                if (bInputDataValid == true)
                {
                    try
                    {
                        bInputDataValid = true;
                        // A port is required for every connection type. Empty text fails with a
                        // format error and 70000 with an overflow, and both are caught as invalid.
                        usPortNumber = UInt16.Parse(mtxPortNumber.Text.Trim());
                    }
                    catch
                    {
                        MessageBox.Show(GettingRescouce.GetObject("message_invalid_port_number").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        bInputDataValid = false;
                        mtxPortNumber.Focus();
                    }
                }
                if ((bInputDataValid == true) && (cmbConnectionType.SelectedIndex == 0))
                {
                    string[] tmpSplitIP = mtxIP.Text.Trim().Split(new char[] { '.' });
                    foreach (string tmpSplitString in tmpSplitIP)
                    {
                        try
                        {
                            // Any parse error is treated the same way, whether it comes from
                            // non-digits, an empty part or a value over 255.
                            Byte.Parse(tmpSplitString);
                        }
                        catch
                        {
                            MessageBox.Show(GettingRescouce.GetObject("message_invalid_ip_address").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            bInputDataValid = false;
                            mtxIP.Focus();
                            // One bad part is enough; the loop stops after the first message.
                            break;
                        }
                    }
                }
                // MODEM needs a phone number. The number is checked only for being non-empty after
                // trimming.
                if ((bInputDataValid == true) && (cmbConnectionType.SelectedIndex == 2))
                {
                    if (mtxPhoneNumber.Text.Trim().Length == 0)
                    {
                        MessageBox.Show(GettingRescouce.GetObject("message_invalid_phone_number").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        bInputDataValid = false;
                        mtxPhoneNumber.Focus();
                    }
                }
                // Attempts are read only for manual detection and must be at least 1, so 0000 is
                // rejected.
                if ((bInputDataValid == true) && (cmbDetectionType.SelectedIndex == 1))
                {
                    try
                    {
                        bInputDataValid = true;
                        nRedetectAttempts = Int32.Parse(mtxRedetectionAttempts.Text.Trim());
                        if(nRedetectAttempts<1)
                        {
                            MessageBox.Show(GettingRescouce.GetObject("message_invalid_redetect_attempts").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            bInputDataValid = false;
                            mtxRedetectionAttempts.Focus();
                        }
                    }
                    catch
                    {
                        MessageBox.Show(GettingRescouce.GetObject("message_invalid_redetect_attempts").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        bInputDataValid = false;
                        mtxRedetectionAttempts.Focus();
                    }
                }
                // The time is read for automatic and manual detection. Zero is accepted, and the
                // three-digit mask caps it at 999 seconds.
                if (bInputDataValid == true)
                {
                    if ((cmbDetectionType.SelectedIndex == 0) || (cmbDetectionType.SelectedIndex == 1))
                    {
                        try
                        {
                            bInputDataValid = true;
                            nTimeBetweenAttempts = Int32.Parse(mtxTimeBetweenAttempts.Text.Trim());
                        }
                        catch
                        {
                            MessageBox.Show(GettingRescouce.GetObject("message_invalid_time_between_attempts").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            bInputDataValid = false;
                            mtxTimeBetweenAttempts.Focus();
                        }
                    }
                }

                #endregion

                ///////////////////////////////////////////////////////////////
                #region Check For Duplication Data
                if (bInputDataValid == true)
                {
                    // The file is read again here instead of trusting the grid, so the clash
                    // checks see its current contents.
                    PADeviceServiceCommon.CARRAYLIST DevicesConnectionProperties = new PADeviceServiceCommon.CARRAYLIST();
                    PADeviceServiceCommon.CServiceCommon ServiceCommon = new PADeviceServiceCommon.CServiceCommon();
                    Object ServiceException = null;

                    if (ServiceCommon.CheckDeviceConnectionPropertiesFileExist(Application.StartupPath, ref ServiceException) == true)
                    {
                        // A read failure returns with add mode still on, so the user can press
                        // Save again or Cancel.
                        if (ServiceCommon.ReadDeviceConnectionPropertiesFile(Application.StartupPath, DevicesConnectionProperties, ref ServiceException) == false)
                        {
                            if (ServiceException.ToString().Trim().Length != 0)
                            {
                                MessageBox.Show(ServiceException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            return;
                        }
                        // The scan stops at the first clash of any kind.
                        for (int i = 0; i < DevicesConnectionProperties.Count; i++)
                        {
                            PADeviceServiceCommon.CDeviceConnectionProperties DeviceConnectionProperties = (PADeviceServiceCommon.CDeviceConnectionProperties)DevicesConnectionProperties[i];

                            // Names clash case-insensitively once the new name is trimmed: an
                            // existing Gate1 blocks gate1 as well as GATE1 typed with surrounding
                            // spaces.
                            if (DeviceConnectionProperties.sDeviceName.ToLower().Equals(txtDeviceName.Text.Trim().ToLower()) == true)
                            {
                                MessageBox.Show(GettingRescouce.GetObject("message_device_name_already_exist").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                bInputDataValid = false;
                                txtDeviceName.Focus();
                                break;
                            }
                            // Which clash applies depends on the new record's type. A LAN record
                            // is compared by IP with other LAN records only, while COM and MODEM
                            // records share a single pool of port numbers.
                            switch (cmbConnectionType.SelectedIndex)
                            {
                                case 0:
                                    if (DeviceConnectionProperties.enConnectionType == SoltaBex.ConnectionType.LAN)
                                    {
                                        // bInvalidIP set to true here means some part of the
                                        // new IP failed to parse as a byte. No clash comparison is
                                        // made in that case.
                                        string[] tmpOldSplitString = DeviceConnectionProperties.sIP.Trim().Split(new char[] { '.' });
                                        // The new IP is split and each part parsed again before
                                        // the comparison.
                                        string[] tmpIPToWriteSplitString = mtxIP.Text.Trim().Split(new char[] { '.' });
                                        bool bInvalidIP = false;
                                        foreach (string tmpSplitString in tmpIPToWriteSplitString)
                                        {
                                            try
                                            {
                                                Byte.Parse(tmpSplitString);
                                            }
                                            catch
                                            {
                                                bInvalidIP = true;
                                                break;
                                            }
                                        }
                                        if (bInvalidIP == true)
                                        {
                                            MessageBox.Show(GettingRescouce.GetObject("message_invalid_ip_address").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            bInputDataValid = false;
                                            mtxIP.Focus();
                                        }
                                        else
                                        {
                                            // The comparison needs four parts on both sides; a
                                            // stored IP with another part count never clashes
                                            // here.
                                            if (tmpOldSplitString.Length == 4 && tmpIPToWriteSplitString.Length == 4)
                                            {
                                                if ((tmpOldSplitString[0].PadLeft(3, '0').Equals(tmpIPToWriteSplitString[0].PadLeft(3, '0'))) &&
                                                    (tmpOldSplitString[1].PadLeft(3, '0').Equals(tmpIPToWriteSplitString[1].PadLeft(3, '0'))) &&
                                                    (tmpOldSplitString[2].PadLeft(3, '0').Equals(tmpIPToWriteSplitString[2].PadLeft(3, '0'))) &&
                                                    (tmpOldSplitString[3].PadLeft(3, '0').Equals(tmpIPToWriteSplitString[3].PadLeft(3, '0'))))
                                                {
                                                    MessageBox.Show(GettingRescouce.GetObject("message_ip_address_already_exist").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                    bInputDataValid = false;
                                                    mtxIP.Focus();
                                                }
                                            }
                                        }
                                    }
                                    break;
                                case 1:
                                case 2:
                                    // A new COM record on port 3 clashes with an existing MODEM
                                    // record on port 3 as well as with a COM one. LAN records are
                                    // never compared by port.
                                    if ((DeviceConnectionProperties.enConnectionType == SoltaBex.ConnectionType.COM) ||
                                        (DeviceConnectionProperties.enConnectionType == SoltaBex.ConnectionType.MODEM))
                                    {
                                        // The port text already parsed successfully above, so this
                                        // second parse gives the same value as usPortNumber.
                                        if (DeviceConnectionProperties.usPortNumber == UInt16.Parse(mtxPortNumber.Text.Trim()))
                                        {
                                            MessageBox.Show(GettingRescouce.GetObject("message_port_number_already_exist").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            bInputDataValid = false;
                                            mtxPortNumber.Focus();
                                        }
                                    }
                                    break;
                            }
                            // Any clash ends the scan. Nothing is saved and add mode stays on.
                            if (bInputDataValid == false)
                            {
                                break;
                            }
                            // Lets pending window messages run between records.
                            Application.DoEvents();
                        }
                    }
                    else
                    {
                        // With no file and blank error text, the list stays empty and the save
                        // below writes a list holding only the new record.
                        if (ServiceException.ToString().Trim().Length != 0)
                        {
                            MessageBox.Show(ServiceException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                    #endregion

                    ///////////////////////////////////////////////////////////////
                    #region Save The New Record To File
                    if (bInputDataValid == true)
                    {
                        // Built field by field from the controls. Fields that no switch sets keep
                        // whatever the new object starts with.
                        PADeviceServiceCommon.CDeviceConnectionProperties DeviceConnectionProperty = new PADeviceServiceCommon.CDeviceConnectionProperties();
                        // The name and tag are trimmed before saving, which keeps them equal to
                        // the trimmed grid values that Delete compares against.
                        DeviceConnectionProperty.sDeviceName = txtDeviceName.Text.Trim();
                        DeviceConnectionProperty.sTag = txtTag.Text.Trim();
                        switch (cmbConnectionType.SelectedIndex)
                        {
                            case 0:
                                DeviceConnectionProperty.enConnectionType = SoltaBex.ConnectionType.LAN;
                                string[] tmpSplitIP = mtxIP.Text.Trim().Split(new char[] { '.' });
                                DeviceConnectionProperty.sIP = Byte.Parse(tmpSplitIP[0]).ToString().PadLeft(3, '0') + "." +
                                                               Byte.Parse(tmpSplitIP[1]).ToString().PadLeft(3, '0') + "." +
                                                               Byte.Parse(tmpSplitIP[2]).ToString().PadLeft(3, '0') + "." +
                                                               Byte.Parse(tmpSplitIP[3]).ToString().PadLeft(3, '0');
                                // Only LAN keeps the check box value; every other type saves
                                // false.
                                DeviceConnectionProperty.bConnectAsClient = chkConnectAsClient.Checked;
                                break;
                            case 1:
                                DeviceConnectionProperty.enConnectionType = SoltaBex.ConnectionType.COM;
                                DeviceConnectionProperty.sIP = "";
                                DeviceConnectionProperty.bConnectAsClient = false;
                                break;
                            case 2:
                                DeviceConnectionProperty.enConnectionType = SoltaBex.ConnectionType.MODEM;
                                DeviceConnectionProperty.sIP = "";
                                DeviceConnectionProperty.bConnectAsClient = false;
                                break;
                            default:
                                // Any index outside 0-2 stores None with no IP.
                                DeviceConnectionProperty.enConnectionType = SoltaBex.ConnectionType.None;
                                DeviceConnectionProperty.sIP = "";
                                DeviceConnectionProperty.bConnectAsClient = false;
                                break;
                        }
                        // The validated port is saved for every connection type.
                        DeviceConnectionProperty.usPortNumber = usPortNumber;
                        // The phone text is saved as it stands whatever the connection type, not
                        // only for MODEM.
                        DeviceConnectionProperty.sPhoneNumber = mtxPhoneNumber.Text.Trim();

                        // Dial mode and volume are saved for every type. When the type is not
                        // MODEM, they come from whatever the disabled controls hold.
                        switch (cmbDialMode.SelectedIndex)
                        {
                            case 0:
                                DeviceConnectionProperty.enDialMode = SoltaBex.ModemDialMode.Tone;
                                break;
                            case 1: 
                                DeviceConnectionProperty.enDialMode = SoltaBex.ModemDialMode.Pulse;
                                break;
                            default:
                                break;
                        }
                        // Trackbar positions 0 to 3 map to Off, Low, Medium and High. Any other
                        // value leaves enSpeakerVolume as the new object starts.
                        switch (trkSpeakerVolume.Value)
                        {
                            case 0 :
                                DeviceConnectionProperty.enSpeakerVolume = SoltaBex.ModemVolume.Off;
                                break;
                            case 1 :
                                DeviceConnectionProperty.enSpeakerVolume = SoltaBex.ModemVolume.Low;
                                break;
                            case 2:
                                DeviceConnectionProperty.enSpeakerVolume = SoltaBex.ModemVolume.Medium;
                                break;
                            case 3 :
                                DeviceConnectionProperty.enSpeakerVolume = SoltaBex.ModemVolume.High;
                                break;
                            default:
                                break;
                        }
                        // Automatic detection forces attempts to 0, and disabled forces both
                        // counts to 0, so values left in disabled boxes are not saved.
                        switch (cmbDetectionType.SelectedIndex)
                        {
                            case 0:
                                DeviceConnectionProperty.enDetectionType = PADeviceServiceCommon.DetectionType.AUTO_DETECT;
                                nRedetectAttempts = 0;
                                break;
                            case 1:
                                DeviceConnectionProperty.enDetectionType = PADeviceServiceCommon.DetectionType.MANUAL;
                                break;
                            case 2:
                                DeviceConnectionProperty.enDetectionType = PADeviceServiceCommon.DetectionType.DISABLE;
                                nRedetectAttempts = 0;
                                nTimeBetweenAttempts = 0;
                                break;
                            default:
                                break;
                        }
                        DeviceConnectionProperty.nRedetectAttempts = nRedetectAttempts;
                        // Seconds become milliseconds: 10 is saved as 10000 and 999 as 999000.
                        DeviceConnectionProperty.nTimeBetweenAttempts = nTimeBetweenAttempts * 1000;

                        // The index-to-enum mapping follows the item order added in
                        // UpdateDataViewStructure. An index outside 0 to 11 leaves enDeviceType as
                        // the new object starts.
                        switch (cmbDeviceType.SelectedIndex)
                        {
                            case 0:
                                DeviceConnectionProperty.enDeviceType = SoltaBex.DeviceType.Unspecified;
                                break;
                            case 1:
                                DeviceConnectionProperty.enDeviceType = SoltaBex.DeviceType.CalviTroDevices_PxSeries;
                                break;
                            case 2:
                                DeviceConnectionProperty.enDeviceType = SoltaBex.DeviceType.InOutControl;
                                break;
                            case 3:
                                DeviceConnectionProperty.enDeviceType = SoltaBex.DeviceType.Jeton;
                                break;
                            case 4:
                                DeviceConnectionProperty.enDeviceType = SoltaBex.DeviceType.Parking;
                                break;
                            case 5:
                                DeviceConnectionProperty.enDeviceType = SoltaBex.DeviceType.DisplayBoard1to3Color;
                                break;
                            case 6:
                                DeviceConnectionProperty.enDeviceType = SoltaBex.DeviceType.FullColorDisplayBoard;
                                break;
                            case 7:
                                DeviceConnectionProperty.enDeviceType = SoltaBex.DeviceType.ExchangeRateDisplayBoard;
                                break;
                            case 8:
                                DeviceConnectionProperty.enDeviceType = SoltaBex.DeviceType.QueueSystem;
                                break;
                            case 9:
                                DeviceConnectionProperty.enDeviceType = SoltaBex.DeviceType.ElectronicPurse;
                                break;
                            case 10:
                                DeviceConnectionProperty.enDeviceType = SoltaBex.DeviceType.FuelAndGasoline;
                                break;
                            case 11:
                                DeviceConnectionProperty.enDeviceType = SoltaBex.DeviceType.Tiara;
                                break;
                        }
                        // Protocol indexes 0 to 4 map in the combo's item order.
                        switch (cmbCommunicationProtocol.SelectedIndex)
                        {
                            case 0:
                                DeviceConnectionProperty.enCommunicationProtocol = SoltaBex.CommunicationProtocol.TransparentTypeA;
                                break;
                            case 1:
                                DeviceConnectionProperty.enCommunicationProtocol = SoltaBex.CommunicationProtocol.TransparentTypeB;
                                break;
                            case 2:
                                DeviceConnectionProperty.enCommunicationProtocol = SoltaBex.CommunicationProtocol.TransparentTypeC;
                                break;
                            case 3:
                                DeviceConnectionProperty.enCommunicationProtocol = SoltaBex.CommunicationProtocol.TransparentTypeD;
                                break;
                            case 4:
                                DeviceConnectionProperty.enCommunicationProtocol = SoltaBex.CommunicationProtocol.CustomizedLAP_D;
                                break;
                        }
                        // The new record joins the list just read, and the whole list is passed to
                        // WriteDeviceConnectionPropertiesFile in one call.
                        DevicesConnectionProperties.Add(DeviceConnectionProperty);
                        // A write failure shows its error, and the steps below run either way: add
                        // mode ends and the grid reloads from the file.
                        if (ServiceCommon.WriteDeviceConnectionPropertiesFile(Application.StartupPath, DevicesConnectionProperties, ref ServiceException) == false)
                        {
                            if (ServiceException.ToString().Trim().Length != 0)
                            {
                                MessageBox.Show(ServiceException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        bDevicePropertyChanged = true;
                        bAddingNewRecord = false;
                        btnAdd.Text = GettingRescouce.GetObject(btnAdd.Name).ToString();
                        btnClose.Text = GettingRescouce.GetObject(btnClose.Name).ToString();
                        // Reloading from the file, rather than adding a grid row directly, makes
                        // the grid show what the file holds after the write.
                        UpdateDataView();
                        SetFieldsToDefault();
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// The first click copies the single selected row into the fields. The next click, while
        /// bEditingExistRecord is set, validates, checks for clashes and replaces the record in the
        /// file.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            System.Resources.ResourceManager GettingRescouce = new System.Resources.ResourceManager("VelbeTix.Properties.VelbeTix", System.Reflection.Assembly.GetExecutingAssembly());
            GettingRescouce.IgnoreCase = false;

            bool bInputDataValid = false;
            UInt16 usPortNumber = 0;
            // As in btnAdd_Click, these defaults reach the record only for a detection index
            // outside 0 to 2.
            int nRedetectAttempts = 10;
            int nTimeBetweenAttempts = 10;

            if (bEditingExistRecord == false)
            {
                bInputDataValid = true;
                DataGridViewSelectedRowCollection SelectedRow = grdDeviceConnection.SelectedRows;
                // Exactly one row must be selected. None or several both show the same warning and
                // leave edit mode off.
                if (SelectedRow.Count != 1)
                {
                    MessageBox.Show(GettingRescouce.GetObject("message_more_device_property_selected").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    bInputDataValid = false;
                }
                else
                {
                    // The fields are loaded from the grid row, not from the file, so they hold the
                    // values UpdateDataView put there.
                    txtDeviceName.Text = SelectedRow[0].Cells["DeviceName"].Value.ToString().Trim();
                    sEditingDeviceName = SelectedRow[0].Cells["DeviceName"].Value.ToString().Trim();
                    sEditingIP = "";
                    txtTag.Text = SelectedRow[0].Cells["Tag"].Value.ToString().Trim();
                    // Setting the combo index fires cmbConnectionType_SelectedIndexChanged, which
                    // enables the IP or modem controls to match. A stored type other than LAN, COM
                    // or MODEM leaves the combo as it was.
                    switch ((SoltaBex.ConnectionType)SelectedRow[0].Cells["ConnectionTypeValue"].Value)
                    {
                        case SoltaBex.ConnectionType.LAN:
                            cmbConnectionType.SelectedIndex = 0;
                            mtxIP.Text = SelectedRow[0].Cells["IP"].Value.ToString().Trim();
                            sEditingIP = SelectedRow[0].Cells["IP"].Value.ToString().Trim();
                            // LAN rows hold a Boolean in this cell, so the unboxing cast is valid
                            // here.
                            chkConnectAsClient.Checked = (Boolean)SelectedRow[0].Cells["ConnectAsClient"].Value;
                            break;
                        case SoltaBex.ConnectionType.COM:
                            cmbConnectionType.SelectedIndex = 1;
                            break;
                        case SoltaBex.ConnectionType.MODEM:
                            cmbConnectionType.SelectedIndex = 2;
                            mtxPhoneNumber.Text = SelectedRow[0].Cells["PhoneNumber"].Value.ToString().Trim();
                            // Modem settings are loaded only for MODEM rows. For other rows the
                            // volume and dial controls keep their defaults.
                            switch ((SoltaBex.ModemVolume)SelectedRow[0].Cells["SpeakerVolumeValue"].Value)
                            {
                                case SoltaBex.ModemVolume.Off:
                                    trkSpeakerVolume.Value = 0;
                                    break;
                                case SoltaBex.ModemVolume.Low:
                                    trkSpeakerVolume.Value = 1;
                                    break;
                                case SoltaBex.ModemVolume.Medium:
                                    trkSpeakerVolume.Value = 2;
                                    break;
                                case SoltaBex.ModemVolume.High:
                                    trkSpeakerVolume.Value = 3;
                                    break;
                            }
                            switch ((SoltaBex.ModemDialMode)SelectedRow[0].Cells["DialModeValue"].Value)
                            {
                                case SoltaBex.ModemDialMode.Pulse:
                                    cmbDialMode.SelectedIndex = 1;
                                    break;
                                case SoltaBex.ModemDialMode.Tone:
                                    cmbDialMode.SelectedIndex = 0;
                                    break;
                            }
                            break;
                    }
                    // The port cell is typed UInt16, so the cast unboxes directly. The value is
                    // kept for the port clash exemption.
                    mtxPortNumber.Text = SelectedRow[0].Cells["PortNumber"].Value.ToString().Trim();
                    usEditingPortNumber = (UInt16)SelectedRow[0].Cells["PortNumber"].Value;
                    // Setting this index fires cmbDetectionType_SelectedIndexChanged, which
                    // enables only the attempt boxes that apply.
                    switch ((PADeviceServiceCommon.DetectionType)SelectedRow[0].Cells["DetectionTypeValue"].Value)
                    {
                        case PADeviceServiceCommon.DetectionType.AUTO_DETECT:
                            cmbDetectionType.SelectedIndex = 0;
                            break;
                        case PADeviceServiceCommon.DetectionType.MANUAL:
                            cmbDetectionType.SelectedIndex = 1;
                            break;
                        case PADeviceServiceCommon.DetectionType.DISABLE:
                            cmbDetectionType.SelectedIndex = 2;
                            break;
                    }

                    // Loaded from the grid, which shows 0 attempts for automatic rows. If such a
                    // row is switched to manual without a new count, the at-least-1 check fails.
                    mtxRedetectionAttempts.Text = SelectedRow[0].Cells["RedetectAttempts"].Value.ToString().Trim();
                    // The grid's seconds go back into the box, and saving multiplies them by 1000
                    // again: a stored 10000 shows as 10 and is saved as 10000.
                    mtxTimeBetweenAttempts.Text = SelectedRow[0].Cells["TimeBetweenAttempts"].Value.ToString().Trim();
                    // Setting the device type fires cmbDeviceType_SelectedIndexChanged. The
                    // handler picks a protocol, and for Tiara at index 11 it also forces LAN and
                    // locks the connection type.
                    switch ((SoltaBex.DeviceType)SelectedRow[0].Cells["DeviceTypeValue"].Value)
                    {
                        case SoltaBex.DeviceType.Unspecified:
                            cmbDeviceType.SelectedIndex = 0;
                            break;
                        case SoltaBex.DeviceType.CalviTroDevices_PxSeries:
                            cmbDeviceType.SelectedIndex = 1;
                            break;
                        case SoltaBex.DeviceType.InOutControl:
                            cmbDeviceType.SelectedIndex = 2;
                            break;
                        case SoltaBex.DeviceType.Jeton:
                            cmbDeviceType.SelectedIndex = 3;
                            break;
                        case SoltaBex.DeviceType.Parking:
                            cmbDeviceType.SelectedIndex = 4;
                            break;
                        case SoltaBex.DeviceType.DisplayBoard1to3Color:
                            cmbDeviceType.SelectedIndex = 5;
                            break;
                        case SoltaBex.DeviceType.FullColorDisplayBoard:
                            cmbDeviceType.SelectedIndex = 6;
                            break;
                        case SoltaBex.DeviceType.ExchangeRateDisplayBoard:
                            cmbDeviceType.SelectedIndex = 7;
                            break;
                        case SoltaBex.DeviceType.QueueSystem:
                            cmbDeviceType.SelectedIndex = 8;
                            break;
                        case SoltaBex.DeviceType.ElectronicPurse:
                            cmbDeviceType.SelectedIndex = 9;
                            break;
                        case SoltaBex.DeviceType.FuelAndGasoline:
                            cmbDeviceType.SelectedIndex = 10;
                            break;
                        case SoltaBex.DeviceType.Tiara:
                            cmbDeviceType.SelectedIndex = 11;
                            break;
                    }
                    // The protocol is set after the device type because the device-type handler
                    // also sets it; this order keeps the row's stored value.
                    switch ((SoltaBex.CommunicationProtocol)SelectedRow[0].Cells["CommunicationProtocolValue"].Value)
                    {
                        case SoltaBex.CommunicationProtocol.TransparentTypeA:
                            cmbCommunicationProtocol.SelectedIndex = 0;
                            break;
                        case SoltaBex.CommunicationProtocol.TransparentTypeB:
                            cmbCommunicationProtocol.SelectedIndex = 1;
                            break;
                        case SoltaBex.CommunicationProtocol.TransparentTypeC:
                            cmbCommunicationProtocol.SelectedIndex = 2;
                            break;
                        case SoltaBex.CommunicationProtocol.TransparentTypeD:
                            cmbCommunicationProtocol.SelectedIndex = 3;
                            break;
                        case SoltaBex.CommunicationProtocol.CustomizedLAP_D:
                            cmbCommunicationProtocol.SelectedIndex = 4;
                            break;
                    }
                }
                // Only a successful load enters edit mode. Add and Delete stay disabled until Save
                // or Cancel.
                if (bInputDataValid == true)
                {
                    bEditingExistRecord = true;
                    btnEdit.Text = GettingRescouce.GetObject(btnEdit.Name + "_save").ToString();
                    btnClose.Text = GettingRescouce.GetObject(btnClose.Name + "_cancel").ToString();
                    btnAdd.Enabled = false;
                    btnDelete.Enabled = false;
                    grpFields.Enabled = true;
                }
            }
            else
            {
                #region Check Input Data Validity
                // Same checks in the same order as in btnAdd_Click, and only the first failure is
                // reported.
                bInputDataValid = true;
                if (txtDeviceName.Text.Trim().Length == 0)
                {
                    MessageBox.Show(GettingRescouce.GetObject("message_invalid_device_name").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    bInputDataValid = false;
                    txtDeviceName.Focus();
                }
                if (bInputDataValid == true)
                {
                    try
                    {
                        bInputDataValid = true;
                        // Empty port text or a value over 65535 is rejected here, as in add mode.
                        usPortNumber = UInt16.Parse(mtxPortNumber.Text.Trim());
                    }
                    catch
                    {
                        MessageBox.Show(GettingRescouce.GetObject("message_invalid_port_number").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        bInputDataValid = false;
                        mtxPortNumber.Focus();
                    }
                }
                // For LAN, every dot-separated part of the IP must parse as a byte.
                if ((bInputDataValid == true) && (cmbConnectionType.SelectedIndex == 0))
                {
                    string[] tmpSplitIP = mtxIP.Text.Trim().Split(new char[] { '.' });
                    foreach (string tmpSplitString in tmpSplitIP)
                    {
                        try
                        {
                            Byte.Parse(tmpSplitString);
                        }
                        catch
                        {
                            MessageBox.Show(GettingRescouce.GetObject("message_invalid_ip_address").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            bInputDataValid = false;
                            mtxIP.Focus();
                            break;
                        }
                    }
                }
                // A MODEM record still needs a non-empty phone number after editing.
                if ((bInputDataValid == true) && (cmbConnectionType.SelectedIndex == 2))
                {
                    if (mtxPhoneNumber.Text.Trim().Length == 0)
                    {
                        MessageBox.Show(GettingRescouce.GetObject("message_invalid_phone_number").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        bInputDataValid = false;
                        mtxPhoneNumber.Focus();
                    }
                }
                // Under manual detection the edited attempt count must parse and be at least 1.
                if ((bInputDataValid == true) && (cmbDetectionType.SelectedIndex == 1))
                {
                    try
                    {
                        bInputDataValid = true;
                        nRedetectAttempts = Int32.Parse(mtxRedetectionAttempts.Text.Trim());
                        if (nRedetectAttempts < 1)
                        {
                            MessageBox.Show(GettingRescouce.GetObject("message_invalid_redetect_attempts").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            bInputDataValid = false;
                            mtxRedetectionAttempts.Focus();
                        }
                    }
                    catch
                    {
                        MessageBox.Show(GettingRescouce.GetObject("message_invalid_redetect_attempts").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        bInputDataValid = false;
                        mtxRedetectionAttempts.Focus();
                    }
                }
                // The time is required for automatic and manual detection; zero passes.
                if (bInputDataValid == true)
                {
                    if ((cmbDetectionType.SelectedIndex == 0) || (cmbDetectionType.SelectedIndex == 1))
                    {
                        try
                        {
                            bInputDataValid = true;
                            nTimeBetweenAttempts = Int32.Parse(mtxTimeBetweenAttempts.Text.Trim());
                        }
                        catch
                        {
                            MessageBox.Show(GettingRescouce.GetObject("message_invalid_time_between_attempts").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            bInputDataValid = false;
                            mtxTimeBetweenAttempts.Focus();
                        }
                    }
                }

                #endregion

                ///////////////////////////////////////////////////////////////
                #region Check For Duplication Data
                if (bInputDataValid == true)
                {
                    // Will hold the file record matching the name the edit started with; the save
                    // step needs it to drop the old entry.
                    PADeviceServiceCommon.CDeviceConnectionProperties DeviceConnectionPropertyToEdit = null;
                    PADeviceServiceCommon.CARRAYLIST DevicesConnectionProperties = new PADeviceServiceCommon.CARRAYLIST();
                    PADeviceServiceCommon.CServiceCommon ServiceCommon = new PADeviceServiceCommon.CServiceCommon();
                    Object ServiceException = null;

                    if (ServiceCommon.CheckDeviceConnectionPropertiesFileExist(Application.StartupPath, ref ServiceException) == true)
                    {
                        // A read failure returns with edit mode still on.
                        if (ServiceCommon.ReadDeviceConnectionPropertiesFile(Application.StartupPath, DevicesConnectionProperties, ref ServiceException) == false)
                        {
                            if (ServiceException.ToString().Trim().Length != 0)
                            {
                                MessageBox.Show(ServiceException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            return;
                        }
                        for (int i = 0; i < DevicesConnectionProperties.Count; i++)
                        {
                            PADeviceServiceCommon.CDeviceConnectionProperties DeviceConnectionProperty = (PADeviceServiceCommon.CDeviceConnectionProperties)DevicesConnectionProperties[i];

                            // Takes the first record whose name matches the original name
                            // case-insensitively. The name from the file is not trimmed here,
                            // while sEditingDeviceName was.
                            if (DeviceConnectionProperty.sDeviceName.ToLower().Equals(sEditingDeviceName.ToLower()) && DeviceConnectionPropertyToEdit == null)
                            {
                                DeviceConnectionPropertyToEdit = DeviceConnectionProperty;
                            }
                            // A clash is another record with the new name. Renaming Gate1 to GATE1
                            // matches only itself and passes; renaming it to an existing Gate2
                            // fails.
                            if (DeviceConnectionProperty.sDeviceName.ToLower().Equals(txtDeviceName.Text.Trim().ToLower()) &&
                                !DeviceConnectionProperty.sDeviceName.ToLower().Equals(sEditingDeviceName.ToLower()))
                            {
                                MessageBox.Show(GettingRescouce.GetObject("message_device_name_already_exist").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                bInputDataValid = false;
                                txtDeviceName.Focus();
                                break;
                            }
                            // The clash rules by connection type follow btnAdd_Click, except that
                            // the edited record's own IP or port does not count as a clash.
                            switch (cmbConnectionType.SelectedIndex)
                            {
                                case 0:
                                    if (DeviceConnectionProperty.enConnectionType == SoltaBex.ConnectionType.LAN)
                                    {
                                        // The original IP is split the same way so that it can be
                                        // compared part by part with the matches found below.
                                        string[] tmpEditingSplitString = sEditingIP.Trim().Split(new char[] { '.' });
                                        string[] tmpOldSplitString = DeviceConnectionProperty.sIP.Trim().Split(new char[] { '.' });
                                        string[] tmpIPToWriteSplitString = mtxIP.Text.Trim().Split(new char[] { '.' });
                                        bool bInvalidIP = false;
                                        foreach (string tmpSplitString in tmpIPToWriteSplitString)
                                        {
                                            try
                                            {
                                                Byte.Parse(tmpSplitString);
                                            }
                                            catch
                                            {
                                                bInvalidIP = true;
                                                break;
                                            }
                                        }
                                        if (bInvalidIP == true)
                                        {
                                            MessageBox.Show(GettingRescouce.GetObject("message_invalid_ip_address").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            bInputDataValid = false;
                                            mtxIP.Focus();
                                        }
                                        else
                                        {
                                            if (tmpOldSplitString.Length == 4 && tmpIPToWriteSplitString.Length == 4)
                                            {
                                                if ((tmpOldSplitString[0].PadLeft(3, '0').Equals(tmpIPToWriteSplitString[0].PadLeft(3, '0'))) &&
                                                    (tmpOldSplitString[1].PadLeft(3, '0').Equals(tmpIPToWriteSplitString[1].PadLeft(3, '0'))) &&
                                                    (tmpOldSplitString[2].PadLeft(3, '0').Equals(tmpIPToWriteSplitString[2].PadLeft(3, '0'))) &&
                                                    (tmpOldSplitString[3].PadLeft(3, '0').Equals(tmpIPToWriteSplitString[3].PadLeft(3, '0'))))
                                                {
                                                    // A row that was not LAN has no IP of its own,
                                                    // so every LAN entry with this IP clashes.
                                                    if (tmpEditingSplitString.Length != 4 ||
                                                        (!tmpOldSplitString[0].PadLeft(3, '0').Equals(tmpEditingSplitString[0].PadLeft(3, '0'))) ||
                                                        (!tmpOldSplitString[1].PadLeft(3, '0').Equals(tmpEditingSplitString[1].PadLeft(3, '0'))) ||
                                                        (!tmpOldSplitString[2].PadLeft(3, '0').Equals(tmpEditingSplitString[2].PadLeft(3, '0'))) ||
                                                        (!tmpOldSplitString[3].PadLeft(3, '0').Equals(tmpEditingSplitString[3].PadLeft(3, '0'))))
                                                    {
                                                        MessageBox.Show(GettingRescouce.GetObject("message_ip_address_already_exist").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                        bInputDataValid = false;
                                                        mtxIP.Focus();
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    break;
                                case 1:
                                case 2:
                                    if ((DeviceConnectionProperty.enConnectionType == SoltaBex.ConnectionType.COM) ||
                                        (DeviceConnectionProperty.enConnectionType == SoltaBex.ConnectionType.MODEM))
                                    {
                                        // A port clash is skipped only for the record being
                                        // edited (its original name) on the port it had when
                                        // editing began, so an unchanged port does not clash
                                        // with itself.
                                        if (DeviceConnectionProperty.usPortNumber == UInt16.Parse(mtxPortNumber.Text.Trim()) &&
                                            (DeviceConnectionProperty.usPortNumber != usEditingPortNumber || !DeviceConnectionProperty.sDeviceName.ToLower().Equals(sEditingDeviceName.ToLower())))
                                        {
                                            MessageBox.Show(GettingRescouce.GetObject("message_port_number_already_exist").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            bInputDataValid = false;
                                            mtxPortNumber.Focus();
                                        }
                                    }
                                    break;
                            }
                            // The first clash ends the scan and leaves edit mode on.
                            if (bInputDataValid == false)
                            {
                                break;
                            }
                            Application.DoEvents();
                        }
                    }
                    else
                    {
                        // With no file and blank error text, the list stays empty and
                        // DeviceConnectionPropertyToEdit stays null. The save below is then
                        // skipped, with edit mode still on.
                        if (ServiceException.ToString().Trim().Length != 0)
                        {
                            MessageBox.Show(ServiceException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                    #endregion

                    ///////////////////////////////////////////////////////////////
                    #region Save The Edited Record To File
                    if (bInputDataValid == true && DeviceConnectionPropertyToEdit != null)
                    {
                        // A new object is built instead of changing the found one, using the same
                        // field mapping as btnAdd_Click.
                        PADeviceServiceCommon.CDeviceConnectionProperties DeviceConnectionProperty = new PADeviceServiceCommon.CDeviceConnectionProperties();
                        DeviceConnectionProperty.sDeviceName = txtDeviceName.Text.Trim();
                        DeviceConnectionProperty.sTag = txtTag.Text.Trim();
                        switch (cmbConnectionType.SelectedIndex)
                        {
                            case 0:
                                DeviceConnectionProperty.enConnectionType = SoltaBex.ConnectionType.LAN;
                                string[] tmpSplitIP = mtxIP.Text.Trim().Split(new char[] { '.' });
                                DeviceConnectionProperty.sIP = Byte.Parse(tmpSplitIP[0]).ToString().PadLeft(3, '0') + "." +
                                                               Byte.Parse(tmpSplitIP[1]).ToString().PadLeft(3, '0') + "." +
                                                               Byte.Parse(tmpSplitIP[2]).ToString().PadLeft(3, '0') + "." +
                                                               Byte.Parse(tmpSplitIP[3]).ToString().PadLeft(3, '0');
                                DeviceConnectionProperty.bConnectAsClient = chkConnectAsClient.Checked;
                                break;
                            case 1:
                                DeviceConnectionProperty.enConnectionType = SoltaBex.ConnectionType.COM;
                                DeviceConnectionProperty.sIP = "";
                                DeviceConnectionProperty.bConnectAsClient = false;
                                break;
                            case 2:
                                DeviceConnectionProperty.enConnectionType = SoltaBex.ConnectionType.MODEM;
                                DeviceConnectionProperty.sIP = "";
                                DeviceConnectionProperty.bConnectAsClient = false;
                                break;
                            default:
                                DeviceConnectionProperty.enConnectionType = SoltaBex.ConnectionType.None;
                                DeviceConnectionProperty.sIP = "";
                                DeviceConnectionProperty.bConnectAsClient = false;
                                break;
                        }
                        DeviceConnectionProperty.usPortNumber = usPortNumber;
                        DeviceConnectionProperty.sPhoneNumber = mtxPhoneNumber.Text.Trim();

                        // Dial mode and volume are mapped as in add mode, from whatever the
                        // controls hold for every connection type.
                        switch (cmbDialMode.SelectedIndex)
                        {
                            case 0:
                                DeviceConnectionProperty.enDialMode = SoltaBex.ModemDialMode.Tone;
                                break;
                            case 1:
                                DeviceConnectionProperty.enDialMode = SoltaBex.ModemDialMode.Pulse;
                                break;
                            default:
                                break;
                        }
                        switch (trkSpeakerVolume.Value)
                        {
                            case 0:
                                DeviceConnectionProperty.enSpeakerVolume = SoltaBex.ModemVolume.Off;
                                break;
                            case 1:
                                DeviceConnectionProperty.enSpeakerVolume = SoltaBex.ModemVolume.Low;
                                break;
                            case 2:
                                DeviceConnectionProperty.enSpeakerVolume = SoltaBex.ModemVolume.Medium;
                                break;
                            case 3:
                                DeviceConnectionProperty.enSpeakerVolume = SoltaBex.ModemVolume.High;
                                break;
                            default:
                                break;
                        }
                        // Automatic detection zeroes the attempts and disabled zeroes both counts,
                        // exactly as when adding.
                        switch (cmbDetectionType.SelectedIndex)
                        {
                            case 0:
                                DeviceConnectionProperty.enDetectionType = PADeviceServiceCommon.DetectionType.AUTO_DETECT;
                                nRedetectAttempts = 0;
                                break;
                            case 1:
                                DeviceConnectionProperty.enDetectionType = PADeviceServiceCommon.DetectionType.MANUAL;
                                break;
                            case 2:
                                DeviceConnectionProperty.enDetectionType = PADeviceServiceCommon.DetectionType.DISABLE;
                                nRedetectAttempts = 0;
                                nTimeBetweenAttempts = 0;
                                break;
                            default:
                                break;
                        }
                        DeviceConnectionProperty.nRedetectAttempts = nRedetectAttempts;
                        // Seconds go back to milliseconds: a box value of 10 is saved as 10000.
                        DeviceConnectionProperty.nTimeBetweenAttempts = nTimeBetweenAttempts * 1000;

                        // The device type index maps in the item order from
                        // UpdateDataViewStructure; a Tiara row keeps index 11.
                        switch (cmbDeviceType.SelectedIndex)
                        {
                            case 0:
                                DeviceConnectionProperty.enDeviceType = SoltaBex.DeviceType.Unspecified;
                                break;
                            case 1:
                                DeviceConnectionProperty.enDeviceType = SoltaBex.DeviceType.CalviTroDevices_PxSeries;
                                break;
                            case 2:
                                DeviceConnectionProperty.enDeviceType = SoltaBex.DeviceType.InOutControl;
                                break;
                            case 3:
                                DeviceConnectionProperty.enDeviceType = SoltaBex.DeviceType.Jeton;
                                break;
                            case 4:
                                DeviceConnectionProperty.enDeviceType = SoltaBex.DeviceType.Parking;
                                break;
                            case 5:
                                DeviceConnectionProperty.enDeviceType = SoltaBex.DeviceType.DisplayBoard1to3Color;
                                break;
                            case 6:
                                DeviceConnectionProperty.enDeviceType = SoltaBex.DeviceType.FullColorDisplayBoard;
                                break;
                            case 7:
                                DeviceConnectionProperty.enDeviceType = SoltaBex.DeviceType.ExchangeRateDisplayBoard;
                                break;
                            case 8:
                                DeviceConnectionProperty.enDeviceType = SoltaBex.DeviceType.QueueSystem;
                                break;
                            case 9:
                                DeviceConnectionProperty.enDeviceType = SoltaBex.DeviceType.ElectronicPurse;
                                break;
                            case 10:
                                DeviceConnectionProperty.enDeviceType = SoltaBex.DeviceType.FuelAndGasoline;
                                break;
                            case 11:
                                DeviceConnectionProperty.enDeviceType = SoltaBex.DeviceType.Tiara;
                                break;
                        }
                        switch (cmbCommunicationProtocol.SelectedIndex)
                        {
                            case 0:
                                DeviceConnectionProperty.enCommunicationProtocol = SoltaBex.CommunicationProtocol.TransparentTypeA;
                                break;
                            case 1:
                                DeviceConnectionProperty.enCommunicationProtocol = SoltaBex.CommunicationProtocol.TransparentTypeB;
                                break;
                            case 2:
                                DeviceConnectionProperty.enCommunicationProtocol = SoltaBex.CommunicationProtocol.TransparentTypeC;
                                break;
                            case 3:
                                DeviceConnectionProperty.enCommunicationProtocol = SoltaBex.CommunicationProtocol.TransparentTypeD;
                                break;
                            case 4:
                                DeviceConnectionProperty.enCommunicationProtocol = SoltaBex.CommunicationProtocol.CustomizedLAP_D;
                                break;
                        }
                        // The found object is removed from the list and the rebuilt one added. The
                        // new name may differ from the one used to find the old entry.
                        DevicesConnectionProperties.Remove(DeviceConnectionPropertyToEdit);
                        DevicesConnectionProperties.Add(DeviceConnectionProperty);
                        // As in add mode, a write failure is reported, and the form still leaves
                        // edit mode and reloads from the file.
                        if (ServiceCommon.WriteDeviceConnectionPropertiesFile(Application.StartupPath, DevicesConnectionProperties, ref ServiceException) == false)
                        {
                            if (ServiceException.ToString().Trim().Length != 0)
                            {
                                MessageBox.Show(ServiceException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        bDevicePropertyChanged = true;
                        bEditingExistRecord = false;
                        btnEdit.Text = GettingRescouce.GetObject(btnEdit.Name).ToString();
                        btnClose.Text = GettingRescouce.GetObject(btnClose.Name).ToString();
                        UpdateDataView();
                        SetFieldsToDefault();
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// After a Yes confirmation, removes the record of every selected row from the file, then
        /// writes the remaining list back in one call.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            System.Resources.ResourceManager GettingRescouce = new System.Resources.ResourceManager("VelbeTix.Properties.VelbeTix", System.Reflection.Assembly.GetExecutingAssembly());
            GettingRescouce.IgnoreCase = false;
            
            bool bAskForDelete = true;
            // Several rows may be selected; the loop below handles each one.
            DataGridViewSelectedRowCollection SelectedRows = grdDeviceConnection.SelectedRows;

            if (SelectedRows.Count <= 0)
            {
                MessageBox.Show(GettingRescouce.GetObject("message_no_device_property_selected").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                bAskForDelete = false;
            }
            else
            {
                // Any answer other than Yes cancels without reading the file.
                DialogResult result = MessageBox.Show(GettingRescouce.GetObject("message_confirm_device_property_deletion").ToString(), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result != DialogResult.Yes)
                {
                    bAskForDelete = false;
                }
            }
            if (bAskForDelete == true)
            {
                PADeviceServiceCommon.CARRAYLIST DevicesConnectionProperties = new PADeviceServiceCommon.CARRAYLIST();
                PADeviceServiceCommon.CServiceCommon ServiceCommon = new PADeviceServiceCommon.CServiceCommon();
                Object ServiceException = null;

                // A read failure returns before anything is removed or written.
                if (ServiceCommon.CheckDeviceConnectionPropertiesFileExist(Application.StartupPath, ref ServiceException) == true)
                {
                    if (ServiceCommon.ReadDeviceConnectionPropertiesFile(Application.StartupPath, DevicesConnectionProperties, ref ServiceException) == false)
                    {
                        if (ServiceException.ToString().Trim().Length != 0)
                        {
                            MessageBox.Show(ServiceException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        return;
                    }
                }
                else
                {
                    // With no file and blank error text, the list stays empty, no row finds a
                    // match, and the empty list is written.
                    if (ServiceException.ToString().Trim().Length != 0)
                    {
                        MessageBox.Show(ServiceException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                // Each selected row removes at most one record, the first whose name, connection
                // type, port and detection type all equal the row's. A row with no match is
                // skipped without a message.
                foreach (DataGridViewRow Row in SelectedRows)
                {
                    PADeviceServiceCommon.CDeviceConnectionProperties DeviceConnectionPropertyToDelete = null;
                    for (int i = 0; i < DevicesConnectionProperties.Count; i++)
                    {
                        PADeviceServiceCommon.CDeviceConnectionProperties DeviceConnectionProperties = (PADeviceServiceCommon.CDeviceConnectionProperties)DevicesConnectionProperties[i];

                        // The name is compared with exact case against the trimmed grid value. The
                        // casts unbox the typed hidden columns.
                        if (DeviceConnectionProperties.sDeviceName.Equals(Row.Cells["DeviceName"].Value.ToString().Trim()) &&
                            DeviceConnectionProperties.enConnectionType == (SoltaBex.ConnectionType)Row.Cells["ConnectionTypeValue"].Value &&
                            DeviceConnectionProperties.usPortNumber == (UInt16)Row.Cells["PortNumber"].Value &&
                            DeviceConnectionProperties.enDetectionType == (PADeviceServiceCommon.DetectionType)Row.Cells["DetectionTypeValue"].Value)
                        {
                            DeviceConnectionPropertyToDelete = DeviceConnectionProperties;
                            break;
                        }
                        // Lets pending window messages run between compared records.
                        Application.DoEvents();
                    }
                    if (DeviceConnectionPropertyToDelete != null)
                    {
                        DevicesConnectionProperties.Remove(DeviceConnectionPropertyToDelete);
                    }
                    Application.DoEvents();
                }
                // One write covers all the deletions. A failure is reported, and the grid still
                // reloads from the file.
                if (ServiceCommon.WriteDeviceConnectionPropertiesFile(Application.StartupPath, DevicesConnectionProperties, ref ServiceException) == false)
                {
                    if (ServiceException.ToString().Trim().Length != 0)
                    {
                        MessageBox.Show(ServiceException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                // Marks the session as changed, so Close returns OK.
                bDevicePropertyChanged = true;

                UpdateDataView();
                SetFieldsToDefault();
            }
        }

        /// <summary>
        /// Clears the fields for a new entry. It is called after every reload and when add mode
        /// starts.
        /// </summary>
        private void SetFieldsToDefault()
        {
            txtDeviceName.Text = "";
            txtTag.Text = "";
            // Each index set here fires its SelectedIndexChanged handler when the value actually
            // changes. That handler sets which dependent controls are enabled, so LAN enables the
            // IP box and the client box.
            cmbConnectionType.SelectedIndex = 0;
            mtxPortNumber.Text = "";
            mtxIP.Text = "";
            chkConnectAsClient.Checked = false;
            mtxPhoneNumber.Text = "";
            cmbDialMode.SelectedIndex = 0;
            // Value 1 maps to ModemVolume.Low when saved.
            trkSpeakerVolume.Value = 1;
            // Automatic detection at index 0 leaves only the time box enabled.
            cmbDetectionType.SelectedIndex = 0;
            // The attempt and time boxes start at 10, the same value as the fallbacks in the click
            // handlers.
            mtxRedetectionAttempts.Text = "10";
            mtxTimeBetweenAttempts.Text = "10";
            // Device type 0 makes the handler choose protocol 0 and re-enable the connection type.
            // This undoes a Tiara lock left from an edited row, since that row had index 11.
            cmbDeviceType.SelectedIndex = 0;
            cmbCommunicationProtocol.SelectedIndex = 0;
            // The protocol combo stays locked; its value comes only from the device-type handler
            // or from a loaded row.
            cmbCommunicationProtocol.Enabled = false;
        }
        #endregion

        #region Masked TextBoxes and Comboboxes
       
        /// <summary>
        /// Enables only the controls that apply. LAN at 0 enables the IP and client box, MODEM at 2
        /// enables the phone, dial mode and volume, and COM at 1 enables none of them. The port box
        /// is never changed here.
        /// </summary>
        private void cmbConnectionType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbConnectionType.SelectedIndex == 0)
            {
                mtxIP.Enabled = true;
                chkConnectAsClient.Enabled = true;
            }
            else
            {
                mtxIP.Enabled = false;
                chkConnectAsClient.Enabled = false;
            }
            if (cmbConnectionType.SelectedIndex == 2)
            {
                mtxPhoneNumber.Enabled = true;
                cmbDialMode.Enabled = true;
                trkSpeakerVolume.Enabled = true;
            }
            else
            {
                mtxPhoneNumber.Enabled = false;
                cmbDialMode.Enabled = false;
                trkSpeakerVolume.Enabled = false;
            }
        }

        /// <summary>
        /// Matches the validation rules: automatic needs only a time, manual needs both values, and
        /// disabled or no selection needs neither.
        /// </summary>
        private void cmbDetectionType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbDetectionType.SelectedIndex == 0)
            {
                mtxRedetectionAttempts.Enabled = false;
                mtxTimeBetweenAttempts.Enabled = true;
            }
            else if (cmbDetectionType.SelectedIndex == 1)
            {
                mtxRedetectionAttempts.Enabled = true;
                mtxTimeBetweenAttempts.Enabled = true;
            }
            else
            {
                mtxRedetectionAttempts.Enabled = false;
                mtxTimeBetweenAttempts.Enabled = false;
            }
        }

        /// <summary>
        /// Chooses the protocol from the device type. Indexes 0 and 1 get TransparentTypeA, and 2
        /// to 10 get CustomizedLAP_D. Index 11, Tiara, also gets CustomizedLAP_D but forces LAN and
        /// locks the connection type. Any other index changes nothing.
        /// </summary>
        private void cmbDeviceType_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (cmbDeviceType.SelectedIndex)
            {
                case 0:
                    cmbCommunicationProtocol.SelectedIndex = 0;
                    cmbConnectionType.Enabled = true;
                    break;
                case 1:
                    cmbCommunicationProtocol.SelectedIndex = 0;
                    cmbConnectionType.Enabled = true;
                    break;
                case 2:
                    cmbCommunicationProtocol.SelectedIndex = 4;
                    cmbConnectionType.Enabled = true;
                    break;
                case 3:
                    cmbCommunicationProtocol.SelectedIndex = 4;
                    cmbConnectionType.Enabled = true;
                    break;
                case 4:
                    cmbCommunicationProtocol.SelectedIndex = 4;
                    cmbConnectionType.Enabled = true;
                    break;
                case 5:
                    cmbCommunicationProtocol.SelectedIndex = 4;
                    cmbConnectionType.Enabled = true;
                    break;
                case 6:
                    cmbCommunicationProtocol.SelectedIndex = 4;
                    cmbConnectionType.Enabled = true;
                    break;
                case 7:
                    cmbCommunicationProtocol.SelectedIndex = 4;
                    cmbConnectionType.Enabled = true;
                    break;
                case 8:
                    cmbCommunicationProtocol.SelectedIndex = 4;
                    cmbConnectionType.Enabled = true;
                    break;
                case 9:
                    cmbCommunicationProtocol.SelectedIndex = 4;
                    cmbConnectionType.Enabled = true;
                    break;
                case 10:
                    cmbCommunicationProtocol.SelectedIndex = 4;
                    cmbConnectionType.Enabled = true;
                    break;
                case 11:
                    cmbCommunicationProtocol.SelectedIndex = 4;
                    // Tiara forces LAN. If the combo was not already at 0, this fires the
                    // connection-type handler, which enables the IP box.
                    cmbConnectionType.SelectedIndex = 0;
                    cmbConnectionType.Enabled = false;
                    break;
            }
        }

        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Disposes the components container when there is one, then lets the base Form release its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls and wires the button, combo and Load handlers. The
        /// masks limit input: the port to five digits, the IP to four groups of three digits in the
        /// invariant culture, the phone to sixteen digits, attempts to four and time to three. The
        /// trackbar stops at 3, the grid is read-only with no user-added or user-deleted rows, and
        /// the form is a fixed dialog without a control box.
        /// </summary>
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
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel12 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblDeviceType = new System.Windows.Forms.Label();
            this.cmbDeviceType = new System.Windows.Forms.ComboBox();
            this.flowLayoutPanel13 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblCommunicationProtocol = new System.Windows.Forms.Label();
            this.cmbCommunicationProtocol = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblDeviceName = new System.Windows.Forms.Label();
            this.txtDeviceName = new System.Windows.Forms.TextBox();
            this.flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblConnectionType = new System.Windows.Forms.Label();
            this.cmbConnectionType = new System.Windows.Forms.ComboBox();
            this.flowLayoutPanel4 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblPortNumber = new System.Windows.Forms.Label();
            this.mtxPortNumber = new System.Windows.Forms.MaskedTextBox();
            this.flowLayoutPanel5 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblIP = new System.Windows.Forms.Label();
            this.mtxIP = new System.Windows.Forms.MaskedTextBox();
            this.flowLayoutPanel6 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblPhoneNumber = new System.Windows.Forms.Label();
            this.mtxPhoneNumber = new System.Windows.Forms.MaskedTextBox();
            this.flowLayoutPanel7 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblDialMode = new System.Windows.Forms.Label();
            this.cmbDialMode = new System.Windows.Forms.ComboBox();
            this.flowLayoutPanel8 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblSpeakerVolume = new System.Windows.Forms.Label();
            this.trkSpeakerVolume = new System.Windows.Forms.TrackBar();
            this.flowLayoutPanel9 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblDetectionType = new System.Windows.Forms.Label();
            this.cmbDetectionType = new System.Windows.Forms.ComboBox();
            this.flowLayoutPanel10 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblRedetectAttempts = new System.Windows.Forms.Label();
            this.mtxRedetectionAttempts = new System.Windows.Forms.MaskedTextBox();
            this.flowLayoutPanel11 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblTimeBetweenAttempts = new System.Windows.Forms.Label();
            this.mtxTimeBetweenAttempts = new System.Windows.Forms.MaskedTextBox();
            this.lblMilliSecond = new System.Windows.Forms.Label();
            this.flowLayoutPanel14 = new System.Windows.Forms.FlowLayoutPanel();
            this.chkConnectAsClient = new System.Windows.Forms.CheckBox();
            this.flowLayoutPanel15 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblTag = new System.Windows.Forms.Label();
            this.txtTag = new System.Windows.Forms.TextBox();
            this.grdDeviceConnection = new System.Windows.Forms.DataGridView();
            this.toolStripContainer.ContentPanel.SuspendLayout();
            this.toolStripContainer.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.grpFields.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.flowLayoutPanel12.SuspendLayout();
            this.flowLayoutPanel13.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.flowLayoutPanel3.SuspendLayout();
            this.flowLayoutPanel4.SuspendLayout();
            this.flowLayoutPanel5.SuspendLayout();
            this.flowLayoutPanel6.SuspendLayout();
            this.flowLayoutPanel7.SuspendLayout();
            this.flowLayoutPanel8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trkSpeakerVolume)).BeginInit();
            this.flowLayoutPanel9.SuspendLayout();
            this.flowLayoutPanel10.SuspendLayout();
            this.flowLayoutPanel11.SuspendLayout();
            this.flowLayoutPanel14.SuspendLayout();
            this.flowLayoutPanel15.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdDeviceConnection)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStripContainer
            // 
            // 
            // toolStripContainer.ContentPanel
            // 
            this.toolStripContainer.ContentPanel.Controls.Add(this.pnlButtons);
            this.toolStripContainer.ContentPanel.Controls.Add(this.grpFields);
            this.toolStripContainer.ContentPanel.Controls.Add(this.grdDeviceConnection);
            this.toolStripContainer.ContentPanel.Size = new System.Drawing.Size(748, 512);
            this.toolStripContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainer.Name = "toolStripContainer";
            this.toolStripContainer.Size = new System.Drawing.Size(748, 512);
            this.toolStripContainer.TabIndex = 0;
            this.toolStripContainer.Text = "toolStripContainer1";
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.flowLayoutPanel1);
            this.pnlButtons.Location = new System.Drawing.Point(12, 468);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(724, 38);
            this.pnlButtons.TabIndex = 2;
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
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(3, 3);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(105, 32);
            this.btnAdd.TabIndex = 0;
            this.btnAdd.Text = "&Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Location = new System.Drawing.Point(114, 3);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(105, 32);
            this.btnEdit.TabIndex = 1;
            this.btnEdit.Text = "&Edit";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(225, 3);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(105, 32);
            this.btnDelete.TabIndex = 2;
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
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "&Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // grpFields
            // 
            this.grpFields.Controls.Add(this.tableLayoutPanel2);
            this.grpFields.Controls.Add(this.tableLayoutPanel1);
            this.grpFields.Location = new System.Drawing.Point(12, 283);
            this.grpFields.Name = "grpFields";
            this.grpFields.Size = new System.Drawing.Size(724, 182);
            this.grpFields.TabIndex = 1;
            this.grpFields.TabStop = false;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.flowLayoutPanel12, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.flowLayoutPanel13, 1, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 147);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(718, 32);
            this.tableLayoutPanel2.TabIndex = 17;
            // 
            // flowLayoutPanel12
            // 
            this.flowLayoutPanel12.AutoSize = true;
            this.flowLayoutPanel12.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel12.Controls.Add(this.lblDeviceType);
            this.flowLayoutPanel12.Controls.Add(this.cmbDeviceType);
            this.flowLayoutPanel12.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel12.Location = new System.Drawing.Point(3, 3);
            this.flowLayoutPanel12.Name = "flowLayoutPanel12";
            this.flowLayoutPanel12.Size = new System.Drawing.Size(371, 27);
            this.flowLayoutPanel12.TabIndex = 15;
            // 
            // lblDeviceType
            // 
            this.lblDeviceType.AutoSize = true;
            this.lblDeviceType.Location = new System.Drawing.Point(3, 0);
            this.lblDeviceType.Name = "lblDeviceType";
            this.lblDeviceType.Size = new System.Drawing.Size(68, 13);
            this.lblDeviceType.TabIndex = 13;
            this.lblDeviceType.Text = "Device Type";
            // 
            // cmbDeviceType
            // 
            this.cmbDeviceType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbDeviceType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDeviceType.FormattingEnabled = true;
            this.cmbDeviceType.Location = new System.Drawing.Point(77, 3);
            this.cmbDeviceType.Name = "cmbDeviceType";
            this.cmbDeviceType.Size = new System.Drawing.Size(291, 21);
            this.cmbDeviceType.TabIndex = 14;
            this.cmbDeviceType.SelectedIndexChanged += new System.EventHandler(this.cmbDeviceType_SelectedIndexChanged);
            // 
            // flowLayoutPanel13
            // 
            this.flowLayoutPanel13.AutoSize = true;
            this.flowLayoutPanel13.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel13.Controls.Add(this.lblCommunicationProtocol);
            this.flowLayoutPanel13.Controls.Add(this.cmbCommunicationProtocol);
            this.flowLayoutPanel13.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel13.Location = new System.Drawing.Point(380, 3);
            this.flowLayoutPanel13.Name = "flowLayoutPanel13";
            this.flowLayoutPanel13.Size = new System.Drawing.Size(335, 27);
            this.flowLayoutPanel13.TabIndex = 16;
            // 
            // lblCommunicationProtocol
            // 
            this.lblCommunicationProtocol.AutoSize = true;
            this.lblCommunicationProtocol.Location = new System.Drawing.Point(3, 0);
            this.lblCommunicationProtocol.Name = "lblCommunicationProtocol";
            this.lblCommunicationProtocol.Size = new System.Drawing.Size(121, 13);
            this.lblCommunicationProtocol.TabIndex = 14;
            this.lblCommunicationProtocol.Text = "Communication Protocol";
            // 
            // cmbCommunicationProtocol
            // 
            this.cmbCommunicationProtocol.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbCommunicationProtocol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCommunicationProtocol.FormattingEnabled = true;
            this.cmbCommunicationProtocol.Location = new System.Drawing.Point(130, 3);
            this.cmbCommunicationProtocol.Name = "cmbCommunicationProtocol";
            this.cmbCommunicationProtocol.Size = new System.Drawing.Size(169, 21);
            this.cmbCommunicationProtocol.TabIndex = 15;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel3, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel4, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel5, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel6, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel7, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel8, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel9, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel10, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel11, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel14, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel15, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(718, 131);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.AutoSize = true;
            this.flowLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel2.Controls.Add(this.lblDeviceName);
            this.flowLayoutPanel2.Controls.Add(this.txtDeviceName);
            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(3, 3);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(240, 26);
            this.flowLayoutPanel2.TabIndex = 0;
            // 
            // lblDeviceName
            // 
            this.lblDeviceName.AutoSize = true;
            this.lblDeviceName.Location = new System.Drawing.Point(3, 0);
            this.lblDeviceName.Name = "lblDeviceName";
            this.lblDeviceName.Size = new System.Drawing.Size(72, 13);
            this.lblDeviceName.TabIndex = 0;
            this.lblDeviceName.Text = "Device Name";
            // 
            // txtDeviceName
            // 
            this.txtDeviceName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDeviceName.Location = new System.Drawing.Point(81, 3);
            this.txtDeviceName.MaxLength = 50;
            this.txtDeviceName.Name = "txtDeviceName";
            this.txtDeviceName.Size = new System.Drawing.Size(156, 20);
            this.txtDeviceName.TabIndex = 1;
            // 
            // flowLayoutPanel3
            // 
            this.flowLayoutPanel3.AutoSize = true;
            this.flowLayoutPanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel3.Controls.Add(this.lblConnectionType);
            this.flowLayoutPanel3.Controls.Add(this.cmbConnectionType);
            this.flowLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel3.Location = new System.Drawing.Point(3, 35);
            this.flowLayoutPanel3.Name = "flowLayoutPanel3";
            this.flowLayoutPanel3.Size = new System.Drawing.Size(240, 27);
            this.flowLayoutPanel3.TabIndex = 2;
            // 
            // lblConnectionType
            // 
            this.lblConnectionType.AutoSize = true;
            this.lblConnectionType.Location = new System.Drawing.Point(3, 0);
            this.lblConnectionType.Name = "lblConnectionType";
            this.lblConnectionType.Size = new System.Drawing.Size(88, 13);
            this.lblConnectionType.TabIndex = 0;
            this.lblConnectionType.Text = "Connection Type";
            // 
            // cmbConnectionType
            // 
            this.cmbConnectionType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbConnectionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbConnectionType.FormattingEnabled = true;
            this.cmbConnectionType.Location = new System.Drawing.Point(97, 3);
            this.cmbConnectionType.Name = "cmbConnectionType";
            this.cmbConnectionType.Size = new System.Drawing.Size(105, 21);
            this.cmbConnectionType.TabIndex = 1;
            this.cmbConnectionType.SelectedIndexChanged += new System.EventHandler(this.cmbConnectionType_SelectedIndexChanged);
            // 
            // flowLayoutPanel4
            // 
            this.flowLayoutPanel4.AutoSize = true;
            this.flowLayoutPanel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel4.Controls.Add(this.lblPortNumber);
            this.flowLayoutPanel4.Controls.Add(this.mtxPortNumber);
            this.flowLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel4.Location = new System.Drawing.Point(249, 35);
            this.flowLayoutPanel4.Name = "flowLayoutPanel4";
            this.flowLayoutPanel4.Size = new System.Drawing.Size(195, 27);
            this.flowLayoutPanel4.TabIndex = 3;
            // 
            // lblPortNumber
            // 
            this.lblPortNumber.AutoSize = true;
            this.lblPortNumber.Location = new System.Drawing.Point(3, 0);
            this.lblPortNumber.Name = "lblPortNumber";
            this.lblPortNumber.Size = new System.Drawing.Size(66, 13);
            this.lblPortNumber.TabIndex = 0;
            this.lblPortNumber.Text = "Port Number";
            // 
            // mtxPortNumber
            // 
            this.mtxPortNumber.AllowPromptAsInput = false;
            this.mtxPortNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mtxPortNumber.Location = new System.Drawing.Point(75, 3);
            this.mtxPortNumber.Mask = "00000";
            this.mtxPortNumber.Name = "mtxPortNumber";
            this.mtxPortNumber.ResetOnSpace = false;
            this.mtxPortNumber.Size = new System.Drawing.Size(47, 20);
            this.mtxPortNumber.TabIndex = 1;
            // 
            // flowLayoutPanel5
            // 
            this.flowLayoutPanel5.AutoSize = true;
            this.flowLayoutPanel5.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel5.Controls.Add(this.lblIP);
            this.flowLayoutPanel5.Controls.Add(this.mtxIP);
            this.flowLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel5.Location = new System.Drawing.Point(450, 35);
            this.flowLayoutPanel5.Name = "flowLayoutPanel5";
            this.flowLayoutPanel5.Size = new System.Drawing.Size(265, 27);
            this.flowLayoutPanel5.TabIndex = 4;
            // 
            // lblIP
            // 
            this.lblIP.AutoSize = true;
            this.lblIP.Location = new System.Drawing.Point(3, 0);
            this.lblIP.Name = "lblIP";
            this.lblIP.Size = new System.Drawing.Size(52, 13);
            this.lblIP.TabIndex = 0;
            this.lblIP.Text = "IP Adress";
            // 
            // mtxIP
            // 
            this.mtxIP.AllowPromptAsInput = false;
            this.mtxIP.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mtxIP.Culture = System.Globalization.CultureInfo.InvariantCulture;
            this.mtxIP.Location = new System.Drawing.Point(61, 3);
            this.mtxIP.Mask = "000.000.000.000";
            this.mtxIP.Name = "mtxIP";
            this.mtxIP.ResetOnSpace = false;
            this.mtxIP.Size = new System.Drawing.Size(100, 20);
            this.mtxIP.TabIndex = 1;
            // 
            // flowLayoutPanel6
            // 
            this.flowLayoutPanel6.AutoSize = true;
            this.flowLayoutPanel6.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel6.Controls.Add(this.lblPhoneNumber);
            this.flowLayoutPanel6.Controls.Add(this.mtxPhoneNumber);
            this.flowLayoutPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel6.Location = new System.Drawing.Point(3, 68);
            this.flowLayoutPanel6.Name = "flowLayoutPanel6";
            this.flowLayoutPanel6.Size = new System.Drawing.Size(240, 27);
            this.flowLayoutPanel6.TabIndex = 5;
            // 
            // lblPhoneNumber
            // 
            this.lblPhoneNumber.AutoSize = true;
            this.lblPhoneNumber.Location = new System.Drawing.Point(3, 0);
            this.lblPhoneNumber.Name = "lblPhoneNumber";
            this.lblPhoneNumber.Size = new System.Drawing.Size(78, 13);
            this.lblPhoneNumber.TabIndex = 0;
            this.lblPhoneNumber.Text = "Phone Number";
            // 
            // mtxPhoneNumber
            // 
            this.mtxPhoneNumber.AllowPromptAsInput = false;
            this.mtxPhoneNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mtxPhoneNumber.Location = new System.Drawing.Point(87, 3);
            this.mtxPhoneNumber.Mask = "0000000000000000";
            this.mtxPhoneNumber.Name = "mtxPhoneNumber";
            this.mtxPhoneNumber.ResetOnSpace = false;
            this.mtxPhoneNumber.Size = new System.Drawing.Size(115, 20);
            this.mtxPhoneNumber.TabIndex = 1;
            // 
            // flowLayoutPanel7
            // 
            this.flowLayoutPanel7.AutoSize = true;
            this.flowLayoutPanel7.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel7.Controls.Add(this.lblDialMode);
            this.flowLayoutPanel7.Controls.Add(this.cmbDialMode);
            this.flowLayoutPanel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel7.Location = new System.Drawing.Point(249, 68);
            this.flowLayoutPanel7.Name = "flowLayoutPanel7";
            this.flowLayoutPanel7.Size = new System.Drawing.Size(195, 27);
            this.flowLayoutPanel7.TabIndex = 6;
            // 
            // lblDialMode
            // 
            this.lblDialMode.AutoSize = true;
            this.lblDialMode.Location = new System.Drawing.Point(3, 0);
            this.lblDialMode.Name = "lblDialMode";
            this.lblDialMode.Size = new System.Drawing.Size(55, 13);
            this.lblDialMode.TabIndex = 0;
            this.lblDialMode.Text = "Dial Mode";
            // 
            // cmbDialMode
            // 
            this.cmbDialMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbDialMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDialMode.FormattingEnabled = true;
            this.cmbDialMode.Location = new System.Drawing.Point(64, 3);
            this.cmbDialMode.Name = "cmbDialMode";
            this.cmbDialMode.Size = new System.Drawing.Size(81, 21);
            this.cmbDialMode.TabIndex = 1;
            // 
            // flowLayoutPanel8
            // 
            this.flowLayoutPanel8.AutoSize = true;
            this.flowLayoutPanel8.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel8.Controls.Add(this.lblSpeakerVolume);
            this.flowLayoutPanel8.Controls.Add(this.trkSpeakerVolume);
            this.flowLayoutPanel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel8.Location = new System.Drawing.Point(450, 68);
            this.flowLayoutPanel8.Name = "flowLayoutPanel8";
            this.flowLayoutPanel8.Size = new System.Drawing.Size(265, 27);
            this.flowLayoutPanel8.TabIndex = 7;
            // 
            // lblSpeakerVolume
            // 
            this.lblSpeakerVolume.AutoSize = true;
            this.lblSpeakerVolume.Location = new System.Drawing.Point(3, 0);
            this.lblSpeakerVolume.Name = "lblSpeakerVolume";
            this.lblSpeakerVolume.Size = new System.Drawing.Size(85, 13);
            this.lblSpeakerVolume.TabIndex = 0;
            this.lblSpeakerVolume.Text = "Speaker Volume";
            // 
            // trkSpeakerVolume
            // 
            this.trkSpeakerVolume.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.trkSpeakerVolume.AutoSize = false;
            this.trkSpeakerVolume.LargeChange = 1;
            this.trkSpeakerVolume.Location = new System.Drawing.Point(94, 3);
            this.trkSpeakerVolume.Maximum = 3;
            this.trkSpeakerVolume.Name = "trkSpeakerVolume";
            this.trkSpeakerVolume.Size = new System.Drawing.Size(128, 21);
            this.trkSpeakerVolume.TabIndex = 1;
            // 
            // flowLayoutPanel9
            // 
            this.flowLayoutPanel9.AutoSize = true;
            this.flowLayoutPanel9.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel9.Controls.Add(this.lblDetectionType);
            this.flowLayoutPanel9.Controls.Add(this.cmbDetectionType);
            this.flowLayoutPanel9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel9.Location = new System.Drawing.Point(3, 101);
            this.flowLayoutPanel9.Name = "flowLayoutPanel9";
            this.flowLayoutPanel9.Size = new System.Drawing.Size(240, 27);
            this.flowLayoutPanel9.TabIndex = 10;
            // 
            // lblDetectionType
            // 
            this.lblDetectionType.AutoSize = true;
            this.lblDetectionType.Location = new System.Drawing.Point(3, 0);
            this.lblDetectionType.Name = "lblDetectionType";
            this.lblDetectionType.Size = new System.Drawing.Size(80, 13);
            this.lblDetectionType.TabIndex = 7;
            this.lblDetectionType.Text = "Detection Type";
            // 
            // cmbDetectionType
            // 
            this.cmbDetectionType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbDetectionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDetectionType.FormattingEnabled = true;
            this.cmbDetectionType.Location = new System.Drawing.Point(89, 3);
            this.cmbDetectionType.Name = "cmbDetectionType";
            this.cmbDetectionType.Size = new System.Drawing.Size(113, 21);
            this.cmbDetectionType.TabIndex = 8;
            this.cmbDetectionType.SelectedIndexChanged += new System.EventHandler(this.cmbDetectionType_SelectedIndexChanged);
            // 
            // flowLayoutPanel10
            // 
            this.flowLayoutPanel10.AutoSize = true;
            this.flowLayoutPanel10.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel10.Controls.Add(this.lblRedetectAttempts);
            this.flowLayoutPanel10.Controls.Add(this.mtxRedetectionAttempts);
            this.flowLayoutPanel10.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel10.Location = new System.Drawing.Point(249, 101);
            this.flowLayoutPanel10.Name = "flowLayoutPanel10";
            this.flowLayoutPanel10.Size = new System.Drawing.Size(195, 27);
            this.flowLayoutPanel10.TabIndex = 11;
            // 
            // lblRedetectAttempts
            // 
            this.lblRedetectAttempts.AutoSize = true;
            this.lblRedetectAttempts.Location = new System.Drawing.Point(3, 0);
            this.lblRedetectAttempts.Name = "lblRedetectAttempts";
            this.lblRedetectAttempts.Size = new System.Drawing.Size(95, 13);
            this.lblRedetectAttempts.TabIndex = 8;
            this.lblRedetectAttempts.Text = "Redetect Attempts";
            // 
            // mtxRedetectionAttempts
            // 
            this.mtxRedetectionAttempts.AllowPromptAsInput = false;
            this.mtxRedetectionAttempts.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mtxRedetectionAttempts.Location = new System.Drawing.Point(104, 3);
            this.mtxRedetectionAttempts.Mask = "0000";
            this.mtxRedetectionAttempts.Name = "mtxRedetectionAttempts";
            this.mtxRedetectionAttempts.ResetOnSpace = false;
            this.mtxRedetectionAttempts.Size = new System.Drawing.Size(41, 20);
            this.mtxRedetectionAttempts.TabIndex = 9;
            // 
            // flowLayoutPanel11
            // 
            this.flowLayoutPanel11.AutoSize = true;
            this.flowLayoutPanel11.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel11.Controls.Add(this.lblTimeBetweenAttempts);
            this.flowLayoutPanel11.Controls.Add(this.mtxTimeBetweenAttempts);
            this.flowLayoutPanel11.Controls.Add(this.lblMilliSecond);
            this.flowLayoutPanel11.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel11.Location = new System.Drawing.Point(450, 101);
            this.flowLayoutPanel11.Name = "flowLayoutPanel11";
            this.flowLayoutPanel11.Size = new System.Drawing.Size(265, 27);
            this.flowLayoutPanel11.TabIndex = 12;
            // 
            // lblTimeBetweenAttempts
            // 
            this.lblTimeBetweenAttempts.AutoSize = true;
            this.lblTimeBetweenAttempts.Location = new System.Drawing.Point(3, 0);
            this.lblTimeBetweenAttempts.Name = "lblTimeBetweenAttempts";
            this.lblTimeBetweenAttempts.Size = new System.Drawing.Size(119, 13);
            this.lblTimeBetweenAttempts.TabIndex = 9;
            this.lblTimeBetweenAttempts.Text = "Time Between Attempts";
            // 
            // mtxTimeBetweenAttempts
            // 
            this.mtxTimeBetweenAttempts.AllowPromptAsInput = false;
            this.mtxTimeBetweenAttempts.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mtxTimeBetweenAttempts.Location = new System.Drawing.Point(128, 3);
            this.mtxTimeBetweenAttempts.Mask = "000";
            this.mtxTimeBetweenAttempts.Name = "mtxTimeBetweenAttempts";
            this.mtxTimeBetweenAttempts.ResetOnSpace = false;
            this.mtxTimeBetweenAttempts.Size = new System.Drawing.Size(48, 20);
            this.mtxTimeBetweenAttempts.TabIndex = 10;
            this.mtxTimeBetweenAttempts.ValidatingType = typeof(int);
            // 
            // lblMilliSecond
            // 
            this.lblMilliSecond.AutoSize = true;
            this.lblMilliSecond.Location = new System.Drawing.Point(182, 0);
            this.lblMilliSecond.Name = "lblMilliSecond";
            this.lblMilliSecond.Size = new System.Drawing.Size(44, 13);
            this.lblMilliSecond.TabIndex = 11;
            this.lblMilliSecond.Text = "Second";
            // 
            // flowLayoutPanel14
            // 
            this.flowLayoutPanel14.AutoSize = true;
            this.flowLayoutPanel14.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel14.Controls.Add(this.chkConnectAsClient);
            this.flowLayoutPanel14.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel14.Location = new System.Drawing.Point(450, 3);
            this.flowLayoutPanel14.Name = "flowLayoutPanel14";
            this.flowLayoutPanel14.Size = new System.Drawing.Size(265, 26);
            this.flowLayoutPanel14.TabIndex = 1;
            // 
            // chkConnectAsClient
            // 
            this.chkConnectAsClient.AutoSize = true;
            this.chkConnectAsClient.Location = new System.Drawing.Point(3, 3);
            this.chkConnectAsClient.Name = "chkConnectAsClient";
            this.chkConnectAsClient.Size = new System.Drawing.Size(110, 17);
            this.chkConnectAsClient.TabIndex = 2;
            this.chkConnectAsClient.Text = "Connect As Client";
            this.chkConnectAsClient.UseVisualStyleBackColor = true;
            // 
            // flowLayoutPanel15
            // 
            this.flowLayoutPanel15.AutoSize = true;
            this.flowLayoutPanel15.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel15.Controls.Add(this.lblTag);
            this.flowLayoutPanel15.Controls.Add(this.txtTag);
            this.flowLayoutPanel15.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel15.Location = new System.Drawing.Point(249, 3);
            this.flowLayoutPanel15.Name = "flowLayoutPanel15";
            this.flowLayoutPanel15.Size = new System.Drawing.Size(195, 26);
            this.flowLayoutPanel15.TabIndex = 13;
            // 
            // lblTag
            // 
            this.lblTag.AutoSize = true;
            this.lblTag.Location = new System.Drawing.Point(3, 0);
            this.lblTag.Name = "lblTag";
            this.lblTag.Size = new System.Drawing.Size(26, 13);
            this.lblTag.TabIndex = 1;
            this.lblTag.Text = "Tag";
            // 
            // txtTag
            // 
            this.txtTag.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTag.Location = new System.Drawing.Point(35, 3);
            this.txtTag.MaxLength = 50;
            this.txtTag.Name = "txtTag";
            this.txtTag.Size = new System.Drawing.Size(157, 20);
            this.txtTag.TabIndex = 1;
            // 
            // grdDeviceConnection
            // 
            this.grdDeviceConnection.AllowUserToAddRows = false;
            this.grdDeviceConnection.AllowUserToDeleteRows = false;
            this.grdDeviceConnection.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdDeviceConnection.Location = new System.Drawing.Point(12, 12);
            this.grdDeviceConnection.Name = "grdDeviceConnection";
            this.grdDeviceConnection.ReadOnly = true;
            this.grdDeviceConnection.Size = new System.Drawing.Size(724, 265);
            this.grdDeviceConnection.TabIndex = 0;
            // 
            // frmDevicesProperty
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(748, 512);
            this.ControlBox = false;
            this.Controls.Add(this.toolStripContainer);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDevicesProperty";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Devices Properties";
            this.Load += new System.EventHandler(this.frmDevicesProperty_Load);
            this.toolStripContainer.ContentPanel.ResumeLayout(false);
            this.toolStripContainer.ResumeLayout(false);
            this.toolStripContainer.PerformLayout();
            this.pnlButtons.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.grpFields.ResumeLayout(false);
            this.grpFields.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.flowLayoutPanel12.ResumeLayout(false);
            this.flowLayoutPanel12.PerformLayout();
            this.flowLayoutPanel13.ResumeLayout(false);
            this.flowLayoutPanel13.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.flowLayoutPanel3.ResumeLayout(false);
            this.flowLayoutPanel3.PerformLayout();
            this.flowLayoutPanel4.ResumeLayout(false);
            this.flowLayoutPanel4.PerformLayout();
            this.flowLayoutPanel5.ResumeLayout(false);
            this.flowLayoutPanel5.PerformLayout();
            this.flowLayoutPanel6.ResumeLayout(false);
            this.flowLayoutPanel6.PerformLayout();
            this.flowLayoutPanel7.ResumeLayout(false);
            this.flowLayoutPanel7.PerformLayout();
            this.flowLayoutPanel8.ResumeLayout(false);
            this.flowLayoutPanel8.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trkSpeakerVolume)).EndInit();
            this.flowLayoutPanel9.ResumeLayout(false);
            this.flowLayoutPanel9.PerformLayout();
            this.flowLayoutPanel10.ResumeLayout(false);
            this.flowLayoutPanel10.PerformLayout();
            this.flowLayoutPanel11.ResumeLayout(false);
            this.flowLayoutPanel11.PerformLayout();
            this.flowLayoutPanel14.ResumeLayout(false);
            this.flowLayoutPanel14.PerformLayout();
            this.flowLayoutPanel15.ResumeLayout(false);
            this.flowLayoutPanel15.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdDeviceConnection)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

    }
}
