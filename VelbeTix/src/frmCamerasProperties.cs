/*
 * Lets the user list, add, edit and delete camera connection entries kept in a properties file
 * under the application's startup folder, and open a snapshot of a camera from the grid. Every
 * change reads the whole list from the file through CServiceCommon, checks the new values for
 * duplicate names and addresses against it, then writes the whole list back, after which
 * UpdateDataView rebuilds the grid from the file. The form moves between a browse state and an add
 * or edit state with two flags: while a flag is set, Add or Edit acts as Save, Close acts as
 * Cancel, and the other buttons are disabled. Closing in browse state returns OK to the caller if
 * a save or delete ran, else Cancel. A snapshot click starts a thread that hands the work back to
 * the UI thread, which shows capture dialogs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.ServiceProcess;
using System.Threading;
using PADeviceServiceCommon;

namespace VelbeTix
{
    public partial class frmCamerasProperties : Form
    {
        #region Variables

        /// <summary>
        /// Table bound to the grid. UpdateDataViewStructure creates it once and UpdateDataView
        /// clears and refills its rows. The edit, delete and snapshot handlers read grid cells by
        /// these column names as string keys, so renaming a column here breaks them.
        /// </summary>
        private DataTable dtCameraConnection;
        /// <summary>
        /// Set to true after each add, edit or delete reaches its write step, whether or not the
        /// write reports success. btnClose_Click turns it into DialogResult.OK, and leaves Cancel
        /// when it is still false. UpdateDataViewStructure resets it.
        /// </summary>
        private bool bCameraPropertyChanged;
        /// <summary>
        /// True from the first Add click, which opens the fields, until a save completes or Close
        /// cancels. Add disables Edit, and Edit disables Add, so at most one of this flag and
        /// bEditingExistRecord is set at a time. While either flag is set, snapshot clicks are
        /// refused.
        /// </summary>
        private bool bAddingNewRecord;
        /// <summary>
        /// True from the first Edit click, which copies the selected row into the fields, until a
        /// save completes or Close cancels. It holds the same meaning for Edit that
        /// bAddingNewRecord holds for Add.
        /// </summary>
        private bool bEditingExistRecord;

        /// <summary>
        /// Original name of the record being edited, saved when editing starts. The save step finds
        /// the record in the file by this name, ignoring case, and also uses it to let the record
        /// keep its own name.
        /// </summary>
        private string sEditingCameraName = "";
        /// <summary>
        /// Mode of the record as it was before editing. When it is false, the record had no address
        /// of its own, so any matching address in the file counts as a conflict. When it is true,
        /// the record had no server name, so any matching server name counts as a conflict.
        /// </summary>
        private bool bEditingUseIPAddress = true;
        /// <summary>
        /// Server name before editing. It is set only when the edited row is in server-name mode,
        /// and the duplicate check reads it only in that case.
        /// </summary>
        private string sEditingServerName = "";
        /// <summary>
        /// Address before editing, in the padded form stored in the file. It is set only when the
        /// edited row is in IP mode, and the save step splits it into parts so it can tell the
        /// record's own address from another camera's.
        /// </summary>
        private string sEditingIP = "";

        #endregion

        #region Constructor Destructor
        /// <summary>
        /// Builds the controls, mirrors the layout for right-to-left cultures, loads the localized
        /// texts and resets the fields. The grid is not built here; the Load handler builds it.
        /// </summary>
        public frmCamerasProperties()
        {
            InitializeComponent();

            // The form follows the current thread culture. A mirrored form mirrors its child
            // controls, which is why Load sets three address fields back to left-to-right.
            if (System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.IsRightToLeft)
                this.RightToLeft = RightToLeft.Yes;

            // Runs before SetFieldsToDefault, so only the captions change, and the field values
            // are still set last.
            this.UpdateLayoutResource();
            // SetFieldsToDefault also applies the proxy read-only state.
            this.SetFieldsToDefault();
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Builds and fills the grid, then keeps the text that holds addresses and URLs in
        /// left-to-right order.
        /// </summary>
        private void frmCamerasProperties_Load(object sender, EventArgs e)
        {
            // Mono's grid regenerates its columns when its handle is created, so the table is built
            // and bound here, before UpdateDataView fills it.
            this.UpdateDataViewStructure();
            this.UpdateDataView();
            // The URL row, the proxy address and the exception list hold addresses, which read
            // left to right even when the form itself is mirrored.
            flowLayoutPanel9.RightToLeft = RightToLeft.No;
            txtProxyAddress.RightToLeft = RightToLeft.No;
            txtBypassList.RightToLeft = RightToLeft.No;
        }

        private void frmCamerasProperties_FormClosing(object sender, FormClosingEventArgs e)
        {

        }

        private void frmCamerasProperties_FormClosed(object sender, FormClosedEventArgs e)
        {
        }
  
        /// <summary>
        /// Close works as Cancel while adding or editing. It drops the unsaved input, restores the
        /// captions and reloads the grid without closing the form. In browse state it sets the
        /// dialog result and closes.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            // Localized strings come from the "VelbeTix.Properties.VelbeTix" resource set in this
            // assembly, looked up by exact key. The key is often a control's Name, such as
            // "btnAdd", with "_save" or "_cancel" appended for the alternative captions. A missing
            // key makes GetObject return null, and ToString on that null throws.
            System.Resources.ResourceManager xrm = new System.Resources.ResourceManager("VelbeTix.Properties.VelbeTix", System.Reflection.Assembly.GetExecutingAssembly());
            xrm.IgnoreCase = false;

            if (bAddingNewRecord)
            {
                bAddingNewRecord = false;

                btnAdd.Text = xrm.GetObject(btnAdd.Name).ToString();
                btnClose.Text = xrm.GetObject(btnClose.Name).ToString();

                // UpdateDataView recomputes which buttons are enabled and disables the field
                // group. This also re-enables Edit and Delete, which Add had disabled.
                this.UpdateDataView();
                // Clears the abandoned input, so the next Add or Edit starts from defaults.
                this.SetFieldsToDefault();
            }
            else if (bEditingExistRecord)
            {
                bEditingExistRecord = false;

                btnEdit.Text = xrm.GetObject(btnEdit.Name).ToString();
                btnClose.Text = xrm.GetObject(btnClose.Name).ToString();

                this.UpdateDataView();
                this.SetFieldsToDefault();
            }
            else
            {
                // The caller reads DialogResult after the form closes. OK means the file was
                // written during this session, so the caller can reload its own view of the
                // cameras.
                if (this.bCameraPropertyChanged)
                {
                    this.DialogResult = DialogResult.OK;
                }
                else
                {
                    this.DialogResult = DialogResult.Cancel;
                }

                this.Close();                
            }
        }

        /// <summary>
        /// Add works in two steps. The first click enters add mode and opens the fields. The second
        /// click validates the input, checks the file for duplicates, appends the new entry and
        /// writes the list back.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            System.Resources.ResourceManager xrm = new System.Resources.ResourceManager("VelbeTix.Properties.VelbeTix", System.Reflection.Assembly.GetExecutingAssembly());
            xrm.IgnoreCase = false;

            bool bInputDataValid = false;
            // Filled by the port check and reused when the new entry is built, so the port text is
            // parsed once.
            ushort usPortNumber = 0;

            if (!bAddingNewRecord)
            {
                bAddingNewRecord = true;

                btnAdd.Text = xrm.GetObject(btnAdd.Name + "_save").ToString();
                btnClose.Text = xrm.GetObject(btnClose.Name + "_cancel").ToString();

                // Only one of the two edit modes can be active at a time. Delete is also disabled,
                // so the list cannot change under the pending add.
                btnEdit.Enabled = false;
                btnDelete.Enabled = false;
                grpFields.Enabled = true;

                this.SetFieldsToDefault();
            }
            else
            {
                // From here bInputDataValid stays true while every check has passed. Each failed
                // check clears it, shows one message and focuses the field, and the later checks
                // are skipped.
                bInputDataValid = true;

                // The name must contain something other than spaces. The trimmed text is what gets
                // stored and compared later.
                if (txtCameraName.Text.Trim().Length == 0)
                {
                    MessageBox.Show(xrm.GetObject("message_invalid_camera_name").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    bInputDataValid = false;
                    txtCameraName.Focus();
                }

                if (bInputDataValid)
                {
                    try
                    {
                        bInputDataValid = true;
                        // ushort.Parse accepts 0 to 65535. The mask "00000" allows five digits, so
                        // "8080" becomes 8080, while "99999" overflows and an empty field fails to
                        // parse; both show the port message.
                        usPortNumber = ushort.Parse(mtxPortNumber.Text.Trim());
                    }
                    catch
                    {
                        MessageBox.Show(xrm.GetObject("message_invalid_port_number").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        bInputDataValid = false;
                        mtxPortNumber.Focus();
                    }
                }

                if (bInputDataValid)
                {
                    // A server name is required only in server-name mode. In IP mode, any text
                    // left in that field is still stored with the entry.
                    if (optServerName.Checked && txtServerName.Text.Trim().Length == 0)
                    {
                        MessageBox.Show(xrm.GetObject("message_invalid_server_name").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        bInputDataValid = false;
                        txtServerName.Focus();
                    }
                }

                if (bInputDataValid)
                {
                    if (optIPAddress.Checked)
                    {
                        string[] sSubString = null;
                        sSubString = mtxIP.Text.Trim().Split('.');
                        foreach (string s in sSubString)
                        {
                            try
                            {
                                byte.Parse(s);
                            }
                            catch
                            {
                                MessageBox.Show(xrm.GetObject("message_invalid_ip_address").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                bInputDataValid = false;
                                mtxIP.Focus();
                                break;
                            }
                        }
                    }
                }

                if (bInputDataValid)
                {
                    if (chkUseProxy.Checked && txtProxyAddress.Text.Trim().Length == 0)
                    {
                        MessageBox.Show(xrm.GetObject("message_invalid_proxy_address").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        bInputDataValid = false;
                        txtProxyAddress.Focus();
                    }                    
                }

                if (bInputDataValid)
                {
                    // The list is read fresh from the file, so the duplicate checks see what the
                    // file holds now, not the rows shown in the grid.
                    CARRAYLIST commonArrayList = new CARRAYLIST();
                    CServiceCommon serviceCommon = new CServiceCommon();
                    object thrownException = null;
                    // When the file check fails without error text, no list is read and the scan
                    // is skipped. The new entry is then written as the only item of the list.
                    if (serviceCommon.CheckCamerasPropertiesFileExist(Application.StartupPath, ref thrownException))
                    {
                        // After a failed read nothing is saved, so the file keeps the entries it
                        // holds. The error text is shown only when it is not blank.
                        if (!serviceCommon.ReadCamerasPropertiesFile(Application.StartupPath, commonArrayList, ref thrownException))
                        {
                            if (thrownException.ToString().Trim().Length != 0)
                                MessageBox.Show(thrownException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }

                        btnAdd.Enabled = false;
                        for (int i = 0; i < commonArrayList.Count; i++)
                        {
                            CCamerasProperties tmpCamerasProperties = (CCamerasProperties)commonArrayList[i];

                            // Names are compared ignoring case, and only the typed text is
                            // trimmed. For example, a stored "Gate" and a typed " gate " are
                            // reported as a duplicate.
                            if (tmpCamerasProperties.sCameraName.ToLower().Equals(txtCameraName.Text.Trim().ToLower()))
                            {
                                MessageBox.Show(xrm.GetObject("message_camera_name_already_exist").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                bInputDataValid = false;
                                txtCameraName.Focus();
                                break;
                            }

                            if (bInputDataValid)
                            {
                                // Addresses are compared only when both the stored entry and the
                                // new input use IP mode. An entry in server-name mode never blocks
                                // an address.
                                if (tmpCamerasProperties.bUseIPAddress && optIPAddress.Checked)
                                {
                                    string[] sStoredIPParts = null, sNewIPParts = null;
                                    bool bInvalidIP = false;

                                    // The new address is split and checked again for each stored
                                    // entry, using the same byte test as the validation above.
                                    sStoredIPParts = tmpCamerasProperties.sIP.Trim().Split('.');
                                    sNewIPParts = mtxIP.Text.Trim().Split('.');
                                    bInvalidIP = false;
                                    foreach (string s in sNewIPParts)
                                    {
                                        try
                                        {
                                            byte.Parse(s);
                                        }
                                        catch
                                        {
                                            bInvalidIP = true;
                                            break;
                                        }
                                    }
                                    if (bInvalidIP)
                                    {
                                        MessageBox.Show(xrm.GetObject("message_invalid_ip_address").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        bInputDataValid = false;
                                        mtxIP.Focus();
                                        break;
                                    }

                                    if (sStoredIPParts.Length == 4 && sNewIPParts.Length == 4)
                                    {
                                        if (sStoredIPParts[0].PadLeft(3, '0').Equals(sNewIPParts[0].PadLeft(3, '0')) &&
                                            sStoredIPParts[1].PadLeft(3, '0').Equals(sNewIPParts[1].PadLeft(3, '0')) &&
                                            sStoredIPParts[2].PadLeft(3, '0').Equals(sNewIPParts[2].PadLeft(3, '0')) &&
                                            sStoredIPParts[3].PadLeft(3, '0').Equals(sNewIPParts[3].PadLeft(3, '0')))
                                        {
                                            MessageBox.Show(xrm.GetObject("message_ip_address_already_exist").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            bInputDataValid = false;
                                            mtxIP.Focus();
                                            break;
                                        }
                                    }
                                }

                                // Server names are compared, ignoring case, only when both the
                                // stored entry and the new input use server-name mode.
                                if (!tmpCamerasProperties.bUseIPAddress && !optIPAddress.Checked)
                                {
                                    if (tmpCamerasProperties.sServerName.ToLower().Equals(txtServerName.Text.Trim().ToLower()))
                                    {
                                        MessageBox.Show(xrm.GetObject("message_server_name_already_exist").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        bInputDataValid = false;
                                        txtServerName.Focus();
                                        break;
                                    }
                                }
                            }

                            // DoEvents lets pending window messages, including clicks on this
                            // form, run between iterations of the scan. Save is disabled meanwhile,
                            // so a second click cannot start another save.
                            Application.DoEvents();
                        }
                        // Save is enabled again after the scan, including when the scan stopped
                        // early on a duplicate.
                        btnAdd.Enabled = true;
                    }
                    else if (thrownException.ToString().Trim().Length != 0)
                    {
                        MessageBox.Show(thrownException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // False here means a duplicate was found. The message and focus were already
                    // shown, and the form stays in add mode so the user can correct the input.
                    if (bInputDataValid)
                    {
                        CCamerasProperties camerasPropertiesData = new CCamerasProperties();

                        camerasPropertiesData.sCameraName = txtCameraName.Text.Trim();

                        // The mode flag decides which of server name and address is used. The
                        // server name text is stored in both modes, but the address only in IP
                        // mode.
                        camerasPropertiesData.bUseIPAddress = optIPAddress.Checked;
                        camerasPropertiesData.sServerName = txtServerName.Text.Trim();
                        if (optIPAddress.Checked)
                        {
                            string[] sIPParts = mtxIP.Text.Trim().Split('.');
                            camerasPropertiesData.sIP = byte.Parse(sIPParts[0]).ToString().PadLeft(3, '0') + "." + byte.Parse(sIPParts[1]).ToString().PadLeft(3, '0') + "." + byte.Parse(sIPParts[2]).ToString().PadLeft(3, '0') + "." + byte.Parse(sIPParts[3]).ToString().PadLeft(3, '0');
                        }
                        else
                        {
                            camerasPropertiesData.sIP = "";
                        }
                        camerasPropertiesData.usPortNumber = usPortNumber;
                        camerasPropertiesData.sDomain = txtDomain.Text.Trim();
                        camerasPropertiesData.sUserName = txtUserName.Text.Trim();
                        camerasPropertiesData.sPassword = txtPassword.Text.Trim();
                        camerasPropertiesData.sChannel = txtChannel.Text.Trim();
                        camerasPropertiesData.sResolution = txtResolution.Text.Trim();
                        camerasPropertiesData.sQuality = txtQuality.Text.Trim();
                        camerasPropertiesData.sURL = txtURL.Text.Trim();                            
                        camerasPropertiesData.bUseProxy = chkUseProxy.Checked;
                        camerasPropertiesData.bBypassOnLocal = chkBypassOnLocal.Checked;
                        camerasPropertiesData.sProxyAddress = txtProxyAddress.Text.Trim();
                        camerasPropertiesData.sBypassList = txtBypassList.Text.Trim();                            

                        // The whole list, old entries plus the new one, is handed to the write,
                        // which replaces the file's contents with it.
                        commonArrayList.Add(camerasPropertiesData);

                        // A failed write shows its error text. The form still leaves add mode and
                        // reloads from the file, so the grid shows what the file actually holds.
                        if (!serviceCommon.WriteCamerasPropertiesFile(Application.StartupPath, commonArrayList, ref thrownException))
                        {
                            if (thrownException.ToString().Trim().Length != 0)
                                MessageBox.Show(thrownException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }

                        bCameraPropertyChanged = true;

                        bAddingNewRecord = false;

                        btnAdd.Text = xrm.GetObject(btnAdd.Name).ToString();
                        btnClose.Text = xrm.GetObject(btnClose.Name).ToString();
                                                    
                            
                        // UpdateDataView runs before SetFieldsToDefault, so the grid and button
                        // states are current before the fields are cleared.
                        this.UpdateDataView();
                        this.SetFieldsToDefault();
                    }
                }
            }
        }
      

        /// <summary>
        /// Edit works in two steps. The first click copies exactly one selected row into the fields
        /// and saves its original name, mode and server name or address. The second click validates
        /// like Add, finds the original entry in the file by its original name and replaces it with
        /// an entry built from the fields.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            System.Resources.ResourceManager xrm = new System.Resources.ResourceManager("VelbeTix.Properties.VelbeTix", System.Reflection.Assembly.GetExecutingAssembly());
            xrm.IgnoreCase = false;

            bool bInputDataValid = false;
            ushort usPortNumber = 0;

            if (!bEditingExistRecord)
            {
                bInputDataValid = true;

                DataGridViewSelectedRowCollection selectedRows = grdCameraProperty.SelectedRows;
                // Exactly one selected row is required. No selection also shows this message, even
                // though its key refers to more than one.
                if (selectedRows.Count != 1)
                {
                    MessageBox.Show(xrm.GetObject("message_more_camera_property_selected").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    bInputDataValid = false;
                    return;
                }

                // Values come from the bound table columns, including the hidden UseIPAddress,
                // ServerName, IP and Password columns, which still hold data.
                txtCameraName.Text = selectedRows[0].Cells["CameraName"].Value.ToString().Trim();
                sEditingCameraName = selectedRows[0].Cells["CameraName"].Value.ToString().Trim();
                // The cast needs a bool cell. UpdateDataView always fills this column with one.
                bEditingUseIPAddress = (bool)selectedRows[0].Cells["UseIPAddress"].Value;
                // Only the active mode's field and its original value are loaded. The other field
                // keeps the default set by SetFieldsToDefault, and the other saved original keeps
                // whatever it held before.
                if (bEditingUseIPAddress)
                {
                    // Changing a radio button raises CheckedChanged, which makes the inactive
                    // address field read-only.
                    optIPAddress.Checked = true;
                    mtxIP.Text = selectedRows[0].Cells["IP"].Value.ToString().Trim();
                    sEditingIP = selectedRows[0].Cells["IP"].Value.ToString().Trim();
                }
                else
                {
                    optServerName.Checked = true;
                    txtServerName.Text = selectedRows[0].Cells["ServerName"].Value.ToString().Trim();
                    sEditingServerName = selectedRows[0].Cells["ServerName"].Value.ToString().Trim();
                }
                mtxPortNumber.Text = selectedRows[0].Cells["PortNumber"].Value.ToString().Trim();
                txtDomain.Text = selectedRows[0].Cells["Domain"].Value.ToString().Trim();
                txtUserName.Text = selectedRows[0].Cells["UserName"].Value.ToString().Trim();
                txtPassword.Text = selectedRows[0].Cells["Password"].Value.ToString().Trim();
                txtChannel.Text = selectedRows[0].Cells["Channel"].Value.ToString().Trim();
                txtResolution.Text = selectedRows[0].Cells["Resolution"].Value.ToString().Trim();
                txtQuality.Text = selectedRows[0].Cells["Quality"].Value.ToString().Trim();
                txtURL.Text = selectedRows[0].Cells["URL"].Value.ToString().Trim();                
                // Setting the proxy box raises CheckedChanged when its value changes, which
                // updates the read-only state of the proxy fields to match.
                chkUseProxy.Checked = (bool)selectedRows[0].Cells["UseProxy"].Value;
                chkBypassOnLocal.Checked = (bool)selectedRows[0].Cells["BypassOnLocal"].Value;
                txtProxyAddress.Text = selectedRows[0].Cells["ProxyAddress"].Value.ToString().Trim();
                txtBypassList.Text = selectedRows[0].Cells["BypassList"].Value.ToString().Trim();    

                bEditingExistRecord = true;

                btnEdit.Text = xrm.GetObject(btnEdit.Name + "_save").ToString();
                btnClose.Text = xrm.GetObject(btnClose.Name + "_cancel").ToString();                

                // Add and Delete stay off until the edit is saved or cancelled, so the list cannot
                // change under the pending edit.
                btnAdd.Enabled = false;
                btnDelete.Enabled = false;
                grpFields.Enabled = true;
            }
            else
            {
                // The checks run in the same order, with the same messages, as in btnAdd_Click.
                // The first failure shows its message, focuses its field and skips the remaining
                // checks.
                bInputDataValid = true;

                if (txtCameraName.Text.Trim().Length == 0)
                {
                    MessageBox.Show(xrm.GetObject("message_invalid_camera_name").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    bInputDataValid = false;
                    txtCameraName.Focus();
                }

                if (bInputDataValid)
                {
                    try
                    {
                        bInputDataValid = true;
                        usPortNumber = ushort.Parse(mtxPortNumber.Text.Trim());
                    }
                    catch
                    {
                        MessageBox.Show(xrm.GetObject("message_invalid_port_number").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        bInputDataValid = false;
                        mtxPortNumber.Focus();
                    }
                }
                if (bInputDataValid)
                {
                    if (optServerName.Checked && txtServerName.Text.Trim().Length == 0)
                    {
                        MessageBox.Show(xrm.GetObject("message_invalid_server_name").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        bInputDataValid = false;
                        txtServerName.Focus();
                    }
                }

                if (bInputDataValid)
                {
                    if (optIPAddress.Checked)
                    {
                        string[] sSubString = null;
                        sSubString = mtxIP.Text.Trim().Split('.');
                        foreach (string s in sSubString)
                        {
                            try
                            {
                                byte.Parse(s);
                            }
                            catch
                            {
                                MessageBox.Show(xrm.GetObject("message_invalid_ip_address").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                bInputDataValid = false;
                                mtxIP.Focus();
                                break;
                            }
                        }
                    }
                }

                if (bInputDataValid)
                {
                    if (chkUseProxy.Checked && txtProxyAddress.Text.Trim().Length == 0)
                    {
                        MessageBox.Show(xrm.GetObject("message_invalid_proxy_address").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        bInputDataValid = false;
                        txtProxyAddress.Focus();
                    }
                }

                if (bInputDataValid)
                {
                    // Holds the file entry that will be replaced. It stays null if no entry has
                    // the original name, and then nothing is written and the form stays in edit
                    // mode.
                    CCamerasProperties existingCamerasPropertiesData = null;
                    CARRAYLIST commonArrayList = new CARRAYLIST();
                    CServiceCommon serviceCommon = new CServiceCommon();
                    object thrownException = null;
                    if (serviceCommon.CheckCamerasPropertiesFileExist(Application.StartupPath, ref thrownException))
                    {
                        if (!serviceCommon.ReadCamerasPropertiesFile(Application.StartupPath, commonArrayList, ref thrownException))
                        {
                            if (thrownException.ToString().Trim().Length != 0)
                                MessageBox.Show(thrownException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }

                        for (int i = 0; i < commonArrayList.Count; i++)
                        {
                            CCamerasProperties tmpCamerasProperties = (CCamerasProperties)commonArrayList[i];

                            // The first entry whose name matches the original, ignoring case, is
                            // taken as the record being edited.
                            if (tmpCamerasProperties.sCameraName.ToLower().Equals(sEditingCameraName.ToLower()))
                            {
                                if (existingCamerasPropertiesData == null)
                                    existingCamerasPropertiesData = tmpCamerasProperties;
                            }

                            // A new name that matches another entry is a conflict. A name that
                            // matches the record's own stored name is not. For example, renaming
                            // "Gate" to "GATE" matches the stored "Gate", which also equals the
                            // original, so no message is shown.
                            if (tmpCamerasProperties.sCameraName.ToLower().Equals(txtCameraName.Text.Trim().ToLower()))
                            {
                                if (!tmpCamerasProperties.sCameraName.ToLower().Equals(sEditingCameraName.ToLower()))
                                {
                                    MessageBox.Show(xrm.GetObject("message_camera_name_already_exist").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    bInputDataValid = false;
                                    txtCameraName.Focus();
                                    break;
                                }
                            }

                            if (bInputDataValid)
                            {
                                // Server names are compared only when the stored entry and the
                                // chosen mode use server-name mode. An equal name, ignoring case,
                                // is reported unless the record already had that server name.
                                if (!tmpCamerasProperties.bUseIPAddress && !optIPAddress.Checked)
                                {
                                    if (tmpCamerasProperties.sServerName.ToLower().Equals(txtServerName.Text.Trim().ToLower()))
                                    {
                                        // For example, if the record was in IP mode and is
                                        // switched to server-name mode as "cam1" while another
                                        // entry already uses "cam1", the first condition reports
                                        // the conflict.
                                        if (bEditingUseIPAddress || !tmpCamerasProperties.sServerName.ToLower().Equals(sEditingServerName.ToLower()))
                                        {
                                            MessageBox.Show(xrm.GetObject("message_server_name_already_exist").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            bInputDataValid = false;
                                            txtServerName.Focus();
                                            break;
                                        }
                                    }
                                }
                            }

                            if (bInputDataValid)
                            {
                                // Addresses are compared only when the stored entry and the chosen
                                // mode use an IP address.
                                if (tmpCamerasProperties.bUseIPAddress && optIPAddress.Checked)
                                {
                                    string[] sEditingIPParts = null, sStoredIPParts = null, sNewIPParts = null;

                                    // The original address is split so its parts can be padded and
                                    // compared with each stored entry, which tells the record's
                                    // own address apart from another camera's.
                                    sEditingIPParts = sEditingIP.Trim().Split('.');
                                    sStoredIPParts = tmpCamerasProperties.sIP.Trim().Split('.');
                                    sNewIPParts = mtxIP.Text.Trim().Split('.');
                                    bool bInvalidIP = false;
                                    foreach (string s in sNewIPParts)
                                    {
                                        try
                                        {
                                            // The new address is checked again here. A bad part
                                            // stops the scan with the same message the validation
                                            // uses.
                                            byte.Parse(s);
                                        }
                                        catch
                                        {
                                            bInvalidIP = true;
                                            break;
                                        }
                                    }
                                    if (bInvalidIP)
                                    {
                                        MessageBox.Show(xrm.GetObject("message_invalid_ip_address").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        bInputDataValid = false;
                                        mtxIP.Focus();
                                        break;
                                    }

                                    if (sStoredIPParts.Length == 4 && sNewIPParts.Length == 4)
                                    {
                                        if (sStoredIPParts[0].PadLeft(3, '0').Equals(sNewIPParts[0].PadLeft(3, '0')) &&
                                            sStoredIPParts[1].PadLeft(3, '0').Equals(sNewIPParts[1].PadLeft(3, '0')) &&
                                            sStoredIPParts[2].PadLeft(3, '0').Equals(sNewIPParts[2].PadLeft(3, '0')) &&
                                            sStoredIPParts[3].PadLeft(3, '0').Equals(sNewIPParts[3].PadLeft(3, '0')))
                                        {
                                            // A matching address is reported unless the record
                                            // used an IP address and this was its address before
                                            // editing, so keeping the record's own address is not
                                            // a conflict.
                                            if (!bEditingUseIPAddress || sEditingIPParts.Length == 4)
                                            {
                                                if (!bEditingUseIPAddress || !sStoredIPParts[0].PadLeft(3, '0').Equals(sEditingIPParts[0].PadLeft(3, '0')) ||
                                                    !sStoredIPParts[1].PadLeft(3, '0').Equals(sEditingIPParts[1].PadLeft(3, '0')) ||
                                                    !sStoredIPParts[2].PadLeft(3, '0').Equals(sEditingIPParts[2].PadLeft(3, '0')) ||
                                                    !sStoredIPParts[3].PadLeft(3, '0').Equals(sEditingIPParts[3].PadLeft(3, '0')))
                                                {
                                                    MessageBox.Show(xrm.GetObject("message_ip_address_already_exist").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                    bInputDataValid = false;
                                                    mtxIP.Focus();
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            
                            // Lets pending window messages run between entries, as in
                            // btnAdd_Click. Edit's Save button stays enabled during this scan.
                            Application.DoEvents();
                        }
                    }
                    else if (thrownException.ToString().Trim().Length != 0)
                    {
                        MessageBox.Show(thrownException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // A save needs both valid input and the original entry found in the file.
                    // Otherwise the form stays in edit mode with the input kept.
                    if (bInputDataValid && (existingCamerasPropertiesData != null))
                    {
                        CCamerasProperties camerasPropertiesData = new CCamerasProperties();

                        camerasPropertiesData.sCameraName = txtCameraName.Text.Trim();

                        camerasPropertiesData.bUseIPAddress = optIPAddress.Checked;
                        camerasPropertiesData.sServerName = txtServerName.Text.Trim();
                        if (optIPAddress.Checked)
                        {
                            string[] sIPParts = mtxIP.Text.Trim().Split('.');
                            // Stored in the same three-digit padded form as in btnAdd_Click, so
                            // later comparisons line up.
                            camerasPropertiesData.sIP = byte.Parse(sIPParts[0]).ToString().PadLeft(3, '0') + "." + byte.Parse(sIPParts[1]).ToString().PadLeft(3, '0') + "." + byte.Parse(sIPParts[2]).ToString().PadLeft(3, '0') + "." + byte.Parse(sIPParts[3]).ToString().PadLeft(3, '0');
                        }
                        else
                        {
                            camerasPropertiesData.sIP = "";
                        }
                        camerasPropertiesData.usPortNumber = usPortNumber;
                        camerasPropertiesData.sDomain = txtDomain.Text.Trim();
                        camerasPropertiesData.sUserName = txtUserName.Text.Trim();
                        camerasPropertiesData.sPassword = txtPassword.Text.Trim();
                        camerasPropertiesData.sChannel = txtChannel.Text.Trim();
                        camerasPropertiesData.sResolution = txtResolution.Text.Trim();
                        camerasPropertiesData.sQuality = txtQuality.Text.Trim();
                        camerasPropertiesData.sURL = txtURL.Text.Trim();                        
                        camerasPropertiesData.bUseProxy = chkUseProxy.Checked;
                        camerasPropertiesData.bBypassOnLocal = chkBypassOnLocal.Checked;
                        camerasPropertiesData.sProxyAddress = txtProxyAddress.Text.Trim();
                        camerasPropertiesData.sBypassList = txtBypassList.Text.Trim();    

                        // The old entry is taken out and the new one added, so the written list
                        // holds the edited camera once.
                        commonArrayList.Remove(existingCamerasPropertiesData);
                        commonArrayList.Add(camerasPropertiesData);

                        // As with Add, a failed write shows its error text, but the form still
                        // leaves edit mode and reloads the grid from the file.
                        if (!serviceCommon.WriteCamerasPropertiesFile(Application.StartupPath, commonArrayList, ref thrownException))
                        {
                            if (thrownException.ToString().Trim().Length != 0)
                                MessageBox.Show(thrownException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }

                        bCameraPropertyChanged = true;

                        bEditingExistRecord = false;

                        btnEdit.Text = xrm.GetObject(btnEdit.Name).ToString();
                        btnClose.Text = xrm.GetObject(btnClose.Name).ToString();

                        this.UpdateDataView();
                        this.SetFieldsToDefault();
                    }
                }
            }
        }
                

        /// <summary>
        /// Deletes every selected row after a yes/no confirmation. It reads the file, removes the
        /// matching entry for each row and writes the rest back in one write.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            System.Resources.ResourceManager xrm = new System.Resources.ResourceManager("VelbeTix.Properties.VelbeTix", System.Reflection.Assembly.GetExecutingAssembly());
            xrm.IgnoreCase = false;

            bool bAskForDelete = true;

            DataGridViewSelectedRowCollection selectedRows = grdCameraProperty.SelectedRows;
            // With no row selected, only the warning is shown and the file is not touched.
            if (selectedRows.Count <= 0)
            {
                MessageBox.Show(xrm.GetObject("message_no_camera_property_selected").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                bAskForDelete = false;
            }
            else
            {
                // Any answer other than Yes, including closing the box, cancels the delete.
                DialogResult result = MessageBox.Show(xrm.GetObject("message_confirm_camera_property_deletion").ToString(), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result != DialogResult.Yes)
                    bAskForDelete = false;
            }

            if (bAskForDelete)
            {
                CARRAYLIST commonArrayList = new CARRAYLIST();
                CServiceCommon serviceCommon = new CServiceCommon();
                object thrownException = null;
                // If the file check fails without error text, the list stays empty. The loop then
                // removes nothing, and the empty list is still written.
                if (serviceCommon.CheckCamerasPropertiesFileExist(Application.StartupPath, ref thrownException))
                {
                    if (!serviceCommon.ReadCamerasPropertiesFile(Application.StartupPath, commonArrayList, ref thrownException))
                    {
                        if (thrownException.ToString().Trim().Length != 0)
                            MessageBox.Show(thrownException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                else if (thrownException.ToString().Trim().Length != 0)
                {
                    MessageBox.Show(thrownException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                foreach (DataGridViewRow row in selectedRows)
                {
                    CCamerasProperties existingCamerasPropertiesData = null;
                    for (int i = 0; i < commonArrayList.Count; i++)                    
                    {
                        CCamerasProperties tmpCamerasProperties = (CCamerasProperties)commonArrayList[i];

                        // Here names are compared exactly, with case, unlike the case-insensitive
                        // checks in Add and Edit. The entry's mode must also equal the row's
                        // UseIPAddress value before it counts as a match.
                        if (tmpCamerasProperties.sCameraName.Equals(row.Cells["CameraName"].Value.ToString().Trim()))
                        {
                            if (tmpCamerasProperties.bUseIPAddress == (bool)row.Cells["UseIPAddress"].Value)
                            {
                                existingCamerasPropertiesData = tmpCamerasProperties;
                                break;
                            }
                        }

                        Application.DoEvents();
                    }

                    // A row with no matching entry in the file is skipped, and the other selected
                    // rows are still handled.
                    if (existingCamerasPropertiesData != null)
                        commonArrayList.Remove(existingCamerasPropertiesData);

                    Application.DoEvents();
                }

                if (!serviceCommon.WriteCamerasPropertiesFile(Application.StartupPath, commonArrayList, ref thrownException))
                {
                    if (thrownException.ToString().Trim().Length != 0)
                        MessageBox.Show(thrownException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                // The flag is set after the write step even if the write reported an error, so
                // Close will return OK.
                bCameraPropertyChanged = true;

                this.UpdateDataView();
                this.SetFieldsToDefault();
            }
        }
        
        /// <summary>
        /// Both radio handlers set the same state, because each change fires on the button that
        /// lost the check as well as the one that gained it. For example, with IP checked, the
        /// server name field becomes read-only and the address field stays editable.
        /// </summary>
        private void optServerName_CheckedChanged(object sender, EventArgs e)
        {
            txtServerName.ReadOnly = optIPAddress.Checked;
            mtxIP.ReadOnly = optServerName.Checked;            
        }

        private void optIPAddress_CheckedChanged(object sender, EventArgs e)
        {
            txtServerName.ReadOnly = optIPAddress.Checked;
            mtxIP.ReadOnly = optServerName.Checked;
        }

        /// <summary>
        /// The proxy address and exception list become read-only, and the bypass box is disabled,
        /// whenever the proxy is not used. Their values are kept and still saved.
        /// </summary>
        private void chkUseProxy_CheckedChanged(object sender, EventArgs e)
        {
            txtProxyAddress.ReadOnly = !chkUseProxy.Checked;
            chkBypassOnLocal.Enabled = chkUseProxy.Checked;
            txtBypassList.ReadOnly = !chkUseProxy.Checked;            
        }

        /// <summary>
        /// Responds only to clicks in the snapshot column. It uses the camera name from the clicked
        /// row to find the full entry in the file and opens the capture for it.
        /// </summary>
        private void grdCameraProperty_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // The lookup by "CaptureImage" depends on the image column that
            // UpdateDataViewStructure inserts with that Name.
            if (e.ColumnIndex == grdCameraProperty.Columns["CaptureImage"].Index) // Capture camera image Cell
            {
                string sCameraName = grdCameraProperty.Rows[e.RowIndex].Cells["CameraName"].Value.ToString().Trim();
                CARRAYLIST commonArrayList = new CARRAYLIST();
                CServiceCommon serviceCommon = new CServiceCommon();
                object thrownException = null;
                if (serviceCommon.CheckCamerasPropertiesFileExist(Application.StartupPath, ref thrownException))
                {
                    // If the read fails without error text, nothing is shown and no capture
                    // starts.
                    if (!serviceCommon.ReadCamerasPropertiesFile(Application.StartupPath, commonArrayList, ref thrownException))
                    {
                        if (thrownException.ToString().Trim().Length != 0)
                        {
                            MessageBox.Show(thrownException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < commonArrayList.Count; i++)
                        {
                            CCamerasProperties tmpCamerasProperties = (CCamerasProperties)commonArrayList[i];

                            // The first entry whose name equals the row's name exactly, with case,
                            // is captured. If none matches, the click does nothing.
                            if (tmpCamerasProperties.sCameraName.Equals(sCameraName))
                            {
                                // Snapshots are refused while adding or editing.
                                if (bAddingNewRecord || bEditingExistRecord)
                                {
                                    System.Resources.ResourceManager xrm = new System.Resources.ResourceManager("VelbeTix.Properties.VelbeTix", System.Reflection.Assembly.GetExecutingAssembly());
                                    xrm.IgnoreCase = false;
                                    MessageBox.Show(xrm.GetObject("message_snapshot_not_permitted").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);                                
                                    return;
                                }
                                else
                                {
                                    // The new thread only passes the entry to CaptureImage, which
                                    // at once hands itself back to the UI thread with BeginInvoke.
                                    // The capture dialogs therefore open on the UI thread after
                                    // this handler returns.
                                    Thread thrd = new Thread(new ParameterizedThreadStart(CaptureImage));                                
                                    thrd.Start(tmpCamerasProperties);
                                    return;
                                }
                            }
                        }
                    }
                }
                else if (thrownException.ToString().Trim().Length != 0)
                {
                    MessageBox.Show(thrownException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        #endregion

        #region Common Functions
        /// <summary>
        /// Sets captions from resources in four separate try blocks. A missing key or other error
        /// stops only the rest of its own block, so those controls keep their designer text while
        /// the other blocks still apply.
        /// </summary>
        private void UpdateLayoutResource()
        {
            System.Resources.ResourceManager xrm = new System.Resources.ResourceManager("VelbeTix.Properties.VelbeTix", System.Reflection.Assembly.GetExecutingAssembly());
            xrm.IgnoreCase = false;

            try
            {
                this.Text = xrm.GetObject(this.Name).ToString();
            }
            catch
            {
            }

            try
            {
                btnAdd.Text = xrm.GetObject(btnAdd.Name).ToString();
                btnEdit.Text = xrm.GetObject(btnEdit.Name).ToString();
                btnDelete.Text = xrm.GetObject(btnDelete.Name).ToString();
                btnClose.Text = xrm.GetObject(btnClose.Name).ToString();
            }
            catch
            {
            }

            try
            {
                lblCameraName.Text = xrm.GetObject(lblCameraName.Name).ToString();
                // The placeholder suffixes, such as " <ServerName>", are added after the localized
                // caption, so the labels end the same way as the designer texts.
                optServerName.Text = xrm.GetObject(optServerName.Name).ToString() + " <ServerName>";
                optIPAddress.Text = xrm.GetObject(optIPAddress.Name).ToString() + " <IP>";
                lblPortNumber.Text = xrm.GetObject(lblPortNumber.Name).ToString() + " <Port>";
                lblDomain.Text = xrm.GetObject(lblDomain.Name).ToString() + " <Domain>";
                lblUserName.Text = xrm.GetObject(lblUserName.Name).ToString() + " <UserName>";
                lblPassword.Text = xrm.GetObject(lblPassword.Name).ToString() + " <Password>";
                lblChannel.Text = xrm.GetObject(lblChannel.Name).ToString() + " <Channel>";
                lblResolution.Text = xrm.GetObject(lblResolution.Name).ToString() + " <Resolution>";
                lblQuality.Text = xrm.GetObject(lblQuality.Name).ToString() + " <Quality>";
                lblURL.Text = xrm.GetObject(lblURL.Name).ToString();                
                chkUseProxy.Text = xrm.GetObject(chkUseProxy.Name).ToString();
                chkBypassOnLocal.Text = xrm.GetObject(chkBypassOnLocal.Name).ToString();
                lblBypassList.Text = xrm.GetObject(lblBypassList.Name).ToString();               
            }
            catch
            {
            }

            try
            {
                // One ToolTip serves both the exception label and its text box.
                ToolTip tip = new ToolTip();
                tip.SetToolTip(lblBypassList, xrm.GetObject("tltBypassList").ToString());
                tip.SetToolTip(txtBypassList, xrm.GetObject("tltBypassList").ToString());    
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds the 18-column table, binds it to the grid, replaces the generated snapshot column
        /// with an image column, hides four columns and sets the localized headers and widths. It
        /// must run before UpdateDataView, which fills this table.
        /// </summary>
        private void UpdateDataViewStructure()
        {
            dtCameraConnection = new DataTable("CameraPropertyTable");
            DataColumn dcCameraName = new DataColumn("CameraName", typeof(string));
            DataColumn dcCaptureImage = new DataColumn("CaptureImage", typeof(Image));
            // The ServerNameIPAddress column shows whichever of the server name or the address the
            // entry uses. The separate ServerName and IP columns hold both values for editing and
            // stay hidden.
            DataColumn dcUseIPAddress = new DataColumn("UseIPAddress", typeof(bool));            
            DataColumn dcServerNameIPAddress = new DataColumn("ServerNameIPAddress", typeof(string));
            DataColumn dcServerName = new DataColumn("ServerName", typeof(string));
            DataColumn dcIP = new DataColumn("IP", typeof(string));
            DataColumn dcPortNumber = new DataColumn("PortNumber", typeof(ushort));
            DataColumn dcDomain = new DataColumn("Domain", typeof(string));
            DataColumn dcUserName = new DataColumn("UserName", typeof(string));
            DataColumn dcPassword = new DataColumn("Password", typeof(string));
            DataColumn dcChannel = new DataColumn("Channel", typeof(string));
            DataColumn dcResolution = new DataColumn("Resolution", typeof(string));
            DataColumn dcQuality = new DataColumn("Quality", typeof(string));
            DataColumn dcURL = new DataColumn("URL", typeof(string));                        
            DataColumn dcUseProxy = new DataColumn("UseProxy", typeof(bool));
            DataColumn dcBypassOnLocal = new DataColumn("BypassOnLocal", typeof(bool));
            DataColumn dcProxyAddress = new DataColumn("ProxyAddress", typeof(string));
            DataColumn dcBypassList = new DataColumn("BypassList", typeof(string));
                       
            dtCameraConnection.Columns.Add(dcCameraName);
            dtCameraConnection.Columns.Add(dcCaptureImage);
            dtCameraConnection.Columns.Add(dcUseIPAddress);
            dtCameraConnection.Columns.Add(dcServerNameIPAddress);
            dtCameraConnection.Columns.Add(dcServerName);
            dtCameraConnection.Columns.Add(dcIP);
            dtCameraConnection.Columns.Add(dcPortNumber);
            dtCameraConnection.Columns.Add(dcDomain);
            dtCameraConnection.Columns.Add(dcUserName);
            dtCameraConnection.Columns.Add(dcPassword);
            dtCameraConnection.Columns.Add(dcChannel);
            dtCameraConnection.Columns.Add(dcResolution);
            dtCameraConnection.Columns.Add(dcQuality);
            dtCameraConnection.Columns.Add(dcURL);
            dtCameraConnection.Columns.Add(dcUseProxy);
            dtCameraConnection.Columns.Add(dcBypassOnLocal);
            dtCameraConnection.Columns.Add(dcProxyAddress);
            dtCameraConnection.Columns.Add(dcBypassList);                      
      
            // Binding makes the grid generate one column per table column, named after it. That
            // naming is why the lines below can reach columns by ColumnName.
            grdCameraProperty.DataSource = dtCameraConnection;
            // Mono makes a text column for the image, so the snapshot column is an image column.
            grdCameraProperty.Columns.Remove(dcCaptureImage.ColumnName);
            DataGridViewImageColumn colCaptureImage = new DataGridViewImageColumn();
            colCaptureImage.Name = colCaptureImage.DataPropertyName = dcCaptureImage.ColumnName;
            // Inserted at index 1, so it sits right after the camera name. DataPropertyName binds
            // it to the table's image column.
            grdCameraProperty.Columns.Insert(1, colCaptureImage);

            // The hidden columns still hold values that btnEdit_Click and btnDelete_Click read.
            // The Password column is hidden so the password is never shown in the grid.
            grdCameraProperty.Columns[dcUseIPAddress.ColumnName].Visible = false;
            grdCameraProperty.Columns[dcServerName.ColumnName].Visible = false;
            grdCameraProperty.Columns[dcIP.ColumnName].Visible = false;
            grdCameraProperty.Columns[dcPassword.ColumnName].Visible = false;

            System.Resources.ResourceManager xrm = new System.Resources.ResourceManager("VelbeTix.Properties.VelbeTix", System.Reflection.Assembly.GetExecutingAssembly());
            xrm.IgnoreCase = false;

            // All header settings share one try block, so a missing resource key stops the
            // remaining headers and widths, which keep the defaults from binding.
            try
            {
                grdCameraProperty.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
               
                grdCameraProperty.Columns[dcCameraName.ColumnName].HeaderText = xrm.GetObject(this.lblCameraName.Name).ToString().Trim();
                grdCameraProperty.Columns[dcCameraName.ColumnName].Width = 160;
                grdCameraProperty.Columns[dcCameraName.ColumnName].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                grdCameraProperty.Columns[dcCaptureImage.ColumnName].HeaderText = "";
                grdCameraProperty.Columns[dcCaptureImage.ColumnName].Width = 30;
                grdCameraProperty.Columns[dcCaptureImage.ColumnName].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                grdCameraProperty.Columns[dcCaptureImage.ColumnName].ToolTipText = xrm.GetObject("colCaptureImage").ToString();
                grdCameraProperty.Columns[dcServerNameIPAddress.ColumnName].HeaderText = xrm.GetObject("lblServerNameIPAddress").ToString().Trim();
                grdCameraProperty.Columns[dcServerNameIPAddress.ColumnName].Width = 160;
                grdCameraProperty.Columns[dcServerNameIPAddress.ColumnName].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                grdCameraProperty.Columns[dcPortNumber.ColumnName].HeaderText = xrm.GetObject(this.lblPortNumber.Name).ToString().Trim();
                grdCameraProperty.Columns[dcPortNumber.ColumnName].Width = 80;
                grdCameraProperty.Columns[dcPortNumber.ColumnName].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                grdCameraProperty.Columns[dcDomain.ColumnName].HeaderText = xrm.GetObject(this.lblDomain.Name).ToString().Trim();
                grdCameraProperty.Columns[dcDomain.ColumnName].Width = 80;
                grdCameraProperty.Columns[dcDomain.ColumnName].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                grdCameraProperty.Columns[dcUserName.ColumnName].HeaderText = xrm.GetObject(this.lblUserName.Name).ToString().Trim();
                grdCameraProperty.Columns[dcUserName.ColumnName].Width = 80;
                grdCameraProperty.Columns[dcUserName.ColumnName].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                grdCameraProperty.Columns[dcChannel.ColumnName].HeaderText = xrm.GetObject(this.lblChannel.Name).ToString().Trim();
                grdCameraProperty.Columns[dcChannel.ColumnName].Width = 60;
                grdCameraProperty.Columns[dcChannel.ColumnName].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                grdCameraProperty.Columns[dcResolution.ColumnName].HeaderText = xrm.GetObject(this.lblResolution.Name).ToString().Trim();
                grdCameraProperty.Columns[dcResolution.ColumnName].Width = 60;
                grdCameraProperty.Columns[dcResolution.ColumnName].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                grdCameraProperty.Columns[dcQuality.ColumnName].HeaderText = xrm.GetObject(this.lblQuality.Name).ToString().Trim();
                grdCameraProperty.Columns[dcQuality.ColumnName].Width = 60;
                grdCameraProperty.Columns[dcQuality.ColumnName].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                grdCameraProperty.Columns[dcURL.ColumnName].HeaderText = xrm.GetObject(this.lblURL.Name).ToString().Trim();
                grdCameraProperty.Columns[dcURL.ColumnName].Width = 160;
                grdCameraProperty.Columns[dcURL.ColumnName].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                grdCameraProperty.Columns[dcUseProxy.ColumnName].HeaderText = xrm.GetObject("lblUseProxy").ToString().Trim();
                grdCameraProperty.Columns[dcUseProxy.ColumnName].Width = 160;
                grdCameraProperty.Columns[dcUseProxy.ColumnName].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                grdCameraProperty.Columns[dcBypassOnLocal.ColumnName].HeaderText = xrm.GetObject("lblBypassOnLocal").ToString().Trim();
                grdCameraProperty.Columns[dcBypassOnLocal.ColumnName].Width = 160;
                grdCameraProperty.Columns[dcBypassOnLocal.ColumnName].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                grdCameraProperty.Columns[dcProxyAddress.ColumnName].HeaderText = xrm.GetObject("lblProxyAddress").ToString().Trim();
                grdCameraProperty.Columns[dcProxyAddress.ColumnName].Width = 160;
                grdCameraProperty.Columns[dcProxyAddress.ColumnName].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                grdCameraProperty.Columns[dcBypassList.ColumnName].HeaderText = xrm.GetObject("lblBypassList").ToString().Trim();
                grdCameraProperty.Columns[dcBypassList.ColumnName].Width = 160;
                grdCameraProperty.Columns[dcBypassList.ColumnName].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            }
            catch
            {
            }

            // The table is new and empty, so no change has happened yet.
            this.bCameraPropertyChanged = false;
        }

        /// <summary>
        /// Rereads the file, clears the table and adds one row per entry, then sets the browse
        /// state. Add is always enabled, Edit and Delete only when the grid has rows, and the field
        /// group is always disabled.
        /// </summary>
        private void UpdateDataView()
        {
            CARRAYLIST commonArrayList = new CARRAYLIST();
            CServiceCommon serviceCommon = new CServiceCommon();
            object thrownException = null;
            if (serviceCommon.CheckCamerasPropertiesFileExist(Application.StartupPath, ref thrownException))
            {
                System.Resources.ResourceManager xrm = new System.Resources.ResourceManager("VelbeTix.Properties.VelbeTix", System.Reflection.Assembly.GetExecutingAssembly());
                xrm.IgnoreCase = false;

                // A failed read shows its error text but still clears the table, and then fills it
                // from whatever the list holds.
                if (!serviceCommon.ReadCamerasPropertiesFile(Application.StartupPath, commonArrayList, ref thrownException))
                {
                    if (thrownException.ToString().Trim().Length != 0)
                        System.Windows.Forms.MessageBox.Show(thrownException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                this.dtCameraConnection.Rows.Clear();
                for (int i = 0; i < commonArrayList.Count; i++)
                {
                    CCamerasProperties tmpCamerasProperties = (CCamerasProperties)commonArrayList[i];

                    DataRow dr = this.dtCameraConnection.NewRow();
                    dr["CameraName"] = tmpCamerasProperties.sCameraName.Trim();
                    // Every row gets the "Camera" resource object as its image, so each row shows
                    // a clickable snapshot icon in the image column.
                    dr["CaptureImage"] = xrm.GetObject("Camera");
                    dr["UseIPAddress"] = tmpCamerasProperties.bUseIPAddress;
                    dr["ServerName"] = tmpCamerasProperties.sServerName.Trim();
                    dr["IP"] = tmpCamerasProperties.sIP.Trim();
                    dr["PortNumber"] = tmpCamerasProperties.usPortNumber;
                    if (tmpCamerasProperties.bUseIPAddress)
                    {
                        dr["ServerNameIPAddress"] = tmpCamerasProperties.sIP.Trim();
                    }
                    else
                    {
                        dr["ServerNameIPAddress"] = tmpCamerasProperties.sServerName.Trim();
                    }
                    dr["Domain"] = tmpCamerasProperties.sDomain.Trim();
                    dr["UserName"] = tmpCamerasProperties.sUserName.Trim();
                    dr["Password"] = tmpCamerasProperties.sPassword.Trim();
                    dr["Channel"] = tmpCamerasProperties.sChannel.Trim();
                    dr["Resolution"] = tmpCamerasProperties.sResolution.Trim();
                    dr["Quality"] = tmpCamerasProperties.sQuality.Trim();
                    dr["URL"] = tmpCamerasProperties.sURL.Trim();
                    dr["UseProxy"] = tmpCamerasProperties.bUseProxy;
                    dr["BypassOnLocal"] = tmpCamerasProperties.bBypassOnLocal;
                    dr["ProxyAddress"] = tmpCamerasProperties.sProxyAddress.Trim();
                    dr["BypassList"] = tmpCamerasProperties.sBypassList.Trim();
                    this.dtCameraConnection.Rows.Add(dr);

                    // Lets pending window messages run while the rows are added.
                    Application.DoEvents();             
                }

                // Edit and Delete need at least one row to act on.
                if (this.dtCameraConnection.Rows.Count > 0)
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
                // When the file check fails, an error text that is not blank is shown. The table
                // rows are not touched here, and only the button states are set.
                if (thrownException.ToString().Trim().Length != 0)
                    System.Windows.Forms.MessageBox.Show(thrownException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);

                btnAdd.Enabled = true;
                btnEdit.Enabled = false;
                btnDelete.Enabled = false;
                grpFields.Enabled = false;
            }
        }

        private void SetFieldsToDefault()
        {
            txtCameraName.Text = "";
            // Checking IP raises CheckedChanged on both radio buttons, which makes the server name
            // field read-only.
            optIPAddress.Checked = true;
            txtServerName.Text = "";
            mtxIP.Text = "";
            mtxPortNumber.Text = "80";
            txtDomain.Text = "";
            txtUserName.Text = "";
            txtPassword.Text = "";
            txtChannel.Text = "";
            txtResolution.Text = "";
            txtQuality.Text = "";
            txtURL.Text = "http://";
            chkUseProxy.Checked = true;//Just to enforce the CheckedChanged event
            // Unchecking after the forced check makes the proxy fields read-only and disables the
            // bypass box.
            chkUseProxy.Checked = false;
            chkBypassOnLocal.Checked = false;
            txtProxyAddress.Text = "http://";
            txtBypassList.Text = "";
        }
        #endregion

        #region Backgroud Thread
        /// <summary>
        /// Shows the capture dialog for one camera entry and, if it returns OK, a second dialog
        /// that displays the captured image. When called off the UI thread, it posts itself to the
        /// UI thread with the same parameter and returns.
        /// </summary>
        private void CaptureImage(object parameter)
        {
            CCamerasProperties selectedCamerasProperties = (CCamerasProperties)parameter;

            // BeginInvoke queues the call on the UI thread without waiting, so the worker thread
            // ends right away and the dialogs run as normal modal windows owned by this form.
            if (this.InvokeRequired)
            {
                ParameterizedThreadStart pt = new ParameterizedThreadStart(CaptureImage);
                this.BeginInvoke(pt, new object[] { parameter});
                return;
            }

            frmCaptureImage frmCapImg = new frmCaptureImage();
            frmCapImg.CamerasProperties = selectedCamerasProperties;
            // The second dialog is created only when the first returns OK, and it receives the
            // same entry plus the image the first one captured.
            if (frmCapImg.ShowDialog(this) == DialogResult.OK)
            {
                frmCaptureImage frmShowCapturedImg = new frmCaptureImage();
                frmShowCapturedImg.CamerasProperties = selectedCamerasProperties;
                frmShowCapturedImg.CapturedImage = frmCapImg.CapturedImage;
                frmShowCapturedImg.ShowDialog(this);
                frmShowCapturedImg.Dispose();
                // The captured image is disposed only after the display dialog has closed and been
                // disposed.
                frmCapImg.CapturedImage.Dispose();
            }
            frmCapImg.Dispose();
        }        
       #endregion
    }
}
