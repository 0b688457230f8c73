/*
 * Maintains a list of static ID records, each a ushort ID paired with a text tag, shown in a
 * read-only grid and stored through CServiceCommon in a properties file under
 * Application.StartupPath. Every change rereads the whole list from the file, edits it in memory,
 * writes the whole list back, and then refills the grid from a fresh read, so the grid only ever
 * shows what the read returned. Add and Edit each take two clicks: the first enters a mode held in
 * bAddingNewRecord or bEditingExistRecord and enables the input fields, and the second validates
 * and saves. While either mode is active, Close cancels that mode instead of closing. The dialog
 * result tells the caller whether anything was written.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using PADeviceServiceCommon;
using System.Threading;
using System.Resources;
using System.Reflection;

namespace VelbeTix
{
    public partial class frmStaticID : Form
    {
        /// <summary>
        /// Table bound to grdStaticID, holding an ushort "ID" column and a string "Tag" column; it
        /// stays null until UpdateDataViewStructure runs.
        /// </summary>
        private DataTable dtStaticID = null;
        /// <summary>
        /// Set after every successful add or edit and after every delete; on close it picks OK over
        /// Cancel as the dialog result.
        /// </summary>
        private bool bStaticIDChanged = false;
        /// <summary>
        /// True between the first and second click on Add; while it is set, Edit and Delete are
        /// disabled and Close acts as cancel.
        /// </summary>
        private bool bAddingNewRecord = false;
        /// <summary>
        /// True between the first and second click on Edit; while it is set, Add and Delete are
        /// disabled, so the two modes cannot both be active.
        /// </summary>
        private bool bEditingExistRecord = false;
        /// <summary>
        /// Tag of the row chosen for editing, trimmed; the save step uses it to find the record to
        /// replace and to let the record keep its own tag.
        /// </summary>
        private string sEditingTag = "";
        /// <summary>
        /// ID of the row chosen for editing; a record carrying this ID is not counted as a clash
        /// when the edit is saved.
        /// </summary>
        private ushort usEditingID = 0;

        public frmStaticID()
        {
            InitializeComponent();
            if (Thread.CurrentThread.CurrentCulture.TextInfo.IsRightToLeft)
            {
                this.RightToLeft = RightToLeft.Yes;
            }
            // Resource texts are applied before the grid is built, because UpdateDataViewStructure
            // reads its column headers from the same keys as the labels.
            UpdateLayoutResource();
            // Must run before UpdateDataView, since UpdateDataView clears and fills dtStaticID,
            // which is null until the structure is built.
            UpdateDataViewStructure();
            UpdateDataView();
            SetFieldsToDefault();
        }

        #region Event Handlers
        private void frmStaticID_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handle click event of close button
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event argument</param>
        private void btnClose_Click(object sender, EventArgs e)
        {
            // Resource keys are control names; a name with "_save" or "_cancel" appended holds the
            // text shown while a mode is active.
            ResourceManager rm = new System.Resources.ResourceManager("VelbeTix.Properties.VelbeTix", Assembly.GetExecutingAssembly());
            rm.IgnoreCase = false;
            // While adding or editing, Close works as cancel: it ends the mode, restores the
            // button texts, and reloads the grid, which also sets the button and field enabled
            // states back to normal. Nothing is written to the file.
            if (bAddingNewRecord)
            {
                bAddingNewRecord = false;
                btnAdd.Text = rm.GetObject(this.btnAdd.Name).ToString();
                btnClose.Text = rm.GetObject(this.btnClose.Name).ToString();
                UpdateDataView();
                SetFieldsToDefault();
            }
            else if (bEditingExistRecord)
            {
                bEditingExistRecord = false;
                btnEdit.Text = rm.GetObject(this.btnEdit.Name).ToString();
                btnClose.Text = rm.GetObject(this.btnClose.Name).ToString();
                UpdateDataView();
                SetFieldsToDefault();
            }
            else
            {
                // Outside any mode, the form closes with OK if any write happened during this
                // session and with Cancel otherwise.
                if (this.bStaticIDChanged)
                {
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                }
                else
                {
                    this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                }
                this.Close();
            }
        }

        /// <summary>
        /// Handle click event of add button
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event argument</param>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            ResourceManager rm = new System.Resources.ResourceManager("VelbeTix.Properties.VelbeTix", Assembly.GetExecutingAssembly());
            rm.IgnoreCase = false;
            bool bValidate = false;
            ushort usID = 0;
            string sTag = "";

            // First click: switch into add mode, relabel Add as save and Close as cancel, and
            // enable the input fields, which start from their defaults.
            if (!bAddingNewRecord)
            {
                this.bAddingNewRecord = true;
                btnAdd.Text = rm.GetObject(this.btnAdd.Name + "_save").ToString();
                btnClose.Text = rm.GetObject(this.btnClose.Name + "_cancel").ToString();
                btnEdit.Enabled = false;
                btnDelete.Enabled = false;
                grpFields.Enabled = true;
                SetFieldsToDefault();
            }
            else
            {
                // Second click: check the input. A tag that is empty after trimming is rejected
                // before the ID is looked at.
                bValidate = true;
                if (txtTag.Text.Trim().Length == 0)
                {
                    MessageBox.Show(rm.GetObject("message_invalid_tag").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    bValidate = false;
                    txtTag.Focus();
                }
                if (bValidate)
                {
                    try
                    {
                        bValidate = true;
                        usID = (ushort)nudID.Value;
                        // The range 1024 to 65532 matches the Minimum and Maximum set on nudID, so
                        // this check and the catch below mainly repeat the limits the control
                        // already enforces.
                        if (usID < 1024 || usID > 65532)
                        {
                            throw new Exception("");
                        }
                    }
                    catch
                    {
                        MessageBox.Show(rm.GetObject("message_invalid_id").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        bValidate = false;
                        nudID.Focus();
                    }
                }
                if (bValidate)
                {
                    CARRAYLIST aryStaticIDProperties = new CARRAYLIST();
                    CServiceCommon SrvCommon = new CServiceCommon();
                    object oException = null;
                    // The full current list is read so the new record can be checked against every
                    // existing one and then written back together with them.
                    if (SrvCommon.CheckStaticIDPropertiesFileExist(Application.StartupPath, ref oException))
                    {
                        if (!SrvCommon.ReadStaticIDPropertiesFile(Application.StartupPath, aryStaticIDProperties, ref oException))
                        {
                            if (oException.ToString().Trim().Length != 0)
                            {
                                MessageBox.Show(oException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            return;
                        }
                        // Tags are compared trimmed and lower-cased, so "Door" clashes with an
                        // existing "door "; IDs must match exactly. The loop stops at the first
                        // clashing record, and for that record a tag clash is reported in place of
                        // an ID clash.
                        for (int i = 0; i < aryStaticIDProperties.Count; i++)
                        {
                            CStaticIDProperties SIDProp = (CStaticIDProperties)aryStaticIDProperties[i];
                            sTag = SIDProp.sTag.ToLower();
                            if (sTag.Equals(txtTag.Text.Trim().ToLower()))
                            {
                                MessageBox.Show(rm.GetObject("message_tag_already_exist").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                bValidate = false;
                                txtTag.Focus();
                                break;
                            }
                            if (SIDProp.usID == (ushort)nudID.Value)
                            {
                                MessageBox.Show(rm.GetObject("message_id_already_exist").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                bValidate = false;
                                nudID.Focus();
                                break;
                            }
                            if (!bValidate)
                            {
                                break;
                            }
                            Application.DoEvents();
                        }
                    }
                    else
                    {
                        // When the existence check fails without any exception text, the method
                        // goes on with an empty list, so the write below saves a file that holds
                        // only the new record.
                        if (oException.ToString().Trim().Length != 0)
                        {
                            MessageBox.Show(oException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                    if (bValidate)
                    {
                        // The new record is appended at the end of the list, and the whole list is
                        // written back in one call.
                        CStaticIDProperties NewStaticIDProp = new CStaticIDProperties();
                        NewStaticIDProp.usID = usID;
                        NewStaticIDProp.sTag = txtTag.Text.Trim();
                        aryStaticIDProperties.Add(NewStaticIDProp);
                        // If the write fails, the method returns while still in add mode, so the
                        // user can correct the input and click save again, or cancel.
                        if (!SrvCommon.WriteStaticIDPropertiesFile(Application.StartupPath, aryStaticIDProperties, ref oException))
                        {
                            if (oException.ToString().Trim().Length != 0)
                            {
                                MessageBox.Show(oException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            return;
                        }
                        // Leaving add mode restores the normal button texts; UpdateDataView
                        // rereads the file and resets which buttons are enabled.
                        this.bStaticIDChanged = true;
                        this.bAddingNewRecord = false;
                        btnAdd.Text = rm.GetObject(this.btnAdd.Name).ToString();
                        btnClose.Text = rm.GetObject(this.btnClose.Name).ToString();
                        UpdateDataView();
                        SetFieldsToDefault();
                    }
                }
            }
        }

        /// <summary>
        /// Handle click event of edit button
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event argument</param>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            ResourceManager rm = new System.Resources.ResourceManager("VelbeTix.Properties.VelbeTix", Assembly.GetExecutingAssembly());
            rm.IgnoreCase = false;
            bool bValidate = false;
            ushort usID = 0;
            string sTag = "";

            // First click: exactly one selected row is needed; with zero or several selected, a
            // warning is shown and the form stays out of edit mode.
            if (!bEditingExistRecord)
            {
                bValidate = true;
                DataGridViewSelectedRowCollection rows = grdStaticID.SelectedRows;
                if (rows.Count != 1)
                {
                    MessageBox.Show(rm.GetObject("message_more_static_id_property_selected").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    bValidate = false;
                }
                else
                {
                    // The selected row's values go into the input fields, and a copy is kept so
                    // the save step can find the original record.
                    txtTag.Text = rows[0].Cells["Tag"].Value.ToString().Trim();
                    sEditingTag = rows[0].Cells["Tag"].Value.ToString().Trim();
                    // The cast from the cell value works because the "ID" column is declared as
                    // ushort in UpdateDataViewStructure; the unbox would throw if the column type
                    // differed.
                    nudID.Value = (ushort)rows[0].Cells["ID"].Value;
                    usEditingID = (ushort)rows[0].Cells["ID"].Value;
                    bEditingExistRecord = true;
                    btnEdit.Text = rm.GetObject(this.btnEdit.Name + "_save").ToString();
                    btnClose.Text = rm.GetObject(this.btnClose.Name + "_cancel").ToString();
                    btnAdd.Enabled = false;
                    btnDelete.Enabled = false;
                    grpFields.Enabled = true;
                }
            }
            else
            {
                // Second click: the same tag and range checks as in Add.
                bValidate = true;
                if (txtTag.Text.Trim().Length == 0)
                {
                    MessageBox.Show(rm.GetObject("message_invalid_tag").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    bValidate = false;
                    txtTag.Focus();
                }
                if (bValidate)
                {
                    try
                    {
                        bValidate = true;
                        usID = (ushort)nudID.Value;
                        if (usID < 1024 || usID > 65532)
                        {
                            throw new Exception("");
                        }
                    }
                    catch
                    {
                        MessageBox.Show(rm.GetObject("message_invalid_id").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        bValidate = false;
                        nudID.Focus();
                    }
                }
                if (bValidate)
                {
                    CStaticIDProperties EditSIDProp = null;
                    CARRAYLIST aryStaticIDProperties = new CARRAYLIST();
                    CServiceCommon SrvCommon = new CServiceCommon();
                    object oException = null;
                    if (SrvCommon.CheckStaticIDPropertiesFileExist(Application.StartupPath, ref oException))
                    {
                        if (!SrvCommon.ReadStaticIDPropertiesFile(Application.StartupPath, aryStaticIDProperties, ref oException))
                        {
                            if (oException.ToString().Trim().Length != 0)
                            {
                                MessageBox.Show(oException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            return;
                        }
                        // One pass both finds the record being edited and checks for clashes. The
                        // first record whose tag equals sEditingTag, ignoring case, is taken as
                        // the one to replace.
                        for (int i = 0; i < aryStaticIDProperties.Count; i++)
                        {
                            CStaticIDProperties SIDProp = (CStaticIDProperties)aryStaticIDProperties[i];
                            sTag = SIDProp.sTag.ToLower();
                            if (sTag.Equals(this.sEditingTag.ToLower()))
                            {
                                if (EditSIDProp == null)
                                {
                                    EditSIDProp = SIDProp;
                                }
                            }
                            // A tag clash counts only if it is a different tag from the one being
                            // edited, so renaming "Gate" to "gate" or keeping the same tag passes.
                            if (sTag.Equals(txtTag.Text.Trim().ToLower()) &&
                                !sTag.Equals(this.sEditingTag.ToLower()))
                            {
                                MessageBox.Show(rm.GetObject("message_tag_already_exist").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                bValidate = false;
                                txtTag.Focus();
                                break;
                            }
                            // Likewise, an ID clash is ignored when the clashing ID is the
                            // record's own original ID, so an unchanged ID passes.
                            if (SIDProp.usID == (ushort)nudID.Value &&
                                SIDProp.usID != this.usEditingID)
                            {
                                MessageBox.Show(rm.GetObject("message_id_already_exist").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                bValidate = false;
                                nudID.Focus();
                                break;
                            }
                            if (!bValidate)
                            {
                                break;
                            }
                            Application.DoEvents();
                        }
                    }
                    else
                    {
                        if (oException.ToString().Trim().Length != 0)
                        {
                            MessageBox.Show(oException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                    // If no record with the original tag was found, for example because the file
                    // is missing or the record was removed elsewhere, nothing is written and the
                    // form stays in edit mode without a message.
                    if (bValidate && (EditSIDProp != null))
                    {
                        CStaticIDProperties NewStaticIDProp = new CStaticIDProperties();
                        NewStaticIDProp.usID = usID;
                        NewStaticIDProp.sTag = txtTag.Text.Trim();
                        // The old record is removed and the new one appended, so an edited record
                        // moves to the end of the list in the file and in the reloaded grid.
                        aryStaticIDProperties.Remove(EditSIDProp);
                        aryStaticIDProperties.Add(NewStaticIDProp);
                        // A failed write returns while still in edit mode, keeping sEditingTag and
                        // usEditingID for another save attempt.
                        if (!SrvCommon.WriteStaticIDPropertiesFile(Application.StartupPath, aryStaticIDProperties, ref oException))
                        {
                            if (oException.ToString().Trim().Length != 0)
                            {
                                MessageBox.Show(oException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            return;
                        }
                        this.bStaticIDChanged = true;
                        bEditingExistRecord = false;
                        btnEdit.Text = rm.GetObject(this.btnEdit.Name).ToString();
                        btnClose.Text = rm.GetObject(this.btnClose.Name).ToString();
                        UpdateDataView();
                        SetFieldsToDefault();
                    }
                }
            }
        }

        /// <summary>
        /// Handle click event of delete button
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event argument</param>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            ResourceManager rm = new System.Resources.ResourceManager("VelbeTix.Properties.VelbeTix", Assembly.GetExecutingAssembly());
            rm.IgnoreCase = false;
            bool bValidate = true;
            DataGridViewSelectedRowCollection rows = grdStaticID.SelectedRows;
            // Unlike Edit, Delete accepts any number of selected rows. A Yes answer to the
            // confirmation is required before anything is read or written.
            if (rows.Count <= 0)
            {
                MessageBox.Show(rm.GetObject("message_no_static_id_property_selected").ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                bValidate = false;
            }
            else
            {
                DialogResult DlgRes = MessageBox.Show(rm.GetObject("message_confirm_static_id_deletion").ToString(), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (DlgRes != DialogResult.Yes)
                {
                    bValidate = false;
                }
            }
            if (bValidate)
            {
                CARRAYLIST aryStaticIDProperties = new CARRAYLIST();
                CServiceCommon SrvCommon = new CServiceCommon();
                object oException = null;
                if (SrvCommon.CheckStaticIDPropertiesFileExist(Application.StartupPath, ref oException))
                {
                    if (!SrvCommon.ReadStaticIDPropertiesFile(Application.StartupPath, aryStaticIDProperties, ref oException))
                    {
                        if (oException.ToString().Trim().Length != 0)
                        {
                            MessageBox.Show(oException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        return;
                    }
                }
                else
                {
                    // When the existence check fails without exception text, the list stays empty,
                    // no rows match, and an empty list is written.
                    if (oException.ToString().Trim().Length != 0)
                    {
                        MessageBox.Show(oException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                // Each selected row is matched against the list by exact, case-sensitive tag after
                // trimming the cell value, and by exact ID. Only the first matching record is
                // removed, and rows with no match are skipped.
                foreach (DataGridViewRow oRow in rows)
                {
                    CStaticIDProperties SIDProp = null;
                    for (int i = 0; i < aryStaticIDProperties.Count; i++)
                    {
                        CStaticIDProperties SIDPropTmp = (CStaticIDProperties)aryStaticIDProperties[i];
                        if (SIDPropTmp.sTag.Equals(oRow.Cells["Tag"].Value.ToString().Trim()) &&
                            SIDPropTmp.usID == (ushort)oRow.Cells["ID"].Value)
                        {
                            SIDProp = SIDPropTmp;
                            break;
                        }
                        Application.DoEvents();
                    }
                    if (SIDProp != null)
                    {
                        aryStaticIDProperties.Remove(SIDProp);
                    }
                    Application.DoEvents();
                }
                // The flag is set and the grid reloaded whether or not this write succeeds, so the
                // grid shows whatever the file holds after the attempt.
                if (!SrvCommon.WriteStaticIDPropertiesFile(Application.StartupPath, aryStaticIDProperties, ref oException))
                {
                    if (oException.ToString().Trim().Length != 0)
                    {
                        MessageBox.Show(oException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                this.bStaticIDChanged = true;
                UpdateDataView();
                SetFieldsToDefault();
            }
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Update layout resource
        /// </summary>
        void UpdateLayoutResource()
        {
            // Each group of texts has its own try block. A missing key makes GetObject return
            // null, so ToString throws; that leaves the remaining controls in the same group with
            // their designer texts, while the other groups still load.
            ResourceManager rm = new System.Resources.ResourceManager("VelbeTix.Properties.VelbeTix", Assembly.GetExecutingAssembly());
            rm.IgnoreCase = false;
            try
            {
                this.Text = rm.GetObject(this.Name).ToString();
            }
            catch { }
            try
            {
                btnAdd.Text = rm.GetObject(this.btnAdd.Name).ToString();
                btnEdit.Text = rm.GetObject(this.btnEdit.Name).ToString();
                btnDelete.Text = rm.GetObject(this.btnDelete.Name).ToString();
                btnClose.Text = rm.GetObject(this.btnClose.Name).ToString();
            }
            catch { }
            try
            {
                lblID.Text = rm.GetObject(this.lblID.Name).ToString();
                lblTag.Text = rm.GetObject(this.lblTag.Name).ToString();
            }
            catch { }

        }

        /// <summary>
        /// Update data view, set column headers and resize them
        /// </summary>
        private void UpdateDataViewStructure()
        {
            // Column names "ID" and "Tag" are the keys used by every cell lookup in the click
            // handlers, and the ushort type is what makes the ushort unbox casts on cell values
            // work.
            dtStaticID = new DataTable("StaticIDTable");
            DataColumn FieldID = new DataColumn("ID", typeof(ushort));
            DataColumn FieldTag = new DataColumn("Tag", typeof(string));
            dtStaticID.Columns.Add(FieldID);
            dtStaticID.Columns.Add(FieldTag);
            // Binding the table generates grid columns named after the DataColumns, which is why
            // the headers can be set through Columns["ID"] and Columns["Tag"] just below.
            this.grdStaticID.DataSource = dtStaticID;
            ResourceManager rm = new System.Resources.ResourceManager("VelbeTix.Properties.VelbeTix", Assembly.GetExecutingAssembly());
            rm.IgnoreCase = false;
            try
            {
                // Headers reuse the label resource keys, so the grid and the input labels show the
                // same words. AllCells auto-sizing takes over from the fixed width of 160 that is
                // set first.
                grdStaticID.Columns["ID"].HeaderText = rm.GetObject(lblID.Name).ToString().Trim();
                grdStaticID.Columns["ID"].Width = 160;
                grdStaticID.Columns["ID"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                grdStaticID.Columns["Tag"].HeaderText = rm.GetObject(lblTag.Name).ToString().Trim();
                grdStaticID.Columns["Tag"].Width = 160;
                grdStaticID.Columns["Tag"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            }
            catch { }
            // Building the structure starts the session with no recorded changes.
            this.bStaticIDChanged = false;
        }

        /// <summary>
        /// Update data view
        /// </summary>
        private void UpdateDataView()
        {
            CARRAYLIST aryStaticIDProperties = new CARRAYLIST();
            CServiceCommon SrvCommon = new CServiceCommon();
            object oException = null;
            // The grid is always rebuilt from a fresh read, never patched in place, so it only
            // reflects what the read returned.
            if (SrvCommon.CheckStaticIDPropertiesFileExist(Application.StartupPath, ref oException))
            {
                // If the read fails, its error is shown but the table is still cleared and filled
                // from whatever the list holds after the failed read.
                if (!SrvCommon.ReadStaticIDPropertiesFile(Application.StartupPath, aryStaticIDProperties, ref oException))
                {
                    if (oException.ToString().Trim().Length != 0)
                    {
                        MessageBox.Show(oException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                dtStaticID.Rows.Clear();
                for (int i = 0; i < aryStaticIDProperties.Count; i++)
                {
                    CStaticIDProperties SIDProp = (CStaticIDProperties)aryStaticIDProperties[i];
                    DataRow oNewRow = dtStaticID.NewRow();
                    oNewRow["ID"] = SIDProp.usID;
                    oNewRow["Tag"] = SIDProp.sTag.Trim();
                    dtStaticID.Rows.Add(oNewRow);
                    Application.DoEvents();
                }
                // Edit and Delete are enabled only when there are rows to act on. The input fields
                // are disabled in both cases, because they can only be typed into during add or
                // edit mode.
                if (dtStaticID.Rows.Count > 0)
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
                // With no file, the grid is left as it was, only Add stays usable, and the error
                // is shown only when the exception text is not blank.
                if (oException.ToString().Trim().Length != 0)
                {
                    MessageBox.Show(oException.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                btnAdd.Enabled = true;
                btnEdit.Enabled = false;
                btnDelete.Enabled = false;
                grpFields.Enabled = false;
            }
        }

        /// <summary>
        /// Set fields to default value
        /// </summary>
        void SetFieldsToDefault()
        {
            // 1024 is the Minimum of nudID, so the ID field always resets to the lowest allowed
            // value, and the tag field is emptied.
            nudID.Value = 1024;
            txtTag.Text = "";
        }
        #endregion
    }
}
