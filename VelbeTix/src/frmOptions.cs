/*
 * Shows and edits the service's log switches and the addresses, ports and detection switches for
 * client, device and virtual-device connections, kept in two PADeviceServiceCommon option objects.
 * The constructor localizes captions from the VelbeTix resources and loads both option files,
 * creating either file from its object's initial values when it is absent, then fills the
 * controls. Every edit handler sets bFieldsChanged and enables Apply, and Load clears both after
 * loading has fired those handlers. Apply validates every address and port, copies the controls
 * into the two objects in zero-padded form and writes both files. Close asks for confirmation only
 * when edits are pending and reports through DialogResult whether any Apply succeeded.
 */
using System;
using System.Windows.Forms;

namespace VelbeTix
{
    public partial class frmOptions : Form
    {
        #region Fields

        /// <summary>
        /// Holds the address, port and detection switch for clients and for virtual devices;
        /// UpdateOptionData fills it from its file and btnApply_Click fills it from the controls
        /// before writing it back.
        /// </summary>
        private PADeviceServiceCommon.CNetworkConnectionProperties _CNetworkConnectionProperties = null;
        /// <summary>
        /// Holds the three log switches and the devices' address and detection switch; it is loaded
        /// and written alongside _CNetworkConnectionProperties.
        /// </summary>
        private PADeviceServiceCommon.CServiceOptions _CServiceOptions = null;
        /// <summary>
        /// True while edits are pending since Load or the last successful Apply; every change
        /// handler sets it, and btnClose_Click asks for confirmation only when it is set.
        /// </summary>
        private bool bFieldsChanged = false;
        /// <summary>
        /// Becomes true after the first Apply whose two file writes both succeed and is never reset
        /// afterwards, so Close returns DialogResult.OK even if later edits are discarded.
        /// </summary>
        private bool bOptionsSaved = false;

        #endregion

        #region Constructor

        public frmOptions()
        {
            // The controls must exist before their captions are localized and before
            // UpdateOptionData assigns their values.
            this.InitializeComponent();

            // Mirrors the layout when the current culture writes right to left, as Arabic or
            // Hebrew do.
            if (System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.IsRightToLeft == true)
            {
                this.RightToLeft = RightToLeft.Yes;
            }

            // Runs before the values are loaded, so a message box raised during loading already
            // carries the localized window title.
            this.UpdateLayoutResource();

            // Both objects are created before UpdateOptionData so it can either read the files
            // into them or write their initial values when no file exists yet.
            this._CNetworkConnectionProperties = new PADeviceServiceCommon.CNetworkConnectionProperties();
            this._CServiceOptions = new PADeviceServiceCommon.CServiceOptions();
            this.UpdateOptionData();

            this.bOptionsSaved = false;
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Runs after the constructor, whose loading set Checked and Text values and so fired the
        /// change handlers that enable Apply; resetting here makes the form open with Apply
        /// disabled and no pending edits.
        /// </summary>
        private void frmOptions_Load(object sender, EventArgs e)
        {
            grpDeviceStatusMonitoring.Visible = false;
            btnApply.Enabled = false;
            this.bFieldsChanged = false;
        }

        private void frmOptions_FormClosed(object sender, FormClosedEventArgs e)
        {

        }



        #region UpdateLayoutResource

        /// <summary>
        /// Replaces designer captions with strings from the VelbeTix.Properties.VelbeTix resources,
        /// looked up by exact control name because IgnoreCase is false. Each group of controls sits
        /// in its own try, so a missing key, where GetObject returns null and ToString throws,
        /// stops only the rest of that group, and those controls keep their designer text.
        /// </summary>
        private void UpdateLayoutResource()
        {
            System.Resources.ResourceManager objResourceManager = new System.Resources.ResourceManager("VelbeTix.Properties.VelbeTix", System.Reflection.Assembly.GetExecutingAssembly());
            objResourceManager.IgnoreCase = false;

            #region Window

            // The form's own Name, frmOptions, is the resource key for the window title.
            try { this.Text = objResourceManager.GetObject(this.Name).ToString(); }
            catch { }

            #endregion

            #region Buttons

            try
            {
                this.btnApply.Text = objResourceManager.GetObject(this.btnApply.Name).ToString();
                this.btnClose.Text = objResourceManager.GetObject(this.btnClose.Name).ToString();
            }
            catch { }

            #endregion

            #region Logs

            try
            {
                this.grpLogs.Text = objResourceManager.GetObject(this.grpLogs.Name).ToString();

                this.chkLogErrors.Text = objResourceManager.GetObject(this.chkLogErrors.Name).ToString();
                this.chkLogWarnings.Text = objResourceManager.GetObject(this.chkLogWarnings.Name).ToString();
                this.chkLogInformation.Text = objResourceManager.GetObject(this.chkLogInformation.Name).ToString();
            }
            catch { }

            #endregion

            #region Device Status Monitoring

            try
            {
                this.grpDeviceStatusMonitoring.Text = objResourceManager.GetObject(this.grpDeviceStatusMonitoring.Name).ToString();
                this.lblDeviceStatusMonitoringPortNumber.Text = objResourceManager.GetObject(this.lblDeviceStatusMonitoringPortNumber.Name).ToString();
            }
            catch { }

            #endregion

            #region Clients Connection

            try
            {
                this.grpClientsConnection.Text = objResourceManager.GetObject(this.grpClientsConnection.Name).ToString();
                this.chkAutomaticIPAddressDetectionClients.Text = objResourceManager.GetObject(this.chkAutomaticIPAddressDetectionClients.Name).ToString();
                // The port labels take their text from the status-monitoring label's key, matching
                // their identical designer caption "LAN Port Number".
                this.lblClientsConnectionPortNumber.Text = objResourceManager.GetObject(this.lblDeviceStatusMonitoringPortNumber.Name).ToString();
                this.lblClientsConnectionIPAddress.Text = objResourceManager.GetObject(this.lblClientsConnectionIPAddress.Name).ToString();
            }
            catch { }

            #endregion

            #region Virtual Devices Connection

            try
            {
                this.grpVirtualDevicesConnection.Text = objResourceManager.GetObject(this.grpVirtualDevicesConnection.Name).ToString();
                // The virtual-devices group reuses the clients' keys for its checkbox, port label
                // and address label, whose designer captions are the same.
                this.chkAutomaticIPAddressDetectionVirtualDevices.Text = objResourceManager.GetObject(this.chkAutomaticIPAddressDetectionClients.Name).ToString();
                this.lblVirtualDevicesConnectionPortNumber.Text = objResourceManager.GetObject(this.lblDeviceStatusMonitoringPortNumber.Name).ToString();
                this.lblVirtualDevicesConnectionIPAddress.Text = objResourceManager.GetObject(this.lblClientsConnectionIPAddress.Name).ToString();
            }
            catch { }

            #endregion

            #region Devices Connection

            try
            {
                this.grpDevicesConnection.Text = objResourceManager.GetObject(this.grpDevicesConnection.Name).ToString();
                // The devices group also takes its checkbox and address label text from the
                // clients' keys.
                this.chkAutomaticIPAddressDetectionDevices.Text = objResourceManager.GetObject(this.chkAutomaticIPAddressDetectionClients.Name).ToString();
                this.lblDeviceStatusMonitoringPortNumber.Text = objResourceManager.GetObject(this.lblDeviceStatusMonitoringPortNumber.Name).ToString();
                this.lblDevicesConnectionIPAddress.Text = objResourceManager.GetObject(this.lblClientsConnectionIPAddress.Name).ToString();
            }
            catch { }

            #endregion
        }

        #endregion

        #region UpdateOptionData

        /// <summary>
        /// For each of the two option files: if it exists it is read into its object, otherwise the
        /// object's initial values are written to create it. A failed read or write shows the
        /// message returned in objResult, but only when that message has text. The object's values
        /// are then copied into the controls either way.
        /// </summary>
        private void UpdateOptionData()
        {

            PADeviceServiceCommon.CServiceCommon objServiceCommon = new PADeviceServiceCommon.CServiceCommon();
            object objResult = null;

            #region Service Options

            // Both files are looked up in the application's startup folder, the same folder
            // btnApply_Click writes to.
            if (objServiceCommon.CheckServiceOptionsFileExist(Application.StartupPath, ref objResult) == true)
            {
                if (objServiceCommon.ReadServiceOptionsFile(Application.StartupPath, this._CServiceOptions, ref objResult) == false)
                {
                    if (objResult.ToString().Trim().Length != 0)
                    {
                        MessageBox.Show(objResult.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            else
            {
                if (objServiceCommon.WriteServiceOptionsFile(Application.StartupPath, this._CServiceOptions, ref objResult) == false)
                {
                    if (objResult.ToString().Trim().Length != 0)
                    {
                        MessageBox.Show(objResult.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }

            // Setting Checked here fires the log handlers and enables Apply; Load undoes that.
            this.chkLogErrors.Checked = this._CServiceOptions.bLogErrors;
            this.chkLogWarnings.Checked = this._CServiceOptions.bLogWarnings;
            this.chkLogInformation.Checked = this._CServiceOptions.bLogInformations;

            // Toggling twice before assigning the stored value guarantees CheckedChanged runs even
            // when the stored value equals the current state, so the address box and list button
            // are enabled or disabled to match it. Example: stored true on a fresh unchecked box
            // gives true, false, then true, and the final handler run disables the manual address.
            this.chkAutomaticIPAddressDetectionDevices.Checked = !this.chkAutomaticIPAddressDetectionDevices.Checked;
            this.chkAutomaticIPAddressDetectionDevices.Checked = !this.chkAutomaticIPAddressDetectionDevices.Checked;
            this.chkAutomaticIPAddressDetectionDevices.Checked = this._CServiceOptions.bAutomaticIPAddressDetection;
            this.mtxDevicesConnectionIPAddress.Text = this._CServiceOptions.sServerIP.Trim();

            #endregion

            #region Network Connection Property

            // Loading this file does not depend on whether the service options above were read or
            // written successfully.
            if (objServiceCommon.CheckNetworkConnectionPropertyFileExist(Application.StartupPath, ref objResult) == true)
            {
                if (objServiceCommon.ReadNetworkConnectionPropertyFile(Application.StartupPath, this._CNetworkConnectionProperties, ref objResult) == false)
                {
                    if (objResult.ToString().Trim().Length != 0)
                    {
                        MessageBox.Show(objResult.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            else
            {
                if (objServiceCommon.WriteNetworkConnectionPropertyFile(Application.StartupPath, this._CNetworkConnectionProperties, ref objResult) == false)
                {
                    if (objResult.ToString().Trim().Length != 0)
                    {
                        MessageBox.Show(objResult.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }

            // The port is shown as plain decimal text, so 8080 appears as "8080" in the five-digit
            // mask.
            this.mtxClientsConnectionPortNumber.Text = this._CNetworkConnectionProperties.usServerPortForClient.ToString().Trim();

            // Same double toggle as for devices, so the client address controls' enabled state
            // follows the loaded switch.
            this.chkAutomaticIPAddressDetectionClients.Checked = !this.chkAutomaticIPAddressDetectionClients.Checked;
            this.chkAutomaticIPAddressDetectionClients.Checked = !this.chkAutomaticIPAddressDetectionClients.Checked;
            this.chkAutomaticIPAddressDetectionClients.Checked = this._CNetworkConnectionProperties.bAutomaticIPAddressDetectionForClient;

            this.mtxClientsConnectionIPAddress.Text = this._CNetworkConnectionProperties.sServerIPForClient.Trim();

            // The virtual-devices group is hidden in the designer, yet its controls are still
            // loaded here and validated and saved by Apply like the visible ones.
            this.mtxVirtualDevicesConnectionPortNumber.Text = this._CNetworkConnectionProperties.usServerPortForVirtualDevice.ToString().Trim();

            // Same double toggle, applied to the virtual-device address box and list button.
            this.chkAutomaticIPAddressDetectionVirtualDevices.Checked = !this.chkAutomaticIPAddressDetectionVirtualDevices.Checked;
            this.chkAutomaticIPAddressDetectionVirtualDevices.Checked = !this.chkAutomaticIPAddressDetectionVirtualDevices.Checked;
            this.chkAutomaticIPAddressDetectionVirtualDevices.Checked = this._CNetworkConnectionProperties.bAutomaticIPAddressDetectionForVirtualDevice;

            this.mtxVirtualDevicesConnectionIPAddress.Text = this._CNetworkConnectionProperties.sServerIPForVirtualDevice.Trim();

            #endregion
        }

        #endregion

        #region btnClose_Click

        /// <summary>
        /// Without pending edits the form closes at once; with pending edits the user must confirm,
        /// and answering No keeps the form open with the edits intact. DialogResult tells the
        /// caller whether the files were written during this session, not whether the current field
        /// values were.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            if (this.bFieldsChanged == true)
            {
                System.Resources.ResourceManager objResourceManager = new System.Resources.ResourceManager("VelbeTix.Properties.VelbeTix", System.Reflection.Assembly.GetExecutingAssembly());
                objResourceManager.IgnoreCase = false;
                // The confirmation text comes from the resource key
                // message_confirm_close_options_window.
                DialogResult objDialogResult = MessageBox.Show(objResourceManager.GetObject("message_confirm_close_options_window").ToString(), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (objDialogResult == DialogResult.Yes)
                {
                    // OK means at least one Apply wrote both files; Cancel means nothing was
                    // written since the form opened.
                    if (this.bOptionsSaved == true)
                        DialogResult = DialogResult.OK;
                    else
                        DialogResult = DialogResult.Cancel;
                    // When the form is shown modally, setting DialogResult already ends the
                    // dialog; Close also ends a form shown without ShowDialog.
                    this.Close();
                }
            }
            else
            {
                if (this.bOptionsSaved == true)
                    DialogResult = DialogResult.OK;
                else
                    DialogResult = DialogResult.Cancel;
                this.Close();
            }
        }

        #endregion

        #region btnApply_Click

        /// <summary>
        /// Validates the fields, and only if all pass copies every control into the two option
        /// objects, rewrites the address boxes in padded form and writes both files. Apply is
        /// disabled and the pending flag cleared only when both writes succeed.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            // One manager serves the error-message keys message_invalid_ip_address and
            // message_invalid_port_number used below.
            System.Resources.ResourceManager objResourceManager = new System.Resources.ResourceManager("VelbeTix.Properties.VelbeTix", System.Reflection.Assembly.GetExecutingAssembly());
            objResourceManager.IgnoreCase = false;

            bool bIsValid = true;

            #region Client Connection

            string sTemp;
            string[] aTemp;

            // Addresses and ports are checked in order: clients, virtual devices, devices. Once
            // one fails the rest are skipped, so at most one message is shown. Manual addresses
            // are checked even when automatic detection is on.
            if (bIsValid == true)
            {
                sTemp = this.mtxClientsConnectionIPAddress.Text.Trim();
                aTemp = sTemp.Split('.');
                foreach (string sTempItem in aTemp)
                {
                    try { byte.Parse(sTempItem); }
                    catch
                    {
                        MessageBox.Show(objResourceManager.GetObject("message_invalid_ip_address").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        bIsValid = false;
                        this.mtxClientsConnectionIPAddress.Focus();
                        break;
                    }
                }
            }

            if (bIsValid == true)
            {
                // ushort.Parse rejects empty text and values above 65535, so "70000" overflows and
                // is reported as an invalid port.
                try { ushort.Parse(this.mtxClientsConnectionPortNumber.Text.Trim()); }
                catch
                {
                    MessageBox.Show(objResourceManager.GetObject("message_invalid_port_number").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    bIsValid = false;
                    this.mtxClientsConnectionPortNumber.Focus();
                }
            }

            #endregion

            #region Virtual Device Connection

            if (bIsValid == true)
            {
                // Same per-part byte check as for the client address.
                sTemp = this.mtxVirtualDevicesConnectionIPAddress.Text.Trim();
                aTemp = sTemp.Split('.');
                foreach (string sTempItem in aTemp)
                {
                    try { byte.Parse(sTempItem); }
                    catch
                    {
                        MessageBox.Show(objResourceManager.GetObject("message_invalid_ip_address").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        bIsValid = false;
                        this.mtxVirtualDevicesConnectionIPAddress.Focus();
                        break;
                    }
                }
            }

            if (bIsValid == true)
            {
                try { ushort.Parse(this.mtxVirtualDevicesConnectionPortNumber.Text.Trim()); }
                catch
                {
                    MessageBox.Show(objResourceManager.GetObject("message_invalid_port_number").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    bIsValid = false;
                    this.mtxVirtualDevicesConnectionPortNumber.Focus();
                }
            }

            #endregion

            #region Device Connection

            // The devices connection has only an address; there is no device port field to check.
            if (bIsValid == true)
            {
                sTemp = this.mtxDevicesConnectionIPAddress.Text.Trim();
                aTemp = sTemp.Split('.');
                foreach (string sTempItem in aTemp)
                {
                    try { byte.Parse(sTempItem); }
                    catch
                    {
                        MessageBox.Show(objResourceManager.GetObject("message_invalid_ip_address").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        bIsValid = false;
                        this.mtxDevicesConnectionIPAddress.Focus();
                        break;
                    }
                }
            }

            #endregion


            // Nothing is stored or written unless all three addresses and both ports parsed.
            if (bIsValid == true)
            {
                // The log switches are copied as they are, with no validation needed.
                this._CServiceOptions.bLogErrors = this.chkLogErrors.Checked;
                this._CServiceOptions.bLogWarnings = this.chkLogWarnings.Checked;
                this._CServiceOptions.bLogInformations = this.chkLogInformation.Checked;

                this._CServiceOptions.bAutomaticIPAddressDetection = this.chkAutomaticIPAddressDetectionDevices.Checked;
                sTemp = this.mtxDevicesConnectionIPAddress.Text.Trim();
                aTemp = sTemp.Split('.');
                this._CServiceOptions.sServerIP = byte.Parse(aTemp[0]).ToString().PadLeft(3, '0') + "." +
                    byte.Parse(aTemp[1]).ToString().PadLeft(3, '0') + "." +
                    byte.Parse(aTemp[2]).ToString().PadLeft(3, '0') + "." +
                    byte.Parse(aTemp[3]).ToString().PadLeft(3, '0');
                // Writing the padded text back fires TextChanged, which sets bFieldsChanged and
                // enables Apply again; the reset at the end of this method must come after all
                // three of these assignments.
                this.mtxDevicesConnectionIPAddress.Text = this._CServiceOptions.sServerIP;

                // The mask allows up to five digits, while a ushort holds 0 to 65535; both ports
                // were checked above.
                this._CNetworkConnectionProperties.usServerPortForClient = ushort.Parse(this.mtxClientsConnectionPortNumber.Text.Trim());

                this._CNetworkConnectionProperties.bAutomaticIPAddressDetectionForClient = this.chkAutomaticIPAddressDetectionClients.Checked;
                sTemp = this.mtxClientsConnectionIPAddress.Text.Trim();
                aTemp = sTemp.Split('.');
                this._CNetworkConnectionProperties.sServerIPForClient = byte.Parse(aTemp[0]).ToString().PadLeft(3, '0') + "." +
                    byte.Parse(aTemp[1]).ToString().PadLeft(3, '0') + "." +
                    byte.Parse(aTemp[2]).ToString().PadLeft(3, '0') + "." +
                    byte.Parse(aTemp[3]).ToString().PadLeft(3, '0');
                this.mtxClientsConnectionIPAddress.Text = this._CNetworkConnectionProperties.sServerIPForClient;

                this._CNetworkConnectionProperties.usServerPortForVirtualDevice = ushort.Parse(this.mtxVirtualDevicesConnectionPortNumber.Text.Trim());

                this._CNetworkConnectionProperties.bAutomaticIPAddressDetectionForVirtualDevice = this.chkAutomaticIPAddressDetectionVirtualDevices.Checked;
                sTemp = this.mtxVirtualDevicesConnectionIPAddress.Text.Trim();
                aTemp = sTemp.Split('.');
                // Same padding for the virtual-device address before it is shown again and stored.
                this._CNetworkConnectionProperties.sServerIPForVirtualDevice = byte.Parse(aTemp[0]).ToString().PadLeft(3, '0') + "." +
                    byte.Parse(aTemp[1]).ToString().PadLeft(3, '0') + "." +
                    byte.Parse(aTemp[2]).ToString().PadLeft(3, '0') + "." +
                    byte.Parse(aTemp[3]).ToString().PadLeft(3, '0');
                this.mtxVirtualDevicesConnectionIPAddress.Text = this._CNetworkConnectionProperties.sServerIPForVirtualDevice;

                PADeviceServiceCommon.CServiceCommon objServiceCommon = new PADeviceServiceCommon.CServiceCommon();
                object objResult = null;

                bool bWritten = true;

                // Both writes are attempted even if the first fails, and each failure shows its
                // own message when the message has text.
                if (objServiceCommon.WriteServiceOptionsFile(Application.StartupPath, this._CServiceOptions, ref objResult) == false)
                {
                    bWritten = false;
                    if (objResult.ToString().Trim().Length != 0)
                    {
                        MessageBox.Show(objResult.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }

                if (objServiceCommon.WriteNetworkConnectionPropertyFile(Application.StartupPath, this._CNetworkConnectionProperties, ref objResult) == false)
                {
                    bWritten = false;
                    if (objResult.ToString().Trim().Length != 0)
                    {
                        MessageBox.Show(objResult.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }

                // After a failed write the edits stay unapplied.
                if (bWritten == false)
                    return;

                // Recording success lets Close return DialogResult.OK; disabling Apply and
                // clearing the pending flag undo the change handlers fired by the rewritten
                // address boxes above.
                this.bOptionsSaved = true;
                this.btnApply.Enabled = false;
                this.bFieldsChanged = false;
            }
        }

        #endregion

        #region btnClientsConnectionIPAddressList_Click

        /// <summary>
        /// Opens the address picker modally; only an OK result replaces the client address, which
        /// fires TextChanged and marks the form changed. The picker is disposed here because a form
        /// shown with ShowDialog is not disposed when it closes.
        /// </summary>
        private void btnClientsConnectionIPAddressList_Click(object sender, EventArgs e)
        {
            frmIPAddressList frm = new frmIPAddressList();
            if (frm.ShowDialog(this) == DialogResult.OK)
            {
                this.mtxClientsConnectionIPAddress.Text = frm.SelectedIPAddress;
            }
            frm.Dispose();
        }

        #endregion

        #region btnDevicesConnectionIPAddressList_Click

        /// <summary>
        /// Same picker flow for the devices address; Cancel leaves the current text untouched.
        /// </summary>
        private void btnDevicesConnectionIPAddressList_Click(object sender, EventArgs e)
        {
            frmIPAddressList frm = new frmIPAddressList();
            if (frm.ShowDialog(this) == DialogResult.OK)
            {
                this.mtxDevicesConnectionIPAddress.Text = frm.SelectedIPAddress;
            }
            frm.Dispose();
        }

        #endregion

        #region btnVirtualDevicesConnectionIPAddressList_Click

        /// <summary>
        /// Same picker flow for the virtual-device address.
        /// </summary>
        private void btnVirtualDevicesConnectionIPAddressList_Click(object sender, EventArgs e)
        {
            frmIPAddressList frm = new frmIPAddressList();
            if (frm.ShowDialog(this) == DialogResult.OK)
            {
                this.mtxVirtualDevicesConnectionIPAddress.Text = frm.SelectedIPAddress;
            }
            frm.Dispose();
        }

        #endregion


        #region chkLogErrors_CheckedChanged

        /// <summary>
        /// Like the other log handlers, it only marks the form changed; the value is read from the
        /// checkbox when Apply runs.
        /// </summary>
        private void chkLogErrors_CheckedChanged(object sender, EventArgs e)
        {
            this.bFieldsChanged = true;
            this.btnApply.Enabled = true;
        }

        #endregion

        #region chkLogWarnings_CheckedChanged

        private void chkLogWarnings_CheckedChanged(object sender, EventArgs e)
        {
            this.bFieldsChanged = true;
            this.btnApply.Enabled = true;
        }

        #endregion

        #region chkLogInformation_CheckedChanged

        private void chkLogInformation_CheckedChanged(object sender, EventArgs e)
        {
            this.bFieldsChanged = true;
            this.btnApply.Enabled = true;
        }

        #endregion



        #region mtxDeviceStatusMonitoringPortNumber_TextChanged

        /// <summary>
        /// The status-monitoring group is hidden in the designer and again in Load, and edits to
        /// its port mark nothing as changed.
        /// </summary>
        private void mtxDeviceStatusMonitoringPortNumber_TextChanged(object sender, EventArgs e)
        {
        }

        #endregion

        #region mtxClientsConnectionPortNumber_TextChanged

        /// <summary>
        /// Marks the form changed on every keystroke; whether the port is in range is checked only
        /// by Apply.
        /// </summary>
        private void mtxClientsConnectionPortNumber_TextChanged(object sender, EventArgs e)
        {
            this.bFieldsChanged = true;
            this.btnApply.Enabled = true;
        }

        #endregion

        #region chkAutomaticIPAddressDetectionClients_CheckedChanged

        /// <summary>
        /// Checking automatic detection disables the manual client address box and its list button,
        /// and unchecking enables them. The address itself is still validated and saved either way.
        /// </summary>
        private void chkAutomaticIPAddressDetectionClients_CheckedChanged(object sender, EventArgs e)
        {
            this.bFieldsChanged = true;
            this.btnApply.Enabled = true;

            this.mtxClientsConnectionIPAddress.Enabled = (this.chkAutomaticIPAddressDetectionClients.Checked == false);
            this.btnClientsConnectionIPAddressList.Enabled = (this.chkAutomaticIPAddressDetectionClients.Checked == false);
        }

        #endregion

        #region mtxClientsConnectionIPAddress_TextChanged

        /// <summary>
        /// Also fires when the picker or Apply rewrites the text, not only when the user types.
        /// </summary>
        private void mtxClientsConnectionIPAddress_TextChanged(object sender, EventArgs e)
        {
            this.bFieldsChanged = true;
            this.btnApply.Enabled = true;
        }

        #endregion


        #region chkAutomaticIPAddressDetectionDevices_CheckedChanged

        /// <summary>
        /// Same enable rule for the devices address box and its list button.
        /// </summary>
        private void chkAutomaticIPAddressDetectionDevices_CheckedChanged(object sender, EventArgs e)
        {
            this.bFieldsChanged = true;
            this.btnApply.Enabled = true;

            this.mtxDevicesConnectionIPAddress.Enabled = (this.chkAutomaticIPAddressDetectionDevices.Checked == false);
            this.btnDevicesConnectionIPAddressList.Enabled = (this.chkAutomaticIPAddressDetectionDevices.Checked == false);
        }

        #endregion

        #region mtxDevicesConnectionIPAddress_TextChanged

        private void mtxDevicesConnectionIPAddress_TextChanged(object sender, EventArgs e)
        {
            this.bFieldsChanged = true;
            this.btnApply.Enabled = true;
        }

        #endregion


        #region chkAutomaticIPAddressDetectionVirtualDevices_CheckedChanged

        /// <summary>
        /// Same enable rule for the virtual-device address box and its list button.
        /// </summary>
        private void chkAutomaticIPAddressDetectionVirtualDevices_CheckedChanged(object sender, EventArgs e)
        {
            this.bFieldsChanged = true;
            this.btnApply.Enabled = true;

            this.mtxVirtualDevicesConnectionIPAddress.Enabled = (this.chkAutomaticIPAddressDetectionVirtualDevices.Checked == false);
            this.btnVirtualDevicesConnectionIPAddressList.Enabled = (this.chkAutomaticIPAddressDetectionVirtualDevices.Checked == false);
        }

        #endregion

        #region mtxVirtualDevicesConnectionIPAddress_TextChanged

        private void mtxVirtualDevicesConnectionIPAddress_TextChanged(object sender, EventArgs e)
        {
            this.bFieldsChanged = true;
            this.btnApply.Enabled = true;
        }

        #endregion

        #region mtxVirtualDevicesConnectionPortNumber_TextChanged

        /// <summary>
        /// Marks the form changed; the range check on this port happens in Apply.
        /// </summary>
        private void mtxVirtualDevicesConnectionPortNumber_TextChanged(object sender, EventArgs e)
        {
            this.bFieldsChanged = true;
            this.btnApply.Enabled = true;
        }

        #endregion

        #endregion
    }
}
