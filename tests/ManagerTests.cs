/*
 * Drives the manager's settings forms and main window through their private controls and click
 * handlers. It then checks the XML files by reading them back with CServiceCommon. xUnit builds a
 * fresh instance per test, so each test starts and ends with the settings files deleted and gets
 * its own Modals to answer the modal windows each click opens. Those answers must be queued before
 * the click, because a modal window keeps the handler from returning. Two tests go beyond the
 * forms: one publishes a remoting service over IPC, one accepts a TCP connection.
 */
using System;
using System.Collections;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Windows.Forms;
using PADeviceServiceCommon;
using VelbeTix;
using Xunit;
using static Tests.FormDriver;

namespace Tests
{
    public class ManagerTests : IDisposable
    {
        /// <summary>
        /// Its timer starts on construction, so it is already polling when a test's first modal
        /// window opens.
        /// </summary>
        readonly Modals modals = new Modals();

        public ManagerTests()
        {
            DeleteSettingsFiles();
        }

        public void Dispose()
        {
            // Forms a test left open are closed before the timer is disposed. ToArray copies the
            // collection because closing a form removes it from OpenForms.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                form.Close();
            modals.Dispose();
            DeleteSettingsFiles();
        }

        static CDeviceConnectionProperties[] Devices()
        {
            var list = new CARRAYLIST();
            object error = null;
            // '' + error turns a null error into an empty message.
            Assert.True(new CServiceCommon().ReadDeviceConnectionPropertiesFile(Application.StartupPath, list, ref error), "" + error);
            return list.ReadAll().Cast<CDeviceConnectionProperties>().ToArray();
        }

        /// <summary>
        /// connectionType is the combo index: 0, 1 and 2 give LAN, COM and MODEM, as the assertions
        /// in this class expect. The same button is clicked before and after the fields are filled.
        /// </summary>
        static void AddDevice(frmDevicesProperty form, string name, int connectionType, string port, string ip = "", string phone = "")
        {
            Click(form, "btnAdd");
            Get<TextBox>(form, "txtDeviceName").Text = name;
            Get<ComboBox>(form, "cmbConnectionType").SelectedIndex = connectionType;
            Get<MaskedTextBox>(form, "mtxPortNumber").Text = port;
            Get<MaskedTextBox>(form, "mtxIP").Text = ip;
            Get<MaskedTextBox>(form, "mtxPhoneNumber").Text = phone;
            Click(form, "btnAdd");
        }

        [Fact]
        public void DevicesAreAddedEditedAndDeletedInTheFileTheServiceReads()
        {
            var form = new frmDevicesProperty();
            form.Show();
            // The IP is given with three digits per octet, the form in which it is stored and read
            // back.
            AddDevice(form, "Gate1", 0, "5600", ip: "127.000.000.001");
            AddDevice(form, "Modem1", 2, "3", phone: "5551234");
            var devices = Devices();
            Assert.Equal(new[] { "Gate1", "Modem1" }, devices.Select(d => d.sDeviceName));
            Assert.Equal(SoltaBex.ConnectionType.LAN, devices[0].enConnectionType);
            Assert.Equal("127.000.000.001", devices[0].sIP);
            Assert.Equal(5600, devices[0].usPortNumber);
            // The test never sets this: the form writes 10000 between attempts for a new device.
            Assert.Equal(10000, devices[0].nTimeBetweenAttempts);

            // SelectRow throws unless exactly one row holds the name.
            SelectRow(Get<DataGridView>(form, "grdDeviceConnection"), "DeviceName", "Modem1");
            Click(form, "btnEdit");
            Get<TextBox>(form, "txtTag").Text = "Lobby";
            Get<MaskedTextBox>(form, "mtxPhoneNumber").Text = "5559876";
            Click(form, "btnEdit");
            // Queued after the edit, which shows no box, and before the delete, whose confirmation
            // gets Yes.
            modals.Answer(DialogResult.Yes);
            SelectRow(Get<DataGridView>(form, "grdDeviceConnection"), "DeviceName", "Gate1");
            Click(form, "btnDelete");

            var modem = Devices().Single();
            // Any box without a queued step would add an 'unexpected: ' entry and fail this
            // comparison.
            Assert.Equal(new[] { "Delete the selected devices?" }, modals.Messages);
            Assert.Equal(SoltaBex.ConnectionType.MODEM, modem.enConnectionType);
            Assert.Equal("Lobby", modem.sTag);
            Assert.Equal("5559876", modem.sPhoneNumber);
            // The port is still 3, though only the tag and phone were edited.
            Assert.Equal(3, modem.usPortNumber);
            Click(form, "btnClose");
            // Closing the form sets DialogResult to OK.
            Assert.Equal(DialogResult.OK, form.DialogResult);
        }

        [Fact]
        public void ASecondDeviceWithTheSameNameIsRefused()
        {
            var form = new frmDevicesProperty();
            form.Show();
            AddDevice(form, "Gate1", 0, "5600", ip: "127.000.000.001");
            modals.Answer(DialogResult.OK);
            // The name differs from Gate1 only in case, yet the add is refused.
            AddDevice(form, "GATE1", 0, "5601", ip: "127.000.000.002");
            Assert.Equal(new[] { "Device name already exists." }, modals.Messages);
            Assert.Equal("Gate1", Devices().Single().sDeviceName);
        }

        [Fact]
        public void StaticIDIsAddedAndADuplicateTagIsRefused()
        {
            var form = new frmStaticID();
            form.Show();
            Click(form, "btnAdd");
            Get<NumericUpDown>(form, "nudID").Value = 2000;
            Get<TextBox>(form, "txtTag").Text = "T1";
            // The first click saves T1; the second starts the next entry.
            Click(form, "btnAdd");
            Click(form, "btnAdd");
            Get<NumericUpDown>(form, "nudID").Value = 2001;
            // Differs from T1 in case and by a trailing space, yet is refused as a duplicate.
            Get<TextBox>(form, "txtTag").Text = "t1 ";
            modals.Answer(DialogResult.OK);
            Click(form, "btnAdd");

            var list = new CARRAYLIST();
            object error = null;
            Assert.True(new CServiceCommon().ReadStaticIDPropertiesFile(Application.StartupPath, list, ref error), "" + error);
            // Single shows the duplicate was not written.
            var staticID = (CStaticIDProperties)list.ReadAll().Single();
            Assert.Equal(2000, staticID.usID);
            Assert.Equal("T1", staticID.sTag);
            Assert.Equal(new[] { "Tag already exists." }, modals.Messages);
        }

        [Fact]
        public void OptionsApplyWritesTheServiceFilesWithAnAddressPickedFromTheList()
        {
            var form = new frmOptions();
            form.Show();
            Get<CheckBox>(form, "chkLogInformation").Checked = true;
            Get<CheckBox>(form, "chkAutomaticIPAddressDetectionClients").Checked = false;
            // Emptied so the address has to come from the list dialog.
            Get<MaskedTextBox>(form, "mtxClientsConnectionIPAddress").Text = "";
            Get<MaskedTextBox>(form, "mtxClientsConnectionPortNumber").Text = "6000";
            // Registered before the click, because the list dialog opens modally inside it and
            // only the timer can act on it.
            modals.Then<frmIPAddressList>(list =>
            {
                Get<ListBox>(list, "lstIPAddress").SelectedItem = "127.0.0.1";
                Click(list, "btnOK");
            });
            Click(form, "btnClientsConnectionIPAddressList");
            // Done shows the dialog step actually ran.
            Assert.True(modals.Done);
            Assert.Equal("127.000.000.001", Get<MaskedTextBox>(form, "mtxClientsConnectionIPAddress").Text);
            Click(form, "btnApply");

            var common = new CServiceCommon();
            object error = null;
            var options = new CServiceOptions();
            var network = new CNetworkConnectionProperties();
            Assert.True(common.ReadServiceOptionsFile(Application.StartupPath, options, ref error), "" + error);
            Assert.True(common.ReadNetworkConnectionPropertyFile(Application.StartupPath, network, ref error), "" + error);
            Assert.True(options.bLogInformations);
            Assert.Equal(6000, network.usServerPortForClient);
            Assert.False(network.bAutomaticIPAddressDetectionForClient);
            Assert.Equal("127.000.000.001", network.sServerIPForClient);
            // No message box appeared during the apply.
            Assert.Empty(modals.Messages);
        }

        [Fact]
        public void MainWindowOpensEachSettingsDialog()
        {
            var main = new frmMain();
            main.Show();
            var opened = new System.Collections.Generic.List<string>();
            // Steps run in queue order and each matches only its own form type, so the dialogs
            // must open in this order.
            modals.Then<frmDevicesProperty>(f => { opened.Add(f.Name); Click(f, "btnClose"); })
                  .Then<frmCamerasProperties>(f => { opened.Add(f.Name); Click(f, "btnClose"); })
                  .Then<frmStaticID>(f => { opened.Add(f.Name); Click(f, "btnClose"); })
                  .Then<frmOptions>(f => { opened.Add(f.Name); Click(f, "btnClose"); });
            foreach (string button in new[] { "btnDevices", "btnCameras", "btnStaticID", "btnOptions" })
                Click(main, button);
            main.Close();
            Assert.Equal(new[] { "frmDevicesProperty", "frmCamerasProperties", "frmStaticID", "frmOptions" }, opened);
            Assert.Empty(modals.Messages);
        }

        [Fact]
        public void MainWindowShowsTheServiceMonitoringTextOnceAlsoAfterTheServiceRestarts()
        {
            // The port name is the one the main window reaches the service through.
            var properties = new Hashtable { ["name"] = "ManagerTestsService", ["portName"] = "CDeviceServiceClientServerRemotingServer_PortName" };
            IpcServerChannel channel = null;
            CClientServerRemoteService service = null;
            try
            {
                var main = new frmMain();
                main.Show();
                var text = Get<TextBox>(main, "txtMonitoring");
                foreach (string message in new[] { "Device Gate1 connected", "Device Gate1 disconnected" })
                {
                    if (service != null)
                    {
                        // The service restarts: its object goes with its channel, then a new one is published.
                        RemotingServices.Disconnect(service);
                        // Disconnecting the object and unregistering the channel takes the service
                        // off the port. The main window must notice before a new service is
                        // published, or the second message would not show re-subscription.
                        ChannelServices.UnregisterChannel(channel);
                        Assert.True(Wait.Until(() => !Get<bool>(main, "bSubscribed")), "service stop not noticed");
                    }
                    // TypeFilterLevel.Full lets the server deserialize the object references
                    // clients pass to subscribe, which the default Low level refuses.
                    ChannelServices.RegisterChannel(channel = new IpcServerChannel(properties, new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full }), false);
                    RemotingServices.Marshal(service = new CClientServerRemoteService(), "CClientServerRemoteService");
                    Assert.True(Wait.Until(() => Get<bool>(main, "bSubscribed")), "not subscribed");
                    // With a condition that never holds, Wait.Until just waits out its 500 ms
                    // before the event is raised.
                    Wait.Until(() => false, 500);
                    // Raised from the test with the monitoring event type, and expected as a line
                    // ending in a newline.
                    service.RaiseHostToClient(new object[] { message }, EHostToClientDelegateType.Event_DeviceServiceMonitoring);
                    Assert.True(Wait.Until(() => text.Text.EndsWith(message + Environment.NewLine)), "no text");
                }
                // Waits for a late duplicate, so the exact comparison catches a message shown
                // twice after re-subscribing.
                Wait.Until(() => false, 300);
                Assert.Equal("Device Gate1 connected" + Environment.NewLine + "Device Gate1 disconnected" + Environment.NewLine, text.Text);
                main.Close();
            }
            finally
            {
                // Cleans up whatever was published last, even when an assertion failed.
                RemotingServices.Disconnect(service);
                ChannelServices.UnregisterChannel(channel);
            }
        }

        [Fact]
        public void OptionsApplyRefusesAPortOutsideAUshort()
        {
            var form = new frmOptions();
            form.Show();
            // One answer for each of the two refused applies.
            modals.Answer(DialogResult.OK).Answer(DialogResult.OK);
            // 70000 is above a ushort's 65535.
            Get<MaskedTextBox>(form, "mtxClientsConnectionPortNumber").Text = "70000";
            Click(form, "btnApply");
            Get<MaskedTextBox>(form, "mtxClientsConnectionPortNumber").Text = "6000";
            // The client port is now valid, but the empty virtual devices port makes this apply
            // fail too.
            Get<MaskedTextBox>(form, "mtxVirtualDevicesConnectionPortNumber").Text = "";
            Click(form, "btnApply");

            Assert.Equal(new[] { "Invalid port number.", "Invalid port number." }, modals.Messages);
            // The form's network properties never took 6000, so neither apply stored it.
            Assert.NotEqual(6000, Get<CNetworkConnectionProperties>(form, "_CNetworkConnectionProperties").usServerPortForClient);
        }

        [Fact]
        public void RequestedConnectionReportsItsDataWithTheRequestedPort()
        {
            // Port 0 lets the system choose a free port, which is read back from LocalEndpoint.
            var listener = new TcpListener(IPAddress.Any, 0);
            listener.Start();
            ushort port = (ushort)((IPEndPoint)listener.LocalEndpoint).Port;
            var connection = new CRequestConnection();
            var ports = new System.Collections.Generic.List<ushort>();
            connection.DataReceivedEvent += (usPortNumber, sIP, byData) => { lock (ports) ports.Add(usPortNumber); };
            // AcceptTcpClient below blocks until this connection arrives.
            connection.NetworkConnectionRequest(port, "127.0.0.1");
            using (TcpClient device = listener.AcceptTcpClient())
            {
                // One byte is enough to raise DataReceivedEvent.
                device.GetStream().Write(new byte[] { 0x41 }, 0, 1);
                Assert.True(Wait.Until(() => { lock (ports) return ports.Count > 0; }));
                connection.Disconnect(port, "127.0.0.1");
            }
            listener.Stop();
            // A single entry with the requested port: one report, with nothing more after
            // Disconnect.
            Assert.Equal(new[] { port }, ports);
        }

        [Fact]
        public void DevicesFileThatCannotBeReadIsKeptOnDeleteAndAdd()
        {
            var form = new frmDevicesProperty();
            form.Show();
            AddDevice(form, "Gate1", 0, "5600", ip: "127.000.000.001");
            // The file now lacks its closing tag and cannot be read; the returned text is what
            // must still be there at the end.
            string text = BreakSettingsFile("DeviceConnectionProperties");
            // Queued for the delete confirmation and the boxes after it; Messages is not checked
            // in this test.
            modals.Answer(DialogResult.Yes).Answer(DialogResult.OK).Answer(DialogResult.OK);
            SelectRow(Get<DataGridView>(form, "grdDeviceConnection"), "DeviceName", "Gate1");
            Click(form, "btnDelete");
            AddDevice(form, "Gate2", 0, "5601", ip: "127.000.000.002");
            // Neither the delete nor the add rewrote the unreadable file.
            Assert.Equal(text, SettingsFileText("DeviceConnectionProperties"));
        }

        [Fact]
        public void StaticIDFileThatCannotBeReadIsKeptOnDeleteAndAdd()
        {
            var form = new frmStaticID();
            form.Show();
            // nudID stays at the form's default value.
            Click(form, "btnAdd");
            Get<TextBox>(form, "txtTag").Text = "T1";
            Click(form, "btnAdd");
            string text = BreakSettingsFile("StaticIDProperties");
            modals.Answer(DialogResult.Yes).Answer(DialogResult.OK).Answer(DialogResult.OK);
            SelectRow(Get<DataGridView>(form, "grdStaticID"), "Tag", "T1");
            Click(form, "btnDelete");
            Click(form, "btnAdd");
            Get<TextBox>(form, "txtTag").Text = "T2";
            Click(form, "btnAdd");
            // The unreadable static ID file is left exactly as it was broken.
            Assert.Equal(text, SettingsFileText("StaticIDProperties"));
        }

        [Fact]
        public void LanDeviceIsSavedUnderACultureWithACommaDecimalSeparator()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as decimal separator.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                var form = new frmDevicesProperty();
                form.Show();
                AddDevice(form, "Gate1", 0, "5600", ip: "127.000.000.001");
            }
            finally
            {
                // Restored before the assertions, so a failure cannot leave the thread in de-DE.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
            Assert.Empty(modals.Messages);
            Assert.Equal("127.000.000.001", Devices().Single().sIP);
        }

        [Fact]
        public void EditingAComDeviceIntoLanRefusesAnIPAnotherDeviceUses()
        {
            var form = new frmDevicesProperty();
            form.Show();
            AddDevice(form, "Gate1", 0, "5600", ip: "127.000.000.001");
            AddDevice(form, "Com1", 1, "3");
            SelectRow(Get<DataGridView>(form, "grdDeviceConnection"), "DeviceName", "Com1");
            Click(form, "btnEdit");
            // Index 0 switches the COM device to LAN, and it is given Gate1's IP.
            Get<ComboBox>(form, "cmbConnectionType").SelectedIndex = 0;
            Get<MaskedTextBox>(form, "mtxIP").Text = "127.000.000.001";
            modals.Answer(DialogResult.OK);
            Click(form, "btnEdit");
            Assert.Equal(new[] { "IP address already exists." }, modals.Messages);
            // The refused edit leaves Com1 stored as COM.
            Assert.Equal(SoltaBex.ConnectionType.COM, Devices().Single(d => d.sDeviceName == "Com1").enConnectionType);
        }

        [Fact]
        public void OptionsApplyAcceptsAnIPUnderACultureWithACommaDecimalSeparator()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                var form = new frmOptions();
                form.Show();
                // The answers only keep a box from blocking; any box shown would be recorded and
                // fail Assert.Empty.
                modals.Answer(DialogResult.OK).Answer(DialogResult.OK).Answer(DialogResult.OK);
                Get<MaskedTextBox>(form, "mtxClientsConnectionIPAddress").Text = "127.000.000.001";
                Click(form, "btnApply");
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
            Assert.Empty(modals.Messages);
        }
    }
}
